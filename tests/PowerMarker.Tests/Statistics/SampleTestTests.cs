using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using ZALTERO.Statistics.Inference;
using Xunit;

namespace PowerMarker.Tests.Statistics
{
	/// <summary>
	/// The sample tests against values worked out by hand: t statistics and their p-values from the
	/// closed-form t distribution with 2 and 4 df, the exact Shapiro-Wilk case n = 3, the
	/// Kolmogorov-Smirnov distance and its exact p-value counted over the 252 splits of 5+5.
	/// </summary>
	public class SampleTestTests
	{
		static Factor Groups(int n1, int n2)
		{
			string[] g = new string[n1 + n2];
			for (int i = 0; i < g.Length; i++)
				g[i] = i < n1 ? "a" : "b";
			return new Factor(g);
		}

		[Fact]
		public void TwoSampleTPooledAndWelch()
		{
			// {3,5,6} against {1,2,4}: difference 7/3, pooled variance 7/3, t = sqrt(14)/2 with 4 df.
			double stat, p;
			new TwoSampleTTest(Groups(3, 3)).Test(new Sample(new double[] {3, 5, 6, 1, 2, 4}), out stat, out p);
			Assert.Equal(Math.Sqrt(14) / 2, stat, 1e-9);
			double u = 1 + stat * stat / 4;
			Assert.Equal(2 * (0.5 - 3.0 / 8 * stat / Math.Sqrt(u) * (1 - stat * stat / (12 * u))), p, 1e-6);
			// Welch: error variance (5/3)/4 + 4/3 = 1.75.
			double estimate, errorSD;
			SampleTest.TTest(new Sample(new double[] {1, 2, 3, 4}), new Sample(new double[] {2, 4, 6}), false,
				AlternativeType.TwoSided, out estimate, out errorSD, out stat);
			Assert.Equal(-1.5, estimate, 1e-9);
			Assert.Equal(Math.Sqrt(1.75), errorSD, 1e-9);
			Assert.Equal(-1.5 / Math.Sqrt(1.75), stat, 1e-9);
		}

		[Fact]
		public void PairedT()
		{
			// Pairs (1,2), (2,4), (4,7): differences -1,-2,-3, t = -2 sqrt(3) with 2 df.
			double stat, p;
			new PairedTTest(Groups(3, 3)).Test(new Sample(new double[] {1, 2, 4, 2, 4, 7}), out stat, out p);
			Assert.Equal(-2 * Math.Sqrt(3), stat, 1e-9);
			Assert.Equal(1 - 2 * Math.Sqrt(3) / Math.Sqrt(14), p, 1e-6);
			// Pairs (10,1), (2,1), (3,2): differences 9, 1, 1 are all positive, so no swap within a
			// pair gives a larger t.
			NStat.Init(7);
			Assert.Equal(0, new PairedTTest(Groups(3, 3)).GetPValueByPermutation(Logger.Empty, new Sample(new double[] {10, 2, 3, 1, 1, 2}), 200, 1));
		}

		[Fact]
		public void PermutationPValueCountsStrictlyLargerStatistics()
		{
			// Of the 20 splits of 3+3, only {6,5,4} against {1,2,3} gives a larger t than {3,5,6}:
			// p = 1/20. The largest split itself has no larger one: p = 0.
			NStat.Init(7);
			TwoSampleTTest test = new TwoSampleTTest(Groups(3, 3));
			Sample second = new Sample(new double[] {3, 5, 6, 1, 2, 4});
			Assert.Equal(0.05, test.GetPValueByPermutation(Logger.Empty, second, 4000, 1), 0.015);
			Sample top = new Sample(new double[] {4, 5, 6, 1, 2, 3});
			Assert.Equal(0, test.GetPValueByPermutation(Logger.Empty, top, 1000, 1));
		}

		[Fact]
		public void PermutationPValueKeepsTheGivenGrouping()
		{
			// Groups a,b,a,b,...: the permutations must end on this grouping, not on the blocks
			// a,a,...,b,b,..., so the statistic is the same before and after.
			NStat.Init(7);
			string[] g = {"a", "b", "a", "b", "a", "b", "a", "b", "a", "b"};
			Sample s = new Sample(new double[] {1, 6, 2, 8, 3, 7, 4, 10, 5, 9});
			foreach (SampleTest test in new SampleTest[] {new TwoSampleTTest(new Factor(g)), new PairedTTest(new Factor(g)),
				new TwoSampleKSTest(new Factor(g)), new KSampleFTest(new Factor(g)), new KruskalWallis(new Factor(g))})
			{
				double before = test.GetStatistic(s);
				test.GetPValueByPermutation(Logger.Empty, s, 20, 1);
				Assert.Equal(before, test.GetStatistic(s));
			}
		}

		[Fact]
		public void ByAdjustedPValuesStayAtMostOne()
		{
			// Two tests, c = 1 + 1/2: the larger p 0.8 becomes min(1, 1.2), the smaller 2c 0.01.
			double[] adj = NStat.AdjustPValue(new double[] {0.8, 0.01}, MultiTestAdjustmentType.BY);
			Assert.Equal(1, adj[0], 1e-12);
			Assert.Equal(0.03, adj[1], 1e-12);
		}

		[Fact]
		public void ShapiroWilk()
		{
			// n = 3 is exact: W = 4.5 / (42/9) = 27/28 for {1,2,4}, p = 6/pi (asin(sqrt W) - pi/3).
			double w;
			double p = SampleTest.SWilkTest(new Sample(new double[] {4, 1, 2}), out w);
			Assert.Equal(27.0 / 28, w, 1e-6);
			Assert.Equal(6 / Math.PI * (Math.Asin(Math.Sqrt(27.0 / 28)) - Math.PI / 3), p, 1e-5);
			// Shapiro and Wilk's weights of 11 men: W = 0.789 with the tabled coefficients, below 1%.
			p = SampleTest.SWilkTest(new Sample(new double[] {148, 154, 158, 160, 161, 162, 166, 170, 182, 195, 236}), out w);
			Assert.Equal(0.789, w, 0.003);
			Assert.InRange(p, 0.001, 0.01);
			Assert.Throws<Exception>(() => SampleTest.SWilkTest(new Sample(new double[] {2, 2, 2}), out w));
		}

		[Fact]
		public void KolmogorovSmirnovTwoSample()
		{
			// Sorted, the x share leads by 4/5 after 1,2,3,4 and again after 6: D = 0.8, and 20 of
			// the 252 equally likely splits reach it.
			double stat;
			double p = SampleTest.KSTest(new Sample(new double[] {1, 2, 3, 4, 6}), new Sample(new double[] {5, 7, 8, 9, 10}),
				AlternativeType.TwoSided, out stat);
			Assert.Equal(0.8, stat, 1e-9);
			Assert.Equal(20.0 / 252, p, 1e-6);
			// Ties are read at the end of each run: after 1,2,2,2(y),3,4 the x share leads by 4/5.
			SampleTest.KSTest(new Sample(new double[] {1, 2, 2, 3, 4}), new Sample(new double[] {2, 5, 6, 7, 8}),
				AlternativeType.TwoSided, out stat);
			Assert.Equal(0.8, stat, 1e-9);
			// Equal samples: no distance, and nothing beyond it.
			p = SampleTest.KSTest(new Sample(new double[] {1, 2, 3, 4, 5}), new Sample(new double[] {1, 2, 3, 4, 5}),
				AlternativeType.TwoSided, out stat);
			Assert.Equal(0, stat, 1e-9);
			Assert.Equal(1, p);
			// 5 against 6: the y share leads by 1/2 after 1,2,3 and the x share after 8, D = 1/2;
			// 165 of the 462 splits reach it (exact, worked out over the lattice in integers).
			p = SampleTest.KSTest(new Sample(new double[] {4, 5, 6, 7, 8}), new Sample(new double[] {1, 2, 3, 9, 10, 11}),
				AlternativeType.TwoSided, out stat);
			Assert.Equal(0.5, stat, 1e-9);
			Assert.Equal(165.0 / 462, p, 1e-6);
		}
	}
}

/*
 * Runs statistical tests on samples, in two parts. The instance part sends every call through the
 * abstract Test(sample, computePValue, ...) overload: GetPValue asks for the p-value and
 * GetStatistic skips it. ToTest and ToMultiTest wrap the instance in private adapters so
 * PermutationTest and StepDownTest can drive the subclass's Permute, Reset and Permuted members.
 * All adapters made from one instance therefore share that instance's permutation state. Matrix
 * overloads test each row, report progress and adjust the raw p-values for multiple testing. The
 * static part holds classical tests; those taking samples drop missing values first, and each
 * returns a p-value with the statistic through out parameters.
 */
using System;
using System.Diagnostics;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference {
	/// <summary>
	/// SampleTest implements a general statistical test whose input is a sample.
	/// </summary>
	public abstract partial class SampleTest : ISampleVariance {
		/// <summary>
		/// Returns the test name like "t-test".
		/// </summary>
		public abstract string TestName { get; }
		/// <summary>
		/// Returns the test statistic name like "t".
		/// </summary>
		public abstract string StatisticName { get; }
		/// <summary>
		/// Returns the error variance of the statistic.
		/// </summary>
		/// <param name="sample">sample</param>
		/// <returns>error variance</returns>
		public abstract double GetErrorVariance(Sample sample);
		/// <summary>
		/// Computes the p-value of a sample.
		/// </summary>
		public void Test(Sample sample, out double stat, out double pValue) {
			// Forwards with computePValue set to true, so both outputs are filled.
			this.Test(sample, true, out stat, out pValue);
		}
		/// <summary>
		/// Gets the p-value of a sample.
		/// </summary>
		/// <returns>p-value</returns>
		public double GetPValue(Sample sample) {
			double stat, pValue;
			// Passes true because the p-value is the only result kept here.
			this.Test(sample, true, out stat, out pValue);
			return pValue;
		}
		/// <summary>
		/// Gets the statistic of a sample.
		/// </summary>
		/// <returns>statistic</returns>
		public double GetStatistic(Sample sample) {
			double stat, pValue;
			// Passes false so a subclass can skip the p-value work; the pValue output of this call
			// is ignored.
			this.Test(sample, false, out stat, out pValue);
			return stat;
		}
		/// <summary>
		/// Computes a sample by this test.
		/// </summary>
		/// <param name="sample">a sample</param>
		/// <param name="computePValue">the flag whether to compute p-value</param>
		/// <param name="stat">test statistic</param>
		/// <param name="pValue">P-value of the statistic value</param>
		public abstract void Test(Sample sample, bool computePValue, out double stat, out double pValue);
		/// <summary>
		/// Converts this test to the permutable test of the sample.
		/// </summary>
		public IPermutableTest ToTest(Sample sample) {
			// The adapter holds this instance and the sample, so permuting through it changes this
			// instance's state, not the sample.
			return new SingleTest(this, sample);
		}
		/// <summary>
		/// Converts this test to the multi test of the sample.
		/// </summary>
		public IPermutableMultiTest ToMultiTest(Sample[] samples) {
			return new MultiTest(this, samples);
		}
		/// <summary>
		/// Gets the p-value by the permutation method.
		/// </summary>
		public double GetPValueByPermutation(ILogger logger, Sample sample, int permutationNo, double cutoff) {
			// PermutationNo and Cutoff must be set before GetPValue runs the permutations.
			PermutationTest pt = new PermutationTest(this.ToTest(sample));
			pt.PermutationNo = permutationNo;
			pt.Cutoff = cutoff;
			return pt.GetPValue(logger);
		}
		/// <summary>
		/// Gets the adjusted p-values of the multiple test by the maxT permutation method.
		/// </summary>
		public double[] GetPValuesByMaxT(ILogger logger, Sample[] samples, int permutationNo) {
			// Both the maxT and minP paths build the same multi-test and step-down driver; only
			// the final call differs.
			IPermutableMultiTest multiTest = this.ToMultiTest(samples);
			StepDownTest t = new StepDownTest(multiTest);
			t.PermutationNo = permutationNo;
			return t.GetPValuesByMaxT(logger);
		}
		/// <summary>
		/// Gets the raw p-values of the multiple test by the minP permutation method.
		/// </summary>
		public double[] GetPValuesByMinP(ILogger logger, Sample[] samples, int permutationNo) {
			IPermutableMultiTest multiTest = this.ToMultiTest(samples);
			StepDownTest t = new StepDownTest(multiTest);
			t.PermutationNo = permutationNo;
			return t.GetPValuesByMinP(logger);
		}

		//*******************************************************************************
		// Multiple test methods
		//*******************************************************************************

		/// <summary>
		/// Test
		/// </summary>
		public double[] Test(ILogger logger, MatrixData md, MultiTestAdjustmentType type) {
			// One raw p-value per matrix row, in row order; each row is cast to Sample.
			double[] pvs = new double[md.Rows];
			for (int i = 0; i < pvs.Length; i++) {
				Sample s = (Sample)md.Row(i);
				pvs[i] = GetPValue(s);
				// Integer percent, so 3 rows report 33, 66 and 100; an empty matrix skips the loop
				// and never divides.
				logger.SetProgress((i + 1) * 100 / pvs.Length);
			}
			// Adjusts the whole vector in one call because the adjustment depends on every
			// p-value, or at least on how many there are.
			pvs = NStat.AdjustPValue(pvs, type);
			return pvs;
		}

		/// <summary>
		/// Test
		/// </summary>
		public TableData Test(ILogger logger, MatrixData md) {
			// Parallel arrays indexed by row; each one becomes a column of the result table.
			double[] means = new double[md.Rows];
			double[] ses = new double[md.Rows];
			double[] stat = new double[md.Rows];
			double[] pvs = new double[md.Rows];
			for (int i = 0; i < pvs.Length; i++) {
				Sample s = (Sample)md.Row(i);
				// The out arguments write the statistic and raw p-value straight into slot i.
				Test(s, out stat[i], out pvs[i]);
				means[i] = s.Mean;
				// ErrorSD is the square root of the subclass's error variance for this row.
				ses[i] = Math.Sqrt(GetErrorVariance(s));
				logger.SetProgress((i + 1) * 100 / pvs.Length);
			}
			TableData td = new TableData();
			td.RowHeader = "Row";
			td.AddColumn(new TDNumericColumn("Mean", means, 4));
			td.AddColumn(new TDNumericColumn("ErrorSD", ses, 4));
			td.AddColumn(new TDNumericColumn("Stat", stat, 4));
			td.AddColumn(new TDNumericColumn("RawP", pvs));
			// Each adjusted column is computed independently from the same raw p-value vector.
			td.AddColumn(new TDNumericColumn("AdjP.Bon", NStat.AdjustPValue(pvs, MultiTestAdjustmentType.Bonferroni)));
			td.AddColumn(new TDNumericColumn("AdjP.Holm", NStat.AdjustPValue(pvs, MultiTestAdjustmentType.StepDownBonferroni)));
			td.AddColumn(new TDNumericColumn("AdjP.StepUp", NStat.AdjustPValue(pvs, MultiTestAdjustmentType.StepUp)));
			td.AddColumn(new TDNumericColumn("AdjP.BH", NStat.AdjustPValue(pvs, MultiTestAdjustmentType.BH)));
			td.AddColumn(new TDNumericColumn("AdjP.BY", NStat.AdjustPValue(pvs, MultiTestAdjustmentType.BY)));
			// Row keys come from the matrix row names, so table rows line up with matrix rows.
			td.SetRowKeys((string[])md.RowNames);
			return td;
		}

		/// <summary>
		/// Gets the p-values by the maxT method.
		/// </summary>
		public double[] GetPValuesByMaxT(ILogger logger, MatrixData md, int permutationNo) {
			// Splits the matrix into one sample per row, then uses the sample-array overload.
			return this.GetPValuesByMaxT(logger, md.GetRowSamples(), permutationNo);
		}

		/// <summary>
		/// Gets the p-values by the minP method.
		/// </summary>
		public double[] GetPValuesByMinP(ILogger logger, MatrixData md, int permutationNo) {
			return this.GetPValuesByMinP(logger, md.GetRowSamples(), permutationNo);
		}

		#region Implementaiton of IPermutableTest by SampleTest

		/// <summary>
		/// IPermutableTest by the SampleTest.
		/// </summary>
		private class SingleTest : IPermutableTest {
			//
			// member variables
			//
			private SampleTest st;
			private Sample sample;

			/// <summary>
			/// Every member forwards to the outer test, so GetStatistic recomputes the statistic
			/// under whatever permutation state that test currently holds.
			/// </summary>
			public SingleTest(SampleTest st, Sample sample) {
				this.st = st;
				this.sample = sample;
			}

			public double GetStatistic() {
				return this.st.GetStatistic(this.sample);
			}
			public void Permute() {
				this.st.Permute();
			}
			public bool Permuted {
				get {
					return this.st.Permuted;
				}
			}
			public void Reset() {
				this.st.Reset();
			}
		}

		/// <summary>
		/// TestNo is the number of samples; all tests share one SampleTest, so the whole set is
		/// permuted and reset together.
		/// </summary>
		private class MultiTest : IPermutableMultiTest {
			//
			// member variables
			//
			private SampleTest st;
			private Sample[] samples;

			public MultiTest(SampleTest st, Sample[] samples) {
				this.st = st;
				this.samples = samples;
			}

			//
			// IPermutableMultiTest
			//
			public int TestNo {
				get { return this.samples.Length;}
			}

			public IPermutableTest this[int index] {
				// Builds a new SingleTest on each access instead of caching adapters.
				get { return this.st.ToTest(this.samples[index]); }
			}

			public void PermuteAll() {
				// A single Permute call covers every sample because they all read the same shared
				// state.
				this.st.Permute();
			}

			public void ResetAll() {
				this.st.Reset();
			}
		}

		#endregion

		/// <summary>
		/// Contract for subclasses: Permute changes the state that Test reads, Reset restores the
		/// unpermuted state, and Permuted reports whether a permutation is in effect.
		/// </summary>
		protected abstract void Permute();
		protected abstract void Reset();
		protected abstract bool Permuted { get; }

		private partial class SWilk {
			/// <summary>
			/// Single-precision constants and coefficient tables for SWilk.swilk, which SWilkTest
			/// calls.
			/// </summary>
			private static readonly float zero = 0;
			private static readonly float one = 1;
			private static readonly float two = 2;
			private static readonly float three = 3;
			private static readonly float z90 = (float)1.2816;
			private static readonly float z95 = (float)1.6449;
			private static readonly float z99 = (float)2.3263;
			private static readonly float zm = (float)1.7509;
			private static readonly float zss = (float)0.56268;
			private static readonly float bf1 = (float)0.8378;
			private static readonly double xx90 = (double).5560;
			private static readonly double xx95 = (double).6220;
			private static readonly float sqrth = (float).70711;
			private static readonly float small = (float)1e-19;
			private static readonly float pi6 = (float)1.909859;
			private static readonly float stqr = (float)1.047198;

			private static readonly float[] g = {(float)-2.273, (float).459};
			private static readonly float[] c1 = {
													 0, (float).221157, (float)-.147981, (float)-2.07119, (float) 4.434685,
													 (float)-2.706056
												 };
			private static readonly float[] c2 = {
													 0, (float).042981, (float)-.293762, (float)-1.752461, (float) 5.682633, (float)-3.582633
												 };
			private static readonly float[] c3 = {(float).544, (float)-.39978, (float).025054, (float)-.0006714};
			private static readonly float[] c4 = {(float)1.3822, (float)-.77857, (float).062767, (float)-.0020322};
			private static readonly float[] c5 = {
													 (float)-1.5861, (float)-.31082, (float)-.083751,
													 (float).0038915
												 };
			private static readonly float[] c6 = {(float)-.4803, (float)-.082676, (float).0030302};
			private static readonly float[] c7 = {(float).164, (float).533};
			private static readonly float[] c8 = {(float).1736, (float).315};
			private static readonly float[] c9 = {(float).256, (float)-.00635};

			/// <summary>
			/// Evaluates cc[0] + cc[1]x + ... + cc[nord-1]x^(nord-1) by Horner's rule, and returns
			/// cc[0] when nord is 1 or less; e.g. cc = {1,2,3}, nord = 3, x = 2 gives 6, then
			/// (6+2)*2 = 16, then 1 + 16 = 17.
			/// </summary>
			private static double poly(float[] cc, int nord, float x) {
				int j;
				double p = cc[0];
				if (nord > 1) {
					double ret_val = x * cc[nord - 1];
					for (j = nord - 2; j > 0; --j) {
						ret_val = (ret_val + cc[j]) * x;
					}
					p += ret_val;
				}
				return p;
			}

			/// <summary>
			/// Quantile of a default-constructed Normal, narrowed to float.
			/// </summary>
			private static float qnorm(float p) {
				Distributions.Normal dist = new Distributions.Normal();
				return (float)dist.Quantile(p);
			}

			/// <summary>
			/// Standardizes q with mean and sd, then returns one minus the Less-alternative value
			/// of Normal.PValue.
			/// </summary>
			private static double pnorm(double q, double mean, double sd) {
				return 1 - Distributions.Normal.PValue((q - mean) / sd, AlternativeType.Less);
			}
		}

		#region Tests

		/// <summary>
		/// Without a CI, ciLevel 0.95 is passed only to satisfy validation, and ci comes back as
		/// (0, 1).
		/// </summary>
		public static double BinomialTest(int x, int n, double p, AlternativeType alternative) {
			DoublePair ci;
			return BinomialTest(x, n, p, alternative, false, 0.95, out ci);
		}

		public static double BinomialTest(int x, int n, double p, AlternativeType alternative, double ciLevel, out DoublePair ci) {
			return BinomialTest(x, n, p, alternative, true, ciLevel, out ci);
		}

		/// <summary>
		/// Less gives P(X &lt;= x) and Greater gives P(X &gt;= x). TwoSided and Auto add up the
		/// probabilities of outcomes no more likely than x, with a 1e-7 relative tolerance.
		/// </summary>
		internal static double BinomialTest(int x, int n, double p, AlternativeType alternative, bool computeCI, double ciLevel, out DoublePair ci) {
			if (n < 1 || x < 0 || x > n)
				throw new Exception("Invalid argument: negative values");
			if (Double.IsNaN(p) || p < 0 || p > 1)
				throw new Exception("p must be a single number between 0 and 1");
			if (Double.IsNaN(ciLevel) || ciLevel <= 0 || ciLevel >= 1)
				throw new Exception("ci must be a single number between 0 and 1");
			double stat = 0;
			Distributions.Binomial b = new Distributions.Binomial(n, p);
			switch (alternative) {
				case AlternativeType.Less:
					// Less is the lower tail, P(X <= x).
					stat = b.CDF(x);
					break;
				case AlternativeType.Greater:
					// P(X >= x) is 1 - CDF(x - 1).
					stat = 1 - b.CDF(x - 1);
					break;
				case AlternativeType.Auto:
				case AlternativeType.TwoSided:
					// Determine the value near the observed value.
					int nearmode = 0;
					if (p == 0)
						nearmode = 0;
					else if (p == 1)
						nearmode = n;
					else {
						nearmode = x;
						double relErr = 1 + 1E-7;
						double d = b.PDF(nearmode);
						double mu = n * p;
						// An x exactly at the mean n*p is as likely as any outcome, so the p-value
						// is 1.
						if (nearmode == mu) stat = 1;
						else if (nearmode < mu) {
							// Counts the outcomes on the far side of the mean that are no more
							// likely than x; past the mean they are the top no values n-no+1..n.
							// For n = 10, p = 0.5, x = 2, counts 8, 9 and 10 (no = 3), giving
							// CDF(2) + 1 - CDF(7) = 56/1024 + 56/1024, about 0.109.
							int[] ii = Functions.FromTo((int)Math.Ceiling(mu), n);
							int no = 0;
							for (int i = 0; i < ii.Length; i++) {
								double di = b.PDF(ii[i]);
								if (di <= d * relErr) no++;
							}
							stat = b.CDF(nearmode) + 1 - b.CDF(n - no);
						} else {
							int[] ii = Functions.FromTo(0, (int)Math.Floor(mu));
							int no = 0;
							for (int i = 0; i < ii.Length; i++) {
								double di = b.PDF(ii[i]);
								if (di <= d * relErr) no++;
							}
							// Mirror case with x above the mean: the no least likely low values
							// are 0..no-1.
							stat = b.CDF(no - 1) + 1 - b.CDF(nearmode - 1);
						}
					}
					break;
			}
			// ci stays (0, 1) unless computeCI is set.
			ci = new DoublePair(0, 1);
			if (!computeCI) return stat;
			switch (alternative) {
				case AlternativeType.Less: {
					// One-sided bounds put all of 1 - ciLevel into one tail; the two-sided case
					// below splits it, so 0.95 gives 0.025 per tail.
					ci = new DoublePair(0, pU(n, x, 1 - ciLevel));
				} break;
				case AlternativeType.Greater: {
					ci = new DoublePair(pL(n, x, 1 - ciLevel), 1);
				} break;
				case AlternativeType.Auto:
				case AlternativeType.TwoSided: {
					double alpha = (1 - ciLevel) / 2;
					ci = new DoublePair(pL(n, x, alpha), pU(n, x, alpha));
				} break;
			}
			return stat;
		}

		/// <summary>
		/// Exact lower bound from the Beta(x, n-x+1) quantile. x = 0 returns 0 directly because
		/// that Beta would need a zero shape.
		/// </summary>
		private static double pL(int n, int x, double alpha) {
			if (x == 0) return 0;
			else {
				Distributions.Beta b = new Distributions.Beta(x, n - x + 1);
				return b.Quantile(alpha);
			}
		}

		/// <summary>
		/// Exact upper bound from the Beta(x+1, n-x) upper quantile. x = n returns 1 directly for
		/// the same reason.
		/// </summary>
		private static double pU(int n, int x, double alpha) {
			if (x == n) return 1;
			else {
				Distributions.Beta b = new Distributions.Beta(x + 1, n - x);
				return b.Quantile(1 - alpha);
			}
		}

		/// <summary>
		/// Two groups, no hypothesized proportions, continuity correction on.
		/// </summary>
		public static double ProportionTest(int x1, int x2, int n1, int n2, AlternativeType alternative) {
			return ProportionTest(new int[] {x1, x2}, new int[] {n1, n2}, null, alternative, true);
		}

		/// <summary>
		/// Supplying p1 and p2 sends the call down the two-sided path.
		/// </summary>
		public static double ProportionTest(int x1, int x2, int n1, int n2, double p1, double p2) {
			return ProportionTest(new int[] {x1, x2}, new int[] {n1, n2}, new double[] {p1, p2}, AlternativeType.TwoSided, true);
		}

		public static double ProportionTest(int[] x, int[] n) {
			return ProportionTest(x, n, null, AlternativeType.TwoSided, true);
		}

		public static double ProportionTest(int[] x, int[] n, double[] p) {
			return ProportionTest(x, n, p, AlternativeType.TwoSided, true);
		}

		/// <summary>
		/// Chi-square test on a k-by-2 table of successes and failures. The guards reject unequal
		/// lengths, negative counts, non-positive sizes, counts above sizes and p values that are
		/// missing or outside [0, 1].
		/// </summary>
		internal static double ProportionTest(int[] x, int[] n, double[] p, AlternativeType alternative, bool correct) {
			if (x.Length != n.Length)
				throw new Exception("x and n must have the same length");
			if (p != null && x.Length != p.Length)
				throw new Exception("x and p must have the same length");
			if (Functions.If(x, new If.IntLT(0)).AnyTrue)
				throw new Exception("Elements of x must be nonnegative");
			if (Functions.If(n, new If.IntLTOrEq(0)).AnyTrue)
				throw new Exception("Elements of n must be positive");
			if (Functions.If(Functions.Combine(x, n, new FO.IntDifference2()), new If.IntGT(0)).AnyTrue)
				throw new Exception("Elements of x must not be greater than those of n");
			if (p != null && Functions.IsNaN(p).AnyTrue)
				throw new Exception("Elements of p must not be missing");
			if (p != null && Functions.If(p, new If.LT(0)).AnyTrue)
				throw new Exception("Elements of p must not be less than 0");
			if (p != null && Functions.If(p, new If.GT(1)).AnyTrue)
				throw new Exception("Elements of p must not be greater than 1");
			int k = x.Length;
			if (k <= 1)
				throw new Exception("Requires at least two samples");
			// A one-sided alternative is kept only for exactly two groups with no hypothesized
			// proportions.
			if (k > 2 || (k == 2 && p != null))
				alternative = AlternativeType.TwoSided;
			double[] g = new double[k];
			for (int i = 0; i < g.Length; i++)
				g[i] = (double)x[i] / n[i];
			int df = 0;
			// The Yates 0.5 applies only when correction is requested and there are two groups.
			double yate = (correct && k <= 2) ? 0.5 : 0.0;
			double[] pp = p;
			// With no p, every expected proportion is the pooled x total over the n total and df =
			// k - 1; with p given, df = k. E.g. x = {30, 20}, n = {100, 100} pools to 0.25,
			// expected counts 25 and 75, chi-square (4.5^2/25 + 4.5^2/75)*2 = 2.16 on 1 df.
			if (p == null) {
				pp = Functions.New(k, (double)Functions.Sum(x) / Functions.Sum(n));
				df = k - 1;
			} else
				df = k;
			int[][] o = new int[x.Length][];
			double[][] e = new double[x.Length][];
			for (int i = 0; i < o.Length; i++) {
				o[i] = new int[2];
				e[i] = new double[2];
				o[i][0] = x[i];
				o[i][1] = n[i] - x[i];
				e[i][0] = n[i] * pp[i];
				e[i][1] = n[i] * (1 - pp[i]);
				// Small expected counts only write a trace message; the test still runs.
				if (e[i][0] < 5 || e[i][1] < 5)
					Trace.WriteLine("Chi-square approximation may be incorrect");
			}
			double chStat = 0;
			for (int i = 0; i < o.Length; i++) {
				for (int j = 0; j < 2; j++)
					chStat += Functions.Square(Math.Abs(o[i][j] - e[i][j]) - yate) / e[i][j];
			}
			double pValue = 1;
			if (alternative == AlternativeType.TwoSided)
				pValue = Distributions.ChiSquare.PValue(chStat, df);
			else {
				// For one-sided tests, the square root of the chi-square statistic, signed by
				// which group proportion is larger, is treated as a normal z.
				double stat = Math.Sqrt(chStat) * Math.Sign(g[0] - g[1]);
				pValue = Distributions.Normal.PValue(stat, alternative);
			}
			return pValue;
		}

		public static double PearsonCorrelationTest(Sample sx, Sample sy, AlternativeType alternative, out double estimate, out double statistic) {
			if (sx.Length != sy.Length)
				throw new Exception("Samples do not have the same size for correlation test.");
			// Missing values are removed across both samples together by Sample.RemoveMissing
			// before the arrays are read.
			Sample[] ss = Sample.RemoveMissing(new Sample[] {sx, sy});
			double[] x = (double[])ss[0];
			double[] y = (double[])ss[1];
			double xM = 0, yM = 0;
			double xV = 0, yV = 0;
			double xyDiffM = 0;
			int n = x.Length;
			for (int i = 0; i < n; i++) {
				xM += x[i];
				yM += y[i];
			}
			xM /= n;
			yM /= n;
			for (int i = 0; i < n; i++) {
				double xdiff = x[i] - xM;
				double ydiff = y[i] - yM;
				xV += xdiff * xdiff;
				yV += ydiff * ydiff;
				xyDiffM += xdiff * ydiff;
			}
			// VirtualZero keeps the denominator nonzero, so a constant sample gives an estimate of
			// 0 instead of a division by zero.
			estimate = xyDiffM / (Math.Sqrt(xV * yV) + NStat.VirtualZero);
			double z = 0.5 * Math.Log((1 + estimate + NStat.VirtualZero) / (1 - estimate + NStat.VirtualZero));
			int df = n - 2;
			// t = r*sqrt(df/(1-r^2)), with the sign of r. VirtualZero guards against |r| = 1. With
			// n < 3, df is 0 or negative.
			statistic = estimate * Math.Sqrt(df / ((1 - estimate + NStat.VirtualZero) * (1 + estimate + NStat.VirtualZero)));
			return Distributions.T.PValue(statistic, df, alternative);
		}

		public static double SpearmanCorrelationTest(Sample sx, Sample sy, AlternativeType alternative, out double estimate, out double statistic) {
			if (sx.Length != sy.Length)
				throw new Exception("Samples do not have the same size for correlation test.");
			Sample[] ss = Sample.RemoveMissing(new Sample[] {sx, sy});
			double[] x = (double[])ss[0];
			double[] y = (double[])ss[1];
			double xC, yC;
			// Ranks replace the values; the Pearson correlation of the ranks is the Spearman
			// estimate.
			x = (double[])NStat.Rank(x, out xC);
			y = (double[])NStat.Rank(y, out yC);
			double n = x.Length;
			estimate = Functions.Correlation(x, y);
			// Normal statistic r*sqrt(n-1), minus a small term that shrinks with n; for n = 10
			// that term is 6*3/990, about 0.018.
			statistic = estimate * Math.Sqrt(n - 1) - 6 * Math.Sqrt(n - 1) / (n * n * n - n);
			return Distributions.Normal.PValue(statistic, alternative);
		}

		/// <summary>
		/// Runs a one-way ANOVA F test on the absolute deviations of each group from its median
		/// (robust) or its mean. square squares those deviations. Empty groups are dropped, and
		/// their count does not enter the degrees of freedom.
		/// </summary>
		public static double LeveneTest(Sample[] ss, bool robust, bool square, out double stat) {
			Sample[] ss2 = new Sample[ss.Length];
			int nz = 0;
			int ng = 0;
			IntList ili = new IntList();
			for (int i = 0; i < ss2.Length; i++) {
				ss2[i] = ss[i].RemoveMissing();
				if (ss2[i].Length > 0) {
					ng++;
					ili.Add(i);
					nz += ss2[i].Length;
				}
			}
			if (ng != ss2.Length)
				ss2 = (Sample[])Functions.SubArray(ss2, new Subset(ili.ToArray()), typeof(Sample));
			double[][] Y = new Double[ss2.Length][];
			double my = 0;
			for (int i = 0; i < Y.Length; i++) {
				double m = 0;
				if (robust)
					m = ss2[i].Median;
				else
					m = ss2[i].Mean;
				Y[i] = new double[ss2[i].Length];
				for (int j = 0; j < Y[i].Length; j++) {
					Y[i][j] = Math.Abs(ss2[i][j] - m);
					if (square) Y[i][j] = Y[i][j] * Y[i][j];
					my += Y[i][j];
				}
			}
			// Grand mean of all deviations, over the nz non-missing values.
			double zM = my / nz;
			double[] zm = new double[ss2.Length];
			for (int i = 0; i < zm.Length; i++) zm[i] = Functions.Mean(Y[i]);
			double num = 0;
			double den = 0;
			for (int i = 0; i < ng; i++) {
				int ni = ss2[i].Length;
				// The numerator is (N-k)·Σ ni(z̄i - z̄)² and the denominator is (k-1)·ΣΣ(Y -
				// z̄i)², so stat is the usual F ratio on (k-1, N-k) df.
				num += (nz - ng) * ni * Functions.Square(zm[i] - zM);
				for (int j = 0; j < Y[i].Length; j++) den += (ng - 1) * Functions.Square(Y[i][j] - zm[i]);
			}
			stat = num / den;
			return Distributions.F.PValue(stat, ng - 1, nz - ng);
		}

		public static double SWilkTest(Sample sample, out double stat) {
			Sample xx = sample.RemoveMissing();
			float w = 0;
			int ifault;
			double pw;
			// The statistic is computed in single precision on a sorted copy.
			float[] x = (float[])xx;
			Array.Sort(x);
			SWilk.swilk(x, out w, out pw, out ifault);
			stat = w;
			// stat is set before the fault check, so it holds W even when the method throws.
			if (ifault != 0)
				throw new Exception("Shapiro-Wilk test failed.");
			return (double)pw;
		}

		/// <summary>
		/// One-sample signed-rank test of the differences x - mu.
		/// </summary>
		public static double WTest(Sample sx, double mu, AlternativeType alternative, out double stat) {
			if (Double.IsNaN(mu))
				throw new Exception("'mu' can not be NaN");
			if (sx.HasMissing)
				sx = sx.RemoveMissing();
			int n = sx.Length;
			if (n < 1)
				throw new Exception("Not enough 'x' observations");
			double[] x = new double[n];
			bool zero = false;
			for (int i = 0; i < x.Length; i++) {
				x[i] = (double)sx[i] - mu;
				// Differences within 1e-10 of zero count as zero; they are removed, and their
				// presence rules out the exact path.
				if (Math.Abs(x[i]) < 1e-10) zero = true;
			}
			if (zero)
				x = Functions.RemoveZero(x);
			n = x.Length;
			// The exact cutoff of 50 is checked after zeros are removed.
			bool exact = n < 50;
			// rank(|x|)
			double[] absx = new double[n];
			for (int i = 0; i < n; i++) absx[i] = Math.Abs(x[i]);
			double ties;
			double[] rx = (double[])NStat.Rank(absx, out ties);
			stat = 0;
			// V is the sum of the ranks of |x - mu| over positive differences; differences {-1, 2,
			// 3} give ranks 1, 2, 3 and V = 2 + 3 = 5.
			for (int i = 0; i < n; i++) if (x[i] > 0) stat += rx[i];
			double pValue = Double.NaN;
			bool dt = !Functions.IsUnique(rx);
			// The exact distribution is used only for n < 50 with no tied ranks and no zeros.
			if (exact && !dt && !zero) {
				switch (alternative) {
					case AlternativeType.TwoSided:
						double p = 0;
						// Two-sided takes the tail on the side of V relative to its mean n(n+1)/4,
						// doubles it and caps it at 1; the stat - 1 call with flag 0 gives the
						// upper tail from V.
						if (stat > (n * (n + 1)) / 4) p = RMath.psignrank(stat - 1, n, 0, 0);
						else p = RMath.psignrank(stat, n, 1, 0);
						pValue = Math.Min(2 * p, 1);
						break;
					case AlternativeType.Greater:
						pValue = RMath.psignrank(stat - 1, n, 0, 0);
						break;
					case AlternativeType.Less:
						pValue = RMath.psignrank(stat, n, 1, 0);
						break;
				}
			} else {
				// Normal approximation: each tie group of size j adds j³ - j to the variance
				// correction.
				int[] cnts = new Factor(rx).GetCounts();
				double num = 0;
				for (int i = 0; i < cnts.Length; i++) {
					int j = cnts[i];
					num += j * j * j - j;
				}
				double diff = stat - n * (n + 1) / 4.0;
				// Without ties, n = 10 gives mean 27.5 and variance 10·11·21/24 = 96.25.
				double den = Math.Sqrt(n * (n + 1) * (2 * n + 1) / 24.0 - num / 48.0);
				double correct = 0;
				switch (alternative) {
					case AlternativeType.TwoSided:
						// The 0.5 continuity correction moves the difference toward zero on the
						// tested side.
						correct = Math.Sign(diff) * .5;
						break;
					case AlternativeType.Greater:
						correct = .5;
						break;
					case AlternativeType.Less:
						correct = -.5;
						break;
				}
				// The lower-tail normal probability is turned into the requested tail below.
				pValue = RMath.pnorm((diff - correct) / den, 0, 1, 1, 0);
				if (alternative == AlternativeType.TwoSided)
					pValue = 2 * Math.Min(pValue, 1 - pValue);
				else if (alternative == AlternativeType.Greater)
					pValue = 1 - pValue;
			}
			return pValue;
		}

		/// <summary>
		/// Two-sample rank-sum test: x shifted by mu is ranked together with y.
		/// </summary>
		public static double WTest(Sample sx, Sample sy, double mu, AlternativeType alternative, out double stat) {
			if (Double.IsNaN(mu))
				throw new Exception("'mu' can not be NaN");
			Sample sx2 = sx;
			if (sx.HasMissing)
				sx2 = sx.RemoveMissing();
			int nx = sx2.Length;
			Sample sy2 = sy;
			if (sy.HasMissing)
				sy2 = sy.RemoveMissing();
			int ny = sy2.Length;
			if (nx < 1 || ny < 1)
				throw new Exception("Not enough 'x' observations");
			double[] x = new double[nx];
			for (int i = 0; i < nx; i++)
				x[i] = (double)sx2[i] - mu;
			double[] y = (double[])sy2;
			double[] xy = Functions.Merge(x, y);
			double ties;
			double[] rx = (double[])NStat.Rank(xy, out ties);
			bool exact = nx < 50 && ny < 50;
			// W is the rank sum of x minus nx(nx+1)/2; x = {1, 3} and y = {2, 4} give ranks 1 and
			// 3, so W = 4 - 3 = 1.
			stat = (-nx * (nx + 1)) / 2.0;
			for (int i = 0; i < nx; i++)
				stat += rx[i];
			double pValue = Double.NaN;
			bool dt = !Functions.IsUnique(rx);
			// The exact path needs both sizes under 50 and no tied ranks.
			if (exact && !dt) {
				switch (alternative) {
					case AlternativeType.TwoSided:
						double p = 0;
						if (stat > (nx * ny) / 2) p = RMath.pwilcox(stat - 1, nx, ny, 0, 0);
						else p = RMath.pwilcox(stat, nx, ny, 1, 0);
						pValue = Math.Min(2 * p, 1);
						break;
					case AlternativeType.Greater:
						pValue = RMath.pwilcox(stat - 1, nx, ny, 0, 0);
						break;
					case AlternativeType.Less:
						pValue = RMath.pwilcox(stat, nx, ny, 1, 0);
						break;
				}
			} else {
				int[] cnts = new Factor(rx).GetCounts();
				double num = 0;
				for (int i = 0; i < cnts.Length; i++) {
					int j = cnts[i];
					num += j * j * j - j;
				}
				double diff = stat - (nx * ny) / 2.0;
				// Tie-corrected variance nx·ny/12·(N + 1 - Σ(j³ - j)/(N(N-1))), where N = nx + ny.
				double den = Math.Sqrt(nx * ny / 12.0 * (nx + ny + 1 - num / ((nx + ny) * (nx + ny - 1))));
				double correct = 0;
				switch (alternative) {
					case AlternativeType.TwoSided:
						correct = Math.Sign(diff) * .5;
						break;
					case AlternativeType.Greater:
						correct = .5;
						break;
					case AlternativeType.Less:
						correct = -.5;
						break;
				}
				pValue = RMath.pnorm((diff - correct) / den, 0, 1, 1, 0);
				if (alternative == AlternativeType.TwoSided)
					pValue = 2 * Math.Min(pValue, 1 - pValue);
				else if (alternative == AlternativeType.Greater)
					pValue = 1 - pValue;
			}
			return pValue;
		}

		/// <summary>
		/// Limiting two-sided Kolmogorov distribution at x; x &lt;= 0 gives 0.
		/// </summary>
		private static double PKSTwo(double x, double tol) {
			if (x <= 0)
				return 0;
			if (x < 1) {
				double j2 = -(M_PI_2 * M_PI_4) / (x * x);
				double w = Math.Log(x);
				// The term count comes from tol; tol = 1e-6 gives k1 = (int)sqrt(15.8) = 3, so the
				// loop sums only k = 1.
				int k1 = (int)System.Math.Sqrt(2 - System.Math.Log(tol));
				double s = 0;
				for (int k = 1; k < k1; k += 2) s += Math.Exp(k * k * j2 - w);
				return s / M_1_SQRT_2PI;
			} else {
				double j2 = -2 * x * x;
				int k1 = (int)Math.Sqrt(2 - Math.Log(tol));
				double s = -1;
				double z = 0;
				double p = 1;
				// Builds the alternating series 1 - 2e^{-2x²} + 2e^{-8x²} - ... and stops once two
				// successive partial sums differ by no more than tol.
				for (int k = 1; Math.Abs(z - p) > tol; p += 2 * s * Math.Exp(j2 * k * k), s *= -1, k++)
					z = p;
				return p;
			}
		}

		/// <summary>
		/// Exact P(D &lt; x) for the two-sample statistic, by dynamic programming over lattice
		/// paths. Swapping so that m &lt;= n keeps the row array at n+1 entries.
		/// </summary>
		private static double PSmirnov2x(double x, int m, int n, double tol) {
			if (m > n) Functions.Swap(ref m, ref n);
			double md = (double)m;
			double nd = (double)n;
			// D takes its values on multiples of 1/(mn). q lies half a step above the grid point
			// just below x (the 1e-7 keeps x itself out when it is on the grid), so paths that
			// reach x are dropped and rounding in |i/m - j/n| drops none below it.
			double q = (0.5 + Math.Floor(x * md * nd - 1e-7)) / (md * nd);
			double[] u = new Double[n + 1];
			for (int j = 0; j <= n; j++)
				u[j] = j / nd > q ? 0 : 1;
			double w;
			for (int i = 1; i <= m; i++) {
				// Scaling each row by i/(i+n) keeps u as fractions of all paths, so u[n] after the
				// last row is a probability rather than a path count.
				w = (double)i / (double)(i + n);
				if (i / md > q) u[0] = 0;
				else u[0] = w * u[0];
				for (int j = 1; j <= n; j++) {
					if (Math.Abs(i / md - j / nd) > q)
						u[j] = 0;
					else
						u[j] = w * u[j] + u[j - 1];
				}
			}
			return u[n];
		}

		/// <summary>
		/// Kolmogorov-Smirnov distance to a normal that uses the sample mean and SD, with at least
		/// 5 values required.
		/// </summary>
		public static double KSNormalityTest(Sample sample, out double stat) {
			double[] x = (double[])sample.RemoveMissing();
			Array.Sort(x);
			int n = x.Length;
			if (n < 5)
				throw new Exception("sample size must be greater than 4.");
			double[] dn = new double[n];
			double[] dp = new double[n];
			double mean = Functions.Mean(x);
			double sd = Functions.SD(x);
			for (int i = 0; i < x.Length; i++) {
				double p = Distributions.Normal.CDF(0, 1, (x[i] - mean) / sd);
				// The ECDF's steps just after and just before each sorted point give the two
				// one-sided distances.
				dn[i] = (double)(i + 1) / (double)n - p;
				dp[i] = p - (double)i / (double)n;
			}
			double d = Math.Max(Functions.Max(dn), Functions.Max(dp));
			// Above 100 values, d is rescaled by (n/100)^0.49 and the formula below uses M = 100;
			// otherwise d and n are used as they are.
			double Dplus = d * Math.Pow((n / 100.0), .49);
			double M = 100;
			if (n <= 100) {
				Dplus = d;
				M = (double)n;
			}
			double prob = Math.Exp(-7.01256 * Dplus * Dplus * (M + 2.78019) + 2.99587 * Dplus * Math.Sqrt(M + 2.78019) - .122119 + .974598 / Math.Sqrt(M) + 1.67997 / M);
			// Lilliefors correction
			if (prob > .1) {
				double D = (Math.Sqrt((double)n) - .01 + .85 / Math.Sqrt((double)n)) * d;
				if (D <= .302) prob = 1.0;
				else if (D <= .5) prob = 2.76773 - 19.828315 * D + 80.709644 * D * D - 138.55152 * D * D * D + 81.218052 * D * D * D * D;
				else if (D <= .9) prob = -4.901232 + 40.662806 * D - 97.490286 * D * D + 94.029866 * D * D * D - 32.355711 * D * D * D * D;
				else if (D <= 1.31) prob = 6.198765 - 19.558097 * D + 23.186922 * D * D - 12.234627 * D * D * D + 2.423045 * D * D * D * D;
				else prob = 0;
			}
			stat = d;
			return prob;
		}

		internal static double KSTest(Sample s1, Sample s2, TwoSampleKSTest.ExactType exactType, AlternativeType alternative, bool computePValue, out double stat) {
			double tol = 1e-6;
			stat = 0;
			double prob = 1;

			Sample sample1 = s1.RemoveMissing();
			Sample sample2 = s2.RemoveMissing();
			int n = sample1.Length;
			if (n < 5)
				throw new Exception("Not enough x data.");
			int m = sample2.Length;
			if (m < 5)
				throw new Exception("Not enough y data.");
			bool exact = false;
			switch (exactType) {
				case TwoSampleKSTest.ExactType.Default:
					// By default the exact path is used when n + m is below 10000.
					exact = n + m < 10000;
					break;
				case TwoSampleKSTest.ExactType.Exact:
					exact = true;
					break;
				case TwoSampleKSTest.ExactType.None:
					exact = false;
					break;
			}
			// Effective sample size nm/(n+m) used by the asymptotic formulas.
			double alpha = n * m / (double)(n + m);
			double[] xy = (double[])Sample.Merge(new Sample[] {sample1, sample2});
			int[] order = Functions.Order(xy);
			double[] w = new double[xy.Length];
			// Walking the merged values in sorted order, each x adds 1/n and each y subtracts 1/m;
			// the cumulative sum is the ECDF difference and ends at 0.
			for (int i = 0; i < order.Length; i++)
				if (order[i] < n)
					w[i] = (double)1 / n;
				else
					w[i] = -(double)1 / m;
			w = Functions.CumSum(w);
			bool dt = (Functions.Unique(xy)).Length < n + m;
			// With ties, only the last cumulative value in each run of equal values is kept, plus
			// the final index, so the difference is read after every tied value has been counted.
			if (dt) {
				Functions.Sort(xy);
				xy = Functions.Difference(xy);
				Logical isZero = Functions.If(xy, new If.Eq(0));
				Subset ss = new Subset(!isZero) + new Subset(new int[] {n + m - 1});
				w = Functions.SubArray(w, ss);
			}
			switch (alternative) {
				case AlternativeType.TwoSided:
					// Two-sided uses max |w|, Greater uses max w, Less uses -min w.
					stat = Functions.Max(Functions.Transform(w, new FO.Abs()));
					break;
				case AlternativeType.Greater:
					stat = Functions.Max(w);
					break;
				case AlternativeType.Less:
					stat = -Functions.Min(w);
					break;
			}
			if (computePValue) {
				// The exact lattice computation is used only for two-sided tests without ties.
				if (exact && alternative == AlternativeType.TwoSided && !dt)
					prob = 1 - PSmirnov2x(stat, n, m, tol);
				else {
					switch (alternative) {
						case AlternativeType.TwoSided:
							prob = 1 - PKSTwo(Math.Sqrt(alpha) * stat, tol);
							break;
						case AlternativeType.Greater:
						case AlternativeType.Less:
							// For one-sided tests, exp(-2·alpha·D²); n = m = 10 and D = 0.5 give
							// exp(-2.5), about 0.082.
							prob = Math.Exp(-2 * alpha * stat * stat);
							break;
					}
				}
			}
			return prob;
		}

		public static double KSTest(Sample s1, Sample s2, AlternativeType alternative, out double stat) {
			return KSTest(s1, s2, TwoSampleKSTest.ExactType.Default, alternative, true, out stat);
		}

		public static double ZTest(Sample sx, double mu, double sd, AlternativeType alternative, out double estimate, out double stat) {
			Sample s = sx.RemoveMissing();
			estimate = s.Mean;
			// z = (mean - mu)·√n / sd; mean 5.5, mu 5, n = 16, sd 2 gives 1.
			stat = (estimate - mu) * Math.Sqrt(s.Length) / sd;
			return Distributions.Normal.PValue(stat, alternative);
		}

		public static double TTest(Sample sx, double mu, AlternativeType alternative, out double mean, out double se, out double stat) {
			Sample s = sx.RemoveMissing();
			mean = s.Mean;
			se = s.SE;
			// The standard error comes from the sample itself, with df n - 1.
			stat = (mean - mu) / se;
			return Distributions.T.PValue(stat, s.Length - 1, alternative);
		}

		internal static double TTest(Sample s1, Sample s2, bool assumeEqualVariance, bool computePValue, AlternativeType alternative, out double estimate, out double errorSD, out double stat) {
			stat = 0;
			double p = 1;
			Sample sample1 = s1.RemoveMissing();
			Sample sample2 = s2.RemoveMissing();
			// Sizes are held as doubles, so 1/n and 1/m below are not integer divisions.
			double n = sample1.Length;
			double m = sample2.Length;
			DoublePair mv1 = sample1.MeanVariance;
			DoublePair mv2 = sample2.MeanVariance;
			double sm1 = mv1.First;
			double sv1 = mv1.Second;
			double sm2 = mv2.First;
			double sv2 = mv2.Second;
			if (assumeEqualVariance) {
				// Pooled variance times (1/n + 1/m); n = m = 10 with variances 4 and 6 gives 5·0.2
				// = 1, an error SD of 1.
				double svv = ((sv1 * (n - 1)) + (sv2 * (m - 1))) / (n + m - 2);
				svv *= (1 / n) + (1 / m);
				svv = Math.Sqrt(svv);
				double dof = n + m - 2;
				estimate = sm1 - sm2;
				stat = estimate / svv;
				errorSD = svv;
				if (computePValue) p = Distributions.T.PValue(stat, dof, alternative);
			} else {
				double svv = sv1 / n + sv2 / m;
				// Welch adjustment to dof (Number of degree of freedom)
				double dof = svv * svv / ((System.Math.Pow(sv1 / n, 2) / (n - 1)) + (System.Math.Pow(sv2 / m, 2) / (m - 1)));
				svv = Math.Sqrt(svv);
				estimate = sm1 - sm2;
				stat = estimate / svv;
				errorSD = svv;
				if (computePValue) p = Distributions.T.PValue(stat, dof, alternative);
			}
			return p;
		}

		public static double TTest(Sample sx, Sample sy, bool assumeEqualVariance, AlternativeType alternative, out double estimate, out double errorSD, out double stat) {
			return TTest(sx, sy, assumeEqualVariance, true, alternative, out estimate, out errorSD, out stat);
		}

		internal static double PairedTTest(Sample s1, Sample s2, AlternativeType alternative, bool computePValue, out double stat) {
			stat = 0;
			double p = 1;
			Sample[] samples = new Sample[] {s1, s2};
			samples = Sample.RemoveMissing(samples);
			Sample sample1 = samples[0];
			Sample sample2 = samples[1];
			double nX = sample1.Length;
			double nY = sample2.Length;
			// for two means test
			// The following identification of mean variance is same as t.test function of R.
			DoublePair mvX = sample1.MeanVariance;
			DoublePair mvY = sample2.MeanVariance;
			double mX = mvX.First;
			double vX = mvX.Second;
			double mY = mvY.First;
			double vY = mvY.Second;
			// The differences have variance vX + vY - 2cov, so the mean difference has SE sqrt of
			// that over n; vX = 4, vY = 5, cov = 3, n = 9 gives sqrt(1/3), about 0.577.
			double vXY = Functions.Covariance((double[])sample1, (double[])sample2);
			int n = sample1.Length;
			double mDiffSD = Math.Sqrt((vX + vY - 2 * vXY) / n);
			int df = n - 1;
			double mDiff = mX - mY;
			stat = mDiff / mDiffSD;
			if (computePValue) p = Distributions.T.PValue(stat, df, alternative);
			return p;
		}

		public static double PairedTTest(Sample s1, Sample s2, AlternativeType alternative, out double stat) {
			return PairedTTest(s1, s2, alternative, true, out stat);
		}

		public static double VarianceTest(double vx, double vy, int nx, int ny, out double stat) {
			// stat = vx/vy. Returns 1 - |p1 - p2|, where p1 is Distributions.F.PValue of stat on
			// (nx-1, ny-1) df and p2 is that of 1/stat on (ny-1, nx-1) df; equal variances and
			// sizes give p1 = p2 and a result of 1.
			stat = vx / vy;
			int ndfX = nx - 1;
			int ndfY = ny - 1;
			double p1 = Distributions.F.PValue(stat, ndfX, ndfY);
			double p2 = Distributions.F.PValue((1.0 / stat), ndfY, ndfX);
			double pV = 1 - Math.Abs(p1 - p2);
			return pV;
		}

		public static double VarianceTest(Sample s1, Sample s2, out double stat) {
			// Missing values are dropped, then the sample variances and counts go to the summary
			// overload.
			Sample sample1 = s1.RemoveMissing();
			Sample sample2 = s2.RemoveMissing();
			double vx = sample1.Variance;
			double vy = sample2.Variance;
			int nx = sample1.Length;
			int ny = sample2.Length;
			return VarianceTest(vx, vy, nx, ny, out stat);
		}

		#endregion

		/// <summary>
		/// Used by the x &lt; 1 branch of PKSTwo.
		/// </summary>
		private static readonly double M_PI_2 = (double)1.570796326794896619231321691639751442;
		private static readonly double M_PI_4 = (double)0.7853981633974483096156608458198757210;

		/* 1/sqrt(2pi) */
		private static readonly double M_1_SQRT_2PI = 0.398942280401432677939946059934;

	}
}

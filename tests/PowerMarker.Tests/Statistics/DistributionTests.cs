using System;
using ZALTERO.Statistics;
using Xunit;
using static ZALTERO.Statistics.Distributions;

namespace PowerMarker.Tests.Statistics
{
	/// <summary>
	/// CDF, p-value and quantile of the distributions the analyses call, against closed forms: the
	/// normal's 97.5% point is 1.959964, chi-square with 2 df is 1 - exp(-x/2), t with 1 df is
	/// 1/2 + atan(x)/pi and with 2 df 1/2 + x/(2 sqrt(2+x^2)), F(2,2) is x/(1+x) and F(2,4) is
	/// 1 - (1+x/2)^-2.
	/// </summary>
	public class DistributionTests
	{
		const double Tol = 1e-6;

		[Fact]
		public void Normal()
		{
			Normal n = new Normal();
			Assert.Equal(0.975, n.CDF(1.959964), Tol);
			Assert.Equal(1.959964, n.Quantile(0.975), Tol);
			Assert.Equal(-1.959964, n.Quantile(0.025), Tol);
			Assert.Equal(0.05, Distributions.Normal.PValue(1.959964, AlternativeType.TwoSided), Tol);
			Assert.Equal(0.025, Distributions.Normal.PValue(1.959964, AlternativeType.Greater), Tol);
		}

		[Fact]
		public void ChiSquare()
		{
			ChiSquare c = new ChiSquare(2);
			Assert.Equal(1 - Math.Exp(-1), c.CDF(2), Tol);
			Assert.Equal(Math.Exp(-3), Distributions.ChiSquare.PValue(6, 2), Tol);
			// A statistic of 0 leaves the whole upper tail.
			Assert.Equal(1, Distributions.ChiSquare.PValue(0, 2));
			Assert.Equal(2 * Math.Log(2), c.Quantile(0.5), 1e-5);
			Assert.Equal(-2 * Math.Log(0.05), c.Quantile(0.95), 1e-5);
		}

		[Fact]
		public void BernoulliHasMassOneMinusPAtZero()
		{
			Bernoulli b = new Bernoulli(0.3);
			Assert.Equal(0.7, b.CDF(0), Tol);
			Assert.Equal(b.PDF(0), b.CDF(0), Tol);
		}

		[Fact]
		public void NoncentralChiSquareAtOne()
		{
			// With 1 df the CDF is Phi(sqrt x - sqrt nc) - Phi(-sqrt x - sqrt nc): Phi(0) - Phi(-2) at x = nc = 1.
			Assert.Equal(0.5 - new Normal().CDF(-2), new NoncentralChiSquare(1, 1).CDF(1), Tol);
			Assert.Equal(new Normal().CDF(1) - new Normal().CDF(-3), new NoncentralChiSquare(1, 1).CDF(4), Tol);
		}

		[Fact]
		public void DirichletDensityOfCountsIsTakenAtTheirProportions()
		{
			// Dirichlet(2,3) at (1/2, 1/2): Gamma(5) / (Gamma(2) Gamma(3)) (1/2)^1 (1/2)^2 = 12/8.
			Assert.Equal(Math.Log(1.5), new Distributions.Dirichlet(new double[] { 2, 3 }).LogPDF(new[] { 1, 1 }), Tol);
		}

		[Fact]
		public void T()
		{
			Assert.Equal(0.75, new T(1).CDF(1), Tol);
			Assert.Equal(1, new T(1).Quantile(0.75), 1e-5);
			Assert.Equal(0.5 + 2 / (2 * Math.Sqrt(6)), new T(2).CDF(2), Tol);
			Assert.Equal(2, new T(2).Quantile(0.5 + 2 / (2 * Math.Sqrt(6))), 1e-5);
			// Two-sided: 1 - |x|/sqrt(2+x^2) with 2 df.
			Assert.Equal(1 - 2 / Math.Sqrt(6), Distributions.T.PValue(-2, 2, AlternativeType.TwoSided), Tol);
		}

		[Fact]
		public void F()
		{
			Assert.Equal(0.75, new F(2, 2).CDF(3), Tol);
			Assert.Equal(3, new F(2, 2).Quantile(0.75), 1e-5);
			Assert.Equal(0.16, Distributions.F.PValue(3, 2, 4), Tol);
			// Groups without spread inside give an infinite F: the upper tail is 0, not 1.
			Assert.Equal(0, Distributions.F.PValue(double.PositiveInfinity, 2, 4));
		}
	}
}

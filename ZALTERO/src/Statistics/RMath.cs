using System;

namespace ZALTERO.Statistics
{
	/// <summary>
	/// Distribution functions with C-style int flags: lower_tail 1 gives P[X &lt;= x] and 0 gives
	/// P[X &gt; x]; log_p 1 returns the log of the probability.
	/// </summary>
	public static class RMath
	{
		public static double pnorm(double x, double mu, double sigma, int lower_tail, int log_p)
		{
			double p = Distributions.Normal.CDF(mu, sigma, x);
			return Result(lower_tail != 0 ? p : 1 - p, log_p);
		}

		/// <summary>
		/// Distribution of the Wilcoxon signed-rank statistic V (sum of the ranks of the positive
		/// differences) for n differences: each rank 1..n is in or out with equal chance.
		/// </summary>
		public static double psignrank(double x, int n, int lower_tail, int log_p)
		{
			int max = n * (n + 1) / 2;
			double[] counts = new double[max + 1];
			counts[0] = 1;
			for (int k = 1; k <= n; k++)
				for (int v = max; v >= k; v--)
					counts[v] += counts[v - k];
			return Tail(counts, x, lower_tail, log_p);
		}

		/// <summary>
		/// Distribution of the Wilcoxon rank-sum statistic W (number of pairs with x above y) for m
		/// x and n y values. The largest of i+j values is either an x above all j y values or a y,
		/// so the counts of (i,j) are those of (i-1,j) shifted by j plus those of (i,j-1).
		/// </summary>
		public static double pwilcox(double q, int m, int n, int lower_tail, int log_p)
		{
			double[][] prev = new double[m + 1][];
			for (int i = 0; i <= m; i++)
				prev[i] = new double[] {1};
			for (int j = 1; j <= n; j++)
			{
				double[][] cur = new double[m + 1][];
				cur[0] = new double[] {1};
				for (int i = 1; i <= m; i++)
				{
					cur[i] = new double[i * j + 1];
					for (int k = 0; k < cur[i].Length; k++)
					{
						if (k >= j && k - j < cur[i - 1].Length) cur[i][k] += cur[i - 1][k - j];
						if (k < prev[i].Length) cur[i][k] += prev[i][k];
					}
				}
				prev = cur;
			}
			return Tail(prev[m], q, lower_tail, log_p);
		}

		private static double Tail(double[] counts, double x, int lower_tail, int log_p)
		{
			int q = (int)Math.Floor(x + 1e-7);
			double total = 0, lower = 0;
			for (int v = 0; v < counts.Length; v++)
			{
				total += counts[v];
				if (v <= q) lower += counts[v];
			}
			return Result(lower_tail != 0 ? lower / total : (total - lower) / total, log_p);
		}

		private static double Result(double p, int log_p)
		{
			return log_p != 0 ? Math.Log(p) : p;
		}
	}
}

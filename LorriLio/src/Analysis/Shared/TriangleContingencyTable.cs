using System;
using ZALTERO;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Shared
{
	/// <summary>
	/// Hardy-Weinberg exact test on the genotype counts of one locus, given as a lower triangle:
	/// row i holds the counts of genotypes (i,0)..(i,i).
	/// </summary>
	/// <remarks>
	/// With n genotypes and the allele counts a_i fixed, P(table) = n! 2^H prod(a_i!) /
	/// ((2n)! prod(n_ij!)), where H is the number of heterozygotes. The methods are those of
	/// ContingencyTable: the chain of Guo and Thompson (1992), random pairing of the 2n alleles,
	/// or enumeration of every genotype table.
	/// </remarks>
	public class TriangleContingencyTable : ContingencyTable
	{
		private int[][] counts;
		private int[][] work;
		private int[] alleleCounts;

		public TriangleContingencyTable(int[][] counts)
		{
			this.counts = counts;
			alleleCounts = new int[counts.Length];
			for(int i=0; i<counts.Length; i++)
				for(int j=0; j<=i; j++)
				{
					alleleCounts[i] += counts[i][j];
					alleleCounts[j] += counts[i][j];
				}
		}

		protected override bool IsDegenerated
		{
			get { return counts.Length <= 1; }
		}

		protected override int Total
		{
			get { return Functions.Sum(alleleCounts) / 2; }
		}

		private static double LogProbability(int[][] table)
		{
			double logP = 0;
			for(int i=0; i<table.Length; i++)
				for(int j=0; j<=i; j++)
					logP += (i == j ? 0 : table[i][j] * NStat.Log2) - NStat.LogFactorial(table[i][j]);
			return logP;
		}

		protected override double LogProbability()
		{
			return LogProbability(counts);
		}

		protected override double Begin()
		{
			work = new int[counts.Length][];
			for(int i=0; i<work.Length; i++)
				work[i] = Functions.Copy(counts[i]);
			return LogProbability();
		}

		/// <summary>
		/// Adds d to genotype (i,j) of the chain's table and returns the change of log P, or NaN
		/// when the count would fall below 0 (the table is then left as it was).
		/// </summary>
		private double Change(int i, int j, int d)
		{
			int[] row = work[Math.Max(i, j)];
			int k = Math.Min(i, j);
			if(row[k] + d < 0)
				return double.NaN;
			double delta = NStat.LogFactorial(row[k]) - NStat.LogFactorial(row[k] + d) + (i == j ? 0 : d * NStat.Log2);
			row[k] += d;
			return delta;
		}

		/// <summary>
		/// One Metropolis step: alleles i1 != i2 and j1 != j2 are drawn, and genotypes (i1,j2) and
		/// (i2,j1) become (i1,j1) and (i2,j2); every allele count stays fixed.
		/// </summary>
		protected override double Step(double logP)
		{
			int i1 = NStat.Next(counts.Length), i2 = NStat.Next(counts.Length - 1);
			if(i2 >= i1) i2++;
			int j1 = NStat.Next(counts.Length), j2 = NStat.Next(counts.Length - 1);
			if(j2 >= j1) j2++;

			double delta = Change(i1, j2, -1);
			if(double.IsNaN(delta))
				return logP;
			double delta2 = Change(i2, j1, -1);
			if(double.IsNaN(delta2))
			{
				Change(i1, j2, 1);
				return logP;
			}
			delta += delta2 + Change(i1, j1, 1) + Change(i2, j2, 1);
			if(delta >= 0 || NStat.NextDouble() < Math.Exp(delta))
				return logP + delta;

			Change(i1, j1, -1);
			Change(i2, j2, -1);
			Change(i1, j2, 1);
			Change(i2, j1, 1);
			return logP;
		}

		/// <summary>
		/// log P of the genotypes formed by pairing the 2n alleles in a random order.
		/// </summary>
		protected override double Permute()
		{
			int[] alleles = new int[2 * Total];
			int k = 0;
			for(int i=0; i<alleleCounts.Length; i++)
				for(int n=0; n<alleleCounts[i]; n++)
					alleles[k++] = i;
			NStat.Shuffle(alleles);

			int[][] table = new int[counts.Length][];
			for(int i=0; i<table.Length; i++)
				table[i] = new int[i + 1];
			for(k=0; k<alleles.Length; k+=2)
				table[Math.Max(alleles[k], alleles[k + 1])][Math.Min(alleles[k], alleles[k + 1])]++;
			return LogProbability(table);
		}

		protected override double Enumerate(double obs)
		{
			double constant = NStat.LogFactorial(Total) - NStat.LogFactorial(2 * Total);
			foreach(int n in alleleCounts)
				constant += NStat.LogFactorial(n);
			return Enumerate(0, Functions.Copy(alleleCounts), 0, obs, constant);
		}

		/// <summary>
		/// Chooses the homozygote count of allele i from what is left of it; the rest of its
		/// copies go to heterozygotes with the later alleles.
		/// </summary>
		private double Enumerate(int i, int[] left, double logP, double obs, double constant)
		{
			if(i == left.Length)
				return logP <= obs + Tolerance ? Math.Exp(logP + constant) : 0;

			double sum = 0;
			for(int h=0; 2*h<=left[i]; h++)
				sum += Enumerate(i, i + 1, left[i] - 2 * h, left, logP - NStat.LogFactorial(h), obs, constant);
			return sum;
		}

		private double Enumerate(int i, int j, int rest, int[] left, double logP, double obs, double constant)
		{
			if(j == left.Length)
				return rest == 0 ? Enumerate(i + 1, left, logP, obs, constant) : 0;

			double sum = 0;
			for(int n=0; n<=Math.Min(rest, left[j]); n++)
			{
				left[j] -= n;
				sum += Enumerate(i, j + 1, rest - n, left, logP + n * NStat.Log2 - NStat.LogFactorial(n), obs, constant);
				left[j] += n;
			}
			return sum;
		}
	}
}

using System;
using ZALTERO;
using LorriLio.Analysis.Shared;

namespace LorriLio.Analysis.Association
{
	public partial class SingleLocusCCTest
	{
		/// <summary>
		/// Counts the alleles of cases (trait 0) and controls (trait 1); sample i holds allele i,
		/// or alleles 2i and 2i+1 when diplotypic. Missing alleles are skipped.
		/// </summary>
		public static void PartitionByAllele(int[] trait, Alleles a, bool haploid,
			out int[] caseCounts, out int[] controlCounts)
		{
			caseCounts = new int[a.TotalAlleleNo];
			controlCounts = new int[a.TotalAlleleNo];
			int ploidy = haploid ? 1 : 2;
			for (int i = 0; i < trait.Length; i++)
				for (int k = 0; k < ploidy; k++)
				{
					int allele = a.GetAllele(ploidy * i + k);
					if (Allele.IsMissing(allele)) continue;
					if (trait[i] == 0) caseCounts[allele]++;
					else controlCounts[allele]++;
				}
		}

		/// <summary>
		/// Counts the genotypes of cases (trait 0) and controls (trait 1) in the order
		/// (0,0),(0,1)..(0,n-1),(1,1)..(n-1,n-1) of n alleles. Missing genotypes are skipped.
		/// </summary>
		public static void PartitionByGenotype(int[] trait, Genotypes g, int alleleNo,
			out int[] caseCounts, out int[] controlCounts)
		{
			caseCounts = new int[alleleNo * (alleleNo + 1) / 2];
			controlCounts = new int[caseCounts.Length];
			for (int i = 0; i < trait.Length; i++)
			{
				Genotype genotype = g.GetGenotype(i);
				if (genotype.IsMissing) continue;
				int j = Math.Min(genotype.First, genotype.Second);
				int k = Math.Max(genotype.First, genotype.Second);
				int index = j * alleleNo - j * (j - 1) / 2 + k - j;
				if (trait[i] == 0) caseCounts[index]++;
				else controlCounts[index]++;
			}
		}

		public double GetAlleleExactTestPValue(ExactTestParameter etp)
		{
			if (degenerated)
				return Double.NaN;
			int[] caseCounts, controlCounts;
			PartitionByAllele(trait, locus.Alleles, locus.IsHaplotypic, out caseCounts, out controlCounts);
			return GetExactTestPValue(etp, caseCounts, controlCounts);
		}

		public double GetGenotypeExactTestPValue(ExactTestParameter etp)
		{
			if (degenerated)
				return Double.NaN;
			int[] caseCounts, controlCounts;
			PartitionByGenotype(trait, locus.Genotypes, alleleNo, out caseCounts, out controlCounts);
			return GetExactTestPValue(etp, caseCounts, controlCounts);
		}

		/// <summary>
		/// The exact test of the 2 x k table of case and control counts.
		/// </summary>
		private static double GetExactTestPValue(ExactTestParameter etp, int[] caseCounts, int[] controlCounts)
		{
			int[,] table = new int[2, caseCounts.Length];
			for (int i = 0; i < caseCounts.Length; i++)
			{
				table[0, i] = caseCounts[i];
				table[1, i] = controlCounts[i];
			}
			ContingencyTable ct = new ContingencyTable(table);
			ct.SetParameter(etp);
			return ct.GetPValue(etp.Method);
		}
	}
}

using System;
using ZALTERO;
using LorriLio.Analysis.Shared;

namespace LorriLio.Analysis.Summary
{
	public partial class PairwiseLD
	{
		/// <summary>
		/// Exact test of association between the two loci: haplotypic loci, or diplotypic loci
		/// with known phase, cross the alleles of each haplotype; otherwise the genotypes of each
		/// sample are crossed.
		/// </summary>
		/// <param name="etp">The exact test parameter.</param>
		/// <returns>The p-value, or NaN if degenerated.</returns>
		public double GetExactTestPValue(ExactTestParameter etp)
		{
			if(degenerated)
				return double.NaN;

			bool byGenotype = locus1.IsDiplotypic && !phaseKnown;
			int[] c1 = locus1.Encode(byGenotype);
			int[] c2 = locus2.Encode(byGenotype);
			int[,] table = new int[Functions.Max(c1) + 1, Functions.Max(c2) + 1];
			for(int i=0; i<c1.Length; i++)
				table[c1[i], c2[i]]++;

			ContingencyTable ct = new ContingencyTable(table);
			ct.SetParameter(etp);
			return ct.GetPValue(etp.Method);
		}
	}
}

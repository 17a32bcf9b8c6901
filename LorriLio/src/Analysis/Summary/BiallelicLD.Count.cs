using System;

namespace LorriLio.Analysis.Summary
{
	public partial class BiallelicLD
	{
		/// <summary>
		/// Counts the haplotypes or two-locus genotypes of two binary loci (allele 0 = a1/b1, 1 =
		/// a2/b2); samples with a missing allele are skipped.
		/// </summary>
		/// <param name="l1">The first locus</param>
		/// <param name="l2">The second locus</param>
		/// <param name="phaseKnown">Is the phase known explicitly?</param>
		/// <returns>
		/// Haplotypic loci, or diplotypic loci with known phase: the 4 haplotype counts (a1b1,
		/// a1b2, a2b1, a2b2), each diplotype giving its two gametes. Otherwise the 9 genotype
		/// counts in the order of the remarks of Count(Locus, Locus, int, int, bool), the index
		/// being 3 * (a2 copies) + (b2 copies).
		/// </returns>
		public static double[] Count(Locus l1, Locus l2, bool phaseKnown)
		{
			bool haplotypes = l1.IsHaplotypic || phaseKnown;
			double[] counts = new double[haplotypes ? 4 : 9];
			if(haplotypes)
			{
				// Allele slot k is sample k of a haplotypic locus and gamete k of a diplotypic one.
				int slots = l1.IsHaplotypic ? l1.SampleSize : 2 * l1.SampleSize;
				for(int k=0; k<slots; k++)
				{
					int a = l1.GetAllele(k), b = l2.GetAllele(k);
					if(!Allele.IsMissing(a) && !Allele.IsMissing(b))
						counts[2 * a + b]++;
				}
			}
			else
			{
				for(int i=0; i<l1.SampleSize; i++)
				{
					Genotype g1 = l1.GetGenotype(i), g2 = l2.GetGenotype(i);
					if(!g1.IsMissing && !g2.IsMissing)
						counts[3 * (g1.First + g1.Second) + g2.First + g2.Second]++;
				}
			}
			return counts;
		}
	}
}

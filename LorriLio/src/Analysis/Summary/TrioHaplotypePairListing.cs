/*
 * Builds every haplotype pair that fits a child's multi-locus genotype and the parents' genotypes
 * in the same family. For each locus a TrioAllelePairListing gives the child's permitted allele
 * pairs. Each index tuple from Combination then picks one pair per locus, and the first and second
 * alleles form the two haplotypes. Fathers and mothers are matched by the family index dpIndex.
 */
using static ZALTERO.Statistics.Enumerators;

namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Summary description for TrioHaplotypePairListing.
	/// </summary>
	public class TrioHaplotypePairListing:IHaplotypePairListing
	{
		private int[] alleleNumberList;
		private Diplotype[] mothers;
		private Diplotype[] fathers;
		private int locusNo;

		/// <summary>
		/// When set to false, a locus with no compatible allele pair falls back to all pairs for
		/// the child's genotype instead of throwing.
		/// </summary>
		private bool throwException = true;
		public bool ThrowException
		{
			get {return throwException;}
			set {throwException = value;}
		}

		public TrioHaplotypePairListing(int[] alleleNumberList, Diplotype[] fathers, 
			Diplotype[] mothers)
		{
			if (fathers.Length != mothers.Length)
				throw new PGException("TrioHaplotypePairListing","(Constructor)","Invalid argument - size does not match!");

			this.alleleNumberList = alleleNumberList;
			this.fathers = fathers;
			this.mothers = mothers;
			locusNo = (mothers.Length == 0 ? 0 : mothers[0].LocusNo);
		}

		#region IHaplotypePairListing Members

		public HaplotypePair[] GetHaplotypePairList(Diplotype dp, int dpIndex)
		{
			// This local hides the field; the check below requires the child's locus count to
			// equal the length of the allele-count list.
			int locusNo = dp.LocusNo;

			if (alleleNumberList.Length != locusNo)
				throw new PGException("TrioHaplotypePairListing","GetHaplotypePairList",
					"Size does not match - locus info.");
			
			AllelePair[][] alps = new AllelePair[alleleNumberList.Length][];
			int[] lens = new int[alps.Length];

			for (int i = 0; i < alps.Length; i++)
			{
				TrioAllelePairListing apl = new TrioAllelePairListing(alleleNumberList[i],
					fathers[dpIndex][i], mothers[dpIndex][i]);

				alps[i] = apl.GetAllelePairList(dp[i]);
				lens[i] = alps[i].Length;
				// An empty list means the trio is inconsistent at this locus; the message numbers
				// families and loci from one.
				if (lens[i] == 0)
				{
					if (throwException) throw new PGException("TrioHaplotypePairListing","GetHaplotypePairList",
						"Incompatible genotypes at family#"+(dpIndex+1)+", locus#"+(i+1)+". Please fix this error and try again.");
					
					AllelePairListing apl2 = new AllelePairListing(alleleNumberList[i]);
					alps[i] = apl2.GetAllelePairList(dp[i]);
					lens[i] = alps[i].Length;
				}
			}

			Combination e1 = new Combination(lens);
			int count = e1.Count;
			int j = 0;

			HaplotypePair[] hpl = new HaplotypePair[count];

			foreach (int[] c in e1)
			{
				int[] h1 = new int[locusNo];
				int[] h2 = new int[locusNo];

				for (int i = 0; i < locusNo; i++)
				{
					AllelePair ap = alps[i][c[i]];
					h1[i] = ap.First;
					h2[i] = ap.Second;
				}

				hpl[j++] = new HaplotypePair(new Haplotype(h1),new Haplotype(h2));
			}
			return hpl;
		}
        #endregion
    }
}

/*
 * Expands a diplotype into every ordered pair of haplotypes it could stand for, using one
 * AllelePairListing per locus. It gathers the allele pairs at each locus and enumerates every
 * combination of one pair per locus. From each combination it builds one haplotype from the first
 * alleles and another from the second alleles.
 */
using ZALTERO;
using static ZALTERO.Statistics.Enumerators;

namespace LorriLio.Analysis.Summary
{
    /// <summary>
    /// This class provides tool to enumerate all possible haplotype pairs from a sample.
    /// </summary>
    public class HaplotypePairListing : IHaplotypePairListing
    {
        int[] alleleNumberList;
        AllelePairListing[] list;

        public HaplotypePairListing(int[] alleleNumberList)
        {
            // The per-locus listings are fixed here, so the locus count a diplotype must have is
            // set at construction.
            this.alleleNumberList = alleleNumberList;

            list = new AllelePairListing[alleleNumberList.Length];
            for (int i = 0; i < list.Length; i++)
                list[i] = new AllelePairListing(alleleNumberList[i]);
        }

        /// <summary>
        /// Returns all possible haplotype pairs for a given diplotype
        /// </summary>
        /// <param name="dp"></param>
        /// <param name="diplotypeIndex"></param>
        /// <returns></returns>
        public HaplotypePair[] GetHaplotypePairList(Diplotype dp, int diplotypeIndex)
        {
            int lno = dp.LocusNo;
            // A diplotype with a different locus count raises PGException before any listing is
            // done.
            if (alleleNumberList.Length != lno)
                throw new PGException("HaplotypePairListing", "GetHaplotypePairList",
                    "Size does not match - locus info.");

            AllelePair[][] ll = new AllelePair[alleleNumberList.Length][];
            int[] subl = new int[ll.Length];
            int subln = ll.Length;

            for (int i = 0; i < subln; i++)
            {
                ll[i] = list[i].GetAllelePairList(dp[i]);
                subl[i] = ll[i].Length;
            }

            // Two heterozygous loci give two ordered pairs each, so 2 × 2 = 4 haplotype pairs.
            // pair is sized by com.Count and filled once per enumerated index array, so the two
            // must agree.
            Combination com = new Combination(subl);
            int size = com.Count;

            int index = 0;
            HaplotypePair[] pair = new HaplotypePair[size];
            foreach (int[] cind in com)
            {
                int[] hl1 = new int[lno];
                int[] hl2 = new int[lno];
                for (int i = 0; i < lno; i++)
                {
                    AllelePair ap = ll[i][cind[i]];
                    hl1[i] = ap.First;
                    hl2[i] = ap.Second;
                }
                pair[index++] = new HaplotypePair(new Haplotype(hl1), new Haplotype(hl2));
            }

            return pair;
        }

    }
}

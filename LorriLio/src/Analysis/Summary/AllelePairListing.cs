using ZALTERO;
using static ZALTERO.Statistics.Enumerators;

namespace LorriLio.Analysis.Summary
{
    /// <summary>
    /// This class provides tool to enumerate all possible allele pairs from a sample.
    /// </summary>
    public class AllelePairListing : IAllelePairListing
    {
        int alleleNo;

        /// <summary>
        /// Stores only the number of alleles at the locus. The pair enumeration uses this count.
        /// </summary>
        public AllelePairListing(int alleleNumber)
        {
            this.alleleNo = alleleNumber;
        }

        /// <summary>
        /// Lists the ordered allele pairs of a genotype: one for a homozygote, both orders for a
        /// heterozygote. A missing allele stands for every allele, so "a:?" gives (a,x) and
        /// (x,a) for each x, and "?:?" every ordered pair.
        /// </summary>
        public AllelePair[] GetAllelePairList(Genotype g)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            if (Allele.IsMissing(g.First) && Allele.IsMissing(g.Second))
            {
                for (int i = 0; i < alleleNo; i++)
                    for (int j = 0; j < alleleNo; j++)
                        list.Add(new AllelePair(i, j));
            }
            else if (g.IsMissing)
            {
                int a = Allele.IsMissing(g.First) ? g.Second : g.First;
                for (int i = 0; i < alleleNo; i++)
                {
                    list.Add(new AllelePair(a, i));
                    if (i != a)
                        list.Add(new AllelePair(i, a));
                }
            }
            else
            {
                list.Add(new AllelePair(g.First, g.Second));
                if (!g.IsHomozygous)
                    list.Add(new AllelePair(g.Second, g.First));
            }
            return (AllelePair[])list.ToArray(typeof(AllelePair));
        }
    }
}

using ZALTERO;
using ZALTERO.Statistics.Enumerators;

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
    }
}

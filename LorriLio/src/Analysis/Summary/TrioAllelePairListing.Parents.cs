using System.Collections;

namespace LorriLio.Analysis.Summary
{
	public partial class TrioAllelePairListing
	{
		/// <summary>
		/// Lists the ordered allele pairs (from the father, from the mother) of the child's
		/// genotype that the parents can transmit. Missing alleles of any of the three stand for
		/// every allele.
		/// </summary>
		private static AllelePair[] GetAllelePairList2(Genotype child, Genotype father, Genotype mother, int alleleNo)
		{
			AllelePair[] pairs = new AllelePairListing(alleleNo).GetAllelePairList(child);
			ArrayList list = new ArrayList();
			foreach (AllelePair ap in pairs)
			{
				// A parent can transmit an allele when some allele could complete its genotype.
				if (father.GetComplementList(ap.First, alleleNo).Length > 0 &&
					mother.GetComplementList(ap.Second, alleleNo).Length > 0)
					list.Add(ap);
			}
			return (AllelePair[])list.ToArray(typeof(AllelePair));
		}
	}
}

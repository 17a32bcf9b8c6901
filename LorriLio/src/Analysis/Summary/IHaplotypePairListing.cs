namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Generates all qualified Haplotype pairs
	/// </summary>
	public interface IHaplotypePairListing
	{		
		/// <summary>
		/// The index argument picks which part of the diplotype to pair.
		/// </summary>
		HaplotypePair[] GetHaplotypePairList(Diplotype dp, int index);
	}
}

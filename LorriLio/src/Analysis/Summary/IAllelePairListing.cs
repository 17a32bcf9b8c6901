namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Generates all qualified allele pairs
	/// </summary>
	public interface IAllelePairListing
	{
		/// <summary>
		/// Lists the allele pairs that qualify within one genotype.
		/// </summary>
		AllelePair[] GetAllelePairList(Genotype g);
	}
}

/*
 * Lists five locus-pair LD statistic kinds, numbered 0 to 4.
 */
namespace LorriLio.Analysis.Summary
{
	public enum LocusPairLDStatType
	{
		MutualInfo = 0,
		MultiAllelicD = 1,
		MultiAllelicDPrime = 2,
		MultiAllelicRSquare = 3,
		MultiAllelicR = 4
	}
}

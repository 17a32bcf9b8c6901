/*
 * Lists eight allele-pair LD statistic kinds, numbered 0 to 7.
 */
namespace LorriLio.Analysis.Summary
{
	public enum AllelePairLDStatType
	{
		P = 0,
		D = 1,
		DPrime = 2,
		R = 3,
		RSquare = 4,
		
		Delta = 5,
		PD = 6,
		Q = 7
	}
}

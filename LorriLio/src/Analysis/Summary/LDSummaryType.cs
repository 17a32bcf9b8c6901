/*
 * Three LD summary kinds: Pairwise, Position and Interval, valued 0 to 2.
 */
namespace LorriLio.Analysis.Summary
{
	public enum LDSummaryType
	{
		Pairwise, Position, Interval
	}
}

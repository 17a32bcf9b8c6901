/*
 * Declares shared namespace types: IDistance, which gives a double distance between two double
 * arrays along with a name, plus the OtuLevelType, PermutationType and MapDistanceType enums.
 */
using ZALTERO.Collections;
using ZALTERO.FO;
using ZALTERO.Statistics;

namespace LorriLio
{
	#region IDistance interface
	public interface IDistance
	{
		double GetDistance(double[] d1, double[] d2);
		string Name {get;}
	}
	#endregion

	#region enum OtuLevelType
	public enum OtuLevelType
	{
		Level4, Level3, Level2, Level1
	}
	#endregion

	#region enum PermutationType
	/// <summary>
	/// PositionInOriginal, PositionInPermuted
	/// </summary>
	public enum PermutationType
	{
		PositionInOriginal,
		PositionInPermuted
	}
	#endregion
	

	public enum MapDistanceType{Haldane, Kosambi}

}

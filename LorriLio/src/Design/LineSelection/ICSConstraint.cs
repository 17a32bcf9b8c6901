/*
 * Declares MoveType, a move outcome valued 0 to 3, and ICSConstraint, whose members draw a random
 * index set, move within an int array, test whether a set is valid and report the sample and core
 * set sizes.
 */
using System;

using ZALTERO.Collections;
using ZALTERO.FO;
using ZALTERO.Statistics;

namespace LorriLio.Design.LineSelection
{
	#region enum MoveType
	public enum MoveType
	{
		None = 0,
		Upward = 1,
		Downward = 2,
		Parellel = 3
	}	
	#endregion

	#region ICSConstraint interface
	/// <summary>
	/// Constraints that must be satisfied by a resulting sample.
	/// </summary>
	public interface ICSConstraint
	{
		int[] GetRandomSet();
		void Move(Int32[] iArray, out int pos, out int p, out int q);
		MoveType Move(Int32[] iArray, ref double currentValue, CSCriterion cr, DoubleUnary probFunc);
		bool IsValid(Int32[] aSet);
		int SampleSize {get;}
		int CoreSetSize {get;}
	}
	#endregion
}

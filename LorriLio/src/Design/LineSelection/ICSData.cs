using System.Collections.Generic;

using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace LorriLio.Design.LineSelection
{
	/// <summary>
	/// Data to be selected from.
	/// </summary>
	public interface ICSData
	{
		int Size {get;}
		string GetLabel(int index);		
		/// <summary>
		/// One weight per item.
		/// </summary>
		double[] Weight {get;}
		Dictionary Parameters {get;}
	}
}

/*
 * Declares a plugin lookup keyed by data-type index that reports criterion names and counts,
 * builds a CSCriterion over an ICSData, and builds ICSData from a name, an index and a parameter
 * dictionary.
 */
using System;
using System.Collections.Generic;

using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Design.LineSelection
{
	/// <summary>
	/// Manage data types and criterion types available.
	/// </summary>
	public interface ICSPluginManager
	{
		String GetCriterionName(int dataTypeIndex, int criterionIndex);
		int GetCriterionNumber(int dataTypeIndex);
		CSCriterion GetInstance(ICSData csd, int dataTypeIndex, int criterionIndex);
		ICSData GetInstance(String name, int index, Dictionary parameters);		
	}
}

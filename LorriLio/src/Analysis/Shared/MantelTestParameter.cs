using System;
using ZALTERO.Collections;

namespace LorriLio.Analysis.Shared
{
	/// <summary>
	/// The settings of a Mantel test, read from the "MantelTest*" options of an analysis.
	/// </summary>
	public class MantelTestParameter
	{
		/// <summary>
		/// "&lt;Auto&gt;" keeps the alternative the test was given by its caller.
		/// </summary>
		public static readonly string[] AlternativeTypeList = new string[] { "<Auto>", "Less", "Greater", "TwoSided" };

		private string alternativeType = AlternativeTypeList[0];
		private int permutationNo = 1000;
		private int exactCutoff = 8;
		private int asymptoticCutoff = 50;

		/// <summary>
		/// The defaults of the analyses' option lists.
		/// </summary>
		public MantelTestParameter()
		{
		}

		/// <summary>
		/// Reads the options with their prefix removed, e.g. "MantelTestPermutationNo".
		/// </summary>
		public MantelTestParameter(Dictionary parameters)
		{
			alternativeType = parameters.GetStringValue("MantelTestAlternativeType");
			permutationNo = parameters.GetIntValue("MantelTestPermutationNo");
			exactCutoff = parameters.GetIntValue("MantelTestExactCutoff");
			asymptoticCutoff = parameters.GetIntValue("MantelTestAsymptoticCutoff");
		}

		#region Properties
		public string AlternativeType
		{
			get { return alternativeType; }
		}

		public int PermutationNo
		{
			get { return permutationNo; }
		}

		/// <summary>
		/// Matrices smaller than this are tested by enumerating every permutation.
		/// </summary>
		public int ExactCutoff
		{
			get { return exactCutoff; }
		}

		/// <summary>
		/// Matrices larger than this are tested by the normal approximation.
		/// </summary>
		public int AsymptoticCutoff
		{
			get { return asymptoticCutoff; }
		}
		#endregion
	}
}

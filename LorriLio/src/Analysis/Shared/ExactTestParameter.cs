using System;
using ZALTERO.Collections;

namespace LorriLio.Analysis.Shared
{
	/// <summary>
	/// The settings of an exact test, read from the "ExactTest*" options of an analysis.
	/// </summary>
	/// <remarks>
	/// The method list follows the order ExactTestOptionControl enables its fields by: "&lt;Auto&gt;"
	/// (every field; MCMC when the table's total is larger than PermutationCutoff, otherwise
	/// permutation), "MCMC" (iterations, dememorization, convergence bound and batches),
	/// "Permutation" (permutation number) and "Enumeration" (no field).
	/// </remarks>
	public class ExactTestParameter
	{
		public static readonly string[] MethodList = new string[] { "<Auto>", "MCMC", "Permutation", "Enumeration" };

		private string method = MethodList[0];
		private int maxIterationNo = 1000000;
		private int dememorizationNo = 10000;
		private int batchNo = 20;
		private int permutationNo = 1000;
		private int permutationCutoff = 100;
		private double convergenceBound = 0.05;

		/// <summary>
		/// The defaults of the analyses' option lists.
		/// </summary>
		public ExactTestParameter()
		{
		}

		/// <summary>
		/// Reads the options with their prefix removed, e.g. "ExactTestMethod".
		/// </summary>
		public ExactTestParameter(Dictionary parameters)
		{
			method = parameters.GetStringValue("ExactTestMethod");
			maxIterationNo = parameters.GetIntValue("ExactTestMaxIterationNo");
			dememorizationNo = parameters.GetIntValue("ExactTestDememorizationNo");
			batchNo = parameters.GetIntValue("ExactTestBatchNo");
			permutationNo = parameters.GetIntValue("ExactTestPermutationNo");
			permutationCutoff = parameters.GetIntValue("ExactTestPermutationCutoff");
			convergenceBound = parameters.GetDoubleValue("ExactTestConvergenceBound");
		}

		#region Properties
		public string Method
		{
			get { return method; }
		}

		/// <summary>
		/// The largest number of MCMC steps after dememorization, shared by the batches.
		/// </summary>
		public int MaxIterationNo
		{
			get { return maxIterationNo; }
		}

		public int DememorizationNo
		{
			get { return dememorizationNo; }
		}

		public int BatchNo
		{
			get { return batchNo; }
		}

		public int PermutationNo
		{
			get { return permutationNo; }
		}

		public int PermutationCutoff
		{
			get { return permutationCutoff; }
		}

		/// <summary>
		/// MCMC stops once the standard error of the batch estimates is at most this share of
		/// the p-value.
		/// </summary>
		public double ConvergenceBound
		{
			get { return convergenceBound; }
		}
		#endregion
	}
}

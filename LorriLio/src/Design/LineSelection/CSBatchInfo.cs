using System;
using System.Text;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Design.LineSelection
{
	/// <summary>
	/// One parsed "#beginjob ... #endjob" block of a core-set batch script. The parser fills it; all
	/// text in it is lower case, because the parser lowers the whole script.
	/// </summary>
	public class CSBatchInfo
	{
		#region Nested types
		/// <summary>
		/// The "#define" statements other than the criteria. Indices are from 0 ("#1" is 0).
		/// </summary>
		public class GeneralInfo
		{
			public string JobName;
			public string DataName;
			public int TaskType;
			public int Method;
			public int[] CoreSetSizeList;
		}

		/// <summary>
		/// One criterion: a single one by index, or a weighted sum whose Weight is indexed by
		/// criterion index (unused criteria weigh 0).
		/// </summary>
		public class CriterionInfo
		{
			public bool Combined;
			public int CriterionIndex;
			public double[] Weight;
		}

		/// <summary>
		/// A named list of lines ("#subset"), reported as the number of them in each core set.
		/// </summary>
		public struct SubsetInfo
		{
			public string Name;
			public string[] List;
		}

		/// <summary>
		/// A "#constrain" on a named list of lines: all kept, all excluded, or between Min and Max of
		/// them in the core set.
		/// </summary>
		public class ConstrainInfo
		{
			public string Name;
			public string[] List;
			public bool IsConserved;
			public bool IsExcluded;
			public int Min;
			public int Max;
		}
		#endregion

		public GeneralInfo General = new GeneralInfo();
		public CriterionInfo Major;
		public CriterionInfo[] Reports;
		public SubsetInfo[] Subsets;
		public ConstrainInfo[] Constrains;
		/// <summary>
		/// The "#option" values by name
		/// </summary>
		public Dictionary Parameters;

		private static string ToString(CriterionInfo ci)
		{
			if (!ci.Combined)
				return new PondInt(ci.CriterionIndex).ToString();
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < ci.Weight.Length; i++)
				if (ci.Weight[i] != 0)
					sb.Append((sb.Length > 0 ? "+" : "") + ci.Weight[i] + "*" + new PondInt(i));
			return sb.ToString();
		}

		/// <summary>
		/// The job in the script's own statements
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Job=" + General.JobName + Constants.NewLine);
			sb.Append("Data=" + General.DataName + Constants.NewLine);
			sb.Append("Task=" + new PondInt(General.TaskType) + Constants.NewLine);
			sb.Append("Method=" + new PondInt(General.Method) + Constants.NewLine);
			sb.Append("SampleSize=" + Functions.ToString(General.CoreSetSizeList, Constants.Comma) + Constants.NewLine);
			sb.Append("Criterion=" + ToString(Major) + Constants.NewLine);
			string[] reports = new string[Reports.Length];
			for (int i = 0; i < reports.Length; i++)
				reports[i] = ToString(Reports[i]);
			sb.Append("Report=" + Functions.ToString(reports, Constants.Comma) + Constants.NewLine);
			foreach (SubsetInfo si in Subsets)
				sb.Append("Subset " + si.Name + "=(" + Functions.ToString(si.List, Constants.Comma) + ")" + Constants.NewLine);
			foreach (ConstrainInfo ci in Constrains)
				sb.Append("Constrain " + ci.Name + "=" + (ci.IsConserved ? "+" : ci.IsExcluded ? "-" : ci.Min + "-" + ci.Max) + Constants.NewLine);
			sb.Append(Parameters.ToString(Constants.NewLine, "="));
			return sb.ToString();
		}
	}
}

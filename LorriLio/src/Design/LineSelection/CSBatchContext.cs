using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.FO;
using ZALTERO.Statistics;

namespace LorriLio.Design.LineSelection
{
	/// <summary>
	/// Context of one job of a core-set batch script. The data comes from the plug-in manager by the
	/// job's data name and task; criteria come by index. The job's "#option" values are its
	/// parameters, and its "#subset" lists are reported, after the report criteria, as the number of
	/// their lines in each core set. Lines are named in lower case in a script, so names are matched
	/// to the data's labels regardless of case.
	/// </summary>
	public class CSBatchContext : CSContext
	{
		/// <summary>
		/// Leaves the standardised value of a combined criterion's part as it is
		/// </summary>
		private class Identity : DoubleUnary
		{
			public override double Transform(double x) { return x; }
		}

		private ICSPluginManager manager;
		private CSBatchInfo cbi;
		private ICSData csd;
		private string[] labels;
		private Hashtable labelIndices = new Hashtable();
		private string[] reportLabels;

		/// <summary>
		/// Load the job's data and seed the random generator with the job's "rgseed"
		/// </summary>
		/// <param name="manager">plug-in manager that gives data and criteria</param>
		/// <param name="cbi">parsed job</param>
		public CSBatchContext(ICSPluginManager manager, CSBatchInfo cbi)
		{
			this.manager = manager;
			this.cbi = cbi;
			NStat.Init(Parameters.GetIntValue("rgseed", Math.Abs((int)DateTime.Now.Ticks)));
			this.csd = manager.GetInstance(cbi.General.DataName, cbi.General.TaskType, Parameters);
			this.labels = new string[csd.Size];
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i] = csd.GetLabel(i);
				labelIndices[labels[i].ToLower()] = i;
			}
			this.reportLabels = new string[cbi.Reports.Length + cbi.Subsets.Length];
			for (int i = 0; i < cbi.Reports.Length; i++)
				reportLabels[i] = GetCriterion(cbi.Reports[i], null).Name;
			for (int i = 0; i < cbi.Subsets.Length; i++)
				reportLabels[cbi.Reports.Length + i] = cbi.Subsets[i].Name;
		}

		private int[] GetIndices(string[] names)
		{
			int[] indices = new int[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				object index = labelIndices[names[i].ToLower()];
				if (index == null)
					throw new PGException("CSBatchContext", "GetIndices", "Line " + names[i] + " is not in " + cbi.General.DataName + ".");
				indices[i] = (int)index;
			}
			return indices;
		}

		/// <summary>
		/// A single criterion, or a weighted sum of criteria each standardised by its mean and
		/// standard deviation over LearningSize random sets that satisfy the constraint (no
		/// standardisation without a constraint, when only the name is wanted).
		/// </summary>
		private CSCriterion GetCriterion(CSBatchInfo.CriterionInfo ci, ICSConstraint constraint)
		{
			if (!ci.Combined)
				return manager.GetInstance(csd, cbi.General.TaskType, ci.CriterionIndex);
			ArrayList parts = new ArrayList();
			DoubleList weight = new DoubleList();
			for (int k = 0; k < ci.Weight.Length; k++)
			{
				if (ci.Weight[k] <= 0)
					continue;
				parts.Add(manager.GetInstance(csd, cbi.General.TaskType, k));
				weight.Add(ci.Weight[k]);
			}
			CSCriterion[] crs = (CSCriterion[])parts.ToArray(typeof(CSCriterion));
			double[] means = new double[crs.Length];
			double[] sds = Functions.New(crs.Length, 1.0);
			if (constraint != null)
			{
				double[][] values = Functions.New(crs.Length, Parameters.GetIntValue("learningsize", 1000), 0.0);
				for (int i = 0; i < values[0].Length; i++)
				{
					int[] set = constraint.GetRandomSet();
					for (int k = 0; k < crs.Length; k++)
						values[k][i] = crs[k].GetValue(set);
				}
				for (int k = 0; k < crs.Length; k++)
				{
					means[k] = Functions.Mean(values[k]);
					// A criterion that does not vary keeps a deviation of 1.
					if (Functions.SD(values[k]) > 0)
						sds[k] = Functions.SD(values[k]);
				}
			}
			return CSCriterion.Combine(crs, weight.ToArray(), means, sds, new Identity());
		}

		/// <summary>
		/// The constraints of the job: lines kept, lines excluded, and lists with a minimum and a
		/// maximum; without any, core sets are any distinct lines.
		/// </summary>
		private ICSConstraint GetConstraint(int coreSetSize)
		{
			if (cbi.Constrains.Length == 0)
				return new CSDefaultConstraint(csd.Weight, coreSetSize);
			IntList conserved = new IntList();
			IntList excluded = new IntList();
			ArrayList lists = new ArrayList();
			IntList min = new IntList();
			IntList max = new IntList();
			foreach (CSBatchInfo.ConstrainInfo ci in cbi.Constrains)
			{
				if (ci.IsConserved)
					conserved.AddRange(GetIndices(ci.List));
				else if (ci.IsExcluded)
					excluded.AddRange(GetIndices(ci.List));
				else
				{
					lists.Add(GetIndices(ci.List));
					min.Add(ci.Min);
					max.Add(ci.Max);
				}
			}
			return new CSGeneralConstraint(csd.Weight, coreSetSize, conserved.ToArray(), excluded.ToArray(), (int[][])lists.ToArray(typeof(int[])), min.ToArray(), max.ToArray());
		}

		public override void SetCoreSetSize(int coreSetSize, out CSCriterion major, out CSCriterion[] reports, out ICSConstraint constraint)
		{
			constraint = GetConstraint(coreSetSize);
			major = GetCriterion(cbi.Major, constraint);
			reports = new CSCriterion[reportLabels.Length];
			for (int i = 0; i < cbi.Reports.Length; i++)
				reports[i] = GetCriterion(cbi.Reports[i], constraint);
			for (int i = 0; i < cbi.Subsets.Length; i++)
				reports[cbi.Reports.Length + i] = new CSSubSetCount(cbi.Subsets[i].Name, GetIndices(cbi.Subsets[i].List));
		}

		protected override Dictionary Parameters { get { return cbi.Parameters; } }
		public override int Method { get { return cbi.General.Method; } }
		public override string JobName { get { return cbi.General.JobName; } }
		public override int[] CoreSetSizeList { get { return cbi.General.CoreSetSizeList; } }
		public override string[] Labels { get { return labels; } }
		public override string[] ReportLabels { get { return reportLabels; } }
	}
}

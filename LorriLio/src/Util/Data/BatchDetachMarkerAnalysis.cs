/*
 * Splits the marker table out of a dataset as one step of a batch analysis. SetContext takes the
 * PGData itself and reads Prefix, Suffix and KeepCopy. DoJob then detaches the markers, names the
 * new table, and returns both the dataset and the table.
 */
using System;

using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Projects;
using ZALTERO.GUI;

namespace LorriLio.Util.Data
{
	public class BatchDetachMarkerAnalysis : IAnalysis
	{
		public static OptionItem[] GetOptionList()
		{
			return new OptionItem[] {
				new StringOption("DetachMarker.Prefix", "", "Specifies the prefix of the table name"),
				new StringOption("DetachMarker.Suffix", "_info", "Specifies the suffix of the table name"),
				new BoolOption("DetachMarker.KeepCopy", true, "Keep a copy in the Dataset", "Requests a copy be kept in the Dataset")
			};
		}

		private Dictionary parameters;
		private string prefix;
		private string suffix;
		private bool keepCopy;

		private PGData pgd;

		public BatchDetachMarkerAnalysis()
		{
		}

		public string Type {
			get { return "DetachMarker"; }
		}

		public Dictionary Options {
			get { return parameters; }
		}

		public void SetContext(object input, Dictionary parameters)
		{
			if (!(input is PGData))
				throw new PGException("BatchAttachMarkerAnalysis", "SetContext", "Dataset required.");

			pgd = (PGData)input;

			this.parameters = parameters;
			prefix = parameters.GetStringValue("Prefix");
			suffix = parameters.GetStringValue("Suffix");
			keepCopy = parameters.GetBoolValue("KeepCopy");
		}

		public AnalysisResult DoJob(ILogger logger)
		{
			logger.WriteLine("Processing data:" + pgd.Name);

			// DetachMarkerData receives true only when KeepCopy is false.
			TableData td = pgd.DetachMarkerData(!keepCopy);
			// With the default options, a dataset named "pop" gives a table named "pop_info".
			td.Name = prefix + pgd.Name + suffix;
			
			logger.WriteLine(pgd.Name + " succesfully processed.");

			// Both objects are returned as results, with the dataset first and the detached table
			// second.
			return new AnalysisResult(new ZALTERO.Collections.Data[] { pgd, td });
		}
	}
}

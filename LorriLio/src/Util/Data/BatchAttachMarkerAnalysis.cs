/*
 * Attaches a marker table to a dataset as one step of a batch analysis. SetContext must run first.
 * It unpacks a Pair whose First is the PGData and whose Second is the TableData or null, and it
 * reads Prefix, Suffix and Append from the parameters. DoJob then attaches the table, or only logs
 * a warning when no table was given.
 */
using System;

using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Projects;
using ZALTERO.GUI;

namespace LorriLio.Util.Data
{
	public class BatchAttachMarkerAnalysis : IAnalysis
	{
		/// <summary>
		/// The defaults are an empty prefix, the suffix "_info", and Append set to true.
		/// </summary>
		public static OptionItem[] GetOptionList()
		{
			return new OptionItem[] {
				new StringOption("AttachMarker.Prefix", "", "Specifis the prefix of the table name"),
				new StringOption("AttachMarker.Suffix", "_info", "Specifies the suffix of the table name"),
				new BoolOption("AttachMarker.Append", true, "Append to exising data", "Requests the marker info be appended to exising data")
			};
		}

		private Dictionary parameters;
		private string prefix;
		private string suffix;
		private bool append;

		private PGData pgd;
		private TableData td;

		public BatchAttachMarkerAnalysis()
		{
		}

		public string Type {
			get { return "AttachMarker"; }
		}

		public Dictionary Options {
			get { return parameters; }
		}

		public void SetContext(object input, Dictionary parameters)
		{
			// Second may be null, and DoJob then skips the attach. Any input that is not a Pair
			// throws.
			if (!(input is Pair))
				throw new PGException("BatchAttachMarkerAnalysis", "SetContext", "Dataset+TableData required.");

			pgd = (PGData)((Pair)input).First;
			if (((Pair)input).Second == null)
				td = null;
			else
				td = (TableData)((Pair)input).Second;

			this.parameters = parameters;
			prefix = parameters.GetStringValue("Prefix");
			suffix = parameters.GetStringValue("Suffix");
			append = parameters.GetBoolValue("Append");
		}

		public AnalysisResult DoJob(ILogger logger)
		{
			logger.WriteLine("Processing data:" + pgd.Name);

			if (td == null)
			{
				// Prefix and suffix are used only to name the missing table in this message. For a
				// dataset "pop" with the default options, the message names "pop_info".
				logger.WriteLine("WARNING: " + prefix + pgd.Name + suffix + " does not exist.");
			}
			else
			{
				pgd.AttachMarkerData(td, append);			

				logger.WriteLine(pgd.Name + " succesfully processed.");
			}
			// The dataset is returned whether or not a table was attached.
			return new AnalysisResult(pgd);
		}
	}
}

/*
 * Loads one file into a single data object whose kind is fixed when the object is built.
 * SetContext must run before DoJob, because it stores the file path and every option in fields
 * that DoJob reads. DoJob switches on the import type: a dataset import copies the stored options
 * onto a new PGDataImporter, while the other kinds call a static Load on their own type. The
 * result is renamed after the file and returned as one AnalysisResult.
 */
using System;

using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Projects;
using ZALTERO.IO;
using ZALTERO.GUI;

namespace LorriLio.Util.Data
{
	public class BatchImport : IAnalysis
	{
		/// <summary>
		/// Option keys carry the "BatchImport." prefix, while SetContext reads the bare names.
		/// DatasetControlString and TableControlString are read in SetContext but have no entry in
		/// this list.
		/// </summary>
		public static OptionItem[] GetOptionList()
		{
			return new OptionItem[] {
				new BoolOption("BatchImport.GenerateID", true, "Generate unique level-1 labels", "Requests unique level-1 labels be generated"),
				new BoolOption("BatchImport.HaplotypeData", false, "Haplotype data", "Indicates the data is haplotypic"),
				new BoolOption("BatchImport.PhaseKnown", false, "Gametic phase is known", "Indicates phase is known for the data"),
				new BoolOption("BatchImport.TwoColumnsPerLocus", false, "Each locus has two columns", "Indicates each locus has two consecutive columns"),
				new StringOption("BatchImport.AlleleDelim", "/", "Specifies the allele delimiter, default is /"),
				new StringOption("BatchImport.ColumnDelim", ";", "Specifies the column delimiter, space and tab are always delimiters. default is ;"),
				new StringOption("BatchImport.MissingAllele", "?", "Specifies the missing allele, default is ?"),
				new StringOption("BatchImport.Format", "Customized", "Format"),
				new StringOption("BatchImport.MissingCategorical", "?", "Specifies the value for missing categorical trait, default is ?"),
				new StringOption("BatchImport.MissingNumeric", "NaN", "Specifies the value for missing numeric trait, default is any non-numeric strings"),
				new BoolOption("BatchImport.GenerateHeader", false, "Generate header row", "Requests header row(first row) be generated"),
				new BoolOption("BatchImport.GenerateKey", false, "Generate key column", "Requests row key column(first column) be generated"),
				new BoolOption("BatchImport.ParseColumns", true, "Parse numeric/logical columns", "Requests numeric and logical columns be parsed"),
			};
		}

		private Dictionary parameters;
		private string importType;

		// Settings
		private string inputFile;

		// Dataset
		private bool haplotypeData;
		private bool twoColumnsPerLocus;
		private bool phaseKnown;
		private string alleleDelim;
		private string columnDelim;
		private string missingAllele;
		private string missingCategorical;
		private string missingNumeric;
		private string datasetControlString;
		private string format;

		// Table, etc.
		private string tableControlString;
		private bool generateHeader;
		private bool generateKey;

		/// <summary>
		/// The import type picks the loader in DoJob, and only the six case labels there are
		/// accepted. An unknown value is not checked here; it throws only when DoJob runs.
		/// </summary>
		public BatchImport(string importType)
		{
			this.importType = importType;
		}

		public string Type {
			get { return "BatchImport"; }
		}

		public Dictionary Options {
			get { return parameters; }
		}

		/// <summary>
		/// Input is used only through ToString, as the file path.
		/// </summary>
		public void SetContext(object input, Dictionary parameters)
		{
			this.parameters = parameters;
			inputFile = input.ToString();

			// Dataset
			haplotypeData = parameters.GetBoolValue("HaplotypeData");
			twoColumnsPerLocus = parameters.GetBoolValue("TwoColumnsPerLocus");
			phaseKnown = parameters.GetBoolValue("PhaseKnown");
			alleleDelim = parameters.GetStringValue("AlleleDelim");
			// Space and tab are always added to the chosen delimiter, so the ";" default splits on
			// ";", space and tab.
			columnDelim = parameters.GetStringValue("ColumnDelim") + " \t";
			missingAllele = parameters.GetStringValue("MissingAllele");
			missingCategorical = parameters.GetStringValue("MissingCategorical");
			missingNumeric = parameters.GetStringValue("MissingNumeric");
			// This control string is used only by the "Dataset" branch, and the table control
			// string below only by the "Table" branch.
			datasetControlString = parameters.GetStringValue("DatasetControlString");
			format = parameters.GetStringValue("Format");

			// Table
			tableControlString = parameters.GetStringValue("TableControlString");
			generateHeader = parameters.GetBoolValue("GenerateHeader");
			generateKey = parameters.GetBoolValue("GenerateKey");
		}

		public AnalysisResult DoJob(ILogger logger)
		{
			logger.WriteLine("Import file:" + inputFile);

			// Every branch either assigns this or throws, so it is always set after the switch.
			ZALTERO.Collections.Data importedData;

			switch(importType)
			{
				case "Dataset":
				{
					// A fresh importer is set up on each run, so no settings carry over between
					// files. With Format "Customized" the control string passed below is used as
					// is; the fixed layouts replace it with their own.
					PGDataImporter pdi = new PGDataImporter();
					pdi.AlleleDelim = alleleDelim;
					pdi.MissingAllele = missingAllele;
					pdi.MissingCategorical = missingCategorical;
					pdi.MissingNumeric = missingNumeric;
					pdi.IsHaplotypic = haplotypeData;
					pdi.TwoColumnsPerLocus = twoColumnsPerLocus;
					pdi.PhaseKnown = phaseKnown;
					pdi.Format = format;
					pdi.ColumnDelim = columnDelim;

					// This overload loads the table with columnDelim before importing. Only this
					// branch uses the column delimiter.
					importedData = pdi.Import(inputFile, datasetControlString);
					break;
				}
				case "Frequency":
				{
					importedData = FrequencyData.Load(inputFile);
					break;
				}
				case "Distance":
				{
					importedData = DistanceData.Load(inputFile);
					break;
				}
				case "Tree":
				{
					importedData = TreeData.Load(inputFile);
					break;
				}
				case "Table":
				{
					// The options are negated because the loader takes "has header" and "has key",
					// the reverse of "generate".
					importedData = TableData.Load(inputFile, !generateHeader, !generateKey, Constants.DefaultDelim, tableControlString);
					break;
				}
				case "Text":
				{
					importedData = TextData.Load(inputFile);
					break;
				}
				default:
				{
					// Nothing has been logged as imported or renamed when this is thrown, so a
					// failed run leaves no partial result.
					throw new PGException("BatchImport", "DoJob", "Import type was not supported.");
				}
			}

			// Every imported kind is renamed after the file, replacing any name the loader gave
			// it.
			importedData.Name = new FilePath(inputFile).FileNameNoExt;
			logger.WriteLine("File succesfully imported.");

			// Exactly one data object is returned, of whichever kind the switch produced.
			return new AnalysisResult(importedData);
		}
	}
}

/*
 * Reads a set of tables, turns the numeric columns of each into an integer count matrix, and
 * computes an exact-test p-value for that matrix. All p-values go into one result table, one row
 * per input table. GetOptionList declares the settings. SetContext must run before DoJob, because
 * it stores the tables and builds the exact-test parameters and the seed that DoJob uses. The
 * random generator is seeded once at the start of DoJob, so a fixed seed gives repeatable results
 * for the whole run.
 */
using System;

using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Statistics;
using ZALTERO.Microsoft;
using ZALTERO.Projects;
using ZALTERO.Collections;

namespace LorriLio.Analysis.Shared
{
	/// <summary>
	/// Runs the exact test of independence on each selected table, whose numeric columns hold the
	/// counts, and returns one table with a p-value row per input table.
	/// </summary>
	public class ContingencyTableAnalysis : IAnalysis
	{
		public static OptionItem[] GetOptionList()
		{
			// The seed option's default comes from the current tick count, so each call to this
			// method offers a different time-based default.
			return new OptionItem[]{
				new NumericOption("ContingencyTable.RGSeed", 0, Math.Abs((int) DateTime.Now.Ticks), 0, int.MaxValue,
					"Specifies the initial seed for the random number generator"),
				new BoolOption("ContingencyTable.OpenInExcel", false, "Open computed tables in Excel",
					"Requests computed tables be opened in Excel"),
				new TypeOption("ContingencyTable.ExactTestMethod", "<Auto>", ExactTestParameter.MethodList,
					"Specifies the method to perform exact test"),
				new NumericOption("ContingencyTable.ExactTestMaxIterationNo", 0, 1000000, 100, int.MaxValue,
					"Specifies the maximal iteration number for exact test"),
				new NumericOption("ContingencyTable.ExactTestDememorizationNo", 0, 10000, 0, int.MaxValue,
					"Specifies the dememorization number for exact test"),
				new NumericOption("ContingencyTable.ExactTestConvergenceBound", 4, 0.05, 1E-4, 1,
					"Specifies the convergence criterion for exact test"),
				new NumericOption("ContingencyTable.ExactTestBatchNo", 0, 20, 2, 1000,
					"Specifies the batch number for exact test"),
				new NumericOption("ContingencyTable.ExactTestPermutationNo", 0, 1000, 10, 1000000,
					"Specifies the permutation number for exact test"),
				new NumericOption("ContingencyTable.ExactTestPermutationCutoff", 0, 100, 1, int.MaxValue,
					"Specifies the exact test method switch cutoff. \rIf total count is larger than this cutoff use MCMC method, otherwise use permutation method.")
			};
		}

		TableData[] tds;
		Dictionary parameters;
		ExactTestParameter etp;
		bool openInExcel;
		int rgSeed;

		public void SetContext(object input, Dictionary parameters)
		{
			// Any input other than an array of tables is rejected before any field is set, and the
			// `is` test also rejects null.
			if(!(input is TableData[])) throw new PGException(
				"ContingencyTableAnalysis", "SetContext",
				"Tables required for contingency table exact test.");

			tds = (TableData[]) input;
			this.parameters = parameters;
			openInExcel = parameters.GetBoolValue("OpenInExcel");
			// The exact-test settings are built once from the same dictionary and then shared by
			// every table in DoJob.
			etp = new ExactTestParameter(parameters);
			rgSeed = parameters.GetIntValue("RGSeed");
		}

		public string Type
		{
			get { return "ContingencyTable"; }
		}

		public Dictionary Options
		{
			get { return parameters; }
		}

		public AnalysisResult DoJob(ILogger logger)
		{
			NStat.Init(rgSeed);
			logger.WriteLine("Performing exact test for each table...");
			TableData td = new TableData();
			td.Name = "ContingencyTable";
			td.RowHeader = "Table";
			td.AddColumn(new TDNumericColumn("P-Value", -1));
			for(int t = 0; t < tds.Length; t++)
			{
				int[] cols = tds[t].GetNumericColumnIndices();
				// Matrix rows follow the table's rows, and matrix columns follow only its numeric
				// columns in index order, so non-numeric columns never enter the test.
				int[,] counts = new int[tds[t].Rows, cols.Length];
				for(int j = 0; j < cols.Length; j++)
				{
					int[] col = tds[t].GetIntArray(cols[j]);
					for(int i = 0; i < col.Length; i++)
						counts[i, j] = col[i];
				}
				ContingencyTable ct = new ContingencyTable(counts);
				ct.SetParameter(etp);
				td.AddRow(tds[t].Name, ct.GetPValue(etp.Method));
				// Progress is a whole percentage from integer division; for example, after the 2nd
				// of 3 tables it is 200 / 3 = 66.
				logger.SetProgress((t + 1) * 100 / tds.Length);
			}
			if(openInExcel) ExcelFile.Open(td);
			return new AnalysisResult(td);
		}
	}
}

/*
 * Runs a Mantel test on every unordered pair of the distance matrices given to SetContext and
 * gathers each pair's correlation and p-value into one table. SetContext must run before DoJob. It
 * stores the matrices, the seed and the Excel flag, and builds the MantelTestParameter from the
 * same options. DoJob then seeds NStat, loops over the pairs and returns the table, opening it in
 * Excel first when asked.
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
	public class MantelTestAnalysis: IAnalysis
	{
		public static OptionItem[] GetOptionList()
		{
			return new OptionItem[]{
				new NumericOption("MantelTest.RGSeed", 0, Math.Abs((int) DateTime.Now.Ticks), 0, int.MaxValue, 
					"Specifies the initial seed for the random number generator"),
				new BoolOption("MantelTest.OpenInExcel", false, "Open computed tables in Excel", 
					"Requests computed tables be opened in Excel"),
				new TypeOption("MantelTest.MantelTestAlternativeType", "<Auto>", MantelTestParameter.AlternativeTypeList,
					"Specifies the alternative hypothesis type"),
				new NumericOption("MantelTest.MantelTestPermutationNo", 0, 1000, 10, int.MaxValue, 
					"Specifies the permutation number for Mantel test"),
				new NumericOption("MantelTest.MantelTestExactCutoff", 0, 8, 2, 15, 
					"Specifies the Mantel test exact enumeration cutoff. " + 
					"\r" + "If matrix size is smaller than this cutoff use exact enumeration."),
				new NumericOption("MantelTest.MantelTestAsymptoticCutoff", 0, 50, 10, int.MaxValue, 
					"Specifies the Mantel test asymptotic method cutoff. " + 
					"\r" + "If matrix size is larger than this cutoff use asymptotic method.")	
			};
		}

		DistanceData[] dds;
		Dictionary parameters;
		MantelTestParameter mtp;
		bool openInExcel;
		int rgSeed;

        public void SetContext(object input, Dictionary parameters)
		{
			// Any input other than a DistanceData array is rejected before any field is set.
			if(!(input is DistanceData[])) throw new PGException(
				"MantelTestAnalysis", "SetContext", 
				"Two Distance required for contingency table exact test.");

			dds = (DistanceData[]) input; 
			this.parameters = parameters;
			openInExcel = parameters.GetBoolValue("OpenInExcel");
			mtp = new MantelTestParameter(parameters);
			rgSeed = parameters.GetIntValue("RGSeed");
		}
		
        public string Type
        {
			get { return "MantelTest"; }
		}

        public Dictionary Options
		{
			get { return parameters; }
		}	
		
        public AnalysisResult DoJob(ZALTERO.ILogger logger)
        {
			// Seeding happens once, before any pair is tested, not once per pair.
			NStat.Init(rgSeed);
			logger.WriteLine("Performing Mantel test for each pair of distance...");
			TableData td = new TableData();
			td.Name = "MantelTest";
			td.AddColumn(new TDStringColumn("Distance A"));
			td.AddColumn(new TDStringColumn("Distance B"));
			td.AddColumn(new TDNumericColumn("Correlation"));
			td.AddColumn(new TDNumericColumn("P-Value"));
			int counter = 0;
			// Pair count used only for progress: 4 matrices give 4*3/2 = 6 pairs.
			int total = dds.Length * (dds.Length - 1) / 2;
			for(int id1 = 0; id1 < dds.Length; id1++)
			{
				// Keeping id2 < id1 visits each pair once and never tests a matrix against itself.
				for(int id2 = 0; id2 < id1; id2++)
				{
					SimpleMantelTest smt = new SimpleMantelTest(new HalfMatrix(dds[id1].Distance), new HalfMatrix(dds[id2].Distance));
					smt.SetParameter(mtp);
					td.AddRow(new object[]{dds[id1].Name, dds[id2].Name, smt.PCC, smt.GetPValue()});
					// With 6 pairs, integer division makes progress read 16, 33, 50, 66, 83 and
					// 100.
					logger.SetProgress((counter + 1) * 100 / total);
					counter++;
				}
			}			
			if(openInExcel) ExcelFile.Open(td);
			return new AnalysisResult(td);
		}
	}
}

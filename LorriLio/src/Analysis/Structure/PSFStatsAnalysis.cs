/*
 * Runs the population-specific F-statistics analysis. GetOptionList declares six settings, and
 * SetContext takes a PGData input with missing data removed and reads them. DoJob seeds the random
 * generator, builds a two-level TwoLevelPSFStats engine and returns its result table plus an
 * optional bootstrap table. SetContext must run before DoJob.
 */
using System;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Collections;
using ZALTERO.Microsoft;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Structure
{
	/// <summary>
	/// Summary description for PSFStatsAnalysis.
	/// </summary>
	public class PSFStatsAnalysis:IAnalysis
	{
		public static OptionItem[] GetOptionList()
		{
			OptionItem[] list = new OptionItem[6];
			list[0] = new BoolOption("PSFStats.HWE",false,"Assume HWE","Requests Hardy-Weinberg equilibrium be assumed");
			list[1] = new BoolOption("PSFStats.Bootstrap",false,"Bootstrap across loci","Requests bootstrap be performed for confidence intervals");
			list[2] = new NumericOption("PSFStats.Range",3,0.95,0,1,
				"Specifies a confidence level of (100*range)% be used");
			list[3] = new NumericOption("PSFStats.BootstrapNo",0,100,10,65535,
				"Specifies the number of random samples for bootstrap procedure");
			list[4] = new BoolOption("PSFStats.OpenInExcel",false,"Open computed tables in Excel","Requests computed tables be opened in Excel");
			// The default seed is taken from the clock ticks, so repeated runs differ unless a
			// seed is set.
			list[5] = new NumericOption("PSFStats.RGSeed",0,Math.Abs((int)DateTime.Now.Ticks),0,Int32.MaxValue,"Specifies the initial seed for the random number generator");
			return list;
		}


		PGData pgd;
		Dictionary parameters;

		int tableNo;

		bool hwe;
		bool openInExcel;
		bool bootstrap;
		double ciRange;
		int bootstrapNo;
		int rgSeed;

		


		public void SetContext(object input,Dictionary parameters)
		{
			 if(!(input is PGData))
				 throw new PGException("PSFStatsAnalysis","SetContext","PGData required for Coancestry estimation.");

			 pgd = (PGData)input;
			 pgd = pgd.RemoveMissing();
			 this.parameters = parameters;

			 hwe = parameters.GetBoolValue("HWE");
			 bootstrap = parameters.GetBoolValue("Bootstrap");
			 bootstrapNo = parameters.GetIntValue("BootstrapNo");
			 ciRange = parameters.GetDoubleValue("Range");
			 openInExcel = parameters.GetBoolValue("OpenInExcel");
			 rgSeed = parameters.GetIntValue("RGSeed");

			
		}


		public string Type
		{
			get
			{
				return "PSFStats";
			}
		}
		public Dictionary Options
		{
			get
			{
				return parameters;
			}
		}


		public AnalysisResult DoJob(ILogger logger)
		{
			//Init Rg
			NStat.Init(rgSeed);

			pgd.Loci.CheckPolymorphic(true);
			pgd.Loci.CheckAllMissing(true);
			
		
			// Slot 0 always holds the PSFst table, and slot 1 exists only when bootstrap is on, so
			// the array never has an empty entry.
			tableNo = 1;
			if(bootstrap)
				tableNo =2;
		

			TableData[] tables = new TableData[tableNo];

			TwoLevelPSFStats engine;		
			// mergeWithinGroup is false, so statistics are computed per level-2 group; this
			// engine's AMOVA members throw, and no AMOVA table is requested here.
			engine = new TwoLevelPSFStats(pgd.Loci,pgd.Grouping,hwe,false);
			

			logger.WriteLine("Computing F-Statistics...");
			tables[0] = engine.GetResultTable();
			tables[0].Name = pgd.Name+".PSFst";
			
			if(bootstrap)
			{
				logger.WriteLine("Bootstrap across loci...");
				// bootstrapNo sets how many resamples are drawn, and ciRange sets the confidence
				// level of the reported interval.
				tables[1] = engine.GetBootstrapTable(bootstrapNo,ciRange);
				tables[1].Name = pgd.Name+".PSFst.Bootstrap";
			}

			if(openInExcel)
				ExcelFile.Open(tables);

			return new AnalysisResult(tables);
		}
	}
}

/*
 * Runs the classical F-statistics analysis. GetOptionList declares its nine settings. SetContext
 * takes a PGData input, removes missing data and reads the settings. DoJob seeds the random
 * generator, builds a two- or three-level engine and collects that engine's tables. SetContext
 * must run before DoJob, because DoJob uses the data and flags it stores. The result holds the
 * F-statistics table first, then the bootstrap table and the AMOVA table when each is requested.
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
	/// Analysis computing classical F-Statistics.
	/// </summary>
	public class ClassicalFStatsAnalysis:IAnalysis
	{
		public static OptionItem[] GetOptionList()
		{
			OptionItem[] list = new OptionItem[9];
			list[0] = new BoolOption("ClassicalFStats.HWE",false,"Assume HWE","Requests Hardy-Weinberg equilibrium be assumed");
			list[1] = new BoolOption("ClassicalFStats.IgnoreLevel3",true,"Ignore level-3","Requests level-3 be ignored for the computation");
			list[2] = new BoolOption("ClassicalFStats.Bootstrap",false,"Bootstrap across loci","Requests bootstrap be performed for confidence intervals");
			list[3] = new NumericOption("ClassicalFStats.Range",3,0.95,0,1,
				" Specifies a confidence level of (100*range)% be used");
			list[4] = new NumericOption("ClassicalFStats.BootstrapNo",0,100,10,65535,
				"Specifies the number of random samples for bootstrap procedure");
			list[5] = new BoolOption("ClassicalFStats.AMOVA",false,"Compute AMOVA table","Requests AMOVA table be computed");
            list[6] = new BoolOption("ClassicalFStats.LocusAMOVA", false, "Summary for each locus", "Requests AMOVA table be computed for each locus");
			list[7] = new BoolOption("ClassicalFStats.OpenInExcel",false,"Open computed tables in Excel","Requests computed tables be opened in Excel");
			// The default seed comes from the clock ticks, so each call proposes a different seed;
			// the seed must be set by hand for a bootstrap run to repeat.
			list[8] = new NumericOption("ClassicalFStats.RGSeed",0,Math.Abs((int)DateTime.Now.Ticks),0,Int32.MaxValue,"Specifies the initial seed for the random number generator");
			return list;
		}


		PGData pgd;
		Dictionary parameters;

		int tableNo;

		bool hwe;
		bool openInExcel;
		bool ignoreGroupLevel;
		bool bootstrap;
		double ciRange;
		int bootstrapNo;
		bool amova;
        bool locusSummary;
		int rgSeed;	


		public void SetContext(object input,Dictionary parameters)
		{
			 // The type check comes before any field is assigned, so a rejected input leaves the
			 // fields from an earlier call unchanged.
			 if(!(input is PGData))
				 throw new PGException("ClassicalFStatsAnalysis","SetContext","PGData required for Coancestry estimation.");

			 pgd = (PGData)input;
			 // pgd is replaced by the result of RemoveMissing, so every later step works on that
			 // data rather than on the input as given.
			 pgd = pgd.RemoveMissing();
			 this.parameters = parameters;


			 // Keys are read here without the "ClassicalFStats." prefix that GetOptionList uses.
			 hwe = parameters.GetBoolValue("HWE");
			 ignoreGroupLevel = parameters.GetBoolValue("IgnoreLevel3");
			 bootstrap = parameters.GetBoolValue("Bootstrap");
			 bootstrapNo = parameters.GetIntValue("BootstrapNo");
			 ciRange = parameters.GetDoubleValue("Range");
			 amova = parameters.GetBoolValue("AMOVA");
             locusSummary = parameters.GetBoolValue("LocusAMOVA");
			 openInExcel = parameters.GetBoolValue("OpenInExcel");
			 rgSeed = parameters.GetIntValue("RGSeed");

			
		}


		public string Type
		{
			get
			{
				return "FStats";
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
			
		
			// There is one slot for the F-statistics table plus one each for bootstrap and AMOVA;
			// for example, with bootstrap off and AMOVA on there are two slots, and AMOVA goes in
			// slot 1.
			tableNo = 1;
			if(bootstrap)
				tableNo++;

			if(amova)
				tableNo++;

			TableData[] tables = new TableData[tableNo];
			FStatsBase engine;
			
			// Level-3 grouping takes part only when IgnoreLevel3 is off; the two-level engine gets
			// false as its last argument.
			if(!ignoreGroupLevel)
				engine= new ThreeLevelFStats(pgd.Loci,pgd.Grouping,hwe);
			else
				engine= new TwoLevelFStats(pgd.Loci,pgd.Grouping,hwe,false);

			// index is the next free slot, so the AMOVA table follows the bootstrap table only
			// when bootstrap ran.
			int index = 0;


			logger.WriteLine("Computing F-Statistics...");
			tables[index] = engine.GetResultTable();
			tables[index].Name = pgd.Name+".Fst";
			index++;

			if(bootstrap)
			{
				logger.WriteLine("Bootstrap acrossing loci...");
				tables[index] = engine.GetBootstrapTable(bootstrapNo,ciRange);
				tables[index].Name = pgd.Name+".Fst.Bootstrap";
				index++;
			}

			if(amova)
			{
				tables[index] = engine.GetAMOVATable(locusSummary);
				tables[index].Name = pgd.Name+".AMOVA";
			}


			if(openInExcel)
				ExcelFile.Open(tables);

			return new AnalysisResult(tables);
		}
	}
}

/*
 * Computes pairwise F-statistic distances between the level-2 groups of a PGData input. SetContext
 * removes missing data and reads the four settings. DoJob then picks the population-specific or
 * the classical engine according to the PS flag and wraps the result as distance data. SetContext
 * must be called first.
 */
using System;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Collections;
using ZALTERO.Microsoft;

namespace LorriLio.Analysis.Structure
{
	/// <summary>
	/// Analysis computing pairwise coancestry distances.
	/// </summary>
	public class CoancestryAnalysis:IAnalysis
	{
		public static OptionItem[] GetOptionList()
		{
			OptionItem[] list = new OptionItem[4];
			list[0]
				= new BoolOption("Coancestry.HWE",false,"Assume HWE","Requests Hardy-Weinberg equilibrium be assumed");
			list[1] = new BoolOption("Coancestry.LogTransformation",false,"Use log transformation",
				"Requests log-transformation(-log(1-fst)) be performed");
			list[2] = new BoolOption("Coancestry.PS",false,"Population specific F-Statistics",
				"Requests Population specific F-Statistics be computed");
			list[3] = new BoolOption("Coancestry.OpenInExcel",false,"Open computed tables in Excel","Requests computed tables be opened in Excel");

			return list;
		}


		PGData pgd;
		Dictionary parameters;

		bool log;
		bool hwe;
		bool ps;
		bool openInExcel;



		public void SetContext(object input,Dictionary parameters)
		{
			 if(!(input is PGData))
				 throw new PGException("CoancestrayAnalysis","SetContext","PGData required for Coancestry estimation.");

			 pgd = (PGData)input;
			 pgd = pgd.RemoveMissing();
			 this.parameters = parameters;

			 // Settings are read by their short keys, without the "Coancestry." prefix that
			 // GetOptionList uses.
			 openInExcel = parameters.GetBoolValue("OpenInExcel");

			 hwe = parameters.GetBoolValue("HWE");
			 ps = parameters.GetBoolValue("PS");
			 log = parameters.GetBoolValue("LogTransformation");



		}


		public string Type
		{
			get
			{
				return "Coancestry";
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
			pgd.Loci.CheckPolymorphic(true);
			pgd.Loci.CheckAllMissing(true);
			
		

			DistanceData distance;

			// Both engines get mergeWithinGroup set to false, so each distance is between two
			// level-2 groups; when log is set, each pair value becomes -log(1-F).
			if(ps)
			{
				logger.WriteLine("Computing F-Statistics...");
				distance = TwoLevelPSFStats.GetPairwiseFst(pgd.Loci,pgd.Grouping,hwe,false,log);
			}
			else
			{
				logger.WriteLine("Computing F-Statistics...");
				distance  = TwoLevelFStats.GetPairwiseFst(pgd.Loci,pgd.Grouping,hwe,false,log);
			}

			distance.Name = pgd.Name+".PairwiseFst";


			// Excel receives the distance converted to a table, while the result keeps the
			// DistanceData itself.
			if(openInExcel)
				ExcelFile.Open(distance.ToTableData());

			return new AnalysisResult(distance);
		}
	}
}

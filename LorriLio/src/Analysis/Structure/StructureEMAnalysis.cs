/*
 * Runs EM-based population structure inference on a genotype data set. SetContext must run before
 * DoJob: it takes a PGData, drops missing assays, builds either the admixture or the no-admixture
 * model and reads the remaining options. DoJob seeds the random generator and runs one estimate,
 * or with random initialisation several replicates, keeping the one with the highest likelihood.
 * It returns the membership table plus, for replicates, a likelihood table. SortQMatrix groups and
 * orders membership rows for display and can colour the groups in Excel.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Microsoft;
using ZALTERO.Statistics;
using NC = ZALTERO.Statistics.NStat; 

namespace LorriLio.Analysis.Structure
{
	public class StructureEMAnalysis : IAnalysis
	{
		private StructureNoAdmix		sna;
		private StructureWithAdmix		swa;
		private PGData					pgd;
		private Dictionary				parameters;

		private int 		k;
		private double		groupCutoff;
		private string[]	coreset;
		private string		initMethod;
		private int			replicateNo;
		private bool		openInExcel;
		private int			rgSeed;
		
		
		/// <summary>
		/// Twelve options; the seed default is the absolute value of the current clock ticks cast
		/// to int, so each call offers a different default seed.
		/// </summary>
		public static OptionItem[] GetOptionList()
		{
			OptionItem[] oList = new OptionItem[12];
			
			oList[0]  = new TypeOption("StructureEM.InitMethod", "CoreSet", new string[]{"CoreSet", "Customize", "Random"}, "Initialization method");
			oList[1]  = new NumericOption("StructureEM.ConvergenceBound", 9, 1E-5, 1E-9, 0.01, "Convergence bound");
			oList[2]  = new NumericOption("StructureEM.MaxIterationNo", 0, 1000, 10, 100000, "Maximal iteration number");
			oList[3]  = new NumericOption("StructureEM.ReplicateNo", 0, 1, 1, 10000, "Replicate number(only works for random init method.)");
			oList[4]  = new NumericOption("StructureEM.K", 0, 3, 1, 100, "Population number");
			oList[5]  = new NumericOption("StructureEM.UpdateFrequency", 0, 10, 1, 1000, "Update frequency");
			oList[6]  = new NumericOption("StructureEM.GroupCutoff", 2, 0.8, 0, 1, "Group cutoff");
			oList[7]  = new NumericOption("StructureEM.RGSeed", 0,  Math.Abs((int)DateTime.Now.Ticks), 0,Int32.MaxValue, "Random generator seed");
			oList[8]  = new BoolOption("StructureEM.AssumeHWE", false, "Assuming HWE", "Assuming HWE for genotype data");
			oList[9]  = new BoolOption("StructureEM.Admixture", true, "Use admixture model", "Use admixture model");
			oList[10] = new StringOption("StructureEM.CoreSet", "", "Core set of lines");
			oList[11] = new BoolOption("StructureEM.OpenInExcel", true, "Open computed tables in Excel", "Open computed tables in Excel");

			return oList;
		}
		
		public StructureEMAnalysis()
		{
		}
		
		public void SetContext(object input, Dictionary parameters)
		{
			if(!(input is PGData))
				throw new PGException("StructureAnalysis", "SetContext", "PGData required for structure inference.");
			
			pgd = (PGData)input;			
			//remove assays missing entire loci.
			pgd = pgd.RemoveMissing();
			
			bool admixture = parameters.GetBoolValue("Admixture");
			bool hwe = parameters.GetBoolValue("AssumeHWE");
			// Only one model is kept and the other field is nulled, so Estimate picks its branch
			// by testing sna for null.
			if(admixture)
			{
				sna = null;
				swa = new StructureWithAdmix(pgd.Loci, hwe, pgd.Traits.GetAssayList());
				swa.MaxIterationNo = parameters.GetIntValue("MaxIterationNo");
				swa.ConvergenceBound = parameters.GetDoubleValue("ConvergenceBound");
				swa.UpdateFrequency = parameters.GetIntValue("UpdateFrequency");
			}
			else
			{
				swa = null;
				sna = new StructureNoAdmix(pgd.Loci, hwe, pgd.Traits.GetAssayList());
				sna.UpdateFrequency = parameters.GetIntValue("UpdateFrequency");
				sna.MaxIterationNo = parameters.GetIntValue("MaxIterationNo");
				sna.ConvergenceBound = parameters.GetDoubleValue("ConvergenceBound");
			}
			
			this.parameters = parameters;
			replicateNo = parameters.GetIntValue("ReplicateNo");
			k = parameters.GetIntValue("K");			
			coreset = Functions.Split(parameters.GetStringValue("CoreSet"));
			groupCutoff = parameters.GetDoubleValue("GroupCutoff");
			initMethod  = parameters.GetStringValue("InitMethod");
			// With a customised core set, the number of populations is the number of named lines
			// and the K option is ignored.
			if(initMethod == "Customize")
				k = coreset.Length;
			rgSeed = parameters.GetIntValue("RGSeed");
			openInExcel = parameters.GetBoolValue("OpenInExcel");
		}
		
		public string Type
		{
			get { return "StructureEM"; }
		}
		
		public Dictionary Options
		{
			get { return parameters; }
		}		
	
		/// <summary>
		/// Runs the chosen model once with the configured start: a distance-based core set of k
		/// lines, the user-named lines, or k random lines. Returns the model's membership table and
		/// passes back its final log-likelihood.
		/// </summary>
		private TableData Estimate(ILogger logger, out double likelihood)
		{
			if(sna != null)
			{
				switch(initMethod)
				{
					case "CoreSet"	:
						LociCoreSet		lcs = new LociCoreSet(pgd.Loci);
						sna.Estimate(logger, lcs.GetCoreSet(k));
						break;
											
					case "Customize"	:
							sna.Estimate(logger, coreset);
							break;
											
					case "Random" : 
							sna.Estimate(logger, k);
							break;
					
				}
				likelihood = sna.Likelihood;
				return sna.QMatrix;
			}
			else
			{
				switch(initMethod)
				{
					case "CoreSet"	:
						LociCoreSet		lcs = new LociCoreSet(pgd.Loci);
						swa.Estimate(logger, lcs.GetCoreSet(k));
						break;
											
					case "Customize"	:
							swa.Estimate(logger, coreset);
							break;
											
					case "Random" : 
							swa.Estimate(logger, k);
							break;
					
				}
				likelihood = swa.Likelihood;
				return swa.QMatrix;
			}
		}
	
		/// <summary>
		/// Builds a display copy of a membership table with individuals as rows and groups as
		/// columns. Each row goes to the first group whose membership exceeds the cutoff, and rows
		/// that pass no cutoff go to a last bucket. With cutoff 0.8, a row (0.10, 0.85, 0.05) lands
		/// in Group2 and (0.5, 0.5, 0) stays unassigned. Groups are sorted by their own column in
		/// descending order and then concatenated, with unassigned rows last.
		/// </summary>
		public static TableData SortQMatrix(TableData td, double groupCutoff, bool openInExcel)
		{
			int n = td.Rows;
			int k = td.Cols;
			// k group tables plus one at index k for rows that pass no cutoff.
			TableData[] gTD = new TableData[k+1];
			for(int i=0; i<gTD.Length; i++)
			{
				gTD[i] = new TableData();
				gTD[i].RowHeader = "Individual";
				for(int j=0; j<k; j++)
					gTD[i].AddColumn(new TDNumericColumn("Group"+(j+1)));
			}
			
			for(int i=0; i<n; i++)
			{
				double[] row = Functions.ConvertToDoubleArray((object[])td.Row(i));
				bool thrown = false;
				for(int j=0; j<k; j++)
					if(row[j]>groupCutoff)
					{
						gTD[j].AddRow(td.GetRowName(i), row);
						thrown = true;
						break;
					}
				if(!thrown)				
					gTD[k].AddRow(td.GetRowName(i), row);
			}
			
			TableData sm = new TableData();
			sm.RowHeader = "Individual";
			
			for(int j=0; j<k; j++)
				sm.AddColumn(new TDNumericColumn("Group"+(j+1), 3));
			for(int j=0; j<=k; j++)
			{
				// The unassigned bucket has no column of its own to sort by, so it keeps input
				// order.
				if(j != k)
					gTD[j].SortRows(new int[]{j}, new SortingType[]{SortingType.Descending});
				for(int i=0; i<gTD[j].Rows; i++)
					sm.AddRow(gTD[j].GetRowKey(i), (object[])gTD[j].Row(i));
			}
			sm.Name = td.Name;
			
			if(openInExcel)
			{
				ExcelFile file = ExcelFile.Open(sm);
				// Row 1 is the first data row after the header; each non-empty group colours a
				// contiguous block of rows with index j+36.
				int start = 1;
				for(int j=0; j<gTD.Length; j++)
				{
					if(gTD[j].Rows == 0)
						continue;
					Excel.Range r = file.GetRange(start, 0, start+gTD[j].Rows-1, k);
					r.Interior.ColorIndex = j+36;
					start += gTD[j].Rows;
				}
			}
			return sm;
		}

		
		public AnalysisResult DoJob(ILogger logger)
		{			
			// Seeding here makes random core sets and replicate runs repeatable for a given
			// RGSeed.
			NC.Init(rgSeed);
			pgd.Loci.CheckPolymorphic(true);
			pgd.Loci.CheckAllMissing(true);

			logger.WriteLine("Estimate population structure...");
			TableData[] td;
			// Replicates apply only to random initialisation; the other methods run once whatever
			// ReplicateNo is.
			if(replicateNo==1 || initMethod != "Random")
			{
				td = new TableData[1];
				double lkhd;
				td[0] = Estimate(logger, out lkhd);
				td[0].Name = pgd.Name+".StructureEM.QMatrix";
			}
			else
			{
				td   = new TableData[2];
				double 			max  = double.NegativeInfinity;
				TableData		lTD  = new TableData();
				lTD.RowHeader = "Rep#";
				lTD.AddColumn(new TDNumericColumn("Likelihood"));
				
				for(int ri=0; ri<replicateNo; ri++)
				{
					double lkhd;
					// Replicates log to the empty logger so only overall progress is reported; the
					// 5th of 10 replicates reports (4+1)*100/10 = 50 percent.
					TableData cur = Estimate(Logger.Empty, out lkhd);
					cur.Name = pgd.Name+".StructureEM.QMatrix";
					lTD.AddRow(new object[]{lkhd});
					// The strict comparison keeps the earliest replicate when several share the
					// best likelihood.
					if(lkhd > max)
					{
						max = lkhd;
						td[0] = cur;
					}
					logger.SetProgress((ri+1)*100/replicateNo);
				}
				
				td[1] = lTD;
				td[1].Name = pgd.Name+".StructureEM.Likelihood";
			}
			
			if(openInExcel)
			{
				// The sorted table is only opened in Excel; the returned result keeps the unsorted
				// membership table.
				StructureEMAnalysis.SortQMatrix(td[0], groupCutoff, true);
				if(td.Length>1)
					ExcelFile.Open(td[1]);
			}
			return new AnalysisResult(td);
		}
	}
}

/*
 * Converts a PGData dataset into frequency tables at up to four levels, one table per enabled
 * level, ordered from level 4 down to level 1. SetContext records the level flags and counts the
 * enabled ones in methodNo, which DoJob uses to size its result array. SetContext must therefore
 * run first, and the flags it counts must match the ones DoJob tests.
 */
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Projects;
using ZALTERO.GUI;
using ZALTERO.Microsoft;

namespace LorriLio.Analysis.Phylogeny{
	public class FrequencyAnalysis:IAnalysis{
		PGData pgd;
		Dictionary parameters;

		bool level4;
		bool level3;
		bool level2;
		bool level1;
		int methodNo;
		bool openInExcel;
		
		public static OptionItem[] GetOptionList(){
			return new OptionItem[]{
										  new BoolOption("Frequency.Level4",false,"Compute frequency at level-4","Requests frequencies be computed at level-4"),
										  new BoolOption("Frequency.Level3",false,"Compute frequency at level-3","Requests frequencies be computed at level-3"),
										  new BoolOption("Frequency.Level2",true,"Compute frequency at level-2","Requests frequencies be computed at level-2"),
										  new BoolOption("Frequency.Level1",false,"Compute frequency at level-1","Requests frequencies be computed at level-1"),
										  new BoolOption("Frequency.OpenInExcel",false,"Open computed tables in Excel","Requests computed tables be opened in Excel")
									  };
		}
		
		public void SetContext(object input,Dictionary parameters){
			if(!(input is PGData)) throw new PGException("FrequencyAnalysis","SetContext","Dataset required for computing frequencies.");
			this.pgd=input as PGData;
			this.parameters=parameters;
			this.level4=parameters.GetBoolValue("Level4");
			this.level3=parameters.GetBoolValue("Level3");
			this.level2=parameters.GetBoolValue("Level2");
			this.level1=parameters.GetBoolValue("Level1");
			this.openInExcel=parameters.GetBoolValue("OpenInExcel");

			// The count lets DoJob allocate exactly one slot per enabled level; with Level4 and
			// Level2 on, it comes to 2.
			methodNo=0;
			if(level4) methodNo++;
			if(level3) methodNo++;
			if(level2) methodNo++;
			if(level1) methodNo++;
		}
		
		public string Type{
			get{return "Frequency";}
		}
		public Dictionary Options{
			get{return parameters;}
		}
		
		public AnalysisResult DoJob(ILogger logger){
			// With every level off this array is empty, and an empty result is returned.
			FrequencyData[] results=new FrequencyData[methodNo];
			// This is the next free slot: with Level4 and Level2 on, level 4 lands in slot 0 and
			// level 2 in slot 1.
			int searchIndex=0;
			if(level4){
				logger.WriteLine("Working on level-4...");
				results[searchIndex++]=pgd.ToFrequencyData(logger,OtuLevelType.Level4);
			}
			if(level3){
				logger.WriteLine("Working on level-3...");
				results[searchIndex++]=pgd.ToFrequencyData(logger,OtuLevelType.Level3);
			}
			if(level2){
				logger.WriteLine("Working on level-2...");
				results[searchIndex++]=pgd.ToFrequencyData(logger,OtuLevelType.Level2);
			}
			if(level1){
				logger.WriteLine("Working on level-1...");
				results[searchIndex++]=pgd.ToFrequencyData(logger,OtuLevelType.Level1);
			}
			
			if(openInExcel){			
				// All tables are opened together in one call, after every level has been computed.
				TableData[] tda=new TableData[results.Length];
				for(int i=0;i<tda.Length;i++)
					tda[i]=results[i].ToTableData();
				ExcelFile.Open(tda);
			}
			
			return new AnalysisResult(results);
		}
	}
}

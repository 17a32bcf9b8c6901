/*
 * Runs trio-based haplotype frequency estimation as an analysis: a static option list declares the
 * settings, SetContext reads them and builds the estimator, and DoJob runs it and returns the
 * result tables. SetContext must come before DoJob, because DoJob uses the data, estimator and
 * settings that SetContext stores. DoJob either makes one estimate, optionally followed by a
 * bootstrap table built from resampled trios, or, with random initialisation and several
 * replicates, repeats the estimate and keeps the tables from the run with the highest likelihood.
 * A marker-selection haplotype dataset can be appended, and the tables can be opened in Excel.
 */
using System;
using System.Collections;

using ZALTERO;
using ZALTERO.Projects;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Statistics;
using ZALTERO.Microsoft;
using LorriLio.Analysis.Summary;

namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Haplotype frequency estimation for trio data
	/// </summary>
	public class TrioHEAnalysis:IAnalysis
	{
		private TrioHE he; 
		private PGData pgd;
		private Dictionary parameters;
		private string initMethod;
		private int trioOrder;
		private bool byName;
		private string father;
		private string mother;
		private string id;
		private string pedigree;
		private int replicateNo;
		private bool openInExcel = false;
		private bool bootstrap;
		private bool generateMarkerSelectionData;
		private int bootstrapNo;
		private double range;
		private int rgSeed;
		private bool estimateParent;
		public static OptionItem[] GetOptionList() 
		{
			// The keys carry a "TrioHE." prefix, while SetContext reads them by the unprefixed
			// key.
			OptionItem[] result=new OptionItem[18];
			result[0]=new TypeOption("TrioHE.InitMethod",  
				"LinkEq", new string[] {"LinkEq", "Uniform","Random"},
				"Specifies the initialization method be used in the EM algorithm.\r"
				+ "See documentation for details.");
			result[1]=new NumericOption("TrioHE.ConvergenceBound", 9, 
				1E-6, 1E-9, 1E-2, "Specifies the convergence criterion of the "
				+ "EM algorithm");
			result[2]=new NumericOption("TrioHE.ReportCutoff", 
				9, 1E-5, 1E-9, 1E-2, 
				"Specifies a lower bound on a haplotype frequency to be reported");
			result[3]=new NumericOption("TrioHE.MaxIterationNo", 0,       
				200, 10, 1E3, "Specifies the maximal iteration number for the EM algorithm");                                       
		    result[4]=new NumericOption("TrioHE.ReplicateNo", 0,       
					 1, 1, 10000, "Specifies the number of different starts for the"
					 + " EM algorithm(only works for Dirichlet init method)");
			result[5]=new BoolOption("TrioHE.EstimateParent", true, "Estimate parents' frequency",
				"Requests that haplotype frequencies be computed for parents.\r" 
				+ "Uncheck the option will estimate children's frequencies");
			result[6]=new BoolOption("TrioHE.Bootstrap", false, 
				"Bootstrap across individuals", "Requests bootstrap be performed to "
				+ "get confidence intervals");
			result[7]=new NumericOption("TrioHE.BootstrapNo", 0,       
				100, 10, 65535,"Specifies the number of random samples for bootstrap procedure");
			result[8]=new NumericOption("TrioHE.Range", 3, 0.95, 0, 1,
				"Specifies a confidence level of (100*range)% be used");
			// The default seed comes from the clock ticks, so runs differ unless a seed is set.
			result[9]=new NumericOption("TrioHE.RGSeed", 0,Math.Abs((int)DateTime.Now.Ticks),
				0, int.MaxValue, 
				"Specifies the initial seed for the random number generator");
			result[10]=new BoolOption("TrioHE.ByName", false, 
				"Map pedigree columns", "Requests pedigree information be mapped by column names");
			result[11]=new StringOption("TrioHE.PedigreeID", "pid", "Specifies the column name for "
									   + "pedigree id information, default is pid");
			result[12]=new StringOption("TrioHE.MotherID", "mid", "Specifies the columnn name for "
				                        + "mother id information, default is mid");
			result[13]=new StringOption("TrioHE.FatherID", "fid", "Specifies the columnn name for "
				+ "father id information, default is fid");
			result[14]=new StringOption("TrioHE.ID", "(level-1)", "Specifies the column name for "
									    + "id information, default is level-1 column");
			result[15]=new NumericOption("TrioHE.TrioOrder", 0, 2, 0, 2,
				"Specifies the trio order");
			result[16]=new BoolOption("TrioHE.OpenInExcel", false, 
				"Open computed tables in Excel", "Requests computed tables be opened in Excel");
			result[17]=new BoolOption("TrioHE.GenerateMarkerSelectionData", false, 
				"Generate Dataset for marker selection", 
				"Requests haplotype data be generated for marker selection");
			return result;
		}
		public TrioHEAnalysis()
		{
		    //NOOP
		}

		public void SetContext(object input, Dictionary parameters) 
		{
			if(!(input is PGData))
				throw new PGException("TrioHEAnalysis", "SetContext", "PGData required for haplotype estimation.");
			this.pgd=(PGData)input; 
			this.parameters=parameters;
				
			trioOrder=parameters.GetIntValue("TrioOrder"); 
			byName=parameters.GetBoolValue("ByName");
			father=parameters.GetStringValue("FatherID"); 
			mother=parameters.GetStringValue("MotherID");
			id=parameters.GetStringValue("ID"); 
			pedigree=parameters.GetStringValue("PedigreeID"); 
			replicateNo=parameters.GetIntValue("ReplicateNo");  
			// Bootstrap is switched on only for unphased genotype data; input that is phase-known
			// or haplotypic never bootstraps, even when the option is checked.
			this.bootstrap=parameters.GetBoolValue("Bootstrap")&&(!pgd.PhaseKnown&&!pgd.IsHaplotypic);   
			bootstrapNo=parameters.GetIntValue("BootstrapNo");        
			range=parameters.GetDoubleValue("Range");  
			initMethod=parameters.GetStringValue("InitMethod");   
			estimateParent=parameters.GetBoolValue("EstimateParent");
			generateMarkerSelectionData=parameters.GetBoolValue("GenerateMarkerSelectionData");
			// The estimator is built once, with the pedigree mapping; the iteration, convergence,
			// cutoff and init settings are then set on it and later copied into every bootstrap
			// estimator.
			he=TrioHE.GetInstance(pgd, estimateParent, byName, trioOrder, pedigree, id, father, mother);
			he.MaxIterationNo=parameters.GetIntValue("MaxIterationNo");
			he.ConvergenceBound=parameters.GetDoubleValue("ConvergenceBound"); 
			he.ReportCutoff=parameters.GetDoubleValue("ReportCutoff");   
			he.InitMethod=initMethod;
			this.openInExcel=parameters.GetBoolValue("OpenInExcel", false);
			this.rgSeed=parameters.GetIntValue("RGSeed");			
		}

		public string Type 
		{
			get { return "TrioHE";}
		}
 
		public Dictionary Options
		{
			get{return this.parameters;}
		}
	
		/// <summary>
		/// The random generator is seeded before any random start or bootstrap draw, so a fixed
		/// RGSeed reproduces both.
		/// </summary>
		public AnalysisResult DoJob(ILogger logger) 
		{
			//perform the job
			if(bootstrap||initMethod=="Random")
				NStat.Init(rgSeed);
			pgd.Loci.CheckAllMissing(true);
			Data[] result;

			// This branch also covers a single random start. The result slots are: 0 for the
			// summary, 1 for the frequency table, 2 for the bootstrap table when bootstrap is on,
			// and the last slot for the marker-selection data; for example, bootstrap plus marker
			// selection gives size 4 with the dataset at 3.
			if(replicateNo==1||initMethod!="Random") 
			{
				int size=2; 
				if(bootstrap) size++; 
				if(generateMarkerSelectionData) size++;
				result=new Data[size]; 
				int index=0;

				int precision=he.ReportPrecision;
				logger.WriteLine("Estimating haplotype frequencies...");
				he.Estimate(logger); 	
                result[index]=he.GetSummaryTable(); 
                index++;
				result[index]=he.GetFrequencyTable(); 
				result[index].Name=pgd.Name+".HaplotypeFrequency";
				if(generateMarkerSelectionData) result[result.Length-1]=he.ToHaplotypeData(pgd.Name+".MSBase");
				index++;  
				if(bootstrap)
				{
					logger.WriteLine("Bootstrap across families...");
					int assayNo=pgd.AssayNo; 
					// Rows come in groups of three per trio: consecutive rows, or by name the rows
					// of each family ordered father, mother, child. The bootstrap resamples trio
					// indexes 0..assayNo/3-1, as many as there are trios, so whole families are
					// drawn together.
					int[] trios=byName ? pgd.Traits.GetPedigrees(pedigree, id, father, mother).GetTrioIndices() : Functions.Index(assayNo);
					Bootstrap bs=new Bootstrap(Functions.Index(assayNo/3));
					bs.WithReplacement=true; 
					Hashtable bootstrapSample=new Hashtable(); 
					// Each replicate draws assayNo/3 trio indexes with replacement, so a family
					// can appear several times or not at all.
					for(int i=0;i<bootstrapNo;i++)
					{
						int[] bootRows=bs.Next(); 
						int[] rows=new int[bootRows.Length*3];
						for(int j=0;j<bootRows.Length;j++) 
						{
							 // Trio index t maps back to the rows in slots 3t, 3t+1 and 3t+2. For
							 // example, t=4 gives rows 12, 13 and 14 when trios are consecutive.
							 rows[3*j]=trios[3*bootRows[j]]; 
							 rows[3*j+1]=trios[3*bootRows[j]+1]; 
							 rows[3*j+2]=trios[3*bootRows[j]+2];
						} 
						bootRows=rows;						    
						Loci rloci=pgd.Loci[SubTableType.SubRows, bootRows]; 
						// By name the resampled rows are already ordered father, mother, child,
						// which is trio order 2.
						TrioHE new_he=TrioHE.GetInstance(rloci, estimateParent, false, byName ? 2 : trioOrder, null); 							 
						// The replicate estimator takes the main estimator's settings and logs to
						// an empty logger, so only the progress bar moves.
						new_he.CopyParameter(he); 
						new_he.Estimate(Logger.Empty); 
						double[] temp ;
						Haplotype[] haps=new_he.GetHaplotypeList(out temp); 
						// Frequencies are grouped per haplotype across replicates; a replicate
						// that does not report a haplotype adds no value to that haplotype's list.
						for(int j=0;j<haps.Length;j++) 
						{ 
							Haplotype h=haps[j]; 
							double freq=temp[j]; 
							if(bootstrapSample.ContainsKey(h))
							{
								DoubleList freqs=(DoubleList)bootstrapSample[h];
								freqs.Add(freq);
							}
							else 
							{
								DoubleList freqs=new DoubleList();
								freqs.Add(freq); 
								bootstrapSample.Add(h, freqs);
							}	
						}
						logger.SetProgress((i+1)*100/bootstrapNo); 
					}
					logger.WriteLine("Summarizing bootstrap values...");
					TableData table=new TableData();  
					table.RowHeader="#";
					table.AddColumn(new TDStringColumn("Haplotype"));
					table.AddColumn(new TDNumericColumn("Estimate", precision));
					table.AddColumn(new TDNumericColumn("Mean", precision));
					table.AddColumn(new TDNumericColumn("SD", precision));
					// With a range of 0.95, the bound columns are labelled about 2.5% and 97.5%,
					// one for each tail of the interval.
					table.AddColumn(new TDNumericColumn((1-range)*50+"% l.b.", precision));
					table.AddColumn(new TDNumericColumn((1+range)*50+"% u.b.", precision));
					IDictionaryEnumerator it=bootstrapSample.GetEnumerator();
					while(it.MoveNext())
					{
						Haplotype h=(Haplotype)it.Key; 
						DoubleList temp1=(DoubleList)it.Value; 
						// Replicates missing a haplotype count as frequency 0; for example, with
						// 100 replicates and 80 reports, 20 zeros are added, so the mean, SD and
						// interval cover all replicates.
						if(temp1.Count<bootstrapNo) 
							temp1.AddRange(Functions.New(bootstrapNo-temp1.Count, 0.0));
						double[] datas=temp1.ToArray(); 
						// The estimate column comes from the full-sample estimator, not from the
						// replicates.
						double estimate=he.GetFrequency(h); 
						double mean=Functions.Mean(datas); 
						double sd=Functions.SD(datas); 
						DoublePair ci=NStat.CI(datas, range, true); 
						ICollection row=new object[] {h.ToString(pgd.Loci.GetLocusInfoList(), Constants.Dash), estimate, 
							mean, sd, ci.First, ci.Second};
						table.AddRow(row);						
					}
					// Rows are sorted by the full-sample estimate in descending order, and the row
					// keys are then renumbered to match.
					table.SortRows(new int[]{1}, new SortingType[] {SortingType.Descending}); 
					table.IndexRowKeys();
					result[index]=table; 
					result[index].Name=pgd.Name+".HaplotypeFrequency.Bootstrap";
				}
			}
			else 
			{
				int size=2; 
				if(replicateNo>1) size++; 
				if(generateMarkerSelectionData) size++;
				result=new Data[size];
				double[] likelihoods=new double[replicateNo]; 
				double max=double.NegativeInfinity;
				logger.WriteLine("Estimating haplotype frequencies...");
				// Every replicate reruns the same estimator; its tables are captured only when its
				// likelihood is strictly above the best so far, so on a tie the earlier run is
				// kept.
				for(int rep=0; rep<replicateNo; rep++) 
				{
					he.Estimate(Logger.Empty); 	
					likelihoods[rep]=he.Likelihood;
					if(likelihoods[rep]>max)
					{
						result[0]=he.GetSummaryTable(); 
						result[1]=he.GetFrequencyTable(); 
						result[1].Name=pgd.Name+".HaplotypeFrequency";
						if(generateMarkerSelectionData) result[result.Length-1]=he.ToHaplotypeData(pgd.Name+".MSBase");
						max=likelihoods[rep];
					}
					logger.SetProgress((rep+1)*100/replicateNo);
				}
				if(replicateNo>1) 
				{
					TableData table2=new TableData();
					table2.RowHeader="#";
					table2.Name=pgd.Name+".HaplotypeFrequency.Likelihood";
					// Lists the likelihood of every replicate in run order, including runs that
					// were not kept.
					table2.AddColumn(new TDNumericColumn("Likelihood", likelihoods, 10));
					result[2]=table2;
				}
			}

			// Excel is opened only after all tables are built, and the same array is returned
			// either way.
			if(openInExcel) 
			    ExcelFile.Open(result);			
		
			return new AnalysisResult(result);
		} 		
	}
}

/*
 * Computes Hardy-Weinberg summaries for every locus of a data set and returns them as up to two
 * tables. SetContext must run before DoJob: it keeps the data with missing values removed and
 * caches each option in a field. DoJob seeds the shared generator and checks the loci. It then
 * builds the disequilibrium table (GetStatTable), optionally with bootstrap bounds, and the test
 * table (GetTestTable), which runs HWETest for each locus. Both table builders share the cached
 * options and report progress through the same logger.
 */
using System;

using ZALTERO;
using ZALTERO.Projects;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;
using ZALTERO.Microsoft;
using LorriLio.Analysis.Shared;

namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Process HWE analysis for pgd input.
	/// </summary>
	public class HWEAnalysis:IAnalysis
	{
		/// <summary>
		/// Holds the data set after RemoveMissing, so both table builders read the same rows.
		/// </summary>
		private PGData pgd;
		private Dictionary parameters;
		private bool bootstrap;
		private bool computeStatistic=false;
		private bool openInExcel=false;
		private bool chiSquareTest;
		private bool lrTest;  
		private bool exactTest;
		private double range;
		private ExactTestParameter etp;
		private int bootstrapNo; 
		private int rgSeed;
		/// <summary>
		/// Builds the option list for this analysis. The array size of 16 must match the number of
		/// entries filled in below, or a slot is left null or the index runs past the end.
		/// </summary>
		public static OptionItem[] GetOptionList()
		{
			OptionItem[] result=new OptionItem[16];
			result[0]=new BoolOption("HWE.ComputeStatistic", false, 
				"Disequilibrium statistics", 
				"Requests Hardy-Weinberg Equilibrium statistics be computed");
			result[1]=new BoolOption("HWE.Bootstrap", false, 
				"Bootstrap across assays", "Requests bootstrap be performed for confidence intervals");
			result[2]=new NumericOption("HWE.BootstrapNo", 0, 
				100, 10, 65535, "Specifies the number of random samples for bootstrap procedure");
			result[3]=new NumericOption("HWE.Range", 3, 0.95, 0, 1,
				"Specifies a confidence level of (100*range)% be used");
			// The default seed is taken from the clock, so it differs between calls unless the
			// user sets it.
			result[4]=new NumericOption("HWE.RGSeed", 0, Math.Abs((int)DateTime.Now.Ticks), 0, int.MaxValue,
				"Specifies the initial seed for the random number generator");
			result[5]=new BoolOption("HWE.OpenInExcel", false, 
				"Open computed tables in Excel", 
				"Requests computed tables be opened in Excel");
			result[6]=new BoolOption("HWE.ChiSquareTest",false, 
				"Perform chi-square test", "Requests chi-square test be performed");
			result[7]=new BoolOption("HWE.LRTest", false, 
				"Perform likelihood ratio test", 
				"Requests likelihood ratio test be performed");
			result[8]=new BoolOption("HWE.ExactTest", true, 
				"Perform exact test", "Requests exact test be performed");
			result[9]=new TypeOption("HWE.ExactTestMethod", "<Auto>", 
				ExactTestParameter.MethodList,
				"Specifies the method to perform exact test");
		    result[10]=new NumericOption("HWE.ExactTestMaxIterationNo", 0, 1000000, 100, 
				int.MaxValue,
				"Specifies the maximal iteration number for exact test");
			result[11]=new NumericOption("HWE.ExactTestDememorizationNo", 0, 10000, 0, int.MaxValue,
				"Specifies the dememorization number for exact test");
			result[12]=new NumericOption("HWE.ExactTestConvergenceBound", 4, 0.05, 0.0001, 1.0,
				"Specifies the convergence criterion for exact test");
			result[13]=new NumericOption("HWE.ExactTestBatchNo", 0, 20, 2, 1000,
				"Specifies the batch number for exact test");    
			result[14]=new NumericOption("HWE.ExactTestPermutationNo", 0, 1000, 10, 1e6,
				"Specifies the permutation number for exact test");  
			result[15]=new NumericOption("HWE.ExactTestPermutationCutoff", 0, 100, 1, Int32.MaxValue, 
				"Specifies the exact test method switch cutoff.\rIf total count is larger than "
				+ "this cutoff use MCMC method, otherwise use permutation method.");
			return result;
		}

		public string Type 
		{
			get { return "HWE";}
		}
 
		public Dictionary Options
		{
			get{return this.parameters;}
		}
		
		/// <summary>
		/// Throws when the input is not PGData. Every option is read here once, so later option
		/// changes have no effect until SetContext runs again.
		/// </summary>
		public void SetContext(object input, Dictionary parameters) 
		{
			if(!(input is PGData))
				throw new PGException("HWEAnalysis", "SetContext", "Dataset required for HWE analysis!");
			this.pgd=(PGData)input;		 
			// Missing data is removed once here, so every table works on the same rows.
			pgd=pgd.RemoveMissing();   
			this.parameters=parameters;
		    computeStatistic=parameters.GetBoolValue("ComputeStatistic");
			bootstrap=parameters.GetBoolValue("Bootstrap");
			chiSquareTest=parameters.GetBoolValue("ChiSquareTest");
			lrTest=parameters.GetBoolValue("LRTest");  
			exactTest=parameters.GetBoolValue("ExactTest");  
            openInExcel=parameters.GetBoolValue("OpenInExcel");
			bootstrapNo=parameters.GetIntValue("BootstrapNo");  
			range=parameters.GetDoubleValue("Range");  
			// Holds the settings for the exact test, built from the same option dictionary.
			etp=new ExactTestParameter(parameters); 
			this.rgSeed=parameters.GetIntValue("RGSeed");
		} 

		/// <summary>
		/// Builds one row for each genotype (i, j) with i ≤ j that was observed at least once at a
		/// locus. Each row holds the disequilibrium D, its SD and, with bootstrap, the interval
		/// bounds.
		/// </summary>
		private TableData GetStatTable(ILogger logger) 
		{
			TableData statTable=new TableData();
			statTable.RowHeader="Marker";
			statTable.Name=pgd.Name+".HWE.DisequilibriumStatatistics"; 
			statTable.AddColumn(new TDStringColumn("Allele1")); 
			statTable.AddColumn(new TDStringColumn("Allele2"));
			statTable.AddColumn(new TDNumericColumn("D"));
			statTable.AddColumn(new TDNumericColumn("SD(D)"));  
			if(bootstrap) 
			{ 
				// The seed is reset so bootstrap intervals can be repeated for a given RGSeed.
				NStat.Init(rgSeed);
				// The bounds lie at (1-range)/2 and (1+range)/2, in percent. For example, range
				// 0.95 gives about 2.5 and 97.5.
				statTable.AddColumn(new TDNumericColumn((1-range)*50+"% l.b.")); 
				statTable.AddColumn(new TDNumericColumn((1+range)*50+"% u.b."));
			}
			Loci loci=pgd.Loci;
			for(int n=0;n<loci.LocusNo;n++)
			{
				Locus locus=loci[n]; 				
				int alleleNo=locus.Info.AlleleNo; 
				int genotypeNo=locus.Genotypes.GenotypeNo;
				// The arrays are sized by genotype count. Only genotypes that were observed are
				// filled, and the same skip rule is used in all three loops, so index g stays
				// aligned.
				double[] ds=new double[genotypeNo];
				double[] sds=new double[genotypeNo]; 
				double[] lbs=null;
				double[] ubs=null;
				int g=0;
				// Visits each unordered allele pair once, homozygotes included. For 3 alleles this
				// gives 6 pairs.
				for(int i=0;i<alleleNo;i++) 
				{
					for(int j=i;j<alleleNo;j++) 
					{
						if(locus.Genotypes.GetGenotypeCount(new Genotype(i,j))==0) continue;
						ds[g]=locus.GetDisequilibrium(i, j); 
						sds[g++]=locus.GetDisequilibriumSD(i, j); 
					}
				}
			
				if(bootstrap) 
				{
				   // Each locus is resampled on its own, with individuals as the unit.
				   Bootstrap bs=new Bootstrap(Functions.Index(loci[n].SampleSize));					    
				   // Has one row per possible genotype, with bootstrapNo zeros in each. Only the
				   // first g rows are filled, so rows for genotypes that were not observed stay
				   // zero, and their bounds are never written to the table.
				   double[][] bootstrapValues=Functions.New(genotypeNo, bootstrapNo, 0.0);
				   for(int j=0;j<bootstrapNo;j++) 
				   { 
					    // Builds a locus from the individuals drawn in this replicate. Its
					    // disequilibrium is computed on that resample only.
					    Locus loc_single=locus[bs.Next()];
						g=0;  
						for(int i=0;i<alleleNo;i++) 
						{
							for(int k=i;k<alleleNo;k++) 
							{
								// The skip test uses counts from the full sample, not the
								// resample, so each g means the same genotype in every replicate.
								if(locus.Genotypes.GetGenotypeCount(new Genotype(i,k))==0) continue;
								bootstrapValues[g++][j]=loc_single.GetDisequilibrium(i,k); 
							}
						}
				    } 
					lbs=new double[genotypeNo]; 
					ubs=new double[genotypeNo]; 
					// Computes bounds for every row, but the output loop below reads only the
					// indexes of observed genotypes.
					for(g=0;g<genotypeNo;g++) 
					{ 
					   DoublePair ci=NStat.CI(bootstrapValues[g], range, true);
					   lbs[g]=ci.First;
					   ubs[g]=ci.Second;
					}
				}
				// Resets g so the rows are written in the same order in which ds, sds and the
				// bounds were filled.
				g=0; 
				for(int i=0;i<alleleNo;i++) 
				{
					for(int j=i;j<alleleNo;j++) 
					{
						 if(locus.Genotypes.GetGenotypeCount(new Genotype(i,j))==0) continue;
						 if(bootstrap) 
									statTable.AddRow(locus.Name, locus.Info[i], locus.Info[j], 
																   ds[g], sds[g], lbs[g], ubs[g]);
						 else statTable.AddRow(locus.Name, locus.Info[i], locus.Info[j], 													
																   ds[g], sds[g]);
						 g++;
					 } 
				}     
				// Progress is an integer percentage of loci done.
				logger.SetProgress((n+1)*100/loci.LocusNo); 
			}                      
			return statTable;
		}
		
		/// <summary>
		/// Builds one row per locus. The test values are added in the same order as the columns:
		/// chi-square, then LRT, then exact. Each row therefore lines up with the header whatever
		/// tests are chosen.
		/// </summary>
		private TableData GetTestTable(ILogger logger) 
		{
		    TableData testTable=new TableData();
			testTable.Name=pgd.Name+".HWE.Test"; 
			testTable.RowHeader="Marker";  
			if(chiSquareTest) 
			{
				testTable.AddColumn(new TDNumericColumn("ChiSquare value"));  
				testTable.AddColumn(new TDNumericColumn("ChiSquare d.f.", 0));
				testTable.AddColumn(new TDNumericColumn("ChiSquare p-value"));
			}
			if(lrTest) 
			{
				testTable.AddColumn(new TDNumericColumn("LRT value"));  
				testTable.AddColumn(new TDNumericColumn("LRT d.f.", 0));
				testTable.AddColumn(new TDNumericColumn("LRT p-value"));
			}
			if(exactTest) testTable.AddColumn(new TDNumericColumn("Exact p-value"));
			Loci loci=pgd.Loci;        
			for(int n=0;n<loci.LocusNo;n++)
			{
				Locus locus=loci[n]; 
				// The tests report degrees of freedom 0 and p-value 1 for degenerated loci, and
				// the row is still added.
				HWETest t=new HWETest(locus); 
				// Collects the values of the chosen tests in column order. This row has as many
				// entries as the columns added above.
				DoubleList results=new DoubleList(); 
				if(chiSquareTest) 
				{
					int df; double chi2; 
					// Returns the p-value and passes back the degrees of freedom and the statistic
					// through the out parameters.
					double pValue=t.GetChiSquarePValue(out df, out chi2); 
					results.Add(chi2); 
					results.Add(df);
					results.Add(pValue); 
				}
				if(lrTest) 
				{
					int df;double lrt; 
					double pValue=t.GetLRTPValue(out df, out lrt); 
					results.Add(lrt); 
					results.Add(df);
					results.Add(pValue);
				}
				// Uses the shared exact-test settings for every locus. The generator state carries
				// over from one locus to the next.
				if(exactTest) results.Add(t.GetExactTestPValue(etp));
				testTable.AddRow(locus.Info.Name, results.ToArray());  
				logger.SetProgress((n+1)*100/loci.LocusNo); 
			}               
			return testTable;
		}

		/// <summary>
		/// Returns the tables in a fixed order: statistics first, then tests. Either table is left
		/// out when its options are off.
		/// </summary>
		public AnalysisResult DoJob(ILogger logger) 
		{    
			// The generator is seeded before any test, so the exact test's MCMC or permutation
			// p-values can be repeated.
			NStat.Init(rgSeed);
			pgd.Loci.CheckPolymorphic(true);
			pgd.Loci.CheckAllMissing(true);
			// One slot per requested table. If no option is chosen the result is empty.
			int resultSize=0; 
			if(computeStatistic) resultSize++;
			// Any one of the three tests is enough to add the test table. For example, only the
			// exact test still gives one table with a single p-value column.
			if(chiSquareTest||lrTest||exactTest) resultSize++; 
			TableData[] result=new TableData[resultSize]; 
			int resultIndex=0;
			if(computeStatistic) 
			{
			   logger.WriteLine("Compute disequilibrium statistics..."); 
			   result[resultIndex++]=GetStatTable(logger); 
			}
			if(chiSquareTest||lrTest||exactTest) 
			{
				logger.WriteLine("Perform Hardy-Weinberg equilibrium test..."); 
			    result[resultIndex++]=GetTestTable(logger);
			}
			// Opens the tables only after all of them are built, so the opened tables hold the
			// same objects that are returned.
			if(openInExcel) ExcelFile.Open(result);			
			return new AnalysisResult(result);
		}
	}
}

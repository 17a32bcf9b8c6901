/*
 * Runs haplotype frequency estimation for unrelated samples and gathers the result tables.
 * GetOptionList declares the settings, and SetContext filters the data by missingness and
 * configures an UnrelatedHE estimator. DoJob, which needs SetContext first, then runs the
 * estimator. It either estimates once, optionally adding phase assignments and a bootstrap table,
 * or, with the Random init method and several replicates, reruns the estimator and keeps the
 * tables from the most likely run.
 */
using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Projects;
using ZALTERO.GUI;
using ZALTERO.Statistics;
using ZALTERO.Microsoft;
using LorriLio;
using static ZALTERO.Statistics.Enumerators;

namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Summary of UnrelatedHEAnalysis.
	/// </summary>
	public class UnrelatedHEAnalysis : IAnalysis
	{
		/// <summary>
		/// Returns the sixteen settings that SetContext reads later; the seed default comes from
		/// the clock ticks, so runs differ unless a seed is given.
		/// </summary>
		public static OptionItem[] GetOptionList() 
		{
			OptionItem[] options = new OptionItem[16];
			options[0] = new TypeOption("UnrelatedHE.InitMethod","CHM",new string[]{"CHM","LinkEq","Uniform","Random"},"Specifies the initialization method be used in the EM algorithm.\rSee documentation for details");
			options[1] = new NumericOption("UnrelatedHE.ConvergenceBound", 9, 1e-6, 1e-9, 1e-2, "Specifies the convergence criterion of the EM algorithm");
			options[2] = new NumericOption("UnrelatedHE.MissingCutoff", 0, 50, 0, 99, "Specifies a lower bound of missing proportion on an assay to be excluded");
			options[3] = new NumericOption("UnrelatedHE.ReportCutoff", 9, 1e-5, 1e-9, 1e-2, "Specifies a lower bound on a haplotype frequency to be reported");
			options[4] = new NumericOption("UnrelatedHE.MaxIterationNo", 0, 200, 10, 10000, "Specifies the maximal iteration number for the EM algorithm");
			options[5] = new NumericOption("UnrelatedHE.ReplicateNo", 0, 1, 1, 10000, "Specifies the number of different starts for the EM algorithm(only works for Dirichlet init method)");
			options[6] = new NumericOption("UnrelatedHE.BisectionLocusNo", 0, 20, 5, 100, "Specifies the locus number cutoff above which will be bisected");
			options[7] = new NumericOption("UnrelatedHE.BisectionTrim", 9, 1e-5, 1e-9, 1e-2, "Specifies a lower bound of haplotype frequency to be trimmed when doing bisection EM");
			options[8] = new BoolOption("UnrelatedHE.AssignProbabilities", false, "Assign phase probablities", "Requests the phase probablities be assigned");
			options[9] = new BoolOption("UnrelatedHE.AssignSinglePhase", true, "Assign single phase", "Requests the most likely phase be assigned");
			options[10] = new BoolOption("UnrelatedHE.Bootstrap", false, "Bootstrap across individuals", "Requests bootstrap be performed to get confidence intervals");
			options[11] = new NumericOption("UnrelatedHE.BootstrapNo", 0, 100, 10, 65535, "Specifies the number of random samples for bootstrap procedure");
			options[12] = new NumericOption("UnrelatedHE.Range", 3, 0.95, 0, 1, "Specifies a confidence level of (100*range)% be used");
			options[13] = new NumericOption("UnrelatedHE.RGSeed", 0, Math.Abs((int)DateTime.Now.Ticks), 0, int.MaxValue, "Specifies the initial seed for the random number generator");
			options[14] = new BoolOption("UnrelatedHE.OpenInExcel", false, "Open computed tables in Excel", "Requests computed tables be opened in Excel");
			options[15] = new BoolOption("UnrelatedHE.GenerateMarkerSelectionData", false, "Generate Dataset for marker selection", "Requests haplotype data be generated for marker selection");

			return options;
		}

		private UnrelatedHE he;
		private PGData pgd;
		private Dictionary parameters;
		private int replicateNo;
		private bool assignProbabilities;
		private bool assignSinglePhase;
		private bool openInExcel;
		private bool bootstrap;
		private bool generateMarkerSelectionData;
		private int bootstrapNo;
		private double range;
		private int rgSeed;
		private string initMethod;

		public UnrelatedHEAnalysis()
		{
		}

		#region IAnalysis Members

		public void SetContext(object input, Dictionary parameters)
		{
			if (!(input is PGData))
				throw new PGException("UnrelatedHEAnalysis", "SetContext","PGData required for haplotype estimation.");

			pgd = (PGData)input;
			// The cutoff is a percentage and is turned into a proportion before RemoveMissing, so
			// 50 becomes 0.5.
			double missing = parameters.GetDoubleValue("MissingCutoff");
			pgd = pgd.RemoveMissing(missing/100);

			this.parameters = parameters;
			replicateNo = parameters.GetIntValue("ReplicateNo");
			// Bootstrap is switched off when phases are known or the data are already haplotypic,
			// whatever the option says.
			bootstrap = (parameters.GetBoolValue("Bootstrap") && !pgd.PhaseKnown && !pgd.IsHaplotypic);
			bootstrapNo = parameters.GetIntValue("BootstrapNo");
			range = parameters.GetDoubleValue("Range");
			generateMarkerSelectionData = parameters.GetBoolValue("GenerateMarkerSelectionData");
			initMethod = parameters.GetStringValue("InitMethod");

			// Built from the filtered data, so the estimator never sees assays dropped by the
			// missing cutoff; known phases are given as the samples' haplotypes.
			he = new UnrelatedHE(pgd.PhaseKnown && !pgd.IsHaplotypic ? pgd.Loci.ToHaplotypic() : pgd.Loci,pgd.Traits.GetAssayList());
			he.MaxIterationNo = parameters.GetIntValue("MaxIterationNo");
			he.BisectionLocusNo = parameters.GetIntValue("BisectionLocusNo");
			he.BisectionTrim = parameters.GetDoubleValue("BisectionTrim");
			he.ConvergenceBound = parameters.GetDoubleValue("ConvergenceBound");
			he.ReportCutoff = parameters.GetDoubleValue("ReportCutoff");
			he.InitMethod = initMethod;
			
			assignSinglePhase = parameters.GetBoolValue("AssignSinglePhase");
			// Phase probabilities are likewise assigned only for unphased genotype data.
			assignProbabilities = (parameters.GetBoolValue("AssignProbabilities",false) 
				&& !pgd.PhaseKnown && !pgd.IsHaplotypic);
			openInExcel = parameters.GetBoolValue("OpenInExcel",false);
			rgSeed = parameters.GetIntValue("RGSeed");
		}

		public string Type
		{
			get {return "UnrelatedHE";}
		}

		public Dictionary Options
		{
			get {return parameters;}
		}

		public AnalysisResult DoJob(ILogger logger)
		{
			// The generator is seeded only when randomness is used, from the RGSeed option, so a
			// fixed seed repeats both the bootstrap samples and the random starts.
			if (bootstrap || initMethod == "Random") NStat.Init(rgSeed);
			pgd.Loci.CheckAllMissing(true);
			// A single estimation runs unless Random init is combined with several replicates;
			// ReplicateNo has no effect with the other init methods.
			if (replicateNo == 1 || initMethod != "Random")
			{
				// Slots hold the summary and frequencies, then the optional assignment and
				// bootstrap tables, with marker-selection data always last. For example, all three
				// options give five slots, 0..4, with marker data in slot 4.
				Data[] outputData = new Data[1+1+ (assignProbabilities?1:0) + (bootstrap?1:0)+ (generateMarkerSelectionData?1:0)];
				
				int index = 0;
				// Read from the main estimator so that the bootstrap columns use its reporting
				// precision.
				int precision = he.ReportPrecision;
				
				logger.WriteLine("Estimating haplotype frequencies...");
				he.Estimate(logger);

				outputData[index] = he.GetSummaryTable();
				outputData[index].Name = pgd.Name + ".Summary";
				index++;
				outputData[index] = he.GetFrequencyTable();
				outputData[index].Name = pgd.Name+".HaplotypeFrequency";
				// Written straight to the last slot, so the running index never reaches it.
				if (generateMarkerSelectionData) outputData[outputData.Length-1] = he.ToHaplotypeData(pgd.Name+".MSBase");
				index++;
				if (assignProbabilities)
				{
					logger.WriteLine("Assign phase probabilities...");
					outputData[index] = he.GetAssignmentTable(assignSinglePhase);
					outputData[index].Name = pgd.Name + ".HaplotypeAssignment";
					index++;
				}
				if (bootstrap)
				{
					logger.WriteLine("Bootstrap across individuals...");
					int assayNo = pgd.AssayNo;
					// Each replicate draws assayNo sample indices with replacement and
					// re-estimates on those rows using the main estimator's parameters.
					Bootstrap boot = new Bootstrap(Functions.Index(assayNo));
					boot.WithReplacement = true;
					boot.SampleSize = assayNo;
					Hashtable table = new Hashtable();
					
					for (int nboot = 0; nboot < bootstrapNo; nboot++)
					{
						int[] bootidx = boot.Next();
						
						Loci lc = pgd.Loci[SubTableType.SubRows,bootidx];
						UnrelatedHE bshe;

						bshe = new UnrelatedHE(lc);
						bshe.CopyParameter(he);
						bshe.Estimate(Logger.Empty);
						double[] freqs;
						Haplotype[] haplotypes = bshe.GetHaplotypeList(out freqs);

						for (int no = 0; no < haplotypes.Length; no++)
						{
							Haplotype h = haplotypes[no];
							double freq = freqs[no];
							// Frequencies are collected per haplotype across replicates; a
							// haplotype that a replicate does not report gets no entry for that
							// replicate.
							if (table.ContainsKey(h))
							{
								DoubleList list = (DoubleList)table[h];
								list.Add(freq);
							}
							else
							{
								DoubleList list = new DoubleList();
								list.Add(freq);
								table.Add(h,list);
							}
						}

						// Integer percentage of replicates finished.
						logger.SetProgress((nboot+1)*100/bootstrapNo);
					}

					logger.WriteLine("Summarizing bootstrap values...");

					TableData bootTable = new TableData();
					bootTable.RowHeader = "#";
					bootTable.AddColumn(new TDStringColumn("Haplotype"));
					bootTable.AddColumn(new TDNumericColumn("Estimate",precision));
					bootTable.AddColumn(new TDNumericColumn("Mean",precision));
					bootTable.AddColumn(new TDNumericColumn("SD",precision));
					// The bound labels follow the confidence level; for example 0.95 gives about
					// 2.5% and 97.5%.
					bootTable.AddColumn(new TDNumericColumn(((1-range)*50)+"% l.b.",precision));
					bootTable.AddColumn(new TDNumericColumn(((1+range)*50)+"% u.b.",precision));

					IDictionaryEnumerator etor = table.GetEnumerator();
					while(etor.MoveNext())
					{
						Haplotype h = (Haplotype)etor.Key;
						DoubleList fl = (DoubleList)etor.Value;
						// Replicates that did not report the haplotype count as zero frequency, so
						// every list holds bootstrapNo values. For example, a haplotype seen in 80
						// of 100 replicates gets 20 zeros before the mean, SD and interval are
						// taken.
						if (fl.Count < bootstrapNo)
							fl.AddRange(Functions.New(bootstrapNo-fl.Count,0.0));

						double[] bsfreqs = fl.ToArray();
						// The Estimate column comes from the full-data fit, not from the bootstrap
						// samples.
						double estimate = he.GetFrequency(h);
						double mean = Functions.Mean(bsfreqs);
						double sd = Functions.SD(bsfreqs);
						DoublePair range2 = NStat.CI(bsfreqs,range,true);

						bootTable.AddRow(new object[]{h.ToString(pgd.Loci.GetLocusInfoList(),Constants.Dash),estimate,mean,sd,range2.First,range2.Second});
					}
					
					// Rows are ordered by the full-data estimate, highest first.
					bootTable.SortRows(new int[]{1},new SortingType[]{SortingType.Descending});
					bootTable.IndexRowKeys();

					outputData[index] = bootTable;
					outputData[index].Name = pgd.Name+".HaplotypeFrequency.Bootstrap";
				}
				
				if (openInExcel) ExcelFile.Open(outputData);

				return new AnalysisResult(outputData);
			}
			else
			{
				// Slots hold the summary and frequencies, then the optional assignment, a
				// likelihood table when there is more than one replicate, and marker data last.
				// The likelihood table goes right after the assignment slot.
				Data[] data = new Data[2+(assignProbabilities?1:0)+(replicateNo>1?1:0)+(generateMarkerSelectionData?1:0)];

				double[] likelihoods = new double[replicateNo];
				double maxLikelihood = double.NegativeInfinity;
				logger.WriteLine("Estimating haplotype frequencies...");
				// The same estimator is rerun each time, and tables are copied out right after any
				// run that beats all earlier likelihoods. Because the test is strict, the earliest
				// of several tied runs is kept.
				for (int t = 0; t < replicateNo; t++)
				{
					he.Estimate(Logger.Empty);
					likelihoods[t] = he.Likelihood;
					
					if (likelihoods[t] > maxLikelihood)
					{
						data[0] = he.GetSummaryTable();
						data[0].Name = pgd.Name + ".Summary";
						data[1] = he.GetFrequencyTable();
						data[1].Name = pgd.Name+".HaplotypeFrequency";
						if (generateMarkerSelectionData) data[data.Length-1] = he.ToHaplotypeData(pgd.Name+".MSBase");
						if (assignProbabilities)
						{
							data[2] = he.GetAssignmentTable(assignSinglePhase);
							data[2].Name = pgd.Name + ".HaplotypeAssignment";
						}

						maxLikelihood = likelihoods[t];
					}
					logger.SetProgress((t+1)*100/replicateNo);
				}

				// Lists the likelihood of every replicate in run order, including runs that were
				// not kept.
				if (replicateNo > 1)
				{
					TableData lkt = new TableData();
					lkt.RowHeader = "#";
					lkt.Name = pgd.Name+".HaplotypeFrequency.Likelihood";
					lkt.AddColumn(new TDNumericColumn("Likelihood",likelihoods,10));
					data[2+(assignProbabilities?1:0)] = lkt;
				}
				
				if (openInExcel) ExcelFile.Open(data);

				return new AnalysisResult(data);
			}
		}

		#endregion
	}
}

/*
 * Runs haplotype trend regression over a dataset as a pluggable analysis, sliding a window of
 * adjacent loci along the locus list for each selected trait. GetOptionList declares the user
 * options. SetContext must run before DoJob because it copies the dataset and those options into
 * fields. DoJob then builds one HTRAssociation for each window and trait. Each trait yields a
 * summary table with one p-value per window and a detail table with one row per haplotype per
 * window, and all tables are returned together.
 */
using System;
using System.Collections;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Collections;
using ZALTERO.Projects;
using ZALTERO.Microsoft;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Association
{
	public class HTRAssociationAnalysis : IAnalysis
	{
		private PGData pgd;
		private Dictionary parameters;
		private string[] traitNames;
		private bool openInExcel;
		private bool byName;
		private double convBound;
		private bool usePermutation;
		private int permutationNo;
		private int rgSeed;
		private int windowSize;
		private double cutoff;
		
		public static OptionItem[] GetOptionList()
		{
			OptionItem[] options = {
				new BoolOption("HTRAssociation.ByName", false,
				"By name", "Test traits by name"),
				new BoolOption("HTRAssociation.UsePermutation", false,
				"Use permutation for p-values", 
				"Requests permutation be used to evaluate p-values"),
				new NumericOption("HTRAssociation.PermutationNo",
				0, 10000, 100, 100000000,
				"Specifies the permutation number for evaluting p-values"),
				new NumericOption("HTRAssociation.ConvergenceBound", 10, 1E-7, 
				1E-10, 0.001, "Specifies the convergence bound for EM algorithm"),
				new NumericOption("HTRAssociation.Cutoff", 5, 0.01, 
				0.00001, 0.1, "Specifies the haplotype frequency cutoff.\r"+
				"Haplotypes with frequencies below this cutoff will be discarded."),
				new NumericOption("HTRAssociation.WindowSize", 0, 2, 
				1, 100, "Specifies the sliding window size for haplotype trend regression"),
				new NumericOption("HTRAssociation.RGSeed",
				0, 0, 0, 2147483647, "Specifies the initial seed for the random number generator"),
				new BoolOption("HTRAssociation.OpenInExcel", false,
				"Open computed tables in Excel", 
				"Requests computed tables be opened in Excel"),
				new StringOption("HTRAssociation.TraitNames", 
				"Response", "Specifies the list of trait names."+ 
				" Use comma(,) to seperate different trait names")};			
			return options;
		}
		
		public string Type
		{
			get { return "HTRAssociation"; }
		}

		public void SetContext(object input, Dictionary parameters)
		{
			// Only a PGData dataset is accepted, and any other input is rejected before a field is
			// set.
			if (!(input is PGData))
				throw new PGException("HTRAssociationAnalysis", "SetContext", "Dataset required for F-test.");
			pgd = (PGData)input;
			this.parameters = parameters;		
			byName = parameters.GetBoolValue("ByName");
			// Trait names may be separated by commas or semicolons.
			traitNames = Functions.Split(
				parameters.GetStringValue("TraitNames"), ",;");
			usePermutation = parameters.GetBoolValue("UsePermutation");
			permutationNo = parameters.GetIntValue("PermutationNo");
			rgSeed = parameters.GetIntValue("RGSeed");
			convBound = parameters.GetDoubleValue("ConvergenceBound");
			cutoff = parameters.GetDoubleValue("Cutoff");
			windowSize = parameters.GetIntValue("WindowSize");
			openInExcel = parameters.GetBoolValue("OpenInExcel");
		}

		public Dictionary Options 
		{
			get { return parameters;}
		}

		public AnalysisResult DoJob(ILogger logger)
		{	
			// Seeds the random number generator from RGSeed before any permutation runs.
			NStat.Init(rgSeed);
			Loci ls = pgd.Loci;			
			int[] traitIndices;
			// With ByName set, only the listed traits are tested; otherwise every index returned
			// by the dataset is used.
			if (byName)
				traitIndices = pgd.Traits.GetQTraitsIndices(
					traitNames, true);
			
			else
				traitIndices = pgd.Traits.GetQTraitsIndices(true);

			ArrayList resultList = new ArrayList();
			// An empty trait list is only logged, so the loop does nothing and an empty result is
			// returned.
			if (traitIndices.Length == 0)
				logger.WriteLine("No trait is available for haplotype trend regression.");
			
			TableData mTable;		
			TableData hTable;
			string traitName;
			
			foreach (int tIndex in traitIndices)
			{
				hTable = new TableData();
				hTable.RowHeader = "Window";
				hTable.AddColumn(new TDStringColumn("Haplotype"));
				hTable.AddColumn(new TDNumericColumn("Frequencey"));
				hTable.AddColumn(new TDNumericColumn("Mean"));
				hTable.AddColumn(new TDNumericColumn("Coefficient"));
        
				mTable = new TableData();
				mTable.RowHeader = "Window";
				mTable.AddColumn(new TDNumericColumn("P-Value", -1)); 
				traitName = pgd.Traits.GetTraitName(tIndex);
				mTable.Name = pgd.Name + traitName + ".HTR.Summary";
				hTable.Name = pgd.Name + traitName + ".HTR.Detail";
			
				double[] traitValues = pgd.Traits.GetTraitDoubleArray(tIndex);
				logger.WriteLine("Working on trait:"+traitName+"...");

				// Number of window start positions is LocusNo + 1 minus the window length, with
				// the window clamped to LocusNo. For example, 10 loci with a window of 2 give 9
				// windows starting at 0 to 8, and a window of 20 gives one window over all 10
				// loci.
				int maxLength = ls.LocusNo + 1 - Math.Min(windowSize, ls.LocusNo);
				
				for (int i = 0; i < maxLength; i++)
				{
					Loci lsubset 
						= ls[new Subset(i, Math.Min(windowSize, ls.LocusNo))];
					
					// A new HTRAssociation for each window re-estimates haplotypes on that window
					// alone, using the same trait values and settings.
					HTRAssociation htrA = new HTRAssociation(lsubset, traitValues);
					
					htrA.UsePermutation = usePermutation;
					htrA.PermutationNo = permutationNo;
					htrA.ConvergenceBound = convBound;
					htrA.Cutoff = cutoff;
					HTRFit fit = htrA.Fit();
				
					mTable.AddRow(fit.Name, fit.PValue);
					// The window name is repeated once per haplotype, so every detail row names
					// its window.
					hTable.AddRows(Functions.New(fit.Haplotypes.Length, 
						fit.Name), fit.HaplotypeNames, fit.Freqs, fit.Means, fit.Coefficient); 
      
					// Progress is the integer percent of windows done for the current trait, and
					// it starts again from low values on each new trait.
					logger.SetProgress((i+1)*100/maxLength);
				}
				// Tables are added as a summary and detail pair, and only for a trait that
				// produced at least one window.
				if (mTable.Rows > 0)
				{
					resultList.Add(mTable);
					resultList.Add(hTable); 
				}
				else
					logger.WriteLine("Test is not available for trait:"+
						pgd.Traits.GetTraitName(tIndex));
			}
      
			TableData[] results = (TableData[])resultList.ToArray(typeof(TableData));
			if (openInExcel && results.Length > 0) 
				ExcelFile.Open(results);

			return new AnalysisResult(results);
		}
	}  
}

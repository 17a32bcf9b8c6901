using System;
using System.Collections.Generic;

using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Enumerators;
using ZALTERO.Projects;
using ZALTERO.Collections;
using ZALTERO.Microsoft;

namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Summary of linkage disequilibrium among multiple loci
	/// </summary>
	public class MultiLocusLDAnalysis : IAnalysis
	{
		/// <summary>
		/// The pg data including the loci 
		/// </summary>
		private PGData pgd;
		/// <summary>
		/// The max subset size
		/// </summary>
		private int maxSubsetSize;
		/// <summary>
		/// The window size for analysis
		/// </summary>
		private int windowSize;
		/// <summary>
		/// The permutation no in the exact test
		/// </summary>
		private int permutationNo;
		/// <summary>
		/// The p-value cutoff of the exact test
		/// </summary>
		private double pValueCutoff;
		/// <summary>
		/// Whether the genotype should be preserved during the permutation in exact test
		/// </summary>
		private bool preserveGenotype;
		/// <summary>
        ///  Whether the tables should be opened in Excel
		/// </summary>
		private bool openInExcel;
		/// <summary>
		/// The seed for random number generator
		/// </summary>
		private int rgSeed;
		/// <summary>
		/// Returns the options of analysis
		/// </summary>
		/// <returns></returns>
		public static OptionItem[] GetOptionList()
		{
			// Seven options in the order set below; the keys must match the names SetContext
			// reads, and the shown keys carry the "MultiLocusLD." prefix that SetContext leaves
			// off.
			OptionItem[] items=new OptionItem[7];
			items[0]=new NumericOption("MultiLocusLD.WindowSize",0,3,2,10000,"Specifies the window size for computing LD.\re.g. if window size =2, then only contiguous markers are considered");
			items[1]=new NumericOption("MultiLocusLD.MaxSubsetSize",0,3,2,50,"Specifies the maximal subset size for computing LD");
			items[2]=new NumericOption("MultiLocusLD.PermutationNo",0,1000,10,10000000,"Specifies the permutation number for exact test");
            items[3] = new NumericOption("MultiLocusLD.PValueCutoff", 3, 1, 0.001, 1, "Specifies the cutoff for computing p-value.\rThis option aims to improve the performance by avoiding unnecessary computations for non-significant tests");
            items[4] = new BoolOption("MultiLocusLD.PreserveGenotype", true, "Preserve the genotypes", "Requests the genotypes be preserved in exact test");
			// The default seed is taken from the clock, so runs differ unless a seed is given;
			// Math.Abs keeps the cast tick count non-negative except at int.MinValue.
			items[5] = new NumericOption("MultiLocusLD.RGSeed", 0, Math.Abs((int)DateTime.Now.Ticks), 0, int.MaxValue, "Specifies the initial seed for the random number generator");
			items[6] = new BoolOption("MultiLocusLD.OpenInExcel", false, "Open computed tables in Excel", "Requests computed tables be opened in Excel");
			return items;
		}
		/// <summary>
		/// The analysis type
		/// </summary>
		public string Type
		{
			get{return "MultiLocusLD";}
		}
		/// <summary>
		/// The parameter dictionary
		/// </summary>
		private Dictionary parameters;
		/// <summary>
		/// Returns the parameter dictionary
		/// </summary>
		public Dictionary Options
		{
			get{return parameters;}
		}
		/// <summary>
		/// Sets the context of the analysis
		/// </summary>
		/// <param name="input">The Data object array</param>
		/// <param name="parameters"></param>
		public void SetContext(object input,Dictionary parameters)
		{
			// Only a PGData input is accepted; anything else stops here before any field is set.
			if(!(input is PGData)) throw new PGException("MultiLocusLDAnalysis","SetContext","Dataset required for multi-locus LD analysis");
			this.pgd=(PGData)input;
			this.parameters=parameters;
			this.windowSize=parameters.GetIntValue("WindowSize");
			this.maxSubsetSize=parameters.GetIntValue("MaxSubsetSize");
			this.preserveGenotype=parameters.GetBoolValue("PreserveGenotype");
			this.permutationNo=parameters.GetIntValue("PermutationNo");
			this.pValueCutoff=parameters.GetDoubleValue("PValueCutoff");
			this.openInExcel=parameters.GetBoolValue("OpenInExcel");
			this.rgSeed=parameters.GetIntValue("RGSeed");
		}
		/// <summary>
		/// Determine whether the set of indexed loci is valid
		/// </summary>
		/// <param name="iArray"></param>
		/// <returns></returns>
		private bool IsValidSet(int[] iArray)
		{
			// A set is valid when its outermost indices lie less than windowSize apart. For
			// example, with windowSize 2 only neighbours such as {4,5} pass, and {4,6} is skipped.
			int max=Functions.Max(iArray);
			int min=Functions.Min(iArray);
			return (max-min)<windowSize;
		}
		/// <summary>
		/// Does the analysis work.
		/// </summary>
		/// <param name="logger">Used notify progress</param>
		/// <returns></returns>
		public AnalysisResult DoJob(ILogger logger)
		{
			// Seeding comes before any test so that a fixed RGSeed repeats the same permutations
			// and p-values.
			NStat.Init(rgSeed);
			// Both checks run before loci is read so that the subsets below are drawn from the
			// loci left after them.
			pgd.Loci.CheckPolymorphic(true);
			pgd.Loci.CheckAllMissing(true);
			Loci loci=pgd.Loci;
			int n=loci.LocusNo;
			TableData result=new TableData();
			result.Name=pgd.Name+".MultiLocusLDTest";
			result.RowHeader="Locus combination";
			result.AddColumn(new TDNumericColumn("PValue Exact"));
			// Subset sizes run from 2 up to maxSubsetSize; a single locus has no disequilibrium to
			// test.
			for (int i=2;i<=Math.Min(maxSubsetSize,n);i++)
			{
				logger.WriteLine("Working on "+i+"-locus linkage disequilibrium...");
				NKSubset subset=new NKSubset(pgd.Loci.LocusNo,i);
				int count=0;
				foreach(int[] iArray in subset)
				{
					// count goes up before the window check, so skipped sets still move the
					// progress bar toward 100.
					count++;
					if (!IsValidSet(iArray)) continue;
					// Row labels join the chosen marker names with "-", in subset index order.
					string[] markers=Functions.SubArray(pgd.Loci.GetMarkerList(),new Subset(iArray));
					Locus[] lociArray=new Locus[i];
					for (int j=0;j<iArray.Length;j++)
					{
						lociArray[j]=pgd.Loci[iArray[j]];
					}
					MultiLocusLDExactTest ldTest=new MultiLocusLDExactTest(new Loci(lociArray));
					ldTest.PreserveGenotype=this.preserveGenotype;
					ldTest.PermutationNo=this.permutationNo;
					ldTest.Cutoff=this.pValueCutoff;
					result.AddRow(Functions.ToString(markers,"-"),ldTest.GetPValue());
					// Multiplying before dividing keeps integer precision; a very large count
					// times 100 can overflow int.
					logger.SetProgress(count*100/subset.Count);
				}
			}
			// The table is returned whether or not it is also opened.
			if (this.openInExcel) ExcelFile.Open(result);
			return new AnalysisResult(result);
		}
	}
}

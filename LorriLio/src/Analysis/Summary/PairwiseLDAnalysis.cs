/*
 * Runs pairwise linkage-disequilibrium analysis over the markers of a dataset. GetOptionList
 * declares the settings, SetContext reads them into fields and stores the dataset, and DoJob,
 * which needs SetContext first, builds PairwiseLD for each marker pair i<j. It fills up to three
 * tables: per allele pair, per locus pair and a full marker-by-marker matrix. An optional
 * LD-versus-distance chart is sent to Excel, and only the three tables are returned and optionally
 * opened. The random generator is seeded first, so exact-test results repeat for the same seed.
 */
namespace LorriLio.Analysis.Summary
{
using System;
using System.Collections;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Statistics;
using ZALTERO.Projects;
using ZALTERO.Collections;
using ZALTERO.Microsoft;
/// <summary>
/// Summary of PairwiseLDAnalysis.
/// </summary>
public class PairwiseLDAnalysis : IAnalysis
{
	private PGData pgd;
	private Dictionary parameters;
	private LorriLio.Analysis.Shared.ExactTestParameter etp;


	private bool allelePairStatistic;
	private bool locusPairStatistic;
	private bool chiSquareTest;
	private bool exactTest;
	
	private bool assumeHWE;
	private bool ldMatrix;
	private bool ldPlot;
	private bool openInExcel;
	private int windowSize;

	private bool d;
	private bool pd;
	private bool r;
	private bool rSquare;
	private bool dPrime;
	private bool delta;
	private bool q;
	private bool p;
	private bool mutualInfo;
	private bool multiAllelicD;
	private bool multiAllelicDPrime;
	private bool multiAllelicR;
	private bool multiAllelicRSquare;

	private bool physicalDistance;
	private string physicalDistanceColumnName;
	private int rgSeed;


/// <summary>
/// These names are passed as given to PairwiseLD.GetStatistic for the matrix triangles, so each
/// entry must be a name that method accepts.
/// </summary>
public static readonly string[] UpperLowerStatistic=new string[]
		{"(None)", 
		 "MutualInfo", 
		 "MultiAllelicD",
		 "MultiAllelicDPrime",
		 "MultiAllelicRSquare",
		 "MultiAllelicR",
		 "ExactPValue",
		 "ChiSquarePValue"
		};

/// <summary>
/// The same choices as for the matrix triangles, without "(None)", because a plot needs a value for
/// every pair.
/// </summary>
public static readonly string[] LDPlotStatistic=new string[]{
	"MutualInfo",
	"MultiAllelicD",
	"MultiAllelicDPrime",
	"MultiAllelicRSquare",
	"MultiAllelicR",
	"ExactPValue",
	"ChiSquarePValue"};

/// <summary>
/// DoJob compares these exact strings, so renaming one here needs the matching change in the
/// diagonal branch.
/// </summary>
public static readonly string[] DiagonalStatistic=new string[]{
	"(None)",
	"HWEExactPValue",
	"HWEChiSquarePValue"
};


	private string upperStatistic;
	private string diagonalStatistic;
	private string lowerStatistic;
	private string plotStatistic;

		
	/// <summary>
	/// Keys carry a "PairwiseLD." prefix here, but SetContext reads them without it. The RGSeed
	/// default comes from the current clock, so runs repeat only when a seed is set.
	/// </summary>
	public static OptionItem[] GetOptionList() {
#region Constructor
      OptionItem[] oa=
	new OptionItem[]{
	new BoolOption("PairwiseLD.AllelePairStatistic", false,
		       "Compute allele-pair statistics",
		       "Requests allele-pair LD statistics be computed"),
	new BoolOption("PairwiseLD.LocusPairStatistic", true,
		       "Compute locus-pair statistics",
		       "Requests locus-pair LD statistics be computed"),
	new BoolOption("PairwiseLD.ChiSquareTest", true,
		       "Perform chi-square test",
		       "Requests chi-square test be performed"),
	new BoolOption("PairwiseLD.AssumeHWE", true,
		       "Assume Hardy-Weinberg Equilibrium",
		       "Request Hardy-Weinberg Equilibrium be assumed for computing gametic frequency"),
	new BoolOption("PairwiseLD.ExactTest", false,
		       "Perform exact test",
		       "Requests exact test be performed"),
	new BoolOption("PairwiseLD.LDMatrix", false,
		       "Construct LD matrix",
		       "Requests 2-D LD matrix be computed"),
	new BoolOption("PairwiseLD.LDPlot", false,
		       "Draw LD against distance in Excel",
		       "Requests LD plot against distance be drawn in Excel"),		       
	new BoolOption("PairwiseLD.PhysicalDistance", false,
		       "Draw LD against physical distance",
		       "Requests LD plot against physical distance be drawn"),
	new NumericOption("PairwiseLD.WindowSize", 0, 2, 2, int.MaxValue,
			  "Specifies the window size for computing LD." + 
			  "\r"+"e.g. if window size =2, then only contiguous markers are considered"),
	new NumericOption("PairwiseLD.RGSeed", 0, Math.Abs((int)(DateTime.Now.Ticks)), 0, int.MaxValue,
			  "Specifies the initial seed for the random number generator"),		       
	new BoolOption("PairwiseLD.OpenInExcel", false,
		       "Open computed tables in Excel",
		       "Requests computed tables be opened in Excel"),

	new BoolOption("PairwiseLD.P", true, "Haplotype frequency", 
		       "Requests haplotype frequency be reported"),
	new BoolOption("PairwiseLD.D", true, "D", 
		       "Requests linkage disequilibrium be reported"),
	new BoolOption("PairwiseLD.DPrime", true, "D'", 
		       "Requests D' be reported"),
	new BoolOption("PairwiseLD.R", true, "r",
		       "Requests allelic correlation be reported"),
	new BoolOption("PairwiseLD.RSquare", true, "r-square", 
		       "Requests square of allelic correlation be reported"),
	new BoolOption("PairwiseLD.Delta", false, "Population attributable risk",
		       "Requests population attributable risk be reported"),
	new BoolOption("PairwiseLD.PD", false ,"Proportional difference",
		       "Requests proportional difference be reported"),
	new BoolOption("PairwiseLD.Q", false, "Yule's Q",
		       "Requests Yule's Q be reported"),
	new BoolOption("PairwiseLD.MutualInfo", true, "Mutual information",
		       "Requests mutual information be reported"),
	new BoolOption("PairwiseLD.MultiAllelicD", true, "Multi-allelic D",
		       "Requests multi-allelic D be reported"),
	new BoolOption("PairwiseLD.MultiAllelicDPrime", true, "Multi-allelic D'",
		       "Requests multi-allelic D' be reported"),
	new BoolOption("PairwiseLD.MultiAllelicR", false, "Multi-allelic r",
		       "Requests multi-allelic r be reported"),
	new BoolOption("PairwiseLD.MultiAllelicRSquare", false, "Multi-allelic r-square",
		       "Requests multi-allelic r-square be reported"),
	new TypeOption("PairwiseLD.UpperStatistic", "MutualInfo",
		       UpperLowerStatistic, 
		       "Specifies upper triangle statistics in the LD matrix"),
	new TypeOption("PairwiseLD.LowerStatistic", "(None)",
		       UpperLowerStatistic, 		       
		       "Specifies lower triangle statistics in the LD matrix"),
	new TypeOption("PairwiseLD.DiagonalStatistic","(None)",
		       DiagonalStatistic,
		       "Specifies diagonal statistics in the LD matrix"),
	new TypeOption("PairwiseLD.LDPlotStatistic", "MutualInfo",
		       LDPlotStatistic, 
		       "LD plot statistics"),
	new StringOption("PairwiseLD.PhysicalDistanceColumnName", "Position",
			 "Physical distance column name"),

	new TypeOption("PairwiseLD.ExactTestMethod","<Auto>", 
			LorriLio.Analysis.Shared.ExactTestParameter.MethodList,
			"Specifies the method to perform exact test"),
	new NumericOption("PairwiseLD.ExactTestMaxIterationNo",0,
			  100000, 100, int.MaxValue,
			  "Specifies the maximal iteration number for exact test"),
	new NumericOption("PairwiseLD.ExactTestDememorizationNo",0,
			  10000, 0, int.MaxValue,
			  "Specifies the dememorization number for exact test"),
	new NumericOption("PairwiseLD.ExactTestConvergenceBound",4,
			  0.05, 0.0001, 1,
			  "Specifies the convergence criterion for exact test"),		

	new NumericOption("PairwiseLD.ExactTestBatchNo", 0, 
			  20, 2, (int)1e3, "Specifies the batch number for exact test"),
	new NumericOption("PairwiseLD.ExactTestPermutationNo",0,
			  1000, 10, (int)1e6, 
			  "Specifies the permutation number for exact test"),
	new NumericOption("PairwiseLD.ExactTestPermutationCutoff",0,
			  100, 1, int.MaxValue,
			  "Specifies the exact test method switch cutoff." + 
			  "\rIf total count is larger than this cutoff use MCMC method," + 
			  " otherwise use permutation method.")
			  };
      return oa; 
#endregion
}
	public string Type{
		get{		    
		    return "PairwiseLD";
		}
	}
	
	public Dictionary Options{
		get{
			return parameters;
		}
	}

	public void SetContext(object input, Dictionary parameters)
	{
		if(!(input is PGData))
			throw new PGException("PairwiseLDAnalysis", "SetContext", 
			                      "Dataset required for multi-locus LD analysis");

		this.pgd=(PGData)input;
		// Only individuals missing every marker are dropped here, so CheckAllMissing below passes;
		// each pair in PairwiseLD then drops the individuals missing either of its two markers.
		this.pgd=this.pgd.RemoveMissing();
		
		this.parameters=parameters;
		
		// Exact-test settings are bundled once and the same object is passed to every pair test
		// and to the diagonal HWE test.
		this.etp=new LorriLio.Analysis.Shared.ExactTestParameter(parameters);		
		this.windowSize=parameters.GetIntValue("WindowSize");
		this.allelePairStatistic=parameters.GetBoolValue("AllelePairStatistic");
		this.locusPairStatistic=parameters.GetBoolValue("LocusPairStatistic");
		this.chiSquareTest=parameters.GetBoolValue("ChiSquareTest");
		this.assumeHWE=parameters.GetBoolValue("AssumeHWE");
		this.exactTest=parameters.GetBoolValue("ExactTest");
		this.ldMatrix=parameters.GetBoolValue("LDMatrix");
		this.ldPlot=parameters.GetBoolValue("LDPlot");
		this.openInExcel=parameters.GetBoolValue("OpenInExcel");
		this.rgSeed=parameters.GetIntValue("RGSeed");	
		this.p=parameters.GetBoolValue("P");
		this.d=parameters.GetBoolValue("D");
		this.dPrime=parameters.GetBoolValue("DPrime");
		this.r=parameters.GetBoolValue("R");
		this.rSquare=parameters.GetBoolValue("RSquare");
		this.delta=parameters.GetBoolValue("Delta");
		this.pd=parameters.GetBoolValue("PD");
		this.q=parameters.GetBoolValue("Q");
		
		this.mutualInfo=parameters.GetBoolValue("MutualInfo");
		this.multiAllelicD=parameters.GetBoolValue("MultiAllelicD");
		this.multiAllelicDPrime=parameters.GetBoolValue("MultiAllelicDPrime");
		this.multiAllelicR=parameters.GetBoolValue("MultiAllelicR");
		this.multiAllelicRSquare=parameters.GetBoolValue("MultiAllelicRSquare");
		this.upperStatistic=parameters.GetStringValue("UpperStatistic");
		this.lowerStatistic=parameters.GetStringValue("LowerStatistic");		
		this.diagonalStatistic=parameters.GetStringValue("DiagonalStatistic");
		this.plotStatistic=parameters.GetStringValue("LDPlotStatistic");
		
		this.physicalDistance=parameters.GetBoolValue("PhysicalDistance");
		this.physicalDistanceColumnName=parameters.GetStringValue("PhysicalDistanceColumnName");
	}

	
	public AnalysisResult DoJob(ILogger logger){
		// Seeding happens here rather than in SetContext, so each DoJob call with the same seed
		// replays the same random sequence.
		NStat.Init(rgSeed);
		pgd.Loci.CheckPolymorphic(true);
		pgd.Loci.CheckAllMissing(true);		
		
		Loci lc=pgd.Loci;
		int locusNo=lc.LocusNo;
		
		// Sizes the returned array. The LD plot is not counted because its table goes only to the
		// Excel chart.
		int td=0;
		if(this.allelePairStatistic) td++;
		if(this.locusPairStatistic || this.chiSquareTest || this.exactTest) td++;
		if(this.ldMatrix) td++;
		
		TableData[] tda=new TableData[td];
		
		// Counts the tables filled so far. Each block adds its table at the next free slot, so the
		// array order follows the order of the blocks.
		int count=0;
		
		//1. Allele Pair Statistic
		if(this.allelePairStatistic){
			logger.WriteLine("Computing allele-pair statitics...");
			TableData td0=new TableData();
			td0.Name=pgd.Name + ".AllelePairStats";
			td0.AddColumn(new TDStringColumn("Marker1"));
			td0.AddColumn(new TDStringColumn("Marker2"));
			td0.AddColumn(new TDStringColumn("Allele1"));
			td0.AddColumn(new TDStringColumn("Allele2"));

			// The order of these optional columns must match the order of the values added per row
			// below, or values land under the wrong header.
			if(this.p) td0.AddColumn(new TDNumericColumn("HapFreq"));
			if(this.d) td0.AddColumn(new TDNumericColumn("D"));
			if(this.dPrime) td0.AddColumn(new TDNumericColumn("D'"));
			if(this.r) td0.AddColumn(new TDNumericColumn("r"));
			if(this.rSquare) td0.AddColumn(new TDNumericColumn("r-square"));
			if(this.pd) td0.AddColumn(new TDNumericColumn("Proportional difference"));
			if(this.delta) td0.AddColumn(new TDNumericColumn("Delta"));
			if(this.q) td0.AddColumn(new TDNumericColumn("Q"));

			// Pair count for progress: 5 markers give 10 pairs. The counter also advances for
			// pairs skipped by the window, so progress still reaches 100.
			int total=locusNo*(locusNo-1)/2;
			int now=0;
			for(int i=0; i<locusNo; i++){
			for(int j=i+1; j<locusNo; j++){
				now++;
				// Keeps a pair only when its span in marker order, counting both ends, fits the
				// window. With window size 3, markers 0–1 and 0–2 are kept and 0–3 (span 4) is
				// skipped.
				if(j-i+1>windowSize)
					continue;
				
				// Built only for pairs inside the window. It yields one row per allele
				// combination, so a 2-allele by 3-allele pair adds 6 rows.
				PairwiseLD pld=new PairwiseLD(lc[i], lc[j], pgd.PhaseKnown, assumeHWE);
				for(int k=0; k<pld.Locus1AlleleNo; k++){
				for(int l=0; l<pld.Locus2AlleleNo; l++){
					string marker1=lc[i].Name;
					string marker2=lc[j].Name;
					string allele1=pld.GetLocus1AlleleLabel(k);
					string allele2=pld.GetLocus2AlleleLabel(l);
					
					ArrayList al=new ArrayList();
					al.Add(marker1);
					al.Add(marker2);
					al.Add(allele1);
					al.Add(allele2);
					
					if(this.p) al.Add(pld.GetStatistic(AllelePairLDStatType.P, k, l));
					if(this.d) al.Add(pld.GetStatistic(AllelePairLDStatType.D, k, l));
					if(this.dPrime) al.Add(pld.GetStatistic(AllelePairLDStatType.DPrime, k, l));
					if(this.r) al.Add(pld.GetStatistic(AllelePairLDStatType.R, k, l));
					if(this.rSquare) al.Add(pld.GetStatistic(AllelePairLDStatType.RSquare, k, l));
					if(this.pd) al.Add(pld.GetStatistic(AllelePairLDStatType.PD, k, l));
					if(this.delta) al.Add(pld.GetStatistic(AllelePairLDStatType.Delta, k, l));
					if(this.q) al.Add(pld.GetStatistic(AllelePairLDStatType.Q, k, l));
					
					td0.AddRow(al);
					
				}
				}
				// Reported once per kept pair, after all of its allele rows are added.
				logger.SetProgress(now*100/total);
			}
			}
			
			tda[count++]=td0;
		}


		//2. Locus Pair Statistic or Exact Test or Chi-square test
		if(this.locusPairStatistic || this.exactTest || this.chiSquareTest){
			logger.WriteLine("Computing locus-pair statitics/test...");

			TableData td1=new TableData();
			td1.Name=pgd.Name + ".LocusPairStats";
			td1.AddColumn(new TDStringColumn("Marker1"));
			td1.AddColumn(new TDStringColumn("Marker2"));
			// Each column's condition must match the condition on the same value below, because
			// rows are added by position. Statistic columns need both the locus-pair switch and
			// their own switch, while the test columns depend only on their test switches.
			if(locusPairStatistic && mutualInfo) td1.AddColumn(new TDNumericColumn("Mutual Information"));
			if(locusPairStatistic && multiAllelicD) td1.AddColumn(new TDNumericColumn("Multi-Allelic D"));
			if(locusPairStatistic && multiAllelicDPrime) td1.AddColumn(new TDNumericColumn("Multi-Allelic D'"));
			if(locusPairStatistic && multiAllelicR) td1.AddColumn(new TDNumericColumn("Multi-Allelic R"));
			if(locusPairStatistic && multiAllelicRSquare) td1.AddColumn(new TDNumericColumn("Multi-Allelic RSquare"));
			if(chiSquareTest){
				td1.AddColumn(new TDNumericColumn("ChiSquare df", 0));
				td1.AddColumn(new TDNumericColumn("ChiSquare value"));
				td1.AddColumn(new TDNumericColumn("ChiSquare p-value"));
			}
			if(exactTest)
				td1.AddColumn(new TDNumericColumn("Exact p-value"));

			int total=locusNo*(locusNo-1)/2;
			int now=0;
			for(int i=0; i<locusNo; i++){
			for(int j=i+1; j<locusNo; j++){
				now++;
				if(j-i+1>windowSize)
					continue;

				string marker1=lc[i].Name;
				string marker2=lc[j].Name;
				
				ArrayList al=new ArrayList();
				al.Add(marker1);
				al.Add(marker2);
				
				PairwiseLD pld=new PairwiseLD(lc[i], lc[j], pgd.PhaseKnown, assumeHWE);
				if(this.locusPairStatistic && mutualInfo)	al.Add(pld.GetMutualInfo());
				if(this.locusPairStatistic && multiAllelicD) al.Add(pld.GetD());
				if(this.locusPairStatistic && multiAllelicDPrime) al.Add(pld.GetDPrime());
				if(this.locusPairStatistic && multiAllelicR)	al.Add(pld.GetR());
				if(this.locusPairStatistic && multiAllelicRSquare) al.Add(pld.GetRSquare());
				if(this.chiSquareTest){
					// Adds three values to match the three chi-square columns added above: degrees
					// of freedom, statistic, then p-value.
					double pValue=pld.GetChiSquarePValue(out int df, out double chiSq);
					al.Add(df);
					al.Add(chiSq);
					al.Add(pValue);
				}
				if(this.exactTest)
					al.Add(pld.GetExactTestPValue(etp));
				
				td1.AddRow(al);
				
				logger.SetProgress(now*100/total);
			}
			}
			
			tda[count++]=td1;
		}


		//3. LD Matrix
		if(this.ldMatrix){
			logger.WriteLine("Constucting LD matrix...");

			TableData td2=new TableData();
			td2.RowHeader="Marker";
			td2.Name=pgd.Name + ".LDMatrix";

			// Starts at 0.0, so the diagonal stays 0 when "(None)" is chosen. Unlike the pair
			// tables, the matrix ignores the window and covers every pair.
			Table tb=new Table(locusNo, locusNo, 0.0);
			
			
			int total=locusNo*(locusNo-1)/2;
			int now=0;
			for(int i=0; i<locusNo; i++){
				// The diagonal holds a per-marker HWE p-value, computed once per row before that
				// row's pairs.
				if(this.diagonalStatistic!="(None)"){
					HWETest hwe=new HWETest(lc[i]);
					if(this.diagonalStatistic=="HWEExactPValue")
						tb[i,i]=hwe.GetExactTestPValue(etp);
					else if(this.diagonalStatistic == "HWEChiSquarePValue")
						tb[i,i]=hwe.GetChiSquarePValue(out int _, out double _);
				}

			for(int j=i+1; j<locusNo; j++){
				PairwiseLD pld=new PairwiseLD(lc[i], lc[j], pgd.PhaseKnown, assumeHWE);
				// One PairwiseLD per pair fills both triangles: row i, column j gets the upper
				// statistic and its mirror gets the lower one.
				tb[i,j]=pld.GetStatistic(upperStatistic,etp);
				    
				tb[j,i]=pld.GetStatistic(lowerStatistic, etp);
				now++;
				logger.SetProgress(now*100/total);
			}
			}

			// Column i is built from tb.Col(i) and named after marker i. Row r of that column is
			// tb[r,i], so entries above the diagonal show the upper statistic.
			for(int i=0; i<locusNo; i++)
				td2.AddColumn(new TDNumericColumn(lc[i].Name,Functions.CopyToDoubleArray(tb.Col(i))));

			tda[count++]=td2;
		}

		if(this.ldPlot){
 			logger.WriteLine("Constucting LD for plotting...");

			int total=locusNo*(locusNo-1)/2;
			int now=0;
			
			TableData td3=new TableData();
			td3.AddColumn(new TDStringColumn("Marker1"));
			td3.AddColumn(new TDStringColumn("Marker2"));
			td3.AddColumn(new TDNumericColumn("Distance"));
			td3.AddColumn(new TDNumericColumn("LD"));

			
			for(int i=0; i<locusNo; i++){
			for(int j=i+1; j<locusNo; j++){

				now++;
				if(j-i+1>windowSize)continue;

				string marker1=lc[i].Name;
				string marker2=lc[j].Name;


				PairwiseLD pld=new PairwiseLD(lc[i], lc[j], pgd.PhaseKnown, assumeHWE);
				double ld=pld.GetStatistic(plotStatistic, etp);

				// By default, distance is the gap in marker order, for example 3 for markers 2 and
				// 5.
				double distance=j-i;
				if(this.physicalDistance){
					// The column is looked up again for every pair, and an unknown or non-numeric
					// column stops the whole job with an exception.
					int distInfoIndex=pgd.Mapping.GetInfoIndex(physicalDistanceColumnName);
					if(distInfoIndex<0) throw new PGException("PairwiseLDAnalysis", "DoJob", 
					                                          this.physicalDistanceColumnName + " does not exist in the Dataset.");
					if(!pgd.Mapping.IsNumeric(distInfoIndex))	throw new PGException("PairwiseLDAnalysis", "DoJob",
					                                                                      this.physicalDistanceColumnName + " is not numeric."); 
						// Rows of Mapping are taken in the same order as the loci. The unboxing
						// casts need each cell to hold a boxed double.
						double d1=(double)pgd.Mapping[i,distInfoIndex];
						double d2=(double)pgd.Mapping[j,distInfoIndex];
						distance=Math.Abs(d1-d2);
				}

				td3.AddRow(new object[]{marker1, marker2, distance, ld});

				logger.SetProgress(now*100/total);
			}
			}

			// Column indices follow the order columns were added: 2 is Distance (the x axis) and 3
			// is LD (the single y series).
			ExcelFile ef=new ExcelFile();
			ef.AddXYPlot(td3, 2, new int[]{3}, 
				     "LD plot", "Distance", new string[]{this.plotStatistic}, "LD");
			
		}
		
		// Opens only the tables in tda, which never include the plot table.
		if(this.openInExcel)
			ExcelFile.Open(tda);
			
		// The result holds the tables in the order they were filled: allele-pair, locus-pair, then
		// matrix, each one only if requested.
		return new AnalysisResult(tda);
	}		
}
}

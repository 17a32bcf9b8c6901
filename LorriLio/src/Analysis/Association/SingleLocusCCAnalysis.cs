/*
 * Runs a per-marker case-control association analysis on a dataset. SetContext copies the option
 * values into fields, so it must run before DoJob. DoJob then builds one table per selected
 * case-control trait, with one row per locus and one column for each statistic of each enabled
 * test. Each locus is wrapped in a SingleLocusCCTest, which supplies the chi-square, degrees of
 * freedom, exact and distance p-values. A degenerate locus gets a row of NaN. The finished tables
 * are returned in an AnalysisResult and can also be opened in Excel.
 */
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Microsoft;
using ZALTERO.Projects;
using LorriLio.Analysis.Phylogeny;
using LorriLio.Analysis.Shared;
using System;
using System.Collections;

namespace LorriLio.Analysis.Association
{
	/// <summary>
	/// Summary description for SingleLocusCCAnalysis.
	/// </summary>
	public class SingleLocusCCAnalysis : IAnalysis
	{
		/// <summary>
		/// The choices offered by the DistanceMeasure option. Every entry is a name that
		/// Distances.GetInstance accepts, so any of them resolves in SetContext.
		/// </summary>
		static readonly string[] DistanceList = new string[]{"Prevosti","Sanghvi","Euclidean"};
		PGData pgd;
		Dictionary parameters;

		/// <summary>
		/// Built once from the option dictionary and shared by both the allele and the genotype
		/// exact test.
		/// </summary>
		ExactTestParameter etp;

		bool alleleChiSquareTest,alleleExactTest,genotypeChiSquareTest,genotypeExactTest,trend;
		bool distanceTest,distanceTestUseGenotype;int distanceTestPermutationNo;double distanceTestPValueCutoff;
		IDistance distance;

		bool openInExcel,byName;
		/// <summary>
		/// The trait values that mark controls and cases. Without ByName they also select which
		/// traits are tested, and for every locus they are passed to SingleLocusCCTest.
		/// </summary>
		string controlState;
		string caseState;
		/// <summary>
		/// Used only when byName is set; it holds the names parsed from the TraitNames option.
		/// </summary>
		string[] traitNames;
		/// <summary>
		/// Reseeds the statistics random generator at the start of every DoJob run.
		/// </summary>
		int rgSeed;

		/// <summary>
		/// Declares every option with its default, range and help text. The RGSeed default is taken
		/// from the current clock each time this list is built, so runs differ unless a seed is
		/// set.
		/// </summary>
		public static OptionItem[] GetOptionList()
		{
			return new OptionItem[]{
				new BoolOption("SingleLocusCC.AlleleChiSquareTest",true,"Allele Chi-Square test","Requests allele-based Chi-Square test be performed"),			
				new BoolOption("SingleLocusCC.AlleleExactTest",false,"Allele exact test","Requests allele-based exact test be performed"),			
				new BoolOption("SingleLocusCC.GenotypeChiSquareTest",true,"Genotype Chi-Square test","Requests genotype-based Chi-Square test be performed"),			
				new BoolOption("SingleLocusCC.GenotypeExactTest",false,"Genotype exact test","Requests genotype-based exact test be performed"),	
				new BoolOption("SingleLocusCC.TrendTest",true,"Trend test","Requests trend test be performed"),			
				new BoolOption("SingleLocusCC.DistanceTest",false,"Distance test","Requests distance test be performed"),								
				new BoolOption("SingleLocusCC.ByName",false,"By name","Test traits by name"),		
				new StringOption("SingleLocusCC.ControlState","1","Specifies the control state, default is 1"),					
				new StringOption("SingleLocusCC.CaseState","2","Specifies the case state, default is 2"),	
				new StringOption("SingleLocusCC.TraitNames","Disease,Affection","Specifies the list of trait names to be analyzed.\rYou can use comma(,) to seperate different traits"),

				new BoolOption("SingleLocusCC.OpenInExcel",false,"Open computed tables in Excel","Requests computed tables be opened in Excel"),	
				new NumericOption("SingleLocusCC.RGSeed",0,Math.Abs((int)DateTime.Now.Ticks),0,int.MaxValue,"Specifies the initial seed for the random number generator"),
				new TypeOption("SingleLocusCC.ExactTestMethod","<Auto>",ExactTestParameter.MethodList,"Specifies the method to perform exact test"),
				new NumericOption("SingleLocusCC.ExactTestMaxIterationNo",0,1000000,100,int.MaxValue,"Specifies the maximal iteration number for exact test"),
				new NumericOption("SingleLocusCC.ExactTestDememorizationNo",0,10000,0,int.MaxValue,"Specifies the dememorization number for exact test"),
				new NumericOption("SingleLocusCC.ExactTestConvergenceBound",4,0.05,0.0001,1,"Specifies the convergence criterion for exact test"),
				new NumericOption("SingleLocusCC.ExactTestBatchNo",0,20,2,1000,"Specifies the batch number for exact test"),
				new NumericOption("SingleLocusCC.ExactTestPermutationNo",0,1000,10,1000000,"Specifies the permutation number for exact test"),
				new NumericOption("SingleLocusCC.ExactTestPermutationCutoff",0,100,1,int.MaxValue,"Specifies the exact test method switch cutoff. \rIf total count is larger than this cutoff use MCMC method, otherwise use permutation method."	),
				new TypeOption("SingleLocusCC.DistanceMeasure","Prevosti",DistanceList,"Specifies the distance measure for distance test"),	
				new NumericOption("SingleLocusCC.DistanceTestPermutationNo",0,1000,10,1000000,"Specifies the permutation number for distance test"),
				new NumericOption("SingleLocusCC.DistanceTestPValueCutoff",4,1,0.001,1,"Specifies the p-value cutoff for distance test.\rThis option aims to improve the performance by avoiding unnecessary computations for non-significant tests"),
				new BoolOption("SingleLocusCC.DistanceTestUseGenotype",false,"Test for genotype differentiation","Requests distance test be based on genotypes instead of alleles"),			
			};
		}

		#region IAnalysis Members

		public string Type
		{
			get
			{
				return "SingleLocusCC";
			}
		}

		public Dictionary Options
		{
			get
			{
				return parameters;
			}
		}

		/// <summary>
		/// Throws unless the input is a PGData. The dictionary is kept as given and returned by
		/// Options.
		/// </summary>
		public void SetContext(object input, Dictionary parameters)
		{
			if (!(input is PGData))
				throw new PGException("SingleLocusCCAnalysis", "SetContext", "Dataset required for case control test.");

			this.pgd=(PGData)input;
			this.parameters=parameters;

			etp=new ExactTestParameter(parameters);
			alleleExactTest=parameters.GetBoolValue("AlleleExactTest");
			genotypeExactTest=parameters.GetBoolValue("GenotypeExactTest");
			alleleChiSquareTest=parameters.GetBoolValue("AlleleChiSquareTest");
			genotypeChiSquareTest=parameters.GetBoolValue("GenotypeChiSquareTest");

			distanceTest=parameters.GetBoolValue("DistanceTest");
			distanceTestPermutationNo=parameters.GetIntValue("DistanceTestPermutationNo");
			distanceTestPValueCutoff=parameters.GetDoubleValue("DistanceTestPValueCutoff");

			trend=parameters.GetBoolValue("TrendTest");

			byName=parameters.GetBoolValue("ByName");
			caseState=parameters.GetStringValue("CaseState");
			controlState=parameters.GetStringValue("ControlState");
			// Trait names may be separated by a comma or a semicolon, so "Disease,Affection" gives
			// two names.
			traitNames=ZALTERO.Functions.Split(parameters.GetStringValue("TraitNames"),",;");

			string distanceMeasure=parameters.GetStringValue("DistanceMeasure");
			// Throws for any measure name that GetInstance does not handle.
			distance=Distances.GetInstance(distanceMeasure);
			distanceTestUseGenotype= parameters.GetBoolValue("DistanceTestUseGenotype");

			openInExcel=parameters.GetBoolValue("OpenInExcel");
			rgSeed=parameters.GetIntValue("RGSeed");
		}

		public AnalysisResult DoJob(ZALTERO.ILogger logger)
		{
			// Seeding comes before any test so that the permutation and exact tests draw from the
			// chosen seed.
			ZALTERO.Statistics.NStat.Init(rgSeed);

			Loci loci=pgd.Loci;
			// With ByName the listed trait names choose the traits; otherwise the case and control
			// state strings are handed over to choose them.
			int[] traitIndices=byName?pgd.Traits.GetCCTraitsIndices(traitNames):pgd.Traits.GetCCTraitsIndices(caseState,controlState);

			ArrayList alPropertyTables=new ArrayList();

			// With no traits the loop does nothing, and an AnalysisResult with an empty table
			// array is returned.
			if (traitIndices.Length==0)
				logger.WriteLine("No trait is available for case control test.");

			foreach (int i in traitIndices)
			{
				TableData propertyTable=new TableData();
				propertyTable.RowHeader="Marker";
				string traitName=pgd.Traits.GetTraitName(i);
				propertyTable.Name=pgd.Name+"."+traitName+".CaseControl";
				string[] traits=pgd.Traits.GetTraitStringArray(i);

				logger.WriteLine("Working on trait:"+traitName+"...");

				// Columns are grouped by kind: all chi-square statistics, then all df, then all
				// chi-square p-values, then the exact and distance columns. The values list built
				// below must follow exactly this order, or numbers land under the wrong headers.
				if (alleleChiSquareTest)
					propertyTable.AddColumn(new TDNumericColumn("Allele ChiSquare"));
				if (genotypeChiSquareTest)
					propertyTable.AddColumn(new TDNumericColumn("Genotype ChiSquare"));
				if (trend)
					propertyTable.AddColumn(new TDNumericColumn("Trend ChiSquare"));
				if (alleleChiSquareTest)
					propertyTable.AddColumn(new TDNumericColumn("Allele df",0));
				if (genotypeChiSquareTest)
					propertyTable.AddColumn(new TDNumericColumn("Genotype df",0));
				if (trend)
					propertyTable.AddColumn(new TDNumericColumn("Trend df",0));
				if (alleleChiSquareTest)
					propertyTable.AddColumn(new TDNumericColumn("Allele ChiSquare P-Value",-1));
				if (genotypeChiSquareTest)
					propertyTable.AddColumn(new TDNumericColumn("Genotype ChiSquare P-Value",-1));
				if (trend)
					propertyTable.AddColumn(new TDNumericColumn("Trend ChiSquare P-Value",-1));
				if (alleleExactTest)
					propertyTable.AddColumn(new TDNumericColumn("Allele exact P-Value",-1));
				if (genotypeExactTest)
					propertyTable.AddColumn(new TDNumericColumn("Genotype exact P-Value",-1));
				if (distanceTest)
				{
					propertyTable.AddColumn(new TDNumericColumn("Distance("+distance.Name+")"));
					propertyTable.AddColumn(new TDNumericColumn("Distance P-Value("+distance.Name+")",6));
				}

				for (int l=0;l<loci.LocusNo;l++)
				{
					Locus locus=loci[l];
					SingleLocusCCTest slcct=new SingleLocusCCTest(locus,traits,caseState,controlState);
					// A degenerate locus still gets a row, with one NaN per column, so the table
					// keeps one row per locus. It skips the progress update.
					if (slcct.IsDegenerated)
					{
						logger.WriteLine("WARNING:"+locus.Info.Name+" is degenerated.");
						propertyTable.AddRow(locus.Name,ZALTERO.Functions.New(propertyTable.Cols,double.NaN));
						continue;
					}

					DoubleList values=new DoubleList();

					// Results of disabled tests stay zero but are never added to the row.
					int df1=0,df2=0,df3=0;
					double chi1=0,chi2=0,chi3=0;
					double p1=0,p2=0,p3=0;

					// The three chi-square tests are all run first, so that their statistics, df
					// and p-values can then be appended in the grouped column order.
					if (alleleChiSquareTest)
						p1=slcct.GetAlleleChiSquarePValue(out df1,out chi1);
					if (genotypeChiSquareTest)
						p2=slcct.GetGenotypeChiSquarePValue(out df2,out chi2);
					if (trend)
						p3=slcct.GetTrendChiSquarePValue(out df3,out chi3);

					if (alleleChiSquareTest)
						values.Add(chi1);
					if (genotypeChiSquareTest)
						values.Add(chi2);
					if (trend)
						values.Add(chi3);
					if (alleleChiSquareTest)
						values.Add(df1);
					if (genotypeChiSquareTest)
						values.Add(df2);
					if (trend)
						values.Add(df3);
					if (alleleChiSquareTest)
						values.Add(p1);
					if (genotypeChiSquareTest)
						values.Add(p2);
					if (trend)
						values.Add(p3);

					if (alleleExactTest)
						values.Add(slcct.GetAlleleExactTestPValue(etp));
					if (genotypeExactTest)
						values.Add(slcct.GetGenotypeExactTestPValue(etp));

					if (distanceTest)
					{
						double chi;
						// Returns the p-value and gives the distance through chi. The two values
						// are appended distance first, to match the two distance columns.
						double p=slcct.GetDistanceTestPValue(distance,distanceTestPermutationNo,
							distanceTestPValueCutoff,distanceTestUseGenotype,out chi);
						values.Add(chi);values.Add(p);
					}

					propertyTable.AddRow(locus.Name,values);
					// Integer percent of loci done for the current trait. With 4 loci it reports
					// 25, 50, 75, 100, then starts again for the next trait.
					logger.SetProgress((int)(((l+1)*100)/loci.LocusNo));
				}
				// Every locus adds a row, degenerate or not, so a table is dropped only when the
				// dataset has no loci.
				if (propertyTable.Rows>0)
					alPropertyTables.Add(propertyTable);
				else
					logger.WriteLine("Test is not available for trait:"+pgd.Traits.GetTraitName(i));
			}

			TableData[] propertyTables=(TableData[])alPropertyTables.ToArray(typeof(TableData));
			// Excel is opened only when it is requested and at least one table was produced.
			if (openInExcel&&propertyTables.Length>0)
				ExcelFile.Open(propertyTables);

			return new AnalysisResult(propertyTables);
		}

		#endregion

	}
}

using System;
using System.IO;
using LorriLio;
using LorriLio.Analysis.Association;
using LorriLio.Analysis.Phylogeny;
using LorriLio.Analysis.Shared;
using LorriLio.Analysis.Structure;
using LorriLio.Extensions.Structure;
using LorriLio.Util.Data;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Statistics;
using Xunit;

namespace PowerMarker.Tests.LorriLio.Analyses
{
	using Data = ZALTERO.Collections.Data;

	/// <summary>
	/// The structure, phylogeny, association and shared analyses, each run as its dialog runs it on
	/// a small dataset, and the rules they rest on.
	/// </summary>
	public class AnalysesTests : TestData
	{
		Project project;

		// M1: allele 1 has frequency 3/4 in A and 1/4 in B; two heterozygotes in each.
		const string TwoPops = "Pop ID M1\nA a1 1/1\nA a2 1/1\nA a3 1/2\nA a4 1/2\nB b1 2/2\nB b2 2/2\nB b3 1/2\nB b4 1/2\n";

		public AnalysesTests()
		{
			project = new Project(Path.Combine(dir, "test.prj"));
		}

		PGData Load(string text)
		{
			return PGData.Load(Write("data.txt", text), false, true, false, false, false, "/");
		}

		PGData Import(string text, string control)
		{
			return new PGDataImporter().Import(Write("data.txt", text), control);
		}

		static Options GetOptions(OptionItem[] list, string prefix, object[] settings)
		{
			Options options = new Options();
			options.AddRange(list);
			for (int i = 0; i < settings.Length; i += 2)
				options[prefix + "." + settings[i]].Value = settings[i + 1];
			return options;
		}

		/// <summary>
		/// Runs the analysis on the input as the dialog does, through Job.New and a
		/// DefaultProjectContext with the options of its GetOptionList, and reads back a result.
		/// </summary>
		Data Run(IAnalysis analysis, string prefix, OptionItem[] list, Data input, string result, params object[] settings)
		{
			if (!project.Items.Contains(input.Name, false))
				project.Items.Add(input);
			string log = Path.Combine(dir, "job.log");
			FileLogger logger = new FileLogger(log);
			Job.New(analysis, new DefaultProjectContext(project, GetOptions(list, prefix, settings), prefix, new string[] { input.Name })).Start(logger);
			logger.Close();
			string names = "";
			foreach (PItem item in project.Items) names += item.Name + " | ";
			Assert.True(project.Items.Contains(result, false), names + File.ReadAllText(log));
			return (Data)project[result];
		}

		/// <summary>
		/// The Mantel and contingency table dialogs set the context themselves and add the first
		/// result to the project when the job finishes.
		/// </summary>
		TableData RunOnItems(IAnalysis analysis, string prefix, OptionItem[] list, object input, params object[] settings)
		{
			analysis.SetContext(input, GetOptions(list, prefix, settings).GetDictionary(prefix));
			Job job = Job.New(analysis);
			job.Finished += delegate (object sender, JobFinishedEventArgs e)
			{
				if (!e.ErrorOccured) e.Result[0] = project.Items.Add((TableData)e.Result[0]);
			};
			job.Start(new TextLogger());
			return (TableData)project[prefix];
		}

		static DistanceData Matrix(string name, params double[] lowerTriangle)
		{
			int n = (int)Math.Round((1 + Math.Sqrt(1 + 8 * lowerTriangle.Length)) / 2);
			Distance d = new Distance(n);
			for (int i = 0, k = 0; i < n; i++)
				for (int j = 0; j < i; j++)
					d[i, j] = lowerTriangle[k++];
			string[] names = new string[n];
			Array.Copy(new[] { "A", "B", "C", "D" }, names, n);
			return new DistanceData(name, names, d);
		}

		#region Structure
		[Fact]
		public void ClassicalFStatsGivesThetaFfAndAMOVA()
		{
			PGData pgd = Load(TwoPops);
			TableData fst = (TableData)Run(new ClassicalFStatsAnalysis(), "ClassicalFStats", ClassicalFStatsAnalysis.GetOptionList(), pgd, "data.Subassays.Fst",
				"AMOVA", true);
			// Per allele: SS among 1, within individuals 2 (4 heterozygotes / 2), among individuals
			// within populations 1; n_c = 4, so a = (2 - 2/6)/8, b = (2/6 - 4/8)/2, c = 1/2.
			double a = (2 - 2.0 / 6) / 8, b = (2.0 / 6 - 0.5) / 2, c = 0.5;
			Assert.Equal(a / (a + b + c), fst.GetDoubleArray("Theta")[0], 6);
			Assert.Equal(1 - c / (a + b + c), fst.GetDoubleArray("F")[0], 6);
			Assert.Equal(b / (b + c), fst.GetDoubleArray("f")[0], 6);
			TableData amova = (TableData)project["data.Subassays.AMOVA"];
			Assert.Equal(new[] { "Among Populations", "Within Population(A)", "Within Population(B)", "Within Individuals(A)", "Within Individuals(B)", "Total" }, amova.GetStringArray("Source"));
			Assert.Equal(new[] { 2.0, 1, 1, 2, 2, 8 }, amova.GetDoubleArray("SS"));
		}

		[Fact]
		public void CoancestryGivesLogPairwiseFst()
		{
			DistanceData dd = (DistanceData)Run(new CoancestryAnalysis(), "Coancestry", CoancestryAnalysis.GetOptionList(), Load(TwoPops), "data.Subassays.PairwiseFst",
				"LogTransformation", true);
			// Theta = 1/3 (see above), stored as -ln(1 - Theta).
			Assert.Equal(Math.Log(1.5), dd.Distance[1, 0], 6);
			// The population-specific Beta of the pair is 1/3 too (see below).
			project = new Project(Path.Combine(dir, "ps.prj"));
			dd = (DistanceData)Run(new CoancestryAnalysis(), "Coancestry", CoancestryAnalysis.GetOptionList(), Load(TwoPops), "data.Subassays.PairwiseFst",
				"LogTransformation", true, "PS", true);
			Assert.Equal(Math.Log(1.5), dd.Distance[1, 0], 6);
		}

		[Fact]
		public void PSFStatsGivesPopulationSpecificBeta()
		{
			TableData td = (TableData)Run(new PSFStatsAnalysis(), "PSFStats", PSFStatsAnalysis.GetOptionList(), Load(TwoPops), "data.Subassays.PSFst");
			// In A the pairs of genes from different individuals match 28 times in 48 (26 for allele
			// 1, 2 for allele 2), so they differ with 5/12; genes of A and B differ with 1 - 3/8.
			Assert.Equal(1 - (5.0 / 12) / (5.0 / 8), td.GetDoubleArray("Beta(Overall)")[0], 6);
			Assert.Equal(1 - (5.0 / 12) / (5.0 / 8), td.GetDoubleArray("Beta(A)")[0], 6);
		}

		[Fact]
		public void StructureTestGivesExactAndMantelPValues()
		{
			TableData td = (TableData)Run(new StructureTestAnalysis(), "StructureTest", StructureTestAnalysis.GetOptionList(), Load(TwoPops), "data.Subassays.StructureTest",
				"ExactTestMethod", "Enumeration", "MantelTestExactCutoff", 9);
			// Allele counts (6,2) and (2,6): Fisher's p is 1698/12870.
			Assert.Equal(1698.0 / 12870, td.GetDoubleArray("P-Value")[0], 6);
			Assert.Equal("Overall", td.GetRowName(1));
			// Shared-allele distances against 0 within and 1 between populations: 8064 of the 40320
			// orders of the individuals correlate as much, since the heterozygotes are alike.
			Assert.Equal(0.2, td.GetDoubleArray("P-Value")[1], 6);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void StructureEMSeparatesTwoPopulations(bool admixture)
		{
			string text = "Pop ID M1 M2 M3\nA a1 1/1 1/1 1/1\nA a2 1/1 1/2 1/1\nA a3 1/2 1/1 1/1\nA a4 1/1 1/1 1/2\nA a5 1/1 1/1 1/1\n" +
				"B b1 2/2 2/2 2/2\nB b2 2/2 2/3 2/2\nB b3 2/3 2/2 2/2\nB b4 2/2 2/2 3/3\nB b5 2/2 2/2 2/2\n";
			TableData q = (TableData)Run(new StructureEMAnalysis(), "StructureEM", StructureEMAnalysis.GetOptionList(), Load(text), "data.Subassays.StructureEM.QMatrix",
				"K", 2, "Admixture", admixture, "OpenInExcel", false);
			string a = q.GetDoubleArray("Pop1")[0] > 0.5 ? "Pop1" : "Pop2", b = a == "Pop1" ? "Pop2" : "Pop1";
			for (int i = 0; i < 10; i++)
				Assert.InRange(q.GetDoubleArray(i < 5 ? a : b)[i], 0.9, 1.0);
		}

		[Fact]
		public void ParsePritchardQMatrixGroupsLines()
		{
			string file = Write("run_f", new string('\n', 13) + "4 individuals\n3 loci\n2 populations assumed\n\nEstimated Ln Prob of Data   = -250.5\n\n" +
				"        Label (%Miss) Pop:  Inferred clusters\n  1 a1 (0) 1 :  0.950 0.050\n  2 a2 (0) 1 :  0.100 0.900\n  3 a3 (0) 1 :  0.600 0.400\n  4 a4 (0) 1 :  0.850 0.150\n");
			double[] info;
			TableData td = PritchardStructure.ParseQMatrix(file, 0.8, false, out info);
			Assert.Equal(new[] { 4, 2, -250.5 }, info);
			// Group 1 (ascending), group 2, then the line below the cutoff everywhere.
			Assert.Equal(new object[] { "a4", "a1", "a2", "a3" }, td.GetRowKeys());
			Assert.Equal("run_f_pritchard", td.Name);
		}
		#endregion

		#region Phylogeny
		// A, B and C have allele 1 at 3/4, 1/4 and 1/2.
		const string ThreePops = TwoPops + "C c1 1/1\nC c2 1/2\nC c3 1/2\nC c4 2/2\n";

		[Fact]
		public void FrequencyThenNeiDistance()
		{
			PGData pgd = Load(ThreePops);
			FrequencyData fd = (FrequencyData)Run(new FrequencyAnalysis(), "Frequency", FrequencyAnalysis.GetOptionList(), pgd, "data.Frequency");
			Assert.Equal(new[] { 0.75, 0.25 }, fd[0, 0]);
			DistanceData dd = (DistanceData)Run(new DistanceAnalysis(), "Distance", DistanceAnalysis.GetOptionList(), fd, fd.Name + ".Nei1972",
				"Methods", new[] { "Nei1972" });
			// -ln(Jab / sqrt(Ja*Jb)) with Ja = Jb = 5/8 and Jab = 3/8
			Assert.Equal(Math.Log(5.0 / 3), dd.Distance[1, 0], 6);
		}

		[Fact]
		public void TreeGivesUPGMAAndNJTrees()
		{
			// The additive tree ((A:1,B:2):3,(C:1,D:2)).
			DistanceData dd = Matrix("dist", 3, 5, 6, 6, 7, 3);
			TreeData td = (TreeData)Run(new TreeAnalysis(), "Tree", TreeAnalysis.GetOptionList(), dd, "dist.Tree", "UPGMA", true);
			string[] trees = td.ToTextData();
			Assert.Equal("((A:1.5000,B:1.5000):1.5000,(C:1.5000,D:1.5000):1.5000);", trees[0]);
			Assert.Equal("(C:1.0000,D:2.0000,(B:2.0000,A:1.0000):3.0000);", trees[1]);
		}

		[Fact]
		public void BootstrapGivesOneTreePerReplicate()
		{
			PGData pgd = Load(ThreePops);
			FrequencyData fd = pgd.ToFrequencyData(Logger.Empty, OtuLevelType.Level2);
			TreeData td = (TreeData)Run(new BootstrapAnalysis(), "Bootstrap", BootstrapAnalysis.GetOptionList(), fd, fd.Name + ".BootstrapTrees",
				"BootstrapNo", 5, "RGSeed", 3);
			// One locus: every replicate draws it again and gives the original tree.
			string[] trees = td.ToTextData();
			Assert.Equal(6, trees.Length);
			Assert.All(trees, t => Assert.Equal(trees[0], t));
		}
		#endregion

		#region Association
		// Cases (2) carry allele counts (6,2) and genotypes (2,2,0); controls (2,6) and (0,2,2).
		// Height is 1,2 for 1/1, 3,4 (twice) for 1/2 and 5,6 for 2/2.
		const string CaseControl = "ID Pop Status Height M1\ni1 A 2 1 1/1\ni2 A 2 2 1/1\ni3 A 2 3 1/2\ni4 A 2 4 1/2\n" +
			"i5 B 1 5 2/2\ni6 B 1 6 2/2\ni7 B 1 3 1/2\ni8 B 1 4 1/2\n";

		[Fact]
		public void SingleLocusCCGivesAlleleAndGenotypeTests()
		{
			TableData td = (TableData)Run(new SingleLocusCCAnalysis(), "SingleLocusCC", SingleLocusCCAnalysis.GetOptionList(), Import(CaseControl, "12CN"), "data.Status.CaseControl",
				"AlleleExactTest", true, "GenotypeExactTest", true, "ExactTestMethod", "Enumeration");
			// Expected counts are 4 in each allele cell: (2^2/4) * 4 = 4.
			Assert.Equal(4.0, td.GetDoubleArray("Allele ChiSquare")[0], 6);
			Assert.Equal(1698.0 / 12870, td.GetDoubleArray("Allele exact P-Value")[0], 6);
			// 2 x 3 genotype table (2,2,0 / 0,2,2): the tables as likely or less have P 0.2.
			Assert.Equal(0.2, td.GetDoubleArray("Genotype exact P-Value")[0], 6);
		}

		[Fact]
		public void SingleLocusFGivesFStatistic()
		{
			TableData td = (TableData)Run(new SingleLocusFAnalysis(), "SingleLocusF", SingleLocusFAnalysis.GetOptionList(), Import(CaseControl, "12CN"), "data.Height.FTest");
			// Group means 1.5, 3.5, 5.5: SSB = 16 on 2 df, SSW = 2 on 5 df.
			Assert.Equal(20.0, td.GetDoubleArray("F-Statistic")[0], 6);
			Assert.Equal(5.0, td.GetDoubleArray("Denominator.Df")[0]);
		}

		[Fact]
		public void HTRAssociationGivesHaplotypeCoefficients()
		{
			TableData td = (TableData)Run(new HTRAssociationAnalysis(), "HTRAssociation", HTRAssociationAnalysis.GetOptionList(), Import(CaseControl, "12CN"), "dataHeight.HTR.Detail",
				"WindowSize", 1);
			// Each copy of allele 2 in place of allele 1 adds 2 to the group means 1.5, 3.5, 5.5;
			// the centred fit splits this as -1 and +1.
			Assert.Equal(new[] { -1.0, 1 }, Array.ConvertAll(td.GetDoubleArray("Coefficient"), x => Math.Round(x, 6)));
			// Copies of allele 1 weight the heights 1,2 twice and 3,4,3,4 once: 20 / 8.
			Assert.Equal(2.5, td.GetDoubleArray("Mean")[0], 6);
		}
		#endregion

		#region Shared
		[Fact]
		public void MantelTestGivesCorrelationAndExactPValue()
		{
			DistanceData a = Matrix("a", 1, 2, 3, 4, 5, 6), b = Matrix("b", 1, 2, 3, 4, 6, 5);
			TableData td = RunOnItems(new MantelTestAnalysis(), "MantelTest", MantelTestAnalysis.GetOptionList(), new[] { a, b });
			// Ranks 1..6 with one swap: 1 - 6*2/(6*35); 2 of the 24 orders correlate as much.
			Assert.Equal(33.0 / 35, td.GetDoubleArray("Correlation")[0], 6);
			Assert.Equal(1.0 / 12, td.GetDoubleArray("P-Value")[0], 6);
		}

		[Fact]
		public void ContingencyTableGivesOnePValuePerTable()
		{
			TableData t1 = new TableData(), t2 = new TableData();
			t1.Name = "t1";
			t2.Name = "t2";
			t1.AddColumn(new TDNumericColumn("x"));
			t1.AddColumn(new TDNumericColumn("y"));
			t1.AddRow("r1", 6.0, 2.0);
			t1.AddRow("r2", 2.0, 6.0);
			t2.AddColumn(new TDNumericColumn("x"));
			t2.AddRow("r1", 3.0);
			t2.AddRow("r2", 5.0);
			TableData td = RunOnItems(new ContingencyTableAnalysis(), "ContingencyTable", ContingencyTableAnalysis.GetOptionList(), new[] { t1, t2 },
				"ExactTestMethod", "Enumeration");
			// A table with one column has nothing to test.
			Assert.Equal(new[] { "t1", "t2" }, new[] { td.GetRowName(0), td.GetRowName(1) });
			Assert.Equal(new[] { Math.Round(1698.0 / 12870, 6), 1 }, Array.ConvertAll(td.GetDoubleArray("P-Value"), x => Math.Round(x, 6)));
		}
		#endregion

		#region Rules
		[Fact]
		public void FStatsUnderHWEAndOverThreeLevels()
		{
			TableData td = (TableData)Run(new ClassicalFStatsAnalysis(), "ClassicalFStats", ClassicalFStatsAnalysis.GetOptionList(), Load(TwoPops), "data.Subassays.Fst",
				"HWE", true);
			// Genes as units: SS among 2 on 1 df, within 6 on 14 df, n_c = 8, so a = 11/56, c = 3/7.
			Assert.Equal(11.0 / 35, td.GetDoubleArray("Theta")[0], 6);

			// Subpopulations that differ only within their groups: SS among groups 0, among
			// subpopulations 8 on 2 df, n_c = 2, 2 and 4; so b = 1, a = -1/2.
			project = new Project(Path.Combine(dir, "three.prj"));
			string text = "G Pop ID M1\nG1 S1 i1 1/1\nG1 S1 i2 1/1\nG1 S2 i3 2/2\nG1 S2 i4 2/2\nG2 S3 i5 1/1\nG2 S3 i6 1/1\nG2 S4 i7 2/2\nG2 S4 i8 2/2\n";
			td = (TableData)Run(new ClassicalFStatsAnalysis(), "ClassicalFStats", ClassicalFStatsAnalysis.GetOptionList(), Import(text, "321"), "data.Subassays.Fst",
				"IgnoreLevel3", false);
			Assert.Equal(new[] { -1.0, 1, 1 }, new[] { td.GetDoubleArray("Theta(P)")[0], td.GetDoubleArray("Theta(S)")[0], td.GetDoubleArray("F")[0] });
		}

		static HalfMatrix Half(int n, Random random, HalfMatrix near, double weight)
		{
			Distance d = new Distance(n);
			for (int i = 0; i < n; i++)
				for (int j = 0; j < i; j++)
					d[i, j] = random.NextDouble() + (near == null ? 0 : weight * near[i, j]);
			return new HalfMatrix(d);
		}

		static double MantelPValue(HalfMatrix a, HalfMatrix b, string alternative, int exactCutoff, int asymptoticCutoff)
		{
			Dictionary p = new Dictionary();
			p.Add("MantelTestAlternativeType", alternative);
			p.Add("MantelTestPermutationNo", 20000);
			p.Add("MantelTestExactCutoff", exactCutoff);
			p.Add("MantelTestAsymptoticCutoff", asymptoticCutoff);
			SimpleMantelTest test = new SimpleMantelTest(a, b);
			test.SetParameter(new MantelTestParameter(p));
			NStat.Init(1);
			return test.GetPValue();
		}

		[Fact]
		public void MantelPValueByEnumerationPermutationAndNormalApproximation()
		{
			Random random = new Random(5);
			HalfMatrix a = Half(7, random, null, 0), b = Half(7, random, null, 0);
			double greater = MantelPValue(a, b, "Greater", 8, 50);
			// All 5040 orders are enumerated; only the identity gives the observed statistic.
			Assert.Equal(1 + 1.0 / 5040, greater + MantelPValue(a, b, "Less", 8, 50), 9);
			// "<Auto>" keeps the upper tail; random permutations approach the enumerated value.
			Assert.Equal(greater, MantelPValue(a, b, "<Auto>", 2, 50), 2);

			// Above the asymptotic cutoff the normal approximation gives the permutation value.
			a = Half(40, random, null, 0);
			b = Half(40, random, a, 0.03);
			Assert.Equal(MantelPValue(a, b, "TwoSided", 2, 50), MantelPValue(a, b, "TwoSided", 2, 30), 2);
		}
		#endregion
	}
}

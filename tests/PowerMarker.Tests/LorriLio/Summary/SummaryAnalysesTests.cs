using System;
using System.IO;
using LorriLio;
using LorriLio.Analysis.Shared;
using LorriLio.Analysis.Summary;
using LorriLio.Util.Data;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Projects;
using Xunit;

namespace PowerMarker.Tests.LorriLio.Summary
{
	/// <summary>
	/// The analyses of Analysis > Summary, each run as its dialog runs it on a small dataset, and
	/// the exact-test rules they rest on.
	/// </summary>
	public class SummaryAnalysesTests : TestData
	{
		// M1: 8 copies of allele 1 and 4 of allele 2, genotype 1/1 three times; M3: 2 of each genotype.
		const string Diploid = "Pop ID M1 M2 M3\nA i1 1/1 1/1 1/1\nA i2 1/1 1/1 1/2\nA i3 1/2 1/2 2/2\n" +
			"B i4 2/2 2/2 1/1\nB i5 1/2 1/2 1/2\nB i6 1/1 ?/? 2/2\n";

		PGData Load(string text, bool phaseKnown)
		{
			return PGData.Load(Write("data.txt", text), false, true, false, false, phaseKnown, "/");
		}

		/// <summary>
		/// Runs the analysis through Job.New and DefaultProjectContext with the options built from
		/// its GetOptionList, settings given as name/value pairs, and reads back a result table.
		/// </summary>
		TableData Run(IAnalysis analysis, OptionItem[] list, PGData pgd, string result, params object[] settings)
		{
			Project project = new Project(Path.Combine(dir, "test.prj"));
			project.Items.Add(pgd);
			Options options = new Options();
			options.AddRange(list);
			options[analysis.Type + ".RGSeed"].Value = 7;
			for (int i = 0; i < settings.Length; i += 2)
				options[analysis.Type + "." + settings[i]].Value = settings[i + 1];
			string log = Path.Combine(dir, "job.log");
			FileLogger logger = new FileLogger(log);
			Job.New(analysis, new DefaultProjectContext(project, options, analysis.Type, new string[] { pgd.Name })).Start(logger);
			logger.Close();
			Assert.True(project.Items.Contains(pgd.Name + result, false), File.ReadAllText(log));
			return (TableData)project[pgd.Name + result];
		}

		[Fact]
		public void SummaryGivesGeneDiversity()
		{
			TableData td = Run(new SummaryAnalysis(), SummaryAnalysis.GetOptionList(), Load(Diploid, false), ".Summary");
			// 1 - (8/12)^2 - (4/12)^2
			Assert.Equal(4.0 / 9, td.GetDoubleArray("GeneDiversity")[0], 4);
			// f = (1/9 + (1/3)/12) / (4/9 - (1/3)/12) = 1/3, and (4/9) / (1 - (1 + f)/12) = 1/2
			td = Run(new SummaryAnalysis(), SummaryAnalysis.GetOptionList(), Load(Diploid, false), ".Summary",
				"GeneDiversityMethod", "Unbiased");
			Assert.Equal(0.5, td.GetDoubleArray("GeneDiversity")[0], 4);
		}

		[Fact]
		public void AlleleFrequencyCountsAlleles()
		{
			TableData td = Run(new AlleleFrequencyAnalysis(), AlleleFrequencyAnalysis.GetOptionList(), Load(Diploid, false), ".AlleleFrequency");
			int row = Array.IndexOf(td.GetStringArray("Allele"), "1");
			Assert.Equal("M1", td.GetRowName(row));
			Assert.Equal(8.0, td.GetDoubleArray("Count")[row]);
			Assert.Equal(2.0 / 3, td.GetDoubleArray("Freq")[row], 4);
		}

		[Fact]
		public void GenotypeFrequencyCountsGenotypes()
		{
			TableData td = Run(new GenotypeFrequencyAnalysis(), GenotypeFrequencyAnalysis.GetOptionList(), Load(Diploid, false), ".GenotypeFrequency");
			Assert.Equal("M1", td.GetRowName(0));
			Assert.Equal(new[] { "1", "1" }, new[] { td.GetStringArray("Allele1")[0], td.GetStringArray("Allele2")[0] });
			Assert.Equal(3.0, td.GetDoubleArray("Count")[0]);
			// Var(p1) = (2/3 + 1/2 - 8/9) / 12; with two alleles Cov(p1, p2) = -Var(p1).
			Assert.Equal(5.0 / 216, td.GetDoubleArray("Covariance")[0], 6);
			Assert.Equal(-5.0 / 216, td.GetDoubleArray("Covariance")[1], 6);
		}

		[Fact]
		public void HWEGivesExactPValue()
		{
			// M2 has a half-typed genotype, 3/?, whose allele is seen nowhere else.
			TableData td = Run(new HWEAnalysis(), HWEAnalysis.GetOptionList(), Load(Diploid.Replace("?/?", "3/?"), false),
				".Subassays.HWE.Test", "ExactTestMethod", "Enumeration", "ChiSquareTest", true);
			Assert.Equal(1, td.GetDoubleArray("ChiSquare d.f.")[1]);
			// M3 (2 AA, 2 AB, 2 BB): the tables with 0, 2 and 6 heterozygotes have probability
			// 5/231, 90/231 and 16/231 (4 heterozygotes: 120/231).
			Assert.Equal("M3", td.GetRowName(2));
			Assert.Equal(37.0 / 77, td.GetDoubleArray("Exact p-value")[2], 4);
		}

		[Fact]
		public void PairwiseLDGivesDPrimeRSquareAndExactPValue()
		{
			// Haplotypes AB x5, ab x3, Ab, aB with no double heterozygote: pAB = 0.5, pA = pB = 0.6.
			string text = "Pop ID M1 M2\nA i1 1/1 1/1\nA i2 1/1 1/1\nA i3 1/1 1/2\nA i4 2/2 2/2\nA i5 2/2 1/2\n";
			TableData td = Run(new PairwiseLDAnalysis(), PairwiseLDAnalysis.GetOptionList(), Load(text, false), ".Subassays.LocusPairStats",
				"MultiAllelicRSquare", true, "ExactTest", true, "ExactTestMethod", "Enumeration");
			// D = 0.5 - 0.36 = 0.14, D' = D / 0.24, r^2 = D^2 / 0.24^2
			Assert.Equal(0.14 / 0.24, td.GetDoubleArray("Multi-Allelic D'")[0], 4);
			Assert.Equal(0.14 * 0.14 / 0.0576, td.GetDoubleArray("Multi-Allelic RSquare")[0], 4);
			// genotype table [[2,1,0],[0,1,1]]: the tables as likely or less have P 0.2, 0.1, 0.2, 0.1
			Assert.Equal(0.6, td.GetDoubleArray("Exact p-value")[0], 4);
			// d = D / (pB (1 - pB))
			td = Run(new PairwiseLDAnalysis(), PairwiseLDAnalysis.GetOptionList(), Load(text, false), ".Subassays.AllelePairStats",
				"AllelePairStatistic", true, "PD", true);
			Assert.Equal(0.14 / 0.24, td.GetDoubleArray("Proportional difference")[0], 4);
		}

		[Fact]
		public void BiallelicCorrelationEstimatesThePhaseUnlessItIsKnown()
		{
			// Genotypes AB/AB, AB/Ab, aB/ab, ab/ab and one double heterozygote: pA = pB = 1/2.
			string text = "Pop ID M1 M2\nA i1 1/1 1/1\nA i2 1/1 1/2\nA i3 2/2 1/2\nA i4 2/2 2/2\nA i5 1/2 1/2\n";
			// Phase unknown under HWE: the likelihood of the genotypes is highest at pAB = 0.393117.
			Loci loci = Load(text, false).Loci;
			Assert.Equal((0.393117 - 0.25) / 0.25, BiallelicLD.GetCorrelation(loci[0], loci[1], false, true), 4);
			// Phase known: the haplotypes as stored, AB x4, Ab, aB, ab x4, give pAB = 0.4.
			loci = Load(text, true).Loci;
			Assert.Equal((0.4 - 0.25) / 0.25, BiallelicLD.GetCorrelation(loci[0], loci[1], true, true), 4);
		}

		[Fact]
		public void MultiLocusLDPermutesAlleles()
		{
			// 1/1 1/1 and 2/2 2/2: a random pairing of each locus's alleles keeps both loci
			// homozygous with probability 1/3 each; every other outcome is more probable.
			string text = "Pop ID M1 M2\nA i1 1/1 1/1\nA i2 2/2 2/2\n";
			TableData td = Run(new MultiLocusLDAnalysis(), MultiLocusLDAnalysis.GetOptionList(), Load(text, false), ".MultiLocusLDTest",
				"PreserveGenotype", false, "PermutationNo", 20000);
			Assert.InRange(td.GetDoubleArray("PValue Exact")[0], 0.1, 0.12);
		}

		[Fact]
		public void UnrelatedHEFindsHaplotypeFrequency()
		{
			// AB/AB twice, ab/ab and AB/ab: the likelihood is highest with pAB = 5/8, pab = 3/8.
			string text = "Pop ID M1 M2\nA i1 1/1 1/1\nA i2 1/1 1/1\nA i3 2/2 2/2\nA i4 1/2 1/2\n";
			TableData td = Run(new UnrelatedHEAnalysis(), UnrelatedHEAnalysis.GetOptionList(), Load(text, false), ".Subassays.HaplotypeFrequency",
				"ConvergenceBound", 1e-9);
			Assert.Equal("1-1", td.GetRowName(0));
			Assert.Equal(0.625, td.GetDoubleArray("Frequency")[0], 3);
			// Known phases are counted: 1-2, 2-1 and 1-1 twice each (by phase unknown, 1-1 and 2-2
			// would fit better); so are the haplotypes of haplotypic data.
			td = Run(new UnrelatedHEAnalysis(), UnrelatedHEAnalysis.GetOptionList(), Load("Pop ID M1 M2\nA i1 1/2 2/1\nA i2 1/2 2/1\nA i3 1/1 1/1\n", true),
				".Subassays.HaplotypeFrequency");
			Assert.Equal(new[] { 1.0 / 3, 1.0 / 3, 1.0 / 3 }, td.GetDoubleArray("Frequency"));
			PGData haplotypes = PGData.Load(Write("hap.txt", "Pop ID M1 M2\nA i1 1 2\nA i2 2 1\nA i3 1 2\n"), true, true, false, false, true, "/");
			td = Run(new UnrelatedHEAnalysis(), UnrelatedHEAnalysis.GetOptionList(), haplotypes, ".Subassays.HaplotypeFrequency");
			Assert.Equal(2.0 / 3, td.GetDoubleArray("Frequency")[0], 4);
			// Past BisectionLocusNo loci each half is estimated first, and a half below BisectionTrim
			// (2-2-2, at 1/4) is no part of any haplotype.
			string one = " 1/1 1/1 1/1 1/1 1/1 1/1\n";
			td = Run(new UnrelatedHEAnalysis(), UnrelatedHEAnalysis.GetOptionList(), Load("Pop ID M1 M2 M3 M4 M5 M6\nA i1" + one +
				"A i2" + one + "A i3" + one + "A i4" + one.Replace('1', '2'), false), ".Subassays.HaplotypeFrequency", "BisectionLocusNo", 5, "BisectionTrim", 0.3);
			Assert.Equal(1, td.Rows);
		}

		[Fact]
		public void UnrelatedHEEstimatedAgainListsTheNewFrequencies()
		{
			// Stopped after one round, 1-1 keeps its start at linkage equilibrium, 25/64; run on, 5/8.
			UnrelatedHE he = new UnrelatedHE(Load("Pop ID M1 M2\nA i1 1/1 1/1\nA i2 1/1 1/1\nA i3 2/2 2/2\nA i4 1/2 1/2\n", false).Loci);
			he.MaxIterationNo = 0;
			he.Estimate(Logger.Empty);
			Assert.Equal(25.0 / 64, he.GetFrequencyTable().GetDoubleArray("Frequency")[0], 3);
			he.MaxIterationNo = 200;
			he.ConvergenceBound = 1e-9;
			he.Estimate(Logger.Empty);
			Assert.Equal(0.625, he.GetFrequencyTable().GetDoubleArray("Frequency")[0], 3);
		}

		[Fact]
		public void TrioHEFindsParentHaplotypeFrequency()
		{
			// Father, mother, child. The second father's phase (AB/ab) follows from his AB/AB child.
			string text = "Pop ID M1 M2\nA f1 1/1 1/1\nA m1 2/2 2/2\nA c1 1/2 1/2\nB f2 1/2 1/2\nB m2 1/1 1/1\nB c2 1/1 1/1\n";
			TableData td = Run(new TrioHEAnalysis(), TrioHEAnalysis.GetOptionList(), Load(text, false), ".HaplotypeFrequency");
			Assert.Equal("1-1", td.GetRowName(0));
			Assert.Equal(0.625, td.GetDoubleArray("Frequency")[0], 3);
			// Estimated again, now from the children alone (1-1 three times in four).
			TrioHE he = TrioHE.GetInstance(Load(text, false), true, false, 2, null, null, null, null);
			he.Estimate(Logger.Empty);
			Assert.Equal(0.625, he.GetFrequencyTable().GetDoubleArray("Frequency")[0], 3);
			he.EstimateParent = false;
			he.Estimate(Logger.Empty);
			Assert.Equal(0.75, he.GetFrequencyTable().GetDoubleArray("Frequency")[0], 3);
		}

		[Fact]
		public void TrioHEBootstrapsFamiliesByName()
		{
			// Linkage lines (family, id, father, mother, sex, affection, alleles): family f1 lists
			// its child first. Families of the first kind give 1-1 a frequency of 1/2, of the
			// second 3/4; a resample of two families gives 1/2, 5/8 or 3/4.
			PGDataImporter importer = new PGDataImporter();
			importer.Format = "Linkage6";
			importer.TwoColumnsPerLocus = true;
			importer.MissingAllele = "0";
			PGData pgd = importer.Import(Write("trio.txt", "f1 3 1 2 1 1 1 2 1 2\nf1 1 0 0 1 1 1 1 1 1\nf1 2 0 0 2 1 2 2 2 2\n" +
				"f2 4 0 0 1 1 1 2 1 2\nf2 5 0 0 2 1 1 1 1 1\nf2 6 4 5 1 1 1 1 1 1\n"), "");
			TableData td = Run(new TrioHEAnalysis(), TrioHEAnalysis.GetOptionList(), pgd, ".HaplotypeFrequency.Bootstrap",
				"ByName", true, "Bootstrap", true, "BootstrapNo", 200);
			Assert.Equal("1-1", td.GetStringArray("Haplotype")[0]);
			Assert.Equal(new[] { 0.5, 0.75 }, new[] { td.GetDoubleArray("2.5% l.b.")[0], td.GetDoubleArray("97.5% u.b.")[0] });
		}

		[Fact]
		public void ExactTestRules()
		{
			ExactTestParameter etp = new ExactTestParameter();
			ZALTERO.Statistics.NStat.Init(3);
			// Fisher's exact test of [[3,1],[1,3]]: 34/70
			foreach (string method in ExactTestParameter.MethodList)
			{
				ContingencyTable ct = new ContingencyTable(new int[,] { { 3, 1 }, { 1, 3 } });
				ct.SetParameter(etp);
				Assert.InRange(ct.GetPValue(method) - 34.0 / 70, method == "Enumeration" ? -1e-9 : -0.05, method == "Enumeration" ? 1e-9 : 0.05);
			}
			Assert.Equal(1.0, new ContingencyTable(new int[,] { { 2, 5, 1 } }).GetPValue("MCMC"));
			Assert.Equal(1.0, new TriangleContingencyTable(new int[][] { new int[] { 4 } }).GetPValue("Permutation"));
			Assert.Throws<PGException>(() => new ContingencyTable(new int[,] { { 3, 1 }, { 1, 3 } }).GetPValue("Chi"));
		}
	}
}

using System;
using System.IO;
using LorriLio;
using LorriLio.Analysis.Shared;
using LorriLio.Analysis.Summary;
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
	public class SummaryAnalysesTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "pm-summary-" + Guid.NewGuid().ToString("N"));

		// M1: 8 copies of allele 1 and 4 of allele 2, genotype 1/1 three times; M3: 2 of each genotype.
		const string Diploid = "Pop ID M1 M2 M3\nA i1 1/1 1/1 1/1\nA i2 1/1 1/1 1/2\nA i3 1/2 1/2 2/2\n" +
			"B i4 2/2 2/2 1/1\nB i5 1/2 1/2 1/2\nB i6 1/1 ?/? 2/2\n";

		public void Dispose()
		{
			if (Directory.Exists(dir))
				Directory.Delete(dir, true);
		}

		PGData Load(string text, bool phaseKnown)
		{
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "data.txt");
			File.WriteAllText(file, text);
			return PGData.Load(file, false, true, false, false, phaseKnown, "/");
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
		}

		[Fact]
		public void HWEGivesExactPValue()
		{
			TableData td = Run(new HWEAnalysis(), HWEAnalysis.GetOptionList(), Load(Diploid, false), ".Subassays.HWE.Test",
				"ExactTestMethod", "Enumeration");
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
			TableData td = Run(new UnrelatedHEAnalysis(), UnrelatedHEAnalysis.GetOptionList(), Load(text, true), ".Subassays.HaplotypeFrequency",
				"ConvergenceBound", 1e-9);
			Assert.Equal("1-1", td.GetRowName(0));
			Assert.Equal(0.625, td.GetDoubleArray("Frequency")[0], 3);
		}

		[Fact]
		public void TrioHEFindsParentHaplotypeFrequency()
		{
			// Father, mother, child. The second father's phase (AB/ab) follows from his AB/AB child.
			string text = "Pop ID M1 M2\nA f1 1/1 1/1\nA m1 2/2 2/2\nA c1 1/2 1/2\nB f2 1/2 1/2\nB m2 1/1 1/1\nB c2 1/1 1/1\n";
			TableData td = Run(new TrioHEAnalysis(), TrioHEAnalysis.GetOptionList(), Load(text, false), ".HaplotypeFrequency");
			Assert.Equal("1-1", td.GetRowName(0));
			Assert.Equal(0.625, td.GetDoubleArray("Frequency")[0], 3);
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

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Statistics;
using LorriLio;
using LorriLio.Design.LineSelection;
using LorriLio.GUI;
using LorriLio.Util.SNPSimulation;
using LorriLio.Util.SNPTools;

namespace PowerMarker.Tests.LorriLio.Tools
{
	/// <summary>
	/// The tools: population simulation, SNP identification, line selection; then their rules.
	/// </summary>
	public class ToolsTests : TestData
	{
		#region jobs
		/// <summary>The job of PopulationSimulationDialog, the save folder set as its Browse link sets it.</summary>
		string[] Simulate(string savePath)
		{
			Directory.CreateDirectory(savePath);
			Options options = new Options();
			options.AddRange(PopulationSimulationAnalysis.GetOptionList());
			object[] values = { "JobName", "sim", "SavePath", savePath, "ReplicateNo", 2, "GameteNo", 10, "SiteNo", 20,
				"RecombinationRate", 0.0005, "RGSeed", 7, "FixSNPNo", true, "FixedSNPNo", 6, "SaveHaplotypes", true };
			for (int i = 0; i < values.Length; i += 2)
				options["PopulationSimulation." + values[i]].Value = values[i + 1];
			using (PopulationSimulationDialog dialog = new PopulationSimulationDialog(options))
				((Job)typeof(PopulationSimulationDialog).GetMethod("GetJob", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, null)).Start(new TextLogger());
			return Directory.GetFiles(savePath).OrderBy(f => f).ToArray();
		}

		[Fact]
		public void PopulationSimulation_WritesAskedSamplesAndSites_SameSeedSameFiles()
		{
			string[] files = Simulate(Path.Combine(dir, "a"));
			Assert.Equal(new[] { "sim_1genotypes.txt", "sim_1haplotypes.txt", "sim_1trees.txt", "sim_2genotypes.txt", "sim_2haplotypes.txt", "sim_2trees.txt" },
				files.Select(Path.GetFileName));
			string[] genotypes = File.ReadAllLines(files[0]);
			// Genotypes and haplotypes are saved without header or names: a row per sample, a column per SNP.
			Assert.Equal(5, genotypes.Length);
			Assert.All(genotypes, line => Assert.Equal(6, line.Split('\t').Length));
			Assert.Equal(10, File.ReadAllLines(files[1]).Length);
			Assert.Equal(20, File.ReadAllLines(files[2]).Length);
			string[] again = Simulate(Path.Combine(dir, "b"));
			Assert.Equal(files.Select(File.ReadAllText), again.Select(File.ReadAllText));
		}

		const string Aligned =
			">s1\nACAGTCCAGTAA\n>s2\nACAGTCCAGT-A\n>s3\nACGGACCAGTAA\n>s4\nACGGTCCAATAA\n>s5\nACAGACCAATAC\n>s6\nACAGTCTAGTAC\n";

		[Fact]
		public void SNPIdentification_ReportsTheSNPSites()
		{
			// Sites 3, 9 and 12 are SNPs, 7 a singleton, 11 an indel; 5 is excluded in the region, 12 as the last.
			string file = Write("genes.txt", Aligned);
			Project project = new Project(Path.Combine(dir, "tools.prj"));
			Options options = new Options();
			options.AddRange(SNPIdentificationAnalysis.GetOptionList());
			options["SNPIdentification.L"].Value = 1;
			IAnalysisContext context = DialogContext(typeof(SNPIdentificationDialog), "SNPIdentificationContext", project, options, new[] { file }, new[] { "5" });
			Job.New(new SNPIdentificationAnalysis(), context).Start(new TextLogger());
			Assert.True(project.Items.Contains("genes.SNPIdentification", false));
			TextData report = (TextData)project["genes.SNPIdentification"];
			Assert.Equal(new[] { "Site\tConsensus\tAlleles\tType", "3\tA\tA:4 G:2\tBase", "9\tG\tG:4 A:2\tBase" }, (string[])report);
		}

		const string Lines =
			"Pop ID M1 M2 M3\n" +
			"P l1 1/1 1/1 5/6\nP l2 1/1 1/1 5/5\nP l3 1/1 1/1 5/5\nP l4 2/2 2/2 5/7\n" +
			"P l5 2/2 2/2 5/5\nP l6 2/2 2/2 5/5\nP l7 3/3 3/3 5/5\nP l8 1/1 1/1 5/5\n";

		[Fact]
		public void LineSelection_ScriptGivesCoreSetsOfTheAskedSizeAndTables()
		{
			// The parser lowers the script, so the names are lower case (Solution matches them as they are).
			Project project = new Project(Path.Combine(dir, "maize.prj"));
			project.Items.Add(PGData.Load(Write("lines.txt", Lines), false, true, false, false, false, "/"));
			project.Save();
			Solution solution = new Solution();
			solution.Add(project);
			string options = "#option CacheSize 5;\n#option RGSeed 3;\n#option UpdateFreq 1000;\n#option N 20;\n#option MaxSch 3;\n";
			string script =
				"#beginjob best\n#define Data Maize.Lines;\n#define Task #1;\n#define Method #3;\n#define SampleSize 3;\n" +
				"#define Criterion #1;\n#define Report #1,#3;\n#subset grp1 (l4, l5);\n#constrain + keep1 (l8);\n" + options + "#endjob\n" +
				"#beginjob anneal\n#define Data Maize.Lines;\n#define Task #1;\n#define Method #1;\n#define SampleSize 2..3;\n" +
				"#define Criterion .5*#1+.5*#3;\n#define Report #1;\n" + options + "#option LearningSize 20;\n#endjob\n";
			TextLogger logger = new TextLogger();
			Job.New(new CoreSetBatchAnalysis(solution), DialogContext(typeof(CoreSetControl), "CoreSetContext", logger, solution, script)).Start(logger);
			try
			{
				// Exhaustive: the best 3 lines that keep l8 are l4, l7, l8 with 8 alleles, one of them in grp1.
				Assert.True(project.Items.Contains("best.CoreSet.Summary", false) && project.Items.Contains("anneal.CoreSet.Summary", false));
				TableData summary = (TableData)project["best.CoreSet.Summary"];
				Assert.Equal(5, summary.Rows);
				Assert.Equal(new object[] { 0.0, 3.0, 1.0, 1.0, 8.0, 1.0 }, new[] { 0, 1, 2, 3, 5, 7 }.Select(c => (object)Convert.ToDouble(summary[c][0])));
				TableData report = (TableData)project["best.CoreSet.Report"];
				Assert.Equal(new[] { "l4", "l7", "l8" }, Enumerable.Range(0, 3).Select(r => (string)report[1][r]));
				TableData list = (TableData)project["best.CoreSet.List"];
				Assert.Equal(5, list.Cols - 1);
				// Annealing on a weighted criterion: one entry at least for each size.
				TableData annealed = (TableData)project["anneal.CoreSet.Summary"];
				Assert.Equal(new[] { 2.0, 3.0 }, Enumerable.Range(0, annealed.Rows).Select(r => Convert.ToDouble(annealed[1][r])).Distinct());
			}
			finally { solution.Remove(project); }
		}
		#endregion

		#region rules
		[Fact]
		public void Coalescent_CountsItsEvents()
		{
			CABasicInfo bi = new CABasicInfo(12, 30, 1000, 0, new SNPSimRandom(5));
			CAResult plain = new CASimulation(bi, new CAHomogenousRecombination(bi), new CAConstantDemography(bi)).MakeCoalescence(Logger.Empty);
			Assert.Equal(new[] { 11, 0, 0 }, new[] { plain.CoalescenceNo, plain.RecombinationNo, plain.EffectiveRecombinationNo });
			Assert.All(plain.Roots, root => Assert.Equal(12, root.OffspringNo));
			Assert.Single(plain.Roots.Select(root => root.Index).Distinct());

			bi.RecombinationRate = 0.0002;
			CAHotspotRecombination hot = new CAHotspotRecombination(bi);
			hot.HotspotRecombinationRate = 0.01;
			hot.FixedHotspotNo = 1;
			CAResult result = new CASimulation(bi, hot, new CAConstantDemography(bi)).MakeCoalescence(Logger.Empty);
			Assert.True(result.RecombinationNo > 0);
			Assert.Equal(result.RecombinationNo, result.Recombinations.Sum());
			Assert.InRange(result.EffectiveRecombinationNo, 1, result.RecombinationNo);
			Assert.InRange(result.CoalescenceNo, 11, 11 + result.RecombinationNo);
			Assert.All(result.Roots, root => Assert.Equal(12, root.OffspringNo));
			Assert.True(result.Roots.Select(root => root.Index).Distinct().Count() > 1);
			// The hotspot's gap carries the most recombination, and the density sums to 1.
			Assert.Equal(1.0, result.RecombinationPDF.Sum(), 6);
			Assert.Equal(result.RecombinationPDF.Max(), result.RecombinationPDF[result.Hotspots[0]]);
		}

		[Fact]
		public void PeriodDemography_NoParentIsYoungerThanItsChild()
		{
			// A growing period, one of constant size, then a shrinking one (Nb, Ne, duration each).
			double[] periods = { 1000, 500, 100, 500, 500, 100, 500, 250, 500 };
			for (int seed = 1; seed <= 60; seed++)
			{
				CABasicInfo bi = new CABasicInfo(10, 5, 1000, 0, new CARandom(seed));
				CAResult result = new CASimulation(bi, new CAHomogenousRecombination(bi), new CAPeriodDemography(bi, periods)).MakeCoalescence(Logger.Empty);
				Assert.All(result.Nodes, gamete => Assert.All(Enumerable.Range(0, 5), j => Assert.True(gamete[j].Ancestral == null || gamete[j].Ancestral.Time >= gamete[j].Time)));
			}
		}

		/// <summary>A context of one genetic search for 4 of 20 lines, valued by a criterion of their indices.</summary>
		class GeneticContext : CSContext
		{
			class IndexCriterion : CSCriterion
			{
				public override string Name { get { return "Index"; } }
				public override double GetValue(int[] selected) { return selected.Sum(i => i * 7919 % 13); }
			}
			readonly Dictionary parameters = new Dictionary();
			protected override Dictionary Parameters { get { return parameters; } }
			public override void SetCoreSetSize(int size, out CSCriterion major, out CSCriterion[] reports, out ICSConstraint constraint)
			{
				major = new IndexCriterion();
				reports = new[] { major };
				constraint = new CSDefaultConstraint(Functions.New(20, 1.0), size);
			}
			public override int Method { get { return CSSearch.GENETIC_SEARCH; } }
			public override string JobName { get { return "genetic"; } }
			public override int[] CoreSetSizeList { get { return new[] { 4 }; } }
			public override string[] Labels { get { return Functions.ToStringArray(Functions.Index(20)); } }
			public override string[] ReportLabels { get { return new[] { "Index" }; } }
		}

		[Fact]
		public void GeneticSearch_CachesEachSetWithItsOwnValue()
		{
			NStat.Init(3);
			GeneticContext context = new GeneticContext();
			context.PopulationSize = 10; context.Generation = 5; context.MutationRate = 2; context.CacheSize = 30; context.T0 = 0.01;
			CSEntry[] entrys = new CSGeneticSearch().Search(Logger.Empty, context, 0, 4);
			Assert.All(entrys, e => Assert.Equal(e.ReportValues[0], e.MajorValue));
			// The founders are scored once each, then every child once per move.
			Assert.All(entrys, e => Assert.Equal(10 + 5 * 10 * 2, e.EvaluationNumber));
		}

		[Fact]
		public void BatchScript_AStatementWithoutItsSemicolonIsReported()
		{
			// Without the ";" after "false", the next statement would be read as part of its value.
			string script = "#beginjob j\n#define Data p.d;\n#define Task #1;\n#define Method #1;\n#define SampleSize 2;\n" +
				"#define Criterion #1;\n#define Report #1;\n#option Verbose false\n#option N 20;\n#endjob\n";
			CSBatchParseException ex = Assert.Throws<CSBatchParseException>(() => CSBatchParser.FromString(script));
			Assert.Equal(new[] { 8 }, ex.ErrorLines);
		}

		class SumCriterion : CSCriterion
		{
			public override string Name { get { return "Sum"; } }
			public override double GetValue(int[] selected) { return selected.Sum(); }
		}

		[Fact]
		public void IterativeSearch_KeepsTheConservedLinesAndTheAskedSize()
		{
			// Line 0 is worth least but conserved; the best other line of 5 is 4.
			int[] set = CSSearch.IterativeSearch(Logger.Empty, 5, 2, new[] { 0 }, new int[0], new SumCriterion(), 2, out double value, out int evNo);
			Assert.Equal(new[] { 0, 4 }, set);
			Assert.Equal(4.0, value);
		}

		[Fact]
		public void CoreSetCache_KeepsTheBestDistinctSets()
		{
			CSCache cache = new CSCache(2, 2);
			cache.Add(new[] { 1, 2 }, 1.0);
			cache.Add(new[] { 3, 4 }, 3.0);
			cache.Add(new[] { 2, 1 }, 1.0);
			cache.Add(new[] { 5, 6 }, 0.5);
			cache.Add(new[] { 6, 7 }, 2.0);
			CSEntry[] entrys = cache.GenerateEntrys(0, new CSCriterion[0], 5);
			Assert.Equal(3.0, cache.BestValue);
			Assert.Equal(new[] { "3,4", "6,7" }, entrys.Select(e => string.Join(",", e.CoreSet)));
			Assert.Equal(new[] { 1, 2 }, entrys.Select(e => e.CacheIndex));
			cache.Add(new[] { 4, 3 }, 3.0);
			Assert.Equal(2, cache.GenerateEntrys(0, new CSCriterion[0], 6)[0].Frequency);
		}

		[Fact]
		public void Alignment_CutoffsWindowAndIndels()
		{
			Alignment alignment = Alignment.ReadFile(Logger.Empty, Write("genes.txt", Aligned));
			Func<TextData, string[]> sites = td => ((string[])td).Skip(1).Select(l => l.Split('\t')[0]).ToArray();
			Assert.Equal(new[] { "3", "5", "9", "12" }, sites(alignment.Report(new int[0], true, 2, 1, 2.4, 0)));
			// A window of 2 drops the SNPs with another polymorphic site that close: 3 and 5, and 9 by the singleton at 7.
			Assert.Equal(new[] { "12" }, sites(alignment.Report(new int[0], true, 2, 1, 2.4, 2)));
			// With M = 1 the singleton is a SNP, and so is the indel at 11 when gaps count as an allele.
			Assert.Equal(new[] { "3", "5", "7", "9", "11", "12" }, sites(alignment.Report(new int[0], false, 1, 1, 2.4, 0)));
			// A consensus of 5 sequences leaves site 7 alone; M = 3, or P = 3, leaves no SNP.
			Assert.Equal(new[] { "7" }, sites(alignment.Report(new int[0], true, 1, 1, 5, 0)));
			Assert.Equal(0, alignment.Report(new int[0], true, 3, 1, 2.4, 0).Count);
			Assert.Equal(0, alignment.Report(new int[0], true, 1, 3, 2.4, 0).Count);
			Assert.Throws<PGException>(() => Alignment.ReadFile(Logger.Empty, Write("bad.txt", ">a\nACGT\n>b\nACG\n")));
		}
		#endregion
	}
}

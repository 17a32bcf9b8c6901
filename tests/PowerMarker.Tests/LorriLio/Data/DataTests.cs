using System;
using System.IO;
using System.Linq;
using Xunit;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Projects;
using LorriLio;
using LorriLio.GUI;
using LorriLio.Util.Data;

namespace PowerMarker.Tests.LorriLio.Data
{
	/// <summary>
	/// The import and export jobs and the dataset operations, on a small dataset: two populations,
	/// four individuals, three diploid markers, one genotype missing.
	/// </summary>
	public class DataTests : TestData
	{
		/// <summary>
		/// Population and ID come first, then one column per marker with alleles split by "/". "?"
		/// marks a missing allele.
		/// </summary>
		const string Dataset =
			"Pop ID M1 M2 M3\n" +
			"A i1 1/2 3/3 1/1\n" +
			"A i2 2/2 3/4 1/2\n" +
			"B i3 1/1 4/4 2/2\n" +
			"B i4 1/2 ?/? 1/2\n";

		/// <summary>
		/// "/" must match the file's allele separator. The model prints genotypes with ":" whatever
		/// the input used.
		/// </summary>
		PGData Load() { return PGData.Load(Write("pop.txt", Dataset), false, true, false, false, false, "/"); }

		static string Cell(PGData pgd, int assay, string marker)
		{
			// Loci is indexed [assay, marker]. The marker is looked up by name so that reordered
			// datasets can be checked the same way.
			return pgd.Loci[assay, Array.IndexOf(pgd.GetMarkers(), marker)].ToString();
		}

		/// <summary>The genotypes of the small dataset, assay by assay, as the model prints them.</summary>
		static void AssertSmallDataset(PGData pgd)
		{
			Assert.Equal(new[] { "i1", "i2", "i3", "i4" }, pgd.GetAssays());
			Assert.Equal(new[] { "M1", "M2", "M3" }, pgd.GetMarkers());
			Assert.Equal(new[] { "1:2", "2:2", "1:1", "1:2" }, Enumerable.Range(0, 4).Select(i => Cell(pgd, i, "M1")));
			Assert.Equal(new[] { "3:3", "3:4", "4:4", "?:?" }, Enumerable.Range(0, 4).Select(i => Cell(pgd, i, "M2")));
			// Assay 3, marker 1 is i4 at M2, the "?/?" genotype.
			Assert.True(pgd.Loci[3, 1].IsMissing);
		}

		#region jobs
		[Fact]
		public void ImportDatasetForm_LoadsGroupingAndGenotypes()
		{
			PGData pgd = Load();
			AssertSmallDataset(pgd);
			Assert.Equal(new[] { "A", "B" }, pgd.Grouping.GetLevel2List());
			// Population B is i3 and i4, stored at indices 2 and 3.
			Assert.Equal(new[] { 2, 3 }, pgd.Grouping.GetIndices(OtuLevelType.Level2, "B"));
			// At M1, allele 1 occurs 1+0+2+1 = 4 times and allele 2 occurs 1+2+0+1 = 4 times.
			Assert.Equal(new[] { 4.0, 4.0 }, pgd.Loci[0].Count(out int copies, out int found));
			// At M2, restricted to i1, i2 and i4, allele 3 occurs 2+1 times and allele 4 once. The
			// missing i4 adds nothing, so copies is 4.
			Assert.Equal(new[] { 3.0, 1.0 }, pgd.Loci[1].Count(new[] { 0, 1, 3 }, out copies, out found));
			Assert.Equal(new[] { 4, 2 }, new[] { copies, found });
		}

		[Fact]
		public void WizardImporter_ControlStringSetsLevelsTraitsAndMarkers()
		{
			string file = Write("wiz.txt", "ID Pop Height M1 M2\ni1 A 1.2 1/2 3/3\ni2 A 0.8 2/2 3/4\ni3 B 1.5 1/1 4/4\ni4 B x 1/2 ?/?\n");
			PGDataImporter importer = new PGDataImporter();
			// The "x" in i4's Height must read as NaN rather than fail the numeric column.
			importer.MissingNumeric = "x";
			// With this control string, Pop becomes both the level-2 grouping and trait 0, and
			// Height becomes trait 1.
			PGData pgd = importer.Import(file, "12n");
			Assert.Equal("wiz", pgd.Name);
			Assert.Equal(new[] { "A", "B" }, pgd.Grouping.GetLevel2List());
			Assert.Equal(new[] { "Pop", "Height" }, new[] { pgd.Traits.GetTraitName(0), pgd.Traits.GetTraitName(1) });
			Assert.True(double.IsNaN(pgd.Traits.GetTraitDoubleArray(1)[3]));
			Assert.Equal("1:2", Cell(pgd, 0, "M1"));
			Assert.True(pgd.Loci[3, 1].IsMissing);
		}

		[Fact]
		public void WizardImporter_LinkageFormatAddsItsHeader()
		{
			// Each line holds family, id, father, mother, gender and affection, then two columns
			// per marker. The third line's second marker is "0 0".
			string file = Write("ped.txt", "f1 1 0 0 1 2 1 2 3 3\nf1 2 0 0 2 1 2 2 3 4\nf2 3 0 0 1 1 1 1 0 0\n");
			PGDataImporter importer = new PGDataImporter();
			importer.Format = "Linkage6";
			importer.TwoColumnsPerLocus = true;
			importer.MissingAllele = "0";
			// No control string is passed; the Linkage6 format supplies the header and names the
			// markers "1", "2", and so on.
			PGData pgd = importer.Import(file, "");
			Assert.Equal(new[] { "f1", "f2" }, pgd.Grouping.GetLevel2List());
			Assert.Equal(new[] { "pid", "fid", "mid", "gender", "Affection" }, Enumerable.Range(0, 5).Select(pgd.Traits.GetTraitName));
			Assert.Equal(new[] { "1:2", "2:2", "1:1" }, Enumerable.Range(0, 3).Select(i => Cell(pgd, i, "1")));
			Assert.True(pgd.Loci[2, 1].IsMissing);
		}

		[Fact]
		public void DatasetWizard_TwoColumnMarkersGetTheirMissingCode()
		{
			// Simple case-control format: an affection column, then two columns a marker; 0 is missing.
			string file = Write("cc.txt", "1\t1\t2\t3\t3\n2\t0\t0\t3\t4\n2\t2\t2\t0\t0\n");
			// ShowDialog blocks, so the callback drives the wizard. It picks the format, browses
			// to the file, clicks Next three times, then Finish. A change in the wizard's page
			// count breaks this.
			using (DatasetWizard wizard = new DatasetWizard())
			using (new global::PowerMarker.Tests.Gui.Answers(f =>
			{
				((System.Windows.Forms.RadioButton)f.Controls.Find("RB_SimpleCCFormat", true)[0]).Checked = true;
				global::PowerMarker.Tests.Gui.Answers.Click(f, "B_TextFileBrowse");
				for (int page = 0; page < 3; page++)
					global::PowerMarker.Tests.Gui.Answers.Click(f, "B_Next");
				global::PowerMarker.Tests.Gui.Answers.Click(f, "B_Finish");
				return true;
			}, file))
			{
				Assert.Equal(System.Windows.Forms.DialogResult.OK, wizard.ShowDialog());
				PGData pgd = wizard.Data;
				// The "0 0" in the second row becomes "?:?" because 0 is the missing code here.
				Assert.Equal(new[] { "1:2", "?:?", "2:2" }, Enumerable.Range(0, 3).Select(i => pgd.Loci[i, 0].ToString()));
				Assert.True(pgd.Loci[1, 0].IsMissing);
				Assert.True(pgd.Loci[2, 1].IsMissing);
				// M1 over the two complete rows gives allele 1 once and allele 2 three times, from
				// 4 counted copies.
				Assert.Equal(new[] { 1.0, 3.0 }, pgd.Loci[0].Count(out int copies, out int found));
				Assert.Equal(new[] { 4, 2 }, new[] { copies, found });
			}
		}

		[Fact]
		public void ConvertRaw_WritesTableThatLoads()
		{
			// Each line is assay, marker, allele, allele. i3 has no M2 line, so the converted
			// table must show it as missing.
			string raw = Write("raw.txt", "i1 M1 1 2\ni1 M2 3 3\ni2 M1 2 2\ni2 M2 3 4\ni3 M1 1 1\n");
			Table table = PGData.ConvertRaw(raw, out string tableFile);
			// The table is written next to the input as <name>.Table.txt.
			Assert.Equal(Path.Combine(dir, "raw.Table.txt"), tableFile);
			PGData pgd = PGData.Load(tableFile, false, false, false, false, false, ":");
			Assert.Equal(new[] { "1:2", "2:2", "1:1" }, Enumerable.Range(0, 3).Select(i => Cell(pgd, i, "M1")));
			Assert.True(pgd.Loci[2, 1].IsMissing);
		}

		[Fact]
		public void Export_EachFormat()
		{
			PGDataExporter exporter = new PGDataExporter(Load());
			AssertSmallDataset(PGData.Load(exporter.Export(dir, "Table"), false, true, false, false, false, ":"));
			AssertSmallDataset(PGData.Load(exporter.Export(dir, "CoreSet"), false, false, false, false, false, ":"));
			// The Raw export is converted back into a table before loading, so this also checks
			// that ConvertRaw reads what the exporter writes.
			AssertSmallDataset(PGData.Load("raw", PGData.ConvertRaw(exporter.Export(dir, "Raw"), out string _), false, false, false, false, false, ":"));
			string[] pritchard = File.ReadAllLines(exporter.Export(dir, "Pritchard"));
			// There are two lines per individual, so index 6 is the first line of i4.
			Assert.Equal(8, pritchard.Length);
			Assert.Equal(new[] { "i4", "0", "-1", "0" }, pritchard[6].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
			string nexus = File.ReadAllText(exporter.Export(dir, "Nexus"));
			Assert.Contains("nloci=3 npops=2;", nexus);
			Assert.Contains("separator=: missing=?;", nexus);
			// This row is i3's genotypes.
			Assert.Contains("1:1 4:4 2:2", nexus);
			string arlequin = File.ReadAllText(exporter.Export(dir, "Arlequin"));
			// Each population becomes one sample.
			Assert.Contains("NbSamples = 2", arlequin);
			Assert.Contains("SampleName = \"B\"", arlequin);
		}
		#endregion

		#region batch jobs, run as their dialogs run them
		/// <summary>The options as PGOptions gathers them for these jobs.</summary>
		static Options NewOptions()
		{
			Options options = new Options();
			// The three jobs read their keys from one shared Options object, as they do in the
			// program.
			options.AddRange(BatchAttachMarkerAnalysis.GetOptionList());
			options.AddRange(BatchDetachMarkerAnalysis.GetOptionList());
			options.AddRange(BatchImport.GetOptionList());
			return options;
		}

		Project NewProject() { return new Project(Path.Combine(dir, "test.prj")); }

		[Fact]
		public void BatchImport_DatasetWithColumnDelimAndMissingNumeric()
		{
			string file = Write("batch.txt", "ID;Pop;Height;M1;M2\ni1;A;1.2;1/2;3/3\ni2;A;0.8;2/2;3/4\ni3;B;1.5;1/1;4/4\ni4;B;NA;1/2;?/?\n");
			Project project = NewProject();
			Options options = NewOptions();
			options["BatchImport.Format"].Value = "Customized";
			options["BatchImport.MissingNumeric"].Value = "NA";
			// The ';' delimiter and the "NA" missing code must both come through the customized
			// format.
			Job.New(new BatchImport("Dataset"), DialogContext(typeof(BatchImportDialog), "BatchImportContext", project, options, new[] { file }, new[] { "12N" }, new[] { "" })).Start(new TextLogger());
			// The item is named after the file without its extension.
			PGData pgd = (PGData)project["batch"];
			Assert.Equal(new[] { "1:2", "2:2", "1:1", "1:2" }, Enumerable.Range(0, 4).Select(i => Cell(pgd, i, "M1")));
			Assert.True(double.IsNaN(pgd.Traits.GetTraitDoubleArray(1)[3]));
		}

		[Fact]
		public void BatchExport_WritesTheChosenFormatsAndTables()
		{
			Project project = NewProject();
			PGData pgd = Load();
			project.Items.Add(pgd);
			// The detached trait table is named "pop.Traits", which is how the job's item list
			// refers to it.
			project.Items.Add(pgd.DetachTraitData(false));
			Options options = NewOptions();
			Dictionary dic = options.GetDictionary("BatchExport");
			foreach (string key in new[] { "ExportRaw", "ExportTable", "ExportPritchard", "ExportNexus", "ExportArlequin", "ExportHeader", "ExportKey" })
				dic.Add(key, key == "ExportNexus" || key == "ExportTable" || key == "ExportHeader");
			string outDir = Path.Combine(dir, "out");
			Directory.CreateDirectory(outDir);
			dic.Add("SavePath", outDir);
			Job.New(new BatchExport(), DialogContext(typeof(BatchExportDialog), "BatchExportContext", project, options, new[] { "pop", "pop.Traits" }, dic)).Start(new TextLogger());
			// GetFiles has no fixed order, hence the sort. The expected files are one per chosen
			// format for pop, plus the trait table under its own name.
			Assert.Equal(new[] { "pop.Nexus.txt", "pop.Table.txt", "pop.Traits.txt" }, Directory.GetFiles(outDir).Select(Path.GetFileName).OrderBy(f => f));
			AssertSmallDataset(PGData.Load(Path.Combine(outDir, "pop.Table.txt"), false, true, false, false, false, ":"));
		}

		[Fact]
		public void BatchAttachThenDetachMarkerData()
		{
			Project project = NewProject();
			project.Items.Add(Load());
			TableData info = TableData.Load(Write("pop_info.txt", "Marker\tChr\nM1\t1\nM2\t2\nM3\t2\n"), true, true, "\t", "N");
			info.Name = "pop_info";
			project.Items.Add(info);
			Options options = NewOptions();
			// "_info" is the suffix that, added to "pop", names the marker table attached here.
			Job.New(new BatchAttachMarkerAnalysis(), DialogContext(typeof(BatchAttachMarkerDialog), "BatchAttachMarkerContext", project, options, new[] { "pop" }, "", "_info")).Start(new TextLogger());
			Mapping mapping = ((PGData)project["pop"]).Mapping;
			Assert.Equal(2.0, Convert.ToDouble(mapping["M3", "Chr"]));

			// With KeepCopy off, the marker data leaves the dataset and goes to "pop_out".
			options["DetachMarker.Suffix"].Value = "_out";
			options["DetachMarker.KeepCopy"].Value = false;
			Job.New(new BatchDetachMarkerAnalysis(), DialogContext(typeof(BatchDetachMarkerDialog), "BatchDetachMarkerContext", project, options, new[] { "pop" })).Start(new TextLogger());
			Assert.Equal(0, ((PGData)project["pop"]).Mapping.InfoNo);
			TableData detached = (TableData)project["pop_out"];
			// The Chr values come out in marker order M1, M2, M3.
			Assert.Equal(new[] { 1.0, 2.0, 2.0 }, Enumerable.Range(0, 3).Select(i => Convert.ToDouble(detached[i, 0])));
		}
		#endregion

		#region rules of the dataset operations
		[Fact]
		public void PartitionKeepsGivenOrder_SubsetKeepsStoredOrder_AllelesCompressed()
		{
			PGData pgd = Load();
			// Assays keep the order given, so i4 comes before i3. Alleles are recounted per part:
			// at M2 only "4" remains, since i4 is missing.
			PGData[] byAssays = pgd.PartitionByAssays(new[] { new[] { 3, 2 }, new[] { 0 } }, new[] { "B", "i1" });
			Assert.Equal(new[] { "i4", "i3" }, byAssays[0].GetAssays());
			Assert.Equal(new[] { "B" }, byAssays[0].Grouping.GetLevel2List());
			Assert.Equal(new[] { "4" }, byAssays[0].Loci[1].Info.Labels);
			Assert.Equal("i1", byAssays[1].Name);

			// The mapping must reorder together with the markers.
			PGData[] byMarkers = pgd.PartitionByMarkers(new[] { new[] { 2, 0 }, new[] { 1 } }, new[] { "a", "b" });
			Assert.Equal(new[] { "M3", "M1" }, byMarkers[0].GetMarkers());
			Assert.Equal(new[] { "M3", "M1" }, byMarkers[0].Mapping.GetMarkerList());
			// i4 at M3 is 1/2.
			Assert.Equal("1:2", Cell(byMarkers[0], 3, "M3"));
			// Sorting moves the genotypes as well as the names: i1 still reads 1:1 at M3.
			byMarkers[0].SortByMarkerName();
			Assert.Equal(new[] { "M1", "M3" }, byMarkers[0].GetMarkers());
			Assert.Equal(new[] { "M1", "M3" }, byMarkers[0].Mapping.GetMarkerList());
			Assert.Equal("1:1", Cell(byMarkers[0], 0, "M3"));

			// Unlike partitioning, the name indexer returns assays and markers in stored order,
			// whatever order was asked for.
			PGData sub = pgd[new[] { "i4", "i1" }, new[] { "M2", "M1" }];
			Assert.Equal(new[] { "i1", "i4" }, sub.GetAssays());
			Assert.Equal(new[] { "M1", "M2" }, sub.GetMarkers());
			Assert.Equal(new[] { "3:3", "?:?" }, new[] { Cell(sub, 0, "M2"), Cell(sub, 1, "M2") });
		}

		[Fact]
		public void AttachAndDetach_GroupingAndTraits()
		{
			PGData pgd = Load();
			// Only A is listed, so B's assays get "default", giving two level-3 groups.
			TableData groups = TableData.Load(Write("groups.txt", "Pop\tRegion\nA\tNorth\n"), true, true, "\t", "C");
			pgd.AttachGroupData(groups);
			Assert.Equal(new[] { "North", "North", "default", "default" }, Enumerable.Range(0, 4).Select(i => pgd.Grouping.GetOtuNameForAssay(OtuLevelType.Level3, i)));
			Assert.Equal(2, pgd.Grouping.Level3No);
			TableData detachedGroups = pgd.DetachGroupData(false);
			Assert.Equal(new[] { "Level-2", "Level-3" }, new[] { detachedGroups.RowHeader, detachedGroups[0].Name });

			// Only i2 and i4 have rows. The rest read NaN in the numeric column and "?" in the
			// string column.
			TableData traits = TableData.Load(Write("traits.txt", "ID\tHeight\tColour\ni2\t0.8\tred\ni4\t1.5\tblue\n"), true, true, "\t", "NC");
			pgd.AttachTraitData(traits, true);
			Assert.True(pgd.Traits.IsNumeric(0));
			Assert.Equal(new[] { double.NaN, 0.8, double.NaN, 1.5 }, pgd.Traits.GetTraitDoubleArray(0));
			Assert.Equal(new[] { "?", "red", "?", "blue" }, pgd.Traits.GetTraitStringArray(1));
			// Detaching empties the traits and names the table after the dataset plus ".Traits".
			TableData detached = pgd.DetachTraitData(true);
			Assert.Equal(0, pgd.Traits.TraitNo);
			Assert.Equal("pop.Traits", detached.Name);
			pgd.AttachTraitData(detached, false);
			Assert.Equal(new[] { "?", "red", "?", "blue" }, pgd.Traits.GetTraitStringArray(1));
		}

		[Fact]
		public void SortByMapping_MovesGenotypesWithTheirMarkers()
		{
			PGData pgd = Load();
			// Chr orders the markers M2 (1), M3 (2), M1 (3).
			pgd.AttachMarkerData(TableData.Load(Write("chr.txt", "Marker\tChr\nM1\t3\nM2\t1\nM3\t2\n"), true, true, "\t", "N"), true);
			pgd.SortByMapping(new[] { "Chr" }, new[] { SortingType.Ascending });
			Assert.Equal(new[] { "M2", "M3", "M1" }, pgd.GetMarkers());
			Assert.Equal(new[] { "M2", "M3", "M1" }, pgd.Mapping.GetMarkerList());
			// i1's genotypes move with their markers: M2 3:3, M3 1:1, M1 1:2.
			Assert.Equal(new[] { "3:3", "1:1", "1:2" }, Enumerable.Range(0, 3).Select(j => pgd.Loci[0, j].ToString()));
		}

		[Fact]
		public void ToHaplotypic_SplitsEachAssayInTwoUnderItsPopulation()
		{
			// Each assay becomes two, <id>_1 and <id>_2, under the same population. B's two assays
			// therefore take indices 4 to 7.
			PGData hap = Load().ToHaplotypic();
			Assert.True(hap.IsHaplotypic);
			Assert.Equal(new[] { "i1_1", "i1_2", "i2_1", "i2_2", "i3_1", "i3_2", "i4_1", "i4_2" }, hap.GetAssays());
			Assert.Equal(new[] { 4, 5, 6, 7 }, hap.Grouping.GetIndices(OtuLevelType.Level2, "B"));
			// The alleles of i1 (1/2), i2 (2/2), i3 (1/1) and i4 (1/2) at M1, one per row.
			Assert.Equal(new[] { "1", "2", "2", "2", "1", "1", "1", "2" }, Enumerable.Range(0, 8).Select(i => Cell(hap, i, "M1")));
			// Index 6 is i4_1, and its M2 is missing.
			Assert.True(hap.Loci[6, 1].IsMissing);
			// Recoding the alleles keeps the data haplotypic.
			Assert.True(hap.ToBiallelic().IsHaplotypic);
		}
		#endregion
	}
}

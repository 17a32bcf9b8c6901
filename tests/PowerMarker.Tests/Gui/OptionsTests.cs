/*
 * Checks that an analysis's options round-trip through the controls of its dialog. Show loads the
 * option values into the controls, Update reads the controls back into the options, and Fetch
 * pushes option values out to the controls again. A number out of range makes Update return false,
 * raise an "Invalid option" dialog and keep the old value. A standard dialog reseeds an option
 * that has no control, and GetDictionary gives the options of one prefix with the prefix removed.
 */
using System.IO;
using System.Windows.Forms;
using LorriLio.Analysis.Shared;
using LorriLio.Analysis.Summary;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Projects;
using Xunit;

namespace PowerMarker.Tests.Gui
{
	/// <summary>
	/// The options of an analysis bound to the controls of its dialog, and their dictionary.
	/// </summary>
	public class OptionsTests
	{
		/// <summary>
		/// An analysis dialog laid out as the designer lays out the HWE dialog's option controls.
		/// </summary>
		class HWEDialog : AnalysisDialog
		{
			public JNumericBox NB_RGSeed = new JNumericBox();
			public CheckBox KB_ExactTest = new CheckBox();
			public ComboBox CB_ExactTestMethod = new ComboBox();

			/// <summary>
			/// The control Names match the option keys after the "HWE." prefix, behind a type tag.
			/// A null project is enough here, since nothing reads data.
			/// </summary>
			public HWEDialog(Options options) : base(null, options, "HWE", false)
			{
				NB_RGSeed.Name = "NB_RGSeed";
				KB_ExactTest.Name = "KB_ExactTest";
				CB_ExactTestMethod.Name = "CB_ExactTestMethod";
				GroupBox GB_Options = new GroupBox();
				GB_Options.Name = "GB_Options";
				GB_Options.Controls.AddRange(new Control[] { NB_RGSeed, KB_ExactTest, CB_ExactTestMethod });
				TP_First.Controls.Add(GB_Options);
			}
		}

		[Fact]
		public void DialogControlsAndOptionsRoundTrip()
		{
			Options options = new Options();
			options.AddRange(HWEAnalysis.GetOptionList());
			using (HWEDialog dialog = new HWEDialog(options))
			{
				dialog.Show();
				// Loading binds the controls and shows the options' values in them.
				Assert.Equal("Perform exact test", dialog.KB_ExactTest.Text);
				Assert.True(dialog.KB_ExactTest.Checked);
				Assert.Equal(ExactTestParameter.MethodList.Length, dialog.CB_ExactTestMethod.Items.Count);
				Assert.Equal("<Auto>", dialog.CB_ExactTestMethod.Text);

				dialog.NB_RGSeed.Text = "123";
				dialog.KB_ExactTest.Checked = false;
				// Index 2 of the method list reads back below as "Permutation", with the same
				// index kept on the TypeOption.
				dialog.CB_ExactTestMethod.SelectedIndex = 2;
				Assert.True(options.Update());
				// After Update the seed is held as a double, 123.0, while GetInt below reads the
				// int.
				Assert.Equal(123.0, options["HWE.RGSeed"].Value);
				Assert.False(options.GetBool("HWE.ExactTest"));
				Assert.Equal("Permutation", options.GetString("HWE.ExactTestMethod"));
				Assert.Equal(2, ((TypeOption)options["HWE.ExactTestMethod"]).SelectedIndex);

				options["HWE.RGSeed"].Value = 7;
				options["HWE.ExactTest"].Value = true;
				options.Fetch();
				Assert.Equal("7", dialog.NB_RGSeed.Text);
				Assert.True(dialog.KB_ExactTest.Checked);

				// A number below the option's minimum is refused and the option keeps its value.
				dialog.NB_RGSeed.Text = "-5";
				// The refusal dialog is modal, so Update blocks until it closes. The timer keeps
				// ticking inside its loop, so the lambda answers false, the dialog closes with
				// Cancel, and its title lands in Seen.
				using (Answers dialogs = new Answers(f => false))
				{
					Assert.False(options.Update());
					Assert.Equal(new object[] { "Invalid option" }, dialogs.Seen.ToArray());
				}
				Assert.Equal(7, options.GetInt("HWE.RGSeed"));
			}
		}

		[Fact]
		public void StandardDialogReseedsAnOptionWithoutAControlAndListsTheData()
		{
			Project project = new Project(Path.Combine(global::PowerMarker.Tests.Zaltero.ProjectTests.TempDir(), "P.prj"));
			TableData table = new TableData(new ITDColumn[] { new TDNumericColumn("x", new double[] { 1 }) }, new[] { "a" });
			table.Name = "T";
			project.Items.Add(table);
			Options options = new Options();
			options.AddRange(SummaryAnalysis.GetOptionList());
			// Show replaces the -1 seed, though no control shows it.
			options["Summary.RGSeed"].Value = -1;
			using (StandardAnalysisDialog dialog = new StandardAnalysisDialog(project, options, "Summary", new string[] { "Table" }))
			{
				dialog.Show();
				Assert.NotEqual(-1, options.GetInt("Summary.RGSeed"));
				Assert.Equal("T", ((ListBox)dialog.Controls.Find("datasetListBox", true)[0]).Items[0]);
			}
		}

		[Fact]
		public void DictionaryHoldsTheOptionsOfAPrefix()
		{
			Options options = new Options();
			options.Add(new BoolOption("HWE.ExactTest", true, "Exact test", ""));
			options.Add(new NumericOption("HWE.BootstrapNo", 0, 100, 10, 1000, ""));
			options.Add(new StringOption("HWEX.Name", "x", ""));

			Dictionary dic = options.GetDictionary("HWE");
			// HWEX.Name is left out, so the prefix has to be followed by the dot. Keys come back
			// sorted, not in the order they were added.
			Assert.Equal(new string[] { "BootstrapNo", "ExactTest" }, dic.GetStringKeys());
			Assert.Equal(100, dic.GetIntValue("BootstrapNo"));
			Assert.True(dic.GetBoolValue("ExactTest"));
			// Each call makes a new dictionary, so what a caller adds stays out of the next one.
			dic.Add("SavePath", "/tmp");
			Assert.False(options.GetDictionary("HWE").ContainsKey("SavePath"));
			// An unknown prefix gives an empty dictionary rather than null.
			Assert.Equal(0, options.GetDictionary("BatchExport").Count);
		}
	}
}

using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using VELMERIX.Controls;
using LorriLio.GUI.TwoD;
using PowerMarker.Tests.Gui;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Projects;
using Xunit;

namespace PowerMarker.Tests.App
{
	/// <summary>
	/// The program as it starts and as a user drives its main window: the start behind the expiry
	/// check, the window with its explorer and menus, and paths from its menus through the import
	/// and the dialogs to the items and tabs they give. HOME (and the application-data folder
	/// under it) point at a temp folder.
	/// </summary>
	public class StartTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "pm-app-" + Guid.NewGuid().ToString("N"));
		readonly string home = Environment.GetEnvironmentVariable("HOME");
		readonly string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

		public StartTests()
		{
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("HOME", dir);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, ".config"));
		}

		public void Dispose()
		{
			if (answers != null)
				answers.Dispose();
			if (form != null)
				form.Dispose();
			Environment.SetEnvironmentVariable("HOME", home);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
			Directory.Delete(dir, true);
		}

		[Fact]
		public void MainEndsAtTheExpiryMessageWithoutAWindow()
		{
			ArrayList seen = null;
			Exception error = null;
			Thread thread = new Thread(() =>
			{
				try
				{
					using (Answers answers = new Answers(f =>
					{
						if (f.Text != "Update?")
							return false;
						f.DialogResult = DialogResult.No;
						return true;
					}))
					{
						global::PowerMarker.PowerMarker.Main();
						seen = answers.Seen;
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000), "Main did not return");
			Assert.Null(error);
			Assert.Equal(new object[] { "Update?", "Uninstall PowerMarker please" }, seen.ToArray());
			foreach (Form f in Application.OpenForms)
				Assert.False(f is PMForm || f is SplashScreen);
		}

		[Fact]
		public void MainWindowShowsTheExplorerAndItsMenus()
		{
			using (PMForm form = new PMForm())
			{
				form.Show();
				Application.DoEvents();
				Assert.Equal("PowerMarker V3.1", form.Text);
				VELMERIX.Controls.TabControl tabs = TabsOf(form);
				Assert.Equal(0, tabs.SelectedIndex);
				Assert.IsType<SolutionExplorer>(tabs.TabPages[0].Control);
				string[] menus = new string[form.Menu.MenuItems.Count];
				for (int i = 0; i < menus.Length; i++)
					menus[i] = form.Menu.MenuItems[i].Text.Replace("&", "");
				Assert.Equal(new string[] { "File", "Data", "Analysis", "Tools", "Window", "Help" }, menus);
				// No project yet: the project menus are off.
				Assert.False(Item(form, "Analysis").Enabled);
			}
		}

		// Four lines of three markers; line 3 misses two of them.
		const string Lines = "M1\tM2\tM3\n1/1\t1/2\t2/2\n1/2\t1/1\t1/2\n?/?\t?/?\t1/1\n1/2\t2/2\t1/2\n";

		PMForm form;
		Answers answers;

		/// <summary>
		/// Shows the main window, makes the project Demo through File > New Project and imports the
		/// text through File > Import > (Dataset or Table).
		/// </summary>
		Project Open(string type, string text)
		{
			string file = Path.Combine(dir, "lines.txt");
			File.WriteAllText(file, text);
			form = new PMForm();
			answers = new Answers(Drive, Path.Combine(dir, "Demo.prj"), file);
			form.Show();
			Item(form, "File", "New Project").PerformClick();
			Item(form, "File", "Import", type).PerformClick();
			Project project = ((SolutionExplorer)TabsOf(form).TabPages[0].Control).Project;
			Assert.Equal("Demo", project.Name);
			Assert.Equal(new string[] { "lines" }, ZALTERO.Functions.ToStringArray(project.Items.GetByType(type)));
			return project;
		}

		[Fact]
		public void NewProjectImportedDatasetAndSummaryStatisticsGiveResultTables()
		{
			Project project = Open("Dataset", Lines);
			Item(form, "Analysis", "Summary", "Summary Statistics").PerformClick();

			Assert.Equal(new object[] { "Dataset Import Wizard", "Summary Statistics" }, answers.Seen.ToArray());
			PItem[] tables = project.Items.GetByType("Table");
			Assert.Contains("lines.Summary", ZALTERO.Functions.ToStringArray(tables));
			Assert.Equal(tables.Length, project.Folders[DateTime.Now.ToShortDateString()].GetShortcuts().Length);
			// Each result table is shown in a tab of its own.
			Assert.Equal(tables.Length + 1, TabsOf(form).TabPages.Count);
		}

		[Fact]
		public void PairwiseLDDialogAskingForTheMatrixGivesIt()
		{
			Project project = Open("Dataset", Lines);
			Item(form, "Analysis", "Summary", "Pairwise Linkage Disequilibrium").PerformClick();

			string name = Array.Find(ZALTERO.Functions.ToStringArray(project.Items.GetByType("Table")), n => n.EndsWith(".LDMatrix"));
			Assert.NotNull(name);
			Assert.Equal(3, ((TableData)project[name]).Cols);
		}

		[Fact]
		public void ChooseSubsetByFilterAndNameListGivesANewDataset()
		{
			Project project = Open("Dataset", Lines);
			Item(form, "Data", "Choose Subset").PerformClick();

			Assert.Equal(new object[] { "Dataset Import Wizard", "Choose Dataset", "Choose Subset", "Auto Filter", "Input markers" }, answers.Seen.ToArray());
			PItem[] datasets = project.Items.GetByType("Dataset");
			Assert.Equal(2, datasets.Length);
			global::LorriLio.PGData subset = (global::LorriLio.PGData)project[datasets[1].Name];
			Assert.Equal(3, subset.AssayNo);
			Assert.Equal(new string[] { "M1", "M3" }, new string[] { subset.Loci[0].Name, subset.Loci[1].Name });
		}

		[Fact]
		public void TwoDPlotOfATableShowsItsNumericColumns()
		{
			Open("Table", "Name\tA\tKind\tB\nx\t1\tp\t2\ny\t3\tq\t4\n");
			Item(form, "Tools", "2D Plot").PerformClick();

			TableData shown = ((TwoDViewer)TabsOf(form).SelectedTab.Control).TableData;
			Assert.Equal(new object[] { "A", "B" }, new object[] { shown.GetColumnName(0), shown.GetColumnName(1) });
			Assert.Equal(2, shown.Cols);
			Assert.Equal(4.0, shown[1, 1]);
		}

		/// <summary>
		/// Answers the dialogs of the paths above: goes through the four pages of the import
		/// wizard, submits an analysis dialog for the dataset it lists (asking Pairwise LD for its
		/// matrix), picks the first item for a choice or a 2D plot, and chooses as a subset the
		/// lines missing less than half of the markers (by the auto filter) and the markers M1 and
		/// M3 (by the name list).
		/// </summary>
		static bool Drive(Form f)
		{
			switch (f.Text)
			{
				case "Dataset Import Wizard":
					Answers.Click(f, "B_TextFileBrowse");
					for (int page = 0; page < 3; page++)
						Answers.Click(f, "B_Next");
					Answers.Click(f, "B_Finish");
					return true;
				case "Pairwise Linkage Disequilibrium":
				case "Summary Statistics":
					if (f.Text.StartsWith("Pairwise"))
						((CheckBox)f.Controls.Find("KB_LDMatrix", true)[0]).Checked = true;
					((ListBox)f.Controls.Find("datasetListBox", true)[0]).SetSelected(0, true);
					Answers.Click(f, "B_Submit");
					if (f.DialogResult != DialogResult.OK)
						f.DialogResult = DialogResult.Cancel;
					return true;
				case "2D Plot":
					((ComboBox)f.Controls.Find("CB_Source", true)[0]).SelectedIndex = 0;
					Answers.Click(f, "B_OK");
					return true;
				case "Choose Dataset":
					Answers.Click(f, "B_OK");
					return true;
				case "Choose Subset":
					Answers.Click(f, "B_AddAssayColumn");
					Answers.Click(f, "B_AssayAutoFilter");
					((System.Windows.Forms.TabControl)f.Controls.Find("TC_Dialog", true)[0]).SelectedIndex = 1;
					Answers.Click(f, "B_MarkerCustomize");
					Answers.Click(f, "B_OK");
					return true;
				case "Auto Filter":
					((ComboBox)f.Controls.Find("CB_Column", true)[0]).SelectedIndex = 0;
					f.Controls.Find("TB_Value", true)[0].Text = "0.5";
					Answers.Click(f, "B_OK");
					return true;
				case "Input markers":
					f.Controls.Find("TB_Names", true)[0].Text = "M1\r\nM3";
					Answers.Click(f, "B_OK");
					return true;
			}
			return false;
		}

		static VELMERIX.Controls.TabControl TabsOf(Form form)
		{
			return (VELMERIX.Controls.TabControl)form.Controls.Find("tabControl", false)[0];
		}

		/// <summary>
		/// The visible menu item at the end of the path of texts.
		/// </summary>
		static MenuItem Item(Form form, params string[] path)
		{
			Menu menu = form.Menu;
			foreach (string text in path)
				foreach (MenuItem mi in menu.MenuItems)
					if (mi.Visible && mi.Text.Replace("&", "") == text)
					{
						menu = mi;
						break;
					}
			return (MenuItem)menu;
		}
	}
}

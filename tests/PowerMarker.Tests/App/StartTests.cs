using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using VELMERIX.Controls;
using ZALTERO.GUI;
using ZALTERO.Projects;
using Xunit;

namespace PowerMarker.Tests.App
{
	/// <summary>
	/// The program as it starts and as a user drives its main window: the start behind the expiry
	/// check, the window with its explorer and menus, and one path from the menus through the
	/// import wizard and an analysis dialog to the result tables in the project. HOME (and the
	/// application-data folder under it) point at a temp folder.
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

		[Fact]
		public void NewProjectImportedDatasetAndSummaryStatisticsGiveResultTables()
		{
			string data = Path.Combine(dir, "lines.txt");
			File.WriteAllText(data, "M1\tM2\tM3\n1/1\t1/2\t2/2\n1/2\t1/1\t1/2\n2/2\t1/2\t1/1\n1/2\t2/2\t1/2\n");
			using (PMForm form = new PMForm())
			using (Answers answers = new Answers(Drive, Path.Combine(dir, "Demo.prj"), data))
			{
				form.Show();
				Item(form, "File", "New Project").PerformClick();
				Item(form, "File", "Import", "Dataset").PerformClick();
				Item(form, "Analysis", "Summary", "Summary Statistics").PerformClick();

				Assert.Equal(new object[] { "Dataset Import Wizard", "Summary Statistics" }, answers.Seen.ToArray());
				Project project = ((SolutionExplorer)TabsOf(form).TabPages[0].Control).Project;
				Assert.Equal("Demo", project.Name);
				Assert.Equal(new string[] { "lines" }, ZALTERO.Functions.ToStringArray(project.Items.GetByType("Dataset")));
				PItem[] tables = project.Items.GetByType("Table");
				Assert.NotEmpty(tables);
				Assert.Equal(tables.Length, project.Folders[DateTime.Now.ToShortDateString()].GetShortcuts().Length);
				// Each result table is shown in a tab of its own.
				Assert.Equal(tables.Length + 1, TabsOf(form).TabPages.Count);
			}
		}

		/// <summary>
		/// Goes through the four pages of the import wizard with the file it is given, and
		/// submits the analysis dialog for the dataset it lists.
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
				case "Summary Statistics":
					((ListBox)f.Controls.Find("datasetListBox", true)[0]).SetSelected(0, true);
					Answers.Click(f, "B_Submit");
					if (f.DialogResult != DialogResult.OK)
						f.DialogResult = DialogResult.Cancel;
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

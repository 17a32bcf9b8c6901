using System;
using System.IO;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Projects;
using Xunit;

namespace PowerMarker.Tests.Gui
{
	/// <summary>
	/// The projects window, driven through its own methods as the main window drives it; the solution
	/// file goes to a temp folder.
	/// </summary>
	public class SolutionExplorerTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "pm-explorer-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// The variable is process-wide, so its starting value is kept here for Dispose to put
		/// back.
		/// </summary>
		readonly string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

		public SolutionExplorerTests()
		{
			Directory.CreateDirectory(dir);
			// The solution file follows this variable, so the test must set it before anything
			// reads Solution.FileName.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
			Directory.Delete(dir, true);
		}

		[Fact]
		public void ProjectTableAndResultFolderSurviveTheNextStart()
		{
			Assert.StartsWith(dir, Solution.FileName);
			SolutionExplorer explorer = new SolutionExplorer();
			string selected = null;
			explorer.SelectionChanged += (s, e) => selected = e.Type;
			explorer.SetModel(Solution.Load(), new string[] { "Dataset", "Frequency", "Distance", "Tree", "Table", "Text" }, true);
			explorer.SelectFirstProject();
			Assert.Equal("Solution", selected);
			Assert.Null(explorer.Project);

			string table = Path.Combine(dir, "scores.txt");
			File.WriteAllText(table, "Name\tA\tB\nx\t1\t2\ny\t3\t4\n");
			// Dialogs raised in this block get the project path and then the table file. Nothing
			// else may be shown, which Seen confirms.
			using (Answers dialogs = new Answers(f => false, Path.Combine(dir, "Demo.prj"), table))
			{
				explorer.AddNewProject();
				Assert.Equal("Project", selected);
				explorer.ImportData("Table");
				Assert.Empty(dialogs.Seen);
			}
			Project project = explorer.Project;
			Assert.Equal("Demo", project.Name);
			Assert.Equal("Table", selected);
			PItem item = project.Items["scores"];
			explorer.AddResultFolder(project, "Results", new PItem[] { item });
			Assert.Equal("Folder", selected);

			// A fresh load from disk shows that the explorer saved each step on its own, without
			// an explicit save.
			Solution solution = Solution.Load();
			Assert.Equal(1, solution.Count);
			Project loaded = solution.GetProject("Demo");
			Assert.Equal(new string[] { "scores" }, loaded.Folders["Results"].GetShortcuts());
			TableData data = (TableData)solution.GetData("Demo.scores");
			// The Name column becomes the row names, so column 1 is B. Row y, column B holds 4.
			Assert.Equal("y", data.GetRowName(1));
			Assert.Equal(4.0, data[1, 1]);

			explorer.CloseAllProjects();
			Assert.Equal("Solution", selected);
			Assert.Null(explorer.Project);
			// Closing every project also empties the saved solution, not only the window.
			Assert.Equal(0, Solution.Load().Count);
		}
	}
}

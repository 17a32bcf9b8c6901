/*
 * Checks that the library keeps its data and behaviour across boundaries. A project holding a
 * table and a text item is saved and reloaded, and files that hold some other serialized object
 * are refused when loaded. A table survives a tab-delimited file round trip, and a failing job
 * still runs its Finished handlers. Tree branch lengths parse under a comma-decimal culture, and a
 * console job ends even when its child floods the error stream. Each file test works in a folder
 * of its own from TempDir.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Projects;
using Xunit;

namespace PowerMarker.Tests.Zaltero
{
	public class ProjectTests
	{
		/// <summary>
		/// The GUID in the name gives every call a folder that no other test shares.
		/// </summary>
		internal static string TempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "ZalteroTests." + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		[Fact]
		public void ItemsAndResultFolderComeBackAfterSaveAndLoad()
		{
			Project project = new Project(Path.Combine(TempDir(), "P.prj"));
			TableData table = new TableData(new ITDColumn[] { new TDNumericColumn("x", new double[] { 1.5, 2 }) }, new[] { "a", "b" });
			table.Name = "T";
			PItem[] items = project.Items.AddRange(new Data[] { table, new TextData(new[] { "one", "two" }) });
			project.Folders.Add("Result", items);
			project.Save();

			Project loaded = Project.Load(project.FullName);
			// The text item was given no name and comes back as Text, while the table keeps the
			// name set above.
			Assert.Equal(new[] { "T", "Text" }, Functions.ToStringArray(loaded.Items));
			Assert.Equal(new[] { "Table", "Text" }, Array.ConvertAll(new[] { loaded.Items[0], loaded.Items[1] }, i => i.Type));
			Assert.Equal(new[] { "T", "Text" }, loaded.Folders["Result"].GetShortcuts());
			TableData t = (TableData)loaded["T"];
			Assert.Equal(2.0, t[1, 0]);
			Assert.Equal("b", t.GetRowName(1));
			Assert.Equal(new[] { "one", "two" }, (string[])(TextData)loaded["Text"]);
		}

		[Fact]
		public void LoadRefusesAFileThatHoldsNoProjectOrATypeTheProgramDoesNotRead()
		{
			string dir = TempDir();
			string text = Path.Combine(dir, "Text.prj"), builder = Path.Combine(dir, "Builder.prj");
			using (Stream stream = File.Create(text))
				new BinaryFormatter().Serialize(stream, "not a project");
			using (Stream stream = File.Create(builder))
				new BinaryFormatter().Serialize(stream, new StringBuilder("not a project"));

			// The two files fail at different stages: a serialized string is read back and then
			// fails as a Project cast, while a StringBuilder is stopped during deserialization.
			Assert.Throws<InvalidCastException>(() => Project.Load(text));
			Assert.Throws<SerializationException>(() => Project.Load(builder));
		}

		[Fact]
		public void TableDataReadsAndWritesTabDelimitedFiles()
		{
			string dir = TempDir();
			string[] lines = { "Name\tHeight\tColor", "a\t1.5\tred", "b\t2\tblue" };
			File.WriteAllLines(Path.Combine(dir, "in.txt"), lines);

			TableData td = TableData.Load(Path.Combine(dir, "in.txt"));
			// The first column (Name) becomes the row names, so column 0 is Height and column 1 is
			// Color.
			Assert.Equal(TableColumnType.Numeric, td.GetColumnType(0));
			Assert.Equal(TableColumnType.String, td.GetColumnType(1));
			Assert.Equal(2.0, td[1, 0]);
			Assert.Equal("b", td.GetRowName(1));

			td.Save(Logger.Empty, Path.Combine(dir, "out.txt"));
			// The output must match the input line for line, so the header comes back and 2 is
			// written without a decimal part.
			Assert.Equal(lines, File.ReadAllLines(Path.Combine(dir, "out.txt")));
		}

		[Fact]
		public void StartReturnsAfterTheFinishedHandlersOfAFailedJob()
		{
			bool finished = false;
			Job job = Job.New(delegate { throw new Exception("bad input"); });
			// The delay makes the flag flip late: if Start returned before the handlers ended, the
			// assert would still see false.
			job.Finished += delegate { Thread.Sleep(500); finished = true; };
			job.Start(new TextLogger());
			Assert.True(finished);
		}

		[Fact]
		public void TreeLengthsWithADecimalPointParseInACommaCulture()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// In de-DE the decimal separator is a comma, yet the Newick lengths use a point;
			// finally restores the culture for the tests that follow.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Tree tree = Tree.Parse("(a:0.5,b:1.25);", true);
				Assert.Equal(new[] { 0.5, 1.25 }, new[] { tree.Nodes[0].BranchLength, tree.Nodes[1].BranchLength });
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ConsoleJobEndsWhenTheProgramWritesMuchToItsErrorStream()
		{
			// 200000 bytes to stderr is more than a pipe buffer holds, so the child can only
			// finish if that stream is drained while it runs.
			ConsoleJob job = new ConsoleJob("/bin/sh", "", "-c \"head -c 200000 /dev/zero >&2; echo done\"");
			// The thread is in the background, so a hung Start cannot keep the test process alive
			// after Join gives up.
			Thread thread = new Thread(() => job.Start(new TextLogger())) { IsBackground = true };
			thread.Start();
			Assert.True(thread.Join(20000));
			Assert.Equal(0, job.ExitCode);
		}
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.GUI.Printing;
using ZALTERO.Projects;
using ZALTERO.Statistics;
using ZALTERO.Statistics.Inference;
using CenterSpace.NMath.Core;
using Xunit;

namespace PowerMarker.Tests.Gui
{
	/// <summary>
	/// ZALTERO.GUI's screens as a library caller uses them: constructed, given small made-up data
	/// and shown, with their dialogs answered.
	/// </summary>
	public class ScreensTests : IDisposable
	{
		readonly string dir = global::PowerMarker.Tests.Zaltero.ProjectTests.TempDir();

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		/// <summary>A project with a table of four genes, the list "Hits" of symbols and the list "Picked" of genes.</summary>
		Project GeneProject(out TableData genes)
		{
			Project project = new Project(Path.Combine(dir, "P.prj"));
			genes = new TableData(new ITDColumn[] { new TDStringColumn("Symbol", new[] { "abc1", "XYZ2", "qrs3", "xyz2" }) }, new[] { "g1", "g2", "g3", "g4" });
			genes.Name = "Genes";
			ListData hits = new ListData(new[] { "xyz2", "ABC1" });
			hits.Name = "Hits";
			ListData picked = new ListData(new[] { "g4", "g2" });
			picked.Name = "Picked";
			project.Items.AddRange(new Data[] { genes, hits, picked });
			return project;
		}

		[Fact]
		public void ListImportDialogReadsTheListFromAFile()
		{
			string file = Path.Combine(dir, "markers.txt");
			File.WriteAllText(file, "M1\nM2\tM3\n");
			using (ListImportDialog dialog = new ListImportDialog())
			using (new Answers(f =>
			{
				Answers.Click(f, "B_Browse");
				Answers.Click(f, "B_OK");
				return true;
			}, file))
			{
				Assert.Equal(DialogResult.OK, dialog.ShowDialog());
				ListData list = dialog.ListData;
				Assert.Equal("markers", list.Name);
				Assert.Equal(new[] { "M1", "M2", "M3" }, (string[])list);
			}
		}

		[Fact]
		public void MapListDialogFindsTheRowsOfTheListAnyCase()
		{
			TableData genes;
			Project project = GeneProject(out genes);
			using (MapListDialog dialog = new MapListDialog())
			{
				dialog.SetData(project, genes, new[] { 3, 2, 1 });
				dialog.Show();
				ComboBox lists = (ComboBox)dialog.Controls.Find("CB_List", true)[0];
				lists.SelectedIndex = 0;
				// The list maps through the progress dialog's job: positions in the given rows.
				Assert.Equal(new[] { 0, 2 }, dialog.MappedIndices);
				Assert.Equal(new object[] { "g4", "g2" }, new ArrayList(((ListBox)dialog.Controls.Find("LB_Rows", true)[0]).Items).ToArray());

				((CheckBox)dialog.Controls.Find("KB_CaseInsensitive", true)[0]).Checked = false;
				((ComboBox)dialog.Controls.Find("CB_Field", true)[0]).SelectedIndex = 0;
				lists.SelectedIndex = -1;
				lists.SelectedIndex = 0;
				Assert.Equal(new[] { 0 }, dialog.MappedIndices);
			}
		}

		/// <summary>A grid whose cells note their index when drawn.</summary>
		class Cells : IGridPrintable
		{
			public readonly ArrayList Drawn = new ArrayList();
			public int CellNo { get { return 7; } }
			public void DrawCell(Graphics g, Rectangle rect, int index) { Drawn.Add(index); }
		}

		/// <summary>
		/// Prints the document's pages as pictures, to no printer, the way a print controller runs
		/// its events (Mono's printing needs an installed printer); gives the number of pages.
		/// </summary>
		static int PrintToNoPrinter(PrintDocument document)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			typeof(PrintDocument).GetMethod("OnBeginPrint", flags).Invoke(document, new object[] { new PrintEventArgs() });
			int pages = 0;
			PrintPageEventArgs page;
			do
			{
				page = new PrintPageEventArgs(Graphics.FromImage(new Bitmap(1100, 850)), new Rectangle(50, 50, 1000, 750), new Rectangle(0, 0, 1100, 850), null);
				typeof(PrintDocument).GetMethod("OnPrintPage", flags).Invoke(document, new object[] { page });
				pages++;
			} while (page.HasMorePages);
			return pages;
		}

		[Fact]
		public void PrintGridDialogPrintsTheCellsOnPagesOfRowsAndColumns()
		{
			Cells cells = new Cells();
			using (PrintGridDialog dialog = new PrintGridDialog())
			{
				dialog.SetGrid(cells);
				dialog.Show();
				((NumericUpDown)dialog.Controls.Find("NUD_RowsPerPage", true)[0]).Value = 1;
				((NumericUpDown)dialog.Controls.Find("NUD_ColsPerPage", true)[0]).Value = 3;
				PrintDocument document = (PrintDocument)typeof(PrintGridDialog).GetField("printDocument", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
				Assert.Equal(3, PrintToNoPrinter(document));
				Assert.Equal(new object[] { 0, 1, 2, 3, 4, 5, 6 }, cells.Drawn.ToArray());
			}
		}

		[Fact]
		public void BinaryMatrixViewerSelectsTheRowASearchFinds()
		{
			TableData genes;
			Project project = GeneProject(out genes);
			BinaryMatrix matrix = new BinaryMatrix(4, 4);
			matrix[0, 0] = matrix[1, 1] = matrix[3, 0] = matrix[3, 1] = matrix[2, 2] = true;
			TableData arrays = new TableData(new ITDColumn[] { new TDStringColumn("Group", new[] { "a", "a", "b", "b" }), new TDStringColumn("Batch", new[] { "x", "y", "x", "y" }) }, new[] { "c1", "c2", "c3", "c4" });
			BinaryMatrixData bmd = new BinaryMatrixData(matrix, genes, arrays);
			BinaryMatrixViewer viewer = new BinaryMatrixViewer();
			using (Host(viewer))
			{
				viewer.SetData(project, bmd);
				BinaryPlotter plotter = (BinaryPlotter)viewer.Controls.Find("binaryPlotter", true)[0];
				// The first row is selected when the data are set.
				Assert.Equal(new[] { 0 }, plotter.GetSelectedRows());

				viewer.Controls.Find("TB_Search", true)[0].Text = "qrs";
				Assert.Equal(new[] { 2 }, plotter.GetSelectedRows());
				Assert.True(plotter.IsCellSelected(2, 1));

				// Grouped by Group and Batch, the Summary counts the rows of each pair of levels.
				((ComboBox)viewer.Controls.Find("CB_GroupA", true)[0]).SelectedIndex = 1;
				((ComboBox)viewer.Controls.Find("CB_GroupB", true)[0]).SelectedIndex = 2;
				BlockData counts = (BlockData)Field(viewer.Controls.Find("numericPlotter", true)[0], "data");
				Assert.Equal(new object[] { 2.0, 2.0, 1.0, 0.0 }, new[] { counts.GetValue(0, 0), counts.GetValue(0, 1), counts.GetValue(1, 0), counts.GetValue(1, 1) });

				// The list "Picked" keeps g4 and g2 in the plot, in its order.
				((ComboBox)viewer.Controls.Find("CB_List", true)[0]).SelectedIndex = 2;
				Assert.Equal(2, plotter.Rows);
				viewer.Controls.Find("TB_Search", true)[0].Text = "xyz";
				Assert.Equal(new[] { 0, 1 }, plotter.GetSelectedRows());

				// Data set again, with fewer rows, are shown whole, not through the old list's rows.
				viewer.SetData(project, bmd[SubTableType.SubRows, new Subset(new[] { 0, 1 })]);
				Assert.Equal(2, plotter.Rows);
			}
		}

		/// <summary>Clicks the cell of a plotter, as the mouse would.</summary>
		static void ClickCell(MatrixPlotter plotter, int row, int col)
		{
			Control view = (Control)typeof(MatrixPlotter).GetField("matrixView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plotter);
			typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view,
				new object[] { new MouseEventArgs(MouseButtons.Left, 1, col * plotter.CellSize.Width + 2, row * plotter.CellSize.Height + 2, 0) });
		}

		/// <summary>Shows the control filling a form of its own.</summary>
		static Form Host(Control control)
		{
			Form form = new Form();
			control.Dock = DockStyle.Fill;
			form.Controls.Add(control);
			form.Show();
			return form;
		}

		static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		[Fact]
		public void GLMFitViewerCountsTheCheckedTriStatesAndListsAClickedCell()
		{
			// Four variables, two contrasts; tri-states -1/0/1, of which -1 and 0 are checked at first.
			TableData annotation = new TableData(new ITDColumn[] { new TDStringColumn("Pathway", new[] { "p1", "p1", "p2", "p2" }) }, new[] { "g1", "g2", "g3", "g4" });
			TableData contrasts = new TableData(new ITDColumn[] { new TDStringColumn("Drug", new[] { "a", "b" }) }, new[] { "c1", "c2" });
			DoubleMatrix estimates = new DoubleMatrix(4, 2), pValues = new DoubleMatrix(4, 2);
			CategoricalMatrix tri = new CategoricalMatrix(4, 2);
			int[] c1 = { 1, -1, 0, 1 }, c2 = { 0, 0, 1, -1 };
			double[] e1 = { 2, -1.5, 0.1, 1.2 }, p1 = { 0.01, 0.02, 0.8, 0.03 };
			for (int i = 0; i < 4; i++)
			{
				tri[i, 0] = c1[i];
				tri[i, 1] = c2[i];
				estimates[i, 0] = e1[i];
				pValues[i, 0] = p1[i];
			}
			GLMFitData fit = new GLMFitData(null, contrasts, annotation, null, estimates, pValues, tri, null, new TextData(new[] { "fit" }));
			fit.Name = "Fit";
			Project project = new Project(Path.Combine(dir, "P.prj"));
			GLMFitViewer viewer = new GLMFitViewer();
			using (Host(viewer))
			{
				viewer.SetData(project, fit);
				((VELMERIX.Controls.TabControl)Field(viewer, "tabControl")).SelectedTab = (VELMERIX.Controls.TabPage)Field(viewer, "TP_TriState");

				object triState = Field(viewer, "triStateViewer");
				MatrixPlotter summary = (MatrixPlotter)Field(triState, "listTablePlotter");
				Assert.Equal(new[] { "c1", "c2" }, new[] { summary.GetRowLabel(0), summary.GetRowLabel(1) });
				Assert.Equal(new object[] { 2.0, 3.0 }, new[] { ((global::ZALTERO.Collections.BlockData)Field(summary, "data")).GetValue(0, 0), ((global::ZALTERO.Collections.BlockData)Field(summary, "data")).GetValue(1, 0) });

				ClickCell(summary, 0, 0);
				Assert.Equal("Summary list of c1", ((Label)Field(triState, "L_SummaryInfo")).Text);
				NumericPlotter counts = (NumericPlotter)Field(triState, "numericPlotter");
				Assert.Equal(new[] { true, true, false }, new[] { counts.IsCellSelected(0, 0), counts.IsCellSelected(1, 0), counts.IsCellSelected(2, 0) });
				TableData detail = ((JTableView)Field(triState, "annotationViewer")).TableData;
				Assert.Equal(new[] { "g2", "g3" }, (string[])detail.GetRowNames());
				Assert.Equal(new object[] { "Estimate", "PValue", "Pathway" }, new object[] { detail.GetColumnName(0), detail.GetColumnName(1), detail.GetColumnName(2) });
				Assert.Equal(new object[] { -1.5, 0.8 }, new object[] { detail[0, 0], detail[1, 1] });
				Assert.Equal(new[] { "g2", "g3" }, (string[])DataClipboard.GetListData());

				// Another fit set into the viewer is shown when its tab is chosen.
				viewer.SetData(project, new GLMFitData(null, new TableData(new[] { "d1", "d2" }), annotation, null, estimates, pValues, tri, null, new TextData(new[] { "fit" })));
				((VELMERIX.Controls.TabControl)Field(viewer, "tabControl")).SelectedTab = (VELMERIX.Controls.TabPage)Field(viewer, "TP_TriState");
				Assert.Equal("d1", ((MatrixPlotter)Field(Field(viewer, "triStateViewer"), "listTablePlotter")).GetRowLabel(0));
			}
		}

		[Fact]
		public void ArrayVariableViewerPlotsThePCAScoresAndTheNeighborDialogFindsTheNearest()
		{
			// Five variables on four arrays; standardized, the arrays are 2u, 3w, 2u and -u of two
			// orthogonal centred patterns, so u and w are the first two principal components.
			double[] u = { 2, 1, 0, -1, -2 }, w = { 1, -2, 0, 2, -1 };
			DoubleMatrix dm = new DoubleMatrix(5, 4);
			for (int i = 0; i < 5; i++)
			{
				dm[i, 0] = u[i] + 5;
				dm[i, 1] = 3 * w[i] + 1;
				dm[i, 2] = 2 * u[i];
				dm[i, 3] = 7 - u[i];
			}
			MatrixData md = new MatrixData(dm, new TableData(new[] { "v1", "v2", "v3", "v4", "v5" }),
				new TableData(new ITDColumn[] { new TDStringColumn("Group", new[] { "x", "y", "x", "y" }) }, new[] { "a1", "a2", "a3", "a4" }));
			md.Name = "Expr";
			ArrayVariableViewer viewer = new ArrayVariableViewer();
			using (Host(viewer))
			{
				viewer.SetData(new Project(Path.Combine(dir, "P.prj")), md);
				object pca = Field(Field(viewer, "arrayVariableControl"), "pcaPlotControl");
				global::ZALTERO.GUI.Chart.XYChartSerie scores = ((global::ZALTERO.GUI.Chart.XYChart)((global::ZALTERO.GUI.Chart.ScChartControl)Field(pca, "chartControl")).Chart)[0];
				double sign1 = Math.Sign(scores[0].X), sign2 = Math.Sign(scores[0].Y);
				for (int i = 0; i < 5; i++)
				{
					Assert.Equal(u[i] / Math.Sqrt(10), sign1 * scores[i].X, 6);
					Assert.Equal(w[i] / Math.Sqrt(10), sign2 * scores[i].Y, 6);
				}

				// Grouped by Group, a point is a variable's means over the arrays of x and of y; a missing value is left out.
				dm[0, 0] = double.NaN;
				object xy = Field(Field(viewer, "arrayVariableControl"), "xyPlotControl");
				((ComboBox)Field(xy, "CB_Grouping")).SelectedIndex = 1;
				global::ZALTERO.GUI.Chart.XYChartSerie means = ((global::ZALTERO.GUI.Chart.XYChart)((global::ZALTERO.GUI.Chart.ScChartControl)Field(xy, "chartControl")).Chart)[0];
				Assert.Equal(new[] { 4.0, 4.5 }, new[] { means[0].X, means[0].Y });
				dm[0, 0] = u[0] + 5;

				// Data set again while the Annotation tab is shown are shown there at once.
				((VELMERIX.Controls.TabControl)Field(viewer, "tabControl")).SelectedTab = (VELMERIX.Controls.TabPage)Field(viewer, "TP_Annotation");
				viewer.SetData(new Project(Path.Combine(dir, "P.prj")), new MatrixData(dm, new[] { "w1", "w2", "w3", "w4", "w5" }, new[] { "a1", "a2", "a3", "a4" }));
				Assert.Equal("w1", ((TableData)Field(Field(viewer, "annotationViewer"), "data")).GetRowNames()[0]);
			}

			using (global::ZALTERO.GUI.ArrayViewerHelper.ArrayVariableSearchNeighborDialog dialog = new global::ZALTERO.GUI.ArrayViewerHelper.ArrayVariableSearchNeighborDialog())
			{
				dialog.SetData(md, "v1");
				dialog.Show();
				((NumericUpDown)dialog.Controls.Find("NUD_NeighborNo", true)[0]).Value = 3;
				LinkLabel search = (LinkLabel)dialog.Controls.Find("LL_Search", true)[0];
				typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(search, new object[] { new LinkLabelLinkClickedEventArgs(search.Links[0]) });
				// Euclidean distances from v1: the root mean square difference.
				Assert.Equal(new[] { "v1", "v3", "v4" }, dialog.NeighborNames);
				TableData found = ((JTableView)Field(dialog, "resultViewer")).TableData;
				Assert.Equal(Math.Sqrt(63 / 4.0), (double)found[2, 0], 9);
				Assert.Equal("v1.N3", dialog.ListName);
			}
		}

		[Fact]
		public void ArrayVariableProfileHighlightsTheHighlightedVariableWithMarkersShown()
		{
			DoubleMatrix dm = new DoubleMatrix(3, 2);
			for (int i = 0; i < 3; i++)
				dm[i, 0] = dm[i, 1] = i;
			ArrayVariableViewer viewer = new ArrayVariableViewer();
			using (Host(viewer))
			{
				viewer.SetData(new Project(Path.Combine(dir, "P.prj")), new MatrixData(dm, new[] { "v1", "v2", "v3" }, new[] { "a1", "a2" }));
				ArrayVariableControl variables = (ArrayVariableControl)Field(viewer, "arrayVariableControl");
				object profile = Field(variables, "profileControl");
				((CheckBox)Field(profile, "KB_ShowMarkers")).Checked = true;
				// v1 and v3 are selected and v3, the second series, is highlighted.
				variables.SelectMultiple(false, new[] { 0, 2 });
				global::ZALTERO.GUI.Chart.XYChart chart = (global::ZALTERO.GUI.Chart.XYChart)((global::ZALTERO.GUI.Chart.ScChartControl)Field(profile, "profileChartControl")).Chart;
				Assert.False((bool)Field(chart[0], "selected"));
				Assert.True((bool)Field(chart[1], "selected"));
			}
		}
	}
}

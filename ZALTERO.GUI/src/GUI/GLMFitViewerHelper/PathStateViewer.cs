/*
 * Displays a block of variable subsets, one per pathway row and contrast column, and on a cell
 * click shows the count and the matching annotation rows. SetData must run before any click, since
 * the click handler reads data and annotation. The tooltip flag is read from, and written back to,
 * the same config key.
 */
using System;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace ZALTERO.GUI.GLMFitViewerHelper
{
	/// <summary>
	/// Shows the pathway states of a fit: for each pathway (row) and contrast (column) the number
	/// of variables in its subset; clicking a cell lists those variables' annotation below.
	/// </summary>
	public class PathStateViewer : UserControl
	{
		private TableData annotation;
		private SubsetBlockData data;

		private SubsetTablePlotter subsetTablePlotter;
		private Label L_Info;
		private JTableView annotationViewer;
		private Splitter splitter;

		public PathStateViewer()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.subsetTablePlotter = new ZALTERO.GUI.GLMFitViewerHelper.SubsetTablePlotter();
			this.L_Info = new System.Windows.Forms.Label();
			this.annotationViewer = new ZALTERO.GUI.JTableView();
			this.splitter = new System.Windows.Forms.Splitter();
			((System.ComponentModel.ISupportInitialize)(this.annotationViewer)).BeginInit();
			this.SuspendLayout();
			// 
			// subsetTablePlotter
			// 
			this.subsetTablePlotter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.subsetTablePlotter.Name = "subsetTablePlotter";
			this.subsetTablePlotter.SelectionMode = ZALTERO.GUI.TableSelectionMode.SelectCell;
			this.subsetTablePlotter.ShowGridLine = true;
			this.subsetTablePlotter.TabIndex = 0;
			this.subsetTablePlotter.CellClick += new ZALTERO.GUI.CellClickEventHandler(this.subsetTablePlotter_CellClick);
			// 
			// L_Info
			// 
			this.L_Info.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.L_Info.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.L_Info.Name = "L_Info";
			this.L_Info.Size = new System.Drawing.Size(400, 20);
			this.L_Info.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// annotationViewer
			// 
			this.annotationViewer.CaptionVisible = false;
			this.annotationViewer.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.annotationViewer.Name = "annotationViewer";
			this.annotationViewer.RowHeadersVisible = false;
			this.annotationViewer.Size = new System.Drawing.Size(400, 160);
			this.annotationViewer.TabIndex = 1;
			// 
			// splitter
			// 
			this.splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter.Name = "splitter";
			// 
			// PathStateViewer
			// 
			this.Controls.Add(this.subsetTablePlotter);
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.L_Info);
			this.Controls.Add(this.annotationViewer);
			this.Name = "PathStateViewer";
			this.Size = new System.Drawing.Size(400, 480);
			((System.ComponentModel.ISupportInitialize)(this.annotationViewer)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Shows the pathway subsets, with the tooltip setting kept in config.
		/// </summary>
		public void SetData(Projects.Project project, SubsetBlockData sbd, TableData annotation, Dictionary config)
		{
			this.data = sbd;
			this.annotation = annotation;
			subsetTablePlotter.SetData(sbd);
			// A null config or a missing key leaves tooltips off.
			subsetTablePlotter.ShowToolTip = config != null && config.GetBoolValue("PathState.ShowToolTip", false);
			// Empties the annotation shown for an earlier data set, so no stale rows remain on
			// screen.
			annotationViewer.ClearData();
			L_Info.Text = "";
		}

		public void FetchCurrentSettings(Dictionary dic)
		{
			dic["PathState.ShowToolTip"] = subsetTablePlotter.ShowToolTip;
		}

		private void subsetTablePlotter_CellClick(object sender, CellClickEventArgs e)
		{
			Subset subset = (Subset)data.GetValue(e.Row, e.Column);
			L_Info.Text = subset.Length + " of " + data.GetRowName(e.Row) + " in " + data.GetColumnName(e.Column);
			// Selects the rows of the annotation table given by the clicked subset.
			annotationViewer.SetData(annotation[SubTableType.SubRows, subset]);
		}
	}
}

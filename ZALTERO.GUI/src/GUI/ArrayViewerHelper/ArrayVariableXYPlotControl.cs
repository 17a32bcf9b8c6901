/*
 * Plots two series from an array viewer's matrix data against each other and keeps the chart's
 * point selection in step with the viewer. SetViewer wires the chart's zoom and hit events and
 * fills the grouping list. It then either selects no grouping or restores saved settings. A change
 * of grouping refills the X and Y lists, and ShowChart builds a new chart from GetXYPlotData.
 * Clicks on points are mapped back to viewer list positions and selected in the viewer, and
 * RefreshSelection copies that selection onto the chart. FetchCurrentSettings and UpdateSettings
 * save and restore the control state in a dictionary.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALTERO.GUI.Chart;
using ZALTERO.Statistics;

namespace ZALTERO.GUI.ArrayViewerHelper
{
	/// <summary>
	/// A XYPlot control for the ArrayVariableViewer
	/// </summary>
	public class ArrayVariableXYPlotControl : System.Windows.Forms.UserControl
	{
		private ZALTERO.GUI.Chart.ScChartControl chartControl;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Supplies the list order, the selection and the highlight. It is null until SetViewer
		/// runs, so ShowChart, RefreshSelection and the handlers that use it need SetViewer first.
		/// </summary>
		private ArrayVariableControl viewer;
		/// <summary>
		/// Cached from the viewer in SetViewer and used for the row labels, the ungrouped column
		/// lists and the ungrouped column values.
		/// </summary>
		private ZALTERO.Statistics.MatrixData data;
		private System.Windows.Forms.ComboBox CB_YSeries;
		private System.Windows.Forms.ComboBox CB_XSeries;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Panel chartPanel;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage TP_Layout;
		private System.Windows.Forms.TabPage TP_Task;
		private System.Windows.Forms.LinkLabel LL_OpenInEditor;
		private System.Windows.Forms.LinkLabel LL_PrintPlot;
		private System.Windows.Forms.LinkLabel LL_SaveAsPNG;
		private System.Windows.Forms.LinkLabel LL_SaveAsWMF;
		private System.Windows.Forms.LinkLabel LL_CopyAsImage;
		private System.Windows.Forms.CheckBox KB_AntiAlias;
		private System.Windows.Forms.ComboBox CB_Grouping;
		private System.Windows.Forms.TrackBar zoomTrackBar;
		private CheckBox KB_ShowXGrid;
		private CheckBox KB_ShowYGrid;
		private LinkLabel LL_OpenInPowerPoint;

		/// <summary>
		/// Must be called before the control is used, since it sets the viewer and data fields that
		/// every drawing path reads.
		/// </summary>
		public void SetViewer(ArrayVariableControl viewer, Collections.Dictionary dic)
		{
			data = viewer.Data;
			this.viewer = viewer;
			chartControl.InnerControl.ShowToolTip = true;
			chartControl.InnerControl.ChartZoom += new ChartZoomEventHandler(chartControl_ChartZoom);
			chartControl.InnerControl.ChartHit += new ChartHitEventHandler(chartControl_ChartHit);

			chartControl.ContextMenu = null;
			
			CB_Grouping.BeginUpdate();
			CB_Grouping.Items.Clear();
			CB_Grouping.Items.Add("(none)");
			// Column names come after "(none)", so grouping index i maps to factor i - 1 in
			// GetXYPlotData.
			CB_Grouping.Items.AddRange(data.ColumnInfo.GetColumnNames());
			CB_Grouping.EndUpdate();

			// The control is hidden while the grouping and saved settings are applied, because
			// each assignment below redraws the chart.
			Visible = false;

			// Selecting index 0 raises SelectedIndexChanged, which fills the X and Y lists and
			// draws the first chart.
			if (dic == null || dic.Count == 0) 
				CB_Grouping.SelectedIndex = 0;
			else
				UpdateSettings(dic);
			
			Visible = true;
		}

		
		/// <summary>
		/// Keys must match UpdateSettings exactly, including "XY.YSerie".
		/// </summary>
		public void FetchCurrentSettings(Collections.Dictionary dic)
		{
			// With nothing selected the value stored is -1, which UpdateSettings can set back,
			// since a ComboBox accepts -1 as "no selection".
			dic["XY.Grouping"] = CB_Grouping.SelectedIndex;
			dic["XY.XSeries"] = CB_XSeries.SelectedIndex;
			dic["XY.YSerie"] = CB_YSeries.SelectedIndex;
			dic["XY.AntiAlias"] = KB_AntiAlias.Checked;
			dic["XY.ShowXGrid"] = KB_ShowXGrid.Checked;
			dic["XY.ShowYGrid"] = KB_ShowYGrid.Checked;
		}
		/// <summary>
		/// Grouping must be restored first, since changing it refills the X and Y lists and resets
		/// their selection. Stored indices must fit the current lists, or the SelectedIndex setter
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		private void UpdateSettings(Collections.Dictionary dic)
		{
			CB_Grouping.SelectedIndex = dic.GetIntValue("XY.Grouping", 0);
			// Each assignment that changes an index raises SelectedIndexChanged, which calls
			// ShowChart. A restore can therefore build the chart several times.
			CB_XSeries.SelectedIndex = dic.GetIntValue("XY.XSeries", 0);
			CB_YSeries.SelectedIndex = dic.GetIntValue("XY.YSerie", 0);
			// Anti-alias only sets a flag on InnerControl. A change to either grid box rebuilds
			// the chart through its CheckedChanged handler.
			KB_AntiAlias.Checked = dic.GetBoolValue("XY.AntiAlias", false);
			KB_ShowXGrid.Checked = dic.GetBoolValue("XY.ShowXGrid", true);
			KB_ShowYGrid.Checked = dic.GetBoolValue("XY.ShowYGrid", true);
		}

		/// <summary>
		/// Viewer selections are list positions; ListIndices turns them into data rows, which are
		/// the point indices of serie 0.
		/// </summary>
		public void RefreshSelection()
		{
			chartControl.InnerControl.ClearSelection();

			int[] sel = viewer.GetSelectedIndices();

			foreach(int i in sel)
				chartControl.InnerControl.SelectPoint(0, viewer.ListIndices[i]);

			// The highlight is requested as a data index, so unlike the selection above it needs
			// no ListIndices mapping.
			chartControl.InnerControl.HighlightPoint(0, viewer.GetHighlightedIndex(ArrayVariableControl.IndexType.Data));
		}


		public void ShowChart()
		{
			// These list rows decide which points XYSerie colours. Rows outside the viewer list
			// are still plotted, but drawn faded.
			int[] indices = viewer.ListIndices;

			string[] labels;
			double[][] indata = GetXYPlotData(out labels);
			
			// With no X or Y chosen, the chart is emptied and the option tabs are disabled.
			if (indata == null)
			{
				chartControl.Chart.Clear();
				chartControl.InnerControl.Invalidate();
				tabControl.Enabled = false;
				return;
			}
			else
				tabControl.Enabled = true;

			// A new chart is built on every call, so grid settings are reapplied here.
			// Anti-aliasing is set on InnerControl instead and survives rebuilds.
			XYChart xyChart = new XYChart();
			xyChart.XTitle.Visible = true;
			xyChart.YTitle.Visible = true;
			// The titles are the selected texts: column names without grouping, or factor levels
			// with it.
			xyChart.XTitle.Text = CB_XSeries.SelectedItem.ToString();
			xyChart.YTitle.Text = CB_YSeries.SelectedItem.ToString();
			xyChart.AutoSeries = false;

			xyChart.TopGap = 40;
			xyChart.BottomGap = 70;

			xyChart.LeftGap = 80;
			xyChart.RightGap = 40;

			
			// This is the only serie, which is why RefreshSelection and the hit handling address
			// serie 0.
			xyChart.AddSerie(new XYSerie(indata[0], indata[1], labels, indices));

			xyChart.Axis.SetXGridShown(KB_ShowXGrid.Checked);
			xyChart.Axis.SetYGridShown(KB_ShowYGrid.Checked);

			chartControl.Chart = xyChart;

			// The new chart has no selection, so it is copied back from the viewer.
			RefreshSelection();
		}

		public ArrayVariableXYPlotControl()
		{
			InitializeComponent();

			// Allows several points to be selected at once, and DragSelect lets a drag on the
			// chart select them.
			chartControl.InnerControl.MultipleSelect = true;
			chartControl.InnerControl.DragSelect = true;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();

			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.TP_Layout = new System.Windows.Forms.TabPage();
			this.KB_ShowXGrid = new System.Windows.Forms.CheckBox();
			this.KB_ShowYGrid = new System.Windows.Forms.CheckBox();
			this.KB_AntiAlias = new System.Windows.Forms.CheckBox();
			this.label11 = new System.Windows.Forms.Label();
			this.CB_Grouping = new System.Windows.Forms.ComboBox();
			this.label12 = new System.Windows.Forms.Label();
			this.CB_YSeries = new System.Windows.Forms.ComboBox();
			this.CB_XSeries = new System.Windows.Forms.ComboBox();
			this.label13 = new System.Windows.Forms.Label();
			this.TP_Task = new System.Windows.Forms.TabPage();
			this.LL_OpenInPowerPoint = new System.Windows.Forms.LinkLabel();
			this.LL_OpenInEditor = new System.Windows.Forms.LinkLabel();
			this.LL_CopyAsImage = new System.Windows.Forms.LinkLabel();
			this.LL_SaveAsWMF = new System.Windows.Forms.LinkLabel();
			this.LL_PrintPlot = new System.Windows.Forms.LinkLabel();
			this.LL_SaveAsPNG = new System.Windows.Forms.LinkLabel();
			this.zoomTrackBar = new System.Windows.Forms.TrackBar();
			this.chartControl = new ZALTERO.GUI.Chart.ScChartControl();
			this.chartPanel = new System.Windows.Forms.Panel();
			this.tabControl.SuspendLayout();
			this.TP_Layout.SuspendLayout();
			this.TP_Task.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.zoomTrackBar)).BeginInit();
			this.chartPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.TP_Layout);
			this.tabControl.Controls.Add(this.TP_Task);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Right;
			this.tabControl.Location = new System.Drawing.Point(372, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(156, 528);
			this.tabControl.TabIndex = 2;
			// 
			// TP_Layout
			// 
			this.TP_Layout.Controls.Add(this.KB_ShowXGrid);
			this.TP_Layout.Controls.Add(this.KB_ShowYGrid);
			this.TP_Layout.Controls.Add(this.KB_AntiAlias);
			this.TP_Layout.Controls.Add(this.label11);
			this.TP_Layout.Controls.Add(this.CB_Grouping);
			this.TP_Layout.Controls.Add(this.label12);
			this.TP_Layout.Controls.Add(this.CB_YSeries);
			this.TP_Layout.Controls.Add(this.CB_XSeries);
			this.TP_Layout.Controls.Add(this.label13);
			this.TP_Layout.Location = new System.Drawing.Point(4, 22);
			this.TP_Layout.Name = "TP_Layout";
			this.TP_Layout.Size = new System.Drawing.Size(148, 502);
			this.TP_Layout.TabIndex = 0;
			this.TP_Layout.Text = "Layout";
			// 
			// KB_ShowXGrid
			// 
			this.KB_ShowXGrid.Checked = true;
			this.KB_ShowXGrid.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_ShowXGrid.Location = new System.Drawing.Point(7, 205);
			this.KB_ShowXGrid.Name = "KB_ShowXGrid";
			this.KB_ShowXGrid.Size = new System.Drawing.Size(130, 24);
			this.KB_ShowXGrid.TabIndex = 50;
			this.KB_ShowXGrid.Text = "Show X-grid";
			this.KB_ShowXGrid.CheckedChanged += new System.EventHandler(this.KB_ShowXGrid_CheckedChanged);
			// 
			// KB_ShowYGrid
			// 
			this.KB_ShowYGrid.Checked = true;
			this.KB_ShowYGrid.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_ShowYGrid.Location = new System.Drawing.Point(7, 237);
			this.KB_ShowYGrid.Name = "KB_ShowYGrid";
			this.KB_ShowYGrid.Size = new System.Drawing.Size(130, 24);
			this.KB_ShowYGrid.TabIndex = 49;
			this.KB_ShowYGrid.Text = "Show Y-grid";
			this.KB_ShowYGrid.CheckedChanged += new System.EventHandler(this.KB_ShowYGrid_CheckedChanged);
			// 
			// KB_AntiAlias
			// 
			this.KB_AntiAlias.Location = new System.Drawing.Point(7, 176);
			this.KB_AntiAlias.Name = "KB_AntiAlias";
			this.KB_AntiAlias.Size = new System.Drawing.Size(136, 24);
			this.KB_AntiAlias.TabIndex = 9;
			this.KB_AntiAlias.Text = "AntiAlias";
			this.KB_AntiAlias.CheckedChanged += new System.EventHandler(this.KB_AntiAlias_CheckedChanged);
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(6, 62);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(72, 23);
			this.label11.TabIndex = 0;
			this.label11.Text = "X-series";
			// 
			// CB_Grouping
			// 
			this.CB_Grouping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Grouping.DropDownWidth = 300;
			this.CB_Grouping.Location = new System.Drawing.Point(6, 30);
			this.CB_Grouping.Name = "CB_Grouping";
			this.CB_Grouping.Size = new System.Drawing.Size(138, 21);
			this.CB_Grouping.TabIndex = 1;
			this.CB_Grouping.SelectedIndexChanged += new System.EventHandler(this.CB_Grouping_SelectedIndexChanged);
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(6, 118);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(88, 23);
			this.label12.TabIndex = 0;
			this.label12.Text = "Y-series";
			// 
			// CB_YSeries
			// 
			this.CB_YSeries.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_YSeries.DropDownWidth = 300;
			this.CB_YSeries.Location = new System.Drawing.Point(6, 142);
			this.CB_YSeries.Name = "CB_YSeries";
			this.CB_YSeries.Size = new System.Drawing.Size(138, 21);
			this.CB_YSeries.TabIndex = 1;
			this.CB_YSeries.SelectedIndexChanged += new System.EventHandler(this.CB_YSeries_SelectedIndexChanged);
			// 
			// CB_XSeries
			// 
			this.CB_XSeries.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_XSeries.DropDownWidth = 300;
			this.CB_XSeries.Location = new System.Drawing.Point(8, 88);
			this.CB_XSeries.Name = "CB_XSeries";
			this.CB_XSeries.Size = new System.Drawing.Size(136, 21);
			this.CB_XSeries.TabIndex = 51;
			this.CB_XSeries.SelectedIndexChanged += new System.EventHandler(this.CB_XSeries_SelectedIndexChanged);
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(6, 6);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(80, 23);
			this.label13.TabIndex = 0;
			this.label13.Text = "Grouping";
			// 
			// TP_Task
			// 
			this.TP_Task.Controls.Add(this.LL_OpenInPowerPoint);
			this.TP_Task.Controls.Add(this.LL_OpenInEditor);
			this.TP_Task.Controls.Add(this.LL_CopyAsImage);
			this.TP_Task.Controls.Add(this.LL_SaveAsWMF);
			this.TP_Task.Controls.Add(this.LL_PrintPlot);
			this.TP_Task.Controls.Add(this.LL_SaveAsPNG);
			this.TP_Task.Location = new System.Drawing.Point(4, 22);
			this.TP_Task.Name = "TP_Task";
			this.TP_Task.Size = new System.Drawing.Size(148, 502);
			this.TP_Task.TabIndex = 1;
			this.TP_Task.Text = "Task";
			// 
			// LL_OpenInPowerPoint
			// 
			this.LL_OpenInPowerPoint.Location = new System.Drawing.Point(6, 126);
			this.LL_OpenInPowerPoint.Name = "LL_OpenInPowerPoint";
			this.LL_OpenInPowerPoint.Size = new System.Drawing.Size(128, 23);
			this.LL_OpenInPowerPoint.TabIndex = 3;
			this.LL_OpenInPowerPoint.TabStop = true;
			this.LL_OpenInPowerPoint.Text = "Open In PowerPoint";
			this.LL_OpenInPowerPoint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_OpenInPowerPoint_LinkClicked);
			// 
			// LL_OpenInEditor
			// 
			this.LL_OpenInEditor.Location = new System.Drawing.Point(6, 6);
			this.LL_OpenInEditor.Name = "LL_OpenInEditor";
			this.LL_OpenInEditor.Size = new System.Drawing.Size(117, 23);
			this.LL_OpenInEditor.TabIndex = 0;
			this.LL_OpenInEditor.TabStop = true;
			this.LL_OpenInEditor.Text = "Open In Editor";
			this.LL_OpenInEditor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_OpenInEditor_LinkClicked);
			// 
			// LL_CopyAsImage
			// 
			this.LL_CopyAsImage.Location = new System.Drawing.Point(6, 54);
			this.LL_CopyAsImage.Name = "LL_CopyAsImage";
			this.LL_CopyAsImage.Size = new System.Drawing.Size(132, 23);
			this.LL_CopyAsImage.TabIndex = 0;
			this.LL_CopyAsImage.TabStop = true;
			this.LL_CopyAsImage.Text = "Copy As Image";
			this.LL_CopyAsImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_CopyAsImage_LinkClicked);
			// 
			// LL_SaveAsWMF
			// 
			this.LL_SaveAsWMF.Location = new System.Drawing.Point(6, 102);
			this.LL_SaveAsWMF.Name = "LL_SaveAsWMF";
			this.LL_SaveAsWMF.TabIndex = 0;
			this.LL_SaveAsWMF.TabStop = true;
			this.LL_SaveAsWMF.Text = "Save As WMF";
			this.LL_SaveAsWMF.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_SaveAsWMF_LinkClicked);
			// 
			// LL_PrintPlot
			// 
			this.LL_PrintPlot.Location = new System.Drawing.Point(6, 30);
			this.LL_PrintPlot.Name = "LL_PrintPlot";
			this.LL_PrintPlot.TabIndex = 0;
			this.LL_PrintPlot.TabStop = true;
			this.LL_PrintPlot.Text = "Print";
			this.LL_PrintPlot.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Print_LinkClicked);
			// 
			// LL_SaveAsPNG
			// 
			this.LL_SaveAsPNG.Location = new System.Drawing.Point(6, 78);
			this.LL_SaveAsPNG.Name = "LL_SaveAsPNG";
			this.LL_SaveAsPNG.Size = new System.Drawing.Size(117, 23);
			this.LL_SaveAsPNG.TabIndex = 0;
			this.LL_SaveAsPNG.TabStop = true;
			this.LL_SaveAsPNG.Text = "Save As PNG";
			this.LL_SaveAsPNG.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_SaveAsPNG_LinkClicked);
			// 
			// zoomTrackBar
			// 
			this.zoomTrackBar.AutoSize = false;
			this.zoomTrackBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.zoomTrackBar.LargeChange = 10;
			this.zoomTrackBar.Location = new System.Drawing.Point(0, 504);
			this.zoomTrackBar.Maximum = 80;
			this.zoomTrackBar.Minimum = 10;
			this.zoomTrackBar.Name = "zoomTrackBar";
			this.zoomTrackBar.Size = new System.Drawing.Size(372, 24);
			this.zoomTrackBar.TabIndex = 10;
			this.zoomTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
			this.zoomTrackBar.Value = 10;
			this.zoomTrackBar.Scroll += new System.EventHandler(this.zoomTrackBar_Scroll);
			// 
			// chartControl
			// 
			this.chartControl.AutoScroll = true;
			this.chartControl.BackColor = System.Drawing.Color.White;
			this.chartControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chartControl.DragZoom = true;
			this.chartControl.Location = new System.Drawing.Point(0, 0);
			this.chartControl.Name = "chartControl";
			this.chartControl.Size = new System.Drawing.Size(372, 504);
			this.chartControl.TabIndex = 3;
			// 
			// chartPanel
			// 
			this.chartPanel.Controls.Add(this.chartControl);
			this.chartPanel.Controls.Add(this.zoomTrackBar);
			this.chartPanel.Controls.Add(this.tabControl);
			this.chartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chartPanel.Location = new System.Drawing.Point(0, 0);
			this.chartPanel.Name = "chartPanel";
			this.chartPanel.Size = new System.Drawing.Size(528, 528);
			this.chartPanel.TabIndex = 4;
			// 
			// ArrayVariableXYPlotControl
			// 
			this.Controls.Add(this.chartPanel);
			this.Name = "ArrayVariableXYPlotControl";
			this.Size = new System.Drawing.Size(528, 528);
			this.tabControl.ResumeLayout(false);
			this.TP_Layout.ResumeLayout(false);
			this.TP_Task.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.zoomTrackBar)).EndInit();
			this.chartPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private double[][] GetXYPlotData(out string[] names)
		{
			MatrixData data = viewer.Data;
			// There is one label per matrix row, so label i belongs to point i in either branch
			// below.
			names = this.data.RowNames;

			// This happens, for example, when the list holds a single column or level, because the
			// Y list then keeps no selection.
			if (CB_XSeries.SelectedIndex < 0 || CB_YSeries.SelectedIndex < 0) 
				return null;

			int xIndex = CB_XSeries.SelectedIndex;
			int yIndex = CB_YSeries.SelectedIndex;
            
			if (CB_Grouping.SelectedIndex > 0)
			{
				Collections.Factor subsetFactor = data.ColumnInfo.GetFactor(CB_Grouping.SelectedIndex - 1);

				// With grouping, each point is one row: X and Y are that row's means over the
				// columns of the chosen levels, e.g. values 2 and 4 in an X level give x = 3.
				MatrixData tempx = data[(ZALTERO.Collections.SubTableType)0, subsetFactor.GetSubset(xIndex)];
				// Row means over the X level's columns give one x per row. The row count stays the
				// same, so the labels still line up.
				double[] xData = tempx.GetRowMeans();

				MatrixData tempy = data[(ZALTERO.Collections.SubTableType)0, subsetFactor.GetSubset(yIndex)];
				double[] yData = tempy.GetRowMeans();

				return new double[][] {xData, yData};
			}
			else
			{
				// Without grouping the lists hold the column names in order, so a list index is
				// also a column index.
				double[][] indata = new double[2][];
				indata[0] = (double[])this.data.Col(xIndex);
				indata[1] = (double[])this.data.Col(yIndex);
				return indata;
			}
		}
		
		
		#region Event Handlers
		/// <summary>
		/// Track bar range 10..80 gives zoom factors 1.0 to 8.0.
		/// </summary>
		private void zoomTrackBar_Scroll(object sender, System.EventArgs e)
		{
			chartControl.Zoom(zoomTrackBar.Value/10.0);
		}

		private void KB_AntiAlias_CheckedChanged(object sender, System.EventArgs e)
		{
			chartControl.InnerControl.HighQuality = KB_AntiAlias.Checked;
		}
		
		/// <summary>
		/// Point indices are data rows. Rows in the viewer list are coloured, others are drawn
		/// translucent black.
		/// </summary>
		private class XYSerie : XYChartSerie
		{
			private string[] labels;
			private Collections.Set checkedSet;

			/// <summary>
			/// The serie has an empty name. The indices are the viewer's list rows, kept in a hash
			/// set so GetPointColor can test each point.
			/// </summary>
			public XYSerie(double[] x, double[] y, string[] labels, int[] indices) : base("", x, y)
			{
				this.labels = labels;
				shape = MarkerShape.Rectangle;
				this.checkedSet = new Collections.Set(indices, Collections.SetType.HashSet);
			}
			
			public override string GetPointToolTip(int pointIndex)
			{
				XYChartPoint point = this[pointIndex];
				// The tooltip is the row label, a carriage return, then the point's own string
				// form.
				return labels[pointIndex] + "\r" + point;
			}

			public override System.Drawing.Color GetPointColor(int pointIndex)
			{
				if (checkedSet.Contains(pointIndex))
				{
					XYChartPoint point = this[pointIndex];
					// Green when X exceeds Y, red otherwise, including X equal to Y.
					if (point.X > point.Y) 
						return Color.Green;
					else
						return Color.Red;
				}
				else
					return Color.FromArgb(100, 0, 0, 0);
			}

			/// <summary>
			/// Returns the row label for a point, the same text that opens its tooltip.
			/// </summary>
			public string GetName(int pointIndex)
			{
				return labels[pointIndex];
			}
		}

		private void CB_Grouping_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int groIndex = CB_Grouping.SelectedIndex;
			if (groIndex < 0) return;

			object[] items = null;

			// Index 0 is "(none)". Otherwise the factor is looked up by its name, which is the
			// same column that GetXYPlotData reaches by index - 1.
			if (CB_Grouping.SelectedIndex == 0)
				items = data.ColumnNames;
			else
				items = data.ColumnInfo.GetFactor(CB_Grouping.SelectedItem.ToString()).Levels;

			// Both lists get the same items, so X and Y are chosen from the same columns or
			// levels.
			CB_XSeries.BeginUpdate();
			CB_XSeries.Items.Clear();
			CB_XSeries.Items.AddRange(items);
			CB_XSeries.EndUpdate();

			CB_YSeries.BeginUpdate();
			CB_YSeries.Items.Clear();
			CB_YSeries.Items.AddRange(items);
			CB_YSeries.EndUpdate();

			// X defaults to the first item and Y to the second. With one item Y stays unselected
			// and no chart is drawn.
			if (items.Length > 0) 
				CB_XSeries.SelectedIndex = 0;
			if (items.Length > 1) 
				CB_YSeries.SelectedIndex = 1;

			// This call also draws the chart when no index changed, for example with an empty item
			// list. ShowChart then clears the chart and disables the tabs.
			ShowChart();
		}

		private void CB_XSeries_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowChart();
		}

		private void CB_YSeries_SelectedIndexChanged(object sender, EventArgs e)
		{
			ShowChart();
		}
		
		#endregion	
	
		#region Helper Functions

		private void LL_OpenInEditor_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			chartControl.InnerControl.OpenInEditor();
		}

		private void LL_Print_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			chartControl.InnerControl.Print();
		}

		private void LL_CopyAsImage_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			chartControl.InnerControl.Copy();
		}

		private void LL_SaveAsPNG_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			chartControl.InnerControl.SaveAsPNG();
		}

		private void LL_SaveAsWMF_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			chartControl.InnerControl.SaveAsWMF();
		}
		#endregion

		private void chartControl_ChartZoom(object sender, ChartZoomEventArgs e)
		{
			// Truncates, e.g. 2.37 gives 23. A factor outside 1.0..8.0 would leave the track bar
			// range and throw.
			zoomTrackBar.Value = (int)(e.ZoomFactor*10);
		}

		private void chartControl_ChartHit(object sender, ChartHitEventArgs e)
		{
			
			int[] uniquePoints = e.UniquePoints;
			// Maps data rows to viewer positions. A row with no position yields a negative index,
			// which the filter below drops.
			int[] indices = viewer.ListIndices;
			// Hit data rows become positions in the viewer list. Only non-negative results are
			// kept before selecting.
			uniquePoints = Functions.IndicesOf(indices, uniquePoints);

			uniquePoints = Functions.SubArray(uniquePoints, 
				Functions.If(uniquePoints, new If.IntGTOrEq(0)));

			// The viewer owns the selection. The chart only shows it again after RefreshSelection.
			viewer.SelectMultiple(e.ControlPressed, uniquePoints);
			// Redraws from the viewer's state so the chart mirrors its selection.
			RefreshSelection();
		}

		/// <summary>
		/// The whole chart is rebuilt, because ShowChart sets the grid only on each new XYChart.
		/// </summary>
		private void KB_ShowXGrid_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowChart();
		}

		private void KB_ShowYGrid_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowChart();
		}

		/// <summary>
		/// Unlike the other task links, this one goes through the chart object held by
		/// InnerControl.
		/// </summary>
		private void LL_OpenInPowerPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			chartControl.InnerControl.Chart.OpenInPowerPoint();
		}
	}
}

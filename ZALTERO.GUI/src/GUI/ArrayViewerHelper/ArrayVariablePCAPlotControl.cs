/*
 * Draws a two-component PCA scatter of a viewer's data matrix, with one point per row in variable
 * view or one point per column after transposing in sample view. ShowChart and the handlers read
 * the viewer and data stored by SetViewer, so SetViewer has to run before any of them. SetViewer
 * also wires the chart events, fills the grouping list and restores saved settings, and the change
 * handlers of those settings call ShowChart. ShowChart takes the matrix from GetPCAPlotData,
 * estimates two components by ALS with SVD, and plots the left vectors as a PCASerie. In variable
 * view, selection flows both ways: chart hits go to the viewer through SelectMultiple, and
 * RefreshSelection copies the viewer's selection and highlight back onto the chart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using ZALTERO.GUI.Chart;

using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace ZALTERO.GUI.ArrayViewerHelper
{
	public class ArrayVariablePCAPlotControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// dic holds previously saved settings. When it is null or empty, only the grouping is set
        /// and the other controls keep their designer states. No ShowChart then runs from here, so
        /// the chart appears only after a later ShowChart call.
        /// </summary>
        public void SetViewer(ArrayVariableControl viewer, Dictionary dic)
        {
            data = viewer.Data;
            this.viewer = viewer;
            // Starts off to match the unchecked tooltip box.
            chartControl.InnerControl.ShowToolTip = false;
            chartControl.InnerControl.ChartZoom  += new ZALTERO.GUI.Chart.ChartZoomEventHandler(chartControl_ChartZoom);
            chartControl.InnerControl.ChartHit += new ChartHitEventHandler(chartControl_ChartHit);
            chartControl.ContextMenu = null;
            CB_Grouping.BeginUpdate();
            CB_Grouping.Items.Clear();
            CB_Grouping.Items.Add("(none)");
            // The entries after "(none)" follow ColumnInfo order. The k - 1 factor lookups in
            // ShowChart and CB_Grouping_SelectedIndexChanged depend on this order.
            CB_Grouping.Items.AddRange(data.ColumnInfo.GetColumnNames());
            CB_Grouping.EndUpdate();

            // Hidden while settings are restored, because each restored value that differs from
            // the current one fires its change handler, and several of those rebuild the chart.
            this.Visible = false;
            if (dic == null || dic.Count == 0)
                CB_Grouping.SelectedIndex = 0;
            else
                UpdateSettings(dic);
            this.Visible = true;
		}

        /// <summary>
        /// Rebuilds the chart selection from the viewer by clearing series 0, selecting each of the
        /// viewer's indices, and then highlighting the viewer's list-type highlighted index.
        /// ShowChart and ChartHit both end with this call.
        /// </summary>
        public void RefreshSelection()
        {
            // Only in variable view do point indices match the viewer's list positions.
            // Sample-view points are columns and are not mirrored.
            if (!KB_SampleView.Checked)
            {
                chartControl.InnerControl.ClearSelection();
                int[] index = viewer.GetSelectedIndices();
                for (int i = 0; i < index.Length; i++)
                    chartControl.InnerControl.SelectPoint(0, index[i]);
                chartControl.InnerControl.HighlightPoint(0, viewer.GetHighlightedIndex(ArrayVariableControl.IndexType.List));
            }
        }

        /// <summary>
        /// Overwrites only these seven keys in the caller's dictionary and leaves every other key
        /// as it is. Grouping is stored as a position in the combo list, so on restore it selects
        /// whatever column then sits at that position.
        /// </summary>
        public void FetchCurrentSettings(Dictionary dic)
        {
            // These keys must match those read back in UpdateSettings.
            dic["PCA.Grouping"] = CB_Grouping.SelectedIndex;
            dic["PCA.AntiAlias"] = KB_AntiAlias.Checked;
            dic["PCA.SampleView"] = KB_SampleView.Checked;
            dic["PCA.UseCorrelation"] = KB_UseCorrelation.Checked;
            dic["PCA.ShowToolTip"] = KB_ShowToolTip.Checked;
            dic["PCA.ShowXGrid"] = KB_ShowXGrid.Checked;
            dic["PCA.ShowYGrid"] = KB_ShowYGrid.Checked;
        }

        private void UpdateSettings(Dictionary dic)
        {
            // Grouping is restored before the sample-view flag, so a ShowChart fired by that flag
            // already reads the stored grouping. The stored index must be below 1 + the number of
            // column names, or the ComboBox throws.
            CB_Grouping.SelectedIndex = dic.GetIntValue("PCA.Grouping", 0);
            // The fallback values passed here equal the designer's initial states: anti-alias off,
            // sample view off, correlation on, tooltip off and both grids on.
            KB_AntiAlias.Checked = dic.GetBoolValue("PCA.AntiAlias", false);
            // CheckedChanged fires only on an actual change, so if every stored value equals the
            // designer default, this restore triggers no ShowChart.
            KB_SampleView.Checked = dic.GetBoolValue("PCA.SampleView", false);
            // When sample view and correlation both change on restore, ShowChart runs twice. For
            // example, stored SampleView true and UseCorrelation false give one run for each
            // checkbox.
            KB_UseCorrelation.Checked = dic.GetBoolValue("PCA.UseCorrelation", true);
            KB_ShowToolTip.Checked = dic.GetBoolValue("PCA.ShowToolTip", false);
            KB_ShowXGrid.Checked = dic.GetBoolValue("PCA.ShowXGrid", true);
            KB_ShowYGrid.Checked = dic.GetBoolValue("PCA.ShowYGrid", true);
        }

        /// <summary>
        /// Builds a completely new chart every time and replaces the old one.
        /// </summary>
        public void ShowChart()
        {
            MatrixData pcaData = GetPCAPlotData();
            // PCA needs at least 3 rows and 3 columns. Smaller data clears the plot and disables
            // the option tabs.
            if (pcaData == null || pcaData.Rows <= 2 || pcaData.Cols <= 2)
            {
                chartControl.Chart.Clear();
                chartControl.InnerControl.Invalidate();
                tabControl.Enabled = false;
                return;
            }
            else
                tabControl.Enabled = true;

            CenterSpace.NMath.Core.DoubleVector pc1 = null;
            CenterSpace.NMath.Core.DoubleVector pc2 = null;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Asks for two components. The checkbox switches the normalization between
                // Correlation and NIPALS, which changes the scores, so toggling it recomputes the
                // chart.
                SVDModel model = ZALTERO.Statistics.ALS.Estimate(Logger.Empty, pcaData.Data, 2, ALSMethod.SVD, KB_UseCorrelation.Checked ? ALSNormalizationMethod.Correlation : ALSNormalizationMethod.NIPALS, 0.9, 0.9, 1e-6);
                // Left vectors hold one score per row of pcaData, so each row becomes one point:
                // variables normally, samples in sample view.
                pc1 = model[0].LeftVector;
                pc2 = model[1].LeftVector;
            }
            catch (Exception exp)
            {
                UIFunctions.ShowErrorMessage("Error", "PCA plot is not successful. Error: " + exp.Message);
                // On failure the previous chart stays in place.
                return;
            }
            finally
            {
                // Runs on success and also on the error return, so the wait cursor never stays on.
                this.Cursor = Cursors.Default;
            }

            if (pc1 == null || pc2 == null)
                return;

            XYChart chart = new XYChart();
            chart.XTitle.Visible = true;
            chart.YTitle.Visible = true;
            chart.XTitle.Text = "Comp.1";
            chart.YTitle.Text = "Comp.2";
            chart.AutoSeries = false;
            chart.TopGap = 40;
            chart.BottomGap = 50;
            chart.LeftGap = 60;
            chart.RightGap = 40;

            // Outside sample view no factor is passed, so points use the base series shape and
            // colour. The grouping combo is disabled in that mode anyway.
            if (KB_SampleView.Checked)
            {
                // Index 0 is "(none)", so combo index k maps to column factor k - 1.
                Factor factor = CB_Grouping.SelectedIndex == 0 ? null : data.ColumnInfo.GetFactor(CB_Grouping.SelectedIndex - 1);
                chart.AddSerie(new PCASerie(pcaData, pc1.ToArray(), pc2.ToArray(), (string[])pcaData.RowNames, factor));
            }
            else
                chart.AddSerie(new PCASerie(pcaData, pc1.ToArray(), pc2.ToArray(), (string[])pcaData.RowNames));
           
            // Assigning a new chart drops the previous series together with its selection state,
            // which is why the selection is reapplied next.
            chartControl.Chart = chart;

            // Re-applies the viewer's selection to the freshly built series.
            RefreshSelection();
        }

		/// <summary>
		/// Multiple and drag selection let a single hit carry several points, and ChartHit forwards
		/// them as one set.
		/// </summary>
		public ArrayVariablePCAPlotControl()
		{
			InitializeComponent();
            chartControl.InnerControl.MultipleSelect = true;
            chartControl.InnerControl.DragSelect = true;
		}		

		protected override void Dispose(bool disposing)
		{
			// components is never assigned in InitializeComponent, so it stays null and this check
			// is what keeps Dispose from failing.
			if (disposing)
                if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Main Code
		/// <summary>
		/// Lays out the option tabs docked right, the zoom track bar docked bottom and the chart
		/// filling the rest. CB_Grouping and LL_CopySelection start disabled, and only
		/// KB_SampleView_CheckedChanged enables them.
		/// </summary>
		private void InitializeComponent()
		{
            this.tabControl = new System.Windows.Forms.TabControl();
            this.TP_Layout = new System.Windows.Forms.TabPage();
            this.KB_ShowXGrid = new System.Windows.Forms.CheckBox();
            this.KB_ShowYGrid = new System.Windows.Forms.CheckBox();
            this.KB_ShowToolTip = new System.Windows.Forms.CheckBox();
            this.KB_AntiAlias = new System.Windows.Forms.CheckBox();
            this.CB_Grouping = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.KB_SampleView = new System.Windows.Forms.CheckBox();
            this.KB_UseCorrelation = new System.Windows.Forms.CheckBox();
            this.TP_Task = new System.Windows.Forms.TabPage();
            this.LL_OpenInPowerPoint = new System.Windows.Forms.LinkLabel();
            this.LL_SaveAsWMF = new System.Windows.Forms.LinkLabel();
            this.LL_CopyAsImage = new System.Windows.Forms.LinkLabel();
            this.LL_CopySelection = new System.Windows.Forms.LinkLabel();
            this.LL_OpenInEditor = new System.Windows.Forms.LinkLabel();
            this.LL_Print = new System.Windows.Forms.LinkLabel();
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
            this.tabControl.Location = new System.Drawing.Point(388, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(156, 472);
            this.tabControl.TabIndex = 3;
            // 
            // TP_Layout
            // 
            this.TP_Layout.Controls.Add(this.KB_ShowXGrid);
            this.TP_Layout.Controls.Add(this.KB_ShowYGrid);
            this.TP_Layout.Controls.Add(this.KB_ShowToolTip);
            this.TP_Layout.Controls.Add(this.KB_AntiAlias);
            this.TP_Layout.Controls.Add(this.CB_Grouping);
            this.TP_Layout.Controls.Add(this.label17);
            this.TP_Layout.Controls.Add(this.KB_SampleView);
            this.TP_Layout.Controls.Add(this.KB_UseCorrelation);
            this.TP_Layout.Location = new System.Drawing.Point(4, 22);
            this.TP_Layout.Name = "TP_Layout";
            this.TP_Layout.Size = new System.Drawing.Size(148, 446);
            this.TP_Layout.TabIndex = 0;
            this.TP_Layout.Text = "Layout";
            // 
            // KB_ShowXGrid
            // 
            this.KB_ShowXGrid.Checked = true;
            this.KB_ShowXGrid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_ShowXGrid.Location = new System.Drawing.Point(6, 127);
            this.KB_ShowXGrid.Name = "KB_ShowXGrid";
            this.KB_ShowXGrid.Size = new System.Drawing.Size(130, 24);
            this.KB_ShowXGrid.TabIndex = 52;
            this.KB_ShowXGrid.Text = "Show X-grid";
            // 
            // KB_ShowYGrid
            // 
            this.KB_ShowYGrid.Checked = true;
            this.KB_ShowYGrid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_ShowYGrid.Location = new System.Drawing.Point(6, 159);
            this.KB_ShowYGrid.Name = "KB_ShowYGrid";
            this.KB_ShowYGrid.Size = new System.Drawing.Size(130, 24);
            this.KB_ShowYGrid.TabIndex = 51;
            this.KB_ShowYGrid.Text = "Show Y-grid";
            // 
            // KB_ShowToolTip
            // 
            this.KB_ShowToolTip.Location = new System.Drawing.Point(6, 96);
            this.KB_ShowToolTip.Name = "KB_ShowToolTip";
            this.KB_ShowToolTip.Size = new System.Drawing.Size(120, 24);
            this.KB_ShowToolTip.TabIndex = 9;
            this.KB_ShowToolTip.Text = "Show tooltip";
            this.KB_ShowToolTip.CheckedChanged += new System.EventHandler(this.KB_ShowToolTip_CheckedChanged);
            // 
            // KB_AntiAlias
            // 
            this.KB_AntiAlias.Location = new System.Drawing.Point(6, 6);
            this.KB_AntiAlias.Name = "KB_AntiAlias";
            this.KB_AntiAlias.Size = new System.Drawing.Size(136, 24);
            this.KB_AntiAlias.TabIndex = 6;
            this.KB_AntiAlias.Text = "AntiAlias";
            this.KB_AntiAlias.CheckedChanged += new System.EventHandler(this.KB_AntiAlias_CheckedChanged);
            // 
            // CB_Grouping
            // 
            this.CB_Grouping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Grouping.DropDownWidth = 300;
            this.CB_Grouping.Enabled = false;
            this.CB_Grouping.Location = new System.Drawing.Point(6, 216);
            this.CB_Grouping.Name = "CB_Grouping";
            this.CB_Grouping.Size = new System.Drawing.Size(138, 21);
            this.CB_Grouping.TabIndex = 1;
            this.CB_Grouping.SelectedIndexChanged += new System.EventHandler(this.CB_Grouping_SelectedIndexChanged);
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(6, 192);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(126, 23);
            this.label17.TabIndex = 0;
            this.label17.Text = "Color by grouping";
            // 
            // KB_SampleView
            // 
            this.KB_SampleView.Location = new System.Drawing.Point(6, 36);
            this.KB_SampleView.Name = "KB_SampleView";
            this.KB_SampleView.Size = new System.Drawing.Size(120, 24);
            this.KB_SampleView.TabIndex = 9;
            this.KB_SampleView.Text = "Sample view";
            this.KB_SampleView.CheckedChanged += new System.EventHandler(this.KB_SampleView_CheckedChanged);
            // 
            // KB_UseCorrelation
            // 
            this.KB_UseCorrelation.Checked = true;
            this.KB_UseCorrelation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_UseCorrelation.Location = new System.Drawing.Point(6, 66);
            this.KB_UseCorrelation.Name = "KB_UseCorrelation";
            this.KB_UseCorrelation.Size = new System.Drawing.Size(136, 24);
            this.KB_UseCorrelation.TabIndex = 9;
            this.KB_UseCorrelation.Text = "Use corr. matrix";
            this.KB_UseCorrelation.CheckedChanged += new System.EventHandler(this.KB_UseCorrelation_CheckedChanged);
            // 
            // TP_Task
            // 
            this.TP_Task.Controls.Add(this.LL_OpenInPowerPoint);
            this.TP_Task.Controls.Add(this.LL_SaveAsWMF);
            this.TP_Task.Controls.Add(this.LL_CopyAsImage);
            this.TP_Task.Controls.Add(this.LL_CopySelection);
            this.TP_Task.Controls.Add(this.LL_OpenInEditor);
            this.TP_Task.Controls.Add(this.LL_Print);
            this.TP_Task.Controls.Add(this.LL_SaveAsPNG);
            this.TP_Task.Location = new System.Drawing.Point(4, 22);
            this.TP_Task.Name = "TP_Task";
            this.TP_Task.Size = new System.Drawing.Size(148, 446);
            this.TP_Task.TabIndex = 1;
            this.TP_Task.Text = "Task";
            // 
            // LL_OpenInPowerPoint
            // 
            this.LL_OpenInPowerPoint.Location = new System.Drawing.Point(6, 150);
            this.LL_OpenInPowerPoint.Name = "LL_OpenInPowerPoint";
            this.LL_OpenInPowerPoint.Size = new System.Drawing.Size(128, 23);
            this.LL_OpenInPowerPoint.TabIndex = 2;
            this.LL_OpenInPowerPoint.TabStop = true;
            this.LL_OpenInPowerPoint.Text = "Open In PowerPoint";
            this.LL_OpenInPowerPoint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_OpenInPowerPoint_LinkClicked);
            // 
            // LL_SaveAsWMF
            // 
            this.LL_SaveAsWMF.Location = new System.Drawing.Point(6, 126);
            this.LL_SaveAsWMF.Name = "LL_SaveAsWMF";
            this.LL_SaveAsWMF.TabIndex = 0;
            this.LL_SaveAsWMF.TabStop = true;
            this.LL_SaveAsWMF.Text = "Save As WMF";
            this.LL_SaveAsWMF.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_SaveAsWMF_LinkClicked);
            // 
            // LL_CopyAsImage
            // 
            this.LL_CopyAsImage.Location = new System.Drawing.Point(6, 78);
            this.LL_CopyAsImage.Name = "LL_CopyAsImage";
            this.LL_CopyAsImage.Size = new System.Drawing.Size(132, 23);
            this.LL_CopyAsImage.TabIndex = 0;
            this.LL_CopyAsImage.TabStop = true;
            this.LL_CopyAsImage.Text = "Copy As Image";
            this.LL_CopyAsImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_CopyAsImage_LinkClicked);
            // 
            // LL_CopySelection
            // 
            this.LL_CopySelection.Enabled = false;
            this.LL_CopySelection.Location = new System.Drawing.Point(6, 6);
            this.LL_CopySelection.Name = "LL_CopySelection";
            this.LL_CopySelection.Size = new System.Drawing.Size(128, 23);
            this.LL_CopySelection.TabIndex = 1;
            this.LL_CopySelection.TabStop = true;
            this.LL_CopySelection.Text = "Copy Selection";
            this.LL_CopySelection.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_CopySelection_LinkClicked);
            // 
            // LL_OpenInEditor
            // 
            this.LL_OpenInEditor.Location = new System.Drawing.Point(6, 30);
            this.LL_OpenInEditor.Name = "LL_OpenInEditor";
            this.LL_OpenInEditor.TabIndex = 0;
            this.LL_OpenInEditor.TabStop = true;
            this.LL_OpenInEditor.Text = "Open In Editor";
            this.LL_OpenInEditor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_OpenInEditor_LinkClicked);
            // 
            // LL_Print
            // 
            this.LL_Print.Location = new System.Drawing.Point(6, 54);
            this.LL_Print.Name = "LL_Print";
            this.LL_Print.TabIndex = 0;
            this.LL_Print.TabStop = true;
            this.LL_Print.Text = "Print";
            this.LL_Print.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Print_LinkClicked);
            // 
            // LL_SaveAsPNG
            // 
            this.LL_SaveAsPNG.Location = new System.Drawing.Point(6, 102);
            this.LL_SaveAsPNG.Name = "LL_SaveAsPNG";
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
            this.zoomTrackBar.Location = new System.Drawing.Point(0, 448);
            this.zoomTrackBar.Maximum = 80;
            this.zoomTrackBar.Minimum = 10;
            this.zoomTrackBar.Name = "zoomTrackBar";
            this.zoomTrackBar.Size = new System.Drawing.Size(388, 24);
            this.zoomTrackBar.TabIndex = 7;
            this.zoomTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.zoomTrackBar.Value = 10;
            this.zoomTrackBar.Scroll += new System.EventHandler(this.zoomTrackBar_Scroll);
            // 
            // chartControl
            // 
            this.chartControl.AutoScroll = true;
            this.chartControl.BackColor = System.Drawing.Color.White;
            this.chartControl.DragZoom = true;
            this.chartControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartControl.Location = new System.Drawing.Point(0, 0);
            this.chartControl.Name = "chartControl";
            this.chartControl.Size = new System.Drawing.Size(388, 448);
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
            this.chartPanel.Size = new System.Drawing.Size(544, 472);
            this.chartPanel.TabIndex = 4;
            // 
            // ArrayVariablePCAPlotControl
            // 
            this.Controls.Add(this.chartPanel);
            this.Name = "ArrayVariablePCAPlotControl";
            this.Size = new System.Drawing.Size(544, 472);
            this.tabControl.ResumeLayout(false);
            this.TP_Layout.ResumeLayout(false);
            this.TP_Task.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.zoomTrackBar)).EndInit();
            this.chartPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }


		#endregion
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Both fields are set by SetViewer. data is always the full matrix, never the row subset.
        /// </summary>
        private ArrayVariableControl viewer;
        /// <summary>
        /// Subsetting rows leaves the columns of data intact. Because of that, a sample-view point
        /// index is also a valid column index for data.ColumnInfo factors and data.ColumnNames.
        /// </summary>
        private MatrixData data;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.CheckBox KB_ShowToolTip;
        private System.Windows.Forms.Panel chartPanel;
        private System.Windows.Forms.LinkLabel LL_OpenInEditor;
        private System.Windows.Forms.LinkLabel LL_Print;
        private System.Windows.Forms.LinkLabel LL_SaveAsPNG;
        private System.Windows.Forms.LinkLabel LL_SaveAsWMF;
        private System.Windows.Forms.LinkLabel LL_CopyAsImage;
        private System.Windows.Forms.LinkLabel LL_CopySelection;
        private System.Windows.Forms.CheckBox KB_SampleView;
        private System.Windows.Forms.CheckBox KB_AntiAlias;
        private System.Windows.Forms.ComboBox CB_Grouping;
        private System.Windows.Forms.CheckBox KB_UseCorrelation;
        private System.Windows.Forms.TrackBar zoomTrackBar;
        private ZALTERO.GUI.Chart.ScChartControl chartControl;        
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage TP_Layout;
        private System.Windows.Forms.TabPage TP_Task;
        private System.Windows.Forms.CheckBox KB_ShowXGrid;
        private System.Windows.Forms.CheckBox KB_ShowYGrid;
        private System.Windows.Forms.LinkLabel LL_OpenInPowerPoint;

        /// <summary>
        /// Point series that can colour and label each point by its level code in a grouping
        /// factor.
        /// </summary>
        private class PCASerie : ZALTERO.GUI.Chart.XYChartSerie
        {
            /// <summary>
            /// The matrix the points were computed from, possibly transposed. Tooltips read its
            /// RowInfo using the point index.
            /// </summary>
            MatrixData data;
            Font font = new Font("Tahoma", 8);
            /// <summary>
            /// One label per point, indexed by point position.
            /// </summary>
            string[] labels;
            /// <summary>
            /// One colour per factor level, indexed by level code.
            /// </summary>
            Color[] colors;
            Factor factor;
            /// <summary>
            /// True only while a non-null factor is set. While it is false, shapes and colours fall
            /// back to the base series.
            /// </summary>
            bool autoColor = false;

            /// <summary>
            /// Used for variable view, so autoColor stays false.
            /// </summary>
            public PCASerie(MatrixData data, double[] x, double[] y, string[] labels) : base("", x, y)
            {
                this.data = data;
                this.labels = labels;
            }

            public PCASerie(MatrixData data, double[] x, double[] y, string[] labels, Factor factor)
                : base("", x, y)
            {
                this.data = data;
                this.labels = labels;
                autoColor = (factor != null);
                SetColors(factor);
            }

            /// <summary>
            /// Can be called on a live series to recolour it. A null factor switches auto colouring
            /// off and leaves the old colors array unused.
            /// </summary>
            public void SetColors(Factor factor)
            {
                this.factor = factor;
                autoColor = (factor != null);
                // GetPointColor indexes this array by level code, so every code the factor returns
                // must be below LevelNo.
                if (autoColor)
                    colors = DrawingFunctions.GetAutoColors(factor.LevelNo, true);
            }

            /// <summary>
            /// Each point is drawn as text showing its level code plus one, so code 0 is drawn as
            /// "1" in the 8-point font.
            /// </summary>
            public override IMarkerShape GetPointShape(int pointIndex)
            {
                if (autoColor)
                    return new MarkerShape((factor.GetCode(pointIndex) + 1).ToString(), font, false);
                else
                    return base.GetPointShape(pointIndex);
            }

            /// <summary>
            /// Builds one line with the point's label, then one "name=value" line per RowInfo
            /// column for that point's row, and joins the lines with carriage returns.
            /// </summary>
            public override string GetPointToolTip(int pointIndex)
            {
                XYChartPoint point = this[pointIndex];
                StringList sl = new StringList();
                sl.Add(labels[pointIndex]);
                for (int i = 0; i < data.RowInfo.Cols; i++)
                    sl.Add(data.RowInfo.GetColumnName(i) + "=" + data.RowInfo[pointIndex, i]);
                string[] str = sl.ToArray();
                // Keeps only the first 15 lines, so the label plus at most 14 row-info values.
                if (str.Length > 15)
                    str = Functions.SubArray(str, new Subset(15));
                return Functions.ToString(str, "\r");
            }

            public override Color GetPointColor(int pointIndex)
            {
                if (autoColor)
                {
                    int code = factor.GetCode(pointIndex);
                    return colors[code];
                }
                else
                    return base.GetPointColor(pointIndex);
            }

            public string GetName(int pointIndex)
            {
                return labels[pointIndex];
            }
        }

        /// <summary>
        /// Returns the matrix that PCA runs on: the viewer's listed rows, or all rows when the
        /// viewer uses full indices. In sample view the result is transposed so that samples become
        /// rows.
        /// </summary>
        private MatrixData GetPCAPlotData()
        {
            MatrixData dat = data;
            // The row subset keeps plotted point i equal to viewer list position i, which
            // RefreshSelection and ChartHit rely on.
            if (!viewer.FullIndices)
                dat = data[SubTableType.SubRows, new Subset(viewer.ListIndices)];
            if (KB_SampleView.Checked)
                return dat.Transpose();
            else
                return dat;
        }

        void KB_AntiAlias_CheckedChanged(object sender, System.EventArgs e)
        {
            // Only changes rendering quality, so no PCA is recomputed.
            chartControl.InnerControl.HighQuality = KB_AntiAlias.Checked;
        }

        void KB_SampleView_CheckedChanged(object sender, System.EventArgs e)
        {
            bool isSampleView = KB_SampleView.Checked;
            // Copying selection and grouping apply only to sample view, where points are columns.
            LL_CopySelection.Enabled = isSampleView;
            CB_Grouping.Enabled = isSampleView;
            ShowChart();
        }

        void KB_UseCorrelation_CheckedChanged(object sender, EventArgs e)
        {
            // The normalization choice changes the component scores, so the chart is rebuilt from
            // scratch.
            ShowChart();
        }

        void CB_Grouping_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No series exists before the first successful ShowChart or after a clear, and then
            // there is nothing to recolour.
            if (chartControl.Chart.SerieNo == 0)
                return;

            Factor factor = CB_Grouping.SelectedIndex == 0 ? null : data.ColumnInfo.GetFactor(CB_Grouping.SelectedIndex - 1);
            XYChart chart = chartControl.Chart as XYChart;
            // The cast holds because ShowChart adds exactly one series, always a PCASerie.
            PCASerie serie = (PCASerie)chart[0];
            // Recolours the existing series without recomputing the PCA.
            serie.SetColors(factor);
            chartControl.InnerControl.Invalidate();
        }

        void LL_ClearSelection_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            chartControl.InnerControl.ClearSelection();
        }

        void LL_CopySelection_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Copies the names of the selected sample-view points, that is, the selected columns
            // of data, through TextData.CopyAll.
            StringList buffer = new StringList();
            string[] varnames = (string[])data.ColumnNames;
            // Point indices are positions among data's columns, valid only in sample view.
            int[] index = chartControl.Chart[0].GetSelectedPoints();
            TextData dat = new TextData(Functions.SubArray(varnames, new Subset(index)));
            dat.CopyAll();
        }

        void zoomTrackBar_Scroll(object sender, System.EventArgs e)
        {
            // Track bar range 10 to 80 maps to zoom 1.0 to 8.0, e.g. 25 gives 2.5.
            chartControl.Zoom(zoomTrackBar.Value / 10.0);
        }

        /// <summary>
        /// This link and the other Task-tab links below each hand their action straight to the
        /// chart's inner control.
        /// </summary>
        void LL_OpenInEditor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            chartControl.InnerControl.OpenInEditor();
        }

        void LL_Print_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            chartControl.InnerControl.Print();
        }

        void LL_CopyAsImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            chartControl.InnerControl.Copy();
        }

        void LL_SaveAsPNG_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            chartControl.InnerControl.SaveAsPNG();
        }

        void LL_SaveAsWMF_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            chartControl.InnerControl.SaveAsWMF();
        }

        void chartControl_ChartZoom(object sender, ChartZoomEventArgs e)
        {
            // Inverse of the track bar mapping: zoom 2.5 gives 25. The result must stay within 10
            // to 80 for the assignment.
            zoomTrackBar.Value = (int)(e.ZoomFactor * 10);
        }

        void chartControl_ChartHit(object sender, ChartHitEventArgs e)
        {
            // Sample-view points are not viewer rows, so they are not pushed to the viewer.
            if (KB_SampleView.Checked)
                return;
            // UniquePoints are positions in the plotted rows, which GetPCAPlotData keeps equal to
            // the viewer's list positions.
            int[] index = e.UniquePoints;
            // ControlPressed lets the viewer extend rather than replace its selection. The chart
            // is then redrawn from the viewer's state.
            viewer.SelectMultiple(e.ControlPressed, index);
            RefreshSelection();
        }

        private void KB_ShowToolTip_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the chart's tooltip flag in step with the checkbox. SetViewer first set the
            // flag to false to match the checkbox's unchecked designer state.
            chartControl.InnerControl.ShowToolTip = KB_ShowToolTip.Checked;
        }

        private void LL_OpenInPowerPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            chartControl.InnerControl.Chart.OpenInPowerPoint();
        }
	}
}

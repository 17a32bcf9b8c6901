/*
 * Shows the rows of the viewer's selected data as line profiles in an XY chart. Option controls
 * sit on a Layout tab and export links on a Task tab. SetViewer must run before any option
 * changes, because ShowChart reads viewer and data. Most option handlers call ShowChart, which
 * fetches the selection and replaces the control's chart with a freshly built XYChart. Titles,
 * anti-aliasing and zoom change the existing chart or control in place. Chart clicks and zooms
 * flow back to the viewer's highlight and the track bar, and the two settings methods store and
 * restore options in a Dictionary under "Profile." keys.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.GUI.Chart;
using ZALTERO.Statistics;

using Dictionary=ZALTERO.Collections.Dictionary;
using Image=System.Drawing.Image;
using Point=System.Drawing.Point;

namespace ZALTERO.GUI.ArrayViewerHelper
{
    public class ArrayVariableProfileControl : UserControl
    {
        /// <summary>
        /// Supplies the selected rows and the highlighted index, and receives highlight changes
        /// from chart clicks. It is null until SetViewer runs.
        /// </summary>
        private ArrayVariableControl viewer;
        /// <summary>
        /// The viewer's matrix as captured in SetViewer. It gives the grouping column names, their
        /// types and the factor levels used as numeric x positions.
        /// </summary>
        private MatrixData data;
        private Label label28;
        private Label label29;
        private Panel chartPanel;
        private LinkLabel LL_OpenInEditor;
        private LinkLabel LL_CopyAsImage;
        private LinkLabel LL_Print;
        private LinkLabel LL_SaveAsPNG;
        private LinkLabel LL_SaveAsWMF;
        private TextBox TB_YTitle;
        private CheckBox KB_AntiAlias;
        private TextBox TB_XTitle;
        /// <summary>
        /// Its value is ten times the chart zoom factor, kept in step in both directions by the two
        /// zoom handlers.
        /// </summary>
        private TrackBar zoomTrackBar;
        /// <summary>
        /// Wraps the inner chart control. ShowChart swaps its Chart on every rebuild, while zoom
        /// and render quality stay on the control and so outlive rebuilds.
        /// </summary>
        private ScChartControl profileChartControl;
        private TabControl tabControl;
        private TabPage TP_Layout;
        private TabPage TP_Task;
        private Label label1;
        /// <summary>
        /// Item positions encode columns: index 0 is no grouping and index n is column n - 1.
        /// </summary>
        private ComboBox CB_Grouping;
        private CheckBox KB_ShowMarkers;
        private CheckBox KB_ShowErrorBars;
        private CheckBox KB_UseZScores;
        private CheckBox KB_ShowXGrid;
        private CheckBox KB_ShowYGrid;
        private CheckBox KB_HighlightSelection;
        private LinkLabel LL_OpenInPowerPoint;
        private NumericUpDown NUD_AxisRotate;
        private Label label2;
        private CheckBox KB_NumericXAxis;
        private CheckBox KB_ShowLegend;

        /// <summary>
        /// Sets up the chart control, fills the grouping list and restores saved settings. viewer
        /// and data are assigned first because the handlers fired while restoring settings read
        /// them.
        /// </summary>
        public void SetViewer(ArrayVariableControl viewer, Dictionary dic)
        {
            this.viewer = viewer;
            this.data = viewer.Data;
            profileChartControl.InnerControl.ShowToolTip = true;
            profileChartControl.InnerControl.MultipleSelect = true;
            profileChartControl.DragZoom = true;
            // These events feed clicks and zooms on the chart back into this control's handlers.
            profileChartControl.InnerControl.ChartHit += profileChartControl_ChartHit;
            profileChartControl.InnerControl.ChartZoom += profileChartControl_ChartZoom;
            profileChartControl.ContextMenu = null;

            // Update Grouping
            CB_Grouping.BeginUpdate();
            // Clearing first keeps the item positions in line with the current data's columns. It
            // also resets SelectedIndex to -1, so the later assignment is always a change.
            CB_Grouping.Items.Clear();
            // Item 0 means no grouping, so every other item index is the column index plus one.
            CB_Grouping.Items.Add("(none)");
            CB_Grouping.Items.AddRange(data.ColumnInfo.GetColumnNames());
            CB_Grouping.EndUpdate();

            // The control stays hidden while restored settings fire their handlers, each of which
            // can rebuild the chart.
            Visible = false;
            // Update Settings
            if (dic == null || dic.Count == 0)
                CB_Grouping.SelectedIndex = 0;
            else
                UpdateSettings(dic);
            // The grouping handler has already run by this point, because the index moved away
            // from -1, so the chart and the enabled states of the dependent checkboxes are set.
            Visible = true;
        }

        /// <summary>
        /// Key names must stay identical to those read in UpdateSettings, including the odd
        /// "Profile.KB_ShowMarkers".
        /// </summary>
        public void FetchCurrentSettings(Dictionary dic)
        {
            // The raw item index is stored, so it only means the same column when restored against
            // the same column list.
            dic["Profile.Grouping"] = CB_Grouping.SelectedIndex;
            dic["Profile.AntiAlias"] = KB_AntiAlias.Checked;
            dic["Profile.UseZScores"] = KB_UseZScores.Checked;
            dic["Profile.KB_ShowMarkers"] = KB_ShowMarkers.Checked;
            dic["Profile.ShowErrorBars"] = KB_ShowErrorBars.Checked;
            dic["Profile.ShowLegend"] = KB_ShowLegend.Checked;
            dic["Profile.ShowXGrid"] = KB_ShowXGrid.Checked;
            dic["Profile.ShowYGrid"] = KB_ShowYGrid.Checked;
            dic["Profile.HighlightSelection"] = KB_HighlightSelection.Checked;
            dic["Profile.XTitle"] = TB_XTitle.Text;
            dic["Profile.YTitle"] = TB_YTitle.Text;
        }

        /// <summary>
        /// Keys must match FetchCurrentSettings. Defaults match the designer's initial values. Each
        /// assignment raises its changed handler, most of which rebuild the chart through
        /// ShowChart.
        /// </summary>
        private void UpdateSettings(Dictionary dic)
        {
            // The saved index must be below the current item count, which is the column count plus
            // one. ComboBox throws for an out-of-range index.
            CB_Grouping.SelectedIndex = dic.GetIntValue("Profile.Grouping", 0);
            KB_AntiAlias.Checked = dic.GetBoolValue("Profile.AntiAlias", false);
            KB_UseZScores.Checked = dic.GetBoolValue("Profile.UseZScores", false);
            KB_ShowMarkers.Checked = dic.GetBoolValue("Profile.KB_ShowMarkers", false);
            KB_ShowErrorBars.Checked = dic.GetBoolValue("Profile.ShowErrorBars", false);
            KB_ShowLegend.Checked = dic.GetBoolValue("Profile.ShowLegend", false);
            KB_ShowXGrid.Checked = dic.GetBoolValue("Profile.ShowXGrid", true);
            KB_ShowYGrid.Checked = dic.GetBoolValue("Profile.ShowYGrid", true);
            KB_HighlightSelection.Checked = dic.GetBoolValue("Profile.HighlightSelection", true);
            TB_XTitle.Text = dic.GetStringValue("Profile.XTitle", "Sample");
            TB_YTitle.Text = dic.GetStringValue("Profile.YTitle", "Level");
        }

        /// <summary>
        /// Rebuilds the chart exactly as an option change does; nothing here is cached.
        /// </summary>
        public void RefreshSelection()
        {
            ShowChart();
        }

        /// <summary>
        /// Rebuilds the whole chart from the current selection and options. Every option handler
        /// calls this.
        /// </summary>
        public void ShowChart()
        {
            // Filled by GetSelectedData alongside the main matrix. It is used only for the
            // error-bar overloads of SetData.
            MatrixData lowdata;
            // With no grouping the column argument is -1. lowdata is only passed to the chart when
            // error bars are drawn.
            MatrixData matrixData = viewer.GetSelectedData(
                KB_UseZScores.Checked,
                (CB_Grouping.SelectedIndex > 0),
                CB_Grouping.SelectedIndex - 1,
                out lowdata);

            // With nothing to plot, the option tabs are disabled and no chart is built.
            if (matrixData == null || matrixData.Rows == 0)
            {
                // The error string is shown in place of a chart. Clear drops the old series so
                // stale profiles do not remain, and Invalidate forces the repaint.
                profileChartControl.Chart.ErrorString = "No variables selected";
                profileChartControl.Chart.Clear();
                profileChartControl.InnerControl.Invalidate();
                // Disabling the tab control greys out both tabs, so the Task links cannot export
                // an empty chart.
                tabControl.Enabled = false;
                return;
            }

            // Compared with each row number in the series loop below. A value that matches no row
            // leaves every series unselected.
            int hiIndex = viewer.GetHighlightedIndex(
                ArrayVariableControl.IndexType.Selection);

            tabControl.Enabled = true;
            // A new chart each time means no series, selection or axis state carries over from the
            // previous build.
            XYChart chart = new XYChart();

            chart.Legend.Visible = KB_ShowLegend.Checked;
            chart.XTitle.Visible = true;
            chart.YTitle.Visible = true;
            // Trimmed the same way as the in-place title handlers, so a rebuild shows the same
            // text.
            chart.XTitle.Text = TB_XTitle.Text.Trim();
            chart.YTitle.Text = TB_YTitle.Text.Trim();
            chart.Axis.VerticalRotation = (double) NUD_AxisRotate.Value;
            chart.TopGap = 40;
            chart.LeftGap = 80;
            chart.BottomGap = 70;
            chart.RightGap = 40;

            // The numeric axis applies only to a numeric grouping column. The factor levels become
            // the x positions.
            int grouping = CB_Grouping.SelectedIndex;
            if (grouping > 0 &&
                data.ColumnInfo.GetColumnType(grouping - 1) == TableColumnType.Numeric
                && KB_NumericXAxis.Checked)
            {
                // Each factor level becomes an x coordinate. For example, levels 0, 5 and 20 place
                // the points at those distances apart rather than evenly spaced.
                double[] offsets = Functions.CopyToDoubleArray(data.ColumnInfo.GetFactor(grouping - 1).Levels);
                // A disabled checkbox keeps its Checked state, so grouping is tested again here.
                if (KB_ShowErrorBars.Checked && CB_Grouping.SelectedIndex > 0)
                    chart.SetData(matrixData, lowdata, offsets);
                else
                    chart.SetData(matrixData, offsets);
            }
            else
            {
                if (KB_ShowErrorBars.Checked && CB_Grouping.SelectedIndex > 0)
                    chart.SetData(matrixData, lowdata);
                else
                    chart.SetData(matrixData);
            }

            // Series are indexed by row number, so series i must belong to row i, the same
            // numbering hiIndex uses.
            for (int i = 0; i < matrixData.Rows; i++)
            {
                // With markers off, every series loses its shape. The cast assumes SetData
                // produced XYChartSerie items.
                if (!KB_ShowMarkers.Checked)
                    ((XYChartSerie) chart[i]).Shape = MarkerShape.None;
                if (KB_HighlightSelection.Checked && i == hiIndex)
                    chart[i].SetSelected(true);
            }

            chart.AutoBottomGap = true;
            chart.AutoSeries = true;
            // Grid visibility is applied on every rebuild from the checkboxes, since the new chart
            // does not know the previous one's settings.
            chart.Axis.SetXGridShown(KB_ShowXGrid.Checked);
            chart.Axis.SetYGridShown(KB_ShowYGrid.Checked);
            // The chart is configured fully before it is handed to the control, which then shows
            // it.
            profileChartControl.Chart = chart;
        }

        #region Class code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Only the designer controls are built here. No chart exists until SetViewer triggers the
        /// first ShowChart.
        /// </summary>
        public ArrayVariableProfileControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LL_OpenInEditor = new LinkLabel();
            this.LL_CopyAsImage = new LinkLabel();
            this.LL_Print = new LinkLabel();
            this.LL_SaveAsPNG = new LinkLabel();
            this.LL_SaveAsWMF = new LinkLabel();
            this.TB_YTitle = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.KB_AntiAlias = new System.Windows.Forms.CheckBox();
            this.label29 = new System.Windows.Forms.Label();
            this.TB_XTitle = new System.Windows.Forms.TextBox();
            this.zoomTrackBar = new TrackBar();
            this.profileChartControl = new ScChartControl();
            this.chartPanel = new Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.TP_Layout = new System.Windows.Forms.TabPage();
            this.KB_NumericXAxis = new CheckBox();
            this.NUD_AxisRotate = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.KB_ShowXGrid = new System.Windows.Forms.CheckBox();
            this.KB_ShowYGrid = new System.Windows.Forms.CheckBox();
            this.CB_Grouping = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.KB_ShowMarkers = new System.Windows.Forms.CheckBox();
            this.KB_ShowErrorBars = new System.Windows.Forms.CheckBox();
            this.KB_UseZScores = new System.Windows.Forms.CheckBox();
            this.KB_HighlightSelection = new System.Windows.Forms.CheckBox();
            this.KB_ShowLegend = new System.Windows.Forms.CheckBox();
            this.TP_Task = new System.Windows.Forms.TabPage();
            this.LL_OpenInPowerPoint = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.zoomTrackBar)).BeginInit();
            this.chartPanel.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.TP_Layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_AxisRotate)).BeginInit();
            this.TP_Task.SuspendLayout();
            this.SuspendLayout();
            // 
            // LL_OpenInEditor
            // 
            this.LL_OpenInEditor.Location = new System.Drawing.Point(6, 6);
            this.LL_OpenInEditor.Name = "LL_OpenInEditor";
            this.LL_OpenInEditor.Size = new System.Drawing.Size(128, 23);
            this.LL_OpenInEditor.TabIndex = 0;
            this.LL_OpenInEditor.TabStop = true;
            this.LL_OpenInEditor.Text = "Open In Editor";
            this.LL_OpenInEditor.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LL_OpenChartInEditor_LinkClicked);
            // 
            // LL_CopyAsImage
            // 
            this.LL_CopyAsImage.Location = new System.Drawing.Point(6, 30);
            this.LL_CopyAsImage.Name = "LL_CopyAsImage";
            this.LL_CopyAsImage.Size = new System.Drawing.Size(128, 23);
            this.LL_CopyAsImage.TabIndex = 0;
            this.LL_CopyAsImage.TabStop = true;
            this.LL_CopyAsImage.Text = "Copy As Image";
            this.LL_CopyAsImage.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LL_CopyChartAsImage_LinkClicked);
            // 
            // LL_Print
            // 
            this.LL_Print.Location = new System.Drawing.Point(6, 54);
            this.LL_Print.Name = "LL_Print";
            this.LL_Print.Size = new System.Drawing.Size(128, 23);
            this.LL_Print.TabIndex = 0;
            this.LL_Print.TabStop = true;
            this.LL_Print.Text = "Print";
            this.LL_Print.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LL_PrintChart_LinkClicked);
            // 
            // LL_SaveAsPNG
            // 
            this.LL_SaveAsPNG.Location = new System.Drawing.Point(6, 78);
            this.LL_SaveAsPNG.Name = "LL_SaveAsPNG";
            this.LL_SaveAsPNG.Size = new System.Drawing.Size(128, 23);
            this.LL_SaveAsPNG.TabIndex = 0;
            this.LL_SaveAsPNG.TabStop = true;
            this.LL_SaveAsPNG.Text = "Save As PNG";
            this.LL_SaveAsPNG.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LL_SaveChartAsPNG_LinkClicked);
            // 
            // LL_SaveAsWMF
            // 
            this.LL_SaveAsWMF.Location = new System.Drawing.Point(6, 102);
            this.LL_SaveAsWMF.Name = "LL_SaveAsWMF";
            this.LL_SaveAsWMF.Size = new System.Drawing.Size(128, 23);
            this.LL_SaveAsWMF.TabIndex = 0;
            this.LL_SaveAsWMF.TabStop = true;
            this.LL_SaveAsWMF.Text = "Save As WMF";
            this.LL_SaveAsWMF.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LL_ChartSaveAsWMF_LinkClicked);
            // 
            // TB_YTitle
            // 
            this.TB_YTitle.Location = new System.Drawing.Point(63, 92);
            this.TB_YTitle.Name = "TB_YTitle";
            this.TB_YTitle.Size = new System.Drawing.Size(80, 20);
            this.TB_YTitle.TabIndex = 7;
            this.TB_YTitle.Text = "Level";
            this.TB_YTitle.TextChanged += new System.EventHandler(this.TB_ChartYTitle_TextChanged);
            // 
            // label28
            // 
            this.label28.Location = new System.Drawing.Point(6, 96);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(45, 23);
            this.label28.TabIndex = 6;
            this.label28.Text = "YTitle";
            // 
            // KB_AntiAlias
            // 
            this.KB_AntiAlias.Location = new System.Drawing.Point(7, 149);
            this.KB_AntiAlias.Name = "KB_AntiAlias";
            this.KB_AntiAlias.Size = new System.Drawing.Size(136, 24);
            this.KB_AntiAlias.TabIndex = 3;
            this.KB_AntiAlias.Text = "AntiAlias";
            this.KB_AntiAlias.CheckedChanged += new System.EventHandler(this.KB_ChartAntiAlias_CheckedChanged);
            // 
            // label29
            // 
            this.label29.Location = new System.Drawing.Point(6, 66);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(45, 23);
            this.label29.TabIndex = 6;
            this.label29.Text = "XTitle";
            // 
            // TB_XTitle
            // 
            this.TB_XTitle.Location = new System.Drawing.Point(63, 64);
            this.TB_XTitle.Name = "TB_XTitle";
            this.TB_XTitle.Size = new System.Drawing.Size(80, 20);
            this.TB_XTitle.TabIndex = 7;
            this.TB_XTitle.Text = "Sample";
            this.TB_XTitle.TextChanged += new System.EventHandler(this.TB_ChartXTitle_TextChanged);
            // 
            // zoomTrackBar
            // 
            this.zoomTrackBar.AutoSize = false;
            this.zoomTrackBar.Dock = DockStyle.Bottom;
            this.zoomTrackBar.LargeChange = 10;
            this.zoomTrackBar.Location = new System.Drawing.Point(0, 416);
            this.zoomTrackBar.Maximum = 80;
            this.zoomTrackBar.Minimum = 10;
            this.zoomTrackBar.Name = "zoomTrackBar";
            this.zoomTrackBar.Size = new System.Drawing.Size(292, 24);
            this.zoomTrackBar.TabIndex = 4;
            this.zoomTrackBar.TickStyle = TickStyle.None;
            this.zoomTrackBar.Value = 10;
            this.zoomTrackBar.Scroll += new System.EventHandler(this.chartZoomTrackBar_Scroll);
            // 
            // profileChartControl
            // 
            this.profileChartControl.AutoScroll = true;
            this.profileChartControl.BackColor = System.Drawing.Color.White;
            this.profileChartControl.Dock = DockStyle.Fill;
            this.profileChartControl.DragZoom = false;
            this.profileChartControl.Location = new System.Drawing.Point(0, 0);
            this.profileChartControl.Name = "profileChartControl";
            this.profileChartControl.Size = new System.Drawing.Size(292, 416);
            this.profileChartControl.TabIndex = 3;
            // 
            // chartPanel
            // 
            this.chartPanel.Controls.Add(this.profileChartControl);
            this.chartPanel.Controls.Add(this.zoomTrackBar);
            this.chartPanel.Dock = DockStyle.Fill;
            this.chartPanel.Location = new System.Drawing.Point(0, 0);
            this.chartPanel.Name = "chartPanel";
            this.chartPanel.Size = new System.Drawing.Size(292, 440);
            this.chartPanel.TabIndex = 5;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.TP_Layout);
            this.tabControl.Controls.Add(this.TP_Task);
            this.tabControl.Dock = DockStyle.Right;
            this.tabControl.Location = new System.Drawing.Point(292, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(156, 440);
            this.tabControl.TabIndex = 2;
            // 
            // TP_Layout
            // 
            this.TP_Layout.Controls.Add(this.KB_NumericXAxis);
            this.TP_Layout.Controls.Add(this.NUD_AxisRotate);
            this.TP_Layout.Controls.Add(this.label2);
            this.TP_Layout.Controls.Add(this.KB_ShowXGrid);
            this.TP_Layout.Controls.Add(this.KB_ShowYGrid);
            this.TP_Layout.Controls.Add(this.CB_Grouping);
            this.TP_Layout.Controls.Add(this.KB_AntiAlias);
            this.TP_Layout.Controls.Add(this.TB_XTitle);
            this.TP_Layout.Controls.Add(this.label29);
            this.TP_Layout.Controls.Add(this.label28);
            this.TP_Layout.Controls.Add(this.TB_YTitle);
            this.TP_Layout.Controls.Add(this.label1);
            this.TP_Layout.Controls.Add(this.KB_ShowMarkers);
            this.TP_Layout.Controls.Add(this.KB_ShowErrorBars);
            this.TP_Layout.Controls.Add(this.KB_UseZScores);
            this.TP_Layout.Controls.Add(this.KB_HighlightSelection);
            this.TP_Layout.Controls.Add(this.KB_ShowLegend);
            this.TP_Layout.Location = new System.Drawing.Point(4, 22);
            this.TP_Layout.Name = "TP_Layout";
            this.TP_Layout.Size = new System.Drawing.Size(148, 414);
            this.TP_Layout.TabIndex = 0;
            this.TP_Layout.Text = "Layout";
            // 
            // KB_NumericXAxis
            // 
            this.KB_NumericXAxis.Location = new System.Drawing.Point(7, 373);
            this.KB_NumericXAxis.Name = "KB_NumericXAxis";
            this.KB_NumericXAxis.Size = new System.Drawing.Size(138, 24);
            this.KB_NumericXAxis.TabIndex = 54;
            this.KB_NumericXAxis.Text = "Numeric x-axis";
            this.KB_NumericXAxis.CheckedChanged += new System.EventHandler(this.KB_NumericXAxis_CheckedChanged);
            // 
            // NUD_AxisRotate
            // 
            this.NUD_AxisRotate.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.NUD_AxisRotate.Location = new System.Drawing.Point(64, 121);
            this.NUD_AxisRotate.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.NUD_AxisRotate.Name = "NUD_AxisRotate";
            this.NUD_AxisRotate.Size = new System.Drawing.Size(80, 20);
            this.NUD_AxisRotate.TabIndex = 53;
            this.NUD_AxisRotate.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.NUD_AxisRotate.ValueChanged += new System.EventHandler(this.NUD_AxisRotate_ValueChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(7, 123);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 16);
            this.label2.TabIndex = 52;
            this.label2.Text = "Rotate";
            // 
            // KB_ShowXGrid
            // 
            this.KB_ShowXGrid.Checked = true;
            this.KB_ShowXGrid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_ShowXGrid.Location = new System.Drawing.Point(7, 289);
            this.KB_ShowXGrid.Name = "KB_ShowXGrid";
            this.KB_ShowXGrid.Size = new System.Drawing.Size(136, 24);
            this.KB_ShowXGrid.TabIndex = 10;
            this.KB_ShowXGrid.Text = "Show X-grid";
            this.KB_ShowXGrid.CheckedChanged += new System.EventHandler(this.KB_ShowXGrid_CheckedChanged);
            // 
            // KB_ShowYGrid
            // 
            this.KB_ShowYGrid.Checked = true;
            this.KB_ShowYGrid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_ShowYGrid.Location = new System.Drawing.Point(7, 317);
            this.KB_ShowYGrid.Name = "KB_ShowYGrid";
            this.KB_ShowYGrid.Size = new System.Drawing.Size(136, 24);
            this.KB_ShowYGrid.TabIndex = 9;
            this.KB_ShowYGrid.Text = "Show Y-grid";
            this.KB_ShowYGrid.CheckedChanged += new System.EventHandler(this.KB_ShowYGrid_CheckedChanged);
            // 
            // CB_Grouping
            // 
            this.CB_Grouping.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CB_Grouping.DropDownWidth = 300;
            this.CB_Grouping.Location = new System.Drawing.Point(6, 32);
            this.CB_Grouping.Name = "CB_Grouping";
            this.CB_Grouping.Size = new System.Drawing.Size(138, 21);
            this.CB_Grouping.TabIndex = 8;
            this.CB_Grouping.SelectedIndexChanged += new System.EventHandler(this.CB_Grouping_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 23);
            this.label1.TabIndex = 6;
            this.label1.Text = "Grouping";
            // 
            // KB_ShowMarkers
            // 
            this.KB_ShowMarkers.Location = new System.Drawing.Point(7, 205);
            this.KB_ShowMarkers.Name = "KB_ShowMarkers";
            this.KB_ShowMarkers.Size = new System.Drawing.Size(136, 24);
            this.KB_ShowMarkers.TabIndex = 3;
            this.KB_ShowMarkers.Text = "Show markers";
            this.KB_ShowMarkers.CheckedChanged += new System.EventHandler(this.KB_ShowMarkers_CheckedChanged);
            // 
            // KB_ShowErrorBars
            // 
            this.KB_ShowErrorBars.Enabled = false;
            this.KB_ShowErrorBars.Location = new System.Drawing.Point(7, 233);
            this.KB_ShowErrorBars.Name = "KB_ShowErrorBars";
            this.KB_ShowErrorBars.Size = new System.Drawing.Size(136, 24);
            this.KB_ShowErrorBars.TabIndex = 3;
            this.KB_ShowErrorBars.Text = "Show error bars";
            this.KB_ShowErrorBars.CheckedChanged += new System.EventHandler(this.KB_ShowErrorBars_CheckedChanged);
            // 
            // KB_UseZScores
            // 
            this.KB_UseZScores.Location = new System.Drawing.Point(7, 177);
            this.KB_UseZScores.Name = "KB_UseZScores";
            this.KB_UseZScores.Size = new System.Drawing.Size(136, 24);
            this.KB_UseZScores.TabIndex = 3;
            this.KB_UseZScores.Text = "Use z-scores";
            this.KB_UseZScores.CheckedChanged += new System.EventHandler(this.KB_UseZScores_CheckedChanged);
            // 
            // KB_HighlightSelection
            // 
            this.KB_HighlightSelection.Checked = true;
            this.KB_HighlightSelection.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_HighlightSelection.Location = new System.Drawing.Point(7, 345);
            this.KB_HighlightSelection.Name = "KB_HighlightSelection";
            this.KB_HighlightSelection.Size = new System.Drawing.Size(136, 24);
            this.KB_HighlightSelection.TabIndex = 9;
            this.KB_HighlightSelection.Text = "Highlight selection";
            this.KB_HighlightSelection.CheckedChanged += new System.EventHandler(this.KB_HighlightSelection_CheckedChanged);
            // 
            // KB_ShowLegend
            // 
            this.KB_ShowLegend.Location = new System.Drawing.Point(7, 261);
            this.KB_ShowLegend.Name = "KB_ShowLegend";
            this.KB_ShowLegend.Size = new System.Drawing.Size(136, 24);
            this.KB_ShowLegend.TabIndex = 3;
            this.KB_ShowLegend.Text = "Show legend";
            this.KB_ShowLegend.CheckedChanged += new System.EventHandler(this.KB_ShowLegend_CheckedChanged);
            // 
            // TP_Task
            // 
            this.TP_Task.Controls.Add(this.LL_SaveAsPNG);
            this.TP_Task.Controls.Add(this.LL_SaveAsWMF);
            this.TP_Task.Controls.Add(this.LL_CopyAsImage);
            this.TP_Task.Controls.Add(this.LL_Print);
            this.TP_Task.Controls.Add(this.LL_OpenInEditor);
            this.TP_Task.Controls.Add(this.LL_OpenInPowerPoint);
            this.TP_Task.Location = new System.Drawing.Point(4, 22);
            this.TP_Task.Name = "TP_Task";
            this.TP_Task.Size = new System.Drawing.Size(148, 414);
            this.TP_Task.TabIndex = 1;
            this.TP_Task.Text = "Task";
            // 
            // LL_OpenInPowerPoint
            // 
            this.LL_OpenInPowerPoint.Location = new System.Drawing.Point(6, 126);
            this.LL_OpenInPowerPoint.Name = "LL_OpenInPowerPoint";
            this.LL_OpenInPowerPoint.Size = new System.Drawing.Size(128, 23);
            this.LL_OpenInPowerPoint.TabIndex = 0;
            this.LL_OpenInPowerPoint.TabStop = true;
            this.LL_OpenInPowerPoint.Text = "Open In PowerPoint";
            this.LL_OpenInPowerPoint.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LL_OpenInPowerPoint_LinkClicked);
            // 
            // ArrayVariableProfileControl
            // 
            this.Controls.Add(this.chartPanel);
            this.Controls.Add(this.tabControl);
            this.Name = "ArrayVariableProfileControl";
            this.Size = new System.Drawing.Size(448, 440);
            ((System.ComponentModel.ISupportInitialize)(this.zoomTrackBar)).EndInit();
            this.chartPanel.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.TP_Layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.NUD_AxisRotate)).EndInit();
            this.TP_Task.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The track bar runs from 10 to 80, giving zoom factors 1.0 to 8.0; for example, 25 gives
        /// 2.5.
        /// </summary>
        private void chartZoomTrackBar_Scroll(object sender, EventArgs e)
        {
            profileChartControl.Zoom(zoomTrackBar.Value / 10.0);
        }

        /// <summary>
        /// Only the render quality changes; the chart is not rebuilt.
        /// </summary>
        private void KB_ChartAntiAlias_CheckedChanged(object sender, EventArgs e)
        {
            profileChartControl.InnerControl.HighQuality = KB_AntiAlias.Checked;
        }

        /// <summary>
        /// Updates the title of the existing chart in place instead of rebuilding it.
        /// </summary>
        private void TB_ChartXTitle_TextChanged(object sender, EventArgs e)
        {
            // ShowChart reads this same text box, so the edited title also survives later
            // rebuilds. InvalidateXTitle repaints just the title area.
            profileChartControl.Chart.XTitle.Text = TB_XTitle.Text.Trim();
            profileChartControl.InnerControl.InvalidateXTitle();
        }

        /// <summary>
        /// Updates the title of the existing chart in place instead of rebuilding it.
        /// </summary>
        private void TB_ChartYTitle_TextChanged(object sender, EventArgs e)
        {
            // As with the x title, the next rebuild reads the text box again, so the edit
            // persists.
            profileChartControl.Chart.YTitle.Text = TB_YTitle.Text.Trim();
            profileChartControl.InnerControl.InvalidateYTitle();
        }

        private void LL_ClearChartSelection_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            profileChartControl.InnerControl.ClearSelection();
        }

        private void LL_OpenChartInEditor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The Task links hand the current chart to the inner control's own commands. They do
            // not touch the data or rebuild anything.
            profileChartControl.InnerControl.OpenInEditor();
        }

        private void LL_CopyChartAsImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            profileChartControl.InnerControl.Copy();
        }

        private void LL_PrintChart_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            profileChartControl.InnerControl.Print();
        }

        private void LL_SaveChartAsPNG_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            profileChartControl.InnerControl.SaveAsPNG();
        }

        private void LL_ChartSaveAsWMF_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            profileChartControl.InnerControl.SaveAsWMF();
        }

        /// <summary>
        /// Only the last series in the hit list is passed on. An empty hit leaves the highlight
        /// unchanged.
        /// </summary>
        private void profileChartControl_ChartHit(object sender, ChartHitEventArgs e)
        {
            // Series indices equal row numbers of the selection, as the series loop keeps. For
            // example, hits on series 2 and 5 highlight row 5 in the viewer.
            int[] ss = e.UniqueSeries;
            if (ss.Length > 0)
                viewer.SetHighlightedIndex(ss[ss.Length - 1]);
        }

        /// <summary>
        /// This is the inverse of the track-bar mapping; a factor of 2.57 gives 25, because the
        /// cast truncates. TrackBar throws if the result falls outside 10 to 80.
        /// </summary>
        private void profileChartControl_ChartZoom(object sender, ChartZoomEventArgs e)
        {
            zoomTrackBar.Value = (int) (e.ZoomFactor*10.0);
        }

        private void SetXTitle(string title)
        {
            // Setting Text raises TB_ChartXTitle_TextChanged, which pushes the title into the
            // current chart without a rebuild.
            TB_XTitle.Text = title;
        }

        private void KB_ShowLegend_CheckedChanged(object sender, EventArgs e)
        {
            // This and the handlers below simply rebuild, so every option takes effect through
            // ShowChart's full read of the controls.
            ShowChart();
        }

        private void KB_NumericXAxis_CheckedChanged(object sender, EventArgs e)
        {
            ShowChart();
        }

        private void NUD_AxisRotate_ValueChanged(object sender, EventArgs e)
        {
            ShowChart();
        }

        private void LL_OpenInPowerPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            profileChartControl.InnerControl.Chart.OpenInPowerPoint();
        }

        private void KB_HighlightSelection_CheckedChanged(object sender, EventArgs e)
        {
            ShowChart();
        }

        private void KB_ShowErrorBars_CheckedChanged(object sender, EventArgs e)
        {
            ShowChart();
        }

        private void KB_ShowMarkers_CheckedChanged(object sender, EventArgs e)
        {
            ShowChart();
        }

        private void KB_ShowAllColumns_CheckedChanged(object sender, EventArgs e)
        {
            ShowChart();
        }

        private void KB_UseZScores_CheckedChanged(object sender, EventArgs e)
        {
            ShowChart();
        }

        /// <summary>
        /// Error bars need a grouping. A numeric x-axis needs a grouping column of numeric type.
        /// </summary>
        private void CB_Grouping_SelectedIndexChanged(object sender, EventArgs e)
        {
            int grouping = CB_Grouping.SelectedIndex;
            // Disabling the error-bar box does not uncheck it, which is why ShowChart tests the
            // grouping index again before drawing bars.
            KB_ShowErrorBars.Enabled = (grouping > 0);
            // Example: item 3 maps to column 2. If that column is numeric the axis option is
            // offered; otherwise it is disabled, though it keeps any Checked state, which
            // ShowChart guards with its own type test.
            if (grouping > 0)
                if (data.ColumnInfo.GetColumnType(grouping - 1) == TableColumnType.Numeric)
                    KB_NumericXAxis.Enabled = true;
                else
                    KB_NumericXAxis.Enabled = false;
            else
                KB_NumericXAxis.Enabled = false;
            // Enabled states are set before the rebuild, so the chart and the options agree when
            // it draws.
            ShowChart();
        }

        private void KB_ShowXGrid_CheckedChanged(object sender, EventArgs e)
        {
            ShowChart();
        }

        private void KB_ShowYGrid_CheckedChanged(object sender, EventArgs e)
        {
            ShowChart();
        }

        /// <summary>
        /// Uses the grouping column's name as the x title, or "Sample" when nothing is grouped.
        /// </summary>
        private void SetXTitle()
        {
            if (CB_Grouping.SelectedIndex > 0)
                SetXTitle(CB_Grouping.SelectedItem.ToString());
            else
                SetXTitle("Sample");
        }
    }
}

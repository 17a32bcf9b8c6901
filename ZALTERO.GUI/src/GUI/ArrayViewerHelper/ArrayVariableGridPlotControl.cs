/*
 * Shows one small chart per item in the viewer's displayed list inside a ChartGrid, with a tabbed
 * settings panel beside it. SetViewer fills the title, grouping and series lists from the viewer's
 * data and then applies stored settings or defaults. ShowChart then creates one GridChartProvider
 * per listed item, and each provider builds its chart from the control's current widgets, data and
 * gap fields whenever the grid asks for it. Selection flows both ways: grid hits go to
 * viewer.SelectOne, and RefreshSelection copies the viewer's selected and highlighted indices back
 * into the grid. FetchCurrentSettings and UpdateSettings save and restore the panel through a
 * shared dictionary.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALTERO.Collections;
using ZALTERO.Statistics;
using ZALTERO.GUI;
using ZALTERO.GUI.Chart;

namespace ZALTERO.GUI.ArrayViewerHelper
{
	/// <summary>
	/// A grid of small line or column charts, one for each item listed by the viewer, with its
	/// settings panel.
	/// </summary>
	public class ArrayVariableGridPlotControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Source of the displayed list, the chart data and the selection; it is null until
		/// SetViewer, so ShowChart, RefreshSelection and chart building throw if called before it.
		/// </summary>
		ArrayVariableControl viewer;
		/// <summary>
		/// The viewer's Data captured in SetViewer; it only feeds the combo lists, the series
		/// levels and the RowInfo titles, while chart values come through viewer.GetDataAt.
		/// </summary>
		MatrixData data;

		/// <summary>
		/// Position in the displayed list of the chart whose title is drawn highlighted; -1 means
		/// none.
		/// </summary>
		int highlightedChartIndex = -1;

		/// <summary>
		/// Gaps in pixels passed to every chart; they change with title text, gap dragging and
		/// restored settings.
		/// </summary>
		int topGap = 30;
		/// <summary>
		/// Clearing the X title also resets this to 30, the same as its start value.
		/// </summary>
		int bottomGap = 30;
		/// <summary>
		/// Starts at 30, although clearing the Y title or restoring without a stored value gives
		/// 40.
		/// </summary>
		int leftGap = 30;
		/// <summary>
		/// No title handler touches the top and right gaps; only gap dragging and restored settings
		/// change them.
		/// </summary>
		int rightGap = 15;

		private System.Windows.Forms.ContextMenu CM_ChartGrid;
		private System.Windows.Forms.MenuItem menuItem2;
		private ZALTERO.GUI.Chart.ChartGrid chartGrid;
		private System.Windows.Forms.MenuItem MI_CopyLegend;
		private System.Windows.Forms.LinkLabel LL_OpenInEditor;
		private System.Windows.Forms.LinkLabel LL_OpenInExcel;
		private System.Windows.Forms.LinkLabel LL_Print;
		private System.Windows.Forms.LinkLabel LL_OpenInPowerPoint;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage TP_Layout;
		private System.Windows.Forms.TabPage TP_Task;
		/// <summary>
		/// Editable list of column counts; typed values are checked in CB_Cols_Validating and may
		/// be appended to the list.
		/// </summary>
		private System.Windows.Forms.ComboBox CB_Cols;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.CheckBox KB_AntiAlias;
		private System.Windows.Forms.MenuItem MI_CopySelection;
		private System.Windows.Forms.MenuItem MI_PrintSelection;
		private System.Windows.Forms.MenuItem MI_ViewFullScreen;
		private System.Windows.Forms.CheckBox KB_ShowLegend;
		private System.Windows.Forms.CheckBox KB_ShowErrorBars;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox CB_Gallery;
		private System.Windows.Forms.ComboBox CB_ScaledBy;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// Item 0 is "(none)" and item k stands for ColumnInfo column k - 1; CB_Serie uses the same
		/// layout.
		/// </summary>
		private System.Windows.Forms.ComboBox CB_Grouping;
		private System.Windows.Forms.TabPage TP_Misc;
		private System.Windows.Forms.GroupBox GB_Visibility;
		private System.Windows.Forms.CheckBox KB_ShowXGrid;
		private System.Windows.Forms.CheckBox KB_ShowYGrid;
		/// <summary>
		/// Holds one checkable item per level of the chosen series factor; the check state of item
		/// r decides whether series r is drawn.
		/// </summary>
		private JListView LV_Visibility;
		private System.Windows.Forms.GroupBox GB_Data;
		private System.Windows.Forms.Panel P_Grouping;
		private System.Windows.Forms.GroupBox GB_Appearance;
		private System.Windows.Forms.GroupBox GB_Title;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.TextBox TB_XTitle;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TB_YTitle;
		private System.Windows.Forms.Label label27;
		/// <summary>
		/// Holds "(name)", the RowInfo column names, then "(none)", as filled in SetViewer.
		/// </summary>
		private System.Windows.Forms.ComboBox CB_Title;
		private System.Windows.Forms.ComboBox CB_Serie;
		private System.Windows.Forms.MenuItem MI_OpenInPowerPoint;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown NUD_AxisRotate;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The grid has no data until SetViewer and ShowChart are called.
		/// </summary>
		public ArrayVariableGridPlotControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null) components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			CM_ChartGrid = new System.Windows.Forms.ContextMenu();
			MI_CopySelection = new System.Windows.Forms.MenuItem();
			MI_CopyLegend = new System.Windows.Forms.MenuItem();
			MI_OpenInPowerPoint = new System.Windows.Forms.MenuItem();
			MI_PrintSelection = new System.Windows.Forms.MenuItem();
			menuItem2 = new System.Windows.Forms.MenuItem();
			MI_ViewFullScreen = new System.Windows.Forms.MenuItem();
			tabControl = new System.Windows.Forms.TabControl();
			TP_Layout = new System.Windows.Forms.TabPage();
			GB_Appearance = new System.Windows.Forms.GroupBox();
			NUD_AxisRotate = new System.Windows.Forms.NumericUpDown();
			label19 = new System.Windows.Forms.Label();
			KB_AntiAlias = new System.Windows.Forms.CheckBox();
			KB_ShowXGrid = new System.Windows.Forms.CheckBox();
			CB_Cols = new System.Windows.Forms.ComboBox();
			KB_ShowErrorBars = new System.Windows.Forms.CheckBox();
			KB_ShowLegend = new System.Windows.Forms.CheckBox();
			KB_ShowYGrid = new System.Windows.Forms.CheckBox();
			label4 = new System.Windows.Forms.Label();
			GB_Data = new System.Windows.Forms.GroupBox();
			P_Grouping = new System.Windows.Forms.Panel();
			label25 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			CB_Serie = new System.Windows.Forms.ComboBox();
			CB_Grouping = new System.Windows.Forms.ComboBox();
			CB_Gallery = new System.Windows.Forms.ComboBox();
			label3 = new System.Windows.Forms.Label();
			CB_ScaledBy = new System.Windows.Forms.ComboBox();
			label2 = new System.Windows.Forms.Label();
			GB_Title = new System.Windows.Forms.GroupBox();
			label26 = new System.Windows.Forms.Label();
			TB_XTitle = new System.Windows.Forms.TextBox();
			label1 = new System.Windows.Forms.Label();
			TB_YTitle = new System.Windows.Forms.TextBox();
			label27 = new System.Windows.Forms.Label();
			CB_Title = new System.Windows.Forms.ComboBox();
			TP_Misc = new System.Windows.Forms.TabPage();
			GB_Visibility = new System.Windows.Forms.GroupBox();
			LV_Visibility = new ZALTERO.GUI.JListView();
			TP_Task = new System.Windows.Forms.TabPage();
			LL_OpenInEditor = new System.Windows.Forms.LinkLabel();
			LL_OpenInExcel = new System.Windows.Forms.LinkLabel();
			LL_Print = new System.Windows.Forms.LinkLabel();
			LL_OpenInPowerPoint = new System.Windows.Forms.LinkLabel();
			chartGrid = new ZALTERO.GUI.Chart.ChartGrid();
			tabControl.SuspendLayout();
			TP_Layout.SuspendLayout();
			GB_Appearance.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(NUD_AxisRotate)).BeginInit();
			GB_Data.SuspendLayout();
			P_Grouping.SuspendLayout();
			GB_Title.SuspendLayout();
			TP_Misc.SuspendLayout();
			GB_Visibility.SuspendLayout();
			TP_Task.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(chartGrid)).BeginInit();
			SuspendLayout();
			// 
			// CM_ChartGrid
			// 
			CM_ChartGrid.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			MI_CopySelection,
			MI_CopyLegend,
			MI_OpenInPowerPoint,
			MI_PrintSelection,
			menuItem2,
			MI_ViewFullScreen});
			// 
			// MI_CopySelection
			// 
			MI_CopySelection.Index = 0;
			MI_CopySelection.Text = "Copy As Image";
			MI_CopySelection.Click += new System.EventHandler(MI_CopySelection_Click);
			// 
			// MI_CopyLegend
			// 
			MI_CopyLegend.Index = 1;
			MI_CopyLegend.Text = "Copy Legend";
			MI_CopyLegend.Click += new System.EventHandler(MI_CopyLegend_Click);
			// 
			// MI_OpenInPowerPoint
			// 
			MI_OpenInPowerPoint.Index = 2;
			MI_OpenInPowerPoint.Text = "Open In PowerPoint";
			MI_OpenInPowerPoint.Click += new System.EventHandler(MI_OpenInPowerPoint_Click);
			// 
			// MI_PrintSelection
			// 
			MI_PrintSelection.Index = 3;
			MI_PrintSelection.Text = "Print";
			MI_PrintSelection.Click += new System.EventHandler(MI_PrintSelection_Click);
			// 
			// menuItem2
			// 
			menuItem2.Index = 4;
			menuItem2.Text = "-";
			// 
			// MI_ViewFullScreen
			// 
			MI_ViewFullScreen.Index = 5;
			MI_ViewFullScreen.Text = "View Full Screen";
			MI_ViewFullScreen.Click += new System.EventHandler(MI_ViewFullScreen_Click);
			// 
			// tabControl
			// 
			tabControl.Controls.Add(TP_Layout);
			tabControl.Controls.Add(TP_Misc);
			tabControl.Controls.Add(TP_Task);
			tabControl.Dock = System.Windows.Forms.DockStyle.Right;
			tabControl.Location = new System.Drawing.Point(372, 0);
			tabControl.Name = "tabControl";
			tabControl.SelectedIndex = 0;
			tabControl.Size = new System.Drawing.Size(156, 640);
			tabControl.TabIndex = 4;
			// 
			// TP_Layout
			// 
			TP_Layout.Controls.Add(GB_Appearance);
			TP_Layout.Controls.Add(GB_Data);
			TP_Layout.Controls.Add(GB_Title);
			TP_Layout.Location = new System.Drawing.Point(4, 22);
			TP_Layout.Name = "TP_Layout";
			TP_Layout.Size = new System.Drawing.Size(148, 614);
			TP_Layout.TabIndex = 1;
			TP_Layout.Text = "Layout";
			// 
			// GB_Appearance
			// 
			GB_Appearance.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			GB_Appearance.Controls.Add(NUD_AxisRotate);
			GB_Appearance.Controls.Add(label19);
			GB_Appearance.Controls.Add(KB_AntiAlias);
			GB_Appearance.Controls.Add(KB_ShowXGrid);
			GB_Appearance.Controls.Add(CB_Cols);
			GB_Appearance.Controls.Add(KB_ShowErrorBars);
			GB_Appearance.Controls.Add(KB_ShowLegend);
			GB_Appearance.Controls.Add(KB_ShowYGrid);
			GB_Appearance.Controls.Add(label4);
			GB_Appearance.Location = new System.Drawing.Point(0, 272);
			GB_Appearance.Name = "GB_Appearance";
			GB_Appearance.Size = new System.Drawing.Size(148, 336);
			GB_Appearance.TabIndex = 50;
			GB_Appearance.TabStop = false;
			GB_Appearance.Text = "Appearance";
			// 
			// NUD_AxisRotate
			// 
			NUD_AxisRotate.Increment = new System.Decimal(new int[] {
			15,
			0,
			0,
			0});
			NUD_AxisRotate.Location = new System.Drawing.Point(71, 49);
			NUD_AxisRotate.Maximum = new System.Decimal(new int[] {
			90,
			0,
			0,
			0});
			NUD_AxisRotate.Name = "NUD_AxisRotate";
			NUD_AxisRotate.Size = new System.Drawing.Size(72, 20);
			NUD_AxisRotate.TabIndex = 49;
			NUD_AxisRotate.Value = new System.Decimal(new int[] {
			60,
			0,
			0,
			0});
			NUD_AxisRotate.ValueChanged += new System.EventHandler(NUD_AxisRotate_ValueChanged);
			// 
			// label19
			// 
			label19.Location = new System.Drawing.Point(8, 24);
			label19.Name = "label19";
			label19.Size = new System.Drawing.Size(57, 16);
			label19.TabIndex = 27;
			label19.Text = "Column";
			// 
			// KB_AntiAlias
			// 
			KB_AntiAlias.Location = new System.Drawing.Point(10, 73);
			KB_AntiAlias.Name = "KB_AntiAlias";
			KB_AntiAlias.Size = new System.Drawing.Size(130, 24);
			KB_AntiAlias.TabIndex = 15;
			KB_AntiAlias.Text = "AntiAlias";
			KB_AntiAlias.CheckedChanged += new System.EventHandler(KB_AntiAlias_CheckedChanged);
			// 
			// KB_ShowXGrid
			// 
			KB_ShowXGrid.Checked = true;
			KB_ShowXGrid.CheckState = System.Windows.Forms.CheckState.Checked;
			KB_ShowXGrid.Location = new System.Drawing.Point(10, 157);
			KB_ShowXGrid.Name = "KB_ShowXGrid";
			KB_ShowXGrid.Size = new System.Drawing.Size(130, 24);
			KB_ShowXGrid.TabIndex = 48;
			KB_ShowXGrid.Text = "Show X-grid";
			KB_ShowXGrid.CheckedChanged += new System.EventHandler(KB_ShowXGrid_CheckedChanged);
			// 
			// CB_Cols
			// 
			CB_Cols.ItemHeight = 13;
			CB_Cols.Items.AddRange(new object[] {
			"1",
			"2",
			"3",
			"4",
			"5"});
			CB_Cols.Location = new System.Drawing.Point(70, 21);
			CB_Cols.Name = "CB_Cols";
			CB_Cols.Size = new System.Drawing.Size(72, 21);
			CB_Cols.TabIndex = 19;
			CB_Cols.Text = "2";
			CB_Cols.Validating += new System.ComponentModel.CancelEventHandler(CB_Cols_Validating);
			CB_Cols.SelectedIndexChanged += new System.EventHandler(CB_Cols_SelectedIndexChanged);
			// 
			// KB_ShowErrorBars
			// 
			KB_ShowErrorBars.Enabled = false;
			KB_ShowErrorBars.Location = new System.Drawing.Point(10, 129);
			KB_ShowErrorBars.Name = "KB_ShowErrorBars";
			KB_ShowErrorBars.Size = new System.Drawing.Size(130, 24);
			KB_ShowErrorBars.TabIndex = 36;
			KB_ShowErrorBars.Text = "Show error bars";
			KB_ShowErrorBars.CheckedChanged += new System.EventHandler(KB_ShowErrorBars_CheckedChanged);
			// 
			// KB_ShowLegend
			// 
			KB_ShowLegend.Location = new System.Drawing.Point(10, 101);
			KB_ShowLegend.Name = "KB_ShowLegend";
			KB_ShowLegend.Size = new System.Drawing.Size(130, 24);
			KB_ShowLegend.TabIndex = 35;
			KB_ShowLegend.Text = "Show legend";
			KB_ShowLegend.CheckedChanged += new System.EventHandler(KB_ShowLegend_CheckedChanged);
			// 
			// KB_ShowYGrid
			// 
			KB_ShowYGrid.Checked = true;
			KB_ShowYGrid.CheckState = System.Windows.Forms.CheckState.Checked;
			KB_ShowYGrid.Location = new System.Drawing.Point(10, 185);
			KB_ShowYGrid.Name = "KB_ShowYGrid";
			KB_ShowYGrid.Size = new System.Drawing.Size(130, 24);
			KB_ShowYGrid.TabIndex = 47;
			KB_ShowYGrid.Text = "Show Y-grid";
			KB_ShowYGrid.CheckedChanged += new System.EventHandler(KB_ShowYGrid_CheckedChanged);
			// 
			// label4
			// 
			label4.Location = new System.Drawing.Point(8, 51);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(48, 16);
			label4.TabIndex = 27;
			label4.Text = "Rotate";
			// 
			// GB_Data
			// 
			GB_Data.Controls.Add(P_Grouping);
			GB_Data.Controls.Add(CB_Gallery);
			GB_Data.Controls.Add(label3);
			GB_Data.Controls.Add(CB_ScaledBy);
			GB_Data.Controls.Add(label2);
			GB_Data.Location = new System.Drawing.Point(0, 0);
			GB_Data.Name = "GB_Data";
			GB_Data.Size = new System.Drawing.Size(148, 168);
			GB_Data.TabIndex = 49;
			GB_Data.TabStop = false;
			GB_Data.Text = "Data";
			// 
			// P_Grouping
			// 
			P_Grouping.Controls.Add(label25);
			P_Grouping.Controls.Add(label5);
			P_Grouping.Controls.Add(CB_Serie);
			P_Grouping.Controls.Add(CB_Grouping);
			P_Grouping.Location = new System.Drawing.Point(1, 16);
			P_Grouping.Name = "P_Grouping";
			P_Grouping.Size = new System.Drawing.Size(144, 88);
			P_Grouping.TabIndex = 47;
			// 
			// label25
			// 
			label25.Location = new System.Drawing.Point(7, 43);
			label25.Name = "label25";
			label25.Size = new System.Drawing.Size(46, 16);
			label25.TabIndex = 44;
			label25.Text = "Series";
			// 
			// label5
			// 
			label5.Location = new System.Drawing.Point(5, 0);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(123, 16);
			label5.TabIndex = 45;
			label5.Text = "Grouping";
			// 
			// CB_Serie
			// 
			CB_Serie.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			CB_Serie.DropDownWidth = 300;
			CB_Serie.Enabled = false;
			CB_Serie.ItemHeight = 13;
			CB_Serie.Items.AddRange(new object[] {
			"(none)"});
			CB_Serie.Location = new System.Drawing.Point(8, 61);
			CB_Serie.Name = "CB_Serie";
			CB_Serie.Size = new System.Drawing.Size(134, 21);
			CB_Serie.TabIndex = 38;
			CB_Serie.SelectedIndexChanged += new System.EventHandler(CB_Serie_SelectedIndexChanged);
			// 
			// CB_Grouping
			// 
			CB_Grouping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			CB_Grouping.DropDownWidth = 300;
			CB_Grouping.ItemHeight = 13;
			CB_Grouping.Items.AddRange(new object[] {
			"(none)"});
			CB_Grouping.Location = new System.Drawing.Point(8, 18);
			CB_Grouping.Name = "CB_Grouping";
			CB_Grouping.Size = new System.Drawing.Size(134, 21);
			CB_Grouping.TabIndex = 39;
			CB_Grouping.SelectedIndexChanged += new System.EventHandler(CB_Grouping_SelectedIndexChanged);
			// 
			// CB_Gallery
			// 
			CB_Gallery.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			CB_Gallery.ItemHeight = 13;
			CB_Gallery.Items.AddRange(new object[] {
			"Line",
			"Column"});
			CB_Gallery.Location = new System.Drawing.Point(64, 107);
			CB_Gallery.Name = "CB_Gallery";
			CB_Gallery.Size = new System.Drawing.Size(78, 21);
			CB_Gallery.TabIndex = 41;
			CB_Gallery.SelectedIndexChanged += new System.EventHandler(CB_Gallery_SelectedIndexChanged);
			// 
			// label3
			// 
			label3.Location = new System.Drawing.Point(8, 138);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(51, 16);
			label3.TabIndex = 43;
			label3.Text = "Scale";
			// 
			// CB_ScaledBy
			// 
			CB_ScaledBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			CB_ScaledBy.ItemHeight = 13;
			CB_ScaledBy.Items.AddRange(new object[] {
			"(none)",
			"log-2"});
			CB_ScaledBy.Location = new System.Drawing.Point(64, 135);
			CB_ScaledBy.Name = "CB_ScaledBy";
			CB_ScaledBy.Size = new System.Drawing.Size(78, 21);
			CB_ScaledBy.TabIndex = 40;
			CB_ScaledBy.SelectedIndexChanged += new System.EventHandler(CB_ScaledBy_SelectedIndexChanged);
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(8, 111);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(56, 16);
			label2.TabIndex = 42;
			label2.Text = "Gallery";
			// 
			// GB_Title
			// 
			GB_Title.Controls.Add(label26);
			GB_Title.Controls.Add(TB_XTitle);
			GB_Title.Controls.Add(label1);
			GB_Title.Controls.Add(TB_YTitle);
			GB_Title.Controls.Add(label27);
			GB_Title.Controls.Add(CB_Title);
			GB_Title.Location = new System.Drawing.Point(0, 168);
			GB_Title.Name = "GB_Title";
			GB_Title.Size = new System.Drawing.Size(148, 104);
			GB_Title.TabIndex = 50;
			GB_Title.TabStop = false;
			GB_Title.Text = "Title";
			// 
			// label26
			// 
			label26.Location = new System.Drawing.Point(7, 48);
			label26.Name = "label26";
			label26.Size = new System.Drawing.Size(47, 16);
			label26.TabIndex = 36;
			label26.Text = "X-Title";
			// 
			// TB_XTitle
			// 
			TB_XTitle.Location = new System.Drawing.Point(69, 44);
			TB_XTitle.Name = "TB_XTitle";
			TB_XTitle.Size = new System.Drawing.Size(72, 20);
			TB_XTitle.TabIndex = 39;
			TB_XTitle.Text = "";
			TB_XTitle.TextChanged += new System.EventHandler(TB_XTitle_TextChanged);
			// 
			// label1
			// 
			label1.Location = new System.Drawing.Point(7, 18);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(57, 16);
			label1.TabIndex = 38;
			label1.Text = "Title";
			// 
			// TB_YTitle
			// 
			TB_YTitle.Location = new System.Drawing.Point(69, 73);
			TB_YTitle.Name = "TB_YTitle";
			TB_YTitle.Size = new System.Drawing.Size(72, 20);
			TB_YTitle.TabIndex = 40;
			TB_YTitle.Text = "";
			TB_YTitle.TextChanged += new System.EventHandler(TB_YTitle_TextChanged);
			// 
			// label27
			// 
			label27.Location = new System.Drawing.Point(7, 77);
			label27.Name = "label27";
			label27.Size = new System.Drawing.Size(47, 16);
			label27.TabIndex = 37;
			label27.Text = "Y-Title";
			// 
			// CB_Title
			// 
			CB_Title.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			CB_Title.DropDownWidth = 150;
			CB_Title.ItemHeight = 13;
			CB_Title.Items.AddRange(new object[] {
			"(none)"});
			CB_Title.Location = new System.Drawing.Point(69, 14);
			CB_Title.Name = "CB_Title";
			CB_Title.Size = new System.Drawing.Size(72, 21);
			CB_Title.TabIndex = 35;
			CB_Title.SelectedIndexChanged += new System.EventHandler(CB_Title_SelectedIndexChanged);
			// 
			// TP_Misc
			// 
			TP_Misc.Controls.Add(GB_Visibility);
			TP_Misc.Location = new System.Drawing.Point(4, 22);
			TP_Misc.Name = "TP_Misc";
			TP_Misc.Size = new System.Drawing.Size(148, 614);
			TP_Misc.TabIndex = 3;
			TP_Misc.Text = "Misc";
			// 
			// GB_Visibility
			// 
			GB_Visibility.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			GB_Visibility.Controls.Add(LV_Visibility);
			GB_Visibility.Enabled = false;
			GB_Visibility.Location = new System.Drawing.Point(0, 0);
			GB_Visibility.Name = "GB_Visibility";
			GB_Visibility.Size = new System.Drawing.Size(148, 608);
			GB_Visibility.TabIndex = 48;
			GB_Visibility.TabStop = false;
			GB_Visibility.Text = "Visibility";
			// 
			// LV_Visibility
			// 
			LV_Visibility.CheckBoxes = true;
			LV_Visibility.Dock = System.Windows.Forms.DockStyle.Fill;
			LV_Visibility.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			LV_Visibility.Location = new System.Drawing.Point(3, 16);
			LV_Visibility.Name = "LV_Visibility";
			LV_Visibility.SelectedStrings = new string[0];
			LV_Visibility.Size = new System.Drawing.Size(142, 589);
			LV_Visibility.TabIndex = 0;
			LV_Visibility.View = System.Windows.Forms.View.Details;
			LV_Visibility.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(LV_Visibility_ItemCheck);
			// 
			// TP_Task
			// 
			TP_Task.Controls.Add(LL_OpenInEditor);
			TP_Task.Controls.Add(LL_OpenInExcel);
			TP_Task.Controls.Add(LL_Print);
			TP_Task.Controls.Add(LL_OpenInPowerPoint);
			TP_Task.Location = new System.Drawing.Point(4, 22);
			TP_Task.Name = "TP_Task";
			TP_Task.Size = new System.Drawing.Size(148, 614);
			TP_Task.TabIndex = 2;
			TP_Task.Text = "Task";
			// 
			// LL_OpenInEditor
			// 
			LL_OpenInEditor.Location = new System.Drawing.Point(6, 30);
			LL_OpenInEditor.Name = "LL_OpenInEditor";
			LL_OpenInEditor.Size = new System.Drawing.Size(132, 23);
			LL_OpenInEditor.TabIndex = 0;
			LL_OpenInEditor.TabStop = true;
			LL_OpenInEditor.Text = "Open In Editor";
			LL_OpenInEditor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(LL_OpenInEditor_LinkClicked);
			// 
			// LL_OpenInExcel
			// 
			LL_OpenInExcel.Location = new System.Drawing.Point(6, 6);
			LL_OpenInExcel.Name = "LL_OpenInExcel";
			LL_OpenInExcel.TabIndex = 0;
			LL_OpenInExcel.TabStop = true;
			LL_OpenInExcel.Text = "Open In Excel";
			LL_OpenInExcel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(LL_OpenInExcel_LinkClicked);
			// 
			// LL_Print
			// 
			LL_Print.Location = new System.Drawing.Point(6, 80);
			LL_Print.Name = "LL_Print";
			LL_Print.TabIndex = 0;
			LL_Print.TabStop = true;
			LL_Print.Text = "Print";
			LL_Print.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(LL_Print_LinkClicked);
			// 
			// LL_OpenInPowerPoint
			// 
			LL_OpenInPowerPoint.Location = new System.Drawing.Point(6, 54);
			LL_OpenInPowerPoint.Name = "LL_OpenInPowerPoint";
			LL_OpenInPowerPoint.Size = new System.Drawing.Size(144, 23);
			LL_OpenInPowerPoint.TabIndex = 0;
			LL_OpenInPowerPoint.TabStop = true;
			LL_OpenInPowerPoint.Text = "Open In PowerPoint";
			LL_OpenInPowerPoint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(LL_OpenInPowerPoint_LinkClicked);
			// 
			// chartGrid
			// 
			chartGrid.BackgroundColor = System.Drawing.Color.White;
			chartGrid.CaptionVisible = false;
			chartGrid.CellSize = new System.Drawing.Size(320, 280);
			chartGrid.Cols = 2;
			chartGrid.ColumnHeadersVisible = false;
			chartGrid.DataMember = "";
			chartGrid.DetectClick = true;
			chartGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			chartGrid.DragSelect = true;
			chartGrid.DrawSelectionBorder = true;
			chartGrid.GridLineColor = System.Drawing.Color.Silver;
			chartGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			chartGrid.HighQuality = false;
			chartGrid.Location = new System.Drawing.Point(0, 0);
			chartGrid.Name = "chartGrid";
			chartGrid.PreferredColumnWidth = 320;
			chartGrid.PreferredRowHeight = 280;
			chartGrid.ReadOnly = true;
			chartGrid.RowHeadersVisible = false;
			chartGrid.ShowToolTip = true;
			chartGrid.Size = new System.Drawing.Size(372, 640);
			chartGrid.TabIndex = 2;
			chartGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(chartGrid_MouseDown);
			chartGrid.ChartGridHit += new ZALTERO.GUI.Chart.ChartGridHitEventHandler(chartGrid_ChartGridHit);
			chartGrid.DoubleClick += new System.EventHandler(chartGrid_DoubleClick);
			chartGrid.ResizeGap += new ZALTERO.GUI.Chart.ChartResizeGapEventHandler(chartGrid_ResizeGap);
			// 
			// ArrayVariableGridPlotControl
			// 
			Controls.Add(chartGrid);
			Controls.Add(tabControl);
			Name = "ArrayVariableGridPlotControl";
			Size = new System.Drawing.Size(528, 640);
			tabControl.ResumeLayout(false);
			TP_Layout.ResumeLayout(false);
			GB_Appearance.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(NUD_AxisRotate)).EndInit();
			GB_Data.ResumeLayout(false);
			P_Grouping.ResumeLayout(false);
			GB_Title.ResumeLayout(false);
			TP_Misc.ResumeLayout(false);
			GB_Visibility.ResumeLayout(false);
			TP_Task.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(chartGrid)).EndInit();
			ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The index is a data row index, already mapped through ListIndices by the caller. The
		/// scale is passed as the selected item's text, such as "log-2"; with nothing selected in
		/// CB_ScaledBy, SelectedItem is null and ToString throws.
		/// </summary>
		MatrixData GetDataAt(int index, out MatrixData se) {
			int selected = CB_Grouping.SelectedIndex;
			if (selected == 0) {
				// Item 0 of CB_Grouping is "(none)", so -1 is passed for both grouping and series;
				// otherwise both indices drop by one, and series "(none)" becomes -1.
				return viewer.GetDataAt(index, CB_ScaledBy.SelectedItem.ToString(), -1, -1, out se);
			} else {
				// Example: grouping item 3 and series item 2 give grouping 2 and series 1 to the
				// viewer.
				int serie = CB_Serie.SelectedIndex;
				return viewer.GetDataAt(index, CB_ScaledBy.SelectedItem.ToString(), selected - 1, serie - 1, out se);
			}
		}

		private void CB_Cols_SelectedIndexChanged(object sender, System.EventArgs e) {
			// int.Parse throws on text that is not an integer; list items and validated text are
			// always plain integers.
			chartGrid.Cols = int.Parse(CB_Cols.Text.ToString());			
			// RefreshSelection reapplies the viewer's selection and scrolls it into view in the
			// new column layout.
			RefreshSelection();
		}

		private void CB_Title_SelectedIndexChanged(object sender, System.EventArgs e) {
			// The title choice is read while each chart is built, so a repaint is enough to apply
			// it.
			chartGrid.Invalidate();		
		}

		/// <summary>
		/// Example: a default gap of 30 becomes 50 on the first character typed, while a gap
		/// dragged to 70 stays 70 on every keystroke.
		/// </summary>
		private void TB_XTitle_TextChanged(object sender, System.EventArgs e) {
			// A non-empty X title raises the bottom gap to at least 50; clearing it sets 30,
			// dropping any gap dragged with the mouse.
			if (TB_XTitle.Text.Trim().Length > 0) bottomGap = Math.Max(bottomGap, 50);
			else bottomGap = 30;
			chartGrid.Invalidate();		
		}

		/// <summary>
		/// Example: a left gap of 40 becomes 60 once text is typed, and returns to 40 when the text
		/// is emptied.
		/// </summary>
		private void TB_YTitle_TextChanged(object sender, System.EventArgs e) {
			// A non-empty Y title raises the left gap to at least 60; clearing it sets 40.
			if (TB_YTitle.Text.Trim().Length > 0) leftGap = Math.Max(leftGap, 60);
			else leftGap = 40;
			chartGrid.Invalidate();		
		}

		private void CheckAllVisibility(bool check) {
			// The handler is detached so a bulk check does not invalidate the grid once per item.
			LV_Visibility.ItemCheck -= new ItemCheckEventHandler(LV_Visibility_ItemCheck);
			// No repaint happens here; the caller must invalidate the grid, as
			// CB_Serie_SelectedIndexChanged does.
			for (int i = 0; i < LV_Visibility.Items.Count; i++) LV_Visibility.Items[i].Checked = check;
			LV_Visibility.ItemCheck += new ItemCheckEventHandler(LV_Visibility_ItemCheck);
		}

		private void CheckAllVisibility(int[] indices) {
			// Null leaves the current checks as they are. Otherwise all are cleared and only the
			// listed indices checked; each must be below the item count.
			if (indices == null) return;
			
			CheckAllVisibility(false);
			// The call above has already reattached the handler, so it is detached again for this
			// loop.
			LV_Visibility.ItemCheck -= new ItemCheckEventHandler(LV_Visibility_ItemCheck);
			// Duplicate indices just check the same item twice; an index at or above the item
			// count throws.
			for (int i = 0; i < indices.Length; i++) LV_Visibility.Items[indices[i]].Checked = true;
			LV_Visibility.ItemCheck += new ItemCheckEventHandler(LV_Visibility_ItemCheck);
		}

		private void CB_Serie_SelectedIndexChanged(object sender, System.EventArgs e) {
			int serie = CB_Serie.SelectedIndex;
			// -1 arrives when no item is selected, and then nothing is changed.
			if (serie < 0) return;

			// The legend and per-series visibility only apply once a series factor is chosen.
			// Items are the levels of factor serie - 1, all checked by default.
			KB_ShowLegend.Enabled = serie > 0;
			GB_Visibility.Enabled = serie > 0;
			if (serie > 0) {
				// The list gets one item per factor level, and charts index it by data row, so the
				// level count must cover the rows the viewer returns.
				Factor levels = data.ColumnInfo.GetFactor(serie - 1);
				TableData table = new TableData();
				table.AddColumn(new TDStringColumn("Series", levels.GetStringLevels()));
				table[0].PreferredColumnWidth = 138;
				LV_Visibility.SetItems(table, false);

				CheckAllVisibility(true);
			}
			else LV_Visibility.Items.Clear();
			chartGrid.Invalidate();
		}

		private void KB_AntiAlias_CheckedChanged(object sender, System.EventArgs e) {
			// Anti-aliasing is a grid property; providers never read this box.
			chartGrid.HighQuality = KB_AntiAlias.Checked;
		}

		private void KB_ShowLegend_CheckedChanged(object sender, System.EventArgs e) {
			// Legend visibility is read while each chart is built.
			chartGrid.Invalidate();
		}

		private void LL_OpenInExcel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The Task tab links call the grid's own methods, whereas context menu items go
			// through CurrentChart and do nothing when it is null.
			chartGrid.OpenInExcel();
		}

		private void LL_OpenInEditor_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			chartGrid.OpenInEditor();
		}

		private void LL_Print_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			chartGrid.Print();
		}

		// 'Copy as images'
		private void MI_CopySelection_Click(object sender, System.EventArgs e) {
			if (chartGrid.CurrentChart == null) return;
			// The image is made at the grid's cell size.
			chartGrid.CurrentChart.Copy(chartGrid.CellSize);
		}

		/// <summary>
		/// All providers are passed with the current index, so the full-screen viewer builds its
		/// chart from the same provider the grid uses. ShowDialog blocks until the window is
		/// closed.
		/// </summary>
		private void ViewFullScreen() {
			// A negative index means there is no current chart. The viewer is modal and disposed
			// when closed.
			if (chartGrid.CurrentChartIndex < 0) return;
			ChartFullScreenViewer FS = new ChartFullScreenViewer();
			FS.SetChart(chartGrid.Providers, chartGrid.CurrentChartIndex);
			FS.ShowDialog();
			FS.Dispose();
		}

		private void MI_PrintSelection_Click(object sender, System.EventArgs e) {
			if (chartGrid.CurrentChart == null) return;
			chartGrid.CurrentChart.Print();
		}

		private void MI_ViewFullScreen_Click(object sender, System.EventArgs e) {
			ViewFullScreen();			
		}

		private void chartGrid_DoubleClick(object sender, System.EventArgs e) {
			ViewFullScreen();
		}

		private void chartGrid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right) {
				// The menu appears at the mouse position in grid coordinates; other buttons are
				// left to the grid.
				CM_ChartGrid.Show(chartGrid, new Point(e.X, e.Y));
			}
		}

		private void MI_CopyLegend_Click(object sender, System.EventArgs e) {
			if (chartGrid.CurrentChart == null) return;
			// The legend image is made at the grid's cell size, like the chart copy.
			chartGrid.CurrentChart.CopyLegend(chartGrid.CellSize);
		}

		/// <summary>
		/// Supplies the chart for one position in the displayed list, reading every setting from
		/// the owning control at build time. When stars is not null it holds one BinaryMatrix per
		/// data row, and row index of each gives the star marks for that series.
		/// </summary>
		class GridChartProvider : IChartProvider
		{
			ArrayVariableGridPlotControl control;
			ZALTERO.Statistics.BinaryMatrix[] stars;
			int index;

			public GridChartProvider(ArrayVariableGridPlotControl control, BinaryMatrix[] stars, int index) {
				this.control = control;
				this.stars = stars;
				this.index = index;
			}

			#region IChartProvider Members

			public ZALTERO.GUI.Chart.ChartBase Chart
			{
				// A new chart is built on every read from the control's current settings, so a
				// setting handler only needs to invalidate the grid to apply it.
				get {
					
					int galleryIndex = control.CB_Gallery.SelectedIndex;
					// Error bars are only drawn when a grouping is chosen.
					bool showErrorBars = control.KB_ShowErrorBars.Checked && control.CB_Grouping.SelectedIndex > 0;
					// The provider's own index is a position in the displayed list; ListIndices
					// maps it to the row index used for data, titles and stars.
					int index = control.viewer.ListIndices[this.index];

					ChartBase chart = null;
					// Any index of 1 or more gives a column chart. With no gallery selected (-1)
					// an empty line chart is returned, since the switch below adds no series.
					if (galleryIndex >= 1) chart = new ColumnChart();
					else chart = new XYChart();

					ZALTERO.Statistics.MatrixData se;
					ZALTERO.Statistics.MatrixData data = control.GetDataAt(index, out se);
					// With no data the chart keeps its defaults, without titles, gaps or series.
					if (data == null) return chart;

					chart.AutoSeries = true;
					chart.Legend.Visible = control.KB_ShowLegend.Checked;
					// Titles are trimmed, so text made only of spaces counts as empty and hides
					// the axis title.
					chart.XTitle.Visible = control.TB_XTitle.Text.Trim().Length > 0;
					chart.YTitle.Visible = control.TB_YTitle.Text.Trim().Length > 0;
					chart.XTitle.Text = control.TB_XTitle.Text.Trim();
					chart.YTitle.Text = control.TB_YTitle.Text.Trim();

					// The rotation comes from NUD_AxisRotate, 0 to 90 in steps of 15, 60 at start.
					chart.Axis.VerticalRotation = (double) control.NUD_AxisRotate.Value;
					chart.TopGap = control.topGap;
					chart.LeftGap = control.leftGap;
					chart.RightGap = control.rightGap;
					chart.BottomGap = control.bottomGap;

					// Example: with two RowInfo columns the list is "(name)", c0, c1, "(none)";
					// index 3 hides the title and index 2 shows RowInfo column 1 for this row.
					int selectedTitle = control.CB_Title.SelectedIndex;
					// CB_Title holds "(name)", then the RowInfo column names, then "(none)". The
					// last item hides the title, and index k > 0 maps to RowInfo column k - 1.
					if (selectedTitle == control.CB_Title.Items.Count - 1) chart.Title.Visible = false;
					else if (control.CB_Title.SelectedIndex == 0) {
						chart.Title.Visible = true;
						// The name comes from the matrix returned by GetDataAt, not from
						// control.data.
						chart.Title.Text = data.Name;
					}
					else {
						chart.Title.Visible = true;
						chart.Title.Text = control.data.RowInfo[index, selectedTitle - 1].ToString();
					}

					// highlightedChartIndex is a list position, so it is compared with this.index,
					// not with the mapped row index.
					if (this.index == control.highlightedChartIndex) {
						chart.TitleBackColor = Color.Blue;
						chart.Title.Color = Color.White;
					}

					switch (galleryIndex) {
						case 0: {
							XYChart xyChart = (XYChart) chart;

							// One series per row of the returned matrix, with one point per
							// column; the column names become the X labels.
							for (int r = 0; r < data.Rows; r++) {
								XYChartSerie serie = new XYChartSerie(data.GetRowName(r), data.Row(r));
								serie.Shape = MarkerShape.None;
								if (stars != null) serie.SetStars(new Logical(stars[r].Row(index)));
								if (showErrorBars && se != null) serie.AddErrorBars(se.Row(r));	
								// With more than one row, LV_Visibility must hold at least
								// data.Rows items, one per series level in row order, or this
								// indexing throws.
								if (data.Rows > 1) serie.Visible = control.LV_Visibility.Items[r].Checked;
								// Lines are drawn without point markers, as set just above.
								serie.Connector.Type = ChartSerieConnectorType.Line;
								xyChart.AddSerie(serie);	
							}

							xyChart.SetXLabels(data.ColumnNames);
							// Grid-line settings only apply to the line gallery.
							chart.Axis.SetXGridShown(control.KB_ShowXGrid.Checked);
							chart.Axis.SetYGridShown(control.KB_ShowYGrid.Checked);
							break;
						}
						case 1: {
							ColumnChart columnChart = (ColumnChart) chart;

							// Same row-per-series layout as the line gallery, but without
							// grid-line settings.
							for (int r = 0; r < data.Rows; r++) {
								ColumnChartSerie serie = new ColumnChartSerie(data.GetRowName(r), data.Row(r));
								if (stars != null) serie.SetStars(new Logical(stars[r].Row(index)));
								// Column charts get only the upward error bar.
								if (showErrorBars && se != null) serie.AddPlusErrorBars(se.Row(r));
								if (data.Rows > 1) serie.Visible = control.LV_Visibility.Items[r].Checked;
								columnChart.AddSerie(serie);							
							}

							columnChart.SetXLabels(data.ColumnNames);
							break;
						}
					}
					return chart;
				}
			}

			#endregion
		}

		private void CB_ScaledBy_SelectedIndexChanged(object sender, System.EventArgs e) {
			// The scale is passed to the viewer in GetDataAt each time a chart is built.
			chartGrid.Invalidate();
		}

		private void CB_Cols_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string value = CB_Cols.Text;
			double val;
			// NumberStyles.Integer allows surrounding spaces and a sign, and a null format
			// provider uses the current culture.
			bool success = double.TryParse(value, System.Globalization.NumberStyles.Integer, null, out val);			
			// Unparsable values or values outside 0..100 fall back to 2. A typed value is added to
			// the list so it can be selected and reused.
			if (!success || val < 0 || val > 100) CB_Cols.Text = "2";
			else {
				// Example: " 07" parses to 7 and becomes "7", which is appended to the list if
				// missing; "-3" and "150" both fall back to "2".
				value = ((int) val).ToString();
				if (!CB_Cols.Items.Contains(value)) CB_Cols.Items.Add(value);
				CB_Cols.Text = value;
			}
		}

		/// <summary>
		/// Must be called before ShowChart. A null or empty dictionary selects the first item of
		/// every list; otherwise stored settings are applied.
		/// </summary>
		public void SetViewer(ArrayVariableControl viewer, Collections.Dictionary dic) {
			this.viewer = viewer;
			this.data = viewer.Data;

			CB_Title.BeginUpdate();
			CB_Title.Items.Clear();
			CB_Title.Items.Add("(name)");
			// These names are read by the chart title as RowInfo columns at index k - 1.
			CB_Title.Items.AddRange(data.RowInfo.GetColumnNames());
			CB_Title.Items.Add("(none)");
			CB_Title.EndUpdate();
	
			CB_Grouping.BeginUpdate();
			CB_Grouping.Items.Clear();
			CB_Grouping.Items.Add("(none)");
			// Grouping and series list the same ColumnInfo columns, so both indices shift by one
			// in the same way in GetDataAt.
			CB_Grouping.Items.AddRange(data.ColumnInfo.GetColumnNames());
			CB_Grouping.EndUpdate();

			CB_Serie.BeginUpdate();
			CB_Serie.Items.Clear();
			CB_Serie.Items.Add("(none)");
			CB_Serie.Items.AddRange(data.ColumnInfo.GetColumnNames());
			CB_Serie.EndUpdate();

			// The control stays hidden while the lists are refilled and the selections set, since
			// each selection change triggers a handler that invalidates the grid.
			Visible = false;
			if (dic == null || dic.Count == 0) {
				// Grouping is set before series, because the grouping handler enables CB_Serie.
				CB_Grouping.SelectedIndex = 0;
				CB_Serie.SelectedIndex = 0;
				CB_Title.SelectedIndex = 0;
				CB_Gallery.SelectedIndex = 0;
				CB_ScaledBy.SelectedIndex = 0;
			}
			else UpdateSettings(dic);
			Visible = true;
		}

		/// <summary>
		/// Cols is stored as text and the gaps as the current field values, including any dragged
		/// sizes.
		/// </summary>
		public void FetchCurrentSettings(Collections.Dictionary dic) {
			// Keys must match those read in UpdateSettings. Stored values are list indices, so
			// they only fit data with the same row and column info.
			dic["Grid.Grouping"] = CB_Grouping.SelectedIndex;
			dic["Grid.Series"] = CB_Serie.SelectedIndex;
			dic["Grid.Gallery"] = CB_Gallery.SelectedIndex;
			dic["Grid.ScaledBy"]= CB_ScaledBy.SelectedIndex;
			dic["Grid.GridCellSize"] = chartGrid.CellSize;
			dic["Grid.Cols"] = CB_Cols.Text;
			dic["Grid.AntiAlias"] = KB_AntiAlias.Checked;
			dic["Grid.ShowLegend"] = KB_ShowLegend.Checked;
			dic["Grid.ShowErrorBars"] = KB_ShowErrorBars.Checked;
			dic["Grid.ShowXGrid"] = KB_ShowXGrid.Checked;
			dic["Grid.ShowYGrid"] = KB_ShowYGrid.Checked;
			dic["Grid.Title"] = CB_Title.SelectedIndex;
			dic["Grid.XTitle"] = TB_XTitle.Text;
			dic["Grid.YTitle"] = TB_YTitle.Text;
			dic["Grid.TopGap"] = topGap;
			dic["Grid.BottomGap"] = bottomGap;
			dic["Grid.LeftGap"] = leftGap;
			dic["Grid.RightGap"] = rightGap;
			// Stored as an int array so UpdateSettings can read it back with an "as int[]" cast;
			// any other stored type restores nothing.
			dic["Grid.VisibilityColumns"] = Functions.CopyToIntArray(LV_Visibility.CheckedIndices);
		}

		private void UpdateSettings(Collections.Dictionary dic) {
			// Each assignment runs its handler; an index beyond the refilled list throws
			// ArgumentOutOfRangeException.
			CB_Grouping.SelectedIndex = dic.GetIntValue("Grid.Grouping", 0);
			CB_Serie.SelectedIndex = dic.GetIntValue("Grid.Series", 0);
			CB_Gallery.SelectedIndex= dic.GetIntValue("Grid.Gallery", 0);
			CB_ScaledBy.SelectedIndex = dic.GetIntValue("Grid.ScaledBy", 0);
			// The stored value must be a Size, or the cast throws.
			chartGrid.CellSize = (Size) dic.GetValue("Grid.GridCellSize", new Size(320, 280));
			string val = dic.GetStringValue("Grid.Cols", "2");
			// A stored count missing from the list, such as "7", is added first so the text
			// matches an item.
			if (!CB_Cols.Items.Contains(val)) CB_Cols.Items.Add(val);
			CB_Cols.Text = val;
			KB_AntiAlias.Checked = dic.GetBoolValue("Grid.AntiAlias", false);
			KB_ShowLegend.Checked = dic.GetBoolValue("Grid.ShowLegend", false);
			KB_ShowErrorBars.Checked = dic.GetBoolValue("Grid.ShowErrorBars", false);
			KB_ShowXGrid.Checked = dic.GetBoolValue("Grid.ShowXGrid", true);
			KB_ShowYGrid.Checked = dic.GetBoolValue("Grid.ShowYGrid", true);
			CB_Title.SelectedIndex = dic.GetIntValue("Grid.Title", 0);
			TB_XTitle.Text = dic.GetStringValue("Grid.XTitle", "");
			TB_YTitle.Text = dic.GetStringValue("Grid.YTitle", "");
			// The stored gaps are applied after the title texts, because setting TB_XTitle and
			// TB_YTitle runs their handlers, which reset bottomGap and leftGap.
			topGap = dic.GetIntValue("Grid.TopGap", 30);
			bottomGap = dic.GetIntValue("Grid.BottomGap", 30);
			leftGap = dic.GetIntValue("Grid.LeftGap", 40);
			rightGap = dic.GetIntValue("Grid.RightGap", 15);
			// Visibility is restored last because selecting the series at 972 refills the list and
			// checks every item; restoring earlier would be overwritten.
			CheckAllVisibility(dic["Grid.VisibilityColumns"] as int[]);
		}

		/// <summary>
		/// Selected indices from the viewer are used as list positions, the same numbering the
		/// providers use.
		/// </summary>
		public void RefreshSelection() {

			chartGrid.ClearSelection();
			int[] selection = viewer.GetSelectedIndices();
			for (int i = 0; i < selection.Length; i++) {
				chartGrid.SelectChart(selection[i]);
				// Each selected chart is scrolled to in turn, so without a highlight the last one
				// would stay in view.
				chartGrid.ScrollToChart(selection[i]);
			}

			// The List index type gives a position in the displayed list, matching
			// highlightedChartIndex as read by the providers.
			highlightedChartIndex = viewer.GetHighlightedIndex(ArrayVariableControl.IndexType.List);
			// The highlighted chart is scrolled to last so it stays in view after the selected
			// charts.
			chartGrid.ScrollToChart(highlightedChartIndex);
			chartGrid.SetCurrentChart(highlightedChartIndex);
		}

		public void ShowChart() {

			int[] indices = viewer.ListIndices;
			// With no listed items the grid is emptied and the settings tabs disabled.
			if (indices.Length == 0) {
				// An empty provider array with one column leaves nothing to draw.
				chartGrid.SetData(new IChartProvider[0], 1);
				tabControl.Enabled = false;
				return;
			}
			else tabControl.Enabled = true;

			IChartProvider[] providers;
			if (CB_Serie.SelectedIndex >= 1) {
				providers = new IChartProvider[indices.Length];
				// Each provider receives its list position i; it maps that to a row index only
				// when its chart is built.
				for (int i= 0; i < providers.Length; i++) providers[i] = new GridChartProvider(this, null, i);
			}
			else {
				providers = new IChartProvider[indices.Length];
				for (int i= 0; i < providers.Length; i++) providers[i] = new GridChartProvider(this, null, i);
			}

			// CB_Cols must have a selected item here, or this throws.
			chartGrid.SetData(providers, int.Parse(CB_Cols.SelectedItem.ToString()));			
			// Providers are new, so the viewer's selection and highlight are applied to them
			// again.
			RefreshSelection();
		}

		private void KB_ShowErrorBars_CheckedChanged(object sender, System.EventArgs e) {
			chartGrid.Invalidate();
		}

		private void CB_Grouping_SelectedIndexChanged(object sender, System.EventArgs e) {

			// CB_Serie keeps its selection while disabled, but GetDataAt ignores it when grouping
			// is "(none)".
			CB_Serie.Enabled = CB_Grouping.SelectedIndex > 0;
			KB_ShowErrorBars.Enabled = CB_Grouping.SelectedIndex > 0;
			chartGrid.Invalidate();
		}

		private void KB_ShowXGrid_CheckedChanged(object sender, System.EventArgs e) {
			chartGrid.Invalidate();
		}

		private void KB_ShowYGrid_CheckedChanged(object sender, System.EventArgs e) {
			chartGrid.Invalidate();
		}

		private void LV_Visibility_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e) {
			// ItemCheck fires before the check state changes, but Invalidate only queues a
			// repaint, so charts read the new state.
			chartGrid.Invalidate();		
		}

		private void CB_Gallery_SelectedIndexChanged(object sender, System.EventArgs e) {
			chartGrid.Invalidate();						
		}

		private void MI_OpenInPowerPoint_Click(object sender, System.EventArgs e) {
			if (chartGrid.CurrentChart == null) return;
		
			// Only the current chart is opened, unlike the Task tab link which calls the grid
			// method.
			chartGrid.CurrentChart.OpenInPowerPoint();
		}

		private void LL_OpenInPowerPoint_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			chartGrid.OpenInPowerPoint();
		}

		private void chartGrid_ChartGridHit(object sender, ChartGridHitEventArgs e) {
			// A negative index means the hit was not on a chart.
			if (e.ChartIndex < 0) return;
			// The chart index is passed with whether Ctrl was held, and the viewer decides the new
			// selection.
			viewer.SelectOne(e.ControlPressed, e.ChartIndex);
		}

		private void chartGrid_ResizeGap(object sender, ChartResizeGapEventArgs e) {
			// A gap of zero or less in the event leaves that gap unchanged.
			if (e.LeftGap > 0) leftGap = e.LeftGap;
			if (e.RightGap > 0) rightGap = e.RightGap;
			if (e.TopGap > 0) topGap = e.TopGap;
			if (e.BottomGap > 0) bottomGap = e.BottomGap;
			chartGrid.Invalidate();
		}

		private void NUD_AxisRotate_ValueChanged(object sender, System.EventArgs e)
		{
			// The rotation is read while each chart is built, so a repaint applies it.
			chartGrid.Invalidate();
		}
	}
}

/*
 * A Windows Forms control that displays one AffyData set across four outer tabs: probe set
 * details, a per-array cell image, a design table and an annotation table. SetData must be called
 * before the control loads, because the Load handler and every view read the data field. Picking a
 * probe set in the search list, or switching the inner probe set tab, runs the show method for the
 * visible inner tab. That method re-reads the search list's selected index, looks up the probe
 * block and stores it in currentPB, which the chart methods then read. The design and annotation
 * grids, and the web browser, are created or filled only when first shown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using AxSHDocVw;
using ZALTERO.GUI;
using ZALTERO.GUI.Chart;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using VELMERIX.Controls;
using CenterSpace.NMath.Core;

namespace ZALTERO.Affymetrix.GUI
{
	/// <summary>
	/// This control is used to view and inspect Affymetrix data files.
	/// Details of an AffyData are shown, chart, probe set annotation, CEL 
	/// image, design and annotation tabs are available.
	/// </summary>
	public class AffyViewer : UserControl
	{
		private AffyData data;
		/// <summary>
		/// Set by ShowChart and ShowProbesetData. While it is null, the parameterless SetChartData
		/// returns at once, so the chart list and log checkbox do nothing until a probe set has
		/// been shown.
		/// </summary>
		private ProbeBlock currentPB = null;

		private VELMERIX.Controls.TabControl tabControl;
		private VELMERIX.Controls.TabPage TP_Probeset;
		private VELMERIX.Controls.TabPage TP_Cel;
		private VELMERIX.Controls.TabPage TP_Design;
		private VELMERIX.Controls.TabPage TP_Annotation;
		private Panel leftPanel;
		private Panel rightPanel;
		private GroupBox GB_Probeset;
		private Panel probesetViewerPanel;
		private Panel celImagePanel;
		private Panel toolbarPanel;
		private Label label6;
		private ComboBox CB_Cel;
		private Button B_First;
		private Button B_Last;
		private Button B_Next;
		private Button B_Previous;
		
		private JTableView designViewer;
		private JTableView annotationViewer;
		private Panel chartDataPanel;
		private Panel chartPanel;
		private Label label7;
		private ListBox LB_ChartData;
		private CheckBox KB_LogScale;
		
		/// <summary>
		/// Created on first use by ShowAnnotation and kept for later navigations.
		/// </summary>
		private AxSHDocVw.AxWebBrowser browser = null;
		private CelControl celControl;
		private System.Windows.Forms.TabControl probesetTabControl;
		private System.Windows.Forms.TabPage TP_Chart;
		private System.Windows.Forms.TabPage TP_OnlineAnnotation;
		private System.Windows.Forms.TabPage TP_ProbesetData;
		private Splitter splitter1;
		private Panel probesetDataPanel;
		private JTableView probesetDataViewer;
		private Panel probesetAnnotationPanel;
		private JTableView probesetAnnotationViewer;
		private ChartControl chartControl;
		private SearchListControl searchListControl;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AffyViewer()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Stores the data and hands its row info to the search list. This must happen before Load,
		/// which dereferences data.
		/// </summary>
		public void SetData(AffyData data)
		{
			this.data = data;
			searchListControl.SetData(data.RowInfo);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new VELMERIX.Controls.TabControl();
			this.TP_Probeset = new VELMERIX.Controls.TabPage();
			this.rightPanel = new System.Windows.Forms.Panel();
			this.probesetTabControl = new System.Windows.Forms.TabControl();
			this.TP_ProbesetData = new System.Windows.Forms.TabPage();
			this.probesetDataPanel = new System.Windows.Forms.Panel();
			this.probesetDataViewer = new ZALTERO.GUI.JTableView();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.probesetAnnotationPanel = new System.Windows.Forms.Panel();
			this.probesetAnnotationViewer = new ZALTERO.GUI.JTableView();
			this.TP_Chart = new System.Windows.Forms.TabPage();
			this.probesetViewerPanel = new System.Windows.Forms.Panel();
			this.chartPanel = new System.Windows.Forms.Panel();
			this.chartControl = new ZALTERO.GUI.Chart.ChartControl();
			this.chartDataPanel = new System.Windows.Forms.Panel();
			this.KB_LogScale = new System.Windows.Forms.CheckBox();
			this.LB_ChartData = new System.Windows.Forms.ListBox();
			this.label7 = new System.Windows.Forms.Label();
			this.TP_OnlineAnnotation = new System.Windows.Forms.TabPage();
			this.leftPanel = new System.Windows.Forms.Panel();
			this.GB_Probeset = new System.Windows.Forms.GroupBox();
			this.searchListControl = new ZALTERO.GUI.SearchListControl();
			this.TP_Cel = new VELMERIX.Controls.TabPage();
			this.celImagePanel = new System.Windows.Forms.Panel();
			this.celControl = new CelControl();
			this.toolbarPanel = new System.Windows.Forms.Panel();
			this.B_First = new System.Windows.Forms.Button();
			this.CB_Cel = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.B_Last = new System.Windows.Forms.Button();
			this.B_Next = new System.Windows.Forms.Button();
			this.B_Previous = new System.Windows.Forms.Button();
			this.TP_Design = new VELMERIX.Controls.TabPage();
			this.designViewer = new ZALTERO.GUI.JTableView();
			this.TP_Annotation = new VELMERIX.Controls.TabPage();
			this.annotationViewer = new ZALTERO.GUI.JTableView();
			this.tabControl.SuspendLayout();
			this.TP_Probeset.SuspendLayout();
			this.rightPanel.SuspendLayout();
			this.probesetTabControl.SuspendLayout();
			this.TP_ProbesetData.SuspendLayout();
			this.probesetDataPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.probesetDataViewer)).BeginInit();
			this.probesetAnnotationPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.probesetAnnotationViewer)).BeginInit();
			this.TP_Chart.SuspendLayout();
			this.probesetViewerPanel.SuspendLayout();
			this.chartPanel.SuspendLayout();
			this.chartDataPanel.SuspendLayout();
			this.leftPanel.SuspendLayout();
			this.GB_Probeset.SuspendLayout();
			this.TP_Cel.SuspendLayout();
			this.celImagePanel.SuspendLayout();
			this.toolbarPanel.SuspendLayout();
			this.TP_Design.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.designViewer)).BeginInit();
			this.TP_Annotation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.annotationViewer)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.IDEPixelArea = true;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.SelectedTab = this.TP_Probeset;
			this.tabControl.Size = new System.Drawing.Size(624, 468);
			this.tabControl.TabIndex = 0;
			this.tabControl.TabPages.AddRange(new VELMERIX.Controls.TabPage[] {
																		this.TP_Probeset,
																		this.TP_Cel,
																		this.TP_Design,
																		this.TP_Annotation});
			this.tabControl.SelectionChanged += new System.EventHandler(this.tabControl_SelectionChanged);
			// 
			// TP_Probeset
			// 
			this.TP_Probeset.Controls.Add(this.rightPanel);
			this.TP_Probeset.Controls.Add(this.leftPanel);
			this.TP_Probeset.Location = new System.Drawing.Point(0, 0);
			this.TP_Probeset.Name = "TP_Probeset";
			this.TP_Probeset.Size = new System.Drawing.Size(624, 443);
			this.TP_Probeset.TabIndex = 3;
			this.TP_Probeset.Title = "Probeset";
			// 
			// rightPanel
			// 
			this.rightPanel.Controls.Add(this.probesetTabControl);
			this.rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightPanel.Location = new System.Drawing.Point(208, 0);
			this.rightPanel.Name = "rightPanel";
			this.rightPanel.Size = new System.Drawing.Size(416, 443);
			this.rightPanel.TabIndex = 1;
			// 
			// probesetTabControl
			// 
			this.probesetTabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.probesetTabControl.Controls.Add(this.TP_ProbesetData);
			this.probesetTabControl.Controls.Add(this.TP_Chart);
			this.probesetTabControl.Controls.Add(this.TP_OnlineAnnotation);
			this.probesetTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.probesetTabControl.Location = new System.Drawing.Point(0, 0);
			this.probesetTabControl.Name = "probesetTabControl";
			this.probesetTabControl.SelectedIndex = 0;
			this.probesetTabControl.Size = new System.Drawing.Size(416, 443);
			this.probesetTabControl.TabIndex = 1;
			this.probesetTabControl.SelectedIndexChanged += new System.EventHandler(this.probesetTabControl_SelectedIndexChanged);
			// 
			// TP_ProbesetData
			// 
			this.TP_ProbesetData.Controls.Add(this.probesetDataPanel);
			this.TP_ProbesetData.Controls.Add(this.splitter1);
			this.TP_ProbesetData.Controls.Add(this.probesetAnnotationPanel);
			this.TP_ProbesetData.Location = new System.Drawing.Point(4, 25);
			this.TP_ProbesetData.Name = "TP_ProbesetData";
			this.TP_ProbesetData.Size = new System.Drawing.Size(408, 414);
			this.TP_ProbesetData.TabIndex = 2;
			this.TP_ProbesetData.Text = "Data";
			// 
			// probesetDataPanel
			// 
			this.probesetDataPanel.Controls.Add(this.probesetDataViewer);
			this.probesetDataPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.probesetDataPanel.Location = new System.Drawing.Point(0, 0);
			this.probesetDataPanel.Name = "probesetDataPanel";
			this.probesetDataPanel.Size = new System.Drawing.Size(408, 211);
			this.probesetDataPanel.TabIndex = 1;
			// 
			// probesetDataViewer
			// 
			this.probesetDataViewer.AllowSorting = false;
			this.probesetDataViewer.BackgroundColor = System.Drawing.Color.White;
			this.probesetDataViewer.CaptionBackColor = System.Drawing.SystemColors.Info;
			this.probesetDataViewer.CaptionForeColor = System.Drawing.Color.DarkBlue;
			this.probesetDataViewer.CaptionText = "Probeset Data";
			this.probesetDataViewer.CaptionVisible = false;
			this.probesetDataViewer.DataMember = "";
			this.probesetDataViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.probesetDataViewer.GridLineColor = System.Drawing.Color.DarkGray;
			this.probesetDataViewer.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.probesetDataViewer.Location = new System.Drawing.Point(0, 0);
			this.probesetDataViewer.Name = "probesetDataViewer";
			this.probesetDataViewer.ReadOnly = true;
			this.probesetDataViewer.RowHeadersVisible = false;
			this.probesetDataViewer.Size = new System.Drawing.Size(408, 211);
			this.probesetDataViewer.TabIndex = 1;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 211);
			this.splitter1.MinExtra = 0;
			this.splitter1.MinSize = 0;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(408, 3);
			this.splitter1.TabIndex = 3;
			this.splitter1.TabStop = false;
			// 
			// probesetAnnotationPanel
			// 
			this.probesetAnnotationPanel.Controls.Add(this.probesetAnnotationViewer);
			this.probesetAnnotationPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.probesetAnnotationPanel.Location = new System.Drawing.Point(0, 214);
			this.probesetAnnotationPanel.Name = "probesetAnnotationPanel";
			this.probesetAnnotationPanel.Size = new System.Drawing.Size(408, 200);
			this.probesetAnnotationPanel.TabIndex = 2;
			// 
			// probesetAnnotationViewer
			// 
			this.probesetAnnotationViewer.AllowSorting = false;
			this.probesetAnnotationViewer.BackgroundColor = System.Drawing.Color.White;
			this.probesetAnnotationViewer.CaptionBackColor = System.Drawing.SystemColors.Info;
			this.probesetAnnotationViewer.CaptionForeColor = System.Drawing.Color.DarkBlue;
			this.probesetAnnotationViewer.CaptionText = "Probeset Annotation";
			this.probesetAnnotationViewer.CaptionVisible = false;
			this.probesetAnnotationViewer.DataMember = "";
			this.probesetAnnotationViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.probesetAnnotationViewer.GridLineColor = System.Drawing.Color.DarkGray;
			this.probesetAnnotationViewer.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.probesetAnnotationViewer.Location = new System.Drawing.Point(0, 0);
			this.probesetAnnotationViewer.Name = "probesetAnnotationViewer";
			this.probesetAnnotationViewer.ReadOnly = true;
			this.probesetAnnotationViewer.RowHeadersVisible = false;
			this.probesetAnnotationViewer.Size = new System.Drawing.Size(408, 200);
			this.probesetAnnotationViewer.TabIndex = 0;
			// 
			// TP_Chart
			// 
			this.TP_Chart.Controls.Add(this.probesetViewerPanel);
			this.TP_Chart.Location = new System.Drawing.Point(4, 25);
			this.TP_Chart.Name = "TP_Chart";
			this.TP_Chart.Size = new System.Drawing.Size(424, 414);
			this.TP_Chart.TabIndex = 0;
			this.TP_Chart.Text = "Chart";
			// 
			// probesetViewerPanel
			// 
			this.probesetViewerPanel.Controls.Add(this.chartPanel);
			this.probesetViewerPanel.Controls.Add(this.chartDataPanel);
			this.probesetViewerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.probesetViewerPanel.Location = new System.Drawing.Point(0, 0);
			this.probesetViewerPanel.Name = "probesetViewerPanel";
			this.probesetViewerPanel.Size = new System.Drawing.Size(424, 414);
			this.probesetViewerPanel.TabIndex = 0;
			// 
			// chartPanel
			// 
			this.chartPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.chartPanel.Controls.Add(this.chartControl);
			this.chartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chartPanel.Location = new System.Drawing.Point(0, 0);
			this.chartPanel.Name = "chartPanel";
			this.chartPanel.Size = new System.Drawing.Size(288, 414);
			this.chartPanel.TabIndex = 1;
			// 
			// chartControl
			// 
			this.chartControl.AllowDrop = true;
			this.chartControl.DetectClick = true;
			this.chartControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chartControl.DragSelect = false;
			this.chartControl.DragZoom = false;
			this.chartControl.HighQuality = false;
			this.chartControl.Location = new System.Drawing.Point(0, 0);
			this.chartControl.MultipleSelect = false;
			this.chartControl.Name = "chartControl";
			this.chartControl.ShowLegend = false;
			this.chartControl.ShowToolTip = false;
			this.chartControl.Size = new System.Drawing.Size(284, 410);
			this.chartControl.TabIndex = 0;
			// 
			// chartDataPanel
			// 
			this.chartDataPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.chartDataPanel.Controls.Add(this.KB_LogScale);
			this.chartDataPanel.Controls.Add(this.LB_ChartData);
			this.chartDataPanel.Controls.Add(this.label7);
			this.chartDataPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.chartDataPanel.Location = new System.Drawing.Point(288, 0);
			this.chartDataPanel.Name = "chartDataPanel";
			this.chartDataPanel.Size = new System.Drawing.Size(136, 414);
			this.chartDataPanel.TabIndex = 0;
			// 
			// KB_LogScale
			// 
			this.KB_LogScale.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.KB_LogScale.Location = new System.Drawing.Point(8, 386);
			this.KB_LogScale.Name = "KB_LogScale";
			this.KB_LogScale.Size = new System.Drawing.Size(116, 24);
			this.KB_LogScale.TabIndex = 2;
			this.KB_LogScale.Text = "Use log-2 scale";
			this.KB_LogScale.CheckedChanged += new System.EventHandler(this.KB_LogScale_CheckedChanged);
			// 
			// LB_ChartData
			// 
			this.LB_ChartData.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.LB_ChartData.HorizontalScrollbar = true;
			this.LB_ChartData.Location = new System.Drawing.Point(8, 24);
			this.LB_ChartData.Name = "LB_ChartData";
			this.LB_ChartData.Size = new System.Drawing.Size(116, 355);
			this.LB_ChartData.TabIndex = 1;
			this.LB_ChartData.SelectedIndexChanged += new System.EventHandler(this.LB_ChartData_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(9, 5);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(128, 16);
			this.label7.TabIndex = 0;
			this.label7.Text = "Chart Data";
			// 
			// TP_OnlineAnnotation
			// 
			this.TP_OnlineAnnotation.Location = new System.Drawing.Point(4, 25);
			this.TP_OnlineAnnotation.Name = "TP_OnlineAnnotation";
			this.TP_OnlineAnnotation.Size = new System.Drawing.Size(424, 414);
			this.TP_OnlineAnnotation.TabIndex = 1;
			this.TP_OnlineAnnotation.Text = "Online Annotation";
			// 
			// leftPanel
			// 
			this.leftPanel.Controls.Add(this.GB_Probeset);
			this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftPanel.Location = new System.Drawing.Point(0, 0);
			this.leftPanel.Name = "leftPanel";
			this.leftPanel.Size = new System.Drawing.Size(208, 443);
			this.leftPanel.TabIndex = 0;
			// 
			// GB_Probeset
			// 
			this.GB_Probeset.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.GB_Probeset.Controls.Add(this.searchListControl);
			this.GB_Probeset.Location = new System.Drawing.Point(8, 0);
			this.GB_Probeset.Name = "GB_Probeset";
			this.GB_Probeset.Size = new System.Drawing.Size(192, 436);
			this.GB_Probeset.TabIndex = 1;
			this.GB_Probeset.TabStop = false;
			this.GB_Probeset.Text = "Probeset";
			// 
			// searchListControl
			// 
			this.searchListControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.searchListControl.Location = new System.Drawing.Point(3, 17);
			this.searchListControl.Name = "searchListControl";
			this.searchListControl.SelectionDisabled = false;
			this.searchListControl.Size = new System.Drawing.Size(186, 416);
			this.searchListControl.TabIndex = 0;
			this.searchListControl.ItemSelected += new ZALTERO.GUI.ItemSelectedEventHandler(this.searchListControl_ItemSelected);
			// 
			// TP_Cel
			// 
			this.TP_Cel.Controls.Add(this.celImagePanel);
			this.TP_Cel.Controls.Add(this.toolbarPanel);
			this.TP_Cel.Location = new System.Drawing.Point(0, 0);
			this.TP_Cel.Name = "TP_Cel";
			this.TP_Cel.Selected = false;
			this.TP_Cel.Size = new System.Drawing.Size(624, 443);
			this.TP_Cel.TabIndex = 4;
			this.TP_Cel.Title = "Cel";
			// 
			// celImagePanel
			// 
			this.celImagePanel.AutoScroll = true;
			this.celImagePanel.BackColor = System.Drawing.Color.Black;
			this.celImagePanel.Controls.Add(this.celControl);
			this.celImagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.celImagePanel.Location = new System.Drawing.Point(0, 32);
			this.celImagePanel.Name = "celImagePanel";
			this.celImagePanel.Size = new System.Drawing.Size(624, 411);
			this.celImagePanel.TabIndex = 0;
			// 
			// celControl
			// 
			this.celControl.Location = new System.Drawing.Point(0, 0);
			this.celControl.Name = "celControl";
			this.celControl.Size = new System.Drawing.Size(304, 272);
			this.celControl.TabIndex = 0;
			// 
			// toolbarPanel
			// 
			this.toolbarPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.toolbarPanel.Controls.Add(this.B_First);
			this.toolbarPanel.Controls.Add(this.CB_Cel);
			this.toolbarPanel.Controls.Add(this.label6);
			this.toolbarPanel.Controls.Add(this.B_Last);
			this.toolbarPanel.Controls.Add(this.B_Next);
			this.toolbarPanel.Controls.Add(this.B_Previous);
			this.toolbarPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolbarPanel.Location = new System.Drawing.Point(0, 0);
			this.toolbarPanel.Name = "toolbarPanel";
			this.toolbarPanel.Size = new System.Drawing.Size(624, 32);
			this.toolbarPanel.TabIndex = 1;
			// 
			// B_First
			// 
			this.B_First.Location = new System.Drawing.Point(216, 4);
			this.B_First.Name = "B_First";
			this.B_First.TabIndex = 2;
			this.B_First.Text = "First";
			this.B_First.Click += new System.EventHandler(this.B_First_Click);
			// 
			// CB_Cel
			// 
			this.CB_Cel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Cel.Location = new System.Drawing.Point(112, 5);
			this.CB_Cel.Name = "CB_Cel";
			this.CB_Cel.Size = new System.Drawing.Size(96, 21);
			this.CB_Cel.TabIndex = 1;
			this.CB_Cel.SelectedIndexChanged += new System.EventHandler(this.CB_Cel_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(104, 16);
			this.label6.TabIndex = 0;
			this.label6.Text = "Choose Cel to view";
			// 
			// B_Last
			// 
			this.B_Last.Location = new System.Drawing.Point(480, 4);
			this.B_Last.Name = "B_Last";
			this.B_Last.TabIndex = 2;
			this.B_Last.Text = "Last";
			this.B_Last.Click += new System.EventHandler(this.B_Last_Click);
			// 
			// B_Next
			// 
			this.B_Next.Location = new System.Drawing.Point(392, 4);
			this.B_Next.Name = "B_Next";
			this.B_Next.TabIndex = 2;
			this.B_Next.Text = "Next";
			this.B_Next.Click += new System.EventHandler(this.B_Next_Click);
			// 
			// B_Previous
			// 
			this.B_Previous.Location = new System.Drawing.Point(304, 4);
			this.B_Previous.Name = "B_Previous";
			this.B_Previous.TabIndex = 2;
			this.B_Previous.Text = "Previous";
			this.B_Previous.Click += new System.EventHandler(this.B_Previous_Click);
			// 
			// TP_Design
			// 
			this.TP_Design.Controls.Add(this.designViewer);
			this.TP_Design.Location = new System.Drawing.Point(0, 0);
			this.TP_Design.Name = "TP_Design";
			this.TP_Design.Selected = false;
			this.TP_Design.Size = new System.Drawing.Size(624, 443);
			this.TP_Design.TabIndex = 5;
			this.TP_Design.Title = "Design";
			// 
			// designViewer
			// 
			this.designViewer.AllowSorting = false;
			this.designViewer.BackColor = System.Drawing.Color.White;
			this.designViewer.BackgroundColor = System.Drawing.Color.White;
			this.designViewer.CaptionVisible = false;
			this.designViewer.DataMember = "";
			this.designViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.designViewer.GridLineColor = System.Drawing.Color.DarkGray;
			this.designViewer.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.designViewer.Location = new System.Drawing.Point(0, 0);
			this.designViewer.Name = "designViewer";
			this.designViewer.ReadOnly = true;
			this.designViewer.RowHeadersVisible = false;
			this.designViewer.Size = new System.Drawing.Size(624, 443);
			this.designViewer.TabIndex = 0;
			// 
			// TP_Annotation
			// 
			this.TP_Annotation.Controls.Add(this.annotationViewer);
			this.TP_Annotation.Location = new System.Drawing.Point(0, 0);
			this.TP_Annotation.Name = "TP_Annotation";
			this.TP_Annotation.Selected = false;
			this.TP_Annotation.Size = new System.Drawing.Size(624, 443);
			this.TP_Annotation.TabIndex = 6;
			this.TP_Annotation.Title = "Annotation";
			// 
			// annotationViewer
			// 
			this.annotationViewer.AllowSorting = false;
			this.annotationViewer.BackgroundColor = System.Drawing.Color.White;
			this.annotationViewer.CaptionVisible = false;
			this.annotationViewer.DataMember = "";
			this.annotationViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.annotationViewer.GridLineColor = System.Drawing.Color.DarkGray;
			this.annotationViewer.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.annotationViewer.Location = new System.Drawing.Point(0, 0);
			this.annotationViewer.Name = "annotationViewer";
			this.annotationViewer.ReadOnly = true;
			this.annotationViewer.RowHeadersVisible = false;
			this.annotationViewer.Size = new System.Drawing.Size(624, 443);
			this.annotationViewer.TabIndex = 0;
			// 
			// AffyViewer
			// 
			this.Controls.Add(this.tabControl);
			this.Name = "AffyViewer";
			this.Size = new System.Drawing.Size(624, 468);
			this.Load += new System.EventHandler(this.AffyViewer_Load);
			this.tabControl.ResumeLayout(false);
			this.TP_Probeset.ResumeLayout(false);
			this.rightPanel.ResumeLayout(false);
			this.probesetTabControl.ResumeLayout(false);
			this.TP_ProbesetData.ResumeLayout(false);
			this.probesetDataPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this.probesetDataViewer)).EndInit();
			this.probesetAnnotationPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this.probesetAnnotationViewer)).EndInit();
			this.TP_Chart.ResumeLayout(false);
			this.probesetViewerPanel.ResumeLayout(false);
			this.chartPanel.ResumeLayout(false);
			this.chartDataPanel.ResumeLayout(false);
			this.leftPanel.ResumeLayout(false);
			this.GB_Probeset.ResumeLayout(false);
			this.TP_Cel.ResumeLayout(false);
			this.celImagePanel.ResumeLayout(false);
			this.toolbarPanel.ResumeLayout(false);
			this.TP_Design.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this.designViewer)).EndInit();
			this.TP_Annotation.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this.annotationViewer)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fills the chart list with one entry per probe, "Probe1" to "ProbeN". Setting
		/// SelectedIndex to 0 raises LB_ChartData_SelectedIndexChanged, which draws the chart for
		/// the first probe.
		/// </summary>
		private void ShowChart()
		{
			int index = searchListControl.SelectedIndex;
			if (index< 0)
				return;
			
			// The search list's selected index is used directly as the row index into data and
			// into RowInfo.
			currentPB = data[index];
			
			string[] items = new string[currentPB.ProbeNo];
			for (int i = 0; i<currentPB.ProbeNo; i++)
				items[i] = "Probe" + (i+1);
			
			LB_ChartData.Items.Clear();
			LB_ChartData.Items.AddRange(items);
			LB_ChartData.SelectedIndex = 0;
		}

		/// <summary>
		/// Fills two grids: the probe block's full table on top, and below it a transposed
		/// annotation view with one row per RowInfo column and a single Value column.
		/// </summary>
		private void ShowProbesetData()
		{
			int index = searchListControl.SelectedIndex;
			if (index< 0)
				return;

			currentPB = data[index];
			string probeName = currentPB.Name;

			TableData tableData = currentPB.GetFullTable();
			tableData.RowHeader = "Row.Name";
			probesetDataViewer.SetData(tableData);
			probesetDataViewer.CaptionText = "Probeset Data(" + probeName + ")";

			tableData = new TableData();
			tableData.RowHeader = "Annotation";
			tableData.AddColumn(new TDHyperLinkColumn("Value"));

			for (int i = 0; i<data.RowInfo.Cols; i++)
			{
				ITDColumn column = data.RowInfo.Col(i);

				string name = column.Name;
				object tempData = null;
				// Hyperlink columns are read through the column's own indexer; all other columns
				// are read through the RowInfo cell indexer.
				if (column is TDHyperLinkColumn)
					tempData = ((TDHyperLinkColumn) column)[index];
				else
					tempData = data.RowInfo[index, i];

				tableData.AddRow(name, new object[] {tempData});
			}

			probesetAnnotationViewer.SetData(tableData, true);
			probesetAnnotationViewer.CaptionText = "Probeset Annotation(" + probeName + ")";
		}

		/// <summary>
		/// Builds the ActiveX browser once. The finally block restores the cursor even if creation
		/// fails. It then navigates to the link service URL, built from the selected item's text.
		/// </summary>
		private void ShowAnnotation()
		{
			if (browser == null)
			{
				try
				{
					Cursor = Cursors.WaitCursor;
					
					browser = new AxWebBrowser();
					((System.ComponentModel.ISupportInitialize) (browser)).BeginInit();
					TP_OnlineAnnotation.Controls.Add(browser);
					browser.Dock = DockStyle.Fill;
					browser.Enabled = true;
					browser.Location = new System.Drawing.Point(0, 0);
					browser.Size = new System.Drawing.Size(488, 466);
					browser.TabIndex = 0;
					((System.ComponentModel.ISupportInitialize) (browser)).EndInit();
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}

			int index = searchListControl.SelectedIndex;
			if (index< 0)
				return;
	
			// The ActiveX Navigate signature takes its optional arguments by ref, so one null
			// local is passed for all four.
			object nul = null;

			string url = "https://www.affymetrix.com/LinkServlet?probeset="
				+ searchListControl.SelectedItem.ToString();

			browser.Navigate(url, ref nul, ref nul, ref nul, ref nul);
		}

		private void LB_Probeset_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (probesetTabControl.SelectedTab == TP_Chart)
				ShowChart();
			else if (probesetTabControl.SelectedTab == TP_OnlineAnnotation)
				ShowAnnotation();
			else if (probesetTabControl.SelectedTab == TP_ProbesetData)
				ShowProbesetData();
		}

		/// <summary>
		/// Selects the outer Probeset tab and the first inner tab, which is Data because it is
		/// added first. Selecting combo index 0 raises CB_Cel_SelectedIndexChanged and shows the
		/// first cell image. The cast requires ColumnNames to be a string array at runtime.
		/// </summary>
		private void AffyViewer_Load(object sender, System.EventArgs e)
		{
			TP_Probeset.Selected = true;
			probesetTabControl.SelectedIndex = 0;

			CB_Cel.Items.Clear();
			CB_Cel.Items.AddRange((string[]) data.ColumnNames);
			CB_Cel.SelectedIndex = 0;
		}

		private void CB_Cel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int index = CB_Cel.SelectedIndex;
			if (index< 0)
				return;
			// The combo index is reused as the index into data.Cels, so the combo items must
			// follow the same order as Cels.
			celControl.SetData(data.Cels[index]);
		}

		private void B_First_Click(object sender, System.EventArgs e)
		{
			CB_Cel.SelectedIndex = 0;
		}

		private void B_Previous_Click(object sender, System.EventArgs e)
		{
			if (CB_Cel.SelectedIndex == 0)
				return;

			CB_Cel.SelectedIndex = CB_Cel.SelectedIndex - 1;
		}

		private void B_Next_Click(object sender, System.EventArgs e)
		{
			// The upper bound comes from data.Cols, not the combo item count. With 5 columns, Next
			// from index 4 returns without change.
			if (CB_Cel.SelectedIndex == data.Cols - 1)
				return;

			CB_Cel.SelectedIndex = CB_Cel.SelectedIndex + 1;
		}

		private void B_Last_Click(object sender, System.EventArgs e)
		{
			// With 5 columns this selects index 4.
			CB_Cel.SelectedIndex = data.Cols - 1;
		}

		/// <summary>
		/// Each grid is filled only on its first visit. A grid that already has rows is left alone,
		/// while an empty table is rebuilt on every visit.
		/// </summary>
		private void tabControl_SelectionChanged(object sender, System.EventArgs e)
		{
			if (tabControl.SelectedTab == TP_Annotation)
			{
				if (annotationViewer.TableData != null && annotationViewer.Rows > 0)
					return;
				annotationViewer.SetData(data.GetAnnotationTable());
			}
			else if (tabControl.SelectedTab == TP_Design)
			{
				if (designViewer.TableData != null && designViewer.Rows > 0)
					return;
				designViewer.SetData(data.GetDesignTable());
			}
		}

		/// <summary>
		/// Builds a two-row matrix: row 0 holds the first series, row 1 the second, and there is
		/// one column per entry. The input arrays are changed in place. A NaN is set to 0 in the
		/// array but not written to the matrix, so that cell keeps the matrix's starting value. On
		/// log scale, values are raised to at least 1 before taking log2, so 0.5 gives 0 and 256
		/// gives 8. serie2 must have at least as many entries as serie1.
		/// </summary>
		private void SetChartData(double[] serie1, double[] serie2, 
			string serie1Label, string serie2Label)
		{
			bool logScale = KB_LogScale.Checked;

			DoubleMatrix matrix = new DoubleMatrix(2, serie1.Length);
			string[] columnHeaders = new string[] {serie1Label, serie2Label};
			string[] rowHeaders = Functions.ToStringArray(Functions.Index(1, serie1.Length));
			
			for (int i = 0 ; i<serie1.Length; i++)
			{
				if (Double.IsNaN(serie1[i]))
					serie1[i] = 0;
				else
				{
					if (logScale)
						serie1[i] = Math.Log(Math.Max(1, serie1[i]), 2);
					matrix[0, i] = serie1[i];
				}
			}
			for (int j = 0 ; j<serie2.Length; j++)
			{
				if (Double.IsNaN(serie2[j]))
					serie2[j] = 0;
				else
				{
					if (logScale)
						serie2[j] = Math.Log(Math.Max(1, serie2[j]), 2);
					matrix[1, j] = serie2[j];
				}
			}

			MatrixData matrixData = new MatrixData(matrix, columnHeaders, rowHeaders);
			XYChart chart = new XYChart();
			chart.SetData(matrixData);
			chart.Title.Text = currentPB.Name;
			chart.TopGap = 40;
			chart.BottomGap = 40;
			chart.RightGap = 40;
			chart.LeftGap = 40;
			chart.Title.Visible = true;
			chart.Legend.Visible = true;
			
			// Each call replaces the whole chart with a new XYChart.
			chartControl.Chart = chart;
		}

		/// <summary>
		/// For probe j, the full matrix's columns 2j and 2j+1 are read as PM and MM, one row per
		/// chip. For example, Probe3 (index 2) reads columns 4 and 5.
		/// </summary>
		private void SetChartData()
		{
			if (currentPB == null)
				return;

			ProbeBlock pb = currentPB;
			int probeIndex = LB_ChartData.SelectedIndex;
			if (probeIndex < 0)
				return;
			int j = probeIndex;
			MatrixData matrixData = pb.GetFullMatrix();

			double[] serie1 = new double[pb.ChipNo];
			double[] serie2 = new double[pb.ChipNo];
			for (int i = 0; i<serie1.Length; i++)
			{
				serie1[i] = matrixData[i, j * 2];
				serie2[i] = matrixData[i, j * 2 + 1];
			}
			SetChartData(serie1, serie2, "PM", "MM");
		}

		private void LB_ChartData_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetChartData();
		}

		private void KB_LogScale_CheckedChanged(object sender, System.EventArgs e)
		{
			SetChartData();
		}

		/// <summary>
		/// Refreshes the newly shown inner tab from the current search list selection.
		/// </summary>
		private void probesetTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (probesetTabControl.SelectedTab == TP_Chart)
				ShowChart();
			else if (probesetTabControl.SelectedTab == TP_OnlineAnnotation)
				ShowAnnotation();
			else if (probesetTabControl.SelectedTab == TP_ProbesetData)
				ShowProbesetData();
		}

		/// <summary>
		/// Only the visible inner tab is refreshed. The other tabs catch up when they are switched
		/// to.
		/// </summary>
		private void searchListControl_ItemSelected(object sender, ZALTERO.GUI.ItemSelectedEventArgs e)
		{
			if (probesetTabControl.SelectedTab == TP_Chart)
				ShowChart();
			else if (probesetTabControl.SelectedTab == TP_OnlineAnnotation)
				ShowAnnotation();
			else if (probesetTabControl.SelectedTab == TP_ProbesetData)
				ShowProbesetData();
		}

	}
}

/*
 * Draws a heatmap of the rows an ArrayVariableControl currently lists, and keeps the plot options
 * and row selection in step with that viewer. SetViewer must run before anything else: it captures
 * the viewer and its data, fills the row label and grouping lists from column names, then restores
 * options from a settings dictionary or applies defaults, and FetchCurrentSettings writes the same
 * keys back. Most option handlers push one value straight into the HeatmapPlotter, while the
 * z-score, grouping and show-all options rebuild the matrix through ShowPlot, GetPlotData and
 * viewer.GetListedData. Selection flows both ways, with RefreshSelection mapping list indices to
 * plot positions and the plotter's selection event mapping them back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO.Statistics;

namespace ZALTERO.GUI.ArrayViewerHelper
{
	/// <summary>
	/// Heatmap panel for the viewer's listed rows, with a layout tab of plot options and a task tab
	/// of exports.
	/// </summary>
	public class ArrayVariableHeatmapControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Source of the listed rows, the current selection and list creation; null until
		/// SetViewer, and ShowPlot and RefreshSelection dereference it without a check.
		/// </summary>
		ArrayVariableControl viewer;
		/// <summary>
		/// The viewer's matrix as captured in SetViewer; its row and column info supply the label
		/// and grouping choices.
		/// </summary>
		MatrixData data;

		System.Windows.Forms.TrackBar brightnessTrackBar;
		private System.Windows.Forms.LinkLabel LL_ExportPlotData;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox CB_CellSize;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label33;
		private System.Windows.Forms.CheckBox KB_ShowToolTip;
		private System.Windows.Forms.LinkLabel LL_MakeList;
		private System.Windows.Forms.ComboBox CB_Shape;
		private HeatmapPlotter heatmapPlotter;
		private System.Windows.Forms.Panel plotPanel;
		private System.Windows.Forms.CheckBox KB_OrderRows;
		private System.Windows.Forms.NumericUpDown NUD_TextRotation;
		private System.Windows.Forms.CheckBox KB_AntiAlias;
		private System.Windows.Forms.CheckBox KB_ShowRowLabels;
		private System.Windows.Forms.CheckBox KB_OrderColumns;
		private System.Windows.Forms.CheckBox KB_ShowColumnLabels;
		private System.Windows.Forms.ComboBox CB_RowLabel;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage TP_Layout;
		private System.Windows.Forms.TabPage TP_Task;
		private System.Windows.Forms.LinkLabel LL_FitToWindow;
		private System.Windows.Forms.LinkLabel LL_OpenInEditor;
		private System.Windows.Forms.LinkLabel LL_SaveAsPNG;
		private System.Windows.Forms.LinkLabel LL_SaveAsWMF;
		private System.Windows.Forms.LinkLabel LL_CopyAsImage;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox CB_Grouping;
		private System.Windows.Forms.CheckBox KB_UseZScores;
		private System.Windows.Forms.CheckBox KB_ShowAllColumns;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox CB_Gallery;
		private System.Windows.Forms.LinkLabel LL_OpenInPowerPoint;
		private System.Windows.Forms.CheckBox KB_ShowGridLine;
		private System.Windows.Forms.LinkLabel LL_CopyLegend;

		/// <summary>
		/// Sets the viewer and applies settings from a menu such as plot styling
		/// </summary>
		/// <param name="viewer"></param>
		/// <param name="dic"></param>
		public void SetViewer(ArrayVariableControl viewer, Collections.Dictionary dic)
		{
			// Viewer and data are set together, so a non-null viewer means data has been read from
			// it.
			this.viewer = viewer;
			this.data = viewer.Data;

			// The designer's items in this list are replaced here, so index 0 is always "(name)"
			// and later indices follow the row info columns.
			CB_RowLabel.BeginUpdate();
			CB_RowLabel.Items.Clear();
			CB_RowLabel.Items.Add("(name)");
			CB_RowLabel.Items.AddRange(data.RowInfo.GetColumnNames());
			CB_RowLabel.EndUpdate();

			// Index 0 is "(none)", so grouping index k refers to column info column k - 1.
			CB_Grouping.BeginUpdate();
			CB_Grouping.Items.Clear();
			CB_Grouping.Items.Add("(none)");
			CB_Grouping.Items.AddRange(data.ColumnInfo.GetColumnNames());
			CB_Grouping.EndUpdate();

			// Hidden while restoring so CB_Grouping_SelectedIndexChanged returns early instead of
			// redrawing for each setting; Visible must be restored at the end or grouping changes
			// are ignored afterwards.
			this.Visible = false;

			// A missing or empty dictionary gets the designer defaults rather than going through
			// UpdateSettings.
			if (dic == null || dic.Count == 0)
			{
				// Setting each index fires its handler, so the plotter picks up these defaults.
				CB_Shape.SelectedIndex = 0;
				CB_Gallery.SelectedIndex = 0;
				CB_RowLabel.SelectedIndex = 0;
				CB_Grouping.SelectedIndex = 0;
			}
			else
				UpdateSettings(dic);

			// Showing the control does not itself call ShowPlot; the grouping combo only draws on
			// later changes.
			Visible = true;
		}

		/// <summary>
		/// Fetch current settings on menu for heatmap
		/// </summary>
		/// <param name="dic"></param>
		public void FetchCurrentSettings(Collections.Dictionary dic)
		{
			// Combo boxes are saved by index, so restoring relies on the same item order, and for
			// grouping and row label on the same column names.
			dic["Heatmap.Grouping"] = CB_Grouping.SelectedIndex;
			// Cell size is stored as text rather than an index, because typed sizes can be added
			// to the list at run time.
			dic["Heatmap.CellSize"] = CB_CellSize.Text;
			dic["Heatmap.Shape"] = CB_Shape.SelectedIndex;
			dic["Heatmap.Gallery"] = CB_Gallery.SelectedIndex;
			// This key must match the one read in UpdateSettings exactly.
			dic["Heatmap.TextRotatation"] = (double) this.NUD_TextRotation.Value;
			dic["Heatmap.RowLabel"] = CB_RowLabel.SelectedIndex;
			dic["Heatmap.UseZScores"] = KB_UseZScores.Checked;
			dic["Heatmap.ShowAllColumns"] = KB_ShowAllColumns.Checked;
			dic["Heatmap.AntiAlias"] = KB_AntiAlias.Checked;
			dic["Heatmap.ShowRowLabels"] = KB_ShowRowLabels.Checked;
			dic["Heatmap.ShowGridLine"] = KB_ShowGridLine.Checked;
			dic["Heatmap.ShowColumnLabels"] = KB_ShowColumnLabels.Checked;
			dic["Heatmap.ShowToolTip"] = KB_ShowToolTip.Checked;
			dic["Heatmap.OrderRows"] = KB_OrderRows.Checked;
			dic["Heatmap.OrderColumns"] = KB_OrderColumns.Checked;
			// Stored as the raw track bar value from 1 to 10, not as the derived BaseLine.
			dic["Heatmap.Brightness"] = this.brightnessTrackBar.Value;
		}

		/// <summary>
		/// Applies stored options with defaults that match the designer values, such as z-scores on
		/// and brightness 5. Setting a combo's SelectedIndex past its item count throws, so stored
		/// indices only fit if the lists have at least as many items.
		/// </summary>
		void UpdateSettings(Collections.Dictionary dic)
		{
			// Set first while the control is hidden, so its handler returns without drawing; the
			// later z-score and show-all boxes still call ShowPlot whenever their value actually
			// changes.
			CB_Grouping.SelectedIndex = dic.GetIntValue("Heatmap.Grouping", 0);
			string cellSize = dic.GetStringValue("Heatmap.CellSize", "15, 15");
			// A saved size not among the presets is added so it can be shown; both "15, 15" and
			// "15,15" parse since the split is on space and comma.
			if (!CB_CellSize.Items.Contains(cellSize)) CB_CellSize.Items.Add(cellSize);
			CB_CellSize.Text = cellSize;
			CB_Gallery.SelectedIndex = dic.GetIntValue("Heatmap.Gallery", 0);
			CB_Shape.SelectedIndex = dic.GetIntValue("Heatmap.Shape", 0);
			// NUD_TextRotation accepts 0..90; a stored value outside it throws on assignment.
			NUD_TextRotation.Value = (decimal) dic.GetDoubleValue("Heatmap.TextRotatation", 90d);
			CB_RowLabel.SelectedIndex = dic.GetIntValue("Heatmap.RowLabel", 0);
			KB_UseZScores.Checked = dic.GetBoolValue("Heatmap.UseZScores", true);
			KB_ShowAllColumns.Checked = dic.GetBoolValue("Heatmap.ShowAllColumns", false);
			KB_AntiAlias.Checked = dic.GetBoolValue("Heatmap.AntiAlias", false);
			KB_ShowRowLabels.Checked = dic.GetBoolValue("Heatmap.ShowRowLabels", true);
			KB_ShowColumnLabels.Checked = dic.GetBoolValue("Heatmap.ShowColumnLabels", true);
			KB_ShowToolTip.Checked = dic.GetBoolValue("Heatmap.ShowToolTip", false);
			KB_OrderRows.Checked = dic.GetBoolValue("Heatmap.OrderRows", false);
			KB_OrderColumns.Checked = dic.GetBoolValue("Heatmap.OrderColumns", false);
			KB_ShowGridLine.Checked = dic.GetBoolValue("Heatmap.ShowGridLine", true);
			// The value must lie within the track bar's 1..10 range or assignment throws.
			brightnessTrackBar.Value = dic.GetIntValue("Heatmap.Brightness", 5);
			// TrackBar raises Scroll only for mouse or keyboard moves, not for a Value assignment,
			// so the handler is called directly to push the restored BaseLine into the plotter.
			brightnessTrackBar_Scroll(brightnessTrackBar, EventArgs.Empty);
		}


		/// <summary>
		/// Public entry that copies the viewer's current selection onto the plot.
		/// </summary>
		public void RefreshSelection() => RefreshSelection(true);

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only builds the controls; no data is shown until SetViewer and ShowPlot are called.
		/// </summary>
		public ArrayVariableHeatmapControl()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose, not from a finalizer.
			if ( disposing )
			{
				if (components != null) 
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
			this.tabControl = new System.Windows.Forms.TabControl();
			this.TP_Layout = new System.Windows.Forms.TabPage();
			this.KB_UseZScores = new System.Windows.Forms.CheckBox();
			this.CB_Grouping = new System.Windows.Forms.ComboBox();
			this.KB_OrderColumns = new System.Windows.Forms.CheckBox();
			this.KB_ShowColumnLabels = new System.Windows.Forms.CheckBox();
			this.label33 = new System.Windows.Forms.Label();
			this.CB_RowLabel = new System.Windows.Forms.ComboBox();
			this.KB_ShowToolTip = new System.Windows.Forms.CheckBox();
			this.KB_OrderRows = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this.CB_CellSize = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.CB_Shape = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.NUD_TextRotation = new System.Windows.Forms.NumericUpDown();
			this.KB_AntiAlias = new System.Windows.Forms.CheckBox();
			this.KB_ShowRowLabels = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.KB_ShowAllColumns = new System.Windows.Forms.CheckBox();
			this.CB_Gallery = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.KB_ShowGridLine = new System.Windows.Forms.CheckBox();
			this.TP_Task = new System.Windows.Forms.TabPage();
			this.LL_SaveAsWMF = new System.Windows.Forms.LinkLabel();
			this.LL_CopyAsImage = new System.Windows.Forms.LinkLabel();
			this.LL_ExportPlotData = new System.Windows.Forms.LinkLabel();
			this.LL_MakeList = new System.Windows.Forms.LinkLabel();
			this.LL_FitToWindow = new System.Windows.Forms.LinkLabel();
			this.LL_OpenInEditor = new System.Windows.Forms.LinkLabel();
			this.LL_SaveAsPNG = new System.Windows.Forms.LinkLabel();
			this.LL_OpenInPowerPoint = new System.Windows.Forms.LinkLabel();
			this.brightnessTrackBar = new System.Windows.Forms.TrackBar();
			this.heatmapPlotter = new ZALTERO.GUI.ArrayViewerHelper.HeatmapPlotter();
			this.plotPanel = new System.Windows.Forms.Panel();
			this.LL_CopyLegend = new System.Windows.Forms.LinkLabel();
			this.tabControl.SuspendLayout();
			this.TP_Layout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NUD_TextRotation)).BeginInit();
			this.TP_Task.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.brightnessTrackBar)).BeginInit();
			this.plotPanel.SuspendLayout();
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
			this.tabControl.Size = new System.Drawing.Size(156, 576);
			this.tabControl.TabIndex = 9;
			// 
			// TP_Layout
			// 
			this.TP_Layout.Controls.Add(this.KB_UseZScores);
			this.TP_Layout.Controls.Add(this.CB_Grouping);
			this.TP_Layout.Controls.Add(this.KB_OrderColumns);
			this.TP_Layout.Controls.Add(this.KB_ShowColumnLabels);
			this.TP_Layout.Controls.Add(this.label33);
			this.TP_Layout.Controls.Add(this.CB_RowLabel);
			this.TP_Layout.Controls.Add(this.KB_ShowToolTip);
			this.TP_Layout.Controls.Add(this.KB_OrderRows);
			this.TP_Layout.Controls.Add(this.label6);
			this.TP_Layout.Controls.Add(this.CB_CellSize);
			this.TP_Layout.Controls.Add(this.label7);
			this.TP_Layout.Controls.Add(this.CB_Shape);
			this.TP_Layout.Controls.Add(this.label8);
			this.TP_Layout.Controls.Add(this.NUD_TextRotation);
			this.TP_Layout.Controls.Add(this.KB_AntiAlias);
			this.TP_Layout.Controls.Add(this.KB_ShowRowLabels);
			this.TP_Layout.Controls.Add(this.label1);
			this.TP_Layout.Controls.Add(this.KB_ShowAllColumns);
			this.TP_Layout.Controls.Add(this.CB_Gallery);
			this.TP_Layout.Controls.Add(this.label2);
			this.TP_Layout.Controls.Add(this.KB_ShowGridLine);
			this.TP_Layout.Location = new System.Drawing.Point(4, 22);
			this.TP_Layout.Name = "TP_Layout";
			this.TP_Layout.Size = new System.Drawing.Size(148, 550);
			this.TP_Layout.TabIndex = 1;
			this.TP_Layout.Text = "Layout";
			// 
			// KB_UseZScores
			// 
			this.KB_UseZScores.Checked = true;
			this.KB_UseZScores.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_UseZScores.Location = new System.Drawing.Point(6, 211);
			this.KB_UseZScores.Name = "KB_UseZScores";
			this.KB_UseZScores.TabIndex = 7;
			this.KB_UseZScores.Text = "Use z-scores";
			this.KB_UseZScores.CheckedChanged += new System.EventHandler(this.KB_UseZScores_CheckedChanged);
			// 
			// CB_Grouping
			// 
			this.CB_Grouping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Grouping.DropDownWidth = 300;
			this.CB_Grouping.Location = new System.Drawing.Point(6, 32);
			this.CB_Grouping.Name = "CB_Grouping";
			this.CB_Grouping.Size = new System.Drawing.Size(136, 21);
			this.CB_Grouping.TabIndex = 6;
			this.CB_Grouping.SelectedIndexChanged += new System.EventHandler(this.CB_Grouping_SelectedIndexChanged);
			// 
			// KB_OrderColumns
			// 
			this.KB_OrderColumns.Location = new System.Drawing.Point(6, 445);
			this.KB_OrderColumns.Name = "KB_OrderColumns";
			this.KB_OrderColumns.Size = new System.Drawing.Size(136, 24);
			this.KB_OrderColumns.TabIndex = 5;
			this.KB_OrderColumns.Text = "Order columns";
			this.KB_OrderColumns.CheckedChanged += new System.EventHandler(this.KB_OrderColumns_CheckedChanged);
			// 
			// KB_ShowColumnLabels
			// 
			this.KB_ShowColumnLabels.Checked = true;
			this.KB_ShowColumnLabels.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_ShowColumnLabels.Location = new System.Drawing.Point(6, 331);
			this.KB_ShowColumnLabels.Name = "KB_ShowColumnLabels";
			this.KB_ShowColumnLabels.Size = new System.Drawing.Size(136, 24);
			this.KB_ShowColumnLabels.TabIndex = 2;
			this.KB_ShowColumnLabels.Text = "Show col labels";
			this.KB_ShowColumnLabels.CheckedChanged += new System.EventHandler(this.KB_ShowColumnLabels_CheckedChanged);
			// 
			// label33
			// 
			this.label33.Location = new System.Drawing.Point(6, 190);
			this.label33.Name = "label33";
			this.label33.Size = new System.Drawing.Size(54, 16);
			this.label33.TabIndex = 0;
			this.label33.Text = "Label";
			// 
			// CB_RowLabel
			// 
			this.CB_RowLabel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_RowLabel.Items.AddRange(new object[] {
															 "Rectangle",
															 "Ellipse"});
			this.CB_RowLabel.Location = new System.Drawing.Point(64, 187);
			this.CB_RowLabel.Name = "CB_RowLabel";
			this.CB_RowLabel.Size = new System.Drawing.Size(80, 21);
			this.CB_RowLabel.TabIndex = 1;
			this.CB_RowLabel.SelectedIndexChanged += new System.EventHandler(this.CB_RowLabel_SelectedIndexChanged);
			// 
			// KB_ShowToolTip
			// 
			this.KB_ShowToolTip.Location = new System.Drawing.Point(6, 361);
			this.KB_ShowToolTip.Name = "KB_ShowToolTip";
			this.KB_ShowToolTip.Size = new System.Drawing.Size(136, 24);
			this.KB_ShowToolTip.TabIndex = 2;
			this.KB_ShowToolTip.Text = "Show tooltip";
			this.KB_ShowToolTip.CheckedChanged += new System.EventHandler(this.KB_ShowToolTip_CheckedChanged);
			// 
			// KB_OrderRows
			// 
			this.KB_OrderRows.Location = new System.Drawing.Point(6, 418);
			this.KB_OrderRows.Name = "KB_OrderRows";
			this.KB_OrderRows.Size = new System.Drawing.Size(128, 24);
			this.KB_OrderRows.TabIndex = 5;
			this.KB_OrderRows.Text = "Order rows";
			this.KB_OrderRows.CheckedChanged += new System.EventHandler(this.KB_OrderRows_CheckedChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(6, 70);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(47, 16);
			this.label6.TabIndex = 0;
			this.label6.Text = "Cell";
			// 
			// CB_CellSize
			// 
			this.CB_CellSize.Items.AddRange(new object[] {
															 "5,5",
															 "8,8",
															 "10,10",
															 "15,15",
															 "20,20",
															 "25,25"});
			this.CB_CellSize.Location = new System.Drawing.Point(64, 64);
			this.CB_CellSize.Name = "CB_CellSize";
			this.CB_CellSize.Size = new System.Drawing.Size(80, 21);
			this.CB_CellSize.TabIndex = 1;
			this.CB_CellSize.Text = "15,15";
			this.CB_CellSize.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CB_CellSize_KeyDown);
			this.CB_CellSize.SelectedIndexChanged += new System.EventHandler(this.CB_CellSize_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(6, 100);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(55, 16);
			this.label7.TabIndex = 0;
			this.label7.Text = "Shape";
			// 
			// CB_Shape
			// 
			this.CB_Shape.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Shape.Items.AddRange(new object[] {
														  "Rectangle",
														  "Ellipse"});
			this.CB_Shape.Location = new System.Drawing.Point(64, 96);
			this.CB_Shape.Name = "CB_Shape";
			this.CB_Shape.Size = new System.Drawing.Size(80, 21);
			this.CB_Shape.TabIndex = 1;
			this.CB_Shape.SelectedIndexChanged += new System.EventHandler(this.CB_Shape_SelectedIndexChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(6, 161);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(54, 16);
			this.label8.TabIndex = 0;
			this.label8.Text = "Rotate";
			// 
			// NUD_TextRotation
			// 
			this.NUD_TextRotation.Location = new System.Drawing.Point(64, 158);
			this.NUD_TextRotation.Maximum = new System.Decimal(new int[] {
																			 90,
																			 0,
																			 0,
																			 0});
			this.NUD_TextRotation.Name = "NUD_TextRotation";
			this.NUD_TextRotation.Size = new System.Drawing.Size(80, 20);
			this.NUD_TextRotation.TabIndex = 4;
			this.NUD_TextRotation.Value = new System.Decimal(new int[] {
																		   90,
																		   0,
																		   0,
																		   0});
			this.NUD_TextRotation.ValueChanged += new System.EventHandler(this.NUD_TextRotation_ValueChanged);
			// 
			// KB_AntiAlias
			// 
			this.KB_AntiAlias.Location = new System.Drawing.Point(6, 271);
			this.KB_AntiAlias.Name = "KB_AntiAlias";
			this.KB_AntiAlias.Size = new System.Drawing.Size(136, 24);
			this.KB_AntiAlias.TabIndex = 2;
			this.KB_AntiAlias.Text = "AntiAlias";
			this.KB_AntiAlias.CheckedChanged += new System.EventHandler(this.KB_AntiAlias_CheckedChanged);
			// 
			// KB_ShowRowLabels
			// 
			this.KB_ShowRowLabels.Checked = true;
			this.KB_ShowRowLabels.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_ShowRowLabels.Location = new System.Drawing.Point(6, 301);
			this.KB_ShowRowLabels.Name = "KB_ShowRowLabels";
			this.KB_ShowRowLabels.Size = new System.Drawing.Size(136, 24);
			this.KB_ShowRowLabels.TabIndex = 2;
			this.KB_ShowRowLabels.Text = "Show row labels";
			this.KB_ShowRowLabels.CheckedChanged += new System.EventHandler(this.KB_ShowRowLabels_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(6, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Grouping";
			// 
			// KB_ShowAllColumns
			// 
			this.KB_ShowAllColumns.Location = new System.Drawing.Point(6, 241);
			this.KB_ShowAllColumns.Name = "KB_ShowAllColumns";
			this.KB_ShowAllColumns.Size = new System.Drawing.Size(136, 24);
			this.KB_ShowAllColumns.TabIndex = 7;
			this.KB_ShowAllColumns.Text = "Show all columns";
			this.KB_ShowAllColumns.CheckedChanged += new System.EventHandler(this.KB_ShowAllColumns_CheckedChanged);
			// 
			// CB_Gallery
			// 
			this.CB_Gallery.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Gallery.Items.AddRange(new object[] {
															"Red/Blue",
															"Red/Green"});
			this.CB_Gallery.Location = new System.Drawing.Point(64, 127);
			this.CB_Gallery.Name = "CB_Gallery";
			this.CB_Gallery.Size = new System.Drawing.Size(80, 21);
			this.CB_Gallery.TabIndex = 1;
			this.CB_Gallery.SelectedIndexChanged += new System.EventHandler(this.CB_Gallery_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(6, 130);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(55, 16);
			this.label2.TabIndex = 0;
			this.label2.Text = "Gallery";
			// 
			// KB_ShowGridLine
			// 
			this.KB_ShowGridLine.Checked = true;
			this.KB_ShowGridLine.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_ShowGridLine.Location = new System.Drawing.Point(6, 389);
			this.KB_ShowGridLine.Name = "KB_ShowGridLine";
			this.KB_ShowGridLine.Size = new System.Drawing.Size(136, 24);
			this.KB_ShowGridLine.TabIndex = 2;
			this.KB_ShowGridLine.Text = "Show grid line";
			this.KB_ShowGridLine.CheckedChanged += new System.EventHandler(this.KB_ShowGridLine_CheckedChanged);
			// 
			// TP_Task
			// 
			this.TP_Task.Controls.Add(this.LL_SaveAsWMF);
			this.TP_Task.Controls.Add(this.LL_CopyAsImage);
			this.TP_Task.Controls.Add(this.LL_ExportPlotData);
			this.TP_Task.Controls.Add(this.LL_MakeList);
			this.TP_Task.Controls.Add(this.LL_FitToWindow);
			this.TP_Task.Controls.Add(this.LL_OpenInEditor);
			this.TP_Task.Controls.Add(this.LL_SaveAsPNG);
			this.TP_Task.Controls.Add(this.LL_OpenInPowerPoint);
			this.TP_Task.Controls.Add(this.LL_CopyLegend);
			this.TP_Task.Location = new System.Drawing.Point(4, 22);
			this.TP_Task.Name = "TP_Task";
			this.TP_Task.Size = new System.Drawing.Size(148, 550);
			this.TP_Task.TabIndex = 0;
			this.TP_Task.Text = "Task";
			// 
			// LL_SaveAsWMF
			// 
			this.LL_SaveAsWMF.Location = new System.Drawing.Point(8, 150);
			this.LL_SaveAsWMF.Name = "LL_SaveAsWMF";
			this.LL_SaveAsWMF.Size = new System.Drawing.Size(120, 23);
			this.LL_SaveAsWMF.TabIndex = 6;
			this.LL_SaveAsWMF.TabStop = true;
			this.LL_SaveAsWMF.Text = "Save As WMF";
			this.LL_SaveAsWMF.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_SaveAsWMF_LinkClicked);
			// 
			// LL_CopyAsImage
			// 
			this.LL_CopyAsImage.Location = new System.Drawing.Point(8, 78);
			this.LL_CopyAsImage.Name = "LL_CopyAsImage";
			this.LL_CopyAsImage.Size = new System.Drawing.Size(136, 23);
			this.LL_CopyAsImage.TabIndex = 7;
			this.LL_CopyAsImage.TabStop = true;
			this.LL_CopyAsImage.Text = "Copy As Image";
			this.LL_CopyAsImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_CopyAsImage_LinkClicked);
			// 
			// LL_ExportPlotData
			// 
			this.LL_ExportPlotData.Location = new System.Drawing.Point(8, 174);
			this.LL_ExportPlotData.Name = "LL_ExportPlotData";
			this.LL_ExportPlotData.Size = new System.Drawing.Size(128, 23);
			this.LL_ExportPlotData.TabIndex = 6;
			this.LL_ExportPlotData.TabStop = true;
			this.LL_ExportPlotData.Text = "Export Data";
			this.LL_ExportPlotData.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_ExportPlotData_LinkClicked);
			// 
			// LL_MakeList
			// 
			this.LL_MakeList.Enabled = false;
			this.LL_MakeList.Location = new System.Drawing.Point(8, 198);
			this.LL_MakeList.Name = "LL_MakeList";
			this.LL_MakeList.Size = new System.Drawing.Size(130, 23);
			this.LL_MakeList.TabIndex = 6;
			this.LL_MakeList.TabStop = true;
			this.LL_MakeList.Text = "Make List From Rows";
			this.LL_MakeList.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_MakeList_LinkClicked);
			// 
			// LL_FitToWindow
			// 
			this.LL_FitToWindow.Location = new System.Drawing.Point(8, 6);
			this.LL_FitToWindow.Name = "LL_FitToWindow";
			this.LL_FitToWindow.Size = new System.Drawing.Size(135, 23);
			this.LL_FitToWindow.TabIndex = 8;
			this.LL_FitToWindow.TabStop = true;
			this.LL_FitToWindow.Text = "Fit To Window";
			this.LL_FitToWindow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_FitToWindow_LinkClicked);
			// 
			// LL_OpenInEditor
			// 
			this.LL_OpenInEditor.Location = new System.Drawing.Point(8, 30);
			this.LL_OpenInEditor.Name = "LL_OpenInEditor";
			this.LL_OpenInEditor.Size = new System.Drawing.Size(135, 23);
			this.LL_OpenInEditor.TabIndex = 7;
			this.LL_OpenInEditor.TabStop = true;
			this.LL_OpenInEditor.Text = "Open In Editor";
			this.LL_OpenInEditor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_OpenInEditor_LinkClicked);
			// 
			// LL_SaveAsPNG
			// 
			this.LL_SaveAsPNG.Location = new System.Drawing.Point(8, 126);
			this.LL_SaveAsPNG.Name = "LL_SaveAsPNG";
			this.LL_SaveAsPNG.Size = new System.Drawing.Size(127, 23);
			this.LL_SaveAsPNG.TabIndex = 6;
			this.LL_SaveAsPNG.TabStop = true;
			this.LL_SaveAsPNG.Text = "Save As PNG";
			this.LL_SaveAsPNG.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_SaveAsPNG_LinkClicked);
			// 
			// LL_OpenInPowerPoint
			// 
			this.LL_OpenInPowerPoint.Location = new System.Drawing.Point(8, 54);
			this.LL_OpenInPowerPoint.Name = "LL_OpenInPowerPoint";
			this.LL_OpenInPowerPoint.Size = new System.Drawing.Size(135, 23);
			this.LL_OpenInPowerPoint.TabIndex = 7;
			this.LL_OpenInPowerPoint.TabStop = true;
			this.LL_OpenInPowerPoint.Text = "Open In PowerPoint";
			this.LL_OpenInPowerPoint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_OpenInPowerPoint_LinkClicked);
			// 
			// brightnessTrackBar
			// 
			this.brightnessTrackBar.AutoSize = false;
			this.brightnessTrackBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.brightnessTrackBar.LargeChange = 2;
			this.brightnessTrackBar.Location = new System.Drawing.Point(0, 552);
			this.brightnessTrackBar.Minimum = 1;
			this.brightnessTrackBar.Name = "brightnessTrackBar";
			this.brightnessTrackBar.Size = new System.Drawing.Size(388, 24);
			this.brightnessTrackBar.TabIndex = 7;
			this.brightnessTrackBar.Value = 5;
			this.brightnessTrackBar.Scroll += new System.EventHandler(this.brightnessTrackBar_Scroll);
			// 
			// heatmapPlotter
			// 
			this.heatmapPlotter.AutoGaps = true;
			this.heatmapPlotter.BaseLine = 6;
			this.heatmapPlotter.CellBackColor = System.Drawing.Color.White;
			this.heatmapPlotter.CellFont = new System.Drawing.Font("Tahoma", 8F);
			this.heatmapPlotter.CellForeColor = System.Drawing.Color.Black;
			this.heatmapPlotter.CellSize = new System.Drawing.Size(15, 15);
			this.heatmapPlotter.ColumnLabelIndex = -1;
			this.heatmapPlotter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.heatmapPlotter.Gallery = ZALTERO.GUI.ArrayViewerHelper.HeatmapGallery.RedBlue;
			this.heatmapPlotter.GridLineColor = System.Drawing.Color.Silver;
			this.heatmapPlotter.HighQuality = false;
			this.heatmapPlotter.LeftGap = 80;
			this.heatmapPlotter.Location = new System.Drawing.Point(0, 0);
			this.heatmapPlotter.MultipleSelection = true;
			this.heatmapPlotter.Name = "heatmapPlotter";
			this.heatmapPlotter.OrderColumns = false;
			this.heatmapPlotter.OrderRows = false;
			this.heatmapPlotter.Precision = 2;
			this.heatmapPlotter.RowLabelIndex = -1;
			this.heatmapPlotter.SelectionColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(255)));
			this.heatmapPlotter.SelectionMode = ZALTERO.GUI.TableSelectionMode.SelectRow;
			this.heatmapPlotter.Shape = ZALTERO.GUI.ArrayViewerHelper.ShapeType.Rectangle;
			this.heatmapPlotter.ShowColumnLabels = true;
			this.heatmapPlotter.ShowGridBorder = false;
			this.heatmapPlotter.ShowGridLine = true;
			this.heatmapPlotter.ShowLegend = true;
			this.heatmapPlotter.ShowRowLabels = true;
			this.heatmapPlotter.ShowToolTip = false;
			this.heatmapPlotter.ShowValue = false;
			this.heatmapPlotter.Size = new System.Drawing.Size(388, 552);
			this.heatmapPlotter.TabIndex = 0;
			this.heatmapPlotter.TopGap = 80;
			this.heatmapPlotter.VerticalTextRotation = 90;
			this.heatmapPlotter.TableSelectionChanged += new ZALTERO.GUI.TableSelectionChangedEventHandler(this.heatmapPlotter_TableSelectionChanged);
			// 
			// plotPanel
			// 
			this.plotPanel.Controls.Add(this.heatmapPlotter);
			this.plotPanel.Controls.Add(this.brightnessTrackBar);
			this.plotPanel.Controls.Add(this.tabControl);
			this.plotPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.plotPanel.Location = new System.Drawing.Point(0, 0);
			this.plotPanel.Name = "plotPanel";
			this.plotPanel.Size = new System.Drawing.Size(544, 576);
			this.plotPanel.TabIndex = 6;
			// 
			// LL_CopyLegend
			// 
			this.LL_CopyLegend.Location = new System.Drawing.Point(8, 102);
			this.LL_CopyLegend.Name = "LL_CopyLegend";
			this.LL_CopyLegend.Size = new System.Drawing.Size(136, 23);
			this.LL_CopyLegend.TabIndex = 7;
			this.LL_CopyLegend.TabStop = true;
			this.LL_CopyLegend.Text = "Copy Legend";
			this.LL_CopyLegend.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_CopyLegend_LinkClicked);
			// 
			// ArrayVariableHeatmapControl
			// 
			this.Controls.Add(this.plotPanel);
			this.Name = "ArrayVariableHeatmapControl";
			this.Size = new System.Drawing.Size(544, 576);
			this.tabControl.ResumeLayout(false);
			this.TP_Layout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NUD_TextRotation)).EndInit();
			this.TP_Task.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.brightnessTrackBar)).EndInit();
			this.plotPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Builds the matrix to plot from the viewer's listed rows, passing the z-score choice,
		/// whether to filter columns, and the grouping column.
		/// </summary>
		MatrixData GetPlotData()
		{
			// No data until SetViewer has run.
			if (data == null) return null;

			// Item 0 of CB_Grouping is "(none)", so the grouping column is SelectedIndex - 1; with
			// "(none)" this passes -1 and no column filtering.
			return viewer.GetListedData(KB_UseZScores.Checked, CB_Grouping.SelectedIndex > 0 && !KB_ShowAllColumns.Checked, CB_Grouping.SelectedIndex - 1);
		}

		private void brightnessTrackBar_Scroll(object sender, System.EventArgs e)
		{
			// The track bar runs 1 to 10 and BaseLine is 11 minus its value, so higher brightness
			// gives a lower BaseLine: 1 gives 10, 10 gives 1, and the default 5 gives 6, matching
			// the plotter's designer value.
			heatmapPlotter.BaseLine = 10 - brightnessTrackBar.Value + 1;
		}

		/// <summary>
		/// Applies the text of the chosen preset or stored size to the plotter, reading width then
		/// height, for example "8,8" gives 8 by 8.
		/// </summary>
		private void CB_CellSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string text = CB_CellSize.Text;
			// Space and comma are both separators, so "15, 15" and "15,15" give the same two
			// parts.
			string[] words = Functions.Split(text, " ,");

			// Each dimension is clamped to 1..200, so "300,0" becomes 200 by 1.
			int cellWidth = Math.Max(Math.Min(Int32.Parse(words[0]), 200), 1);
			int cellHeight = Math.Max(Math.Min(Int32.Parse(words[1]), 200), 1);

			Size cellSize = new Size(cellWidth, cellHeight);
			heatmapPlotter.CellSize = cellSize;
		}

		/// <summary>
		/// Handles a typed cell size by parsing and clamping it, storing it in a normal "w,h" form,
		/// and then selecting it so the selection handler applies it. For example "300, 7" becomes
		/// "200,7" and is added as a new item.
		/// </summary>
		private void ValidateCellSize()
		{
			try
			{
				string text = CB_CellSize.Text;
				string[] words = Functions.Split(text, " ,");

				int cellWidth = Math.Max(Math.Min(Int32.Parse(words[0]), 200), 1);
				int cellHeight = Math.Max(Math.Min(Int32.Parse(words[1]), 200), 1);

				// Rewritten without spaces so "20, 20" and "20,20" match the same item instead of
				// adding a duplicate.
				text = cellWidth + "," + cellHeight;

				if (!CB_CellSize.Items.Contains(text))
				{
					CB_CellSize.Items.Add(text);
					// Choosing the new item changes the selected index, which runs
					// CB_CellSize_SelectedIndexChanged and resizes the cells.
					CB_CellSize.SelectedIndex = CB_CellSize.Items.Count - 1;
				}
				else
					CB_CellSize.SelectedItem = text;
			}
			catch (Exception)
			{
				// Text that does not parse as two integers falls back to the default size.
				CB_CellSize.Text = "15,15";
			}
		}

		private void CB_CellSize_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Typed cell sizes are applied only when Enter is pressed.
			if (e.KeyData == Keys.Enter) ValidateCellSize();
		}

		private void CB_Shape_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			var selectedIndex = CB_Shape.SelectedIndex;
			switch (selectedIndex)
			{
				// Any index other than 0, including -1, draws ellipses.
				case 0:
					heatmapPlotter.Shape = ShapeType.Rectangle;
					break;

				default:
					heatmapPlotter.Shape = ShapeType.Ellipse;
					break;
			}
		}

		/// <summary>
		/// The decimal is cast to int, which truncates; with the control's default of zero decimal
		/// places the values are whole degrees from 0 to 90.
		/// </summary>
		private void NUD_TextRotation_ValueChanged(object sender, System.EventArgs e)
		{
			// The cast result becomes the plotter's vertical text rotation in degrees.
			heatmapPlotter.VerticalTextRotation = (int)NUD_TextRotation.Value;
		}

		private void CB_RowLabel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Item 0 of CB_RowLabel is "(name)", which maps to RowLabelIndex -1; item k maps to
			// row info column k - 1.
			heatmapPlotter.RowLabelIndex = CB_RowLabel.SelectedIndex - 1;
		}

		/// <summary>
		/// This handler and the other simple option handlers below set one plotter property each
		/// and make no redraw call here.
		/// </summary>
		private void KB_AntiAlias_CheckedChanged(object sender, System.EventArgs e)
		{
			heatmapPlotter.HighQuality = KB_AntiAlias.Checked;
		}

		private void KB_ShowRowLabels_CheckedChanged(object sender, System.EventArgs e)
		{
			heatmapPlotter.ShowRowLabels = KB_ShowRowLabels.Checked;
		}

		private void KB_ShowColumnLabels_CheckedChanged(object sender, System.EventArgs e)
		{
			heatmapPlotter.ShowColumnLabels = KB_ShowColumnLabels.Checked;
		}

		private void KB_OrderRows_CheckedChanged(object sender, System.EventArgs e)
		{
			heatmapPlotter.OrderRows = KB_OrderRows.Checked;
			// If the plotter could not order the rows, the box is unchecked again, which re-enters
			// this handler and turns ordering off. The list link is enabled only while ordering is
			// on and succeeded.
			if (heatmapPlotter.ErrorOccured && KB_OrderRows.Checked) KB_OrderRows.Checked = false;
			LL_MakeList.Enabled = KB_OrderRows.Checked && !heatmapPlotter.ErrorOccured;

			// Ordering moves rows to new display positions, so the selection is mapped again onto
			// the new positions.
			RefreshSelection();
		}

		private void KB_OrderColumns_CheckedChanged(object sender, System.EventArgs e)
		{
			heatmapPlotter.OrderColumns = KB_OrderColumns.Checked;
			// Same rollback as for rows: a failed order unchecks the box and re-enters this
			// handler, but column ordering has no effect on the list link.
			if (heatmapPlotter.ErrorOccured && KB_OrderColumns.Checked) KB_OrderColumns.Checked = false;

			RefreshSelection();
		}

		private void LL_FitToWindow_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Space left after the label gap, or an 8 pixel margin when labels are hidden, split
			// over the cells; e.g. width 388, LeftGap 80, 10 columns gives 30. Each size is at
			// least 1.
			int cw = (heatmapPlotter.Width - (heatmapPlotter.ShowRowLabels ? heatmapPlotter.LeftGap : 8))/heatmapPlotter.Cols;
			cw = Math.Max(1, cw);
			int ch = (heatmapPlotter.Height - (heatmapPlotter.ShowColumnLabels ? heatmapPlotter.TopGap : 8))/heatmapPlotter.Rows;
			ch = Math.Max(1, ch);

			// Applies the fitted size directly, without going through the clamp to 200 that the
			// combo handlers use.
			heatmapPlotter.CellSize = new Size(cw, ch);
			// Keeps the combo text in step so the fitted size is what FetchCurrentSettings saves.
			CB_CellSize.Text = cw + "," + ch;
		}

		private void LL_OpenInEditor_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			heatmapPlotter.OpenInEditor();
		}

		private void LL_CopyAsImage_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			heatmapPlotter.CopyAsImage();
		}

		/// <summary>
		/// Nothing is written if the dialog is cancelled; the dialog is disposed either way.
		/// </summary>
		private void LL_SaveAsPNG_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "Portable network graphics(*.png)|*.png";
			if (dlg.ShowDialog() == DialogResult.OK)
				heatmapPlotter.SaveAsPNG(dlg.FileName);

			dlg.Dispose();
		}

		/// <summary>
		/// Same flow as PNG export, with a metafile filter.
		/// </summary>
		private void LL_SaveAsWMF_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "Windows meta files(*.wmf)|*.wmf";
			if (dlg.ShowDialog() == DialogResult.OK)
				heatmapPlotter.SaveAsWMF(dlg.FileName);

			dlg.Dispose();
		}

		/// <summary>
		/// Rebuilds the plotted matrix from the viewer with the current z-score and grouping
		/// options, then opens it as a table in an editor.
		/// </summary>
		private void LL_ExportPlotData_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			var data = this.GetPlotData();
			data.ToTableData().OpenInEditor();
		}

		/// <summary>
		/// Selects in the plot the rows the viewer has selected, converting each list index to its
		/// display position first.
		/// </summary>
		private void RefreshSelection(bool scroll)
		{
			int[] ints = viewer.GetSelectedIndices();
			// Rows may be reordered in the plot, so list indices are turned into display positions
			// before selecting.
			for (int i=0; i < ints.Length; i++) ints[i] = heatmapPlotter.GetRowPosition(ints[i]);

			// select rows
			heatmapPlotter.SelectRows(false, ints);
			// Scrolls so the last selected row is in view.
			if (ints.Length > 0) heatmapPlotter.ScrollToRow(false, ints[ints.Length - 1]);
		}

		private void KB_ShowToolTip_CheckedChanged(object sender, System.EventArgs e)
		{
			heatmapPlotter.ShowToolTip = KB_ShowToolTip.Checked;
		}

		/// <summary>
		/// Builds a new list from the plotted rows in their ordered display sequence; the link is
		/// enabled only after a successful row ordering.
		/// </summary>
		private void LL_MakeList_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Row names taken in display order, so the new list keeps the ordering shown.
			string[] names = (string[])heatmapPlotter.RowNames[new Collections.Subset(heatmapPlotter.RowOrders)];

			MakeListDialog dlg = new MakeListDialog();
			string listName = viewer.ListName;
			// The suggested name is the current list name with ".Ordered" appended.
			dlg.SetData(listName + ".Ordered");
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// Row ordering is turned off before the viewer switches to the new list.
				if (dlg.SelectListInViewer) KB_OrderRows.Checked = false;
				// The viewer creates the list from the ordered names, using the name and options
				// chosen in the dialog.
				viewer.MakeList(names, dlg.ListName, dlg.SaveForProject, dlg.SelectListInViewer);
			}
			dlg.Dispose();
		}

		/// <summary>
		/// Z-scores change the plotted values, so the whole matrix is rebuilt; this handler does
		/// not check Visible, so it also redraws during UpdateSettings when the stored value
		/// differs.
		/// </summary>
		private void KB_UseZScores_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowPlot();
		}

		private void CB_Grouping_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!this.Visible) return;
			// "Show all columns" only has an effect when a grouping column is chosen.
			KB_ShowAllColumns.Enabled = CB_Grouping.SelectedIndex > 0;

			ShowPlot();
		}

		/// <summary>
		/// Changes which columns GetPlotData keeps when a grouping is chosen, so the matrix is
		/// rebuilt.
		/// </summary>
		private void KB_ShowAllColumns_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowPlot();
		}

		private void heatmapPlotter_TableSelectionChanged(object sender, TableSelectionChangedEventArgs e)
		{
			int[] indices = e.SelectedRows;
			// The plotter reports display positions; these are mapped back to list indices before
			// the viewer sees them, the reverse of RefreshSelection.
			for (int i=0; i<indices.Length; i++) indices[i] = heatmapPlotter.GetRowIndex(indices[i]);
				// false is passed as the first argument, as in the calls that push selection from
				// the viewer into the plot.
				viewer.SelectMultiple(false, indices);
		}

		private void CB_Gallery_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Other indices leave the current gallery in place.
			switch (CB_Gallery.SelectedIndex)
			{
				case 0:		// red/blue
					heatmapPlotter.Gallery = HeatmapGallery.RedBlue;
					heatmapPlotter.Invalidate(true);
					break;
				case 1:		// red/green
					heatmapPlotter.Gallery = HeatmapGallery.RedGreen;
					heatmapPlotter.Invalidate(true);
					break;
			}
		}

		/// <summary>
		/// Export is handled entirely by the plotter.
		/// </summary>
		private void LL_OpenInPowerPoint_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			heatmapPlotter.OpenInPowerPoint();
		}

		private void KB_ShowGridLine_CheckedChanged(object sender, System.EventArgs e)
		{
			heatmapPlotter.ShowGridLine = KB_ShowGridLine.Checked;
		}

		/// <summary>
		/// Rebuilds the plot from the viewer's current list and is public so callers can refresh
		/// after the list changes; viewer must already be set.
		/// </summary>
		public void ShowPlot()
		{
			// With no listed rows the plot is cleared and all options are disabled.
			if (viewer.ListIndices.Length == 0)
			{
				heatmapPlotter.SetData(null);
				tabControl.Enabled = false;
				return;
			}
			tabControl.Enabled = true;

			// Ordering is offered only for more than two rows.
			bool enableOrdering = viewer.ListIndices.Length > 2;
			// These boxes are disabled for two or fewer rows, but any ordering already checked
			// stays checked.
			KB_OrderRows.Enabled = enableOrdering;
			KB_OrderColumns.Enabled = enableOrdering;

			var plotData = GetPlotData();
			// Null here means no matrix came back, either because SetViewer captured none or
			// because GetListedData returned none; the previous plot is then left as it was.
			if (plotData == null)
				return;

			// Old data is cleared before the new matrix is set, and the grid line option is
			// applied again afterwards.
			heatmapPlotter.ClearData();
			heatmapPlotter.SetData(plotData);
			heatmapPlotter.ShowGridLine = KB_ShowGridLine.Checked;

			// refresh mouse selection
			RefreshSelection();
		}

		/// <summary>
		/// Puts the legend the plotter builds onto the clipboard.
		/// </summary>
		private void LL_CopyLegend_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			UIFunctions.SetClipboard(heatmapPlotter.GetLegend());
		}
	}
}

/*
 * Shows a binary matrix and count summaries of it, each limited to the rows of one saved list
 * chosen in the List combo. SetData fills the combos from the project and the matrix. Selecting a
 * list rebuilds rowIndices, cuts the matrix down to those rows, and redraws both the binary plot
 * and the numeric summary. rowIndices is state shared by the plot methods, and each returns early
 * while it is null, so nothing is drawn until a list has been selected. The summary and group
 * combos only recompute the numeric summary. Selections in the search list become row selections
 * in the binary plot, and context-menu handlers set the plotters' styles, exports and toggles.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALTERO;
using ZALTERO.Projects;
using ZALTERO.Statistics;
using ZALTERO.Collections;
using CenterSpace.NMath.Core;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Shows a binary matrix on a Data tab and count summaries of it on a Summary tab, both
	/// restricted to the rows picked in the List combo.
	/// </summary>
	public class BinaryMatrixViewer : System.Windows.Forms.UserControl
	{
		#region private definition

		/// <summary>
		/// Full matrix passed to SetData; every plot is drawn from row subsets of it, never from it
		/// directly.
		/// </summary>
		private BinaryMatrixData data;
		/// <summary>
		/// Row positions in data for the current list, in the list's order; null from the start of
		/// SetData until the List combo's handler runs.
		/// </summary>
		private int[] rowIndices;
		/// <summary>
		/// Source of the List items and of the list data looked up by name in GetData.
		/// </summary>
		private Project project;

		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage TP_Data;
		private System.Windows.Forms.TabPage TP_Summary;

		private BinaryPlotter binaryPlotter;
	
		private System.Windows.Forms.GroupBox GB_Row;
		private ZALTERO.GUI.SearchListControl searchListControl;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ComboBox CB_List;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ContextMenu CM_BinaryPlotter;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.ComboBox CB_RowLabel;
		private System.Windows.Forms.Label label2;
			private System.Windows.Forms.GroupBox GB_Layout;
		private ZALTERO.GUI.NumericPlotter numericPlotter;
		private System.Windows.Forms.ContextMenu CM_NumericPlotter;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;

		private System.Windows.Forms.MenuItem MI_NumericStyle;
		private System.Windows.Forms.MenuItem MI_BinaryStyle;
		private System.Windows.Forms.MenuItem MI_BinaryDefaultStyle;
		private System.Windows.Forms.MenuItem MI_BinarySignStyle;
		private System.Windows.Forms.MenuItem MI_BinaryNumberStyle;
		private System.Windows.Forms.MenuItem MI_BinaryColorStyle;
		private System.Windows.Forms.MenuItem MI_OpenBinaryPlotterInEditor;
		private System.Windows.Forms.MenuItem MI_OpenBinaryPlotterInExcel;

		private System.Windows.Forms.MenuItem MI_NumericDefaultStyle;
		private System.Windows.Forms.MenuItem MI_NumericBrightnessStyle;
		private System.Windows.Forms.MenuItem MI_NumericSizeStyle;
		private System.Windows.Forms.MenuItem MI_OpenNumericPlotterInEditor;
		private System.Windows.Forms.MenuItem MI_OpenNumericPlotterInExcel;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox CB_NumericSummary;
		private System.Windows.Forms.ComboBox CB_GroupA;
		private System.Windows.Forms.ComboBox CB_GroupB;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox CB_Action;
		private System.Windows.Forms.Panel leftPanel;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem MI_ShowBinaryToolTip;
		private System.Windows.Forms.MenuItem MI_ShowNumericToolTip;
		private System.Windows.Forms.MenuItem MI_NumericSizeBrightnessStyle;
		private System.Windows.Forms.MenuItem MI_NumericAntiAlias;
		#endregion
		/// <summary>
		/// Requires a non-null project and matrix, since both are dereferenced. data is assigned
		/// before any combo is touched, because the combo handlers return early while data is null.
		/// </summary>
		public void SetData(Project project, BinaryMatrixData bmd)
		{
			this.project = project;
			this.data = bmd;
			// Cleared so row positions from a previous matrix are never used to index the new one.
			this.rowIndices = null;

			// Names follow "(all)" in CB_List, so combo index k above 0 names the k-th project
			// item of type "List".
			PItem[] items=this.project.Items.GetByType("List");
			string[] names=Functions.ToStringArray(items);
			
			CB_List.BeginUpdate();
			CB_List.Items.Clear();
			CB_List.Items.Add((object)"(all)");
			CB_List.Items.AddRange(Functions.ToStringArray(names));
			CB_List.EndUpdate();

			UIFunctions.SetItems(CB_RowLabel, (string[])bmd.RowInfo.GetColumnNames());
			// Inserted at 0 so combo index minus one gives the row-info column, with "(name)"
			// mapping to -1.
			CB_RowLabel.Items.Insert(0, "(name)");
			CB_RowLabel.SelectedIndex=0;

			// "(none)" is placed at index 0, so a group combo index minus one is the column-info
			// factor index passed to GetFactor in GetNumericData.
			names=(string[])bmd.ColumnInfo.GetColumnNames();
			names=Functions.Merge(new string[1]{"(none)"}, names);
			UIFunctions.SetItems(CB_GroupA, names);
			UIFunctions.SetItems(CB_GroupB, names);
			// These selections can fire the group handlers, which reach ShowNumericPlot and return
			// there because rowIndices is still null.
			CB_GroupA.SelectedIndex=0;
			CB_GroupB.SelectedIndex=0;

			// The handlers fired here see data already set but return early while rowIndices is
			// still unset until the List combo is selected below.
			CB_Action.SelectedIndex=0;
			CB_NumericSummary.SelectedIndex = 0;
			
			// Items were just cleared, so this always raises SelectedIndexChanged, which builds
			// rowIndices and draws both plots.
			this.CB_List.SelectedIndex = 0;
			searchListControl.SetData(data.RowInfo);
			// Guards Select(0) against a matrix with no rows.
			if(data.Rows>0)
				this.searchListControl.Select(0);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed, and only when disposing is true.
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
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.TP_Data = new System.Windows.Forms.TabPage();
			this.binaryPlotter = new ZALTERO.GUI.BinaryPlotter();
			this.CM_BinaryPlotter = new System.Windows.Forms.ContextMenu();
			this.MI_BinaryStyle = new System.Windows.Forms.MenuItem();
			this.MI_BinaryDefaultStyle = new System.Windows.Forms.MenuItem();
			this.MI_BinarySignStyle = new System.Windows.Forms.MenuItem();
			this.MI_BinaryNumberStyle = new System.Windows.Forms.MenuItem();
			this.MI_BinaryColorStyle = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.MI_OpenBinaryPlotterInEditor = new System.Windows.Forms.MenuItem();
			this.MI_OpenBinaryPlotterInExcel = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.MI_ShowBinaryToolTip = new System.Windows.Forms.MenuItem();
			this.TP_Summary = new System.Windows.Forms.TabPage();
			this.numericPlotter = new ZALTERO.GUI.NumericPlotter();
			this.CM_NumericPlotter = new System.Windows.Forms.ContextMenu();
			this.MI_NumericStyle = new System.Windows.Forms.MenuItem();
			this.MI_NumericDefaultStyle = new System.Windows.Forms.MenuItem();
			this.MI_NumericBrightnessStyle = new System.Windows.Forms.MenuItem();
			this.MI_NumericSizeStyle = new System.Windows.Forms.MenuItem();
			this.MI_NumericSizeBrightnessStyle = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.MI_OpenNumericPlotterInEditor = new System.Windows.Forms.MenuItem();
			this.MI_OpenNumericPlotterInExcel = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.MI_NumericAntiAlias = new System.Windows.Forms.MenuItem();
			this.MI_ShowNumericToolTip = new System.Windows.Forms.MenuItem();
			this.GB_Row = new System.Windows.Forms.GroupBox();
			this.searchListControl = new ZALTERO.GUI.SearchListControl();
			this.panel1 = new System.Windows.Forms.Panel();
			this.CB_List = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.CB_RowLabel = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.GB_Layout = new System.Windows.Forms.GroupBox();
			this.CB_GroupA = new System.Windows.Forms.ComboBox();
			this.CB_NumericSummary = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.CB_GroupB = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.CB_Action = new System.Windows.Forms.ComboBox();
			this.leftPanel = new System.Windows.Forms.Panel();
			this.tabControl.SuspendLayout();
			this.TP_Data.SuspendLayout();
			this.TP_Summary.SuspendLayout();
			this.GB_Row.SuspendLayout();
			this.panel1.SuspendLayout();
			this.GB_Layout.SuspendLayout();
			this.leftPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl.Controls.Add(this.TP_Data);
			this.tabControl.Controls.Add(this.TP_Summary);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(200, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(408, 472);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// TP_Data
			// 
			this.TP_Data.Controls.Add(this.binaryPlotter);
			this.TP_Data.Location = new System.Drawing.Point(4, 25);
			this.TP_Data.Name = "TP_Data";
			this.TP_Data.Size = new System.Drawing.Size(400, 443);
			this.TP_Data.TabIndex = 0;
			this.TP_Data.Text = "Data";
			// 
			// binaryPlotter
			// 
			this.binaryPlotter.AutoGaps = true;
			this.binaryPlotter.CellBackColor = System.Drawing.Color.White;
			this.binaryPlotter.CellFont = new System.Drawing.Font("Tahoma", 8F);
			this.binaryPlotter.CellForeColor = System.Drawing.Color.Black;
			this.binaryPlotter.CellSize = new System.Drawing.Size(15, 15);
			this.binaryPlotter.ColumnLabelIndex = -1;
			this.binaryPlotter.ContextMenu = this.CM_BinaryPlotter;
			this.binaryPlotter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.binaryPlotter.DrawStyle = ZALTERO.GUI.BinaryPlotter.Style.Default;
			this.binaryPlotter.GridLineColor = System.Drawing.Color.Silver;
			this.binaryPlotter.HighQuality = false;
			this.binaryPlotter.LeftGap = 80;
			this.binaryPlotter.Location = new System.Drawing.Point(0, 0);
			this.binaryPlotter.MultipleSelection = true;
			this.binaryPlotter.Name = "binaryPlotter";
			this.binaryPlotter.Precision = 2;
			this.binaryPlotter.RowLabelIndex = -1;
			this.binaryPlotter.SelectionColor = System.Drawing.Color.FromArgb(((System.Byte)(30)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(255)));
			this.binaryPlotter.SelectionMode = ZALTERO.GUI.TableSelectionMode.SelectRow;
			this.binaryPlotter.ShowColumnLabels = true;
			this.binaryPlotter.ShowGridBorder = false;
			this.binaryPlotter.ShowGridLine = false;
			this.binaryPlotter.ShowRowLabels = true;
			this.binaryPlotter.ShowToolTip = false;
			this.binaryPlotter.ShowValue = false;
			this.binaryPlotter.Size = new System.Drawing.Size(400, 443);
			this.binaryPlotter.TabIndex = 0;
			this.binaryPlotter.TopGap = 80;
			this.binaryPlotter.VerticalTextRotation = 90;
			// 
			// CM_BinaryPlotter
			// 
			this.CM_BinaryPlotter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.MI_BinaryStyle,
																							  this.menuItem7,
																							  this.MI_OpenBinaryPlotterInEditor,
																							  this.MI_OpenBinaryPlotterInExcel,
																							  this.menuItem2,
																							  this.MI_ShowBinaryToolTip});
			// 
			// MI_BinaryStyle
			// 
			this.MI_BinaryStyle.Index = 0;
			this.MI_BinaryStyle.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.MI_BinaryDefaultStyle,
																							this.MI_BinarySignStyle,
																							this.MI_BinaryNumberStyle,
																							this.MI_BinaryColorStyle});
			this.MI_BinaryStyle.Text = "Style";
			// 
			// MI_BinaryDefaultStyle
			// 
			this.MI_BinaryDefaultStyle.Checked = true;
			this.MI_BinaryDefaultStyle.Index = 0;
			this.MI_BinaryDefaultStyle.RadioCheck = true;
			this.MI_BinaryDefaultStyle.Text = "Default";
			this.MI_BinaryDefaultStyle.Click += new System.EventHandler(this.MI_BinaryDefaultStyle_Click);
			// 
			// MI_BinarySignStyle
			// 
			this.MI_BinarySignStyle.Index = 1;
			this.MI_BinarySignStyle.RadioCheck = true;
			this.MI_BinarySignStyle.Text = "Sign";
			this.MI_BinarySignStyle.Click += new System.EventHandler(this.MI_BinarySignStyle_Click);
			// 
			// MI_BinaryNumberStyle
			// 
			this.MI_BinaryNumberStyle.Index = 2;
			this.MI_BinaryNumberStyle.RadioCheck = true;
			this.MI_BinaryNumberStyle.Text = "Number";
			this.MI_BinaryNumberStyle.Click += new System.EventHandler(this.MI_BinaryNumberStyle_Click);
			// 
			// MI_BinaryColorStyle
			// 
			this.MI_BinaryColorStyle.Index = 3;
			this.MI_BinaryColorStyle.RadioCheck = true;
			this.MI_BinaryColorStyle.Text = "Color";
			this.MI_BinaryColorStyle.Click += new System.EventHandler(this.MI_BinaryColorStyle_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 1;
			this.menuItem7.Text = "-";
			// 
			// MI_OpenBinaryPlotterInEditor
			// 
			this.MI_OpenBinaryPlotterInEditor.Index = 2;
			this.MI_OpenBinaryPlotterInEditor.Text = "Open In Editor";
			this.MI_OpenBinaryPlotterInEditor.Click += new System.EventHandler(this.MI_OpenBinaryPlotterInEditor_Click);
			// 
			// MI_OpenBinaryPlotterInExcel
			// 
			this.MI_OpenBinaryPlotterInExcel.Index = 3;
			this.MI_OpenBinaryPlotterInExcel.Text = "Open In Excel";
			this.MI_OpenBinaryPlotterInExcel.Click += new System.EventHandler(this.MI_OpenBinaryPlotterInExcel_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 4;
			this.menuItem2.Text = "-";
			// 
			// MI_ShowBinaryToolTip
			// 
			this.MI_ShowBinaryToolTip.Index = 5;
			this.MI_ShowBinaryToolTip.Text = "Show Tooltip";
			this.MI_ShowBinaryToolTip.Click += new System.EventHandler(this.MI_ShowBinaryToolTip_Click);
			// 
			// TP_Summary
			// 
			this.TP_Summary.Controls.Add(this.numericPlotter);
			this.TP_Summary.Location = new System.Drawing.Point(4, 25);
			this.TP_Summary.Name = "TP_Summary";
			this.TP_Summary.Size = new System.Drawing.Size(400, 443);
			this.TP_Summary.TabIndex = 1;
			this.TP_Summary.Text = "Summary";
			// 
			// numericPlotter
			// 
			this.numericPlotter.AutoGaps = true;
			this.numericPlotter.CellBackColor = System.Drawing.Color.White;
			this.numericPlotter.CellFont = new System.Drawing.Font("Tahoma", 8F);
			this.numericPlotter.CellForeColor = System.Drawing.Color.Black;
			this.numericPlotter.CellSize = new System.Drawing.Size(60, 20);
			this.numericPlotter.ColumnLabelIndex = -1;
			this.numericPlotter.ContextMenu = this.CM_NumericPlotter;
			this.numericPlotter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.numericPlotter.DrawStyle = ZALTERO.GUI.NumericPlotter.Style.Default;
			this.numericPlotter.GridLineColor = System.Drawing.Color.Silver;
			this.numericPlotter.HighQuality = false;
			this.numericPlotter.LeftGap = 80;
			this.numericPlotter.Location = new System.Drawing.Point(0, 0);
			this.numericPlotter.MultipleSelection = false;
			this.numericPlotter.Name = "numericPlotter";
			this.numericPlotter.Precision = 0;
			this.numericPlotter.RowLabelIndex = -1;
			this.numericPlotter.SelectionColor = System.Drawing.Color.FromArgb(((System.Byte)(30)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(255)));
			this.numericPlotter.SelectionMode = ZALTERO.GUI.TableSelectionMode.SelectCell;
			this.numericPlotter.ShowColumnLabels = true;
			this.numericPlotter.ShowGridBorder = false;
			this.numericPlotter.ShowGridLine = false;
			this.numericPlotter.ShowRowLabels = true;
			this.numericPlotter.ShowToolTip = false;
			this.numericPlotter.ShowValue = false;
			this.numericPlotter.Size = new System.Drawing.Size(400, 443);
			this.numericPlotter.TabIndex = 2;
			this.numericPlotter.TopGap = 80;
			this.numericPlotter.VerticalTextRotation = 90;
			// 
			// CM_NumericPlotter
			// 
			this.CM_NumericPlotter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.MI_NumericStyle,
																							   this.menuItem6,
																							   this.MI_OpenNumericPlotterInEditor,
																							   this.MI_OpenNumericPlotterInExcel,
																							   this.menuItem1,
																							   this.MI_NumericAntiAlias,
																							   this.MI_ShowNumericToolTip});
			// 
			// MI_NumericStyle
			// 
			this.MI_NumericStyle.Index = 0;
			this.MI_NumericStyle.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.MI_NumericDefaultStyle,
																							 this.MI_NumericBrightnessStyle,
																							 this.MI_NumericSizeStyle,
																							 this.MI_NumericSizeBrightnessStyle});
			this.MI_NumericStyle.Text = "Style";
			// 
			// MI_NumericDefaultStyle
			// 
			this.MI_NumericDefaultStyle.Checked = true;
			this.MI_NumericDefaultStyle.Index = 0;
			this.MI_NumericDefaultStyle.RadioCheck = true;
			this.MI_NumericDefaultStyle.Text = "Default";
			this.MI_NumericDefaultStyle.Click += new System.EventHandler(this.MI_NumericDefaultStyle_Click);
			// 
			// MI_NumericBrightnessStyle
			// 
			this.MI_NumericBrightnessStyle.Index = 1;
			this.MI_NumericBrightnessStyle.RadioCheck = true;
			this.MI_NumericBrightnessStyle.Text = "Brightness";
			this.MI_NumericBrightnessStyle.Click += new System.EventHandler(this.MI_NumericBrightnessStyle_Click);
			// 
			// MI_NumericSizeStyle
			// 
			this.MI_NumericSizeStyle.Index = 2;
			this.MI_NumericSizeStyle.RadioCheck = true;
			this.MI_NumericSizeStyle.Text = "Size";
			this.MI_NumericSizeStyle.Click += new System.EventHandler(this.MI_NumericSizeStyle_Click);
			// 
			// MI_NumericSizeBrightnessStyle
			// 
			this.MI_NumericSizeBrightnessStyle.Index = 3;
			this.MI_NumericSizeBrightnessStyle.RadioCheck = true;
			this.MI_NumericSizeBrightnessStyle.Text = "Size+Brightness";
			this.MI_NumericSizeBrightnessStyle.Click += new System.EventHandler(this.MI_NumericSizeBrightnessStyle_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "-";
			// 
			// MI_OpenNumericPlotterInEditor
			// 
			this.MI_OpenNumericPlotterInEditor.Index = 2;
			this.MI_OpenNumericPlotterInEditor.Text = "Open In Editor";
			this.MI_OpenNumericPlotterInEditor.Click += new System.EventHandler(this.MI_OpenNumericPlotterInEditor_Click);
			// 
			// MI_OpenNumericPlotterInExcel
			// 
			this.MI_OpenNumericPlotterInExcel.Index = 3;
			this.MI_OpenNumericPlotterInExcel.Text = "Open In Excel";
			this.MI_OpenNumericPlotterInExcel.Click += new System.EventHandler(this.MI_OpenNumericPlotterInExcel_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 4;
			this.menuItem1.Text = "-";
			// 
			// MI_NumericAntiAlias
			// 
			this.MI_NumericAntiAlias.Index = 5;
			this.MI_NumericAntiAlias.Text = "AntiAlias";
			this.MI_NumericAntiAlias.Click += new System.EventHandler(this.MI_NumericAntiAlias_Click);
			// 
			// MI_ShowNumericToolTip
			// 
			this.MI_ShowNumericToolTip.Index = 6;
			this.MI_ShowNumericToolTip.Text = "Show Tooltip";
			this.MI_ShowNumericToolTip.Click += new System.EventHandler(this.MI_ShowNumericToolTip_Click);
			// 
			// GB_Row
			// 
			this.GB_Row.Controls.Add(this.searchListControl);
			this.GB_Row.Controls.Add(this.panel1);
			this.GB_Row.Dock = System.Windows.Forms.DockStyle.Fill;
			this.GB_Row.Location = new System.Drawing.Point(3, 152);
			this.GB_Row.Name = "GB_Row";
			this.GB_Row.Size = new System.Drawing.Size(197, 320);
			this.GB_Row.TabIndex = 2;
			this.GB_Row.TabStop = false;
			this.GB_Row.Text = "Row";
			// 
			// searchListControl
			// 
			this.searchListControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.searchListControl.Location = new System.Drawing.Point(3, 74);
			this.searchListControl.MultipleSelection = true;
			this.searchListControl.Name = "searchListControl";
			this.searchListControl.SelectionDisabled = false;
			this.searchListControl.Size = new System.Drawing.Size(191, 243);
			this.searchListControl.TabIndex = 0;
			this.searchListControl.ItemSelected += new ZALTERO.GUI.ItemSelectedEventHandler(this.searchListControl_ItemSelected);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.CB_List);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.CB_RowLabel);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(3, 16);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(191, 58);
			this.panel1.TabIndex = 1;
			// 
			// CB_List
			// 
			this.CB_List.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_List.DropDownWidth = 200;
			this.CB_List.Location = new System.Drawing.Point(64, 3);
			this.CB_List.Name = "CB_List";
			this.CB_List.Size = new System.Drawing.Size(122, 21);
			this.CB_List.TabIndex = 1;
			this.CB_List.SelectedIndexChanged += new System.EventHandler(this.CB_List_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(6, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "List";
			// 
			// CB_RowLabel
			// 
			this.CB_RowLabel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_RowLabel.DropDownWidth = 200;
			this.CB_RowLabel.Location = new System.Drawing.Point(64, 32);
			this.CB_RowLabel.Name = "CB_RowLabel";
			this.CB_RowLabel.Size = new System.Drawing.Size(122, 21);
			this.CB_RowLabel.TabIndex = 1;
			this.CB_RowLabel.SelectedIndexChanged += new System.EventHandler(this.CB_RowLabel_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(6, 35);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 23);
			this.label2.TabIndex = 0;
			this.label2.Text = "Label";
			// 
			// GB_Layout
			// 
			this.GB_Layout.Controls.Add(this.CB_GroupA);
			this.GB_Layout.Controls.Add(this.CB_NumericSummary);
			this.GB_Layout.Controls.Add(this.label3);
			this.GB_Layout.Controls.Add(this.label4);
			this.GB_Layout.Controls.Add(this.label5);
			this.GB_Layout.Controls.Add(this.CB_GroupB);
			this.GB_Layout.Controls.Add(this.label6);
			this.GB_Layout.Controls.Add(this.CB_Action);
			this.GB_Layout.Dock = System.Windows.Forms.DockStyle.Top;
			this.GB_Layout.Location = new System.Drawing.Point(3, 0);
			this.GB_Layout.Name = "GB_Layout";
			this.GB_Layout.Size = new System.Drawing.Size(197, 152);
			this.GB_Layout.TabIndex = 0;
			this.GB_Layout.TabStop = false;
			this.GB_Layout.Text = "Layout";
			this.GB_Layout.Visible = false;
			// 
			// CB_GroupA
			// 
			this.CB_GroupA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_GroupA.Location = new System.Drawing.Point(68, 56);
			this.CB_GroupA.Name = "CB_GroupA";
			this.CB_GroupA.Size = new System.Drawing.Size(120, 21);
			this.CB_GroupA.TabIndex = 2;
			this.CB_GroupA.SelectedIndexChanged += new System.EventHandler(this.CB_GroupA_SelectedIndexChanged);
			// 
			// CB_NumericSummary
			// 
			this.CB_NumericSummary.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_NumericSummary.Items.AddRange(new object[] {
																	"Count.Union",
																	"Count.Intersection",
																	"Union.Pairwise.Union",
																	"Union.Pairwise.Intersection",
																	"Intersection.Pairwise.Union",
																	"Intersection.Pairwise.Intersection"});
			this.CB_NumericSummary.Location = new System.Drawing.Point(68, 24);
			this.CB_NumericSummary.Name = "CB_NumericSummary";
			this.CB_NumericSummary.Size = new System.Drawing.Size(120, 21);
			this.CB_NumericSummary.TabIndex = 1;
			this.CB_NumericSummary.SelectedIndexChanged += new System.EventHandler(this.CB_NumericSummary_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 60);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 23);
			this.label3.TabIndex = 0;
			this.label3.Text = "Group A";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 93);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(48, 23);
			this.label4.TabIndex = 0;
			this.label4.Text = "Group B";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 27);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 23);
			this.label5.TabIndex = 0;
			this.label5.Text = "Summary";
			// 
			// CB_GroupB
			// 
			this.CB_GroupB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_GroupB.Enabled = false;
			this.CB_GroupB.Location = new System.Drawing.Point(68, 88);
			this.CB_GroupB.Name = "CB_GroupB";
			this.CB_GroupB.Size = new System.Drawing.Size(120, 21);
			this.CB_GroupB.TabIndex = 2;
			this.CB_GroupB.SelectedIndexChanged += new System.EventHandler(this.CB_GroupB_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 124);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(48, 23);
			this.label6.TabIndex = 0;
			this.label6.Text = "Action";
			// 
			// CB_Action
			// 
			this.CB_Action.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Action.Items.AddRange(new object[] {
														   "(No action)",
														   "Export List",
														   "Classify List",
														   "View List"});
			this.CB_Action.Location = new System.Drawing.Point(68, 120);
			this.CB_Action.Name = "CB_Action";
			this.CB_Action.Size = new System.Drawing.Size(120, 21);
			this.CB_Action.TabIndex = 2;
			// 
			// leftPanel
			// 
			this.leftPanel.Controls.Add(this.GB_Row);
			this.leftPanel.Controls.Add(this.GB_Layout);
			this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftPanel.DockPadding.Left = 3;
			this.leftPanel.Location = new System.Drawing.Point(0, 0);
			this.leftPanel.Name = "leftPanel";
			this.leftPanel.Size = new System.Drawing.Size(200, 472);
			this.leftPanel.TabIndex = 3;
			// 
			// BinaryMatrixViewer
			// 
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.leftPanel);
			this.Name = "BinaryMatrixViewer";
			this.Size = new System.Drawing.Size(608, 472);
			this.tabControl.ResumeLayout(false);
			this.TP_Data.ResumeLayout(false);
			this.TP_Summary.ResumeLayout(false);
			this.GB_Row.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.GB_Layout.ResumeLayout(false);
			this.leftPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
#endregion
		
		/// <summary>
		/// All controls and event wiring come from InitializeComponent; the combos stay empty until
		/// SetData is called.
		/// </summary>
		public BinaryMatrixViewer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// SetList runs first because both plot methods read the rowIndices it builds.
		/// </summary>
		private void CB_List_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetList();
			ShowBinaryPlot();
			ShowNumericPlot();
			// Selecting row 0 is skipped when the chosen list matched no rows.
			if(rowIndices != null && rowIndices.Length>0)
				searchListControl.Select(0);
		}
		/// <summary>
		/// Looks a data item up in the project by name; the result can be null, which SetList
		/// checks.
		/// </summary>
		private Data GetData(string dataName)
		{
			return this.project[dataName];
		}
		/// <summary>
		/// Builds rowIndices from the List combo and passes the matching rows to the search list.
		/// Example: with row names {"a","b","c"} and a list {"c","x","a"}, "x" is not found and is
		/// dropped, giving rowIndices {2,0}, so the list's order is kept.
		/// </summary>
		private void SetList()
		{
			int index=CB_List.SelectedIndex;
			// SelectedIndex is -1 when nothing is selected, and rowIndices is then left as it was.
			if(index<0)
				return;
			string[] rowNames = (string[])data.RowNames;
			// Index 0 is "(all)"; any higher index names a saved list in the project.
			if(index>0)
			{
				// This local data shadows the field only inside this block; the data read after
				// the block is the matrix field again.
				Data data=GetData(CB_List.SelectedItem.ToString());
				// If the named list is missing, the method returns before updating the search
				// list, and the previous rowIndices, possibly null, stays in place.
				if(data==null)
					return;
				ListData lst = (ListData)data;
				if(lst==null)
					return;
				int[] indices=Functions.IndicesOf(rowNames, (string[])lst);
				IntList intList = new IntList();
				for(int i=0;i<indices.Length;i++)
				{
					// List entries not found among the row names come back negative and are
					// dropped, so the list may yield fewer rows, or none.
					if(indices[i]>=0)
						intList.Add(indices[i]);
				}
				rowIndices = intList.ToArray();
			}
			else if(index==0)
			{
				// "(all)" takes its row set from the matrix row count.
				rowIndices = Functions.Index(data.Rows);
			}
			
			TableData rowTable = data.RowInfo.ToTableData();
			// The search list shows the same row subset as the plots, in the same order.
			rowTable = rowTable[SubTableType.SubRows, new Subset(this.rowIndices)];
			this.searchListControl.SetData(rowTable);
		}

		/// <summary>
		/// Cuts the matrix to the selected rows, in rowIndices order, before handing it to the
		/// binary plotter.
		/// </summary>
		private void ShowBinaryPlot()
		{
			if(rowIndices==null)
				return;
			BinaryMatrixData binaryData=data[SubTableType.SubRows, new Subset(this.rowIndices)];
			this.binaryPlotter.SetData(binaryData);
		}

		/// <summary>
		/// Builds the summary matrix for the Summary tab from a row subset of the matrix. Summary
		/// items 0 and 1 give counts, optionally grouped by one or two column factors. Items 2 to 5
		/// give a square matrix of pairwise counts between columns. A group index of 0 means
		/// "(none)", and any other index maps to factor index minus one.
		/// </summary>
		private MatrixData GetNumericData(BinaryMatrixData bmd)
		{
			if(rowIndices==null)
				return null;
			int groupA = this.CB_GroupA.SelectedIndex;
			int groupB = this.CB_GroupB.SelectedIndex;
			// Group B only applies on top of Group A, so a leftover B choice is ignored while A is
			// "(none)".
			if(groupA == 0)
				groupB = 0;
			BinaryMatrixData tmp = bmd;
			switch(this.CB_NumericSummary.SelectedIndex)
			{
				case 0:
				case 1:
					// Index 1 is "Count.Intersection"; index 0 counts by union.
					bool useIntersect = (this.CB_NumericSummary.SelectedIndex==1);
					if(groupB == 0)
					{
						if(groupA!=0)
							tmp=bmd.DataReduction(bmd.ColumnInfo.GetFactor(groupA-1), useIntersect);
						// The counts become a single column labelled "Count", with tmp's column
						// info supplying the row labels.
						int[] counts = tmp.Matrix.Summarize();
						DoubleMatrix matrix = new DoubleMatrix(counts.Length,1);
						for(int i=0;i<counts.Length;i++)
							matrix[i,0]=counts[i];
						return new MatrixData(matrix, tmp.ColumnInfo, new TableData(new string[1]{"Count"}));
					}
					else
					{
						Factor factorA = bmd.ColumnInfo.GetFactor(groupA-1);
						Factor factorB = bmd.ColumnInfo.GetFactor(groupB-1);
						// The two grouping factors are combined into one, so each A×B level pair
						// is counted as a single group.
						tmp = bmd.DataReduction(Factor.Combine(new Factor[2]{factorA, factorB}), useIntersect);
						int[] counts = tmp.Matrix.Summarize();
						// Counts are written in row-major order over the A×B grid. Example: with 3
						// B levels, count 4 lands at [4/3, 4%3] = [1,1].
						DoubleMatrix matrix = new DoubleMatrix(factorA.LevelNo, factorB.LevelNo);
						for(int i=0;i<counts.Length;i++)
							matrix[i/factorB.LevelNo, i%factorB.LevelNo] = counts[i];
						// Row labels are Group A's levels and column labels are Group B's levels.
						return new MatrixData(matrix, new TableData(factorA.GetStringLevels()),
							 new TableData(factorB.GetStringLevels()));
					}
				case 2:
				case 3:
				case 4:
				case 5:
					// Items 4 and 5 start with "Intersection", items 3 and 5 end with
					// "Pairwise.Intersection".
					bool useIntersect2=(this.CB_NumericSummary.SelectedIndex==4 
						|| this.CB_NumericSummary.SelectedIndex==5);
					bool usePairwise =(this.CB_NumericSummary.SelectedIndex==3
						|| this.CB_NumericSummary.SelectedIndex==5);
					// Pairwise summaries can be grouped by Group A only; Group B is not read in
					// this branch.
					if(groupA != 0)
						tmp=bmd.DataReduction(bmd.ColumnInfo.GetFactor(groupA-1), useIntersect2);
					// The flag chooses whether each pair of columns is combined by intersection or
					// by union, as the item names say.
					int[,] counts2=tmp.Matrix.PairwiseSummarize(usePairwise);
					// One row and one column per column of the reduced data, so the result is
					// square.
					DoubleMatrix matrix2=new DoubleMatrix(tmp.Cols, tmp.Cols);
					for(int i=0;i<matrix2.Rows;i++)
					{
						for(int j=0;j<matrix2.Cols;j++)
						{
							matrix2[i,j]=counts2[i,j];
						}
					}
					// Both axes carry the column names of the reduced data, so cell [i,j] belongs
					// to columns i and j.
					return new MatrixData(matrix2, new TableData((string[])tmp.ColumnNames), new TableData((string[])tmp.ColumnNames));						
			}
			// Reached only when no summary item is selected.
			return null;
		}

		/// <summary>
		/// Takes the same row subset as ShowBinaryPlot and passes it to GetNumericData.
		/// </summary>
		private void ShowNumericPlot()
		{
			if(rowIndices==null)
				return;
			BinaryMatrixData binaryData=data[SubTableType.SubRows, new Subset(this.rowIndices)];
			MatrixData numericData = GetNumericData(binaryData);
			// A null summary leaves the previous one on screen.
			if(numericData!=null)
				this.numericPlotter.SetData(numericData);		
		}
		/// <summary>
		/// e.Indices are passed straight through as row numbers to the binary plotter.
		/// </summary>
		private void searchListControl_ItemSelected(object sender, ItemSelectedEventArgs e)
		{
			int[] indices = e.Indices;
			// Cleared first so the plot's selection always equals the list's current selection.
			this.binaryPlotter.ClearSelection();
			for(int i=0;i<indices.Length;i++)
				this.binaryPlotter.SelectRow(true, indices[i]);
		}

		private void MI_BinarySignStyle_Click(object sender, System.EventArgs e)
		{
			// Style items behave as a radio group; each handler checks its own item and unchecks
			// the other three.
			this.binaryPlotter.DrawStyle=BinaryPlotter.Style.Sign;
			MI_BinaryDefaultStyle.Checked =false;
			MI_BinarySignStyle.Checked=true;
			MI_BinaryNumberStyle.Checked=false;
			MI_BinaryColorStyle.Checked =false;
		}

		/// <summary>
		/// Default is also the designer's initial draw style and the item checked at start.
		/// </summary>
		private void MI_BinaryDefaultStyle_Click(object sender, System.EventArgs e)
		{
			this.binaryPlotter.DrawStyle=BinaryPlotter.Style.Default;
			MI_BinaryDefaultStyle.Checked =true;
			MI_BinarySignStyle.Checked=false;
			MI_BinaryNumberStyle.Checked=false;
			MI_BinaryColorStyle.Checked =false;
		}

		private void MI_BinaryNumberStyle_Click(object sender, System.EventArgs e)
		{
			this.binaryPlotter.DrawStyle=BinaryPlotter.Style.Number;
			MI_BinaryDefaultStyle.Checked =false;
			MI_BinarySignStyle.Checked=false;
			MI_BinaryNumberStyle.Checked=true;
			MI_BinaryColorStyle.Checked =false;
		}

		private void MI_BinaryColorStyle_Click(object sender, System.EventArgs e)
		{
			this.binaryPlotter.DrawStyle=BinaryPlotter.Style.Color;
			MI_BinaryDefaultStyle.Checked =false;
			MI_BinarySignStyle.Checked=false;
			MI_BinaryNumberStyle.Checked=false;
			MI_BinaryColorStyle.Checked =true;
		}

		/// <summary>
		/// Export is handled entirely by the plotter, using whatever data it currently shows.
		/// </summary>
		private void MI_OpenBinaryPlotterInExcel_Click(object sender, System.EventArgs e)
		{
			this.binaryPlotter.OpenInExcel();
		}

		/// <summary>
		/// Same pattern as the Excel item: the plotter opens its own contents.
		/// </summary>
		private void MI_OpenBinaryPlotterInEditor_Click(object sender, System.EventArgs e)
		{
			this.binaryPlotter.OpenInEditor();		
		}

		private void CB_RowLabel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// -1 for "(name)" matches the plotters' initial RowLabelIndex.
			this.binaryPlotter.RowLabelIndex=CB_RowLabel.SelectedIndex-1;
			// The numeric plotter gets the same offset, although the combo is disabled while the
			// Summary tab is showing.
			this.numericPlotter.RowLabelIndex=CB_RowLabel.SelectedIndex-1;
		}

		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.tabControl.SelectedTab==this.TP_Data)
			{
				// The layout controls only affect the summary, so they are hidden on the Data tab.
				this.GB_Layout.Visible=false;
				this.CB_RowLabel.Enabled=true;
			}
			else if(this.tabControl.SelectedTab==this.TP_Summary)
			{
				this.GB_Layout.Visible=true;
				// Row labels do not apply to the summary view, so the label choice is locked
				// there.
				this.CB_RowLabel.Enabled=false;
			}
		}

		private void CB_NumericSummary_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(data==null)
				return;
			int index=CB_NumericSummary.SelectedIndex;
			// Group B is used only by the two count summaries; pairwise summaries group by A
			// alone.
			CB_GroupB.Enabled = (index==0 || index==1);
			ShowNumericPlot();
		}

		private void CB_GroupA_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(data==null)
				return;
			// Also requires a Group A choice, matching the rule that B is ignored without A.
			CB_GroupB.Enabled = (CB_GroupA.SelectedIndex>0
				&& CB_NumericSummary.SelectedIndex<=1);
			ShowNumericPlot();			
		}

		/// <summary>
		/// Group B's enabled state depends on Group A and the summary choice, so here only a redraw
		/// is needed.
		/// </summary>
		private void CB_GroupB_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(data==null)
				return;
			ShowNumericPlot();		
		}

		/// <summary>
		/// Exports the numeric plotter's current summary, not the binary matrix.
		/// </summary>
		private void MI_OpenNumericPlotterInExcel_Click(object sender, System.EventArgs e)
		{
			this.numericPlotter.OpenInExcel();
		}

		/// <summary>
		/// The four numeric style items form a radio group like the binary ones: each handler sets
		/// the plotter's style, checks its own item and unchecks the other three.
		/// </summary>
		private void MI_NumericDefaultStyle_Click(object sender, System.EventArgs e)
		{
			this.numericPlotter.DrawStyle=NumericPlotter.Style.Default;
			MI_NumericDefaultStyle.Checked=true;
			MI_NumericSizeStyle.Checked =false;
			MI_NumericBrightnessStyle.Checked =false;
			MI_NumericSizeBrightnessStyle.Checked=false;
		}

		private void MI_NumericBrightnessStyle_Click(object sender, System.EventArgs e)
		{
			this.numericPlotter.DrawStyle=NumericPlotter.Style.Brightness;
			MI_NumericDefaultStyle.Checked=false;
			MI_NumericSizeStyle.Checked=false;
			MI_NumericBrightnessStyle.Checked=true;
			MI_NumericSizeBrightnessStyle.Checked=false;
		}

		private void MI_NumericSizeStyle_Click(object sender, System.EventArgs e)
		{
			this.numericPlotter.DrawStyle=NumericPlotter.Style.Size;
			MI_NumericDefaultStyle.Checked=false;
			MI_NumericSizeStyle.Checked=true;
			MI_NumericBrightnessStyle.Checked=false;
			MI_NumericSizeBrightnessStyle.Checked=false;
		}

		private void MI_NumericSizeBrightnessStyle_Click(object sender, System.EventArgs e)
		{
			this.numericPlotter.DrawStyle=NumericPlotter.Style.SizeBrightness;
			MI_NumericDefaultStyle.Checked=false;
			MI_NumericSizeStyle.Checked=false;
			MI_NumericBrightnessStyle.Checked=false;
			MI_NumericSizeBrightnessStyle.Checked=true;	
		}

		/// <summary>
		/// Opens the numeric plotter's current summary in the editor.
		/// </summary>
		private void MI_OpenNumericPlotterInEditor_Click(object sender, System.EventArgs e)
		{
			this.numericPlotter.OpenInEditor();		
		}
		private void MI_ShowNumericToolTip_Click(object sender, System.EventArgs e)
		{
			// Flips the check mark first and then copies it to the plotter, so the menu and the
			// tooltip setting stay in step.
			MI_ShowNumericToolTip.Checked = !MI_ShowNumericToolTip.Checked;
			this.numericPlotter.ShowToolTip = MI_ShowNumericToolTip.Checked;		
		}

		/// <summary>
		/// Same toggle pattern as the numeric tooltip: the check mark is flipped first and then
		/// copied to the binary plotter.
		/// </summary>
		private void MI_ShowBinaryToolTip_Click(object sender, System.EventArgs e)
		{
			MI_ShowBinaryToolTip.Checked = !MI_ShowBinaryToolTip.Checked;
			this.binaryPlotter.ShowToolTip = MI_ShowBinaryToolTip.Checked;
		}

		/// <summary>
		/// The AntiAlias item drives the plotter's HighQuality flag; both start off, matching the
		/// designer's HighQuality = false and the unchecked item.
		/// </summary>
		private void MI_NumericAntiAlias_Click(object sender, System.EventArgs e)
		{
			MI_NumericAntiAlias.Checked = !MI_NumericAntiAlias.Checked;
			this.numericPlotter.HighQuality = MI_NumericAntiAlias.Checked;
		}
	}
}

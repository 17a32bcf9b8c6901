/*
 * A user control that shows summary tables of three-level categorical fit results and lets the
 * user drill down into them. SetData stores the project and matrix data, fills the grouping and
 * order boxes, and builds default boolean matrices over the matrix levels. It then restores saved
 * settings and draws one summary through ShowListTablePlot. Clicking a summary cell loads that
 * cell's list table into the count plotter and pre-selects the cells checked in the boolean matrix
 * for the current mode. SetAnnotation then lists the rows in the union of the selected count
 * cells, adding estimate and p-value columns from the data attributes. The shared state is
 * currentListTable, readyToShow and the two boolean matrices, and the current annotation rows can
 * be saved to the project as a new list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ZALTERO.Statistics;
using ZALTERO.Collections;


namespace ZALTERO.GUI.GLMFitViewerHelper
{
	/// <summary>
	/// Shows summary tables of three-level categorical fit results. Clicking a summary cell shows
	/// its count table, and selecting count cells lists the matching rows with p-values and
	/// estimates.
	/// </summary>
	public class TriStateViewer : System.Windows.Forms.UserControl
	{
		#region Data

		/// <summary>
		/// The list table behind the last clicked summary cell. SetAnnotation reads it, and null
		/// means the annotation has no rows and no statistic columns.
		/// </summary>
		IListTable currentListTable = null;
        /// <summary>
        /// Null until SetData runs; ShowListTablePlot returns early while it is null.
        /// </summary>
        CategoricalMatrixData data;
        /// <summary>
        /// A levels x 1 matrix whose row labels are the matrix levels and whose single column is
        /// "Checked". It is replaced as a whole when the editor dialog returns OK in single-column
        /// mode.
        /// </summary>
        BinaryMatrixData singleBoolean;
        /// <summary>
        /// A levels x levels matrix with levels as both row and column labels, used in pairwise
        /// mode and replaced by the editor dialog in that mode.
        /// </summary>
        BinaryMatrixData pairwiseBoolean;
        /// <summary>
        /// The project that MakeList adds new lists to before saving it.
        /// </summary>
        Projects.Project project;

        /// <summary>
        /// Gates ShowListTablePlot so that setting combobox indices inside SetData does not draw a
        /// plot before all state is set.
        /// </summary>
        bool readyToShow = false;

        Label label3;
        Label label4;
        ComboBox CB_GroupA;
        ComboBox CB_GroupB;
        ListTablePlotter listTablePlotter;
        NumericPlotter numericPlotter;
        JTableView annotationViewer;
        LinkLabel LL_BuildSummary;
        Label label5;
        ComboBox CB_Summary;
        CheckBox KB_EnableActiveLink;

        ContextMenu CB_ListTablePlotter;
        MenuItem MI_OpenListTableInEditor;
        MenuItem MI_OpenListTableInExcel;
        MenuItem menuItem4;
        MenuItem MI_ListTableShowToolTip;

        ContextMenu CM_NumericPlotter;
        MenuItem MI_NumericOpenInEditor;
        MenuItem MI_NumericOpenInExcel;
        MenuItem menuItem5;
        MenuItem MI_NumericShowToolTip;

        Panel toolBarPanel;
        Panel plotterPanel;
        Panel panel2;
        Splitter splitter1;
        TabControl tabControl;
        Panel summaryBottomPanel;
        Label L_SummaryInfo;
        TabPage TP_Layout;
        TabPage TP_Task;
        LinkLabel LL_MakeList;

		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructor and Destructor

		public TriStateViewer()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

        /// <summary>
        /// In each docking container the Fill child is added before the edge-docked children,
        /// because WinForms docks the last-added child first. In panel2, for example,
        /// numericPlotter takes the left edge, splitter1 sits next to it and annotationViewer fills
        /// the rest, so reordering the Add calls changes the layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.listTablePlotter = new ListTablePlotter();
            this.CB_ListTablePlotter = new System.Windows.Forms.ContextMenu();
            this.MI_OpenListTableInEditor = new System.Windows.Forms.MenuItem();
            this.MI_OpenListTableInExcel = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.MI_ListTableShowToolTip = new System.Windows.Forms.MenuItem();
            this.annotationViewer = new JTableView();
            this.numericPlotter = new NumericPlotter();
            this.CM_NumericPlotter = new System.Windows.Forms.ContextMenu();
            this.MI_NumericOpenInEditor = new System.Windows.Forms.MenuItem();
            this.MI_NumericOpenInExcel = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.MI_NumericShowToolTip = new System.Windows.Forms.MenuItem();
            this.KB_EnableActiveLink = new System.Windows.Forms.CheckBox();
            this.CB_Summary = new System.Windows.Forms.ComboBox();
            this.LL_BuildSummary = new System.Windows.Forms.LinkLabel();
            this.CB_GroupA = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.CB_GroupB = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.toolBarPanel = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.TP_Layout = new System.Windows.Forms.TabPage();
            this.TP_Task = new System.Windows.Forms.TabPage();
            this.LL_MakeList = new System.Windows.Forms.LinkLabel();
            this.plotterPanel = new System.Windows.Forms.Panel();
            this.summaryBottomPanel = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.L_SummaryInfo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.annotationViewer)).BeginInit();
            this.toolBarPanel.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.TP_Layout.SuspendLayout();
            this.TP_Task.SuspendLayout();
            this.plotterPanel.SuspendLayout();
            this.summaryBottomPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // listTablePlotter
            // 
            this.listTablePlotter.AutoGaps = true;
            this.listTablePlotter.CellBackColor = System.Drawing.Color.White;
            this.listTablePlotter.CellFont = new System.Drawing.Font("Tahoma", 8F);
            this.listTablePlotter.CellForeColor = System.Drawing.Color.Black;
            this.listTablePlotter.CellSize = new System.Drawing.Size(40, 20);
            this.listTablePlotter.ColumnLabelIndex = -1;
            this.listTablePlotter.ContextMenu = this.CB_ListTablePlotter;
            this.listTablePlotter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listTablePlotter.GridLineColor = System.Drawing.Color.Silver;
            this.listTablePlotter.HighQuality = false;
            this.listTablePlotter.LeftGap = 80;
            this.listTablePlotter.Location = new System.Drawing.Point(0, 0);
            this.listTablePlotter.MultipleSelection = false;
            this.listTablePlotter.Name = "listTablePlotter";
            this.listTablePlotter.Precision = 2;
            this.listTablePlotter.RowLabelIndex = -1;
            this.listTablePlotter.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.listTablePlotter.SelectionMode = ZALTERO.GUI.TableSelectionMode.SelectCell;
            this.listTablePlotter.ShowColumnLabels = true;
            this.listTablePlotter.ShowGridBorder = true;
            this.listTablePlotter.ShowGridLine = true;
            this.listTablePlotter.ShowRowLabels = true;
            this.listTablePlotter.ShowToolTip = false;
            this.listTablePlotter.ShowValue = false;
            this.listTablePlotter.Size = new System.Drawing.Size(452, 272);
            this.listTablePlotter.TabIndex = 0;
            this.listTablePlotter.TopGap = 80;
            this.listTablePlotter.VerticalTextRotation = 90F;
            this.listTablePlotter.CellClick += new ZALTERO.GUI.CellClickEventHandler(this.listTablePlotter_CellClick);
            // 
            // CB_ListTablePlotter
            // 
            this.CB_ListTablePlotter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_OpenListTableInEditor,
            this.MI_OpenListTableInExcel,
            this.menuItem4,
            this.MI_ListTableShowToolTip});
            // 
            // MI_OpenListTableInEditor
            // 
            this.MI_OpenListTableInEditor.Index = 0;
            this.MI_OpenListTableInEditor.Text = "Open In Editor";
            this.MI_OpenListTableInEditor.Click += new System.EventHandler(this.MI_OpenListTableInEditor_Click);
            // 
            // MI_OpenListTableInExcel
            // 
            this.MI_OpenListTableInExcel.Index = 1;
            this.MI_OpenListTableInExcel.Text = "Open In Excel";
            this.MI_OpenListTableInExcel.Click += new System.EventHandler(this.MI_OpenListTableInExcel_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "-";
            // 
            // MI_ListTableShowToolTip
            // 
            this.MI_ListTableShowToolTip.Index = 3;
            this.MI_ListTableShowToolTip.Text = "Show ToolTip";
            this.MI_ListTableShowToolTip.Click += new System.EventHandler(this.MI_ListTableShowToolTip_Click);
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
            this.annotationViewer.Location = new System.Drawing.Point(211, 0);
            this.annotationViewer.Name = "annotationViewer";
            this.annotationViewer.ReadOnly = true;
            this.annotationViewer.RowHeadersVisible = false;
            this.annotationViewer.Size = new System.Drawing.Size(241, 177);
            this.annotationViewer.TabIndex = 2;
            // 
            // numericPlotter
            // 
            this.numericPlotter.AutoGaps = true;
            this.numericPlotter.CellBackColor = System.Drawing.Color.White;
            this.numericPlotter.CellFont = new System.Drawing.Font("Tahoma", 8F);
            this.numericPlotter.CellForeColor = System.Drawing.Color.Black;
            this.numericPlotter.CellSize = new System.Drawing.Size(40, 20);
            this.numericPlotter.ColumnLabelIndex = -1;
            this.numericPlotter.ContextMenu = this.CM_NumericPlotter;
            this.numericPlotter.Dock = System.Windows.Forms.DockStyle.Left;
            this.numericPlotter.DrawStyle = ZALTERO.GUI.NumericPlotter.Style.Default;
            this.numericPlotter.GridLineColor = System.Drawing.Color.Silver;
            this.numericPlotter.HighQuality = false;
            this.numericPlotter.LeftGap = 80;
            this.numericPlotter.Location = new System.Drawing.Point(0, 0);
            this.numericPlotter.MultipleSelection = true;
            this.numericPlotter.Name = "numericPlotter";
            this.numericPlotter.Precision = 0;
            this.numericPlotter.RowLabelIndex = -1;
            this.numericPlotter.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.numericPlotter.SelectionMode = ZALTERO.GUI.TableSelectionMode.SelectCell;
            this.numericPlotter.ShowColumnLabels = true;
            this.numericPlotter.ShowGridBorder = false;
            this.numericPlotter.ShowGridLine = false;
            this.numericPlotter.ShowRowLabels = true;
            this.numericPlotter.ShowToolTip = false;
            this.numericPlotter.ShowValue = false;
            this.numericPlotter.Size = new System.Drawing.Size(208, 177);
            this.numericPlotter.TabIndex = 1;
            this.numericPlotter.TopGap = 80;
            this.numericPlotter.VerticalTextRotation = 90F;
            this.numericPlotter.CellClick += new ZALTERO.GUI.CellClickEventHandler(this.numericPlotter_CellClick);
            // 
            // CM_NumericPlotter
            // 
            this.CM_NumericPlotter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_NumericOpenInEditor,
            this.MI_NumericOpenInExcel,
            this.menuItem5,
            this.MI_NumericShowToolTip});
            // 
            // MI_NumericOpenInEditor
            // 
            this.MI_NumericOpenInEditor.Index = 0;
            this.MI_NumericOpenInEditor.Text = "Open In Editor";
            this.MI_NumericOpenInEditor.Click += new System.EventHandler(this.MI_NumericOpenInEditor_Click);
            // 
            // MI_NumericOpenInExcel
            // 
            this.MI_NumericOpenInExcel.Index = 1;
            this.MI_NumericOpenInExcel.Text = "Open In Excel";
            this.MI_NumericOpenInExcel.Click += new System.EventHandler(this.MI_NumericOpenInExcel_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 2;
            this.menuItem5.Text = "-";
            // 
            // MI_NumericShowToolTip
            // 
            this.MI_NumericShowToolTip.Index = 3;
            this.MI_NumericShowToolTip.Text = "Show ToolTip";
            this.MI_NumericShowToolTip.Click += new System.EventHandler(this.MI_NumericShowToolTip_Click);
            // 
            // KB_EnableActiveLink
            // 
            this.KB_EnableActiveLink.Checked = true;
            this.KB_EnableActiveLink.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_EnableActiveLink.Location = new System.Drawing.Point(8, 200);
            this.KB_EnableActiveLink.Name = "KB_EnableActiveLink";
            this.KB_EnableActiveLink.Size = new System.Drawing.Size(128, 24);
            this.KB_EnableActiveLink.TabIndex = 5;
            this.KB_EnableActiveLink.Text = "Enable active link";
            this.KB_EnableActiveLink.CheckedChanged += new System.EventHandler(this.KB_EnableActiveLink_CheckedChanged);
            // 
            // CB_Summary
            // 
            this.CB_Summary.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Summary.Items.AddRange(new object[] {
            "SingleColumn",
            "PairwiseColumn"});
            this.CB_Summary.Location = new System.Drawing.Point(8, 32);
            this.CB_Summary.Name = "CB_Summary";
            this.CB_Summary.Size = new System.Drawing.Size(128, 21);
            this.CB_Summary.TabIndex = 2;
            this.CB_Summary.SelectedIndexChanged += new System.EventHandler(this.CB_Summary_SelectedIndexChanged);
            // 
            // LL_BuildSummary
            // 
            this.LL_BuildSummary.Location = new System.Drawing.Point(28, 64);
            this.LL_BuildSummary.Name = "LL_BuildSummary";
            this.LL_BuildSummary.Size = new System.Drawing.Size(112, 23);
            this.LL_BuildSummary.TabIndex = 4;
            this.LL_BuildSummary.TabStop = true;
            this.LL_BuildSummary.Text = "Build summary";
            this.LL_BuildSummary.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_BuildSummary_LinkClicked);
            // 
            // CB_GroupA
            // 
            this.CB_GroupA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_GroupA.Location = new System.Drawing.Point(8, 112);
            this.CB_GroupA.Name = "CB_GroupA";
            this.CB_GroupA.Size = new System.Drawing.Size(128, 21);
            this.CB_GroupA.TabIndex = 2;
            this.CB_GroupA.SelectedIndexChanged += new System.EventHandler(this.CB_GroupA_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 88);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 23);
            this.label3.TabIndex = 0;
            this.label3.Text = "Grouping";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(10, 144);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 23);
            this.label4.TabIndex = 0;
            this.label4.Text = "Order";
            // 
            // CB_GroupB
            // 
            this.CB_GroupB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_GroupB.Enabled = false;
            this.CB_GroupB.Location = new System.Drawing.Point(8, 168);
            this.CB_GroupB.Name = "CB_GroupB";
            this.CB_GroupB.Size = new System.Drawing.Size(128, 21);
            this.CB_GroupB.TabIndex = 2;
            this.CB_GroupB.SelectedIndexChanged += new System.EventHandler(this.CB_GroupB_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(6, 8);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(64, 23);
            this.label5.TabIndex = 0;
            this.label5.Text = "Summary";
            // 
            // toolBarPanel
            // 
            this.toolBarPanel.Controls.Add(this.tabControl);
            this.toolBarPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.toolBarPanel.DockPadding.Left = 3;
            this.toolBarPanel.Location = new System.Drawing.Point(452, 0);
            this.toolBarPanel.Name = "toolBarPanel";
            this.toolBarPanel.Size = new System.Drawing.Size(156, 472);
            this.toolBarPanel.TabIndex = 3;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.TP_Layout);
            this.tabControl.Controls.Add(this.TP_Task);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(3, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(153, 472);
            this.tabControl.TabIndex = 1;
            // 
            // TP_Layout
            // 
            this.TP_Layout.Controls.Add(this.label4);
            this.TP_Layout.Controls.Add(this.LL_BuildSummary);
            this.TP_Layout.Controls.Add(this.CB_GroupA);
            this.TP_Layout.Controls.Add(this.CB_GroupB);
            this.TP_Layout.Controls.Add(this.label3);
            this.TP_Layout.Controls.Add(this.label5);
            this.TP_Layout.Controls.Add(this.CB_Summary);
            this.TP_Layout.Controls.Add(this.KB_EnableActiveLink);
            this.TP_Layout.Location = new System.Drawing.Point(4, 22);
            this.TP_Layout.Name = "TP_Layout";
            this.TP_Layout.Size = new System.Drawing.Size(145, 446);
            this.TP_Layout.TabIndex = 0;
            this.TP_Layout.Text = "Layout";
            // 
            // TP_Task
            // 
            this.TP_Task.Controls.Add(this.LL_MakeList);
            this.TP_Task.Location = new System.Drawing.Point(4, 22);
            this.TP_Task.Name = "TP_Task";
            this.TP_Task.Size = new System.Drawing.Size(145, 446);
            this.TP_Task.TabIndex = 1;
            this.TP_Task.Text = "Task";
            // 
            // LL_MakeList
            // 
            this.LL_MakeList.Location = new System.Drawing.Point(6, 6);
            this.LL_MakeList.Name = "LL_MakeList";
            this.LL_MakeList.Size = new System.Drawing.Size(138, 23);
            this.LL_MakeList.TabIndex = 0;
            this.LL_MakeList.TabStop = true;
            this.LL_MakeList.Text = "Make list from selection";
            this.LL_MakeList.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_MakeList_LinkClicked);
            // 
            // plotterPanel
            // 
            this.plotterPanel.Controls.Add(this.listTablePlotter);
            this.plotterPanel.Controls.Add(this.summaryBottomPanel);
            this.plotterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plotterPanel.Location = new System.Drawing.Point(0, 0);
            this.plotterPanel.Name = "plotterPanel";
            this.plotterPanel.Size = new System.Drawing.Size(452, 472);
            this.plotterPanel.TabIndex = 5;
            // 
            // summaryBottomPanel
            // 
            this.summaryBottomPanel.Controls.Add(this.panel2);
            this.summaryBottomPanel.Controls.Add(this.L_SummaryInfo);
            this.summaryBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.summaryBottomPanel.Location = new System.Drawing.Point(0, 272);
            this.summaryBottomPanel.Name = "summaryBottomPanel";
            this.summaryBottomPanel.Size = new System.Drawing.Size(452, 200);
            this.summaryBottomPanel.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.annotationViewer);
            this.panel2.Controls.Add(this.splitter1);
            this.panel2.Controls.Add(this.numericPlotter);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 23);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(452, 177);
            this.panel2.TabIndex = 4;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(208, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 177);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            // 
            // L_SummaryInfo
            // 
            this.L_SummaryInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.L_SummaryInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.L_SummaryInfo.Location = new System.Drawing.Point(0, 0);
            this.L_SummaryInfo.Name = "L_SummaryInfo";
            this.L_SummaryInfo.Size = new System.Drawing.Size(452, 23);
            this.L_SummaryInfo.TabIndex = 3;
            this.L_SummaryInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TriStateViewer
            // 
            this.Controls.Add(this.plotterPanel);
            this.Controls.Add(this.toolBarPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "TriStateViewer";
            this.Size = new System.Drawing.Size(608, 472);
            ((System.ComponentModel.ISupportInitialize)(this.annotationViewer)).EndInit();
            this.toolBarPanel.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.TP_Layout.ResumeLayout(false);
            this.TP_Task.ResumeLayout(false);
            this.plotterPanel.ResumeLayout(false);
            this.summaryBottomPanel.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Constructing GUI

        /// <summary>
        /// The dic argument may be null or empty for default settings; otherwise it should hold the
        /// keys written by FetchCurrentSettings, and its stored indices must fit the new column
        /// count.
        /// </summary>
        public void SetData( Projects.Project project, CategoricalMatrixData cmd, Dictionary dic )
        {
            this.project = project;

            data = cmd;

            // Cleared while the comboboxes are refilled so their SelectedIndexChanged handlers
            // return early instead of plotting half-set state; set again below so exactly one plot
            // is drawn at the end.
            readyToShow = false;

            // Populate "Grouping" and "Order" comboboxes with cmd's column names.

            string[] cateNames = cmd.ColumnInfo.GetColumnNames();

            // "(none)" takes index 0, so combobox index k maps to column k-1. ShowListTablePlot
            // and the info text rely on that offset.
            cateNames = Functions.Merge( new string[]{ "(none)" }, cateNames );
            // Both boxes get the same list, so the order box may name the same column as the
            // grouping box.
            UIFunctions.SetItems( CB_GroupA, cateNames );
            UIFunctions.SetItems( CB_GroupB, cateNames );

            // The level strings label the rows of both boolean matrices, so their count sets the
            // matrix sizes; for example, three levels give a 3x1 single matrix and a 3x3 pairwise
            // matrix.
            string[] levels = cmd.Matrix.GetStringLevels();

            // Default single-column selection: the first level is always checked; with exactly
            // three levels the second is checked as well.
            BinaryMatrix bm1 = new BinaryMatrix( levels.Length, 1 );
            bm1[0,0] = true;
            if( levels.Length == 3 )
            {
                bm1[1,0] = true;
            }
            
            singleBoolean = new BinaryMatrixData( bm1, new TableData(levels), new TableData(new string[]{"Checked"}) );

            // Default pairwise selection: with three levels the top-left 2x2 block of level pairs
            // is checked, otherwise only the first pair.
            BinaryMatrix bm2 = new BinaryMatrix( levels.Length, levels.Length );
            bm2[0,0] = true;
            if( levels.Length == 3 )
            {
                bm2[1,0] = true;
                bm2[1,1] = true;
                bm2[0,1] = true;
            }
            pairwiseBoolean = new BinaryMatrixData( bm2, new TableData(levels), new TableData(levels) );

            // Setting these indices fires the handlers, which update the enabled states but draw
            // nothing while readyToShow is false. The defaults are no grouping, no order and
            // single-column mode.
            if( dic == null || dic.Count == 0 )
            {
                CB_GroupA.SelectedIndex = 0;
                CB_GroupB.SelectedIndex = 0;
                CB_Summary.SelectedIndex = 0;
            }
            else
            {
                UpdateSettings( dic );
            }

            readyToShow = true;

            // The only plot drawn for this SetData call; settings restored above appear here all
            // at once.
            ShowListTablePlot();
        }

        /// <summary>
        /// Pass the filled dictionary back to SetData later to restore the same summary mode,
        /// grouping, order and checkbox state.
        /// </summary>
        public void FetchCurrentSettings( Dictionary dic )
        {
            // Keys must match the ones read in UpdateSettings.
            dic["TriState.Summary"] = CB_Summary.SelectedIndex;
            dic["TriState.Grouping"] = CB_GroupA.SelectedIndex;
            dic["TriState.Order"] = CB_GroupB.SelectedIndex;
            dic["TriState.EnableActiveLink"] = KB_EnableActiveLink.Checked;
        }

        private void UpdateSettings( Collections.Dictionary dic )
        {
            // Summary is restored first because its handler sets the enabled state of both
            // grouping boxes. Stored indices must lie within the current item counts, or the
            // SelectedIndex setter throws.
            CB_Summary.SelectedIndex = dic.GetIntValue( "TriState.Summary", 0 );
            CB_GroupA.SelectedIndex = dic.GetIntValue( "TriState.Grouping", 0 );
            CB_GroupB.SelectedIndex = dic.GetIntValue( "TriState.Order", 0 );
            KB_EnableActiveLink.Checked = dic.GetBoolValue( "TriState.EnableActiveLink" );
        }

        #endregion
        #region Retriving Data from Project

        Collections.Data GetData( string dataName )
        {
            return project[dataName];
        }

        #endregion

        #region Plotting Result

        /// <summary>
        /// Redraws the summary table from the current combobox choices. Does nothing before SetData
        /// has finished or while no summary mode is chosen.
        /// </summary>
        private void ShowListTablePlot()
        {
            if( data == null || !readyToShow )
            {
                return;
            }

            if( CB_Summary.SelectedIndex < 0 )
            {
                return;
            }

            Collections.Factor groupFactor = null;
            Collections.Factor orderFactor = null;

            // The order factor is only used together with a grouping factor.
            if( CB_GroupA.SelectedIndex > 0 )
            {
                // Indices are shifted by the "(none)" entry, so picking the third item, index 2,
                // reads the factor of column 1.
                groupFactor = data.ColumnInfo.GetFactor( CB_GroupA.SelectedIndex - 1 );
                if( CB_GroupB.SelectedIndex > 0 )
                {
                    orderFactor = data.ColumnInfo.GetFactor( CB_GroupB.SelectedIndex -1 );
                }
            }

            // The flag is true only for "PairwiseColumn", and the matrix passed matches that mode.
            // Editing the matrix of the other mode therefore leaves this plot unchanged until the
            // mode is switched.
            listTablePlotter.SetData( data, groupFactor, orderFactor, CB_Summary.SelectedIndex == 1, 
                CB_Summary.SelectedIndex == 1 ? pairwiseBoolean.Matrix : singleBoolean.Matrix );

            // The detail panel belongs to a cell click on the previous plot, so it is hidden until
            // a new cell is clicked.
            summaryBottomPanel.Visible = false;
        }

        private void CB_GroupA_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Order is only offered in single-column mode with a grouping chosen.
            CB_GroupB.Enabled =  CB_GroupA.SelectedIndex > 0 && CB_Summary.SelectedIndex == 0;
            ShowListTablePlot();
        }

        private void CB_GroupB_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ShowListTablePlot();
        }

        private void KB_PairwiseSummary_CheckedChanged(object sender, System.EventArgs e)
        {
            CB_GroupB.Enabled =  CB_GroupA.SelectedIndex > 0 && CB_Summary.SelectedIndex == 0;
            ShowListTablePlot();
        }

        #endregion

        #region Showing Each Summary Plot

        private void listTablePlotter_CellClick(object sender, CellClickEventArgs e)
        {
            // Cleared first so cells selected for the previous list do not carry over to the new
            // one.
            numericPlotter.ClearSelection();

            // A negative row or column means the click missed the cells, so the detail panel is
            // hidden.
            if( e.Row >=0 && e.Column >= 0 )
            {
                // Returns the list table for the clicked cell; it may be null, which leads to the
                // "No active list" branch below.
                IListTable lt = listTablePlotter.GetListTable( e.Row, e.Column );
                currentListTable = lt;

                if( currentListTable != null )
                {
                    // Replaces the count table, which is why the selection cleared above has to be
                    // set again from the boolean matrix.
                    numericPlotter.SetData( lt.ToMatrixData() );

                    // Pre-selects the cells checked in the current boolean matrix so the
                    // annotation starts with the summarised rows.
                    if( this.CB_Summary.SelectedIndex == 0 ) // Single
                    {
                        // Row i of the boolean matrix is taken to be row i of the count table,
                        // with only column 0 used in single-column mode.
                        for( int i=0; i<singleBoolean.Rows; i++ )
                        {
                            if( singleBoolean.Matrix[i,0] )
                            {
                                numericPlotter.SelectCell( true, i, 0 );
                            }
                        }
                    }
                    else
                    {
                        for( int i=0; i< pairwiseBoolean.Rows; i++ )
                        {
                            for( int j=0; j<pairwiseBoolean.Cols; j++ )
                            {
                                if( pairwiseBoolean.Matrix[i,j] )
                                {
                                    numericPlotter.SelectCell( true, i, j );
                                }
                            }
                        }
                    }

                    string info = "";
                    if( CB_Summary.SelectedIndex == 1 )
                    {
                        // In pairwise mode the clicked row and column indices are used directly as
                        // column indices into data, with no "(none)" offset.
                        info = "Compare " + data.GetColumnName(e.Row) + " and " + data.GetColumnName(e.Column);

                    }
                    else
                    {
                        if( CB_GroupB.SelectedIndex == 0 )
                        {
                            // With no order chosen, only the row label of the clicked cell
                            // describes the list.
                            info = "Summary list of " + listTablePlotter.GetRowLabel(e.Row);
                        }
                        else
                        {
                            // Subtracts one from the order index for the "(none)" entry, matching
                            // the offset used in ShowListTablePlot.
                            info = "Summary list of " + listTablePlotter.GetRowLabel(e.Row) + " with " 
                                + data.ColumnInfo.GetColumnName(this.CB_GroupB.SelectedIndex-1) + " = "
                                + listTablePlotter.GetColumnLabel(e.Column);
                        }
                    }

                    L_SummaryInfo.Text = info;
                }
                else
                {
                    L_SummaryInfo.Text = "No active list was selected.";
                }

                // Also runs when no list table was found, which leaves an annotation table with no
                // rows.
                SetAnnotation();

                // The panel is shown after SetAnnotation has filled the viewer, so it never
                // appears with the previous cell's rows.
                summaryBottomPanel.Visible = true;
            }
            else
            {
                summaryBottomPanel.Visible = false;
            }
        }

        /// <summary>
        /// Rebuilds the annotation table from the cells currently selected in the count table.
        /// </summary>
        private void SetAnnotation()
        {
            // Starts empty, so with no list table or no selected cell the result is an annotation
            // table with headers and no rows.
            Subset s = new Subset( new int[0] );

            if( currentListTable != null )
            {
                for( int row=0; row < numericPlotter.Rows; row++ )
                {
                    for( int col=0; col < numericPlotter.Cols; col++ )
                    {
                        if( numericPlotter.IsCellSelected( row, col ) )
                        {
                            // Cells add up as a union: selecting two cells shows every row that
                            // falls in either list.
                            s = s + currentListTable.GetSubset( new int[]
                                                                   {
                                                                       row, col
                                                                   } );
                        }
                    }
                }
            }

            // Row info is cut to the subset rows, and each statistic column below is indexed with
            // the same subset, which keeps the values lined up with the rows.
            TableData annoTable = data.RowInfo.GetSubTable( SubTableType.SubRows, s ).ToTableData();

            // The p-value and estimate matrices are optional attributes; if either is missing, its
            // columns are left out and the other is still added.
            MatrixData pValueMatrix = data.Attributes["PValueMatrix"] as MatrixData;
            if( pValueMatrix != null && currentListTable != null )
            {
                if( CB_Summary.SelectedIndex == 0 )
                {
                    // Index1 (and Index2 for pairwise) on the clicked list table picks the
                    // matching column of the p-value and estimate matrices.
                    int groupIndex = currentListTable.Attributes.GetIntValue( "Index1" );
                    // Col(groupIndex) is the p-value column of the clicked group, and pValues[s]
                    // below keeps only the subset rows.
                    Sample pValues = pValueMatrix.Col(groupIndex);
                    pValues.Name = "PValue";
                    annoTable.InsertColumn( 0, new TDNumericColumn( pValues.Name, pValues[s] ));
                }
                else
                {
                    // Pairwise cells carry two group indices, and each one gives its own p-value
                    // column.
                    int groupIndex1 = currentListTable.Attributes.GetIntValue( "Index1" );
                    int groupIndex2 = currentListTable.Attributes.GetIntValue( "Index2" );
                    Sample pValues1 = pValueMatrix.Col(groupIndex1);
                    Sample pValues2 = pValueMatrix.Col(groupIndex2);
                    pValues1.Name = "PValue1";
                    pValues2.Name = "PValue2";
                    annoTable.InsertColumn( 0, new TDNumericColumn( pValues1.Name, pValues1[s] ));
                    annoTable.InsertColumn( 1, new TDNumericColumn( pValues2.Name, pValues2[s] ));
                }
            }

            MatrixData estimateMatrix = data.Attributes["EstimateMatrix"] as MatrixData;
            if( estimateMatrix != null && currentListTable != null )
            {
                if( CB_Summary.SelectedIndex == 0 )
                {
                    // The same Index1 attribute selects the estimate column, so each estimate and
                    // its p-value come from the same group.
                    int groupIndex = currentListTable.Attributes.GetIntValue( "Index1" );
                    Sample pValues = estimateMatrix.Col(groupIndex);
                    pValues.Name = "Estimate";
                    // P-value columns went in at positions 0 and 1 first, so the estimates
                    // inserted at the same positions push them right. Final order for pairwise:
                    // Estimate1, Estimate2, PValue1, PValue2.
                    annoTable.InsertColumn( 0, pValues[s].ToColumn() );
                }
                else
                {
                    int groupIndex1 = currentListTable.Attributes.GetIntValue( "Index1" );
                    int groupIndex2 = currentListTable.Attributes.GetIntValue( "Index2" );
                    Sample pValues1 = estimateMatrix.Col(groupIndex1);
                    Sample pValues2 = estimateMatrix.Col(groupIndex2);
                    pValues1.Name = "Estimate1";
                    pValues2.Name = "Estimate2";
                    annoTable.InsertColumn( 0, pValues1[s].ToColumn() );
                    annoTable.InsertColumn( 1, pValues2[s].ToColumn() );
                }
            }


            // Replaces the viewer contents; MakeListFromSelection later reads this table back.
            annotationViewer.SetData( annoTable, true );

            // The checkbox is only read here, so toggling it affects the next annotation update,
            // not the current one.
            if( KB_EnableActiveLink.Checked )
            {
                // The annotation row names are published under the name "ActiveLink", and each
                // update overwrites the previous entry while the box is checked.
                DataClipboard.SetListData( new ListData( (string[]) annoTable.GetRowNames(), "ActiveLink" ) );
            }
        }

        /// <summary>
        /// Each click on the count table rebuilds the annotation from every selected cell, not only
        /// the one that was clicked.
        /// </summary>
        private void numericPlotter_CellClick(object sender, CellClickEventArgs e)
        {
            SetAnnotation();
        }

        #endregion 

        #region Function Interface

        private void LL_BuildSummary_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            BinaryMatrixEditorDialog dlg = new BinaryMatrixEditorDialog();
            // Edits the matrix for the current summary mode. On cancel both matrices stay as they
            // were.
            dlg.SetData( this.CB_Summary.SelectedIndex==0? singleBoolean : pairwiseBoolean );

            if( dlg.ShowDialog() == DialogResult.OK )
            {
                // The dialog result replaces the stored matrix reference instead of being copied
                // into it.
                BinaryMatrixData BinaryMatrix = dlg.Data;

                if( this.CB_Summary.SelectedIndex == 0 )
                {
                    this.singleBoolean = BinaryMatrix;
                }
                else
                {
                    this.pairwiseBoolean = BinaryMatrix;
                }

                ShowListTablePlot();
            }

            // ShowDialog does not dispose a modal form when it closes, so it is disposed here.
            dlg.Dispose();
        }

        /// <summary>
        /// Disabling the boxes does not clear their selections, and ShowListTablePlot still reads
        /// CB_GroupA and CB_GroupB in either mode.
        /// </summary>
        private void CB_Summary_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if( this.CB_Summary.SelectedIndex == 0 )
            {
                this.CB_GroupA.Enabled = true;
                // Order is offered only when a grouping is already chosen, which matches the rule
                // in CB_GroupA_SelectedIndexChanged.
                this.CB_GroupB.Enabled = CB_GroupA.SelectedIndex>0;
            }
            else
            {
                this.CB_GroupA.Enabled = false;
                this.CB_GroupB.Enabled = false;
            }

            ShowListTablePlot();
        }

        private void MI_OpenListTableInEditor_Click(object sender, System.EventArgs e)
        {
            listTablePlotter.OpenInEditor();
        }

        private void MI_ListTableShowToolTip_Click(object sender, System.EventArgs e)
        {
            // The menu check mark is flipped first and then copied, keeping it and the plotter's
            // tooltip state in step.
            this.MI_ListTableShowToolTip.Checked = !this.MI_ListTableShowToolTip.Checked;
            this.listTablePlotter.ShowToolTip = this.MI_ListTableShowToolTip.Checked;
        }

        private void MI_NumericOpenInEditor_Click(object sender, System.EventArgs e)
        {
            this.numericPlotter.OpenInEditor();
        }

        private void MI_NumericOpenInExcel_Click(object sender, System.EventArgs e)
        {
            this.numericPlotter.OpenInExcel();
        }

        private void MI_NumericShowToolTip_Click(object sender, System.EventArgs e)
        {
            // Flipped and then copied, the same way as the list table tooltip item.
            this.MI_NumericShowToolTip.Checked = !this.MI_NumericShowToolTip.Checked;
            this.numericPlotter.ShowToolTip = this.MI_NumericShowToolTip.Checked;
        }

        private void KB_EnableActiveLink_CheckedChanged(object sender, System.EventArgs e)
        {
            
        }

        private void MI_OpenListTableInExcel_Click(object sender, System.EventArgs e)
        {
            listTablePlotter.OpenInExcel();
        }

        #endregion

        /// <summary>
        /// Wraps the items in a Rope named listName and adds them to the project as a ListData
        /// item.
        /// </summary>
        private void MakeList( string[] items, string listName )
        {
            Rope rope = new Rope( items, listName );
            ListData list = new ListData( rope );
            project.Items.Add( list );
            // The project is saved right away, so the new list is persisted without a separate
            // save.
            project.Save();
        }

        private void MakeListFromSelection()
        {
            // Uses the rows currently shown in the annotation viewer, i.e. the last cell
            // selection.
            TableData td = this.annotationViewer.TableData;
            // Row names are the item names; an empty annotation gives an empty array and a
            // suggested name of "List0".
            string[] itemNames = (string[]) td.GetRowNames();

            MakeListDialog dlg = new MakeListDialog();
            // Suggested name carries the row count, e.g. 12 rows gives "List12".
            dlg.SetData( "List" + itemNames.Length );
            if( dlg.ShowDialog()== DialogResult.OK )
            {
                MakeList( itemNames, dlg.ListName );
            }
            dlg.Dispose();
        }

        /// <summary>
        /// Builds the list from the annotation rows shown at the moment of the click.
        /// </summary>
        private void LL_MakeList_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            MakeListFromSelection();
        }
    }
}

/*
 * Finds the rows of a matrix that lie closest to one chosen row and shows them, nearest first, in
 * a table with their distances. SetData supplies the matrix and the row name, and Load fills the
 * distance choices. Clicking the search link runs SearchNeighbor inside a ProgressDialog, which
 * measures every row against the chosen one, sorts them, keeps the first N and hands back a table.
 * That table fills the viewer and enables OK. The caller then reads ListName, SaveForProject,
 * SelectListInViewer and NeighborNames.
 */
namespace ZALTERO.GUI.ArrayViewerHelper
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using ZALTERO.Collections;
    using ZALTERO.Projects;
    using ZALTERO.Statistics;
    using ZALTERO.Statistics.Multivariate;

    /// <summary>
    /// Dialog used to search the neighbors of an array variable
    /// </summary>
    public class ArrayVariableSearchNeighborDialog : ZALTERO.GUI.StandardDialog
    {
        /// <summary>
        /// Matrix supplied by SetData. SearchNeighbor measures its rows and builds the result from
        /// its RowInfo, so SetData must run before any search.
        /// </summary>
        private MatrixData data;
        private string variableName;
        /// <summary>
        /// Position of variableName among the rows, looked up once in SetData and used as the
        /// reference row for every distance.
        /// </summary>
        private int variableIndex;
        /// <summary>
        /// Filled in Load from the numeric distances. Its order is the order of the combo items,
        /// which SearchNeighbor relies on.
        /// </summary>
        private IDistanceMeasure[] distanceMeasures;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox GB_Option;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown NUD_NeighborNo;
        private System.Windows.Forms.ComboBox CB_DistanceMeasure;
        private System.Windows.Forms.CheckBox KB_SaveForProject;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Shows the table from the latest successful search, and NeighborNames reads its row
        /// names.
        /// </summary>
        private JTableView resultViewer;
        private System.Windows.Forms.TextBox TB_ListName;
        private System.Windows.Forms.LinkLabel LL_Search;

        /// <summary>
        /// Indicates whether the neighbor list is saved in the project
        /// </summary>
        public bool SaveForProject
        {
            get
            {
                return this.KB_SaveForProject.Checked;
            }
        }

        /// <summary>
        /// Indicate whether the neighbor list is selected in the viewer
        /// </summary>
        public bool SelectListInViewer
        {
            get
            {
                // Backed by the checkbox named for cache, which starts checked.
                return this.KB_SaveInCache.Checked;
            }
        }
        /// <summary>
        /// Gets the list name 
        /// </summary>
        public string ListName
        {
            get
            {
                // Leading and trailing spaces are dropped, so " x.N10 " comes back as "x.N10".
                return this.TB_ListName.Text.Trim();
            }
        }

        /// <summary>
        /// Row names of the table last shown in resultViewer, which after a search are the kept
        /// rows in the order SearchNeighbor returned them.
        /// </summary>
        public string[] NeighborNames
        {
            get
            {
                return (string[])this.resultViewer.TableData.GetRowNames();
            }
        }

        private System.Windows.Forms.CheckBox KB_SaveInCache;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initialize the search neighbor dialog
        /// </summary>
        public ArrayVariableSearchNeighborDialog()
        {
            this.InitializeComponent();

        }

        /// <summary>
        /// Must be called before the dialog runs a search. It stores the matrix and row name,
        /// resolves the row position, and seeds the list name and caption.
        /// </summary>
        public void SetData(MatrixData md, string variableName)
        {
            this.data = md;
            this.variableName = variableName;
            this.variableIndex = md.IndexOfRow(variableName);
            // The suffix matches the spinner's default of 10, and ValueChanged keeps it in step.
            this.TB_ListName.Text = variableName + ".N10";
            this.Text = "Search Neighbors(" + variableName + ")";
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.GB_Option = new System.Windows.Forms.GroupBox();
            this.TB_ListName = new System.Windows.Forms.TextBox();
            this.KB_SaveForProject = new System.Windows.Forms.CheckBox();
            this.CB_DistanceMeasure = new System.Windows.Forms.ComboBox();
            this.NUD_NeighborNo = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.KB_SaveInCache = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.LL_Search = new System.Windows.Forms.LinkLabel();
            this.resultViewer = new ZALTERO.GUI.JTableView();
            this.GB_Option.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_NeighborNo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resultViewer)).BeginInit();
            this.SuspendLayout();
            // 
            // B_OK
            // 
            this.B_OK.Enabled = false;
            this.B_OK.Location = new System.Drawing.Point(44, 392);
            this.B_OK.Name = "B_OK";
            // 
            // B_Cancel
            // 
            this.B_Cancel.Location = new System.Drawing.Point(140, 392);
            this.B_Cancel.Name = "B_Cancel";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "Neighbor number";
            // 
            // GB_Option
            // 
            this.GB_Option.Controls.Add(this.TB_ListName);
            this.GB_Option.Controls.Add(this.KB_SaveForProject);
            this.GB_Option.Controls.Add(this.CB_DistanceMeasure);
            this.GB_Option.Controls.Add(this.NUD_NeighborNo);
            this.GB_Option.Controls.Add(this.label1);
            this.GB_Option.Controls.Add(this.label2);
            this.GB_Option.Controls.Add(this.KB_SaveInCache);
            this.GB_Option.Controls.Add(this.label3);
            this.GB_Option.Location = new System.Drawing.Point(8, 8);
            this.GB_Option.Name = "GB_Option";
            this.GB_Option.Size = new System.Drawing.Size(240, 176);
            this.GB_Option.TabIndex = 3;
            this.GB_Option.TabStop = false;
            this.GB_Option.Text = "Option";
            // 
            // TB_ListName
            // 
            this.TB_ListName.Location = new System.Drawing.Point(120, 88);
            this.TB_ListName.Name = "TB_ListName";
            this.TB_ListName.Size = new System.Drawing.Size(104, 20);
            this.TB_ListName.TabIndex = 5;
            this.TB_ListName.Text = "";
            // 
            // KB_SaveForProject
            // 
            this.KB_SaveForProject.Location = new System.Drawing.Point(11, 144);
            this.KB_SaveForProject.Name = "KB_SaveForProject";
            this.KB_SaveForProject.Size = new System.Drawing.Size(206, 24);
            this.KB_SaveForProject.TabIndex = 4;
            this.KB_SaveForProject.Text = "Save list for the project";
            // 
            // CB_DistanceMeasure
            // 
            this.CB_DistanceMeasure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_DistanceMeasure.Location = new System.Drawing.Point(120, 56);
            this.CB_DistanceMeasure.Name = "CB_DistanceMeasure";
            this.CB_DistanceMeasure.Size = new System.Drawing.Size(104, 21);
            this.CB_DistanceMeasure.TabIndex = 3;
            // 
            // NUD_NeighborNo
            // 
            this.NUD_NeighborNo.Location = new System.Drawing.Point(120, 24);
            this.NUD_NeighborNo.Name = "NUD_NeighborNo";
            this.NUD_NeighborNo.Size = new System.Drawing.Size(104, 20);
            this.NUD_NeighborNo.TabIndex = 2;
            this.NUD_NeighborNo.Value = new System.Decimal(new int[] {
                                                                         10,
                                                                         0,
                                                                         0,
                                                                         0});
            this.NUD_NeighborNo.ValueChanged += new System.EventHandler(this.NUD_NeighborNo_ValueChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(9, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "Distance measure";
            // 
            // KB_SaveInCache
            // 
            this.KB_SaveInCache.Checked = true;
            this.KB_SaveInCache.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_SaveInCache.Location = new System.Drawing.Point(11, 116);
            this.KB_SaveInCache.Name = "KB_SaveInCache";
            this.KB_SaveInCache.Size = new System.Drawing.Size(141, 24);
            this.KB_SaveInCache.TabIndex = 4;
            this.KB_SaveInCache.Text = "Select list in viewer";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(10, 90);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 23);
            this.label3.TabIndex = 1;
            this.label3.Text = "List name";
            // 
            // LL_Search
            // 
            this.LL_Search.Location = new System.Drawing.Point(90, 192);
            this.LL_Search.Name = "LL_Search";
            this.LL_Search.TabIndex = 4;
            this.LL_Search.TabStop = true;
            this.LL_Search.Text = "Search now";
            this.LL_Search.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Search_LinkClicked);
            // 
            // resultViewer
            // 
            this.resultViewer.AllowSorting = false;
            this.resultViewer.BackgroundColor = System.Drawing.Color.White;
            this.resultViewer.CaptionVisible = false;
            this.resultViewer.DataMember = "";
            this.resultViewer.GridLineColor = System.Drawing.Color.DarkGray;
            this.resultViewer.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.resultViewer.Location = new System.Drawing.Point(8, 219);
            this.resultViewer.Name = "resultViewer";
            this.resultViewer.ReadOnly = true;
            this.resultViewer.RowHeadersVisible = false;
            this.resultViewer.Size = new System.Drawing.Size(240, 160);
            this.resultViewer.TabIndex = 5;
            // 
            // ArrayVariableSearchNeighborDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(258, 424);
            this.Controls.Add(this.resultViewer);
            this.Controls.Add(this.LL_Search);
            this.Controls.Add(this.GB_Option);
            this.Name = "ArrayVariableSearchNeighborDialog";
            this.Text = "Search Neighbors";
            this.Load += new System.EventHandler(this.ArrayVariableSearchNeighborDialog_Load);
            this.Controls.SetChildIndex(this.GB_Option, 0);
            this.Controls.SetChildIndex(this.LL_Search, 0);
            this.Controls.SetChildIndex(this.resultViewer, 0);
            this.Controls.SetChildIndex(this.B_Cancel, 0);
            this.Controls.SetChildIndex(this.B_OK, 0);
            this.GB_Option.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.NUD_NeighborNo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resultViewer)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void ArrayVariableSearchNeighborDialog_Load(object sender, System.EventArgs e)
        {
            // Each measure's Name becomes one combo item, in array order.
            distanceMeasures = DistanceMeasures.GetNumericDistances();
            string[] items = new string[distanceMeasures.Length];
            for (int i = 0;i<distanceMeasures.Length;i++)
                items[i] = distanceMeasures[i].Name;
            UIFunctions.SetItems(CB_DistanceMeasure, items);
            // Needs at least one numeric distance measure, and the first one is the default.
            CB_DistanceMeasure.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs under ProgressDialog as the AnalysisHandler. The TableData it returns is what
        /// LL_Search_LinkClicked reads back as dialog.Result[0].
        /// </summary>
        private object SearchNeighbor(ILogger logger, object sender)
        {
            logger.WriteLine("Search through the dataset for neighbors.");
            // Every row is measured against the chosen row, including that row itself. With no
            // rows, N is 0 and the table is empty.
            double[] dist = new double[data.Rows];
            // The combo items were filled in the same order as distanceMeasures at Load, so the
            // selected index picks the matching measure.
            IDistanceMeasure measure = distanceMeasures[CB_DistanceMeasure.SelectedIndex];
            for (int i = 0; i < dist.Length; i++)
            {
                // Both rows are cast to double[] and wrapped in NObservation, and the reference
                // row is rebuilt on each pass.
                dist[i] = measure.GetDistance(new NObservation((double[])data.Row(i)), new NObservation((double[])data.Row(variableIndex)));
                // Integer percent: with 50 rows, i = 25 reports 26*100/50 = 52, and the last row
                // reports 100.
                logger.SetProgress((i + 1) * 100 / dist.Length);
            }
            // Functions.Sort yields row indices in distance order. The Distance column below takes
            // the first N entries of dist, so it matches those rows only while dist is in that
            // same order.
            int[] index = Functions.Sort(dist);
            // Caps the count at the row total: asking for 10 neighbours of a 6-row matrix gives 6.
            int N = Math.Min(dist.Length, (int)NUD_NeighborNo.Value);
            // Keeps the first N sorted indices, which are the N closest rows. With N = 3 and an
            // order of 4, 0, 7, 2, the kept rows are 4, 0 and 7.
            index = (int[])Functions.SubArray(index, new Subset(N));
            // Builds a table of the kept rows' info, in the kept order.
            TableData result = data.RowInfo.GetSubTable(SubTableType.SubRows, new Subset(index)).ToTableData();
            // Inserting at column 0 puts Distance before the row info columns.
            result.InsertColumn(0, new TDNumericColumn("Distance", Functions.SubArray(dist, new Subset(N))));
            return result;
        }

        private void LL_Search_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // ProgressDialog calls SearchNeighbor and holds its return value for the checks below.
            ProgressDialog dialog = new ProgressDialog(new AnalysisHandler(SearchNeighbor), null);
            // A cancelled run, or one with no result, leaves the viewer and the OK button as they
            // were.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (dialog.ResultAvailable)
                {
                    resultViewer.SetData((TableData)dialog.Result[0]);
                    // OK starts disabled in the designer and is enabled only once a search returns
                    // a table.
                    this.B_OK.Enabled = true;
                }
            }
            // Disposed on every path once its result has been read.
            dialog.Dispose();
        }

        /// <summary>
        /// With variable x and a new value of 25, the name becomes x.N25.
        /// </summary>
        private void NUD_NeighborNo_ValueChanged(object sender, System.EventArgs e)
        {
            // Rewrites the name on every change, discarding any name typed before.
            this.TB_ListName.Text = variableName + ".N" + (int)NUD_NeighborNo.Value;

        }
    }
}

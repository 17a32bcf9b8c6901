/*
 * A user control that shows an array viewer's listed data as a read-only table and keeps row
 * selection in step with that viewer in both directions. SetViewer must run before ShowData or
 * RefreshSelection, because both read from the stored viewer. ShowData pulls matrix data from the
 * viewer, converts it to table form and reapplies the selection. Row selections made in the table
 * flow back to the viewer through SelectMultiple.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALTERO.Statistics;

namespace ZALTERO.GUI.ArrayViewerHelper
{
    public class ArrayVariableMatrixControl : UserControl
    {
        private System.ComponentModel.Container components = null;
        private MatrixData data;
        private ZALTERO.Projects.Project project;
        private ArrayVariableControl viewer;
        private JTableView dataViewer;
        public ArrayVariableMatrixControl() => InitializeComponent();

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not when called from
            // the finalizer.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataViewer = new ZALTERO.GUI.JTableView();
            ((System.ComponentModel.ISupportInitialize)(this.dataViewer)).BeginInit();
            this.SuspendLayout();
            // 
            // dataViewer
            // 
            this.dataViewer.AllowSorting = false;
            this.dataViewer.BackgroundColor = System.Drawing.Color.White;
            this.dataViewer.CaptionBackColor = System.Drawing.SystemColors.Info;
            this.dataViewer.CaptionForeColor = System.Drawing.Color.DarkBlue;
            this.dataViewer.CaptionText = "Variable Data";
            this.dataViewer.CaptionVisible = false;
            this.dataViewer.DataMember = "";
            this.dataViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataViewer.GridLineColor = System.Drawing.Color.DarkGray;
            this.dataViewer.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataViewer.Location = new System.Drawing.Point(0, 0);
            this.dataViewer.Name = "dataViewer";
            this.dataViewer.ReadOnly = true;
            this.dataViewer.RowHeadersVisible = false;
            this.dataViewer.SelectionMode = TableSelectionMode.SelectRow;
            this.dataViewer.Size = new System.Drawing.Size(800, 600);
            this.dataViewer.TabIndex = 2;
            this.dataViewer.TableSelectionChanged += new ZALTERO.GUI.TableSelectionChangedEventHandler(this.dataViewer_TableSelectionChanged);
            // 
            // ArrayVariableMatrixControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.dataViewer);
            this.Name = "ArrayVariableMatrixControl";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.dataViewer)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Caches the viewer's data and project and keeps the viewer for later calls; nothing is
        /// redrawn until ShowData runs.
        /// </summary>
        public void SetViewer(ArrayVariableControl viewer, ZALTERO.Collections.Dictionary dic)
        {
            data = viewer.Data;
            project = viewer.Project;
            this.viewer = viewer;
        }
        public void RefreshSelection()
        {
            // Select the proper table rows
            //
            int[] index = viewer.GetSelectedIndices();
            dataViewer.SelectRows(false, index);

            // Highlight a specific data row
            //
            int idx = viewer.GetHighlightedIndex(ArrayVariableControl.IndexType.List);
            if (idx > 0)
                dataViewer.ScrollToRow(false, idx);
        }
        public void ShowData()
        {
            // Get the highlighted indices
            //
            int idx = viewer.GetHighlightedIndex(ArrayVariableControl.IndexType.Data);

            // Retrieve the listed data from the viewer control
            //
            MatrixData mdata = viewer.GetListedData(false, false, -1);
            // A null result empties the table, and the selection is still reapplied afterwards in
            // either case.
            if (mdata == null) dataViewer.ClearData();
            else
            {
                // Convert data to TableData and show them
                //
                ZALTERO.Collections.TableData tdata = mdata.ToTableData();
                // Labels the row-header column before the table is handed to the grid.
                tdata.RowHeader = "Variable";
                dataViewer.SetData(tdata);
            }

            // Refresh selected rows
            //
            RefreshSelection();
        }
        /// <summary>
        /// Synchronizes the viewer with the array viewer
        /// </summary>
        private void dataViewer_TableSelectionChanged(object sender,
            TableSelectionChangedEventArgs e)
        {
            // Synchronize the viewer controls...
            viewer.SelectMultiple(false, e.SelectedRows);
        }
    }
}

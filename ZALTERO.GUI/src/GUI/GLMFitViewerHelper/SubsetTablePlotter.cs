/*
 * Shows a matrix whose cells hold Subset values, drawing each subset's length as a centered count.
 * Data must come in through the SubsetBlockData overload of SetData, which keeps it and hands it
 * to the base plotter. OpenInExcel turns those counts into a TableData, column by column, and
 * takes its row keys from the row names or a chosen row-info rope.
 */
namespace ZALTERO.GUI.GLMFitViewerHelper
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using ZALTERO.Collections;
    using ZALTERO.Statistics;

    public class SubsetTablePlotter : MatrixPlotter
    {
        public void SetData(SubsetBlockData sbd)
        {
            // A null argument is ignored, so any earlier data stays in place.
            if (sbd == null) return;
            data = sbd;
            base.SetData(data);
        }

        /// <summary>
        /// Untyped block data is refused, so DrawCell and OpenInExcel can cast every cell to
        /// Subset.
        /// </summary>
        public override void SetData(BlockData bd)
        {            
            throw new Exception("This method is not allowed to be called.");
        }

        public Rope RowNames
        {
            get { return data.RowNames; }
        }

        public Rope ColumnNames
        {
            get { return data.ColumnNames; }
        }

        //Methods
        //==================================================
        //Constructors

        public SubsetTablePlotter()
        {
            InitializeComponent();
            CellSize = new Size(40, 20);
            maxRowLabelLength = 400;
        }

        private void InitializeComponent()
        {

            ((System.ComponentModel.ISupportInitialize)(this.matrixView)).BeginInit();
            // 
            // SubsetTablePlotter
            // 
            this.Name = "SubsetTablePlotter";
            this.hsb.Name = "hsb";
            this.vsb.Name = "vsb";
            this.matrixView.Name = "matrixView";
            this.leftPanel.Name = "leftPanel";
            this.topPanel.Name = "topPanel";

            ((System.ComponentModel.ISupportInitialize)(this.matrixView)).EndInit();
        }

        //Protected Methods
        //========================================
        //Base Class Overloads

        public override void DrawCell(Graphics g, Rectangle bounds, int row, int col)
        {          
            int i;
              
            if (data == null) return;

            // The background is filled before the empty check, so a cell with an empty subset is
            // still drawn blank.
            g.FillRectangle(new SolidBrush(cellBackColor), bounds);
                 
            Subset content = (Subset)data.GetValue(row,col);
            if (content.Length == 0)
                 return;

            i = content.Length;

            SizeF iSs = g.MeasureString(i.ToString(), cellFont);
            // Centers the text; if the text is wider than the cell it starts at the left edge. For
            // a 40-wide cell and text 12 wide, the offset is 14.
            float iX = bounds.Left + ((iSs.Width > bounds.Width) ? 0 : ((float)(bounds.Width - iSs.Width) / 2));
            float iY = bounds.Top + ((iSs.Height > bounds.Height) ? 0 : ((float)(bounds.Height - iSs.Height) / 2));

            g.DrawString(i.ToString(), cellFont, new SolidBrush(CellForeColor), new PointF(iX, iY));

            // Under multiple selection the cell is overlaid with selectionColor; otherwise it gets
            // a 2-pixel blue outline, shrunk by one pixel to stay inside the bounds.
            if (selected[row, col])
                if (multipleSelection)
                    g.FillRectangle(new SolidBrush(selectionColor), bounds);
                else
                    g.DrawRectangle(new Pen(Color.Blue, (float)2.0), bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }

        public void OpenInExcel()
        {
            double[] nums;
            TableData tempSD = new TableData();

            for (int i = 0; i < data.Cols; i++)
            {
                nums = new double[data.Rows];
                for (int j = 0; j < nums.Length; j++)
                    nums[j] = ((Subset)data.GetValue(j, i)).Length;
                tempSD.AddColumn(new TDNumericColumn(data.GetColumnName(i), nums));
            }

            // A negative rowLabelIndex means the row names serve as the keys.
            tempSD.SetRowKeys((string[])(rowLabelIndex < 0 ? data.RowNames : data.RowInfo.GetRope(rowLabelIndex)));
        }
    }
}

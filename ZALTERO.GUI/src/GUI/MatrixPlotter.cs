using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.Microsoft;

namespace ZALTERO.GUI
{
	/// <summary>
	/// What a click selects in a cell grid: the whole row or the one cell.
	/// </summary>
	public enum TableSelectionMode
	{
		SelectRow,
		SelectCell
	}

	public delegate void CellClickEventHandler(object sender, CellClickEventArgs e);

	/// <summary>
	/// The cell that was clicked.
	/// </summary>
	public class CellClickEventArgs : EventArgs
	{
		private int row, column;

		public CellClickEventArgs(int row, int column)
		{
			this.row = row;
			this.column = column;
		}

		public int Row
		{
			get { return row; }
		}

		public int Column
		{
			get { return column; }
		}
	}

	public delegate void TableSelectionChangedEventHandler(object sender, TableSelectionChangedEventArgs e);

	/// <summary>
	/// The rows that hold a selection after the user changed it.
	/// </summary>
	public class TableSelectionChangedEventArgs : EventArgs
	{
		private int[] selectedRows;

		public TableSelectionChangedEventArgs(int[] selectedRows)
		{
			this.selectedRows = selectedRows;
		}

		public int[] SelectedRows
		{
			get { return selectedRows; }
		}
	}

	/// <summary>
	/// Draws a BlockData as a grid of cells, row labels on the left and column labels, turned by
	/// VerticalTextRotation, on top, with scroll bars. A click selects a row or a cell (with Ctrl, and
	/// MultipleSelection, it adds to the selection) and raises CellClick and TableSelectionChanged.
	/// Subclasses draw the cells their way by overriding DrawCell.
	/// </summary>
	public class MatrixPlotter : UserControl
	{
		#region Fields
		protected BlockData data = null;
		protected bool[,] selected = new bool[0, 0];
		protected Font cellFont = new Font("Tahoma", 8F);
		protected Color cellBackColor = Color.White;
		protected Color cellForeColor = Color.Black;
		protected Color gridLineColor = Color.Silver;
		protected Color selectionColor = Color.FromArgb(30, 0, 0, 255);
		protected Size cellSize = new Size(15, 15);
		protected int leftGap = 80;
		protected int topGap = 80;
		protected int precision = 2;
		protected int rowLabelIndex = -1;
		protected int columnLabelIndex = -1;
		/// <summary>
		/// The widest gap AutoGaps gives to the labels.
		/// </summary>
		protected int maxRowLabelLength = 200;
		protected float verticalTextRotation = 90;
		protected bool autoGaps = false;
		protected bool highQuality = false;
		protected bool multipleSelection = false;
		protected bool showColumnLabels = true;
		protected bool showRowLabels = true;
		protected bool showGridBorder = false;
		protected bool showGridLine = false;
		protected bool showToolTip = false;
		protected bool showValue = false;
		protected TableSelectionMode selectionMode = TableSelectionMode.SelectRow;

		protected HScrollBar hsb;
		protected VScrollBar vsb;
		protected PictureBox matrixView;
		protected Panel leftPanel;
		protected Panel topPanel;
		private ToolTip toolTip;
		private Point toolTipCell = new Point(-1, -1);
		#endregion

		public event CellClickEventHandler CellClick;
		public event TableSelectionChangedEventHandler TableSelectionChanged;

		public MatrixPlotter()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.hsb = new System.Windows.Forms.HScrollBar();
			this.vsb = new System.Windows.Forms.VScrollBar();
			this.matrixView = new System.Windows.Forms.PictureBox();
			this.leftPanel = new System.Windows.Forms.Panel();
			this.topPanel = new System.Windows.Forms.Panel();
			this.toolTip = new System.Windows.Forms.ToolTip();
			((System.ComponentModel.ISupportInitialize)(this.matrixView)).BeginInit();
			this.SuspendLayout();
			// 
			// hsb
			// 
			this.hsb.Name = "hsb";
			this.hsb.ValueChanged += new System.EventHandler(this.ScrollBar_ValueChanged);
			// 
			// vsb
			// 
			this.vsb.Name = "vsb";
			this.vsb.ValueChanged += new System.EventHandler(this.ScrollBar_ValueChanged);
			// 
			// matrixView
			// 
			this.matrixView.BackColor = System.Drawing.Color.White;
			this.matrixView.Name = "matrixView";
			this.matrixView.Paint += new System.Windows.Forms.PaintEventHandler(this.matrixView_Paint);
			this.matrixView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.matrixView_MouseDown);
			this.matrixView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.matrixView_MouseMove);
			// 
			// leftPanel
			// 
			this.leftPanel.BackColor = System.Drawing.Color.White;
			this.leftPanel.Name = "leftPanel";
			this.leftPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.leftPanel_Paint);
			// 
			// topPanel
			// 
			this.topPanel.BackColor = System.Drawing.Color.White;
			this.topPanel.Name = "topPanel";
			this.topPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.topPanel_Paint);
			// 
			// MatrixPlotter
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.matrixView);
			this.Controls.Add(this.leftPanel);
			this.Controls.Add(this.topPanel);
			this.Controls.Add(this.hsb);
			this.Controls.Add(this.vsb);
			this.Name = "MatrixPlotter";
			this.Size = new System.Drawing.Size(300, 300);
			((System.ComponentModel.ISupportInitialize)(this.matrixView)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		public bool AutoGaps
		{
			get { return autoGaps; }
			set { autoGaps = value; RefreshPlot(); }
		}

		public Color CellBackColor
		{
			get { return cellBackColor; }
			set { cellBackColor = value; RefreshPlot(); }
		}

		public Font CellFont
		{
			get { return cellFont; }
			set { cellFont = value; RefreshPlot(); }
		}

		public Color CellForeColor
		{
			get { return cellForeColor; }
			set { cellForeColor = value; RefreshPlot(); }
		}

		public Size CellSize
		{
			get { return cellSize; }
			set { cellSize = new Size(Math.Max(1, value.Width), Math.Max(1, value.Height)); RefreshPlot(); }
		}

		/// <summary>
		/// The column of the column information whose values label the columns; -1 for the names.
		/// </summary>
		public int ColumnLabelIndex
		{
			get { return columnLabelIndex; }
			set { columnLabelIndex = value; RefreshPlot(); }
		}

		public Color GridLineColor
		{
			get { return gridLineColor; }
			set { gridLineColor = value; RefreshPlot(); }
		}

		/// <summary>
		/// Draws with anti-aliasing.
		/// </summary>
		public bool HighQuality
		{
			get { return highQuality; }
			set { highQuality = value; RefreshPlot(); }
		}

		/// <summary>
		/// The width of the row labels.
		/// </summary>
		public int LeftGap
		{
			get { return leftGap; }
			set { leftGap = value; RefreshPlot(); }
		}

		/// <summary>
		/// The height of the column labels.
		/// </summary>
		public int TopGap
		{
			get { return topGap; }
			set { topGap = value; RefreshPlot(); }
		}

		public bool MultipleSelection
		{
			get { return multipleSelection; }
			set { multipleSelection = value; RefreshPlot(); }
		}

		/// <summary>
		/// The decimals a value is shown with.
		/// </summary>
		public int Precision
		{
			get { return precision; }
			set { precision = value; RefreshPlot(); }
		}

		/// <summary>
		/// The column of the row information whose values label the rows; -1 for the names.
		/// </summary>
		public int RowLabelIndex
		{
			get { return rowLabelIndex; }
			set { rowLabelIndex = value; if(data != null && autoGaps) SetAutoGaps(); RefreshPlot(); }
		}

		public Color SelectionColor
		{
			get { return selectionColor; }
			set { selectionColor = value; RefreshPlot(); }
		}

		public TableSelectionMode SelectionMode
		{
			get { return selectionMode; }
			set { selectionMode = value; }
		}

		public bool ShowColumnLabels
		{
			get { return showColumnLabels; }
			set { showColumnLabels = value; RefreshPlot(); }
		}

		public bool ShowRowLabels
		{
			get { return showRowLabels; }
			set { showRowLabels = value; RefreshPlot(); }
		}

		public bool ShowGridBorder
		{
			get { return showGridBorder; }
			set { showGridBorder = value; RefreshPlot(); }
		}

		public bool ShowGridLine
		{
			get { return showGridLine; }
			set { showGridLine = value; RefreshPlot(); }
		}

		public bool ShowToolTip
		{
			get { return showToolTip; }
			set { showToolTip = value; toolTip.SetToolTip(matrixView, null); toolTipCell = new Point(-1, -1); }
		}

		/// <summary>
		/// Writes each cell's value in it.
		/// </summary>
		public bool ShowValue
		{
			get { return showValue; }
			set { showValue = value; RefreshPlot(); }
		}

		/// <summary>
		/// The angle of the column labels, 90 for upright.
		/// </summary>
		public float VerticalTextRotation
		{
			get { return verticalTextRotation; }
			set { verticalTextRotation = value; RefreshPlot(); }
		}

		public int Rows
		{
			get { return data == null ? 0 : data.Rows; }
		}

		public int Cols
		{
			get { return data == null ? 0 : data.Cols; }
		}
		#endregion

		#region Data
		public virtual void SetData(BlockData bd)
		{
			Show(bd);
		}

		public void ClearData()
		{
			Show(null);
		}

		private void Show(BlockData bd)
		{
			data = bd;
			selected = new bool[Rows, Cols];
			if(data != null && autoGaps)
				SetAutoGaps();
			vsb.Value = 0;
			hsb.Value = 0;
			RefreshPlot();
		}

		/// <summary>
		/// The label of the row: its name, or its value in the RowLabelIndex column of the row
		/// information.
		/// </summary>
		public string GetRowLabel(int row)
		{
			if(rowLabelIndex < 0 || data.RowInfo == null || rowLabelIndex >= data.RowInfo.Cols)
				return data.GetRowName(row);
			return Convert.ToString(data.RowInfo[row, rowLabelIndex]);
		}

		/// <summary>
		/// The label of the column: its name, or its value in the ColumnLabelIndex column of the
		/// column information.
		/// </summary>
		public string GetColumnLabel(int col)
		{
			if(columnLabelIndex < 0 || data.ColumnInfo == null || columnLabelIndex >= data.ColumnInfo.Cols)
				return data.GetColumnName(col);
			return Convert.ToString(data.ColumnInfo[col, columnLabelIndex]);
		}

		/// <summary>
		/// The text of a cell: a number with Precision decimals, or the value's text.
		/// </summary>
		protected virtual string GetCellText(int row, int col)
		{
			object value = data.GetValue(row, col);
			if(value is double)
				return ((double)value).ToString("F" + precision);
			return Convert.ToString(value);
		}

		/// <summary>
		/// The shown matrix as a table, labelled as shown: numbers where the cells hold numbers.
		/// </summary>
		protected virtual TableData ToTableData()
		{
			TableData table = new TableData();
			for(int c = 0; c < Cols; c++)
			{
				string[] texts = new string[Rows];
				double[] numbers = new double[Rows];
				bool numeric = true;
				for(int r = 0; r < Rows; r++)
				{
					object value = data.GetValue(r, c);
					texts[r] = Convert.ToString(value);
					if(numeric && value is IConvertible && !(value is string))
						numbers[r] = Convert.ToDouble(value);
					else
						numeric = false;
				}
				if(numeric)
					table.AddColumn(new TDNumericColumn(GetColumnLabel(c), numbers));
				else
					table.AddColumn(new TDStringColumn(GetColumnLabel(c), texts));
			}
			string[] rowLabels = new string[Rows];
			for(int r = 0; r < Rows; r++)
				rowLabels[r] = GetRowLabel(r);
			table.SetRowKeys(rowLabels);
			table.Name = data.Name;
			return table;
		}

		public void OpenInEditor()
		{
			if(data != null)
				ToTableData().OpenInEditor();
		}

		public void OpenInExcel()
		{
			if(data != null)
				ExcelFile.Open(ToTableData());
		}
		#endregion

		#region Selection
		public void ClearSelection()
		{
			selected = new bool[Rows, Cols];
			matrixView.Invalidate();
		}

		public bool IsCellSelected(int row, int col)
		{
			return selected[row, col];
		}

		/// <summary>
		/// Selects the cell; without append the previous selection is cleared first.
		/// </summary>
		public void SelectCell(bool append, int row, int col)
		{
			if(!append)
				selected = new bool[Rows, Cols];
			selected[row, col] = true;
			matrixView.Invalidate();
		}

		/// <summary>
		/// Selects every cell of the row; without append the previous selection is cleared first.
		/// </summary>
		public void SelectRow(bool append, int row)
		{
			SelectRows(append, new int[] { row });
		}

		public void SelectRows(bool append, int[] rows)
		{
			if(!append)
				selected = new bool[Rows, Cols];
			foreach(int row in rows)
				for(int c = 0; c < Cols; c++)
					selected[row, c] = true;
			matrixView.Invalidate();
		}

		/// <summary>
		/// The rows that hold a selected cell, in order.
		/// </summary>
		public int[] GetSelectedRows()
		{
			IntList rows = new IntList();
			for(int r = 0; r < Rows; r++)
				for(int c = 0; c < Cols; c++)
					if(selected[r, c])
					{
						rows.Add(r);
						break;
					}
			return rows.ToArray();
		}

		/// <summary>
		/// Scrolls the row into view, and selects it when select is true.
		/// </summary>
		public void ScrollToRow(bool select, int row)
		{
			if(row < 0 || row >= Rows)
				return;
			int visible = Math.Max(1, matrixView.Height / cellSize.Height);
			if(row < vsb.Value || row >= vsb.Value + visible)
				vsb.Value = Math.Max(0, Math.Min(row, vsb.Maximum - vsb.LargeChange + 1));
			if(select)
				SelectRow(false, row);
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Draws one cell into its bounds: its background, its value when ShowValue is set, and the
		/// selection.
		/// </summary>
		public virtual void DrawCell(Graphics g, Rectangle bounds, int row, int col)
		{
			g.FillRectangle(new SolidBrush(cellBackColor), bounds);
			if(showValue)
				DrawText(g, bounds, GetCellText(row, col));
			DrawSelection(g, bounds, row, col);
		}

		/// <summary>
		/// Writes the text in the middle of the bounds.
		/// </summary>
		protected void DrawText(Graphics g, Rectangle bounds, string text)
		{
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			g.DrawString(text, cellFont, new SolidBrush(cellForeColor), bounds, format);
		}

		/// <summary>
		/// Marks a selected cell: filled with the selection colour under multiple selection, else
		/// outlined.
		/// </summary>
		protected void DrawSelection(Graphics g, Rectangle bounds, int row, int col)
		{
			if(!selected[row, col])
				return;
			if(multipleSelection)
				g.FillRectangle(new SolidBrush(selectionColor), bounds);
			else
				g.DrawRectangle(new Pen(Color.Blue, 2F), bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		}

		/// <summary>
		/// Fits the gaps to the longest labels, up to maxRowLabelLength.
		/// </summary>
		private void SetAutoGaps()
		{
			Graphics g = CreateGraphics();
			float rowWidth = 0, colWidth = 0;
			for(int r = 0; r < Rows; r++)
				rowWidth = Math.Max(rowWidth, g.MeasureString(GetRowLabel(r), cellFont).Width);
			for(int c = 0; c < Cols; c++)
				colWidth = Math.Max(colWidth, g.MeasureString(GetColumnLabel(c), cellFont).Width);
			double angle = verticalTextRotation * Math.PI / 180;
			float colHeight = (float)(colWidth * Math.Abs(Math.Sin(angle)) + cellFont.Height * Math.Abs(Math.Cos(angle)));
			g.Dispose();
			leftGap = Math.Min(maxRowLabelLength, (int)rowWidth + 8);
			topGap = Math.Min(maxRowLabelLength, (int)colHeight + 8);
		}

		/// <summary>
		/// Lays out the labels, the cells and the scroll bars, and draws them again.
		/// </summary>
		protected void RefreshPlot()
		{
			int left = showRowLabels ? leftGap : 8;
			int top = showColumnLabels ? topGap : 8;
			int width = Math.Max(0, ClientSize.Width - left - vsb.Width);
			int height = Math.Max(0, ClientSize.Height - top - hsb.Height);
			topPanel.SetBounds(left, 0, width, top);
			leftPanel.SetBounds(0, top, left, height);
			matrixView.SetBounds(left, top, width, height);
			vsb.SetBounds(left + width, top, vsb.Width, height);
			hsb.SetBounds(left, top + height, width, hsb.Height);
			SetScrollBar(vsb, Rows, height / cellSize.Height);
			SetScrollBar(hsb, Cols, width / cellSize.Width);
			matrixView.Invalidate();
			leftPanel.Invalidate();
			topPanel.Invalidate();
		}

		private static void SetScrollBar(ScrollBar sb, int count, int visible)
		{
			visible = Math.Max(1, visible);
			sb.Minimum = 0;
			sb.Maximum = Math.Max(0, count - 1);
			sb.LargeChange = visible;
			sb.SmallChange = 1;
			sb.Enabled = count > visible;
			if(sb.Value > Math.Max(0, count - visible))
				sb.Value = Math.Max(0, count - visible);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			RefreshPlot();
		}

		private void ScrollBar_ValueChanged(object sender, EventArgs e)
		{
			matrixView.Invalidate();
			leftPanel.Invalidate();
			topPanel.Invalidate();
		}

		protected void SetQuality(Graphics g)
		{
			g.SmoothingMode = highQuality ? SmoothingMode.AntiAlias : SmoothingMode.Default;
			g.TextRenderingHint = highQuality ? System.Drawing.Text.TextRenderingHint.AntiAlias : System.Drawing.Text.TextRenderingHint.SystemDefault;
		}

		private void matrixView_Paint(object sender, PaintEventArgs e)
		{
			if(data == null)
				return;
			SetQuality(e.Graphics);
			DrawCells(e.Graphics, vsb.Value, hsb.Value, Math.Min(Rows, vsb.Value + matrixView.Height / cellSize.Height + 1),
				Math.Min(Cols, hsb.Value + matrixView.Width / cellSize.Width + 1));
		}

		private void leftPanel_Paint(object sender, PaintEventArgs e)
		{
			if(data == null || !showRowLabels)
				return;
			SetQuality(e.Graphics);
			DrawRowLabels(e.Graphics, leftPanel.Width, vsb.Value, Math.Min(Rows, vsb.Value + leftPanel.Height / cellSize.Height + 1));
		}

		private void topPanel_Paint(object sender, PaintEventArgs e)
		{
			if(data == null || !showColumnLabels)
				return;
			SetQuality(e.Graphics);
			DrawColumnLabels(e.Graphics, topPanel.Height, hsb.Value, Math.Min(Cols, hsb.Value + topPanel.Width / cellSize.Width + 1));
		}

		/// <summary>
		/// Draws the cells from firstRow and firstCol up to (not including) lastRow and lastCol, the
		/// first at the origin, with the grid lines and border.
		/// </summary>
		protected void DrawCells(Graphics g, int firstRow, int firstCol, int lastRow, int lastCol)
		{
			int cw = cellSize.Width, ch = cellSize.Height;
			for(int r = firstRow; r < lastRow; r++)
				for(int c = firstCol; c < lastCol; c++)
					DrawCell(g, new Rectangle((c - firstCol) * cw, (r - firstRow) * ch, cw, ch), r, c);

			int right = (lastCol - firstCol) * cw, bottom = (lastRow - firstRow) * ch;
			Pen pen = new Pen(gridLineColor);
			if(showGridLine)
			{
				for(int c = 1; c < lastCol - firstCol; c++)
					g.DrawLine(pen, c * cw, 0, c * cw, bottom);
				for(int r = 1; r < lastRow - firstRow; r++)
					g.DrawLine(pen, 0, r * ch, right, r * ch);
			}
			if(showGridBorder)
				g.DrawRectangle(pen, 0, 0, right - 1, bottom - 1);
		}

		/// <summary>
		/// Writes the labels of the rows from firstRow up to lastRow in a band of the width.
		/// </summary>
		protected void DrawRowLabels(Graphics g, int width, int firstRow, int lastRow)
		{
			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			format.FormatFlags = StringFormatFlags.NoWrap;
			Brush brush = new SolidBrush(ForeColor);
			for(int r = firstRow; r < lastRow; r++)
				g.DrawString(GetRowLabel(r), cellFont, brush,
					new RectangleF(2, (r - firstRow) * cellSize.Height, width - 4, cellSize.Height), format);
		}

		/// <summary>
		/// Writes the labels of the columns from firstCol up to lastCol in a band of the height: each
		/// starts at the bottom, in the middle of its column, and runs up at the rotation angle.
		/// </summary>
		protected void DrawColumnLabels(Graphics g, int height, int firstCol, int lastCol)
		{
			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			Brush brush = new SolidBrush(ForeColor);
			System.Drawing.Drawing2D.Matrix origin = g.Transform;
			for(int c = firstCol; c < lastCol; c++)
			{
				g.TranslateTransform((c - firstCol) * cellSize.Width + cellSize.Width / 2F, height - 2);
				g.RotateTransform(-verticalTextRotation);
				g.DrawString(GetColumnLabel(c), cellFont, brush, 0, 0, format);
				g.Transform = origin;
			}
		}
		#endregion

		#region Mouse
		/// <summary>
		/// The cell under a point of matrixView, or (-1, -1).
		/// </summary>
		private Point CellAt(int x, int y)
		{
			int r = vsb.Value + y / cellSize.Height, c = hsb.Value + x / cellSize.Width;
			if(x < 0 || y < 0 || r >= Rows || c >= Cols)
				return new Point(-1, -1);
			return new Point(c, r);
		}

		private void matrixView_MouseDown(object sender, MouseEventArgs e)
		{
			Point cell = CellAt(e.X, e.Y);
			if(cell.X < 0 || e.Button != MouseButtons.Left)
				return;
			bool append = multipleSelection && (Control.ModifierKeys & Keys.Control) == Keys.Control;
			if(selectionMode == TableSelectionMode.SelectRow)
				SelectRow(append, cell.Y);
			else
				SelectCell(append, cell.Y, cell.X);
			if(CellClick != null)
				CellClick(this, new CellClickEventArgs(cell.Y, cell.X));
			if(TableSelectionChanged != null)
				TableSelectionChanged(this, new TableSelectionChangedEventArgs(GetSelectedRows()));
		}

		private void matrixView_MouseMove(object sender, MouseEventArgs e)
		{
			if(!showToolTip)
				return;
			Point cell = CellAt(e.X, e.Y);
			if(cell == toolTipCell)
				return;
			toolTipCell = cell;
			toolTip.SetToolTip(matrixView, cell.X < 0 ? null :
				GetRowLabel(cell.Y) + ", " + GetColumnLabel(cell.X) + ": " + GetCellText(cell.Y, cell.X));
		}
		#endregion
	}
}

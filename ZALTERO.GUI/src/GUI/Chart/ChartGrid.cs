using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

using ZALTERO.Collections;
using ZALTERO.Microsoft;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// Builds a chart when asked, from the settings of the moment.
	/// </summary>
	public interface IChartProvider
	{
		ChartBase Chart { get; }
	}

	/// <summary>
	/// A scrolling grid of charts, Cols cells of CellSize across, one chart per provider, asked for its
	/// chart each time the cell is drawn. A click on a chart makes it the current one, selects it (adds it
	/// to the selection with Ctrl) and raises ChartGridHit (with DetectClick); a rectangle dragged over
	/// the cells (with DragSelect) does so for each chart it touches. Dragging the border of a chart's
	/// plot area raises ResizeGap with the gap it would give.
	/// </summary>
	public class ChartGrid : UserControl, ISupportInitialize
	{
		#region Fields
		private IChartProvider[] providers = new IChartProvider[0];
		private int cols = 1;
		private Size cellSize = new Size(320, 280);
		private Color backgroundColor = Color.White;
		private Color gridLineColor = Color.Silver;
		private bool highQuality = false;
		private bool showToolTip = false;
		private bool detectClick = true;
		private bool dragSelect = false;
		private bool drawSelectionBorder = true;

		// Settings of the data grid the designer code was written for; a chart grid has no caption,
		// headers or data member and is never edited, so they are only kept.
		private bool captionVisible = false;
		private bool columnHeadersVisible = false;
		private bool rowHeadersVisible = false;
		private bool readOnly = true;
		private string dataMember = "";
		private Color headerForeColor = SystemColors.ControlText;

		private ArrayList selection = new ArrayList();
		private int current = -1;
		/// <summary>
		/// The charts of the last painting by their index, with the layout hit tests use.
		/// </summary>
		private Hashtable drawn = new Hashtable();
		private ToolTip toolTip = new ToolTip();
		private string toolTipText = null;

		private bool dragging = false;
		private Point dragStart;
		private Point dragPoint;
		private Rectangle dragRectangle = Rectangle.Empty;
		/// <summary>
		/// The plot border being dragged (0 left, 1 right, 2 top, 3 bottom; -1 none) and its chart.
		/// </summary>
		private int gapEdge = -1;
		private int gapChart = -1;
		private int printed = 0;
		#endregion

		public event ChartGridHitEventHandler ChartGridHit;
		public event ChartResizeGapEventHandler ResizeGap;

		public ChartGrid()
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			AutoScroll = true;
		}

		#region ISupportInitialize
		/// <summary>
		/// Nothing waits for the end of the designer's settings.
		/// </summary>
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// The number of charts across.
		/// </summary>
		public int Cols
		{
			get { return cols; }
			set
			{
				cols = Math.Max(1, value);
				Relayout();
			}
		}

		public Size CellSize
		{
			get { return cellSize; }
			set
			{
				cellSize = value;
				Relayout();
			}
		}

		/// <summary>
		/// The width of the cells.
		/// </summary>
		public int PreferredColumnWidth
		{
			get { return cellSize.Width; }
			set { CellSize = new Size(value, cellSize.Height); }
		}

		/// <summary>
		/// The height of the cells.
		/// </summary>
		public int PreferredRowHeight
		{
			get { return cellSize.Height; }
			set { CellSize = new Size(cellSize.Width, value); }
		}

		/// <summary>
		/// The colour behind the charts.
		/// </summary>
		public Color BackgroundColor
		{
			get { return backgroundColor; }
			set
			{
				backgroundColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The colour of the lines between the cells.
		/// </summary>
		public Color GridLineColor
		{
			get { return gridLineColor; }
			set
			{
				gridLineColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Anti-aliased drawing.
		/// </summary>
		public bool HighQuality
		{
			get { return highQuality; }
			set
			{
				highQuality = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Shows the tooltip of the point under the mouse.
		/// </summary>
		public bool ShowToolTip
		{
			get { return showToolTip; }
			set { showToolTip = value; }
		}

		/// <summary>
		/// A click raises ChartGridHit.
		/// </summary>
		public bool DetectClick
		{
			get { return detectClick; }
			set { detectClick = value; }
		}

		/// <summary>
		/// A rectangle dragged over the cells hits each chart it touches.
		/// </summary>
		public bool DragSelect
		{
			get { return dragSelect; }
			set { dragSelect = value; }
		}

		/// <summary>
		/// The selected charts are framed.
		/// </summary>
		public bool DrawSelectionBorder
		{
			get { return drawSelectionBorder; }
			set
			{
				drawSelectionBorder = value;
				Invalidate();
			}
		}

		public bool CaptionVisible
		{
			get { return captionVisible; }
			set { captionVisible = value; }
		}

		public bool ColumnHeadersVisible
		{
			get { return columnHeadersVisible; }
			set { columnHeadersVisible = value; }
		}

		public bool RowHeadersVisible
		{
			get { return rowHeadersVisible; }
			set { rowHeadersVisible = value; }
		}

		public bool ReadOnly
		{
			get { return readOnly; }
			set { readOnly = value; }
		}

		public string DataMember
		{
			get { return dataMember; }
			set { dataMember = value; }
		}

		public Color HeaderForeColor
		{
			get { return headerForeColor; }
			set { headerForeColor = value; }
		}

		public IChartProvider[] Providers
		{
			get { return providers; }
		}

		/// <summary>
		/// The index of the current chart, or -1.
		/// </summary>
		public int CurrentChartIndex
		{
			get { return current < providers.Length ? current : -1; }
		}

		/// <summary>
		/// The current chart as last drawn (or built now, if it was not in view), or null.
		/// </summary>
		public ChartBase CurrentChart
		{
			get
			{
				int index = CurrentChartIndex;
				if(index < 0)
					return null;
				ChartBase chart = drawn[index] as ChartBase;
				return chart != null ? chart : providers[index].Chart;
			}
		}
		#endregion

		#region Data and selection
		/// <summary>
		/// Shows the charts of the providers, cols across; no chart is selected or current.
		/// </summary>
		public void SetData(IChartProvider[] providers, int cols)
		{
			this.providers = providers;
			this.cols = Math.Max(1, cols);
			selection.Clear();
			drawn.Clear();
			current = -1;
			Relayout();
		}

		public void ClearSelection()
		{
			selection.Clear();
			Invalidate();
		}

		public void SelectChart(int index)
		{
			if(!selection.Contains(index))
				selection.Add(index);
			Invalidate();
		}

		/// <summary>
		/// Makes the chart current (framed by a dotted line); -1 makes none.
		/// </summary>
		public void SetCurrentChart(int index)
		{
			current = index;
			Invalidate();
		}

		/// <summary>
		/// Scrolls the chart into view; an index without a chart is passed over.
		/// </summary>
		public void ScrollToChart(int index)
		{
			if(index < 0 || index >= providers.Length)
				return;
			Rectangle cell = CellRectangle(index);
			int x = -AutoScrollPosition.X, y = -AutoScrollPosition.Y;
			if(cell.Left < x)
				x = cell.Left;
			else if(cell.Right > x + ClientSize.Width)
				x = cell.Right - ClientSize.Width;
			if(cell.Top < y)
				y = cell.Top;
			else if(cell.Bottom > y + ClientSize.Height)
				y = cell.Bottom - ClientSize.Height;
			AutoScrollPosition = new Point(x, y);
			Invalidate();
		}
		#endregion

		#region Layout
		private void Relayout()
		{
			int rows = (providers.Length + cols - 1) / cols;
			AutoScrollMinSize = new Size(cols * cellSize.Width, rows * cellSize.Height);
			Invalidate();
		}

		private Rectangle CellRectangle(int index)
		{
			return new Rectangle(index % cols * cellSize.Width, index / cols * cellSize.Height, cellSize.Width, cellSize.Height);
		}

		/// <summary>
		/// The rectangle a chart is drawn in, inside its cell.
		/// </summary>
		private Rectangle ChartRectangle(int index)
		{
			Rectangle cell = CellRectangle(index);
			return new Rectangle(cell.X + 2, cell.Y + 2, cell.Width - 5, cell.Height - 5);
		}

		/// <summary>
		/// The index of the chart at a point of the grid (not of the control), or -1.
		/// </summary>
		private int ChartAt(Point p)
		{
			if(p.X < 0 || p.Y < 0 || p.X >= cols * cellSize.Width)
				return -1;
			int index = p.Y / cellSize.Height * cols + p.X / cellSize.Width;
			return index < providers.Length ? index : -1;
		}

		/// <summary>
		/// The point of the grid under a point of the control.
		/// </summary>
		private Point GridPoint(Point p)
		{
			return new Point(p.X - AutoScrollPosition.X, p.Y - AutoScrollPosition.Y);
		}

		/// <summary>
		/// The border of the drawn chart's plot area within 3 pixels of the point (0 left, 1 right, 2 top,
		/// 3 bottom), or -1.
		/// </summary>
		private int EdgeAt(int index, Point p)
		{
			ChartBase chart = drawn[index] as ChartBase;
			if(chart == null || chart.PlotArea.IsEmpty)
				return -1;
			Rectangle plot = chart.PlotArea;
			if(p.Y >= plot.Top && p.Y <= plot.Bottom)
			{
				if(Math.Abs(p.X - plot.Left) <= 3)
					return 0;
				if(Math.Abs(p.X - plot.Right) <= 3)
					return 1;
			}
			if(p.X >= plot.Left && p.X <= plot.Right)
			{
				if(Math.Abs(p.Y - plot.Top) <= 3)
					return 2;
				if(Math.Abs(p.Y - plot.Bottom) <= 3)
					return 3;
			}
			return -1;
		}
		#endregion

		#region Drawing
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(backgroundColor);
			ChartBase.SetQuality(g, highQuality);
			g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
			int top = -AutoScrollPosition.Y;
			int first = top / cellSize.Height * cols;
			int last = Math.Min(providers.Length, ((top + ClientSize.Height) / cellSize.Height + 1) * cols);
			drawn.Clear();
			DrawCharts(g, first, last, true);
			if(!dragRectangle.IsEmpty || (gapEdge >= 0 && dragging))
				using(Pen pen = new Pen(Color.Gray))
				{
					pen.DashStyle = DashStyle.Dash;
					if(!dragRectangle.IsEmpty)
						g.DrawRectangle(pen, dragRectangle);
					else
					{
						Rectangle cell = CellRectangle(gapChart);
						if(gapEdge < 2)
							g.DrawLine(pen, dragPoint.X, cell.Top, dragPoint.X, cell.Bottom);
						else
							g.DrawLine(pen, cell.Left, dragPoint.Y, cell.Right, dragPoint.Y);
					}
				}
			base.OnPaint(e);
		}

		/// <summary>
		/// Draws the charts first to last (excluded) in their cells, with the selection frames and the
		/// current chart's dotted frame when marked; on screen the charts are kept for hit tests.
		/// </summary>
		private void DrawCharts(Graphics g, int first, int last, bool marked)
		{
			using(Pen linePen = new Pen(gridLineColor))
			using(Pen selectionPen = new Pen(SystemColors.Highlight, 3))
				for(int i = first; i < last; i++)
				{
					Rectangle cell = CellRectangle(i);
					ChartBase chart = providers[i].Chart;
					GraphicsState state = g.Save();
					g.SetClip(cell, CombineMode.Intersect);
					chart.Draw(g, ChartRectangle(i));
					g.Restore(state);
					g.DrawLine(linePen, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
					g.DrawLine(linePen, cell.Left, cell.Bottom - 1, cell.Right - 1, cell.Bottom - 1);
					if(!marked)
						continue;
					drawn[i] = chart;
					if(drawSelectionBorder && selection.Contains(i))
						g.DrawRectangle(selectionPen, cell.X + 1, cell.Y + 1, cell.Width - 4, cell.Height - 4);
					if(i == current)
						ControlPaint.DrawFocusRectangle(g, new Rectangle(cell.X + 4, cell.Y + 4, cell.Width - 9, cell.Height - 9));
				}
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			Invalidate();
		}
		#endregion

		#region Mouse
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			Point p = GridPoint(e.Location);
			int index = ChartAt(p);
			if(index >= 0 && index != current)
			{
				current = index;
				Invalidate();
			}
			if(e.Button == MouseButtons.Left)
			{
				dragging = true;
				dragStart = dragPoint = p;
				dragRectangle = Rectangle.Empty;
				gapChart = index;
				gapEdge = index < 0 ? -1 : EdgeAt(index, p);
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Point p = GridPoint(e.Location);
			if(dragging)
			{
				dragPoint = p;
				if(gapEdge >= 0)
					Invalidate();
				else if(dragSelect && (Math.Abs(p.X - dragStart.X) > 3 || Math.Abs(p.Y - dragStart.Y) > 3))
				{
					dragRectangle = Rectangle.FromLTRB(Math.Min(p.X, dragStart.X), Math.Min(p.Y, dragStart.Y), Math.Max(p.X, dragStart.X), Math.Max(p.Y, dragStart.Y));
					Invalidate();
				}
				return;
			}
			int index = ChartAt(p);
			int edge = index < 0 ? -1 : EdgeAt(index, p);
			Cursor = edge < 0 ? Cursors.Default : edge < 2 ? Cursors.VSplit : Cursors.HSplit;
			if(showToolTip)
			{
				ChartBase chart = index < 0 ? null : drawn[index] as ChartBase;
				string text = chart == null ? null : chart.GetToolTip(p);
				if(text != toolTipText)
				{
					toolTipText = text;
					toolTip.SetToolTip(this, text);
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if(!dragging || e.Button != MouseButtons.Left)
				return;
			dragging = false;
			Point p = GridPoint(e.Location);
			bool controlPressed = (ModifierKeys & Keys.Control) == Keys.Control;
			if(gapEdge >= 0 && p != dragStart)
			{
				int edge = gapEdge;
				gapEdge = -1;
				Invalidate();
				Rectangle bounds = ChartRectangle(gapChart);
				int gap = edge == 0 ? p.X - bounds.Left : edge == 1 ? bounds.Right - p.X : edge == 2 ? p.Y - bounds.Top : bounds.Bottom - p.Y;
				if(ResizeGap != null)
					ResizeGap(this, new ChartResizeGapEventArgs(edge == 0 ? gap : 0, edge == 1 ? gap : 0, edge == 2 ? gap : 0, edge == 3 ? gap : 0));
				return;
			}
			gapEdge = -1;
			if(!dragRectangle.IsEmpty)
			{
				Rectangle dragged = dragRectangle;
				dragRectangle = Rectangle.Empty;
				bool first = true;
				for(int i = 0; i < providers.Length; i++)
					if(CellRectangle(i).IntersectsWith(dragged))
					{
						Hit(i, controlPressed || !first);
						first = false;
					}
				Invalidate();
			}
			else if(detectClick)
				Hit(ChartAt(p), controlPressed);
		}

		/// <summary>
		/// Selects the chart (added to the selection when controlPressed) and raises ChartGridHit.
		/// </summary>
		private void Hit(int index, bool controlPressed)
		{
			if(!controlPressed)
				selection.Clear();
			if(index >= 0 && !selection.Contains(index))
				selection.Add(index);
			Invalidate();
			if(ChartGridHit != null)
				ChartGridHit(this, new ChartGridHitEventArgs(index, controlPressed));
		}
		#endregion

		#region Output
		/// <summary>
		/// A picture of every chart of the grid.
		/// </summary>
		private Bitmap GetImage()
		{
			int rows = Math.Max(1, (providers.Length + cols - 1) / cols);
			Bitmap image = new Bitmap(cols * cellSize.Width, rows * cellSize.Height);
			using(Graphics g = Graphics.FromImage(image))
			{
				g.Clear(backgroundColor);
				ChartBase.SetQuality(g, highQuality);
				DrawCharts(g, 0, providers.Length, false);
			}
			return image;
		}

		/// <summary>
		/// Opens a picture of every chart with the desktop's program for pictures.
		/// </summary>
		public void OpenInEditor()
		{
			using(Bitmap image = GetImage())
				DrawingFunctions.OpenInEditor(image, "Charts");
		}

		/// <summary>
		/// Writes the series of each chart to a sheet of its own in Excel, as the data of an XY plot.
		/// </summary>
		public void OpenInExcel()
		{
			ExcelFile excel = new ExcelFile();
			for(int i = 0; i < providers.Length; i++)
			{
				ChartBase chart = providers[i].Chart;
				if(i > 0)
					excel.MoveNextSheet();
				int[] yCols = new int[chart.SerieNo];
				string[] names = new string[chart.SerieNo];
				for(int s = 0; s < chart.SerieNo; s++)
				{
					yCols[s] = s + 1;
					names[s] = chart[s].name;
				}
				excel.AddXYPlot(chart.ToTableData(), 0, yCols, chart.Name, chart.XTitle.Text, names, chart.YTitle.Text);
			}
		}

		/// <summary>
		/// Adds a picture of each chart, at the cell size, as a slide to PowerPoint.
		/// </summary>
		public void OpenInPowerPoint()
		{
			foreach(IChartProvider provider in providers)
			{
				ChartBase chart = provider.Chart;
				using(Bitmap image = chart.GetImage(cellSize, true))
					PowerPointFile.AddSlide(image, chart.Name);
			}
		}

		/// <summary>
		/// Prints every chart, as many rows of the grid a page as fit its width.
		/// </summary>
		public void Print()
		{
			PrintDocument document = new PrintDocument();
			document.DocumentName = "Charts";
			document.BeginPrint += new PrintEventHandler(Document_BeginPrint);
			document.PrintPage += new PrintPageEventHandler(Document_PrintPage);
			DrawingFunctions.Print(document);
		}

		private void Document_BeginPrint(object sender, PrintEventArgs e)
		{
			printed = 0;
		}

		private void Document_PrintPage(object sender, PrintPageEventArgs e)
		{
			Rectangle margins = e.MarginBounds;
			float scale = Math.Min(1f, (float)margins.Width / (cols * cellSize.Width));
			int rowsPerPage = Math.Max(1, (int)(margins.Height / (cellSize.Height * scale)));
			int firstRow = printed / cols;
			int last = Math.Min(providers.Length, (firstRow + rowsPerPage) * cols);
			GraphicsState state = e.Graphics.Save();
			e.Graphics.TranslateTransform(margins.Left, margins.Top);
			e.Graphics.ScaleTransform(scale, scale);
			e.Graphics.TranslateTransform(0, -firstRow * cellSize.Height);
			ChartBase.SetQuality(e.Graphics, true);
			DrawCharts(e.Graphics, printed, last, false);
			e.Graphics.Restore(state);
			printed = last;
			e.HasMorePages = printed < providers.Length;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if(disposing)
				toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}

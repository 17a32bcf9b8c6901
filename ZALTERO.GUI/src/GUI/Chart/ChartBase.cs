using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Windows.Forms;

using ZALTERO.Collections;
using ZALTERO.Microsoft;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// A chart of series on an x and a y axis, with a title, axis titles and a legend, drawn with GDI+ in a
	/// rectangle: the gaps keep room between the rectangle's border and the plot area for the titles and
	/// the axis labels. The x axis is numeric or, with x labels (a column chart always), one category at
	/// each position 1, 2... n.
	/// </summary>
	public abstract class ChartBase
	{
		#region Fields
		private static readonly Font labelFont = new Font(FontFamily.GenericSansSerif, 8);
		private static readonly Font titleFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
		private static readonly Font axisTitleFont = new Font(FontFamily.GenericSansSerif, 9);

		protected ArrayList series = new ArrayList();
		private ChartTitle title = new ChartTitle(titleFont);
		private ChartTitle xTitle = new ChartTitle(axisTitleFont);
		private ChartTitle yTitle = new ChartTitle(axisTitleFont);
		private ChartLegend legend = new ChartLegend();
		private ChartAxis axis = new ChartAxis();
		private Color titleBackColor = Color.Empty;
		private bool autoSeries = false;
		private string errorString = "";
		private int topGap = 30, bottomGap = 40, leftGap = 50, rightGap = 20;
		protected bool autoBottomGap = false;
		internal string[] xLabels = null;

		/// <summary>
		/// The layout of the last drawing, which hit tests use: the chart's rectangle, the plot area and
		/// the ranges of the axes with their tick steps.
		/// </summary>
		protected Rectangle bounds = Rectangle.Empty;
		protected Rectangle plot = Rectangle.Empty;
		protected double xMin, xMax, yMin, yMax;
		private double xStep, yStep;
		#endregion

		#region Properties
		public ChartTitle Title
		{
			get { return title; }
		}

		public ChartTitle XTitle
		{
			get { return xTitle; }
		}

		public ChartTitle YTitle
		{
			get { return yTitle; }
		}

		/// <summary>
		/// The colour of the band behind a visible title; Color.Empty leaves it unfilled.
		/// </summary>
		public Color TitleBackColor
		{
			get { return titleBackColor; }
			set { titleBackColor = value; }
		}

		public ChartLegend Legend
		{
			get { return legend; }
		}

		public ChartAxis Axis
		{
			get { return axis; }
		}

		/// <summary>
		/// With AutoSeries each serie is drawn in its own colour of DrawingFunctions.GetAutoColors, in the
		/// order of the series; without, in the colours the series give.
		/// </summary>
		public bool AutoSeries
		{
			get { return autoSeries; }
			set { autoSeries = value; }
		}

		/// <summary>
		/// The text drawn instead of the plot when no serie is visible.
		/// </summary>
		public string ErrorString
		{
			get { return errorString; }
			set { errorString = value == null ? "" : value; }
		}

		public int TopGap
		{
			get { return topGap; }
			set { topGap = value; }
		}

		public int BottomGap
		{
			get { return bottomGap; }
			set { bottomGap = value; }
		}

		public int LeftGap
		{
			get { return leftGap; }
			set { leftGap = value; }
		}

		public int RightGap
		{
			get { return rightGap; }
			set { rightGap = value; }
		}

		public int SerieNo
		{
			get { return series.Count; }
		}

		public ChartSerie this[int serieIndex]
		{
			get { return (ChartSerie)series[serieIndex]; }
		}
		#endregion

		#region Data
		/// <summary>
		/// Removes every serie.
		/// </summary>
		public void Clear()
		{
			series.Clear();
		}

		/// <summary>
		/// The names of the categories 1, 2... n of the x axis.
		/// </summary>
		public void SetXLabels(string[] labels)
		{
			xLabels = labels;
		}

		protected void Add(ChartSerie serie)
		{
			series.Add(serie);
		}

		/// <summary>
		/// Whether the x axis has categories rather than a numeric scale.
		/// </summary>
		protected virtual bool Categorical
		{
			get { return xLabels != null; }
		}

		/// <summary>
		/// The number of categories: the x labels or the points of the longest visible serie.
		/// </summary>
		protected int CategoryNo
		{
			get
			{
				int n = xLabels == null ? 0 : xLabels.Length;
				foreach(ChartSerie serie in VisibleSeries)
					n = Math.Max(n, serie.Count);
				return n;
			}
		}

		protected ArrayList VisibleSeries
		{
			get
			{
				ArrayList visible = new ArrayList();
				foreach(ChartSerie serie in series)
					if(serie.Visible)
						visible.Add(serie);
				return visible;
			}
		}

		/// <summary>
		/// The ranges of the visible points with their error bars; NaN when there is none.
		/// </summary>
		protected virtual void GetDataRange(out double x0, out double x1, out double y0, out double y1)
		{
			x0 = y0 = double.PositiveInfinity;
			x1 = y1 = double.NegativeInfinity;
			foreach(ChartSerie serie in VisibleSeries)
				for(int i = 0; i < serie.Count; i++)
					if(serie.IsValid(i))
					{
						x0 = Math.Min(x0, serie.x[i]);
						x1 = Math.Max(x1, serie.x[i]);
						y0 = Math.Min(y0, Math.Min(serie.Bottom(i), serie.y[i]));
						y1 = Math.Max(y1, Math.Max(serie.Top(i), serie.y[i]));
					}
			if(x0 > x1)
				x0 = x1 = y0 = y1 = double.NaN;
		}

		/// <summary>
		/// Gives each serie its colour of GetAutoColors when AutoSeries is on.
		/// </summary>
		private void ApplyAutoColors()
		{
			if(!autoSeries)
				return;
			Color[] colors = DrawingFunctions.GetAutoColors(series.Count, true);
			for(int i = 0; i < series.Count; i++)
				this[i].color = colors[i];
		}

		/// <summary>
		/// A table of the series for a sheet: the x labels (or the x of the longest serie), then the values
		/// of each serie, a missing one NaN.
		/// </summary>
		internal TableData ToTableData()
		{
			int rows = xLabels == null ? 0 : xLabels.Length;
			ChartSerie longest = null;
			foreach(ChartSerie serie in series)
				if(longest == null || serie.Count > longest.Count)
					longest = serie;
			if(longest != null)
				rows = Math.Max(rows, longest.Count);
			TableData table = new TableData();
			string xName = xTitle.Text == "" ? "X" : xTitle.Text;
			if(xLabels != null)
			{
				string[] labels = new string[rows];
				for(int r = 0; r < rows; r++)
					labels[r] = r < xLabels.Length ? xLabels[r] : "";
				table.AddColumn(new TDStringColumn(xName, labels));
			}
			else
				table.AddColumn(new TDNumericColumn(xName, Padded(longest == null ? new double[0] : longest.x, rows)));
			foreach(ChartSerie serie in series)
				table.AddColumn(new TDNumericColumn(serie.name, Padded(serie.y, rows)));
			return table;
		}

		private static double[] Padded(double[] values, int length)
		{
			double[] padded = new double[length];
			for(int i = 0; i < length; i++)
				padded[i] = i < values.Length ? values[i] : double.NaN;
			return padded;
		}

		/// <summary>
		/// The name of the chart in files and slides: its title, or "Chart".
		/// </summary>
		internal string Name
		{
			get { return title.Shown ? title.Text : "Chart"; }
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Draws the chart in the rectangle and keeps its layout for hit tests.
		/// </summary>
		internal void Draw(Graphics g, Rectangle bounds)
		{
			this.bounds = bounds;
			ApplyAutoColors();
			int bottom = autoBottomGap ? MeasureBottomGap(g) : bottomGap;
			plot = Rectangle.FromLTRB(bounds.Left + leftGap, bounds.Top + topGap, bounds.Right - rightGap, bounds.Bottom - bottom);
			DrawTitle(g);
			if(VisibleSeries.Count == 0 || plot.Width < 10 || plot.Height < 10)
			{
				plot = Rectangle.Empty;
				using(StringFormat format = Centered())
					g.DrawString(errorString, axisTitleFont, Brushes.Gray, bounds, format);
				return;
			}
			SetRanges();
			DrawAxes(g);
			DrawSeries(g);
			if(legend.Visible)
			{
				Size size = MeasureLegend(g);
				DrawLegend(g, new Point(plot.Right - size.Width - 4, plot.Top + 4));
			}
		}

		/// <summary>
		/// Draws the chart in the rectangle, keeping the layout of the last drawing for hit tests (for an
		/// image, a page or a slide).
		/// </summary>
		internal void DrawApart(Graphics g, Rectangle rectangle)
		{
			Rectangle keptBounds = bounds, keptPlot = plot;
			double[] kept = { xMin, xMax, yMin, yMax, xStep, yStep };
			Draw(g, rectangle);
			bounds = keptBounds;
			plot = keptPlot;
			xMin = kept[0]; xMax = kept[1]; yMin = kept[2]; yMax = kept[3]; xStep = kept[4]; yStep = kept[5];
		}

		protected abstract void DrawSeries(Graphics g);

		protected float X(double x)
		{
			return plot.Left + (float)((x - xMin) / (xMax - xMin) * plot.Width);
		}

		protected float Y(double y)
		{
			return plot.Bottom - (float)((y - yMin) / (yMax - yMin) * plot.Height);
		}

		/// <summary>
		/// Anti-aliased lines and text for high quality.
		/// </summary>
		internal static void SetQuality(Graphics g, bool highQuality)
		{
			g.SmoothingMode = highQuality ? SmoothingMode.AntiAlias : SmoothingMode.Default;
			g.TextRenderingHint = highQuality ? TextRenderingHint.AntiAlias : TextRenderingHint.SystemDefault;
		}

		private static StringFormat Centered()
		{
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.EllipsisCharacter;
			return format;
		}

		/// <summary>
		/// The bottom gap that holds the x labels, turned as the axis says, and the x title.
		/// </summary>
		private int MeasureBottomGap(Graphics g)
		{
			float extent = labelFont.Height;
			if(Categorical && xLabels != null)
			{
				float width = 0;
				foreach(string label in xLabels)
					width = Math.Max(width, g.MeasureString(label, labelFont).Width);
				double angle = axis.VerticalRotation * Math.PI / 180;
				if(angle > 0)
					extent = (float)(width * Math.Sin(angle) + labelFont.Height * Math.Cos(angle));
			}
			int gap = 10 + (int)Math.Ceiling(extent);
			if(xTitle.Shown)
				gap += xTitle.Font.Height + 4;
			return gap;
		}

		private void DrawTitle(Graphics g)
		{
			if(!title.Visible)
				return;
			Rectangle band = new Rectangle(bounds.Left, bounds.Top, bounds.Width, topGap);
			if(!titleBackColor.IsEmpty)
				using(Brush brush = new SolidBrush(titleBackColor))
					g.FillRectangle(brush, band);
			using(Brush brush = new SolidBrush(title.Color))
			using(StringFormat format = Centered())
				g.DrawString(title.Text, title.Font, brush, band, format);
		}

		/// <summary>
		/// Ranges of whole tick steps around the data, with a tenth more on top for stars: the categories
		/// 0.5 to n + 0.5 on a category axis.
		/// </summary>
		private void SetRanges()
		{
			double x0, x1, y0, y1;
			GetDataRange(out x0, out x1, out y0, out y1);
			foreach(ChartSerie serie in VisibleSeries)
				if(serie.stars != null)
				{
					y1 += (y1 - y0) * 0.1;
					break;
				}
			if(Categorical)
			{
				x0 = 0.5;
				x1 = Math.Max(1, CategoryNo) + 0.5;
				xStep = 1;
			}
			else
				xStep = NiceRange(ref x0, ref x1, plot.Width / 80);
			yStep = NiceRange(ref y0, ref y1, plot.Height / 40);
			xMin = x0; xMax = x1; yMin = y0; yMax = y1;
		}

		/// <summary>
		/// A step of 1, 2 or 5 times a power of ten that cuts the range into about count ticks, and the
		/// range widened to whole steps; an empty range becomes 0 to 1, a single value a range around it.
		/// </summary>
		private static double NiceRange(ref double min, ref double max, int count)
		{
			if(double.IsNaN(min) || double.IsInfinity(min) || double.IsNaN(max) || double.IsInfinity(max))
			{
				min = 0;
				max = 1;
			}
			if(max - min <= 0)
			{
				double d = min == 0 ? 1 : Math.Abs(min) * 0.1;
				min -= d;
				max += d;
			}
			double raw = (max - min) / Math.Max(2, count);
			double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double f = raw / power;
			double step = (f < 1.5 ? 1 : f < 3 ? 2 : f < 7 ? 5 : 10) * power;
			min = Math.Floor(min / step) * step;
			max = Math.Ceiling(max / step) * step;
			return step;
		}

		private static string TickLabel(double value)
		{
			return value.ToString("G6");
		}

		private void DrawAxes(Graphics g)
		{
			using(Pen gridPen = new Pen(Color.Gainsboro))
			{
				// y ticks
				int n = (int)Math.Round((yMax - yMin) / yStep);
				for(int i = 0; i <= n; i++)
				{
					double v = yMin + i * yStep;
					float y = Y(v);
					if(axis.YGridShown && i > 0 && i < n)
						g.DrawLine(gridPen, plot.Left, y, plot.Right, y);
					g.DrawLine(Pens.Black, plot.Left - 4, y, plot.Left, y);
					string s = TickLabel(Math.Round(v / yStep) * yStep);
					SizeF size = g.MeasureString(s, labelFont);
					g.DrawString(s, labelFont, Brushes.Black, plot.Left - 6 - size.Width, y - size.Height / 2);
				}
				// x ticks
				if(Categorical)
				{
					int count = CategoryNo;
					int every = LabelSpacing(g, count);
					for(int i = 1; i <= count; i++)
					{
						float x = X(i);
						if(axis.XGridShown)
							g.DrawLine(gridPen, x, plot.Top, x, plot.Bottom);
						g.DrawLine(Pens.Black, x, plot.Bottom, x, plot.Bottom + 4);
						if((i - 1) % every == 0)
							DrawXLabel(g, xLabels != null && i <= xLabels.Length ? xLabels[i - 1] : i.ToString(), x);
					}
				}
				else
				{
					n = (int)Math.Round((xMax - xMin) / xStep);
					for(int i = 0; i <= n; i++)
					{
						double v = xMin + i * xStep;
						float x = X(v);
						if(axis.XGridShown && i > 0 && i < n)
							g.DrawLine(gridPen, x, plot.Top, x, plot.Bottom);
						g.DrawLine(Pens.Black, x, plot.Bottom, x, plot.Bottom + 4);
						string s = TickLabel(Math.Round(v / xStep) * xStep);
						SizeF size = g.MeasureString(s, labelFont);
						g.DrawString(s, labelFont, Brushes.Black, x - size.Width / 2, plot.Bottom + 6);
					}
				}
			}
			g.DrawRectangle(Pens.Black, plot);
			using(StringFormat format = Centered())
			{
				if(xTitle.Shown)
				{
					int h = xTitle.Font.Height;
					using(Brush brush = new SolidBrush(xTitle.Color))
						g.DrawString(xTitle.Text, xTitle.Font, brush, new RectangleF(plot.Left, bounds.Bottom - h - 4, plot.Width, h), format);
				}
				if(yTitle.Shown)
				{
					int h = yTitle.Font.Height;
					GraphicsState state = g.Save();
					g.TranslateTransform(bounds.Left + 4, plot.Top + plot.Height / 2f);
					g.RotateTransform(-90);
					using(Brush brush = new SolidBrush(yTitle.Color))
						g.DrawString(yTitle.Text, yTitle.Font, brush, new RectangleF(-plot.Height / 2f, 0, plot.Height, h), format);
					g.Restore(state);
				}
			}
		}

		/// <summary>
		/// Every how many categories a label is drawn so that the labels do not overlap.
		/// </summary>
		private int LabelSpacing(Graphics g, int count)
		{
			double angle = axis.VerticalRotation * Math.PI / 180;
			double space;
			if(angle > 0)
				space = (labelFont.Height + 2) / Math.Sin(angle);
			else
			{
				float width = 0;
				for(int i = 1; i <= count; i++)
					width = Math.Max(width, g.MeasureString(xLabels != null && i <= xLabels.Length ? xLabels[i - 1] : i.ToString(), labelFont).Width);
				space = width + 4;
			}
			return Math.Max(1, (int)Math.Ceiling(count * space / plot.Width));
		}

		/// <summary>
		/// A category label below its tick: level and centred, or turned upwards ending at the tick.
		/// </summary>
		private void DrawXLabel(Graphics g, string label, float x)
		{
			SizeF size = g.MeasureString(label, labelFont);
			GraphicsState state = g.Save();
			g.TranslateTransform(x, plot.Bottom + 6);
			if(axis.VerticalRotation > 0)
			{
				g.RotateTransform(-(float)axis.VerticalRotation);
				g.DrawString(label, labelFont, Brushes.Black, -size.Width, -size.Height / 2);
			}
			else
				g.DrawString(label, labelFont, Brushes.Black, -size.Width / 2, 0);
			g.Restore(state);
		}

		/// <summary>
		/// A star above the point, or above its error bar.
		/// </summary>
		protected void DrawStar(Graphics g, float x, float top)
		{
			SizeF size = g.MeasureString("*", titleFont);
			g.DrawString("*", titleFont, Brushes.Black, x - size.Width / 2, top - size.Height + 2);
		}

		/// <summary>
		/// A vertical error bar with short caps.
		/// </summary>
		protected void DrawErrorBar(Graphics g, Pen pen, float x, float from, float to)
		{
			g.DrawLine(pen, x, from, x, to);
			g.DrawLine(pen, x - 3, to, x + 3, to);
		}
		#endregion

		#region Legend
		internal Size MeasureLegend(Graphics g)
		{
			float width = 0;
			ArrayList visible = VisibleSeries;
			foreach(ChartSerie serie in visible)
				width = Math.Max(width, g.MeasureString(serie.name, labelFont).Width);
			return new Size(32 + (int)Math.Ceiling(width), 4 + visible.Count * (labelFont.Height + 2));
		}

		/// <summary>
		/// The legend in a box at the point: a symbol and the name of each visible serie.
		/// </summary>
		internal void DrawLegend(Graphics g, Point at)
		{
			Rectangle box = new Rectangle(at, MeasureLegend(g));
			g.FillRectangle(Brushes.White, box);
			g.DrawRectangle(Pens.Gray, box);
			int y = at.Y + 3;
			foreach(ChartSerie serie in VisibleSeries)
			{
				DrawLegendSymbol(g, serie, new Rectangle(at.X + 4, y, 20, labelFont.Height));
				g.DrawString(serie.name, labelFont, Brushes.Black, at.X + 28, y);
				y += labelFont.Height + 2;
			}
		}

		protected virtual void DrawLegendSymbol(Graphics g, ChartSerie serie, Rectangle r)
		{
			using(Brush brush = new SolidBrush(serie.color))
				g.FillRectangle(brush, r.X + 4, r.Y + 2, 12, r.Height - 4);
		}
		#endregion

		#region Hit test
		/// <summary>
		/// Adds the serie and point indices of the visible points the area of the last drawing takes in.
		/// </summary>
		internal abstract void HitTest(Rectangle area, ArrayList hitSeries, ArrayList hitPoints);

		/// <summary>
		/// The tooltip of the last point hit at the position, or null.
		/// </summary>
		internal string GetToolTip(Point p)
		{
			ArrayList hitSeries = new ArrayList(), hitPoints = new ArrayList();
			HitTest(new Rectangle(p.X - 4, p.Y - 4, 9, 9), hitSeries, hitPoints);
			if(hitSeries.Count == 0)
				return null;
			int last = hitSeries.Count - 1;
			return this[(int)hitSeries[last]].GetPointToolTip((int)hitPoints[last]);
		}

		/// <summary>
		/// The plot area of the last drawing; empty when it drew no plot.
		/// </summary>
		internal Rectangle PlotArea
		{
			get { return plot; }
		}
		#endregion

		#region Output
		/// <summary>
		/// The size of the last drawing, 640 x 480 before the first.
		/// </summary>
		internal Size LastSize
		{
			get { return bounds.IsEmpty ? new Size(640, 480) : bounds.Size; }
		}

		/// <summary>
		/// The chart drawn on white in a new picture of the size.
		/// </summary>
		internal Bitmap GetImage(Size size, bool highQuality)
		{
			Bitmap image = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
			using(Graphics g = Graphics.FromImage(image))
			{
				g.Clear(Color.White);
				SetQuality(g, highQuality);
				DrawApart(g, new Rectangle(0, 0, size.Width - 1, size.Height - 1));
			}
			return image;
		}

		/// <summary>
		/// Puts a picture of the chart at the size on the clipboard.
		/// </summary>
		public void Copy(Size size)
		{
			Clipboard.SetImage(GetImage(size, true));
		}

		/// <summary>
		/// Puts a picture of the legend, at most the size, on the clipboard.
		/// </summary>
		public void CopyLegend(Size size)
		{
			ApplyAutoColors();
			Size legendSize;
			using(Bitmap probe = new Bitmap(1, 1))
			using(Graphics g = Graphics.FromImage(probe))
				legendSize = MeasureLegend(g);
			Bitmap image = new Bitmap(Math.Min(size.Width, legendSize.Width + 1), Math.Min(size.Height, legendSize.Height + 1));
			using(Graphics g = Graphics.FromImage(image))
			{
				g.Clear(Color.White);
				SetQuality(g, true);
				DrawLegend(g, Point.Empty);
			}
			Clipboard.SetImage(image);
		}

		/// <summary>
		/// Prints the chart, as large as the page takes it, on the printer the print dialog chooses.
		/// </summary>
		public void Print()
		{
			PrintDocument document = new PrintDocument();
			document.DocumentName = Name;
			document.PrintPage += new PrintPageEventHandler(Document_PrintPage);
			DrawingFunctions.Print(document);
		}

		private void Document_PrintPage(object sender, PrintPageEventArgs e)
		{
			Size size = LastSize;
			Rectangle margins = e.MarginBounds;
			float scale = Math.Min((float)margins.Width / size.Width, (float)margins.Height / size.Height);
			GraphicsState state = e.Graphics.Save();
			e.Graphics.TranslateTransform(margins.Left, margins.Top);
			e.Graphics.ScaleTransform(scale, scale);
			SetQuality(e.Graphics, true);
			DrawApart(e.Graphics, new Rectangle(Point.Empty, size));
			e.Graphics.Restore(state);
		}

		/// <summary>
		/// Adds a picture of the chart, at the size of its last drawing, as a slide to PowerPoint.
		/// </summary>
		public void OpenInPowerPoint()
		{
			using(Bitmap image = GetImage(LastSize, true))
				PowerPointFile.AddSlide(image, Name);
		}
		#endregion
	}
}

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.Microsoft;
using ZALTERO.Statistics;
using ZALTERO.Statistics.Multivariate;

namespace ZALTERO.GUI.ArrayViewerHelper
{
	/// <summary>
	/// The colours of a heatmap, from the lowest to the highest values.
	/// </summary>
	public enum HeatmapGallery
	{
		/// <summary>Blue through white to red.</summary>
		RedBlue,
		/// <summary>Green through black to red.</summary>
		RedGreen
	}

	/// <summary>
	/// Draws a MatrixData as a heatmap: each value as a coloured rectangle or ellipse, coloured by
	/// its distance from the mean of the data; the colour is full at BaseLine tenths of the largest
	/// distance. Rows and columns may be put in the leaf order of an average-linkage clustering by
	/// Euclidean distance; positions on screen and rows of the data are then mapped by RowOrders,
	/// GetRowIndex and GetRowPosition. The legend, the colour scale, sits in the top left corner.
	/// </summary>
	public class HeatmapPlotter : MatrixPlotter
	{
		#region Fields
		private MatrixData source;
		private int[] rowOrders = new int[0];
		private int baseLine = 6;
		private HeatmapGallery gallery = HeatmapGallery.RedBlue;
		private ShapeType shape = ShapeType.Rectangle;
		private bool showLegend = true;
		private bool orderRows = false;
		private bool orderColumns = false;
		private bool errorOccured = false;
		private double center, range;
		private Panel legendPanel;
		#endregion

		public HeatmapPlotter()
		{
			legendPanel = new Panel();
			legendPanel.BackColor = Color.White;
			legendPanel.Name = "legendPanel";
			legendPanel.Paint += new PaintEventHandler(legendPanel_Paint);
			Controls.Add(legendPanel);
		}

		#region Properties
		/// <summary>
		/// From 1 to 10: the colour is full at this many tenths of the largest distance from the mean.
		/// </summary>
		public int BaseLine
		{
			get { return baseLine; }
			set { baseLine = Math.Max(1, value); RefreshPlot(); }
		}

		public HeatmapGallery Gallery
		{
			get { return gallery; }
			set { gallery = value; RefreshPlot(); }
		}

		public ShapeType Shape
		{
			get { return shape; }
			set { shape = value; RefreshPlot(); }
		}

		public bool ShowLegend
		{
			get { return showLegend; }
			set { showLegend = value; RefreshPlot(); }
		}

		/// <summary>
		/// Puts the rows in clustering order.
		/// </summary>
		public bool OrderRows
		{
			get { return orderRows; }
			set { orderRows = value; Order(); }
		}

		/// <summary>
		/// Puts the columns in clustering order.
		/// </summary>
		public bool OrderColumns
		{
			get { return orderColumns; }
			set { orderColumns = value; Order(); }
		}

		/// <summary>
		/// True when the last ordering failed (as on missing values); the data are then shown in
		/// their own order.
		/// </summary>
		public bool ErrorOccured
		{
			get { return errorOccured; }
		}

		/// <summary>
		/// The names of the rows of the data, in the data's order.
		/// </summary>
		public Rope RowNames
		{
			get { return source.RowNames; }
		}

		/// <summary>
		/// The rows of the data, in the order shown.
		/// </summary>
		public int[] RowOrders
		{
			get { return rowOrders; }
		}
		#endregion

		#region Data
		public override void SetData(BlockData bd)
		{
			source = bd as MatrixData;
			Order();
		}

		/// <summary>
		/// The row of the data shown at the position.
		/// </summary>
		public int GetRowIndex(int position)
		{
			return rowOrders[position];
		}

		/// <summary>
		/// The position at which the row of the data is shown.
		/// </summary>
		public int GetRowPosition(int index)
		{
			return Array.IndexOf(rowOrders, index);
		}

		/// <summary>
		/// Shows the data with its rows and columns in clustering order where asked.
		/// </summary>
		private void Order()
		{
			if(source == null)
			{
				rowOrders = new int[0];
				base.SetData(null);
				return;
			}
			int[] cols = Functions.Index(source.Cols);
			rowOrders = Functions.Index(source.Rows);
			errorOccured = false;
			try
			{
				if(orderRows)
					rowOrders = ClusterOrder(source);
				if(orderColumns)
					cols = ClusterOrder(source.Transpose());
			}
			catch(Exception)
			{
				errorOccured = true;
				rowOrders = Functions.Index(source.Rows);
				cols = Functions.Index(source.Cols);
			}
			MatrixData shown = source[SubTableType.SubRows, new Subset(rowOrders)][SubTableType.SubColumns, new Subset(cols)];

			double sum = 0, max = 0;
			int n = 0;
			for(int r = 0; r < shown.Rows; r++)
				for(int c = 0; c < shown.Cols; c++)
					if(!double.IsNaN(shown[r, c]))
					{
						sum += shown[r, c];
						n++;
					}
			center = n == 0 ? 0 : sum / n;
			for(int r = 0; r < shown.Rows; r++)
				for(int c = 0; c < shown.Cols; c++)
					if(!double.IsNaN(shown[r, c]))
						max = Math.Max(max, Math.Abs(shown[r, c] - center));
			range = max;
			base.SetData(shown);
		}

		/// <summary>
		/// The leaf order of the average-linkage clustering of the rows by Euclidean distance.
		/// </summary>
		private static int[] ClusterOrder(MatrixData md)
		{
			Distance distance = new Distance(md.Rows);
			for(int i = 0; i < md.Rows; i++)
				for(int j = 0; j < i; j++)
				{
					double d = DistanceMeasures.Euclidean.GetDistance(new NObservation((double[])md.Row(i)), new NObservation((double[])md.Row(j)));
					if(double.IsNaN(d))
						throw new Exception("Rows " + md.GetRowName(i) + " and " + md.GetRowName(j) + " have no distance.");
					distance[i, j] = d;
				}
			Tree root = new HierarchicalClustering(new DistanceData(md.Name, (string[])md.RowNames, distance)).Cluster();
			return (int[])root.Tag;
		}
		#endregion

		#region Drawing
		/// <summary>
		/// The colour of a value; light grey for a missing one.
		/// </summary>
		private Color GetColor(double value)
		{
			if(double.IsNaN(value))
				return Color.LightGray;
			double f = range == 0 ? 0 : (value - center) / (range * baseLine / 10);
			f = Math.Max(-1, Math.Min(1, f));
			int full = 255, part = (int)(255 * (1 - Math.Abs(f)));
			if(gallery == HeatmapGallery.RedBlue)
				return f >= 0 ? Color.FromArgb(full, part, part) : Color.FromArgb(part, part, full);
			int level = (int)(255 * Math.Abs(f));
			return f >= 0 ? Color.FromArgb(level, 0, 0) : Color.FromArgb(0, level, 0);
		}

		public override void DrawCell(Graphics g, Rectangle bounds, int row, int col)
		{
			Brush brush = new SolidBrush(GetColor(Convert.ToDouble(data.GetValue(row, col))));
			if(shape == ShapeType.Rectangle)
				g.FillRectangle(brush, bounds);
			else
			{
				g.FillRectangle(new SolidBrush(cellBackColor), bounds);
				g.FillEllipse(brush, bounds);
			}
			if(showValue)
				DrawText(g, bounds, GetCellText(row, col));
			DrawSelection(g, bounds, row, col);
		}

		/// <summary>
		/// The legend: the colour scale from the lowest to the highest value, with both written.
		/// </summary>
		public Bitmap GetLegend()
		{
			Bitmap legend = new Bitmap(120, 40);
			using(Graphics g = Graphics.FromImage(legend))
				DrawLegend(g, legend.Size);
			return legend;
		}

		private void DrawLegend(Graphics g, Size size)
		{
			g.Clear(Color.White);
			int width = size.Width - 8;
			double low = center - range * baseLine / 10, high = center + range * baseLine / 10;
			for(int x = 0; x < width; x++)
				g.FillRectangle(new SolidBrush(GetColor(low + (high - low) * x / Math.Max(1, width - 1))), 4 + x, 4, 1, size.Height / 2 - 4);
			g.DrawString(low.ToString("F" + precision), cellFont, Brushes.Black, 4, size.Height / 2);
			StringFormat right = new StringFormat();
			right.Alignment = StringAlignment.Far;
			g.DrawString(high.ToString("F" + precision), cellFont, Brushes.Black, new RectangleF(4, size.Height / 2, width, size.Height / 2), right);
		}

		private void legendPanel_Paint(object sender, PaintEventArgs e)
		{
			if(data != null && showLegend)
				DrawLegend(e.Graphics, legendPanel.ClientSize);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			legendPanel.SetBounds(0, 0, leftPanel.Width, topPanel.Height);
			legendPanel.Visible = showLegend && leftPanel.Width > 16 && topPanel.Height > 16;
		}

		/// <summary>
		/// The whole heatmap, labels and all, as a picture.
		/// </summary>
		private Bitmap GetImage()
		{
			int left = showRowLabels ? leftGap : 8, top = showColumnLabels ? topGap : 8;
			Bitmap image = new Bitmap(left + Math.Max(1, Cols * cellSize.Width), top + Math.Max(1, Rows * cellSize.Height));
			using(Graphics g = Graphics.FromImage(image))
			{
				g.Clear(Color.White);
				SetQuality(g);
				if(data == null)
					return image;
				if(showLegend && left > 16 && top > 16)
					DrawLegend(g, new Size(left, top));
				if(showColumnLabels)
				{
					g.TranslateTransform(left, 0);
					DrawColumnLabels(g, top, 0, Cols);
					g.ResetTransform();
				}
				if(showRowLabels)
				{
					g.TranslateTransform(0, top);
					DrawRowLabels(g, left, 0, Rows);
					g.ResetTransform();
				}
				g.TranslateTransform(left, top);
				DrawCells(g, 0, 0, Rows, Cols);
			}
			return image;
		}

		public void CopyAsImage()
		{
			Clipboard.SetImage(GetImage());
		}

		public void SaveAsPNG(string file)
		{
			using(Bitmap image = GetImage())
				image.Save(file, ImageFormat.Png);
		}

		/// <summary>
		/// Saves the heatmap as a metafile; where GDI+ can't record metafiles (Mono writes an empty
		/// file) the file gets a PNG picture.
		/// </summary>
		public void SaveAsWMF(string file)
		{
			using(Bitmap image = GetImage())
				ZALTERO.GUI.Chart.DrawingFunctions.SaveAsWMF(file, this, image.Size, delegate(Graphics g) { g.DrawImage(image, 0, 0); }, GetImage);
		}

		public void OpenInPowerPoint()
		{
			using(Bitmap image = GetImage())
				PowerPointFile.AddSlide(image, source == null ? "Heatmap" : source.Name);
		}
		#endregion
	}
}

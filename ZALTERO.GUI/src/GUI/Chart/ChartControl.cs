using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// Draws a chart over its whole client area (the inner control of a ScChartControl). A click hits the
	/// points under the mouse, a rectangle dragged with the left button (with DragSelect) the points in it:
	/// they become the selection (added to it with Ctrl) and ChartHit tells which. A rectangle dragged
	/// otherwise, with the owner's DragZoom, zooms into it and ChartZoom tells the new zoom factor.
	/// </summary>
	public class ChartControl : Control
	{
		#region Fields
		private ChartBase chart = new XYChart();
		private bool showToolTip = false;
		private bool multipleSelect = false;
		private bool dragSelect = false;
		private bool highQuality = false;
		internal bool dragZoom = false;
		internal ScChartControl owner = null;

		private ToolTip toolTip = new ToolTip();
		private string toolTipText = null;
		private MouseButtons dragButton = MouseButtons.None;
		private Point dragStart;
		private Rectangle dragRectangle = Rectangle.Empty;
		#endregion

		public event ChartHitEventHandler ChartHit;
		public event ChartZoomEventHandler ChartZoom;

		public ChartControl()
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			BackColor = Color.White;
		}

		#region Properties
		public ChartBase Chart
		{
			get { return chart; }
			set
			{
				chart = value;
				toolTipText = null;
				toolTip.SetToolTip(this, null);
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
		/// Without MultipleSelect a click or a rectangle selects one point at most.
		/// </summary>
		public bool MultipleSelect
		{
			get { return multipleSelect; }
			set { multipleSelect = value; }
		}

		/// <summary>
		/// A rectangle dragged with the left button selects the points in it (instead of zooming).
		/// </summary>
		public bool DragSelect
		{
			get { return dragSelect; }
			set { dragSelect = value; }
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
		#endregion

		#region Selection
		/// <summary>
		/// Unselects every point and serie and takes away the highlight.
		/// </summary>
		public void ClearSelection()
		{
			for(int s = 0; s < chart.SerieNo; s++)
			{
				chart[s].ClearSelection();
				chart[s].selected = false;
			}
			Invalidate();
		}

		/// <summary>
		/// Selects a point of a serie; a serie or point the chart does not have is passed over.
		/// </summary>
		public void SelectPoint(int serieIndex, int pointIndex)
		{
			if(serieIndex < 0 || serieIndex >= chart.SerieNo || pointIndex < 0 || pointIndex >= chart[serieIndex].Count)
				return;
			chart[serieIndex].SelectPoint(pointIndex);
			Invalidate();
		}

		/// <summary>
		/// Rings a point of a serie in red (the current one); -1 rings none.
		/// </summary>
		public void HighlightPoint(int serieIndex, int pointIndex)
		{
			if(serieIndex < 0 || serieIndex >= chart.SerieNo)
				return;
			chart[serieIndex].highlightedPoint = pointIndex;
			Invalidate();
		}
		#endregion

		#region Drawing
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			ChartBase.SetQuality(g, highQuality);
			chart.Draw(g, new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1));
			if(!dragRectangle.IsEmpty)
				using(Pen pen = new Pen(Color.Gray))
				{
					pen.DashStyle = DashStyle.Dash;
					g.DrawRectangle(pen, dragRectangle);
				}
			base.OnPaint(e);
		}

		/// <summary>
		/// Redraws the band of the x title, below the plot.
		/// </summary>
		public void InvalidateXTitle()
		{
			Rectangle plot = chart.PlotArea;
			if(plot.IsEmpty)
				Invalidate();
			else
				Invalidate(new Rectangle(0, plot.Bottom + 1, ClientSize.Width, ClientSize.Height - plot.Bottom - 1));
		}

		/// <summary>
		/// Redraws the band of the y title, left of the plot.
		/// </summary>
		public void InvalidateYTitle()
		{
			Rectangle plot = chart.PlotArea;
			if(plot.IsEmpty)
				Invalidate();
			else
				Invalidate(new Rectangle(0, 0, plot.Left, ClientSize.Height));
		}
		#endregion

		#region Mouse
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if(e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
			{
				dragButton = e.Button;
				dragStart = e.Location;
				dragRectangle = Rectangle.Empty;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if(dragButton != MouseButtons.None)
			{
				if(Math.Abs(e.X - dragStart.X) > 3 || Math.Abs(e.Y - dragStart.Y) > 3)
				{
					dragRectangle = Rectangle.FromLTRB(Math.Min(e.X, dragStart.X), Math.Min(e.Y, dragStart.Y), Math.Max(e.X, dragStart.X), Math.Max(e.Y, dragStart.Y));
					Invalidate();
				}
			}
			else if(showToolTip)
			{
				string text = chart.GetToolTip(e.Location);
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
			MouseButtons button = dragButton;
			Rectangle dragged = dragRectangle;
			dragButton = MouseButtons.None;
			dragRectangle = Rectangle.Empty;
			bool controlPressed = (ModifierKeys & Keys.Control) == Keys.Control;
			if(!dragged.IsEmpty)
			{
				Invalidate();
				if(button == MouseButtons.Left && dragSelect)
					Hit(dragged, controlPressed);
				else if(dragZoom && owner != null)
				{
					double factor = owner.ZoomTo(dragged);
					if(ChartZoom != null)
						ChartZoom(this, new ChartZoomEventArgs(factor));
				}
			}
			else if(button == MouseButtons.Left)
				Hit(new Rectangle(e.X - 4, e.Y - 4, 9, 9), controlPressed);
		}

		/// <summary>
		/// Selects the points in the area (added to the selection with Ctrl) and raises ChartHit.
		/// </summary>
		private void Hit(Rectangle area, bool controlPressed)
		{
			ArrayList hitSeries = new ArrayList(), hitPoints = new ArrayList();
			chart.HitTest(area, hitSeries, hitPoints);
			if(!multipleSelect && hitSeries.Count > 1)
			{
				hitSeries.RemoveRange(0, hitSeries.Count - 1);
				hitPoints.RemoveRange(0, hitPoints.Count - 1);
			}
			if(!controlPressed)
				ClearSelection();
			for(int i = 0; i < hitSeries.Count; i++)
				chart[(int)hitSeries[i]].SelectPoint((int)hitPoints[i]);
			Invalidate();
			if(ChartHit != null)
				ChartHit(this, new ChartHitEventArgs((int[])hitSeries.ToArray(typeof(int)), (int[])hitPoints.ToArray(typeof(int)), controlPressed));
		}
		#endregion

		#region Output
		/// <summary>
		/// Opens a picture of the chart with the desktop's program for pictures.
		/// </summary>
		public void OpenInEditor()
		{
			using(Bitmap image = chart.GetImage(ClientSize, highQuality))
				DrawingFunctions.OpenInEditor(image, chart.Name);
		}

		public void Print()
		{
			chart.Print();
		}

		/// <summary>
		/// Puts a picture of the chart on the clipboard.
		/// </summary>
		public void Copy()
		{
			chart.Copy(ClientSize);
		}

		/// <summary>
		/// Saves a picture of the chart to the PNG file a save dialog chooses.
		/// </summary>
		public void SaveAsPNG()
		{
			string file = DrawingFunctions.AskFile("PNG files (*.png)|*.png");
			if(file != null)
				using(Bitmap image = chart.GetImage(ClientSize, highQuality))
					image.Save(file, ImageFormat.Png);
		}

		/// <summary>
		/// Saves the chart to the metafile a save dialog chooses; where GDI+ can't record metafiles (Mono
		/// writes an empty file) the file gets a PNG picture.
		/// </summary>
		public void SaveAsWMF()
		{
			string file = DrawingFunctions.AskFile("Windows metafiles (*.wmf)|*.wmf");
			if(file == null)
				return;
			Rectangle area = new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
			DrawingFunctions.SaveAsWMF(file, this, ClientSize, delegate(Graphics g)
			{
				ChartBase.SetQuality(g, highQuality);
				chart.DrawApart(g, area);
			}, delegate { return chart.GetImage(ClientSize, highQuality); });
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

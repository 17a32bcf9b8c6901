using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// A scrolling chart: its inner ChartControl fills it at zoom 1 and is zoom times as large, with
	/// scroll bars, above.
	/// </summary>
	public class ScChartControl : UserControl
	{
		/// <summary>
		/// The largest zoom factor.
		/// </summary>
		private const double maxZoom = 8;

		private ChartControl innerControl = new ChartControl();
		private double zoom = 1;

		public ScChartControl()
		{
			AutoScroll = true;
			innerControl.owner = this;
			innerControl.Dock = DockStyle.Fill;
			Controls.Add(innerControl);
		}

		#region Properties
		public ChartControl InnerControl
		{
			get { return innerControl; }
		}

		public ChartBase Chart
		{
			get { return innerControl.Chart; }
			set { innerControl.Chart = value; }
		}

		/// <summary>
		/// A rectangle dragged on the chart (with the right button, or with the left when the inner
		/// control does not DragSelect) zooms into it.
		/// </summary>
		public bool DragZoom
		{
			get { return innerControl.dragZoom; }
			set { innerControl.dragZoom = value; }
		}
		#endregion

		#region Zoom
		/// <summary>
		/// Makes the chart factor times (1 to 8) as large as the visible area, keeping the centre of the
		/// view in view.
		/// </summary>
		public void Zoom(double factor)
		{
			double x = (ClientSize.Width / 2.0 - innerControl.Left) / innerControl.Width;
			double y = (ClientSize.Height / 2.0 - innerControl.Top) / innerControl.Height;
			SetZoom(factor);
			if(zoom > 1)
				AutoScrollPosition = new Point((int)(x * innerControl.Width - ClientSize.Width / 2.0), (int)(y * innerControl.Height - ClientSize.Height / 2.0));
		}

		/// <summary>
		/// Zooms so that the rectangle of the inner control fills the view as far as the zoom goes, and
		/// scrolls to it; returns the zoom factor.
		/// </summary>
		internal double ZoomTo(Rectangle r)
		{
			double old = zoom;
			SetZoom(zoom * Math.Min((double)ClientSize.Width / r.Width, (double)ClientSize.Height / r.Height));
			double ratio = zoom / old;
			if(zoom > 1)
				AutoScrollPosition = new Point((int)(r.X * ratio), (int)(r.Y * ratio));
			return zoom;
		}

		/// <summary>
		/// At zoom 1 the inner control fills the view; above, it is zoom times the control's size.
		/// </summary>
		private void SetZoom(double factor)
		{
			zoom = Math.Max(1, Math.Min(maxZoom, factor));
			if(zoom == 1)
			{
				AutoScrollPosition = Point.Empty;
				innerControl.Dock = DockStyle.Fill;
			}
			else
			{
				innerControl.Dock = DockStyle.None;
				innerControl.Size = new Size((int)(Width * zoom), (int)(Height * zoom));
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if(zoom > 1)
				innerControl.Size = new Size((int)(Width * zoom), (int)(Height * zoom));
		}
		#endregion
	}
}

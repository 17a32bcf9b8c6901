using System.Drawing;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// A title of a chart: the chart's own, or an axis title. Hidden until made visible.
	/// </summary>
	public class ChartTitle
	{
		private string text = "";
		private bool visible = false;
		private Color color = Color.Black;
		private Font font;

		internal ChartTitle(Font font)
		{
			this.font = font;
		}

		public string Text
		{
			get { return text; }
			set { text = value == null ? "" : value; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		internal Font Font
		{
			get { return font; }
		}

		/// <summary>
		/// Whether there is a title to draw.
		/// </summary>
		internal bool Shown
		{
			get { return visible && text != ""; }
		}
	}

	/// <summary>
	/// The list of the visible series, with their colours and markers, in the top right corner of the
	/// plot. Hidden until made visible.
	/// </summary>
	public class ChartLegend
	{
		private bool visible = false;

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}
	}

	/// <summary>
	/// The axes of a chart: their grid lines and the slant of the labels along the x axis.
	/// </summary>
	public class ChartAxis
	{
		private bool xGridShown = false;
		private bool yGridShown = true;
		private double verticalRotation = 0;

		/// <summary>
		/// Vertical grid lines at the ticks of the x axis.
		/// </summary>
		public void SetXGridShown(bool shown)
		{
			xGridShown = shown;
		}

		/// <summary>
		/// Horizontal grid lines at the ticks of the y axis.
		/// </summary>
		public void SetYGridShown(bool shown)
		{
			yGridShown = shown;
		}

		/// <summary>
		/// The angle in degrees (0 to 90) the category labels of the x axis are turned from the horizontal
		/// towards the vertical; 90 reads them upwards.
		/// </summary>
		public double VerticalRotation
		{
			get { return verticalRotation; }
			set { verticalRotation = value; }
		}

		internal bool XGridShown
		{
			get { return xGridShown; }
		}

		internal bool YGridShown
		{
			get { return yGridShown; }
		}
	}
}

using System.Drawing;

using ZALTERO.GUI.ArrayViewerHelper;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// What marks a point of an XY chart.
	/// </summary>
	public interface IMarkerShape
	{
		/// <summary>
		/// Draws the marker centred on the point in the colour.
		/// </summary>
		void Draw(Graphics g, PointF point, Color color);
	}

	/// <summary>
	/// A marker: nothing, a filled square or circle, or a text (a group's number, say), framed or not.
	/// </summary>
	public class MarkerShape : IMarkerShape
	{
		/// <summary>
		/// The width and height of a square or circle in pixels.
		/// </summary>
		private const float size = 7;

		private bool visible = true;
		private ShapeType figure;
		private string text = null;
		private Font font;
		private bool frame;

		#region Shapes
		/// <summary>
		/// No marker: the point is only hit and joined by lines.
		/// </summary>
		public static readonly MarkerShape None = new MarkerShape();

		public static readonly MarkerShape Rectangle = new MarkerShape(ShapeType.Rectangle);

		/// <summary>
		/// The circle, the marker of a serie that sets none.
		/// </summary>
		internal static readonly MarkerShape Ellipse = new MarkerShape(ShapeType.Ellipse);
		#endregion

		private MarkerShape()
		{
			visible = false;
		}

		private MarkerShape(ShapeType figure)
		{
			this.figure = figure;
		}

		/// <summary>
		/// A text marker in the font; with frame a rectangle is drawn around the text.
		/// </summary>
		public MarkerShape(string text, Font font, bool frame)
		{
			this.text = text;
			this.font = font;
			this.frame = frame;
		}

		public void Draw(Graphics g, PointF point, Color color)
		{
			if(!visible)
				return;
			using(Brush brush = new SolidBrush(color))
			{
				if(text != null)
				{
					SizeF s = g.MeasureString(text, font);
					float x = point.X - s.Width / 2, y = point.Y - s.Height / 2;
					g.DrawString(text, font, brush, x, y);
					if(frame)
						using(Pen pen = new Pen(color))
							g.DrawRectangle(pen, x, y, s.Width, s.Height);
				}
				else if(figure == ShapeType.Rectangle)
					g.FillRectangle(brush, point.X - size / 2, point.Y - size / 2, size, size);
				else
					g.FillEllipse(brush, point.X - size / 2, point.Y - size / 2, size, size);
			}
		}
	}
}

using System;
using System.Collections;
using System.Drawing;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// A chart of columns standing on 0: in each category, the columns of the visible series side by side.
	/// </summary>
	public class ColumnChart : ChartBase
	{
		public void AddSerie(ColumnChartSerie serie)
		{
			Add(serie);
		}

		protected override bool Categorical
		{
			get { return true; }
		}

		/// <summary>
		/// The data's range, widened to take in 0, where the columns stand.
		/// </summary>
		protected override void GetDataRange(out double x0, out double x1, out double y0, out double y1)
		{
			base.GetDataRange(out x0, out x1, out y0, out y1);
			if(double.IsNaN(y0))
				return;
			y0 = Math.Min(y0, 0);
			y1 = Math.Max(y1, 0);
		}

		/// <summary>
		/// The column of the point of the k-th of n visible series: the series share 80 % of the category.
		/// </summary>
		private RectangleF Column(ChartSerie serie, int k, int n, int pointIndex)
		{
			float group = plot.Width / (float)CategoryNo * 0.8f;
			float width = group / n;
			float left = X(pointIndex + 1) - group / 2 + k * width;
			float top = Y(Math.Max(serie.y[pointIndex], 0)), bottom = Y(Math.Min(serie.y[pointIndex], 0));
			return new RectangleF(left, top, width, bottom - top);
		}

		protected override void DrawSeries(Graphics g)
		{
			ArrayList visible = VisibleSeries;
			for(int k = 0; k < visible.Count; k++)
			{
				ChartSerie serie = (ChartSerie)visible[k];
				using(Pen outline = new Pen(Color.Black, serie.selected ? 2 : 1))
				using(Pen selectedOutline = new Pen(Color.Red, 2))
					for(int i = 0; i < serie.Count; i++)
					{
						if(!serie.IsValid(i))
							continue;
						RectangleF r = Column(serie, k, visible.Count, i);
						using(Brush brush = new SolidBrush(serie.GetPointColor(i)))
							g.FillRectangle(brush, r);
						Pen pen = serie.IsSelected(i) || i == serie.highlightedPoint ? selectedOutline : outline;
						g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
						float x = r.Left + r.Width / 2;
						if(serie.plusErrors != null)
							DrawErrorBar(g, Pens.Black, x, Y(serie.y[i]), Y(serie.Top(i)));
						if(serie.HasStar(i))
							DrawStar(g, x, Math.Min(r.Top, Y(serie.Top(i))) - 3);
					}
			}
		}

		/// <summary>
		/// The columns that reach into the area.
		/// </summary>
		internal override void HitTest(Rectangle area, ArrayList hitSeries, ArrayList hitPoints)
		{
			if(plot.IsEmpty)
				return;
			ArrayList visible = VisibleSeries;
			for(int s = 0; s < series.Count; s++)
			{
				ChartSerie serie = this[s];
				int k = visible.IndexOf(serie);
				if(k < 0)
					continue;
				for(int i = 0; i < serie.Count; i++)
				{
					if(!serie.IsValid(i))
						continue;
					RectangleF r = Column(serie, k, visible.Count, i);
					// A column of 0 is a line; it is hit within a pixel.
					r.Inflate(0, 1);
					if(r.IntersectsWith(area))
					{
						hitSeries.Add(s);
						hitPoints.Add(i);
					}
				}
			}
		}
	}
}

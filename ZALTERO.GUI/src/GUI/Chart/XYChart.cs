using System;
using System.Collections;
using System.Drawing;

using ZALTERO.Statistics;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// A chart of point series: scattered, or joined into lines (a profile).
	/// </summary>
	public class XYChart : ChartBase
	{
		#region Data
		public void AddSerie(XYChartSerie serie)
		{
			Add(serie);
		}

		public new XYChartSerie this[int serieIndex]
		{
			get { return (XYChartSerie)series[serieIndex]; }
		}

		/// <summary>
		/// With AutoBottomGap the bottom gap is made to hold the x labels and the x title, whatever
		/// BottomGap says.
		/// </summary>
		public bool AutoBottomGap
		{
			get { return autoBottomGap; }
			set { autoBottomGap = value; }
		}

		/// <summary>
		/// One line per row of the data, named after the row, over the columns as categories.
		/// </summary>
		public void SetData(MatrixData data)
		{
			SetData(data, null, null);
		}

		/// <summary>
		/// One line per row of the data over the columns, each value with an error bar of the length the
		/// same cell of errors gives, up and down.
		/// </summary>
		public void SetData(MatrixData data, MatrixData errors)
		{
			SetData(data, errors, null);
		}

		/// <summary>
		/// One line per row of the data, the columns at the x positions.
		/// </summary>
		public void SetData(MatrixData data, double[] x)
		{
			SetData(data, null, x);
		}

		/// <summary>
		/// One line per row of the data, the columns at the x positions (or as categories when x is null),
		/// with the error bars of errors when it is not null.
		/// </summary>
		public void SetData(MatrixData data, MatrixData errors, double[] x)
		{
			Clear();
			SetXLabels(x == null ? (string[])data.ColumnNames : null);
			for(int r = 0; r < data.Rows; r++)
			{
				XYChartSerie serie = x == null ? new XYChartSerie(data.GetRowName(r), data.Row(r)) : new XYChartSerie(data.GetRowName(r), x, data.Row(r));
				serie.Connector.Type = ChartSerieConnectorType.Line;
				if(errors != null)
					serie.AddErrorBars(errors.Row(r));
				AddSerie(serie);
			}
		}
		#endregion

		#region Drawing
		protected override void DrawSeries(Graphics g)
		{
			foreach(XYChartSerie serie in VisibleSeries)
			{
				using(Pen pen = new Pen(serie.color, serie.selected ? 3 : 1))
				{
					if(serie.Connector.Type == ChartSerieConnectorType.Line)
						for(int i = 1; i < serie.Count; i++)
							if(serie.IsValid(i - 1) && serie.IsValid(i))
								g.DrawLine(pen, Position(serie, i - 1), Position(serie, i));
					if(serie.plusErrors != null)
						using(Pen errorPen = new Pen(serie.color))
							for(int i = 0; i < serie.Count; i++)
								if(serie.IsValid(i))
								{
									float x = X(serie.x[i]);
									DrawErrorBar(g, errorPen, x, Y(serie.y[i]), Y(serie.Top(i)));
									DrawErrorBar(g, errorPen, x, Y(serie.y[i]), Y(serie.Bottom(i)));
								}
				}
				for(int i = 0; i < serie.Count; i++)
				{
					if(!serie.IsValid(i))
						continue;
					PointF p = Position(serie, i);
					serie.GetPointShape(i).Draw(g, p, serie.GetPointColor(i));
					if(serie.IsSelected(i))
						g.DrawRectangle(Pens.Black, p.X - 5, p.Y - 5, 10, 10);
					if(serie.HasStar(i))
						DrawStar(g, p.X, Math.Min(p.Y, Y(serie.Top(i))) - 3);
				}
				int h = serie.highlightedPoint;
				if(h >= 0 && h < serie.Count && serie.IsValid(h))
				{
					PointF p = Position(serie, h);
					using(Pen pen = new Pen(Color.Red, 2))
						g.DrawEllipse(pen, p.X - 7, p.Y - 7, 14, 14);
				}
			}
		}

		private PointF Position(ChartSerie serie, int pointIndex)
		{
			return new PointF(X(serie.x[pointIndex]), Y(serie.y[pointIndex]));
		}

		/// <summary>
		/// A line, if the serie has one, with the serie's marker in its middle.
		/// </summary>
		protected override void DrawLegendSymbol(Graphics g, ChartSerie serie, Rectangle r)
		{
			XYChartSerie xySerie = (XYChartSerie)serie;
			float y = r.Top + r.Height / 2f;
			if(xySerie.Connector.Type == ChartSerieConnectorType.Line)
				using(Pen pen = new Pen(serie.color, serie.selected ? 3 : 1))
					g.DrawLine(pen, r.Left, y, r.Right, y);
			xySerie.Shape.Draw(g, new PointF(r.Left + r.Width / 2f, y), serie.color);
		}
		#endregion

		#region Hit test
		/// <summary>
		/// The points inside the area and, of a joined serie, the point nearer the area's centre of each
		/// line piece that crosses it.
		/// </summary>
		internal override void HitTest(Rectangle area, ArrayList hitSeries, ArrayList hitPoints)
		{
			if(plot.IsEmpty)
				return;
			PointF centre = new PointF(area.Left + area.Width / 2f, area.Top + area.Height / 2f);
			for(int s = 0; s < series.Count; s++)
			{
				XYChartSerie serie = this[s];
				if(!serie.Visible)
					continue;
				ArrayList hit = new ArrayList();
				for(int i = 0; i < serie.Count; i++)
					if(serie.IsValid(i) && area.Contains(Point.Round(Position(serie, i))))
						hit.Add(i);
				if(serie.Connector.Type == ChartSerieConnectorType.Line)
					for(int i = 1; i < serie.Count; i++)
					{
						if(!serie.IsValid(i - 1) || !serie.IsValid(i))
							continue;
						PointF a = Position(serie, i - 1), b = Position(serie, i);
						if(!Crosses(area, a, b))
							continue;
						int nearer = Distance(a, centre) <= Distance(b, centre) ? i - 1 : i;
						if(!hit.Contains(nearer))
							hit.Add(nearer);
					}
				foreach(int i in hit)
				{
					hitSeries.Add(s);
					hitPoints.Add(i);
				}
			}
		}

		private static double Distance(PointF a, PointF b)
		{
			return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
		}

		/// <summary>
		/// Whether the line piece from a to b passes through the rectangle (clipped as Liang and Barsky do).
		/// </summary>
		private static bool Crosses(Rectangle r, PointF a, PointF b)
		{
			double t0 = 0, t1 = 1;
			double dx = b.X - a.X, dy = b.Y - a.Y;
			double[] p = { -dx, dx, -dy, dy };
			double[] q = { a.X - r.Left, r.Right - a.X, a.Y - r.Top, r.Bottom - a.Y };
			for(int i = 0; i < 4; i++)
			{
				if(p[i] == 0)
				{
					if(q[i] < 0)
						return false;
					continue;
				}
				double t = q[i] / p[i];
				if(p[i] < 0)
					t0 = Math.Max(t0, t);
				else
					t1 = Math.Min(t1, t);
				if(t0 > t1)
					return false;
			}
			return true;
		}
		#endregion
	}
}

using System.Drawing;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// How the points of a serie are joined.
	/// </summary>
	public enum ChartSerieConnectorType
	{
		None,
		Line
	}

	/// <summary>
	/// The joining of the points of a serie, in their order.
	/// </summary>
	public class ChartSerieConnector
	{
		private ChartSerieConnectorType type = ChartSerieConnectorType.None;

		public ChartSerieConnectorType Type
		{
			get { return type; }
			set { type = value; }
		}
	}

	/// <summary>
	/// A point of an XY chart; its text is "(x, y)".
	/// </summary>
	public class XYChartPoint
	{
		private double x, y;

		internal XYChartPoint(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public double X
		{
			get { return x; }
		}

		public double Y
		{
			get { return y; }
		}

		public override string ToString()
		{
			return "(" + x.ToString("G5") + ", " + y.ToString("G5") + ")";
		}
	}

	/// <summary>
	/// The points of an XY chart, marked by a shape and, with a line connector, joined. A derived serie
	/// gives each point its own colour, marker and tooltip.
	/// </summary>
	public class XYChartSerie : ChartSerie
	{
		protected IMarkerShape shape = MarkerShape.Ellipse;
		private ChartSerieConnector connector = new ChartSerieConnector();

		/// <summary>
		/// The values at the x positions 1, 2... n.
		/// </summary>
		public XYChartSerie(string name, double[] y) : base(name, Positions(y.Length), y)
		{
		}

		public XYChartSerie(string name, double[] x, double[] y) : base(name, x, y)
		{
		}

		public XYChartPoint this[int pointIndex]
		{
			get { return new XYChartPoint(x[pointIndex], y[pointIndex]); }
		}

		/// <summary>
		/// The marker of every point (a circle unless set).
		/// </summary>
		public IMarkerShape Shape
		{
			get { return shape; }
			set { shape = value; }
		}

		public ChartSerieConnector Connector
		{
			get { return connector; }
		}

		/// <summary>
		/// Bars of the error's length above and below each point.
		/// </summary>
		public void AddErrorBars(double[] errors)
		{
			plusErrors = errors;
			minusErrors = errors;
		}

		public virtual IMarkerShape GetPointShape(int pointIndex)
		{
			return shape;
		}

		public override string GetPointToolTip(int pointIndex)
		{
			return name + "\r\n" + this[pointIndex];
		}
	}
}

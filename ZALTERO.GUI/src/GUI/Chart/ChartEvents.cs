using System;
using System.Collections;

namespace ZALTERO.GUI.Chart
{
	#region Hit
	/// <summary>
	/// The points a click or a dragged rectangle hit in a chart: pairs of a serie index and a point index.
	/// </summary>
	public class ChartHitEventArgs : EventArgs
	{
		private int[] series;
		private int[] points;
		private bool controlPressed;

		internal ChartHitEventArgs(int[] series, int[] points, bool controlPressed)
		{
			this.series = series;
			this.points = points;
			this.controlPressed = controlPressed;
		}

		/// <summary>
		/// The point indices hit, each once, in ascending order (a point index hit in two series counts once).
		/// </summary>
		public int[] UniquePoints
		{
			get { return Unique(points); }
		}

		/// <summary>
		/// The serie indices hit, each once, in ascending order.
		/// </summary>
		public int[] UniqueSeries
		{
			get { return Unique(series); }
		}

		/// <summary>
		/// Whether Ctrl was held: the hit adds to the selection instead of replacing it.
		/// </summary>
		public bool ControlPressed
		{
			get { return controlPressed; }
		}

		private static int[] Unique(int[] values)
		{
			ArrayList list = new ArrayList();
			foreach(int v in values)
				if(!list.Contains(v))
					list.Add(v);
			list.Sort();
			return (int[])list.ToArray(typeof(int));
		}
	}

	public delegate void ChartHitEventHandler(object sender, ChartHitEventArgs e);
	#endregion

	#region Zoom
	/// <summary>
	/// The zoom factor a chart control took when the user dragged a rectangle to zoom into.
	/// </summary>
	public class ChartZoomEventArgs : EventArgs
	{
		private double zoomFactor;

		internal ChartZoomEventArgs(double zoomFactor)
		{
			this.zoomFactor = zoomFactor;
		}

		/// <summary>
		/// The new size of the chart against the visible area, 1 to 8.
		/// </summary>
		public double ZoomFactor
		{
			get { return zoomFactor; }
		}
	}

	public delegate void ChartZoomEventHandler(object sender, ChartZoomEventArgs e);
	#endregion

	#region Grid hit
	/// <summary>
	/// The chart of a chart grid that a click or a dragged rectangle hit.
	/// </summary>
	public class ChartGridHitEventArgs : EventArgs
	{
		private int chartIndex;
		private bool controlPressed;

		internal ChartGridHitEventArgs(int chartIndex, bool controlPressed)
		{
			this.chartIndex = chartIndex;
			this.controlPressed = controlPressed;
		}

		/// <summary>
		/// The index of the chart's provider, or -1 when the click was beside every chart.
		/// </summary>
		public int ChartIndex
		{
			get { return chartIndex; }
		}

		/// <summary>
		/// Whether Ctrl was held (or the chart is not the first of a dragged rectangle): the chart is added
		/// to the selection.
		/// </summary>
		public bool ControlPressed
		{
			get { return controlPressed; }
		}
	}

	public delegate void ChartGridHitEventHandler(object sender, ChartGridHitEventArgs e);
	#endregion

	#region Resize gap
	/// <summary>
	/// A gap between a chart's border and its plot area that the user dragged to a new size in pixels;
	/// the gaps that did not change are 0.
	/// </summary>
	public class ChartResizeGapEventArgs : EventArgs
	{
		private int leftGap, rightGap, topGap, bottomGap;

		internal ChartResizeGapEventArgs(int leftGap, int rightGap, int topGap, int bottomGap)
		{
			this.leftGap = leftGap;
			this.rightGap = rightGap;
			this.topGap = topGap;
			this.bottomGap = bottomGap;
		}

		public int LeftGap
		{
			get { return leftGap; }
		}

		public int RightGap
		{
			get { return rightGap; }
		}

		public int TopGap
		{
			get { return topGap; }
		}

		public int BottomGap
		{
			get { return bottomGap; }
		}
	}

	public delegate void ChartResizeGapEventHandler(object sender, ChartResizeGapEventArgs e);
	#endregion
}

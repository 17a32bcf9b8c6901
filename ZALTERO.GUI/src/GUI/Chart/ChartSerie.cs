using System;
using System.Collections;
using System.Drawing;

using ZALTERO.Collections;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// A named row of points of a chart, with their error bars, stars and selection.
	/// </summary>
	public abstract class ChartSerie
	{
		#region Fields
		internal string name;
		internal double[] x;
		internal double[] y;
		/// <summary>
		/// The lengths of the error bars above and below each point; null draws none.
		/// </summary>
		internal double[] plusErrors = null;
		internal double[] minusErrors = null;
		internal Logical stars = null;
		internal Color color = Color.Blue;
		private bool visible = true;
		internal bool selected = false;
		private ArrayList selectedPoints = new ArrayList();
		internal int highlightedPoint = -1;
		#endregion

		protected ChartSerie(string name, double[] x, double[] y)
		{
			this.name = name;
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// The positions 1, 2... n, for a serie given by its values alone.
		/// </summary>
		protected static double[] Positions(int n)
		{
			double[] positions = new double[n];
			for(int i = 0; i < n; i++)
				positions[i] = i + 1;
			return positions;
		}

		#region Public
		/// <summary>
		/// A hidden serie is neither drawn, listed in the legend nor hit.
		/// </summary>
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		/// <summary>
		/// A selected serie is drawn bold.
		/// </summary>
		public void SetSelected(bool selected)
		{
			this.selected = selected;
		}

		/// <summary>
		/// The indices of the selected points, ascending.
		/// </summary>
		public int[] GetSelectedPoints()
		{
			ArrayList sorted = (ArrayList)selectedPoints.Clone();
			sorted.Sort();
			return (int[])sorted.ToArray(typeof(int));
		}

		/// <summary>
		/// Marks the points whose value is true with a star.
		/// </summary>
		public void SetStars(Logical stars)
		{
			this.stars = stars;
		}

		public virtual Color GetPointColor(int pointIndex)
		{
			return color;
		}

		public virtual string GetPointToolTip(int pointIndex)
		{
			return name + "\r\n" + y[pointIndex];
		}
		#endregion

		#region Chart's side
		internal int Count
		{
			get { return y.Length; }
		}

		/// <summary>
		/// A point with a missing coordinate is not drawn.
		/// </summary>
		internal bool IsValid(int pointIndex)
		{
			return !double.IsNaN(x[pointIndex]) && !double.IsNaN(y[pointIndex]);
		}

		internal double Top(int pointIndex)
		{
			return plusErrors == null || double.IsNaN(plusErrors[pointIndex]) ? y[pointIndex] : y[pointIndex] + plusErrors[pointIndex];
		}

		internal double Bottom(int pointIndex)
		{
			return minusErrors == null || double.IsNaN(minusErrors[pointIndex]) ? y[pointIndex] : y[pointIndex] - minusErrors[pointIndex];
		}

		internal bool HasStar(int pointIndex)
		{
			return stars != null && pointIndex < stars.Length && stars[pointIndex];
		}

		internal bool IsSelected(int pointIndex)
		{
			return selectedPoints.Contains(pointIndex);
		}

		internal void SelectPoint(int pointIndex)
		{
			if(!selectedPoints.Contains(pointIndex))
				selectedPoints.Add(pointIndex);
		}

		internal void ClearSelection()
		{
			selectedPoints.Clear();
			highlightedPoint = -1;
		}
		#endregion
	}
}

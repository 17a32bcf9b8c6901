using System;
using System.Collections;

using CenterSpace.NMath.Core;

using ZALTERO.Collections;

namespace ZALTERO.Statistics {
	/// <summary>
	/// Fills NaN cells from a weighted mean of the K nearest rows, using inverse-distance weights.
	/// </summary>
	public class MatrixImputation {
		public int K {
			get {
				return k;
			}

			set {
				k = value;
			}
		}

		public int P {
			get {
				return p;
			}

			set {
				p = value;
			}
		}

		private int k = 10;
		private int p = 1;

		/// <summary>
		/// Missing values in input matrix are imputated with KNN-ance.
		/// </summary>
		/// <returns>Imputated matrix.</returns>
		public DoubleMatrix KNNImpute(ILogger logger, DoubleMatrix dm) {
			// Needs more than K rows so that K neighbours other than the row itself can exist.
			if (dm.Rows < k + 1)
				throw new Exception("Row number is not greater than K.");

			// Writes into a copy but reads only the original, so imputed values never feed later
			// distances or neighbour values.
			DoubleMatrix m = dm.Clone() as DoubleMatrix;
			DistanceCache dist = new DistanceCache(dm);

			for (int i = 0; i < dm.Rows; i++) {
				// find indices of missing values in the i-th row
				IntList cols = new IntList();

				for (int j = 0; j < dm.Cols; j++)
					if (Double.IsNaN(dm[i, j]))
						cols.Add(j);
				int[] jj = cols.ToArray();

				// nothing to do anymore with i-th row
				if (jj.Length == 0)
					continue;

				// list of 1/distances
				ArrayList dists = new ArrayList();

				// find all distances from i-th row to others
				for (int i2 = 0; i2 < m.Rows; i2++) {
					// distance from itself to itself is assumed to be zero
					if (i2 == i)
						continue;

					double d = dist[i, i2];

					// it may happen to be zero
					d = Math.Max(d, 0.0001); // tolenrance

					// Sorted ascending, the nearest rows end up last, so the loop below walks from
					// the end.
					dists.Add(new DoubleIntPair(1.0 / d, i2));
				}

				// sort distances in descending order
				dists.Sort();

				// impute using K nearest-neighbors
				for (int j = 0; j < jj.Length; j++) {
					int col = jj[j];
					int n = 0;
					double w = 0.0;
					double s = 0.0;

					// look for K nearest neighbors with non-missing values in the j-th column
					for (int n2 = dists.Count - 1; n2 >= 0; n2--) {
						DoubleIntPair pair = dists[n2] as DoubleIntPair;
						int row2 = pair.Second;
						double x2 = dm[row2, col];

						if (Double.IsNaN(x2))	// disqualified
							continue;

						double w2 = pair.First;
						w += w2;
						s += x2 * w2;
						n++;

						if (n == k)	// K neighbors are collected
							break;
					}

					// If every other row is NaN in this column, w stays 0 and the result is NaN.
					m[i, col] = s / w;
				}

				logger.SetProgress((i + 1) * 100 / dm.Rows);
			}

			return m;
		}

		/// <summary>
		/// Cache for distances between input matrix rows.
		/// </summary>
		private class DistanceCache {
			private DoubleMatrix m;
			private Distance distance;

			public DistanceCache(DoubleMatrix m) {
				this.m = m;

				// The row-pair cache is only built below 5000 rows to bound its memory; larger
				// inputs recompute every distance.
				if (m.Rows < 5000) {
					distance = new Distance(m.Rows);
					// -1 marks a pair that has not been computed yet, since real distances are
					// never negative.
					distance.Fill(-1.0);
				}
			}

			public double this[int row1, int row2] {
				get {
					if (distance != null) {
						double d = distance[row1, row2];

						if (d >= 0.0)
							return d;
						else {
							d = GetDistance(m, row1, row2);
							distance[row1, row2] = d;
							return d;
						}
					} else
						return GetDistance(m, row1, row2);
				}
			}

			private double GetDistance(DoubleMatrix dm, int row1, int row2) {
				DoubleVector v1 = dm.Row(row1);
				DoubleVector v2 = dm.Row(row2);

				double d = 0.0;
				int n = 0;

				for (int i = 0; i < dm.Cols; i++) {
					double x1 = v1[i];
					double x2 = v2[i];

					if (Double.IsNaN(x1) || Double.IsNaN(x2))
						continue;

					d += Functions.Square(x1 - x2);
					n++;
				}

				// RMS distance over columns present in both rows; when no column is shared, n is 0
				// and the result is NaN.
				return Math.Sqrt(d / n);
			}
		}
	}
}

/*
 * Factors a symmetric matrix once, at construction, through an NMath decomposition server, then
 * exposes eigenvalues, eigenvectors and dimensions, with Rank counting eigenvalues above a
 * tolerance.
 */
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;

using ZALTERO.Collections;

namespace ZALTERO.Statistics {
	public class Eigen {
		private DoubleSymEigDecomp eigen;

		public Eigen(DoubleSymmetricMatrix matrix) {
			DoubleSymEigDecompServer server = new DoubleSymEigDecompServer();
			eigen = server.Factor(matrix);
		}

		public DoubleMatrix EigenVectors {
			get {
				return eigen.EigenVectors;
			}
		}

		public DoubleVector EigenValues {
			get {
				return eigen.EigenValues;
			}
		}

		public int Rank {
			get {
				int rank = 0;

				// The comparison is strict, so an eigenvalue equal to Functions.EPS, or any
				// negative one, is not counted.
				for (int i = 0; i < this.EigenValues.Length; i++)
					if (eigen.EigenValue(i) > Functions.EPS)
						rank++;

				return rank;
			}
		}

		public int Rows {
			get {
				return eigen.Rows;
			}
		}

		public int Cols {
			get {
				return eigen.Cols;
			}
		}

		public bool IsGood {
			get {
				return eigen.IsGood;
			}
		}
	}
}

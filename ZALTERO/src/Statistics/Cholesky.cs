/*
 * Wraps an NMath symmetric positive-definite factorization of a matrix, passing the success flag,
 * solving, the upper-triangular factor and the inverse straight through to it.
 */
using ZALTERO.Collections;
using ZALTERO.Statistics;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;

namespace ZALTERO.Statistics {
	public class Cholesky {
		private DoubleSymPDFact fact;

		public Cholesky(DoubleSymmetricMatrix dsm) {
			fact = new DoubleSymPDFact(dsm);
		}

		public bool IsGood {
			get {
				return fact.IsGood;
			}
		}

		public DoubleVector Solve(DoubleVector xty) {
			return fact.Solve(xty);
		}

		public DoubleUpperTriMatrix CholeskyFactor {
			get {
				return fact.CholeskyFactor;
			}
		}

		public DoubleSymmetricMatrix Inverse() {
			return fact.Inverse();
		}
	}
}

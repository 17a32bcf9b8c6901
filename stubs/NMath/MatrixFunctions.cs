// Stand-in for the numeric library's MatrixFunctions (no registry serves the library): the
// structured-matrix functions the program calls, written from its callers. Not static or sealed,
// because ZALTERO.Statistics.NMatrix derives from it.
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Products and triangular solves with symmetric and triangular matrices.
    /// </summary>
    public class MatrixFunctions
    {
        /// <summary>The row vector v'A.</summary>
        public static DoubleVector Product(DoubleVector v, DoubleSymmetricMatrix A)
        {
            if (v.Length != A.Order)
                throw new MismatchedSizeException("Vector-matrix product", v.Length, A.Order);
            DoubleVector p = new DoubleVector(A.Order);
            for (int j = 0; j < A.Order; j++)
                for (int i = 0; i < A.Order; i++)
                    p[j] += v[i] * A[i, j];
            return p;
        }

        /// <summary>Solves R x = b by back substitution.</summary>
        public static DoubleVector Solve(DoubleUpperTriMatrix R, DoubleVector b)
        {
            int n = R.Order;
            DoubleVector x = (DoubleVector)b.Clone();
            for (int i = n - 1; i >= 0; i--)
            {
                for (int j = i + 1; j < n; j++)
                    x[i] -= R[i, j] * x[j];
                x[i] /= R[i, i];
            }
            return x;
        }

        /// <summary>Solves L x = b by forward substitution.</summary>
        public static DoubleVector Solve(DoubleLowerTriMatrix L, DoubleVector b)
        {
            int n = L.Order;
            DoubleVector x = (DoubleVector)b.Clone();
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < i; j++)
                    x[i] -= L[i, j] * x[j];
                x[i] /= L[i, i];
            }
            return x;
        }
    }
}

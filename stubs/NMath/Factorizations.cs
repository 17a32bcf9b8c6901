// Stand-in for the numeric library's Cholesky and QR factorizations (no registry serves the
// library): small managed versions with only the members the program calls.
using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Cholesky factorization A = R'R of a symmetric positive definite matrix, R upper triangular.
    /// </summary>
    public class DoubleSymPDFact
    {
        private DoubleUpperTriMatrix r_;
        private bool good_ = true;

        /// <summary>Factors A; <see cref="IsGood"/> is false when A is not positive definite.</summary>
        public DoubleSymPDFact(DoubleSymmetricMatrix A)
        {
            int n = A.Order;
            r_ = new DoubleUpperTriMatrix(new DoubleVector(n*(n + 1)/2));
            for (int j = 0; j < n && good_; j++)
                for (int i = 0; i <= j; i++)
                {
                    double s = A[i, j];
                    for (int k = 0; k < i; k++)
                        s -= r_[k, i] * r_[k, j];
                    if (i < j)
                        r_[i, j] = s / r_[i, i];
                    else if (s > 0)
                        r_[j, j] = Math.Sqrt(s);
                    else
                        good_ = false;
                }
        }

        /// <summary>False when the matrix was not positive definite.</summary>
        public bool IsGood { get { return good_; } }

        /// <summary>The upper triangular factor R.</summary>
        public DoubleUpperTriMatrix CholeskyFactor { get { return r_; } }

        /// <summary>Solves A x = b.</summary>
        public DoubleVector Solve(DoubleVector b)
        {
            return MatrixFunctions.Solve(r_, MatrixFunctions.Solve(r_.Transpose(), b));
        }

        /// <summary>The inverse of A, column by column from <see cref="Solve"/>.</summary>
        public DoubleSymmetricMatrix Inverse()
        {
            int n = r_.Order;
            DoubleSymmetricMatrix inv = new DoubleSymmetricMatrix(n);
            for (int j = 0; j < n; j++)
            {
                DoubleVector e = new DoubleVector(n);
                e[j] = 1;
                DoubleVector x = Solve(e);
                for (int i = 0; i <= j; i++)
                    inv[i, j] = x[i];
            }
            return inv;
        }
    }

    /// <summary>
    /// Householder QR factorization A = QR of an m x n matrix; Q is m x m and kept as its
    /// reflections.
    /// </summary>
    public class DoubleQRDecomp
    {
        private DoubleVector[] reflections_;
        private DoubleVector rDiagonal_;

        /// <summary>Factors A (which is left unchanged), without column pivoting.</summary>
        public DoubleQRDecomp(DoubleMatrix A)
        {
            DoubleMatrix r = (DoubleMatrix)A.Clone();
            int k = Math.Min(A.Rows, A.Cols);
            reflections_ = new DoubleVector[k];
            rDiagonal_ = new DoubleVector(k);
            for (int j = 0; j < k; j++)
            {
                // The reflection maps r[j.., j] onto alpha·e1, choosing the sign that avoids
                // cancellation.
                DoubleVector x = r.Col(j)[new Slice(j, A.Rows - j)];
                double norm = Math.Sqrt(NMathFunctions.SumOfSquares(x));
                double alpha = x[0] > 0 ? -norm : norm;
                DoubleVector v = (DoubleVector)x.Clone();
                v[0] -= alpha;
                double vv = NMathFunctions.SumOfSquares(v);
                reflections_[j] = vv == 0 ? null : v / Math.Sqrt(vv);
                Reflect(reflections_[j], r, j);
                rDiagonal_[j] = r[j, j];
            }
        }

        /// <summary>Applies I - 2vv' to rows j.. of every column of m.</summary>
        private static void Reflect(DoubleVector v, DoubleMatrix m, int j)
        {
            if (v == null)
                return;
            for (int c = 0; c < m.Cols; c++)
            {
                DoubleVector col = m.Col(c)[new Slice(j, m.Rows - j)];
                col[Slice.All] = col - 2 * NMathFunctions.Dot(v, col) * v;
            }
        }

        /// <summary>The diagonal of R.</summary>
        public DoubleVector RDiagonal()
        {
            return (DoubleVector)rDiagonal_.Clone();
        }

        /// <summary>Q·C for a matrix C with as many rows as A.</summary>
        public DoubleMatrix QM(DoubleMatrix C)
        {
            DoubleMatrix m = (DoubleMatrix)C.Clone();
            for (int j = reflections_.Length - 1; j >= 0; j--)
                Reflect(reflections_[j], m, j);
            return m;
        }
    }

    /// <summary>
    /// Makes <see cref="DoubleQRDecomp"/> objects. Columns are never pivoted; the program turns
    /// pivoting off.
    /// </summary>
    public class DoubleQRDecompServer
    {
        /// <summary>Whether columns would be pivoted.</summary>
        public bool Pivoting { get; set; }

        /// <summary>Factors A.</summary>
        public DoubleQRDecomp GetDecomp(DoubleMatrix A)
        {
            return new DoubleQRDecomp(A);
        }
    }
}

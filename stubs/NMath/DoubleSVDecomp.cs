// Stand-in for the numeric library's singular value decomposition (no registry serves the
// library): a thin SVD by one-sided Jacobi rotations, with only the members the program calls.
using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Thin singular value decomposition A = U·diag(D)·V' of an m x n matrix: with k = min(m, n),
    /// U is m x k, V is n x k and D holds k values, largest first. A singular value that is zero to
    /// rounding is returned as 0 with zero columns of U and V, so U spans the column space of A.
    /// </summary>
    public class DoubleSVDecomp
    {
        private const int MaxSweeps = 60;
        private DoubleMatrix u_, v_;
        private DoubleVector d_;
        private bool fail_;

        /// <summary>Decomposes A (which is left unchanged).</summary>
        public DoubleSVDecomp(DoubleMatrix A)
        {
            // Jacobi works on the columns, so a wide matrix is decomposed through its transpose.
            bool wide = A.Rows < A.Cols;
            DoubleMatrix w = wide ? A.Transpose() : (DoubleMatrix)A.Clone();
            DoubleMatrix v = Identity(w.Cols);
            int n = w.Cols;
            double tol = w.Rows * 1e-15;
            bool rotated = true;
            for (int sweep = 0; rotated && sweep < MaxSweeps; sweep++)
            {
                rotated = false;
                for (int p = 0; p < n - 1; p++)
                    for (int q = p + 1; q < n; q++)
                    {
                        double alpha = NMathFunctions.SumOfSquares(w.Col(p));
                        double beta = NMathFunctions.SumOfSquares(w.Col(q));
                        double gamma = NMathFunctions.Dot(w.Col(p), w.Col(q));
                        if (Math.Abs(gamma) <= tol * Math.Sqrt(alpha * beta))
                            continue;
                        rotated = true;
                        double zeta = (beta - alpha) / (2 * gamma);
                        double t = Math.Sign(zeta) / (Math.Abs(zeta) + Math.Sqrt(1 + zeta * zeta));
                        if (zeta == 0)
                            t = 1;
                        double c = 1 / Math.Sqrt(1 + t * t);
                        Rotate(w, p, q, c, c * t);
                        Rotate(v, p, q, c, c * t);
                    }
            }
            fail_ = rotated;

            // The column norms are the singular values; order the columns by them, largest first.
            double[] norms = new double[n];
            int[] order = new int[n];
            for (int j = 0; j < n; j++)
            {
                norms[j] = -Math.Sqrt(NMathFunctions.SumOfSquares(w.Col(j)));
                order[j] = j;
            }
            Array.Sort((double[])norms.Clone(), order);
            double tiny = Math.Max(w.Rows, n) * 2.2e-16 * (n > 0 ? -norms[order[0]] : 0);
            DoubleMatrix left = new DoubleMatrix(w.Rows, n);
            DoubleMatrix right = new DoubleMatrix(n, n);
            d_ = new DoubleVector(n);
            for (int j = 0; j < n; j++)
            {
                double s = -norms[order[j]];
                if (s <= tiny)
                    continue;
                d_[j] = s;
                right.Col(j)[Slice.All] = v.Col(order[j]);
                left.Col(j)[Slice.All] = w.Col(order[j]) / s;
            }
            u_ = wide ? right : left;
            v_ = wide ? left : right;
        }

        private static DoubleMatrix Identity(int n)
        {
            DoubleMatrix m = new DoubleMatrix(n, n);
            for (int i = 0; i < n; i++)
                m[i, i] = 1;
            return m;
        }

        private static void Rotate(DoubleMatrix m, int p, int q, double c, double s)
        {
            DoubleVector cp = m.Col(p), cq = m.Col(q);
            DoubleVector np = c * cp - s * cq;
            cq[Slice.All] = s * cp + c * cq;
            cp[Slice.All] = np;
        }

        /// <summary>U, m x k.</summary>
        public DoubleMatrix LeftVectors { get { return u_; } }

        /// <summary>V, n x k.</summary>
        public DoubleMatrix RightVectors { get { return v_; } }

        /// <summary>The k singular values, largest first.</summary>
        public DoubleVector SingularValues { get { return d_; } }

        /// <summary>True when the rotations did not converge.</summary>
        public bool Fail { get { return fail_; } }
    }

    /// <summary>
    /// Makes <see cref="DoubleSVDecomp"/> objects. Both sets of singular vectors are always
    /// computed; the two flags only record what the caller asked for.
    /// </summary>
    public class DoubleSVDecompServer
    {
        /// <summary>Whether U is wanted.</summary>
        public bool ComputeLeftVectors { get; set; }

        /// <summary>Whether V is wanted.</summary>
        public bool ComputeRightVectors { get; set; }

        /// <summary>Decomposes A.</summary>
        public DoubleSVDecomp GetDecomp(DoubleMatrix A)
        {
            return new DoubleSVDecomp(A);
        }
    }
}

// Stand-in for the numeric library's NMathFunctions (no registry serves the library): the static
// functions the program calls, written from its callers. Not static or sealed, because
// ZALTERO.Statistics.NMath derives from it.
using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Static functions on vectors and matrices.
    /// </summary>
    public class NMathFunctions
    {
        #region Delegates

        /// <summary>A function of one double.</summary>
        public delegate double DoubleUnaryFunction(double x);
        /// <summary>A function of two doubles.</summary>
        public delegate double DoubleBinaryFunction(double x, double y);
        /// <summary>A function of a double and an int.</summary>
        public delegate double DoubleIntFunction(double x, int n);
        /// <summary>A function without arguments.</summary>
        public delegate double DoubleFunction();

        #endregion

        #region Vector functions

        /// <summary>Inner product of two vectors of equal length.</summary>
        public static double Dot(DoubleVector v, DoubleVector w)
        {
            if (v.Length != w.Length)
                throw new MismatchedSizeException("Dot product", v.Length, w.Length);
            double sum = 0;
            for (int i = 0; i < v.Length; i++)
                sum += v[i] * w[i];
            return sum;
        }

        /// <summary>Sum of the elements.</summary>
        public static double Sum(DoubleVector v)
        {
            double sum = 0;
            for (int i = 0; i < v.Length; i++)
                sum += v[i];
            return sum;
        }

        /// <summary>Sum of the squared elements (not centred).</summary>
        public static double SumOfSquares(DoubleVector v)
        {
            return Dot(v, v);
        }

        /// <summary>Arithmetic mean.</summary>
        public static double Mean(DoubleVector v)
        {
            return Sum(v) / v.Length;
        }

        /// <summary>Mean of the elements that are not NaN.</summary>
        public static double NaNMean(DoubleVector v)
        {
            double sum = 0;
            for (int i = 0; i < v.Length; i++)
                if (!double.IsNaN(v[i]))
                    sum += v[i];
            return sum / NaNCount(v);
        }

        /// <summary>Number of elements that are not NaN.</summary>
        public static int NaNCount(DoubleVector v)
        {
            int n = 0;
            for (int i = 0; i < v.Length; i++)
                if (!double.IsNaN(v[i]))
                    n++;
            return n;
        }

        /// <summary>Largest element that is not NaN (NaN when there is none).</summary>
        public static double NaNMaxValue(DoubleVector v)
        {
            double max = double.NaN;
            for (int i = 0; i < v.Length; i++)
                if (double.IsNaN(max) || v[i] > max)
                    max = v[i];
            return max;
        }

        /// <summary>Smallest element that is not NaN (NaN when there is none).</summary>
        public static double NaNMinValue(DoubleVector v)
        {
            return -NaNMaxValue(-v);
        }

        /// <summary>Largest element.</summary>
        public static double MaxValue(DoubleVector v)
        {
            double max = v[0];
            for (int i = 1; i < v.Length; i++)
                if (v[i] > max)
                    max = v[i];
            return max;
        }

        /// <summary>Median of the elements that are not NaN (the mean of the middle two for an even count).</summary>
        public static double NaNMedian(DoubleVector v)
        {
            double[] x = Array.FindAll(v.ToArray(), d => !double.IsNaN(d));
            Array.Sort(x);
            int n = x.Length;
            return n == 0 ? double.NaN : (x[(n - 1)/2] + x[n/2]) / 2;
        }

        /// <summary>Sample variance (divisor count - 1) of the elements that are not NaN.</summary>
        public static double NaNVariance(DoubleVector v)
        {
            double mean = NaNMean(v), ss = 0;
            for (int i = 0; i < v.Length; i++)
                if (!double.IsNaN(v[i]))
                    ss += (v[i] - mean) * (v[i] - mean);
            return ss / (NaNCount(v) - 1);
        }

        /// <summary>Running sums: element i is v[0] + ... + v[i].</summary>
        public static DoubleVector CumulativeSum(DoubleVector v)
        {
            DoubleVector s = new DoubleVector(v.Length);
            for (int i = 0; i < v.Length; i++)
                s[i] = (i == 0 ? 0 : s[i-1]) + v[i];
            return s;
        }

        /// <summary>Square root of x.</summary>
        public static double Sqrt(double x)
        {
            return Math.Sqrt(x);
        }

        /// <summary>Element-wise square root.</summary>
        public static DoubleVector Sqrt(DoubleVector v)
        {
            return v.Apply(new DoubleUnaryFunction(Math.Sqrt));
        }

        /// <summary>Element-wise absolute value.</summary>
        public static DoubleVector Abs(DoubleVector v)
        {
            return v.Apply(new DoubleUnaryFunction(Math.Abs));
        }

        #endregion

        #region Column functions

        /// <summary>Column sums.</summary>
        public static DoubleVector Sum(DoubleMatrix A)
        {
            return Columns(A, Sum);
        }

        /// <summary>Column means.</summary>
        public static DoubleVector Mean(DoubleMatrix A)
        {
            return Columns(A, Mean);
        }

        /// <summary>Column means of the elements that are not NaN.</summary>
        public static DoubleVector NaNMean(DoubleMatrix A)
        {
            return Columns(A, NaNMean);
        }

        /// <summary>Column medians of the elements that are not NaN.</summary>
        public static DoubleVector NaNMedian(DoubleMatrix A)
        {
            return Columns(A, NaNMedian);
        }

        /// <summary>Column minima of the elements that are not NaN.</summary>
        public static DoubleVector NaNMinValue(DoubleMatrix A)
        {
            return Columns(A, NaNMinValue);
        }

        private static DoubleVector Columns(DoubleMatrix A, Func<DoubleVector, double> f)
        {
            DoubleVector v = new DoubleVector(A.Cols);
            for (int c = 0; c < A.Cols; c++)
                v[c] = f(A.Col(c));
            return v;
        }

        #endregion

        #region Matrix products

        /// <summary>A·v.</summary>
        public static DoubleVector Product(DoubleMatrix A, DoubleVector v)
        {
            return Dots(A.Rows, A.Row, A.Cols, v, "Matrix-vector product");
        }

        /// <summary>A'·v.</summary>
        public static DoubleVector TransposeProduct(DoubleMatrix A, DoubleVector v)
        {
            return Dots(A.Cols, A.Col, A.Rows, v, "Transpose-vector product");
        }

        /// <summary>The n dot products of part(i), each of the given length, with v.</summary>
        private static DoubleVector Dots(int n, Func<int, DoubleVector> part, int length, DoubleVector v,
            string operation)
        {
            if (length != v.Length)
                throw new MismatchedSizeException(operation, length, v.Length);
            DoubleVector p = new DoubleVector(n);
            for (int i = 0; i < n; i++)
                p[i] = Dot(part(i), v);
            return p;
        }

        /// <summary>A·B.</summary>
        public static DoubleMatrix Product(DoubleMatrix A, DoubleMatrix B)
        {
            return MapColumns(A.Rows, B, b => Product(A, b));
        }

        /// <summary>A'·B.</summary>
        public static DoubleMatrix TransposeProduct(DoubleMatrix A, DoubleMatrix B)
        {
            return MapColumns(A.Cols, B, b => TransposeProduct(A, b));
        }

        /// <summary>The matrix u·v', with u.Length rows and v.Length columns.</summary>
        public static DoubleMatrix OuterProduct(DoubleVector u, DoubleVector v)
        {
            DoubleMatrix P = new DoubleMatrix(u.Length, v.Length);
            for (int c = 0; c < v.Length; c++)
                P.Col(c)[Slice.All] = v[c] * u;
            return P;
        }

        /// <summary>A matrix of the given rows whose column c is f(B.Col(c)).</summary>
        private static DoubleMatrix MapColumns(int rows, DoubleMatrix B, Func<DoubleVector, DoubleVector> f)
        {
            DoubleMatrix P = new DoubleMatrix(rows, B.Cols);
            for (int c = 0; c < B.Cols; c++)
                P.Col(c)[Slice.All] = f(B.Col(c));
            return P;
        }

        /// <summary>
        /// Inverse of a square matrix by LU factorization with partial pivoting (Gauss-Jordan on
        /// [A | I]). Throws <see cref="SingularMatrixException"/> when a pivot column is all zero.
        /// </summary>
        public static DoubleMatrix Inverse(DoubleMatrix A)
        {
            int n = A.Rows;
            if (A.Cols != n)
                throw new MatrixNotSquareException("Matrix inverse", A.Rows, A.Cols);
            DoubleMatrix a = (DoubleMatrix)A.Clone();
            DoubleMatrix inv = new DoubleMatrix(n, n);
            for (int i = 0; i < n; i++)
                inv[i, i] = 1;
            for (int k = 0; k < n; k++)
            {
                int p = k;
                for (int r = k + 1; r < n; r++)
                    if (Math.Abs(a[r, k]) > Math.Abs(a[p, k]))
                        p = r;
                if (a[p, k] == 0)
                    throw new SingularMatrixException("Attempted to invert a singular matrix.");
                SwapRows(a, k, p);
                SwapRows(inv, k, p);
                double d = a[k, k];
                a.Row(k)[Slice.All] = a.Row(k) / d;
                inv.Row(k)[Slice.All] = inv.Row(k) / d;
                for (int r = 0; r < n; r++)
                {
                    double f = a[r, k];
                    if (r == k || f == 0)
                        continue;
                    a.Row(r)[Slice.All] = a.Row(r) - f * a.Row(k);
                    inv.Row(r)[Slice.All] = inv.Row(r) - f * inv.Row(k);
                }
            }
            return inv;
        }

        private static void SwapRows(DoubleMatrix m, int i, int j)
        {
            DoubleVector t = (DoubleVector)m.Row(i).Clone();
            m.Row(i)[Slice.All] = m.Row(j);
            m.Row(j)[Slice.All] = t;
        }

        #endregion
    }
}

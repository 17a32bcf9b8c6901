// Stand-in for the numeric library's DoubleMatrix (no registry serves the library): a dense
// column-major matrix with only the members the program calls, written from its callers.
using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// A dense matrix stored column by column: element (r, c) is at <c>DataBlock[r + c*Rows]</c>.
    /// Rows and columns are handed out as vectors that share the storage.
    /// </summary>
    [Serializable]
    public class DoubleMatrix
    {
        private DoubleDataBlock block_;
        private int rows_;
        private int cols_;

        #region Constructors

        /// <summary>
        /// A rows x cols matrix of zeros.
        /// </summary>
        public DoubleMatrix(int rows, int cols)
            : this(rows, cols, new double[rows*cols], StorageType.ColumnMajor) { }

        /// <summary>
        /// A copy of a two-dimensional array.
        /// </summary>
        public DoubleMatrix(double[,] a) : this(a.GetLength(0), a.GetLength(1))
        {
            for (int r = 0; r < rows_; r++)
                for (int c = 0; c < cols_; c++)
                    this[r, c] = a[r, c];
        }

        /// <summary>
        /// A matrix over <paramref name="data"/>. Column-major data is wrapped without copying, so
        /// writes show on both sides; row-major data is copied into column-major order.
        /// </summary>
        public DoubleMatrix(int rows, int cols, double[] data, StorageType storage)
        {
            rows_ = rows;
            cols_ = cols;
            if (storage == StorageType.ColumnMajor)
            {
                block_ = new DoubleDataBlock(data, 0);
                return;
            }
            block_ = new DoubleDataBlock(rows*cols);
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                    this[r, c] = data[r*cols + c];
        }

        #endregion

        #region Properties

        /// <summary>Number of rows.</summary>
        public int Rows { get { return rows_; } }

        /// <summary>Number of columns.</summary>
        public int Cols { get { return cols_; } }

        /// <summary>The column-major storage.</summary>
        public DoubleDataBlock DataBlock { get { return block_; } }

        /// <summary>
        /// Element at row r, column c.
        /// </summary>
        public double this[int r, int c]
        {
            get { return block_[Index(r, c)]; }
            set { block_[Index(r, c)] = value; }
        }

        private int Index(int r, int c)
        {
            if (r < 0 || r >= rows_ || c < 0 || c >= cols_)
                throw new IndexOutOfRangeException(String.Format("index ({0},{1}) is out of bounds.", r, c));
            return r + c*rows_;
        }

        #endregion

        #region Views

        /// <summary>
        /// Column j as a vector that writes through to this matrix.
        /// </summary>
        public DoubleVector Col(int j)
        {
            return Slice(0, j, rows_, 1, 0);
        }

        /// <summary>
        /// Row i as a vector (stride Rows) that writes through to this matrix.
        /// </summary>
        public DoubleVector Row(int i)
        {
            return Slice(i, 0, cols_, 0, 1);
        }

        /// <summary>
        /// A view of n elements that starts at (rowStart, colStart) and moves rowStride rows and
        /// colStride columns per step; (0, 0, Rows*Cols, 1, 0) is the whole matrix column by column.
        /// </summary>
        public DoubleVector Slice(int rowStart, int colStart, int n, int rowStride, int colStride)
        {
            return new DoubleVector(new DoubleDataBlock(block_.Data, block_.Offset + rowStart + colStart*rows_),
                n, rowStride + colStride*rows_);
        }

        /// <summary>
        /// A new matrix holding the transpose.
        /// </summary>
        public DoubleMatrix Transpose()
        {
            DoubleMatrix t = new DoubleMatrix(cols_, rows_);
            for (int r = 0; r < rows_; r++)
                t.Col(r)[CenterSpace.NMath.Core.Slice.All] = Row(r);
            return t;
        }

        /// <summary>
        /// A deep copy with its own storage.
        /// </summary>
        public object Clone()
        {
            return 1.0 * this;
        }

        #endregion

        #region Operators

        /// <summary>Element-wise sum.</summary>
        public static DoubleMatrix operator+(DoubleMatrix a, DoubleMatrix b)
        {
            return Combine(a, b, 1.0);
        }

        /// <summary>Element-wise difference.</summary>
        public static DoubleMatrix operator-(DoubleMatrix a, DoubleMatrix b)
        {
            return Combine(a, b, -1.0);
        }

        /// <summary>Each element times s.</summary>
        public static DoubleMatrix operator*(double s, DoubleMatrix a)
        {
            DoubleMatrix m = new DoubleMatrix(a.rows_, a.cols_);
            for (int c = 0; c < a.cols_; c++)
                m.Col(c)[CenterSpace.NMath.Core.Slice.All] = s * a.Col(c);
            return m;
        }

        /// <summary>Each element times s.</summary>
        public static DoubleMatrix operator*(DoubleMatrix a, double s)
        {
            return s * a;
        }

        /// <summary>Each element minus s.</summary>
        public static DoubleMatrix operator-(DoubleMatrix a, double s)
        {
            DoubleMatrix m = new DoubleMatrix(a.rows_, a.cols_);
            for (int c = 0; c < a.cols_; c++)
                m.Col(c)[CenterSpace.NMath.Core.Slice.All] = a.Col(c) - s;
            return m;
        }

        private static DoubleMatrix Combine(DoubleMatrix a, DoubleMatrix b, double sign)
        {
            if (a.rows_ != b.rows_ || a.cols_ != b.cols_)
                throw new MismatchedSizeException("Adding or subtracting matrices", a.rows_, a.cols_, b.rows_, b.cols_);
            DoubleMatrix m = new DoubleMatrix(a.rows_, a.cols_);
            for (int c = 0; c < a.cols_; c++)
                m.Col(c)[CenterSpace.NMath.Core.Slice.All] = a.Col(c) + sign * b.Col(c);
            return m;
        }

        #endregion
    }
}

// Stand-in for the numeric library's symmetric and triangular matrices (no registry serves the
// library): packed storage with only the members the program calls, written from its callers.
using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// A symmetric matrix stored as its upper triangle, packed column by column: (i, j), i &lt;= j,
    /// is at i + j(j+1)/2. Setting (i, j) also sets (j, i).
    /// </summary>
    [Serializable]
    public class DoubleSymmetricMatrix
    {
        private double[] data_;
        private int order_;

        /// <summary>A zero matrix of the given order.</summary>
        public DoubleSymmetricMatrix(int order)
        {
            order_ = order;
            data_ = new double[order*(order + 1)/2];
        }

        /// <summary>Number of rows and columns.</summary>
        public int Order { get { return order_; } }

        /// <summary>Number of rows.</summary>
        public int Rows { get { return order_; } }

        /// <summary>Element (i, j), equal to (j, i).</summary>
        public double this[int i, int j]
        {
            get { return data_[Packed(Math.Min(i, j), Math.Max(i, j), order_)]; }
            set { data_[Packed(Math.Min(i, j), Math.Max(i, j), order_)] = value; }
        }

        /// <summary>
        /// Packed index of (i, j), i &lt;= j, of an upper triangle stored column by column.
        /// </summary>
        internal static int Packed(int i, int j, int order)
        {
            if (i < 0 || j >= order)
                throw new IndexOutOfRangeException(String.Format("index ({0},{1}) is out of bounds.", i, j));
            return i + j*(j + 1)/2;
        }
    }

    /// <summary>
    /// An upper triangular matrix over a packed vector, column by column: (i, j), i &lt;= j, is at
    /// i + j(j+1)/2 of <see cref="DataVector"/>. Elements below the diagonal are 0.
    /// </summary>
    [Serializable]
    public class DoubleUpperTriMatrix
    {
        private DoubleVector data_;
        private int order_;

        /// <summary>
        /// Wraps a packed vector of length n(n+1)/2 without copying it; its order is n.
        /// </summary>
        public DoubleUpperTriMatrix(DoubleVector packed)
        {
            data_ = packed;
            order_ = (int)Math.Round((Math.Sqrt(8.0*packed.Length + 1) - 1)/2);
        }

        /// <summary>Number of rows and columns.</summary>
        public int Order { get { return order_; } }

        /// <summary>Number of rows.</summary>
        public int Rows { get { return order_; } }

        /// <summary>The packed storage.</summary>
        public DoubleVector DataVector { get { return data_; } }

        /// <summary>Element (i, j); 0 below the diagonal, which cannot be set.</summary>
        public double this[int i, int j]
        {
            get { return i > j ? 0 : data_[DoubleSymmetricMatrix.Packed(i, j, order_)]; }
            set
            {
                if (i > j)
                    throw new IndexOutOfRangeException("Cannot set an element below the diagonal.");
                data_[DoubleSymmetricMatrix.Packed(i, j, order_)] = value;
            }
        }

        /// <summary>
        /// Changes the order, keeping the leading columns; new columns are zero.
        /// </summary>
        public void Resize(int order)
        {
            data_.Resize(order*(order + 1)/2);
            order_ = order;
        }

        /// <summary>The transpose, as a new lower triangular matrix.</summary>
        public DoubleLowerTriMatrix Transpose()
        {
            return new DoubleLowerTriMatrix((DoubleVector)data_.Clone(), order_);
        }
    }

    /// <summary>
    /// A lower triangular matrix packed row by row: (i, j), j &lt;= i, is at j + i(i+1)/2, which is
    /// the storage of the transposed upper triangular matrix.
    /// </summary>
    [Serializable]
    public class DoubleLowerTriMatrix
    {
        private DoubleVector data_;
        private int order_;

        internal DoubleLowerTriMatrix(DoubleVector packed, int order)
        {
            data_ = packed;
            order_ = order;
        }

        /// <summary>Number of rows and columns.</summary>
        public int Order { get { return order_; } }

        /// <summary>Element (i, j); 0 above the diagonal.</summary>
        public double this[int i, int j]
        {
            get { return j > i ? 0 : data_[DoubleSymmetricMatrix.Packed(j, i, order_)]; }
        }
    }
}

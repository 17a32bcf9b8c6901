// Stand-in for the numeric library's DoubleDataBlock (no registry serves the library): the storage
// that vectors and matrices share, written from its callers.
using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// An array of doubles and the offset at which a vector or matrix starts in it. Several views
    /// share one block; element i of a view with stride s is at <c>Data[Offset + i*s]</c>.
    /// </summary>
    [Serializable]
    public class DoubleDataBlock
    {
        private double[] data_;
        private int offset_;

        /// <summary>
        /// A new zeroed block of n elements at offset 0.
        /// </summary>
        public DoubleDataBlock(int n) : this(new double[n], 0) { }

        /// <summary>
        /// Shares <paramref name="data"/> without copying it.
        /// </summary>
        public DoubleDataBlock(double[] data, int offset)
        {
            data_ = data;
            offset_ = offset;
        }

        /// <summary>
        /// The raw array.
        /// </summary>
        public double[] Data { get { return data_; } }

        /// <summary>
        /// The position of element 0 in <see cref="Data"/>.
        /// </summary>
        public int Offset { get { return offset_; } }

        /// <summary>
        /// Element i counted from the offset.
        /// </summary>
        public double this[int i]
        {
            get { return data_[offset_ + i]; }
            set { data_[offset_ + i] = value; }
        }
    }
}

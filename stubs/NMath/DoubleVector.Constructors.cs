// Stand-in for the missing half of the numeric library's DoubleVector (no registry serves the
// library): the constructors and the string parser that CenterSpace.NMath.Core/src/DoubleVector.cs calls.
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
    public partial class DoubleVector
    {
        #region Public Constructors

        /// <summary>
        /// Constructs a vector of n zeros.
        /// </summary>
        public DoubleVector(int n) : this(new DoubleDataBlock(n), n, 1) { }

        /// <summary>
        /// Constructs a vector of n elements, each set to value.
        /// </summary>
        public DoubleVector(int n, double value) : this(n)
        {
            for (int i = 0; i < n; i++)
                block_[i] = value;
        }

        /// <summary>
        /// Constructs a vector holding a copy of data (offset 0, stride 1).
        /// </summary>
        public DoubleVector(params double[] data)
            : this(new DoubleDataBlock((double[])data.Clone(), 0), data.Length, 1) { }

        /// <summary>
        /// Constructor for deserialization: reads back the array that GetObjectData stores.
        /// </summary>
        protected DoubleVector(SerializationInfo si, StreamingContext ctx)
            : this((double[])si.GetValue(DataName, typeof(double[]))) { }

        #endregion

        /// <summary>
        /// Parses whitespace-separated numbers, optionally inside '[' and ']' as
        /// <see cref="ToString()"/> writes them, into this vector.
        /// </summary>
        private void InternalParse(string s, NumberStyles styles, bool useStyles)
        {
            string[] tokens = s.Trim().TrimStart('[').TrimEnd(']').Split(
                (char[])null, StringSplitOptions.RemoveEmptyEntries);
            double[] data = new double[tokens.Length];
            try
            {
                for (int i = 0; i < tokens.Length; i++)
                    data[i] = useStyles ? double.Parse(tokens[i], styles) : double.Parse(tokens[i]);
            }
            catch (FormatException e)
            {
                throw new NMathFormatException("Badly formatted vector: " + s, e);
            }
            block_ = new DoubleDataBlock(data, 0);
            stride_ = 1;
            numElements_ = data.Length;
        }
    }
}

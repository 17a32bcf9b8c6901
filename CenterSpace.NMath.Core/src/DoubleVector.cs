using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Core
{
#region DoubleVector Class

/// <summary>
/// Encapsulates an array of double-precision numbers.
/// </summary>
[Serializable]
    public partial class DoubleVector : IEnumerable, ICloneable, ISerializable
    {
        #region Static Members

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so the
        /// ManagedWrapper.minitialize call always precedes the DotNetBlas calls made by this class.
        /// </summary>
        static DoubleVector()
        {
            ManagedWrapper.minitialize();
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Constructs a DoubleVector from the string representation.
        /// </summary>
        /// <param name="s">String representation of a DoubleVector</param>
        /// <seealso cref="ToString()">ToString()</seealso>
        public DoubleVector(string s)
        {
            InternalParse(s);
        }

        /// <summary>
        /// Constructs a DoubleVector from the string representation.
        /// </summary>
        /// <param name="s">String representation of a DoubleVector</param>
        /// <param name="styles">A bitwise combination of enumeration values
        /// that indicates the style elements that can be present in s for 
        /// the parse operation to succeed.</param>
        /// <seealso cref="ToString()">ToString()</seealso>
        /// <seealso cref="NumberStyles">NumberStyles</seealso>
        public DoubleVector(string s, NumberStyles styles)
        {
            InternalParse(s, styles);
        }

        /// <summary>
        /// Constructs a DoubleVector from the string representation
        /// read from a text reader.
        /// </summary>
        /// <param name="reader">Text reader.</param>
        /// <seealso cref="Write(TextWriter)">Write(TextWriter)</seealso> 
        /// <seealso cref="ToString()">ToString()</seealso>     
        public DoubleVector(TextReader reader)
        {
            InternalParse(reader);
        }

        /// <summary>
        /// Constructs a DoubleVector from the string representation
        /// read from a text reader.
        /// </summary>
        /// <param name="reader">Text reader.</param>
        /// <param name="styles">A bitwise combination of enumeration values
        /// that indicates the style elements that can be present in s for 
        /// the parse operation to succeed.</param>
        /// <seealso cref="Write(TextWriter)">Write(TextWriter)</seealso> 
        /// <seealso cref="ToString()">ToString()</seealso>  
        /// <seealso cref="NumberStyles">NumberStyles</seealso>   
        public DoubleVector(TextReader reader, NumberStyles styles)
        {
            InternalParse(reader, styles);
        }

        #endregion

        #region Internal Constructors

        /// <summary>
        /// The block can be shared by several vectors (slices, shallow copies, the reverse view),
        /// so a write through any one of them is visible in all of them. Element i lives at block
        /// position i*stride_.
        /// </summary>
        private DoubleDataBlock block_;
        /// <summary>
        /// A stride of 1 means the elements are contiguous. Slicing multiplies the stride, and
        /// Resize, DeepenThisCopy and Clone produce stride 1 again.
        /// </summary>
        private int stride_ = 1;
        private int current_ = -1;
        private int numElements_ = 0;

        private DoubleVector() { }

        /// <summary>
        /// Wraps an existing block without copying it. The length and stride only describe which
        /// block positions this vector sees.
        /// </summary>
        internal DoubleVector(DoubleDataBlock block, int length, int stride)
        {
            block_ = block;
            stride_ = stride;
            numElements_ = length;
            current_ = -stride;
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Constructs a DoubleVector from the specified ADO.NET DataTable.
        /// </summary>
        public DoubleVector(DataTable table)
            : this(new DataView(table))
        { }

        /// <summary>
        /// Constructs a DoubleVector from the specified ADO.NET DataView object.
        /// Each row of the data view must have only one column, containing the 
        /// component of the vector at that index.
        /// </summary>
        public DoubleVector(DataView view)
            : this(view.Count)
        {
            for (int i = 0; i < numElements_; i++)
                this[i] = Convert.ToDouble(view[i][0]);
        }

        /// <summary>
        /// Constructs a DoubleVector from the specified ADO.NET DataRow collection.
        /// Each row of the collection must have only one column, containing the 
        /// component of the vector at that index.
        /// </summary>
        public DoubleVector(DataRowCollection rows)
            : this(rows.Count)
        {
            // Same rule as the DataView constructor: column 0 of each row, in collection order. A
            // DBNull cell throws.
            for (int i = 0; i < numElements_; i++)
                this[i] = Convert.ToDouble(rows[i][0]);
        }

        /// <summary>
        /// Constructs a DoubleVector from the specified array of ADO.NET 
        /// DataRow objects. Each row in the array must have only one column, 
        /// containing the component of the vector at that index.
        /// </summary>
        public DoubleVector(DataRow[] rows)
            : this(rows.Length)
        {
            // Same rule: column 0 of each row, in array order.
            for (int i = 0; i < numElements_; i++)
                this[i] = Convert.ToDouble(rows[i][0]);
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets the stride between consecutive elements in the data block.
        /// </summary>
        public int Stride { get { return stride_; } }

        /// <summary>
        /// The length (number of elements) of the vector.
        /// </summary>
        /// <seealso cref="Resize(int)"/>
        public int Length { get { return numElements_; } }

        /// <summary>
        /// Gets the data block holding the vector's elements.
        /// </summary>
        public DoubleDataBlock DataBlock { get { return block_; } }

        /// <summary>
        /// Gives access to a subvector of this vector. The returned subvector
        /// shares the underlying array with <see cref="DoubleVector"/>.
        /// </summary>
        public DoubleVector this[Slice slice]
        {
            get
            {
                // Start, length and last index follow the slice's own stride. For example, start
                // 1, length 3 and slice stride 2 touch elements 1, 3 and 5.
                int start = slice.Begin(numElements_);
                int len = slice.Length(numElements_);
                int end = start + slice.Stride*(len-1);
                CheckSlice(start, len, slice.Stride);

                // The new block starts at this vector's element start, so its offset is the parent
                // offset plus start times the parent stride. With parent offset 3, parent stride 2
                // and start 1, the new offset is 5.
                DoubleDataBlock block = new DoubleDataBlock(
                    block_.Data, block_.Offset+start*stride_ );
                // The view's stride is the product of the two strides, so with parent stride 2 and
                // slice stride 3 it is 6. No data is copied, so writes through the result change
                // this vector.
                DoubleVector result = new DoubleVector(
                    block, len, stride_*slice.Stride);
                return result;
            }
            set
            {
                // Copies element by element through the bounds-checked indexer, so the values land
                // in the shared block. The value vector needs at least len elements or its own
                // indexer throws.
                int start = slice.Begin(numElements_);
                int len = slice.Length(numElements_);
                int end = start + slice.Stride*(len-1);

                if ( end > numElements_ )
                {
                    string s = String.Format(
                        "Slice({0},{1},{2}) is out of bounds.", 
                        start, len, slice.Stride);
                        throw new IndexOutOfRangeException(s);
                }
                for ( int i = 0; i < len; i++ )
                {
                    this[start] = value[i];
                    start += slice.Stride;
                }
            }
        }

        /// <summary>
        /// Read and write access to elements of the vector.
        /// </summary>
        public double this[int position]
        {
            get
            {
                // Every read goes through this check, and then the index is scaled by the stride
                // into the data block.
                if ( position < 0 || position >= numElements_ )
                {
                    string s = String.Format("index {0} is out of bounds.",
                        position);
                    throw new IndexOutOfRangeException(s);
                }
                return block_[position*stride_];
            }
            set
            {
                if ( position < 0 || position >= numElements_ )
                {
                    string s = String.Format("index {0} is out of bounds.",
                        position);
                    throw new IndexOutOfRangeException(s);
                }
                block_[position*stride_] = value;
            }
        }
        
        /// <summary>
        /// Extends this vector with an additional element.
        /// </summary>
        public DoubleVector Append(double x)
        {
            // Growing reallocates the block, so slices or shallow copies taken earlier stop
            // sharing storage with this vector. The vector is changed in place and also returned,
            // so calls can be chained.
            Resize(Length + 1);
            this[Length-1] = x;
            return this;
        }

        /// <summary>
        /// Extends this vector with the elements of the specified vector.
        /// </summary>
        /// <param name="v">Vector to append to this vector.</param>
        public DoubleVector Append(DoubleVector v)
        {
            int oldLen = Length;
            // Resize runs first so the range assignment that follows has room for the v.Length new
            // elements. Appending an empty vector leaves the length unchanged.
            Resize(oldLen + v.Length);
            this[new Range(oldLen, Position.End)] = v;
            return this;
        }


        #region IEnumerator

        /// <summary>
        /// Returns an IDoubleEnumerator instance used to iterate through vector.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return GetDoubleEnumerator();
        }

        /// <summary>
        /// Returns an IDoubleEnumerator instance used to iterate through vector.
        /// </summary>
        public IDoubleEnumerator GetDoubleEnumerator()
        {
            return new DoubleVectorEnumerator(this);
        }

        /// <summary>
        /// Reads live through the vector's indexer, so writes made during enumeration are seen. The
        /// enumerator is a struct, so copies of it keep independent positions.
        /// </summary>
        internal struct DoubleVectorEnumerator : IDoubleEnumerator
        {
#region Instance Fields

            private const string INVALID_INDEX =
                "Use MoveNext before calling Current";

            private DoubleVector vector_;
            private int index_;

#endregion

#region Constructors

            public DoubleVectorEnumerator(DoubleVector vector)
            {
                index_ = -1;
                vector_ = vector;
            }

#endregion
            
#region IEnumerator Members

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public double Current
            {
                get
                {
                    // Before the first MoveNext, index_ is -1. Past the end, the vector indexer
                    // throws IndexOutOfRangeException instead.
                    if (index_ < 0)
                        throw new InvalidOperationException(INVALID_INDEX);

                    return vector_[index_];
                }
            }

            public bool MoveNext()
            {
                ++index_;
                // The length is read on every call, so a Resize during enumeration changes where
                // iteration stops.
                if (index_ >= vector_.numElements_)
                    return false;
                else
                    return true;
            }

            public void Reset()
            {
                index_ = -1;
                vector_.current_ = 0;
            }

#endregion

        }

        #endregion

        #region ICloneable

        /// <summary>
        /// Create a shallow copy of this DoubleVector that shares its data block.
        /// </summary>
        /// <returns>Object of type DoubleVector.</returns>
        public DoubleVector ShallowCopy()
        {
            // Copies only the fields, so both vectors use the same block. Element writes show in
            // both, but a later Resize that grows one of them detaches only that one.
            DoubleVector clone = new DoubleVector();
            clone.block_ = block_;
            clone.stride_ = stride_;
            clone.current_ = current_;
            clone.numElements_ = numElements_;

            return clone;
        }

        /// <summary>
        /// Create a deep copy of this DoubleVector.
        /// </summary>
        /// <returns>Object of type DoubleVector.</returns>
        public object Clone()
        {
            // The clone gets a fresh contiguous block, so a strided source becomes stride 1 and
            // later writes to either vector do not affect the other.
            DoubleVector clone = new DoubleVector(numElements_);
            DotNetBlas.copy(numElements_, block_, stride_,
                clone.block_, clone.stride_);
            return clone;
        }

        /// <summary>
        /// Makes this DoubleVector into a deep copy of itself. Only
        /// a shallow copy is made by the constructor so this method
        /// is useful when you need to modify a DoubleVector, but don't want
        /// those changes to affect the original DoubleVector.
        /// </summary>
        /// <returns>This deepened DoubleVector</returns>
        public DoubleVector DeepenThisCopy()
        {
            // Gathers the visible elements into a new contiguous block. For example, a stride-3
            // view of 4 elements becomes 4 packed values with stride 1, and the old shared block
            // is left untouched.
            DoubleDataBlock block = new DoubleDataBlock(numElements_); 
            DotNetBlas.copy(numElements_, block_, stride_, block, 1);
            block_ = block;
            stride_ = 1;
            return this;
        }

        #endregion

        #region Object overrides
        /// <summary>
        /// Provides a hash function suitable for use in hashing algorithms and
        /// data structures such as hashtables.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR ignores element order, so permutations of the same values hash alike. Equal
            // vectors compare elementwise, so they hash alike too.
            int hashCode = 1;
            for (int i = 0; i < numElements_; i++)
                hashCode ^= this[i].GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// Returns a string representation of the DoubleVector, such that it is 
        /// valid input for the Parse function.
        /// </summary>
        public override string ToString()
        {
            return FormatVector(false, null);
        }

        /// <summary>
        /// Returns a string representation of the DoubleVector, such that it is 
        /// valid input for the Parse function.
        /// </summary>
        public string ToString(string formatString)
        {
            return FormatVector(true, formatString);
        }


        /// <summary>
        /// Produces "[ 1 2 3 ]" for three elements and "[]" for an empty vector. Numbers use the
        /// current culture unless a format string is given.
        /// </summary>
        private string FormatVector(bool useFormatString, string formatString)
        {
            StringBuilder s = new StringBuilder();
            s.Append('[');
            for (int i = 0; i < numElements_; i++)
            {
                s.Append(' ');
                // Reads the block directly at i*stride_. The loop bound already keeps i inside the
                // length, so no indexer check is needed here.
                double x = block_[i*stride_];
                if (useFormatString)
                    s.Append(x.ToString(formatString));
                else
                    s.Append(x.ToString());
            }
            // The length is greater than 1 only if at least one element was written, which is why
            // an empty vector gets no inner space.
            if (s.Length > 1)
                s.Append(' ');
            s.Append(']');
            return s.ToString();
        }


        /// <summary>
        /// Writes the string representation of the DoubleVector to the specified 
        /// text writer.
        /// </summary>
        /// <param name="writer">Text writer.</param>
        /// <seealso cref="DoubleVector(TextReader)">DoubleVector(TextReader)</seealso>
        /// <seealso cref="ToString()">ToString()</seealso>
        public void Write(TextWriter writer)
        {
            writer.Write(ToString());
        }

        /// <summary>
        /// Writes the string representation of the DoubleVector to the specified 
        /// text writer.
        /// </summary>
        /// <param name="writer">Text writer.</param>
        /// <seealso cref="DoubleVector(TextReader)">DoubleVector(TextReader)</seealso>
        /// <seealso cref="ToString()">ToString()</seealso>
        public void Write(TextWriter writer, string formatString)
        {
            writer.Write(ToString(formatString));
        }
        #endregion

        /// <summary>
        /// Sets the specified slice elements of the current DoubleVector instance to
        /// the specified value.
        /// </summary>
        /// <param name="slice">Slice to assign to.</param>
        /// <param name="d">Value to assign.</param>
        public DoubleVector Set(Slice slice, double d)
        {
            // The slice is checked before any write, so an out-of-range slice throws without
            // changing any elements.
            int start = slice.Begin(numElements_);
            int len = slice.Length(numElements_);
            int end = start + slice.Stride*(slice.Length(numElements_)-1);

            CheckSlice(start, len, slice.Stride);

            for ( int i = 0; i  < slice.Length(numElements_); i++ )
            {
                this[start] = d;
                start += slice.Stride;
            }
            return this;
        }

        /// <summary>
        /// Applies the fuction elementwise to the elements of the vector.
        /// </summary>
        public DoubleVector Apply(NMathFunctions.DoubleUnaryFunction function)
        {
            // Apply always returns a new contiguous vector and never modifies this one. Transform
            // is the in-place counterpart.
            DoubleVector results = new DoubleVector(numElements_);
            for (int i = 0; i < numElements_; i++)
                results[i] = function(this[i]);
            return results;
        }

        /// <summary>
        /// Applies the fuction elementwise to the elements of the vector.
        /// </summary>
        public DoubleVector Apply(NMathFunctions.DoubleBinaryFunction function,
            double x)
        {
            DoubleVector results = new DoubleVector(numElements_);
            for (int i = 0; i < numElements_; i++)
                results[i] = function(this[i], x);
            return results;
        }

        /// <summary>
        /// Applies the fuction elementwise to the elements of the vector.
        /// </summary>
        public DoubleVector Apply(NMathFunctions.DoubleIntFunction function,
            int x)
        {
            DoubleVector results = new DoubleVector(numElements_);
            for (int i = 0; i < numElements_; i++)
                results[i] = function(this[i], x);
            return results;
        }

        /// <summary>
        /// Applies the fuction elementwise to the elements of the vector.
        /// </summary>
        public DoubleVector Apply(NMathFunctions.DoubleBinaryFunction function,
            DoubleVector v)
        {
            // Both vectors must have the same length. Elements are paired by index, whatever the
            // strides.
            if (numElements_ != v.numElements_)
                throw new
                    MismatchedSizeException("Apply binary function", numElements_, v.numElements_);

            DoubleVector results = new DoubleVector(numElements_);
            for (int i = 0; i < numElements_; i++)
                results[i] = function(this[i], v[i]);
            return results;
        }

        /// <summary>
        /// Assigns to each element of the vector
        /// the value of calling the function. Thial function modifies
        /// the values of the original vector by assigning values directly
        /// to elements of this DoubleVector instance.
        /// </summary>
        public DoubleVector Transform(
            NMathFunctions.DoubleFunction function)
        {
            // The function is called exactly once per element, in index order, and its result
            // overwrites that element.
            for (int i = 0; i < numElements_; i++)
                this[i] = function();
            return this;
        }

        /// <summary>
        /// Assigns to each element of the vector
        /// the value of calling the function. Thial function modifies
        /// the values of the original vector by assigning values directly
        /// to elements of this DoubleVector instance.
        /// </summary>
        public DoubleVector Transform(
            NMathFunctions.DoubleUnaryFunction function)
        {
            double elem;
            for (int i = 0; i < numElements_; i++)
            {
                elem = this[i];
                this[i] = function(elem);
            }
            return this;
        }

        /// <summary>
        /// Assigns to each element of the vector
        /// the value of calling the function . Thial function modifies
        /// the values of the original vector by assigning values directly
        /// to elements of this DoubleVector instance.
        /// </summary>
        public DoubleVector Transform(
            NMathFunctions.DoubleIntFunction function, int x)
        {
            double elem;
            for (int i = 0; i < numElements_; i++)
            {
                elem = this[i];
                this[i] = function(elem, x);
            }
            return this;
        }

        /// <summary>
        /// Assigns to each element of the vector
        /// the value of calling the function. Thial function modifies
        /// the values of the original vector by assigning values directly
        /// to elements of this DoubleVector instance.
        /// </summary>
        public DoubleVector Transform(
            NMathFunctions.DoubleBinaryFunction function, double x)
        {
            double elem;
            for (int i = 0; i < numElements_; i++)
            {
                elem = this[i];
                this[i] = function(elem, x);
            }
            return this;
        }

        /// <summary>
        /// Assigns to each element of the vector
        /// the value of calling the function. Thial function modifies
        /// the values of the original vector by assigning values directly
        /// to elements of this DoubleVector instance.
        /// </summary>
        public DoubleVector Transform(
            NMathFunctions.DoubleBinaryFunction function, DoubleVector v)
        {
            if (numElements_ != v.numElements_)
                throw new
                    MismatchedSizeException("Apply binary function", numElements_, v.numElements_);

            double elem;
            for (int i = 0; i < numElements_; i++)
            {
                elem = this[i];
                this[i] = function(elem, v[i]);
            }
            return this;
        }

        /// <summary>
        /// Indicates whether this DoubleVector instance and a specified object are 
        /// equal.
        /// </summary>
        /// <param name="o">Object to compare with this instance.</param>
        /// <returns>True if <c>o</c> and this instance are the same type and
        /// represent the same value.</returns>
        public override bool Equals(object o)
        {
            // The type must match exactly, so instances of a derived type never equal a
            // DoubleVector. Because NaN != NaN, a vector that holds NaN is not Equal even to
            // itself, which is what NaNEquals is for.
            if (o == null || o.GetType() != GetType()) return false;
            DoubleVector v = (DoubleVector)o;
            if ( v.numElements_ != numElements_ ) return false;
            for ( int i = 0; i < numElements_; i++ )
                if ( this[i] != v[i] ) return false;
            return true;
        }

        /// <summary>
        /// Determines whether two DoubleVector instances are equal. NaN values are   
        /// considered equal. 
        /// </summary>
        /// <param name="o">Object to compare with this instance.</param>
        /// <returns>True if <c>o</c> and this instance are the same type and 
        /// represent the same value.</returns>
        public bool NaNEquals(object o)
        {
            // A NaN pairs only with a NaN in the same position. Any other pair is compared with
            // !=.
            if (o == null || o.GetType() != GetType()) return false;
            DoubleVector v = (DoubleVector)o;
            if ( v.numElements_ != numElements_ ) return false;
            for ( int i = 0; i < numElements_; i++ )
            {
                if ( double.IsNaN(this[i]) && double.IsNaN(v[i])) continue;
                if ( this[i] != v[i] ) return false;

            }
            return true;
        }


            /// <summary>
        /// Resizes the vector to a new length. The vector is not reinitialized.
        /// The existing values are preserved in the new vector.
        /// </summary>
        /// <param name="elements">New length of the vector.</param>
        /// <seealso cref="Length"/>
        public void Resize(int elements)
        {
            // Shrinking only lowers the length. The block and stride stay, so the vector keeps
            // sharing storage and a later grow copies only the surviving elements.
            if ( elements <= numElements_ )
            {
                numElements_ = elements;
                return;
            }

            // Growing copies the visible elements into a new contiguous block with stride 1. From
            // then on this vector no longer shares storage with earlier slices or shallow copies.
            DoubleDataBlock block = new DoubleDataBlock(elements);
            DotNetBlas.copy(numElements_, block_, 
                stride_, block, 1);
            block_ = block;
            numElements_ = elements;
            stride_ = 1;
        }

        /// <summary>
        /// Implements the <see cref="ISerializable"/> interface
        /// </summary>
        /// <param name="si">SerializationInfo</param>
        /// <param name="ctx">StreamingContext</param>
        public void GetObjectData(SerializationInfo si, StreamingContext ctx)
        {
            // Stores a packed copy of the visible elements under the "Data" key, so the stride and
            // any sharing are not part of the serialized form.
            double[] serVec = new double[numElements_];
            for (int i = 0; i < numElements_; i++)
                serVec[i] = this[i];

            si.AddValue(DataName, serVec, serVec.GetType());
        }

        private void InternalParse(TextReader reader)
        {
            InternalParse(reader, 0, false);
        }

        private void InternalParse(TextReader reader, NumberStyles styles)
        {
            InternalParse(reader, styles, true);
        }

        /// <summary>
        /// Skips leading whitespace and requires '[', otherwise it throws. Characters are collected
        /// up to ']', and the brackets are not passed on. The ']' itself is consumed, and anything
        /// after it stays in the reader for the caller.
        /// </summary>
        private void InternalParse(TextReader reader, NumberStyles styles, bool style)
        {
            StringBuilder sb = new StringBuilder();

            int c = reader.Read();
            while (c > -1 && Char.IsWhiteSpace((char)c))
            {
                c = reader.Read();
            }
                
            if( c < 0 || (char)c != '[')
                throw new NMathFormatException("Badly formatted stream");

            c = reader.Read();
            // If the stream ends before ']', the text read so far is still handed to the string
            // parser.
            while ( c > -1 && ((char)c) != ']')
            {
                sb.Append( (char)c );
                c = reader.Read();
            }
            InternalParse(sb.ToString(), styles, style);
        }

        private void InternalParse(string s)
        {
            InternalParse(s, 0, false);
        }

        private void InternalParse(string s, NumberStyles styles)
        {
            InternalParse(s, styles, true);
        }


        /// <summary>
        /// Puts values of a <see cref="DoubleVector"/> into an ADO.NET
        /// <see cref="DataTable"/>.
        /// </summary>
        public DataTable ToDataTable()
        {
            return ToDataTable(new DataTable());
        }

        /// <summary>
        /// Puts values of a <see cref="DoubleVector"/> into an ADO.NET
        /// <see cref="DataTable"/> with the specified name.
        /// </summary>
        public DataTable ToDataTable(string name)
        {
            return ToDataTable(new DataTable(name));
        }

        /// <summary>
        /// Adds a double column named "column1" and one row per element, in index order. Passing a
        /// table that already has that column makes Columns.Add throw.
        /// </summary>
        DataTable ToDataTable(DataTable table)
        {
            table.Columns.Add("column1", typeof(System.Double));
            // One array is reused for every row because Rows.Add builds a new row from the values
            // each time.
            object[] values = new object[1];
            for (int i = 0; i < numElements_; i++)
            {
                values[0] = this[i];
                table.Rows.Add(values);
            }
            return table;
        }

        void CheckSlice(int start, int len, int stride)
        {
            // The last touched index is start plus stride times (len-1). For example, start 2, len
            // 3 and stride 2 give 6.
            int end = start + stride*(len-1);
            if ( start >= numElements_ || end >= numElements_ )
            {
                string s = String.Format("Slice({0},{1},{2}) is out of bounds.", 
                    start, len, stride);
                throw new IndexOutOfRangeException(s);
            }
        }

        /// <summary>
        /// Converts a <see cref="DoubleVector"/> to a double[].
        /// </summary>
        /// <returns></returns>
        public double[] ToArray()
        {
            double[] array = new double[numElements_];
            for (int i = 0; i < array.Length; i++)
                array[i] = this[i];
            return array;
        }

        /// <summary>
        /// Returns a new <see cref="DoubleVector"/> with the elements of this
        /// <see cref="DoubleVector"/> in reverse order.
        /// </summary>
        /// <returns>Reversed DoubleVector.</returns>
        public DoubleVector Reverse()
        {
            // Returns a view with a negative stride that starts at the last element, not a copy.
            // Writing into the result changes this vector.
            return this[new Range(Position.End, Position.Start, -1)];
        }

        private const string DataName = "Data";

        #endregion

        #region Static Methods
        //***************************//
        // Static Methods

        /// <summary>
        /// Constructs a DoubleVector from the string representation.
        /// </summary>
        /// <param name="s">String representation of a DoubleVector</param>
        /// <seealso cref="ToString()">ToString()</seealso>
        public static DoubleVector Parse(string s)
        {
            return new DoubleVector(s);
        }

        /// <summary>
        /// Constructs a DoubleVector from the string representation.
        /// </summary>
        /// <param name="s">String representation of a DoubleVector</param>
        /// <param name="styles">A bitwise combination of enumeration values
        /// that indicates the style elements that can be present in s for 
        /// the parse operation to succeed.</param>
        /// <seealso cref="ToString()">ToString()</seealso>
        /// <seealso cref="NumberStyles">NumberStyles</seealso>
        public static DoubleVector Parse(string s, NumberStyles styles)
        {
            return new DoubleVector(s, styles);
        }

        /// <summary>
        /// Constructs a DoubleVector from the string representation
        /// read from a text reader.
        /// </summary>
        /// <param name="reader">Text reader.</param>
        /// <seealso cref="Write(TextWriter)">Write(TextWriter)</seealso> 
        /// <seealso cref="ToString()">ToString()</seealso>     
        public static DoubleVector Parse(TextReader reader)
        {
            return new DoubleVector(reader);
        }

        /// <summary>
        /// Constructs a DoubleVector from the string representation
        /// read from a text reader.
        /// </summary>
        /// <param name="reader">Text reader.</param>
        /// <param name="styles">A bitwise combination of enumeration values
        /// that indicates the style elements that can be present in s for 
        /// the parse operation to succeed.</param>
        /// <seealso cref="Write(TextWriter)">Write(TextWriter)</seealso> 
        /// <seealso cref="ToString()">ToString()</seealso>   
        /// <seealso cref="NumberStyles">NumberStyles</seealso> 
        public static DoubleVector Parse(TextReader reader, NumberStyles styles)
        {
            return new DoubleVector(reader, styles);
        }

        /// <summary>
        /// Negates the DoubleVector.
        /// </summary>
        public static DoubleVector Negate(DoubleVector v)
        {
            return -v;
        }

        /// <summary>
        /// Adds 1 to each element of v.
        /// </summary>
        public static DoubleVector Increment(DoubleVector v)
        {
            // The ++ operator changes v's elements in place and returns the same instance, so the
            // argument itself ends up incremented.
            return v++;
        }

        /// <summary>
        /// Subtracts 1 from each element of v.
        /// </summary>
        public static DoubleVector Decrement(DoubleVector v)
        {
            // The argument itself is decremented in place, as in Increment.
            return v--;
        }


        // v+w
        /// <summary>
        /// Vector sum of v and w.
        /// </summary>
        public static DoubleVector Add(DoubleVector v, DoubleVector w)
        {
            return v+w;
        }

        // v+s
        /// <summary>
        /// Vector sum of componentwise scalar addition v+s.
        /// </summary>
        public static DoubleVector Add(DoubleVector v, double s)
        {
            return v+s;
        }

        // s+v
        /// <summary>
        /// Vector sum of componentwise scalar addition s+v.
        /// </summary>
        public static DoubleVector Add(double s, DoubleVector v)
        {
            return s+v;
        }

        ///<summary>
        /// Computes the sum of the vectors u and v placing the result in w.
        /// </summary>
        public static void Add(DoubleVector u, DoubleVector v, DoubleVector w)
        {
            if (u.numElements_ != v.numElements_ || u.numElements_ != w.numElements_)
                throw new
                    MismatchedSizeException("Adding two vectors and placing the result into a third",
                    u.numElements_, v.numElements_, w.numElements_);

            DotNetBlas.Add(u.Length, u.block_, u.stride_,
                v.block_, v.stride_, w.block_, w.stride_);
        }

        ///<summary>
        /// Computes the sum of the vector u and the double s
        /// placing the result in v.
        /// </summary>
        public static void Add(DoubleVector u, double s, DoubleVector v)
        {
            if (u.numElements_ != v.numElements_)
                throw new
                    MismatchedSizeException("Adding a vector and a float and placing the result into a second vector",
                    u.numElements_, v.numElements_);

            // Each element of u is read before the matching element of v is written, so v may
            // alias u.
            for (int i = 0; i < u.numElements_; i++)
                v[i] = u[i] + s;
        }

        ///<summary>
        /// Computes the sum of the double s and the vector u
        /// placing the result in v.
        /// </summary>
        public static void Add(double s, DoubleVector u, DoubleVector v)
        {
            if (u.numElements_ != v.numElements_)
                throw new
                    MismatchedSizeException("Adding a vector and a float and placing the result into a second vector",
                    u.numElements_, v.numElements_);

            for (int i = 0; i < u.numElements_; i++)
                v[i] = s + u[i];
        }

        // v-w
        /// <summary>
        /// Vector sum of v and -w.
        /// </summary>
        public static DoubleVector Subtract(DoubleVector v, DoubleVector w)
        {
            return v-w;
        }

        // v-s
        /// <summary>
        /// Vector sum of componentwise scalar subtraction v-s.
        /// </summary>
        public static DoubleVector Subtract(DoubleVector v, double s)
        {
            return v-s;
        }

        // s-v
        /// <summary>
        /// Vector sum of componentwise scalar subtraction s-v.
        /// </summary>
        public static DoubleVector Subtract(double s, DoubleVector v)
        {
            return s-v;
        }

        // v*w
        /// <summary>
        /// Vector sum of componentwise scalar multiplication v*w.
        /// </summary>
        public static DoubleVector Multiply(DoubleVector v, DoubleVector w)
        {
            return v*w;
        }

        ///<summary>
        /// Computes the difference of the vector u and v placing the result in w.
        /// </summary>
        public static void Subtract(DoubleVector u, DoubleVector v, DoubleVector w)
        {
            if (u.numElements_ != v.numElements_ || u.numElements_ != w.numElements_)
                throw new
                    MismatchedSizeException("Subtracting two vectors and placing the result into a third",
                    u.numElements_, v.numElements_, w.numElements_);

            DotNetBlas.Subtract(u.Length, u.block_, u.stride_,
                v.block_, v.stride_, w.block_, w.stride_);
        }

        ///<summary>
        /// Computes the difference of the vector u and the double s
        /// placing the result in v.
        /// </summary>
        public static void Subtract(DoubleVector u, double s, DoubleVector v)
        {
            if (u.numElements_ != v.numElements_)
                throw new
                    MismatchedSizeException("Subracting a float from a vector and placing the result into a second vector",
                    u.numElements_, v.numElements_);

            for (int i = 0; i < u.numElements_; i++)
                v[i] = u[i] - s;
        }

        ///<summary>
        /// Computes the difference of the double s and the vector u
        /// placing the result in v.
        /// </summary>
        public static void Subtract(double s, DoubleVector u, DoubleVector v)
        {
            if (u.numElements_ != v.numElements_)
                throw new
                    MismatchedSizeException("Subtracting a vector from a float and placing the result into a second vector",
                    u.numElements_, v.numElements_);

            // Builds a temporary vector filled with s so the elementwise vector-minus-vector
            // routine can compute s - u.
            DoubleVector dv = new DoubleVector(u.numElements_, s);
            DotNetBlas.Subtract(dv.numElements_, dv.block_, dv.stride_,
                u.block_, u.stride_, v.block_, v.stride_);
        }

        // v*s
        /// <summary>
        /// Vector sum of scalar multiplication v*s.
        /// </summary>
        public static DoubleVector Multiply(DoubleVector v, double s)
        {
            return v*s;
        }

        // s*v
        /// <summary>
        /// Vector sum of scalar multiplication s*v.
        /// </summary>
        public static DoubleVector Multiply(double s, DoubleVector v)
        {
            return s*v;
        }

        ///<summary>
        /// Computes the product of the vectors u and v placing the result in w.
        /// </summary>
        public static void Multiply(DoubleVector u, DoubleVector v, DoubleVector w)
        {
            if (u.numElements_ != v.numElements_ || u.numElements_ != w.numElements_)
                throw new
                    MismatchedSizeException("Multiplying two vectors and placing the result into a third",
                    u.numElements_, v.numElements_, w.numElements_);

            DotNetBlas.Multiply(u.Length, u.block_, u.stride_,
                v.block_, v.stride_, w.block_, w.stride_);
        }

        ///<summary>
        /// Computes the product of a vector u and a double s
        /// placing the result in v.
        /// </summary>
        public static void Multiply(DoubleVector u, double s, DoubleVector v)
        {
            if (u.numElements_ != v.numElements_)
                throw new
                    MismatchedSizeException("Multiplying a vector and a double and placing the result into a second vector",
                    u.numElements_, v.numElements_);

            DotNetBlas.Multiply(u.numElements_, s, u.block_, u.stride_,
                v.block_, v.stride_);
        }

        ///<summary>
        /// Computes the product of a double s and a vector u
        /// placing the result in v.
        /// </summary>
        public static void Multiply(double s, DoubleVector u, DoubleVector v)
        {
            // Scalar multiplication commutes, so the other overload does the work and its length
            // check applies.
            Multiply(u, s, v);
        }

        // v/w
        /// <summary>
        /// Vector sum of componentwise scalar division v/w.
        /// </summary>
        public static DoubleVector Divide(DoubleVector v, DoubleVector w)
        {
            return v/w;
        }

        // v/s
        /// <summary>
        /// Vector sum of scalar divison v/s.
        /// </summary>
        public static DoubleVector Divide(DoubleVector v, double s)
        {
            return v/s;
        }

        // s/v
        /// <summary>
        /// Returns the vector sum of scalar division s/v.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="v"></param>
        /// <returns>new vector</returns>
        public static DoubleVector Divide(double s, DoubleVector v)
        {
            return s/v;
        }

        ///<summary>
        /// Computes the quotient of the vectors u and v placing the result in w.
        /// </summary>
        public static void Divide(DoubleVector u, DoubleVector v, DoubleVector w)
        {
            if (u.numElements_ != v.numElements_ || u.numElements_ != w.numElements_)
                throw new
                    MismatchedSizeException("Dividing a vector by another vector and placing the result into a third",
                    u.numElements_, v.numElements_, w.numElements_);

            DotNetBlas.Divide(u.Length, u.block_, u.stride_,
                v.block_, v.stride_, w.block_, w.stride_);
        }

        ///<summary>
        /// Computes the quotient of a vector u and a double s
        /// placing the result in v.
        /// </summary>
        public static void Divide(DoubleVector u, double s, DoubleVector v)
        {
            if (u.numElements_ != v.numElements_)
                throw new
                    MismatchedSizeException("Dividing a vector by a scalar and placing the result into a second vector",
                    u.numElements_, v.numElements_);

            // Multiplies by the reciprocal. When s is 0, 1/s is +Infinity, so the finite elements
            // become infinite or NaN rather than an exception being thrown.
            DotNetBlas.Multiply(u.numElements_, 1/s, u.block_, u.stride_,
                v.block_, v.stride_);
        }

        ///<summary>
        /// Computes the quotient of a double s and a vector u
        /// placing the result in v.
        /// </summary>
        public static void Divide(double s, DoubleVector u, DoubleVector v)
        {
            if (u.numElements_ != v.numElements_)
                throw new
                    MismatchedSizeException("Dividing a scalar by a vector and placing the result into a second vector",
                    u.numElements_, v.numElements_);

            // Builds a temporary vector filled with s so that s / u can use the elementwise vector
            // division.
            DoubleVector dv = new DoubleVector(u.numElements_, s);
            DotNetBlas.Divide(u.numElements_, dv.block_, dv.stride_, u.block_, u.stride_,
                v.block_, v.stride_);
        }


        #endregion // Static Methods

        #region Operators
        //***********//
        // Operators

        /// <summary>
        /// Checks vectors for equality.
        /// </summary>
        public static bool operator==(DoubleVector v, DoubleVector w)
        {
            // Two null references are equal, and null is never equal to a non-null vector.
            // Otherwise the elementwise Equals decides.
            if (ReferenceEquals(v, null))
                return ReferenceEquals(w, null);
            return v.Equals(w);
        }

        /// <summary>
        /// Checks vectors for inequality.
        /// </summary>
        public static bool operator!=(DoubleVector v, DoubleVector w)
        {
            return !(v == w);
        }

        /// <summary>
        /// Returns the unary plus of <c>v</c>, which is <c>v</c> itself.
        /// </summary>
        public static DoubleVector operator+(DoubleVector v)
        {
            // Returns the same instance, not a copy, so changes to the result change v.
            return v;
        }

        /// <summary>
        /// Returns a new vector that is the unary minus of <c>v</c>.
        /// </summary>
        public static DoubleVector operator-(DoubleVector v)
        {
            DoubleVector vec = new DoubleVector(v.numElements_);
            DotNetBlas.Negate(v.numElements_, v.block_, v.stride_,
                vec.block_, vec.stride_);
            return vec;
        }

        /// <summary>
        /// Returns the result of incrementing each element of <c>v</c>
        /// by one.
        /// </summary>
        public static DoubleVector operator++(DoubleVector v)
        {
            // Changes v in place through its stride, so any views sharing the block see the
            // change.
            DotNetBlas.Increment(v.numElements_, v.block_, v.stride_);
            return v;
        }

        /// <summary>
        /// Returns the result of decrementing each element of <c>v</c>
        /// by one.
        /// </summary>
        public static DoubleVector operator--(DoubleVector v)
        {
            DotNetBlas.Decrement(v.numElements_, v.block_, v.stride_);
            return v;
        }


        /// <summary>
        /// Returns the vector sum of vectors <c>v</c> and <c>w</c>: 
        /// <c>v + w</c> with equal length vectors <c>v</c> and <c>w</c>.
        /// </summary>
        public static DoubleVector operator+(DoubleVector v, DoubleVector w)
        {
            if (v.numElements_ != w.numElements_)
                throw new
                    MismatchedSizeException("Adding two vectors",
                    v.numElements_, w.numElements_);

            DoubleVector vec = new DoubleVector(v.numElements_);
            DotNetBlas.Add(v.numElements_, v.block_, v.stride_, w.block_, w.stride_,
                vec.block_, vec.stride_);
            return vec;
        }

        /// <summary>
        /// Returns the vector <c>v</c> added componentwise to the scalar <c>s</c>:
        /// <c>v + s</c>.
        /// </summary>
        public static DoubleVector operator+(DoubleVector v, double s)
        {
            // Starts from a vector filled with s and accumulates v into it, so the result is new
            // and v is unchanged.
            DoubleVector vs = new DoubleVector(v.numElements_, s);
            DotNetBlas.Add(v.numElements_, v.block_, v.stride_,
                vs.block_, vs.stride_);
            return vs;
        }

        /// <summary>
        /// Returns the vector <c>v</c> added componentwise to the scalar <c>s</c>:
        /// <c>s + v</c>.
        /// </summary>
        public static DoubleVector operator+(double s, DoubleVector v)
        {
            DoubleVector vs = new DoubleVector(v.numElements_, s);
            DotNetBlas.Add(v.numElements_, v.block_, v.stride_,
                vs.block_, vs.stride_);
            return vs;
        }

        /// <summary>
        /// Returns the vector differecne of v and w:
        /// <c>v - w.</c>
        /// </summary>
        public static DoubleVector operator-(DoubleVector v, DoubleVector w)
        {
            if (v.numElements_ != w.numElements_)
                throw new
                    MismatchedSizeException("Subtracting two vectors",
                    v.numElements_, w.numElements_);

            DoubleVector vec = new DoubleVector(v.numElements_);
            DotNetBlas.Subtract(v.numElements_, v.block_, v.stride_,
                w.block_, w.stride_, vec.block_, vec.stride_);
            return vec;
        }

        /// <summary>
        /// Returns the vector sum of the vector <c>v</c> scalar <c>s</c>
        /// subtraction from each element of <c>v</c>.
        /// </summary>
        public static DoubleVector operator-(DoubleVector v, double s)
        {
            // Filling with -s and adding v gives v - s.
            DoubleVector vec = new DoubleVector(v.numElements_, -s);
            DotNetBlas.Add(v.numElements_, v.block_, v.stride_,
                vec.block_, vec.stride_);
            return vec;
        }

        /// <summary>
        /// Returns each component of vector <c>v</c> subtracted from
        /// the scalar <c>s</c>: <c>s - v</c>.
        /// </summary>
        public static DoubleVector operator-(double s, DoubleVector v)
        {
            // The result starts as a vector filled with s and v is subtracted from it in place.
            DoubleVector vec = new DoubleVector(v.numElements_, s);
            DotNetBlas.Subtract(v.numElements_, vec.block_, vec.stride_,
                v.block_, v.stride_);
            return vec;
        }

        /// <summary>
        /// Returns a vector product of the vectors
        /// <c>v * w</c>.
        /// </summary>
        public static DoubleVector operator*(DoubleVector v, DoubleVector w)
        {
            if (v.numElements_ != w.numElements_)
                throw new
                    MismatchedSizeException("Multiplying two vectors",
                    v.numElements_, w.numElements_);

            DoubleVector vec = new DoubleVector(v.numElements_);
            DotNetBlas.Multiply(v.numElements_, v.block_, v.stride_, w.block_, w.stride_,
                vec.block_, vec.stride_);
            return vec;
        }

        /// <summary>
        /// Returns the vector <c>v</c> scalar product 
        /// <c>v * s</c>.
        /// </summary>
        public static DoubleVector operator*(DoubleVector v, double s)
        {
            DoubleVector product = new DoubleVector(v.numElements_);
            DotNetBlas.Multiply(v.numElements_, s, v.block_, v.stride_,
                product.block_, product.stride_);
            return product;
        }

        /// <summary>
        /// Returns the scalar <c>s</c> vector product 
        /// <c>s * v</c>.
        /// </summary>
        public static DoubleVector operator*(double s, DoubleVector v)
        {
            DoubleVector product = new DoubleVector(v.numElements_);
            DotNetBlas.Multiply(v.numElements_, s, v.block_, v.stride_,
                product.block_, product.stride_);
            return product;
        }

        /// <summary>
        /// Returns a vector quotient of the vectors
        /// <c>v / w</c>.
        /// </summary>
        public static DoubleVector operator/(DoubleVector v, DoubleVector w)
        {
            if (v.numElements_ != w.numElements_)
                throw new
                    MismatchedSizeException("Dividing two vectors",
                    v.numElements_, w.numElements_);

            DoubleVector vec = new DoubleVector(v.numElements_);
            DotNetBlas.Divide(v.Length, v.block_, v.stride_, w.block_, w.stride_,
                vec.block_, vec.stride_);
            return vec;
        }

        /// <summary>
        /// Returns the vector <c>v</c> scalar quotient 
        /// <c>v / s</c>.
        /// </summary>
        public static DoubleVector operator/(DoubleVector v, double s)
        {
            // Multiplies by 1/s instead of dividing each element. The results can differ from true
            // division in the last bit, and s = 0 gives infinities.
            return (1.0 / s) * v;
        }

        /// <summary>
        /// Returns the scalar <c>s</c> vector quotient 
        /// <c>s / v</c>.
        /// </summary>
        public static DoubleVector operator/(double s, DoubleVector v)
        {
            // Starts from a vector filled with s and divides it elementwise by v, giving s / v[i].
            DoubleVector product = new DoubleVector(v.numElements_, s);
            DotNetBlas.Divide(v.numElements_, product.block_, product.stride_,
                v.block_, v.stride_);
            return product;
        }

        #endregion
    }

    #endregion
}

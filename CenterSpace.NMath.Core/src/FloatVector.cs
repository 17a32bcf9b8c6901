using System;
using System.Collections;                      // for IEnumerable
using System.Data;                             // for DataView, DataRow
using System.Diagnostics;                      // for Debug class
using System.Globalization;                    // for Number styles
using System.IO;                               // for TextReader and TextWriter
using System.Runtime.Serialization;            // for GetObjectData
using System.Text;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Core
{
	/// <summary><para>
	/// A FloatVector is a one-dimensional list of single precision
	/// floating point numbers (System.Single).</para>
	/// </summary>
	/// <remarks><para>
	/// <b>Empty conditions and index range conventions</b><br /><br />
	/// The elements of a FloatVector begin at index 0 and end
	/// at index <c>n-1</c>, where <c>n</c> is the size of the
	/// vector, as specified by the <see cref="FloatVector.Length"/> property.
	/// </para><para>
	/// <b>Operators</b><br /><br />
	/// Arithmetic operators that normally accept basic
	/// C# float parameters also accept
	/// <c>FloatVectors</c> and obey the rules of linear algebra.  This also applies
	/// to mixed type parameters. For example (<c>v</c> and <c>w</c> are
	/// <c>FloatVector</c>s,
	/// and <c>x</c> is a float):</para>
	/// <code lang="CS">
	/// v * w     // returns a FloatVector
	/// v * x     // returns a FloatVector
	/// x * v     // returns a FloatVector
	/// </code>
	/// <para><c>v</c> and <c>w</c>
	/// must have the same <c>Length</c>. Vector-vector multiplication
	/// is element-by-element, not the-vector dot product.<br /></para>
	/// </remarks>
	[Serializable]
	public partial class FloatVector : IEnumerable, ICloneable, ISerializable
	{
		// constants used during serialization/deserialization
		private const string DataName = "Data";

		/// <summary>
		/// Storage may be shared with other vectors made by slicing or ShallowCopy, so writes
		/// through this vector are seen by every vector on the same block.
		/// </summary>
		private FloatDataBlock block_;
		/// <summary>
		/// Distance in the block between consecutive elements; element i lives at block index
		/// i*stride_.
		/// </summary>
		private int stride_ = 1;
		/// <summary>
		/// Only ShallowCopy and the enumerator's Reset touch this field; no shown indexer or
		/// enumerator reads it.
		/// </summary>
		private int current_ = -1;
		private int numElements_ = 0;

		#region Constructors
		private FloatVector() {}
		/// <summary>Constructs a FloatVector from a string representation.</summary>
		/// <remarks>
		/// <para>The string must specify the vector in the following format:<br/>
		/// <c>[ Double  Double  Double  ... ]</c></para>
		/// <example>For example, <c>FloatVector("[ 1  2  3  4  5 ]")</c> constructs
		/// a FloatVector of length 5.
		/// </example>
		/// </remarks>
		/// <param name="s">A string representing the vector.</param>
		public FloatVector( string s ) { InternalParse( s ); }

		/// <summary>
		/// Parse a FloatVector from a string representation, specifying the styles that can
		/// be used for parsing Doubles.
		/// </summary>
		/// <remarks>
		/// <para>The string must specify the vector in the following format:<br/>
		/// <c>[ Double  Double  Double  ... ]</c></para>
		/// <example>For example, <c>FloatVector("[ 1  2  3  4  5 ]")</c> constructs
		/// a FloatVector of length 5.
		/// </example>
		/// </remarks>
		/// <param name="s">A string representing the vector.</param>
		/// <param name="styles">Number styles that can be used for parsing Floats.</param>
		public FloatVector( string s, NumberStyles styles ) { InternalParse( s,
			styles ); }

		/// <summary>
		/// Constructs a FloatVector from a text reader.
		/// </summary>
		/// <remarks>
		/// The reader must specify the vector in the following format:<br/>
		/// <c>[ Double   Double   Double   ...   Double ]</c>
		/// </remarks>
		/// <param name="reader"> A text reader ready with the stream.</param>
		public FloatVector( TextReader reader ) { InternalParse( reader ); }

		/// <summary>
		/// Construct a FloatVector from a text reader, specifying the styles that can
		/// be used for parsing Floats.
		/// </summary>
		/// <remarks>
		/// The reader must specify the vector in the following format:<br/>
		/// <c>[ Float   Float   Float   ...   Float ]</c>
		///</remarks>
		/// <param name="reader"> A text reader ready with the stream.</param>
		/// <param name="styles">Number styles that can be used for parsing Floats.</param>
		public FloatVector( TextReader reader, NumberStyles styles ) { InternalParse(
			reader, styles ); }

		/// <summary>
		/// Wraps an existing block without copying, so the new vector is a view that aliases the
		/// caller's data.
		/// </summary>
		internal FloatVector( FloatDataBlock block, int length, int stride )
		{
			block_ = block;
			stride_ = stride;
			numElements_ = length;
			// Set to minus the stride, so the first advance by one stride would land on element 0.
			current_ = -stride;
		}

		/// <overloads>
		/// Construct a FloatVector from other table representations.
		/// </overloads>
		/// <summary>
		/// Construct a FloatVector from a DataView.
		/// </summary>
		/// <remarks>
		/// Data view columns and rows must be the same as vectors
		/// and the first column is used for the vector.
		/// </remarks>
		/// <param name="table"></param>
		public FloatVector( DataTable table )
			: this( new DataView( table ) ) {}

		/// <summary>
		/// Construct a FloatVector from a DataView.
		/// </summary>
		/// <remarks>
		/// Data view columns and rows must be the same as vectors
		/// and the first column is used for the vector.
		/// </remarks>
		/// <param name="view"></param>
		public FloatVector( DataView view )
			: this( view.Count )
		{
			// Only the first column of each row is read; every cell must be convertible to float
			// or Convert.ToSingle throws.
			for ( int i = 0; i < numElements_; i++ )
				this[i] = Convert.ToSingle( view[i][0] );
		}

		/// <summary>
		/// Construct a FloatVector from data rows.
		/// </summary>
		/// <remarks>
		/// Data rows must be the same as vectors
		/// and the first column is used for the vector.
		/// </remarks>
		/// <param name="rows"></param>
		public FloatVector( DataRowCollection rows )
			: this( rows.Count )
		{
			// Same rule as the DataView constructor: column 0 of each row, converted with
			// Convert.ToSingle.
			for ( int i = 0; i < numElements_; i++ )
				this[i] = Convert.ToSingle( rows[i][0] );
		}

		/// <summary>
		/// Construct a FloatVector from data rows.
		/// </summary>
		/// <remarks>
		/// Data rows must be the same as vectors
		/// and the first column is used for the vector.
		/// </remarks>
		/// <param name="rows"></param>
		public FloatVector( DataRow[] rows )
			: this( rows.Length )
		{
			// Same rule as the DataView constructor: column 0 of each row, converted with
			// Convert.ToSingle.
			for ( int i = 0; i < numElements_; i++ )
				this[i] = Convert.ToSingle( rows[i][0] );
		}

		#endregion

		#region Properties

		/// <summary>Element stride.</summary>
		/// <value>The increment between elements.</value>
		public int Stride
		{
			get { return stride_; }
		}

		/// <summary>Number of elements.</summary>
		/// <value>
		/// The number of elements in the vector.
		/// </value>
		public int Length
		{
			get { return numElements_; }
		}

		/// <summary>Primary data storage.</summary>
		/// <remarks>
		/// <para>This function is for interfapping to the native library.
		/// Its use is discouraged for C# programming because it can
		/// change without warning to support library-only
		/// operations.
		/// </para>
		/// </remarks>
		public FloatDataBlock DataBlock
		{
			get { return block_; }
		}
		#endregion

		#region Indexers

		/// <overloads>Indexes into a FloatVector.</overloads>
		/// <summary>
		/// Indexes into a FloatVector for a slice.
		/// </summary>
		/// <param name="slice">Slice for indexing into vector.</param>
		/// <returns>New float vector represented by the slice.</returns>
		public FloatVector this[Slice slice]
		{
			get
			{
				// Begin and Length are resolved against the current length, so End-relative
				// positions follow the vector's size.
				int start = slice.Begin(numElements_);
				int len = slice.Length(numElements_);
				// Check bounds.
				int end = start + (slice.Stride * (len-1));
				// Validates before the view is built, so an out-of-range slice never yields a
				// vector that points past the data.
				CheckSlice( start, len, slice.Stride );
				// The new block starts at this vector's offset plus start*stride_ on the same
				// array, so the slice aliases this vector. For example, offset 2, stride 3 and
				// start 4 give a new offset of 14.
				FloatDataBlock block = new FloatDataBlock( block_.Data, block_.Offset +
					( (start) * stride_ ) );
				// Strides multiply. A slice stride of 2 over a vector of stride 3 steps 6 places
				// through the block per element.
				FloatVector v = new FloatVector( block, len, stride_ * slice.Stride );
				return v;
			}
			set
			{
				int start = slice.Begin(numElements_);
				int len = slice.Length(numElements_);
				// Check bounds.
				int end = start + (slice.Stride * (len-1));

				// Only the end is tested here. Each element is still checked by the int indexer
				// below, which throws on a bad position.
				if ( end > numElements_ )
				{
					string msg = String.Format(
						"Slice({0},{1},{2}) is out of bounds.",
						start, len, slice.Stride );
					throw new IndexOutOfRangeException( msg );
				}

				for ( int i = 0; i < len; i++ )
				{
					// value is read by its own index 0..len-1, so it must have at least len
					// elements or its indexer throws.
					this[start] = value[i];
					start += slice.Stride;
				}
			}
		}
		/// <summary>
		/// Indexes into a FloatVector for a single float value.
		/// </summary>
		/// <param name="position">
		/// Position of the element to return.
		/// </param>
		public float this[int position]
		{
			get
			{
				// Positions are logical; the stride is applied after the check, so the bound is
				// Length, not the block size.
				if (position < 0 || position >= numElements_)
				{
					string msg =
						String.Format( "index {0} is out of bounds.", position );
					throw new IndexOutOfRangeException(msg);
				}
				return block_[position*stride_];
			}
			set
			{
				if (position < 0 || position >= numElements_)
				{
					string msg =
						String.Format( "index {0} is out of bounds.", position );
					throw new IndexOutOfRangeException(msg);
				}
				block_[position*stride_] = value;
			}
		}

		#endregion

		#region Appending

		/// <overloads>Appends to a FloatVector.</overloads>
		/// <summary>Appends a single value to the end of this vector.</summary>
		/// <param name="x">Value to append.</param>
		/// <returns>This vector, one element longer.</returns>
		public FloatVector Append( float x )
		{
			// Resize copies into a fresh block with stride 1 when growing, so appending detaches
			// this vector from any views it shared.
			Resize( Length + 1 );
			this[Length - 1] = x;
			return this;
		}

		/// <summary>Appends the elements of another vector to the end of this vector.</summary>
		/// <param name="v">Vector whose elements are appended.</param>
		/// <returns>This vector, extended by the elements of <c>v</c>.</returns>
		public FloatVector Append( FloatVector v )
		{
			int oldLength = Length;
			// Grow first, so the range from oldLength to the end exists when v is copied into it.
			Resize( oldLength + v.Length );
			// If v is this vector, Resize has already replaced this vector's block, so the copy
			// reads from that new block.
			this[new Range( oldLength, Position.End )] = v;
			return this;
		}

		#endregion

		#region IEnumerable methods

		/// <summary>
		/// Get vector enumerator.
		/// </summary>
		/// <returns>An enumerator for all double elements of the vector.</returns>
		public IEnumerator GetEnumerator()
		{
			return GetFloatEnumerator();
		}

		/// <summary>
		/// Get vector enumerator.
		/// </summary>
		/// <returns>An enumerator for all elements of the vector.</returns>
		public IFloatEnumerator GetFloatEnumerator()
		{
			return new FloatVectorEnumerator( this );
		}

		#endregion

		#region Copying and conversion

		/// <overloads>Copy a FloatVector.</overloads>
		/// <summary>Get a shallow copy of a FloatVector.</summary>
		/// <remarks>
		/// <para>
		/// A shallow copy of a FloatVector gives a new FloatVector
		/// containing the same element values.  That is, the 
		/// underlying FloatDataBlock object (which actually
		/// holds the data) will be shared amongst the two vectors.
		/// Changes to one will affect another.
		/// </para>
		/// </remarks>
		/// <returns>A shallow copy of this vector.</returns>
		public FloatVector ShallowCopy()
		{
			// Only field references are copied. Both vectors then share block_, and a later Resize
			// or DeepenThisCopy on one detaches only that one.
			FloatVector v    = new FloatVector();
			v.block_      = block_;
			v.stride_     = stride_;
			v.current_    = current_;
			v.numElements_ = numElements_;
			return v;
		}

		/// <summary>Makes a deep copy of a FloatVector.</summary>
		/// <remarks>A dep copy of a FloatVector gives a new FloatVector
		/// that contains a copy of the elements; that is, the
		/// underlying storage scheme is duplicated.</remarks>
		/// <returns>A copy of this vector.</returns>
		public object Clone()
		{
			// The new vector is contiguous whatever this vector's stride was; only the first
			// numElements_ strided elements are copied.
			FloatVector v = new FloatVector( numElements_ );
			DotNetBlas.copy( numElements_, block_, stride_, v.block_, v.stride_ );
			return v;
		}

		/// <summary>makes a deep copy of a FloatVector in place.</summary>
		/// <returns>A deep copy of this vector.</returns>
		public FloatVector DeepenThisCopy()
		{
			// Replaces this vector's storage with a private contiguous copy, breaking any sharing
			// with slices or shallow copies.
			FloatDataBlock newBlock = new FloatDataBlock( numElements_ );
			DotNetBlas.copy( numElements_, block_, stride_, newBlock, 1 );
			block_ = newBlock;
			// The new block is packed, so the stride must return to 1 to match the copy layout.
			stride_ = 1;
			return this;
		}
		#endregion

		#region Object methods

		/// <summary>Computes a hash code for the FloatVector.</summary>
		public override int GetHashCode()
		{
			// XOR of element hashes ignores order, so permutations collide. Equal vectors still
			// hash equally, which is what Equals needs.
			int hc = 1;
			for (int i = 0; i < Length; i++)
				hc ^= this[i].GetHashCode();
			return hc;
		}

		/// <summary>Formats a FloatVector into a string.</summary>
		/// <returns>A string representation of this FloatVector.</returns>
		public override string ToString()
		{
			return FormatVector( false, null );
		}

		/// <summary>Formats a FloatVector into a string using a specified format string.</summary>
		/// <remarks>
		/// <para>When an element is formatted, it will use the format string specified
		/// for C# float. The format strings supported by C#
		/// are:
		/// <list type="table">
		/// <item>
		/// <term>"C" or "c"</term>
		/// <description>Currency</description>
		/// </item>
		/// <item>
		/// <term>"D" or "d"</term>
		/// <description>Decimal (not applicable for floats)</description>
		/// </item>
		/// <item>
		/// <term>"E" or "e"</term>
		/// <description>Scientific</description>
		/// </item>
		/// <item>
		/// <term>"F" or "f"</term>
		/// <description>Fixed point</description>
		/// </item>
		/// <item>
		/// <term>"G" or "g"</term>
		/// <description>General</description>
		/// </item>
		/// <item>
		/// <term>"N" or "n"</term>
		/// <description>Numeric with embedded commas</description>
		/// </item>
		/// <item>
		/// <term>"R" or "r"</term>
		/// <description>Round-trip</description>
		/// </item>
		/// <item>
		/// <term>"X" or "x"</term>
		/// <description>Hexadecimal (not applicable for floats)</description>
		/// </item>
		///	</list>
		/// </para>
		/// </remarks>
		/// <returns>A string representation of this FloatVector.</returns>
		public string ToString( string formatString )
		{
			return FormatVector( true, formatString );
		}

		private string FormatVector( bool useFormatString, string formatString )
		{
			StringBuilder sb = new StringBuilder();
			// Output has the form "[ a b c ]". An empty vector gives "[]" because the trailing
			// space is added only after an element.
			sb.Append( '[' );
			float x;
			for (int i = 0; i < numElements_; i++)
			{
				sb.Append( ' ' );
				x = block_[i*stride_];
				if ( useFormatString )
					sb.Append( x.ToString( formatString ) );
				else sb.Append( x.ToString() );
			}
			// Length above 1 means at least one element was written, so the closing bracket gets
			// the leading space that matches the opening.
			if ( sb.Length > 1 ) sb.Append( ' ' );
			sb.Append( ']' );
			return sb.ToString();
		}

		/// <summary>Converts this vector to its string representation
		/// and writes it to the stream.</summary>
		/// <remarks>
		/// The vector is represented as<br/>
		/// <c>[ v0  v1  ...  vn ]</c>
		/// </remarks>
		/// <param name="writer">A text writer.</param>
		public void Write( TextWriter writer )
		{
			writer.Write( ToString() );
		}

		/// <summary>
		/// Converts this vector to its string representation, using the
		/// specified format string, and writes the string to the stream.
		/// </summary>
		/// <remarks>
		/// The vector is represented as<br/>
		/// <c>[ v0  v1  ...  vn ]</c>
		/// </remarks>
		/// <param name="writer">A text writer.</param>
		/// <param name="formatString">A format string accepted by
		/// C# float.
		/// </param>
		public void Write( TextWriter writer, string formatString )
		{
			writer.Write( ToString( formatString ) );
		}
		#endregion

		#region Set functions
		/// <summary>Sets slice of a FloatVector to a scalar.</summary>
		/// <param name="slice">Slice given by a Slice.</param>
		/// <param name="d">Value to set slice to.</param>
		/// <returns>This vector will all indicated elements set to <c>d</c>.</returns>
		public FloatVector Set( Slice slice, float d )
		{
			// slice.Start is used raw here, unlike the indexer, which calls
			// slice.Begin(numElements_).
			int start = slice.Start;
			int len = slice.Length( numElements_ );
			// Check bounds.
			int end = start + ( slice.Stride * ( len-1 ) );
			// Each write below goes through the int indexer, which checks every position again.
			CheckSlice( start, len, slice.Stride );

			for ( int i = 0; i < len; i++ )
			{
				this[start] = d;
				start += slice.Stride;
			}
			return this;
		}

		#endregion

		#region Vector-specific functions
		/// <summary>Applies a function to each element of this vector.</summary>
		/// <remarks>This function does not change this vector, it creates
		/// a new vector whose elements are a function of the
		/// elements fo this vector. The <c>i</c>th element of the returned vector
		/// is the function applied to this vector's <c>i</c>th element where the
		/// first vector is the <c>this</c> vector. i.e.</remarks>
		/// <example><c>y = Apply(f, x)</c>. The input vector <c>x</c> is not
		/// modifed, and the returned vector <c>y</c> is a new vector.
		/// </example>
		/// <param name="function">A function of one argument and no parameters,such
		/// as <c>sin(x)</c>, where the argument <c>x</c> represents an element of
		/// the vector.</param>
		/// <returns>A new vector whose values are the function applied to
		/// the original vector's elements.</returns>
		public FloatVector Apply( NMathFunctions.FloatUnaryFunction function )
		{
			// A fresh contiguous vector, so this vector and any views of it are left unchanged.
			FloatVector v = new FloatVector( numElements_ );
			for ( int i = 0; i < numElements_; i++ ) v[i] = function(
				this[i] );
			return v;
		}
		/// <summary>Applies a function to each element and a constant of this vector.
		/// an new vector,
		/// </summary>
		/// <remarks>This function does not change this vector, it creates
		/// a new vector whose elements are a function of the
		/// elements fo this vector. The <c>i</c>th element of the returned vector
		/// is the function applied to this vector's <c>i</c>th element where the
		/// first vector is the <c>this</c> vector. i.e.</remarks>
		/// <example><c>y = Apply(f, x, a)</c>. The input vector <c>x</c> is not
		/// modifed, and the returned vector <c>y</c> is a new vector.
		/// </example>
		/// <param name="function">A function of two arguments, such
		/// as ,for example, <c>A*sin(omega*x)</c>, where the argument, <c>x</c>,
		/// represents the the vector element value, and all parameters, <c>a,
		/// A, omega</c>, represents a constant.</param>
		/// <param name="x">Second argument to the function.</param>
		/// <returns>The value of the function applied to this vector's element
		/// and a constant.</returns>
		public FloatVector Apply( NMathFunctions.FloatBinaryFunction function,
			float x )
		{
			FloatVector v = new FloatVector( numElements_ );
			for ( int i = 0; i < numElements_; i++ )
				v[i] = function( this[i], x );
			return v;
		}

		/// <summary>Applies a function to each element and a constant of this vector.
		/// an new vector,
		/// </summary>
		/// <remarks>This function does not change this vector, it creates
		/// a new vector whose elements are a function of the
		/// elements fo this vector. The <c>i</c>th element of the returned vector
		/// is the function applied to this vector's <c>i</c>th element where the
		/// first vector is the <c>this</c> vector. i.e.</remarks>
		/// <example><c>y = Apply(f, x, a)</c>. The input vector <c>x</c> is not
		/// modifed, and the returned vector <c>y</c> is a new vector.
		/// </example>
		/// <param name="function">A function of two arguments, such
		/// as ,for example, <c>A*sin(omega*x)</c>, where the argument, <c>x</c>,
		/// represents the the vector element value, and all parameters, <c>a,
		/// A, omega</c>, represents a constant.</param>
		/// <param name="x">Second argument to the function.</param>
		/// <returns>The value of the function applied to this vector's element
		/// and a constant.</returns>
		public FloatVector Apply( NMathFunctions.FloatIntFunction function, int
			x )
		{
			FloatVector v = new FloatVector( numElements_ );
			for ( int i = 0; i < numElements_; i++ )
				v[i] = function( this[i], x );
			return v;
		}

		/// <summary>Applies a function to each element of this vector and the correspunding
		/// element of another vector.</summary>
		/// <remarks>This function does not change this vector, it creates
		/// a new vector whose elements are a function of the
		/// <c>i</c>th elements of this vector and another. The <c>i</c>th
		/// element of the returned vector
		/// is the function applied to this vector's <c>i</c>th element where the
		/// first vector is the <c>this</c> vector. i.e.</remarks>
		/// <example><c>y = Apply(f, x1, x2)</c>. The input vectors <c>x1, x2</c> are
		/// not modifed, and the returned vector <c>y</c> is a new vector of the same
		/// length.
		/// </example>
		/// <param name="function">A function of two arguments, such
		/// as ,for example, <c>arctan(x1/x2)</c>, where the arguments,
		/// <c>x1</c> and <c>x2</c>,
		/// represent the the corresponding
		/// vector element values.</param>
		/// <param name="v">Other vector.</param>
		/// <returns>The value of the function applied to this vector's element
		/// and the other vector's.</returns>
		public FloatVector Apply( NMathFunctions.FloatBinaryFunction function,
			FloatVector v )
		{
			// Lengths must match exactly; no broadcasting is done.
			if ( numElements_ != v.numElements_ )
				throw new MismatchedSizeException( "Apply binary function",
					numElements_, v.numElements_ );
			FloatVector w = new FloatVector( numElements_ );
			for ( int i = 0; i < numElements_; i++ )
				w[i] = function( this[i], v[i] );
			return w;
		}

		/// <summary>Transforms each element of this vector by a function.</summary>
		/// <remarks>This function changes this vector, each element of which is
		/// transformed by the function.</remarks>
		/// <param name="function">A C# function of one argument.</param>
		/// <returns>A modified this vector.</returns>
		public FloatVector Transform( NMathFunctions.FloatFunction function )
		{
			// The function takes no argument, so each element gets a new value from the function
			// rather than a transform of the old one.
			for ( int i = 0; i < numElements_; i++ )
				this[i] = function();
			return this;
		}

		/// <summary>Transforms each element of this vector by a function.</summary>
		/// <remarks>This function changes this vector, each element of which is
		/// transformed by the function.</remarks>
		/// <param name="function">A C# function of one argument.</param>
		/// <returns>A modified this vector.</returns>
		public FloatVector Transform( NMathFunctions.FloatUnaryFunction
			function )
		{
			float val;
			for ( int i = 0; i < numElements_; i++ )
			{
				// The old value is read before the write, so the function sees the original
				// element.
				val = this[i];
				this[i] = function( val );
			}
			return this;
		}
		/// <summary>Transforms each element of this vector by a function.</summary>
		/// <remarks>This function changes this vector, each element of which is
		/// transformed by the function.</remarks>
		/// <param name="function">A C# function of two arguments.</param>
		/// <param name="x">Second argument to function.</param>
		/// <returns>A modified this vector.</returns>
		public FloatVector Transform( NMathFunctions.FloatBinaryFunction
			function, float x )
		{
			float val;
			for ( int i = 0; i < numElements_; i++ )
			{
				val = this[i];
				this[i] = function( val, x );
			}
			return this;
		}

		/// <summary>Transforms each element of this vector by a function.</summary>
		/// <remarks>This function changes this vector, each element of which is
		/// transformed by the function.</remarks>
		/// <param name="function">A C# function of two arguments.</param>
		/// <param name="x">Second function parameter.</param>
		/// <returns>A modified this vector.</returns>
		public FloatVector Transform( NMathFunctions.FloatIntFunction
			function, int x )
		{
			float val;
			for ( int i = 0; i < numElements_; i++ )
			{
				val = this[i];
				this[i] = function( val, x );
			}
			return this;
		}

		/// <summary>
		/// Transforms each element of this vector and corresponding
		///	element of another vector by a function.
		/// </summary>
		/// <remarks>
		/// This function changes this vector, each element of which is
		/// transformed by the function.
		/// </remarks>
		/// <param name="function">A C# function of two arguments.</param>
		/// <param name="v">Other vector.</param>
		/// <returns>A modified this vector.</returns>
		public FloatVector Transform( NMathFunctions.FloatBinaryFunction
			function, FloatVector v )
		{
			// Lengths must match exactly; no broadcasting is done.
			if ( numElements_ != v.numElements_ )
				throw new MismatchedSizeException(
					"Apply binary function", numElements_, v.numElements_ );
			float val;
			for ( int i = 0; i < numElements_; i++ )
			{
				val = this[i];
				this[i] = ( float ) function( val, v[i] );
			}
			return this;
		}
		#endregion

		#region Comparsion operators
		/// <summary>
		/// Determine if two vectors are equal by comparing, elementwise,
		/// using <c>==</c> (exact equal) </summary>
		/// <param name="o">Other object.</param>
		public override bool Equals( object o )
		{
			// An exact type match is required, so a subclass instance never equals a base
			// FloatVector even with the same elements.
			if ( o == null || o.GetType() != GetType() ) return false;

			FloatVector v = ( FloatVector ) o;
			if ( v.numElements_ != numElements_ ) return false;
			// Compares with float !=, so any NaN element makes the vectors unequal, even to
			// themselves.
			for ( int i = 0; i < numElements_; i++ ) if ( this[i] != v[i] )
					return false;
			return true;
		}

		/// <summary>
		/// Determine if two vectors are equal by comparing, elementwise,
		/// using <c>NaNEquals(<i>float</i>, <i>float</i>)</c>
		/// </summary>
		/// <param name="o">Other object.</param>
		public bool NaNEquals( object o )
		{
			if ( o == null || o.GetType() != GetType() ) return false;
			FloatVector v = ( FloatVector ) o;
			if ( v.numElements_ != numElements_ ) return false;
			for ( int i = 0; i < numElements_; i++ )
			{
				// Two NaNs at the same position count as equal here, unlike Equals.
				if ( float.IsNaN( this[i] ) && float.IsNaN( v[i] ) )
					continue;
				if ( this[i] != v[i] )
					return false;
			}
			return true;
		}
		#endregion

		#region Resizing

		/// <summary>Changes the size of this vector.</summary>
		/// <remarks>If <c>elements &lt;= Length</c> then this method behaves
		///	just like <see cref="FloatVector.Length"/>, excpt it doesn't return
		///	anything.  That is, the vector is truncated--no copy is made.
		///	<para>If <c>elements &gt; Length</c> then this method creates a new
		///	<c>FloatVector</c> by copying the old vector into the new.
		///	</para>
		///	</remarks>
		///	<param name="elements">New size of this vector.</param>
		public void Resize( int elements )
		{
			// Shrinking only lowers the count. The block, stride and any sharing stay, and the
			// dropped elements remain in the block.
			if ( elements <= numElements_ )
				numElements_ = elements;
			else
			{
				// Growing allocates a new contiguous block. Elements past the old length start at
				// the block's initial contents.
				FloatDataBlock block = new FloatDataBlock( elements );
				DotNetBlas.copy( numElements_, block_, stride_, block, 1 );
				block_ = block;
				numElements_ = elements;
				// The copy above was packed with stride 1, so the stride must match it.
				stride_ = 1;
			}
		}
		#endregion

		#region ISerializable methods

		/// <include file="../code_comments.xml" path="code_comments/*" />
		public void GetObjectData( SerializationInfo si, StreamingContext ctx )
		{
			// Copy data. Serialization pukes on our representation.
			float[] data = new float[numElements_];
			// Elements are gathered through the indexer so the stored array is packed regardless
			// of stride or shared block.
			for ( int i = 0; i < numElements_; i++ )
				data[i] = this[i];
			// Only the element array is stored under DataName, so stride and sharing are not
			// preserved across serialization.
			si.AddValue( DataName, data, data.GetType() );
		}

		#endregion

		#region Utilities

		// no checking routines: called from constructor
		private void InternalParse( TextReader reader )
		{
			// The false flag makes the inner parse ignore styles; NumberStyles.None is only a
			// placeholder value.
			InternalParse( reader, NumberStyles.None, false );
		}

		private void InternalParse( TextReader reader, NumberStyles styles )
		{
			InternalParse( reader, styles, true );
		}

		private void InternalParse( TextReader reader, NumberStyles styles,
			bool style )
		{
			StringBuilder sb = new StringBuilder();
			// Leading whitespace is skipped. Anything other than '[' as the first non-space
			// character is rejected.
			int ch = reader.Read();
			while ( ch > -1 && Char.IsWhiteSpace( ( char ) ch ) ) ch = reader.Read();
			// Check Open char is '['
			if ( ch < 0 || ( char ) ch != '[' )
				throw new NMathFormatException( "Badly formatted stream" );

			ch = reader.Read();
			// Reads up to ']' or end of stream. A missing closing bracket is not an error, and
			// characters after ']' are left in the reader.
			while ( ch > -1 && ( char ) ch != ']' )
			{
				sb.Append( ( char ) ch );
				ch = reader.Read();
			}
			// Only the text between the brackets is passed on, so the string overload parses the
			// bare element list.
			InternalParse( sb.ToString(), styles, style );
		}

		private void InternalParse( string s )
		{
			InternalParse( s, NumberStyles.None, false );
		}
		private void InternalParse( string s, NumberStyles styles )
		{
			InternalParse( s, styles, true );
		}
		#endregion

		#region DataTable-related methods

		/// <summary>
		/// Create a one-column DataTable from this vector.
		/// </summary>
		/// <returns>The DataTable representation of this vector.</returns>
		public DataTable ToDataTable()
		{
			return ToDataTable( new DataTable() );
		}

		/// <summary>
		/// Create a one-column DataTable from this vector.
		/// </summary>
		/// <param name="name">The name of the table.</param>
		/// <returns>The one-column DataTable representation of this vector.</returns>
		public DataTable ToDataTable( string name )
		{
			return ToDataTable( new DataTable( name ) );
		}

		private DataTable ToDataTable( DataTable table )
		{
			// The single column is typed float, so rows hold boxed floats that the table
			// constructors read back from column 0.
			table.Columns.Add( "column1", typeof ( float ) );
			// One row buffer is reused, which works because Rows.Add copies the values into a new
			// row.
			object[] row = new object[1];
			for ( int i = 0; i < numElements_; i++ )
			{
				row[0] = this[i];
				table.Rows.Add( row );
			}
			return table;
		}
		#endregion

		#region Private stuff

		/// <summary>
		/// Tests the start against the length, and tests the last index end with &gt;= as well.
		/// A negative stride is not range-checked here.
		/// </summary>
		private void CheckSlice( int start, int len, int stride )
		{
			// Check bounds.
			int end = start + ( stride * ( len-1 ) );

			// With len 0, end is start minus stride. Only the start test then decides the result.
			if ( start >= numElements_ || end >= numElements_ )
			{
				string msg = String.Format(
					"Slice({0},{1},{2}) is out of bounds.",
					start, len, stride );
				throw new IndexOutOfRangeException( msg );
			}
		}


		/// <summary>
		/// Returns the vector's elements as a C# float[] array.
		/// </summary>
		/// <returns>The vector's elements as a C# float[] array.</returns>
		///
		public float[] ToArray()
		{
			float[] a = new float[numElements_];
			for ( int i = 0; i < a.Length; i++ ) a[i] = this[i];
			return a;
		}

		/// <summary>Makes a reversed copy of this vector.</summary>
		/// <remarks>A deep copy of a FloatVector gives a new FloatVector
		/// that contains a copy of the elements; that is, the
		/// underlying storage scheme is duplicated.</remarks>
		/// <returns>A reversed copy of this vector.</returns>
		public FloatVector Reverse()
		{
			// Built from the slice indexer, so the result is a view on the same block with a
			// negated stride, not a copy. Writes to it change this vector.
			FloatVector reverse = this[ new Range( Position.End,
				Position.Start, -1 ) ];
			return reverse;
		}

		#endregion

		#region Static Methods

		#region Parsing
		/// <summary>Creates a new FloatVector from the string
		/// specified in the stream.</summary>
		/// <remarks>
		/// <para><c>Parse</c> is an alternative way to construct a
		/// FloatVector from a string.</para>
		/// <para>The TextReader must be specify the vector in the following format:<br/>
		/// <c>[ Double  Double  Double  ... ]</c></para>
		/// <example>For example, <c>FloatVector.Parse("[ 1  2  3  4  5 ]")</c>
		/// returns a FloatVector of length 5.
		/// </example>
		/// </remarks>
		/// <param name="s">A string representing the vector.</param>
		/// <returns>The new FloatVector object.</returns>
		public static FloatVector Parse( string s )
		{
			return new FloatVector( s );
		}

		/// <summary>
		/// Create a FloatVector from a vector represenation.
		/// </summary>
		/// <remarks>
		/// <para><c>Parse</c> is an alternative way to construct a
		/// FloatVector from a string. <c>Styles</c> indicates the
		/// style of the numbers.</para>
		/// <para>The TextReader must be specify the vector in the following format:<br/>
		/// <c>[ Double  Double  Double  ... ]</c></para>
		/// <example>For example, <c>FloatVector.Parse("[ 1  2  3  4  5 ]")</c>
		/// returns a FloatVector of length 5.
		/// </example>
		/// </remarks>
		/// <returns>The FloatVector.</returns>
		/// <param name="s">A string representing the vector.</param>
		/// <param name="styles">Number style for reading floats.</param>
		public static FloatVector Parse( string s, NumberStyles styles )
		{
			return new FloatVector( s, styles );
		}

		/// <summary>Creates a new FloatVector from the char array
		/// in the stream.</summary>
		/// <remarks>
		/// <para><c>Parse</c> is an alternative way to construct a
		/// FloatVector from a char array.</para>
		/// <para>The TextReader must be specify the vector in the following format:<br/>
		/// <c>[ Double  Double  Double  ... ]</c></para>
		/// <example>For example, <c>FloatVector.Parse("[ 1  2  3  4  5 ]")</c>
		/// returns a FloatVector of length 5.
		/// </example>
		/// </remarks>
		/// <param name="reader">A text reader ready with the stream.</param>
		/// <returns>The new FloatVector object.</returns>
		public static FloatVector Parse( TextReader reader )
		{
			return new FloatVector( reader );
		}

		/// <summary>Creates a new FloatVector from the char array
		/// in the stream.</summary>
		/// <remarks>
		/// <para>The TextReader must be specify the vector in the following format:<br/>
		/// <c>[ Double  Double  Double  ... ]</c></para>
		/// <example>For example, <c>FloatVector.Parse("[ 1  2  3  4  5 ]")</c>
		/// returns a FloatVector of length 5.
		/// </example>
		/// </remarks>
		/// <param name="reader">A text reader ready with the stream.</param>
		/// <param name="styles">Number styles that can be used for parsing floats.</param>
		/// <returns>The new FloatVector object.</returns>
		public static FloatVector Parse( TextReader reader, NumberStyles styles )
		{
			return new FloatVector( reader, styles );
		}
		#endregion

		#region Unary arithmetic

		/// <overloads>
		/// Negates a FloatVector
		/// </overloads>
		/// <summary>
		/// Negates a FloatVector
		/// </summary>
		/// <returns>A new FloatVector equal to the negation of <c>v</c>.</returns>
		public static FloatVector Negate( FloatVector v )
		{ return -v; }

		/// <summary>
		/// Increments each element of a FloatVector by <c>1</c>.
		/// </summary>
		/// <param name="v">Vector to increment.</param>
		/// <returns>The incremented vector.</returns>
		public static FloatVector Increment( FloatVector v )
		{ return v++; }

		/// <summary>
		/// Decrements each element of a FloatVector by <c>1</c>.
		/// </summary>
		/// <param name="v">Vector to decrement.</param>
		/// <returns>The decremented vector.</returns>
		public static FloatVector Decrement( FloatVector v )
		{ return v--; }
		#endregion

		#region Unary increment/decrement static

		/// <overloads>
		///	Increments a FloatVector.
		///	</overloads>
		/// <summary><para>Unary prefix increment.  Increases each element
		///	of <c>v</c> by <c>1</c> and returns the resulting FloatVector.</para>
		///
		/// <para><c>++v</c> evaluates its parameters in place.  That is, if
		///	you do
		///	<code lang="CS">
		///	x = ++v;
		///	</code>
		///	<para>then <c>v</c> and <c>x</c> are
		///	the same
		/// object eventhough <c>x</c> ends up being a copy of <c>v</c>. Remember
		/// that an arithmetic assignment is an object copy, not a pointer copy!
		/// </para></para>
		///
		/// </summary>
		/// <param name="v">Vector to increment.</param>
		/// <returns>The new value of this vector.</returns>
		public static FloatVector operator ++( FloatVector v )
		{
			// Works in place on v's block, so every vector sharing that block sees the change. x++
			// and ++x both return the changed v.
			DotNetBlas.Increment( v.numElements_, v.block_, v.stride_ );
			return v;
		}

		/// <summary>
		///	Decrements a FloatVector.
		///	</summary>
		/// <remarks><para>Unary prefix decrement.  Decreases each element
		///	of <c>v</c> by <c>1</c> and returns the resulting FloatVector.</para>
		///
		/// <para><c>--v</c> evaluates its parameters in place.  That is, if
		///	you do
		///	<code lang="CS">
		///	x = --v;
		///	</code>
		///	<para>then <c>v</c> and <c>x</c> are
		///	the same
		/// object eventhough <c>x</c> ends up being a copy of <c>v</c>. Remember
		/// that an arithmetic assignment is an object copy, not a pointer copy!
		/// </para></para>
		/// </remarks>
		/// <param name="v">Vector to decrement.</param>
		/// <returns>The new value of the <c>v</c> after decrementing it.</returns>
		public static FloatVector operator --( FloatVector v )
		{
			// Works in place on v's block, as with operator ++.
			DotNetBlas.Decrement( v.numElements_, v.block_,
				v.stride_ );
			return v;
		}
		#endregion

		#region Arithmetic static functions

		/// <overloads> Adds FloatVectors.</overloads>
		/// <summary>
		///	Adds two FloatVectors
		///	</summary>
		///	<param name="v">Left addend.</param>
		///	<param name="w">Right addend.</param>
		///	<returns>A new FloatVector that is the elementwise sum of <c>v</c> and <c>w</c>.
		///	<c>v</c> and <c>w</c> must have the same length.</returns>
		public static FloatVector Add( FloatVector v, FloatVector w )
		{
			return v + w;
		}

		/// <summary>
		///	Adds a FloatVector and a value of the underlying type.
		/// Equivalent to expanding the value to a conformable vector with all
		/// elements set to the value specified by the type, then adding componentwise.
		///	</summary>
		/// <param name="v">Addend vector.</param>
		/// <param name="s">Value to add to this vector.</param>
		/// <returns>A new vector which is the sum of the vector and the value to add.</returns>
		public static FloatVector Add( FloatVector v, float s )
		{
			return v + s;
		}

		/// <summary>
		//	Adds a value of the underlying type and a FloatVector, which
		/// is equivalent to expanding the value to a conformable vector with all
		/// elements set to the value specified by the type, then adding componentwise.
		///	</summary>
		/// <param name="s">Value to add to this vector.</param>
		/// <param name="v">Addend vector.</param>
		/// <returns> A new vector whose elements are the sum of the value to add and
		///	the vector.</returns>
		public static FloatVector Add( float s, FloatVector v )
		{
			return s + v;
		}

		/// <summary>
		///	Adds two FloatVectors and puts results in the third.
		///	</summary>
		///	<remarks>
		///	<para>
		/// This overload is more efficient than the general overloads because the
		/// result is placed directly into the third vector, thereby eliminating an
		/// extra copy, than if the returned value is assigned to the target vector.
		///	</para>
		///	<para>All vectors must be the same length,
		///	but the first two can be aliased if you don't mind the original first
		///	vector being overwritten.</para>
		///	</remarks>
		///	<param name="u">Left hand side.</param>
		///	<param name="v">Right hand side.</param>
		///	<param name="w">Destination.</param>
		public static void Add( FloatVector u, FloatVector v, FloatVector w )
		{
			if ( u.numElements_ != v.numElements_ || u.numElements_ !=
				w.numElements_ )
				throw new MismatchedSizeException( "Adding two vectors and placing the result into a third",
					u.numElements_, v.numElements_, w.numElements_ );
			// Writes straight into w's block with its stride, so w may alias u or v only as noted
			// in the remarks.
			DotNetBlas.Add( u.Length, u.block_, u.stride_, v.block_,
				v.stride_, w.block_, w.stride_ );
		}

		/// <summary>
		///	Adds a vector and a scalar of the underlying type and puts the result in
		/// another vector. Equivalent to expanding the value to a conformable vector with all
		/// elements set to the value specified by the type, then adding componentwise.
		///	</summary>
		///	<remarks>
		///	<para>
		///	This overload is more efficient than the general overloads because the
		///	result is placed directly into the second vector, thereby eliminating an
		///	extra copy, than if the returned value is assigned to the target vector.
		///	The value being added is eliminated since it is added in place.
		///	</para>
		///	<para> All vectors must be the same length,
		///	but the input vectors can be aliased if you don't mind the input
		///	vector being overwritten.</para>
		///	</remarks>
		///	<param name="u">Addend vector.</param>
		///	<param name="s">A value of the underlying type.</param>
		///	<param name="v">Vector destination.</param>
		public static void Add( FloatVector u, float s, FloatVector v )
		{
			if ( u.numElements_ != v.numElements_ )
				throw new MismatchedSizeException( "Adding a vector and a float and placing the result into a second vector",
					u.numElements_, v.numElements_ );
			// Each element of u is read before the matching element of v is written, so v may
			// alias u.
			for ( int i = 0; i < u.numElements_; i++ )
				v[i] = u[i] + s;
		}

		/// <summary>
		///	Adds a scalar of the underlying type and a vector and puts the result in
		/// another vector. Equivalent to expanding the value to a conformable vector with all
		/// elements set to the value specified by the type, then adding componentwise.
		///	</summary>
		///	<remarks>
		///	<para>
		///	This overload is more efficient than the general overloads because the
		///	result is placed directly into the second vector, thereby eliminating an
		///	extra copy, than if the returned value is assigned to the target vector.
		///	The value being added is eliminated since it is added in place.
		///	</para>
		///	<para> All vectors must be the same length,
		///	but the input vectors can be aliased if you don't mind the input
		///	vector being overwritten.</para>
		///	</remarks>
		///	<param name="s">A value of the underlying type.</param>
		///	<param name="u">Addend vector.</param>
		///	<param name="v">Vector destination.</param>
		public static void Add( float s, FloatVector u, FloatVector v )
		{
			if ( u.numElements_ != v.numElements_ )
				throw new MismatchedSizeException( "Adding a vector and a float and placing the result into a second vector",
					u.numElements_, v.numElements_ );
			// Same element-by-element order as the other scalar Add, so v may alias u.
			for ( int i = 0; i < u.numElements_; i++ )
				v[i] = s + u[i];
		}

		/// <overloads>Subtracts FloatVectors.</overloads>
		/// <summary>
		///	Subtracts one FloatVector from Another.
		///	</summary>
		///	<param name="v">Minuend vector.</param>
		///	<param name="w">Subtrahend vector.</param>
		///	<returns>A new FloatVector that is the elementwise difference between
		///	<c>v</c> and <c>w</c>.
		///	<c>v</c> and <c>w</c> must have the same length.</returns>
		public static FloatVector Subtract( FloatVector v, FloatVector w )
			{ return v - w; }


		/// <summary>
		///	Subtracts a vector and a value of the underlying type.  That is,
		///	expands the type to a conformable vector with all elements set to the
		///	value of the argument and subtracts componentwise.
		///	</summary>
		/// <param name="v">Minuend vector.</param>
		/// <param name="s">Subtrahend value.</param>
		/// <returns>The vector whose elements are the difference between
		///	the vector and the value to subtract.</returns>
		public static FloatVector Subtract( FloatVector v, float s )
			{ return v - s; }


		/// <summary>
		/// Subtract a value of the underlying type and a vector.  That is,
		///	expands the type to a conformable vector with all elements set to the
		///	value of the argument and subtracts componentwise.
		///	</summary>
		/// <param name="s">Minuend value.</param>
		/// <param name="v">Subtrahend vector.</param>
		///	<returns>The vector whose elements are the difference between
		///	the value to subtract and the vector.</returns>
		public static FloatVector Subtract( float s, FloatVector v )
			{ return s - v; }


		///	<summary>
		///	Subtracts one vector from another and puts
		///	the result in a third vector.
		///	</summary>
		///	<remarks>
		///	<para>This overload is more efficient than the general overloads because
		///	no temporaries are needed in intermediate calculations and no
		///	copies are made.</para>
		///	</remarks>
		/// <param name="u">Minuend vector.</param>
		/// <param name="v">Subtrahend vector.</param>
		/// <param name="w">Resulting vector of same length as first vector.</param>
		public static void Subtract( FloatVector u, FloatVector v, FloatVector w )
		{
			if ( u.numElements_ != v.numElements_ || u.numElements_ !=
				w.numElements_ )
				throw new MismatchedSizeException( "Subtracting two vectors and placing the result into a third",
					u.numElements_, v.numElements_, w.numElements_ );
			DotNetBlas.Subtract( u.Length,
				u.block_, u.stride_, v.block_, v.stride_, w.block_,
				w.stride_ );
		}

		/// <summary>
		///	Subtracts from a vector of the underlying type.  That is,
		///	expands the type to a conformable vector with all elements set to the
		///	value of the argument and subtracts componentwise.
		///	</summary>
		/// <param name="u">Minuend vector.</param>
		/// <param name="s">Subtrahend value.</param>
		/// <param name="v">Vector destination.</param>
		public static void Subtract( FloatVector u, float s, FloatVector v )
		{
			if ( u.numElements_ != v.numElements_ )
				throw new MismatchedSizeException( "Subracting a float from a vector and placing the result into a second vector",
					u.numElements_, v.numElements_ );
			// Same element-by-element order as the scalar Add, so v may alias u.
			for ( int i = 0; i < u.numElements_; i++ )
				v[i] = u[i] - s;
		}

		/// <summary>
		///	Subtracts a value of the FloatType from a vector.
		///	This overload is more efficient than the general overloads because
		///	no temporaries are needed in intermediate calculations and no
		///	copies are made.
		///	</summary>
		/// <param name="s">Minuend value.</param>
		/// <param name="u">Subtrahend vector.</param>
		/// <param name="v">Vector destination.</param>
		public static void Subtract( float s, FloatVector u, FloatVector v )
		{
			if ( u.numElements_ != v.numElements_ )
				throw new MismatchedSizeException( "Subtracting a vector from a float and placing the result into a second vector",
					u.numElements_, v.numElements_ );
			// A temporary filled with s is needed because the three-operand BLAS subtract takes
			// vector operands only.
			FloatVector left = new FloatVector( u.numElements_, s );
			DotNetBlas.Subtract( left.Length,
				left.block_, left.stride_,
				u.block_, u.stride_,
				v.block_, v.stride_ );
		}

		/// <overloads>
		/// Multiplies FloatVectors.
		/// </overloads>
		/// <summary>
		/// Multiplies a FloatVector by another componentwise.
		/// </summary>
		/// <param name="v">Left vector.</param>
		/// <param name="w">Right vector.</param>
		/// <returns>The componentwise product of the vectors.</returns>
		public static FloatVector Multiply( FloatVector v, FloatVector w )
			{ return v * w; }

		/// <summary>
		/// Multiplies a FloatVector by a value of the underlying type.
		///	Equivalent to expanding the value to a conformable vector with all
		///	elements set to the value specified by the type,
		///	then multiplying componentwise.
		///	</summary>
		/// <param name="v">Vector.</param>
		/// <param name="s">Value to multiply to this vector.</param>
		/// <returns>A vector equalling the product of the vector and
		///	the value.</returns>
		public static FloatVector Multiply( FloatVector v, float s )
			{ return v * s; }

		/// <summary>
		/// Multiplies a value and a vector.
		///	Equivalent to expanding the value to a conformable vector with all
		///	elements set to the value specified by the type,
		///	then multiplying componentwise.
		///	</summary>
		/// <param name="s">Value to multiply to this vector.</param>
		/// <param name="v">Vector.</param>
		/// <returns>The vector whose elements are the product of the
		///	value and the vector.</returns>
		public static FloatVector Multiply( float s, FloatVector v )
			{ return s * v; }

		/// <overloads>
		///	Multiplies two FloatVectors or multiplies a vector and
		///	a value of the underlying type and places the result
		///	in the third argument.
		///	</overloads>
		/// <summary>
		/// Multiplies two FloatVectors and places the result in a third.
		///	</summary>
		///	<remarks>
		///	This overload is more efficient than the general overloads because the
		///	result is placed directly into the third vector, thereby eliminating an
		///	extra copy, than if the returned value is assigned to the target vector.
		///	This overload is more efficient than the general overloads because
		///	no temporaries are needed in intermediate calculations and no
		///	copies are made.
		///	</remarks>
		/// <param name="u">Left vector.</param>
		/// <param name="v">Right vector.</param>
		/// <param name="w">Destination of result.</param>
		public static void Multiply( FloatVector u, FloatVector v,
			FloatVector w )
		{
			if ( u.numElements_ != v.numElements_ || u.numElements_ !=
				w.numElements_ )
				throw new MismatchedSizeException( "Multiplying two vectors and placing the result into a third",
					u.numElements_, v.numElements_, w.numElements_ );
			DotNetBlas.Multiply( u.Length, u.block_, u.stride_, v.block_,
				v.stride_, w.block_, w.stride_ );
		}

		/// <summary>
		///	Multiplies a FloatVector by a value of the underlying type and places the result
		/// into a vector.
		/// Equivalent to expanding the value to a conformable vector with all
		/// elements set to the value specified by the type,
		/// then multiplying componentwise.
		///	</summary>
		///	<remarks>
		///	This overload is more efficient than the general overloads because the
		///	result is placed directly into the second vector, thereby eliminating an
		///	extra copy, than if the returned value is assigned to the target vector.
		///	This overload is more efficient than the general overloads because
		///	no temporaries are needed in intermediate calculations and no
		///	copies are made.
		///	</remarks>
		///	<param name="u">Vector.</param>
		///	<param name="s">Value.</param>
		///	<param name="v">Destination.</param>
		public static void Multiply( FloatVector u, float s, FloatVector v )
		{
			if ( u.numElements_ != v.numElements_ )
				throw new MismatchedSizeException( "Multiplying a vector and a float and placing the result into a second vector",
					u.numElements_, v.numElements_ );
			DotNetBlas.Multiply( u.numElements_, s, u.block_, u.stride_,
				v.block_, v.stride_ );
		}

		/// <summary>
		///	Multiplies a value of the underlying type and a vector and places
		///	the result in a second vector.
		/// Equivalent to expanding the value to a conformable vector with all
		/// elements set to the value specified by the type,
		/// then multiplying componentwise. This overload is more efficient
		///	than the general overloads because the
		///	result is placed directly into the third vector, thereby eliminating an
		///	extra copy, than if the returned value is assigned to the target vector.
		///	</summary>
		/// <param name="s">Left value.</param>
		/// <param name="u">Right vector.</param>
		/// <param name="v">Destination attribute.</param>
		public static void Multiply( float s, FloatVector u, FloatVector v )
		{
			if ( u.numElements_ != v.numElements_ )
				throw new MismatchedSizeException( "Multiplying a vector and a float and placing the result into a second vector",
					u.numElements_, v.numElements_ );
			DotNetBlas.Multiply( u.numElements_, s, u.block_, u.stride_,
				v.block_, v.stride_ );
		}

		/// <overloads>
		/// Divides FloatVectors.
		/// </overloads>
		/// <summary>
		/// Divides a FloatVector by another componentwise.
		///	</summary>
		/// <param name="v">Numerator.</param>
		/// <param name="w">Denominator.</param>
		/// <returns>The vector wose elements are the quotient of the elements of
		///	the argument vector by the elements of the
		///	second vector.
		///	</returns>
		public static FloatVector Divide( FloatVector v, FloatVector w )
		{ return v / w; }
		/// <summary>
		///	Divides a FloatVector by a value of the underlying type.
		/// Equivalent to expanding the value to a conformable vector with all
		/// elements set to the value specified by the type,
		/// then dividing componentwise.
		///	</summary>
		///	<param name="v">Dividend vector.</param>
		///	<param name="s">Divisor value.</param>
		///	<returns>The vector whose elements are the quotient
		///	of the vector by the value.</returns>
		public static FloatVector Divide( FloatVector v, float s )
		{ return v / s; }

		/// <summary>
		///	Divides a value of the underlying type by a vector.
		/// Equivalent to expanding the value to a conformable vector with all
		/// elements set to the value specified by the type,
		/// then dividing componentwise.
		///	</summary>
		///	<param name="s">Dividend value.</param>
		///	<param name="v">Divisor vector.</param>
		///	<returns>The vector whose elements are the quotient of the
		///	value and the vector.</returns>
		public static FloatVector Divide( float s, FloatVector v )
			{ return s / v; }

		/// <overloads>
		///	Divides two vectors or divides a vector by a value of the underlying type
		/// or divides a value of the underlying type and a vector and places
		///	the result in the third vector.
		///	</overloads>
		///	<summary>
		///	Divides two vectors and places the result in a third.
		///	</summary>
		///	<remarks>
		///	This overload is more efficient than the general overloads because the
		///	result is placed directly into the third vector, thereby eliminating an
		///	extra copy, than if the returned value is assigned to the target vector.
		///	This overload is more efficient than the general overloads because
		///	no temporaries are needed in intermediate calculations and no
		///	copies are made.
		///	</remarks>
		/// <param name="u">Dividend vector.</param>
		/// <param name="v">Divisor vector.</param>
		/// <param name="w">Destination of quotient.</param>
		public static void Divide( FloatVector u, FloatVector v,
			FloatVector w )
		{
			if ( u.numElements_ != v.numElements_ || u.numElements_ !=
				w.numElements_ )
				throw new MismatchedSizeException( "Dividing a vector by another vector and placing the result into a third",
					u.numElements_, v.numElements_, w.numElements_ );
			DotNetBlas.Divide( u.Length, u.block_, u.stride_, v.block_,
				v.stride_, w.block_, w.stride_ );
		}

		/// <summary>
		///	Divides a FloatVector by a value of the underlying type and places result
		/// into a vector.
		/// Equivalent to expanding the value to a conformable vector with all
		/// elements set to the value specified by the type,
		/// then dividing componentwise.
		///	This overload is more efficient than the general overloads because the
		///	result is placed directly into the second vector, thereby eliminating an
		///	extra copy, than if the returned value is assigned to the target vector.
		///	The value is also eliminated since it is modified in place.
		///	</summary>
		/// <param name="u">Vector.</param>
		/// <param name="s">Number.</param>
		/// <param name="v">Destination.</param>
		public static void Divide( FloatVector u, float s, FloatVector v )
		{
			if ( u.numElements_ != v.numElements_ )
				throw new MismatchedSizeException( "Dividing a vector by a scalar and placing the result into a second vector",
					u.numElements_, v.numElements_ );
			// Division by s is done as multiplication by 1/s. s = 0 yields infinities or NaN, not
			// an exception, and rounding can differ from true division.
			DotNetBlas.Multiply( u.numElements_, 1.0f / s, u.block_, u.stride_, v.block_, v.stride_ );
		}

		/// <summary>
		///	Divides a value of the underlying type  by a vector and
		/// places the result into another vector.
		/// Equivalent to expanding the value to a conformable vector with all
		/// elements set to the value specified by the type,
		/// then dividing componentwise. This overload is more efficient than the
		/// general overloads because the
		///	result is placed directly into the third vector, thereby eliminating an
		///	extra copy, than if the returned value is assigned to the target vector.
		///	The value is also eliminated since it is modified in place.
		///	</summary>
		/// <param name="s">Dividend value.</param>
		/// <param name="u">Divisor vector.</param>
		/// <param name="v">Destination.</param>
		public static void Divide( float s, FloatVector u, FloatVector v )
		{
			if ( u.numElements_ != v.numElements_ )
				throw new MismatchedSizeException( "Dividing a scalar by a vector and placing the result into a second vector",
					u.numElements_, v.numElements_ );
			// A temporary filled with s serves as the dividend vector; zero elements in u give
			// float infinities or NaN.
			FloatVector left = new FloatVector( u.numElements_, s );
			DotNetBlas.Divide( u.numElements_,
				left.block_, left.stride_, u.block_, u.stride_,
				v.block_, v.stride_ );
		}

		#endregion

		#region Comparsion operators

		/// <summary>
		/// Determine if two vectors are equal by comparing, elementwise,
		/// using <c>==</c> (exact equal) </summary>
		/// <param name="v">Left vector.</param>
		/// <param name="w">Right vector.</param>
		/// <returns><c>true</c> if the vectors are equal, <c>false</c> otherwise.</returns>
		public static bool operator ==( FloatVector v, FloatVector w )
		{
			// The cast to Object avoids calling this operator recursively. Two nulls are equal,
			// and null never equals a non-null vector.
			if ( (Object) v == null ) return ( (Object) w == null );
			return v.Equals( w );
		}

		/// <summary>
		/// Determine if two vectors are not equal by comparing, elementwise,
		/// using <c>!=</c> (not equal) </summary>
		/// <param name="v">Left vector.</param>
		/// <param name="w">Right vector.</param>
		/// <returns><c>true</c> if the vectors are not equal,
		/// <c>false</c> otherwise.</returns>
		public static bool operator !=( FloatVector v, FloatVector w )
		{
			return !( v == w );
		}

		#endregion

		#region Sign operators

		/// <summary>
		/// Returns valueest of each element of the vector.
		/// </summary>
		/// <remarks>
		/// <para>The arithmetic operator<c>+</c> (unary) does not do any numeric
		/// computation.</para>
		/// </remarks>
		/// <param name="v">Vector to return.</param>
		/// <returns>The vector itself.</returns>
		public static FloatVector operator +( FloatVector v ) { return v; }

		/// <summary>
		/// Returns the negative of each element of the vector.
		/// </summary>
		/// <param name="v">Vector to negate.</param>
		/// <returns>The negative of the vector.</returns>
		public static FloatVector operator -( FloatVector v )
		{
			// A new contiguous result, so v is left unchanged.
			FloatVector result = new FloatVector( v.Length );
			DotNetBlas.Negate( v.numElements_,
				v.block_, v.stride_,
				result.block_, result.stride_ );
			return result;
		}
		#endregion

		#region Arithmetic operators
		/// <summary>
		/// Adds two equal dimension vectors
		///	</summary>
		///	<param name="v">Left addend.</param>
		///	<param name="w">Right addend.</param>
		///	<returns>A new vector representing <c>v + w</c>.
		///	<c>v</c> and <c>w</c> must have the same length.</returns>
		public static FloatVector operator +( FloatVector v, FloatVector w )
		{
			if ( v.numElements_ != w.numElements_ )
				throw new MismatchedSizeException( "Adding two vectors",
					v.numElements_, w.numElements_ );
			FloatVector sum = new FloatVector( v.numElements_ );
			DotNetBlas.Add( v.Length,
				v.block_, v.stride_, w.block_, w.stride_,
				sum.block_, sum.stride_ );
			return sum;
		}

		/// <summary>
		///	Adds a vector and a value of the underlying type.  That is,
		/// expands the type to a conformable vector with all elements set to the
		///	value of the argument and adds componentwise.
		///	</summary>
		/// <param name="v">Addend vector.</param>
		/// <param name="s">Number to add to vector.</param>
		/// <returns>A vector whose elements are the sum of the vector and the value to add.</returns>
		public static FloatVector operator +( FloatVector v, float s )
		{
			// Starts from a vector filled with s and adds v into it, which gives v + s in one
			// allocation.
			FloatVector sum = new FloatVector( v.numElements_, s );
			DotNetBlas.Add( v.numElements_,
				v.block_, v.stride_,
				sum.block_, sum.stride_ );
			return sum;
		}

		/// <summary>
		///	Adds a value of the underlying type and a vector.  That is,
		/// expands the type to a conformable vector with all elements set to the
		///	value of the argument and adds componentwise.
		///	</summary>
		/// <param name="s">Value to add.</param>
		/// <param name="v">Addend vector.</param>
		/// <returns>A vector whose elements are the sum of the
		///	value to add and the vector.</returns>
		public static FloatVector operator +( float s, FloatVector v )
		{
			FloatVector sum = new FloatVector( v.numElements_, s );
			DotNetBlas.Add( v.numElements_,
				v.block_, v.stride_,
				sum.block_, sum.stride_ );
			return sum;
		}


		/// <summary>
		///	Subtracts one vector from another.
		///	</summary>
		///	<param name="v">Minuend vector.</param>
		///	<param name="w">Subtrahend vector.</param>
		///	<returns>A new vector representing the difference between
		///	<c>v</c> and <c>w</c>.
		///	<c>v</c> and <c>w</c> must have the same length.</returns>
		public static FloatVector operator -( FloatVector v, FloatVector w )
		{
			if ( v.numElements_ != w.numElements_ )
				throw new MismatchedSizeException(
					"Subtracting two vectors", v.numElements_, w.numElements_ );
			FloatVector diff = new FloatVector( v.numElements_ );
			DotNetBlas.Subtract( v.numElements_,
				v.block_, v.stride_, w.block_, w.stride_,
				diff.block_, diff.stride_ );
			return diff;
		}


		/// <summary>
		///	Subtracts a value of the underlying type from a vector.  That is,
		///	expands the type to a conformable vector with all elements set to the
		///	value of the argument and subtracts componentwise.
		///	</summary>
		/// <param name="v">Minuend vector.</param>
		/// <param name="s">Subtrahend value.</param>
		/// <returns>The vector whose elements are the difference between
		///	the vector and the value to subtract.</returns>
		public static FloatVector operator -( FloatVector v, float s )
		{
			// Starts from a vector filled with -s, so adding v gives v - s.
			FloatVector diff = new FloatVector( v.numElements_, -s );
			DotNetBlas.Add( v.numElements_,
				v.block_, v.stride_,
				diff.block_, diff.stride_ );
			return diff;
		}


		/// <summary>
		///	Subtracts a vector from a value of the underlying type.  That is,
		///	expands the type to a conformable vector with all elements set to the
		///	value of the argument and subtracts componentwise.
		///	</summary>
		/// <param name="s">Minuend value.</param>
		/// <param name="v">Subtrahend vector.</param>
		///	<returns>The vector whose elements are the difference between
		///	the value to subtract and the vector.</returns>
		public static FloatVector operator -( float s, FloatVector v )
		{
			FloatVector diff = new FloatVector( v.numElements_, s );
			// The two-operand form computes diff - v in place, giving s - v.
			DotNetBlas.Subtract( v.numElements_,
				diff.block_, diff.stride_,
				v.block_, v.stride_ );
			return diff;
		}


		/// <summary>
		/// Multiplies two vectors, componentwise.
		///	</summary>
		/// <remarks>
		///	<para>The index set of <c>v</c> and <c>w</c> must be the same.</para>
		///	</remarks>
		/// <param name="v">Left vector.</param>
		/// <param name="w">Right vector.</param>
		/// <returns>The vector whose elements are the appropriate product
		///	of the elements of this vector with those of the right hand side.</returns>
		public static FloatVector operator *( FloatVector v, FloatVector w )
		{
			if ( v.numElements_ != w.numElements_ )
				throw new MismatchedSizeException(
					"Multiplying two vectors", v.numElements_, w.numElements_ );
			FloatVector product = new FloatVector( v.numElements_ );
			DotNetBlas.Multiply(
				v.numElements_,
				v.block_, v.stride_, w.block_, w.stride_,
				product.block_, product.stride_ );
			return product;
		}


		/// <summary>
		///	Multiplies a vector by a value of the underlying type.  That is,
		///	expands the type to a conformable vector with all elements set to the
		///	value of the argument and multiplies componentwise.
		///	</summary>
		/// <param name="v">Multiplicand.</param>
		/// <param name="s">Multiplier.</param>
		/// <returns>The vector whose elements are the product
		///	of the vector by the value.</returns>
		public static FloatVector operator *( FloatVector v, float s )
		{
			FloatVector product = new FloatVector( v.numElements_ );
			DotNetBlas.Multiply(
				v.numElements_, s,
				v.block_, v.stride_, product.block_, product.stride_ );
			return product;
		}

		/// <summary>
		///	Multiplies a value of the underlying type by a vector.  That is,
		///	expands the type to a conformable vector with all elements set to the
		///	value of the argument and multiplies componentwise.
		///	</summary>
		/// <param name="s">Multiplier.</param>
		/// <param name="v">Multiplicand.</param>
		///	<returns>The vector whose elements are the product
		///	of the value and the vector.</returns>
		public static FloatVector operator *( float s, FloatVector v )
		{
			FloatVector product = new FloatVector( v.numElements_ );
			DotNetBlas.Multiply(
				v.numElements_, s,
				v.block_, v.stride_, product.block_, product.stride_ );
			return product;
		}

		/// <summary>
		///	Divides one vector by another, componentwise.
		///	</summary>
		///	<remarks>
		///	<para>The index set of <c>v</c> and <c>w</c> must be the same.</para>
		///	</remarks>
		/// <param name="v">Dividend vector.</param>
		/// <param name="w">Divisor vector.</param>
		/// <returns>The vector whose elements are the quotient of the elements of
		///	the argument vector by the elements of the
		///	second vector.
		///	</returns>
		public static FloatVector operator /( FloatVector v, FloatVector w )
		{
			if ( v.numElements_ != w.numElements_ )
				throw new MismatchedSizeException(
					"Dividing two vectors", v.numElements_, w.numElements_ );
			FloatVector quotient = new FloatVector( v.numElements_ );
			DotNetBlas.Divide(
				v.Length,
				v.block_, v.stride_, w.block_, w.stride_,
				quotient.block_, quotient.stride_ );
			return quotient;
		}


		/// <summary>
		///	Divides a vector by a value of the underlying type.  That is,
		///	expands the type to a conformable vector with all elements set to the
		///	value of the argument and divides componentwise.
		///	</summary>
		/// <param name="v">Dividend vector.</param>
		/// <param name="s">Divisor value.</param>
		/// <returns>The vector whose elements are the quotient
		///	of the vector by the value.</returns>
		public static FloatVector operator /( FloatVector v, float s )
		{
			FloatVector quotient = new FloatVector( v.numElements_ );
			// Divides as multiplication by 1/s, so s = 0 yields infinities or NaN and results can
			// differ from true division in the last bit.
			DotNetBlas.Multiply(
				v.numElements_,
				1.0f / s, v.block_, v.stride_,
				quotient.block_, quotient.stride_ );
			return quotient;
		}


		/// <summary>
		///	Divides a value of the underlying type by a vector. That is,
		///	expands the type to a conformable vector with all elements set to the
		///	value of the argument and divides componentwise.
		///	</summary>
		/// <param name="s">Dividend value.</param>
		/// <param name="v">Divisor vector.</param>
		///	<returns>The vector whose elements are the quotient of the
		///	value and the vector.</returns>
		public static FloatVector operator /( float s, FloatVector v )
		{
			FloatVector quotient = new FloatVector( v.numElements_, s );
			// The quotient is seeded with s and divided by v in place, giving s / v.
			DotNetBlas.Divide(
				v.numElements_,
				quotient.block_, quotient.stride_,
				v.block_, v.stride_ );
			return quotient;
		}
		#endregion

		#endregion

		#region Enumerator
		// For looping over vector elements.
		internal struct FloatVectorEnumerator : IFloatEnumerator
		{
			const string INVALID_INDEX = "Use MoveNext before calling Current";

			private FloatVector vector_;
			private int index_;
			/// <summary>
			/// Holds a reference to the vector, not a copy, so resizing or writing to the vector
			/// during enumeration is seen by Current.
			/// </summary>
			public FloatVectorEnumerator( FloatVector vector )
			{
				index_ = -1;
				vector_ = vector;
			}
			#region IEnumerator methods

			object IEnumerator.Current { get { return Current; } }

			/// <summary>
			/// Gets the current element of the vector.
			/// </summary>
			///	<value>The element at the current index in the vector.</value>
			public float Current
			{
				get
				{
					// Guards against reading before MoveNext. After the end, the vector's indexer
					// throws instead.
					if ( index_ < 0 ) throw new InvalidOperationException( INVALID_INDEX );
					return vector_[index_];
				}
			}
			/// <summary>
			/// Increases the index to the next value
			/// of the vector and returns a Boolean indicating
			/// whether the end of the vector has been passed.
			/// </summary>
			/// <returns>True if the index is still valid.</returns>
			public bool MoveNext()
			{
				index_ += 1;
				// Once past the end index_ keeps growing on each further call, but MoveNext still
				// returns false.
				if ( index_ >= vector_.numElements_ ) return false;
				return true;
			}
			/// <summary>
			/// Resets the index to the beginning of the
			/// vector.
			/// </summary>
			public void Reset()
			{
				index_ = -1;
				// Only index_ controls enumeration; this write changes the vector's own field, not
				// the enumeration position.
				vector_.current_ = 0;
			}
			#endregion
		} // class FloatVectorEnumerator
		#endregion
	} // class FloatVector
}

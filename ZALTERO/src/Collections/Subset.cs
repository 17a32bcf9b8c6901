/*
 * Holds an ordered sequence of integer indices in one of two forms: arithmetic (start, length and
 * stepSize, with indices left null, so element i is start + i*stepSize) or explicit (an indices
 * array). Most members read elements through the int indexer or the implicit int[] conversion, so
 * they work the same on either form; the conversion builds a fresh array for the arithmetic form
 * but hands back the stored array itself for the explicit form. Set operators, splitting, parsing
 * and repetition all build new instances from such arrays, while Reverse, RemoveRep and the int
 * indexer's setter change this instance in place.
 */
using System;
using System.Collections;

using ZALTERO;
using ZALTERO.Statistics;

namespace ZALTERO.Collections
{
	[Serializable]
	public sealed class Subset : IEnumerable, IComparable, INamedArray, ICloneable
	{
		private string name = null;
		/// <summary>
		/// True only for the two step-1 constructors and clones of them; ToString uses it to choose
		/// the compact range form.
		/// </summary>
		private bool isContinous;
		private int start;
		private int length;
		private int stepSize;
		private int[] indices;

		/// <summary>
		/// Each "a:b" item expands through Functions.FromTo with its bounds ordered, so "5:2" and
		/// "2:5" give the same run; any other item is parsed as one integer, and int.Parse throws
		/// on text that is not a number.
		/// </summary>
		public static Subset Parse( string str )
		{
			string[] items = Functions.Split( str );
			IntList list = new IntList();
			for( int i = 0; i < items.Length; i++ )
			{
				string item = items[i];
				int index = item.IndexOf( ":" );
				if( index > 0 )
				{
					int a = int.Parse( item.Substring( 0, index ) );
					int b = int.Parse( item.Substring( index + 1 ) );
					list.AddRange( Functions.FromTo( Math.Min( a, b ), Math.Max( a, b ) ) );
				}
				else
					list.Add( int.Parse( item ) );
			}
			return new Subset( list.ToArray() );
		}

		/// <summary>
		/// -1 marks a hash that has not been computed yet; Clone copies the cached value.
		/// </summary>
		private int hashCode = -1;

		/// <summary>
		/// Leaves every field at its default; Clone fills them in.
		/// </summary>
		private Subset()
		{
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public bool IsContinous
		{
			get
			{
				return isContinous;
			}
		}

		public int Start
		{
			get
			{
				return start;
			}
		}

		public int First
		{
			get
			{
				if( indices == null )
					return start;
				else
					return indices[0];
			}
		}

		private int Last
		{
			get
			{
				// For start 2, step 3 and length 4 the elements are 2, 5, 8, 11, so this gives 2 +
				// 3*3 = 11.
				if( indices == null )
					return start + stepSize * ( length - 1 );
				else
					return indices[length - 1];
			}
		}

		public int Length
		{
			get
			{
				return length;
			}
		}

		public int StepSize
		{
			get
			{
				return stepSize;
			}
		}

		public Subset( int length )
		{
			this.isContinous = true;
			this.start = 0;
			this.length = length;
			stepSize = 1;
		}

		public Subset( int start, int length )
		{
			this.isContinous = true;
			this.start = start;
			this.length = length;
			stepSize = 1;
		}

		public Subset( int start, int length, int stepSize )
		{
			// isContinous stays false here even when stepSize is 1, so ToString prints these
			// through Functions.ToString.
			this.isContinous = false;
			this.start = start;
			this.length = length;
			this.stepSize = stepSize;
		}

		public Subset( int[] indices )
		{
			isContinous = false;
			this.length = indices.Length;
			this.indices = indices;
		}

		public Subset( int[] indices, string name )
		{
			isContinous = false;
			this.length = indices.Length;
			this.indices = indices;
			this.name = name;
		}

		/// <summary>
		/// With sort true the caller's array is copied before sorting, so it is not reordered; a
		/// null array leaves length at 0.
		/// </summary>
		public Subset( int[] indices, bool sort )
		{
			if( sort == true )
			{
				this.indices = Functions.Copy( indices );
				Array.Sort( this.indices );
			}
			else
				this.indices = indices;
			if( this.indices != null )
				this.length = this.indices.Length;
		}

		public Subset( ICollection indices )
		{
			isContinous = false;
			this.indices = Functions.CopyToIntArray( indices );
			this.length = this.indices.Length;
		}

		/// <summary>
		/// Records the positions of true entries in ascending order, e.g. {false, true, true,
		/// false, true} gives {1, 2, 4}.
		/// </summary>
		private void Assign( bool[] bArray )
		{
			isContinous = false;
			indices = new int[Functions.Count( bArray )];
			int n = 0;
			for( int i = 0; i < bArray.Length; i++ )
				if( bArray[i] == true )
					indices[n++] = i;
			length = indices.Length;
		}

		public Subset( bool[] bArray )
		{
			Assign( bArray );
		}

		public Subset( Logical logical )
		{
			Assign( logical );
			name = logical.Name;
		}

		/// <summary>
		/// Concatenates the parts in array order; the first loop sums lengths so the target array
		/// can be sized before copying.
		/// </summary>
		public Subset( Subset[] subsets )
		{
			for( int i = 0; i < subsets.Length; i++ )
				length += subsets[i].length;
			isContinous = false;
			int start = 0;
			indices = new int[length];
			for( int i = 0; i < subsets.Length; i++ )
			{
				int len = subsets[i].length;
				Array.Copy( (int[])subsets[i], 0, indices, start, len );
				start += len;
			}
		}

		public static implicit operator int[]( Subset subset )
		{
			if( subset.indices == null )
				return Functions.Index( subset.start, subset.length, subset.stepSize );
			else
				return subset.indices;
		}

		public Subset[] Split( Factor factor )
		{
			return Split( factor.Data, factor.LevelNo );
		}

		public Subset[] Split( int k )
		{
			// Builds labels 0..k-1 repeated cyclically (k=3 over 7 elements gives 0,1,2,0,1,2,0),
			// so group sizes differ by at most one, and hands them to NStat.Shuffle before
			// grouping.
			Subset subset = new Subset( k ).Rep( Length );
			NStat.Shuffle( subset );
			return Split( subset, k );
		}

		/// <summary>
		/// Element i goes to group labels[i], keeping its relative order; for elements {7, 8, 9}
		/// and labels {1, 0, 1} the result is {8} and {7, 9}. Any label outside 0..subsetNo-1
		/// throws.
		/// </summary>
		public Subset[] Split( int[] labels, int subsetNo )
		{
			if( length != labels.Length )
				throw new Exception( "Invalid labels." );

			ArrayList arrayList = new ArrayList();
			for( int i = 0; i < subsetNo; i++ )
				arrayList.Add( new IntList() );
			for( int i = 0; i < length; i++ )
			{
				int label = labels[i];
				if( label < 0 || label >= subsetNo )
					throw new Exception( "Invalid subset." );
				( (IntList)arrayList[label] ).Add( this[i] );
			}

			Subset[] result = new Subset[subsetNo];
			for( int i = 0; i < subsetNo; i++ )
				result[i] = new Subset( (IntList)arrayList[i] );
			return result;
		}

		public override int GetHashCode()
		{
			if( hashCode == -1 )
				hashCode = Functions.GetHashCode( this );
			return hashCode;
		}

		public override bool Equals( object obj )
		{
			Subset subset = obj as Subset;
			return Functions.Equals( this, subset );
		}

		public int CompareTo( object obj )
		{
			Subset subset = obj as Subset;
			return Functions.Compare( this, subset );
		}

		/// <summary>
		/// Cuts consecutive runs by position: sizes {2, 3} take positions 0-1, then 2-4.
		/// </summary>
		public Subset[] Split( int[] sizes )
		{
			Subset[] result = new Subset[sizes.Length];
			int start = 0;
			for( int i = 0; i < result.Length; i++ )
			{
				result[i] = this[new Subset( start, sizes[i] )];
				start += sizes[i];
			}
			return result;
		}

		public Logical If( If.IntPredicator fo )
		{
			bool[] data = new bool[Length];
			for( int i = 0; i < data.Length; i++ )
				data[i] = fo.Predicate( this[i] );
			return new Logical( data );
		}

		public Logical IfEq( Subset subset )
		{
			if( length != subset.length )
				throw new Exception( "Size of subset does not match." );
			bool[] data = new bool[Length];
			for( int i = 0; i < data.Length; i++ )
				data[i] = this[i] == subset[i];
			return new Logical( data );
		}

		public void RemoveRep()
		{
			isContinous = false;
			indices = Functions.Unique( this );
			length = indices.Length;
		}

		public Subset ToUnique()
		{
			return new Subset( Functions.Unique( this ) );
		}

		/// <summary>
		/// Wraps the position so Rep can cycle past the end; an empty subset makes the modulo throw
		/// DivideByZeroException.
		/// </summary>
		private int SafeGet( int index ){ return this[index % length]; }

		public object Get( int index ){ return this[index]; }

		/// <summary>
		/// {4, 5}.Rep(5) yields 4, 5, 4, 5, 4.
		/// </summary>
		public Subset Rep( int n )
		{
			int[] result = new int[n];
			for( int i = 0; i < result.Length; i++ )
				result[i] = SafeGet( i );
			return new Subset( result );
		}

		public void Reverse()
		{
			if( indices == null )
			{
				// Last must be read before stepSize is negated, because Last depends on the old
				// step; 2, 5, 8, 11 becomes start 11 with step -3.
				start = Last;
				stepSize = -stepSize;
			}
			else
				indices = Functions.Reverse( indices );
		}

		public Subset ToReversed()
		{
			if( indices == null )
				return new Subset( Last, length, -stepSize );
			else
			{
				int[] ia = Functions.Copy( this );
				return new Subset( Functions.Reverse( ia ) );
			}
		}

		/// <summary>
		/// Every member must lie in 0..totalCount-1, or the array write throws.
		/// </summary>
		public Subset GetComplement( int totalCount )
		{
			bool[] ba = Functions.New( totalCount, true );
			for( int i = 0; i < Length; i++ )
				ba[this[i]] = false;
			return new Subset( ba );
		}

		public Subset Append( int index )
		{
			// Stays arithmetic only when index continues the progression; the result then uses the
			// stepped constructor, so isContinous is false.
			if( indices == null && index == Last + stepSize )
				return new Subset( start, length + 1, stepSize );
			else
				return new Subset( Functions.Append( this, index ) );
		}

		public Subset Drop( int index )
		{
			int i = Functions.IndexOf( this, index );
			// When index is absent the same instance is returned, not a copy.
			if( i < 0 )
				return this;
			else
				return new Subset( Functions.DropAt( this, i ) );
		}

		public int this[int index]
		{
			get
			{
				if( indices == null )
					return start + index * stepSize;
				else
					return indices[index];
			}
			set
			{
				// The first write to an arithmetic subset materializes its elements into an
				// explicit array, which later writes then update.
				if( indices == null )
				{
					indices = this;
					isContinous = false;
				}
				indices[index] = value;
			}
		}

		public Subset this[Subset subset]
		{
			get
			{
				return new Subset( Functions.SubArray( this, subset ), name );
			}
		}

		public INamedArray Get( Subset subset )
		{
			return this[subset];
		}

		public Subset this[Logical logical]
		{
			get
			{
				if( logical.Length != length )
					throw new Exception( "Logical vector does not match the size." );
				int[] a = new int[logical.TrueNo];
				// Materializes the elements into the indices field before picking those whose
				// logical entry is true.
				indices = this;
				int j = 0;
				for( int i = 0; i < indices.Length; i++ )
					if( logical[i] == true )
						a[j++] = indices[i];
				return new Subset( a );
			}
		}

		/// <summary>
		/// Keeps the elements of x that are absent from y, in x's order and with x's duplicates; y
		/// is copied before sorting for the binary search, so y is left unchanged.
		/// </summary>
		public static Subset operator -( Subset x, Subset y )
		{
			int[] a1 = x;
			int[] a2 = Functions.Copy( y );
			Array.Sort( a2 );
			bool[] bArray = new bool[x.length];
			for( int i = 0; i < bArray.Length; i++ )
				if( Array.BinarySearch( a2, a1[i] ) < 0 )
					bArray[i] = true;
			return x[new Subset( bArray )];
		}

		public static Subset operator &( Subset x, Subset y )
		{
			int[] a1 = x;
			int[] a2 = Functions.Copy( y );
			Array.Sort( a2 );
			bool[] bArray = new bool[x.length];
			for( int i = 0; i < bArray.Length; i++ )
				if( Array.BinarySearch( a2, a1[i] ) >= 0 )
					bArray[i] = true;
			return x[new Subset( bArray )];
		}

		public static Subset operator +( Subset x, Subset y )
		{
			Subset[] subsets = new Subset[2];
			subsets[0] = x;
			subsets[1] = y;
			return new Subset( subsets );
		}

		public static Subset operator +( Subset s1, int i )
		{
			int[] ia = new int[s1.length];
			for( int j = 0; j < ia.Length; j++ )
				ia[j] = s1[j] + i;
			return new Subset( ia );
		}

		public static Subset operator *( Subset s1, int i )
		{
			int[] ia = new int[s1.length];
			for( int j = 0; j < ia.Length; j++ )
				ia[j] = s1[j] * i;
			return new Subset( ia );
		}

		/// <summary>
		/// Appends y after the elements of x that y lacks: x = {3, 1, 4} and y = {4, 5} give {3, 1,
		/// 4, 5}.
		/// </summary>
		public static Subset operator |( Subset x, Subset y )
		{
			int[] a1 = x;
			int[] a2 = Functions.Copy( y );
			Array.Sort( a2 );
			bool[] bArray = new bool[x.length];
			for( int i = 0; i < bArray.Length; i++ )
				if( Array.BinarySearch( a2, a1[i] ) < 0 )
					bArray[i] = true;
			Subset[] subsets = new Subset[2];
			subsets[0] = x[new Subset( bArray )];
			subsets[1] = y;
			return new Subset( subsets );
		}

		public static Subset operator -( Subset subset )
		{
			int[] a1 = subset;
			int[] a2 = new int[a1.Length];
			for( int i = 0; i < a1.Length; i++ )
				a2[i] = -a1[i];
			return new Subset( a2 );
		}

		public static Subset operator -( Subset s1, int i )
		{
			int[] ia = new int[s1.length];
			for( int j = 0; j < ia.Length; j++ )
				ia[j] = s1[j] - i;
			return new Subset( ia );
		}

		public bool Contains( int index )
		{
			return Functions.IndexOf( this, index ) >= 0;
		}

		public IEnumerator GetEnumerator()
		{
			return ( (int[])this ).GetEnumerator();
		}

		public override string ToString()
		{
			// A reversed step-1 range keeps isContinous with step -1, so 0..4 reversed prints
			// "4:0".
			if( isContinous )
				if( stepSize == 1 || stepSize == -1 )
					return start + ":" + Last;
				else
					return start + ":" + stepSize + ":" + Last;
			else
				return Functions.ToString( this );
		}

		public string[] ToStringArray()
		{
			return Functions.ToStringArray( (int[])this );
		}

		public ITDColumn ToColumn()
		{
			return new TDIndexColumn( name, this );
		}

		public Array ToArray()
		{
			return Functions.Copy( this );
		}

		#region ICloneable Members

		public object Clone()
		{
			Subset other = new Subset();
			other.name = name;
			other.isContinous = isContinous;
			other.start = start;
			other.length = length;
			other.stepSize = stepSize;
			// The index array is copied, so writes to the clone do not reach this instance.
			other.indices = Functions.Copy( indices );
			other.hashCode = hashCode;
			return other;
		}

		#endregion
	}	
}

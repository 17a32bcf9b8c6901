/*
 * Wraps a BitArray as a named boolean column with true/false counts, any/all tests, subsetting,
 * negation and conversions to 0/1 numeric forms. The constructors taking a BitArray and the
 * implicit BitArray conversion share that array rather than copying it, while subsetting, negation
 * and Clone build new bit arrays.
 */
using System ;
using System.Collections ;

namespace ZALTERO.Collections
{
	/// <summary>
	/// Represent logical data to show which data in a column satisfy certain criteria.
	/// </summary>
	/// <remarks>
	/// BitArray class is used to store the array.
	/// </remarks>
	[Serializable]
	public sealed class Logical : INamedArray, ICloneable
	{
		private string name ;
		/// <summary>
		/// May be the very BitArray a caller passed in or obtained through the implicit conversion.
		/// </summary>
		private BitArray data ;

		#region NamedArray properties
		public string Name
		{
			get { return name ;}
			set { name = value ;}
		}
		#endregion


		#region Constructor
		private Logical(){}

		public Logical(int length)
		{
			data = new BitArray(length) ;
		}
		/// <summary>
		/// Keeps the given BitArray itself, so the caller's later changes show here; the named
		/// overload below does the same.
		/// </summary>
		public Logical(BitArray bits)
		{
			data = bits ;
		}
		public Logical(BitArray bits, string name)
		{
			data = bits ;
			this.name = name ;
		}
		
		public Logical(bool[] bools)
		{
			data = new BitArray(bools) ;
		}

		public Logical(bool[] bools, string name)
		{
			data = new BitArray(bools) ;
			this.name = name ;
		}
		#endregion
		
		public int Length
		{
			get { return data.Length ; }
		}
		
		#region Indexer
		/// <summary>
		/// Indexer to access the bool value.
		/// </summary>
		public bool this[int index]
		{
			get
			{
				return data[index] ;
			}
		}

		/// <summary>
		/// Logical subset.
		/// </summary>
		public Logical this[Subset subset]
		{
			get
			{
				// Copies the bit at each subset position in subset order into a new array; the
				// name carries over.
				BitArray buff = new BitArray(subset.Length) ;
				for(int i=0; i<subset.Length ; i++) buff[i] = data[subset[i]] ;
				return new Logical(buff, name) ;
			}
		}

		public INamedArray Get(Subset subset)
		{
			return this[subset] ;
		}
		#endregion

		#region Logical properties
		public int TrueNo
		{
			get
			{
				int count = 0 ;
				for(int i=0; i<data.Length; i++)
					if(data[i]) count ++ ;
				return count ;
			}
		}

		public int FalseNo
		{
			get
			{
				int count = 0 ;
				for(int i=0; i<data.Length; i++)
					if(!data[i]) count ++ ;
				return count ;
			}
		}

		/// <summary>
		/// An empty array gives false here, while AllTrue gives true.
		/// </summary>
		public bool AnyTrue
		{
			get
			{
				for(int i=0; i<data.Length; i++)
				{
					if(data[i]) return true ;
				}
				return false ;
			}
		}

		public bool AllTrue
		{
			get
			{
				for(int i=0; i<data.Length; i++)
				{
					if(!data[i]) return false ;
				}
				return true ;
			}
		}

		public bool AnyFalse
		{
			get
			{
				for(int i=0; i<data.Length; i++)
				{
					if(!data[i]) return true ;
				}
				return false ;
			}
		}

		public bool AllFalse
		{
			get
			{
				for(int i=0; i<data.Length; i++)
				{
					if(data[i]) return false ;
				}
				return true ;
			}
		}
		#endregion

		#region __Coarsions

		public static implicit operator bool[] (Logical logical)
		{
			bool[] ar = new bool[logical.Length] ;
			logical.data.CopyTo(ar, 0) ;
			return ar ;
		}

		/// <summary>
		/// True becomes 1 and false stays 0; the Sample, DoubleVector and VectorData conversions
		/// below encode the same way.
		/// </summary>
		public static implicit operator int[] (Logical logical)
		{
			int[] ar = new int[logical.Length] ;
			for(int i=0; i<ar.Length; i++)
				if(logical.data[i]) ar[i] = 1 ;
			return ar ;
		}

		public static implicit operator Sample(Logical logical)
		{
			double[] ar = new double[logical.Length] ;
			for(int i=0; i<ar.Length; i++)
				if(logical.data[i]) ar[i] = 1 ;
			return new Sample(ar, false, logical.name) ;
		}

		public static implicit operator CenterSpace.NMath.Core.DoubleVector(Logical logical)
		{
			double[] ar = new double[logical.Length] ;
			for(int i=0; i<ar.Length; i++)
				if(logical.data[i]) ar[i] = 1 ;
			return new CenterSpace.NMath.Core.DoubleVector(ar) ;
		}

		public static implicit operator VectorData(Logical logical)
		{
			double[] ar = new double[logical.Length] ;
			for(int i=0; i<ar.Length; i++)
				if(logical.data[i]) ar[i] = 1 ;
			return new VectorData(new CenterSpace.NMath.Core.DoubleVector(ar), logical.name) ;
		}

		public static implicit operator BitArray(Logical logical)
		{
			// Hands out the internal BitArray itself, so writes through it change this Logical.
			return logical.data ;
		}
		#endregion

		#region "Boolean operators"

		public static Logical operator!(Logical logical)
		{
			// BitArray.Not inverts in place, so the clone keeps the operand unchanged; the result
			// carries no name.
			BitArray data = (logical.data.Clone() as BitArray).Not() ;
			return new Logical(data) ;
		}

		#endregion

		#region NamedArray memober
		public override string ToString()
		{
			return Functions.ToString(data, "\t") ;
		}
		public string[] ToStringArray()
		{
			return Functions.ToStringArray(data) ;
		}
		public Array ToArray()
		{
            return (bool[])this ;
		}
		public ITDColumn ToColumn()
		{
			// Stores the bits as 0/1 integers in an index column 20 wide.
			TDIndexColumn tc = new TDIndexColumn(name, (int[])this) ;
			tc.PreferredColumnWidth = 20 ;
			return tc ;
		}
		public object Get(int index)
		{
			// Returns the bit as a boxed bool.
			return data[index] ;
		}
		#endregion

		#region ICloneable members

		public object Clone()
		{
			Logical ret = new Logical() ;
			ret.name = this.name ;
			// Copies the bits, so the clone changes independently of this instance.
			ret.data = this.data.Clone() as BitArray ;
			return ret ;
		}

		#endregion
	}
}

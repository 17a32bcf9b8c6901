/*
 * Tracks a set of integer indices below a fixed capacity as bits in a BitArray, with a separate
 * count that Add, Remove, Clear, SetAll and the complement operator keep in step, so Count needs
 * no scan. The +, - and ~ operators change a copy made by the private copy constructor and leave
 * the operand untouched. Enumeration and ToArray yield members in ascending order.
 */
namespace ZALTERO.Collections
{
	using System;
	using System.Collections;

	/// <summary>
	/// Represents a set of distinct indices.
	/// </summary>
	public class IndexSet : ICloneable
	{
		private BitArray bArray;
		/// <summary>
		/// Equals the number of true bits in bArray; ToArray sizes its result from it.
		/// </summary>
		private int count;

		/// <summary>
		/// Clones the BitArray so the copy and the original never share bits.
		/// </summary>
		private IndexSet( IndexSet iSet )
		{
			bArray = iSet.bArray.Clone() as BitArray;
			count  = iSet.count;			
		}

		public IndexSet( int capacity )
		{			
			bArray = new BitArray(capacity);
			count  = 0;
		}

		/// <summary>
		/// A duplicate in selected is counted once, because Add only counts a bit it changes; an
		/// index at or beyond capacity throws from the BitArray.
		/// </summary>
		public IndexSet( int capacity, int[] selected )
		{
			bArray = new BitArray(capacity);
			count  = 0;

			for(int i=0; i<selected.Length; i++)
				Add(selected[i]);
		}

		public void Clear()
		{
			count  = 0;
			bArray.SetAll(false);
		}

		public int Capacity
		{
			get
			{
				return bArray.Length;
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		public void SetAll(bool b)
		{
			bArray.SetAll(b);
			count = b ? bArray.Length : 0;
		}

		/// <summary>
		/// Scans upward from 0 and returns -1 when the set is empty; MaxIndex scans downward the
		/// same way.
		/// </summary>
		public int MinIndex
		{
			get
			{
				for(int i=0; i<bArray.Length; i++)
					if (bArray[i]) return i;

				return -1;
			}
		}

		public int MaxIndex
		{
			get
			{
				for(int i=bArray.Length-1; i>=0; i--)
					if (bArray[i]) return i;

				return -1;
			}
		}

		/// <summary>
		/// Checks the range between the smallest and largest members, not membership: {2, 7} covers
		/// 5 though 5 is absent.
		/// </summary>
		public bool Covers(int index)
		{
			return (index >= MinIndex) && (index <= MaxIndex);
		}

		public bool Contains(int index)
		{
			return bArray[index];
		}

		public bool this[int index]
		{
			get
			{
				return bArray[index];
			}
		}

		public void Add(int index)
		{
			if (!bArray[index])
			{
				count ++;
				bArray[index] = true;
			}
		}

		public void Remove(int index)
		{
			if (bArray[index])
			{
				count --;
				bArray[index] = false;
			}
		}

		public static implicit operator Subset(IndexSet iSet)
		{
			return new Subset(iSet.ToArray());
		}

		public static implicit operator Logical(IndexSet iSet)
		{
			return new Logical(iSet.bArray);
		}

		public object Clone()
		{
			return new IndexSet(this);
		}

		public static IndexSet operator +( IndexSet s1, int i )
		{
			IndexSet newSet = new IndexSet(s1);
			newSet.Add(i);
			return newSet;
		}

		public static IndexSet operator -( IndexSet s1, int i )
		{
			IndexSet newSet = new IndexSet(s1);
			newSet.Remove(i);
			return newSet;
		}

		/// <summary>
		/// Flips every bit, so the new count is capacity minus the old count: capacity 5 with {1,
		/// 3} gives {0, 2, 4} and count 3.
		/// </summary>
		public static IndexSet operator ~( IndexSet s1 )
		{
			IndexSet newSet = new IndexSet(s1);
			newSet.bArray   = newSet.bArray.Not();
			newSet.count    = newSet.bArray.Length - newSet.count;
			return newSet;
		}

		public IEnumerator GetEnumerator()
		{
			return new Enum(bArray);
		}

		public override string ToString()
		{
			return Functions.ToString(ToArray());
		}

		public int[] ToArray()
		{
			int[] array = new int[count];

			int j = 0;

			for(int i=0; i< bArray.Length; i++)
				if (bArray[i]) array[j++] = i;

			return array;
		}

		/// <summary>
		/// Reads the set's own BitArray rather than a snapshot, so a change made during enumeration
		/// shows up in later steps.
		/// </summary>
		private class Enum : IEnumerator
		{
			private BitArray bArray;
			private int pos = -1;
			private int length;

			public Enum( BitArray bArray )
			{
				this.bArray = bArray;
				this.length = bArray.Length;
			}
			
			public void Reset()
			{
				pos = -1;
			}

			/// <summary>
			/// Skips clear bits until a set bit or the end; Current is the position found.
			/// </summary>
			public bool MoveNext()
			{
				do 
				{			
					pos ++;
				} while ((pos < length) && (!bArray[pos]));
			
				return (pos < length);
			}

			public object Current
			{
				get
				{ 
					return pos;
				}
			}
		}
	}
}

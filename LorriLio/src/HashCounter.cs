/*
 * Counts how often each fixed-length integer array occurs. Every position gets a bit width from
 * its size. When the widths add up to at most 16 bits, each array is packed into one int that
 * indexes a dense count array; otherwise the counts live in a Hashtable keyed by Subset. The
 * indexer, Add and Remove keep two totals in step in both modes. count is the number of distinct
 * arrays with a positive count, and totalCount is the sum of all counts, which GetCountArray and
 * GetEntryArray use to size and normalise their output.
 */
using System;
using System.Collections;
using System.Text;

using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio
{
	/// <summary>
	/// HashCounter is designed to provide repeat counting for haplotypes.
	/// </summary>
	public class HashCounter
	{
		static readonly int BIT_CUTOFF = 16; // 2^16 ints would take around 256k memory.
		int[] bits;
		int totalBits;
		bool useArray;
		int[] arrayCache;
		Hashtable hashCache;
		int count;
		int totalCount;
		public HashCounter(int[] sizeList)
		{
			bits = new int[sizeList.Length];
			for(int i = 0; i < bits.Length; i++)
				bits[i] = Functions.Bit(sizeList[i]);
			totalBits = Functions.Sum(bits);
			if (totalBits <= BIT_CUTOFF)
			{
				useArray = true;
				arrayCache = new int[1 << totalBits]; // 2^totalBits
			}
			else
			{
				useArray = false;
				hashCache = new Hashtable();
			}
			count = 0;
			totalCount = 0;
		}
		#region Get and Set

		/// <summary>
		/// Packs the first element into the highest bits: with bits {2,3}, the array {1,5} gives 1,
		/// shifted left by 3 to 8, plus 5, which is 13. Each value must fit in its width, or
		/// different arrays end up sharing an index.
		/// </summary>
		private int GetIndex(int[] iArray)
		{
			if (iArray.Length != bits.Length)
				throw new Exception ("Invalid array: size does not match!");
			int ret = 0;
			for(int i = 0; i < bits.Length; i++)
			{
				if (i != 0)
					ret <<= bits[i];
				ret += iArray[i];
			}
			return ret;
		}

		public int this[int[] iArray]
		{
			get
			{	
				if (useArray)
					return arrayCache[GetIndex(iArray)];
				object obj = hashCache[new Subset(iArray)];
				// An array with no hash entry has a count of zero.
				if (obj == null)
					return 0;
				return ((Integer) obj).IntValue;
			}
			set 
			{
				if (useArray)
				{
					// Negative values are stored as 0, and count changes only when a cell crosses
					// between zero and a positive value.
					int val= Math.Max(value, 0);
					int ind = GetIndex(iArray);
					int oldval = arrayCache[ind];
					arrayCache[ind] = val;
					totalCount += val-oldval;
					if ((val > 0) == (oldval > 0))
						return;
					if (val > 0 && oldval == 0)
						count++;
					else
						count--;
				}
				else
				{
					int val = Math.Max(value, 0);
					Subset s = new Subset(iArray);
					object obj = hashCache[s];
					// In hash mode a zero value deletes the entry, so count and enumeration see
					// only positive counts.
					if (val == 0)
					{
						if (obj == null)
							return;	
						Integer integer = (Integer) obj;
						count--;
						totalCount -= integer.IntValue;
						hashCache.Remove(s);
					}
					else if (obj == null)
					{
						hashCache.Add(s, new Integer(val));
						count++;
						totalCount += val;
					}
					else
					{
						Integer integer = (Integer) obj;
						int oldval = integer.IntValue;
						integer.SetValue(val);
						totalCount += val-oldval;
					}
				}
			}
		}
			
		#endregion

		public int Count
		{
			get {return count;}
		}
		public int TotalCount
		{
			get {return totalCount;}
		}
		
		#region Contains
		
		public bool Contains(int[] iArray)
		{
			if (useArray)
				return arrayCache[GetIndex(iArray)] > 0;
			return hashCache.ContainsKey(new Subset(iArray));
		}

		#endregion

		#region Add
		
		public void Add(int[] iArray)
		{
			Add(iArray, 1);
		}
		public void Add(int[] iArray, int times)
		{
			// Non-positive times are ignored, so Add never lowers a count.
			if (times <= 0)
				return;
			if (useArray)
			{
				totalCount += times;
				int ind = GetIndex(iArray); 
				int oldval = arrayCache[ind];
				if (oldval == 0)
					count++;
				arrayCache[ind] = times + oldval;
			} 
			else
			{
				Subset s = new Subset(iArray);
				object obj = hashCache[s];
				totalCount += times;
				if (obj == null)
				{
					count++;
					hashCache.Add(s, new Integer(times));
				}
				else
					((Integer) obj).Increment(times);
			}
		}

		#endregion

		#region Remove

		public void Remove(int[] iArray, int times)
		{
			if (times <= 0)
				return;
			if (useArray)
			{
				int ind = GetIndex(iArray); 
				int oldval = arrayCache[ind];
				if (oldval == 0) // does not contain the specified array
					return;
				// Removes no more than the current count: removing 5 from 3 leaves 0 and drops the
				// array from count.
				int val = oldval - Math.Min(oldval, times);
				if (val == 0)
				{
					count--;
					totalCount -= oldval;
					arrayCache[ind] = 0;
				}
				else
				{
					totalCount -= times;
					arrayCache[ind] = val;
				}
			} 
			else
			{
				Subset s = new Subset(iArray);
				object obj = hashCache[s];
				if (obj == null) // does not contain the specified array
					return;
				Integer integer = (Integer) obj;
				int oldval = integer.IntValue;
				int val = oldval - Math.Min(oldval, times);
				if (val == 0)
				{
					count--;
					totalCount -= oldval;
					hashCache.Remove(s);
				}
				else
				{
					totalCount -= times;
					integer.Decrement(times);
				}
			}
		}
		
		public void Remove(int[] iArray)
		{
			// Clears the array's count completely through the indexer setter.
			this[iArray] = 0;
		}

		#endregion

		#region GetArray
		
		/// <summary>
		/// Bit i of iValue goes to position i, least significant bit first.
		/// </summary>
		private int[] ToIntArray(int iValue, int length)
		{
			if (length > 32)
				throw new Exception("Invalid int array - size larger than 32!");
			int[] iArray = new int[length];
			for(int i = 0; i < length; i ++)
				iArray[i] = (iValue >> i) & 1;
			return iArray;
		}
		/// <summary>
		/// Inverse of ToIntArray: position 0 is the least significant bit.
		/// </summary>
		private int ToInt32(int[] iArray)
		{
			if (iArray.Length >= 32)
				throw new Exception("Invalid int array - size larger than 32!");
			int val = 0;
			for(int i = iArray.Length-1; i >= 0; i --)
			{
				val <<= 1;
				val += iArray[i] == 0 ? 0 : 1;
			}
			return val;
		}
		/// <summary>
		/// Unpacks a dense-array index into its array, reversing GetIndex: i2 walks down from
		/// totalBits, so the first element is read from the highest bits, and 13 with bits {2,3}
		/// becomes {1,5} again.
		/// </summary>
		private int[] GetArray(int aInt)
		{
			int[] iArray = new int[bits.Length];
			int[] binList = ToIntArray(aInt, totalBits);
			int i2 = totalBits;
			for(int i = 0; i < bits.Length; i++)
			{
				int i1 = bits[i];
				int[] temp = Functions.SubArray(binList, new Subset(i2 - i1, i1));
				iArray[i] = ToInt32(temp);
				i2 -= i1;
			}
			return iArray;
		}

		#endregion

		public int[] GetCountArray()
		{
			if (useArray)
			{
				// The result is sized by count, which must equal the number of nonzero cells;
				// order follows the packed index here and the Hashtable's enumeration order below.
				int[] iArray = new int[count];
				int cnt = 0;
				for(int i = 0; i < arrayCache.Length; i++)
				{
					if (arrayCache[i] == 0)
						continue;
					iArray[cnt++] = arrayCache[i];
				}
				return iArray;
			}	
			else
			{
				int[] countList = new int[count];
				int cnt = 0;
				IDictionaryEnumerator ide = hashCache.GetEnumerator();
				while(ide.MoveNext())
				{
					int i = ((Integer) ide.Value).IntValue;
					countList[cnt++] = i;
				}
				return countList;
			}
		}
		public Entry[] GetEntryArray()
		{
			if (useArray)
			{
				Entry[] entries = new Entry[count];
				int cnt = 0;
				for(int i = 0; i < arrayCache.Length; i++)
				{
					if (arrayCache[i] == 0)
						continue;
					// Frequency is this count over totalCount, so 3 out of 12 gives 0.25.
					Entry entry = new Entry(GetArray(i), arrayCache[i], ((double) arrayCache[i])/totalCount);
					entries[cnt++] = entry;
				}
				return entries;
			}
			else
			{
				Entry[] entries = new Entry[count];
				int cnt = 0;
				IDictionaryEnumerator ide = hashCache.GetEnumerator();
				while(ide.MoveNext())
				{
					int i = ((Integer) ide.Value).IntValue;
					// The Subset key is converted back into the int array it wraps.
					Entry entry = new Entry((int[]) (Subset) ide.Key, i, ((double) i)/totalCount);
					entries[cnt++] = entry;
				}
				return entries;
			}
		}
		public override string ToString()
		{
			Entry[] entries = GetEntryArray();
			return Functions.ToString((ICollection) entries, Constants.NewLine);
		}
		public class Entry
		{
			public readonly int[] Array;
			public readonly int Count;
			public readonly double Frequency;
			public Entry(int[] array, int count, double frequency)
			{
				this.Array = array;
				this.Count = count;
				this.Frequency = frequency;
			}
			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				sb.Append((new Subset(Array)).ToString());
				sb.Append(",");
				sb.Append("count=" + Count);
				sb.Append(",");
				sb.Append("frequency=" + Functions.ToString(Frequency));
				return sb.ToString();
			}
		}
	}
}

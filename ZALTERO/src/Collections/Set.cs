/*
 * A counting set that maps each key to a mutable Integer count, held in one IDictionary: a
 * SortedList for the sorted types and a Hashtable for the hashed ones. The setType fixed at
 * construction decides the storage and whether a repeated add raises a key's count or is refused.
 * Index-based access works only on sorted storage. Enumeration yields SetEntry objects carrying
 * each key's count and its share of the total count. The operators and size helpers require both
 * operands to share one SetType and combine counts key by key: sums for union, minimums for
 * intersection and subtraction for difference.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;

namespace ZALTERO.Collections
{
	/// <summary>
	/// A single entry in a general set
	/// </summary>
	public class SetEntry
	{
		/// <summary>
		/// The key
		/// </summary>
		public readonly object Key;
		/// <summary>
		/// Count of the key
		/// </summary>
		public readonly int Count;
		/// <summary>
		/// Frequency of the key
		/// </summary>
		public readonly double Frequency;

		/// <summary>
		/// Only code in this assembly can create entries; the set enumerator builds one per key,
		/// with frequency equal to count divided by total count.
		/// </summary>
		internal SetEntry(object key, int count, double frequency)
		{
			this.Key = key;
			this.Count = count;
			this.Frequency = frequency;
		}
	}

	/// <summary>
	/// A single entry in a mapping. In addition to normal set, mapping also
	/// stores indices of the keys
	/// </summary>
	public class MapEntry : SetEntry
	{
		/// <summary>
		/// Kept private and exposed only through Indices.
		/// </summary>
		private IntList indexList;

			internal MapEntry(object key, int count, double frequency,IntList indexList)
			:base(key,count,frequency)
		{
			this.indexList=indexList;
		}

		/// <summary>
		/// Indices of original index.
		/// </summary>
		public Subset Indices
			{
				// Wraps the same IntList in a new Subset on every access.
				get{return new Subset(indexList);}
			}
	}

	/// <summary>
	/// Set provides discrete set data structure. A set could be a normal set
	/// with each key unique or a multiple set. A set could be stored as hashed
	/// or sorted set. A sorted set also offers indexer based access for both key
	/// and count. 
	/// </summary>
	[Serializable]
	public class Set:ICloneable
	{
		#region Fields

		/// <summary>
		/// True for SortedSet and SortedMultiSet; every index-based member checks it before casting
		/// id to SortedList.
		/// </summary>
		private bool isSorted=false;
		/// <summary>
		/// When true, adding a key already present raises its count instead of being refused.
		/// </summary>
		private bool isMultiple=false;
		/// <summary>
		/// Fixed by the constructor; Check compares it so that operators combine only sets of the
		/// same type.
		/// </summary>
		private SetType setType;
		/// <summary>
		/// Maps each key to an Integer holding its count, which stays 1 in a non-multiple set.
		/// </summary>
		private IDictionary id;

		#endregion

		#region Constructors

		private Set()
		{
		}

		/// <summary>
		/// Create an empty set. 
		/// </summary>
		/// <param name="setType">Type of the set</param>
		public Set(SetType setType)
		{
			this.setType=setType;
			this.isSorted=setType==SetType.SortedMultiSet||setType==SetType.SortedSet;
			this.isMultiple=setType==SetType.SortedMultiSet||setType==SetType.HashMultiSet;		

			// Sorted types use a SortedList, so keys must be mutually comparable; hashed types use
			// a Hashtable, which needs only hashing and equality.
			if(isSorted)
				id=new SortedList();
			else id=new Hashtable();

		}

		/// <summary>
		/// Create a set from collection with specified type. 
		/// </summary>
		/// <param name="c">A collection whose keys are to be added to the set</param>
		/// <param name="setType">Type of the set</param>
		public Set(System.Collections.ICollection c,SetType setType):this(setType)
		{
			// Sends every element through Add, so duplicates in c are refused or counted according
			// to setType.
			AddRange(c);
		}
		#endregion

		#region Indexer
		/// <summary>
		/// Gets the key at the specified index. SortedSet supports indexer. 
		/// For other types of set, the index of the key is unpredictable, so
		/// an exception will be thrown.
		/// </summary>
		/// <param name="index">The index</param>
		public object this[int index]
		{
			get
			{
				if(!isSorted)
					throw new ArgumentException("Indexer unavailable for Hashed set.");
				return (id as SortedList).GetKey(index);
			}
		}
		#endregion

		#region Functions related to counts

		/// <summary>
		/// Returns an independent copy of this object
		/// </summary>
		/// <returns>An independent copy of this object</returns>
		public object Clone()
		{
			// Builds a new set of the same type and clones each count object instead of sharing
			// it, because Add and Remove change counts in place.
			Set newSet=new Set(setType);
			IDictionaryEnumerator en=id.GetEnumerator();
			while(en.MoveNext())
				newSet.id.Add(en.Key,((ICloneable)en.Value).Clone());
			return newSet;
		}

		
		/// <summary>
		/// Converts to counts array
		/// </summary>
		/// <returns>Counts of key</returns>
		public int[] GetCounts()
		{
			// Counts follow the storage's enumeration order: sorted key order for sorted sets,
			// unpredictable order for hashed sets.
			int[] counts=new int[Count];
			IDictionaryEnumerator en=id.GetEnumerator();
			int index=0;
			while(en.MoveNext())
				counts[index++]=((Integer)en.Value).IntValue;
			return counts;
		}

		/// <summary>
		/// Converts to frequencies array
		/// </summary>
		/// <returns>Frequencies of key</returns>
		public double[] GetFrequencies()
		{
			// Filled with raw counts in the same order as GetCounts before Functions.ToFrequency
			// is applied.
			double[] fs=new double[Count];
			IDictionaryEnumerator en=id.GetEnumerator();
			int index=0;
			while(en.MoveNext())
				fs[index++]=((Integer)en.Value).IntValue;
			Functions.ToFrequency(fs);
			return fs;
		}

		/// <summary>
		/// Get the count of a certain key
		/// </summary>
		/// <param name="key">The key</param>
		/// <returns>Count of a type of key</returns>
		public int CountKey(object key)
		{
			// A missing key reads as null from either storage type and is reported as count 0.
			object obj=id[key];
			if(obj==null)
				return 0;
			return ((Integer)obj).IntValue;
		}

		/// <summary>
		/// Returns a collection containing the keys in the Set.
		/// </summary>
		/// <value>A collection keys in the Set.</value>
		public ICollection Keys
		{
			get
			{
				// Returns the storage's own key collection, which is in sorted order only for
				// sorted sets.
				return id.Keys;
			}
		}
		#endregion

		#region Conversion 
		/// <summary>
		/// A sorted list. Only during SortedSet type of the set could the set
		/// be converted to a SortedList.
		/// </summary>
		/// <value>SortedList</value>
		public SortedList ToSortedList()
		{
			if(!isSorted)
				throw new ArgumentException("Invalid accessing SortedList when the set is not stored as sorted.");
			// SortedList.Clone is shallow, so the copy's values are the same Integer count objects
			// that the set keeps changing.
			return (id as SortedList).Clone() as SortedList;
		}

		/// <summary>
		/// A hash table. Only during Hashed set type of the set could the set
		/// be converted to a HashTable.
		/// </summary>
		/// <value>HashTable</value>
		public Hashtable ToHashtable()
		{
			if(isSorted)
				throw new ArgumentException("Invalid accessing Hashtable when the set is not stored as hashed.");
			// A shallow clone, as in ToSortedList, so the counts are shared with the set.
			return (id as Hashtable).Clone() as Hashtable;
		}
		#endregion

		#region Add, Contain, Enumerator, etc.

		/// <summary>
		/// Add an item to the set
		/// </summary>
		/// <param name="obj">Any type</param>
		/// <returns>1 if added successfully, 0 if not</returns>
		public int Add(object obj)
		{
			// A plain set refuses a key already present and reports 0, so the total from AddRange
			// counts only new keys.
			if(!isMultiple)
			{
				object co=id[obj];
				if(co==null)
				{
					id.Add(obj,new Integer(1));
					return 1;
				}
				else return 0;
			}
			else
			{
				// A multiset always accepts: a new key starts at 1, and an existing count is
				// incremented in place.
				object co=id[obj];
				if(co==null)
					id.Add(obj,new Integer(1));
				else ((Integer)co).Increment();
				return 1;
			}
		}

		/// <summary>
		/// Add each item in a collection to the set
		/// </summary>
		/// <param name="c">A collection</param>
		/// <returns>Number of items added</returns>
		public int AddRange(ICollection c)
		{
			// Sums Add's results: adding {a, b, a} gives 2 for a plain set, and 3 for a multiset,
			// where a ends with count 2.
			int count=0;
			System.Collections.IEnumerator en=c.GetEnumerator();
			while(en.MoveNext())
				count+=this.Add(en.Current);
			return count;
		}

		/// <summary>
		/// Add the items in a set to this set
		/// </summary>
		/// <param name="aSet">A set</param>
		public void AddRange(Set aSet)
		{
			IDictionaryEnumerator en=aSet.id.GetEnumerator();
			// A multiset target takes on each source count; a plain target takes each key once,
			// whatever its source count.
			if(isMultiple)
				while(en.MoveNext())
					Add(en.Key,((Integer)en.Value).IntValue);
			else while(en.MoveNext())
					Add(en.Key);

		}

		/// <summary>
		/// Add an object many times, it requires multiple set
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="times"></param>
		public void Add(object obj,int times)
		{
			// A non-positive times returns before the type check, so Add(x, 0) on a plain set does
			// nothing instead of throwing.
			if(times<=0)
				return ;
			if(!isMultiple)
				throw new ArgumentException("Try to add object many times in non-multiple set.");
			object co=id[obj];
			if(co==null)
				id.Add(obj,new Integer(times));
			else ((Integer)co).Increment(times);
		}

		private class SetEnum:ISetEnumerator
		{
			/// <summary>
			/// Stored as double so that count / totalCount below divides in floating point: counts
			/// 2 and 3 give frequencies 0.4 and 0.6.
			/// </summary>
			private double totalCount;
			/// <summary>
			/// The number of distinct keys, as given by Count when the enumerator was made.
			/// </summary>
			private int length;
			private IDictionaryEnumerator en;

			public SetEnum(IDictionaryEnumerator en, int totalCount, int length)
			{
				this.en=en;
				this.totalCount=totalCount;
				this.length=length;
			}
			public void Reset()
			{
				en.Reset();
			}

			public bool MoveNext()
			{
				return en.MoveNext();
			}

			public object Current
			{
				get
				{
					// Builds a new SetEntry on each read of Current, so repeated reads give equal
					// but separate objects.
					DictionaryEntry de=(DictionaryEntry)en.Current;
					int count=((Integer)de.Value).IntValue;
					return new SetEntry(de.Key,count,count/totalCount);
				}
			}

			public int Length
			{
				get
				{
					return length;
				}
			}

			public SetEntry SetEntry
			{
				get
				{
					return (SetEntry)Current;
				}
			}

		}

		/// <summary>
		/// Gets the enumerator that can move through the set
		/// </summary>
		/// <returns>An enumerator that can move through the set.</returns>
		public ISetEnumerator GetEnumerator()
		{
			// The total count is taken once here; this enumerator's frequencies use that value
			// even if counts change later.
			return new SetEnum(id.GetEnumerator(),GetTotalCount(),this.Count);
		}

		/// <summary>
		/// Gets the dictionary enumerator that can move through the set. The enumerator
		/// has a dictionary interface, thus the key is the set key and the value
		/// is a Integer object that equals the count of the key.
		/// In most cased one should use 
		/// GetEnumerator()
		/// method instead.
		/// </summary>
		/// <returns>An enumerator that can move through the set.</returns>
		public IDictionaryEnumerator GetDictionaryEnumerator()
		{
			// The values are the live Integer counts stored in the set, not copies.
			return id.GetEnumerator();
		}

		/// <summary>
		/// Determines whether the set contains a specific key.
		/// </summary>
		/// <param name="key">The key to locate in the set</param>
		/// <returns>True if the set contains a specific key, false if not</returns>
		public bool Contains(object key)
		{
			return id.Contains(key);
		}

		/// <summary>
		///  Removes the element with the specified key. It will remove
		///  all objects equivalent to key.
		/// </summary>
		/// <param name="key">The key</param>
		public void Remove(object key)
		{
			// Removes the key with its whole count, even in a multiset; Remove(key, times) lowers
			// a count instead.
			id.Remove(key);
		}

		/// <summary>
		/// Removes objects in a collection. 
		/// </summary>
		/// <param name="c">The collection that indicates those objects to be removed</param>
		public void RemoveRange(ICollection c)
		{
			// Each key in c is dropped entirely, whatever its count.
			foreach(object obj in c)
				id.Remove(obj);
		}


		/// <summary>
		/// Removes the element at the specified index. It will remove
		///	all objects equivalent to key.
		/// </summary>
		/// <param name="keyIndex">The (zero-based) index of the element to remove</param>
		public void RemoveAt(int keyIndex)
		{
			if(!isSorted)
				throw new ArgumentException("RemoveAt unavailable for Hashed set.");
			
			(id as SortedList).RemoveAt(keyIndex);
		}
		/// <summary>
		/// Gets the index of the given key. This method only avaibable
		/// for SortedSet.
		/// </summary>
		/// <param name="key">Key</param>
		/// <returns>Index of the key, return -1 if the key is not found</returns>
		public int IndexOfKey(object key)
		{
			if(!isSorted)
				throw new ArgumentException("IndexOfKey unavailable for Hashed set.");
			
			return (id as SortedList).IndexOfKey(key);
		}


		/// <summary>
		/// Gets the key at the specified index. This method only avaibable
		/// for SortedSet.
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>Key keys at the specified index in the set</returns>
		public object GetKey(int index)
		{
			if(!isSorted)
				throw new ArgumentException("GetKey unavailable for Hashed set.");
			
			return (id as SortedList).GetKey(index);
		}

		/// <summary>
		/// Remove the object for certain times, it requires multiple set
		/// </summary>
		/// <param name="key"></param>
		/// <param name="times"></param>
		/// <returns>true if the object is entirely removed</returns>
		public bool Remove(object key,int times)
		{
			if(times<=0)
				return false;
			if(!isMultiple)
				throw new ArgumentException("Try to remove object many times in non-multiple set.");
			// An absent key has count 0, which is never more than a positive times, so it takes
			// the removal branch and returns true.
			int has=this.CountKey(key);
			// Removing at least the stored count drops the key: from count 5, removing 5 or more
			// deletes it and returns true, while removing 2 leaves 3 and returns false.
			if(has<=times)
			{
				this.Remove(key);
				return true;
			}
			else
			{
				object co=id[key];
				((Integer)co).Decrement(times);
			}
			return false;
		}

		/// <summary>
		/// Empty the set
		/// </summary>
		public void Clear()
		{
			id.Clear();
		}

		/// <summary>
		/// Number of key.
		/// </summary>
		/// <value>Number of key</value>
		public int Count
		{
			get
			{
				// Counts distinct keys, not the sum of their counts, which GetTotalCount gives.
				return id.Count;
			}
		}

		/// <summary>
		/// Total count of all keys
		/// </summary>
		/// <returns>Total count of all keys</returns>
		public int GetTotalCount()
		{
			// Walks every entry on each call, so its cost grows with the number of keys.
			int count=0;
			IDictionaryEnumerator en=id.GetEnumerator();
			while(en.MoveNext())
				count+=((Integer)en.Value).IntValue;

			return count;
		}
		#endregion

		#region Display

		/// <summary>
		/// Gets the string
		/// </summary>
		/// <param name="linker1">The linker between elements</param>
		/// <param name="linker2">The linker between key and value</param>
		/// <returns>String converted from the set</returns>
		public string ToString(string linker1,string linker2)
		{
			return "{"+Functions.ToString(id,linker1,linker2,isMultiple)+"}";
		}

		/// <summary>
		/// Gets the string containing all elements, each with
		/// key and its count
		/// </summary>
		/// <returns>String</returns>
		public override string ToString()
		{
			return ToString(",",":");
		}
		#endregion

		#region Set operation (+,-,&,^)

		private static void Check(Set set1,Set set2)
		{
			// Compares the full SetType, so a sorted set and a hashed set of the same kind are
			// rejected.
			if(set1.setType!=set2.setType)
				throw new ArgumentException("Different type of sets when performing set operators.");
		}

		/// <summary>
		/// Union of two sets
		/// </summary>
		/// <returns>Union set</returns>
		public static Set operator+(Set set1,Set set2)
		{
			Check(set1,set2);
			// Clones the larger operand and merges the smaller one into it, so the loop runs over
			// fewer keys.
			Set bigSet=set1.Count>=set2.Count?set1:set2;
			Set smallSet=set1.Count>=set2.Count?set2:set1;
			Set set=bigSet.Clone() as Set;
			IDictionaryEnumerator en=smallSet.id.GetEnumerator();
			// Multisets sum counts, so {a:2} + {a:3} gives a:5; plain sets just gain the keys they
			// lack.
			while(en.MoveNext())
				if(set.isMultiple)
					set.Add(en.Key,((Integer)en.Value).IntValue);
				else set.Add(en.Key);

			return set;
		}
		

		/// <summary>
		/// Size of union of two sets
		/// </summary>
		/// <param name="set1"></param>
		/// <param name="set2"></param>
		/// <returns>Size of union</returns>
		public static int GetUnionSize(Set set1,Set set2)
		{
			
			Check(set1,set2);
			Set bigSet=set1.Count>=set2.Count?set1:set2;
			Set smallSet=set1.Count>=set2.Count?set2:set1;
			IDictionaryEnumerator en=smallSet.id.GetEnumerator();
			// Starts from both key counts and subtracts one per shared key: {a, b} and {b, c} give
			// 4 - 1 = 3; multiset counts are ignored.
			int size=set1.Count+set2.Count;

			while(en.MoveNext())
				if(bigSet.Contains(en.Key))
					size--;
			return size;
		}



		/// <summary>
		/// Intersection of two sets
		/// </summary>
		/// <param name="set1">First set</param>
		/// <param name="set2">Second set</param>
		/// <returns>Intersection set. If the set is multiple, then the
		/// minimum of the counts is preseved. </returns>
		public static Set operator&(Set set1,Set set2)
		{
			Check(set1,set2);
			Set bigSet=set1.Count>=set2.Count?set1:set2;
			Set smallSet=set1.Count>=set2.Count?set2:set1;
			// The result takes set1's type, which Check has made equal to set2's.
			Set set=new Set(set1.setType);
			IDictionaryEnumerator en=smallSet.id.GetEnumerator();
			while(en.MoveNext())
			{
				// Keeps the smaller count and skips keys missing from the other set: {a:2, b:1} &
				// {a:5} gives {a:2}.
				int c=Math.Min(((Integer)en.Value).IntValue,bigSet.CountKey(en.Key));
				if(c>0)
					if(set.isMultiple)
						set.Add(en.Key,c);
					else set.Add(en.Key);
			}
			
			
			return set;
		}
		/// <summary>
		/// Obtain the size of an intersection
		/// </summary>
		/// <param name="set1">First set</param>
		/// <param name="set2">Second set</param>
		/// <returns>Intersection size</returns>
		public static int GetIntersectionSize(Set set1,Set set2)
		{
			Check(set1,set2);
			Set bigSet=set1.Count>=set2.Count?set1:set2;
			Set smallSet=set1.Count>=set2.Count?set2:set1;
			IDictionaryEnumerator en=smallSet.id.GetEnumerator();
			// Counts shared distinct keys only, ignoring multiset counts.
			int size=0;
			while(en.MoveNext())
				if(bigSet.Contains(en.Key))
					size++;
			return size;
		}

		/// <summary>
		/// Difference of two sets
		/// </summary>
		/// <param name="set1">First set</param>
		/// <param name="set2">Second set</param>
		/// <returns>Difference set which contains the elements of set1
		/// minus those of set2.</returns>
		public static Set operator-(Set set1,Set set2)
		{
			Check(set1,set2);
			// Works on a clone so that set1 is left unchanged.
			Set set=set1.Clone() as Set;
			IDictionaryEnumerator en=set2.id.GetEnumerator();
			// A multiset lowers counts and drops keys that reach zero: {a:5} - {a:2} gives {a:3},
			// and {a:2} - {a:5} gives {}; a plain set drops shared keys.
			while(en.MoveNext())
				if(set.isMultiple)
					set.Remove(en.Key,((Integer)en.Value).IntValue);
				else set.Remove(en.Key);

			return set;
		}

		/// <summary>
		/// Obtain size of difference of two sets
		/// </summary>
		/// <param name="set1">First set</param>
		/// <param name="set2">Second set</param>
		/// <returns>Difference size</returns>
		public static int GetDifferenceSize(Set set1,Set set2)
		{
			Check(set1,set2);
			// A key of set1 is lost only when set2's count is at least as large, the same rule as
			// Remove(key, times): {a:5, b:1} minus {a:2, b:1} gives 2 - 1 = 1.
			int size=set1.Count;
			IDictionaryEnumerator en=set2.id.GetEnumerator();
			while(en.MoveNext())
			{
				int set1hasC=set1.CountKey(en.Key);
				if(set1hasC==0)
					continue;
				else if(set1.CountKey(en.Key)<=((Integer)en.Value).IntValue)
					size--;
			}
			return size;
		}

		/// <summary>
		/// Symmetric difference of two sets
		/// </summary>
		/// <param name="set1">First set</param>
		/// <param name="set2">Second set</param>
		/// <returns>Symmetric difference set which is defined as the union 
		/// of both sets minus the insection.</returns>
		public static Set operator^(Set set1,Set set2)
		{
			
			// Both differences and the union run Check, so mismatched types still throw. Only the
			// larger count of a shared key survives, so {a:5} ^ {a:2} gives {a:3}.
			Set set=((set1-set2)+(set2-set1));
			return set;
		}

		/// <summary>
		/// Obtain size of symmetric difference of two sets
		/// </summary>
		/// <param name="set1">First set</param>
		/// <param name="set2">Second set</param>
		/// <returns>Symmetric difference size</returns>
		public static int GetSymmetricDifferenceSize(Set set1,Set set2)
		{
			// No key survives in both differences, so adding their sizes gives the distinct key
			// count of set1 ^ set2.
			return GetDifferenceSize(set1,set2)+GetDifferenceSize(set2,set1);
		}
		#endregion

	}
}

using System;
using System.Collections;

namespace ZALTERO.Collections
{
	/// <summary>
	/// A collection of keys that can be enumerated entry by entry
	/// </summary>
	public interface IMap
	{
		int Count{get;}
		IMapEnumerator GetEnumerator();
	}

	/// <summary>
	/// Map stores, for each key, the positions where it occurs. A SortedMap keeps its keys sorted,
	/// a HashMap keeps them in the order they first appear. Both give indexed access to the keys.
	/// </summary>
	[Serializable]
	public class Map : IMap
	{
		#region Fields

		private bool isSorted;
		private IDictionary id;
		private ArrayList order;
		private int totalCount;

		#endregion

		#region Constructors

		/// <summary>
		/// Create an empty map.
		/// </summary>
		public Map(MapType mapType)
		{
			isSorted = mapType == MapType.SortedMap;
			if (isSorted)
				id = new SortedList();
			else
			{
				id = new Hashtable();
				order = new ArrayList();
			}
		}

		/// <summary>
		/// Map of the values of a collection: each value is a key, its positions are the indices.
		/// </summary>
		public Map(ICollection values, MapType mapType) : this(mapType)
		{
			int index = 0;
			foreach (object obj in values)
				Add(obj, index++);
		}

		/// <summary>
		/// A sorted map of the values of a collection.
		/// </summary>
		public Map(ICollection values) : this(values, MapType.SortedMap)
		{
		}

		#endregion

		#region Add, Remove

		/// <summary>
		/// Adds index to the positions of key
		/// </summary>
		public void Add(object key, int index)
		{
			IntList list = (IntList)id[key];
			if (list == null)
			{
				list = new IntList();
				id.Add(key, list);
				if (!isSorted)
					order.Add(key);
			}
			list.Add(index);
			totalCount++;
		}

		public void AddRange(object key, int[] indices)
		{
			foreach (int index in indices)
				Add(key, index);
		}

		/// <summary>
		/// Removes a key and all its positions
		/// </summary>
		public void Remove(object key)
		{
			IntList list = (IntList)id[key];
			if (list == null)
				return;
			totalCount -= list.Count;
			id.Remove(key);
			if (!isSorted)
				order.Remove(key);
		}

		#endregion

		#region Access

		/// <summary>
		/// Number of keys
		/// </summary>
		public int Count
		{
			get { return id.Count; }
		}

		/// <summary>
		/// The keys, in the order of the map
		/// </summary>
		public ICollection Keys
		{
			get { return isSorted ? id.Keys : order; }
		}

		/// <summary>
		/// Positions of a key, empty if the map doesn't hold it
		/// </summary>
		public int[] this[object key]
		{
			get
			{
				IntList list = (IntList)id[key];
				return list == null ? new int[0] : list.ToArray();
			}
		}

		public object GetKey(int index)
		{
			return isSorted ? ((SortedList)id).GetKey(index) : order[index];
		}

		/// <summary>
		/// Positions of the key at index
		/// </summary>
		public int[] GetByIndex(int index)
		{
			return this[GetKey(index)];
		}

		/// <summary>
		/// Index of the key, -1 if the map doesn't hold it
		/// </summary>
		public int IndexOfKey(object key)
		{
			return isSorted ? ((SortedList)id).IndexOfKey(key) : order.IndexOf(key);
		}

		/// <summary>
		/// Number of positions of the key
		/// </summary>
		public int CountKey(object key)
		{
			IntList list = (IntList)id[key];
			return list == null ? 0 : list.Count;
		}

		/// <summary>
		/// Share of the positions held by each key
		/// </summary>
		public double[] GetFrequencies()
		{
			double[] fs = new double[Count];
			for (int i = 0; i < fs.Length; i++)
				fs[i] = CountKey(GetKey(i));
			Functions.ToFrequency(fs);
			return fs;
		}

		/// <summary>
		/// The positions of each key as a subset
		/// </summary>
		public Subset[] GetMembership()
		{
			Subset[] ss = new Subset[Count];
			for (int i = 0; i < ss.Length; i++)
				ss[i] = new Subset(GetByIndex(i));
			return ss;
		}

		#endregion

		#region Enumerator

		private class MapEnum : IMapEnumerator
		{
			private Map map;
			private int index = -1;

			public MapEnum(Map map)
			{
				this.map = map;
			}

			public void Reset()
			{
				index = -1;
			}

			public bool MoveNext()
			{
				return ++index < map.Count;
			}

			public object Current
			{
				get
				{
					object key = map.GetKey(index);
					IntList list = (IntList)map.id[key];
					return new MapEntry(key, list.Count, (double)list.Count / map.totalCount, list);
				}
			}

			public int Length
			{
				get { return map.Count; }
			}

			public SetEntry SetEntry
			{
				get { return (SetEntry)Current; }
			}

			public MapEntry MapEntry
			{
				get { return (MapEntry)Current; }
			}
		}

		/// <summary>
		/// Enumerates the entries (MapEntry) in the order of the map
		/// </summary>
		public IMapEnumerator GetEnumerator()
		{
			return new MapEnum(this);
		}

		#endregion
	}
}

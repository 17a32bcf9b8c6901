/*
 * Declares serializable typed lists over List<T> for numbers, strings, columns, trees and vectors.
 * They add only constructors, cloning, emptiness checks and key lookup among child trees.
 */
using System;
using System.Collections.Generic;
using CenterSpace.NMath.Core;

namespace ZALTERO.Collections
{
	#region Typed lists

	[Serializable]
	public class IntList : List<int>
	{
		public IntList() { }
		public IntList(int capacity) : base(capacity) { }
		public IntList(int[] values) : base(values) { }
	}

	[Serializable]
	public class DoubleList : List<double>
	{
		public DoubleList() { }
		public DoubleList(double[] values) : base(values) { }
	}

	[Serializable]
	public class StringList : List<string>, ICloneable
	{
		public StringList() { }
		public StringList(string[] values) : base(values) { }
		/// <summary>
		/// Returns a new list over the same strings, so later adds or removes on either list don't
		/// affect the other.
		/// </summary>
		public object Clone() { return new StringList(ToArray()); }
	}

	[Serializable]
	public class BoolList : List<bool>
	{
		public BoolList() { }
		public BoolList(bool[] values) : base(values) { }
	}

	[Serializable]
	public class LongList : List<long>
	{
	}

	[Serializable]
	public class TDColumnList : List<ITDColumn>
	{
	}

	[Serializable]
	public class TreeList : List<Tree>
	{
		public bool IsEmpty { get { return Count == 0; } }
	}

	/// <summary>
	/// The children of a KeyTree
	/// </summary>
	[Serializable]
	public class KeyTreeList : List<KeyTree>
	{
		public bool IsEmpty { get { return Count == 0; } }

		/// <summary>
		/// Index of the child with the given key, -1 if none has it
		/// </summary>
		public int IndexOfRow(object key)
		{
			// Static Equals compares with the key's own Equals and treats two nulls as equal, so a
			// null key matches a child whose Key is null.
			return FindIndex(t => Equals(t.Key, key));
		}

		public void RemoveByKey(object key)
		{
			// Only the first child with the key is removed; an absent key changes nothing.
			int index = IndexOfRow(key);
			if (index >= 0)
				RemoveAt(index);
		}
	}

	[Serializable]
	public class DoubleVectorList : List<DoubleVector>
	{
	}

	#endregion
}

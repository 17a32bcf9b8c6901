/*
 * Declares sorted or hashed map and set kinds, including multi-set variants, and enumerators that
 * expose the current entry and length.
 */
using System.Collections;
using ZALTERO.Collections;

namespace ZALTERO.Collections
{
	public enum MapType
	{
		SortedMap,
		HashMap
	};
	public enum SetType
	{
		SortedSet, SortedMultiSet, HashSet, HashMultiSet
	};

	public interface ISetEnumerator : IEnumerator
	{
		int Length{get;}
		SetEntry SetEntry{get;}
	}

	public interface IMapEnumerator : ISetEnumerator, IEnumerator
	{
		MapEntry MapEntry{get;}
	}

}

using System;

namespace ZALTERO
{
	#region Pairs

	/// <summary>
	/// Two integers, ordered first by First, then by Second
	/// </summary>
	[Serializable]
	public class IntPair : IComparable
	{
		public readonly int First;
		public readonly int Second;

		public IntPair(int first, int second)
		{
			First = first;
			Second = second;
		}

		/// <summary>
		/// With sort the smaller value becomes First.
		/// </summary>
		public IntPair(int first, int second, bool sort) : this(sort ? Math.Min(first, second) : first, sort ? Math.Max(first, second) : second)
		{
		}

		public int CompareTo(object obj)
		{
			IntPair p = (IntPair)obj;
			return First != p.First ? First.CompareTo(p.First) : Second.CompareTo(p.Second);
		}

		public override bool Equals(object obj)
		{
			IntPair p = obj as IntPair;
			return p != null && p.First == First && p.Second == Second;
		}

		public override int GetHashCode() { return First * 31 + Second; }

		public override string ToString() { return "(" + First + "," + Second + ")"; }
	}

	/// <summary>
	/// Two doubles
	/// </summary>
	[Serializable]
	public class DoublePair
	{
		public readonly double First;
		public readonly double Second;

		public DoublePair(double first, double second)
		{
			First = first;
			Second = second;
		}

		public override string ToString() { return "(" + First + "," + Second + ")"; }
	}

	/// <summary>
	/// Two strings with value equality and ordering, so it can key sets and maps
	/// </summary>
	[Serializable]
	public class StringPair : IComparable
	{
		public readonly string First;
		public readonly string Second;

		public StringPair(string first, string second)
		{
			First = first;
			Second = second;
		}

		public int CompareTo(object obj)
		{
			StringPair p = (StringPair)obj;
			int c = string.CompareOrdinal(First, p.First);
			return c != 0 ? c : string.CompareOrdinal(Second, p.Second);
		}

		public override bool Equals(object obj)
		{
			StringPair p = obj as StringPair;
			return p != null && p.First == First && p.Second == Second;
		}

		public override int GetHashCode()
		{
			return (First == null ? 0 : First.GetHashCode()) * 31 + (Second == null ? 0 : Second.GetHashCode());
		}

		public override string ToString() { return First + "," + Second; }
	}

	/// <summary>
	/// Two objects
	/// </summary>
	[Serializable]
	public class Pair
	{
		public readonly object First;
		public readonly object Second;

		public Pair(object first, object second)
		{
			First = first;
			Second = second;
		}
	}

	/// <summary>
	/// A double and an int, ordered by the double
	/// </summary>
	[Serializable]
	public class DoubleIntPair : IComparable
	{
		public readonly double First;
		public readonly int Second;

		public DoubleIntPair(double first, int second)
		{
			First = first;
			Second = second;
		}

		public int CompareTo(object obj) { return First.CompareTo(((DoubleIntPair)obj).First); }
	}

	#endregion
}

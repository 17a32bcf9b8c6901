using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using ZALTERO.Collections;

namespace ZALTERO
{
	/// <summary>
	/// Functions on arrays, strings and files shared by the whole library. The class can be
	/// inherited so that its members are called without a prefix (NStat).
	/// </summary>
	public class Functions
	{
		protected Functions()
		{
		}

		#region Constants

		/// <summary>
		/// Zero tolerance of the numeric routines
		/// </summary>
		public const double EPS = 1e-10;

		/// <summary>
		/// Default number of decimals of numbers shown in tables
		/// </summary>
		public static int FloatPrecision = 4;

		private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		#endregion

		#region New, Index, Seq

		/// <summary>
		/// Array of n copies of v
		/// </summary>
		public static T[] New<T>(int n, T v)
		{
			T[] a = new T[n];
			for (int i = 0; i < n; i++)
				a[i] = v;
			return a;
		}

		public static double[][] New(int rows, int cols, double v)
		{
			double[][] m = new double[rows][];
			for (int i = 0; i < rows; i++)
				m[i] = New(cols, v);
			return m;
		}

		public static int[][] New(int rows, int cols, int v)
		{
			int[][] m = new int[rows][];
			for (int i = 0; i < rows; i++)
				m[i] = New(cols, v);
			return m;
		}

		public static int[,] NewMatrix(int rows, int cols, int v)
		{
			int[,] m = new int[rows, cols];
			for (int i = 0; i < rows; i++)
				for (int j = 0; j < cols; j++)
					m[i, j] = v;
			return m;
		}

		/// <summary>
		/// 0, 1, ..., n-1
		/// </summary>
		public static int[] Index(int n)
		{
			return Index(0, n, 1);
		}

		/// <summary>
		/// count integers from start
		/// </summary>
		public static int[] Index(int start, int count)
		{
			return Index(start, count, 1);
		}

		public static int[] Index(int start, int count, int step)
		{
			int[] a = new int[count];
			for (int i = 0; i < count; i++)
				a[i] = start + i * step;
			return a;
		}

		public static double[] Index(double start, int count, double step)
		{
			double[] a = new double[count];
			for (int i = 0; i < count; i++)
				a[i] = start + i * step;
			return a;
		}

		public static double[] Seq(double start, int n, double step)
		{
			return Index(start, n, step);
		}

		/// <summary>
		/// a, a+1, ..., b
		/// </summary>
		public static int[] FromTo(int a, int b)
		{
			return Index(a, b - a + 1);
		}

		/// <summary>
		/// a, a+by, ... up to b
		/// </summary>
		public static double[] FromTo(double a, double b, double by)
		{
			return Index(a, (int)Math.Floor((b - a) / by + EPS) + 1, by);
		}

		#endregion

		#region Copy, Append, Merge, Drop, Col

		public static T[] Copy<T>(T[] a)
		{
			return (T[])a.Clone();
		}

		/// <summary>
		/// A copy of the rows as well
		/// </summary>
		public static double[][] Copy(double[][] m)
		{
			double[][] c = new double[m.Length][];
			for (int i = 0; i < m.Length; i++)
				c[i] = Copy(m[i]);
			return c;
		}

		/// <summary>
		/// The indices of the subset
		/// </summary>
		public static int[] Copy(Subset subset)
		{
			return Copy((int[])subset);
		}

		public static T[] Append<T>(T[] a, T v)
		{
			T[] c = new T[a.Length + 1];
			a.CopyTo(c, 0);
			c[a.Length] = v;
			return c;
		}

		public static int[] Append(Subset subset, int v)
		{
			return Append((int[])subset, v);
		}

		public static T[] Merge<T>(T[] a, T[] b)
		{
			T[] c = new T[a.Length + b.Length];
			a.CopyTo(c, 0);
			b.CopyTo(c, a.Length);
			return c;
		}

		/// <summary>
		/// The rows one after the other
		/// </summary>
		public static T[] Merge<T>(T[][] m)
		{
			List<T> list = new List<T>();
			foreach (T[] row in m)
				list.AddRange(row);
			return list.ToArray();
		}

		/// <summary>
		/// A copy without element i
		/// </summary>
		public static double[] Drop(double[] a, int i)
		{
			return DropAt(a, i);
		}

		public static int[] DropAt(Subset subset, int i)
		{
			return DropAt((int[])subset, i);
		}

		private static T[] DropAt<T>(T[] a, int i)
		{
			List<T> list = new List<T>(a);
			list.RemoveAt(i);
			return list.ToArray();
		}

		/// <summary>
		/// Column c of a jagged matrix
		/// </summary>
		public static T[] Col<T>(T[][] m, int c)
		{
			T[] a = new T[m.Length];
			for (int i = 0; i < m.Length; i++)
				a[i] = m[i][c];
			return a;
		}

		/// <summary>
		/// n values packed row by row into a lower triangle: row i holds i+1 values
		/// </summary>
		public static double[][] ToLowerTriangle(double[] a, int n)
		{
			double[][] m = new double[n][];
			int k = 0;
			for (int i = 0; i < n; i++)
			{
				m[i] = new double[i + 1];
				for (int j = 0; j <= i; j++)
					m[i][j] = a[k++];
			}
			return m;
		}

		#endregion

		#region SubArray, Reverse, Fill, Replace

		/// <summary>
		/// The elements at the indices of the subset
		/// </summary>
		public static T[] SubArray<T>(T[] a, Subset subset)
		{
			T[] c = new T[subset.Length];
			for (int i = 0; i < c.Length; i++)
				c[i] = a[subset[i]];
			return c;
		}

		public static T[] SubArray<T>(T[] a, Logical logical)
		{
			return SubArray(a, new Subset(logical));
		}

		public static int[] SubArray(Subset a, Subset subset)
		{
			return SubArray((int[])a, subset);
		}

		public static string[] SubArray(Rope a, Subset subset)
		{
			return SubArray((string[])a, subset);
		}

		/// <summary>
		/// The elements at the indices of the subset, in an array of the given element type
		/// </summary>
		public static Array SubArray(Array a, Subset subset, Type type)
		{
			Array c = Array.CreateInstance(type, subset.Length);
			for (int i = 0; i < subset.Length; i++)
				c.SetValue(a.GetValue(subset[i]), i);
			return c;
		}

		public static ArrayList SubList(ArrayList a, Subset subset)
		{
			ArrayList c = new ArrayList(subset.Length);
			for (int i = 0; i < subset.Length; i++)
				c.Add(a[subset[i]]);
			return c;
		}

		public static int[] Reverse(int[] a)
		{
			int[] c = Copy(a);
			Array.Reverse(c);
			return c;
		}

		/// <summary>
		/// The indices of 0..n-1 that are not selected
		/// </summary>
		public static int[] ReverseSelection(int n, int[] selected)
		{
			bool[] isSelected = new bool[n];
			foreach (int i in selected)
				isSelected[i] = true;
			List<int> list = new List<int>();
			for (int i = 0; i < n; i++)
				if (!isSelected[i])
					list.Add(i);
			return list.ToArray();
		}

		public static void Fill(double[] a, double v)
		{
			for (int i = 0; i < a.Length; i++)
				a[i] = v;
		}

		public static void Replace(int[] a, int oldValue, int newValue)
		{
			for (int i = 0; i < a.Length; i++)
				if (a[i] == oldValue)
					a[i] = newValue;
		}

		public static double[] RemoveZero(double[] a)
		{
			return Array.FindAll(a, d => d != 0);
		}

		public static double[] RemoveMissing(double[] a)
		{
			return Array.FindAll(a, d => !double.IsNaN(d));
		}

		#endregion

		#region Unique, IndexOf, Equals, Compare

		/// <summary>
		/// The distinct values, sorted
		/// </summary>
		public static T[] Unique<T>(T[] a)
		{
			T[] c = Copy(a);
			Array.Sort(c);
			List<T> list = new List<T>();
			for (int i = 0; i < c.Length; i++)
				if (i == 0 || !object.Equals(c[i], c[i - 1]))
					list.Add(c[i]);
			return list.ToArray();
		}

		public static int[] Unique(Subset subset)
		{
			return Unique((int[])subset);
		}

		public static bool IsUnique<T>(T[] a)
		{
			return Unique(a).Length == a.Length;
		}

		/// <summary>
		/// True if a[indices[k]] equals b[k] for every k
		/// </summary>
		public static bool IsSubset(object[] a, object[] b, int[] indices)
		{
			for (int k = 0; k < indices.Length; k++)
				if (!object.Equals(a[indices[k]], b[k]))
					return false;
			return true;
		}

		/// <summary>
		/// The items containing the filter text (all of them for an empty filter)
		/// </summary>
		public static string[] Filter(string[] items, string filter)
		{
			if (filter == null || filter.Length == 0)
				return Copy(items);
			return Array.FindAll(items, s => s.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		/// <summary>
		/// First index of v, -1 if absent
		/// </summary>
		public static int IndexOf<T>(T[] a, T v)
		{
			return Array.IndexOf(a, v);
		}

		public static int IndexOf(IList list, object v)
		{
			return list.IndexOf(v);
		}

		public static int IndexOf(Subset subset, int v)
		{
			return IndexOf((int[])subset, v);
		}

		/// <summary>
		/// For each element of b, its first index in a (-1 if absent)
		/// </summary>
		public static int[] IndicesOf<T, U>(T[] a, U[] b)
		{
			Hashtable first = new Hashtable();
			for (int i = a.Length - 1; i >= 0; i--)
				if (a[i] != null)
					first[a[i]] = i;
			int[] indices = new int[b.Length];
			for (int i = 0; i < b.Length; i++)
			{
				object o = b[i] == null ? null : first[b[i]];
				// a value equal only through Equals (its hash is the object's own) is looked for one by one
				indices[i] = o != null ? (int)o : b[i] == null ? -1 : Array.FindIndex(a, x => object.Equals(b[i], x));
			}
			return indices;
		}

		public static bool Contains<T>(T[] a, T v)
		{
			return IndexOf(a, v) >= 0;
		}

		/// <summary>
		/// Element-wise equality
		/// </summary>
		public static bool Equals<T>(T[] a, T[] b)
		{
			if (a == null || b == null)
				return a == b;
			if (a.Length != b.Length)
				return false;
			for (int i = 0; i < a.Length; i++)
				if (!object.Equals(a[i], b[i]))
					return false;
			return true;
		}

		public static bool Equals(Subset a, Subset b)
		{
			if ((object)a == null || (object)b == null)
				return (object)a == (object)b;
			return Equals((int[])a, (int[])b);
		}

		/// <summary>
		/// Lexicographic comparison; a shorter array that is a prefix of the other comes first
		/// </summary>
		public static int Compare<T>(T[] a, T[] b)
		{
			Comparer<T> comparer = Comparer<T>.Default;
			for (int i = 0; i < a.Length && i < b.Length; i++)
			{
				int c = comparer.Compare(a[i], b[i]);
				if (c != 0)
					return c;
			}
			return a.Length.CompareTo(b.Length);
		}

		public static int Compare(Subset a, Subset b)
		{
			return Compare((int[])a, (int[])b);
		}

		public static int GetHashCode(int[] a)
		{
			int h = 17;
			foreach (int i in a)
				h = h * 31 + i;
			return h;
		}

		public static int GetHashCode(Subset subset)
		{
			return GetHashCode((int[])subset);
		}

		#endregion

		#region Order, Sort, Rank, Kth

		/// <summary>
		/// The indices that sort the array ascending (equal values keep their order)
		/// </summary>
		public static int[] Order(double[] a)
		{
			int[] order = Index(a.Length);
			Array.Sort(order, (i, j) => a[i] != a[j] ? a[i].CompareTo(a[j]) : i.CompareTo(j));
			return order;
		}

		public static int[] Order(int[] a)
		{
			int[] order = Index(a.Length);
			Array.Sort(order, (i, j) => a[i] != a[j] ? a[i].CompareTo(a[j]) : i.CompareTo(j));
			return order;
		}

		/// <summary>
		/// Sorts the array ascending and returns the order: the original index of each sorted value
		/// </summary>
		public static int[] Sort(double[] a)
		{
			int[] order = Order(a);
			double[] c = Copy(a);
			for (int i = 0; i < a.Length; i++)
				a[i] = c[order[i]];
			return order;
		}

		/// <summary>
		/// Swaps the two so that a &lt;= b
		/// </summary>
		public static void Sort(ref int a, ref int b)
		{
			if (a > b)
				Swap(ref a, ref b);
		}

		/// <summary>
		/// 0-based rank of each element (equal elements ranked in their order)
		/// </summary>
		public static int[] Rank(Array a)
		{
			int[] order = Index(a.Length);
			Comparer comparer = Comparer.Default;
			Array.Sort(order, (i, j) =>
			{
				int c = comparer.Compare(a.GetValue(i), a.GetValue(j));
				return c != 0 ? c : i.CompareTo(j);
			});
			int[] rank = new int[order.Length];
			for (int i = 0; i < order.Length; i++)
				rank[order[i]] = i;
			return rank;
		}

		/// <summary>
		/// Rank counted from the end: n-1-rank
		/// </summary>
		public static int[] ReverseRank(int[] rank)
		{
			int[] r = new int[rank.Length];
			for (int i = 0; i < r.Length; i++)
				r[i] = rank.Length - 1 - rank[i];
			return r;
		}

		/// <summary>
		/// 1-based ranks, tied values sharing the mean of their ranks. ties is the sum of t^3-t over
		/// the groups of t tied values.
		/// </summary>
		public static double[] Rank(double[] x, out double ties)
		{
			int[] order = Order(x);
			double[] rank = new double[x.Length];
			ties = 0;
			int i = 0;
			while (i < order.Length)
			{
				int j = i;
				while (j + 1 < order.Length && x[order[j + 1]] == x[order[i]])
					j++;
				double t = j - i + 1;
				for (int k = i; k <= j; k++)
					rank[order[k]] = (i + j) / 2.0 + 1;
				ties += t * t * t - t;
				i = j + 1;
			}
			return rank;
		}

		/// <summary>
		/// The k-th smallest value (k from 1). The array is partly reordered in place: the value
		/// ends up at position k-1, with the smaller ones before it.
		/// </summary>
		public static double Kth(double[] a, int k)
		{
			int left = 0, right = a.Length - 1, target = k - 1;
			while (left < right)
			{
				double pivot = a[(left + right) / 2];
				int i = left, j = right;
				while (i <= j)
				{
					while (a[i] < pivot) i++;
					while (a[j] > pivot) j--;
					if (i <= j)
					{
						Swap(ref a[i], ref a[j]);
						i++;
						j--;
					}
				}
				if (target <= j)
					right = j;
				else if (target >= i)
					left = i;
				else
					break;
			}
			return a[target];
		}

		public static void Swap<T>(ref T a, ref T b)
		{
			T t = a;
			a = b;
			b = t;
		}

		#endregion

		#region Statistics

		public static double Sum(double[] a)
		{
			double s = 0;
			foreach (double d in a)
				s += d;
			return s;
		}

		public static int Sum(int[] a)
		{
			int s = 0;
			foreach (int i in a)
				s += i;
			return s;
		}

		public static double Mean(double[] a)
		{
			return Sum(a) / a.Length;
		}

		/// <summary>
		/// Sample variance (n-1 in the denominator)
		/// </summary>
		public static double Variance(double[] a)
		{
			return Covariance(a, a);
		}

		public static double SD(double[] a)
		{
			return Math.Sqrt(Variance(a));
		}

		public static DoublePair MeanVariance(double[] a)
		{
			return new DoublePair(Mean(a), Variance(a));
		}

		public static double Covariance(double[] a, double[] b)
		{
			double ma = Mean(a), mb = Mean(b), s = 0;
			for (int i = 0; i < a.Length; i++)
				s += (a[i] - ma) * (b[i] - mb);
			return s / (a.Length - 1);
		}

		public static double Correlation(double[] a, double[] b)
		{
			return Covariance(a, b) / Math.Sqrt(Variance(a) * Variance(b));
		}

		public static double Correlation(Sample a, Sample b)
		{
			return Correlation((double[])a, (double[])b);
		}

		public static double Median(double[] a)
		{
			double[] c = Copy(a);
			Array.Sort(c);
			int n = c.Length;
			return n % 2 == 1 ? c[n / 2] : (c[n / 2 - 1] + c[n / 2]) / 2;
		}

		public static double Max(double[] a)
		{
			return a[MaxIndex(a)];
		}

		public static int Max(int[] a)
		{
			return a[MaxIndex(a)];
		}

		public static double Min(double[] a)
		{
			return a[MinIndex(a)];
		}

		public static int Min(int[] a)
		{
			int m = a[0];
			foreach (int i in a)
				m = Math.Min(m, i);
			return m;
		}

		/// <summary>
		/// Index of the first largest value
		/// </summary>
		public static int MaxIndex(double[] a)
		{
			int m = 0;
			for (int i = 1; i < a.Length; i++)
				if (a[i] > a[m])
					m = i;
			return m;
		}

		public static int MaxIndex(int[] a)
		{
			int m = 0;
			for (int i = 1; i < a.Length; i++)
				if (a[i] > a[m])
					m = i;
			return m;
		}

		public static int MinIndex(double[] a)
		{
			int m = 0;
			for (int i = 1; i < a.Length; i++)
				if (a[i] < a[m])
					m = i;
			return m;
		}

		public static double[] CumSum(double[] a)
		{
			double[] c = new double[a.Length];
			double s = 0;
			for (int i = 0; i < a.Length; i++)
				c[i] = s += a[i];
			return c;
		}

		/// <summary>
		/// a[i+1]-a[i]
		/// </summary>
		public static double[] Difference(double[] a)
		{
			double[] c = new double[Math.Max(a.Length - 1, 0)];
			for (int i = 0; i < c.Length; i++)
				c[i] = a[i + 1] - a[i];
			return c;
		}

		/// <summary>
		/// Divides the values by their sum, in place
		/// </summary>
		public static void ToFrequency(double[] a)
		{
			double s = Sum(a);
			for (int i = 0; i < a.Length; i++)
				a[i] /= s;
		}

		/// <summary>
		/// Count of each distinct value; the distinct values, sorted, go to unique
		/// </summary>
		public static int[] Count(double[] x, out double[] unique)
		{
			unique = Unique(x);
			int[] counts = new int[unique.Length];
			foreach (double d in x)
				counts[Array.BinarySearch(unique, d)]++;
			return counts;
		}

		/// <summary>
		/// Number of true values
		/// </summary>
		public static int Count(bool[] a)
		{
			int n = 0;
			foreach (bool b in a)
				if (b)
					n++;
			return n;
		}

		public static int Count(string s, char c)
		{
			int n = 0;
			foreach (char ch in s)
				if (ch == c)
					n++;
			return n;
		}

		public static double Square(double x)
		{
			return x * x;
		}

		public static int Square(int x)
		{
			return x * x;
		}

		public static double Cubic(double x)
		{
			return x * x * x;
		}

		/// <summary>
		/// |a| with the sign of b
		/// </summary>
		public static double NRSign(double a, double b)
		{
			return b >= 0 ? Math.Abs(a) : -Math.Abs(a);
		}

		/// <summary>
		/// Number of bits that hold the values 0..n-1
		/// </summary>
		public static int Bit(int n)
		{
			int b = 0;
			while ((1 << b) < n)
				b++;
			return b;
		}

		#endregion

		#region Missing values

		public static bool IsMissing(double d)
		{
			return double.IsNaN(d);
		}

		public static Logical IsMissing(double[] a)
		{
			return IsNaN(a);
		}

		public static Logical IsNaN(double[] a)
		{
			return new Logical(Array.ConvertAll(a, double.IsNaN));
		}

		public static bool HasMissing(double[] a)
		{
			return Array.Exists(a, double.IsNaN);
		}

		#endregion

		#region Function objects and predicates

		public static void Apply(double[] a, FO.DoubleUnary fo)
		{
			for (int i = 0; i < a.Length; i++)
				a[i] = fo.Transform(a[i]);
		}

		public static void Apply(string[] a, FO.StringUnary fo)
		{
			for (int i = 0; i < a.Length; i++)
				a[i] = fo.Transform(a[i]);
		}

		public static double[] Transform(double[] a, FO.DoubleUnary fo)
		{
			double[] c = Copy(a);
			Apply(c, fo);
			return c;
		}

		public static double[] Combine(double[] a, double[] b, FO.DoubleBinary fo)
		{
			double[] c = new double[a.Length];
			for (int i = 0; i < c.Length; i++)
				c[i] = fo.Transform(a[i], b[i]);
			return c;
		}

		public static int[] Combine(int[] a, int[] b, FO.IntBinary fo)
		{
			int[] c = new int[a.Length];
			for (int i = 0; i < c.Length; i++)
				c[i] = fo.Transform(a[i], b[i]);
			return c;
		}

		/// <summary>
		/// Sum of fo(a[i],b[i])
		/// </summary>
		public static double InnerProduct(double[] a, double[] b, FO.DoubleBinary fo)
		{
			return Sum(Combine(a, b, fo));
		}

		public static Logical If(double[] a, If.DoublePredicator fo)
		{
			return new Logical(Array.ConvertAll(a, fo.Predicate));
		}

		public static Logical If(int[] a, If.IntPredicator fo)
		{
			return new Logical(Array.ConvertAll(a, fo.Predicate));
		}

		public static Logical If(string[] a, If.StringPredicator fo)
		{
			return new Logical(Array.ConvertAll(a, fo.Predicate));
		}

		public static int CountIf(double[] a, If.DoublePredicator fo)
		{
			return If(a, fo).TrueNo;
		}

		public static int CountIf(string[] a, If.StringPredicator fo)
		{
			return If(a, fo).TrueNo;
		}

		public static int CountIf(IList list, If.ObjectPredicator fo)
		{
			int n = 0;
			foreach (object obj in list)
				if (fo.Predicate(obj))
					n++;
			return n;
		}

		public static void ReplaceIf(double[] a, If.DoublePredicator fo, double v)
		{
			for (int i = 0; i < a.Length; i++)
				if (fo.Predicate(a[i]))
					a[i] = v;
		}

		/// <summary>
		/// Replaces the items for which fo is true; returns how many
		/// </summary>
		public static int ReplaceIf(IList list, If.ObjectPredicator fo, object v)
		{
			int n = 0;
			for (int i = 0; i < list.Count; i++)
				if (fo.Predicate(list[i]))
				{
					list[i] = v;
					n++;
				}
			return n;
		}

		#endregion

		#region Conversions

		/// <summary>
		/// The elements' strings
		/// </summary>
		public static string[] ToStringArray(IEnumerable c)
		{
			return ToStringArray(0, c);
		}

		/// <summary>
		/// The elements' strings, without the first skip elements
		/// </summary>
		public static string[] ToStringArray(int skip, IEnumerable c)
		{
			List<string> list = new List<string>();
			foreach (object obj in c)
				if (skip > 0)
					skip--;
				else
					list.Add(obj == null ? null : obj.ToString());
			return list.ToArray();
		}

		public static string[] CopyToStringArray(ICollection c)
		{
			string[] a = new string[c.Count];
			int i = 0;
			foreach (object obj in c)
				a[i++] = (string)obj;
			return a;
		}

		public static double[] CopyToDoubleArray(IEnumerable c)
		{
			List<double> list = new List<double>();
			foreach (object obj in c)
				list.Add(Convert.ToDouble(obj, Invariant));
			return list.ToArray();
		}

		public static int[] CopyToIntArray(IEnumerable c)
		{
			List<int> list = new List<int>();
			foreach (object obj in c)
				list.Add(Convert.ToInt32(obj, Invariant));
			return list.ToArray();
		}

		/// <summary>
		/// Strings that mark a missing number
		/// </summary>
		private static bool IsMissingString(string s)
		{
			s = s.Trim().ToUpper();
			return s == Constants.Missing || s == "NA" || s == "N/A" || s == "NAN" || s == "." || s.Length == 0;
		}

		/// <summary>
		/// The elements as numbers (a missing mark gives NaN), or null if one is not a number
		/// </summary>
		public static double[] ConvertToDoubleArray(IEnumerable c)
		{
			List<double> list = new List<double>();
			foreach (object obj in c)
			{
				double d;
				if (!(obj is string))
					list.Add(Convert.ToDouble(obj, Invariant));
				else if (IsMissingString((string)obj))
					list.Add(double.NaN);
				else if (double.TryParse((string)obj, NumberStyles.Float, Invariant, out d))
					list.Add(d);
				else
					return null;
			}
			return list.ToArray();
		}

		/// <summary>
		/// The elements as integers; throws ArgumentException on one that is not an integer
		/// </summary>
		public static int[] ConvertToIntArray(IEnumerable c)
		{
			List<int> list = new List<int>();
			foreach (object obj in c)
			{
				try
				{
					list.Add(obj is string ? int.Parse((string)obj, Invariant) : Convert.ToInt32(obj, Invariant));
				}
				catch (FormatException)
				{
					throw new ArgumentException("Not an integer: " + obj);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// The strings as booleans, or null if one is not a boolean
		/// </summary>
		public static bool[] ConvertToBoolArray(string[] a)
		{
			bool[] b = new bool[a.Length];
			for (int i = 0; i < a.Length; i++)
				if (!bool.TryParse(a[i].Trim(), out b[i]))
					return null;
			return b;
		}

		/// <summary>
		/// The elements as numbers, NaN where one is not a number
		/// </summary>
		public static double[] SafeToDoubleArray(IEnumerable c)
		{
			List<double> list = new List<double>();
			foreach (object obj in c)
				list.Add(obj is double ? (double)obj : ToDouble(obj == null ? "" : obj.ToString()));
			return list.ToArray();
		}

		/// <summary>
		/// The elements as booleans, false where one is not a boolean
		/// </summary>
		public static bool[] SafeToBoolArray(IEnumerable c)
		{
			List<bool> list = new List<bool>();
			foreach (object obj in c)
			{
				bool b;
				list.Add(obj is bool ? (bool)obj : obj != null && bool.TryParse(obj.ToString().Trim(), out b) && b);
			}
			return list.ToArray();
		}

		/// <summary>
		/// The number in the string, NaN if it holds none
		/// </summary>
		public static double ToDouble(string s)
		{
			double d;
			return double.TryParse(s, NumberStyles.Float, Invariant, out d) ? d : double.NaN;
		}

		public static void ToUpper(string[] a)
		{
			for (int i = 0; i < a.Length; i++)
				a[i] = a[i].ToUpper();
		}

		#endregion

		#region ToString

		/// <summary>
		/// The number with FloatPrecision decimals
		/// </summary>
		public static string ToString(double d)
		{
			return ToString(d, FloatPrecision);
		}

		/// <summary>
		/// The number with prec decimals; all of its digits for a negative prec
		/// </summary>
		public static string ToString(double d, int prec)
		{
			return prec < 0 ? d.ToString("R", Invariant) : d.ToString("F" + prec, Invariant);
		}

		public static string ToString(double[] a, int prec)
		{
			return ToString(Array.ConvertAll(a, d => ToString(d, prec)), Constants.Tab);
		}

		public static string FixPrecision(double d)
		{
			return ToString(d, FloatPrecision);
		}

		public static string ToString(IEnumerable c)
		{
			return ToString(c, Constants.Comma);
		}

		/// <summary>
		/// The elements joined by the linker
		/// </summary>
		public static string ToString(IEnumerable c, string linker)
		{
			return string.Join(linker, ToStringArray(c));
		}

		/// <summary>
		/// The entries as key, kvLinker, value joined by itemLinker; keys only without withValue
		/// </summary>
		public static string ToString(IDictionary d, string itemLinker, string kvLinker, bool withValue)
		{
			List<string> items = new List<string>();
			foreach (DictionaryEntry e in d)
				items.Add(withValue ? e.Key + kvLinker + e.Value : e.Key.ToString());
			return string.Join(itemLinker, items.ToArray());
		}

		/// <summary>
		/// prefix followed by each number
		/// </summary>
		public static string[] Paste(string prefix, int[] a)
		{
			return Array.ConvertAll(a, i => prefix + i);
		}

		/// <summary>
		/// q[0] l1 n[0] l2 q[1] l1 n[1] ..., as "0.5*a+0.5*b"
		/// </summary>
		public static string Connect(double[] q, string[] names, string linker1, string linker2)
		{
			string[] items = new string[q.Length];
			for (int i = 0; i < q.Length; i++)
				items[i] = ToString(q[i], -1) + linker1 + names[i];
			return string.Join(linker2, items);
		}

		#endregion

		#region Split

		/// <summary>
		/// Split on white space and commas, dropping empty items
		/// </summary>
		public static string[] Split(string s)
		{
			return Split(s, " \t\r\n,");
		}

		/// <summary>
		/// Split on any of the delimiter characters, dropping empty items
		/// </summary>
		public static string[] Split(string s, string delims)
		{
			return s.Split(delims.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Split on the delimiter characters outside parentheses only: "(1,2),(3,4)" gives
		/// "(1,2)" and "(3,4)"
		/// </summary>
		public static string[] Split2(string s, string delims)
		{
			List<string> list = new List<string>();
			StringBuilder sb = new StringBuilder();
			int depth = 0;
			foreach (char c in s)
			{
				if (c == '(')
					depth++;
				else if (c == ')')
					depth--;
				if (depth == 0 && delims.IndexOf(c) >= 0)
				{
					if (sb.Length > 0)
						list.Add(sb.ToString());
					sb.Length = 0;
				}
				else
					sb.Append(c);
			}
			if (sb.Length > 0)
				list.Add(sb.ToString());
			return list.ToArray();
		}

		/// <summary>
		/// The statements of a script: separated by ';' or line ends outside parentheses
		/// </summary>
		public static string[] ParseStatement(string script)
		{
			List<string> list = new List<string>();
			foreach (string s in Split2(script, ";\r\n"))
				if (s.Trim().Length > 0)
					list.Add(s.Trim());
			return list.ToArray();
		}

		/// <summary>
		/// The fields of a comma separated line; a quoted field may hold commas and doubled quotes
		/// </summary>
		public static string[] SplitCSV(string line, bool trim)
		{
			List<string> list = new List<string>();
			StringBuilder sb = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
				{
					sb.Append('"');
					i++;
				}
				else if (c == '"')
					quoted = !quoted;
				else if (c == ',' && !quoted)
				{
					list.Add(trim ? sb.ToString().Trim() : sb.ToString());
					sb.Length = 0;
				}
				else
					sb.Append(c);
			}
			list.Add(trim ? sb.ToString().Trim() : sb.ToString());
			return list.ToArray();
		}

		/// <summary>
		/// Removes the first element and returns it
		/// </summary>
		public static string TrimFront(ref string[] a)
		{
			string first = a[0];
			a = SubArray(a, new Subset(1, a.Length - 1));
			return first;
		}

		public static int MaxLength(string[] a)
		{
			int m = 0;
			foreach (string s in a)
				m = Math.Max(m, s.Length);
			return m;
		}

		#endregion

		#region Files, shell, clipboard and console

		/// <summary>
		/// The lines of a text file
		/// </summary>
		public static string[] LoadText(string fileName)
		{
			return File.ReadAllLines(fileName);
		}

		public static string[] LoadText(ILogger logger, string fileName)
		{
			logger.WriteLine("Loading " + fileName + "...");
			return LoadText(fileName);
		}

		/// <summary>
		/// Writes the items' strings as the lines of a text file
		/// </summary>
		public static void SaveText(ILogger logger, string fileName, IEnumerable lines)
		{
			logger.WriteLine("Saving " + fileName + "...");
			File.WriteAllLines(fileName, ToStringArray(lines));
		}

		/// <summary>
		/// Opens a file or an url with the desktop's program for it (on Unix, where shell execute
		/// runs the file itself, with the desktop's opener xdg-open)
		/// </summary>
		public static void Open(string fileOrUrl)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				Start(new ProcessStartInfo("xdg-open", "\"" + fileOrUrl + "\"") { UseShellExecute = false });
			else
				Start(new ProcessStartInfo(fileOrUrl) { UseShellExecute = true });
		}

		/// <summary>
		/// Runs program of folder on the file
		/// </summary>
		public static void Open(string folder, string program, string file)
		{
			Start(new ProcessStartInfo(Path.Combine(folder, program), "\"" + file + "\"") { UseShellExecute = false });
		}

		private static void Start(ProcessStartInfo info)
		{
			try
			{
				Process.Start(info);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Can not open " + info.FileName + ": " + e.Message);
			}
		}

		public static void SetClipboard(string text)
		{
			System.Windows.Forms.Clipboard.SetDataObject(text, true);
		}

		public static string GetClipboard()
		{
			return System.Windows.Forms.Clipboard.GetText();
		}

		public static void WriteLine(double[] a)
		{
			Console.WriteLine(ToString(a, Constants.Tab));
		}

		public static void WriteLine(double[][] m)
		{
			foreach (double[] row in m)
				WriteLine(row);
		}

		#endregion
	}
}

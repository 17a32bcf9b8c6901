/*
 * Stores a symmetric matrix with a zero diagonal over Size items by keeping only the strict lower
 * triangle as a jagged array, where row i holds the i values for columns 0 to i-1. The two-index
 * indexer folds any (x, y) onto that triangle. The row indexer, the linkage indexer, the array
 * conversions and the averaging helpers all read through it, so they see the full square matrix.
 * Add and Remove grow or shrink the matrix at its last item, and the enumerator walks each stored
 * pair once as an Entry.
 */
namespace ZALTERO.Collections
{
	using System;
	using System.Collections;

	[Serializable]
	public class Distance : ICloneable, IEnumerable
	{
		/// <summary>
		/// Row i has length i; Add relies on this, because a new last row must be as long as the
		/// old Size.
		/// </summary>
		protected double[][] data;
		
		public int Size { get { return data.Length; } }

		/// <summary>
		/// Number of stored pairs; for example, Size 4 gives 4*3/2 = 6.
		/// </summary>
		public int Count { get { int size = data.Length; return size*(size-1)/2; } }
		
		#region Protected ctors

		protected Distance() { }

		/// <summary>
		/// Takes the same jagged array reference, so writes through either instance are seen by
		/// both.
		/// </summary>
		protected Distance(Distance distance) { data = distance.data; }
		
		#endregion

		#region Public ctors.
		
		/// <summary>
		/// Row 0 is empty, row 1 holds one value, and so on; every value starts at 0.
		/// </summary>
		public Distance(int size) {
			data = new double[size][];
			for (int i=0; i<data.Length; i++)
				data[i] = new double[i];
		}
		
		#endregion
		
		#region Public properties or methods.

		/// <summary>
		/// row
		/// </summary>
		public double[] this[int x] {
			// Builds a fresh full-length row that includes the 0 on the diagonal, so changing the
			// returned array does not touch the matrix.
			get {
				double[] ds = new double[Size];
				for (int i=0; i<ds.Length; i++) ds[i] = this[x, i];
				return ds;
			}
			set {
				// value must hold at least Size entries; the setter ignores the diagonal entry.
				for (int i=0; i<Size; i++) this[x, i] = value[i];
			}
		}

		public double this[int x, int y] {
			get {
				// For example, [1,3] and [3,1] both read data[3][1], while equal indices return 0
				// without touching storage.
				switch (Math.Sign(x-y)) {
					case -1: return data[y][x];
					case 0: return 0;
					case 1: return data[x][y];
				}
				return double.NaN;
			}
			set {
				switch (Math.Sign(x-y)) {
					case -1: data[y][x] = value; break;
					case 0: break;
					case 1: data[x][y] = value; break;
				}
			}
		}
		
		public double this[int[] x, int[] y, ClusteringLinkageType type] {
			get {
				// Gathers every cross distance between the two index groups, so 2 and 3 members
				// give 6 values, then reduces them by the linkage rule.
				double[] ds = new double[x.Length*y.Length];
				int k=0;
				for (int i=0; i<x.Length; i++)
					for (int j=0; j<y.Length; j++)
						ds[k++] = this[x[i], y[j]];
				
				switch(type) {
					case ClusteringLinkageType.Single:
						return Functions.Min(ds);
					case ClusteringLinkageType.Complete:
						return Functions.Max(ds);
					case ClusteringLinkageType.Average:
						return Functions.Mean(ds);
				}
				// Linkage types other than the three handled return 0.
				return 0;
			}
		}
		
		public static implicit operator double[][](Distance distance)
		{
			// Expands to a full square matrix that is symmetric with zeros on the diagonal.
			double[][] dd = new double[distance.Size][];
			for (int i=0; i<dd.Length; i++) {
				dd[i] = new double[distance.Size];
				for (int j=0; j<dd.Length; j++)
					dd[i][j] = distance[i, j];
			}
			return dd;
		}

		public static implicit operator double[,](Distance distance)
		{
			double[,] dd = new double[distance.Size, distance.Size];
			for (int i=0; i<distance.Size; i++) {
				for (int j=0; j<distance.Size; j++)
					dd[i, j] = distance[i, j];
			}
			return dd;
		}
		
		public void Add(double[] newArray)
		{
			// The new row holds the distances from the new item to each existing item, so its
			// length must equal the current Size; it becomes the last row and Size grows by one.
			if (newArray.Length != Size) throw new Exception("Invalid array - size does not match!");
			double[][] dd = new double[Size+1][];
			Array.Copy(data, 0, dd, 0, data.Length);
			dd[data.Length] = newArray;
			data = dd;
		}
		
		public void Remove()
		{
			// Drops the last item and its row; earlier rows never refer to a later item, so they
			// stay valid.
			if (Size == 0) return;
			double[][] dd = new double[data.Length-1][];
			Array.Copy(data, 0, dd, 0, dd.Length);
			data = dd;
		}
		
		/// <summary>
		/// distance calc..
		/// </summary>
		public static Distance Combine(Distance dis1, Distance dis2, FO.DoubleBinary op) {
			// Combines the stored triangle rows of both matrices pairwise with op; the diagonal
			// stays 0 because the indexer never stores it.
			if (dis1.Size != dis2.Size) throw new Exception("Unmatched size for combining two distances.");
			Distance distance = new Distance();
			distance.data = new double[dis1.Size][];
			for (int i=0; i<distance.data.Length; i++)
				distance.data[i] = Functions.Combine(dis1.data[i], dis2.data[i], op);
			return distance;
		}
		
		#endregion

		#region Distance.Entry

		public struct Entry : IComparable
		{
			public readonly int X;
			public readonly int Y;
			public readonly double Distance;

			public Entry(int x, int y, double distance) { X = x; Y = y; Distance = distance; }

			/// <summary>
			/// Orders entries by distance alone, so sorting entries puts the closest pairs first;
			/// the cast throws if obj is not an Entry.
			/// </summary>
			public int CompareTo(object obj) { Entry entry = (Entry)obj; return Distance.CompareTo(entry.Distance); }
			
			public override string ToString() { return "[" + X + "," + Y + "]=" + Distance; }
		}

		#endregion
				
		#region ICloneable Members

		public object Clone()
		{
			Distance distance = new Distance();
			distance.data = new double[Size][];
			for (int i=0; i<distance.data.Length; i++)
				distance.data[i] = Functions.Copy(data[i]);
			return distance;
		}

		#endregion
		
		#region IEnumerable Members

		private class DistanceEnum : IEnumerator
		{
			private Distance distance;
			/// <summary>
			/// The start position lies before the first pair, so the first MoveNext lands on (1,
			/// 0).
			/// </summary>
			private int x = 0;
			private int y = -1;
            
			public DistanceEnum(Distance distance) { this.distance = distance; }
			
			public void Reset() { x = 0; y = -1; }
			
			public bool MoveNext() {
				// if we're at the end of this row, then move to the next row.
				if (x == y+1) {
					if (x == distance.Size-1) return false;
					x++;
					y = 0;
				}
				else y++;
				return true;
			}
			
			public object Current { 
				get {
					// Builds a new Entry from the current position on each read.
					return new Distance.Entry(x, y, distance.data[x][y]);
				}
			}
		}
	
		/// <summary>
		/// enumerator
		/// </summary>
		public IEnumerator GetEnumerator() { return new Distance.DistanceEnum(this); }

		#endregion

		public void Fill(double d) {
			for (int i=0; i<data.Length; i++)
				Functions.Fill(data[i], d);
		}
		
		public double[] GetIntervalArray(int intervalSize)
		{
			// Reads the diagonal intervalSize+1 steps above the main one; Size 5 with intervalSize
			// 0 gives 4 values for (0,1), (1,2), (2,3) and (3,4).
			double[] data = new double[Size-1-intervalSize];
			for (int i=0; i<data.Length; i++) data[i] = this[i, i+intervalSize+1];
			return data;
		}
		
		public double GetAverage(int start, int length)
		{
			double sum = 0;
			double count = 0;
			// Averages each pair inside the block start to start+length-1 once by using only j <
			// i; length 3 gives pairs (1,0), (2,0) and (2,1), so count is 3.
			for (int i=0; i<length; i++)
				for (int j=0; j<i; j++) {
					sum += this[start+i, start+j];
					count += 1;
			}
			// A block of 0 or 1 items has no pairs and returns 0.
			if (count == 0) return 0;
			return sum/count;
		}

	}
}

using System;
using System.IO;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Analysis.Shared
{
	/// <summary>
	/// A symmetric matrix with an empty diagonal, kept as its lower triangle: row i holds the
	/// entries (i,0)..(i,i-1), so n items give n(n-1)/2 values.
	/// </summary>
	public class HalfMatrix
	{
		private double[] values;
		private int size;

		private HalfMatrix(int size, double[] values)
		{
			if(values.Length != size * (size - 1) / 2)
				throw new PGException("HalfMatrix", "(Constructor)", "Invalid number of entries for a half matrix.");
			this.size = size;
			this.values = values;
		}

		public HalfMatrix(Distance d) : this(d.Size, new double[d.Count])
		{
			for(int i=0; i<size; i++)
				for(int j=0; j<i; j++)
					values[Index(i, j)] = d[i, j];
		}

		/// <summary>
		/// Reads a lower triangle from a text file: the values of rows 1..n-1 in order, separated by
		/// blanks, tabs or line breaks.
		/// </summary>
		public static HalfMatrix Load(string file)
		{
			string[] cells = Functions.Split(File.ReadAllText(file), " \t\r\n");
			double[] values = new double[cells.Length];
			for(int i=0; i<values.Length; i++)
				values[i] = Double.Parse(cells[i]);
			int n = (int)Math.Round((1 + Math.Sqrt(1 + 8.0 * values.Length)) / 2);
			return new HalfMatrix(n, values);
		}

		public int Size
		{
			get { return size; }
		}

		public int Count
		{
			get { return values.Length; }
		}

		public double this[int i, int j]
		{
			get { return i == j ? 0 : values[Index(i, j)]; }
		}

		private static int Index(int i, int j)
		{
			if(i < j)
			{
				int t = i; i = j; j = t;
			}
			return i * (i - 1) / 2 + j;
		}
	}
}

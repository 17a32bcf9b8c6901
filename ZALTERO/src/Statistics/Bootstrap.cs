/*
 * Draws random samples of indices. SelectTwo picks an ordered pair of distinct positions. A
 * Bootstrap instance holds a population array and a sample size, and each Next call returns a new
 * sample, with or without replacement. All randomness comes from NStat.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using CenterSpace.NMath.Core;

namespace ZALTERO.Statistics
{
	public class Bootstrap
	{
		public static IntPair SelectTwo(int[] iArray)
		{
			int n = iArray.Length;

			if (n < 2)
				throw new ArgumentException("At least two elements required.");
			// With exactly two elements, one random bit chooses the order, so no redraw loop is
			// needed.
			if (n == 2)
				if (NStat.NextBit() == 0)
					return new IntPair(iArray[0], iArray[1]);
				else
					return new IntPair(iArray[1], iArray[0]);
			else
			{
				int t0 = NStat.Next(n);
				int t1 = NStat.Next(n);
				// Redraws the second position until it differs from the first (for example n=5,
				// t0=3, t1=3 draws again); equal values can still come back when iArray holds
				// duplicates.
				while (t0 == t1)
					t1 = NStat.Next(n);

				return new IntPair(iArray[t0], iArray[t1]);
			}
		}
		public static IntPair SelectTwo(int count)
		{
			if (count < 2)
				throw new ArgumentException("At least two elements required.");
			if (count == 2)
				if (NStat.NextBit() == 0)
					return new IntPair(0, 1);
				else
					return new IntPair(1, 0);
			else
			{
				int i0 = NStat.Next(count);
				int i1 = NStat.Next(count);
				while (i0 == i1)
					i1 = NStat.Next(count);

				return new IntPair(i0, i1);
			}
		}
		#region constructors
		private int[] iArray = null;
		private bool withReplacement = true;
		public int SampleSize
		{
			get{return sampleSize;}
			set
			{
				// Without replacement each element can be drawn only once, so the sample cannot be
				// larger than the population.
				if (!withReplacement && value > this.iArray.Length)
					throw new ArgumentException("Sample size can't be larger than the population size!");
				this.sampleSize = value;
			}
		}
		private int sampleSize = 0;
		public bool WithReplacement
		{
			get{return withReplacement;}
			set{withReplacement = value;}
		}

		public Bootstrap(int[] iArray)
		{
			this.iArray = iArray;
			this.sampleSize = iArray.Length;
		}

		public Bootstrap(int[] iArray, int sampleSize)
		{
			this.iArray = iArray;
			this.sampleSize = sampleSize;
		}

		public Bootstrap(int totalSize, int sampleSize)
		{
			this.iArray = Functions.Index(totalSize);
			this.sampleSize = sampleSize;
		}

		public Bootstrap(int totalSize)
		{
			this.iArray = Functions.Index(totalSize);
			this.sampleSize = totalSize;
		}
		#endregion constructors
		#region next

		public int[] Next()
		{
			int[] ints = new int[sampleSize];
			
			if (this.withReplacement)
			{
				for (int i = 0; i < sampleSize; i++)
					ints[i] = this.iArray[NStat.Next(this.iArray.Length)];
				return ints;
			}
			else
			{
				// Each drawn element is removed, so draw i chooses among the Length - i still in
				// the list; for example {10,20,30} with j=1 takes 20 and leaves {10,30} for the
				// next draw.
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				list.AddRange(this.iArray);
				for (int i = 0; i < sampleSize; i++)
				{
					int j = NStat.Next(this.iArray.Length - i);
					ints[i] = (int)list[j];
					list.RemoveAt(j);
				}
				return ints;
			}				
		}

		#endregion next
	}
}

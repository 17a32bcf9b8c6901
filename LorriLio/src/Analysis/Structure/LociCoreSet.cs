/*
 * Picks a core set of k lines that lie far apart genetically, scored by the mean pairwise distance
 * between the selected lines. The nested criterion computes each pair's distance from the loci on
 * first use and caches it in a shared table.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using LorriLio.Design.LineSelection;
using LorriLio.Analysis.Shared;

namespace LorriLio.Analysis.Structure
{
	public class LociCoreSet
	{
		Loci loci;
		LociCriterion major;
		
		private class LociCriterion : CSCriterion
		{
			private Loci loci;
			
			/// <summary>
			/// The pair cache starts filled with NaN, which marks a pair not yet computed; the
			/// first lookup of a pair stores its GetDistance result here.
			/// </summary>
			private Distance distance;
			
			public LociCriterion(Loci loci)
			{
				this.loci  = loci;	
				distance   = new Distance(loci.SampleSize);
				distance.Fill(Double.NaN);			
			}
			public override string Name
			{
				get
				{
					return "SharedAlleleDistance";
				}
			}
			
			public double this[int i, int j]
			{
				get
				{
					double dis = distance[i, j];
					if(Double.IsNaN(dis))
					{
						dis = loci.GetDistance(i,j);
						distance[i, j] = dis;
					}
					
					return dis;
				}
			}
			/// <summary>
			/// Average over the n(n-1)/2 pairs of the selection, so three lines give three pairs
			/// and the sum is divided by 3. A single line scores 1.
			/// </summary>
			public override double GetValue(int[] selected)
			{
				if(selected.Length == 1)
					return 1;
				
				double sum = 0;
				for(int i=0; i<selected.Length; i++)
					for(int j=0; j<i; j++)
						sum += this[selected[i], selected[j]];
				
				return sum / (selected.Length * (selected.Length-1)/2);
			}
		}
		
		public LociCoreSet(Loci loci)
		{
			this.loci = loci;
			major = new LociCriterion(loci);
		}
		
		public CSCriterion Criterion
		{
			get
			{
				return major;
			}
		}
		
		public int[] GetCoreSet(int k)
		{		
			// For two lines every pair is checked directly and the most distant pair wins; if no
			// distance exceeds 0 the result is {0, 0}.
			if(k == 2)
			{
				double max = 0;
				int first = 0, second = 0;
				for(int i=0; i<loci.SampleSize; i++)
					for(int j=0; j<i; j++)
					{
						double dis = major[i, j];
						if(dis > max)
						{
							max = dis;
							first = i;
							second = j;
						}
					}
				return new int[]{first, second};
			}
			else
			{
				double crval; int itrCount;
				return CSSearch.IterativeSearch(Logger.Empty, loci.SampleSize, k, new int[0], new int[0], major, 1, out crval, out itrCount);
			}
		}
	}
}

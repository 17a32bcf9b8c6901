/*
 * Lists the allele pairs allowed for one genotype at a locus, given two other genotypes. For
 * two-allele loci the answer is read from a static table of 512 slots. That table is filled on
 * first use by calling GetAllelePairList2 for every sorted combination of the three genotypes.
 * Other allele counts call GetAllelePairList2 directly.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using static ZALTERO.Statistics.Enumerators;

namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// All allele pair listing for a triple of genotypes.
	/// </summary>
	public partial class TrioAllelePairListing:IAllelePairListing
	{
		private int alleleNo;
		private Genotype father,mother;
		private static AllelePair[][] cache;

		public TrioAllelePairListing(int alleleNo,Genotype father, Genotype mother)
		{
			this.alleleNo = alleleNo;
			this.father = father;
			this.mother = mother;
		}

		/// <summary>
		/// Packs three sorted pairs of values 0..2 into nine bits, three bits per pair as
		/// first*2+second (at most 6). For example (1,2,0,0,0,1) gives ((4&lt;&lt;3)+0)&lt;&lt;3+1
		/// = 257, so 512 slots suffice.
		/// </summary>
		private static int GetIndex(int i, int j, int k, int l, int u, int v)
		{
			return ((((((i<<1)+j)<<3)+((k<<1)+l))<<3)+((u<<1)+v));
		}

		private static void Cache()
		{
			cache = new AllelePair[512][];

			for (int t1 = 0; t1 < 3; t1++)
				for (int t2 = t1; t2 < 3; t2++)
					for (int s1 = 0; s1 < 3; s1++)
						for (int s2 = s1; s2 < 3; s2++)
							for (int m1 = 0; m1 < 3; m1++)
								for (int m2 = m1; m2 < 3; m2++)
								{
									int index = GetIndex(t1,t2,s1,s2,m1,m2);
									   
									cache[index] = GetAllelePairList2(new Genotype(m1-1,m2-1),
										new Genotype(t1-1,t2-1),new Genotype(s1-1,s2-1),2);
								}
		}

		private static AllelePair[] GetAllelePairList1(Genotype g, Genotype g1, 
			Genotype g2, int alleleNo)
		{
			if (cache == null) Cache();

			// Alleles are shifted up by one and each pair is sorted, so the lookup matches the
			// sorted keys built in Cache whatever the allele order.
			int t1 = g1.First + 1;
			int t2 = g1.Second + 1;
			Functions.Sort(ref t1,ref t2);
			int s1 = g2.First+1;
			int s2 = g2.Second+1;
			Functions.Sort(ref s1,ref s2);
			int m1 = g.First+1;
			int m2 = g.Second+1;
			Functions.Sort(ref m1,ref m2);

			int index = GetIndex(t1,t2,s1,s2,m1,m2);

			return cache[index];
		}

		#region IAllelePairListing Members

		public AllelePair[] GetAllelePairList(Genotype g)
		{
			if (alleleNo == 2) return GetAllelePairList1(g,father,mother,alleleNo);
			else return GetAllelePairList2(g,father,mother,alleleNo);
		}

		#endregion
	}
}

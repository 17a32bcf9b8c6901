/*
 * Groups a set of haplotypes by value. The full array is kept in input order, while a map links
 * each distinct haplotype that has no missing code to the indices where it appears. Counts,
 * frequencies, diversity and entropy come from that map, so haplotypes with any missing code are
 * left out of them. They still appear in Count, GetHaplotype and ToArray.
 */
using System;
using ZALTERO.Statistics;
using ZALTERO.Collections;
using ZALTERO;

namespace LorriLio
{
	/// <summary>
	/// Summary description for Haplotypes.
	/// </summary>
	public class Haplotypes
	{
		Haplotype[] hArray;
		Map hMap;
		int effCount; // the haplotypes containing missing data are not included.

		public Haplotypes(Haplotype[] haplotypes)
		{
			hArray = haplotypes;
			effCount=haplotypes.Length;
			hMap = new Map(MapType.HashMap);
			for (int i=0; i<haplotypes.Length; i++)
				if (haplotypes[i].HasMissing) effCount--;
				else hMap.Add(haplotypes[i], i);
		}

		public Haplotype[] ToArray()
		{	Haplotype[] haps = new Haplotype[hArray.Length];
			// Copies only the array of references, so callers can reorder it without touching this
			// object.
			Array.Copy(hArray, haps, haps.Length);
			return haps;
		}
		
		public Haplotype[] GetUniqueHaplotypeArray()
		{
			Haplotype[] haps = new Haplotype[hMap.Count];
			hMap.Keys.CopyTo(haps, 0);
			return haps;
		}
		
		public int Count { get {return hArray.Length;} }
		public Haplotype GetHaplotype(int index) {return hArray[index];}

		public int LocusNo { get {if (hArray.Length==0) return 0; else return hArray[0].LocusNo;} }
	
		public int[] GetAlleles(int locusIndex)
		{	int[] alleles = new int[hArray.Length];
			for (int i=0; i<alleles.Length; i++)
				alleles[i]=hArray[i][locusIndex];
			return alleles;
		}

		public int HaplotypeNo { get {return hMap.Count;} }

		public double Diversity()
		{	double[] props=hMap.GetFrequencies();
			return NStat.Diversity(props);
		}

		public double Entropy()
		{	double[] props=hMap.GetFrequencies();
			return NStat.EntropyBase2(props);
		}

		public int MissingHaplotypeCount { get {return hArray.Length-effCount; } }
		/// <summary>
		/// This is the frequency among complete haplotypes. With 10 haplotypes of which 2 have
		/// missing codes, effCount is 8, and a haplotype seen 3 times gives 0.375.
		/// </summary>
		public double this [ Haplotype haplotype ] { get {return (double)hMap.CountKey(haplotype)/effCount;} }
		public int[] GetIndices(Haplotype haplotype) {return hMap[haplotype];}
		public int GetHaplotypeCount(Haplotype haplotype) {return hMap.CountKey(haplotype);}
		public int EffectiveCount { get {return effCount;} } 
		public IMapEnumerator GetEnumerator() {return hMap.GetEnumerator();}
		public static implicit operator Map(Haplotypes haps)
		{
			return haps.hMap;
		}

		public override string ToString()
		{	return Functions.ToString(hArray, Constants.NewLine);
		}

	}
}

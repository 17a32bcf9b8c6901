/*
 * Holds the genotypes of individuals at one locus. Assign keeps the array in its original order
 * and counts non-missing entries in effCount. It also adds each non-missing genotype, keyed with
 * its position, to a hash map. Lookups by genotype then give positions and counts. Frequencies
 * divide those counts by effCount, so missing genotypes are left out of both the numerator and the
 * denominator. Both constructors end in Assign.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio
{
	public class Genotypes
	{
		private void Assign(Genotype[] genotypes)
		{
			gArray = genotypes;
			gMap = new Map(MapType.HashMap);
			effCount = genotypes.Length;
			// Missing genotypes stay in gArray, so TotalCount and GetGenotype by position still
			// include them.
			for (int i = 0; i < genotypes.Length; i++)
				if (genotypes[i].IsMissing)
					effCount--;
				else
					gMap.Add(genotypes[i], i);
		}



		public Genotypes(Genotype[] genotypes)
		{
			Assign(genotypes);
		}

		/// <summary>
		/// Pairs the alleles (2i, 2i+1) of a diploid allele array into genotypes.
		/// </summary>
		public Genotypes(int[] alleleArray, int alleleNo)
		{
			// Integer division pairs consecutive alleles; a 5-element array gives 2 genotypes from
			// positions 0–1 and 2–3, and the last allele is not used.
			Genotype[] genotypes = new Genotype[alleleArray.Length / 2];
			for (int i = 0; i < genotypes.Length; i++)
				genotypes[i] = new Genotype(alleleArray[2 * i], alleleArray[2 * i + 1]);
			Assign(genotypes);
		}



		public int GetHetCount()
		{
			int count = 0;
			// Missing genotypes are counted neither as heterozygous nor as homozygous.
			for (int i = 0; i < gArray.Length; i++)
				if (gArray[i].IsMissing) continue;
				else if (!gArray[i].IsHomozygous) count++;
			return count;
		}



		public Genotype[] ToArray()
		{
			Genotype[] rtn = new Genotype[gArray.Length];
			Array.Copy(gArray, rtn, rtn.Length);
			return rtn;
		}



		public int GenotypeNo
		{
			get
			{
				return gMap.Count;
			}
		}



		public int TotalCount
		{
			get
			{
				return gArray.Length;
			}
		}



		public int MissingGenotypeCount
		{
			get
			{
				return gArray.Length - effCount;
			}
		}



		public Genotype GetGenotype(int index)
		{
			return gArray[index];
		}



		public int GetGenotypeIndex(Genotype g)
		{
			// The returned index is a position in gMap, not in gArray, and is the index that
			// this[int gIndex] expects.
			return gMap.IndexOfKey(g);
		}



		public double this[Genotype genotype]
		{
			get
			{
				return (double) gMap.CountKey(genotype)/(double) effCount;
			}
		}



		public double this[int a1, int a2]
		{
			get
			{
				return (double) gMap.CountKey(new Genotype(a1, a2))/(double) effCount;
			}
		}



		public double this[int gIndex]
		{
			get
			{
				// The frequency is the number of positions stored under that map entry divided by
				// the non-missing total.
				return (double) gMap.GetByIndex(gIndex).Length/(double) effCount;
			}
		}



		public int[] GetIndices(Genotype genotype)
		{
			return gMap[genotype];
		}



		public int GetGenotypeCount(Genotype genotype)
		{
			return gMap.CountKey(genotype);
		}



		public int EffectiveCount
		{
			get
			{
				return effCount;
			}
		}
		
		
		
		private Genotype[] gArray;
		private Map gMap;
		private int effCount;
	}
}

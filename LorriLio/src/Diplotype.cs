/*
 * Holds one individual's genotype at every locus and derives views from it: missing-data checks,
 * heterozygosity, equality and ordering, and the haplotypes that pair with a given haplotype. The
 * genotype array and the hasMissing flag are always set together, either through Assign, which
 * scans for missing genotypes, or through a path that supplies the flag directly. The heterozygote
 * count and hash code are computed on first use and then cached. Random masking with a positive
 * proportion, sub-selection and cloning each return a new Diplotype built over a new array.
 */
using System;
using System.Collections;

using ZALTERO;
using ZALTERO.Collections;
using static ZALTERO.Statistics.Enumerators;
using ZALTERO.Statistics;

namespace LorriLio
{
	/// <summary>
	/// Diplotype is a genotype array corresponding to an individual.
	/// </summary>
	public class Diplotype : ICloneable, IComparable
	{
		Genotype[] genotypes;
		bool hasMissing;
		
		/// <summary>
		/// Builds a diplotype of locusNo missing genotypes and sets hasMissing directly instead of
		/// scanning through Assign.
		/// </summary>
		public static Diplotype Missing(int locusNo)
		{
			Genotype[] genotypes = new Genotype[locusNo];
			for(int i = 0; i < genotypes.Length; i++)
				genotypes[i] = Genotype.Missing;

			Diplotype dip = new Diplotype();			
			dip.genotypes = genotypes;
			dip.hasMissing = true;
			return dip;
		}

		/// <summary>
		/// Stores the caller's array without copying and scans it once, stopping at the first
		/// missing genotype, so HasMissing can answer without a loop.
		/// </summary>
		void Assign(Genotype[] genotypes)
		{
			this.genotypes = genotypes;
			hasMissing = false;
			for(int i = 0; i < genotypes.Length; i++)
				if (genotypes[i].IsMissing)
				{
					hasMissing = true;
					break;
				}
		}
		/// <summary>
		/// A value of -1 marks hashCode and hetCount as not yet computed; GetHashCode and HetCount
		/// fill them in on their first call.
		/// </summary>
		int hashCode = -1;
		int hetCount = -1;
		
		private Diplotype() {}

		public Diplotype(Genotype[] genotypes)
		{
			Assign(genotypes);
		}
		/// <summary>
		/// Joins two haplotypes locus by locus: h1 gives the first allele, h2 the second.
		/// </summary>
		public Diplotype(Haplotype h1, Haplotype h2)
		{
			if (h1.LocusNo != h2.LocusNo)
				throw new PGException("Diplotype", "(Constructor)", "Invalid haplotypes: unequal length.");
			Genotype[] genotypes = new Genotype[h1.LocusNo];
			for(int i = 0; i < genotypes.Length; i++)
				genotypes[i] = new Genotype(h1[i], h2[i]);
			Assign(genotypes);
		}
		/// <summary>
		/// Trusts the caller's hasMissing flag instead of scanning, so the flag must agree with the
		/// array.
		/// </summary>
		internal Diplotype(Genotype[] genotypes, bool hasMissing)
		{
			this.genotypes = genotypes;
			this.hasMissing = hasMissing;
		}
		public Diplotype RandomMissing(double missingProp)
		{
			// A non-positive proportion returns this same instance, not a copy.
			if (missingProp <= 0)
				return this;
			Genotype[] new_genotypes = new Genotype[genotypes.Length];
			bool new_hasMissing  = hasMissing;
			for(int i = 0; i < LocusNo; i++)
			{
				// Each locus is masked on its own draw; the flag starts from the existing
				// hasMissing, so genotypes that were already missing keep it true.
				if (NStat.NextDouble() <= missingProp)
				{
					new_genotypes[i] = Genotype.Missing;
					new_hasMissing = true;					
				}
				else
					new_genotypes[i] = genotypes[i];
			}
			return new Diplotype(new_genotypes, new_hasMissing);
		}
		public double MissingProportion()
		{
			double missingCount = 0;
			for(int i = 0; i < LocusNo; i++)
				if (genotypes[i].IsMissing)
					missingCount++;

			// With no loci this is 0/0 in double arithmetic, which gives NaN.
			return missingCount/LocusNo;			
		}
		public bool HasMissing
		{
			get { return hasMissing; }
		}
		/// <summary>
		/// Returns true if all the alleles contained in the diplotype are missing.
		/// </summary>
		public bool IsAllMissing()
		{
			for(int i = 0; i < genotypes.Length; i++)
				if (!genotypes[i].IsMissing)
					return false;
			return true;
		}
		public int LocusNo
		{
			get { return genotypes.Length; }
		}
		public int HetCount
		{
			get 
			{
				// Counts the loci whose genotype is not homozygous, once per instance;
				// IsHomozygous is true only when this count is zero.
				if (hetCount == -1)
				{
					hetCount = 0;
					for(int i = 0; i < genotypes.Length; i++)
						if (!genotypes[i].IsHomozygous)
							hetCount++;
				}
				return hetCount;
			}
		}
		public Genotype this[int index]
		{
			get { return genotypes[index]; }
		}
		/// <summary>
		/// Returns the internal array itself, so writes through it change this diplotype without
		/// refreshing hasMissing or the cached counts.
		/// </summary>
		public static implicit operator Genotype[](Diplotype d)
		{
			return d.genotypes;
		}
		public bool IsHomozygous
		{
			get { return HetCount == 0; }
		}
		/// <summary>
		/// Compares genotypes position by position with Genotype.Equals; a null argument, a
		/// non-Diplotype or a different length gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			Diplotype diplotype = obj as Diplotype;
			if (diplotype == null || LocusNo != diplotype.LocusNo)
				return false;
			for(int i = 0; i < genotypes.Length; i++)
				if (!diplotype.genotypes[i].Equals(genotypes[i]))
					return false;
			return true;
		}
		public bool EqualsIgnoreMissing(Diplotype d)
		{
			if (LocusNo != d.LocusNo)
				return false;
			for(int i = 0; i < LocusNo; i++)
				if (!genotypes[i].EqualsIgnoreMissing((object) d.genotypes[i]))
					return false;
			return true;
		}
		public override int GetHashCode()
		{
			if (hashCode == -1)
			{
				// Sorts the two alleles of each locus before hashing, so allele order does not
				// change the hash: loci (2,1) and (1,2) both contribute 1,2.
				int[] alleles = new int[genotypes.Length*2];
				for(int i = 0; i < genotypes.Length; i++)
				{
					int l1 = genotypes[i].First;
					int l2 = genotypes[i].Second;
					Functions.Sort(ref l1, ref l2);
					alleles[2*i] = l1;
					alleles[2*i+1] = l2;
				}
				hashCode = Functions.GetHashCode(alleles);
			}				
			return hashCode;
		}
		public int CompareTo(object other)
		{
			// The cast throws InvalidCastException for a non-Diplotype argument; a shorter
			// diplotype sorts first, otherwise the first genotype that differs decides.
			Diplotype diplotype = (Diplotype) other;
			if (LocusNo != diplotype.LocusNo)
				return LocusNo - diplotype.LocusNo > 0 ? 1 : -1;
			for(int i = 0; i < genotypes.Length; i++)
			{
				int value = genotypes[i].CompareTo(diplotype.genotypes[i]);
				if (value != 0)
					return value;
			}
			return 0;
		}
		public IEnumerator GetEnumerator()
		{
			return genotypes.GetEnumerator();
		}
		public int Length
		{
			get {return genotypes.Length;}
		}
		public override string ToString()
		{
			return Functions.ToString((ICollection) genotypes, Constants.Tab);
		}
		public string ToString(string linker)
		{
			return Functions.ToString((ICollection) genotypes, linker);
		}
		public string ToString(LocusInfo[] lInfo, string linker)
		{
			string[] temp = new string[genotypes.Length];
			for(int i = 0; i < temp.Length; i++)
				temp[i] = lInfo[i][genotypes[i]];
			return Functions.ToString(temp, linker);
		}
		public Diplotype SubDiplotype(int[] iArray)
		{
			Genotype[] new_genotypes = new Genotype[iArray.Length];
			for(int i = 0; i < new_genotypes.Length; i++)
				new_genotypes[i] = genotypes[iArray[i]];
			// Goes through Assign, so hasMissing reflects only the chosen loci; the indices may
			// repeat loci or reorder them.
			return new Diplotype(new_genotypes);
		}
		public Haplotype GetComplement(Haplotype hap)
		{
			if (hap.LocusNo != LocusNo)
				throw new PGException("Diplotype", "GetComplement", "Invalid haplotype: unequal length.");
			int[] iArray = new int[LocusNo];
			bool hasMissing =false;
			for(int i = 0; i < iArray.Length; i++)
			{
				// A NaN complement at any locus means hap cannot pair with this diplotype, so the
				// whole result becomes Haplotype.NaN.
				iArray[i] = genotypes[i].GetComplement(hap[i]);
				if (Allele.IsNaN(iArray[i]))
					return Haplotype.NaN;
				if (Allele.IsMissing(iArray[i]))
					hasMissing = true;
			}
			return new Haplotype(iArray, hasMissing);
		}
		public Haplotype[] GetComplementList(Haplotype hap, int[] alleleNumberList)
		{
			if (hap.LocusNo != LocusNo || alleleNumberList.Length != LocusNo)
				throw new PGException("Diplotype", "GetComplementList", "Invalid arguments: unequal length.");

			ArrayList arrList = new ArrayList();

			int[][] gList = new int[LocusNo][];
			int[] countArray = new int[LocusNo];

			for(int i = 0; i < countArray.Length; i++)
			{
				// If any locus has no candidate complement allele, no haplotype can pair with hap,
				// so an empty array is returned.
				gList[i] = genotypes[i].GetComplementList(hap[i], alleleNumberList[i]);
				if (gList[i].Length == 0)
					return new Haplotype[0];
				countArray[i] = gList[i].Length;
			}
			Combination comb = new Combination(countArray);
			// Each index vector picks one candidate per locus; those alleles form one haplotype,
			// which is marked as missing if any of its alleles is missing.
			foreach(int[] iArray in comb)
			{
				int[] aArray = new int[LocusNo];
				bool hasMissing = false;
				for(int i = 0; i < aArray.Length; i++)
				{
					aArray[i] = gList[i][iArray[i]];
					if (Allele.IsMissing(aArray[i]))
						hasMissing = true;
				}
				arrList.Add(new Haplotype(aArray, hasMissing));
			}
			return (Haplotype[]) arrList.ToArray(typeof(Haplotype));
		}
		public Haplotype GetHaplotype(int[] iArray)
		{
			if (iArray.Length != LocusNo)
				throw new PGException("Diplotype", "GetHaplotype", "Invalid binary array: unequal length.");
			int[] hArray = new int[LocusNo];
			for(int i = 0; i < hArray.Length; i++)
				hArray[i] = iArray[i] == 0 ? genotypes[i].First : genotypes[i].Second;
			return new Haplotype(hArray);
		}
		public object Clone()
		{
			Diplotype new_dip = new Diplotype();
			// The hash carries over because the genotypes are the same, while hetCount stays -1
			// and is recounted on demand.
			new_dip.hashCode = hashCode;
			new_dip.genotypes = new Genotype[genotypes.Length];
			for(int i = 0; i < genotypes.Length; i++)
				new_dip.genotypes[i] = genotypes[i];
			new_dip.hasMissing = hasMissing;
			return new_dip;
		}
	}
}

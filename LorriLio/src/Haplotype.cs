/*
 * Represents a haplotype as an array of integer allele codes, one per locus, plus a flag telling
 * whether any code is missing. The public constructor scans for missing codes, while the internal
 * one takes the flag from its callers, Missing and RandomMissing. Equality, ordering and the
 * cached hash all work on the codes, so haplotypes can act as map keys and sort keys.
 * HaplotypePair wraps two haplotypes and records whether they match at every locus.
 */
using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio
{
	/// <summary>
	/// Summary description for Haplotype.
	/// </summary>
	public class Haplotype: IComparable, ICloneable 
	{
		/// <summary>
		/// Has a null allele array and never equals anything under Equals, itself included.
		/// </summary>
		public static readonly Haplotype NaN = new Haplotype();

		private int[] alleles;
		private bool hasMissing; 
		
		public static Haplotype Missing(int locusNo)
		{	int[] alleles = Functions.New(locusNo, Allele.Missing); 
			return new Haplotype(alleles, true);
		}
		
		public bool IsNaN {get {return alleles==null;}}
		#region constructor
		/// <summary>
		/// For NaN haplotype only!
		/// </summary>
		private Haplotype()
		{
		}

		/// <summary>
		/// Keeps the given array rather than copying it.
		/// </summary>
		public Haplotype(int[] alleles)
		{
			this.alleles = alleles;
			hasMissing=false;
			for (int i=0; i<alleles.Length; i++)
				if (Allele.IsMissing(alleles[i]))
				{		hasMissing=true;
						break;
				}
		}

		public static implicit operator int[] (Haplotype h)
		{	return h.alleles;
		}

		/// <summary>
		/// Takes the caller's flag as is, so the flag passed must be true whenever any code is
		/// missing.
		/// </summary>
		internal Haplotype(int[] alleles, bool isMissing)
		{
			this.alleles=alleles;
			this.hasMissing=isMissing;
		}

		/// <summary>
		/// Masks a copy and leaves this haplotype unchanged: each locus becomes missing when its
		/// draw is at or below missingProp. A proportion of zero or less returns this same
		/// instance.
		/// </summary>
		public Haplotype RandomMissing(double missingProp)
		{
			if (missingProp<=0)
				return this;
			int[] allelesCopy = Functions.Copy(alleles);
			bool hasMissing = this.hasMissing;
			for (int i=0; i<LocusNo; i++)
				if (ZALTERO.Statistics.NStat.NextDouble()<=missingProp)
				{
					hasMissing=true;
					allelesCopy[i]=Allele.Missing;
				}
			return new Haplotype(allelesCopy, hasMissing);
		}

		/// <summary>
		/// For example, one missing locus out of four gives 0.25.
		/// </summary>
		public double MissingProportion()
		{	double count=0;
			for (int i=0; i<LocusNo; i++)
				if (Allele.IsMissing(alleles[i]))
					count++;
			return count/LocusNo;
		}

		public bool IsAllMissing()
		{	for (int i=0; i<alleles.Length; i++)
				if (!Allele.IsMissing(alleles[i])) return false;
			return true;
		}
		#endregion

		#region properties & functions
		public bool HasMissing { get { return hasMissing; } }
		public int LocusNo {get {return alleles.Length;}}
		public int this [ int index ] {get {return alleles[index];}}
		public object Clone()
		{
			Haplotype clone = new Haplotype();
			clone.hashCode=hashCode;
			clone.alleles = Functions.Copy(alleles);
			clone.hasMissing=hasMissing;
			return clone;
		}
	
		public override bool Equals(object obj)
		{	Haplotype other = obj as Haplotype;
			if (other==null || this.IsNaN || other.IsNaN) return false;
			if (other.LocusNo!=this.LocusNo) return false;
			for (int i=0; i<alleles.Length; i++)
				if (other.alleles[i]!=alleles[i]) return false;
			return true;
		}

		/// <summary>
		/// Shorter haplotypes sort first; haplotypes of equal length compare at the first differing
		/// code, so [1,2,5] precedes [1,3,0].
		/// </summary>
		public int CompareTo(object other)
		{	Haplotype o = (Haplotype)other;
			if (this.LocusNo != o.LocusNo) return this.LocusNo-o.LocusNo>0? 1: -1;
			for (int i=0; i<alleles.Length; i++)
			{	if (this.alleles[i] == o.alleles[i]) continue;
				if (this.alleles[i]>o.alleles[i]) return 1;
				if (this.alleles[i]<o.alleles[i]) return -1; 
			}
			return 0; // equal
		}

		public IEnumerator GetEnumerator() {return alleles.GetEnumerator();}
		public int Length {get {return alleles.Length;}}
		public bool EqualsIgnoreMissing(Haplotype h)
		{
			if (this.LocusNo != h.LocusNo) return false;
			for (int i=0; i<this.LocusNo; i++)
				if (! Allele.EqualsIgnoreMissing(this.alleles[i], h.alleles[i])) return false;
			return true;
		}
		
		/// <summary>
		/// -1 means the hash is not yet computed; Clone copies the cached value.
		/// </summary>
		int hashCode=-1;
		public override int GetHashCode()
		{
			if (hashCode==-1)
				hashCode=Functions.GetHashCode(alleles);
			return hashCode;
		}
		
		public override string ToString()
		{
			return Functions.ToString(alleles, Constants.Tab);
		}
		
		public string ToString(string linker)
		{	return Functions.ToString(alleles, linker);
		}
		
		public string ToString(LocusInfo[] lInfo, string linker)
		{	string[] strArray=new string[alleles.Length];
			for (int i=0; i<strArray.Length; i++)
				strArray[i]=lInfo[i][ alleles[i] ];
			return Functions.ToString(strArray, linker);
		}
		
		public Haplotype SubHaplotype(int[] iArray)
		{
			return new Haplotype( Functions.SubArray(alleles, new Subset(iArray)));
		}
		
		/// <summary>
		/// Loci 0 to recLocus keep their own codes and the rest are exchanged: with 5 loci and
		/// recLocus 1, h1 becomes h1[0..1] followed by h2[2..4]. Both refs receive new objects and
		/// the old arrays are unchanged; the length is taken from h1.
		/// </summary>
		public static void Recombine(ref Haplotype h1, ref Haplotype h2, int recLocus)
		{	int[] alleles1 = h1.alleles;
			int[] alleles2 = h2.alleles;
			int locusNo = alleles1.Length;
			int after=locusNo-recLocus-1;
			int[] r1 = new int[locusNo];
			int[] r2 = new int[locusNo]; 
			
			Array.Copy(alleles1, 0, r1, 0, recLocus+1);
			Array.Copy(alleles2, 0, r2, 0, recLocus+1);

			Array.Copy(alleles2, recLocus+1, r1, recLocus+1, after);
			Array.Copy(alleles1, recLocus+1, r2, recLocus+1, after);
			h1 = new Haplotype(r1);
			h2 = new Haplotype(r2);
		}
		#endregion
	}
	
	public class HaplotypePair
	{
		public readonly Haplotype First, Second;
		public readonly bool IsHomozygous;
		/// <summary>
		/// Missing codes are compared as plain values, so two missing codes at a locus count as a
		/// match.
		/// </summary>
		public HaplotypePair(Haplotype first, Haplotype second)
		{	this.First=first;
			this.Second = second;
			IsHomozygous=true;
			for (int i=0; i<first.LocusNo; i++)
				if (first[i] != second[i])
				{	IsHomozygous=false;
					break;
				}
		}
		public override String ToString() { return First + ":" + Second;}		
	}
}

/*
 * Wraps one locus value for one sample in one of three forms: a single allele, a genotype pair, or
 * an allele array. Each form is stored with the LocusInfo that turns codes into labels. The form
 * is inferred from sentinel defaults. allele starts at Allele.NaN and genotype at Genotype.NaN, so
 * whichever constructor sets a real value decides IsHaplotypic or IsDiplotypic. If neither is set,
 * the alleles array is used. Equality and hashing both go through ToString, so two cells are equal
 * when their label text matches.
 */
using System;
using System.Text;

using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio
{
	/// <summary>
	/// 1 cell may represent haplotype, diplotype,
	/// or 'amplitype', depending on the component
	/// object(s).
	/// </summary>
	public class PGCell : IComparable
	{
		public PGCell(LocusInfo locusInfo, int allele)
		{
			this.locusInfo = locusInfo;
			this.allele = allele;
		}

		public PGCell(LocusInfo locusInfo, Genotype genotype)
		{
			this.locusInfo = locusInfo;
			this.genotype = genotype;
		}

		public PGCell(LocusInfo locusInfo, int[] alleles)
		{
			this.locusInfo = locusInfo;
			this.alleles = alleles;
		}

		public override bool Equals(object obj)
		{
			// The argument must be a PGCell, otherwise the cast throws.
			return (this.ToString().Equals(((PGCell) obj).ToString()));
		}



		public override int GetHashCode()
		{
			return (this.ToString().GetHashCode());
		}



		public int CompareTo(object obj)
		{
			PGCell c2 = (PGCell) obj;

			// Cells of the same single or pair form compare directly; any other mix compares the
			// sorted allele arrays, so allele order within a cell does not matter.
			if (IsHaplotypic && c2.IsHaplotypic)
				return allele.CompareTo(c2.allele);
			else if (IsDiplotypic && c2.IsDiplotypic)
				return genotype.CompareTo(c2.genotype);
			else
			{
				// Sorting is done on copies because, for the array form, Alleles returns the
				// stored field itself.
				int[] myAlleles = Functions.Copy(Alleles);
				Array.Sort(myAlleles);

				int[] alleleArray = Functions.Copy(c2.Alleles);
				Array.Sort(alleleArray);
				return Functions.Compare(myAlleles, alleleArray);
			}
		}



		public bool IsHaplotypic
		{
			get
			{
				return (allele != LorriLio.Allele.NaN);
			}
		}



		public bool IsDiplotypic
		{
			get
			{
				return (!genotype.IsNaN);
			}
		}

		public bool IsHeterogenous
		{
			get
			{
				if (IsHaplotypic)
					return false;
				else if (IsDiplotypic)
					return !genotype.IsHomozygous;
				else
				{
					// In the array form the cell is heterogeneous if any allele differs from the
					// first; [3,3,4] is true. The array needs at least one element.
					int first = alleles[0];
					for (int i = 1; i < alleles.Length; i++)
						if (alleles[i] != first)
							return true;
					return false;
				}
			}
		}



		public bool IsMissing
		{
			get
			{
				if (IsHaplotypic)
					return LorriLio.Allele.IsMissing(allele);
				else if (IsDiplotypic)
					return genotype.IsMissing;
				else
				{
					// A single missing allele marks the whole array-form cell as missing.
					for (int i = 0; i < alleles.Length; i++)
						if (LorriLio.Allele.IsMissing(alleles[i]))
							return true;
					return false;
				}
			}
		}



		public int Allele
		{
			get
			{
				if (!IsHaplotypic)
					throw new PGException("PGCell", "Allele", "Haplotype data required.");
				return allele;
			}
		}



		public Genotype Genotype
		{
			get
			{
				if (!IsDiplotypic)
					throw new PGException("PGCell", "Genotype", "Genotype data required.");
				return genotype;
			}
		}



		public int[] Alleles
		{
			get
			{
				// Single and pair forms build a new array on each call, while the array form
				// returns the stored array.
				if (IsHaplotypic)
				{
					int[] tmp = new int[1];
					tmp[0] = allele;
					return tmp;
				}
				else if (IsDiplotypic)
				{
					int[] tmp = new int[2];
					tmp[0] = genotype.First;
					tmp[1] = genotype.Second;
					return tmp;
				}
				else return alleles;
			}
		}



		public int Count
		{
			get
			{
				if (IsHaplotypic)
					return 1;
				else if (IsDiplotypic)
					return 2;
				else return alleles.Length;
			}
		}



		public StringPair StringPair
		{
			get
			{
				if (!IsDiplotypic)
					throw new PGException("PGCell", "StringPair", "Genotype data required.");
				// The labels of both alleles are looked up in this cell's LocusInfo.
				return new StringPair(locusInfo[genotype.First], locusInfo[genotype.Second]);
			}
		}



		public string[] ToStringArray()
		{
			int[] alleles = Alleles;
			string[] rtn = new string[alleles.Length];
			for (int i = 0; i < rtn.Length; i++)
				rtn[i] = locusInfo[alleles[i]];
			return rtn;
		}



		public override string ToString()
		{
			return ToString(LorriLio.Genotype.AlleleDelim);
		}



		public string ToString(string alleleDelim)
		{
			if (IsHaplotypic)
				return locusInfo[allele];
			else if (IsDiplotypic)
				return (locusInfo[genotype.First] + alleleDelim + locusInfo[genotype.Second]);
			else
			{
				// Labels are joined with the delimiter placed only between them; codes [0,2] with
				// labels A, C and delimiter "/" give "A/C".
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < alleles.Length; i++)
				{
					sb.Append(locusInfo[alleles[i]]);
					if (i != alleles.Length - 1)
						sb.Append(alleleDelim);
				}
				return sb.ToString();
			}
		}

		public static IntPair GetSharedAlleleCounts(PGCell c1, PGCell c2)
		{
			if (c1.IsHaplotypic && c2.IsHaplotypic)
			{
				// For two single alleles the pair is (shared, distinct in union): equal gives
				// (1,1), different gives (0,2).
				if (c1.allele == c2.allele)
					return new IntPair(1, 1);
				else return new IntPair(0, 2);
			}
			else
			{
				// Duplicates are collapsed in sets before comparing; {1,2} with {2,3} gives (1,3),
				// and homozygous {1,1} with {1,2} gives (1,2).
				Set cellSet = new Set(SetType.HashSet);
				cellSet.AddRange(c1.Alleles);
				Set cellSet2 = new Set(SetType.HashSet);
				cellSet2.AddRange(c2.Alleles);
				int intersectCount = Set.GetIntersectionSize(cellSet, cellSet2);
				return new IntPair(intersectCount, cellSet.Count + cellSet2.Count - intersectCount);
			}
		}

		private int[] alleles;
		private LocusInfo locusInfo;
		/// <summary>
		/// These sentinel values are what IsHaplotypic and IsDiplotypic test, so only the
		/// constructor used overwrites one of them.
		/// </summary>
		private int allele = LorriLio.Allele.NaN;
		private Genotype genotype = LorriLio.Genotype.NaN;
	}
}

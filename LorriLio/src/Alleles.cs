/*
 * Summarises the allele codes observed at one locus. The constructor tallies each non-missing code
 * into a counts array whose length is the number of possible alleles. The accessors derive
 * frequencies, missing counts, positions and the most abundant allele from that tally. The two
 * compression methods drop alleles that never occurred. CompressLocusInfo keeps the labels of
 * observed codes in ascending code order, and CompressAlleles renumbers codes into that same
 * order, so the two together keep codes and labels aligned.
 */
using ZALTERO;

namespace LorriLio
{
	public class Alleles
	{
		/// <summary>
		/// Counts every allele code of aArray; missing codes are skipped, so effCount is the number
		/// of non-missing alleles and alleleNo the number of alleles seen at least once.
		/// </summary>
		public Alleles(int[] aArray, int totalAlleleNo)
		{
			this.aArray = aArray;
			counts = new int[totalAlleleNo];
			foreach (int a in aArray)
				if (!Allele.IsMissing(a))
				{
					// The post-increment tests the old count, so alleleNo grows only the first
					// time a code appears; codes {0,2,2} with totalAlleleNo 3 give counts [1,0,2],
					// alleleNo 2 and effCount 3.
					if (counts[a]++ == 0) alleleNo++;
					effCount++;
				}
		}

		public int[] ToArray()
		{
			return (Functions.Copy(aArray));
		}



		public int[] GetCounts()
		{
			return Functions.Copy(counts);
		}



		public double[] GetFrequencies()
		{
			double[] t = new double[counts.Length];
			for (int i = 0; i < t.Length; i++)
				t[i] = (double) counts[i]/effCount;
			return t;
		}



		public int TotalAlleleNo
		{
			get
			{
				return counts.Length;
			}
		}



		public int AlleleNo
		{
			get
			{
				return alleleNo;
			}
		}



		public int TotalCount
		{
			get
			{
				return aArray.Length;
			}
		}



		public int EffectiveCount
		{
			get
			{
				return effCount;
			}
		}



		public int MissingAlleleCount
		{
			get
			{
				return aArray.Length - effCount;
			}
		}



		public LocusInfo CompressLocusInfo(LocusInfo lInfo)
		{
			if (lInfo.AlleleNo != TotalAlleleNo)
				throw new PGException("LocusInfo", "CompressLocusInfo", "Size does not match for LocusInfo.");
			// When every possible allele was observed, no renumbering is needed and the same
			// LocusInfo object is returned.
			if (TotalAlleleNo == alleleNo) return lInfo;
			else
			{
				string[] newAlleleLabels = new string[alleleNo];

				int count = 0;
				// Observed labels are kept in ascending code order, which is the order
				// CompressAlleles uses for the new codes.
				for (int i = 0; i < counts.Length; i++)
					if (counts[i] > 0)
						newAlleleLabels[count++] = lInfo[i];
				return new LocusInfo(lInfo.Name, alleleNo, newAlleleLabels);
			}

		}



		public int[] CompressAlleles()
		{
			if (TotalAlleleNo == alleleNo)
				return Functions.Copy(aArray);
			else
			{
				int[] compTransform = new int[TotalAlleleNo];
				int count = 0;
				// compTransform maps each observed code to its rank among observed codes; counts
				// [1,0,2] map code 0 to 0 and code 2 to 1.
				for (int i = 0; i < counts.Length; i++)
				{
					if (counts[i] > 0)
					{
						compTransform[i] = count;
						count++;
					}
				}

				int[] compressedAlleles = new int[aArray.Length];
				for (int i = 0; i < compressedAlleles.Length; i++)
					if (aArray[i] == -1)
						compressedAlleles[i] = -1;
					else
						compressedAlleles[i] = compTransform[aArray[i]];
				return compressedAlleles;
			}

		}



		public int GetAllele(int index)
		{
			return aArray[index];
		}



		public double this[int allele]
		{
			get
			{
				// With no non-missing alleles the frequency is reported as zero instead of
				// dividing by zero.
				if (effCount == 0)
					return 0.0;
				else
					return (double) counts[allele]/(double) effCount;
			}
		}



		public int[] GetIndices(int allele)
		{
			// The result is sized from the tally, so allele must be a non-missing code within the
			// counts range.
			int[] rtn = new int[counts[allele]];
			int count = 0;
			for (int i = 0; i < aArray.Length; i++)
				if (aArray[i] == allele)
					rtn[count++] = i;
			return rtn;
		}



		public int GetAlleleCount(int allele)
		{
			// A missing code is answered with the number of missing entries rather than indexing
			// counts.
			if (Allele.IsMissing(allele))
				return MissingAlleleCount;
			else
				return counts[allele];
		}



		public int GetMostAbundentAllele()
		{
			return Functions.MaxIndex(counts);
		}
		
		
				
		private int[] aArray;   // list of all alleles
		private int[] counts;
		private int alleleNo;
		private int effCount;

	}
}

using System;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio
{
	/// <summary>
	/// Parsing, allele counting and sample subsets of a locus.
	/// </summary>
	public partial class Locus
	{
		#region Parse
		/// <summary>
		/// Fills this locus as a diploid one: c1[i] and c2[i] are the two alleles of observation i.
		/// The allele table is built from both columns, and "?" stays missing.
		/// </summary>
		private void Assign(string[] c1, string[] c2, string name)
		{
			if (c1.Length != c2.Length)
				throw new PGException("Locus", "Assign", "Size does not match for the two allele columns of locus:" + name);
			string[] all = new string[c1.Length + c2.Length];
			c1.CopyTo(all, 0);
			c2.CopyTo(all, c1.Length);
			sampleSize = c1.Length;
			isDiplotypic = true;
			isHaplotypic = false;
			locusInfo = new LocusInfo(name, all);
			aArray = new int[2 * sampleSize];
			for (int i = 0; i < sampleSize; i++)
			{
				aArray[2 * i] = locusInfo[c1[i]];
				aArray[2 * i + 1] = locusInfo[c2[i]];
			}
		}

		/// <summary>
		/// Parses a column of cells into a general locus: each cell is split on any char of delims,
		/// so the number of alleles may differ from cell to cell.
		/// </summary>
		public static Locus ParseGeneral(string[] cells, string name, string delims)
		{
			string[][] split = new string[cells.Length][];
			StringList all = new StringList();
			for (int i = 0; i < cells.Length; i++)
			{
				split[i] = Functions.Split(cells[i], delims);
				all.AddRange(split[i]);
			}
			Locus dest = new Locus();
			dest.sampleSize = cells.Length;
			dest.isDiplotypic = false;
			dest.isHaplotypic = false;
			dest.locusInfo = new LocusInfo(name, all.ToArray());
			dest.aArray = new int[all.Count];
			dest.startIndices = new int[cells.Length];
			int k = 0;
			for (int i = 0; i < cells.Length; i++)
			{
				dest.startIndices[i] = k;
				foreach (string s in split[i]) dest.aArray[k++] = dest.locusInfo[s];
			}
			return dest;
		}
		#endregion

		#region Count
		/// <summary>
		/// Counts each allele of the locus over all observations.
		/// </summary>
		/// <param name="sampleSize">The number of non-missing alleles counted.</param>
		/// <param name="found">The number of distinct alleles seen.</param>
		/// <returns>Counts indexed by allele (length Info.AlleleNo).</returns>
		public double[] Count(out int sampleSize, out int found)
		{
			return Count(Functions.Index(this.sampleSize), out sampleSize, out found);
		}

		/// <summary>
		/// Counts each allele of the locus over the given observations.
		/// </summary>
		public double[] Count(int[] assays, out int sampleSize, out int found)
		{
			double[] counts = new double[locusInfo.AlleleNo];
			sampleSize = 0;
			found = 0;
			foreach (int assay in assays)
			{
				int first = GetStart(assay);
				for (int k = first; k < first + GetLength(assay); k++)
				{
					if (Allele.IsMissing(aArray[k])) continue;
					if (counts[aArray[k]] == 0) found++;
					counts[aArray[k]]++;
					sampleSize++;
				}
			}
			return counts;
		}

		/// <summary>
		/// The number of alleles observed at least once.
		/// </summary>
		public int EffectiveAlleleNo { get { return Alleles.AlleleNo; } }

		/// <summary>
		/// Position in aArray of the first allele of an observation.
		/// </summary>
		private int GetStart(int index)
		{
			if (isHaplotypic) return index;
			if (isDiplotypic) return 2 * index;
			return startIndices[index];
		}
		#endregion

		#region Subset
		/// <summary>
		/// Returns a locus of the given observations, in the given order (repeats allowed), sharing
		/// this locus' LocusInfo.
		/// </summary>
		public Locus this[int[] sampleIndices]
		{
			get
			{
				Locus dest = new Locus();
				dest.sampleSize = sampleIndices.Length;
				dest.isDiplotypic = this.isDiplotypic;
				dest.isHaplotypic = this.isHaplotypic;
				dest.locusInfo = this.locusInfo;
				if (IsGeneral) dest.startIndices = new int[sampleIndices.Length];
				IntList list = new IntList();
				for (int i = 0; i < sampleIndices.Length; i++)
				{
					if (IsGeneral) dest.startIndices[i] = list.Count;
					int first = GetStart(sampleIndices[i]);
					for (int k = first; k < first + GetLength(sampleIndices[i]); k++) list.Add(aArray[k]);
				}
				dest.aArray = list.ToArray();
				return dest;
			}
		}
		#endregion
	}
}

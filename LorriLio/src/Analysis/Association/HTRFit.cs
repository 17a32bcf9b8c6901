/*
 * Holds the outcome of one haplotype trend regression fit and turns it into labels and a table.
 * Name joins the locus names with hyphens, HaplotypeNames renders each haplotype against those
 * same loci, and GetDetailTable lays out one row per haplotype. Freqs, Means and Coefficient are
 * read by the same index as Haplotypes.
 */
using System;
using ZALTERO;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;
using ZALTERO.Collections;
using NM=CenterSpace.NMath.Core;

namespace LorriLio.Analysis.Association
{	
	public class HTRFit
	{
		/// <summary>
		/// Locus descriptions used only to build the window name and the haplotype labels.
		/// </summary>
		private LocusInfo[] lInfo;
		public readonly double PValue;
		public readonly double[] Coefficient;
		public readonly double Mean;
		public readonly Haplotype[] Haplotypes;
		public readonly double[] Freqs;
		public readonly double[] Means;
		
		public HTRFit(LocusInfo[] lInfo, double mean, 
			double pValue, double[] coeff, Haplotype[] haps, double[] freqs, double[] means)
		{
			this.lInfo = lInfo;
			this.Mean = mean;
			this.PValue = pValue;
			this.Coefficient = coeff;
			this.Haplotypes = haps;
			this.Freqs = freqs;
			this.Means = means;
		}

		public string Name
		{
			get
			{
				string[] seqNames = new string[lInfo.Length];
				for (int i = 0; i < lInfo.Length; i++) 
					seqNames[i] = lInfo[i].Name;
				return Functions.ToString(seqNames, "-");
			}
		}

		public string[] HaplotypeNames
		{
			get
			{
				string[] haps = new string[Haplotypes.Length];
				for (int i = 0; i < haps.Length; i++)
					haps[i] = Haplotypes[i].ToString(lInfo, "-");
				return haps;
			}
		}
		
		public TableData GetDetailTable()
		{
			TableData table = new TableData();
			table.RowHeader = "Haplotype";
			table.AddColumn(new TDNumericColumn("Frequencey"));
			table.AddColumn(new TDNumericColumn("Mean"));
			table.AddColumn(new TDNumericColumn("Coefficient"));
			// Freqs, Means and Coefficient must each hold at least as many entries as Haplotypes,
			// since all of them are read at index i.
			for (int i = 0; i < this.Haplotypes.Length; i++)				
				table.AddRow(this.Haplotypes[i].ToString(lInfo, "-"),
					Freqs[i], Means[i], this.Coefficient[i]);

			return table;
		}
	}
}

using System;

using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Summary of linkage disequilibrium among multiple loci
	/// </summary>
	public class LociLDSummary
	{
		/// <summary>
		/// The loci
		/// </summary>
		private Loci loci;
		/// <summary>
		/// The type of LD statistic
		/// </summary>
		private LocusPairLDStatType ldType;
		/// <summary>
		/// Whether phase is known
		/// </summary>
		private bool phaseKnown;
		/// <summary>
		/// Whether the statistic should be estimated
		/// </summary>
		private bool estimate;
		/// <summary>
		/// The LD matrix
		/// </summary>
		private Distance ld;
		/// <summary>
		/// Initializes a new LociLDSummary object
		/// </summary>
		/// <param name="loci">The loci in the group</param>
		/// <param name="ldType">The type of LD</param>
		public LociLDSummary(Loci loci,bool phaseKnown,bool estimate,LocusPairLDStatType ldType)
		{
			this.loci=loci;
			this.phaseKnown=phaseKnown;
			this.estimate=estimate;
			this.ldType=ldType;
			// NaN marks a pair not yet computed; the indexer fills each pair on first use.
			this.ld=new Distance(loci.LocusNo);
			ld.Fill(Double.NaN);
		}
		/// <summary>
		/// Initializes a new LociLDSummary object
		/// </summary>
		/// <param name="ldMatrix"></param>
		public LociLDSummary(Distance ldMatrix)
		{
			this.ld=ldMatrix;
			// With no loci, every entry the indexer reads must already be set, because a NaN entry
			// would need loci to compute.
			this.loci=null;
		}	
		/// <summary>
		/// The number of loci in the group
		/// </summary>
		public int LocusNo
		{
			get{return ld.Size;}
		}
		/// <summary>
		/// Returns the LD statistic of the given pair of loci
		/// </summary>
		public double this[int i,int j]
		{
			get
			{
				// The diagonal is always 0 and is never computed or stored.
				if (i==j) return 0;
				if (Double.IsNaN(ld[i,j]))
				{
					PairwiseLD l=new PairwiseLD(loci[i],loci[j],phaseKnown,estimate);
					// The value is stored so that each pair is computed at most once. A statistic
					// that is itself NaN is computed again on every read.
					ld[i,j]=l.GetStatistic(ldType);
				}
				return ld[i,j];
			}
		}
		/// <summary>
		/// Returns the AAC for the most correlated pair
		/// </summary>
		private double GetAC(int[] selected,int u) 
		{
			double max=Double.NegativeInfinity;
			for (int i=0;i<selected.Length;i++)
			{
				double lda=this[selected[i],u];
				if (max<lda) max=lda;
			}
			return max;
		}
		/// <summary>
		/// Gets the AAC after new loci are added into the locus group
		/// </summary>
		/// <param name="selected"></param>
		/// <returns></returns>
		public double GetAAC(int[] selected)
		{
			// When every locus is selected there is nothing left to cover, so the score is 1 by
			// convention. GetMAC does the same.
			if (selected.Length==ld.Size) return 1;
			// reverse holds the indices not in selected. Each one scores its highest LD with any
			// selected locus.
			int[] reverse=Functions.ReverseSelection(this.ld.Size,selected);
			double sum=0;
			for (int i=0;i<reverse.Length;i++)
			{
				double max=GetAC(selected,reverse[i]);
				sum+=max;
			}
			// GetAAC averages those best scores over the unselected loci, while GetMAC takes the
			// smallest.
			return sum/reverse.Length;

		}
		/// <summary>
		/// Gets the MAC after new loci are added into the locus group
		/// </summary>
		/// <param name="selected"></param>
		/// <returns></returns>
		public double GetMAC(int[] selected)
		{
			if (selected.Length==ld.Size) return 1;
			int[] reverse=Functions.ReverseSelection(this.ld.Size,selected);
			double min=Double.PositiveInfinity;
			for (int i=0;i<reverse.Length;i++)
			{
				double max=GetAC(selected,reverse[i]);
				if (min>max) min=max;
			}
			return min;
		}
		/// <summary>
		/// Get the average value of the submodule
		/// </summary> 
		public double GetAverageValue(int start,int length)
		{
			// One locus has no pairs. For length L the block has L*(L-1)/2 pairs, so L=4 gives 6
			// values.
			if (length==1) return 1;
			double[] values=new double[length*(length-1)/2];
			int count=0;
			for (int i=start;i<start+length;i++)
			{
				for (int j=start;j<i;j++)
					values[count++]=this[i,j];
			}
			return Functions.Mean(values);
		}
		/// <summary>
		/// returns the LD distance matrix
		/// </summary>
		/// <returns></returns>
		public Distance LDDistance()
		{
			// This needs the loci constructor, because it reads loci.LocusNo.
			Distance newDistance=new Distance(loci.LocusNo);
			for (int i=0;i<loci.LocusNo;i++)
			{
				for (int j=0;j<i;j++)
				{
					newDistance[i,j]=this[i,j];
				}
			}
			return newDistance;
		}
		/// <summary>
		/// Returns the table of the pairwise LD values
		/// </summary>
		/// <returns></returns>
		public TableData ToTableData()
		{
			TableData table=new TableData();
			Distance twoLocusLD=this.LDDistance();
			for (int i=0;i<twoLocusLD.Size;i++)
			{
				table.AddColumn(new TDNumericColumn(loci[i].Name,twoLocusLD[i],4));
			}
			return table;
		}
	}
}

/*
 * Computes population-specific F-statistics over two levels for FStatsBase. For each locus,
 * Compute fills a stats array of heterozygosity, within-group and between-group mismatch
 * proportions. GetFStatName gives the order of the named statistics, and FOFstats maps each one to
 * a numerator and a denominator read from that array. GetPairwiseFst builds one engine per pair of
 * groups. The array of sums of squares is empty, and the AMOVA members throw.
 */
using System;
using ZALTERO;
using ZALTERO.FO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using ZALTERO.Microsoft;

namespace LorriLio.Analysis.Structure
{
	/// <summary>
	/// Population specific F-Statistics for two levels.
	/// </summary>
	public class TwoLevelPSFStats:FStatsBase
	{
		private Loci loci;
		private Grouping grouping;

		private OtuLevelType otuLevel;
		private bool hwe;

		private int r;
		private string[] otus;


		public TwoLevelPSFStats(Loci loci,Grouping grouping,bool hwe,bool mergeWithinGroup)
		{
			this.loci = loci;
			this.grouping = grouping;
			this.hwe = hwe;
			
			// mergeWithinGroup makes level-3 groups the units instead of level-2 groups; r is
			// their count.
			if(mergeWithinGroup)
				otuLevel = OtuLevelType.Level3;
			else
				otuLevel = OtuLevelType.Level2;

			otus =  grouping.GetOtuList(otuLevel);
			r = grouping.GetOtuNo(otuLevel);


		}

		protected override int LocusNo
		{
			get{return loci.LocusNo;}
		}

		protected override string GetLocusName(int locusIndex)
		{
			return loci[locusIndex].Info.Name;
		}

		protected override int SSNo
		{
			get
			{
				throw new PGException("TwoLevelPSFStats", "SSNo","AMOVA for population specific F-Statistics");
			}
		}


		protected override string GetSSName(int ssIndex)
		{
			throw new PGException("TwoLevelPSFStats", "GetSSName","AMOVA for population specific F-Statistics");
		}


		protected override int StatNo
		{
			get
			{
				// Three overall slots, three per group (Compute writes the first two) and one per
				// unordered pair of groups; for example, r=3 gives 3+9+3=15.
				return 3*r+3+r*(r-1)/2;
			}
		}

		protected override int FStatNo
		{
			get
			{
				// Under HWE only the Beta statistics remain: one overall, one per group and one
				// per pair, so r=3 gives 1+3+3=7 instead of 15.
				if(!hwe)
					return 3*r+3+r*(r-1)/2;
				else
					return r+1+r*(r-1)/2;
			}
		}
		
		protected override string GetFStatName(int fIndex)
		{
			int rem,div;
			IntPair pair;
			if(!hwe)
			{
				if(fIndex==0)
					return "Beta(Overall)";
				else if(fIndex==1)
					return "Alpha(Overall)";
				else if(fIndex==2)
					return "f(Overall)";
				else
				{
					// Indices 3 to 3r+2 cover the groups in threes; for example, fIndex 4 gives
					// div 1 and rem 1, which is Alpha of the first group.
					if(fIndex<3*(r+1))
					{
						rem = fIndex%3;
						div = fIndex/3;
						if(rem==0)
							return "Beta("+otus[div-1]+")";
						else if(rem==1)
							return "Alpha("+otus[div-1]+")";
						else if(rem==2)
							return "f("+otus[div-1]+")";
					}
					else
					{
						pair = NStat.UTAxes(fIndex-3*(r+1));
						return "Beta("+otus[pair.Second]+"/"+otus[pair.First]+")";
					}
				}
			}
			else
			{
				if(fIndex==0)
					return "Beta(Overall)";
				else if(fIndex<r+1)
					return "Beta("+otus[fIndex-1]+")";
				else
				{
					pair = NStat.UTAxes(fIndex-(r+1));
					return "Beta("+otus[pair.Second]+"/"+otus[pair.First]+")";
				}
			}

			return null;
		}

		private double[] GetNC(int[] n)
		{
			// Returns n_j - sum(n^2)/(N*r) per group; for example, n={10,20} and r=2 give N=30 and
			// sum2=500, so nc={1.67,11.67}. An all-zero n gives 0/0, which is NaN.
			double N = 0;
			double sum2 = 0;
			int i;
			for(i=0;i<n.Length;i++)
			{
				N+=n[i];
				sum2+=Functions.Square((double)n[i]);
			}

			double[] nc = new double[n.Length];
			for(int j=0;j<n.Length;j++)
				nc[j] = n[j] - sum2/N/r;
			return nc;
		}

		/// <summary>
		/// Mismatch proportions (Weir and Hill, 2002): for population k, s[3k+3] is the share of
		/// gene pairs from different samples (any two genes under HWE) that carry different
		/// alleles and s[3k+4] the share of heterozygous samples; s[0] and s[1] are their means.
		/// s[3r+3+p] is 1-sum(p_i*p_j) for the population pair p of NStat.UTAxes, and s[2] their
		/// mean. There are no sums of squares.
		/// </summary>
		protected override void Compute(int locusIndex,out double[] statsArray,out double[] ssArray)
		{
			Locus locus = loci[locusIndex];
			statsArray = new double[StatNo];
			ssArray = new double[0];
			double[][] p = new double[r][];
			for(int i=0;i<r;i++)
			{
				int n;
				double[] x,het;
				// Below, x[u] is used as the gene count of allele u among k*n genes, and het[u] as
				// the count of heterozygous samples carrying u.
				int k = Count(locus[grouping.GetIndices(otuLevel,i)],out n,out x,out het);
				double match = 0,homozygous = 0;
				p[i] = new double[x.Length];
				for(int u=0;u<x.Length;u++)
				{
					p[i][u] = x[u]/(k*n);
					// x^2-2x+het ordered pairs of genes in different samples share u.
					if(hwe||k==1)
						match += x[u]*(x[u]-1);
					else
						match += x[u]*x[u]-2*x[u]+het[u];
					homozygous += (x[u]-het[u])/2;
				}
				// For diploids, ordered gene pairs from different samples number 4n(n-1). For
				// example, samples AA and AB give x_A=3 and het_A=1, so 4 of the 8 pairs match and
				// s=0.5. One homozygote out of 2 samples then gives s[3i+4]=0.5.
				statsArray[3*i+3] = 1-match/((hwe||k==1) ? k*n*(k*n-1.0) : 4.0*n*(n-1));
				// With one gene per sample there is no within-sample heterozygosity, so this slot
				// copies the group mismatch.
				statsArray[3*i+4] = k==1 ? statsArray[3*i+3] : 1-homozygous/n;
				statsArray[0] += statsArray[3*i+3]/r;
				statsArray[1] += statsArray[3*i+4]/r;
			}
			int pairNo = r*(r-1)/2;
			for(int index=0;index<pairNo;index++)
			{
				IntPair pair = NStat.UTAxes(index);
				double between = 1;
				for(int u=0;u<p[pair.First].Length;u++)
					between -= p[pair.First][u]*p[pair.Second][u];
				statsArray[3*(r+1)+index] = between;
				statsArray[2] += between/pairNo;
			}
		}

		protected override DoubleSummary GetFStatNumFO(int fIndex)
		{
			return new FOFstats(r,fIndex,true,hwe);
		}

		protected override DoubleSummary GetFStatDenomFO(int fIndex)
		{
			return new FOFstats(r,fIndex,false,hwe);
		}

		public static DistanceData GetPairwiseFst(Loci loci,Grouping grouping,bool hwe,bool mergeWithinGroup,bool log)
		{
			OtuLevelType otuLevel;
			if(mergeWithinGroup)
				otuLevel = OtuLevelType.Level3;
			else
				otuLevel = OtuLevelType.Level2;

			int r = grouping.GetOtuNo(otuLevel);
			int n = r*(r-1)/2;
			
			Distance distance = new Distance(r);
			string[] otus = grouping.GetOtuList(otuLevel);

			for(int i=0;i<r;i++)
			{
				for(int j=0;j<i;j++)
				{

					int[] indices = grouping.GetIndices(otuLevel,i,j);
					Loci subloci = loci[SubTableType.SubRows,new Subset(indices)];
					Grouping subg = grouping[new Subset(indices)];
					TwoLevelPSFStats clf = new TwoLevelPSFStats(subloci,subg,hwe,mergeWithinGroup);
					clf.Cache();
					// Each pair is recomputed on a new engine that covers only the two groups'
					// samples. Only the lower triangle j<i is filled, and the log form is infinite
					// when the value is 1.
					distance[i,j] = clf.overall[0];
					if(log)
						distance[i,j] =-1*Math.Log(1-distance[i,j]);

				}
			}

			return new DistanceData("PairwisePSFst",otus,distance);
		}

		private class FOFstats:DoubleSummary
		{
			private int f;
			private int r;
			private bool num;
			private bool hwe;

			public FOFstats(int r,int f,bool num,bool hwe)
			{
				this.f = f;
				this.r = r;
				this.num = num;
				this.hwe = hwe;
			}

			public override string Name
			{
				get
				{
					return "FStatistic";
				}
			}


			public override double Transform(double[] s)
			{
				// Maps fIndex to the stats slot of its statistic. Under HWE, group k's Beta
				// (fIndex k+1) maps to 3k+3 and pair p (fIndex r+1+p) maps to 3r+3+p, which is the
				// non-HWE layout.
				int index = f;
				if(hwe)
					if(index>=r+1)
						index  += 2*(r+1);
					else
						index = 3*index;

				// Slots i that are 2 mod 3 and below 3(r+1) are f, with numerator s[i-2]-s[i-1]
				// over s[i-2]; for example, fIndex 2 gives (s[0]-s[1])/s[0]. Every other slot i
				// gives (s[2]-s[i]) over s[2].
				if((index%3==2)&&index<3*(r+1))
					if(num)
						return s[index-2]-s[index-1];
					else
						return s[index-2];
				else if(num)
					return s[2]-s[index];
				else
					return s[2];
			}
		}

	
	}
}

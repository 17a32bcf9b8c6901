using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;


namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Summary statistics of a single locus
	/// </summary>
	public class LocusSummary
	{
		/// <summary>
		/// The locus of the summary
		/// </summary>
		private Locus locus;	
		/// <summary>
		/// (Cached) Allele number
		/// </summary>
		private int alleleNo;
		/// <summary>
		/// The locus
		/// </summary>
		public Locus Locus
		{
			get{return locus;}
		}
		/// <summary>
		/// Initializes a new LocusSummary object
		/// </summary>
		/// <param name="locus"></param>
		public LocusSummary(Locus locus)
		{
			this.locus=locus;
			// The allele number is read once here; later changes to the locus are not reflected in
			// AlleleNo.
			this.alleleNo=locus.Alleles.AlleleNo;
		}
		/// <summary>
		/// The (observed) genotype number
		/// </summary>
		public int GenotypeNo
		{
			get{return locus.Genotypes.GenotypeNo;}
		}
		/// <summary>
		/// Sample size (No. of individuals)
		/// </summary>
		public int SampleSize
		{
			get{return locus.SampleSize;}
		}
		/// <summary>
		/// Observation No.
		/// </summary>
		public int ObsNo
		{
			get{return locus.ObsNo;}
		}
		/// <summary>
		/// Returns the proportion of major allele
		/// </summary>
		public double MajorAlleleFrequency
		{
			get
			{
				int mostAbundentAllele=locus.Alleles.GetMostAbundentAllele();
				return locus.Alleles[mostAbundentAllele];
			}
		}
		/// <summary>
		/// Estimate the inbreeding coefficient of the locus based on the method in
		/// the paper by Weir and Cockerham(1984)
		/// </summary>
		/// <returns></returns>
		public DoublePair InbreedingCoefficientPair()
		{	
			//Weir's method for inbreeding coefficient
			if (locus.Genotypes.EffectiveCount<=1) 
				return new DoublePair(0,0);
			// These sums follow Weir and Cockerham: a is homozygote excess over expectation, b is
			// observed homozygosity, c is expected homozygosity.
			double a=0;
			double b=0;
			double c=0;
			for (int i=0;i<locus.Info.AlleleNo;i++)
			{
				double alleleFreq=locus.Alleles[i];
				double genotypeFreq=locus.Genotypes[i,i];
				a+=genotypeFreq-alleleFreq*alleleFreq;
				b+=genotypeFreq;
				c+=alleleFreq*alleleFreq;
			}
			// Both terms take the same small-sample correction (1-b)/(2N), with N the effective
			// genotype count.
			double p1=a+(1-b)/(locus.Genotypes.EffectiveCount*2);
			double p2=1-c-(1-b)/(2*locus.Genotypes.EffectiveCount);
			return new DoublePair(p1,p2);
		}
		/// <summary>
		/// The inbreeding coefficient
		/// </summary>
		/// <returns></returns>
		public double InbreedingCoefficient()
		{	
			DoublePair pair=this.InbreedingCoefficientPair();
			// A zero denominator, such as a monomorphic locus, gives 0 instead of a division by
			// zero.
			return (pair.Second==0)?0:pair.First/pair.Second;
		}
		/// <summary>
		/// Maximum Likelihood Estimation of Inbreedig Coefficient
		/// </summary>
		/// <returns></returns>
		public double InbreedingCoefficientMLE()
		{
			int maxIter=500;
			int iter=0;
			double epsilon=0.00001;
			int m=locus.Info.AlleleNo;
			double n=locus.ObsNo;
			double[] alleles=new double[m];
			double[] ft=new double[m];
			double[] ni=new double[m];
			double[] nii=new double[m];
			for (int i=0;i<locus.Info.AlleleNo;i++)
			{
				alleles[i]=locus.Alleles[i];
				ni[i]=locus.Alleles.GetAlleleCount(i);
				nii[i]=locus.Genotypes.GetGenotypeCount(new Genotype(i,i));
			}
			//An initial estimate (using a method of moment estimation)
			double tempF=0;
			for (int i=0;i<m;i++)
			{
				tempF+=nii[i];
				tempF-=n*alleles[i]*alleles[i];
			}
			tempF/=(n*Diversity());
			double[] p=new double[m];
			while(iter<maxIter)
			{
				for (int i=0;i<m;i++)
					p[i]=tempF*nii[i]/(tempF+alleles[i]*(1-tempF));
				double sum=Functions.Sum(p);
				for(int i=0;i<m;i++)
					alleles[i]=(ni[i]-p[i])/(2*n-sum);
				double newF=Functions.Sum(p)/n;
				// Convergence returns the previous estimate, not newF; the two differ by less than
				// epsilon.
				if (Math.Abs(newF-tempF)<epsilon) return tempF;
				tempF=newF;
				iter++;
			}
			// NaN marks a failure to converge within 500 iterations.
			return Double.NaN;
		}
		/// <summary>
		/// Returns the polymorphic index
		/// </summary>
		/// <returns></returns>

		public double PIC()
		{
			// outer sums x_i^2 over all alleles plus 2*x_i^2*x_j^2 over each pair i<j, so PIC = 1
			// - outer.
			double outer=0;
			for (int i=0;i<locus.Info.AlleleNo;i++)
			{
				double xi=locus.Alleles[i];
				outer+=Functions.Square(xi);
				for (int j=i+1;j<locus.Info.AlleleNo;j++)
				{
					double xj=locus.Alleles[j];
					outer+=2*Functions.Square(xi)*Functions.Square(xj);
				}
			}
			return 1-outer;
		}
		/// <summary>
		/// Gets the index of stepwise mutation model
		/// </summary>
		/// <param name="repeatUnitLength">Repeat unit length</param>
		/// <returns></returns>
		public double GetSMMIndex(int repeatUnitLength)
		{
			try
			{
				// A zero repeat length would divide by zero in the modulo below.
				if (repeatUnitLength==0) return Double.NaN;
				IntList list=new IntList();
				foreach(int i in locus)
				{
					int count=0;
					string one=locus.Info[i];
					// "?" and "0" are missing values: they are never a starting allele, but as a
					// partner they always count as a match.
					if (one=="?") continue;
					if (one=="0") continue;
					int n1=int.Parse(one);
					foreach(int j in locus)
					{
						string two=locus.Info[j];
						if (two=="?" ||two=="0") {count++;continue;}
						int n2=int.Parse(two);
						if ((n1-n2)%repeatUnitLength==0) count++;
					}
					list.Add(count);
				}
				int[] countArray=list.ToArray();
				// The largest count of alleles whose size differs by a whole number of repeat
				// units, over the allele count. Any parse failure is caught and returns NaN.
				return (double)Functions.Max(countArray)/(double)(locus.AlleleCount);
			}
			catch(Exception)
			{
				return Double.NaN;
			}
		}
		/// <summary>
		/// Returns the availability of data measured by proportion of non-missing data
		/// </summary>
		/// <returns></returns>
		public double Availability()
		{
			// Availability is the non-missing allele count over all alleles, a value from 0 to 1;
			// MissingProportion is 1 minus it.
			return locus.Alleles.EffectiveCount/(double)locus.AlleleCount;
		}
		/// <summary>
		/// Returns the observed heterozygosity
		/// </summary>
		/// <returns></returns>
		public double Heterozygosity()
		{
			return locus.GetHetCount()/(double)locus.Genotypes.EffectiveCount;
		}

		/// <summary>
		/// Returns the allele No.
		/// </summary>
		public double AlleleNo
		{
			get{return this.alleleNo;}
		}
		/// <summary>
		/// Returns the proportion of missing value
		/// </summary>
		public double MissingProportion
		{
			get{return 1-locus.Alleles.EffectiveCount/(double)locus.AlleleCount;}
		}
		/// <summary>
		/// Gene diversity
		/// </summary>
		/// <returns></returns>
		public double Diversity()
		{
			return locus.Diversity();
		}
		/// <summary>
		/// Returns the unbiased expected heterozygositgy 
		/// </summary>
		/// <returns></returns>
		public double UnbiasedDiversity()
		{
			double f=InbreedingCoefficient();
			// Gene diversity is divided by its expected share (1-(1+f)/N), with N the effective
			// allele count and f from InbreedingCoefficient.
			return locus.Diversity()/(1-(1+f)/locus.Alleles.EffectiveCount);
		}
		/// <summary>
		/// Returns the entropy
		/// </summary>
		/// <returns></returns>
		public double Entropy()
		{
			return locus.Entropy();
		}
		
		/// <summary>
		/// Returns a table describing summary statistics
		/// </summary>
		/// <returns></returns>
		public TableData GetSummaryTable()
		{
			TableData table=new TableData();
			table.RowHeader="Statistic";
			table.AddColumn(new TDNumericColumn("Value",4));
			table.AddRow("Sample#",new double[]{this.SampleSize});
			table.AddRow("Obs#",new double[]{this.ObsNo});
			table.AddRow("Availability",new double[]{this.Availability()});
			table.AddRow("Allele#",new double[]{this.AlleleNo});
			// Heterozygosity and f apply only to diplotypic loci, so haploid data leaves those
			// rows out.
			if (locus.IsDiplotypic)
				table.AddRow("Heterozygosity",new double[]{this.Heterozygosity()});
			table.AddRow("GeneDiversity",new double[]{this.Diversity()});
			table.AddRow("PIC",new double[]{this.PIC()});
			if (locus.IsDiplotypic)
				table.AddRow("f",new double[]{this.InbreedingCoefficient()});			
			return table;
		}
	}
}

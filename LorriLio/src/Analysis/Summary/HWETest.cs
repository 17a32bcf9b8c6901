/*
 * Tests whether one diploid locus fits Hardy-Weinberg proportions, using a Pearson chi-square
 * test, a likelihood-ratio test or an exact test. The constructor drops samples with missing
 * genotypes and compresses the locus once, and every test then reads genotype counts and allele
 * frequencies from that reduced locus. If at most one sample remains or only one allele occurs,
 * each test returns a p-value of 1 without computing.
 */
using System;

using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;
using LorriLio.Analysis.Shared;

namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Hardy-Weinberg Equilibrium Test for single locus
	/// </summary>
	public class HWETest
	{
		private Locus locus;
        private int alleleNo;
		private bool degenerated;
		public HWETest(Locus locus) 
		{
			if(!locus.IsDiplotypic) throw new PGException("HWETest", "(Constructor)", "Genotype data required for HWE test.");
			IntList noMissRows=new IntList(); 
			for(int j=0;j<locus.SampleSize;j++) if(!locus[j].IsMissing) noMissRows.Add(j); 
			this.locus=locus[noMissRows.ToArray()].ToCompressed();
			this.alleleNo=this.locus.Alleles.AlleleNo;
			// The degeneracy check uses the count of kept rows, so a locus with only one complete
			// genotype is degenerate.
			degenerated=(noMissRows.Count<=1||alleleNo==1);
		}

		public int ChiSquareDF 
		{
			get{
                if(degenerated) return 0;
				// With k alleles the test has k(k-1)/2 degrees of freedom; for example, 3 alleles
				// give 3.
				return alleleNo*(alleleNo-1)/2;
			}
		}
		
		public int LRTDF 
		{
			get
			{
				if(degenerated)return 0;
				return alleleNo*(alleleNo-1)/2;
			}
		}
		
		public bool IsDegenerated 
		{
			get{return degenerated;}
		}
		
		/// <summary>
		/// Sums (observed-expected)^2/expected over every genotype, where the expected count is
		/// n*p_i^2 for homozygote i/i and 2*n*p_i*p_j for heterozygote i/j, then returns the upper
		/// tail of the chi-square distribution.
		/// </summary>
		public double GetChiSquarePValue(out int df, out double chiSquare) 
		{
			chiSquare=0; 
			df=ChiSquareDF;
			if(degenerated) return 1.0;
			int obsNo=locus.ObsNo;			
            for(int i=0;i<alleleNo;i++) {
				int i1=locus.Genotypes.GetGenotypeCount(new Genotype(i, i));
				double freqi=locus.Alleles[i];
                chiSquare+=Functions.Square(i1-obsNo*freqi*freqi)/(obsNo*freqi*freqi);
				for(int j=i+1;j<alleleNo;j++) 
				{
					double freqj=locus.Alleles[j];
					int i2=locus.Genotypes.GetGenotypeCount(new Genotype(i, j));
					chiSquare+=Functions.Square(i2-2*obsNo*freqi*freqj)/(2*obsNo*freqi*freqj);
				}
			} 
			ChiSquare c=new ChiSquare(df); 
			return 1-c.CDF(chiSquare);
		}
		
		public double GetLRTPValue(out int df, out double lrtValue) 
		{
			lrtValue=0; 
			df=LRTDF;
			if(degenerated)	return 1.0;
			int obsNo=locus.ObsNo;
			// q01 is the log-likelihood of the counts under the observed genotype frequencies and
			// q02 is the log-likelihood under the Hardy-Weinberg products; genotypes with a zero
			// count add nothing to either sum and are skipped.
			double q01=0;
			for(int i=0;i<alleleNo;i++) {
				for(int j=i;j<alleleNo;j++) {
					Genotype g=new Genotype(i, j); 
					int iobs=locus.Genotypes.GetGenotypeCount(g);
					if(iobs==0) continue;
					double x=locus.Genotypes[g]; 
					q01+=Math.Log(x)*iobs;
				}
			}
			double q02=0;
			for(int i=0;i<alleleNo;i++) {
				for(int j=i;j<alleleNo;j++) {
					Genotype g=new Genotype(i, j); 
					int iobs=locus.Genotypes.GetGenotypeCount(g);
					if(iobs==0) continue; 
					double value=0;
					if(i==j) value=locus.Alleles[i]*locus.Alleles[j];
					else value=2*locus.Alleles[i]*locus.Alleles[j];
					q02+=Math.Log(value)*iobs;						
				}
			}
			lrtValue=-2*(q02-q01);
			ChiSquare c=new ChiSquare(df); 
			return 1-c.CDF(lrtValue);
		}	

		public double GetExactTestPValue(ExactTestParameter etp) 
		{
			if(degenerated) return 1.0;       
			// Row i holds the counts of genotypes i/0 to i/i, which gives the lower-triangular
			// shape the triangle table takes.
			int[][] data=new int[alleleNo][]; 
			for(int i=0; i<data.Length; i++)
			{ 
				data[i]=new int[i+1]; 
				for(int j=0;j<=i;j++) data[i][j]=locus.Genotypes.GetGenotypeCount(new Genotype(i,j));                  
			} 
			TriangleContingencyTable ect=new TriangleContingencyTable(data);
			ect.SetParameter(etp);
			return ect.GetPValue(etp.Method);
		}
    }
}

using System;
using ZALTERO;
using VELMERIX;

namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// Summary statistics of biallelic LD analysis.
	/// </summary>
	public partial class BiallelicLD
	{
		/// <summary>
		/// Counts the biallelic attributes of two-locus genotypes.
		/// </summary>
		/// <param name="l1">The first locus</param>
		/// <param name="l2">The second locus</param>
		/// <param name="a1">The first allele index of sample at the first locus</param>
		/// <param name="b1">The second allele index of sample at the second locus</param>
		/// <param name="phaseKnown">Is the phase known explicitly?</param>
		/// <returns></returns>
		/// <remarks>
		/// (value[0], value[1], ..., value[7], value[8]) represents the liklihood of the phases:
		/// 
		/// a1 / a1   b1 / b1
		/// a1 / b2   b1 / b2
		/// a1 / a1   b2 / b2   
		/// a2 / a1   b1 / b1   
		/// a2 / a1   b2 / b1   
		/// a2 / a1   b2 / b2   
		/// a2 / a2   b1 / b1   
		/// a2 / a2   b1 / b2   
		/// a2 / a2   b2 / b2
		/// 
		/// Here a1,b1 are the wild type allele, a2,b2 are mutant allele.
		/// </remarks>
		public static double[] Count(Locus l1, Locus l2, int a1, int b1, bool phaseKnown)
		{
			// ToBinary recodes each locus so the chosen allele plays the role of allele 1 and
			// every other allele is lumped together, which lets the nine-cell layout describe one
			// allele pair out of a multi-allelic locus.
			Locus l1_biallelic = l1.ToBinary(a1);
			Locus l2_biallelic = l2.ToBinary(b1);
			return Count(l1_biallelic, l2_biallelic, phaseKnown);
		}

		/// <summary>
		/// Gets the log likelihood.
		/// </summary>
		/// <param name="pAB">The p AB.</param>
		/// <param name="counts">The counts.</param>
		/// <returns></returns>
		public static double GetLogLikelihood(double pAB ,double []counts)
		{
			double
				loglik;
			double
				sum;
			double
				[]copy;
			double
				[]freq;
			double
				pA1, pB1;
			//(value[0], value[1], ..., value[7], value[8]) represents the liklihood of the phases:
			//	
			//	a1 / a1   b1 / b1					0
			//	a1 / b2   b1 / b2					1
			//	a1 / a1   b2 / b2					2
			//	a2 / a1   b1 / b1					3
			//	a2 / a1   b2 / b1					4
			//	a2 / a1   b2 / b2					5
			//	a2 / a2   b1 / b1					6
			//	a2 / a2   b1 / b2					7
			//	a2 / a2   b2 / b2					8
			
			sum=Functions.Sum(counts);
			// The counts are copied before normalising so the caller's array keeps raw counts; the
			// likelihood below still needs the raw counts as weights.
			copy=Functions.Copy(counts);
			Functions.ToFrequency(copy);
			freq=copy;
			
			// Allele frequency of A1: the A1 homozygote rows count fully and the A1/A2 rows count
			// half. For example freq = (0.25,0.1,0.05,0.2,0.1,0.1,0.1,0.05,0.05) gives pA1 = 0.4 +
			// 0.5*0.4 = 0.6.
			pA1=freq[0]+freq[1]+freq[2]+0.5*(freq[3]+freq[4]+freq[5]);
			pB1=freq[0]+freq[3]+freq[6]+0.5*(freq[1]+freq[4]+freq[7]);

			loglik=0;
			// Each term weights a log haplotype frequency by how many copies of that haplotype the
			// unambiguous genotypes carry: two from a double homozygote, one from each single
			// heterozygote.
			loglik+=Math.Log(pAB)*(2*counts[0]+counts[1]+counts[3]);
			loglik+=Math.Log(pA1-pAB)*(2*counts[2]+counts[1]+counts[5]);
			loglik+=Math.Log(pB1-pAB)*(2*counts[6]+counts[3]+counts[7]);
			// The fourth haplotype frequency is derived from the other three, since the four
			// haplotype frequencies sum to 1.
			loglik+=Math.Log(1-pA1-pB1+pAB)*(2*counts[8]+counts[5]+counts[7]);
			// The double heterozygote (row 4) can hold either phase, so its probability is the sum
			// of the two phase probabilities, p11*p22 + p12*p21.
			loglik+=Math.Log(pAB*(1-pA1-pB1+pAB)+(pA1-pAB)*(pB1-pAB))*counts[4];

			// A pAB outside the feasible range sends a log argument negative and the sum becomes
			// NaN; returning MinValue makes such a root lose when roots are compared.
			if(double.IsNaN(loglik))
				return double.MinValue;
			else
				return loglik;
		}

		/// <summary>
		/// Clamps a candidate pAB into the range that keeps all four haplotype frequencies
		/// non-negative, max(0, pA+pB-1) &lt;= pAB &lt;= min(pA, pB). For example pA = 0.7 and pB =
		/// 0.6 give the range [0.3, 0.6].
		/// </summary>
		private static double GetValidRoot(double pAB ,double pA,double pB)
		{
			double
				low,high;

			//returns the root in range [0,1]
			low=Math.Max(0,pA+pB-1);
			high=Math.Min(pA,pB);

			return Math.Max(low,Math.Min(pAB,high));
		}

		/// <summary>
		/// Estimates the haplotype frequency.
		/// </summary>
		/// <param name="counts">The counts.</param>
		/// <returns></returns>
		/// <remarks>
		/// (value[0], value[1], ..., value[7], value[8]) represents the liklihood of the phases:
		/// 
		/// a1/a1   b1/b1					0
		/// a1/b2   b1/b2					1
		/// a1/a1   b2/b2					2
		/// a2/a1   b1/b1					3
		/// a2/a1   b2/b1					4
		/// a2/a1   b2/b2					5
		/// a2/a2   b1/b1					6
		/// a2/a2   b1/b2					7
		/// a2/a2   b2/b2					8
		/// 
		/// Here a1,b1 are the wild type allele, a2,b2 are mutation.
		/// </remarks>
		public static double EstimateHaplotype(double[] counts)
		{
			double
				sum;

			sum=Functions.Sum(counts);

			// With no usable samples the estimate falls back to 0 rather than dividing by zero.
			if(sum==0)
			{
				return 0;
			}
			else if(counts.Length==4)
			{
				//estimate under phase known
				return counts[0]/Functions.Sum(counts);
			}
            else if (counts.Length == 9)
            {
                double
                    []copy;
                //(value[0], value[1], ..., value[7], value[8]) represents the liklihood of the phases:
                //	
                //	a1 / a1   b1 / b1					0
                //	a1 / b2   b1 / b2					1
                //	a1 / a1   b2 / b2					2
                //	a2 / a1   b1 / b1					3
                //	a2 / a1   b2 / b1					4
                //	a2 / a1   b2 / b2					5
                //	a2 / a2   b1 / b1					6
                //	a2 / a2   b1 / b2					7
                //	a2 / a2   b2 / b2					8

                double
                    pA1,pB1,
                    pAll,pAB;

                copy = Functions.Copy(counts);
                Functions.ToFrequency(copy);

                pA1 = copy[0] + copy[1] + copy[2] + 0.5 * (copy[3] + copy[4] + copy[5]);

                // When one locus is monomorphic the phase of every double heterozygote is fixed,
                // so the frequency is read off directly with no cubic to solve. The exact ==
                // comparisons depend on ToFrequency producing exact 0 or 1 sums.
                if (pA1 == 1) //examine monomorphic A1 case
                    return copy[0]+0.5*copy[1];

                if (pA1 == 0) //examine monomorphic A2 case
                    return 0;

                pB1 = copy[0] + copy[3] + copy[6] + 0.5 * (copy[1] + copy[4] + copy[7]);

                if (pB1 == 1) //examine monomorphic B1 case
                    return copy[0] + 0.5 * copy[3];

                if (pB1 == 0) //examine monomorphic B2 case
                    return 0;

                // With no double heterozygotes every haplotype is counted directly, so there is no
                // ambiguity to resolve.
                if (copy[4]==0) //examine linkage equilibrium case
                    return copy[0] + 0.5 * (copy[1] + copy[3]);

                //solution of cubic equation
                //Calculate C00, C01, C10
                pAll = copy[0] + 0.5 * (copy[1] + copy[3]);
                pAB = 0.5 * copy[4];

                double matC00, matC01, matC10,
                    matC2, matC1, matC0, matC3;

                matC00 = 1 - pA1 - pB1;
                matC01 = pA1 * pB1;
                matC10 = pA1 + pB1;

                matC2 = 2.0;
                matC1 = matC00 - matC10 - 2 * pAll - pAB;
                matC0 = matC01 - pAll * matC00 + pAll * matC10 - pAB * matC00;
                matC3 = -1 * pAll * matC01;

                // The cubic can have up to three real roots. Each root is clamped into the
                // feasible range before use.
                double[] roots = ZALTERO.Statistics.NStat.SolveCubic(matC2, matC1, matC0, matC3);
                if (roots.Length == 1)
                    return GetValidRoot(roots[0], pA1, pB1); //adjust (0,1]
                else
                {
                    //have to select the root that maximizes the likelihood
                    double []loglik= new double[roots.Length];
                    int j;

                    for (j = 0; j < loglik.Length; j++)
                    {
                        roots[j] = GetValidRoot (roots[j], pA1, pB1); //adjust (0,1]
                        loglik[j] = GetLogLikelihood(roots[j],counts);
                    }

                    int index = Functions.MaxIndex(loglik);
                    return roots[index];
                }
            }
			else
				throw new PGException("TwoLociHapEstimation", "EstimatePAB", "Invalid arguments.");
		}

		/// <summary>
		/// Estimates the haplotype frequency.
		/// </summary>
		/// <param name="locus1">The first locus.</param>
		/// <param name="locus2">The second locus.</param>
		/// <param name="a1">The first allele index.</param>
		/// <param name="b1">The second allele index.</param>
		/// <param name="phaseKnown">Is the phase known explicitly?</param>
		/// <returns></returns>
		/// <seealso cref="EstimateHaplotype(double[])"/>
		public static double EstimateHaplotype(Locus locus1, Locus locus2, int a1, int b1, bool phaseKnown)
		{
			double[]
			counts=Count(locus1,locus2,a1,b1,phaseKnown);

			return EstimateHaplotype(counts);
		}

		/// <summary>
		/// Finds out the correlation of biallelic loci.
		/// </summary>
		/// <param name="locus1">The first locus.</param>
		/// <param name="locus2">The second locus.</param>
		/// <param name="a1">The first allele index.</param>
		/// <param name="b1">The second allele index.</param>
		/// <param name="phaseKnown">
		/// True if phase known, false unknown;
		/// --ignored when the two loci are haplotypic;
		/// --ignored when the two diplotypes are biallelec and HWE is assumed.
		/// </param>
		/// <param name="assumeHWE">
		/// True if to assume HWE, false not;
		/// --ignored when the two loci are haplotypic;
		/// --ignored when the two diplotypes are biallelec and phase known.
		/// </param>
		/// <returns></returns>
		/// <seealso cref="GetCorrelation(Locus, Locus, bool, bool)"/>
		/// <remarks>
		/// Let counts_dip is the counts ignoring the phases in HWE, and
		/// p_dip = counts_dip[0]/Functions.Sum(counts_dip), then
		/// corr.estimate=
		/// (p_dip - (counts_dip[0]+0.5*counts_dip[1])/Functions.Sum(counts_dip) * (counts_dip[0]+0.5*counts_dip[2])/Functions.Sum(counts_dip))
		///  / sqrt((counts_dip[0]+0.5*counts_dip[1])/Functions.Sum(counts_dip) 
		///        *(1-(counts_dip[0]+0.5*counts_dip[1])/Functions.Sum(counts_dip))
		///        *(counts_dip[0]+0.5*counts_dip[2])/Functions.Sum(counts_dip)
		///        *(1-(counts_dip[0]+0.5*counts_dip[2])/Functions.Sum(counts_dip))));
		///
		/// corr.empirical=
		/// p/ sqrt(((counts[0]+counts[1]+counts[2]+0.5*(counts[3]+counts[4]+counts[5]))/Functions.Sum(counts)
		///    *(counts[0]+counts[3]+counts[6]+0.5*(counts[1]+counts[4]+counts[7]))/Functions.Sum(counts))
		///   *(counts[0]+counts[3]+counts[6])/Functions.Sum(counts)
		///    *(counts[0]+counts[1]+counts[2])/Functions.Sum(counts));
		///
		/// where 
		/// p=(2*counts[0]+counts[1]+counts[3]+0.5*counts[4])/Functions.Sum(counts)-
		///   2*
		///   (counts[0]+counts[1]+counts[2]+0.5*counts[3]+0.5*counts[4]+0.5*counts[5])/Functions.Sum(counts)
		///  *(counts[0]+counts[3]+counts[6]+0.5*counts[1]+0.5*counts[4]+0.5*counts[7])/Functions.Sum(counts);
		/// </remarks>
		public static double GetCorrelation(Locus locus1, Locus locus2, int a1, int b1, bool phaseKnown,bool assumeHWE)
		{
			bool
				locus1HapLocus=locus1.IsHaplotypic;
			bool
				locus2HapLocus=locus2.IsHaplotypic;

			// The HWE branch runs when both loci are haplotypic, or when both are diplotypic and
			// either the phase is known or HWE is assumed. A mixed pair fails both branches and
			// throws.
			if (locus1HapLocus && locus2HapLocus ||
			     (locus1.IsDiplotypic && locus2.IsDiplotypic) && (phaseKnown || assumeHWE))
			{
				double
					p;
				double
					pA, pB;
				double[]
					counts;

				// Unknown phase under HWE goes through the haplotype estimate on the nine genotype
				// counts; otherwise the four haplotype counts (A1B1, A1B2, A2B1, A2B2) are read
				// directly.
				if (!(locus1HapLocus && locus2HapLocus) && !phaseKnown)
				{
					counts = Count(locus1, locus2, a1, b1, false);
					p=EstimateHaplotype(counts);
					pA=(counts[0]+counts[1]+counts[2]+0.5*(counts[3]+counts[4]+counts[5]))/Functions.Sum(counts);
					pB=(counts[0]+counts[3]+counts[6]+0.5*(counts[1]+counts[4]+counts[7]))/Functions.Sum(counts);
				}
				else
				{
					counts=Count(locus1,locus2,a1,b1,true);
					p=counts[0]/Functions.Sum(counts);
					pA=(counts[0]+counts[1])/Functions.Sum(counts);
					pB=(counts[0]+counts[2])/Functions.Sum(counts);
				}

				// The correlation is NaN or infinite when either locus is monomorphic, because the
				// denominator is then 0.
				return (p-pA*pB)/Math.Sqrt(pA*pB*(1-pA)*(1-pB));
			}
			else if(locus1.IsDiplotypic && locus2.IsDiplotypic)//phaseKnown==false && assumeHWE==false
			{
				double
					p;
				double
					p1, p2;
				double
					sigma1,sigma2,sigma12;
				double[]
					counts;

				// Without phase or HWE the nine-cell genotype table is used directly: a composite
				// covariance scaled by per-locus variances that include a Hardy-Weinberg deviation
				// term.
				counts=Count(locus1,locus2,a1,b1,false);
				
				sigma1=Functions.Sum(counts);
				sigma2=counts[0]+counts[1]+counts[2]+0.5*counts[3]+0.5*counts[4]+0.5*counts[5];
				sigma12=counts[0]+counts[3]+counts[6]+0.5*counts[1]+0.5*counts[4]+0.5*counts[7];

				p=(2*counts[0]+counts[1]+counts[3]+0.5*counts[4])/sigma1-2*sigma2/sigma1*sigma12/sigma1;
				
				p1=sigma2/sigma1;
				p2=sigma12/sigma1;
				
				// Each factor is pA(1-pA) plus the deviation of the A1 homozygote frequency from
				// pA².
				return p/Math.Sqrt((p1-2*p1*p1+(counts[0]+counts[1]+counts[2])/sigma1)
					*(p2-2*p2*p2+(counts[0]+counts[3]+counts[6])/sigma1));
			}
			else
				throw new PGException("BiallelicLD","GetCorrelation","Invalid arguments.");
		}

		/// <summary>
		/// Finds out the correlation of biallelic loci, assuming allele indexes are both 0, 
		/// namely, allelic, wild allele.
		/// </summary>
		/// <param name="locus1">The first locus.</param>
		/// <param name="locus2">The second locus.</param>
		/// <param name="phaseKnown">
		/// True if phase known, false unknown;
		/// --ignored when the two loci are haplotypic;
		/// --ignored when the two diplotypes are biallelic and HWE is assumed.
		/// </param>
		/// <param name="assumeHWE">
		/// True if to assume HWE, false not;
		/// --ignored when the two loci are haplotypic;
		/// --ignored when the two diplotypes are biallelic and phase known.
		/// </param>
		/// <returns></returns>
		/// <seealso cref="GetCorrelation(Locus, Locus, int, int, bool, bool)"/>
		public static double GetCorrelation(Locus locus1, Locus locus2, bool phaseKnown,bool assumeHWE)
		{
			// Allele index 0 is used at both loci.
			return GetCorrelation(locus1,locus2,0,0,phaseKnown,assumeHWE);
		}
	}
}

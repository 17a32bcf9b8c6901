using System;
using ZALTERO;
using VELMERIX;
using LorriLio.Analysis.Shared;

namespace LorriLio.Analysis.Summary
{
	/// <summary>
	/// PairwiseLD can be used to calulate linkage disequilibrium (LD) between a pair of loci.
	/// </summary>
	public partial class PairwiseLD
	{
		private Locus
			locus1;
		private Locus
			locus2;
		private bool
			degenerated;
		private bool
			phaseKnown;
		private bool
			estimate;
		private int
			locus1AlleleNo;
		private int
			locus2AlleleNo;
		private double[]
			pA;
		private double[]
			pB;
		private double[,]
			pAB;

		/// <summary>
		/// Constructor of PairwiseLD.
		/// 
		/// PRECONDITION:
		/// 
		/// locus1.SampleSize==locus2.SampleSize
		/// not locus1.IsGeneral and not locus2.IsGeneral
		/// locus1.IsHaplotypic==locus2.IsHaplotypic
		/// locus1.AlleleCount>0 and locus2.AlleleCount>0
		/// </summary>
		/// <param name="locus1">The first locus.</param>
		/// <param name="locus2">The second locus.</param>
		/// <param name="phaseKnown">
		/// Is the phase known explicitly? 
		/// --ignored when the two diplotypes are loci and estimate is false. 
		/// </param>
		/// <param name="estimate">
		/// Get haplotype frequency estimate of the pair loci
		/// --ignored when the two loci are haplotypic.
		/// </param>
		/// <seealso cref="PairwiseLD"/>
		public PairwiseLD(Locus locus1,Locus locus2,bool phaseKnown, bool estimate)
		{
			if(locus1.SampleSize!=locus2.SampleSize) 
				throw new PGException("PairwiseLD","(Constructor)","Invalid argument.");

			if(locus1.IsGeneral || locus2.IsGeneral)
				throw new PGException("PairwiseLD","(Constructor)",
					"Invalid locus - neither haplotypic nor diplotypic!");

			if(locus1.IsHaplotypic!=locus2.IsHaplotypic)
				throw new PGException("PairwiseLD","(Constructor)",
					"Invalid locus pair - one is haplotypic and one is diplotypic");

			// Samples missing an allele at either locus are dropped from both loci, so the two
			// loci stay aligned sample by sample and the sizes stay equal.
			if(locus1.Alleles.MissingAlleleCount==0 && locus2.Alleles.MissingAlleleCount==0)
			{
				this.locus1=locus1;
				this.locus2=locus2;
			}
			else
			{
				//remove individuals with missing alleles for either locus.
				ZALTERO.Collections.IntList
					indexes;

				indexes = new ZALTERO.Collections.IntList();
				for(int i=0;i<locus1.SampleSize;i++)
					if(!locus1[i].IsMissing && !locus2[i].IsMissing) 
						indexes.Add(i);
				int
					[] sampleIndex = indexes.ToArray();
				// ToCompressed on the subset is what Info.AlleleNo is read from next, so allele
				// counts reflect only the kept samples.
				this.locus1 = locus1[sampleIndex].ToCompressed();
				this.locus2 = locus2[sampleIndex].ToCompressed();
			}

			locus1AlleleNo=this.locus1.Info.AlleleNo;
			locus2AlleleNo=this.locus2.Info.AlleleNo;

			// Degenerate means at most one sample left, or a monomorphic locus. In that case pA,
			// pB and pAB are never allocated and every statistic returns NaN or 0 instead of
			// indexing them.
			degenerated=(this.locus1.SampleSize<=1 || locus1AlleleNo==1 || locus2AlleleNo==1);
            this.phaseKnown=phaseKnown;
			this.estimate = estimate;

			if(!degenerated)
			{
				pA=new double[Locus1AlleleNo];
				for(int i=0;i<pA.Length;i++)
					pA[i]=this.locus1.Alleles[i];

				pB=new double[Locus2AlleleNo];
				for(int i=0;i<pB.Length;i++)
					pB[i]=this.locus2.Alleles[i];

				// Neither estimate nor phase: pAB is half the composite A1B1 count per genotype.
				// GetD then doubles D to obtain the composite disequilibrium.
				if (!estimate && !phaseKnown)
				{
					pAB=new double[Locus1AlleleNo,Locus2AlleleNo];
					for(int i=0;i<locus1AlleleNo;i++)
					{
						for(int j=0;j<locus2AlleleNo;j++)
						{
							double
								[]counts;
							double
								numHaplotypesA1B1;							
							
							counts=BiallelicLD.Count(this.locus1,this.locus2,i,j,false);
							// A double heterozygote contributes half a haplotype here because its
							// phase is unknown.
							numHaplotypesA1B1=2*counts[0]+counts[1]+counts[3]+0.5*counts[4];
							
							pAB[i,j]=0.5*numHaplotypesA1B1/Functions.Sum(counts);
						}
					}
				}
				else if (locus1AlleleNo == 2 && locus2AlleleNo == 2)
				{
					pAB=new double[2,2];
                    double[] counts;
                    // Two alleles at each locus: one pAB estimate fixes the whole 2x2 table
                    // through the marginals, so the rows and columns sum to pA and pB exactly.
                    counts = BiallelicLD.Count(this.locus1, this.locus2, phaseKnown);
                    pAB[0, 0] = BiallelicLD.EstimateHaplotype(counts);
                    pAB[0, 1] = pA[0] - pAB[0, 0];
                    pAB[1, 0] = pB[0] - pAB[0, 0];
                    pAB[1, 1] = 1 + pAB[0, 0] - pA[0] - pB[0];

				}
                else if (phaseKnown)
                {
                    pAB = new double[Locus1AlleleNo, Locus2AlleleNo];
                    for (int i = 0; i < Locus1AlleleNo; i++)
                    {
                        for (int j = 0; j < Locus2AlleleNo; j++)
                        {
                            double[] counts;

                            // Phase known with more alleles: each cell is counted directly from
                            // the binary recoding of alleles i and j.
                            counts = BiallelicLD.Count(this.locus1, this.locus2, i, j, true);
                            pAB[i, j] = BiallelicLD.EstimateHaplotype(counts);
                        }
                    }
                }
                else
                {
					pAB = new double[Locus1AlleleNo,Locus2AlleleNo];
					Locus[]
						loci = {this.locus1 , this.locus2};
					UnrelatedHE
						he;

					// Multi-allelic loci with unknown phase use a full haplotype estimation, and
					// the frequencies are read back by allele index pair.
					he = new UnrelatedHE(new Loci(loci));
					he.Estimate(Logger.Empty);

					for(int i=0;i<locus1AlleleNo;i++)
					{
						for(int j=0;j<locus2AlleleNo;j++)
						{	
							Haplotype
								hap;
							hap=new Haplotype(new int[] {i,j});
							pAB[i,j] = he.GetFrequency(hap);
						}
					}
				}
			}			
		}
		
		/// <summary>
		/// Determines whether the input data are degenerated.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if data are degenerated; otherwise, <c>false</c>.
		/// </value>
		public bool IsDegenerated
		{
			get
			{
				return degenerated;
			}
		}

		/// <summary>
		/// Gets the number of alleles in locus 1.
		/// </summary>
		/// <value>The number of alleles in locus 1.</value>
		public int Locus1AlleleNo
		{
			get
			{
				return locus1AlleleNo;
			}
		}

		/// <summary>
		/// Gets the label of the specified allele in locus 1.
		/// </summary>
		/// <param name="alleleIndex">Index of the allele.</param>
		/// <returns></returns>
		public string GetLocus1AlleleLabel(int alleleIndex)
		{
			return locus1.Info[alleleIndex];
		}

		/// <summary>
		/// Gets the label of the specified allele in locus 2.
		/// </summary>
		/// <param name="alleleIndex">Index of the allele.</param>
		/// <returns></returns>
		public string GetLocus2AlleleLabel(int alleleIndex)
		{
			return locus2.Info[alleleIndex];
		}

		
		/// <summary>
		/// Gets the number of alleles in locus 2.
		/// </summary>
		/// <value>The number of alleles in locus 2.</value>
		public int Locus2AlleleNo
		{
			get
			{
				return locus2AlleleNo;
			}
		}

		/// <summary>
		/// Gets the haplotype frequency of allele pair i and j, respectively from locus 1 and locus 2,
		/// 
		/// PRECONDITION:
		/// 
		/// not Degenerated and (HWEAssumed or phaseKnown)
		/// 
		/// and i and j are in proper range:
		/// 
		/// 0&lt;=i&lt;Locus1AlleleCount
		/// 0&lt;=j&lt;Locus2AlleleCount
		/// </summary>
		/// <param name="i">Allele index in locus 1, starting from 0</param>
		/// <param name="j">Allele index in locus 2, starting from 0</param>
		/// <returns>The haplotype frequency itself.</returns>
		/// <remarks>PRECONDITION.</remarks>
		public double GetP(int i,int j)
		{
			if(degenerated)
				return double.NaN;
			else
			{
				// In composite mode pAB holds half composite counts, not haplotype frequencies, so
				// P and the statistics built on it are refused.
				if (!estimate && !phaseKnown)
					throw new PGException("PairwiseLD","GetP","Haplotype frequency can not be calculated if HWE is not asssumed.");

				return pAB[i,j];
			}
		}

		/// <summary>
		/// Gets the linkage disequilibrium coefficient D of allele i and j, respectively from locus 1 and locus 2,
		/// 
		/// PRECONDITION:
		/// 
		/// not Degenerated
		/// 
		/// and i and j are in proper range:
		/// 
		/// 0&lt;=i&lt;Locus1AlleleCount
		/// 0&lt;=j&lt;Locus2AlleleCount
		/// </summary>
		/// <param name="i">Allele index in locus 1, starting from 0</param>
		/// <param name="j">Allele index in locus 2, starting from 0</param>
		/// <returns>The LD coefficient of D of allele i and j.</returns>
		/// <remarks>PRECONDITION.</remarks>
		public double GetD(int i, int j)
		{
			if (degenerated)
				return double.NaN;
			else
			{
				double
					d;

				d = pAB[i, j] - pA[i] * pB[j];

				// Doubling undoes the 0.5 scaling in the composite pAB. GetDPrime halves it again.
				if(!estimate && !phaseKnown) 
					d*=2;

				return d;			
			}
		}
		
		/// <summary>
		/// Gets the linkage disequilibrium coefficient R of allele i and j, respectively from locus 1 and locus 2,
		/// 
		/// PRECONDITION:
		/// 
		/// not Degenerated
		/// 
		/// and i and j are in proper range:
		/// 
		/// 0&lt;=i&lt;Locus1AlleleCount
		/// 0&lt;=j&lt;Locus2AlleleCount
		/// </summary>
		/// <param name="i">Allele index in locus 1, starting from 0</param>
		/// <param name="j">Allele index in locus 2, starting from 0</param>
		/// <returns>The LD coefficient of R of allele i and j.</returns>
		/// <remarks>PRECONDITION.</remarks>
		public double GetR(int i, int j)
		{
			if (degenerated)
				return double.NaN;
			else
			{
				double
					D;

				D=GetD(i,j);

				if(!estimate && !phaseKnown)
				{
					double
						Dvar1,Dvar2;
					
					Dvar1=locus1.GetDisequilibrium(i);
					Dvar2=locus2.GetDisequilibrium(j);

					// In composite mode each variance gains the per-locus Hardy-Weinberg
					// disequilibrium term.
					return D/Math.Sqrt((pA[i]*(1-pA[i])+Dvar1)*(pB[j]*(1-pB[j])+Dvar2));
				}
				else
					return D/
						Math.Sqrt(pA[i]*(1-pA[i])*pB[j]*(1-pB[j]));
			}
		}

		/// <summary>
		/// Gets the linkage disequilibrium coefficient R^2 of allele i and j, respectively from locus 1 and locus 2,
		/// 
		/// PRECONDITION:
		/// 
		/// not Degenerated
		/// 
		/// and i and j are in proper range:
		/// 
		/// 0&lt;=i&lt;Locus1AlleleCount
		/// 0&lt;=j&lt;Locus2AlleleCount
		/// </summary>
		/// <param name="i">Allele index in locus 1, starting from 0</param>
		/// <param name="j">Allele index in locus 2, starting from 0</param>
		/// <returns>The LD coefficient of R^2 of allele i and j.</returns>
		/// <remarks>PRECONDITION.</remarks>
		public double GetRSquare(int i, int j)
		{
			if (degenerated)
				return double.NaN;
			else
			{
				double
					D;

				D=GetD(i,j);

				if(!estimate && !phaseKnown)
				{
					double
						Dvar1,Dvar2;
					
					Dvar1=locus1.GetDisequilibrium(i);
					Dvar2=locus2.GetDisequilibrium(j);

					return D*D/((pA[i]*(1-pA[i])+Dvar1)*(pB[j]*(1-pB[j])+Dvar2));
				}
				else
					return D*D/
						(pA[i]*(1-pA[i])*pB[j]*(1-pB[j]));
			}
		}

		/// <summary>
		/// Gets the population difference d of allele i and j, respectively from locus 1 and locus 2,
		/// 
		/// PRECONDITION:
		/// 
		/// not Degenerated and (HWEAssumed or phaseKnown)
		/// 
		/// and i and j are in proper range:
		/// 
		/// 0&lt;=i&lt;Locus1AlleleCount
		/// 0&lt;=j&lt;Locus2AlleleCount
		/// </summary>
		/// <param name="i">Allele index in locus 1, starting from 0</param>
		/// <param name="j">Allele index in locus 2, starting from 0</param>
		/// <returns>The population difference of allele i and j.</returns>
		/// <remarks>PRECONDITION.</remarks>
		public double GetDelta(int i,int j)
		{
			if (degenerated)
				return double.NaN;
			else
			{
				if (!estimate && !phaseKnown)
					throw new PGException("PairwiseLD","GetDelta","Delta can not be calculated if HWE is not asssumed.");

				double
					d;
				double
					pAb; //p(A,bar(B))

				d=GetD(i,j);
				// pAb is the frequency of the haplotype pairing the other allele at locus 1 with
				// the other allele at locus 2: 1 - pA - pB + pAB.
				pAb=1-pA[i]-pB[j]+pAB[i,j];

				return d/((1-pA[i])*pAb);
			}
			
		}

		/// <summary>
		/// Gets the normalized population difference d of allele i and j, respectively from locus 1 and locus 2,
		/// 
		/// PRECONDITION:
		/// 
		/// not Degenerated and (HWEAssumed or phaseKnown)
		/// 
		/// and i and j are in proper range:
		/// 
		/// 0&lt;=i&lt;Locus1AlleleCount
		/// 0&lt;=j&lt;Locus2AlleleCount
		/// </summary>
		/// <param name="i">Allele index in locus 1, starting from 0</param>
		/// <param name="j">Allele index in locus 2, starting from 0</param>
		/// <returns>The normalized population difference of allele i and j.</returns>
		/// <remarks>PRECONDITION.</remarks>
		public double GetPD(int i,int j)
		{
			if (degenerated)
				return double.NaN;
			else
			{
				if (!estimate && !phaseKnown)
					throw new PGException("PairwiseLD","GetPD","Population difference d can not be calculated if HWE is not asssumed.");
				
				double
					d;

				d=GetD(i,j);
				
				return d/(pB[j]*(1-pB[j]));
			}
			
		}

		/// <summary>
		/// Gets the Yule's Q of allele i and j, respectively from locus 1 and locus 2,
		/// 
		/// PRECONDITION:
		/// 
		/// not Degenerated and (HWEAssumed or phaseKnown)
		/// 
		/// and i and j are in proper range:
		/// 
		/// 0&lt;=i&lt;Locus1AlleleCount
		/// 0&lt;=j&lt;Locus2AlleleCount
		/// </summary>
		/// <param name="i">Allele index in locus 1, starting from 0</param>
		/// <param name="j">Allele index in locus 2, starting from 0</param>
		/// <returns>The Yule's Q of allele i and j.</returns>
		/// <remarks>PRECONDITION.</remarks>
		public double GetQ(int i,int j)
		{
			if (degenerated)
				return double.NaN;
			else
			{
				if (!estimate && !phaseKnown)
					throw new PGException("PairwiseLD","GetQ","Yule's Q can not be calculated if HWE is not asssumed.");

				double
					d;
				double
					p11,p12,p21,p22; //p11=p(A,B)...

				d=GetD(i,j);
				p11=GetP(i,j);
				p12=pA[i]-p11;
				p21=pB[j]-p11;
				p22=1-pA[i]-pB[j]+p11;

				return d/(p11*p22+p12*p21);
			}		
		}

		/// <summary>
		/// get linkage disequilibrium coefficient D' of allele i and j, respectively from locus 1 and locus 2,
		/// 
		/// PRECONDITION:
		/// 
		/// not Degenerated
		/// 
		/// and i and j are in proper range:
		/// 
		/// 0&lt;=i&lt;Locus1AlleleCount
		/// 0&lt;=j&lt;Locus2AlleleCount
		/// </summary>
		/// <param name="i">Allele index in locus 1, starting from 0</param>
		/// <param name="j">Allele index in locus 2, starting from 0</param>
		/// <returns>The LD coefficient of D' of allele i and j.</returns>
		/// <remarks>PRECONDITION.</remarks>
		public double GetDPrime(int i,int j)
		{
			if (degenerated)
				return double.NaN;
			else
			{
				double
					A_b,B_b; //bar(A_),bar(B_)

				A_b=1-pA[i];
				B_b=1-pB[j];

				double d;

				d=GetD(i,j);
				if(!estimate && !phaseKnown) 
					d/=2;	

				// D' divides by Dmax, whose bound depends on the sign of D. For example D = 0.05
				// with pA = 0.6, pB = 0.5 gives min(0.3, 0.2) = 0.2, so D' = 0.25.
				if (d > 0)
					return d / Math.Min(pA[i] * B_b, A_b * pB[j]);
				else
					return d / Math.Min(pA[i] * pB[j], A_b * B_b);
			}
			
		}

		/// <summary>
		/// Gets the statistic of LD of the specified allele pair.
		/// </summary>
		/// <param name="ldType">Type of the linkage disequilibrium stat.</param>
		/// <param name="i">Allele index in locus 1, starting from 0</param>
		/// <param name="j">Allele index in locus 2, starting from 0</param>
		/// <returns></returns>
		public double GetStatistic(AllelePairLDStatType ldType, int i, int j)
		{
			switch(ldType)
			{
				case AllelePairLDStatType.P:
					return GetP(i, j);
				case AllelePairLDStatType.D:
					return GetD(i, j);
				case AllelePairLDStatType.DPrime:
					return GetDPrime(i, j);
				case AllelePairLDStatType.R:
					return GetR(i, j);
				case AllelePairLDStatType.RSquare:
					return GetRSquare(i, j);
				case AllelePairLDStatType.PD:
					return GetPD(i, j);
				case AllelePairLDStatType.Delta:
					return GetDelta(i, j);
				case AllelePairLDStatType.Q:
					return GetQ(i, j);
				default:
					// Unknown types yield 0 rather than throwing, unlike the locus-pair overload.
					return 0;
			}
		}

		/// <summary>
		/// Gets the statistic of LD of the specified allele pair.
		/// </summary>
		/// <param name="ldType">Type (string) of the linkage disequilibrium stat.
		/// Must choose from {"P","D","DPrime","R","RSquare","PD","Delta","Q"}</param>
		/// <param name="i">Allele index in locus 1, starting from 0</param>
		/// <param name="j">Allele index in locus 2, starting from 0</param>
		/// <returns></returns>
		public double GetStatistic(string ldType, int i, int j)
		{
			switch(ldType)
			{
				case "P":
					return GetP(i, j);
				case "D":
					return GetD(i, j);
				case "DPrime":
					return GetDPrime(i, j);
				case "R":
					return GetR(i, j);
				case "RSquare":
					return GetRSquare(i, j);
				case "PD":
					return GetPD(i, j);
				case "Delta":
					return GetDelta(i, j);
				case "Q":
					return GetQ(i, j);
				default:
					return 0;
			}
		}
		
		/// <summary>
		/// Gets the statistic DPrime of LD.
		/// </summary>
		/// <returns></returns>
		public double GetDPrime()
		{
			if (degenerated)
				return double.NaN;
			else
			{
				double
					f=0;

				//a special case
				if (Locus1AlleleNo == 2 &&
					Locus2AlleleNo == 2)
					return Math.Abs(GetDPrime(0,0));

				for (int i=0;i<Locus1AlleleNo; i++) 
				{
					for (int j=0;j<Locus2AlleleNo; j++) 
					{
						double
							df;

						df=Math.Abs(GetDPrime(i,j));
						
						// Multi-allelic summary: |D'| is averaged with weights pA*pB, which sum to
						// 1.
						f+=pA[i]*pB[j]*df;
					}
				}
				
				return f;
			}
		}

		/// <summary>
		/// Gets the statistic D of LD.
		/// </summary>
		/// <returns></returns>
		public double GetD()
		{
			if (degenerated)
				return double.NaN;
			else
			{
				double
					f=0;

				//a special case
				if (Locus1AlleleNo == 2 &&
					Locus2AlleleNo == 2)
					return Math.Abs(GetD(0,0));

				for (int i=0;i<Locus1AlleleNo; i++) 
					for (int j=0;j<Locus2AlleleNo; j++) 
						f+=pA[i]*pB[j]*Math.Abs(GetD(i,j));
				
				return f;
			}
		}

		/// <summary>
		/// Gets the statistic R^2 of LD.
		/// </summary>
		/// <returns></returns>
		public double GetRSquare()
		{
			if (degenerated)
				return double.NaN;
			else
			{
				double
					f=0;

				//a special case
				if (Locus1AlleleNo == 2 && 
					Locus2AlleleNo == 2)
					return GetRSquare(0,0);

				for (int i=0;i<Locus1AlleleNo; i++) 
				{
					for (int j=0;j<Locus2AlleleNo; j++) 
					{
						double
							df;

						df=GetRSquare(i,j);
						
						f+=pA[i]*pB[j]*df;
					}
				}
				
				return f;
			}
		}

		/// <summary>
		/// Gets the statistic R of LD.
		/// </summary>
		/// <returns></returns>
		public double GetR()
		{
			if (degenerated)
				return double.NaN;
			else
			{
				double
					f=0;

				//a special case
				if (Locus1AlleleNo == 2 && 
					Locus2AlleleNo == 2)
					return GetR(0,0);

				for (int i=0;i<Locus1AlleleNo; i++) 
					for (int j=0;j<Locus2AlleleNo; j++) 
						f+=pA[i]*pB[j]*Math.Abs(GetR(i,j));
				
				return f;
			}
		}

		/// <summary>
		/// Gets the mutual informationof LD between the two loci, for multi-allleic
		/// loci only.
		/// </summary>
		/// <returns>
		/// Mutual information.
		/// </returns>
		public double GetMutualInfo()
		{
			if (degenerated)
				return double.NaN;
			else
			{
				if (!estimate && !phaseKnown)
					throw new PGException("PairwiseLD","MutualInfo","Mutual information can not be calculated if HWE is not asssumed.");
				double
					Ha,Hb;
				double
					Haa;

				Ha = ZALTERO.Statistics.NStat.Entropy(pA);
				Hb = ZALTERO.Statistics.NStat.Entropy(pB);
                
				
				Haa=0;
				for(int i=0;i<Locus1AlleleNo;i++)
				{
					for(int j=0;j<Locus2AlleleNo;j++)
					{
						double
							p = pAB[i,j];

						// Near-zero cells are skipped so that p*log(p) never evaluates log(0).
						if (p > ZALTERO.Statistics.NStat.VirtualZero)
							Haa += -p * Math.Log(p);
					}
				}

				// Normalised by Ha + Hb, so the result is NaN when both entropies are 0.
				return 2 * (Ha+Hb-Haa) / (Ha+Hb);
			}
		}


		/// <summary>
		/// Gets the statistic of LD of the two loci.
		/// </summary>
		/// <param name="ldType">The LD Type of multi-allelic LD statistic</param>
		/// <returns></returns>
		/// <exception cref="PGException">The ShowStat is not among 
		/// { MutualInfo, MultiAllelicD, MultiAllelicDPrime, MultiAllelicR, MultiAllelicR^2 }</exception>
		public double GetStatistic(LocusPairLDStatType ldType)
		{
			switch(ldType)
			{
				case LocusPairLDStatType.MutualInfo:
					return GetMutualInfo();
				case LocusPairLDStatType.MultiAllelicD:
					return GetD();
				case LocusPairLDStatType.MultiAllelicDPrime:
					return GetDPrime();
				case LocusPairLDStatType.MultiAllelicR:
					return GetR();
				case LocusPairLDStatType.MultiAllelicRSquare:
					return GetRSquare();
				default:
					throw new PGException("PairwiseLD","GetStatistic","Unsupported statistics!");
			}
		}

		/// <summary>
		/// Gets the statistic of LD of the two loci.
		/// </summary>
		/// <param name="ldType">
		/// - one of the following:
		/// { "MutualInfo", "MultiAllelicD", "MultiAllelicDPrime", "MultiAllelicR", 
		/// "MultiAllelicRSquare", "ExactPValue", "ChiSquarePValue" }
		/// </param>
		/// <param name="pars">
		/// The parameters, when ldType is equal to "ExactPValue" (in this case, pars[0] should be 
		/// the exact test parameter)
		/// (else pars == null)
		/// </param>
		/// <returns></returns>
		public double GetStatistic(string ldType, params object[] pars)
		{
			switch(ldType)
			{
				case "MutualInfo":
					return GetMutualInfo();
				case "MultiAllelicD":
					return GetD();
				case "MultiAllelicDPrime":
					return GetDPrime();
				case "MultiAllelicR":
					return GetR();
				case "MultiAllelicRSquare":
					return GetRSquare();
				case "ExactPValue":
					// pars[0] must be an ExactTestParameter; any other type throws a cast
					// exception.
					return this.GetExactTestPValue((ExactTestParameter)pars[0]);
				case "ChiSquarePValue":
				{
					int
						tempii;
					double
						tempff;
					return GetChiSquarePValue(out tempii,out tempff);
				}
				default:
					return 0;
			}
		}

		/// <summary>
		/// Gets the chi square DF of the two loci.
		/// </summary>
		/// <value>The chi square DF.</value>
		public int ChiSquareDF
		{
			get
			{
				if (degenerated)
					return 0;
				return (locus1AlleleNo-1)*(locus2AlleleNo-1);
			}
		}

		/// <summary>
		/// Gets chi square P-value for input loci.
		/// </summary>
		/// <param name="df">The chi square DF.</param>
		/// <param name="chiSquare">The chi square.</param>
		/// <returns></returns>
		public double GetChiSquarePValue(out int df, out double chiSquare)
		{
			df = ChiSquareDF;
			chiSquare = 0;
			if (degenerated)
				return double.NaN;				
			else
			{
				int
					actualNoOfHaplotypes = locus1.AlleleCount;

                // In composite mode each sample counts once rather than once per allele copy.
                if (!estimate && !phaseKnown)
                    actualNoOfHaplotypes /= 2;
				
				for (int i=0;i<locus1AlleleNo; i++) 
				{
					for (int j=0;j<locus2AlleleNo; j++) 
					{
						double
							djct = GetD(i, j);

						// The chi-square is n·D²/(pA·pB) summed over all allele pairs. For example
						// n = 100, D = 0.05, pA = pB = 0.5 gives 1 for that cell.
						chiSquare += actualNoOfHaplotypes * Functions.Square(djct)/(pA[i] * pB[j]);
					}
				}

				return 1 - new ZALTERO.Statistics.Distributions.ChiSquare(df).CDF(chiSquare);
			}
		}
	}
}

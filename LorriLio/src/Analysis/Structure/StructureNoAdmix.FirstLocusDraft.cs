/*
 * Fits a population structure model without admixture by EM, using the genotypes or alleles of the
 * first locus. The constructor caches per-individual category indices and per-locus category
 * counts. Init builds starting memberships Q from distances to a core set and starting frequencies
 * P. Iterate alternates batches of PerformEM steps with likelihood checks until the relative
 * change is small or the iteration cap is reached, then writes the membership table. The Estimate
 * overloads differ only in how the core set is chosen, and Likelihood and QMatrix hold results
 * only after one has run.
 */
using System;
using ZALTERO;
using ZALTERO.Statistics;
using ZALTERO.Collections;
using ZALTERO.Microsoft;

namespace LorriLio.Analysis.Structure
{
	public partial class StructureNoAdmix
	{
		private double 	likelihood	= 0;
		private double	convBound   = 0.0000001;
		private int		maxIterNo   = 10000;
		private int		updateFreq	= 100;
		
		private Loci		loci;
		private	bool 		assumeHWE;
		private bool		diplotypicData;
		private string[]	labels;
		
		private int[]    	cNumber;		
		/// <summary>
		/// Category index per individual at locus 0: the genotype index for diplotypic data,
		/// otherwise the allele; -1 marks a missing genotype.
		/// </summary>
		private int[] 		Y;
		
		/// <summary>
		/// The two alleles of each locus-0 genotype, filled only when diplotypic data is modelled
		/// under HWE; -1 when missing.
		/// </summary>
		private int[]		Y1;
		private int[]		Y2;
		
		private int 		n;
		private int 		m;
		
		private int			r;	

		private int			currentIter;
		
		/// <summary>
		/// P[q, c] is the frequency of category c in population q, and Q[q][i] is the membership of
		/// individual i in population q.
		/// </summary>
		private double[,]		P;
		private double[][]		Q;
		
		private double [,,] W;
		
		
		// set only when diplotypic data & assumeHWE
		private double [,,] W1;
		private double [,,] W2;
		
		public double Likelihood
		{
			get { return likelihood; }
		}
		
		public double ConvergenceBound
		{
			get{ return convBound; }
			set{ convBound = value; }
		}
		
		public int MaxIterationNo
		{
			get{ return maxIterNo; }
			set{ maxIterNo = value; }
		}
		
		public int UpdateFrequency
		{
			get{ return updateFreq; }
			set{ updateFreq = value; }
		}
				
		public StructureNoAdmix(Loci loci, bool hwe, string[] labels)
		{
			if(loci.SampleSize != labels.Length)
				throw new PGException("StructureNoAdmix", "(Constructor)", "Invalid labels - size does not match!");

			// Haplotypic data is always treated as HWE, but because diplotypicData is then false
			// it follows the single-category path that uses Y.
			assumeHWE       = hwe || loci.IsHaplotypic;
			this.loci       = loci;		
			diplotypicData  = loci.IsDiplotypic;
			this.labels     = labels;
		
			//optimization: avoid retrieving repeatedly in the EM-algorithm
			n      = loci.SampleSize;
			m      = loci.LocusNo;
			if(diplotypicData)
			{
				//Optimization 1: transform non-int values into int
				Y = new int[n];
				for(int i=0; i<n; i++)
				{
					Genotype genotype = loci[0].GetGenotype(i);
					if(genotype.IsMissing)
						Y[i] = -1;
					else
						Y[i] = loci[0].Genotypes.GetGenotypeIndex(genotype);
				}
				
				//Optimization 2: avoid retrieving genotype repeatedly
				if(assumeHWE)
				{
					Y1 = new int[n];
					Y2 = new int[n];
					for(int i=0; i<n; i++)
					{
						Genotype genotype = loci[0].GetGenotype(i);
						if(genotype.IsMissing)
						{
							Y1[i] = -1;
							Y2[i] = -1;
						}
						else
						{
							Y1[i] = genotype.First;
							Y2[i] = genotype.Second;
						}
					}
				}
			}
			else
			{
				Y = new int[n];
				for(int i=0; i<n; i++)
					Y[i] = loci[0].GetAllele(i);
			}
			
			
			//optimzation: avoid retrieving repeatedly in the EMAlgorithm
			cNumber = new int[m];
			// Under HWE the categories are alleles even for diplotypic data, since each allele of
			// a genotype is scored on its own; otherwise whole genotypes are the categories.
			for(int j=0; j<m; j++)
				cNumber[j] = (diplotypicData && !assumeHWE) ? loci[j].Genotypes.GenotypeNo : loci[j].Alleles.AlleleNo;
		}
		
		/// <summary>
		/// Log-likelihood over non-missing individuals at locus 0. Under HWE each individual adds
		/// the log of the product of its two allele probabilities, each mixed over populations by
		/// membership; otherwise it adds the log of the mixed probability of its single category.
		/// </summary>
		private double GetLikelihood()
		{
			double likelihood = 0;
			if(assumeHWE && diplotypicData) // HWE
			{
				for(int i=0; i<n; i++)
				{
					if(Y1[i] == -1)
						continue;
										
					double t1 = 0, t2 = 0;
					for(int q=0; q<r; q++)
					{
						t1 += P[q, Y1[i]] * Q[q][i];
						t2 += P[q, Y2[i]] * Q[q][i];
					}
					
					likelihood += Math.Log(t1 * t2);
				}
			}
			else
			{
				//non-Missing
				for(int i=0; i<n; i++)
				{
					if(Y[i]==-1)
						continue;
					double t = 0;
					for(int q=0; q<r; q++)
						t += P[q, Y[i]] * Q[q][i];			
					likelihood += Math.Log(t);	
				}			
			}
			
			return likelihood;
		}
		
		private void Init(int[] coreset)
		{		
			// The number of populations equals the core set size, and core lines fix the columns
			// of Q in that order.
			r = coreset.Length;
			P = new double[r,cNumber[0]];
			Q = new double[r][];
						
			bool [] thrown = new bool[n];
			for(int i=0; i<coreset.Length; i++)
				thrown[coreset[i]] = true;
	
			double[,] q = new double[r, n];
			for(int i=0; i<n; i++)
			{
				// A core line belongs wholly to its own population.
				if(thrown[i])
				{	for(int j=0; j<coreset.Length; j++)
						q[j, i] = (coreset[j]==i? 1 : 0);
					continue;
				}
		
				double[] dis = new double[r];
				for(int j=0; j<r; j++)
					dis[j] = loci.GetDistance(i, coreset[j]);
			
				double[] wght = new double[r];
				bool sameLine = false;
				int minIndex = 0;
				for(int j=0; j<r; j++)
				{
					// An individual at distance 0 from a core line goes wholly to the first such
					// line, which also avoids dividing by zero.
					if(dis[j] == 0) 
					{
						sameLine = true;
						minIndex = j;
						break;
					}
					// Inverse-distance weights: distances 0.2 and 0.5 give 5 and 2 before
					// ToFrequency rescales them, so closer core lines weigh more.
					wght[j] = 1/dis[j];
				}
			
				if(sameLine)
				{
					for(int j=0; j<r; j++)
						q[j, i] = (j==minIndex ? 1 : 0);
					continue;
				}
				
				Functions.ToFrequency(wght);
			
				for(int j=0; j<r; j++)
					q[j, i] = wght[j];
			}
			
			for(int i=0; i<r; i++)
				Q[i] = new double[n];
			
			for(int i=0; i<n; i++)
				for(int j=0; j<r; j++)
					Q[j][i] = q[j, i];
			
			Locus 	locus    = loci[0];
			double[] wFrequency = new double[cNumber[0]];
			
			if(!assumeHWE && diplotypicData)
			{
				for(int i=0; i<wFrequency.Length; i++)
					wFrequency[i] = locus.Genotypes[i];
			}
			else
			{
				for(int i=0; i<wFrequency.Length; i++)
					wFrequency[i] = locus.Alleles[i];
			}
			
			
			// Every population starts with the same locus-wide frequencies, so at first
			// populations differ only through Q.
			for(int i=0; i<r; i++)
				for(int j=0; j<cNumber[0]; j++)
					P[i, j] = wFrequency[j];
			
			// Only the working arrays for the active model are allocated and the others are
			// nulled; a new Init discards arrays from an earlier run.
			if(assumeHWE && diplotypicData)
			{
				W1 = new double[n, m, r];
				W2 = new double[n, m, r];
				
				W = null;
			}
			else
			{
				W = new double[n,m,r];
				
				W1 = W2 = null;
			}
		}
		
		TableData	qMatrix;
		
		public TableData QMatrix
		{
		    get { return qMatrix; }
		}

        private void ComputeQMatrix()
        {
            TableData td = new TableData();
            td.RowHeader = "Assay";
            for(int i=0; i<r; i++)
                td.AddColumn(new TDNumericColumn("Pop"+(i+1), 3));
            for(int i=0; i<n; i++)
            {
                double[] q = new double[r];
                for(int j=0; j<r; j++)
                    q[j] = Q[j][i];
                td.AddRow(labels[i], q);
            }
            qMatrix = td;
        }
		
		public void Estimate(ILogger logger, int r)
		{
			Bootstrap bs = new Bootstrap(Functions.Index(n));
			bs.SampleSize         = r;
			bs.WithReplacement    = false;
			
			logger.WriteLine("Inializing...");
			Init(bs.Next());
			Iterate(logger);
			
		}

		public void Estimate(ILogger logger, string[] coreset)
		{
			int[] indexOfCore = new int[coreset.Length];
			logger.WriteLine("Inializing...");
			for(int i=0; i<coreset.Length; i++)
			{
				int j = Functions.IndexOf(labels, coreset[i]);
				if(j<0)
					throw new PGException("StructureWithAdmix", "Estimate", "The assay name:"+coreset[i]+" is not recognized.");
				indexOfCore[i] = j;
			}
			
			Init(indexOfCore);
			Iterate(logger);
			
		}
		
		public void Estimate(ILogger logger, int[] coreset)
		{			
			logger.WriteLine("Inializing...");
			Init(coreset);
			Iterate(logger);
		}
		
		private void Iterate(ILogger logger)
		{
			likelihood = GetLikelihood();
			logger.WriteLine("Initial likelihood=" + likelihood);
						
			// Convergence uses the relative change of the log-likelihood between checks; a move
			// from -1000.5 to -1000.0 is about 0.0005, which keeps going under the default bound
			// 1e-7.
			double ratio = 1.0001;
			int curIter = 0;
			do
			{
				// The cap is checked only before a batch, so with maxIterNo 1000 and updateFreq 10
				// the run stops after 1010 EM steps.
				if(curIter > maxIterNo)
					break;
				
				ratio      = likelihood;
				for(int i=0; i<updateFreq; i++)
				{
					PerformEM();
					curIter ++;
				}
				likelihood = GetLikelihood();				
				logger.WriteLine("Iteration#=" + curIter +", Current likelihood=" + likelihood);				
			}while(Math.Abs(likelihood / ratio -1) > convBound);
			
			currentIter = curIter;
			ComputeQMatrix();
		}
	}
}

/*
 * Fits a population structure model with admixture by EM over all loci. The constructor caches
 * category indices per individual and locus, and category counts per locus. Init sets starting
 * memberships Q from inverse distances to a core set and gives every population the locus-wide
 * frequencies in P. Iterate runs PerformEM in batches, rechecks the log-likelihood after each
 * batch, stops on a small relative change or the iteration cap, and stores the membership table.
 * The three Estimate overloads differ only in how the core set indices are obtained.
 */
using System;
using ZALTERO;
using ZALTERO.FO;
using ZALTERO.Statistics;
using ZALTERO.Collections;
using ZALTERO.Microsoft;

namespace LorriLio.Analysis.Structure
{	
	public partial class StructureWithAdmix
	{
		private double 	likelihood	= 0;
		private double	convBound   = 0.0000001;
		private int		maxIterNo   = 10000;
		private double  lambda		= 1.0;
		private int		updateFreq	= 100;
		
		private Loci		loci;
		private	bool 		assumeHWE;
		private bool		diplotypicData;
		private string[]	labels;
		
		private int[]    	cNumber;		
		/// <summary>
		/// Y[i, j] is the genotype index (diplotypic data) or allele (other data) of individual i
		/// at locus j; -1 marks missing.
		/// </summary>
		private int[,] 		Y;
		
		/// <summary>
		/// Alleles of each genotype, kept only when diplotypic data is modelled under HWE.
		/// </summary>
		private int[,]		Y1;
		private int[,]		Y2;
		
		private int 		n;
		private int 		m;
		
		private int			r;	

		private int			currentIter;
		
		/// <summary>
		/// Q[i, q] is the share of individual i in population q; P[j, q][c] is the frequency of
		/// category c at locus j in population q, with each inner array sized by cNumber[j].
		/// </summary>
		private double[,]		Q;
		private double[,][]	    P;
		
		private double [,,]	  W;
		
		private double [,,] W1;
		private double [,,] W2;
		
		private TableData		qMatrix;
		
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
		
		public double Lambda
		{
			get{ return lambda; }
			set{ lambda = value; }
		}
		
		public int UpdateFrequency
		{
			get{ return updateFreq; }
			set{ updateFreq = value; }
		}
		
		public int CurrentIteration
		{
			get{ return currentIter; }
		}
				
		public StructureWithAdmix(Loci loci, bool hwe, string[] labels)
		{
			if(loci.SampleSize != labels.Length)
				throw new PGException("StructureWithAdmix", "(Constructor)", "Invalid labels - size does not match!");

			// Haplotypic data forces HWE, yet diplotypicData stays false, so such data uses the
			// single-category Y path everywhere.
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
				Y = Functions.NewMatrix(n, m, -1);
				for(int j=0; j<m; j++)
				{
					Locus locus = loci[j];
					for(int i=0; i<n; i++)
					{
						Genotype genotype = locus.GetGenotype(i);
						if(genotype.IsMissing)
							Y[i, j] = -1;
						else
							Y[i, j] = locus.Genotypes.GetGenotypeIndex(genotype);
					}
				}
				
				//Optimization 2: avoid retrieving genotype repeatedly
				if(assumeHWE)
				{
					Y1 = Functions.NewMatrix(n, m, -1);
					Y2 = Functions.NewMatrix(n, m, -1);
					for(int j=0; j<m; j++)
					{
						Locus locus = loci[j];
						for(int i=0; i<n; i++)
						{
							Genotype genotype = locus.GetGenotype(i);
							if(genotype.IsMissing)
							{
								Y1[i, j] = -1;
								Y2[i, j] = -1;
							}
							else
							{
								Y1[i, j] = genotype.First;
								Y2[i, j] = genotype.Second;
							}
						}						
					}
				}
			}
			else
			{
				Y = Functions.NewMatrix(n, m, -1);
				for(int i=0; i<n; i++)
				{
					for(int j=0; j<loci.LocusNo; j++)
						Y[i, j] = loci[j].GetAllele(i);
				}
			}
			
			
			//optimzation: avoid retrieving repeatedly in the EMAlgorithm
			cNumber = new int[m];
			// Categories are genotypes only for diplotypic data without HWE; otherwise they are
			// alleles, since under HWE each allele is scored on its own.
			for(int j=0; j<m; j++)
				cNumber[j] = (diplotypicData && !assumeHWE) ? loci[j].Genotypes.GenotypeNo : loci[j].Alleles.AlleleNo;
		}
		
		/// <summary>
		/// Sums over every individual and locus that is not missing. Under HWE a genotype adds
		/// log(t1*t2), where each t is the allele probability averaged over populations by Q. With
		/// Q = (0.6, 0.4) and allele frequencies 0.5 and 0.25, t = 0.6*0.5 + 0.4*0.25 = 0.4.
		/// </summary>
		private double GetLikelihood()
		{
			double likelihood = 0;
			for(int i=0; i<n; i++)
			{				
				for(int j=0; j<m; j++)
				{					
				    //get y, y1, y2
                    int y, y1, y2;
                    if(IsMissing(i, j, out y, out y1, out y2))
                        continue;
				    
					if(assumeHWE && diplotypicData)
					{
						double t1 = 0, t2 = 0;
						for(int q=0; q<r; q++)
						{
							t1 += P[j, q][y1] * Q[i, q];
							t2 += P[j, q][y2] * Q[i, q];
						}
						
						likelihood += Math.Log(t1*t2);
					}
					else
					{
						double t = 0;
						for(int q=0; q<r; q++)
							t += P[j, q][y] * Q[i, q];			
						likelihood += Math.Log(t);
					}
				}
			}
			
			return likelihood;
		}
		
		private void Init(int[] coreset)
		{		
			r = coreset.Length;
			Q = new double[n,r];
			P = new double[m,r][];
						
			for(int i=0; i<n; i++)
			{
				bool onCore = false;
				double[] weights = new double[r];
				for(int j=0; j<r; j++)
				{
					double diff = loci.GetDistance(i, coreset[j]);
					// A distance of 0 puts the individual wholly in that core line's population;
					// the other entries of its row stay 0 from allocation.
					if(diff == 0) //on core set
					{
						Q[i, j] = 1; onCore = true; break;
					}
					// Closer core lines get larger weights: distances 0.25 and 0.5 give 4 and 2
					// before ToFrequency rescales them.
					weights[j] = 1/diff; 
				}
				if(!onCore)
				{
					Functions.ToFrequency(weights);
					for(int k=0; k<r; k++)
						Q[i, k] = weights[k];
				}
			}
			
			for(int t=0; t<m; t++)
			{
				Locus 	locus    = loci[t];
				double[] wFrequency = new double[cNumber[t]];
				
				if(!assumeHWE && diplotypicData)
				{
					for(int s=0; s<wFrequency.Length; s++)
						wFrequency[s] = locus.Genotypes[s];
				}
				else
				{
					for(int s=0; s<wFrequency.Length; s++)
						wFrequency[s] = locus.Alleles[s];
				}
				
				// All populations start from identical frequencies, so the initial populations
				// differ only through Q.
				for(int s=0; s<r; s++)
				{
					P[t, s] = new double[cNumber[t]];
					for(int p=0; p<cNumber[t]; p++)
						P[t, s][p] = wFrequency[p];
				}
			}
			
			if(assumeHWE && diplotypicData)
			{
				W1 = new double[n,m,r];
				W2 = new double[n,m,r];
				
				W = null;
			}
			else
			{
				W = new double[n,m,r];
				
				W1 = W2 = null;
			}				
		}
				
		/// <summary>
		/// Reads the cached categories for individual i at locus j and reports whether the genotype
		/// is missing, which Y alone decides; y1 and y2 are -1 outside the HWE diplotypic case.
		/// </summary>
		private bool IsMissing(int i, int j, out int y, out int y1, out int y2)
        {
            if(diplotypicData && assumeHWE)
            {
				y = Y[i, j];
                y1 = Y1[i, j];
                y2 = Y2[i, j];
                if(y == -1)
                    return true;
                else
                    return false;
            }
            else
            {
                y = Y[i, j];
                y1 = -1;
                y2 = -1;
                if(y == -1)
                    return true;
                else
                    return false;
            }
        }
		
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
                for(int j=0; j<q.Length; j++)
                    q[j] = Q[i, j];
                td.AddRow(labels[i], q);
            }
            qMatrix = td;
        }		
		
		public void Estimate(ILogger logger, int r)
		{
			// Draws r distinct individual indices as a random core set; different draws give the
			// different starting points that replicates depend on.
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
				// Core lines are named by label, and an unknown name throws before Init changes
				// any state.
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
						
			double ratio = 0.0001;
			int curIter = 0;
			do
			{
				// The cap is checked only before each batch, so a run can exceed maxIterNo by up
				// to updateFreq steps.
				if(curIter > maxIterNo)
					break;				
				// ratio holds the previous log-likelihood, and the loop ends once |new/old - 1| is
				// at most convBound; the starting 0.0001 is always replaced before that test.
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

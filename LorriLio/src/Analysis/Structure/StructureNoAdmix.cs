/*
 * Estimates a matrix Q that gives each individual's weight in each of r clusters, together with
 * per-cluster category values P. The constructor encodes every locus as integers, with -1 for
 * missing. Estimate chooses r core individuals, Init seeds Q from distances to those individuals
 * and P from each locus's overall values, and Iterate runs batches of PerformEM between likelihood
 * checks. The final Q is stored as a table in QMatrix. ConvergenceBound, MaxIterationNo and
 * UpdateFrequency take effect only if set before Estimate.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Structure
{
	/// <summary>
	/// Population structure estimation without admixture.
	/// </summary>
	public partial class StructureNoAdmix
	{
		private Loci loci;
		private bool assumeHWE;
		private bool diplotypicData;

		private string[] labels;
		/// <summary>
		/// Holds the number of categories per locus, which sizes each P[l,j] array: genotypes when
		/// diplotypic data is modeled without HWE, alleles otherwise.
		/// </summary>
		private int [] cNumber;
		/// <summary>
		/// Y holds a genotype index (diplotypic data) or an allele (other data) per individual and
		/// locus, with -1 for missing; Y1 and Y2 hold the two alleles and are filled only for
		/// diplotypic data under HWE.
		/// </summary>
		private int [,] Y;
		private int [,] Y1;
		private int [,] Y2;

		private int n; //#of individuals
		private int m; //#of loci
		private int r;
		
		private double[,] Q;
		private double[,][] P;	
		private int currentIter;
		
		private TableData qMatrix;


		public double Likelihood{get{return likelihood;}}
		private double likelihood =0;


		private double convBound = 0.00001;
		public double ConvergenceBound
		{
			set{convBound = value;}
			get{return convBound;}
		}

		private int maxIterNo = 1000;
		public int MaxIterationNo
		{
			set{maxIterNo = value;}
			get{return maxIterNo;}
		}

		private double lambda = 1;
		public double Lambda
		{
			set{lambda = value;}
			get{return lambda;}
		}

		private int updateFreq = 10;
		public int UpdateFrequency
		{
			set{updateFreq = value;}
			get{return updateFreq;}
		}

		public int CurrentIteration
		{
			get{return currentIter;}
		}

		public StructureNoAdmix(Loci loci,bool hwe,string[] labels)
		{
			if(loci.SampleSize!=labels.Length)
				throw new PGException("StructureNoAdmix", "(Constructor)", 
					"Invalid labels - size does not match!");


			// Non-diplotypic data, including haplotypic loci, always reads single values from Y in
			// GetLikelihood, whatever assumeHWE is.
			assumeHWE = (hwe||loci.IsHaplotypic);
			this.loci = loci;

			diplotypicData = loci.IsDiplotypic;
			this.labels = labels;
			n = loci.SampleSize;
			m =loci.LocusNo;

			if(diplotypicData)
			{
				Y =Functions.NewMatrix(n,m,-1);
				for(int l=0;l<m;l++)
				{
					Locus locus = loci[l];
					for(int i=0;i<n;i++)
					{
						Genotype genotype = locus.GetGenotype(i);
						if(genotype.IsMissing)
							Y[i,l] = -1;
						else
							Y[i,l] = locus.Genotypes.GetGenotypeIndex(genotype);
					}
				}

			

				if(assumeHWE)
				{
					Y1 =Functions.NewMatrix(n,m,-1);
					Y2 =Functions.NewMatrix(n,m,-1);
					for(int l=0;l<m;l++)
					{
						Locus locus = loci[l];
						for(int i=0;i<n;i++)
						{
							Genotype genotype = locus.GetGenotype(i);
							if(genotype.IsMissing)
							{
								Y1[i,l] = -1;
								Y2[i,l] = -1;
							}
							else
							{
								Y1[i,l] = genotype.First;
								Y2[i,l] = genotype.Second;
							}
						}
					}
				}
			}
			else
			{
				Y =Functions.NewMatrix(n,m,-1);
				for(int i=0;i<n;i++)
					for(int j=0;j<loci.LocusNo;j++)
						Y[i,j] = loci[j].GetAllele(i);
			}

			// A diplotypic locus is therefore scored by its genotype index without HWE, and by its
			// two allele indices under HWE.
			cNumber = new int[m];
			for(int i=0;i<m;i++)
				cNumber[i] =(diplotypicData && (!assumeHWE)) ? loci[i].Genotypes.GenotypeNo : loci[i].Alleles.AlleleNo;

		}	


		
		/// <summary>
		/// Returns the sum over individuals of log(sum over clusters j of Q[i,j] times the product
		/// over non-missing loci of P at the observed category). Under HWE each genotype
		/// contributes P at both of its alleles. Each cluster term is built in log space and
		/// combined by NStat.LogOfSum, which is given the index of the largest term.
		/// </summary>
		private double GetLikelihood()
		{
			double result =0;
			for(int i=0;i<n;i++)
			{
				//Diplotypic && HWE
				if(diplotypicData && assumeHWE)
				{
					double[] values = new double[r];
					for(int j=0;j<r;j++)
					{
						double temp =0;
						for(int l=0;l<m;l++)
						{							
							int y;
							int y1;
							int y2;
							if(IsMissing(i,l,out y,out y1,out y2))
							{
								continue;
							}
							else
							{
								temp += Math.Log(P[l,j][y1]*P[l,j][y2]);
							}
						}
						temp += Math.Log(Q[i,j]);
						values[j] = temp;
					}

					result += NStat.LogOfSum(values,Functions.MaxIndex(values));


				}//Non-Diplotypic||!HWE
				else
				{
					double[] values = new double[r];
					for(int j=0;j<r;j++)
					{
						double temp =0;
						for(int l=0;l<m;l++)
						{
							int y;
							int y1;
							int y2;
							if(IsMissing(i,l,out y,out y1,out y2))
							{
								continue;
							}
							else
							{
								temp += Math.Log(P[l,j][y]);
							}
						}
						temp += Math.Log(Q[i,j]);
						values[j] = temp;
					}

					result += NStat.LogOfSum(values,Functions.MaxIndex(values));
				}
			}
			return result;
		}


		private void Init(int[] coreset)
		{
			// r is reset from the core set, so Q and P are sized by the number of core
			// individuals.
			r = coreset.Length;
			Q = new double[n,r];

			P = new double[m,r][];

			for(int i=0;i<n;i++)
			{
				bool done = false;
				double[] temp = new double[r];
				for(int j=0;j<r;j++)
				{
					// Weights are 1/d, so nearer core individuals weigh more; for example,
					// distances 1 and 3 give 1 and 1/3 before ToFrequency. A zero distance sets
					// that cluster to 1 and stops, leaving the row's other entries at 0, whose log
					// in GetLikelihood is negative infinity.
					double d = loci.GetDistance(i,coreset[j]);
					if(d==0)
					{
						Q[i,j] = 1.0;	
						done = true;					
						break;
					}
					temp[j] = 1/d;
				}
				
				if(!done)
				{
					Functions.ToFrequency(temp);
				for(int j=0;j<r;j++)
					Q[i,j] = temp[j];
				}
			}

			for(int i=0;i<m;i++)
			{
				Locus locus = loci[i];
				double[] temp = new double[cNumber[i]];
				if(!assumeHWE && diplotypicData)
				{
					for(int j=0;j<temp.Length;j++)
						temp[j] = locus.Genotypes[j];
				}
				else
				{
					for(int j=0;j<temp.Length;j++)
						temp[j] = locus.Alleles[j];
				}
				
				// Each cluster gets its own array with the same starting values, so updating one
				// cluster leaves the others unchanged.
				for(int j=0;j<r;j++)
				{
					P[i,j] = new double[cNumber[i]];
					for(int k=0;k<cNumber[i];k++)
						P[i,j][k] = temp[k];
				}
			}

		}


		

		/// <summary>
		/// Missing is judged from Y alone; y1 and y2 are read only in the diplotypic HWE case and
		/// are -1 otherwise.
		/// </summary>
		private bool IsMissing(int i,int j,out int y,out int y1,out int y2)
		{
			//Diplotypic && HWE
			if(diplotypicData && assumeHWE)
			{
				y= Y[i,j];
				y1=Y1[i,j];
				y2 =Y2[i,j];
				if(y==-1)
					return true;
				else
					return false;
			}//Non-Diplotypic||!HWE
			else
			{
				y= Y[i,j];
				y1=-1;
				y2 =-1;
				if(y==-1)
					return true;
				else
					return false;
			}

		}


		public TableData QMatrix
		{
			get{return qMatrix;}
		}

		private void ComputeQMatrix()
		{
			TableData table = new TableData();
			table.RowHeader = "Assay";
			for(int i=0;i<r;i++)
				table.AddColumn(new TDNumericColumn("Pop"+(i+1)));

			for(int i=0;i<n;i++)
			{
				double[] rowData  = new double[r];
				for(int j=0;j<rowData.Length;j++)
					rowData[j] = Q[i,j];
				
				table.AddRow(labels[i],rowData);
			}

			qMatrix = 	table;
		}


		public void Estimate(ILogger logger,int r)
		{
			// Draws r distinct individuals at random as the core set, one per cluster.
			Bootstrap bootstrap= new Bootstrap(Functions.Index(n));
			bootstrap.SampleSize = r;
			bootstrap.WithReplacement = false;
			logger.WriteLine("Inializing...");
			Init(bootstrap.Next());		
			Iterate(logger);
		}

		public void Estimate(ILogger logger,string[] coreset)
		{
			int[] temp = new int[coreset.Length];
			logger.WriteLine("Inializing...");
			for(int i=0;i<coreset.Length;i++)
			{
				// Each name must match a label exactly; an unknown name throws before Init runs.
				int index = (int) Functions.IndexOf(labels,coreset[i]);
				if(index<0)
					throw new PGException("StructureNoAdmix","Estimate",
						"The assay name:"+coreset[i]+" is not recognized.");

				temp[i]=index;
			}
			Init(temp);		
			Iterate(logger);
		}


		public void Estimate(ILogger logger,int[] coreset)
		{
			logger.WriteLine("Inializing...");
			Init(coreset);		
			Iterate(logger);

		}

		private void Iterate(ILogger logger)
		{

			likelihood = GetLikelihood();			
			logger.WriteLine("Initial likelihood="+likelihood);

			
		
			double prevLike =0.0001;
			int iteration =0;
			do
			{
		

				// The cap is tested before each batch, so the count can pass maxIterNo: with a cap
				// of 1000 and batches of 10, the batch starting at 1000 still runs and ends at
				// 1010.
				if(iteration>maxIterNo)
					break;
				// Saved so the loop stops once |likelihood/prevLike - 1| is within convBound; for
				// example, -1000 followed by -999.995 gives 5e-6, below the default 1e-5.
				prevLike = likelihood;
				

				for(int j=0;j<updateFreq;j++)
				{
					PerformEM();					
					iteration++;
				}		


				
				likelihood = GetLikelihood();			
				logger.WriteLine("Iteration#="+iteration+", Current likelihood="+likelihood);



			}while(Math.Abs(likelihood/prevLike-1)>convBound);

			// This line is also reached when the cap stops the loop, so QMatrix holds the last Q
			// whether or not it converged.
			currentIter = iteration;
			ComputeQMatrix();		

		}

	}
}

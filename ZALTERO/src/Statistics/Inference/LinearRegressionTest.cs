using System;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;
using ZALTERO.Statistics.DataMining;

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// This class provides basic summary statistics for linear regression.
	/// </summary>
	public class LinearRegressionTest : IPermutableTest
	{
		private bool isEmpty;
		private SVD svd;
		private DoubleVector y;
		private DoubleVector means;
		private Permutation permutation;
		private int[] pArray;
		private double mu; //mean of y
		private double tss; //total sum of squares
		private DoubleVector b;
		private double lik;
		public LinearRegressionTest(LRContext context)
		{
			mu=context.YMean();
			// y is centred, so the intercept is absorbed and tss is the corrected total sum of
			// squares.
			y=(DoubleVector) context.Output-mu;
			permutation=new Permutation(context.Rows);
			tss= NMath.Norm2(y);
			// With no predictors the model is the mean only: no SVD, zero log-likelihood ratio,
			// one parameter.
			isEmpty=context.Cols==0;
			if(isEmpty)
			{
				//b.Length==0 return a constant model.
				b=null;
				lik=0;
				return;
			}
			means=context.XMeans();
			// Centring X in place matches the centred y; context.Reset afterwards restores it for
			// other users.
			context.CenterX(means);
			
			svd=context.GetSVD();
			if (svd.Fail)
				throw new Exception("Singular value decomposition failed.");

			b=svd.Solve(y);
			double rss=tss-NMathFunctions.SumOfSquares(context.Xb(b));
			int n=y.Length;
			// Gaussian log-likelihood ratio against the mean-only model: (n/2)log(tss/n) -
			// (n/2)log(rss/n).
			lik=n*Math.Log(tss/n)/2-n*Math.Log(rss/n)/2;
			
			context.Reset();
		}
		/// <summary>
		/// Gets the coefficient vector. 
		/// </summary>
		public DoubleVector Coefficient
		{
			get 
			{
				return b;
			}
		}
		/// <summary>
		/// Gets the log-likelihood ratio. 
		/// </summary>
		public double LogLikelihood
		{
			get 
			{
				return lik;
			}
		}
		/// <summary>
		/// Gets the number of estimatable parameters.
		/// </summary>
		public int ParameterNo
		{
			get
			{
				if(isEmpty)
					return 1;
				// Adds 1 for the intercept removed by centring.
				return svd.Rank+1;
			}
		}
	
		/// <summary>
		/// Gets the log-likelihood ratio. 
		/// </summary>
		public double GetLogLikelihood()
		{
			if(isEmpty)
				return 0;
			//compute the likelihood
			DoubleVector yy=y;
			if(Permuted)
				yy=NMath.SubVector(y,new Subset(pArray));
			DoubleVector pro=svd.Project(yy);
			double rss=tss-NMath.Norm2(pro);
			
			int n=y.Length;
			return n*Math.Log(tss/n)/2-n*Math.Log(rss/n)/2;
		}
		/// <summary>
		/// Computes the F-statistic. 
		/// </summary>
		/// <returns></returns>
		public double GetStatistic()
		{
			if(isEmpty)
				return 0;
			DoubleVector yy=y;
			if(Permuted)
				yy=NMath.SubVector(y,new Subset(pArray));
			double rank=svd.Rank;
			DoubleVector pro=svd.Project(yy);
			double rss=tss-NMath.Norm2(pro);
			
			//error df are N-n
			double df=yy.Length-rank-1;
			return (NMath.Norm2(pro)/rank)/(rss/df);
		}
		/// <summary>
		/// Gets the p-value for overall F-test.
		/// </summary>
		/// <returns></returns>
		public double GetPValue()
		{
			if(isEmpty)
				return 1;
			double n1=svd.Rank;
			double n2=y.Length-n1-1;
			return Statistics.Distributions.F.PValue(GetStatistic(),n1,n2);
		}
		/// <summary>
		/// Gets a permutation based P-value.
		/// </summary>
		/// <param name="permutationNo"></param>
		/// <returns></returns>
		public double GetPValueByPermutation(ILogger logger, int permutationNo, double cutoff)
		{
			PermutationTest test=new PermutationTest(this);
			test.PermutationNo=permutationNo;
			test.Cutoff=cutoff;
			return test.GetPValue(logger);
		}
		#region IPermutableTest Members

		/// <summary>
		/// Gets the permutation indicator for permutation test.
		/// </summary>
		public bool Permuted 
		{
			get
			{
				return permutation.Permuted;
			}
		}

		/// <summary>
		/// Resets to the original (no-permutation) test.
		/// </summary>
		public void Reset()
		{
			permutation.Reset();
			pArray=permutation.Current;
		}
		/// <summary>
		/// This method changes the behavior of this testing object.
		/// 
		/// </summary>
		public void Permute()
		{
			pArray=permutation.Next();
		}
		/// <summary>
		/// Permutes program with the given permutation. For testing purpose.
		/// </summary>
		/// <param name="iArray"></param>
		internal void Permute(int[] iArray)
		{
			// Lets a caller drive several tests with one shared permutation, as the partial test
			// does.
			if(!permutation.Permuted)
				permutation.Permuted=true;
			pArray=iArray;
		}
		#endregion
	}
}

using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// Kruskal-Wallis rank sum test.
	/// </summary>
	public sealed class KruskalWallis:SampleTest
	{
		Permutation permutation;
		Subset[] ss;
		Factor factor;
		private int n;
		private int[] original;
		#region ISampleTest Members

		/// <summary>
		/// Gets test name.
		/// </summary>
		public override string TestName
		{
			get
			{
				return "Kruskal-Wallis rank sum test";
			}
		}
		/// <summary>
		/// Gets statistic name.
		/// </summary>
		public override string StatisticName
		{
			get
			{
				return "f";
			}
		}

		/// <summary>
		/// Gets the mutation indicator.
		/// </summary>
		protected override bool Permuted
		{
			get
			{
				return permutation.Permuted;
			}
		}
		private void SetGrouping(int[] array)
		{
			int index=0;
			for (int i=0;i<ss.Length;i++) 
				for (int j=0;j<ss[i].Length;j++)
					ss[i][j]=array[index++];
		}
		/// <summary>
		/// Resets to the original grouping.
		/// </summary>
		protected override void Reset()
		{
			permutation.Reset();
			SetGrouping(original);
		}
		/// <summary>
		/// Gets the next permutation.
		/// </summary>
		protected override void Permute()
		{
			int[] array=permutation.Next();
			SetGrouping(array);
		}

		public KruskalWallis(Factor factor)
		{
			if(factor.HasMissing)
				throw new Exception("factor can not have missing data.");
			this.factor=factor;
			ss=factor.GetGrouping();
			// n counts all grouped observations; GetErrorVariance uses it as N.
			n=0;
			for (int i=0;i<ss.Length;i++) n+=ss[i].Length;
			original=new int[n];
			int k=0;
			for (int i=0;i<ss.Length;i++)
				for (int j=0;j<ss[i].Length;j++)
					original[k++]=ss[i][j];
			permutation=new Permutation(n);
		}
		/// <summary>
		/// Computes the Kruskal-Wallis test. 
		/// Missing values will be removed. 
		/// It's possible that one or more of the groups become empty.
		/// </summary>
		/// <param name="sample"></param>
		/// <param name="computePValue">Specify whether to compute p-value. Set it to false can save a little computation.</param>
		/// <returns></returns>
		public override void Test(Sample sample, bool computePValue, out double stat, out double pValue)
		{
			if (sample.Length!=factor.Length)
				throw new ArgumentException("Invalid sample");
			if(!sample.HasMissing)
			{	
				 //p-value						  
				pValue=1;
				//rank the reponse.
				Sample[] data=sample.Split(ss);
				//number of degree of freedom.
				int df=data.Length-1;
				double ties;
				double[] ranks=NStat.Rank((double[])sample,out ties);
				
				int n=sample.Length;
				// The tie correction is normalised by n^3-n; with n=1 this divides by zero.
				ties/=Functions.Cubic(n)-n;
				
				stat=0;
				for(int i=0;i<data.Length;i++)
				{
					double sum=Functions.Sum(
						Functions.SubArray(ranks,ss[i]));
					stat+=Functions.Square(sum)/ss[i].Length;
				}
				// H = 12/(n(n+1)) * sum(R_i^2/n_i) - 3(n+1), then divided by 1 - ties.
				stat*=12.0/(n*(n+1));
				stat-=3*(n+1);
				stat/=(1-ties);
				
				if (computePValue) 
					pValue=Distributions.ChiSquare.PValue(stat,df);
			}
			else
			{
				stat=double.NaN;
				//if one or less group left, no test is performed
				pValue=1;
				int n=sample.Length;
				// The check uses the length before missing removal, so N after removal can still
				// be 0 or 1.
				if(n<=1) return;
				Sample[] data=sample.Split(ss);
				//remove missing values.
				DoubleList vList=new DoubleList();
				IntList indexList=new IntList();
				for(int i=0;i<data.Length;i++)
				{
					double[] v;
					if(data[i].HasMissing)
						v=(double[])data[i].RemoveMissing();
					else v=(double[])data[i];
					vList.AddRange(v);
					// Records, for each kept value, its group index so ranks can be regrouped
					// after removal.
					indexList.AddRange(Functions.New(v.Length,i));
				}
				double[] x=vList.ToArray();
				double ties;
				double[] ranks=NStat.Rank(x,out ties);
				
				// Rebuilding the factor from the observed indexes drops groups emptied by missing
				// removal, so df is levels-1 of the nonempty groups only.
				Factor groupFactor=new Factor(indexList.ToArray());
				int N=x.Length;
				ties/=Functions.Cubic(N)-N;
				
				stat=0;
				for(int i=0;i<groupFactor.LevelNo;i++)
				{
					Subset subset=groupFactor.GetSubset(i);
					double sum=Functions.Sum(
						Functions.SubArray(ranks,subset));
					stat+=Functions.Square(sum)/subset.Length;
				}
				stat*=12.0/(N*(N+1));
				stat-=3*(N+1);
				stat/=(1-ties);
				
				if (computePValue) 
					pValue=Distributions.ChiSquare.PValue(stat,groupFactor.LevelNo-1);
			}
		}
		public override double GetErrorVariance(Sample sample)
		{
			if (sample.HasMissing)
				throw new Exception("This test does not support missing data.");
			Sample[] arr=sample.Split(ss);
			// Here n is the number of groups and this.n is the total count, so the denominator is
			// N-k.
			int n=arr.Length;
			double ret=0;
			//n -sum_i=1^n n_i / (N-n)
			for(int i=0;i<n;i++)
			{
				ret+=arr[i].SumSquares;
			}
			return ret/(this.n-n);
		}
		#endregion
	}
}

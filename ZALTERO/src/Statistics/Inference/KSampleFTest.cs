using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// One-way F-test for k samples.
	/// </summary>
	public sealed class KSampleFTest:SampleTest
	{
		Permutation permutation;
		Subset[] ss;
		int[] original;
		#region ISampleTest Members
		public override string TestName
		{
			get
			{
				return "f-test";
			}
		}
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
		public KSampleFTest(Factor factor)
		{
			if(factor.HasMissing)
				throw new Exception("factor can not have missing data.");
			ss=factor.GetGrouping();
			int n=0;
			for (int i=0;i<ss.Length;i++) n+=ss[i].Length;
			permutation=new Permutation(n);
			original=new int[n];
			int k=0;
			for (int i=0;i<ss.Length;i++)
				for (int j=0;j<ss[i].Length;j++)
					original[k++]=ss[i][j];
		}
		public override void Test(Sample sample, bool computePValue, out double stat, out double pValue)
		{
			stat=0;pValue=1;
			Sample[] arr=sample.Split(ss);
			//remove missing
			int n=0;int icount=0; IntList iList=new IntList();
			for(int i=0;i<arr.Length;i++)
			{
				arr[i]=arr[i].RemoveMissing();
				if(arr[i].Length>0)
				{
					icount++; iList.Add(i);
					n+=arr[i].Length;
				}
			}
			// Subsetting only when needed avoids copying the array in the common case.
			if(icount!=arr.Length)
				arr= (Sample[])Functions.SubArray(arr,new Subset(iList.ToArray()),typeof(Sample));
			double grandMean=0; //overall mean of y_ij
			double SSB=0;   //sum of squared differences between group means and overall mean of y_ij
			double SSW=0;	//sum of squared differences between each obs and its group mean
			double[] yMeans=new double[icount]; //group means
			for(int i=0;i<icount;i++)
			{
				yMeans[i]=arr[i].Mean;
				// Group means weighted by group size, so grandMean is the mean of all remaining
				// observations.
				grandMean+=yMeans[i]*arr[i].Length;
				SSW+=arr[i].SumSquares;
			}
			grandMean/=n;
			for(int i=0;i<icount;i++)
				SSB+=arr[i].Length*Functions.Square(yMeans[i]-grandMean);
			// With one nonempty group df1 is 0, and when n equals icount df2 is 0; both give
			// division by zero.
			double MSB=SSB/(icount-1);
			double MSW=SSW/(n-icount);
			stat=MSB/MSW;
			int df1=icount-1;
			int df2=n-icount;
			if (computePValue) 
				pValue=Statistics.Distributions.F.PValue(stat,df1,df2);
			
		}
		public override double GetErrorVariance(Sample sample)
		{
			Sample[] arr=sample.Split(ss);
			//remove missing
			for(int i=0;i<arr.Length;i++)
				arr[i]=arr[i].RemoveMissing();

			int n=0;int icount=arr.Length; double ret=0;
			for(int i=0;i<arr.Length;i++)
			{
				n+=arr[i].Length;
				if(arr[i].Length==0) 
				{
					// Empty groups lose their df, so the denominator uses only nonempty groups.
					icount--; continue;
				}
				ret+=arr[i].SumSquares;
			}
			// Every nonempty group has one observation, so no within-group df remain; 0 is
			// returned instead of dividing by zero.
			if(n==icount) return 0;
			return ret/(n-icount);
		}
		/// <summary>
		/// Computes the residuals of the given sample from its group means.
		/// </summary>
		/// <param name="sample"></param>
		/// <returns></returns>
		public double[] GetResidual(Sample sample)
		{
			
			double[] residual=new double[sample.Length];
			Sample[] arr=sample.Split(ss);
			for(int i=0;i<ss.Length;i++)
			{
				Sample x=arr[i];
				Sample x1=x.RemoveMissing();
				double m=x1.Length==0? 0:x1.Mean;
				for(int j=0;j<ss[i].Length;j++)
				{
					int jj=ss[i][j];
					// Indexes x by within-group position j but writes residual by original index
					// jj; missing entries of x give missing residuals.
					residual[jj]=x[j]-m;
				}
			}
			return residual;
		}
		#endregion
	}
}

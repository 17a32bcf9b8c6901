using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// Paired t-test for two paired samples.
	/// </summary>
	public sealed  class PairedTTest: SampleTest
	{
		Permutation permutation;
		Subset[] ss;
		int[] original;
		#region ISampleTest Members
	
		/// <summary>
		/// Gets test name.
		/// </summary>
		public override string TestName
		{
			get
			{
				return "Paired t-test";
			}
		}
		/// <summary>
		/// Gets statistic name.
		/// </summary>
		public override string StatisticName
		{
			get
			{
				return "t";
			}
		}
	
		AlternativeType alternative=AlternativeType.TwoSided;
		/// <summary>
		/// Gets or sets the alternative type.
		/// </summary>
		public AlternativeType Alternative
		{
			get
			{
				return alternative;
			}
			set
			{
				alternative=value;
			}
		}
		/// <summary>
		/// Constructs a paired test.
		/// </summary>
		/// <param name="factor">A factor of two levels of equal size that splits the observations into the two paired samples.</param>
		public PairedTTest(Factor factor)
		{
			if(factor.HasMissing)
				throw new Exception("factor can not have missing data.");
			if(factor.LevelNo!=2)
				throw new Exception("Invalid factor: 2 levels expected.");
			ss=factor.GetGrouping();
			// Pairing is by position: element j of group 0 pairs with element j of group 1, so
			// both groups need equal length.
			if(ss[0].Length!=ss[1].Length)
				throw new Exception("Invalid factor: not paired.");
			// The permutation only marks the grouping as permuted and resets it; Permute swaps the
			// two values within each pair.
			permutation=new Permutation(ss[0].Length+ss[1].Length);
			original=new int[ss[0].Length+ss[1].Length];
			int k=0;
			for (int i=0;i<ss.Length;i++)
				for (int j=0;j<ss[i].Length;j++)
					original[k++]=ss[i][j];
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
					ss[i][j]=original[array[index++]];
		}
		/// <summary>
		/// Resets to the original grouping.
		/// </summary>
		protected override void Reset()
		{
			permutation.Reset();
			SetGrouping(permutation.Current);
		}
		/// <summary>
		/// Gets the next permutation.
		/// </summary>
		protected override void Permute()
		{
			// Each pair's two values change places with probability 1/2, so the pairs stay whole.
			for (int j=0;j<ss[0].Length;j++)
				if (NStat.Next(2)==1)
				{
					int t=ss[0][j];
					ss[0][j]=ss[1][j];
					ss[1][j]=t;
				}
			permutation.Permuted=true;
		}
		/// <summary>
		/// Computes statistic.
		/// </summary>
		/// <param name="sample"></param>
		/// <returns></returns>
		public override void Test(Sample sample, bool computePValue, out double stat, out double pValue)
		{
			Sample[] array=sample.Split(ss);
			pValue=SampleTest.PairedTTest(array[0],array[1],alternative,computePValue,out stat);
		}
		public override double GetErrorVariance(Sample sample)
		{
			Sample[] array=sample.Split(ss);
			// Missing removal is done on the pair of samples together so the covariance sees
			// aligned vectors.
			array=Sample.RemoveMissing(array);
			Sample s1=array[0];
			Sample s2=array[1];
			double var1=s1.Variance;
			double var2=s2.Variance;
			double cov=Functions.Covariance((double[])s1,(double[])s2);
			double n=s1.Length;
			
			// Variance of the mean of differences: Var(x1-x2)/n = (var1+var2-2cov)/n.
			return (var1+var2-2*cov)/n;
		}
		#endregion
	}
}

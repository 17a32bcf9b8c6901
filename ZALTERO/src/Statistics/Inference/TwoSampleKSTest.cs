using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// Two-sample Kolmogorov-Smirnov test.
	/// </summary>
	public sealed class TwoSampleKSTest : SampleTest
	{
		/// <summary>
		/// Public and mutable, so changing it affects every instance.
		/// </summary>
		public static double Tolerance=1e-6;
		/// <summary>
		/// Specify how to compute exact p-values.
		/// </summary>
		public enum ExactType{ Default, Exact, None}

		Subset[] ss;
		private int n;
		private int[] original;
		Permutation permutation;
		#region ISampleTest Members
		/// <summary>
		/// Gets or sets how to compute exact p-values.
		/// </summary>
		public ExactType Exact
		{
			get
			{
				return exactType;
			}
			set
			{
				exactType=value;
			}
		}
		/// <summary>
		/// Gets or sets Alternative.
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
		/// Gets name for this test.
		/// </summary>
		public override string TestName
		{
			get
			{
				return "Two sample Kolmogorov-Smirnov test";
			}
		}
		/// <summary>
		/// Gets statistic name.
		/// </summary>
		public override string StatisticName
		{
			get
			{
				switch(alternative)
				{
					case AlternativeType.TwoSided:
					{
						return "D";
					}
					case AlternativeType.Greater:
					{
						return "D^+";
					}
					case AlternativeType.Less:
					{
						return "D^-";
					}
				}
				// Reached only for an alternative value outside the three handled cases.
				return null;
			}
		}
		
		ExactType exactType=ExactType.Default;
		AlternativeType alternative=AlternativeType.TwoSided;
		public TwoSampleKSTest(Factor factor)
		{	
			if(factor.HasMissing)
				throw new Exception("factor can not have missing data.");
			if(factor.LevelNo!=2)
				throw new Exception("Invalid factor: 2 levels expected.");
			ss=factor.GetGrouping();
			n=factor.Length;
			permutation=new Permutation(n);
			original=new int[n];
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
		public override void Test(Sample sample, bool computePValue, out double stat, out double pValue)
		{
			Sample[] array=sample.Split(ss);
			pValue=KSTest(array[0],array[1],exactType,alternative,computePValue,out stat);
		}
		public override double GetErrorVariance(Sample sample)
		{
			Sample[] array=sample.Split(ss);
			Sample x1=array[0];
			Sample x2=array[1];
			// The KS statistic has no error variance of its own; the pooled two-sample t variance
			// is returned in its place.
			return TwoSampleTTest.GetErrorVariance(x1,x2,true);
		}
		#endregion
	}
}

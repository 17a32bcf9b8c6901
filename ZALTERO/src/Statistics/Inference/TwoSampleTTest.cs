using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// Two-sample t test. 
	/// </summary>
	public sealed class TwoSampleTTest : SampleTest
	{
		Permutation permutation;
		Subset[] ss;
		private int n;
		private int[] original;

		#region sample size calculation
		/// <summary>
		/// Computes sample size required to achieve power level 1-beta at type I error level alpha with
		/// given delta= (mu1-mu2)/sd.
		/// </summary>
		/// <param name="alpha"></param>
		/// <param name="beta"></param>
		/// <param name="delta"></param>
		/// <returns></returns>
		public static double GetSampleSize(double alpha,double beta, double delta)	
		{
			// The normal-approximation sample size n0 only seeds the bracket; the root is found on
			// the exact noncentral-F power, so the result can differ from n0.
			double k= new Statistics.Distributions.Normal(0,1).Quantile(alpha/2);
			double k1=new Statistics.Distributions.Normal(0,1).Quantile(beta);
			
			// Example: alpha=0.05, beta=0.2, delta=0.5 gives k about -1.96, k1 about -0.84, so n0
			// = 2*2.8^2/0.25, about 62.7 per group.
			double n0=2.0*Functions.Square(k+k1)/Functions.Square(delta);
			MVHandler func=new MVHandler(Func1);
			// The solver varies argument 0 (n) of the packed array; the other slots must stay in
			// the order Func1 reads them: alpha, delta, target power.
			SVSolver solver=new SVSolver(SVFunction.New(func,new double[]{0.0,alpha,delta,1-beta},0));
			double x1=n0/2.0;
			double x2=2.0*n0;
			// Bracketing starts from [n0/2, 2*n0] and may widen it; if no sign change is found the
			// inputs cannot reach the requested power.
			if(!solver.Bracket(ref x1,ref x2))
				throw new Exception("Invalid arguments.");
			// The result is a fractional per-group size; callers round up if they need whole
			// subjects.
			double x=solver.BrentSearch(x1,x2);
			return x;
		}
		/// <summary>
		/// Computes the required sample size.
		/// </summary>
		/// <param name="alpha"></param>
		/// <param name="beta"></param>
		/// <param name="meanDiff"></param>
		/// <param name="sd"></param>
		public static double GetSampleSize(double alpha, double beta, double meanDiff, double sd)
		{
			double k= new Statistics.Distributions.Normal(0,1).Quantile(alpha/2);
			double k1=new Statistics.Distributions.Normal(0,1).Quantile(beta);
			// Same as the delta overload with delta = meanDiff/sd; sd must be nonzero.
			double n0=2.0*Functions.Square(k+k1)/Functions.Square(meanDiff/sd);
			MVHandler func=new MVHandler(Func2);
			// Slot order matches Func2: n, alpha, meanDiff, sd, target power.
			SVSolver solver=new SVSolver(SVFunction.New(func,new double[]{0.0,alpha,meanDiff,sd,1-beta},0));
			double x1=n0/2.0;
			double x2=2.0*n0;
			if(!solver.Bracket(ref x1,ref x2))
				throw new Exception("Invalid arguments.");
			double x=solver.BrentSearch(x1,x2);
			return x;
		}
		/// <summary>
		/// Root function: zero where power at n equals 1-beta.
		/// </summary>
		private static double Func1(double[] array)
		{
			return TwoSampleTTest.Power(array[0],array[1],array[2])-array[3];
		}
		private static double Func2(double[] array)
		{
			return TwoSampleTTest.Power(array[0],array[1],array[2],array[3])-array[4];
		}
		/// <summary>
		/// Computes power level.
		/// </summary>
		/// <param name="n"></param>
		/// <param name="alpha"></param>
		/// <param name="meanDiff"></param>
		/// <param name="sd"></param>
		/// <returns></returns>
		public static double Power(double n, double alpha, double meanDiff, double sd)
		{
			double delta=meanDiff/sd;
			return Power(n,alpha,delta);
		}
		/// <summary>
		/// Computes power level.
		/// </summary>
		/// <param name="n"></param>
		/// <param name="alpha"></param>
		/// <param name="delta"></param>
		/// <returns></returns>
		public static double Power(double n, double alpha, double delta)
		{
			// A squared t with 2(n-1) df is F(1, 2(n-1)); noncentrality delta^2*n/2 is for two
			// equal groups of size n each.
			return Statistics.Distributions.NoncentralF.Power(1,2*(n-1),delta*delta*n/2,alpha);
		}
		#endregion
		#region sample test methods
		#region ISampleTest Members
		
		/// <summary>
		/// Gets test name.
		/// </summary>
		public override string TestName
		{
			get
			{
				return "Two-sample t-test("+(assumeEqualVariance?"":"not ")+"assuming equal variances)";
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
	
		private bool assumeEqualVariance=true;
		/// <summary>
		/// Gets or sets AssumeEqualVariance.
		/// </summary>
		public bool AssumeEqualVariance
		{
			get
			{
				return assumeEqualVariance;
			}
			set
			{
				assumeEqualVariance=value;
			}
		}
		private AlternativeType alternative=AlternativeType.TwoSided;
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
		public TwoSampleTTest(Factor factor)
		{
			if(factor.HasMissing)
				throw new Exception("factor can not have missing data.");
			if(factor.LevelNo!=2)
				throw new Exception("Invalid factor: 2 levels expected.");
			ss=factor.GetGrouping();
			n=factor.Length;
			// The permutation covers all n positions; SetGrouping writes them back into ss in
			// group order, so ss sizes must sum to n.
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
		/// <summary>
		/// Overwrites the subsets in place, keeping group sizes fixed; only the index assignment
		/// changes between permutations.
		/// </summary>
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
		/// <summary>
		/// Computes the error variance for the two given samples.
		/// </summary>
		/// <param name="s1"></param>
		/// <param name="s2"></param>
		/// <param name="assumeEqualVariance"></param>
		/// <returns></returns>
		public static double GetErrorVariance(Sample s1,Sample s2,bool assumeEqualVariance)
		{
			Sample x1=s1.RemoveMissing();
			Sample x2=s2.RemoveMissing();
			int n1=x1.Length;
			int n2=x2.Length;
			if(assumeEqualVariance)
			{
				// Pooled estimate: SumSquares is taken as the within-group sum of squared
				// deviations, giving the pooled variance over n1+n2-2 df, scaled to the variance
				// of the mean difference.
				double v=(x1.SumSquares+x2.SumSquares)/(n1+n2-2.0);
				return v*(1.0/n1+1.0/n2);
			}
			else
			{
				double var1=x1.Variance;
				double var2=x2.Variance;
				// Welch form: each group contributes its own variance of the mean.
				return var1/n1+var2/n2;
			}
		}
		public override double GetErrorVariance(Sample sample)
		{
			// Split uses the current, possibly permuted, grouping in ss.
			Sample[] s =sample.Split(ss);
			Sample x1=s[0];
			Sample x2=s[1];
			return GetErrorVariance(x1,x2,assumeEqualVariance);
		}
	
		/// <summary>
		/// Computes statistic.
		/// </summary>
		/// <param name="sample"></param>
		/// <returns></returns>
		public override void Test(Sample sample, bool computePValue, out double stat, out double pValue)
		{
			Sample[] array=sample.Split(ss);
			// The two discarded outputs are not needed here; only the statistic and p-value are
			// reported.
			pValue=TTest(array[0],array[1],this.assumeEqualVariance, computePValue, alternative,
				out _,out _,out stat);
		}
		#endregion
		#endregion
	}
}

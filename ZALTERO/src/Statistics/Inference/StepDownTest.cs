using System;
using ZALTERO.Collections;
namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// Implements Westfall and Young (1993)'s step-down procedure.
	/// </summary>
	public class StepDownTest
	{
		private IPermutableMultiTest mt;
		int permutationNo=1000;
		/// <summary>
		/// Permutation number.
		/// </summary>
		public int PermutationNo
		{
			get
			{
				return permutationNo;
			}
			set
			{
				permutationNo=value;
			}
		}
		public StepDownTest(IPermutableMultiTest mt)
		{
			this.mt=mt;
		}
		/// <summary>
		/// Computes step-down min-P adjusted p-values.
		/// Useful if multiple tests are conducted based on the same data.
		/// </summary>
		/// <param name="logger"></param>
		/// <returns></returns>
		public double[] GetPValuesByMinP(ILogger logger)
		{
			//computing P_j
			int T=mt.TestNo;
			//no need to do anything if no test was added.
			if(T==0)
				return new double[]{};
			logger.WriteLine("Computing raw p-values...");
			double[] rawValues=new double[T];
			for(int i=0;i<T;i++)
			{
				PermutationTest pTest=new PermutationTest(mt[i]);
				pTest.PermutationNo=permutationNo;
				//compute all p-values.
				pTest.Cutoff=1;
				// Cutoff 1 keeps the raw p-values exact for the later comparison.
				rawValues[i]=pTest.GetPValue(Logger.Empty);
				logger.SetProgress((i+1)*100/T);
			}
			
			// Resets every test so the resampling pass starts from the original order.
			mt.ResetAll();
			
			//order raw p-values by their rank. Return index array.
			int[] indexArray=Functions.Order(rawValues);
			//create a seed so that every test sees the same permutations.
			int seed=NStat.Next(int.MaxValue);
			
			logger.WriteLine("Performing resampling...");
			
			//adjusted is the return value to be returned
			double[] adjustedValues=new double[T];
			
			double[] vals=new double[permutationNo];
			double[] oneMins=new double[permutationNo];
			double[] max=new double[permutationNo];
			
			//for each single test, combine all permutations
			for(int j=T-1;j>=0;j--)
			{
				int index=indexArray[j];
				var test=mt[index];
				//resume the seed 
				NStat.Init(seed);
				for(int i=0;i<permutationNo;i++)
				{
					test.Permute();
					// Absolute values make the statistic two-sided.
					vals[i]=Math.Abs(test.GetStatistic());
				}
				//order permutations
				int[] iIndex=Functions.Sort(vals);
				for(int i=0;i<permutationNo;i++)
					oneMins[iIndex[i]]=1-i/(double)permutationNo;
				for(int i=0;i<permutationNo;i++)
				{
					if(j==T-1)
						max[i]=oneMins[i];
					else
						max[i]=Math.Min(max[i],oneMins[i]);
				}
				//now count # of permutations not greater than raw p-value.
				int icount=0;
				for(int i=0;i<permutationNo;i++)
					if(max[i]<= rawValues[index])
						icount++;
				// Adjusted p-value at rank j: share of permutations whose successive minimum p is
				// at most the raw p-value.
				adjustedValues[j]=icount/(double)permutationNo;
				logger.SetProgress((T-j)*100/T);
			}
			for(int j=1;j<T;j++)
				adjustedValues[j]=Math.Max(adjustedValues[j-1],adjustedValues[j]);
			double[] ret=new double[T];
			for(int i=0;i<adjustedValues.Length;i++)
				ret[indexArray[i]]=adjustedValues[i];
			return ret;
		}
		/// <summary>
		/// Computes step-down max-T adjusted p-values: the adjusted p-value of the test ranked j by
		/// its observed |statistic| is the share of permutations whose largest |statistic| among
		/// the tests ranked j or lower reaches the observed one, made monotone from the top.
		/// </summary>
		public double[] GetPValuesByMaxT(ILogger logger)
		{
			int T=mt.TestNo;
			if(T==0)
				return new double[]{};
			double[] observed=new double[T];
			for(int i=0;i<T;i++)
				observed[i]=Math.Abs(mt[i].GetStatistic());
			//ascending: the last index is the most significant test.
			int[] indexArray=Functions.Order(observed);
			int[] counts=new int[T];
			logger.WriteLine("Performing resampling...");
			for(int b=0;b<permutationNo;b++)
			{
				// One permutation is shared by all tests, so their joint dependence is kept.
				mt.PermuteAll();
				double max=0;
				for(int j=0;j<T;j++)
				{
					int index=indexArray[j];
					max=Math.Max(max,Math.Abs(mt[index].GetStatistic()));
					if(max>=observed[index])
						counts[j]++;
				}
				logger.SetProgress((b+1)*100/permutationNo);
			}
			mt.ResetAll();
			double[] ret=new double[T];
			double adjusted=0;
			for(int j=T-1;j>=0;j--)
			{
				adjusted=Math.Max(adjusted,counts[j]/(double)permutationNo);
				ret[indexArray[j]]=adjusted;
			}
			return ret;
		}
	}
}

/*
 * Compares a full and a null linear regression fit on the same rows with a likelihood-ratio test.
 * The statistic is twice the gap between their log-likelihoods, judged against a chi-square with
 * the difference in parameter counts as degrees of freedom. For a permutation p-value, each
 * Permute draws one row order and hands it to both fits, so both see the same shuffled response.
 */
using System;
using ZALTERO.Collections;
using ZALTERO.Statistics.DataMining;

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// Partial regression test.
	/// </summary>
	public class LinearRegressionPartialTest : IPermutableTest
	{
		LinearRegressionTest fullTest,nullTest;
		Permutation permutation;
		int[] pArray;
		public LinearRegressionPartialTest(LRContext fullContext,LRContext nullContext)
		{
			// The row counts must match because one permutation array indexes both responses.
			if(fullContext.Rows!=nullContext.Rows)
				throw new Exception("Incompatiable context.");
			fullTest=new LinearRegressionTest(fullContext);
			nullTest=new LinearRegressionTest(nullContext);
			permutation=new Permutation(fullContext.Rows);
		}
		public double GetStatistic()
		{
			double full=fullTest.GetLogLikelihood();
			double reduced=nullTest.GetLogLikelihood();
			
			// For example, log-likelihoods of 10.5 and 7.0 give a statistic of 7.0.
			return 2*(full-reduced);
		}
		public double GetPValue()
		{
			double fullDF=fullTest.ParameterNo;
			double reducedDF=nullTest.ParameterNo;
			return Statistics.Distributions.ChiSquare.PValue(GetStatistic(),fullDF-reducedDF);
		}
		public double GetPValueByPermutation(ILogger logger, int permutationNo, double cutoff)
		{
			PermutationTest test=new PermutationTest(this);
			test.PermutationNo=permutationNo;
			test.Cutoff=cutoff;
			return test.GetPValue(logger);
		}
		#region IPermutableTest Members

		public bool Permuted 
		{
			get
			{
				return permutation.Permuted;
			}
		}
		public void Reset()
		{
			permutation.Reset();
		}
		public void Permute()
		{
			pArray=permutation.Next();
			fullTest.Permute(pArray);
			nullTest.Permute(pArray);
		}
		#endregion
	}
}

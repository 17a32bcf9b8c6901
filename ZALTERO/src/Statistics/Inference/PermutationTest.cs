using System;

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// Computes permutation based p-values.
	/// </summary>
	public class PermutationTest
	{
		
		private IPermutableTest test;
		int permutationNo=100;
		double cutoff=1;
		/// <summary>
		/// Gets or sets number of permutations to be performed.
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
		/// <summary>
		/// Gets or sets cut-off of P-value. After this cut-off, the computation
		/// stop. The rational is that, if P-value is small, it may be safe to reject null.
		/// If P-value is large, fewer permutations are needed.
		/// </summary>
		public double Cutoff
		{
			get
			{
				return cutoff;
			}
			set
			{
				cutoff=value;
			}
		}
		///<summary>
		/// Creates a permutation based p-value computing mechanism.
		/// <param name="test">An IPermutableTest testing object.</param>
		/// </summary>
		public PermutationTest(IPermutableTest test)
		{
			this.test=test;
		}
		
		/// <summary>
		/// Performs the permutation and computes the percentage changes;
		/// </summary>
		public double GetPValue(ILogger logger)
		{
			// The observed statistic must come from the unpermuted data.
			if (test.Permuted)
				throw new Exception("Invalid operation: the test has already been permuted.");
			int icount=0;
			double val=test.GetStatistic();
			for(int i=0;i<permutationNo;i++)
			{
				test.Permute();
				// Strictly greater: permutations that tie the observed value are not counted.
				if( test.GetStatistic()>val)
					icount++;
				// Early stop once the count reaches cutoff*permutationNo; with the default cutoff
				// 1 the loop never stops early, since icount cannot exceed permutationNo.
				if(icount>= permutationNo*cutoff)
					break;
				logger.SetProgress((i+1)*100/permutationNo);
			}
			test.Reset();
			// Divides by the full permutationNo even after an early break, so the early-stopped
			// value is a lower bound.
			return icount/(double)permutationNo;
		}
	}
}

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// Test whose statistic can be computed on permuted data
	/// </summary>
	public interface IPermutableTest
	{
		double GetStatistic();
		/// <summary>
		/// Permute changes the data the statistic is computed on; Reset restores the original data.
		/// </summary>
		void Permute();
		void Reset();
		bool Permuted{get;}
	}

	/// <summary>
	/// Set of permutable tests
	/// </summary>
	public interface IPermutableMultiTest
	{
		int TestNo{get;}
		IPermutableTest this[int index]{get;}
		/// <summary>
		/// Permutes every test in the set.
		/// </summary>
		void PermuteAll();
		void ResetAll();
	}
}

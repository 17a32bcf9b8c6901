/*
 * Compares a quantitative trait across the genotype groups of one locus with a k-sample F-test.
 * All the work is done in the constructor, and the results are then read through properties.
 * Samples with a missing genotype or a NaN trait are dropped first. When too few samples or only
 * one group remain, IsDegenerated stays true and the statistics stay zero.
 */
namespace LorriLio.Analysis.Association
{
	using ZALTERO;
	using ZALTERO.Collections;
	using ZALTERO.Statistics;
	using ZALTERO.Statistics.Inference;

	/// <summary>
	/// SingleLocusFTest.
	/// </summary>
	public class SingleLocusFTest
	{
		bool isDegenerated;
		public bool IsDegenerated{get{return isDegenerated;}}

		Sample sample;
		double statistic;
		public double Statistic{get {return statistic;}}

		int numDF;
		public int NumDF{get{return numDF;}
		}
		int denomDF;
		public int DenomDF{get{return denomDF;}
		}

		double pValue;
		public double PValue{get {return pValue;}}

		public SingleLocusFTest(Locus locus,double[] traits)
		{
			// Starts as degenerate and is cleared only once the test actually runs.
			isDegenerated=true;
			// The trait array must line up one-to-one with the locus samples.
			if(locus.SampleSize!=traits.Length)
				throw new PGException("SingleLocusFTest","(Constructor)","Invalid argument for constructing single locus F-test!");
			if(locus.IsGeneral)
				throw new PGException("SingleLocusFTest","(Constructor)","Invalid locus - neither haplotypic nor diplotypic!");

			IntList il=new IntList();
			// Keeps the indices of samples where both the genotype and the trait are present.
			for (int i=0;i<traits.Length;i++)
			{
				if (locus[i].IsMissing)
					continue;
				if (double.IsNaN(traits[i]))
					continue;
				il.Add(i);
			}
			if (il.Count>1)
			{
				int[] indices=il.ToArray();
				Locus locusSub=locus[indices].ToCompressed();
				double[] traitsSub=Functions.SubArray(traits,new Subset(indices));
				// The test needs at least three retained samples. The two enclosing checks (more
				// than one, then more than two) together require this.
				if (indices.Length>2)
				{
					// Each retained sample's genotype is encoded as an integer level, and the
					// levels become string labels for the Factor.
					int[] factorLevels=locusSub.Encode(locus.IsDiplotypic);
					Factor factor=new Factor(Functions.ToStringArray(factorLevels));
					// With a single genotype level there is nothing to compare, so the locus stays
					// degenerate.
					if (factor.LevelNo>1)
					{
						isDegenerated=false;
						sample=new Sample(traitsSub);
						KSampleFTest test=new KSampleFTest(factor);
						test.Test(sample,true,out statistic,out pValue);
						// The degrees of freedom are k-1 and n-k. For example, 10 samples in 3
						// groups give numDF 2 and denomDF 7.
						numDF=factor.LevelNo-1;
						denomDF=sample.Length-factor.LevelNo;
					}
				}
			}
		}
	}
}

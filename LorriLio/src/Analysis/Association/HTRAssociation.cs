/*
 * Fits a haplotype trend regression of one quantitative trait on a set of loci. Fit runs haplotype
 * estimation on the loci, takes a haplotype weight matrix holding only haplotypes at or above the
 * frequency cutoff, and regresses the trait on that matrix. The settings kept in the fields are
 * read only when Fit runs, so they must be set before calling it. The returned HTRFit bundles the
 * p-value, the coefficients, the haplotype frequencies and a trait mean for each haplotype.
 */
using System;
using ZALTERO;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;
using ZALTERO.Collections;
using ZALTERO.Statistics.Inference;
using ZALTERO.Statistics.DataMining;
using NM=CenterSpace.NMath.Core;
using LorriLio.Analysis.Summary;
namespace LorriLio.Analysis.Association
{	
	public class HTRAssociation
	{
		private Loci loci;
		private double[] traits;
		/// <summary>
		/// Haplotypes whose estimated frequency falls below this value are left out of the weight
		/// matrix.
		/// </summary>
		private double cutoff = 0.01;
		private double convBound = 1E-7;
		private int permutationNo = 10000;
		public bool usePermutation = false;
		private double pCutoff = 1.0;

		public double Cutoff 
		{
			get { return cutoff; }
			set { cutoff = value; }
		}

		public double ConvergenceBound
		{
			get {return convBound;}
			set { convBound = value; }
		}

		public int PermutationNo
		{
			get { return permutationNo;}
			set {permutationNo = value;}
		}

		public bool UsePermutation
		{
			get { return usePermutation; }
			set { usePermutation = value; }
		}

		public double PermutationCutoff
		{
			get { return pCutoff; }
			set { pCutoff = value; }
		}
		
		public HTRAssociation(Loci loci, double[] traits)
		{			
			// Every trait value must pair with one sample of the loci and none may be missing,
			// because the regression uses every row as given.
			if (loci.SampleSize != traits.Length)
				throw new PGException("HTRAssociation", "(Constructor)",
					"Invalid arguments.");

			if (Functions.HasMissing(traits))
				throw new PGException("HTRAssociation", "(Constructor)",
					"Missing data is not removed.");
			
			this.loci = loci;
			this.traits = traits;
		}
		
		public HTRFit Fit()
		{			
			UnrelatedHE he = new UnrelatedHE(loci);
			he.ConvergenceBound = convBound;
			he.Estimate(Logger.Empty);
			
			Haplotype[] haps;
			double[] freqs;
			
			NM.DoubleMatrix x = he.GetHaplotypeWeightMatrix(cutoff, out haps, out freqs);
			LinearRegressionTest test = new LinearRegressionTest(new LRContext(x, new NM.DoubleVector(traits)));	
			
			double[] means = new double[haps.Length];
			for (int i = 0; i < means.Length; i++)
				means[i] = NM.NMathFunctions.Dot(x.Col(i), new NM.DoubleVector(traits)) / NM.NMathFunctions.Sum(x.Col(i));
			
			NM.DoubleVector b = test.Coefficient;
			double pValue = 1.0;
			
			// Either the permutation p-value, limited by PermutationNo and PermutationCutoff, or
			// the direct p-value of the regression is used, never both.
			if (usePermutation)
				pValue = test.GetPValueByPermutation(Logger.Empty, permutationNo, pCutoff);
			else
				pValue = test.GetPValue();

			double mean = Functions.Mean(traits);
			return new HTRFit(loci.GetLocusInfoList(), mean, pValue, b.ToArray(), haps, freqs, means);
		}		
	}
}

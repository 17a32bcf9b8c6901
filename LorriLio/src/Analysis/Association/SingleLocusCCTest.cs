/*
 * Tests association between one locus and a binary case/control trait. The constructor drops
 * individuals who are missing at the locus, missing in the trait, or carry any other trait value.
 * It then compresses the remaining locus, codes case as 0 and control as 1, and counts cases R,
 * controls S and total N. With fewer than two kept individuals, no cases or no controls the test
 * is degenerate, and every p-value method returns NaN with its statistic left at 0. The allele and
 * genotype tests are Pearson chi-squares, the trend test is a score quadratic form, and the
 * distance test uses permutation.
 */
using System;
using ZALTERO;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;
using ZALTERO.Collections;
using NM=CenterSpace.NMath.Core;

// Implementation of algorithms in:
// Sham, PC, Statistics in Human Genetics, Arnold, 1997.

namespace LorriLio.Analysis.Association
{	
	public partial class SingleLocusCCTest
	{
		public static readonly string MissingTrait = Constants.Missing;
		private Locus locus;
		private bool degenerated;
		private int[] trait; //0-case,1-control
		/// <summary>
		/// Counts of kept individuals, cases and controls are stored as doubles, so ratios such as
		/// R / N divide without integer truncation.
		/// </summary>
		private double N;
		private double R;
		private double S;
		private int alleleNo;

		// caseTrait and controlTrait are values of the current trait that indicate
		// case and control.
		public SingleLocusCCTest(Locus locus, string[] traits, 
			string caseTrait, string controlTrait)
		{
			if (locus.SampleSize != traits.Length)
				throw new PGException("SingleLocusCCTest", "(Constructor)",
					"Invalid argument for constructing CaseControlTest!");
			if (locus.IsGeneral)
				throw new PGException("SingleLocusCCTest", "(Constructor)",
					"Invalid locus - neither haplotypic nor diplotypic!");

			// filter out missing individuals (in locus or traits)
			IntList ls = new IntList();
			for (int i = 0; i < traits.Length; i++)
			{
				if (locus[i].IsMissing) continue;
				if (traits[i] == MissingTrait) continue;
				if (traits[i] != caseTrait && traits[i] != controlTrait) continue;
				ls.Add(i);
			}

			degenerated = true;
			
			// With one or no kept individual, locus and trait stay unset and degenerated stays
			// true, so no method reads them.
			if (ls.Count > 1)
			{
				int[] indices = ls.ToArray();
				// construct a new locus from (filtered) locus
				this.locus = locus[indices].ToCompressed();
				trait = new int[indices.Length];
				R = 0;
				S = 0;
				for (int i = 0; i < trait.Length; i++)
					if (traits[indices[i]] == caseTrait)
					{
						trait[i] = 0;
						R++;
					}
					else
					{
						trait[i] = 1;
						S++;
					}
				N = ls.Count;
				if (N > 0 && R > 0 && S > 0) degenerated = false;
				alleleNo = this.locus.Alleles.AlleleNo;
			}
		}

		public bool IsDegenerated	
		{
			get { return degenerated; }
		}
		
		public int AlleleTestDF
		{
			get 
			{	
				if (degenerated)
					return 0;
				else			
					return alleleNo - 1; 
			}
		}

		public int GenotypeTestDF
		{
			get 
			{
				if (degenerated)
					return 0;
				else			
					return locus.Genotypes.GenotypeNo - 1; 
			}
		}

		public int TrendTestDF
		{
			get 
			{
				if (degenerated)
					return 0;
				else			
					return alleleNo - 1; 
			}
		}

		/// <summary>
		/// Pearson statistic over a 2 × k table, where each category total is split between cases
		/// and controls in proportion R/N and S/N. Empty categories are skipped, which avoids a
		/// zero expected count. For example, 30 case and 10 control counts with R = S = 50 and N =
		/// 100 expect 20 and 20, adding 100/20 + 100/20 = 10.
		/// </summary>
		private double GetChiSquareValue(int[] caseCounts, int[] controlCounts)
		{
			double ret = 0.0;
			for (int i = 0; i < caseCounts.Length; i++)
			{
				double o11 = caseCounts[i];
				double o21 = controlCounts[i];
				if (o11 + o21 == 0) continue;
				double e11 = (caseCounts[i] + controlCounts[i])*R/N;
				double e21 = (caseCounts[i] + controlCounts[i])*S/N;
				ret += Functions.Square(o11-e11)/e11 +
					Functions.Square(o21-e21)/e21;					
			}
			
			return ret;
		}

		public double GetAlleleChiSquarePValue(out int df, out double chiSquare)
		{
			df = AlleleTestDF;
			chiSquare = 0.0;

			if (degenerated)
				return Double.NaN;

			int[] caseCounts = new int[alleleNo];
			int[] controlCounts = new int[alleleNo];
			PartitionByAllele(trait, locus.Alleles, locus.IsHaplotypic, out caseCounts, out controlCounts);
			
			chiSquare = GetChiSquareValue(caseCounts, controlCounts);
			// Upper-tail probability of a chi-square with alleleNo - 1 degrees of freedom.
			return 1-new ChiSquare(df).CDF(chiSquare);
		}
		
		private double GetDist(IDistance distance, int[] caseCounts, int[] controlCounts)
		{
			double[] p1 = Functions.ConvertToDoubleArray(caseCounts);
			double[] p2 = Functions.ConvertToDoubleArray(controlCounts);
			Functions.ToFrequency(p1);
			Functions.ToFrequency(p2);
			return distance.GetDistance(p1, p2);
		}

		public double GetDistanceTestPValue(IDistance distance, int permutationNo, double pValueCutoff,
			bool useGenotype, out double dist)
		{
			dist = 0.0;
			if (degenerated)
				return Double.NaN;
			int[] trait2, trait3;
			if (useGenotype)
				PartitionByGenotype(trait, locus.Genotypes, alleleNo, out trait2, out trait3);
			else
				PartitionByAllele(trait, locus.Alleles, locus.IsHaplotypic, out trait2, out trait3);
				
			dist = GetDist(distance, trait2, trait3);
			// Shuffling is done on a copy so the stored coding stays intact for later tests.
			int[] _trait = Functions.Copy(trait);
			double count = 0;
			for (int i = 0; i < permutationNo; i++)
			{
				NStat.Shuffle(_trait);				
				if (useGenotype)
					PartitionByGenotype(_trait, locus.Genotypes, alleleNo, out trait2, out trait3);
				else
					PartitionByAllele(_trait, locus.Alleles, locus.IsHaplotypic, out trait2, out trait3);

				double d = GetDist(distance, trait2, trait3);
				// Ties count as at least as extreme as the observed distance.
				if (d >= dist)
					count++;
				// Stops early once the running proportion passes the cutoff, so the returned value
				// is then a lower bound. For example, 1000 permutations with a cutoff of 0.05 stop
				// at the 51st hit and return 0.051.
				if (count / permutationNo > pValueCutoff)
					break;
			}

			return count / permutationNo;
		}

		public double GetGenotypeChiSquarePValue(out int df, out double chiSquare)
		{
			df = GenotypeTestDF;
			chiSquare = 0.0;

			if (degenerated)
				return Double.NaN;

			int[] caseCounts;
			int[] controlCounts;
			PartitionByGenotype(trait, locus.Genotypes, alleleNo, out caseCounts, out controlCounts);
			chiSquare = GetChiSquareValue(caseCounts, controlCounts);
			return 1-new ChiSquare(df).CDF(chiSquare);
		}

		public double GetTrendChiSquarePValue(out int df, out double chiSquare)
		{
			df = TrendTestDF;
			chiSquare = 0.0;
			
			if (degenerated)
				return Double.NaN;
			
			// Number of unordered genotypes; 3 alleles give 3 × 4 / 2 = 6.
			int alleleConfigNo = alleleNo * (alleleNo + 1) / 2;
			Genotypes genotypes = locus.Genotypes;
			int[] caseCounts;
			int[] controlCounts;
			PartitionByGenotype(trait, genotypes, alleleNo, out caseCounts, out controlCounts);
			
			NM.DoubleMatrix X = new NM.DoubleMatrix(alleleConfigNo, alleleNo-1);
			NM.DoubleMatrix M = new NM.DoubleMatrix(alleleConfigNo, 1);
			NM.DoubleMatrix N = new NM.DoubleMatrix(alleleConfigNo, 1);
			
			int idx = 0;
			// Rows follow the pairs j ≤ k in order, and the case and control counts are read by
			// the same running index. Column l counts copies of allele l in genotype (j, k), and
			// the last allele has no column. With 2 alleles the single column reads 2, 1, 0.
			for (int j = 0; j < alleleNo; j++)
				for (int k = j; k < alleleNo; k++)
				{
					for (int l = 0; l < alleleNo - 1; l++)
					{
						int coefficient = 0;
						if (k == l) coefficient ++;
						if (j == l) coefficient ++;
						X[idx, l] = coefficient;
					}
					M[idx, 0] = caseCounts[idx];
					N[idx, 0] = controlCounts[idx];					
					idx++;
				}
			
			double r = R / this.N;
			// Score vector, computed as X' times ((1 - r) case counts minus r control counts),
			// where r is the case fraction.
			NM.DoubleMatrix left = NM.NMathFunctions.TransposeProduct(X, (1-r) * M - r * N);			
			NM.DoubleMatrix D1 = new NM.DoubleMatrix(alleleConfigNo, alleleConfigNo);
			NM.DoubleMatrix D2 = new NM.DoubleMatrix(alleleConfigNo, alleleConfigNo);
			
			// Multinomial covariances of the genotype counts, scaled by cases in D1 and by
			// controls in D2. The diagonal is R q (N - q) / N² and the off-diagonal is -R q1 q2 /
			// N², where q is a genotype's total count.
			for (int i = 0; i < alleleConfigNo; i++)
				for (int j = i; j < alleleConfigNo; j++)
					if (i == j)
					{
						double q = M[i,0] + N[i,0];
						D1[i, i] = this.R * q * (this.N - q) 
							/ (this.N * this.N);
						D2[i, i] = this.S * q * (this.N - q) 
							/ (this.N * this.N);
					}
					else
					{
						double q1 = M[i,0] + N[i,0];
						double q2 = M[j,0] + N[j,0];
						D1[i, j] = -this.R * q1 * q2 
							/ (this.N * this.N);
						D1[j, i] = D1[i, j];
						D2[i, j] = -this.S * q1 * q2 
							/ (this.N * this.N);
						D2[j, i] = D2[i, j];
					}
			
			NM.DoubleMatrix right = NM.NMathFunctions.Product(NM.NMathFunctions.TransposeProduct(X, 
				Functions.Square(1-r) * D1 + Functions.Square(r) * D2), X);
			// Quadratic form left' right⁻¹ left, whose single entry is the statistic.
			NM.DoubleMatrix chiSquareMat = NM.NMathFunctions.Product(NM.NMathFunctions.TransposeProduct(left, 
				NM.NMathFunctions.Inverse(right)), left);
			
			chiSquare = chiSquareMat[0,0];
						
			return 1-new ChiSquare(df).CDF(chiSquare);
		}
	}
}

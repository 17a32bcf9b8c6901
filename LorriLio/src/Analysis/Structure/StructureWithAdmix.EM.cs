using System;
using ZALTERO;

namespace LorriLio.Analysis.Structure
{
	public partial class StructureWithAdmix
	{
		/// <summary>
		/// One EM step. Each allele copy (each genotype when HWE is not assumed) comes from one of
		/// the sample's populations: W holds the posterior of population q, proportional to
		/// Q[i,q]*P[j,q][y] (W1 and W2 for the two alleles under HWE). Q[i,q] becomes the mean of W
		/// over the sample's copies, and each P[j,q] the W-weighted counts plus lambda-1 (the mode
		/// under a Dirichlet(lambda) prior), normalised.
		/// </summary>
		private void PerformEM()
		{
			double[,][] counts = new double[m,r][];
			for(int j=0; j<m; j++)
				for(int q=0; q<r; q++)
					counts[j,q] = new double[cNumber[j]];

			double[] qSum = new double[r];
			int y, y1, y2;
			for(int i=0; i<n; i++)
			{
				Array.Clear(qSum, 0, r);
				int copies = 0;
				for(int j=0; j<m; j++)
				{
					if(IsMissing(i, j, out y, out y1, out y2))
						continue;
					if(assumeHWE && diplotypicData)
					{
						Posterior(W1, i, j, y1, qSum, counts);
						Posterior(W2, i, j, y2, qSum, counts);
						copies += 2;
					}
					else
					{
						Posterior(W, i, j, y, qSum, counts);
						copies++;
					}
				}
				if(copies > 0)
					for(int q=0; q<r; q++)
						Q[i, q] = qSum[q] / copies;
			}

			for(int j=0; j<m; j++)
				for(int q=0; q<r; q++)
				{
					double total = Functions.Sum(counts[j,q]) + cNumber[j]*(lambda-1);
					if(total <= 0)
						continue;
					for(int k=0; k<cNumber[j]; k++)
						P[j, q][k] = (counts[j,q][k] + lambda - 1) / total;
				}
		}

		/// <summary>
		/// Sets w[i,j,.] for the observed y and adds it to qSum and to the counts of y.
		/// </summary>
		private void Posterior(double[,,] w, int i, int j, int y, double[] qSum, double[,][] counts)
		{
			double sum = 0;
			for(int q=0; q<r; q++)
			{
				w[i, j, q] = Q[i, q] * P[j, q][y];
				sum += w[i, j, q];
			}
			if(sum == 0)
				return;
			for(int q=0; q<r; q++)
			{
				w[i, j, q] /= sum;
				qSum[q] += w[i, j, q];
				counts[j, q][y] += w[i, j, q];
			}
		}
	}
}

using System;
using ZALTERO;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Structure
{
	public partial class StructureNoAdmix
	{
		/// <summary>
		/// One EM step. Each sample belongs to one population: Q[i,j] becomes its posterior
		/// membership, proportional to Q[i,j] times the product over loci of P[l,j][y]; each P[l,j]
		/// becomes the membership-weighted counts plus lambda-1 (the mode under a Dirichlet(lambda)
		/// prior), normalised.
		/// </summary>
		private void PerformEM()
		{
			double[,][] counts = new double[m,r][];
			for(int l=0;l<m;l++)
				for(int j=0;j<r;j++)
					counts[l,j] = new double[cNumber[l]];

			double[] values = new double[r];
			int y,y1,y2;
			for(int i=0;i<n;i++)
			{
				for(int j=0;j<r;j++)
				{
					values[j] = Math.Log(Q[i,j]);
					for(int l=0;l<m;l++)
					{
						if(IsMissing(i,l,out y,out y1,out y2))
							continue;
						if(diplotypicData && assumeHWE)
							values[j] += Math.Log(P[l,j][y1]*P[l,j][y2]);
						else
							values[j] += Math.Log(P[l,j][y]);
					}
				}
				double sum = NStat.LogOfSum(values,Functions.MaxIndex(values));
				for(int j=0;j<r;j++)
					Q[i,j] = Math.Exp(values[j]-sum);

				for(int l=0;l<m;l++)
				{
					if(IsMissing(i,l,out y,out y1,out y2))
						continue;
					for(int j=0;j<r;j++)
					{
						if(diplotypicData && assumeHWE)
						{
							counts[l,j][y1] += Q[i,j];
							counts[l,j][y2] += Q[i,j];
						}
						else
							counts[l,j][y] += Q[i,j];
					}
				}
			}

			for(int l=0;l<m;l++)
				for(int j=0;j<r;j++)
				{
					double total = Functions.Sum(counts[l,j])+cNumber[l]*(lambda-1);
					if(total<=0)
						continue;
					for(int k=0;k<cNumber[l];k++)
						P[l,j][k] = (counts[l,j][k]+lambda-1)/total;
				}
		}
	}
}

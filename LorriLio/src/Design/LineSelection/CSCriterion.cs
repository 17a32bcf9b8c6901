/*
 * Scoring rules for a selected set of line indices. Subclasses supply a name and a score, and
 * Combine merges several criteria into one weighted sum of standardised, transformed scores.
 */
using ZALTERO;
using ZALTERO.FO;

namespace LorriLio.Design.LineSelection
{
	public abstract class CSCriterion
	{
		public abstract string Name { get; }
		public abstract double GetValue(int[] selected);
		public double[] GetValues(int[][] selected)
		{
			double[] values = new double[selected.Length];
			for(int i=0; i<values.Length; i++)
				values[i] = GetValue(selected[i]);
			return values;
		}
		public static CSCriterion Combine(CSCriterion[] crs, double[] weight, double[] means, double[] sds, DoubleUnary transformation)
		{
			return new CombinedCriterion(crs, weight, means, sds, transformation);
		}

		private class CombinedCriterion : CSCriterion
		{
			private CSCriterion[] crs;
			private double[] weight;
			private double[] means;
			private double[] sds;
			private DoubleUnary transformation;
			
			public CombinedCriterion(CSCriterion[] crs, double[] weight, double[] means, double[] sds, DoubleUnary transformation)
			{
				this.crs                   = crs;
				this.weight				   = Functions.SubArray(weight, new ZALTERO.Collections.Subset(crs.Length));
				this.transformation        = transformation;
				this.means				   = means;
				this.sds				   = sds;
			}
			/// <summary>
			/// Each criterion is standardised with its own mean and sd, then transformed, weighted
			/// and summed; a score of 5 with mean 3 and sd 2 becomes 1 before the transformation.
			/// </summary>
			public override double GetValue(int[] selected)
			{
				double sum = 0;
				for(int i=0; i<crs.Length; i++)
				{					
					double val = (crs[i].GetValue(selected) - means[i]) / sds[i];
					sum += weight[i] * transformation.Transform(val);
				}
				return sum;
			}
			public override string Name
			{
				get
				{					
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					for(int i=0; i<crs.Length; i++)
						sb.Append((int)(weight[i]*100)+"%"+crs[i].Name+"+");
					sb.Remove(sb.Length-1, 1);
					
					return sb.ToString();
				}
			}
		}
	}
}

/*
 * Supplies distance measures between two observations: shared numeric Euclidean, correlation and
 * Tanimoto instances, plus binary and categorical measures. Each one compares the two observations
 * and returns one double.
 */
using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Multivariate
{
	public class DistanceMeasures
	{
		public DistanceMeasures()
		{
		}

		public static readonly IDistanceMeasure Euclidean = new NumericEuclideanDistance();
		public static readonly IDistanceMeasure Correlation = new CorrelationDistance();
		public static readonly IDistanceMeasure Tanimoto = new TanimotoDistance();

		public static IDistanceMeasure[] GetNumericDistances()
		{
			return new IDistanceMeasure[] {Euclidean, Correlation};
		}

		public class NumericEuclideanDistance : IDistanceMeasure
		{
			#region IDistanceMeasure Members

			/// <summary>
			/// Root mean square of differences over positions where neither value is NaN: (1,NaN,3)
			/// and (4,5,3) give sqrt(9/2) ≈ 2.12. If every position holds a NaN, n stays 0 and 0/0
			/// yields NaN.
			/// </summary>
			public double GetDistance(IObservation obs1, IObservation obs2)
			{
				double d = 0;
				int n = 0;
				for(int i=0;i<obs1.Dimension;i++)
				{
					double d1 = (double) obs1[i];
					double d2 = (double) obs2[i];

					if(double.IsNaN(d1) || double.IsNaN(d2)) continue;
					d += Functions.Square(d1-d2);
					n++;
				}

				return (System.Math.Sqrt(d/n));
			}

			public string Name
			{
				get {return("Euclidean");}
			}

			#endregion
		}

		public class CorrelationDistance : IDistanceMeasure
		{
			#region IDistanceMeasure Members

			public double GetDistance(IObservation obs1, IObservation obs2)
			{
				double[] x1 = obs1 as NObservation;
				double[] x2 = obs2 as NObservation;
				// Correlation is taken on the samples that RemoveMissing returns; since it lies in
				// [-1,1], the distance lies in [0,2].
				Sample[] arraySamples = Sample.RemoveMissing(new Sample[] {new Sample(x1), new Sample(x2)});

				return (1-Functions.Correlation(arraySamples[0],arraySamples[1]));
			}

			public string Name
			{
				get {return( "1-Correlation" );}
			}
			#endregion
		}

		public class BinaryEuclideanDistance : IDistanceMeasure
		{
			#region IDistanceMeasure Members

			public double GetDistance(IObservation obs1, IObservation obs2)
			{
				bool[] x1 = obs1 as BObservation;
				bool[] x2 = obs2 as BObservation;
				double d = 0;

				int n = x1.Length;

				for(int i=0; i<n;i++)
				{
					bool b1 = x1[i];
					bool b2 = x2[i];

					if(b1!=b2) d=d + 1;
				}

				// Square root of the mismatch count, so four differing positions give 2; the
				// length is taken from x1.
				return (System.Math.Sqrt(d));
			}

			public string Name
			{
				get {return("Euclidean");}
			}

			#endregion
		}

		public class TanimotoDistance : IDistanceMeasure
		{
			#region IDistanceMeasure Members
			// 1-a/(b+c-a)

			public double GetDistance(IObservation obs1, IObservation obs2)
			{
				bool[] x1 = obs1 as BObservation;
				bool[] x2 = obs2 as BObservation;
				int b = 0;
				int c = 0;
				int a = 0;

				int n = x1.Length;
				for(int i=0; i<n;i++)
				{
					bool b1 = x1[i];
					bool b2 = x2[i];

					if(b1 == true) b++;
					if(b2 == true) c++;
					if(b1 == true && b2 == true) a++;
				}

				// b+c-a is zero only when all three counts are zero, so this guard covers the sole
				// division by zero.
				if((b==0)&&(c==0)&&(a==0)) return 1;

				// For {T,T,F} and {T,F,T}: b=2, c=2, a=1, so the distance is 1 - 1/3 ≈ 0.667.
				return (1 - ((double) a/(double) (b+c-a)));
			}
			public string Name
			{
				get {return("Tanimoto");}
			}

			#endregion
		}

		public class CategoricalEuclideanDistance :IDistanceMeasure
		{
			#region IDistanceMeasure Members

			public double GetDistance(IObservation obs1, IObservation obs2)
			{
				double d = 0;
				for(int i=0;i<obs1.Dimension;i++)
				{
					// Values are unboxed as int category codes, so only equality counts, not how
					// far apart the codes are.
					int d1 = (int)obs1[i];
					int d2 = (int)obs2[i];

					if(d1!=d2) d=d+1;
				}

				return (System.Math.Sqrt(d));
			}

			public string Name
			{
				get {return("Euclidean");}
			}

			#endregion
		}
	}
}

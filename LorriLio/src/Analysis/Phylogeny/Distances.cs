/*
 * Holds distance measures between two vectors, each as a nested IDistance class with GetDistance
 * and a Name. GetInstance maps only Euclidean, Sanghvi and Prevosti to instances; any other
 * string, including the names of the other classes here, throws. Every measure loops over
 * d1.Length, so d2 must be at least as long as d1.
 */
using System;
using ZALTERO;

namespace LorriLio.Analysis.Phylogeny
{
	/// <summary>
	/// Summary description for Distances.
	/// </summary>
	public class Distances
	{
		/// <summary>
		/// The switch compares strings exactly, so case and spelling must match.
		/// </summary>
		public static IDistance GetInstance(string distanceMeasure)
		{
			switch (distanceMeasure)
			{
				case "Euclidean":
					return new EuclideanDistance();
				case "Sanghvi":
					return new SanghviDistance();
				case "Prevosti":
					return new PrevostiDistance();
				default:
					throw new Exception("Unknown distance measure:"+distanceMeasure);
			}
		}

		#region Distances

		public class SanghviDistance:IDistance
		{
			public double GetDistance (double[] d1,double[] d2)
			{
				double ret=0;
				for (int i=0;i<d1.Length;i++)
				{
					// Skips components whose sum is zero, which would otherwise divide by zero.
					if (d1[i]+d2[i]==0)
						continue;
					ret+=Functions.Square(d1[i]-d2[i])/(d1[i]+d2[i]);
				}
				// Example: for {0.5,0.5} and {1,0}, the sum is 0.25/1.5 + 0.25/0.5 = 0.667, which
				// doubles to 1.333.
				return ret*2;
			}

			public string Name
			{
				get{return "Sanghvi";}
			}
		}

		public class PrevostiDistance : IDistance
		{
			public double GetDistance (double[] d1,double[] d2)
			{
				double ret=0;
				for (int i=0;i<d1.Length;i++)
					ret+=Math.Abs(d1[i]-d2[i]);
				// Half the sum of absolute differences. For {0.5,0.5} and {1,0} this gives
				// (0.5+0.5)/2 = 0.5.
				return ret/2;
			}

			public string Name
			{
				get{return "Prevosti";}
			}
		}

		public class BNDistance : IDistance
		{
			public double GetDistance(double[] d1,double[] d2)
			{
				double ret=0;
				for (int i=0;i<d1.Length;i++)
					ret+=Math.Sqrt(d1[i]*d2[i]);
				// Math.Acos returns NaN when the summed root products fall outside [-1,1].
				// Identical vectors summing to 1 give acos(1) = 0.
				ret = Math.Acos(ret);
				return ret*ret;
			}

			public string Name
			{
				get{return "BN";}
			}
		}

		public class EuclideanDistance : IDistance
		{
			public double GetDistance(double[] d1,double[] d2)
			{
				double ret=0;
				for (int i=0;i<d1.Length;i++)
					ret+=Functions.Square(d1[i]-d2[i]);
				// For {0.5,0.5} and {1,0}, this is sqrt(0.25+0.25) = 0.707.
				return Math.Sqrt(ret);
			}

			public string Name
			{
				get{return "Euclidean";}
			}
		}

		public class CSEChordDistance : IDistance
		{
			public double GetDistance(double[] d1,double[] d2)
			{
				double ret=0;
				for (int i=0;i<d1.Length;i++)
					ret+=Math.Sqrt(d1[i]*d2[i]);
				ret=Math.Sqrt(2-2*ret);
				// Takes the chord length sqrt(2-2Σ√(xy)) and scales it by 2/π.
				return 2*ret/Math.PI;
			}

			public string Name
			{
				get{return "CSEChord";}
			}
		}

		public class Nei1983Distance : IDistance
		{
			public double GetDistance(double[] d1,double[] d2)
			{
				double ret=0;
				for (int i=0;i<d1.Length;i++)
					ret+=Math.Sqrt(d1[i]*d2[i]);
				return 1-ret;
			}

			public string Name
			{
				get{return "Nei1983";}
			}
		}

		public class ReynoldsDistance : IDistance
		{
			public double GetDistance(double[] d1,double[] d2)
			{
				double tp=0;
				double bt=0;
				for (int i=0;i<d1.Length;i++)
				{
					tp+=Functions.Square(d1[i]-d2[i]);
					bt+=d1[i]*d2[i];
				}
				// Squared differences are divided by 2 minus twice the sum of products, and the
				// square root is taken.
				return Math.Sqrt(tp/(2-2*bt));
			}

			public string Name
			{
				get{return "Reynolds";}
			}
		}

		public class Nei1972Distance : IDistance
		{
			public double GetDistance(double[] d1,double[] d2)
			{
				double denom1=0;
				double denom2=0;
				double num=0;
				for (int i=0;i<d1.Length;i++)
				{
					denom1+=d1[i]*d1[i];
					num+=d1[i]*d2[i];
					denom2+=d2[i]*d2[i];
				}
				// The negative log of the cosine similarity of the two vectors. It is zero for
				// proportional vectors.
				return -1*Math.Log(num/Math.Sqrt(denom1*denom2));
			}

			public string Name
			{
				get{return "Nei1972";}
			}
		}

		public class Nei1973Distance : IDistance
		{
			public double GetDistance(double[] d1,double[] d2)
			{
				double denom1=0;
				double denom2=0;
				double num=0;
				for (int i=0;i<d1.Length;i++)
				{
					denom1+=d1[i]*d1[i];
					num+=d1[i]*d2[i];
					denom2+=d2[i]*d2[i];
				}
				// Equals half the squared Euclidean distance, since (Σx²+Σy²)/2 - Σxy = Σ(x-y)²/2.
				return (denom1+denom2)/2-num;
			}

			public string Name
			{
				get{return "Nei1973";}
			}
		}

		public class RogersDistance :IDistance
		{
			public double GetDistance (double[] d1,double[] d2)
			{
				double ret=0;
				for (int i=0;i<d1.Length;i++)
					ret+=Functions.Square(d1[i]-d2[i]);
				// The Euclidean distance divided by √2. For {0.5,0.5} and {1,0} this gives
				// sqrt(0.5/2) = 0.5.
				return Math.Sqrt(ret/2);
			}

			public string Name
			{
				get{return "Rogers";}
			}
		}

		#endregion
	}
}

using System;

namespace LorriLio.Util.SNPSimulation
{
	///<summary>
	/// Random generator for the simulation on top of System.Random. Every draw is made from
	/// NextDouble, so a subclass that overrides it changes the whole stream.
	///</summary>
	public class CARandom : ICARandom
	{
		private Random random;

		///<summary>
		/// Create a generator with a seed; the same seed gives the same stream
		///</summary>
		///<param name="seed">seed</param>
		public CARandom(int seed)
		{
			this.random = new Random(seed);
		}

		///<summary>
		/// Uniform value in [0, 1)
		///</summary>
		public virtual double NextDouble()
		{
			return this.random.NextDouble();
		}

		///<summary>
		/// Uniform integer in [0, max)
		///</summary>
		public int Next(int max)
		{
			return Math.Min((int) (NextDouble() * max), max - 1);
		}

		///<summary>
		/// Poisson value. The mean is taken in parts of at most 30 whose draws are summed, which
		/// keeps exp(-part) clear of underflow.
		///</summary>
		///<param name="lambda">mean</param>
		public int NextPoisson(double lambda)
		{
			int n = 0;
			while (lambda > 0)
			{
				double part = Math.Min(lambda, 30);
				lambda -= part;
				double limit = Math.Exp(-part);
				double product = NextDouble();
				while (product > limit)
				{
					n ++;
					product *= NextDouble();
				}
			}
			return n;
		}

		///<summary>
		/// Exponential waiting time with the given rate; a rate of zero never comes
		///</summary>
		///<param name="lambda">rate</param>
		public double NextExponential(double lambda)
		{
			if (lambda <= 0)
				return double.PositiveInfinity;
			return -Math.Log(1.0 - NextDouble()) / lambda;
		}

		///<summary>
		/// Normal value (Box-Muller)
		///</summary>
		///<param name="mean">mean</param>
		///<param name="variance">variance</param>
		public double NextNormal(double mean, double variance)
		{
			double u = 1.0 - NextDouble();
			double z = Math.Sqrt(-2.0 * Math.Log(u)) * Math.Cos(2.0 * Math.PI * NextDouble());
			return mean + Math.Sqrt(variance) * z;
		}

		///<summary>
		/// Gamma value of scale 1 (Marsaglia and Tsang; a shape below 1 is raised by one and scaled
		/// back with U^(1/shape))
		///</summary>
		///<param name="shape">shape</param>
		public double NextGamma(double shape)
		{
			if (shape < 1)
				return NextGamma(shape + 1) * Math.Pow(1.0 - NextDouble(), 1.0 / shape);
			double d = shape - 1.0 / 3.0;
			double c = 1.0 / Math.Sqrt(9.0 * d);
			while (true)
			{
				double x = NextNormal(0, 1);
				double v = 1.0 + c * x;
				if (v <= 0)
					continue;
				v = v * v * v;
				double u = 1.0 - NextDouble();
				if (Math.Log(u) < 0.5 * x * x + d - d * v + d * Math.Log(v))
					return d * v;
			}
		}

		///<summary>
		/// Shuffle the numbers at positions first to last-1 (Fisher-Yates)
		///</summary>
		///<param name="array">array of numbers</param>
		///<param name="first">first position</param>
		///<param name="last">position after the last one</param>
		public void Shuffle(int[] array, int first, int last)
		{
			for (int i = last - 1; i > first; i--)
			{
				int j = first + Next(i - first + 1);
				int t = array[i];
				array[i] = array[j];
				array[j] = t;
			}
		}
	}
}

using System;
using ZALTERO;

namespace LorriLio.Util.SNPSimulation
{
	///<summary>
	/// Class that holds the basic information for simulation
	///</summary>
	public class CABasicInfo
	{
		/// <summary>
		/// Number of gametes
		/// </summary>
		public int GameteNo = 8;
		
		/// <summary>
		/// Number of sites
		/// </summary>
		public int SiteNo = 100;
		
		/// <summary>
		/// Population size
		/// </summary>
		public double N = 1000;

		/// <summary>
		/// Recombination rate
		/// </summary>
		public double RecombinationRate = 0;

		/// <summary>
		/// Random number generator instance
		/// </summary>
		public ICARandom Random;

		/// <summary>
		/// Create an empty instance
		/// </summary>
		public CABasicInfo()
		{ }
		
		/// <summary>
		/// Create an instance with specified parameters
		/// </summary>
		/// <param name="gameteNo">number of gametes</param>
		/// <param name="siteNo">number of sites</param>
		/// <param name="n">effective population size</param>
		/// <param name="recombinationRate">recombination rate</param>
		/// <param name="random">random number generator instance</param>
		public CABasicInfo(int gameteNo, int siteNo, double n, double recombinationRate, ICARandom random)
		{
			this.GameteNo = gameteNo;
			this.SiteNo = siteNo;
			this.N = n;
			this.RecombinationRate = recombinationRate;
			this.Random = random;
		}

		///<summary>
		/// Getter of Time to the Most Recent Ancestor (TMRC) mean
		///</summary>
		public double TMRCAMean
		{
			get
			{
				// The mean is 2(1 - 1/n) in units of 2N generations. For example, n = 8 gives
				// 1.75.
				return 2 * (1 - 1.0 / GameteNo);
			}
		}

		///<summary>
		/// Getter of Time to the Most Recent Ancestor (TMRC) variance
		///</summary>
		public double TMRCAVariance
		{
			get
			{
				double var = 0;
				// The sum runs over the coalescence intervals from k = 2 to n. For n = 2 it is
				// 4/(4·1) = 1.
				for (int k = 2; k <= GameteNo; k ++)
					var += 4.0 / (Functions.Square((double) k) * Functions.Square((double) (k-1)));
				return var;
			}
		}

		///<summary>
		/// Getter for Ewens% A*
		///</summary>
		public double A
		{
			get
			{
				double sum = 0; 
				// The sum stops at n-1, so A = sum over i < n of 1/i. For example, n = 4 gives 1 +
				// 0.5 + 0.333 = 1.833. With n of 1 or less, the result is 0.
				for (int i = 1; i < GameteNo; i ++)
					sum += 1.0 / i;
				return sum;
			}
		}
		
		///<summary>
		/// Getter for Ewens% A2
		///</summary>
		public double A2
		{
			get
			{
				double sum = 0; 
				for (int i = 1; i < GameteNo; i ++)
					sum += 1.0 / Functions.Square((double) i);
				return sum;
			}
		}
		
		
	}
}

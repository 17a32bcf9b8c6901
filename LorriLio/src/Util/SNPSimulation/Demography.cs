/*
 * Supplies waiting times for coalescence and recombination events under three population
 * histories: constant size, continuous exponential growth, and a series of periods. Each class
 * draws an exponential variate at the given rate and scales it by twice a population size; the
 * growth models then rescale the coalescence wait. MoveNext lets the caller step from one
 * demographic period to the next, and only the period model ever advances.
 */
namespace LorriLio.Util.SNPSimulation
{
	using System;

	using ZALTERO.Statistics;
	
	public class CAConstantDemography : ICADemography
	{
		private double n;
		private ICARandom random;

		public CAConstantDemography(CABasicInfo bi)
		{
			this.random = bi.Random;
			this.n = bi.N;
		}

		#region ICADemography Members

		public double N
		{
			get
			{
				return this.n;
			}
		}

		/// <summary>
		/// The wait is Exp(rateCA) times 2N; currentTime and period do not affect it.
		/// </summary>
		public double GetTimeToCA(double currentTime, double rateCA, int period)
		{
			return this.random.NextExponential(rateCA) * 2.0 * this.n;
		}

		public double GetTimeToRE(double currentTime, double rateRE)
		{
			return this.random.NextExponential(rateRE) * 2.0 * this.n;
		}

		/// <summary>
		/// Returns false, so callers stay in a single period.
		/// </summary>
		public bool MoveNext(ref int period, ref double nextTime)
		{
			// assumes constant demography
			return false;
		}
		#endregion
	}

	public class CAExponentialDemography : ICADemography
	{
		private double n;						// population size
		private double growthRate;				// growth rate
		private ICARandom random;

		public CAExponentialDemography(CABasicInfo bi, double growthRate)
		{
			this.random = bi.Random;
			this.n = bi.N;
			this.growthRate = growthRate;
		}

		#region ICADemography Members

		public double N
		{
			get
			{
				return this.n;
			}
		}

		public double GrowthRate
		{
			get
			{
				return this.growthRate;
			}
		}


		public double GetTimeToCA(double currentTime, double rateCA, int period)
		{
			double ret = this.random.NextExponential(rateCA) * 2.0 * n;

			// The constant-size wait t is mapped to a growth time starting from currentTime T as
			// ln(exp(gT) + g t)/g - T. Example: g = 0.01, T = 0, t = 50 gives ln(1.5)/0.01 ≈ 40.5.
			// With negative g the log argument can fall below zero, which gives NaN and is
			// reported as an error.
			ret = Math.Log(Math.Exp(this.growthRate * currentTime) + this.growthRate * ret) / this.growthRate - currentTime;
			if(double.IsNaN(ret))
				throw new PGException(typeof(CAExponentialDemography).Name, "GetTimeToCA", "Coalsence time is infinite; This might suggest the growth rate is too negative; Try a smaller value.");
			return ret;
		}

		public double GetTimeToRE(double currentTime, double rateRE)
		{
			// Recombination waits ignore growth and use the fixed size n.
			return this.random.NextExponential(rateRE) * 2.0 * n;
		}

		public bool MoveNext(ref int period, ref double nextTime)
		{
			return false;
		}
		#endregion
	}

	// Warning warning: requires demography parameter as [Nb Ne Tduration], in period from recent to past.
	public class CAPeriodDemography : ICADemography
	{
		private double n;						// current population size
		/// <summary>
		/// Arrays have periodNo + 1 slots and are filled from index 1; index 0 stays 0, so
		/// cumDuration[0] = 0 and cumDuration[p] is the end time of period p.
		/// </summary>
		private double[] nBeg;
		private double[] nEnd;
		private double[] periodGrowth;
		private double[] cumDuration;
		private ICARandom random;

		public CAPeriodDemography(CABasicInfo bi, double[] periodParamters)
		{
			if (periodParamters.Length == 0)
				throw new PGException(typeof(CAPeriodDemography).Name, "(Constructor)", "Demography period parameters not specifed.");
			// Each period takes exactly three values: size at the recent end, size at the past
			// end, and duration.
			if (periodParamters.Length % 3 != 0)
				throw new PGException(typeof(CAPeriodDemography).Name, "(Constructor)", "Invalid period parameters.");

			this.random = bi.Random;
			int periodNo = periodParamters.Length / 3;
			this.n = bi.N;
			this.nBeg = new double[periodNo + 1];
			this.nEnd = new double[periodNo + 1];
			this.cumDuration = new double[periodNo + 1];
			this.periodGrowth = new double[periodNo + 1];
			for (int i = 0; i < periodNo; ++i)
			{
				this.nBeg[i + 1] = periodParamters[3 * i];
				this.nEnd[i + 1] = periodParamters[3 * i + 1];
				this.cumDuration[i + 1] = this.cumDuration[i] + periodParamters[3 * i + 2];
				// Growth rate per unit time moving back into the past. Example: Nb 1000, Ne 500,
				// duration 10 gives -ln(0.5)/10 ≈ 0.0693. If Nb equals Ne the rate is 0, and
				// GetTimeToCA then uses the constant size Nb.
				this.periodGrowth[i + 1] = -Math.Log(this.nEnd[i + 1] / this.nBeg[i + 1]) / periodParamters[3 * i + 2];
			}
		}

		#region ICADemography Members

		public double N
		{
			get
			{
				return this.n;
			}
		}

		#endregion

		public int PeriodNo
		{
			get
			{
				return nBeg.Length - 1;
			}
		}
		
		public double GetTimeToCA(double currentTime, double rateCA, int period)
		{
			// Period p starts at cumDuration[p - 1]. The draw is scaled by that period's starting
			// size and adjusted for the growth already elapsed within the period: ln(1 + t g
			// exp(-g (T - start)))/g.
			if (this.periodGrowth[period] == 0)
				return this.random.NextExponential(rateCA) * 2.0 * this.nBeg[period];
			double ret = Math.Log(1.0 + this.random.NextExponential(rateCA) * this.periodGrowth[period] * 2.0 * this.nBeg[period]
				* Math.Exp(-this.periodGrowth[period] * (currentTime - this.cumDuration[period - 1]))) / this.periodGrowth[period];
			if (double.IsNaN(ret))
				throw new PGException(typeof(CAPeriodDemography).Name, "GetTimeToCA", "Coalsence time is infinite; This might suggest the growth rate is too negative; Try a smaller value.");
			return ret;
		}

		public double GetTimeToRE(double currentTime, double rateRE)
		{
			// Uses the base size n from CABasicInfo, not the size of the current period.
			return random.NextExponential(rateRE) * 2 * n;
		}

		public bool MoveNext(ref int period, ref double nextTime)
		{
			// Case 0 out of period
			// Case 1 coalescent just branches into a new period

			bool ret = period < this.PeriodNo && nextTime > this.cumDuration[period];
			// Example with durations 10 and 20: cumDuration is [0, 10, 30], and period 1 with
			// nextTime 12 becomes period 2 with nextTime 10. From period 0, any positive nextTime
			// moves to period 1 at time 0. Returns false in the last period or when nextTime lies
			// within the current period.
			if (ret)
			{
				nextTime = this.cumDuration[period];
				++period;
			}
			return ret;
		}
	}
}

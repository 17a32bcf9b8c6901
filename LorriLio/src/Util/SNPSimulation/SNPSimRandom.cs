using System;

namespace LorriLio.Util.SNPSimulation
{
	///<summary>
	/// Random generator of the simulation with its own stream, independent of System.Random:
	/// L'Ecuyer's combination of two multiplicative congruential generators, with a Bays-Durham
	/// shuffle table. Same seed, same stream, on any runtime.
	///</summary>
	public class SNPSimRandom : CARandom
	{
		private const int M1 = 2147483563, A1 = 40014, Q1 = 53668, R1 = 12211;
		private const int M2 = 2147483399, A2 = 40692, Q2 = 52774, R2 = 3791;
		private const int TableSize = 32;
		private const int Divisor = 1 + (M1 - 1) / TableSize;

		private int state1;
		private int state2;
		private int last;
		private int[] table = new int[TableSize];

		///<summary>
		/// Create a generator with a seed (a seed below 1 counts as 1)
		///</summary>
		///<param name="seed">seed</param>
		public SNPSimRandom(int seed) : base(seed)
		{
			this.state1 = Math.Max(seed, 1);
			this.state2 = this.state1;
			// The first eight values warm the first generator up and are thrown away.
			for (int j = TableSize + 7; j >= 0; j--)
			{
				this.state1 = Step(this.state1, A1, Q1, R1, M1);
				if (j < TableSize)
					this.table[j] = this.state1;
			}
			this.last = this.table[0];
		}

		/// <summary>
		/// One step of a*s mod m, by Schrage's method so that nothing overflows
		/// </summary>
		private static int Step(int s, int a, int q, int r, int m)
		{
			int k = s / q;
			s = a * (s - k * q) - k * r;
			return s < 0 ? s + m : s;
		}

		///<summary>
		/// Uniform value in (0, 1)
		///</summary>
		public override double NextDouble()
		{
			this.state1 = Step(this.state1, A1, Q1, R1, M1);
			this.state2 = Step(this.state2, A2, Q2, R2, M2);
			int j = this.last / Divisor;
			this.last = this.table[j] - this.state2;
			this.table[j] = this.state1;
			if (this.last < 1)
				this.last += M1 - 1;
			return (double) this.last / M1;
		}
	}
}

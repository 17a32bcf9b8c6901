using System;

namespace ZALTERO
{
	/// <summary>
	/// A function of a single value, as solvers and optimizers see it
	/// </summary>
	[Serializable]
	public abstract class SVFunction
	{
		public abstract double this[double x]{get;}

		/// <summary>
		/// Wraps a single value handler.
		/// </summary>
		public static SVFunction New(SVHandler f)
		{
			return new SV(f);
		}

		/// <summary>
		/// The multi value handler f seen as a function of its argument i, the others fixed at args.
		/// </summary>
		public static SVFunction New(MVHandler f, double[] args, int i)
		{
			return new MV(f, args, i);
		}

		private class SV : SVFunction
		{
			private SVHandler f;
			public SV(SVHandler f) { this.f = f; }
			public override double this[double x] { get { return f(x); } }
		}

		private class MV : SVFunction
		{
			private MVHandler f;
			private double[] args;
			private int i;

			public MV(MVHandler f, double[] args, int i)
			{
				this.f = f;
				this.args = (double[])args.Clone();
				this.i = i;
			}

			public override double this[double x]
			{
				get
				{
					double[] a = (double[])args.Clone();
					a[i] = x;
					return f(a);
				}
			}
		}
	}
}

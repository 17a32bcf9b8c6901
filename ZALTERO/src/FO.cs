using System;

namespace ZALTERO.FO
{
	#region Bases

	/// <summary>
	/// Function object: double -> double
	/// </summary>
	[Serializable]
	public abstract class DoubleUnary
	{
		public abstract double Transform(double x);
	}

	/// <summary>
	/// Function object: double[] -> double (a summary statistic)
	/// </summary>
	[Serializable]
	public abstract class DoubleSummary
	{
		public abstract string Name{get;}
		public abstract double Transform(double[] dArray);
	}

	/// <summary>
	/// Function object: (double, double) -> double
	/// </summary>
	[Serializable]
	public abstract class DoubleBinary
	{
		public abstract double Transform(double x, double y);
	}

	/// <summary>
	/// Function object: (int, int) -> int
	/// </summary>
	[Serializable]
	public abstract class IntBinary
	{
		public abstract int Transform(int x, int y);
	}

	/// <summary>
	/// Function object: string -> string
	/// </summary>
	[Serializable]
	public abstract class StringUnary
	{
		public abstract string Transform(string s);
	}

	#endregion

	#region DoubleUnary

	/// <summary>
	/// Box-Cox power transformation, (x^lambda-1)/lambda, log(x) when lambda is 0
	/// </summary>
	[Serializable]
	public class BoxCox : DoubleUnary
	{
		private double lambda;
		public BoxCox(double lambda) { this.lambda = lambda; }
		public override double Transform(double x)
		{
			return lambda == 0 ? Math.Log(x) : (Math.Pow(x, lambda) - 1) / lambda;
		}
	}

	/// <summary>
	/// Generalized log, log(x+sqrt(x*x+alpha))
	/// </summary>
	[Serializable]
	public class GLog : DoubleUnary
	{
		private double alpha;
		public GLog(double alpha) { this.alpha = alpha; }
		public override double Transform(double x) { return Math.Log(x + Math.Sqrt(x * x + alpha)); }
	}

	/// <summary>
	/// Logarithm, natural unless a base is given
	/// </summary>
	[Serializable]
	public class Log : DoubleUnary
	{
		private double logBase = Math.E;
		public Log() { }
		public Log(double logBase) { this.logBase = logBase; }
		public override double Transform(double x) { return Math.Log(x, logBase); }
	}

	/// <summary>
	/// -log10(x), as for p-values
	/// </summary>
	[Serializable]
	public class NLog10 : DoubleUnary
	{
		public override double Transform(double x) { return -Math.Log10(x); }
	}

	[Serializable]
	public class Abs : DoubleUnary
	{
		public override double Transform(double x) { return Math.Abs(x); }
	}

	[Serializable]
	public class Negative : DoubleUnary
	{
		public override double Transform(double x) { return -x; }
	}

	#endregion

	#region DoubleBinary

	/// <summary>x*y</summary>
	[Serializable]
	public class Product2 : DoubleBinary
	{
		public override double Transform(double x, double y) { return x * y; }
	}

	/// <summary>sqrt(x*y)</summary>
	[Serializable]
	public class ProductSqrt : DoubleBinary
	{
		public override double Transform(double x, double y) { return Math.Sqrt(x * y); }
	}

	/// <summary>(x-y)^2/(x+y), 0 when both are 0 (a chi-square term)</summary>
	[Serializable]
	public class XSquare : DoubleBinary
	{
		public override double Transform(double x, double y) { return x + y == 0 ? 0 : (x - y) * (x - y) / (x + y); }
	}

	/// <summary>|x-y|</summary>
	[Serializable]
	public class DifferenceAbs : DoubleBinary
	{
		public override double Transform(double x, double y) { return Math.Abs(x - y); }
	}

	/// <summary>(x-y)^2</summary>
	[Serializable]
	public class DifferenceSquare : DoubleBinary
	{
		public override double Transform(double x, double y) { return (x - y) * (x - y); }
	}

	/// <summary>min(x,y)</summary>
	[Serializable]
	public class Min2 : DoubleBinary
	{
		public override double Transform(double x, double y) { return Math.Min(x, y); }
	}

	/// <summary>x-y</summary>
	[Serializable]
	public class IntDifference2 : IntBinary
	{
		public override int Transform(int x, int y) { return x - y; }
	}

	#endregion

	#region StringUnary

	[Serializable]
	public class ToUpper : StringUnary
	{
		public override string Transform(string s) { return s.ToUpper(); }
	}

	[Serializable]
	public class ToLower : StringUnary
	{
		public override string Transform(string s) { return s.ToLower(); }
	}

	#endregion
}

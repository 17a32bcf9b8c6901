/*
 * Small serializable predicate objects that test a double or an int against a bound fixed at
 * construction. Callers hold them through the abstract bases and call Predicate once per value.
 * The double comparisons also override ToString to give a short label of the condition.
 */
using System;

namespace ZALTERO.If
{
	#region Bases

	/// <summary>
	/// Predicate on a double; ToString describes the condition (shown in legends)
	/// </summary>
	[Serializable]
	public abstract class DoublePredicator
	{
		public abstract bool Predicate(double x);
	}

	/// <summary>
	/// Integer counterpart of DoublePredicator. The int subclasses below define no ToString
	/// override, so their text is the default full type name.
	/// </summary>
	[Serializable]
	public abstract class IntPredicator
	{
		public abstract bool Predicate(int x);
	}

	[Serializable]
	public abstract class StringPredicator
	{
		public abstract bool Predicate(string s);
	}

	[Serializable]
	public abstract class ObjectPredicator
	{
		public abstract bool Predicate(object obj);
	}

	#endregion

	#region Comparisons with a double

	[Serializable]
	public class LT : DoublePredicator
	{
		private double d;
		public LT(double d) { this.d = d; }
		/// <summary>
		/// Every comparison with NaN is false, so a NaN input fails LT, GT and the or-equal forms
		/// alike.
		/// </summary>
		public override bool Predicate(double x) { return x < d; }
		/// <summary>
		/// The label is the operator followed by the bound, formatted with the current culture.
		/// LT(2.5) reads "&lt;2.5", and under a comma-decimal culture it reads "&lt;2,5".
		/// </summary>
		public override string ToString() { return "<" + d; }
	}

	[Serializable]
	public class GT : DoublePredicator
	{
		private double d;
		public GT(double d) { this.d = d; }
		public override bool Predicate(double x) { return x > d; }
		public override string ToString() { return ">" + d; }
	}

	[Serializable]
	public class Eq : DoublePredicator
	{
		private double d;
		public Eq(double d) { this.d = d; }
		/// <summary>
		/// This is exact floating-point equality. 0.1 + 0.2 tested against Eq(0.3) returns false,
		/// and NaN never matches, not even Eq(double.NaN).
		/// </summary>
		public override bool Predicate(double x) { return x == d; }
		public override string ToString() { return "=" + d; }
	}

	[Serializable]
	public class LTOrEq : DoublePredicator
	{
		private double d;
		public LTOrEq(double d) { this.d = d; }
		public override bool Predicate(double x) { return x <= d; }
		public override string ToString() { return "<=" + d; }
	}

	[Serializable]
	public class GTOrEq : DoublePredicator
	{
		private double d;
		public GTOrEq(double d) { this.d = d; }
		public override bool Predicate(double x) { return x >= d; }
		public override string ToString() { return ">=" + d; }
	}

	#endregion

	#region Comparisons with an int

	[Serializable]
	public class IntLT : IntPredicator
	{
		private int n;
		public IntLT(int n) { this.n = n; }
		public override bool Predicate(int x) { return x < n; }
	}

	[Serializable]
	public class IntGT : IntPredicator
	{
		private int n;
		public IntGT(int n) { this.n = n; }
		public override bool Predicate(int x) { return x > n; }
	}

	[Serializable]
	public class IntLTOrEq : IntPredicator
	{
		private int n;
		public IntLTOrEq(int n) { this.n = n; }
		public override bool Predicate(int x) { return x <= n; }
	}

	[Serializable]
	public class IntGTOrEq : IntPredicator
	{
		private int n;
		public IntGTOrEq(int n) { this.n = n; }
		public override bool Predicate(int x) { return x >= n; }
	}

	#endregion
}

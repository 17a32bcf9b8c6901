using System;
using System.Collections.Generic;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	#region Basis
	/// <summary>
	/// A derived variable: a function of one row of a predictor. Bases order first by kind and
	/// then by their description (ToString), so they can key a sorted list and compare equal
	/// when they compute the same thing.
	/// </summary>
	[Serializable]
	public abstract class Basis : IComparable
	{
		public abstract string GetName(IPredictor pred);
		public abstract double Transform(DoubleVector row);
		public abstract DoubleVector Transform(IPredictor pred);

		public virtual int CompareTo(object obj)
		{
			int ret = string.CompareOrdinal(GetType().Name, obj.GetType().Name);
			return ret != 0 ? ret : string.CompareOrdinal(ToString(), obj.ToString());
		}

		public override bool Equals(object obj)
		{
			return obj is Basis && CompareTo(obj) == 0;
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		/// <summary>
		/// Applies f to each value of the basis b on pred.
		/// </summary>
		protected static DoubleVector Map(Basis b, IPredictor pred, Func<double, double> f)
		{
			DoubleVector v = b.Transform(pred);
			DoubleVector ret = new DoubleVector(v.Length);
			for (int i = 0; i < v.Length; i++)
				ret[i] = f(v[i]);
			return ret;
		}
	}
	#endregion Basis

	#region OriBasis
	/// <summary>
	/// Column col of the predictor, unchanged.
	/// </summary>
	[Serializable]
	public class OriBasis : Basis
	{
		private int col;

		public OriBasis(int col)
		{
			this.col = col;
		}

		public override string GetName(IPredictor pred) { return pred.GetColumnName(col); }
		public override double Transform(DoubleVector row) { return row[col]; }
		public override DoubleVector Transform(IPredictor pred) { return ((DoubleVector)pred.Col(col)).Clone() as DoubleVector; }

		public override int CompareTo(object obj)
		{
			OriBasis b = obj as OriBasis;
			return b == null ? base.CompareTo(obj) : col.CompareTo(b.col);
		}

		public override string ToString() { return "x" + col; }
	}
	#endregion OriBasis

	#region ProductBasis, PowerBasis, NCSTerm
	/// <summary>
	/// Product of bases; with no factor it is the intercept, 1 on every row.
	/// </summary>
	[Serializable]
	internal class ProductBasis : Basis
	{
		private Basis[] factors;

		public ProductBasis(Basis[] factors)
		{
			this.factors = factors;
		}

		public override string GetName(IPredictor pred)
		{
			if (factors.Length == 0)
				return "(intercept)";
			string[] names = new string[factors.Length];
			for (int i = 0; i < names.Length; i++)
				names[i] = factors[i].GetName(pred);
			return string.Join("*", names);
		}

		public override double Transform(DoubleVector row)
		{
			double ret = 1;
			foreach (Basis b in factors)
				ret *= b.Transform(row);
			return ret;
		}

		public override DoubleVector Transform(IPredictor pred)
		{
			DoubleVector ret = new DoubleVector(pred.Rows, 1.0);
			foreach (Basis b in factors)
			{
				DoubleVector v = b.Transform(pred);
				for (int i = 0; i < ret.Length; i++)
					ret[i] *= v[i];
			}
			return ret;
		}

		public override string ToString()
		{
			string[] s = new string[factors.Length];
			for (int i = 0; i < s.Length; i++)
				s[i] = factors[i].ToString();
			return "(" + string.Join("*", s) + ")";
		}
	}

	/// <summary>
	/// x^power, or the truncated power (x-knot)+^power when knot is a number.
	/// </summary>
	[Serializable]
	internal class PowerBasis : Basis
	{
		private Basis x;
		private double knot;
		private int power;

		public PowerBasis(Basis x, double knot, int power)
		{
			this.x = x;
			this.knot = knot;
			this.power = power;
		}

		private double Value(double v)
		{
			if (!double.IsNaN(knot))
				v = Math.Max(0, v - knot);
			return Math.Pow(v, power);
		}

		public override string GetName(IPredictor pred)
		{
			string name = x.GetName(pred);
			return (double.IsNaN(knot) ? name : "(" + name + "-" + knot + ")+") + "^" + power;
		}

		public override double Transform(DoubleVector row) { return Value(x.Transform(row)); }
		public override DoubleVector Transform(IPredictor pred) { return Map(x, pred, Value); }
		public override string ToString() { return "(" + x + "-" + knot.ToString("R") + ")^" + power; }
	}

	/// <summary>
	/// Natural cubic spline term d_k(x) - d_{K-1}(x), with d_k(x) = ((x-k)+^3 - (x-K)+^3)/(K-k),
	/// knot k, next-to-last knot and last knot K; it is linear beyond the last knot.
	/// </summary>
	[Serializable]
	internal class NCSTerm : Basis
	{
		private Basis x;
		private double knot, prevLast, last;

		public NCSTerm(Basis x, double knot, double prevLast, double last)
		{
			this.x = x;
			this.knot = knot;
			this.prevLast = prevLast;
			this.last = last;
		}

		private double D(double v, double k)
		{
			return (Math.Pow(Math.Max(0, v - k), 3) - Math.Pow(Math.Max(0, v - last), 3)) / (last - k);
		}

		private double Value(double v) { return D(v, knot) - D(v, prevLast); }

		public override string GetName(IPredictor pred) { return "NCS(" + x.GetName(pred) + "," + knot + ")"; }
		public override double Transform(DoubleVector row) { return Value(x.Transform(row)); }
		public override DoubleVector Transform(IPredictor pred) { return Map(x, pred, Value); }
		public override string ToString() { return "ncs(" + x + "," + knot.ToString("R") + "," + last.ToString("R") + ")"; }
	}
	#endregion ProductBasis, PowerBasis, NCSTerm

	#region CSBasis, NCSBasis
	/// <summary>
	/// Cubic spline in truncated power form: x, x^2, x^3 and (x-k)+^3 for each knot k.
	/// </summary>
	public static class CSBasis
	{
		public static Basis[] Expand(Basis x, double[] knots)
		{
			List<Basis> ret = new List<Basis>();
			ret.Add(x);
			ret.Add(new PowerBasis(x, double.NaN, 2));
			ret.Add(new PowerBasis(x, double.NaN, 3));
			foreach (double k in knots)
				ret.Add(new PowerBasis(x, k, 3));
			return ret.ToArray();
		}
	}

	/// <summary>
	/// Natural cubic spline with K knots: x and the K-2 terms d_k - d_{K-1} (the intercept is
	/// left to the model).
	/// </summary>
	public static class NCSBasis
	{
		public static Basis[] Expand(Basis x, double[] knots)
		{
			double[] k = (double[])knots.Clone();
			Array.Sort(k);
			List<Basis> ret = new List<Basis>();
			ret.Add(x);
			for (int i = 0; i < k.Length - 2; i++)
				ret.Add(new NCSTerm(x, k[i], k[k.Length - 2], k[k.Length - 1]));
			return ret.ToArray();
		}
	}
	#endregion CSBasis, NCSBasis

	#region BasisList
	/// <summary>
	/// Predictor whose columns are bases evaluated on an input. The bases refer to the columns of
	/// the input's original, so a list built on a list still reads the same data.
	/// </summary>
	[Serializable]
	public class BasisList : IPredictor
	{
		private IPredictor input;
		private Basis[] source;
		private List<Basis> bases = new List<Basis>();

		/// <summary>
		/// addOriginal keeps the given predictor's own columns as the first columns.
		/// </summary>
		public BasisList(IPredictor input, bool addOriginal)
		{
			this.input = input.OriginalInput;
			source = new Basis[input.Cols];
			for (int i = 0; i < source.Length; i++)
				source[i] = input.GetBasis(i);
			if (addOriginal)
				bases.AddRange(source);
		}

		private BasisList(IPredictor input, Basis[] source, List<Basis> bases)
		{
			this.input = input;
			this.source = source;
			this.bases = bases;
		}

		public void AddIntercept()
		{
			bases.Insert(0, new ProductBasis(new Basis[0]));
		}

		/// <summary>
		/// Adds every product of 2 to degree columns of the given predictor, squares included:
		/// x1*x1, x1*x2, ..., xp*xp for degree 2.
		/// </summary>
		public void AddPolyBasis(int degree)
		{
			for (int d = 2; d <= degree; d++)
				AddProducts(new Basis[d], 0, 0);
		}

		private void AddProducts(Basis[] factors, int pos, int start)
		{
			if (pos == factors.Length)
			{
				bases.Add(new ProductBasis((Basis[])factors.Clone()));
				return;
			}
			for (int i = start; i < source.Length; i++)
			{
				factors[pos] = source[i];
				AddProducts(factors, pos + 1, i);
			}
		}

		public void AddRange(Basis[] bs)
		{
			bases.AddRange(bs);
		}

		#region IPredictor
		public string Name { get { return input.Name; } }
		public int Rows { get { return input.Rows; } }
		public int Cols { get { return bases.Count; } }
		public Rope RowNames { get { return input.RowNames; } }
		public string GetRowName(int rowIndex) { return input.GetRowName(rowIndex); }
		public string GetColumnName(int colIndex) { return bases[colIndex].GetName(input); }
		public Basis GetBasis(int index) { return bases[index]; }
		public bool IsOriginal { get { return false; } }
		public IPredictor OriginalInput { get { return input; } }

		public VectorData Row(int rowIndex)
		{
			return SubRow(rowIndex, new Subset(Cols));
		}

		public VectorData SubRow(int row, Subset subset)
		{
			DoubleVector r = (DoubleVector)input.Row(row);
			DoubleVector ret = new DoubleVector(subset.Length);
			for (int j = 0; j < ret.Length; j++)
				ret[j] = bases[subset[j]].Transform(r);
			return new VectorData(ret, GetRowName(row));
		}

		public VectorData Col(int colIndex)
		{
			return new VectorData(bases[colIndex].Transform(input), GetColumnName(colIndex));
		}

		public IPredictor GetSubset(SubTableType type, Subset subset)
		{
			if (type == SubTableType.SubRows)
				return new BasisList(input.GetSubset(type, subset), source, bases);
			List<Basis> bs = new List<Basis>();
			for (int j = 0; j < subset.Length; j++)
				bs.Add(bases[subset[j]]);
			return new BasisList(input, source, bs);
		}

		public DoubleMatrix DataCopy
		{
			get
			{
				DoubleVector[] cols = new DoubleVector[Cols];
				for (int j = 0; j < cols.Length; j++)
					cols[j] = bases[j].Transform(input);
				return NMath.StackColumns(cols);
			}
		}
		#endregion IPredictor
	}
	#endregion BasisList
}

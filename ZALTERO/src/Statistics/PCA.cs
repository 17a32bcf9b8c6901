/*
 * Performs principal component analysis by copying the input, centring each column on its mean,
 * optionally scaling columns, and taking a singular value decomposition. The left singular vectors
 * serve as scores, the right ones as loadings, and the singular values drive the standard
 * deviations, eigenvalues and variance proportions. GetPCNo and GetKaiserNo pick a component
 * count, and GetModel packs the means, scalings and leading loadings into a PCAModel. That model
 * repeats the same centring and scaling on new rows before projecting them onto the loadings.
 */
using System;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;

using ZALTERO.Collections;

namespace ZALTERO.Statistics {

	public class PCA {
		private bool scale;
		DoubleMatrix x, u, v;
		DoubleVector d, xMeans, xScalings;
		int rank;

		public bool Scale {
			get {
				return scale;
			}
		}

		public PCA(DoubleMatrix dm, bool scale) {
			this.scale = scale;
			// Centring and scaling below work in place, so they act on this copy and leave the
			// caller's matrix unchanged.
			x = dm.Clone() as DoubleMatrix;
			xMeans = NMath.ColumnMeans(x);
			NMath.CenterColumns(x, xMeans);
			if (scale) {
				// Each scaling is the square root of the centred column's Euclidean norm; when
				// scale is false xScalings stays null.
				xScalings = NMathFunctions.Sqrt(NMath.ColumnNorm2s(x));
				NMath.ScaleColumns(x, xScalings);
			}

			SVD svd = new SVD(x, true, true);
			if (svd.Fail)
				throw new Exception("Singular value decomposition is not good.");

			this.v = svd.V;
			this.u = svd.U;
			this.d = svd.D;

			this.rank = svd.Rank;
		}

		public int Rank {
			get {
				return rank;
			}
		}

		public DoubleVector XMeans {
			get {
				return xMeans;
			}
		}

		public DoubleMatrix Loadings {
			get {
				return v;
			}
		}

		public DoubleMatrix Scores {
			get {
				return u;
			}
		}

		public DoubleVector FirstScore {
			get {
				return u.Col(0);
			}
		}

		public DoubleVector SecondScore {
			get {
				return u.Col(1);
			}
		}

		public DoubleVector GetConditionNo() {
			DoubleVector eigenValues = this.GetEigenValues();
			// Each entry is the square root of the first eigenvalue over that eigenvalue, so
			// eigenvalues {4, 1} give {1, 2}.
			return NMathFunctions.Sqrt(eigenValues[0] / eigenValues);
		}

		public PCAModel GetModel(int pcNo) {
			// The subset built from pcNo picks matching loading columns and singular values, so
			// the model keeps them paired.
			Subset subset = new Subset(pcNo);
			return new PCAModel(scale, xMeans, this.xScalings,
				NMath.SubColumns(v, subset), NMath.SubVector(d, subset));
		}

		public PCAModel GetModel(double varProp) {
			return this.GetModel(this.GetPCNo(varProp));
		}

		public int ObsNo {
			get {
				return x.Rows;
			}
		}

		public int VariableNo {
			get {
				return x.Cols;
			}
		}

		public DoubleVector GetSDs() {
			// Unscaled singular values are divided by the square root of the row count: d = 6 with
			// 9 rows gives 2.
			if (scale)
				return d;
			else
				return d / Math.Sqrt(x.Rows);
		}

		public int EigenNo {
			get {
				return d.Length;
			}
		}

		public DoubleVector GetEigenValues() {
			DoubleVector sd = GetSDs();
			return sd * sd;
		}

		public DoubleVector GetVarianceProportions() {
			// Uses the raw singular values, so the result does not depend on the scale flag; d =
			// {3, 1} gives {0.9, 0.1}.
			DoubleVector d2 = d * d;
			return d2 / NMathFunctions.Sum(d2);
		}

		public DoubleVector GetCumulatedVarianceProportions() {
			return NMathFunctions.CumulativeSum(GetVarianceProportions());
		}

		public TableData GetSummaryTable() {
			TableData table = new TableData();
			table.RowHeader = "PC";

			DoubleVector vpr = GetVarianceProportions();

			table.AddColumn(new TDNumericColumn("SD", GetSDs().ToArray()));
			table.AddColumn(new TDNumericColumn("Var", vpr.ToArray()));
			table.AddColumn(new TDNumericColumn("Cum.Var", NMathFunctions.CumulativeSum(vpr).ToArray()));
			table.IndexRowKeys();

			return table;
		}

		/// <summary>
		/// Takes the first component count whose cumulative proportion reaches varProp, capped at
		/// VariableNo and EigenNo; cumulative {0.6, 0.9, 1.0} with 0.8 gives 2.
		/// </summary>
		public int GetPCNo(double varProp) {
			DoubleVector cpr = GetCumulatedVarianceProportions();

			int i = 0;
			while (i < cpr.Length && cpr[i] < varProp)
				i++;
			// If no cumulative proportion reaches varProp, for example a varProp above 1, the loop
			// ends at cpr.Length and the caps return that length.
			return Math.Min(Math.Min(i + 1, VariableNo), cpr.Length);
		}

		public int GetKaiserNo() {
			DoubleVector eigenValues = GetEigenValues();
			double mean = NMathFunctions.Mean(eigenValues);
			// Counts eigenvalues at least as large as their mean: {3, 1, 0.5, 0.5} has mean 1.25
			// and gives 1.
			Logical log = NMath.If(eigenValues, new If.GTOrEq(mean));
			return log.TrueNo;
		}
	}

	/// <summary>
	/// Shares the same vector and matrix objects it is given rather than copying them, and
	/// XScalings is null for an unscaled PCA.
	/// </summary>
	public class PCAModel {
		public readonly bool Scale;
		public readonly DoubleVector XMeans, XScalings;
		public readonly DoubleMatrix Loadings; // V
		public readonly DoubleVector SingularValues;

		internal PCAModel(bool scale, DoubleVector xMeans, DoubleVector xScalings, DoubleMatrix v, DoubleVector d) {
			this.Scale = scale;
			this.XMeans = xMeans;
			this.XScalings = xScalings;
			this.Loadings = v;
			this.SingularValues = d;
		}

		public int PCNo {
			get {
				return SingularValues.Length;
			}
		}

		public int VariableNo {
			get {
				return XMeans.Length;
			}
		}

		public DoubleMatrix Predict(DoubleMatrix x) {
			DoubleMatrix dm = x.Clone() as DoubleMatrix;
			NMath.CenterColumns(dm, XMeans);
			if (Scale)
				NMath.ScaleColumns(dm, XScalings);
			// An n-by-p input times the p-by-PCNo loadings gives one row of component scores per
			// input row.
			return NMathFunctions.Product(dm, Loadings);
		}

		public void Save(string fileName) {
			TableData td = new TableData();
			td.RowHeader = "Variable";
			td.AddColumn(new TDNumericColumn("Means", XMeans.ToArray()));

			// For an unscaled model XScalings is null, so a column of ones is written in its
			// place.
			if (Scale)
				td.AddColumn(new TDNumericColumn("Scalings", XScalings.ToArray()));
			else
				td.AddColumn(new TDNumericColumn("Scalings", Functions.New(VariableNo, 1.0)));

			for (int i = 0; i < Loadings.Cols; i++)
				td.AddColumn(new TDNumericColumn("PC" + (i + 1), Loadings.Col(i).ToArray()));

			td.Save(Logger.Empty, fileName);
		}
	}
}

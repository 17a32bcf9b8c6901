/*
 * Holds a fitted low-rank model as a set of components, each a scalar weight with a left vector
 * over observations and a right vector over variables, plus a per-variable intercept and scaling.
 * A component's fitted values are the outer product of its two vectors times its weight.
 * Rebuilding data starts every row at the intercept and adds, for the first compNo components,
 * each fitted matrix with its columns scaled by the reciprocal of the scaling. Other methods list
 * the weights or stack left or right vectors as matrix or table columns.
 */
using System;

using CenterSpace.NMath.Core;

using ZALTERO.Statistics;
using ZALTERO.Collections;

namespace ZALTERO.Statistics {
	[Serializable]
	public class SVDComponent {
		private DoubleVector leftVector;
		private DoubleVector rightVector;
		private double eigenValue;

		internal SVDComponent(double e, DoubleVector left, DoubleVector right) {
			eigenValue = e;
			leftVector = left;
			rightVector = right;
		}

		public DoubleVector LeftVector {
			get {
				return leftVector;
			}
		}

		public DoubleVector RightVector {
			get {
				return rightVector;
			}
		}

		public double EigenValue {
			get {
				return eigenValue;
			}
		}

		public DoubleMatrix GetFittedValues() {
			// Left {1, 2}, right {3, 4} and weight 0.5 give [[1.5, 2], [3, 4]].
			return NMathFunctions.OuterProduct(leftVector, rightVector) * eigenValue;
		}
	}

	[Serializable]
	public class SVDModel {
		private ALSMethod method;
		private ALSNormalizationMethod normalizationMethod;
		private SVDComponent[] components;

		private DoubleVector intercept; // column means of input
		private DoubleVector scaling; // inverse of standard deviations of input

		public SVDModel(ALSMethod method, ALSNormalizationMethod normalizationMethod,
			DoubleVector intercept, DoubleVector scaling, SVDComponent[] components) {
			this.method = method;
			this.normalizationMethod = normalizationMethod;
			this.components = components;
			this.intercept = intercept;
			this.scaling = scaling;
		}

		public ALSMethod Method {
			get {
				return method;
			}
		}

		public ALSNormalizationMethod NormalizationMethod {
			get {
				return normalizationMethod;
			}
		}

		public int ComponentNo {
			get {
				return components.Length;
			}
		}

		public DoubleVector Intercept {
			get {
				return intercept;
			}
		}

		public DoubleVector Scaling {
			get {
				return scaling;
			}
		}

		public SVDComponent this[int index] {
			get {
				return components[index];
			}
		}

		public DoubleVector GetEigenValues() {
			DoubleVector ss = new DoubleVector(components.Length);

			for (int i = 0; i < ss.Length; i++)
				ss[i] = components[i].EigenValue;

			return ss;
		}
		
		public TableData GetEigenValueTable() {
			TableData table = new TableData();
			table.AddColumn(new TDNumericColumn("EigenValue"));
			// n is the digit count of the component total, so twelve components are labelled
			// Comp01 to Comp12 and sort in order.
			int n = components.Length.ToString().Length;

			for (int i = 0; i < components.Length; i++) {
				string num = (i + 1).ToString();
				num = num.PadLeft(n, '0');
				table.AddRow("Comp" + num, components[i].EigenValue);
			}

			table.RowHeader = "Component";

			return table;
		}

		public DoubleMatrix GetLeftEigenVectors() {
			DoubleVector[] vv = new DoubleVector[components.Length];

			for (int i = 0; i < components.Length; i++)
				vv[i] = components[i].LeftVector;

			// Each component becomes one column, so the result has one row per observation and
			// ComponentNo columns.
			return NMath.StackColumns(vv);
		}

		public TableData GetLeftEigenVectorTable() {
			TableData table = new TableData();

			for (int i = 0; i < components.Length; i++)
				table.AddColumn(new TDNumericColumn("Comp" + (i + 1), components[i].LeftVector.ToArray()));

			table.RowHeader = "Observation";

			return table;
		}

		public DoubleMatrix GetRightEigenVectors() {
			DoubleVector[] vv = new DoubleVector[components.Length];

			for (int i = 0; i < components.Length; i++)
				vv[i] = components[i].RightVector;

			return NMath.StackColumns(vv);
		}

		public TableData GetRightEigenVectorTable() {
			TableData table = new TableData();

			for (int i = 0; i < components.Length; i++)
				table.AddColumn(new TDNumericColumn("Comp" + (i + 1), components[i].RightVector.ToArray()));

			table.RowHeader = "Variable";

			return table;
		}

		public TableData GetFittedValueTable(int obsNo, int compNo) {
			TableData table = new TableData();

			if (components.Length == 0)
				return table;

			// The row count comes from the first component's left vector; compNo must not exceed
			// ComponentNo or the array index throws, and compNo zero returns the intercept alone.
			DoubleMatrix dm = NMath.RepeatRow(intercept, components[0].LeftVector.Length);

			for (int i = 0; i < compNo; i++) {
				// Every component used must match both dimensions of the intercept-filled matrix
				// before it is added.
				if (components[i].LeftVector.Length != dm.Rows || components[i].RightVector.Length != dm.Cols)
					throw new Exception("Invalid model.");

				DoubleMatrix m = components[i].GetFittedValues();
				// Columns are multiplied by the element-wise reciprocal of Scaling before being
				// added to the intercept, so a scaling of 2 halves that column's contribution.
				NMath.ScaleColumns(m, 1.0 / scaling);

				dm += m;
			}

			for (int i = 0; i < dm.Cols; i++)
				table.AddColumn(new TDNumericColumn("Var" + (i + 1), dm.Col(i).ToArray()));

			table.RowHeader = "Observation";

			return table;
		}

		public DoubleMatrix GetFittedValues(int compNo) {
			// A model with no components yields an empty matrix rather than the intercept.
			if (components.Length == 0)
				return new DoubleMatrix(0, 0);

			DoubleMatrix dm = NMath.RepeatRow(intercept, components[0].LeftVector.Length);

			for (int i = 0; i < compNo; i++) {
				// Only the row count is compared here against the first component's left vector
				// length.
				if (components[i].LeftVector.Length != dm.Rows)
					throw new Exception("Invalid model.");

				DoubleMatrix m = components[i].GetFittedValues();
				NMath.ScaleColumns(m, 1.0 / scaling);

				dm += m;
			}

			return dm;
		}
	}
}

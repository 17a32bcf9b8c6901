/*
 * Supplies a model term that encodes as one column of ones, one entry per row, and can be cut down
 * to a subset's length.
 */
using CenterSpace.NMath.Core;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference
{
	public class InterceptTerm : IModelTerm
	{
		int rows;
		public InterceptTerm(int rows) => this.rows = rows;

		/// <summary>
		/// Only the subset's length is kept, because every value is 1.0 and which rows were picked
		/// doesn't matter.
		/// </summary>
		public IModelTerm this[Subset subset] => new InterceptTerm(subset.Length);

		public string Name => "(intercept)";

		public int Cols => 1;

		public int Rows => rows;

		public VectorData[] Encode() => new VectorData[]
		{
			new VectorData(new DoubleVector(rows, 1.0), "(intercept)")
		};

		public bool IsIntercept => true;
		public bool IsContinous => true;
	}
}

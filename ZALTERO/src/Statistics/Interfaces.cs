using System;
using ZALTERO.Collections;
using CenterSpace.NMath.Core;

namespace ZALTERO.Statistics
{
	[Serializable]
	public enum ALSMethod
	{
		/// <summary>
		/// Least trimmed squares, followed by fits based on the L1 and L2 norms.
		/// </summary>
		LTS,
		L1,
		L2,
		/// <summary>
		/// Each component is the leading term of a singular value decomposition.
		/// </summary>
		SVD
	}

	[Serializable]
	public enum ALSNormalizationMethod
	{
		None,
		SubtractGrandMean,
		SubtractGrandMedian,
		SubtractColumnMean,
		SubtractColumnMedian,
		NormalizeColumn,
		RobustNormalizeColumn,
		/// <summary>
		/// Principal components of the correlation matrix: as NormalizeColumn.
		/// </summary>
		Correlation,
		/// <summary>
		/// Principal components of the covariance matrix, as NIPALS takes them: as SubtractColumnMean.
		/// </summary>
		NIPALS
	}

	public enum AlternativeType
	{
		Less,
		Greater,
		TwoSided,
		/// <summary>
		/// Auto lets the test choose the alternative.
		/// </summary>
		Auto
	}

	public enum MatrixDataType
	{
		Numeric,
		Binary,
		Category
	}

	public enum MissingActionType
	{
		Exclude,
		Error,
		Keep
	}

	public enum MultiTestAdjustmentType
	{
		None,
		Bonferroni,
		Sidak,
		StepDownBonferroni,
		StepDownSidak,
		StepUp,
		/// <summary>
		/// BH and BY control the false discovery rate; the other adjustments control the familywise
		/// error rate.
		/// </summary>
		BH,
		BY
	}

	public enum SSType
	{
		Type1,
		Type2,
		Type3,
		Type4
	}

	/// <summary>
	/// Table of counts over indices
	/// </summary>
	public interface IListTable
	{
		int Rows{get;}
		int Cols{get;}
		Dictionary Attributes{get;}
		MatrixData ToMatrixData();
		/// <summary>
		/// Takes one index for each dimension of the table.
		/// </summary>
		int GetCount(params int[] indices);
		Subset GetSubset(params int[] indices);
	}

	/// <summary>
	/// Multivariate simulator
	/// </summary>
	public interface IMVSimulator
	{
		int Dimension{get;}
		/// <summary>
		/// Returns n rows, each of length Dimension.
		/// </summary>
		double[][] NextMatrix(int n);
	}

	/// <summary>
	/// Single variate simulator
	/// </summary>
	public interface ISVSimulator
	{
		double[] NextArray(int n);
	}

	public interface IMatrixError
	{
		DoubleVector GetError(DoubleMatrix obs, DoubleMatrix fit);
	}

	public interface IVectorError
	{
		double GetError(DoubleVector obs, DoubleVector fit);
	}

	/// <summary>
	/// Input variables for a model
	/// </summary>
	public interface IPredictor
	{
		string Name{get;}
		int Rows{get;}
		int Cols{get;}
		Rope RowNames{get;}
		VectorData Row(int rowIndex);
		VectorData SubRow(int row, Subset subset);
		VectorData Col(int colIndex);
		string GetRowName(int rowIndex);
		string GetColumnName(int colIndex);
		Basis GetBasis(int index);
		IPredictor GetSubset(SubTableType type, Subset subset);
		/// <summary>
		/// A copy, so changing it does not change the predictor.
		/// </summary>
		DoubleMatrix DataCopy{get;}
		bool IsOriginal{get;}
		/// <summary>
		/// Points back to the full input that a subset was taken from; IsOriginal is true when this
		/// predictor is that input.
		/// </summary>
		IPredictor OriginalInput{get;}
	}

	public interface IRandom
	{
		double NextDouble();
	}

	public interface ISampleVariance
	{
		double GetErrorVariance(Sample sample);
	}

	public interface IVectorEnumerator : System.Collections.IEnumerator
	{
		DoubleVector Vector{get;}
	}

	public interface IVectorList
	{
		int Length{get;}
		DoubleVector this[int index]{get;}
	}
}

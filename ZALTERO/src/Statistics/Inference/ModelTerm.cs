/*
 * Declares the kinds of likelihood test and a model term that reports its size, can be subset, and
 * encodes as vectors.
 */
using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference
{
	public enum LRTestType
	{
		LRT,
		Score,
		Wald,
		F
	}

	/// <summary>
	/// Term of a linear model
	/// </summary>
	public interface IModelTerm
	{
		string Name{get;}
		int Cols{get;}
		int Rows{get;}
		IModelTerm this[Subset subset]{get;}
		VectorData[] Encode();
		bool IsIntercept{get;}
		bool IsContinous{get;}
	}
}

/*
 * Provides shared error measures that compare an observed vector with a fitted one, each computed
 * from the difference obs - fit and scaled by the observation count. The matrix versions implement
 * IMatrixError with no members of their own.
 */
using System;
using CenterSpace.NMath.Core;
using ZALTERO;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	public class VectorErrors
	{
		public static readonly IVectorError AbsError = new Error1();
		public static readonly IVectorError SquaredError = new Error2();
		public static readonly IVectorError RMSError = new Error3();

		public VectorErrors()
		{
		}

		private class Error1:IVectorError
		{
			public double GetError(DoubleVector obs, DoubleVector fit)
			{
				// Mean absolute difference: obs {1,3} and fit {0,1} differ by {1,2}, giving 3/2 =
				// 1.5.
				return NMathFunctions.AbsSum(obs - fit)/ obs.Length;
			}
		}

		private class Error2:IVectorError
		{
			public double GetError(DoubleVector obs, DoubleVector fit)
			{
				return NMath.Norm2(obs - fit)/ obs.Length;
			}
		}

		private class Error3:IVectorError
		{
			public double GetError(DoubleVector obs, DoubleVector fit)
			{
				// Takes the square root of the Error2 value.
				return Math.Sqrt(NMath.Norm2(obs - fit)/ obs.Length);
			}
		}
	}

	public class MatrixErrors
	{
		public static readonly IMatrixError AbsError = new Error1();
		public static readonly IMatrixError SquaredError = new Error2();
		public static readonly IMatrixError RMSError = new Error3();

		public MatrixErrors()
		{
		}

		private class Error1:IMatrixError
		{
		}

		private class Error2:IMatrixError
		{
		}

		private class Error3:IMatrixError
		{
		}
	}
}

using System;

namespace CenterSpace.NMath.Core {

	using Core;

	using Trace = System.Diagnostics.Debug;


	/// <summary>Computes a least squares fit of a complex vector <c>y</c> to a complex
	/// matrix <c>A</c>.
	/// </summary>
	/// <remarks>Instantiation of a DoubleComplexLeastSquaresFit causes a least squares fit
	/// of a complex vector <c>y</c> to a complex matrix <c>A</c> based
	/// on the LINPACK routine DSCCO().  It is based on the
	/// Singular Value Decomposition (SVD) of <c>A</c>.
	/// That is,
	/// <pre>
	///       A = U·diag(s)·conj(V)
	///
	/// </pre>
	/// </remarks>
	public class DoubleComplexLeastSquares {

        /// <summary>
        /// Computes a least-squares fit with a tolerance of 0 (for most purposes, the calculation
        /// is rank-deficient if a value close to machine precision is used).
        /// </summary>
        /// <param name="A">A <see cref="DoubleComplexMatrix"/> of basis functions for the
        /// least-squares fit.</param>
        /// <param name="y">The <see cref="DoubleComplexVector"/> to be least-squares-fit.</param>
        public DoubleComplexLeastSquares( DoubleComplexMatrix A, DoubleComplexVector y )
			: this(A, y, false, 0.0) {
		}

		/// <summary>
		/// Least squares fit <c>y = A·x</c> with <c>A</c> matrix and <c>x, y</c> vectors.
		/// </summary>
		/// <param name="A">A <see cref="DoubleComplexMatrix"/> of basis functions for the
		/// least-squares fit.</param>
		/// <param name="y">The <see cref="DoubleComplexVector"/> to be least-squares-fit.</param>
        /// <param name="addIntercept">If true, a constant (intercept) term is added to the least-squares fit.
		/// The solution will be X[ Range( 1, Position.End ) ] with X[ 0 ] being the
		/// intercept term.</param>
		/// <remarks>
		/// Calculation of the least-squares fit uses the LINPACK routine DSCCO().
		/// </remarks>
		public DoubleComplexLeastSquares( DoubleComplexMatrix A, DoubleComplexVector y, bool addIntercept )
			: this(A, y, addIntercept, 0.0) {
		}

		/// <summary>
		/// Least squares fit <c>y = A·x</c> with <c>A</c> matrix and <c>x, y</c> vectors.
		/// </summary>
		/// <param name="A">A <see cref="DoubleComplexMatrix"/> of basis functions for the
		/// least-squares fit.</param>
		/// <param name="y">The <see cref="DoubleComplexVector"/> to be least-squares fit.</param>
		/// <param name="tolerance">When calculating the solution using SVD, the value is used as a threshold
		/// for zero. That is, singular values smaller than <c>tolerance</c> will be ignored.  A value of 0 calculates
		/// an ordinary (non-rank-deficient) least-squares fit.  A value of 1, for example, calculates a rank-deficient
		/// fit, ignoring singular values smaller than 1.</param>
		public DoubleComplexLeastSquares( DoubleComplexMatrix A, DoubleComplexVector y, double tolerance )
			: this(A, y, false, tolerance) {
		}

        /// <summary>
        /// Least squares fit <c>y = A·x</c> with <c>A</c> matrix and <c>x, y</c> vectors.
        /// When calculating the solution using SVD, the value is used as a threshold
        /// for zero. That is, singular values smaller than <c>tolerance</c> will be ignored.
        /// </summary>
        /// <param name="A">A <see cref="DoubleComplexMatrix"/> of basis functions for the
        /// least-squares fit.</param>
        /// <param name="y">The <see cref="DoubleComplexVector"/> to be least-squares fit.</param>
        /// <param name="addIntercept">If true, a constant (intercept) term is added to the least-squares fit.
        /// The solution will be X[ Range( 1, Position.End ) ] with X[ 0 ] being the
        /// intercept term.</param>
        /// <param name="tolerance">A value of 0 forces a deterministic calculation of the solution (i.e., a value
        /// near numerical precision makes the calculation rank-deficient for many matrices).
        /// Better control can be obtained by calculating the conditioning of the matrix and using
        /// a threshold a few orders of magnitude smaller.</param>
        /// <remarks>
        /// Minimum-norm solutions may be obtained by setting <c>tolerance</c> to some arbitrary value (e.g, 1.0) so that
		/// SVD is employed.
		/// </remarks>
		public DoubleComplexLeastSquares( DoubleComplexMatrix A, DoubleComplexVector y, bool addIntercept, double tolerance ) {

			// Each observation needs one row of A; a mismatch is rejected before any copy is made.
			if( A.Rows != y.Length )
				throw new MismatchedSizeException( "Least Squares. Number of matrix rows not equal y vector length." );

			// Negative tolerances are clamped to 0, the full-rank setting.
			tolerance_ = ( tolerance >= 0.0 ? tolerance : 0.0 );

			if( addIntercept ) {
				decomp_ = new DoubleComplexMatrix( A.Rows, A.Cols + 1 );
				// Column 0 is all ones, so X[0] becomes the intercept and the remaining
				// coefficients line up with A's columns.
				decomp_.Col( 0 ).Set( new Range( 0, Position.End ), 1 );
				// CopyWithNoNaN works on a copy, so A itself is left unchanged by the
				// factorization.
				decomp_[ Slice.All, new Range( 1, Position.End ) ] = NMathFunctions.CopyWithNoNaN( A );
			}
			else
				decomp_ = NMathFunctions.CopyWithNoNaN( A );

			// One pivot slot per unknown, including the intercept column when one is added.
			pivots_ = new int[ decomp_.Cols ];

			// The routine overwrites the right-hand side with the solution, so the buffer must
			// hold max(rows, cols) entries: with 5 rows and 3 unknowns it has 5, and X reads the
			// first 3.
			x_ = new DoubleComplexVector( decomp_.Rows > decomp_.Cols ? decomp_.Rows : decomp_.Cols );
			x_[ new Slice( 0, y.Length ) ] = y;

			// Factors decomp_ in place with one right-hand side; a negative return marks an
			// illegal argument at that position.
			rank_ = Kernel.DotNetBlas.LeastSquareCO( decomp_.Rows, decomp_.Cols, 1, decomp_.DataBlock, decomp_.Rows,
				x_.DataBlock, x_.Length, pivots_, tolerance_ );
			if( rank_ < 0 ) {
				string msg = string.Format( "Please notify CenterSpace technical support with the " +
					"following message:\n" +
					"Illegal argument {0} in DotNetBlas.LeastSquareCO.", -rank_ );
				throw new NMathException( msg );
			}

			if( addIntercept ) {
				// Uses the original A with the intercept added separately, which gives the same
				// fit as multiplying the augmented matrix.
				yHat_ = NMathFunctions.Product( A, X[ new Range( 1, Position.End ) ] );
				for( int i = 0; i < yHat_.Length; ++i )
					yHat_[ i ] += X[ 0 ];
			}
			else
				yHat_ = NMathFunctions.Product( A, X );

			// Must follow the yHat_ computation, since residuals are y - yHat_.
			CalcResiduals( y );
		}

		#region Properties
		/// <summary>
		/// Gets the fit coefficients.
		/// </summary>
		/// <value>The fit coefficients.</value>
		public DoubleComplexVector X {
			// Returns only the first Cols entries; any further entries of x_ are not part of the
			// solution.
			get { return x_[ new Slice( 0, decomp_.Cols ) ]; }
		}

		/// <summary>
		/// Gets the estimated values for <c>y</c>.
		/// </summary>
		/// <value>The estimated values for <c>y</c>.</value>
		public DoubleComplexVector Yhat {
			get { return yHat_; }
		}

		/// <summary>
		/// Gets the rank of the decomposition.
		/// </summary>
		/// <value>The rank of the decomposition.</value>
		public int Rank {
			get {
				return rank_;
			}
		}

		/// <summary>
		/// Gets residual sum of squares.
		/// </summary>
		/// <value>The residual sum of the squared values.</value>
		public double ResidualSumOfSquares {
			get {
				return rss_;
			}
		}

		/// <summary>
		/// Gets the residuals of the <c>fit</c> (i.e., <c>y - yhat</c>).
		/// </summary>
		/// <value>The residuals of the <c>fit</c> (i.e., <c>y - yhat</c>).</value>
		public DoubleComplexVector Residuals {
			get {
				return residuals_;
			}
		}
		/// <summary>
		/// Gets the tolerance used to compute the matrix rank.
		/// </summary>
		/// <value>
		/// The tolerance used to compute the matrix rank.  Singular values smaller
		/// than <c>tolerance</c> are ignored.
		/// </value>
		public double Tolerance {
			get { return tolerance_; }
		}
		#endregion

		private void CalcResiduals( DoubleComplexVector y ) {
			residuals_ = new DoubleComplexVector( y.Length );
			rss_ = 0.0;
			DoubleComplex diff;
			for( int i = 0; i < y.Length; ++i ) {
				diff = y[ i ] - yHat_[ i ];
				residuals_[ i ] = diff;
				// Adds |diff|^2, e.g. diff = 3+4i contributes 25.
				rss_ += diff.Real*diff.Real + diff.Imag*diff.Imag;
			}
		}

		private int[] pivots_;
		private DoubleComplexMatrix decomp_;
		private DoubleComplexVector yHat_;
		private DoubleComplexVector x_;
		private int rank_;

		private double tolerance_ = 0.0;
        /// <summary>
        /// -1 stays only until the constructor reaches CalcResiduals, which always sets a value of
        /// 0 or more.
        /// </summary>
        private double rss_ = -1;
        private DoubleComplexVector residuals_ = null;
    }
}

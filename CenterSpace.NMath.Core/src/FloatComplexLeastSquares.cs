using System;
using System.Runtime.InteropServices;

using CenterSpace.NMath.Core.Mkl;
using CenterSpace.NMath.Kernel;

using FloatComplex = CenterSpace.NMath.Core.FloatComplex;

namespace CenterSpace.NMath.Core
{
#region FloatComplexLeastSquares Class

    /// <summary>
    /// Sets up a over-determined system of simulatenous linear equations
    /// and solves them in a least-squares sense.
    /// </summary>
    /// 
    /// <remarks>
    /// In many applications, coefficients in models are estimated via least-squares
    /// fits to observed data. In addition to the calculated coefficients, often the
    /// residuals of the model and the residual sum of squares are of interest.
    /// FloatComplexLeastSquares stores relevent statistics.
    /// </remarks>
    public class FloatComplexLeastSquares
    {
        #region Constructors

        /// <summary>
        /// Constructs a least-squares solver from a matrix of right-hand sides
        /// and a vector of results.
        /// </summary>
        /// <param name="A">
        /// Matrix of independent variables.
        /// </param>
        /// <param name="y">
        /// Vector response for all of the row combinations of the independent
        /// variables
        /// </param>
        public FloatComplexLeastSquares(FloatComplexMatrix A, FloatComplexVector y)
            :this(A, y, false, 0.0f)
        {}

        /// <summary>
        /// Constructs a least-squares solver with the option of adding an intercept
        /// from a matrix of right-hand sides and a vector of results.
        /// </summary>
        /// <param name="A">
        /// Matrix of inepedendent variables.
        /// </param>
        /// <param name="y">
        /// Vector response for all of the row combinations of the independent
        /// variables.
        /// </param>
        /// <param name="addIntercept">
        /// If true, add an intercept element to the result vector.
        /// </param>
        public FloatComplexLeastSquares(FloatComplexMatrix A,
            FloatComplexVector y, bool addIntercept)
            :this(A, y, addIntercept, 0.0f)
        {}

        /// <summary>
        /// Constructs a least-squares solver from a matrix of right-hand sides
        /// and a vector of results with the specified decompostion tolerance.
        /// </summary>
        /// <param name="A">
        /// Matrix of inepedendent variables.
        /// </param>
        /// <param name="y">
        /// Vector response for all of the row combinations of the independent
        /// variables.
        /// </param>
        /// <param name="tolerance">
        /// Actual numerical rank is taken as the number of
        /// singular values exceeding max(m,n)xnormX, where X is the
        /// largest singular value of x. However, if the parameter is greater than zero, the tolerance
        /// value is used instead of the actual singular values.
        /// </param>
        /// <remarks>
        /// In exact arithmetic a matrix is either full rank or rank deficient. In real life,
        /// computations are done in floating point arithmetic and round-off or other errors often
        /// make what would ideally be zero into nonzero values. To obtain reasonable results in these
        /// inexact cases, the decompostion routines need to be told explicitly to tolerate a number of
        /// small singular values.
        /// </remarks>
        public FloatComplexLeastSquares(FloatComplexMatrix A,
            FloatComplexVector y, float tolerance)
            :this(A, y, false, tolerance)
        {
        }

        /// <summary>
        /// Constructs a least-squares solver from a matrix of right-hand sides
        /// and a vector of results with the specified decompostion tolerance.
        /// </summary>
        /// <param name="A">
        /// Matrix of inepedendent variables.
        /// </param>
        /// <param name="y">
        /// Vector response for all of the row combinations of the independent
        /// variables.
        /// </param>
        /// <param name="addIntercept">
        /// If true, add an intercept element to the x vector.
        /// </param>
        /// <param name="tolerance">
        /// Actual numerical rank is taken as the number of
        /// singular values exceeding max(m,n)xnormX, where X is the
        /// largest singular value of x. However, if the parameter is greater than zero, the tolerance
        /// value is used instead of the actual singular values.
        /// </param>
        /// <remarks>
        /// In exact arithmetic a matrix is either full rank or rank deficient. In real life,
        /// computations are done in floating point arithmetic and round-off or other errors often
        /// make what would ideally be zero into nonzero values. To obtain reasonable results in these
        /// inexact cases, the decompostion routines need to be told explicitly to tolerate a number of
        /// small singular values.
        /// </remarks>
        public FloatComplexLeastSquares(FloatComplexMatrix A,
            FloatComplexVector y, bool addIntercept, float tolerance)
        {
            // The least-squares NComplexMatrix does the work in place so we
            // need to make a copy
            if ( A.Rows != y.Length )
                throw new MismatchedSizeException(
                    "Least Squares. Number of matrix rows not equal y vector length.");

            // A negative tolerance is stored as 0. The stored value is what gets passed to the
            // solver and returned by Tolerance.
            tolerance_ = tolerance >= 0 ? tolerance : 0;

            // With an intercept, column 0 of the working matrix is all ones and A fills columns 1
            // onward. A 5x2 A becomes 5x3, and X[0] is the intercept.
            if ( addIntercept )
            {
                decomp_ = new FloatComplexMatrix(A.Rows, A.Cols+1);
                decomp_.Col(0).Set(new Range(0, Position.End), new FloatComplex(1.0f, 0.0f));
                decomp_[Slice.All, new Range(1, Position.End)] =
                    NMathFunctions.CopyWithNoNaN(A);
            }
            else
                decomp_ = NMathFunctions.CopyWithNoNaN(A);

            // the CompleteOrthogonalDecomposition destroys the y vector (x_) so we must make a copy.
            pivots_ = new int[decomp_.Cols];
            // The same buffer holds y on input and the coefficients on output, so it needs room
            // for both rows and columns. For 5x3 it has length 5. The first 5 entries get y, and
            // afterwards the first 3 entries are the coefficients.
            x_ = new FloatComplexVector(decomp_.Rows > decomp_.Cols ? decomp_.Rows : decomp_.Cols);
            x_[new Slice(0,y.Length)] = y;

            // decomp_ and x_ are overwritten by this call. That is why both were built as copies,
            // and why y and A are used again below.
            rank_ = DotNetBlas.LeastSquareCO(decomp_.Rows, decomp_.Cols, 1, decomp_.DataBlock,
                decomp_.Rows, x_.DataBlock, x_.Length, pivots_, tolerance_);

            // A negative return names the offending argument by position, so -4 means argument 4.
            if ( rank_ < 0 )
            {
                string msg =
                    String.Format(
                    "Please notify CenterSpace technical support with the following message:\n" 
                    + "Illegal argument {0} in DotNetBlas.LeastSquareCO.", -rank_);

                throw new NMathException(msg);
            }

            // The fit uses the original A, because decomp_ no longer holds it. The intercept
            // coefficient x_[0] is added to every fitted value.
            if ( addIntercept )
            {
                yHat_ = NMathFunctions.Product(A, X[new Range(1, Position.End)]);
                for ( int i = 0; i < yHat_.Length; i++ )
                    yHat_[i] += x_[0]; 
            }
            else
                yHat_ = NMathFunctions.Product(A, X);

            CalcResiduals(y);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Returns a reference to the coefficient vector. 
        /// </summary>
        public FloatComplexVector X
        {
            // Returns a view into x_ rather than a copy, so writing into it changes the stored
            // coefficients.
            get { return x_[new Slice(0, decomp_.Cols)]; }
        }

        /// <summary>
        /// Returns a reference to the vector fit according to the model.
        /// </summary>
        public FloatComplexVector Yhat
        {
            get { return yHat_;}
        }

        /// <summary>
        /// Returns the rank of the matrix A..
        /// </summary>
        public int Rank
        {
            get { return rank_; }
        }

        /// <summary>
        /// Returns the residual sum of squares.
        /// </summary>
        public float ResidualSumOfSquares
        {
            // The sum is accumulated in double and is only narrowed to float when read.
            get { return (float)rss_; }
        }

        /// <summary>
        /// Returns a reference to the residual vector.
        /// </summary>
        public FloatComplexVector Residuals
        {
            get { return residuals_; }
        }

        /// <summary>
        /// Returns the tolerance used to compute the numerical rank of A.
        /// </summary>
        public float Tolerance
        {
            get { return tolerance_; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Each residual is y minus the fitted value, and it adds its squared magnitude to the sum.
        /// For example, a residual of 3+4i adds 25.
        /// </summary>
        private void CalcResiduals(FloatComplexVector y)
        {
            residuals_ = new FloatComplexVector(y.Length);
            rss_ = 0;
            FloatComplex resid;

            for ( int i = 0; i <y.Length; i++ )
            {
                resid = y[i] - yHat_[i];
                residuals_[i] = resid;
                rss_ += resid.Real*resid.Real + resid.Imag*resid.Imag;
            }
        }
        #endregion

        #region Private fields
        private int[] pivots_;
        private FloatComplexMatrix decomp_;
        private float tolerance_ = 0;
        private FloatComplexVector yHat_;
        private FloatComplexVector x_;
        private double rss_ = -1;
        private int rank_;
        private FloatComplexVector residuals_ = null;
        #endregion
    }
    #endregion

}

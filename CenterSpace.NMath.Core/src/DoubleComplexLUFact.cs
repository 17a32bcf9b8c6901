using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {

	using Core;

	using index = System.Int32;
	using Trace = System.Diagnostics.Debug;

	/// <summary>
	/// LU factorization of a complex <see cref="DoubleComplexMatrix"/> instance.
	/// </summary>
	/// <remarks>
	/// Instantiation of a LUFact constructs
	/// an LU factorization of a complex matrix using a modification of the Linpack routine
	/// ZGEFA.  The LU factors are returned in a format consistent with LAPACK, not Linpack.
	/// Operations, such as solve and inverse use corresponding LAPACK routines.
	/// </remarks>
	[Serializable]
    public class DoubleComplexLUFact : System.ICloneable, ISerializable {

		/// <summary>
		/// Constructs a complex LU factorization for a <see cref="DoubleComplexMatrix"/> instance.
		/// </summary>
		/// <param name="A">
		/// A <see cref="DoubleComplexMatrix"/> which is to be factored.
		/// </param>
		public DoubleComplexLUFact( DoubleComplexMatrix A ) {
			// Factor already computes both norms, so the next two lines only repeat that work.
			Factor( A );
			oneNorm_ = A.OneNorm();
			infNorm_ = A.InfinityNorm();
		}


		/// <summary>
		/// Even when the flag is false, Factor has already set the norms; the -1 values written
		/// afterwards then make later condition numbers from this instance meaningless.
		/// </summary>
		internal DoubleComplexLUFact( DoubleComplexMatrix A, bool computeConditionNumber ) {
			Factor( A );
			if( computeConditionNumber ) {
				oneNorm_ = A.OneNorm();
				infNorm_ = A.InfinityNorm();
			}
			else {
				oneNorm_ = -1.0;
				infNorm_ = -1.0;
			}
		}

		/// <summary>
		/// Returns internal data for purpose of binary deserialization.
		/// </summary>
		/// <remarks>
		/// StreamingContext must be included for compatibility with the
		/// ISerializable interface even though it isn't used in this routine.
		/// </remarks>
		public DoubleComplexLUFact( SerializationInfo si, StreamingContext ctx ) {

			// Restores fields in the same order GetObjectData writes them, with the matrix data
			// first.
			LU_ = new DoubleComplexMatrix( si, ctx );

			ipvt_ = (index[])si.GetValue( PivotsName, typeof( index[] ) );
			info_ = (index)si.GetValue( InfoName, typeof( index ) );
			oneNorm_ = (double)si.GetValue( OneNormName, typeof( double ) );
			infNorm_ = (double)si.GetValue( InfNormName, typeof( double ) );
		}

		private DoubleComplexLUFact() { }

		#region Properties
		/// <summary>
		/// Gets the pivots.
		/// </summary>
		/// <value>The pivots.</value>
		public index[] Pivots {
			get { return ipvt_; }
		}

		/// <summary>
		/// Gets the rows.
		/// </summary>
		/// <value>The rows.</value>
		public index Rows {
			get { return LU_.Rows; }
		}

		/// <summary>
		/// Gets the columns.
		/// </summary>
		/// <value>The columns.</value>
		public index Cols {
			get { return LU_.Cols; }
		}

		/// <summary>
		/// Gets the lower triangular portion of the factorization.
		/// </summary>
		/// <value>The lower triangular portion of the factorization.</value>
		public DoubleComplexMatrix L {
			get {
				// Lazily construct the L matrix when needed.
				if( L_ == null ) {
					// L is square with Rows rows, a unit diagonal and the strictly lower part of
					// the packed LU_.
					L_ = new DoubleComplexMatrix( LU_.Rows, LU_.Rows );
					// The unit diagonal is implied in the packed LAPACK form and not stored in
					// LU_.
					L_.Diagonal().Set( Slice.All, 1.0 );
					for( index i = 1; i < LU_.Rows; ++i )
						L_.Diagonal( -i )[ Slice.All ] = LU_.Diagonal( -i );
				}
				return L_;
			}
		}

		/// <summary>
		/// Gets the upper triangular portion of the factorization.
		/// </summary>
		/// <value>The upper triangular portion of the factorization.</value>
		/// <remarks>
		/// The U matrix is not pivoted.  If you are using U in your
		/// application, you must conduct your own pivoting with the
		/// pivot matrix P (e.g., L·P·U).
		/// </remarks>
		public DoubleComplexMatrix U {
			get {
				// Lazily construct the U matrix when needed.
				if( U_ == null ) {
					// U takes the diagonal and upper part of LU_; the subdiagonals belong to L.
					U_ = new DoubleComplexMatrix( LU_.Rows, LU_.Cols );
					for( index i = 0; i < LU_.Cols; ++i )
						U_.Diagonal( i )[ Slice.All ] = LU_.Diagonal( i );
				}
				return U_;
			}
		}

		/// <summary>
		/// Gets the pivot matrix.
		/// </summary>
		/// <value>The pivot matrix.</value>
		public DoubleComplexMatrix P {
			get {
				// Lazily construct the P matrix when needed.
				if( P_ == null ) {

					// Given LAPACK's ipvt_ array, the easiest way to
					// create P is as follows

					// Create an identity matrix
					P_ = new DoubleComplexMatrix( LU_.Rows, LU_.Rows );
					P_.Diagonal().Set( Slice.All, 1.0 );

					// Swap rows based on pivot and i
					DoubleComplexVector temp = new DoubleComplexVector( P_.Cols );
					// Applies the LAPACK interchanges in order, row i swapped with row ipvt_[i],
					// so row swaps build the permutation matrix from the identity.
					for( index i = 0; i < Math.Min( LU_.Rows, LU_.Cols ); ++i ) {
						temp[ Slice.All ] = P_.Row( i );
						P_.Row( i )[ Slice.All ] = P_.Row( ipvt_[ i ] );
						P_.Row( ipvt_[ i ] )[ Slice.All ] = temp;
					}
				}
				return P_;
			}
		}

		/// <summary>
		/// True if the <see cref="DoubleComplexLUFact"/> instance represents a
		/// singular matrix.
		/// </summary>
		/// <value>True if the <see cref="DoubleComplexLUFact"/> instance represents a
		/// singular matrix.</value>
		public bool IsSingular {
			// A positive info marks an exactly zero pivot in U; the factorization still finishes,
			// but solve and inverse refuse it.
			get { return info_ > 0; }
		}

		/// <summary>
		/// True if the matrix is not singular.
		/// </summary>
		/// <value>True if the matrix is not singular.</value>
		public bool IsGood {
			get { return !IsSingular; }
		}
		#endregion

		/// <summary>
		/// Calculates the LU factorization of <paramref name="A"/>.
		/// </summary>
		/// <param name="A">The matrix to be factored.</param>
		public void Factor( DoubleComplexMatrix A ) {
			// Copy A into LU_ since we're overwriting it.
			LU_ = (DoubleComplexMatrix)A.Clone();

			// Allocate ipvt.
			index N = ( A.Rows > A.Cols ? A.Rows : A.Cols );

			// Length is max(Rows, Cols), so for non-square A some trailing pivot entries may never
			// be set by the factorization.
			ipvt_ = new index[ N ];
			info_ = Kernel.DotNetBlas.LUFactorization( LU_.Rows, LU_.Cols, LU_.DataBlock,
				ipvt_ );
			if( info_ < 0 ) {
				string msg = string.Format( "Ivalid parameter in call to DotNetBlas.DoubleComplexLUFactorizaion: {0}", -info_ );
				throw new NMathException( msg );
			}

			// Norms are stored so that ConditionNumber can be computed later without keeping A.
			oneNorm_ = A.OneNorm();
			infNorm_ = A.InfinityNorm();

			// To mark the L, U, and P matrices as needing to be reinstantiated.
			P_ = L_ = U_ = null;
		}

		/// <summary>
		/// Solves LU·x = B for x using the LU factorization of a matrix A.
		/// </summary>
		/// <param name="B">
		/// The right hand side matrix.
		/// </param>
		/// <returns>
		/// The solution matrix x.
		/// </returns>
		public DoubleComplexMatrix Solve( DoubleComplexMatrix B ) {

			// Solve needs a square, non-singular factorization with matching row count; these
			// checks come before the kernel call.
			index n = LU_.Rows;
			if( LU_.Cols != n )
				throw new MatrixNotSquareException( "Linear solve", n, LU_.Cols );
			if( IsSingular )
				throw new SingularMatrixException( "Attempted linear solve with singular matrix." );
			if( n != B.Rows )
				throw new MismatchedSizeException( "Linear solve", n, B.Rows );

			// Works on a copy so B is left unchanged; the kernel overwrites its right-hand side
			// with the solution.
			DoubleComplexMatrix result = (DoubleComplexMatrix)B.Clone();

			index err = Kernel.DotNetBlas.LUSolve( n, result.Cols, LU_.DataBlock, n, ipvt_,
				result.DataBlock, result.Rows );
			if( err < 0 ) {
				string msg = string.Format( "Ivalid parameter in call to DotNetBlas.LUSolve: {0}", -err );
				throw new NMathException( msg );
			}
			return result;
		}

		/// <summary>
		/// Solves LU·x = b for x using the LU factorization of a matrix A.
		/// </summary>
		/// <param name="b">
		/// The right hand side vector.
		/// </param>
		/// <returns>The solution vector x.</returns>
		public DoubleComplexVector Solve( DoubleComplexVector b ) {
			// Wraps the vector as a one-column matrix and reuses the matrix solve.
			DoubleComplexMatrix B = new DoubleComplexMatrix( b );
			DoubleComplexMatrix X = Solve( B );
			return X.Col( 0 );
		}

		/// <summary>
		/// Calculates the inverse of the matrix.
		/// </summary>
		/// <returns>The inverse of the matrix.</returns>
		public DoubleComplexMatrix Inverse() {

			// Initialize variables.
			index n = LU_.Rows;

			if( LU_.Cols != n )
				throw new MatrixNotSquareException( "Matrix inversion", n, LU_.Cols );
			if( IsSingular )
				throw new SingularMatrixException( "Attempted to invert a singular matrix." );

			// The kernel overwrites a copy of the factors, so this instance stays usable for later
			// solves.
			DoubleComplexMatrix result = (DoubleComplexMatrix)LU_.Clone();
			index err = Kernel.DotNetBlas.LUInverse( n, result.DataBlock, result.Rows, ipvt_ );
			if( err < 0 ) {
				string msg = string.Format( "Ivalid parameter in call to DotNetBlas.LUInverse: {0}", -err );
				throw new NMathException( msg );
			}
			return result;
		}

		/// <summary>
		/// Calculates the determinant of the matrix.
		/// </summary>
		/// <returns>The determinant of the matrix.</returns>
		public DoubleComplex Determinant() {

			if( LU_.Cols != LU_.Rows )
				throw new MatrixNotSquareException( "Matrix determinant", LU_.Rows, LU_.Cols );

			if( IsSingular )
				return 0.0;

			// Each entry with ipvt_[i] != i is one row swap and flips the sign: two swaps leave
			// +1, three give -1.
			index swaps = 1;
			for( index i = 0; i < ipvt_.Length; ++i )
				if( i != ipvt_[ i ] )
					swaps = -swaps;
			return (double)swaps * NMathFunctions.Product( LU_.Diagonal() );
		}

        /// <summary>Calculates a condition number with respect to a particular norm.</summary>
        /// <param name="norm">Can either be <see cref="NormType.OneNorm"/> or <see cref="NormType.InfinityNorm"/>.
        /// These norms are equivalent to MATLAB's '1' and 'inf' norms.</param>
        /// <param name="estimate">If true, the condition number is estimated;
        /// otherwise, it is calculated.</param>
        /// <returns>The condition number.</returns>
        /// <remarks><para>
        /// The condition number is defined by ||A||*||A<SUP>#</SUP>||.
        /// </para>
        /// </remarks>
        public double ConditionNumber( NormType norm, bool estimate ) {
			if( LU_.Rows != LU_.Cols )
				throw new MatrixNotSquareException( "Matrix determinant", LU_.Rows, LU_.Cols );

			index n = LU_.Rows;
			// This value is what is returned; the exact branches compute ||A|| times ||A^-1||, a
			// singular matrix gives 0, and the estimate branches return what LUCond returns.
			double rcond = 0.0;

			if( norm == NormType.OneNorm ) {
				if( !estimate )
					if( IsSingular )
						rcond = 0.0;
					else
                        rcond = 1.0 / ( oneNorm_ * Inverse().OneNorm() );
				else
					rcond = Kernel.DotNetBlas.LUCond( (sbyte)'1', n, oneNorm_, LU_.DataBlock, n );
			}
			else if( norm == NormType.InfinityNorm ) {
				if( !estimate )
					if( IsSingular )
						rcond = 0.0;
					else
                        rcond = 1.0 / ( infNorm_ * Inverse().InfinityNorm() );
				else
					rcond = Kernel.DotNetBlas.LUCond( (sbyte)'I', n, infNorm_, LU_.DataBlock, n );
			}
			else
				throw new NMathException( "Unknown norm type in DoubleComplexMatrix::ConditionNumber" );

            return rcond;
        }

        /// <summary>
        /// Used for internal purposes (i.e., ISerializable)
        /// </summary>
        /// <remarks>
        /// StreamingContext must be included for compatibility with the
        /// ISerializable interface even though it isn't used in this routine.
        /// </remarks>
        public void GetObjectData( SerializationInfo si, StreamingContext ctx ) {
			// The matrix data goes first, matching the read order of the deserialization
			// constructor.
			LU_.GetObjectData( si, ctx );
			si.AddValue( PivotsName, ipvt_ );
			si.AddValue( InfoName, info_ );
			si.AddValue( OneNormName, oneNorm_ );
			si.AddValue( InfNormName, infNorm_ );
		}

		/// <summary>
		/// Creates a copy of this <see cref="DoubleComplexLUFact"/> instance.
		/// </summary>
		/// <returns>An object that is a copy of this object.</returns>
		public object Clone() {
			// Use private constructor to copy, that way we can make the fields readonly.
			DoubleComplexLUFact clone = new DoubleComplexLUFact();
			// Deep copies the factors and pivots so that factoring the clone again cannot change
			// this instance; L_, U_ and P_ stay null and are rebuilt on demand.
			clone.LU_ = (DoubleComplexMatrix)LU_.Clone();
			clone.ipvt_ = new index[ ipvt_.Length ];
			Array.Copy( ipvt_, clone.ipvt_, ipvt_.Length );
			clone.oneNorm_ = oneNorm_;
			clone.infNorm_ = infNorm_;
			clone.info_ = info_;
			return clone;
		}

		// FIELDS
		private const string PivotsName = "Pivots";
		private const string InfoName = "Info";
		private const string OneNormName = "OneNorm";
		private const string InfNormName = "InfNorm";

		private DoubleComplexMatrix LU_;
        private double oneNorm_;
		private double infNorm_;
		/// <summary>
		/// Zero on success, positive when a pivot is exactly zero; negative values throw in Factor.
		/// </summary>
		private int info_;
        private int [] ipvt_;

        // Cached objects that are constructed lazily.
        private DoubleComplexMatrix U_ = null;
        private DoubleComplexMatrix P_ = null;
        private DoubleComplexMatrix L_ = null;
    }
}

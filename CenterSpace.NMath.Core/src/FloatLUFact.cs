using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// LU factorization of a <c>FloatMatrix</c>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <c>FloatLUFact</c> factors a <c>FloatMatrix</c> <c>A</c> as 
    /// <c>L*U</c> or <c>P*L*U</c>, where <c>L</c> and <c>U</c> are the 
    /// lower and upper triangular factors, respectively, of 
    /// <c>A</c>, with an implicit uniform diagonal of <c>L</c>; and 
    /// <c>P</c> is a permutation matrix. The permutation matrix 
    /// effectively permutes the rows of the matrix <c>A</c> 
    /// before decomposition. <c>FloatLUFact</c> uses LAPACK 
    /// functionality to compute the decomposition. 
    /// </para>
    /// <para><c>FloatLUFact</c> has a <c>ConditionNumber</c> method for estimating the 
    /// condition number of the matrix.</para>
    /// <para><c>FloatLUFact</c> also has a <c>Solve</c> method for solving the linear system 
    /// AX = B, and an <c>IsGood</c> property that indicates whether the matrix is singular.
    /// </para>
    /// </remarks>
    [Serializable()]
    public class FloatLUFact : ICloneable, ISerializable
    {
        private const string PivotsName = "Pivots";
        private const string InfoName = "Info";
        private const string OneNormName = "OneNorm";
        private const string InfNormName = "InfNorm";

        // Class member variables
        private FloatMatrix LU_;    ///< Contains <c>L</c> and <c>U</c>
        private FloatMatrix U_ = null;    ///< <c>U</c> matrix
        private FloatMatrix P_ = null;    ///< permutation matrix
        private FloatMatrix L_ = null;    ///< <c>L</c> matrix
        private float oneNorm_;     ///< one norm of <c>A</c>
        private float infNorm_;     ///< infinity norm of <c>A</c>
        private int info_;
        private int[] ipvt_;    ///< pivot array

        ///<summary>
        ///Create a LU factorization of a matrix
        ///</summary>
        ///<param name="A">matrix to factor</param>
        ///<returns>LU factorization of <c>A</c></returns>
        public FloatLUFact(FloatMatrix A)
        {
            Factor(A);
            oneNorm_ = A.OneNorm();
            infNorm_ = A.InfinityNorm();
        }

        ///<summary>
        ///Create a LU factorization of a matrix
        ///</summary>
        ///<param name="A">matrix to factor</param>
        ///<param name="computeConditionNumber">if <c>true</c>, compute the one and infinity norms
        /// of the matrix <c>A</c> for condition number calculations.</param>
        ///<returns>LU factorization of <c>A</c></returns>
        internal FloatLUFact(FloatMatrix A, bool computeConditionNumber)
        {
            Factor(A);
            if (computeConditionNumber)
            {
                oneNorm_ = A.OneNorm();
                infNorm_ = A.InfinityNorm();
            }
            else
            {
                // A value of -1 marks norms that were never computed. Those norms feed
                // ConditionNumber.
                oneNorm_ = -1.0f;
                infNorm_ = -1.0f;
            }
        }

        /// <summary>
        /// Deserialization constructor: LU reconstruction from an <c>SerializationInfo</c> 
        /// object and a streaming context.
        /// </summary>
        /// <param name="si">Serialization info stream.</param>
        /// <param name="ctx">Streaming context.</param>
        /// <returns>LU object deserialized from stream.</returns>
        public FloatLUFact(SerializationInfo si, StreamingContext ctx)
        {
            // The matrix reads its own entries from the same SerializationInfo. The four names
            // below must not clash with the names FloatMatrix uses.
            LU_ = new FloatMatrix(si, ctx);

            ipvt_ = (int[]) si.GetValue(PivotsName, typeof(int[]));
            info_ = (int) si.GetValue(InfoName, typeof(int));
            oneNorm_ = (float) si.GetValue(OneNormName, typeof(float));
            infNorm_ = (float) si.GetValue(InfNormName, typeof(float));
        }

        /// <summary>
        /// This constructor is used only by Clone, which fills every field itself.
        /// </summary>
        private FloatLUFact()
        {
        }

        /// <summary>
        /// Returns the pivot array.
        /// </summary>
        /// <value>The pivot array.</value>
        public int[] Pivots
        {
            // This returns the internal array itself. Changing it alters later Solve, Inverse,
            // Determinant and P results.
            get{ return ipvt_; }
        }
    
        /// <summary>
        /// Returns the number of rows in from the LU factorization.
        /// </summary>
        /// <value>Number of rows.</value>
        public int Rows
        {
            get{ return LU_.Rows; }
        }

        /// <summary>
        /// Returns the number of columns from the LU factorization.
        /// </summary>
        /// <value>Number of columns.</value>
        public int Cols
        {
            get{ return LU_.Cols; }
        }

        /// <summary>
        /// Returns a new <c>FloatMatrix</c> containing the lower triangular 
        /// factor of LU factorization.
        /// </summary>
        /// <value><c>FloatMatrix</c> containing <c>L</c>.</value>
        public FloatMatrix L
        {
            get
            {
                if (L_ == null)
                {
                    // L is Rows x Rows. Only the subdiagonals below the main diagonal are copied
                    // from LU_.
                    L_ = new FloatMatrix(LU_.Rows, LU_.Rows);

                    // L has an implicit unit diagonal that LU_ does not store, so it is written
                    // here explicitly.
                    L_.Diagonal().Set( Slice.All, 1.0f );

                    // copy strictly lower part of LU_ into L_
                    for( int k = 1; k < LU_.Rows; k++ )
                        L_.Diagonal(-k)[Slice.All] = LU_.Diagonal(-k);
                }
                return L_;
            }
        }

        /// <summary>
        ///  Returns a new <c>FloatMatrix</c> containing the upper triangular factor
        /// of LU factorization.
        /// </summary>
        /// <value><c>FloatMatrix</c> containing <c>U</c>.</value>
        public FloatMatrix U
        {
            get
            {
                if (U_ == null)
                {
                    // U has the shape of LU_. Diagonal k for k >= 0 copies the main diagonal and
                    // everything above it.
                    U_ = new FloatMatrix(LU_.Rows, LU_.Cols);
                    // copy upper part of LU_ into U_

                    for( int k = 0; k < LU_.Cols; k++ )
                        U_.Diagonal(k)[Slice.All] = LU_.Diagonal(k);
                }    
                return U_;
            }
        }

        /// <summary>
        ///  Returns a new <c>FloatMatrix</c> containing the permutation matrix
        /// of LU factorization.
        /// </summary>
        /// <value><c>FloatMatrix</c> containing <c>P</c>.</value>
        public FloatMatrix P
        {
            get
            {
                if (P_ == null)
                {
                    P_ = new FloatMatrix(LU_.Rows,LU_.Rows);

                    // P starts as the identity, and the recorded row swaps are then applied in
                    // order. Row k swaps with row ipvt_[k].
                    P_.Diagonal().Set( Slice.All, 1.0f );

                    FloatVector tmpRow = new FloatVector(P_.Cols);
                    for( int k=0; k < ipvt_.Length; k++ )
                    {
                        // This is a three-step swap through tmpRow, because the row views share
                        // P_'s storage.
                        tmpRow[Slice.All] = P_.Row(k);
                        P_.Row(k)[Slice.All] = P_.Row(ipvt_[k]);
                        P_.Row(ipvt_[k])[Slice.All] = tmpRow;
                    }
                }
                return P_;
            }
        }
    
        /// <summary>
        /// Returns whether or not the matrix is singular. 
        /// </summary>
        /// <value><c>true</c> if the matrix is singular; otherwise <c>false</c>.</value> 
        public bool IsSingular
        {
            // Only a positive info marks singularity. A negative info never reaches this point,
            // because Factor throws on it.
            get{ return info_ > 0; }
        }

        /// <summary>
        /// Returns whether or not a matrix is non-singular.
        /// </summary>
        /// <value><c>false</c> if the matrix is singular; otherwise <c>true</c>.</value> 
        public bool IsGood
        {
            get{ return !IsSingular; }
        }

        ///<summary>
        ///Perform an LU factorization of a matrix with pivoting.
        ///</summary>
        ///<param name="A">Matrix in LU factorization - (unchanged)</param>
        /// <remarks><para>
        /// LU factorization of matrix <c>A</c> is performed and stored internally.
        /// </para>
        /// <para>
        /// This method makes a copy of the <c>A</c> matrix before performing the 
        ///  LU factorization.
        /// </para>
        /// <para>
        /// Check <c>IsSingular</c> for singularities.
        /// </para>
        /// </remarks>            
        public void Factor(FloatMatrix A)
        {
            // Works on a copy, so the caller's A is left unchanged. Each later Solve, Inverse and
            // Determinant reads only LU_.
            LU_ = (FloatMatrix) A.Clone();

            int minDim = A.Rows < A.Cols ? A.Rows : A.Cols;
            ipvt_ = new int[minDim];

            // The call overwrites LU_ in place with U on and above the diagonal and with the
            // multipliers of L below it, and fills ipvt_ with the row swaps. A negative result
            // names a bad argument; a positive result marks a zero pivot in U, which IsSingular
            // reports.
            info_ = Kernel.DotNetBlas.LUFactorization( LU_.Rows, LU_.Cols,
                LU_.DataBlock, ipvt_ );
            if( info_ < 0 )
            {
                string msg = 
                    string.Format(
                        "Ivalid parameter in call to DotNetBlas.FloatLUFactorizaion: {0}",
                        -info_);
                throw new NMathException(msg);
            }

            // The norms are taken from the unfactored A, because LU_ no longer holds A after the
            // call. ConditionNumber needs the norms of A itself.
            oneNorm_ = A.OneNorm();
            infNorm_ = A.InfinityNorm();

            // reset cache things 
            P_ = null;
            L_ = null;
            U_ = null;
        }

        ///<summary>
        ///Uses the current LU factorization to solve the system of linear 
        /// equations <c>AX = B</c>.
        ///</summary>
        ///<param name="B"><c>FloatMatrix</c> containing <c>B</c> in <c>AX = B</c></param>
        ///<remarks> 
        ///<para>
        ///Before calling this method, the matrix must have been factored using the
        ///<c>Factor</c> method.
        ///</para>
        ///<para>
        ///Since <c>FloatMatrix(vector)</c> constructor will take the underlying data
        /// and not make a copy, we need to clone the matrix here.
        ///</para> 
        ///</remarks>
        ///<returns>A new <c>FloatMatrix</c> containing the solution <c>X</c>
        /// of <c>AX = B</c>.</returns>
        public FloatMatrix Solve(FloatMatrix B)
        {
            int n = LU_.Rows;

            // Solving needs a square factorization of order n, and B must have n rows.
            if( LU_.Cols != n)
                throw new MatrixNotSquareException("Linear solve", n, LU_.Cols);

            if( IsSingular )
                throw new SingularMatrixException("Attempted linear solve with singular matrix.");
        
            if( n != B.Rows )
                throw new MismatchedSizeException("Linear solve", n, B.Rows);

            // LUSolve overwrites its right-hand side with the solution, so it works on a clone.
            // The caller's B is never modified.
            FloatMatrix X = (FloatMatrix) B.Clone();

            int info = Kernel.DotNetBlas.LUSolve( n, X.Cols,
                LU_.DataBlock, n, ipvt_,
                X.DataBlock, X.Rows );
            if( info < 0 )
            {
                string msg = 
                    string.Format(
                        "Ivalid parameter in call to DotNetBlas.LUSolve: {0}",
                        -info);
                throw new NMathException(msg);
            }

            return X;
        }

        ///<summary>
        ///Uses the current LU factorization to solve the system of linear 
        /// equations <c>Ax = b</c>.
        ///</summary>
        ///<param name="b"><c>FloatVector</c> containing <c>b</c> in <c>Ax = b</c></param>
        ///<remarks> 
        /// <para>The vector <c>b</c> is automatically cast as a vector-column matrix, and 
        /// then solved using the <c>Solve(FloatMatrix)</c> method.</para>
        ///<para>
        ///Before calling this method, the matrix must have been factored using the
        ///<c>Factor</c> method.
        ///</para>
        ///</remarks>
        ///<returns>A new <c>FloatVector</c> containing the solution <c>x</c>
        /// of <c>Ax = b</c>.</returns>
        public FloatVector Solve(FloatVector b)
        {
            // This is a one-column matrix over b's data. Solve clones it before solving, so b
            // keeps its values.
            FloatMatrix B = new FloatMatrix(b);
            FloatMatrix X = Solve(B);
            // The solution is the single column of X, so it holds n elements.
            return X.Col(0);
        }

        ///<summary>
        ///Return a new <c>FloatMatrix</c> containing the inverse of the current 
        /// LU factorized <c>FloatMatrix</c>.
        ///</summary>
        ///<remarks>
        /// <para><c>FloatLUFact</c> must already contain the result of a previous 
        /// <c>Factor</c> call.</para>
        ///</remarks>
        ///<exception cref="SingularMatrixException">Thrown if the matrix is singular.</exception>
        ///<returns>Returns a <c>FloatMatrix</c> containing the inverse
        /// of the factored <c>FloatMatrix</c>.</returns>
        public FloatMatrix Inverse()
        {
            int n = LU_.Rows;
            // Check for row/column matrix correspondence for determinant.
            if( LU_.Cols != n)
                throw new MatrixNotSquareException("Matrix inversion", n, LU_.Cols);

            if( IsSingular )
                throw new SingularMatrixException("Attempted to invert a singular matrix.");

            // LUInverse replaces the factored copy with the inverse. LU_ itself stays intact for
            // later calls.
            FloatMatrix X = (FloatMatrix) LU_.Clone();

            int info = Kernel.DotNetBlas.LUInverse(n, X.DataBlock,
                X.Rows, ipvt_ );
            if( info < 0 )
            {
                string msg = 
                    string.Format(
                        "Ivalid parameter in call to DotNetBlas.LUInverse: {0}",
                        -info);
                throw new NMathException(msg);
            }

            return X;
        }


        ///<summary>
        ///Return the determinant of the LU factorized <c>FloatMatrix</c>.  
        /// </summary>
        ///<remarks>The determinant is the product
        /// of the diagonals of the upper triangular matrix of the factorization
        /// times <c>1</c> or <c>-1</c> depending on whether the total pivot 
        ///permutations is even or odd.</remarks>
        ///<exception cref="MatrixNotSquareException">Thrown if the matrix is not square.</exception>
        ///<returns>Returns a <c>float</c> containing the determinant
        /// of the factored <c>FloatMatrix</c>.</returns>
        public float Determinant()
        {
            // Check for row/column matrix correspondence
            if( LU_.Cols != LU_.Rows)
                throw new MatrixNotSquareException("Matrix determinant", LU_.Rows, LU_.Cols);

            // A singular factorization has a zero on U's diagonal, so the product would be 0
            // anyway. Returning early skips the pivot scan.
            if( IsSingular ) return 0;

            // Each entry with ipvt_[i] != i is one row swap, and each swap flips the sign. For
            // example, U diagonal {2, 3} with ipvt_ = {1, 1} gives one swap and a determinant of
            // -6.
            int pivotSign = 1;
            for( int i = 0; i < ipvt_.Length; i++ )
                if(i != ipvt_[i]) pivotSign = -pivotSign;

            // L has a unit diagonal, so det(A) is the sign times the product of U's diagonal,
            // which is the diagonal of LU_.
            return pivotSign * NMathFunctions.Product( LU_.Diagonal() );
        }

        ///<summary>
        ///Return an estimate of the condition number of a matrix.
        ///</summary>
        ///<param name="norm">Type of matrix norm to use. </param>
        ///<param name="estimate">If <c>true</c>, an efficient but inaccurate
        /// estimate of condition number is done using LAPACK.</param>
        ///<exception cref="MatrixNotSquareException">Thrown if the matrix is not square.</exception>
        ///<returns>Returns a <c>float</c> containing the condition number.</returns>
        /// <remarks><para>Calling this function with <c>estimate</c> set to <c>false</c> on a singular
        /// matrix will result in the method returning <c>0.0</c>.</para>
        /// <para>With <c>estimate</c> set to <c>false</c> the matrix is fully inverted, which is
        /// computationally more expensive.</para>
        /// </remarks>
        public float ConditionNumber(NormType norm, bool estimate)
        {   
            // Check for row/column matrix correspondence
            if( LU_.Rows != LU_.Cols)
                throw new MatrixNotSquareException("Matrix determinant", LU_.Rows, LU_.Cols);

            // The matrix is known to be square here, so Rows is the order passed to LUCond.
            int minDim = LU_.Rows;

            float conditionNumber = 0.0f;
            if( norm == NormType.OneNorm)
            {
                if( !estimate )
                {
                    // The exact path needs the inverse, and Inverse throws on a singular matrix,
                    // so singularity is checked first and gives 0.
                    if( IsSingular )
                        conditionNumber = 0.0f;
                    else 
                        conditionNumber = 1.0f/(oneNorm_ * Inverse().OneNorm());
                }
                else
                {    
                    // The character selects the LAPACK norm: '1' for the one norm and 'I' for the
                    // infinity norm. It must match the norm that was stored for A.
                    conditionNumber = Kernel.DotNetBlas.LUCond((sbyte)'1', minDim,
                        oneNorm_, LU_.DataBlock, minDim);
                }
            }
            else if( norm == NormType.InfinityNorm)
            {
                if( !estimate )
                {
                    if( IsSingular )
                        conditionNumber = 0.0f;
                    else
                        conditionNumber = 1.0f/(infNorm_ * Inverse().InfinityNorm());
                }
                else
                {
                    // The 'I' character must go with infNorm_ so that the estimate and the stored
                    // norm agree.
                    conditionNumber = Kernel.DotNetBlas.LUCond((sbyte)'I', minDim,
                        infNorm_, LU_.DataBlock, minDim);
                }
            }
            else throw new NMathException("Unknown norm type in FloatMatrix::ConditionNumber");

            return conditionNumber;
        }

        /// <summary>
        /// Deep copy clone of a LUFact object.
        /// </summary>
        /// <returns>A clone.</returns>
        public object Clone() 
        {
            // The cached L, U and P are not copied. The clone rebuilds them on first use from its
            // own LU_ and ipvt_.
            FloatLUFact temp = new FloatLUFact();
      
            temp.LU_ = (FloatMatrix) LU_.Clone();

            // A fresh array keeps the clone's pivots independent of this object's.
            temp.ipvt_ = new int[ipvt_.Length];
            Array.Copy( ipvt_, temp.ipvt_, ipvt_.Length );
      
            temp.oneNorm_ = oneNorm_;
            temp.infNorm_ = infNorm_;
            temp.info_ = info_;

            return temp;
        }

        /// <summary>
        /// Get an object's serialization information.
        /// </summary>
        /// <param name="si">object to hold serialized data.</param>
        /// <param name="ctx">context for the serialization.</param>
        public void GetObjectData(SerializationInfo si, StreamingContext ctx)
        {
            // The matrix writes its entries into the same SerializationInfo that holds the pivots
            // and norms. The deserialization constructor reads them back in the same way.
            LU_.GetObjectData(si, ctx);

            si.AddValue(PivotsName, ipvt_);
            si.AddValue(InfoName, info_);
            si.AddValue(OneNormName, oneNorm_);
            si.AddValue(InfNormName, infNorm_);
        }
    }
}

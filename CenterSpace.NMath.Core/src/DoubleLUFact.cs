using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Core
{

  #region Public Enumerations

  /// <summary>
  /// Norm types
  /// </summary>
  public enum NormType {
    /// <summary>
    /// Used to specified the one-norm.
    /// </summary>
    OneNorm = 1,
    /// <summary>
    /// Used to specified the infinity-norm.
    /// </summary>
    InfinityNorm = 0
  };

  #endregion Public Enumerations

  #region Public Classes

  /// <summary>
  /// LU factorizaion of a general <see cref="DoubleMatrix"/>.
  /// </summary>
  [Serializable]
  public class DoubleLUFact : ICloneable, ISerializable
  {
    #region Serialization

    private const string PivotsName = "Pivots";
    private const string InfoName = "Info";
    private const string OneNormName = "OneNorm";
    private const string InfNormName = "InfNorm";

    #endregion Serialization Constants


    #region Private Member Data

    private DoubleMatrix LU_;
    private DoubleMatrix U_ = null;
    private DoubleMatrix P_ = null;
    private DoubleMatrix L_ = null;
    private double oneNorm_;
    private double infNorm_;
    private int info_;
    private int[] ipvt_;
    #endregion Protected Member Data

    #region Constructors



    private DoubleLUFact() { }

    /// <summary>
    /// Constructs an LU factorizaion given a general <see cref="DoubleMatrix"/>.
    /// </summary>
    /// <param name="A"><see cref="DoubleMatrix"/>.</param>
    public DoubleLUFact(DoubleMatrix A) {
      // Factor already stores both norms, so these assignments recompute the same values.
      Factor(A);
      oneNorm_ = A.OneNorm();
      infNorm_ = A.InfinityNorm();
    }

    internal DoubleLUFact(DoubleMatrix A, bool computeConditionNumber) {
      Factor(A);
      if (computeConditionNumber) {
        oneNorm_ = A.OneNorm();
        infNorm_ = A.InfinityNorm();
      } else {
        // A value of -1 marks the norms as not computed. Condition numbers taken from this
        // instance would use that value.
        oneNorm_ = -1.0;
        infNorm_ = -1.0;
      }
    }

    /// <summary>
    /// Constructs a <see cref="DoubleLUFact"/> from serialized data.
    /// </summary>
    /// <param name="si">Serialization information.</param>
    /// <param name="ctx">Streaming context.</param>
    /// <remarks>
    /// This constructor is used to deserialize an LU decomposition that
    /// has been serialized. For more information about serialization,
    /// see <a href="http://msdn.microsoft.com/library/en-us/cpguide/html/cpconbinaryserialization.asp"> Binary Serialization of Objects</a> in the Common Language Runtime Programmer's Guide.
    /// </remarks>
    public DoubleLUFact(SerializationInfo si, StreamingContext ctx) {
      // LU_ is read with the same SerializationInfo that GetObjectData filled through
      // LU_.GetObjectData. The pivot, info and norm keys must not clash with that matrix's own
      // keys.
      LU_ = new DoubleMatrix(si, ctx);

      ipvt_ = (int[])si.GetValue(PivotsName, typeof(int[]));
      info_ = (int)si.GetValue(InfoName, typeof(int));
      oneNorm_ = (double)si.GetValue(OneNormName, typeof(double));
      infNorm_ = (double)si.GetValue(InfNormName, typeof(double));
    }

    #endregion Constructors

    #region Public Methods & Properties

    #region Matrix inspection
    /// <summary>
    /// Pivot vector.
    /// </summary>
    /// <remarks>
    /// Contains the elementary permuation indexes.
    /// </remarks>
    public int[] Pivots {
      get { return ipvt_; }
    }

    /// <summary>
    /// Get the number of rows in this LU factorization.
    /// </summary>
    public int Rows {
      get { return LU_.Rows; }
    }

    /// <summary>
    /// Get the number of columns in this LU factorization.
    /// </summary>
    public int Cols {
      get { return LU_.Cols; }
    }

    /// <summary>
    /// Get the lower triangular matrix.
    /// </summary>
    public DoubleMatrix L {
      get {
        if (L_ == null) {
          // L is square with as many rows as LU_. Its unit diagonal is implicit in the packed
          // storage, so it is set explicitly here.
          L_ = new DoubleMatrix(LU_.Rows,LU_.Rows);
          L_.Diagonal().Set(Slice.All, 1.0);

          // Only the strict subdiagonals are copied from LU_, which leaves the upper part zero.
          for (int i=1; i<LU_.Rows; i++)
            L_.Diagonal(-i)[Slice.All] = LU_.Diagonal(-i);
        }
        return L_;
      }
    }

    /// <summary>
    /// Get the upper triangular factor.
    /// </summary>
    public DoubleMatrix U {
      get {
        if (U_ == null) {
          U_ = new DoubleMatrix(LU_.Rows, LU_.Cols);
          // U keeps the main diagonal and every superdiagonal of LU_, and the strictly lower part
          // stays zero.
          for (int i = 0; i < LU_.Cols; i++)
            U_.Diagonal(i)[Slice.All] = LU_.Diagonal(i);
        }
        return U_;
      }
    }

    /// <summary>
    /// Get the permutation matrix.
    /// </summary>
    public DoubleMatrix P {
      get { 
        if (P_ == null) {
          P_ = new DoubleMatrix(LU_.Rows,LU_.Rows);
          P_.Diagonal().Set(Slice.All, 1.0);
          DoubleVector tmp = new DoubleVector(P_.Cols);
          // Each pivot entry records a row swap applied in order, so the swaps are replayed in
          // sequence on an identity matrix. Only the first min(Rows, Cols) entries are set.
          for ( int i = 0; i < Math.Min(LU_.Rows, LU_.Cols); i++ ) {
            tmp[Slice.All] = P_.Row(i);
            // Swapping whole rows through tmp keeps P a permutation matrix after every step. A
            // pivot equal to i leaves the row in place.
            P_.Row(i)[Slice.All] = P_.Row(ipvt_[i]);
            P_.Row(ipvt_[i])[Slice.All] = tmp;
          }
        }
        return P_;
      }
    }


    /// <summary>
    /// Is the matrix singular?
    /// </summary>
    public bool IsSingular {
      // Only a positive factorization status counts as singular.
      get { return (info_ > 0) ? true : false; }
    }

    /// <summary>
    /// Is the matrix good (not singular)?
    /// </summary>
    public bool IsGood {
      get { return !IsSingular; }
    }
    #endregion Matrix inspection

    #region Arithmetic Operations

    /// <summary>
    /// LU factorize a general <see cref="DoubleMatrix"/>.
    /// </summary>
    /// <param name="A"><see cref="DoubleMatrix"/>.</param>
    public void Factor(DoubleMatrix A) {
      // A is cloned so the in-place factorization leaves the caller's matrix unchanged.
      LU_ = (DoubleMatrix)A.Clone();
      // The pivot array is sized to the larger dimension, and P, Determinant and LUSolve all read
      // from it.
      int max = A.Rows > A.Cols ? A.Rows : A.Cols;
      ipvt_ = new int[max];
      // The factors are written in place into the cloned data. L's unit diagonal is implicit, and
      // U occupies the diagonal and above.
      info_ = DotNetBlas.LUFactorization(LU_.Rows,LU_.Cols,LU_.DataBlock,ipvt_);

      // A negative info_ names the offending argument by its position, so the position is reported
      // as -info_. A positive value means singular and is kept rather than thrown.
      if (info_ < 0) {
        string msg = String.Format("Ivalid parameter in call to DotNetBlas.DoubleLUFactorizaion: {0}",-info_);
        throw new NMathException(msg);
      }
      // The norms come from the original A, not the factors. They are needed later for the
      // reciprocal condition number.
      oneNorm_ = A.OneNorm();
      infNorm_ = A.InfinityNorm();

      // The cached L, U and P belong to the previous factorization and must be rebuilt lazily from
      // the new LU_.
      P_ = null;
      L_ = null;
      U_ = null;
    }

    /// <summary>
    /// Solve a system of linear equations using this LU factorization.
    /// </summary>
    /// <param name="B"><see cref="DoubleMatrix"/> containing multiple
    /// right hand side vectors.</param>
    /// <returns><see cref="DoubleMatrix"/> of unknown solutions.</returns>
    /// <exception cref="MatrixNotSquareException">Thrown when this
    /// <see cref="DoubleLUFact"/> object is not square.</exception>
    /// <exception cref="SingularMatrixException">Thrown when this
    /// <see cref="DoubleLUFact"/> object is singular.</exception>
    /// <exception cref="MismatchedSizeException">Thrown if the number
    /// of rows in <paramref name="B"/> is different than the number
    /// of rows in this <see cref="DoubleLUFact"/> object.</exception>
    public DoubleMatrix Solve(DoubleMatrix B) {
      int n = LU_.Rows;
      if (LU_.Cols != n)
        throw new MatrixNotSquareException("Linear solve",n,LU_.Cols);

      if (IsSingular)
        throw new SingularMatrixException(
          "Attempted linear solve with singular matrix."
          );

      if (n != B.Rows)
        throw new MismatchedSizeException("Linear solve",n,B.Rows);

      // B is cloned because LUSolve overwrites its right-hand-side argument with the solution.
      DoubleMatrix X = (DoubleMatrix)B.Clone();
      int info = DotNetBlas.LUSolve(n, X.Cols, LU_.DataBlock, n, ipvt_, 
        X.DataBlock, X.Rows);
      if (info < 0) {
        string msg = String.Format("Ivalid parameter in call to DotNetBlas.LUSolve: {0}",-info);
        throw new NMathException(msg);
      }

      return X;
    }

    /// <summary>
    /// Solves a system of linear equations using this LU factorization.
    /// </summary>
    /// <param name="b"><see cref="DoubleVector"/> of know values.</param>
    /// <returns><see cref="DoubleVector"/> of unknown solutions.</returns>
    /// <exception cref="MatrixNotSquareException">Thrown when this
    /// <see cref="DoubleLUFact"/> object is not square.</exception>
    /// <exception cref="SingularMatrixException">Thrown when this
    /// <see cref="DoubleLUFact"/> object is singular.</exception>
    /// <exception cref="MismatchedSizeException">Thrown if the number
    /// of rows in <paramref name="b"/> is different than the number
    /// of rows in this <see cref="DoubleLUFact"/> object.</exception>
    public DoubleVector Solve(DoubleVector b) {
      // A vector is treated as a one-column matrix, so the solution is column 0.
      var rhs = new DoubleMatrix(b);
      DoubleMatrix X = Solve(rhs);
      return X.Col(0);
    }
 
    /// <summary>
    /// Returns the inverse of using this LU decomposition.
    /// </summary>
    /// <remarks><para>
    /// This routine must solve the system of equations
    /// <paramref name="A"/> 
    /// <paramref name="X"/>
    /// = <paramref name="B"/>, where 
    /// <paramref name="B"/> is the identity matrix.
    /// </para></remarks>
    /// <exception cref="MatrixNotSquareException">Thrown when this
    /// <see cref="DoubleLUFact"/> object is not square.</exception>
    /// <exception cref="SingularMatrixException">Thrown when this
    /// <see cref="DoubleLUFact"/> object is singular.</exception>
    public DoubleMatrix Inverse() {
      int n = LU_.Rows;
      if (LU_.Cols != n)
        throw new MatrixNotSquareException("Matrix inversion",n,LU_.Cols);

      if (IsSingular)
        throw new SingularMatrixException(
          "Attempted to invert a singular matrix."
          );
      // LUInverse overwrites the packed factors with the inverse, so a copy protects LU_ for later
      // use.
      DoubleMatrix B = (DoubleMatrix)LU_.Clone();
      int info = DotNetBlas.LUInverse(n,B.DataBlock,B.Rows,ipvt_);
      if (info < 0) {
        string msg = String.Format("Ivalid parameter in call to DotNetBlas.LUInverse: {0}",-info);
        throw new NMathException(msg);
      }
      return B;
    }


    /// <summary>
    /// Returns the determinant of this LU factorization.
    /// </summary>
    /// <exception cref="MatrixNotSquareException">Thrown when this
    /// <see cref="DoubleLUFact"/> object is not square.</exception>
    public double Determinant() {
      if (LU_.Cols != LU_.Rows)
        throw new MatrixNotSquareException(
          "Matrix determinant",LU_.Rows,LU_.Cols
          );

      // A positive info_ means the factorization found an exactly zero pivot on U's diagonal, so
      // zero is returned without forming the product.
      if (IsSingular) return 0.0;

      int det = 1;
      // Each pivot that differs from its index is one row interchange, and each interchange flips
      // the sign. For example, pivots {1,1,2} give one swap, so the sign is -1.
      for (int i=0; i < ipvt_.Length; i++)
        if (i != ipvt_[i]) det = -det;

      // The determinant is the signed product of U's diagonal, which LU_ holds in place. L's unit
      // diagonal adds no factor.
      return det * (NMathFunctions.Product(LU_.Diagonal()));
    }

    /// <summary>
    /// Returns the reciprocal condition number of this LU factorization.
    /// </summary>
    /// <param name="norm">Norm type</param>
    /// <param name="estimate">Whether to estimate; if false, the condition
    /// number is computed exactly.</param>
    /// <exception cref="MatrixNotSquareException">Thrown when this
    /// <see cref="DoubleLUFact"/> object is not square.</exception>
    public double ConditionNumber(NormType norm, bool estimate) {

      if (LU_.Rows != LU_.Cols)
        throw new MatrixNotSquareException(
          "Matrix determinant",LU_.Rows,LU_.Cols
          );

      int n = LU_.Rows;
      double rcond = 0.0;
      if (norm == NormType.OneNorm) {
        if (!estimate) {
          // An exactly singular factorization has an infinite condition number, so its reciprocal
          // is reported as 0.
          if (IsSingular)
            rcond = 0.0;
          else
            rcond = 1.0/(oneNorm_ * Inverse().OneNorm());
        } else {
          // The estimate uses only the stored norm and the packed factors, so it avoids forming
          // the inverse.
          rcond = DotNetBlas.LUCond(
            (sbyte)CblasNormType.OneNorm,n,oneNorm_,LU_.DataBlock,n
            );
        }
      } else if (norm == NormType.InfinityNorm) {
        if (!estimate) {
          if (IsSingular)
            rcond = 0.0;
          else
            rcond = 1.0/(infNorm_ * Inverse().InfinityNorm());
        } else {
          rcond = DotNetBlas.LUCond(
            (sbyte)CblasNormType.InfinityNorm,n,infNorm_,LU_.DataBlock,n
            );
        }
      } else
        throw new NMathException(
          "Unknown norm type in DoubleMatrix::ConditionNumber"
          );
      return rcond;
    }
    #endregion Arithmetic Operations

    #region Serialization

    /// <summary>
    /// Populates a <see cref="SerializationInfo"/> with the data needed to
    /// serialize this <see cref="DoubleLUFact"/>.
    /// </summary>
    /// <param name="si">Serialization information.</param>
    /// <param name="ctx">The destination for this serialization.</param>
    /// <remarks>
    /// For more information about serialization, see
    /// <a href="http://msdn.microsoft.com/library/en-us/cpguide/html/cpconbinaryserialization.asp"> Binary Serialization of Objects</a> in the Common Language Runtime Programmer's Guide.
    /// </remarks>
    public void GetObjectData(SerializationInfo si, StreamingContext ctx) {
      // The matrix data is written first and then the extra named values. The deserializing
      // constructor must read these same names back.
      LU_.GetObjectData(si, ctx);

      si.AddValue(PivotsName,ipvt_);
      si.AddValue(InfoName,info_);
      si.AddValue(OneNormName,oneNorm_);
      si.AddValue(InfNormName,infNorm_);
    }

    #endregion Serializable Interface

    #region ICloneable Interface

    /// <summary>
    /// Creates a deep copy this <see cref="DoubleLUFact"/> instance.
    /// </summary>
    /// <returns>Deep copy of this instance.</returns>
    public object Clone() {
      // The cached L, U and P are not copied, so the clone rebuilds them lazily on demand.
      DoubleLUFact a = new DoubleLUFact();
      a.LU_ = (DoubleMatrix)LU_.Clone();
      a.ipvt_ = new int[ipvt_.Length];
      Array.Copy(ipvt_,a.ipvt_,ipvt_.Length);

      a.oneNorm_ = oneNorm_;
      a.infNorm_ = infNorm_;
      a.info_ = info_;
      return a;
    }

    #endregion ICloneable Interface
    #endregion Public Methods & Properties
  }

  #endregion Public Classes
}

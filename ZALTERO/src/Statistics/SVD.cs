using System;
using ZALTERO.Collections;
using CenterSpace.NMath.Matrix;
using CenterSpace.NMath.Core;

namespace ZALTERO.Statistics
{
  public class SVD
  {
    private DoubleSVDecomp svd;
    private int rows, cols;
    private DoubleMatrix xg = null;

    public SVD(DoubleMatrix x)
    {
      svd = new DoubleSVDecomp(x);
      rows = x.Rows;
      cols = x.Cols;
    }

    /// <summary>
    /// When left or right vectors are not computed, U or V may be unavailable, so the methods that
    /// use them need both.
    /// </summary>
    public SVD(DoubleMatrix x, bool computeLeftVectors, bool computeRightVectors)
    {
      DoubleSVDecompServer server = new DoubleSVDecompServer();
      server.ComputeLeftVectors = computeLeftVectors;
      server.ComputeRightVectors = computeRightVectors;
      svd = server.GetDecomp(x);
      rows = x.Rows;
      cols = x.Cols;
    }

    public int Rows { get { return rows; } }

    public int Cols { get { return cols; } }

    //-> NOTE:
    // NMath code: SingularValues=>D; RightVectors=>V, LeftVectors=>U

    public DoubleMatrix V { get { return svd.RightVectors; } }
    public DoubleVector D { get { return svd.SingularValues; } }
    public DoubleMatrix U { get { return svd.LeftVectors; } }

    //-> GetMPInverse() computes the Moore-Penrose Inverse of the matrix x decomposed.
    public DoubleMatrix GetMPInverse()
    {
      // Only the rank-deficient result is stored in xg. The full-rank and zero-rank results are
      // rebuilt on each call.
      if (xg == null) {
        int rank = Rank;
        if (rank == Cols)
          return NMathFunctions.Product(V, NMath.DiagProduct(1 / D, U.Transpose()));
        else if (rank == 0)
          return new DoubleMatrix(Cols, Rows);
        else {
          // Keeps the first rank singular values and vectors, so it relies on D being sorted
          // largest first. For example, D = [5, 2, 1e-20] gives rank 2 and d = [0.2, 0.5].
          Subset subset = new Subset(rank);
          DoubleVector d = 1 / NMath.SubVector(D, subset);
          DoubleMatrix u = NMath.SubColumns(U, subset);
          DoubleMatrix v = NMath.SubColumns(V, subset);
          xg = NMathFunctions.Product(v, NMath.DiagProduct(d, u.Transpose()));
        }
      }
      return xg;
    }

    //-> Solve the equation Ax=y using the Moore-Penrose Inverse of A.
    public DoubleVector Solve(DoubleVector y) 
    {
      // Gives the least-squares solution of minimum norm when A is singular or not square.
      return NMathFunctions.Product(GetMPInverse(), y); 
    }

    //-> Project a vector y in space of U
    //      NMath.TransposeProduct(U, y) == (U.T() * y)
    public DoubleVector Project(DoubleVector y)
    {
      return NMathFunctions.Product(U, NMathFunctions.TransposeProduct(U, y));
    }

    //-> Project each column of a matrix in space of U
    public DoubleMatrix Project(DoubleMatrix dm)
    {
      DoubleMatrix m = new DoubleMatrix(dm.Rows, dm.Cols);
      for (int i = 0; i < dm.Cols; i++)
        m.Col(i)[Slice.All] = Project(dm.Col(i));
      return m;
    }

    //-> Rank of the decomposed matrix x is the number of the elements of D that
    //   are greater than Functions.EPS
    public int Rank
    {
      get
      {
        // Values equal to Functions.EPS do not count toward the rank.
        int rank = 0;
        for (int i = 0; i < D.Length; i++)
          if (D[i] > Functions.EPS)
            rank++;
        return rank;
      }
    }

    public bool Fail
    {
      get { return svd.Fail; }
    }
  }
}

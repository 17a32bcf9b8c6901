/*
 * Static matrix helpers built on NMath for least-squares style work: Gram and correlation
 * matrices, products restricted to index subsets, and solves through an upper-triangular Cholesky
 * factor R with R'R equal to a Gram matrix. The CholeskyUpdate and CholeskyDowndate methods change
 * R in place as columns enter or leave an active set, and they report the count of
 * well-conditioned columns through a ref rank. Col, Drop and CholeskyDowndate index R's packed
 * DataVector directly. That storage keeps each column contiguous, with column j starting at
 * j(j+1)/2 and holding j+1 entries.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
  public class NMatrix : MatrixFunctions
  {
    #region Functions used to covert some down-hill utilities in NMath

    public static DoubleVector Col(DoubleSymmetricMatrix dm, int colIndex)
    {
      DoubleVector dv = new DoubleVector(dm.Order);

      for (int i = 0; i < dv.Length; i++)
        dv[i] = dm[i, colIndex];

      return dv;
    }

    /// <summary>
    /// Gathers the entries of column col at the rows listed in rowSubset, in subset order, so the
    /// result length equals rowSubset.Length.
    /// </summary>
    public static DoubleVector Col(DoubleSymmetricMatrix dsm, int col, Subset rowSubset)
    {
      DoubleVector dv = new DoubleVector(rowSubset.Length);
      int[] ids = (int[])rowSubset;

      for (int i = 0; i < ids.Length; i++)
        dv[i] = dsm[ids[i], col];

      return dv;
    }

    public static DoubleSymmetricMatrix Correlation(DoubleMatrix dm)
    {
      int order = dm.Cols;
      DoubleSymmetricMatrix mat = new DoubleSymmetricMatrix(order);

      // Only the diagonal and the upper half are written, because the symmetric matrix supplies
      // the lower half.
      for (int i = 0; i < order; i++)
      {
        mat[i, i] = 1.0;
        for (int j = (i + 1); j < order; j++)
          mat[i, j] = NMath.PearsonCorrelation(dm.Col(i), dm.Col(j));
      }

      return mat;
    }

    public static DoubleSymmetricMatrix XtX(DoubleMatrix dm)
    {
      int order = dm.Cols;
      DoubleSymmetricMatrix mat = new DoubleSymmetricMatrix(order);
      // Each column is extracted once up front, so the double loop does not rebuild column vectors
      // on every dot product.
      DoubleVector[] dv = new DoubleVector[dm.Cols];
      for (int i = 0; i < dv.Length; i++)
        dv[i] = dm.Col(i);
      for (int i = 0; i < order; i++)
      {
        DoubleVector t = dv[i];
        for (int j = i; j < order; j++)
          mat[i, j] = NMathFunctions.Dot(t, dv[j]);
      }

      return mat;
    }

    public static DoubleSymmetricMatrix XtX(IVectorList vList)
    {
      int order = vList.Length;
      DoubleSymmetricMatrix mat = new DoubleSymmetricMatrix(order);

      for (int i = 0; i < order; i++)
      {
        DoubleVector dv = vList[i];
        for (int j = i; j < order; j++)
          mat[i, j] = NMathFunctions.Dot(dv, vList[j]);
      }

      return mat;
    }

    public static DoubleSymmetricMatrix XXt(DoubleMatrix dm)
    {
      int order = dm.Rows;
      DoubleSymmetricMatrix mat = new DoubleSymmetricMatrix(order);

      // Builds the Gram matrix of the rows, filling only j >= i.
      for (int i = 0; i < order; i++)
      {
        DoubleVector dvi = dm.Row(i);
        for (int j = i; j < order; j++)
        {
          DoubleVector dvj = dm.Row(j);
          mat[i, j] = NMathFunctions.Dot(dvi, dvj);
          dvj = null;
        }
      }

      return mat;
    }

    public static double Product(DoubleVector x, DoubleSymmetricMatrix W,
      DoubleVector y)
    {
      // Returns the scalar x'Wy.
      return NMathFunctions.Dot(MatrixFunctions.Product(x, W), y);
    }

    public static DoubleVector Product(DoubleSymmetricMatrix dm,
      Subset colSubset, DoubleVector dv)
    {
      if (dv.Length != colSubset.Length)
        throw new Exception("Size does not match.");

      double[] result = new double[dm.Rows];
      for (int i = 0; i < result.Length; i++)
      {
        // Because dm is symmetric, column i read at the subset rows equals row i read at the
        // subset columns. The result is therefore dm[:, colSubset] times dv, with one entry per
        // row of dm.
        DoubleVector ct = Col(dm, i, colSubset);
        result[i] = NMathFunctions.Dot(ct, dv);
      }

      return new DoubleVector(result);
    }

    public static DoubleVector Product(DoubleVector dv,
      DoubleSymmetricMatrix dm, Subset rowSubset, Subset colSubset)
    {
      if (dv.Length != rowSubset.Length)
        throw new Exception("Size does not match.");

      double[] result = new double[colSubset.Length];
      for (int i = 0; i < result.Length; i++)
      {
        // Each entry is dv dotted with column colSubset[i] read at the rowSubset rows, giving dv'
        // times dm[rowSubset, colSubset].
        DoubleVector ct = Col(dm, colSubset[i], rowSubset);
        result[i] = NMathFunctions.Dot(ct, dv);
      }

      return new DoubleVector(result);
    }

    public static DoubleVector SolveByCholesky(DoubleUpperTriMatrix R,
      DoubleVector xty)
    {
      // With A = R'R, this solves A x = xty in two steps: a triangular solve with R' gives z, and
      // a solve with R then gives x.
      return MatrixFunctions.Solve(R, Solvet(R, xty));
    }

    public static DoubleVector Solvet(DoubleUpperTriMatrix R, DoubleVector v)
    {
      DoubleVector r = MatrixFunctions.Solve(R.Transpose(), v);

      return r;
    }

    public static DoubleVector Row(DoubleUpperTriMatrix dm, int rowIndex)
    {
      int order = dm.Order;
      // Returns row rowIndex from the diagonal rightward. For example, order 4 and rowIndex 1 give
      // 3 entries.
      double[] result = new double[order - rowIndex];
      for (int i = 0; i < result.Length; i++)
        result[i] = dm[rowIndex, rowIndex + i];

      return new DoubleVector(result);
    }

    public static DoubleVector Col(DoubleUpperTriMatrix dm, int colIndex)
    {
      // Column 2 starts at packed offset 3 and has 3 entries, rows 0 through 2.
      int sIndex = colIndex * (colIndex + 1) / 2;
      int num = colIndex + 1;
      return dm.DataVector[new Slice(sIndex, num)];
    }

    /// <summary>
    /// update Cholesky decomosition, DoubleUpperTriMatrix is updated, at the same time
    /// rank is moved forward.
    /// </summary>
    public static void CholeskyUpdate(DoubleUpperTriMatrix R,
      DoubleVector[] X, DoubleVector col, ref int rank)
    {
      int order = R.Order;
      // The norm of col is the candidate diagonal for the new column. Its square is col'col.
      double temp = NMath.Norm(col);
      if (R.Rows == 0)
      {
        R.Resize(1);
        R[0, 0] = temp;
        rank = 1;
      }
      else
      {
        DoubleVector xty = NMath.Product(col, NMath.AsVectorList(X));
        // Solving R' r = X'col gives the new column of R above the diagonal, so that the enlarged
        // R'R reproduces the new cross products.
        DoubleVector currentRow = Solvet(R, xty);
        double diag = Functions.Square(temp) - NMath.Norm2(currentRow);

        // A nonpositive or tiny remainder means col is nearly a combination of the existing
        // columns. The diagonal is then clamped to EPS and rank is not increased, but the column
        // is still appended.
        if (diag <= Functions.EPS)
          diag = Functions.EPS;
        else
        {
          diag = Math.Sqrt(diag);
          rank += 1;
        }

        R.Resize(order + 1);
        // The new column `order` starts at packed offset order(order+1)/2. For order 2, its two
        // off-diagonal entries go to offsets 3 and 4, and the diagonal goes to offset 5.
        int index = ((order + 1) * order) / 2;
        R.DataVector[new Slice(index, order)] = currentRow;
        R[order, order] = diag;
      }
    }

    public static void CholeskyUpdate(DoubleUpperTriMatrix R,
      double xNew, DoubleVector col, ref int rank)
    {
      // Works the same way as the overload above, except that xNew stands in for the new column's
      // norm and col already holds the cross products. Only its first `order` entries are used.
      int order = R.Order;
      if (R.Rows == 0)
      {
        R.Resize(1);
        R[0, 0] = xNew;
        rank = 1;
      }
      else
      {
        DoubleVector xty = col[new Slice(0, order)];
        DoubleVector currentRow = Solvet(R, xty);
        double diag = Functions.Square(xNew) - NMath.Norm2(currentRow);

        if (diag <= Functions.EPS)
          diag = Functions.EPS;
        else
        {
          diag = Math.Sqrt(diag);
          rank += 1;
        }

        R.Resize(order + 1);
        int index = ((order + 1) * order) / 2;
        R.DataVector[new Slice(index, order)] = currentRow;
        R[order, order] = diag;
      }
    }

    /// <summary>
    /// Drop a column and get a new DoubleUpperTriMatrix,double memory usage.
    /// </summary>
    /// <param name="R">The original DoubleUpperTriMatrix</param>
    /// <param name="colIndex">The index of the column to be deleted.</param>
    /// <returns>A new DoubleUpperTriMatrix</returns>
    public static DoubleUpperTriMatrix Drop(DoubleUpperTriMatrix R, int colIndex)
    {
      int offset = R.DataVector.DataBlock.Offset;
      double[] d = R.DataVector.DataBlock.Data;
      // The copies below index the raw backing array directly, so storage must be contiguous.
      if (R.DataVector.Stride != 1)
        throw new Exception(
          "Invalid operation in drop function - this is impossible!");
      int order = R.Order;
      double[] newM = new double[order * (order - 1) / 2];
      int count1 = 0;
      int count2 = 0;

      // The loop walks the packed columns in order. It skips all of column colIndex and omits row
      // colIndex from every later column, leaving a packed upper-triangular array of order - 1.
      // For order 3 and colIndex 1, the packed data [a00 | a01 a11 | a02 a12 a22] becomes [a00 |
      // a02 a22].
      for (int i = 0; i < order; i++)
      {
        if (i == colIndex)
          count1 += colIndex + 1;
        else
        {
          //Copy everything above the diag
          int len = Math.Min(i + 1, colIndex);

          if (len > 0)
          {
            Array.Copy(d, count1, newM, count2, len);
            count1 += len;
            count2 += len;
          }

          //Copy everything below the diag
          int len1 = i - colIndex;
          if (len1 > 0)
          {
            //Increment for the value being skipped.
            count1 += 1;

            Array.Copy(d, count1, newM, count2, len1);
            count1 += len1;
            count2 += len1;
          }
        }
      }

      return new DoubleUpperTriMatrix(new DoubleVector(newM));
    }

    /// <summary>
    /// update R when a column is removed from known elements list.
    /// given Cholesky decomposition matrix (R: DoubleUpperTriMatrix) and the
    /// column index, the order of R is decreased by 1, the rank
    /// is also updated.
    /// </summary>
    /// <param name="R">original Cholesky decomposition matrix</param>
    /// <param name="colIndex">the column to drop</param>
    public static void CholeskyDowndate(DoubleUpperTriMatrix R,
      int colIndex, ref int rank)
    {
      int order = R.Order;
      if (colIndex >= order || colIndex < 0)
        throw new Exception("Invalid column index.");

      //If this is last column just resize the matrix 
      if (colIndex == order - 1)
      {
        rank = order - 1;
        R.Resize(order - 1);
      }
        //if not, drop this column
      else
      {
        DoubleUpperTriMatrix dm = Drop(R, colIndex);
        double[] dmdata = dm.DataVector.DataBlock.Data;

        // This is row colIndex to the right of its diagonal. Removing column colIndex from R gives
        // Drop(R) plus this row, so the new Gram matrix is Drop(R)'Drop(R) + v v'.
        DoubleVector dv = Row(R, colIndex);
        double[] data = dv.DataBlock.Data;
        data = Functions.Drop(data, 0);

        int i, j;
        double Rij, xi, c, s;
        int t;
        int n;

        // Givens rotations fold v into the dropped factor one row at a time while keeping it upper
        // triangular. Offset i + i(i+1)/2 is the packed diagonal (i, i).
        for (i = colIndex; i < (order - 1); i++)
        {
          t = i + (i * (i + 1)) / 2;
          Rij = dmdata[t];
          xi = data[i - colIndex];
          dmdata[t] = NStat.GivensRotation(Rij, xi, out c, out s);

          // The same rotation (c, s) is applied to the rest of row i and the remaining entries of
          // v, so v's entry for column i is zeroed without changing the product sum.
          for (j = (i + 1); j < (order - 1); j++)
          {
            t = i + (j * (j + 1)) / 2;
            Rij = dmdata[t];
            n = j - colIndex;
            xi = data[n];
            dmdata[t] = c * Rij + s * xi;
            data[n] = -s * Rij + c * xi;
          }
        }

        // Rank is set to the new order here, even if earlier updates had clamped some diagonals to
        // EPS without counting them.
        rank = order - 1;
        R.Resize(rank);
        Array.Copy(dmdata, R.DataVector.DataBlock.Data, dmdata.Length);
      }
    }

    #endregion
  }
}

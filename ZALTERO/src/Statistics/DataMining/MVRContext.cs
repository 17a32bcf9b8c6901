/*
 * Wraps a predictor matrix X and a response matrix Y and serves the column products that PLS
 * fitting needs, such as X'Y, XB, X'v and Yv, one column at a time through XCol and YCol.
 * Centering is a flag plus a means vector: callers compute means with XColumnMeans or
 * YColumnMeans, then pass them to CenterX or CenterY, and every later column read subtracts them.
 * The mean methods read raw columns, so calling them after centering still gives the means of the
 * stored data. Every loop reports progress to the given logger as an integer percentage.
 */
using System;
using System.Linq;
using ZALTERO.Collections;
using CenterSpace.NMath.Core;

namespace ZALTERO.Statistics.DataMining {
    public class MVRContext {
        /// <summary>
        /// Stays null until CenterX assigns it; XCol reads it only when xCentered is true, so the
        /// null is never read.
        /// </summary>
        DoubleVector xMeans;
        DoubleVector yMeans;
        IPredictor x;
        MatrixData y;

        public string GetVariableName(int colIndex) {
            return x.GetColumnName(colIndex);
        }

        public Basis GetVariableBasis(int colIndex) {
            return x.GetBasis(colIndex);
        }

        /// <summary>
        /// Both flags start false, so reads return raw columns until CenterX or CenterY is called.
        /// </summary>
        bool xCentered = false;
        bool yCentered = false;

        public MVRContext(LRContext context)
        {
            x = context.Input;
            // Single-column Y with the output's name as its only column name.
            y = new MatrixData(NMath.StackColumns(new DoubleVector[] { (DoubleVector)context.OutputCopy }), (string[])null, new string[] { context.Output.Name });
        }

        /// <summary>
        /// A single response vector goes through LRContext so that it ends up as the same
        /// one-column Y as the first constructor builds.
        /// </summary>
        public MVRContext(IPredictor x, VectorData y)
            : this(new LRContext(x, y)) {
        }

        public MVRContext(IPredictor x, MatrixData y) {
            // Row counts must match because every XCol and YCol dot product pairs rows one to one.
            if (x.Rows != y.Rows) throw new Exception("Invalid arguments.");
            this.x = x;
            this.y = y;
        }

        public int Rows {
            get { return x.Rows; }
        }

        public int XCols {
            get { return x.Cols; }
        }

        public int YCols {
            get { return y.Cols; }
        }

        public IPredictor Input {
            get { return x; }
        }

        public MatrixData Output {
            get { return y; }
        }

        /// <summary>
        /// Centering is applied lazily on each read; the stored data is never changed.
        /// </summary>
        internal DoubleVector XCol(int col) {
            // Subtracts one scalar from every entry; for example, column [2, 4, 6] with mean 4
            // reads as [-2, 0, 2].
            DoubleVector ret = (DoubleVector)x.Col(col);
            if (xCentered) ret -= xMeans[col];
            return ret;
        }

        internal DoubleVector YCol(int col) {
            DoubleVector ret = (DoubleVector)y.Col(col);
            if (yCentered) ret -= yMeans[col];
            return ret;
        }

        internal DoubleVector XColumnMeans(ILogger logger) {
            // Reads x.Col directly rather than XCol, so these are always means of the stored data.
            // With 4 columns, progress steps through 25, 50, 75 and 100.
            double[] ret = new double[XCols];
            for (int i = 0; i < ret.Length; i++) {
                ret[i] = NMathFunctions.Mean((DoubleVector)x.Col(i));
                logger.SetProgress((i + 1) * 100 / ret.Length);
            }
            return new DoubleVector(ret);
        }

        internal DoubleVector YColumnMeans(ILogger logger) {
            double[] ret = new double[YCols];
            for (int i = 0; i < ret.Length; i++) {
                ret[i] = NMathFunctions.Mean((DoubleVector)y.Col(i));
                logger.SetProgress((i + 1) * 100 / ret.Length);
            }
            return new DoubleVector(ret);
        }

        /// <summary>
        /// Keeps the given vector by reference; later reads of XCol subtract it, so it must have
        /// XCols entries.
        /// </summary>
        internal void CenterX(DoubleVector xMeans) {
            this.xCentered = true;
            this.xMeans = xMeans;
        }

        internal void CenterY(DoubleVector yMeans) {
            this.yCentered = true;
            this.yMeans = yMeans;
        }

        /// <summary>
        /// Entry (i, j) is the dot product of X column i and Y column j, centered if centering is
        /// on. Each X column is read YCols times and each Y column XCols times, because XCol and
        /// YCol are called inside the inner loop.
        /// </summary>
        internal DoubleMatrix XtY(ILogger logger) {
            double[,] ret = new double[XCols, YCols];
            for (int i = 0; i < XCols; i++) {
                for (int j = 0; j < YCols; j++)
                    ret[i, j] = NMathFunctions.Dot(XCol(i), YCol(j));
                logger.SetProgress((i + 1) * 100 / XCols);
            }
            return new DoubleMatrix(ret);
        }

        /// <summary>
        /// Zero coefficients skip their column read, which saves work on sparse B.
        /// </summary>
        internal DoubleMatrix XB(ILogger logger, DoubleMatrix B) {
            // Column i of the result is the sum of B[j, i] times XCol(j). B therefore needs XCols
            // rows; for example, coeffs [2, 0] give twice column 0.
            DoubleVectorList ret = new DoubleVectorList();
            for (int i = 0; i < B.Cols; i++)
            {
                DoubleVector coeffs = B.Col(i);
                // Length-Rows accumulator for one fitted column.
                DoubleVector vector = new DoubleVector(Rows);
                for (int j = 0; j < coeffs.Length; j++)
                {
                    if (coeffs[j] == 0)
                    {
                        continue;
                    }
                    vector += coeffs[j] * XCol(j);
                }
                ret.Add(vector);
                logger.SetProgress((i + 1) * 100 / B.Cols);
            }
            return NMath.StackColumns(ret.ToArray());
        }

        internal double DotX(int col, DoubleVector v) {
            return NMathFunctions.Dot(v, XCol(col));
        }

        internal double DotY(int col, DoubleVector v) {
            return NMathFunctions.Dot(v, YCol(col));
        }

        /// <summary>
        /// Each entry is the dot product of v with one X column, so v needs Rows entries and the
        /// result has XCols entries.
        /// </summary>
        internal DoubleVector Xtv(ILogger logger, DoubleVector v) {
            double[] ret = new double[XCols];
            for (int i = 0; i < ret.Length; i++) {
                ret[i] = DotX(i, v);
                logger.SetProgress((i + 1) * 100 / ret.Length);
            }
            return new DoubleVector(ret);
        }

        internal DoubleVector Ytv(ILogger logger, DoubleVector v) {
            double[] ret = new double[YCols];
            for (int i = 0; i < ret.Length; i++) {
                ret[i] = DotY(i, v);
                logger.SetProgress((i + 1) * 100 / ret.Length);
            }
            return new DoubleVector(ret);
        }

        /// <summary>
        /// Here v weights the X columns, so it needs XCols entries. The result is a Rows-long
        /// combination; for example, v = [1, 0, 3] gives XCol(0) + 3 XCol(2).
        /// </summary>
        internal DoubleVector Xv(ILogger logger, DoubleVector v) {
            DoubleVector ret = new DoubleVector(Rows);
            for (int i = 0; i < v.Length; i++) {
                // Zero weights are skipped before the progress update, so progress may stop short
                // of 100.
                if (v[i] == 0) {
                    continue;
                }
                ret += v[i] * XCol(i);
                logger.SetProgress((i + 1) * 100 / v.Length);
            }
            return ret;
        }

        internal DoubleVector Yv(ILogger logger, DoubleVector v) {
            DoubleVector ret = new DoubleVector(Rows);
            for (int i = 0; i < v.Length; i++) {
                if (v[i] == 0) {
                    continue;
                }
                ret += v[i] * YCol(i);
                logger.SetProgress((i + 1) * 100 / v.Length);
            }
            return ret;
        }

        /// <summary>
        /// Row subsets come back uncentered even if this context is centered.
        /// </summary>
        public MVRContext this[Subset subset] {
            get {
                // X and Y are cut with the same subset, so the new context passes the
                // constructor's row-count check.
                return new MVRContext(x.GetSubset(SubTableType.SubRows, subset),
                    y[SubTableType.SubRows, subset]);
            }
        }
    }
}

/*
 * Fits partial least squares regression by extracting latent components one at a time from the
 * cross-product X'Y, and picks a component count by cross-validated error. Fit centers the
 * context's X and Y in place, so the returned PLSFit and any later use of the same context see
 * centered data. Coefficients are stored only for the requested counts, while explained Y variance
 * gets a row for every count up to the largest.
 */
using System;
using System.Linq;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.DataMining {
    public partial class PartialLeastSquare : IRegression {
        private int cvFold = 10;
        /// <summary>
        /// Multiplier on the standard deviation of the best cross-validated error; larger values
        /// accept simpler models whose error sits further above the minimum.
        /// </summary>
        private double cvErrorPrecision = 1;
        private IMatrixError error = MatrixErrors.RMSError;

        public int CVFold {
            get { return cvFold; }
            set { cvFold = value; }
        }

        public double CVErrorPrecision {
            get { return cvErrorPrecision; }
            set { cvErrorPrecision = value; }
        }

        public IMatrixError Error {
            get { return error; }
            set { error = value; }
        }
        public PartialLeastSquare()
        {
        }

        public PLSFit Fit(ILogger logger, MVRContext mc) {
            return Fit(logger, mc, Functions.Index(1, Math.Min(mc.Rows, mc.XCols) - 1));
        }

        public PLSFit Fit(ILogger logger, LRContext mc) {
            return Fit(logger, new MVRContext(mc), Functions.Index(1, Math.Min(mc.Rows, mc.Cols) - 1));
        }

        public PLSFit Fit(ILogger logger, MVRContext context, int[] nCompList) {
            // Counts outside 1 to min(XCols, Rows) - 1 are dropped; the surviving order is kept,
            // and bs and PLSFit.ComponentNo follow it.
            IntList useComps = new IntList();
            foreach (int comp in nCompList)
                if (comp > 0 && comp < Math.Min(context.XCols, context.Rows))
                    useComps.Add(comp);
            int[] nComps = useComps.ToArray();
            logger.WriteLine("Computing x column means...");
            DoubleVector xMeans = context.XColumnMeans(logger);
            logger.WriteLine("Computing y column means...");
            DoubleVector yMeans = context.YColumnMeans(logger);
            context.CenterX(xMeans);
            context.CenterY(yMeans);
            DoubleMatrix[] bs = new DoubleMatrix[nComps.Length];

            int n = context.Rows;
            int p = context.XCols;
            int m = context.YCols;
            int ncomp = Functions.Max(nComps);
            logger.WriteLine("Computing X'Y...");
            DoubleMatrix R = context.XtY(logger);
            DoubleMatrix W = new DoubleMatrix(p, ncomp);
            DoubleMatrix P = new DoubleMatrix(p, ncomp);
            DoubleMatrix Q = new DoubleMatrix(n, ncomp);
            DoubleMatrix T = new DoubleMatrix(p, ncomp);
            DoubleMatrix U = new DoubleMatrix(m, ncomp);
            DoubleMatrix S = new DoubleMatrix(n, ncomp);

            DoubleVectorList expVarY = new DoubleVectorList();
            logger.WriteLine("Extracting latent vectors...");
            for (int i = 1; i <= ncomp; i++) {
                // Each pass takes the leading right singular vector v of the current X'Y; the
                // weight w = R v gives scores tt = X w, which are centered and scaled to unit
                // norm, with w divided by the same norm so X w still yields tt.
                SVD svd = new SVD(R, false, true);
                DoubleVector v = svd.V.Col(0);
                DoubleVector w = NMathFunctions.Product(R, v);
                DoubleVector tt = context.Xv(Logger.Empty, w);
                NMath.Center(tt);
                double normtt = NMath.Norm(tt);
                tt /= normtt;
                w /= normtt;
                DoubleVector p2 = context.Xtv(Logger.Empty, tt);
                v = context.Ytv(Logger.Empty, tt);
                DoubleVector u = context.Yv(Logger.Empty, v);
                DoubleVector p1 = p2.Clone() as DoubleVector;
                // From the second component on, the new loading is orthogonalized against earlier
                // vectors in P and the Y score against earlier X scores in S; R is then deflated
                // along p1 so the next pass finds a new direction.
                if (i > 1) {
                    p1 -= NMathFunctions.Product(P, NMathFunctions.TransposeProduct(P, p2));
                    u -= NMathFunctions.Product(S, NMathFunctions.TransposeProduct(S, u));
                }
                NMath.Scale(p1, NMath.Norm(p1));
                R -= NMath.CrossProduct(p1, NMath.Product(p1, R));
                // S holds X scores, T X loadings, U Y loadings and Q Y scores, the order in which
                // the PLSFit constructor receives them.
                W.Col(i - 1)[Slice.All] = w;
                S.Col(i - 1)[Slice.All] = tt;
                T.Col(i - 1)[Slice.All] = p2;
                U.Col(i - 1)[Slice.All] = v;
                P.Col(i - 1)[Slice.All] = p1;
                Q.Col(i - 1)[Slice.All] = u;
                int index = Functions.IndexOf(nComps, i);
                if (index >= 0) {
                    // Coefficients for i components are W·U' over the first i columns; each
                    // response's squared correlation between fitted and actual values is its
                    // explained-variance entry. Unrequested counts get a zero row, so row k of
                    // expVarY belongs to k + 1 components.
                    bs[index] = NMathFunctions.Product(NMath.SubColumns(W, new Subset(i)),
                         NMathFunctions.Transpose(NMath.SubColumns(U, new Subset(i))));
                    DoubleMatrix pred2 = context.XB(Logger.Empty, bs[index]);
                    DoubleVector cor = new DoubleVector(m);
                    for (int j = 0; j < m; j++) {
                        cor[j] = NMath.PearsonCorrelation(pred2.Col(j), context.YCol(j));
                        cor[j] *= cor[j];
                    }
                    expVarY.Add(cor);
                }
                else {
                    expVarY.Add(new DoubleVector(m));
                }
                // Integer percent; for example, ncomp 3 reports 33, 66, 100.
                logger.SetProgress(i * 100 / ncomp);
            }

            DoubleVector sXtotal = new DoubleVector(context.XCols);
            for (int i = 0; i < sXtotal.Length; i++)
                sXtotal[i] = NMath.Norm2(context.XCol(i));
            double ssxtotal = NMathFunctions.Sum(sXtotal);
            // Each loading column's Norm2 over the summed Norm2 of all centered X columns,
            // accumulated so entry k covers components 1 to k + 1.
            DoubleVector expVarX = NMath.ColumnNorm2s(T) / ssxtotal;
            expVarX = NMathFunctions.CumulativeSum(expVarX);

            DoubleMatrix expVarYMat = NMath.StackRows(expVarY.ToArray());
            return new PLSFit(context, nComps, bs, xMeans, yMeans, T, S, U, Q, expVarX, expVarYMat);
        }

        /// <summary>
        /// The threshold is the minimum error plus its error SD times CVErrorPrecision. The
        /// zero-component model wins if within it, otherwise the earliest list entry within it; for
        /// example, errors 5.0, 4.2, 4.0 with SD 0.3 give threshold 4.3 and pick the second entry.
        /// </summary>
        public int GetBestComponentNoByCV(ILogger logger, MVRContext context, int[] nCompList, out CVInfo cvInfo) {
            CVInfo zeroComponent;
            CVInfo[] cvInfos = CrossValidation(logger, context, nCompList, out zeroComponent);
            double[] errors = new double[cvInfos.Length];
            for (int i = 0; i < errors.Length; i++) errors[i] = cvInfos[i].Error;
            int index = Functions.MinIndex(errors);
            double minError = errors[index];
            double minStdev = cvInfos[index].ErrorSD;
            if (zeroComponent.Error <= minError + minStdev * cvErrorPrecision) {
                cvInfo = zeroComponent;
                return 0;
            }
            int minIndex = -1;
            for (int i = 0; i < errors.Length; i++)
                if (errors[i] <= minError + minStdev * cvErrorPrecision) {
                    minIndex = i;
                    break;
                }
            cvInfo = cvInfos[minIndex];
            return nCompList[minIndex];
        }

        #region IRegression Members

        public IModel GetModel(IPredictor trainingX, VectorData trainingY) {
            MVRContext mc = new MVRContext(new LRContext(trainingX, trainingY));
            PLSFit pf = Fit(Logger.Empty, mc);
            CVInfo dummyInfo;
            int comp = GetBestComponentNoByCV(Logger.Empty,
                mc, Functions.Index(1, Math.Min(mc.Rows, mc.XCols) - 1), out dummyInfo);
            // Position comp - 1 in B is taken as holding comp components; a choice of 0 maps to
            // position 0, the one-component fit.
            return pf.GetLinearModel(Math.Max(comp - 1, 0), 0);
        }

        #endregion
    }
}

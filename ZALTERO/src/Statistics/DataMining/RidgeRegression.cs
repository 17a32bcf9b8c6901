/*
 * Fits ridge regression on centered, scaled predictors for a set of penalties and scores each by
 * generalized cross-validation. Penalties are either supplied or solved for so that the average
 * shrinkage ratio of the singular values hits evenly spaced targets. Coefficients come from the
 * SVD when there are more rows than columns and from inverting X'X + λI otherwise, giving one
 * coefficient column per penalty for RRFit.
 */
using System;
using System.Linq;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.DataMining {
    public class RidgeRegression : IRegression {
        private bool throwException = true;

        public bool ThrowException {
            get { return throwException; }
            set { throwException = value; }
        }

        /// <summary>
        /// Each step of 1/GCVPrecision in the target grid yields one automatically chosen penalty.
        /// </summary>
        private int gcvPrecision = 100;

        public int GCVPrecision {
            get { return gcvPrecision; }
            set { gcvPrecision = value; }
        }

        public RidgeRegression() {
        }

        public RRFit Fit(ILogger logger, LRContext mc)
        {
            return Fit(logger, mc, null);
        }

        private class Func : SVFunction {
            DoubleVector dv;
            double rdf;
            public Func(DoubleVector dv, double rdf) {
                this.dv = dv;
                this.rdf = rdf;
            }

            /// <summary>
            /// Average of dv_i / (dv_i + x) minus rdf; for example, dv 4 and 1 at x = 1 give (0.8 +
            /// 0.5) / 2 = 0.65, so rdf 0.65 makes this zero.
            /// </summary>
            public override double this[double x] {
                get {
                    double ret = 0;
                    for (int i = 0; i < dv.Length; i++)
                        ret += dv[i] / (dv[i] + x);
                    return ret / dv.Length - rdf;
                }
            }
        }

        /// <summary>
        /// Brackets from [0, 1] and runs a Brent search on Func, giving the penalty at which the
        /// average ratio equals rdf.
        /// </summary>
        private double GetLambda(DoubleVector dv, double rdf) {
            SVSolver solver = new SVSolver(new Func(dv, rdf));
            double start = 0;
            double end = 1;
            solver.Bracket(ref start, ref end);
            return solver.BrentSearch(start, end);
        }

        public RRFit Fit(ILogger logger, LRContext mc, double[] lambdas) {
            mc.Init(logger);

            int n = mc.Rows;
            int p = mc.Cols;
            DoubleVector output = (DoubleVector)mc.OutputCopy;

            logger.WriteLine("Computing column means...");
            DoubleVector xColMean = mc.XMeans();
            double yMean = mc.YMean();
            mc.CenterX(xColMean);
            mc.CenterY(yMean);
            output -= yMean;
            logger.WriteLine("Computing column scalings...");
            // Scalings are divided by sqrt(n) before X is scaled, so the SVD and X'Y below work on
            // the rescaled columns.
            DoubleVector xScalings = mc.XScalings() / Math.Sqrt(n);
            mc.ScaleX(xScalings);
            logger.WriteLine("Computing X'Y...");
            DoubleVector xty = mc.XtY();

            logger.WriteLine("Performing singular value decomposition");
            SVD svd = mc.GetSVD();
            DoubleVector d = svd.D;
            DoubleVector d2 = new DoubleVector(d.Length);
            int nonZeroNo = 0;
            // Singular values below EPS count as zero: their reciprocal is set to 0 and they are
            // left out of nonZeroNo.
            for (int i = 0; i < d2.Length; i++)
                if (d[i] < Functions.EPS) d2[i] = 0;
                else {
                    d2[i] = 1 / d[i];
                    nonZeroNo++;
                }
            DoubleMatrix v = svd.V;
            DoubleVector vx = NMathFunctions.TransposeProduct(v, xty);

            double pdf = 0;
            double mdf = 0;
            // With more rows than columns, gt = V diag(1/d²) V'X'y is the least-squares fit; its
            // residual Norm2 over n - p - 1, times p - 2, gives pdf relative to the coefficients
            // and mdf relative to the fitted values. Otherwise both stay 0.
            if (n > p) {
                DoubleVector gt = NMathFunctions.Product(v, d2 * d2 * vx);
                DoubleVector prediction = mc.Xb(gt);
                DoubleVector rl = output - prediction;
                double rms = NMath.Norm2(rl) / (n - p - 1);
                pdf = (p - 2) * rms / NMath.Norm2(gt);
                mdf = (p - 2) * rms * n / NMath.Norm2(prediction);
            }

            logger.WriteLine("Performing generalized cross validation...");
            DoubleVector lambda;
            if (lambdas != null) lambda = new DoubleVector(lambdas);
            else {
                // Uses the leading nonZeroNo singular values, which are the nonzero ones when d is
                // in decreasing order.
                DoubleVector subd = NMath.SubVector(d, new Subset(nonZeroNo));
                double[] diff = Functions.Index(1.0 / gcvPrecision, gcvPrecision - 1, 1.0 / gcvPrecision);
                lambda = new DoubleVector(diff.Length);
                for (int i = 0; i < diff.Length; i++)
                    lambda[i] = GetLambda(subd, diff[i]);
            }
            int m = lambda.Length;
            // Flattened d.Length × m grid whose entry (i, j) is d_i² + lambda_j; AsVector and
            // ToMatrix must use the same layout for the reshapes below to line up.
            DoubleVector dmtu2dl = NMath.AsVector(NMath.RepeatColumn(d * d, m));
            dmtu2dl += NMath.AsVector(NMath.RepeatRow(lambda, d.Length));

            DoubleVector invsdinvml = new DoubleVector(dmtu2dl.Length);
            for (int i = 0; i < dmtu2dl.Length; i++)
                if (dmtu2dl[i] < Functions.EPS) invsdinvml[i] = 0;
                else invsdinvml[i] = 1 / dmtu2dl[i];

            DoubleMatrix gtm;
            if (n > p) {
                // Column j is V times vx_i / (d_i² + lambda_j), the ridge solution (X'X + λI)^-1
                // X'y written through the SVD.
                DoubleVector vxrpmdmtu2dl = NMath.AsVector(NMath.RepeatColumn(vx, m)) * invsdinvml;
                DoubleMatrix d1 = NMath.ToMatrix(vxrpmdmtu2dl, d.Length, m);
                gtm = NMathFunctions.Product(v, d1);
            }
            else {
                gtm = new DoubleMatrix(p, m);
                DoubleMatrix xtx = CenterSpace.NMath.Matrix.MatrixFunctions.ToGeneralMatrix(mc.XtX(Logger.Empty));
                for (int i = 0; i < m; i++) {
                    DoubleMatrix dm = xtx + NMath.Diag(new DoubleVector(xtx.Rows, lambda[i]));
                    dm = NMathFunctions.Inverse(dm);
                    gtm.Col(i)[Slice.All] = NMathFunctions.Product(dm, xty);
                }
            }
            DoubleVector rnormtp = new DoubleVector(m);
            for (int i = 0; i < m; i++)
                rnormtp[i] = NMath.Norm2(output - mc.Xb(gtm.Col(i)));
            // n minus the sum of d_i² / (d_i² + lambda) is n minus the effective degrees of
            // freedom; the residual norm divided by its square is the GCV score per penalty.
            DoubleVector rssptr1 = n - NMath.ColumnSums(NMath.ToMatrix(NMath.AsVector(NMath.RepeatColumn(NMath.Square(d), m)) * invsdinvml, d.Length, m));
            DoubleVector v2 = rnormtp / NMath.Square(rssptr1);
            // Intercepts per lambda are yMean - xColMean * b; the fitted coefficients belong to the
            // scaled columns, so the column means are divided by the nonzero scalings first, as
            // RRFit.GetModel does.
            DoubleVector scaledMeans = xColMean.Clone() as DoubleVector;
            for (int i = 0; i < scaledMeans.Length; i++)
                if (xScalings[i] != 0) scaledMeans[i] /= xScalings[i];
            DoubleVector ic = yMean - NMath.Product(scaledMeans, gtm);
            // Every step that needs the centered, scaled columns comes before this last use of mc.
            mc.Reset();
            return new RRFit(mc, gtm, ic, xColMean, xScalings, yMean, lambda, v2, pdf, mdf);
        }

        #region IRegression Members

        public IModel GetModel(IPredictor trainingX, VectorData trainingY) {
            LRContext context = new LRContext(trainingX, trainingY);
            RRFit fit = Fit(Logger.Empty, context);
            if (fit == null) return null;
            int index = fit.GCVBestIndex;
            return fit.GetModel(index);
        }

        #endregion
    }
}

/*
 * Fits ordinary least squares through the normal equations on centered data, and wraps that fit
 * for cross-validation and for the IRegression interface. Fit centers the response and predictors
 * through the context's flags and rejects near-constant columns. It then builds X'y and X'X,
 * solves by Cholesky and reads RSS from the context's shortcut. Finally it resets the context and
 * recovers the intercept from the means.
 */
using System;
using CenterSpace.NMath.Core;
using System.Collections.Generic;

using ZALTERO.Collections;
using CenterSpace.NMath.Matrix;

namespace ZALTERO.Statistics.DataMining
{
    public class LinearRegression:IRegression
    {
        /// <summary>
        /// When false, Fit returns null instead of throwing on tiny-variance or collinear columns.
        /// </summary>
        protected bool throwException = true;
        private int cvFold = 10;
        private IVectorError error = VectorErrors.RMSError;
        public LinearRegression()
        { }
        public bool ThrowException
        {
            get { return throwException; }
            set { throwException = value; }
        }
        public int CVFold
        {
            get { return cvFold; }
            set { cvFold = value; }
        }
        public IVectorError Error
        {
            get { return error; }
            set { error = value; }
        }
        public LRFit Fit(ILogger logger, LRContext mc)
        {
            mc.Init(logger);

            double yMean = mc.YMean();
            mc.CenterY(yMean);   
            logger.WriteLine("Computing column means...");
            DoubleVector xMeans = mc.XMeans();
            mc.CenterX(xMeans);
            logger.WriteLine("Computing column norms...");
            // Norms are taken after CenterX, so a tiny norm marks a nearly constant column. ScaleX
            // is never called, so the coefficients stay on the original scale.
            DoubleVector xNorms=mc.XScalings();
            int i;
            for(i=0;i<xNorms.Length;i++)
                if (xNorms[i] < Functions.EPS)
                {
                    if (throwException)
                        throw new Exception("Column: " + mc.GetVariableName(i) + " has tiny variance. Consider using least angle regression.");
                    return null;
                }
            logger.WriteLine("Computing x'y...");
            DoubleVector xty = mc.XtY();
            DoubleVector b=null;
            logger.WriteLine("Computing x'x...");
            DoubleSymmetricMatrix xtx = mc.XtX(logger);
            logger.WriteLine("Performing cholesky decomposition...");
                Cholesky qr = new Cholesky(xtx);
                // Cholesky factorization fails when X'X is not positive definite, and the message
                // reports this as collinearity.
                if (!qr.IsGood)
                {
                    if (throwException)
                        throw new Exception("Variables are collinear. Consider using least angle regression.");
                    return null;
                }
                b = qr.Solve(xty);
            double rss = mc.RSS(b, xtx, xty);
            double tss = mc.YSumOfSquares();
            // Runs only after RSS and TSS have been read, because both depend on the centering
            // flags. The stored context then returns to raw data.
            mc.Reset();
            // For example, yMean 10, xMeans (2, 3) and b (1, 2) give 10 - 8 = 2.
            double intercept = yMean - NMathFunctions.Dot(xMeans, b);
            return new LRFit(mc, intercept, b, tss, rss);
        }

        protected LinearModel GetModel(LRContext mc)
        {
            // A new default instance throws on failure instead of returning null, whatever this
            // instance's setting.
            LinearRegression lr = new LinearRegression();
            LRFit lrf = lr.Fit(Logger.Empty, mc);
            LinearModel lm = lrf.Model;
            lm.Name = mc.Output.Name;
            return lm;
        }
        public CVInfo CrossValidation(ILogger logger,LRContext mc)
        {
            int n = mc.Rows;
            Subset all = NStat.Sample(n);
            Subset folds = new Subset(cvFold).Rep(n);
            // Rows are split into cvFold groups by the labels in folds. Each group is held out
            // once while the remaining rows train the model.
            Subset[] splits = all.Split((int[])folds, cvFold);
            int[] st = new int[cvFold];
            DoubleList predicted = new DoubleList();
            DoubleList actual= new DoubleList();
            for (int i = 0; i < splits.Length; i++)
            {
                st[i] = splits[i].Length;
                Subset sub=splits[i];
                Subset sub1 = (all - sub);
                LRContext mc1=mc[sub1];
                LRContext mc2 = mc[sub];
                LinearModel lm = GetModel(mc1);
                DoubleVector mod=(DoubleVector)lm.Predict(mc2.Input);
                // Predictions and actuals are appended in fold order, and st records the size of
                // each fold.
                predicted.AddRange(mod.ToArray());
                DoubleVector act = (DoubleVector)mc2.Output;
                actual.AddRange(act.ToArray());
                logger.SetProgress((i + 1) * 100 / splits.Length);
            }
            return new CVInfo(new DoubleVector(actual.ToArray()), new DoubleVector(predicted.ToArray()), st, error);
        }
        #region IRegression Members

        public IModel GetModel(IPredictor trainingX, VectorData trainingY)
        {
            // Returns null only when Fit does, which requires ThrowException to be false.
            LRFit lrf = Fit(Logger.Empty,new LRContext(trainingX,trainingY));
            if(lrf==null)
                return null;
            else
                return lrf.Model;
        }

        #endregion
    }
}

/*
 * Scores a Box-Cox parameter for a linear regression by its profile log-likelihood, negated so
 * that a minimizer can search it. The constructor checks the response, switches the context to
 * centered predictor columns and factors X'X once. Each indexer call transforms a fresh copy of
 * the response, centers it, solves for coefficients with that factor and turns the residual size
 * into a likelihood.
 */
using System;

using ZALTERO.Collections;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;

namespace ZALTERO.Statistics.DataMining
{
    public class LRBoxCox:SVFunction
	{
		private LRContext mc;
		private DoubleSymFact cholesky;
        private int n;
		public LRBoxCox(LRContext mc)
		{
			this.mc=mc;
            mc.Init(Logger.Empty);
			n=mc.Rows;
            DoubleVector yc = (DoubleVector)mc.OutputCopy;
            for (int i = 0; i < n; i++)
            {
                double d = yc[i];
                // Every response value must be positive, because the likelihood takes the log of
                // the raw response.
                if (double.IsNaN(d) || d <= 0)
                    throw new Exception("Response has missing or non-positive data.");
            }
			double yMean=mc.YMean();
			mc.CenterY(yMean);
			DoubleVector xm=mc.XMeans();
            mc.CenterX(xm);
			DoubleSymmetricMatrix xtx=mc.XtX(Logger.Empty);
			cholesky=new DoubleSymFact(xtx);
			if(!cholesky.IsGood)
                throw new Exception("Cholesky decomposition is not good.");
		}
		/// <summary>
		/// (-Inf, Inf)
		/// </summary>
		public override double this[double p]
		{
			get
			{
                DoubleVector y=(DoubleVector)mc.OutputCopy;
                NMath.Apply(y, new FO.BoxCox(p));
                NMath.Center(y);
				DoubleVector b=cholesky.Solve(mc.XtY(y));
                DoubleVector fitted = mc.Xb(b);
				double rss=NMath.Norm2(y-fitted);
                double logLik = 0.0;
                logLik -= n * Math.Log(rss / n) / 2.0;
                // mc.Output is the untransformed response, so this term is the log-Jacobian of the
                // transform at p.
                logLik += (p - 1.0) * NMathFunctions.Sum(NMathFunctions.Log((DoubleVector)mc.Output));
				return -logLik;
			}
		}
		public double GetBestParameter()
		{
			SVOptimizor svo=new SVOptimizor(this);
            double raw;
			return svo.BrentSearch(0,1,out raw);
		}
		public double GetLogLikelihoodLB(double alpha)
		{
            double best = GetBestParameter();
            Distributions.ChiSquare chiSq = new Distributions.ChiSquare(1.0);
            // With alpha 0.05 the chi-square quantile is about 3.84, so the bound sits about 1.92
            // below the maximum log-likelihood.
            return -this[best] - 0.5 * chiSq.Quantile(1.0 - alpha);
		}
        public double[] GetLogLikelihood(double[] parameters)
        {
            double[] ll = new double[parameters.Length];
            for (int i = 0; i < ll.Length; i++)
                ll[i] = -this[parameters[i]];
            return ll;
        }
	}
}

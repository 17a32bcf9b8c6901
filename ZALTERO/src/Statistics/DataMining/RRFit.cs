/*
 * Stores ridge fits over a grid of lambdas, with one coefficient column per lambda on centered
 * predictors divided by their norms. Alongside the coefficients it keeps the means, norms and
 * response mean needed to undo that transform, plus the GCV scores. GetModel maps a chosen column
 * back to the original predictor scale.
 */
using ZALTERO.Collections;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;

namespace ZALTERO.Statistics.DataMining
{
    public class RRFit
    {
        public readonly DoubleMatrix Coefficient;
        public readonly DoubleVector XMeans;
        public readonly DoubleVector XNorms;
        public readonly DoubleVector Intercept;
        public readonly double Mu;
        public readonly DoubleVector Lambda;
        public readonly DoubleVector GCV;
        public readonly double HKB;
        public readonly double LW;

        private LRContext mc;
        public int LambdaNo { get { return Lambda.Length; } }
        internal LRContext Context { get { return mc; } }

        internal RRFit(LRContext mc,
            DoubleMatrix coef,
            DoubleVector intercept,
            DoubleVector means,
            DoubleVector norms,
            double mu,
            DoubleVector lambda,
            DoubleVector gcv,
            double hkb,
            double lw)
        {
            this.mc = mc;
            Coefficient = coef;
            Intercept = intercept;
            XMeans = means;
            XNorms = norms;
            Mu = mu;
            Lambda = lambda;
            GCV = gcv;
            HKB = hkb;
            LW = lw;
        }
        public LinearModel GetModel(int lambdaIndex)
        {
            // The column is cloned so the stored matrix stays unchanged. Each entry is then
            // divided by its column norm unless that norm is zero, so 2 with norm 4 becomes 0.5.
            DoubleVector coeff = (DoubleVector)GetCoefficient(lambdaIndex).Clone();
            //we need to translate the parameter back.
            for (int i = 0; i < coeff.Length; i++)
                if (XNorms[i] != 0)
                    coeff[i] /= XNorms[i];
            // Continuing that example, a coefficient of 0.5 with a mean of 3 and Mu of 10 gives an
            // intercept of 10 - 1.5 = 8.5.
            double intercept = Mu - NMathFunctions.Dot(coeff, XMeans);
            LinearModel lm = new LinearModel("RidgeRegression", mc, intercept, coeff); 
            return lm;
        }
        public DoubleVector GetCoefficient(int lambdaIndex)
        {
            return Coefficient.Col(lambdaIndex);
        }
        public double GCVBestLambda
        {
            // Returns the lambda with the smallest GCV score, at the same index that GCVBestIndex
            // returns.
            get { return Lambda[NMathFunctions.MinIndex(GCV)]; }
        }
        public int GCVBestIndex
        {
            get { return NMathFunctions.MinIndex(GCV); }
        }
    }
}

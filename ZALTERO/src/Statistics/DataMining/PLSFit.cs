/*
 * Holds a fitted partial least squares model and turns it into predictions on uncentered data.
 * Coefficient matrices are stored per requested component count, and intercepts are rebuilt on
 * demand from the stored X and Y means.
 */
using System;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.DataMining {
    public class PLSFit {
        public readonly MVRContext Context;
        public readonly int[] ComponentNo;
        /// <summary>
        /// B[k] maps centered X columns to centered Y columns for the component count
        /// ComponentNo[k]; both arrays share the same indexing.
        /// </summary>
        public readonly DoubleMatrix[] B;
        public readonly DoubleVector XMeans;
        public readonly DoubleVector YMeans;
        public readonly DoubleMatrix XLoadings;
        public readonly DoubleMatrix XScores;
        public readonly DoubleMatrix YLoadings;
        public readonly DoubleMatrix YScores;
        public readonly DoubleVector XVarianceExplained;
        public readonly DoubleMatrix YVarianceExplained;

        internal PLSFit(MVRContext c, int[] nComps, DoubleMatrix[] b,
            DoubleVector xMeans, DoubleVector yMeans,
            DoubleMatrix xLoad, DoubleMatrix xScore, DoubleMatrix yLoad, DoubleMatrix yScore,
            DoubleVector xExp, DoubleMatrix yExp) {
            Context = c;
            ComponentNo = nComps;
            B = b;
            XMeans = xMeans;
            YMeans = yMeans;
            XLoadings = xLoad;
            XScores = xScore;
            YLoadings = yLoad;
            YScores = yScore;
            XVarianceExplained = xExp;
            YVarianceExplained = yExp;
        }

        /// <summary>
        /// comp is used directly as a position in B and in GetIntercept, not looked up in
        /// ComponentNo the way Predict does.
        /// </summary>
        public LinearModel GetLinearModel(int comp, int yIndex) {
            return new LinearModel("PLS", Context, GetIntercept(comp)[yIndex], B[comp].Col(yIndex));
        }

        /// <summary>
        /// Zero components means predicting the Y means for every row; any other count missing from
        /// ComponentNo throws.
        /// </summary>
        public DoubleMatrix Predict(DoubleMatrix newX, int comp) {
            if (comp == 0)
                return NMath.RepeatRow(YMeans, newX.Rows);
            int index = Functions.IndexOf(ComponentNo, comp);
            if (index < 0) throw new Exception("Invalid component number.");
            return PredictAt(newX, index);
        }

        public DoubleMatrix PredictAt(DoubleMatrix newX, int index) {
            if (index < 0) throw new Exception("Invalid arguments.");
            // The intercept per response is YMeans - XMeans·B, so raw newX can be multiplied by B
            // without centering it first.
            DoubleVector ic = NMath.Product(XMeans, B[index]);
            ic = YMeans - ic;
            DoubleMatrix b = this.B[index];
            return NMathFunctions.Product(newX, b) +
                NMath.RepeatRow(ic, newX.Rows);
        }

        public DoubleVector GetIntercept(int index) {
            DoubleVector ic = NMath.Product(XMeans, B[index]);
            ic = YMeans - ic;
            return ic;
        }
    }
}

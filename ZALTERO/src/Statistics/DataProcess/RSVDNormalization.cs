/*
 * Rescales each column of a copy of the input so that column factors estimated by alternating
 * least squares become equal. When SubtractMinimalSignal is set, NaN-ignoring column minima are
 * subtracted before estimation and added back after scaling; row info, column info and the name
 * carry over to the result.
 */
using System;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.DataProcess {
    public class RSVDNormalization : IMatrixNormalizationMethod {
        private double rowCoverPercent = 0.9;
        private double colCoverPercent = 0.9;
        private ALSMethod method = ALSMethod.LTS;
        private bool subtractMinimal = true;

        public bool SubtractMinimalSignal {
            get { return subtractMinimal; }
            set { subtractMinimal = value; }
        }

        public double RowCoverPercent {
            get { return rowCoverPercent; }
            set { rowCoverPercent = value; }
        }

        public double ColumnCoverPercent {
            get { return colCoverPercent; }
            set { colCoverPercent = value; }
        }

        public ALSMethod Method {
            get { return method; }
            set { method = value; }
        }

        #region IMatrixNormalizationMethod Members

        public string NormalizationMethodName {
            get { return "RSVD"; }
        }

        public MatrixData Normalize(MatrixData md) {
            DoubleMatrix m = md.Data.Clone() as DoubleMatrix;
            DoubleVector min=null;
            if (subtractMinimal) {
                min = NMathFunctions.NaNMinValue(m);
                m -= NMath.RepeatRow(min, m.Rows);
            }
            ALS als = new ALS(m);
            als.MaxIterationNo=50;
            als.ConvergenceBound=0.000001;
            als.RowCoverage = rowCoverPercent;
            als.ColumnCoverage = colCoverPercent;
            DoubleVector vx,vc;
            // vc holds one factor per column, as its use in the loop below shows.
            double rsd=als.Estimate(method,out vx,out vc);
            double mc = NMathFunctions.Mean(vx);
            vc *= mc*rsd;
            double mce = NMathFunctions.Mean(vc);
            for (int i = 0; i < m.Cols; i++) {
                // Each column is multiplied by mean(vc) / vc[i]; for example, vc 1, 2, 3 give
                // factors 2, 1 and 0.67.
                double f = mce/vc[i];
                if (subtractMinimal) m.Col(i)[Slice.All] = m.Col(i) * f + min[i];
                else m.Col(i)[Slice.All] = m.Col(i) * f;
            }
            MatrixData mdr = new MatrixData(m, md.RowInfo, md.ColumnInfo);
            mdr.Name = md.Name;
            return mdr;
        }

        #endregion
    }
}

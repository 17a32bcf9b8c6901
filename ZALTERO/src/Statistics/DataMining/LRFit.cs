/*
 * Holds the result of a least-squares fit and derives diagnostics from its total and residual sums
 * of squares under Gaussian errors. Degrees of freedom come from the context: total is Rows-1,
 * model is Cols, and residual is their difference. Fitted values are predicted from the context's
 * input through the stored LinearModel the first time they are needed. Residual, FitCorrelation
 * and ToString build on those fitted values.
 */
using CenterSpace.NMath.Core;
using System;
using ZALTERO.Collections;
using System.Text;

namespace ZALTERO.Statistics.DataMining
{
    public class LRFit
    {
        public readonly string OutputName;
        public readonly double TSS;
        public readonly double RSS;
        public readonly double Intercept;
        public readonly DoubleVector Coefficient;
        public readonly LinearModel Model;

        private LRContext mc;
        internal LRContext Context { get { return mc; } }
        private DoubleVector fitted = null;

        internal LRFit(LRContext mc, double intercept, DoubleVector b, double tss, double rss)
        {
            this.mc = mc;
            OutputName = mc.Output.Name;
            Intercept = intercept;
            Coefficient = b;
            TSS = tss;
            RSS = rss;
            Model = new LinearModel("LinearRegression",mc,intercept, b);
        }

        public int ObsNo { get { return mc.Rows; } }
        public int VariableNo { get { return mc.Cols; } }

        public DoubleVector Residual { get { return (DoubleVector)mc.Output - Fitted; } }
        public DoubleVector Fitted 
        { 
            get {
                // Predicted on first access only, and later calls return the cached vector.
                if (fitted == null)
                    fitted = (DoubleVector)Model.Predict(mc.Input);
                return fitted; 
            } 
        }

        /// <summary>
        /// deviance (logP/P-max[logp|y])
        /// </summary>
        public double Deviance
        {
            get
            {
                int n = ObsNo;
                // Equals (n/2)·log(TSS/RSS). With n = 10, TSS = 100 and RSS = 25 it is 5·log 4,
                // about 6.93.
                return n * Math.Log(TSS / n) / 2.0 - n * Math.Log(RSS / n) / 2.0;
            }
        }
        public double LogLikelihood
        {
            get
            {
                int n=ObsNo;
                // This is the maximized Gaussian log-likelihood, with the error variance estimated
                // as RSS/n.
                return -n * Math.Log(RSS / n)/2.0 - n/2.0 - (n/2.0)*Math.Log(2 * Math.PI);
            }
        }
        public double AIC
        {
            // Counts Cols+2 parameters, so 3 columns give a penalty of 10.
            get { return -2*LogLikelihood+2*(mc.Cols+2); }
        }
        public double BIC
        {
            get {
                int n = ObsNo;
                return -2 * LogLikelihood + Math.Log(n)*(mc.Cols+2);
            }
        }
        /// <summary>
        /// Divides by ResidualDF, which is Rows-1-Cols, and not by n.
        /// </summary>
        public double MSE { get { return RSS / ResidualDF; } }
        public double RSE { get { return Math.Sqrt(MSE); } }
        public double RSquare
        {
            get
            {
                double tss = TSS;
                // A constant response gives a TSS of zero, and this division then yields NaN or
                // infinity.
                return (tss - RSS) / tss;
            }
        }
        public double AdjustedRSquare
        {
            // With 20 rows, 3 columns and an R² of 0.8 this gives 1 - 0.2·19/16 = 0.7625.
            get { return 1 - (1 - RSquare) * (ObsNo - 1) / (ObsNo-1 - VariableNo); }
        }
        public double FitCorrelation
        {
            get
            {
                return NMath.PearsonCorrelation(Fitted,(DoubleVector)mc.Output);
            }
        }

        public int ResidualDF
        {
            get
            {
                return TotalDF - ModelDF;
            }
        }
        public int TotalDF
        {
            get { return mc.Rows-1; }
        }
        public int ModelDF
        {
            get { return mc.Cols; }
        }

        public double FTest(out double statistic)
        {
            double tss = TSS;
            double rss = RSS;
            // Divides the explained sum of squares per model degree of freedom by the residual
            // mean square. The p-value comes from F with (ModelDF, ResidualDF) degrees of freedom.
            statistic = ((tss - rss) / ModelDF) / ((rss / ResidualDF));
            return Distributions.F.PValue(statistic, ModelDF, ResidualDF);
        }
        public double FTest()
        {
            double f; return FTest(out f);
        }

        public TableData GetSummaryTable()
        {
            TableData td = new TableData();
            td.RowHeader = "Statistic";
            td.AddColumn(new TDNumericColumn("Value"));

            double fStat, fP;
            td.AddRow("Model.DF", new double[] { ModelDF });
            td.AddRow("Residual.DF", new double[] { ResidualDF });
            fP = FTest(out fStat);
            td.AddRow("F-statistic", new double[] { fStat });
            td.AddRow("F-pvalue", new double[] { fP });
            td.AddRow("Residual.SS", new double[] { RSS });
            td.AddRow("Residual.SE", new double[] { RSE });
            td.AddRow("RSquared", new double[] { RSquare });
            td.AddRow("Adjusted.RSquared", new double[] { AdjustedRSquare });
            td.AddRow("AIC", new double[] { AIC });
            td.AddRow("BIC", new double[] { BIC });
            return td;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Residual quantiles are written first, then the summary table.
            Sample sample = new Sample(Residual.ToArray());
            sb.Append("*********Residuals*********\n");
            sb.Append("Min\t1Q\tMedian\t3Q\tMax\n");
            sb.Append(Functions.ToString(sample.Minimum) + "\t");
            sb.Append(Functions.ToString(sample.FirstQuartile) + "\t");
            sb.Append(Functions.ToString(sample.Median) + "\t");
            sb.Append(Functions.ToString(sample.ThirdQuartile) + "\t");
            sb.Append(Functions.ToString(sample.Maximum) + "\n\n");

            sb.Append("*********Statistic*********\n");
            sb.Append(GetSummaryTable().ToString(false, true));
            return sb.ToString();
        }

    }
}

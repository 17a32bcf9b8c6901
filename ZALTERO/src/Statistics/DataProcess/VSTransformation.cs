/*
 * Searches for the parameter of a subclass-defined elementwise transform at which the rank
 * correlation between row means and row error variances of the stored data is zero. GetCorrelation
 * transforms the stored matrix for a trial parameter, and GetBestParameter brackets from [Start,
 * End] and runs a Brent search on it.
 */
using ZALTERO.Collections;
using CenterSpace.NMath.Core;

namespace ZALTERO.Statistics.DataProcess {
    public abstract class VSTransformation {
        protected double start = 0;
        protected double end = 1;
        MatrixData md;
        ISampleVariance sv;

        public double Start {
            get { return start; }
            set { start = value; }
        }

        public double End {
            get { return end; }
            set { end = value; }
        }

        protected abstract FO.DoubleUnary GetFO(double alpha);

        public VSTransformation(MatrixData md, ISampleVariance sv)
        {
            this.md = md;
            this.sv = sv;
        }

        /// <summary>
        /// Applies the subclass's GetFO transformation with the found parameter.
        /// </summary>
        public static MatrixData Transform(VSTransformation vs, MatrixData ad) {
            // The parameter is found on the data given to vs's constructor, then applied to ad,
            // which can be a different matrix.
            double lambda = vs.GetBestParameter();
            return ad.Transform(vs.GetFO(lambda));
        }

        private double GetMean(MatrixData md2, int rowIndex) {
            return NMathFunctions.Mean((DoubleVector)md2.Row(rowIndex));
        }

        private double GetVariance(MatrixData md2, int rowIndex) {
            return sv.GetErrorVariance((Sample)md2.Row(rowIndex));
        }

        public double GetCorrelation(double alpha) {
            MatrixData mtf = md.Transform(GetFO(alpha));
            // Each row's variance comes from the ISampleVariance given to the constructor.
            double[] means = new double[md.Rows];
            double[] vars = new double[md.Rows];
            for (int i = 0; i < means.Length; i++) {
                means[i] = GetMean(mtf, i);
                vars[i] = GetVariance(mtf, i);
            }
            return NStat.RankCorrelation(means, vars);
        }

        public double GetBestParameter() {
            SVHandler handler = new SVHandler(GetCorrelation);
            SVSolver solver = new SVSolver(SVFunction.New(handler));
            double start = this.start;
            double end = this.end;
            solver.Bracket(ref start, ref end);
            return solver.BrentSearch(start, end);
        }
    }
}

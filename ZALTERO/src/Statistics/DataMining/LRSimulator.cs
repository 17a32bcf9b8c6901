using System;
using CenterSpace.NMath.Core;

namespace ZALTERO.Statistics.DataMining {
    /// <summary>
    /// This class can be used to generate random samples for a specified linear regression function.
    /// Since it is not possible to know what error function the sample set follows, user needs to specify the error distribution and others.
    /// </summary>
    public class LRSimulator {
        ISVSimulator[] svs;
        ISVSimulator error;
        double[] coef;
        MVHandler f;

        /// <summary>
        /// Every variable and the error start as Normal generators; replace them through the
        /// indexer and Error before calling Next.
        /// </summary>
        public LRSimulator(MVHandler f, int varNo) {
            this.f = f;
            svs = new ISVSimulator[varNo];
            for (int i = 0; i < svs.Length; i++)
                svs[i] = new Distributions.Normal();
            error = new Distributions.Normal();
        }

        private double Func(double[] array) {
            double f = 0;
            // Loops over array.Length and indexes coef by the same position, so the array must not
            // be longer than coef.
            for (int i = 0; i < array.Length; i++) {
                f += array[i] * coef[i];
            }
            return f;
        }

        public LRSimulator(double[] coef) {
            this.coef = coef;
            // Routes the regression function to the dot product with the stored coefficients, e.g.
            // coef {2, 3} and row {1, 4} give 14.
            this.f = new MVHandler(Func);
            svs = new ISVSimulator[coef.Length];
            for (int i = 0; i < svs.Length; i++)
                svs[i] = new Distributions.Normal();
            error = new Distributions.Normal();
        }

        /// <summary>
        /// Gets or sets the random generator for error term in the LR function.
        /// </summary>
        public ISVSimulator Error {
            get { return error; }
            set { this.error = value; }
        }

        /// <summary>
        /// Gets or sets the specific variable random generator.
        /// </summary> 
        public ISVSimulator this[int index] {
            get { return this.svs[index]; }
            set { this.svs[index] = value; }
        }

        /// <summary>
        /// Gets the number of independent variables in the predefined LR function.
        /// </summary>
        public int VariableNo {
            get { return this.svs.Length; }
        }

        /// <summary>
        /// Generate a context of regression with a sample size at 'n'
        /// </summary>
        /// <param name="n">Sample size</param>
        /// <returns>Regression Context</returns>
        public LRContext Next(int n) {
            double[] es = new double[n];
            DoubleVector[] ins = new DoubleVector[VariableNo];
            for (int i = 0; i < svs.Length; i++) {
                double[] array = svs[i].NextArray(n);
                ins[i] = new DoubleVector(array);
            }

            //Combine all the random variables into a DoubleMatrix
            DoubleMatrix ma = NMath.StackColumns(ins);


            for (int i = 0; i < n; i++) {
                // Each row of ma is one sample with one value per variable in column order, so f
                // receives an array of length VariableNo.
                es[i] = f(ma.Row(i).ToArray());
            }
            // Error is drawn once per sample after f is evaluated, so every result equals f(row)
            // plus an independent error value.
            DoubleVector dv = new DoubleVector(es) + new DoubleVector(error.NextArray(n));
            return new LRContext(ma, dv);
        }
    }
}

using System;

namespace ZALTERO.Statistics
{
    /// <summary>
    /// Fast initialization of simulator
    /// </summary>
    /// <param name="n">Size of simulation</param>
    /// <returns>Theoretically expected array</returns>
    public delegate double[] SVSimuHandler(int n);

    /// <summary>
    /// Single Variable Simulator
    /// </summary>
    /// 
    public abstract class SVSimulator : ISVSimulator
    {
        /// <summary>
        /// Wraps a sampling delegate as a simulator. The handler is stored without a null check, so
        /// a null handler only fails when NextArray is called.
        /// </summary>
        public static ISVSimulator New(SVSimuHandler handler)
        {
            return new Simu(handler);
        }

        public abstract double[] NextArray(int n);

        private class Simu : SVSimulator
        {
            private SVSimuHandler handler;

            public Simu(SVSimuHandler handler)
            {
                this.handler = handler;
            }

            public override double[] NextArray(int n)
            {
                return handler(n);
            }
        }
    }

    public abstract class DiscreteDistribution : ISVSimulator
    {
        /// <summary>
        /// Return the probability distribution name
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Return the log probability mass function  for a specified observation x.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public abstract double LogPDF(int x);

        /// <summary>
        /// Return the probability mass function  for a specified observation x.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public virtual double PDF(int x)
        {
            double pdf = LogPDF(x);
            // A log mass of negative infinity maps to an exact 0 probability.
            if (double.IsNegativeInfinity(pdf)) return 0.0;
            else return Math.Exp(pdf);
        }

        /// <summary>
        /// Return the cumulative function for specified quantile, i.e. less than or equal to a specified observation x.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public abstract double CDF(int x);

        /// <summary>
        /// Generate a specified number of double arrays containing probablistic simulation data.
        /// </summary>
        public double[] NextArray(int n)
        {
            // Integer draws are converted to doubles so that discrete distributions can serve as
            // ISVSimulator.
            return Functions.ConvertToDoubleArray(NextIntArray(n));
        }

        /// <summary>
        /// Generate a specified number of int arrays containing probablistic simulation data.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public abstract int[] NextIntArray(int number);

        /// <summary>
        /// Return the mean of this distribution.
        /// </summary>
        public abstract double Mean { get; }

        /// <summary>
        /// Return the variance of this distribution.
        /// </summary>
        public abstract double Variance { get; }

        public virtual double SD => Math.Sqrt(Variance);
    }

    public abstract class ContinousDistribution : ISVSimulator
    {
        /// <summary>
        /// Return the probability distribution name
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Return the log probability density function for a specified observation x.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public abstract double LogPDF(double x);

        /// <summary>
        /// Return the cumulative function for specified quantile, i.e. less than or equal to a specified observation x.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public abstract double CDF(double x);

        /// <summary>
        /// Get the function for computing cumulative distribution function.
        /// </summary>
        /// <returns></returns>
        public virtual SVFunction CDFFunction()
        {
            return SVFunction.New(CDF);
        }

        /// <summary>
        /// Return the probability mass function or probability density function for a specified observation x.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public virtual double PDF(double x)
        {
            return Math.Exp(LogPDF(x));
        }

        /// <summary>
        /// Get the function for computing the corresponding observaion (x) of the probability density function for a specified observation x.
        /// </summary>
        /// <returns></returns>
        public virtual SVFunction PDFFunction()
        {
            return SVFunction.New(PDF);
        }

        /// <summary>
        /// Get the observaion (x) to achieve the specified probability (probabilistic mass/density probability).
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public virtual double Quantile(double p)
        {
            // Probabilities at or beyond 0 and 1 map straight to the support bounds, with no
            // iteration.
            if (p <= 0) return MinValue;
            else if (p >= 1) return MaxValue;
            else
            {
                // The search starts at the distribution mean, so the mean must lie where the
                // density is nonzero for the first step to be finite.
                double x0 = Mean;
                double error = CDF(x0) - p;
                int maxcontrol = 500;
                int num = 0;
                double EPS = Functions.EPS;
                while (Math.Abs(error) > EPS)
                {
                    // Gives up by throwing once more than 500 steps have been taken without the
                    // error falling within Functions.EPS.
                    if (num > maxcontrol)
                        throw new Exception("Newton-Raphson procedure fails to converge in " + maxcontrol + " steps!");
                    // Newton-Raphson step on CDF(x) - p, whose derivative is the density. A zero
                    // density makes this step infinite, and the clamp on the next line then pulls
                    // the guess back to a support bound.
                    x0 -= error / PDF(x0);
                    // Clamps the new guess to the support, with a 1E-10 margin, before CDF and PDF
                    // are evaluated again. The inner Math.Min with double.MaxValue keeps the upper
                    // bound finite when MaxValue is positive infinity.
                    x0 = Math.Min(Math.Min(double.MaxValue, MaxValue) - 1E-10, Math.Max(MinValue, x0) + 1E-10);
                    error = CDF(x0) - p;
                    num++;
                }
                return x0;
            }
        }

        /// <summary>
        /// Get the function for computing the corresponding observaion (x) to achieve the specified probability (probabilistic mass/density probability).
        /// </summary>
        /// <returns></returns>
        public virtual SVFunction QuantileFunction()
        {
            return SVFunction.New(Quantile);
        }

        public abstract double[] NextArray(int n);

        public double Next()
        {
            // Draws a single value by requesting an array of length one.
            return NextArray(1)[0];
        }

        public ZALTERO.Collections.Sample Sample(int n)
        {
            return new Collections.Sample(NextArray(n), false, Name);
        }

        /// <summary>
        /// Return the mean of this distribution.
        /// </summary>
        public abstract double Mean { get; }

        /// <summary>
        /// Return the variance of this distribution.
        /// </summary>
        public abstract double Variance { get; }

        public virtual double SD => Math.Sqrt(Variance);

        /// <summary>
        /// Return the minimum observaion x for which LogPDF is defined.
        /// </summary>
        public abstract double MinValue { get; }

        /// <summary>
        /// Return the maximum observaion x for which LogPDF is defined.
        /// </summary>
        public abstract double MaxValue { get; }
    }

    public class MixtureDistribution : ContinousDistribution
    {
        private ContinousDistribution[] cds;
        private double[] qs;
        private int g;
        private DiscreteSampling ds;

        public MixtureDistribution(ContinousDistribution[] cds, double[] qs)
        {
            // There must be exactly one weight per component. The arrays are stored as given, not
            // copied.
            if (cds.Length != qs.Length) throw new Exception("Invalid arguments.");
            this.cds = cds;
            this.qs = qs;
            g = cds.Length;
            ds = new DiscreteSampling(qs);
        }

        public override string Name
        {
            get
            {
                string[] names = new string[g];
                for (int i = 0; i < names.Length; i++) names[i] = cds[i].Name;
                return Functions.Connect(qs, names, "*", "+");
            }
        }

        public override double Mean
        {
            get
            {
                double E = 0;
                // The weights are not normalized anywhere, so this is the mixture mean only when
                // the qs sum to 1.
                for (int i = 0; i < g; i++) E += cds[i].Mean * qs[i];
                return E;
            }
        }

        public override double Variance
        {
            get
            {
                double E = 0;
                for (int i = 0; i < g; i++) E += (cds[i].Variance + Functions.Square(cds[i].Mean)) * qs[i];
                // Uses Var = E[X^2] - Mean^2, where each component adds (Var_i + Mean_i^2) * q_i
                // to E[X^2]. For example, two unit-variance components with means 0 and 2 and
                // weights 0.5 give E[X^2] = 0.5*1 + 0.5*5 = 3 and Mean = 1, so Variance = 2.
                return E - Functions.Square(Mean);
            }
        }

        public override double LogPDF(double x)
        {
            double psum = 0;
            for (int i = 0; i < g; i++) psum += cds[i].PDF(x) * qs[i];
            // Takes the log of the summed densities. When every component density is 0 at x, the
            // sum is 0 and the result is negative infinity.
            return Math.Log(psum);
        }

        /// <summary>
        /// Sums the component densities directly instead of going through LogPDF and Exp.
        /// </summary>
        public override double PDF(double x)
        {
            double psum = 0;
            for (int i = 0; i < g; i++) psum += cds[i].PDF(x) * qs[i];
            return psum;
        }

        public override double CDF(double x)
        {
            double psum = 0;
            // The mixture CDF is the weighted sum of the component CDFs, with the same weights as
            // the density.
            for (int i = 0; i < g; i++) psum += cds[i].CDF(x) * qs[i];
            return psum;
        }

        /// <summary>
        /// The support bounds come from the first component only, and Quantile clamps to these
        /// values.
        /// </summary>
        public override double MinValue => cds[0].MinValue;

        public override double MaxValue => cds[0].MaxValue;

        public override double[] NextArray(int n)
        {
            double[] rans = new double[n];
            for (int i = 0; i < rans.Length; i++)
                rans[i] = cds[ds.Next()].NextArray(1)[0];
            return rans;
        }
    }

}

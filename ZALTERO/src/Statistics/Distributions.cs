/*
 * Defines probability distributions as nested classes of Distributions. Most of them report a
 * name, mean, variance, log-density, cumulative probability and support bounds, and draw random
 * samples through NextArray or NextIntArray. All sampling starts from uniform values taken from
 * the static NStat.NextDouble, so every class shares that one random source. Several classes are
 * built from others: Beta samples from two Gamma instances, ChiSquare wraps a Gamma, T combines
 * Normal and ChiSquare, F and NoncentralF use ChiSquare and Beta, and Dirichlet draws one Gamma
 * per component. Quantiles for T and F are routed through Beta.Quantile's Newton iteration, and
 * most cumulative values come from NStat special functions or Beta.CDFPValue's continued fraction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
    /// <summary>
    /// Serves only as an outer container for the nested distribution types; an instance holds no
    /// state, and nothing in the nested classes refers to an enclosing instance.
    /// </summary>
    public class Distributions
    {
        public Distributions()
        {
        }
        #region Uniform

        /// <summary>
        /// Continous uniform distribution.
        /// </summary>
        public class Uniform : ContinousDistribution
        {
            /// <summary>
            /// Lower and upper ends of the support, stored as given; the constructor does not check
            /// that min is below max.
            /// </summary>
            private double min;
            private double max;

            /// <summary>
            /// The parameterless form gives the standard uniform on [0, 1].
            /// </summary>
            public Uniform()
                : this(0, 1)
            { }

            public Uniform(double min, double max)
            {
                this.min = min;
                this.max = max;
            }

            public override string Name
            { get { return "Uniform(" + min + "," + max + ",)"; } }

            public override double Mean
            {
                // Midpoint of the interval, e.g. min 2 and max 8 give 5.
                get { return (max + min) / 2; }
            }

            public override double Variance
            {
                // Squared width over twelve, e.g. min 2 and max 8 give 36 / 12 = 3.
                get { double x = max - min; return x * x / 12; }
            }

            /// <summary>
            /// The density is the constant 1 / (max - min) inside the closed interval, so its log
            /// is -log(max - min); both endpoints count as inside, and any point outside gets
            /// negative infinity.
            /// </summary>
            public override double LogPDF(double x)
            {
                if (x < min || x > max)
                    return Double.NegativeInfinity;
                else
                    return -Math.Log(max - min);
            }

            /// <summary>
            /// Linear ramp between the ends, e.g. min 2, max 6 and x 3 give (3 - 2) / 4 = 0.25;
            /// values at or beyond either end are clamped to 0 or 1 before any division takes
            /// place.
            /// </summary>
            public override double CDF(double x)
            {
                if (x <= min)
                    return 0;
                else if (x >= max)
                    return 1;
                else
                    return (x - min) / (max - min);
            }

            public override double MinValue
            { get { return min; } }

            public override double MaxValue
            { get { return max; } }

            /// <summary>
            /// Each value stretches one uniform draw by the width and shifts it by min; n of zero
            /// yields an empty array, and a negative n makes the array allocation throw.
            /// </summary>
            public override double[] NextArray(int n)
            {
                double[] d = new double[n];

                double scale = max - min;
                for (int i = 0; i < d.Length; i++)
                    d[i] = min + scale * NStat.NextDouble();

                return d;
            }

        }//uniform

        #endregion uniform

        #region Bernoulli

        /// <summary>
        /// Single trial that yields 1 with probability p and 0 otherwise; p is not range-checked,
        /// so the cached logs follow Math.Log, e.g. p of 0 gives a log_p of negative infinity.
        /// </summary>
        public class Bernoulli : DiscreteDistribution
        {
            private double p;
            /// <summary>
            /// Both logs are computed once in the constructor, so LogPDF is just a lookup per call.
            /// </summary>
            private double log_p;
            private double log_1_p;

            public Bernoulli(double p)
            {
                this.p = p;
                log_p = Math.Log(p);
                log_1_p = Math.Log(1 - p);
            }

            public override string Name
            { get { return "Bernoulli(" + p + ")"; } }

            public override double Mean
            {
                get { return p; }
            }

            public override double Variance
            {
                get { return p * (1 - p); }
            }

            /// <summary>
            /// Only the outcomes 0 and 1 carry mass; every other integer gets log probability
            /// negative infinity.
            /// </summary>
            public override double LogPDF(int x)
            {

                if (x == 1)
                    return log_p;
                else if (x == 0)
                    return log_1_p;
                else
                    return double.NegativeInfinity;
            }

            public override double CDF(int x)
            {
                // Step function: below 1 the CDF is LogPDF's mass at 0 (log_1_p), that is 1-p.
                if (x < 0)
                    return 0;
                else if (x < 1)
                    return 1 - p;
                else
                    return 1;
            }

            /// <summary>
            /// A fresh int array starts at zero, so the loop only writes the successes; each entry
            /// becomes 1 exactly when its uniform draw falls below p.
            /// </summary>
            public override int[] NextIntArray(int n)
            {
                int[] d = new int[n];
                for (int i = 0; i < d.Length; i++)
                    if (NStat.NextDouble() < p)
                        d[i] = 1;
                return d;
            }
        }


        #endregion Bernoulli

        #region Binomial

        /// <summary>
        /// Counts successes in n independent trials with probability p; log_p and log_1_p feed
        /// LogPDF, while the remaining fields belong to the sampler.
        /// </summary>
        public class Binomial : DiscreteDistribution
        {
            private int n;
            private double p;
            private double log_p;
            private double log_1_p;

            /// <summary>
            /// The fields from p2 down to sq are filled only by Cache, which NextIntArray runs on
            /// its first call; cached records that this has happened.
            /// </summary>
            private double p2;
            private double am;
            private double g;
            private double exp_am;
            private double en;
            private double pc;
            private double plog;
            private double pclog;
            private double sq;
            private bool cached = false;

            public Binomial(int n, double p)
            {
                this.n = n;
                this.p = p;

                log_p = Math.Log(p);
                log_1_p = Math.Log(1 - p);
            }

            public override string Name
            { get { return "Binomial(" + n + "," + p + ")"; } }

            public override double Mean
            {
                get { return n * p; }
            }

            public override double Variance
            {
                get { return n * p * (1 - p); }
            }

            public override double LogPDF(int x)
            {
                // Log of n! / (x! (n - x)!) p^x (1 - p)^(n - x), with the factorials taken in log
                // space through NStat.LogFactorial so large n does not overflow.
                return
                    NStat.LogFactorial(n) -
                    NStat.LogFactorial(x) -
                    NStat.LogFactorial(n - x) +
                    x * log_p + (n - x) * log_1_p;
            }

            public override double CDF(int x)
            {
                // Follows the identity P(X <= x) = 1 - I_p(x + 1, n - x) with the regularized
                // incomplete beta, passing the arguments in that order to NStat.BetaIncomplete.
                return 1 - NStat.BetaIncomplete(x + 1, n - x, p);
            }
            #region random Generator
            /// <summary>
            /// Caches some labor intensive numbers. 
            /// </summary>
            private void Cache()
            {
                // Folds p to at most 0.5, so every sampler below works with the rarer outcome;
                // NextIntArray mirrors the count back when p was above 0.5. For n 100 and p 0.7
                // this gives p2 0.3, am 30, pc 0.7 and sq = sqrt(42), about 6.48.
                p2 = (p <= 0.5 ? p : 1.0 - p);
                am = n * p2;
                exp_am = Math.Exp(-1.0 * am);
                en = n;
                pc = 1 - p2;
                // Log of n!, written as LogGamma(n + 1), is the constant term of the binomial
                // log-probability used in the rejection test.
                g = NStat.LogGamma(en + 1);
                plog = Math.Log(p2);
                pclog = Math.Log(pc);
                // Width of the Cauchy-shaped envelope around the mean am that the rejection branch
                // scales its tangent deviates by.
                sq = Math.Sqrt(2.0 * am * pc);
                cached = true;
            }
      
            /// <summary>
            /// Returns n integers drawn from the binomial distribution.
            /// </summary>
            /// <param name="n"></param>
            /// <returns></returns>
            public override int[] NextIntArray(int n)
            {
                // Computes the cached constants lazily on the first call; the parameter n is the
                // sample count, and it shadows the field, so the number of trials is always read
                // as this.n.
                if (!cached)
                    Cache();
                int[] d = new int[n];

                for (int i = 0; i < n; i++)
                {
                    int bnl = 0;
                    // For fewer than 25 trials, each one is simulated directly as a uniform draw
                    // compared against p2.
                    if (this.n < 25)
                    {
                        for (int j = 0; j < this.n; j++)
                            if (NStat.NextDouble() < p2)
                                bnl += 1;
                    }
                    else if (am < 1)//inverse
                    {
                        // When the folded mean am is below 1, uniforms are multiplied until the
                        // product drops below exp(-am), and the number of extra factors is taken
                        // as the count.
                        double z2 = 1;
                        int j = 0;
                        for (j = 0; j <= this.n; j++)
                        {
                            z2 *= NStat.NextDouble();
                            if (z2 < exp_am)
                                break;
                        }
                        // If the loop finished without a break, j equals this.n + 1, so the count
                        // is capped at this.n.
                        if (j <= this.n)
                            bnl = j;
                        else
                            bnl = this.n;

                    }
                    else//rejection method
                    {
                        double t, pr;
                        double r;
                        while (true)
                        {
                            // A uniform angle in [0, pi) passed through the tangent gives a Cauchy
                            // deviate t, and pr = am + sq * t centres the candidate on the mean.
                            r = Math.PI * NStat.NextDouble();
                            t = Math.Tan(r);
                            pr = sq * t + am;
                            // Candidates outside [0, n + 1) cannot floor to a valid count and are
                            // redrawn without an acceptance test.
                            if (pr >= 0 && pr < en + 1)
                            {
                                pr = Math.Floor(pr);
                                // Acceptance ratio: the binomial probability at floor(pr), built
                                // in log space from g, LogGamma and the cached logs, divided by
                                // the envelope shape, which is why the factor 1 + t * t appears.
                                double help = (1.2 * sq * (1 + t * t) *
                                    Math.Exp(g - NStat.LogGamma(pr + 1) -
                                    NStat.LogGamma(en - pr + 1) + pr * plog + (en - pr) * pclog)
                                    );
                                if (NStat.NextDouble() <= help)
                                    break;
                            }
                        }
                        // After acceptance, pr already holds a floored value, so the cast is
                        // exact.
                        bnl = (int)pr;

                    }
                    // When p was folded, the draw counted outcomes of probability 1 - p, so the
                    // success count is n minus it; for example n 10, p 0.8 and a draw of 3 give 7.
                    if (p != p2)
                        bnl = this.n - bnl;
                    d[i] = bnl;
                }
                return d;
            }

            #endregion randomGenerator
        }
        #endregion binomial

        #region Geometric

        /// <summary>
        /// Counts the failures before the first success, with support starting at 0, so LogPDF is
        /// log(p (1 - p)^x).
        /// </summary>
        public class Geometric : DiscreteDistribution
        {
            private double p;
            private double log_p;
            private double log_1_p;

            public Geometric(double p)
            {
                this.p = p;
                log_p = Math.Log(p);
                log_1_p = Math.Log(1 - p);
            }

            public override string Name
            { get { return "Geometric(" + p + ")"; } }

            public override double Mean
            {
                // Matches the support that starts at 0, e.g. p 0.25 gives 1 / 0.25 - 1 = 3.
                get { return 1.0 / p - 1.0; }
            }

            public override double Variance
            {
                get { return (1 - p) / (p * p); }
            }

            public override double LogPDF(int x)
            {
                // log p + x log(1 - p), with both logs cached in the constructor; x is not checked
                // for sign.
                return log_p + x * log_1_p;
            }

            public override double CDF(int x)
            {
                // Sums PDF from 0 to x one term at a time, so the cost grows linearly with x, and
                // a negative x skips the loop and returns 0.
                double c = 0;
                for (int i = 0; i <= x ; i++)
                    c += PDF(i);
                return c;
            }

            public override int[] NextIntArray(int n)
            {
                int[] d = new int[n];
                for (int i = 0; i < d.Length; i++)
                    d[i] = (int)(Math.Log(NStat.NextDouble()) / log_1_p);
                return d;
            }
        }
        #endregion

        #region Poisson

        public class Poisson : DiscreteDistribution
        {
            /// <summary>
            /// Mean and variance both equal lambda.
            /// </summary>
            private double lambda;//mean
            private double exp_lambda;
            private double log_lambda;
            /// <summary>
            /// Constants for the rejection sampler; they are set only when lambda is at least 20,
            /// while exp_lambda is set only below 20.
            /// </summary>
            private double a, b, c, k;

            public Poisson(double lambda)
            {
                this.lambda = lambda;
                // The threshold of 20 chooses which set of sampler constants is prepared, and it
                // has to match the threshold in NextIntArray, or that method would read unset
                // fields.
                if (lambda < 20)
                    exp_lambda = Math.Exp(-1.0 * lambda);
                else
                {
                    //constants for the rejection algorithm
                    b = Math.PI / Math.Sqrt(3.0 * lambda);
                    // a / b equals lambda, so the candidate formula in NextIntArray centres on the
                    // mean.
                    a = b * lambda;
                    c = 0.767 - 3.36 / lambda;
                    k = Math.Log(c / b) - lambda;
                }
                log_lambda = Math.Log(lambda);
            }

            public override string Name
            { get { return "Poisson(" + lambda + ")"; } }

            public override double Mean
            {
                get { return lambda; }
            }

            public override double Variance
            {
                get { return lambda; }
            }

            public override double LogPDF(int x)
            {
                // x log lambda - lambda - log x!, using the cached log of lambda.
                return x * log_lambda - lambda -
                    NStat.LogFactorial(x);
            }

            public override double CDF(int x)
            {
                // Adds PDF for 0 through x term by term, so a negative x returns 0.
                double v = 0;
                for (int i = 0; i <= x; i++)
                    v += PDF(i);
                return v;
            }

            public override int[] NextIntArray(int n)
            {
                int[] d = new int[n];

                for (int i = 0; i < n; i++)
                {
                    int x = 0;
                    if (lambda < 20)
                    {
                        // Multiplies uniforms until the running product falls to exp(-lambda) or
                        // below, and x counts the extra factors; for lambda 1 the limit is about
                        // 0.368, so first draws of 0.5 and then 0.6 give a product of 0.3 and x 1.
                        for (double p = NStat.NextDouble(); p > exp_lambda; x++)
                            p *= NStat.NextDouble();
                        d[i] = x;
                    }
                    else
                    {
                        while (true)
                        {
                            double U = NStat.NextDouble();
                            // Despite its name, logX holds a logistic-shaped candidate on the
                            // count scale, with centre a / b = lambda and spread set by b.
                            double logX = (a - Math.Log((1 - U) / U)) / b;

                            // Candidates at or below -0.5 would round to a negative count, so they
                            // are redrawn.
                            if (logX > -0.5)
                            {
                                // Adding 0.5 before the cast rounds the candidate to the nearest
                                // count.
                                x = (int)(logX + 0.5);
                                double V2 = k + x * log_lambda - NStat.LogFactorial(x); 

                                // Accepts when log(V U (1 - U)) is below k + x log lambda - log
                                // x!, comparing the Poisson mass at x with the logistic envelope
                                // at the same U.
                                if (Math.Log(NStat.NextDouble() * U * (1 - U)) < V2)
                                    break;
                            }
                        }

                        d[i] = x;
                    }
                }
                return d;
            }
        }

        #endregion poisson

        #region truncatedPoisson

        /// <summary>
        /// Truncated Poisson distribuiton.
        /// Draws untruncated poissons to get the truncated.
        /// </summary>
        public class TruncatedPoisson : DiscreteDistribution
        {
            /// <summary>
            /// Poisson whose mass at the listed values is removed and the remaining mass
            /// renormalized.
            /// </summary>
            private double lambda;
            private Set truncated;
            /// <summary>
            /// Untruncated Poisson with the same lambda, used both for probabilities and as the
            /// source of candidate draws.
            /// </summary>
            private Distributions.Poisson poisson;
            /// <summary>
            /// Total untruncated probability of the values that are kept, i.e. the normalizer
            /// dividing every kept probability.
            /// </summary>
            private double weight;

            public TruncatedPoisson(double lambda, int[] truncatedList)
            {
                this.lambda = lambda;
                // The constructor does not check lambda; any check comes from the Poisson
                // constructor alone.
                poisson = new Distributions.Poisson(lambda);

                //get the values that are truncated
                truncated = new Set((ICollection)truncatedList, SetType.HashSet);

                //add up all probabilities of those not truncated
                weight = 0;
                // Adds up the Poisson mass of every listed value and takes the complement, e.g.
                // lambda 1 with 0 removed gives weight 1 - e^-1, about 0.632.
                for (int i = 0; i < truncatedList.Length; i++)
                    weight += poisson.PDF(truncatedList[i]);
                weight = 1 - weight;
            }

            public override string Name
            { get { return "Truncated Poisson(" + lambda + ")"; } }

            public override double Mean
            {
                // Removes the truncated values' share of the Poisson mean and rescales by weight,
                // e.g. lambda 1 with 0 removed gives (1 - 0) / 0.632, about 1.582.
                get
                {
                    double total = 0;
                    foreach (SetEntry value in truncated)
                    {
                        int key = (int)value.Key;
                        total += key * poisson.PDF(key);
                    }
                    return (poisson.Mean - total) / weight;
                }
            }

            public override double Variance
            {
                get
                {
                    // E[X^2] of a Poisson is lambda^2 + lambda; the truncated part is subtracted,
                    // the rest is rescaled by weight, and the squared truncated mean is then
                    // subtracted.
                    double total = 0;
                    foreach (SetEntry value in truncated)
                    {
                        int key = (int)value.Key;
                        total += key * key * poisson.PDF(key);
                    }
                    double sum2 = Functions.Square(poisson.Mean);
                    // Uses this.Mean, which walks the truncated set again, so each Variance call
                    // makes two passes over that set.
                    return (sum2 + poisson.Variance - total) / weight - Functions.Square(this.Mean);
                }
            }

            public override double LogPDF(int x)
            {
                // Removed values have no mass, and every kept value has its Poisson
                // log-probability shifted up by -log(weight).
                if (truncated.Contains(x))
                    return double.NegativeInfinity;
                else
                    return poisson.LogPDF(x) - Math.Log(weight);
            }

            public override double CDF(int x)
            {
                double d = 0;
                // Sums the renormalized PDF from 0 to x, so removed values add nothing.
                for (int i = 0; i <= x; i++)
                    d += PDF(i);
                return d;
            }

            /// <summary>
            /// Sampling by redraw: each Poisson draw that lands on a removed value is discarded, so
            /// the expected number of draws per accepted value is 1 / weight.
            /// </summary>
            public override int[] NextIntArray(int n)
            {
                int[] d = new int[n];

                int index = 0;
                while (index < n)
                {
                    while (true)
                    {
                        // Asks the Poisson for one value at a time, allocating a one-element array
                        // on every attempt.
                        int r = poisson.NextIntArray(1)[0];
                        if (!truncated.Contains(r))
                        {
                            d[index] = r;
                            index++;
                            break;
                        }
                    }
                }

                return d;
            }
        }

        #endregion truncatedPoisson

        #region Exponential

        /// <summary>
        /// Exponential distribution.
        /// </summary>
        public class Exponential : ContinousDistribution
        {
            /// <summary>
            /// Scale parameter, which is also the mean, so the density is exp(-x / beta) / beta;
            /// log_beta caches its log.
            /// </summary>
            private double beta;
            private double log_beta;

            public Exponential(double beta)
            {
                // A non-positive scale throws before any field is set.
                if (beta <= 0)
                    throw new Exception("Invalid parameters for exponential distribution.");
                this.beta = beta;
                log_beta = Math.Log(beta);

            }

            public override string Name
            { get { return "Exp(" + beta + ")"; } }

            public override double Mean
            {
                get { return beta; }
            }

            public override double Variance
            {
                // Square of the scale, e.g. beta 2 gives a mean of 2 and a variance of 4.
                get { return beta * beta; }
            }

            public override double LogPDF(double x)
            {
                // -x / beta - log beta; there is no check for negative x here, unlike CDF.
                return -1.0 * x / beta - log_beta;
            }

            public override double CDF(double x)
            {
                // Clamps at the support ends, then uses 1 - exp(-x / beta), e.g. beta 2 and x 2
                // give 1 - e^-1, about 0.632.
                if (x <= MinValue)
                    return 0;
                else if (x >= MaxValue)
                    return 1;
                else
                    return 1 - Math.Exp(-1 * x / beta);
            }

            public override double MinValue
            { get { return 0; } }

            public override double MaxValue
            { get { return Double.PositiveInfinity; } }

            public override double Quantile(double x)
            {
                // Inverse of CDF: -beta log(1 - x), so 0.632 with beta 2 maps back to about 2;
                // probabilities at or outside 0 and 1 return the support ends.
                if (x <= 0)
                    return MinValue;
                else if (x >= 1)
                    return MaxValue;
                else
                    return -1.0 * Math.Log(1.0 - x) * beta;
            }

            public override double[] NextArray(int n)
            {
                double[] d = new double[n];
                //inversion
                for (int i = 0; i < d.Length; i++)
                    d[i] = -1 * Math.Log(NStat.NextDouble()) * beta;
                return d;
            }

        }

        #endregion exponential

        #region Normal

        /// <summary>
        /// Normal distribution.
        /// </summary>
        public class Normal : ContinousDistribution
        {
            /// <summary>
            /// Location and standard deviation; log_c caches -0.5 log(2 pi sigma^2), the log of the
            /// normalizing constant.
            /// </summary>
            private double mu;
            private double sigma;
            private double log_c;

            /// <summary>
            /// Returns quantile for a normal distribution function as result of the equation:
            ///	p = (2 * pi)^(-0.5) * int_{-infinity}^{x} (dt exp(-0.5 * ((t - mean) / standardDeviation}) - 0.5)
            /// </summary>
            /// <param name="p">probability.</param>
            /// <param name="mean">Mean value.</param>
            /// <param name="sd">Standard deviation.</param>
            /// <returns>Quantile for the normal distribution function.</returns>
            public static double Quantile(double p, double mean, double sd)
            {
                // Builds a temporary instance, so a non-positive sd throws from the constructor.
                return new Normal(mean, sd).Quantile(p);
            }

            /// <summary>
            /// Evaluates the probability function of x given parameters mu and sigma.
            /// </summary>
            /// <param name="mu">mu</param>
            /// <param name="sigma">sigma</param>
            /// <param name="x">x</param>
            /// <returns></returns>
            public static double PDF(double mu, double sigma, double x)
            {
                // Same formula as LogPDF, computed with the normalizer inline and then
                // exponentiated; sigma is not checked here.
                double c = -0.5 * Math.Log(sigma * sigma * 2 * Math.PI);
                return Math.Exp(c - (x - mu) * (x - mu) / (2 * sigma * sigma));
            }

            /// <summary>
            /// Evaluates the log of the probability function of x given parameters mu and sigma.
            /// </summary>
            /// <param name="mu">mu</param>
            /// <param name="sigma">sigma</param>
            /// <param name="x">x</param>
            /// <returns></returns>
            public static double LogPDF(double mu, double sigma, double x)
            {
                double c = -0.5 * Math.Log(sigma * sigma * 2 * Math.PI);
                return c - (x - mu) * (x - mu) / (2 * sigma * sigma);
            }

            public static double CDF(double mu, double sigma, double x)
            {
                // Standard identity Phi(q) = erfc(-q / sqrt 2) / 2, so x equal to mu gives erfc(0)
                // / 2 = 0.5.
                double q = (x - mu) / sigma;
                return NStat.Erfc(-1 * q / Math.Sqrt(2)) / 2;
            }

            public static double PValue(double x, AlternativeType alternative)
            {
                // Treats x as a standard normal statistic with lower tail p; for x 1.96, p is
                // about 0.975, so Less returns 0.975, Greater 0.025 and TwoSided min(1.95, 0.05) =
                // 0.05. Any other alternative falls to default and gets the lower tail.
                double p = NStat.Erfc(-1 * x / Math.Sqrt(2)) / 2;
                switch (alternative)
                {
                    case AlternativeType.TwoSided:
                        double y1 = p;
                        double y2 = 1 - p;
                        return Math.Min(y1 * 2, y2 * 2);
                    case AlternativeType.Less:
                        return p;
                    case AlternativeType.Greater:
                        return 1 - p;
                    default:
                        return p;
                }
            }

            public double Mu
            { get { return mu; } }

            public double Sigma
            { get { return sigma; } }

            public Normal() : this(0, 1) { }

            public Normal(double mu, double sigma)
            {
                // Rejects a non-positive sigma, so log_c and the divisions by sigma below stay
                // finite.
                if (sigma <= 0)
                    throw new Exception("Invalid parameters for normal distribution.");
                this.mu = mu;
                this.sigma = sigma;
                log_c = -0.5 * Math.Log(sigma * sigma * 2 * Math.PI);
            }

            /// <summary>
            /// The second number shown is the variance sigma^2, not sigma.
            /// </summary>
            public override string Name
            { get { return "Normal(" + mu + "," + sigma * sigma + ")"; } }

            public override double Mean
            {
                get { return mu; }
            }

            public override double Variance
            {
                get { return sigma * sigma; }
            }

            public override double LogPDF(double x)
            {
                // log_c minus the squared standardized distance over two.
                return log_c - (x - mu) * (x - mu) / (2 * sigma * sigma);
            }

            public override double CDF(double x)
            {
                double q = (x - mu) / sigma;
                return NStat.Erfc(-1 * q / Math.Sqrt(2)) / 2;
            }

            public override double MinValue
            { get { return Double.NegativeInfinity; } }

            public override double MaxValue
            { get { return Double.PositiveInfinity; } }

            /// <summary>
            /// Coefficients of the rational approximations that Quantile evaluates: q_a and q_b
            /// over the central region, q_c and q_d over the tails.
            /// </summary>
            private static readonly double[] q_a =
            	{-3.969683028665376e+01, 2.209460984245205e+02,
			     -2.759285104469687e+02, 1.383577518672690e+02,
			     -3.066479806614716e+01, 2.506628277459239e+00};
            private static readonly double[] q_b =
		        {-5.447609879822406e+01, 1.615858368580409e+02,
			     -1.556989798598866e+02,  6.680131188771972e+01,
			     -1.328068155288572e+01 };
            private static readonly double[] q_c =
		        {-0.007784894002430293, -0.3223964580411365,
     -2.400758277161838, -2.549732539343734, 4.374664141464968,
     2.938163982698783};
            private static readonly double[] q_d =
		        {0.007784695709041462, 0.3224671290700398, 2.445134137142996,
     3.754408661907416};
            /// <summary>
            /// Normal distribution quantile functions with Lower region, central region, and upper region
            /// break points.
            /// </summary>
            /// <param name="p"></param>
            /// <returns></returns>
            public override double Quantile(double p)
            {
                // NaN fails both comparisons, so it reaches the explicit IsNaN check instead of
                // being mistaken for a bound.
                if (p <= 0)
                    return MinValue;
                else if (p >= 1)
                    return MaxValue;
                else if (Double.IsNaN(p))
                    return Double.NaN;
                else
                {
                    // Break point between the central and tail approximations, applied to the
                    // smaller tail mass x.
                    double BRK1 = 0.02425;

                    // x is at most 0.5, so r always comes out as the lower-tail standard quantile,
                    // and the sign is flipped at the end when p is above 0.5.
                    double x = Math.Min(p, 1 - p);
                    double r, s;

                    /* Coefficients in rational approximations. */
                    if (x > BRK1)
                    {
                        // Central region: r is centred at zero and the ratio of two polynomials in
                        // r^2 is evaluated in Horner form.
                        r = x - 0.5;
                        s = r * r;
                        r = r * (((((q_a[0] * s + q_a[1]) * s + q_a[2]) * s + q_a[3]) * s + q_a[4]) * s + q_a[5]) /
                            (((((q_b[0] * s + q_b[1]) * s + q_b[2]) * s + q_b[3]) * s + q_b[4]) * s + 1.0);
                    }
                    else
                    {
                        // Tail region: the approximation is a ratio of polynomials in sqrt(-2 log
                        // x), which grows as x shrinks.
                        s = Math.Sqrt(-2.0 * Math.Log(x));
                        r = (((((q_c[0] * s + q_c[1]) * s + q_c[2]) * s + q_c[3]) * s + q_c[4]) * s + q_c[5]) /
                            ((((q_d[0] * s + q_d[1]) * s + q_d[2]) * s + q_d[3]) * s + 1.0);
                    }

                    //refinement step
                    s = CDF(0, 1, r) - x;
                    // One Halley-style correction: the gap between the standard CDF at r and x is
                    // scaled by exp(r^2 / 2), and the step is damped by 1 + r s / 2.
                    s = s * Math.Sqrt(Math.PI) * Math.Exp(r * r / 2);
                    r -= s / (1 + r * s / 2);

                    // Flips the sign for the upper half, then scales and shifts; for p 0.5 the
                    // central branch gives r 0 and the correction is 0, so the result is exactly
                    // mu.
                    return ((p > 0.5) ? -r : r) * sigma + mu;
                }
            }

            //fast quantile
            //rational appoximation
            public double FastQuantile(double x)
            {
                // Cheaper quantile with no correction step, built from the c0 to d3 constants;
                // outside (0, 1) it returns the support ends.
                if (x <= 0)
                    return MinValue;
                else if (x >= 1)
                    return MaxValue;
                else
                {
                    double f = Math.Sqrt(-2 * Math.Log(Math.Min(x, 1 - x)));
                    // Math.Sign of x - 0.5 is zero at x 0.5, so the midpoint maps exactly to mu.
                    double v = Math.Sign(x - 0.5) * (f - (c0 + c1 * f + c2 * f * f) / (1 + d1 * f + d2 * f * f + d3 * f * f * f));
                    return v * sigma + mu;
                }
            }

            /// <summary>
            /// Returns a pair of independent values drawn from this normal distribution.
            /// </summary>
            /// <returns></returns>
            private DoublePair NextDoublePair()
            {
                // Polar method: points in the square [-1, 1]^2 are redrawn until they fall inside
                // the unit disc, which accepts about pi / 4 of the attempts.
                double u1, u2, w;
                do
                {
                    u1 = 2.0 * NStat.NextDouble() - 1.0;
                    u2 = 2.0 * NStat.NextDouble() - 1.0;
                    w = u1 * u1 + u2 * u2;
                }
                while (w > 1);

                // The shared factor sqrt(-2 ln w / w) turns the two coordinates into two
                // independent normal values, which are then scaled by sigma and shifted by mu.
                double x = mu + sigma * u2 * Math.Sqrt(-2.0 * Math.Log(w) / w);
                double y = mu + sigma * u1 * Math.Sqrt(-2.0 * Math.Log(w) / w);
                return new DoublePair(x, y);
            }

            public override double[] NextArray(int number)
            {
                //get the number of extra arguments
                int extra = number % 2;
                double[] d = new double[number];

                for (int i = 0; i < number / 2; i++)
                {
                    DoublePair dp = NextDoublePair();
                    d[2 * i] = dp.First;
                    d[2 * i + 1] = dp.Second;
                }

                // For an odd count, for example 5, pairs fill indices 0 to 3, and the last slot
                // takes the first value of one more pair while its second value is discarded.
                if (extra == 1)
                    d[number - 1] = NextDoublePair().First;

                return d;
            }
            #region constants
            public static double PSI = 0.39894228040143270286;
            // quantile approximation
            private static readonly double c0 = 2.515517;     //rational function approximation constants
            private static readonly double c1 = 0.802853;
            private static readonly double c2 = 0.010328;
            private static readonly double d1 = 1.432788;
            private static readonly double d2 = 0.189269;
            private static readonly double d3 = 0.001308;


            #endregion constants
        }//normal
        #endregion Normal

        #region Gamma

        /// <summary>
        /// Gamma Distributions.
        /// </summary>
        public class Gamma : ContinousDistribution
        {
            /// <summary>
            /// Shape and scale; the density is x^(alpha - 1) e^(-x / beta) / (Gamma(alpha)
            /// beta^alpha), e.g. alpha 2 and beta 3 give a mean of 6 and a variance of 18.
            /// </summary>
            private double alpha;
            private double beta;
            /// <summary>
            /// Sampler constants whose meaning depends on the branch: for alpha &gt;= 1, b is alpha
            /// - 1 and c is 3 alpha - 0.75; for alpha &lt; 1 only b is set, and c stays zero.
            /// </summary>
            private double b;
            private double c;
            /// <summary>
            /// Log of the normalizer, -log Gamma(alpha) - alpha log beta, which LogPDF adds to the
            /// x-dependent terms.
            /// </summary>
            private double log_c;
            /// <summary>
            /// Shape parameter of gamma distribution.
            /// </summary>
            public double Alpha
            { get { return alpha; } }

            /// <summary>
            /// Scale parameter of gamma distribution.
            /// </summary>
            public double Beta
            { get { return beta; } }

            /// <summary>
            /// The Gamma constructor.
            /// </summary>
            /// <param name="alpha">The shape parameter of the gamma distribution.</param>
            /// <param name="beta">The scale parameter of the gamma distribution.</param>
            public Gamma(double alpha, double beta)
            {
                // Both parameters must be positive, otherwise the constructor throws before any
                // constant is cached.
                if (alpha <= 0 || beta <= 0)
                    throw new Exception("Invalid parameters for gamma distribution.");
                this.alpha = alpha;
                this.beta = beta;
                //temporary variables for the random number algorithms.
                if (alpha >= 1)
                {
                    b = alpha - 1;
                    c = 3 * alpha - 0.75;
                }
                else
                {
                    b = 1 + 0.3678794 * alpha;
                }

                // Computed once, so LogPDF only needs the log of x per call.
                log_c = -1 * NStat.LogGamma(alpha) - alpha * Math.Log(beta);

            }

            public override string Name
            { get { return "Gamma(" + alpha + "," + beta + ")"; } }

            public override double Mean
            {
                get { return alpha * beta; }
            }

            public override double Variance
            {
                get { return alpha * beta * beta; }
            }

            public override double LogPDF(double x)
            {
                // (alpha - 1) log x - x / beta + log_c; no support check is made, so a
                // non-positive x goes straight to Math.Log.
                return (alpha - 1) * Math.Log(x) - x / beta +
                    log_c;  
            }

            public override double MinValue
            { get { return 0; } }

            public override double MaxValue
            { get { return Double.PositiveInfinity; } }

            public override double CDF(double x)
            {
                if (x <= MinValue)
                    return 0;
                else if (x >= MaxValue)
                    return 1;
                else
                    return NStat.GammaIncomplete(alpha, x / beta);
            }

            public override double[] NextArray(int n)
            {
                double[] d = new double[n];

                // Both branches generate a unit-scale value v and multiply it by beta at the end;
                // the branch on alpha matches the constants chosen in the constructor.
                for (int i = 0; i < d.Length; i++)
                    if (alpha >= 1)
                    {
                        double v = 0.0;
                        bool done = false;
                        while (!done)
                        {
                            double U = NStat.NextDouble();
                            double V = NStat.NextDouble();
                            // W = U(1 - U) and Y = sqrt(c / W)(U - 0.5) give a heavy-tailed step
                            // around b, so v = b + Y is a candidate centred at alpha - 1.
                            double W = U * (1 - U);
							double Y = Math.Sqrt(c / W) * (U - 0.5);
							
							v= b + Y;
							
							// A negative candidate is outside the support and is redrawn.
							if(v >= 0)
							{
								// Squeezing
								double Z = 64 * W * W * W * V * V;
								// Cheap acceptance test with Z = 64 W^3 V^2; only when it fails
								// does the code compute the logarithmic test below.
								done= Z <= 1 - 2*Y*Y/v;
                                // Quick acceptance
                                if (!done)
                                    if (b == 0)
                                        done = Math.Log(Z) <=
                                                     -2 * Y;
                                    else
                                        done = Math.Log(Z) <=
                                                2 * b * Math.Log(v / b)
                                              - 2 * Y;
                            }
                        }
                        d[i] = beta * v;
                    }
                    else //another rejection algorithm
                    {
                        bool done = false;
                        double v = 0.0;
                        while (!done)
                        {
                            // U is spread over [0, b); the part below 1 and the part above 1 each
                            // use their own candidate shape.
                            double U = b * NStat.NextDouble();
                            if (U < 1)
                            {
                                // Candidate U^(1 / alpha), accepted when an exponential deviate
                                // -log(uniform) is at least v.
                                v = Math.Exp(Math.Log(U) / alpha);
                                done = -1 * Math.Log(NStat.NextDouble()) >= v;

                            }
                            else
                            {
                                // Candidate -log((b - U) / alpha), accepted when the exponential
                                // deviate is at least (1 - alpha) log v.
                                v = -1 * Math.Log((b - U) / alpha);
                                done = -1 * Math.Log(NStat.NextDouble()) >= (1 - alpha) * Math.Log(v);

                            }
                        }
                        d[i] = beta * v;
                    }
                return d;
            }
        }//gamma

        #endregion gamma

        #region Beta

        /// <summary>
        /// Beta distribution.
        /// </summary>
        public class Beta : ContinousDistribution
        {
            /// <summary>
            /// Shape parameters of the density x^(alpha - 1)(1 - x)^(beta - 1) / B(alpha, beta) on
            /// [0, 1].
            /// </summary>
            private double alpha;
            private double beta;

            /// <summary>
            /// Unit-scale Gamma(alpha, 1) and Gamma(beta, 1) instances, kept only for NextArray.
            /// </summary>
            private Gamma gammaA;
            private Gamma gammaB;


            // used in computing pdf
            private double log_betaf;

            /// <summary>
            /// The shape parameter.
            /// </summary>
            public double AlphaDF
            { get { return alpha; } }

            /// <summary>
            /// The scale parameter.
            /// </summary>
            public double BetaDF
            { get { return beta; } }

            /// <summary>
            /// Beta distribution constructor.
            /// </summary>
            /// <param name="alpha"></param>
            /// <param name="beta"></param>
            public Beta(double alpha, double beta)
            {
                // Non-positive parameters throw, and they would also make the Gamma constructors
                // throw.
                if (alpha <= 0 || beta <= 0)
                    throw new Exception("Invalid parameters for beta distribution.");
                this.alpha = alpha;
                this.beta = beta;
                //two gamma distributions are kept for random number generation.
                gammaA = new Gamma(alpha, 1);
                gammaB = new Gamma(beta, 1);

                // Log of the beta function, computed once so LogPDF subtracts a constant.
                log_betaf = NStat.LogBeta(alpha, beta);
            }

            public override string Name
            { get { return "Beta(" + alpha + "," + beta + ")"; } }

            public override double Mean
            {
                // For example alpha 2 and beta 3 give a mean of 0.4 and a variance of 6 / (25 * 6)
                // = 0.04.
                get { return alpha / (alpha + beta); }
            }

            public override double Variance
            {
                get { return (alpha * beta) / ((alpha + beta) * (alpha + beta) * (alpha + beta + 1)); }
            }

            public override double LogPDF(double x)
            {
                // (alpha - 1) log x + (beta - 1) log(1 - x) - log B(alpha, beta); x outside (0, 1)
                // is not checked here.
                return
                    (alpha - 1) * Math.Log(x) +
                    (beta - 1) * Math.Log(1 - x) -
                    log_betaf;
            }

            /// <summary>
            /// This method is both to calculate the beta CDF and the beta p-value, there
            /// is not a huge amount of difference in the algorithm except the changes caused
            /// by CDF vs. PValue.
            /// </summary>
            /// <param name="alpha"></param>
            /// <param name="beta"></param>
            /// <param name="x"></param>
            /// <param name="pValue"></param>
            /// <returns></returns>
            internal static double CDFPValue(double alpha, double beta, double x, bool pValue)
            {
                //basic variable settings
                double eps = Functions.EPS;
                // Cap on continued-fraction iterations; going past it throws instead of returning
                // an unconverged value.
                int itMax = 1000;
                bool swap = false;
                bool lowAlpha = false;
                bool lowBeta = false;

                if (alpha <= 0 || beta <= 0)
                    throw new Exception("Parameters must be positive.");

                // x is clamped into [0,1], and the endpoints return at once: the CDF is 0 or 1 and
                // the p-value its complement.
                double pp = x >= 0 ? (x <= 1 ? x : 1) : 0;
                if (pp == 0 || pp == 1)
                    return pValue ? 1 - pp : pp;

                //inital value
                double v = Math.Pow(pp, alpha) * Math.Pow(1 - pp, beta) / NStat.Beta(alpha, beta);

                // Working copies of the parameters, which the low-parameter shifts and the
                // symmetry swap both change.
                double aa = alpha;
                double bb = beta;
                // A parameter below 1.5 is raised by one and the prefactor v rescaled to match;
                // the correction terms near the end take the shift back out.
                if (aa < 1.5) //low alpha
                {
                    lowAlpha = true;
                    v = v * pp * (aa + bb) / aa;
                    aa = (aa + 1);
                }
                if (bb < 1.5) //low beta
                {
                    lowBeta = true;
                    v = v * (1 - pp) * (aa + bb) / bb;
                    bb = (bb + 1);
                }

                //use symmetry
                double help;
                // Uses I_x(a, b) = 1 - I_(1 - x)(b, a): when x is at or past (aa - 1) / (aa + bb -
                // 2), the roles are swapped so the continued fraction runs on the side nearer
                // zero.
                if (pp >= (aa - 1) / (aa + bb - 2))
                {
                    swap = true;
                    pp = (1.0 - pp)
;
                    help = aa;
                    aa = bb;
                    bb = help;
                }


                //second value
                help = 1.0 / (1.0 - pp * (aa + bb) / (aa + 1));
                // The three running values all start from the same first convergent, 1 / (1 - x (a
                // + b) / (a + 1)).
                double binom = help;
                double dd = help;
                double denom = help;

                //continued fraction
                int n = 1;
                double hn;
                do
                {
                    // Keeps the previous estimate, so the relative change can be measured after
                    // this step.
                    hn = dd;

                    //coefficients
                    double nn = aa + 2 * n;
                    // Each pass applies an even coefficient dn and an odd coefficient dh, then
                    // divides all three running values by dnh, which keeps them from overflowing
                    // or underflowing.
                    double dn = n * (bb - n) * pp / (nn * (nn - 1));
                    double dh = -(aa + n) * (aa + bb + n) * pp / (nn * (nn + 1));

                    binom = dd + dn * binom;
                    dd = binom + dh * dd;
                    denom = 1.0 + dn * denom;
                    double dnh = denom + dh;
                    binom /= dnh;
                    denom /= dnh;
                    dd /= dnh;
                    n++;
                }
                while (Math.Abs((dd - hn) / (dd + hn)) >= eps * dd && n <= itMax);
                // n only passes itMax when the tolerance was never met, so the message carries the
                // last relative change.
                if (n > itMax)
                    throw new Exception("Convergence failure - error estimate = " + (dd - hn) / dd);

                // Multiplies the fraction by the prefactor v / aa to give the tail integral for
                // the current orientation.
                dd = v * dd / aa;
                // After a swap the value computed is the complement of the CDF, so the CDF takes 1
                // minus it; without a swap it is the CDF, and the p-value takes 1 minus it.
                if (swap)
                {
                    help = aa;
                    aa = bb;
                    bb = help;
                    pp = 1 - pp;
                    if (pValue == false)
                        dd = 1.0 - dd;
                }
                else if (pValue == true)
                    dd = 1.0 - dd;
                // Removes the beta shift by adding or subtracting v / bb with a rescaled v; this
                // runs before the alpha step because the alpha correction reads v as rescaled
                // here.
                if (lowBeta)
                {
                    bb = bb - 1.0;
                    v = bb * v / ((1 - pp) * (aa + bb));

                    //modifies
                    if (pValue)
                        dd = dd + v / bb;
                    else
                        dd = dd - v / bb;
                }
                // Removes the alpha shift with the term v / (x (a + b)), using the opposite sign
                // from the beta step in each mode.
                if (lowAlpha)
                {
                    aa = aa - 1;
                    //modifies
                    if (pValue)
                        dd = dd - v / (pp * (aa + bb));
                    else
                        dd = dd + v / (pp * (aa + bb));
                }

                return dd;
            }

            public static double CDF(double alpha, double beta, double x)
            {
                return CDFPValue(alpha, beta, x, false);
            }
            /// <summary>
            /// CDF of the noncentral beta as a Poisson mixture: the sum of e^(-nc / 2) (nc / 2)^j /
            /// j! I_x(alpha + j, beta) over j.
            /// </summary>
            public static double CDF(double alpha, double beta, double nc, double x)
            {
                //basic setup
                double eps = Functions.EPS;
                int itMax = 500;
                // A zero noncentrality is allowed and takes the central shortcut; only negative
                // values throw.
                if (alpha <= 0 || beta <= 0 || nc < 0)
                    throw new Exception("Parameters must be positive.");

                //cdf for alpha beta without offset parameter
                double v = CDF(alpha, beta, x);
                //check case that offset parameter is zero
                double d;
                double nc2 = nc;
                if (nc2 == 0)
                    d = v;
                else
                {
                    //intialise the summation
                    double w = Math.Pow(x, alpha) *
                        Math.Pow(1 - x, beta) / NStat.Beta(alpha, beta) / alpha;
                    // Halves nc, so the Poisson weights use mean nc / 2; for nc 2 the first weight
                    // q is e^-1, about 0.368.
                    nc2 *= 0.5;
                    double q = Math.Exp(-nc2);
                    // help is the Poisson mass not yet added, so help (v - w) bounds what the
                    // remaining terms could still contribute.
                    double help = 1 - q;
                    d = q * v;
                    int j = 0;


                    //repeat
                    do
                    {
                        j++;
                        v -= w;
                        w *= x * (alpha + beta + j - 1) / (alpha + j);
                        q *= nc2 / j;
                        help -= q;
                        d += q * v;
                    }
                    while ((help * (v - w)) >= eps && j <= itMax); //no more than 500
                    // j only goes past itMax when the bound was never met within that many terms.
                    if (j > itMax)
                        throw new Exception("Convergence failure.");
                }

                return d;
            }

            public override double CDF(double x)
            {
                // The support ends are answered directly, so the static CDF only sees x strictly
                // inside (0, 1).
                if (x <= MinValue)
                    return 0;
                if (x >= MaxValue)
                    return 1;
                else
                    return CDF(alpha, beta, x);

            }



            public override double MinValue
            { get { return 0; } }

            public override double MaxValue
            { get { return 1; } }

            /// <summary>
            /// Standard construction: A / (A + B) with A from Gamma(alpha, 1) and B from
            /// Gamma(beta, 1) follows Beta(alpha, beta).
            /// </summary>
            public override double[] NextArray(int n)
            {
                double[] d = new double[n];
                //generate with gammas.
                double[] ga = gammaA.NextArray(n);
                double[] gb = gammaB.NextArray(n);

                for (int i = 0; i < d.Length; i++)
                {
                    double A = ga[i];
                    double B = gb[i];
                    d[i] = A / (A + B);
                }

                return d;
            }

            public override double Quantile(double p)
            {
                if (p <= 0)
                    return MinValue;
                else if (p >= 1)
                    return MaxValue;
                else
                {
                    // Newton iteration started at the mean, with each step (CDF - p) / PDF.
                    double x0 = Mean;
                    double diff = 1;                    // difference between approximations
                    // The tolerance scales with max(x0, 1), so it never drops below 256 EPS.
                    while (Math.Abs(diff) > 256 * Functions.EPS * Math.Max(x0, 1))
                    {
                        double val = this.CDF(x0);
                        double den = PDF(x0);
                        // A zero density is replaced by EPS, so the step stays finite, although it
                        // can then be very large.
                        if (den == 0)
                            den = Functions.EPS;

                        diff = (val - p) / den;
                        x0 -= diff;
                        // A step that makes x0 negative is replaced by half the previous estimate,
                        // e.g. a previous x0 of 0.1 and diff 0.3 give -0.2, which becomes 0.05.
                        x0 += (diff - x0) / 2 * (x0 < 0 ? 1 : 0);
                    }

                    return x0;
                }
            }
        }

        #endregion Beta

        #region ChiSquare

        /// <summary>
        /// Chi-square with df degrees of freedom, represented as Gamma(df / 2, 2); every statistic
        /// and the sampler are passed on to that gamma.
        /// </summary>
        public class ChiSquare : ContinousDistribution
        {
            private double df;
            private Gamma gamma;

            public double DF { get { return df; } }

            public ChiSquare(double df)
            {
                if (df <= 0)
                    throw new Exception("Invalid parameters for Distributions.ChiSquare distribution.");
                this.df = df;
                // For example df 4 gives Gamma(2, 2), with mean 4 and variance 8.
                gamma = new Gamma(df / 2, 2.0);
            }

            public override string Name
            { get { return "Distributions.ChiSquare(" + df + ")"; } }

            public override double Mean
            {
                get { return gamma.Mean; }
            }

            public override double Variance
            {
                get { return gamma.Variance; }
            }

            public override double LogPDF(double x)
            { return gamma.LogPDF(x); }

            public override double CDF(double x)
            { return gamma.CDF(x); }


            /// <summary>
            /// This is never negative.
            /// </summary>
            public override double MinValue
            { get { return 0; } }

            public override double MaxValue
            { get { return Double.PositiveInfinity; } }

            public override double[] NextArray(int n)
            { return gamma.NextArray(n); }

            public static double PValue(double statistic, double df)
            {
                // Upper-tail probability: 1 minus the incomplete gamma with shape df / 2 at
                // statistic / 2, found without building an instance.
                return 1 - NStat.GammaIncomplete(df / 2.0, statistic / 2.0);
            }


        }//ChiSquare

        #endregion ChiSquare

        #region NoncentralChiSquare

        public class NoncentralChiSquare : ContinousDistribution
        {
            private double nc;
            private double df;

            public double NC { get { return nc; } }
            public double DF { get { return df; } }

            #region constants

            /// <summary>
            /// Tolerance and iteration cap for the tail of CDF's series; CDF throws when the bound
            /// is still above convBound.
            /// </summary>
            private static readonly double convBound = 0.000000005;
            private static readonly int itMax = 100;

            #endregion constants

            public NoncentralChiSquare(double df, double nc)
            {
                if (df <= 0 || nc < 0)
                    throw new Exception("Invalid parameters for Distributions.ChiSquare distribution.");
                // Parameters are stored as given; a df of 1 is changed later by NextArray.
                this.df = df;
                this.nc = nc;
            }

            public override string Name
            { get { return "Distributions.ChiSquare(" + df + "," + nc + ")"; } }

            public override double Mean
            {
                get { return nc + df; }
            }

            public override double Variance
            {
                // 2(df + 2 nc), e.g. df 3 and nc 1 give 10, with a mean of 4.
                get { return 2 * (2 * nc + df); }
            }

            public override double LogPDF(double x)
            {
                throw new Exception("method to be implemented.");
            }

            /// <summary>
            /// Distribution function returns 0.
            /// </summary>
            public override double MinValue
            { get { return 0; } }

            public override double MaxValue
            { get { return Double.PositiveInfinity; } }

            public override double[] NextArray(int n)
            {
                // ChiSquare(df - 1) would reject zero, so a df of exactly 1 is nudged up; the
                // field itself changes, so later Name, Mean and CDF calls see the nudged value. A
                // df below 1 makes the ChiSquare constructor throw.
                if (df == 1)
                    df = 1.0 + 0.00000001;

                //separate into two easy distributions.
                Distributions.ChiSquare cs = new Distributions.ChiSquare(df - 1);
                Normal n2 = new Normal(Math.Sqrt(nc), 1);


                double[] d = new double[n];
                double[] x = cs.NextArray(n);
                double[] y = n2.NextArray(n);

                for (int i = 0; i < n; i++)
                    d[i] = x[i] + Functions.Square(y[i]);

                return d;
            }


            public override double CDF(double d)
            {
                //boundaries
                if (d <= 0)
                    return MinValue;
                else if (d >= MaxValue)
                    return 1;
                else
                {
                    // Poisson mixture: x is the Poisson weight for mean nc / 2 at index j, s is
                    // the running sum of those weights, and u is the current term of the central
                    // chi-square series at d.
                    double lambda = nc / 2.0;


                    //inital setup
                    int j = 1;// loop counter to be used after while loop ends
                    double x = Math.Exp(-lambda);//poisson probability density function
                    double s = x;//sum of all pdfs to calculate conditional probability
                    double y = d / 2.0;
                    double v = df / 2.0;
                    // First series term (d / 2)^(df / 2) e^(-d / 2) / Gamma(df / 2 + 1), with the
                    // gamma function taken as the exponential of its log.
                    double u = Math.Pow(y, v) * Math.Exp(-y) / Math.Exp(NStat.LogGamma(v + 1.0));//gamma function
                    double t = s * u;//total conditional probability
                    double r = t;

                    double w2;
                    // While df + 2j is at most d, the series terms are still growing, so they are
                    // added with no stopping test.
                    while (df + 2 * j <= d)
                    {
                        x = x * lambda / j;
                        s += x;
                        // Each step multiplies the term by d / (df + 2j), the ratio between
                        // successive series terms.
                        u = u * d / (df + 2.0 * j);
                        w2 = s * u;
                        r += w2;
                        j++;
                    }

                    //conv check add the rest of the sum to r
                    double y2 = u * d / (df + 2 * j - d);
                    while (y2 > convBound && j <= itMax)
                    {
                        x = x * lambda / j;
                        s += x;
                        u = u * d / (df + 2.0 * j);
                        double W = s * u;

                        r += W;
                        j++;

                        y2 = u * d / (df + 2 * j - d);
                    }


                    // Only the bound decides success; if the loop stopped at itMax with the bound
                    // still too large, an exception is thrown.
                    if (y2 > convBound)
                        throw new Exception("Algorithm failed to converge.");

                    return r;
                }//algorithm
            }

            /// <summary>
            /// Power of the chi-square test: the central critical value at 1 - alphaLevel, then the
            /// noncentral probability of exceeding it, e.g. alphaLevel 0.05 uses the 0.95 quantile.
            /// </summary>
            public static double Power(double df, double lambda, double alphaLevel)
            {
                double v1 = new Distributions.ChiSquare(df).Quantile(1 - alphaLevel);
                double v2 = new Distributions.NoncentralChiSquare(df, lambda).CDF(v1);
                return 1 - v2;
            }


        }//non centralchi square

        #endregion NoncentralChiSquare

        #region T

        /// <summary>
        /// t distribution with some degrees of freedom.
        /// </summary>
        public class T : ContinousDistribution
        {
            /// <summary>
            /// Degrees of freedom; normal and chiSquare feed the sampler, and beta is built on the
            /// first Quantile call.
            /// </summary>
            private double df;
            private Normal normal;
            private ChiSquare chiSquare;
            private double df_sqrt;
            private double log_c;

            private Distributions.Beta beta;
            /// <summary>
            /// Degrees of freedom.
            /// </summary>
            public double DF
            {
                get { return df; }
            }

            /// <summary>
            /// T distribution constructor
            /// </summary>
            /// <param name="df">Degrees of Freedom</param>
            public T(double df)
            {
                if (df <= 0)
                    throw new Exception("Invalid parameters for t-distribution.");
                this.df = df;
                //used repeatedly so is held
                normal = new Normal(0, 1);
                chiSquare = new ChiSquare(df);

                df_sqrt = Math.Sqrt(df);
                // Log normalizer log Gamma((df + 1) / 2) - log Gamma(df / 2) - 0.5 log(df pi), so
                // LogPDF only adds the x term.
                log_c = NStat.LogGamma((df + 1) / 2) - NStat.LogGamma(df / 2) - 0.5 * Math.Log(df * Math.PI);
            }

            public override string Name
            {
                get
                {
                    return "T(" + df + ")";
                }
            }


            public override double Mean
            {
                get { return 0; }
            }


            public override double Variance
            {
                get
                {
                    // df above 2 gives df / (df - 2), e.g. 5 / 3 for df 5; df in (1, 2] gives
                    // infinity; df at or below 1 gives NaN.
                    if (df > 2)
                        return df / (df - 2);
                    else if (df > 1)
                        return double.PositiveInfinity;
                    else
                        return double.NaN;
                }
            }


            public override double LogPDF(double x)
            {
                // -(df + 1) / 2 log(1 + x^2 / df) + log_c.
                return -0.5 * (df + 1) * Math.Log(1 + x * x / df) + log_c;
            }

            public override double CDF(double x)
            {
                // aa is the regularized incomplete beta at df / (df + x^2), which is the
                // two-tailed mass P(|T| > |x|).
                double aa = NStat.BetaIncomplete(df / 2, 0.5, df / (df + x * x));

                // lo is the CDF at |x|; for negative x the expression becomes 1 - lo. For x 0, aa
                // is 1 and the result is 0.5.
                double lo = 1 - aa / 2;
                return (lo + (1 - 2 * lo) * (x < 0 ? 1 : 0)); 
            }



            public static double PValue(double x, double df, AlternativeType alternative)
            {
                // p is the two-tailed probability, and each alternative picks half of it or its
                // complement according to the sign of x.
                double p = NStat.BetaIncomplete(df / 2, 0.5, df / (df + x * x));
                switch (alternative)
                {
                    // Auto returns P(T > x): p / 2 for positive x and 1 - p / 2 otherwise, the
                    // same values as Greater.
                    case AlternativeType.Auto:
                        if (x > 0)
                            return p / 2;
                        return 1 - p / 2;
                    case AlternativeType.TwoSided:
                        double y1 = 1 - p / 2;
                        double y2 = p / 2;
                        // min(2 - p, p), so the result is p except where rounding makes 2 - p
                        // smaller.
                        return Math.Min(y1 * 2, y2 * 2);
                    case AlternativeType.Less:
                        return x > 0 ? 1 - p / 2 : p / 2;
                    case AlternativeType.Greater:
                        return x > 0 ? p / 2 : 1 - p / 2;
                    default:
                        return p;
                }
            }

            /// <summary>
            /// Gives critical bounds of the standardized t statistic, not an interval on a data
            /// scale.
            /// </summary>
            public static DoublePair CI(double df, double ciLevel, AlternativeType alternative)
            {
                Distributions.T distrib = new Distributions.T(df);
                switch (alternative)
                {
                    case AlternativeType.TwoSided:
                        // For a level of 0.95, the 0.025 quantile is negative, and its mirror
                        // gives the symmetric upper bound.
                        double x = distrib.Quantile((1 - ciLevel) / 2.0);
                        return new DoublePair(x, -x);
                    case AlternativeType.Less:
                        double x2 = distrib.Quantile(ciLevel);
                        return new DoublePair(Double.NegativeInfinity, x2);
                    case AlternativeType.Greater:
                        double x3 = distrib.Quantile(1 - ciLevel);
                        return new DoublePair(x3, Double.PositiveInfinity);
                    default:
                        // Auto and any other value reach this branch and throw.
                        throw new Exception("Unknown alternative type.");
                }
            }

            public override double MinValue
            { get { return Double.NegativeInfinity; } }

            public override double MaxValue
            { get { return Double.PositiveInfinity; } }

            /// <summary>
            /// Finds quantiles of arbitrary t distribution using a beta density and cdf.
            /// </summary>
            /// <param name="p"></param>
            /// <returns></returns>
            public override double Quantile(double p)
            {
                if (p <= 0)
                    return MinValue;
                else if (p >= 1)
                    return MaxValue;
                else
                {
                    // Beta(1/2, df / 2) is created on first use and reused; it describes the
                    // distribution of T^2 / (df + T^2).
                    if (beta == null)
                        beta = new Distributions.Beta(0.5, df / 2);

                    // v folds p onto the upper half (v = 1 - p when p < 0.5), then becomes 2v - 1,
                    // the central mass P(|T| < t).
                    int mid = p < 0.5 ? 1 : 0; //whether p lies in the left tail
                    double v = p + (1 - 2 * p) * mid;
                    v = 1 - 2 * (1 - v);
                    double x = beta.Quantile(v); 
                    // Inverts x = t^2 / (df + t^2) to t^2 = x df / (1 - x); the root then takes
                    // the sign of the tail, so p 0.5 gives a v of 0 and a result of 0.
                    x = x * df / (1 - x);
                    
                    x = (1 - 2 * mid) * Math.Sqrt(x);
                    return x;
                }
            }

            /// <summary>
            /// Next array of random numbers.
            /// </summary>
            /// <param name="n"></param>
            /// <returns></returns>
            public override double[] NextArray(int n)
            {
                double[] d = new double[n];
                double[] x = normal.NextArray(n);
                double[] y = chiSquare.NextArray(n);

                // Standard construction: Z sqrt(df) / sqrt(chi-square) with independent draws.
                for (int i = 0; i < d.Length; i++)
                    d[i] = x[i] * df_sqrt / Math.Sqrt(y[i]);

                return d;
            }
        }

        #endregion T

        #region F

        /// <summary>
        /// F - distribution with given degrees of freedom.  
        /// </summary>
        public class F : ContinousDistribution
        {
            private double numDF;
            private double denomDF;

            private ChiSquare cs_num;
            private ChiSquare cs_denom;

            /// <summary>
            /// Log of B(n / 2, m / 2) n^(-n / 2) m^(-m / 2) for numerator df n and denominator df
            /// m; LogPDF subtracts it.
            /// </summary>
            private double log_c;

            /// <summary>
            /// Beta(n / 2, m / 2) created on the first Quantile call.
            /// </summary>
            private Beta beta;

            public double NumeratorDF
            { get { return numDF; } }

            public double DenominatorDF
            { get { return denomDF; } }

            public F(double numDF, double denomDF)
            {
                if (numDF <= 0 || denomDF <= 0)
                    throw new Exception("Invalid parameters for F-distribution.");
                this.numDF = numDF;
                this.denomDF = denomDF;
                cs_num = new ChiSquare(numDF);
                cs_denom = new ChiSquare(denomDF);
                //constant
                log_c = NStat.LogGamma(numDF * 0.5) + NStat.LogGamma(denomDF * 0.5) - NStat.LogGamma((numDF + denomDF) * 0.5) -
                    numDF * Math.Log(numDF) / 2 - denomDF * Math.Log(denomDF) / 2;
            }

            public override string Name
            { get { return "F(" + numDF + "," + denomDF + ")"; } }

            public override double Mean
            {
                get
                {
                    // m / (m - 2) for m above 2, e.g. 1.25 for m 10; otherwise NaN.
                    if (denomDF > 2)
                        return denomDF / (denomDF - 2);
                    else
                        return Double.NaN;
                }
            }

            public override double Variance
            {
                get
                {
                    // Defined only for a denominator df above 4; otherwise NaN.
                    if (denomDF > 4)
                        return 2 * denomDF * denomDF * (numDF + denomDF - 2) /
                               ((denomDF - 2) * (denomDF - 2) * numDF * (denomDF - 4));
                    else
                        return Double.NaN;
                }
            }

            public override double LogPDF(double x)
            {
                double df_num = numDF;
                double df_denom = denomDF;

                // (n / 2 - 1) log x - (n + m) / 2 log(m + n x) - log_c.
                return (df_num / 2 - 1) * Math.Log(x) -
                        (df_num + df_denom) * 0.5 * Math.Log(df_denom + df_num * x) -
                        log_c;
            }

            public override double CDF(double x)
            { return CDF(x, numDF, denomDF); }

            /// <summary>
            /// Static CDF wrapper method for inputting degrees of freedom.
            /// </summary>
            /// <param name="x"></param>
            /// <param name="numDF"></param>
            /// <param name="denomDF"></param>
            /// <returns></returns>
            public static double CDF(double x, double numDF, double denomDF)
            {
                if (x <= 0)
                    return 0; 
                else
                {
                    double val = Math.Max(x, 0);
                    // 1 - m / (n x + m) equals n x / (n x + m), the beta argument matching x; for
                    // n = m = 2 and x 1 it is 0.5, and Beta(1, 1) gives 0.5.
                    return Distributions.Beta.CDF(numDF / 2, denomDF / 2, 1 - denomDF / (numDF * val + denomDF));
                }
            }

            /// <summary>
            /// Upper tail probability of the F-distribution.
            /// Wrapper method.
            /// </summary>
            /// <param name="x"></param>
            /// <param name="numDF"></param>
            /// <param name="denomDF"></param>
            /// <returns></returns>
            public static double PValue(double x, double numDF, double denomDF)
            {
                // Non-positive x returns the whole mass, 1.
                if (x <= 0)
                    return 1;
                else
                {
                    double val = Math.Max(x, 0);
                    // Same mapping as CDF, but asks CDFPValue for the upper tail directly instead
                    // of taking 1 - CDF.
                    return Distributions.Beta.CDFPValue(numDF / 2, denomDF / 2, 1 - denomDF / (numDF * val + denomDF), true); //only diff from cdf
                }
            }

            /// <summary>
            /// F-distribution is never negative.
            /// </summary>
            public override double MinValue
            { get { return 0; } }

            public override double MaxValue
            { get { return Double.PositiveInfinity; } }

            public override double Quantile(double p)
            {
                // For a beta quantile u, inverting u = n x / (n x + m) gives x = u m / ((1 - u)
                // n); a p at or above 1 gives u 1 and, in double arithmetic, positive infinity.
                if (beta == null)
                    beta = new Distributions.Beta(numDF / 2, denomDF / 2);
                double val = beta.Quantile(p);
                return val * denomDF / ((1 - val) * numDF);
            }

            public override double[] NextArray(int n)
            {
                double[] d = new double[n];
                double[] csn = cs_num.NextArray(n);
                double[] csd = cs_denom.NextArray(n);

                // Ratio of the two chi-square draws, each divided by its degrees of freedom.
                for (int i = 0; i < d.Length; i++)
                    d[i] = csn[i] * denomDF / (csd[i] * numDF);

                return d;
            }
        }

        #endregion F

        #region NoncentralF

        public class NoncentralF : ContinousDistribution
        {
            private double numDF;
            private double denomDF;
            /// <summary>
            /// Noncentrality; its sign is not checked here, and the static PDF returns 0 for a
            /// negative value.
            /// </summary>
            private double nc;

            public double NumeratorDF { get { return numDF; } }
            public double DenominatorDF { get { return denomDF; } }
            public double NC { get { return nc; } } //noncentrality

            public NoncentralF(double numDF, double denomDF, double nc)
            {
                if (numDF <= 0 || denomDF <= 0)
                    throw new Exception("Invalid parameters for noncentral F-distribution.");
                this.numDF = numDF;
                this.denomDF = denomDF;
                this.nc = nc;
            }

            public override string Name
            { get { return "F(" + numDF + "," + denomDF + "," + nc + ")"; } }

            public override double Mean
            {
                // (1 + nc / n) m / (m - 2), with no guard on m here, unlike F.Mean.
                get { return (1 + nc / numDF) * denomDF / (denomDF - 2); }
            }

            public override double Variance
            {
                get
                {
                    return 2 * Functions.Square(denomDF / numDF) * (Functions.Square(numDF + nc) + (numDF + 2 * nc) *
                        (denomDF - 2)) /
                        (Functions.Square(denomDF - 2) * (denomDF - 4));
                }
            }

            /// <summary>
            /// Density of the noncentral F-distribution.
            /// </summary>
            /// <param name="numDF"></param>
            /// <param name="denomDF"></param>
            /// <param name="nc"></param>
            /// <param name="x"></param>
            /// <returns></returns>
            public static double PDF(double numDF, double denomDF, double nc, double x)
            {
                // A zero noncentrality delegates to the central F density.
                if (nc < 0)
                    return 0;
                else if (nc == 0)
                    return new F(numDF, denomDF).PDF(x);
                else
                {
                    double sum = 0;
                    // Integer part of nc; the series is not allowed to stop before this index,
                    // since terms can rise until about there.
                    int j2 = (int)nc;
                    double alpha = numDF;
                    double beta = denomDF;

                    //initial setup
                    double G1 = -nc / 2;

                    G1 += Math.Log(alpha / beta) * alpha / 2;
                    G1 += Math.Log(x) * (alpha / 2 - 1);
                    G1 -= Math.Log(1 + alpha * x / beta) * (alpha + beta) / 2;

                    G1 = Math.Exp(G1);
                    // G2 is the factor common to successive series terms, n x nc / (2m + 2n x).
                    double G2 = alpha * x * nc / (2 * beta + 2 * alpha * x);

                    double term2 = alpha / 2 + beta / 2 - 1;
                    double term3 = alpha / 2 - 1;

                    double G = 0;
                    int j = 0;
                    while (true)
                    {
                        //get the first case then repeat from there.                        
                        if (j == 0)
                            G = Math.Exp(-NStat.LogBeta(alpha / 2, beta / 2));
                        else
                            G *= G2 * (term2 + j)
 / (j * (term3 + j));

                        // Stops at the first term below EPS once j has reached j2; that term is
                        // not added.
                        if (G < Functions.EPS && j >= j2)
                            break;

                        // Allows up to 100 (j2 + 1) terms before treating the series as divergent.
                        if (j > 100 * (j2 + 1))
                            throw new Exception("Convergence failure.");

                        sum += G;
                        j++;
                    }//while loop

                    return sum * G1;
                }
            }

            public override double LogPDF(double x)
            {
                // Log of the series density, so a zero density gives negative infinity.
                return Math.Log(PDF(numDF, denomDF, nc, x));
            }

            public override double CDF(double x)
            {
                return CDF(numDF, denomDF, nc, x);
            }

            public static double CDF(double numDF, double denomDF, double nc, double x)
            {
                if (x <= 0)
                    return 0;
                else
                {
                    double xx = Math.Max(x, 0);
                    // Same mapping to a beta argument as the central F, passed to the noncentral
                    // beta CDF with the same nc.
                    return Distributions.Beta.CDF(numDF / 2, denomDF / 2, nc, 1 - denomDF / (numDF * xx + denomDF));
                }
            }

            public static double PValue(double numDF, double denomDF, double nc, double x)
            {
                // Complement of the CDF, so it inherits the convergence limits of the noncentral
                // beta series.
                return 1 - CDF(numDF, denomDF, nc, x);
            }

            public override double MinValue
            { get { return 0; } }

            public override double MaxValue
            { get { return Double.PositiveInfinity; } }

            public override double[] NextArray(int n)
            {
                double[] d = new double[n];
                // New component distributions are built on every call; the numerator is a
                // noncentral chi-square with n degrees of freedom and noncentrality nc.
                double[] csn = new NoncentralChiSquare(numDF, nc).NextArray(n);
                double[] csd = new ChiSquare(denomDF).NextArray(n);

                for (int i = 0; i < n; i++)
                    d[i] = csn[i] / numDF / (csd[i] / denomDF);

                return d;
            }

            /// <summary>
            /// Critical value of the central F at 1 - alphaLevel, then the probability that the
            /// noncentral F exceeds it.
            /// </summary>
            public static double Power(double dfa, double dfe, double lambda, double alphaLevel)
            {
                double v1 = new Distributions.F(dfa, dfe).Quantile(1 - alphaLevel);
                double v2 = new Distributions.NoncentralF(dfa, dfe, lambda).CDF(v1);
                return 1.0 - v2;
            }
        }

        #endregion NoncentralF

        #region Dirichlet

        public class Dirichlet
        {
            /// <summary>
            /// Concentration parameters, one per component; they are not checked here, but each is
            /// passed to a Gamma constructor, which throws on a non-positive value.
            /// </summary>
            double[] rs;

            Distributions.Gamma[] gammas;
            /// <summary>
            /// Log of Gamma(sum r) / product Gamma(r_i), the Dirichlet normalizer.
            /// </summary>
            double log_c; //for the pdf function

            public Dirichlet(double[] rs)
            {
                this.rs = rs;
                // One unit-scale Gamma(r_i, 1) per component, used by Next.
                gammas = new Distributions.Gamma[rs.Length];

                //create gammas using r[i]
                for (int i = 0; i < rs.Length; i++)
                    gammas[i] = new Gamma(rs[i], 1);

                //initial setup
                double r_sum = Functions.Sum(rs);
                log_c = NStat.LogGamma(r_sum);

                //gamma f value
                for (int i = 0; i < rs.Length; i++)
                    log_c -= NStat.LogGamma(rs[i]);
            }

            /// <summary>
            /// The density is taken at the proportions of the counts.
            /// </summary>
            public double LogPDF(int[] counts)
            {
                double sum = 0;
                // Total is a double, so counts[i] / total is a floating proportion and not an
                // integer division; a zero count gives log 0, which is negative infinity.
                double total = Functions.Sum(counts);
                // Loops over rs, so counts must have at least as many entries as rs.
                for (int i = 0; i < rs.Length; i++)
                    sum += (rs[i] - 1) * Math.Log(counts[i] / total);
                return sum + log_c;
            }

            public double[] Next()
            {
                double[] x = new double[rs.Length];
                // Draws one gamma value per component into x, hands the same array to
                // Functions.ToFrequency, and returns that array object.
                for (int i = 0; i < x.Length; i++)
                    x[i] = gammas[i].NextArray(1)[0];
                Functions.ToFrequency(x);
                return x;
            }
        }
        #endregion dirichlet
    }
}

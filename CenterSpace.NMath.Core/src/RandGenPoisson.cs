using System;

namespace CenterSpace.NMath.Core {

    /// <summary>
    /// <c>RandGenPoisson</c> generates Poisson deviates.  
    /// </summary>
    /// <remarks>
    /// <para>You either directly set the desired mean using the <see cref="Mean"/> property 
    /// or specify the mean via the non-default constructor.  The Poisson distribution 
    /// is the probability distribution of the number of events occurring in a fixed 
    /// amount of time, space or volume when these events occur with a known average rate. 
    /// The probability that there will be exactly <c>k</c> occurrences (where <c>k</c> 
    /// is a non-negative integer) is<blockquote>
    /// <paragraph align="center">Pr(X == k) = (mean^k/k!) exp(-mean)</paragraph>
    /// </blockquote></para>
    /// <para>This method uses the algorithms described on pages 289-290 of
    /// Numerical Recipes.</para>
    /// <para>Here's an example:<blockquote>
    /// <code>RandGenPoisson rand = new RandGenPoisson(2.0);
    /// DoubleVector v = new DoubleVector(1000);
    /// for (int i = 0; i &lt; v.Length; i++)
    ///   v[i] = rand.Next();</code></blockquote></para>
    /// </remarks>
    public class RandGenPoisson : RandomNumberGenerator {

        /// <summary>
        /// Only set by the parameterless constructor; the constructors that take an external
        /// generator leave it null and rely on the rand_ passed to the base.
        /// </summary>
        private RandGenMTwist defaultRand_;

        private double alxm_;
        private double mean_ = 1.0;
        private double g_ = 0.0;
        private double sq_ = 0.0;
        /// <summary>
        /// Cache key for g_, sq_ and alxm_. Its starting value of -1.0 differs from any mean, so
        /// the first call to Next always fills the cache.
        /// </summary>
        private double oldm_ = -1.0;

        #region Constructors

        /// <summary>
        /// Constructs a poisson deviate generator.  The mean value defaults
        /// to 1.0.
        /// </summary>
        public RandGenPoisson()
            : base() {
            defaultRand_ = new RandGenMTwist();
            rand_ = new UniformRandomNumber(defaultRand_.NextDouble);
        }

        /// <summary>
        /// Constructs a poisson deviate generator.
        /// </summary>
        /// <param name="mean">The mean value.</param>
        public RandGenPoisson(double mean) : this() {
            mean_ = mean;
        }

        /// <summary>
        /// Constructs a poisson deviate generator.  The mean value defaults
        /// to 1.0.
        /// </summary>
        /// <param name="rand">An external uniform random number generator.
        /// </param>
        public RandGenPoisson(UniformRandomNumber rand)
            : base(rand) {
        }

        /// <summary>
        /// Constructs a poisson deviate generator.
        /// </summary>
        /// <param name="mean">The mean value.</param>
        /// <param name="rand">An external uniform random number generator.
        /// </param>
        public RandGenPoisson(double mean, UniformRandomNumber rand)
            : base(rand) {
            mean_ = mean;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The mean Mean value used to generate the deviates.  Also 
        ///		known as the "expected value".
        /// </summary>
        public double Mean {
            get {
                return mean_;
            }
            set {
                mean_ = value;
            }
        }

        /// <summary>
        /// Returns the next Poisson deviate.
        /// </summary>
        /// <returns></returns>
        public double Next() {
            double em, t, y;
            // Below a mean of 12, uniforms are multiplied until the product falls to exp(-mean) or
            // below. The loop runs about mean + 1 times, so this branch is only cheap for small
            // means.
            if (mean_ < 12.0) {
                if (mean_ != oldm_) {
                    oldm_ = mean_;
                    g_ = Math.Exp(-mean_);
                }
                // em starts at -1 because the do-loop increments it before the first test. For
                // example, if the first uniform already brings t to g_ or below, the result is 0.
                em = -1.0;
                t = 1.0;
                do {
                    ++em;
                    t *= rand_();
                } while (t > g_);
            } else {
                // The same cache is shared by both branches. If the mean moves across 12 and then
                // back with the same value, oldm_ still matches while g_ holds the other branch's
                // quantity. For that reason, a branch switch always comes with a changed mean_ in
                // practice only if callers change Mean between draws.
                if (mean_ != oldm_) {
                    oldm_ = mean_;
                    sq_ = Math.Sqrt(2.0 * mean_);
                    alxm_ = Math.Log(mean_);
                    // g_ here is the log of mean^mean / mean!, the log-density at the mean. It is
                    // used to scale the acceptance ratio below.
                    g_ = mean_ * alxm_ - NMathFunctions.GammaLn(mean_ + 1.0);
                }
                do {
                    do {
                        // The tangent of pi times a uniform gives a Cauchy (Lorentzian) deviate.
                        // That deviate is the comparison function for rejection sampling.
                        y = Math.Tan(Math.PI * rand_());
                        em = sq_ * y + mean_;
                    } while (em < 0.0);
                    // Flooring maps the continuous candidate onto the integer k that is tested for
                    // acceptance.
                    em = Math.Floor(em);
                    // t is the ratio of the Poisson density at em to the Lorentzian envelope. The
                    // factor 0.9 keeps the ratio below 1 so the rejection test is valid.
                    t = 0.9 * (1.0 + y * y) * Math.Exp(em * alxm_ - NMathFunctions.GammaLn(em + 1.0) - g_);
                } while (rand_() > t);
            }
            // The result is always a non-negative whole number held in a double.
            return em;
        }

        /// <summary>
        /// Returns a random number <c>N</c> generated using Poisson distribution parameters, 
        /// and a Poisson probability distribution density <c>f(x)</c> where:
        /// <blockquote>
        /// <paragraph align="center"><img src="images/poisson.jpg"></paragraph></blockquote>
        /// </summary>
        /// <returns></returns>
        public override double NextDouble() {
            return Next();
        }

        /// <summary>
        /// Fills an array with Poisson deviates cast to floats.
        /// </summary>
        /// <param name="v">The array to fill.</param>
        public override void Fill(float[] v) {
            // Each element costs one full Next call. There is no batch shortcut, so an empty array
            // is simply left untouched.
            for (int i = 0; i < v.Length; i++) v[i] = (float)Next();
        }

        /// <summary>
        /// Fills an array with Poisson deviates.
        /// </summary>
        /// <param name="v">The array to fill.</param>
        public override void Fill(double[] v) {
            for (int i = 0; i < v.Length; i++) v[i] = Next();
        }
        #endregion //Methods

    } //RandGenPoisson
}

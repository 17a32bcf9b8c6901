using System;

namespace CenterSpace.NMath.Core {

    /// <summary>
    /// <c>RandGenTriangular</c> generates triangularly distributed deviates. 
    /// </summary>
    /// <remarks>
    /// <para>You specify the lower and upper bounds.  You specify the mode directly 
    /// either via the <see cref="SetParameters"/> method or specify them via 
    /// the non-default constructors.  The density of the triangular distribution 
    /// rises linearly from the lower bound to the mode and falls linearly from 
    /// the mode to the upper bound. The density function for <c>X</c> is:
    /// <blockquote>
    /// <paragraph align="center"><img src="images/triangular.jpg"></paragraph></blockquote></para>
    /// <note type="note">Triangularly distributed deviates can also be used as a simple 
    /// type of error distribution in a Monte Carlo simulation.</note>
    /// </remarks>
    public class RandGenTriangular : RandomNumberGenerator {
        /// <summary>
        /// Only the parameterless constructor and the constructors chained to it create this; the
        /// constructor that takes only an external generator leaves it null.
        /// </summary>
        private RandGenMTwist defaultRand_;

        private double lowerBound_ = -1.0;
        private double upperBound_ = 1.0;
        private double mode_ = 0.0;

        /// <summary>
        /// This is the mode standardized to [0, 1]: (mode - lb) / range. The defaults -1, 1 and 0
        /// give 0.5.
        /// </summary>
        private double modeStd_ = 0.5;
        /// <summary>
        /// Cached ub - lb so that Next does a single multiply. SetParameters guarantees the value
        /// is positive.
        /// </summary>
        private double range_ = 2.0;

        #region Construction

        /// <summary>
        /// Constructs a triangular deviate generator.
        /// </summary>
        public RandGenTriangular() : 
            base() {
                defaultRand_ = new RandGenMTwist();
                rand_ = new UniformRandomNumber(defaultRand_.NextDouble);
        }

        /// <summary>
        /// Constructs a triangular deviate generator with distribution 
        /// parameters given by lower bound <paramref name="lb"/>, upper bound 
        /// <paramref name="ub"/>, and mode <paramref name="m"/>.
        /// </summary>
        /// <param name="lb">The lower bound.</param>
        /// <param name="ub">The upper bound.</param>
        /// <param name="m">The mode.</param>
        public RandGenTriangular(double lb, double ub, double m) : this() {
            SetParameters(lb, ub, m);
        }

        /// <summary>
        /// Constructs a triangular deviate generator.
        /// </summary>
        /// <param name="rand">An external uniform random number generator.
        /// </param>
        public RandGenTriangular(UniformRandomNumber rand) : base(rand) { }

        /// <summary>
        /// Constructs a triangular deviate generator with distribution 
        /// parameters given by lower bound <paramref name="lb"/>, upper bound 
        /// <paramref name="ub"/>, and mode <paramref name="m"/>. 
        /// </summary> 
        /// <param name="lb">The lower bound.</param> 
        /// <param name="ub">The upper bound.</param> 
        /// <param name="m">The mode.</param> 
        /// <param name="rand">An external uniform random number generator.
        /// </param> 
        public RandGenTriangular(double lb, double ub, double m, UniformRandomNumber rand)
            : this(lb, ub, m) {
            // The this(...) chain has already installed a default twister. That twister is
            // replaced here, so it is built but never used for draws.
            rand_ = rand;
        }
        #endregion //Construction

        #region Methods

        /// <summary>
        /// Lower bound for the deviates.
        /// </summary>
        public double LowerBound {
            get { return lowerBound_; }
        }

        /// <summary>
        /// Upper bound for the deviates.
        /// </summary>
        public double UpperBound {
            get { return upperBound_; }
        }

        /// <summary>
        /// Mode for the deviates.
        /// </summary>
        public double Mode {
            get { return mode_; }
        }

        /// <summary>
        /// Sets the parameters that determine the deviate distribution.
        /// </summary>
        /// <param name="lb">The lower bound.</param>
        /// <param name="ub">The upper bound.</param>
        /// <param name="m">The mode.</param>
        public void SetParameters(double lb, double ub, double m) {
            // Distinctness is checked before the swap so that it covers both orders. Because all
            // three values must differ, the mode can never sit on a bound, even though the range
            // test below would allow it.
            if (ub == lb || ub == m || m == lb) {
                string s =
                    String.Format("Lower bound, {0}, upper bound, {1}, and mode, {2}, must all be distinct.",
                                  lb, ub, m);
                throw new InvalidArgumentException(s);
            }
            // Bounds may be given in either order. They are normalized so that range_ is positive.
            if (ub < lb) {
                double tmp = ub;
                ub = lb;
                lb = tmp;
            }
            // This check runs after the swap, so it compares against the normalized bounds.
            if (m < lb || m > ub) {
                string s =
                    String.Format("Mode, {0}, must be between the lower bound, {1}, and the upper bound, {2}.",
                                  m, lb, ub);
                throw new InvalidArgumentException(s);
            }
            lowerBound_ = lb;
            upperBound_ = ub;
            mode_ = m;
            range_ = upperBound_ - lowerBound_;
            // Example: lb = 0, ub = 4, m = 1 gives range_ = 4 and modeStd_ = 0.25.
            modeStd_ = (mode_ - lowerBound_) / range_;
        }

        /// <summary>
        /// Returns the next triangularly distributed deviate.
        /// </summary>
        /// <returns></returns>
        public double Next() {
            // do one sample inversion of the cumulative distribution 
            // function with the given lower bound, upper bound and mode
            double u = rand_();
            // With the example parameters (modeStd_ = 0.25), u = 0.25 gives k = sqrt(0.0625) =
            // 0.25, which lands exactly on the mode 1.0.
            double k;   // standardized deviate in [0, 1]
            // modeStd_ is also the CDF value at the mode. Uniforms at or below it come from the
            // rising side of the triangle, and those above come from the falling side.
            if (u <= modeStd_) // Compare with CDF at u with CDF at mode value
                k = Math.Sqrt(modeStd_ * u);
            else
                k = 1 - Math.Sqrt((1 - modeStd_) * (1 - u));
            // This maps k from [0, 1] back onto [lowerBound_, upperBound_].
            return lowerBound_ + range_ * k;
        }

        /// <summary>
        /// Returns the next triangularly distributed deviate.
        /// </summary>
        /// <returns></returns>
        public override double NextDouble() {
            return Next();
        }

        /// <summary>
        /// Fills an array with triangularly distributed deviates cast to floats.
        /// </summary>
        /// <param name="v">The array to fill.</param>
        public override void Fill(float[] v) {
            for (int i = 0; i < v.Length; i++)
                v[i] = (float)Next();
        }

        /// <summary>
        /// Fills an array with triangularly distributed deviates.
        /// </summary>
        /// <param name="v">The array to fill.</param>
        public override void Fill(double[] v) {
            for (int i = 0; i < v.Length; i++)
                v[i] = Next();
        }
        #endregion //Methods

    } //RandGenTriangular
}

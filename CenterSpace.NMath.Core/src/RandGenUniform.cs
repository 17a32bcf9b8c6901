using System;

namespace CenterSpace.NMath.Core {

    /// <summary>
    /// <c>RandGenUniform</c> generates uniformly distributed deviates.
    /// </summary>
    /// <remarks>
    /// <para>The default distribution is uniform over the interval [0,1). Use the 
    /// <see cref="SetRange"/> method to specify the lower and upper 
    /// bounds of the interval. Here's an example:<blockquote>
    /// <code>RandGenUniform rand = new RandGenUniform(-1.0, 1.0);
    /// DoubleVector v = new DoubleVector(1000);
    /// for (int i = 0; i &lt; v.Length; i++)
    ///   v[i] = rand.Next();</code></blockquote></para>
    /// </remarks>
    public class RandGenUniform : RandomNumberGenerator {
        /// <summary>
        /// Only set by the parameterless constructor chain; the constructor that takes only an
        /// external generator leaves it null.
        /// </summary>
        private RandGenMTwist defaultRand_;

        private double lowerBound_ = 0.0;
        private double upperBound_ = 1.0;

        /// <summary>
        /// Cached upper minus lower bound, kept in step by every setter so Next does not recompute
        /// it.
        /// </summary>
        private double intervalLength_ = 1.0;

        #region Construction

        /// <summary>
        /// Constructs a uniform deviate generator.  The interval defaults to [0,1).
        /// </summary>
        public RandGenUniform()
            : base() {
                defaultRand_ = new RandGenMTwist();
                rand_ = new UniformRandomNumber(defaultRand_.NextDouble);
        }

        /// <summary>
        /// Constructs a uniform deviate generator.  The interval is determined by <c>lowerBound</c> 
        /// and <c>upperBound</c>.  These parameters can be specified in either order
        /// </summary>
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="upperBound">The upper bound.</param>
        public RandGenUniform(double lowerBound, double upperBound) : this() {
            SetRange(lowerBound, upperBound);
        }

        /// <summary>
        /// Constructs a uniform deviate generator in the given interval.
        /// </summary>
        /// <param name="interval"></param>
        public RandGenUniform(Interval interval)
            : this(interval.Min, interval.Max) {
        }

        /// <summary>
        /// Constructs a uniform deviate generator.  The interval defaults to [0,1).
        /// </summary>
        /// <param name="rand">An external uniform random number generator.
        /// </param>
        public RandGenUniform(UniformRandomNumber rand)
            : base(rand) {
        }

        /// <summary>
        /// Constructs a uniform deviate generator.  The interval is determined by <c>lowerBound</c> 
        /// and <c>upperBound</c>.  These parameters can be specified in either order
        /// </summary>
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="upperBound">The upper bound.</param>
        /// <param name="rand">An external uniform random number generator.
        /// </param>
        public RandGenUniform(double lowerBound, double upperBound,
                              UniformRandomNumber rand)
            : this(lowerBound, upperBound) {
            // This replaces the twister that the this(...) chain installed.
            rand_ = rand;
        }
        #endregion //Construction

        #region Methods

        /// <summary>
        /// The lower bound for the deviates.
        /// </summary>
        public double LowerBound {
            get { return lowerBound_; }
            set {
                // If the new lower bound exceeds the current upper bound, the two swap roles. The
                // old upper becomes the lower, so the interval stays ordered. Equal values are
                // accepted here, which leaves a zero-length interval.
                if (value > upperBound_) {
                    double tmp = upperBound_;
                    upperBound_ = value;
                    lowerBound_ = tmp;
                } else {
                    lowerBound_ = value;
                }
                intervalLength_ = upperBound_ - lowerBound_;
            }
        }

        /// <summary>
        /// The upper bound for the deviates.
        /// </summary>
        public double UpperBound {
            get { return upperBound_; }
            set {
                // This mirrors the LowerBound setter. A value at or below the lower bound becomes
                // the new lower bound, and the old lower becomes the upper.
                if (value > lowerBound_) {
                    upperBound_ = value;
                } else {
                    double tmp = lowerBound_;
                    lowerBound_ = value;
                    upperBound_ = tmp;
                }
                intervalLength_ = upperBound_ - lowerBound_;
            }
        }

        /// <summary>
        /// Sets the interval for the uniformly distributed 
        /// deviates. The interval is determined by <c>lowerBound</c> 
        /// and <c>upperBound</c>.  These parameters can be specified in either order
        /// </summary>
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="upperBound">The upper bound.</param>
        public void SetRange(double lowerBound, double upperBound) {
            // Unlike the property setters, SetRange rejects equal bounds.
            if (lowerBound < upperBound) {
                lowerBound_ = lowerBound;
                upperBound_ = upperBound;
            } else if (upperBound < lowerBound) {
                lowerBound_ = upperBound;
                upperBound_ = lowerBound;
            } else
                throw new InvalidArgumentException("Upper and lower bounds for uniform deviates" +
                                                   " are equal.");
            intervalLength_ = upperBound_ - lowerBound_;
        }

        /// <summary>
        /// Returns the next uniform deviate.
        /// </summary>
        /// <returns></returns>
        public double Next() {
            // Avoid the multiplication if the interval length is 1
            double r =
                intervalLength_ == 1.0 ?
                rand_() + lowerBound_ : intervalLength_*rand_() + lowerBound_;

            // Rounding in length * u + lower can land just outside the bounds. Clamping keeps
            // every result in [lowerBound_, upperBound_], which matches the closed interval stated
            // for NextDouble.
            if (r > upperBound_)
                return upperBound_;
            else if (r < lowerBound_)
                return lowerBound_;
            else
                return r;
        }

        /// <summary>
        /// Returns a random number <c>U</c> uniformly distributed in the interval 
        /// given by the lower and upper bounds, <c>lowerBound &lt;= U &lt;= upperBound</c>.
        /// </summary>
        /// <returns></returns>
        public override double NextDouble() {
            return Next();
        }

        /// <summary>
        /// Fills an array with uniformly distributed deviates cast to floats.
        /// </summary>
        /// <param name="v">The array to fill.</param>
        public override void Fill(float[] v) {
            for (int i = 0; i < v.Length; i++)
                v[i] = (float)Next();
        }


        /// <summary>
        /// Fills an array with uniformly distributed deviates.
        /// </summary>
        /// <param name="v">The array to fill.</param>
        public override void Fill(double[] v) {
            for (int i = 0; i < v.Length; i++) 
                v[i] = Next();
        }
        #endregion //Methods

    } //RandGenUniform
}

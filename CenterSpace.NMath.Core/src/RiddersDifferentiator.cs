using System;

namespace CenterSpace.NMath.Core {

    /// <summary>
    /// The <c>RiddersDifferentiator</c> differentiates a one variable function
    /// using Ridder's method.
    /// </summary>
    /// <remarks>
    /// <para>The algorithm iterates until the estimated error is less 
    /// than a specified tolerance or a maximum number of
    /// iterations is reached.  The tolerance specifies the desired
    /// accuracy of the approximation.</para>
    /// </remarks>
    public class RiddersDifferentiator : IDifferentiator {

        #region Static

        // ReSharper disable once InconsistentNaming
        private static double STEP_SIZE = 0.1;

        // ReSharper disable once InconsistentNaming
        private static int DEFAULT_MAX_ORDER = 30;

        // ReSharper disable once InconsistentNaming
        private static double DEFAULT_TOLERANCE = 1.0e-8;

        // ReSharper disable once InconsistentNaming
        private static double DECREASE = 1.4; // Reduce each step to 1/1.4

        // ReSharper disable once InconsistentNaming
        private static double DECREASE_SQUARED = DECREASE * DECREASE;

        // ReSharper disable once InconsistentNaming
        private static int SAFE = 2; // Check for convergence safety

        /// <summary>
        /// The default maximum order.
        /// </summary>
        public static int DefaultMaxOrder {
            get { return DEFAULT_MAX_ORDER; }
            // This changes the default for every differentiator constructed afterward. Existing
            // instances are unaffected.
            set { DEFAULT_MAX_ORDER = value; }
        }

        /// <summary>
        /// The default tolerance.
        /// </summary>
        public static double DefaultTolerance {
            get { return DEFAULT_TOLERANCE; }
            set { DEFAULT_TOLERANCE = value; }
        }
        #endregion //Static

        #region Construction

        /// <summary>
        /// Constructs a differentiator with the default tolerance and
        /// default maximum order.
        /// </summary>
        public RiddersDifferentiator()
            : this(DEFAULT_TOLERANCE) {
        }

        /// <summary>
        /// Constructs a differentiator with a given tolerance and default
        /// maximum order.
        /// </summary>
        /// <param name="tolerance">The requested tolerance</param>
        public RiddersDifferentiator(double tolerance) : this(tolerance, DEFAULT_MAX_ORDER) { }

        /// <summary>
        /// Constructs a RiddersDifferentiator.
        /// </summary>
        /// <param name="maximumOrder">Max allowable iterations</param>
        public RiddersDifferentiator(int maximumOrder) : this(DEFAULT_TOLERANCE, maximumOrder) { }

        /// <summary>
        /// Constructs a RiddersDifferentiator.
        /// </summary>
        /// <param name="tolerance">Accuracy of answer</param>
        /// <param name="maximumOrder">Max allowable iterations</param>
        public RiddersDifferentiator(double tolerance, int maximumOrder) {
            tolerance_ = tolerance;
            maximumOrder_ = maximumOrder;
            // Column i holds the estimate for the i-th step size, and row j holds its j-th
            // extrapolation, so only the upper triangle is used.
            tableau_ = new DoubleMatrix(maximumOrder_, maximumOrder_);
        }
        #endregion //Construction

        #region Fields

        // ReSharper disable once InconsistentNaming
        private int maximumOrder_; // The maximum order of iteration before we must quit

        // ReSharper disable once InconsistentNaming
        private double tolerance_; // The desired accuracy

        // ReSharper disable once InconsistentNaming
        private double errorEstimate_ = Double.NaN;

        // ReSharper disable once InconsistentNaming
        private int order_ = -1;

        // ReSharper disable once InconsistentNaming
        private DoubleMatrix tableau_ = null;
        #endregion //Fields

        #region Methods

        /// <summary>
        /// The maximum order for the differentiator.  If more that 
        /// these many steps are required to reach the desired
        /// accuracy, the differentiator fails.
        /// </summary>
        public int MaximumOrder {
            get { return maximumOrder_; }
            set {
                maximumOrder_ = value;
                // Resize is required because Differentiate indexes up to maximumOrder_ - 1 in both
                // dimensions.
                tableau_.Resize(maximumOrder_, maximumOrder_);
            }
        }

        /// <summary>
        /// The tolerance.
        /// </summary>
        /// <remarks>
        /// <para>The algorithm iterates until the estimated error
        /// is less than the tolerance or the maximum number of 
        /// iterations is reached.</para>
        /// </remarks>
        public double Tolerance {
            get { return tolerance_; }
            set { tolerance_ = value; }
        }

        /// <summary>
        /// The tableau (accumulated results matrix) for the 
        /// derivative estimates.   Available after a call to
        /// <see cref="Differentiate"/>.
        /// </summary>
        public DoubleMatrix Tableau {
            get {
                // order_ stays -1 until the loop has run at least once, so the property yields
                // null before then and when maximumOrder_ is 1 or less.
                if (order_ < 1)
                    return null;

                var range = new Slice(0, order_);
                return tableau_[range, range];
            }
        }

        /// <summary>
        /// The order of the differentiation (the number of improvements 
        /// performed).  Available after a call to <see cref="Differentiate"/>.
        /// </summary>
        public int Order {
            get { return order_; }
        }

        /// <summary>
        /// The error estimate calculated in the last differentiation.
        /// Available after a call to <see cref="Differentiate"/>.
        /// </summary>
        public double ErrorEstimate {
            get { return errorEstimate_; }
        }

        /// <summary>
        /// Tests whether the desired tolerance was met.
        /// </summary>
        public bool ToleranceMet {
            get { return errorEstimate_ <= tolerance_; }
        }

        /// <summary>
        /// Differentiates a one variable function.
        /// </summary>
        /// <param name="f">The function to differentiate.</param>
        /// <param name="x">The point at which to differentiate.</param>
        /// <returns>The differentiated number.</returns>
        public double Differentiate(OneVariableFunction f, double x) {
            double errt, fac;
            // The initial step is 0.1, divided by 1.4 on each iteration. With the defaults, the
            // last step is 0.1 / 1.4^29, roughly 6e-6.
            double design = STEP_SIZE;
            tableau_[0, 0] =
                (f.Function(x + design) - f.Function(x - design)) / (2.0 * design);
            double differential = tableau_[0, 0];
            // This starts at MaxValue so that the first extrapolated estimate is always accepted.
            errorEstimate_ = Double.MaxValue;

            for (int iteration = 1; iteration < maximumOrder_; iteration++) {
                // order_ is updated before any early return, so Tableau and Order reflect the
                // column reached.
                order_ = iteration + 1;
                design /= DECREASE;
                tableau_[0, iteration] =
                    (f.Function(x + design) - f.Function(x - design)) / (2.0 * design);

                fac = DECREASE_SQUARED;
                for (int j = 1; j <= iteration; j++) // loop over new row
                {
                    tableau_[j, iteration] =
                        (tableau_[j - 1, iteration] * fac - tableau_[j - 1, iteration - 1])
                        / (fac - 1.0);
                    fac = DECREASE_SQUARED * fac;
                    errt = Math.Max(Math.Abs(tableau_[j, iteration] - tableau_[j - 1, iteration]),
                                     Math.Abs(tableau_[j, iteration] - tableau_[j - 1, iteration - 1]));
                    // The differential keeps the extrapolation with the smallest error so far, not
                    // the latest one. It may come from an earlier column.
                    if (errt <= errorEstimate_) {
                        errorEstimate_ = errt;
                        differential = tableau_[j, iteration];
                    }
                }

                // A tolerance of zero or less disables early exit, so every order up to
                // maximumOrder_ - 1 is computed.
                if (tolerance_ <= 0) {	// do not check tolerance
                } else if (Math.Abs(tableau_[iteration, iteration] - tableau_[iteration - 1, iteration - 1]) > SAFE * errorEstimate_ ||
                           errorEstimate_ <= tolerance_) {
                    return differential; // If within tolerance, back we get.
                }
            }
            // This is reached when no exit condition fired. ToleranceMet reports whether the
            // returned estimate meets the tolerance.
            return differential;  // iteration fails if we get to this point.
        }
        #endregion //Methods

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this Ridder object.
        /// </summary>
        public object Clone() {
            // The clone uses the tolerance-only constructor with the default maximum order, then
            // copies the fields. The cloned tableau replaces the one that constructor allocated.
            var other = new RiddersDifferentiator(tolerance_);
            other.order_ = order_;
            other.errorEstimate_ = errorEstimate_;
            other.maximumOrder_ = maximumOrder_;
            other.tableau_ = (DoubleMatrix)tableau_.Clone();

            return other;
       }
        #endregion //ICloneable Members

    } // RiddersDifferentiator class
}

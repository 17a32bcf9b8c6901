using System;

namespace CenterSpace.NMath.Core {

    /// <summary>
    /// Evaluates the definite integral of a one variable function using
    /// the Romberg technique.
    /// </summary>
    /// <remarks>
    /// <para>The algorithm iterates until the error estimated by Romberg's
    /// method is less than the tolerance or a maximum number of
    /// iterations is reached.  The tolerance specifies the desired
    /// accuracy of the approximation.</para>
    /// </remarks>
    public class RombergIntegrator : IIntegrator {
        #region Static

        // ReSharper disable once InconsistentNaming
        private static int DEFAULT_MAX_ORDER = 20;

        // ReSharper disable once InconsistentNaming
        private static double DEFAULT_TOLERANCE = 1.0e-8;

        /// <summary>
        /// The default maximum order.
        /// </summary>
        public static int DefaultMaxOrder {
            get { return DEFAULT_MAX_ORDER; }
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
        /// Constructs an integrator with the default tolerance and
        /// default maximum order.
        /// </summary>
        public RombergIntegrator()
            : this(DEFAULT_TOLERANCE, DEFAULT_MAX_ORDER) {
        }

        /// <summary>
        /// Constructs a integrator with a given tolerance and default
        /// maximum order.
        /// </summary>
        /// <param name="tolerance">The requested tolerance.</param>
        public RombergIntegrator(double tolerance) : this(tolerance, DEFAULT_MAX_ORDER) { }

        /// <summary>
        /// Constructs a integrator with the maximum order.
        /// </summary>
        /// <param name="maximumOrder">The maximum order to perform.</param>
        public RombergIntegrator(int maximumOrder) : this(DEFAULT_TOLERANCE, maximumOrder) { }

        /// <summary>
        /// Constructs a integrator with the specified tolerance and
        /// maximum order.
        /// </summary>
        /// <param name="tolerance">The requested tolerance.</param>
        /// <param name="maximumOrder">The maximum order to perform.</param>
        public RombergIntegrator(double tolerance, int maximumOrder) {
            tolerance_ = tolerance;
            maximumOrder_ = maximumOrder;
            // The tableau is (maximumOrder_ + 1) square because Integrate fills rows 0 through
            // maximumOrder_.
            tableau_ = new DoubleMatrix(maximumOrder_ + 1, maximumOrder_ + 1);
        }
        #endregion //Construction

        #region Fields

        // ReSharper disable once InconsistentNaming
        private double errorEstimate_ = Double.NaN; // The error estimate from the integration

        // ReSharper disable once InconsistentNaming
        private int order_ = -1; // The order of iteration performed

        // ReSharper disable once InconsistentNaming
        private int maximumOrder_; // The maximum order of iteration before we must quit

        // ReSharper disable once InconsistentNaming
        private double tolerance_; // The desired accuracy

        // ReSharper disable once InconsistentNaming
        private DoubleMatrix tableau_ = null;
        #endregion //Fields

        #region Methods

        /// <summary>
        /// The maximum order for the integrator.  If more that 
        /// these many steps are required to reach the desired
        /// accuracy, the integrator fails.
        /// </summary>
        public int MaximumOrder {
            get { return maximumOrder_; }
            set {
                maximumOrder_ = value;
                // Integrate allocates a fresh tableau on each call, so this resize only matters
                // for Tableau and the estimates read before the next Integrate.
                tableau_.Resize(maximumOrder_ + 1, maximumOrder_ + 1);
            }
        }

        /// <summary>
        /// The tolerance.
        /// </summary>
        /// <remarks>
        /// <para>The algorithm iterates until the error estimated by Romberg's
        /// method is less than the tolerance or the maximum number of 
        /// iterations is reached.</para>
        /// </remarks>
        public double Tolerance {
            get { return tolerance_; }
            set { tolerance_ = value; }
        }

        /// <summary>
        /// The tableau (accumulated results matrix) for the 
        /// integration.  Available after a call to
        /// <see cref="Integrate"/>.
        /// </summary>
        public DoubleMatrix Tableau {
            get {
                if (order_ < 1)
                    return null;

                var range = new Slice(0, order_ + 1);
                return tableau_[range, range];
            }
        }

        /// <summary>
        /// The error estimate calculated in the last integration.
        /// Available after a call to <see cref="Integrate"/>.
        /// </summary>
        public double RombergErrorEstimate {
            get { return errorEstimate_; }
        }

        /// <summary>
        /// The order of the integration (the number of times
        /// the panels were halved).  Available after a call to <see cref="Integrate"/>.
        /// </summary>
        public int Order {
            get { return order_; }
        }

        /// <summary>
        /// The trapezoid rule estimate.
        /// </summary>
        public double TrapezoidEstimate {
            // tableau_[order_, 0] is the trapezoid value at the finest level reached. Before any
            // Integrate, order_ = -1 makes this an out-of-range index.
            get { return Estimate(0, order_); }
        }

        /// <summary>
        /// The Simpson's rule estimate
        /// </summary>
        public double SimpsonEstimate {
            // Column 1 is the first extrapolation of the trapezoid values, which equals Simpson's
            // rule.
            get { return Estimate(1, order_); }
        }

        /// <summary>
        /// The Romberg estimate.
        /// </summary>
        public double RombergEstimate {
            get { return tableau_[order_, order_]; }
        }

        /// <summary>
        /// Tests whether the desired tolerance was met.
        /// </summary>
        public bool ToleranceMet {
            get { return errorEstimate_ <= tolerance_; }
        }

        /// <summary>
        /// Integrates a one variable function.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="a">The lower end of the interval.</param>
        /// <param name="b">The upper end of the interval.</param>
        /// <returns>The definite integral of the function.</returns>
        public double Integrate(OneVariableFunction function, double a, double b) {
            var f = function.Function;

            int panels = 1;
            double last;
            double range = b - a;
            // Memory grows as 2^maximumOrder_ + 1 doubles. The default 20 allocates about a
            // million entries on every call, and values above 30 overflow the int.
            int maxPoints = (int)Math.Pow(2.0, (int)maximumOrder_); // Order is n; number of points is 2^n
            var functionValues = new DoubleVector(maxPoints + 1);
            functionValues[0] = f(a); // The endpoints
            functionValues[functionValues.Length - 1] = f(b);

            // Initial estimate for order 0
            tableau_ = new DoubleMatrix(maximumOrder_ + 1, maximumOrder_ + 1,
                                         Double.NaN);
            // The order-0 trapezoid uses a single panel: (b - a) times the average of f(a) and
            // f(b).
            tableau_[0, 0] = 0.5 * range * (functionValues[0] + functionValues[functionValues.Length - 1]);

            // Initial error estimate forces us to iterate at least once
            errorEstimate_ = Double.MaxValue;
            int i = 0; // The iteration order
            double s = tableau_[0, 0];
            int stepNum = maxPoints;
            DoubleVector aux;
            // One Range object is reused for both selections below, to avoid allocating a new one
            // on each iteration.
            var r = new Range(0, 1);
            while (errorEstimate_ > tolerance_ && i != maximumOrder_) {
                i++;
                panels <<= 1;    // Number of panels is 2^n, where n is the order
                range /= 2.0;
                stepNum /= 2;
                // The stride halves each order. At order i, the view picks every (2^max / 2^i)-th
                // stored value, which is 2^i + 1 points.
                r.Set(0, Position.End, stepNum);
                // aux is a view into functionValues, so points written here stay available to
                // later, finer orders.
                aux = functionValues[r]; // The points of the current order
                for (int k = 1; k <= panels; k++) {
                    // This re-evaluates all interior points, including those already stored from
                    // coarser orders. Only the endpoints are never recomputed.
                    aux[k] = f(a + k * range);
                }
                last = 0.5 * (aux[0] + aux[panels]);
                r.Set(1, panels - 1, 1);
                // The composite trapezoid sum is half the endpoints plus every interior point,
                // then multiplied by the panel width below.
                last += NMathFunctions.Sum(aux[r]);
                tableau_[i, 0] = range * last;
                double fac = 4.0;
                for (int k = 1; k <= i; k++, fac *= 4.0) {
                    // This is the Richardson step with factor 4^k. k = 1 gives Simpson's rule,
                    // which is (4T_fine - T_coarse) / 3.
                    tableau_[i, k] = (fac * tableau_[i, k - 1] - tableau_[i - 1, k - 1])
                                      / (fac - 1.0);
                }
                s = tableau_[i, i];
                var difference1 = Math.Abs(s - tableau_[i - 1, i - 1]);
                var difference2 = Math.Abs(s - tableau_[i, i - 1]);
                // The error is the larger of two changes: across diagonals, and from the last
                // extrapolation level.
                errorEstimate_ = difference1 > difference2 ? difference1 : difference2;
            } // end while
            // order_ is the last row filled. It equals maximumOrder_ when the tolerance was not
            // met.
            order_ = i;
            return s;
        }
        #endregion //Methods

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this Romberg Integrator object.
        /// </summary>
        public object Clone() {
            var other = new RombergIntegrator(tolerance_, maximumOrder_);
            other.errorEstimate_ = errorEstimate_;
            other.order_ = order_;
            // A deep copy keeps the clone's estimates independent of later integrations on this
            // object.
            other.tableau_ = (DoubleMatrix)tableau_.Clone();
            return other;
        }
        #endregion //ICloneable Members

        #region Utility Methods

        /// <summary>
        /// Returns value by order and panels
        /// </summary>
        /// <param name="order">The order of iteration.</param>
        /// <param name="panels">The number of panels.</param>
        /// <returns></returns>
        private double Estimate(int order, int panels) {
            // The arguments are swapped here: the row is the halving level, and the column is the
            // extrapolation order.
            return tableau_[panels, order];
        }

        #endregion //Utility Methods
    } // RombergIntegrator class
}

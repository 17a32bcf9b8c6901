using System;


namespace CenterSpace.NMath.Core {
    using index = System.Int32;

    /// <summary>Produces a continuous spline function of the form, y = f(x), from
    /// a list of <i>n</i> input (x<sub>i</sub>, y<sub>i</sub>) values.
    /// </summary>
    /// <remarks><para>Cubic spline interpolation is an alternative to the polynomial
    /// interpolation approach.
    /// However, the interpolation function over each subinterval is represented by
    /// a separate cubic polynomial.  That is, given <i>n</i> + 1 points ( x<sub>0</sub>,
    /// y<sub>0</sub> ), ... , ( x<sub>n</sub>, y<sub>n</sub> ), there are <i>n</i>
    /// polynomials with each polynomial having four constant coefficients.  Thus, the
    /// cubic spline has a total of <i>4n</i> degrees of freedom.   However, because the
    /// cubic spline must also satisfy additional constraints at the boundaries between
    /// the local interpolation points, there are actually only <i>4n-2</i> free degrees.
    /// To resolve this ambiguity you must specify two free parameters.  The result is
    /// a spline that is continuous in first and second derivatives, and which
    /// satisfies the boundary conditions.
    /// </para>
    /// <para> There are two different approaches to the determination of the
    /// missing degrees of freedom and the approach taken here depends upon
    /// whether the derivative or the second derivative is to be fixed at the end
    /// points.  To specify the first derivative at the end points, you should
    /// instantiate the the <i>clamped cubic</i> spline and use the its
    /// <see cref="ClampedCubicSpline.SetEndSlopes(double,double)"/> method.  If the
    /// second derivatives are to be specified at the end points, you should use the
    /// <i>natural cubic spline</i> class, and use its
    /// <see cref="NaturalCubicSpline.SetSecondDerivative"/> method. The problem with
    /// both <i>natural</i> and <i>clamped</i> cubic splines is that the end points
    /// are not necessarily what you might expect.  Use the
    /// <i>parabolically terminated cubic spline</i> if you want the end polynomials
    /// to be parabolic rather than cubic.
    /// </para>
    /// <para>For more information see Press, Teukolsky, Vetterling, and Flannery
    /// <i>Numerical Recipes in&nbsp;C</i>, Second Edition.  Cambridge University Press,
    /// 1992, pp. 113-127.</para>
    /// </remarks>
    public abstract class CubicSpline : TabulatedFunction {

        #region Constructors
        /// <summary>
        /// Instantiates a CubicSpline.
        /// </summary>
        /// <param name="x">A <see cref="DoubleVector"/> of
        /// positions of the independent variable values, in ascending order.</param>
        /// <param name="y">A <see cref="DoubleVector"/> of the dependent variable values.</param>
        public CubicSpline( DoubleVector x, DoubleVector y ) : base( x, y ) {
			// Replaces the delegate set by the base constructor so Evaluate dispatches to the
			// spline.
			function_ = new NMathFunctions.DoubleUnaryFunction( EvaluateWithCubicSpline );
        }

        /// <summary>
        /// Instantiates a CubicSpline.
        /// </summary>
        protected CubicSpline() {}
        #endregion

        #region Methods
        protected double EvaluateWithCubicSpline( double x ) {
            // Two and three points are handled separately because the clamped tridiagonal solve in
            // ProcessTabulatedValues only runs for four or more points.
            if( xi_.Length == 2 ) {
                return LinearInterpolation( x );
            } else if( xi_.Length == 3 ) {
                return ParabolicInterpolation( x );
            } else {
                index mid;

                // Initial upper and lower bounds are most extreme,
                // i.e., the entire index range.
                if( upperIndex_ - lowerIndex_ != 1 || upperIndex_ >= xi_.Length
                    || x < xi_[lowerIndex_] || x > xi_[upperIndex_] ) {
                    upperIndex_ = xi_.Length - 1;
                    lowerIndex_ = 0;

                    //  Bisection implementation...
                    while( upperIndex_ - lowerIndex_ > 1 ) {
                        // Bisection keeps xi_[lowerIndex_] <= x < xi_[upperIndex_] for interior x;
                        // points outside the table end in the first or last interval, so the cubic
                        // is extrapolated there.
                        mid = ( upperIndex_ + lowerIndex_ ) >> 1;
                        if( xi_[mid] > x )
                            upperIndex_ = mid;
                        else
                            lowerIndex_ = mid;
                    }
                }

                // h > 0 is guaranteed because the x values are strictly increasing.
                double h = xi_[upperIndex_] - xi_[lowerIndex_];
                double a, b;
                // a and b are the linear weights, with a + b = 1; at x = xi_[lowerIndex_], a = 1
                // and b = 0, so the cubic correction terms vanish and the node value is reproduced
                // exactly.
                a = ( xi_[upperIndex_] - x ) / h;
                b = ( x - xi_[lowerIndex_] ) / h;
                return a * yi_[lowerIndex_]
                       + b * yi_[upperIndex_]
                       + ( ( a * a * a - a ) * yDoublePrime_[lowerIndex_]
                           + ( b * b * b - b ) * yDoublePrime_[upperIndex_] )
                       * ( h * h ) / 6.0;
            }
        }
        #endregion

        #region Private and protected members
        /// <summary>
        /// Second derivatives at each node, computed by the subclass in ProcessTabulatedValues and
        /// used by the cubic term in EvaluateWithCubicSpline.
        /// </summary>
        protected DoubleVector yDoublePrime_;

        // Caching mechanism...
        // If there are only two points to be interpolated, then linear interploation
        // will be used.  If there are three, parabolic interpolation is carried out.
        // Otherwise, cubic or parabolic interpolation between all points may be carried
        // out with these splines.
        protected abstract double LinearInterpolation(double x);
        protected abstract double ParabolicInterpolation(double x);
        /// <summary>
        /// Cache of the last interval found; the cache check tests upperIndex_ against the current
        /// length, so a stale value after the table shrinks triggers a fresh search.
        /// </summary>
        index lowerIndex_ = 0, upperIndex_ = Int32.MaxValue;
        #endregion
    }

    /// <summary>
    /// Creates a cubic spline function of the form y = f(x) from <i>n</i>
    /// input (x<sub>i</sub>, y<sub>i</sub>) values, with user-specified end slopes.
    /// </summary>
    /// <remarks>
    /// <para>The method for creating a clamped cubic spline is different from that for
    /// creating a natural cubic spline.  The <c>double</c>
    /// coefficients <i>c<sub>1</sub></i> and <i>c<sub>2</sub></i>
    /// are imposed by the <i>first</i> derivative boundary conditions, rather than by
    /// the <i>second</i> derivative boundary conditions.  To use a clamped cubic
    /// spline, you should instantiate the constructor and then set the end slopes using
    /// the <see cref="ClampedCubicSpline.SetEndSlopes(double,double)"/> method.
    /// </para>
    /// <para>If you do not know what end slopes to input, a natural cubic spline
    /// might be a better choice.  If you know the second derivatives of the end
    /// points, a natural cubic spline is the best choice.
    /// </para>
    /// </remarks>
    public class ClampedCubicSpline : CubicSpline {
        #region Constructors
        /// <summary>
        /// Instantiates a ClampedCubicSpline.
        /// </summary>
        /// <param name="x">The independent variable values, in ascending order.</param>
        /// <param name="y">The dependent variable values.</param>
        /// <param name="leftEndSlope">The left end slope, <see cref="ClampedCubicSpline.LeftEndSlope"/>.</param>
        /// <param name="rightEndSlope">The right end slope, <see cref="ClampedCubicSpline.RightEndSlope"/>.</param>
        public ClampedCubicSpline(DoubleVector x, DoubleVector y, double leftEndSlope, double rightEndSlope)
        {
            // The slopes must be set before SetTabulatedValues, because that call runs
            // ProcessTabulatedValues, which reads them.
            leftEndSlope_ = leftEndSlope;
            rightEndSlope_ = rightEndSlope;
            SetTabulatedValues( x, y );
            // Needed because this constructor calls the protected parameterless base constructor,
            // which sets no delegate.
            function_= new NMathFunctions.DoubleUnaryFunction(EvaluateWithCubicSpline);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the left end slope.
        /// </summary>
        /// <value>The left end slope.</value>
        public double LeftEndSlope {
            get { return leftEndSlope_; }
            set {
                leftEndSlope_ = value;
                // Changing either slope invalidates yDoublePrime_, so the system is solved again.
                ProcessTabulatedValues();
            }
        }
        /// <summary>
        /// Gets or sets the right end slope.
        /// </summary>
        /// <value>The right end slope.</value>
        public double RightEndSlope {
            get { return rightEndSlope_; }
            set {
                rightEndSlope_ = value;
                ProcessTabulatedValues();
            }
        }
        #endregion

        #region Methods
        public void SetEndSlopes( double leftEndSlope, double rightEndSlope ) {
            leftEndSlope_ = leftEndSlope;
            rightEndSlope_ = rightEndSlope;
            ProcessTabulatedValues();
        }
    #endregion

        #region Protected and private members
        protected override void ProcessTabulatedValues() {
            // If size 2 or 3, will do linear or parabolic interpolation in
            // LinearInterpolation() and ParabolicInterpolation() below.
            if( xi_.Length < 4 )
                return;

            int i,k;
            double p,qn,sig,un;
            int tableLength = xi_.Length;
            DoubleVector u = new DoubleVector( tableLength - 1 );
            yDoublePrime_ = new DoubleVector( tableLength );

            // Left clamped condition: the first row of the tridiagonal system gives the factor
            // -1/2 and a right-hand side from the difference between the secant slope and the
            // given slope.
            yDoublePrime_[0] = -0.5;
            u[0] = 3.0 / ( xi_[1] - xi_[0] )
                * ( ( yi_[1] - yi_[0] ) / ( xi_[1] - xi_[0] ) - leftEndSlope_ );

            // Forward sweep of the tridiagonal (Thomas) elimination: yDoublePrime_ temporarily
            // holds the eliminated coefficients and u the modified right-hand sides.
            for( i=1; i<tableLength-1; i++ ) {
                // sig is the relative position of node i between its neighbours; with equal
                // spacing sig = 0.5 and p = 0.5 * previous + 2.
                sig = ( xi_[i] - xi_[i-1] ) / ( xi_[i+1] - xi_[i-1] );
                p = sig * yDoublePrime_[i-1] + 2.0;
                yDoublePrime_[i] = ( sig - 1.0 ) / p;
                u[i] = ( yi_[i+1] - yi_[i] ) / ( xi_[i+1] - xi_[i] ) -
                    ( yi_[i] - yi_[i-1] ) / ( xi_[i] - xi_[i-1] );
                u[i] = ( 6.0 * u[i] / ( xi_[i+1] - xi_[i-1] ) - sig * u[i-1] ) / p;
            }

            // Right clamped condition, mirroring the left one, closes the system.
            qn = 0.5;
            un = 3.0 / ( xi_[tableLength-1] - xi_[tableLength-2] ) *
                ( rightEndSlope_ - ( yi_[tableLength-1] - yi_[tableLength-2] ) /
                  ( xi_[tableLength-1] - xi_[tableLength-2] ) );

            yDoublePrime_[tableLength-1] = ( un - qn * u[tableLength-2] )
                / ( qn * yDoublePrime_[tableLength-2] + 1.0 );

            // Back substitution turns the stored coefficients into the actual second derivatives,
            // overwriting them in place.
            for( k=tableLength-2; k>=0; k-- )
                yDoublePrime_[k] = yDoublePrime_[k] * yDoublePrime_[k+1] + u[k];
        }

        protected override double LinearInterpolation( double x ) {
            // Outside the two nodes the line continues with the given end slope, not the chord
            // slope.
            if( x <= xi_[0] )
                return yi_[0] + leftEndSlope_ * ( x - xi_[0] );
            else if( x >= xi_[1] )
                return yi_[1] + rightEndSlope_ * ( x - xi_[1] );
            else {
                double a = ( xi_[1] - x ) / ( xi_[1] - xi_[0] );
                double b = ( x - xi_[0] ) / ( xi_[1] - xi_[0] );
                return a * yi_[0] + b * yi_[1];
            }
        }

        /// <summary>
        /// For three points, x inside the range uses the unique parabola through them; outside it
        /// continues linearly from the nearest end node with that end's slope.
        /// </summary>
        protected override double ParabolicInterpolation( double x ) {
            // Use Neville's algorithm...
            if( x <= xi_[0] )
                return LinearInterpolation( x );
            else if( x >= xi_[2] )
                return yi_[2] + rightEndSlope_ * ( x - xi_[2] );
            else {
                // The polynomial is rebuilt on every call.
                Polynomial polynomial = new Polynomial( xi_, yi_ );
                return polynomial.Evaluate( x );
            }
        }

        private double leftEndSlope_, rightEndSlope_;
        #endregion
    }
}

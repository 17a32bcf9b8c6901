using System;

namespace CenterSpace.NMath.Core
{

  /// <summary>
  /// A variant of a cubic spline, natural cubic splines assume that outside of
  /// the domain over which the data points are defined, the function is a
  /// line. Non-linear interpolation is computed only over the domain
  /// [first abscissa, last abscissa]. Outside of this range linear
  /// interpolation is computed (using the two outermost data points).
  /// </summary>
  public class NaturalCubicSpline : CubicSpline
  {
    #region Constructors

    /// <summary>
    /// Constructs a natural cubic spline class from the tabluar data
    /// <paramref name="x"/> and <paramref name="y"/>.
    /// </summary>
    /// <param name="x">Abscissa values.</param>
    /// <param name="y">Ordinates values corresponding to abscissa.</param>
    public NaturalCubicSpline( DoubleVector x, DoubleVector y )
      : base( x, y ) { }

    #endregion

    #region Protected methods
    protected override void ProcessTabulatedValues()
    {
      // With fewer than 4 points yDoublePrime_ is left unset here; presumably the linear and
      // parabolic overrides serve those cases.
      if ( xi_.Length < 4 )
        return;

      int i, k;
      double p, qn, sig, un;
      int len = xi_.Length;
      DoubleVector u = new DoubleVector( len - 1 );
      yDoublePrime_ = new DoubleVector( len );
      // The second derivative is zero at the first point; this is the natural boundary condition.
      yDoublePrime_[0] = 0;
      u[0] = 0;

      // Forward sweep of the tridiagonal solve: yDoublePrime_ temporarily holds the elimination
      // factors and u holds the modified right-hand side.
      for ( i = 1; i < len - 1; i++ ) // decomposition loop
      {
        // sig is the fraction of the two-interval span taken by the left interval; equal spacing
        // gives 0.5. Repeated abscissas divide by zero.
        sig = ( xi_[i] - xi_[i - 1] ) / ( xi_[i + 1] - xi_[i - 1] );
        p = ( sig * yDoublePrime_[i - 1] ) + 2.0;
        yDoublePrime_[i] = ( sig - 1.0 ) / p;
        u[i] = ( yi_[i + 1] - yi_[i] ) / ( xi_[i + 1] - xi_[i] ) - ( yi_[i] - yi_[i - 1] ) / ( xi_[i] - xi_[i - 1] );
        u[i] = ( 6.0 * u[i] / ( xi_[i + 1] - xi_[i - 1] ) - sig * u[i - 1] ) / p;
      }

      // qn and un set to zero make the last second derivative zero as well, the natural condition
      // at the right end.
      qn = 0.0;
      un = 0.0;

      yDoublePrime_[len - 1] = ( un - qn * u[len - 2] ) / ( qn * yDoublePrime_[len - 2] + 1.0 );

      // The back substitution turns the stored factors into the second derivatives; it must run
      // from the end toward the start.
      for ( k = len - 2; k >= 0; k-- )
        yDoublePrime_[k] = yDoublePrime_[k] * yDoublePrime_[k + 1] + u[k];
    }

    protected override double LinearInterpolation( double x )
    {
      // The weights are not clamped, so values outside [x0, x1] are extended along the line.
      double b1 = ( xi_[1] - x ) / ( xi_[1] - xi_[0] );
      double b2 = ( x - xi_[0] ) / ( xi_[1] - xi_[0] );
      return ( b1 * yi_[0] + b2 * yi_[1] );
    }

    protected override double ParabolicInterpolation( double x )
    {
      // At or below x0 this falls back to the line through the first two points; at or above x2
      // it follows the line through the last two.
      if ( x <= xi_[0] )
        return LinearInterpolation( x );
      else if ( x >= xi_[2] )
        return yi_[2] + ( x - xi_[2] ) * ( yi_[2] - yi_[1] ) / ( xi_[2] - xi_[1] );
      else
      {
        Polynomial p = new Polynomial( xi_, yi_ );
        return p.Evaluate( x );
      }
    }
    #endregion

  }
}

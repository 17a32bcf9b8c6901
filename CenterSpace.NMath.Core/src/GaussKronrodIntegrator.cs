using System;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Core
{

  /// <summary>
  /// A one-variable adaptive integrator that uses a variety of Gauss-Kronrod
  /// quadrature rules algorithms.
  /// </summary>
  /// <remarks>First the Gauss-Kronrod 10-21 point quadrature rule is used. If
  /// the desired relative error is not met, then the Gauss-Kronrod 22-43
  /// point quadrature rule is used. If the desired relative error is still not
  /// met, the Gauss-Kronrod 44-87 point quadrature rule is used.</remarks>
  public class GaussKronrodIntegrator : GaussKronrod87Integrator
  {
    #region Public Constructors

    /// <summary>
    /// Default constructor for <see cref="GaussKronrodIntegrator"/>.
    /// </summary>
    /// <returns>GaussKronrodIntegrator</returns>
    public GaussKronrodIntegrator() {}

    /// <summary>
    /// Constructor for <see cref="GaussKronrodIntegrator"/> that takes
    /// a desired relative error.
    /// </summary>
    /// <param name="tolerance">The desired relative error.</param>
    /// <returns>GaussKronrodIntegrator</returns>
    public GaussKronrodIntegrator(double tolerance)
    {
      // The tolerance is relative: an estimate passes when its rescaled error is at most tolerance
      // times the absolute value of the estimate.
      tolerance_ = tolerance;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Default desired relative error, with a default setting of
    /// 1e-7.
    /// </summary>
    public static double DefaultTolerance
    {
      get { return DEFAULT_TOLERANCE; }
      // Changes the static default for the whole process; it only affects integrators created
      // afterwards, because tolerance_ is copied from it when each instance is built.
      set { DEFAULT_TOLERANCE = value; }
    }


    /// <summary>
    /// Instance member storing the desired relative error, with a default
    /// setting of 1e-7.
    /// </summary>
    public double Tolerance
    {
      get { return tolerance_; }
      set { tolerance_ = value; }
    }


    /// <summary>
    /// A flag indicating if the relative error estimate is within the
    /// desired tolerance in the most recent integration.
    /// </summary>
    public bool ToleranceMet
    {
      get { return toleranceMet_; }
    }

    #endregion

    #region Operators

    /// <summary>
    /// Returns the value of integral of <paramref name="function"/> over the
    /// interval [<paramref name="lower"/>, <paramref name="upper"/>].
    /// </summary>
    /// <param name="function">Function to integrate.</param>
    /// <param name="lower">Lower limit of integration.</param>
    /// <param name="upper">Upper limit of integration.</param>
    /// <returns>Integral of <paramref name="function"/> on the interval
    /// [<paramref name="lower"/>, <paramref name="upper"/>].</returns>
    public override double Integrate(OneVariableFunction function,
      double lower, double upper)
    {
      // For Gauss-Kronrod rules, error estimate is the difference between
      // current rule and highest lower rule needed for this level of refinement

      // First try 21 node rule

      double est21pt = InitialEstimate(function, lower, upper);

      // The 21-point pass sets relativeErrorEstimate_ itself. When the estimate is exactly zero
      // the test can only pass with a zero error, so a zero integral usually goes on to the higher
      // rules.
      if ( relativeErrorEstimate_ <=
          tolerance_ * System.Math.Abs( est21pt ) )
        {

          // toleranceMet_ is set on every path, so it always describes the latest call only.
          toleranceMet_ = true;

          return est21pt;

        }
      else
        {

          // Next try 43 node rule

          double est43pt = Integrate( function, nodesGK43_, weightsGK43_ );

          // The 43-point error is measured against the 21-point estimate, the next lower rule.
          relativeErrorEstimate_ = RescaleError( est21pt - est43pt );

          if ( relativeErrorEstimate_ <=
            tolerance_ * System.Math.Abs( est43pt ) )
            {

              toleranceMet_ = true;

              return est43pt;
            }
          else
            {

              // Finally try 87 node rule

              double est87pt = Integrate( function, nodesGK87_, weightsGK87_ );

              // The 87-point error is measured against the 43-point estimate.
              relativeErrorEstimate_ = RescaleError( est43pt - est87pt );

              // This is the last rule; the 87-point value is returned even when the tolerance
              // fails, and only ToleranceMet reports the failure.
              toleranceMet_ = relativeErrorEstimate_ <=
                tolerance_ * System.Math.Abs( est87pt );

              return est87pt;
            }
        }
    }

    #endregion

    /// <summary>
    /// Creates a copy of this integrator.
    /// </summary>
    /// <returns>An object of type 
    /// <see cref="GaussKronrodIntegrator"/>.</returns>
    public override Object Clone()
    {
      GaussKronrodIntegrator theClone = new GaussKronrodIntegrator();

      // Copies the per-instance tolerance, so a clone keeps a tolerance set after construction
      // rather than taking the current static default.
      theClone.tolerance_ = tolerance_;
      theClone.relativeErrorEstimate_ = relativeErrorEstimate_;
      theClone.previousEstimate_ = previousEstimate_;
      theClone.toleranceMet_ = toleranceMet_;

      return theClone;
    }

    #region Private Fields

    /// <summary>
    /// Static and writable through DefaultTolerance, so changing it affects later constructions
    /// everywhere in the process.
    /// </summary>
    private static double DEFAULT_TOLERANCE = 1e-7;

    private bool toleranceMet_;

    private double tolerance_ = DEFAULT_TOLERANCE;

    #endregion
  }
}

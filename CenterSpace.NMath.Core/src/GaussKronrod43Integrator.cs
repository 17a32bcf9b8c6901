using System;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Core
{

  /// <summary>
  /// One-variable adaptive integrator implementing the Gauss-Kronrod 4-3
  /// quadrature rule algorithm.
  /// </summary>
  public class GaussKronrod43Integrator : GaussKronrod21Integrator
  {
    #region Public Constructors

    /// <summary>
    /// Default constructor for GaussKronrod43Integrator.
    /// </summary>
    /// <returns>GaussKronrod43Integrator</returns>
    public GaussKronrod43Integrator() {}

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
      // For Gauss-Kronrod rules, error estimate (E43) is the difference
      // between the lower rule needed (21-pt) and the estimate (43 pt)
      // at this level of refinement.

      previousEstimate_ = InitialEstimate(function, lower, upper);

      // Applies the 43-point rule; the 21-point result from InitialEstimate stays in
      // previousEstimate_ so the two can be differenced below.
      double est43pt = Integrate(function, nodesGK43_, weightsGK43_);

      // The error estimate is the 21-point result minus the 43-point result, so it describes the
      // 21-point value, not the returned 43-point value.
      relativeErrorEstimate_ = RescaleError(previousEstimate_ - est43pt);

      // The 43-point value is returned whether or not it meets any tolerance; this class does no
      // tolerance check.
      return est43pt;
    }

    #endregion

    /// <summary>
    /// Creates a copy of this integrator.
    /// </summary>
    /// <returns>An object of type 
    /// <see cref="GaussKronrod43Integrator"/>.</returns>
    public override Object Clone()
    {
      // Only the two estimate fields are copied; the node and weight tables are static and shared
      // by every instance.
      GaussKronrod43Integrator theClone = new GaussKronrod43Integrator();

      theClone.relativeErrorEstimate_ = relativeErrorEstimate_;
      theClone.previousEstimate_ = previousEstimate_;

      return theClone;
    }

    #region 43-point gauss-kronrod quadrature weights data

    // ordered in decreasing value
    protected static readonly DoubleVector nodesGK43_ =
      new DoubleVector( new double[] {
        0.9993333609019320,
        0.9874334029080889,
        0.9548079348142663,
        0.9001486957483283,
        0.8251983149831141,
        0.732148388989305,
        0.6228479705377252,
        0.4994795740710565,
        0.36490166134658075,
        0.2222549197766013,
        0.07465061746138332} );

    // alternating rule, as provided on reference web page,
    // http://www.netlib.org/quadpack/dqk21.f
    // Two series of weights are continuously intertwined (weights.O and
    // weights.E). Starting from the outside, every other weight is from
    // the same series.

    // ordered from outside in, alternating

    protected static readonly DoubleVector weightsGK43_ =
        new DoubleVector( new double[] {

        0.016296734289666565,
        0.03752287612086950,
        0.05469490205825544,
        0.06735541460947808,
        0.07387019963239395,

        0.005768556059769796,
        0.027371890593248842,
        0.04656082691042883,
        0.06174499520144257,
        0.07138726726869339,

        0.001844477640212414,
    	0.010798689585891651,
		0.021895363867795427,
		0.032597463975345686,
		0.04216313793519181,
		0.050741939600184575,
		0.05837939554261925,
		0.06474640495144589,
		0.06956619791235648,
		0.07282444147183322,
		0.07450775101417512,
		0.07472214751740301 } );

    #endregion
  }
}

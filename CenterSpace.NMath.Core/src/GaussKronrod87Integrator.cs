using System;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Core
{

  /// <summary>
  /// One-variable adaptive integrator implementing the Gauss-Kronrod 8-7
  /// quadrature rule algorithm.
  /// </summary>
  public class GaussKronrod87Integrator : GaussKronrod43Integrator
  {
    #region Public Constructors

    /// <summary>
    /// Default constructor for GaussKronrod87Integrator.
    /// </summary>
    /// <returns>GaussKronrod87Integrator</returns>
    public GaussKronrod87Integrator() {}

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
      // For Gauss-Kronrod rules, error estimate E87 is the difference
      // between the lower rule needed (43-pt) and the estimate (87 pt) at
      // this level of refinement.

      double est43pt = base.Integrate(function, lower, upper);

      // The 43-point result above comes from base.Integrate, which also does the 21-point pass, so
      // one call here runs all three rules.
      double est87pt = Integrate(function, nodesGK87_, weightsGK87_);

      // The error is the 43-point result minus the 87-point result; previousEstimate_ still holds
      // the 21-point value set by the base call.
      relativeErrorEstimate_ = RescaleError(est43pt - est87pt);

      return est87pt;
    }

    #endregion

    /// <summary>
    /// Creates a copy of this integrator.
    /// </summary>
    /// <returns>An object of type 
    /// <see cref="GaussKronrod87Integrator"/>.</returns>
    public override Object Clone()
    {
      // Only instance estimate fields are copied; the 87-point tables are static and shared.
      GaussKronrod87Integrator theClone = new GaussKronrod87Integrator();

      theClone.relativeErrorEstimate_ = relativeErrorEstimate_;
      theClone.previousEstimate_ = previousEstimate_;

      return theClone;
    }

    #region 87-point gauss-kronrod quadrature weights and nodes data

    /// <summary>
    /// 22 node values, ordered from largest to smallest, used with weightsGK87_ in the inherited
    /// table-driven Integrate overload.
    /// </summary>
    protected static readonly DoubleVector nodesGK87_ =
      new DoubleVector( new double[] {

      0.9999029772627293,
	    0.9979898959866788,
	    0.9921754978606873,
	    0.9813581635727128,
	    0.9650576238583847,
	    0.9431676131336706,
	    0.9158064146855072,
	    0.8832216577713164,
	    0.8457107484624157,
	    0.8035576580352309,
	    0.7570057306854956,
	    0.7062732097873218,
	    0.6515894665011779,
	    0.5932233740579611,
	    0.531493605970832,
	    0.46676362304202285,
	    0.3994248478592188,
	    0.3298748771061883,
	    0.25850355920216156,
	    0.18569539656834666,
	    0.11184221317990747,
	    0.03735212339461987 } );

    /// <summary>
    /// 44 weights in two groups, 21 then 23, split by a blank line; the order must match what the
    /// inherited Integrate overload expects, so neither group can be sorted or moved alone.
    /// </summary>
    protected static readonly DoubleVector weightsGK87_ =
      new DoubleVector( new double[] {
      0.008148377384149173,
	    0.018761438201562824,
	    0.027347451050052287,
	    0.03367770731163793,
	    0.036935099820427905,
	    0.0028848724302115306,
	    0.013685946022712702,
	    0.02328041350288831,
	    0.03087249761171336,
	    0.03569363363941877,
	    0.0009152833452022414,
	    0.005399280219300471,
	    0.01094767960111893,
	    0.016298731696787336,
	    0.021081568889203834,
	    0.025370969769253827,
	    0.029189697756475754,
	    0.03237320246720279,
	    0.034783098950365146,
	    0.03641222073135179,
	    0.037253875503047706,

	    0.00027414556376207234,
	    0.0018071241550579428,
	    0.0040968692827591646,
	    0.006758290051847379,
      0.009549957672201646,
	    0.012329447652244854,
	    0.015010447346388952,
	    0.01754896798624319,
	    0.019938037786440887,
	    0.022194935961012286,
      0.024339147126000805,
      0.026374505414839208,
      0.0282869107887712,
      0.030052581128092695,
      0.03164675137143993,
      0.033050413419978504,
      0.034255099704226064,
      0.03526241266015668,
      0.0360769896228887,
      0.03669860449845609,
      0.037120549269832576,
      0.03733422875193504,
      0.037361073762679026} );

      #endregion
  }
}

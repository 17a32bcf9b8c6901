using System;
namespace LorriLio
{
	/// <summary>
	/// PGFunctions class provides commonly used constants and functions.
	/// </summary>
	public class PGFunctions
  {
    /// <summary>Haldane recombination rate from genetic distance in Morgans.</summary>
    public static double HaldaneRecRate(double geneticDistance)
    {
      // Infinite distance gives the limit rate of 0.5, for unlinked loci.
      if (Double.IsPositiveInfinity(geneticDistance))
        return 0.5;
      else
        return 0.5*(1-Math.Exp(-2.0*geneticDistance));
    }
  
    /// <summary>Haldane genetic distance from recombination rate.</summary>
    public static double HaldaneDistance(double recRate)
    {
      // A rate of 0.5 or more means unlinked, so the distance is infinite. This also avoids the
      // log of a value that is zero or negative.
      if (recRate >= 0.5)
        return Double.PositiveInfinity;
      else
        return -0.5*Math.Log(1-2*recRate);
    }

    /// <summary>kosambi recombination rate from genetic distance in Morgans.</summary>
    public static double KosambiRecRate(double geneticDistance)
    {
      if (Double.IsPositiveInfinity(geneticDistance)) 
        return 0.5;
      else
      {
        // This equals tanh(2d)/2 (the variable name is e2d, but it holds e^(4d)). For example, d =
        // 0.1 M gives r of about 0.0987.
        double e2d = Math.Exp(4.0*geneticDistance);    
        return 0.5*(e2d - 1)/(e2d + 1);
      }
    }

    /// <summary>kosambi genetic distance from recombination rate.</summary>
    public static double KosambiDistance(double recRate)
    {
      // The inverse of KosambiRecRate. Rates of 0.5 or more map to infinity, because the log
      // argument would otherwise be infinite or negative.
      if (recRate >= 0.5)
        return Double.PositiveInfinity;
      else        
        return 0.25*Math.Log((1+2*recRate)/(1-2*recRate));
    }
  }
}

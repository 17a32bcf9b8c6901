/*
 * Smoke test of the mixture EM. It draws 10,000 values from a known two-component mixture, fits
 * k=2 from equal starting proportions, and prints the fitted parameters, the proportions and the
 * first observation's weights for comparison with the generating values.
 */
using System;
using CenterSpace.NMath.Core;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using ZALTERO.Statistics.Distributions;
using ZALTERO.Statistics.Multivariate;
using ZALTERO.Statistics.Multivariate.MixtureModel;

namespace ZALTERO.Test
{
  public class __TestMixtureEM
  {
    public static void Main()
    {
      MixtureNormal();
    }

    static void MixtureNormal()
    {
      Normal normal1=new Normal(2.3,0.2);
      Normal normal2=new Normal(-1.5,0.1);
      MEMNormalContext context=new MEMNormalContext();
      MixtureDistribution dist=new MixtureDistribution(new ContinousDistribution[]{normal1,normal2}, new double[]{0.5,0.5});

      double[] data=dist.NextArray(10000);
      MixtureEM em=new MixtureEM(data, context);
      MEMFit fit=em.Fit(Logger.Debug, 2);
      Functions.WriteLine(fit.P);
      Functions.WriteLine(fit.Q);
      Functions.WriteLine(fit.W[0]);
    }

    static void MixtureF()
    {
      NoncentralF f1=new NoncentralF(1,16,1);
      NoncentralF f2=new NoncentralF(1,16,50);
      MEMFContext context=new MEMFContext(1,16);
      MixtureDistribution dist=new MixtureDistribution(new ContinousDistribution[]{f1,f2}, new double[]{0.5,0.5});
      double[] data=dist.NextArray(10000);

      // The KS distance of the sample against the true mixture CDF gives a reference for the
      // fitted model's distance.
      Console.WriteLine((new Sample(data)).GetKSDistance(dist.CDFFunction()));
      MixtureEM em=new MixtureEM(data, context);
      MEMFit fit=em.Fit(Logger.Debug, 2);
      Functions.WriteLine(fit.P);
      Functions.WriteLine(fit.Q);
      Functions.WriteLine(fit.W[0]);
    }
  }
}

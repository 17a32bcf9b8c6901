/*
 * Fits a finite mixture of one parametric family to a univariate sample by
 * expectation–maximisation. A MEMContext supplies the family: the per-component likelihood,
 * weighted parameter estimates, a starting split and the mixture CDF. MEMNormalContext uses normal
 * components with (mean, sd), and MEMFContext uses noncentral F components with a single
 * noncentrality at fixed degrees of freedom. MixtureEM holds the sample plus the current
 * parameters, weights and proportions as shared state, iterates, and packs the result with a
 * Kolmogorov–Smirnov distance into a MEMFit.
 */
using System;

using ZALTERO.Collections;
using static ZALTERO.Statistics.Distributions;

namespace ZALTERO.Statistics.Multivariate.MixtureModel
{
  public abstract class MEMContext
  {
    public virtual double GetLikelihood(double x, double[] p) 
    { return Math.Exp(GetLogLikelihood(x, p)); }
    public abstract double GetLogLikelihood(double x, double[] p);
    public abstract SVFunction CDFFunction(double[][] ps, double[] q);
    public abstract double[] GetMLE(double[] t, double[] w);

    /// <summary>
    /// Seeds the components by sorting the sample and cutting it into consecutive blocks sized by
    /// q, with the last block taking the rounding remainder. Each block is fitted with unit
    /// weights. For n=10 and q={1/3,1/3,1/3}, the block sizes are 3, 3 and 4.
    /// </summary>
    public virtual double[][] GetInitP(double[] t, double[] q)
    {
      double[] y=Functions.Copy(t);
      Array.Sort(y);
      int n=y.Length;
      int[] sizes=new int[q.Length];
      int cur=0;
      for(int i=0;i<sizes.Length-1;i++)
      {
        sizes[i]=(int)(n*q[i]);
        cur+=sizes[i];
      }

      sizes[sizes.Length-1]=n-cur;

      Sample smp=new Sample(y);
      Sample[] samples=smp.Split(sizes);
      double[][] ps=new double[q.Length][];
      for(int i=0;i<ps.Length;i++)
        ps[i]=GetMLE((double[])samples[i], Functions.New(samples[i].Length, 1.0));
      return ps;
    }
  }

  public class MEMNormalContext:MEMContext
  {
    public MEMNormalContext()
    {
    }

    public override SVFunction CDFFunction(double[][] ps, double[] q)
    {
      Distributions.Normal[] ns=new Distributions.Normal[ps.Length];
      for(int i=0;i<ns.Length;i++)
        ns[i]=new Distributions.Normal(ps[i][0], ps[i][1]);
      return (SVFunction)(new MixtureDistribution(ns, q)).CDFFunction();
    }

    public override double GetLogLikelihood(double x, double[] p)
    { return Distributions.Normal.LogPDF(p[0], p[1], x); }
    public override double GetLikelihood(double x, double[] p)
    { return Distributions.Normal.PDF(p[0], p[1], x); }
    /// <summary>
    /// Computes the weighted mean and the weighted standard deviation, dividing by the total weight
    /// rather than the total weight minus one, and returns {mean, sd}.
    /// </summary>
    public override double[] GetMLE(double[] t, double[] w)
    {
      double sum=0, sumw=0;
      for(int i=0;i<t.Length;i++)
      { sum+=w[i]*t[i]; sumw+=w[i]; }

      double mean=sum/sumw;
      double sum2=0;
      for(int i=0;i<t.Length;i++)
        sum2+=w[i]*Functions.Square(t[i]-mean);

      double var=sum2/sumw;
      return new double[]{mean, Math.Sqrt(var)};
    }
  }


  public class MEMFContext : MEMContext
  {
    // negative weighted log-likelihood as a function of the noncentrality
    private class Func : SVFunction
    {
      MEMContext z;
      double[] t;
      double[] w;

      public Func(MEMContext z, double[] t, double[] w)
      {
        this.z=z;
        this.t=t;
        this.w=w;
      }

      public override double this[double theta]
      {
        get
        {
          double r=0;
          for(int i=0;i<t.Length;i++)r+=-w[i]*z.GetLogLikelihood(t[i], new double[]{theta});
          return r;
        }
      }
    }

    private double df1;
    private double df2;

    public MEMFContext(double numDF, double denomDF)
    {
      df1=numDF;
      df2=denomDF;
    }

    public override double GetLogLikelihood(double x, double[] p)
    { return Math.Log(NoncentralF.PDF(df1, df2, p[0], x)); }
    public override double GetLikelihood(double x, double[] p)
    { return NoncentralF.PDF(df1, df2, p[0], x); }

    /// <summary>
    /// Solves the noncentral F mean, df2(df1+λ)/(df1(df2−2)), for λ and floors the result at zero.
    /// For df1=1, df2=16 and mean 4, that gives 4·14/16−1 = 2.5.
    /// </summary>
    private double GetMomentEstimator(double mean)
    {
      double r=mean;
      r*=df2-2; r/=df2; r-=1; r*=df1;

      return Math.Max(r, 0);
    }

    public override double[] GetMLE(double[] t, double[] w)
    {
      Func func=new Func(this, t, w);
      SVOptimizor opt=new SVOptimizor(func);

      double sum=0, sumw=0;
      for(int i=0;i<t.Length;i++)
      { 
        sum+=t[i]*w[i]; sumw+=w[i];
      }

      // fit the approximited paramameter
      double theta=GetMomentEstimator(NStat.SafeDivide(sum, sumw));
      // The search window is the moment estimate ±0.5, with its lower end clipped at zero. A mean
      // of 4 at (1,16) searches [2.0, 3.0], while a mean of 1 gives estimate 0 and window [0,
      // 0.5].
      double lo=Math.Max(theta-0.5, 0), hi=theta+0.5;
      double value;
      return new double[]{ opt.BrentSearch(lo, hi, out value) };
    }

    public override SVFunction CDFFunction(double[][] ps, double[] q)
    {
      Distributions.NoncentralF[] fs=new Distributions.NoncentralF[ps.Length];
      for(int i=0;i<fs.Length;i++)
        fs[i]=new Distributions.NoncentralF(df1, df2, ps[i][0]);
      return (SVFunction)(new MixtureDistribution(fs, q)).CDFFunction();
    }

    // compute the expected number of significant F-tests
    public double PredictR(MEMFit fit, double alphaLevel, double nFactor, double dfFactor)
    {
      // The critical value uses level alphaLevel divided by the sample size, with the denominator
      // df scaled by dfFactor; for alpha 0.05 and n=10000 it is the 1−5e-6 quantile. Each
      // component then adds n·Q[i] times its NoncentralF.PValue at that value, with the
      // noncentrality scaled by nFactor.
      F f0=new F(df1, df2*dfFactor);
      double crTF=f0.Quantile(1.0-alphaLevel/fit.SampleSize); // Critical value.
      double predR=0.0;
      for(int i=0;i<fit.P.Length;i++)
      { // Compute the non-normalized power for this mixture component.
        double Pi=Distributions.NoncentralF.PValue(crTF, df1, df2*dfFactor, fit.P[i][0]*nFactor);
        predR+=fit.SampleSize*Pi*fit.Q[i];
      }
      return predR;
    }

    public TableData ToTableData(MEMFit[] fits)
    {
      TableData td=new TableData();
      td.RowHeader="Component#";
      td.AddColumn(new TDNumericColumn("Log-Likelihood"));
      td.AddColumn(new TDNumericColumn("AIC"));
      td.AddColumn(new TDNumericColumn("BIC"));
      td.AddColumn(new TDNumericColumn("K-S Distance"));
      td.AddColumn(new TDNumericColumn("Predict.R"));
      td.AddColumn(new TDStringColumn("Parameters"));
      td.AddColumn(new TDStringColumn("Proportions"));
      // Writes one row per fit, led by its component count; Predict.R is computed at alpha 0.05
      // with both factors set to 1.
      foreach(MEMFit fit in fits)
        td.AddRow(fit.P.Length, 
          fit.Likelihood, fit.AIC, fit.BIC, fit.KSDistance, PredictR(fit, 0.05, 1, 1), Functions.ToString(Functions.Col(fit.P, 0)), Functions.ToString(fit.Q));
      return td;
    }
  }

  public class MEMFit
  {
    /// <summary>
    /// T is the sample and P holds one parameter array per component. W has one row per observation
    /// and one column per component, and Q holds the proportions.
    /// </summary>
    public readonly double[] T;
    public readonly double[][] P;
    public readonly double[][] W;
    public readonly double[] Q;
    public readonly double KSDistance;
    public readonly double Likelihood;

    public int SampleSize { get { return T.Length; } }

    public double AIC
    {
      // Counts 2k−1 parameters for k components, so at k=2 the penalty is 6.
      get { return -2*Likelihood+(2*P.Length-1)*2; }
    }

    public double BIC
    {
      // Uses the same 2k−1 count with a log-n penalty, so k=2 and n=10000 add 3·ln 10000 ≈ 27.6.
      get { return -2*Likelihood+(2*P.Length-1)*Math.Log(T.Length); }
    }

    public MEMFit(double[] t, double[][] ps, double[] q, double[][] w, double ks, double likelihood)
    {
      this.T=t;
      this.P=ps;
      this.Q=q;
      this.W=w;
      this.KSDistance=ks;
      this.Likelihood=likelihood;
    }
  }

  public partial class MixtureEM
  {
    public bool Verbose
    {
      get { return verbose; }
      set { verbose=value; }
    }

    public int MaxIterationNo
    {
      get { return maxIterNo; }
      set { maxIterNo=value; }
    }

    public double ConvergenceBound
    {
      get { return convBound; }
      set { convBound=value; }
    }

    private bool verbose=false;

    MEMContext z;
    double[] t;
    int n;
    double[][] p;
    double[][] w;
    double[] q;
    double likelihood;

    private int maxIterNo=10000;
    private double convBound=0.00000001;

    public MixtureEM(double[] t, MEMContext z)
    {
      this.z=z;
      this.t=t;
      this.n=t.Length;
    }

    /// <summary>
    /// Sums, over all points, the log of the q-weighted sum of component densities under the
    /// current parameters.
    /// </summary>
    private double ComputeLikelihood()
    {
      double sum=0;
      int k=p.Length;
      for(int i=0;i<n;i++)
      {
        double den=0;
        for(int j=0;j<k;j++)
          den+=q[j]*z.GetLikelihood(t[i], p[j]);
        sum+=Math.Log(den);
      }
      return sum;
    }

    /// <summary>
    /// Throws unless initQ passes NStat.SumToOne, and q then holds the caller's array itself rather
    /// than a copy. One EStep runs before the loop, so the step-0 likelihood reflects the seeded
    /// parameters. Each pass runs MStep then EStep, stopping when the relative likelihood change
    /// falls below ConvergenceBound or after MaxIterationNo passes.
    /// </summary>
    public MEMFit Fit(ILogger logger, double[] initQ)
    {
      if(!NStat.SumToOne(initQ))
        throw new Exception("Invalid initial proportions.");
      int k=initQ.Length;

      q=initQ;
      logger.WriteLine("Initializing parameters...");
      p=z.GetInitP(t, q);
      w=Functions.New(n,k,0.0);

      EStep();
      likelihood=ComputeLikelihood();
      logger.WriteLine("Step 0, log-likelihood="+likelihood);
      // iterate
      int i=0;
      double newLH;
      while(i<maxIterNo)
      {
        MStep();
        EStep();
        newLH=ComputeLikelihood();
        // convergence bound reached
        if(Math.Abs((newLH-likelihood)/likelihood)<convBound)
        {
          break;
        }

        // move on to next iteration
        i++;
        logger.WriteLine("Step "+i+", log-likelihood="+newLH);
        likelihood=newLH;
      }
      if(i>=maxIterNo)
        logger.WriteLine("Maximal iteration number obtained.");

      SVFunction cdf=z.CDFFunction(p,q);
      double ks=(new Sample(t)).GetKSDistance(cdf);
      return new MEMFit(t, p, q, w, ks, likelihood);
    }

    public MEMFit Fit(ILogger logger, int k)
    { return this.Fit(logger, Functions.New(k, 1.0/k)); }

    public MEMFit Fit(ILogger logger, double[] initQ, int times)
    {
      double[][] best_p=null, best_w=null;
      double[] best_q=null;
      double best_l=double.NegativeInfinity;

      // Each run after the first restarts from the proportions left by the previous run. The best
      // run by likelihood is copied aside and restored into the shared fields before the final KS
      // distance is computed. Per-run logs go to Logger.Empty unless Verbose is set.
      for(int i=0;i<times;i++)
      {
        if(i==0)Fit(verbose?logger:Logger.Empty, initQ);
        else Fit(verbose?logger:Logger.Empty, q);

        if(i==0 || likelihood>best_l)
        {
          best_p=Functions.Copy(p);
          best_w=Functions.Copy(w);
          best_q=Functions.Copy(q);
          best_l=likelihood;
        }

        logger.SetProgress((i+1)*100/times);
      }

      if(times>0)
      {
        p=Functions.Copy(best_p);
        w=Functions.Copy(best_w);
        q=Functions.Copy(best_q);
        likelihood=best_l;
      }

      SVFunction cdf=z.CDFFunction(p,q);
      double ks=(new Sample(t)).GetKSDistance(cdf);
      return new MEMFit(t, p, q, w, ks, likelihood);
    }

    public MEMFit Fit(ILogger logger, int k, int times)
    { return Fit(logger, Functions.New(k, 1.0/k), times); }

    /// <summary>
    /// Fits each component count in turn, with replicateNo runs apiece, and returns the fits in the
    /// order of sizes.
    /// </summary>
    public MEMFit[] Fit(ILogger logger, int[] sizes, int replicateNo)
    {
      MEMFit[] fits=new MEMFit[sizes.Length];
      for(int i=0;i<sizes.Length;i++)
      {
        logger.WriteLine("Working on k="+sizes[i]+"...");
        fits[i]=Fit(logger, sizes[i], replicateNo);
      }
      return fits;
    }
  }
}

/*
 * Console checks for the coalescent simulation classes. Four routines have bodies. Three of them
 * build a CABasicInfo for 100 gametes, 100 sites, a population size of 10000 and a recombination
 * rate of 1e-5. Each pairs it with a demography (exponential, period or constant) and a
 * recombination model (homogeneous or hotspot), runs CASimulation.MakeCoalescence with an empty
 * logger, and prints TMRCA statistics with coalescence and recombination counts. The fourth drives
 * the same pipeline through SNPSimulator and prints how many site indices the resulting matrix
 * holds. Each routine makes its own random source and models, so runs share no state.
 */
using System;
using LorriLio.Util.SNPSimulation;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace LorriLio.Test
{
    public class __TestCA
    {
        public static void TestTrioSimulation()
        {
        }
        public static void TestExponentialGrowth()
        {
            // The arguments follow the order SNPSimulator uses: gametes, sites, population size,
            // recombination rate, random source.
            CABasicInfo bi = new CABasicInfo(100, 100, 10000, 1e-5, new SNPSimRandom(100000000));
            CAExponentialDemography con = new CAExponentialDemography(bi, 1.5);
            CAHomogenousRecombination hr = new CAHomogenousRecombination(bi);
            CASimulation cs = new CASimulation(bi, hr, con);
            // bi is shared by the demography, the recombination model and the simulation, and its
            // TMRCA statistics are printed only after MakeCoalescence returns.
            CAResult result = cs.MakeCoalescence(Logger.Empty);
            System.Console.WriteLine("TMRCA_Mean=" + bi.TMRCAMean);
            System.Console.WriteLine("TMRCA_Var=" + bi.TMRCAVariance);
            System.Console.WriteLine("Coalsence#=" + result.CoalescenceNo);
            System.Console.WriteLine("Recombination#=" + result.RecombinationNo);
            System.Console.WriteLine("Effective Recombination#=" + result.EffectiveRecombinationNo);

            System.Console.WriteLine(result.ListNodes(new int[1], false));
        }
        public static void TestPeriodGrowth()
        {
            CABasicInfo bi = new CABasicInfo(100, 100, 10000, 1e-5, new SNPSimRandom(100000000));
            double[] date = new double[3] { 10000, 1000, 50000 };
            CAPeriodDemography con = new CAPeriodDemography(bi, date);
            
            CAHomogenousRecombination hr = new CAHomogenousRecombination(bi);
            CASimulation cs = new CASimulation(bi, hr, con);
            CAResult result = cs.MakeCoalescence(Logger.Empty);

            System.Console.WriteLine("TMRCA_Mean=" + bi.TMRCAMean);
            System.Console.WriteLine("TMRCA_Var=" + bi.TMRCAVariance);
            System.Console.WriteLine("Coalsence#=" + result.CoalescenceNo);
            System.Console.WriteLine("Recombination#=" + result.RecombinationNo);
            System.Console.WriteLine("Effective Recombination#=" + result.EffectiveRecombinationNo);
        }
        public static void TestBlockSimulation()
        {
            CABasicInfo bi = new CABasicInfo(100, 100, 10000, 1e-5, new SNPSimRandom(100000000));
            CAConstantDemography con = new CAConstantDemography(bi);
            CAHotspotRecombination hr = new CAHotspotRecombination(bi);
            // The hotspot settings are placed on hr before it is handed to CASimulation.
            hr.HotspotRecombinationRate = 1e-3;
            hr.FixedHotspotNo = 1;
            hr.InterferenceInterval = 2;
            CASimulation cs = new CASimulation(bi, hr, new CAConstantDemography(bi));
            CAResult result = cs.MakeCoalescence(Logger.Empty);

            System.Console.WriteLine(hr.OverallRecombinationRate);

            System.Console.WriteLine("TMRCA_Mean=" + bi.TMRCAMean);
            System.Console.WriteLine("TMRCA_Var=" + bi.TMRCAVariance);
            System.Console.WriteLine("Coalsence#=" + result.CoalescenceNo);
            System.Console.WriteLine("Overal recombination rate=" + hr.OverallRecombinationRate);
            System.Console.WriteLine("Recombination#=" + result.RecombinationNo);
            System.Console.WriteLine("Effective Recombination#=" + result.EffectiveRecombinationNo);
            

        }
        public static void TestSimulation()
        {
            SNPSimRandom ran
                = new SNPSimRandom(100000000);

            // Properties are only read when Generate runs, so the order of these assignments does
            // not matter.
            SNPSimulator simu = new SNPSimulator(ran);
            simu.GameteNo = 200;
            simu.SiteNo = 100;
            simu.EffectivePopulationSize = 30000;
            simu.RecombinationRate = 1.0e-7;
            simu.MutationRate = 1.0e-6;

            // Generate() with no arguments takes the CAISMMutation path with MutationRate, and
            // BasicInfo and Detail, read below, are set by this call.
            SNPMatrix haplo = simu.Generate();

            System.Console.WriteLine("TMRCA_Mean=" + simu.BasicInfo.TMRCAMean);
            System.Console.WriteLine("TMRCA_Var=" + simu.BasicInfo.TMRCAVariance);
            System.Console.WriteLine("Coalsence#=" + simu.Detail.CoalescenceNo);
            int[] list = haplo.SiteIndices;
            System.Console.WriteLine(list.Length);
        }
        public static void TestEntropy()
        {
        }
        public static void TestLD()
        {
        }
        public static void TestGenerator(int replicateNo)
        {
        }
    }
}

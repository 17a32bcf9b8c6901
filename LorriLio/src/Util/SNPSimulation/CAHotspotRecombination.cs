using System;
using ZALTERO;

namespace LorriLio.Util.SNPSimulation
{
    /// <summary>
    /// Recombination as in CAHomogenousRecombination, but the rate varies over the gaps between
    /// sites: Init lays hotspots over a background of RecombinationRate. FixedHotspotNo hotspots are
    /// spread evenly, each moved by a normal error of standard deviation HotspotImprecision; a
    /// Poisson number with mean ExpectedHotspotNo more fall anywhere. All are kept InterferenceInterval
    /// gaps apart. A hotspot covers HotspotWidth gaps at HotspotRecombinationRate, times a Gamma
    /// factor of mean 1 and variance Alpha (no factor when Alpha is 0).
    /// </summary>
    public class CAHotspotRecombination : ICARecombination
    {
        double n;
        int siteNo;
        ICARandom random;
        double recombinationRate;
        double hotspotRecombinationRate;
        double hotspotImprecision = 0;
        double hotspotWidth = 1;
        double alpha = 0;
        int fixedHotspotNo = 0;
        int expectedHotspotNo = 0;
        int interferenceInterval = 1;
        double[] rates;
        int[] hotspots;
        double[] w;
        double W;
        int[] giBegin;
        int[] giEnd;

        public CAHotspotRecombination(CABasicInfo bi)
        {
            random = bi.Random;
            siteNo = bi.SiteNo;
            n = bi.N;
            recombinationRate = bi.RecombinationRate;
        }

        public double RecombinationRate { get { return recombinationRate; } set { recombinationRate = value; } }
        public double HotspotRecombinationRate { get { return hotspotRecombinationRate; } set { hotspotRecombinationRate = value; } }
        public double HotspotImprecision { get { return hotspotImprecision; } set { hotspotImprecision = value; } }
        public double HotspotWidth { get { return hotspotWidth; } set { hotspotWidth = value; } }
        public double Alpha { get { return alpha; } set { alpha = value; } }
        public int FixedHotspotNo { get { return fixedHotspotNo; } set { fixedHotspotNo = value; } }
        public int ExpectedHotspotNo { get { return expectedHotspotNo; } set { expectedHotspotNo = value; } }
        public int InterferenceInterval { get { return interferenceInterval; } set { interferenceInterval = value; } }

        /// <summary>
        /// Sum of the rates of all gaps
        /// </summary>
        public double OverallRecombinationRate
        {
            get
            {
                return Functions.Sum(rates);
            }
        }

        /// <summary>
        /// Share of each gap in the overall rate
        /// </summary>
        public double[] RecombinationPDF
        {
            get
            {
                double sum = OverallRecombinationRate;
                double[] ret = new double[rates.Length];
                for (int k = 0; k < ret.Length; k++)
                    ret[k] = (sum > 0) ? rates[k] / sum : 1.0 / ret.Length;
                return ret;
            }
        }

        /// <summary>
        /// Gap index of each hotspot's centre
        /// </summary>
        public int[] Hotspots
        {
            get
            {
                return hotspots;
            }
        }

        /// <summary>
        /// Lay out the hotspots for a new run
        /// </summary>
        public void Init()
        {
            int gapNo = siteNo - 1;
            rates = Functions.New(gapNo, recombinationRate);
            int hotspotNo = fixedHotspotNo + random.NextPoisson(expectedHotspotNo);
            ZALTERO.Collections.IntList centres = new ZALTERO.Collections.IntList();
            for (int h = 0; h < hotspotNo; h++)
            {
                // A centre that comes too close to an earlier one is drawn again, a few times at most.
                for (int trial = 0; trial < 100; trial++)
                {
                    double nominal = (h < fixedHotspotNo)
                        ? (h + 0.5) * gapNo / fixedHotspotNo + random.NextNormal(0, hotspotImprecision * hotspotImprecision)
                        : gapNo * random.NextDouble();
                    int centre = Math.Max(0, Math.Min(gapNo - 1, (int) Math.Floor(nominal)));
                    bool apart = true;
                    foreach (int other in centres)
                        if (Math.Abs(other - centre) < interferenceInterval)
                            apart = false;
                    if (apart)
                    {
                        centres.Add(centre);
                        break;
                    }
                }
            }
            hotspots = centres.ToArray();
            int width = Math.Max(1, (int) Math.Round(hotspotWidth));
            foreach (int centre in hotspots)
            {
                double rate = hotspotRecombinationRate;
                if (alpha > 0)
                    rate *= random.NextGamma(1.0 / alpha) * alpha;
                int begin = Math.Max(0, centre - (width - 1) / 2);
                for (int k = begin; k < Math.Min(gapNo, begin + width); k++)
                    rates[k] = rate;
            }
        }

        public double Prepare(CANodes[] nodes, int activeNo, int[] MRCA)
        {
            w = new double[nodes.Length];
            giBegin = new int[w.Length];
            giEnd = new int[w.Length];
            W = 0;
            for (int i = 0; i < w.Length; i++)
            {
                // The gaps are those CAHomogenousRecombination counts, each weighted by its rate.
                if (nodes[i].CalculateG(MRCA, out giBegin[i], out giEnd[i]) > 0)
                    for (int k = giBegin[i]; k <= giEnd[i]; k++)
                        w[i] += rates[k];
                W += w[i];
            }
            return W * 2.0 * n;
        }

        public bool Locate(CANodes[] nodes, int[] MRCA, out int whichGamete, out int whichSite)
        {
            double rn = W * random.NextDouble();
            double cum = 0;
            whichGamete = 0;
            while (whichGamete < nodes.Length - 1 && rn >= cum + w[whichGamete])
                cum += w[whichGamete++];
            // Skip gametes without gaps, which rounding can land on at the end of the scan.
            while (w[whichGamete] <= 0)
                if (--whichGamete < 0)
                    throw new PGException("CAHotspotRecombination", "Locate", "Gamete out of range!");
            rn = w[whichGamete] * random.NextDouble();
            whichSite = giBegin[whichGamete];
            while (whichSite < giEnd[whichGamete] && rn >= rates[whichSite])
                rn -= rates[whichSite++];
            return nodes[whichGamete].CountsForExpNumRec(whichSite, MRCA);
        }
    }
}

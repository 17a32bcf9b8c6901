/*
 * Draws recombination events for one pass. The event count comes from a Poisson with mean
 * overallRate. Each event is placed in an interval drawn from recombinationPDF, whose length is
 * the number of gaps between sites.
 */
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;

namespace LorriLio.Util.SNPSimulation
{
    //Recombination Occurence Generator
    public class RecombinationSites
    {
        private double overall;
        private double[] recPDF;

        public int SiteNo
        {
            // n sites leave n−1 gaps, so 99 probabilities describe 100 sites.
            get { return this.recPDF.Length + 1; }
        }

        public int IntervalNo
        {
            get
            {
                return this.recPDF.Length;
            }
        }

        private Poisson poisson;
        private DiscreteSampling ds;
        public int[] Next()
        {
            //depends on poisson
            int count = poisson.NextIntArray(1)[0];

            if (count == 0)
            {
                int[] noRecomb = new int[0];
                return noRecomb;
            }

            int[] rec = new int[count];
            for (int i = 0; i < rec.Length; i++)
            {
                // Intervals are drawn independently, so the array may repeat an index and is not
                // sorted.
                rec[i] = ds.Next();
            }

            return rec;
        }

        public RecombinationSites(double overallRate, double[] recombinationPDF)
        {
            this.overall = overallRate;
            recPDF = recombinationPDF;

            poisson = new Poisson(overall);
            ds = new DiscreteSampling(recombinationPDF);
        }
    }
}

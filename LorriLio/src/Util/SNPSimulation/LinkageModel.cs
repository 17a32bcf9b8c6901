/*
 * Samples how many recombinations occur between two loci by drawing a Poisson count whose mean is
 * the stored distance. An infinite distance, meaning the loci are unlinked, takes NStat.Next(2)
 * instead.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;


namespace LorriLio.Util.SNPSimulation
{
    //LD simulation
    public class LinkageModel
    {
        private double distance;
        private Poisson poisson;

        public LinkageModel(double distance)
        {
            this.distance = distance;
            this.poisson = new Poisson(distance);
        }

        public int NextRecombinationNo()
        {
            //No LD
            if (Double.IsPositiveInfinity(distance)) 
                return NStat.Next(2);

            // Each call draws a single count, and a Poisson count can be more than one, so callers
            // must handle several crossovers.
            return poisson.NextIntArray(1)[0];
        }

        public double Distance { get { return distance; } }

        //Distance in morgan and recombination quantity
        public double RecombinationRate { get { return PGFunctions.HaldaneRecRate(distance); } }
    }
}

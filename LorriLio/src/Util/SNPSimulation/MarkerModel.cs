/*
 * Holds marker allele frequencies and draws alleles and unordered genotypes from its two samplers,
 * with no link to disease status.
 */
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;

namespace LorriLio.Util.SNPSimulation
{
    public class MarkerModel
    {
        private double[] alleleFreq;
        private DiscreteSampling dsAllele;
        private DiscreteSampling dsGenotype;

        public int AlleleNo { get { return alleleFreq.Length; } }
        /// <summary>
        /// This is the unordered genotype count n(n+1)/2, so two alleles give 3.
        /// </summary>
        public int GenotypeNo { get { return alleleFreq.Length * (alleleFreq.Length + 1) / 2; } }

        public double this[int alleleIndex] { get { return this.alleleFreq[alleleIndex]; } }
        public double[] AlleleFrequencyList{ get { return alleleFreq;}}

        public int NextAllele() { return dsAllele.Next(); }
        public Genotype NextGenotype() {
            return ((Genotype)dsGenotype.NextValue()).Shuffle();
        }
    }
}

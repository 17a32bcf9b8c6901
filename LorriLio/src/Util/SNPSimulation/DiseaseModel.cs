/*
 * Models a disease locus from allele frequencies and a lower-triangular penetrance table, where
 * penetrance[i][k] with k <= i gives the risk for genotype (i,k). The constructor works out the
 * population disease frequency and two genotype distributions, one for everyone and one for
 * affected people. It builds samplers over them so later draws need no recomputation. Genotype
 * frequencies follow Hardy-Weinberg proportions: p squared for homozygotes and 2pq for
 * heterozygotes.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;

namespace LorriLio.Util.SNPSimulation
{
    public class DiseaseModel
    {
        private double[][] penetrance;
        private double[] alleleFreq;
        private double diseaseFreq;

        private DiscreteSampling dsAllele;
        private DiscreteSampling dsGenotype;
        private DiscreteSampling dsAffected;

        public DiseaseModel(double[][] penetrance, double[] alleleFreq)
        {
            // Only the row count is checked here. Row i must still hold at least i+1 entries for
            // the loops below.
            if (penetrance.Length != alleleFreq.Length)
                throw new PGException("DiseaseModel", "(Constructor)", "Invalid disease model: size does not match.");

            this.penetrance = penetrance;
            this.alleleFreq = alleleFreq;

            //calculate genotype frequencies, disease frequency
            diseaseFreq = 0;

            for (int i = 0; i < penetrance.Length; i++)
            {
                for (int k = 0; k <= i; k++)
                {
                    double freq = (i == k) ? alleleFreq[i] * alleleFreq[k] :
                        2 * alleleFreq[i] * alleleFreq[k];
                    // Example with allele frequencies 0.9 and 0.1 and penetrances 0.01, 0.1 and
                    // 0.5 for (0,0), (1,0) and (1,1): 0.81*0.01 + 2*0.9*0.1*0.1 + 0.01*0.5 =
                    // 0.0311.
                    diseaseFreq += penetrance[i][k] * freq;
                }
            }

            int total = alleleFreq.Length * (alleleFreq.Length + 1) / 2;
            double[] pdf = new double[total];
            double[] pdfAffected = new double[total];
            Genotype[] listgg = new Genotype[total];
            int index = 0;

            for (int r = 0; r < alleleFreq.Length; r++)
            {
                for (int k = 0; k <= r; k++)
                {
                    Genotype gg = new Genotype(r, k);
                    // This loop uses the same triangle order as the one above, so pdf, pdfAffected
                    // and listgg stay aligned index by index.
                    pdf[index] = this[gg];
                    pdfAffected[index] = GetAffectedFrequency(gg);
                    listgg[index++] = gg;
                }
            }

            dsAllele = new DiscreteSampling(alleleFreq);
            dsGenotype = new DiscreteSampling(pdf, listgg);
            dsAffected = new DiscreteSampling(pdfAffected, listgg);
        }

        public double GetPenetrance(Genotype g){
            int ig1 = g.First;
            int ig2 = g.Second;
            // Reading [ig2][ig1] relies on ig2 ending up as the larger index, which matches the k
            // <= i triangle the constructor fills.
            Functions.Sort(ref ig1, ref ig2);
            return penetrance[ig2][ig1];
        }

        public double DiseaseFrequency { get { return diseaseFreq; } }

        public double this[int alleleIndex] { get { return alleleFreq[alleleIndex]; } }

        public double this[Genotype g]
        {
            get
            {
                if (g.IsHomozygous)
                    return alleleFreq[g.First] * alleleFreq[g.First];
                else
                    return alleleFreq[g.First] * alleleFreq[g.Second] * 2;
            }
        }

        /// <summary>
        /// This is Bayes' rule, P(genotype | affected). In the example above, (1,1) gives 0.005 /
        /// 0.0311, about 0.16.
        /// </summary>
        public double GetAffectedFrequency(Genotype g) { return GetPenetrance(g) * this[g] / diseaseFreq; }

        public int NextAllele() { return dsAllele.Next(); }

        public Genotype NextGenotype() { return ((Genotype)dsGenotype.NextValue()).Shuffle(); }
        public Genotype NextAffectedGenotype() { return ((Genotype)dsAffected.NextValue()).Shuffle(); }

        public bool IsAffected(Genotype g)
        {
            double p = GetPenetrance(g);
            // If NextDouble draws uniformly on [0,1), this returns true with probability equal to
            // the penetrance.
            return NStat.NextDouble() <= p;
        }
    }
}

/*
 * Estimates per-locus variance components for hierarchical F-statistics by an analysis of variance
 * on allele indicators. Each Compute first calls Count for every group to get its size, allele
 * counts and heterozygote counts. It then forms sums of squares, turns them into mean squares, and
 * solves for the components using the coefficients from GetNC or ComputeNC. The value k returned
 * by Count sets the number of genes per unit. When k is 1, or under HWE, genes are the units;
 * otherwise a within-individual mean square is split off.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Analysis.Structure
{
    /// <summary>
    /// Weir and Cockerham (1984) variance components from the analysis of variance of allele
    /// indicators, summed over alleles. Under HWE, and for haplotypic data, the genes are the
    /// units; otherwise the genes sit within individuals, and the within-individual component is
    /// kept apart.
    /// </summary>
    public partial class TwoLevelFStats
    {
        /// <summary>
        /// stats = {a, a+b+c, c}: a among populations, b among individuals within populations and
        /// c within individuals (b is part of c under HWE). The sums of squares follow GetSSName.
        /// </summary>
        protected override void Compute(int locusIndex, out double[] statsArray, out double[] ssArray)
        {
            Locus locus = loci[locusIndex];
            int[] n = new int[r];
            double[][] x = new double[r][];
            double[][] het = new double[r][];
            int k = 1;
            // Each population is counted separately, and k keeps the value from the last call, so
            // all populations are taken to share one k.
            for(int i = 0; i < r; i++) k = Count(locus[grouping.GetIndices(otuLevel, i)], out n[i], out x[i], out het[i]);
            double N = Functions.Sum(n);

            ssArray = new double[SSNo];
            double sumW = 0, sumG = 0;
            for(int i = 0; i < r; i++)
            {
                double w = 0, g = 0;
                for(int u = 0; u < x[i].Length; u++)
                {
                    double pbar = 0;
                    for(int t = 0; t < r; t++) pbar += x[t][u];
                    // pbar is the pooled frequency of allele u over all k*N genes, so it is the
                    // same for every population i.
                    pbar /= k * N;
                    double p = x[i][u] / (k * n[i]);
                    // Example with k=2 and n={10,20}: if allele u is seen 4 and 20 times, p is 0.2
                    // and 0.5 and pbar is 24/60 = 0.4. This term then adds 20*0.04 + 40*0.01 =
                    // 1.2.
                    ssArray[0] += k * n[i] * Functions.Square(p - pbar);
                    // x(1-p) equals the sum over the population's genes of (indicator - p)
                    // squared; in the example it adds 4*0.8 = 3.2 and 20*0.5 = 10.
                    w += x[i][u] * (1 - p);
                    g += het[i][u] / 2;
                }
                // Slots 1..r hold the within-population sums. Without HWE these exclude the
                // within-individual part g, which is stored in slots r+1..2r instead.
                ssArray[1 + i] = hwe ? w : w - g;
                if(!hwe) ssArray[1 + r + i] = g;
                sumW += w;
                sumG += g;
            }

            double msp = ssArray[0] / (r - 1);
            if(hwe || k == 1)
            {
                int[] genes = new int[r];
                for(int i = 0; i < r; i++) genes[i] = k * n[i];
                // Degrees of freedom are genes minus populations; in the example that is 60 - 2 =
                // 58.
                double msw = sumW / (k * N - r);
                double sa = (msp - msw) / GetNC(genes);
                statsArray = new double[] { sa, sa + msw, msw };
            }
            else
            {
                // Individuals are the units here, so the among-individual mean square divides by N
                // - r and the within-individual one by N. The divisors of 2 below treat each
                // individual as carrying two genes.
                double msi = (sumW - sumG) / (N - r);
                double msg = sumG / N;
                double sa = (msp - msi) / (2 * GetNC(n));
                double sb = (msi - msg) / 2;
                statsArray = new double[] { sa, sa + sb + msg, msg };
            }
        }
    }

    public partial class ThreeLevelFStats
    {
        /// <summary>
        /// stats = {a, a+b+c+w, a+b, w}: a among populations (level 3), b among subpopulations
        /// within populations, c among individuals within subpopulations and w within individuals
        /// (c is part of w under HWE). The sums of squares follow GetSSName.
        /// </summary>
        protected override void Compute(int locusIndex, out double[] statsArray, out double[] ssArray)
        {
            // Each entry of parts is a population holding its subpopulations. The index s below
            // numbers all subpopulations in that order, so w and g are indexed by this flat
            // number, up to grouping.Level2No.
            Locus[][] parts = loci[locusIndex].PartitionByLevel23(grouping);
            int r = parts.Length;
            int sd = grouping.Level2No;
            int alleleNo = loci[locusIndex].Info.AlleleNo;
            int k = 1;
            int[][] n = new int[r][];
            int[] nd = new int[r];
            double[][][] x = new double[r][][];
            double[][] xd = new double[r][];
            double[] xdd = new double[alleleNo];
            double[] w = new double[sd];
            double[] g = new double[sd];
            for(int i = 0, s = 0; i < r; i++)
            {
                n[i] = new int[parts[i].Length];
                x[i] = new double[parts[i].Length][];
                xd[i] = new double[alleleNo];
                for(int j = 0; j < parts[i].Length; j++, s++)
                {
                    double[] het;
                    k = Count(parts[i][j], out n[i][j], out x[i][j], out het);
                    nd[i] += n[i][j];
                    for(int u = 0; u < alleleNo; u++)
                    {
                        xd[i][u] += x[i][j][u];
                        // The same x(1-p) within-group sum as in the two-level case, taken here
                        // per subpopulation.
                        w[s] += x[i][j][u] * (1 - x[i][j][u] / (k * n[i][j]));
                        g[s] += het[u] / 2;
                    }
                }
                for(int u = 0; u < alleleNo; u++) xdd[u] += xd[i][u];
            }
            int N = Functions.Sum(nd);

            ssArray = new double[SSNo];
            double ssB = 0;
            for(int i = 0; i < r; i++)
                for(int u = 0; u < alleleNo; u++)
                {
                    double pd = xd[i][u] / (k * nd[i]);
                    // The population frequency pd is compared with the overall frequency. The
                    // inner loop adds each subpopulation's deviation from its own population's pd
                    // into slot 1+i.
                    ssArray[0] += k * nd[i] * Functions.Square(pd - xdd[u] / (k * N));
                    for(int j = 0; j < n[i].Length; j++)
                        ssArray[1 + i] += k * n[i][j] * Functions.Square(x[i][j][u] / (k * n[i][j]) - pd);
                }
            for(int i = 0; i < r; i++) ssB += ssArray[1 + i];
            for(int s = 0; s < sd; s++)
            {
                // Slot layout: 0 among populations, 1..r among subpopulations per population, then
                // sd within-subpopulation slots, then, without HWE only, sd within-individual
                // slots.
                ssArray[1 + r + s] = hwe ? w[s] : w[s] - g[s];
                if(!hwe) ssArray[1 + r + sd + s] = g[s];
            }

            double msa = ssArray[0] / (r - 1);
            // Degrees of freedom for subpopulations within populations are subpopulations minus
            // populations.
            double msb = ssB / (sd - r);
            double nc1, nc2, nc3;
            if(hwe || k == 1)
            {
                int[][] genes = new int[r][];
                int[] genesd = new int[r];
                for(int i = 0; i < r; i++)
                {
                    genes[i] = new int[n[i].Length];
                    for(int j = 0; j < n[i].Length; j++) genes[i][j] = k * n[i][j];
                    genesd[i] = k * nd[i];
                }
                ComputeNC(r, sd, k * N, genesd, genes, out nc1, out nc2, out nc3);
                double msw = Functions.Sum(w) / (k * N - sd);
                double sb = (msb - msw) / nc3;
                // Components are solved from the bottom up: sb comes from the subpopulation mean
                // square, then sa after nc1 times sb is removed.
                double sa = (msa - msw - nc1 * sb) / nc2;
                statsArray = new double[] { sa, sa + sb + msw, sa + sb, msw };
            }
            else
            {
                ComputeNC(r, sd, N, nd, n, out nc1, out nc2, out nc3);
                double msi = (Functions.Sum(w) - Functions.Sum(g)) / (N - sd);
                double msg = Functions.Sum(g) / N;
                double sc = (msi - msg) / 2;
                // The same bottom-up order applies here, with factors of 2 turning per-individual
                // coefficients into per-gene ones.
                double sb = (msb - msi) / (2 * nc3);
                double sa = (msa - msi - 2 * nc1 * sb) / (2 * nc2);
                statsArray = new double[] { sa, sa + sb + sc + msg, sa + sb, msg };
            }
        }
    }
}

/*
 * Computes, for each locus, the count, frequency and a covariance value of every genotype seen
 * there, optionally adds bootstrap confidence bounds, and returns all loci as one table.
 * SetContext must run before DoJob, because DoJob reads the dataset and the option values that
 * SetContext stores. DoJob walks the unordered genotypes of a locus (j ≤ k) in the same order on
 * up to three passes and skips zero-count genotypes each time. This keeps index x aligned across
 * the arrays, the bootstrap matrix and the table rows.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Microsoft;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Summary
{
    public class GenotypeFrequencyAnalysis : IAnalysis
    {
        #region Options

        /// <summary>
        /// The options match AlleleFrequency, but they carry the "GenotypeFrequency." prefix.
        /// </summary>
        public static OptionItem[] GetOptionList()
        {
            // The default seed comes from the current clock ticks cast to int, so each call to
            // this method can offer a different default.
            return new OptionItem[] { 
                new BoolOption("GenotypeFrequency.Bootstrap", false, "Bootstrap across assays", "Requests bootstrap be performed for confidence intervals"),
                new NumericOption("GenotypeFrequency.BootstrapNo", 0, 100, 10, ushort.MaxValue,
                    "Specifies the number of random samples for bootstrap procedure"),
                new NumericOption("GenotypeFrequency.Range", 3, 0.95, 0, 1,
                    "Specifies a confidence level of (100*range)% be used"),
                new NumericOption("GenotypeFrequency.RGSeed", 0, Math.Abs((int)DateTime.Now.Ticks), 0, int.MaxValue,
                    "Specifies the initial seed for the random number generator"),
                    new BoolOption("GenotypeFrequency.OpenInExcel", false, "Open computed tables in Excel", "Requests computed tables be opened in Excel"),
            };
        }

        public string Type
        {
            get { return "GenotypeFrequency"; }
        }

        #endregion

        #region Fields
        PGData pgd;
        Dictionary parameters;

        private bool bootstrap;
        private double range;
        private int bootstrapNo;
        private int rgSeed;
        private bool openInExcel;
        #endregion

        #region IAnalysis Members

        public Dictionary Options
        {
            get { return parameters; }
        }

        public void SetContext(object input, Dictionary parameters)
        {
            // A null input or any other object fails this test, so the exception is thrown before
            // any field is changed.
            if (!(input is PGData))
                throw new PGException("GenotypeFrequencyAnalysis", "SetContext", "Dataset required for genotyep frequencies!");

            pgd = (PGData)input;
            this.parameters = parameters;

            // The values are read once here and cached in fields. Later changes to the dictionary
            // have no effect until SetContext is called again.
            bootstrap = parameters.GetBoolValue("Bootstrap");
            bootstrapNo = parameters.GetIntValue("BootstrapNo");
            range = parameters.GetDoubleValue("Range");
            rgSeed = parameters.GetIntValue("RGSeed");
            openInExcel = parameters.GetBoolValue("OpenInExcel");
        }

        /// <summary>
        /// Builds one row for each genotype actually seen in each locus; genotypes with zero count
        /// are skipped in every loop.
        /// </summary>
        public AnalysisResult DoJob(ILogger logger)
        {
            NStat.Init(rgSeed);

            TableData td = new TableData();
            td.RowHeader = "Marker";
            td.Name = pgd.Name + ".GenotypeFrequency";

            td.AddColumn(new TDStringColumn("Allele1"));
            td.AddColumn(new TDStringColumn("Allele2"));
            td.AddColumn(new TDNumericColumn("Covariance"));
            td.AddColumn(new TDNumericColumn("Count", 0));
            td.AddColumn(new TDNumericColumn("Freq"));
            if (bootstrap)
            {
                // With a range of 0.95 these headers read about 2.5% and 97.5%, the two tails of a
                // central interval.
                td.AddColumn(new TDNumericColumn((1.0 - range) * 50d + "% l.b."));
                td.AddColumn(new TDNumericColumn((1.0 + range) * 50d + "% u.b."));
            }

            Loci loci = pgd.Loci;
            logger.WriteLine("Computing genotype frequencies...");
            for (int i = 0; i < loci.LocusNo; i++)
            {
                Locus locus = loci[i];

                int ano = locus.Info.AlleleNo;
                int gno = locus.Genotypes.GenotypeNo;

                double[] count = new double[gno];
                double[] covariance = new double[gno];
                double[] freq = new double[gno];
                double[] lb = null;
                double[] ub = null;

                // get frequency and covariance first
                int x = 0;
                // For example, three alleles give the order (0,0), (0,1), (0,2), (1,1), (1,2),
                // (2,2), so each unordered genotype is visited once.
                for (int j = 0; j < ano; j++)
                {
                    for (int k = j; k < ano; k++)
                    {
                        Genotype g = new Genotype(j, k);
                        int c = locus.Genotypes.GetGenotypeCount(g);
                        // Unseen genotypes take no slot, so only the first x entries of the
                        // gno-sized arrays are filled.
                        if (c == 0) continue;

                        count[x] = c;

                        // gg is the genotype frequency, and gg1 and gg2 are the two allele
                        // frequencies. For a homozygote they are equal, so the else branch gives
                        // (pj + Pjj - 2pj²)/n. For example, pj=0.5, Pjj=0.25 and n=100 give
                        // 0.0025.
                        double gg = locus.Genotypes[g];
                        double gg1 = locus.Alleles[j];
                        double gg2 = locus.Alleles[k];

                        // For a heterozygote j,k, the value is Cov(pj, pk) = (Pjk - 4 pj pk) / 2n.
                        // For example, Pjk=0.5, pj=pk=0.5 and n=100 give -0.0025.
                        if (k != j)
                            covariance[x] = (gg - 4 * gg1 * gg2) / (2 * locus.Alleles.EffectiveCount);
                        else
                            covariance[x] = (gg1 + gg - 2 * gg1 * gg2) / (locus.Alleles.EffectiveCount);
                        // x advances only here, after count and covariance have been written for
                        // the same slot.
                        freq[x++] = locus.Genotypes[g];
                    }
                }

                // bootstrap if request
                if (bootstrap)
                {
                    // Unlike the allele analysis, the bootstrap here is built from an explicit
                    // index list of the sample size.
                    Bootstrap bs = new Bootstrap(ZALTERO.Functions.Index(loci[i].SampleSize));
                    // The matrix has one row per genotype slot and one column per replicate, and
                    // it starts at zero.
                    double[][] bootMatrix = ZALTERO.Functions.New(gno, bootstrapNo, 0d);
                    for (int l = 0; l < bootstrapNo; l++)
                    {
                        // Each replicate takes the locus restricted to the indices drawn by
                        // bs.Next().
                        Locus lc = locus[bs.Next()];

                        x = 0;
                        for (int j = 0; j < ano; j++)
                        {
                            for (int k = j; k < ano; k++)
                            {
                                Genotype g = new Genotype(j, k);
                                // The skip test uses the full-sample counts, not the resample's
                                // counts, so row x stays with the same genotype in every
                                // replicate.
                                int c = locus.Genotypes.GetGenotypeCount(g);
                                if (c == 0) continue;
                                // This is the genotype's frequency in the resample. It is zero
                                // when the genotype was drawn for no sample.
                                bootMatrix[x++][l] = lc.Genotypes[j, k];
                            }
                        }
                    }
                    lb = new double[gno];
                    ub = new double[gno];
                    // Bounds are computed for all gno rows. Rows after the last observed genotype
                    // hold only zeros and are never shown.
                    for (int l = 0; l < gno; l++)
                    {
                        DoublePair lm = NStat.CI(bootMatrix[l], range, true);
                        lb[l] = lm.First;
                        ub[l] = lm.Second;
                    }
                }

                // The table pass resets x and repeats the same skip test, so row x lines up with
                // the slots filled above.
                x = 0;
                // show results in table
                for (int j = 0; j < ano; j++)
                {
                    for (int k = j; k < ano; k++)
                    {
                        Genotype g = new Genotype(j, k);
                        if (locus.Genotypes.GetGenotypeCount(g) == 0) continue;

                        // x++ appears only in the last argument. Arguments are evaluated left to
                        // right, so every array is read at the same index before x advances.
                        if (bootstrap)
                            td.AddRow(locus.Name, locus.Info[j], locus.Info[k], covariance[x], count[x], freq[x],
                                lb[x], ub[x++]);
                        else
                            td.AddRow(locus.Name, locus.Info[j], locus.Info[k], covariance[x], count[x], freq[x++]);
                    }
                }
                // Integer percentage. For example, 3 loci report 33, 66 and 100. With no loci the
                // loop does not run and there is no division.
                logger.SetProgress((i + 1) * 100 / loci.LocusNo);
            }

            // Excel is opened only after every locus has been added, so it shows the complete
            // table.
            if (openInExcel)
                ExcelFile.Open(td);

            return new AnalysisResult(td);
        }
        #endregion
    }
}

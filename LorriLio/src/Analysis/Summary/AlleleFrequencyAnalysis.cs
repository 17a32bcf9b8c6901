/*
 * Tabulates, for every allele of every locus, its count and frequency. It adds a variance and
 * standard deviation when the data are not haplotypic, and bootstrap confidence bounds when
 * requested. SetContext stores the dataset and reads the option values. DoJob needs SetContext
 * first: it seeds the random generator, fixes the column set from those two switches, then adds
 * one row per allele in locus order. The column set chosen at the start and the argument lists of
 * the AddRow calls at the end must stay in step.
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
    public class AlleleFrequencyAnalysis : IAnalysis
    {
        #region Options

        /// <summary>
        /// Range is the confidence level, 0.95 by default. The default seed keeps the low 32 bits
        /// of the current tick count with the sign dropped.
        /// </summary>
        public static OptionItem[] GetOptionList()
        {
            return new OptionItem[] { 
                new BoolOption("AlleleFrequency.Bootstrap", false, "Bootstrap across assays", "Requests bootstrap be performed for confidence intervals"),
                new NumericOption("AlleleFrequency.BootstrapNo", 0, 100, 10, ushort.MaxValue,
                    "Specifies the number of random samples for bootstrap procedure"),
                new NumericOption("AlleleFrequency.Range", 3, 0.95, 0, 1,
                    "Specifies a confidence level of (100*range)% be used"),
                new NumericOption("AlleleFrequency.RGSeed", 0, Math.Abs((int)DateTime.Now.Ticks), 0, int.MaxValue,
                    "Specifies the initial seed for the random number generator"),
                    new BoolOption("AlleleFrequency.OpenInExcel", false, "Open computed tables in Excel", "Requests computed tables be opened in Excel"),
            };
        }

        public string Type
        {
            get { return "AlleleFrequency"; }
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
            if (!(input is PGData))
                throw new PGException("AlleleFrequencyAnalysis", "SetContext", "Dataset required for allele frequencies!");

            // Each option is read once into a field, so later changes to the dictionary do not
            // reach DoJob.
            pgd = (PGData)input;
            this.parameters = parameters;

            bootstrap = parameters.GetBoolValue("Bootstrap");
            bootstrapNo = parameters.GetIntValue("BootstrapNo");
            range = parameters.GetDoubleValue("Range");
            rgSeed = parameters.GetIntValue("RGSeed");
            openInExcel = parameters.GetBoolValue("OpenInExcel");
        }

        public AnalysisResult DoJob(ILogger logger)
        {
            NStat.Init(rgSeed);

            // build result
            TableData td = new TableData();
            td.RowHeader = "Marker";
            td.Name = pgd.Name + ".AlleleFrequency";

            td.AddColumn(new TDStringColumn("Allele"));
            td.AddColumn(new TDNumericColumn("Count", 0));
            td.AddColumn(new TDNumericColumn("Freq"));

            if (!pgd.IsHaplotypic)
            {
                td.AddColumn(new TDNumericColumn("Variance", ZALTERO.Functions.FloatPrecision * 2));
                td.AddColumn(new TDNumericColumn("SD"));
            }

            if (bootstrap)
            {
                // Bound labels come from the level: with 0.95 they are about 2.5% and 97.5%, the
                // two tails around the interval.
                td.AddColumn(new TDNumericColumn((1.0 - range) * 50d + "% l.b."));
                td.AddColumn(new TDNumericColumn((1.0 + range) * 50d + "% u.b."));
            }

            Loci loci = pgd.Loci;
            logger.WriteLine("Computing allele frequencies...");
            for (int i = 0; i < loci.LocusNo; i++)
            {
                Locus locus = loci[i];

                // All per-allele arrays are sized by the locus's allele number. lb and ub stay
                // null unless bootstrap is on, and they are only read in that branch.
                int ano = locus.Info.AlleleNo;

                double[] count = new double[ano];
                double[] freq = new double[ano];
                double[] variance = new double[ano];
                double[] sd = new double[ano];
                double[] lb = null;
                double[] ub = null;

                // get frequency and variance first
                for (int j = 0; j < ano; j++)
                {
                    double p = locus.Alleles[j];
                    count[j] = locus.Alleles.GetAlleleCount(j);
                    freq[j] = p;
                    if (!pgd.IsHaplotypic)
                    {
                        double pp = locus.Genotypes[j, j];
                        // Variance is (p + pp - 2p²) divided by the effective count, with pp the
                        // j/j entry of Genotypes. For p = 0.5, pp = 0.25 and an effective count of
                        // 100 this gives 0.0025 and an SD of 0.05. When pp equals p² the numerator
                        // reduces to p(1 - p).
                        variance[j] = (p + pp - 2.0 * p * p) / locus.Alleles.EffectiveCount;
                        sd[j] = Math.Sqrt(variance[j]);
                    }
                }

                // bootstrap if request
                if (bootstrap)
                {
                    // Each replicate takes an index from Bootstrap.Next over the locus's sample
                    // size and indexes the locus with it. It stores every allele's frequency in
                    // that replicate's column of an allele-by-replicate matrix.
                    Bootstrap bs = new Bootstrap(loci[i].SampleSize);
                    double[][] bootMatrix = ZALTERO.Functions.New(ano, bootstrapNo, 0d);
                    for (int l = 0; l < bootstrapNo; l++)
                    {
                        Locus lc = locus[bs.Next()];
                        for (int j = 0; j < ano; j++)
                            bootMatrix[j][l] = lc.Alleles[j];
                    }
                    lb = new double[ano];
                    ub = new double[ano];
                    // Each allele row of the matrix gives one interval at the chosen level, with
                    // First taken as the lower bound and Second as the upper.
                    for (int l = 0; l < ano; l++)
                    {
                        DoublePair lm = NStat.CI(bootMatrix[l], range, true);
                        lb[l] = lm.First;
                        ub[l] = lm.Second;
                    }
                }

                // show results in table
                for (int j = 0; j < ano; j++)
                {
                    // The four row shapes match the four column sets: haplotypic data omit
                    // variance and SD, and the bounds come last only with bootstrap.
                    if (bootstrap)
                    {
                        if (pgd.IsHaplotypic)
                            td.AddRow(locus.Name, locus.Info[j], count[j], freq[j], lb[j], ub[j]);
                        else
                            td.AddRow(locus.Name, locus.Info[j], count[j], freq[j],
                                variance[j], sd[j],
                                lb[j], ub[j]);
                    }
                    else
                    {
                        if (pgd.IsHaplotypic)
                            td.AddRow(locus.Name, locus.Info[j], count[j], freq[j]);
                        else
                            td.AddRow(locus.Name, locus.Info[j], count[j], freq[j],
                                variance[j], sd[j]);
                    }
                }
                // Progress advances once per locus by an integer percent.
                logger.SetProgress((i + 1) * 100 / loci.LocusNo);
            }

            if (openInExcel)
                ExcelFile.Open(td);

            return new AnalysisResult(td);
        }
        
        #endregion
    }
}

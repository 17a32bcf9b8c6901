/*
 * Computes per-marker population-genetic statistics from a PGData dataset and returns them as
 * tables. SetContext must run first: it rejects other input and copies each option into a field
 * that the later methods read. DoJob builds the main marker table through GetSummary, which calls
 * GetArray once per enabled statistic and appends a Mean row; optional OTU tables rerun GetSummary
 * on the rows of each group and keep only that Mean row, and an optional bootstrap table resamples
 * each column's marker values. NStat is reseeded with RGSeed at the start of DoJob and of every
 * GetSummary call.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Microsoft;
using ZALTERO.Projects;
using NMath = ZALTERO.Statistics.NStat;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Summary
{
	public class SummaryAnalysis : IAnalysis {
        private PGData pgd;
        private Dictionary parameters;
        private ILogger logger;
        /// <summary>
        /// These flags and settings are set only by SetContext; each boolean switches one column of
        /// the main table or one extra table on.
        /// </summary>
        private bool sampleSize;
        private bool ObsNo;
        private bool alleleNo;
        private bool availability;
        private bool geneDiversity;
        private bool heterozygosity;
        private bool smmIndex;
        private bool inbreedingCoefficient;
        private bool level3Summary;
        private bool level2Summary;
        private bool level1Summary;
        /// <summary>
        /// Compared against the exact strings "Unbiased" and "Moment"; any other value takes the
        /// other branch.
        /// </summary>
        private string geneDiversityMethod;
        private string inbreedingCoefficientMethod;
        private bool pic;
        private bool bootstrap;
        /// <summary>
        /// Confidence level for the bootstrap bounds, limited to 0 to 1 by its option; 0.95 gives
        /// bounds near 2.5% and 97.5%.
        /// </summary>
        private double range;
        private int bootstrapNo;
        private int rgSeed;
        private bool openInExcel;
        /// <summary>
        /// Holds a column name in the mapping info, not a length; GetArray looks it up to read each
        /// marker's repeat unit length.
        /// </summary>
        private string repeatUnitLength;

        #region Option list
        /// <summary>
        /// Declares each option with its default and bounds; SetContext reads the same keys without
        /// the "Summary." prefix, so a renamed option has to change in both places. The RGSeed
        /// default comes from the clock ticks, so it changes from run to run unless set.
        /// </summary>
        public static OptionItem[] GetOptionList() {
            return new OptionItem[] {
				new BoolOption("Summary.SampleSize",         true,  "Sample size",                "Requests sample size be computed"),
				new BoolOption("Summary.ObsNo",              true,  "Number of observation",      "Requests number of observation be computed"),
				new BoolOption("Summary.AlleleNo",           true,  "Allele number",               "Requests allele number be computed"),
				new BoolOption("Summary.Availability",       true,  "Availability",               "Requests availability be computed"),
				new BoolOption("Summary.GeneDiversity",      true,  "Gene diversity",              "Requests gene diversity be computed"),
				new BoolOption("Summary.PIC",                true,  "Polymorphism information content", "Requests polymorphism information content be computed"),
				new BoolOption("Summary.Heterozygosity",     true,  "Heterozygosity",             "Requests heterozygosity be computed"),
                new BoolOption("Summary.SMMIndex",           false,  "Stepwise mutation index",            "Requests stepwise mutation index be computed"),
                new StringOption("Summary.SMMIndexColumnName", "RepeatUnitLength", "Names the repeat unit length column used for SMM index"),
				new BoolOption("Summary.InbreedingCoefficient",	false, "Inbreeding coefficient",     "Requests inbreeding coefficient be computed"),
				new BoolOption("Summary.Level3Summary",      false, "Summary table for level-3 OTUs",   "Requests a summary table for level-3 OTUs be computed"),
				new BoolOption("Summary.Level2Summary",      false, "Summary table for level-2 OTUs",   "Requests a summary table for level-2 OTUs be computed"),
				new BoolOption("Summary.Level1Summary",      false, "Summary table for level-1 OTUs",   "Requests a summary table for level-1 OTUs be computed"),
                new TypeOption("Summary.GeneDiversityMethod", "Biased",   new string[] { "Biased", "Unbiased" }, 
                                                             "Specifies the method used to compute gene diversity"),
                new TypeOption("Summary.InbreedingCoefficientMethod",    "Moment", new string[]{"Moment", "MLE"},
                                                             "Specifies the method used to compute inbreeding coefficient"),
				new BoolOption("Summary.Bootstrap",	         false, "Bootstrap across loci",      "Requests bootstrap (across loci) be performed for confidence intervals"),
				new NumericOption("Summary.BootstrapNo",     0, 100, 10, ushort.MaxValue,         "Specifies the number of random samples for bootstrap procedure"),
				new NumericOption("Summary.Range", 3, 0.95, 0.0, 1.0,                             "Specifies a confidence level of (100*range)% be used"),
				new NumericOption("Summary.RGSeed", 0, Math.Abs((int)DateTime.Now.Ticks), 0.0, int.MaxValue, 
                                                                                                  "Specifies the initial seed for the random number generator"),
				new BoolOption("Summary.OpenInExcel",        false, "Open computed tables in Excel","Requests computed tables be opened in Excel")
            };
        }        
        #endregion

        #region IAnalysis Members
        /// <summary>
        /// Stores parameters before the type check, so Options returns them even when a PGException
        /// is thrown for non-PGData input.
        /// </summary>
        public void SetContext(object input, Dictionary parameters) {
            this.parameters = parameters;
            if(!(input is PGData))
                throw new PGException("SummaryAnalysis", "SetContext", "Dataset required for summary statistics");
            pgd = (PGData)input;
            sampleSize = parameters.GetBoolValue("SampleSize");
            ObsNo = parameters.GetBoolValue("ObsNo");
            alleleNo = parameters.GetBoolValue("AlleleNo");
            availability = parameters.GetBoolValue("Availability");
            geneDiversity = parameters.GetBoolValue("GeneDiversity");
            heterozygosity = parameters.GetBoolValue("Heterozygosity");
            smmIndex = parameters.GetBoolValue("SMMIndex");
            level3Summary = parameters.GetBoolValue("Level3Summary");
            level2Summary = parameters.GetBoolValue("Level2Summary");
            level1Summary = parameters.GetBoolValue("Level1Summary");
            geneDiversityMethod = parameters.GetStringValue("GeneDiversityMethod");
            inbreedingCoefficientMethod = parameters.GetStringValue("InbreedingCoefficientMethod");
            pic = parameters.GetBoolValue("PIC");
            inbreedingCoefficient = parameters.GetBoolValue("InbreedingCoefficient");
            bootstrap = parameters.GetBoolValue("Bootstrap");
            bootstrapNo = parameters.GetIntValue("BootstrapNo");
            range = parameters.GetDoubleValue("Range");
            openInExcel = parameters.GetBoolValue("OpenInExcel");
            rgSeed = parameters.GetIntValue("RGSeed");
            repeatUnitLength = parameters.GetStringValue("SMMIndexColumnName");
        }

        public string Type {
            get { return "Summary"; }
        }

        public Dictionary Options {
            get { return parameters; }
        }

        /// <summary>
        /// tableNo counts the main table plus one per enabled optional table, so the array has no
        /// empty slot as long as the blocks below fill it in the same order; e.g. Level3Summary and
        /// Bootstrap on give three tables.
        /// </summary>
        public AnalysisResult DoJob(ILogger logger) {
            NStat.Init(rgSeed);
            this.logger = logger;
            int tableNo = 1;
            if(level3Summary) tableNo++;
            if(level2Summary) tableNo++;
            if(level1Summary) tableNo++;
            if(bootstrap) tableNo++;
            TableData[] tables = new TableData[tableNo];
            int index = 0;
            logger.WriteLine("Working on summary table...");
            double[] means;
            string[] names;
            // The main table's column names fix the columns of every OTU table, which fills its
            // rows from later GetSummary calls on row subsets.
            TableData summary = GetSummary(pgd.Loci, out means);
            summary.Name = pgd.Name + ".Summary";
            names = (string[])summary.GetColumnNames();
            tables[index++] = summary;
            if(level3Summary) {
                logger.WriteLine("Working on level-3 summary table...");
                tables[index] = SummaryTable(names, "Level-3");
                tables[index].RowHeader = "Level-3 OTU";
                tables[index++].Name = pgd.Name + ".Level3Summary";
            }
            if(level2Summary) {
                logger.WriteLine("Working on level-2 summary table...");
                tables[index] = SummaryTable(names, "Level-2");
                tables[index].RowHeader = "Level-2 OTU";
                tables[index++].Name = pgd.Name + ".Level2Summary";
            }
            if(level1Summary) {
                logger.WriteLine("Working on level-1 summary table...");
                tables[index] = SummaryTable(names, "Level-1");
                tables[index].RowHeader = "Level-1 OTU";
                tables[index++].Name = pgd.Name + ".Level1Summary";
            }
            if(bootstrap) {
                logger.WriteLine("Bootstrap across loci...");
                // excludeLastRow is true because the main table's last row is the Mean row, which
                // is not a marker value.
                tables[index] = Bootstrap(summary, bootstrapNo, range, true);
                tables[index].Name = pgd.Name + ".SummaryBootstrap";
            }
            if(openInExcel)
                ExcelFile.Open(tables);
            return new AnalysisResult(tables);
        }
        #endregion

        /// <summary>
        /// Collects, for each locus, the numerator and denominator of the moment inbreeding
        /// estimate, so GetSummary can divide them per locus and also form a ratio of their means.
        /// </summary>
        private Pair GetPairArray(Loci loci) {
            double[] numerators = new double[loci.LocusNo];
            double[] denominators = new double[loci.LocusNo];
            for(int i = 0; i < numerators.Length; i++) {
                LocusSummary ls = new LocusSummary(loci[i]);
                DoublePair p = ls.InbreedingCoefficientPair();
                numerators[i] = p.First;
                denominators[i] = p.Second;
            }
            return new Pair(numerators, denominators);
        }

        /// <summary>
        /// Returns one value per locus for the named statistic, building a new LocusSummary for
        /// each locus on every call; an unmatched name leaves every entry at 0.
        /// </summary>
        private double[] GetArray(Loci loci, string statistics) {
            double[] values = new double[loci.LocusNo];
            for(int i = 0; i < values.Length; i++) {
                LocusSummary ls = new LocusSummary(loci[i]);
                switch(statistics) {
                    case "MajorAlleleFrequency":
                        values[i] = ls.MajorAlleleFrequency;
                        break;
                    case "SampleSize":
                        values[i] = ls.SampleSize;
                        break;
                    case "GenotypeNo":
                        values[i] = ls.GenotypeNo;
                        break;
                    case "ObsNo":
                        values[i] = ls.ObsNo;
                        break;
                    case "AlleleNo":
                        values[i] = ls.AlleleNo;
                        break;
                    case "Availability":
                        values[i] = ls.Availability();
                        break;
                    case "Heterozygosity":
                        values[i] = ls.Heterozygosity();
                        break;
                    case "GeneDiversity":
                        // Only the exact string "Unbiased" selects the unbiased estimator; every
                        // other value uses the biased one.
                        if(geneDiversityMethod == "Unbiased")
                            values[i] = ls.UnbiasedDiversity();
                        else
                            values[i] = ls.Diversity();
                        break;
                    case "InbreedingCoefficient":
                        // Reached when the method is not "Moment"; GetSummary handles the moment
                        // case through GetPairArray.
                        values[i] = ls.InbreedingCoefficientMLE();
                        break;
                    case "PIC":
                        values[i] = ls.PIC();
                        break;
                    case "SMMIndex":
                        // When the named info column is absent the index is negative and every
                        // locus keeps 0. Mapping is indexed by the locus position i, and the cell
                        // is converted to an int repeat length.
                        int infoIndex = pgd.Mapping.GetInfoIndex(repeatUnitLength);
                        if(infoIndex >= 0)
                            values[i] = ls.GetSMMIndex(Convert.ToInt32(pgd.Mapping[i, infoIndex]));
                        break;
                }
            }
            return values;
        }

        /// <summary>
        /// Adds columns in a fixed order and pushes each column's mean onto meanList in that same
        /// order, so the Mean row lines up with the columns; SummaryTable depends on that order
        /// when it copies means into its own columns.
        /// </summary>
        private TableData GetSummary(Loci loci, out double[] means) {
            NStat.Init(rgSeed);
            TableData td = new TableData();
            td.RowHeader = "Marker";
            DoubleList meanList = new DoubleList();
            double[] values = null;
            logger.WriteLine("Computing major allele frequency...");
            values = GetArray(loci, "MajorAlleleFrequency");
            meanList.Add(Functions.Mean(values));
            td.AddColumn(new TDNumericColumn("Major.Allele.Frquency", values, 4));
            // Genotype number is added only for diplotypic loci, so the column set depends on the
            // data as well as the flags.
            if(loci.IsDiplotypic) {
                logger.WriteLine("Computing genotype number...");
                values = GetArray(loci, "GenotypeNo");
                meanList.Add(Functions.Mean(values));
                td.AddColumn(new TDNumericColumn("GenotypeNo", values, 4));
            }
            if(sampleSize) {
                logger.WriteLine("Computing sample size...");
                values = GetArray(loci, "SampleSize");
                meanList.Add(Functions.Mean(values));
                td.AddColumn(new TDNumericColumn("SampleSize", values, 4));
            }
            if(ObsNo) {
                logger.WriteLine("Computing number of observation...");
                values = GetArray(loci, "ObsNo");
                meanList.Add(Functions.Mean(values));
                td.AddColumn(new TDNumericColumn("No. of obs.", values, 4));
            }
            if(alleleNo) {
                logger.WriteLine("Computing allele number...");
                values = GetArray(loci, "AlleleNo");
                meanList.Add(Functions.Mean(values));
                td.AddColumn(new TDNumericColumn("AlleleNo", values, 4));
            }
            if(availability) {
                logger.WriteLine("Computing availability...");
                values = GetArray(loci, "Availability");
                meanList.Add(Functions.Mean(values));
                td.AddColumn(new TDNumericColumn("Availability", values, 4));
            }
            if(geneDiversity) {
                logger.WriteLine("Computing gene diversity...");
                values = GetArray(loci, "GeneDiversity");
                meanList.Add(Functions.Mean(values));
                td.AddColumn(new TDNumericColumn("GeneDiversity", values, 4));
            }
            if(heterozygosity) {
                logger.WriteLine("Computing heterozygosity...");
                values = GetArray(loci, "Heterozygosity");
                meanList.Add(Functions.Mean(values));
                td.AddColumn(new TDNumericColumn("Heterozygosity", values, 4));
            }
            if(pic) {
                logger.WriteLine("Computing PIC...");
                values = GetArray(loci, "PIC");
                meanList.Add(Functions.Mean(values));
                td.AddColumn(new TDNumericColumn("PIC", values, 4));
            }
            if(smmIndex) {
                logger.WriteLine("Computing SMM index...");
                values = GetArray(loci, "SMMIndex");
                meanList.Add(Functions.Mean(values));
                td.AddColumn(new TDNumericColumn("SMMIndex", values, 4));
            }
            if(inbreedingCoefficient) {
                logger.WriteLine("Computing inbreeding coefficient...");
                // Each locus gets numerator / denominator, but the Mean entry is the mean
                // numerator over the mean denominator; e.g. numerators 0.1 and 0.3 over
                // denominators 0.5 and 0.1 give per-locus 0.2 and 3.0 but a Mean of 0.2 / 0.3 ≈
                // 0.667. A zero denominator yields Infinity or NaN for that locus.
                if(inbreedingCoefficientMethod == "Moment") {
                    Pair pair = GetPairArray(loci);
                    double[] numerators = (double[])pair.First;
                    double[] denominators = (double[])pair.Second;
                    values = new double[loci.LocusNo];
                    for(int i = 0; i < values.Length; i++)
                        values[i] = numerators[i] / denominators[i];
                    meanList.Add(Functions.Mean(numerators) / Functions.Mean(denominators));
                    td.AddColumn(new TDNumericColumn("f", values, 4));
                } else {
                    values = GetArray(loci, "InbreedingCoefficient");
                    meanList.Add(Functions.Mean(values));
                    td.AddColumn(new TDNumericColumn("f", values, 4));
                }
            }
            // Rows are keyed by marker names from the mapping; the Mean row is appended afterwards
            // under its own key.
            td.SetRowKeys(pgd.Mapping.GetMarkerList());
            means = meanList.ToArray();
            td.AddRow("Mean", means);
            return td;
        }

        /// <summary>
        /// Maps the level label to an OtuLevelType, with any other label staying Level4, then for
        /// each OTU at that level reruns GetSummary on that OTU's rows and keeps only the returned
        /// means as the OTU's row.
        /// </summary>
        private TableData SummaryTable(string[] names, string otuLevelString) {
            OtuLevelType level = OtuLevelType.Level4;
            switch(otuLevelString) {
                case "Level-3":
                    level = OtuLevelType.Level3;
                    break;
                case "Level-2":
                    level = OtuLevelType.Level2;
                    break;
                case "Level-1":
                    level = OtuLevelType.Level1;
                    break;
            }
            TableData td = new TableData();
            // Columns are created empty, named after the main table, and AddRow fills them
            // position by position from each means array.
            for(int i = 0; i < names.Length; i++)
                td.AddColumn(new TDNumericColumn(names[i], 4));
            double[] means;
            for(int otu = 0; otu < pgd.Grouping.GetOtuNo(level); otu++) {
                // Takes a row subset of the loci made of the indices grouped under this OTU, so
                // each OTU row uses the same statistics on its own rows only.
                Loci subLoci = pgd.Loci[SubTableType.SubRows, (int[])new Subset(pgd.Grouping.GetIndices(level, otu))];
                GetSummary(subLoci, out means);
                td.AddRow(pgd.Grouping.GetOtuName(level, otu), means);
            }
            return td;
        }

        /// <summary>
        /// Appends Mean, SD and the lower and upper confidence-bound rows; non-numeric columns are
        /// skipped and leave null in those rows. Values are sorted before NStat.CI receives them.
        /// With ciRange 0.95 the labels come from (1 - 0.95) * 100 / 2 ≈ 2.5 and (1 + 0.95) * 100 /
        /// 2 ≈ 97.5.
        /// </summary>
        private void AddSummary(TableData td, double ciRange) {
            object[] means = new object[td.Cols];
            object[] sds = new object[td.Cols];
            object[] upperBounds = new object[td.Cols];
            object[] lowerBounds = new object[td.Cols];
            for(int i = 0; i < td.Cols; i++) {
                if(!td[i].IsNumeric)
                    continue;
                double[] values = (double[])td[i].ToArray();
                Array.Sort(values);
                means[i] = Functions.Mean(values);
                sds[i] = Functions.SD(values);
                DoublePair ci = NStat.CI(values, ciRange, false);
                lowerBounds[i] = ci.First;
                upperBounds[i] = ci.Second;
            }
            td.AddRow("Mean", means);
            td.AddRow("SD", sds);
            td.AddRow(((1.0 - ciRange) * 100.0 / 2.0) + "% l.b.", lowerBounds);
            td.AddRow(((1.0 + ciRange) * 100.0 / 2.0) + "% u.b.", upperBounds);
        }

        /// <summary>
        /// Draws bootNumber resamples of the column's values and stores the mean of each; a column
        /// with one value or none returns an empty column with the same name and precision.
        /// </summary>
        private TDNumericColumn Bootstrap(TDNumericColumn column, int bootNumber, bool excludeLastRow) {
            TDNumericColumn result = new TDNumericColumn(column.Name, column.FloatPrecision);
            if(column.Count <= 1)
                return result;
            double[] values = (double[])column.ToArray();
            if(excludeLastRow)
                values = Functions.SubArray(values, new Subset(values.Length - 1));
            double[] bootMeans = new double[bootNumber];
            // Each sampler.Next() gives an index set over the values, and the values at those
            // indices are averaged into one bootstrap mean.
            ZALTERO.Statistics.Bootstrap sampler = new ZALTERO.Statistics.Bootstrap(Functions.Index(values.Length));
            for(int i = 0; i < bootNumber; i++)
                bootMeans[i] = Functions.Mean(Functions.SubArray(values, new Subset(sampler.Next())));
            result.AddRange(bootMeans);
            return result;
        }

        /// <summary>
        /// Turns each numeric column of td into a column of bootNumber resampled means, keyed "#1"
        /// to "#n", then AddSummary appends the mean, SD and confidence rows beneath them.
        /// </summary>
        private TableData Bootstrap(TableData td, int bootNumber, double ciRange, bool excludeLastRow) {
            TableData result = new TableData();
            foreach(TDColumn column in td)
                if(column.IsNumeric)
                    result.AddColumn(Bootstrap((TDNumericColumn)column, bootNumber, excludeLastRow));
            result.RowHeader = "Rep#";
            // keys is sized from result.Rows but filled for bootNumber entries; these match when
            // every column was resampled.
            string[] keys = new string[result.Rows];
            for(int i = 0; i < bootNumber; i++)
                keys[i] = "#" + (i + 1);
            result.SetRowKeys(keys);
            AddSummary(result, ciRange);
            return result;
        }
	}
}

/*
 * Supplies allele-based data and scoring to the core-set search. CSAlleleData holds per-locus
 * allele tables plus line and marker names, taken either from loaded project data or from a
 * delimited file, and computes per-line sampling weights and allele statistics over any chosen
 * subset of lines. Three criterion classes wrap those statistics behind CSCriterion so the search
 * can score candidate sets. Plugin managers map a data-type index and a criterion index to these
 * objects; the two concrete managers differ only in whether the data name is a solution item or a
 * file path. CoreSetBatchAnalysis defines the option set, and once SetContext has stored the batch
 * info, DoJob runs the search with a solution-backed manager.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using ZALTERO.Projects;
using ZALTERO.GUI;
using VELMERIX;

namespace LorriLio.Design.LineSelection
{
    /// <summary>
    /// Every line index used by the methods below is a position in assays, and cache holds the loci
    /// whose per-line counts those indices address.
    /// </summary>
    public class CSAlleleData : ICSData
    {
        private Dictionary parameters;
        private Loci cache = null;
        private string[] assays = null;
        private string[] markers = null;
        public CSAlleleData(PGData data, Dictionary parameters)
        {
            this.parameters = parameters;
            cache = data.Loci;
            assays = data.Grouping.GetAssayList();
            markers = data.Mapping.GetMarkerList();
        }
        /// <summary>
        /// The file is a table whose first row holds marker names and whose first column holds line
        /// names. Removing the top row first means the left column removed next no longer holds the
        /// header's corner cell, and the start index 1 skips that corner cell in the header row.
        /// The remaining cells are genotype strings handed to Loci.ParseGeneral with the separator
        /// string "/:".
        /// </summary>
        public CSAlleleData(string fileName, Dictionary parameters)
        {
            Table matrix = Table.Load(fileName, Constants.DefaultDelim);
            // Gets the markers.
            this.markers = Functions.ToStringArray(1, matrix.Remove(DirectionType.Top));
            this.assays = Functions.ToStringArray(matrix.Remove(DirectionType.Left));
            // Duplicate line names are rejected before any genotype is parsed.
            if (!Functions.IsUnique(assays)) throw new PGException("CSAlleleData", "(Constructor)", "Line names must be unique!");
            cache = Loci.ParseGeneral((string[][])matrix, markers, "/:");
            this.parameters = parameters;
        }
        #region ICSData Members

        public string[] Labels { get { return assays; } }
        public string GetLabel(int index) { return assays[index]; }
        public int Size { get { return assays.Length; } }
        /// <summary>
        /// When "useweight" is true, or absent since it defaults to true, each line weighs its
        /// private allele count plus one. A line with no private alleles therefore keeps weight 1
        /// and can still be drawn; for example, 2 private alleles across all loci give weight 3.
        /// Otherwise every line gets weight 1.
        /// </summary>
        public double[] Weight 
        { 
            get
            {
                if (parameters.GetBoolValue("useweight", true))
                {
                    double[] weight = new double[assays.Length];
                    for (int i = 0; i < weight.Length; i++) weight[i] = GetPrivateAlleleNumber(i) + 1.0;
                    return weight;
                }
                else return Functions.New(Size, 1.0);
            }
        }
        public Dictionary Parameters { get { return parameters; } }

        #endregion

        /// <summary>
        /// Sums, over all loci, the private alleles that locus reports for the line at index.
        /// </summary>
        private double GetPrivateAlleleNumber(int index)
        {
            double count = 0.0;
            for (int i = 0; i < cache.LocusNo; i++) count += cache[i].GetPrivateAlleleNo(index);
            return count;
        }
        /// <summary>
        /// Computes one statistic per locus for the selected lines and returns its mean over loci,
        /// or 0 when there are no loci. Count returns the allele counts within the selection and
        /// reports through aan the value the "Number" case uses. Diversity and Entropy first
        /// normalise the counts to frequencies in place. An unrecognised name leaves every locus at
        /// 0.
        /// </summary>
        private double SubAssaysStatistic(string name, int[] selected, params object[] parameters)
        {

            double[] value = new double[cache.LocusNo];
            for (int i = 0; i < cache.LocusNo; i++)
            {
                int aan, agfn;
                double[] alleleFrequency = cache[i].Count(selected, out agfn, out aan);
                // Frequencies must by transform to probability.
                switch (name)
                {
                    case "Number":
                        value[i] = aan;
                        break;
                    case "Diversity":
                        Functions.ToFrequency(alleleFrequency);
                        value[i] = NStat.Diversity(alleleFrequency);
                        break;
                    case "Entropy":
                        Functions.ToFrequency(alleleFrequency);
                        value[i] = NStat.Entropy(alleleFrequency);
                        break;
                }
            }
            if (value.Length == 0) return 0;
            else return Functions.Mean(value);
        }
        /// <summary>
        /// Multiplying the per-locus mean back by the locus count gives a total: loci with 2, 4 and
        /// 3 alleles average 3, and 3 times 3 loci gives 9.
        /// </summary>
        public double GetAlleleNumber(int[] selected) { return SubAssaysStatistic("Number", selected) * cache.LocusNo; }
        public double GetAlleleEntropy(int[] selected) { return SubAssaysStatistic("Entropy", selected); }
        public double GetAlleleDiversity(int[] selected) { return SubAssaysStatistic("Diversity", selected); }
    }
    #region Criterions for general data
    ///////////////////////////////////////////////////////////////////////
    // Standard Criterion

    public class CSAlleleNumber : CSCriterion
    {
        CSAlleleData csd;
        public CSAlleleNumber(CSAlleleData csd) { this.csd = csd; }
        public override string Name { get { return "AlleleNumber"; } }
        public override double GetValue(int[] selected) { return csd.GetAlleleNumber(selected); }
    }
    public class CSAlleleEntropy : CSCriterion
    {
        CSAlleleData csd;
        public CSAlleleEntropy(CSAlleleData csd) { this.csd = csd; }
        public override string Name { get { return "AlleleEntropy"; } }
        public override double GetValue(int[] selected) { return csd.GetAlleleEntropy(selected); }
    }
    public class CSAlleleDiversity : CSCriterion
    {
        CSAlleleData csd;
        public CSAlleleDiversity(CSAlleleData csd) { this.csd = csd; }
        public override string Name { get { return "GeneDiversity"; } }
        public override double GetValue(int[] selected) { return csd.GetAlleleDiversity(selected); }
    }
    #endregion
    #region Plugin managers
    /// <summary>
    /// Data type 0, the allele data, is the only supported type, with criteria 0 to 2. The indices
    /// in GetInstance, GetCriterionNumber and GetCriterionName must stay aligned, and each
    /// criterion's Name matches its entry in GetCriterionName. Any other index throws PGException.
    /// </summary>
    public abstract class CSPluginManager : ICSPluginManager
    {
        public abstract ICSData GetInstance(string name, int index, Dictionary parameters);
        public CSCriterion GetInstance(ICSData csd, int dataTypeIndex, int criterionIndex)
        {
            switch (dataTypeIndex)
            {
                case 0:
                    switch (criterionIndex)
                    {
                        // Each cast throws if csd is not a CSAlleleData.
                        case 0: return new CSAlleleNumber((CSAlleleData)csd);
                        case 1: return new CSAlleleEntropy((CSAlleleData)csd);
                        case 2: return new CSAlleleDiversity((CSAlleleData)csd);
                    }
                    break;
            }
            throw new PGException("CSPluginManager", "GetInstance", "Unsupported data type or criterion.");
        }
        public int GetCriterionNumber(int dataTypeIndex)
        {
            switch (dataTypeIndex)
            {
                case 0: return 3;
            }
            throw new PGException("CSPluginManager", "GetCriterionNumber", "Unsupported data type or criterion.");
        }
        public string GetCriterionName(int dataTypeIndex, int criterionIndex)
        {
            switch (dataTypeIndex)
            {
                case 0:
                    switch (criterionIndex)
                    {
                        case 0: return "AlleleNumber";
                        case 1: return "AlleleEntropy";
                        case 2: return "GeneDiversity";
                    }
                    break;
            }
            throw new PGException("CSPluginManager", "GetCriterionName", "Unsupported data type or criterion.");
        }

    }
    public class CSSolutionPluginManager : CSPluginManager
    {
        Solution solution;
        public CSSolutionPluginManager(Solution solution) { this.solution = solution; }
        public override ICSData GetInstance(string name, int index, Dictionary parameters)
        {
            switch (index)
            {
                // Here name is looked up as a data item of the solution.
                case 0: return new CSAlleleData((PGData)solution.GetData(name), parameters);
            }
            throw new PGException("CSSolutionPluginManager", "GetInstance", "Unsupported data type.");
        }
    }
    public class CSBatchPluginManager : CSPluginManager
    {
        public override ICSData GetInstance(string name, int index, Dictionary parameters)
        {
            switch (index)
            {
                // Here name is treated as the path of the table file.
                case 0: return new CSAlleleData(name, parameters);
            }
            throw new PGException("CSBatchPluginManager", "GetInstance", "Unsupported data type.");
        }
    }
    #endregion
    #region Analyses for Design
    public class CoreSetBatchAnalysis : IAnalysis
    {
        #region CoreSetBatchAnalysis specified member

        Solution solution;

        #endregion

        /// <summary>
        /// Builds the user-editable option list. The seed default comes from the current clock
        /// ticks, so separate runs differ unless a seed is entered.
        /// </summary>
        public static Options GetOptions()
        {
            Options options = new Options();
            options.Add(new NumericOption("CoreSet.UpdateFreq", 0, 100, 1, (int)100000, "Update frequency"));
            options.Add(new NumericOption("CoreSet.CacheSize", 0, 1, 1, (int)100000, "Cache size"));
            options.Add(new NumericOption("CoreSet.LearningSize", 0, 1000, 10, (int)100000, "Learning size"));
            options.Add(new NumericOption("CoreSet.ReplicateNo", 0, 1, 1, (int)100000, "Replicates number"));
            options.Add(new BoolOption("CoreSet.Verbose", false, "Verbose output", "Verbose output"));
            options.Add(new NumericOption("CoreSet.RGSeed", 0, Math.Abs((int)DateTime.Now.Ticks), 0, int.MaxValue, "Random generator seed"));
            options.Add(new NumericOption("CoreSet.N", 0, 100, 1, (int)100000, "Number for each annealing schedule"));
            options.Add(new NumericOption("CoreSet.P", 4, 0.8, 0.0001, 0.9999, "Cooling coefficient"));
            options.Add(new NumericOption("CoreSet.T0", 2, 1, 0.01, 100, "Initial temperature"));
            options.Add(new NumericOption("CoreSet.MinSch", 0, 1, 1, (int)10000, "Minimal schedule number"));
            options.Add(new NumericOption("CoreSet.MaxSch", 0, 100, 1, (int)10000, "Maximal schedule number"));
            
            options.Add(new BoolOption("CoreSet.UseWeight", true, "Weighted sampling", "Use weighted sampling"));
            return options;
        }
        public CoreSetBatchAnalysis(Solution solution)
        {
            this.solution = solution;
        }
        #region CSAjob Members
        /// <summary>
        /// Must be called before DoJob, which relies on cbi and manager set here. Any input that is
        /// not a CSBatchInfo throws.
        /// </summary>
        public void SetContext(object input, Dictionary parameters)
        {
            if (!(input is CSBatchInfo)) throw new PGException("CoreSetBatchAnalysis", "SetContext", "CSBatchInfo required for CoreSet batch.");
            cbi = (CSBatchInfo)input;
            this.parameters = parameters;
            manager = new CSSolutionPluginManager(solution);
        }
        public string Type { get { return "CoreSetBatch"; } }
        Dictionary parameters;
        public Dictionary Options { get { return parameters; } }
        CSBatchInfo cbi;
        ICSPluginManager manager;
        /// <summary>
        /// Logs the batch settings, then hands a context built from the manager and batch info to
        /// CSSearch and wraps the search result.
        /// </summary>
        public AnalysisResult DoJob(ILogger logger)
        {
            logger.WriteLine("Options you used:\r\n" + cbi);
            CSBatchContext context = new CSBatchContext(manager, cbi);
            CSResult result = CSSearch.PerformSearch(logger, context);
            return new AnalysisResult(result);
        }
        #endregion
    }
    #endregion
}

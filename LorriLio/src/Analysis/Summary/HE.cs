/*
 * Supplies the settings and the shared reporting for haplotype frequency estimation. HEParameter
 * carries the settings, read from HE-prefixed dictionary keys. The abstract HE leaves estimation,
 * likelihood, counts and the enumeration of (haplotype, frequency) entries to subclasses. On top
 * of that enumeration, HE filters entries by the report cutoff to build frequency lists, diversity
 * and entropy, the summary and frequency tables, and a haplotype dataset. Every filter walks
 * GetEnumerator again, so results follow whatever the subclass holds at call time.
 */
using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Microsoft;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Summary
{
    /// <summary>
    /// Parameters for haplotype estimation.
    /// </summary>
    public class HEParameter
    {
        /// <summary>
        /// Names of the accepted initialization methods; InitMethod defaults to one of them.
        /// </summary>
        public static readonly string[] InitMethodList =  
                new string[] { "CHM", "LinkEq", "Uniform", "Random" };
        public string InitMethod = "LinkEq";
        public int BisectionLocusNo = 15;
        public double BisectionTrim = 0.00001;
        public double ReportCutoff = 0.0001;
        public double ConvergenceBound = 1E-5;
        public int MaxIterationNo = 200;

        /// <summary>
        /// Returns a parameter with default values
        /// </summary>
        public HEParameter()
        {
        }
        /// <summary>
        /// Returns parameters using a hashtable.
        /// </summary>
        /// <param name="parameters"></param>
        public HEParameter(Dictionary parameters)
        {
            // Every setting is overwritten from the dictionary, so the field defaults apply only
            // to the parameterless constructor.
            InitMethod = parameters.GetStringValue("HEInitMethod");
            ConvergenceBound = parameters.GetDoubleValue("HEConvergenceBound");
            MaxIterationNo = parameters.GetIntValue("HEMaxIterationNo");
            BisectionLocusNo = parameters.GetIntValue("HEBisectionLocusNo");
            BisectionTrim = parameters.GetDoubleValue("HEBisectionTrim");
            ReportCutoff = parameters.GetDoubleValue("HEReportCutoff");
        }
    }

    public abstract class HE
    {
        #region Fields

        private string initMethod = "LinkEq";

        private int bisectionLocusNo = 15;
        private double bisectionTrim = 0.00001;
        private double reportCutoff = 0.0001;
        private double convergenceBound = 1E-5;
        private int maxIterationNo = 200;

        /// <summary>
        /// Per-locus info used to print haplotypes and build loci. It must be set before
        /// GetFrequencyTable or ToHaplotypeData, which pass it on.
        /// </summary>
        protected LocusInfo[] infoList;
        #endregion

        /// <summary>
        /// A public GetEnumerator lets foreach run over this object. Each item is cast to Entry, so
        /// any other item type throws InvalidCastException.
        /// </summary>
        abstract public IEnumerator GetEnumerator();

        #region Abstract properties

        abstract public int LocusNo { get; }
        abstract public int SampleSize { get; }
        abstract public int IterationNo { get; }
        abstract public double Likelihood { get; }

        #endregion

        #region Properties

        public string InitMethod
        {
            get { return initMethod; }
            set { initMethod = value; }
        }

        public int BisectionLocusNo
        {
            get { return bisectionLocusNo; }
            set { bisectionLocusNo = value; }
        }

        public double BisectionTrim
        {
            get { return bisectionTrim; }
            set { bisectionTrim = value; }
        }

        public double ReportCutoff
        {
            get { return reportCutoff; }
            set { reportCutoff = value; }
        }

        public int ReportPrecision
        {
            // Digits derived from the cutoff, truncated: 0.0001 gives 4 and 0.0005 gives 3 (from
            // 3.3). A cutoff of 1 or more gives 0 or less.
            get { return (int)(-1.0 * Math.Log10(reportCutoff)); }
        }

        /// <summary>
        /// Global interation convergence criterion.
        /// </summary>
        public double ConvergenceBound
        {
            get { return convergenceBound; }
            set { convergenceBound = value; }
        }
        /// <summary>
        /// Maximum interation allowed.
        /// </summary>
        public int MaxIterationNo
        {
            get { return maxIterationNo; }
            set { maxIterationNo = value; }
        }

        #endregion

        /// <summary>
        /// Immutable pair of a haplotype and its estimated frequency, the item type the subclass
        /// enumerator must yield.
        /// </summary>
        public class Entry
        {
            public readonly Haplotype Haplotype;
            public readonly double Frequency;
            public Entry(Haplotype hap, double freq)
            {
                Haplotype = hap;
                Frequency = freq;
            }
        }
        #region Estimation

        /// <summary>
        /// Perfrom haplotype estimation using the EM-alogorithm described by Excoffier and Slatkin (1995)
        /// </summary>
        abstract public void Estimate(ILogger logger);

        abstract public double GetFrequency(Haplotype haplotype);

        /// <summary>
        /// Keeps entries with a frequency at or above reportCutoff and returns the frequencies
        /// parallel to the haplotypes, both in enumeration order. The kept frequencies are not
        /// rescaled, so they can sum to less than 1.
        /// </summary>
        public double[] GetFrequencyList(out Haplotype[] haplotypes)
        {
            DoubleList ll = new DoubleList();
            ArrayList hl = new ArrayList();
            foreach (Entry e in this)
                if (e.Frequency >= reportCutoff)
                {
                    hl.Add(e.Haplotype);
                    ll.Add(e.Frequency);
                }

            haplotypes = (Haplotype[])hl.ToArray(typeof(Haplotype));

            return ll.ToArray();
        }

        /// <summary>
        /// Takes all six settings from another estimator through its public properties.
        /// </summary>
        internal void CopyParameter(HE he)
        {
            this.maxIterationNo = he.MaxIterationNo;
            this.bisectionLocusNo = he.BisectionLocusNo;
            this.bisectionTrim = he.BisectionTrim;
            this.convergenceBound = he.ConvergenceBound;
            this.reportCutoff = he.ReportCutoff;
            this.initMethod = he.InitMethod;
        }

        public double[] GetFrequencyList()
        {
            DoubleList ll = new DoubleList();
            foreach (Entry e in this)
                if (e.Frequency >= reportCutoff)
                    ll.Add(e.Frequency);

            return ll.ToArray();
        }

        /// <summary>
        /// Diversity and Entropy both work on the filtered list from GetFrequencyList, so the
        /// report cutoff shapes their values.
        /// </summary>
        public double Diversity()
        {
            double[] freq = GetFrequencyList();
            return NStat.Diversity(freq);
        }

        public double Entropy()
        {
            double[] freq = GetFrequencyList();
            return NStat.EntropyBase2(freq);
        }

        // return haplotypes for which are not unknown
        public Haplotype[] GetHaplotypeList(out double[] freqs)
        {
            ArrayList al = new ArrayList();
            DoubleList fl = new DoubleList();
            foreach (Entry e in this)
                if (e.Frequency >= reportCutoff)
                {
                    al.Add(e.Haplotype);
                    fl.Add(e.Frequency);
                }

            freqs = fl.ToArray();
            return (Haplotype[])al.ToArray(typeof(Haplotype));
        }

        /// <summary>
        /// Counts entries at or above the given cutoff; a cutoff of 0 counts every entry with a
        /// non-negative frequency.
        /// </summary>
        public int GetHaplotypeNo(double cutoff)
        {
            int hno = 0;
            foreach (Entry e in this)
                if (e.Frequency >= cutoff)
                    hno++;

            return hno;
        }

        #endregion

        #region Table

        public TableData GetSummaryTable()
        {
            TableData td = new TableData();
            td.RowHeader = "Statistic";
            td.AddColumn(new TDNumericColumn("Value"));

            td.AddRow("Sample size", SampleSize);
            td.AddRow("Likelihood", Likelihood);
            td.AddRow("Iteration#", IterationNo);
            td.AddRow("Diversity", Diversity());
            td.AddRow("Entropy", Entropy());
            // Only the UnrelatedHE subtype adds a diplotype count row.
            if (this is UnrelatedHE)
            {
                td.AddRow("Diplotype#", ((UnrelatedHE)this).DiplotypeNo);
            }
            // Haplotype# uses cutoff 0, while Effective haplotype# uses the report cutoff.
            td.AddRow("Haplotype#", GetHaplotypeNo(0));
            td.AddRow("Effective haplotype#", GetHaplotypeNo(reportCutoff));

            return td;
        }

        public TableData GetFrequencyTable()
        {
            TableData td = new TableData();
            td.RowHeader = "Haplotype";
            // Frequencies are shown with ReportPrecision digits, then the rows are sorted by
            // frequency, highest first.
            td.AddColumn(new TDNumericColumn("Frequency", ReportPrecision));
            foreach (Entry e in this)
                if (e.Frequency >= reportCutoff)
                    td.AddRow(e.Haplotype.ToString(infoList, Constants.Dash), e.Frequency);

            td.SortRows(new int[] { 0 }, new SortingType[] { SortingType.Descending });

            return td;
        }
        #endregion

        #region Conversion
        public PGData ToHaplotypeData(string name)
        {
            double[] hfreq;
            // hplist and hfreq come from one filtered pass, so the Frequency trait values follow
            // the haplotype order of the new loci.
            Haplotype[] hplist = GetHaplotypeList(out hfreq);
            Loci l = new Loci(hplist, infoList);

            Traits tr = new Traits(l.SampleSize);
            tr.AddNumericTrait("Frequency", hfreq);

            Mapping m = new Mapping(l.GetMarkerList());

            return new PGData(name, l, tr, m, true);
        }
        #endregion
    }
}

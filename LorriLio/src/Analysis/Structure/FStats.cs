/*
 * Computes F-statistics and sum-of-squares tables for genotype data. FStatsBase holds the shared
 * pipeline: subclasses supply per-locus statistics and sum-of-squares arrays through Compute, plus
 * DoubleSummary objects that turn a statistics array into the numerator or denominator of one
 * F-statistic. Cache runs these once and stores them, and the result, bootstrap and AMOVA tables
 * all read those caches. Each overall or resampled value is a ratio of summed numerators to summed
 * denominators. TwoLevelFStats covers populations and individuals, ThreeLevelFStats adds a
 * subpopulation level, and GetPairwiseFst reruns the two-level computation on each pair of OTUs to
 * fill a distance matrix.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using ZALTERO.FO;
using ZALTERO.Microsoft;
using LorriLio;

namespace LorriLio.Analysis.Structure
{
    /// <summary>
    /// The FOFStats transforms read fixed positions of each statistics array that Compute returns;
    /// in both subclasses StatNo equals the number of positions read.
    /// </summary>
    public abstract class FStatsBase
    {
        protected abstract int LocusNo { get; }
        protected abstract string GetLocusName(int locusIndex);
        protected abstract int StatNo { get; }
        protected abstract int SSNo { get; }
        protected abstract int FStatNo { get; }
        protected abstract string GetFStatName(int fIndex);
        protected abstract string GetSSName(int sIndex);
        protected abstract void Compute(int locusIndex, out double[] statsArray, out double[] ssArray);
        protected abstract DoubleSummary GetFStatNumFO(int fIndex);
        protected abstract DoubleSummary GetFStatDenomFO(int fIndex);

        /// <summary>
        /// Clears the caches so that the next Cache call recomputes everything. nomF and denomF are
        /// left alone, but Cache rebuilds them anyway.
        /// </summary>
        protected void Reset()
        {
            statsCache = null;
            ssCache = null;
            fstatsNum = null;
            fstatsDenom = null;
            overall = null;
        }

        /// <summary>
        /// statsCache and ssCache are indexed [locus][entry], while fstatsNum and fstatsDenom are
        /// indexed [F-statistic][locus], so one row holds a single statistic across all loci, ready
        /// for summing.
        /// </summary>
        protected double[][] statsCache;
        protected double[][] ssCache;
        protected double[][] fstatsNum;
        protected double[][] fstatsDenom;
        protected DoubleSummary[] nomF;
        protected DoubleSummary[] denomF;
        /// <summary>
        /// One value per F-statistic: the summed numerators over the summed denominators across all
        /// loci, not a mean of the per-locus ratios.
        /// </summary>
        protected double[] overall;
        
        protected void Cache()
        {
            // statsCache doubles as the computed flag; once it is filled, later calls return at
            // once until Reset.
            if(statsCache != null) return;
            nomF = new DoubleSummary[FStatNo];
            denomF = new DoubleSummary[FStatNo];
            for(int i = 0; i < FStatNo; i++)
            {
                // The transforms must exist before GetFStat runs in the loop below.
                nomF[i] = GetFStatNumFO(i);
                denomF[i] = GetFStatDenomFO(i);
            }
            statsCache = new double[LocusNo][];
            ssCache = new double[LocusNo][];
            for(int i = 0; i < LocusNo; i++) Compute(i, out statsCache[i], out ssCache[i]);
            fstatsNum = Functions.New(FStatNo, LocusNo, 0.0);
            fstatsDenom = Functions.New(FStatNo, LocusNo, 0.0);
            for(int i = 0; i < LocusNo; i++)
            {
                for(int j = 0; j < FStatNo; j++)
                {
                    DoublePair dp = GetFStat(i, j);
                    fstatsNum[j][i] = dp.First;
                    fstatsDenom[j][i] = dp.Second;
                }
            }
            overall = new double[FStatNo];
            for(int i = 0; i < FStatNo; i++)
                overall[i] = NStat.SafeDivide(Functions.Sum(fstatsNum[i]), Functions.Sum(fstatsDenom[i]));
        }

        /// <summary>
        /// Applies one F-statistic's numerator and denominator transforms to one locus's statistics
        /// array. The division is left to callers so that they can sum over loci first.
        /// </summary>
        private DoublePair GetFStat(int locusIndex, int fIndex)
        {
            double nom = nomF[fIndex].Transform(statsCache[locusIndex]);
            double denom = denomF[fIndex].Transform(statsCache[locusIndex]);
            return new DoublePair(nom, denom);
        }

        /// <summary>
        /// Appends Mean, SD and two confidence-bound rows, computed over each numeric column of the
        /// rows already present; non-numeric columns stay null in these rows. With ciRange 0.95 the
        /// labels come out near 2.5% l.b. and 97.5% u.b.
        /// </summary>
        private void AddSummary(TableData td, double ciRange)
        {
            object[] meanRow = new object[td.Cols];
            object[] SDRow = new object[td.Cols];
            object[] u95Row = new object[td.Cols];
            object[] l95Row = new object[td.Cols];
            for(int i = 0; i < td.Cols; i++)
            {
                if(!td[i].IsNumeric) continue;
                double[] dArray = (double[]) td[i].ToArray();
                Array.Sort(dArray);
                meanRow[i] = Functions.Mean(dArray);
                SDRow[i] = Functions.SD(dArray);
                DoublePair dp = NStat.CI(dArray, ciRange, false);
                l95Row[i] = dp.First;
                u95Row[i] = dp.Second;
            }
            td.AddRow("Mean", meanRow);
            td.AddRow("SD", SDRow);
            td.AddRow(((1 - ciRange)* 100 / 2) + "% l.b.", l95Row);
            td.AddRow(((1 + ciRange) * 100 / 2) + "% u.b.", u95Row);
        }

        /// <summary>
        /// One row per locus, each F-statistic being that locus's numerator over its denominator,
        /// then an Overall row holding the ratio-of-sums values.
        /// </summary>
        public virtual TableData GetResultTable()
        {
            TableData td = new TableData();
            td.RowHeader = "Locus";
            for(int f = 0; f < FStatNo; f++) td.AddColumn(new TDNumericColumn(GetFStatName(f)));
            Cache();
            for(int i = 0; i < LocusNo; i++)
            {
                // td.Cols equals FStatNo here, since only the F-statistic columns were added.
                double[] dArray = new double[td.Cols];
                for(int f = 0; f < FStatNo; f++) dArray[f] = NStat.SafeDivide(fstatsNum[f][i], fstatsDenom[f][i]);
                td.AddRow(GetLocusName(i), dArray);
            }
            td.AddRow("Overall", overall);
            return td;
        }

        /// <summary>
        /// Each replicate takes an index array from Bootstrap over the locus indices and recomputes
        /// every F-statistic as the numerator sum over the denominator sum for those loci. This
        /// keeps the same weighting as the overall value. Example: indices {0, 2} with numerators
        /// 0.2 and 0.3 and denominators 1 and 2 give 0.5 / 3 ≈ 0.167.
        /// </summary>
        public virtual TableData GetBootstrapTable(int bootstrapNumber, double ciRange)
        {
            TableData td = new TableData();
            td.RowHeader = "Rep#";
            for(int f = 0; f < FStatNo; f++) td.AddColumn(new TDNumericColumn(GetFStatName(f)));
            Cache();
            Bootstrap bootstrap = new Bootstrap(Functions.Index(LocusNo));
            for(int iter = 0; iter < bootstrapNumber; iter++)
            {
                int[] indices = bootstrap.Next();
                double[] dArray = new double[td.Cols];
                for(int f = 0; f < FStatNo; f++)
                {
                    double num = Functions.Sum(Functions.SubArray(fstatsNum[f], new Subset(indices)));
                    double denom = Functions.Sum(Functions.SubArray(fstatsDenom[f], new Subset(indices)));
                    dArray[f] = NStat.SafeDivide(num, denom);
                }
                td.AddRow("#" + (iter + 1), dArray);
            }
            // The summary rows are added after all replicates, so they describe only the replicate
            // rows.
            AddSummary(td, ciRange);
            return td;
        }

        /// <summary>
        /// Writes one row per sum-of-squares source with its share of the total, then a Total row
        /// with proportion 1.0. A zero total makes the shares NaN or infinite.
        /// </summary>
        private void AddSSSection(TableData td, string locus, double[] dArray)
        {
            double total = Functions.Sum(dArray);
            for(int s = 0; s < SSNo; s++) td.AddRow(locus, GetSSName(s), dArray[s], dArray[s] / total);
            td.AddRow(locus, "Total", total, 1.0);
        }

        /// <summary>
        /// The sums of squares of each locus when perLocus is set, then their sums over loci as
        /// "Overall".
        /// </summary>
        public TableData GetAMOVATable(bool perLocus)
        {
            TableData td = new TableData();
            td.RowHeader = "Locus";
            td.AddColumn(new TDStringColumn("Source"));
            td.AddColumn(new TDNumericColumn("SS"));
            td.AddColumn(new TDNumericColumn("Proportion"));
            Cache();
            // overallSS sums every locus whether or not perLocus is set, so the Overall section is
            // always present.
            double[] overallSS = new double[SSNo];
            for(int i = 0; i < LocusNo; i++)
            {
                if(perLocus) AddSSSection(td, GetLocusName(i), ssCache[i]);
                for(int s = 0; s < SSNo; s++) overallSS[s] += ssCache[i][s];
            }
            AddSSSection(td, "Overall", overallSS);
            return td;
        }

        /// <summary>
        /// Counts one population at a locus: n is the number of non-missing samples, x[u] the
        /// copies of allele u and het[u] the heterozygotes that carry u. Returns the number of
        /// alleles per sample, 2 for diplotypic data and 1 otherwise.
        /// </summary>
        protected static int Count(Locus locus, out int n, out double[] x, out double[] het)
        {
            // Example: diplotypic genotypes (0,0), (0,1) and (1,2) give n = 3, x = [3, 2, 1] and
            // het = [1, 2, 1]. Missing samples are skipped before n is incremented.
            n = 0;
            x = new double[locus.Info.AlleleNo];
            het = new double[x.Length];
            for(int i = 0; i < locus.SampleSize; i++)
            {
                if(locus[i].IsMissing) continue;
                n++;
                // Non-diplotypic samples add one allele copy and never touch het.
                if(!locus.IsDiplotypic)
                {
                    x[locus.GetAllele(i)]++;
                    continue;
                }
                Genotype g = locus.GetGenotype(i);
                x[g.First]++;
                x[g.Second]++;
                // A homozygote adds two copies of its allele but no heterozygote count.
                if(g.IsHomozygous) continue;
                het[g.First]++;
                het[g.Second]++;
            }
            return locus.IsDiplotypic ? 2 : 1;
        }
    }

    public partial class TwoLevelFStats: FStatsBase
    {
        /// <summary>
        /// Positions in the three-entry statistics array that FOFStats reads.
        /// </summary>
        private const int S1 = 0;
        private const int S2 = 1;
        private const int S3 = 2;        
        
        /// <summary>
        /// F-statistic indices, named by GetFStatName as 0 Theta, 1 F and 2 f. When hwe is set,
        /// FStatNo is 1, so only Theta is reported.
        /// </summary>
        private const int Fst = 0;
        private const int Fit = 1;
        private const int Fis = 2;

        Loci loci;
        Grouping grouping;
        bool hwe;
        OtuLevelType otuLevel;
        string[] otus;
        int r;

        public TwoLevelFStats(Loci loci, Grouping grouping, bool hwe, bool mergeWithinGroup)
        {
            this.loci = loci;
            this.grouping = grouping;
            this.hwe = hwe;
            // Merging within groups treats the level-3 OTUs as populations; otherwise level-2 OTUs
            // are used. r and otus drive the sum-of-squares rows.
            if(mergeWithinGroup) otuLevel = OtuLevelType.Level3;
            else otuLevel = OtuLevelType.Level2;
            r = grouping.GetOtuNo(otuLevel);
            otus = grouping.GetOtuList(otuLevel);
        }

        protected override int LocusNo
        {
            get { return loci.LocusNo; }
        }

        protected override string GetLocusName(int locusIndex)
        {
            return loci[locusIndex].Info.Name;
        }

        protected override int SSNo
        {
            get
            {
                // With r = 3, hwe gives 4 sources (among plus one within-population term per OTU);
                // otherwise 7, adding one within-individuals term per OTU.
                if(hwe) return r + 1;
                else return r * 2 + 1;
            }
        }

        protected override string GetSSName(int ssIndex)
        {
            // Index 0 is among populations, 1..r map to otus[index-1] and r+1..2r to
            // otus[index-r-1]; for example, with r = 3, index 5 is Within Individuals(otus[1]).
            if(ssIndex == 0) return "Among Populations";
            else if(ssIndex <= r) return "Within Population(" + otus[ssIndex - 1] + ")";
            else return "Within Individuals(" + otus[ssIndex - r - 1] + ")";
        }

        protected override int StatNo
        {
            get { return 3; }
        }

        protected override int FStatNo
        {
            get { if(hwe) return 1; else return 3; }
        }

        protected override string GetFStatName(int fIndex)
        {
            switch(fIndex)
            {
                case 0: return "Theta";
                case 1: return "F";
                case 2: return "f";
                default: throw new PGException("TwoLevelFStats", "GetFStatName", "Invalid F-Statistics index!");
            }
        }

        /// <summary>
        /// Computes (N - Σn²/N) / (k - 1) over the k sample sizes. Example: n = {10, 20} gives N =
        /// 30 and Σn² = 500, so (30 - 16.67) / 1 ≈ 13.33.
        /// </summary>
        private double GetNC(int[] n)
        {
            double nt = 0.0;
            double nt2 = 0.0;
            for(int i = 0; i < n.Length; i++)
            {
                nt += n[i];
                nt2 += Functions.Square(n[i]);
            }
            // The check runs after the sums but before the division by k - 1, which would be zero
            // for a single OTU.
            if(n.Length == 1)
                throw new PGException("TwoLevelFStats", "GetNC", "Two level F-statistics fails when the OTU number is 1.");
            
            return (nt - nt2 / nt) / (n.Length - 1);
        }

        protected override DoubleSummary GetFStatNumFO(int fIndex)
        {
            return new FOFStats(fIndex, true);
        }

        protected override DoubleSummary GetFStatDenomFO(int fIndex)
        {
            return new FOFStats(fIndex, false);
        }

        /// <summary>
        /// Gives the numerator or denominator of one F-statistic from s1, s2 and s3: Theta = s1/s2,
        /// F = (s2-s3)/s2 and f = (s2-s3-s1)/(s2-s1).
        /// </summary>
        class FOFStats: DoubleSummary
        {
            private int f;
            private bool num;
            public FOFStats(int f, bool num)
            {
                this.f = f;
                this.num = num;
            }
            public override string Name
            {
                get { return "FStatistic"; }
            }
            public override double Transform(double[] a)
            {
                double s1 = a[S1];
                double s2 = a[S2];
                double s3 = a[S3];
                switch(f)
                {
                    case Fst:
                        if(num) return s1;
                        else return s2;
                    case Fis:
                        if(num) return s2 - s3 - s1;
                        else return s2 - s1;
                    case Fit:
                        if(num) return s2 - s3;
                        else return s2;
                    default: throw new PGException("TwoLevelFStats.FOFStats", "Transform", "Invalid f");
                }
            }                        
        }

        /// <summary>
        /// Fills the lower triangle of an r-by-r distance between OTUs. Each cell is the overall
        /// Theta of a two-level analysis restricted to that pair's individuals, optionally
        /// log-transformed.
        /// </summary>
        public static DistanceData GetPairwiseFst(Loci loci, Grouping grouping, bool hwe, bool mergeWithinGroup, bool log)
        {
            OtuLevelType otuLevel;
            if(mergeWithinGroup) otuLevel = OtuLevelType.Level3;
            else otuLevel = OtuLevelType.Level2;
            int r = grouping.GetOtuNo(otuLevel);
            int halfCounter = r * (r - 1) / 2;
            Distance d = new Distance(r);
            string[] otuNames = grouping.GetOtuList(otuLevel);
            for(int i = 0; i < r; i++)
            {
                for(int j = 0; j < i; j++)
                {
                    // Selects the individuals of OTUs i and j, then subsets both the loci rows and
                    // the grouping to them, so the new instance sees exactly two OTUs.
                    int[] indices = grouping.GetIndices(otuLevel, new int[]{i, j});
                    Loci l = loci[SubTableType.SubRows, (int[]) new Subset(indices)];
                    Grouping g = grouping[(int[]) new Subset(indices)];
                    TwoLevelFStats tlfs = new TwoLevelFStats(l, g, hwe, mergeWithinGroup);
                    // Cache is called directly to fill overall without building a table.
                    // overall[0] is Theta whether or not hwe is set.
                    tlfs.Cache();
                    d[i, j] = tlfs.overall[0];
                    // The log form is -ln(1 - Theta): Theta = 0.2 gives about 0.223, and Theta = 1
                    // gives positive infinity.
                    if(log) d[i, j] = -1 * Math.Log(1 - tlfs.overall[0]);
                }
            }
            return new DistanceData("PairwiseFst", otuNames, d);
        }
    }

    public partial class ThreeLevelFStats: FStatsBase
    {
        /// <summary>
        /// Positions in the four-entry statistics array that FOFStats reads.
        /// </summary>
        private const int R1 = 0;
        private const int R2 = 1;
        private const int R3 = 2;
        private const int R4 = 3;

        /// <summary>
        /// With hwe, FStatNo is 2, so only ThetaS and ThetaP are reported and F at index 2 is
        /// dropped.
        /// </summary>
        private const int ThetaS = 0;
        private const int ThetaP = 1;
        private const int F = 2;

        Loci loci;
        Grouping grouping;
        bool hwe;
        string[] level3OTUs;
        string[] level2OTUs;

        public ThreeLevelFStats(Loci loci, Grouping grouping, bool hwe)
        {
            this.loci = loci;
            this.grouping = grouping;
            this.hwe = hwe;
            level3OTUs = grouping.GetLevel3List();
            StringList sl = new StringList();
            // level2OTUs is ordered by level-3 group, then by subpopulation within each group;
            // GetSSName's offsets index into this order.
            for(int i = 0; i < grouping.Level3No; i++) sl.AddRange(grouping.GetLevel2List(grouping.GetLevel3Name(i)));
            level2OTUs = sl.ToArray();            
        }

        protected override int LocusNo
        {
            get { return loci.LocusNo; }
        }

        protected override string GetLocusName(int locusIndex)
        {
            return loci[locusIndex].Info.Name;
        }

        protected override int SSNo
        {
            get
            {
                // Example: 2 groups and 5 subpopulations give 8 sources with hwe and 13 without,
                // since each subpopulation adds a within-individuals term.
                if(hwe) return 1 + grouping.Level3No + grouping.Level2No;
                else return 1 + grouping.Level3No + grouping.Level2No * 2;
            }
        }

        protected override string GetSSName(int ssIndex)
        {
            // Index 0 is among populations, 1..Level3No are groups, the next Level2No are
            // subpopulations and the remainder are within-individual terms for the same
            // subpopulations.
            if(ssIndex == 0) return "Among Populations";
            else if(ssIndex <= grouping.Level3No) return "Within Population(" + level3OTUs[ssIndex - 1] + ")";
            else if(ssIndex <= grouping.Level3No + grouping.Level2No) return "Within SubPopulation(" + level2OTUs[ssIndex - 1 - grouping.Level3No] + ")";
            else return "Within Individuals(" + level2OTUs[ssIndex - 1 - grouping.Level3No - grouping.Level2No] + ")";
        }

        protected override int StatNo
        {
            get { return 4; }
        }

        protected override int FStatNo
        {
            get
            {
                if(hwe) return 2;
                else return 3;
            }
        }

        protected override string GetFStatName(int fIndex)
        {
            switch(fIndex)
            {
                case F: return "F";
                case ThetaS: return "Theta(S)";
                case ThetaP: return "Theta(P)";
                default: throw new PGException("ThreeLevelFStats", "GetFStatName", "Invalid F-Statistics index!");
            }
        }

        /// <summary>
        /// nc1 = Σi Σj (N - ni) nij² / (ni N) / (r-1), nc2 = (N - Σ ni²/N) / (r-1) and nc3 = (N - Σ
        /// nij²/ni) / (sd - r). Example for nc3: sizes {{2,2},{3,3}} with N = 10, r = 2 and sd = 4
        /// give (10 - (2 + 3)) / 2 = 2.5.
        /// </summary>
        private void ComputeNC(double r, double sd, double ndd, int[] nd, int[][] n, out double nc1, out double nc2, out double nc3)
        {
            nc1 = 0.0;
            nc2 = 0.0;
            nc3 = 0.0;
            for(int i = 0; i < r; i++)
            {
                nc2 += nd[i] * nd[i];
                for(int j = 0; j < n[i].Length; j++)
                {
                    nc1 += (ndd - nd[i]) * n[i][j] * n[i][j] / (nd[i] * ndd);
                    nc3 += n[i][j] * n[i][j] / (double) nd[i];
                }
            }
            // Both checks come after the sums and before the divisions by r - 1 and sd - r that
            // they would make zero.
            if(r == 1) throw new PGException("ThreeLevelFStats", "ComputeNC", "Three level F-statistics fails when the group number is 1.");
            if(sd == r) throw new PGException("ThreeLevelFStats", "ComputeNC", "Three level F-statistics fails when the group number is equal to population number.");
            nc1 /= (r - 1);
            nc2 = (ndd - nc2 / ndd) / (r - 1);
            nc3 = (ndd - nc3) / (sd - r);
        }

        protected override DoubleSummary GetFStatNumFO(int fIndex)
        {
            return new FOFStats(fIndex, true);
        }

        protected override DoubleSummary GetFStatDenomFO(int fIndex)
        {
            return new FOFStats(fIndex, false);
        }

        /// <summary>
        /// Gives the numerator or denominator of one F-statistic from r1..r4: F = (r2-r4)/r2,
        /// ThetaS = r3/r2 and ThetaP = r1/r2.
        /// </summary>
        class FOFStats: DoubleSummary
        {
            private int f;
            private bool num;
            public FOFStats(int f, bool num)
            {
                this.f = f;
                this.num = num;
            }
            public override string Name
            {
                get { return "FStatistic"; }
            }
            public override double Transform(double[] a)
            {
                double r1 = a[R1];
                double r2 = a[R2];
                double r3 = a[R3];
                double r4 = a[R4];
                switch(f)
                {
                    case F:
                        if(num) return r2 - r4;
                        else return r2;
                    case ThetaS:
                        if(num) return r3;
                        else return r2;
                    case ThetaP:
                        if(num) return r1;
                        else return r2;
                    default: throw new PGException("ThreeLevelFStats.FOFStats", "Transform", "Invalid f");
                }
            }
        }
    }
}

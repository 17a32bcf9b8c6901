/*
 * Supplies the constraint, context and result pieces the core-set search works with. A constraint
 * draws a random starting core set of line indices, proposes single-position swaps weighted by
 * per-line weights, accepts or reverts them under a caller-supplied probability function, and
 * checks validity. CSDefaultConstraint only requires distinct indices, while CSGeneralConstraint
 * also keeps forced-in and forced-out lines and a minimum and maximum count per subset; it tracks
 * per-subset membership that GetRandomSet resets and each accepted move updates. CSContext exposes
 * search settings stored in a parameter dictionary, and CSDefaultContext fixes one criterion set
 * and one constraint. CSResult collects CSEntry records into summary, report and membership tables
 * and saves them to files or to a project.
 */
using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using VELMERIX;
using ZALTERO.FO;
using ZALTERO.Projects;

namespace LorriLio.Design.LineSelection
{
    #region Entry of solution
    /// <summary>
    /// Stores a zero-based index but reads and writes the one-based form "#n": Parse("#3") holds 2,
    /// and ToString gives back "#3". A string without the leading '#' throws, and CompareTo throws
    /// on any object that is not a PondInt because of the cast.
    /// </summary>
    [Serializable]
    public struct PondInt : IComparable
    {
        int aInt;
        public int IntValue { get { return aInt; } }
        public PondInt(int aInt) { this.aInt = aInt; }
        public static PondInt Parse(string str) 
        { 
            if (!str.StartsWith("#")) throw new Exception("Invalid string for Pond integer.");
            return new PondInt(int.Parse(str.Remove(0, 1)) - 1);
        }
        public override string ToString() { return "#" + (aInt + 1); }
        public int CompareTo(object obj)
        {
            PondInt other = (PondInt)obj;
            return aInt.CompareTo(other.aInt);
        }
    }
    /// <summary>
    /// One search outcome. CSResult.AddEntry writes CacheIndex as the RANK column and ReportValues
    /// in criterion order, and CoreSet holds zero-based line indices.
    /// </summary>
    public class CSEntry
    {
        public int RepIndex;
        public int SampleSize;
        public int CacheIndex;
        public int Frequency;
        public int EvaluationNumber;
        public double MajorValue;
        public double[] ReportValues;
        public int[] CoreSet;
    }
    #endregion
    #region SubSets constraint
    /// <summary>
    /// Scores a selection by how many of its entries fall in the given index set. For example,
    /// selected {2,5,9} against the set {5,9,11} gives 2. A repeated index in selected is counted
    /// each time it appears.
    /// </summary>
    public class CSSubSetCount : CSCriterion
    {
        Set aSet;
        string setName;
        public CSSubSetCount(string setName, int[] iArray) 
        { 
            this.setName = setName;
            aSet = new Set(iArray, SetType.SortedSet);
        }
        public override double GetValue(int[] selected)
        {
            double value = 0;
            for (int i = 0; i < selected.Length; i++) if (aSet.Contains(selected[i])) value++;
            return value;
        }
        public override string Name { get { return setName; } }
    }
    public class CSGeneralConstraint : ICSConstraint
    {
        int coreSetSize;
        int sampleSize;
        double[] weight;
        /// <summary>
        /// Lines every core set must contain; excluded holds the lines none may contain.
        /// </summary>
        int[] conserved;
        int[] excluded;
        /// <summary>
        /// Disjoint subsets of lines; subset i may have between minNumberList[i] and
        /// maxNumberList[i] members in a core set.
        /// </summary>
        int[][] lists;
        /// <summary>
        /// Fixed per-subset sets, used only by IsValid.
        /// </summary>
        Set[] sets;
        /// <summary>
        /// For each subset, ss holds the members currently in the working core set and uss holds
        /// the rest. Both are rebuilt by GetRandomSet and kept in step by accepted moves, so
        /// GetRandomSet must run before either Move.
        /// </summary>
        Set[] ss;
        Set[] uss;
        int[] minNumberList;
        int[] maxNumberList;
        /// <summary>
        /// The merged set counts distinct indices only, so its size equals the summed lengths only
        /// when no index appears twice anywhere across conserved, excluded and the subsets. For
        /// example, conserved {1,2} and excluded {2} give a sum of 3 but only 2 distinct indices,
        /// which throws.
        /// </summary>
        private void CheckNonOverlapping(int[] conserved, int[] excluded, int[][] lists)
        {
            int sum = 0;
            Set mergedSet = new Set(SetType.SortedSet);
            mergedSet.AddRange(conserved);
            sum += conserved.Length;
            mergedSet.AddRange(excluded);
            sum += excluded.Length;
            for (int i = 0; i < lists.Length; i++)
            {
                mergedSet.AddRange(lists[i]);
                sum += lists[i].Length;
            }
            if (mergedSet.Count != sum) throw new PGException("CSGeneralConstraint", "CheckNonOverlapping", "Failed to check non-overlapping.");
        }
        /// <summary>
        /// For each subset, requires max to be no larger than the subset and min to be no larger
        /// than max. It also rejects the ranges 0..0 and size..size, whose lines belong in the
        /// excluded and conserved lists. Both count arrays must be at least as long as lists.
        /// </summary>
        private void CheckMinMax(int[][] lists, int[] minNumberList, int[] maxNumberList)
        {
            for (int i = 0; i < lists.Length; i++)
            {
                if (lists[i].Length < maxNumberList[i]) throw new PGException("CSGeneralConstraint", "CheckMinMax", "Failed to check maximum number of subset");
                if (minNumberList[i] > maxNumberList[i]) throw new PGException("CSGeneralConstraint", "CheckMinMax", "Failed to check minimal number of subset");
                if (minNumberList[i] == 0 && maxNumberList[i] == 0) throw new PGException("CSGeneralConstraint", "CheckMinMax", "Should some subsets be in the excluded list?");
                if (minNumberList[i] == lists[i].Length && maxNumberList[i] == lists[i].Length) throw new PGException("CSGeneralConstraint", "CheckMinMax", "Should some subsets be in the conserved list?");

            }
        }
        /// <summary>
        /// Validation runs first, so bad input throws before any state is stored.
        /// </summary>
        public CSGeneralConstraint(double[] weight, int coreSetSize, int[] conserved, int[] excluded, int[][] lists, int[] minNumberList, int[] maxNumberList)
        {
            CheckNonOverlapping(conserved, excluded, lists); 
            CheckMinMax(lists, minNumberList, maxNumberList);
            this.weight = Functions.Copy(weight);
            // One weight per line, so the weight length defines the number of lines.
            this.sampleSize = weight.Length;
            this.coreSetSize = coreSetSize;
            this.conserved = conserved;
            this.excluded = excluded;
            // Zero weight keeps conserved and excluded lines from ever being drawn as a
            // replacement in Move.
            for (int i = 0; i < conserved.Length; i++) this.weight[conserved[i]] = 0;
            for (int i = 0; i < excluded.Length; i++) this.weight[excluded[i]] = 0;
            this.lists = lists;
            sets = new Set[lists.Length];
            for (int i = 0; i < lists.Length; i++) sets[i] = new Set(lists[i], SetType.SortedSet);
            this.minNumberList = minNumberList;
            this.maxNumberList = maxNumberList;
        }

        #region ICSConstraint Members

        /// <summary>
        /// Builds a set in stages. Conserved lines go in first, then each subset's minimum, then a
        /// random fill from the lines that remain after excluded lines and enough of each subset's
        /// unchosen lines are held back to cap that subset at its maximum. Throws PGException when
        /// the forced lines alone exceed the core-set size or when nothing is left to fill from.
        /// </summary>
        public int[] GetRandomSet()
        {
            int[] aSet = new int[coreSetSize];
            ss = new Set[lists.Length];
            uss = new Set[lists.Length];
            for (int i = 0; i < lists.Length; i++) 
            { 
                ss[i] = new Set(SetType.SortedSet);
                uss[i] = new Set(lists[i], SetType.SortedSet);
            }
            Set remainedIndex = new Set(Functions.Index(0, sampleSize), SetType.SortedSet);
            // conserved.
            int conservedIndex;
            // Conserved lines occupy the first conserved.Length positions, which Move relies on
            // when it picks positions only past them.
            for (conservedIndex = 0; conservedIndex < conserved.Length; conservedIndex++)
            {
                remainedIndex.Remove(conserved[conservedIndex]);
                aSet[conservedIndex] = conserved[conservedIndex];
            }
            int aSetIndex = conserved.Length;
            for (int i = 0; i < excluded.Length; i++) remainedIndex.Remove(excluded[i]);
            // Random sample for advance.
            for (int i = 0; i < lists.Length; i++)
            {
                // Each subset with a nonzero minimum gets exactly that many of its lines, drawn
                // without replacement and recorded as selected.
                if (minNumberList[i] == 0) continue;
                Bootstrap bootstrap = new Bootstrap(lists[i]);
                bootstrap.WithReplacement = false;
                bootstrap.SampleSize = minNumberList[i];
                int[] sample = bootstrap.Next();
                for (int j = 0; j < sample.Length; j++)
                {
                    remainedIndex.Remove(sample[j]);
                    aSet[aSetIndex++] = sample[j];
                    uss[i].Remove(sample[j]);
                    ss[i].Add(sample[j]);
                }
            }
            // If conserved lines plus minimums already exceed the size, no valid set exists; an
            // exact match means the set is already complete.
            if (aSetIndex > coreSetSize) throw new PGException("CSGeneralConstraint", "GetRandomSet", "Failed to construct any set satisfying the constrains.");
            if (aSetIndex == coreSetSize) return aSet;
            // Update remains.
            for (int i = 0; i < lists.Length; i++)
            {
                // Holding back size minus max of the subset's unchosen lines leaves max minus min
                // of them available, so with the minimum already taken the subset can reach at
                // most max. Example: for subset {3,4,5,6} with min 1 and max 2, one line such as 4
                // is taken, 2 of {3,5,6} are held back, and only one more can join.
                int highBound = maxNumberList[i];
                int lowBound = lists[i].Length - highBound;
                if (lowBound == 0) continue;
                Bootstrap bootstrap = new Bootstrap(Functions.CopyToIntArray(uss[i].Keys));
                bootstrap.WithReplacement = false;
                bootstrap.SampleSize = lowBound;
                int[] sample = bootstrap.Next();
                for (int j = 0; j < sample.Length; j++) remainedIndex.Remove(sample[j]);
            }
            // Random sample for remains.
            int[] available = Functions.CopyToIntArray(remainedIndex.Keys);
            // Thrown when excluded, conserved and held-back lines leave no candidate for the
            // remaining positions.
            if (available.Length == 0) throw new PGException("CSGeneralConstraint", "GetRandomSet", "Failed to construct any set satisfying the constrains.");
            Bootstrap lastBootstrap = new Bootstrap(available);
            lastBootstrap.SampleSize = coreSetSize - aSetIndex;
            lastBootstrap.WithReplacement = false;
            int[] lastSample = lastBootstrap.Next();
            for (int i = 0; i < lastSample.Length; i++) aSet[aSetIndex++] = lastSample[i];

            // SubSet restored.
            for (int i = 0; i < aSet.Length; i++)
            {
                // Moves each line drawn in the final fill from its subset's unselected set to its
                // selected set. Subsets are disjoint, so at most one matches; lines taken as
                // minimums are already out of uss, so they are not counted twice.
                for (int j = 0; j < lists.Length; j++) if (uss[j].Contains(aSet[i])) { uss[j].Remove(aSet[i]); ss[j].Add(aSet[i]); break; }
            }
            return aSet;
        }
        /// <summary>
        /// True when the subset sits at its minimum, so a member removed from it must be replaced
        /// from the same subset.
        /// </summary>
        private bool IsAdvantageIn(int setIndex)
        {
            if (ss[setIndex].Count == minNumberList[setIndex]) return true;
            else return false;
        }
        /// <summary>
        /// True when the subset sits at its maximum, so none of its unselected lines may be added
        /// unless one of its own members leaves.
        /// </summary>
        private bool IsAdvantageOut(int setIndex)
        {
            if (ss[setIndex].Count == maxNumberList[setIndex]) return true;
            else return false;
        }
        /// <summary>
        /// Proposes a swap without touching ss or uss. It picks a non-conserved position pos
        /// holding p, draws q by weight from lines not in the set, and writes q into iArray[pos].
        /// Current members get weight 0, so q is never a duplicate.
        /// </summary>
        public void Move(int[] iArray, out int pos, out int p, out int q)
        {
            double[] wCopy = Functions.Copy(weight);
            for (int i = 0; i < iArray.Length; i++) wCopy[iArray[i]] = 0;
            pos = NStat.Next(conserved.Length, coreSetSize); // conserved are never changed.
            p = iArray[pos];
            for (int i = 0; i < lists.Length; i++)
            {
                // When p belongs to a subset at its minimum, candidates are narrowed to that
                // subset's unselected lines, so the subset's count stays the same. The loop stops
                // there because subsets are disjoint.
                if (ss[i].Contains(p) && IsAdvantageIn(i))
                {
                    Functions.Fill(wCopy, 0);
                    IDictionaryEnumerator e = uss[i].GetDictionaryEnumerator();
                    while (e.MoveNext()) wCopy[(int)e.Key] = weight[(int)e.Key];
                    break;
                }
                else if (!ss[i].Contains(p) && IsAdvantageOut(i))
                {
                    // p is outside this full subset, so adding any of its lines would exceed the
                    // maximum; they are removed from the candidates.
                    IDictionaryEnumerator e = uss[i].GetDictionaryEnumerator();
                    while (e.MoveNext()) wCopy[(int)e.Key] = 0;
                }
            }
            if (Functions.Sum(wCopy) == 0) // No item can be added in.
            {
                // Both are -1 to signal that no swap was made, and iArray is left as it was.
                p = -1;
                q = -1;
            }
            else
            {
                // Samples q from the candidates that still have positive weight.
                DiscreteSampling sampling = new DiscreteSampling(wCopy);
                q = sampling.Next();
                iArray[pos] = q;
            }
        }
        /// <summary>
        /// Makes one search step. It proposes a swap, scores it with cr, and accepts when a uniform
        /// draw is at or below probFunc applied to the score change. Acceptance commits the swap to
        /// ss and uss and reports whether the value rose, fell or stayed. Rejection only needs to
        /// put p back at pos, because the proposal changed nothing else.
        /// </summary>
        public MoveType Move(int[] iArray, ref double currentValue, CSCriterion cr, DoubleUnary probFunc)
        {
            int pos, p, q;
            Move(iArray, out pos, out p, out q);
            double newValue = cr.GetValue(iArray);
            double prob = probFunc.Transform(newValue - currentValue);
            double random = NStat.NextDouble();
            if (random <= prob) // accepted;
            {
                // p leaves its subset's selected set and q joins its own. Either may belong to no
                // subset, in which case its loop finds nothing.
                for (int i = 0; i < lists.Length; i++) if (ss[i].Contains(p)) { ss[i].Remove(p); uss[i].Add(p); break; }
                for (int i = 0; i < lists.Length; i++) if (uss[i].Contains(q)) { ss[i].Add(q); uss[i].Remove(q); break; }
                if (newValue > currentValue) { currentValue = newValue; return MoveType.Upward; }
                else if (newValue < currentValue) { currentValue = newValue; return MoveType.Downward; }
                else return MoveType.Parellel;
            }
            else // restore
            {
                iArray[pos] = p;
                return MoveType.None;
            }
        }
        /// <summary>
        /// Checks the length, that every conserved line is in and every excluded line is out, and
        /// that each subset's overlap with the set lies within its min..max range.
        /// </summary>
        public bool IsValid(int[] iArray)
        {
            if (iArray.Length != coreSetSize) return false;
            else
            {
                Set target = new Set(iArray, SetType.SortedSet);
                for (int i = 0; i < conserved.Length; i++) if (!target.Contains(conserved[i])) return false;
                for (int i = 0; i < excluded.Length; i++) if (target.Contains(excluded[i])) return false;
                for (int i = 0; i < lists.Length; i++)
                {
                    int size = Set.GetIntersectionSize(target, sets[i]);
                    if (size < minNumberList[i] || size > maxNumberList[i]) return false;
                }
                return true;
            }
        }
        public int SampleSize { get { return sampleSize; } }
        public int CoreSetSize { get { return coreSetSize; } }

        #endregion
    }

    #endregion
    #region Default constraint
    /// <summary>
    /// Has no forced lines and no subsets: any set of coreSetSize distinct indices is valid.
    /// </summary>
    public class CSDefaultConstraint : ICSConstraint
    {
        #region ICSConstraint Members
        int coreSetSize;
        int sampleSize;
        double[] weight;
        public CSDefaultConstraint(double[] weight, int coreSetSize)
        {
            this.weight = Functions.Copy(weight);
            this.sampleSize = weight.Length;
            this.coreSetSize = coreSetSize;
        }
        /// <summary>
        /// Draws coreSetSize distinct indices from 0 to sampleSize minus 1; weights are not used
        /// here, only in Move.
        /// </summary>
        public int[] GetRandomSet()
        {
            Bootstrap bootstrap = new Bootstrap(Functions.Index(sampleSize));
            bootstrap.SampleSize = coreSetSize;
            bootstrap.WithReplacement = false;
            return bootstrap.Next();
        }
      
        /// <summary>
        /// Works like the general proposal, except that any position may be replaced and every
        /// non-member is a candidate, weighted by its own weight.
        /// </summary>
        public void Move(int[] iArray, out int pos, out int p, out int q)
        {
            double[] wCopy = Functions.Copy(weight);
            for (int i = 0; i < iArray.Length; i++) wCopy[iArray[i]] = 0;
            pos = NStat.Next(coreSetSize);
            p = iArray[pos];
            if (Functions.Sum(wCopy) == 0) // No item can be added in.
            {
                p = -1;
                q = -1;
            }
            else
            {
                DiscreteSampling sampling = new DiscreteSampling(wCopy);
                q = sampling.Next();
                iArray[pos] = q;
            }
        }
        /// <summary>
        /// Accepts or reverts as the general constraint does, with no subset bookkeeping to update.
        /// </summary>
        public MoveType Move(int[] iArray, ref double currentValue, CSCriterion cr, DoubleUnary probFunc)
        {
            int pos, p, q;
            Move(iArray, out pos, out p, out q);
            double newValue = cr.GetValue(iArray);
            double prob = probFunc.Transform(newValue - currentValue);
            double random = NStat.NextDouble();
            if (random <= prob) // accepted;
            {
                if (newValue > currentValue) { currentValue = newValue; return MoveType.Upward; }
                else if (newValue < currentValue) { currentValue = newValue; return MoveType.Downward; }
                else return MoveType.Parellel;
            }
            else // restore
            {
                iArray[pos] = p;
                return MoveType.None;
            }
        }
        public bool IsValid(int[] iArray)
        {
            if (iArray.Length != coreSetSize) return false;
            else return Functions.IsUnique(iArray);
        }
        public int SampleSize { get { return sampleSize; } }
        public int CoreSetSize { get { return coreSetSize; } }
        #endregion
    }
    #endregion
    #region CSContext
    /// <summary>
    /// Each setting reads a lower-case key from the subclass's Parameters dictionary, falling back
    /// to the default shown when the key is absent. Each setter writes the same key back, so values
    /// set here are visible to anyone holding that dictionary.
    /// </summary>
    public abstract class CSContext
    {
        public int CacheSize
        {
            get { return Parameters.GetIntValue("cachesize", 50); }
            set { Parameters["cachesize"] = value; }
        }
        public int ReplicateNo
        {
            get { return Parameters.GetIntValue("replicateno", 1); }
            set { Parameters["replicateno"] = value; }
        }
        public int PopulationSize
        {
            get { return Parameters.GetIntValue("populationsize", 100); }
            set { Parameters["populationsize"] = value; }
        }
        public bool Verbose
        {
            get { return Parameters.GetBoolValue("verbose", false); }
            set { Parameters["verbose"] = value; }
        }
        public int Generation
        {
            get { return Parameters.GetIntValue("generation", 100); }
            set { Parameters["generation"] = value; }
        }
        public int MutationRate
        {
            get { return Parameters.GetIntValue("mutationrate", 100); }
            set { Parameters["mutationrate"] = value; }
        }
        public int N
        {
            get { return Parameters.GetIntValue("n", 5000); }
            set { Parameters["n"] = value; }
        }
        public int MinSchedule
        {
            get { return Parameters.GetIntValue("minsch", 1); }
            set { Parameters["minsch"] = value; }
        }
        public int MaxSchedule
        {
            get { return Parameters.GetIntValue("maxsch", 100); }
            set { Parameters["maxsch"] = value; }
        }
        public int UpdateFreq
        {
            get { return Parameters.GetIntValue("updatefreq", 100); }
            set { Parameters["updatefreq"] = value; }
        }
        public double P
        {
            get { return Parameters.GetDoubleValue("p", 0.8); }
            set { Parameters["p"] = value; }
        }
        public double T0
        {
            get { return Parameters.GetDoubleValue("t0", 1.0); }
            set { Parameters["t0"] = value; }
        }
        protected abstract Dictionary Parameters { get; }
        /// <summary>
        /// Supplies, for one core-set size, the criterion to optimise, the criteria to report and
        /// the constraint.
        /// </summary>
        public abstract void SetCoreSetSize(int coreSetSize, out CSCriterion major, out CSCriterion[] reports, out ICSConstraint constraint);
        public abstract int Method { get; }
        public abstract string JobName { get; }
        public abstract int[] CoreSetSizeList { get; }
        public abstract string[] Labels { get; }
        public abstract string[] ReportLabels { get; }
    }
    /// <summary>
    /// Holds one fixed major criterion, report list and constraint, and offers a single core-set
    /// size equal to the constraint's.
    /// </summary>
    public class CSDefaultContext : CSContext
    {
        #region SubContext specified member.
        int[] coreSetSizeList;
        CSCriterion major;
        CSCriterion[] reports;
        ICSConstraint constraint;
        string[] reportLabels;
        string[] labels;
        string jobName;
        int method;
        #endregion
        /// <summary>
        /// Shorthand with method 0, the major criterion as its only report, and labels built from
        /// the indices 0 to sampleSize minus 1.
        /// </summary>
        public CSDefaultContext(CSCriterion major, ICSConstraint constraint, int sampleSize)
            : this(0, "untitiled", major, new CSCriterion[] {major}, constraint, Functions.ToStringArray(Functions.Index(sampleSize)))
        {
        }
        Dictionary parameters = new Dictionary();
        public CSDefaultContext(int method, string jobName, CSCriterion major, CSCriterion[] reports, ICSConstraint constraint, string[] labels)
        {
            // Field initializers run before this body, so parameters already exists, still empty,
            // when the random generator is seeded from it.
            NStat.Init(Parameters.GetIntValue("rgseed"));
            this.method = method;
            this.jobName = jobName;
            this.major = major;
            this.coreSetSizeList = new int[] { constraint.CoreSetSize };
            this.labels = labels;
            this.reports = reports;
            this.constraint = constraint;
            reportLabels = new string[reports.Length];
            for (int i = 0; i < reports.Length; i++) reportLabels[i] = reports[i].Name;
        }
        /// <summary>
        /// The size argument is ignored: the same objects are returned for any size, matching the
        /// one-element CoreSetSizeList.
        /// </summary>
        public override void SetCoreSetSize(int coreSetSize, out CSCriterion major, out CSCriterion[] reports, out ICSConstraint constraint)
        {
            major = this.major;
            reports = this.reports;
            constraint = this.constraint;
        }
        protected override Dictionary Parameters { get { return parameters; } }
        public override string[] ReportLabels { get { return reportLabels; } }
        #region CSC Members
        public override int Method { get { return method; } }
        public override string JobName { get { return jobName; } }
        public override int[] CoreSetSizeList { get { return coreSetSizeList; } }
        public override string[] Labels { get { return labels; } }
        #endregion
    }
    #endregion
    #region Result
    /// <summary>
    /// Accumulates entries into three tables. summary has one row per entry, report lists the lines
    /// of each rank-1 set, and coreSet has a Label column plus one true/false membership column per
    /// entry.
    /// </summary>
    public class CSResult
    {
        TableData summary;
        TableData report;
        TableData coreSet;
        string[] labels;
        public CSResult(string[] criterions, string[] labels)
        {
            this.labels = labels;
            summary = new TableData();
            summary.AddColumn(new TDNumericColumn("REP"));
            summary.AddColumn(new TDNumericColumn("SIZE"));
            summary.AddColumn(new TDNumericColumn("RANK"));
            summary.AddColumn(new TDNumericColumn("FREQ"));
            summary.AddColumn(new TDNumericColumn("EVAL#"));
            // Criterion columns follow the five fixed columns, so AddEntry writes ReportValues
            // from column 5 on; they are shown with four decimals.
            for (int i = 0; i < criterions.Length; i++)
            {
                TDNumericColumn col = new TDNumericColumn(criterions[i]);
                col.FloatPrecision = 4;
                summary.AddColumn(col);
            }
            report = new TableData();
            report.AddColumn(new TDNumericColumn("REP"));
            report.AddColumn(new TDStringColumn("NAME"));
            report.AddColumn(new TDNumericColumn("INDEX"));
            report.AddColumn(new TDNumericColumn("SIZE"));
            coreSet = new TableData();
            coreSet.AddColumn(new TDStringColumn("Label", this.labels));
        }
        /// <summary>
        /// entry.ReportValues must hold no more values than there are criterion columns, and every
        /// CoreSet index must be below labels.Length.
        /// </summary>
        public void AddEntry(CSEntry entry)
        {
            object[] cols = new object[summary.Cols];
            cols[0] = entry.RepIndex;
            cols[1] = entry.SampleSize;
            cols[2] = entry.CacheIndex;
            cols[3] = entry.Frequency;
            cols[4] = entry.EvaluationNumber;
            for (int i = 0; i < entry.ReportValues.Length; i++) cols[5 + i] = entry.ReportValues[i];
            // Rows are named "#k" for the k-th entry. The membership column added below reads
            // summary.Rows after this row exists, so it gets the same name; for example, the first
            // entry yields row "#1" and column "#1".
            summary.AddRow("#" + (summary.Rows + 1), cols);
            // Only entries with CacheIndex 1 are listed line by line in the report, with one-based
            // indices, so line index 0 is written as 1.
            if (entry.CacheIndex == 1)
            {
                for (int i = 0; i < entry.CoreSet.Length; i++)
                {
                    object[] cols1 = new object[report.Cols];
                    cols1[0] = entry.RepIndex;
                    cols1[1] = labels[entry.CoreSet[i]];
                    cols1[2] = entry.CoreSet[i] + 1;
                    cols1[3] = entry.SampleSize;
                    report.AddRow(cols1);
                }
            }
            // Add core set.
            bool[] boolCoreSet = new bool[labels.Length];
            for (int i = 0; i < entry.CoreSet.Length; i++) boolCoreSet[entry.CoreSet[i]] = true;
            coreSet.AddColumn(new TDLogicalColumn("#" + summary.Rows, boolCoreSet));
        }
        public void AddEntryRange(CSEntry[] entrys)
        {
            foreach (CSEntry entry in entrys) AddEntry(entry);
        }
        public TableData SummaryTable { get { return summary; } }
        public TableData CoreSetTable { get { return coreSet; } }
        public TableData ReportTable { get { return report; } }
        /// <summary>
        /// Writes the three tables to dir as jobName followed by _summary.txt, _report.txt and
        /// _coresets.txt, and returns those paths in that order.
        /// </summary>
        public string[] SaveResult(string dir, string jobName)
        {
            string[] fileNames = new string[3];
            fileNames[0] = dir + Constants.FileSep + jobName + "_summary.txt";
            fileNames[1] = dir + Constants.FileSep + jobName + "_report.txt";
            fileNames[2] = dir + Constants.FileSep + jobName + "_coresets.txt";
            summary.Save(Logger.Empty, fileNames[0]);
            report.Save(Logger.Empty, fileNames[1]);
            coreSet.Save(Logger.Empty, fileNames[2]);
            return fileNames;
        }
        /// <summary>
        /// Renames the tables after the job, adds them to the project's items, saves the project
        /// and returns the three new items. The new names stay on the tables afterwards.
        /// </summary>
        public PItem[] SaveResult(Project project, string jobName)
        {
            summary.Name = jobName + ".CoreSet.Summary";
            report.Name = jobName + ".CoreSet.Report";
            coreSet.Name = jobName + ".CoreSet.List";
            PItem[] items = new PItem[3];
            items[0] = project.Items.Add(summary);
            items[1] = project.Items.Add(report);
            items[2] = project.Items.Add(coreSet);
            project.Save();
            return items;
        }
    }
    #endregion
}

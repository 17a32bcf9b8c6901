/*
 * Holds a linear model as an intercept plus a SortedList that maps Basis keys to named
 * coefficients, and uses it to predict, tabulate and compare models. Constructors fill the list
 * from a coefficient vector, skipping zero coefficients, with each variable's basis and name
 * coming either from a regression context or from OriBasis indices. Predict starts every row at
 * the intercept and adds each coefficient times the column its basis draws from the input.
 * ToTableData and Align turn one or several models into tables, and Align reads coefficients a
 * model lacks as zero through the indexer.
 */
using System;
using System.Collections;

using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace ZALTERO.Statistics.DataMining {
    [Serializable]
    public class LinearModel : IModel {
        public string Name {
            get => name;
            set => name = value;
        }

        public double Intercept {
            get => intercept;
            set => intercept = value;
        }

        public int VariableNo => entryList.Count;

        [Serializable]
        public struct Entry {
            public readonly string Name;
            public readonly double Coefficient;

            public Entry(string name, double coefficient) {
                Name = name;
                Coefficient = coefficient;
            }

            /// <summary>
            /// Equality and hashing look only at Name, so two entries with different coefficients
            /// compare equal; the cast throws when obj is not an Entry.
            /// </summary>
            public override bool Equals(object obj) {
                Entry e = (Entry)obj;

                return Name.Equals(e.Name);
            }

            public override int GetHashCode() => Name.GetHashCode();
        }

        private string name = "model";
        private double intercept = 0.0;
        private SortedList entryList;

        /// <summary>
        /// Returned by the indexer for a basis with no entry, so a missing variable contributes a
        /// coefficient of 0.0.
        /// </summary>
        public static readonly Entry Zero = new Entry("0", 0.0);

        public LinearModel() => entryList = new SortedList();

        public LinearModel(string name) {
            this.name = name;

            entryList = new SortedList();
        }

        internal LinearModel(string name, LRContext context, double intercept, CenterSpace.NMath.Core.DoubleVector coef) {
            this.name = name;
            this.intercept = intercept;

            entryList = new SortedList();

            // Zero coefficients are not stored, so coef [0, 2.5] keeps only index 1 and VariableNo
            // is 1.
            for (int i = 0; i < coef.Length; i++) {
                if (coef[i] != 0d) {
                    Add(context.GetVariableBasis(i), context.GetVariableName(i), coef[i]);
                }
            }
        }

        internal LinearModel(string name, MVRContext context, double intercept, CenterSpace.NMath.Core.DoubleVector coef) {
            this.name = name;
            this.intercept = intercept;

            entryList = new SortedList();

            for (int i = 0; i < coef.Length; i++) {
                if (coef[i] != 0d) {
                    Add(context.GetVariableBasis(i), context.GetVariableName(i), coef[i]);
                }
            }
        }

        public LinearModel(double intercept, CenterSpace.NMath.Core.DoubleVector coef) {
            this.intercept = intercept;

            entryList = new SortedList();

            for (int i = 0; i < coef.Length; i++) {
                if (coef[i] != 0d) {
                    // Names are one-based: index 0 gets "V1", index 2 gets "V3".
                    Add(new OriBasis(i), "V" + (i + 1), coef[i]);
                }
            }
        }

        public LinearModel(double intercept, CenterSpace.NMath.Core.DoubleVector coef, string[] vns) {
            // Each coefficient must have exactly one name at the same index.
            if (coef.Length != vns.Length) {
                throw new Exception("Invalid arguments.");
            }

            this.intercept = intercept;

            entryList = new SortedList();

            for (int i = 0; i < coef.Length; i++) {
                if (coef[i] != 0d) {
                    Add(new OriBasis(i), vns[i], coef[i]);
                }
            }
        }

        /// <summary>
        /// A zero coefficient removes any entry held under the basis instead of storing it. A
        /// nonzero coefficient for a basis already present throws rather than overwriting.
        /// </summary>
        internal void Add(Basis b, string name, double coef) {
            Entry e = new Entry(name, coef);

            if (coef == 0d) {
                entryList.Remove(b);
            } else {
                if (entryList.ContainsKey(b)) {
                    throw new Exception("Variable: " + name + "has already been added.");
                }

                entryList.Add(b, e);
            }
        }

        public Entry this[Basis b] {
            get {
                // SortedList returns null for a key it lacks, so an absent basis yields Zero
                // instead of throwing.
                object o = entryList[b];

                if (o == null) return Zero;
                else return (Entry)o;
            }
        }

        public IDictionaryEnumerator GetEnumerator() => entryList.GetEnumerator();

        public VectorData Predict(IPredictor testX) {
            // Every row starts at the intercept; with intercept 1 and one entry of coefficient 2
            // whose basis gives the column [3, 4], the result is [7, 9].
            CenterSpace.NMath.Core.DoubleVector result = new CenterSpace.NMath.Core.DoubleVector(testX.Rows, intercept);

            IDictionaryEnumerator iter = entryList.GetEnumerator();

            while (iter.MoveNext()) {
                Basis key = (Basis)iter.Key;

                double coef = ((Entry)iter.Value).Coefficient;
                CenterSpace.NMath.Core.DoubleVector attr = key.Transform(testX);

                result += coef * attr;
            }

            return new VectorData(result, testX.Name);
        }

        public TableData ToTableData() {
            TableData table = new TableData();

            table.AddColumn(new TDStringColumn("Variable"));
            table.AddColumn(new TDNumericColumn("Coefficient"));

            // The intercept row comes first, then one row per entry in the list's key order.
            table.AddRow(new object[] { "(intercept)", intercept });

            IDictionaryEnumerator iter = entryList.GetEnumerator();

            while (iter.MoveNext()) {
                Entry e = (Entry)iter.Value;

                table.AddRow(new object[] { e.Name, e.Coefficient });
            }

            return table;
        }

        public override string ToString() => ToTableData().ToString(true, true);

        /// <summary>
        /// Columns follow the order of lms and take each model's name.
        /// </summary>
        public static TableData Align(params LinearModel[] lms) {
            TableData table = new TableData();

            for (int i = 0; i < lms.Length; i++) {
                table.AddColumn(new TDNumericColumn(lms[i].name));
            }

            Collections.Set set = new Collections.Set(SetType.HashSet);

            for (int i = 0; i < lms.Length; i++) {
                IDictionaryEnumerator iter = lms[i].entryList.GetEnumerator();

                while (iter.MoveNext()) {
                    Basis b = (Basis)iter.Key;
                    Entry e = (Entry)iter.Value;

                    string name = e.Name;

                    // Rows are deduplicated by variable name, so the first model that lists a name
                    // fixes which basis is looked up in every model.
                    if (set.Contains(name)) continue;

                    set.Add(name);

                    double[] values = new double[lms.Length];

                    for (int j = 0; j < lms.Length; j++) {
                        // A model without that basis gets Zero from the indexer and shows 0 in its
                        // column.
                        values[j] = lms[j][b].Coefficient;
                    }

                    table.AddRow(name, values);
                }
            }

            return table;
        }
    }
}

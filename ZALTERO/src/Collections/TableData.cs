/*
 * Keeps a table in memory as a list of typed columns plus a parallel list of row keys; the row
 * count comes from the keys, and CheckColumn keeps every column the same length. Static helpers
 * read delimited or CSV text through Table, turn each text column into a numeric, logical or
 * string column, and stack several tables by rows or by columns. Methods that change cells, rows,
 * keys or columns first call a guard that checks the read-only and fixed flags. Sorting computes
 * ranks and hands them to PermuteRows or PermuteColumns, where entry i gives the new position of
 * item i. Output goes through ToTable for text, files and the clipboard, through a System.Data
 * table, or through GetObjectData and the matching constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Runtime.Serialization;

using ZALTERO.IO;

namespace ZALTERO.Collections {
    /*
     * A generic inmemory tabular data structure
     * That can hold heterogeneous columns of different types.
     * For example, the first column can be a String column while the 
     * 2nd and 3rd columns can be Numeric columns.
    */
    [Serializable()]
    public class TableData : Data, ICloneable, ISerializable, ITableData {
        /// <summary>
        /// Holds the typed columns in display order; every column must have as many cells as there
        /// are row keys, which CheckColumn enforces whenever a column is added.
        /// </summary>
        protected TDColumnList columns;

        /// <summary>
        /// Caption for the row-key column; Save and ToTable write it in front of the header line,
        /// and the Table constructor takes it from the first cell of the key column when a file
        /// with a header is read.
        /// </summary>
        protected string rowHeader = "Row";
        /// <summary>
        /// One key per row, kept parallel to the cells of every column; Rows is its Count, so
        /// adding or removing a row must touch this list and each column alike.
        /// </summary>
        protected ArrayList rowKeys;

        // data properties
        protected bool isReadOnly = false;
        /// <summary>
        /// Each flag only widens what is blocked, and the Throw...Error guards also treat
        /// isReadOnly as blocking rows, row keys and columns. The shown code sets these through the
        /// Fix methods and copies them in Clone and deserialization, but never clears them.
        /// </summary>
        protected bool isFixedRows = false;
        protected bool isFixedCols = false;
        protected bool isFixedRowKeys = false;

        /// <summary>
        /// Stays null until the Attributes property is read or a clone or deserialized copy brings
        /// one along; GetObjectData writes it only when it is non-null.
        /// </summary>
        protected Dictionary attributes = null;
        #region Public Static
        /// <summary>
        /// Two tables match when their shapes agree and every cell matches. Cells that are both
        /// doubles may differ by up to delta, so with delta 0.001, 1.0004 and 1.0 count as equal.
        /// All other cells must match through object.Equals, so two empty (null) cells match.
        /// </summary>
        public static bool Equals(TableData td1, TableData td2, double delta) {
            // Shape is compared first, so tables of different size return false without any cell
            // being read.
            if (td1.Rows != td2.Rows || td1.Cols != td2.Cols)
                return false;

            for (int r = 0; r < td1.Rows; r++) {
                for (int c = 0; c < td1.Cols; c++) {
                    object o1 = td1[r, c];
                    object o2 = td2[r, c];
                    // Only a pair in which both cells are boxed doubles gets the tolerance; a
                    // boxed int 1 against a boxed double 1.0 goes to object.Equals, which reports
                    // them unequal because the types differ.
                    if (o1 is double && o2 is double) {
                        if (Math.Abs((double)o1 - (double)o2) > delta)
                            return false;
                    } else if (!object.Equals(o1, o2))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Appends the rows of every table under the columns of the first table. The copied columns
        /// start empty, so rows come only from the loop below. With removeDuplicates, a row is
        /// dropped if a row with the same key has already been added.
        /// </summary>
        public static TableData StackRows(TableData[] tds, bool sortColumns, bool removeDuplicates) {
            // all tds must have the same number of columns
            for (int t = 1; t < tds.Length; t++)
                if (tds[t].Cols != tds[0].Cols)
                    throw new Exception("Incompatible table data.");

            // The result takes its column layout from the first table only; later tables are
            // matched to it by position, and by name and type only when sortColumns is set. An
            // empty tds array yields a table with no columns and no rows.
            TableData newTD = new TableData();
            if (tds.Length > 0)
                newTD.AddEmptyColumns(tds[0]);
            // Sorting the layout here keeps it aligned with each table's clone, which is sorted
            // the same way below, so the values from td.Row(r) land under the right names.
            if (sortColumns)
                newTD.SortColumns(SortingType.Ascending);

            for (int t = 0; t < tds.Length; t++) {
                TableData td = tds[t];
                if (sortColumns) {
                    // got to sort the columns first
                    td = tds[t].Clone() as TableData;
                    td.SortColumns(SortingType.Ascending);

                    // The first table is not checked, because the layout was built from it.
                    if (t > 0) {
                        // check the compatibility of the column names and types
                        for (int c = 0; c < td.Cols; c++) {
                            if (td.GetColumnName(c) != newTD.GetColumnName(c))
                                throw new Exception("Column names are not compatible.");

                            if (td.GetColumnType(c) != newTD.GetColumnType(c))
                                throw new Exception("Column types are not compatible.");
                        }
                    }
                }

                for (int r = 0; r < td.Rows; r++) {
                    // IndexOfRow goes through ArrayList.IndexOf and Equals, so the integer key 1
                    // and the string "1" count as different keys. Duplicates are also dropped
                    // within a single input table, because newTD grows as rows are added.
                    if (!removeDuplicates || newTD.IndexOfRow(td.GetRowKey(r)) < 0)
                        newTD.AddRow(td.GetRowKey(r), td.Row(r));
                }
            }
            return newTD;
        }

        public static TableData StackColumns(TableData[] tds, bool sortByKey, bool removeDuplicates) {
            // all tds must have the same number of rows
            for (int t = 1; t < tds.Length; t++)
                if (tds[t].Rows != tds[0].Rows)
                    throw new Exception("Incompatible table data.");

            // Rows are joined by position: the first table's keys become the result's keys at the
            // end of its pass, and later tables contribute only columns.
            TableData newTD = new TableData();

            for (int t = 0; t < tds.Length; t++) {
                TableData td = tds[t];
                // Sorting by key works on a clone, whose columns are then taken as they are; without
                // sorting each column is cloned, so the input tables are left alone. After sorting,
                // every later table must list the same row names in the same order as the first.
                if (sortByKey) {
                    // got to sort the row keys first
                    td = tds[t].Clone() as TableData;
                    td.SortRowsByKeys(SortingType.Ascending);

                    if (t > 0) {
                        // check the compatibility of the row keys
                        for (int r = 0; r < td.Rows; r++)
                            if (td.GetRowName(r) != newTD.GetRowName(r))
                                throw new Exception("Row names are not compatible.");
                    }
                }

                // With removeDuplicates, a later column whose name is already present is skipped,
                // so the first table that has a given name wins.
                for (int c = 0; c < td.Cols; c++)
                    if (!removeDuplicates || newTD.IndexOfColumn(td[c].Name) < 0)
                        newTD.AddColumn(sortByKey ? td[c] : (ITDColumn)td[c].Clone());
                  
                // Adding the first table's columns to the empty result makes CheckColumn generate
                // keys; here they are replaced by the real keys, which have the same count, and
                // every later row-name check compares against these.
                if (t == 0)
                    newTD.SetRowKeys(td.GetRowKeys());
            }

            return newTD;
        }

        public static ITDColumn ParseColumn(ICollection c, bool hasHeader, string headerName, bool parse) {
            // Every cell is handled as text first. With parse set, the column becomes numeric when
            // Functions.ConvertToDoubleArray returns an array, otherwise logical when
            // Functions.ConvertToBoolArray returns one, and otherwise it stays a string column.
            string[] strs = Functions.ToStringArray(c);
            string header = headerName;
            // With a header, the first cell comes from Functions.TrimFront, which receives strs by
            // reference, and it becomes the column name; headerName is then ignored.
            if (hasHeader)
                header = Functions.TrimFront(ref strs);

            if (parse) {
                double[] doubles = Functions.ConvertToDoubleArray(strs);
                if (doubles != null)
                    return new TDNumericColumn(header, doubles, -1);

                bool[] bools = Functions.ConvertToBoolArray(strs);
                if (bools != null)
                    return new TDLogicalColumn(header, bools);
            }

            return new TDStringColumn(header, strs);
        }

        public static TableData Load(string fileName, bool hasHeader, bool hasRowKeys, string delims, string controlString) {
            // Reads the delimited file, parses every column, and then applies the control string
            // described at ChangeType(string).
            Table table = Table.Load(fileName, delims);
            TableData td = new TableData(table, hasHeader, hasRowKeys, true);
            td.ChangeType(controlString);
            return td;
        }

        public static TableData Load(string fileName) {
            // Resolves to the overload with a string delimiter and a parse flag: header row, key
            // column, parsed columns, tab-separated.
            return Load(fileName, true, true, true, "\t");
        }
               
        public static TableData Load(string fileName, bool hasHeader, bool hasRowKeys, bool parse, string delims) {
            Table table = Table.Load(fileName, delims);
            TableData td = new TableData(table, hasHeader, hasRowKeys, parse);
            // The table is named after the file without its extension.
            td.name = new FilePath(fileName).FileNameNoExt;
            return td;
        }

        public static TableData Load(string fileName, bool hasHeader, bool hasRowKeys, char delim, string controlString) {
            Table table = Table.Load(fileName, delim);
            TableData td = new TableData(table, hasHeader, hasRowKeys, true);
            td.name = new FilePath(fileName).FileNameNoExt;
            td.ChangeType(controlString);
            return td;
        }

        public static TableData Load(string fileName, bool hasHeader, bool hasRowKeys, bool parse, char delim) {
            Table table = Table.Load(fileName, delim);
            TableData td = new TableData(table, hasHeader, hasRowKeys, parse);
            td.name = new FilePath(fileName).FileNameNoExt;
            return td;
        }

        public static TableData LoadCSV(string fileName, bool hasHeader, bool hasRowKeys, bool parse) {
            // Each raw cell is cast to string and loses all leading and trailing double quotes
            // before the columns are parsed, so a quoted 12 becomes 12 and can end up in a numeric
            // column.
            Table table = Table.LoadCSV(fileName, true);
            // To remove extra "'s embeded in the raw text file
            for(int r = 0; r < table.Rows; r ++)
                for (int c = 0; c < table.Cols; c ++) {
                    string o = (string)table[r, c];
                    table[r, c] = o.Trim(new char[]{'\"'});
                }

            TableData td = new TableData(table, hasHeader, hasRowKeys, parse);
            td.name = new FilePath(fileName).FileNameNoExt;
            return td;
        }

        // for test purpose
        public static TableData GetToy() {
            // Builds a fixed three-row sample with numeric, string, date-time and link columns;
            // the date cells take their values from the current clock.
            TableData td = new TableData();
            td.AddColumn(new TDNumericColumn("Numeric1"));
            td.AddColumn(new TDStringColumn("String1"));
            td.AddColumn(new TDStringColumn("String2"));
            td.AddColumn(new TDNumericColumn("Numeric2"));
            td.AddColumn(new TDDateTimeColumn("DateTime"));
            td.AddColumn(new TDHyperLinkColumn("Link", new UrlGenerator("http://www.######.com")));
            // Each AddRow call supplies a key and then one value per column, in the order the
            // columns were added; the value count must match the six columns.
            td.AddRow("33-25", -2.1, "Hello", "Hello2", 1.3444465, DateTime.Now, "google");
            td.AddRow("122", 3, "Table", "Table2", -3e-6, DateTime.Now.AddDays(23), "ebay");
            td.AddRow("45df", 1.3, "Data", "Data2", 4888.23345, DateTime.Now.AddDays(45), "powermarker");
            td[0].ForeColor = Color.Blue;
            td[1].ForeColor = Color.Red;
            td.name = "TableToy";
            return td;
        }
        #endregion

        #region Constructors / Serializations
        /// <summary>
        /// Starts with no columns and no keys; the other constructors chain here so that both
        /// collections exist before AddColumn runs.
        /// </summary>
        public TableData() {
            columns = new TDColumnList();
            rowKeys = new ArrayList();
        }

        /// <summary>
        /// Each column goes through AddColumn, so all of them must have the same length as the
        /// first.
        /// </summary>
        public TableData(ITDColumn[] columns) : this() {
            for (int i = 0; i < columns.Length; i++)
                AddColumn(columns[i]);
        }

        public TableData(INamedArray[] arrays) : this() {
            for (int i = 0; i < arrays.Length; i++)
                AddColumn(arrays[i].ToColumn());
        }

        /// <summary>
        /// At this point Rows comes from the first column's length, set through CheckColumn, so the
        /// key count must equal that length; with no columns, Rows is 0 and only an empty key
        /// collection passes.
        /// </summary>
        public TableData(ITDColumn[] columns, ICollection rowKeys) : this() {
            for (int i = 0; i < columns.Length; i++)
                AddColumn(columns[i]);

            if (Rows != rowKeys.Count)
                throw new Exception("Unequal length of row keys when constructing TableData.");

            this.rowKeys.Clear();
            this.rowKeys.AddRange(rowKeys);
        }

        /// <summary>
        /// Creates a key-only table: it has rows but no columns, and the first column added must
        /// have exactly this many cells for these keys to be kept.
        /// </summary>
        public TableData(string[] rowKeys) : this() {
            this.rowKeys.AddRange(rowKeys);
        }

        /// <summary>
        /// When hasRowKeys is set, column 0 of the table holds the keys and data columns start at
        /// 1. Unnamed columns are called V1, V2 and so on, counted from the first data column, so
        /// with keys present table column 1 becomes V1.
        /// </summary>
        public TableData(Table table, bool hasHeader, bool hasRowKeys, bool parse) : this() {
            int startCol = hasRowKeys ? 1 : 0;

            for (int i = startCol; i < table.Cols; i++) {
                ITDColumn col = ParseColumn(table.Col(i), hasHeader, "V" + (i - startCol + 1), parse);
                AddColumn(col);
            }

            if (hasRowKeys) {
                ArrayList keys = new ArrayList(table.Col(0));
                if (hasHeader) {
                    // otherwise the 1st key will be the header name
                    rowHeader = keys[0].ToString();
                    keys.RemoveAt(0);
                }
                // SetRowKeys replaces the keys CheckColumn generated when the first column was
                // added; both lists have the same length once the header cell has been removed.
                SetRowKeys(keys);
            } else
                IndexRowKeys();
        }

        /// <summary>
        /// Reads the values GetObjectData writes, under the same names. Nine values are always
        /// written and Attributes is added only when present, so a member count of 10 means an
        /// attributes dictionary was stored.
        /// </summary>
        protected TableData(SerializationInfo info, StreamingContext context) {
            name = (string)info.GetValue("Name", typeof(string));
            createDate = (DateTime)info.GetValue("CreateDate", typeof(DateTime));
            RowHeader = (string)info.GetValue("RowHeader", typeof(string));
            rowKeys = (ArrayList)info.GetValue("RowKeys", typeof(ArrayList));

            isReadOnly = (bool)info.GetValue("Readonly", typeof(bool));
            isFixedRows = (bool)info.GetValue("FixedRows", typeof(bool));
            isFixedRowKeys = (bool)info.GetValue("FixedRowKeys", typeof(bool));
            isFixedCols = (bool)info.GetValue("FixedCols", typeof(bool));

            columns = (TDColumnList)info.GetValue("Columns", typeof(TDColumnList));
            if (info.MemberCount == 10)
                attributes = (Dictionary)info.GetValue("Attributes", typeof(Dictionary));
        }

        /// <summary>
        /// These names must match the ones the protected constructor reads; adding another value
        /// would change the member count that constructor uses to detect Attributes.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("Name", name);
            info.AddValue("CreateDate", this.createDate);
            info.AddValue("RowHeader", this.RowHeader);
            info.AddValue("RowKeys", this.rowKeys);
            info.AddValue("Readonly", this.isReadOnly);
            info.AddValue("FixedRows", this.isFixedRows);
            info.AddValue("FixedRowKeys", this.isFixedRowKeys);
            info.AddValue("FixedCols", this.isFixedCols);
            info.AddValue("Columns", this.columns);

            if (this.attributes != null)
                info.AddValue("Attributes", this.attributes);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Creates the dictionary on first read, so just reading this property makes later
        /// serialization and cloning carry an attributes dictionary, even an empty one.
        /// </summary>
        public Dictionary Attributes {
            get {
                if (attributes == null)
                    attributes = new Dictionary();
                return attributes;
            }
        }

        public int Cols {
            get { return columns.Count; }
        }

        public int Rows {
            // The row count comes from the key list, not from any column, so a table with keys but
            // no columns still has rows.
            get { return rowKeys == null ? 0 : rowKeys.Count; }
        }

        public bool IsSquare {
            get { return Rows == Cols; }
        }

        /// <summary>
        /// A table with no columns reports true here, and IsLogical does the same, because the loop
        /// finds no column to reject.
        /// </summary>
        public bool IsNumeric {
            get {
                for (int i = 0; i < Cols; i++)
                    if (!columns[i].IsNumeric)
                        return false;
                return true;
            }
        }

        public bool IsLogical {
            get {
                for (int i = 0; i < Cols; i++)
                    if (!columns[i].IsLogical)
                        return false;
                return true;
            }
        }

        public string RowHeader {
            get { return rowHeader; }
            set { rowHeader = value; }
        }

        // General Info
        public override string Type {
            get { return "Table"; }
        }

        public override DataSize DataSize {
            get { return new DataSize(Rows, Cols); }
        }

        public override string DefaultSummary {
            get { return "Generic table data: " +
                         Rows + " rows and " + Cols + " columns."; }
        }

        // data properties
        public bool IsReadOnly {
            get { return isReadOnly; }
        }

        public bool IsFixedRows {
            get { return isFixedRows; }
        }

        public bool IsFixedCols {
            get { return isFixedCols; }
        }

        public bool IsFixedRowKeys {
            get { return isFixedRowKeys; }
        }
        #endregion

        #region Fix data (protection) 
        /// <summary>
        /// Each guard throws only when its condition holds, and callers run it before touching any
        /// data, so a failed check leaves the table unchanged. The row, key and column guards also
        /// fire on read-only data, each with its own message.
        /// </summary>
        void ThrowReadOnlyError() {
            if (isReadOnly)
                throw new Exception("This data is read only.");
        }
        void ThrowFixedRowsError() {
            if (isReadOnly || isFixedRows)
                throw new Exception("This data has fixed rows.");
        }
        void ThrowFixedRowKeysError() {
            if (isReadOnly || isFixedRowKeys)
                throw new Exception("This data has fixed row keys.");
        }
        void ThrowFixedColsError() {
            if (isReadOnly || isFixedCols)
                throw new Exception("This data has fixed columns.");
        }

        /// <summary>
        /// Marks the data read-only; through the guards above this blocks cell writes as well as
        /// row, key and column changes.
        /// </summary>
        public void FixData() {
            isReadOnly = true;
        }

        public void FixRows() {
            isFixedRows = true;
        }

        public void FixRowKeys() {
            isFixedRowKeys = true;
        }

        public void FixCols() {
            isFixedCols = true;
        }
        #endregion

        #region Type-safe
        /// <summary>
        /// The column's own ChangeType returns the column that is then stored in the same slot of
        /// the list.
        /// </summary>
        public void ChangeType(int colIndex, TableColumnType cType) {
            ThrowFixedColsError();
            ITDColumn col = columns[colIndex].ChangeType(cType);
            columns[colIndex] = col;
        }

        /// <summary>
        /// Each character sets the type of the column at the same position, ignoring case: N or Q
        /// gives numeric, C, F or S string, L or B logical, and D date-time, while E, M, R or any
        /// other character leaves the column as it is. A short string is padded with its last
        /// character, so "ns" on four columns reads as NSSS, and characters past Cols are ignored.
        /// An empty string changes nothing.
        /// </summary>
        public void ChangeType(string controlString) {
            ThrowFixedColsError();
            if (controlString.Length == 0)
                return;

            string cs = controlString.PadRight(Cols, controlString[controlString.Length - 1]);
            cs = cs.ToUpper();
            for (int i = 0; i < Cols; i++) {
                switch (cs[i]) {
                    case 'E':
                    case 'M':
                    case 'R': continue;
                    case 'N':
                    case 'Q': ChangeType(i, TableColumnType.Numeric); break;
                    case 'C':
                    case 'F':
                    case 'S': ChangeType(i, TableColumnType.String); break;
                    case 'L':
                    case 'B': ChangeType(i, TableColumnType.Logical); break;
                    case 'D': ChangeType(i, TableColumnType.DateTime); break;
                }
            }
        }
        #endregion

        #region Basic Accessors
        /// <summary>
        /// A negative index from a name lookup is reported together with the name that failed.
        /// </summary>
        void CheckIndex(string name, int index) {
            if (index < 0) 
                throw new Exception(name + " is not a valid name.");
        }

        void CheckIndices(string[] names, int[] indices) {
            for(int i = 0; i < indices.Length; i ++)
                CheckIndex(names[i], indices[i]);
        }

        public bool ContainsColumn(string colName) {
            foreach (ITDColumn col in columns)
                if (col.Name == colName)
                    return true;
            return false;
        }

        /// <summary>
        /// Cells are stored column by column, so the column is chosen first; writes check only the
        /// read-only flag.
        /// </summary>
        public object this[int rowIndex, int colIndex] {
            get { return columns[colIndex][rowIndex]; }
            set {
                ThrowReadOnlyError();
                columns[colIndex][rowIndex] = value;
            }
        }

        public ITDColumn this[int colIndex] {
            get { return columns[colIndex]; }
        }

        /// <summary>
        /// Returns null for an unknown name, whereas the Get... methods that take a name throw
        /// instead.
        /// </summary>
        public ITDColumn this[string colName] {
            get {
                int i = IndexOfColumn(colName);
                if (i < 0)
                    return null;
                return columns[i];
            }
        }

        public ITDColumn this[int colIndex, Subset rowSubset] {
            get { return this[colIndex].SubColumn(rowSubset); }
        }

        public ITableData GetSubTable(SubTableType type, Subset subset) {
            return this[type, subset];
        }

        public ITableData GetSubTable(SubTableType type, string[] names) {
            return this[type, names];
        }

        /// <summary>
        /// Builds a new table that shares the row header and name. For SubColumns the subset is
        /// read as column positions, the keys are copied and each chosen column is cloned; for
        /// SubRows it is read as row positions and each column yields its sub-column. Keys are
        /// assigned before columns are added, so CheckColumn sees matching lengths and keeps them.
        /// Any other type throws.
        /// </summary>
        public TableData this[SubTableType sType, Subset subset] {
            get {
                TableData td = new TableData();
                td.RowHeader = RowHeader;

                switch(sType) {
                    case SubTableType.SubColumns:
                        td.rowKeys = rowKeys.Clone() as ArrayList;
                        int[] colIndices = (int[])subset;
                        foreach (int i in colIndices)
                            td.AddColumn(columns[i].Clone() as ITDColumn);
                        
                        td.name = name;
                        return td;

                    case SubTableType.SubRows:
                        td.rowKeys = new ArrayList();
                        td.rowKeys.AddRange(Functions.SubList(this.rowKeys, subset));
                        
                        foreach (ITDColumn col in columns)
                            td.AddColumn(col.SubColumn(subset));

                        td.name = name;
                        return td;
                }
                throw new Exception("Unsupported subdata type.");
            }
        }

        // Subset of the subset
        public TableData this[Subset rows, Subset cols] {
            // Columns are selected first and rows second; the row positions still refer to the
            // original rows, because the column selection keeps all of them.
            get { return this[SubTableType.SubColumns, cols][SubTableType.SubRows, rows]; }
        }

        public TableData this[string[] rowNames, string[] colNames] {
            get { 
                return this[SubTableType.SubColumns, colNames][SubTableType.SubRows, rowNames];
            }
        }

        /// <summary>
        /// Names are turned into positions by Functions.IndicesOf, and any name that is not found
        /// throws through CheckIndices. Row names are matched against the stored key objects, so
        /// string names find only string keys. An unsupported type returns null here, while the
        /// Subset overload throws.
        /// </summary>
        public TableData this[SubTableType type, string[] names] {
            get { 
                switch (type) {
                    case SubTableType.SubRows:
                        int[] rIndices = Functions.IndicesOf(rowKeys.ToArray(), names);
                        CheckIndices(names, rIndices);
                        return this[type, new Subset(rIndices)];

                    case SubTableType.SubColumns:
                        int[] cIndices = Functions.IndicesOf((string[])GetColumnNames(), names);
                        CheckIndices(names, cIndices);
                        return this[type, new Subset(cIndices)];
                }
                return null;
            }
        }

        /// <summary>
        /// Each piece takes the name of the subset that produced it.
        /// </summary>
        public TableData[] Split(SubTableType sType, Subset[] subsets) {
            TableData[] ret = new TableData[subsets.Length];
            for(int i = 0; i < subsets.Length; i ++) {
                ret[i] = this[sType, subsets[i]];
                ret[i].Name = subsets[i].Name;
            }
            return ret;
        }

        #region Pretty Formating Support
        /// <summary>
        /// A negative column index gets 80, capped at maxWidth; other columns use their preferred
        /// width under the same cap.
        /// </summary>
        public int GetColumnWidth(int colIndex, int maxWidth) {
            if (colIndex < 0)
                return Math.Min(80, maxWidth);
            return Math.Min(columns[colIndex].PreferredColumnWidth, maxWidth);
        }
        #endregion

        public int[] GetNumericColumnIndices() {
            IntList indices = new IntList();
            for (int c = 0; c < Cols; c++)
                if (this[c].IsNumeric)
                    indices.Add(c);

            return indices.ToArray();
        }

        /// <summary>
        /// The subset is read as column positions, and the values come back in that order.
        /// </summary>
        public object[] GetSubRow(int rowIndex, Subset subset) {
            int[] colIndices = (int[])subset;
            object[] ret = new object[colIndices.Length];
            for (int i = 0; i < colIndices.Length; i++)
                ret[i] = this[rowIndex, colIndices[i]];
            return ret;
        }

        public string GetRowName(int rowIndex) {
            return GetRowKey(rowIndex).ToString();
        }

        public string[] GetColumnHeader() {
            string[] header = new string[Cols];
            for (int i = 0; i < header.Length; i++)
                header[i] = columns[i].Label;
            return header;
        }

        /// <summary>
        /// Returns a copy of the keys, so changing the array leaves the table alone.
        /// </summary>
        public object[] GetRowKeys() {
            object[] ret = new object[Rows];
            rowKeys.CopyTo(ret, 0);
            return ret;
        }

        public Rope GetRowNames() {
            return new Rope(Functions.ToStringArray(rowKeys));
        }

        public object GetRowKey(int rowIndex) {
            return rowKeys[rowIndex];
        }

        public string[] GetStringArray(int colIndex) {
            ITDColumn col = columns[colIndex];
            return col.ToStringArray();
        }

        public string[] GetStringArray(string colName) {
            int index = IndexOfColumn(colName);
            CheckIndex(colName, index);
            return GetStringArray(index);
        }

        public Rope GetRope(int colIndex) {
            return new Rope(columns[colIndex].ToStringArray(), columns[colIndex].Name);
        }

        public Rope GetRope(string colName) {
            int index = IndexOfColumn(colName);
            CheckIndex(colName, index);
            return GetRope(index);
        }

        /// <summary>
        /// A non-numeric column is turned into its factor codes, and a negative code becomes NaN:
        /// codes 0, -1, 2 give 0, NaN, 2. A numeric column is returned through ToArray.
        /// </summary>
        public double[] GetDoubleArray(int colIndex) {
            ITDColumn col = columns[colIndex];
            if (!col.IsNumeric) {
                // convert back to integer codes
                Factor f = GetFactor(colIndex);
                double[] ret = new double[f.Length];
                for (int i = 0; i < ret.Length; i++) {
                    int code = f.GetCode(i);
                    if (code < 0)
                        ret[i] = double.NaN;
                    else
                        ret[i] = code;
                }
                return ret;
            } 

            return (double[])col.ToArray();
        }

        public double[] GetDoubleArray(string colName) {
            int index = IndexOfColumn(colName);
            CheckIndex(colName, index);
            return GetDoubleArray(index);
        }

        /// <summary>
        /// Goes through GetDoubleArray, so a non-numeric column arrives as factor codes.
        /// </summary>
        public Sample GetSample(int colIndex) {
            return new Sample(GetDoubleArray(colIndex), false, columns[colIndex].Name);
        }

        public Sample GetSample(string colName) {
            int index = IndexOfColumn(colName);
            CheckIndex(colName, index);
            return GetSample(index);
        }

        /// <summary>
        /// Index columns are returned as they are, numeric columns are converted by
        /// Functions.ConvertToIntArray, and any other column type throws.
        /// </summary>
        public int[] GetIntArray(int colIndex) {
            ITDColumn col = columns[colIndex];
            if (col.IsIndex)
                return (int[])col.ToArray();
            else if (col.IsNumeric)
                return Functions.ConvertToIntArray((double[])col.ToArray());
            else 
                throw new Exception("Column:" + col.Name + " is not integer.");
        }

        public int[] GetIntArray(string colName) {
            int index = IndexOfColumn(colName);
            CheckIndex(colName, index);
            return GetIntArray(index);
        }

        /// <summary>
        /// Reads the column as integer positions through GetIntArray and names the subset after the
        /// column.
        /// </summary>
        public Subset GetSubset(int colIndex) {
            return new Subset(GetIntArray(colIndex), columns[colIndex].Name);
        }

        public Subset GetSubset(string colName) {
            int index = IndexOfColumn(colName);
            CheckIndex(colName, index);
            return GetSubset(index);
        }

        public Factor GetFactor(int colIndex) {
            ITDColumn col = columns[colIndex];
            return col.ToFactor();
        }

        public Factor GetFactor(string colName) {
            int index = IndexOfColumn(colName);
            CheckIndex(colName, index);
            return GetFactor(index);
        }

        /// <summary>
        /// Each row's values in the chosen columns become strings joined into a Rope key, and the
        /// sorted Map gathers the row indices under each key. The result has one Subset per
        /// distinct key, and keys[i] holds the values for ss[i]. Rows (a,x), (b,y), (a,x) give two
        /// groups: rows 0 and 2, and row 1.
        /// </summary>
        public Subset[] GetGrouping(int[] colIndices, out string[][] keys) {
            Subset colsToGroupby = new Subset(colIndices);
            // generate keys and assign indices to them
            Map map = new Map(MapType.SortedMap);
            for (int r = 0; r < Rows; r++)
                map.Add(new Rope(Functions.ToStringArray(GetSubRow(r, colsToGroupby))), r);
            
            Subset[] ss = new Subset[map.Count];
            keys = new string[map.Count][];
            int i = 0;
            foreach (MapEntry entry in map) {
                keys[i] = (string[])(Rope)entry.Key;
                ss[i] = new Subset((int[])entry.Indices);
                i++;
            }
            return ss;
        }

        public System.Array GetArray(int colIndex) {
            return columns[colIndex].ToArray();
        }

        public System.Array GetArray(string colName) {
            int index = IndexOfColumn(colName);
            CheckIndex(colName, index);
            return GetArray(index);
        }

        /// <summary>
        /// Only logical columns are accepted; other types throw rather than being converted.
        /// </summary>
        public bool[] GetBoolArray(int colIndex) {
            ITDColumn col = columns[colIndex];
            if (!col.IsLogical)
                throw new Exception("Column:" + col.Name + " is not boolean.");
            return (bool[])col.ToArray();
        }

        public bool[] GetBoolArray(string colName) {
            int index = IndexOfColumn(colName);
            CheckIndex(colName, index);
            return GetBoolArray(index);
        }

        public Logical GetLogical(int colIndex) {
            return new Logical(GetBoolArray(colIndex), this[colIndex].Name);
        }

        public Logical GetLogical(string colName) {
            int index = IndexOfColumn(colName);
            CheckIndex(colName, index);
            return GetLogical(index);
        }
        #endregion

        #region Search
        /// <summary>
        /// Column names need not be unique: this returns every position with the name, while
        /// IndexOfColumn returns only the first.
        /// </summary>
        public Subset IndicesOfColumn(string colName) {
            IntList ind = new IntList();
            for (int c = 0; c < columns.Count; c++)
                if (columns[c].Name == colName)
                    ind.Add(c);
            return new Subset(ind.ToArray());
        }

        public int IndexOfColumn(string colName) {
            for (int i = 0; i < columns.Count; i++)
                if (columns[i].Name == colName)
                    return i;
            return -1;
        }

        public object[] Row(int rowIndex) {
            object[] ret = new object[Cols];
            for (int i = 0; i < ret.Length; i++)
                ret[i] = this[rowIndex, i];
            return ret;
        }

        /// <summary>
        /// Returns null when no key matches.
        /// </summary>
        public object[] Row(string rowName) {
            int index = IndexOfRow(rowName);
            if (index < 0)
                return null;
            return Row(index);
        }

        public ITDColumn Col(int colIndex) {
            return columns[colIndex];
        }

        public ITDColumn Col(string colName) {
            int index = IndexOfColumn(colName);
            if (index < 0)
                return null;
            return columns[index];
        }

        public string GetColumnName(int colIndex) {
            return columns[colIndex].Name;
        }

        public string GetColumnLabel(int colIndex) {
            return columns[colIndex].Label;
        }

        /// <summary>
        /// The flags are tested in this order and the first one set wins, so a column that reports
        /// both IsNumeric and IsIndex is classed as Numeric; a column with none of them is Generic.
        /// </summary>
        public TableColumnType GetColumnType(int colIndex) {
            ITDColumn col = columns[colIndex];
            if (col.IsNumeric)
                return TableColumnType.Numeric;
            else if (col.IsDateTime)
                return TableColumnType.DateTime;
            else if (col.IsIndex)
                return TableColumnType.Index;
            else if (col.IsLogical)
                return TableColumnType.Logical;
            else if (col.IsLink)
                return TableColumnType.Link;
            else if (col.IsString)
                return TableColumnType.String;
            return TableColumnType.Generic;
        }

        public Rope GetColumnNames() {
            string[] names = new string[columns.Count];
            int i = 0;
            foreach (ITDColumn col in columns)
                names[i++] = col.Name;
            return new Rope(names);
        }

        /// <summary>
        /// ArrayList.BinarySearch gives a meaningful answer only when the keys are sorted, as after
        /// an ascending SortRowsByKeys; a miss returns a negative number.
        /// </summary>
        public int BinarySearch(object rowKey) {
            if (rowKeys == null)
                return -1;
            return rowKeys.BinarySearch(rowKey);
        }

        /// <summary>
        /// Linear search that compares the stored keys with Equals; returns -1 when the key is
        /// absent.
        /// </summary>
        public int IndexOfRow(object rowKey) {
            if (rowKeys == null)
                return -1;
            return rowKeys.IndexOf(rowKey);
        }

        public int IndexOfRow(string rowName) {
            if (rowKeys == null)
                return -1;
            return rowKeys.IndexOf(rowName);
        }

        /// <summary>
        /// Collects every row whose key equals rowKey, since keys need not be unique.
        /// </summary>
        public Subset IndicesOfRow(object rowKey) {
            IntList indices = new IntList();
            for (int i = 0; i < rowKeys.Count; i++)
                if (rowKeys[i].Equals(rowKey))
                    indices.Add(i);
            return new Subset(indices.ToArray());
        }

        /// <summary>
        /// Scans the column's cells from the top and returns the first row whose value equals val,
        /// or -1 if none does.
        /// </summary>
        public int IndexOf(int col, object val) {
            ITDColumn column = columns[col];
            for (int r = 0; r < column.Count; r++)
                if (column[r].Equals(val))
                    return r;
            return -1;
        }

        public Subset IndicesOf(int col, object val) {
            IntList ret = new IntList();
            ITDColumn column = columns[col];
            for (int r = 0; r < column.Count; r++)
                if (column[r].Equals(val))
                    ret.Add(r);
            return new Subset(ret.ToArray());
        }

        /// <summary>
        /// An unknown column name gives an empty subset rather than an error.
        /// </summary>
        public Subset IndicesOf(string colName, object val) {
            int col = IndexOfColumn(colName);
            if (col < 0) return new Subset(0);
            return IndicesOf(col, val);
        }

        /// <summary>
        /// Maps each column name to this row's value in that column.
        /// </summary>
        public Dictionary GetRowDictionary(int rowIndex) {
            Dictionary row = new Dictionary();
            foreach (ITDColumn col in columns)
                row.Add(col.Name, col[rowIndex]);
            return row;
        }

        public Dictionary GetRowDictionary(string rowKey) {
            return GetRowDictionary(IndexOfRow(rowKey));
        }

        /// <summary>
        /// Uses the row keys, as strings, for keys and the cells of one column for values.
        /// </summary>
        public Dictionary GetColumnDictionary(int colIndex) {
            Dictionary col = new Dictionary();
            for (int r = 0; r < Rows; r++)
                col.Add(rowKeys[r].ToString(), columns[colIndex][r]);
            return col;
        }

        /// <summary>
        /// Uses one column's cells as keys and another column's cells as values, row by row.
        /// </summary>
        public Dictionary GetColumnDictionary(int keyColIndex, int valColIndex) {
            Dictionary col = new Dictionary();
            for (int r = 0; r < Rows; r++)
                col.Add(columns[keyColIndex][r], columns[valColIndex][r]);
            return col;
        }
        #endregion

        #region Table Operation.
        /// <summary>
        /// The first column added to a table without columns decides the row count: if its length
        /// differs from the current keys, the keys are replaced by Functions.Index(1, col.Count),
        /// and if it matches, they are kept. Every later column must have the same length as each
        /// existing column, or the add throws.
        /// </summary>
        private void CheckColumn(ITDColumn col) {
            if (columns.Count == 0 && col.Count != rowKeys.Count) {
                rowKeys.Clear();
                rowKeys.AddRange(Functions.Index(1, col.Count));
            } else {
                for (int i = 0; i < columns.Count; i++)
                    if (columns[i].Count != col.Count)
                        throw new Exception("Unequal length of columns when constructing TableData.");
            }
        }
        /// <summary>
        /// When there are no keys yet, any length is accepted; otherwise the new collection must
        /// have the same count. Either way its items are copied into a new ArrayList, so later
        /// changes to c do not reach the table.
        /// </summary>
        public void SetRowKeys(ICollection c) {
            ThrowFixedRowKeysError();
            if (rowKeys == null || rowKeys.Count == 0)
                rowKeys = new ArrayList(c);
            else {
                if (rowKeys.Count != c.Count)
                    throw new Exception("Unequal length when setting row keys!");
                rowKeys = new ArrayList(c);
            }
        }

        /// <summary>
        /// Sets the display labels, not the names used by lookups; a null or empty header is
        /// ignored, and any other length must equal Cols.
        /// </summary>
        public void SetColumnHeader(string[] header) {
            ThrowReadOnlyError();
            if (header == null || header.Length == 0)
                return;
            if (header.Length != Cols)
                throw new Exception("Unequal length when setting column header!");
            for (int i = 0; i < header.Length; i++)
                columns[i].Label = header[i];
        }

        /// <summary>
        /// Replaces every key with its 1-based position, so three rows get keys 1, 2 and 3.
        /// </summary>
        public void IndexRowKeys() {
            ThrowFixedRowKeysError();
            for (int i = 0; i < rowKeys.Count; i++)
                rowKeys[i] = i + 1;
        }

        public void SetRowKey(int index, object key) {
            ThrowFixedRowKeysError();
            rowKeys[index] = key;
        }

        public void SetRowName(int index, string name) {
            ThrowFixedRowKeysError();
            rowKeys[index] = name;
        }

        // Column operations
        public void AddColumn(INamedArray array) {
            ThrowFixedColsError();
            AddColumn(array.ToColumn());
        }

        /// <summary>
        /// Every add runs the fixed-columns guard and then CheckColumn before the column is stored,
        /// so a failed add leaves the list unchanged.
        /// </summary>
        public void AddColumn(ITDColumn col) {
            ThrowFixedColsError();
            CheckColumn(col);
            columns.Add(col);
        }

        public void AddColumn(ITDColumn col, int preferredColumnWidth) {
            ThrowFixedColsError();
            CheckColumn(col);
            col.PreferredColumnWidth = preferredColumnWidth;
            columns.Add(col);
        }

        public void AddColumn(ITDColumn col, string label) {
            ThrowFixedColsError();
            CheckColumn(col);
            col.Label = label;
            columns.Add(col);
        }

        public void AddColumns(ITDColumn[] cols) {
            ThrowFixedColsError();
            for (int i = 0; i < cols.Length; i++)
                AddColumn(cols[i]);
        }

        /// <summary>
        /// Adds clones of td's columns, so later edits to this table do not affect td.
        /// </summary>
        public void AddColumns(TableData td) {
            ThrowFixedColsError();
            foreach (ITDColumn col in td.columns)
                AddColumn(col.Clone() as ITDColumn);
        }

        /// <summary>
        /// Adds a zero-length copy of each column of td, keeping its name and type; on a table that
        /// already has rows and columns, CheckColumn rejects such an empty column.
        /// </summary>
        public void AddEmptyColumns(TableData td) {
            ThrowFixedColsError();
            foreach (ITDColumn col in td.columns)
                AddColumn(col.SubColumn(new Subset(0)));
        }

        public void AddEmptyColumn(ITDColumn col) {
            ThrowFixedColsError();
            AddColumn(col.SubColumn(new Subset(0)));
        }

        public void AddEmptyColumns(ITDColumn[] cols) {
            ThrowFixedColsError();
            foreach (ITDColumn col in cols)
                AddColumn(col.SubColumn(new Subset(0)));
        }

        public void InsertColumn(int index, ITDColumn col) {
            ThrowFixedColsError();
            CheckColumn(col);
            columns.Insert(index, col);
        }

        /// <summary>
        /// Requires both columns and rows to be unfixed, then drops all columns and keys.
        /// </summary>
        public void Clear() {
            ThrowFixedColsError();
            ThrowFixedRowsError();
            columns = new TDColumnList();
            rowKeys = new ArrayList();
        }

        /// <summary>
        /// The keys stay, so Rows is unchanged while Cols becomes 0.
        /// </summary>
        public void RemoveAllColumns() {
            ThrowFixedColsError();
            columns = new TDColumnList();
        }

        public ITDColumn RemoveColumn(int index) {
            ThrowFixedColsError();
            ITDColumn col = columns[index];
            columns.RemoveAt(index);
            return col;
        }

        public void RemoveColumn(string columnName) {
            // The name is looked up again after each removal, because positions shift, so every
            // column with that name is removed; the guard runs inside RemoveColumn(int).
            for (int i = IndexOfColumn(columnName); i >= 0; i = IndexOfColumn(columnName))
                RemoveColumn(i);
        }

        /// <summary>
        /// pArray[i] is the destination of column i: with 2, 0, 1, column 0 moves to slot 2, column
        /// 1 to slot 0 and column 2 to slot 1. newCols starts as a copy so that indexed assignment
        /// is valid, and pArray must name each position exactly once.
        /// </summary>
        public void PermuteColumns(int[] pArray) {
            ThrowFixedColsError();
            TDColumnList newCols = new TDColumnList();
            newCols.AddRange(columns);
            
            for (int i = 0; i < Cols; i++)
                newCols[pArray[i]] = columns[i];
            columns = newCols;
        }

        // with all columns, no subgroup
        public void PermuteRows(int[] pArray) {
            ThrowFixedRowsError();

            foreach (ITDColumn col in columns)
                col.Permute(pArray);

            // permute the row keys
            ArrayList newRowKeys = rowKeys.Clone() as ArrayList;
            for (int i = 0; i < pArray.Length; i++)
                newRowKeys[pArray[i]] = rowKeys[i];
            rowKeys = newRowKeys;
        }

        /// <summary>
        /// Array.Sort orders the row positions with TDComparer, so perms[k] is the original row
        /// that ends up k-th. PermuteRows needs destinations instead, so perms is inverted into
        /// ranks. For a sort column holding 3, 1, 2, perms is 1, 2, 0 and ranks is 2, 0, 1, and
        /// after the permutation the rows read 1, 2, 3. The returned perms maps new positions to
        /// old ones.
        /// </summary>
        public int[] SortRows(int[] sortingIndices, SortingType[] sortingTypes) {
            ThrowFixedRowsError();

            TDComparer tdc = new TDComparer(this, sortingIndices, sortingTypes);
            int[] perms = Functions.Index(Rows);
            Array.Sort(perms, tdc);
            // get ranking and permute
            int[] ranks = new int[perms.Length];
            for (int i = 0; i < perms.Length; i++)
                ranks[perms[i]] = i;
            PermuteRows(ranks);
            return perms;
        }

        /// <summary>
        /// Sorts on the given columns, all in ascending order.
        /// </summary>
        public int[] SortRows(int[] sortingIndices) {
            ThrowFixedRowsError();
            SortingType[] sortingTypes = new SortingType[sortingIndices.Length];
            for (int i = 0; i < sortingTypes.Length; i++)
                sortingTypes[i] = SortingType.Ascending;

            return SortRows(sortingIndices, sortingTypes);
        }

        /// <summary>
        /// Functions.Rank supplies a destination for each key, reversed for descending order, and
        /// the rows move to those places.
        /// </summary>
        public void SortRowsByKeys(SortingType sortingType) {
            ThrowFixedRowsError();
            Array keys = rowKeys.ToArray();
            int[] ranks = Functions.Rank(keys);
            if (sortingType == SortingType.Descending)
                ranks = Functions.ReverseRank(ranks);
            PermuteRows(ranks);
        }

        /// <summary>
        /// Reorders columns by name in the same way that SortRowsByKeys reorders rows by key.
        /// </summary>
        public void SortColumns(SortingType sortingType) {
            ThrowFixedColsError();
            string[] colNames = (string[])GetColumnNames();
            int[] ranks = Functions.Rank(colNames);
            if (sortingType == SortingType.Descending)
                ranks = Functions.ReverseRank(ranks);
            PermuteColumns(ranks);
        }

        // Row operation
        public void AddRow(object key, ICollection c) {
            // Values are taken in the collection's enumeration order, one per column, and their
            // count must equal Cols; the key is appended last.
            ThrowFixedRowsError();
            if(c.Count != Cols)
                throw new Exception("Invalid number of objects when adding rows.");

            IEnumerator e = c.GetEnumerator();
            for (int i = 0; i < Cols; i++) {
                e.MoveNext();
                columns[i].Add(e.Current);
            }
            rowKeys.Add(key);
        }

        /// <summary>
        /// cs holds one collection per column, in column order, and each is appended to the column
        /// with the same index; all must have the same count. The keys are appended after the
        /// columns.
        /// </summary>
        public void AddRows(IList keys, params ICollection[] cs) {
            ThrowFixedRowsError();
            for (int c = 0; c < cs.Length; c++) {
                if (c > 0 && cs[c].Count != cs[0].Count)
                    throw new Exception("Invalid inputs.");
                columns[c].AddRange(cs[c]);
            }
            rowKeys.AddRange(keys);
        }

        public void AddRow(object key, params object[] c) {
            ThrowFixedRowsError();
            // The cast sends the call to the ICollection overload; without it, the object[] would
            // bind to this same params overload and the method would call itself forever.
            AddRow(key, (ICollection)c);
        }

        public void AddRow(ICollection c) {
            ThrowFixedRowsError();
            // Uses Rows + 1 as the key, in line with the 1-based keys of IndexRowKeys, so a table
            // with three rows gets key 4.
            AddRow(Rows + 1, c);
        }

        public void AddRow(object key, IDictionary dic) {
            ThrowFixedRowsError();
            // Values are looked up by column name, so the dictionary's order does not matter. When
            // rows exist, the key must have exactly the same runtime type as the first key: an int
            // key is refused if the keys are strings.
            if (dic.Count != Cols)
                throw new Exception("Invalid number of objects when adding rows.");
            if (rowKeys.Count > 0 && key.GetType() != rowKeys[0].GetType())
                throw new Exception("Unmatched row key types.");

            // arrange the object into the right column
            for (int i = 0; i < dic.Count; i++) {
                columns[i].Add(dic[columns[i].Name]);
            }
            rowKeys.Add(key);
        }

        public void InsertRow(int index, object key, ICollection c) {
            // Inserts one value into each column at index, in the collection's enumeration order,
            // and the key at the same index, so keys stay aligned with cells.
            ThrowFixedRowsError();
            if(c.Count != Cols)
                throw new Exception("Invalid number of objects when adding rows.");

            IEnumerator e = c.GetEnumerator();
            for (int i = 0; i < Cols; i++) {
                e.MoveNext();
                columns[i].Insert(index, e.Current);
            }
            rowKeys.Insert(index, key);
        }

        public void InsertRow(int index, object key, IDictionary dic) {
            ThrowFixedRowsError();
            // arrange the object into the right column
            for (int i = 0; i < dic.Count; i++)
                columns[i].Insert(index, dic[columns[i].Name]);
            rowKeys.Insert(index, key);
        }

        public void RemoveRow(int index) {
            // The key list and every column lose the same position.
            ThrowFixedRowsError();
            rowKeys.RemoveAt(index);
            for (int i = 0; i < Cols; i ++)
                columns[i].RemoveAt(index);
        }

        // package this anonymous array into a column
        public ITDColumn GetCombinedColumn(int[] indices) {
            // form the combined name
            string[] names = new string[indices.Length];
            // Builds a string column whose name joins the chosen column names with a star and
            // whose cells join each row's string values with a dot: columns A holding x, y and B
            // holding 1, 2 give A*B with x.1 and y.2.
            for (int i = 0; i < names.Length; i++)
                names[i] = GetColumnName(indices[i]);
            string name = Functions.ToString(names, "*");
            // get all columns first
            string[][] strs = new string[indices.Length][];
            for (int i = 0; i < strs.Length; i++)
                strs[i] = GetStringArray(indices[i]);

            string[] values = new string[Rows];
            for (int r = 0; r < Rows; r++)
                values[r] = Functions.ToString(Functions.Col(strs, r), ".");

            ITDColumn col = new TDStringColumn(name, values);
            return col;
        }

        /// <summary>
        /// Round-trips through a text Table with header, keys and full precision and then parses it
        /// again, so column names become row keys and the other way round, and each new column
        /// takes the parsed type of its values.
        /// </summary>
        public TableData Transpose() {
            Table t = this.ToTable(true, true, true);
            t = t.Transpose();
            return new TableData(t, true, true, true);
        }

        /// <summary>
        /// Produces one table per factor level, named Name + "." + level. Each row goes to the
        /// table given by its factor code; a row whose factor value is missing goes to none.
        /// </summary>
        public TableData[] Split(Factor factor) {
            if (factor.Length != Rows)
                throw new Exception("Invalid factor: length does not match.");

            // One empty table is made per level first, so a level without rows still yields an
            // empty table.
            TableData[] ret = new TableData[factor.LevelNo];
            for (int i = 0; i < ret.Length; i++) {
                ret[i] = new TableData();
                ret[i].AddEmptyColumns(this);
                ret[i].Name = Name + "." + factor.GetLevel(i);
            }

            // Codes index straight into ret, so each code must be below LevelNo; a negative code
            // skips the row.
            for (int r = 0; r < factor.Length; r++)
                if (factor.GetCode(r) >= 0)
                    ret[factor.GetCode(r)].AddRow(rowKeys[r], Row(r));

            return ret;
        }
        #endregion

        #region Import / Export
        public TableData ToTableData() {
            return this;
        }

        public BlockData ToBlockData() {
            // The block view holds this table itself, so cell reads follow later edits, while its
            // row and column name lists are copied when it is created.
            return new TableBlockData(this);
        }

        #region Save
        /// <summary>
        /// Writes tab-separated text. The key header is written only when both header and keys are
        /// exported, so that the header line lines up with the key column. Progress is reported as
        /// a whole percentage after each row: four rows give 25, 50, 75 and 100.
        /// </summary>
        public void Save(ILogger logger, bool exportHeader, bool exportKey, string fileName) {
            TextFileWriter sw = new TextFileWriter(fileName);
            if (exportHeader && exportKey) sw.Write(rowHeader + "\t");
            if (exportHeader) sw.WriteLine(Functions.ToString(GetColumnHeader(), "\t"));
            for (int r = 0; r < Rows; r++) {
                if (exportKey) sw.Write(GetRowKey(r) + "\t");
                sw.WriteLine(Row(r));
                logger.SetProgress((r + 1) * 100 / Rows);
            }
            sw.Close();
        }

        public void Save(ILogger logger, string fileName) {
            Save(logger, true, true, fileName);
        }
        #endregion

        #region Formating / Displaying
        /// <summary>
        /// Builds the text grid from the columns left to right, then puts the header on top and the
        /// keys on the left. With a header, the key list gets rowHeader in front, so it is one item
        /// longer and matches the column height. fullPrecision formats cells with
        /// Functions.ToStringArray instead of the column's own formatting.
        /// </summary>
        public Table ToTable(bool exportHeader, bool exportRowKeys, bool fullPrecision) {
            Table t = new Table();
            foreach (ITDColumn col in columns)
                if (fullPrecision)
                    t.Add(DirectionType.Right, Functions.ToStringArray(col));
                else
                    t.Add(DirectionType.Right, col.ToStringArray());

            if (exportHeader)
                t.Add(DirectionType.Top, GetColumnHeader());

            ArrayList keys;
            if (exportRowKeys) {
                keys = new ArrayList((string[])GetRowNames());
                if (exportHeader)
                    keys.Insert(0, rowHeader);
                t.Add(DirectionType.Left, keys);
            }
            return t;
        }

        public string ToString(bool exportHeader, bool exportRowKeys) {
            return ToTable(exportHeader, exportRowKeys, false).ToString();
        }

        public override string ToString() {
            return ToTable(true, true, false).ToString();
        }

        /// <summary>
        /// Fills a System.Data table with one column per data column, named V1, V2 and so on,
        /// captioned with its label and typed by the column's Type, plus an optional first __Keys__
        /// column captioned with rowHeader. Null cells are stored as DBNull.Value, and offset moves
        /// the data cells past the key column.
        /// </summary>
        public DataTable ToEmptyDataTable(bool addKeys) {
            DataTable dt = new DataTable(name == null ? "Untitled" : name);
            DataColumn col;
            if (addKeys) {
                col = dt.Columns.Add("__Keys__", typeof(object));
                col.Caption = rowHeader;
                col.ReadOnly = true;
                col.Unique = false;
            }

            for (int i = 0; i < Cols; i++) {
                col = dt.Columns.Add("V" + (i+1), columns[i].Type);
                col.Caption = columns[i].Label;
                col.ReadOnly = true;
                col.Unique = false;
            }

            DataRow dr;
            int offset = addKeys ? 1 : 0;
            for (int r = 0; r < Rows; r++) {
                dr = dt.NewRow();
                if (addKeys)
                    dr[0] = rowKeys[r];
                for (int c = 0; c < Cols; c++) {
                    object o = this[r, c];
                    if (o == null)
                        dr[c + offset] = DBNull.Value;
                    else
                        dr[c + offset] = o;
                }
                
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Puts the full-precision text, with header and keys, on the clipboard.
        /// </summary>
        public void CopyAll() {
            Functions.SetClipboard(ToTable(true, true, true).ToString());
        }
        #endregion

        #region Import / Export specific
        /// <summary>
        /// Offers the table name as the file name; only OK saves, and the dialog is disposed either
        /// way.
        /// </summary>
        public void SaveAsTextFile() {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "Save as text file";
            sfd.Filter = Constants.TextFilter;
            sfd.FileName = Name;

            if (sfd.ShowDialog() == DialogResult.OK)
                Save(Logger.Empty, true, true, sfd.FileName);
            sfd.Dispose();
        }

        /// <summary>
        /// Saves to a .txt file in the temporary folder, named after the table or TableData when it
        /// has no name, and opens that file; a second table with the same name overwrites it.
        /// </summary>
        public void OpenInEditor() {
            string tempFile = FilePath.TempPathName + Constants.FileSep +(name == null ? "TableData" :  name) + ".txt";
            Save(Logger.Empty, true, true, tempFile);
            Functions.Open(tempFile);
        }

        /// <summary>
        /// Writes the same temporary file and then starts the program in the folder returned by Env
        /// with it; when that lookup returns null, a message box is shown instead.
        /// </summary>
        public void OpenInJMP() {
            string tempFile = FilePath.TempPathName + Constants.FileSep + (name == null ? "TableData" : name) + ".txt";
            Save(Logger.Empty, true, true, tempFile);

            string jmpPath = Env.GetJMPFolder();

            if (jmpPath != null)
                Functions.Open(jmpPath, "jmp", tempFile);
            else
                MessageBox.Show("JMP was not found in your machine. ", "Can not find JMP");
        }
        #endregion

        #endregion

        #region Statistics

        /// <summary>
        /// Flattens the table column by column into a single generic Value column, where each key
        /// is the column name, a colon and the row key: columns A, B and rows 1, 2 give keys A:1,
        /// A:2, B:1, B:2.
        /// </summary>
        public TableData To1D() {
            string[] keys = new string[Cols * Rows];
            TDGenericColumn newCol = new TDGenericColumn("Value");
            int index = 0;
            for (int c = 0; c < Cols; c++)
                for (int r = 0; r < Rows; r++) {
                    keys[index++] = columns[c].Name + ":" + rowKeys[r];
                    newCol.Add(this[r, c]);
                }
            TableData ret = new TableData(new ITDColumn[] { newCol }, new ArrayList(keys));
            ret.RowHeader = "Key";

            return ret;
        }

        /// <summary>
        /// The column's cells are enumerated into a sorted Map; objs receives the map's keys in
        /// their sorted order, next to the membership subsets from GetMembership.
        /// </summary>
        public Subset[] GroupBy(int columnIndex, out object[] objs) {
            ICollection c = this[columnIndex];
            Map map = new Map(c, MapType.SortedMap);
            objs = new object[map.Count];
            map.Keys.CopyTo(objs, 0);
            return map.GetMembership();
        }

        public Subset[] GroupBy(string columnName, out object[] objs) {
            return GroupBy(IndexOfColumn(columnName), out objs);
        }

        /// <summary>
        /// For each listed row, the cell's text is trimmed and used as a key for that row. With a
        /// delimiter the text is split first and each piece is trimmed, so "a; b" with ";" files
        /// the row under a and under b. A row can therefore appear under several keys.
        /// </summary>
        public Map Classify(int[] indices, int colIndex, string delim) {
            Map map = new Map(MapType.SortedMap);
            foreach (int index in indices) {
                string val = this[index, colIndex].ToString();
                string[] vals = new string[]{val.Trim()};
                if (delim != null) {
                    vals = Functions.Split(val, delim);
                    for (int i = 0; i < vals.Length; i ++)
                        vals[i] = vals[i].Trim();
                }
                for (int i = 0; i < vals.Length; i++)
                    map.Add(vals[i], index);
            }
            return map;
        }

        #region summary
        /// <summary>
        /// Each column yields its own list of summary lines; shorter lists are padded with empty
        /// strings to the length of the longest, so all summary columns are equally long, which
        /// CheckColumn requires.
        /// </summary>
        public TableData GetSummary() {
            TableData td = new TableData();
            int maxLength = 0;

            string[][] strs = new string[Cols][];
            for (int col = 0; col < strs.Length; col++) {
                strs[col] = columns[col].GetSummary();
                if (strs[col].Length > maxLength)
                    maxLength = strs[col].Length;
            }

            string[][] strs1 = new string[Cols][];
            for (int col = 0; col < strs1.Length; col++) {
                strs1[col] = Functions.New(maxLength, "");
                for (int s = 0; s < strs[col].Length; s++)
                    strs1[col][s] = strs[col][s];
                td.AddColumn(new TDStringColumn(GetColumnName(col), strs1[col])); 
            }
            return td;
        }
        #endregion
       
        /// <summary>
        /// Enumerates the columns, not the rows.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return columns.ToArray().GetEnumerator();
        }

        /// <summary>
        /// Builds a one-column table titled with the row's name, with one row per field. With
        /// insertDefault, every column contributes its name and this row's value, and hyperlink
        /// columns are read through their own indexer. With insertExtra, Attributes["Annotation"]
        /// is read as a map from a column name to a lookup table: this row's value in that column
        /// is searched among the lookup table's keys, and when found each of its columns adds a
        /// row.
        /// </summary>
        public TableData GetAnnotationTable(int index, bool insertDefault, bool insertExtra) {
            TableData td = new TableData();
            td.RowHeader = "Annotation";
            td.AddColumn(new TDHyperLinkColumn(GetRowName(index)));
            td[0].PreferredColumnWidth = 80;

            if (insertDefault) {
                for (int c = 0; c < Cols; c++) {
                    ITDColumn col = Col(c);
                    string k = col.Name;
                    object o = (col is TDHyperLinkColumn) ? ((TDHyperLinkColumn)col)[index] : this[index, c];
                    td.AddRow(k, o);
                }
            }

            if (insertExtra) {
                Dictionary dic = this.Attributes["Annotation"] as Dictionary;
                if (dic != null && dic.Count > 0) {
                    foreach (DictionaryEntry entry in dic) {
                        string key = entry.Key.ToString();
                        TableData anno = entry.Value as TableData;
                        int keyColIndex = this.IndexOfColumn(key);
                        if (anno != null && keyColIndex >= 0) {
                            // try to retrieve the key from the anno table
                            int i = anno.rowKeys.BinarySearch(this[index, keyColIndex]);
                            if (i >= 0) {
                                for (int c = 0; c < anno.Cols; c++) {
                                    ITDColumn col = anno.Col(c);

                                    object o = (col is TDHyperLinkColumn) ? ((TDHyperLinkColumn)col)[i] : anno[i, c];
                                    td.AddRow(col.Name, o);
                                }
                            }
                        }
                    }
                }
            }
            return td;
        }
        #endregion

        /// <summary>
        /// Columns are cloned one by one and added directly, so CheckColumn and the guards are
        /// bypassed and a read-only source can still be cloned. The key list is a shallow ArrayList
        /// copy, so the key objects are shared. The creation date is reset to now, while name, row
        /// header and all protection flags carry over.
        /// </summary>
        public object Clone() {
            TableData ret = new TableData();

            for (int c = 0; c < Cols; c++)
                ret.columns.Add(columns[c].Clone() as ITDColumn);

            ret.rowKeys = rowKeys.Clone() as ArrayList;
            ret.createDate = DateTime.Now;
            ret.RowHeader = this.RowHeader;
            ret.name = this.name;
            ret.isReadOnly = this.isReadOnly;
            ret.isFixedRows = this.isFixedRows;
            ret.isFixedCols = this.isFixedCols;
            ret.isFixedRowKeys = this.isFixedRowKeys;

            if (attributes != null)
                ret.attributes = attributes.Clone() as Dictionary;

            return ret;
        }

        #region Table Block Data
        /// <summary>
        /// Adapts the table to BlockData: size, summary and cells are read from the wrapped table,
        /// while rowInfo and colInfo are key-only tables built from the row and column names.
        /// </summary>
        private class TableBlockData : BlockData {
            TableData data;
            public TableBlockData(TableData td) {
                data = td;
                rowInfo = new TableData((string[])data.GetRowNames());
                colInfo = new TableData((string[])data.GetColumnNames());
            }

            public override DataSize DataSize {
                get { return data.DataSize; }
            }

            public override string DefaultSummary {
                get { return data.DefaultSummary; }
            }

            public override string Type {
                get { return "Table"; }
            }

            public override object GetValue(int row, int col) {
                return data[row, col];
            }
        }
        #endregion

        /// <summary>
        /// Compares two row positions by the listed columns in priority order; the first column
        /// whose values differ decides, with the sign flipped for descending. Cells must implement
        /// IComparable. Array.Sort is not stable, so rows that tie on every column may change
        /// order.
        /// </summary>
        class TDComparer : IComparer {
            private int[] sortingIndices;
            private SortingType[] sortingTypes;
            private TableData td;
            
            public TDComparer(TableData td, int[] sortingIndices, SortingType[] sortingTypes) {
                this.td = td;
                this.sortingIndices = sortingIndices;
                this.sortingTypes = sortingTypes;
            }

            public int Compare(object o1, object o2) {
                for (int i = 0; i < sortingIndices.Length; i ++) {
                    int c = sortingIndices[i];
                    IComparable v1 = (IComparable)td[(int)o1, c];
                    IComparable v2 = (IComparable)td[(int)o2, c];
                    int ret = v1.CompareTo(v2);
                    if (ret != 0)
                        return sortingTypes[i] == SortingType.Ascending ? ret : -1 * ret;
                }
                return 0;
            }
        }
    }
}

/*
 * Holds a resizable rectangular grid of objects as an ArrayList of row ArrayLists, with Cols taken
 * from the first row. A grid is built from a 2-D string array, from delimited lines, from a CSV
 * file, or by repeating one value. Add, Remove, InsertAt and RemoveAt grow and shrink it at an
 * edge or at an index, while MatchSize keeps each new row or column the same length as the table.
 * Column changes walk every row list, and CheckZeroCount first resets a table with no rows or no
 * columns to the right number of empty rows. Conversion methods turn the grid into typed 2-D
 * arrays, string arrays or delimited text, and Save and the Load overloads move it through text
 * files.
 */
namespace ZALTERO.Collections
{
using System;
using System.Collections;

/// <summary>
/// Resizable rectangular table
/// </summary>
public class Table : ICloneable
{
    #region Constructors.
    
    /// <summary>
    /// Each element is an ArrayList for one row; rows are expected to be equal in length, because
    /// Cols only looks at row 0.
    /// </summary>
    ArrayList data = new ArrayList();
    
    /// <summary>
    /// create an empty table
    /// </summary>
    public Table() : base()
    {
    }
    
    /// <summary>
    /// create a table from string array
    /// </summary>
    /// <param name="data"></param>
    public Table(string[,] data)
    {
        // Row i of the table copies row i of the array, so a 3x2 array gives 3 rows of 2 cells.
        for (int i=0; i<data.GetLength(0); i++)
        {
            object[] os = new object[data.GetLength(1)];
            for (int j=0; j<os.Length; j++) os[j] = data.GetValue(i, j);
            ArrayList a = new ArrayList(os);
            this.data.Add(a);
        }
    }

    /// <summary>
    /// create a table from strings
    /// </summary>
    /// <param name="strs"></param>
    /// <param name="delims"></param>
    public Table(string[] strs, string delims) {
        FromStrings(strs, delims);
    }

    public Table(string[] strs, char delim) {
        FromStrings(strs, delim);
    }
    
    /// <summary>
    /// Each line becomes one bottom row; after the first row, a line with a different piece count
    /// makes Add throw through MatchSize.
    /// </summary>
    private void FromStrings(string[] sv, string delims) {
        foreach(string s in sv) {
            string[] a = Functions.Split(s, delims);
            // A line that splits into no pieces is skipped instead of being added as an empty row.
            if (a.Length > 0) Add(DirectionType.Bottom, new ArrayList(a));
        }
    }

    private void FromStrings(string[] sv, char delim) {
        foreach(string s in sv) {
            string[] a = s.Split(delim);
            if (a.Length > 0) Add(DirectionType.Bottom, new ArrayList(a));
        }
    }
    
    /// <summary>
    /// create a table with specified size
    /// </summary>
    /// <param name="xSize">row size</param>
    /// <param name="ySize">column size</param>
    public Table(int xSize, int ySize, object obj)
    {
        // ArrayList.Repeat puts the same obj reference in every cell, so a mutable obj is shared
        // by the whole table.
        for (int i=0; i<xSize; i++)
            data.Add(ArrayList.Repeat(obj, ySize));
    }

    /// <summary>
    /// create a table with specified size
    /// </summary>
    /// <param name="xSize">row size</param>
    /// <param name="ySize">column size</param>
    public Table(int xSize, int ySize) : this(xSize, ySize, null)
    {
    }
    
    #endregion
    
    #region public methods or properties.
    
    /// <summary>
    /// Indexes are row first, then column; an index outside a list throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public object this[int rowIndex, int colIndex] {
        get { return ((ArrayList)data[rowIndex])[colIndex]; }
        set { ((ArrayList)data[rowIndex])[colIndex] = value; }
    }
    
    /// <summary>
    /// fill all elements with obj.
    /// </summary>
    /// <param name="val"></param>
    public void Fill(object val) {
        // Uses Cols from row 0 as the length of every row.
        for (int i=0; i<Rows; i++) {
            for (int j=0; j<Cols; j++) this[i,j] = val;
        }
    }
    
    /// <summary>
    /// get number of rows
    /// </summary>
    public int Rows { 
            get { return data.Count; }
        }

        public int Cols {
            get {
                // An empty table reports 0 columns instead of reading a row that does not exist.
                if (data.Count == 0) return 0;
                else return Row(0).Count;
            }
        }

    public bool IsSquare() {
        return Rows==Cols;
    }
    
    public bool IsSymmetric() {
        if (!IsSquare()) return false;
        // Checks the upper triangle, diagonal included, against its mirror with Equals; a
        // non-square table is never symmetric.
        for (int i=0; i<Rows; i++)
            for (int j=i; j<Cols; j++)
                if (!this[i,j].Equals(this[j,i])) return false;
                
        return true;
    }	   

    /// <summary>
    /// a row specified by rowIndex
    /// </summary>
    /// <param name="rowIndex"></param>
    /// <returns></returns>
    public IList Row(int rowIndex)
    {
        // Returns the live row list, so edits to it change the table.
        return (ArrayList)data[rowIndex];
    }

    public string[] GetStringRow(int rowIndex)
    {
        return Functions.ToStringArray(((ArrayList)data[rowIndex]));
    }
       
    /// <summary>
    /// a column specified by colIndex
    /// </summary>
    /// <param name="colIndex"></param>
    /// <returns></returns>
    public IList Col(int colIndex)
    {
        // Copies the column into a new object array; unlike Row, edits to the result do not reach
        // the table, and the result cannot grow.
        object[] os = new object[Rows];
        int i = 0;
        foreach(ArrayList a in data) os[i++] = a[colIndex];
        return (IList)os;
    }

    public string[] GetStringColumn(int colIndex)
    {
        return Functions.ToStringArray(Col(colIndex));
    }
    
    /// <summary>
    /// if this table is empty, set count empty rows
    /// </summary>
    /// <param name="count"></param>
    private void CheckZeroCount(int count)
    {
        // Acts only when the table has no rows or no columns, replacing it with count empty rows
        // so that a column can add one cell per row; an empty table given a 3-item column ends up
        // with 3 rows of 1 cell.
        if (Rows==0 || Cols==0) {
            data.Clear();
            for (int i=0; i<count; i++)
                data.Add(new ArrayList());
        }
    }
    
    /// <summary>
    /// check array size, and throw exception if size does not match
    /// </summary>
    /// <param name="direction"></param>
    /// <param name="c"></param>
    private void MatchSize(DirectionType direction, ICollection c)
    {
        // An empty table accepts any size, which lets the first row or column set the shape.
        if (Rows==0 || Cols==0) return;
        bool match = false;
        bool row = true;
        int expected=0;
        int at=0;
        switch(direction) {
            case DirectionType.Top:
            case DirectionType.Bottom:
            case DirectionType.MiddleRow:
                expected = Cols;
                // at is the 1-based position that a new end row or column would take, and it is
                // used only in the error message.
                at = Rows+1;
                match = (c.Count == expected);
                break;
            case DirectionType.Left:
            case DirectionType.Right:
            case DirectionType.MiddleColumn:
                expected = Rows;
                at = Cols+1;
                row = false;
                match = (c.Count == expected);
                break;
            default:
                throw new Exception("Invalid direction.");
        }
        // For example, giving a 2-item row to a 3-column table with 4 rows fails with a message
        // that expects 3 words at row 5.
        if (!match) throw new Exception("Invalid table: size does not match! Expect " + expected + " words at " + (row?"row ":"column ") +
            at + ".");
    }

    /// <summary>
    /// add array to table
    /// </summary>
    /// <param name="direction">direction at which you insert the array</param>
    /// <param name="c">array to add</param>
    public void Add(DirectionType direction, ICollection c)
    {
        // MiddleRow and MiddleColumn pass the size check but reach the default branch and throw;
        // InsertAt handles them.
        MatchSize(direction, c);
        switch(direction) {
            case DirectionType.Bottom:
                // The row is copied, so later edits to c do not reach the table.
                data.Add(new ArrayList(c));
                break;
            case DirectionType.Top:
                data.Insert(0, new ArrayList(c));
                break;
            case DirectionType.Left:
                CheckZeroCount(c.Count);
                // Hands one item of c to each row in order; MatchSize has already made c's count
                // equal Rows.
                IEnumerator ie1 = c.GetEnumerator();
                foreach(ArrayList a in data) {
                    ie1.MoveNext();
                    a.Insert(0, ie1.Current);
                }
                break;
            case DirectionType.Right:
                CheckZeroCount(c.Count);
                IEnumerator ie2 = c.GetEnumerator();
                foreach(ArrayList a in data) {
                    ie2.MoveNext();
                    a.Add(ie2.Current);
                }
                break;
            default:
                throw new Exception("Invalid direction.");
        }
    }

    /// <summary>
    /// remove array from table
    /// </summary>
    /// <param name="direction">direction at which you remove</param>
    /// <returns>removed array</returns>
    public ICollection Remove(DirectionType direction)
    {
        ICollection c = null;
        // An empty table returns null for any direction.
        if (Rows == 0) return null;
        switch(direction) {
            case DirectionType.Bottom:
                // Bottom and Top return the removed row list itself, while Left and Right return a
                // copy of the column as an object array.
                c = Row(Rows-1);
                data.RemoveAt(Rows-1);
                break;
            case DirectionType.Top:
                c = Row(0);
                data.RemoveAt(0);
                break;
            case DirectionType.Left:
                c = Col(0);
                foreach(ArrayList a in data) a.RemoveAt(0);
                break;
            case DirectionType.Right:
                c = Col(Cols-1);
                foreach(ArrayList a in data) a.RemoveAt(a.Count-1);
                break;
            default:
                throw new Exception("Invalid direction.");
        }
        return c;
    }
    
    /// <summary>
    /// insert array into table
    /// </summary>
    /// <param name="direction">MiddleRow or MiddleColumn only</param>
    /// <param name="index">index at which insert the array</param>
    /// <param name="c">array to insert</param>
    public void InsertAt(DirectionType direction, int index, ICollection c)
    {
        // index must lie from 0 to Rows for a row, or from 0 to Cols for a column, as
        // ArrayList.Insert requires.
        MatchSize(direction, c);
        switch(direction) {
            case DirectionType.MiddleRow:
                data.Insert(index, new ArrayList(c));
                break;
            case DirectionType.MiddleColumn:
                CheckZeroCount(c.Count);
                IEnumerator ie = c.GetEnumerator();
                foreach(ArrayList a in data) {
                    ie.MoveNext();
                    a.Insert(index, ie.Current);
                }
                break;
            default:
                throw new Exception("Invalid direction.");
        }
    }
    
    public ICollection RemoveAt(DirectionType direction, int index)
    {
        ICollection c = null;
        // Returns null on an empty table; otherwise it returns the removed row list or a copy of
        // the removed column.
        if (Rows == 0) return null;
        switch(direction) {
            case DirectionType.MiddleRow:
                c = Row(index);
                data.RemoveAt(index);
                break;
            case DirectionType.MiddleColumn:
                c = Col(index);
                foreach(ArrayList a in data) a.RemoveAt(index);
                break;
            default:
                throw new Exception("Invalid direction.");
        }
        return c;
    }
    
    /// <summary>
    /// replace obj with newObj
    /// </summary>
    /// <param name="obj1">to be replaced</param>
    /// <param name="obj2">replace obj1</param>
    public void Replace(object obj1, object obj2)
    {
        // Compares each cell to obj1 with that cell's Equals and stores obj2 in every match.
        for (int i=0; i<data.Count; i++) {
            ArrayList c = (ArrayList)data[i];
            for (int j=0; j<c.Count; j++)
                if (c[j].Equals(obj1)) c[j] = obj2;
        }
    }
    
    public Table Transpose()
    {
        // Column j becomes row j of a new table, and the first Add skips the size check because
        // the new table is empty; a 2x3 table gives a 3x2 one.
        Table t = new Table();
        for (int j=0; j<Cols; j++)
            t.Add(DirectionType.Bottom, Col(j));
        return t;
    }

    public Table SubTable(SubTableType type, int[] iArray)
    {
        Table t = new Table();
        // Indices are used in the order given and may repeat; any other type returns an empty
        // table.
        switch(type) {
            case SubTableType.SubColumns:
                // The result starts empty, so the first column creates its rows through
                // CheckZeroCount.
                for (int j=0; j<iArray.Length; j++)
                    t.Add(DirectionType.Right, Col(iArray[j]));
                break;
            case SubTableType.SubRows:
                for (int j=0; j<iArray.Length; j++)
                    t.Add(DirectionType.Bottom, Row(iArray[j]));
                break;
        }
        return t;
    }

    #endregion
    
    #region LOAD/SAVE: file I/O
    
    /// <summary>
    /// Each line of the file becomes one row, split on the delimiter.
    /// </summary>
    public static Table Load(string fileName, string colDelim) { return new Table(Functions.LoadText(fileName), colDelim); }
    public static Table Load(ILogger logger, string fileName, string colDelim) { return new Table(Functions.LoadText(logger, fileName), colDelim); }
    public static Table Load(string fileName, char delimChar) { return new Table(Functions.LoadText(fileName), delimChar); }
    public static Table Load(ILogger logger, string fileName, char delimChar) { return new Table(Functions.LoadText(logger, fileName), delimChar); }
    
    private static bool IsEmpty(string[] strs)
    {
        // Returns true when every field is empty, including a line with no fields.
        for (int i=0; i<strs.Length; i++)
            if (strs[i].Length > 0) return false;
        return true;
    }
    
    private static bool IsEmpty(string[][] strs, int col)
    {
        for (int i=0; i<strs.Length; i++) {
            // Rows too short to reach col count as empty at that column.
            if (strs[i].Length <= col) continue;
            if (strs[i][col].Length > 0) return false;
        }
        return true;
    }
    
    /// <summary>
    /// load csv (comma separated) file
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static Table LoadCSV(string fileName, bool trim)
    {
        string[] sv = Functions.LoadText(fileName);
        string[][] svs = new string[sv.Length][];
        // Splits each line into fields; the widest line sets the starting column count.
        for (int i=0; i<sv.Length; i++) svs[i] = Functions.SplitCSV(sv[i], trim);
     	
        int row = svs.Length;
        int col = 0;
        for (int i=0; i<row; i++) if (svs[i].Length > col) col = svs[i].Length;
        
        // Drops trailing rows whose fields are all empty and stops at the last row with content.
        for (int i=svs.Length-1; i>=0; i--) {
            if (!IsEmpty(svs[i])) break;
            else row--;
        }
        // Then drops trailing columns that are empty in every line; split lines [a, b, ""] and
        // ["", "", ""] give one row of 2 columns.
        for (int i=col-1; i>=0; i--) {
            if (!IsEmpty(svs, i)) break;
            else col--;
        }
        
        string[,] value = new string[row, col];
        for (int i=0; i<row; i++) {
            for (int j=0; j<col; j++) {
                // Cells missing from a short line stay null in the result.
                if (svs[i].Length <= j) continue;
                value[i, j] = svs[i][j];
            }
        }
        return new Table(value);
    }

    public void Save(ILogger logger, string fileName, string colDelim)
    {
        // Each row is written as one line with its cells joined by colDelim.
        Functions.SaveText(logger, fileName, ToStringArray(colDelim));
    }
    
    #endregion
    	
    #region Parse or conversion methods
    
    /// <summary>
    /// returns this table into int array without checking.
    /// </summary>
    /// <returns></returns>
    public int[,] ToInt()
    {
        // Each cell must be a boxed int, because the unboxing cast throws InvalidCastException
        // otherwise, even for text that holds a number.
        int[,] table = new int[Rows,Cols];
        for (int i=0; i<Rows; i++)
        {
            for (int j=0; j<Cols; j++)
                table[i, j] = (int)this[i,j];
        }
        return table;
    }

    /// <summary>
    /// returns this table into int array after string-parsing each element.
    /// </summary>
    /// <returns></returns>
    public int[,] ParseInt()
    {
        // Parses each cell's ToString text, so tables loaded from text convert here; int.Parse
        // throws on text that is not an integer.
        int[,] table = new int[Rows,Cols];
        for (int i=0; i<Rows; i++)
        {
            for (int j=0; j<Cols; j++)
                table[i, j] = int.Parse(this[i,j].ToString());
        }
        return table;
    }

    /// <summary>
    /// returns this table into double array without checking.
    /// </summary>
    /// <returns></returns>
    public double[,] ToDouble()
    {
        // Each cell must be a boxed double, because the unboxing cast throws InvalidCastException
        // for any other type.
        double[,] table = new double[Rows,Cols];
        for (int i=0; i<Rows; i++)
        {
            for (int j=0; j<Cols; j++)
                table[i, j] = (double)this[i,j];
        }
        return table;
    }
    
    /// <summary>
    /// returns this table into double array after string-parsing each element.
    /// </summary>
    /// <returns></returns>
    public double[,] ParseDouble(ILogger logger)
    {
        double[,] table = new double[Rows,Cols];
        for (int i=0; i<Rows; i++)
        {
            for (int j=0; j<Cols; j++)
                table[i, j] = Functions.ToDouble(this[i,j].ToString());
            // Reports progress as a whole percent after each row, so 4 rows give 25, 50, 75 and
            // 100; with 0 rows the loop never runs, so Rows is never used as a divisor.
            logger.SetProgress((i+1)*100/Rows);
        }
        return table;
    }
    
    /// <summary>
    /// returns this table into bool array without checking.
    /// </summary>
    /// <returns></returns>
    public bool[,] ToBool()
    {
        // Each cell must be a boxed bool, because the unboxing cast throws InvalidCastException
        // for any other type.
        bool[,] table = new bool[Rows,Cols];
        for (int i=0; i<Rows; i++)
        {
            for (int j=0; j<Cols; j++)
                table[i, j] = (bool)this[i,j];
        }
        return table;
    }

    /// <summary>
    /// returns this table into bool array after string-parsing each element.
    /// </summary>
    /// <returns></returns>
    public bool[,] ParseBool(ILogger logger)
    {
        // bool.Parse accepts True or False text in any case and throws on anything else.
        bool[,] table = new bool[Rows,Cols];
        for (int i=0; i<Rows; i++)
        {
            for (int j=0; j<Cols; j++) 
                table[i, j] = bool.Parse(this[i,j].ToString());
            // Progress works as in ParseDouble: a whole percent after each row.
            logger.SetProgress((i+1)*100/Rows);
        }
        return table;
    }

    public static implicit operator string[][](Table table)
    {
        // The outer index is the column, so the result is transposed, with tbl[c][r] holding cell
        // (r, c).
        string[][] tbl = new string[table.Cols][];
    
        for (int i=0; i<tbl.Length; i++) {
            tbl[i] = new string[table.Rows];
            for (int j=0; j<table.data.Count; j++)
                tbl[i][j] = table[j,i].ToString();
        }
        return tbl;
    }

    public static implicit operator string[,](Table table)
    {
        // Keeps row-major order, unlike the jagged conversion, and calls ToString on every cell.
        string[,] tbl = new string[table.Rows,table.Cols];
    
        for (int i=0;i<table.Rows;i++)
            for (int j=0;j<table.Cols;j++)
                tbl[i,j] = table[i,j].ToString();

        return tbl;
    }
    #endregion
    
    #region ToString methods
    
    public string ToString(string rDelim, string cDelim)
    {
        // Joins the cells of each row with cDelim, then joins the rows with rDelim.
        return Functions.ToString(ToStringArray(cDelim), rDelim);
    }
    
    public override string ToString()
    {
        // Rows are separated by a carriage return alone and cells by Constants.Tab.
        return ToString("\r", Constants.Tab);
    }
    
    public string[] ToStringArray(string linker)
    {
        // Builds one string per row, with cells joined by linker.
        string[] sv = new string[Rows];
        for (int i=0; i<Rows; i++)
            sv[i] = Functions.ToString(Row(i), linker);
        return sv;
    }
    #endregion

    #region ICloneable methods
    public object Clone()
    {
        Table t = new Table();
        // Copies each row list, but the cell objects are shared with this table.
        for (int i=0; i<Rows; i++)
            t.data.Add(((ArrayList)data[i]).Clone());
        return t;
    }
    #endregion
}
}

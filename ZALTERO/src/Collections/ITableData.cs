/*
 * Declares the contract for a table with named rows and columns. ITableData reaches cells by row
 * and column index or name, and hands out a column as ITDColumn or in converted forms such as
 * Array, Sample, Factor, Rope, Logical or Subset. Each ITDColumn reports its element kind through
 * Type and the Is flags. It can be edited, tested against a predicate, permuted, given a new type
 * or cut to a subset.
 */
using System;
using System.Collections;
using System.Drawing;

namespace ZALTERO.Collections
{
	/// <summary>
	/// Chooses whether GetSubTable keeps the selected columns or the selected rows.
	/// </summary>
	public enum SubTableType
	{
		SubColumns,
		SubRows
	}

	/// <summary>
	/// Kinds that GetColumnType reports for a column and that ChangeType takes as its target.
	/// </summary>
	public enum TableColumnType
	{
		Numeric,
		Index,
		Link,
		String,
		Logical,
		DateTime,
		Generic
	}

	/// <summary>
	/// Column of a table
	/// </summary>
	public interface ITDColumn : ICollection, IEnumerable
	{
		string Name{get;}
		string Label{get;set;}
		Dictionary Properties{get;}
		Type Type{get;}
		bool IsNumeric{get;}
		bool IsIndex{get;}
		bool IsLink{get;}
		bool IsString{get;}
		bool IsDateTime{get;}
		bool IsLogical{get;}
		bool IsBinary{get;}
		object Convert(object obj);
		Logical If(If.ObjectPredicator fo);
		int CountIf(If.ObjectPredicator fo);
		int ReplaceIf(If.ObjectPredicator fo, object newObj);
		void Permute(int[] permutation);
		object this[int index]{get;set;}
		void Add(object obj);
		void AddRange(ICollection c);
		object RemoveAt(int index);
		void RemoveRange(int index, int count);
		void Insert(int index, object obj);
		void InsertRange(int index, ICollection c);
		object Clone();
		Array ToArray();
		string[] ToStringArray();
		INamedArray ToNamedArray();
		Factor ToFactor();
		Logical ToLogical();
		ITDColumn SubColumn(Subset subset);
		ITDColumn ChangeType(TableColumnType cType);
		int PreferredColumnWidth{get;set;}
		string[] GetSummary();
		Color BackColor{get;set;}
		Color ForeColor{get;set;}
	}

	/// <summary>
	/// Table with named rows and columns
	/// </summary>
	public interface ITableData
	{
		int Rows{get;}
		int Cols{get;}
		/// <summary>
		/// Returns a whole row as an object array, found by position or by row name.
		/// </summary>
		object[] Row(int rowIndex);
		object[] Row(string rowName);
		ITDColumn Col(int colIndex);
		ITDColumn Col(string colName);
		Rope GetRowNames();
		Rope GetColumnNames();
		string GetRowName(int rowIndex);
		void SetRowName(int rowIndex, string rowName);
		string GetColumnName(int colIndex);
		int IndexOfRow(string rowName);
		int IndexOfColumn(string colName);
		/// <summary>
		/// The cell indexer takes the row index first, then the column index.
		/// </summary>
		object this[int row, int col]{get;set;}
		TableColumnType GetColumnType(int colIndex);
		Array GetArray(int colIndex);
		Array GetArray(string colName);
		Subset GetSubset(int colIndex);
		Subset GetSubset(string colName);
		Sample GetSample(int colIndex);
		Sample GetSample(string colName);
		Factor GetFactor(int colIndex);
		Factor GetFactor(string colName);
		Rope GetRope(int colIndex);
		Rope GetRope(string colName);
		Logical GetLogical(int colIndex);
		Logical GetLogical(string colName);
		ITableData GetSubTable(SubTableType type, Subset subset);
		ITableData GetSubTable(SubTableType type, string[] names);
		TableData ToTableData();
	}
}

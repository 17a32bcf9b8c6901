/*
 * Checks how tables of string columns are stacked, split and compared, and how numeric columns
 * print floats. The Table helper makes one string column per name and adds each row as an
 * ICollection without a key, so the rows get the integer keys 1, 2 and so on. The stacking tests
 * then rely on those keys and on column names to decide where each value lands and which rows are
 * dropped.
 */
using ZALTERO.Collections;
using Xunit;

namespace PowerMarker.Tests.Zaltero
{
	public class TableDataTests
	{
		static TableData Table(string[] names, params object[][] rows)
		{
			TableData td = new TableData();
			foreach (string name in names)
				td.AddColumn(new TDStringColumn(name));
			foreach (object[] row in rows)
				td.AddRow((System.Collections.ICollection)row);
			return td;
		}

		[Fact]
		public void StackRowsWithSortedColumnsKeepsEachValueUnderItsColumn()
		{
			TableData ba = Table(new[] { "b", "a" }, new object[] { "b1", "a1" });
			TableData ab = Table(new[] { "a", "b" }, new object[] { "a2", "b2" });
			// With the second argument true the columns come out ordered by name, so the b1 of the
			// first table must move under b rather than stay in position 0.
			TableData td = TableData.StackRows(new[] { ba, ab }, true, false);
			Assert.Equal(new[] { "a", "b" }, (string[])td.GetColumnNames());
			Assert.Equal(new object[] { "a1", "b1" }, td.Row(0));
			Assert.Equal(new object[] { "a2", "b2" }, td.Row(1));
		}

		[Fact]
		public void StackRowsDropsRowsWhoseIntegerKeyIsAlreadyThere()
		{
			// Rows added without a key get the integer keys 1, 2, ...
			TableData first = Table(new[] { "a" }, new object[] { "x" }, new object[] { "y" });
			TableData second = Table(new[] { "a" }, new object[] { "z" });
			// The single row of second also has key 1, which first already holds, so z is dropped
			// and only keys 1 and 2 remain.
			TableData td = TableData.StackRows(new[] { first, second }, false, true);
			Assert.Equal(new object[] { 1, 2 }, td.GetRowKeys());
			Assert.Equal(new object[] { "x" }, td.Row(0));
		}

		[Fact]
		public void NumericColumnFromFloatsKeepsTheFractions()
		{
			string[] fromDoubles = new TDNumericColumn("x", new double[] { 1.25, 2.5 }).ToStringArray();
			// Floats must print like the same doubles; a lost fraction would show 1.25 as 1.
			Assert.Equal(fromDoubles, new TDNumericColumn("x", new float[] { 1.25f, 2.5f }).ToStringArray());
			Assert.NotEqual("1", fromDoubles[0]);
		}

		[Fact]
		public void StackColumnsLeavesTheInputTablesAsTheyWere()
		{
			TableData left = Table(new[] { "a" }, new object[] { "x" });
			TableData right = Table(new[] { "b" }, new object[] { "y" });
			TableData td = TableData.StackColumns(new[] { left, right }, false, false);
			td.AddRow((System.Collections.ICollection)new object[] { "x2", "y2" });
			Assert.Equal(2, td.Rows);
			// Each input still has one cell in its column, so the row added to the result did not
			// reach the columns of left or right.
			Assert.Equal(1, left[0].Count);
			Assert.Equal(1, right[0].Count);
		}

		[Fact]
		public void SplitLeavesRowsWithAMissingLevelOut()
		{
			TableData td = Table(new[] { "a" }, new object[] { "x" }, new object[] { "y" }, new object[] { "z" });
			// Codes 0, -1, 1 map row 1 to p, row 2 to no level and row 3 to q, so the parts hold
			// keys 1 and 3 and row 2 is in neither.
			TableData[] parts = td.Split(new Factor(new object[] { "p", "q" }, new[] { 0, -1, 1 }));
			Assert.Equal(new object[] { 1 }, parts[0].GetRowKeys());
			Assert.Equal(new object[] { 3 }, parts[1].GetRowKeys());
		}

		[Fact]
		public void EqualsComparesEmptyCells()
		{
			// A column built from an array keeps a null as it is.
			TableData empty = new TableData(new ITDColumn[] { new TDStringColumn("a", new string[] { null }) }, new[] { "r" });
			// A null cell differs from x, and two tables that each hold a null in the same place
			// are equal.
			Assert.False(TableData.Equals(empty, Table(new[] { "a" }, new object[] { "x" }), 0));
			Assert.True(TableData.Equals(empty, new TableData(new ITDColumn[] { new TDStringColumn("a", new string[] { null }) }, new[] { "r" }), 0));
		}
	}
}

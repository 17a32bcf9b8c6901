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
			TableData td = TableData.StackRows(new[] { first, second }, false, true);
			Assert.Equal(new object[] { 1, 2 }, td.GetRowKeys());
			Assert.Equal(new object[] { "x" }, td.Row(0));
		}

		[Fact]
		public void NumericColumnFromFloatsKeepsTheFractions()
		{
			string[] fromDoubles = new TDNumericColumn("x", new double[] { 1.25, 2.5 }).ToStringArray();
			Assert.Equal(fromDoubles, new TDNumericColumn("x", new float[] { 1.25f, 2.5f }).ToStringArray());
			Assert.NotEqual("1", fromDoubles[0]);
		}
	}
}

using System;
using System.Drawing;
using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace ZALTERO.GUI.GLMFitViewerHelper
{
	/// <summary>
	/// Summarizes a CategoricalMatrixData whose columns are contrasts: each cell counts the rows
	/// whose levels are checked in a boolean matrix, and holds the table of the rows by level
	/// (GetListTable) behind that count. Single-column summaries check levels (a levels x 1
	/// matrix) and lay the contrasts out one a row, or by the levels of a grouping factor of the
	/// columns (in order of appearance, or by the levels of an order factor); pairwise summaries
	/// check pairs of levels (levels x levels) and lay out every pair of contrasts.
	/// </summary>
	public class ListTablePlotter : MatrixPlotter
	{
		private IListTable[,] tables;

		public ListTablePlotter()
		{
			CellSize = new Size(40, 20);
		}

		/// <summary>
		/// Summarizes the data; group and order are factors over its columns (null for none).
		/// </summary>
		public void SetData(CategoricalMatrixData data, Factor group, Factor order, bool pairwise, BinaryMatrix checkedLevels)
		{
			string[] levels = data.Matrix.GetStringLevels();
			string[] contrasts = (string[])data.ColumnNames;
			string[] rowNames, colNames;
			if(pairwise)
			{
				rowNames = colNames = contrasts;
				tables = new IListTable[contrasts.Length, contrasts.Length];
				for(int i = 0; i < contrasts.Length; i++)
					for(int j = 0; j < contrasts.Length; j++)
						tables[i, j] = new ListTable(data, levels, i, j);
			}
			else if(group == null)
			{
				rowNames = contrasts;
				colNames = new string[] { "Count" };
				tables = new IListTable[contrasts.Length, 1];
				for(int i = 0; i < contrasts.Length; i++)
					tables[i, 0] = new ListTable(data, levels, i, -1);
			}
			else
			{
				rowNames = group.GetStringLevels();
				Subset[] groups = group.GetGrouping();
				int cols = 0;
				foreach(Subset s in groups)
					cols = Math.Max(cols, s.Length);
				colNames = order == null ? Functions.ToStringArray(Functions.Index(1, cols)) : order.GetStringLevels();
				tables = new IListTable[rowNames.Length, colNames.Length];
				for(int g = 0; g < groups.Length; g++)
					for(int k = 0; k < groups[g].Length; k++)
					{
						int contrast = groups[g][k];
						int col = order == null ? k : order.Data[contrast];
						if(col >= 0 && tables[g, col] == null)
							tables[g, col] = new ListTable(data, levels, contrast, -1);
					}
			}
			base.SetData(new ListTableBlock(tables, checkedLevels, rowNames, colNames));
		}

		/// <summary>
		/// The table of rows by level behind a cell, null for a cell with no contrast.
		/// </summary>
		public IListTable GetListTable(int row, int col)
		{
			return tables[row, col];
		}

		public override void DrawCell(Graphics g, Rectangle bounds, int row, int col)
		{
			g.FillRectangle(new SolidBrush(cellBackColor), bounds);
			double count = (double)data.GetValue(row, col);
			if(!double.IsNaN(count))
				DrawText(g, bounds, count.ToString());
			DrawSelection(g, bounds, row, col);
		}

		#region ListTable
		/// <summary>
		/// The rows of a contrast by level (levels x 1), or of two contrasts by pair of levels
		/// (levels x levels); Index1 and Index2 are the contrasts.
		/// </summary>
		private class ListTable : IListTable
		{
			private Subset[,] cells;
			private string[] rowNames, colNames;
			private Dictionary attributes = new Dictionary();

			public ListTable(CategoricalMatrixData data, string[] levels, int index1, int index2)
			{
				rowNames = levels;
				colNames = index2 < 0 ? new string[] { data.GetColumnName(index1) } : levels;
				IntList[,] rows = new IntList[rowNames.Length, colNames.Length];
				for(int i = 0; i < rowNames.Length; i++)
					for(int j = 0; j < colNames.Length; j++)
						rows[i, j] = new IntList();
				for(int r = 0; r < data.Rows; r++)
				{
					int level1 = Array.IndexOf(levels, data.Matrix[r, index1].ToString());
					int level2 = index2 < 0 ? 0 : Array.IndexOf(levels, data.Matrix[r, index2].ToString());
					rows[level1, level2].Add(r);
				}
				cells = new Subset[rowNames.Length, colNames.Length];
				for(int i = 0; i < rowNames.Length; i++)
					for(int j = 0; j < colNames.Length; j++)
						cells[i, j] = new Subset(rows[i, j].ToArray());
				attributes["Index1"] = index1;
				if(index2 >= 0)
					attributes["Index2"] = index2;
			}

			public int Rows
			{
				get { return rowNames.Length; }
			}

			public int Cols
			{
				get { return colNames.Length; }
			}

			public Dictionary Attributes
			{
				get { return attributes; }
			}

			public MatrixData ToMatrixData()
			{
				CenterSpace.NMath.Core.DoubleMatrix counts = new CenterSpace.NMath.Core.DoubleMatrix(Rows, Cols);
				for(int i = 0; i < Rows; i++)
					for(int j = 0; j < Cols; j++)
						counts[i, j] = cells[i, j].Length;
				return new MatrixData(counts, rowNames, colNames);
			}

			public int GetCount(params int[] indices)
			{
				return cells[indices[0], indices[1]].Length;
			}

			public Subset GetSubset(params int[] indices)
			{
				return cells[indices[0], indices[1]];
			}
		}

		/// <summary>
		/// The grid of a summary: each cell the number of rows in the checked cells of its table,
		/// NaN where there is no table.
		/// </summary>
		private class ListTableBlock : BlockData
		{
			private double[,] counts;

			public ListTableBlock(IListTable[,] tables, BinaryMatrix checkedLevels, string[] rowNames, string[] colNames)
			{
				counts = new double[rowNames.Length, colNames.Length];
				for(int r = 0; r < rowNames.Length; r++)
					for(int c = 0; c < colNames.Length; c++)
					{
						IListTable table = tables[r, c];
						counts[r, c] = table == null ? double.NaN : 0;
						for(int i = 0; table != null && i < table.Rows; i++)
							for(int j = 0; j < table.Cols; j++)
								if(checkedLevels[i, j])
									counts[r, c] += table.GetCount(i, j);
					}
				rowInfo = new TableData(rowNames);
				colInfo = new TableData(colNames);
			}

			public override object GetValue(int row, int col)
			{
				return counts[row, col];
			}

			public override string Type
			{
				get { return "ListTableBlock"; }
			}
		}
		#endregion
	}
}

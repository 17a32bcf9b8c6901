using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	#region BinaryMatrix
	/// <summary>
	/// Matrix of true/false values, all false at the start.
	/// </summary>
	[Serializable]
	public class BinaryMatrix
	{
		private bool[,] data;

		public BinaryMatrix(int rows, int cols)
		{
			this.data = new bool[rows, cols];
		}

		public int Rows
		{
			get
			{
				return this.data.GetLength(0);
			}
		}

		public int Cols
		{
			get
			{
				return this.data.GetLength(1);
			}
		}

		public bool this[int row, int col]
		{
			get
			{
				return this.data[row, col];
			}
			set
			{
				this.data[row, col] = value;
			}
		}

		public bool[] Row(int rowIndex)
		{
			bool[] ret = new bool[this.Cols];
			for(int j=0;j<ret.Length;j++)
				ret[j] = this.data[rowIndex, j];
			return ret;
		}

		public bool[] Col(int colIndex)
		{
			bool[] ret = new bool[this.Rows];
			for(int i=0;i<ret.Length;i++)
				ret[i] = this.data[i, colIndex];
			return ret;
		}

		public int GetRowTrueNo(int rowIndex)
		{
			return Functions.Count(this.Row(rowIndex));
		}

		public int GetColumnTrueNo(int colIndex)
		{
			return Functions.Count(this.Col(colIndex));
		}

		/// <summary>
		/// The number of true values in each column.
		/// </summary>
		public int[] Summarize()
		{
			int[] counts = new int[this.Cols];
			for(int j=0;j<counts.Length;j++)
				counts[j] = this.GetColumnTrueNo(j);
			return counts;
		}

		/// <summary>
		/// For each pair of columns, the number of rows true in both (intersect) or in either.
		/// </summary>
		public int[,] PairwiseSummarize(bool intersect)
		{
			int[,] counts = new int[this.Cols, this.Cols];
			for(int j=0;j<this.Cols;j++)
				for(int k=0;k<this.Cols;k++)
					for(int i=0;i<this.Rows;i++)
						if(intersect ? this.data[i,j] && this.data[i,k] : this.data[i,j] || this.data[i,k])
							counts[j,k]++;
			return counts;
		}
	}
	#endregion BinaryMatrix

	#region BinaryMatrixData
	/// <summary>
	/// Binary matrix with row and column information.
	/// </summary>
	[Serializable]
	public class BinaryMatrixData : MatrixDataBase
	{
		private BinaryMatrix matrix;

		public BinaryMatrixData(BinaryMatrix matrix, ITableData rowInfo, ITableData colInfo)
		{
			this.CheckInfo(matrix.Rows, matrix.Cols, rowInfo, colInfo);
			this.matrix = matrix;
			this.rowInfo = rowInfo != null ? rowInfo : NameTable(null, matrix.Rows, "");
			this.colInfo = colInfo != null ? colInfo : NameTable(null, matrix.Cols, "V");
		}

		public BinaryMatrix Matrix
		{
			get
			{
				return this.matrix;
			}
		}

		public bool this[int row, int col]
		{
			get
			{
				return this.matrix[row, col];
			}
			set
			{
				this.matrix[row, col] = value;
			}
		}

		public override object GetValue(int row, int col)
		{
			return this.matrix[row, col];
		}

		public override string Type
		{
			get
			{
				return "BinaryMatrix";
			}
		}

		public BinaryMatrixData this[SubTableType type, Subset subset]
		{
			get
			{
				bool rows = type == SubTableType.SubRows;
				BinaryMatrix bm = new BinaryMatrix(rows ? subset.Length : this.Rows, rows ? this.Cols : subset.Length);
				for(int i=0;i<bm.Rows;i++)
					for(int j=0;j<bm.Cols;j++)
						bm[i,j] = rows ? this.matrix[subset[i], j] : this.matrix[i, subset[j]];
				BinaryMatrixData bmd = new BinaryMatrixData(bm,
					rows ? this.rowInfo.GetSubTable(SubTableType.SubRows, subset) : this.rowInfo,
					rows ? this.colInfo : this.colInfo.GetSubTable(SubTableType.SubRows, subset));
				bmd.name = this.name;
				return bmd;
			}
		}

		/// <summary>
		/// One column per level of the factor over the columns: a row is true where it is true in
		/// any (or, with intersect, every) column of that level.
		/// </summary>
		public BinaryMatrixData DataReduction(Factor factor, bool intersect)
		{
			Subset[] groups = factor.GetGrouping();
			BinaryMatrix bm = new BinaryMatrix(this.Rows, groups.Length);
			for(int i=0;i<this.Rows;i++)
				for(int l=0;l<groups.Length;l++)
				{
					bool v = intersect;
					for(int k=0;k<groups[l].Length;k++)
						v = intersect ? v && this.matrix[i, groups[l][k]] : v || this.matrix[i, groups[l][k]];
					bm[i,l] = v;
				}
			BinaryMatrixData bmd = new BinaryMatrixData(bm, this.rowInfo, new TableData(factor.GetStringLevels()));
			bmd.name = this.name;
			return bmd;
		}
	}
	#endregion BinaryMatrixData
}

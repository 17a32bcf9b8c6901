using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	#region CategoricalMatrix
	/// <summary>
	/// Matrix of small integer category codes, such as the tri-state -1/0/1 of a fit, all 0 at
	/// the start. Its levels are the distinct codes in the cells, in ascending order.
	/// </summary>
	[Serializable]
	public class CategoricalMatrix
	{
		private int[,] data;
		/// <summary>
		/// The levels, found again after a cell is set.
		/// </summary>
		[NonSerialized]
		private int[] levels = null;

		public CategoricalMatrix(int rows, int cols)
		{
			this.data = new int[rows, cols];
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

		public int this[int row, int col]
		{
			get
			{
				return this.data[row, col];
			}
			set
			{
				this.data[row, col] = value;
				this.levels = null;
			}
		}

		/// <summary>
		/// The distinct codes in the cells, in ascending order.
		/// </summary>
		internal int[] GetLevels()
		{
			if(this.levels == null)
			{
				int[] codes = new int[this.data.Length];
				int k = 0;
				foreach(int code in this.data)
					codes[k++] = code;
				this.levels = Functions.Unique(codes);
			}
			return this.levels;
		}

		/// <summary>
		/// The levels as text: "-1", "0", "1" for a tri-state matrix that holds all three.
		/// </summary>
		public string[] GetStringLevels()
		{
			return Functions.ToStringArray(this.GetLevels());
		}
	}
	#endregion CategoricalMatrix

	#region CategoricalMatrixData
	/// <summary>
	/// Categorical matrix with row and column information.
	/// </summary>
	[Serializable]
	public class CategoricalMatrixData : MatrixDataBase
	{
		private CategoricalMatrix matrix;

		public CategoricalMatrixData(CategoricalMatrix matrix, ITableData rowInfo, ITableData colInfo)
		{
			this.CheckInfo(matrix.Rows, matrix.Cols, rowInfo, colInfo);
			this.matrix = matrix;
			this.rowInfo = rowInfo != null ? rowInfo : NameTable(null, matrix.Rows, "");
			this.colInfo = colInfo != null ? colInfo : NameTable(null, matrix.Cols, "V");
		}

		public CategoricalMatrix Matrix
		{
			get
			{
				return this.matrix;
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
				return "CategoricalMatrix";
			}
		}

		/// <summary>
		/// Row rowIndex as a factor over the levels of the whole matrix, named after the row, so
		/// the codes of two rows are equal where their cells are.
		/// </summary>
		public Factor Row(int rowIndex)
		{
			int[] levels = this.matrix.GetLevels();
			object[] factorLevels = new object[levels.Length];
			for(int l=0;l<levels.Length;l++)
				factorLevels[l] = levels[l];
			int[] codes = new int[this.Cols];
			for(int j=0;j<codes.Length;j++)
				codes[j] = Array.BinarySearch(levels, this.matrix[rowIndex, j]);
			return new Factor(factorLevels, codes, true, this.GetRowName(rowIndex));
		}

		/// <summary>
		/// True in the cells that hold the given level, written as GetStringLevels writes it
		/// ("0" picks the cells whose code is 0).
		/// </summary>
		public BinaryMatrixData ToBinaryMatrixData(string level)
		{
			BinaryMatrix bm = new BinaryMatrix(this.Rows, this.Cols);
			for(int i=0;i<bm.Rows;i++)
				for(int j=0;j<bm.Cols;j++)
					bm[i,j] = this.matrix[i,j].ToString() == level;
			BinaryMatrixData bmd = new BinaryMatrixData(bm, this.rowInfo, this.colInfo);
			bmd.Name = this.name;
			return bmd;
		}
	}
	#endregion CategoricalMatrixData
}

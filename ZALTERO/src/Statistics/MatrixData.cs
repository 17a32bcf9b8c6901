using System;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	#region MatrixDataBase
	/// <summary>
	/// A matrix with a table of information on its rows and one on its columns (the column table
	/// has one row per matrix column).
	/// </summary>
	[Serializable]
	public abstract class MatrixDataBase : BlockData
	{
		private Dictionary attributes = null;

		/// <summary>
		/// Further named results kept with the matrix, such as a p-value matrix.
		/// </summary>
		public Dictionary Attributes
		{
			get
			{
				if(attributes == null)
					attributes = new Dictionary();
				return attributes;
			}
		}

		/// <summary>
		/// The header of the row names, kept by the row table.
		/// </summary>
		public string RowHeader
		{
			set
			{
				TableData td = this.rowInfo.ToTableData();
				td.RowHeader = value;
				this.rowInfo = td;
			}
		}

		/// <summary>
		/// The given names, or prefix+1, prefix+2, ... when names is null.
		/// </summary>
		protected static TableData NameTable(string[] names, int n, string prefix)
		{
			if(names == null)
			{
				names = new string[n];
				for(int i=0;i<n;i++)
					names[i] = prefix + (i+1);
			}
			return new TableData(names);
		}
	}
	#endregion MatrixDataBase

	#region MatrixData
	/// <summary>
	/// Numeric matrix with row and column information. As a predictor its columns are the
	/// variables and its rows the observations; a subset is a new matrix of its own.
	/// </summary>
	[Serializable]
	public class MatrixData : MatrixDataBase, IPredictor
	{
		private DoubleMatrix data;

		#region Constructors
		public MatrixData(DoubleMatrix data) : this(data, (string[])null, (string[])null)
		{
		}

		/// <summary>
		/// Null names give the rows 1, 2, ... and the columns V1, V2, ...
		/// </summary>
		public MatrixData(DoubleMatrix data, string[] rowNames, string[] colNames)
			: this(data, NameTable(rowNames, data.Rows, ""), NameTable(colNames, data.Cols, "V"))
		{
		}

		public MatrixData(DoubleMatrix data, ITableData rowInfo, ITableData colInfo)
		{
			this.CheckInfo(data.Rows, data.Cols, rowInfo, colInfo);
			this.data = data;
			this.rowInfo = rowInfo != null ? rowInfo : NameTable(null, data.Rows, "");
			this.colInfo = colInfo != null ? colInfo : NameTable(null, data.Cols, "V");
		}

		/// <summary>
		/// One column per vector, named after it.
		/// </summary>
		public MatrixData(VectorData[] cols) : this(NMath.StackColumns(cols), null, ColumnNames(cols))
		{
		}

		private static string[] ColumnNames(VectorData[] cols)
		{
			string[] names = new string[cols.Length];
			for(int i=0;i<names.Length;i++)
				names[i] = cols[i].Name;
			return names;
		}
		#endregion Constructors

		#region Data
		public DoubleMatrix Data
		{
			get
			{
				return this.data;
			}
		}

		public static explicit operator DoubleMatrix(MatrixData md)
		{
			return md.data;
		}

		public double this[int row, int col]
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

		public override object GetValue(int row, int col)
		{
			return this.data[row, col];
		}

		public override string Type
		{
			get
			{
				return "Matrix";
			}
		}
		#endregion Data

		#region Rows and columns
		/// <summary>
		/// A copy of row rowIndex, named after the row.
		/// </summary>
		public VectorData Row(int rowIndex)
		{
			return new VectorData(this.data.Row(rowIndex).Clone() as DoubleVector, this.GetRowName(rowIndex));
		}

		public VectorData SubRow(int row, Subset subset)
		{
			return new VectorData(NMath.SubVector(this.data.Row(row), subset), this.GetRowName(row));
		}

		/// <summary>
		/// A copy of column colIndex, named after the column.
		/// </summary>
		public VectorData Col(int colIndex)
		{
			return new VectorData(this.data.Col(colIndex).Clone() as DoubleVector, this.GetColumnName(colIndex));
		}

		public double[] GetRowMeans()
		{
			double[] means = new double[this.Rows];
			for(int i=0;i<means.Length;i++)
				means[i] = Functions.Mean(Functions.RemoveMissing(this.data.Row(i).ToArray()));
			return means;
		}

		public Sample[] GetRowSamples()
		{
			Sample[] samples = new Sample[this.Rows];
			for(int i=0;i<samples.Length;i++)
				samples[i] = this.Row(i);
			return samples;
		}
		#endregion Rows and columns

		#region Subsets
		public MatrixData this[SubTableType type, Subset subset]
		{
			get
			{
				MatrixData md;
				if(type == SubTableType.SubRows)
					md = new MatrixData(NMath.SubRows(this.data, subset), this.rowInfo.GetSubTable(SubTableType.SubRows, subset), this.colInfo);
				else
					md = new MatrixData(NMath.SubColumns(this.data, subset), this.rowInfo, this.colInfo.GetSubTable(SubTableType.SubRows, subset));
				md.name = this.name;
				return md;
			}
		}

		public MatrixData this[SubTableType type, string[] names]
		{
			get
			{
				int[] indices = type == SubTableType.SubRows ? this.IndicesOfRows(names) : this.IndicesOfColumns(names);
				return this[type, new Subset(indices)];
			}
		}

		/// <summary>
		/// The given columns; negative entries -(j+1) instead drop column j and keep the rest.
		/// </summary>
		public IPredictor C(int[] cols)
		{
			if(cols.Length > 0 && cols[0] < 0)
			{
				int[] drop = new int[cols.Length];
				for(int i=0;i<drop.Length;i++)
					drop[i] = -cols[i] - 1;
				return this[SubTableType.SubColumns, new Subset(drop).GetComplement(this.Cols)];
			}
			return this[SubTableType.SubColumns, new Subset(cols)];
		}
		#endregion Subsets

		#region IPredictor
		public Basis GetBasis(int index)
		{
			return new OriBasis(index);
		}

		public IPredictor GetSubset(SubTableType type, Subset subset)
		{
			return this[type, subset];
		}

		public DoubleMatrix DataCopy
		{
			get
			{
				return NMath.SubColumns(this.data, new Subset(this.Cols));
			}
		}

		public bool IsOriginal
		{
			get
			{
				return true;
			}
		}

		public IPredictor OriginalInput
		{
			get
			{
				return this;
			}
		}
		#endregion IPredictor

		#region Conversions
		public MatrixData Transform(FO.DoubleUnary fo)
		{
			DoubleMatrix dm = this.DataCopy;
			for(int j=0;j<dm.Cols;j++)
				NMath.Apply(dm.Col(j), fo);
			MatrixData md = new MatrixData(dm, this.rowInfo, this.colInfo);
			md.name = this.name;
			return md;
		}

		public MatrixData Transpose()
		{
			MatrixData md = new MatrixData(this.data.Transpose(), this.colInfo, this.rowInfo);
			md.name = this.name;
			return md;
		}

		public TableData ToTableData()
		{
			TableData td = new TableData((string[])this.RowNames);
			td.Name = this.Name;
			if(this.rowInfo is TableData)
				td.RowHeader = ((TableData)this.rowInfo).RowHeader;
			for(int j=0;j<this.Cols;j++)
				td.AddColumn(new TDNumericColumn(this.GetColumnName(j), this.data.Col(j).ToArray()));
			return td;
		}
		#endregion Conversions
	}
	#endregion MatrixData
}

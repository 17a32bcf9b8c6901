/*
 * Builds a block table whose rows are the distinct terms found in semicolon-separated row
 * annotations and whose columns are the matrix columns. Each cell is a Subset of the matrix rows
 * that carry that term and are true in that column.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	public class SubsetBlockData : BlockData
	{
		private Subset[,] subsets;

		public SubsetBlockData(BinaryMatrixData bmd, string[] annotation) : base()
		{
			if (bmd.Rows != annotation.Length)
				throw new System.Exception("Invalid input.");

			Set set = new Set(SetType.SortedSet);

			for (int i = 0; i < annotation.Length; i++)
			{
				string[] ss = Functions.Split(annotation[i], ";");
				foreach (string s in ss)
					set.Add(s.Trim());
			}

			string[] infos = Functions.ToStringArray(set.Keys);

			subsets = new Subset[infos.Length, bmd.Cols];
			IntList[,] subList = new IntList[infos.Length, bmd.Cols];

			for (int i = 0; i < infos.Length; i++)
			{
				for (int j = 0; j < bmd.Cols; j++)
					subList[i,j] = new IntList(1);
			}

			for (int i = 0; i < bmd.Rows; i++)
			{
				string[] ss = Functions.Split(annotation[i], ";");
				int[] annotInds = new int[ss.Length];
				for (int j = 0; j < annotInds.Length; j++)
				{
					string s = ss[j].Trim();
					// Array.BinarySearch needs infos in ascending order, which the sorted set
					// supplies.
					annotInds[j] = Array.BinarySearch(infos, s);
				}

				// For example, a row annotated "a; b" that is true in column 0 is added to the
				// lists for (a,0) and (b,0); rows are added in increasing order.
				for (int j = 0; j < bmd.Cols; j++)
				{
					for (int k = 0; k < annotInds.Length; k++)
						if (bmd[i,j])
							subList[annotInds[k], j].Add(i);
				}
			}

			for (int i = 0; i < infos.Length; i++)
			{
				for (int j = 0; j < bmd.Cols; j++)
					subsets[i, j] = new Subset(subList[i,j].ToArray());
			}

			rowInfo = new TableData(infos);
			colInfo = bmd.ColumnInfo;
		}

		public override string Type
		{
			get { return "SubsetBlock"; }
		}
	
		public override object GetValue(int row, int col)
		{
			return subsets[row,col];
		}
	}
}

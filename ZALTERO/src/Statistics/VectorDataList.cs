using System;
using System.Collections.Generic;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	[Serializable]
	public class VectorDataList : List<VectorData>
	{
		/// <summary>
		/// The given columns of a table as named vectors. Missing values (NaN) are kept with Keep,
		/// raise an error with Error, and with Exclude drop every row missing in any of the columns.
		/// </summary>
		public static VectorData[] Extract(TableData td, Subset cols, MissingActionType missingAction)
		{
			double[][] x = new double[cols.Length][];
			for(int j=0;j<x.Length;j++)
				x[j] = td.GetDoubleArray(cols[j]);
			bool[] keep = Functions.New(td.Rows, true);
			for(int j=0;j<x.Length;j++)
				for(int i=0;i<td.Rows;i++)
					if(double.IsNaN(x[j][i]))
					{
						if(missingAction == MissingActionType.Error)
							throw new Exception("Missing value in column " + td.GetColumnName(cols[j]) + ".");
						if(missingAction == MissingActionType.Exclude)
							keep[i] = false;
					}
			Subset rows = new Subset(keep);
			VectorData[] ret = new VectorData[x.Length];
			for(int j=0;j<ret.Length;j++)
				ret[j] = new VectorData(Functions.SubArray(x[j], rows), td.GetColumnName(cols[j]));
			return ret;
		}
	}
}

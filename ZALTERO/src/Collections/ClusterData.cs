/*
 * Declares the linkage choices for clustering and the read-only shape of a clustering result:
 * clusters by index, their count, columns and names.
 */
using System;


using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ZALTERO.Collections
{
	[Serializable]
	public enum ClusteringLinkageType
	{
		Single, Complete, Average
	};

	/// <summary>
	/// Clustering result of a table
	/// </summary>
	public interface IClusterData
	{
		Rope this[int clusterIndex]{get;}
		int ClusterNo{get;}
		ITableData ColumnInfo{get;}
		string[] GetClusterNames();
	}

}

using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Analysis.Phylogeny
{
	/// <summary>
	/// Summary description for IHClustering.
	/// </summary>
	public interface IHClustering
	{
		/// <summary>
		/// Builds a Tree from a distance matrix.
		/// </summary>
		Tree Cluster(DistanceData data);
	}
}

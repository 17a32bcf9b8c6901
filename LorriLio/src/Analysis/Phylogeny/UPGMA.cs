using System.Collections;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.FO;

namespace LorriLio.Analysis.Phylogeny{
	/// <summary>
	/// Average-linkage clustering. Each tree's Tag holds the original indices it covers, and merged
	/// trees are appended so pool indices match distance rows.
	/// </summary>
	public class UPGMA:IHClustering{
		/// <summary>
		/// The initial distance data
		/// </summary>
		DistanceData data;
		/// <summary>
		/// Tree pool to store all the trees that have been computed
		/// </summary>
		TreeList pool;
		/// <summary>
		/// The distance of trees that are concerned in the next iteration
		/// </summary>
		Distance distance;
		/// <summary>
		/// An ArrayList to denote whether a tree has been processed, i.e., assimilated by another tree
		/// </summary>
		ArrayList processed;
		/// <summary>
		/// Set status of the cluster algorithm
		/// </summary>
		/// <param name="dd">The initial distance</param>
		void Assign(DistanceData dd){
			data=dd;
			pool=new TreeList();
			for(int i=0;i<data.Size;i++){
				Tree tr=new Tree(data.GetName(i));
				tr.Tag=new int[]{i};
				pool.Add(tr);
			}
			distance=data.Distance.Clone() as Distance;
			processed=ArrayList.Repeat(false,dd.Size);
		}
		/// <summary>
		/// Search the minimal non-processed distance in the distance data
		/// </summary>
		/// <returns>The distance entry</returns>
		Distance.Entry SearchMin(){
			// Stays at (-1,-1) when fewer than two active nodes remain; Cluster never calls it
			// then because it loops Size-1 times.
			Distance.Entry min=new Distance.Entry(-1,-1,double.MaxValue);
			//search upper triangle for the min
			for(int i=0;i<distance.Size;i++){
				if((bool)processed[i]) continue;
				for(int j=i+1;j<distance.Size;j++){
					if((bool)processed[j]) continue;
					if(distance[i,j]<min.Distance) min=new Distance.Entry(i,j,distance[i,j]);
				}
			}
			return min;
		}
		/// <summary>
		/// Compute the average distance of two sets
		/// </summary>
		/// <param name="i1">The first index set</param>
		/// <param name="i2">The second index set</param>
		/// <returns>The average distance</returns>
		double AverageDistance(int[] i1,int[] i2){
			// Averages over original members, so the merged node's distances are true group
			// averages, not averages of averages.
			double sum=0;
			for(int i=0;i<i1.Length;i++)
				for(int j=0;j<i2.Length;j++)
				sum+=distance[i1[i],i2[j]];
			return sum/(i1.Length*i2.Length);
		}
		public Tree Cluster(DistanceData dd){
			Assign(dd);
			for(int i=data.Size;i>1;i--){
				Distance.Entry minEntry=SearchMin();
				
				Tree tr1=pool[minEntry.X];
				Tree tr2=pool[minEntry.Y];
				
				int[] c1=tr1.Tag as int[];
				int[] c2=tr2.Tag as int[];
				int[] c=Functions.Merge(c1,c2);
				
				double halfDistance=minEntry.Distance/2;
				// Ultrametric heights: each child branch reaches half the joining distance, less
				// the height already inside the subtree.
				tr1.BranchLength=halfDistance-tr1.GetTotalLength();
				tr2.BranchLength=halfDistance-tr2.GetTotalLength();
				
				Tree tr=new Tree(new Tree[]{tr1,tr2});
				tr.Tag=c;
				pool.Add(tr);
				
				//set status
				processed[minEntry.X]=true;
				processed[minEntry.Y]=true;
				// The new tree takes the next index; distance.Add then appends its row, keeping
				// pool, processed and distance the same length.
				processed.Add(false);
			
				// Covers processed nodes too, since Distance.Add needs a full row;
				// those entries are never read again.
				double[] neo=new double[distance.Size];
				for(int j=0;j<neo.Length;j++){
					int[] t=pool[j].Tag as int[];
					neo[j]=AverageDistance(t,c);
				}
				distance.Add(neo);
			}
			return pool[pool.Count-1];
		}
	}
}

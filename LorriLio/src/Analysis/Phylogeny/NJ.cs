using System.Collections;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.FO;

namespace LorriLio.Analysis.Phylogeny{
	/// <summary>
	/// Neighbour-joining; stops with three active nodes and joins them in one unrooted trisection.
	/// </summary>
	public class NJ:IHClustering{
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
				pool.Add(tr);
			}
			distance=data.Distance.Clone() as Distance;
			processed=ArrayList.Repeat(false,dd.Size);
		}
		/// <summary>
		/// Search the minimal non-processed distance in the distance data
		/// </summary>
		/// <returns>The distance entry</returns>
		Distance.Entry SearchMin(int N){
			Distance.Entry min=new Distance.Entry(-1,-1,double.MaxValue);
			//search lower triangle for the min
			for(int i=0;i<distance.Size;i++){
				if((bool)processed[i]) continue;
				for(int j=0;j<i;j++){
					if((bool)processed[j]) continue;
					double ri=r(i);
					double rj=r(j);
					// Q criterion d(i,j)-(ri+rj)/(N-2) with N active nodes; N must exceed 2, which
					// Cluster guarantees.
					double neo=distance[i,j]-(ri+rj)/(N-2);
					if(neo<min.Distance) min=new Distance.Entry(i,j,neo);
				}
			}
			return min;
		}
		/// <summary>
		/// Compute row sum of undispatched nodes
		/// </summary>
		double r(int rowIndex){
			double sum=0;
			for(int i=0;i<distance.Size;i++)
				if(!(bool)processed[i])
				sum+=distance[rowIndex,i];
			return sum;
		}
		/// <summary>
		/// Compute the distance of a node to the node joining two others
		/// </summary>
		/// <param name="i">The first joined node</param>
		/// <param name="j">The second joined node</param>
		/// <param name="k">The other node</param>
		/// <returns>The distance</returns>
		double AverageDistance(int i,int j,int k){
			// Distance from k to the new node; e.g. d(i,k)=5, d(j,k)=7, d(i,j)=4 gives 4.
			return (distance[i,k]+distance[j,k]-distance[i,j])/2;
		}
		/// <summary>
		/// Compute the final 3-node tree
		/// </summary>
		Tree FinalTree(int i1,int i2,int i3){
			Tree tr1=pool[i1];
			Tree tr2=pool[i2];
			Tree tr3=pool[i3];

			// Three-point branch lengths; e.g. d12=3, d13=4, d23=5 give 1, 2 and 3.
			tr1.BranchLength=(distance[i1,i2]+distance[i1,i3]-distance[i2,i3])/2;
			tr2.BranchLength=(distance[i2,i1]+distance[i2,i3]-distance[i1,i3])/2;
			tr3.BranchLength=(distance[i3,i1]+distance[i3,i2]-distance[i1,i2])/2;
			
			return new Tree(new Tree[]{tr1,tr2,tr3});
		}
		public Tree Cluster(DistanceData dd){
			Assign(dd);

			for(int i=data.Size;i>3;i--){
				Distance.Entry minEntry=SearchMin(i);
		
				Tree tr1=pool[minEntry.X];
				Tree tr2=pool[minEntry.Y];
				
				double rx=r(minEntry.X);
				double ry=r(minEntry.Y);
				
				// Joined pair's split of d(x,y), shifted towards the node with the larger row sum;
				// i is the active node count.
				tr1.BranchLength=distance[minEntry.X,minEntry.Y]/2+(rx-ry)/(2*(i-2));
				tr2.BranchLength=distance[minEntry.X,minEntry.Y]-tr1.BranchLength;
				
				Tree tr=new Tree(new Tree[]{tr1,tr2});
				pool.Add(tr);
				
				//set status
				processed[minEntry.X]=true;
				processed[minEntry.Y]=true;
				processed.Add(false);
			
				double[] neo=new double[distance.Size];
				for(int j=0;j<neo.Length;j++){
					neo[j]=AverageDistance(minEntry.X,minEntry.Y,j);
				}
				distance.Add(neo);
			}
			// Exactly three nodes remain active here; inputs with fewer than three populations
			// fail at this indexing.
			ArrayList arr=new ArrayList();
			for(int i=0;i<distance.Size;i++){
				if(!(bool)processed[i])
					arr.Add(i);
			}
			Tree finalTree=FinalTree((int)arr[0],(int)arr[1],(int)arr[2]);
			return finalTree;
		}
	}
}

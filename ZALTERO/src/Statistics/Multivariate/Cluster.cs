/*
 * Performs agglomerative hierarchical clustering over a precomputed distance set. Each object
 * starts as a leaf tree tagged with its own index. Cluster repeatedly joins the closest
 * unprocessed pair, then appends the joined tree and a row of linkage distances for it, until one
 * root remains.
 */
using ZALTERO.Collections;
namespace ZALTERO.Statistics.Multivariate
{
  public class HierarchicalClustering
  {
    private DistanceData data;
    private TreeList pool;

    private Distance distance;
    private BoolList processed;
    ClusteringLinkageType linkage=ClusteringLinkageType.Average;

    public ClusteringLinkageType Linkage
    {
      get { return linkage; }
      set { linkage=value; }
    }

    public HierarchicalClustering(DistanceData dd)
    {
      data=dd;
      pool=new TreeList();
      for(int i=0;i<data.Size;i++)
      { Tree tr=new Tree(data.GetName(i));tr.Tag=new int[]{i}; pool.Add(tr); }
      distance=data.Distance.Clone() as Distance;
      processed=new BoolList(Functions.New(dd.Size, false));
    }

    /// <summary>
    /// Only unprocessed pairs with i&lt;j are scanned, and the strict comparison lets the first
    /// pair found win a tie. With fewer than two unprocessed entries, the (-1,-1,MaxValue) start
    /// value is returned.
    /// </summary>
    private Distance.Entry SearchMin()
    {
      Distance.Entry min=new Distance.Entry(-1,-1,double.MaxValue);

      for(int i=0;i<distance.Size;i++)
      { if(processed[i])continue;
        for(int j=i+1;j<distance.Size;j++)
        { if(processed[j])continue;
          if(distance[i,j]<min.Distance)
            min=new Distance.Entry(i,j,distance[i,j]);
        }
      }
      return min;
    }

    public Tree Cluster()
    {
      // n objects need n-1 merges; a single object skips the loop and is returned as the root.
      for(int i=data.Size;i>1;i--)
      {
        Distance.Entry entry=SearchMin();
        Tree treeI=pool[entry.X];
        Tree treeJ=pool[entry.Y];
        int[] objectsI=(int[])treeI.Tag;
        int[] objectsJ=(int[])treeJ.Tag;
        int[] merged=Functions.Merge(objectsI, objectsJ);

        // Both subtrees are stretched to reach height d/2. At d=6, a child whose own total length
        // is 1 gets branch length 2.
        double branchLengths=entry.Distance/2;
        treeI.BranchLength=branchLengths-treeI.GetTotalLength();
        treeJ.BranchLength=branchLengths-treeJ.GetTotalLength();
        
        Tree treeXY=new Tree(new Tree[]{treeI, treeJ});
        treeXY.Tag=merged;
        pool.Add(treeXY);

        processed[entry.X]=true;
        processed[entry.Y]=true;
        processed.Add(false);
        // recompute the distance
        double[] temp=new double[distance.Size];
        // temp covers every index that existed before the merged tree. The distances are always
        // recomputed from the original data between member sets, and the new tree's pool index
        // matches the processed flag just added.
        for(int k=0;k<temp.Length;k++)
        { int[] opK=(int[])pool[k].Tag; temp[k]=data.Distance[opK, merged, linkage]; }
        distance.Add(temp);
      }
      return pool[pool.Count-1];
    }
  }

  public class OptimizationClustering
  {
    public OptimizationClustering()
    {
    }
  }

  public class KMeans
  {
    public KMeans()
    {
    }
  }
}

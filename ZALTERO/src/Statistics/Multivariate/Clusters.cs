/*
 * Keeps a partition of obsNo observation indices as a list of index sets, starting with every
 * index in a single cluster. Callers add empty clusters, move indices between clusters and remove
 * clusters once they are empty. The indexer and enumeration expose each cluster as an int array.
 */
using System;
using System.Collections;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Multivariate
{
  [Serializable]
  public class Clusters : ICloneable
  {
    // clusters: ArrayList of IndexSet, each holding the indices of its objects
    private ArrayList clusters;
    private int obsNo;

    /// <summary>
    /// Wraps the list enumerator so that foreach yields each cluster as an int[] rather than as an
    /// IndexSet.
    /// </summary>
    private class Enum:IEnumerator
    {
      IEnumerator en;
      public Enum(IEnumerator en)
      { this.en=en; }

      public void Reset()
      { en.Reset(); }

      public object Current
      { get { return ((IndexSet)en.Current).ToArray(); } }

      public bool MoveNext()
      { return en.MoveNext(); }
    }

    private Clusters() { }
    public Clusters(int obsNo)
    {
      this.obsNo=obsNo;
      clusters=new ArrayList();
      IndexSet all=new IndexSet(obsNo);
      all.SetAll(true);
      clusters.Add(all);
    }

    public int ObsNo { get {return obsNo;} }

    public int ClusterNo
    { get { return clusters.Count; } }

    public int[] this[int clusterIndex]
    { get { return ((IndexSet)clusters[clusterIndex]).ToArray(); } }

    public void NewCluster()
    {
      clusters.Add(new IndexSet(obsNo));
    }

    /// <summary>
    /// Takes the point out of one cluster and puts it in another; the cluster count is unchanged
    /// even if the source becomes empty.
    /// </summary>
    public void Move(int fromIndex, int point, int toIndex)
    {
      ((IndexSet)clusters[fromIndex]).Remove(point);
      ((IndexSet)clusters[toIndex]).Add(point);
    }

    /// <summary>
    /// Only an empty cluster may be removed. Later clusters then shift down by one index, so any
    /// cluster indices held by callers change.
    /// </summary>
    public void Remove(int index)
    {
      if(!IsEmpty(index))throw new Exception("Invalidly using remove - not empty!");
      clusters.RemoveAt(index);
    }

    public bool IsEmpty(int index)
    {
      IndexSet set=(IndexSet)clusters[index];
      return set.Count==0;
    }

    public IEnumerator GetEnumerator()
    { return (IEnumerator)(new Enum(clusters.GetEnumerator())); }

    public override string ToString()
    {
      string[] temp=new string[ClusterNo];
      int c=0;
      foreach(int[] cluster in this)
      { temp[c]=Functions.ToString(cluster, ","); temp[c]="["+temp[c]+"]"; c++; }
      return Functions.ToString(temp, ",");
    }

    /// <summary>
    /// Uses the private constructor to avoid creating the all-inclusive cluster, then clones each
    /// index set into a new list.
    /// </summary>
    public object Clone()
    {
      Clusters target=new Clusters();
      target.obsNo=obsNo;
      target.clusters=new ArrayList();
      foreach(IndexSet cluster in clusters)
        target.clusters.Add(cluster.Clone());
      return target;
    }
  }
}

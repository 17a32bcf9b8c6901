/*
 * Wraps rows of numeric, binary or categorical matrices as observations that carry their own
 * distance rule, and gathers them into MVData so pairwise distances can be built. NObservation
 * uses Euclidean distance, BObservation Tanimoto, and CObservation a categorical Euclidean
 * measure. GetDistanceData either relies on those per-observation rules or applies one supplied
 * measure.
 */
using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Multivariate
{
  #region -- Observation types --
  [Serializable]
  public class NObservation : IObservation
  {
    double[] data;
    int index;

    public NObservation(double[] data)
    { this.data=data; }

    public int Dimension
    { get { return data.Length; } }

    public int Index
    {
      get { return index; }
      set { index = value; }
    }

    /// <summary>
    /// The setter unboxes, so the value must be a boxed double. Assigning an int such as 1 throws
    /// InvalidCastException, while 1.0 works.
    /// </summary>
    public object this[int index]
    {
      get { return data[index]; }
      set { data[index]=(double)value; }
    }

    public double GetDistance(IObservation obs)
    { return DistanceMeasures.Euclidean.GetDistance(this, obs); }

    /// <summary>
    /// Returns the stored array itself, so edits made through it change the observation.
    /// </summary>
    public static implicit operator double[] (NObservation obs)
    { return obs.data; }
  }

  [Serializable]
  public class BObservation : IObservation
  {
    bool[] data;
    int index;

    public BObservation(bool[] data)
    { this.data=data; }

    public int Dimension
    { get { return data.Length; } }

    public int Index
    {
      get { return index; }
      set { index = value; }
    }

    public object this[int index]
    {
      get { return data[index]; }
      set { data[index]=(bool)value; }
    }

    public double GetDistance(IObservation obs)
    { return DistanceMeasures.Tanimoto.GetDistance(this, obs); }

    public static implicit operator bool[] (BObservation obs)
    { return obs.data; }
  }

  [Serializable]
  public class CObservation : IObservation
  {
    int[] data;
    int index;

    public CObservation(int[] data)
    { this.data=data; }

    public int Dimension
    { get { return data.Length; } }

    public int Index
    {
      get { return index; }
      set { index = value; }
    }

    public object this[int index]
    {
      get { return data[index]; }
      set { data[index]=(int)value; }
    }

    public double GetDistance(IObservation obs)
    { return new DistanceMeasures.CategoricalEuclideanDistance().GetDistance(this, obs); }
  }
  #endregion


  [Serializable]
  public class MVData : Data
  {
    IObservation[] data;
    Rope rowNames, columnNames;
      
    #region -- Constructors and conversions --
    /// <summary>
    /// Chooses the observation type from the runtime subtype of the matrix; any other subtype
    /// leaves its slots null. Row and column names are shared with the source.
    /// </summary>
    public MVData(MatrixDataBase data)
    {
      this.data=new IObservation[data.Rows];
      for(int i=0;i<data.Rows;i++)
        if(data is MatrixData)
          this.data[i]=new NObservation((double[])((MatrixData)data).Row(i));
        else if(data is BinaryMatrixData)
          this.data[i]=new BObservation(((BinaryMatrixData)data).Matrix.Row(i));
        else if(data is CategoricalMatrixData)
          this.data[i]=new CObservation(((CategoricalMatrixData)data).Row(i).Data);

      rowNames=data.RowNames;
      columnNames=data.ColumnNames;
    }
    #endregion

    #region -- Properties --
    public int ObsNo
    { get { return data.Length; } }

    /// <summary>
    /// Reports the first observation's length for the whole set, and 0 when there are no
    /// observations.
    /// </summary>
    public int Dimension
    {
      get
      {
        if(data.Length==0)return 0;
        else return data[0].Dimension;
      }
    }

    public override DataSize DataSize
    { get { return new DataSize(ObsNo,Dimension); } }

    public override string Type
    { get { return "Multivariate"; } }

    public override string DefaultSummary
    { get { return "Multivariate data:"+ObsNo+" observations."; } }

    public IObservation this[int index]
    { get { return data[index]; } }
    #endregion


    #region -- Method --
    /// <summary>
    /// Fills only pairs with i&lt;j, so 4 observations take 6 distance calls, each using
    /// observation i's own rule.
    /// </summary>
    public DistanceData GetDistanceData()
    {
      Distance dist=new Distance(ObsNo);
      for(int i=0;i<ObsNo;i++)
      {
        for(int j=i+1;j<ObsNo;j++)
          dist[i,j]=data[i].GetDistance(data[j]);
      }

      return new DistanceData(Name+".Distance", (string[])rowNames, dist);
    }

    /// <summary>
    /// Uses the same i&lt;j fill, but applies the one given measure to every pair whatever the
    /// observation type.
    /// </summary>
    public DistanceData GetDistanceData(IDistanceMeasure measure)
    {
      Distance dist=new Distance(ObsNo);
      for(int i=0;i<ObsNo;i++)
      {
        for(int j=i+1;j<ObsNo;j++)
          dist[i,j]=measure.GetDistance(data[i], data[j]);
      }

      return new DistanceData(Name+".Distance", (string[])rowNames, dist);
    }
    #endregion
  }
}

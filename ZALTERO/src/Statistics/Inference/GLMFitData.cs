/*
 * Holds the outputs of a GLM fit (least-squares means, contrast estimates, p-values, a tri-state
 * call matrix, a report and a log) and hands them out as labelled data views. The constructor
 * stores the raw matrices and tables. The LSMeans, Estimates, PValues, TriState and PathState
 * getters each build a view on first access, pairing a matrix with annotation rows and a design
 * table, and cache it in a non-serialized field. Several getters also copy a per-view
 * "CurrentSettings" entry from this object's Attributes dictionary onto the object they return, on
 * every call.
 */
using System;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference
{
  [Serializable]
  public class GLMFitData : Data
  {
    /// <summary>
    /// Taken from the annotation's row count at construction, and reported by DataSize and
    /// DefaultSummary.
    /// </summary>
    private int variableNo;
    private MatrixData lsMeanMatrix;
    private MatrixData estimateMatrix;
    private MatrixData pValueMatrix;
    private CategoricalMatrix triStateMatrix;
    private TableData annotation;
    private TableData lsMeanDesign;
    private TableData contrastDesign;

    private TableData report=null;
    private TextData log=null;
    private Dictionary attributes=null;

    /// <summary>
    /// [NonSerialized] keeps the cached views out of the saved state, so after deserialization they
    /// are null and the getters rebuild them from the serialized matrices.
    /// </summary>
    [NonSerialized]
    private MatrixData lsMeans=null;
    [NonSerialized]
    private MatrixData estimates=null;
    [NonSerialized]
    private MatrixData pValues=null;
    [NonSerialized]
    private CategoricalMatrixData triState=null;
    [NonSerialized]
    private SubsetBlockData pathState=null;

    #region -- Constructors --
    /// <summary>
    /// A null annotation throws before any field is set, because every view takes its row labels
    /// from it. Each double matrix is wrapped only when non-null, so the matching getter returns
    /// null for any matrix left out.
    /// </summary>
    public GLMFitData(TableData lsMeanDesign, TableData contrastDesign, TableData annotation, DoubleMatrix lsMeanMatrix, DoubleMatrix estimateMatrix, DoubleMatrix pValueMatrix, CategoricalMatrix triStateMatrix, TableData report, TextData log)
    {
      if(annotation==null)throw new Exception("Annotation can not be null.");
      variableNo=annotation.Rows;
      if(lsMeanMatrix!=null)this.lsMeanMatrix=new MatrixData(lsMeanMatrix);
      if(estimateMatrix!=null)this.estimateMatrix=new MatrixData(estimateMatrix);
      if(pValueMatrix!=null)this.pValueMatrix=new MatrixData(pValueMatrix);
      this.triStateMatrix=triStateMatrix;
      this.report=report;
      this.log=log;
      this.annotation=annotation;
      this.lsMeanDesign=lsMeanDesign;
      this.contrastDesign=contrastDesign;
    }
    #endregion

    #region -- Properties --
    public MatrixData LSMeans
    {
      get
      {
        if(lsMeanMatrix==null)return null;
        if(lsMeans==null)
        {
          lsMeans=new MatrixData((DoubleMatrix)lsMeanMatrix, annotation, lsMeanDesign);
          lsMeans.Name=Name+".LSMeans";
        }
        // This runs on every access, not only when the view is built, so a later change to
        // Attributes["LSMeans.CurrentSettings"] still reaches the cached view.
        lsMeans.Attributes["Dataset.CurrentSettings"]=Attributes["LSMeans.CurrentSettings"];
        return lsMeans;
      }
    }

    public TableData LSMeanDesign
    {
      get
      {
        if(lsMeanDesign==null)return null;
        lsMeanDesign.Attributes["CurrentSettings"]=Attributes["LSMeanDesign.CurrentSettings"];
        return lsMeanDesign;
      }
    }

    public TableData ContrastDesign
    {
      get
      {
        if(contrastDesign==null)return null;
        contrastDesign.Attributes["CurrentSettings"]=Attributes["ContrastDesign.CurrentSettings"];
        return contrastDesign;
      }
    }

    public TableData Annotation
    {
      get
      {
        // There is no null guard here, unlike the other table getters, because the constructor
        // rejects a null annotation.
        annotation.Attributes["CurrentSettings"]=Attributes["Annotation.CurrentSettings"];
        return annotation;
      }
    }

    public MatrixData Estimates
    {
      get
      {
        if(estimateMatrix==null)return null;
        if(estimates==null)
        {
          estimates=new MatrixData((DoubleMatrix)estimateMatrix, annotation, contrastDesign);
          estimates.Name=Name+".Estimates";
        }
        estimates.Attributes["Dataset.CurrentSettings"]=Attributes["Estimates.CurrentSettings"];
        return estimates;
      }
    }

    public MatrixData PValues
    {
      get
      {
        if(pValueMatrix==null)return null;
        if(pValues==null)
        {
          pValues=new MatrixData((DoubleMatrix)pValueMatrix, annotation, contrastDesign);
          pValues.Name=Name+".PValues";
        }
        return pValues;
      }
    }

    public CategoricalMatrixData TriState
    {
      get
      {
        if(triStateMatrix==null)return null;
        if(triState==null)
        {
          triState=new CategoricalMatrixData(triStateMatrix, annotation, contrastDesign);
          triState.Name=Name+".TriState";
          // The raw estimate and p-value matrices are attached to the tri-state view as
          // attributes, once, when the view is first built.
          triState.Attributes["EstimateMatrix"]=estimateMatrix;
          triState.Attributes["PValueMatrix"]=pValueMatrix;
        }
        return triState;
      }
    }

    public SubsetBlockData PathState
    {
      get
      {
        if(triStateMatrix==null || annotation==null)return null;
        // Picks the first annotation column whose lower-cased name starts with "pathway", so
        // "Pathway_ID" would match. Without such a column the getter returns null. This search
        // repeats on each call, even after pathState is cached.
        int pathwayCol=-1;
        for(int i=0;i<annotation.Cols;i++)
        {
          string name=annotation.GetColumnName(i).ToLower();
          if(name.StartsWith("pathway"))
          { pathwayCol=i; break; }
        }
        if(pathwayCol<0)return null;
        if(pathState==null)
        {
          CategoricalMatrixData tri=this.TriState;
          // Builds the TriState view first if it does not exist yet, then pairs its binary form
          // with the pathway strings, one per annotation row.
          pathState=new SubsetBlockData(tri.ToBinaryMatrixData("0"), annotation.GetStringArray(pathwayCol));
          pathState.Name=Name+".PathState";
        }
        return pathState;
      }
    }

    public TableData Report
    {
      get
      {
        if(report==null)return null;
        report.Attributes["CurrentSettings"]=Attributes["Report.CurrentSettings"];
        return report;
      }
    }

    public TextData Log
    {
      get
      {
        if(log==null)return null;
        return log;
      }
    }

    public override string Type
    { get { return "GLMFit"; } }

    public override DataSize DataSize
    { get { return new DataSize(variableNo); } }

    public override string DefaultSummary
    { get { return "GLM result:"+variableNo+" variables"; } }

    public Dictionary Attributes
    {
      get
      {
        if(attributes==null)attributes=new Dictionary();
        return attributes;
      }
    }
    #endregion

    #region -- Methods --
    /// <summary>
    /// Builds one row per annotation row for a single contrast. Column 0 holds that contrast's
    /// estimates, and column 1 holds its p-values passed through FO.NLog10. With attachAnnotation,
    /// the rows come from a clone of the annotation and its columns follow these two. Both the
    /// estimate and p-value matrices must be present, and contrastIndex must be a valid column.
    /// </summary>
    public TableData GetVolcanoData(int contrastIndex, bool attachAnnotation)
    {
      TableData td=new TableData((string[])annotation.GetRowNames());
      if(attachAnnotation)td=annotation.Clone() as TableData;
      td.InsertColumn(0, new TDNumericColumn("Estimate", (double[])estimateMatrix.Col(contrastIndex)));
      double[] logP=(double[])pValueMatrix.Col(contrastIndex);
      logP=Functions.Transform(logP, new FO.NLog10());
      td.InsertColumn(1, new TDNumericColumn("-Log10(PValue)", logP));
      return td;
    }
    #endregion
  }
}

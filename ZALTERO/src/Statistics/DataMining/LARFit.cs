using System;

using ZALTERO.Collections;
using CenterSpace.NMath.Core;


namespace ZALTERO.Statistics.DataMining {
/// <summary>
/// Provide methods which can report the result of fitting from Least Angle Regression (LAR).
/// </summary>
public class LARFit {
  
  /// <summary>
  /// The type which is USE_LAR or USE_LASSO.
  /// </summary>
  public readonly LARType Type;
  
  /// <summary>
  /// The dimension of obervations.
  /// </summary>
  public readonly int ObsNo;
  
  /// <summary>
  /// The dimension of covariates.
  /// </summary>
  public readonly int VariableNo;
  
  /// <summary>
  /// It records whether calculate Gram matrix in LAWS.
  /// </summary>
  public readonly bool UseGram;
  
  /// <summary>
  /// The max step to execute LAR.
  /// </summary>
  public readonly int MaxStep;
  
  /// <summary>
  /// The means of covariates.
  /// </summary>
  public readonly DoubleVector MeanX;
  
  /// <summary>
  /// The norms of covariates.
  /// </summary>
  public readonly DoubleVector NormX;
  
  /// <summary>
  /// The mean of response variable.
  /// </summary>
  public readonly double Mu;
  
  /// <summary>
  /// The variable selections path.
  /// </summary>
  public readonly DoubleMatrix Beta;
  
  /// <summary>
  /// The variable selection actions in the steps, least 0 has no action.
  /// </summary>
  public readonly int[][] Actions;
  
  
  public readonly string[] ActionStrings;
  
  /// <summary>
  /// The variable selection action of each step in LAR.
  /// </summary>
  public readonly int[] FirstIn;
  
  /// <summary>
  /// The column number of <see cref="Beta"/>. It is also the number of steps in 
  /// LAR.
  /// </summary>
  public readonly int Cols;
  
  /// <summary>
  /// The uncentered R-squared coefficient.
  /// </summary>
  public readonly DoubleVector R2;

  /// <summary>
  /// Residual sum square.
  /// </summary>
  public readonly DoubleVector RSS;
  
  /// <summary>
  /// The Cp statistic.
  /// </summary>
  public readonly DoubleVector Cp;
  
  /// <summary>
  /// The Gamma ratio.
  /// </summary>
  public readonly DoubleVector Gamrat;


  /// <summary>
  /// The Arc-length.
  /// </summary>
  public readonly DoubleVector ArcLength;
  
  
  private LRContext mc;
  
  
  internal LRContext Context { get { return mc; } }
  

  // *** Constructor ***
  internal LARFit(LRContext mc, LARType type, 
    int obsNo, bool useGram, int maxStep, 
    DoubleVector meanX, DoubleVector normX, double mu,
    DoubleMatrix beta, int[][] actions, string[] actionStrings, int[] firstIn,
    int finalStep,
    DoubleVector r2, DoubleVector rss, 
    DoubleVector cp, DoubleVector gamrat, DoubleVector arcLength) {
    
    this.mc = mc;    
    VariableNo = mc.Cols;
    ObsNo = obsNo;

    Type = type;
    UseGram = useGram;
    MaxStep = maxStep;
    MeanX = meanX;
    NormX = normX;
    Mu = mu;
    Beta = beta;
    Actions = actions;
    ActionStrings = actionStrings;
    
    FirstIn = firstIn;
    Cols = finalStep;
    R2 = r2;
    RSS = rss;
    Cp = cp;
    Gamrat = gamrat;
    ArcLength = arcLength;
  }

  //**************************************************
  // Returns a summary of the LAR fit. 
  //**************************************************
  /// <summary>
  /// Generate a string to represent the summary of the LAR fit.
  /// </summary>
  /// <returns>
  /// A string of summary.
  /// </returns>  
  public override string ToString() {
    System.Text.StringBuilder sb = new System.Text.StringBuilder();
    // The last entry of each statistic belongs to the final step, reported here as the full model.
    sb.Append("Full model R-squared:" + Functions.ToString(R2[R2.Length-1]) +"\n");
    sb.Append("Full model Cp:" + Functions.ToString(Cp[Cp.Length-1]) +"\n");
    return sb.ToString();
  }


  //**************************************************
  // Returns a variable selection action table.
  //**************************************************
  /// <summary>
  /// Generate a TableData type data which is the table of variable selection
  /// for each step.
  /// </summary>
  /// <returns>
  /// A TableData type data.
  /// </returns>  
  public TableData GetActionTable() {
    TableData table = new TableData();
    table.RowHeader = "Step";
    table.AddColumn(new TDStringColumn("Action"));
    table.AddColumn(new TDStringColumn("Variable"));
    // One table row per step. A step with several actions lists them comma-separated in the same
    // row.
    for(int i=0; i<Actions.Length; i++) {
      string[] vname = new string[Actions[i].Length];
      for(int j=0; j<vname.Length; j++) 
        vname[j] = mc.GetVariableName(Math.Abs(Actions[i][j])-1);
      table.AddRow(new Object[]{Functions.ToString(Actions[i],","),
        Functions.ToString(vname,",")});
    }
    return table;
  }
  
  
  //**************************************************
  // Returns a Coefficient Matrix with specified Mode.
  // The S argument is a vector . 
  //
  // The Mode can be:
  //   "Step" - the column number of the standard
  //            regression coefficient matrix
  //   "Fraction" - in [0,1] the fraction of the residual 
  //                sum square for the full Least-squares
  //                fit for the specified step
  //   "Norm" - the abs-sum from the specified step 
  //            regression coefficient.
  //**************************************************
  private DoubleMatrix GetCoefficient(DoubleVector s, string mode) {
    // Work on a copy so the rescaling below never alters the stored Beta path, which the other
    // accessors read directly.
    DoubleMatrix Beta = this.Beta.Clone() as DoubleMatrix;
    // ScaleRows divides, so each row j is multiplied by NormX[j]. The abs-sums used as positions in
    // "Fraction" and "Norm" mode are taken on this rescaled matrix. The interpolated values
    // themselves come from the unscaled this.Beta.
    NMath.ScaleRows(Beta, 1.0/NormX);
    int p = Beta.Rows;
    int k = Beta.Cols;
    // In "Step" mode the positions along the path are simply the column indices 0..k-1, so s is
    // read as a fractional step number.
    Subset scol = new Subset(k);
    DoubleVector xj = null; // abs-sum form the specified coefficient
    switch(mode) {
      case "Step":
        if(NMath.If(s,new If.LT(0)).AnyTrue || 
          NMath.If(s, new If.GT(k-1.0)).AnyTrue)
          throw new Exception("Argument s out of range."); 
        xj = NMath.ToVector(scol);
        break;
      case "Fraction":
        if(NMath.If(s,new If.LT(0)).AnyTrue || 
          NMath.If(s,new If.GT(1.0)).AnyTrue)
          throw new Exception("Argument s out of range.");     
        // absolute column sums
        DoubleVector abscoef = new DoubleVector(Beta.Cols);
        for(int i=0; i<abscoef.Length; i++) 
          abscoef[i] = NMathFunctions.AbsSum(Beta.Col(i));
        // Dividing by the last column's abs-sum makes the full-path end equal 1. That is why
        // "Fraction" mode only accepts s in [0,1].
        xj = abscoef/abscoef[k-1]; // Beta fraction       
        break;
      case "Norm":
        DoubleVector absnorm = new DoubleVector(Beta.Cols);
        for(int i=0; i<absnorm.Length; i++) 
          absnorm[i] = NMathFunctions.AbsSum(Beta.Col(i));
        // In "Norm" mode s is an absolute 1-norm, so it must lie between 0 and the abs-sum of the
        // final column.
        if(NMath.If(s,new If.LT(0)).AnyTrue || 
          NMath.If(s,new If.GT(absnorm[k-1])).AnyTrue)
          throw new Exception("Argument s out of range.");
        xj = absnorm; // Beta abs-sum
        break;
    }
    
    // calculate the norm-fraction of specified coefficient    
    DoubleVector sFrac = (s-xj[0])/(xj[k-1]-xj[0]);
    DoubleVector xjFrac = (xj-xj[0])/(xj[k-1]-xj[0]);
    
    // double check in sorted order and removal of equality
    DoubleVector tmpU = NMath.Unique(xjFrac);
    // Repeated positions are collapsed, so that each position used for interpolation maps to a
    // single column of the path. mat then holds only those columns, unscaled.
    Subset xjIndex = NMath.Match(xjFrac,tmpU);
    xjFrac = NMath.SubVector(xjFrac,xjIndex);
    DoubleMatrix mat = NMath.SubColumns(this.Beta, xjIndex);

    // approximage the columns
    DoubleVector sIndex = new DoubleVector(
      NStat.Approximate(xjFrac.ToArray(),NMath.Seq(0, xjFrac.Length, 1).ToArray(),
      sFrac.ToArray()));
      
    // The floor and ceiling of each fractional index give the two bracketing columns. For sIndex =
    // 1.5 these are columns 1 and 2.
    Subset foo1 = NMath.ToSubset(NMathFunctions.Floor(sIndex));
    Subset foo2 = NMath.ToSubset(NMathFunctions.Ceil(sIndex));
    
    // Let Beta[k] = beta, normFrac[k] = s, then for normFrac[k-1] <= s <= normFract[k]
    // Beta[k-1] = alpha, norFract[k-1] = s', 
    // then for Beta k-1 ~ k is:  Beta[k,p] = (1-(s-s')/(normF[k]-normF[k-1]))*beta[p]
    //                  + ((s-s')/(normF[k]-normF[k-1]))*alpha[p]      
    DoubleMatrix rtMatrix = (
      NMath.RepeatRow(NMath.SubVector(xjFrac, foo2) - sFrac, mat.Rows)*
        NMath.SubColumns(mat,foo1) 
      +
      NMath.RepeatRow(sFrac - NMath.SubVector(xjFrac,foo1), mat.Rows)*
         NMath.SubColumns(mat, foo2) )/
       NMath.RepeatRow(NMath.SubVector(xjFrac, foo2) - NMath.SubVector(xjFrac, foo1),
                         mat.Rows);     
    
    // if foo1 value equal to foo2 then rtMatrix value equal to foo2 or foo1    
    Logical foo = foo1.IfEq(foo2); // foo of the pair equal or not
    Subset SpecialIndex = foo1[foo];
    for(int i=0;i<foo.Length;i++) {
      // This replaces any NaN from the zero denominator with the stored coefficient for that
      // column.
      if(foo[i]==true) rtMatrix.Col(i)[Slice.All] = mat.Col(foo1[i]);
    }
    
    return rtMatrix; 
  }
  
  //**************************************************
  // Returns variable name given variable index,i.e. 
  // the columns of X. 
  //**************************************************
  /// <summary>
  /// Returns the specified covariate on specified step given by its name.
  /// </summary>
  /// <param name="vIndex">
  /// The index of covariate.
  /// </param>
  /// <returns>
  /// The specified covariate name.
  /// </returns>
  public string GetVariableName(int vIndex) {
    return Context.GetVariableName(vIndex);
  }  
  
  //**************************************************
  // Returns variable names given variable indices. 
  //**************************************************  
  /// <summary>
  /// Returns the specified covariates on specified step given by their names.
  /// </summary>
  /// <param name="vIndices">
  /// Indices of covariates
  /// </param>
  /// <returns>
  /// Specified covariates.
  /// </returns>
  public string[] GetVariableNames(int[] vIndices) {
    string[] vName = new string[vIndices.Length];
    for(int i=0; i<vName.Length; i++) 
      vName[i] = Context.GetVariableName(vIndices[i]);
    return vName;
  }
  
  //**************************************************
  // Returns all variable names. 
  //**************************************************
  /// <summary>
  /// Get all of covariates names.
  /// </summary>
  /// <returns>
  /// All covariates names.
  /// </returns>
  public string[] GetVariableNames() {
    string[] vName = new string[VariableNo];
    for(int i=0; i<vName.Length; i++) 
      vName[i] = Context.GetVariableName(i);
    return vName;
  }
  
  //**************************************************
  // Returns the number of variables on the specified
  // step. 
  //**************************************************
  /// <summary>
  /// Returns the number of covariates on the specified step.
  /// </summary>
  /// <param name="step">
  /// The index of the specified step.
  /// </param>
  /// <returns>
  /// The number of variables.
  /// </returns>
  public int GetVariableNo(int step) {
    // Step 0 is the empty model before any action, so no variable is active.
    if(step == 0) return 0;    
    // Steps past the end are clamped to the last column instead of failing.
    if(step >= Cols) step = Cols - 1;
    // example: step1: 2  step2: -2   step3: 3
    //          vNo 1  vNo 0 vNo 1
    Set actSet = new Set(SetType.SortedSet);
    // Replays the actions of the first `step` steps. Positive entries add a variable and negative
    // ones remove it, so a variable that enters, leaves and re-enters counts once. The sorted set
    // ignores duplicate adds.
    for(int i=0;i<step;i++) {
      for(int j=0;j<Actions[i].Length;j++) {
        int var = Actions[i][j];
        // Removal uses the same 1-based number as the add, so the sign is dropped before removing.
        if(var < 0) actSet.Remove(Math.Abs(var));
        else actSet.Add(var);
      }
    }
    return actSet.Count;
  }

  //**************************************************
  // Returns the step by coefficient fraction
  //**************************************************
  /// <summary>
  /// Returns the specified step index by its coefficient's norm fraction .
  /// </summary>
  /// <param name="frac">
  /// The standard regression coefficients norm fraction of the specified step.
  /// </param>
  /// <returns>
  /// The found step index.
  /// </returns>
  public int GetStepByFraction(double frac) {     
    // One 1-norm per step, measured in the standardized scale (Beta times NormX).
    double[] vFrac = new double[Cols];
    for(int i=0;i<vFrac.Length;i++) {// standard coefficient's 1-norm    
      vFrac[i] = NMathFunctions.AbsSum(this.GetStandardCoefficient(i));
    }    
    // coefficient's normalized 1-norm
    double totalFrac = vFrac[vFrac.Length-1];
    int step = 0;
    for(int i=0;i<vFrac.Length;i++) {
      // The first step meeting the threshold wins. If none does, for example when frac > 1, step
      // keeps its initial value 0.
      if(vFrac[i]>=totalFrac*frac) {
        step = i; break;
      }
    }
    return step;
  }

  //**************************************************
  // Returns the current variable selections   
  // array given its step. 
  //**************************************************  
  /// <summary>
  /// Returns the variables selected on the specified step.
  /// </summary>
  /// <param name="step">
  /// The index of the specified step.
  /// </param>
  /// <returns>
  /// Variables selected on the specified step.
  /// </returns>
  public int[] GetSubsetByStep(int step) {
    // Step 0 has no active variables, so an empty index array is returned.
    if(step == 0) {
      int[] vIndices0 = {};
      return vIndices0;
    }
    // Out-of-range steps clamp to the last column, matching GetVariableNo.
    if(step >= Cols) step = Cols - 1;
    // example: step1: 2  step2: -2   step3: 3
    //          vNo 1  vNo 0 vNo 1
    IntList actList = new IntList();
    for(int i=0;i<step;i++) {
      for(int j=0;j<Actions[i].Length;j++) {
        int var = Actions[i][j];
        // Only a variable currently in the list is removed, so a drop with no prior add leaves the
        // list unchanged.
        if(var < 0) {// 2 is removed          
          int tmpInt = Math.Abs(var)-1; // convert -2 to 2
          if(actList.Contains(tmpInt)) actList.Remove(tmpInt);
        } else actList.Add(var-1);// convert 2 to 2
      }
    }
    // Indices come out in order of entry, not sorted.
    return actList.ToArray();
  }
  
  //**************************************************
  // Returns the current variable selections   
  // array given norm fraction. 
  //**************************************************    
  public int[] GetSubsetByFraction(double frac) {
    // Current step index:
    int curStepIndex = this.GetStepByFraction(frac);
    // obtained the appropriate value of Beta:
    return this.GetSubsetByStep(curStepIndex);    
  }

  //**************************************************
  // Returns the coefficient array given the step. 
  //**************************************************  
  /// <summary>
  /// Returns the coefficient on the specified step.
  /// </summary>
  /// <param name="step">
  /// The index of the specified step.
  /// </param>
  /// <returns>
  /// Coefficient on the specified step.
  /// </returns>
  public DoubleVector GetCoefficient(int step) {
    // Steps beyond the path clamp to the final column. A copy is returned so callers cannot change
    // Beta.
    if(step >= Cols) step = Cols - 1;
    return Beta.Col(step).Clone() as DoubleVector;
  }
  
  //**************************************************
  // Returns the standard coefficient array given the
  // step.
  //**************************************************
  /// <summary>
  /// Returns the original coefficient on the specified step.
  /// </summary>
  /// <param name="step">
  /// The index of the specified step.
  /// </param>
  /// <returns>
  /// Original coefficient on the specified step.
  /// </returns>
  public DoubleVector GetStandardCoefficient(int step) {
    if(step >= Cols) step = Cols - 1;
    // Multiplying by NormX converts the coefficients to the standardized scale used by
    // GetStepByFraction and GetAbsNorm.
    return Beta.Col(step)*NormX;
  }
  

  //**************************************************
  // Returns the coefficient matrix with columns 
  // specified to step. 
  //**************************************************  
  /// <summary>
  /// Returns the coefficients on the specified steps.
  /// </summary>
  /// <param name="steps">
  /// The indices of the specified steps.
  /// </param>
  /// <returns>
  /// Coefficients on the specified steps.
  /// </returns>  
  public DoubleMatrix GetCoefficient(int[] steps) {
    // The steps are used directly as column indices, with no clamping.
    DoubleMatrix tmpBeta 
      = NMath.SubColumns(Beta, new Subset(steps)).Clone()as DoubleMatrix;
    return tmpBeta;
  }
  
  //**************************************************
  // Returns the coefficient matrix with columns 
  // specified by Steps. 
  //**************************************************      
  /// <summary>
  /// Returns the coefficient on the specified step by steps.
  /// </summary>
  /// <param name="steps">
  /// Array of steps.
  /// </param>
  /// <returns>
  /// Coefficients on specified steps.
  /// </returns>
  public DoubleMatrix GetCoefficientByStep(double[] steps) {
    // Steps may be fractional, for example 1.5, and are then interpolated between neighbouring
    // columns. The range is 0 to Cols-1.
    return this.GetCoefficient(new DoubleVector(steps), "Step");
  }
  
  //**************************************************
  // Returns the coefficient matrix with columns 
  // specified by Norms. 
  //**************************************************      
  /// <summary>
  /// Returns the coefficient on the specified step by norms.
  /// </summary>
  /// <param name="norms">
  /// Array of norms.
  /// </param>
  /// <returns>
  /// Coefficients on specified norms.
  /// </returns>
  public DoubleMatrix GetCoefficientByNorm(double[] norms) {
    return this.GetCoefficient(new DoubleVector(norms), "Norm");
  }
  
  //**************************************************
  // Returns the coefficient vector given the   
  // the specified fraction of 1-norm of the 
  // current coefficient against the full fit. 
  //**************************************************  
  /// <summary>
  /// Returns the specified step coefficient by its norm fraction.
  /// </summary>
  /// <param name="frac">
  /// The specified step norm fraction of the full.
  /// </param>
  /// <returns>
  /// The coefficient of specified step.
  /// </returns>  
  public DoubleVector GetCoefficientByFraction(double frac) {
    double[] fracs= new double[1];fracs[0] = frac;
    // A single fraction is wrapped so it shares the matrix path, and the only column is returned.
    return this.GetCoefficientByFraction(fracs).Col(0);    
  }
  
  //**************************************************
  // Returns the coefficient matrix with columns  
  // specified by its norm fraction. 
  //**************************************************    
  /// <summary>
  /// Returns the coefficients on the specified steps by norms' fraction.
  /// </summary>
  /// <param name="fracs">
  /// Array of fractions of norms.
  /// </param>
  /// <returns>
  /// Coefficients on specified norms' fraction.
  /// </returns>    
  public DoubleMatrix GetCoefficientByFraction(double[] fracs) {
    return this.GetCoefficient(new DoubleVector(fracs), "Fraction");
  }
  
  //**************************************************
  // Returns the LinearModel with specified step. 
  // The intercept is calculated from the LAR 
  //**************************************************    
  /// <summary>
  /// Returns the linear regression model on the specified step.
  /// </summary>
  /// <param name="step">
  /// The index of the specified step.
  /// </param>
  /// <returns>
  /// LinearModel on the specified step.
  /// </returns>    
  public LinearModel GetModel(int step) {
    return this.GetModel(this.GetCoefficient(step));
  }

  public LinearModel GetModel(int step, bool lsEstimate) {
    if(lsEstimate) {
      // With lsEstimate, only the variable subset from the path is kept, and an ordinary
      // least-squares fit on those columns replaces the path coefficients.
      Subset sel = new Subset(this.GetSubsetByStep(step));
      LinearRegression lr = new  LinearRegression();
      LRFit fit = lr.Fit(Logger.Debug, mc[SubTableType.SubColumns, sel]);
      return fit.Model;
    } else {
      return this.GetModel(this.GetCoefficient(step));
    }
  }
    
  //**************************************************
  // Returns the array of LinearModel with specified
  // steps. 
  // The intercept is calculated from the LAR 
  //**************************************************    
  /// <summary>
  /// Returns an array of linear regression model according to the specified steps.
  /// </summary>
  /// <param name="steps">
  /// Array of indices of steps.
  /// </param>
  /// <returns>
  /// Array of LinearModel.
  /// </returns>  
  public LinearModel[] GetModels(int[] steps) {
    return this.GetModels(this.GetCoefficient(steps));
  }
  
  //**************************************************
  // Returns the array of LinearModels given the 
  // coefficient matrix. 
  // The intercept is calculated from the LAR 
  //**************************************************    
  public LinearModel[] GetModels(DoubleMatrix coef) {    
    LinearModel[] modelS = new LinearModel[coef.Cols];
    for(int i=0;i<modelS.Length;i++) {
      // Coefficients are on the centered scale, so the intercept restores the means. Example: Mu =
      // 10, coef = [2,1] and MeanX = [3,1] give 10 - 7 = 3.
      double intercept = Mu-NMathFunctions.Dot(coef.Col(i), MeanX);
      modelS[i] = new LinearModel("LAR", mc, intercept, coef.Col(i));
    }
    return modelS;
  }  
  
  //**************************************************
  // Returns the LinearModel given the coefficient 
  // vector. 
  // The intercept is calculated from the LAR 
  //**************************************************    
  /// <summary>
  /// Returns a linear regression model with specified step's coefficients.
  /// </summary>
  /// <param name="coef">
  /// A coefficients of a specified step.
  /// </param>
  /// <returns>
  /// LinearModel with specified step's coefficients.
  /// </returns>
  public LinearModel GetModel(DoubleVector coef) {
    // This uses the same intercept rule as GetModels: Mu minus coef dot MeanX.
    double intercept = Mu-NMathFunctions.Dot(coef, MeanX);    
    return new LinearModel("LAR", mc, intercept, coef);  
  }       

  //**************************************************
  // Returns the LinearModels with specified fraction
  // The intercept is calculated from the LAR 
  //**************************************************    
  /// <summary>
  /// Returns LinearModel by fractions.
  /// </summary>
  /// <param name="fracs">
  /// Array of norm's fraction.
  /// </param>
  /// <returns>
  /// LinearModel by fractions.
  /// </returns>  
  public LinearModel[] GetModelsByFraction(double[] fracs) {
    DoubleMatrix coef = this.GetCoefficientByFraction(fracs);    
    LinearModel[] modelS = new LinearModel[fracs.Length];
    
    for(int i=0;i<modelS.Length;i++) {
      DoubleVector tmpVector = coef.Col(i);
      // Each fraction gets its own intercept from its own interpolated coefficients.
      double intercept = Mu-NMathFunctions.Dot(tmpVector, MeanX);
      modelS[i] = new LinearModel("LAR", mc, intercept, tmpVector);
    }
    return modelS;
  }    
  
  //**************************************************
  // Returns the LinearModels with specified fraction
  // The intercept is calculated from the LAR 
  //**************************************************    
  public LinearModel GetModelByFraction(double frac) {
    double[] fracs = new double[1]; fracs[0] = frac;
    return GetModelsByFraction(fracs)[0];    
  }
  
  public LinearModel GetModelByFraction(double frac, bool lsEstimate) {
    if(lsEstimate) {
      // The subset comes from the step whose norm first reaches frac, not from the interpolated
      // coefficients.
      Subset sel = new Subset(this.GetSubsetByFraction(frac));
      LinearRegression lr = new LinearRegression();
      LRFit fit = lr.Fit(Logger.Debug, mc[SubTableType.SubColumns, sel]);
      return fit.Model;
    }   
    
    double[] fracs = new double[1]; fracs[0] = frac;
    return GetModelsByFraction(fracs)[0];    
  }
  
  
  //**************************************************
  // Returns the best step index according to the Cp
  // statistic.
  //**************************************************
  /// <summary>
  /// Returns the best step index according to the Cp statistic.
  /// </summary>
  /// <returns>
  /// The step index.
  /// </returns>  
  public int GetBestStepByCp() {
    // The index is a column of Beta, so it can be passed straight to GetModel or GetSubsetByStep.
    return NMathFunctions.MinIndex(Cp);
  }
  
  
  //**************************************************
  // Returns the best Cp value using LAR
  //**************************************************
  /// <summary>
  /// Returns the best Cp value using LAR.
  /// </summary>
  /// <returns>
  /// Best Cp value.
  /// </returns>
  public double GetBestCp() {
    return NMathFunctions.MinValue(Cp);
  }  

  //**************************************************
  // Returns the coefficients 1-norm (SUM(|x|)) 
  //**************************************************
  /// <summary>
  /// Returns the original step coefficients' 1-norm.
  /// </summary>
  /// <param name="step">
  /// The spepcified step index.
  /// </param>
  /// <returns>
  /// Original step coefficients' 1-norm.
  /// </returns>
  public double GetAbsNorm(int step) {    
    // The step is used without clamping, so it must be a valid column index. Cloning keeps the
    // in-place scaling below off the stored path.
    DoubleVector tmpVector = Beta.Col(step).Clone() as DoubleVector;
    tmpVector *= NormX;
    
    return NMathFunctions.AbsSum(tmpVector);    
  }
  
  //**************************************************
  // Returns the LAR fitting report 
  //**************************************************
  /// <summary>
  /// Get the report of the LAR fitting.
  /// </summary>
  /// <returns>
  /// A TextData type data.
  /// </returns>
  public TextData GetReportText() {
    TextData report = new TextData();
    
    report.Add("Parameters:");
    report.Add("Type="+this.Type);
    report.Add("Use.Gram="+this.UseGram);
    report.Add("Max.Step="+this.MaxStep);
    
    report.Add("");
    report.Add("Descriptions:");
    report.Add("Variable#="+this.VariableNo);
    report.Add("Obs#="+this.ObsNo);
    report.Add("Y mean="+this.Mu);
    report.Add("X means=" + Functions.ToString(this.MeanX.ToArray(), ", "));
    report.Add("X norms=" + Functions.ToString(NormX.ToArray(), ", "));
    report.Add("First.In=" + Functions.ToString(FirstIn, ", "));
    
    report.Add("");
    report.Add("Action table:");
    report.Add("ActionStrings="+this.GetActionTable());
    
    return report;
  }
  
  //**************************************************
  // Returns the cp statistic, rsq and rss tables
  //**************************************************  
  /// <summary>
  /// Get a summary table of the steps.
  /// </summary>
  /// <returns>
  /// A TableData type data.
  /// </returns>
  public TableData GetSummaryTable() {
    TableData summary = new TableData();
    summary.RowHeader = "Step";
    summary.AddColumn(new TDNumericColumn("R2", R2.ToArray()));
    summary.AddColumn(new TDNumericColumn("RSS", RSS.ToArray()));
    summary.AddColumn(new TDNumericColumn("Cp",Cp.ToArray()));    
    return summary;
  }

  //**************************************************
  // Returns the coefficient matrix from LAR fitting
  //**************************************************  
  /// <summary>
  /// Returns a TableData type of coefficient matrix from LAR fitting.
  /// </summary>
  /// <returns>
  /// A TableData object.
  /// </returns>  
  public TableData GetCoefficientTable() {    
    MatrixData view = new MatrixData(this.Beta,
                        this.GetVariableNames(),
                        Functions.Paste("Step",Functions.Index(1,Beta.Cols)));
    return view.ToTableData();
  }
  
}
}

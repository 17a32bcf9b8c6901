using System;

using ZALTERO;
using ZALTERO.Statistics;
using ZALTERO.Collections;

namespace LorriLio.Design.LineSelection
{
  /// <summary>
  /// Abstract class for search algorithms for CoreSet selection.
  /// </summary>
  public abstract
  class CSSearch
  {

    #region Class Constants
    /// <summary>Marker for simulated annealing search algorithm</summary>
    public static readonly int ANNEANLING_SEARCH = 0;
    /// <summary>Marker for random search algorithm</summary>
    public static readonly int RANDOM_SEARCH = 1;
    /// <summary>Marker for exhaustive search algorithm</summary>
    public static readonly int EXHAUSTIVE_SEARCH = 2;
    /// <summary>Marker for genetic search algorithm</summary>
    public static readonly int GENETIC_SEARCH = 3;
    #endregion

    #region Abstract functions
    /// <summary>
    /// Option for different search algorithms
    /// </summary>
    /// <param name="logger">
    /// Logger that monitors the progress of the search
    /// </param>
    /// <param name="context">
    /// Context contains the setting for CoreSet design
    /// </param>
    /// <param name="repIndex">
    /// index of the current replicate
    /// </param>
    /// <param name="sampleSize">
    /// Sample size of the CoreSet
    /// </param>
    public abstract  
    CSEntry[] Search(ILogger logger, CSContext context, 
      int repIndex, int sampleSize);
    
    private  
    CSCache cache;    
    #endregion

    #region Different search algorithms
    /// <summary>
    /// Perform a search on CoreSet design according to given context.
    /// It searches on all available criteria with no acceptance criteria. 
    /// The algorithm will call Search to search according to different 
    /// core selection strategies.
    /// </summary>
    /// <param name="logger">
    /// Reporting search progress.
    /// </param>
    /// <param name="context">
    /// context
    /// </param>
    /// <returns>
    /// Data table for search results
    /// </returns>
    public 
    static CSResult PerformSearch(ILogger logger, CSContext context)
    {
      // context.Method selects the algorithm using the integer constants above. Any other value
      // throws.
      if (context.Method == ANNEANLING_SEARCH)
        return (new CSAnnealingSearch().Search(logger, context));        
      else if (context.Method == RANDOM_SEARCH)
        return (new CSRandomSearch().Search(logger, context)); 
      else if (context.Method == EXHAUSTIVE_SEARCH)
        return (new CSExhaustiveSearch().Search(logger, context));                
      else if (context.Method == GENETIC_SEARCH)
        return (new CSGeneticSearch().Search(logger, context));               
      else 
        throw new System.NotSupportedException("Method not supported!");  
    }

    /// <summary>
    /// A decremental search to reduce the core set size until the minimal size is reached, 
    /// or the acceptance criterion on core/minimal set size is reached on core/minimal set size
    /// </summary>
    /// <param name="logger">
    /// Logger that logs the process of dropping lines
    /// </param>
    /// <param name="labels">
    /// CoreSet labels with 1-1 corresponding to CoreSet lines
    /// </param>
    /// <param name="minSize">
    /// Minmal core set size desired
    /// </param>
    /// <param name="major">
    /// Objective criterion: high value is desirable
    /// </param>
    /// <param name="conserved">
    /// Set of indices of lines to conserve
    /// </param>
    /// <param name="excluded">
    /// Set of indices of lines to exclude
    /// </param>
    /// <param name="minimal">
    /// On output, will be set to the set of indices of lines in the minimal set 
    /// if the operation is successful
    /// </param> 
    /// <returns>Search results</returns>
    public static 
    TableData DecrementalSearch(ILogger logger, string[] labels, int minSize, CSCriterion major,
      int[] conserved, int[] excluded, out int[] minimal)
    {
      int sampleSize = labels.Length;
      // At least minSize+1 lines outside the conserved set are needed, or there would be nothing
      // to drop.
      if ((sampleSize - conserved.Length) <= minSize)
        throw new PGException("CSSearch", "DecrementalSearch", 
          "Invalid sample size for DecrementalSearch!");

      int[] currentSet = Functions.Index(sampleSize);
      double currentValue = major.GetValue(currentSet);
      
      // keep track of the current set with Setype
      Set outSet = new Set(currentSet, SetType.SortedSet);
      TableData outTable = new TableData();     
      outTable.AddColumn(new TDNumericColumn("Size"));
      outTable.AddColumn(new TDStringColumn("Dropped"));
      TDNumericColumn nurc = new TDNumericColumn(major.Name);
      nurc.FloatPrecision = 4;
      outTable.AddColumn(nurc);
      // The first row records the full sample with nothing dropped.
      outTable.AddRow(new object[] {sampleSize, "-None-", major.GetValue(Functions.Index(sampleSize))});      
      
      // keep track of the current set size, which is 
      // the size of all possible samples, minus the 
      // convervation set, minues the number of lines dropped
      Set set = new Set(Functions.Index(sampleSize), SetType.SortedSet);
      
      // reduce candidate set size by removing conservation set
      for (int j=0;j<conserved.Length;j++)
        set.Remove(conserved[j]);                      

      // move excluded into where they should be
      for (int j=0;j<excluded.Length;j++)
      {
        // remove jth from outSet so that it would not be reported as removed
        outSet.Remove(excluded[j]); 

        // remove jth from candidate set
        set.Remove(excluded[j]);
        double val = major.GetValue(Functions.CopyToIntArray(set.Keys));

        logger.WriteLine("Drop:"+labels[excluded[j]]+". Sample size="+(set.Count+conserved.Length)+". Current value = "+Functions.ToString(val)+".");
        outTable.AddRow(new object[] {conserved.Length+set.Count, labels[excluded[j]], val});
      }

      // Greedy backward elimination: each round drops the line whose removal leaves the highest
      // criterion value. It stops when max(minSize,1) candidates remain, not counting conserved
      // lines.
      while (set.Count > Math.Max(minSize, 1))
      {
        // find the least valuable line to remove
        int toBeRmved = -1;
        double maxVal = Double.NegativeInfinity;
        // Each round scores every candidate, so one round costs set.Count criterion evaluations.
        foreach(int jset in set.Keys)      
        {
          Set subset = set.Clone() as Set;
          subset.Remove(jset);
          double val = major.GetValue(Functions.CopyToIntArray(subset.Keys));
          if (val > maxVal) 
          { maxVal = val; toBeRmved = jset; }
        }

        // when a valuable line rmed, then reflect it's because of the original criterion
        // because this is only when the subset size reached minsize
        if (maxVal >= currentValue) outSet.Remove(toBeRmved);

        set.Remove(toBeRmved);
       
        logger.WriteLine("Drop:"+labels[toBeRmved]+". Sample size="+(conserved.Length+set.Count)+". Current value = "+Functions.ToString(maxVal)+".");
        outTable.AddRow(outTable.Rows+1, new object[] {conserved.Length+set.Count, labels[toBeRmved], maxVal});
      }   
      minimal = Functions.CopyToIntArray(outSet.Keys);     
      return outTable;
    }

    /// <summary>
    /// Do an iterative search, which is essentially a 2 steps 
    /// simulated annealing process.  With a greedy first step 
    /// to improve the major criterion, and a second step to 
    /// flip the two lines only if it improves the second criterion
    /// without hurting the first criterion.  The process is 
    /// carried out until there is no further improvement
    /// on the nonNative evaluation.
    /// </summary>
    /// <param name="logger">Reports search progress</param>
    /// <param name="sampleSize">Size of sample</param>
    /// <param name="coresetSize">Size of coreset</param>
    /// <param name="conserved">Conserved lines</param>
    /// <param name="excluded">Excluded lines</param>
    /// <param name="major">Major selection criterion</param>
    /// <param name="convergenceNumber">Number of acceptable repeated value on nonNative</param>
    /// <param name="maxValue">Maximum value obtained on output</param>
    /// <param name="evNo">Number of evaluations performed</param>
    public static 
    int[] IterativeSearch(ILogger logger, int sampleSize, int coresetSize, 
      int[] conserved, int[] excluded, CSCriterion major, 
      int convergenceNumber, out double maxValue, out int evNo)
    {
      // evaluation number.
      evNo = 0;

      // sample of all
      int[] sample = Functions.Index(sampleSize);

      // two sets, one included in the eventual coreset 
      Set coreSet = new Set(SetType.SortedSet);
      // the other not included in it
      Set setComp = new Set(SetType.SortedSet);      
      setComp.AddRange(sample);

      // move the excluded from on in set to the other off set.
      for (int j=0;j<excluded.Length;j++)
        setComp.Remove(excluded[j]);

      // conserved lines are added directly, so keep them out of the random draw
      for (int j=0;j<conserved.Length;j++)
        setComp.Remove(conserved[j]);

      // generate a random sample of size coresetSize outside of the conserved 
      Bootstrap boot = new Bootstrap(Functions.CopyToIntArray(setComp.Keys));
      boot.WithReplacement = false;
      // Conserved lines are added directly, so only coresetSize - conserved.Length lines are drawn
      // at random, without replacement.
      boot.SampleSize = (coresetSize - conserved.Length);
      int[] rest = boot.Next();      
      coreSet.AddRange(conserved);
      coreSet.AddRange(rest);      
      foreach (int j in coreSet.Keys)
        setComp.Remove(j);

      // initial sample with the conserved and the random lines
      double currentValue1 = major.GetValue(Functions.CopyToIntArray(coreSet.Keys));

      // loop until convergence is not obtained after N(convergenceNumber) tries
      int convergence = 0;
      double bestValue = currentValue1;
      int kth = 0;
      // Each iteration swaps one line out and one line in. The search ends after convergenceNumber
      // iterations in a row whose best value equals the previous one exactly.
      while (convergence < convergenceNumber)
      {
        // step 1: remove best and add worst, repeatedly until double 
        //         convergenceNumber time no progress was made
        // remove the best out and add the worst to reduce the first loss function as much as possible
        double best1 = Double.NegativeInfinity;
        int removed = -1;
        // The line whose removal keeps the criterion highest is taken out. Conserved lines are
        // never candidates.
        foreach (int j in coreSet.Keys)
        {
          if (Array.IndexOf(conserved, j) >= 0) continue;
          Set local = coreSet.Clone() as Set;
          local.Remove(j);
          double val1 = major.GetValue(Functions.CopyToIntArray(local.Keys));
          // evNo counts every criterion evaluation, from both the removal and the addition passes.
          evNo++;
          if (val1 > best1) { best1 = val1; removed=j; }
        }
        if (removed < 0) break;
        coreSet.Remove(removed);
        setComp.Add(removed);          

        // then add the line that gives the max value
        best1 = Double.NegativeInfinity;
        int added = -1;
        // The line just removed is back in setComp, so it can be chosen again. In that case the
        // swap changes nothing.
        foreach (int j in setComp.Keys)
        {
          Set local = coreSet.Clone() as Set;
          local.Add(j);
          double val1 = major.GetValue(Functions.CopyToIntArray(local.Keys));
          evNo++;
          if (val1 > best1) { best1 = val1; added=j; }
        }
        coreSet.Add(added);          
        setComp.Remove(added);

        currentValue1 = best1;
        logger.WriteLine("Iteration step#"+(++kth)+". Best so far =" + currentValue1 +".");

        // decide if convergence is reached
        if (currentValue1 == bestValue)
        {
          convergence++;
        }
        else
        {
          convergence = 0;
          bestValue = currentValue1;
        }  
      }
           
      maxValue = bestValue;
      return Functions.CopyToIntArray(coreSet.Keys);
    }
    #endregion
  

    protected CSSearch(){}

    /// <summary>
    /// Inialize this search with cache size and sample size
    /// </summary>
    /// <param name="cacheSize">
    /// the number of best candidates kept at any time in the search
    /// </param>
    /// <param name="sampleSize">
    /// sample size for CoreSet
    /// </param>
    protected
    void InitSearch(int cacheSize, int sampleSize)
    {      
      // Must be called before BestValue, AddToCache or GenerateEntrys, because those use cache.
      cache = new CSCache(cacheSize, sampleSize);
    }


    /// <summary>
    /// Best value achieved by current search on the primary criteria.
    /// </summary>
    public
    double BestValue { get { return cache.BestValue; } }

    /// <summary>
    /// Add an array and it's current value to the cache
    /// </summary>
    /// <param name="array">
    /// Array to be added to the cache
    /// </param>
    /// <param name="currentValue">
    /// Current value of the array
    /// </param>
    protected 
    void AddToCache(int[] array, double currentValue)
    {      
      cache.Add(array, currentValue);
    }

    /// <summary>
    /// Generate entrys each with the given criterion values at the end.
    /// CSCach performs the calculation.
    /// </summary>
    /// <param name="repIndex">
    /// Index for this replication
    /// </param>
    /// <param name="crs">
    /// Array of criterion to calculate
    /// </param>
    /// <param name="evalNo">
    /// Number of evaluations performed to get this solution
    /// </param>
    protected 
    CSEntry[] GenerateEntrys(int repIndex, CSCriterion[] crs, int evalNo)
    {
      return cache.GenerateEntrys(repIndex, crs, evalNo);
    }


    /// <summary>
    /// The wrapper function that managges the logging and repeating of every search method 
    /// provided in the members.  Each search method(i.e. each option) would call 
    /// this function to record output.  It simply repeatedly call Search(...).
    /// </summary>
    protected CSResult Search(ILogger logger, CSContext context)
    {
      // Runs one search for each replicate and each core set size, giving ReplicateNo *
      // CoreSetSizeList.Length calls, and collects every entry.
      logger.WriteLine("Job:"+context.JobName+" started.");
      CSResult data = new CSResult(context.ReportLabels, context.Labels);

      for (int j=0;j<context.ReplicateNo;j++)
      {
        for (int k=0;k<context.CoreSetSizeList.Length;k++)
        {
          logger.WriteLine("Rep#=" + (j+1) + ", SampleSize=" + context.CoreSetSizeList[k]);
          CSEntry[] entrys = Search(logger, context, j, context.CoreSetSizeList[k]);
          data.AddEntryRange(entrys);
        }
      } 

      logger.WriteLine("Job:"+context.JobName+" finished.");
      return data;
    }
  }
}

using System;
using System.Text;

namespace CenterSpace.NMath.Core
{
  #region Histogram

  /// <summary>
  /// Represents a histogram.
  /// </summary>
  public partial class Histogram
  {
    #region Public Constructors

    /// <summary>
    /// Constructs a histogram with <paramref name="numBins"/> using the range
    /// <paramref name="minValue"/> to <paramref name="maxValue"/>. The bin
    /// boundaries are evenly spaced.
    /// </summary>
    /// <param name="numBins">Number of histogram bins.</param>
    /// <param name="minValue">Minimum value.</param>
    /// <param name="maxValue">Maximum value.</param>
    public Histogram( int numBins, double minValue, double maxValue )
    {
      // Range of data known

      if ( maxValue == minValue )
        throw new InvalidBinBdryException( "Maximum and minimum values are equal" );

      // numBins must be at least 1: with 0 the first-bin assignment in CalcBinBoundaries indexes
      // bins_[0] and throws.
      counts_ = new int[numBins];
      bins_ = new Interval[numBins];

      // Reversed limits are swapped, so a call with 5 and 0 builds the same bins as a call with 0
      // and 5.
      if ( maxValue > minValue ) // correct order
        CalcBinBoundaries( numBins, minValue, maxValue );
      else // incorrect order, swap
        CalcBinBoundaries( numBins, maxValue, minValue );

      CheckBinBoundaries( bins_ );
    }

    /// <summary>
    /// Constructs a histogram with <paramref name="numBins"/> bins using
    /// data from <paramref name="data"/>. The bin boundaries are evenly
    /// spaced.
    /// </summary>
    /// <param name="numBins">Number of histogram bins.</param>
    /// <param name="data">A vector of data.</param>
    public Histogram( int numBins, DoubleVector data )
    {
      // need to sort data
      DoubleVector localData = NMathFunctions.Sort( data );

      // Range of data known
      counts_ = new int[numBins];
      // CalcBinBoundaries replaces this array, so this allocation only matters as a placeholder.
      bins_ = new Interval[numBins];

      // After sorting, the first and last elements are the data minimum and maximum, so every
      // value falls in a bin. Empty data throws here, and all-equal data makes bins with equal
      // endpoints, which CheckBinBoundaries rejects unless there is a single bin.
      CalcBinBoundaries( numBins, localData[0], localData[data.Length - 1] );
      CheckBinBoundaries( bins_ );

      // Add data
      AddSortedData( localData );
      total_ += localData.Length;
    }

    /// <summary>
    /// Constructs a histogram with bins <paramref name="bins"/>.
    /// </summary>
    /// <param name="bins">The bins of the histogram.</param>
    public Histogram( Interval[] bins )
    {
      // The caller's array is kept by reference and not copied, so changing it later changes this
      // histogram's bins.
      counts_ = new int[bins.Length];

      bins_ = bins;

      CheckBinBoundaries( bins_ );
    }

    /// <summary>
    /// Constructs a histogram with bins from the boundaries
    /// <paramref name="binBoundaries"/>. The bins are closed on the left and
    /// open on the right except for the last: closed on both sides.
    /// </summary>
    /// <param name="binBoundaries">Bin boundaries.</param>
    public Histogram( DoubleVector binBoundaries )
    {
      // N boundaries make N-1 bins. For example, boundaries 0, 1, 2 give [0,1) and [1,2].
      bins_ = new Interval[binBoundaries.Length - 1];

      for ( int i = 0; i < bins_.Length; i++ )
      {
        // last bin closed, others closed-open
        Interval.Type type;
        if ( i == bins_.Length - 1 )
          type = Interval.Type.Closed;
        else
          type = Interval.Type.ClosedOpen;

        bins_[i] = new Interval( binBoundaries[i], binBoundaries[i + 1], type );
      }

      CheckBinBoundaries( bins_ );

      // Counts are allocated only after the check passes; total_ stays at 0.
      counts_ = new int[binBoundaries.Length - 1];
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Histogram bins.
    /// </summary>
    public Interval[] Bins
    {
      get { return bins_; }
    }

    /// <summary>
    /// Histogram bin counts.
    /// </summary>
    public int[] Counts
    {
      get { return counts_; }
    }

    /// <summary>
    /// Number of histogram bins.
    /// </summary>
    public int NumBins
    {
      // Uses counts_.Length, which always equals bins_.Length in every constructor shown.
      get { return counts_.Length; }
    }

    /// <summary>
    /// Number of data smaller than smallest bin.
    /// </summary>
    public int NumSmaller
    {
      get { return numSmaller_; }
    }

    /// <summary>
    /// Number of data larger than largest bin.
    /// </summary>
    public int NumLarger
    {
      get { return numLarger_; }
    }

    /// <summary>
    /// Total amount of data in histogram.
    /// </summary>
    public int Total
    {
      get { return total_; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// String representation of histogram.
    /// </summary>
    /// <returns>A string representing the histogram.</returns>
    public override string ToString()
    {
      StringBuilder s = new StringBuilder();

      // Number smaller
      if ( numSmaller_ > 0 )
        s.AppendFormat( "Number smaller: {0}\n", numSmaller_ );

      // Each bin
      for ( int i = 0; i < counts_.Length; i++ )
      {
        s.AppendFormat( "{0}: {1}", bins_[i].ToString(), counts_[i] );
        s.Append( "\n" );
      }

      // Number larger
      if ( numLarger_ > 0 )
        s.AppendFormat( "Number larger: {0}\n", numLarger_ );

      return s.ToString();
    }

    /// <summary>
    /// Stem and leaf display of a histogram.
    /// </summary>
    /// <returns>A stem and leaf-style string representing the histogram.
    /// </returns>
    public string StemLeaf()
    {
      StringBuilder s = new StringBuilder();

      // Number smaller
      if ( numSmaller_ > 0 )
        s.AppendFormat( "Number smaller: {0}\n", numSmaller_ );

      // Each bin
      for ( int i = 0; i < counts_.Length; i++ )
      {
        s.AppendFormat( "{0} ", bins_[i].ToString() );
        // Each bin prints count-1 stars followed by the count, so a count of 3 prints "**3". An
        // empty bin prints nothing after its label.
        for ( int j = 0; j < counts_[i]; j++ )
          if ( j < counts_[i] - 1 )
            s.Append( '*' );
          else
            s.Append( counts_[i] );
        s.Append( '\n' );
      }
      // Number larger
      if ( numLarger_ > 0 )
        s.AppendFormat( "Number larger: {0}\n", numLarger_ );

      return s.ToString();
    }

    /// <summary>
    /// Returns the value of bin <paramref name="binNumber"/>
    /// </summary>
    /// <param name="binNumber">Bin number.</param>
    /// <returns>The value in bin <paramref name="binNumber"/>.</returns>
    public int Count( int binNumber )
    {
      return counts_[binNumber];
    }

    /// <summary>
    /// Adds data <paramref name="data"/> to histogram.
    /// </summary>
    /// <param name="data">A vector of data.</param>
    public void AddData( DoubleVector data )
    {
      // sort data
      AddSortedData( NMathFunctions.Sort( data ) );
      // total_ includes values that fall outside every bin, because it counts all of data.Length.
      total_ += data.Length;
    }

    /// <summary>
    /// Resets histogram bin counts to zero.
    /// </summary>
    public void Reset()
    {
      // Bins are kept and only the counters are cleared, so the same bins can be reused for new
      // data.
      numSmaller_ = 0;
      numLarger_ = 0;
      total_ = 0;
      for ( int i = 0; i < counts_.Length; i++ )
        counts_[i] = 0;
    }

    #endregion

    #region Private Methods

    private void CalcBinBoundaries(
      int numBins,
      double minValue,
      double maxValue )
    {
      bins_ = new Interval[numBins];
      // Bins have equal width. For example, range 0..10 with 4 bins gives a width of 2.5.
      double binRange = ( maxValue - minValue ) / numBins;

      bins_[0] = new Interval( minValue, minValue + binRange,
        Interval.Type.ClosedOpen );

      int i;
      // Each bin starts at the previous bin's Max, so there are no gaps and rounding error cannot
      // open a seam.
      for ( i = 1; i < bins_.Length - 1; i++ )
      {
        double currMin = bins_[i - 1].Max;
        bins_[i] = new Interval( currMin, currMin + binRange,
          Interval.Type.ClosedOpen );
      }
      // The last bin ends exactly at maxValue and is closed, so the maximum value is counted
      // instead of falling outside. A single bin is that last bin, from minValue.
      bins_[numBins - 1] = new Interval( numBins > 1 ? bins_[numBins - 2].Max : minValue, maxValue,
        Interval.Type.Closed );
    }

    private void CheckBinBoundaries( Interval[] bins )
    {
      bool leftOpen;
      bool rightOpen;
      // Only neighbouring pairs are checked, so a single bin is never validated and an empty array
      // passes.
      for ( int i = 0; i < bins.Length - 1; i++ )
      {
        // adjacent ends must be one open and one closed
        if ( bins[i].IntervalType == Interval.Type.Open ||
          bins[i].IntervalType == Interval.Type.ClosedOpen )
          leftOpen = true;
        else
          leftOpen = false;

        if ( bins[i + 1].IntervalType == Interval.Type.Open ||
          bins[i + 1].IntervalType == Interval.Type.OpenClosed )
          rightOpen = true;
        else
          rightOpen = false;


        // A shared endpoint must belong to exactly one bin: a left-closed bin following a
        // right-closed bin, or open next to open, is rejected.
        if ( ( leftOpen && rightOpen ) ||
          ( !leftOpen && !rightOpen ) )
        {
          string msg = string.Format(
            "Bin boundary {0} and bin boundary {1} overlap.",
            bins[i].Max,
            bins[i + 1].Min );
          throw new InvalidBinBdryException( msg );
        }

        // Equal touching endpoints are allowed; a gap between bins is also allowed.
        if ( bins[i].Max > bins[i + 1].Min )
        {
          string msg = string.Format(
            "Bin boundary {0} is > bin boundary {1}",
            bins[i].Max,
            bins[i + 1].Min );
          throw new InvalidBinBdryException( msg );
        }

        if ( bins[i].Min == bins[i].Max ||
          bins[i + 1].Min == bins[i + 1].Max )
          throw new InvalidBinBdryException( "Bin has equal endpoints" );
      }
    }

    #endregion

    #region Private Fields

    Interval[] bins_;
    int[] counts_;
    int total_ = 0;
    int numSmaller_ = 0;
    int numLarger_ = 0;

    #endregion
  }
  #endregion
}

using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Represents a real interval.
  /// </summary>
  public class Interval : ICloneable
  {
    #region Enumerations

    /// <summary>
    /// Possible interval types.
    /// </summary>
    public enum Type {
      /// <summary>Interval is open, end points not included.</summary>
      Open,
      /// <summary>Interval is closed, including end values.</summary>
      Closed,
      /// <summary>Interval includes end point on right.</summary>
      OpenClosed,
      /// <summary>Interval includes end point on left.</summary>
      ClosedOpen };

    #endregion

    #region Public Constructors

    /// <summary>
    /// Constructs an open interval (exclusive of end points) from 0 to 1.
    /// </summary>
    /// <returns>An Interval.</returns>
    public Interval()
    {
    }

    /// <summary>
    /// Constructs an interval from <paramref name="min"/> to
    /// <paramref name="max"/>, of type <paramref name="type"/>.
    /// </summary>
    /// <param name="min">Minimum value.</param>
    /// <param name="max">Maximum value.</param>
    /// <param name="type">Interval type.</param>
    /// <returns>An Interval.</returns>
    public Interval( double min, double max, Type type )
    {
      // The endpoints are stored in order regardless of argument order, so Min is never greater
      // than Max.
      min_ = (min < max) ? min : max;
      // With equal inputs min_ equals min, so max_ gets max and both hold the same value.
      max_ = (min_ == min) ? max : min;
      intervalType_ = type;
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Specifies how a double value should be converted to a string.
    /// </summary>
    /// <remarks>If unset, "E4" format string is used.</remarks> 
    public static string NumberFormatString
    {
      get { return numberFormatString_; }
      set { numberFormatString_ = value; }
    }

    /// <summary>
    /// Minimum value.
    /// </summary>
    public double Min
    {
      get { return min_; }
    }

    /// <summary>
    /// Maximum value.
    /// </summary>
    public double Max
    {
      get { return max_; }
    }

    /// <summary>
    /// Interval type.
    /// </summary>
    public Type IntervalType
    {
      get { return intervalType_; }
      // The type can change after construction, which alters IsIn and equality; Histogram only
      // checks the types when it is built.
      set { intervalType_ = value; }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Returns true if x is in the interval.
    /// </summary>
    /// <param name="x">A real number</param>
    /// <returns>True if <paramref name="x"/> is in the interval,
    /// otherwise false.</returns>
    public bool IsIn( double x )
    {
      switch ( intervalType_ )
      {
        case Type.Open:
          // NaN fails every comparison, so it is never in any interval.
          return (x > min_) && ( x < max_ );

        case Type.Closed:
          return (x >= min_) && ( x <= max_ );

        case Type.OpenClosed:
          return (x > min_) && ( x <= max_ );

        case Type.ClosedOpen:
          return ( x >= min_ ) && ( x < max_ );
      }

      // Reached only for values outside the defined enum members.
      return false;
    }

    /// <summary>
    /// Sets the end points of the interval to <paramref name="min"/> and
    /// <paramref name="max"/>
    /// </summary>
    /// <param name="min">Minimum interval value.</param>
    /// <param name="max">Maximum interval value.</param>
    public void SetEndPoints( double min, double max )
    {
      min_ = (min < max) ? min : max;
      max_ = (min_ == min) ? max : min;
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
      char minChar, maxChar;

      switch ( intervalType_ )
      {
        case Type.Open:
          minChar = '(';
          maxChar = ')';
          break;

        case Type.Closed:
          minChar = '[';
          maxChar = ']';
          break;

        case Type.OpenClosed:
          minChar = '(';
          maxChar = ']';
          break;

        case Type.ClosedOpen:
          minChar = '[';
          maxChar = ')';
          break;

        default:
          minChar = '(';
          maxChar = ')';
          break;
      }

      return string.Format( "{0}{1}, {2}{3}", minChar,
                            min_.ToString(numberFormatString_),
                            max_.ToString(numberFormatString_),
                            maxChar );
    }
    #endregion

    #region IClonable Methods

    /// <summary>
    /// Calls the copy constructor.
    /// </summary>
    /// <returns>
    /// An object of type <see cref=" Interval"/>.
    /// </returns> 
    public object Clone()
    {
      return new Interval( min_, max_, intervalType_ );
    }

    #endregion

    #region Operators

    /// <summary>
    /// Returns true if interval <paramref name="a"/> equals interval
    /// <paramref name="b"/>.
    /// </summary>
    /// <param name="a">An interval.</param>
    /// <param name="b">An interval.</param>
    /// <returns>True if intervals are "equal", false otherwise.</returns>
    public static bool operator == ( Interval a, Interval b )
    {
      // A null left operand is checked first so that a.Equals is never called on null; null equals
      // only null.
      if ( Object.ReferenceEquals( a, null ) )
        return Object.ReferenceEquals( b, null );

      return a.Equals( b );
    }

    /// <summary>
    /// Returns true if interval <paramref name="a"/> does not equal interval
    /// <paramref name="b"/>.
    /// </summary>
    /// <param name="a">An interval.</param>
    /// <param name="b">An interval.</param>
    /// <returns>True if intervals are "unequal", false otherwise.</returns>
    public static bool operator != ( Interval a, Interval b )
    {
      return !( a == b );
    }
    #endregion

    #region Object overrides

    /// <summary>
    /// Returns true if this interval equals <code>
    /// <paramref name="o"/></code>
    /// </summary>
    /// <param name="o">The object to compare with this interval.</param>
    /// <returns>True if the interval and <code>
    /// <paramref name="o"/></code>are equal.</returns>
    public override bool Equals( object o )
    {
      // Exact type match: an Interval never equals an instance of a subclass, even with the same
      // fields.
      if ( o == null || o.GetType() != this.GetType() )
        return false;

      Interval r = (Interval)o;
      // The endpoints are compared exactly as doubles, with no tolerance.
      return
        r.Min == min_ &&
        r.Max == max_ &&
        r.IntervalType == intervalType_;
    }

    /// <summary>
    /// Returns the hashcode for this Interval.
    /// </summary>
    /// <returns>The hashcode for this Interval.</returns>
    public override int GetHashCode()
    {
      int hashCode = 1;

      hashCode = hashCode ^ min_.GetHashCode();
      hashCode = hashCode ^ max_.GetHashCode();
      // Uses the same three fields as Equals, so equal intervals get equal hash codes.
      hashCode = hashCode ^ (int)intervalType_;

      return hashCode;
    }
    #endregion

    #region Private Fields

    private double min_ = 0;
    private double max_ = 1;
    private Type intervalType_ = Type.Open;

    private static string numberFormatString_ = "E4";

    #endregion
  }
}

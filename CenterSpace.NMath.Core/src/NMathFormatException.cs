using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{

  /// <summary>
  /// Thrown when reading or writing fails due to unexpected or invalid formatting.
  /// </summary>
  public class NMathFormatException : NMathException
  {
    /// <summary>
    /// Constructor for NMathFormatException.
    /// </summary>
    public NMathFormatException()
      : base()
    { }

    /// <summary>
    /// Constructor for NMathFormatException.
    /// </summary>
    /// <param name="info">Serialization information.</param>
    /// <param name="context">Streaming context.</param>
    /// <returns>NMathFormatException</returns>
    protected NMathFormatException( SerializationInfo info, StreamingContext context )
      : base( info, context )
    { }

    /// <summary>
    /// Constructor for NMathFormatException that takes a string message.
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <returns>NMathFormatException</returns>
    public NMathFormatException( string s )
      : base( s )
    { }

    /// <summary>
    /// Constructor for NMathFormatException
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <param name="e">The precipitating exception.</param>
    /// <returns>NMathFormatException</returns>
    public NMathFormatException( string s, System.Exception e )
      : base( s, e )
    { }
  }
}

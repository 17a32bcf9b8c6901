using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Base NMath exception class.
  /// </summary>
  public class NMathException : System.ApplicationException
  {
    /// <summary>
    /// Constructor for NMathException
    /// </summary>
    public NMathException()
      : base()
    { }

    /// <summary>
    /// Constructor for NMathException that takes a string message.
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <returns>NMathException</returns>
    public NMathException( string s )
      : base( s )
    { }


    /// <summary>
    /// Constructor for NMathException.
    /// </summary>
    /// <param name="info">Serialization information.</param>
    /// <param name="context">Streaming context.</param>
    /// <returns>NMathException</returns>
    protected NMathException( SerializationInfo info, StreamingContext context )
      : base( info, context )
    { }

    /// <summary>
    /// Constructor for NMathException
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <param name="e">The precipitating exception.</param>
    /// <returns>NMathException</returns>
    public NMathException( string s, System.Exception e )
      : base( s, e )
    { }
  }

  /// <summary>
  /// Thrown when an invalid argument is encountered.
  /// </summary>
  public class InvalidArgumentException : NMathException
  {
    /// <summary>
    /// Constructor for InvalidArgumentException.
    /// </summary>
    public InvalidArgumentException()
      : base()
    { }

    /// <summary>
    /// Constructor for InvalidArgumentException that takes a string message.
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <returns>InvalidArgumentException</returns>
    public InvalidArgumentException( string s )
      : base( s )
    { }

    /// <summary>
    /// Constructor for InvalidArgumentException.
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <param name="e">The precipitating exception.</param>
    /// <returns>InvalidArgumentException</returns>
    public InvalidArgumentException( string s, System.Exception e )
      : base( s, e )
    { }

    /// <summary>
    /// Constructor for InvalidArgumentException that describes the
    /// dimensions of the offending matrix.
    /// </summary>
    /// <param name="operation">Name of the operation.</param>
    /// <param name="rows">Number of rows found.</param>
    /// <param name="cols">Number of columns found.</param>
    public InvalidArgumentException( string operation, int rows, int cols )
      : base( string.Format( "{0} requires a square matrix. Found dimensions {1}x{2}", operation, rows, cols ) )
    { }

    /// <summary>
    /// Constructor for InvalidArgumentException.
    /// </summary>
    /// <param name="info">Serialization information.</param>
    /// <param name="context">Streaming context.</param>
    /// <returns>InvalidArgumentException</returns>
    protected InvalidArgumentException( SerializationInfo info, StreamingContext context )
      : base( info, context )
    { }
  }

  /// <summary>
  /// Thrown when an invalid bin boundary is encountered in a histogram.
  /// <seealso cref="Histogram"/>
  /// </summary>
  public class InvalidBinBdryException : NMathException
  {
    /// <summary>
    /// Constructor for InvalidBinBdryException.
    /// </summary>
    public InvalidBinBdryException()
      : base()
    { }

    /// <summary>
    /// Constructor for InvalidBinBdryException that takes a string message.
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <returns>InvalidBinBdryException</returns>
    public InvalidBinBdryException( string s )
      : base( s )
    { }

    /// <summary>
    /// Constructor for InvalidBinBdryException.
    /// </summary>
    /// <param name="info">Serialization information.</param>
    /// <param name="context">Streaming context.</param>
    /// <returns>InvalidBinBdryException</returns>
    protected InvalidBinBdryException( SerializationInfo info, StreamingContext context )
      : base( info, context )
    { }

    /// <summary>
    /// Constructor for InvalidBinBdryException
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <param name="e">The precipitating exception.</param>
    /// <returns>InvalidBinBdryException</returns>
    public InvalidBinBdryException( string s, System.Exception e )
      : base( s, e )
    { }
  }

  /// <summary>
  /// Thrown when a matrix is required to be square, but is not.
  /// </summary>
  public class MatrixNotSquareException : NMathException
  {
    /// <summary>
    /// Constructor for MatrixNotSquareException.
    /// </summary>
    public MatrixNotSquareException()
      : base()
    { }

    /// <summary>
    /// Constructor for MatrixNotSquareException that takes a string message.
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <returns>MatrixNotSquareException</returns>
    public MatrixNotSquareException( string s )
      : base( s )
    { }

    /// <summary>
    /// Constructor for MatrixNotSquareException.
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <param name="e">The precipitating exception.</param>
    /// <returns>MatrixNotSquareException</returns>
    public MatrixNotSquareException( string s, System.Exception e )
      : base( s, e )
    { }

    /// <summary>
    /// Constructor for MatrixNotSquareException that describes the
    /// dimensions of the offending matrix.
    /// </summary>
    /// <param name="operation">Name of the operation.</param>
    /// <param name="rows">Number of rows found.</param>
    /// <param name="cols">Number of columns found.</param>
    public MatrixNotSquareException( string operation, int rows, int cols )
      : base( string.Format( "{0} requires a square matrix. Found dimensions {1}x{2}", operation, rows, cols ) )
    { }

    /// <summary>
    /// Constructor for MatrixNotSquareException.
    /// </summary>
    /// <param name="info">Serialization information.</param>
    /// <param name="context">Streaming context.</param>
    /// <returns>MatrixNotSquareException</returns>
    protected MatrixNotSquareException( SerializationInfo info, StreamingContext context )
      : base( info, context )
    { }
  }

  /// <summary>
  /// Thrown when an argument with incompatible dimensions is encountered.
  /// </summary>
  public class MismatchedSizeException : NMathException
  {
    /// <summary>
    /// Constructor for MismatchedSizeException.
    /// </summary>
    public MismatchedSizeException()
      : base()
    { }

    /// <summary>
    /// Constructor for MismatchedSizeException that takes a string message.
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <returns>MismatchedSizeException</returns>
    public MismatchedSizeException( string s )
      : base( s )
    { }

    /// <summary>
    /// Constructor for MismatchedSizeException.
    /// </summary>
    /// <param name="s">Exception description.</param>
    /// <param name="e">The precipitating exception.</param>
    /// <returns>MismatchedSizeException</returns>
    public MismatchedSizeException( string s, System.Exception e )
      : base( s, e )
    { }

    /// <summary>
    /// Constructor for MismatchedSizeException that describes two
    /// operand lengths.
    /// </summary>
    /// <param name="operation">Name of the operation.</param>
    /// <param name="len1">Length of the first operand.</param>
    /// <param name="len2">Length of the second operand.</param>
    public MismatchedSizeException( string operation, int len1, int len2 )
      : base( string.Format( "Operands have incompatible size: {0} {1}, and {2}", operation, len1, len2 ) )
    { }

    /// <summary>
    /// Constructor for MismatchedSizeException that describes three
    /// operand lengths.
    /// </summary>
    /// <param name="operation">Name of the operation.</param>
    /// <param name="len1">Length of the first operand.</param>
    /// <param name="len2">Length of the second operand.</param>
    /// <param name="len3">Length of the third operand.</param>
    public MismatchedSizeException( string operation, int len1, int len2, int len3 )
      : base( string.Format( "Operands have incompatible size: {0} {1}, {2} and {3}", operation, len1, len2, len3 ) )
    { }

    /// <summary>
    /// Constructor for MismatchedSizeException that describes the
    /// dimensions of two matrix operands.
    /// </summary>
    /// <param name="operation">Name of the operation.</param>
    /// <param name="row1">Rows of the first operand.</param>
    /// <param name="col1">Columns of the first operand.</param>
    /// <param name="row2">Rows of the second operand.</param>
    /// <param name="col2">Columns of the second operand.</param>
    public MismatchedSizeException( string operation, int row1, int col1, int row2, int col2 )
      : base( string.Format( "Operands have incompatible size: {0} ({1},{2}) and ({3},{4})",
        operation, row1, col1, row2, col2 ) )
    { }

    /// <summary>
    /// Constructor for MismatchedSizeException.
    /// </summary>
    /// <param name="info">Serialization information.</param>
    /// <param name="context">Streaming context.</param>
    /// <returns>MismatchedSizeException</returns>
    protected MismatchedSizeException( SerializationInfo info, StreamingContext context )
      : base( info, context )
    { }
  }
}

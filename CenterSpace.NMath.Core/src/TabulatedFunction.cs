using System;

namespace CenterSpace.NMath.Core {
	using Trace = System.Diagnostics.Debug;

	/// <summary>Represents a univariate function defined pointwise
	/// at a sequence of increasing points.  In particular, this class is used
	/// when interpolation from a set of <i>n</i> input (<i>x<sub>i</sub>, y<sub>i</sub></i>)
	/// values is desired.
	/// </summary>
	public abstract class TabulatedFunction : OneVariableFunction {

		#region Constructors

		/// <summary>
		/// Instantiates a TabulatedFunction.
		/// </summary>
		/// <param name="x">The independent variable (i.e., <see cref="DoubleVector"/>) values,
		/// in ascending order.</param>
		/// <param name="y">The dependent variable values.</param>
		protected TabulatedFunction( DoubleVector x, DoubleVector y ) {
			// Calls the virtual ProcessTabulatedValues before any derived constructor body has
			// run, so derived fields it reads still hold their defaults at that point.
			SetTabulatedValues( x, y );
		}

		/// <summary>
		/// Instantiates a TabulatedFunction.
		/// </summary>
		protected TabulatedFunction() {}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a <see cref="DoubleVector"/> of independent variable values.
		/// </summary>
		/// <value> The independent variable values.</value>
		public DoubleVector X {
			get {
				// Returns a copy so callers cannot break the increasing-x invariant by editing the
				// vector; use SetX to change values.
				return (DoubleVector)xi_.Clone();
			}
		}

		/// <summary>
		/// Gets a <see cref="DoubleVector"/> of dependent variable values for this function.
		/// </summary>
		/// <value>The dependent variable values for the function.</value>
		public DoubleVector Y {
			get {
				// Returns a copy so changes go through SetY, which recomputes derived data.
				return (DoubleVector)yi_.Clone();
			}
		}

		/// <summary>
		/// Gets the number of tabulated values encapsulated by a TabulatedFunction.
		/// </summary>
		/// <value>The number of tabulated values encapsulated by a TabulatedFunction.</value>
		public int NumberOfTabulatedValues {
			get { return xi_.Length; }
		}
		#endregion

		#region Methods

		/// <summary>Sets the x and y tabulated values encapsulated by a TabulatedFunction.
		/// May be used to change the "independent variables" of the function.</summary>
		/// <param name="x">A <see cref="DoubleVector"/> of positions of
		/// the independent variables, in ascending order.</param>
		/// <param name="y">A <see cref="DoubleVector"/> of the dependent variable values.</param>
		public void SetTabulatedValues( DoubleVector x, DoubleVector y ) {
			// Strictly increasing is required: equal neighbours such as {0, 1, 1, 2} are rejected.
			if( !IsIncreasing( x ) ) {
				throw new InvalidArgumentException( "Input x values are not increasing in TabulatedFunction." );
			}

			if( x.Length != y.Length ) {
				string msg = "x values and y values do not have the same number of points in TabulatedFunction.";
				msg += string.Format("\nNumber of x's = {0}, number of y's = {1}.", x.Length, y.Length );
				throw new InvalidArgumentException( msg );
			}

			// The check accepts exactly 2 points despite the message; fewer than 2 are rejected.
			if( x.Length < 2)
			{
				string msg="Number of input values in TabulatedFunction must be greater than 2.";
				throw new InvalidArgumentException(msg);
			}
			// Stores copies so later edits to the caller's vectors cannot break the increasing-x
			// invariant or stale the processed data.
			xi_ = (DoubleVector) x.Clone();
			yi_ = (DoubleVector) y.Clone();
			ProcessTabulatedValues();
		}

		/// <summary>Returns the independent variable value at a given position.</summary>
		/// <param name="i">The index of the position.</param>
		/// <returns>The independent variable value at a given position.</returns>
		public double GetX( int i ) {
			return xi_[i];
		}

		/// <summary>Sets the independent variables value at a given position.</summary>
		/// <param name="i">The index of the position.</param>
		/// <param name="x">The new independent variable value.</param>
		public void SetX( int i, double x ) {
			// Checks only the immediate neighbours of i; the rest of the table is already known to
			// be increasing.
			CheckXchange( i, x );
			xi_[i] = x;
			ProcessTabulatedValues();
		}

		/// <summary>
		/// Sets the tabulated values at a given position.
		/// </summary>
		/// <param name="i">The index of the position.</param>
		/// <param name="x">The new value of the independent variable.</param>
		/// <param name="y">The new value of the dependent variable.</param>
		public void SetTabulatedValues( int i, double x, double y ) {
			CheckXchange( i, x );
			xi_[i] = x;
			yi_[i] = y;
			ProcessTabulatedValues();
		}

		/// <summary>Sets the tabulated values encapsulated by a TabulatedFunction. May be
		/// used to change the "independent variables" of the function.</summary>
		/// <param name="r">The range of indices of the vector positions.</param>
		/// <param name="x">A <see cref="DoubleVector"/> of the new independent variable values.</param>
		/// <param name="y">A <see cref="DoubleVector"/> of the new dependent variable values.</param>
		public void SetTabulatedValues( Range r, DoubleVector x, DoubleVector y ) {
			CheckXchange( r, x );
			// The range check runs before either vector is written, so a rejected x leaves both
			// tables unchanged.
			xi_[r] = x;
			yi_[r] = y;
			ProcessTabulatedValues();
		}

		/// <summary>Sets the independent variables for a given range of indices.</summary>
		/// <param name="r">The range of indices of the vector positions.</param>
		/// <param name="x">A <see cref="DoubleVector"/> of the new independent variable values.</param>
		public void SetX( Range r, DoubleVector x) {
			CheckXchange( r, x );
			xi_[r] = x;
			ProcessTabulatedValues();
		}

		/// <summary>Returns the dependent variable value at a given position.</summary>
		/// <param name="i">The index of the position.</param>
		/// <returns>The dependent variable value at a given position.</returns>
		public double GetY( int i ) {
			return yi_[i];
		}

		/// <summary>Sets the dependent variables value at a given position.</summary>
		/// <param name="i">The index of the position.</param>
		/// <param name="y">The new dependent variable value.</param>
		public void SetY( int i, double y ) {
			// No ordering rule applies to y, so no check is needed, but derived data must still be
			// recomputed.
			yi_[i] = y;
			ProcessTabulatedValues();
		}

		/// <summary>Sets the dependent variables for a given range of indices.</summary>
		/// <param name="r">The range of indices of the vector positions.</param>
		/// <param name="y">A <see cref="DoubleVector"/> of the new dependent variable values.</param>
		public void SetY( Range r, DoubleVector y) {
			yi_[r] = y;
			ProcessTabulatedValues();
		}

		/// <summary>
		/// Process tabulated values called when the independent variable list has been
		/// changed.  This routine allows TabulatedFunction to be an abstract class, and
		/// classes deriving TabulatedFunction may choose to execute intermediate calculations
		/// if necessary.  The default implementation does nothing.
		/// </summary>
		protected virtual void ProcessTabulatedValues() { }
		#endregion

		#region Private helper functions

		private bool IsIncreasing( DoubleVector x ) {
			for( int i = 0; i < x.Length - 1; i++ ) {
				// An empty or one-element vector has no pairs and counts as increasing.
				if( x[i] >= x[i+1] )
					return false;
			}
			return true;
		}

		private void CheckXchange( int i, double x ) {
			// With i equal to the last index there is no right neighbour to compare.
			if( i < xi_.Length - 1 && x >= xi_[i + 1] ) {
				throw new InvalidArgumentException( "Input x values are not increasing in TabulatedFunction." );
			}

			if( i > 0 && x <= xi_[i - 1] ) {
				throw new InvalidArgumentException( "Input x values are not increasing in TabulatedFunction." );
			}
		}

		private void CheckXchange( Range r, DoubleVector x ) {
			if( !IsIncreasing( x ) ) {
				throw new InvalidArgumentException( "Input x values are not increasing in TabulatedFunction." );
			}

			// Checks only the boundary against the point just before the range; the interior order
			// was checked by IsIncreasing above.
			if( r.Start > 0 && x[0] <= xi_[r.Start - 1] ) {
				throw new InvalidArgumentException( "Input x values are not increasing in TabulatedFunction." );
			}

			// Checks the last new value against the point just after the range, if one exists.
			if( r.End < xi_.Length - 1 && x[x.Length - 1] >= xi_[r.End + 1] ) {
				throw new InvalidArgumentException( "Input x values are not increasing in TabulatedFunction." );
			}
		}

        #endregion

		protected DoubleVector xi_;
		protected DoubleVector yi_;
    }
}

using System;

namespace CenterSpace.NMath.Core {

	/// <summary>Represents a function of one variable.</summary>
	/// <remarks>
	///
	/// <para>OneVariableFunction provides a number of overloaded operators to create
	/// functions composed of other functions.  For example, given routines like:</para>
	///
	/// <blockquote>
	/// <code>
	/// public static double Sinc(double x)
	///    { return (x == 0 ? 1 : Math.Sin(x)/x);
	/// }
	///
	/// public static double SincSquared(double x)
	///    { return Math.Pow(Sinc(x),2); }
	///
	/// double epsilon = 4 * Math.Exp(-3);
	/// OneVariableFunction f = new OneVariableFunction(new DoubleUnaryFunction(Sinc));
	/// OneVariableFunction g = new OneVariableFunction(new DoubleUnaryFunction(SincSquared));
	/// OneVariableFunction h = (1 + epsilon) * f * f;
	/// Assert(h.Evaluate(0) == g.Evaluate(0));
	/// </code></blockquote>
	///
	/// <para>The overloaded operators include '<c>+, -, *, /, -</c>' for unary negation.
	/// These operators can be applied to <see cref="OneVariableFunction"/> parameters or
	/// one parameter can be a scalar.  Additionally,
	/// functions can be composed using the <see cref="Evaluate(OneVariableFunction)"/>
	/// method.
	/// </para>
	///
	/// <para>OneVariableFunction provides the capability to differentiate and intgrate
	/// functions.  There is a default implementation of the <see cref="IDifferentiator"/>
	/// and <see cref="IIntegrator"/> interfaces that milk available functions for what
	/// they are worth.  If you need high accuracy or speed for your application and
	/// you have some knowledge about your function, you should consider using a custom
	/// numerical integrator or differentiator.
	/// </para>
	///
	/// </remarks>
	public class OneVariableFunction {

		/// <summary>
		/// Captures the two delegates at construction, so later changes to either operand's
		/// Function are not seen by the sum; every combinator below follows the same rule.
		/// </summary>
		private class OneVariableFunctionSum {
			internal OneVariableFunctionSum( OneVariableFunction f, OneVariableFunction g ) {
				lhs_ = f.Function;
				rhs_ = g.Function;
			}
			internal double Evaluate( double x ) {
				return lhs_( x ) + rhs_( x );
			}

			private NMathFunctions.DoubleUnaryFunction lhs_;
			private NMathFunctions.DoubleUnaryFunction rhs_;
        }

		/// <summary>
		/// Used for both f + s and s + f since addition commutes, and for f - s by passing -s.
		/// </summary>
		private class OneVariableFunctionScalarSum {
			internal OneVariableFunctionScalarSum( OneVariableFunction f, double s ) {
				f_ = f.Function;
				s_ = s;
			}
			internal double Evaluate( double x ) {
				return s_ + f_( x );
			}
			private double s_;
			NMathFunctions.DoubleUnaryFunction f_;
		}


		/// <summary>
		/// Order matters: evaluates f(x) - g(x), with f as the left operand.
		/// </summary>
		private class OneVariableFunctionDifference {
			internal OneVariableFunctionDifference( OneVariableFunction f, OneVariableFunction g ) {
				lhs_ = f.Function;
				rhs_ = g.Function;
			}
			internal double Evaluate( double x ) {
				return lhs_( x ) - rhs_( x );
			}

			private NMathFunctions.DoubleUnaryFunction lhs_;
			private NMathFunctions.DoubleUnaryFunction rhs_;
		}

		/// <summary>
		/// Only the scalar-minus-function case needs this class; function-minus-scalar reuses the
		/// scalar sum with a negated scalar.
		/// </summary>
		private class OneVariableFunctionScalarDifference {
			internal OneVariableFunctionScalarDifference( double s, OneVariableFunction f ) {
				f_ = f.Function;
				s_ = s;
			}
			internal double Evaluate( double x ) {
				return s_ - f_( x );
			}

			private double s_;
			NMathFunctions.DoubleUnaryFunction f_;
		}

		/// <summary>
		/// Multiplying by -1 gives the same result as unary minus, including for NaN and
		/// infinities.
		/// </summary>
		private class OneVariableFunctionNegation {
			internal OneVariableFunctionNegation( OneVariableFunction f ) { f_ = f.Function; }
			internal double Evaluate( double x ) { return -1*f_( x ); }

			NMathFunctions.DoubleUnaryFunction f_;
		}

		/// <summary>
		/// Both delegates are called at every x, so a composite like f * f evaluates f twice per
		/// point.
		/// </summary>
		private class OneVariableFunctionProduct {
			internal OneVariableFunctionProduct( OneVariableFunction f, OneVariableFunction g ) {
				lhs_ = f.Function;
				rhs_ = g.Function;
			}
			internal double Evaluate( double x ) {
				return lhs_( x ) * rhs_( x );
			}
			private NMathFunctions.DoubleUnaryFunction lhs_;
			private NMathFunctions.DoubleUnaryFunction rhs_;
		}

		/// <summary>
		/// Serves f * s, s * f and f / s (the last with s replaced by 1/s).
		/// </summary>
		private class OneVariableFunctionScalarProduct {
			internal OneVariableFunctionScalarProduct( OneVariableFunction f, double s ) {
				f_ = f.Function;
				s_ = s;
			}
			internal double Evaluate( double x ) {
				return s_ * f_( x );
			}

			private double s_;
			NMathFunctions.DoubleUnaryFunction f_;
		}

		/// <summary>
		/// No guard on a zero denominator; division follows IEEE rules, so g(x) == 0 gives an
		/// infinity or NaN rather than an exception.
		/// </summary>
		private class OneVariableFunctionQuotient {
			internal OneVariableFunctionQuotient( OneVariableFunction f, OneVariableFunction g ) {
				lhs_ = f.Function;
				rhs_ = g.Function;
			}
			internal double Evaluate( double x ) {
				return lhs_( x ) / rhs_( x );
			}
			private NMathFunctions.DoubleUnaryFunction lhs_;
			private NMathFunctions.DoubleUnaryFunction rhs_;
		}

		/// <summary>
		/// Computes s / f(x); f(x) == 0 yields an infinity or NaN under IEEE division.
		/// </summary>
		private class OneVariableFunctionScalarQuotient {
			internal OneVariableFunctionScalarQuotient( double s, OneVariableFunction f ) {
				f_ = f.Function;
				s_ = s;
			}
			internal double Evaluate( double x ) {
				return s_ / f_( x );
			}

			private double  s_;
			NMathFunctions.DoubleUnaryFunction f_;
		}

		/// <summary>
		/// Inner function g is applied first: Evaluate returns f(g(x)), not g(f(x)).
		/// </summary>
		private class OneVariableFunctionComposite {
			internal OneVariableFunctionComposite( OneVariableFunction f, OneVariableFunction g ) {
				f_ = f.Function;
				g_ = g.Function;
			}

			internal double Evaluate( double x ) {
				return f_( g_( x ) );
			}

			private NMathFunctions.DoubleUnaryFunction f_;
			private NMathFunctions.DoubleUnaryFunction g_;
		}


		#region Constructors

		/// <summary>Provides the common
		/// constructors for all one-variable function classes.</summary>
		protected OneVariableFunction() {
			integrator_ = DEFAULT_INTEGRATOR;
			differentiator_ = DEFAULT_DIFFERENTIATOR;
		}

		/// <summary>
		/// Instantiates a OneVariableFunction with a given
		/// <see cref="NMathFunctions.DoubleUnaryFunction"/>.
		/// </summary>
		/// <param name="function">The function represented by the
		/// double-precision unary function.</param>
		public OneVariableFunction( NMathFunctions.DoubleUnaryFunction function ) {
			// The new instance shares the default integrator and differentiator objects by
			// reference, so a later change to one of those objects is seen by every function built
			// after that default was set.
			function_ = function;
			// Reads the current static default at construction; setting DefaultIntegrator
			// afterwards does not change functions already built.
			integrator_ = DEFAULT_INTEGRATOR;
			differentiator_ = DEFAULT_DIFFERENTIATOR;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="NMathFunctions.DoubleUnaryFunction"/> used to instantiate
		/// the function.  This is primarily an internal method used to rapidly manipulate
		/// functions.
		/// </summary>
		public NMathFunctions.DoubleUnaryFunction Function {
			get { return function_; }
		}

		/// <summary>
		/// Gets or sets the <see cref="IIntegrator"/> used to numerically
		/// integrate the function.
		/// </summary>
		/// <value>
		/// The <see cref="IIntegrator"/> used to numerically
		/// integrate the function.
		/// </value>
		public IIntegrator Integrator {
			get { return integrator_; }
			set { integrator_ = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="IDifferentiator"/> used to numerically
		/// differentiate the function.
		/// </summary>
		/// <value>The <see cref="IDifferentiator"/>
		/// used to numerically differentiate the function.
		/// </value>
		public IDifferentiator Differentiator {
			get { return differentiator_; }
			set { differentiator_ = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="IIntegrator"/> used by all instances of
		/// the OneVariableFunction class.
		/// </summary>
		/// <value>
		/// The integrator used by all instances of OneVariableFunction.
		/// A value that is set is cloned.
		/// </value>
		public static IIntegrator DefaultIntegrator {
			get { return DEFAULT_INTEGRATOR; }
			// Stores a clone so the caller's instance can be changed later without affecting new
			// functions; a null value throws on Clone.
			set { DEFAULT_INTEGRATOR = (IIntegrator) value.Clone(); }
		}

		/// <summary>
		/// Gets or sets the <see cref="IDifferentiator"/> used by all instances of
		/// the OneVariableFunction class.
		/// </summary>
		/// <value>
		/// The differentiator used by all instances of OneVariableFunction.
		/// A value that is set is cloned.
		/// </value>
		public static IDifferentiator DefaultDifferentiator {
			get { return DEFAULT_DIFFERENTIATOR; }
			// Stores a clone for the same reason as DefaultIntegrator; a null value throws on
			// Clone.
			set { DEFAULT_DIFFERENTIATOR = (IDifferentiator) value.Clone(); }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Evaluates the function at a given point <c>x</c>.
		/// </summary>
		/// <param name="x">Point at which to evaluate.</param>
		/// <returns>The value of the function <c>f(x)</c></returns>
		public double Evaluate( double x ) {
			// Subclasses built with the protected constructor must set function_, or this call
			// fails on a null delegate.
			return function_( x );
		}

		/// <summary>
		/// Composes the function by functional composition.  That is,
		/// calling h = f.Evaluate( g ) results in h( x ) = f( g( x ) ).
		/// </summary>
		/// <param name="g">The function to be composed with this function.</param>
		/// <returns>A new function that evaluates a function composition.</returns>
		public OneVariableFunction Evaluate( OneVariableFunction g ) {
			// The composite captures this function's delegate now, so later replacement of
			// function_ in a subclass is not reflected in h.
			OneVariableFunctionComposite composite = new OneVariableFunctionComposite( this, g );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( composite.Evaluate ) );
		}

		/// <summary>
		/// Evaluates the function at a given point <c>x</c>.
		/// </summary>
		/// <param name="x">Point at which to evaluate.</param>
		/// <returns>The function evaluated at the point <c>x</c>.</returns>
		/// <remarks>The function is evaluated at each element in the <c>x</c>.
		/// </remarks>
		public DoubleVector Evaluate( DoubleVector x ) {
			// Applies the delegate element by element and returns the result of Apply.
			return x.Apply( function_ );
		}

		/// <summary>
		/// Returns a function that evaluates the derivative of this function.
		/// </summary>
		/// <returns>The derivative function.</returns>
		public OneVariableFunction Derivative() {
			// The returned function calls this instance's Differentiate, so it follows whatever
			// Differentiator is set here at evaluation time; its own differentiator is the
			// default, and differentiating it again nests numerical derivatives.
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( Differentiate ) );
		}


		/// <summary>
		/// Differentiates the function using the
		/// current <see cref="IDifferentiator"/>.
		/// </summary>
		/// <param name="x">Point at which to evaluate.</param>
		/// <returns>The derivative of the function at the point <c>x</c>.</returns>
		public virtual double Differentiate( double x ) {
			// Passes this whole object rather than the delegate, so the differentiator can use
			// overridden members.
			return differentiator_.Differentiate( this, x );
		}


		/// <summary>
		/// Integrates the function between two limits.
		/// </summary>
		/// <param name="a">Lower integration limit.</param>
		/// <param name="b">Upper integration limit.</param>
		/// <returns> The definite integral of the function over the interval [<c>a, b</c>]. </returns>
		/// <remarks>Note that if <c>b</c> is less that <c>a</c>, then this routine will
		/// return the negative (antiderivative) of the definite integral.
		/// </remarks>
		public virtual double Integrate( double a, double b ) {
			// When b < a the sign of the result depends on the integrator's handling of reversed
			// limits.
			return integrator_.Integrate( this, a, b );
		}
		#endregion

		#region Overloaded operators


		/// <summary>
		/// Instantiates a function from a <see cref="NMathFunctions.DoubleUnaryFunction"/>.
		/// </summary>
		/// <param name="f">The double-precision function.</param>
		/// <returns>A function represented by the double-precision function.</returns>
		public static implicit operator OneVariableFunction( NMathFunctions.DoubleUnaryFunction f ) {
			// Lets a bare DoubleUnaryFunction be used anywhere a OneVariableFunction is expected,
			// including as an operand of the operators below.
			return new OneVariableFunction( f );
		}

		/// <summary>
		/// Calculates the unary negation of a function.
		/// </summary>
		/// <param name="f">The input function.</param>
		/// <returns>A function that calculates -1 * <c>f</c>.</returns>
		public static OneVariableFunction Negate( OneVariableFunction f ) {
			return -f;
		}

		/// <summary>
		/// Adds two functions.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="g">The second function.</param>
		/// <returns>A function that calculates <c>f</c> + <c>g</c>.</returns>
		public static OneVariableFunction Add( OneVariableFunction f, OneVariableFunction g ) {
			return f + g;
		}

		/// <summary>
		/// Adds a function with a scalar.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="s">The second parameter.</param>
		/// <returns>A function that calculates <c>f</c> + <c>s</c>.</returns>
		public static OneVariableFunction Add( OneVariableFunction f, double s ) {
			return f + s;
		}

		/// <summary>
		/// Adds a scalar with a function.
		/// </summary>
		/// <param name="s">The first parameter.</param>
		/// <param name="f">The second function.</param>
		/// <returns>A function that calculates <c>s</c> + <c>f</c>.</returns>
		public static OneVariableFunction Add( double s, OneVariableFunction f ) {
			return s + f;
		}

		/// <summary>
		/// Subtracts two functions.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="g">The second function.</param>
		/// <returns>A function that calculates <c>f</c> - <c>g</c>.</returns>
		public static OneVariableFunction Subtract( OneVariableFunction f, OneVariableFunction g ) {
			return f - g;
		}

		/// <summary>
		/// Subtracts a scalar from a function.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="s">The second parameter.</param>
		/// <returns>A function that calculates <c>f</c> - <c>s</c>.</returns>
		public static OneVariableFunction Subtract( OneVariableFunction f, double s ) {
			return f - s;
		}

		/// <summary>
		/// Subtracts a function from a scalar.
		/// </summary>
		/// <param name="s">The first parameter.</param>
		/// <param name="f">The second function.</param>
		/// <returns>A function that calculates <c>s</c> - <c>f</c>.</returns>
		public static OneVariableFunction Subtract( double s, OneVariableFunction f ) {
			return s - f;
		}

		/// <summary>
		/// Multiplies two functions.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="g">The second function.</param>
		/// <returns>A function that calculates <c>f</c> * <c>g</c>.</returns>
		public static OneVariableFunction Multiply( OneVariableFunction f, OneVariableFunction g ) {
			return f * g;
		}

		/// <summary>
		/// Multiplies a function with a parameter.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="s">The second parameter.</param>
		/// <returns>A function that calculates <c>f</c> * <c>s</c>.</returns>
		public static OneVariableFunction Multiply( OneVariableFunction f, double s ) {
			return f * s;
		}

		/// <summary>
		/// Multiplies a scalar with a function.
		/// </summary>
		/// <param name="s">The first parameter.</param>
		/// <param name="f">The second function.</param>
		/// <returns>A function that calculates <c>s</c> * <c>f</c>.</returns>
		public static OneVariableFunction Multiply( double s, OneVariableFunction f ) {
			return s * f;
		}

		/// <summary>
		/// Divides one function by another function.
		/// </summary>
		/// <param name="f">The numerator function.</param>
		/// <param name="g">The denominator function.</param>
		/// <returns>A function that calculates <c>f</c> / <c>g</c>.</returns>
		public static OneVariableFunction Divide( OneVariableFunction f, OneVariableFunction g ) {
			return f / g;
		}

		/// <summary>
		/// Divides one function by a scalar.
		/// </summary>
		/// <param name="f">The numerator function.</param>
		/// <param name="s">The denominator scalar.</param>
		/// <returns>A function that calculates <c>f</c> / <c>s</c>.</returns>
		public static OneVariableFunction Divide( OneVariableFunction f, double s ) {
			return f / s;
		}

		/// <summary>
		/// Divides a scalar by a function.
		/// </summary>
		/// <param name="s">The numerator scalar.</param>
		/// <param name="f">The denominator function.</param>
		/// <returns>A function that calculates <c>s</c> / <c>f</c>.</returns>
		public static OneVariableFunction Divide( double s, OneVariableFunction f ) {
			return s / f;
		}

		/// <summary>
		/// Calculates the unary negation of a function.
		/// </summary>
		/// <param name="f">The input function.</param>
		/// <returns>A function that calculates -1 * <c>f</c>.</returns>
		public static OneVariableFunction operator - ( OneVariableFunction f ) {
			OneVariableFunctionNegation negation = new OneVariableFunctionNegation( f );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( negation.Evaluate ) );
		}


		/// <summary>
		/// Adds two functions.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="g">The second function.</param>
		/// <returns>A function that calculates <c>f</c> + <c>g</c>.</returns>
		public static OneVariableFunction operator + ( OneVariableFunction f, OneVariableFunction g ) {
			OneVariableFunctionSum sum = new OneVariableFunctionSum( f, g );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( sum.Evaluate ) );
		}

		/// <summary>
		/// Adds a function with a scalar.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="s">The second parameter.</param>
		/// <returns>A function that calculates <c>f</c> + <c>s</c>.</returns>
		public static OneVariableFunction operator + ( OneVariableFunction f, double s ) {
			OneVariableFunctionScalarSum sum = new OneVariableFunctionScalarSum( f, s );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( sum.Evaluate ) );
		}

		/// <summary>
		/// Adds a scalar with a function.
		/// </summary>
		/// <param name="s">The first parameter.</param>
		/// <param name="f">The second function.</param>
		/// <returns>A function that calculates <c>s</c> + <c>f</c>.</returns>
		public static OneVariableFunction operator + ( double s, OneVariableFunction f ) {
			OneVariableFunctionScalarSum sum = new OneVariableFunctionScalarSum( f, s );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( sum.Evaluate ) );
		}

		/// <summary>
		/// Subtracts two functions.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="g">The second function.</param>
		/// <returns>A function that calculates <c>f</c> - <c>g</c>.</returns>
		public static OneVariableFunction operator - ( OneVariableFunction f, OneVariableFunction g ) {
			OneVariableFunctionDifference difference = new OneVariableFunctionDifference( f, g );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( difference.Evaluate ) );
		}

		/// <summary>
		/// Subtracts a scalar from a function.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="s">The second parameter.</param>
		/// <returns>A function that calculates <c>f</c> - <c>s</c>.</returns>
		public static OneVariableFunction operator - ( OneVariableFunction f, double s ) {
			// f - s is built as f + (-s) rather than with its own class.
			OneVariableFunctionScalarSum difference = new OneVariableFunctionScalarSum( f, -s );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( difference.Evaluate ) );
		}

		/// <summary>
		/// Subtracts a function from a scalar.
		/// </summary>
		/// <param name="s">The first parameter.</param>
		/// <param name="f">The second function.</param>
		/// <returns>A function that calculates <c>s</c> - <c>f</c>.</returns>
		public static OneVariableFunction operator - ( double s, OneVariableFunction f ) {
			OneVariableFunctionScalarDifference difference = new OneVariableFunctionScalarDifference( s, f );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( difference.Evaluate ) );
		}

		/// <summary>
		/// Multiplies two functions.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="g">The second function.</param>
		/// <returns>A function that calculates <c>f</c> * <c>g</c>.</returns>
		public static OneVariableFunction operator * ( OneVariableFunction f, OneVariableFunction g ) {
			OneVariableFunctionProduct product = new OneVariableFunctionProduct( f, g );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( product.Evaluate ) );
		}

		/// <summary>
		/// Multiplies a function with a parameter.
		/// </summary>
		/// <param name="f">The first function.</param>
		/// <param name="s">The second parameter.</param>
		/// <returns>A function that calculates <c>f</c> * <c>s</c>.</returns>
		public static OneVariableFunction operator * ( OneVariableFunction f, double s ) {
			OneVariableFunctionScalarProduct product = new OneVariableFunctionScalarProduct( f, s );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( product.Evaluate ) );
		}

		/// <summary>
		/// Multiplies a scalar with a function.
		/// </summary>
		/// <param name="s">The first parameter.</param>
		/// <param name="f">The second function.</param>
		/// <returns>A function that calculates <c>s</c> * <c>f</c>.</returns>
		public static OneVariableFunction operator * ( double s, OneVariableFunction f ) {
			OneVariableFunctionScalarProduct product = new OneVariableFunctionScalarProduct( f, s );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( product.Evaluate ) );
		}

		/// <summary>
		/// Divides one function by another function.
		/// </summary>
		/// <param name="f">The numerator function.</param>
		/// <param name="g">The denominator function.</param>
		/// <returns>A function that calculates <c>f</c> / <c>g</c>.</returns>
		public static OneVariableFunction operator / ( OneVariableFunction f, OneVariableFunction g ) {
			OneVariableFunctionQuotient quotient = new OneVariableFunctionQuotient( f, g );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( quotient.Evaluate ) );
		}

		/// <summary>
		/// Divides one function by a scalar.
		/// </summary>
		/// <param name="f">The numerator function.</param>
		/// <param name="s">The denominator scalar.</param>
		/// <returns>A function that calculates <c>f</c> / <c>s</c>.</returns>
		public static OneVariableFunction operator / ( OneVariableFunction f, double s ) {
			// f / s becomes f * (1/s); s == 0 gives an infinite or NaN scale factor instead of an
			// exception, and the result can differ in the last bit from dividing f(x) by s
			// directly.
			OneVariableFunctionScalarProduct quotient = new OneVariableFunctionScalarProduct( f, 1/s );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( quotient.Evaluate ) );
		}

		/// <summary>
		/// Divides a scalar by a function.
		/// </summary>
		/// <param name="s">The numerator scalar.</param>
		/// <param name="f">The denominator function.</param>
		/// <returns>A function that calculates <c>s</c> / <c>f</c>.</returns>
		public static OneVariableFunction operator / ( double s, OneVariableFunction f ) {
			OneVariableFunctionScalarQuotient quotient = new OneVariableFunctionScalarQuotient( s, f );
			return new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( quotient.Evaluate ) );
		}
		#endregion

		/// <summary>
		/// Shared by every instance built through the public constructor until replaced through
		/// DefaultIntegrator.
		/// </summary>
		private static IIntegrator DEFAULT_INTEGRATOR = new RombergIntegrator();
		private static IDifferentiator DEFAULT_DIFFERENTIATOR = new RiddersDifferentiator();
		protected IIntegrator integrator_;
		protected IDifferentiator differentiator_;
		/// <summary>
		/// Stays null for subclasses using the protected constructor until they assign it, as
		/// CubicSpline does.
		/// </summary>
		protected NMathFunctions.DoubleUnaryFunction function_ = null;
	}
}

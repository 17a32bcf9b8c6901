using System;

namespace CenterSpace.NMath.Core
{
	/// <summary>
	/// The Gauss-Kronrod 21 point integrator.
	/// </summary>
	public class GaussKronrod21Integrator : IIntegrator, ICloneable
	{
		/// <summary>The relative error estimate of the integration (read only).</summary>
		///	<value>
		///	Accesses the relative error estimate (relative to the input function).
		///	ExResult's value is not defined if <see cref="Integrate(OneVariableFunction, double, double)">Integrate()</see>
		///	has not been called first.
		///	</value>
		public double RelativeErrorEstimate { get { return relativeErrorEstimate_; } }
		/// <summary>The previous integration result (read-only).</summary>
		///	<value>
		///	Accesses the value of the last call to Integrate.
		///	PreviousEstimate's value is not defined if <see cref="Integrate(OneVariableFunction, double, double)">Integrate()</see>
		///	has not been called first.
		///	</value>

		public double PreviousEstimate { get { return previousEstimate_; } }

		/// <summary>
		///	Default constructor.
		///	</summary>
		public GaussKronrod21Integrator()
		{
			// Kept as a delegate so node vectors can be mapped from [-1, 1] onto [lower, upper]
			// with Transform.
			translate_ = new NMathFunctions.DoubleUnaryFunction(Translate);
		}

		/// <include file="../code_comments.xml" path="code_comments/*" />
		public virtual object Clone()
		{
			// Only the results are copied; scratch fields such as functionValues_ are refilled on
			// the next Integrate call.
			GaussKronrod21Integrator integrator = new GaussKronrod21Integrator();
			integrator.relativeErrorEstimate_ = relativeErrorEstimate_;
			integrator.previousEstimate_ = previousEstimate_;
			return integrator;
		}

		/// <summary>
		///	Computes an approximation of the integral of the function f on the
		///	interval [a, b] using the initial 21 point stencil.
		///	</summary>
		/// <param name="function">Function to integrate.</param>
		/// <param name="lower">Lower integration limit.</param>
		/// <param name="upper">Upper integration limit.</param>
		/// <returns>The approximate integral of the function over interval [a, b].</returns>
		virtual public double Integrate(OneVariableFunction function,
			double lower, double upper)
		{
			return InitialEstimate(function, lower, upper);
		}

		// subclass interface
		protected double InitialEstimate(OneVariableFunction function,
			double lower, double upper)
		{
			// Half-length and centre give x = c + h*t for t in [-1, 1]. For [0, 4], h = 2 and c =
			// 2, so t = 0.5 maps to 3.
			intervalHalfLength_ = .5*(upper-lower);
			intervalCenter_		= .5*(upper+lower);
			functionValueAtCenter_ = function.Function(intervalCenter_);

			// The 10-point Gauss pass must run first, because it sets functionValues_, which the
			// 21-point pass then extends.
			previousEstimate_ = GetGauss10PointEstimate(function);
			// Reuses the Gauss sums and adds only the Kronrod nodes' sums, so the Gauss points are
			// not evaluated twice.
			double resultGK21 = Integrate(function, nodesGK21_, weightsGK21_);

			// Needs functionValues_ holding all ten symmetric pair sums and previousEstimate_
			// already set.
			GetErrorEstimates(lower, upper, resultGK21);

			return resultGK21;

		}

		protected double Integrate(OneVariableFunction function,
			DoubleVector nodes, DoubleVector weights)
		{
			// Gives 2n points: the negated nodes first, then the nodes reversed, so point k and
			// point 2n-1-k are mirror images about the centre.
			DoubleVector nodesInInterval = TranslateNodesToInterval(nodes);
			nodesInInterval.Transform(function.Function);

			int i = functionValues_.Length;
			// Adds n/2 slots, where n counts the translated points. With 10 Kronrod points this
			// adds 5, for 10 pair sums in all.
			functionValues_.Resize(i+nodesInInterval.Length/2);
			// Sums each point with its mirror image, so each symmetric pair needs only one weight.
			functionValues_[new Range(i, Position.End)] =
				nodesInInterval[new Range(0, nodesInInterval.Length/2-1)]
				+ nodesInInterval[new Range(nodesInInterval.Length-1,
				nodesInInterval.Length/2, -1)];

			// The last weight belongs to the centre node, which has no mirror and is counted once.
			double r = weights[weights.Length-1]*functionValueAtCenter_;
			// The first ten weights line up with the ten pair sums: five Kronrod-only weights
			// first, matching the order the sums were appended.
			r += NMathFunctions.Dot(functionValues_,
				weights[new Slice(0, weights.Length-1)]);

			// Rescales from [-1, 1] to the real interval. A reversed interval (upper < lower)
			// gives a negative half-length and so a negated integral.
			return intervalHalfLength_*r;
		}

		protected double Translate(double x)
		{
			return intervalCenter_ + intervalHalfLength_*x;
		}

		protected double GetGauss10PointEstimate(OneVariableFunction function)
		{
			DoubleVector nodesIntervalG10 = TranslateNodesToInterval(nodesG10_);
			nodesIntervalG10.Transform(function.Function);

			// Five pair sums f(c-h*x)+f(c+h*x), in the same node order as weightsG10_.
			functionValues_ = nodesIntervalG10[new Range(0,
				nodesIntervalG10.Length/2-1)]
				+ nodesIntervalG10[new Range(nodesIntervalG10.Length-1,
				nodesIntervalG10.Length/2, -1)];

			// The 10-point Gauss rule has no centre node, so only the pair sums are weighted.
			return NMathFunctions.Dot(weightsG10_, functionValues_)*intervalHalfLength_;
		}

		protected double RescaleError(double error)
		{
			// The sign of the Gauss/Kronrod difference is dropped, so only its size matters.
			error = Math.Abs(error);
			if(absScaledFunctionEstimate_ != 0.0 && error != 0.0)
			{
				// Scales the raw difference with the power 1.5 and caps it at the spread estimate.
				// For example, a difference of 1e-6 with a spread of 1 gives scale (2e-4)^1.5,
				// about 2.8e-6.
				double scale = Math.Pow(200.0*error/absScaledFunctionEstimate_, 1.5);
				if (scale < 1.0) error = absScaledFunctionEstimate_*scale;
				else error = absScaledFunctionEstimate_;
			}
			// The guard keeps 50*eps*|f| from underflowing; below that threshold no floor is
			// applied.
			if (absFunctionEstimate_ > Double.Epsilon/(50*machineEpsilon))
			{
				// Sets a floor of 50 machine epsilons relative to the integral of |f|, so the
				// reported error never claims more precision than double arithmetic gives.
				double min = 50*machineEpsilon*absFunctionEstimate_;
				if (min > error) error = min;
			}

			return error;
		}

		DoubleVector TranslateNodesToInterval(DoubleVector nodes)
		{
			// Holds twice the node count, since each positive node gets a mirror.
			DoubleVector nodesInInterval = new DoubleVector(2*nodes.Length);
			nodesInInterval[new Range(0, nodes.Length-1)] = -nodes;
			nodesInInterval[new Range(nodes.Length, Position.End)] =
				nodes[new Range(Position.End, Position.Start, -1)];
			nodesInInterval.Transform(translate_);
			return nodesInInterval;
		}

		void GetErrorEstimates(double lower, double upper, double resultGK21)
		{
			// The integral of |f| uses the same pair sums, so each entry is |f(a)+f(b)|, not
			// |f(a)|+|f(b)|.
			DoubleVector fa = functionValues_.Apply(NMathFunctions.AbsFunction);
			absFunctionEstimate_ = weightsGK21_[weightsGK21_.Length-1]
				*Math.Abs(functionValueAtCenter_);
			absFunctionEstimate_ += NMathFunctions.Dot(fa,
				weightsGK21_[new Slice(0, weightsGK21_.Length-1)]);
			absFunctionEstimate_ *= Math.Abs(intervalHalfLength_);

			// The mean of f over the interval is resultGK21/(2h); each pair sum is compared
			// against twice that value.
			double halfGK21 = .5*resultGK21/intervalHalfLength_;
			DoubleVector t = functionValues_ - 2.0*halfGK21;
			t.Transform(NMathFunctions.AbsFunction);
			absScaledFunctionEstimate_ = weightsGK21_[weightsGK21_.Length-1]
				*Math.Abs(functionValueAtCenter_-halfGK21);
			absScaledFunctionEstimate_ += NMathFunctions.Dot(t,
				weightsGK21_[new Slice(0, weightsGK21_.Length-1)]);
			absScaledFunctionEstimate_ *= Math.Abs(intervalHalfLength_);

			// The Gauss-Kronrod difference is turned into an error bound by RescaleError, which
			// needs both spread estimates set just above.
			relativeErrorEstimate_ = RescaleError(previousEstimate_ - resultGK21);

		}

		// Static data members
		static readonly double	machineEpsilon = 2.2204460492503131E-16; // DBL_EPSILON in <float.h>
		/// <summary>
		/// Only the positive half of the symmetric nodes on [-1, 1] is stored, outermost first;
		/// TranslateNodesToInterval builds the negative half.
		/// </summary>
		protected static readonly DoubleVector nodesG10_ = new DoubleVector(
			new double[]	{ .97390652851717172, .86506336668898451,
								.67940956829902441, .43339539412924719,
								.14887433898163122});

		protected static readonly DoubleVector weightsG10_ = new DoubleVector(
			new double[]	{ .066671344308688138, .1494513491505806,
								.21908636251598204, .26926671930999635,
							  .29552422471475287});

		/// <summary>
		/// These are the five nodes added by the Kronrod extension, which lie between the Gauss
		/// nodes.
		/// </summary>
		protected static readonly DoubleVector nodesGK21_ = new DoubleVector(
			new double[]	{ .99565716302580808, .9301574913557082,
								.78081772658641689, .56275713466860468,
							  .29439286270146019});

		/// <summary>
		/// Eleven weights: five for the Kronrod-only pairs, five for the Gauss pairs, and the
		/// centre weight last. The order must match how functionValues_ is filled.
		/// </summary>
		protected static readonly DoubleVector weightsGK21_ = new DoubleVector(
			new double[]	{ .032558162307964725 , .07503967481091996,
							  .10938715880229764, .13470921731147334,
							  .14773910490133849, .011694638867371874,
							  .054755896574351995, .0931254545836976,
							  .12349197626206584, .14277593857706009,
							  .14944555400291690});

		/// <summary>
		/// Holds the pair sums across calls in a fixed layout: five Gauss pairs first, then five
		/// Kronrod pairs. Shared instance state means one integrator must not be used from two
		/// threads at once.
		/// </summary>
		protected DoubleVector functionValues_;

		// Derived / Instance (formerly local) data members
		protected double				intervalHalfLength_;
		protected double				intervalCenter_;
		protected double				functionValueAtCenter_;
		protected double				absFunctionEstimate_;
		protected double				absScaledFunctionEstimate_;
		/// <summary>
		/// Bound to this instance's Translate, so it uses the current interval fields; a clone
		/// builds its own.
		/// </summary>
		NMathFunctions.DoubleUnaryFunction translate_;

		/// <summary>
		/// NaN until the first Integrate call, marking the results as not yet computed.
		/// </summary>
		protected double relativeErrorEstimate_ = Double.NaN;
		protected double previousEstimate_ = Double.NaN;
	}
}

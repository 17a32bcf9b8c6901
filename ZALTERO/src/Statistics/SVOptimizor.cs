using System;
using ZALTERO;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	/// <summary>
	/// Minimizer for the single-variable function f. It brackets a minimum, then refines it by
	/// golden section or Brent search.
	/// </summary>
	public class SVOptimizor
	{
		#region Minimizing Bracket

		/// <summary>
		/// Here is a routine for initially bracketing a minimum. 
		/// The routine expects two initial values for the minimum, ax and bx, and it
		/// searches in the downhill direction (as indicated by the function evaluations) 
		/// for a new point cx that widths the triplet as xa &lt; xb &lt; xc, fa &gt; fb, fb &lt; fc.
		/// </summary>
		/// <param name="ax"></param>
		/// <param name="bx"></param>
		/// <param name="cx"></param>
		/// <param name="fa"></param>
		/// <param name="fb"></param>
		/// <param name="fc"></param>
		public void Bracket (ref double ax, ref double bx, out double cx, out double fa, out double fb, out double fc)
		{
			double a = 0, b = 0, c = 0, d = 0, e = 0;
			// The swap makes the step from ax to bx go downhill, so the search only has to move
			// forward past bx.
			fa = f[ax]; fb = f[bx]; 
			if (fb > fa)
			{
				Functions.Swap(ref ax, ref bx);
				Functions.Swap(ref fb, ref fa);
			}

			// Each step grows the interval by the golden ratio. For example, ax=0 and bx=1 give
			// cx=2.618.
			cx = bx+GOLD*(bx-ax);   // First guess for c.
			fc = f[cx];
			while (fb > fc) 
			{ // Keep returning here until we bracket.
				c = (bx-ax)*(fb-fc);    // Compute u by parabolic extrapolation from a; b; c. TINY is used to prevent any possible division by zero.
				d = (bx-cx)*(fb-fa);
				// The denominator keeps the sign of d-c but has a magnitude of at least TINY, so
				// it is never zero.
				b = bx-((bx-cx)*d-(bx-ax)*c)/(2.0*Functions.NRSign(Math.Max(Math.Abs(d-c),TINY),d-c));
				a = bx+GLIMIT*(cx-bx);  // We won’t go farther than this.Test various possibilities:
				if ((bx-b)*(b-cx) > 0.0) 
				{ // Minimum comes between b and c. Look at function  there.
					e = f[b];
					if (e < fc) 
					{ // Got a minimum between b and c.
						ax = bx;
						bx = b;
						fa = fb;
						fb = e;
						break;   // Found the minimum, done.
					} 
					else if (e > fb) 
					{ // Got a minimum between between a and u.
						cx = b;
						fc = e;
						break;   // Found the minimum, done.
					}

					b = cx+GOLD*(cx-bx);   // Parabolic fit was no use. Use default magnification.
					e = f[b];
				} 
				else if ((cx-b)*(b-a) > 0.0) 
				{ // Parabolic fit is between c and its allowed limit.
					e = f[b];
					if (e < fc) 
					{
						bx = cx;
						cx = b;
						b = cx+GOLD*(cx-bx);
						fb = fc;
						fc = e;
						e = f[b];
					}
				} 
				else if ((b-a)*(a-cx) >= 0.0) 
				{ // Limit parabolic u to maximum allowed value.
					b = a;
					e = f[b];
				} 
				else 
				{ // Reject parabolic u, use default magnification.
					b = cx+GOLD*(cx-bx);
					e = f[b];
				}

				// Shift the triplet forward, dropping the oldest point.
				ax = bx;
				bx = cx;
				cx = b;   // Eliminate oldest point and continue.
				fa = fb;
				fb = fc;
				fc = e;
			}
		}

		#endregion Minimizing Bracket

		#region parameters

		/// <summary>
		/// This parameter required by bracketting algorithm
		/// </summary>
		private static readonly double GOLD = 1.618034;
		/// <summary>
		/// GLIMIT limits a parabolic step to 100 times the current cx-bx distance.
		/// </summary>
		private static readonly double GLIMIT = 100.0;
		private static readonly double TINY = 1.0e-20;


		#endregion parameters
		#region Golden Section Search

		/// <summary>
		/// R and C are the golden section fractions, with C about 0.382 and R+C=1.
		/// </summary>
		private static readonly double R = 0.61803399;
		private static readonly double C = (1.0-R);
		
		/// <summary>
		/// This is a more complicated version of bracket using Golden section search
		/// </summary>
		/// <param name="ax"></param>
		/// <param name="bx"></param>
		/// <param name="cx"></param>
		/// <param name="fmin"></param>
		/// <returns></returns>
		public double GoldenSearch(double ax, double bx, double cx, out double fmin)
		{			
			// Expects bx between ax and cx with f(bx) below f(ax) and f(cx), as produced by
			// Bracket.
			double x0 = ax;
			double x1, x2;
			double x3 = cx;
			double f1, f2;
			
			// Make x0 to x1 the smaller segment,
			// and place the new point in the larger one.
			if (Math.Abs(cx-bx) > Math.Abs(bx-ax))
			{
				x1 = bx;
				x2 = bx + C*(cx-bx);
			}
			else
			{
				x2 = bx;
				x1 = bx - C*(bx-ax);
			}	// ... and then evaluate the function at the two interior points.
			

			f1 = f[x1];
			f2 = f[x2];

			// The tolerance is relative to the size of the interior points.
			while (Math.Abs(x3-x0) > tol*(Math.Abs(x1)+Math.Abs(x2)))
			{
				if (f2 < f1)
				{
					x0 = x1;
					x1 = x2;
					// The new point goes at the golden fraction of the larger segment, so the
					// segment ratio stays the same on every step.
					x2 = R*x1 + C*x3;
					f1 = f2;
					f2 = f[x2];
				}
				else
				{
					x3 = x2;
					x2 = x1;
					x1 = R*x2 + C*x0;
					f2 = f1;
					f1 = f[x1];
				}
			}

			if (f1 < f2)
			{
				fmin = f1;
				return x1;
			}
			else
			{
				fmin = f2;
				return x2;
			}
		}
		/// <summary>
		/// Brackets from two starting points first. ax and bx are passed by value, so the caller's
		/// values are unchanged.
		/// </summary>
		public double GoldenSearch(double ax, double bx, out double fmin)
		{
			double cx, fa, fb, fc;
			this.Bracket(ref ax, ref bx, out cx, out fa, out fb, out fc);
			return this.GoldenSearch(ax, bx, cx, out fmin);
		}
		#endregion Golden Section Search

		#region Brent's Search

		/// <summary>
		/// Brent method for searching for the minimum of a single-variable function.
		/// </summary>
		/// <param name="ax">The left bound of the bracket for the minimum</param>
		/// <param name="bx">The middle point of the bracket for the minimum.  It is not required to be between the left and  right bounds.</param>
		/// <param name="cx">The right bound of the bracket for the minimum</param>
		/// <param name="fmin">The min found</param>
		/// <returns>The x-value at the minimum</returns>
		public double BrentSearch(double ax, double bx, double cx, out double fmin)
		{
			double a, b, d=0, etemp, 
				fu, fv, fw, fx,
				p, q, r,  tol1, 
				tol2, u, v, w, 
				x, xm;

			// a and b must be in ascending order, though the input
			// abscissas need not be.
			a = Math.Min(ax, cx);
			b = Math.Max(ax, cx);
			// x is the best point so far, w the second best, and v the previous value of w.
			x=w=v=bx;  // Initializations...
			fw=fv=fx=f[x];
			double tol = this.tol;
			
			// e is distance moved on step before last. A special case of e=0
			// causes the computed step simply to be abandoned in favor of a
			// golden search step.
			double e=0.0; 
			
			for (int iter=0; iter<maxIterNo; iter++)  // Main program loop.
			{
				xm=0.5*(a+b);
				// ZEPS adds an absolute part to the tolerance, so a minimum at exactly 0 still
				// converges.
				tol2=2.0*(tol1= tol*Math.Abs(x)+ZEPS);
				// Stops once x lies within tol2 of the midpoint after allowing for half the
				// bracket width.
				if (Math.Abs(x-xm) < (tol2-0.5*(b-a))) 
				{ // Test for done here.
					fmin = fx;
					return x;  // Normal return.
				}
				if (Math.Abs(e) > tol1) 
				{ // Construct a trial parabolic fit.
					r=(x-w)*(fx-fv);
					q=(x-v)*(fx-fw);
					p=(x-v)*q-(x-w)*r;
					q=2.0*(q-r);
					if (q > 0.0) p = -p;
					q=Math.Abs(q);
					etemp=e;
					e=d;

					// A parabolic step is accepted only if it lands inside (a,b) and is shorter
					// than half the step before last. This forces steps to shrink.
					if (Math.Abs(p) >= Math.Abs(0.5*q*etemp) || p <= q*(a-x) || p >= q*(b-x))
					{ // The above conditions reject the parabolic fit.
						e = x>=xm?a-x:b-x;
						// Take the golden section step into the larger of the two segments.
						d = C*e;
					}
					else 
					{ // Take the parabolic step.
						d=p/q;  
						u=x+d;
						// f must not be evaluated too close to ax or bx.
						if (u-a < tol2 || b-u < tol2)
							d= Functions.NRSign(tol1,xm-x);
					}
				}
				else 
				{
						e = x>=xm?a-x:b-x;
						// Take the golden section step into the larger of the two segments.
						d = C*e;
				}
				{ // Here ends the decision-making portion of the routine.
					// Never step less than tol1, because closer evaluations cannot be told apart
					// from f(x).
					if (Math.Abs(d) >= tol1)
						u=x+d;
					else
						u=x+Functions.NRSign(tol1,d);
				}

				fu=f[u];
				// Narrow the bracket around the better point and shift the history.
				if (fu <= fx) 
				{
					if (u >= x) a=x;
					else b=x;
					v=w;
					w=x;
					x=u;
					fv=fw;
					fw=fx;
					fx=fu;
				} 
				else 
				{
					if (u < x) a=u;
					else b=u;
					if (fu <= fw || w==x) 
					{
						v=w;
						w=u;
						fv=fw;
						fw=fu;
					} 
					else if (fu <= fv || v==x || v==w) 
					{
						v=u;
						fv=fu;
					}
				}
			}
			// Without ThrowException, the best point after maxIterNo steps is returned as if the
			// search had converged.
			if (throwException)
				throw new System.Exception("Brent search fails to converge in "+maxIterNo+" steps!");
			fmin = fx;
			return x;  // Normal return.
		}		
		public double BrentSearch(double ax, double bx, out double fmin)
		{
			double cx, fa, fb, fc;
			this.Bracket(ref ax, ref bx, out cx, out fa, out fb, out fc);
			return this.BrentSearch(ax, bx, cx, out fmin);
		}
		#endregion Brent's Search

		#region constants and properties
		private static readonly double ZEPS = 1.0e-10;
		private double tol = 3.0e-8;
		public double Tol
		{
			get{return tol;}
			set{tol = value;}
		}

		private double convBound = 1e-6;/// <summary>
		/// Convergence bound. </summary>
		public double ConvergenceBound
		{
			get{return convBound;}
			set{convBound = value;}
		}

		/// <summary>
		/// The maximum number of iterations using a root searching method.  Search will exceptional if convergence is not reached after reaching the cap.
		/// </summary>
		private int maxIterNo = 1000;
		public int MaxIterationNo
		{
			get{return maxIterNo;}
			set{maxIterNo = value;}
		}

		private bool throwException = false;
		public bool ThrowException
		{
			get{return throwException;}
			set{throwException = value;}
		}

		#endregion constants and properties

		#region constructor

		private SVFunction f;
		public SVOptimizor(SVFunction f)
		{
			this.f = f;
		}

		#endregion constructor
	}
}

using System;
using ZALTERO;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	/// <summary>
	/// Root finder for the single-variable function f.
	/// </summary>
	public class SVSolver
	{
		#region root bracketing
		private static readonly double FACTOR = 1.6;
		private static readonly double NTRY = 50;
		/// <summary>
		/// Starting from two values (ax,bx), this routine expands them geometrically until a root is bracketed.  
		/// It returns 1 if successful.  It returns 0 if unsuccesful. The routine was modified so that ax and bx are
		/// reference input and output.
		/// </summary>
		/// <param name="ax"></param>
		/// <param name="bx"></param>
		/// <returns></returns>
		public bool Bracket(ref double ax, ref double bx)
		{
			// Equal start points would make every expansion step zero.
			if (ax == bx) 
				throw new System.Exception("Invalid arguments for bracket.");
			double fx1, fx2;

			fx1=f[ax];
			fx2=f[bx];
			for (int j=0; j<=NTRY; j++) 
			{
				// A sign change, or a zero value, means a root lies between ax and bx.
				if (fx1*fx2 <= 0.0) return true;
				// Expand the end with the smaller |f|. Each move adds 1.6 times the current width;
				// for example, ax=0 and bx=1 moves ax to -1.6. At most 51 tries are made.
				if (System.Math.Abs(fx1) < System.Math.Abs(fx2)) 
				{
					ax += FACTOR*(ax-bx);
					fx1=f[ax];
				} 
				else 
				{
					bx += FACTOR*(bx-ax);
					fx2=f[bx];
				}
			}
			return false;
		}
		/// <summary>
		/// Pepeat the bracketing process using a number of points between ax and bx, x0 and x1.
		/// </summary>
		/// <param name="ax"></param>
		/// <param name="bx"></param>
		/// <param name="n"></param>
		/// <param name="x1"></param>
		/// <param name="x2"></param>
		/// <returns>The number of root bracket.</returns>
		public int Bracket(double ax, double bx, int n, out double[] x1, out double[] x2)
		{
			double fx2;
			// h is widened by tol, so the scan ends slightly past bx, at bx+n*tol.
			double h = (bx - ax)/(double)n + tol;
			double xx1 = ax;
			double fx1 = f[xx1];
			DoubleList dd1 = new DoubleList();
			DoubleList dd2 = new DoubleList();

			for (int i=0;i<n;i++)
			{
				xx1 += h;

				fx2 = f[xx1];
				// A root lying exactly on a grid point can be reported in two adjacent intervals.
				if (fx2*fx1 <= 0.0)
				{
					dd1.Add(xx1-h);
					dd2.Add(xx1);
				}

				fx1 = fx2;
			}

			x1 = dd1.ToArray();
			x2 = dd2.ToArray();

			return x1.Length;
		}
		#endregion root bracketing

		#region Brent methods

		public double BrentSearch(double ax, double bx)
		{
			double x1 = ax;
			double f1 = f[x1];
			double x2 = bx;
			double f2 = f[x2];

			// A zero value at either end counts as bracketed.
			if ((f1>0 && f2>0)||(f1<0 && f2<0))
				throw new System.Exception("Root must be bracketed!");

			int i;
			double b = x1;
			double fb = f1;
			double c = x2;
			double fc = f2;
			double fcInit = fc;
			double d = x2;
			double e = 0;
			double d2 = 0;
			for (i=0; i<maxIterNo; i++) 
			{
				// Rename b, c and d and adjust the bounding interval.
				if ((fc > 0.0 && fcInit > 0.0) || (fc < 0.0 && fcInit < 0.0)) 
				{
					d = b;
					fcInit = fb;
					d2=e=c-b;
				}
				// Keep c as the point with the smaller |f|.
				if (Math.Abs(fcInit) < Math.Abs(fc)) 
				{
					// switch values of C and D
					b = c; c=d; d=b;   
					fb = fc; fc=fcInit; fcInit=fb;
				}

				double tol1=2.0*EPS*Math.Abs(c)+0.5*tol;
				double xm=0.5*(d-c);
				if (System.Math.Abs(xm) <= tol1 || fc == 0.0)
					return c;
				if (Math.Abs(d2) >= tol1 && Math.Abs(fb) > Math.Abs(fc)) 
				{
					// Attempt inverse quadratic interpolation.
					double s = fc/fb;
					double p, q;
					if (b == d) {
						p= 2.0*xm*s;
						q=1.0-s;
					} 
					else 
					{
						q= fb/fcInit;
						double r = fc/fcInit;
						p=s*(2.0*xm*q*(q-r)-(c-b)*(r-1.0));
						q=(q-1.0)*(r-1.0)*(s-1.0);
					}
					if (p > 0.0) q = -q;
					p=Math.Abs(p);
					double min1=3.0*xm*q-Math.Abs(tol1*q);
					double min2=Math.Abs(d2*q);
					// Interpolation is accepted only if it stays inside the bracket and shrinks
					// faster than the step before last.
					if (2.0*p < (min1 < min2?min1:min2)) 
					{
						// Accept interpolation.
						d2=e;
						e=p/q;
					}
					else 
					{
						// Interpolation failed, use bisection.
						d2=xm;
						e=d2; 
					}
				} 
				else 
				{
					// Bounds decreasing too slowly, use bisection.
					d2=xm;
					e=d2;
				}
				// Move last best guess to B.
				b=c;
				fb=fc;
				if (Math.Abs(e) > tol1)
					// Evaluate new trial root.
					c+=e;
				else
					c += Functions.NRSign(tol1,xm);
				fc=f[c];
			}
			if (throwException)
				throw new System.Exception("Brent search fails to converge in "+maxIterNo+" steps!");
			// Returns NaN when the search does not converge and ThrowException is off.
			return double.NaN;
		}
		/// <summary>
		/// Finds one root for each sign change among n subintervals of [ax,bx].
		/// </summary>
		public double[] BrentSearch(double ax, double bx, int n)
		{
			double[] aa, bb;
			double[] zeros = new double[this.Bracket(ax, bx, n, out aa, out bb)];
			for (int i = 0; i < zeros.Length; i++)
				zeros[i] = this.BrentSearch(aa[i], bb[i]);

			return zeros;
		}
		#endregion Brent methods
		#region constants and properties
		private static readonly double EPS = 3e-8;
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
		public SVSolver(SVFunction f)
		{
			this.f = f;
		}
		#endregion constructor
	}
}

/*
 * Supplies static numerical and statistical helpers on top of Functions: tolerance tests,
 * log-scale sums, special functions (log-gamma, incomplete gamma and beta, error function), a
 * cubic solver, interpolation, Givens rotations, entropy, empirical p-values, random sampling and
 * multiple-testing p-value adjustment. Most methods are independent pure functions. Log and
 * LogFactorial share static caches that fill on first use. The random methods all draw from the
 * static random, iseed and normal fields, which Init reseeds or replaces, so Init must run before
 * any draw that has to be reproducible. GammaIncomplete and BetaIncomplete each choose between a
 * series and a private continued-fraction helper, and all of these rest on LogGamma.
 */
using System;

using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	/// <summary>
	/// static function class for the Statistics namespace 
	/// </summary>
    public class NStat : Functions
    {
        /// <summary>
        /// VirtualZero is the tighter tolerance and backs IsVirtualZero, IsVirtuallyEqual and
        /// Entropy. CloseToZero is ten thousand times larger and backs IsCloseToZero, IsAlmostEqual
        /// and the SumTo checks.
        /// </summary>
        public static readonly double VirtualZero = 1.0e-10;
        public static readonly double CloseToZero = 1.0e-6;

        //used to calculate GammaLog
        private static readonly double[] LG_COEFF = new double[]{
            76.18009172947146,-86.50532032941678,24.01409824083091,-1.231739572450155,0.001208650973866179,-5.395239384953e-06};

        /// <summary>
        /// The comparison is inclusive, so a value of exactly 1e-6 counts as zero.
        /// </summary>
        public static bool IsCloseToZero(double d) { return Math.Abs(d) <= CloseToZero; }
        public static bool IsAlmostEqual(double d1, double d2) { return Math.Abs(d1 - d2) <= CloseToZero; }

        /// <summary>
        /// Compares the total against the loose tolerance; for example {0.3, 0.3, 0.4000005} passes
        /// SumToOne because its error of 5e-7 is under 1e-6.
        /// </summary>
        public static bool SumToOne(double[] dArray) { return IsAlmostEqual(Functions.Sum(dArray), 1.0); }
        public static bool SumToZero(double[] dArray) { return IsAlmostEqual(Functions.Sum(dArray), 0); }
        /// <summary>
        /// The weighted form requires the InnerProduct of the values and weights, computed with
        /// FO.Product2, to lie within CloseToZero of zero.
        /// </summary>
        public static bool SumToZero(double[] dArray, double[] weights)
        { return IsAlmostEqual(Functions.InnerProduct(dArray, weights, new FO.Product2()), 0); }

        public static bool IsVirtualZero(double d) { return Math.Abs(d) <= VirtualZero; }
        public static bool IsVirtuallyEqual(double d1, double d2) { return Math.Abs(d1 - d2) <= VirtualZero; }

        /// <summary>
        /// Natural log of 2, which EntropyBase2 divides by to turn nats into bits.
        /// </summary>
        public static readonly double Log2 = Math.Log(2.0);

        /// <summary>
        /// Computes sqrt(a²+b²) by factoring out the larger magnitude, so the squared ratio is at
        /// most 1 and large inputs cannot overflow. For a=3, b=4 the second branch has ratio 0.75
        /// and returns 4·sqrt(1.5625) = 5.
        /// </summary>
        public static double Hypotenuse(double a, double b)
        {
            if (Double.IsNaN(a) || Double.IsNaN(b)) { return Double.NaN; }
            if (Math.Abs(a) > Math.Abs(b))
            {
                double ratio = b / a;
                return Math.Abs(a) * Math.Sqrt(1.0 + ratio * ratio);
            }
            // This branch is reached only when |a| ≤ |b|; if b is zero then a is zero too, and the
            // method returns 0 without dividing.
            if (b != 0.0)
            {
                double ratio = a / b;
                return Math.Abs(b) * Math.Sqrt(1.0 + ratio * ratio);
            }
            return 0.0;
        }
        /// <summary>
        /// Both bounds are inclusive.
        /// </summary>
        public static bool BetweenZeroOne(double d) { return d >= 0.0 && d <= 1.0; }
        public static bool Between(double d, double min, double max) { return d >= min && d <= max; }

        //Log scaled summation
        public static double LogOfSum(double[] valueList, int maxIndex)
        {
            // Returns ln(Σ e^v) for values on the log scale. It subtracts valueList[maxIndex]
            // before exponentiating, so the largest term becomes e^0 = 1 and no term can overflow;
            // maxIndex must point at the largest entry for that to hold. Negative-infinity entries
            // stand for zero and are skipped.
            double sum = 0.0;
            for(int i=0; i < valueList.Length; i++)
            if (!Double.IsNegativeInfinity(valueList[i])) sum += Math.Exp(valueList[i] - valueList[maxIndex]);  

            // With a finite maximum the sum is at least 1. It equals exactly 1 when every other
            // term underflows, and then the maximum alone is returned. If the maximum is negative
            // infinity, every term is skipped and negative infinity comes back. Example: logs 0
            // and ln 3 with maxIndex 1 give sum 1/3 + 1, so the result is ln 3 + ln(4/3) = ln 4.
            if (sum<=1.0)
                return valueList[maxIndex];
            else
                return valueList[maxIndex] + Math.Log(sum);
        }

        /// <summary>
        /// Packs both logs into an array and passes the index of the larger one, so LogOfSum(ln a,
        /// ln b) returns ln(a+b) without leaving the log scale.
        /// </summary>
        public static double LogOfSum(double logA, double logB)       
        {
            double[] d = new double[2];
            d[0] = logA;
            d[1] = logB;
            return LogOfSum(d, Math.Max(logA, logB)==logA?0:1); 
        }


        /// <summary>
        /// A zero denominator returns 0, whatever the numerator, rather than infinity or NaN.
        /// </summary>
        public static double SafeDivide(double num, double denom)
		{
			if(denom==0) return 0.0;
			return num/denom;
		}

        /// <summary>
        /// Maps a running index to a (row, column) pair whose column is strictly below its row,
        /// walking the rows in order: 0→(1,0), 1→(2,0), 2→(2,1), 3→(3,0). The loop steps index
        /// times from (1,0) and moves to the next row once the column reaches row−1, so the cost
        /// grows linearly with index.
        /// </summary>
        public static IntPair UTAxes(int index)
        {
            //for ordered (i.e. upper) triangle matrix
            if (index == 0) return new IntPair(1,0);
            int i = 1;
            int j = 0;
            for(int n=0; n < index; n++)
            {
                if (i == j + 1)
                {
                    i++;
                    j = 0;
                }
                else
                    j++;
            } 
            return new IntPair(i,j);
        }
        
        /// <summary>
        /// Rotates the point clockwise about the origin by degree, since the angle is subtracted,
        /// and keeps its distance from the origin, which is held in originalRadian. Example: (1,0)
        /// rotated by 90 has angle −90 and becomes (0,−1), up to rounding.
        /// </summary>
        public static DoublePair Rotate(DoublePair dp, double degree)
        {
            // Angles outside [−360, 360] throw, and a zero angle returns the same pair without any
            // computation.
            if(degree > 360 || degree < -360)  
                throw new Exception("Invalid argments for Functions.Rotate (must between -360 and 360).");
            if(degree == 0) return dp;

            double radian2DegreeRatio = 180 / Math.PI;
            double originalRadian = Math.Sqrt(dp.First * dp.First + dp.Second * dp.Second);
            double originalDegree = radian2DegreeRatio * Math.Atan2(dp.Second, dp.First);
		    double rotatedDegree = originalDegree - degree;
		
            // Atan2 yields angles in (−180, 180], and the subtracted degree is at most 360 in
            // magnitude, so a single wrap of 360 brings the result back into that range.
            if(rotatedDegree < -180) 
                rotatedDegree += 360;
            else if(rotatedDegree > 180)
                rotatedDegree -= 360;
            return new DoublePair(Math.Cos(rotatedDegree / radian2DegreeRatio) * originalRadian,
                                Math.Sin(rotatedDegree / radian2DegreeRatio) * originalRadian);
        }


        /// <summary>
        /// logList holds ln 1 … ln 1000 at positions 0…999 once Log has filled it. factList holds
        /// ln k! at position k and grows on demand in LogFactorial.
        /// </summary>
        private static DoubleList logList = new DoubleList();
        private static DoubleList  factList = new DoubleList();

        /// <summary>
        /// Returns ln x for x ≥ 1; the lookup uses x−1. The first call with x ≤ 1000 fills all 1000
        /// entries at once, and later calls in that range are plain lookups. Values of x above 1000
        /// always go straight to Math.Log.
        /// </summary>
        public static double Log(int x)
        {
            if(logList.Count >= x) 
                return (double)logList[x-1];
            else if (x>1000) 
                return Math.Log((double)x) ;
            else
            {
                for(int i=1; i <= 1000; i++)   
                    logList.Add(Math.Log((double)i));
                return logList[x-1];
            }
        }

        //sterling's Formula
        public static double LogFactorial(int x)
        {
            // From 100 upward, Stirling's approximation with the 1/(12x) correction replaces the
            // table, so factList never grows past position 99.
            if (x>=100) //stirling's formula
                return x*Math.Log(x)-x+0.5*Math.Log(2.0*x*Math.PI)+1.0/(12.0*x);   

            // If factList[x] already holds ln x!, it is returned. Otherwise the list is extended
            // from its current end, each entry adding ln i to the previous one, seeded with ln 0!
            // = 0. Example: an empty cache and x=3 give 0, 0, ln 2, ln 6.
            if (factList.Count > x) 
                return (double)factList[x];
            else
            {
                if (factList.Count == 0) factList.Add(0.0);
                for(int i= factList.Count; i <= x;  i++)   
                    factList.Add((double)factList[i-1] + Math.Log((double)i));  
                return (double)factList[x];
            }
        }
        
        /// <summary>
        /// Computes ln C(n,k) as a difference of three log-factorials; for example n=4, k=2 gives
        /// ln 24 − 2·ln 2 = ln 6. It needs 0 ≤ k ≤ n so that n−k is not negative.
        /// </summary>
        public static double LogBinomial(int n, int k)
        {
            return LogFactorial(n) - LogFactorial(k) - LogFactorial(n-k);
        }

        /// <summary>
        /// Approximates ln Γ(d) for d &gt; 0 as a series in LG_COEFF multiplied by a
        /// power-and-exponential prefactor. Each loop pass increments x before dividing, so the six
        /// coefficients are divided by d+1 through d+6. A NaN input is returned unchanged.
        /// </summary>
        public static double LogGamma(double d)
        {
            int i;
            double x,tmp,ser,gamma;
            if (Double.IsNaN(d))  return Double.NaN; 
            x = d;
            tmp = d +5.5;
            tmp -= (d + 0.5) * Math.Log(tmp); 
            ser = 1.000000000190015;
            for (i=0;i<=5;i++){ser+=LG_COEFF[i]/(x=(x+1));}
            return  -tmp+Math.Log(2.5066282746310007*ser/d);          
        }

        /// <summary>
        /// Exponentiates LogGamma, so it shares LogGamma's domain and overflows to infinity for
        /// large d.
        /// </summary>
        public static double Gamma(double d)   { return Math.Exp(LogGamma(d));}  

        /// <summary>
        /// Works in log-gammas so intermediate values stay small; Beta then exponentiates the
        /// result.
        /// </summary>
        public static double LogBeta(double a, double b){return LogGamma(a) + LogGamma(b) - LogGamma(a + b);}
        public static double Beta(double a, double b){return Math.Exp(LogBeta(a,b));}

        // Complementary error function
        public static double Erfc(double x)
        {
            // Evaluates a fitted polynomial in t = 1/(1 + z/2) inside an exponential, with z =
            // |x|. Negative inputs use erfc(−x) = 2 − erfc(x), so results lie between 0 and 2.
            if (Double.IsNaN(x)) return Double.NaN; 
            double z = Math.Abs(x);
            double t = 1.0 / (1.0 + 0.5 * z);
            double ans = t * Math.Exp(-z*z-1.26551223+t*(1.00002368+t*(0.37409196+t*(0.09678418+
                    t*(-0.18628806+t*(0.27886807+t*(-1.13520398+t*(1.48851587+t*(-0.82215223+
                    t*0.17087277)))))))));
            return x >= 0.0 ? ans : 2.0 - ans;
        }

        // partial (or regularized) incomplete gamma function
        private static double GammaSeries(double a, double x)
        {
            // Computes the lower regularized gamma P(a,x) as a series. Terms start at 1/a, and
            // each new term is the previous one times x/(a+n). The loop stops once a term falls
            // below EPS relative to the running sum, then scales by e^−x·x^a/Γ(a). The loop has no
            // iteration cap and ends because the ratio x/(a+n) eventually drops below 1. Invalid a
            // or x gives NaN, and x = 0 gives exactly 0.
            if ((a <= 0.0) || (x < 0.0)) return Double.NaN; 
            if (x == 0.0) return 0.0;
            double gln = LogGamma(a);
            double ap = a;
            double sum = 1 / a;
            double del = sum;
            while(true)
            {
                ap += 1.0;
                del *= x/ap;
                sum += del;
                if (Math.Abs(del) < Math.Abs(sum) * EPS) break;
            }
            return sum * Math.Exp(-x + a * Math.Log(x) - (gln));
        }

        // partial (or regularized) incomplete gamma function
        private static double GammaCF(double a, double x)
        {
            // Computes the upper regularized gamma Q(a,x) as a continued fraction. fpmin replaces
            // any denominator that comes near zero, so no update divides by zero, and c starts at
            // 1/fpmin for the same reason. Convergence is declared when a step's factor del lies
            // within fpmin of 1; if 999 passes go by without that, NaN is returned.
            double fpmin = 1e-30;
            int itmax = 1000;

            if ((a <= 0.0) || (x <= 0.0)) return Double.NaN; 
            double gln = LogGamma(a);
            double b = x + 1.0 - a;
            double c = 1 / fpmin;
            double d = 1 / b;
            double h = d;
            for(int i = 1; i <itmax; i++)
            {
                double an = -i * (i - a);
                b += 2.0;
                d = an*d + b;
                if (Math.Abs(d) < fpmin) d = fpmin;
                c = b + an/c;
                if (Math.Abs(c) < fpmin) c = fpmin;
                d = 1/d;
                double del = d*c;
                h *= del;
                if (Math.Abs(del - 1) < fpmin)
                    return Math.Exp(-x + a * Math.Log(x) - (gln)) * h;
            }
            return Double.NaN;
        }

        // (also known as regularized incomplete gamma function)
        public static double GammaIncomplete(double a, double x)
        {
            // Picks the evaluator by region. Below a+1 the series converges quickly and gives P
            // directly; otherwise the continued fraction gives Q and P = 1 − Q. A NaN from either
            // helper propagates, since 1 − NaN is NaN.
            if (Double.IsNaN(x))  
                return Double.NaN;
            if(x < a + 1.0)
                return GammaSeries(a, x);
            else
                return 1.0 - GammaCF(a, x);
        }

        // partial (or regularized) incomplete beta function
        private static double BetaCF(double alpha, double beta, double x)
        {
            // Each pass applies one even-numbered and one odd-numbered fraction term, with the
            // same near-zero guard on d and c for both. It returns the product h once a full step
            // changes it by a factor within EPS of 1, or NaN after 999 passes.
            double fpmin = 1e-30; 
            int itmax = 1000;

            double ab = alpha + beta;
            double ap = alpha + 1.0;
            double am = alpha - 1.0;
            double c = 1.0;
            double d = 1.0 - ab * x/ap;
            if (Math.Abs(d) < fpmin) d = fpmin;
            d = 1/d;
            double h = d;
            for(int i=1; i < itmax; i++)
            {
                double i2 = 2.0*i;
                double aa = i*(beta - i)*x/((am  + i2)*(alpha + i2));
                d = 1.0 + aa*d;
                if (Math.Abs(d) < fpmin) d = fpmin;
                c = 1.0 + aa / c;
                if (Math.Abs(c) < fpmin) c = fpmin;
                d = 1 / d;
                h *= d*c;
                aa = -(alpha + i)*(ab + i)*x/((alpha + i2)*(ap + i2));
                d = 1.0 + aa*d;
                if (Math.Abs(d) < fpmin) d = fpmin;
                c = 1.0 + aa / c;
                if (Math.Abs(c) < fpmin) c = fpmin;
                d = 1 / d;
                double del = d * c;
                h *= del;
                if (Math.Abs(del - 1.0) < EPS) return h;
            }
            return Double.NaN; 
        }

        // partial (or regularized) incomplete beta function
        public static double BetaIncomplete(double alpha, double beta, double x)
        {
		    // Computes the regularized I_x(alpha, beta). Inputs at or outside the ends of (0,1)
		    // clamp to 0 or 1. The prefactor bt = x^alpha·(1−x)^beta/B(alpha, beta) is formed in
		    // log space.
		    double bt;

            if(Double.IsNaN(x))
                return Double.NaN;
            if (x<=0.0)
                return 0.0;
            if (x>=1.0)
                return 1.0;
            bt = Math.Exp(LogGamma(alpha + beta) -  LogGamma(alpha) -
                LogGamma(beta) + alpha * Math.Log(x) + beta * Math.Log(1.0 - x));
            // The continued fraction converges fast for x below (alpha+1)/(alpha+beta+2). Above
            // that point the code uses I_x(a,b) = 1 − I_{1−x}(b,a) and swaps the parameters.
            // Example: alpha = beta = 2 and x = 0.3 give a split point of 0.5, so the direct
            // branch runs.
            if (x < (alpha + 1.0) / (alpha + beta + 2.0))
		    	return bt * BetaCF(alpha, beta, x) / alpha;
            else
		    	return 1.0 - bt * BetaCF(beta, alpha, 1.0 - x) / beta;
        }

        /// <summary>
        /// The inverse hyperbolic functions are built from logarithms. Acosh gives NaN below 1
        /// through its square root. Atanh reaches infinity at ±1 and gives NaN beyond.
        /// </summary>
        public static double Asinh(double x){return Math.Log(x+Math.Sqrt(1+ x*x));}
        public static double Acosh(double x)   
        {
            if (Double.IsNaN(x)) return Double.NaN; 
            return 2*Math.Log(Math.Sqrt(x/2 + 0.5)+Math.Sqrt(x/2-0.5));
        }
        public static double Atanh(double x)   
        {
            if(Double.IsNaN(x)) return Double.NaN; 
            return Math.Log(1+x)/2 - Math.Log(1-x)/2;
        }

        /// <summary>
        /// Returns the real roots of a3x³+a2x²+a1x+a0 in an array whose length is the number of
        /// roots found: 0, 1, 2 or 3. Lower-degree cases are detected first, so only a true cubic
        /// is divided by a3.
        /// </summary>
        public static double[] SolveCubic(double a3, double a2, double a1, double a0)
        {
            //solve:  a3 x^3 + a2 x^2 + a1 x + a0 = 0

            if(a1==0 && a2==0 && a3==0) return new double[0];
            // Here a1 is the only nonzero higher coefficient, since the earlier check rules out a1
            // = 0, and the single root is −a0/a1.
            if(a3==0 && a2==0)      //special case of linear equation
            {
                double[] d = new double[1];
                d[0]= -a0/a1;
                return d;
            }

            // The sign of the discriminant picks one double root, two roots with the +√D root
            // first, or none. The comparison with zero is exact. Example: x²−3x+2 has D = 1 and
            // roots 2 and 1.
            if (a3==0)       // special case of quadratic equation
            {
                double D = a1*a1 - 4 * a0 *a2;
                switch(Math.Sign(D))
                {
                    case 0:
                        double[] x = new double[1];
                        x[0] = -a1/(2*a2);
                        return x;
                    case 1:  //positive
                        double[] r = new double[2];
                        r[0] = (-a1 +Math.Sqrt(D))/(2*a2);
                        r[1] = (-a1 - Math.Sqrt(D))/(2*a2);
                        return r;
                   default:  //negative
                        return new double[0];
                }
            }

            // Dividing by a3 makes the cubic monic. p and q then describe the shifted equation t³
            // + p·t = q, where x = t − a2/3.
            a2 /= a3;
            a1 /= a3;
            a0 /= a3;
            double p = (3.0 * a1 - a2 * a2) / 3.0;
            double q = (9.0 * a1 * a2 - 27.0 * a0 - 2.0 * a2 * a2 * a2) / 27.0;
            // With p exactly zero the equation is t³ = q, and the signed cube root of q is
            // returned as the only value.
            if(p==0)
            {
                double[] tx = new double[1];
                tx[0] = Math.Sign(q)*Math.Pow(Math.Abs(q),1.0/3.0);
                return tx;
            }

            // xx is q scaled against the root scale 2√(|p|/3) that is applied later, and its value
            // picks the case. p > 0 gives one real root through sinh. p < 0 with |xx| ≥ 1 gives
            // one root through cosh. |xx| < 1 gives three roots through cos at one third of
            // acos(xx), spaced by 2π/3.
            double xx = 0.5 * q * Math.Sqrt(Cubic(3.0 / Math.Abs(p)));
            DoubleList list = new DoubleList();
            if (p > 0)
                list.Add(Math.Sinh(Asinh(xx) / 3.0)); 
            else if (xx >= 1) 
                list.Add(Math.Cosh(Acosh(xx) / 3.0));
            else if(xx <= -1) 
                list.Add(-1*Math.Cosh(Acosh(-xx) / 3.0));
            else
            {
                list.Add(Math.Cos(Math.Acos(xx) / 3.0)); // find roots from 0 to \pi
                list.Add(Math.Cos(Math.Acos(xx) / 3.0 + 2.0 * Math.PI / 3.0)); // find roots from \pi to 2\pi
                list.Add(Math.Cos(Math.Acos(xx) / 3.0 + 2*2.0 * Math.PI / 3.0)); // find roots from 2\pi to 3\pi
            }

            // Each unit-scale value is mapped back to x by the factor c and the shift k = −a2/3.
            // Example x³−x: p = −1 and q = 0, so xx = 0. The cosines are 0.866, −0.866 and 0, and
            // c = 1.1547 turns them into 1, −1 and 0.
            double[] d0 = list.ToArray();
            double c = 2.0 * Math.Sqrt(Math.Abs(p) / 3.0);
            double k = -a2 / 3.0;
            for(int i=0; i < d0.Length; i++)   d0[i] = c*d0[i] + k;
            return d0;
        }

        /// <summary>
        /// Interpolates piecewise-linearly at v; x must be in ascending order for the bisection to
        /// work. Values below x[0] or above the last x take the end y values instead of
        /// extrapolating. Bisection narrows i and j until they are adjacent with v between x[i] and
        /// x[j], then blends the y values. Example: x = {0,10}, y = {0,100}, v = 2.5 gives 25.
        /// </summary>
        private static double Approximate(double[] x, double[] y, double v)
        {
            int n = x.Length;
            int  i = 0;   // let i denote the low index
            int j = n-1;  // and j the high one
            int ij = 0;

            // Handle out-of-domain points
            if ( v < x[i]) return  y[i];
            if ( v > x[j]) return  y[j];

            // Find the correct interval by bisection
            while (i < j - 1)
            {
                ij = ( i + j) / 2;if (v < x[ij]) j = ij; else i = ij;
            }
	
            // Compute the interpolate
            if (v == x[j]) return y[j];
            if (v == x[i]) return y[i];
            else   return y[i] + (y[j] - y[i])*((v - x[i])/(x[j] - x[i]));
        }

        
        /// <summary>
        /// Checks that x and y pair up and hold at least two points, then interpolates each output
        /// position independently. An empty xOut gives an empty result.
        /// </summary>
        public static double[] Approximate(double[] x, double[] y, double[] xOut)
        {
            if(x.Length != y.Length) throw new Exception("Input array is not valid.");
            if(x.Length <2) throw new Exception("Need at least two points to approximate.");
            double[] yOut = new double[xOut.Length];
            for (int i=0; i < yOut.Length; i++) yOut[i] = Approximate(x,y,xOut[i]); 
            return yOut;
        }

        /// <summary>
        /// Builds a rotation (c, s) with c²+s² = 1 that maps (x1, x2) to (r, 0) and returns r. In
        /// the general case w = x2/x1, c = 1/√(1+w²) and s = c·w, so r has magnitude √(x1²+x2²) and
        /// the sign of x1. Example: (3,4) gives c = 0.6, s = 0.8, r = 5, and (−3,4) gives s = −0.8,
        /// r = −5. A zero input skips the division and returns the other value.
        /// </summary>
        public static double GivensRotation(double x1,  double x2,  out double c,  out double s)
        {
            if (x1 == 0) 
            {
                c = 0.0;
                s = 1.0;
                return x2;
            }
            else if(x2 == 0)
            {
                c = 1.0;
                s = 0.0;
                return x1;
            }

            else 
            {
                double w = (x2 / x1);
                double d = (w * w);
                c = (Math.Sqrt((1.0 / (d + 1.0))));
                s = (c * w);
                return ((c * x1) + (s * x2));
            }
        }

        //eliminate the last value of x into the first x[length-1]
        public static double GivensRotation(double[] x, out double[] c, out double[] s)
        {
            // Works on a copy, so x is left untouched. From the second-to-last element down to the
            // first, each element is rotated into the last slot, and its c and s are stored at the
            // same index. The returned last slot has the vector's Euclidean length as its
            // magnitude. x needs at least one element, because the output arrays have length
            // len−1.
            double[] r = Functions.Copy(x);
            int len = x.Length;
            c = new double[len-1];
            s = new double[len-1];

            for(int i=len-2; i >= 0; i--)
                r[len-1] = GivensRotation(r[i],r[len-1], out c[i],  out s[i]);

            return r[len-1];
        }


        /// <summary>
        /// Works like GivensRotation with the roles of c and s exchanged: s = 1/√(1+t²), c = s·t,
        /// and the zero cases are swapped to match. For (3,4) this gives s = 0.6, c = 0.8 and
        /// returns 5.
        /// </summary>
        public static double GivensRotation2(double x1,  double x2,  out double c,  out double s)
        {
            if (x1 == 0) 
            {
                c= 1.0;
                s = 0.0;
                return x2;
            }
            else if(x2 == 0)
            {
                c = 0.0;
                s = 1.0;
                return x1;
            }

            double t = (x2 / x1);
            double d = (t * t);
            s = (Math.Sqrt((1.0 / (d + 1.0))));
            c = (s * t);
            return ((s * x1) + (c * x2));
        }

        //eliminate the last value of x into the first x[length-1]
        public static double GivensRotation2(double[] x, out double[] c, out double[] s)
        {
            // The vector form built on GivensRotation2 keeps the same copy, back-to-front order
            // and storage of c[i] and s[i].
            double[] r = Functions.Copy(x);
            int len = x.Length;
            c = new double[len-1];
            s = new double[len-1];

            for(int i=len-2; i >= 0; i--)
                r[len-1] = GivensRotation2(r[i],r[len-1], out c[i],  out s[i]);

            return r[len-1];
        }

        /// <summary>
        /// Computes a rank correlation: both inputs are converted to ranks and Correlation is
        /// applied to the two rank arrays. The tie counts from Rank are discarded.
        /// </summary>
        public static double RankCorrelation(double[] d1, double[] d2)
        {
            double tie1, tie2;
            double[] rank1 = Rank(d1, out tie1);
            double[] rank2 = Rank(d2, out tie2);
            return Correlation(rank1, rank2);
        }
       
        
        //start numbered from 0
        public static void Shuffle(int[] iArray)
        {           
            // Permutes the array in place. Each position i swaps with a position drawn from [i,
            // length), which may be i itself, so a position is settled once it has been visited.
            // Next floors into that half-open range, so j never reaches the length.
            for(int i=0; i < iArray.Length; i++)
            {
                int j = NStat.Next(i,iArray.Length); 
                int temp = iArray[i];
                int tempj = iArray[j];
                iArray[i] = tempj;
                iArray[j] = temp;
            }
        }

        /// <summary>
        /// Runs the same shuffle over blocks of preserveNo consecutive entries, so each block moves
        /// intact. With length 7 and preserveNo 2 there are 3 blocks, and the last entry never
        /// moves. temp keeps block i while block j is copied over it. preserveNo must be nonzero
        /// for the division.
        /// </summary>
        public static void Shuffle(int[] iArray, int preserveNo)
        {           
            int len = iArray.Length/preserveNo;
            for(int i=0; i < len; i++)
            {
                int j = NStat.Next(i,len); 

                int[] temp = new int[preserveNo];
                Array.Copy(iArray, i*preserveNo, temp, 0, preserveNo);

                Array.Copy(iArray, j*preserveNo, iArray, i*preserveNo, preserveNo);
                Array.Copy(temp, 0, iArray, j* preserveNo, preserveNo);
            }
        }
        
        /// <summary>
        /// Shuffles the array returned by Functions.Index(n) and wraps the permutation in a Subset.
        /// </summary>
        public static Subset Sample(int n)
        {
            int[] indexArray = Functions.Index(n);
            Shuffle(indexArray);
            return new Subset(indexArray);
        }
        
        
        /// <summary>
        /// Computes Shannon entropy in natural-log units. Entries at or below VirtualZero,
        /// negatives included, are skipped because p·ln p tends to 0. Example: {0.5, 0.5} gives ln
        /// 2 ≈ 0.693.
        /// </summary>
        public static double Entropy(double[] dArray)
        {
            double entropy = 0;
            for (int i=0; i < dArray.Length; i++)
            {
                if(dArray[i] <= VirtualZero)
                    continue;
                else
                    entropy += dArray[i] * Math.Log(dArray[i]);
            }
            return -1.0 * entropy;
        }

        /// <summary>
        /// Computes the same sum in bits by dividing by Log2. Only exact zeros are skipped here.
        /// Example: {0.5, 0.5} gives 1.
        /// </summary>
        public static double EntropyBase2(double[] dArray)
        {
            double entropy = 0;
            for (int i=0; i < dArray.Length; i++)
            {
                if(dArray[i] == 0)
                    continue;
                else
                    entropy += dArray[i] * Math.Log(dArray[i]);
            }
            return -1 * (entropy/Log2);
        }

        /// <summary>
        /// Returns one minus the sum of squares; {0.5, 0.5} gives 0.5, and a single certain outcome
        /// gives 0.
        /// </summary>
        public static double Diversity(double[] dArray)
        {
            double sum = 0;
            for (int i=0; i < dArray.Length; i++) sum += dArray[i]*dArray[i]; 
		    double result = 1.0 - sum;
            return result;
        }

        /// <summary>
        /// Forms an empirical p-value from a sample of a statistic: the Functions.CountIf result
        /// for If.LTOrEq(dValue), divided by the sample size. Passing sort = true reorders the
        /// caller's array in place.
        /// </summary>
        public static double LeftPValue(double[] dArray, double dValue, bool sort)
        {
            if(sort) Array.Sort(dArray);
            return (double)Functions.CountIf(dArray, new If.LTOrEq(dValue)) / dArray.Length;
        }
        
        /// <summary>
        /// Mirrors LeftPValue, counting with If.GTOrEq(dValue).
        /// </summary>
        public static double RightPValue(double[] dArray,  double dValue, bool sort)
        {
            if(sort) Array.Sort(dArray);
            return (double)Functions.CountIf(dArray, new If.GTOrEq(dValue)) / dArray.Length;
        }

        /// <summary>
        /// Sorts at most once, here, and passes false to both one-sided calls, then doubles the
        /// smaller tail.
        /// </summary>
        public static double TwoSidedPValue(double[] dArray,  double dValue, bool sort)
        {
            if(sort) Array.Sort(dArray);
            double left = LeftPValue(dArray, dValue, false);
            double right = RightPValue(dArray, dValue, false);
            return Math.Min(left, right) *2;
        }

        /// <summary>
        /// Returns a percentile interval for the central fraction range of a sorted sample.
        /// Example: 100 values with range 0.95 give index1 = (int)2.5 = 2 and index2 = (int)96.5 =
        /// 96. When the sample is too small or the range too narrow for index1 to fall below
        /// index2, the indices are swapped so the smaller index always comes first.
        /// </summary>
        public static DoublePair CI(double[] dArray, double range, bool sort)
        {
            if(sort) Array.Sort(dArray);
            int index1 = (int)(dArray.Length * (1-range)/2);
            int index2 = (int)(dArray.Length * (1+range)/2 - 1);
            if(index1 < index2) 
                return new DoublePair(dArray[index1], dArray[index2]);
            else
                return new DoublePair(dArray[index2], dArray[index1]);
        }

        /// <summary>
        /// random serves NextDouble, Next, NextExponential and the shuffles. iseed drives only
        /// NextBit and NextBool and starts from the clock ticks. normal serves NextNormal.
        /// </summary>
        private static IRandom random = new Random0();
        private static ulong iseed = (ulong)DateTime.Now.Ticks;
        private static Distributions.Normal normal = new Distributions.Normal(0, 1);

        /// <summary>
        /// Reseeds both random and iseed from one seed so sequences repeat. The IRandom overload
        /// replaces only random and leaves iseed as it was.
        /// </summary>
        public static void Init(int seed)
        {
            random = new Random0(seed);
            iseed = (ulong)seed;
        }
        public static void Init(IRandom random)
        {NStat.random = random;}

        /// <summary>
        /// Advances iseed as a one-bit shift register. When the tested bit is set, the seed is
        /// XORed with a fixed mask, shifted and given a low 1 bit, and 1 is returned. Otherwise the
        /// seed is only shifted and 0 is returned.
        /// </summary>
        public static int NextBit()
        {
            if((iseed & 0x00020000) != 0)
            {
                iseed = ((iseed ^ 19)<< 1| 1);
                return 1;
            }
            else
            {
                iseed <<= 1;
                return 0;
            }
        }

        /// <summary>
        /// Adapts System.Random to IRandom; the seeded constructor gives a repeatable sequence.
        /// </summary>
        public class Random0 : IRandom 
        {
            private System.Random random;
            public Random0() { random = new System.Random();}
            public Random0(int seed) { random = new System.Random(seed);}
            public double NextDouble() { return random.NextDouble();}        
        }

        /// <summary>
        /// NextBool is true exactly when NextBit returns 0.
        /// </summary>
        public static bool NextBool(){return NextBit() == 0;}
        public static double NextNormal() { return normal.NextArray(1)[0];}  
        public static double NextDouble() { return random.NextDouble();}
        /// <summary>
        /// Scales a uniform [0,1) draw and truncates it, giving an integer in [0, maxValue) or
        /// [minValue, maxValue). Example: a draw of 0.99 with range 3 to 7 gives 3 + (int)3.96 = 6.
        /// </summary>
        public static int Next(int maxValue){ return (int)(random.NextDouble() * maxValue);}
        public static int Next(int minValue, int maxValue)
        { return (minValue + (int)(random.NextDouble() * (maxValue-minValue)));}
        
        /// <summary>
        /// Draws a standard exponential as −ln u. A draw of zero is repeated because ln 0 is
        /// negative infinity.
        /// </summary>
        public static double NextExponential()
        {
            double d = 0;
            do
            {
                d = NextDouble();
            }
            while(d == 0);
            return -Math.Log(d);
        }

        //fisher's inverse chi-square
        public static double FisherMetaAdjust(double[] pValues)
        {
            // Refers −2·Σ ln p to a chi-square with two degrees of freedom per p-value. A p-value
            // of 0 makes the statistic infinite. Example: p = {0.05, 0.05} gives about 11.98 on 4
            // degrees of freedom.
            double v = 0;
            for (int i=0; i < pValues.Length; i++) v += Math.Log(pValues[i]);
            v *= -2;
            return Distributions.ChiSquare.PValue(v, pValues.Length*2);
        }

        /// <summary>
        /// Every entry in MultiTestAdjustmentTypes is accepted by GetAdjustmentType, with "Holm"
        /// mapping to StepDownBonferroni.
        /// </summary>
        public static readonly string[] SSTypes = new string[]{"TypeIII", "TypeI"};
         public static readonly string[] MultiTestAdjustmentTypes = new string[] {"Bonferroni","Sidak","Holm", "StepUp", "FDR.BH","FDR.BY","(none)"};


        /// <summary>
        /// Accepts four spellings per type, such as "Type III", "TypeIII", "Type3" and "Type 3".
        /// Matching is exact and case-sensitive, and any other string throws.
        /// </summary>
        public static SSType GetSSType(string ssType)
        {
            switch(ssType)
            {
                case "TypeI" :
                case "Type1": 
                case "Type I" : 
                case "Type 1":  
                    return SSType.Type1;
                case "TypeII" :
                case "Type2": 
                case "Type II" :
                case "Type 2":
                    return SSType.Type2;
                case "TypeIII" : 
                case "Type3" : 
                case "Type III": 
                case "Type 3": 
                    return SSType.Type3;
                case "TypeIV" : 
                case "Type4" : 
                case "Type IV": 
                case "Type 4": 
                    return SSType.Type4;
                default:  throw new Exception("Invalid sum of square type:" +ssType);
            }
        }


        /// <summary>
        /// Several aliases share one result, for example "Holm" with "StepDownBonferroni" and
        /// "FDR.BH" with "BH". Unmatched strings throw.
        /// </summary>
        public static MultiTestAdjustmentType GetAdjustmentType(string adjustment)
        {
            switch(adjustment)
            {
                case "Bonferroni" :
                    return MultiTestAdjustmentType.Bonferroni;
                case "Sidak": 
                    return MultiTestAdjustmentType.Sidak;
                case "Holm": 
                case "StepDownBonferroni":
                    return MultiTestAdjustmentType.StepDownBonferroni;
                case "StepUp": 
                    return MultiTestAdjustmentType.StepUp;
                case "StepDownSidak":
                    return MultiTestAdjustmentType.StepDownSidak;
                case "FDR.BH" :
                case "BH" :
                    return MultiTestAdjustmentType.BH;
                case "FDR.BY" :
                    return MultiTestAdjustmentType.BY;
                case "(none)" :
                    return MultiTestAdjustmentType.None;
                default:  throw new Exception("Invalid adjustment type:" +adjustment);
            }
        }

        public static double[] AdjustPValue(double[] pValues, MultiTestAdjustmentType adjustment)
        {
            // Missing entries are removed and the rest are adjusted as one family sized by their
            // own count. Results are written back in order, with NaN at the missing positions.
            // Example: {0.01, missing, 0.02} under Bonferroni uses a count of 2 and gives {0.02,
            // NaN, 0.04}.
            if (Functions.HasMissing(pValues))
            {
                double[] pValues2 = Functions.RemoveMissing(pValues);
                pValues2 = AdjustPValue(pValues2, adjustment);
                double[] adjP2 = Functions.New(pValues.Length, Double.NaN);
                int n = 0;
                for (int i=0; i < adjP2.Length; i++)
                {
                    if (Functions.IsMissing(pValues[i])) continue;
                    adjP2[i] = pValues2[n++];
                }
                return adjP2;
            }

            int length = pValues.Length;
            switch(adjustment)
            {
                // None returns the input array itself, not a copy.
                case MultiTestAdjustmentType.None:
                    return pValues;

                // Bonferroni multiplies by the family size m and caps at 1. Sidak gives 1−(1−p)^m;
                // for example p = 0.01 with m = 5 gives about 0.049.
                case MultiTestAdjustmentType.Bonferroni:
                    double[] bon = new double[pValues.Length];
                    for (int i=0; i < bon.Length; i++)
                    {   
                        double d = pValues[i]* length;
                        bon[i] = Math.Min(1.0,d);
                    }
                    return bon;
                
                case MultiTestAdjustmentType.Sidak:
                    double[] sidak = new double[pValues.Length];
                    for (int i=0; i < sidak.Length; i++)    
                        sidak[i] =  1 - Math.Pow((1-pValues[i]),length);
                    return sidak;

                // The step methods share one pattern: the loops treat the cloned array as
                // ascending after Sort, and iArray[i] gives the original position of its i-th
                // entry, used at the end to scatter results back. Holm multiplies the i-th
                // smallest (counting from 0) by m−i, keeps a running maximum and caps at 1.
                // Example {0.01, 0.04, 0.03} returns {0.03, 0.06, 0.06}.
                case MultiTestAdjustmentType.StepDownBonferroni:
                    double[] dArray = (double[])pValues.Clone();
                    int[] iArray = new Sample(dArray).Sort();  
                    for(int i=0; i < dArray.Length; i++)
                    {
                        if (i==0)
                            dArray[i] = length * dArray[i];
                        else
                            dArray[i] = Math.Max(dArray[i-1], (length-i)*dArray[i]);    
                        dArray[i] = Math.Min(1,dArray[i]);
                    }

                    double[] result = new double[dArray.Length];
                    for(int i=0; i < iArray.Length; i++)
                        result[iArray[i]] = dArray[i];
                    return result;

                // Step-down Sidak gives the i-th smallest 1−(1−p)^(m−i) under the same running
                // maximum. p in [0,1] already keeps the result at or below 1.
                case MultiTestAdjustmentType.StepDownSidak:
                    double[] dArray2 = (double[])pValues.Clone();
                    int[] iArray2 = new Sample(dArray2).Sort();
                    for(int i=0; i < dArray2.Length; i++)
                    {
                        if (i==0)
                            dArray2[i] = 1-Math.Pow(1-dArray2[i], length);
                        else
                            dArray2[i] = Math.Max(dArray2[i-1], 1-Math.Pow(1-dArray2[i], length-i));
                    }

                    double[] result2 = new double[dArray2.Length];
                    for(int i=0; i < iArray2.Length; i++)
                        result2[iArray2[i]] = dArray2[i];
                    return result2;

                // Walks down from the largest value, which is kept. Each smaller value becomes the
                // lesser of the value above it and p times its count from the top (2, 3, …), so
                // the results never decrease with rank.
                case MultiTestAdjustmentType.StepUp:
                    double[] dArray3 = (double[])pValues.Clone();
                    int[] iArray3 = new Sample(dArray3).Sort();
                    for(int i=1; i < dArray3.Length; i++)
                        dArray3[length-1-i] = Math.Min(dArray3[length-i], (i+1)*dArray3[length-1-i]);
                    double[] result3 = new double[dArray3.Length];
                    
                    for(int i=0; i < iArray3.Length; i++)
                        result3[iArray3[i]] = dArray3[i];

                    return result3;

                // Walks down from the largest value: the value at 1-based rank k becomes the
                // lesser of the next value up and p·m/k. The largest keeps p, since m/m is 1.
                // Example: sorted {0.01, 0.02, 0.03} all become 0.03.
                case MultiTestAdjustmentType.BH:
                    double[] dArray4 = (double[])pValues.Clone();
                    int[] iArray4 = new Sample(dArray4).Sort();
                    for(int i=1; i < dArray4.Length; i++)
                        dArray4[length-1-i] = Math.Min(dArray4[length-i], length*dArray4[length-1-i]/(length-i));

                    double[] result4 = new double[dArray4.Length];
                    for(int i=0; i < iArray4.Length; i++)
                        result4[iArray4[i]] = dArray4[i];
                    return result4;

                // Works as in the BH case with the extra factor c = 1 + 1/2 + … + 1/m, which is
                // 1.5 when m = 2. The largest value is capped at 1, and the running minimum keeps
                // the rest at or below it.
                case MultiTestAdjustmentType.BY:
                    double[] dArray5 = (double[])pValues.Clone();
                    int[] iArray5 = new Sample(dArray5).Sort();
                    double c = 0;
                    for(int i=1; i <= length; i++) c += 1.0/i;
                       
                    dArray5[length-1] = Math.Min(1.0, c*dArray5[length-1]);
                    for(int i=1; i < dArray5.Length; i++)
                        dArray5[length-1-i] = Math.Min(dArray5[length-i], c*length*dArray5[length-1-i]/(length-i));

                    double[] result2a = new double[dArray5.Length];
                    for(int i=0; i < iArray5.Length; i++)
                        result2a[iArray5[i]] = dArray5[i];
                    return result2a;

                default:
                    throw new Exception("Invalid multiple test adjustment type.");
            }
        }
    }
}

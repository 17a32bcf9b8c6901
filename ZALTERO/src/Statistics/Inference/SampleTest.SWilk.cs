using System;

namespace ZALTERO.Statistics.Inference {
	public abstract partial class SampleTest {
		private partial class SWilk {
			/// <summary>
			/// Shapiro-Wilk W of a sorted complete sample (Royston's approximation of the normal
			/// scores coefficients, AS R94) and its p-value. ifault: 1 for fewer than 3 values, 6
			/// when all values are equal, 7 when x is not sorted, 2 above 5000 values (W and the
			/// p-value are still computed for 7 and 2).
			/// </summary>
			internal static void swilk(float[] x, out float w, out double pw, out int ifault) {
				int n = x.Length;
				w = one;
				pw = one;
				ifault = 0;
				if (n < 3) {
					ifault = 1;
					return;
				}
				// a[1..n/2] are the coefficients of the upper half, largest first; the lower half
				// takes them with the opposite sign.
				int nn2 = n / 2;
				double[] a = new double[nn2 + 1];
				double an = n;
				if (n == 3)
					a[1] = sqrth;
				else {
					double an25 = an + .25;
					double summ2 = 0;
					for (int i = 1; i <= nn2; i++) {
						a[i] = qnorm((float)((i - .375) / an25));
						summ2 += a[i] * a[i];
					}
					summ2 *= two;
					double ssumm2 = Math.Sqrt(summ2);
					float rsn = (float)(one / Math.Sqrt(an));
					double a1 = poly(c1, 6, rsn) - a[1] / ssumm2;
					// The one or two extreme coefficients come from polynomials in 1/sqrt(n); the
					// rest are the normal scores rescaled so that the squares sum to one.
					int i1;
					double fac;
					if (n > 5) {
						i1 = 3;
						double a2 = -a[2] / ssumm2 + poly(c2, 6, rsn);
						fac = Math.Sqrt((summ2 - two * a[1] * a[1] - two * a[2] * a[2]) / (one - two * a1 * a1 - two * a2 * a2));
						a[2] = a2;
					} else {
						i1 = 2;
						fac = Math.Sqrt((summ2 - two * a[1] * a[1]) / (one - two * a1 * a1));
					}
					a[1] = a1;
					for (int i = i1; i <= nn2; i++)
						a[i] /= -fac;
				}
				double range = x[n - 1] - x[0];
				if (range < small) {
					ifault = 6;
					return;
				}
				for (int i = 1; i < n; i++)
					if ((x[i - 1] - x[i]) / range > small)
						ifault = 7;
				if (n > 5000)
					ifault = 2;
				// W is the squared correlation of the data with the coefficients; w1 = 1 - W is
				// computed directly, which keeps its precision when W is close to 1.
				double[] coef = new double[n];
				double sa = 0, sx = 0;
				for (int i = 0; i < n; i++) {
					int j = n - 1 - i;
					coef[i] = i < j ? -a[i + 1] : (i > j ? a[j + 1] : 0);
					sa += coef[i];
					sx += x[i] / range;
				}
				sa /= n;
				sx /= n;
				double ssa = 0, ssx = 0, sax = 0;
				for (int i = 0; i < n; i++) {
					double asa = coef[i] - sa;
					double xsx = x[i] / range - sx;
					ssa += asa * asa;
					ssx += xsx * xsx;
					sax += asa * xsx;
				}
				double ssassx = Math.Sqrt(ssa * ssx);
				double w1 = (ssassx - sax) * (ssassx + sax) / (ssa * ssx);
				w = (float)(1 - w1);
				if (n == 3) {
					// Exact for three values.
					pw = Math.Max(0, pi6 * (Math.Asin(Math.Sqrt(w)) - stqr));
					return;
				}
				// Normalizing transformation of log(1 - W): for n up to 11 through
				// -log(gamma - log(1 - W)), above through log(1 - W) with log(n) as predictor.
				double y = Math.Log(w1);
				double m, s;
				if (n <= 11) {
					double gamma = poly(g, 2, (float)an);
					if (y >= gamma) {
						pw = small;
						return;
					}
					y = -Math.Log(gamma - y);
					m = poly(c3, 4, (float)an);
					s = Math.Exp(poly(c4, 4, (float)an));
				} else {
					float xx = (float)Math.Log(an);
					m = poly(c5, 4, xx);
					s = Math.Exp(poly(c6, 3, xx));
				}
				pw = pnorm(y, m, s);
			}
		}
	}
}

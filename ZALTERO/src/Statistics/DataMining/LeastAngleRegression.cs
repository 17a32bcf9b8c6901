/*
 * Fits a least angle regression or lasso coefficient path and chooses a point on it by
 * cross-validation. Fit centres and scales the predictors through LRContext. It then repeatedly
 * adds the predictors with the largest absolute current correlation, or under Lasso drops those
 * whose coefficients reach zero, while keeping an upper triangular Cholesky factor of the active
 * columns up to date and storing one beta column per step. RSS, R2 and Cp are computed along the
 * path, beta is scaled back, and everything is packed into a LARFit before the context is reset.
 * The GetBestFractionByCV overloads turn path norms into fractions, run CrossValidation, and keep
 * the first fraction within a tolerance of the minimum error.
 */
using System;
using System.Collections;
using System.Text;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.DataMining
{
	public partial class LeastAngleRegression : IRegression
	{
		private LARType type = LARType.Lar;
		public LARType Type { get { return type; } set { type = value; } }

		private IVectorError error = VectorErrors.RMSError;
		public IVectorError Error { get { return error; } set { error = value; } }

		/// <summary>
		/// A value of zero or less leaves the step limit to the default computed in Fit.
		/// </summary>
		private int maxStep;
		/// <summary>
		/// Multiplier on the standard error of the minimum CV error; the selection rule accepts the
		/// first fraction within minimum plus this many standard errors.
		/// </summary>
		private double cvErrorPrecision = 1.0;
		private int cvFold = 10;
		private int breakNo = 100;
		/// <summary>
		/// Number of extra fractions inserted between each pair of adjacent break points.
		/// </summary>
		private int cvBreakPrecision = 0;

		public double CVErrorPrecision { get { return cvErrorPrecision; } set { cvErrorPrecision = value; } }
		public int CVFold { get { return cvFold; } set { cvFold = value; } }
		public int CVBreakNo { get { return breakNo; } set { breakNo = value; } }
		public int CVBreakPrecision { get { return cvBreakPrecision; } set { cvBreakPrecision = value; } }
		public int MaxStep { get { return maxStep; } set { maxStep = value; } }

		public LeastAngleRegression()
		{
		}
		
		/// <summary>
		/// Collects the indices below k whose firstIn entry is positive, meaning variables that
		/// entered at some step; firstIn {0,3,1} with k=3 gives {1,2}.
		/// </summary>
		private Subset GetEffectiveSet(int k, int[] firstIn)
		{
			IntList eff = new IntList();
			for(int j=0;j<k;j++)
				if(firstIn[j]>0) eff.Add(j);
			return new Subset(eff.ToArray());
		}

		public LARFit Fit(ILogger logger, LRContext context, DoubleSymmetricMatrix gram)
		{
			// The Gram matrix must have one row per predictor column, and passing one forces the
			// Gram-based path.
			if(gram.Order != context.Cols) throw new Exception("Invalid gram matrix.");
			return Fit(logger, context, true, gram);
		}

		public LARFit Fit(ILogger logger, LRContext context)
		{
			return Fit(logger, context, context.UseGram, null);
		}

		public LARFit Fit(ILogger logger, LRContext context, bool useGram, DoubleSymmetricMatrix gram)
		{
			logger.WriteLine(type.ToString().ToUpper() + " sequence");
			double eps = Functions.EPS;
			int n = context.Rows;
			int m = context.Cols;
			Subset antiSet = new Subset(m), set = new Subset(m), fixedSet = new Subset(0);
			context.Init(logger);

			// compute samples means
			logger.WriteLine("Computing column means...");
			DoubleVector xMeans = context.XMeans();
			context.CenterX(xMeans);

			// compute samples norm
			logger.WriteLine("Computing column norms...");
			DoubleVector xNorm = context.XScalings();
			// Columns whose norm divided by sqrt(n) is below EPS go to fixedSet and leave antiSet,
			// so they are never candidates.
			Logical tiny = NMath.If(xNorm / Math.Sqrt(n), new If.LT(eps));
			if(tiny.AnyTrue)
			{
				fixedSet = set[tiny];
				antiSet = set[!tiny];
				logger.WriteLine("LARS step 0:\t" + tiny.TrueNo + " variables with tiny variance dropped for good.");
			}
			// Tiny columns get the norm eps*sqrt(n) so ScaleX does not divide by a near-zero
			// value.
			NMath.Set(xNorm, new Subset(tiny), eps * Math.Sqrt(n));
			context.ScaleX(xNorm);

			double yMean = context.YMean();
			context.CenterY(yMean);

			// compute initial absolute correlation and other quantities
			logger.WriteLine("Computing X'Y...");
			// c keeps the original X'y for the final RSS computation, while cBar is the running
			// correlation updated every step.
			DoubleVector c = context.XtY();
			DoubleVector cBar = c.Clone() as DoubleVector;

			DoubleVector yCentered = null;
			if(useGram && gram==null)
			{
				logger.WriteLine("Computing X'X...");
				gram = context.XtX(logger);
			}
			else if(!useGram)
			{
				// This centred copy is used only for the final RSS; the working residual y is a
				// separate copy taken below.
				yCentered = context.OutputCopy as DoubleVector;;
				NMath.Center(yCentered, yMean);
			}

			// restore y
			DoubleVector y = context.OutputCopy as DoubleVector;;

			// set maximum number of steps
			int maxStep;
			// Lar is capped at min(m, n-1) steps and Lasso at four times that; with m=10 and n=50
			// that is 10 or 40, and a positive MaxStep can only lower the cap.
			if(this.maxStep > 0)
				if(type == LARType.Lar) maxStep = Math.Min(this.maxStep, Math.Min(m, n-1));
				else maxStep = Math.Min(this.maxStep, 4*Math.Min(m, n-1));
			else
				if(type == LARType.Lar) maxStep = Math.Min(m, n-1);
				else maxStep = 4*Math.Min(m, n-1);

			// initialize storage
			DoubleMatrix beta = new DoubleMatrix(m, maxStep+1);
			DoubleVector maxAbsCor = new DoubleVector(0);
			DoubleVector yMu = new DoubleVector(0);
			// firstIn[j] holds the step at which variable j first entered, and stays 0 if it never
			// does.
			int[] firstIn = new int[m];
			// set2 lists active variables in entry order; the factor r and the sign vector s
			// follow the same order.
			Subset set2 = new Subset(0);
			DoubleUpperTriMatrix r = new DoubleUpperTriMatrix(0);
			Logical drop = new Logical(0);
			DoubleVector s = new DoubleVector(0);
			Subset dropSet = new Subset(0);

			// prepare storage for dropped variable information
			ArrayList dropInfo = new ArrayList();

			// prepare storage for change steps
			StringList steps = new StringList();

			int k=0;
			// count is passed by ref to the Cholesky update; if it still equals set2.Length
			// afterwards, the new column added no rank.
			int count = 0, lastStep = 0;

			// leave variables in the fixed set out from the first
			while((k<maxStep) && (set2.Length < Math.Min(m-fixedSet.Length, n-1)))
			{
				// s3 builds the step label, and pi records signed 1-based indices: positive for
				// additions, negative for drops.
				StringBuilder s3 = new StringBuilder();
				IntList pi = new IntList();

				k++;

				// compute absolute correlations
				DoubleVector abs_cB_set = NMath.SubVector(cBar, antiSet);
				DoubleVector abs_cB_varset = NMathFunctions.Abs(abs_cB_set);

				// get biggest absolute correlation and modify variables in the current set
				double C = NMathFunctions.MaxValue(abs_cB_varset);
				// When the previous Lasso step dropped variables, this step adds nothing and only
				// records those drops.
				if(!drop.AnyTrue)
				{
					// get possible addition candidates
					Logical candidates = NMath.If(abs_cB_varset, new If.GTOrEq(C-eps));
					// Candidates are removed so the step formula below compares only the variables
					// that stay inactive.
					abs_cB_set = NMath.SubVector(abs_cB_set, new Subset(!candidates));
					Subset candidateSet = antiSet[candidates];
					foreach(int candidate in candidateSet)
					{
						if(useGram)
							NMatrix.CholeskyUpdate(r, gram[candidate, candidate],
								NMath.SubVector(NMatrix.Col(gram, candidate), set2), ref count);
						else
							NMatrix.CholeskyUpdate(r, context.Col(set2), context.Col(candidate), ref count);
						// check for rigorous collinearity
						if(count == set2.Length)
						{
							// A collinear candidate is undone from the factor and moved to
							// fixedSet, so it never becomes a candidate again.
							r = NMatrix.Drop(r, set2.Length);
							fixedSet = fixedSet.Append(candidate);
							count = set2.Length;
		
							// Encoding as -candidate-1 lets index 0 be told apart from an
							// addition, which is stored as candidate+1.
							pi.Add(-candidate - 1);
							s3.Append("-" + context.GetVariableName(candidate) + ",");
							logger.WriteLine("LARS step " + k + ":\t Variable " + context.GetVariableName(candidate)+"(" +(candidate+1) + ")"+
								"\tcollinear; dropped for good");
						}
						else
						{
							/* To keep track of firstIn variables (for generalized degrees of freedom calculation)
							* the new variable has its associated position in int[] firstIn updated if it is still 0.
							* the position is the number of the step (k)
							* once assigned , it is kept unchanged.
							* no explicit removal is needed.
							*/
							if(firstIn[candidate] == 0) firstIn[candidate] = k;

							set2 = set2.Append(candidate);
							s = s.Append((double) Math.Sign(cBar[candidate]));
							pi.Add(candidate+1);
							s3.Append(context.GetVariableName(candidate) + ",");
							// lastStep is the number of beta columns, 0 through k, to keep at the
							// end.
							lastStep = k+1;

							logger.WriteLine("LARS Step " + k + ":\t Variable " + context.GetVariableName(candidate)+"(" +(candidate+1)+")"+ "\t added");
						}
					}
				}
				else
				{
					// dropSet holds original variable indices here, as set at the end of the
					// previous iteration, so the encoding matches additions.
					pi = new IntList((int[]) (-dropSet-1)); 
					foreach(int aDropSet in dropSet) s3.Append("-" + context.GetVariableName(aDropSet) + ",");
				}

				// compute the new candidate for step lengths
				DoubleVector r1 = NMatrix.Solvet(r, s);
				DoubleVector r2 = MatrixFunctions.Solve(r, r1);
				double AA = 1/(Math.Sqrt(NMathFunctions.Sum(r2*s)));
				DoubleVector w = AA*r2;

				// compute the vector making current set equicorrelated with the candidate
				DoubleVector tXX = null;
				// tXX is the equiangular vector X_A w, needed only on the non-Gram path.
				if(!useGram)
					tXX = context.Xb(w, set2);
				// When the active set is as large as allowed, no inactive variable remains to
				// meet, so the step goes straight to C/AA.
				double step = 0.0;



				// compute the step length to the next knot
				if(set2.Length >= Math.Min (n-1, m-fixedSet.Length))
					step = C/AA;
				else
				{
					// antiSet2 is every column that is neither active nor fixed, matching the
					// variables left in abs_cB_set.
					Subset set3 = new Subset(m);
					Subset antiSet2 = set3-(set2 + fixedSet);

					// apply formula
					DoubleVector a = useGram ?
						NMatrix.Product(w, gram, set2, antiSet2) : context.bX(tXX, antiSet2);

					// For each inactive j, these are the step lengths at which its correlation
					// reaches the shrinking common one; only values above eps count, capped at
					// C/AA. With C=3, AA=2, c=1 and a=0.5, this gives 1.333 and 1.6, so the step
					// is 1.333.
					DoubleVector[] y1 = new DoubleVector[2] {(C - abs_cB_set)/(AA - a), (C + abs_cB_set)/(AA + a)}; 
					DoubleVector y2 = NMath.Merge(y1);
					double y3 = double.PositiveInfinity;
					DoubleVector y4 = NMath.SubVector(y2, new If.GT(eps));
					if (y4.Length > 0) y3 = NMathFunctions.MinValue(y4);
					step = Math.Min(y3, C/AA);
				}

				if(type == LARType.Lasso)
				{
					dropSet = new Subset(0);
					// d_j = -beta_j/w_j is the step at which active coefficient j crosses zero;
					// beta 0.4 with w -0.8 gives 0.5.
					DoubleVector d = (-1) * NMath.SubVector(beta.Col(k-1), set2) / w;
					double d2 = double.PositiveInfinity;
					DoubleVector d3 = NMath.SubVector(d, new If.GT(eps));
					if (d3.Length > 0) d2 = NMathFunctions.MinValue(d3);
					d2 = Math.Min(d2, step);

					if(d2 < step)
					{
						step = d2;
						// Every coefficient whose crossing equals the shortened step is marked, so
						// ties drop together.
						drop = NMath.If(d, new If.Eq(d2));
					}
					else
						drop = new Logical(0);
				}

				// compute prediction, coefficients, residual sum-of-squares, and the like
				beta.Col(k)[Slice.All] = beta.Col(k-1);
				// Inactive rows copy the previous column, and active rows move by step*w.
				NMath.Set(beta.Col(k), set2, NMath.SubVector(beta.Col(k), set2) + step*w);

				// step forward in the coefficient path
				if(useGram)
					cBar -= step * NMatrix.Product(gram, set2, w);
				else
				{
					// Without Gram, the residual moves along the equiangular vector and
					// correlations are recomputed from it; the Gram path updates cBar directly.
					y -= step * tXX;
					cBar = context.bX(y);
				}

				// Records the step as a fraction of C/AA, the full step to zero correlation.
				maxAbsCor = maxAbsCor.Append(step / (C/AA));
				yMu = yMu.Append(step);

				//Drop predictors (under Lasso) and update the cholesky factorization.
				//Since whether to drop or not is decided after their computation,
				//The actual implementation is different from the pseudo code
				if(type == LARType.Lasso && drop.AnyTrue)
				{
					// dropSet first holds positions within set2; downdating in reverse keeps
					// earlier positions valid after later ones are removed.
					dropSet = new Subset(drop.Length)[drop];

					foreach(int k1 in dropSet.ToReversed())
					{
						lastStep = k+1;
						logger.WriteLine("Lasso Step " + (k+1) + ":\t Variable " + context.GetVariableName(set2[k1]) + "(" + set2[k1]+")" +"\tdropped");

						NMatrix.CholeskyDowndate(r, k1, ref count);
					}
					// Reassigned to original variable indices for the drop record made on the next
					// iteration.
					dropSet = set2[drop];
					set2 = set2[!drop];
					s = NMath.SubVector(s, !drop);
				}

				// dropInfo and steps gain exactly one entry per iteration, so they hold k entries
				// for the copy below.
				dropInfo.Add(pi.ToArray());
				if (s3.Length > 0 && s3[s3.Length-1]==',') s3.Remove(s3.Length-1, 1);
				steps.Add(s3.ToString());

				antiSet = set[new Subset(set.Length)-(set2+fixedSet)];
			}
			logger.WriteLine("Finalizing...");

			// finalize to the correct number of steps taken
			beta = NMath.SubColumns(beta, new Subset(lastStep));

			// Move drop information to a jagged arrays
			int[][] dropIndTemp = new int[k][];
			// Copies exactly k entries, one per iteration, into the jagged array.
			dropInfo.CopyTo(0, dropIndTemp, 0, k);
			string[] steps2 = steps.ToArray();

			// compute the entire sequence of residual sum-of-squares
			logger.WriteLine("Computing residual...");
			DoubleVector rss = new DoubleVector(beta.Cols);

			// using Gram matrix only
			if(useGram)
				for(int j=0;j<rss.Length;j++)
				{
					rss[j] = context.RSS(beta.Col(j), gram, c);
					logger.SetProgress((j+1)*100/rss.Length);
				}
			else
			{
				// Rows of beta for variables that never entered stay zero, so predictions use only
				// the effective columns.
				Subset effSet = GetEffectiveSet(context.Cols, firstIn);
				DoubleMatrix x2 = NMath.StackColumns(context.Col(effSet));
				DoubleMatrix beta2 = NMath.SubRows(beta, effSet);
				DoubleMatrix preds = NMathFunctions.Product(x2, beta2);
				
				for(int j=0; j<rss.Length; j++)
				{
					rss[j] = NMath.Norm2(yCentered - preds.Col(j));
					logger.SetProgress((j+1)*100/rss.Length);
				}
			}

			// scale positions of beta back to the original
			NMath.ScaleRows(beta, xNorm);

			// rss[0] comes from the all-zero first column, so R2 measures the gain over the
			// centred mean.
			DoubleVector R2 = 1 - rss / rss[0];
			// Each RSS is scaled by the final one, and Seq(1, lastStep, 1) supplies the model-size
			// term per column.
			DoubleVector CP = (n - lastStep) * rss / rss[rss.Length-1] - n + 2 * NMath.Seq(1, lastStep, 1);
			

			LARFit fit = new LARFit(context, type, context.Rows, useGram, maxStep, xMeans,
				xNorm, yMean, beta, dropIndTemp, steps2, firstIn, lastStep, R2, rss, CP, maxAbsCor, yMu);
			
			context.Reset();
			return fit;
		}

		public double GetBestFractionByCV(ILogger logger, LRContext mc, double[] fracs, out CVInfo cvInfo)
		{
			CVInfo[] cvInfoAll;
			return GetBestFractionByCV(logger, mc, fracs, out cvInfo, out cvInfoAll);
		}

		/// <summary>
		/// Chooses the first fraction whose error is within minErr + minErrSD*cvErrorPrecision.
		/// Errors {5.0, 3.2, 3.0}, an SD of 0.3 and a precision of 1 give a threshold of 3.3, so
		/// index 1 is chosen.
		/// </summary>
		public double GetBestFractionByCV(ILogger logger, LRContext mc, double[] fracs, out CVInfo cvInfo, out CVInfo[] cvInfos)
		{
			cvInfos = CrossValidation(logger, mc, fracs);
			double[] errors = new double[cvInfos.Length];
			for(int j=0; j<errors.Length; j++) errors[j] = cvInfos[j].Error;
			int minInd = Functions.MinIndex(errors);
			double minErr = errors[minInd], minErrSD = cvInfos[minInd].ErrorSD;

			// CV rule : the first step whose error is smaller than (minimum CV error + se(minimum CV error)*errorPrecision)
			int sel = -1;
			for(int j=0; j<errors.Length; j++)
				if(errors[j]<= minErr + minErrSD*cvErrorPrecision)
				{
					sel = j;
					break;
				}

			cvInfo = cvInfos[sel];
			return fracs[sel];
		}

		public double GetBestFractionByCV(ILogger logger, LRContext mc, LARFit fit, out TableData cvTable)
		{
			CVInfo cvInfo;
			CVInfo[] cvInfoAll;
			double[] fracs;

			double frac = GetBestFractionByCV(logger, mc, fit, out cvInfo, out fracs, out cvInfoAll);

			cvTable = new TableData();
			cvTable.AddColumn(new TDNumericColumn("Fraction"));
			cvTable.AddColumn(new TDNumericColumn("CV"));
			cvTable.AddColumn(new TDNumericColumn("CV.Error"));
			cvTable.AddColumn(new TDNumericColumn("Correlation"));
			cvTable.AddColumn(new TDNumericColumn("Cor.Error"));
			cvTable.AddColumn(new TDNumericColumn("Pooled.Cor"));
			cvTable.AddColumn(new TDNumericColumn("Pooled.R2"));

			for(int j=0; j<fracs.Length; j++)
			{
				CVInfo cvi = cvInfoAll[j];
				cvTable.AddRow(new object[] {fracs[j], cvi.Error, cvi.ErrorSD, cvi.Correlation, 
					cvi.CorrelationSD, cvi.PooledCorrelation, cvi.PooledR2});
			}

			return frac;
		}

		public double GetBestFractionByCV(ILogger logger, LRContext mc, LARFit fit, out CVInfo cvInfo, out double[] fracs, out CVInfo[] cvInfos)
		{
			// Up to breakNo columns are spaced evenly by floor(j*Cols/len); Cols=250 gives 0, 2,
			// 5, 7 and so on.
			int[] breaks = new int[Math.Min(fit.Cols, breakNo)];
			double[] norms = new double[breaks.Length];
			for(int j=0; j<norms.Length; j++)
			{
				breaks[j] = (int)(j*fit.Cols/(double)breaks.Length);
				norms[j] = fit.GetAbsNorm(breaks[j]);
			}
			double totalNorm = fit.GetAbsNorm(fit.Cols-1);

			// Each adjacent pair of break fractions gets cvBreakPrecision evenly spaced extras; a
			// precision of 1 between 0.2 and 0.4 adds 0.3.
			int no = Math.Max(0, cvBreakPrecision) * (breaks.Length-1);
			fracs = new double[breaks.Length + no];
			int idx = 0;
			for(int j=0; j<breaks.Length; j++)
			{
				fracs[idx++] = norms[j] / totalNorm;
				if(no > 0 && j != breaks.Length-1)
				{
					double beginFrac = norms[j]/totalNorm;
					double endFrac = norms[j+1]/totalNorm;
					double step = (endFrac-beginFrac)/(cvBreakPrecision+1);

					for(int k=0; k< cvBreakPrecision; k++)
					{
						fracs[idx] = fracs[idx-1] + step;
						idx++;
					}
				}
			}
			// Fractions above 1 are clamped to 1.
			Functions.ReplaceIf(fracs, new If.GT(1), 1.0);

			return GetBestFractionByCV(logger, mc, fracs, out cvInfo, out cvInfos);
		}

		public double GetBestFractionByCV(ILogger logger, LRContext mc, LARFit fit, out CVInfo cvInfo)
		{
			CVInfo[] cvInfoAll;
			double[] fracs;

			return GetBestFractionByCV(logger, mc, fit, out cvInfo, out fracs, out cvInfoAll);
		}

		/// <summary>
		/// Refits silently and names each model "f" plus its fraction.
		/// </summary>
		protected LinearModel[] GetModels(LRContext mc, double[] fractions)
		{
			LARFit fit = Fit(Logger.Empty, mc);
			LinearModel[] models = fit.GetModelsByFraction(fractions);
			for(int j=0;j<models.Length;j++)
				models[j].Name = "f" + Functions.ToString(fractions[j], Functions.FloatPrecision);

			return models;
		}

		protected LinearModel[] GetModels(LRContext mc, int[] steps)
		{
			LARFit fit = Fit(Logger.Empty, mc);
			LinearModel[] models = fit.GetModels(steps);
			for(int j=0;j<models.Length;j++)
				models[j].Name = "s" + Functions.ToString(steps[j]);

			return models;
		}

		/// <summary>
		/// Fits the full path, picks a fraction by cross-validation with the current settings, and
		/// returns the model at that fraction.
		/// </summary>
		public IModel GetModel(IPredictor trainingX, VectorData trainingY)
		{
			LRContext mc = new LRContext(trainingX, trainingY);
			LARFit model = Fit(Logger.Empty, mc);

			CVInfo cvInfo;
			double frac = GetBestFractionByCV(Logger.Empty, mc, model, out cvInfo);
			return model.GetModelByFraction(frac);
		}
	}
}

/*
 * Fits rank-one components of a matrix one at a time by alternating regressions, then uses them to
 * summarize clusters of rows. ALS.Estimate normalizes a clone of the input once, as the chosen
 * method requires. For each component it then builds a fresh ALS instance, whose Estimate
 * alternately regresses columns on u and rows on v with an L2, L1 or LTS fit, or takes an SVD. The
 * fitted part is subtracted before the next component. Column centers, scales and all components
 * go into the returned SVDModel. ClusterRSVD transposes each cluster's rows and keeps the left
 * vectors of their components as signals, stacked into a new MatrixData.
 */
using System;

using ZALTERO.Collections;

using CenterSpace.NMath.Core;

namespace ZALTERO.Statistics
{
	/// <summary>
	/// ALS related solvers.
	/// </summary>
	public class ALS
	{
		/// <summary>
		/// Matching is exact and case-sensitive; any string not listed, null included, falls back
		/// to L2.
		/// </summary>
		public static ALSMethod GetMethod(string method)
		{
			switch(method)
			{
				case "L1":
				case "L1ALS":
				case "L1-ALS":
					return ALSMethod.L1;
				case "L2":
				case "L2ALS":
				case "L2-ALS":
					return ALSMethod.L2;
				case "LTS":
				case "LTSALS":
				case "LTS-ALS":
					return ALSMethod.LTS;
				default:
					return ALSMethod.L2;
			}
		}

		public static SVDModel Estimate(ILogger logger, DoubleMatrix dm, int k, ALSMethod method, ALSNormalizationMethod normalizationMethod, double rowCoverage, double colCoverage)
		{
			// Uses a relative convergence bound of 1e-8.
			return ALS.Estimate(logger, dm, k, method, normalizationMethod, rowCoverage, colCoverage, 1e-8);
		}

		public static SVDModel Estimate(ILogger logger, DoubleMatrix dm, int k, ALSMethod method, ALSNormalizationMethod normalizationMethod, double rowCoverage, double colCoverage, double convBound)
		{
			// All normalization and deflation below are applied to dmCopy, not to dm.
			DoubleMatrix dmCopy = dm.Clone() as DoubleMatrix;

			bool hasMissing = NMath.HasMissing(dmCopy);

			SVDComponent[] comps = new SVDComponent[k];

			// For later reverse normalization.
			DoubleVector colCenter = new DoubleVector(dmCopy.Cols);
			// Scale starts at 1 for every column, so None and the centering-only methods leave the
			// model's column scales at 1.
			DoubleVector colScale = new DoubleVector(dmCopy.Cols, 1);

			for(int i = 0; i < k; i++)
			{
				logger.WriteLine("Working on component " + (i+1));

				// Normalization runs only before the first component; later components work on the
				// already normalized residual.
				if(i == 0)
				{

					switch (normalizationMethod)
					{
						case ALSNormalizationMethod.None:
							break;
						case ALSNormalizationMethod.SubtractGrandMean:
						{
							double mean = NMathFunctions.NaNMean(NMath.AsVector(dmCopy));
							colCenter = new DoubleVector(dmCopy.Cols, mean);
							dmCopy -= mean;
							break;
						}
						case ALSNormalizationMethod.SubtractGrandMedian:
						{
							double median = NMathFunctions.NaNMedian(NMath.AsVector(dmCopy));
							colCenter = new DoubleVector(dmCopy.Cols, median);
							dmCopy -= median;
							break;
						}
						case ALSNormalizationMethod.SubtractColumnMean:
						// NIPALS shares the column-mean centering and has no scaling step.
						case ALSNormalizationMethod.NIPALS:
						{
							for(int c = 0; c < dmCopy.Cols; c++)
								colCenter[c] = NMathFunctions.NaNMean(dmCopy.Col(c));
							NMath.CenterColumns(dmCopy, colCenter);
							break;
						}
						case ALSNormalizationMethod.SubtractColumnMedian:
						{
							for(int c = 0; c < dmCopy.Cols; c++)
								colCenter[c] = NMathFunctions.NaNMedian(dmCopy.Col(c));
							NMath.CenterColumns(dmCopy, colCenter);
							break;
						}
						case ALSNormalizationMethod.NormalizeColumn:
						case ALSNormalizationMethod.Correlation:
						{
							for(int c = 0; c < dmCopy.Cols; c++)
								colCenter[c] = NMathFunctions.NaNMean(dmCopy.Col(c));
							NMath.CenterColumns(dmCopy, colCenter);
							for(int c = 0; c < dmCopy.Cols; c++)
							{
								// Multiplying by sqrt((n-1)/n) rescales a spread with an n−1
								// denominator to an n denominator; with 10 rows the factor is
								// sqrt(0.9), about 0.949.
								colScale[c] = Math.Sqrt(NMathFunctions.NaNVariance(dmCopy.Col(c))) * Math.Sqrt((double)(dmCopy.Rows-1)/dmCopy.Rows);
								// A column whose spread is below EPS, such as a constant one,
								// keeps scale 1 instead of a near-zero divisor.
								if(colScale[c] < Functions.EPS)
									colScale[c] = 1;
							}
							NMath.ScaleColumns(dmCopy, colScale);
							break;
						}
						case ALSNormalizationMethod.RobustNormalizeColumn:
						{
							for(int c = 0; c < dmCopy.Cols; c++)
								colCenter[c] = NMathFunctions.NaNMedian(dmCopy.Col(c));
							NMath.CenterColumns(dmCopy, colCenter);
							for(int c = 0; c < dmCopy.Cols; c++)
							{
								// Same rescaling, applied to the NaN-aware MAD around the column
								// median as a robust spread.
								colScale[c] = NMath.NaNMAD(dmCopy.Col(c)) * Math.Sqrt((double)(dmCopy.Rows-1)/dmCopy.Rows);
								if(colScale[c] < Functions.EPS) colScale[c] = 1;
							}
							NMath.ScaleColumns(dmCopy, colScale);							
							break;
						}
					}
				}

				// A fresh solver is built for each component, and only the first passes
				// checkMissing as true, so missing detection and the all-missing row and column
				// check run once, on the normalized copy.
				ALS als = new ALS();
				als.convBound = convBound;

				als.rowCoverProp = rowCoverage;
				als.colCoverProp = colCoverage;
				als.Assign(dmCopy, hasMissing, i == 0);

				DoubleVector u, v;
				double subd = als.Estimate(method, out u, out v);

				comps[i] = new SVDComponent(subd, u, v);

				// Deflation removes subd·u·vᵀ so that the next component fits the residual; it is
				// skipped after the last component. For example, subd=2, u[0]=0.5 and v[1]=0.3
				// subtract 0.3 from cell (0,1). NaN cells stay NaN.
				if(i != k-1)
				{
					int rows = dmCopy.Rows;
					int cols = dmCopy.Cols;
					for(int r = 0; r < rows; r++)
					{
						for(int c = 0; c < cols; c++)
							dmCopy[r,c] -= subd * u[r]*v[c];
					}
				}
				als = null;
				GC.Collect();

				// Integer percentage; with k=3 it reports 33, 66, 100.
				logger.SetProgress((i+1)*100/k);
			}

			return new SVDModel(method, normalizationMethod, colCenter, colScale, comps);
		}

		/// <summary>
		/// Iteration cap for every alternating loop; it also sizes the history arrays of the L1 and
		/// LTS loops.
		/// </summary>
		private int maxIter = 100;
		private double convBound = 1e-8;
		/// <summary>
		/// LTS coverage fractions: colCoverProp is used when fitting v, rowCoverProp when fitting
		/// u, and their minimum in the final scale fit.
		/// </summary>
		private double rowCoverProp = 0.9;
		private double colCoverProp = 0.9;

		public double RowCoverage
		{
			get { return rowCoverProp; }
			set { rowCoverProp = value; }
		}

		public double ColumnCoverage
		{
			get { return colCoverProp; }
			set { colCoverProp = value; }
		}

		public int MaxIterationNo
		{
			get{ return maxIter;}
			set{ maxIter = value;}
		}

		public double ConvergenceBound
		{
			get{ return convBound;}
			set{ convBound = value;}
		}

		/// <summary>
		/// A row with no observed value throws only when there is more than one column, and a fully
		/// missing column throws only when there is more than one row. So a one-column matrix with
		/// a missing row passes.
		/// </summary>
		private static void CheckMissing(DoubleMatrix dm)
		{
			bool [,] isMissing = NMath.GetMissingMatrix(dm);
			for(int r = 0; r < isMissing.GetLength(0); r++)
			{
				bool hasValue = false;
				for(int c = 0; c < isMissing.GetLength(1); c++)
					if(!isMissing[r,c]){hasValue = true; break;}
				if(!hasValue && isMissing.GetLength(1) > 1) throw new Exception("Row " + (r+1) + " is totally missing.");
			}

			for(int c = 0; c < isMissing.GetLength(1); c++)
			{
				bool hasValue = false;
				for(int r = 0; r < isMissing.GetLength(0); r++)
					if(!isMissing[r,c]){hasValue = true; break;}
				if(!hasValue && isMissing.GetLength(0) >1) throw new Exception("Column " + (c+1) + " is totally missing.");
			}
		}

		/// <summary>
		/// With checkMissing false the caller's flag is kept as given. With true the flag is
		/// recomputed from dm, and all-missing rows and columns are rejected.
		/// </summary>
		private void Assign(DoubleMatrix dm, bool hasMissing, bool checkMissing)
		{
			x = dm;
			this.hasMissing = hasMissing;
			if(checkMissing) 
			{
				this.hasMissing = NMath.HasMissing(x);

				CheckMissing(x);
			}
		}

		private DoubleMatrix x;
		private bool hasMissing;

		private ALS()
		{
		}

		private ALS(DoubleMatrix dm, bool hasMissing)
		{
			Assign(dm, NMath.HasMissing(dm), hasMissing);
		}

		public ALS(DoubleMatrix dm)
		{
			Assign(dm, NMath.HasMissing(dm), true);
		}

		/// <summary>
		/// Each pass fits v by regressing the columns of x on u, with that fit's norm going to
		/// newD. It stops when the previous newd and newD differ relatively by less than convBound;
		/// otherwise it fits u from the transpose on v, with that norm going to newd. The last newd
		/// is returned.
		/// </summary>
		private double Estimate(L2ALS als, out DoubleVector u, out DoubleVector v)
		{
			u = als.GetInitialU();
			v = new DoubleVector(x.Cols, 0);
			double newd = 0;

			for(int i = 0; i < this.maxIter; i++)
			{
				double newD = 0;

				v = als.Regression(x, u, ref newD);

				if(Math.Abs((newd- newD)/newD) < this.convBound)
					break;

				u = als.Regression(x.Transpose(), v, ref newd);

			}
			return newd;
		}

		/// <summary>
		/// A single row or a single column is handled directly. The vector takes the square root of
		/// its NaNNorm2 as lambda and is scaled by it, and the other vector is [1]. Otherwise the
		/// call dispatches on method, and an unlisted method returns NaN with u and v null.
		/// </summary>
		public double Estimate(ALSMethod method, out DoubleVector u, out DoubleVector v)
		{
			if(x.Rows == 1)
			{
				v = x.Row(0).Clone() as DoubleVector;
				double lambda = Math.Sqrt(NMath.NaNNorm2(v));
				NMath.Scale(v, lambda);
				u = new DoubleVector(new double[]{1});
				return lambda;
			}	
			if(x.Cols == 1)
			{
				u = x.Col(0).Clone() as DoubleVector;
				double lambda = Math.Sqrt(NMath.NaNNorm2(u));
				NMath.Scale(u, lambda);
				v = new DoubleVector(new double[]{1});
				return lambda;
			}

			u = null;
			v = null;

			switch(method)
			{
				case ALSMethod.L1:
					return L1Estimate(out u, out v);
				case ALSMethod.L2:
					return L2Estimate(out u, out v);
				case ALSMethod.LTS:
					return LTSEstimate(out u, out v);
				case ALSMethod.SVD:
					return SVDEstimate(out u, out v);
			}

			return double.NaN;
		}

		/// <summary>
		/// The leading singular value and vectors of the matrix. With missing values, which the
		/// decomposition can not take, the L2 fit is used: it gives the same component on complete
		/// data and skips the missing cells.
		/// </summary>
		private double SVDEstimate(out DoubleVector u, out DoubleVector v)
		{
			if(this.hasMissing)
				return L2Estimate(out u, out v);
			SVD svd = new SVD(x);
			u = svd.U.Col(0).Clone() as DoubleVector;
			v = svd.V.Col(0).Clone() as DoubleVector;
			return svd.D[0];
		}

		private double L2Estimate(out DoubleVector u, out DoubleVector v)
		{
			L2ALS als = new L2ALS(this);
			return Estimate(als, out u, out v);
		}

		private class L2ALS
		{
			private ALS als;

			public L2ALS(ALS als)
			{
				this.als = als;
			}

			public DoubleVector GetInitialU()
			{
				// Start vector: the NaN-aware median of each row of x, which gives length x.Rows.
				// The 0.00001 shift keeps an all-zero median from giving a zero vector, and the
				// result is then scaled by its norm.
				DoubleVector v = NMathFunctions.NaNMedian(als.x.Transpose()) + 0.00001;
				NMath.Scale(v, NMath.Norm(v));
				return v;
			}

			/// <summary>
			/// Returns one coefficient per column of dm, regressed on dv. Its norm is written to
			/// newd and the result is scaled by it. The NaN branch fits with the NaN-aware
			/// regression when the matrix has missing values.
			/// </summary>
			public DoubleVector Regression(DoubleMatrix dm, DoubleVector dv, ref double newd)
			{
				if(als.hasMissing)
				{
					DoubleVector res = NMath.NaNRegression(dm, dv);
					newd = NMath.Norm(res);
					NMath.Scale(res, newd);
					return res;
				}
				else
				{
					DoubleVector res = NMath.Regression(dm, dv);
					newd = NMath.Norm(res);
					NMath.Scale(res, newd);
					return res;
				}
			}

		}

		/// <summary>
		/// Each pass fits v, then u. Every earlier pass's newd, newD and their product are kept,
		/// and the loop stops on a repeat. That is either a product matching an earlier one within
		/// relative convBound, or newd and newD both first matching at the same earlier pass. For
		/// example, pass 6 repeating pass 3 stops at pass 6.
		/// </summary>
		private double Estimate(L1ALS als, out DoubleVector u, out DoubleVector v)
		{
			u = als.GetInitialU();
			v = new DoubleVector(x.Cols, 0);
			
			double[] newds = new double[this.maxIter];
			double[] newDs = new double[this.maxIter];
			double[] newdDs = new double[this.maxIter];

			for(int i = 0; i < this.maxIter; i++)
			{
				double newD = 0;
				double newd = 0;
				double newdD = 0;

				v = als.Regression(x, u, ref newD);
				u = als.Regression(x.Transpose(), v, ref newd);
				newdD = newD * newd;
				
				int t1 = -1, t2 = -1, t3 = -1;
				// Current values are compared before they are stored, so only earlier passes are
				// seen and pass 0 never stops.
				for(int j = 0; j < i; j++)
				{
					if(Math.Abs((newds[j]-newd)/newd) < this.convBound && t1 < 0) t1 = j;
					if(Math.Abs((newDs[j]-newD)/newD) < this.convBound && t2 < 0) t2 = j;
					if(Math.Abs((newdDs[j]-newdD)/newdD) < this.convBound && t3 < 0) t3 = j;
				}
				if(t3 >= 0 || (t1 >= 0 && t1 == t2)) // loop convergence.
				{
					break;
				}

				newds[i] = newd;
				newDs[i] = newD;
				newdDs[i] = newdD;
			}
			
			// The returned scale is refitted here. All cells of x, flattened, are L1-regressed on
			// the flattened outer product u·vᵀ, and that single coefficient is returned instead of
			// the loop norms.
			DoubleVector a = NMath.AsVector(x);
			DoubleVector p = NMath.AsVector(NMathFunctions.OuterProduct(u, v));
			if(this.hasMissing)
				return NMath.NaNRegressionL1(a, p);
			else
				return NMath.RegressionL1(a, p);
		}

		private double L1Estimate(out DoubleVector u, out DoubleVector v)
		{
			L1ALS als = new L1ALS(this);
			return Estimate(als, out u, out v);
		}

		private class L1ALS
		{
			private ALS als;

			public L1ALS(ALS als)
			{
				this.als = als;
			}

			public DoubleVector GetInitialU()
			{
				DoubleVector v = NMathFunctions.NaNMedian(als.x.Transpose()) + 0.00001;
				NMath.Scale(v, NMath.Norm(v));
				return v;
			}

			public DoubleVector Regression(DoubleMatrix dm, DoubleVector dv, ref double newd)
			{
				if(als.hasMissing)
				{
					DoubleVector res = NMath.NaNRegressionL1(dm, dv);
					newd = NMath.Norm(res);
					NMath.Scale(res, newd);
					return res;
				}
				else
				{
					DoubleVector res = NMath.RegressionL1(dm, dv);
					newd = NMath.Norm(res);
					NMath.Scale(res, newd);
					return res;
				}
			}
		}

		/// <summary>
		/// Same repeat-detecting loop as the L1 solver, with least-trimmed-squares fits: column
		/// coverage is used for v and row coverage for u.
		/// </summary>
		private double Estimate(LTSALS als, out DoubleVector u, out DoubleVector v)
		{
			u = als.GetInitialU();
			v = new DoubleVector(x.Cols, 0);
			
			double[] newds = new double[this.maxIter];
			double[] newDs = new double[this.maxIter];
			double[] newdDs = new double[this.maxIter];

			for(int i = 0; i < this.maxIter; i++)
			{
				double newD = 0;
				double newd = 0;
				double newdD = 0;

				v = als.Regression(x, u, colCoverProp, ref newD);
				u = als.Regression(x.Transpose(), v, rowCoverProp, ref newd);
				newdD = newD * newd;
				
				int t1 = -1, t2 = -1, t3 = -1;
				for(int j = 0; j < i; j++)
				{
					if(Math.Abs((newds[j]-newd)/newd) < this.convBound && t1 < 0) t1 = j;
					if(Math.Abs((newDs[j]-newD)/newD) < this.convBound && t2 < 0) t2 = j;
					if(Math.Abs((newdDs[j]-newdD)/newdD) < this.convBound && t3 < 0) t3 = j;
				}
				if(t3 >= 0 || (t1 >= 0 && t1 == t2)) // loop convergence.
				{
					break;
				}

				newds[i] = newd;
				newDs[i] = newD;
				newdDs[i] = newdD;
			}
			
			DoubleVector a = NMath.AsVector(x);
			DoubleVector p = NMath.AsVector(NMathFunctions.OuterProduct(u, v));
			// The final fit over all cells uses the smaller coverage; rows 0.9 and columns 0.8
			// give 0.8.
			double cover = Math.Min(rowCoverProp, colCoverProp);

			if(this.hasMissing)
				return NMath.NaNRegressionLTS(a,p, cover);
			else
				return NMath.RegressionLTS(a,p, cover);
		}

		private double LTSEstimate(out DoubleVector u, out DoubleVector v)
		{
			LTSALS als = new LTSALS(this);
			return Estimate(als, out u, out v);
		}

		private class LTSALS
		{
			private ALS als;

			public LTSALS(ALS als)
			{
				this.als = als;
			}

			public DoubleVector GetInitialU()
			{
				DoubleVector v = NMathFunctions.NaNMedian(als.x.Transpose()) + 0.00001;
				NMath.Scale(v, NMath.Norm(v));
				return v;
			}

			public DoubleVector Regression(DoubleMatrix dm, DoubleVector dv, double cover, ref double newd)
			{
				if(als.hasMissing)
				{
					DoubleVector res = NMath.NaNRegressionLTS(dm, dv, cover);
					newd = NMath.Norm(res);
					NMath.Scale(res, newd);
					return res;
				}
				else
				{
					DoubleVector res = NMath.RegressionLTS(dm, dv, cover);
					newd = NMath.Norm(res);
					NMath.Scale(res, newd);
					return res;
				}
			}
		}
	}

	/// <summary>
	/// Summarizes each cluster of a dataset's rows by the left vectors of its leading components.
	/// </summary>
	public class ClusterRSVD
	{
		private double rowCoverPercent = 0.9;
		private double colCoverPercent = 0.9;
		private ALSMethod method = ALSMethod.L2;
		private int maxCompNo = 1;

		public int MaxCompNo
		{
			get{return maxCompNo;}
			set{maxCompNo = value;}
		}

		public double RowCoverPercent
		{
			get{return rowCoverPercent;}
			set{rowCoverPercent = value;}
		}

		public double ColumnCoverPercent
		{
			get{return colCoverPercent;}
			set{colCoverPercent = value;}
		}

		public ALSMethod Method
		{
			get{return method;}
			set{method = value;}
		}

		private VectorData[] Summarize(MatrixData md)
		{
			// Components cannot exceed either dimension; maxCompNo 3 on a 5×2 matrix gives k=2.
			int k = Math.Min(maxCompNo, Math.Min(md.Rows, md.Cols));
			DoubleMatrix x = md.Data;
			
			// Columns are always mean-centered and scaled to unit spread, and no progress is
			// logged.
			SVDModel model = ALS.Estimate(Logger.Empty, x, k, method, ALSNormalizationMethod.NormalizeColumn, rowCoverPercent, colCoverPercent);
			
			VectorData[] ret = new VectorData[model.ComponentNo];
			for(int i = 0; i < k; i++)
			{
				SVDComponent comp = model[i];

				// A single component takes the cluster name. Several get ".Comp1", ".Comp2" and so
				// on, so row keys stay distinct.
				if(k == 1)
					ret[i] = new VectorData(comp.LeftVector, md.Name);
				else
					ret[i] = new VectorData(comp.LeftVector, md.Name + ".Comp" + (i+1));
			}
			return ret;
		}

		/// <summary>
		/// Every cluster name must be a row name of data; otherwise it throws before any fitting.
		/// </summary>
		public MatrixData Summarize(ILogger logger, MatrixData data, ClusterData cluster)
		{
			string [] names = cluster.All;

			int [] indices = Functions.IndicesOf((string[])data.RowNames, names);
			if(Functions.If(indices, new If.IntLT(0)).AnyTrue) throw new Exception("Invalid cluster: some names can not be found in the dataset.");

			logger.WriteLine("Extracting signals...");
			VectorDataList signals = new VectorDataList();
			StringList clusterName = new StringList();
			IntList clusterSize = new IntList();
			for(int i = 0; i < cluster.ClusterNo; i++)
			{
				// The cluster's rows are transposed, so its rows are the dataset's columns. Each
				// left vector then has one value per dataset column, matching data.ColumnInfo on
				// the result.
				MatrixData mdTmp = data[SubTableType.SubRows, (string[])cluster[i]];
				mdTmp = mdTmp.Transpose();
				mdTmp.Name = cluster[i].Name;
				VectorData[] vdTmp = Summarize(mdTmp);
				signals.AddRange(vdTmp);
				// Name and size are added once per component, so table rows line up with signals
				// for StackRows and SetRowKey.
				for(int j = 0; j < vdTmp.Length; j++)
				{
					clusterName.Add(mdTmp.Name);
					clusterSize.Add(cluster[i].Length);
				}
				logger.SetProgress((i+1) * 100 / cluster.ClusterNo);
			}

			DoubleMatrix m = NMath.StackRows(signals.ToArray());
			TableData td = new TableData();
			td.AddColumn(new TDStringColumn("Cluster", clusterName.ToArray()));
			td.AddColumn(new TDNumericColumn("Cluster.Size", clusterSize.ToArray()));
			for(int i = 0; i < td.Rows; i++)
				td.SetRowKey(i, signals[i].Name);
			MatrixData ret = new MatrixData(m, td, data.ColumnInfo);
			// L1, or the enum's default value, gives the ".RSVD" suffix; any other method gives
			// ".SVD".
			if(method == ALSMethod.L1 || method == default(ALSMethod)){ret.Name = data.Name + "." + cluster.Name + ".RSVD";}
			else{ret.Name = data.Name + "." + cluster.Name + ".SVD";}
			ret.RowHeader = "Component";
			return ret;
		}
	}
}

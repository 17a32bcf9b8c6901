/*
 * Wraps an array of models as a data item and summarizes cross-validation results. Load builds one
 * linear model per numeric column of a table, with an optional "(intercept)" row supplying
 * intercepts and the remaining rows as named coefficients. CVInfo splits observed and predicted
 * values into consecutive blocks, then averages the per-block error and correlation and gives
 * their standard errors. It also gives a correlation pooled over all points.
 */
using System;

using ZALTERO.Collections;

using CenterSpace.NMath.Core;

namespace ZALTERO.Statistics.DataMining
{
	[Serializable()]
	public class ModelData: Data
	{
		private IModel [] data;

		public static ModelData Load(string fileName)
		{
			TableData d = TableData.Load(fileName);
			// Any non-numeric column rejects the whole table.
			for(int i = 0; i < d.Cols; i++)
				if(!d[i].IsNumeric)
					throw new Exception("Invalid model data.");

			IModel [] models = new IModel[d.Cols];

			int intercept = d.IndexOfRow("(intercept)");

			// Without an intercept row, the zero-filled array gives every model intercept 0. With
			// one, the row is read and then removed, so it is not taken as a coefficient.
			double [] intercepts = new double[d.Cols];
			if(intercept >= 0)
			{
				intercepts = Functions.CopyToDoubleArray(d.Row(intercept));
				d.RemoveRow(intercept);
			}

			for(int i = 0; i < models.Length; i++)
			{
				LinearModel m = new LinearModel(intercepts[i], new DoubleVector(d.GetDoubleArray(i)), (string [])d.GetRowNames());
				m.Name = d[i].Name;
				models[i] = m;
			}

			ModelData ret = new ModelData(models);
			ret.name = d.Name;

			return ret;
		}

		public ModelData(IModel [] models)
		{
			data = models;
		}

		public ModelData(IModel model)
		{
			data = new IModel []{model};
			name = model.Name;
		}

		public int ModelNo{get{return data.Length;}}
		public IModel this[int index]{get{return data[index];}}

		public override DataSize DataSize
		{
			get
			{
				return new DataSize(data.Length);
			}
		}

		public override string Type
		{
			get{return "Model";}
		}

		public override string DefaultSummary
		{
			get{return "Model data:" + ModelNo + " models.";}
		}

		public TextData ToTextData()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for(int i = 0; i < data.Length; i++)
			{
				sb.Append("Model:" + data[i].Name + "\n");
				sb.Append(data[i].ToString() + "\n");
				// Models are separated by a blank line, with none after the last.
				if(i != data.Length-1)
					sb.Append("\n");
			}
			TextData ret = new TextData(sb.ToString());
			ret.Name = name;
			return ret;
		}
	}

	public struct CVInfo
	{
		public CVInfo(double error, double error_sd, double cor, double cor_sd, double pool_cor)
		{
			this.error = error;
			this.error_sd = error_sd;
			this.cor = cor;
			this.cor_sd = cor_sd;
			this.pool_cor = pool_cor;
		}
		
		/// <summary>
		/// lengthInfo lists block lengths taken in order from the start; {3,2} gives rows 0–2 and
		/// 3–4.
		/// </summary>
		internal CVInfo(DoubleVector obs, DoubleVector pred, int [] lengthInfo, IVectorError error)
		{
			double [] errs = new double[lengthInfo.Length];
			double [] rs = new double[lengthInfo.Length];
			int cur = 0;
			for(int i = 0; i < errs.Length; i++)
			{
				Subset range = new Subset(cur, lengthInfo[i]);
				DoubleVector sub_obs = NMath.SubVector(obs, range);
				DoubleVector sub_pred = NMath.SubVector(pred, range);
				errs[i] = error.GetError(sub_obs, sub_pred);
				rs[i] = NMath.PearsonCorrelation(sub_obs, sub_pred);
				cur += lengthInfo[i];
			}

			this.error = Functions.Mean(errs);
			// The SD over blocks divided by sqrt(block count) is the standard error of the mean; 4
			// blocks with SD 0.2 give 0.1.
			error_sd = Functions.SD(errs) / Math.Sqrt(lengthInfo.Length);
			cor = Functions.Mean(rs);
			cor_sd = Functions.SD(rs) / Math.Sqrt(lengthInfo.Length);
			// Pooled over all points, ignoring block boundaries.
			pool_cor = NMath.PearsonCorrelation(obs, pred);
		}

		internal CVInfo(DoubleMatrix obs, DoubleMatrix pred, int [] lengthInfo, IMatrixError error)
		{
			double [] errs = new double[lengthInfo.Length];
			double [] rs = new double[lengthInfo.Length];
			int cur = 0;
			for(int i = 0; i < errs.Length; i++)
			{
				Subset range = new Subset(cur, lengthInfo[i]);
				DoubleMatrix sub_obs = NMath.SubRows(obs, range);
				DoubleMatrix sub_pred = NMath.SubRows(pred, range);
				
				// For a block, the per-column errors are summed and the per-column correlations
				// averaged.
				errs[i] = NMathFunctions.Sum(error.GetError(sub_obs, sub_pred));
				rs[i] = NMathFunctions.Mean(NMath.PearsonCorrelation(sub_obs, sub_pred));

				cur += lengthInfo[i];
			}

			this.error = Functions.Mean(errs);
			error_sd = Functions.SD(errs) / Math.Sqrt(lengthInfo.Length);
			cor = Functions.Mean(rs);
			cor_sd = Functions.SD(rs) / Math.Sqrt(lengthInfo.Length);
			pool_cor = NMathFunctions.Mean(NMath.PearsonCorrelation(obs, pred));
		}

		private double error;
		private double error_sd;
		private double cor;
		private double cor_sd;
		private double pool_cor;

		public double Error{get{return error;}}
		public double ErrorSD{get{return error_sd;}}
		public double Correlation{get{return cor;}}
		public double CorrelationSD{get{return cor_sd;}}
		public double PooledCorrelation{get{return pool_cor;}}
		/// <summary>
		/// Squares the mean per-block correlation, not the mean of the squares.
		/// </summary>
		public double R2{get{return Functions.Square(cor);}}
		public double PooledR2{get{return Functions.Square(pool_cor);}}
		
	}
}

/*
 * Holds the results of a general linear model fit, along with a record of fit options: class
 * indices, model string, test and sum-of-squares choices, and least-squares mean and estimate
 * requests. GLMFit can only be built inside this assembly, with every table passed in at once. Its
 * fields are readonly, and Residual is derived from Y and Fitted at that moment, so the three stay
 * consistent. GetReport renders the stored tables as one text block in a fixed order. GLMEasyInfo
 * stores the caller's choices as given.
 */
using System.Text;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;


namespace ZALTERO.Statistics.Inference
{
	public class GLMFit
	{
		public readonly VectorData Y;
		public readonly DoubleVector Residual;
		public readonly DoubleVector Fitted;
		public readonly EstimateTable ParameterEstimates;
		public readonly EstimateTable CustomizedEstimates;
		public readonly EstimateTable Estimates;
		public readonly EstimateTable LSMeans;
		public readonly AOVTable Type1ANOVA;
		public readonly AOVTable Type2ANOVA;
		public readonly AOVTable Type3ANOVA;
		public readonly AOVTable Type4ANOVA;
		public readonly AOVTable FullModelANOVA;
		public readonly AOVTable Contrasts;
		public readonly Dictionary SummaryStatistics;

		/// <summary>
		/// Sections appear in a fixed order: summary statistics, full-model ANOVA, ANOVA types 1 to
		/// 4, customized estimates, estimates, contrasts, LS means, then parameters.
		/// SummaryStatistics and FullModelANOVA are used without a null check, so they must be set.
		/// The other tables are skipped when null, and the estimate, contrast and LS mean tables
		/// are also skipped when they have no entries.
		/// </summary>
		public TextData GetReport()
		{
			StringBuilder sb=new StringBuilder();
			sb.Append("************Summary statistics************\r\n");
			// The summary is rendered with "\n" and "=" as the two ToString arguments, while
			// section breaks use "\r\n".
			sb.Append(SummaryStatistics.ToString("\n", "="));
			sb.Append("\r\n\r\n");

			sb.Append("************Total ANOVA************\r\n");
			sb.Append(FullModelANOVA.ToTableData().ToString());
			sb.Append("\r\n\r\n");

			if(Type1ANOVA!=null)
			{
				sb.Append("************Type1 ANOVA************\r\n");
				sb.Append(Type1ANOVA.ToTableData().ToString());
				sb.Append("\r\n\r\n");
			}

			if(Type2ANOVA!=null)
			{
				sb.Append("************Type2 ANOVA************\r\n");
				sb.Append(Type2ANOVA.ToTableData().ToString());
				sb.Append("\r\n\r\n");
			}

			if(Type3ANOVA!=null)
			{
				sb.Append("************Type3 ANOVA************\r\n");
				sb.Append(Type3ANOVA.ToTableData().ToString());
				sb.Append("\r\n\r\n");
			}

			if(Type4ANOVA!=null)
			{
				sb.Append("************Type4 ANOVA************\r\n");
				sb.Append(Type4ANOVA.ToTableData().ToString());
				sb.Append("\r\n\r\n");
			}
			
			if(CustomizedEstimates!=null && CustomizedEstimates.EntryNo>0)
			{
				sb.Append("************CustomizedEstimates************\r\n");
				sb.Append(CustomizedEstimates.ToTableData().ToString());
				sb.Append("\r\n\r\n");
			}			
			
			if(Estimates!=null && Estimates.EntryNo>0)
			{
				sb.Append("************Estimates************\r\n");
				sb.Append(Estimates.ToTableData().ToString());
				sb.Append("\r\n\r\n");
			}

			if(Contrasts!=null && Contrasts.EntryNo>0)
			{
				sb.Append("************Contrasts************\r\n");
				sb.Append(Contrasts.ToTableData().ToString());
				sb.Append("\r\n\r\n");
			}

			if(LSMeans!=null && LSMeans.EntryNo>0)
			{
				sb.Append("************LSMeans************\r\n");
				sb.Append(LSMeans.ToTableData().ToString());
				sb.Append("\r\n\r\n");
			}

			if(ParameterEstimates!=null)
			{
				sb.Append("************Parameters************\r\n");
				sb.Append(ParameterEstimates.ToTableData().ToString());
				sb.Append("\r\n\r\n");
			}
			return new TextData(sb.ToString());
		}


		/// <summary>
		/// Parameter order differs from field order: contrasts comes before customizedEstimates and
		/// estimates, so callers must match arguments by position carefully.
		/// </summary>
		internal GLMFit(Dictionary summaryStatistics, VectorData y, DoubleVector fitted, 
			AOVTable fullModelANOVA, AOVTable type1, AOVTable type2, AOVTable type3, AOVTable type4, 
			EstimateTable parameterEstimates, AOVTable contrasts, EstimateTable customizedEstimates, EstimateTable estimates,
			EstimateTable lsMeans)
		{
			Y=y;
			Fitted=fitted;
			// Residual is y minus fitted, element by element, and is computed once here so it
			// cannot drift from the stored Y and Fitted.
			Residual=(DoubleVector)y-fitted;
			SummaryStatistics=summaryStatistics;
			FullModelANOVA=fullModelANOVA;
			Type1ANOVA=type1;
			Type2ANOVA=type2;
			Type3ANOVA=type3;
			Type4ANOVA=type4;
			ParameterEstimates=parameterEstimates;
			Contrasts=contrasts;
			CustomizedEstimates=customizedEstimates;
			Estimates=estimates;
			LSMeans=lsMeans;
		}	
	}

	public class GLMEasyInfo
	{
		public readonly int[] Classes;
		public readonly string Model;
		public readonly bool FTest;
		public readonly bool FTestSS;
		public readonly SSType SSType;
		public readonly int[] LSMean;
		public readonly TableData LSMeanDesign;
		public readonly string EasyEstimateTerm;
		public readonly TableData EasyEstimateDesign;
		public readonly Pair[] EasyEstimates;
		public readonly MatrixData CustomizedEstimates;
		public readonly bool SelectOnly;

		/// <summary>
		/// Arrays and tables are stored by reference, not copied, so later changes made by the
		/// caller show through. Here easyEstimates comes before easyEstimateDesign, while the
		/// fields list them the other way round.
		/// </summary>
		public GLMEasyInfo(int[] classIndices, string model, bool fTest, bool fTestSS,
			SSType ssType, int[] lsMean, TableData lsMeanDesign, string easyEstimateTerm, 
			Pair[] easyEstimates, TableData easyEstimateDesign, MatrixData customizedEstimates, bool selectOnly)
		{
			this.Classes=classIndices;
			this.Model=model;
			this.FTest=fTest;
			this.FTestSS=fTestSS;
			this.SSType = ssType;
			this.LSMean=lsMean;
			this.LSMeanDesign=lsMeanDesign;
			this.EasyEstimateTerm=easyEstimateTerm;
			this.EasyEstimateDesign=easyEstimateDesign;
			this.EasyEstimates=easyEstimates;
			this.CustomizedEstimates=customizedEstimates;
			this.SelectOnly=selectOnly;
		}
	}
}

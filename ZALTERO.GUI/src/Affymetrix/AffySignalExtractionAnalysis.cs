/*
 * Turns an Affymetrix chip dataset into a probe-set-by-chip signal matrix, configured through a
 * string-keyed option dictionary. GetOptionList describes the seventeen options with their
 * defaults and bounds. SetContext must run before DoJob, because it stores the input data and
 * copies each option into the fields DoJob reads. DoJob either summarizes with MAS5 directly, or
 * runs optional background subtraction, optional probe normalization, an SVD or RSVD summary and
 * optional signal normalization, in that order, on the stored data. An optional filter then keeps
 * only the rows passing a signal or presence threshold, and the matrix is returned inside an
 * AnalysisResult.
 */
using System;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using ZALTERO.Statistics.DataProcess;
using NMathCore = CenterSpace.NMath.Core;

namespace ZALTERO.Affymetrix {
	public class AffySignalExtractionAnalysis : ZALTERO.Projects.IAnalysis {
		#region Static Methods

		/// <summary>
		/// Each NumericOption takes a key, an input type, a default, a minimum and a maximum.
		/// Percent-style options are given on a 0 to 100 scale and divided by 100 in DoJob.
		/// </summary>
		public static ZALTERO.GUI.OptionItem[] GetOptionList() {
			ZALTERO.GUI.OptionItem[] items = new ZALTERO.GUI.OptionItem[17];
			items[0] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.GridNo", ZALTERO.GUI.NumericInputType.Integer, 10.0, 4.0, 50.0,
				"Specifies the grid number per row/column for caculating background");
			items[1] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.MAS5TargetIntensity", ZALTERO.GUI.NumericInputType.Integer, 150.0, 50.0, 1000.0,
				"Specifies the target intensity for MAS5");
			items[2] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.BackgroundProportion", ZALTERO.GUI.NumericInputType.Integer, 2.0, 1.0, 20.0,
				"Specifies the proportion of probes for caculating background");
			items[3] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.StepPercent", ZALTERO.GUI.NumericInputType.Float, 1.0, 0.1, 2.0,
				"Specifies the proportion of probes trimmed at each step");
			items[4] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.TrimPercent", ZALTERO.GUI.NumericInputType.Float, 10.0, 1.0, 40.0,
				"Specifies the total proportion of probes to be trimmed");
			// With the range 51 to 100, the coverage options become fractions from 0.51 to 1.0
			// once DoJob divides them by 100.
			items[5] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.RowCoverage", ZALTERO.GUI.NumericInputType.Integer, 90.0, 51.0, 100.0,
				"Specifies the row cover proportion for least trimmed square regression (signal extraction)");
			items[6] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.ColumnCoverage", ZALTERO.GUI.NumericInputType.Integer, 90.0, 51.0, 100.0,
				"Specifies the column cover proportion for least trimmed square regression (signal extraction)");
			items[7] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.NormRowCoverage", ZALTERO.GUI.NumericInputType.Integer, 90.0, 51.0, 100.0,
				"Specifies the row cover proportion for least trimmed square regression (normalization)");
			items[8] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.NormColumnCoverage", ZALTERO.GUI.NumericInputType.Integer, 90.0, 51.0, 100.0,
				"Specifies the column cover proportion for least trimmed square regression (normalization)");
			items[9] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.SignalCutoff", ZALTERO.GUI.NumericInputType.Integer, 50.0, 1.0, 1000.0,
				"Specifies the lower bound of the maximal signal for a probeset");
			items[10] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.PresenceCutoff", ZALTERO.GUI.NumericInputType.Integer, 2.0, 1.0, 1000.0,
				"Specifies the lower bound of the presence count for a probeset");
			items[11] = new ZALTERO.GUI.NumericOption("AffySignalExtraction.PresenceAlpha", ZALTERO.GUI.NumericInputType.Probability, 0.05, 0.001, 0.5,
				"Specifies the signficance level for presence detection call");
			// The second argument is the default choice. DoJob compares these strings exactly, so
			// a default or choice must be spelled as the switch cases expect.
			items[12] = new ZALTERO.GUI.TypeOption("AffySignalExtraction.Method", "RSVD", new string[] {"RSVD", "SVD", "MAS5" }, "Specifies the signal extraction method");
			items[13] = new ZALTERO.GUI.TypeOption("AffySignalExtraction.BackgroundMethod", "KNN", new string[] { "(none)", "KNN", "MAS5" }, "Specifies the background subtraction method");
			items[14] = new ZALTERO.GUI.TypeOption("AffySignalExtraction.ProbeNormalizationMethod", "Robust.Quantile", new string[] { "(none)", "Robust.Quantile", "Quantile" }, "Specifies the probe normalization method");
			items[15] = new ZALTERO.GUI.TypeOption("AffySignalExtraction.SignalNormalizationMethod", "(none)", new string[] { "(none)", "RSVD", "SVD"}, "Specifies the signal normalization method");
			items[16] = new ZALTERO.GUI.TypeOption("AffySignalExtraction.Filter", "(none)", new string[] { "(none)", "Signal", "Presence" }, "Specifies the probeset filter");
			return items;
		}

		#endregion

		public AffySignalExtractionAnalysis() {
		}

		#region IAnalysis Members

		public string Type {
			get {
				return "AffySignalExtraction";
			}
		}

		/// <summary>
		/// Returns the dictionary given to SetContext, so it is null until SetContext has run.
		/// </summary>
		public ZALTERO.Collections.Dictionary Options {
			get {
				return parameters;
			}
		}

		AffyData data;
		ZALTERO.Collections.Dictionary parameters;
		string method, filter;
		double mas5TargetIntensity;
		double presenceCutoff;  // number of chips
		double signalCutoff;
		double rowCoverProp, colCoverProp, normRowCoverProp, normColCoverProp;
		double presenceAlpha;
		string backgroundMethod, probeNormalizationMethod, signalNormalizationMethod;
		double stepPercent, trimPercent, bgProportion, gridNo;

		/// <summary>
		/// The input must be an AffyData or the cast throws. Each option is read once here, so
		/// later edits to the dictionary show up through Options but not in the cached fields.
		/// </summary>
		public void SetContext(object input, ZALTERO.Collections.Dictionary dic) {
			this.data = (AffyData)input;
			parameters = dic;
			method = dic.GetStringValue("Method");
			filter = dic.GetStringValue("Filter");
			mas5TargetIntensity = dic.GetDoubleValue("MAS5TargetIntensity");
			presenceCutoff = dic.GetDoubleValue("PresenceCutoff");
			signalCutoff = dic.GetDoubleValue("SignalCutoff");
			rowCoverProp	  = dic.GetDoubleValue("RowCoverage");
			colCoverProp	  = dic.GetDoubleValue("ColumnCoverage");
			normRowCoverProp = dic.GetDoubleValue("NormRowCoverage");
			normColCoverProp = dic.GetDoubleValue("NormColumnCoverage");
			presenceAlpha = dic.GetDoubleValue("PresenceAlpha");
			backgroundMethod = dic.GetStringValue("BackgroundMethod");
			signalNormalizationMethod = dic.GetStringValue("SignalNormalizationMethod");
			probeNormalizationMethod = dic.GetStringValue("ProbeNormalizationMethod");
			stepPercent = dic.GetDoubleValue("StepPercent");
			trimPercent = dic.GetDoubleValue("TrimPercent");
			bgProportion = dic.GetDoubleValue("BackgroundProportion");
			gridNo = dic.GetDoubleValue("GridNo");
		}

		public ZALTERO.Projects.AnalysisResult DoJob(ILogger logger) {
			MatrixData signals = null;
			// A method matching no case leaves signals null; a later "Signal" or "Presence" filter
			// would then fail on signals.Rows.
			switch(method) {
				case "MAS5":
					MAS mas5 = new MAS();
					mas5.TargetIntensity = this.mas5TargetIntensity;
					signals = mas5.Summarize(logger, data);	
					break;
				case "SVD":
				case "RSVD":
					// "(none)" matches no case, so background subtraction is skipped; the same
					// holds for probe and signal normalization below.
					switch(backgroundMethod) {
						case "MAS5":
							logger.WriteLine("Subtracting background...");
							MAS mas5_2 = new MAS();
							mas5_2.TargetIntensity = this.mas5TargetIntensity;
							this.data.SubtractBackground(logger, mas5_2);
							break;
						case "KNN":
							logger.WriteLine("Subtracting background...");
							AffyKNNBackground knn = new AffyKNNBackground();
							// The cast truncates gridNo, and BackgroundProportion moves to a
							// fraction: the default 2 becomes 0.02.
							knn.BlockNo = (int) gridNo;
							knn.BackgroundProportion = bgProportion/100.0;
							this.data.SubtractBackground(logger, knn);
							break;
					}
					switch(probeNormalizationMethod) {
						case "Quantile":
							logger.WriteLine("Performing quantile normalization...");
							AffyQuantileNormalization normalization = new AffyQuantileNormalization();
							this.data.Normalize(logger, normalization);
							break;
						case "Robust.Quantile":
							logger.WriteLine("Performing robust quantile normalization...");
							AffyRobustQuantileNormalization normalization2 = new AffyRobustQuantileNormalization();
							// With the defaults, a step of 1.0 becomes 0.01 and a trim of 10
							// becomes 0.1.
							normalization2.StepPercent = this.stepPercent/100;
							normalization2.TrimPercent = this.trimPercent/100;
							this.data.Normalize(logger, normalization2);
							break;
					}

					AffyRSVD rsvd = new AffyRSVD();
					// The outer case is only SVD or RSVD, so one of these two branches always sets
					// the method.
					if(this.method=="SVD")
						rsvd.Method = ALSMethod.SVD;
					else if(this.method=="RSVD")
						rsvd.Method = ALSMethod.RSVD;
					// The default coverage of 90 becomes 0.9 for both the row and column cover
					// fractions.
					rsvd.RowCoverPercent = rowCoverProp/100;
					rsvd.ColumnCoverPercent = colCoverProp/100;

					// Summarizing runs after background subtraction and probe normalization, so it
					// sees the adjusted data.
					signals = rsvd.Summarize(logger, data);
					switch(this.signalNormalizationMethod) {
						case "SVD":
						case "RSVD":
							RSVDNormalization snorm = new RSVDNormalization();
							if(this.signalNormalizationMethod=="RSVD")
								snorm.Method = ALSMethod.RSVD;
							else if(this.signalNormalizationMethod=="SVD")
								snorm.Method = ALSMethod.SVD;
							snorm.SubtractMinimalSignal = true;
							// Signal normalization uses its own coverage options, separate from
							// the ones used for summarizing.
							snorm.RowCoverPercent = normRowCoverProp/100;
							snorm.ColumnCoverPercent = normColCoverProp/100;
							logger.WriteLine("Performing signal normalization...");
							signals = snorm.Normalize(signals);
							break;
					}
					break;
			}

			// The filter runs after either branch, MAS5 included, on the final signal matrix.
			switch(filter) {
				case "Signal":
					IntList idx = new IntList();
					// A row is kept when its largest value across chips reaches the cutoff. For
					// example, a row with maximum 48 is dropped at the default cutoff of 50, and
					// one with maximum 50 is kept.
					for(int i=0; i<signals.Rows; i++) 
						if(NMathCore.NMathFunctions.MaxValue(signals.Row(i))>=signalCutoff)
							idx.Add(i);
					// The kept indices are collected in ascending order, so the surviving rows
					// keep their original order.
					signals = signals[SubTableType.SubRows, new Subset(idx.ToArray())];
					break;
				case "Presence":
					logger.WriteLine("Making presence calls...");
					// Alpha1 is set on Chp itself rather than on an instance, so it must be
					// assigned before the Call loop that uses it.
					Chp.Alpha1 = presenceAlpha;
					// The calls are indexed [chip][probe set]. Counting them per signal row below
					// relies on each chip's call array following the same probe-set order as the
					// signal rows.
					PresenceCallType[][] pcalls = new PresenceCallType[data.Cols][];
					for(int i=0; i<pcalls.Length; i++) {
						pcalls[i] = Chp.Call(data.Cels[i]);
						// Integer division gives whole percentages: with 3 chips, progress reports
						// 33, 66, then 100.
						logger.SetProgress((i+1)*100/pcalls.Length);
					}
					IntList idx2 = new IntList();
					for(int i2=0; i2<signals.Rows; i2++) {
						int cnt=0;
						for(int j=0; j<pcalls.Length; j++)
							if(pcalls[j][i2]==PresenceCallType.Present)
								cnt++;
						// A probe set is kept only when it is called Present on at least as many
						// chips as the cutoff. With the default of 2, at least 2 chips must be Present.
						if(cnt>=presenceCutoff)
							idx2.Add(i2);
					}
					// Like the signal filter, this keeps the rows that passed, in their original
					// order.
					signals = signals[SubTableType.SubRows, new Subset(idx2.ToArray())];
					break;
			}
			return new ZALTERO.Projects.AnalysisResult(signals);
		}

		#endregion
	}
}

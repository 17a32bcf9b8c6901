/*
 * Runs an SNP report on a sequence alignment file as an IAnalysis. SetContext must run before
 * DoJob, because it stores the input path and reads M, P, C, W, F, L, IgnoreIndel and
 * ExcludedRegion into fields. DoJob reads the alignment, turns M, P and C into sequence counts,
 * adds the first F and last L sites to the excluded region, and returns the alignment's report as
 * text.
 */
using System;
using System.Collections.Generic;

using ZALTERO;
using ZALTERO.Projects;
using ZALTERO.Collections;
using ZALTERO.GUI;


namespace LorriLio.Util.SNPTools
{
	/// <summary>
	/// Summary description for SNPIdentificationAnalysis.
	/// </summary>
	public class SNPIdentificationAnalysis : IAnalysis
	{
		public static OptionItem[] GetOptionList()
		{
			OptionItem[] oList = new OptionItem[7];
			oList[0] = new StringOption("SNPIdentification.M", "2", "Specifies the number(M) or percentage(MP)");
			oList[1] = new StringOption("SNPIdentification.P", "1", "Specifies the number(P) or percentage(PP)");
			oList[2] = new StringOption("SNPIdentification.C", "40%", "Specifies the number(C) or percentage(CP)");
			oList[3] = new NumericOption("SNPIdentification.W", 0, 0, 0, 100, "Specifies the number(W)");
			oList[4] = new NumericOption("SNPIdentification.F", 0, 0, 0, 10000, "Specifies the first f base pairs to be excluded");
			oList[5] = new NumericOption("SNPIdentification.L", 0, 0, 0, 10000, "Specifies the last l base pairs to be excluded");
			oList[6] = new BoolOption("SNPIdentification.IgnoreIndel", true, "Ignore sites with indels", "Requests sites with indels be ignored");
			
			return oList;
		}
		
		private Dictionary parameters;
		private string inputFile;	
		
		private double m;
		private double p;
		private double c;
		private int f;
		private int l;
		private int w;
		private bool ignoreIndel;
		private string excludedRegion;
		
		public SNPIdentificationAnalysis()
		{	
		}

		public string Type
		{
			get
			{
				return "SNPIdentification";
			}
		}
		
		public Dictionary Options
		{
			get
			{
				return parameters;
			}
		}

		public void SetContext(object input, Dictionary parameters)
		{
			this.parameters = parameters;
			// The input object is used only through ToString, as the path of the alignment file.
			inputFile = input.ToString();
			m = parameters.GetDoubleValue("M");
			p = parameters.GetDoubleValue("P");
			c = parameters.GetDoubleValue("C");
			w = parameters.GetIntValue("W");
			f = parameters.GetIntValue("F");
			l = parameters.GetIntValue("L");
			ignoreIndel = parameters.GetBoolValue("IgnoreIndel");												
			excludedRegion = parameters.GetStringValue("ExcludedRegion");
		}
        
		public AnalysisResult DoJob(ILogger logger)
		{
			logger.WriteLine("Import file:" + inputFile);			
			Alignment alignment = Alignment.ReadFile(logger, inputFile);

			int SequenceNo = alignment.SequenceNo;
			int SiteNo     = alignment.SiteNo;
			// m, p and c are defined to be greater than 1 to avoid unpredictable error
			double m1 = (m>=1)? (int)m : m*SequenceNo;			
			m1 = System.Math.Max(1, m1);

			// A value of 1 or more is truncated to a count, and a smaller value is a fraction of
			// the sequences: with 40 sequences, p=0.25 gives 10, while p=0.01 gives 0.4, which the
			// Max then raises to 1.
			double p1 = (p>=1)? (int)p : p*SequenceNo;
			p1 = System.Math.Max(1, p1);
			double c1 = (c>=1)? (int)c : c*SequenceNo;
			c1 = System.Math.Max(1, c1);
			
			// First f and last l sites will be excluded.
			Subset excluded = Subset.Parse(excludedRegion);
			if (f>0) excluded += new Subset(1, f);
			// The range starts at SiteNo-l+1 so that its l sites end at the last site: with 500
			// sites and l=20, it covers sites 481 to 500, counted from 1 like the first range.
			if (l>0) excluded += new Subset(SiteNo-l+1, l);
			
			TextData td = alignment.Report((int[])excluded, ignoreIndel, m1, p1, c1, w);
			// An empty report gets one line, so the result always carries some text.
			if (td.Count==0) td.Add("No SNP found");
						
			logger.WriteLine("File succesfully imported.");
			return new AnalysisResult(td);
		}
	}
}

/*
 * Runs a per-marker F-test of each selected quantitative trait across genotype groups. SetContext
 * stores the dataset and three options and must be called before DoJob. For each trait, DoJob
 * builds a four-column table with one row per locus, filled from a SingleLocusFTest. Degenerate
 * loci get NaN rows, and the tables are returned and can also be opened in Excel.
 */
using System;
using System.Collections;

using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Microsoft;
using ZALTERO.Projects;

namespace LorriLio.Analysis.Association
{
	/// <summary>
	/// Summary description for SingleLocusFAnalysis.
	/// </summary>
	public class SingleLocusFAnalysis : IAnalysis
	{
		PGData pgd;
		Dictionary parameters;
		/// <summary>
		/// Read only when byName is set. The TraitNames option is split on commas or semicolons.
		/// </summary>
		string[] traitNames;
		bool  openInExcel,byName;


		public static OptionItem[] GetOptionList()
		{
			return new OptionItem[]{
				new BoolOption("SingleLocusF.ByName",false,"By name","Test traits by name"),		
				new BoolOption("SingleLocusF.OpenInExcel",false,"Open computed tables in Excel","Requests computed tables be opened in Excel"),	
				new StringOption("SingleLocusF.TraitNames","Response","Specifies the list of trait names. Use comma(,) to seperate different traits.")};
		}


		#region IAnalysis Members

		public string Type
		{
			get
			{
				return "SingleLocusF";
			}
		}

		public Dictionary Options
		{
			get
			{
				return parameters;
			}
		}

		/// <summary>
		/// Throws unless the input is a PGData. The dictionary is kept for the Options property.
		/// </summary>
		public void SetContext(object input, Dictionary parameters)
		{
			if (!(input is PGData))
				throw new PGException("SingleLocusFAnalysis","SetContext","Dataset required for F-test.");

			this.pgd=(PGData)input;
			this.parameters=parameters;

			byName=parameters.GetBoolValue("ByName");
			traitNames=ZALTERO.Functions.Split(parameters.GetStringValue("TraitNames"),",;");
			openInExcel=parameters.GetBoolValue("OpenInExcel");
		}

		public AnalysisResult DoJob(ZALTERO.ILogger logger)
		{
			Loci loci=pgd.Loci;
			// ByName restricts the quantitative traits to the listed names; otherwise the overload
			// without names selects them.
			int[] traitIndices=byName?pgd.Traits.GetQTraitsIndices(traitNames,false):pgd.Traits.GetQTraitsIndices(false);

			ArrayList al=new ArrayList();
			
			if (traitIndices.Length==0)
				logger.WriteLine("No trait is available for F-test.");

			foreach (int i in traitIndices)
			{
				TableData td=new TableData();
				td.RowHeader="Marker";
				// These four columns must stay in the same order as the values passed to AddRow
				// for each tested locus.
				td.AddColumn(new TDNumericColumn("F-Statistic"));
				td.AddColumn(new TDNumericColumn("Numerator.Df"));
				td.AddColumn(new TDNumericColumn("Denominator.Df"));
				td.AddColumn(new TDNumericColumn("P-Value",-1));
				string traitName=pgd.Traits.GetTraitName(i);
				td.Name=pgd.Name+"."+traitName+".FTest";
				double[] traits=pgd.Traits.GetTraitDoubleArray(i);

				logger.WriteLine("Working on trait:"+traitName+"...");
				for (int l=0;l<loci.LocusNo;l++)
				{
					Locus locus=loci[l];
					SingleLocusFTest slft=new SingleLocusFTest(locus,traits);
					// Degenerate loci still get a row, filled with NaN, so each table holds one
					// row per locus.
					if(slft.IsDegenerated)
					{
						logger.WriteLine("WARNING:"+locus.Info.Name+" is degenerated.");
						td.AddRow(locus.Name,ZALTERO.Functions.New(td.Cols,double.NaN));
						continue;					
					}
					td.AddRow(locus.Name,slft.Statistic,slft.NumDF,slft.DenomDF,slft.PValue);
					// Percent of loci done for this trait, using integer division. With 3 loci it
					// reports 33, 66, 100.
					logger.SetProgress((int)(((l+1)*100)/loci.LocusNo));
				}
				// A table is empty only when there are no loci, because every locus adds a row.
				if (td.Rows>0)
					al.Add(td);
				else
					logger.WriteLine("Test is not available for trait:"+pgd.Traits.GetTraitName(i));
			}
			TableData[] tds=(TableData[])al.ToArray(typeof(TableData));
			if (openInExcel&&tds.Length>0)
				ExcelFile.Open(tds);

			return new AnalysisResult(tds);
		}

		#endregion
	}
}

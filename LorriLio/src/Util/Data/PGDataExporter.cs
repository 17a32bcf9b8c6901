/*
 * Writes one PGData dataset to a text file in one of several formats. Export builds the output
 * path from a folder, the dataset name and the format, and ExportAs picks the writer by format
 * name. Raw, Table and CoreSet convert the dataset and save the result. Nexus and Arlequin build
 * the file line by line in a TextData, grouped by the level-2 grouping, and Arlequin also uses the
 * level-3 grouping. Pritchard fills a TableData with two rows per assay. Arlequin and Pritchard
 * throw for haplotypic data.
 */
using System;

using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Util.Data
{
	public class PGDataExporter
	{
		private PGData pgd;

		public PGDataExporter(PGData pgd)
		{
			this.pgd = pgd;
		}

		/// <summary>
		/// A format name that matches no case writes nothing and throws nothing.
		/// </summary>
		public void ExportAs(string fileName, string format)
		{
			switch(format)
			{
				case "Raw":
				{
					ExportRaw(fileName);
					break;
				}
				case "Table":
				{
					ExportTable(fileName);
					break;
				}
				case "CoreSet":
				{
					ExportCoreSet(fileName);
					break;
				}
				case "Pritchard":
				{
					ExportPritchard(fileName);
					break;
				}
				case "Nexus":
				{
					ExportNexus(fileName);
					break;
				}
				case "Arlequin":
				{
					ExportArlequin(fileName);
					break;
				}
			}
		}

		public String Export(string path, string format)
		{
			// For path "out", dataset "pop1" and format "Nexus", the file name is "out", the
			// separator, then "pop1.Nexus.txt". The full name is returned so the caller can find
			// the file.
			string fileName = path + Constants.FileSep + pgd.Name + "." + format + ".txt";
			ExportAs(fileName, format);
			return fileName;
		}

		private void ExportRaw(string fileName)
		{
			pgd.ToRawData(false).Save(Logger.Empty, false, false, fileName);
		}

		private void ExportTable(string fileName)
		{
			// Table and CoreSet differ only in the second argument given to ToTableData.
			pgd.ToTableData(false, true).Save(Logger.Empty, true, false, fileName);
		}

		private void ExportCoreSet(string fileName)
		{
			pgd.ToTableData(false, false).Save(Logger.Empty, true, false, fileName);
		}

		private void ExportNexus(string fileName)
		{
			TextData td = new TextData();
			td.Add("#nexus");
			td.Add("");
			td.Add("begin gdadata;");
			// The header takes the locus count from MarkerNo and the population count from the
			// number of level-2 groups.
			td.Add(Constants.Tab + "dimensions nloci=" + pgd.MarkerNo + " npops=" + pgd.Grouping.Level2No + ";");
			// Haplotypic data is declared haploid. Genotype data declares the allele separator
			// that Genotype uses, so the written genotypes can be split again.
			if (pgd.IsHaplotypic)
				td.Add(Constants.Tab + "format haploid nolabels missing=? datapoint=standard;");
			else
				td.Add(Constants.Tab + "format nolabels separator=" + Genotype.AlleleDelim + " missing=?;");
			td.Add(Constants.Tab + "locusallelelabels");
			for (int i = 0; i < pgd.MarkerNo; i++)
			{
				string s = "		" + (i + 1) + " " + pgd.Mapping[i];
				// Label entries end in commas, and the last one ends the list with a semicolon.
				if (i == pgd.MarkerNo - 1)
					s += ";";
				else
					s += ",";
				td.Add(s);
			}
			td.Add("");
			td.Add("matrix");

			// Each level-2 group becomes a labelled block of the matrix that holds its members'
			// rows, with the loci joined by spaces.
			string[] subNames = pgd.Grouping.GetLevel2List();
			for (int i = 0; i < subNames.Length; i++)
			{				
				td.Add("");
				td.Add("	" + subNames[i] + ":");

				int[] indices = pgd.Grouping.GetIndices(OtuLevelType.Level2, subNames[i]);
				for (int j = 0; j < indices.Length; j++)
				{
					string[] loc = Functions.ToStringArray(pgd.Loci.Row(indices[j]));
					td.Add(Functions.ToString(loc, " "));
				}
				// Blocks are separated by commas, and the last block closes the matrix with a
				// semicolon.
				if (i == subNames.Length - 1)
					td.Add(";");
				else
					td.Add(",");

				td.Add("");
			}
			td.Add("end;");

			td.Save(Logger.Empty, fileName);
		}

		private void ExportArlequin(string fileName)
		{
			if (pgd.IsHaplotypic)
				throw new PGException("PGDataExporter", "ExportArlequin", "This feature(Export haplotype data to Arlequin) will only be implemented by request.");

			TextData td = new TextData();
			td.Add("# Arlequin project file created by PowerMarker");
			td.Add("# ----------------------------------------------");
			td.Add("[profile]");
			td.Add(Constants.Tab + "Title=\"yourtitle\" ");
			td.Add(Constants.Tab + "NbSamples = " + pgd.Grouping.Level2No);
			td.Add(Constants.Tab + "DataType = STANDARD");
			td.Add(Constants.Tab + "GenotypicData = 1");
			td.Add(Constants.Tab + "LocusSeparator = WHITESPACE");
			// GameticPhase follows the dataset's PhaseKnown flag.
			if (pgd.PhaseKnown)
				td.Add(Constants.Tab + "GameticPhase = 1");
			else
				td.Add(Constants.Tab + "GameticPhase = 0");
			td.Add(Constants.Tab + "RecessiveData = 0");
			td.Add(Constants.Tab + "MissingData = \'?\'");
			td.Add("[Data]");
			td.Add("");
			td.Add("[[Samples]]");
			
			string[] subNames = pgd.Grouping.GetLevel2List();
			foreach (string subName in subNames)
			{
				int[] indices = pgd.Grouping.GetIndices(OtuLevelType.Level2, subName);
				td.Add(Constants.Tab + "SampleName = \"" + subName + "\"");
				td.Add(Constants.Tab + "SampleSize = " + indices.Length + "");
				td.Add(Constants.Tab + "SampleData = {");
				// The counter is declared inside the group loop, so the labels restart at Phen0 in
				// every sample.
				int count = 0;
				for (int i = 0; i < indices.Length; i++)
				{
					PGCell[] loc = pgd.Loci.Row(indices[i]);
					string[] alleleFirst = new string[loc.Length];
					string[] alleleSecond = new string[loc.Length];
					// Each genotype is split into its two alleles, so each individual takes two
					// lines. The first line holds the label, a count of 1 and the first alleles;
					// the next line holds the second alleles.
					for (int j = 0; j < loc.Length; j++)
					{
						StringPair pair = loc[j].StringPair;
						alleleFirst[j] = pair.First;
						alleleSecond[j] = pair.Second;
					}

					td.Add("	Phen" + (count++) + "	1	" + Functions.ToString(alleleFirst, " "));
					td.Add("			" + Functions.ToString(alleleSecond, " "));
				}
				td.Add("	}");
				td.Add("");
			}

			int newPopNo = pgd.Grouping.Level3No;
			td.Add("");
			td.Add("[[structure]]");
			td.Add("	StructureName = \"Name of your structure\"");
			td.Add("	NbGroups = " + newPopNo);
			td.Add("	IndividualLevel = 0");
			// The structure section makes one group per level-3 name and lists the level-2 groups
			// that belong to it.
			string[] superGrnames = pgd.Grouping.GetLevel3List();
			for (int i = 0; i < superGrnames.Length; i++)
			{
				td.Add("	Group={");
				string[] popNames = pgd.Grouping.GetLevel2List(superGrnames[i]);
				for (int j = 0; j < popNames.Length; j++)
					td.Add("	\"" + popNames[j] + "\"");
				td.Add("	}");
			}


			td.Save(Logger.Empty, fileName);
		}


		private void ExportPritchard(string fileName)
		{
			if (pgd.IsHaplotypic)
				throw new PGException("PGDataExporter", "ExportPritchard", "Pritchard analysis needs genotype data.");


			TableData td = new TableData();

			// There is one column per locus, named after that locus.
			for (int i = 0; i < pgd.Loci.LocusNo; i++)
				td.AddColumn(new TDStringColumn(pgd.Loci[i].Name));

			// Each assay adds two rows labelled with its level-1 name: the first alleles, then the
			// second alleles. A dataset of 10 assays therefore gives 20 rows.
			for (int i = 0; i < pgd.AssayNo; i++)
			{
				int[] alleleFirst = new int[pgd.MarkerNo];
				int[] alleleSecond = new int[pgd.MarkerNo];
				for (int j = 0; j < pgd.MarkerNo; j++)
				{
					Genotype geno = pgd.Loci[i, j].Genotype;
					alleleFirst[j] = geno.First;
					alleleSecond[j] = geno.Second;
				}
				td.AddRow(pgd.Grouping.GetLevel1Name(i), alleleFirst);
				td.AddRow(pgd.Grouping.GetLevel1Name(i), alleleSecond);
			}

			td.Save(Logger.Empty, false, true, fileName);
		}
	}
}

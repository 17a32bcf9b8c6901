/*
 * Builds a PGData dataset from a delimited text table, steered by a control string with one code
 * character per column. Import first lets ReviseTable check a preset format and add a header row.
 * It then takes the control string from that format, fits it to the column count, and finds the
 * hierarchy columns. Next it assembles a column-major string table: level-3, level-2 and level-1
 * first, then categorical, numeric and marker columns. Missing-value codes are replaced with
 * Constants.Missing, and marker alleles are rejoined with Genotype's delimiter. The result goes to
 * PGData.Load. The option properties must be set before Import is called.
 */
using System;

using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.IO;

namespace LorriLio.Util.Data
{
	public class PGDataImporter
	{
		/// <summary>
		/// Customized keeps the caller's string. Each preset marks column 0 as level-2, and the
		/// linkage presets also mark column 1 as level-1 followed by categorical columns; the
		/// remaining columns are later padded as markers. For example, Linkage6's "21CCCC" makes
		/// pid level-2, id level-1, and fid, mid, gender and Affection categorical.
		/// </summary>
		public static string GetDefaultControlString(string controlString, string format)
		{
			switch(format)
			{
				case "Customized":
				{
					return controlString;
				}
				case "Linkage7":
				{
					return "21CCCCC";
				}
				case "Linkage6":
				{
					return "21CCCC";
				}
				case "Linkage5":
				{
					return "21CCC";
				}
				case "Linkage4":
				{
					return "21CC";
				}
				case "SimpleCC":
				{
					return "2";
				}
				default:
				{
					throw new PGException("PGDataImporter", "GetDefaultControlString", "Unknown format:" + format);
				}
			}
		}

		public static void ReviseTable(Table table, string format)
		{
			switch(format)
			{
				case "Customized":
				{
					return;
				}
				case "Linkage7":
				{
					// Linkage7 needs the seven leading columns plus at least one two-column
					// marker, and the columns after the seventh must be even in number.
					if (table.Cols < 9)
						throw new PGException("PGDataImporter", "ReviseTable", "Invalid linkage format: first 7 columns should be catagorical, and at least 1 marker(2 columns) required.");
					if ((table.Cols - 7) % 2 == 1)
						throw new PGException("PGDataImporter", "ReviseTable", "Invalid linkage format: column number is even.");

					string[] title = new string[table.Cols];
					title[0] = "pid";
					title[1] = "id";
					title[2] = "fid";
					title[3] = "mid";
					title[4] = "gender";
					title[5] = "Affection";
					title[6] = "Liability";
					// Both columns of a marker get the same title. With 11 columns, the marker
					// titles are 1, 1, 2, 2.
					for (int i = 0; i < (table.Cols - 7) / 2; i++)
					{
						title[7 + 2 * i] = (i + 1).ToString();
						title[7 + 2 * i + 1] = (i + 1).ToString();
					}

					// The title row is added in place to the caller's table as its new first row,
					// and the column count does not change.
					table.Add(DirectionType.Top, title);

					break;
				}
				case "Linkage6":
				{
					if (table.Cols < 8)
						throw new PGException("PGDataImporter", "ReviseTable", "Invalid linkage format: first 6 columns should be catagorical, and at least 1 marker(2 columns) required.");
					if ((table.Cols - 6) % 2 == 1)
						throw new PGException("PGDataImporter", "ReviseTable", "Invalid linkage format: column number is odd.");

					string[] title = new string[table.Cols];
					title[0] = "pid";
					title[1] = "id";
					title[2] = "fid";
					title[3] = "mid";
					title[4] = "gender";
					title[5] = "Affection";
					for (int i = 0; i < (table.Cols - 6) / 2; i++)
					{
						title[6 + 2 * i] = (i + 1).ToString();
						title[6 + 2 * i + 1] = (i + 1).ToString();
					}

					table.Add(DirectionType.Top, title);

					break;
				}
				case "Linkage5":
				{
					if (table.Cols < 7)
						throw new PGException("PGDataImporter", "ReviseTable", "Invalid linkage format: first 5 columns should be catagorical, and at least 1 marker(2 columns) required.");
					if ((table.Cols - 5) % 2 == 1)
						throw new PGException("PGDataImporter", "ReviseTable", "Invalid linkage format: column number is even.");

					string[] title = new string[table.Cols];
					title[0] = "pid";
					title[1] = "id";
					title[2] = "fid";
					title[3] = "mid";
					title[4] = "gender";
					for (int i = 0; i < (table.Cols - 5) / 2; i++)
					{
						title[5 + 2 * i] = (i + 1).ToString();
						title[5 + 2 * i + 1] = (i + 1).ToString();
					}

					table.Add(DirectionType.Top, title);

					break;
				}
				case "Linkage4":
				{
					if (table.Cols < 6)
						throw new PGException("PGDataImporter", "ReviseTable", "Invalid linkage format: first 4 columns should be catagorical, and at least 1 marker(2 columns) required.");
					if ((table.Cols - 4) % 2 == 1)
						throw new PGException("PGDataImporter", "ReviseTable", "Invalid linkage format: column number is odd.");

					string[] title = new string[table.Cols];
					title[0] = "pid";
					title[1] = "id";
					title[2] = "fid";
					title[3] = "mid";
					for (int i = 0; i < (table.Cols - 4) / 2; i++)
					{
						title[4 + 2 * i] = (i + 1).ToString();
						title[4 + 2 * i + 1] = (i + 1).ToString();
					}

					table.Add(DirectionType.Top, title);

					break;
				}
				case "SimpleCC":
				{
					// SimpleCC needs one Affection column followed by pairs of allele columns, so
					// the column count must be odd and at least 3.
					if (table.Cols < 3)
						throw new PGException("PGDataImporter", "ReviseTable", "Invalid SimpleCC format: first column should be catagorical, and at least 1 marker(2 columns) required.");
					if ((table.Cols - 1) % 2 == 1)
						throw new PGException("PGDataImporter", "ReviseTable", "Invalid SimpleCC format: column number is even.");

					string[] title = new string[table.Cols];
					title[0] = "Affection";
					for (int i = 0; i < (table.Cols - 1) / 2; i++)
					{
						title[1 + 2 * i] = (i + 1).ToString();
						title[1 + 2 * i + 1] = (i + 1).ToString();
					}

					table.Add(DirectionType.Top, title);

					break;
				}
				default:
				{
					throw new PGException("PGDataImporter", "ReviseTable", "Unknown format:" + format);
				}
			}
		}

		/// <summary>
		/// Format selects both the header that ReviseTable adds and the preset control string.
		/// </summary>
		private string format = "Customized";
		public string Format {
			set { format = value; }
			get { return format; }
		}

		private bool isHaplotypic = false;
		public bool IsHaplotypic {
			set { isHaplotypic = value; }
			get { return isHaplotypic; }
		}

		private bool phaseKnown = false;
		public bool PhaseKnown {
			set { phaseKnown = value; }
			get { return phaseKnown; }
		}

		private bool twoColumnsPerLocus = false;
		public bool TwoColumnsPerLocus {
			set { twoColumnsPerLocus = value; }
			get { return twoColumnsPerLocus; }
		}

		/// <summary>
		/// This delimiter is used only when Import loads a table from a file. The default splits on
		/// space and tab.
		/// </summary>
		private string columnDelim = " \t";
		public string ColumnDelim {
			set { columnDelim = value; }
			get { return columnDelim; }
		}

		/// <summary>
		/// This is the separator between the alleles inside a marker cell of the input.
		/// </summary>
		private string alleleDelim = "/";
		public string AlleleDelim {
			set { alleleDelim = value; }
			get { return alleleDelim; }
		}

		private string missingAllele = "?";
		public string MissingAllele {
			set { missingAllele = value; }
			get { return missingAllele; }
		}

		private string missingCategorical = "?";
		public string MissingCategorical {
			set { missingCategorical = value; }
			get { return missingCategorical; }
		}

		private string missingNumeric = "?";
		public string MissingNumeric {
			set { missingNumeric = value; }
			get { return missingNumeric; }
		}

		private Table rawTable;
		private string controlString;

		private int level1 = -1;
		private int level2 = -1;
		private int level3 = -1;

		public PGDataImporter() {}

		/// <summary>
		/// Uppercases the control string and fits it to the table width. Longer strings are cut,
		/// and shorter ones are padded with 'M', so "21c" over 6 columns becomes "21CMMM". rawTable
		/// must be set first.
		/// </summary>
		private string GetAlignedControlString(string c)
		{
			int n = rawTable.Cols;
			string nc = c.ToUpper();

			if (c.Length == n)
				return nc;
			else if (c.Length > n)
				return nc.Substring(0, n);
			else
				return nc.PadRight(n, 'M');
		}

		/// <summary>
		/// Returns the positions in the aligned control string that hold the given code.
		/// </summary>
		private int[] GetIndices(char c)
		{
			IntList list = new IntList();
			for (int i = 0; i < controlString.Length; i++)
				if (controlString[i] == c)
					list.Add(i);
			return list.ToArray();
		}

		private int[] GetExcludedColumns()
		{
			return GetIndices('E');
		}

		/// <summary>
		/// Level-2 and level-3 columns also count as categorical, so they are carried both as
		/// hierarchy columns and as trait columns.
		/// </summary>
		private int[] GetCategoricalColumns()
		{
			IntList list = new IntList();
			for (int i = 0; i < controlString.Length; i++)
				if (controlString[i] == 'C' || controlString[i] == '2' || controlString[i] == '3')
					list.Add(i);
			return list.ToArray();
		}

		private int[] GetNumericColumns()
		{
			return GetIndices('N');
		}

		/// <summary>
		/// 'M' and any character outside the known codes N, C, E, 1, 2 and 3 mark a marker column.
		/// </summary>
		private int[] GetMarkerColumns()
		{
			IntList list = new IntList();
			for (int i = 0; i < controlString.Length; i++)
				if (controlString[i] == 'M' || (controlString[i] != 'N' && controlString[i] != 'C' && controlString[i] != 'E' && 
					                            controlString[i] != '1' && controlString[i] != '2' && controlString[i] != '3'))
					list.Add(i);
			return list.ToArray();
		}

		/// <summary>
		/// At most one column may be marked for each level, and level 3 requires level 2. Unmarked
		/// levels are stored as -1.
		/// </summary>
		private void SetHierarchy()
		{
			int[] c = GetIndices('1');
			int[] p = GetIndices('2');
			int[] s = GetIndices('3');
			if (c.Length > 1 || p.Length > 1 || s.Length > 1)
				throw new PGException("PGDataImporter", "SetHierarchy", "Non-unique hierarchial columns.");
			if (s.Length == 1 && p.Length == 0)
				throw new PGException("PGDataImporter", "SetHierarchy", "You have set a level-3 column but I can not find a level-2 column - set level-2 column at first.");

			if (c.Length == 1) level1 = c[0];
			else level1 = -1;
			if (p.Length == 1) level2 = p[0];
			else level2 = -1;
			if (s.Length == 1) level3 = s[0];
			else level3 = -1;
		}

		public PGData Import(string dataName, Table table, string controlString)
		{
			// This call changes the caller's table by adding the header row before any column is
			// read.
			ReviseTable(table, format);

			this.controlString = GetDefaultControlString(controlString, format); 
			
			rawTable = table;
			// The order matters: rawTable must be set before aligning, and the aligned string must
			// exist before SetHierarchy and the Get*Columns calls read it.
			this.controlString = GetAlignedControlString(this.controlString);
			
			SetHierarchy();

			int[] indicesExcluded = GetExcludedColumns();

			// The count is three hierarchy columns plus every non-excluded column, minus the
			// level-1 column, which is not copied again as a trait or marker. For "21CCCC" over 10
			// columns, 10 + 3 - 0 - 1 = 12: 3 hierarchy, 5 categorical (including the level-2
			// column) and 4 marker columns.
			int ns = rawTable.Cols + 3 - indicesExcluded.Length;
			if (level1 != -1)
				ns--;
			int nr = rawTable.Rows;

			// Set the imput table
			string[][] strTable = new string[ns][];
			
			// count is the next free slot. Slot 0 holds level-3, slot 1 holds level-2 and slot 2
			// holds level-1. When a level's column is absent, the group levels are filled with
			// "default" and level 1 with row indices.
			int count = 0;
			// Level-3
			if (level3 != -1)
				strTable[count] = Functions.ToStringArray(rawTable.Col((level3)));
			else
				strTable[count] = Functions.New(nr, "default");

			count++;

			// Level-2
			if (level2 != -1)
				strTable[count] = Functions.ToStringArray(rawTable.Col((level2)));
			else
				strTable[count] = Functions.New(nr, "default");

			count++;

			// Level-1
			if (level1 != -1)
				strTable[count] = Functions.ToStringArray(rawTable.Col((level1)));
			else
				strTable[count] = Functions.ToStringArray(Functions.Index(nr));

			count++;


			// Categorical trait column(s)
			int[] indicesCatTraitCols = GetCategoricalColumns();
			foreach (int c in indicesCatTraitCols)
			{
				strTable[count] = Functions.ToStringArray(rawTable.Col((c)));

				// The loop starts at 1, so the first row, which holds the titles for the preset
				// formats, is left unchanged.
				for (int i = 1; i < strTable[count].Length; i++)
					if (strTable[count][i] == missingCategorical)
						strTable[count][i] = Constants.Missing;

				count++;
			}

			// Numeric trait column(s)
			int[] indicesNumTraitCols = GetNumericColumns();
			foreach (int c in indicesNumTraitCols)
			{
				strTable[count] = Functions.ToStringArray(rawTable.Col((c)));

				for (int i = 1; i < strTable[count].Length; i++)
					if (strTable[count][i] == missingNumeric)
						strTable[count][i] = Constants.Missing;

				count++;
			}

			// Marker column(s)
			int[] indicesMarkerCols = GetMarkerColumns();
			foreach (int c in indicesMarkerCols)
			{
				strTable[count] = Functions.ToStringArray(rawTable.Col((c)));

				for (int i = 1; i < strTable[count].Length; i++)
				{
					// Each cell is split on AlleleDelim, missing alleles are replaced, and the
					// parts are rejoined with Genotype.AlleleDelim. With "/" as the delimiter,
					// "12/?" becomes 12 and Constants.Missing joined by that separator.
					string[] allele = Functions.Split(strTable[count][i], alleleDelim);
					for (int j = 0; j < allele.Length; j++)
						if (allele[j] == missingAllele)
							allele[j] = Constants.Missing;
					strTable[count][i] = Functions.ToString(allele, Genotype.AlleleDelim);
				}

				count++;
			}

			// Set the other properties
			PGData pgd = PGData.Load(dataName, strTable, 
				isHaplotypic, phaseKnown, indicesCatTraitCols.Length, indicesNumTraitCols.Length, twoColumnsPerLocus);

			// The trait counts given to Load come from the same categorical and numeric column
			// lists used to fill the slots above.
			return pgd;
		}

		public PGData Import(string fileName, string controlString)
		{
			// The file is split with ColumnDelim, and the dataset is named after the file name
			// without its extension.
			Table table = Table.Load(fileName, columnDelim);
			FilePath fp = new FilePath(fileName);
			return Import(fp.FileNameNoExt, table, controlString);
		}
	}
}

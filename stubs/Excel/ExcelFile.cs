// Stand-in for the Excel host that ZALTERO.Microsoft.ExcelFile drives (a COM program that can't run here).
// Each table, XY plot, histogram or triangle plot that would go to an Excel sheet is written as a
// tab-delimited file under the temp folder (<temp>/excel) and its path is logged; nothing is launched and
// nothing throws.
using System;
using System.Collections;
using System.IO;
using ZALTERO.Collections;

namespace ZALTERO.Microsoft
{
	/// <summary>
	/// A workbook whose sheets are files: "Book1.Sheet1.txt", "Book1.Sheet2.txt"... or, when opened
	/// with a data object, a file named after it.
	/// </summary>
	public class ExcelFile
	{
		private static int books = 0;
		private string book;
		private int sheet = 1;

		public ExcelFile()
		{
			book = "Book" + (++books);
		}

		private ExcelFile(string name)
		{
			book = name;
		}

		#region Files
		/// <summary>
		/// The folder the sheets are written to.
		/// </summary>
		public static string Folder
		{
			get { return Path.Combine(Path.GetTempPath(), "excel"); }
		}

		/// <summary>
		/// A new file name in the folder, made from the name and a number if it is taken.
		/// </summary>
		private static string NewFile(string name)
		{
			Directory.CreateDirectory(Folder);
			foreach(char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			string file = Path.Combine(Folder, name + ".txt");
			for(int i = 2; File.Exists(file); i++)
				file = Path.Combine(Folder, name + "_" + i + ".txt");
			return file;
		}

		/// <summary>
		/// Writes the lines to a new file of the current sheet and logs its path; a failure is logged.
		/// </summary>
		private void WriteSheet(string what, ArrayList lines)
		{
			try
			{
				string file = NewFile(book + ".Sheet" + sheet + "." + what);
				File.WriteAllLines(file, (string[])lines.ToArray(typeof(string)));
				Logger.Debug.WriteLine("Excel sheet written: " + file);
			}
			catch(Exception ex)
			{
				Logger.Debug.WriteLine("Excel sheet not written: " + ex.Message);
			}
		}
		#endregion

		#region Opening data
		/// <summary>
		/// Writes the data object to a sheet file of its own.
		/// </summary>
		public static ExcelFile Open(Data data)
		{
			string name = data.Name == null || data.Name == "" ? data.Type : data.Name;
			ExcelFile ef = new ExcelFile(name);
			try
			{
				string file = NewFile(name);
				if(data is TableData)
					((TableData)data).Save(Logger.Empty, file);
				else if(data is TextData)
					((TextData)data).Save(Logger.Empty, file);
				else if(data is ITableData)
					((ITableData)data).ToTableData().Save(Logger.Empty, file);
				else
					File.WriteAllText(file, data.ToString());
				Logger.Debug.WriteLine("Excel sheet written: " + file);
			}
			catch(Exception ex)
			{
				Logger.Debug.WriteLine("Excel sheet not written: " + ex.Message);
			}
			return ef;
		}

		public static void Open(Data[] data)
		{
			foreach(Data d in data)
				if(d != null)
					Open(d);
		}

		/// <summary>
		/// Nothing to close: no Excel runs.
		/// </summary>
		public static void CloseApplication()
		{
		}

		/// <summary>
		/// A block of cells, rows and columns counted from 0 with the header in row 0.
		/// </summary>
		public Excel.Range GetRange(int row1, int col1, int row2, int col2)
		{
			return new Excel.Range();
		}
		#endregion

		#region Charts
		public void MoveNextSheet()
		{
			sheet++;
		}

		/// <summary>
		/// Writes the x column and the y columns of the plot.
		/// </summary>
		public void AddXYPlot(TableData data, int xCol, int[] yCols, string title, string xTitle, string[] seriesNames, string yTitle)
		{
			ArrayList lines = new ArrayList();
			lines.Add(title);
			string header = xTitle;
			foreach(string s in seriesNames)
				header += "\t" + s;
			lines.Add(header + "\t(" + yTitle + ")");
			for(int r = 0; r < data.Rows; r++)
			{
				string line = Convert.ToString(data[r, xCol]);
				foreach(int c in yCols)
					line += "\t" + data[r, c];
				lines.Add(line);
			}
			WriteSheet("XYPlot", lines);
		}

		/// <summary>
		/// Writes the count of each value, in order of first appearance.
		/// </summary>
		public void AddHistogram(string[] values, string title, string xTitle, string yTitle)
		{
			ArrayList keys = new ArrayList();
			Hashtable counts = new Hashtable();
			foreach(string v in values)
			{
				if(!counts.ContainsKey(v))
				{
					keys.Add(v);
					counts[v] = 0;
				}
				counts[v] = (int)counts[v] + 1;
			}
			ArrayList lines = new ArrayList();
			lines.Add(title);
			lines.Add(xTitle + "\t" + yTitle);
			foreach(string k in keys)
				lines.Add(k + "\t" + counts[k]);
			WriteSheet("Histogram", lines);
		}

		/// <summary>
		/// Writes the points of a triangle plot: one row per point with its three values, its position
		/// in the triangle, and whether it is drawn (sum at least sumCutoff) and labelled (largest value
		/// at least labelCutoff; by its index when labelAsIndex).
		/// </summary>
		public void DrawTriangle(string[] names, string[] rowNames, double[][] points, float shapeWidth, double sumCutoff,
			double labelCutoff, int labelFontSize, bool labelAsIndex)
		{
			ArrayList lines = new ArrayList();
			lines.Add("Triangle plot\t" + names[0] + "\t" + names[1] + "\t" + names[2] + "\tX\tY\tLabel");
			for(int i = 0; i < points.Length; i++)
			{
				double[] p = points[i];
				double sum = p[0] + p[1] + p[2];
				if(sum < sumCutoff || sum <= 0)
					continue;
				// Corners: the first name at the bottom left, the second at the bottom right, the third at the top.
				double x = (p[1] + p[2] / 2) / sum;
				double y = p[2] * Math.Sqrt(3) / 2 / sum;
				string label = Math.Max(p[0], Math.Max(p[1], p[2])) / sum >= labelCutoff ? (labelAsIndex ? (i + 1).ToString() : rowNames[i]) : "";
				lines.Add(rowNames[i] + "\t" + p[0] + "\t" + p[1] + "\t" + p[2] + "\t" + x + "\t" + y + "\t" + label);
			}
			WriteSheet("Triangle", lines);
		}
		#endregion
	}
}

/*
 * Reads an output file from the external Structure clustering program and turns its per-individual
 * group values into one table. ParseQMatrix reads the individual count, group count and estimated
 * log likelihood from the file header. It then puts each individual in the first group whose value
 * exceeds the cutoff, or in a trailing unassigned bucket. Group buckets are sorted and joined in
 * order, and the result can be opened in Excel with each bucket coloured. RunStructure sets up a
 * StructureJob, starts it and unpacks its two-part result.
 */
using System;
using System.Windows.Forms;
using LorriLio;
using LorriLio.GUI;
using ZALTERO;
using ZALTERO.Projects;
using ZALTERO.Collections;
using ZALTERO.IO;
using ZALTERO.GUI;
using ZALTERO.Microsoft;

namespace LorriLio.Extensions.Structure
{
	/// <summary>
	/// Use Structure software to do cluster analysis.
	/// </summary>
	public class PritchardStructure
	{
		/**
		 * <summary>
		 * Parse .Q matrix file, create TableData and open it in a Excel file if neccessary
		 * </summary>
		 * 
		 * <returns>A TableData object containing .Q matrix</returns>
		 * 
		 */
		public static TableData ParseQMatrix(string fileName, double groupCutoff, bool openInExcel, out double[] dArray)
		{
			// Filled in order: individual count, group count, log likelihood.
			dArray = new double[3];
			TextFileReader reader = new TextFileReader(fileName);
			// The parse depends on a fixed layout: 13 header lines, a line starting with the
			// individual count, one ignored line, then a line starting with the group count.
			reader.SkipLines(13);

			string line = reader.ReadLine();
			int individualNo = int.Parse(Functions.Split(line)[0]);
			dArray[0] = individualNo;
			reader.ReadLine();
			line = reader.ReadLine();
			int groupNo = int.Parse(Functions.Split(line)[0]);
			dArray[1] = groupNo;
			while (!line.StartsWith("Estimated Ln"))
				line = reader.ReadLine();

			double lik = double.Parse(Functions.Split(line, "=")[1]);
			dArray[2] = lik;
			while (!line.Trim().StartsWith("Label"))
				line = reader.ReadLine();

			// One bucket per group plus a last one, at index groupNo, for individuals with no
			// value above the cutoff.
			TableData[] dataArray = new TableData[groupNo+1];
			for(int i=0; i<dataArray.Length; i++)
			{
				dataArray[i] = new TableData();
				dataArray[i].RowHeader = "Line";
				for(int j=0; j<groupNo; j++)
					dataArray[i].AddColumn(new TDNumericColumn("Group" + (j+1)));
			}
			for(int i=0; i<individualNo; i++)
			{
				line = reader.ReadLine();
				// The row key is the second token before ":" and the values follow it; with cutoff
				// 0.5, values 0.2 0.7 0.1 go to Group2, while 0.4 0.4 0.2 go to the unassigned
				// bucket, since the test is strictly greater.
				string[] a = Functions.Split(line, ":");
				string[] b = Functions.Split(a[0], " \t");
				string[] c = Functions.Split(a[1], " \t");
				double[] data = Functions.ConvertToDoubleArray(c);
				bool found = false;
				for(int j=0; j<groupNo; j++)
					if(data[j] > groupCutoff)
					{
						dataArray[j].AddRow(b[1], data);
						found = true;
						break;
					}
				if(!found)
					dataArray[groupNo].AddRow(b[1], data);
			}		
			TableData result = new TableData();
			result.RowHeader = "Line";
			for(int j=0; j<groupNo; j++)
				result.AddColumn(new TDNumericColumn("Group" + (j+1)));
			for(int i=0; i<=groupNo; i++)
			{
				// Each group bucket is sorted ascending on its own group column, and the
				// unassigned bucket keeps file order.
				if(i != groupNo)
					dataArray[i].SortRows(new int[]{i}, new SortingType[]{SortingType.Ascending});
				for(int j=0; j<dataArray[i].Rows; j++)
					result.AddRow(dataArray[i].GetRowKey(j), dataArray[i].Row(j));
			}
			result.Name = (new FilePath(fileName)).FileNameNoExt + "_pritchard";

			if(openInExcel)
			{
				ExcelFile xlsFile = ExcelFile.Open(result);
				int start = 1;
				// Buckets are coloured in the same order they were appended to result, so start
				// advances by each bucket's row count and empty buckets are skipped.
				for(int i=0; i<dataArray.Length; i++) 
				{
					if(dataArray[i].Rows == 0) continue;
					Excel.Range range = xlsFile.GetRange(start, 0, start + dataArray[i].Rows - 1, groupNo);
					range.Interior.ColorIndex = i + 36;
					start += dataArray[i].Rows;
				}
			}

			reader.Close();
			return result;
		}

		public static TableData RunStructure(ILogger logger, string structurePath, PGData pgd, int popNo, int burnin,
			int repNo, out double likelihood)
		{
			StructureJob job = new StructureJob(structurePath, pgd);
			job.BurninNo = burnin;
			job.RepNo = repNo;
			job.PopNo = popNo;

			// The job result is read positionally: slot 0 as the likelihood and slot 1 as the
			// table.
			AnalysisResult tmp = job.Start(logger);
			likelihood = (double)tmp[0];
			return (TableData)(tmp[1]);
		}
	}
}

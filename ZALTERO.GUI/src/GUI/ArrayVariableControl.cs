using System;
using System.Windows.Forms;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;
using ZALTERO.GUI.ArrayViewerHelper;
using ZALTERO.Projects;
using ZALTERO.Statistics;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Shows the variables (rows) of a MatrixData on pages, with the query device of TableControl,
	/// whose list chooses the variables the pages show. The pages share one selection of variables
	/// and one highlighted variable: a page changes them through SelectMultiple, SelectOne and
	/// SetHighlightedIndex, and every page then shows them again. Indices of the list (IndexType.List)
	/// are positions in ListIndices, indices of the selection (IndexType.Selection) positions among
	/// the selected variables in list order, and data indices (IndexType.Data) rows of Data. The
	/// settings of the pages are kept in the data's "Dataset.CurrentSettings" attribute.
	/// </summary>
	public class ArrayVariableControl : TableControl
	{
		/// <summary>
		/// What an index counts: rows of Data, positions in the list or in the selection.
		/// </summary>
		public enum IndexType
		{
			Data,
			List,
			Selection
		}

		#region Fields
		private MatrixData data;
		/// <summary>
		/// The selected rows of Data.
		/// </summary>
		private IntList selection = new IntList();
		/// <summary>
		/// The highlighted row of Data, -1 for none.
		/// </summary>
		private int highlighted = -1;
		private bool pagesReady = false;

		private System.Windows.Forms.TabControl TC_Pages;
		private System.Windows.Forms.TabPage TP_Matrix;
		private ArrayVariableMatrixControl matrixControl;
		private System.Windows.Forms.TabPage TP_Heatmap;
		private ArrayVariableHeatmapControl heatmapControl;
		private System.Windows.Forms.TabPage TP_Profile;
		private ArrayVariableProfileControl profileControl;
		private System.Windows.Forms.TabPage TP_XYPlot;
		private ArrayVariableXYPlotControl xyPlotControl;
		private System.Windows.Forms.TabPage TP_PCAPlot;
		private ArrayVariablePCAPlotControl pcaPlotControl;
		private System.Windows.Forms.TabPage TP_GridPlot;
		private ArrayVariableGridPlotControl gridPlotControl;
		#endregion

		public ArrayVariableControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.TC_Pages = new System.Windows.Forms.TabControl();
			this.TP_Matrix = new System.Windows.Forms.TabPage();
			this.matrixControl = new ZALTERO.GUI.ArrayViewerHelper.ArrayVariableMatrixControl();
			this.TP_Heatmap = new System.Windows.Forms.TabPage();
			this.heatmapControl = new ZALTERO.GUI.ArrayViewerHelper.ArrayVariableHeatmapControl();
			this.TP_Profile = new System.Windows.Forms.TabPage();
			this.profileControl = new ZALTERO.GUI.ArrayViewerHelper.ArrayVariableProfileControl();
			this.TP_XYPlot = new System.Windows.Forms.TabPage();
			this.xyPlotControl = new ZALTERO.GUI.ArrayViewerHelper.ArrayVariableXYPlotControl();
			this.TP_PCAPlot = new System.Windows.Forms.TabPage();
			this.pcaPlotControl = new ZALTERO.GUI.ArrayViewerHelper.ArrayVariablePCAPlotControl();
			this.TP_GridPlot = new System.Windows.Forms.TabPage();
			this.gridPlotControl = new ZALTERO.GUI.ArrayViewerHelper.ArrayVariableGridPlotControl();
			this.TC_Pages.SuspendLayout();
			this.SuspendLayout();
			// 
			// TC_Pages
			// 
			this.TC_Pages.Controls.Add(this.TP_Matrix);
			this.TC_Pages.Controls.Add(this.TP_Heatmap);
			this.TC_Pages.Controls.Add(this.TP_Profile);
			this.TC_Pages.Controls.Add(this.TP_XYPlot);
			this.TC_Pages.Controls.Add(this.TP_PCAPlot);
			this.TC_Pages.Controls.Add(this.TP_GridPlot);
			this.TC_Pages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TC_Pages.Name = "TC_Pages";
			this.TC_Pages.TabIndex = 3;
			// 
			// TP_Matrix
			// 
			this.TP_Matrix.Controls.Add(this.matrixControl);
			this.TP_Matrix.Name = "TP_Matrix";
			this.TP_Matrix.Text = "Matrix";
			// 
			// matrixControl
			// 
			this.matrixControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.matrixControl.Name = "matrixControl";
			// 
			// TP_Heatmap
			// 
			this.TP_Heatmap.Controls.Add(this.heatmapControl);
			this.TP_Heatmap.Name = "TP_Heatmap";
			this.TP_Heatmap.Text = "Heatmap";
			this.heatmapControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.heatmapControl.Name = "heatmapControl";
			// 
			// TP_Profile
			// 
			this.TP_Profile.Controls.Add(this.profileControl);
			this.TP_Profile.Name = "TP_Profile";
			this.TP_Profile.Text = "Profile";
			this.profileControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.profileControl.Name = "profileControl";
			// 
			// TP_XYPlot
			// 
			this.TP_XYPlot.Controls.Add(this.xyPlotControl);
			this.TP_XYPlot.Name = "TP_XYPlot";
			this.TP_XYPlot.Text = "XY Plot";
			this.xyPlotControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.xyPlotControl.Name = "xyPlotControl";
			// 
			// TP_PCAPlot
			// 
			this.TP_PCAPlot.Controls.Add(this.pcaPlotControl);
			this.TP_PCAPlot.Name = "TP_PCAPlot";
			this.TP_PCAPlot.Text = "PCA Plot";
			this.pcaPlotControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pcaPlotControl.Name = "pcaPlotControl";
			// 
			// TP_GridPlot
			// 
			this.TP_GridPlot.Controls.Add(this.gridPlotControl);
			this.TP_GridPlot.Name = "TP_GridPlot";
			this.TP_GridPlot.Text = "Grid Plot";
			this.gridPlotControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridPlotControl.Name = "gridPlotControl";
			// 
			// ArrayVariableControl
			// 
			this.dataViewer.Visible = false;
			this.Controls.Add(this.TC_Pages);
			this.TC_Pages.BringToFront();
			this.Name = "ArrayVariableControl";
			this.TC_Pages.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		public MatrixData Data
		{
			get { return data; }
		}

		/// <summary>
		/// The rows of Data in the list, in its order.
		/// </summary>
		public int[] ListIndices
		{
			get { return listIndices; }
		}

		/// <summary>
		/// True when the list holds every row of Data in its order.
		/// </summary>
		public bool FullIndices
		{
			get
			{
				if(listIndices.Length != data.Rows)
					return false;
				for(int i = 0; i < listIndices.Length; i++)
					if(listIndices[i] != i)
						return false;
				return true;
			}
		}
		#endregion

		#region Data
		/// <summary>
		/// Shows the variables of the data on the pages, with the settings kept in the data.
		/// </summary>
		public void SetData(Project project, MatrixData md)
		{
			data = md;
			selection.Clear();
			highlighted = -1;
			Dictionary settings = md.Attributes["Dataset.CurrentSettings"] as Dictionary;
			pagesReady = false;
			SetRows(project, md.RowInfo, settings);
			matrixControl.SetViewer(this, settings);
			heatmapControl.SetViewer(this, settings);
			profileControl.SetViewer(this, settings);
			xyPlotControl.SetViewer(this, settings);
			pcaPlotControl.SetViewer(this, settings);
			gridPlotControl.SetViewer(this, settings);
			pagesReady = true;
			ShowList();
		}

		/// <summary>
		/// Writes the chosen list and the settings of the pages into the dictionary.
		/// </summary>
		public override void FetchCurrentSettings(Dictionary dic)
		{
			base.FetchCurrentSettings(dic);
			heatmapControl.FetchCurrentSettings(dic);
			profileControl.FetchCurrentSettings(dic);
			xyPlotControl.FetchCurrentSettings(dic);
			pcaPlotControl.FetchCurrentSettings(dic);
			gridPlotControl.FetchCurrentSettings(dic);
		}

		protected override void ShowList()
		{
			if(!pagesReady)
				return;
			matrixControl.ShowData();
			heatmapControl.ShowPlot();
			profileControl.ShowChart();
			xyPlotControl.ShowChart();
			pcaPlotControl.ShowChart();
			gridPlotControl.ShowChart();
		}

		/// <summary>
		/// The rows of Data, z-scored each if asked, and with their columns averaged by the levels
		/// of the grouping column if asked; errors are then the standard errors of those means. No
		/// rows give null.
		/// </summary>
		private MatrixData Summarize(int[] rows, bool useZScores, bool groupColumns, int groupingColumn, out MatrixData errors)
		{
			errors = null;
			if(rows.Length == 0)
				return null;
			MatrixData md = data[SubTableType.SubRows, new Subset(rows)];
			if(useZScores)
			{
				DoubleMatrix z = new DoubleMatrix(md.Rows, md.Cols);
				for(int r = 0; r < md.Rows; r++)
				{
					Sample row = new Sample((double[])md.Row(r), true);
					for(int c = 0; c < md.Cols; c++)
						z[r, c] = (md[r, c] - row.Mean) / row.SD;
				}
				md = new MatrixData(z, md.RowInfo, md.ColumnInfo);
				md.Name = data.Name;
			}
			if(!groupColumns || groupingColumn < 0)
				return md;

			Factor factor = data.ColumnInfo.GetFactor(groupingColumn);
			DoubleMatrix means = new DoubleMatrix(md.Rows, factor.LevelNo);
			DoubleMatrix se = new DoubleMatrix(md.Rows, factor.LevelNo);
			for(int r = 0; r < md.Rows; r++)
			{
				Sample rowErrors;
				Sample rowMeans = new Sample((double[])md.Row(r)).DataReduction(factor, out rowErrors);
				for(int l = 0; l < factor.LevelNo; l++)
				{
					means[r, l] = rowMeans[l];
					se[r, l] = rowErrors[l];
				}
			}
			TableData levels = new TableData(factor.GetStringLevels());
			errors = new MatrixData(se, md.RowInfo, levels);
			MatrixData result = new MatrixData(means, md.RowInfo, levels);
			result.Name = errors.Name = data.Name;
			return result;
		}

		/// <summary>
		/// The variables of the list, z-scored and averaged by a column grouping when asked.
		/// </summary>
		public MatrixData GetListedData(bool useZScores, bool groupColumns, int groupingColumn)
		{
			MatrixData errors;
			return Summarize(listIndices, useZScores, groupColumns, groupingColumn, out errors);
		}

		/// <summary>
		/// The selected variables of the list in list order, z-scored and averaged by a column
		/// grouping when asked, with the standard errors of those means.
		/// </summary>
		public MatrixData GetSelectedData(bool useZScores, bool groupColumns, int groupingColumn, out MatrixData errors)
		{
			int[] positions = GetSelectedIndices();
			int[] rows = new int[positions.Length];
			for(int i = 0; i < rows.Length; i++)
				rows[i] = listIndices[positions[i]];
			return Summarize(rows, useZScores, groupColumns, groupingColumn, out errors);
		}

		/// <summary>
		/// The values of one variable (a row of Data), as log-2 when scaledBy is "log-2": in one row
		/// without a grouping column; else their means (and standard errors) by the levels of the
		/// grouping column, in one row, or in one row for each level of the series column.
		/// </summary>
		public MatrixData GetDataAt(int index, string scaledBy, int groupingColumn, int serieColumn, out MatrixData errors)
		{
			double[] values = (double[])data.Row(index);
			if(scaledBy == "log-2")
				for(int c = 0; c < values.Length; c++)
					values[c] = Math.Log(values[c], 2);
			errors = null;
			MatrixData md;
			if(groupingColumn < 0)
			{
				DoubleMatrix dm = new DoubleMatrix(1, values.Length);
				for(int c = 0; c < values.Length; c++)
					dm[0, c] = values[c];
				md = new MatrixData(dm, new string[] { data.GetRowName(index) }, (string[])data.ColumnNames);
			}
			else
			{
				Factor group = data.ColumnInfo.GetFactor(groupingColumn);
				Factor serie = serieColumn < 0 ? null : data.ColumnInfo.GetFactor(serieColumn);
				string[] serieNames = serie == null ? new string[] { data.GetRowName(index) } : serie.GetStringLevels();
				DoubleMatrix means = new DoubleMatrix(serieNames.Length, group.LevelNo);
				DoubleMatrix se = new DoubleMatrix(serieNames.Length, group.LevelNo);
				for(int s = 0; s < serieNames.Length; s++)
					for(int g = 0; g < group.LevelNo; g++)
					{
						DoubleList cell = new DoubleList();
						for(int c = 0; c < values.Length; c++)
							if(group.Data[c] == g && (serie == null || serie.Data[c] == s) && !double.IsNaN(values[c]))
								cell.Add(values[c]);
						Sample sample = new Sample(cell.ToArray());
						means[s, g] = cell.Count == 0 ? double.NaN : sample.Mean;
						se[s, g] = cell.Count <= 1 ? double.NaN : sample.SE;
					}
				md = new MatrixData(means, serieNames, group.GetStringLevels());
				errors = new MatrixData(se, serieNames, group.GetStringLevels());
			}
			md.Name = data.GetRowName(index);
			return md;
		}
		#endregion

		#region Selection
		/// <summary>
		/// The selected variables of the list, as positions in the list, in list order.
		/// </summary>
		public int[] GetSelectedIndices()
		{
			IntList positions = new IntList();
			for(int i = 0; i < listIndices.Length; i++)
				if(selection.Contains(listIndices[i]))
					positions.Add(i);
			return positions.ToArray();
		}

		/// <summary>
		/// The highlighted variable as an index of the given type, -1 when there is none (or it is
		/// not in the list or the selection).
		/// </summary>
		public int GetHighlightedIndex(IndexType type)
		{
			switch(type)
			{
				case IndexType.List:
					return Array.IndexOf(listIndices, highlighted);
				case IndexType.Selection:
					return Array.IndexOf(GetSelectedIndices(), GetHighlightedIndex(IndexType.List));
				default:
					return highlighted;
			}
		}

		/// <summary>
		/// Highlights the selected variable at the position in the selection.
		/// </summary>
		public void SetHighlightedIndex(int selectionIndex)
		{
			int[] positions = GetSelectedIndices();
			if(selectionIndex < 0 || selectionIndex >= positions.Length)
				return;
			highlighted = listIndices[positions[selectionIndex]];
			RefreshSelection();
		}

		/// <summary>
		/// Selects the variables at the positions of the list, and highlights the last of them;
		/// without append the others are unselected first.
		/// </summary>
		public void SelectMultiple(bool append, int[] positions)
		{
			if(!append)
				selection.Clear();
			foreach(int position in positions)
				if(!selection.Contains(listIndices[position]))
					selection.Add(listIndices[position]);
			if(positions.Length > 0)
				highlighted = listIndices[positions[positions.Length - 1]];
			RefreshSelection();
		}

		/// <summary>
		/// Selects and highlights the variable at the position of the list.
		/// </summary>
		public void SelectOne(bool append, int position)
		{
			SelectMultiple(append, new int[] { position });
		}

		protected override void SelectListRows(int[] positions)
		{
			SelectMultiple(false, positions);
		}

		private void RefreshSelection()
		{
			if(!pagesReady)
				return;
			matrixControl.RefreshSelection();
			heatmapControl.RefreshSelection();
			profileControl.RefreshSelection();
			xyPlotControl.RefreshSelection();
			pcaPlotControl.RefreshSelection();
			gridPlotControl.RefreshSelection();
		}
		#endregion

		#region Lists
		/// <summary>
		/// Makes a list of the named variables, saved in the project or else kept in the viewer,
		/// and chooses it when selectInViewer is true.
		/// </summary>
		public void MakeList(string[] names, string listName, bool saveForProject, bool selectInViewer)
		{
			ListData list = new ListData(names, listName);
			if(saveForProject)
			{
				project.Items.Add(list);
				project.Save();
			}
			else
				cachedLists[listName] = list;
			FillLists(selectInViewer ? listName : ListName);
		}
		#endregion
	}
}

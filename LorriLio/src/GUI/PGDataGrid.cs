/*
 * Shows PGData as a grid of OTU levels, assays and marker columns, and lets the view be narrowed
 * to the rows of one level-3 or level-2 OTU. SetData(PGData) must run first, because it builds the
 * full table that the filtering overload reuses. Each SetData records the row indices it shows.
 * The right-click menu then uses those indices to restrict a locus before drawing its allele
 * histogram or computing its summary. Tooltips describe the hovered OTU, the assay's traits, or
 * the marker's mapping info.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Microsoft;
using ZALTERO.Projects;
using ZALTERO.GUI;
using ZALTERO.IO;
using LorriLio.Analysis;
using LorriLio.Analysis.Summary;

using LocusSummary = LorriLio.Analysis.Summary.LocusSummary;

namespace LorriLio.GUI
{
	public class PGDataGrid : JTableView
	{
		private System.ComponentModel.IContainer components = null;
	
		private PGData pgd;
		private TableData wholeTable;
		/// <summary>
		/// Row numbers of the rows currently displayed. The locus analyses subset loci by these.
		/// </summary>
		private int[] indices;
		/// <summary>
		/// Locus picked by the last right-click on a marker header. It is -1 until then.
		/// </summary>
		private int currentLocus = -1;

		private ContextMenu contextMenu;

		public PGData Data
		{
			get { return pgd; }
		}

		public void SetData(PGData data)
		{
			if(data == null) return;
			this.pgd = data;
			this.wholeTable = pgd.ToTableData(true, true);			
			indices = Functions.Index(pgd.AssayNo);
			base.SetData(wholeTable);
		}

		public PGDataGrid()
		{
			InitializeComponent();
		}
	
		/// <summary>
		/// Any level other than the three handled cases leaves the displayed rows and indices
		/// unchanged.
		/// </summary>
		public void SetData(OtuLevelType otuLevel, string otuName)
		{
			switch(otuLevel)
			{
				case OtuLevelType.Level4:
					indices = Functions.Index(pgd.AssayNo);
					base.SetData(wholeTable);
					break;
				case OtuLevelType.Level3:
					// Column 0 of wholeTable holds level-3 names and column 1 holds level-2 names.
					// The matching row numbers become the new indices.
					indices = (int[])wholeTable.IndicesOf(0, otuName);
					base.SetData(wholeTable[SubTableType.SubRows, new Subset(indices)]);
					break;
				case OtuLevelType.Level2:
					indices = (int[])wholeTable.IndicesOf(1, otuName);
					base.SetData(wholeTable[SubTableType.SubRows, new Subset(indices)]);
					break;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void ShowToolTip(object sender, MouseEventArgs e)
		{
			if(data == null) return;
			if(MI_EnableTooltip.Checked == false) return;
			DataGrid grid = (DataGrid) sender;
			DataGrid.HitTestInfo hitTest = grid.HitTest(e.X, e.Y);
			switch(hitTest.Type)
			{
				case DataGrid.HitTestType.Cell:
					// Grid column 0 is the row key, and grid column c shows data column c - 1. So
					// columns 1 to 3 are level-3, level-2 and assay, and marker columns begin at
					// 4.
					if(hitTest.Column == 0) return;
					if(hitTest.Row >= data.Rows ||
						hitTest.Column >= data.Cols + 4) return;
					string toolTipText;
					switch(hitTest.Column)
					{
						case 1:
							string level3 = (string) grid[hitTest.Row, hitTest.Column];
							toolTipText = "Level 3 OTU=" + level3;
							toolTipText +=  "\n" + pgd.Grouping.GetLevel2List(level3).Length + " level-2 OTUs";
							toolTipText +=  "\n" + pgd.Grouping.GetIndices(OtuLevelType.Level3, level3).Length + " assays";
							break;
						case 2:
							string level2 = (string) grid[hitTest.Row, hitTest.Column];
							toolTipText = "Level 2 OTU=" + level2;
							toolTipText +=  "\n" + pgd.Grouping.GetIndices(OtuLevelType.Level2, level2).Length + " assays";
							break;
						case 3:
							string assay = (string) grid[hitTest.Row, hitTest.Column];
							toolTipText = "Assay=" + assay;
							int traitNo = pgd.Traits.TraitNo;			
							for(int i = 0; i < traitNo; i++)
							{
								string traitName = pgd.Traits.GetTraitName(i);
								string traitValue = pgd.Traits[assay, traitName].ToString();
								toolTipText += "\n" + traitName + "=" + traitValue;
							}
							break;
						default:
							// For a marker cell, grid column 5, for example, names data column 4,
							// which is the second marker.
							toolTipText = "Level 3 OTU=" + grid[hitTest.Row, 1] 
								+ "\nLevel 2 OTU=" + grid[hitTest.Row, 2]
								+ "\nAssay=" + grid[hitTest.Row, 3]
								+ "\nMarker=" + data[hitTest.Column - 1].Name;
							break;
					}

					this.toolTip.SetToolTip(grid, toolTipText);
					this.toolTip.Active = true;

					break;
				case DataGrid.HitTestType.ColumnHeader:
					// Header tooltips appear only over marker columns.
					if(hitTest.Column >= data.Cols + 4
						||hitTest.Column <= 3) return;
					string locusName = data[hitTest.Column - 1].Name;
				
					string toolTipText2 = "Marker=" + locusName;
					int markerInfoNo = pgd.Mapping.InfoNo;
				
					for(int i = 0; i < markerInfoNo; i++)
					{
						string markerInfoName = pgd.Mapping.GetInfoName(i);
						string markerInfo = pgd.Mapping[locusName, markerInfoName].ToString();
						toolTipText2 += "\n" + markerInfoName + "=" + markerInfo;
					}

					this.toolTip.SetToolTip(grid, toolTipText2);
					this.toolTip.Active = true;
					break;
				default:
					toolTip.Active = false; 
					break;
			}
		}

		private void InitializeComponent()
		{
			this.contextMenu = new ContextMenu();
			contextMenu.MenuItems.Add(new MenuItem("Allele Frequency Histogram", new System.EventHandler(this.ShowAlleleFrequencyHistogram)));
			contextMenu.MenuItems.Add(new MenuItem("Compute summary statistics", new System.EventHandler(this.ShowSummaryStatistic)));
		
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.MouseDown += new MouseEventHandler(this.PGDataGrid_MouseDown);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		private void ShowAlleleFrequencyHistogram(object sender, System.EventArgs e)
		{
			ExcelFile eFile = new ExcelFile();
			Locus haplotypic = pgd.Loci[currentLocus];
			// The locus is cut to the displayed rows before conversion to haplotypic form, so the
			// counts follow the current OTU filter.
			haplotypic = haplotypic[indices].ToHaplotypic();
			string[] data = haplotypic.ToStringArray();
			eFile.AddHistogram(data, "Allele frequency histogram", "Allele", "Count");
		}

		private void ShowSummaryStatistic(object sender, System.EventArgs e)
		{
			// Does nothing until a marker header has been right-clicked, which sets currentLocus.
			if(currentLocus < 0 || currentLocus >= pgd.MarkerNo) return;
			Locus subLocus = pgd.Loci[currentLocus];
			subLocus = subLocus[indices];
			LocusSummary locusSummary = new LocusSummary(subLocus);
			TableData summaryTable = locusSummary.GetSummaryTable();
			
			try
			{
				ExcelFile.Open(summaryTable);
			}
			catch(Exception)
			{
				summaryTable.OpenInEditor();
			}
		}

		private void PGDataGrid_MouseDown( object sender, MouseEventArgs e )
		{
			if(e.Button!=MouseButtons.Right) return;
			if(data == null) return;
			DataGrid.HitTestInfo hti = this.HitTest(e.X,e.Y);
			if(hti.Type==DataGrid.HitTestType.ColumnHeader)
			{
				if(hti.Column > 3)
				{
					// Header column 4 (after the key and the three levels) gives currentLocus 0.
					currentLocus = hti.Column - 4;
					contextMenu.Show(this, new Point(e.X, e.Y));
				}
			}
		}
	}
}

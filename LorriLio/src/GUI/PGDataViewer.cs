/*
 * Holds one PGData and shows it four ways: a filterable data grid, an "All"/level-3/level-2
 * grouping tree, and read-only marker and trait tables. SetData stores the data and calls MyInit,
 * which builds the tree and the two tables and then loads the grid. The tree then drives the grid:
 * a double-click passes the node's level and text to the grid's filtering overload. Until SetData
 * gets a non-null argument the tree is empty, so there is nothing to double-click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using LorriLio.Analysis.Summary;
using ZALTERO.Collections;
using ZALTERO.Microsoft;

using ListView = ZALTERO.GUI.JTableView;
using LorriLio.Analysis;
using ZALTERO.IO;
using ZALTERO.GUI;
using ZALTERO.Projects;

namespace LorriLio.GUI
{
	/// <summary>
	/// Tabs for the data grid, the grouping tree, markers and traits. Double-clicking a tree node
	/// filters the grid and switches to the Data tab.
	/// </summary>
	public class PGDataViewer : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Splitter splitter;
	
		private System.Windows.Forms.TreeView treeView;

		/// <summary>
		/// Null until SetData receives data. MyInit and ShowHierarchy read it without a null check.
		/// </summary>
		private PGData pgd;
		private System.Windows.Forms.ImageList imageList;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage TP_Marker;
		private System.Windows.Forms.TabPage TP_Assay;
		private System.Windows.Forms.TabPage TP_Hierarchy;
		private System.Windows.Forms.TabPage TP_Data;
		/// <summary>
		/// Keeps its own full table and displayed assay indices, so filtering here never rebuilds
		/// the tree or the marker and trait tables.
		/// </summary>
		private PGDataGrid dataGrid;
		private ZALTERO.GUI.JTableView TV_Markers;
		private ZALTERO.GUI.JTableView TV_Traits;
		
		public void SetData(PGData pgd)
		{
			// A null argument keeps the current data. Otherwise every view is rebuilt.
			if(pgd == null) return;
			this.pgd = pgd;
			this.MyInit();
		}
		
		public PGDataViewer()
		{
			InitializeComponent();
		}
	
		/// <summary>
		/// this() runs InitializeComponent first, so every control exists before SetData fills it.
		/// </summary>
		public PGDataViewer(PGData pgd) : this()
		{
			this.SetData(pgd);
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

		#region Component coding

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PGDataViewer));
			this.treeView = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.tabControl = new System.Windows.Forms.TabControl();
			this.TP_Data = new System.Windows.Forms.TabPage();
			this.dataGrid = new PGDataGrid();
			this.TP_Hierarchy = new System.Windows.Forms.TabPage();
			this.TP_Marker = new System.Windows.Forms.TabPage();
			this.TP_Assay = new System.Windows.Forms.TabPage();
			this.splitter = new System.Windows.Forms.Splitter();
			this.TV_Markers = new ZALTERO.GUI.JTableView();
			this.TV_Traits = new ZALTERO.GUI.JTableView();
			this.tabControl.SuspendLayout();
			this.TP_Data.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.TP_Hierarchy.SuspendLayout();
			this.TP_Marker.SuspendLayout();
			this.TP_Assay.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TV_Markers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TV_Traits)).BeginInit();
			this.SuspendLayout();
			// 
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.ImageList = this.imageList;
			this.treeView.Name = "treeView";
			this.treeView.Size = new System.Drawing.Size(632, 446);
			this.treeView.TabIndex = 1;
			this.treeView.DoubleClick += new System.EventHandler(this.treeView_DoubleClick);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// tabControl
			// 
			this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.TP_Data,
																					 this.TP_Hierarchy,
																					 this.TP_Marker,
																					 this.TP_Assay});
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.HotTrack = true;
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(640, 472);
			this.tabControl.TabIndex = 0;
			// 
			// TP_Data
			// 
			this.TP_Data.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.dataGrid});
			this.TP_Data.Location = new System.Drawing.Point(4, 22);
			this.TP_Data.Name = "TP_Data";
			this.TP_Data.Size = new System.Drawing.Size(632, 446);
			this.TP_Data.TabIndex = 3;
			this.TP_Data.Text = "Data";
			// 
			// dataGrid
			// 
			this.dataGrid.CaptionVisible = false;
			this.dataGrid.DataMember = "";
			this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.ReadOnly = true;
			this.dataGrid.Size = new System.Drawing.Size(632, 446);
			this.dataGrid.TabIndex = 2;
			// 
			// TP_Hierarchy
			// 
			this.TP_Hierarchy.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.treeView});
			this.TP_Hierarchy.Location = new System.Drawing.Point(4, 22);
			this.TP_Hierarchy.Name = "TP_Hierarchy";
			this.TP_Hierarchy.Size = new System.Drawing.Size(632, 446);
			this.TP_Hierarchy.TabIndex = 2;
			this.TP_Hierarchy.Text = "Hierarchy";
			// 
			// TP_Marker
			// 
			this.TP_Marker.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.TV_Markers});
			this.TP_Marker.Location = new System.Drawing.Point(4, 22);
			this.TP_Marker.Name = "TP_Marker";
			this.TP_Marker.Size = new System.Drawing.Size(632, 446);
			this.TP_Marker.TabIndex = 0;
			this.TP_Marker.Text = "Markers";
			// 
			// TP_Assay
			// 
			this.TP_Assay.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.TV_Traits});
			this.TP_Assay.Location = new System.Drawing.Point(4, 22);
			this.TP_Assay.Name = "TP_Assay";
			this.TP_Assay.Size = new System.Drawing.Size(632, 446);
			this.TP_Assay.TabIndex = 1;
			this.TP_Assay.Text = "Traits";
			// 
			// splitter
			// 
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(3, 472);
			this.splitter.TabIndex = 1;
			this.splitter.TabStop = false;
			// 
			// TV_Markers
			// 
			this.TV_Markers.CaptionVisible = false;
			this.TV_Markers.DataMember = "";
			this.TV_Markers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TV_Markers.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.TV_Markers.Name = "TV_Markers";
			this.TV_Markers.ReadOnly = true;
			this.TV_Markers.Size = new System.Drawing.Size(632, 446);
			this.TV_Markers.TabIndex = 0;
			// 
			// TV_Traits
			// 
			this.TV_Traits.CaptionVisible = false;
			this.TV_Traits.DataMember = "";
			this.TV_Traits.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TV_Traits.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.TV_Traits.Name = "TV_Traits";
			this.TV_Traits.ReadOnly = true;
			this.TV_Traits.Size = new System.Drawing.Size(632, 446);
			this.TV_Traits.TabIndex = 0;
			// 
			// PGDataViewer
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.splitter,
																		  this.tabControl});
			this.Name = "PGDataViewer";
			this.Size = new System.Drawing.Size(640, 472);
			this.tabControl.ResumeLayout(false);
			this.TP_Data.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.TP_Hierarchy.ResumeLayout(false);
			this.TP_Marker.ResumeLayout(false);
			this.TP_Assay.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.TV_Markers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TV_Traits)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region My code
	
		/// <summary>
		/// The grid is loaded through SetData(PGData), which resets its indices to every assay, so
		/// a reload always starts unfiltered.
		/// </summary>
		private void MyInit()
		{
			this.ShowHierarchy();
			this.ShowTableViews();
			this.dataGrid.SetData(this.pgd);
		}

		private void ShowHierarchy()
		{
			// The array is sized from Level3No, so the enumerator must yield exactly that many
			// entries.
			TreeNode[] level3Nodes = new TreeNode[pgd.Grouping.Level3No];
			int k = 0;
			IMapEnumerator level3Enumerator = pgd.Grouping.GetLevel3Enumerator();
			while(level3Enumerator.MoveNext())
			{
				// Each entry's key is a level-3 name, and its level-2 children come from the
				// grouping lookup.
				string level3Name = (string) level3Enumerator.MapEntry.Key;
				string[] level2List = pgd.Grouping.GetLevel2List(level3Name);
				TreeNode[] level2Nodes = new TreeNode[level2List.Length];

				for(int i = 0; i < level2List.Length; i++)
				{
					TreeNode level2Node = new TreeNode(level2List[i]);
					// The Tag holds the level and the node text holds the group name.
					// treeView_DoubleClick reads both back.
					level2Node.Tag = OtuLevelType.Level2;
					level2Nodes[i] = level2Node;
				}

				TreeNode level3Node = new TreeNode(level3Name);
				level3Node.Nodes.AddRange(level2Nodes);
				level3Node.Tag = OtuLevelType.Level3;
				level3Nodes[k++] = level3Node;
			}

			// The root's Level4 tag makes a double-click on it restore every assay.
			TreeNode wholeNode = new TreeNode("All");
			wholeNode.Nodes.AddRange(level3Nodes);
			wholeNode.Tag = OtuLevelType.Level4;

			// Repainting is suspended while the tree is cleared and refilled.
			this.treeView.BeginUpdate();
			this.treeView.Nodes.Clear();
			this.treeView.Nodes.Add(wholeNode);
			this.treeView.ExpandAll();
			this.treeView.EndUpdate();
		}

		private void ShowTableViews()
		{
			// Filled once per SetData and never changed by tree filtering.
			TV_Markers.SetData(pgd.DetachMarkerData(false));
			TV_Traits.SetData(pgd.DetachTraitData(false));
		}

		#endregion

		#region Event handling

		private void treeView_DoubleClick(object sender, System.EventArgs e)
		{
			// Also covers a double-click on the empty tree before any data is set.
			if(this.treeView.SelectedNode == null) return;
			// Every node built in ShowHierarchy carries a Tag, so this cast holds for all of them.
			switch((OtuLevelType) treeView.SelectedNode.Tag)
			{
				case OtuLevelType.Level4:
					dataGrid.SetData(OtuLevelType.Level4, null);
					break;
				case OtuLevelType.Level3:
					dataGrid.SetData(OtuLevelType.Level3, treeView.SelectedNode.Text);
					break;
				case OtuLevelType.Level2:
					dataGrid.SetData(OtuLevelType.Level2, treeView.SelectedNode.Text);
					break;
			}
			// Index 0 is TP_Data, the first page added.
			this.tabControl.SelectedIndex = 0;
		}

		#endregion
	}
}

/*
 * Lets the user split a dataset into groups by the distinct values of one column, over either
 * assays or markers. MyInit builds an assay table and takes the dataset's mapping as the marker
 * table. SetComboBox fills the column picker from whichever table the radio buttons choose.
 * Picking a column runs ResetListView, which rebuilds the parallel names and partition arrays with
 * one list row per distinct value. NameList and Partition then return only the selected rows, and
 * OK stays enabled only while at least one row is selected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using ZALTERO.GUI;


namespace LorriLio.GUI
{
	/// <summary>
	/// DataListPartitionDialog allows users to partition a dataset.
	/// </summary>
	public class PartitionDialog : StandardDialog
	{
		#region Public properties
		
		public bool PartitionByAssays { get { return RB_ByAssays.Checked; } }
		
		public string[] NameList
		{
			get
			{
				return Functions.SubArray(names, new Subset(listView.SelectedIndices));
			}
		}
		
		public int[][]  Partition
		{
			get
			{
				// Each element is the index array held in the partition field, assigned by
				// reference rather than copied.
				int[][] ret=new int[listView.SelectedIndices.Count][];
				for(int i=0; i<ret.Length; ++i)
					ret[i]=partition[listView.SelectedIndices[i]];
				return ret;
			}
		}

		#endregion

		#region Public constructors
		
		public PartitionDialog()
		{
            //
            // The constructor calls a private function with all the
            // definitions of the Windows GUI.  Right click on the
            // function name below and select "GoToDefinition" to
            // view/edit the GUI.
            InitializeComponent();
		}

		public PartitionDialog(PGData pgd)
		{
			InitializeComponent();
			
			MyInit(pgd);
		}

		#endregion
		
		#region Private methods
		
		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.RB_ByAssays = new System.Windows.Forms.RadioButton();
			this.RB_ByMarkers = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.CB_PartitionBy = new ZALTERO.GUI.JComboBox();
			this.listView = new ZALTERO.GUI.JListView();
			this.B_SelectAll = new System.Windows.Forms.Button();
			this.B_SelectNone = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Enabled = false;
			this.B_OK.Location = new System.Drawing.Point(186, 248);
			this.B_OK.Visible = true;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(271, 248);
			this.B_Cancel.Visible = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.RB_ByAssays,
																					this.RB_ByMarkers});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(240, 48);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Partition";
			// 
			// RB_ByAssays
			// 
			this.RB_ByAssays.Checked = true;
			this.RB_ByAssays.Location = new System.Drawing.Point(8, 16);
			this.RB_ByAssays.Name = "RB_ByAssays";
			this.RB_ByAssays.TabIndex = 0;
			this.RB_ByAssays.TabStop = true;
			this.RB_ByAssays.Text = "Partition assays";
			this.RB_ByAssays.CheckedChanged += new System.EventHandler(this.RB_ByAssays_CheckedChanged);
			// 
			// RB_ByMarkers
			// 
			this.RB_ByMarkers.Location = new System.Drawing.Point(120, 16);
			this.RB_ByMarkers.Name = "RB_ByMarkers";
			this.RB_ByMarkers.Size = new System.Drawing.Size(112, 24);
			this.RB_ByMarkers.TabIndex = 0;
			this.RB_ByMarkers.Text = "Partition markers";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(254, 10);
			this.label1.Name = "label1";
			this.label1.TabIndex = 1;
			this.label1.Text = "Partition By";
			// 
			// CB_PartitionBy
			// 
			this.CB_PartitionBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_PartitionBy.Location = new System.Drawing.Point(256, 32);
			this.CB_PartitionBy.Name = "CB_PartitionBy";
			this.CB_PartitionBy.SelectedString = null;
			this.CB_PartitionBy.Size = new System.Drawing.Size(96, 21);
			this.CB_PartitionBy.TabIndex = 2;
			this.CB_PartitionBy.SelectedIndexChanged += new System.EventHandler(this.CB_PartitionBy_SelectedIndexChanged);
			// 
			// listView
			// 
			this.listView.GridLines = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(8, 64);
			this.listView.Name = "listView";
			this.listView.SelectedStrings = new string[0];
			this.listView.Size = new System.Drawing.Size(344, 176);
			this.listView.TabIndex = 3;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			// 
			// B_SelectAll
			// 
			this.B_SelectAll.Location = new System.Drawing.Point(16, 248);
			this.B_SelectAll.Name = "B_SelectAll";
			this.B_SelectAll.TabIndex = 4;
			this.B_SelectAll.Text = "Select All";
			this.B_SelectAll.Click += new System.EventHandler(this.B_SelectAll_Click);
			// 
			// B_SelectNone
			// 
			this.B_SelectNone.Location = new System.Drawing.Point(101, 248);
			this.B_SelectNone.Name = "B_SelectNone";
			this.B_SelectNone.TabIndex = 4;
			this.B_SelectNone.Text = "Select None";
			this.B_SelectNone.Click += new System.EventHandler(this.B_SelectNone_Click);
			// 
			// PartitionDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(362, 279);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox1,
																		  this.B_OK,
																		  this.B_Cancel,
																		  this.B_SelectAll,
																		  this.listView,
																		  this.CB_PartitionBy,
																		  this.label1,
																		  this.B_SelectNone});
			this.Name = "PartitionDialog";
			this.Text = "Partition Dataset";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion


		#region Utility functions
		private void MyInit(PGData pgd)
		{
			this.pgd=pgd;
			assayTable=new TableData();
			// The assay table has grouping level 1 as row keys, then levels 2 and 3, then the
			// non-numeric traits, then one column per locus, so the combo box offers these in that
			// order.
			assayTable.SetRowKeys(pgd.Grouping.GetLevel1Column());
			assayTable.AddColumn(pgd.Grouping.GetLevel2Column());
			assayTable.AddColumn(pgd.Grouping.GetLevel3Column());
			for(int i=0; i<pgd.Traits.TraitNo; ++i)
			{
				// Numeric traits are skipped, so only categorical values can define groups.
				if(pgd.Traits.IsNumeric(i))
					continue;
				assayTable.AddColumn(((TableData)pgd.Traits)[i]);
			}
			for(int i=0; i<pgd.MarkerNo; ++i)
				assayTable.AddColumn(pgd.Loci[i].ToColumn());
			markerTable=(TableData)pgd.Mapping;
			
			SetComboBox();
		}
		
		private void SetComboBox()
		{
			if(PartitionByAssays)
			    CB_PartitionBy.SetItems((string[])assayTable.GetColumnNames());
			else
			    CB_PartitionBy.SetItems((string[])markerTable.GetColumnNames());

			if(CB_PartitionBy.Items.Count>0)
				CB_PartitionBy.SelectedIndex=0;
		}
		
		private void SetListView(TableData td, int index, bool byAssay)
		{
			// Each map entry pairs one value of the chosen column with the row indices holding it,
			// so count is the number of groups.
			Map map=new Map(td[index]);
			int count=map.Count;
		
			names=new string[count];
			partition=new int[count][];
			int k=0;
			
			TableData data=new TableData();
			data.RowHeader="Name";
			data.AddColumn(new TDStringColumn("Dimension"));
			foreach(MapEntry me in map)
			{
				string str=me.Key.ToString();
				// Keys are rewritten before use as names: for dataset "D" and key "A/B?" the name
				// becomes "D.A-B$".
				str=str.Replace('/', '-');
				str=str.Replace('?', '$');
				names[k]=pgd.Name+"."+str.ToString();
				partition[k]=(int[])me.Indices;
				// The second column shows group size, e.g. an entry with 12 indices reads "12
				// assays" or "12 markers".
				data.AddRow(names[k], byAssay? me.Indices.Length+" assays":me.Indices.Length+" markers");
			
				++k;
			}
			
			listView.SetItems(data, true);
			listView.Columns[0].Width=200;
		}
		
		private void ResetListView()
		{
			int index=-1;
			index=CB_PartitionBy.SelectedIndex;
			
			// With no column selected or none available, the list is emptied instead of being
			// filled.
			if(index<0 || CB_PartitionBy.Items.Count==0)
			{
				listView.BeginUpdate();
				listView.Columns.Clear();
				listView.EndUpdate();
			}
			else
			{
			    if(PartitionByAssays)
			        SetListView(assayTable, index, true);
			    else
			        SetListView(markerTable, index, false);
			}
		}
		#endregion
		
		#region Control event functions
		private void CB_PartitionBy_SelectedIndexChanged(object sender, EventArgs e)
		{
			ResetListView();
		}

		/// <summary>
		/// Only this button is wired, but checking either button changes this one's state, so every
		/// switch of mode passes through here.
		/// </summary>
		private void RB_ByAssays_CheckedChanged(object sender, EventArgs e)
		{
			SetComboBox();
			ResetListView();
			
			// The list was just rebuilt with nothing selected, so OK must wait for a new
			// selection.
			B_OK.Enabled=false;
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(listView.SelectedIndices.Count==0)
				B_OK.Enabled=false;
			else
				B_OK.Enabled=true;
		}
		#endregion

		private void B_SelectAll_Click(object sender, EventArgs e)
		{
			listView.SelectAll();
		}

		private void B_SelectNone_Click(object sender, EventArgs e)
		{
			listView.SelectNone();
		}
		#region Control variables

		private PGData pgd;
		
		/// <summary>
		/// Parallel to partition: both are indexed by list row.
		/// </summary>
		private string[] names;
		
		private int[][] partition;
		
		private TableData assayTable;
		
		private TableData markerTable;
		
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton RB_ByMarkers;
		private System.Windows.Forms.RadioButton RB_ByAssays;
		private System.Windows.Forms.Label label1;
		
		private JComboBox CB_PartitionBy;
		
		private JListView listView;
		
		private Button B_SelectAll;

		private Button B_SelectNone;
		private IContainer components = null;

		#endregion
	}
}

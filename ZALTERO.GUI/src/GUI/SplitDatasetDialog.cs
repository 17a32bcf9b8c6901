/*
 * Lets the user split a MatrixDataBase into named subsets. The radio buttons choose row or column
 * info, the combo box picks one of its info columns, and the list shows one checkable line per
 * entry of a sorted Map built from that column. SetData must run before the dialog is used,
 * because SetComboBox and ResetListView read data. SetListView fills names and split in list
 * order, and Splits reads them back for the checked lines.
 */
namespace ZALTERO.GUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using ZALTERO;
	using ZALTERO.Collections;
	using ZALTERO.Statistics;

	public class SplitDatasetDialog : StandardDialog
	{
		/// <summary>
		/// names and split are parallel arrays with one slot per list line; SetListView replaces
		/// both whenever the split column changes.
		/// </summary>
		string[] names;
		int[][] split;
		MatrixDataBase data;
		private System.Windows.Forms.Label label1;
		JListView listView;
		private System.Windows.Forms.GroupBox GB_Split;
		JComboBox CB_SplitBy;
		RadioButton RB_ByRow;
		RadioButton RB_ByColumn;
		private System.Windows.Forms.Button B_CheckAll;
		private System.Windows.Forms.Button B_CheckNone;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public void SetData(MatrixDataBase md) { MyInit(md);}

		public SplitDatasetDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// False until the user picks rows, since RB_ByColumn starts checked.
		/// </summary>
		public bool SplitByRow
		{
			get { return (RB_ByRow.Checked);}
		}
		
		public Subset[] Splits
		{
			get
			{
				// Relies on list line i matching names[i] and split[i]; with nothing checked the
				// result is an empty array.
				Subset[] s = new Subset[listView.CheckedIndices.Count];
				int i = 0;
				foreach (int index in listView.CheckedIndices)
				{
					s[i] = new Subset(split[index],names[index]);
					++i;
				}
				return (s);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.GB_Split = new System.Windows.Forms.GroupBox();
			this.RB_ByRow = new System.Windows.Forms.RadioButton();
			this.RB_ByColumn = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.CB_SplitBy = new ZALTERO.GUI.JComboBox();
			this.listView = new ZALTERO.GUI.JListView();
			this.B_CheckAll = new System.Windows.Forms.Button();
			this.B_CheckNone = new System.Windows.Forms.Button();
			this.GB_Split.SuspendLayout();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Enabled = false;
			this.B_OK.Location = new System.Drawing.Point(186, 248);
			this.B_OK.Name = "B_OK";
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(271, 248);
			this.B_Cancel.Name = "B_Cancel";
			// 
			// GB_Split
			// 
			this.GB_Split.Controls.Add(this.RB_ByRow);
			this.GB_Split.Controls.Add(this.RB_ByColumn);
			this.GB_Split.Location = new System.Drawing.Point(8, 8);
			this.GB_Split.Name = "GB_Split";
			this.GB_Split.Size = new System.Drawing.Size(240, 48);
			this.GB_Split.TabIndex = 1;
			this.GB_Split.TabStop = false;
			this.GB_Split.Text = "Split";
			// 
			// RB_ByRow
			// 
			this.RB_ByRow.Location = new System.Drawing.Point(8, 16);
			this.RB_ByRow.Name = "RB_ByRow";
			this.RB_ByRow.TabIndex = 0;
			this.RB_ByRow.Text = "Split rows";
			this.RB_ByRow.CheckedChanged += new System.EventHandler(this.RB_ByRow_CheckedChanged);
			// 
			// RB_ByColumn
			// 
			this.RB_ByColumn.Checked = true;
			this.RB_ByColumn.Location = new System.Drawing.Point(120, 16);
			this.RB_ByColumn.Name = "RB_ByColumn";
			this.RB_ByColumn.Size = new System.Drawing.Size(112, 24);
			this.RB_ByColumn.TabIndex = 0;
			this.RB_ByColumn.TabStop = true;
			this.RB_ByColumn.Text = "Split columns";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(254, 10);
			this.label1.Name = "label1";
			this.label1.TabIndex = 1;
			this.label1.Text = "Split by";
			// 
			// CB_SplitBy
			// 
			this.CB_SplitBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_SplitBy.Location = new System.Drawing.Point(256, 32);
			this.CB_SplitBy.Name = "CB_SplitBy";
			this.CB_SplitBy.SelectedString = null;
			this.CB_SplitBy.Size = new System.Drawing.Size(96, 21);
			this.CB_SplitBy.TabIndex = 2;
			this.CB_SplitBy.SelectedIndexChanged += new System.EventHandler(this.CB_SplitBy_SelectedIndexChanged);
			// 
			// listView
			// 
			this.listView.CheckBoxes = true;
			this.listView.GridLines = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(8, 64);
			this.listView.Name = "listView";
			this.listView.SelectedStrings = new string[0];
			this.listView.Size = new System.Drawing.Size(344, 176);
			this.listView.TabIndex = 3;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView_ItemCheck);
			// 
			// B_CheckAll
			// 
			this.B_CheckAll.Location = new System.Drawing.Point(16, 248);
			this.B_CheckAll.Name = "B_CheckAll";
			this.B_CheckAll.TabIndex = 4;
			this.B_CheckAll.Text = "Check All";
			this.B_CheckAll.Click += new System.EventHandler(this.B_CheckAll_Click);
			// 
			// B_CheckNone
			// 
			this.B_CheckNone.Location = new System.Drawing.Point(101, 248);
			this.B_CheckNone.Name = "B_CheckNone";
			this.B_CheckNone.TabIndex = 4;
			this.B_CheckNone.Text = "Check None";
			this.B_CheckNone.Click += new System.EventHandler(this.B_CheckNone_Click);
			// 
			// SplitDatasetDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(362, 279);
			this.Controls.Add(this.GB_Split);
			this.Controls.Add(this.B_CheckAll);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.CB_SplitBy);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.B_CheckNone);
			this.Name = "SplitDatasetDialog";
			this.Text = "Split Dataset";
			this.Controls.SetChildIndex(this.B_CheckNone, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.CB_SplitBy, 0);
			this.Controls.SetChildIndex(this.listView, 0);
			this.Controls.SetChildIndex(this.B_CheckAll, 0);
			this.Controls.SetChildIndex(this.GB_Split, 0);
			this.Controls.SetChildIndex(this.B_Cancel, 0);
			this.Controls.SetChildIndex(this.B_OK, 0);
			this.GB_Split.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		void MyInit(MatrixDataBase md)
		{
			data = md;
			SetComboBox();
		}

		void SetComboBox()
		{
			if (SplitByRow)
				CB_SplitBy.SetItems(data.RowInfo.GetColumnNames());
			else
				CB_SplitBy.SetItems(data.ColumnInfo.GetColumnNames());
			if (CB_SplitBy.Items.Count > 0)
				CB_SplitBy.SelectedIndex = 0;
		}

		void SetListView(TableData td, int index, bool byRow)
		{
			// Each Map entry yields one list line, holding its Key as the name and its Indices as
			// the subset.
			Map map = new Map(td[index],MapType.SortedMap);
			int count  = map.Count;
			names = new string[count];
			split = new int[count][];
			int i = 0;
			TableData td1 = new TableData();
			td1.RowHeader = "Name";
			td1.AddColumn(new TDStringColumn("Dimension"));
			foreach (MapEntry me in map)
			{
				string name = me.Key.ToString();
				// With a dataset named D, a key "a/b" becomes "D.a-b".
				name = name.Replace('/','-');
				name = name.Replace('?','$');
				names[i] = data.Name + "." + name.ToString();
				split[i] = (int[])me.Indices;
				// An entry with 3 indices shows "3 rows" or "3 columns", depending on byRow.
				td1.AddRow(names[i],
					byRow ? me.Indices.Length + " rows" : me.Indices.Length + " columns");
				++i;
			}
			listView.SetItems(td1,true);
			listView.Columns[0].Width = 200;
		}

		void ResetListView()
		{
			int index = CB_SplitBy.SelectedIndex;
			// With no selection the list's columns are cleared and names and split keep their old
			// contents.
			if (index < 0 || CB_SplitBy.Items.Count == 0)
			{
				listView.BeginUpdate();
				listView.Columns.Clear();
				listView.EndUpdate();
			}
			else if (SplitByRow)
				SetListView(data.RowInfo.ToTableData(),index, true);
			else
				SetListView(data.ColumnInfo.ToTableData(), index, false);
		}

		private void CB_SplitBy_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ResetListView();
		}

		/// <summary>
		/// RB_ByColumn has no handler; switching either way changes RB_ByRow, so this one handler
		/// covers both directions.
		/// </summary>
		private void RB_ByRow_CheckedChanged(object sender, System.EventArgs e)
		{
			SetComboBox();
			// Rebuilds the list even if setting SelectedIndex raised no change event.
			ResetListView();
			// The user must check lines again, through listView_ItemCheck or Check All, before OK
			// returns.
			B_OK.Enabled = false;
		}

		private void B_CheckAll_Click(object sender, System.EventArgs e)
		{
			// Detaching the handler skips a per-item OK update; OK is set once after the loop.
			listView.ItemCheck -= new ItemCheckEventHandler(listView_ItemCheck);
			for (int i = 0; i < listView.Items.Count; ++i)
			{
				listView.Items[i].Checked = true;
			}
			listView.ItemCheck += new ItemCheckEventHandler(listView_ItemCheck);
			B_OK.Enabled = true;
		}

		private void B_CheckNone_Click(object sender, System.EventArgs e)
		{
			listView.ItemCheck -= new ItemCheckEventHandler(listView_ItemCheck);
			for (int i = 0; i < listView.Items.Count; ++i)
			{
				listView.Items[i].Checked = false;
			}
			listView.ItemCheck += new ItemCheckEventHandler(listView_ItemCheck);
			B_OK.Enabled = false;
		}

		private void listView_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// ItemCheck fires before the check changes, so CheckedIndices still shows the old
			// state. For example, if only index 2 is checked and the user unchecks index 2, the
			// count is 1 and e.Index matches, so OK is disabled.
			if (e.NewValue == CheckState.Checked || listView.CheckedIndices.Count > 1)
				B_OK.Enabled = true;
			else if (listView.CheckedIndices.Count == 1 && e.Index != listView.CheckedIndices[0])
				B_OK.Enabled = true;				
			else
				B_OK.Enabled = false;				
		}
	}
}

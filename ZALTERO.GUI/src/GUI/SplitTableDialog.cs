/*
 * Lets the user split a TableData by the values of one of its columns. The combo box picks the
 * column, and SetListView builds a sorted Map from it with one checkable line per entry. SetData
 * must run before the dialog is used. Splits turns the checked lines into Subsets from the
 * parallel names and split arrays.
 */
namespace ZALTERO.GUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using ZALTERO;
	using ZALTERO.Collections;

	public class SplitTableDialog : StandardDialog
	{
		/// <summary>
		/// Parallel arrays with one slot per list line, both rebuilt by SetListView.
		/// </summary>
		string[] names;
		int[][] split;
		TableData data;
		private System.Windows.Forms.Label label1;
		JListView listView;
		JComboBox CB_SplitBy;
		private System.Windows.Forms.Button B_CheckAll;
		private System.Windows.Forms.Button B_CheckNone;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public void SetData(TableData td) { MyInit(td);}

		public SplitTableDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		public Subset[] Splits
		{
			get
			{
				// Assumes list line i matches names[i] and split[i]; returns an empty array when
				// nothing is checked.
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
			this.label1 = new System.Windows.Forms.Label();
			this.CB_SplitBy = new ZALTERO.GUI.JComboBox();
			this.listView = new ZALTERO.GUI.JListView();
			this.B_CheckAll = new System.Windows.Forms.Button();
			this.B_CheckNone = new System.Windows.Forms.Button();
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
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 10);
			this.label1.Name = "label1";
			this.label1.TabIndex = 1;
			this.label1.Text = "Split by";
			// 
			// CB_SplitBy
			// 
			this.CB_SplitBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_SplitBy.Location = new System.Drawing.Point(80, 8);
			this.CB_SplitBy.Name = "CB_SplitBy";
			this.CB_SplitBy.SelectedString = null;
			this.CB_SplitBy.Size = new System.Drawing.Size(272, 21);
			this.CB_SplitBy.TabIndex = 2;
			this.CB_SplitBy.SelectedIndexChanged += new System.EventHandler(this.CB_SplitBy_SelectedIndexChanged);
			// 
			// listView
			// 
			this.listView.CheckBoxes = true;
			this.listView.GridLines = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(8, 40);
			this.listView.Name = "listView";
			this.listView.SelectedStrings = new string[0];
			this.listView.Size = new System.Drawing.Size(344, 200);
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
			// SplitTableDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(362, 279);
			this.Controls.Add(this.B_CheckAll);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.CB_SplitBy);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.B_CheckNone);
			this.Name = "SplitTableDialog";
			this.Text = "Split Table";
			this.Controls.SetChildIndex(this.B_CheckNone, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.CB_SplitBy, 0);
			this.Controls.SetChildIndex(this.listView, 0);
			this.Controls.SetChildIndex(this.B_CheckAll, 0);
			this.Controls.SetChildIndex(this.B_Cancel, 0);
			this.Controls.SetChildIndex(this.B_OK, 0);
			this.ResumeLayout(false);

		}
		#endregion

		void MyInit(TableData td)
		{
			data = td;
			SetComboBox();
		}

		void SetComboBox()
		{
			CB_SplitBy.SetItems(data.GetColumnNames());
			if (CB_SplitBy.Items.Count > 0)
				CB_SplitBy.SelectedIndex = 0;
		}

		void SetListView(TableData td, int index)
		{
			// Each Map entry becomes one line: its Key gives the name and its Indices give the
			// rows.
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
				name = name.Replace('/','-');
				// For a table named T, a key "x?y" becomes "T.x$y".
				name = name.Replace('?','$');
				names[i] = data.Name + "." + name.ToString();
				split[i] = (int[])me.Indices;
				td1.AddRow(names[i],me.Indices.Length + " rows");
				++i;
			}
			listView.SetItems(td1,true);
			listView.Columns[0].Width = 200;
		}

		void ResetListView()
		{
			int index = CB_SplitBy.SelectedIndex;
			// When nothing is selected only the columns are cleared; names and split keep their
			// previous contents.
			if (index < 0 || CB_SplitBy.Items.Count == 0)
			{
				listView.BeginUpdate();
				listView.Columns.Clear();
				listView.EndUpdate();
			}
			else
				SetListView(data,index);
		}

		private void CB_SplitBy_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ResetListView();
		}

		private void B_CheckAll_Click(object sender, System.EventArgs e)
		{
			// The ItemCheck handler stays attached, so each item change updates OK as it goes.
			for (int i = 0; i < listView.Items.Count; ++i)
			{
				listView.Items[i].Checked = true;
			}
		}

		private void B_CheckNone_Click(object sender, System.EventArgs e)
		{
			for (int i = 0; i < listView.Items.Count; ++i)
			{
				listView.Items[i].Checked = false;
			}
		}

		private void listView_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// CheckedIndices holds the state before this change. OK stays enabled if the item is
			// being checked, if another checked item remains, or if the single checked item is a
			// different one.
			if (e.NewValue == CheckState.Checked || listView.CheckedIndices.Count > 1)
				B_OK.Enabled = true;
			else if (listView.CheckedIndices.Count == 1 && e.Index != listView.CheckedIndices[0])
				B_OK.Enabled = true;				
			else
				B_OK.Enabled = false;				
		}
	}
}

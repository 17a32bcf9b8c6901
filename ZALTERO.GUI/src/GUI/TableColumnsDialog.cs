/*
 * Lists the columns of a TableData with their types, so the user can check which ones to pick.
 * SetData must run first to fill the list. SelectedColumns returns the checked positions. OK is
 * enabled only while at least one column stays checked.
 */
namespace ZALTERO.GUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using ZALTERO;
	using ZALTERO.Collections;

	public class TableColumnsDialog : StandardDialog
	{
		TableData data;
		JListView listView;
		private System.Windows.Forms.Button B_CheckAll;
		private System.Windows.Forms.Button B_CheckNone;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public void SetData(TableData td) { MyInit(td);}

		public TableColumnsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public int[] SelectedColumns	
		{
			// Rows are added in column order, so a checked index i refers to column i of data.
			get {return (Functions.CopyToIntArray(listView.CheckedIndices));}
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
			// listView
			// 
			this.listView.CheckBoxes = true;
			this.listView.GridLines = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(8, 8);
			this.listView.Name = "listView";
			this.listView.SelectedStrings = new string[0];
			this.listView.Size = new System.Drawing.Size(344, 232);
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
			// TableColumnsDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(362, 279);
			this.Controls.Add(this.B_CheckAll);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.B_CheckNone);
			this.Name = "TableColumnsDialog";
			this.Text = "Table Columns";
			this.Controls.SetChildIndex(this.B_CheckNone, 0);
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
			TableData inData = new TableData();
			inData.AddColumn(new TDStringColumn("Type"));
			inData.RowHeader = "Column";
			// Each row holds a column's name and its type.
			for (int i = 0; i < td.Cols; ++i)
			{
				string name = td.GetColumnName(i);
				inData.AddRow(name, td.GetColumnType(i));
			}
			listView.SetItems(inData,true);
			listView.Columns[0].Width = 200;
		}

		/// <summary>
		/// Each change fires listView_ItemCheck, which keeps OK in step.
		/// </summary>
		private void B_CheckAll_Click(object sender, System.EventArgs e)
		{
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
			// ItemCheck fires before the new state applies. For example, with only index 0
			// checked, unchecking index 0 leaves no checked item and disables OK.
			if (e.NewValue == CheckState.Checked || listView.CheckedIndices.Count > 1)
				B_OK.Enabled = true;
			else if (listView.CheckedIndices.Count == 1 && e.Index != listView.CheckedIndices[0])
				B_OK.Enabled = true;				
			else
				B_OK.Enabled = false;				
		}
	}
}

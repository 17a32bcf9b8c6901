/*
 * Lets the user pick one of the project's tables and some of its columns, and returns those
 * columns as a new TableData for marker data. Setting Project fills the table box. Choosing a
 * table refills the column list and selects every column. The number of selected columns decides
 * whether OK is enabled, and MarkerData and Append are read once the choice is made.
 */
namespace LorriLio.GUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using ZALTERO;
	using ZALTERO.GUI;
	using ZALTERO.Collections;
	using ZALTERO.Projects;

	public class AttachMarkerDialog : StandardDialog
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private ZALTERO.GUI.JComboBox CB_Table;
		private ZALTERO.GUI.JListBox LB_Columns;
		private System.Windows.Forms.CheckBox KB_Append;
		private System.ComponentModel.IContainer components = null;

		Project project;
		public Project Project
		{
			get
			{
				return project;
			}

			set
			{
				project = value;
				// Only project items of type "Table" are offered. Their string form is also the
				// key that CB_Table_SelectedIndexChanged uses to fetch the table from the project.
				PItem[] temp=project.Items.GetByType("Table");
				CB_Table.SetItems(ZALTERO.Functions.ToStringArray(temp));

			}
		}
		TableData tableData;
		/// <summary>
		/// Each selected name is looked up in the chosen table and its column is copied into a
		/// fresh table. The source row keys are then copied across, so every column keeps its row
		/// alignment.
		/// </summary>
		public TableData MarkerData
		{
			get
			{
				TableData odata = new TableData();
				for(int i=0; i<LB_Columns.SelectedIndices.Count;i++)
				{
					int c = tableData.IndexOfColumn(LB_Columns.SelectedItems[i].ToString());
					odata.AddColumn(tableData[c]);
				}

				object[] rows = (object[])tableData.GetRowKeys();
				odata.SetRowKeys(rows);
				return odata;
			}
		}
		public AttachMarkerDialog()
		{
			InitializeComponent();
		}
		public AttachMarkerDialog(Project project)
		{
			InitializeComponent();
			Project = project;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.CB_Table = new ZALTERO.GUI.JComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.LB_Columns = new ZALTERO.GUI.JListBox();
			this.KB_Append = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Enabled = false;
			this.B_OK.Location = new System.Drawing.Point(29, 248);
			this.B_OK.Visible = true;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(125, 248);
			this.B_Cancel.Visible = true;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(208, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "Choose a table (Key is marker name)";
			// 
			// CB_Table
			// 
			this.CB_Table.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Table.Location = new System.Drawing.Point(10, 32);
			this.CB_Table.Name = "CB_Table";
			this.CB_Table.SelectedString = null;
			this.CB_Table.Size = new System.Drawing.Size(208, 21);
			this.CB_Table.TabIndex = 2;
			this.CB_Table.SelectedIndexChanged += new System.EventHandler(this.CB_Table_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(192, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "Choose marker properties";
			// 
			// LB_Columns
			// 
			this.LB_Columns.Location = new System.Drawing.Point(8, 88);
			this.LB_Columns.Name = "LB_Columns";
			this.LB_Columns.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.LB_Columns.Size = new System.Drawing.Size(208, 121);
			this.LB_Columns.TabIndex = 4;
			this.LB_Columns.SelectedIndexChanged += new System.EventHandler(this.LB_Columns_SelectedIndexChanged);
			// 
			// KB_Append
			// 
			this.KB_Append.Checked = true;
			this.KB_Append.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_Append.Location = new System.Drawing.Point(8, 216);
			this.KB_Append.Name = "KB_Append";
			this.KB_Append.Size = new System.Drawing.Size(192, 24);
			this.KB_Append.TabIndex = 5;
			this.KB_Append.Text = "Append to existing data";
			// 
			// AttachMarkerDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(226, 279);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.B_OK,
																		  this.B_Cancel,
																		  this.KB_Append,
																		  this.LB_Columns,
																		  this.label2,
																		  this.CB_Table,
																		  this.label1});
			this.Name = "AttachMarkerDialog";
			this.Text = "Attach Marker Data";
			this.ResumeLayout(false);

		}
		#endregion

		private void CB_Table_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(CB_Table.SelectedItem==null) 
				return;

			try
			{
				tableData=project[CB_Table.SelectedString] as TableData;
				LB_Columns.BeginUpdate();
				LB_Columns.Items.Clear();
				for(int i=0;i<tableData.Cols;i++)
					LB_Columns.Items.Add(tableData[i].Name);
				LB_Columns.EndUpdate();
				for(int i=0;i<LB_Columns.Items.Count;i++)
					LB_Columns.SetSelected(i,true);
			}
			catch(Exception e1)
			{
				// A failure here, including a selected item that is not a TableData, is shown to
				// the user and OK stays disabled.
				MessageBox.Show(e1.Message, "Error");
				B_OK.Enabled=false;
			}
		}

		private void LB_Columns_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(LB_Columns.SelectedIndices.Count==0)
				B_OK.Enabled=false;
			else
				B_OK.Enabled = true;
		}

		public bool Append
		{
			get
			{
				return KB_Append.Checked;
			}

		}
	}
}

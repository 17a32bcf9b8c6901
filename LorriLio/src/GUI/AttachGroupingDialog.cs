/*
 * Lets the user pick a project table and one of its non-numeric columns, then returns a one-column
 * table keyed like the source. Setting Project fills the table list. Choosing a table fills the
 * column list and selects its first entry, which enables OK. Grouping is read after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.GUI
{
	public class AttachGroupingDialog : StandardDialog
	{
		private ZALTERO.Projects.Project project;
		private System.Windows.Forms.Label label1;
		private ZALTERO.GUI.JComboBox CB_Table;
		private System.Windows.Forms.Label label2;
		private ZALTERO.GUI.JListBox LB_Columns;
		private TableData tableData;

		private System.ComponentModel.IContainer components = null;
	
		public AttachGroupingDialog()
		{
			InitializeComponent();
		}
	
		public AttachGroupingDialog(ZALTERO.Projects.Project project)
		{
			InitializeComponent();
			this.Project = project;
		}

		#region Properties
		/// <summary>
		/// Builds a new table from the source table's row keys plus the single selected column. It
		/// needs a column to be selected, and OK is enabled only then.
		/// </summary>
		public TableData Grouping
		{
			get
			{
				TableData grouping = new TableData();
				int colIndex = tableData.IndexOfColumn(LB_Columns.SelectedItem.ToString());
		
				grouping.SetRowKeys(tableData.GetRowKeys());
				grouping.AddColumn(tableData[colIndex]);
			
				return grouping;
			}
		}

		public Project Project
		{
			get
			{
				return project;
			}

			set
			{
				project = value;
				// Only project items of type "Table" are offered in the table list.
				PItem[] tableItems = project.Items.GetByType("Table");
				CB_Table.SetItems(Functions.ToStringArray(tableItems));
			}
		}

		#endregion
	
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
			this.label1 = new System.Windows.Forms.Label();
			this.CB_Table = new ZALTERO.GUI.JComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.LB_Columns = new ZALTERO.GUI.JListBox();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(24, 216);
			this.B_OK.Visible = true;
			this.B_OK.Enabled = false;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(128, 216);
			this.B_Cancel.Visible = true;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(208, 32);
			this.label1.TabIndex = 1;
			this.label1.Text = "Choose a table(Key is level-2 name)";
			// 
			// CB_Table
			// 
			this.CB_Table.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Table.Location = new System.Drawing.Point(8, 32);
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
			this.label2.Size = new System.Drawing.Size(160, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "Choose the level-3 column";
			// 
			// LB_Columns
			// 
			this.LB_Columns.Location = new System.Drawing.Point(8, 88);
			this.LB_Columns.Name = "LB_Columns";
			this.LB_Columns.Size = new System.Drawing.Size(208, 121);
			this.LB_Columns.TabIndex = 3;
			this.LB_Columns.SelectedIndexChanged += new System.EventHandler(this.LB_Columns_SelectedIndexChanged);
			// 
			// AttachGroupingDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(226, 247);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.B_OK,
																		  this.B_Cancel,
																		  this.LB_Columns,
																		  this.CB_Table,
																		  this.label1,
																		  this.label2});
			this.Name = "AttachGroupingDialog";
			this.Text = "Attach Grouping Data";
			this.ResumeLayout(false);

		}
		#endregion

		private void LB_Columns_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(LB_Columns.SelectedIndices.Count == 0) B_OK.Enabled = false;
			else B_OK.Enabled = true;
		}

		private void CB_Table_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(CB_Table.SelectedItem == null) return;
			try
			{
				// If the item is not a TableData, the cast gives null and the loop below throws.
				// The catch then disables OK and shows the message.
				tableData = project[CB_Table.SelectedString] as TableData;
				LB_Columns.BeginUpdate();
				LB_Columns.Items.Clear();
				for(int i = 0; i < tableData.Cols; i++)
				{
					if(tableData[i].IsNumeric == false)
						LB_Columns.Items.Add(tableData[i].Name);
				}
				LB_Columns.EndUpdate();
				// Selecting the first column raises LB_Columns_SelectedIndexChanged, which enables
				// OK. With no text columns, OK stays disabled.
				if(LB_Columns.Items.Count > 0)
					LB_Columns.SetSelected(0, true);
				else B_OK.Enabled = false;
			}
			catch(Exception ex)
			{
				B_OK.Enabled = false;
				MessageBox.Show(ex.Message, "Error");
				return;
			}
		}
	}
}

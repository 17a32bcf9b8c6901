/*
 * Shows a dialog for picking a project table and three or more of its numeric columns, and exposes
 * those choices as read-only properties. Picking a table in the combo box looks it up in the
 * project by name, keeps it in tableData and refills the column list. The OK button is enabled
 * only while at least three columns are selected. Callers read Table, SelectedColumns and the
 * numeric settings after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALTERO;
using ZALTERO.IO;
using ZALTERO.GUI;
using ZALTERO.Collections;
using ZALTERO.Projects;

namespace LorriLio.GUI
{
	public class TrianglePlotDialog : ZALTERO.GUI.StandardDialog
	{
		private Project	project;
		private ZALTERO.GUI.JListBox LB_Columns;
		private System.Windows.Forms.Label L_List;
		private System.Windows.Forms.Label L_Width;
		private System.Windows.Forms.Label L_SumCutoff;
		private System.Windows.Forms.Label L_LabelCutoff;
		private System.Windows.Forms.NumericUpDown NUP_Width;
		private System.Windows.Forms.NumericUpDown NUP_SumCutoff;
		private System.Windows.Forms.NumericUpDown NUP_LabelCutoff;
		private System.Windows.Forms.NumericUpDown NUP_FontSize;
		private System.Windows.Forms.Label L_FontSize;
		private System.Windows.Forms.CheckBox KB_LabelAsIndex;
		private ZALTERO.GUI.JComboBox CB_Table;
		private System.Windows.Forms.Label label1;
		private TableData		tableData = null;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public TrianglePlotDialog(Project project)
		{
			InitializeComponent();
			this.project = project;

			// MyInit reads project.Items, so it has to run after the field is assigned.
			MyInit();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components!= null)
					components.Dispose();
			this.tableData = null;
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.LB_Columns = new ZALTERO.GUI.JListBox();
			this.L_List = new System.Windows.Forms.Label();
			this.L_Width = new System.Windows.Forms.Label();
			this.L_SumCutoff = new System.Windows.Forms.Label();
			this.L_LabelCutoff = new System.Windows.Forms.Label();
			this.NUP_Width = new System.Windows.Forms.NumericUpDown();
			this.NUP_SumCutoff = new System.Windows.Forms.NumericUpDown();
			this.NUP_LabelCutoff = new System.Windows.Forms.NumericUpDown();
			this.NUP_FontSize = new System.Windows.Forms.NumericUpDown();
			this.L_FontSize = new System.Windows.Forms.Label();
			this.KB_LabelAsIndex = new System.Windows.Forms.CheckBox();
			this.CB_Table = new ZALTERO.GUI.JComboBox();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.NUP_Width)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUP_SumCutoff)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUP_LabelCutoff)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUP_FontSize)).BeginInit();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Enabled = false;
			this.B_OK.Location = new System.Drawing.Point(200, 146);
			this.B_OK.Visible = true;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(288, 146);
			this.B_Cancel.Visible = true;
			// 
			// LB_Columns
			// 
			this.LB_Columns.Location = new System.Drawing.Point(8, 86);
			this.LB_Columns.Name = "LB_Columns";
			this.LB_Columns.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.LB_Columns.Size = new System.Drawing.Size(176, 82);
			this.LB_Columns.TabIndex = 1;
			this.LB_Columns.SelectedIndexChanged += new System.EventHandler(this.LB_Columns_SelectedIndexChanged);
			// 
			// L_List
			// 
			this.L_List.Location = new System.Drawing.Point(8, 62);
			this.L_List.Name = "L_List";
			this.L_List.Size = new System.Drawing.Size(176, 23);
			this.L_List.TabIndex = 2;
			this.L_List.Text = "Choose three or more columns";
			// 
			// L_Width
			// 
			this.L_Width.Location = new System.Drawing.Point(200, 8);
			this.L_Width.Name = "L_Width";
			this.L_Width.Size = new System.Drawing.Size(56, 23);
			this.L_Width.TabIndex = 3;
			this.L_Width.Text = "Width";
			// 
			// L_SumCutoff
			// 
			this.L_SumCutoff.Location = new System.Drawing.Point(200, 32);
			this.L_SumCutoff.Name = "L_SumCutoff";
			this.L_SumCutoff.Size = new System.Drawing.Size(64, 23);
			this.L_SumCutoff.TabIndex = 3;
			this.L_SumCutoff.Text = "Sum cutoff";
			// 
			// L_LabelCutoff
			// 
			this.L_LabelCutoff.Location = new System.Drawing.Point(200, 56);
			this.L_LabelCutoff.Name = "L_LabelCutoff";
			this.L_LabelCutoff.Size = new System.Drawing.Size(72, 23);
			this.L_LabelCutoff.TabIndex = 3;
			this.L_LabelCutoff.Text = "Label cutoff";
			// 
			// NUP_Width
			// 
			this.NUP_Width.Increment = new System.Decimal(new int[] {
																		10,
																		0,
																		0,
																		0});
			this.NUP_Width.Location = new System.Drawing.Point(288, 6);
			this.NUP_Width.Maximum = new System.Decimal(new int[] {
																	  1000,
																	  0,
																	  0,
																	  0});
			this.NUP_Width.Minimum = new System.Decimal(new int[] {
																	  100,
																	  0,
																	  0,
																	  0});
			this.NUP_Width.Name = "NUP_Width";
			this.NUP_Width.Size = new System.Drawing.Size(72, 20);
			this.NUP_Width.TabIndex = 4;
			this.NUP_Width.Value = new System.Decimal(new int[] {
																	400,
																	0,
																	0,
																	0});
			// 
			// NUP_SumCutoff
			// 
			this.NUP_SumCutoff.DecimalPlaces = 2;
			this.NUP_SumCutoff.Increment = new System.Decimal(new int[] {
																			1,
																			0,
																			0,
																			131072});
			this.NUP_SumCutoff.Location = new System.Drawing.Point(288, 30);
			this.NUP_SumCutoff.Maximum = new System.Decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  0});
			this.NUP_SumCutoff.Minimum = new System.Decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  65536});
			this.NUP_SumCutoff.Name = "NUP_SumCutoff";
			this.NUP_SumCutoff.Size = new System.Drawing.Size(72, 20);
			this.NUP_SumCutoff.TabIndex = 4;
			this.NUP_SumCutoff.Value = new System.Decimal(new int[] {
																		95,
																		0,
																		0,
																		131072});
			// 
			// NUP_LabelCutoff
			// 
			this.NUP_LabelCutoff.DecimalPlaces = 2;
			this.NUP_LabelCutoff.Increment = new System.Decimal(new int[] {
																			  1,
																			  0,
																			  0,
																			  131072});
			this.NUP_LabelCutoff.Location = new System.Drawing.Point(288, 54);
			this.NUP_LabelCutoff.Maximum = new System.Decimal(new int[] {
																			5,
																			0,
																			0,
																			65536});
			this.NUP_LabelCutoff.Name = "NUP_LabelCutoff";
			this.NUP_LabelCutoff.Size = new System.Drawing.Size(72, 20);
			this.NUP_LabelCutoff.TabIndex = 4;
			this.NUP_LabelCutoff.Value = new System.Decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  65536});
			// 
			// NUP_FontSize
			// 
			this.NUP_FontSize.Location = new System.Drawing.Point(288, 78);
			this.NUP_FontSize.Maximum = new System.Decimal(new int[] {
																		 20,
																		 0,
																		 0,
																		 0});
			this.NUP_FontSize.Minimum = new System.Decimal(new int[] {
																		 2,
																		 0,
																		 0,
																		 0});
			this.NUP_FontSize.Name = "NUP_FontSize";
			this.NUP_FontSize.Size = new System.Drawing.Size(72, 20);
			this.NUP_FontSize.TabIndex = 4;
			this.NUP_FontSize.Value = new System.Decimal(new int[] {
																	   8,
																	   0,
																	   0,
																	   0});
			// 
			// L_FontSize
			// 
			this.L_FontSize.Location = new System.Drawing.Point(200, 81);
			this.L_FontSize.Name = "L_FontSize";
			this.L_FontSize.Size = new System.Drawing.Size(72, 23);
			this.L_FontSize.TabIndex = 3;
			this.L_FontSize.Text = "Font size";
			// 
			// KB_LabelAsIndex
			// 
			this.KB_LabelAsIndex.Location = new System.Drawing.Point(200, 110);
			this.KB_LabelAsIndex.Name = "KB_LabelAsIndex";
			this.KB_LabelAsIndex.TabIndex = 5;
			this.KB_LabelAsIndex.Text = "Label as index";
			// 
			// CB_Table
			// 
			this.CB_Table.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Table.Location = new System.Drawing.Point(8, 30);
			this.CB_Table.Name = "CB_Table";
			this.CB_Table.SelectedString = ((string)(null));
			this.CB_Table.Size = new System.Drawing.Size(176, 21);
			this.CB_Table.TabIndex = 6;
			this.CB_Table.SelectedIndexChanged += new System.EventHandler(this.CB_Table_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(176, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "Choose a table";
			// 
			// TrianglePlotDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(374, 175);
			this.Controls.Add(this.B_OK);
			this.Controls.Add(this.B_Cancel);
			this.Controls.Add(this.CB_Table);
			this.Controls.Add(this.KB_LabelAsIndex);
			this.Controls.Add(this.NUP_Width);
			this.Controls.Add(this.L_Width);
			this.Controls.Add(this.L_List);
			this.Controls.Add(this.LB_Columns);
			this.Controls.Add(this.L_SumCutoff);
			this.Controls.Add(this.L_LabelCutoff);
			this.Controls.Add(this.NUP_SumCutoff);
			this.Controls.Add(this.NUP_LabelCutoff);
			this.Controls.Add(this.NUP_FontSize);
			this.Controls.Add(this.L_FontSize);
			this.Controls.Add(this.label1);
			this.Name = "TrianglePlotDialog";
			this.Text = "Triangle Plot";
			((System.ComponentModel.ISupportInitialize)(this.NUP_Width)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUP_SumCutoff)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUP_LabelCutoff)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUP_FontSize)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void MyInit()
		{
			CB_Table.BeginUpdate();
			// Only project items of type "Table" are listed, and their names are later used as
			// keys for the project lookup when one is selected.
			PItem[] items = project.Items.GetByType("Table");
			foreach(PItem pitem in items)
				CB_Table.Items.Add(pitem.Name);
			CB_Table.EndUpdate();
		}	
		
		public
		float	ShapeWidth		{get{return (float)NUP_Width.Value;}}
		public
		float	SumCutoff		{get{return (float)NUP_SumCutoff.Value;}}
		public
		float	LabelCutoff	{get{return (float)NUP_LabelCutoff.Value;}}
		public
		int		LabelFont		{get{return (int)NUP_FontSize.Value;}}
		public
		bool	LabelAsIndex{get{return KB_LabelAsIndex.Checked;}}
		
		public
		TableData	Table	{get{return tableData;}}
		public
		int[]		SelectedColumns
		{
			get
			{
				// Each selected name is turned back into an index of the full table, not its
				// position in the filtered list. For example, with columns [name(text), a, b], the
				// list shows a and b, and selecting a gives 1.
				int[] cols = new int[LB_Columns.SelectedIndices.Count];
				for(int i=0; i<cols.Length; i++)
					cols[i] = tableData.IndexOfColumn(LB_Columns.SelectedItems[i].ToString());
				return cols;
			}
		}
	
		private void LB_Columns_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(LB_Columns.SelectedIndices.Count>=3)
				B_OK.Enabled = true;
			else
				B_OK.Enabled = false;
		}

		private void CB_Table_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// If the lookup does not yield a TableData, tableData becomes null and the loop
				// below throws, which the catch reports.
				tableData = project[CB_Table.SelectedItem.ToString()] as TableData;
				LB_Columns.BeginUpdate();
				LB_Columns.Items.Clear();
				// Non-numeric columns are left out, so they can never be selected.
				for(int i=0; i<tableData.Cols; i++)
					if(tableData[i].IsNumeric)
						LB_Columns.Items.Add(tableData[i].Name);
				LB_Columns.EndUpdate();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"Error");
				B_OK.Enabled = false;
			}
		}
	}
}

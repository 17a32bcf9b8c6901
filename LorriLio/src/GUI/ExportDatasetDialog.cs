using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALTERO.GUI;
using ZALTERO.Collections;

namespace LorriLio.GUI
{
	/// <summary>
	/// ExportDatasetDialog is a dialog to export datasets to text format.
	/// </summary>
	public class ExportDatasetDialog : StandardDialog
	{
		#region Public properties
		/// <summary>
		/// Indices 0 to 4 follow the order of the items added in InitializeComponent, so reorder
		/// both together. The result keeps that order and is empty when nothing is checked.
		/// </summary>
		public string[] ExportFormats
		{
			get
			{
				StringList sl = new StringList();

				if(CLB_Formats.GetItemChecked(0))
					sl.Add("Raw");
				if(CLB_Formats.GetItemChecked(1))
					sl.Add("Table");
				if(CLB_Formats.GetItemChecked(2))
					sl.Add("Pritchard");
				if(CLB_Formats.GetItemChecked(3))
					sl.Add("Nexus");
				if(CLB_Formats.GetItemChecked(4))
					sl.Add("Arlequin");

				return sl.ToArray();
			}
		}

		#endregion

		#region Public constructors

		public ExportDatasetDialog()
		{
			//
			// The constructor calls a private function with all the
			// definitions of the Windows GUI.  Right click on the
			// function name below and select "GoToDefinition" to
			// view/edit the GUI.
			InitializeComponent();
		}
		#endregion

		#region Private methods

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
			this.CLB_Formats = new System.Windows.Forms.CheckedListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Enabled = false;
			this.B_OK.Location = new System.Drawing.Point(32, 136);
			this.B_OK.Visible = true;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(120, 136);
			this.B_Cancel.Visible = true;
			// 
			// CLB_Formats
			// 
			this.CLB_Formats.CheckOnClick = true;
			this.CLB_Formats.Items.AddRange(new object[] {
															 "Raw data",
															 "Table data",
															 "Data for Pritchard analysis",
															 "Nexus data",
															 "Arlequin data"});
			this.CLB_Formats.Location = new System.Drawing.Point(8, 32);
			this.CLB_Formats.Name = "CLB_Formats";
			this.CLB_Formats.Size = new System.Drawing.Size(200, 94);
			this.CLB_Formats.TabIndex = 1;
			this.CLB_Formats.SelectedIndexChanged += new System.EventHandler(this.CLB_Formats_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(184, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "Choose data formats to export:";
			// 
			// ExportDatasetDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(218, 168);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.B_OK,
																		  this.B_Cancel,
																		  this.label1,
																		  this.CLB_Formats});
			this.Name = "ExportDatasetDialog";
			this.Text = "Export Dataset";
			this.ResumeLayout(false);

		}
		#endregion

		#region Control event functions
		/// <summary>
		/// Keeps OK disabled while no format is checked. OK also starts disabled because nothing is
		/// checked when the dialog opens.
		/// </summary>
		private void CLB_Formats_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(CLB_Formats.CheckedIndices.Count==0)
				B_OK.Enabled=false;
			else
				B_OK.Enabled=true;
		}
		#endregion
		#endregion

		#region Control variables
		private System.Windows.Forms.CheckedListBox CLB_Formats;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		#endregion

	}
}

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALTERO;
using ZALTERO.GUI;

namespace LorriLio.GUI
{
	/// <summary>
	/// Dialog for typing or pasting a list of names, one per line (tabs and commas also separate
	/// them), that are then added to or removed from the selection of ChooseSubsetDialog.
	/// </summary>
	public class ChooseSubsetCustomizeDialog : StandardDialog
	{
		private System.Windows.Forms.Label L_Names;
		private System.Windows.Forms.TextBox TB_Names;
		private System.Windows.Forms.RadioButton RB_Add;
		private System.Windows.Forms.RadioButton RB_Remove;
		private System.ComponentModel.IContainer components = null;

		public ChooseSubsetCustomizeDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The names typed, trimmed, without empty entries.
		/// </summary>
		public string[] NameList
		{
			get
			{
				string[] names = Functions.Split(TB_Names.Text, "\r\n\t,");
				for(int i=0; i<names.Length; i++)
					names[i] = names[i].Trim();
				return Array.FindAll(names, delegate(string s){ return s != string.Empty; });
			}
		}

		/// <summary>
		/// True to select the named rows, false to unselect them.
		/// </summary>
		public bool AddToSelection
		{
			get { return RB_Add.Checked; }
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
			this.L_Names = new System.Windows.Forms.Label();
			this.TB_Names = new System.Windows.Forms.TextBox();
			this.RB_Add = new System.Windows.Forms.RadioButton();
			this.RB_Remove = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(96, 264);
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(184, 264);
			// 
			// L_Names
			// 
			this.L_Names.Location = new System.Drawing.Point(8, 8);
			this.L_Names.Name = "L_Names";
			this.L_Names.Size = new System.Drawing.Size(256, 23);
			this.L_Names.TabIndex = 0;
			this.L_Names.Text = "Names, one per line:";
			this.L_Names.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TB_Names
			// 
			this.TB_Names.AcceptsReturn = true;
			this.TB_Names.Location = new System.Drawing.Point(8, 32);
			this.TB_Names.Multiline = true;
			this.TB_Names.Name = "TB_Names";
			this.TB_Names.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.TB_Names.Size = new System.Drawing.Size(256, 168);
			this.TB_Names.TabIndex = 1;
			this.TB_Names.Text = "";
			// 
			// RB_Add
			// 
			this.RB_Add.Checked = true;
			this.RB_Add.Location = new System.Drawing.Point(8, 208);
			this.RB_Add.Name = "RB_Add";
			this.RB_Add.Size = new System.Drawing.Size(256, 24);
			this.RB_Add.TabIndex = 2;
			this.RB_Add.Text = "Add to selection";
			// 
			// RB_Remove
			// 
			this.RB_Remove.Location = new System.Drawing.Point(8, 232);
			this.RB_Remove.Name = "RB_Remove";
			this.RB_Remove.Size = new System.Drawing.Size(256, 24);
			this.RB_Remove.TabIndex = 3;
			this.RB_Remove.Text = "Remove from selection";
			// 
			// ChooseSubsetCustomizeDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 296);
			this.Controls.Add(this.L_Names);
			this.Controls.Add(this.TB_Names);
			this.Controls.Add(this.RB_Add);
			this.Controls.Add(this.RB_Remove);
			this.Name = "ChooseSubsetCustomizeDialog";
			this.Text = "Input names";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

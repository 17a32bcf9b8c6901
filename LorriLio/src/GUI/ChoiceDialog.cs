/*
 * A general pick-one dialog: the caller sets a label text and a list of strings, and reads back
 * the chosen string.
 */
namespace LorriLio.GUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using ZALTERO.GUI;

	public class ChoiceDialog : StandardDialog
	{
		protected JComboBox CB_Choice;
		protected Label L_Text;

		/// <summary>
		/// Returns null when nothing is selected.
		/// </summary>
		public string SelectedString
		{
			get
			{
				return (string)CB_Choice.SelectedItem;
			}
			set
			{
				CB_Choice.SelectedItem = value;
			}
		}

		public string LabelString
		{
			get
			{
				return L_Text.Text;
			}
			set
			{
				L_Text.Text = value;
			}
		}
		/// <summary>
		/// The getter returns a new array copied from the items. The setter replaces the items,
		/// preselects the first one, and enables OK only when the list is not empty.
		/// </summary>
		public string[] Choices
		{
			get
			{
				string[] str = new string [CB_Choice.Items.Count];
				CB_Choice.Items.CopyTo(str,0);
				return str;
			}
			set
			{
				CB_Choice.BeginUpdate();
				CB_Choice.Items.Clear();
				CB_Choice.Items.AddRange(value);
				if(CB_Choice.Items.Count>0)
					CB_Choice.SelectedIndex=0;
				CB_Choice.EndUpdate();
				B_OK.Enabled=(CB_Choice.Items.Count>0);
			}
		}

		private System.ComponentModel.IContainer components = null;

		public ChoiceDialog()
		{
			InitializeComponent();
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
			this.CB_Choice = new ZALTERO.GUI.JComboBox();
			this.L_Text = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(88, 72);
			this.B_OK.Visible = true;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(176, 72);
			this.B_Cancel.Visible = true;
			// 
			// CB_Choice
			// 
			this.CB_Choice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Choice.Location = new System.Drawing.Point(8, 32);
			this.CB_Choice.Name = "CB_Choice";
			this.CB_Choice.Size = new System.Drawing.Size(296, 21);
			this.CB_Choice.TabIndex = 2;
			// 
			// L_Text
			// 
			this.L_Text.Location = new System.Drawing.Point(8, 8);
			this.L_Text.Name = "L_Text";
			this.L_Text.Size = new System.Drawing.Size(296, 23);
			this.L_Text.TabIndex = 1;
			this.L_Text.Text = "Please choose a type:";
			this.L_Text.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ChoiceDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(322, 104);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.B_OK,
																		  this.B_Cancel,
																		  this.CB_Choice,
																		  this.L_Text});
			this.Name = "ChoiceDialog";
			this.Text = "Choose a type";
			this.ResumeLayout(false);

		}
		#endregion

	}
}

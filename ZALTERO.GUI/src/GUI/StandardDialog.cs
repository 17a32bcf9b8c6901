/*
 * Gives derived dialogs OK and Cancel buttons whose DialogResult closes the form; Enter and Esc
 * map to them, and they come last in tab order.
 */
using System.Windows.Forms;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Base of the modal dialogs: an OK and a Cancel button at the bottom right, which close the dialog
	/// with OK and Cancel.
	/// </summary>
	public class StandardDialog : Form
	{
		protected Button B_OK;
		protected Button B_Cancel;

		public StandardDialog()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.B_OK = new System.Windows.Forms.Button();
			this.B_Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.B_OK.Location = new System.Drawing.Point(192, 72);
			this.B_OK.Name = "B_OK";
			this.B_OK.Size = new System.Drawing.Size(80, 24);
			this.B_OK.TabIndex = 100;
			this.B_OK.Text = "OK";
			// 
			// B_Cancel
			// 
			this.B_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.B_Cancel.Location = new System.Drawing.Point(282, 72);
			this.B_Cancel.Name = "B_Cancel";
			this.B_Cancel.Size = new System.Drawing.Size(80, 24);
			this.B_Cancel.TabIndex = 101;
			this.B_Cancel.Text = "Cancel";
			// 
			// StandardDialog
			// 
			this.AcceptButton = this.B_OK;
			this.CancelButton = this.B_Cancel;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(370, 104);
			this.Controls.Add(this.B_OK);
			this.Controls.Add(this.B_Cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StandardDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion
	}
}

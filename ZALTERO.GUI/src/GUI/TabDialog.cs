/*
 * Extends StandardDialog with a tab control holding a General page, and moves the inherited OK and
 * Cancel buttons down below it.
 */
using System.Windows.Forms;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A StandardDialog whose content is a tab control with a first page.
	/// </summary>
	public class TabDialog : StandardDialog
	{
		protected System.Windows.Forms.TabControl TC_Dialog;
		protected System.Windows.Forms.TabPage TP_First;

		public TabDialog()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.TC_Dialog = new System.Windows.Forms.TabControl();
			this.TP_First = new System.Windows.Forms.TabPage();
			this.TC_Dialog.SuspendLayout();
			this.SuspendLayout();
			// 
			// TC_Dialog
			// 
			this.TC_Dialog.Controls.Add(this.TP_First);
			this.TC_Dialog.Location = new System.Drawing.Point(8, 8);
			this.TC_Dialog.Name = "TC_Dialog";
			this.TC_Dialog.SelectedIndex = 0;
			this.TC_Dialog.Size = new System.Drawing.Size(356, 344);
			this.TC_Dialog.TabIndex = 0;
			// 
			// TP_First
			// 
			this.TP_First.Location = new System.Drawing.Point(4, 22);
			this.TP_First.Name = "TP_First";
			this.TP_First.Size = new System.Drawing.Size(348, 318);
			this.TP_First.TabIndex = 0;
			this.TP_First.Text = "General";
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(192, 360);
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(282, 360);
			// 
			// TabDialog
			// 
			this.ClientSize = new System.Drawing.Size(370, 392);
			this.Controls.Add(this.TC_Dialog);
			this.Name = "TabDialog";
			this.TC_Dialog.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}

/*
 * Holds one folder path that the user types or picks with a folder browser; the browser starts at
 * the trimmed current text and replaces it only when the user confirms.
 */
using System;
using System.Windows.Forms;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A folder name with a Browse button.
	/// </summary>
	public class FolderChooserControl : UserControl
	{
		private TextBox TB_Folder;
		private Button B_Browse;

		public FolderChooserControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.TB_Folder = new System.Windows.Forms.TextBox();
			this.B_Browse = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TB_Folder
			// 
			this.TB_Folder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.TB_Folder.Location = new System.Drawing.Point(0, 2);
			this.TB_Folder.Name = "TB_Folder";
			this.TB_Folder.Size = new System.Drawing.Size(200, 20);
			this.TB_Folder.TabIndex = 0;
			// 
			// B_Browse
			// 
			this.B_Browse.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.B_Browse.Location = new System.Drawing.Point(206, 0);
			this.B_Browse.Name = "B_Browse";
			this.B_Browse.Size = new System.Drawing.Size(64, 24);
			this.B_Browse.TabIndex = 1;
			this.B_Browse.Text = "Browse";
			this.B_Browse.Click += new System.EventHandler(this.B_Browse_Click);
			// 
			// FolderChooserControl
			// 
			this.Controls.Add(this.TB_Folder);
			this.Controls.Add(this.B_Browse);
			this.Name = "FolderChooserControl";
			this.Size = new System.Drawing.Size(270, 24);
			this.ResumeLayout(false);
		}
		#endregion

		public string Folder
		{
			get { return TB_Folder.Text.Trim(); }
		}

		private void B_Browse_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.SelectedPath = Folder;
			if(dialog.ShowDialog() == DialogResult.OK)
				TB_Folder.Text = dialog.SelectedPath;
			dialog.Dispose();
		}
	}
}

/*
 * Lets the user type or browse for one file path. Browse opens a dialog seeded with the current
 * name and the Filter. On OK it writes the choice into the text box and then raises FileSelected
 * with it. Typing alone raises nothing.
 */
using System;
using System.Windows.Forms;

namespace ZALTERO.GUI
{
	public delegate void FileSelectedEventHandler(object sender, FileSelectedEventArgs e);

	/// <summary>
	/// The file a FileNameControl's Browse button chose.
	/// </summary>
	public class FileSelectedEventArgs : EventArgs
	{
		private string fileName;

		public FileSelectedEventArgs(string fileName)
		{
			this.fileName = fileName;
		}

		public string FileName
		{
			get { return fileName; }
		}
	}

	/// <summary>
	/// A file name with a Browse button; a file chosen by Browse raises FileSelected.
	/// </summary>
	public class FileNameControl : UserControl
	{
		private TextBox TB_File;
		private Button B_Browse;
		private string filter = "";

		public event FileSelectedEventHandler FileSelected;

		public FileNameControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.TB_File = new System.Windows.Forms.TextBox();
			this.B_Browse = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TB_File
			// 
			this.TB_File.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.TB_File.Location = new System.Drawing.Point(0, 2);
			this.TB_File.Name = "TB_File";
			this.TB_File.Size = new System.Drawing.Size(200, 20);
			this.TB_File.TabIndex = 0;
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
			// FileNameControl
			// 
			this.Controls.Add(this.TB_File);
			this.Controls.Add(this.B_Browse);
			this.Name = "FileNameControl";
			this.Size = new System.Drawing.Size(270, 24);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The file types Browse offers, as an OpenFileDialog filter.
		/// </summary>
		public string Filter
		{
			get { return filter; }
			set { filter = value; }
		}

		public string FileName
		{
			// Surrounding spaces are dropped, so "  a.txt " reads as "a.txt".
			get { return TB_File.Text.Trim(); }
			set { TB_File.Text = value; }
		}

		private void B_Browse_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = filter;
			dialog.FileName = FileName;
			if(dialog.ShowDialog() == DialogResult.OK)
			{
				// The text is set before the event is raised, so handlers that read FileName see
				// the new choice.
				TB_File.Text = dialog.FileName;
				if(FileSelected != null)
					FileSelected(this, new FileSelectedEventArgs(dialog.FileName));
			}
			dialog.Dispose();
		}
	}
}

/*
 * Keeps an editable list of file paths picked through a multi-select open dialog, using Filter for
 * the dialog's file types. Adding, removing and Clear all end by raising ItemChanged, and FileList
 * hands out a copy of the current paths.
 */
using System;
using System.Windows.Forms;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A list of files with Add (a multi-select open dialog) and Remove buttons.
	/// </summary>
	public class FileListControl : UserControl
	{
		private ListBox LB_Files;
		private Button B_Add;
		private Button B_Remove;
		private string filter = "All files(*.*)|*.*";

		/// <summary>
		/// Raised when files are added or removed.
		/// </summary>
		public event EventHandler ItemChanged;

		public FileListControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.LB_Files = new System.Windows.Forms.ListBox();
			this.B_Add = new System.Windows.Forms.Button();
			this.B_Remove = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LB_Files
			// 
			this.LB_Files.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.LB_Files.HorizontalScrollbar = true;
			this.LB_Files.IntegralHeight = false;
			this.LB_Files.Location = new System.Drawing.Point(0, 0);
			this.LB_Files.Name = "LB_Files";
			this.LB_Files.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.LB_Files.Size = new System.Drawing.Size(200, 120);
			this.LB_Files.TabIndex = 0;
			// 
			// B_Add
			// 
			this.B_Add.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.B_Add.Location = new System.Drawing.Point(206, 0);
			this.B_Add.Name = "B_Add";
			this.B_Add.Size = new System.Drawing.Size(64, 24);
			this.B_Add.TabIndex = 1;
			this.B_Add.Text = "Add";
			this.B_Add.Click += new System.EventHandler(this.B_Add_Click);
			// 
			// B_Remove
			// 
			this.B_Remove.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.B_Remove.Location = new System.Drawing.Point(206, 30);
			this.B_Remove.Name = "B_Remove";
			this.B_Remove.Size = new System.Drawing.Size(64, 24);
			this.B_Remove.TabIndex = 2;
			this.B_Remove.Text = "Remove";
			this.B_Remove.Click += new System.EventHandler(this.B_Remove_Click);
			// 
			// FileListControl
			// 
			this.Controls.Add(this.LB_Files);
			this.Controls.Add(this.B_Add);
			this.Controls.Add(this.B_Remove);
			this.Name = "FileListControl";
			this.Size = new System.Drawing.Size(270, 120);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The filter of the open dialog.
		/// </summary>
		public string Filter
		{
			get { return filter; }
			set { filter = value; }
		}

		public string[] FileList
		{
			get
			{
				// Builds a fresh array on each call, so changing the returned array leaves the
				// list untouched.
				string[] files = new string[LB_Files.Items.Count];
				LB_Files.Items.CopyTo(files, 0);
				return files;
			}
		}

		public int FileCount
		{
			get { return LB_Files.Items.Count; }
		}
		#endregion

		public void Clear()
		{
			LB_Files.Items.Clear();
			OnItemChanged();
		}

		private void OnItemChanged()
		{
			if(ItemChanged != null)
				ItemChanged(this, EventArgs.Empty);
		}

		private void B_Add_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = filter;
			dialog.Multiselect = true;
			if(dialog.ShowDialog() == DialogResult.OK)
			{
				// A path that is already listed is skipped, so picking a.txt twice keeps one
				// entry; ItemChanged still fires on OK even when nothing new was added.
				foreach(string file in dialog.FileNames)
					if(!LB_Files.Items.Contains(file))
						LB_Files.Items.Add(file);
				OnItemChanged();
			}
			dialog.Dispose();
		}

		private void B_Remove_Click(object sender, EventArgs e)
		{
			// Always removing the first selected index avoids stale indices, since each removal
			// shifts the indices after it.
			while(LB_Files.SelectedIndices.Count > 0)
				LB_Files.Items.RemoveAt(LB_Files.SelectedIndices[0]);
			OnItemChanged();
		}
	}
}

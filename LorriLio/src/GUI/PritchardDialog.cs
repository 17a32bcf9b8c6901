/*
 * Collects the inputs for parsing "Structure" results: a file path that can only be set through
 * Browse, a group cutoff strictly between 0 and 1, and a flag for opening the result in Excel.
 * After the dialog closes, callers read these through FileName, GroupCutoff and OpenInExcel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALTERO.GUI;

namespace LorriLio.GUI {
	/// <summary>
	/// Class PritchardDialog is a dialog window for parsing "Structure" results
	/// </summary>
	public class PritchardDialog : StandardDialog {
		private Label L_FileName;
		private TextBox TB_FileName;
		private Button B_Browse;
		private CheckBox KB_OpenInExcel;
		private TextBox TB_Cutoff;
		private Label L_Cutoff;
		private System.ComponentModel.IContainer components = null;
		
		public string FileName {
			// Stays "" until Browse picks a file, because the box is read-only.
			get { return TB_FileName.Text; }
		}
		
		public bool OpenInExcel {
			get { return KB_OpenInExcel.Checked; }
		}
		
		public double GroupCutoff {
			// Parses on every read, so text that is not a number throws here.
			get { return double.Parse(TB_Cutoff.Text); }
		}
		
		public PritchardDialog() {
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing) {
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		
		private void InitializeComponent() {
            this.L_FileName = new System.Windows.Forms.Label();
            this.TB_FileName = new System.Windows.Forms.TextBox();
            this.B_Browse = new System.Windows.Forms.Button();
            this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
            this.TB_Cutoff = new System.Windows.Forms.TextBox();
            this.L_Cutoff = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // B_OK
            // 
            this.B_OK.Location = new System.Drawing.Point(192, 72);
            this.B_OK.Visible = true;
            // 
            // B_Cancel
            // 
            this.B_Cancel.Location = new System.Drawing.Point(280, 72);
            this.B_Cancel.Visible = true;
            // 
            // L_FileName
            // 
            this.L_FileName.Location = new System.Drawing.Point(8, 10);
            this.L_FileName.Name = "L_FileName";
            this.L_FileName.Size = new System.Drawing.Size(112, 23);
            this.L_FileName.TabIndex = 1;
            this.L_FileName.Text = "Result of \"Structure\"";
            // 
            // TB_FileName
            // 
            this.TB_FileName.Location = new System.Drawing.Point(120, 8);
            this.TB_FileName.Name = "TB_FileName";
            this.TB_FileName.ReadOnly = true;
            this.TB_FileName.Size = new System.Drawing.Size(160, 20);
            this.TB_FileName.TabIndex = 2;
            this.TB_FileName.Text = "";
            // 
            // B_Browse
            // 
            this.B_Browse.Location = new System.Drawing.Point(288, 8);
            this.B_Browse.Name = "B_Browse";
            this.B_Browse.TabIndex = 3;
            this.B_Browse.Text = "Browse";
            this.B_Browse.Click += new System.EventHandler(this.B_Browse_Click);
            // 
            // KB_OpenInExcel
            // 
            this.KB_OpenInExcel.Checked = true;
            this.KB_OpenInExcel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_OpenInExcel.Location = new System.Drawing.Point(232, 40);
            this.KB_OpenInExcel.Name = "KB_OpenInExcel";
            this.KB_OpenInExcel.Size = new System.Drawing.Size(128, 24);
            this.KB_OpenInExcel.TabIndex = 4;
            this.KB_OpenInExcel.Text = "Open result in Excel";
            // 
            // TB_Cutoff
            // 
            this.TB_Cutoff.Location = new System.Drawing.Point(120, 40);
            this.TB_Cutoff.Name = "TB_Cutoff";
            this.TB_Cutoff.Size = new System.Drawing.Size(40, 20);
            this.TB_Cutoff.TabIndex = 5;
            this.TB_Cutoff.Text = "0.80";
            this.TB_Cutoff.Validating += new System.ComponentModel.CancelEventHandler(this.TB_Cutoff_Validating);
            // 
            // L_Cutoff
            // 
            this.L_Cutoff.Location = new System.Drawing.Point(8, 42);
            this.L_Cutoff.Name = "L_Cutoff";
            this.L_Cutoff.Size = new System.Drawing.Size(96, 23);
            this.L_Cutoff.TabIndex = 1;
            this.L_Cutoff.Text = "Group cutoff";
            // 
            // PritchardDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(370, 103);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.B_OK,
                                                                          this.B_Cancel,
                                                                          this.TB_Cutoff,
                                                                          this.KB_OpenInExcel,
                                                                          this.B_Browse,
                                                                          this.TB_FileName,
                                                                          this.L_FileName,
                                                                          this.L_Cutoff});
            this.Name = "PritchardDialog";
            this.Text = "Parse Result of \"Structure\"";
            this.ResumeLayout(false);

        }

		private void TB_Cutoff_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				double d = double.Parse(TB_Cutoff.Text);
				// Both bounds are exclusive: the default 0.80 passes, while 0 and 1.0 fail. The
				// empty exception sends range errors down the same path as parse failures.
				if (d >= 1.0 || d <= 0.0)
					throw new Exception("");
			} catch(Exception) {
				MessageBox.Show("Need numeric value between 0 - 1", "Error");
				// Cancelling keeps focus in the box until it holds a valid value.
				e.Cancel = true;
			}
		}

		private void B_Browse_Click(object sender, System.EventArgs e) {
			OpenFileDialog dialog = new OpenFileDialog();
			if (dialog.ShowDialog() == DialogResult.OK)
				TB_FileName.Text = dialog.FileName;
			dialog.Dispose();
		}
	}
}

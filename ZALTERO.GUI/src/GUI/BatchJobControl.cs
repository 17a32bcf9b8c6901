/*
 * Hosts a script editor beside a log and runs the script as a job. Subclasses override GetJob to
 * turn the text box contents into a Job, or return null. Submit then runs that job against the
 * embedded LoggerViewer, and Pause toggles Suspend and Resume on it. The job, paused, modified and
 * fileName fields are the shared state. New, Open and closing all go through QueryClose, which
 * refuses while a job is set and asks before dropping unsaved text.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZALTERO.Projects;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A tab-page control that runs a batch script: the script editor, its New, Open, Save and Clear
	/// links, Submit and Pause, and the log. Subclasses make the job from the script in GetJob.
	/// </summary>
	public class BatchJobControl : UserControl
	{
		/// <summary>
		/// Set to the embedded loggerViewer by the constructor, so this is where GetJob can write
		/// the reason it returns null.
		/// </summary>
		protected ILogger logger;
		protected Panel P_Control;
		protected GroupBox GB_Script;
		protected LinkLabel LL_NewScript;
		protected LinkLabel LL_OpenScript;
		protected LinkLabel LL_SaveScript;
		protected LinkLabel LL_ClearScript;
		protected Button B_Submit;
		protected Button B_Pause;
		protected TextBox TB_Input;
		private LoggerViewer loggerViewer;

		/// <summary>
		/// Set only while Start runs in B_Submit_Click; a non-null value means a job is running.
		/// </summary>
		private Job job = null;
		private bool paused = false;
		/// <summary>
		/// Tracks the text box: true whenever it holds text, false after Open or Save, or once the
		/// text becomes empty.
		/// </summary>
		private bool modified = false;
		private string fileName = null;

		public BatchJobControl()
		{
			InitializeComponent();
			logger = loggerViewer;
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.P_Control = new System.Windows.Forms.Panel();
			this.GB_Script = new System.Windows.Forms.GroupBox();
			this.LL_NewScript = new System.Windows.Forms.LinkLabel();
			this.LL_OpenScript = new System.Windows.Forms.LinkLabel();
			this.LL_SaveScript = new System.Windows.Forms.LinkLabel();
			this.LL_ClearScript = new System.Windows.Forms.LinkLabel();
			this.B_Submit = new System.Windows.Forms.Button();
			this.B_Pause = new System.Windows.Forms.Button();
			this.TB_Input = new System.Windows.Forms.TextBox();
			this.loggerViewer = new ZALTERO.GUI.LoggerViewer();
			this.P_Control.SuspendLayout();
			this.GB_Script.SuspendLayout();
			this.SuspendLayout();
			// 
			// P_Control
			// 
			this.P_Control.Controls.Add(this.GB_Script);
			this.P_Control.Controls.Add(this.B_Submit);
			this.P_Control.Controls.Add(this.B_Pause);
			this.P_Control.Dock = System.Windows.Forms.DockStyle.Left;
			this.P_Control.Name = "P_Control";
			this.P_Control.Size = new System.Drawing.Size(224, 648);
			this.P_Control.TabIndex = 0;
			// 
			// GB_Script
			// 
			this.GB_Script.Controls.Add(this.LL_NewScript);
			this.GB_Script.Controls.Add(this.LL_OpenScript);
			this.GB_Script.Controls.Add(this.LL_SaveScript);
			this.GB_Script.Controls.Add(this.LL_ClearScript);
			this.GB_Script.Location = new System.Drawing.Point(8, 8);
			this.GB_Script.Name = "GB_Script";
			this.GB_Script.Size = new System.Drawing.Size(208, 64);
			this.GB_Script.TabIndex = 0;
			this.GB_Script.TabStop = false;
			this.GB_Script.Text = "Script";
			// 
			// LL_NewScript
			// 
			this.LL_NewScript.Location = new System.Drawing.Point(16, 16);
			this.LL_NewScript.Name = "LL_NewScript";
			this.LL_NewScript.Size = new System.Drawing.Size(88, 16);
			this.LL_NewScript.TabIndex = 0;
			this.LL_NewScript.TabStop = true;
			this.LL_NewScript.Text = "New";
			this.LL_NewScript.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_NewScript_LinkClicked);
			// 
			// LL_OpenScript
			// 
			this.LL_OpenScript.Location = new System.Drawing.Point(120, 16);
			this.LL_OpenScript.Name = "LL_OpenScript";
			this.LL_OpenScript.Size = new System.Drawing.Size(80, 16);
			this.LL_OpenScript.TabIndex = 1;
			this.LL_OpenScript.TabStop = true;
			this.LL_OpenScript.Text = "Open";
			this.LL_OpenScript.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_OpenScript_LinkClicked);
			// 
			// LL_SaveScript
			// 
			this.LL_SaveScript.Location = new System.Drawing.Point(16, 40);
			this.LL_SaveScript.Name = "LL_SaveScript";
			this.LL_SaveScript.Size = new System.Drawing.Size(88, 16);
			this.LL_SaveScript.TabIndex = 2;
			this.LL_SaveScript.TabStop = true;
			this.LL_SaveScript.Text = "Save";
			this.LL_SaveScript.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_SaveScript_LinkClicked);
			// 
			// LL_ClearScript
			// 
			this.LL_ClearScript.Location = new System.Drawing.Point(120, 40);
			this.LL_ClearScript.Name = "LL_ClearScript";
			this.LL_ClearScript.Size = new System.Drawing.Size(80, 16);
			this.LL_ClearScript.TabIndex = 3;
			this.LL_ClearScript.TabStop = true;
			this.LL_ClearScript.Text = "Clear";
			this.LL_ClearScript.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_ClearScript_LinkClicked);
			// 
			// B_Submit
			// 
			this.B_Submit.Location = new System.Drawing.Point(24, 80);
			this.B_Submit.Name = "B_Submit";
			this.B_Submit.Size = new System.Drawing.Size(80, 24);
			this.B_Submit.TabIndex = 1;
			this.B_Submit.Text = "Submit";
			this.B_Submit.Click += new System.EventHandler(this.B_Submit_Click);
			// 
			// B_Pause
			// 
			this.B_Pause.Enabled = false;
			this.B_Pause.Location = new System.Drawing.Point(124, 80);
			this.B_Pause.Name = "B_Pause";
			this.B_Pause.Size = new System.Drawing.Size(80, 24);
			this.B_Pause.TabIndex = 2;
			this.B_Pause.Text = "Pause";
			this.B_Pause.Click += new System.EventHandler(this.B_Pause_Click);
			// 
			// TB_Input
			// 
			this.TB_Input.AcceptsReturn = true;
			this.TB_Input.AcceptsTab = true;
			this.TB_Input.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TB_Input.Multiline = true;
			this.TB_Input.Name = "TB_Input";
			this.TB_Input.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.TB_Input.TabIndex = 1;
			this.TB_Input.WordWrap = false;
			this.TB_Input.TextChanged += new System.EventHandler(this.TB_Input_TextChanged);
			// 
			// loggerViewer
			// 
			this.loggerViewer.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.loggerViewer.Name = "loggerViewer";
			this.loggerViewer.Size = new System.Drawing.Size(456, 215);
			this.loggerViewer.TabIndex = 2;
			// 
			// BatchJobControl
			// 
			this.Controls.Add(this.TB_Input);
			this.Controls.Add(this.loggerViewer);
			this.Controls.Add(this.P_Control);
			this.Name = "BatchJobControl";
			this.Size = new System.Drawing.Size(680, 648);
			this.GB_Script.ResumeLayout(false);
			this.P_Control.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Virtuals
		/// <summary>
		/// The job of the script; null when the script can't run (the reason is written to logger).
		/// </summary>
		protected virtual Job GetJob()
		{
			return null;
		}

		/// <summary>
		/// The file filter of the script's Open and Save dialogs.
		/// </summary>
		protected virtual string GetFilter()
		{
			return Constants.TextFilter;
		}
		#endregion

		#region Closing
		/// <summary>
		/// True when the control may close: no job runs, and an unsaved script may be dropped.
		/// </summary>
		public bool QueryClose()
		{
			if(job != null)
			{
				MessageBox.Show("A job is running. Wait until it finishes.", "Job running", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			return !modified || MessageBox.Show("The script has not been saved. Drop it?", "Unsaved script",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}
		#endregion

		#region Script
		private void TB_Input_TextChanged(object sender, EventArgs e)
		{
			// An emptied script counts as unmodified, so after Clear or New there is nothing to
			// ask about on close.
			modified = TB_Input.Text != "";
		}

		private void LL_NewScript_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if(!QueryClose())
				return;
			TB_Input.Clear();
			fileName = null;
		}

		private void LL_OpenScript_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if(!QueryClose())
				return;
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = GetFilter();
			if(dialog.ShowDialog() == DialogResult.OK)
			{
				// Assigning Text raises TextChanged, which sets modified to true, so the reset to
				// false must come after this line.
				TB_Input.Text = File.ReadAllText(dialog.FileName);
				fileName = dialog.FileName;
				modified = false;
			}
			dialog.Dispose();
		}

		private void LL_SaveScript_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = GetFilter();
			dialog.FileName = fileName;
			if(dialog.ShowDialog() == DialogResult.OK)
			{
				File.WriteAllText(dialog.FileName, TB_Input.Text);
				fileName = dialog.FileName;
				modified = false;
			}
			dialog.Dispose();
		}

		private void LL_ClearScript_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			TB_Input.Clear();
		}
		#endregion

		#region Running
		private void B_Submit_Click(object sender, EventArgs e)
		{
			Job j = GetJob();
			if(j == null)
				return;
			job = j;
			B_Submit.Enabled = false;
			B_Pause.Enabled = true;
			// The finally runs whether Start returns or throws, clearing job and paused and
			// putting Submit back on and Pause off, as at startup.
			try
			{
				j.Start(logger);
			}
			finally
			{
				job = null;
				paused = false;
				B_Pause.Text = "Pause";
				B_Pause.Enabled = false;
				B_Submit.Enabled = true;
			}
		}

		private void B_Pause_Click(object sender, EventArgs e)
		{
			if(job == null)
				return;
			if(paused)
				job.Resume();
			else
				job.Suspend();
			// The label follows the state: the first click suspends and relabels to Resume, and
			// the second resumes and relabels to Pause.
			paused = !paused;
			B_Pause.Text = paused ? "Resume" : "Pause";
		}
		#endregion
	}
}

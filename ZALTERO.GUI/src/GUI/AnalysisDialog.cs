using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.Projects;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Base of the dialogs that run an analysis: option pages in tabControl, whose controls are bound
	/// to the options "analysis.Name", and a log. Submit reads the options back, runs the job that
	/// GetJob makes, and closes the dialog with OK when the job has a result (a standalone dialog, which
	/// has no project, stays open).
	/// </summary>
	public class AnalysisDialog : Form
	{
		protected Project project;
		protected Options options;
		protected string analysis;
		private bool standalone;
		private bool bound = false;
		private Job job = null;
		private bool paused = false;
		private AnalysisResult result = null;

		protected System.Windows.Forms.TabControl tabControl;
		protected System.Windows.Forms.TabPage TP_First;
		protected LoggerViewer loggerViewer;
		protected Button B_Submit;
		protected Button B_Pause;
		protected Button B_Log;
		protected Button B_Close;
		protected LinkLabel LL_ToolTip;
		private ToolTip toolTip;
		private IContainer components;

		public AnalysisDialog()
		{
			InitializeComponent();
		}

		/// <param name="standalone">True for a dialog without a project: it stays open after a run.</param>
		public AnalysisDialog(Project project, Options options, string analysis, bool standalone) : this()
		{
			this.project = project;
			this.options = options;
			this.analysis = analysis;
			this.standalone = standalone;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.TP_First = new System.Windows.Forms.TabPage();
			this.loggerViewer = new ZALTERO.GUI.LoggerViewer();
			this.B_Submit = new System.Windows.Forms.Button();
			this.B_Pause = new System.Windows.Forms.Button();
			this.B_Log = new System.Windows.Forms.Button();
			this.B_Close = new System.Windows.Forms.Button();
			this.LL_ToolTip = new System.Windows.Forms.LinkLabel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.TP_First);
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(470, 320);
			this.tabControl.TabIndex = 0;
			// 
			// TP_First
			// 
			this.TP_First.Location = new System.Drawing.Point(4, 22);
			this.TP_First.Name = "TP_First";
			this.TP_First.Size = new System.Drawing.Size(462, 294);
			this.TP_First.TabIndex = 0;
			this.TP_First.Text = "General";
			// 
			// loggerViewer
			// 
			this.loggerViewer.Location = new System.Drawing.Point(8, 368);
			this.loggerViewer.Name = "loggerViewer";
			this.loggerViewer.Size = new System.Drawing.Size(470, 177);
			this.loggerViewer.TabIndex = 6;
			// 
			// B_Submit
			// 
			this.B_Submit.Location = new System.Drawing.Point(16, 336);
			this.B_Submit.Name = "B_Submit";
			this.B_Submit.Size = new System.Drawing.Size(90, 24);
			this.B_Submit.TabIndex = 1;
			this.B_Submit.Text = "Submit";
			this.B_Submit.Click += new System.EventHandler(this.B_Submit_Click);
			// 
			// B_Pause
			// 
			this.B_Pause.Enabled = false;
			this.B_Pause.Location = new System.Drawing.Point(136, 336);
			this.B_Pause.Name = "B_Pause";
			this.B_Pause.Size = new System.Drawing.Size(90, 24);
			this.B_Pause.TabIndex = 2;
			this.B_Pause.Text = "Pause";
			this.B_Pause.Click += new System.EventHandler(this.B_Pause_Click);
			// 
			// B_Log
			// 
			this.B_Log.Location = new System.Drawing.Point(256, 336);
			this.B_Log.Name = "B_Log";
			this.B_Log.Size = new System.Drawing.Size(90, 24);
			this.B_Log.TabIndex = 3;
			this.B_Log.Text = ">> Hide log";
			this.B_Log.Click += new System.EventHandler(this.B_Log_Click);
			// 
			// B_Close
			// 
			this.B_Close.Location = new System.Drawing.Point(376, 336);
			this.B_Close.Name = "B_Close";
			this.B_Close.Size = new System.Drawing.Size(90, 24);
			this.B_Close.TabIndex = 4;
			this.B_Close.Text = "Close";
			this.B_Close.Click += new System.EventHandler(this.B_Close_Click);
			// 
			// LL_ToolTip
			// 
			this.LL_ToolTip.Location = new System.Drawing.Point(376, 8);
			this.LL_ToolTip.Name = "LL_ToolTip";
			this.LL_ToolTip.Size = new System.Drawing.Size(96, 16);
			this.LL_ToolTip.TabIndex = 5;
			this.LL_ToolTip.TabStop = true;
			this.LL_ToolTip.Text = "Hide tooltips";
			this.LL_ToolTip.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.LL_ToolTip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_ToolTip_LinkClicked);
			// 
			// AnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 553);
			this.Controls.Add(this.LL_ToolTip);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.loggerViewer);
			this.Controls.Add(this.B_Submit);
			this.Controls.Add(this.B_Pause);
			this.Controls.Add(this.B_Log);
			this.Controls.Add(this.B_Close);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AnalysisDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The project the analysis runs on. A dialog that is shown again gets the current project here;
		/// its lists are filled again when it loads.
		/// </summary>
		public Project Project
		{
			get { return project; }
			set { project = value; }
		}

		/// <summary>
		/// The log of the last run.
		/// </summary>
		public TextData LogData
		{
			get { return loggerViewer.LogData; }
		}

		/// <summary>
		/// True when the user asks for the log to be kept in the project.
		/// </summary>
		public bool SaveLog
		{
			get { return loggerViewer.SaveLog; }
		}

		/// <summary>
		/// True when the last run gave a result.
		/// </summary>
		public bool ResultAvailable
		{
			get { return result != null && result.Count > 0; }
		}

		/// <summary>
		/// The result of the last run.
		/// </summary>
		public AnalysisResult Result
		{
			get { return result; }
		}

		/// <summary>
		/// True when the results are to be shown after the run.
		/// </summary>
		public virtual bool ViewResult
		{
			get { return false; }
		}

		/// <summary>
		/// The project folder the results go into.
		/// </summary>
		public virtual string ResultFolder
		{
			get { return null; }
		}
		#endregion

		#region Virtuals
		/// <summary>
		/// The job to run on Submit; null runs nothing.
		/// </summary>
		protected virtual Job GetJob()
		{
			return null;
		}

		/// <summary>
		/// Called on each load, after the options are shown in the controls.
		/// </summary>
		protected virtual void AfterFormLoaded()
		{
		}
		#endregion

		#region Loading
		protected override void OnLoad(EventArgs e)
		{
			if(options != null)
			{
				if(!bound)
				{
					options.Bind(analysis, UIFunctions.GetAllControls(this));
					foreach(OptionItem item in options.Values)
						if(item.Control != null && item.Control.FindForm() == this)
							toolTip.SetToolTip(item.Control, item.Description);
					bound = true;
				}
				else options.Fetch();
			}
			loggerViewer.Visible = B_Log.Text.IndexOf("Hide") >= 0;
			AfterFormLoaded();
			base.OnLoad(e);
		}

		private void LL_ToolTip_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			toolTip.Active = !toolTip.Active;
			LL_ToolTip.Text = toolTip.Active ? "Hide tooltips" : "Show tooltips";
		}

		private void ShowLog(bool show)
		{
			loggerViewer.Visible = show;
			B_Log.Text = show ? ">> Hide log" : ">> Show log";
			ClientSize = new Size(ClientSize.Width, show ? loggerViewer.Bottom + 8 : loggerViewer.Top);
		}

		private void B_Log_Click(object sender, EventArgs e)
		{
			ShowLog(!loggerViewer.Visible);
		}
		#endregion

		#region Running
		private void B_Submit_Click(object sender, EventArgs e)
		{
			if(options != null && !options.Update())
				return;
			result = null;
			Job j = GetJob();
			if(j == null)
				return;

			job = j;
			B_Submit.Enabled = false;
			B_Pause.Enabled = true;
			B_Close.Text = "Stop";
			ShowLog(true);
			try
			{
				result = j.Start(loggerViewer);
			}
			finally
			{
				job = null;
				paused = false;
				B_Pause.Text = "Pause";
				B_Pause.Enabled = false;
				B_Submit.Enabled = true;
				B_Close.Text = "Close";
			}
			if(ResultAvailable && !standalone)
				DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Suspends the running job, or resumes it.
		/// </summary>
		private void B_Pause_Click(object sender, EventArgs e)
		{
			if(job == null)
				return;
			if(paused)
				job.Resume();
			else
				job.Suspend();
			paused = !paused;
			B_Pause.Text = paused ? "Resume" : "Pause";
		}

		/// <summary>
		/// Stops the running job, or closes the dialog.
		/// </summary>
		private void B_Close_Click(object sender, EventArgs e)
		{
			if(job == null)
			{
				DialogResult = DialogResult.Cancel;
				return;
			}
			if(paused)
				B_Pause_Click(sender, e);
			loggerViewer.Stop();
		}

		/// <summary>
		/// The dialog stays open while a job runs.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if(job != null)
				e.Cancel = true;
			base.OnClosing(e);
		}
		#endregion
	}
}

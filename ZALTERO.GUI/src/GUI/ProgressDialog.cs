using System;
using System.Windows.Forms;
using ZALTERO.Projects;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Runs a handler on its argument as a Job as soon as it is shown, with a progress bar and a Stop
	/// button. It closes with OK when the job ends and with Cancel when it is stopped; the handler's
	/// return value is Result[0].
	/// </summary>
	public class ProgressDialog : Form
	{
		private Job job;
		private LoggerViewer loggerViewer;
		private Button B_Stop;

		public ProgressDialog(AnalysisHandler handler, object obj)
		{
			InitializeComponent();
			job = Job.New(handler, obj);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.loggerViewer = new ZALTERO.GUI.LoggerViewer();
			this.B_Stop = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// loggerViewer
			// 
			this.loggerViewer.Location = new System.Drawing.Point(8, 8);
			this.loggerViewer.Name = "loggerViewer";
			this.loggerViewer.Size = new System.Drawing.Size(384, 120);
			this.loggerViewer.TabIndex = 0;
			// 
			// B_Stop
			// 
			this.B_Stop.Location = new System.Drawing.Point(312, 136);
			this.B_Stop.Name = "B_Stop";
			this.B_Stop.Size = new System.Drawing.Size(80, 24);
			this.B_Stop.TabIndex = 1;
			this.B_Stop.Text = "Stop";
			this.B_Stop.Click += new System.EventHandler(this.B_Stop_Click);
			// 
			// ProgressDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(400, 168);
			this.ControlBox = false;
			this.Controls.Add(this.loggerViewer);
			this.Controls.Add(this.B_Stop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ProgressDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Progress";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// True when the job ended with a result.
		/// </summary>
		public bool ResultAvailable
		{
			get { return job.ResultAvailable; }
		}

		public AnalysisResult Result
		{
			get { return job.Result; }
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			job.Start(loggerViewer);
			DialogResult = loggerViewer.Stopped ? DialogResult.Cancel : DialogResult.OK;
		}

		private void B_Stop_Click(object sender, EventArgs e)
		{
			loggerViewer.Stop();
		}
	}
}

/*
 * Shows a log as text, a progress bar and a task label, and acts as an ILogger by forwarding every
 * member to an inner ViewLogger. That logger sends written text back through Append, which stores
 * it in a locked buffer and queues the text box update onto the UI thread. Progress and task
 * events are queued the same way. Reset clears both the buffer and the box. LogData reads the
 * buffer, so it also holds writes made before the control's handle existed, which the text box
 * never shows.
 */
using System;
using System.Text;
using System.Windows.Forms;
using ZALTERO.Collections;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A log shown in a control: the text, a progress bar and the task counter, with a check box that
	/// asks for the log to be kept. A job writes to it from its own thread; the writes reach the
	/// controls on the UI thread.
	/// </summary>
	public class LoggerViewer : UserControl, ILogger
	{
		private TextBox TB_Log;
		private Panel P_Status;
		private Label L_Task;
		private ProgressBar PB_Progress;
		private CheckBox KB_SaveLog;

		/// <summary>
		/// Created in the constructor; every ILogger call passes through it.
		/// </summary>
		private ViewLogger logger;
		/// <summary>
		/// Shared between the writing thread and the UI thread, so every access to it locks it.
		/// </summary>
		private StringBuilder text = new StringBuilder();

		public LoggerViewer()
		{
			InitializeComponent();
			logger = new ViewLogger(this);
			logger.ProgressChanged += new ProgressChangedHandler(this.logger_ProgressChanged);
			logger.TaskChanged += new TaskChangedHandler(this.logger_TaskChanged);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.TB_Log = new System.Windows.Forms.TextBox();
			this.P_Status = new System.Windows.Forms.Panel();
			this.L_Task = new System.Windows.Forms.Label();
			this.PB_Progress = new System.Windows.Forms.ProgressBar();
			this.KB_SaveLog = new System.Windows.Forms.CheckBox();
			this.P_Status.SuspendLayout();
			this.SuspendLayout();
			// 
			// TB_Log
			// 
			this.TB_Log.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TB_Log.Multiline = true;
			this.TB_Log.Name = "TB_Log";
			this.TB_Log.ReadOnly = true;
			this.TB_Log.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.TB_Log.WordWrap = false;
			// 
			// P_Status
			// 
			this.P_Status.Controls.Add(this.L_Task);
			this.P_Status.Controls.Add(this.PB_Progress);
			this.P_Status.Controls.Add(this.KB_SaveLog);
			this.P_Status.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.P_Status.Name = "P_Status";
			this.P_Status.Size = new System.Drawing.Size(470, 24);
			// 
			// L_Task
			// 
			this.L_Task.Location = new System.Drawing.Point(0, 5);
			this.L_Task.Name = "L_Task";
			this.L_Task.Size = new System.Drawing.Size(96, 16);
			// 
			// PB_Progress
			// 
			this.PB_Progress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.PB_Progress.Location = new System.Drawing.Point(100, 4);
			this.PB_Progress.Name = "PB_Progress";
			this.PB_Progress.Size = new System.Drawing.Size(270, 16);
			// 
			// KB_SaveLog
			// 
			this.KB_SaveLog.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.KB_SaveLog.Location = new System.Drawing.Point(380, 2);
			this.KB_SaveLog.Name = "KB_SaveLog";
			this.KB_SaveLog.Size = new System.Drawing.Size(90, 20);
			this.KB_SaveLog.Text = "Save log";
			// 
			// LoggerViewer
			// 
			this.Controls.Add(this.TB_Log);
			this.Controls.Add(this.P_Status);
			this.Name = "LoggerViewer";
			this.Size = new System.Drawing.Size(470, 177);
			this.P_Status.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Log
		/// <summary>
		/// The lines written since the last reset.
		/// </summary>
		public TextData LogData
		{
			get
			{
				lock(text)
					return new TextData(text.ToString().TrimEnd('\r', '\n').Replace("\r\n", "\n").Split('\n'));
			}
		}

		/// <summary>
		/// True when the user asks for the log to be kept.
		/// </summary>
		public bool SaveLog
		{
			get { return KB_SaveLog.Checked; }
		}

		/// <summary>
		/// Appends to the buffer first. Then, once the handle exists, it queues the text to the box
		/// after the two Replace calls turn any mix into CRLF: "a\nb" and "a\r\nb" both become
		/// "a\r\nb", with no doubled carriage return.
		/// </summary>
		private void Append(string log)
		{
			lock(text)
				text.Append(log);
			// Every change goes through the message queue, so the text keeps the order of the writes
			// from both threads.
			if(IsHandleCreated)
				BeginInvoke(new AppendHandler(TB_Log.AppendText), new object[] { log.Replace("\r\n", "\n").Replace("\n", "\r\n") });
		}

		private void Clear()
		{
			// Setting Length to 0 empties the buffer in place, so the object used as the lock
			// stays the same.
			lock(text)
				text.Length = 0;
			if(IsHandleCreated)
				BeginInvoke(new MethodInvoker(TB_Log.Clear));
		}

		private delegate void AppendHandler(string log);

		private void logger_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Clamped to the bar's 0 to 100 range, so 150 shows as 100 and -5 as 0.
			if(IsHandleCreated)
				BeginInvoke(new MethodInvoker(delegate { PB_Progress.Value = Math.Max(0, Math.Min(100, e.Progress)); }));
		}

		private void logger_TaskChanged(object sender, TaskChangedEventArgs e)
		{
			if(IsHandleCreated)
				BeginInvoke(new MethodInvoker(delegate { L_Task.Text = "Task " + e.Current + " of " + e.Total; }));
		}
		#endregion

		#region ILogger
		public void StartJob() { logger.StartJob(); }
		public void FinishJob() { logger.FinishJob(); }
		public void Write(string log, bool addTimeLabel) { logger.Write(log, addTimeLabel); }
		public void WriteLine(string log, bool addTimeLabel) { logger.WriteLine(log, addTimeLabel); }
		public void WriteLine(string log) { logger.WriteLine(log); }
		public void SetTask(int taskIndex, int totalTask) { logger.SetTask(taskIndex, totalTask); }
		public void SetProgress(int percent) { logger.SetProgress(percent); }
		public int CurrentProgress { get { return logger.CurrentProgress; } }
		public void Reset() { logger.Reset(); }
		public void Stop() { logger.Stop(); }
		public bool Silent { get { return logger.Silent; } set { logger.Silent = value; } }
		public bool Stopped { get { return logger.Stopped; } }
		/// <summary>
		/// Implemented explicitly, so Enabled is reachable only through an ILogger reference.
		/// </summary>
		bool ILogger.Enabled { get { return logger.Enabled; } set { logger.Enabled = value; } }
		public bool CanStop { get { return logger.CanStop; } set { logger.CanStop = value; } }
		public event LoggerCanStopChangedEventHandler CanStopChanged
		{
			add { logger.CanStopChanged += value; }
			remove { logger.CanStopChanged -= value; }
		}
		public event ProgressChangedHandler ProgressChanged
		{
			add { logger.ProgressChanged += value; }
			remove { logger.ProgressChanged -= value; }
		}
		public event TaskChangedHandler TaskChanged
		{
			add { logger.TaskChanged += value; }
			remove { logger.TaskChanged -= value; }
		}
		#endregion

		#region ViewLogger
		/// <summary>
		/// The Logger that writes into the viewer.
		/// </summary>
		private class ViewLogger : Logger
		{
			private LoggerViewer viewer;

			public ViewLogger(LoggerViewer viewer)
			{
				this.viewer = viewer;
			}

			/// <summary>
			/// Text is passed to the viewer only while silent is false.
			/// </summary>
			protected override void Write(string log)
			{
				if(!silent)
					viewer.Append(log);
			}

			public override void Reset()
			{
				// The base state is reset before the viewer's buffer and text box are emptied.
				base.Reset();
				viewer.Clear();
			}
		}
		#endregion
	}
}

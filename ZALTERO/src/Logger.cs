/*
 * Provides the shared message and progress channel for long jobs. A caller runs StartJob, reports
 * with WriteLine, SetProgress and SetTask, may be cancelled through Stop, and ends with FinishJob,
 * which prints the elapsed time. Subclasses supply only Write(string) and may override progress
 * handling, while listeners receive ProgressChanged, TaskChanged and CanStopChanged events. Two
 * built-in loggers are created on first use: Debug writes to the console and Empty discards text.
 */
namespace ZALTERO
{
	using System;

	/// <summary>
	/// This class provides an abstraction of the informational output and progress feedback.
	/// <para>It can output to a variety types of mediua, such as GUI interfaces, console, file.</para>
	/// </summary>
	public abstract class Logger : ILogger
	{
		#region Static Part
		/// <summary>
		/// Created by the Debug and Empty getters on first read, then reused.
		/// </summary>
		private static ILogger debugLogger = null;
		private static ILogger emptyLogger = null;

		public static ILogger Debug
		{
			get
			{
				if(debugLogger == null)
					debugLogger = new DebugLoggerClass();
				return debugLogger;
			}
		}

		public static ILogger Empty
		{
			get
			{
				if(emptyLogger == null)
					emptyLogger = new EmptyLoggerClass();
				return emptyLogger;
			}
		}
		#endregion Static Part

		#region Instance Part
		#region Properties (commonly used)
		/// <summary>
		/// Highest percent reported since the last Reset; SetProgress compares against it to drop
		/// repeats.
		/// </summary>
		protected int lastPercent = 0;
		/// <summary>
		/// volatile, so a worker thread polling Stopped sees a Stop call made on another thread
		/// without locking.
		/// </summary>
		protected volatile bool stopped = false;
		protected volatile bool silent = false;
		protected volatile bool enabled = true;
		protected volatile bool canStop = true;
		#endregion Properties (commonly used for subclasses)


		#region StartJob()
		protected DateTime begin;
		public virtual void StartJob()
		{
			// Clears the stop state and progress before timing starts, so begin and the start line
			// belong to the new job.
			this.Reset();
			this.begin = DateTime.Now;
			// Start job here~
			this.WriteLine("Task started at " + this.begin.ToString());
		}
		#endregion StartJob()

		#region SetTask(int current, int total)
		public virtual void SetTask(int current, int total)
		{
			// Overriden methods should shut down when enabled is false
			if((this.enabled) && (this.TaskChanged != null))
				this.TaskChanged(this, new TaskChangedEventArgs(current, total));
		}
		#endregion SetTask(int current, int total)

		#region Reset()
		public virtual void Reset()
		{
			this.stopped = false;
			this.canStop = true;
			// SetProgress(0) has to run before lastPercent is zeroed. In the other order, 0 would
			// equal lastPercent and no zero event would be raised.
			this.SetProgress(0);
			this.lastPercent = 0;
		}
		#endregion Reset()

		#region FinishJob()
		public virtual void FinishJob()
		{
			// Finish job here~
			DateTime end = DateTime.Now;
			// Example: a run of 1 hour, 0 minutes and 5 seconds gives "Task finished in 1 hours 5
			// seconds.". Zero days, hours and minutes are left out, while seconds always appear.
			// After Stop the text begins with "Task canceled after running ".
			TimeSpan dur = end - this.begin;
			
			string label = "Task finished in ";
			
			if(this.stopped)
				label = "Task canceled after running ";
			
			if(dur.Days>0)
				label += dur.Days + " days ";
			if(dur.Hours>0)
				label += dur.Hours + " hours ";
			if(dur.Minutes>0)
				label += dur.Minutes + " minutes ";
			label += dur.Seconds + " seconds.";
			
			// in case slient
			bool oldFlag = this.silent;
			// Cleared only for this call and restored after it, so the flag the caller set
			// survives FinishJob.
			this.silent = false;
			// The task can stop after it is finished
			this.WriteLine(label, true);	// Call write to send the information
			this.silent = oldFlag;
		}
		#endregion FinishJob()

		#region Write(string log, bool addTimeLabel)
		/// <summary>
		/// Writes nothing while disabled. With addTimeLabel, the text is prefixed with "[", the
		/// short local time and "]:".
		/// </summary>
		public void Write(string log, bool addTimeLabel)
		{
			if(!this.enabled)
				return;
			if(!addTimeLabel)
				this.Write(log);
			else
				this.Write("[" + DateTime.Now.ToShortTimeString() + "]:" + log);
		}
		#endregion Write(string log, bool addTimeLabel)

		#region WriteLine(string log, bool addTimeLabel)
		public virtual void WriteLine(string log, bool addTimeLabel)
		{
			this.Write(log + Constants.NewLine, addTimeLabel);
		}
		#endregion WriteLine(string log, bool addTimeLabel)

		#region WriteLine(string log)
		/// <summary>
		/// This overload always adds the time label.
		/// </summary>
		public virtual void WriteLine(string log)
		{
			this.Write(log + Constants.NewLine, true);
		}
		#endregion WriteLine(string log)

		#region CurrentProgress
		public int CurrentProgress
		{
			get
			{
				return this.lastPercent;
			}
		}
		#endregion CurrentProgress

		#region SetProgress(int percent)
		public virtual void SetProgress(int percent)
		{
			if(!this.enabled)
				return;
			if(this.silent)
				return;
			// Drops repeats. A lower value still raises the event, but lastPercent only rises:
			// after 40, a call with 30 fires an event for 30 and keeps 40, so a later 40 is
			// dropped.
			if(percent==this.lastPercent)
				return;
			if(percent > this.lastPercent)
				this.lastPercent = percent;
			if(this.ProgressChanged != null)
				this.ProgressChanged(this, new ProgressChangedEventArgs(percent));
		}
		#endregion SetProgress(int percent)

		#region Stop
		public virtual bool Stopped
		{
			get
			{
				return this.stopped;
			}
		}

		/// <summary>
		/// Ignored while canStop is false. The job learns of a stop only by reading Stopped.
		/// </summary>
		public void Stop()
		{
			if(this.canStop)
				this.stopped = true;
		}
		#endregion Stop

		#region Silent
		public bool Silent
		{
			get
			{
				return this.silent;
			}
			set
			{
				this.silent = value;
			}
		}
		#endregion Silent

		#region Enabled
		public virtual bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}
		#endregion Enabled

		#region CanStop
		public virtual bool CanStop
		{
			get
			{
				return this.canStop;
			}
			set
			{
				// Raises CanStopChanged on every set, even when the value is unchanged.
				this.canStop = value;
				if(this.CanStopChanged != null)
					this.CanStopChanged(this, new LoggerCanStopChangedEventArgs(value));
			}
		}
		public event LoggerCanStopChangedEventHandler CanStopChanged;
		#endregion CanStop

		#region ProgressChanged Event
		public event ProgressChangedHandler ProgressChanged;
		#endregion ProgressChanged Event
		
		#region TaskChanged Event
		public event TaskChangedHandler TaskChanged;
		#endregion TaskChanged Event

		#region Write(string log) - added by subclasses
		protected abstract void Write(string log);
		#endregion Write(string log) - added by subclasses

		#endregion Instance Part

		#region Debug
		private class DebugLoggerClass : Logger
		{
			protected override void Write(string log)
			{
				if(this.enabled)
					Console.Write(log);
			}
			private string buf = "";
			#region SetProgress(int percent)
			/// <summary>
			/// Ignores enabled and silent. Each new percent backspaces over the previous text:
			/// after "40%", a call with 50 writes three backspaces and then "50%". Reaching 100
			/// ends the console line, and a lower percent forgets the old text. 0 prints nothing
			/// and leaves lastPercent unchanged.
			/// </summary>
			public override void SetProgress(int percent)
			{
				// Do not print the same information over and over
				if(percent==this.lastPercent)
					return;
				// Reset the last percent when new job started
				if(percent<this.lastPercent)
					this.buf = "";
				if(percent==0)
					return;
				string s = percent + "%";
				s = new string('\b', this.buf.Length) + s;
				Console.Write(s);
				this.buf = s;
				if(percent==100)
				{
					this.buf = "";
					Console.WriteLine("");
				}
				this.lastPercent = percent;
			}

			#endregion SetProgress(int percent)
		}
		#endregion Debug

		#region Empty
		private class EmptyLoggerClass : Logger
		{
			protected override void Write(string log){}
		}
		#endregion Empty

	}

	#region class ProgressChangedEventArgs
	/// <summary>
	/// Provides data for the <see cref="Logger.ProgressChanged" /> Event.
	/// </summary>
	public class ProgressChangedEventArgs : EventArgs
	{
		private int val;
		public ProgressChangedEventArgs(int val)
		{
			this.val = val;
		}
		/// <summary>
		/// Example: 150 reads as 100 and -5 as 0.
		/// </summary>
		public int Progress
		{
			get
			{
				// correct range
				return Math.Max(0, Math.Min(this.val, 100));
			}
		}
	}
	#endregion class ProgressChangedEventArgs

	#region class TaskChangedEventArgs
	/// <summary>
	/// Carries the current and total counts given to SetTask, unchanged.
	/// </summary>
	public class TaskChangedEventArgs : EventArgs
	{
		private int total;
		private int current;
		public TaskChangedEventArgs(int current, int total)
		{
			this.current = current;
			this.total = total;
		}
		public int Total
		{
			get
			{
				return this.total;
			}
		}
		public int Current
		{
			get
			{
				return this.current;
			}
		}
	}
	#endregion class TaskChangedEventArgs

	#region class LoggerCanStopChangedEventArgs
	public class LoggerCanStopChangedEventArgs : EventArgs
	{
		protected bool canStop;
		public LoggerCanStopChangedEventArgs(bool canStop)
		{
			this.canStop = canStop;
		}
		public bool CanStop
		{
			get
			{
				return this.canStop;
			}
		}
	}
	#endregion class LoggerCanStopChangedEventArgs
}

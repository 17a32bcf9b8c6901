using System.Windows.Forms;

namespace ZALTERO
{
	#region New Delegates
	/// <summary>
	/// Logger CanStop Changed Event
	/// </summary>
	public delegate void LoggerCanStopChangedEventHandler(object source, LoggerCanStopChangedEventArgs e);
	#endregion

	/// <summary>
	/// Interface to control progress, write logger etc. Logger may be defined and used
	/// by any method that include significant amounts of processing. Defining these interface 
	/// will enable user to control process by this logger. 
	/// 
	/// [Note]
	/// Do not confuse complexities with tasks, it is just for display. 
	/// In other words, you never know how much much computing power is used
	/// by particular segment. you have to partition the entire process into number of
	/// tasks, and provide progress bar that represents progress for each tasks.
	/// </summary>
	public interface ILogger
	{
		/// <summary>
		/// Signal the beginning of the job. This function will clear the string displa
		/// </summary>
        void StartJob();

		/// <summary>
		/// Signal the end of the job. This function will initialize the progress bar
		/// </summary>
        void FinishJob();
		
		/// <summary>
		/// Writes a string
		/// </summary>
		/// <param name="log">The string to write</param>
        void Write(string log, bool addTimeLabel);
		/// <summary>
		/// Writes a string with '\n'
		/// </summary>
		/// <param name="log">The string to write</param>
        void WriteLine(string log, bool addTimeLabel);

		/// <summary>
		/// Overload that takes no time-label flag.
		/// </summary>
		void WriteLine(string log);
		/// <summary>
		/// Sets the progress information
		/// </summary>
		/// <param name="taskIndex">The current task No</param>
		/// <param name="totalTask">The total Count of task</param>
        void SetTask(int taskIndex, int totalTask);

		/// <summary>
		/// Sets the progress with velocity
		/// </summary>
		/// <param name="percent">Sets the progress to the given percentage (0 - 100)</param>
        void SetProgress(int percent);
        /// <summary>
        /// Last percentage set through SetProgress, expected to be in the range 0 to 100.
        /// </summary>
        int CurrentProgress
        {
            get;
        }
        
		/// <summary>
		/// Reset all content 
		/// </summary>
        void Reset();

		/// <summary>
		/// stop Job
		/// </summary>
		void Stop();
		/// <summary>
		/// Set or get info whether log is shown on Logger. True if hidden.
		/// </summary>
		bool Silent{get;set;}
		/// <summary>
		/// Set or get info whether Analysis is stopped without finishing. 
		/// </summary>
		bool Stopped{get;}
		/// <summary>
		/// Set or get info whether Ljogger is available.
		/// </summary>
		bool Enabled {get;set;}

		/// <summary>
		/// Set or get if the jog can be stooped. 
		/// </summary>
		bool CanStop{get;set;}

		/// <summary>
		/// Event Raised when the logger work state is changed.
		/// </summary>
		event LoggerCanStopChangedEventHandler CanStopChanged;
		/// <summary>
		/// Event raised when the progress bar should be updated.
		/// </summary>
		event ProgressChangedHandler ProgressChanged;
		/// <summary>
		/// Event raised when the task information should be updated.
		/// </summary>
		event TaskChangedHandler TaskChanged;
	}
}

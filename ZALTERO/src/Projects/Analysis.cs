using System;
using System.Windows.Forms;
using ZALTERO.Collections;

namespace ZALTERO.Projects
{
	#region New Define Delegate
	/// <summary>
	/// Generic delegate 
	/// </summary>
	public delegate object AnalysisHandler(ILogger logger, object obj);

	public delegate void JobStartedEventHandler(object source, JobStartedEventArgs e);

	public delegate void JobFinishedEventHandler(object source, JobFinishedEventArgs e);
	#endregion

	/// <summary>
	/// Analysis that runs with input and options
	/// </summary>
	public interface IAnalysis
	{
		/// <summary>
		/// Must be called before DoJob, which reads the input and options stored here.
		/// </summary>
		void SetContext(object input, Dictionary dic);
		Dictionary Options{get;}
		string Type{get;}
		/// <summary>
		/// Reports progress through logger and should honour logger.Stopped.
		/// </summary>
		AnalysisResult DoJob(ILogger logger);
	}

	/// <summary>
	/// Inputs and parameters of a series of analyses
	/// </summary>
	public interface IAnalysisContext
	{
		int Count{get;}
		Dictionary GetParameters(int index);
		object GetInput(int index);
		/// <summary>
		/// index matches the index used with GetInput and GetParameters.
		/// </summary>
		void ProcessResult(AnalysisResult result, int index);
	}

	/// <summary>
	/// Job that can be started with a logger
	/// </summary>
	public interface IJob
	{
		AnalysisResult Start(ILogger logger);
	}
}

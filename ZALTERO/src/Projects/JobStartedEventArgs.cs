/*
 * Event arguments that pass the logger of a starting job to its handlers.
 */
using System;


namespace ZALTERO.Projects
{
	// job event
	public class JobStartedEventArgs : System.EventArgs
	{
		protected ILogger logger;

		public JobStartedEventArgs(ILogger logger)
		{
			this.logger = logger;
		}

		public ILogger Logger { get { return logger; } }
	}
}

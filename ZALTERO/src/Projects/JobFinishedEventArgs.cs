/*
 * Carries what a finished job reports to its Finished handlers: whether the logger had been
 * stopped, whether an exception was caught, that exception's message, and the result at that
 * moment; all values are fixed by the constructor.
 */
using System;

namespace ZALTERO.Projects
{
    public class JobFinishedEventArgs : EventArgs
    {
        private bool canceled;
        private bool errorOccured;
        private string errorMessage;
        private AnalysisResult result;

        public JobFinishedEventArgs(bool canceled, bool errorOccured, string errorMessage, AnalysisResult result)
        {
            this.canceled = canceled;
            this.errorOccured = errorOccured;
            this.errorMessage = errorMessage;
            this.result = result;
        }

        public bool Canceled
        {
            get { return canceled; }
        }

        public bool ErrorOccured
        {
            get { return errorOccured; }
        }

        /// <summary>
        /// Null unless an exception other than a thread abort ended the job.
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        public AnalysisResult Result
        {
            get { return result; }
        }

    }

}

/*
 * Runs an analysis on a background thread while a second watcher thread polls the logger's Stopped
 * flag and aborts the analysis once it turns true. Start hands the logger to StartJob, which
 * launches both threads, then blocks the caller until both have ended and returns Result.
 * DoJobWrapper raises Started, runs the subclass's DoJob, and raises Finished from a finally block
 * with the stop flag, error state, message and result. The New factories choose among three
 * private subclasses: a delegate call, a single IAnalysis run, or one IAnalysis run per input of
 * an IAnalysisContext.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using ZALTERO.Collections;

namespace ZALTERO.Projects
{
    /// <summary>
    /// Subclasses supply DoJob and Result; logger is assigned only in StartJob, so DoJob, the
    /// events and the watcher all depend on Start having been called first.
    /// </summary>
    public abstract class Job : IJob
    {
        protected ILogger logger;
        /// <summary>
        /// Both threads are created anew by each call to StartJob; Suspend and Resume throw a
        /// NullReferenceException before the first Start because analysisThread is still null.
        /// </summary>
        private Thread analysisThread, watchThread;
        /// <summary>
        /// Set by DoJobWrapper when DoJob throws anything other than ThreadAbortException, and
        /// passed on to Finished handlers.
        /// </summary>
        protected bool errorOccured = false;

        public abstract AnalysisResult Result { get; }
        protected abstract void DoJob();

        protected Job() { }

        /// <summary>
        /// The Synchronized accessors lock on this instance, so concurrent subscribes and
        /// unsubscribes on the two events are serialized.
        /// </summary>
        private event JobFinishedEventHandler jfeh;

        /// <summary>
        /// This event will be fired when the job has been done
        /// </summary>
        public event JobFinishedEventHandler Finished
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                jfeh += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                jfeh -= value;
            }
        }

        private event JobStartedEventHandler jseh;

        /// <summary>
        /// This event will be fired when the job just start
        /// </summary>
        public event JobStartedEventHandler Started
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                jseh += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                jseh -= value;
            }
        }

        //call from the thread have to handle all unhandled exceptios
        /// <summary>
        /// A wrapper of DoJob() which will catches all possible exceptions, and logs the error
        /// </summary>
        private void DoJobWrapper()
        {
            // Stays null on success or cancellation, so Finished handlers see a message only after
            // a caught exception.
            string errorMessage = null;
            try
            {
                // Started is raised on the analysis thread itself, before DoJob, and receives the
                // logger through its arguments.
                if (jseh != null)
                {
                    JobStartedEventArgs dia = new JobStartedEventArgs(logger);
                    jseh(this, dia);
                }
                DoJob();
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                logger.WriteLine("Error occured: " + ex.Message);
                errorOccured = true;
                errorMessage = ex.Message;
                // After an error there is nothing left for the watcher to cancel, so it is stopped
                // at once instead of waiting for its next poll.
                watchThread.Abort();
            }
            finally
            {
                // Because this runs in finally, Finished fires after success, a caught error, or
                // an abort from the watcher; Canceled is read from logger.Stopped at this moment.
                if (jfeh != null)
                {
                    JobFinishedEventArgs dia = new JobFinishedEventArgs(logger.Stopped, errorOccured, errorMessage, Result);
                    jfeh(this, dia);
                }
            }
        }

        /// <summary>
        /// A wrapper to watch the ILogger.Stopped, and abort the thread when the ILogger.Stopped is true
        /// </summary>
        private void WatcherWrapper()
        {
            try
            {
                // Polls every 100 ms, so a stop request can take up to about that long to abort
                // the analysis.
                while (analysisThread.IsAlive)
                {
                    if (logger.Stopped)
                    {
                        analysisThread.Abort();
                        break;
                    }
                    Thread.Sleep(100);
                }
            }
            catch (ThreadAbortException) { }
        }

        public bool ResultAvailable
        {
            get
            {
                AnalysisResult ar = this.Result;
                // A result counts as available only when it is non-null and holds at least one
                // item; an empty result gives false.
                return (ar == null) ? false : (ar.Count > 0);
            }
        }

        public void Suspend()
        {
            analysisThread.Suspend();
        }

        public void Resume()
        {
            analysisThread.Resume();
        }

        public static Job New(AnalysisHandler ah)
        {
            return new AnalysisDelegateWrapper(ah);
        }

        public static Job New(AnalysisHandler ah, object obj)
        {
            return new AnalysisDelegateWrapper(ah, obj);
        }

        public static Job New(IAnalysis ia)
        {
            return new AnalysisWrapper(ia);
        }

        /// <summary>
        /// Passing a context selects the per-input runner instead of the single-run
        /// AnalysisWrapper.
        /// </summary>
        public static Job New(IAnalysis ia, IAnalysisContext iac)
        {
            return new MultiAnalysisWrapper(ia, iac);
        }

        private class AnalysisDelegateWrapper : Job
        {
            private AnalysisHandler ah;
            private AnalysisResult result;
            private object obj;

            public AnalysisDelegateWrapper(AnalysisHandler ah)
            {
                this.ah = ah;
                this.obj = null;
            }

            public AnalysisDelegateWrapper(AnalysisHandler ah, object obj)
            {
                this.ah = ah;
                this.obj = obj;
            }

            protected override void DoJob()
            {
                logger.CanStop = true;
                // Whatever the delegate returns is wrapped in a new AnalysisResult; unlike the
                // other wrappers, CanStop is left true afterwards.
                object o = ah(logger, obj);
                result = new AnalysisResult(o);
            }

            public override AnalysisResult Result
            {
                get
                {
                    return result;
                }
            }

        }

        private class AnalysisWrapper : Job
        {
            private IAnalysis ia;
            private AnalysisResult result;

            public AnalysisWrapper(IAnalysis ia)
            {
                this.ia = ia;
            }

            protected override void DoJob()
            {
                try
                {
                    logger.CanStop = true;
                    // The options are written with Constants.Comma between entries and "=" between
                    // key and value before the analysis starts.
                    logger.WriteLine("Options you used:\r\n" + ia.Options.ToString(Constants.Comma, "="), false);
                    result = ia.DoJob(logger);
                }
                catch (ThreadAbortException) { }
                finally
                {
                    // Clearing CanStop in finally means it is reset whether the analysis returns,
                    // throws or is aborted.
                    logger.CanStop = false;
                }
            }

            public override AnalysisResult Result
            {
                get
                {
                    return result;
                }
            }
        }

        private class MultiAnalysisWrapper : Job
        {
            private IAnalysis ia;
            private IAnalysisContext iac;
            private AnalysisResult result;

            public MultiAnalysisWrapper(IAnalysis ia, IAnalysisContext iac)
            {
                this.ia = ia;
                this.iac = iac;
            }

            protected override void DoJob()
            {
                // Each run starts from an empty combined result that gains one entry per input
                // that completes.
                result = new AnalysisResult();
                for (int i = 0; i < (iac.Count); i++)
                {
                    // Errors are caught per input, so a failure on one input is logged and the
                    // loop moves on; a ThreadAbortException is rethrown by the runtime after its
                    // catch, which ends the loop.
                    try
                    {
                        // Task numbers are 1-based: with three inputs the second iteration reports
                        // task 2 of 3.
                        logger.SetTask(i + 1, iac.Count);

                        object input = iac.GetInput(i); //each run
                        Dictionary parameters = iac.GetParameters(i); //each run

                        logger.WriteLine("_____________________________________________", false);
                        logger.WriteLine("", false);
                        if (parameters != null)
                            logger.WriteLine("Options you used:\r\n" + parameters.ToString(Constants.NewLine, "="), false);
                        logger.WriteLine("Begin Data #" + (i + 1));

                        // The context must be set before DoJob; ProcessResult sees each result
                        // with its index before it joins the combined result.
                        ia.SetContext(input, parameters);
                        logger.CanStop = true;
                        AnalysisResult ar = ia.DoJob(logger);
                        logger.CanStop = false;
                        iac.ProcessResult(ar, i);
                        result.Add(ar);
                        logger.WriteLine("End   Data #" + (i + 1));
                    }

                    catch (ThreadAbortException) { }


                    catch (Exception ex)
                    {
                        logger.WriteLine("Error occured when analyzing data #" + (i + 1) + "\nExtra info:" + ex.Message);
                    }
                }
            }

            public override AnalysisResult Result
            {
                get
                {
                    return result;
                }
            }
        }

        private void StartJob(ILogger logger)
        {
            // Stored in the shared field so the wrapper, the watcher and the subclasses all use
            // the same logger.
            this.logger = logger;

            analysisThread = new Thread(new ThreadStart(DoJobWrapper));
            // Background threads do not keep the process alive if the application exits during a
            // run.
            analysisThread.IsBackground = true;
            analysisThread.Priority = ThreadPriority.Highest;
            analysisThread.Name = "Analysis";

            // Created before analysisThread starts, so an analysis that fails at once can abort
            // it; started only after, because the watcher loop reads analysisThread.IsAlive,
            // which is false before Start.
            watchThread = new Thread(new ThreadStart(WatcherWrapper));
            watchThread.IsBackground = true;
            watchThread.Name = "Watcher";

            analysisThread.Start();
            watchThread.Start();
        }

        public AnalysisResult Start(ILogger logger)
        {
            // logger.StartJob precedes the threads, and FinishJob below runs only after both have
            // exited.
            logger.StartJob();
            StartJob(logger);


            // Blocks the caller until the watcher and the analysis thread exit, pumping Windows messages every 10 ms so
            // the window stays responsive and the user can press stop. The watcher exits when the
            // analysis thread ends, after aborting it, or when DoJobWrapper aborts it after an
            // error.
            while (watchThread.IsAlive || analysisThread.IsAlive)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }

            logger.FinishJob();

            // May be null if DoJob threw before assigning its result, for example when
            // IAnalysis.DoJob fails inside AnalysisWrapper.
            return Result;
        }
    }
}

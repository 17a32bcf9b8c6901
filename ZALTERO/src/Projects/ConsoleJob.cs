/*
 * Runs an external console program with redirected streams, writes semicolon-separated input lines
 * to its standard input, and passes each standard output line to a logger until the process exits
 * or the logger reports a stop. Start is the entry point: StartJob stores the logger, runs the
 * PrepareInput hook, creates an empty AnalysisResult and launches the process through InitProcess,
 * after which Start polls the output. After a normal exit the rest of the output is logged and the
 * ParseResult hook fills the result. Once the process has started, Finished is raised whether the
 * run ends normally, is stopped or fails.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.IO;

namespace ZALTERO.Projects
{
    /// <summary>
    /// 处理控制台输出任务。
    /// </summary>
    public class ConsoleJob: IJob
    {
        /// <summary>
        /// Set by InitProcess, so ExitCode can only be read after Start has launched the process
        /// and it has exited.
        /// </summary>
        protected Process process;
        /// <summary>
        /// The text is split at ';' and each piece is written to the program as its own input line.
        /// </summary>
        protected string inputString;
        protected string arguments;
        protected ILogger logger;
        protected string exePath;
        protected AnalysisResult result;
        /// <summary>
        /// Set only by the catch in Start; it also makes Start skip the final read and ParseResult.
        /// </summary>
        protected bool errorOccured;
        protected string errorMessage;

        /// <summary>
        /// 分析完毕时发生。
        /// </summary>
        public event JobFinishedEventHandler Finished;

        /// <summary>
        /// Leaves every field unset, so a subclass must assign exePath, arguments and inputString
        /// before Start is called.
        /// </summary>
        protected ConsoleJob()
        {
        }

        /// <summary>
        /// 新建一个Job。
        /// </summary>
        /// <param name="exePath"></param>
        /// <param name="inputString"></param>
        /// <param name="arguments"></param>
        public ConsoleJob(string exePath,string inputString,string arguments)
        {
            this.exePath = exePath;
            this.arguments = arguments;
            this.inputString = inputString;
        }

        /// <summary>
        /// 得到程序的返回值。
        /// </summary>
        public int ExitCode
        {
            get
            {
                return process.ExitCode;
            }
        }

        /// <summary>
        /// 得到分析结果。
        /// </summary>
        public AnalysisResult Result
        {
            get
            {
                return result;
            }
        }

        protected virtual void ProcessLog(ILogger logger,string log)
        {
            logger.WriteLine(log,false);
        }

        /// <summary>
        /// Runs before the process is created, so an override can still change inputString or
        /// arguments.
        /// </summary>
        protected virtual void PrepareInput()
        {
        }

        /// <summary>
        /// Called only after the process has exited, the run was not stopped and no error occurred,
        /// once the remaining output has been logged; overrides fill result here.
        /// </summary>
        protected virtual void ParseResult()
        {
        }

        /// <summary>
        /// 初始化程序。
        /// </summary>
        private void InitProcess(ILogger logger)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(exePath);
            startInfo.Arguments = arguments;
            // For "cmd" no working directory is set; any other path runs in the folder that
            // FilePath.PathName takes from the executable path.
            if(exePath != "cmd")
            {
                FilePath file = new FilePath(exePath);
                startInfo.WorkingDirectory = file.PathName;
            }
            // Redirecting the standard streams requires UseShellExecute to be false.
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            process = new Process();
            process.StartInfo = startInfo;
            process.Start();
            process.BeginErrorReadLine();

            // Input is written only when there is some, and the stream is then closed so the
            // program sees the end of its input; with empty input standard input stays open.
            if(inputString != string.Empty)
            {
                string[] inputs = Functions.Split(inputString,";");
                foreach(string input in inputs)
                    process.StandardInput.WriteLine(input);
                process.StandardInput.Close();
            }
        }

        /// <summary>
        /// 准备程序运行。
        /// </summary>
        private void StartJob(ILogger logger)
        {
            try
            {
                this.logger = logger;
                this.PrepareInput();
                result = new AnalysisResult();
                this.InitProcess(logger);
            }
            catch(System.Exception e)
            {
                // Any failure while preparing or launching is rethrown as InvalidProgramException
                // with the original message; this happens before Start's try block, so Finished is
                // not raised.
                throw new System.InvalidProgramException("The native program does not exit normally." + Constants.NewLine + "Extra info:" + e.Message);
            }
        }

        /// <summary>
        /// 是否应该立即停止工作。
        /// </summary>
        public bool Canceled
        {
            // Reports the Stopped flag of the logger passed to the most recent Start.
            get
            {
                return logger.Stopped;
            }
        }

        /// <summary>
        /// 启动计算。
        /// </summary>
        /// <returns></returns>
        public AnalysisResult Start(ILogger logger)
        {
            this.StartJob(logger);
            StreamReader reader;
            string line;
            try
            {
                // Each pass checks for a stop request, reads at most one output line, lets the
                // Windows Forms message loop run, then waits 10 ms.
                while(!process.HasExited)
                {
                    if(logger.Stopped)
                    {
                        // The process is killed and the loop left; because the logger is still
                        // stopped, the final read and ParseResult below are skipped.
                        process.Kill();
                        System.GC.Collect();
                        break;
                    }
                    reader = process.StandardOutput;
                    lock(reader)
                    {
                        if((line = reader.ReadLine()) != null)
                            this.ProcessLog(logger,line);
                    }
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                // Output that arrived after the loop's last read is written in a single Write call
                // before parsing.
                if(!logger.Stopped && !errorOccured)
                {
                    logger.Write(process.StandardOutput.ReadToEnd(),false);
                    this.ParseResult();
                }
            }
            catch(System.Exception exception)
            {
                logger.WriteLine("Error occured: " + exception.Message);
                errorOccured = true;
                errorMessage = exception.Message;
            }
            finally
            {
                // Raised from finally so subscribers hear about normal, stopped and failed runs
                // alike.
                if(Finished != null)
                {
                    JobFinishedEventArgs finishArgs = new JobFinishedEventArgs(logger.Stopped,errorOccured,errorMessage,result);
                    Finished(this,finishArgs);
                }
                
            }
            // This is the AnalysisResult created in StartJob, filled only if ParseResult ran.
            return result;
        }
    }
}

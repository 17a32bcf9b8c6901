/*
 * Runs pnputil through cmd.exe to rescan for hardware changes and collects whatever the process
 * writes. Start blocks until the process exits. Meanwhile, output and error lines arrive on event
 * handlers that append to one shared string. CanGetOutput becomes true when the command is empty,
 * when an error line arrives or when the Exited handler runs. Output returns the collected text
 * wrapped in separator lines.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ZALTERO
{
    class PNPUtil
    {
        public enum PNP_Commands
        {
            ScanForHardwareChanges = 0
        }

        /// <summary>
        /// Flag read through CanGetOutput; it is set from the event handlers as well as from
        /// RunCommand.
        /// </summary>
        private bool canGetOutput;
        public PNPUtil()
        {
            this.canGetOutput = false;
        }

        public void Start(PNP_Commands command)
        {
            RunCommand(command);
        }

        private void RunCommand(PNP_Commands command)
        {
            Logger2Pipe.GetInstance().Write_TRACE("runCommand" + Enum.GetName(typeof(PNP_Commands), command), this);
            // An empty string means the command has no mapping: nothing is started, and output is
            // reported as available at once.
            string commandStr = GetStringCommandFromPNPCommands(command);

            if (string.IsNullOrEmpty(commandStr))
            {
                this.canGetOutput = true;
                return;
            }

            Process cmd_window = new Process();
            cmd_window.StartInfo.FileName = "cmd.exe";
            cmd_window.StartInfo.Arguments = "\"/c" + commandStr + "\"";
            cmd_window.StartInfo.Verb = "runas";
            cmd_window.StartInfo.UseShellExecute = false;
            cmd_window.StartInfo.CreateNoWindow = true;
            // Redirecting the streams needs UseShellExecute set to false; both streams are then
            // read asynchronously by the handlers below.
            cmd_window.StartInfo.RedirectStandardOutput = true;
            cmd_window.StartInfo.RedirectStandardError = true;
            cmd_window.OutputDataReceived += new DataReceivedEventHandler(Proc_OutputDataReceived);
            cmd_window.ErrorDataReceived += new DataReceivedEventHandler(Proc_OutputDataReceivedErr);
            cmd_window.Exited += new EventHandler(Proc_Exited);


            if (cmd_window.Start())
            {
                cmd_window.BeginOutputReadLine();
                cmd_window.BeginErrorReadLine(); /*both streams must be read, otherwise the process doesn't exit*/
            }
            // Blocks the caller until cmd exits, so Start returns only after the scan has
            // finished.
            cmd_window.WaitForExit();
            cmd_window.Dispose();

        }
        void Proc_Exited(object sender, System.EventArgs e)
        {
            this.canGetOutput = true;
        }

        public bool CanGetOutput
        {
            get
            {
                return this.canGetOutput;
            }
        }

        string output = "";

        public string Output
        {
            get
            {
                // Collected output longer than 2000 characters is replaced by a fixed message
                // instead of being returned.
                if (this.output.Length > 2000)
                {
                    return "lenght > 2000, skipped";
                }
                string separator = Environment.NewLine + "******* CMD ******" + Environment.NewLine;
                return separator + this.output + separator;
            }
        }

        private void Proc_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            output += e.Data + Environment.NewLine;
        }

        /// <summary>
        /// Any line on standard error also marks output as ready, even while the process is still
        /// running.
        /// </summary>
        private void Proc_OutputDataReceivedErr(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            output += e.Data + Environment.NewLine;
            this.canGetOutput = true;
        }

        /// <summary>
        /// Builds the full command line: the pnputil path, a space and the switch. An enum value
        /// without a case yields an empty string.
        /// </summary>
        private string GetStringCommandFromPNPCommands(PNP_Commands command)
        {
            string r = GetPNPUtilPath() + " ";
            switch (command)
            {
                case PNP_Commands.ScanForHardwareChanges:
                    r += "/scan-devices";
                    break;

                default:
                    r = "";
                    break;
            }
            return r;
        }


        /// <summary>
        /// On 64-bit Windows it uses sysnative, the alias through which a 32-bit process reaches
        /// the real system32 instead of the redirected copy.
        /// </summary>
        private string GetPNPUtilPath()
        {
            string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            string r = "";
            if (Environment.Is64BitOperatingSystem)
            {
                r = Path.Combine(windows, "sysnative", "pnputil.exe");
            }
            else
            {
                r = Path.Combine(windows, "system32", "pnputil.exe");
            }
            return r;
        }
    }
}

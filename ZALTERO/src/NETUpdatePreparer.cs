/*
 * Fetches the list of update files from the server, downloads a chosen one into the local updates
 * directory, reports download progress and starts the install, all for COM callers.
 * GetDownloadProgressPercentage reads the single shared FileDownloader, so it reflects the most
 * recent DownloadFile call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

namespace ZALTERO
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("A80149F6-ED7C-408F-BDE7-5169D7BD7026")]
    public class NETUpdatePreparer
    {
        private FileDownloader fileDownloader = new FileDownloader();

        public string[] GetUpdateFiles()
        {
            Logger2Pipe.GetInstance().Write_TRACE("GetUpdateFileNames()", this);
            return GetDataFromServer();
        }

        /// <summary>
        /// Downloads the update-info text and returns one entry per CRLF-separated line, dropping
        /// empty lines. Any download failure is logged and yields an empty array, never null.
        /// </summary>
        private string[] GetDataFromServer()
        {
            PathManager pm = new PathManager();
            WebClient client = new WebClient();

            string dataStr = "";
            try
            {
                dataStr = client.DownloadString(pm.GetUpdateInfoURL());
            }
            catch (Exception ex)
            {
                Logger2Pipe.GetInstance().Write_WARN(ex, this);
                return new List<string>().ToArray();
            }

            string[] lineSeparators = new string[] { "\r\n" };
            string[] lines = dataStr.Split(lineSeparators, StringSplitOptions.RemoveEmptyEntries);

            List<string> urlsList = new List<string>();

            foreach (string line in lines)
            {
                urlsList.Add(line);
            }
            return urlsList.ToArray();
        }

        public string DownloadFile(string filePath)
        {
            Logger2Pipe.GetInstance().Write_TRACE("DownloadFile(" + filePath + ")", this);

            PathManager pm = new PathManager();
            // The saved name is the last path segment of filePath plus ".exe", so ".../setup_2"
            // becomes setup_2.exe in the updates directory.
            string newFilePath = Path.Combine(pm.GetUpdatesDicPath(), Path.GetFileName(filePath) + ".exe");

            this.fileDownloader.DownloadFile(filePath, newFilePath, 20000);
            return newFilePath;
        }


        /// <summary>
        /// Converted to text for the COM caller.
        /// </summary>
        public string GetDownloadProgressPercentage()
        {
            return this.fileDownloader.DownloadedProgressPercenage.ToString();
        }

        public bool StartInstall(string fileName)
        {
            return Updater.StartInstall(fileName);
        }
    }
}

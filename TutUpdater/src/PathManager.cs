/*
 * Builds the fixed locations the updater works with: the main application folder under Program
 * Files (x86) with its executable and library, a data folder under the roaming application-data
 * folder, the system temp folder, and one log file per run. The folder getters create their folder
 * when it is missing, so callers can write straight into the result. The log path is worked out
 * once and kept in a static field, so every log write in a run goes to the same file.
 */
namespace Tut_Updater
{
    using System;
    using System.IO;
    using System.Linq;

    internal class PathManager
    {
        /// <summary>
        /// Empty until GetLogPath first runs; after that it holds the full log file path for the
        /// rest of the process.
        /// </summary>
        private static string logPath = "";

        public PathManager()
        {
        }

        public static string GetAppdataCalvaniaDicPath()
        {
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calvania");
            FileOperation.CreateDirectoryIfNotExist(path);
            return path;
        }

        public static string GetDllFilePath()
        {
            return System.IO.Path.Combine(GetMainAppDicPath(), "ZALTERO.dll");
        }

        public static string GetLogPath()
        {
            if (string.IsNullOrEmpty(logPath))
            {
                string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Tutor_up_logs");
                FileOperation.CreateDirectoryIfNotExist(path);
                // The name comes from the culture's short date and long time text, so it may
                // contain slashes or colons. Each character in the invalid-file-name set becomes a
                // dot, so on Windows 14:05:09 becomes 14.05.09; the colon-to-dash step below
                // changes only colons the platform still allows.
                string str = DateTime.Now.ToShortDateString() + "_" + DateTime.Now.ToLongTimeString() + ".log";
                char[] invalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
                string fileName = str;
                for (int i = 0; i < str.Length; i++)
                {
                    char ch = str[i];
                    if (invalidFileNameChars.Contains(ch))
                    {
                        fileName = fileName.Replace(ch, '.');
                    }
                }
                fileName = fileName.Replace(':', '-');
                logPath = System.IO.Path.Combine(path, fileName);
            }
            return logPath;
        }

        public static string GetMainAppDicPath()
        {
            string path = System.IO.Path.GetFullPath(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "MBTutor"));
            FileOperation.CreateDirectoryIfNotExist(path);
            return path;
        }

        public static string GetMainAppExeFilePath()
        {
            return System.IO.Path.Combine(GetMainAppDicPath(), "Mountbatten2.exe");
        }

        public static string GetTmpDirPath()
        {
            return System.IO.Path.GetTempPath();
        }
    }
}

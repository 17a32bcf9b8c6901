namespace Tut_Updater
{
    using System;
    using System.IO;

    /// <summary>
    /// The updater's log: every line is appended, with its time, to the file of PathManager.GetLogPath().
    /// It is called inside catch blocks, so it never throws.
    /// </summary>
    internal class Log
    {
        private static readonly Log instance = new Log();
        private readonly object locker = new object();

        private Log()
        {
        }

        public static Log GetInstance()
        {
            return instance;
        }

        public void Write2Log(string text)
        {
            try
            {
                lock (locker)
                {
                    File.AppendAllText(PathManager.GetLogPath(), DateTime.Now.ToString("HH:mm:ss.fff") + " " + text + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

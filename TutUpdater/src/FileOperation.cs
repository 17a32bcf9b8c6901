/*
 * Wraps directory copy, create and delete in up to three attempts each. After every failed attempt
 * it logs the exception and pauses two seconds. It returns a bool instead of throwing, and the
 * backup code relies on that bool for its own success result.
 */
namespace Tut_Updater
{
    using System;
    using System.IO;
    using System.Threading;

    internal class FileOperation
    {
        private const int countOfAttempt = 3;

        public FileOperation()
        {
        }

        /// <summary>
        /// Recreates the directory tree of from under to, then copies every file with overwrite on.
        /// Target paths are made by replacing the text from with to, e.g. from C:\App and to
        /// C:\App_old turn C:\App\configs\a.json into C:\App_old\configs\a.json. A failure anywhere
        /// restarts the whole copy, and files already copied are overwritten. The result reflects
        /// only the last attempt.
        /// </summary>
        public static bool CopyDirectoryWithContents(string from, string to)
        {
            bool flag = true;
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    Directory.CreateDirectory(to);
                    foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                    {
                        string path = dir.Replace(from, to);
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                    }
                    foreach (string file in Directory.GetFiles(from, "*.*", SearchOption.AllDirectories))
                    {
                        // Creates any parent folder the directory pass did not produce, because
                        // File.Copy throws when the target folder is missing.
                        if (!Directory.Exists(System.IO.Path.GetDirectoryName(file.Replace(from, to))))
                        {
                            Log.GetInstance().Write2Log("Directory: " + System.IO.Path.GetDirectoryName(file.Replace(from, to)) + " not exist! creating... ");
                            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file.Replace(from, to)));
                        }
                        File.Copy(file, file.Replace(from, to), true);
                    }
                    flag = true;
                }
                catch (Exception exception)
                {
                    exception.WriteDetails2Log();
                    flag = false;
                    // Pauses 2000 ms, and this pause is also taken after the third failure, just
                    // before false is returned.
                    Thread.Sleep(0x7d0);
                    continue;
                }
                // Reached only when an attempt finished without an exception.
                break;
            }
            return flag;
        }

        public static bool CreateDirectoryIfNotExist(string path)
        {
            bool flag = true;
            // An existing directory returns true at once, without any attempt.
            if (!Directory.Exists(path))
            {
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        Directory.CreateDirectory(path);
                        flag = true;
                    }
                    catch (Exception exception)
                    {
                        exception.WriteDetails2Log();
                        flag = false;
                        Thread.Sleep(0x7d0);
                        continue;
                    }
                    break;
                }
            }
            return flag;
        }

        public static bool DeleteDirectory(string path)
        {
            bool flag = true;
            // Nothing to delete counts as success. Otherwise the recursive delete removes the
            // folder with all its contents.
            if (Directory.Exists(path))
            {
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        Directory.Delete(path, true);
                        flag = true;
                    }
                    catch (Exception exception)
                    {
                        exception.WriteDetails2Log();
                        flag = false;
                        Thread.Sleep(0x7d0);
                        continue;
                    }
                    break;
                }
            }
            return flag;
        }
    }
}

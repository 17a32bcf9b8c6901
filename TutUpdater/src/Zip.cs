/*
 * Unpacks an update archive: it extracts the zip into an "MBT" folder under the temp directory,
 * copies that folder's "main" and "ad" subfolders to the two given destinations, then deletes the
 * temp folder. Progress goes out through the event in steps of 0, 20, 40, 60, 80 and 100.
 * Exceptions are logged and the whole sequence is retried, up to three attempts in all.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Tut_Updater
{
    class Zip
    {
        public delegate void ProgressChanged(int percentage);
        public event ProgressChanged UnpachProgressChanged;
        /// <summary>
        /// Highest percentage reported so far. The guards in Unpack compare against it, so a retry
        /// after an exception never reports a lower value. Only the changeProgress(0) call at the
        /// start of Unpack resets it.
        /// </summary>
        private int lastCorrectProgress = 0;

        /// <summary>
        /// Raises the event when it has subscribers, and records the value even when there are
        /// none.
        /// </summary>
        private void changeProgress(int percentage)
        {
            if (UnpachProgressChanged != null)
            {
                UnpachProgressChanged(percentage);
            }
            lastCorrectProgress = percentage;
        }

        public bool Unpack(string zippedFilePath, string outputMainPath, string outputAppdataPath)
        {
            Log.GetInstance().Write2Log("Unpack: " + zippedFilePath + " to: " + outputMainPath);
            changeProgress(0);
            if (!File.Exists(zippedFilePath))
            {
                Log.GetInstance().Write2Log("File: " + zippedFilePath + " doesn't exist.");
                return false;
            }
            string outputPath = Path.Combine(PathManager.GetTmpDirPath(), "MBT");
            // A new attempt starts only when the previous one threw. For example, if extraction
            // fails on the first attempt, the second attempt begins by deleting the partly filled
            // temp folder.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    // Clears what an earlier run or attempt left behind, so extraction starts from
                    // an empty folder.
                    if (Directory.Exists(outputPath))
                    {
                        Log.GetInstance().Write2Log("Deleting tmp dir... " + outputPath);
                        FileOperation.DeleteDirectory(outputPath);
                    }
                    if (lastCorrectProgress < 20)
                    {
                        changeProgress(20);
                    }

                    Log.GetInstance().Write2Log("Extracting...");
                    ZipFile.ExtractToDirectory(zippedFilePath, outputPath);
                    if (lastCorrectProgress < 40)
                    {
                        changeProgress(40);
                    }

                    // Copy dirs to application and appdata directory
                    string mainTmp = Path.Combine(outputPath, "main");
                    string adTmp = Path.Combine(outputPath, "ad");
                    bool isCopied = false;
                    // If either subfolder is missing, nothing is copied and isCopied stays false.
                    // The temp folder is still deleted, and false is returned without a retry.
                    if (Directory.Exists(mainTmp) && Directory.Exists(adTmp))
                    {
                        Log.GetInstance().Write2Log("Copying from tmp main to destination... from: " + mainTmp + " to: " + outputMainPath);
                        bool mainCopiedSuccessfully = FileOperation.CopyDirectoryWithContents(mainTmp, outputMainPath);
                        if (lastCorrectProgress < 60)
                        {
                            changeProgress(60);
                        }

                        Log.GetInstance().Write2Log("Copying from tmp ad to destination... from: " + adTmp + " to: " + outputAppdataPath);
                        bool adCopiedSuccessfully = FileOperation.CopyDirectoryWithContents(adTmp, outputAppdataPath);
                        if (lastCorrectProgress < 80)
                        {
                            changeProgress(80);
                        }
                        // True only when both copies report success.
                        isCopied = mainCopiedSuccessfully && adCopiedSuccessfully;
                    }

                    Log.GetInstance().Write2Log("Deleting tmp dir... " + outputPath);
                    FileOperation.DeleteDirectory(outputPath);
                    if (lastCorrectProgress < 100)
                    {
                        changeProgress(100);
                    }
                    return isCopied;
                }
                catch(Exception ex)
                {
                    ExceptionExtensions.WriteDetails2Log(ex);
                }
            }
            // Reached only after all three attempts have thrown.
            return false;
        }
    }
}

/*
 * Runs one update of the installed main application from a package file named by the first
 * argument. After the main application sends its sync data (language and prompt texts), the
 * updater unregisters the library through Regasm, backs up through Backuper, unpacks the package
 * into the application and data folders, restores configuration, registers the library again and
 * relaunches the application, then waits for its confirmation. Each step moves a progress display
 * forward, and a failing step calls restorePreviousVer and returns its own negative exit code. The
 * static fields carry the communicator, the display and the backup flag from Main into that
 * rollback path.
 */
namespace Tut_Updater
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;

    internal class Program
    {
        private static MbAppCommunicator mbAppCommunicator;
        private static MBDisplay mbDisplay;
        private static bool backupDone;

        [STAThread]
        private static int Main(string[] args)
        {
            string filePath = "";
            // With no argument the path stays empty and File.Exists returns false. In that case,
            // as with a missing file, the updater only relaunches the main application without
            // arguments and returns -1.
            if (args.Length != 0)
            {
                filePath = args[0];
            }
            if (!File.Exists(filePath))
            {
                Log.GetInstance().Write2Log("File: " + filePath + " doesn't exist.");
                startAsAdmin(PathManager.GetMainAppExeFilePath(), "");
                return -1;
            }
            mbAppCommunicator = new MbAppCommunicator();
            // Returns -10 before any display, file or registration work if no sync data arrives,
            // because the language and prompt texts come from it.
            if (!mbAppCommunicator.WaitForSyncData(0x7530))
            {
                return -10;
            }
            Thread.Sleep(0x7d0);
            TTS.GetInstance().SetVoice(mbAppCommunicator.LangName);
            mbDisplay = new MBDisplay(mbAppCommunicator.Prompt_updating, mbAppCommunicator.Prompt_pleasewait, mbAppCommunicator.Prompt_restoring);
            // The progress marks are 20, then 0x19 = 25, 0x23 = 35, 0x37 = 55, 0x55 = 85, 0x5c =
            // 92 and 0x63 = 99. The backup and unpack handlers fill the ranges 35 to 55 and 55 to
            // 85 in between.
            mbDisplay.ChangeProgressTo(20);
            string dllFilePath = PathManager.GetDllFilePath();
            Log.GetInstance().Write2Log("Looking for dll...");
            if (!File.Exists(dllFilePath))
            {
                Log.GetInstance().Write2Log("Not found dll!: " + dllFilePath);
                restorePreviousVer();
                return -2;
            }
            mbDisplay.ChangeProgressTo(0x19);
            Regasm regasm = new Regasm();
            Log.GetInstance().Write2Log("Unregistering dll...");
            // Nothing has been backed up yet at this point, so a failure here makes
            // restorePreviousVer only unregister, register again and relaunch.
            if (!regasm.Unregister(dllFilePath))
            {
                Log.GetInstance().Write2Log("Can't unregister!");
                restorePreviousVer();
                return -3;
            }
            mbDisplay.ChangeProgressTo(0x23);
            Backuper backuper = new Backuper();
            backuper.Do_BackupProgressChanged += new Backuper.ProgressChanged(Backuper_Do_BackupProgressChanged);
            Log.GetInstance().Write2Log("Creating backups...");
            if (!backuper.Do_Backup())
            {
                Log.GetInstance().Write2Log("Can't create backup!");
                restorePreviousVer();
                return -4;
            }
            // From here on, a failure makes restorePreviousVer replace both folders with their
            // _old copies.
            backupDone = true;
            mbDisplay.ChangeProgressTo(0x37);
            Zip zip = new Zip();
            zip.UnpachProgressChanged += new Zip.ProgressChanged(Zip_UnpachProgressChanged);
            Log.GetInstance().Write2Log("Unpacking...");
            // The package is unpacked into two targets, the main application folder and the data
            // folder under application data.
            if (!zip.Unpack(filePath, PathManager.GetMainAppDicPath(), PathManager.GetAppdataCalvaniaDicPath()))
            {
                Log.GetInstance().Write2Log("Can't unpacking!");
                restorePreviousVer();
                return -5;
            }
            mbDisplay.ChangeProgressTo(0x55);
            Log.GetInstance().Write2Log("Restoring config...");
            if (!backuper.RestoreConfigDirectory())
            {
                Log.GetInstance().Write2Log("Can't restoring config!");
                restorePreviousVer();
                return -6;
            }
            mbDisplay.ChangeProgressTo(0x5c);
            Log.GetInstance().Write2Log("Registering dll...");
            if (!regasm.Register(dllFilePath))
            {
                Log.GetInstance().Write2Log("Can't register!");
                restorePreviousVer();
                return -7;
            }
            mbDisplay.ChangeProgressTo(0x63);
            // The display is released before the relaunch. restorePreviousVer releases mbDisplay
            // again and builds a new display for its own prompts.
            mbDisplay.Release();
            Log.GetInstance().Write2Log("Starting...");
            // A failed start is retried once after 2000 ms, and two failures roll back with -8.
            if (!startAsAdmin(PathManager.GetMainAppExeFilePath(), "afterupdate"))
            {
                Thread.Sleep(0x7d0);
                if (!startAsAdmin(PathManager.GetMainAppExeFilePath(), "afterupdate"))
                {
                    restorePreviousVer();
                    return -8;
                }
            }
            Log.GetInstance().Write2Log("Wait for update ok confirmation...");
            // If the relaunched application sends no confirmation within the limit of 30, the
            // updater rolls back with -9. That rollback first closes the main application's
            // running processes.
            if (!mbAppCommunicator.WaitForOKSignalAfterUpdate(30))
            {
                restorePreviousVer();
                return -9;
            }
            Log.GetInstance().Write2Log("end");
            return 0;
        }

        private static void Backuper_Do_BackupProgressChanged(int percentage)
        {
            updateDisplayPercentageInScale(0x23, 0x37, percentage);
        }

        /// <summary>
        /// Asks every process with the given name to close its main window, waits 1000 ms, then
        /// kills any that have not exited. Returns true only when none is left running. An error on
        /// one process is logged and the loop moves on to the next. Process.Close here only frees
        /// the Process object; it does not end the process.
        /// </summary>
        private static bool closeProccess(string procName)
        {
            Log.GetInstance().Write2Log("process closing...");
            foreach (Process process in Process.GetProcessesByName(procName))
            {
                try
                {
                    process.CloseMainWindow();
                    process.Close();
                    Thread.Sleep(100);
                }
                catch (Exception exception)
                {
                    exception.WriteDetails2Log();
                }
            }
            Thread.Sleep(0x3e8);
            foreach (Process process in Process.GetProcessesByName(procName))
            {
                if (!process.HasExited)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch (Exception exception)
                    {
                        exception.WriteDetails2Log();
                    }
                }
            }
            return !Process.GetProcessesByName(procName).Any<Process>(p => !p.HasExited);
        }

        /// <summary>
        /// Rollback used by every failure after the sync: it closes the main application, shows the
        /// restoring prompt, unregisters the library, puts the backups back when backupDone is set,
        /// registers the library again and relaunches without arguments. No step's result is
        /// checked, so each step runs whatever the one before it returned.
        /// </summary>
        private static void restorePreviousVer()
        {
            Log.GetInstance().Write2Log("restorePreviousVer");
            Log.GetInstance().Write2Log("Close process...");
            closeProccess("Mountbatten2");
            mbDisplay.Release();
            MBDisplay display = new MBDisplay(mbAppCommunicator.Prompt_updating, mbAppCommunicator.Prompt_pleasewait, mbAppCommunicator.Prompt_restoring);
            Log.GetInstance().Write2Log("Saying...");
            display.RestoringPrevVer();
            string dllFilePath = PathManager.GetDllFilePath();
            Regasm regasm = new Regasm();
            Log.GetInstance().Write2Log("Unregistering...");
            regasm.Unregister(dllFilePath);
            // Only this run's backups are put back: a failure before them left the install as it was.
            if (backupDone)
            {
                string mainAppDicPath = PathManager.GetMainAppDicPath();
                // The backup is a sibling folder with _old appended to the name, so folder X is
                // restored from X_old.
                string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(mainAppDicPath), System.IO.Path.GetFileName(mainAppDicPath) + "_old");
                Log.GetInstance().Write2Log("Deleting current MBTutor...: " + mainAppDicPath);
                // Deleting before copying means files that only the new package brought in are
                // gone after the rollback.
                FileOperation.DeleteDirectory(mainAppDicPath);
                Log.GetInstance().Write2Log("Copying old to MBTutor... " + path + " to " + mainAppDicPath);
                FileOperation.CopyDirectoryWithContents(path, mainAppDicPath);
                string appdataCalvaniaDicPath = PathManager.GetAppdataCalvaniaDicPath();
                string calvaniaBackupDicPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(appdataCalvaniaDicPath), System.IO.Path.GetFileName(appdataCalvaniaDicPath) + "_old");
                Log.GetInstance().Write2Log("Deleting current ad...: " + appdataCalvaniaDicPath);
                FileOperation.DeleteDirectory(appdataCalvaniaDicPath);
                Log.GetInstance().Write2Log("Copying old to ad... " + calvaniaBackupDicPath + " to " + appdataCalvaniaDicPath);
                FileOperation.CopyDirectoryWithContents(calvaniaBackupDicPath, appdataCalvaniaDicPath);
            }
            regasm.Register(dllFilePath);
            display.SendMenuCancelled();
            display.Release();
            startAsAdmin(PathManager.GetMainAppExeFilePath(), "");
            Log.GetInstance().Write2Log("end from restoring");
        }

        /// <summary>
        /// Starts the file from its own folder with the runas verb, which asks Windows to run it
        /// elevated. Returns false when the file is missing or when Start throws, for example when
        /// the elevation prompt is declined; the exception is logged.
        /// </summary>
        private static bool startAsAdmin(string filePath, string arguments)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    new Process { StartInfo = { FileName = filePath, Verb = "runas", WorkingDirectory = System.IO.Path.GetDirectoryName(filePath), Arguments = arguments } }.Start();
                }
                catch (Exception exception)
                {
                    exception.WriteDetails2Log();
                    return false;
                }
                return true;
            }
            return false;
        }

        private static void updateDisplayPercentageInScale(int scaleMin, int scaleMax, int percantageValue)
        {
            // Maps a percentage from 0 to 100 into scaleMin to scaleMax. The integer division
            // happens before the double conversion, so on 35 to 55 a value of 50 gives 20*50/100 =
            // 10, plus 35 = 45, and a value of 33 gives 660/100 = 6, so 41.
            double num = ((scaleMax - scaleMin) * percantageValue) / 100;
            num += scaleMin;
            mbDisplay.ChangeProgressTo(Convert.ToInt32(num));
        }

        private static void Zip_UnpachProgressChanged(int percentage)
        {
            updateDisplayPercentageInScale(0x37, 0x55, percentage);
        }
    }
}

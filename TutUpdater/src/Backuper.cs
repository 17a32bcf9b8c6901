/*
 * Creates "_old" backup copies beside the main application directory and the appdata directory,
 * and reports progress through Do_BackupProgressChanged. Do_Backup copies the main directory first
 * and the appdata directory second. The main backup path is kept in a field so that
 * RestoreConfigDirectory can later copy its configs folder back. That restore therefore only finds
 * the backup after Do_Backup has run on the same instance.
 */
namespace Tut_Updater
{
    using System.IO;

    internal class Backuper
    {
        /// <summary>
        /// Set by backup_main. Until then it is empty, so RestoreConfigDirectory would read a
        /// relative "configs" folder.
        /// </summary>
        private string backupDirPath = "";

        public Backuper()
        {
        }

        /// <summary>
        /// During one successful Do_Backup it is raised with 0, 25, 50, 75 and 100.
        /// </summary>
        public event ProgressChanged Do_BackupProgressChanged;

        public bool Do_Backup()
        {
            changeProgress(0);
            // The && stops after a failed main backup, so the appdata copy is skipped and progress
            // never goes past 50.
            return backup_main() && backup_appdata();
        }

        private void changeProgress(int percentage)
        {
            if (this.Do_BackupProgressChanged != null)
            {
                this.Do_BackupProgressChanged(percentage);
            }
        }

        private bool backup_appdata()
        {
            string appdataCalvaniaDicPath = PathManager.GetAppdataCalvaniaDicPath();
            // Sibling path with "_old" appended to the last segment, e.g. C:\Data\X becomes
            // C:\Data\X_old.
            string calvaniaBackupDicPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(appdataCalvaniaDicPath), System.IO.Path.GetFileName(appdataCalvaniaDicPath) + "_old");
            Log.GetInstance().Write2Log("Deleting " + calvaniaBackupDicPath);
            // The old backup is removed first so the copy does not merge with stale files. A
            // missing folder counts as success.
            bool deleted = FileOperation.DeleteDirectory(calvaniaBackupDicPath);
            changeProgress(0x4b);
            Log.GetInstance().Write2Log("Copying: " + appdataCalvaniaDicPath + " to: " + calvaniaBackupDicPath);
            bool copied = FileOperation.CopyDirectoryWithContents(appdataCalvaniaDicPath, calvaniaBackupDicPath);
            changeProgress(100);
            // Both steps always run, and either one failing makes the result false.
            return (deleted && copied);
        }

        private bool backup_main()
        {
            string mainAppDicPath = PathManager.GetMainAppDicPath();
            this.backupDirPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(mainAppDicPath), System.IO.Path.GetFileName(mainAppDicPath) + "_old");
            Log.GetInstance().Write2Log("Deleting: " + this.backupDirPath);
            bool deleted = FileOperation.DeleteDirectory(this.backupDirPath);
            changeProgress(0x19);
            Log.GetInstance().Write2Log("Copying: " + mainAppDicPath + " to: " + this.backupDirPath);
            bool copied = FileOperation.CopyDirectoryWithContents(mainAppDicPath, this.backupDirPath);
            changeProgress(50);
            return (deleted && copied);
        }

        public bool RestoreConfigDirectory()
        {
            string source = System.IO.Path.Combine(this.backupDirPath, "configs");
            string path = System.IO.Path.Combine(PathManager.GetMainAppDicPath(), "configs");
            Log.GetInstance().Write2Log("Restoring config dir from: " + source + " to: " + path);
            return FileOperation.CopyDirectoryWithContents(source, path);
        }

        public delegate void ProgressChanged(int percentage);
    }
}

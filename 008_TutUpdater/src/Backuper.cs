namespace Tut_Updater
{
    using System.IO;

    /// <summary>
    /// Copies the install folder and the roaming data folder to sibling "_old" folders. It reports
    /// progress as 0, 25, 50, 75 and 100 percent.
    /// </summary>
    internal class Backuper
    {
        private string backupDirPath = "";

        public Backuper()
        {
        }

        public event ProgressChanged Do_BackupProgressChanged;

        public bool Do_Backup()
        {
            changeProgress(0);
            // The main backup runs first. Because of short-circuit evaluation, a failed main
            // backup skips the data backup entirely.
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
            // For a data folder named "Calvania", the backup is the sibling "Calvania_old".
            string str2 = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(appdataCalvaniaDicPath), System.IO.Path.GetFileName(appdataCalvaniaDicPath) + "_old");
            Log.GetInstance().Write2Log("Deleting " + str2);
            // The old backup is removed first so files no longer present don't survive into it.
            // The copy is still attempted if the delete fails.
            bool flag = FileOperation.DeleteDirectory(str2);
            changeProgress(0x4b);
            Log.GetInstance().Write2Log("Copying: " + appdataCalvaniaDicPath + " to: " + str2);
            bool flag2 = FileOperation.CopyDirectoryWithContents(appdataCalvaniaDicPath, str2);
            changeProgress(100);
            return (flag && flag2);
        }

        private bool backup_main()
        {
            string mainAppDicPath = PathManager.GetMainAppDicPath();
            // RestoreConfigDirectory reads this field, so Do_Backup must run first. Until then the
            // field is "" and the source becomes the relative path "configs".
            this.backupDirPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(mainAppDicPath), System.IO.Path.GetFileName(mainAppDicPath) + "_old");
            Log.GetInstance().Write2Log("Deleting: " + this.backupDirPath);
            bool flag = FileOperation.DeleteDirectory(this.backupDirPath);
            changeProgress(0x19);
            Log.GetInstance().Write2Log("Copying: " + mainAppDicPath + " to: " + this.backupDirPath);
            bool flag2 = FileOperation.CopyDirectoryWithContents(mainAppDicPath, this.backupDirPath);
            changeProgress(50);
            return (flag && flag2);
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

/*
 * Builds the paths of the program's per-user folders and files and creates the folders on demand.
 * Most getters start from MainPath, which makes sure the base folder under the roaming
 * application-data folder exists, then add a fixed name and, for folders, make sure that exists
 * too through CreateDirIfNotExist. File getters return a path but never create the file. No state
 * is kept between calls: each call checks the disk again, so the getters can be called in any
 * order.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ZALTERO
{
    /// <summary>
    /// The class is exposed to COM with an automatic dual interface and a fixed Guid, so COM
    /// clients depend on that Guid and on the public members staying as they are.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("E989479C-4FDA-4985-840B-2A890D50E2CE")]
    public class PathManager
    {
        /// <summary>
        /// Runs on nearly every getter call and creates each folder level, parent before child, so
        /// any getter works on a fresh profile.
        /// </summary>
        private String MainPath()
        {
            String roaming = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            String calvania = Path.Combine(roaming, "Calvania");
            CreateDirIfNotExist(calvania);
            String tutorPath = Path.Combine(calvania, "Mountbatten_Tutor");
            CreateDirIfNotExist(tutorPath);
            return tutorPath;
        }

        public String GetTmpDicPath()
        {
            String tmpPath = Path.Combine(MainPath(), "Tmp");
            CreateDirIfNotExist(tmpPath);
            return tmpPath;
        }

        public String GetGCalendarDicPath()
        {
            String gCalendarPath = Path.Combine(MainPath(), "GCalendar");
            CreateDirIfNotExist(gCalendarPath);
            return gCalendarPath;
        }

        public String GetGGCalendarEventsDicPath()
        {
            String gCalendarEventsPath = Path.Combine(GetGCalendarDicPath(), "Events");
            CreateDirIfNotExist(gCalendarEventsPath);
            return gCalendarEventsPath;
        }

        public String GetGCalendarTokenDicPath()
        {
            String tokenPath = Path.Combine(GetGCalendarDicPath(), "token.json");
            CreateDirIfNotExist(tokenPath);
            return tokenPath;
        }

        /// <summary>
        /// Resolves to the base folder, which MainPath has already made, so the folder check never
        /// fails to find it. The text file itself is left for the caller to write.
        /// </summary>
        public String GetTextToPrintBufferPath()
        {
            String textToPrintBufferPath = Path.Combine(MainPath(), "textToPrint_Buffer.txt");
            CreateDirIfNotExist(Path.GetDirectoryName(textToPrintBufferPath));
            return textToPrintBufferPath;
        }

        public String GetNotesDicPath()
        {
            String notesPath = Path.Combine(MainPath(), "Notes");
            CreateDirIfNotExist(notesPath);
            return notesPath;
        }

        public String GetUpdatesDicPath()
        {
            String updatePath = Path.Combine(MainPath(), "Updates");
            CreateDirIfNotExist(updatePath);
            return updatePath;
        }

        public String GetSettingsDicPath()
        {
            String settingsPath = Path.Combine(MainPath(), "Settings");
            CreateDirIfNotExist(settingsPath);
            return settingsPath;
        }

        /// <summary>
        /// Calling GetSettingsDicPath makes sure the Settings folder exists, so the caller can
        /// write this file at once.
        /// </summary>
        public String GetKeyMasterDefSettingsFilePath()
        {
            String keyMasterSettingsFilePath = Path.Combine(GetSettingsDicPath(), "KeyMaster.json");
            return keyMasterSettingsFilePath;
        }

        public String GetKeyMasterStatisticFilePath()
        {
            String keyMasterStatisticFilePath = Path.Combine(GetSettingsDicPath(), "KeyMaster_statistic.json");
            return keyMasterStatisticFilePath;
        }

        public String GetLanguagesDicPath()
        {
            String languagesPath = Path.Combine(MainPath(), "Languages");
            CreateDirIfNotExist(languagesPath);
            return languagesPath;
        }

        public String GetPrintsDicPath()
        {
            String printsPath = Path.Combine(MainPath(), "Prints");
            CreateDirIfNotExist(printsPath);
            return printsPath;
        }

        public String GetFilesDicPath()
        {
            String filesPath = Path.Combine(MainPath(), "Files");
            CreateDirIfNotExist(filesPath);
            return filesPath;
        }

        /// <summary>
        /// Only the base folder is ensured here. The database file is made by whoever opens it.
        /// </summary>
        public String GetGoogleCalendarDatabasePath()
        {
            return Path.Combine(MainPath(), "dbEv.sqlite");
        }

        public String GetPrintSettingsFilePath()
        {
            String printSettingsFilePath = Path.Combine(GetSettingsDicPath(), "printer_settings.json");
            return printSettingsFilePath;
        }

        /// <summary>
        /// Unlike the other folders, this one is on the user's desktop rather than under the
        /// application-data base folder.
        /// </summary>
        public String GetLogDicPath()
        {
            String desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            String logsPath = Path.Combine(desktopPath, "ZALTERO_logs");
            CreateDirIfNotExist(logsPath);
            return logsPath;
        }

        /// <summary>
        /// The log folder is created through GetLogDicPath, but the text file is not.
        /// </summary>
        public String GetEmbossSimulationFilePath()
        {
            String embossSimulationPath = Path.Combine(GetLogDicPath(), "Emboss_Simulation.txt");
            return embossSimulationPath;
        }

        public String GetRemoteControlToolPath()
        {
            var pathToExe = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "AnyDesk", "AnyDesk.exe");
            Logger2Pipe.GetInstance().Write_INFO("Remote control tool path= " + pathToExe, this);
            return pathToExe;
        }

        public String GetUpdateInfoURL()
        {
            return "https://updates.example/MBTutor_update/MBT_Win.txt";
        }

        public void Init()
        {
            AppVersion av = new AppVersion();
            // An empty string is passed where other calls pass this as the sender.
            Logger2Pipe.GetInstance().Write_INFO("dll ver.: " + av.GetCurrentVersion(), "");
        }



        /// <summary>
        /// A failed creation, such as a denied permission, is only logged as a warning and not
        /// rethrown. Callers still get their path back, and the failure shows only when they use
        /// it.
        /// </summary>
        public void CreateDirIfNotExist(string dirPath)
        {
            if (Directory.Exists(dirPath))
            {
                return;
            }
            else
            {
                try
                {
                    Directory.CreateDirectory(dirPath);
                }
                catch (Exception ex)
                {
                    Logger2Pipe.GetInstance().Write_WARN(ex, this);
                }
            }
        }

    }
}

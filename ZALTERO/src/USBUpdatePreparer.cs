/*
 * Finds the first ready removable drive and reads update material from it: printer driver files,
 * advanced-module update files with their MD5 sidecar files, a force-update marker file and
 * key=value Wi-Fi settings files. Every public method calls IsPluggedUSB first. That call rescans
 * the drives and stores the drive it finds in usbDrive, so callers need no setup call and each
 * answer reflects the drive present at that moment. The file listers return one '|'-joined string
 * per file rather than objects. PrepareFileToInstall copies a chosen update file into the local
 * updates directory, and the path it returns is what StartInstall is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZALTERO
{
    /// <summary>
    /// The class is exposed to COM with an AutoDual class interface, so COM clients create it
    /// through the implicit parameterless constructor and call its public methods; an instance
    /// holds only the last drive found.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("68C5C26C-CEAB-4ACA-AD7F-D934AA280CA6")]
    public class USBUpdatePreparer
    {
        /// <summary>
        /// IsPluggedUSB sets this to the first ready removable drive it finds and leaves it
        /// unchanged when it finds none, which is why callers test IsPluggedUSB's result before
        /// using it.
        /// </summary>
        private DriveInfo usbDrive;

        #region additional constants
        /// <summary>
        /// GetUpdateFileNames searches this subfolder first and falls back to the drive root when
        /// the subfolder is absent.
        /// </summary>
        private const string AdvancedModuleUpdateDirectory = "MBUPDATE.TUT.ADV";
        private const string AdvancedModuleUpdateFilePrefix = "MBTutorAdv_v";
        /// <summary>
        /// The marker is only looked up at the drive root; RemoveForceUpdateFile renames it to
        /// ForceUpdateFileNew, which stops it triggering CheckForceUpdate while keeping its
        /// content.
        /// </summary>
        private const string ForceUpdateFile = "Force_Update.txt";
        private const string ForceUpdateFileNew = "Force_Update.old.txt";

        #endregion additional constants

        private const char separator = '=';

        /// <summary>
        /// Walks DriveInfo.GetDrives in the order returned and stops at the first drive that is
        /// ready and removable, so with two sticks plugged in only the first one listed is used.
        /// </summary>
        public bool IsPluggedUSB()
        {
            foreach (var drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady && drive.DriveType == DriveType.Removable)
                {
                    usbDrive = drive;
                    return true;
                }
            }
            return false;
        }

        public string[] GetPrinterFileNames()
        {
            var lresult = new List<string>();
            Logger2Pipe.GetInstance().Write_TRACE("USBUpdatePreparer.GetPrinterFileNames()", this);
            if (IsPluggedUSB() && usbDrive != null)
            {
                // Driver files are looked for in the MBPRINT.DRIVER folder, falling back to the
                // drive root when that folder does not exist; subfolders are not searched.
                var path = Path.Combine(usbDrive.Name, "MBPRINT.DRIVER");
                if (Directory.Exists(path) == false)
                {
                    path = usbDrive.Name;
                }
                var d = new DirectoryInfo(path);
                Logger2Pipe.GetInstance().Write_DEBUG(d.FullName, this);
                var lfile = d.GetFiles();
                var prefix = "mbt_p_d_";
                
                foreach (var f in lfile)
                {
                    Logger2Pipe.GetInstance().Write_DEBUG(f.Name, this);
                    if (f.Name.ToLower().StartsWith(prefix))
                    {
                        Logger2Pipe.GetInstance().Write_DEBUG(f.Extension, this);
                        // The prefix test above ignores case, but this extension test is an exact
                        // comparison, so only names with no extension or ending in lowercase
                        // ".txt" are kept.
                        if (String.IsNullOrWhiteSpace(f.Extension) || f.Extension.Equals(".txt"))
                        {
                            try
                            {
                                // Strips the prefix and then the extension to leave the part in
                                // between: "mbt_p_d_1.2.txt" gives "1.2.txt" and then "1.2", and
                                // an extensionless "MBT_P_D_X" gives "X".
                                var cutted = f.Name.Substring(prefix.Length);
                                if (!String.IsNullOrWhiteSpace(cutted))
                                {
                                    cutted = cutted.Substring(0, cutted.Length - f.Extension.Length);
                                }
                                Logger2Pipe.GetInstance().Write_DEBUG("file : " + cutted, this);
                                // Each entry has the form "label|file name|full path", for example
                                // "1.2|mbt_p_d_1.2.txt|E:\MBPRINT.DRIVER\mbt_p_d_1.2.txt".
                                var line = cutted + "|" + f.Name + "|" + f.FullName;

                                Logger2Pipe.GetInstance().Write_DEBUG("Complete result : " + line, this);
                                lresult.Add(line);
                            }
                            catch (Exception ex)
                            {
                                // A failure on one file is logged and skipped, and the remaining
                                // files are still listed.
                                Logger2Pipe.GetInstance().Write_ERROR(String.Format("Exception code : {0}", ex.HResult), ex, this);
                            }
                        }
                    }
                }
            }
            return lresult.ToArray();
            
        }

        /// <summary>
        /// Only the drive root is checked; a marker inside a subfolder is not seen.
        /// </summary>
        public bool CheckForceUpdate()
        {
            if (IsPluggedUSB() == false)
            {
                return false;
            }
            var forceUpdateFilePath = Path.Combine(usbDrive.Name, ForceUpdateFile);
            return File.Exists(forceUpdateFilePath);
        }

        public string GetForceUpdateFilename()
        {
            if (!IsPluggedUSB())
            {
                return "";
            }
            // Returns the marker's whole content as read, without trimming, so a trailing newline
            // in the file stays in the result; File.ReadAllText throws when the marker is missing,
            // so call CheckForceUpdate first.
            var filenameOfUpdateFile = File.ReadAllText(Path.Combine(usbDrive.Name, ForceUpdateFile));
            return filenameOfUpdateFile;
        }

        public string GetUSBDrive()
        {
            if (IsPluggedUSB() == false)
            {
                return "";
            }
            // Returns the drive's root name, such as "E:\", and an empty string when no removable
            // drive is ready.
            return usbDrive.Name;
        }

        public void RemoveForceUpdateFile()
        {
            if (!IsPluggedUSB())
            {
                return;
            }
            var path = Path.Combine(usbDrive.Name, ForceUpdateFile);
            if (!File.Exists(path))
            {
                return;
            }
            // Any existing old copy is deleted first because File.Move throws when the destination
            // already exists; after the move, CheckForceUpdate returns false.
            var newPath = Path.Combine(usbDrive.Name, ForceUpdateFileNew);
            if(File.Exists(newPath))
            {
                File.Delete(newPath);
            }
            File.Move(path, newPath);
        }

        public string[] GetUpdateFileNames()
        {
            var lresult = new List<string>();
            if (IsPluggedUSB() && usbDrive != null)
            {
                var path = Path.Combine(usbDrive.Name, AdvancedModuleUpdateDirectory);
                if (Directory.Exists(path) == false)
                {
                    path = usbDrive.Name;
                }
                var d = new DirectoryInfo(path);
                var lfile = d.GetFiles();
                var prefix = AdvancedModuleUpdateFilePrefix;

                foreach (var f in lfile)
                {
                    // A candidate must contain the prefix in any case, have no extension and be at
                    // least three characters longer than the prefix; a dotted version such as
                    // "MBTutorAdv_v1.2" is rejected because ".2" counts as its extension.
                    if (f.Name.ToLower().Contains(prefix.ToLower())
                        && string.IsNullOrEmpty(f.Extension) 
                        && f.Name.Length >= prefix.Length + 3)
                    {
                        // Exactly two underscores are required, so "MBTutorAdv_v1_2" passes while
                        // "MBTutorAdv_v1_2_3" does not.
                        if (f.Name.Count(c => c == '_') == 2)
                        {
                            try
                            {
                                // Skips the first underscore and the character after it, then
                                // turns the remaining underscores into dots: "MBTutorAdv_v1_2"
                                // gives "1_2" and then "1.2".
                                var cutted = f.Name.Substring(f.Name.IndexOf('_') + 2);
                                cutted = cutted.Replace('_', '.');
                                var md5sum = LookForMD5CheckSum(f.FullName);
                                // Each entry has the form "version|file name|full path|md5", and
                                // the md5 part is empty when no sidecar file exists.
                                var line = cutted + "|" + f.Name + "|" + f.FullName + "|" + md5sum;
                                lresult.Add(line);
                            }
                            catch (Exception ex)
                            {
                                Logger2Pipe.GetInstance().Write_WARN("Can't process result of file " + f.FullName, ex, this);
                            }
                        }
                    }
                }
            }
            return lresult.ToArray();
        }

        private string LookForMD5CheckSum(string filePath)
        {
            if (!File.Exists(filePath))
            {
                Logger2Pipe.GetInstance().Write_WARN("private string lookForMD5(" + filePath + "); file not exists", this);
                return "";
            }
            // The checksum comes from a sibling file named after the update file plus ".md5", such
            // as "MBTutorAdv_v1_2.md5"; its text is returned untrimmed, and an empty string means
            // either file is missing.
            var checkSumPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileName(filePath) + ".md5");
            if (!File.Exists(checkSumPath))
            {
                Logger2Pipe.GetInstance().Write_WARN("private string lookForMD5(" + filePath + "); file not exists", this);
                return "";
            }
            var md5code = File.ReadAllText(checkSumPath);
            Logger2Pipe.GetInstance().Write_WARN("private string lookForMD5(" + filePath + "); saved MD5= '" + md5code + "'", this);
            return md5code;
        }

        /// <summary>
        /// Returns the path of the local copy when copying succeeds and otherwise returns the
        /// original path unchanged, so the result can always be passed to StartInstall.
        /// </summary>
        public string PrepareFileToInstall(string fileName)
        {
            Logger2Pipe.GetInstance().Write_TRACE("Alive", this);
            string newFile;
            if (TryCopyUpdateFilesToPC(fileName, out newFile))
            {
                return newFile;
            }
            return fileName;
        }

        public bool StartInstall(string fileName)
        {
            return Updater.StartInstall(fileName);
        }

        private bool TryCopyUpdateFilesToPC (string filePath, out string newFilePath)
        {
            Logger2Pipe.GetInstance().Write_TRACE("tryCopyUpdateFilesToPC(" + filePath + ",out...)", this);
            // The out value is cleared up front so it is empty whenever false is returned, both
            // when the source is missing and when the copy throws.
            newFilePath = "";
            if (File.Exists(filePath))
            {
                var p = new PathManager();
                // The copy goes into the directory from PathManager.GetUpdatesDicPath with ".exe"
                // appended, so "MBTutorAdv_v1_2" becomes "MBTutorAdv_v1_2.exe"; an existing file
                // of that name is overwritten.
                var newPath = Path.Combine(p.GetUpdatesDicPath(), Path.GetFileName(filePath) + ".exe");
                try
                {
                    Logger2Pipe.GetInstance().Write_INFO("Copying...", this);
                    File.Copy(filePath, newPath, true);
                    Logger2Pipe.GetInstance().Write_INFO("Copied. (" + newPath + ")", this);
                    newFilePath = newPath;
                }
                catch (Exception e)
                {
                    Logger2Pipe.GetInstance().Write_WARN(e, this);
                    return(false);
                }
                return(true);
            }
            return false;
        }

        public string ReadNetworkName(string fileName)
        {
            Logger2Pipe.GetInstance().Write_TRACE("USBWiFiPreparer.ReadNetworkName(" + fileName + ")", this);
            // fileName is resolved against the drive root, and the result is the value of the
            // first "Network" key, matched in any case, or an empty string when the drive, file or
            // key is missing.
            return ReadProperty("Network", fileName);
        }

        public string ReadPassword(string fileName)
        {
            Logger2Pipe.GetInstance().Write_TRACE("USBWiFiPreparer.ReadPassword(" + fileName + ")", this);
            return ReadProperty("Password", fileName);
        }

        public long ReadAuthenticationType(string fileName)
        {
            Logger2Pipe.GetInstance().Write_TRACE("USBWiFiPreparer.ReadAuthenticationType(" + fileName + ")", this);
            var val = ReadProperty("Authentication", fileName);
            WifiXMLProfile.AuthenticationType authType;
            // The lookup ignores case, so "wpa2-personal" and "3" both give WPA2Personal; an empty
            // or unknown value also falls back to WPA2Personal, and the enum is returned as its
            // integer value.
            if (!authDictionary.TryGetValue(val, out authType))
            {
                authType = WifiXMLProfile.AuthenticationType.WPA2Personal;
            }
            return (int)authType;
        }

        public bool ReadConnectAutomatically(string fileName)
        {
            Logger2Pipe.GetInstance().Write_TRACE("USBWiFiPerparer.ReadConnecAutomatically(" + fileName + ")", this);
            string val = ReadProperty("ConnectAutomatically", fileName).ToLower();
            // Only "0", "false" or "no", in any case, turn the option off; anything else means
            // true, including the empty string returned for a missing key or file.
            if (val == "0" || val == "false" || val == "no")
            {
                return false;
            }
            return true;
        }

        private string ReadProperty(string property, string fileName)
        {
            Logger2Pipe.GetInstance().Write_TRACE("USBWiFiPreparer.ReadProperty(" + property + ", " + fileName + ")", this);
            // Each call rescans the drives and rereads the whole file; every failure path yields
            // an empty string, so callers cannot tell a missing file from a missing key or an
            // empty value.
            if (IsPluggedUSB() && usbDrive != null)
            {
                var filePath = Path.Combine(usbDrive.Name, fileName);
                if (!File.Exists(filePath))
                {
                    Logger2Pipe.GetInstance().Write_WARN("File not exists", this);
                    return "";
                }
                var val = "";
                if (PropertyExist(property, filePath, out val))
                {
                    return val;
                }
            }
            return "";
        }

        /// <summary>
        /// Keys are compared with OrdinalIgnoreCase, so "wep" and "WEP" are the same entry; the
        /// digits 0 to 4 and several spellings of each mode are accepted.
        /// </summary>
        private Dictionary<string, WifiXMLProfile.AuthenticationType> authDictionary
            = new Dictionary<string, WifiXMLProfile.AuthenticationType>(StringComparer.OrdinalIgnoreCase)
        {
                //ints:
            { "0", WifiXMLProfile.AuthenticationType.NoAuthentication }, 
            { "1", WifiXMLProfile.AuthenticationType.WEP              }, 
            { "2", WifiXMLProfile.AuthenticationType.WPA              }, 
            { "3", WifiXMLProfile.AuthenticationType.WPA2Personal     },
            { "4", WifiXMLProfile.AuthenticationType.WPA2Enterprise   },
                //open:
            { "Open"               , WifiXMLProfile.AuthenticationType.NoAuthentication },
            { "None"               , WifiXMLProfile.AuthenticationType.NoAuthentication },
            { "No"                 , WifiXMLProfile.AuthenticationType.NoAuthentication },
            { "NoAuthentication"   , WifiXMLProfile.AuthenticationType.NoAuthentication },
            { "No Authentication"  , WifiXMLProfile.AuthenticationType.NoAuthentication },
                //WEP:
            { "WEP"                , WifiXMLProfile.AuthenticationType.WEP              },
                //WPA:
            { "WPA"                , WifiXMLProfile.AuthenticationType.WPA              },
            { "WPA2"               , WifiXMLProfile.AuthenticationType.WPA2Personal     },
            { "WPA2Personal"       , WifiXMLProfile.AuthenticationType.WPA2Personal     },
            { "WPA2-Personal"      , WifiXMLProfile.AuthenticationType.WPA2Personal     },
            { "Personal"           , WifiXMLProfile.AuthenticationType.WPA2Personal     },
            { "WPA2Enterprise"     , WifiXMLProfile.AuthenticationType.WPA2Enterprise   },
            { "WPA2-Enterprise"    , WifiXMLProfile.AuthenticationType.WPA2Enterprise   },
            { "Enterprise"         , WifiXMLProfile.AuthenticationType.WPA2Enterprise   }
        };

        private bool DumpLine(string line, out string prop, out string val)
        {
            prop = "";
            val = "";
            // Splits at the first '=', so "Password=a=b" gives key "Password" and value "a=b".
            // Neither part is trimmed, so "Network = Home" yields key "Network " and does not
            // match. Lines without '=' return false and are skipped.
            if (line.Contains(separator))
            {
                var i = line.IndexOf(separator);
                prop = line.Substring(0, i);
                val = line.Substring(i + 1);
                return true;
            }
            return false;
        }

        private bool PropertyExist(string property, string filePath, out string value)
        {
            var flines = File.ReadAllLines(filePath);
            string prop, val;
            foreach (var s in flines)
            {
                // The first line whose key matches, ignoring case, wins, and later duplicates are
                // ignored.
                if (DumpLine(s, out prop, out val) && property.ToLower() == prop.ToLower())
                {
                    value = val;
                    return true;
                }
            }
            value = "";
            return false;
        }
    }
}

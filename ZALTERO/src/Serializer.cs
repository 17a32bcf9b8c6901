/*
 * Stores string settings as key=value lines in text files under the settings directory, for COM
 * callers. Every call first resolves the file name, trying it as given and then with ".txt" added.
 * It reads or rewrites the whole file each time, so no state is kept between calls. Keys match
 * regardless of case, and a line splits at its first '=', so values may contain '='. WriteProperty
 * replaces the first matching line or appends a new one.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace ZALTERO
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("5470CE28-4B91-425A-92AF-A01D5FC0B6F2")]
    public class Serializer
    {
        const char separator = '=';

        PathManager pathManager = new PathManager();

        public void WriteProperty(string prop, string val, string fileName)
        {
            string filePath = "";
            if (this.GetFilePath(fileName, out filePath))
            {
                if (this.PropertyExist(prop, filePath))
                {
                    this.UpdateProp(prop, val, filePath);
                }
                else
                {
                    this.AddNewProp(prop, val, filePath);
                }
            }
        }

        /// <summary>
        /// Resolves fileName as given, then with ".txt" appended. When neither exists and
        /// createIfNotExist is true, it creates an empty ".txt" file, so "audio" becomes audio.txt.
        /// It returns false with an empty path when creation fails or was not requested.
        /// </summary>
        private bool GetFilePath(string fileName, out string filePath, bool createIfNotExist = true)
        {
            string pathRslt = Path.Combine(pathManager.GetSettingsDicPath(), fileName);
            if (File.Exists(pathRslt))
            {
                filePath = pathRslt; return true;
            }
            else
            {
                pathRslt += ".txt";
                if (File.Exists(pathRslt))
                {
                    filePath = pathRslt; return true;
                }
                else
                {
                    if (createIfNotExist)
                    {
                        try
                        {
                            File.Create(pathRslt).Close();
                            filePath = pathRslt; return true;
                        }
                        catch (Exception ex)
                        {
                            Logger2Pipe.GetInstance().Write_WARN(ex, this);
                            filePath = ""; return false;
                        }
                    }
                    else
                    {
                        filePath = ""; return false;
                    }
                }
            }

        }

        /// <summary>
        /// True when some line that contains '=' has a key equal to property, ignoring case; lines
        /// without '=' are ignored.
        /// </summary>
        private bool PropertyExist(string property, string filePath)
        {
            string[] lines = File.ReadAllLines(filePath);
            foreach (string line in lines)
            {
                string prop;
                string val;
                if (this.DumpLine(line, out prop, out val))
                {
                    if (property.ToLower() == prop.ToLower())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces only the first line whose key matches, writing the key in the caller's
        /// spelling, then rewrites the whole file.
        /// </summary>
        private void UpdateProp(string prop, string val, string filePath)
        {
            string[] lines = File.ReadAllLines(filePath);
            for (int i = 0; i <= lines.Length; i++)
            {
                string prop_sin, val_sin;
                if (this.DumpLine(lines[i], out prop_sin, out val_sin))
                {
                    if (prop.ToLower() == prop_sin.ToLower())
                    {
                        lines[i] = prop + separator + val;
                        File.WriteAllLines(filePath, lines);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Appends a new key=value line. WriteProperty calls it only after PropertyExist found no
        /// match, so writes through WriteProperty never add a duplicate key.
        /// </summary>
        private void AddNewProp(string prop, string val, string filePath)
        {
            string[] lines = new string[] { prop + separator + val };
            File.AppendAllLines(filePath, lines);
        }

        /// <summary>
        /// Splits at the first '=', so "path=a=b" gives key "path" and value "a=b". A line without
        /// '=' returns false with both outputs empty.
        /// </summary>
        private bool DumpLine(string line, out string prop, out string val)
        {
            prop = ""; val = "";

            if (line.Contains(separator))
            {
                int separatorPos = line.IndexOf(separator);
                prop = line.Substring(0, separatorPos);
                val = line.Substring(separatorPos + 1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns "" when the key is absent, so an empty value and a missing key read the same.
        /// Because GetFilePath creates missing files, reading from an unknown file name leaves an
        /// empty file behind.
        /// </summary>
        public string ReadProperty(string prop, string fileName)
        {
            string filePath = "";

            if (this.GetFilePath(fileName, out filePath))
            {
                if (this.PropertyExist(prop, filePath))
                {
                    string[] lines = File.ReadAllLines(filePath);
                    foreach (string line in lines)
                    {
                        string p;
                        string v;
                        if (this.DumpLine(line, out p, out v))
                        {
                            if (prop.ToLower() == p.ToLower())
                            {
                                return v;
                            }
                        }
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Passes false so a missing file is not created just to be deleted. Returns true only when
        /// the file existed and is gone after DeleteFileUntilDone.
        /// </summary>
        public bool DeletePropertiesFile(String fileName)
        {
            string filePath = "";
            if (this.GetFilePath(fileName, out filePath, false))
            {
                if (File.Exists(filePath))
                {
                    Statics stats = new Statics();
                    stats.DeleteFileUntilDone(filePath, 10);
                    if (File.Exists(filePath))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}

/*
 * Reads Wi-Fi settings from a key=value text file at the root of the first ready removable drive
 * and returns the network name, password, authentication type and auto-connect flag. Every public
 * reader goes through ReadProperty. That method rescans the drives via IsPluggedUSB, opens the
 * named file on the drive root and takes the first line whose key matches, ignoring case. A
 * missing drive, file or key all produce an empty string, which the typed readers then map to
 * their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ZALTERO
{
    /// <summary>
    /// Exposed to COM with an AutoDual class interface; only the four Read methods are public, and
    /// the drive scan is repeated inside every call.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("25854D3C-11A2-4817-939F-A82C292FC272")]
    public class USBWiFiPreparer
    {
        /// <summary>
        /// Holds the drive found by the latest successful scan; a failed scan leaves it as it was.
        /// </summary>
        private DriveInfo usbDrive;

        private const char separator = '=';

        /// <summary>
        /// Chooses the first ready removable drive in DriveInfo.GetDrives order, so with several
        /// sticks plugged in only that one is read.
        /// </summary>
        private bool IsPluggedUSB()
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

        public string ReadNetworkName(string fileName)
        {
            Logger2Pipe.GetInstance().Write_TRACE("USBWiFiPreparer.ReadNetworkName(" + fileName + ")", this);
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
            // The lookup ignores case; an empty or unrecognised value, for instance when the key
            // is absent, falls back to WPA2Personal. The enum is cast to int and widened to long.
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
            // Only "0", "false" or "no", in any case, yield false; a missing key or file gives an
            // empty string and so yields true.
            if (val == "0" || val == "false" || val == "no")
            {
                return false;
            }
            return true;
        }

        private string ReadProperty(string property, string fileName)
        {
            Logger2Pipe.GetInstance().Write_TRACE("USBWiFiPreparer.ReadProperty(" + property + ", " + fileName + ")", this);
            if (IsPluggedUSB() && usbDrive != null)
            {
                // fileName is taken relative to the drive root, so "wifi.txt" on drive "E:\"
                // becomes "E:\wifi.txt".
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
        /// Case-insensitive table that maps the digits 0 to 4 and the named spellings to
        /// authentication types; anything not listed misses and falls back in
        /// ReadAuthenticationType.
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
            if (line.Contains(separator))
            {
                // Splits at the first '=' only, so "Password=a=b" gives value "a=b"; keys and
                // values are not trimmed, so spaces around '=' stop a key from matching.
                var i =  line.IndexOf(separator);
                prop = line.Substring(0, i);
                val = line.Substring(i + 1);
                return true;
            }
            return false;
        }

        private bool PropertyExist(string property, string filePath, out string value)
        {
            // The whole file is read on every lookup, and the first line with a matching key wins.
            var flines = File.ReadAllLines(filePath);
            string prop, val;
            foreach (var s in flines)
            {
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

/*
 * Exposes Wi-Fi control to COM clients: WiFiManager lists visible networks, connects with a
 * password, removes saved profiles, adds profiles from generated XML, switches the adapter on or
 * off, probes Internet reachability and runs a command-line network repair. Listing and connecting
 * go through SimpleWifi's Wifi object, while scans, profile enumeration and profile writing go
 * through the interfaces of its WlanClient; both are created once in the constructor and shared by
 * every call. Names and passwords are turned into XML character references by ReplaceForXML before
 * lookup or profile building, and WifiXMLProfile embeds them in a Windows WLAN profile document.
 * Most operations log through Logger2Pipe and report failure through return codes or booleans,
 * though several let exceptions propagate to the caller.
 */
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using SimpleWifi;

namespace ZALTERO
{
    /// <summary>
    /// AutoDual with a fixed GUID publishes the public methods to COM callers as a dual interface
    /// under a stable class identifier.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("4947477C-B0A6-4A0F-A023-60ACDEC76353")]
    public class WiFiManager
    {
        /// <summary>
        /// Supplies the access point list used for lookups, connecting and profile deletion, and
        /// performs Disconnect.
        /// </summary>
        private SimpleWifi.Wifi wifi_;
        /// <summary>
        /// Gives direct access to the wireless interfaces for scans, profile enumeration and
        /// SetProfile.
        /// </summary>
        private SimpleWifi.Win32.WlanClient wlanClient_;
        /// <summary>
        /// Adapter name matched case-insensitively against the WMI NetConnectionID,
        /// NetworkInterface.Name and WlanInterface.InterfaceName; the netsh command lines write the
        /// same name out literally.
        /// </summary>
        private const string defaultNetworkAdapterName = "Wi-Fi";

        public void Empty() { }

        /// <summary>
        /// Both clients live as long as this object, and every public method works through them.
        /// </summary>
        public WiFiManager()
        {
            wifi_ = new SimpleWifi.Wifi();
            wlanClient_ = new SimpleWifi.Win32.WlanClient();
        }

        /// <summary>
        /// Each returned entry is two flag digits followed by the network name: the first digit is
        /// 1 when connected, the second is 1 when a saved profile exists. For example, "10Home"
        /// means connected to Home without a saved profile. Returns an empty array if listing
        /// fails.
        /// </summary>
        public string[] GetAvailableNetworks() // throws if something is wrong
        {
            Logger2Pipe.GetInstance().Write_TRACE("GetAvailableNetworks()", this);

            IEnumerable<AccessPoint> availableWiFi = null;
            if (!TryGetAccessPoints(out availableWiFi))
                return new string[0];

            List<string> availableNames = new List<string>();
            foreach (var wifi in availableWiFi)
            {
                // Null or empty names are skipped.
                if (!string.IsNullOrEmpty(wifi.Name) || !string.IsNullOrWhiteSpace(wifi.Name))
                {
                    int isConnected = 0;
                    // A flag that throws while being read is reported as 0 instead of dropping the
                    // network from the result.
                    try { isConnected = wifi.IsConnected ? 1 : 0; }
                    catch (System.Exception) { }

                    int hasProfile = 0;
                    try { hasProfile = wifi.HasProfile ? 1 : 0; }
                    catch (System.Exception) { }
                    availableNames.Add(isConnected.ToString() + hasProfile.ToString() + wifi.Name);
                }
            }

            return availableNames.ToArray();
        }

        /// <summary>
        /// On failure the out value is null and the exception has already been logged, so callers
        /// only need to check the returned flag.
        /// </summary>
        private bool TryGetAccessPoints(out IEnumerable<AccessPoint> accessPoints)
        {
            bool successFlag = true;
            try
            {
                accessPoints = wifi_.GetAccessPoints();
                // Errors from the scan are caught and logged inside DoRefreshAvailableWifi, so
                // they never turn a successful listing into a failure.
                DoRefreshAvailableWifi();
            }
            catch (System.Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
                accessPoints = null;
                successFlag = false;
            }
            return successFlag;
        }

        /// <summary>
        /// Requests a scan on every wireless interface; any exception is logged and swallowed so
        /// callers continue.
        /// </summary>
        private void DoRefreshAvailableWifi()
        {
            try
            {
                if (wlanClient_.Interfaces != null)
                {
                    foreach (var wlanInterface in wlanClient_.Interfaces)
                    {
                        wlanInterface.Scan();
                    }
                }
            }
            catch (System.Exception e) { Logger2Pipe.GetInstance().Write_WARN(e, this); }
        }

        /// <summary>
        /// Public entry point to request a scan without reading the network list.
        /// </summary>
        public void RefreshAvailableWifi()
        {
            DoRefreshAvailableWifi();
        }

        // return values
        // 0=success
        // 1=failed get access points1
        // 2=invalid password format
        // 3=failed reconnect
        // 4=no available wifi
        // 5=wifi_name not found in available wifi
        // 6=not found ap after connect
        // 7=failed get access points2
        // 8=failed connect
        // 9=not connected to ap
        // 77=exception on win32-api connect ap
        public int Connect(string wifi_name, string password) // throws if something is wrong
        {
            // The password is never written to the trace, only the network name.
            Logger2Pipe.GetInstance().Write_TRACE("Connect(" + wifi_name + ",...)", this);

            bool connectResult = false;
            bool profileWritten = false;

            IEnumerable<AccessPoint> availableWiFi;
            // The list is read before escaping, but GetAccessPoint escapes each access point name
            // itself, so both sides of the comparison end up escaped.
            if (!TryGetAccessPoints(out availableWiFi))
                return 1;
            
            // Name and password are XML-escaped before lookup and connect. An SSID containing &,
            // <, >, ' or " is compared in escaped form against the escaped access point names.
            wifi_name = ReplaceForXML(wifi_name);
            password = ReplaceForXML(password);

            // do we have any available Wi-Fi networks
            if (availableWiFi.ToList().Count > 0)
            {
                // get specific Wi-Fi network and attempt to connect
                AccessPoint accessPoint = GetAccessPoint(availableWiFi, wifi_name);
                if (accessPoint != null)
                {
                    // Wlan-specific security data
                    AuthRequest authRequest = new AuthRequest(accessPoint);
                    // Stays true unless a saved profile exists for a secured network; it tells
                    // Connect whether to write a new profile.
                    bool overwrite = true;

                    // For an open network no password is set and a fresh profile is written with
                    // overwrite left true.
                    if (authRequest.IsPasswordRequired)
                    {
                        if (accessPoint.HasProfile)
                        {
                            // An existing profile is reused as is, so the supplied password is
                            // neither checked nor applied.
                            overwrite = false;
                        }

                        // check password
                        if (overwrite) // if checked password agains existing profile, not wise
                        {
                            if (accessPoint.IsValidPassword(password))
                            {
                                authRequest.Password = password;
                            }
                            else
                            {
                                Logger2Pipe.GetInstance().Write_WARN("Invalid password format!", this);
                                // There is no saved profile on this branch, so this call removes
                                // nothing for a network that is still listed.
                                ForgetProfile(accessPoint.Name);

                                return 2;
                            }
                        }
                    }

                    try
                    {
                        // Recorded before the attempt so the failure path after reconnecting
                        // removes only a profile that this call wrote.
                        profileWritten = overwrite;
                        connectResult = accessPoint.Connect(authRequest, overwrite);
                    }
                    catch (System.Exception e)
                    {
                        Logger2Pipe.GetInstance().Write_WARN(e, this);
                        // Any exception thrown by the library during Connect maps to 77, and no
                        // profile cleanup is done.
                        return 77;
                    }
                }
                else
                {
                    return 5;
                }
            }
            else
            {
                return 4;
            }

            // seems we were never connected
            bool we_are_connected = false;

            // The list is read again and the network looked up by name, so the outcome depends on
            // IsConnected, not on the boolean returned by Connect.
            availableWiFi = null;
            if (TryGetAccessPoints(out availableWiFi))
            {
                AccessPoint apAfterConnect = GetAccessPoint(availableWiFi, wifi_name);
                if (apAfterConnect != null)
                {
                    // A network found but not connected removes a profile written by this call and
                    // returns 8, so the forget-and-return-9 branch below is only reached when connected.
                    if (apAfterConnect.IsConnected)
                        we_are_connected = true;
                    else
                    {
                        if (profileWritten)
                            ForgetProfile(apAfterConnect.Name);
                        return 8;
                    }

                    // The library's own connect result is only logged.
                    Logger2Pipe.GetInstance().Write_WARN(string.Format("connect result= {0}", connectResult), this);
                    if (!we_are_connected)
                    {
                        ForgetProfile(apAfterConnect.Name);
                        return 9;
                    }
                }
                else
                    return 6;
            }
            else
                return 7;

            // success
            if (we_are_connected)
                return 0;

            return 3;
        }

        /// <summary>
        /// Returns the first access point whose escaped, lower-cased name equals wifi_name
        /// lower-cased, or null. For example, a network named "Cafe&amp;Co" becomes
        /// "cafe&amp;#38;co" and matches a request escaped to "Cafe&amp;#38;Co". wifi_name is
        /// expected to be escaped already.
        /// </summary>
        private AccessPoint GetAccessPoint(IEnumerable<AccessPoint> availableWiFi, string wifi_name)
        {
            foreach (var ap in availableWiFi)
            {
                if (ReplaceForXML(ap.Name).ToLower().Equals(wifi_name.ToLower()))
                {
                    return ap;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Disconnects through the library; exceptions reach the caller.
        /// </summary>
        public void Disconnect() // throws if something is wrong
        {
            Logger2Pipe.GetInstance().Write_TRACE("Disconnect()", this);

            wifi_.Disconnect();
        }

        /// <summary>
        /// Deletes the saved profile of the first currently visible network whose name matches
        /// case-insensitively and has a profile. Names are compared unescaped here, unlike in
        /// Connect. Returns false when listing fails, no network matches, or the match has no
        /// profile.
        /// </summary>
        public bool ForgetProfile(string wifi_name)
        {
            Logger2Pipe.GetInstance().Write_TRACE("ForgetProfile(" + wifi_name + ")", this);

            IEnumerable<AccessPoint> availableWiFi = null;
            if (!TryGetAccessPoints(out availableWiFi))
                return false;

            List<AccessPoint> accessPoints = availableWiFi.ToList();

            // do we have any available Wi-Fi networks
            if (accessPoints.Count > 0)
            {
                // go through our available networks
                foreach (AccessPoint accessPoint in accessPoints)
                {
                    if (wifi_name.ToLower().Equals(accessPoint.Name.ToLower()))
                    {
                        if (accessPoint.HasProfile)
                        {
                            accessPoint.DeleteProfile();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes every saved profile on every wireless interface except those named "s3p" or
        /// "abc" in any letter case.
        /// </summary>
        public bool ForgetAllKnownProfiles() // throws if something is wrong
        {
            try
            {
                // Interfaces and profiles are copied into lists before deletion starts, so
                // removing a profile does not disturb the loop.
                var wlanInterfaces = wlanClient_.Interfaces.ToList();
                foreach (SimpleWifi.Win32.WlanInterface wlanInterface in wlanInterfaces)
                { 
                    var wifiProfiles = wlanInterface.GetProfiles().ToList();
                    foreach (SimpleWifi.Win32.Interop.WlanProfileInfo profileInfo in wifiProfiles)
                    {
                        if (profileInfo.profileName.ToLower() != "s3p"
                            && profileInfo.profileName.ToLower() != "abc")
                            wlanInterface.DeleteProfile(profileInfo.profileName);
                    }
                }
            }
            catch (System.Exception e)
            {
                // An exception stops the loop, and profiles deleted before it stay deleted.
                Logger2Pipe.GetInstance().Write_WARN(e, this);
                return false;
            }
            return true;
        }

        public bool IsInternetConnection()
        {
            // I use two checks: if first is true, second will not check normally
            // And it can give also to our app some time to stabilize connection
            bool result1 = CheckInternetConnection2("www.google.com"); 
            // Both probes run on every call; the result is true when at least one of them got a
            // response.
            bool result2 = CheckInternetConnection2("www.youtube.com");

            if (!result1 && !result2)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns true only if an HTTP GET to the host opens and a DNS lookup of the same host
        /// succeeds; any exception gives false.
        /// </summary>
        private bool CheckInternetConnection(string wwwNameWithoutHttp)
        {
            try
            {
                using (var client = new WebClient())
                using (client.OpenRead("http://" + wwwNameWithoutHttp))
                {
                    Dns.GetHostEntry(wwwNameWithoutHttp);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool CheckInternetConnection2(string wwwNameWithoutHttp)
        {
            try
            {
                // Plain HTTP to the host root with keep-alive off.
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://" + wwwNameWithoutHttp);
                request.KeepAlive = false;
                // Milliseconds, so each probe gives up after 1.5 seconds.
                request.Timeout = 1500;
                // GetResponse throws for timeouts, DNS failures and error status codes, so
                // reaching the using block means the host answered with a non-error status.
                using (var response = (System.Net.HttpWebResponse)request.GetResponse())
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true immediately when the adapter is already in the requested state. Otherwise
        /// it calls the WMI Enable or Disable method on the adapter whose NetConnectionID matches,
        /// and falls back to netsh when that call does not return 0 or no adapter matched.
        /// </summary>
        public bool SwitchNetworkAdapterStateTo(bool enabled) // throws if something is wrong
        {
            Logger2Pipe.GetInstance().Write_TRACE(string.Format("SwitchNetworkAdapterStateTo({0})", enabled), this);

            if (IsNetworkAdapterStateON() == enabled)
                return true;

            ManagementClass objMC = new ManagementClass("Win32_NetworkAdapter");
            ManagementObjectCollection objMOC = objMC.GetInstances();

            // Stays -1 when no adapter matches, which sends control to the netsh fallback.
            int invokeMethodResult = -1;
            foreach (ManagementObject objMO in objMOC)
            {
                if (objMO["NetConnectionID"] != null
                    && objMO["NetConnectionID"].ToString().ToLower().Equals(defaultNetworkAdapterName.ToLower()))
                {
                    if (enabled)
                    {
                        // The WMI method's return value is parsed as an integer; 0 means success
                        // for Enable and Disable.
                        invokeMethodResult = int.Parse(objMO.InvokeMethod("Enable", null).ToString());
                        break;
                    }
                    else
                    {
                        invokeMethodResult = int.Parse(objMO.InvokeMethod("Disable", null).ToString());
                        break;
                    }
                }
            }

            Logger2Pipe.GetInstance().Write_TRACE(string.Format("invokeMethodResult= {0}", invokeMethodResult), this);

            if (invokeMethodResult == 0)
                return true;

            Logger2Pipe.GetInstance().Write_TRACE("Wrong invokeMethodResult or not found Wi-Fi, lets alternative method", this);

            // alternative method
            // call os with netsh
            {
                string command = enabled ? "Enable" : "Disable";

                try
                {
                    // The adapter name is written into the argument string here rather than taken
                    // from defaultNetworkAdapterName.
                    ProcessStartInfo psIP = new ProcessStartInfo("netsh", "interface set interface \"Wi-Fi\" " + command);
                    Process p = new Process();
                    p.StartInfo = psIP;
                    p.Start();
                    p.WaitForExit();
                    // Returns true once the process exits; netsh's exit code is not checked.
                    return true;
                }
                catch (System.Exception e)
                {
                    Logger2Pipe.GetInstance().Write_ERROR(e, this);
                    return false;
                }
            }
        }

        /// <summary>
        /// Reports on when an interface with the name "Wi-Fi" in any letter case appears in the
        /// system's current interface list.
        /// </summary>
        public bool IsNetworkAdapterStateON()
        {
            Logger2Pipe.GetInstance().Write_TRACE("IsNetworkAdapterStateON()", this);

            bool result = NetworkInterface.GetAllNetworkInterfaces().Any(a => a.Name.ToLower().Equals(defaultNetworkAdapterName.ToLower()));
            Logger2Pipe.GetInstance().Write_TRACE(string.Format("IsNetworkAdapterStateON() result= {0}", result), this);
            return result;
        }

        /// <summary>
        /// Runs seven network reset commands one after another: DHCP for the address and DNS,
        /// winsock reset, release, IP stack reset, DNS cache flush, and renew. A failing step is
        /// logged and the next one still runs. The release comes before the renew so a new lease is
        /// requested at the end.
        /// </summary>
        public void RepairConnection()
        {
            Logger2Pipe.GetInstance().Write_TRACE("RepairConnection()", this);

            // One Process object is reused; each step overwrites FileName and Arguments and starts
            // it again after the previous run has exited.
            Process p = new Process();
            p.StartInfo.UseShellExecute = false;
            // Commands run hidden and without the shell so no console windows appear.
            p.StartInfo.CreateNoWindow = true;

            Logger2Pipe.GetInstance().Write_INFO("1/7", this);
            p.StartInfo.FileName = "netsh.exe";
            p.StartInfo.Arguments = "interface ip set address \"Wi-Fi\" dhcp";
            try
            {
                p.Start();
                p.WaitForExit();
                Logger2Pipe.GetInstance().Write_INFO("ok", this);
            }
            catch (System.Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
            }

            Logger2Pipe.GetInstance().Write_INFO("2/7", this);
            p.StartInfo.FileName = "netsh.exe";
            p.StartInfo.Arguments = "interface ip set dns \"Wi-Fi\" dhcp";
            try
            {
                p.Start();
                p.WaitForExit();
                Logger2Pipe.GetInstance().Write_INFO("ok", this);
            }
            catch (System.Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
            }

            Logger2Pipe.GetInstance().Write_INFO("3/7", this);
            p.StartInfo.FileName = "netsh.exe";
            p.StartInfo.Arguments = "winsock reset";
            try
            {
                p.Start();
                p.WaitForExit();
                Logger2Pipe.GetInstance().Write_INFO("ok", this);
            }
            catch (System.Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
            }

            Logger2Pipe.GetInstance().Write_INFO("4/7", this);
            p.StartInfo.FileName = "ipconfig.exe";
            p.StartInfo.Arguments = "/release";
            try
            {
                p.Start();
                p.WaitForExit();
                Logger2Pipe.GetInstance().Write_INFO("ok", this);
            }
            catch (System.Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
            }

            Logger2Pipe.GetInstance().Write_INFO("5/7", this);
            p.StartInfo.FileName = "netsh.exe";
            p.StartInfo.Arguments = "int ip reset";
            try
            {
                p.Start();
                p.WaitForExit();
                Logger2Pipe.GetInstance().Write_INFO("ok", this);
            }
            catch (System.Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
            }

            Logger2Pipe.GetInstance().Write_INFO("6/7", this);
            p.StartInfo.FileName = "ipconfig.exe";
            p.StartInfo.Arguments = "/flushdns";
            try
            {
                p.Start();
                p.WaitForExit();
                Logger2Pipe.GetInstance().Write_INFO("ok", this);
            }
            catch (System.Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
            }

            Logger2Pipe.GetInstance().Write_INFO("7/7", this);
            p.StartInfo.FileName = "ipconfig.exe";
            p.StartInfo.Arguments = "/renew";
            try
            {
                p.Start();
                p.WaitForExit();
                Logger2Pipe.GetInstance().Write_INFO("ok", this);
            }
            catch (System.Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
            }
        }

        /// <summary>
        /// Replaces &amp;, &lt;, &gt;, ' and " with numeric character references and copies every
        /// other character. For example, a'b becomes a&amp;#39;b. An empty string returns empty;
        /// null throws when the loop starts. Applying it twice escapes the ampersands again.
        /// </summary>
        private string ReplaceForXML(string orig)
        {
            string rep = "";
            foreach (char chr in orig)
            {
                switch (chr)
                {
                    case '&':
                        rep += "&#38;";
                        break;

                    case '<':
                        rep += "&#60;";
                        break;

                    case '>':
                        rep += "&#62;";
                        break;

                    case '\'':
                        rep += "&#39;";
                        break;

                    case '"':
                        rep += "&#34;";
                        break;

                    default:
                        rep += chr;
                        break;
                }
            }

            return rep;
        }

        // returns
        // 0=successs
        // 1=wrong user input data
        // 2=failed
        public int AddWifiManually(string networkName, int securityType, string password, bool connectAutomatically)
        {
            // password must not be null because its Length is read for the trace; only the length
            // is logged, never the value.
            Logger2Pipe.GetInstance().Write_TRACE($"AddWifiManually({networkName},{securityType},passwordhere, lnght={password.Length},{connectAutomatically})", this);

            // Both values are escaped here because WifiXMLProfile inserts them into the XML
            // unchanged.
            networkName = ReplaceForXML(networkName);
            password = ReplaceForXML(password);

            // securityType is cast without a range check; values outside 0 to 4 reach the default
            // branches and become WPA2PSK with AES.
            WifiXMLProfile xmlProfile = new WifiXMLProfile(networkName, (WifiXMLProfile.AuthenticationType)securityType, password, connectAutomatically);

            var wlanInterfaces = wlanClient_.Interfaces.ToList();
            foreach (SimpleWifi.Win32.WlanInterface wlanInterface in wlanInterfaces)
            {
                // Only an interface with the name "Wi-Fi" in any letter case receives the profile.
                if (wlanInterface.InterfaceName.ToLower() == defaultNetworkAdapterName.ToLower())
                {
                    Logger2Pipe.GetInstance().Write_TRACE("Found interface Wi-Fi)", this);
                    SimpleWifi.Win32.Interop.WlanReasonCode reasonCode = SimpleWifi.Win32.Interop.WlanReasonCode.UNKNOWN;
                    try
                    {
                        // Writes the profile for all users and overwrites an existing one with the
                        // same name.
                        reasonCode = wlanInterface.SetProfile(SimpleWifi.Win32.Interop.WlanProfileFlags.AllUser, xmlProfile.GetXMLProfile(), true);
                    }
                    catch (System.Exception e)
                    {
                        Logger2Pipe.GetInstance().Write_WARN(e, this);
                        // An exception from SetProfile, for example profile XML the system
                        // rejects, is reported as 1.
                        return 1;
                    }

                    // A non-success reason code moves on to the next interface; if no matching
                    // interface succeeds, the method returns 2.
                    if (reasonCode != SimpleWifi.Win32.Interop.WlanReasonCode.Success)
                        continue;

                    return 0;
                }
                else
                {
                    Logger2Pipe.GetInstance().Write_TRACE("Not found fitted interface, it's= " + wlanInterface.InterfaceName, this);
                }
            }

            return 2;
        }
    }

    /// <summary>
    /// Holds the values for one manually added network and renders them as a Windows WLAN profile
    /// XML document.
    /// </summary>
    internal class WifiXMLProfile
    {
        /// <summary>
        /// Members are numbered 0 to 4, which is the integer range AddWifiManually accepts as
        /// securityType.
        /// </summary>
        public enum AuthenticationType
        {
            NoAuthentication,
            WEP,
            WPA,
            WPA2Personal,
            WPA2Enterprise
        }

        /// <summary>
        /// Stores the values unchanged; callers pass a name and password that are already
        /// XML-escaped.
        /// </summary>
        public WifiXMLProfile(string networkName, AuthenticationType securityType, string password, bool connectAutomatically)
        {
            ProfileName = networkName;
            AuthenticationType_ = securityType;
            Password = password;
            ConnectAutomatically = connectAutomatically;
        }

        public string ProfileName { get; private set; }
        public string Password { get; private set; }
        public bool ConnectAutomatically { get; private set; }
        public AuthenticationType AuthenticationType_ { get; private set; }

        /// <summary>
        /// The escaped name is used both as the profile name and as the SSID name, and the password
        /// goes into keyMaterial as a plain passphrase, since protected is false.
        /// </summary>
        public string GetXMLProfile()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("<WLANProfile xmlns=\"http://www.microsoft.com/networking/WLAN/profile/v1\">");
            sb.AppendLine("<name>" + ProfileName + "</name>");
            sb.AppendLine("<SSIDConfig>");
            sb.AppendLine("<SSID>");
            // The hex form is taken from the unescaped name encoded as UTF-8. For example, an
            // escaped name such as a&#38;b yields the hex of the original characters a&b.
            sb.AppendLine("<hex>" + GetProfileNameAsHEX() + "</hex>");
            sb.AppendLine("<name>" + ProfileName + "</name>"); // из-за этого тэга приходится в параметрах выбора профиля делать вторую замену " на &#34;
            sb.AppendLine("</SSID>");
            sb.AppendLine("</SSIDConfig>");
            sb.AppendLine("<connectionType>ESS</connectionType>");
            string ca = ConnectAutomatically ? "auto" : "manual";
            sb.AppendLine("<connectionMode>" + ca + "</connectionMode>");
            sb.AppendLine("<MSM>");
            sb.AppendLine("<security>");
            sb.AppendLine("<authEncryption>");
            sb.AppendLine("<authentication>" + GetValueOfAuthentication(AuthenticationType_) + "</authentication>");
            sb.AppendLine("<encryption>" + GetEncryptionForAuthentication(AuthenticationType_) + "</encryption>");
            sb.AppendLine("<useOneX>false</useOneX>");
            sb.AppendLine("</authEncryption>");
            sb.AppendLine("<sharedKey>");
            sb.AppendLine("<keyType>passPhrase</keyType>");
            sb.AppendLine("<protected>false</protected>");
            sb.AppendLine("<keyMaterial>" + Password + "</keyMaterial>");
            sb.AppendLine("</sharedKey>");
            sb.AppendLine("</security>");
            sb.AppendLine("</MSM>");
            sb.AppendLine("</WLANProfile>");
            return sb.ToString();
        }

        /// <summary>
        /// Decodes the character references back to the original text, encodes it as UTF-8 and
        /// prints the bytes as uppercase hex without separators. For example, "Café" gives the
        /// bytes 43 61 66 C3 A9 and returns "436166C3A9".
        /// </summary>
        private string GetProfileNameAsHEX()
        {
            return System.BitConverter.ToString(System.Text.Encoding.UTF8.GetBytes(System.Net.WebUtility.HtmlDecode(ProfileName))).Replace("-", "");
        }

        /// <summary>
        /// Maps the enum to the schema's authentication keyword; WPA2Enterprise maps to "WPA2" and
        /// WPA2Personal to "WPA2PSK".
        /// </summary>
        private string GetValueOfAuthentication(AuthenticationType authenticationType)
        {
            switch (authenticationType)
            {
                case AuthenticationType.NoAuthentication:
                    return "open";

                case AuthenticationType.WEP:
                    return "WEP"; 

                case AuthenticationType.WPA:
                    return "WPA"; 

                case AuthenticationType.WPA2Personal:
                    return "WPA2PSK"; 

                case AuthenticationType.WPA2Enterprise:
                    return "WPA2";

                default:
                    Logger2Pipe.GetInstance().Write_WARN("Unknown authentication type!", this);
                    // Если мы не опознали реальный тип шифрования, то есть смысл его устанавливать приблежённым, а не "что попало"
                    return "WPA2PSK";
            }
        }

        /// <summary>
        /// Gives the cipher paired with each authentication type: none for open, WEP for WEP, TKIP
        /// for WPA, and AES for both WPA2 types.
        /// </summary>
        private string GetEncryptionForAuthentication(AuthenticationType authenticationType)
        {
            switch (authenticationType)
            {
                case AuthenticationType.NoAuthentication:
                    return "none";

                case AuthenticationType.WEP:
                    return "WEP"; // WEP or WEP-40bit or WEP-104bit ...?

                case AuthenticationType.WPA:
                    return "TKIP"; // TKIP or TKIP-40bit or TKIP-104bit ...?

                case AuthenticationType.WPA2Personal:
                    return "AES";

                case AuthenticationType.WPA2Enterprise:
                    return "AES";

                default:
                    Logger2Pipe.GetInstance().Write_WARN("Unknown authentication type! (getencryption)", this);
                    // Если мы не опознали реальный тип шифрования, то есть смысл его устанавливать приблежённым, а не "что попало"
                    return "AES";
            }
        }
    }
}

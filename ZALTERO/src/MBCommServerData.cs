/*
 * Gives COM clients the address and port of a server, read once in the constructor from a JSON
 * document downloaded over HTTP. If the download throws, fixed local defaults are stored and
 * logged instead. The two getters only log a trace and return the stored values.
 */
using System;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace ZALTERO
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("A399BC8A-D7E7-446F-AD15-CA53522FE34D")]
    public class MBCommServerData
    {
        public MBCommServerData()
        {
            Logger2Pipe.GetInstance().Write_TRACE("MBCommServerData()", this);

            //-----
            string jsonString;
            // UTF-8 is set so that DownloadString decodes non-ASCII text in the JSON correctly.
            using (WebClient wc = new WebClient() { Encoding = System.Text.Encoding.UTF8 })
            {
                try
                {
                    jsonString = wc.DownloadString("http://config.example/MB_Tutor_test/MB-Comm/serverInfo.json");
                }
                catch (Exception e)
                {
                    // Only the download is guarded; errors while parsing the JSON below are not
                    // caught here.
                    Logger2Pipe.GetInstance().Write_WARN(e, this);
                    #region localConfig
                    Logger2Pipe.GetInstance().Write_INFO("Set data to default:", this);
                    // Falls back to the loopback address and a fixed port, so callers still
                    // receive usable values.
                    address = "127.0.0.1";
                    port = 1939;
                    Logger2Pipe.GetInstance().Write_INFO("address= " + address, this);
                    Logger2Pipe.GetInstance().Write_INFO(String.Format("port= {0}", port), this);
                    #endregion
                    return;
                }
            }

            // The JSON is parsed dynamically. server_address and tutor_port are read by name and
            // converted to string and int when assigned.
            dynamic jsonObject = JsonConvert.DeserializeObject(jsonString);
            address = jsonObject.server_address;
            port = jsonObject.tutor_port;

            Logger2Pipe.GetInstance().Write_INFO("address= " + address, this);
            Logger2Pipe.GetInstance().Write_INFO(String.Format("port= {0}", port), this);
        }

        public string GetServerAddress()
        {
            Logger2Pipe.GetInstance().Write_TRACE("GetServerAddress()", this);
            return address;
        }

        public int GetServerPort()
        {
            Logger2Pipe.GetInstance().Write_TRACE("GetServerPort()", this);
            return port;
        }

        //---------------------------------------------------------------------

        private readonly string address = "";
        /// <summary>
        /// Both fields are readonly and set only in the constructor, from the JSON or from the
        /// fallback.
        /// </summary>
        private readonly int port = 0;
    }
}

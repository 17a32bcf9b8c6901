namespace Tut_Updater
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Text;
    using System.Threading;

    internal class MBDisplay
    {
        private string prompt_pleasewait = "";
        private string prompt_restoring = "";
        private string prompt_updating = "";
        private SerialPort serialPort;

        public MBDisplay(string prompt_updating, string prompt_pleasewait, string prompt_restoringPrevVer)
        {
            this.prompt_updating = prompt_updating;
            this.prompt_pleasewait = prompt_pleasewait;
            this.prompt_restoring = prompt_restoringPrevVer;
            SerialConfig sconfig;
            try
            {
                // Only the object under the "UART" key is deserialized. Any failure here, such as
                // a missing file, bad JSON or a missing key, lands in the catch and leaves every
                // setting at its default.
                sconfig = JsonConvert.DeserializeObject<SerialConfig>(JObject.Parse(File.ReadAllText(System.IO.Path.Combine(PathManager.GetMainAppDicPath(), "configs", "uart_config.json"))).SelectToken("UART").ToString());
            }
            catch (Exception exception)
            {
                exception.WriteDetails2Log();
                sconfig = new SerialConfig();
            }
            // Makes up to four attempts, pausing 1500, 2000, 2500 and 3000 ms after the failures.
            // The last pause happens even though no attempt follows it.
            for (int num = 0; num <= 3; num++)
            {
                if (prepareSerialPort(sconfig))
                {
                    break;
                }
                Thread.Sleep(0x5dc + num * 500);
            }
        }

        public void ChangeProgressTo(int percentage)
        {
            Log.GetInstance().Write2Log(string.Format("ChangeProgressTo= {0}", percentage));
            // E.g. 40 gives line one "<updating prompt> 40%" and the speech " 40%.  ".
            string str = percentage.ToString() + "%";
            sendText(this.prompt_updating + " " + str, this.prompt_pleasewait, "", "");
            TTS.GetInstance().Speak(" " + str + ".  ");
        }

        /// <summary>
        /// Frame layout is '{', a space, a zero byte, a length byte equal to the payload size plus
        /// three, the payload, then '}'. The text is encoded with the system default code page.
        /// </summary>
        private byte[] buildFrame(string lines)
        {
            byte[] bytes = Encoding.Default.GetBytes(lines);
            int num = bytes.Length + 3;
            List<byte> list = new List<byte>();
            list.Add(0x7b);
            list.Add(0x20);
            list.Add(0);
            list.Add((byte)num);
            list.AddRange(bytes);
            list.Add(0x7d);
            Log.GetInstance().Write2Log(Encoding.Default.GetString(list.ToArray()));
            return list.ToArray();
        }

        private char[] buildFrameAsCharArray(string lines)
        {
            char[] array = lines.ToCharArray();
            int num = array.Length + 3;
            // Same frame layout built from chars, with the length stored as a char.
            List<char> list = new List<char> { '{', ' ', '\0', (char)num };
            list.AddRange(array);
            list.Add('}');
            return list.ToArray();
        }

        private string buildView(string line1, string line2, string line3, string line4)
        {
            // Empty or null lines become a single space so that all four line slots are always
            // sent.
            if (string.IsNullOrEmpty(line1))
            {
                line1 = " ";
            }
            if (string.IsNullOrEmpty(line2))
            {
                line2 = " ";
            }
            if (string.IsNullOrEmpty(line3))
            {
                line3 = " ";
            }
            if (string.IsNullOrEmpty(line4))
            {
                line4 = " ";
            }
            StringBuilder builder = new StringBuilder();
            // Each view starts with this marker character, and each of the four lines ends with
            // "\n\r".
            builder.Append('˙');
            builder.Append(line1);
            builder.Append("\n\r");
            builder.Append(line2);
            builder.Append("\n\r");
            builder.Append(line3);
            builder.Append("\n\r");
            builder.Append(line4);
            builder.Append("\n\r");
            return builder.ToString();
        }

        private bool prepareSerialPort(SerialConfig sconfig)
        {
            Log.GetInstance().Write2Log("Preparing serialport...");
            try
            {
                // The port name is "COM" plus the configured number. Parity 0 maps to None and any
                // other value to Even. stop_bits is cast directly to StopBits, so 1 means One.
                this.serialPort = new SerialPort("COM" + sconfig.port_number.ToString(), sconfig.boud_rate, (sconfig.parity != 0) ? Parity.Even : Parity.None, sconfig.character_size, (StopBits)sconfig.stop_bits);
                // Open throws when the port is missing or busy. The catch turns that into false so
                // the constructor can retry.
                this.serialPort.Open();
                Log.GetInstance().Write2Log("Serialport prepared.");
                return true;
            }
            catch (Exception exception)
            {
                exception.WriteDetails2Log();
                return false;
            }
        }

        public void Release()
        {
            // Also works when no port was ever created. Close followed by Dispose releases the
            // port handle.
            if (this.serialPort != null)
            {
                this.serialPort.Close();
                this.serialPort.Dispose();
            }
        }

        private void sendText(string line1, string line2, string line3, string line4)
        {
            if ((this.serialPort != null) && this.serialPort.IsOpen)
            {
                string s = this.buildView(line1, line2, line3, line4);
                byte[] payload;
                // When the TTS culture is Polish, the display text is encoded with code page 1250.
                // Every other culture is sent as UTF-8. Lowercasing both names makes the
                // comparison case-insensitive.
                if (TTS.GetInstance().GetCultureInfo().Name.ToLower() == "pl-PL".ToLower())
                {
                    payload = Encoding.GetEncoding(0x4e2).GetBytes(s);
                }
                else
                {
                    payload = Encoding.UTF8.GetBytes(s);
                }
                // The length byte counts the payload plus three. E.g. a 20-byte payload gives a
                // length of 23 and a 25-byte frame.
                List<byte> frame = new List<byte> { 0x7b, 0x20, 0, (byte)(payload.Length + 3) };
                frame.AddRange(payload);
                frame.Add(0x7d);
                byte[] bytes = frame.ToArray();
                this.serialPort.Write(bytes, 0, bytes.Length);
                Log.GetInstance().Write2Log("Write some to serialport.");
            }
        }

        public void RestoringPrevVer()
        {
            this.sendText(this.prompt_restoring, this.prompt_pleasewait, "", "");
            TTS.GetInstance().Speak(" " + this.prompt_restoring + ".  " + this.prompt_pleasewait);
        }

        public void SendMenuCancelled()
        {
            if ((this.serialPort != null) && this.serialPort.IsOpen)
            {
                // Sends a frame with an empty payload, so the length char is 3, and '\x0014'
                // replaces the space that text frames use. SerialPort.Write(char[]) encodes these
                // chars with the port's Encoding.
                char[] sourceArray = "".ToCharArray();
                int length = sourceArray.Length + 3;
                List<char> list = new List<char>();
                list.Add('{');
                list.Add('\x0014');
                list.Add('\0');
                list.Add((char)length);
                list.AddRange(sourceArray);
                list.Add('}');
                this.serialPort.Write(list.ToArray(), 0, list.ToArray().Length);
                Log.GetInstance().Write2Log("SendMenuCancelled");
            }
        }

        private class SerialConfig
        {
            /// <summary>
            /// Defaults apply when the JSON cannot be read: 115200 baud, 8 data bits, parity off,
            /// one stop bit, port COM8.
            /// </summary>
            public int boud_rate { get; set; } = 0x1c200;

            public int byte_write_delay_ms { get; set; }

            public int character_size { get; set; } = 8;

            public int flow_control { get; set; }

            public int parity { get; set; }

            public int port_number { get; set; } = 8;

            public int stop_bits { get; set; } = 1;

            /// <summary>
            /// Lists every setting together with its name on one line.
            /// </summary>
            public override string ToString()
            {
                return string.Concat(new object[] { "port_number: ", this.port_number, " ,boud_rate: ", this.boud_rate, ",character_size: ", this.character_size, " ,stop_bits:", this.stop_bits, " ,parity:", this.parity, " ,flow_control: ", this.flow_control, " ,byte_write_delay_ms: ", this.byte_write_delay_ms });
            }
        }
    }
}

/*
 * Sends log records to a pipe as compact JSON, each ending with a NUL character and kept under
 * 1024 ASCII bytes. A lazily created singleton owns one PipeClient. Each Write_* method wraps its
 * text in a MsgDTO with a numeric level and the caller's class name, and MessageToJsonAndSend
 * shortens the message until the serialized record fits before it is handed to the pipe. Exception
 * overloads append a formatted block built by ExceptionDetailsToString.
 */
using System;
using Newtonsoft.Json;

namespace ZALTERO
{
    internal class Logger2Pipe
    {
        /// <summary>
        /// Created once by GetInstance; logPipe is assigned right after it inside the same locked
        /// block.
        /// </summary>
        private static Logger2Pipe _instance;
        private static readonly object _lock = new object();
        private static PipeClient logPipe;
        /// <summary>
        /// Byte limit for one record including its trailing NUL; IsOkBuffSize accepts only records
        /// of at most 1023 bytes.
        /// </summary>
        private const int bufferMaxSize = 1024;


        /// <summary>
        /// Serialized by Json.NET as {"type":n,"message":"..."}; only these two public fields are
        /// written.
        /// </summary>
        private struct MsgDTO
        {
            public int type;
            public string message;

            public MsgDTO(msgType type, string message, object instance)
            {
                // A string passed as instance gives an empty "[] " prefix; any other object gives
                // its runtime type name. For example, a warning from HttpExceptionHandler becomes
                // type 2 with message "[HttpExceptionHandler] text".
                var className = instance.GetType() == typeof(string) ? "" : instance.GetType().Name;
                this.type = (int)type;
                this.message = "[" + className + "] " + message;
            }
        }

        /// <summary>
        /// These numbers are what the pipe receives in the type field, so their values must stay
        /// fixed.
        /// </summary>
        private enum msgType
        {
            debug = 0,
            trace = 1,
            warn = 2,
            error = 3,
            info = 4
        }

        private Logger2Pipe()
        { }

        public static Logger2Pipe GetInstance()
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test keeps two threads that both saw null from creating two pipe clients.
            if (_instance == null)
                lock (_lock)
                    if(_instance == null)
                    {
                        _instance = new Logger2Pipe();
                        Init();
                    }
            return _instance;
        }
        private static void Init()
        {
            logPipe = new PipeClient();
        }

        //------------------------------------

        public void Write_DEBUG(string message, object instance)
        {
            MessageToJsonAndSend(new MsgDTO(msgType.debug, message, instance));
        }
        public void Write_TRACE(string message, object instance)
        {
            MessageToJsonAndSend(new MsgDTO(msgType.trace, message, instance));
        }
        public void Write_WARN(string message, object instance)
        {
            MessageToJsonAndSend(new MsgDTO(msgType.warn, message, instance));
        }
        public void Write_ERROR(string message, object instance)
        {
            MessageToJsonAndSend(new MsgDTO(msgType.error, message, instance));
        }

        /// <summary>
        /// The caller's text comes first, then a new line and the detail block.
        /// </summary>
        public void Write_WARN(string message, Exception exception, object instance)
        {
            message += Environment.NewLine + ExceptionDetailsToString(exception);
            MessageToJsonAndSend(new MsgDTO(msgType.warn, message, instance));
        }
        public void Write_WARN(Exception exception, object instance)
        {
            MessageToJsonAndSend(new MsgDTO(msgType.warn, ExceptionDetailsToString(exception), instance));
        }
        public void Write_ERROR(string message, Exception exception, object instance)
        {
            message += Environment.NewLine + ExceptionDetailsToString(exception);
            MessageToJsonAndSend(new MsgDTO(msgType.error, message, instance));
        }
        public void Write_ERROR(Exception exception, object instance)
        {
            MessageToJsonAndSend(new MsgDTO(msgType.error, ExceptionDetailsToString(exception), instance));
        }

        public void Write_INFO(string message, object instance)
        {
            MessageToJsonAndSend(new MsgDTO(msgType.info, message, instance));
        }

        //jedynie do konsoli
        public void Write_Only2Console2Debug(string message)
        {
            // Goes to standard output only, bypassing the pipe and its size limit.
            Console.WriteLine("[dll - Write_Only2Console2Debug]: " + message);
        }

        private void MessageToJsonAndSend(MsgDTO msg)
        {
            // Every record ends with a NUL character, which counts toward the size limit.
            string jsonStr = JsonConvert.SerializeObject(msg, Formatting.None) + "\0";
            // Each pass cuts as many message characters as the record is over 1023: a
            // 1100-character record loses 77. Each removed character removes at least one JSON
            // character, so the loop repeats only until the record fits or the message is empty.
            while (!IsOkBuffSize(jsonStr) && msg.message.Length > 0)
            {
                int excess = jsonStr.Length - (bufferMaxSize - 1);
                msg.message = msg.message.Substring(0, Math.Max(0, msg.message.Length - excess));
                jsonStr = JsonConvert.SerializeObject(msg, Formatting.None) + "\0";
            }
            Write(jsonStr);
        }

        private void Write(string message)
        {
            // Fallback for a record that is still too long, for example because of a long
            // class-name prefix: only the first 1023 characters are sent.
            if (!IsOkBuffSize(message))
                CutToLongMessage(ref message);
            logPipe.SendMessage(message);
        }

        private bool IsOkBuffSize(string message)
        {
            // ASCII encoding yields one byte per character, so this compares the character count
            // with 1024.
            if (System.Text.Encoding.ASCII.GetBytes(message).Length >= bufferMaxSize)
                return false;
            return true;
        }

        private void CutToLongMessage(ref string message) //by reference
        {
            message = message.Substring(0, 1023);
        }

        /// <summary>
        /// Builds a block framed by dashed lines with message, source, stack trace and target-site
        /// details. The inner exception adds only its message and source, with placeholder text
        /// when either is null; deeper inner exceptions are not read.
        /// </summary>
        private string ExceptionDetailsToString(Exception ex)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.AppendLine("");
            sb.AppendLine("-----------------------------------");
            sb.AppendLine("e.Message = " + ex.Message);
            sb.AppendLine("e.Source = " + ex.Source);
            sb.AppendLine("e.StackTrace = " + ex.StackTrace);
            sb.AppendLine("e.TargetSite = " + ex.TargetSite.ToString());
            sb.AppendLine("e.TargetSite.Name = " + ex.TargetSite.Name);
            sb.AppendLine("e.TargetSite.Module.Name = " + ex.TargetSite.Module.Name);
            if (ex.InnerException != null)
            {
                string msg = (ex.InnerException.Message != null) ? ex.InnerException.Message : "e.InnerException.Message NULL";
                string source = (ex.InnerException.Source != null) ? ex.InnerException.Source : "e.InnerException.Source NULL";

                sb.AppendLine(msg);
                sb.AppendLine(source);
            }
            else
            {
                sb.AppendLine("e.InnerException = NULL");
            }
            sb.AppendLine("-----------------------------------");

            return sb.ToString();
        }
    }
}

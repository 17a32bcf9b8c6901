/*
 * Sends log text as UTF-8 bytes to the local named pipe MBTutor_Log. It connects when created and
 * reconnects when needed, and it swallows every failure, so logging never throws to the caller.
 */
using System;
using System.IO.Pipes;
using System.Text;

namespace ZALTERO
{
    class PipeClient
    {
        NamedPipeClientStream pipeClient;
        public PipeClient()
        {
            pipeClient = new NamedPipeClientStream(".", "MBTutor_Log", PipeDirection.InOut);
            TryConnect();
        }


        /// <summary>
        /// The loop runs attemptCnt + 1 times, so the defaults try four times, each waiting up to
        /// timeout milliseconds; it returns false if every attempt fails.
        /// </summary>
        private bool TryConnect(int attemptCnt = 3, int timeout = 1000)
        {
            for (int i = 0; i <= attemptCnt; i++)
            {
                try
                {
                    this.pipeClient.Connect(timeout);
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public void SendMessage(string message)
        {
            try
            {
                byte[] b = Encoding.UTF8.GetBytes(message);

                if (pipeClient.IsConnected)
                {
                    pipeClient.Write(b, 0, b.Length);
                }
                else
                {
                    // After a successful reconnect, the recursive call takes the connected branch
                    // and writes the message.
                    if (TryConnect(2, 500))
                        SendMessage(message);
                }
            }
            catch (Exception) { }
        }
    }
}

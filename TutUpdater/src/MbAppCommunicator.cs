/*
 * Handshakes with the main application through the Windows clipboard. WaitForSyncData polls for a
 * '|'-separated message carrying the updating, please-wait and restoring prompts plus a language
 * name, stores them in the properties and answers with "mb-ready". WaitForOKSignalAfterUpdate
 * later polls for "mb-upok" and clears the clipboard once it arrives. The WinForms Clipboard class
 * requires an STA thread, so these methods must run on one.
 */
namespace Tut_Updater
{
    using System;
    using System.Threading;
    using System.Windows.Forms;

    internal class MbAppCommunicator
    {
        public MbAppCommunicator()
        {
        }

        /// <summary>
        /// Filled only by a successful WaitForSyncData and null before that.
        /// </summary>
        public string LangName { get; private set; }

        public string Prompt_pleasewait { get; private set; }

        public string Prompt_restoring { get; private set; }

        public string Prompt_updating { get; private set; }

        public bool WaitForSyncData(int waitMsec)
        {
            int elapsed = 0;
            while (true)
            {
                string text = "";
                // Text with fewer than four '|' parts is ignored and polling continues. E.g.
                // "Updating|Please wait|Restoring|pl-PL" fills all four properties, and a fifth
                // part is only logged.
                if (tryGetTextFromClipboard(out text, 5) && !string.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
                {
                    try
                    {
                        string[] parts = text.Split(new char[] { '|' });
                        if (parts.Length >= 4)
                        {
                            Prompt_updating = parts[0].Trim();
                            Prompt_pleasewait = parts[1].Trim();
                            Prompt_restoring = parts[2].Trim();
                            LangName = parts[3].Trim();
                            Log.GetInstance().Write2Log("Received: ");
                            Log.GetInstance().Write2Log("Prompt_updating: " + Prompt_updating);
                            Log.GetInstance().Write2Log("Prompt_pleasewait: " + Prompt_pleasewait);
                            Log.GetInstance().Write2Log("Prompt_restoring: " + Prompt_restoring);
                            Log.GetInstance().Write2Log("LangName: " + LangName);
                            if (parts.Length > 4)
                            {
                                Log.GetInstance().Write2Log("Additional info: " + parts[4].Trim());
                            }
                            informAboutReady();
                            return true;
                        }
                    }
                    catch (Exception exception)
                    {
                        exception.WriteDetails2Log();
                    }
                }
                // Checked after each read, so a waitMsec of 1000 reads at elapsed 0, 300, 600, 900
                // and 1200 before failing. Time spent inside clipboard retries is not added to
                // elapsed.
                if (elapsed > waitMsec)
                {
                    return false;
                }
                Thread.Sleep(300);
                elapsed += 300;
            }
        }

        private void informAboutReady()
        {
            // Makes up to five tries, 800 ms apart. The clipboard overload itself retries 10 times
            // every 100 ms, and copy=true keeps the text after this process exits. A final failure
            // is only logged, and WaitForSyncData still reports success.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    Clipboard.SetDataObject("mb-ready", true, 10, 100);
                }
                catch (Exception exception)
                {
                    exception.WriteDetails2Log();
                    Thread.Sleep(800);
                    continue;
                }
                break;
            }
        }

        public bool WaitForOKSignalAfterUpdate(int timeToWaitInSec)
        {
            // Converts seconds to milliseconds. E.g. 2 s gives 2000, and the last read happens at
            // elapsed 2250 before false is returned.
            int timeToWait = timeToWaitInSec * 1000;
            int elapsed = 0;
            while (true)
            {
                string text = "";
                if (tryGetTextFromClipboard(out text, 5))
                {
                    Log.GetInstance().Write2Log(text);
                    Log.GetInstance().Write2Log(string.Format("Elapsed: {0} / {1}", elapsed, timeToWait));
                    // Requires an exact, case-sensitive match. Any other text is only logged, and
                    // polling continues.
                    if (text == "mb-upok")
                    {
                        Log.GetInstance().Write2Log("Update ok");
                        // Clearing removes the signal so that a later wait does not see it again.
                        Clipboard.Clear();
                        return true;
                    }
                }
                if (elapsed > timeToWait)
                {
                    Log.GetInstance().Write2Log(string.Format("Elapsed {0} msec without response", timeToWait));
                    return false;
                }
                Thread.Sleep(250);
                elapsed += 250;
            }
        }

        /// <summary>
        /// Returns the first string or text format whose data is not null. A null data object or an
        /// exception costs a 400 ms pause before the next attempt. A data object without text is
        /// retried at once. When all attempts are used up, result is "" and the method returns
        /// false.
        /// </summary>
        private bool tryGetTextFromClipboard(out string result, int countOfAttempt = 5)
        {
            for (int j = 0; j < countOfAttempt; j++)
            {
                try
                {
                    IDataObject dataObject = Clipboard.GetDataObject();
                    if (dataObject == null)
                    {
                        Thread.Sleep(400);
                    }
                    else
                    {
                        foreach (string str in dataObject.GetFormats())
                        {
                            if ((str == DataFormats.StringFormat) || (str == DataFormats.Text))
                            {
                                object data = dataObject.GetData(str);
                                if (data != null)
                                {
                                    result = data.ToString();
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    exception.WriteDetails2Log();
                    Thread.Sleep(400);
                }
            }
            result = "";
            return false;
        }
    }
}

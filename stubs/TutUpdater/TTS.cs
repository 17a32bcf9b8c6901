// Stand-in for the updater's speech engine (text to speech), a device this machine lacks: it keeps the culture of the
// chosen voice and writes what it would say to the updater's log. Compiled into TutUpdater.exe.
namespace Tut_Updater
{
    using System;
    using System.Globalization;

    internal class TTS
    {
        private static readonly TTS instance = new TTS();
        private CultureInfo cultureInfo = CultureInfo.CurrentCulture;

        private TTS()
        {
        }

        public static TTS GetInstance()
        {
            return instance;
        }

        /// <summary>Chooses the voice of the language langName (e.g. "pl-PL"); an unknown name keeps the current culture.</summary>
        public void SetVoice(string langName)
        {
            try
            {
                cultureInfo = new CultureInfo(langName);
            }
            catch (Exception)
            {
                cultureInfo = CultureInfo.CurrentCulture;
            }
            Log.GetInstance().Write2Log("TTS voice: " + cultureInfo.Name);
        }

        public void Speak(string text)
        {
            Log.GetInstance().Write2Log("TTS says: " + text);
        }

        public CultureInfo GetCultureInfo()
        {
            return cultureInfo;
        }
    }
}

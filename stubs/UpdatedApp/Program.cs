// Stand-in for the application that TutUpdater updates (Mountbatten2.exe, which is not in this repository): a small
// Windows Forms program that plays the application's side of the updater's clipboard handshake.
//   Mountbatten2.exe update <TutUpdater.exe> <update.zip>: puts the prompts on the clipboard, starts the updater and
//     serves the clipboard until the updater answers "mb-ready"; it returns the updater's exit code when that ends.
//   Mountbatten2.exe afterupdate (the updater's restart): puts "mb-upok" on the clipboard and serves it for 10 s.
//   Mountbatten2.exe (the start after a restore): has nothing to do and ends.
// Under X11 a clipboard text lives in the process that put it there, which hands it out while it handles its
// messages; the updater does so only while it reads the clipboard itself, so "mb-ready" may come late or not at all.
namespace UpdatedApp
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows.Forms;

    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "update")
            {
                Clipboard.SetDataObject("Updating|Please wait|Restoring the previous version|en-US|stand-in", true);
                Process updater = Process.Start(args[1], "\"" + args[2] + "\"");
                while (!updater.HasExited && Clipboard.GetText() != "mb-ready")
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                updater.WaitForExit();
                return updater.ExitCode;
            }
            if (args.Length == 1 && args[0] == "afterupdate")
            {
                Clipboard.SetDataObject("mb-upok", true);
                for (int i = 0; i < 100; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
            }
            return 0;
        }
    }
}

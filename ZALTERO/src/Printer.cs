/*
 * Prints text to Windows printers or PDF files for COM clients, lists printers, and manages queue
 * installation, queue purging and the driver-download policy. Print settings come from the static
 * user_Settings, which SetPrinterSettings should fill first because BeginPrint reads every field
 * of it. PerformPrinting builds a PrintDocument and starts it. The BeginPrint, PrintPage and
 * EndPrint handlers check the printer, apply the settings, lay out the text page by page and
 * record a result code, which PerformPrinting waits for by polling. Printer state is read from WMI
 * Win32_Printer entries and System.Printing queues.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Management;
using System.Printing;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using Microsoft.Win32;

namespace ZALTERO
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("D77EB9E3-C8D6-4A2F-AA27-C2B583832259")]
    public class Printer
    {
        /// <summary>
        /// Codes returned as int by InstallPrinter: 0 means success, and each negative value names
        /// the step that failed.
        /// </summary>
        public enum InstallResults
        {
            Success = 0,
            SettingsFileNotFound = -1,
            SettingsFileIncomplete = -2,
            QueueNameEmpty = -3,
            DriverPathEmpty = -4,
            PrinterNameEmpty = -5,
            Cancelled = -6,
            DriverUnknown = -7,
            InstallError = -9,
            OtherError = -10,
        }


        /// <summary>
        /// Applied in BeginPrint and PrintPage. Margins are in hundredths of an inch and fontSize
        /// is in points, as System.Drawing uses them. paperSize is matched case-insensitively
        /// against PaperKind names such as "A4", and fontColor is read as a color name such as
        /// "Red".
        /// </summary>
        public struct Printer_settings
        {
            public bool collate;
            public int countOfCopies;
            public bool duplex;
            public bool landspace;
            public bool printInColor;
            public String font;
            public String fontColor;
            public int fontSize;
            public int leftMargin;
            public int topMargin;
            public int rightMargin;
            public int bottomMargin;
            public String paperSize;
        }

        /// <summary>
        /// Static, so every Printer instance shares the settings from the most recent
        /// SetPrinterSettings call.
        /// </summary>
        public static Printer_settings user_Settings;
        private PrintDocument printDocument;
        /// <summary>
        /// Text still waiting to be printed; PrintPage removes what each page used.
        /// </summary>
        private String textToPrint;
        private Font FontToPrint;
        private Brush ColorFontToPrint;

        /// <summary>
        /// -1 means the current job has not finished; EndPrint sets 0 for a cancelled job or 1 for
        /// a printed one.
        /// </summary>
        private int printingSuccess = -1;
        /// <summary>
        /// Returned by PerformPrinting and set by EndPrint: 0 printed, -1 printer offline, -2
        /// invalid settings, -3 cancelled for another reason.
        /// </summary>
        private int printingResult = -4;
        private readonly List<string> prohibitedPrinters = new List<string>
        {
            "Fax",
            "Microsoft Print to PDF",
            "Microsoft XPS Document Writer",
            "OneNote",
            "OneNote for Windows 10",
            "AnyDesk Printer"
        };
        /// <summary>
        /// Entries are lowercase because GetOnlinePrinters compares them with lowercased printer
        /// names.
        /// </summary>
        private readonly List<string> prohibitedPrintersL = new List<string>
        {
            "microsoft print to pdf",
            "microsoft xps document writer",
            "onenote",
            "onenote for windows 10",
            "anydesk printer"
        };


        /// <summary>
        /// Does nothing; a successful call only shows that the COM object can be reached.
        /// </summary>
        public void Empty() //check connection
        {

        }

        /// <summary>
        /// Copies every argument into the shared user_Settings without checking it; the values take
        /// effect at the next BeginPrint.
        /// </summary>
        public void SetPrinterSettings(Boolean collate, int countOfCopies, Boolean duplex, Boolean landspace, Boolean printInColor,
            String font, String fontColor, int fontSize, int leftMargin, int topMargin, int rightMargin, int bottomMargin,
            String paperSize)
        {
            Logger2Pipe.GetInstance().Write_TRACE("SetPrinterSettings()",this);

            user_Settings.collate = collate;
            user_Settings.countOfCopies = countOfCopies;
            user_Settings.duplex = duplex;
            user_Settings.landspace = landspace;
            user_Settings.printInColor = printInColor;
            user_Settings.font = font;
            user_Settings.fontColor = fontColor;
            user_Settings.fontSize = fontSize;
            user_Settings.leftMargin = leftMargin;
            user_Settings.topMargin = topMargin;
            user_Settings.rightMargin = rightMargin;
            user_Settings.bottomMargin = bottomMargin;
            user_Settings.paperSize = paperSize;
        }

        public int Print(String printerName, String text)
        {
            // Returns 0 when printed, or the negative code set by EndPrint.
            return PerformPrinting(printerName, text, false, "");
        }

        /// <summary>
        /// Result codes: 0 saved, -1 invalid file name, -2 no removable drive, -3 target file
        /// already exists, -4 printing did not succeed.
        /// </summary>
        public int PrintToPDF(string text, bool saveOnUSB, string fileName)
        {
            String pathToPdfDestination = "";

            if (!IsValidFileName(fileName))
                return -1;

            if (saveOnUSB)
            {
                Statics statics = new Statics();
                if (!statics.IsPluggedUSB())
                    return -2;

                DriveInfo foundDrive;
                // Uses the first ready removable drive; for drive "E:\" and fileName "report", the
                // target becomes "E:\report.pdf".
                foundDrive = DriveInfo.GetDrives().Where(drive => drive.IsReady && drive.DriveType == DriveType.Removable).FirstOrDefault();
                if (foundDrive != null)
                {
                    pathToPdfDestination = Path.Combine(foundDrive.Name, fileName + ".pdf");
                }
                else
                    return -2;
            }
            else
            {
                PathManager pathManager = new PathManager();
                // Without USB, the file goes to the folder PathManager reports for prints.
                pathToPdfDestination = Path.Combine(pathManager.GetPrintsDicPath(), fileName + ".pdf");
            }

            // An existing file is never overwritten.
            if (File.Exists(pathToPdfDestination))
                return -3;

            const String PRINT_TO_PDF_PRINTER_NAME = "Microsoft Print to PDF";
            // The built-in PDF printer is used with PrintToFile, so its output is written to
            // pathToPdfDestination.
            if (PerformPrinting(PRINT_TO_PDF_PRINTER_NAME, text, true, pathToPdfDestination) == 0)
                return 0;
            return -4;
        }

        private bool IsValidFileName(string fileName)
        {
            // IsNullOrWhiteSpace already covers null and empty names; names containing characters
            // such as '/' or '?' are rejected.
            return (!string.IsNullOrEmpty(fileName) && !string.IsNullOrWhiteSpace(fileName) && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0);
        }

        private int PerformPrinting(String printerName, String text, Boolean printToPDF, string pathToPdfDestination)
        {
            // Only the first five characters are logged, e.g. "Hello world" is logged as
            // "Hello...".
            String textShort = text.Length > 5 ? text.Substring(0, 5) + "..." : text;
            Logger2Pipe.GetInstance().Write_TRACE(String.Format("print({0},{1},{2})", printerName, textShort, printToPDF), this);
            
            textToPrint = text;
            // StandardPrintController prints without showing a progress dialog.
            printDocument = new PrintDocument
            {
                PrintController = new StandardPrintController()
            };


            // The handlers run in the order BeginPrint, PrintPage once per page, then EndPrint;
            // EndPrint is what ends the wait below.
            printDocument.BeginPrint += BeginPrint;
            printDocument.PrintPage += PrintPage;
            printDocument.EndPrint += EndPrint;
           
            // Must be set before Print, because BeginPrint uses this name for the online check.
            printDocument.PrinterSettings.PrinterName = printerName;
            if (printToPDF)
            {
                printDocument.PrinterSettings.PrintToFile = true;
                printDocument.PrinterSettings.PrintFileName = pathToPdfDestination;
            }
            else
            {
                printDocument.PrinterSettings.PrintToFile = false;
            }

            printDocument.Print();

            // Polls every 50 ms until EndPrint changes printingSuccess from -1.
            while (printingSuccess == -1)
                Thread.Sleep(50);

            return printingResult;
        }

        private void BeginPrint(object sender, PrintEventArgs e)
        {
            Logger2Pipe.GetInstance().Write_TRACE("beginPrint()",this);
            Logger2Pipe.GetInstance().Write_DEBUG("printDocument.PrinterSettings.PrinterName = " + printDocument.PrinterSettings.PrinterName,this);

            Boolean printerOK = false;

            // Cancelling here skips all pages; EndPrint then turns the cancel into a result code.
            if (IsOnline(printDocument.PrinterSettings.PrinterName))
            {
                printerOK = true;
            }
            else
            {
                e.Cancel = true;
                Logger2Pipe.GetInstance().Write_DEBUG("beginPrint() e.Cancel",this);
            }

            if (printerOK)
            {
                // Settings are applied only after the online check passes, so a cancelled job
                // never reads them.
                printDocument.PrinterSettings.Collate = user_Settings.collate;
                printDocument.PrinterSettings.Copies = (short)user_Settings.countOfCopies;
                if (user_Settings.duplex)
                    printDocument.PrinterSettings.Duplex = Duplex.Vertical;
                else
                    printDocument.PrinterSettings.Duplex = Duplex.Simplex;
                FontToPrint = new Font(user_Settings.font, user_Settings.fontSize);
                ColorFontToPrint = new SolidBrush(Color.FromName(user_Settings.fontColor));
                printDocument.DefaultPageSettings.Color = user_Settings.printInColor;
                printDocument.DefaultPageSettings.Landscape = user_Settings.landspace;
                printDocument.DefaultPageSettings.Margins.Left = user_Settings.leftMargin;
                printDocument.DefaultPageSettings.Margins.Top = user_Settings.topMargin;
                printDocument.DefaultPageSettings.Margins.Right = user_Settings.rightMargin;
                printDocument.DefaultPageSettings.Margins.Bottom = user_Settings.bottomMargin;

                // Takes the first paper size whose PaperKind name matches, e.g. "a4" matches A4.
                // If none matches, the printer's default size stays.
                foreach (PaperSize item in printDocument.PrinterSettings.PaperSizes.Cast<PaperSize>())
                {
                    if (item.Kind.ToString().ToLower().Equals(user_Settings.paperSize.ToLower()))
                    {
                        printDocument.DefaultPageSettings.PaperSize = item;
                        printDocument.PrinterSettings.DefaultPageSettings.PaperSize = item;
                        break;
                    }
                }

                // IsValid is false when PrinterName does not name a valid printer; this is checked
                // after the settings are applied.
                if (!printDocument.PrinterSettings.IsValid)
                {
                    e.Cancel = true;
                    Logger2Pipe.GetInstance().Write_WARN("beginPrint() e.Cancel, !printDocument.PrinterSettings.IsValid", this);
                }

            }
        }

        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            Logger2Pipe.GetInstance().Write_TRACE("printPage()",this);

            // The drawing area starts at the margin corner and ends at the page edge minus the
            // stored right and bottom margins. For page width 850, left margin 100 and right
            // margin 100, the width is 849 - 100 - 100 = 649.
            Rectangle printingArea = new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top,
                (e.PageBounds.Width - e.MarginBounds.Left - user_Settings.rightMargin) - 1,
                e.PageBounds.Height - e.MarginBounds.Top - user_Settings.bottomMargin);

            int charactersOnPage;
            int linesPerPage;
            // Counts how many characters fit inside the margin bounds; that count decides where
            // the next page starts.
            e.Graphics.MeasureString(textToPrint, FontToPrint, e.MarginBounds.Size, StringFormat.GenericTypographic, out charactersOnPage, out linesPerPage);

            e.Graphics.DrawString(textToPrint, FontToPrint, ColorFontToPrint, printingArea, StringFormat.GenericTypographic);

            // Drops the printed characters: from 5000 characters with 1800 fitting, 3200 remain
            // and another page is requested.
            textToPrint = textToPrint.Substring(charactersOnPage);
            e.HasMorePages = textToPrint.Length > 0;
            if (!e.HasMorePages)
                textToPrint = "";
        }

        private void EndPrint(object sender, PrintEventArgs e)
        {
            Logger2Pipe.GetInstance().Write_TRACE("endPrint()",this);
            // e.Cancel carries a cancel set in BeginPrint. The cause is checked again in the same
            // order BeginPrint used: offline first, then invalid settings.
            if (e.Cancel)
            {
                if (!IsOnline(printDocument.PrinterSettings.PrinterName))
                {
                    printingResult = -1;
                }
                else if (!printDocument.PrinterSettings.IsValid)
                {
                    printingResult = -2;
                }
                else
                {
                    printingResult = -3;
                }
                printingSuccess = 0;
                Logger2Pipe.GetInstance().Write_DEBUG("because canceled",this);
            }
            else
            {
                printingSuccess = 1;
                printingResult = 0;
            }
        }

        /// <summary>
        /// Finds the printer by WMI Name, ignoring case. Returns true only if WorkOffline is false
        /// and the System.Printing queue of that name is not offline. Unknown names return false,
        /// and any exception, such as a WMI failure, is logged and also returns false.
        /// </summary>
        private Boolean IsOnline(String printerName)
        {
            try
            {
                Logger2Pipe.GetInstance().Write_TRACE("Printer.IsOnline(" + printerName + ")",this);
                const string WIN32_PRINTER_SELECT = "SELECT * FROM Win32_Printer";
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WIN32_PRINTER_SELECT);
                ManagementObjectCollection result = searcher.Get();
                foreach (ManagementObject item in result)
                {
                    // Compared as lowercase text, so only the exact value "false" counts as online
                    // below.
                    string workOffline = item["WorkOffline"].ToString().ToLower();
                    string itemName = item["Name"].ToString();
                    if (printerName.ToLower().Equals(itemName.ToLower()))
                    {
                        // item - tested printer name
                        if (workOffline.Equals("false"))
                        {
                            LocalPrintServer localPrintServer = new LocalPrintServer();
                            bool isQueueOnline = !localPrintServer.GetPrintQueue(printerName).IsOffline;
                            Logger2Pipe.GetInstance().Write_DEBUG(String.Format("isOnline({0}) = {1}", printerName, isQueueOnline),this);
                            if (isQueueOnline)
                                return true;
                            return false;
                        }
                        return false;
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                Logger2Pipe.GetInstance().Write_ERROR(e, this);
                return false;
            }
        }

        // wszystkie drukarki nie tylko online
        public String[] GetAllPrinters()
        {
            Logger2Pipe.GetInstance().Write_TRACE("GetAllPrinters()",this);

            List<string> result = new List<string>();
            PrintServer myPrintServer = new PrintServer(); //default is current machine, local printers
            Logger2Pipe.GetInstance().Write_DEBUG("Listing Shared Printers",this);

            // Listing Remote Connected Shared Or Local Shared Printers
            foreach (PrintQueue pq in myPrintServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Shared, EnumeratedPrintQueueTypes.Connections }))
            {
                // Shared and connected queues are listed first, then local ones. A local shared
                // queue can appear in both passes, and no de-duplication is done. FullName is
                // added, so connected queues carry their server prefix.
                result.Add(pq.FullName);
                Logger2Pipe.GetInstance().Write_DEBUG(pq.FullName,this);
                Logger2Pipe.GetInstance().Write_DEBUG("Name : " + pq.Name
                + ", driver : " + pq.QueueDriver.Name
                + ", port : " + pq.QueuePort.Name
                + ", processor : " + pq.QueuePrintProcessor.Name,this);
            }

            Logger2Pipe.GetInstance().Write_DEBUG("\nListing Local Printers Now",this);

            // Listing Local Installed Printers
            foreach (PrintQueue pq2 in myPrintServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local }))
            {
                result.Add(pq2.FullName);
                Logger2Pipe.GetInstance().Write_DEBUG(pq2.FullName,this);
                Logger2Pipe.GetInstance().Write_DEBUG("Name : " + pq2.Name
                + ", driver : " + pq2.QueueDriver.Name
                + ", port : " + pq2.QueuePort.Name
                + ", processor : " + pq2.QueuePrintProcessor.Name,this);
            }

            return result.ToArray();
        }

        // drukarki online
        public String[] GetOnlinePrinters()
        {
            Logger2Pipe.GetInstance().Write_TRACE("GetOnlinePrinters()",this);

            List<string> result = new List<string>();
            const string WIN32_PRINTER_SELECT = "SELECT * FROM Win32_Printer";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(WIN32_PRINTER_SELECT);
            ManagementObjectCollection resultMOC = searcher.Get();
            foreach (ManagementObject item in resultMOC)
            {
                string workOffline = item["WorkOffline"].ToString().ToLower();
                string itemName = item["Name"].ToString();
                string itemNameLower = itemName.ToLower();
                Logger2Pipe.GetInstance().Write_DEBUG("raw: " + itemNameLower, this);
                // A printer is listed only if WMI reports it online, its name neither starts with
                // "fax" nor is in prohibitedPrintersL, and IsOnline confirms its queue.
                if (workOffline.Equals("false") &&
                    !itemNameLower.StartsWith("fax") &&
                    !prohibitedPrintersL.Contains(itemNameLower) &&
                    IsOnline(itemNameLower))
                {
                    Logger2Pipe.GetInstance().Write_DEBUG("added to list: " + itemNameLower, this);
                    result.Add(itemName); //with original letter case
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Sets CostedNetworkPolicy under the DeviceSetup key in the 64-bit HKLM view: turnOn
        /// writes 1, otherwise 0. Opening the key for writing needs administrator rights.
        /// </summary>
        public void AllowDownloadDeviceDriversOverMeteredConnections(bool turnOn)
        {
            Logger2Pipe.GetInstance().Write_TRACE(String.Format("AllowDownloadDeviceDriversOverMeteredConnections({0})", turnOn), this);

            //link https://superuser.com/questions/1326111/prevent-download-device-drivers-over-metered-connections-using-registry

            const string keyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\DeviceSetup";
            const string valueName = "CostedNetworkPolicy";

            //0 DISALLOW
            //1 ALLOW

            int currentValue = -1;
            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey deviceSetupRegistry = hklm.OpenSubKey(keyPath, true))
                {
                    // GetValue returns -1 when the value does not exist, which selects the branch
                    // that writes the requested value.
                    currentValue = (int)deviceSetupRegistry.GetValue(valueName, -1);
                    // A stored value that already matches the request is left alone and logged as
                    // "OK."; stored values other than 0 or 1 are never changed.
                    if (currentValue == 0)
                    {
                        #region 0 DISALLOW
                        if (turnOn)
                        {
                            //set DISALLOW > ALLOW
                            try
                            {
                                // Write failures are logged as warnings and not rethrown; the same
                                // holds for every SetValue below.
                                deviceSetupRegistry.SetValue(valueName, 1);
                                Logger2Pipe.GetInstance().Write_DEBUG("Changed.",this);
                            }
                            catch (Exception e)
                            {
                                Logger2Pipe.GetInstance().Write_WARN(e, this);
                            }
                        }
                        else
                        {
                            Logger2Pipe.GetInstance().Write_DEBUG("OK.", this);
                        }
                        #endregion
                    }
                    else if (currentValue == 1)
                    {
                        #region 1 ALLOW
                        if (!turnOn)
                        {
                            //set ALLOW > DISALLOW
                            try
                            {
                                deviceSetupRegistry.SetValue(valueName, 0);
                                Logger2Pipe.GetInstance().Write_DEBUG("Changed.",this);
                            }
                            catch (Exception e)
                            {
                                Logger2Pipe.GetInstance().Write_WARN(e, this);
                            }
                        }
                        else
                        {
                            Logger2Pipe.GetInstance().Write_DEBUG("OK.", this);
                        }
                        #endregion
                    }
                    else if (currentValue == -1)
                    {
                        #region -1 NO_VALUE_SET
                        //set * > ...
                        if (turnOn)
                        {
                            //set * > ALLOW
                            try
                            {
                                deviceSetupRegistry.SetValue(valueName, 1);
                                Logger2Pipe.GetInstance().Write_DEBUG("Changed.", this);
                            }
                            catch (Exception e)
                            {
                                Logger2Pipe.GetInstance().Write_WARN(e, this);
                            }
                        }
                        else
                        {
                            //set * > DISALLOW
                            try
                            {
                                deviceSetupRegistry.SetValue(valueName, 0);
                                Logger2Pipe.GetInstance().Write_DEBUG("Changed.", this);
                            }
                            catch (Exception e)
                            {
                                Logger2Pipe.GetInstance().Write_WARN(e, this);
                            }
                        }
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Starts the PNPUtil scan command, then waits for output for at most six 200 ms polls,
        /// about 1.2 s. Whatever Output holds after that is logged, even if the wait ran out.
        /// </summary>
        public void ScanForHardwareChanges()
        {
            Logger2Pipe.GetInstance().Write_TRACE("ScanForHardwareChanges()",this);

            PNPUtil pnpUtil = new PNPUtil();
            try
            {
                // A failure to start is only logged; the wait and the log below still run.
                pnpUtil.Start(PNPUtil.PNP_Commands.ScanForHardwareChanges);
            }
            catch (Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
            }

            int counterWait = 0;
            while (!pnpUtil.CanGetOutput)
            {
                counterWait++;
                Thread.Sleep(200);
                if (counterWait > 5)
                    break;
            }

            Logger2Pipe.GetInstance().Write_INFO("pnpUtil output= " + pnpUtil.Output, this);
        }

        /// <summary>
        /// Compares queue names exactly, including case. Each match is purged through a second
        /// handle opened with administrate access, which removes all of its jobs.
        /// </summary>
        public void ClearQueue(string PrinterName)
        {
            LocalPrintServer pServer = new LocalPrintServer();

            foreach (PrintQueue pQueue in pServer.GetPrintQueues())
            {
                if (pQueue.Name.Equals(PrinterName))
                {
                    using (PrintQueue adminQueue = new PrintQueue(pServer, pQueue.Name, PrintSystemDesiredAccess.AdministratePrinter))
                        adminQueue.Purge();
                    pQueue.Dispose();
                }
            }
        }

        /// <summary>
        /// Installs the queue on port USB001 with the winprint processor and the Queued and Direct
        /// attributes.
        /// </summary>
        private InstallResults PerformInstall(string printQueueName, string driverName)
        {
            try
            {
                LocalPrintServer printServer = new LocalPrintServer();
                string[] portNames = new string[1];
                portNames[0] = "USB001";
                PrintQueueAttributes attributes = PrintQueueAttributes.Queued | PrintQueueAttributes.Direct;
                printServer.InstallPrintQueue(printQueueName, driverName, portNames, "winprint", attributes);
                return InstallResults.Success;
            }
            catch (Exception e)
            {
                Logger2Pipe.GetInstance().Write_ERROR(String.Format("Exception code : {0}", e.HResult), e, this);
                const int E_UNKNOWN_PRINTER_DRIVER = unchecked((int)0x80070705);

                // E_UNKNOWN_PRINTER_DRIVER means the named driver is not installed and maps to
                // DriverUnknown; any other failure maps to InstallError.
                if (e.HResult == E_UNKNOWN_PRINTER_DRIVER)
                {
                    return InstallResults.DriverUnknown;
                }
                return InstallResults.InstallError;
            }
        }

        /// <summary>
        /// Reads a settings file whose first line is the queue name and second line is the driver;
        /// any further lines are ignored.
        /// </summary>
        private InstallResults InstallPrinterConverter(string fileName)
        {
            try
            {
                var fileContent = File.ReadAllLines(fileName);
                string folderPath = Path.GetDirectoryName(fileName) + "\\";

                // A file with fewer than two lines, including an empty file, gives
                // SettingsFileIncomplete.
                if (fileContent.Length < 2)
                {
                    return InstallResults.SettingsFileIncomplete;
                }

                // A queue name made only of whitespace counts as empty.
                string queueName = fileContent[0];
                if (string.IsNullOrWhiteSpace(queueName))
                {
                    return InstallResults.QueueNameEmpty;
                }

                string driverPath = fileContent[1];
                if (string.IsNullOrWhiteSpace(driverPath))
                {
                    return InstallResults.DriverPathEmpty;
                }

                // A name without a backslash is taken relative to the settings file's folder: file
                // "C:\cfg\p.txt" with line "drv.inf" gives "C:\cfg\drv.inf".
                if (!driverPath.Contains(@"\"))
                {
                    driverPath = folderPath + driverPath;
                }

                Logger2Pipe.GetInstance().Write_DEBUG("queue : " + queueName + ", driver : " + driverPath,this);
                return PerformInstall(queueName, driverPath);
            }
            catch (FileNotFoundException fnfe)
            {
                // Only a missing file maps to SettingsFileNotFound; a missing folder raises
                // DirectoryNotFoundException, which ends in OtherError.
                Logger2Pipe.GetInstance().Write_ERROR(fnfe, this);
                return InstallResults.SettingsFileNotFound;
            }
            catch (Exception e)
            {
                Logger2Pipe.GetInstance().Write_ERROR(String.Format("Exception code : {0}", e.HResult), e, this);
                return InstallResults.OtherError;
            }
        }

        public int InstallPrinter(string fileName)
        {
            // Converted to int for COM callers; the values are the InstallResults codes.
            return (int)InstallPrinterConverter(fileName);
        }


    }
}

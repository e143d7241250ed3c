/*
 * Converts JSON files or URLs to CSV from the command line or the forms, around one shared
 * settings object, SV. SV is loaded once from a settings file under the user's application-data
 * folder and is read by conversion, preview, import and export. Each input goes through its own
 * JsonToCSVConverter: AddText takes the JSON, and WriteCSV writes the table and returns the path
 * used. URL conversion downloads each address, optionally through rotating proxies, and writes
 * either one CSV per URL or one merged CSV. RunTimer repeats the URL run on an interval until
 * TimerRunning is cleared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace JsonToCSV
{
    public static class JsonToCSV
    {
        public class ValidateJSONRequest
        {
            public string filename;
            public string pattern;
        }

        /// <summary>
        /// Sent as the object argument of the gui callback when RunTimer's licence check fails,
        /// instead of a progress string.
        /// </summary>
        public class NotLicensedMessage
        {
            public string Message;
        }

        /// <summary>
        /// Outcome of ConvertURLs: the CSV paths written, plus Notes, which gathers any
        /// spreadsheet-open failures; the final gui call receives it.
        /// </summary>
        public class ProcessResult
        {
            public List<string> Files = new List<string>();
            public string Notes = string.Empty;
            public override string ToString()
            {
                // For example, no files and empty Notes gives "No CSV file written"; two files
                // give "CSV written to a.csv, b.csv".
                return (Files.Count == 0 ? "No CSV file written" : "CSV written to " + string.Join(", ", Files)) + Notes;
            }
        }

        /// <summary>
        /// Set when the class is first used; a missing file gives defaults, but malformed content
        /// makes Deserialize throw inside the static initialiser, so the class fails to initialise.
        /// </summary>
        public static SettingValues SV = LoadSettings();
        /// <summary>
        /// RunTimer checks this between runs and every 500 ms while waiting, so clearing it ends
        /// the loop after the current conversion.
        /// </summary>
        public static bool TimerRunning = false;
        /// <summary>
        /// Counts downloads across calls so that Download rotates through the usable proxies; with
        /// two, successive calls use index 0, 1, 0, 1.
        /// </summary>
        private static int proxyIndex = 0;

        private static string SettingsFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JsonToCSV", "settings.jsoncsv"); }
        }

        /// <summary>
        /// With no arguments the window opens. Otherwise args[0] is a JSON file, or a URL if it
        /// starts with "http" in any case. The optional args[1] is the output CSV, made absolute
        /// against the current directory.
        /// </summary>
        public static void Launch(string[] args)
        {
            if (args.Length == 0)
            {
                Program.RunFormCode();
                return;
            }
            string outputFile = args.Length > 1 ? Path.GetFullPath(args[1]) : null;
            if (args[0].StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                // Progress numbers are dropped and only messages are printed; the last call passes
                // the ProcessResult, whose ToString prints the summary.
                ConvertURLs(new List<string> { args[0] }, (code, message) => Console.WriteLine(message), outputFile);
            }
            else
            {
                Console.WriteLine(ConvertFiles(new[] { args[0] }, outputFile));
            }
            Program.Exit();
        }

        private static SettingValues LoadSettings()
        {
            return File.Exists(SettingsFile) ? ReadSettings(SettingsFile) : new SettingValues();
        }

        private static SettingValues ReadSettings(string file)
        {
            return new JavaScriptSerializer().Deserialize<SettingValues>(File.ReadAllText(file));
        }

        private static void WriteSettings(SettingValues settings, string file)
        {
            File.WriteAllText(file, new JavaScriptSerializer().Serialize(settings));
        }

        public static void SaveSettings(SettingValues settings)
        {
            // The folder must exist before WriteAllText, or the first save on a new machine would
            // fail.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            WriteSettings(settings, SettingsFile);
        }

        public static void ExportSettings(string file)
        {
            WriteSettings(SV, file);
        }

        /// <summary>
        /// When withOutputPath is false, the current output folder replaces the one in the file;
        /// the result then becomes SV and the saved settings file.
        /// </summary>
        public static void ImportSettings(string file, bool withOutputPath)
        {
            SettingValues imported = ReadSettings(file);
            if (!withOutputPath) imported.SetOutputPath(SV.GetOutputPath());
            SV = imported;
            SaveSettings(SV);
        }

        public static void ResetSettingsToDefault()
        {
            SV = new SettingValues();
            SaveSettings(SV);
        }

        public static void ShowSettings(bool showURLConversionPage, Control parent)
        {
            using (var settings = new frmSettings { ShowURLConversionPage = showURLConversionPage })
            {
                settings.ShowDialog(parent);
            }
        }

        /// <summary>
        /// Only licenceCode is used; the prompt, parent, showResult and recheck arguments have no
        /// effect here.
        /// </summary>
        public static bool ValidateLicenceAndPromptForCode(bool promptForCode, Control parent, string licenceCode, bool showResult, bool recheck)
        {
            return LicenceServer.IsLicensed(licenceCode);
        }

        public static void PromptToUpgrade(string message, Control parent)
        {
            Program.MessageBox(message, false, parent);
        }

        /// <summary>
        /// Converts only the first chunk of size 100 * 1024 from Chunks (an empty string if there
        /// is none). It writes that chunk to &lt;name&gt;_preview plus the extension in the output
        /// folder, then shows and returns the column display names.
        /// </summary>
        public static List<string> PreviewColumns(string file)
        {
            var table = new JsonToCSVConverter();
            table.AddText(SV, JsonToCSVConverter.Chunks(JsonToCSVConverter.ReadJSONFile(file), 100 * 1024).FirstOrDefault() ?? string.Empty, null);
            string csv = Path.Combine(SV.GetOutputPath(), Path.GetFileNameWithoutExtension(file) + "_preview" + SV.Extension);
            table.WriteCSV(SV, csv, false);
            var columns = table.Columns(SV).Select(h => h.DisplayName).ToList();
            Program.MessageBox("Columns (" + csv + "):" + Environment.NewLine + string.Join(Environment.NewLine, columns), true, null);
            return columns;
        }

        private static string OpenInSpreadsheet(string csv)
        {
            // Returns an empty string on success or when the option is off, and a bracketed note
            // on failure, so callers can append the result to their message unchanged.
            if (!SV.OpenFileInSpreadsheet) return string.Empty;
            try
            {
                Process.Start(csv);
                return string.Empty;
            }
            catch (Exception e)
            {
                return " (could not open it in a spreadsheet: " + e.Message + ")";
            }
        }

        /// <summary>
        /// Files are converted independently: a failure adds a "Could not convert" line and the
        /// loop goes on. A given outputFile is passed as the same path for every file.
        /// </summary>
        public static string ConvertFiles(string[] files, string outputFile = null)
        {
            var messages = new List<string>();
            foreach (string file in files)
            {
                try
                {
                    var table = new JsonToCSVConverter();
                    table.AddText(SV, JsonToCSVConverter.ReadJSONFile(file), null);
                    string csv = table.WriteCSV(SV, outputFile ?? JsonToCSVConverter.GetOutputFile(SV, file), false);
                    messages.Add("CSV written to " + csv + OpenInSpreadsheet(csv));
                }
                catch (Exception e)
                {
                    messages.Add("Could not convert " + file + ": " + e.Message);
                }
            }
            return string.Join(Environment.NewLine, messages);
        }

        private static string Download(string url)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // Credentials are set only when a username is present; the password is sent as
                // stored.
                if (SV.CredentialsUsername != string.Empty) client.Credentials = new NetworkCredential(SV.CredentialsUsername, SV.CredentialsPassword);
                // Proxies wrapped in brackets have failed before and are left out of the rotation.
                var proxies = SV.Proxies.Where(p => !p.StartsWith("[")).ToList();
                string proxy = proxies.Count > 0 ? proxies[proxyIndex++ % proxies.Count] : null;
                if (proxy != null) client.Proxy = new WebProxy(proxy);
                try
                {
                    return client.DownloadString(url);
                }
                catch (WebException e) when (proxy != null && e.Response == null)
                {
                    SV.Proxies[SV.Proxies.IndexOf(proxy)] = "[" + proxy + "]";
                    SaveSettings(SV);
                    throw;
                }
            }
        }

        public static ProcessResult ConvertURLs(List<string> urls, Action<int, object> gui, string outputFile = null)
        {
            var result = new ProcessResult();
            // One merged table is used when an output file is given, merging is enabled, or the
            // filename type is 1 (a single specified file).
            bool oneFile = outputFile != null || SV.MultipleURLMerge || SV.CSVFilenameType == 1;
            var merged = new JsonToCSVConverter();
            for (int i = 0; i < urls.Count; i++)
            {
                string url = urls[i].Trim();
                // The delay falls only between requests, never before the first.
                if (i > 0) Thread.Sleep(SV.SecondsBetweenURLRequests * 1000);
                // Progress is the share of URLs started; with 4 URLs it reports 0, 25, 50 and 75,
                // and then 100 at the end.
                gui(i * 100 / urls.Count, "Downloading " + url);
                try
                {
                    var table = oneFile ? merged : new JsonToCSVConverter();
                    // Recording the row count first means only the rows this URL adds get its URL,
                    // even in the merged table.
                    int firstRow = table.Rows.Count;
                    table.AddText(SV, Download(url), null);
                    if (SV.IncludeURLInAColumn)
                    {
                        table.Rows.Skip(firstRow).ToList().ForEach(r => r["URL"] = url);
                        // The URL heading is added once, however many URLs fill the table.
                        if (!table.Headings.Exists(h => h.OriginalNameAlsoUsedForKey == "URL")) table.Headings.Add(new Heading { OriginalNameAlsoUsedForKey = "URL", DisplayName = "URL" });
                    }
                    if (!oneFile) result.Files.Add(table.WriteCSV(SV, JsonToCSVConverter.GetOutputFile(SV, URLName(url)), false));
                }
                catch (Exception e)
                {
                    // A single URL, or the stop-on-error setting, ends the run with progress -1.
                    // Otherwise the error is reported and the next URL is tried.
                    if (SV.StopProcessingOnError || urls.Count == 1)
                    {
                        gui(-1, "Error downloading " + url + ": " + e.Message);
                        return result;
                    }
                    gui(i * 100 / urls.Count, "Error downloading " + url + ": " + e.Message);
                }
            }
            // The merged file is named after the first URL, and only rows from successful
            // downloads are written.
            if (oneFile && merged.Rows.Count > 0)
            {
                result.Files.Add(merged.WriteCSV(SV, outputFile ?? JsonToCSVConverter.GetOutputFile(SV, URLName(urls[0])), SV.MultipleURLRemoveDuplicates));
            }
            result.Notes = string.Concat(result.Files.Select(OpenInSpreadsheet));
            gui(100, result);
            return result;
        }

        private static string URLName(string url)
        {
            var uri = new Uri(url.Trim());
            string name = Path.GetFileName(uri.LocalPath);
            return name == string.Empty ? uri.Host : name;
        }

        public static void RunTimer(List<string> urls, Action<int, object> gui)
        {
            if (!ValidateLicenceAndPromptForCode(false, null, "", false, false))
            {
                gui(0, new NotLicensedMessage { Message = "The timer is not available in this Trial Version.  You must upgrade to the Full Version to use it." });
                return;
            }
            // Index URLTimeTimeType into seconds, minutes, hours and days; for example, value 2
            // with type 1 waits 120 seconds.
            int[] secondsPerUnit = { 1, 60, 3600, 86400 };
            while (TimerRunning)
            {
                ConvertURLs(urls, gui);
                // The wait is measured from the end of each conversion, so a slow run pushes later
                // runs back.
                DateTime next = DateTime.Now.AddSeconds(SV.URLTimeValue * secondsPerUnit[SV.URLTimeTimeType]);
                while (TimerRunning && DateTime.Now < next) Thread.Sleep(500);
            }
        }
    }
}

/*
 * Tests converting JSON fetched from URLs into CSV files, served by a local HttpListener that each
 * test instance starts on 127.0.0.1. Each test sets options on the shared JsonToCSVDevice.SV
 * settings, which TestBase resets. It then converts in one of three ways: directly through
 * ConvertURLs, by running the program from the command line, or by driving the frmURLs window. It
 * checks the CSV files written to the test folder and the "code message" strings collected in
 * messages. One test adds a one-shot TCP proxy, and Dispose closes the server before the base
 * class deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV.Tests
{
    public class URLTests : TestBase
    {
        private readonly HttpListener server = new HttpListener();
        /// <summary>
        /// The port comes from FreePort, and the trailing "/" is needed because HttpListener
        /// prefixes must end with a slash.
        /// </summary>
        private readonly string root = "http://127.0.0.1:" + FreePort() + "/";
        /// <summary>
        /// Convert's callback adds one "code message" string per report, and tests read the last
        /// one or clear the list between runs.
        /// </summary>
        private readonly List<object> messages = new List<object>();

        // A web server of the test's own on 127.0.0.1: a.json and b.json, secret.json behind user/secret, anything else 404.
        public URLTests()
        {
            server.Prefixes.Add(root);
            // Basic authentication is asked for only on /secret.json, so the other paths are
            // served with no user at all.
            server.AuthenticationSchemeSelectorDelegate = request => request.Url.AbsolutePath == "/secret.json" ? AuthenticationSchemes.Basic : AuthenticationSchemes.Anonymous;
            server.Start();
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    // GetContext blocks until a request arrives, so this loop runs on a background
                    // task and stops once the listener is no longer listening.
                    HttpListenerContext context = server.GetContext();
                    // context.User is null for anonymous paths, which passes Page a null identity.
                    string body = Page(context.Request.Url.AbsolutePath, context.User == null ? null : (HttpListenerBasicIdentity)context.User.Identity);
                    // Page returns null for unknown paths or wrong credentials, giving a 404 that
                    // the converter reports as a download error.
                    context.Response.StatusCode = body == null ? 404 : 200;
                    byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// b.json repeats a.json's "1,Ann" row after "2,Bob", so the merge and duplicate-removal
        /// tests can tell rows apart. The credentials are checked only when the path is
        /// /secret.json, because &amp;&amp; stops first.
        /// </summary>
        private static string Page(string path, HttpListenerBasicIdentity user)
        {
            return path == "/a.json" ? "[{\"id\":1,\"name\":\"Ann\"}]"
                : path == "/b.json" ? "[{\"id\":2,\"name\":\"Bob\"},{\"id\":1,\"name\":\"Ann\"}]"
                : path == "/secret.json" && user.Name == "user" && user.Password == "secret" ? "[{\"id\":3,\"name\":\"Cy\"}]" : null;
        }

        public override void Dispose()
        {
            server.Close();
            base.Dispose();
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick an unused port, which is read and then released.
        /// Nothing listens there afterwards unless the caller binds it.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private JsonToCSVDevice.ProcessResult Convert(params string[] paths)
        {
            return JsonToCSVDevice.ConvertURLs(paths.Select(p => root + p).ToList(), (code, message) => messages.Add(code + " " + message));
        }

        private string Csv(string name)
        {
            // Line endings are turned into "\n" so the expected strings do not depend on how the
            // CSV writer ends lines.
            return File.ReadAllText(Path.Combine(Folder, name)).Replace("\r\n", "\n");
        }

        [Fact]
        public void TwoURLsAreMergedIntoOneFileOrWrittenToOneEach()
        {
            // With merging and duplicate removal on, a.json [1 Ann] and b.json [2 Bob, 1 Ann] give
            // a single file named after the first URL, "a.csv", holding 1,Ann and 2,Bob. The final
            // message has code 100.
            JsonToCSVDevice.SV.MultipleURLMerge = JsonToCSVDevice.SV.MultipleURLRemoveDuplicates = true;
            Assert.Equal(new[] { Path.Combine(Folder, "a.csv") }, Convert("a.json", "b.json").Files);
            Assert.Equal("id,name\n1,Ann\n2,Bob\n", Csv("a.csv"));
            Assert.Equal("100 CSV written to " + Path.Combine(Folder, "a.csv"), messages.Last());

            // Without merging, each URL gets its own file named after its path, and b.csv keeps
            // both of its rows in source order.
            JsonToCSVDevice.SV.MultipleURLMerge = false;
            Assert.Equal(2, Convert("a.json", "b.json").Files.Count);
            Assert.Equal("id,name\n1,Ann\n", Csv("a.csv"));
            Assert.Equal("id,name\n2,Bob\n1,Ann\n", Csv("b.csv"));
        }

        [Fact]
        public void AnErrorStopsTheRunOnlyWhenAskedTo()
        {
            JsonToCSVDevice.SV.StopProcessingOnError = true;
            // The 404 for missing.json ends the run before a.json, so no file is written and the
            // error is reported with code -1.
            Assert.Empty(Convert("missing.json", "a.json").Files);
            Assert.StartsWith("-1 Error downloading " + root + "missing.json", messages.Last().ToString());

            JsonToCSVDevice.SV.StopProcessingOnError = false;
            messages.Clear();
            // When the run goes on, the same error carries code 0 and is the second message
            // reported, while a.json is still converted.
            Assert.Equal(new[] { Path.Combine(Folder, "a.csv") }, Convert("missing.json", "a.json").Files);
            Assert.StartsWith("0 Error downloading " + root + "missing.json", messages[1].ToString());
        }

        // A proxy of the test's own on 127.0.0.1: answers one request with the page that the server has at that path.
        private static string StartProxy()
        {
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            Task.Run(() =>
            {
                using (TcpClient client = proxy.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream);
                    string url = reader.ReadLine().Split(' ')[1];
                    // The headers are read and dropped up to the blank line that ends them.
                    while (reader.ReadLine() != string.Empty) { }
                    string body = Page(new Uri(url).AbsolutePath, null);
                    byte[] bytes = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                    stream.Write(bytes, 0, bytes.Length);
                }
                // The listener stops after one request, so this proxy can serve a single download
                // only.
                proxy.Stop();
            });
            return "127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port;
        }

        [Fact]
        public void AFailingProxyIsBracketedSavedAndNotUsedAgain()
        {
            // The .test top-level domain is reserved and does not resolve, so this URL can be
            // fetched only through a proxy.
            var urls = new List<string> { "http://json.test/a.json" };
            string deadProxy = "127.0.0.1:" + FreePort();
            JsonToCSVDevice.SV.Proxies = new List<string> { deadProxy };
            Assert.Empty(JsonToCSVDevice.ConvertURLs(urls, (code, message) => { }).Files);
            // The unreachable proxy stays in the list wrapped in brackets, and the list is saved
            // to the settings file under the test's XDG_CONFIG_HOME.
            Assert.Equal(new[] { "[" + deadProxy + "]" }, JsonToCSVDevice.SV.Proxies);
            Assert.Contains("[" + deadProxy + "]", File.ReadAllText(SettingsFile));

            // The working proxy is added after the bracketed one. The test takes the download
            // succeeding as proof that the bracketed entry was passed over.
            JsonToCSVDevice.SV.Proxies.Add(StartProxy());
            Assert.Single(JsonToCSVDevice.ConvertURLs(urls, (code, message) => { }).Files);
            Assert.Equal("id,name\n1,Ann\n", Csv("a.csv"));
        }

        [Fact]
        public void CredentialsAreSentWhenAUsernameIsSet()
        {
            // Sent with no username, the request for secret.json gets no page, and the download
            // fails with code -1.
            Assert.Empty(Convert("secret.json").Files);
            Assert.StartsWith("-1 Error downloading " + root + "secret.json", messages.Last().ToString());
            JsonToCSVDevice.SV.CredentialsUsername = "user";
            JsonToCSVDevice.SV.CredentialsPassword = "secret";
            Convert("secret.json");
            Assert.Equal("id,name\n3,Cy\n", Csv("secret.csv"));
        }

        [Fact]
        public void EachRowCanHoldItsURL()
        {
            // The URL becomes a last column, so the two 1,Ann rows differ and both remain in the
            // merged file.
            JsonToCSVDevice.SV.IncludeURLInAColumn = JsonToCSVDevice.SV.MultipleURLMerge = true;
            Convert("a.json", "b.json");
            Assert.Equal("id,name,URL\n1,Ann," + root + "a.json\n2,Bob," + root + "b.json\n1,Ann," + root + "b.json\n", Csv("a.csv"));
        }

        [Fact]
        public void CommandLineDownloadsAndWritesTheFile()
        {
            string output = Path.Combine(Folder, "out.csv");
            // The program runs as a child process given a quoted URL and output path, and it
            // inherits the XDG_CONFIG_HOME set by TestBase.
            RunProgram("\"" + root + "b.json\" \"" + output + "\"");
            Assert.Equal("id,name\n2,Bob\n1,Ann\n", File.ReadAllText(output));
        }

        // Clicks the window's button and pumps its messages until the background work is over.
        private static void Run(frmURLs window)
        {
            var convert = Find<Button>(window, "btnConvert");
            convert.PerformClick();
            // The wait is capped at 20 seconds, so a conversion that never finishes fails the test
            // instead of hanging it.
            DateTime end = DateTime.Now.AddSeconds(20);
            while ((!convert.Enabled || JsonToCSVDevice.TimerRunning) && DateTime.Now < end) Application.DoEvents();
        }

        [Fact]
        public void WindowConvertsRemembersURLsAndOpensItsSettings()
        {
            using (var window = new frmURLs())
            {
                window.Show();
                Find<TextBox>(window, "txtURLs").Text = root + "a.json";
                Find<CheckBox>(window, "chkRememberURLs").Checked = true;
                // The timer interval is emptied so the click performs one plain conversion.
                Find<TextBox>(window, "txtTimerValue").Text = "";
                Run(window);
                string tab = null;
                // The settings window is answered with Cancel after the test records which tab it
                // opened on.
                Dialogs(() => Find<Button>(window, "btnSettings").PerformClick(), form =>
                {
                    tab = Find<TabControl>(form, "tabControl1").SelectedTab.Name;
                    return DialogResult.Cancel;
                });
                Assert.Equal("tabURLConversions", tab);
            }
            Assert.Equal("id,name\n1,Ann\n", Csv("a.csv"));
            // A new window is expected to reload the remembered URL and checkbox state from the
            // saved settings.
            using (var window = new frmURLs())
            {
                window.Show();
                Assert.Equal(root + "a.json", Find<TextBox>(window, "txtURLs").Text);
                Assert.True(Find<CheckBox>(window, "chkRememberURLs").Checked);
            }
        }

        [Fact]
        public void TimerNeedsTheFullVersion()
        {
            using (var window = new frmURLs())
            {
                window.Show();
                Find<TextBox>(window, "txtURLs").Text = root + "a.json";
                Find<CheckBox>(window, "chkTimer").Checked = true;
                // The click shows exactly one message box, clears the checkbox and leaves the
                // timer stopped, and no CSV is written.
                Assert.Equal(new[] { "The timer is not available in this Trial Version.  You must upgrade to the Full Version to use it." }, Dialogs(() => Run(window)));
                Assert.False(Find<CheckBox>(window, "chkTimer").Checked);
                Assert.False(JsonToCSVDevice.TimerRunning);
            }
            Assert.False(File.Exists(Path.Combine(Folder, "a.csv")));
        }
    }
}

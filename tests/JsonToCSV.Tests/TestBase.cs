using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JsonToCSV.Tests
{
    // Each test starts from default settings, kept in a folder of its own (never the user's settings file).
    public abstract class TestBase : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, so files from one test never meet another's.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "jsoncsv-" + Guid.NewGuid().ToString("N"));

        protected TestBase()
        {
            Directory.CreateDirectory(Folder);
            // Points the configuration folder into this test's folder, so the settings file lands
            // at SettingsFile. Programs started by RunProgram inherit this variable too.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            // SV is static and shared by every test, which is why tests here run one at a time.
            // Zero seconds between requests keeps multi-URL tests from waiting.
            JsonToCSVDevice.SV = new SettingValues { OutputPath = Folder, SecondsBetweenURLRequests = 0 };
        }

        public virtual void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        protected string SettingsFile
        {
            get { return Path.Combine(Folder, "config", "JsonToCSV", "settings.jsoncsv"); }
        }

        protected string WriteFile(string name, string text)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        // Runs JsonToCSV.exe as a user would, with this test's settings folder, and returns what it printed.
        protected static string RunProgram(string arguments)
        {
            // Arguments are passed as given, so callers quote paths themselves. Standard output is
            // redirected so it can be returned.
            var start = new ProcessStartInfo("mono", "\"" + typeof(frmMain).Assembly.Location + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process program = Process.Start(start))
            {
                // Read all output before waiting for exit; a child blocked on a full output pipe
                // would never exit.
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                return output;
            }
        }

        protected static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches every nested control. Throws unless exactly one control has the name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        // Clicks a button that asks for a file, and answers its file dialog as a user would: file chosen, Open clicked.
        // Other windows that open are answered OK; returns what they showed.
        protected static List<string> ClickAndChoose(Button button, string file)
        {
            Form owner = button.FindForm();
            ((FileDialog)owner.GetType().GetField("ofdOpen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner)).FileName = file;
            return Dialogs(button.PerformClick, form =>
            {
                Button open = AllControls(form).OfType<Button>().FirstOrDefault(b => b.Text == "Open");
                // Windows without an Open button, such as message boxes, are answered OK.
                if (open == null) return DialogResult.OK;
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(open, new object[] { EventArgs.Empty });
                // None leaves the dialog to close itself, as its Open click does.
                return DialogResult.None;
            });
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            // Depth-first, each control before its children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }

        // Answers each modal window that opens while action runs (OK unless onShown says otherwise)
        // and returns what each one showed: a message box's text, else the window's class.
        protected static List<string> Dialogs(Action action, Func<Form, DialogResult> onShown = null)
        {
            var seen = new List<string>();
            // Windows already open before the action, such as the window under test, are never
            // answered.
            var handled = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // A Windows Forms timer ticks on the UI thread, so it still fires while a modal window
            // runs its own message loop inside action.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !handled.Contains(f)).ToList())
                {
                    // Marked before answering, so a window still visible on the next tick is not
                    // answered twice.
                    handled.Add(form);
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    // Windows without a msgbox_text field are recorded by class name.
                    seen.Add(text != null ? (string)text.GetValue(form) : form.GetType().Name);
                    DialogResult answer = onShown != null ? onShown(form) : DialogResult.OK;
                    // Setting DialogResult closes a modal window.
                    if (answer != DialogResult.None) form.DialogResult = answer;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stops the timer even when action throws, so it cannot answer a later test's
                // windows.
                timer.Dispose();
            }
            return seen;
        }
    }
}

/*
 * Start-up tests. One runs the built assembly under mono with no arguments and expects it still to
 * be running after five seconds. The other clicks every main-window button, cancelling each
 * dialog, and checks which windows open in turn.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV.Tests
{
    public class StartTests : TestBase
    {
        [Fact]
        public void ProgramWithoutArgumentsKeepsTheMainWindowOpen()
        {
            var start = new ProcessStartInfo("mono", "\"" + typeof(frmMain).Assembly.Location + "\"") { UseShellExecute = false };
            using (Process program = Process.Start(start))
            {
                Assert.False(program.WaitForExit(5000));
                program.Kill();
            }
        }

        [Fact]
        public void MainWindowButtonsOpenTheirWindows()
        {
            JsonToCSVDevice.SV.Delimeter = ";";
            using (var main = new frmMain())
            {
                main.Show();
                var settingsShown = string.Empty;
                var opened = Dialogs(() =>
                {
                    foreach (Button button in main.Controls.OfType<Button>()) button.PerformClick();
                }, form =>
                {
                    if (form is frmSettings) settingsShown = Find<ComboBox>(form, "drpDelimiter").Text + " " + Find<TextBox>(form, "txtPath").Text;
                    return DialogResult.Cancel;
                });
                Assert.Equal(new[] { "DialogForm", "frmURLs", "frmValidator", "frmSettings" }, opened);
                // The settings window shows the saved ";" by name in the delimiter box, and the
                // current output folder.
                Assert.Equal("semicolon " + Folder, settingsShown);
            }
        }
    }
}

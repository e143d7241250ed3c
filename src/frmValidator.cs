/*
 * Lets the user pick a file and validates it against a pattern in a background worker, appending
 * each reported problem to an error box. The pattern and option checkboxes are loaded from the
 * shared settings and saved back to them before each run. The worker reports through StatusUpdate,
 * whose ReportProgress calls land in bw_ProgressChanged on the UI thread. The open button stays
 * disabled from the start of a run until either a 100% report or worker completion.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV
{
    public partial class frmValidator : BaseFormModal
    {
        public frmValidator()
        {
            InitializeComponent();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            // A blank pattern is refused even when one-line mode has disabled the pattern box.
            if (txtPattern.Text.Trim() == String.Empty)
            {
                Program.MessageBox("You must enter a pattern to search for", true, this);
            }
            else
            {
                ofdOpen.Title = "Select a file to validate";
                if (ofdOpen.ShowDialog(this) == DialogResult.OK)
                {
                    JsonToCSVDevice.SV.ValidatorString = txtPattern.Text;
                    JsonToCSVDevice.SV.ValidatorStopAtFirstError = chkValidatorStopAtFirstError.Checked;
                    JsonToCSVDevice.SV.ValidatorOneLineAtATime = chkOneLineAtATime.Checked;

                    JsonToCSVDevice.SaveSettings(JsonToCSVDevice.SV);

                    txtErrors.Text = String.Empty;
                    // Disabling the button prevents a second RunWorkerAsync call while the worker
                    // is busy, which would throw.
                    btnOpen.Enabled = false;

                    JsonToCSVDevice.ValidateJSONRequest request = new JsonToCSVDevice.ValidateJSONRequest();
                    request.filename = ofdOpen.FileName;
                    request.pattern = txtPattern.Text;

                    this.Text = "Processing";
                    bw.RunWorkerAsync(request);
                }
            }

        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            var arg = (JsonToCSVDevice.ValidateJSONRequest)e.Argument;
            // The stop-at-first-error and one-line options reach the validator only through the
            // settings saved in btnOpen_Click; the request carries just the file name and pattern.
            JsonToCSVConverter.ValidateJSONFile(JsonToCSVDevice.SV, JsonToCSVDevice.SV.GetOutputPath(), StatusUpdate, arg.filename, arg.pattern);

        }

        private void StatusUpdate(int code, string message)
        {
            bw.ReportProgress(code, message);
        }

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Text = e.ProgressPercentage + "% complete";
            // A null message only updates the percentage; each non-null one is appended after
            // blank lines and a dashed separator.
            if (e.UserState != null)
            {
                txtErrors.Text += Environment.NewLine + Environment.NewLine + Environment.NewLine +
                          "----------------------------------------------------" + Environment.NewLine + e.UserState;
            }
            if (e.ProgressPercentage >= 100)
            {
                this.Text = "Finished";
                btnOpen.Enabled = true;
            }
        }

        private void frmValidator_Load(object sender, EventArgs e)
        {
            txtPattern.Text = JsonToCSVDevice.SV.ValidatorString;
            // When this is true, it fires chkOneLineAtATime_CheckedChanged, which disables the
            // pattern box.
            chkOneLineAtATime.Checked = JsonToCSVDevice.SV.ValidatorOneLineAtATime;
            chkValidatorStopAtFirstError.Checked = JsonToCSVDevice.SV.ValidatorStopAtFirstError;
        }

        private void chkOneLineAtATime_CheckedChanged(object sender, EventArgs e)
        {
            txtPattern.Enabled = !chkOneLineAtATime.Checked;
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Re-enables the button even if the worker ended with an exception without ever
            // reporting 100%.
            btnOpen.Enabled = true;
            if (e.Error != null)
            {
                Program.MessageBox("An error occured: " + e.Error.Message + e.Error.InnerException + " " + e.Error.StackTrace, false, this);
            }
        }
    }
}

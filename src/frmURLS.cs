/*
 * Collects URLs and conversion options, saves them into the shared settings object, and passes the
 * URL list to a background worker. The worker either converts the URLs once or starts a repeating
 * timer run. The static TimerRunning flag is shared state: the click handler sets it before the
 * worker starts, bw_DoWork reads it to pick the mode, and a second click clears it. Worker code
 * reports back only through GuiMessage. Its reports arrive in bw_ProgressChanged on the UI thread,
 * which updates progress, title text and errors and returns the form to ready mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV
{
    public partial class frmURLs : BaseFormModal
    {
        public frmURLs()
        {
            InitializeComponent();
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            // Settings are written back before every run so the next load of the form restores
            // them; the saved URL list is blanked when remembering is off.
            JsonToCSVDevice.SV.LastUsedURLList = chkRememberURLs.Checked ? txtURLs.Text : string.Empty;
            JsonToCSVDevice.SV.StopProcessingOnError = chkURLErrorStopProcessing.Checked;
            JsonToCSVDevice.SV.URLTimerEnabled = chkTimer.Checked;
            JsonToCSVDevice.SV.URLTimeTimeType = drpTimerTimeType.SelectedIndex;
            // An unparsable interval leaves the previously saved value in place instead of
            // overwriting it.
            if (int.TryParse(txtTimerValue.Text, out int timerValue)) JsonToCSVDevice.SV.URLTimeValue = timerValue;
            JsonToCSVDevice.SV.MultipleURLMerge = radioMultipleMerge.Checked;
            JsonToCSVDevice.SV.MultipleURLRemoveDuplicates = chkRemoveDuplicates.Checked;

            JsonToCSVDevice.SaveSettings(JsonToCSVDevice.SV);

            // A click while the timer runs only clears the flag and relabels the button; no new
            // worker is started.
            if (JsonToCSVDevice.TimerRunning)
            {
                JsonToCSVDevice.TimerRunning = false;
                RefreshState();
            }
            else
            {
                txtURLs.ReadOnly = true;
                if (JsonToCSVDevice.SV.URLTimerEnabled)
                {
                    JsonToCSVDevice.TimerRunning = true;
                }
                else
                {
                    // Only a one-shot run disables the button, because in timer mode it must stay
                    // clickable to stop the timer; ReadyMode re-enables it.
                    btnConvert.Enabled = false;
                }
                RefreshState();

                // Blank or whitespace-only lines are dropped, but kept lines are not trimmed. For
                // example, "a\r\n\r\nb" splits into "a\r", "\r", "b", and only "a\r" and "b"
                // survive.
                var urls = txtURLs.Text.Split('\n').Where(line => line.Trim() != "").ToList();
                // RunWorkerAsync throws if the worker is still busy, so a click during a running
                // job saves settings but starts nothing.
                if (!bw.IsBusy) bw.RunWorkerAsync(urls);
            }
        }

        private void ReadyMode()
        {
            // An empty title also makes the first check in bw_ProgressChanged skip copying later
            // messages into the title bar.
            this.Text = "";
            btnConvert.Enabled = true;
            txtURLs.ReadOnly = false;
        }

        private void chkTimer_CheckedChanged(object sender, EventArgs e)
        {
            RefreshState();
        }

        private void RefreshState()
        {
            pnlRepeat.Visible = chkTimer.Checked;
            if (chkTimer.Checked)
            {
                btnConvert.Text = JsonToCSVDevice.TimerRunning ? "Stop Timer" : "Start Timer";
            }
            else
            {
                btnConvert.Text = "Download and Convert";
            }
        }

        /// <summary>
        /// Called from the worker thread; ReportProgress raises ProgressChanged on the UI thread,
        /// so controls are touched only there. Code -1 marks an error message.
        /// </summary>
        private void GuiMessage(int code, object message)
        {
            bw.ReportProgress(code, message);
        }

        private void frmURLs_Load(object sender, EventArgs e)
        {
            chkRememberURLs.Checked = JsonToCSVDevice.SV.RememberURLs;
            chkURLErrorStopProcessing.Checked = JsonToCSVDevice.SV.StopProcessingOnError;
            txtURLs.Text = JsonToCSVDevice.SV.LastUsedURLList;
            chkTimer.Checked = JsonToCSVDevice.SV.URLTimerEnabled;
            // SelectedIndex accepts only -1 to 3 for the four time units; any other saved value
            // throws.
            drpTimerTimeType.SelectedIndex = JsonToCSVDevice.SV.URLTimeTimeType;
            txtTimerValue.Text = JsonToCSVDevice.SV.URLTimeValue.ToString();
            radioMultipleOneForEach.Checked = !JsonToCSVDevice.SV.MultipleURLMerge;
            radioMultipleMerge.Checked = JsonToCSVDevice.SV.MultipleURLMerge;
            chkRemoveDuplicates.Checked = JsonToCSVDevice.SV.MultipleURLRemoveDuplicates;

            txtURLs.SelectAll();

            // Setting txtURLs.Text above already ran RefreshVisibilty before the radio buttons
            // were loaded, so it runs again here with the final values.
            RefreshVisibilty();
            RefreshState();
        }

        private void txtURLs_TextChanged(object sender, EventArgs e)
        {
            RefreshVisibilty();
        }

        private void RefreshVisibilty()
        {
            // The merge/split options appear only when there is more than one line and
            // CSVFilenameType is 0.
            grpMultiple.Visible = txtURLs.Text.Contains("\n") && JsonToCSVDevice.SV.CSVFilenameType == 0; //multiple

            chkRemoveDuplicates.Enabled = radioMultipleMerge.Checked;
            if (radioMultipleOneForEach.Checked) chkRemoveDuplicates.Enabled = false;

            chkRememberURLs.Visible = txtURLs.Text.Trim().Length > 0;

            // The bar is hidden at 0 and at 100, so it shows only mid-run.
            progress.Visible = progress.Value > 0 && progress.Value < 100;
        }

        private void radioMultipleOneForEach_CheckedChanged(object sender, EventArgs e)  //one for each
        {
            RefreshVisibilty();
        }

        private void radioMultipleMerge_CheckedChanged(object sender, EventArgs e)
        {
            RefreshVisibilty();
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            var list = (List<string>)e.Argument;
            // TimerRunning is set by btnConvert_Click before RunWorkerAsync, so the mode is fixed
            // when the worker starts.
            if (JsonToCSVDevice.TimerRunning)
            {
                //timer

                JsonToCSVDevice.RunTimer(list, GuiMessage);
            }
            else
            {
                //normal:
                JsonToCSVDevice.ConvertURLs(list, GuiMessage);
            }
        }

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A licensing refusal turns the timer off in the checkbox, the settings and the shared
            // flag, then returns the form to ready mode.
            if (e.UserState is JsonToCSVDevice.NotLicensedMessage)
            {
                var msg = (JsonToCSVDevice.NotLicensedMessage)e.UserState;
                JsonToCSVDevice.PromptToUpgrade(msg.Message, this);

                chkTimer.Checked = false;
                JsonToCSVDevice.SV.URLTimerEnabled = false;
                JsonToCSVDevice.TimerRunning = false;
                RefreshState();
                ReadyMode();
            }
            else
            {

                if (this.Text != string.Empty) this.Text = e.UserState.ToString();

                // Error reports use -1, which hides the bar and is never assigned to Value,
                // because a ProgressBar with its default minimum of 0 rejects it.
                progress.Visible = e.ProgressPercentage > 0;

                if (e.ProgressPercentage != -1)
                {
                    progress.Value = e.ProgressPercentage;
                }

                // A ProcessResult marks the end of a run. Other messages are either errors (-1),
                // shown in a message box, or status text shown in the title.
                if (e.UserState is JsonToCSVDevice.ProcessResult)
                {
                    ReadyMode();
                }
                else
                {

                    if (e.ProgressPercentage == -1)
                    {
                        Program.MessageBox(e.UserState.ToString(), true, this);
                        ReadyMode();
                    }
                    else
                    {
                        this.Text = e.UserState.ToString();
                    }
                }
            }
        }

        private void chkRememberURLs_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking clears the stored list at once rather than waiting for the next
            // conversion.
            if (!chkRememberURLs.Checked)
            {
                JsonToCSVDevice.SV.LastUsedURLList = string.Empty;
                JsonToCSVDevice.SaveSettings(JsonToCSVDevice.SV);
            }
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            JsonToCSVDevice.ShowSettings(true, this);
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // Masking with Keys.KeyCode strips the modifier bits from WParam, leaving only the
            // key.
            System.Windows.Forms.Keys keyCode = (System.Windows.Forms.Keys)((int)msg.WParam & Convert.ToInt32(System.Windows.Forms.Keys.KeyCode));
            // Ctrl+A with no other modifier, while the URL box has focus, selects all its text;
            // returning true consumes the key so it goes no further.
            if (msg.Msg == 256 && keyCode == System.Windows.Forms.Keys.A && System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control && txtURLs.Focused)
            { 
                txtURLs.SelectAll();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}

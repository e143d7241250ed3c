/*
 * Main window whose four buttons, built in code at fixed positions, lead to converting files,
 * converting URLs, validation and settings.
 */
using System;
using System.Windows.Forms;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV
{
    public class frmMain : Form
    {
        private OpenFileDialog ofdOpen;

        public frmMain()
        {
            InitializeComponent();
        }

        private void btnConvertFiles_Click(object sender, EventArgs e)
        {
            ofdOpen.Multiselect = true;
            ofdOpen.Title = "Select JSON file(s) to convert";
            if (ofdOpen.ShowDialog(this) == DialogResult.OK)
            {
                // The wait cursor covers the synchronous ConvertFiles call; the resulting message
                // is shown after the cursor is restored.
                Cursor.Current = Cursors.WaitCursor;
                string message = JsonToCSVDevice.ConvertFiles(ofdOpen.FileNames);
                Cursor.Current = Cursors.Default;
                Program.MessageBox(message, true, this);
            }
        }

        private void btnURLs_Click(object sender, EventArgs e)
        {
            // The modal form is disposed once it closes.
            using (var form = new frmURLs()) form.ShowDialog(this);
        }

        private void btnValidator_Click(object sender, EventArgs e)
        {
            using (var form = new frmValidator()) form.ShowDialog(this);
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            JsonToCSVDevice.ShowSettings(false, this);
        }

        /// <summary>
        /// InitializeComponent creates ofdOpen before any button exists, so the click handlers can
        /// rely on it being there.
        /// </summary>
        private void AddButton(string text, int top, EventHandler click)
        {
            var button = new Button { Text = text, Left = 20, Top = top, Width = 260, Height = 40 };
            button.Click += click;
            Controls.Add(button);
        }

        private void InitializeComponent()
        {
            ofdOpen = new OpenFileDialog();
            AddButton("Convert JSON file(s)...", 20, btnConvertFiles_Click);
            AddButton("Convert URL(s)...", 70, btnURLs_Click);
            AddButton("Validate a JSON file...", 120, btnValidator_Click);
            AddButton("Settings...", 170, btnSettings_Click);
            ClientSize = new System.Drawing.Size(300, 230);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "frmMain";
            Text = "JSON to CSV";
        }
    }
}

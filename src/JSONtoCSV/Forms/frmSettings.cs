/*
 * Lets the user edit the program-wide settings held in JsonToCSVDevice.SV through a tabbed modal
 * form. LoadValues copies SV into the controls when the form loads, and again after an import or a
 * reset so the form shows the new values. btnSave_Click runs a chain of input checks that stops at
 * the first failure, then copies every control back into SV, rebuilds the column and row filters
 * from the two grids, saves and closes. CheckedChanged and SelectedIndexChanged handlers keep
 * dependent controls enabled, visible or filled in step with the radio buttons and the delimiter
 * drop-down.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV
{
    /// <summary>
    /// Within this class, SV fields are assigned only in btnSave_Click, so closing the form another
    /// way keeps none of the edits made in the controls.
    /// </summary>
    public class frmSettings : BaseFormModal
    {
        private Button btnSave;
        private FolderBrowserDialog folderBrowserDialog;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private CheckBox chkEpoch;
        private Label label3;
        private ComboBox drpColumnOrdering;
        private CheckBox chkOpenFile;
        private Label label2;
        private CheckBox chkOneLineAtATime;
        private TabPage tabURLConversions;
        private GroupBox groupBox1;
        private Label label8;
        private Label label9;
        private Label label10;
        private TextBox txtPassword;
        private TextBox txtUsername;
        private TabPage tabPage3;
        private TextBox txtPath;
        private Button btnPathBrowse;
        private TabPage tabPage4;
        private Label label4;
        private Label label11;
        private TextBox txtSecondsBetweenURLRequests;
        private CheckBox chkIncludeURL;
        private DataGridView grdColumns;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridView grdValues;
        private DataGridViewTextBoxColumn columnHeader;
        private DataGridViewTextBoxColumn rowValue;
        private ComboBox drpFilterTypeColumns;
        private ComboBox drpFilterTypeRows;
        private Label label12;
        private Label label13;
        private TextBox txtSpecifiedFilename;
        private RadioButton radioFilenameSpecified;
        private Label label15;
        private RadioButton radioFilenameSystemGenerated;
        private Label label14;
        private CheckBox chkRepeatHeaderForNestedData;
        private CheckBox chkAlsoConvertEmbeddedJSON;
        private GroupBox groupOverwriteOptions;
        private CheckBox chkRemoveDuplicatedRowsWhenAppending;
        private RadioButton radioOverwriteExisting;
        private RadioButton radioAppendToExisting;
        private Button btnDefault;
        private TabPage tabPage2;
        private Label label17;
        private TextBox txtProxies;
        private TabPage tabPage5;
        private Label label1;
        private ComboBox drpNested;
        private Label label18;
        private Button btnPreviewColumns;
        private OpenFileDialog ofdOpen;
        private TabPage tabAdvanced;
        private Label label20;
        private TextBox txtIDsOnRows;
        private TextBox txtHeaderNamesToConcatenate;
        private Label label7;
        private Label label6;
        private Label label5;
        private TextBox txtChunkWhen;
        private RadioButton rbOneLineAtATime;
        private RadioButton rbAllAtOnce;
        private RadioButton rbInChunksOf;
        private CheckBox chkOptimised;
        private CheckBox chkQuotes;
        private Button btnExport;
        private Button btnImport;
        private SaveFileDialog saveSettingDialog;
        private OpenFileDialog loadSettingsDialog;
        private CheckBox chkImportPath;
        private TextBox txtDelimeter;
        private GroupBox groupBox2;
        private ComboBox drpConcatenatedType;
        private Label label21;
        private Label label19;
        private TextBox txtConcatenatedColumnKeySeparator;
        private Label label16;
        private TextBox txtConcatenatedColumnsDelimiter;
        private ComboBox drpDelimiter;
        private CheckBox chkWriteBOM;
        private TextBox txtColumnSuffixNonKeyValue;
        private Label label22;
        private Label label23;
        private TextBox txtLevelNumbersOnRows;
        private Panel pnlExtension;
        private Label label24;
        private TextBox txtOutputExtension;
        /// <summary>
        /// Set by the caller before the form is shown. LoadValues then selects the URL conversions
        /// tab; it is read again whenever LoadValues reruns.
        /// </summary>
        public bool ShowURLConversionPage = false;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Only builds and wires the controls; their values are filled later by the Load handler.
        /// </summary>
        public frmSettings()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Validates first, then writes SV in a fixed order. Filters are written last, after the
        /// licence check, so that check can still empty the grids before they are read.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // The checks run in sequence and return at the first failure, so SV is not touched
            // unless all of them pass.
            if (radioFilenameSpecified.Checked && txtSpecifiedFilename.Text.Trim() == string.Empty)
            {
                Program.MessageBox("You must enter a filename", true, this);
                return;
            }
            else if (drpDelimiter.SelectedIndex == 4 && txtDelimeter.Text.Trim() == string.Empty)
            {
                // Index 4 is the "other" item; the free-text delimiter only matters for that
                // choice.
                Program.MessageBox("Enter a delimiter", true, this);
                return;
            }
            else if (!int.TryParse(txtChunkWhen.Text, out _))
            {
                // int.TryParse rejects blank text and decimals such as 2.5, so the later
                // Convert.ToInt32 calls on these two boxes cannot throw.
                Program.MessageBox("MB at a time not recognised", true, this);
                return;
            }
            else if (!int.TryParse(txtSecondsBetweenURLRequests.Text, out _))
            {
                Program.MessageBox("Seconds between each URL request not recognised", true, this);
                return;
            }
            else
            {
                // A row whose heading is blank is ignored, and so is the grid's trailing new-entry
                // row, whose cells are null. A row with a heading but no value is rejected.
                foreach (DataGridViewRow row in grdValues.Rows)
                {
                    if (row.Cells[0].Value != null && row.Cells[0].Value.ToString() != "")
                    {
                        if (row.Cells[1].Value == null || row.Cells[1].Value.ToString() == "")
                        {
                            Program.MessageBox("You must enter a value for a row filter.  If you wish to filter by columns, please use the column filter.", true, this);
                            return;
                        }
                    }
                }

                try
                {
                    // Text "1,3" becomes [1, 3], and blank text gives an empty list.
                    // Convert.ToInt32 accepts surrounding spaces, so "1, 3" also parses, but
                    // "1,,3" or "1,a" throws and is reported.
                    JsonToCSVDevice.SV.LevelNumbersToAlwaysShowKeyValuesOnRows = new List<int>();
                    if (txtLevelNumbersOnRows.Text.Trim().Length > 0) JsonToCSVDevice.SV.LevelNumbersToAlwaysShowKeyValuesOnRows = txtLevelNumbersOnRows.Text.Split(',').Select(c => Convert.ToInt32(c)).ToList();
                }
                catch
                {
                    Program.MessageBox("Level numbers not recognised", true, this);
                    return;
                }

                JsonToCSVDevice.SV.Extension = txtOutputExtension.Text;

                // The indices follow the designer item order comma, tab, semicolon, pipe, other.
                // LoadValues maps the strings back the other way, so both places must change
                // together.
                if (drpDelimiter.SelectedIndex == 0) JsonToCSVDevice.SV.Delimeter = ",";
                else if (drpDelimiter.SelectedIndex == 1) JsonToCSVDevice.SV.Delimeter = "\t";
                else if (drpDelimiter.SelectedIndex == 2) JsonToCSVDevice.SV.Delimeter = ";";
                else if (drpDelimiter.SelectedIndex == 3) JsonToCSVDevice.SV.Delimeter = "|";
                else if (drpDelimiter.SelectedIndex == 4) JsonToCSVDevice.SV.Delimeter = txtDelimeter.Text;

                JsonToCSVDevice.SV.RepeatHeaderForNestedData = chkRepeatHeaderForNestedData.Checked;
                JsonToCSVDevice.SV.OneLineAtATime = chkOneLineAtATime.Checked;
                JsonToCSVDevice.SV.NestedDataType = drpNested.SelectedIndex;
                JsonToCSVDevice.SV.OpenFileInSpreadsheet = chkOpenFile.Checked;
                // Only item 1, "Smart ordering", turns this on.
                JsonToCSVDevice.SV.SmartOrdering = drpColumnOrdering.SelectedIndex == 1;
                JsonToCSVDevice.SV.ConvertEpochDates = chkEpoch.Checked;
                JsonToCSVDevice.SV.SetOutputPath(txtPath.Text);
                JsonToCSVDevice.SV.MinimumMBForChunking = Convert.ToInt32(txtChunkWhen.Text);
                JsonToCSVDevice.SV.ConcatenatedColumnsDelimiter = txtConcatenatedColumnsDelimiter.Text;
                JsonToCSVDevice.SV.ConcatenatedColumnsKeySeparator = txtConcatenatedColumnKeySeparator.Text;
                JsonToCSVDevice.SV.WriteUTF8ByteOrderMarkAtTopOfFile = chkWriteBOM.Checked;
                // Item 0 maps to Across and any other item maps to Shared. LoadValues casts the
                // enum straight back to an index, so the enum values must line up with the item
                // order.
                JsonToCSVDevice.SV.ConcatenatedNestingType = drpConcatenatedType.SelectedIndex == 0 ? SettingValues.ConcatenatedColumnNestingTypeEnum.Across : SettingValues.ConcatenatedColumnNestingTypeEnum.Shared;
                JsonToCSVDevice.SV.CredentialsUsername = txtUsername.Text;
                JsonToCSVDevice.SV.CredentialsPassword = txtPassword.Text;
                JsonToCSVDevice.SV.IncludeURLInAColumn = chkIncludeURL.Checked;
                JsonToCSVDevice.SV.PlaceQuotesAroundEachField = chkQuotes.Checked;
                JsonToCSVDevice.SV.RemoveAnyDuplicatedRowsWhenAppending = chkRemoveDuplicatedRowsWhenAppending.Checked;
                JsonToCSVDevice.SV.SecondsBetweenURLRequests = Convert.ToInt32(txtSecondsBetweenURLRequests.Text);
                JsonToCSVDevice.SV.AlsoConvertEmbeddedJSONValues = chkAlsoConvertEmbeddedJSON.Checked;
                // Splits on Environment.NewLine and drops empty lines, so "a", a blank line, then
                // "b" gives [a, b]. Lines are not trimmed, so a trailing space stays part of the
                // name.
                JsonToCSVDevice.SV.IDsOnrows = txtIDsOnRows.Text.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
                JsonToCSVDevice.SV.Optimised = chkOptimised.Checked;
                JsonToCSVDevice.SV.columnValueSuffixForNonKeyValue = txtColumnSuffixNonKeyValue.Text;

                // If none of the three is checked, ChunkingType keeps its previous value.
                if (rbAllAtOnce.Checked) JsonToCSVDevice.SV.ChunkingType = SettingValues.ChunkingTypeEnum.All;
                else if (rbOneLineAtATime.Checked) JsonToCSVDevice.SV.ChunkingType = SettingValues.ChunkingTypeEnum.OneLineAtATime;
                else if (rbInChunksOf.Checked) JsonToCSVDevice.SV.ChunkingType = SettingValues.ChunkingTypeEnum.ChunkingSize;

                //Filename settings
                if (radioFilenameSystemGenerated.Checked)
                {
                    // Codes 0 and 1 are the same ones LoadValues reads back to pick the radio
                    // button.
                    JsonToCSVDevice.SV.CSVFilenameType = 0;
                }
                else if (radioFilenameSpecified.Checked)
                {
                    JsonToCSVDevice.SV.CSVFilenameType = 1;
                }
                else
                    throw new Exception("Radio button not type implemented");

                // Saved even when system-generated names are chosen, so the typed name is kept for
                // the next time the form opens.
                JsonToCSVDevice.SV.SpecifiedFilename = txtSpecifiedFilename.Text;

                // Overwrite is stored as 0 and append as 1, matching LoadValues.
                if (radioOverwriteExisting.Checked) JsonToCSVDevice.SV.SpecifiedFilenameOverwriteMode = 0;
                else if (radioAppendToExisting.Checked) JsonToCSVDevice.SV.SpecifiedFilenameOverwriteMode = 1;
                else throw new Exception("Append mode not handled");

                JsonToCSVDevice.SV.Extension = txtOutputExtension.Text;

                // The whole text is trimmed before splitting, so blank lines at the start or end
                // are dropped, and empty lines in the middle are removed by RemoveEmptyEntries.
                JsonToCSVDevice.SV.Proxies = txtProxies.Text.Trim().Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
                JsonToCSVDevice.SV.ConcatenatedColumns = txtHeaderNamesToConcatenate.Text.Trim().Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // If the licence check fails, both grids are cleared, so the loops below store
                // empty filter lists.
                if (grdColumns.Rows.Count > 1 || grdValues.Rows.Count > 1)
                {
                    if (!JsonToCSVDevice.ValidateLicenceAndPromptForCode(false, null, "", false, false))
                    {
                        JsonToCSVDevice.PromptToUpgrade("Filters are not available in this Trial Version.  You must upgrade to the Full Version to use these.", this);

                        grdColumns.Rows.Clear();
                        grdValues.Rows.Clear();
                    }
                }

                // Both filter lists are rebuilt from scratch on every save. Every column filter
                // gets the same Include flag, taken from the drop-down, where item 0 is "Include
                // only".
                JsonToCSVDevice.SV.Filters.ColumnHeadings = new List<SettingValues.ColumnHeadingFilter>();
                foreach (DataGridViewRow row in grdColumns.Rows)
                {

                    if (row.Cells[0].Value != null && row.Cells[0].Value.ToString() != "")
                    {
                        JsonToCSVDevice.SV.Filters.ColumnHeadings.Add(new SettingValues.ColumnHeadingFilter(row.Cells[0].Value.ToString(), drpFilterTypeColumns.SelectedIndex == 0));
                    }
                }

                JsonToCSVDevice.SV.Filters.ColumnValues = new List<SettingValues.ColumnValueFilter>();
                foreach (DataGridViewRow row in grdValues.Rows)
                {
                    if (row.Cells[0].Value != null && row.Cells[0].Value.ToString() != "")
                    {
                        // The null check on the value cell only guards the call; blank values were
                        // already rejected by the validation above.
                        JsonToCSVDevice.SV.Filters.ColumnValues.Add(new SettingValues.ColumnValueFilter(row.Cells[0].Value.ToString(), row.Cells[1].Value != null ? row.Cells[1].Value.ToString() : "", drpFilterTypeRows.SelectedIndex == 0));
                    }
                }

                // The form closes only after the settings have been saved.
                JsonToCSVDevice.SaveSettings(JsonToCSVDevice.SV);
                Close();
            }
        }

        /// <summary>
        /// Wired to the form's Load event in InitializeComponent.
        /// </summary>
        private void Settings_Load(object sender, EventArgs e)
        {
            LoadValues();
        }

        /// <summary>
        /// Runs on load, after an import and after a reset. It clears the grids first, so rerunning
        /// it does not duplicate filter rows.
        /// </summary>
        private void LoadValues()
        {
            // The extension must be set before the delimiter. Setting drpDelimiter.SelectedIndex
            // fires drpDelimiter_SelectedIndexChanged, which may swap ".csv" and ".tsv" in this
            // box.
            txtOutputExtension.Text = JsonToCSVDevice.SV.Extension;


            if (ShowURLConversionPage) tabControl1.SelectedTab = tabURLConversions;

            chkRepeatHeaderForNestedData.Checked = JsonToCSVDevice.SV.RepeatHeaderForNestedData;
            chkOneLineAtATime.Checked = JsonToCSVDevice.SV.OneLineAtATime;
            drpNested.SelectedIndex = JsonToCSVDevice.SV.NestedDataType;
            chkWriteBOM.Checked = JsonToCSVDevice.SV.WriteUTF8ByteOrderMarkAtTopOfFile;

            // Tab must be matched before the Trim test, because "\t".Trim() is empty and would
            // otherwise fall back to comma. Any other non-blank string selects "other" and fills
            // the text box.
            if (JsonToCSVDevice.SV.Delimeter == ",") drpDelimiter.SelectedIndex = 0;
            else if (JsonToCSVDevice.SV.Delimeter == "\t") drpDelimiter.SelectedIndex = 1;
            else if (JsonToCSVDevice.SV.Delimeter == ";") drpDelimiter.SelectedIndex = 2;
            else if (JsonToCSVDevice.SV.Delimeter == "|") drpDelimiter.SelectedIndex = 3;
            else if (JsonToCSVDevice.SV.Delimeter.Trim() != string.Empty)
            {
                drpDelimiter.SelectedIndex = 4;
                txtDelimeter.Text = JsonToCSVDevice.SV.Delimeter;
            }
            else
            {
                drpDelimiter.SelectedIndex = 0;
            }

            // Joining [1, 3] gives "1,3", which the save parser reads back into the same list.
            txtLevelNumbersOnRows.Text = String.Join(",", JsonToCSVDevice.SV.LevelNumbersToAlwaysShowKeyValuesOnRows);

            chkOpenFile.Checked = JsonToCSVDevice.SV.OpenFileInSpreadsheet;
            drpColumnOrdering.SelectedIndex = JsonToCSVDevice.SV.SmartOrdering ? 1 : 0;
            chkEpoch.Checked = JsonToCSVDevice.SV.ConvertEpochDates;
            chkQuotes.Checked = JsonToCSVDevice.SV.PlaceQuotesAroundEachField;
            chkOptimised.Checked = JsonToCSVDevice.SV.Optimised;
            txtChunkWhen.Text = JsonToCSVDevice.SV.MinimumMBForChunking.ToString();
            txtConcatenatedColumnsDelimiter.Text = JsonToCSVDevice.SV.ConcatenatedColumnsDelimiter;
            txtConcatenatedColumnKeySeparator.Text = JsonToCSVDevice.SV.ConcatenatedColumnsKeySeparator;
            drpConcatenatedType.SelectedIndex = (int)JsonToCSVDevice.SV.ConcatenatedNestingType;
            txtUsername.Text = JsonToCSVDevice.SV.CredentialsUsername;
            txtPassword.Text = JsonToCSVDevice.SV.CredentialsPassword;
            chkIncludeURL.Checked = JsonToCSVDevice.SV.IncludeURLInAColumn;
            chkAlsoConvertEmbeddedJSON.Checked = JsonToCSVDevice.SV.AlsoConvertEmbeddedJSONValues;
            chkRemoveDuplicatedRowsWhenAppending.Checked = JsonToCSVDevice.SV.RemoveAnyDuplicatedRowsWhenAppending;
            txtSecondsBetweenURLRequests.Text = JsonToCSVDevice.SV.SecondsBetweenURLRequests.ToString();
            txtColumnSuffixNonKeyValue.Text = JsonToCSVDevice.SV.columnValueSuffixForNonKeyValue;
            // GetFullPath turns a relative stored path into an absolute one for display, and that
            // absolute form is what gets saved back.
            txtPath.Text = System.IO.Path.GetFullPath(JsonToCSVDevice.SV.GetOutputPath());
            // Joined with the same newline that btnSave_Click splits on, so the list survives a
            // load and save round trip.
            txtIDsOnRows.Text = string.Join(System.Environment.NewLine, JsonToCSVDevice.SV.IDsOnrows.ToArray());

            // Checking a radio button fires RefreshChunkVisibility. Choosing All overwrites the
            // chunk size set just above with "10000".
            if (JsonToCSVDevice.SV.ChunkingType == SettingValues.ChunkingTypeEnum.All)
            {
                rbAllAtOnce.Checked = true;
            }
            else if (JsonToCSVDevice.SV.ChunkingType == SettingValues.ChunkingTypeEnum.OneLineAtATime)
            {
                rbOneLineAtATime.Checked = true;
            }
            else if (JsonToCSVDevice.SV.ChunkingType == SettingValues.ChunkingTypeEnum.ChunkingSize)
            {
                rbInChunksOf.Checked = true;
            }

            //Filename settings
            if (JsonToCSVDevice.SV.CSVFilenameType == 0)
            {
                // Setting Checked raises CheckedChanged, which runs UpdateVisibilityOfFilename.
                radioFilenameSystemGenerated.Checked = true;
            }
            else if (JsonToCSVDevice.SV.CSVFilenameType == 1)
            {
                radioFilenameSpecified.Checked = true;
            }
            else
                throw new Exception("Radio button not type implemented");

            txtSpecifiedFilename.Text = JsonToCSVDevice.SV.SpecifiedFilename;

            // Raises CheckedChanged, which enables or disables the duplicate-removal check box.
            if (JsonToCSVDevice.SV.SpecifiedFilenameOverwriteMode == 0) radioOverwriteExisting.Checked = true;
            else if (JsonToCSVDevice.SV.SpecifiedFilenameOverwriteMode == 1) radioAppendToExisting.Checked = true;
            else throw new Exception("Append mode not handled");

            txtProxies.Text = string.Join(System.Environment.NewLine, JsonToCSVDevice.SV.Proxies);
            // The list holds one shared flag, so only the first entry's Include value is read. An
            // empty list defaults the drop-down to "Include only".
            drpFilterTypeColumns.SelectedIndex = JsonToCSVDevice.SV.Filters.ColumnHeadings.Count() != 0 && JsonToCSVDevice.SV.Filters.ColumnHeadings[0].Include == false ? 1 : 0;
            drpFilterTypeRows.SelectedIndex = JsonToCSVDevice.SV.Filters.ColumnValues.Count() != 0 && JsonToCSVDevice.SV.Filters.ColumnValues[0].Include == false ? 1 : 0;

            // Clearing first keeps an import or reset from adding to the rows left by an earlier
            // load.
            grdColumns.Rows.Clear();
            grdValues.Rows.Clear();

            JsonToCSVDevice.SV.Filters.ColumnHeadings.ForEach(a => grdColumns.Rows.Add(new object[] { a.HeadingName }));
            // Adds a blank row when there are no column filters, so the grid shows an editable
            // line.
            if (grdColumns.Rows.Count == 0)
            {
                grdColumns.Rows.Add(new object[] { "" });
            }

            foreach (var f in JsonToCSVDevice.SV.Filters.ColumnValues)
            {
                grdValues.Rows.Add(new object[] { f.HeadingName, f.ValueName });
            }
            if (grdValues.Rows.Count == 0)
            {
                grdValues.Rows.Add(new object[] { "", "" });
            }

            txtHeaderNamesToConcatenate.Text = string.Join(System.Environment.NewLine, JsonToCSVDevice.SV.ConcatenatedColumns.ToArray());
        }

        /// <summary>
        /// A blank path gives the dialog an empty starting folder. A chosen folder gets a trailing
        /// separator, so C:\Out is stored as C:\Out\.
        /// </summary>
        private void btnPathBrowse_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.ShowNewFolderButton = true;
            folderBrowserDialog.SelectedPath = txtPath.Text.Trim() == string.Empty ? string.Empty : System.IO.Path.GetFullPath(txtPath.Text);
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                txtPath.Text = folderBrowserDialog.SelectedPath + System.IO.Path.DirectorySeparatorChar;
            }
        }

        private void radioFilenameSystemGenerated_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibilityOfFilename();
        }

        /// <summary>
        /// A specified file name enables the name box and shows the overwrite options while hiding
        /// the extension panel. A system-generated name does the reverse.
        /// </summary>
        public void UpdateVisibilityOfFilename()
        {
            var val = radioFilenameSpecified.Checked;
            txtSpecifiedFilename.Enabled = val;
            groupOverwriteOptions.Visible = val;
            pnlExtension.Visible = !val;
        }

        /// <summary>
        /// Both filename radio buttons call the same method, so the result depends only on their
        /// final state, whichever one raised the event.
        /// </summary>
        private void radioFilenameSpecified_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibilityOfFilename();
        }

        private void radioAppendToExisting_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibilityOfDuplicates();
        }

        /// <summary>
        /// Removing duplicates applies only when appending, so the check box is disabled in
        /// overwrite mode.
        /// </summary>
        private void UpdateVisibilityOfDuplicates()
        {
            chkRemoveDuplicatedRowsWhenAppending.Enabled = radioAppendToExisting.Checked;
        }

        private void radioOverwriteExisting_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibilityOfDuplicates();
        }

        /// <summary>
        /// Only the chosen path is passed on. Edits not yet saved in the controls are not copied
        /// into SV first.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            saveSettingDialog.Filter = "JSON CSV Settings File (*.jsoncsv)|*.jsoncsv";
            if (saveSettingDialog.ShowDialog() == DialogResult.OK)
            {
                JsonToCSVDevice.ExportSettings(saveSettingDialog.FileName);
            }
        }

        /// <summary>
        /// The check box decides whether the imported output path is used. LoadValues then
        /// refreshes every control from SV.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            loadSettingsDialog.Filter = "JSON CSV Settings File (*.jsoncsv)|*.jsoncsv";
            loadSettingsDialog.Multiselect = false;
            if (loadSettingsDialog.ShowDialog(this) == DialogResult.OK)
            {
                JsonToCSVDevice.ImportSettings(loadSettingsDialog.FileName, chkImportPath.Checked);
                LoadValues();
            }
        }

        /// <summary>
        /// Acts only after the user confirms. The controls are reloaded so they show the default
        /// values.
        /// </summary>
        private void btnDefault_Click(object sender, EventArgs e)
        {
            if (Program.OKCancelBox("Reset all your settings (including filters) to default.  Are you sure you wish to proceed?", "Reset to default", this))
            {
                JsonToCSVDevice.ResetSettingsToDefault();
                LoadValues();
            }
        }

        /// <summary>
        /// The wait cursor covers the synchronous PreviewColumns call and is restored when it
        /// returns.
        /// </summary>
        private void btnPreviewColumns_Click(object sender, EventArgs e)
        {
            if (Program.OKCancelBox("This will build a CSV file from the first section of the file in order to provide a preview of the final structure.  It may take a few minutes.  Continue?", "Preview Columns", this))
            {
                if (ofdOpen.ShowDialog(this) == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    JsonToCSVDevice.PreviewColumns(ofdOpen.FileName);
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        private void rbAllAtOnce_CheckedChanged(object sender, EventArgs e)
        {
            RefreshChunkVisibility();
        }

        private void rbOneLineAtATime_CheckedChanged(object sender, EventArgs e)
        {
            RefreshChunkVisibility();
        }

        private void rbInChunksOf_CheckedChanged(object sender, EventArgs e)
        {
            RefreshChunkVisibility();
        }

        /// <summary>
        /// The size box can be edited only in chunk mode. Choosing All fills it with "10000", so
        /// the numeric check on save still passes.
        /// </summary>
        private void RefreshChunkVisibility()
        {
            txtChunkWhen.Enabled = rbInChunksOf.Checked;
            if (rbAllAtOnce.Checked) txtChunkWhen.Text = "10000";
        }

        /// <summary>
        /// Switching to tab (index 1) turns ".csv" into ".tsv", and switching away turns ".tsv"
        /// back into ".csv". Any other extension is left as typed.
        /// </summary>
        private void drpDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDelimiterVisibility();
            if (drpDelimiter.SelectedIndex == 1 && txtOutputExtension.Text == ".csv") txtOutputExtension.Text = ".tsv";
            else if (drpDelimiter.SelectedIndex != 1 && txtOutputExtension.Text == ".tsv") txtOutputExtension.Text = ".csv";
        }

        /// <summary>
        /// The free-text delimiter box is visible only for item 4, "other".
        /// </summary>
        private void RefreshDelimiterVisibility()
        {
            txtDelimeter.Visible = drpDelimiter.SelectedIndex == 4;
        }

        /// <summary>
        /// Disposes the designer container when there is one, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, fills the drop-down item lists and wires the event handlers. The
        /// item order set here fixes the indices that btnSave_Click and LoadValues rely on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettings));
            btnSave = new Button();
            folderBrowserDialog = new FolderBrowserDialog();
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            drpDelimiter = new ComboBox();
            txtDelimeter = new TextBox();
            chkImportPath = new CheckBox();
            btnExport = new Button();
            btnImport = new Button();
            chkQuotes = new CheckBox();
            btnDefault = new Button();
            chkAlsoConvertEmbeddedJSON = new CheckBox();
            chkRepeatHeaderForNestedData = new CheckBox();
            chkEpoch = new CheckBox();
            label3 = new Label();
            drpColumnOrdering = new ComboBox();
            chkOpenFile = new CheckBox();
            label2 = new Label();
            chkOneLineAtATime = new CheckBox();
            tabPage5 = new TabPage();
            groupBox2 = new GroupBox();
            drpConcatenatedType = new ComboBox();
            label21 = new Label();
            label19 = new Label();
            txtConcatenatedColumnKeySeparator = new TextBox();
            label16 = new Label();
            txtConcatenatedColumnsDelimiter = new TextBox();
            txtHeaderNamesToConcatenate = new TextBox();
            btnPreviewColumns = new Button();
            label18 = new Label();
            label1 = new Label();
            drpNested = new ComboBox();
            tabPage3 = new TabPage();
            pnlExtension = new Panel();
            label24 = new Label();
            txtOutputExtension = new TextBox();
            groupOverwriteOptions = new GroupBox();
            chkRemoveDuplicatedRowsWhenAppending = new CheckBox();
            radioOverwriteExisting = new RadioButton();
            radioAppendToExisting = new RadioButton();
            txtSpecifiedFilename = new TextBox();
            radioFilenameSpecified = new RadioButton();
            label15 = new Label();
            radioFilenameSystemGenerated = new RadioButton();
            label14 = new Label();
            txtPath = new TextBox();
            btnPathBrowse = new Button();
            tabPage4 = new TabPage();
            grdColumns = new DataGridView();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            grdValues = new DataGridView();
            columnHeader = new DataGridViewTextBoxColumn();
            rowValue = new DataGridViewTextBoxColumn();
            drpFilterTypeColumns = new ComboBox();
            drpFilterTypeRows = new ComboBox();
            label12 = new Label();
            label13 = new Label();
            tabPage2 = new TabPage();
            label17 = new Label();
            txtProxies = new TextBox();
            tabAdvanced = new TabPage();
            label23 = new Label();
            txtLevelNumbersOnRows = new TextBox();
            txtColumnSuffixNonKeyValue = new TextBox();
            label22 = new Label();
            chkWriteBOM = new CheckBox();
            chkOptimised = new CheckBox();
            rbInChunksOf = new RadioButton();
            rbOneLineAtATime = new RadioButton();
            rbAllAtOnce = new RadioButton();
            label7 = new Label();
            label6 = new Label();
            label5 = new Label();
            txtChunkWhen = new TextBox();
            label20 = new Label();
            txtIDsOnRows = new TextBox();
            tabURLConversions = new TabPage();
            chkIncludeURL = new CheckBox();
            label4 = new Label();
            label11 = new Label();
            txtSecondsBetweenURLRequests = new TextBox();
            groupBox1 = new GroupBox();
            label9 = new Label();
            label10 = new Label();
            txtPassword = new TextBox();
            txtUsername = new TextBox();
            label8 = new Label();
            ofdOpen = new OpenFileDialog();
            saveSettingDialog = new SaveFileDialog();
            loadSettingsDialog = new OpenFileDialog();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage5.SuspendLayout();
            groupBox2.SuspendLayout();
            tabPage3.SuspendLayout();
            pnlExtension.SuspendLayout();
            groupOverwriteOptions.SuspendLayout();
            tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)grdColumns).BeginInit();
            ((System.ComponentModel.ISupportInitialize)grdValues).BeginInit();
            tabPage2.SuspendLayout();
            tabAdvanced.SuspendLayout();
            tabURLConversions.SuspendLayout();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnSave.Font = new Font("Microsoft Sans Serif", 18F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnSave.Location = new Point(187, 500);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(154, 46);
            btnSave.TabIndex = 7;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage5);
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Controls.Add(tabPage4);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabAdvanced);
            tabControl1.Controls.Add(tabURLConversions);
            tabControl1.Location = new Point(12, 12);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(509, 482);
            tabControl1.TabIndex = 28;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(drpDelimiter);
            tabPage1.Controls.Add(txtDelimeter);
            tabPage1.Controls.Add(chkImportPath);
            tabPage1.Controls.Add(btnExport);
            tabPage1.Controls.Add(btnImport);
            tabPage1.Controls.Add(chkQuotes);
            tabPage1.Controls.Add(btnDefault);
            tabPage1.Controls.Add(chkAlsoConvertEmbeddedJSON);
            tabPage1.Controls.Add(chkRepeatHeaderForNestedData);
            tabPage1.Controls.Add(chkEpoch);
            tabPage1.Controls.Add(label3);
            tabPage1.Controls.Add(drpColumnOrdering);
            tabPage1.Controls.Add(chkOpenFile);
            tabPage1.Controls.Add(label2);
            tabPage1.Controls.Add(chkOneLineAtATime);
            tabPage1.Location = new Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(501, 456);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "All Conversions";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // drpDelimiter
            // 
            drpDelimiter.DropDownStyle = ComboBoxStyle.DropDownList;
            drpDelimiter.FormattingEnabled = true;
            drpDelimiter.Items.AddRange(new object[] { "comma", "tab", "semicolon", "pipe", "other" });
            drpDelimiter.Location = new Point(164, 23);
            drpDelimiter.Name = "drpDelimiter";
            drpDelimiter.Size = new Size(66, 21);
            drpDelimiter.TabIndex = 66;
            drpDelimiter.SelectedIndexChanged += new EventHandler(drpDelimiter_SelectedIndexChanged);
            // 
            // txtDelimeter
            // 
            txtDelimeter.Location = new Point(235, 24);
            txtDelimeter.Margin = new Padding(2);
            txtDelimeter.Name = "txtDelimeter";
            txtDelimeter.Size = new Size(42, 20);
            txtDelimeter.TabIndex = 65;
            txtDelimeter.Text = ",";
            // 
            // chkImportPath
            // 
            chkImportPath.AutoSize = true;
            chkImportPath.Location = new Point(245, 349);
            chkImportPath.Margin = new Padding(2);
            chkImportPath.Name = "chkImportPath";
            chkImportPath.Size = new Size(102, 17);
            chkImportPath.TabIndex = 64;
            chkImportPath.Text = "with output path";
            chkImportPath.UseVisualStyleBackColor = true;
            // 
            // btnExport
            // 
            btnExport.Location = new Point(146, 379);
            btnExport.Name = "btnExport";
            btnExport.Size = new Size(198, 31);
            btnExport.TabIndex = 63;
            btnExport.Text = "Export Settings...";
            btnExport.UseVisualStyleBackColor = true;
            btnExport.Click += new EventHandler(btnExport_Click);
            // 
            // btnImport
            // 
            btnImport.Location = new Point(146, 341);
            btnImport.Name = "btnImport";
            btnImport.Size = new Size(94, 31);
            btnImport.TabIndex = 62;
            btnImport.Text = "Import Settings...";
            btnImport.UseVisualStyleBackColor = true;
            btnImport.Click += new EventHandler(btnImport_Click);
            // 
            // chkQuotes
            // 
            chkQuotes.AutoSize = true;
            chkQuotes.Location = new Point(290, 25);
            chkQuotes.Margin = new Padding(2);
            chkQuotes.Name = "chkQuotes";
            chkQuotes.Size = new Size(149, 17);
            chkQuotes.TabIndex = 61;
            chkQuotes.Text = "Wrap CSV fields in quotes";
            chkQuotes.UseVisualStyleBackColor = true;
            // 
            // btnDefault
            // 
            btnDefault.Location = new Point(146, 304);
            btnDefault.Name = "btnDefault";
            btnDefault.Size = new Size(198, 31);
            btnDefault.TabIndex = 60;
            btnDefault.Text = "Reset all settings to default";
            btnDefault.UseVisualStyleBackColor = true;
            btnDefault.Click += new EventHandler(btnDefault_Click);
            // 
            // chkAlsoConvertEmbeddedJSON
            // 
            chkAlsoConvertEmbeddedJSON.AutoSize = true;
            chkAlsoConvertEmbeddedJSON.Location = new Point(54, 163);
            chkAlsoConvertEmbeddedJSON.Name = "chkAlsoConvertEmbeddedJSON";
            chkAlsoConvertEmbeddedJSON.Size = new Size(307, 17);
            chkAlsoConvertEmbeddedJSON.TabIndex = 59;
            chkAlsoConvertEmbeddedJSON.Text = "If values contain embedded JSON strings convert those too";
            chkAlsoConvertEmbeddedJSON.UseVisualStyleBackColor = true;
            // 
            // chkRepeatHeaderForNestedData
            // 
            chkRepeatHeaderForNestedData.AutoSize = true;
            chkRepeatHeaderForNestedData.Location = new Point(54, 187);
            chkRepeatHeaderForNestedData.Name = "chkRepeatHeaderForNestedData";
            chkRepeatHeaderForNestedData.Size = new Size(323, 17);
            chkRepeatHeaderForNestedData.TabIndex = 58;
            chkRepeatHeaderForNestedData.Text = "If nested data contains header row, repeat header on each line";
            chkRepeatHeaderForNestedData.UseVisualStyleBackColor = true;
            // 
            // chkEpoch
            // 
            chkEpoch.AutoSize = true;
            chkEpoch.Location = new Point(54, 132);
            chkEpoch.Name = "chkEpoch";
            chkEpoch.Size = new Size(189, 17);
            chkEpoch.TabIndex = 50;
            chkEpoch.Text = "Convert Epoch dates to yyyymmdd";
            chkEpoch.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(17, 50);
            label3.Name = "label3";
            label3.Size = new Size(69, 13);
            label3.TabIndex = 49;
            label3.Text = "Column order";
            // 
            // drpColumnOrdering
            // 
            drpColumnOrdering.DropDownStyle = ComboBoxStyle.DropDownList;
            drpColumnOrdering.FormattingEnabled = true;
            drpColumnOrdering.Items.AddRange(new object[] { "Original ordering", "Smart ordering" });
            drpColumnOrdering.Location = new Point(164, 48);
            drpColumnOrdering.Name = "drpColumnOrdering";
            drpColumnOrdering.Size = new Size(122, 21);
            drpColumnOrdering.TabIndex = 48;
            // 
            // chkOpenFile
            // 
            chkOpenFile.AutoSize = true;
            chkOpenFile.Location = new Point(54, 110);
            chkOpenFile.Name = "chkOpenFile";
            chkOpenFile.Size = new Size(219, 17);
            chkOpenFile.TabIndex = 47;
            chkOpenFile.Text = "Open file in spreadsheet after conversion";
            chkOpenFile.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(17, 25);
            label2.Name = "label2";
            label2.Size = new Size(47, 13);
            label2.TabIndex = 46;
            label2.Text = "Delimiter";
            // 
            // chkOneLineAtATime
            // 
            chkOneLineAtATime.AutoSize = true;
            chkOneLineAtATime.Location = new Point(54, 87);
            chkOneLineAtATime.Name = "chkOneLineAtATime";
            chkOneLineAtATime.Size = new Size(182, 17);
            chkOneLineAtATime.TabIndex = 42;
            chkOneLineAtATime.Text = "Always process one line at a time";
            chkOneLineAtATime.UseVisualStyleBackColor = true;
            // 
            // tabPage5
            // 
            tabPage5.Controls.Add(groupBox2);
            tabPage5.Controls.Add(txtHeaderNamesToConcatenate);
            tabPage5.Controls.Add(btnPreviewColumns);
            tabPage5.Controls.Add(label18);
            tabPage5.Controls.Add(label1);
            tabPage5.Controls.Add(drpNested);
            tabPage5.Location = new Point(4, 22);
            tabPage5.Margin = new Padding(2);
            tabPage5.Name = "tabPage5";
            tabPage5.Padding = new Padding(2);
            tabPage5.Size = new Size(501, 456);
            tabPage5.TabIndex = 5;
            tabPage5.Text = "Nested Data";
            tabPage5.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(drpConcatenatedType);
            groupBox2.Controls.Add(label21);
            groupBox2.Controls.Add(label19);
            groupBox2.Controls.Add(txtConcatenatedColumnKeySeparator);
            groupBox2.Controls.Add(label16);
            groupBox2.Controls.Add(txtConcatenatedColumnsDelimiter);
            groupBox2.Location = new Point(16, 62);
            groupBox2.Margin = new Padding(2);
            groupBox2.Name = "groupBox2";
            groupBox2.Padding = new Padding(2);
            groupBox2.Size = new Size(475, 67);
            groupBox2.TabIndex = 73;
            groupBox2.TabStop = false;
            groupBox2.Text = "Concatenated columns";
            // 
            // drpConcatenatedType
            // 
            drpConcatenatedType.DropDownStyle = ComboBoxStyle.DropDownList;
            drpConcatenatedType.FormattingEnabled = true;
            drpConcatenatedType.Items.AddRange(new object[] { "across multiple columns", "collapsed inside the same column" });
            drpConcatenatedType.Location = new Point(230, 33);
            drpConcatenatedType.Name = "drpConcatenatedType";
            drpConcatenatedType.Size = new Size(215, 21);
            drpConcatenatedType.TabIndex = 74;
            // 
            // label21
            // 
            label21.AutoSize = true;
            label21.Location = new Point(228, 15);
            label21.Margin = new Padding(2, 0, 2, 0);
            label21.Name = "label21";
            label21.Size = new Size(151, 13);
            label21.TabIndex = 75;
            label21.Text = "display further levels of nesting";
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Location = new Point(103, 32);
            label19.Name = "label19";
            label19.Size = new Size(71, 13);
            label19.TabIndex = 74;
            label19.Text = "key separator";
            // 
            // txtConcatenatedColumnKeySeparator
            // 
            txtConcatenatedColumnKeySeparator.Location = new Point(180, 31);
            txtConcatenatedColumnKeySeparator.Name = "txtConcatenatedColumnKeySeparator";
            txtConcatenatedColumnKeySeparator.Size = new Size(20, 20);
            txtConcatenatedColumnKeySeparator.TabIndex = 73;
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new Point(17, 33);
            label16.Name = "label16";
            label16.Size = new Size(45, 13);
            label16.TabIndex = 72;
            label16.Text = "delimiter";
            // 
            // txtConcatenatedColumnsDelimiter
            // 
            txtConcatenatedColumnsDelimiter.Location = new Point(69, 29);
            txtConcatenatedColumnsDelimiter.Name = "txtConcatenatedColumnsDelimiter";
            txtConcatenatedColumnsDelimiter.Size = new Size(20, 20);
            txtConcatenatedColumnsDelimiter.TabIndex = 71;
            // 
            // txtHeaderNamesToConcatenate
            // 
            txtHeaderNamesToConcatenate.Location = new Point(16, 169);
            txtHeaderNamesToConcatenate.Margin = new Padding(2);
            txtHeaderNamesToConcatenate.Multiline = true;
            txtHeaderNamesToConcatenate.Name = "txtHeaderNamesToConcatenate";
            txtHeaderNamesToConcatenate.Size = new Size(476, 272);
            txtHeaderNamesToConcatenate.TabIndex = 72;
            // 
            // btnPreviewColumns
            // 
            btnPreviewColumns.Location = new Point(333, 141);
            btnPreviewColumns.Margin = new Padding(2);
            btnPreviewColumns.Name = "btnPreviewColumns";
            btnPreviewColumns.Size = new Size(116, 24);
            btnPreviewColumns.TabIndex = 71;
            btnPreviewColumns.Text = "Preview Columns...";
            btnPreviewColumns.UseVisualStyleBackColor = true;
            btnPreviewColumns.Click += new EventHandler(btnPreviewColumns_Click);
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Location = new Point(14, 141);
            label18.Name = "label18";
            label18.Size = new Size(314, 13);
            label18.TabIndex = 66;
            label18.Text = "Concatenate all columns starting with the following header names";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(14, 29);
            label1.Name = "label1";
            label1.Size = new Size(100, 13);
            label1.TabIndex = 63;
            label1.Text = "Nested data display";
            // 
            // drpNested
            // 
            drpNested.DropDownStyle = ComboBoxStyle.DropDownList;
            drpNested.FormattingEnabled = true;
            drpNested.Items.AddRange(new object[] { "Header / detail report style", "All on same row (inside separate columns)", "Concatenate (inside shared columns)", "Matrix style" });
            drpNested.Location = new Point(170, 27);
            drpNested.Name = "drpNested";
            drpNested.Size = new Size(215, 21);
            drpNested.TabIndex = 62;
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(pnlExtension);
            tabPage3.Controls.Add(groupOverwriteOptions);
            tabPage3.Controls.Add(txtSpecifiedFilename);
            tabPage3.Controls.Add(radioFilenameSpecified);
            tabPage3.Controls.Add(label15);
            tabPage3.Controls.Add(radioFilenameSystemGenerated);
            tabPage3.Controls.Add(label14);
            tabPage3.Controls.Add(txtPath);
            tabPage3.Controls.Add(btnPathBrowse);
            tabPage3.Location = new Point(4, 22);
            tabPage3.Name = "tabPage3";
            tabPage3.Size = new Size(501, 456);
            tabPage3.TabIndex = 2;
            tabPage3.Text = "Paths";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // pnlExtension
            // 
            pnlExtension.Controls.Add(label24);
            pnlExtension.Controls.Add(txtOutputExtension);
            pnlExtension.Location = new Point(279, 109);
            pnlExtension.Name = "pnlExtension";
            pnlExtension.Size = new Size(164, 39);
            pnlExtension.TabIndex = 80;
            // 
            // label24
            // 
            label24.AutoSize = true;
            label24.Location = new Point(3, 13);
            label24.Name = "label24";
            label24.Size = new Size(74, 13);
            label24.TabIndex = 81;
            label24.Text = "with extension";
            // 
            // txtOutputExtension
            // 
            txtOutputExtension.Location = new Point(83, 8);
            txtOutputExtension.Name = "txtOutputExtension";
            txtOutputExtension.Size = new Size(55, 20);
            txtOutputExtension.TabIndex = 80;
            // 
            // groupOverwriteOptions
            // 
            groupOverwriteOptions.Controls.Add(chkRemoveDuplicatedRowsWhenAppending);
            groupOverwriteOptions.Controls.Add(radioOverwriteExisting);
            groupOverwriteOptions.Controls.Add(radioAppendToExisting);
            groupOverwriteOptions.Location = new Point(92, 205);
            groupOverwriteOptions.Name = "groupOverwriteOptions";
            groupOverwriteOptions.Size = new Size(394, 100);
            groupOverwriteOptions.TabIndex = 77;
            groupOverwriteOptions.TabStop = false;
            groupOverwriteOptions.Text = "and if the file already exists:";
            // 
            // chkRemoveDuplicatedRowsWhenAppending
            // 
            chkRemoveDuplicatedRowsWhenAppending.AutoSize = true;
            chkRemoveDuplicatedRowsWhenAppending.Location = new Point(78, 75);
            chkRemoveDuplicatedRowsWhenAppending.Name = "chkRemoveDuplicatedRowsWhenAppending";
            chkRemoveDuplicatedRowsWhenAppending.Size = new Size(163, 17);
            chkRemoveDuplicatedRowsWhenAppending.TabIndex = 4;
            chkRemoveDuplicatedRowsWhenAppending.Text = "Remove any duplicated rows";
            chkRemoveDuplicatedRowsWhenAppending.UseVisualStyleBackColor = true;
            // 
            // radioOverwriteExisting
            // 
            radioOverwriteExisting.AutoSize = true;
            radioOverwriteExisting.Location = new Point(34, 29);
            radioOverwriteExisting.Name = "radioOverwriteExisting";
            radioOverwriteExisting.Size = new Size(156, 17);
            radioOverwriteExisting.TabIndex = 3;
            radioOverwriteExisting.TabStop = true;
            radioOverwriteExisting.Text = "Overwrite existing CSV data";
            radioOverwriteExisting.UseVisualStyleBackColor = true;
            radioOverwriteExisting.CheckedChanged += new EventHandler(radioOverwriteExisting_CheckedChanged);
            // 
            // radioAppendToExisting
            // 
            radioAppendToExisting.AutoSize = true;
            radioAppendToExisting.Location = new Point(34, 52);
            radioAppendToExisting.Name = "radioAppendToExisting";
            radioAppendToExisting.Size = new Size(207, 17);
            radioAppendToExisting.TabIndex = 2;
            radioAppendToExisting.TabStop = true;
            radioAppendToExisting.Text = "Append CSV data to the end of the file";
            radioAppendToExisting.UseVisualStyleBackColor = true;
            radioAppendToExisting.CheckedChanged += new EventHandler(radioAppendToExisting_CheckedChanged);
            // 
            // txtSpecifiedFilename
            // 
            txtSpecifiedFilename.Location = new Point(342, 167);
            txtSpecifiedFilename.Name = "txtSpecifiedFilename";
            txtSpecifiedFilename.Size = new Size(134, 20);
            txtSpecifiedFilename.TabIndex = 75;
            // 
            // radioFilenameSpecified
            // 
            radioFilenameSpecified.AutoSize = true;
            radioFilenameSpecified.Location = new Point(54, 170);
            radioFilenameSpecified.Name = "radioFilenameSpecified";
            radioFilenameSpecified.Size = new Size(282, 17);
            radioFilenameSpecified.TabIndex = 74;
            radioFilenameSpecified.TabStop = true;
            radioFilenameSpecified.Text = "Always write CSV data to the same specified file name:";
            radioFilenameSpecified.UseVisualStyleBackColor = true;
            radioFilenameSpecified.CheckedChanged += new EventHandler(radioFilenameSpecified_CheckedChanged);
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new Point(19, 96);
            label15.Name = "label15";
            label15.Size = new Size(104, 13);
            label15.TabIndex = 73;
            label15.Text = "For each conversion";
            // 
            // radioFilenameSystemGenerated
            // 
            radioFilenameSystemGenerated.AutoSize = true;
            radioFilenameSystemGenerated.Location = new Point(54, 121);
            radioFilenameSystemGenerated.Name = "radioFilenameSystemGenerated";
            radioFilenameSystemGenerated.Size = new Size(219, 17);
            radioFilenameSystemGenerated.TabIndex = 72;
            radioFilenameSystemGenerated.TabStop = true;
            radioFilenameSystemGenerated.Text = "Create a new system generated file name";
            radioFilenameSystemGenerated.UseVisualStyleBackColor = true;
            radioFilenameSystemGenerated.CheckedChanged += new EventHandler(radioFilenameSystemGenerated_CheckedChanged);
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new Point(19, 20);
            label14.Name = "label14";
            label14.Size = new Size(214, 13);
            label14.TabIndex = 71;
            label14.Text = "Write all CSV data within the following folder";
            // 
            // txtPath
            // 
            txtPath.BackColor = SystemColors.ButtonFace;
            txtPath.Location = new Point(22, 44);
            txtPath.Name = "txtPath";
            txtPath.Size = new Size(329, 20);
            txtPath.TabIndex = 63;
            // 
            // btnPathBrowse
            // 
            btnPathBrowse.Location = new Point(357, 42);
            btnPathBrowse.Name = "btnPathBrowse";
            btnPathBrowse.Size = new Size(60, 23);
            btnPathBrowse.TabIndex = 62;
            btnPathBrowse.Text = "Browse...";
            btnPathBrowse.UseVisualStyleBackColor = true;
            btnPathBrowse.Click += new EventHandler(btnPathBrowse_Click);
            // 
            // tabPage4
            // 
            tabPage4.Controls.Add(grdColumns);
            tabPage4.Controls.Add(grdValues);
            tabPage4.Controls.Add(drpFilterTypeColumns);
            tabPage4.Controls.Add(drpFilterTypeRows);
            tabPage4.Controls.Add(label12);
            tabPage4.Controls.Add(label13);
            tabPage4.Location = new Point(4, 22);
            tabPage4.Name = "tabPage4";
            tabPage4.Size = new Size(501, 456);
            tabPage4.TabIndex = 3;
            tabPage4.Text = "Filters";
            tabPage4.UseVisualStyleBackColor = true;
            // 
            // grdColumns
            // 
            grdColumns.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grdColumns.Columns.AddRange(new DataGridViewColumn[] { dataGridViewTextBoxColumn1 });
            grdColumns.Location = new Point(25, 235);
            grdColumns.Name = "grdColumns";
            grdColumns.Size = new Size(263, 206);
            grdColumns.TabIndex = 15;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.HeaderText = "Column Header";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.Width = 200;
            // 
            // grdValues
            // 
            grdValues.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grdValues.Columns.AddRange(new DataGridViewColumn[] { columnHeader, rowValue });
            grdValues.Location = new Point(25, 51);
            grdValues.Name = "grdValues";
            grdValues.Size = new Size(449, 150);
            grdValues.TabIndex = 14;
            // 
            // columnHeader
            // 
            columnHeader.HeaderText = "Column Header";
            columnHeader.Name = "columnHeader";
            columnHeader.Width = 200;
            // 
            // rowValue
            // 
            rowValue.HeaderText = "Row Value";
            rowValue.Name = "rowValue";
            rowValue.Width = 200;
            // 
            // drpFilterTypeColumns
            // 
            drpFilterTypeColumns.DropDownStyle = ComboBoxStyle.DropDownList;
            drpFilterTypeColumns.FormattingEnabled = true;
            drpFilterTypeColumns.Items.AddRange(new object[] { "Include only", "Exclude" });
            drpFilterTypeColumns.Location = new Point(25, 207);
            drpFilterTypeColumns.Name = "drpFilterTypeColumns";
            drpFilterTypeColumns.Size = new Size(91, 21);
            drpFilterTypeColumns.TabIndex = 13;
            // 
            // drpFilterTypeRows
            // 
            drpFilterTypeRows.DropDownStyle = ComboBoxStyle.DropDownList;
            drpFilterTypeRows.FormattingEnabled = true;
            drpFilterTypeRows.Items.AddRange(new object[] { "Include only", "Exclude" });
            drpFilterTypeRows.Location = new Point(26, 24);
            drpFilterTypeRows.Name = "drpFilterTypeRows";
            drpFilterTypeRows.Size = new Size(90, 21);
            drpFilterTypeRows.TabIndex = 12;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new Point(122, 210);
            label12.Name = "label12";
            label12.Size = new Size(208, 13);
            label12.TabIndex = 11;
            label12.Text = "columns containing the following keywords";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new Point(122, 27);
            label13.Name = "label13";
            label13.Size = new Size(194, 13);
            label13.TabIndex = 10;
            label13.Text = "rows which contain the following values";
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(label17);
            tabPage2.Controls.Add(txtProxies);
            tabPage2.Location = new Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(501, 456);
            tabPage2.TabIndex = 4;
            tabPage2.Text = "Proxies";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // label17
            // 
            label17.Location = new Point(9, 11);
            label17.Name = "label17";
            label17.Size = new Size(489, 39);
            label17.TabIndex = 1;
            label17.Text = "Add a list of proxies here.  One per line.  The program will cycle through them.  If the proxy does not work, it will be wrapped in square brackets and won't be used again.";
            // 
            // txtProxies
            // 
            txtProxies.Location = new Point(4, 53);
            txtProxies.Multiline = true;
            txtProxies.Name = "txtProxies";
            txtProxies.Size = new Size(494, 397);
            txtProxies.TabIndex = 0;
            // 
            // tabAdvanced
            // 
            tabAdvanced.Controls.Add(label23);
            tabAdvanced.Controls.Add(txtLevelNumbersOnRows);
            tabAdvanced.Controls.Add(txtColumnSuffixNonKeyValue);
            tabAdvanced.Controls.Add(label22);
            tabAdvanced.Controls.Add(chkWriteBOM);
            tabAdvanced.Controls.Add(chkOptimised);
            tabAdvanced.Controls.Add(rbInChunksOf);
            tabAdvanced.Controls.Add(rbOneLineAtATime);
            tabAdvanced.Controls.Add(rbAllAtOnce);
            tabAdvanced.Controls.Add(label7);
            tabAdvanced.Controls.Add(label6);
            tabAdvanced.Controls.Add(label5);
            tabAdvanced.Controls.Add(txtChunkWhen);
            tabAdvanced.Controls.Add(label20);
            tabAdvanced.Controls.Add(txtIDsOnRows);
            tabAdvanced.Location = new Point(4, 22);
            tabAdvanced.Margin = new Padding(2);
            tabAdvanced.Name = "tabAdvanced";
            tabAdvanced.Padding = new Padding(2);
            tabAdvanced.Size = new Size(501, 456);
            tabAdvanced.TabIndex = 6;
            tabAdvanced.Text = "Advanced";
            tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // label23
            // 
            label23.Location = new Point(15, 142);
            label23.Name = "label23";
            label23.Size = new Size(191, 23);
            label23.TabIndex = 70;
            label23.Text = "or when the level number equals:";
            // 
            // txtLevelNumbersOnRows
            // 
            txtLevelNumbersOnRows.Location = new Point(206, 139);
            txtLevelNumbersOnRows.Name = "txtLevelNumbersOnRows";
            txtLevelNumbersOnRows.Size = new Size(67, 20);
            txtLevelNumbersOnRows.TabIndex = 69;
            txtLevelNumbersOnRows.Text = " ";
            // 
            // txtColumnSuffixNonKeyValue
            // 
            txtColumnSuffixNonKeyValue.Location = new Point(415, 67);
            txtColumnSuffixNonKeyValue.Name = "txtColumnSuffixNonKeyValue";
            txtColumnSuffixNonKeyValue.Size = new Size(48, 20);
            txtColumnSuffixNonKeyValue.TabIndex = 68;
            txtColumnSuffixNonKeyValue.Text = " ";
            // 
            // label22
            // 
            label22.Location = new Point(203, 69);
            label22.Name = "label22";
            label22.Size = new Size(208, 23);
            label22.TabIndex = 67;
            label22.Text = "Column suffix for non key-value elements";
            // 
            // chkWriteBOM
            // 
            chkWriteBOM.AutoSize = true;
            chkWriteBOM.Location = new Point(26, 413);
            chkWriteBOM.Margin = new Padding(2);
            chkWriteBOM.Name = "chkWriteBOM";
            chkWriteBOM.Size = new Size(300, 17);
            chkWriteBOM.TabIndex = 66;
            chkWriteBOM.Text = "Write UTF-8 Byte Order Marker (ef bb bf) at top of CSV file";
            chkWriteBOM.UseVisualStyleBackColor = true;
            // 
            // chkOptimised
            // 
            chkOptimised.Location = new Point(26, 366);
            chkOptimised.Margin = new Padding(2);
            chkOptimised.Name = "chkOptimised";
            chkOptimised.Size = new Size(436, 41);
            chkOptimised.TabIndex = 65;
            chkOptimised.Text = "Optimized mode (this may affect presentation so only check this if the conversions are taking too long";
            chkOptimised.UseVisualStyleBackColor = true;
            // 
            // rbInChunksOf
            // 
            rbInChunksOf.AutoSize = true;
            rbInChunksOf.Location = new Point(48, 284);
            rbInChunksOf.Margin = new Padding(2);
            rbInChunksOf.Name = "rbInChunksOf";
            rbInChunksOf.Size = new Size(84, 17);
            rbInChunksOf.TabIndex = 64;
            rbInChunksOf.TabStop = true;
            rbInChunksOf.Text = "In chunks of";
            rbInChunksOf.UseVisualStyleBackColor = true;
            rbInChunksOf.CheckedChanged += new EventHandler(rbInChunksOf_CheckedChanged);
            // 
            // rbOneLineAtATime
            // 
            rbOneLineAtATime.AutoSize = true;
            rbOneLineAtATime.Location = new Point(48, 262);
            rbOneLineAtATime.Margin = new Padding(2);
            rbOneLineAtATime.Name = "rbOneLineAtATime";
            rbOneLineAtATime.Size = new Size(107, 17);
            rbOneLineAtATime.TabIndex = 63;
            rbOneLineAtATime.TabStop = true;
            rbOneLineAtATime.Text = "One line at a time";
            rbOneLineAtATime.UseVisualStyleBackColor = true;
            rbOneLineAtATime.CheckedChanged += new EventHandler(rbOneLineAtATime_CheckedChanged);
            // 
            // rbAllAtOnce
            // 
            rbAllAtOnce.AutoSize = true;
            rbAllAtOnce.Location = new Point(48, 240);
            rbAllAtOnce.Margin = new Padding(2);
            rbAllAtOnce.Name = "rbAllAtOnce";
            rbAllAtOnce.Size = new Size(75, 17);
            rbAllAtOnce.TabIndex = 62;
            rbAllAtOnce.TabStop = true;
            rbAllAtOnce.Text = "All at once";
            rbAllAtOnce.UseVisualStyleBackColor = true;
            rbAllAtOnce.CheckedChanged += new EventHandler(rbAllAtOnce_CheckedChanged);
            // 
            // label7
            // 
            label7.Location = new Point(16, 312);
            label7.Name = "label7";
            label7.Size = new Size(461, 43);
            label7.TabIndex = 61;
            label7.Text = "(processing in chunks uses less RAM but may not work for some types of JSON structures.  It is recommended to only experiment with these settings if you are getting \"out of memory\" errors)";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(212, 286);
            label6.Name = "label6";
            label6.Size = new Size(66, 13);
            label6.TabIndex = 60;
            label6.Text = "MB at a time";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(16, 215);
            label5.Name = "label5";
            label5.Size = new Size(69, 13);
            label5.TabIndex = 59;
            label5.Text = "Process files:";
            // 
            // txtChunkWhen
            // 
            txtChunkWhen.Location = new Point(158, 284);
            txtChunkWhen.Name = "txtChunkWhen";
            txtChunkWhen.Size = new Size(48, 20);
            txtChunkWhen.TabIndex = 58;
            txtChunkWhen.Text = " ";
            // 
            // label20
            // 
            label20.Location = new Point(16, 12);
            label20.Margin = new Padding(2, 0, 2, 0);
            label20.Name = "label20";
            label20.Size = new Size(190, 52);
            label20.TabIndex = 1;
            label20.Text = "Move key names from column header to rows (within a new column) when the parent column is named:";
            // 
            // txtIDsOnRows
            // 
            txtIDsOnRows.Location = new Point(18, 67);
            txtIDsOnRows.Margin = new Padding(2);
            txtIDsOnRows.Multiline = true;
            txtIDsOnRows.Name = "txtIDsOnRows";
            txtIDsOnRows.Size = new Size(156, 55);
            txtIDsOnRows.TabIndex = 0;
            // 
            // tabURLConversions
            // 
            tabURLConversions.Controls.Add(chkIncludeURL);
            tabURLConversions.Controls.Add(label4);
            tabURLConversions.Controls.Add(label11);
            tabURLConversions.Controls.Add(txtSecondsBetweenURLRequests);
            tabURLConversions.Controls.Add(groupBox1);
            tabURLConversions.Controls.Add(label8);
            tabURLConversions.Location = new Point(4, 22);
            tabURLConversions.Name = "tabURLConversions";
            tabURLConversions.Padding = new Padding(3);
            tabURLConversions.Size = new Size(501, 456);
            tabURLConversions.TabIndex = 1;
            tabURLConversions.Text = "URL conversions";
            tabURLConversions.UseVisualStyleBackColor = true;
            // 
            // chkIncludeURL
            // 
            chkIncludeURL.Anchor = AnchorStyles.Bottom;
            chkIncludeURL.AutoSize = true;
            chkIncludeURL.Location = new Point(24, 177);
            chkIncludeURL.Name = "chkIncludeURL";
            chkIncludeURL.Size = new Size(143, 17);
            chkIncludeURL.TabIndex = 63;
            chkIncludeURL.Text = "Include URL in a column";
            chkIncludeURL.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(86, 139);
            label4.Name = "label4";
            label4.Size = new Size(187, 13);
            label4.TabIndex = 62;
            label4.Text = "second(s) between each URL request";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new Point(21, 139);
            label11.Name = "label11";
            label11.Size = new Size(29, 13);
            label11.TabIndex = 61;
            label11.Text = "Wait";
            // 
            // txtSecondsBetweenURLRequests
            // 
            txtSecondsBetweenURLRequests.Location = new Point(56, 132);
            txtSecondsBetweenURLRequests.Name = "txtSecondsBetweenURLRequests";
            txtSecondsBetweenURLRequests.Size = new Size(24, 20);
            txtSecondsBetweenURLRequests.TabIndex = 60;
            txtSecondsBetweenURLRequests.Text = "1";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label9);
            groupBox1.Controls.Add(label10);
            groupBox1.Controls.Add(txtPassword);
            groupBox1.Controls.Add(txtUsername);
            groupBox1.Location = new Point(19, 15);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(200, 93);
            groupBox1.TabIndex = 58;
            groupBox1.TabStop = false;
            groupBox1.Text = "Credentials";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(23, 60);
            label9.Name = "label9";
            label9.Size = new Size(53, 13);
            label9.TabIndex = 7;
            label9.Text = "Password";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new Point(23, 23);
            label10.Name = "label10";
            label10.Size = new Size(55, 13);
            label10.TabIndex = 6;
            label10.Text = "Username";
            // 
            // txtPassword
            // 
            txtPassword.Location = new Point(80, 57);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(100, 20);
            txtPassword.TabIndex = 5;
            // 
            // txtUsername
            // 
            txtUsername.Location = new Point(80, 20);
            txtUsername.Name = "txtUsername";
            txtUsername.Size = new Size(100, 20);
            txtUsername.TabIndex = 4;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(16, 29);
            label8.Name = "label8";
            label8.Size = new Size(0, 13);
            label8.TabIndex = 57;
            // 
            // loadSettingsDialog
            // 
            loadSettingsDialog.FileName = "openFileDialog1";
            // 
            // frmSettings
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(532, 558);
            this.Controls.Add(tabControl1);
            this.Controls.Add(btnSave);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.Text = "Settings";
            this.Load += new EventHandler(Settings_Load);
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            tabPage5.ResumeLayout(false);
            tabPage5.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            tabPage3.ResumeLayout(false);
            tabPage3.PerformLayout();
            pnlExtension.ResumeLayout(false);
            pnlExtension.PerformLayout();
            groupOverwriteOptions.ResumeLayout(false);
            groupOverwriteOptions.PerformLayout();
            tabPage4.ResumeLayout(false);
            tabPage4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)grdColumns).EndInit();
            ((System.ComponentModel.ISupportInitialize)grdValues).EndInit();
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            tabAdvanced.ResumeLayout(false);
            tabAdvanced.PerformLayout();
            tabURLConversions.ResumeLayout(false);
            tabURLConversions.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

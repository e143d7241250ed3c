/*
 * Tests of the settings window and of settings persistence: saving from frmSettings, its
 * validation messages, licence-gated filters, export and import, reset, and the preview. Json
 * serialises settings with the same JavaScriptSerializer the program uses, so whole settings
 * objects compare as strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Xunit;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV.Tests
{
    public class SettingsTests : TestBase
    {
        private static string Json(SettingValues settings)
        {
            return new JavaScriptSerializer().Serialize(settings);
        }

        // Opens the settings window, lets change set its controls, clicks Save and returns the messages shown.
        private static List<string> SaveInWindow(Action<Form> change)
        {
            using (var settings = new frmSettings())
            {
                settings.Show();
                change(settings);
                return Dialogs(() => Find<Button>(settings, "btnSave").PerformClick());
            }
        }

        [Fact]
        public void WindowLoadsAndSavesEverySettingAndTheyAreReloaded()
        {
            // Every field is set away from its default, so any control that fails to load or save
            // its value changes the JSON.
            var sv = JsonToCSVDevice.SV;
            sv.Delimeter = "#";
            sv.Extension = ".txt";
            sv.PlaceQuotesAroundEachField = sv.WriteUTF8ByteOrderMarkAtTopOfFile = sv.OpenFileInSpreadsheet = sv.SmartOrdering = sv.ConvertEpochDates = true;
            sv.RepeatHeaderForNestedData = sv.AlsoConvertEmbeddedJSONValues = sv.OneLineAtATime = sv.Optimised = sv.IncludeURLInAColumn = true;
            sv.RemoveAnyDuplicatedRowsWhenAppending = true;
            sv.NestedDataType = 3;
            sv.ConcatenatedColumns = new List<string> { "x", "y" };
            sv.ConcatenatedColumnsDelimiter = "/";
            sv.ConcatenatedColumnsKeySeparator = "=";
            sv.ConcatenatedNestingType = SettingValues.ConcatenatedColumnNestingTypeEnum.Shared;
            sv.IDsOnrows = new List<string> { "ids" };
            sv.LevelNumbersToAlwaysShowKeyValuesOnRows = new List<int> { 2, 3 };
            sv.columnValueSuffixForNonKeyValue = "v";
            sv.ChunkingType = SettingValues.ChunkingTypeEnum.ChunkingSize;
            sv.MinimumMBForChunking = 5;
            sv.CSVFilenameType = sv.SpecifiedFilenameOverwriteMode = 1;
            sv.SpecifiedFilename = "all.csv";
            sv.CredentialsUsername = "user";
            sv.CredentialsPassword = "secret";
            sv.SecondsBetweenURLRequests = 4;
            sv.Proxies = new List<string> { "127.0.0.1:1", "[127.0.0.1:2]" };
            // Snapshot taken before the window opens; saving unchanged controls must reproduce it
            // exactly.
            string expected = Json(sv);

            Assert.Empty(SaveInWindow(form => { }));
            Assert.Equal(expected, Json(JsonToCSVDevice.SV));
            JsonToCSVDevice.SV = new SettingValues();
            // A fresh SV, then an import of the saved file with its output path, proves the file
            // alone holds every setting.
            JsonToCSVDevice.ImportSettings(SettingsFile, true);
            Assert.Equal(expected, Json(JsonToCSVDevice.SV));
        }

        [Theory]
        [InlineData("file name", "You must enter a filename")]
        [InlineData("delimiter", "Enter a delimiter")]
        [InlineData("row filter", "You must enter a value for a row filter.  If you wish to filter by columns, please use the column filter.")]
        [InlineData("level numbers", "Level numbers not recognised")]
        [InlineData("chunk size", "MB at a time not recognised")]
        [InlineData("seconds", "Seconds between each URL request not recognised")]
        public void WindowRefusesIncompleteSettingsAndSavesNothing(string mistake, string message)
        {
            // Each mistake must yield exactly its one message, and must stop the save before any
            // settings file is written.
            Assert.Equal(new[] { message }, SaveInWindow(form =>
            {
                if (mistake == "file name") Find<RadioButton>(form, "radioFilenameSpecified").Checked = true;
                if (mistake == "delimiter") Find<ComboBox>(form, "drpDelimiter").SelectedIndex = 4;
                if (mistake == "delimiter") Find<TextBox>(form, "txtDelimeter").Text = "";
                if (mistake == "row filter") Find<DataGridView>(form, "grdValues").Rows.Add("id", "");
                if (mistake == "level numbers") Find<TextBox>(form, "txtLevelNumbersOnRows").Text = "one";
                if (mistake == "chunk size") Find<RadioButton>(form, "rbInChunksOf").Checked = true;
                if (mistake == "chunk size") Find<TextBox>(form, "txtChunkWhen").Text = "";
                // 1.5 is rejected because the field needs a whole number.
                if (mistake == "seconds") Find<TextBox>(form, "txtSecondsBetweenURLRequests").Text = "1.5";
            }));
            Assert.False(File.Exists(SettingsFile));
        }

        [Fact]
        public void BrowseOpensTheFolderPickerWhenTheOutputPathIsEmpty()
        {
            using (var settings = new frmSettings())
            {
                settings.Show();
                Find<TabControl>(settings, "tabControl1").SelectedTab = Find<TabPage>(settings, "tabPage3");
                Find<TextBox>(settings, "txtPath").Text = "";
                // With an empty path the browse button opens the folder picker, which the test
                // cancels.
                Assert.Equal(new[] { "DialogForm" }, Dialogs(() => Find<Button>(settings, "btnPathBrowse").PerformClick(), form => DialogResult.Cancel));
            }
        }

        [Fact]
        public void FiltersNeedTheFullVersionAndAreCleared()
        {
            // The licence check refuses in this build, so saving with filters shows the upgrade
            // message and empties both filter lists.
            var shown = SaveInWindow(form =>
            {
                Find<DataGridView>(form, "grdColumns").Rows.Add("name");
                Find<DataGridView>(form, "grdValues").Rows.Add("id", "1");
            });
            Assert.Equal(new[] { "Filters are not available in this Trial Version.  You must upgrade to the Full Version to use these." }, shown);
            Assert.Empty(JsonToCSVDevice.SV.Filters.ColumnHeadings);
            Assert.Empty(JsonToCSVDevice.SV.Filters.ColumnValues);
            Assert.False(JsonToCSVDevice.ValidateLicenceAndPromptForCode(false, null, "", false, false));
        }

        [Fact]
        public void ExportedSettingsAreImportedWithOrWithoutTheOutputPath()
        {
            string file = Path.Combine(Folder, "mine.jsoncsv");
            JsonToCSVDevice.SV.Delimeter = ";";
            JsonToCSVDevice.SV.SetOutputPath("/exported");
            JsonToCSVDevice.ExportSettings(file);

            // The current output path is set to the test folder, so it can be told apart from
            // "/exported".
            JsonToCSVDevice.SV = new SettingValues { OutputPath = Folder };
            JsonToCSVDevice.ImportSettings(file, false);
            Assert.Equal(";", JsonToCSVDevice.SV.Delimeter);
            Assert.Equal(Folder, JsonToCSVDevice.SV.GetOutputPath());
            JsonToCSVDevice.ImportSettings(file, true);
            Assert.Equal("/exported", JsonToCSVDevice.SV.GetOutputPath());
            // An import also saves, so the active settings file ends up identical to the exported
            // one.
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(SettingsFile));
        }

        [Fact]
        public void ResetPutsEverySettingBackToItsDefaultAndSaves()
        {
            JsonToCSVDevice.SV.Delimeter = ";";
            JsonToCSVDevice.SV.Filters.ColumnHeadings.Add(new SettingValues.ColumnHeadingFilter("a", true));
            JsonToCSVDevice.ResetSettingsToDefault();
            Assert.Equal(Json(new SettingValues()), Json(JsonToCSVDevice.SV));
            // The reset is saved at once: the file holds the default serialisation.
            Assert.Equal(Json(new SettingValues()), File.ReadAllText(SettingsFile));
        }

        [Fact]
        public void PreviewShowsTheColumnsOfTheFirstSection()
        {
            // 5000 lines of about 24 characters run past the 100 * 1024 preview chunk, so the late
            // key, on the last line, is not in it.
            string file = WriteFile("big.json", string.Concat(Enumerable.Range(0, 5000).Select(i => "{\"id\":" + i + ",\"v\":{\"x\":1}}\n")) + "{\"late\":1}\n");
            List<string> columns = null;
            var shown = Dialogs(() => columns = JsonToCSVDevice.PreviewColumns(file));
            Assert.Equal(new[] { "id", "v__x" }, columns);
            Assert.Equal(new[] { "Columns (" + Path.Combine(Folder, "big_preview.csv") + "):\nid\nv__x" }, shown);
        }
    }
}

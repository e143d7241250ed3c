/*
 * Tests ValidateJSONFile on a fixed text holding a good pair, a bad object, a blank line and a
 * stray word. Progress reports are collected as "percent message" strings, with the summary always
 * last. One test drives the frmValidator window, answering its file dialog through ClickAndChoose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV.Tests
{
    public class ValidatorTests : TestBase
    {
        private const string Items = "{\"a\":1} {\"c\":2}\n{\"a\":}\n\ngarbage\n";
        private readonly List<string> reports = new List<string>();

        private bool Validate()
        {
            // The file is rewritten on every call and checked with the settings' current validator
            // string.
            return JsonToCSVConverter.ValidateJSONFile(JsonToCSVDevice.SV, Folder, (percent, message) => reports.Add(percent + " " + message), WriteFile("items.json", Items), JsonToCSVDevice.SV.ValidatorString);
        }

        [Theory]
        [InlineData(false, "66 Item 3 (line 2): ", "100 3 item(s), 1 error(s) found")]
        [InlineData(true, "0 Item 1 (line 1): |33 Item 2 (line 2): |66 Item 3 (line 4): ", "100 3 item(s), 3 error(s) found")]
        public void EveryBadItemIsReportedWithWhereItIs(bool oneLineAtATime, string errors, string summary)
        {
            JsonToCSVDevice.SV.ValidatorOneLineAtATime = oneLineAtATime;
            Assert.False(Validate());
            // Every report before the summary is an error, and only its text up to ": " is
            // compared.
            Assert.Equal(errors.Split('|'), reports.Take(reports.Count - 1).Select(r => r.Substring(0, r.IndexOf(':') + 2)));
            // The report for the bad object ends with its own text, and in line mode the "garbage"
            // error comes after it.
            Assert.EndsWith("\n{\"a\":}", reports[reports.Count - 2 - (oneLineAtATime ? 1 : 0)]);
            Assert.Equal(summary, reports.Last());
        }

        [Fact]
        public void StopAtFirstErrorReportsOnlyThatOne()
        {
            JsonToCSVDevice.SV.ValidatorOneLineAtATime = JsonToCSVDevice.SV.ValidatorStopAtFirstError = true;
            Validate();
            // Stopping at the first error still counts all three items in the summary.
            Assert.Equal(new[] { "0 Item 1 (line 1)", "100 3 item(s), 1 error(s) found" }, reports.Select(r => r.Split(':')[0]));
        }

        [Fact]
        public void WindowListsTheErrorsAndFinishes()
        {
            using (var window = new frmValidator())
            {
                window.Show();
                ClickAndChoose(Find<Button>(window, "btnOpen"), WriteFile("items.json", Items));
                DateTime end = DateTime.Now.AddSeconds(20);
                while (window.Text != "Finished" && DateTime.Now < end) Application.DoEvents();
                Assert.Equal("Finished", window.Text);
                Assert.Contains("Item 3 (line 2): ", Find<TextBox>(window, "txtErrors").Text);
                Assert.EndsWith("3 item(s), 1 error(s) found", Find<TextBox>(window, "txtErrors").Text);
            }
        }
    }
}

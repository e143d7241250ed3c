/*
 * Tests of whole-file conversion through JsonToCSV.ConvertFiles, the main window and the command
 * line. They check both the CSV text and the files left in the test folder. Convert asserts that
 * one file gives exactly one success line naming GetOutputFile's path, then returns that file's
 * text with LF endings.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV.Tests
{
    public class FilesTests : TestBase
    {
        /// <summary>
        /// Two JSON documents on separate lines; only the second has the nested b.c.
        /// </summary>
        private const string TwoDocuments = "{\"a\":1}\n{\"a\":2,\"b\":{\"c\":1}}\n";

        private string Convert(string file)
        {
            Assert.Equal("CSV written to " + JsonToCSVConverter.GetOutputFile(JsonToCSVDevice.SV, file), JsonToCSVDevice.ConvertFiles(new[] { file }));
            return File.ReadAllText(JsonToCSVConverter.GetOutputFile(JsonToCSVDevice.SV, file)).Replace("\r\n", "\n");
        }

        [Fact]
        public void MainWindowConvertsTheChosenFileIntoTheOutputFolder()
        {
            using (var main = new frmMain())
            {
                main.Show();
                Button convert = main.Controls.OfType<Button>().First(b => b.Text == "Convert JSON file(s)...");
                string file = WriteFile("people.json", "[{\"id\":1,\"name\":\"Ann\"},{\"id\":2,\"name\":\"Bob\"}]");
                // With default settings the CSV takes the input's name and is placed in the test
                // folder.
                Assert.Equal(new[] { "DialogForm", "CSV written to " + Path.Combine(Folder, "people.csv") }, ClickAndChoose(convert, file));
                Assert.Equal("id,name\n1,Ann\n2,Bob\n", File.ReadAllText(Path.Combine(Folder, "people.csv")));
                // Text that is not JSON is reported, not thrown; the message is the second entry
                // shown.
                Assert.StartsWith("Could not convert", ClickAndChoose(convert, WriteFile("text.json", "not json at all"))[1]);
            }
        }

        [Fact]
        public void CommandLineConvertsWithTheSavedSettings()
        {
            JsonToCSVDevice.SV.Delimeter = ";";
            JsonToCSVDevice.SaveSettings(JsonToCSVDevice.SV);
            string output = Path.Combine(Folder, "out.csv");
            // The program is run as a separate process, so it must read the delimiter from the
            // saved settings file.
            Assert.Equal("CSV written to " + output + "\n", RunProgram("\"" + WriteFile("in.json", "[{\"a\":1,\"b\":2}]") + "\" \"" + output + "\""));
            Assert.Equal("a;b\n1;2\n", File.ReadAllText(output));
            // A missing input file is reported on the console, not thrown.
            Assert.StartsWith("Could not convert", RunProgram("\"" + Path.Combine(Folder, "missing.json") + "\" \"" + Path.Combine(Folder, "missing.csv") + "\""));
        }

        [Theory]
        [InlineData("gz")]
        [InlineData("zip")]
        public void CompressedFilesAreReadThrough(string kind)
        {
            string file = Path.Combine(Folder, "data." + kind);
            using (var stream = File.Create(file))
            {
                if (kind == "gz")
                {
                    // 13 is the byte length of the JSON text being compressed.
                    using (var gzip = new GZipStream(stream, CompressionMode.Compress)) gzip.Write(Encoding.UTF8.GetBytes("{\"a\":1,\"b\":2}"), 0, 13);
                }
                else
                {
                    using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                    using (var writer = new StreamWriter(zip.CreateEntry("data.json").Open())) writer.Write("{\"a\":1,\"b\":2}");
                }
            }
            Assert.Equal("a,b\n1,2\n", Convert(file));
            // Only the CSV and the archive remain, so no extracted copy of the JSON is left
            // behind.
            Assert.Equal(new[] { "data.csv", "data." + kind }, Directory.GetFiles(Folder).Select(Path.GetFileName).OrderBy(f => f));
        }

        /// <summary>
        /// Reading the whole file treats the lines as one input. Line-at-a-time chunking, or the
        /// OneLineAtATime flag alone, adds a leading #### column.
        /// </summary>
        [Theory]
        [InlineData(SettingValues.ChunkingTypeEnum.All, false, "a,b__c\n1,\n2,1\n")]
        [InlineData(SettingValues.ChunkingTypeEnum.OneLineAtATime, false, "####,a,b__c\n1,,\n,2,1\n")]
        [InlineData(SettingValues.ChunkingTypeEnum.All, true, "####,a,b__c\n1,,\n,2,1\n")]
        public void EachLineCanBeItsOwnDocument(SettingValues.ChunkingTypeEnum chunking, bool alwaysOneLineAtATime, string expected)
        {
            JsonToCSVDevice.SV.ChunkingType = chunking;
            JsonToCSVDevice.SV.OneLineAtATime = alwaysOneLineAtATime;
            Assert.Equal(expected, Convert(WriteFile("lines.json", TwoDocuments)));
        }

        [Fact]
        public void ChunksAreCutWhereTheBracketsBalance()
        {
            // Even with a size of 1, cuts fall only where brackets balance, so the first document
            // keeps its inner line break.
            Assert.Equal(new[] { "{\"a\":\n1}\n", "{\"a\":2,\"b\":{\"c\":1}}\n" }, JsonToCSVConverter.Chunks("{\"a\":\n1}\n{\"a\":2,\"b\":{\"c\":1}}", 1));
            JsonToCSVDevice.SV.ChunkingType = SettingValues.ChunkingTypeEnum.ChunkingSize;
            JsonToCSVDevice.SV.MinimumMBForChunking = 0;
            // Size-based chunking with a 0 MB threshold applies to this small file and gives the
            // same table as line-at-a-time.
            Assert.Equal("####,a,b__c\n1,,\n,2,1\n", Convert(WriteFile("chunks.json", "{\"a\":\n1}\n{\"a\":2,\"b\":{\"c\":1}}\n")));
        }

        /// <summary>
        /// A field holding the delimiter or a quote is quoted, with inner quotes doubled. With
        /// quote-each-field, every field is quoted, empty ones included.
        /// </summary>
        [Theory]
        [InlineData(";", false, "a;b\n\"x;y\";\"q\"\"r\"\n1;\n")]
        [InlineData("\t", true, "\"a\"\t\"b\"\n\"x;y\"\t\"q\"\"r\"\n\"1\"\t\"\"\n")]
        public void DelimiterAndQuotesShapeTheFields(string delimiter, bool quoteEachField, string expected)
        {
            JsonToCSVDevice.SV.Delimeter = delimiter;
            JsonToCSVDevice.SV.PlaceQuotesAroundEachField = quoteEachField;
            Assert.Equal(expected, Convert(WriteFile("fields.json", "[{\"a\":\"x;y\",\"b\":\"q\\\"r\"},{\"a\":1}]")));
        }

        [Fact]
        public void ByteOrderMarkIsWrittenOnlyWhenTicked()
        {
            string file = WriteFile("bom.json", "{\"a\":1,\"b\":2}");
            Convert(file);
            Assert.Equal((byte)'a', File.ReadAllBytes(Path.Combine(Folder, "bom.csv"))[0]);
            JsonToCSVDevice.SV.WriteUTF8ByteOrderMarkAtTopOfFile = true;
            Convert(file);
            // EF BB BF is the UTF-8 byte order mark, so the text starts at the fourth byte.
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF, (byte)'a' }, File.ReadAllBytes(Path.Combine(Folder, "bom.csv")).Take(4));
        }

        [Fact]
        public void SpecifiedFileIsOverwrittenOrAppendedTo()
        {
            string first = WriteFile("first.json", "[{\"a\":1},{\"a\":2}]");
            string second = WriteFile("second.json", "[{\"a\":2,\"b\":3}]");
            // Filename type 1 sends every conversion to same.csv, which by default is overwritten.
            JsonToCSVDevice.SV.CSVFilenameType = 1;
            JsonToCSVDevice.SV.SpecifiedFilename = "same.csv";
            Convert(first);
            Assert.Equal("a,b\n2,3\n", Convert(second));

            JsonToCSVDevice.SV.SpecifiedFilenameOverwriteMode = 1;
            // Mode 1 appends the new rows under the existing header and its b column.
            Assert.Equal("a,b\n2,3\n1,\n2,\n", Convert(first));
            JsonToCSVDevice.SV.RemoveAnyDuplicatedRowsWhenAppending = true;
            // Appending the same rows again changes nothing once duplicate removal is on.
            Assert.Equal("a,b\n2,3\n1,\n2,\n", Convert(first));
        }
    }
}

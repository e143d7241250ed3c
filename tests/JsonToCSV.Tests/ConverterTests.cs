/*
 * Tests of the table shaping in JsonToCSVConverter. Each one sets fields on the shared
 * JsonToCSV.SV, converts a JSON string, and compares the CSV text written to out.csv in the test
 * folder. Csv turns CRLF into LF, so the expected strings use "\n".
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV.Tests
{
    public class ConverterTests : TestBase
    {
        /// <summary>
        /// Two records: the first has a nested object c and an array of two order objects, the
        /// second an array of two strings.
        /// </summary>
        private const string Orders = "[{\"id\":1,\"c\":{\"n\":\"A\"},\"orders\":[{\"sku\":\"x\",\"qty\":2},{\"sku\":\"y\",\"qty\":3}]},{\"id\":2,\"tags\":[\"a\",\"b\"]}]";

        private string Csv(string json)
        {
            var table = new JsonToCSVConverter();
            table.AddText(JsonToCSVDevice.SV, json, null);
            return File.ReadAllText(table.WriteCSV(JsonToCSVDevice.SV, Path.Combine(Folder, "out.csv"), false)).Replace("\r\n", "\n");
        }

        [Fact]
        public void NestedArrayOfObjectsBecomesHeaderAndDetailLines()
        {
            // By default the first array element shares the parent row and the second gets its own
            // line with the parent columns blank. The tags strings become numbered columns __001
            // and __002.
            Assert.Equal("id,c__n,orders__sku,orders__qty,tags__001,tags__002\n1,A,x,2,,\n,,y,3,,\n2,,,,a,b\n", Csv(Orders));
        }

        /// <summary>
        /// Type 1 spreads elements across numbered columns, one row per record. Type 2 joins values
        /// with ", " in one cell, so tags is a single column. Type 3, or type 0 with the repeated
        /// header, copies id and c__n onto each detail line.
        /// </summary>
        [Theory]
        [InlineData(1, false, "id,c__n,orders__001__sku,orders__001__qty,orders__002__sku,orders__002__qty,tags__001,tags__002\n1,A,x,2,y,3,,\n2,,,,,,a,b\n")]
        [InlineData(2, false, "id,c__n,orders__sku,orders__qty,tags\n1,A,\"x, y\",\"2, 3\",\n2,,,,\"a, b\"\n")]
        [InlineData(3, false, "id,c__n,orders__sku,orders__qty,tags__001,tags__002\n1,A,x,2,,\n1,A,y,3,,\n2,,,,a,b\n")]
        [InlineData(0, true, "id,c__n,orders__sku,orders__qty,tags__001,tags__002\n1,A,x,2,,\n1,A,y,3,,\n2,,,,a,b\n")]
        public void NestedDataStylesShapeTheTable(int nestedDataType, bool repeatHeader, string expected)
        {
            JsonToCSVDevice.SV.NestedDataType = nestedDataType;
            JsonToCSVDevice.SV.RepeatHeaderForNestedData = repeatHeader;
            Assert.Equal(expected, Csv(Orders));
        }

        /// <summary>
        /// Across keeps a column per inner key and joins its values with the delimiter. Shared
        /// collapses the whole array into one column of key=value pairs.
        /// </summary>
        [Theory]
        [InlineData(SettingValues.ConcatenatedColumnNestingTypeEnum.Across, "id,orders__sku,orders__qty\n1,x|y,2|3\n")]
        [InlineData(SettingValues.ConcatenatedColumnNestingTypeEnum.Shared, "id,orders\n1,sku=x|qty=2|sku=y|qty=3\n")]
        public void ConcatenatedColumnsAreJoinedAcrossColumnsOrCollapsed(SettingValues.ConcatenatedColumnNestingTypeEnum nesting, string expected)
        {
            JsonToCSVDevice.SV.ConcatenatedColumns = new List<string> { "orders" };
            JsonToCSVDevice.SV.ConcatenatedColumnsDelimiter = "|";
            JsonToCSVDevice.SV.ConcatenatedColumnsKeySeparator = "=";
            JsonToCSVDevice.SV.ConcatenatedNestingType = nesting;
            Assert.Equal(expected, Csv("{\"id\":1,\"orders\":[{\"sku\":\"x\",\"qty\":2},{\"sku\":\"y\",\"qty\":3}]}"));
        }

        [Fact]
        public void IdKeyedDictionaryWritesItsKeysIntoTheKeyColumn()
        {
            // The object keys u1, u2 and u3 become values in the "|" column, with each inner field
            // under "|__name"; the outer users name does not appear.
            Assert.Equal("|,|__name\nu1,Ann\nu2,Bob\nu3,Cy\n", Csv("{\"users\":{\"u1\":{\"name\":\"Ann\"},\"u2\":{\"name\":\"Bob\"},\"u3\":{\"name\":\"Cy\"}}}"));
        }

        /// <summary>
        /// Smart ordering sorts by nesting depth: c has depth 1, a__b depth 2 and d__e__f depth 3.
        /// </summary>
        [Theory]
        [InlineData(false, "a__b,c,d__e__f\n1,2,3\n")]
        [InlineData(true, "c,a__b,d__e__f\n2,1,3\n")]
        public void ColumnsKeepFirstSeenOrderOrAreSortedByDepth(bool smartOrdering, string expected)
        {
            JsonToCSVDevice.SV.SmartOrdering = smartOrdering;
            Assert.Equal(expected, Csv("{\"a\":{\"b\":1},\"c\":2,\"d\":{\"e\":{\"f\":3}}}"));
        }

        /// <summary>
        /// The heading keyword "am" matches "name": include keeps only that column, exclude keeps
        /// the rest. The value filter keeps or drops the row whose name is Bob.
        /// </summary>
        [Theory]
        [InlineData(true, true, "name\nAnn\nBob\n")]
        [InlineData(true, false, "id\n1\n2\n")]
        [InlineData(false, true, "id,name\n2,Bob\n")]
        [InlineData(false, false, "id,name\n1,Ann\n")]
        public void FiltersKeepOrDropColumnsByKeywordAndRowsByValue(bool columns, bool include, string expected)
        {
            if (columns) JsonToCSVDevice.SV.Filters.ColumnHeadings.Add(new SettingValues.ColumnHeadingFilter("am", include));
            else JsonToCSVDevice.SV.Filters.ColumnValues.Add(new SettingValues.ColumnValueFilter("name", "Bob", include));
            Assert.Equal(expected, Csv("[{\"id\":1,\"name\":\"Ann\"},{\"id\":2,\"name\":\"Bob\"}]"));
        }

        [Fact]
        public void EmbeddedJSONStringsAreConvertedWhenTicked()
        {
            const string json = "{\"a\":\"{\\\"b\\\":1}\",\"c\":5}";
            // Without the option the string stays one field, quoted, with its inner quotes
            // doubled.
            Assert.Equal("a,c\n\"{\"\"b\"\":1}\",5\n", Csv(json));
            JsonToCSVDevice.SV.AlsoConvertEmbeddedJSONValues = true;
            Assert.Equal("a__b,c\n1,5\n", Csv(json));
            JsonToCSVDevice.SV.ConvertEpochDates = true;
            // Epoch conversion also applies to numbers inside embedded JSON.
            Assert.Equal("a__created,c\n20200913 12:26:40,5\n", Csv("{\"a\":\"{\\\"created\\\":1600000000}\",\"c\":5}"));
            JsonToCSVDevice.SV.NestedDataType = 1;
            // With type 1 the inner array becomes numbered columns; the second record has one
            // element, so its __002 field is empty.
            Assert.Equal("id,e__k__001__y,e__k__002__y\n1,1,2\n2,5,\n", Csv("[{\"id\":1,\"e\":\"{\\\"k\\\":[{\\\"y\\\":1},{\\\"y\\\":2}]}\"},{\"id\":2,\"e\":\"{\\\"k\\\":[{\\\"y\\\":5}]}\"}]"));
        }

        [Theory]
        [InlineData("suffix", "p__|,p__|__val,q\nx,1,1\ny,2,\n")]
        [InlineData("levels", "p__|,p__|__value,q\nx,1,1\ny,2,\n")]
        [InlineData("epoch", "p__x,p__y,q,created\n1,2,1,20200913 12:26:40\n")]
        public void JsonNodeSettingsReachTheTable(string setting, string expected)
        {
            var sv = JsonToCSVDevice.SV;
            if (setting == "suffix")
            {
                // Listing p in IDsOnrows turns p's keys x and y into rows under "p__|", with their
                // values in the column named by the suffix. q fills only the first row.
                sv.IDsOnrows = new List<string> { "p" };
                sv.columnValueSuffixForNonKeyValue = "val";
            }
            // Level 3 gives the same row layout, with the value column under the name "value"
            // instead of the custom suffix.
            if (setting == "levels") sv.LevelNumbersToAlwaysShowKeyValuesOnRows = new List<int> { 3 };
            sv.ConvertEpochDates = setting == "epoch";
            Assert.Equal(expected, Csv("{\"p\":{\"x\":\"1\",\"y\":\"2\"},\"q\":1" + (setting == "epoch" ? ",\"created\":1600000000}" : "}")));
        }

        /// <summary>
        /// CSVToJSON splits headings on "__" into nested objects and puts the rows in an array
        /// under the empty key.
        /// </summary>
        [Fact]
        public void CSVBecomesNestedJSON()
        {
            string csv = WriteFile("in.csv", "id,name,addr__city\n1,Ann,Oslo\n2,Bob,Rome\n");
            Assert.Equal("{\"\":[{\"id\":\"1\",\"name\":\"Ann\",\"addr\":{\"city\":\"Oslo\"}},{\"id\":\"2\",\"name\":\"Bob\",\"addr\":{\"city\":\"Rome\"}}]}",
                JsonNode.CSVToJSON(csv, JsonToCSVDevice.SV).GetJSON());
            // Rows with a blank id continue the record above, so each id gets two elements in its
            // a array.
            csv = WriteFile("deep.csv", "id,a__b__c,a__b__d\n1,x,y\n,z,w\n2,u,v\n,s,t\n");
            Assert.Equal("{\"\":[{\"id\":\"1\",\"a\":[{\"b\":{\"c\":\"x\",\"d\":\"y\"}},{\"b\":{\"c\":\"z\",\"d\":\"w\"}}]},{\"id\":\"2\",\"a\":[{\"b\":{\"c\":\"u\",\"d\":\"v\"}},{\"b\":{\"c\":\"s\",\"d\":\"t\"}}]}]}",
                JsonNode.CSVToJSON(csv, JsonToCSVDevice.SV).GetJSON());
            // A field of 2,100,000 characters must come back whole as one value.
            string text = new string('x', 2100000);
            Assert.Equal("{\"\":{\"text\":\"" + text + "\"}}", JsonNode.CSVToJSON(WriteFile("long.csv", "text\n" + text + "\n"), JsonToCSVDevice.SV).GetJSON());
        }
    }
}

/*
 * Converts JSON text into CSV. AddText splits the input into pieces according to the chunking
 * settings. AddJSON builds a JsonNode tree from each piece and walks it into one dictionary per
 * matrix line, keyed by node path, adding those dictionaries to Rows and each new path to
 * Headings. Headings and Rows are instance state that grows across calls, so WriteCSV, which
 * filters, optionally merges with an existing file and writes the quoted lines, comes after all
 * input is added. ValidateJSONFile is a separate static check that parses items with
 * JavaScriptSerializer and reports through the status callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Microsoft.VisualBasic.FileIO;

namespace JsonToCSV
{
    public class JsonToCSVConverter
    {
        /// <summary>
        /// Each distinct path that SetCell has seen, in first-seen order; DisplayName starts equal
        /// to the key.
        /// </summary>
        public List<Heading> Headings = new List<Heading>();
        /// <summary>
        /// One dictionary per non-empty output line, keyed by path; a path missing from a row is
        /// written as an empty cell.
        /// </summary>
        public List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();

        /// <summary>
        /// Gzip input is decompressed directly, and PK zip input is extracted to a file that is
        /// read and then deleted; anything else is read as plain text.
        /// </summary>
        public static string ReadJSONFile(string filename)
        {
            if (JsonNode.IsGZipHeader(filename)) return JsonNode.GzipUnzip(filename);
            if (!JsonNode.IsPKZipHeader(filename)) return File.ReadAllText(filename);
            string extracted = JsonNode.UnzipFile(filename);
            string json = File.ReadAllText(extracted);
            File.Delete(extracted);
            return json;
        }

        public static string GetOutputFile(SettingValues settings, string inputName)
        {
            // CSVFilenameType 1 uses SpecifiedFilename for every input; otherwise the input's base
            // name plus Extension is used, so data.json gives data.csv with the default settings.
            string name = settings.CSVFilenameType == 1 ? settings.SpecifiedFilename : Path.GetFileNameWithoutExtension(inputName) + settings.Extension;
            return Path.Combine(settings.GetOutputPath(), name);
        }

        //cut at line ends where the brackets so far balance, once the piece holds at least chunkBytes
        public static List<string> Chunks(string json, long chunkBytes)
        {
            // Each line gets its '\n' back, so the pieces joined equal the input plus one trailing
            // newline.
            var pieces = new List<string>();
            var piece = new StringBuilder();
            foreach (string line in json.Split('\n'))
            {
                piece.Append(line).Append('\n');
                // Once a piece reaches chunkBytes it keeps taking lines until the bracket check
                // passes, so a piece can be far larger than chunkBytes; Length counts chars, not
                // bytes.
                if (piece.Length >= chunkBytes && JsonNode.CheckForBalancedBracketing(piece.ToString()))
                {
                    pieces.Add(piece.ToString());
                    piece.Clear();
                }
            }
            // The remainder is added even when unbalanced; the filter below drops it when it is
            // only whitespace, such as the newline added after the last line.
            pieces.Add(piece.ToString());
            return pieces.Where(p => p.Trim() != string.Empty).ToList();
        }

        public void AddText(SettingValues settings, string json, Action<int, string> status)
        {
            List<string> pieces;
            // The OneLineAtATime flag overrides ChunkingType. The 1024L factors make the product a
            // long, so the default of 10000 MB gives 10,485,760,000 without int overflow.
            if (settings.OneLineAtATime || settings.ChunkingType == SettingValues.ChunkingTypeEnum.OneLineAtATime) pieces = json.Split('\n').Where(l => l.Trim() != string.Empty).ToList();
            else if (settings.ChunkingType == SettingValues.ChunkingTypeEnum.ChunkingSize) pieces = Chunks(json, settings.MinimumMBForChunking * 1024L * 1024L);
            else pieces = new List<string> { json };

            for (int i = 0; i < pieces.Count; i++)
            {
                // Progress is the share of pieces already started: the third of four pieces (i =
                // 2) reports 2*100/4 = 50.
                if (status != null) status(i * 100 / pieces.Count, "converting...");
                AddJSON(settings, pieces[i], status);
            }
        }

        public void AddJSON(SettingValues settings, string json, Action<int, string> status)
        {
            JsonNode root = new JsonNode(settings, json, settings.ConvertEpochDates, true, true, settings.AlsoConvertEmbeddedJSONValues, false, null, status);
            // One empty dictionary per matrix line of the tree; Write fills each one through the
            // node's MatrixLineIndex.
            var lines = Enumerable.Range(0, root.MatrixHeight).Select(i => new Dictionary<string, string>()).ToArray();
            var heldValues = new List<JsonNode>();
            Write(settings, root, lines, heldValues);

            if (settings.NestedDataType == 3 || settings.RepeatHeaderForNestedData)
            {
                foreach (JsonNode n in heldValues)
                {
                    JsonNode holder = n.Ancestors.FirstOrDefault(a => a.EnumerableThatExtendsDownwards) ?? root;
                    for (int i = holder.MatrixLineIndex; i < holder.MatrixLineIndex + holder.MatrixHeight; i++)
                    {
                        if (!lines[i].ContainsKey(n.Path)) lines[i][n.Path] = lines[n.MatrixLineIndex][n.Path];
                    }
                }
            }
            // A matrix line that received no cell adds no row.
            Rows.AddRange(lines.Where(l => l.Count > 0));
        }

        private void Write(SettingValues settings, JsonNode n, Dictionary<string, string>[] lines, List<JsonNode> heldValues)
        {
            // In Shared mode the topmost concatenated node writes its whole concatenated value
            // into one cell, and its children are not visited.
            if (n.ConcatenatedValue && settings.ConcatenatedNestingType == SettingValues.ConcatenatedColumnNestingTypeEnum.Shared && !n.parent.ConcatenatedValue)
            {
                SetCell(settings, lines[n.MatrixLineIndex], n.Path, n.GetConcatenatedValue(true));
                return;
            }
            if (n.KeyValuePairWrittenOnRows && n.IsKeyValuePair) SetCell(settings, lines[n.MatrixLineIndex], n.Path, n.KeyValueKey);
            if (n.IsPrimitive)
            {
                SetCell(settings, lines[n.MatrixLineIndex], n.Path, Convert.ToString(n.PrimitiveValue, CultureInfo.InvariantCulture));
                // Primitive values under a key/value pair whose grandparent is a Dictionary are
                // held, so that AddJSON can copy them down.
                if (n.parent != null && n.parent.IsKeyValuePair && n.parent.parent.TypeOfStructure == JsonNode.TypeOfItem.Dictionary) heldValues.Add(n);
            }
            foreach (JsonNode child in n.Children) Write(settings, child, lines, heldValues);
        }

        private void SetCell(SettingValues settings, Dictionary<string, string> line, string path, string value)
        {
            if (!Headings.Exists(h => h.OriginalNameAlsoUsedForKey == path)) Headings.Add(new Heading { OriginalNameAlsoUsedForKey = path, DisplayName = path });
            // A second value for the same path on one line is appended after
            // ConcatenatedColumnsDelimiter: writing 1 and then 2 with the default delimiter gives
            // "1, 2".
            line[path] = line.ContainsKey(path) ? line[path] + settings.ConcatenatedColumnsDelimiter + value : value;
        }

        //the columns and rows left by the filters, in the chosen order
        public List<Heading> Columns(SettingValues settings)
        {
            var filters = settings.Filters.ColumnHeadings;
            // Every filter is judged by filters[0].Include. With true, a heading is kept if its
            // DisplayName contains any HeadingName; with false, it is kept only if it contains
            // none. The other filters' Include flags are not read.
            var columns = Headings.Where(h => filters.Count == 0 || filters.Any(f => h.DisplayName.Contains(f.HeadingName)) == filters[0].Include);
            // Fewer "__" in the key sort first, so a (0) precedes a__b (1); OrderBy is stable, so
            // ties keep first-seen order.
            if (settings.SmartOrdering) columns = columns.OrderBy(h => Regex.Matches(h.OriginalNameAlsoUsedForKey, "__").Count);
            return columns.ToList();
        }

        public List<Dictionary<string, string>> FilteredRows(SettingValues settings)
        {
            var filters = settings.Filters.ColumnValues;
            // Follows the same rule as Columns but compares exact cell values; a missing cell
            // compares as the empty string.
            return Rows.Where(r => filters.Count == 0 || filters.Any(f => Cell(r, f.HeadingName) == f.ValueName) == filters[0].Include).ToList();
        }

        private static string Cell(Dictionary<string, string> row, string key)
        {
            string value;
            return row.TryGetValue(key, out value) ? value : string.Empty;
        }

        private static string Field(SettingValues settings, string value)
        {
            // The value is quoted when it contains the delimiter, a quote or a line break, or
            // always when PlaceQuotesAroundEachField is set, with inner quotes doubled: say "x"
            // becomes "say ""x""".
            if (settings.PlaceQuotesAroundEachField || value.Contains(settings.Delimeter) || value.IndexOfAny(new[] { '"', '\r', '\n' }) > -1)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }

        public string WriteCSV(SettingValues settings, string filename, bool removeDuplicates)
        {
            List<Heading> columns = Columns(settings);
            var lines = new List<string>();
            // When appending to an existing specified file, its header comes first, followed by
            // current columns whose DisplayName it lacks. Its old rows are re-formatted to the
            // widened column list, and then the whole file is rewritten.
            if (settings.CSVFilenameType == 1 && settings.SpecifiedFilenameOverwriteMode == 1 && File.Exists(filename))
            {
                using (var parser = new TextFieldParser(filename))
                {
                    parser.SetDelimiters(settings.Delimeter);
                    parser.HasFieldsEnclosedInQuotes = true;
                    string[] header = parser.ReadFields() ?? new string[0];
                    columns = header.Select(h => new Heading { OriginalNameAlsoUsedForKey = h, DisplayName = h })
                        .Concat(columns.Where(c => !header.Contains(c.DisplayName))).ToList();
                    while (!parser.EndOfData)
                    {
                        string[] fields = parser.ReadFields();
                        // Old rows are matched to columns by position; a row shorter than the
                        // column list gets empty trailing cells.
                        lines.Add(string.Join(settings.Delimeter, columns.Select((c, i) => Field(settings, i < fields.Length ? fields[i] : string.Empty))));
                    }
                }
                // When appending, this setting replaces the caller's removeDuplicates.
                removeDuplicates = settings.RemoveAnyDuplicatedRowsWhenAppending;
            }
            // Columns taken from the file's header use their display name as the key, so new rows
            // fill them only where a path equals that name.
            lines.AddRange(FilteredRows(settings).Select(r => string.Join(settings.Delimeter, columns.Select(c => Field(settings, Cell(r, c.OriginalNameAlsoUsedForKey))))));
            // Distinct compares the formatted lines before the header is inserted and keeps the
            // first of each set of identical lines.
            if (removeDuplicates) lines = lines.Distinct().ToList();
            lines.Insert(0, string.Join(settings.Delimeter, columns.Select(c => Field(settings, c.DisplayName))));

            // Passing true to UTF8Encoding writes a byte order mark.
            File.WriteAllLines(filename, lines, new UTF8Encoding(settings.WriteUTF8ByteOrderMarkAtTopOfFile));
            return filename;
        }

        public static bool ValidateJSONFile(SettingValues settings, string outputPath, Action<int, string> status, string filename, string pattern)
        {
            string text = ReadJSONFile(filename);
            var items = new List<Tuple<int, string>>(); //line number, text
            // Each non-blank line is one item, numbered from 1 by its place in the file.
            if (settings.ValidatorOneLineAtATime)
            {
                string[] lines = text.Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].Trim() != string.Empty) items.Add(Tuple.Create(i + 1, lines[i]));
                }
            }
            else
            {
                // Otherwise each regex match is one item. Its line number comes from counting '\n'
                // from where the last count stopped up to the match, so the text is scanned once
                // overall.
                int line = 1, position = 0;
                foreach (Match m in Regex.Matches(text, pattern))
                {
                    for (; position < m.Index; position++) if (text[position] == '\n') line++;
                    items.Add(Tuple.Create(line, m.Value));
                }
            }

            // Lifts the serializer's default length limit, so large items are not rejected for
            // size alone.
            var serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            int errors = 0;
            for (int i = 0; i < items.Count; i++)
            {
                try
                {
                    serializer.DeserializeObject(items[i].Item2);
                }
                catch (Exception e)
                {
                    errors++;
                    string snippet = items[i].Item2.Length > 100 ? items[i].Item2.Substring(0, 100) + "..." : items[i].Item2;
                    // Unlike AddText, this method calls status without a null check. The snippet
                    // is at most the first 100 chars of the item.
                    status(i * 100 / items.Count, string.Format("Item {0} (line {1}): {2}{3}{4}", i + 1, items[i].Item1, e.Message, Environment.NewLine, snippet));
                    if (settings.ValidatorStopAtFirstError) break;
                }
            }
            status(100, string.Format("{0} item(s), {1} error(s) found", items.Count, errors));
            return errors == 0;
        }
    }
}

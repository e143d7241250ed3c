// Stand-in for Microsoft.VisualBasic.FileIO.TextFieldParser (Mono on Debian ships no Microsoft.VisualBasic.dll):
// only the members that JsonNode.CSVToJSON calls; reads delimited fields, optionally enclosed in double quotes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.VisualBasic.FileIO
{
    public class TextFieldParser : IDisposable
    {
        private readonly TextReader reader;
        private string[] delimiters = new[] { "," };

        public TextFieldParser(string path)
        {
            reader = new StreamReader(path, true);
        }

        public bool HasFieldsEnclosedInQuotes { get; set; }

        public bool EndOfData
        {
            get { return reader.Peek() < 0; }
        }

        public void SetDelimiters(params string[] delimiters)
        {
            this.delimiters = delimiters;
        }

        public string[] ReadFields()
        {
            // Unlike the library class, a blank line gives one empty field instead of being
            // skipped, and fields are never trimmed, though the library's TrimWhiteSpace defaults
            // to true.
            string line = reader.ReadLine();
            if (line == null) return null;
            var fields = new List<string>();
            var field = new StringBuilder();
            bool inQuotes = false;
            int i = 0;
            while (true)
            {
                if (i == line.Length)
                {
                    if (!inQuotes) break;
                    string next = reader.ReadLine(); //a quoted field holding a line break
                    // The library class throws MalformedLineException here instead.
                    if (next == null) throw new InvalidDataException("Closing quote missing");
                    field.Append(Environment.NewLine);
                    line = next;
                    i = 0;
                    continue;
                }
                char c = line[i];
                if (inQuotes)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
                    else if (c == '"') inQuotes = false;
                    else field.Append(c);
                    i++;
                    continue;
                }
                if (HasFieldsEnclosedInQuotes && c == '"' && field.Length == 0) { inQuotes = true; i++; continue; }
                string delimiter = Array.Find(delimiters, d => string.CompareOrdinal(line, i, d, 0, d.Length) == 0);
                if (delimiter != null)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                    i += delimiter.Length;
                    continue;
                }
                field.Append(c);
                i++;
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}

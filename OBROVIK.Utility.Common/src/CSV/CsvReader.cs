/*
 * Reads the whole stream as text and splits it into rows of string fields in one pass. A flag
 * records whether the cursor is inside quotes.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace OBROVIK.Utility.Common.CSV
{
    /// <summary>Reads comma separated rows (RFC 4180 quoting: "a ""b""", commas and line breaks inside quotes).</summary>
    public class CsvReader
    {
        private readonly Stream stream;

        public CsvReader(Stream stream)
        {
            this.stream = stream;
        }

        public IList<IList<string>> ReadAllLines()
        {
            var rows = new List<IList<string>>();
            string text;
            // leaveOpen is true, so the caller still owns the stream. A byte order mark, if
            // present, picks the encoding instead of UTF-8.
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            {
                text = reader.ReadToEnd();
            }
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            // Set by a comma or quote, so a line holding only "" or "," still yields a row
            // although its text is empty.
            bool rowHasData = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    // Inside quotes, a doubled quote adds one literal quote and skips both
                    // characters; any other quote closes the quoting.
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                    continue;
                }
                switch (c)
                {
                    // A quote starts quoting anywhere, not only at a field's start: a"b,c"d reads
                    // as the single field ab,cd.
                    case '"':
                        quoted = true;
                        rowHasData = true;
                        break;
                    case ',':
                        row.Add(field.ToString());
                        field.Clear();
                        rowHasData = true;
                        break;
                    // Carriage returns outside quotes are dropped, so CRLF and LF line endings
                    // read the same; inside quotes they are kept.
                    case '\r':
                        break;
                    case '\n':
                        // Blank lines give no row, and rows may differ in field count.
                        if (rowHasData || field.Length > 0)
                        {
                            row.Add(field.ToString());
                            rows.Add(row);
                        }
                        row = new List<string>();
                        field.Clear();
                        rowHasData = false;
                        break;
                    default:
                        field.Append(c);
                        break;
                }
            }
            // The last row is kept even without a trailing newline.
            if (rowHasData || field.Length > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}

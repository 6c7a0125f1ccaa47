using System;
using System.IO;
using Newtonsoft.Json;

namespace CYBEVO.Helpers
{
    public static class WorkflowJsonName
    {
        /// <summary>
        /// Returns the top-level Name only when it is a JSON string; invalid JSON or any other type
        /// gives null.
        /// </summary>
        public static string? Read(string? json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;

            try
            {
                var name = Newtonsoft.Json.Linq.JObject.Parse(json)["Name"];
                return name?.Type == Newtonsoft.Json.Linq.JTokenType.String
                    ? name.ToString()
                    : null;
            }
            catch
            {
                return null;
            }
        }

        // Rewrites only the workflow's top-level Name string. The rest of the JSON keeps its own
        // spellings, spacing, numbers, escapes and trailing whitespace, unlike Newtonsoft Formatted.
        public static string? Replace(string? json, string? name)
        {
            if (string.IsNullOrWhiteSpace(json)) return json;

            // Encodes the name as a quoted JSON string with escapes; null becomes "".
            var escapedName = JsonConvert.ToString(name ?? string.Empty);
            if (TryFindRootNameValue(json, out var start, out var end))
            {
                return json[..start] + escapedName + json[end..];
            }

            if (start < 0) return json;

            // When there is no top-level Name, one is inserted right after the first brace,
            // using the file's own line ending.
            var open = json.IndexOf('{');
            if (open < 0) return json;

            var newLine = json.Contains("\r\n") ? "\r\n" : "\n";
            return json[..(open + 1)] +
                newLine +
                "  \"Name\": " +
                escapedName +
                "," +
                json[(open + 1)..];
        }

        private static bool TryFindRootNameValue(string json, out int start, out int end)
        {
            start = end = 0;

            try
            {
                using var reader = new JsonTextReader(new StringReader(json));
                while (reader.Read())
                {
                    // Depth 1 is a property of the root object, so a nested Name is ignored.
                    if (reader.Depth != 1 ||
                        reader.TokenType != JsonToken.PropertyName ||
                        (string?)reader.Value != "Name")
                    {
                        continue;
                    }

                    // A Name that is not a string is not replaced here, and nothing is inserted
                    // either; start is set to -1 so the caller leaves the JSON as it is.
                    if (!reader.Read() || reader.TokenType != JsonToken.String)
                    {
                        start = end = -1;
                        return false;
                    }

                    // The reader stops just past the closing quote; walk back to the unescaped opening quote.
                    end = OffsetOf(json, reader.LineNumber, reader.LinePosition);
                    var quote = end - 1;
                    if (quote < 0 || json[quote] != '"')
                    {
                        return false;
                    }

                    quote--;
                    for (; quote >= 0; quote--)
                    {
                        if (json[quote] != '"')
                        {
                            continue;
                        }

                        var slashes = 0;
                        for (var i = quote - 1; i >= 0 && json[i] == '\\'; i--)
                        {
                            slashes++;
                        }

                        // An even number of backslashes means the quote itself is not escaped,
                        // e.g. \\" ends a string but \" does not.
                        if (slashes % 2 == 0)
                        {
                            start = quote;
                            return true;
                        }
                    }

                    return false;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        private static int OffsetOf(string text, int line, int position)
        {
            var offset = 0;
            // Converts the reader's 1-based line to a character offset by counting "\n"; the
            // position is then added within that line.
            for (var currentLine = 1; currentLine < line; currentLine++)
            {
                var next = text.IndexOf('\n', offset);
                if (next < 0) return text.Length;
                offset = next + 1;
            }

            return Math.Min(offset + position, text.Length);
        }
    }
}

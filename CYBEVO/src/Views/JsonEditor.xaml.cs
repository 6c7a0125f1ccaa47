/*
 * Shows sample text in an always-on-top, read-only editor window placed relative to its parent.
 * PrettyJson sets the display: indented JSON with highlighting when the text holds one JSON value,
 * plain text otherwise.
 */
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Media;
using System;
using CYBEVO.Extensions;
using CYBEVO.Global;
using CYBEVO.Services;
using Windows.Storage.Pickers;
using Windows.UI;
using Windows.ApplicationModel.Email;
using Windows.ApplicationModel.DataTransfer;
using MimeKit;
using Windows.Graphics.Printing;
using Microsoft.UI.Xaml.Controls;
using WinUIEditor;
using System.IO;
using static System.Runtime.InteropServices.JavaScript.JSType;
using System.Drawing.Printing;
using System.Net.Sockets;
using Newtonsoft.Json;

namespace CYBEVO.Views
{
    public sealed partial class JsonEditor : Window
    {
        private Window _Parent;

        public JsonEditor(Window parent, string sampleJson)
        {
            InitializeComponent();
            _Parent = parent;

            Global.PubMethods.InitializeWindow(this, Loc.Get("Window_LogEntry"), new(1000, 700), _Parent);

            // A null sample leaves the editor's text, language and read-only flag as they are.
            if (sampleJson != null)
            {
                string? pretty = PrettyJson(sampleJson);
                MyEditor.HighlightingLanguage = pretty is null ? "plaintext" : "json";
                MyEditor.Editor.SetText(pretty ?? sampleJson);
                MyEditor.Editor.ReadOnly = true;
            }

            WindowExtensions.SetAlwaysOnTop(this, true);
        }

        private static string? PrettyJson(string text)
        {
            // JSON may come after leading text, so parsing starts at the first brace or bracket.
            // For example, 'id=5 {"a":1}' is parsed from '{'. Text with neither character yields
            // null.
            int brace = text.IndexOfAny(['{', '[']);
            if (brace < 0) return null;
            try
            {
                using JsonTextReader reader = new(new StringReader(text[brace..]))
                {
                    DateParseHandling = DateParseHandling.None
                };
                // The reader was set with DateParseHandling.None, so date-like strings keep their
                // written form instead of being converted.
                string json = Newtonsoft.Json.Linq.JToken.ReadFrom(reader).ToString(Formatting.Indented);
                // Another token after the first complete value, as in '{} {}', means the text is
                // not a single value, so null is returned.
                return reader.Read() ? null : json;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}

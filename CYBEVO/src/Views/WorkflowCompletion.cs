using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using CYBEVO.Services;
using WinUIEditor;
using Windows.System;

namespace CYBEVO.Views
{
    /// <summary>
    /// Offers the names that are valid at the caret, from the workflow structure -
    /// <c>{{InitialData.x}}</c>, <c>{{Trigger.x}}</c>, <c>{{&lt;action&gt;.Response.x}}</c>, and so on.
    /// <para>The shapes are not baked in: each agent declares its output schema, the saved connectors are
    /// read as they are, and this file only assembles those. A schema is a template - literal values are the
    /// expected types and <c>"array"</c> marks a repeated block - and any value a schema does not describe
    /// is contributed by the workflow itself (its initial data, its parameter sets, its trigger and its
    /// actions), which is what makes the suggestions follow whatever the agents were actually given.</para>
    /// </summary>
    internal sealed class WorkflowCompletion
    {
        private sealed class Node
        {
            /// <summary>
            /// SortedDictionary keeps the suggestions alphabetical. Names that differ only in case
            /// merge into one node.
            /// </summary>
            public readonly SortedDictionary<string, Node> Children = new(StringComparer.OrdinalIgnoreCase);

            public Node Child(string name)
            {
                // Creates the child on first use, so adding the same name twice extends one node
                // instead of replacing it.
                if (!Children.TryGetValue(name, out var child)) Children[name] = child = new Node();
                return child;
            }
        }

        /// <summary>How deep nested actions and JSON values are followed. Conditions and switches nest
        /// <c>Actions</c> inside parameters, and a workflow can legitimately be deep - this only keeps the
        /// walk bounded.</summary>
        private const int MaxDepth = 12;

        private readonly CodeEditorControl _control;
        private readonly Popup _popup;
        private readonly ListView _list;
        private readonly string _source;
        private string? _lastReportedTitle;
        private bool _fallback;
        private Node? _connectors;
        private Node? _model;
        private string? _modelText;

        /// <summary>Extra parameter sets, as JSON, whose names are offered under <c>InitialData</c>.</summary>
        public Func<IEnumerable<string>>? ParameterSets { get; set; }

        private WorkflowCompletion(CodeEditorControl control, string workflowName)
        {
            _control = control;
            _source = workflowName + ".Completion";
            _list = new ListView
            {
                SelectionMode = ListViewSelectionMode.Single,
                IsItemClickEnabled = true,
                IsTabStop = false,
                AllowFocusOnInteraction = false,
                MinWidth = 180,
                MaxWidth = 460,
                MaxHeight = 260,
                Padding = new Thickness(0, 2, 0, 2),
            };
            _popup = new Popup { IsLightDismissEnabled = false };
        }

        public static WorkflowCompletion Attach(CodeEditorControl control, string workflowName)
        {
            var completion = new WorkflowCompletion(control, workflowName);
            completion._list.ItemClick += (_, e) => completion.Insert(e.ClickedItem as string);
            completion._popup.Child = new Border
            {
                Child = completion._list,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(6),
                AllowFocusOnInteraction = false,
            };

            control.Editor.CharAdded += completion.OnCharAdded;
            control.PreviewKeyDown += completion.OnPreviewKeyDown;
            // Focus moving into the popup, for example on a click in the list, must not close it
            // before the click is handled.
            control.LosingFocus += (_, e) => { if (!completion.InPopup(e.NewFocusedElement)) completion.Hide(); };
            control.Unloaded += (_, _) => completion.Hide();
            _ = completion.LoadConnectorsAsync();
            return completion;
        }

        private void OnCharAdded(Editor sender, CharAddedEventArgs args)
        {
            try
            {
                var ch = (char) args.Ch;
                if (ch == '{') Show(closeBraces: true);
                else if (ch == '.' || char.IsLetterOrDigit(ch) || ch == '_') Show(closeBraces: false);
                else Hide();
            }
            catch (Exception ex)
            {
                Report(LogLevel.Error, "No suggestions: " + ex.Message, ex.ToString());
            }
        }

        /// <summary>Logs a message, but not the same title twice in a row.</summary>
        private void Report(LogLevel level, string title, string message)
        {
            // Only a repeat of the immediately previous title is suppressed. Alternating titles
            // are all logged.
            if (title == _lastReportedTitle) return;
            _lastReportedTitle = title;
            App.Logger?.Log(level, _source, title, message);
        }

        /// <summary>Asks the caret which agent's output it is looking into, and offers that agent's names.</summary>
        private void Show(bool closeBraces)
        {
            var editor = _control.Editor;
            var position = editor.CurrentPos;
            var text = editor.GetText(editor.Length);

            if (!TryReadPlaceholder(text, CharIndex(text, editor.Length, position), out var expression)
                || !TrySplit(expression, out var path, out var word)) { Hide(); return; }

            // Typing '{' opens only half of the pair; a placeholder left without its closing braces does not
            // resolve, so they are added behind the caret.
            if (closeBraces && expression.Length == 0 && editor.GetCharAt(position) != '}') { editor.InsertText(position, "}}"); editor.GotoPos(position); }

            // Find returns null for a path that names no known node. The popup then closes, like
            // it does for an empty filtered list.
            var node = Find(Model(text), path);
            var names = node?.Children.Keys
                .Where(name => name.StartsWith(word, StringComparison.OrdinalIgnoreCase)).ToList();
            if (names is null || names.Count == 0) { Hide(); return; }

            Report(LogLevel.Debug, $"{names.Count} suggestions after '{{{{{path}'", string.Join(", ", names));
            // The popup is anchored at the start of the word, in editor byte positions, so the
            // list lines up with what it replaces.
            Open(names, position - Encoding.UTF8.GetByteCount(word));
        }

        /// <summary>
        /// A quote has no business in an expression - the preceding opening quote would leave the string
        /// unterminated. A line break likewise: a placeholder that swallowed the rest of the document would
        /// suggest the names of everything after the caret.
        /// </summary>
        private static readonly char[] Breaks = ['"', '\r', '\n'];

        /// <summary>What every array offers after a dot.</summary>
        private static readonly string[] ArrayAccess = ["first", "last", "count", "any"];

        /// <summary>
        /// The text before the caret is a placeholder in progress - an expression that is still open, with
        /// no closing braces after it - and what sits between <c>{{</c> and the caret, the half-typed path
        /// included. The path locates the node whose children are offered; the word after its last dot is
        /// what the list is filtered by.
        ///
        /// Only the last <see cref="MaxLookBack"/> characters are looked at, because this runs on every typed
        /// character. The open and the close are looked for in the same window, so a finished placeholder
        /// never counts as the one being typed.
        /// </summary>
        private static bool TryReadPlaceholder(string text, int caret, out string expression)
        {
            expression = "";
            // The window ends at the caret, so only text already typed is searched. A caret within
            // 400 characters of the start takes the window from index 0.
            var window = text[Math.Max(0, caret - MaxLookBack)..caret];
            var open = window.LastIndexOf("{{", StringComparison.Ordinal);
            // A "}}" after the last "{{" means that placeholder is already closed, and the caret
            // is outside any expression.
            if (open < 0 || window.LastIndexOf("}}", StringComparison.Ordinal) > open) return false;

            expression = window[(open + 2)..];

            // A quote or a line break means this was never an expression.
            if (expression.IndexOfAny(Breaks) >= 0) return false;

            expression = expression.TrimStart();
            // A leading '!' or '=' is an operator, not part of the path, so it is dropped before
            // the path is split.
            if (expression.StartsWith('!') || expression.StartsWith('=')) expression = expression[1..].TrimStart();
            return true;
        }

        private const int MaxLookBack = 400;

        /// <summary>The editor counts positions in UTF-8 bytes; the text is indexed in UTF-16 characters.</summary>
        private static int CharIndex(string text, long byteLength, long position)
        {
            // Past the end of the text, or with the caret at the end, the whole string is the
            // answer.
            if (position >= byteLength) return text.Length;
            // When byte and character counts agree, the text is pure ASCII and positions map one
            // to one.
            if (text.Length == byteLength) return (int) position;

            long bytes = 0;
            for (var i = 0; i < text.Length; i++)
            {
                // Checked before adding the current character, so a position that falls inside a
                // multi-byte character maps to the character after it.
                if (bytes >= position) return i;
                var ch = text[i];
                // A surrogate pair is 4 UTF-8 bytes, so each half counts 2. For example, "é" adds
                // 2 and "€" adds 3, so a caret at byte 5 after "a€b" lands on index 2.
                bytes += ch < 0x80 ? 1 : ch < 0x800 ? 2 : char.IsSurrogate(ch) ? 2 : 3;
            }
            return text.Length;
        }

        /// <summary>Splits what is being typed into the object it is read from and the property chosen so far.
        /// The word may be empty - a '.' was just typed - and is then all the children there are.</summary>
        private static bool TrySplit(string expression, out string path, out string word)
        {
            var dot = expression.LastIndexOf('.');
            path = dot < 0 ? "" : expression[..dot];
            word = dot < 0 ? expression : expression[(dot + 1)..];
            foreach (var ch in word)
                if (!char.IsLetterOrDigit(ch) && ch != '_') return false;
            return true;
        }

        private void Open(IList<string> items, long wordStart)
        {
            var root = _control.XamlRoot;
            if (root is null) return;

            var dark = _control.ActualTheme == ElementTheme.Dark;
            if (_popup.Child is Border border)
            {
                border.Background = Opaque(dark ? PopupColors.Surface : PopupColors.LightSurface,
                    "SolidBackgroundFillColorSecondaryBrush", "SolidBackgroundFillColorBaseBrush");
                border.BorderBrush = Lookup("CardStrokeColorDefaultBrush", dark ? PopupColors.Edge : PopupColors.LightEdge);
            }

            _list.ItemsSource = items;
            _list.SelectedIndex = 0;

            // The editor is in physical pixels (the window may be scaled to 125%, 150%...); the popup is
            // placed in device-independent pixels, so editor positions are divided by the rasterization
            // scale before being transformed into the root's coordinate space.
            var editor = _control.Editor;
            // A scale of 0 or less is treated as 1, so a root without a valid scale never causes a
            // division by zero.
            var scale = root.RasterizationScale is > 0 ? root.RasterizationScale : 1;
            var local = new Windows.Foundation.Point(editor.PointXFromPosition(wordStart) / scale,
                (editor.PointYFromPosition(wordStart) + editor.TextHeight(editor.LineFromPosition(wordStart))) / scale);
            var anchor = _control.TransformToVisual(null).TransformPoint(local);

            // XamlRoot is set only while the popup is closed. Once it is open, only its offsets
            // change.
            if (!_popup.IsOpen) _popup.XamlRoot = root;
            _popup.HorizontalOffset = anchor.X;
            _popup.VerticalOffset = anchor.Y;
            _popup.IsOpen = true;
        }

        private void Hide() => _popup.IsOpen = false;

        private void OnPreviewKeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (!_popup.IsOpen) return;
            switch (e.Key)
            {
                case VirtualKey.Down: Move(1); e.Handled = true; break;
                case VirtualKey.Up: Move(-1); e.Handled = true; break;
                // Enter and Tab insert the selection, and are marked handled so the editor does
                // not also insert a newline or a tab.
                case VirtualKey.Enter or VirtualKey.Tab:
                    Insert(_list.SelectedItem as string); e.Handled = true; break;
                case VirtualKey.Escape: Hide(); e.Handled = true; break;
                // These keys move the caret or delete text, so the list closes but the key still
                // reaches the editor.
                case VirtualKey.Left or VirtualKey.Right or VirtualKey.Home or VirtualKey.End
                     or VirtualKey.PageUp or VirtualKey.PageDown or VirtualKey.Delete or VirtualKey.Back:
                    Hide(); break;
                default:
                    break;
            }
        }

        private void Move(int delta)
        {
            var count = _list.Items.Count;
            if (count == 0) return;
            // Adding count before the modulo keeps the index non-negative. Up from item 0 in a
            // list of 5 gives (0 - 1 + 5) % 5 = 4, so selection wraps around.
            _list.SelectedIndex = (_list.SelectedIndex + delta + count) % count;
            _list.ScrollIntoView(_list.SelectedItem);
        }

        private void Insert(string? item)
        {
            Hide();
            if (string.IsNullOrEmpty(item)) return;

            var editor = _control.Editor;
            var position = editor.CurrentPos;
            var text = editor.GetText(editor.Length);
            if (!TryReadPlaceholder(text, CharIndex(text, editor.Length, position), out var expression)
                || !TrySplit(expression, out _, out var word)) return;

            // Replace everything after the last dot, leaving the path chosen so far in place.
            editor.SetSel(position - Encoding.UTF8.GetByteCount(word), position);
            editor.ReplaceSel(item);
            editor.GrabFocus();
        }

        /// <summary>
        /// The first resource the popup will render with that is actually opaque. Several of the system
        /// brushes - <c>SolidBackgroundFillColorSecondaryBrush</c> in particular - are partly transparent,
        /// and as background they let the text behind the popup through to it, which reads as completions
        /// overlapping the text they are completing rather than as a drop-down in front of it.
        /// </summary>
        private static Brush Opaque(Windows.UI.Color fallback, params string[] keys)
        {
            foreach (var key in keys)
                if (Application.Current.Resources.TryGetValue(key, out var value) && value is SolidColorBrush brush
                    && brush.Color.A == 255 && brush.Opacity >= 1)
                    return brush;
            return new SolidColorBrush(fallback);
        }

        private static Brush Lookup(string key, Windows.UI.Color fallback) =>
            Application.Current.Resources.TryGetValue(key, out var value) && value is Brush brush ? brush : new SolidColorBrush(fallback);

        private bool InPopup(DependencyObject? element)
        {
            for (var current = element; current is not null; current = VisualTreeHelper.GetParent(current))
                if (ReferenceEquals(current, _popup.Child) || ReferenceEquals(current, _popup)) return true;
            return false;
        }

        // ------------------------------------------------------------------ the model

        /// <summary>The document as a tree of names, rebuilt when the text changes - every keystroke while a
        /// placeholder is open would otherwise re-run every agent's schema.</summary>
        private Node Model(string text)
        {
            // The model is reused only while the text is unchanged. Clearing _modelText forces a
            // rebuild, which is how connectors arriving later are picked up.
            if (_model is not null && text == _modelText) return _model;
            var workflow = TryParse(text);
            _model = workflow is not null ? Build(workflow) : Fallback(text);
            _modelText = text;
            // The parse warning is logged only on the switch into fallback, not on every keystroke
            // while the JSON stays broken.
            if (workflow is null && !_fallback)
                App.Logger?.Log(LogLevel.Warning, _source, "Workflow JSON does not parse",
                    "Only the names found in the text are offered until it does.");
            _fallback = workflow is null;
            return _model;
        }

        /// <summary>What a placeholder looks like when the workflow text cannot be read - the initial data
        /// and any action name found elsewhere in the text. Not the authoritative model.</summary>
        private Node Fallback(string text)
        {
            var root = new Node();
            root.Child("InitialData");
            AddAgent(root.Child("Trigger"), new JObject());
            // In fallback, every quoted "Name" value in the text becomes an agent with the default
            // shape, since types and parameters cannot be read.
            foreach (Match match in NamePattern.Matches(text)) AddAgent(root.Child(match.Groups[1].Value), new JObject());
            if (_connectors is not null) root.Children["connector"] = _connectors;
            return root;
        }

        /// <summary>Assembles the names the workflow itself can start from, as agent schemas apply to it.</summary>
        private Node Build(JObject workflow)
        {
            var root = new Node();
            var data = root.Child("InitialData");
            AddJson(data, workflow["InitialData"], depth: 0);
            // Parameter sets that do not parse give null, which AddJson ignores.
            foreach (var parameterSet in ParameterSets?.Invoke() ?? []) AddJson(data, TryParse(parameterSet), 0);

            if (workflow["Trigger"] is JObject trigger)
            {
                AddAgent(root.Child("Trigger"), trigger);
                var name = trigger["Name"]?.ToString();
                // A named trigger is also offered under its own name, alongside Trigger.
                if (name is { Length: > 0 }) AddAgent(root.Child(name), trigger);
                if (IsType(trigger, "File") || IsType(trigger, "Printer"))
                    foreach (var file in new[] { "FilePath", "FileName", "FileContent" }) root.Child(file);
            }

            foreach (var agent in Actions(workflow["Actions"]).Concat(Actions(workflow["OnError"])))
            {
                var name = agent["Name"]?.ToString();
                if (name is { Length: > 0 }) AddAgent(root.Child(name), agent);
                // Loop iterator names are added at the root, not under the loop's name.
                if (IsType(agent, "Loop")) foreach (var iterator in new[] { "item", "index", "count" }) root.Child(iterator);
            }

            // Error is offered only when the workflow has at least one OnError action.
            if (workflow["OnError"] is JArray { Count: > 0 }) AddJson(root.Child("Error"), ErrorShape, 0);
            if (_connectors is not null) root.Children["connector"] = _connectors;
            return root;
        }

        /// <summary>Every action in an <c>Actions</c> array, at any depth - nested in a parameter of a
        /// <c>Condition</c>, a <c>Switch</c> or a <c>Loop</c> - because its result is just as much a
        /// response at the point where it is used.</summary>
        private static IEnumerable<JObject> Actions(JToken? token, int depth = 0)
        {
            // Anything that is not an array yields nothing. Beyond MaxDepth the walk stops
            // silently.
            if (depth > MaxDepth || token is not JArray array) yield break;
            foreach (var action in array.OfType<JObject>())
            {
                // Objects without a string Type are value containers, not executable actions: only the
                // actions nested in them are followed.
                if (action["Type"] is not { Type: JTokenType.String })
                {
                    foreach (var nested in Actions(action["Actions"], depth + 1)) yield return nested;
                    continue;
                }
                yield return action;
                if (action["Parameters"] is JObject parameters)
                    foreach (var value in parameters.Properties())
                        foreach (var nested in Actions(value.Value, depth + 1)) yield return nested;
            }
        }

        /// <summary>An agent offers the shape every agent has, the output schema of its type (or the default
        /// output), and its own parameters.</summary>
        private static void AddAgent(Node node, JObject agent)
        {
            AddJson(node, AgentShape, 0);
            AddJson(node, Schemas.For(agent["Type"]?.ToString()) ?? DefaultOutput, 0);

            // The agent's own parameters are known exactly - the workflow gave them to it.
            if (agent["Parameters"] is JObject parameters) AddJson(node.Child("Parameters"), parameters, 0);
        }

        /// <summary>A schema's leaf is a sample value - a string, a number - or a marker naming what it is.
        /// The samples are not kept; arrays are given <c>first</c>, <c>last</c>, <c>count</c> and <c>any</c>,
        /// and the names of their first element.</summary>
        private static void AddJson(Node node, JToken? token, int depth)
        {
            // A depth past MaxDepth drops the subtree, which also bounds self-similar or very deep
            // JSON.
            if (token is null || depth > MaxDepth) return;
            switch (token)
            {
                case JObject obj:
                    foreach (var prop in obj.Properties()) AddJson(node.Child(prop.Name), prop.Value, depth + 1);
                    break;
                case JArray array:
                    // Only the first element gives names to an array. An empty array offers only
                    // the access words.
                    AddArray(node, array.FirstOrDefault(), depth);
                    break;
                // Other scalar values add no children. Only the property name on the parent node
                // survives.
                case JValue { Value: string s } when s.StartsWith("array", StringComparison.OrdinalIgnoreCase):
                    // A string starting with "array" marks a repeated block of unknown shape.
                    AddArray(node, null, depth);
                    break;
            }
        }

        private static void AddArray(Node node, JToken? element, int depth)
        {
            foreach (var access in ArrayAccess) node.Child(access);
            // A scalar or missing element gets only the access words, with no nested names.
            if (element is not JObject) return;
            AddJson(node.Child("first"), element, depth + 1);
            AddJson(node.Child("last"), element, depth + 1);
            // The element's names are also added on the array node itself, so a property can be
            // reached without first or last.
            AddJson(node, element, depth + 1);
        }

        private static Node? Find(Node root, string path)
        {
            var node = root;
            if (path.Length == 0) return node;
            foreach (var name in path.Split('.'))
                if (!node.Children.TryGetValue(name.Trim(), out node!)) return null;
            return node;
        }

        private static bool IsType(JObject agent, string type) =>
            string.Equals(agent["Type"]?.ToString(), type, StringComparison.OrdinalIgnoreCase);

        /// <summary>What every agent has, whatever its type.</summary>
        private static readonly JObject AgentShape = new()
        {
            ["Name"] = "string",
            ["Type"] = "string",
            ["Version"] = "string",
            ["Status"] = new JObject
            {
                ["State"] = "Running | Completed | Failed | Cancelled | Skipped | Idle | Warning",
                ["StartTime"] = "DateTime", ["EndTime"] = "DateTime",
                ["Warnings"] = new JArray(), ["Errors"] = new JArray(), ["RetryCount"] = "int",
            },
        };

        /// <summary>For a type with no schema of its own there is nothing to read - show what every agent says:
        /// <c>Response</c> with its documented <c>Results</c>, and <c>Meta</c>.</summary>
        private static readonly JObject DefaultOutput = new()
        {
            ["Response"] = new JObject { ["Results"] = new JArray(), ["SuccessCount"] = "int", ["ErrorCount"] = "int" },
            ["Meta"] = new JObject(),
        };

        private static readonly JObject ErrorShape = new()
        {
            ["Message"] = "string",
            ["Errors"] = new JArray { "string" },
            ["Source"] = "Action | Trigger",
            ["Action"] = "string",
            ["ActionType"] = "string",
            ["Workflow"] = "string",
            ["InstanceId"] = "string",
            ["Time"] = "yyyy-MM-dd HH:mm:ss (local)",
            ["TimeUtc"] = "ISO 8601",
            ["Machine"] = "string",
            ["FileName"] = "string | null",
            ["FilePath"] = "string | null",
        };

        /// <summary>Reads the saved connectors so that their names are offered under <c>connector</c>; the
        /// model is rebuilt once they are in.</summary>
        private async Task LoadConnectorsAsync()
        {
            try
            {
                var repository = ConnectorService.Instance.Repository;
                await repository.InitializeAsync();
                var connectors = new Node();
                foreach (var connector in await repository.GetAllAsync())
                {
                    // Connectors without a name cannot be addressed and are skipped.
                    if (string.IsNullOrWhiteSpace(connector.Name)) continue;
                    var obj = JObject.FromObject(connector);
                    // Parsing ExtraJson as an object lets its keys be suggested. Text that does
                    // not parse becomes an empty object.
                    obj["ExtraJson"] = TryParse(connector.ExtraJson) ?? new JObject();
                    AddJson(connectors.Child(connector.Name), obj, 0);
                }
                // Connectors replace the tree as a whole and invalidate the cached model, so the
                // next keystroke rebuilds it.
                _connectors = connectors; _modelText = null;
            }
            catch (Exception ex) { App.Logger?.Log(LogLevel.Debug, "Editor", "Completion: connectors could not be read", ex.ToString()); }
        }

        private static readonly Regex NamePattern = new("\"Name\"\\s*:\\s*\"([^\"]+)\"", RegexOptions.Compiled);

        private static JObject? TryParse(string? json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            try { return JObject.Parse(json); }
            catch { return null; }
        }

        /// <summary>
        /// The agent schemas, read from the compiled agents themselves - every type that is an agent, can
        /// describe its output and has a parameterless constructor. The names the workflow can offer are
        /// therefore not written down here a second time: adding an output to an agent is all it takes for
        /// it to be suggested.
        ///
        /// An agent's <c>Definition</c> is filled in first when it is empty, because some agents build
        /// their schema from it.
        /// </summary>
        internal static class Schemas
        {
            private static IReadOnlyDictionary<string, JObject>? _byType;

            /// <summary>Every agent that declares one, keyed by its agent type.</summary>
            public static IReadOnlyDictionary<string, JObject> All => _byType ??= Load();

            /// <summary>The schema of one agent type, or <see langword="null"/> for a type with none.</summary>
            public static JObject? For(string? agentType)
            {
                if (string.IsNullOrWhiteSpace(agentType)) return null;
                // Load runs lazily, on first use.
                _byType ??= Load();
                return _byType.TryGetValue(agentType, out var schema) ? schema : null;
            }

            private static Dictionary<string, JObject> Load()
            {
                var byType = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
                foreach (var type in AgentTypes())
                {
                    // Only concrete agents that declare a schema and can be built without
                    // arguments are instantiated.
                    if (type.IsAbstract || !typeof(global::CYBEVO.Plugins.IAgent).IsAssignableFrom(type)
                        || !typeof(global::CYBEVO.Plugins.IHasSchema).IsAssignableFrom(type)
                        || type.GetConstructor(Type.EmptyTypes) is null) continue;

                    try
                    {
                        var agent = (global::CYBEVO.Plugins.IAgent) Activator.CreateInstance(type)!;

                        // Give an agent that reads its schema from Definition an empty one of that type.
                        var definition = type.GetProperty("Definition");
                        if (definition is { CanWrite: true } && definition.GetValue(agent) is null)
                            definition.SetValue(agent, Activator.CreateInstance(definition.PropertyType));

                        // A later type reporting the same AgentType, ignoring case, replaces an
                        // earlier one.
                        byType[agent.AgentType] = ((global::CYBEVO.Plugins.IHasSchema) agent).OutputSchema;
                    }
                    catch { /* a schema that cannot be built is simply not offered */ }
                }
                return byType;
            }

            private static IEnumerable<Type> AgentTypes()
            {
                try { return typeof(global::CYBEVO.Plugins.IAgent).Assembly.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { return ex.Types.Where(type => type is not null)!; }
            }
        }

        private static class PopupColors
        {
            public static readonly Windows.UI.Color Surface = Windows.UI.Color.FromArgb(255, 43, 43, 43);
            public static readonly Windows.UI.Color Edge = Windows.UI.Color.FromArgb(255, 70, 70, 70);
            public static readonly Windows.UI.Color LightSurface = Windows.UI.Color.FromArgb(255, 249, 249, 249);
            public static readonly Windows.UI.Color LightEdge = Windows.UI.Color.FromArgb(255, 214, 214, 214);
        }
    }
}

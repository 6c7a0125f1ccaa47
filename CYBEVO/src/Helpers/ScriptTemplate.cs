using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Plugins.Triggers;

namespace CYBEVO.Helpers
{
    // Turns a workflow into an editable script template. InitialData and each action's Parameters
    // become a field tree, with one branch per action. Build writes the selected fields back as a
    // script wrapped in the workflow's markers: either one JSON block, or one "path=value" line per
    // value.
    public static class ScriptTemplate
    {
        /// <summary>
        /// A path line may only start with a letter or underscore, so an action name that fails
        /// this cannot head a shorthand line.
        /// </summary>
        private static readonly Regex HeadPattern = new(@"^[A-Za-z_][\w\-]*$", RegexOptions.Compiled);
        /// <summary>
        /// A segment allows letters, digits, underscore and hyphen only; a dot or space in a key
        /// would split or break the path.
        /// </summary>
        private static readonly Regex SegmentPattern = new(@"^[\w\-]+$", RegexOptions.Compiled);

        // Separates the keys of a field path (KeyOf).
        private const char KeySeparator = '\x1F';

        // Longest string shown inline in the tree before it is cut off.
        private const int PreviewChars = 60;

        /// <summary>
        /// The key that Build matches against the selected set, so the same joining must be used
        /// when the selection is recorded.
        /// </summary>
        public static string KeyOf(IEnumerable<string> path) => string.Join(KeySeparator, path);

        /// <summary>
        /// Builds the pickable tree: one InitialData branch if it has values, then one branch per
        /// enabled, named action.
        /// </summary>
        public static List<ScriptField> Fields(JObject workflow)
        {
            var fields = new List<ScriptField>();

            if (Property(workflow, "InitialData") is JObject initial && initial.HasValues)
            {
                // InitialData is one branch (Path is InitialData, and Build omits the prefix again).
                // An object with values inside it becomes a nested branch.
                var root = new ScriptField { Label = "InitialData", Path = new[] { "InitialData" } };
                AddChildren(root, initial);
                fields.Add(root);
            }

            // Shared across all nesting levels so a name seen twice, in any case, yields one
            // action field only; the later duplicate is dropped but its nested actions are still
            // walked.
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (Property(workflow, "Actions") is JArray actions)
            {
                AddActions(fields, actions, names);
            }

            return fields;
        }

        // Builds the script for the selected leaves: InitialData, plus one "Parameters" wrap per
        // action. It returns "" when nothing is selected. With json true the result is the indented
        // JSON block; otherwise it is one line per value path.
        public static string Build(JObject workflow, IEnumerable<ScriptField> fields, ISet<string> selected, bool json)
        {
            var initial = new JObject();
            var actions = new JObject();
            // Only leaves are matched, so selecting a branch key alone adds nothing.
            foreach (var field in fields.SelectMany(f => f.Values()).Where(f => selected.Contains(f.Key)))
            {
                if (field.Path[0] == "InitialData")
                {
                    // Drops the "InitialData" head so the value sits directly under the
                    // InitialData object.
                    SetPath(initial, field.Path[1..], field.Value);
                }
                else
                {
                    // Action paths are ["Actions", name, ...]; index 1 is the action name and the
                    // rest is the path inside Parameters.
                    var action = field.Path[1];
                    if (actions[action] is not JObject parameters)
                    {
                        actions[action] = parameters = new JObject();
                    }

                    SetPath(parameters, field.Path[2..], field.Value);
                }
            }

            if (!initial.HasValues && !actions.HasValues)
            {
                return "";
            }

            // Wrapped in the workflow's own markers.
            var (start, end) = Markers(workflow);
            return json ? JsonScript(initial, actions, start, end) : ShorthandScript(initial, actions, start, end);
        }

        // The markers the workflow's own trigger uses. ScriptBlocks resolves them, falling back to
        // its default.
        public static (string Start, string End) Markers(JObject workflow)
        {
            var parameters = Property(Property(workflow, "Trigger") as JObject, "Parameters") as JObject;
            return ScriptBlocks.Markers(Property(parameters, "ScriptStart")?.Value<string>(), Property(parameters, "ScriptEnd")?.Value<string>());
        }

        // The workflow's trigger type as stored. It is empty when the workflow has no trigger.
        public static string TriggerType(JObject workflow) =>
            Property(Property(workflow, "Trigger") as JObject, "Type")?.Value<string>() ?? "";

        // One field per action. Disabled actions are skipped. The nested actions of an "if" (Do/Else),
        // a "loop" (Do) and a "parallel" (Branches/Actions) are listed as actions of their own.
        private static void AddActions(List<ScriptField> fields, JArray actions, HashSet<string> names)
        {
            foreach (var obj in actions.OfType<JObject>())
            {
                if (Property(obj, "Enabled") is JValue { Type: JTokenType.Boolean } enabled && !enabled.Value<bool>())
                {
                    continue;
                }

                var type = Property(obj, "Type")?.Value<string>() ?? "";
                var parameters = Property(obj, "Parameters") as JObject;
                var nested = NestedActionKeys(type);

                var key = Property(obj, "Name")?.Value<string>()?.Trim();
                // Names are trimmed before the duplicate check, so " A" and "a" count as the same
                // action.
                if (!string.IsNullOrEmpty(key) && names.Add(key) && parameters is not null)
                {
                    var field = new ScriptField { Label = key, Detail = type, Path = new[] { "Actions", key } };
                    AddChildren(field, parameters, nested);
                    // An action without parameters of its own is left out.
                    if (field.Children.Count > 0)
                    {
                        fields.Add(field);
                    }
                }

                // Nested actions are walked even when the parent itself is skipped for a missing
                // or duplicate name.
                foreach (var name in nested)
                {
                    if (Property(parameters, name) is JArray nestedActions)
                    {
                        AddActions(fields, nestedActions, names);
                    }
                }

                // A parallel's Branches is an array of objects each holding its own Actions, so it
                // needs this extra level besides the plain key walk.
                if (type.Equals("parallel", StringComparison.OrdinalIgnoreCase)
                    && Property(parameters, "Branches") is JArray branches)
                {
                    foreach (var branch in branches.OfType<JObject>())
                    {
                        if (Property(branch, "Actions") is JArray branchActions)
                        {
                            AddActions(fields, branchActions, names);
                        }
                    }
                }
            }
        }

        // The Parameters keys that hold nested actions, so they are walked as actions of their own
        // rather than dumped into the parent's value. Unknown or custom action types have none.
        private static string[] NestedActionKeys(string type) => type.ToLowerInvariant() switch
        {
            "if" => new[] { "Do", "Else" },
            "loop" => new[] { "Do" },
            "parallel" => new[] { "Branches", "Actions" },
            _ => Array.Empty<string>()
        };

        // Builds the field tree under an object. An object with values is a branch to walk. Anything
        // else, including an array, is a leaf that carries its value.
        private static void AddChildren(ScriptField parent, JObject obj, string[]? skip = null)
        {
            foreach (var property in obj.Properties())
            {
                var name = property.Name;
                var item = property.Value;
                // Nested action keys are left out here because AddActions lists them as actions of
                // their own.
                if (skip?.Contains(name, StringComparer.OrdinalIgnoreCase) == true)
                {
                    continue;
                }

                var path = parent.Path.Append(name).ToArray();
                // An empty object is a leaf, so it can still be selected and written as {}.
                if (item is JObject nested && nested.HasValues)
                {
                    var branch = new ScriptField { Label = name, Path = path };
                    AddChildren(branch, nested);
                    parent.Children.Add(branch);
                }
                else
                {
                    parent.Children.Add(new ScriptField { Label = name, Path = path, Value = item, Detail = Preview(item) });
                }
            }
        }

        // A one-line sample of what the field holds. Strings are shown as they are, arrays as their
        // item count, and anything else as its JSON form. Newlines collapse so a multi-line body fits
        // in the column.
        private static string Preview(JToken? value)
        {
            var text = value switch
            {
                JArray { Count: var n } => $"[{n}]",
                JValue { Type: JTokenType.String } v => v.Value<string>() ?? "",
                _ => value?.ToString(Formatting.None) ?? ""
            };

            text = text.Replace("\r", " ").Replace("\n", " ");
            // Cut at 60 characters plus an ellipsis, e.g. a 75-character string shows its first
            // 60.
            return text.Length > PreviewChars ? text[..PreviewChars] + "…" : text;
        }

        // One indented JSON block with InitialData and each action's Parameters.
        private static string JsonScript(JObject initial, JObject actions, string start, string end)
        {
            var script = new JObject();
            if (initial.HasValues)
            {
                script["InitialData"] = initial;
            }

            if (actions.HasValues)
            {
                var wrapped = new JObject();
                foreach (var action in actions.Properties())
                {
                    wrapped[action.Name] = new JObject { ["Parameters"] = action.Value };
                }

                script["Actions"] = wrapped;
            }

            // Markers sit on the same line as the block, separated by single spaces.
            return $"{start} {script.ToString(Formatting.Indented)} {end}";
        }

        // One "path=value" line per value, each wrapped in the markers.
        private static string ShorthandScript(JObject initial, JObject actions, string start, string end)
        {
            var (textStart, textEnd) = ScriptBlocks.TextMarkers();
            var lines = new List<string>();

            void Line(string path, string value) => lines.Add($"{start} {path}={value} {end}");
            void Emit(string path, JToken value) => EmitValue(path, value, Line, textStart, textEnd);

            if (initial.HasValues)
            {
                Emit("InitialData", initial);
            }

            foreach (var action in actions.Properties())
            {
                var name = action.Name;
                var parameters = (JObject)action.Value;
                // InitialData and newAction would read back as something other than an action
                // name, so they also take the JSON form.
                if (!HeadPattern.IsMatch(name) || Is(name, "InitialData") || Is(name, "newAction"))
                {
                    // A name that cannot head a path line is written as a compact JSON block of its own.
                    var block = new JObject
                    {
                        ["Actions"] = new JObject { [name] = new JObject { ["Parameters"] = parameters } }
                    };
                    lines.Add($"{start} {block.ToString(Formatting.None)} {end}");
                }
                else if (!parameters.Properties().All(p => IsSegment(p.Name)))
                {
                    Line(name + ".Parameters", parameters.ToString(Formatting.None));
                }
                else
                {
                    foreach (var parameter in parameters.Properties())
                    {
                        // These keys would otherwise be read as action settings rather than
                        // parameters, so the ".Parameters" level is written out.
                        var reserved = Is(parameter.Name, "Type") || Is(parameter.Name, "Parameters") || Is(parameter.Name, "Parameter");
                        Emit(name + (reserved ? ".Parameters" : "") + "." + parameter.Name, parameter.Value);
                    }
                }
            }

            return string.Join(Environment.NewLine, lines);
        }

        // Writes a value as path lines. An object with path-safe keys, or an array of objects, is
        // spelled out one level deeper; arrays are numbered from 1. Anything else becomes one line.
        private static void EmitValue(string path, JToken value, Action<string, string> line, string textStart, string textEnd)
        {
            switch (value)
            {
                // An empty object falls through to the default case and is written as {}.
                case JObject obj when obj.HasValues && obj.Properties().All(p => IsSegment(p.Name)):
                    foreach (var property in obj.Properties())
                    {
                        EmitValue(path + "." + property.Name, property.Value, line, textStart, textEnd);
                    }
                    break;

                // Arrays of plain values stay one JSON line; only all-object arrays are numbered,
                // e.g. path.1, path.2.
                case JArray { Count: > 0 } array when array.All(item => item is JObject):
                    for (var i = 0; i < array.Count; i++)
                    {
                        EmitValue($"{path}.{i + 1}", array[i], line, textStart, textEnd);
                    }
                    break;

                case JValue { Type: JTokenType.String } text:
                    line(path, Text(text.Value<string>() ?? "", textStart, textEnd));
                    break;

                case JValue { Type: JTokenType.Null or JTokenType.Undefined }:
                    line(path, "");
                    break;

                default:
                    line(path, value.ToString(Formatting.None));
                    break;
            }
        }

        // Wraps a string in the text markers when it would not read back as written: multi-line,
        // padded, already starting with the marker, or parseable as JSON.
        private static string Text(string value, string textStart, string textEnd)
        {
            var multiline = value.Contains('\n') || value.Contains('\r');
            // Plain text is written bare only when reading it back yields the same string.
            if (!(multiline || value != value.Trim() || value.StartsWith(textStart, StringComparison.Ordinal) || ReadsAsJson(value)))
            {
                return value;
            }

            if (!multiline)
            {
                return textStart + value + textEnd;
            }

            // Line endings are made "\n" and the markers go on their own lines.
            return $"{textStart}\n{value.Replace("\r\n", "\n")}\n{textEnd}";
        }

        private static bool ReadsAsJson(string value)
        {
            var trimmed = value.Trim();
            // Only text starting with {, [ or " is tried, so a bare number or true stays
            // unwrapped.
            if (trimmed.Length < 2 || trimmed[0] != '{' && trimmed[0] != '[' && trimmed[0] != '"')
            {
                return false;
            }

            try
            {
                JToken.Parse(trimmed);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        // A key becomes a path segment only when it is identifier-like and not all digits.
        private static bool IsSegment(string key) => SegmentPattern.IsMatch(key) && !key.All(char.IsAsciiDigit);

        private static void SetPath(JObject target, string[] path, JToken value)
        {
            // A non-object value on the way is replaced by a new object, so a later deeper path
            // wins over an earlier leaf.
            for (var i = 0; i < path.Length - 1; i++)
            {
                if (target[path[i]] is not JObject next)
                {
                    target[path[i]] = next = new JObject();
                }

                target = next;
            }

            // Cloned so the built script never shares tokens with the workflow.
            target[path[^1]] = value.DeepClone();
        }

        private static JToken? Property(JObject? obj, string name) =>
            obj?.Property(name, StringComparison.OrdinalIgnoreCase)?.Value;

        private static bool Is(string left, string right) => left.Equals(right, StringComparison.OrdinalIgnoreCase);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Plugins;
using CYBEVO.Views;

namespace CYBEVO.Services
{
    /// <summary>
    /// Workflow change history, built on the saved vault: the old and the new JSON are compared
    /// after every save, and every difference in plain reading is written to the log
    /// (kind Change) - new, deleted, renamed, a changed value per property, a switched-off/on
    /// action, a changed action order. A save made by an AI agent is marked on the line itself.
    /// </summary>
    public static class WorkflowChangeLog
    {
        /// <summary>
        /// These titles are written as log entries of kind Change, one per create, edit or delete.
        /// </summary>
        public const string CreatedTitle = "Workflow created";
        public const string ChangedTitle = "Workflow changed";
        public const string DeletedTitle = "Workflow deleted";

        private const int MaxChanges = 40;    // per save, to keep noisy bulk edits readable
        private const int MaxValueLength = 80;

        public static void Created(WorkflowEntity workflow)
        {
            Write(workflow.Name, CreatedTitle, Via(workflow) + Outline(Parse(workflow.JsonDefinition)));
        }

        public static void Changed(WorkflowEntity before, WorkflowEntity after)
        {
            // Only the new name labels the entry, so a rename appears under the new name and the
            // "Renamed" line keeps the old one.
            var changes = Describe(before.Name, before.JsonDefinition, after.Name, after.JsonDefinition);
            if (changes.Count == 0)
            {
                return;   // a save that changed nothing readable isn't history
            }

            Write(after.Name, ChangedTitle, Via(after) + string.Join("; ", changes));
        }

        public static void Deleted(WorkflowEntity before)
        {
            // the title already says what it deleted; keep a line + the whole last definition as detail
            Write(before.Name, DeletedTitle, Outline(Parse(before.JsonDefinition)) + "\n\n" + before.JsonDefinition);
        }

        private static void Write(string name, string title, string message)
        {
            App.Logger?.Log(LogLevel.Change, string.IsNullOrWhiteSpace(name) ? "Workflow" : name, title, message);
        }

        // A save made by an AI agent carries "(AI agent)" at the end of LastModifiedBy.
        private static string Via(WorkflowEntity workflow) =>
            (workflow.LastModifiedBy?.EndsWith("(AI agent)", StringComparison.Ordinal) ?? false) ? "Saved by an AI agent. " : "";

        /// <summary>What a created or deleted workflow consisted of, in the same reading as the change lines.</summary>
        private static string Outline(JObject workflow)
        {
            if (workflow == null) return "";
            var names = Actions(workflow).Keys.ToList();
            var trigger = workflow["Trigger"]?["Type"]?.ToString();
            var triggerPart = string.IsNullOrEmpty(trigger) ? "" : $"Trigger {trigger}, ";
            return $"{triggerPart}{names.Count} action{(names.Count == 1 ? "" : "s")}{(names.Count > 0 ? ": " + string.Join(", ", names.Take(MaxChanges)) + (names.Count > MaxChanges ? ", …" : "") : "")}";
        }

        /// <summary>
        /// Plain-text diff of two workflow revisions (JSON text), field by field.
        ///
        /// Actions are matched by NAME, not by their position in the file: rebuilding the file always
        /// re-serializes it from memory, which changes property order inside an action and would
        /// otherwise read as "everything changed" on every save.
        /// </summary>
        public static List<string> Describe(string oldName, string oldJson, string newName, string newJson)
        {
            var changes = new List<string>();

            if ((oldName ?? "") != (newName ?? ""))
            {
                changes.Add($"Renamed: \"{oldName}\" → \"{newName}\"");
            }

            var oldDoc = Parse(oldJson);
            var newDoc = Parse(newJson);
            if (oldDoc == null || newDoc == null)
            {
                // When either side does not parse, only a text comparison is possible, and any
                // difference is reported as a single line.
                if ((oldJson ?? "") != (newJson ?? "")) changes.Add("Definition changed");
                return changes;
            }

            // Top-level properties one by one (name, trigger, actions and error handling are handled apart).
            var skip = new HashSet<string>(StringComparer.Ordinal) { "Name", "Trigger", "Actions", "OnError" };
            // Keys lists each property name that appears in either revision, so added and removed
            // top-level properties show with "(none)" on one side.
            foreach (var key in Keys(oldDoc, newDoc).Where(k => !skip.Contains(k)))
            {
                Diff(oldDoc[key], newDoc[key], key, changes);
            }

            // Trigger: type change, or a changed property
            var ot = oldDoc["Trigger"];
            var nt = newDoc["Trigger"];
            if (ot?["Type"]?.ToString() != nt?["Type"]?.ToString())
            {
                // When the type differs, only the type change is reported, because the other
                // properties of a different trigger type do not compare in a useful way.
                changes.Add($"Trigger: {ot?["Type"] ?? (JToken)"(none)"} → {nt?["Type"] ?? (JToken)"(none)"}");
            }
            else
            {
                Diff(Own(ot), Own(nt), "Trigger", changes);
            }

            // Actions matched by their Name.
            var oldActions = Actions(oldDoc);
            var newActions = Actions(newDoc);

            // Names identify actions. A renamed action therefore shows up as one removed and one
            // added, not as a rename.
            foreach (var (name, action) in newActions.Where(n => !oldActions.ContainsKey(n.Key)))
            {
                changes.Add($"Action added: {name} ({action["Type"]})");
            }
            foreach (var (name, action) in oldActions.Where(o => !newActions.ContainsKey(o.Key)))
            {
                changes.Add($"Action removed: {name} ({action["Type"]})");
            }

            foreach (var (name, newAction) in newActions)
            {
                if (!oldActions.TryGetValue(name, out var oldAction)) continue;

                // A missing or non-boolean Enabled counts as on, so adding an explicit true to an
                // action does not produce a switch line.
                var oldOn = oldAction["Enabled"]?.Type != JTokenType.Boolean || (bool)oldAction["Enabled"];
                var newOn = newAction["Enabled"]?.Type != JTokenType.Boolean || (bool)newAction["Enabled"];
                if (oldOn != newOn)
                {
                    changes.Add($"{name}: switched {(newOn ? "on" : "off")}");
                }

                // Nested actions are reduced to their names first, so a change inside a group is
                // reported once, under the nested action's own name, and not again under its
                // parent.
                var oldProps = Own(oldAction);
                var newProps = Own(newAction);
                (oldProps as JObject)?.Remove("Enabled");
                (newProps as JObject)?.Remove("Enabled");
                Diff(oldProps, newProps, name, changes);
            }

            // The actions present in both revisions, compared in file order.
            var oldOrder = oldActions.Keys.Where(newActions.ContainsKey).ToList();
            var newOrder = newActions.Keys.Where(oldActions.ContainsKey).ToList();
            if (!oldOrder.SequenceEqual(newOrder))
            {
                changes.Add("Order of the actions changed");
            }

            // For example, 45 lines are cut to the first 40 followed by "… and 5 more". Lines
            // beyond the cap are lost, not just hidden.
            if (changes.Count > MaxChanges)
            {
                var more = changes.Count - MaxChanges;
                changes.RemoveRange(MaxChanges, more);
                changes.Add($"… and {more} more");
            }

            return changes;
        }

        private static JObject Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            try { return JObject.Parse(json); } catch (JsonException) { return null; }
        }

        private static IEnumerable<string> Keys(JObject a, JObject b) =>
            a.Properties().Select(p => p.Name).Concat(b.Properties().Select(p => p.Name)).Distinct();

        /// <summary>Every action in a definition, top-level and nested (group bodies), by Name,
        /// in their order in the file (for the reorder line). The trigger is not searched.</summary>
        private static Dictionary<string, JObject> Actions(JObject workflow)
        {
            var found = new Dictionary<string, JObject>(StringComparer.Ordinal);
            Walk(workflow, true, ref found);
            return found;
        }

        private static bool IsAction(JObject obj) =>
            obj["Type"]?.Type == JTokenType.String && obj["Name"]?.Type == JTokenType.String;

        /// <summary>An action without the properties of the actions nested inside it (a group body).</summary>
        private static JToken Own(JToken action)
        {
            if (action == null) return null;
            var clone = action.DeepClone();
            if (clone is not JContainer container) return clone;
            foreach (var nested in container.Descendants().OfType<JObject>().Where(IsAction).ToList())
            {
                nested.Replace(new JValue(nested["Name"].ToString()));
            }
            return clone;
        }

        /// <summary>Walks two JSON values and appends one line per difference, with the dotted path.</summary>
        private static void Diff(JToken a, JToken b, string path, List<string> changes)
        {
            // Diff stops adding lines once the list is over the cap, which bounds the work on very
            // large edits; the overflow is trimmed at the end of Describe.
            if (JToken.DeepEquals(a, b) || changes.Count > MaxChanges) return;

            if (a is JObject oa && b is JObject ob)
            {
                foreach (var key in Keys(oa, ob))
                {
                    Diff(oa[key], ob[key], path + "." + key, changes);
                }
                return;
            }

            // Equally long arrays of objects or arrays are diffed per offset,
            // anything else stays one line below.
            if (a is JArray aa && b is JArray ba && aa.Count == ba.Count
                && aa.All(t => t is JObject or JArray))
            {
                for (var i = 0; i < aa.Count; i++)
                {
                    Diff(aa[i], ba[i], $"{path}[{i}]", changes);
                }
                return;
            }

            // Masking depends on the last path segment with any index removed. For example,
            // "Http.Headers.ApiKey" is checked as "ApiKey" and "List[3]" as "List".
            changes.Add($"{path}: {Show(a, LogRedactor.IsSecretKey(path[(path.LastIndexOfAny(['.', '[']) + 1)..].TrimEnd(']')))} → {Show(b, LogRedactor.IsSecretKey(path[(path.LastIndexOfAny(['.', '[']) + 1)..].TrimEnd(']')))}");
        }

        private static string Show(JToken value, bool secret)
        {
            if (value == null || value.Type == JTokenType.Undefined) return "(none)";
            // A secret value is masked only when it is non-empty and non-null, so clearing or
            // first setting a secret still shows that one side was empty.
            if (secret && value.Type != JTokenType.Null && value.ToString().Length > 0) return "***";

            var text = value switch
            {
                JObject o => $"{{{o.Count} values}}",
                JArray arr => arr.All(t => t is JValue) ? arr.ToString(Formatting.None) : $"[{arr.Count} items]",
                JValue { Type: JTokenType.String } v => JsonConvert.ToString(v.ToString()),
                _ => value.ToString(Formatting.None),
            };
            // For example, a 100-character value is shown as its first 80 characters followed by
            // "…".
            return text.Length <= MaxValueLength ? text : text[..MaxValueLength] + "…";
        }

        private static void Walk(JToken token, bool isRoot, ref Dictionary<string, JObject> found)
        {
            switch (token)
            {
                case JObject obj:
                    // the root object itself is never an action, and its Trigger is not searched
                    if (!isRoot && IsAction(obj) && obj["Name"].ToString() is { Length: > 0 } key)
                    {
                        // TryAdd keeps the first action with a given name in file order, so a
                        // later duplicate name is ignored by the diff.
                        found.TryAdd(key, obj);
                    }
                    foreach (var p in obj.Properties())
                    {
                        if (!isRoot || p.Name != "Trigger")
                        {
                            Walk(p.Value, false, ref found);
                        }
                    }
                    break;
                case JArray arr:
                    foreach (var t in arr)
                    {
                        Walk(t, false, ref found);
                    }
                    break;
            }
        }
    }
}

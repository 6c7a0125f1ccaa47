/*
 * Runs a list of nested actions once per item. The items come from a resolved string, which may be
 * a count, a JSON array, a .json or .csv file, multi-line CSV text, Range(start,end) or a single
 * value. ExecuteAsync resolves that string and turns it into JObject items with ParseItems. For
 * each item it sets the item, index and count loop variables on the shared context, then runs
 * every enabled Do action through ActionFactory and ActionExecutor. Failed nested results count as
 * item errors up to the BreakOnErrors limit, and a context stop request ends the loop. The nested
 * results, counts and stop reason become the response stored on the context.
 */
using System.Collections.Concurrent;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using CYBEVO.Services;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Actions;
using CYBEVO.Views;
using Microsoft.UI.Windowing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Dynamic;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Props of a Loop action, deserialized from the workflow JSON; the schema properties describe
    /// them and the shape of the result ExecuteAsync builds.
    /// </summary>
    public class LoopActionDefinition : IHasSchema
    {
        // Items direkt als Property im Props-Objekt
        public string Items { get; set; } = "";
        // Do-Actions direkt als Property im Props-Objekt
        public List<ActionJson> Do { get; set; } = new();
        public int? MaxLoopCount { get; set; }   // optionales Limit
        public int? BreakOnErrors { get; set; }   // optional: nach n Fehlern abbrechen
        public int? DelayMs { get; set; }          // optional: Pause zwischen Items

        public JObject InputSchema => JObject.FromObject(new
        {
            Items = "string (array | csv | Range(start,end) | file path)",
            Do = "array<actions>",
            MaxLoopCount = "optional int",
            BreakOnErrors = "optional int",
            DelayMs = "optional int (ms)"
        });

        /// <summary>
        /// Current describes the Response object ExecuteAsync assigns, and Meta describes its Meta
        /// object.
        /// </summary>
        public JObject OutputSchema => JObject.FromObject(new
        {
            Current = new
            {
                Results = "array<object>",
                ExecutedCount = "int",
                ErrorCount = "int",
                StopReason = "string",
            },
            Meta = new
            {
                StartTime = "DateTime",
                EndTime = "DateTime",
                ElapsedMs = "double",
                Version = "string",
            },
            Result = new
            {
                Status = "Running | Completed | Failed | Cancelled",
                Errors = "array<string>",
                Results = "array<string>"
            }
        });
    }

    public sealed class LoopAction
        : BaseAction<LoopActionDefinition>, IHasSchema, INestedActions
    {
        public override string AgentType => "Loop";
        public override string Version => "1.0.3";

        public JObject InputSchema => Definition.InputSchema;
        public JObject OutputSchema => Definition.OutputSchema;

        /// <summary>
        /// Exposes the Do list unfiltered, disabled entries included; only execution skips disabled
        /// actions.
        /// </summary>
        public IEnumerable<ActionJson> NestedActions => Definition.Do;

        public override async Task<AgentResult> ExecuteAsync(
            WorkflowDefinition wf,
            WorkflowContext ctx,
            CancellationToken ct = default)
        {
            var start = DateTime.UtcNow;

            var def = Definition;

            // Resolving Items only reads the context; nothing is written before the loop starts.
            var resolver = HeroVariableResolverV2.For(
                ctx,
                new ResolverCallContext(AgentType, Name, wf.Name));

            var result = CreateResult(JObject.FromObject(def));
            var s = result.Status;
            s.State = "Running";
            s.StartTime = start;

            // Items auflösen
            App.Logger?.Log(LogLevel.Info, $"{wf.Name}.{Name}", $"Loop",$"OriginalItems: {def.Items}");
            var itemsExpr = await resolver.ResolveStringAsync(def.Items, ct);
            App.Logger?.Log(LogLevel.Info, $"{wf.Name}.{Name}", $"Loop", $"ResolvedItems: {itemsExpr}");
            var items = ParseItems(itemsExpr);
            App.Logger?.Log(LogLevel.Debug, $"{wf.Name}.{Name}", $"Loop", $"ParsedItemsCount: {items.Count}");

            // A MaxLoopCount of 0 or less runs no item, and a value above the item count has no
            // effect.
            var limit = def.MaxLoopCount ?? items.Count;       // optionales Limit
            // With no limit any number of errors is tolerated; a value of 0 or 1 stops at the
            // first failing item because the check runs after the increment.
            var maxErrors = def.BreakOnErrors ?? int.MaxValue; // Fehlerpuffer
            var errors = 0;
            var stopReason = "Completed";
            var responses = new JArray();

            // ThrowIfCancellationRequested sits outside the try, so cancellation leaves the method
            // instead of being counted as an item error.
            for (int i = 0; i < items.Count && i < limit; i++)
            {
                ct.ThrowIfCancellationRequested();

                // --- 1. Loop-Variablen im Kontext setzen ---------------------
                ctx.SetLoopVar("item", items[i]);
                ctx.SetLoopVar("index", i);
                // count is the full parsed item count, even when MaxLoopCount ends the loop
                // earlier.
                ctx.SetLoopVar("count", items.Count);

                try
                {
                    // --- 2. ActionJson -> IAction ------------------------------
                    foreach (var actionJson in def.Do.Where(a => a.IsEnabled))
                    {
                        var action = ActionFactory.Create(actionJson,ctx);

                        // --- 3. AgentResult pro Action holen -------------------
                        var nestedResult = await ActionExecutor.ExecuteNestedAsync(action,ctx, wf, ct);
                        responses.Add(nestedResult.ToJObject());

                        // --- 4. Fehlerstatus --------------------------------------
                        if (nestedResult.Status.State == "Failed")
                        {
                            // Throwing skips the remaining Do actions for this item and moves on
                            // to the next item. The failed result was already added to responses
                            // above.
                            throw new InvalidOperationException(
                                $"Item {i + 1}, {action.Name ?? action.AgentType}: " +
                                (nestedResult.Status.Errors.Count > 0
                                    ? string.Join("; ", nestedResult.Status.Errors)
                                    : "failed"));
                        }

                        // Leaves only the inner foreach; the check after the catch records
                        // StopWorkflow and ends the outer loop.
                        if (ctx.StopRequested)
                            break;
                    }
                }
                catch (Exception ex)
                {
                    errors++;
                    s.Errors.Add(ex.Message);

                    // Errors below the limit leave State at Running, so the action still ends
                    // Completed, with the messages in Status.Errors.
                    if (errors >= maxErrors)
                    {
                        stopReason = "BreakOnErrors";
                        s.State = "Failed";
                        break;
                    }
                }

                if (ctx.StopRequested)
                {
                    stopReason = "StopWorkflow";
                    break;
                }

                // Optionale Pause
                if (def.DelayMs.HasValue)
                {
                    // The pause also follows the last item and failed items; a cancelled token
                    // makes the delay throw out of the method.
                    await Task.Delay(def.DelayMs.Value, ct);
                }
            }

            ctx.ClearLoopVars();

            if (s.State == "Running")
                s.State = "Completed";

            s.MarkEnd();
            // ExecutedCount counts nested action results, not items. For example, 3 items with 2
            // enabled actions and no failure give 6.
            result.Response = new JObject
            {
                ["Results"] = responses,
                ["ExecutedCount"] = responses.Count,
                ["ErrorCount"] = errors,
                ["StopReason"] = stopReason
            };
            result.Meta = new JObject()
            {
                ["StartTime"] = start,
                ["EndTime"] = s.EndTime,
                ["ElapsedMs"] = s.EndTime == null ? 0 : (s.EndTime.Value - start).TotalMilliseconds,
                ["Version"] = Version
            };
            ctx.SetAgentOutput(this, result);
            return result;
        }

        // ------------------------------------------------------------------
        // Hilfsparser
        // ------------------------------------------------------------------

        private List<JObject> ParseItems(string input)
        {
            // The checks below are tried in order and the first match wins. For instance
            // "Range(1,3)" contains a comma but is one line, so it passes the CSV step and reaches
            // ParseRange.
            input = input?.Trim() ?? "";

            // 1) Nur eine Zahl
            if (int.TryParse(input, out int n) && n > 0)
                return Enumerable.Range(1, n).Select(i => new JObject { ["value"] = i }).ToList();

            // 2) Leer
            if (string.IsNullOrWhiteSpace(input))
                return new List<JObject>();

            // 3) JSON-Array
            if (input.StartsWith("[") && input.EndsWith("]"))
            {
                // Objects are kept as they are; scalars such as 5 become { value: 5 }. A malformed
                // array falls through to the later steps.
                try { return JArray.Parse(input).Select(x => (x as JObject) ?? new JObject { ["value"] = x }).ToList(); }
                catch { /* ignore, falls fehlerhaft */ }
            }

            // 4) Dateipfad (JSON, CSV, TXT)
            if (File.Exists(input))
            {
                // Only .json and .csv files are read. Other existing files, or a .json file that
                // holds no array, fall through and usually end as one item holding the path.
                var ext = Path.GetExtension(input).ToLowerInvariant();
                var txt = File.ReadAllText(input).Trim();

                if (ext == ".json")
                {
                    var arr = JToken.Parse(txt) as JArray;
                    if (arr != null) return arr.Select(x => (x as JObject) ?? new JObject { ["value"] = x }).ToList();
                }
                if (ext == ".csv")
                {
                    return ConvertCsvToJson(File.ReadAllLines(input));
                }
            }
            // 5) CSV ohne Datei (z.B. ein String "a,b,c")
            if (input.Contains(",") || input.Contains(";"))
            {
                var lines = input.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // A single line like "a,b,c" is not split and becomes one item with that whole
                // text.
                if (lines.Length > 1)
                    return ConvertCsvToJson(lines);
            }

            // 6) Range(x,y)
            var range = ParseRange(input);
            if (range != null)
                return range.Select(v => new JObject { ["value"] = v }).ToList();

            // 7) Fallback: einzeln
            return new List<JObject> { new JObject { ["value"] = input } };
        }

        private List<JObject> ConvertCsvToJson(IEnumerable<string> lines)
        {
            var list = new List<JObject>();
            var data = lines.ToList();
            if (!data.Any()) return list;

            // A semicolon anywhere in the first line selects ';' for every line.
            var sep = data[0].Contains(";") ? ';' : ',';
            var header = data[0].Split(sep);
            // The first line counts as a header only when none of its cells parses as an integer.
            // "name,age" then "Bob,3" gives { name: "Bob", age: "3" }, while "1,2" then "3,4"
            // gives col0/col1 objects for both lines.
            var hasHeader = header.All(h => !int.TryParse(h, out _)); // kein int → vermutlich header
            for (int i = hasHeader ? 1 : 0; i < data.Count; i++)
            {
                var parts = data[i].Split(sep);
                var obj = new JObject();
                for (int j = 0; j < parts.Length; j++)
                {
                    // Cells beyond the header width get colN keys. A repeated header name keeps
                    // the later column's value, and every value stays a trimmed string.
                    var key = hasHeader && j < header.Length ? header[j] : $"col{j}";
                    obj[key.Trim()] = parts[j].Trim();
                }
                list.Add(obj);
            }
            return list;
        }

        private List<string> ParseRange(string expr)
        {
            if (!expr.StartsWith("Range(", StringComparison.OrdinalIgnoreCase)) return null;
            // The final character is dropped without checking that it is ')'.
            var inner = expr.Substring(6, expr.Length - 7);
            var parts = inner.Split(',');
            if (parts.Length == 2 &&
                int.TryParse(parts[0], out int start) &&
                int.TryParse(parts[1], out int end))
            {
                // "Range(2,5)" gives the strings "2" to "5"; int.TryParse accepts spaces around
                // the numbers. An end one below the start gives no items, and a lower end makes
                // the count negative, which Enumerable.Range rejects with an exception.
                return Enumerable.Range(start, end - start + 1).Select(v => v.ToString()).ToList();
            }
            return null;
        }

    }
}

/*
 * Provides the tools that McpServer lists and calls, each pairing a name, a description for the
 * model, an argument schema built by Schema, a handler, and a flag that marks tools which write,
 * run or start things. Handlers read their arguments from a JObject, throw McpToolException for
 * anything the caller got wrong, and return a JToken. All access to the workflow store and editor
 * tabs goes through OnUiAsync onto the UI dispatcher. A workflow JSON is checked by Load before
 * anything is stored, and every save over an existing workflow goes through SaveOverAsync, which
 * restores the entity when the store rejects the update. Run results and log lines pass through
 * Redact and LogLines before they leave.
 */
using Microsoft.UI.Dispatching;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Helpers;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Views;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace CYBEVO.Services.Mcp;

/// <summary>The tools of the CYBEVO MCP server.</summary>
[SupportedOSPlatform("windows10.0.19041.0")]
public static class CybevoTools
{
    /// <summary>When this CYBEVO instance started: <c>get_logs</c> tells its own entries apart by it.</summary>
    private static readonly DateTime SessionStart = Process.GetCurrentProcess().StartTime.ToUniversalTime();

    /// <summary>JSON property names whose values may not leave the server (words that signal a connection credential).</summary>
    private static readonly string[] SecretWords =
        ["password", "passwort", "secret", "token", "apikey", "api_key", "clientsecret"];

    /// <summary>
    /// The last argument of each entry is the Changes flag; McpServer turns it into the
    /// readOnlyHint and destructiveHint annotations. tools/list reports the tools in this order,
    /// and tools/call finds one by its exact, case-sensitive name.
    /// </summary>
    public static IReadOnlyList<McpTool> All { get; } =
    [
        new("list_workflows",
            """Lists the saved workflows: id, name, trigger type, whether the trigger is running, and the last run.""",
            Schema(new()), async (_, _) =>
            {
                // The workflow list is read inside OnUiAsync, like every other access to
                // Store().Workflows in this class, so it is enumerated on the dispatcher thread
                // rather than on the thread that carries the request.
                return await OnUiAsync(() => Task.FromResult<JToken?>(new JArray(Store().Workflows.Select(w => new JObject
                {
                    ["id"] = w.Profile.ID,
                    ["name"] = w.Profile.Name,
                    ["trigger"] = w.TriggerType,
                    ["running"] = w.IsRunning,
                    ["lastRun"] = w.LastRunText
                }))));
            }, false),
        new("get_workflow",
            """Returns a saved workflow with its full JSON definition.""",
            Schema(new() { ["workflow"] = WorkflowArg }, "workflow"), async (args, _) =>
            {
                // Find throws inside the UI work. OnUiAsync passes the exception on through its
                // task, so an unknown or ambiguous workflow ends as a tool error, not a crash.
                return await OnUiAsync(() =>
                {
                    var item = Find(args);
                    // The definition goes through ParseOrText. A stored text that parses comes
                    // back as nested JSON, and one that does not comes back as a plain string
                    // instead of failing the tool.
                    return Task.FromResult<JToken?>(new JObject
                    {
                        ["id"] = item.Profile.ID,
                        ["name"] = item.Profile.Name,
                        ["running"] = item.IsRunning,
                        ["lastModified"] = item.Profile.LastModifiedAt,
                        ["json"] = ParseOrText(item.Profile.JsonDefinition)
                    });
                });
            }, false),
        new("validate_workflow",
            """Checks a workflow JSON without saving or running it: JSON syntax, known trigger and action types, parameters, duplicate names. Returns ok or the error.""",
            Schema(new() { ["json"] = JsonArg }, "json"), (args, _) =>
            {
                // Load throws on a syntax error or on anything the loader rejects, so reaching the
                // next line means both accepted it. Nothing is stored and the UI thread is not
                // needed.
                Load(JsonText(args));
                return Task.FromResult<JToken?>("ok");
            }, false),
        new("save_workflow",
            """Saves a workflow JSON: without id as a new workflow, with id over an existing one. Its Name becomes the workflow's name. Saving sets the running state to the JSON's Autostart, like saving in the app. If the workflow is open in an editor tab in CYBEVO, the tab shows the saved version; refused only while that tab has unsaved changes of the user.""",
            Schema(new()
            {
                ["json"] = JsonArg,
                ["id"] = new JObject { ["type"] = "integer", ["description"] = "Id of the workflow to replace; omit to create a new one." }
            }, "json"), (args, _) =>
            {
                // JsonText accepts the definition either as a JSON string or as an object, and
                // serialises an object to indented text.
                var json = JsonText(args);
                // Parsing and loading before anything touches the UI thread or the database means
                // a JSON that CYBEVO could not load is refused with nothing written.
                Load(json);       // never save what CYBEVO would refuse to load
                // Only a JSON integer counts as an id. When 'id' is absent or of any other type,
                // the code below takes the branch that creates a new workflow.
                var id = args["id"] is { Type: JTokenType.Integer } ? (int?)args["id"] : null;
                // The handler returns the OnUiAsync task directly. Everything inside, including
                // the database writes, runs on the dispatcher thread.
                return OnUiAsync(async () =>
                {
                    var store = Store();
                    // A null Db means the store has not finished loading, so there is nowhere to
                    // write yet.
                    var db = store.Db ?? throw new McpToolException("CYBEVO is still loading its workflows; try again in a moment.");
                    // A non-null ReadOnlyReason blocks every write, and its text goes back to the
                    // caller unchanged.
                    if (DBService.ReadOnlyReason is { } reason) throw new McpToolException(reason);
                    // This label is written to CreatedBy and LastModifiedBy: the Windows user name
                    // followed by " (AI agent)". SaveOverAsync builds the same text for updates.
                    var user = $"{Environment.UserName} (AI agent)";

                    WorkflowItemViewModel? saved;
                    if (id is { } existingId)
                    {
                        // The id must belong to a workflow already in the store's list; an unknown
                        // id is refused instead of being created.
                        var current = store.Workflows.FirstOrDefault(w => w.Profile.ID == existingId)
                            ?? throw new McpToolException($"No workflow with id {existingId}.");
                        saved = await SaveOverAsync(current, json);
                    }
                    else
                    {
                        // The new entity takes its name from the JSON's Name, or "New workflow"
                        // when there is none. Its Target is the current Windows user, and both
                        // timestamps are the same UTC moment.
                        var profile = new WorkflowEntity
                        {
                            Name = WorkflowJsonName.Read(json) ?? "New workflow",
                            Target = Environment.UserName,
                            JsonDefinition = json,
                            LastModifiedBy = user,
                            LastModifiedAt = DateTime.UtcNow,
                            CreatedBy = user,
                            CreatedAt = DateTime.UtcNow
                        };
                        (var result, saved) = await store.AddWorkflowAsync(profile, db);
                        // A failed add is reported with the store's own message. No entity has
                        // been kept in memory to restore.
                        if (!result.Success) throw new McpToolException(result.Message);
                    }

                    // Saved turns a null result into a text reply, because the save itself has
                    // already succeeded at this point.
                    return Saved(saved);
                });
            }, true),
        new("edit_workflow",
            """Changes parts of a saved workflow without sending all of it: the better way for small edits (turn an action on or off, change a parameter, remove, add or move an action). Applies 'changes' in order, checks the result like validate_workflow and saves it like save_workflow. Each change is one of: {"op":"set","action":"<action name>","path":"Enabled","value":true} (path is dot-separated, e.g. "Parameters.To"; without action it starts at the workflow, e.g. "Trigger.Parameters.Filter"; value null removes the property), {"op":"remove","action":"<name>"}, {"op":"add","value":{<action>},"after":"<name>"} (or "before"; neither = at the end of Actions), {"op":"move","action":"<name>","after":"<name>"} (or "before"). Actions are found by Name, nested ones too. Comments in the workflow JSON are not kept.""",
            Schema(new()
            {
                ["workflow"] = WorkflowArg,
                ["changes"] = new JObject
                {
                    ["type"] = "array",
                    ["description"] = "The changes, applied in order.",
                    ["items"] = new JObject { ["type"] = "object" }
                }
            }, "workflow", "changes"), (args, _) =>
            {
                // 'changes' must be a non-empty array. This is checked before any work is queued
                // on the UI thread.
                var changes = args["changes"] as JArray;
                if (changes is null || changes.Count == 0) throw new McpToolException("'changes' is missing: give a list of changes (see the tool description).");

                return OnUiAsync(async () =>
                {
                    // The workflow is found and parsed on the UI thread. A null stored definition
                    // is treated as "{}", so edits then build the workflow up from an empty
                    // object.
                    var item = Find(args);
                    JObject root;
                    try { root = JObject.Parse(item.Profile.JsonDefinition ?? "{}"); }
                    catch (JsonException e) { throw new McpToolException($"The saved workflow is not valid JSON, so it cannot be edited in parts; use save_workflow. {e.Message}"); }

                    // All changes are applied in order to one in-memory tree. The first failure
                    // throws before anything is saved, so a partial set is never stored. The error
                    // names the change by its 1-based position and its compact JSON, e.g. "Change
                    // 2 ({...}): No action named 'X'...".
                    for (var i = 0; i < changes.Count; i++)
                    {
                        try { Apply(root, changes[i] as JObject ?? throw new McpToolException("each change must be an object.")); }
                        catch (McpToolException e)
                        {
                            throw new McpToolException($"Change {i + 1} ({changes[i].ToString(Formatting.None)}): {e.Message} Nothing was saved.");
                        }
                    }

                    // Serialising the tree writes the workflow anew, so the formatting and
                    // comments of the stored text are not kept.
                    var json = root.ToString(Formatting.Indented);
                    // The edited result gets the same check as validate_workflow before
                    // SaveOverAsync writes it.
                    Load(json); // refuses a result that would not load
                    return Saved(await SaveOverAsync(item, json));
                });
            }, true),
        new("run_workflow",
            """Runs a workflow's actions once, right now, as if its trigger had fired (like the Run button in the editor), and waits for the result: state, error, each action's result and the log lines of the run. Give either 'workflow' (a saved one) or 'json' (an unsaved definition, to test before saving). The actions run for real: mails are sent, files written, documents printed.""",
            Schema(new()
            {
                ["workflow"] = WorkflowArg,
                ["json"] = JsonArg,
                ["parameters"] = new JObject { ["type"] = "object", ["description"] = "Merged over the workflow's InitialData, available as {{InitialData.key}}." },
                ["timeoutSeconds"] = new JObject { ["type"] = "integer", ["description"] = "Cancel the run after this many seconds. Default 300, at most 3600." }
            }), async (args, ct) =>
            {
                WorkflowDefinition def;
                // When 'json' is present and not null it wins, even if 'workflow' is given too; a
                // saved workflow is only looked up without it.
                if (args["json"] is { Type: not JTokenType.Null })
                {
                    def = Load(JsonText(args));
                }
                else if (args["workflow"] is not null)
                {
                    // Only the name and the stored JSON are read on the UI thread. Loading and
                    // running happen off it.
                    var (name, json) = await OnUiAsync(() =>
                    {
                        var item = Find(args);
                        return Task.FromResult<(string, string)>((item.Profile.Name, item.Profile.JsonDefinition));
                    });
                    def = Load(json);
                    // The saved name wins over the Name in the JSON.
                    if (!string.IsNullOrWhiteSpace(name)) def.Name = name;
                }
                else throw new McpToolException("Give 'workflow' (id or name) or 'json'.");

                // 'parameters' counts only when it is an object; any other type is ignored as if
                // it were absent.
                var parameters = args["parameters"] as JObject;
                // The timeout is clamped to 1 to 3600 seconds. For example, 0 becomes 1, 5000
                // becomes 3600, and an absent or non-integer value gives 300.
                var seconds = Math.Clamp(args["timeoutSeconds"] is { Type: JTokenType.Integer } ? (int)args["timeoutSeconds"]! : 300, 1, 3600);
                var timeout = TimeSpan.FromSeconds(seconds);

                // The linked source cancels when the client cancels the request or when the
                // timeout runs out, whichever comes first.
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                cts.CancelAfter(timeout);
                // This start time filters the log lines of the run and gives the elapsed time when
                // there is no result.
                var since = DateTime.UtcNow;
                WorkflowResult? result = null;
                string? error = null;
                var engine = Store().Engine;
                App.Logger?.Log(LogLevel.Info, def.Name, "MCP", "Run started by an AI agent.");
                try
                {
                    // Task.Run moves the engine off the calling thread. Passing cts.Token to
                    // Task.Run as well means a token already cancelled skips the run.
                    result = await Task.Run(() => engine.RunOnceAsync(def, parameters, cts.Token), cts.Token);
                }
                catch (OperationCanceledException) when (!ct.IsCancellationRequested)
                {
                    // Reached only on the timeout, because the filter lets a client cancellation
                    // propagate, and McpServer rethrows that one. result stays null, so the reply
                    // says "Cancelled" with this error.
                    error = $"Cancelled after {seconds} s (timeoutSeconds).";
                }

                // The seconds come from the result or, after a timeout, from the wall clock since
                // 'since', rounded to two decimals.
                var resultLines = new JObject
                {
                    ["workflow"] = def.Name,
                    ["state"] = result?.State.ToString() ?? "Cancelled",
                    ["error"] = result?.Error ?? error,
                    ["seconds"] = Math.Round(result?.ElapsedSeconds ?? (DateTime.UtcNow - since).TotalSeconds, 2)
                };
                // Trigger data is cut by LogJson.Trim and then redacted: string properties with
                // secret-signalling names show as *** and schema properties are dropped.
                if (result?.Trigger is not null) resultLines["trigger"] = Redact(LogJson.Trim(result.Trigger.ToJObject(), 2000));
                // Without a result, after a timeout, there is no 'actions' entry at all.
                if (result is not null) resultLines["actions"] = new JArray(result.Actions.Select(a => Redact(LogJson.Trim(a.ToJObject(), 2000))));
                // Only the in-memory log of this session is searched. The filter keeps entries
                // from the run's start on, whose source is the workflow or one of its actions, and
                // drops Trace. At most 200 lines are kept.
                resultLines["log"] = LogLines(App.Logger?.GetAllLogs().Where(l => l.Timestamp >= since && IsFrom(l.Source, def.Name) && l.Level != LogLevel.Trace).Take(200) ?? []);
                return resultLines;
            }, true),
        new("set_workflow_running",
            """Starts or stops a saved workflow's trigger (File, Time, …), like the Start/Stop button. The choice is kept after a restart of CYBEVO.""",
            Schema(new()
            {
                ["workflow"] = WorkflowArg,
                ["running"] = new JObject { ["type"] = "boolean", ["description"] = "true = start, false = stop." }
            }, "workflow", "running"), (args, _) =>
            {
                // 'running' must be a real JSON boolean; the string "true" is refused.
                if (args["running"] is not { Type: JTokenType.Boolean }) throw new McpToolException("'running' must be true or false.");
                var running = (bool)args["running"]!;
                return OnUiAsync<JToken?>(async () =>
                {
                    var item = Find(args);
                    // SetRunningAsync returns an error text, or null when it succeeded. The text
                    // is passed on to the caller as is.
                    if (await item.SetRunningAsync(running) is { } error)
                        throw new McpToolException(error);
                    // The start or stop is logged under the workflow's name, and the reply reports
                    // IsRunning as read after the change.
                    App.Logger?.Log(LogLevel.Info, item.Profile.Name, "MCP", running ? "Started by an AI agent." : "Stopped by an AI agent.");
                    return new JObject
                    {
                        ["id"] = item.Profile.ID,
                        ["name"] = item.Profile.Name,
                        ["running"] = item.IsRunning
                    };
                });
            }, true),
        new("get_logs",
            """Returns log entries, newest first: this CYBEVO session's and those kept in the log (earlier sessions and, in a data folder shared by several Windows users, the other users' entries, which carry 'user'). Level 'Change' is the change log: who created, changed or deleted which workflow, and what changed.""",
            Schema(new()
            {
                ["workflow"] = new JObject { ["type"] = "string", ["description"] = "Only entries of this workflow (name)." },
                ["user"] = new JObject { ["type"] = "string", ["description"] = "Only entries of this Windows user (name without domain), e.g. when another user of a shared data folder ran the workflow." },
                ["minLevel"] = new JObject { ["type"] = "string", ["enum"] = new JArray("Trace", "Debug", "Info", "Warning", "Error"), ["description"] = "Default Info." },
                ["changesOnly"] = new JObject { ["type"] = "boolean", ["description"] = "true = only the change log (level Change): created, changed and deleted workflows." },
                ["limit"] = new JObject { ["type"] = "integer", ["description"] = "Default 30, at most 1000." }
            }), (args, _) =>
            {
                // minLevel is parsed ignoring case. Absent or unknown text falls back to Info, and
                // Rank turns the level into a number for the >= test.
                var min = Rank(Enum.TryParse<LogLevel>(args["minLevel"]?.ToString(), true, out var parsed) ? parsed : LogLevel.Info);
                // The limit is clamped to 1..1000, with 30 when absent or not an integer.
                var limit = Math.Clamp(args["limit"] is { Type: JTokenType.Integer } ? (int)args["limit"]! : 30, 1, 1000);
                var changesOnly = args["changesOnly"] is { Type: JTokenType.Boolean } && (bool)args["changesOnly"]!;
                var workflow = args["workflow"]?.ToString();
                var user = args["user"]?.ToString();
                // All active filters must hold at once. Level Change falls into Rank's default of
                // 2, so it passes the Info default but not a minLevel of Warning or Error, even
                // with changesOnly.
                bool Match(LogEntry l) => Rank(l.Level) >= min
                    && (!changesOnly || l.Level == LogLevel.Change)
                    && (string.IsNullOrEmpty(workflow) || IsFrom(l.Source, workflow))
                    && (string.IsNullOrEmpty(user) || l.User.Equals(user, StringComparison.OrdinalIgnoreCase));
                // The current session's entries come from the in-memory logger, with an empty list
                // when there is no logger.
                var current = (App.Logger?.GetAllLogs() ?? Array.Empty<LogEntry>()).Where(Match);
                // Stored entries of the current user written since this process started are
                // skipped, because the in-memory list above already holds them. Other users'
                // entries from that time, and all older ones, are kept.
                var written = App.LogStore?.Search(limit, l => Match(l) && !(l.Timestamp >= SessionStart && IsMine(l))) ?? [];
                // Both sources are merged, sorted newest first and cut to the limit. Each source
                // may contribute up to the limit before the cut.
                return Task.FromResult<JToken?>(LogLines(current.Concat(written).OrderByDescending(l => l.Timestamp).Take(limit)));
            }, false),
        new("list_action_types",
            """Lists the trigger and action types a workflow can use. Without 'types': each type with the names of its parameters. With 'types': those types in full, with each parameter's description, defaults and output; ask for the ones you are going to use.""",
            Schema(new()
            {
                ["types"] = new JObject { ["type"] = "string", ["description"] = "Comma-separated type names, e.g. \"File, SMTP\"; \"all\" for every type in full." }
            }), (args, _) =>
            {
                // Forces WorkflowLoader's static constructor to have run before
                // AgentFactory.Registered is read below.
                RuntimeHelpers.RunClassConstructor(typeof(WorkflowLoader).TypeHandle);
                // "File, SMTP" becomes the set {File, SMTP}, matched ignoring case. Empty or
                // absent text gives an empty set, which selects the short listing of every type.
                var wanted = (args["types"]?.ToString() ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToHashSet(StringComparer.OrdinalIgnoreCase);
                var all = wanted.Contains("all");
                var registered = AgentFactory.Registered.OrderBy(r => r.Key).ToList();
                // Only the first unknown name is reported. When "all" is among the names, the
                // other names are not checked.
                if (wanted.Count > 0 && !all && wanted.FirstOrDefault(w => !registered.Any(r => r.Key.Equals(w, StringComparison.OrdinalIgnoreCase))) is { } unknown)
                    throw new McpToolException($"Unknown type '{unknown}'. Call list_action_types without 'types' for the names.");

                var triggers = new JArray();
                var actions = new JArray();
                // In the short listing every registered type appears with its parameter names.
                // With names given, only those types appear, in full.
                foreach (var (name, type) in registered)
                {
                    var full = all || wanted.Contains(name);
                    if (wanted.Count > 0 && !full) continue;
                    var item = new JObject { ["type"] = name };
                    try
                    {
                        // An instance is built with empty parameters only to read its schema. When
                        // building it throws, the type is still listed, with a note instead of
                        // parameters, and the rest of the listing goes on.
                        var agent = AgentFactory.Create(type, null, null, new JObject());
                        if (full)
                        {
                            // The Definition property, read by reflection, supplies the default
                            // values. Its schema properties are removed because they appear
                            // separately as 'parameters' and 'output'.
                            if (type.GetProperty("Definition")?.GetValue(agent) is { } defaults)
                            {
                                var fields = JObject.FromObject(defaults);
                                fields.Remove(nameof(IHasSchema.InputSchema));
                                fields.Remove(nameof(IHasSchema.OutputSchema));
                                item["defaults"] = fields;
                            }
                            if (agent is IHasSchema complete)
                            {
                                item["parameters"] = complete.InputSchema;
                                item["output"] = complete.OutputSchema;
                            }
                        }
                        else
                        {
                            // A type without IHasSchema is listed with an empty parameter list.
                            item["parameters"] = agent is IHasSchema schema
                                ? new JArray(schema.InputSchema.Properties().Select(p => p.Name))
                                : new JArray();
                        }
                    }
                    catch (Exception ex)
                    {
                        item["note"] = "Parameters unavailable: " + ex.Message;
                    }
                    (typeof(ITrigger).IsAssignableFrom(type) ? triggers : actions).Add(item);
                }
                var listing = new JObject { ["triggers"] = triggers, ["actions"] = actions };
                // The hint to ask for details is added only to the short listing.
                if (wanted.Count == 0)
                    listing["next"] = "Call list_action_types with 'types' for the details of the types you use.";
                listing["documentation"] = "https://docs.example/cybevo/en/";
                return Task.FromResult<JToken?>(listing);
            }, false),
        new("get_templates",
            """The workflow templates CYBEVO offers under New (from the CYBEVO template server). Without 'id': id, name, description and category of each. With 'id': that template's complete, commented workflow JSON.""",
            Schema(new()
            {
                ["id"] = new JObject { ["type"] = "string", ["description"] = "Template id (or exact name) whose JSON to return." }
            }), async (args, ct) =>
            {
                IReadOnlyList<WorkflowTemplatesEntity> templates;
                // A failure to get the templates comes as InvalidOperationException and is turned
                // into a tool error that points to list_action_types.
                try { templates = await WorkflowTemplates.GetAsync(false, ct); }
                catch (InvalidOperationException ex)
                {
                    throw new McpToolException(ex.Message + " Without the server there are no templates; list_action_types still describes every trigger and action.");
                }
                var key = args["id"]?.ToString().Trim() ?? "";
                if (key.Length > 0)
                {
                    // The key is tried as an id first and then as an exact name, both ignoring
                    // case.
                    var template = templates.FirstOrDefault(t => t.Id.Equals(key, StringComparison.OrdinalIgnoreCase))
                        ?? templates.FirstOrDefault(t => t.Name.Equals(key, StringComparison.OrdinalIgnoreCase))
                        ?? throw new McpToolException($"No template '{key}'. Call get_templates without 'id' for the list.");
                    return new JObject
                    {
                        ["id"] = template.Id,
                        ["name"] = template.Name,
                        ["description"] = template.Description,
                        ["category"] = template.Category,
                        ["json"] = template.Json
                    };
                }
                // The list leaves out each template's JSON; only a request with 'id' returns it.
                var overview = new JArray();
                foreach (var t in templates)
                    overview.Add(new JObject { ["id"] = t.Id, ["name"] = t.Name, ["description"] = t.Description, ["category"] = t.Category });
                return overview;
            }, false),
        new("list_connectors",
            """Lists the connectors a workflow can use with {{connector.<Name>.<Field>}}: name, provider, auth type, status, base URL and the reference to use. 'shared' = shared by the owner of a shared data folder with its other users (a user's own connector of the same name wins). Never returns keys, passwords or tokens; connectors are created by the user on the Connectors page.""",
            Schema(new()), async (_, _) =>
            {
                var repository = ConnectorService.Instance.Repository;
                // The repository is initialised before it is read.
                await repository.InitializeAsync();
                // Only the listed fields are copied, so the connectors' stored keys and secrets
                // never reach the reply.
                return new JArray((await repository.GetAllAsync()).Select(c => (JObject)new()
                {
                    // In the interpolated reference each doubled brace becomes one literal brace.
                    // For example, a connector named Mail with default field Url gives
                    // "{{connector.Mail.Url}}".
                    ["name"] = c.Name,
                    ["provider"] = c.Provider,
                    ["authType"] = c.AuthType.ToString(),
                    ["status"] = c.GetStatus().ToString(),
                    ["baseUrl"] = c.BaseUrl,
                    ["shared"] = c.Shared,
                    ["reference"] = $"{{{{connector.{c.Name}.{c.DefaultReferenceField}}}}}"
                }));
            }, false),
        new("take_screenshot",
            """Takes a screenshot of the CYBEVO main window as it looks right now (the open view, editor tab, open dialogs), to see what the user sees. Only the CYBEVO window, never the rest of the screen. Fails while the window is minimized or hidden in the notification area.""",
            Schema(new()), (_, _) => OnUiAsync<JToken?>(async () =>
                {
                    // The capture runs inside OnUiAsync, so it happens on the UI thread.
                    AppScreenshot.Shot shot;
                    // A window that cannot be captured surfaces as InvalidOperationException and
                    // is turned into a tool error with the same text.
                    try { shot = await AppScreenshot.CaptureMainWindowAsync(); }
                    catch (InvalidOperationException e) { throw new McpToolException(e.Message); }
                    App.Logger?.Log(LogLevel.Info, "MCP", "Screenshot", "Screenshot of the CYBEVO window taken by an AI agent.");
                    // ToolImage.Create wraps the PNG bytes under its marker, and
                    // McpServer.CallToolAsync turns that into an image content block next to the
                    // caption.
                    return ToolImage.Create(shot.Png, "image/png", $"CYBEVO main window, {shot.Width}x{shot.Height} pixels.");
                }), false)
    ];

    /// <summary>The app's workflow store.</summary>
    private static WorkflowStore Store() => WorkflowStore.Instance;

    /// <summary>Finds a saved workflow by 'workflow' (id or name).</summary>
    private static WorkflowItemViewModel Find(JObject args)
    {
        // The key is trimmed. Absent, null or blank values all end in the "missing" error.
        var key = args["workflow"]?.ToString().Trim() ?? "";
        if (key.Length == 0) throw new McpToolException("'workflow' is missing: give its id or name (see list_workflows).");

        var items = Store().Workflows;
        // A numeric key is tried as an id first. When no workflow has that id, it falls through to
        // the name search, so a workflow named "42" is still found when id 42 does not exist.
        if (int.TryParse(key, out var id))
            if (items.FirstOrDefault(w => w.Profile.ID == id) is { } byId) return byId;

        // Names must match exactly, ignoring case. Two or more matches are refused with their ids,
        // so the caller can pick one.
        var byName = items.Where(w => w.Profile.Name.Equals(key, StringComparison.OrdinalIgnoreCase)).ToList();
        return byName.Count switch
        {
            1 => byName[0],
            0 => throw new McpToolException($"No workflow '{key}'. Use list_workflows for the ids and names."),
            _ => throw new McpToolException($"Several workflows are named '{key}' (ids {string.Join(", ", byName.Select(w => w.Profile.ID))}); use the id.")
        };
    }

    /// <summary>The workflow JSON as text, whether the argument arrived as a string or as an object.</summary>
    private static string JsonText(JObject args) => args["json"] switch
    {
        null or { Type: JTokenType.Null } => throw new McpToolException("'json' is missing."),
        { Type: JTokenType.String } j => j.ToString(),
        var j => j.ToString(Formatting.Indented)
    };

    /// <summary>Checks a workflow JSON and loads it as CYBEVO does; errors become tool errors.</summary>
    private static WorkflowDefinition Load(string json)
    {
        // The text is parsed once on its own, only to get a precise error position for the
        // message; the loader below does the real loading.
        try { JObject.Parse(json); }
        catch (JsonReaderException e)
        {
            string hint;
            // For one-line JSON, such as a compact object sent as a string, the hint shows the
            // text from 40 characters before the error to 20 after it. For example, an error at
            // position 100 shows json[60..120].
            if (e.LinePosition > 0 && e.LineNumber == 1 && e.LinePosition <= json.Length)
            {
                var start = Math.Max(0, e.LinePosition - 40);
                hint = " Near: …" + json[start..Math.Min(json.Length, e.LinePosition + 20)] + "…";
            }
            else if (e.LineNumber > 0)
            {
                // For multi-line JSON the whole line named by the 1-based LineNumber is shown,
                // trimmed. A line number beyond the text gives no hint.
                var lines = json.Split('\n');
                hint = e.LineNumber <= lines.Length ? $" Line {e.LineNumber}: {lines[e.LineNumber - 1].Trim()}" : "";
            }
            else hint = "";
            throw new McpToolException($"Invalid JSON: {e.Message}{hint} (For a small change, use edit_workflow instead of sending the whole JSON.)");
        }
        catch (JsonException e) { throw new McpToolException("Invalid JSON: " + e.Message); }

        // The loader checks what the parse cannot: trigger and action types, parameters and
        // duplicate names. A missing message becomes "unknown error".
        if (!WorkflowLoader.TryLoadFromJson(json, out var definition, out var message) || definition is null)
            throw new McpToolException("The workflow cannot be loaded: " + (message ?? "unknown error"));
        return definition;
    }

    /// <summary>The workflow JSON as data when it is JSON, otherwise as text.</summary>
    private static JToken? ParseOrText(string json)
    {
        // Any parse failure returns the raw text instead of throwing.
        try { return JToken.Parse(json); }
        catch (JsonException) { return json; }
    }

    /// <summary>Removes what reading tools must not reveal: property names that signal a secret and their values, JSON Schemas.</summary>
    private static JToken? Redact(JToken? token)
    {
        // The properties are copied to a list first, because removing them while walking the
        // descendants would disturb the walk. Schema properties are removed whatever their value.
        // A non-empty string whose name contains a secret word in any case, e.g. "SmtpPassword" or
        // "AccessToken", becomes ***. Numbers and empty strings are left as they are.
        if (token is JContainer c)
            foreach (var property in c.DescendantsAndSelf().OfType<JProperty>().ToList())
                if (property.Name is "InputSchema" or "OutputSchema") property.Remove();
                else if (property.Value.Type == JTokenType.String && SecretWords.Any(w => property.Name.Contains(w, StringComparison.OrdinalIgnoreCase)) && property.Value.ToString().Length > 0)
                    property.Value = "***";
        return token;
    }

    /// <summary>Saves a workflow JSON over a saved workflow; refuses while its editor tab has unsaved changes.</summary>
    private static async Task<WorkflowItemViewModel?> SaveOverAsync(WorkflowItemViewModel item, string json)
    {
        var store = Store();
        // Same guards as the create path of save_workflow: the store must be loaded and not
        // read-only.
        var db = store.Db ?? throw new McpToolException("CYBEVO is still loading its workflows; try again in a moment.");
        if (DBService.ReadOnlyReason is { } reason) throw new McpToolException(reason);
        var id = item.Profile.ID;
        // Only an open editor tab with unsaved changes blocks the save; a tab without changes is
        // updated after the save below.
        var editor = WorkflowTabs.EditorFor(id);
        if (editor is not null && await editor.HasUnsavedChangesAsync())
            throw new McpToolException($"'{item.Profile.Name}' has unsaved changes in its editor tab in CYBEVO. Ask the user to save or undo them first; saving now would overwrite their work.");

        var profile = item.Profile;
        // The four fields are kept so they can be put back if the update fails, leaving the
        // in-memory entity as the store still has it.
        var before = (profile.Name, profile.JsonDefinition, profile.LastModifiedBy, profile.LastModifiedAt);
        // The JSON's Name renames the workflow. Without one, the old name stays.
        profile.Name = WorkflowJsonName.Read(json) ?? profile.Name;
        profile.JsonDefinition = json;
        profile.LastModifiedBy = $"{Environment.UserName} (AI agent)";
        profile.LastModifiedAt = DateTime.UtcNow;
        (var result, var saved) = await store.UpdateWorkflowAsync(profile, db, before.LastModifiedAt);
        // before.LastModifiedAt was passed to the update as the version being replaced. When
        // someone saved after it, the store reports a Conflict, which is explained with who saved
        // and when.
        if (!result.Success)
        {
            (profile.Name, profile.JsonDefinition, profile.LastModifiedBy, profile.LastModifiedAt) = before;
            throw new McpToolException(result.Conflict is { } c
                ? $"{c.LastModifiedBy} saved '{c.Name}' at {DBService.LocalTime(c.LastModifiedAt)}, after the version you changed. Read it again with get_workflow and apply your change to that version."
                : result.Message);
        }
        // An open editor tab for this id is switched to the saved version.
        if (saved is not null) WorkflowTabs.EditorFor(id)?.ShowSavedVersion(saved);
        return saved;
    }

    /// <summary>The result of a save as the tools return it.</summary>
    private static JToken? Saved(WorkflowItemViewModel? saved) => saved is null
        ? "Saved, but the workflow list could not be reloaded."
        : new JObject { ["saved"] = true, ["id"] = saved.Profile.ID, ["name"] = saved.Profile.Name, ["running"] = saved.IsRunning };

    /// <summary>Applies one edit_workflow change step to the JSON tree.</summary>
    private static void Apply(JObject root, JObject change)
    {
        // Op names are compared case-sensitively; "Set" is an unknown op.
        var op = change["op"]?.ToString() ?? "";
        var target = change["action"]?.ToString();

        if (op == "set")
        {
            var path = change["path"]?.ToString() ?? throw new McpToolException("'path' is missing.");
            // Without 'action' the path starts at the workflow root; with it, at the named action
            // found anywhere in the tree.
            var holder = target is null ? root : FindAction(root, target).Action;
            var keys = path.Split('.', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (keys.Length == 0) throw new McpToolException("'path' is empty.");
            // Every key but the last is walked. A missing step or one that is not an object is
            // replaced by a new empty object. For example, "Trigger.Parameters.Filter" walks
            // Trigger and then Parameters and sets Filter there.
            foreach (var key in keys[..^1])
                holder = holder[key] is JObject next ? next : (JObject)(holder[key] = new JObject());
            var value = change["value"];
            // An absent or null value removes the last key instead of writing null.
            if (value is null or { Type: JTokenType.Null }) holder.Remove(keys[^1]);
            else holder[keys[^1]] = value.DeepClone();
        }
        else if (op == "remove")
        {
            if (target is null) throw new McpToolException("'action' is missing.");
            // The action is detached from whichever array held it, nested or top-level.
            FindAction(root, target).Action.Remove();
        }
        else if (op == "add")
        {
            if (change["value"] is not JObject action) throw new McpToolException("'value' must be the new action as an object.");
            // A deep clone keeps the new action apart from the change array it came from.
            Insert(root, (JObject)action.DeepClone(), change);
        }
        else if (op == "move")
        {
            if (target is null) throw new McpToolException("'action' is missing.");
            // The action is removed before Insert, so the anchor's index is taken without it.
            // Naming the action itself as anchor then fails with "No action named", because it is
            // no longer in the tree.
            var moved = FindAction(root, target).Action;
            moved.Remove();
            Insert(root, moved, change);
        }
        else throw new McpToolException($"Unknown op '{op}'; use set, remove, add or move.");
    }

    /// <summary>Inserts an action next to the action named by 'after' or 'before', otherwise at the end of Actions.</summary>
    private static void Insert(JObject root, JObject action, JObject change)
    {
        var after = change["after"]?.ToString();
        var before = change["before"]?.ToString();
        if (after is not null || before is not null)
        {
            // When both 'after' and 'before' are given, 'after' is used.
            var (anchor, list) = FindAction(root, after ?? before!);
            // With 'before' the action takes the anchor's index; with 'after' it takes the next
            // one, in the same array as the anchor, which may be nested.
            list.Insert(list.IndexOf(anchor) + (after is null ? 0 : 1), action);
        }
        else
        {
            // A missing Actions property, or one that is not an array, is replaced by a new empty
            // array before appending.
            var actions = root["Actions"] as JArray;
            if (actions is null) root["Actions"] = actions = new JArray();
            actions.Add(action);
        }
    }

    /// <summary>Finds an action anywhere in the workflow JSON by its Name (needs a 'Type').</summary>
    private static (JObject Action, JArray List) FindAction(JObject root, string name)
    {
        // An action is any object that sits directly in an array and has a Type. Names match
        // ignoring case, so actions nested in Do, Else or Branches are found, and the trigger,
        // which sits in no array, never is.
        var matches = root.Descendants().OfType<JObject>()
            .Where(o => o.Parent is JArray && o["Type"] is not null && string.Equals(o["Name"]?.ToString(), name, StringComparison.OrdinalIgnoreCase))
            .ToList();
        // Zero matches list every action name to help the caller. Two or more are refused, because
        // the edit would be ambiguous.
        return matches.Count switch
        {
            1 => (matches[0], (JArray)matches[0].Parent!),
            0 => throw new McpToolException($"No action named '{name}'. Action names: {string.Join(", ", ActionNames(root))}."),
            _ => throw new McpToolException($"Several actions are named '{name}'.")
        };
    }

    /// <summary>
    /// Applies the same rule as FindAction but keeps every named action, for the error message.
    /// </summary>
    private static IEnumerable<string> ActionNames(JObject root) =>
        root.Descendants().OfType<JObject>()
            .Where(o => o.Parent is JArray && o["Type"] is not null && o["Name"] is not null)
            .Select(o => o["Name"]!.ToString());

    /// <summary>Maps a log level to its rank for minimum-level comparison (unknown levels count as Info).</summary>
    private static int Rank(LogLevel level) => level switch
    {
        LogLevel.Trace => 0,
        LogLevel.Debug => 1,
        LogLevel.Warning => 3,
        LogLevel.Error => 4,
        LogLevel.Critical => 5,
        _ => 2
    };

    /// <summary>Whether a log entry's source is the workflow by that name (action ids look 'name.Step1').</summary>
    private static bool IsFrom(string source, string workflow) =>
        source.Equals(workflow, StringComparison.OrdinalIgnoreCase)
        || source.StartsWith(workflow + ".", StringComparison.OrdinalIgnoreCase);

    /// <summary>Whether a log entry was written by the current Windows user.</summary>
    private static bool IsMine(LogEntry l) => l.User.Equals(LogEntry.CurrentUser, StringComparison.OrdinalIgnoreCase);

    /// <summary>Log entries as JSON lines for a tool result; long messages are cut.</summary>
    private static JArray LogLines(IEnumerable<LogEntry> entries) => new(entries.Select(l =>
    {
        // Times are shown in local time to the millisecond. A message over 2000 characters is cut;
        // for example, 2500 characters become the first 2000 followed by "… (+500 chars)".
        var line = new JObject
        {
            ["time"] = l.Timestamp.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.fff"),
            ["level"] = l.Level.ToString(),
            ["source"] = l.Source,
            ["title"] = l.Title,
            ["message"] = l.Message.Length > 2000 ? l.Message[..2000] + $"… (+{l.Message.Length - 2000} chars)" : l.Message
        };
        // 'user' is added only for entries that carry a user who is not the current one.
        if (l.User.Length > 0 && !IsMine(l)) line["user"] = l.User;
        return line;
    }));

    /// <summary>Runs work on CYBEVO's UI thread as a task of the tool; queues instead when not on it.</summary>
    private static Task<T?> OnUiAsync<T>(Func<Task<T?>> work)
    {
        // There is no dispatcher yet early in startup, so the tool is refused instead of waiting.
        var queue = App.MainDispatcher ?? throw new McpToolException("CYBEVO is still starting; try again in a moment.");
        // Already on the UI thread, the work runs directly, without being queued.
        if (queue.HasThreadAccess) return work();
        // RunContinuationsAsynchronously stops code that awaits this task from running inline
        // inside SetResult on the UI thread.
        var done = new TaskCompletionSource<T?>(TaskCreationOptions.RunContinuationsAsynchronously);
        // TryEnqueue returns false when the queue no longer accepts work, which ends as the
        // "closing" error.
        if (!queue.TryEnqueue(async () =>
        {
            // Any exception from the work, including McpToolException, reaches the awaiting tool
            // through the task.
            try { done.SetResult(await work()); }
            catch (Exception e) { done.SetException(e); }
        })) done.SetException(new McpToolException("CYBEVO is closing."));
        return done.Task;
    }

    /// <summary>Parameter schema of tools that take a saved workflow.</summary>
    private static JObject WorkflowArg => new()
    {
        ["type"] = "string",
        ["description"] = "Workflow id or exact name."
    };

    /// <summary>Parameter schema of tools that take a workflow JSON.</summary>
    private static JObject JsonArg => new()
    {
        ["type"] = new JArray("object", "string"),
        ["description"] = "The workflow definition, as a JSON object or as JSON text."
    };

    /// <summary>
    /// 'required' is written only when names are given; Schema(new()) yields an object schema with
    /// no properties and nothing required.
    /// </summary>
    private static JObject Schema(JObject properties, params string[] required)
    {
        var schema = new JObject { ["type"] = "object", ["properties"] = properties };
        if (required.Length > 0) schema["required"] = new JArray(required);
        return schema;
    }
}

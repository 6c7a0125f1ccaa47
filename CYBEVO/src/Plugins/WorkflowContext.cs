using Newtonsoft.Json;   // WICHTIG: Newtonsoft, kein System.Text.Json
using Newtonsoft.Json.Linq;
using CYBEVO.Plugins.Actions;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;

namespace CYBEVO.Plugins;

/// <summary>
/// Shared state for one run. Every dictionary and list is guarded by _lock; loop variables live in
/// a per-async-flow scope that is read before the lock.
/// </summary>
public sealed class WorkflowContext
{
    public WorkflowContext() {}
    private readonly object _lock = new();
    private readonly Dictionary<string, JToken> _globals = new (StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, JObject> _actions = new(StringComparer.OrdinalIgnoreCase);

    // Per-action option parameters supplied at runtime.
    // Keyed by action name. Read via TryGetActionParameters.
    private readonly Dictionary<string, JObject> _actionParameters = new(StringComparer.OrdinalIgnoreCase);

    List<IAction>? _runActions;

    private record MethodCall(string Name, string[] Args);

    // Logs emitted during the current execution. ToJson() serializes this flat list.
    private readonly List<JObject> _logs = new();

    private readonly Dictionary<string, JToken> _loopVars = new(StringComparer.OrdinalIgnoreCase);
    private readonly AsyncLocal<Dictionary<string, JToken>?> _loopScope = new();
    /// <summary>
    /// Loop scope is checked first, so a loop variable shadows a global of the same name for this
    /// async flow only. Lookups ignore case.
    /// </summary>
    public bool TryGetGlobal(string name, out JToken value)
    {
        var scope = _loopScope.Value;
        if (scope != null && scope.TryGetValue(name, out value!))
            return true;

        lock (_lock)
        {
            return _globals.TryGetValue(name, out value!);
        }
    }

    public bool TryGetAction(string name, out JObject value) { lock (_lock) { return _actions.TryGetValue(name, out value!); } }

    /// <summary>
    /// Returns a list built under the lock, so callers can enumerate it while other threads keep
    /// writing. Null globals are dropped.
    /// </summary>
    public IEnumerable<JToken> GetAllRoots()
    {
        lock (_lock)
        {
            return _globals.Values.Where(g => g != null)
                .Select(g => g!)
                .Concat(_actions.Values)
                .ToList();
        }
    }

    /// <summary>
    /// Returns a deep clone of the newest step's Output, so callers cannot change the stored step.
    /// Gives null when no step has been recorded.
    /// </summary>
    public JToken? LastOutput()
    {
        lock (_lock)
        {
            return _globals.TryGetValue("Actions", out var a) && a is JArray arr && arr.Count > 0
                ? arr[^1]["Output"]?.DeepClone()
                : null;
        }
    }

    /// <summary>
    /// Globals are searched before action outputs; the first match wins. The predicate runs while
    /// the lock is held.
    /// </summary>
    public JToken? FindRoot(Func<JToken, bool> match)
    {
        lock (_lock)
        {
            return _globals.Values.FirstOrDefault(match)
                ?? _actions.Values.FirstOrDefault(a => match(a));
        }
    }

    /// <summary>
    /// Merged copy built on each read: globals copied under the lock, then loop variables from this
    /// async flow written over them.
    /// </summary>
    public IReadOnlyDictionary<string, JToken> Globals
    {
        get
        {
            Dictionary<string, JToken> snapshot;
            lock (_lock) snapshot = new Dictionary<string, JToken>(_globals, StringComparer.OrdinalIgnoreCase);

            var scope = _loopScope.Value;
            if (scope != null)
                foreach (var kv in scope) snapshot[kv.Key] = kv.Value; // ← beats global in merged view

            return snapshot;
        }
    }
    public IReadOnlyDictionary<string, JObject> Actions { get { lock (_lock) return new Dictionary<string, JObject>(_actions, StringComparer.OrdinalIgnoreCase); } }

    /// <summary>All logs emitted during the current execution.</summary>
    public IReadOnlyList<JObject> Logs { get { lock (_lock) return _logs.ToList(); } }

    /// <summary>
    /// Set of option parameters for each action. Actions read via TryGetActionParameters.
    /// Each entry is merged via ActionParameterOverrides.Merge.
    /// </summary>
    public IReadOnlyDictionary<string, JObject> ActionParameters { get { lock (_lock) return new Dictionary<string, JObject>(_actionParameters, StringComparer.OrdinalIgnoreCase); } }

    /// <summary>Merge the given parameters into the stored parameters of a single action.</summary>
    public void SetActionParameters(string actionName, JObject parameters)
    {
        lock (_lock)
        {
            // First call for an action creates an empty object; later calls merge into the same
            // object instead of replacing it.
            if (!_actionParameters.TryGetValue(actionName, out var existing))
                _actionParameters[actionName] = existing = new JObject();
            CYBEVO.Plugins.Actions.ActionParameterOverrides.Merge(existing, parameters);
        }
    }

    public bool TryGetActionParameters(string actionName, out JObject parameters)
    {
        lock (_lock) return _actionParameters.TryGetValue(actionName, out parameters!);
    }

    /// <summary>
    /// Throws nothing before SetRunActions but returns null, and returns null again after
    /// ResetForExecution.
    /// </summary>
    public IReadOnlyList<IAction> RunActions
    {
        get { lock (_lock) { return _runActions!; } }
    }

    public void SetRunActions(IEnumerable<IAction> actions)
    {
        lock (_lock) { _runActions = actions.ToList(); }
    }

    public bool WaitForRun { get; set; }

    // Workflow-wide stop request. Set-once: the first stop wins.
    private string? _stopRequestedBy;
    private string? _stopReason;

    public bool StopRequested
    {
        get { lock (_lock) return _stopRequestedBy != null; }
    }

    public string? StopReason
    {
        get { lock (_lock) return _stopReason; }
    }

    public string? StopRequestedBy
    {
        get { lock (_lock) return _stopRequestedBy; }
    }

    /// <summary>
    /// Each field is set only while it is still null, so the first caller's name and reason are
    /// kept. A later call can supply a reason only if the first call passed a null one.
    /// </summary>
    public void RequestStop(string requestedBy, string reason)
    {
        lock (_lock)
        {
            if (_stopRequestedBy == null)
                _stopRequestedBy = requestedBy;
            if (_stopReason == null)
                _stopReason = reason;
        }
    }

    /// <summary>
    /// Resets execution-scoped state so the same workflow/context can run again cleanly.
    /// </summary>
    public void ResetForExecution()
    {
        lock (_lock)
        {
            // Globals other than "Actions" are kept. Loop vars and the loop scope are left
            // untouched.
            _actions.Clear();
            _actionParameters.Clear();
            _runActions = null;
            _stopRequestedBy = null;
            _stopReason = null;
            _logs.Clear();

            if (_globals.ContainsKey("Actions"))
                _globals.Remove("Actions");
        }
    }

    /// <summary>
    /// Reads and writes globals only; unlike TryGetValue, this getter ignores the loop scope.
    /// </summary>
    public JToken? this[string key]
    {
        get { lock (_lock) { return _globals.TryGetValue(key, out var v) ? v : null; } }
        set { lock (_lock) { _globals[key] = value!; } }
    }

    public bool TryGetValue(string key, out JToken value) => TryGetGlobal(key, out value);


    public void SetJson(string key, string json)
        => this[key] = JToken.Parse(json); // Parse properly

    public void SetAgentOutput(object agent, object output, bool isTrigger = false)
    {
        // Null output is dropped, so an agent that returns null records no step.
        if (output is null) return;

        // Dispatch on agent type, NOT on output type.
        switch (agent)
        {
            case ITrigger trigger:
                SetTriggerOutput(trigger, output);
                break;
            case IAction action:
                SetActionOutput(action, output);
                break;
            // Agents that are neither trigger nor action are logged and ignored.
            default:
                App.Logger?.Log(LogLevel.Warning, "Context", "SetAgentOutput", LogJson.Obj(new { UnknownAgentType = agent.GetType().Name }));
                break;
        }
    }

    // Triggers are stored under "Trigger" and their own name, and recorded as a step.
    private void SetTriggerOutput(ITrigger trigger, object output)
    {
        var name = trigger.Name ?? trigger.GetType().Name;

        // A JObject is stored as is, not copied, so later changes by the caller show up in the
        // context. Any other value must serialize to a JSON object, or FromObject throws.
        var parsed = output switch
        {
            JObject j => j,
            _ => JObject.FromObject(output)
        };

        lock (_lock)
        {
            _globals["Trigger"] = parsed;
            _globals[name] = parsed;

            // Creates the step list on first use, and also replaces it if "Actions" was
            // overwritten with a non-array value.
            if (!_globals.TryGetValue("Actions", out var a) || a is not JArray steps)
            {
                _globals["Actions"] = steps = new JArray();
            }

            steps.Add(new JObject
            {
                ["AgentType"] = "Trigger",
                ["Name"] = name,
                ["Timestamp"] = DateTime.UtcNow,
                ["Output"] = parsed
            });
        }
    }

    public void SetActionOutput(IAction action, object output)
    {
        if (output is null) return;

        // A nameless action is keyed by AgentType, so two unnamed actions of one type overwrite
        // each other here, while both are still appended as steps.
        var name = action.Name ?? action.AgentType;

        var parsed = output switch
        {
            JObject j => j,
            _ => JObject.FromObject(output)
        };

        lock (_lock)
        {
            _actions[name] = parsed;

            if (!_globals.TryGetValue("Actions", out var a) || a is not JArray steps)
            {
                _globals["Actions"] = steps = new JArray();
            }

            steps.Add(new JObject
            {
                ["AgentType"] = "Action",
                ["Name"] = name,
                ["Timestamp"] = DateTime.UtcNow,
                ["Output"] = parsed
            });
        }
    }

    // Seeds the Actions[name] lookup only, without adding a step to the Actions array.
    public void SeedActionOutput(string name, JObject output)
    {
        lock (_lock)
            _actions[name] = output;
    }

    // Adds one synthetic step {AgentType:"Seed", Output: ...} to the Actions array,
    // so LastOutput() and array-index paths can resolve it.
    public void SeedLastOutput(JObject output)
    {
        lock (_lock)
        {
            if (!_globals.TryGetValue("Actions", out var a) || a is not JArray steps)
                _globals["Actions"] = steps = new JArray();

            // Seed steps have no Name or Timestamp.
            steps.Add(new JObject
            {
                ["AgentType"] = "Seed",
                ["Output"] = output.DeepClone()
            });
        }
    }

    public T? GetActionOutput<T>(string actionName, string? propertyPath = null)
    {
        // Missing action gives default(T). A blank path converts the whole output; a path that
        // matches nothing also gives default.
        if (!TryGetAction(actionName, out var output)) return default;

        if (string.IsNullOrWhiteSpace(propertyPath))
            return output.ToObject<T>();

        var token = output.SelectToken(propertyPath);
        return token is null ? default : token.ToObject<T>();
    }

    /// <summary>Emit a log entry attributed to the given action.</summary>
    public void LogAction(IAction action, string level, string message, object? meta = null)
    {
        lock (_lock)
        {
            _logs.Add(new JObject
            {
                ["Action"] = action.Name ?? action.AgentType,
                ["Level"] = level,
                ["Message"] = message,
                ["Meta"] = meta != null ? JToken.FromObject(meta) : null,
                ["Timestamp"] = DateTime.UtcNow
            });
        }
    }

    /// <summary>Snapshot of all logs.</summary>
    public JArray ExportLogs()
    {
        // Copies the list under the lock. The JArray constructor copies each entry, because the
        // entries already belong to _logs.
        lock (_lock) return new JArray(_logs);
    }

    public string ToJson(bool indented = false)
    {
        // We construct a simple JObject manually to avoid serializing C# types weirdly
        JObject root;
        lock(_lock)
        {
            // Loop scope is not included; only globals, action outputs and logs are exported.
            root = new JObject
            {
                ["Globals"] = JObject.FromObject(_globals),
                ["Actions"] = new JObject(_actions.Select(kv => new JProperty(kv.Key, kv.Value))),
                ["Logs"] = new JArray(_logs)
                // NOTE: _runActions (a List<IAction>) is a runtime concern that doesn't 
                // round-trip well through JSON reflection, so we skip it here.
            };
        }
        return root.ToString(indented ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
    }

    public void SetOutput(IAction action, object value) {
        SetActionOutput(action, value);
    }

    /// <summary>
    /// Builds a new dictionary instead of changing the shared one, because AsyncLocal passes the
    /// same reference to child flows.
    /// </summary>
    public void SetLoopVar(string key, JToken value)
    {
        // Copy-on-write so sibling iterations on other tasks stay isolated
        var scope = _loopScope.Value;
        var next = scope != null
            ? new Dictionary<string, JToken>(scope, StringComparer.OrdinalIgnoreCase)
            : new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);
        next[key] = value;
        _loopScope.Value = next; // new scope per async flow

        // Kept out of the globals, so a global of the same name and the other flows never see it.
        lock (_lock) { _loopVars[key] = value; }
    }

    public void ClearLoopVars()
    {
        // Clears the scope for this async flow only; other flows keep their own copy.
        _loopScope.Value = null;
        lock (_lock) { _loopVars.Clear(); }
    }
}

using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Plugins.Actions;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Services;

namespace CYBEVO.Plugins
{
    public class WorkflowEngine
    {
        private readonly List<WorkflowDefinition> _workflows = new();
        private readonly ConcurrentDictionary<Guid, WorkflowExecutionInstance> _instances = new();
        private readonly ConcurrentDictionary<string, bool> _startedTriggers = new(StringComparer.OrdinalIgnoreCase);

        public IReadOnlyCollection<WorkflowDefinition> Workflows => _workflows.AsReadOnly();
        public IReadOnlyCollection<WorkflowExecutionInstance> RunningInstances => _instances.Values.ToList().AsReadOnly();

        // ------------------------------------------------------------------
        //  REGISTRATION
        // ------------------------------------------------------------------
        public void RegisterWorkflow(WorkflowDefinition wf)
        {
            lock (_workflows)
            {
                // Compare by ID, not name.
                if (_workflows.Any(w => w.ID == wf.ID))
                    return;
                _workflows.Add(wf);
            }

            // Wire the trigger event once. Every trigger raises Triggered with
            // the event data, which seeds a new run of the workflow.
            wf.Trigger.Triggered += async (triggerCtx, ct) =>
            {
                // execCtx is declared outside the try so the catch can still report the failure
                // when cloning the context throws.
                WorkflowContext? execCtx = null;
                try
                {
                    // Each run gets its own context; the trigger event data seeds it.
                    execCtx = CloneContextForExecution(triggerCtx);

                    // Task.Run moves the whole run off the trigger's own thread. If ct is already
                    // cancelled, the task never starts and awaiting it throws
                    // OperationCanceledException.
                    var runTask = Task.Run(() => RunWorkflowAsync(wf, execCtx, ct), ct);

                    // WaitForRun = true (triggered by workflow) → caller waits.
                    // WaitForRun = false (default)               → fire and forget.
                    if (triggerCtx.WaitForRun)
                    {
                        // A cancelled run must not surface as a trigger error, so only
                        // OperationCanceledException is swallowed here. Any other exception falls
                        // through to RaiseTriggerError.
                        try { await runTask; }
                        catch (OperationCanceledException) { }
                    }
                }
                catch (Exception ex)
                {
                    App.Logger?.Log(LogLevel.Error, wf.Name, "Engine", LogJson.Obj(new { Event = "RunFromTriggerFailed", Error = ex.Message }));
                    wf.RaiseTriggerError("Engine", ex.Message);
                }
            };
            // The handler is fire and forget, so a trigger raising TriggerError never waits for
            // OnError actions or a workflow stop. Failures inside are caught and logged in
            // HandleTriggerErrorAsync.
            wf.TriggerError += (source, message) => _ = Task.Run(() => HandleTriggerErrorAsync(wf, source, message));
            // A trigger that ended itself (RepeatCount, Manual after its run): the workflow is Stopped
            // and a later start starts the trigger again.
            wf.TriggerStopped += () => _ = Task.Run(() => StopWorkflowAsync(wf));
        }

        /// <summary>Trigger failure (IMAP, etc.): log, notify, OnError, StopIfRequested.</summary>
        private async Task HandleTriggerErrorAsync(WorkflowDefinition wf, string source, string message)
        {
            try
            {
                var strategy = wf.OnErrorPolicy?.Strategy ?? new OnErrorPolicy().Strategy;
                // Every strategy not listed here, including an unknown or misspelled one, counts
                // as a stop policy and ends the workflow below.
                bool keepRunning = strategy == "CancelRun" || strategy == "RetryThenNotify"
                    || strategy == "SkipAction" || strategy == "RetryThenSkip" || strategy == "Retry";
                // The duplicate check only applies to strategies that keep running. Under a stop
                // policy every error gets through, even a repeated one. LastTriggerError is
                // cleared again only by a completed run.
                if (keepRunning && message == wf.LastTriggerError) return; // same error, don't spam
                wf.LastTriggerError = message;
                UsageStats.Count("trigger_err");
                UsageStats.Error(wf.Trigger?.AgentType);

                var now = DateTime.UtcNow;
                // A trigger failure never reaches RunWorkflowAsync, so a zero-length failed result
                // is raised here so that run listeners still see the failure.
                wf.RaiseRunCompleted(new WorkflowResult
                {
                    WorkflowName = wf.Name,
                    StartTime = now,
                    EndTime = now,
                    State = WorkflowState.Failed,
                    Error = message
                });

                // No run context exists for a trigger failure, so OnError actions get a fresh one
                // with only InitialData and the Error payload.
                var ctx = new WorkflowContext();
                if (wf.InitialData != null)
                    ctx["InitialData"] = wf.InitialData.DeepClone();
                bool handled = await RunOnErrorAsync(wf, ctx, null,
                    BuildError(wf, null, null, "Trigger", source, wf.Trigger?.AgentType, message, null),
                    CancellationToken.None);
                // This runs before the stop-policy check, so an OnError "Stop workflow" action has
                // already stopped the workflow. In that case Status is no longer Running and the
                // block below is skipped.
                await StopIfRequestedAsync(wf, ctx);

                string stopped = "";
                if (!keepRunning && wf.Status == WorkflowStatus.Running)
                {
                    // Stop policy: a failing trigger ends the workflow.
                    App.Logger?.Log(LogLevel.Error, wf.Name, source, "Cancelling workflow due to error.");
                    await StopWorkflowAsync(wf, WorkflowStatus.Stopped);
                    wf.RaiseStoppedByError();
                    stopped = Environment.NewLine + Loc.Get("Alert_WorkflowStopped");
                }

                // When OnError actions completed, they are the notification, and the toast is
                // suppressed.
                if (!handled) UserAlerts.Error(wf.Name + " · " + source, message + stopped);
            }
            catch (Exception ex) { App.Logger?.Log(LogLevel.Error, wf.Name, "Engine", "Trigger error handling failed: " + ex.Message); }
        }

        public void UnregisterWorkflow(WorkflowDefinition wf)
        {
            lock (_workflows)
            {
                _workflows.RemoveAll(w => w.ID == wf.ID);
            }
            // A trigger still running is stopped here, so its started flag is not lost while it
            // runs. The Triggered handler attached in RegisterWorkflow stays wired.
            _ = StopWorkflowAsync(wf);
        }

        /// <summary>
        /// Globals are deep-cloned so that concurrent runs from one trigger cannot change each
        /// other's data. A null value is copied as null. Action parameters and the RunActions list
        /// are passed on as they are.
        /// </summary>
        private WorkflowContext CloneContextForExecution(WorkflowContext triggerCtx)
        {
            var ctx = new WorkflowContext();
            foreach (var kv in triggerCtx.Globals)
                ctx[kv.Key] = kv.Value?.DeepClone() ?? kv.Value;
            foreach (var kv in triggerCtx.ActionParameters)
                ctx.SetActionParameters(kv.Key, kv.Value);
            if (triggerCtx.RunActions != null)
                ctx.SetRunActions(triggerCtx.RunActions);
            return ctx;
        }

        public async Task<bool> StartWorkflowAsync(WorkflowDefinition wf, WorkflowContext? ctx = null, CancellationToken ct = default)
        {
            // _startedTriggers is the only guard against starting a trigger twice. A second call
            // returns true without touching Status or StartError.
            if (!_startedTriggers.TryAdd(wf.ID, true))
                return true; // already running

            // Set synchronously, before handing off to the trigger: callers poll
            // the status right after starting.
            wf.Status = WorkflowStatus.Running;
            App.Logger?.Log(LogLevel.Info, wf.Name, "Engine", LogJson.Obj(new { Event = "WorkflowTriggerStarting", Workflow = wf.Name }));
            try
            {
                await wf.Trigger.StartAsync(wf, ctx ?? new WorkflowContext(), ct);
                wf.StartError = null;
                return true;
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // The flag is removed on failure so that a later start can try again. A
                // cancellation skips this filter and propagates with the flag still set and Status
                // still Running.
                _startedTriggers.TryRemove(wf.ID, out _);
                wf.Status = WorkflowStatus.Stopped;
                wf.StartError = ex;
                App.Logger?.Log(LogLevel.Error, wf.Name, "Engine", LogJson.Obj(new { Event = "WorkflowStartFailed", Workflow = wf.Name, Error = ex.Message }));
                UserAlerts.Error(wf.Name, ex.Message);
                return false;
            }
        }

        public async Task StopWorkflowAsync(WorkflowDefinition wf, WorkflowStatus status = WorkflowStatus.Stopped)
        {
            // Stopping twice, or stopping a workflow that never started, is a no-op, and Status is
            // left unchanged.
            if (!_startedTriggers.TryRemove(wf.ID, out _))
                return;

            try
            {
                await wf.Trigger.StopAsync(wf);
                App.Logger?.Log(LogLevel.Info, wf.Name, "Engine", LogJson.Obj(new { Event = "WorkflowTriggerStopped", Workflow = wf.Name }));
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Error, wf.Name, "Engine", LogJson.Obj(new { Event = "StopError", Error = ex.Message }));
            }
            finally
            {
                // Status is set even when StopAsync throws, so the UI never stays stuck on
                // Running.
                wf.Status = status;
            }
        }

        /// <summary>
        /// Actions execute in the order they are listed in wf.Actions — there
        /// is exactly one place that defines execution order, and nothing
        /// here ever sorts or reorders it afterwards.
        /// </summary>
        private async Task<WorkflowResult> RunWorkflowAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken externalCt)
        {
            // Counts once, whether a trigger or the run button got here.
            if (!LicenseService.CanRunWorkflows)
            {
                // A blocked run creates no instance and runs no OnError actions. The result has an
                // EndTime but no StartTime.
                var blocked = new WorkflowResult
                {
                    WorkflowName = wf.Name,
                    EndTime = DateTime.UtcNow,
                    State = WorkflowState.Failed,
                    Error = LicenseService.Describe()
                };
                LicenseService.ReportBlockedRun(wf.Name);
                wf.RaiseRunCompleted(blocked);
                return blocked;
            }

            var instance = new WorkflowExecutionInstance(wf, ctx);
            // The instance stays in RunningInstances until the TryRemove near the end. Every path
            // through the try blocks reaches that point.
            _instances[instance.InstanceId] = instance;

            var result = new WorkflowResult
            {
                WorkflowName = wf.Name,
                StartTime = DateTime.UtcNow,
                Issues = RunIssues.Begin()
            };

            // InitialData is only filled if the caller left it empty, so RunOnceAsync's merged
            // parameters take precedence.
            if (wf.InitialData != null && ctx["InitialData"] == null)
                ctx["InitialData"] = wf.InitialData.DeepClone();

            // The Run dialog's action list replaces the saved actions for this
            // run only — execution order follows this list, like everywhere else.
            var actions = ctx.RunActions ?? wf.Actions;
            if (ctx.RunActions != null)
            {
                App.Logger?.Log(LogLevel.Info, wf.Name, "Engine", LogJson.Obj(new
                {
                    Event = "RunActionsReplaced",
                    Workflow = wf.Name,
                    InstanceId = instance.InstanceId,
                    SavedActions = wf.Actions.Count,
                    Actions = actions.Select(a => a.Name ?? a.AgentType)
                }));
            }

            // The trigger output (parsed once here) is preserved across all actions.
            ctx.TryGetValue("Trigger", out var triggerToken);
            // Only an object-shaped "Trigger" entry becomes result.Trigger. Any other token type
            // leaves it null.
            if (triggerToken is JObject triggerJson)
            {
                var triggerObj = triggerJson.ToObject<AgentResult>();
                result.Trigger     = triggerObj;
                instance.TriggerResult = triggerObj;
            }

            App.Logger?.Log(LogLevel.Success, wf.Name, wf.Trigger?.AgentType ?? "Trigger",
                LogJson.Obj(new
                {
                    Event = "TriggerFired",
                    Workflow = wf.Name,
                    InstanceId = instance.InstanceId,
                    Trigger = result.Trigger?.Name,
                    Response = LogJson.Trim(result.Trigger?.Response, maxChars: 1000),
                    Actions = actions.Count
                }));

            // The run ends on external cancellation or on the instance's own Cts, whichever comes
            // first.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(externalCt, instance.Cts.Token);
            var ct = linkedCts.Token;

            try
            {
                // By index, the list read again each turn: an AI action may add actions to this
                // run's list (ctx.SetRunActions), and they run after it.
                for (var i = 0; i < (ctx.RunActions ?? wf.Actions).Count; i++)
                {
                    var act = (ctx.RunActions ?? wf.Actions)[i];
                    ct.ThrowIfCancellationRequested();

                    App.Logger?.Log(LogLevel.Trace, wf.Name, "ActionStart", LogJson.Obj(new { Workflow = wf.Name, InstanceId = instance.InstanceId, Type = act.AgentType, Action = act.Name }));
                    // The policy falls back from the action, to the workflow, to the defaults. The
                    // trailing true here is the same flag that OnError passes as throttle.
                    var r = await ActionExecutor.ExecuteWithPoliciesAsync(act, ctx, wf, this,
                        act.OnErrorPolicy   ?? wf.OnErrorPolicy   ?? new OnErrorPolicy(),
                        act.OnWarningPolicy ?? wf.OnWarningPolicy ?? new OnWarningPolicy(),
                        wf.TimeoutSeconds, ct, true);

                    // A null result is neither recorded nor treated as a failure, and the loop
                    // goes on.
                    if (r != null)
                    {
                        result.Actions.Add(r);
                        instance.ActionResults.Add(r);
                    }

                    // A "Failed" status that the policies did not absorb aborts the remaining
                    // actions. The catch below then turns it into the Failed state and the OnError
                    // path.
                    if (r?.Status.State == "Failed")
                        throw new WorkflowRunFailedException(act, r);

                    App.Logger?.Log(LogLevel.Trace, wf.Name, "ActionDone", LogJson.Obj(new { Workflow = wf.Name, InstanceId = instance.InstanceId, Type = act.AgentType, Action = act.Name }));

                    // Workflow-agent «Stop workflow» action ran (or an error policy ended it).
                    if (ctx.StopRequested)
                        break;
                }

                // A break caused by StopRequested also lands here, so a requested stop counts as
                // Completed.
                result.State = WorkflowState.Completed;
                instance.Complete(WorkflowState.Completed);
            }
            catch (OperationCanceledException)
            {
                result.State = WorkflowState.Cancelled;
                instance.Complete(WorkflowState.Cancelled);
                App.Logger?.Log(LogLevel.Warning, wf.Name, "Engine", LogJson.Obj(new { Event = "WorkflowInstanceCancelled", Workflow = wf.Name, InstanceId = instance.InstanceId }));
            }
            catch (Exception ex)
            {
                result.State = WorkflowState.Failed;
                result.Error = ex.Message;
                instance.Complete(WorkflowState.Failed);
                App.Logger?.Log(LogLevel.Error, wf.Name, "Engine", LogJson.Obj(new { Event = "WorkflowInstanceError", Workflow = wf.Name, InstanceId = instance.InstanceId, Error = ex.Message }));
                // FileSystem trigger: files of actions that failed get moved/deleted.
                await WorkflowFileHelper.HandleFailedFilesAsync(wf, ctx);
                var failedAction = ex as WorkflowRunFailedException;
                UsageStats.Error(failedAction?.Result.Type);
                // OnError is the designated failure path — FAILED status,
                // error log and OnError actions are all complete before we move on.
                bool handled = await RunOnErrorAsync(wf, ctx, result,
                    BuildError(wf, ctx, instance.InstanceId, "Action", failedAction?.ActionName,
                        failedAction?.Result.Type, ex.Message, failedAction?.Result.Status.Errors),
                    externalCt);
                if (!handled)
                {
                    // No OnError actions handled it: the user hears about it as a toast here.
                    string at = failedAction != null ? wf.Name + " · " + failedAction.ActionName : wf.Name;
                    string file = ctx.TryGetValue("FileName", out var f) && f is { Type: JTokenType.String }
                        ? $"{Environment.NewLine}File: {f}" : "";
                    // Status reads Stopped only if OnError actions or a concurrent stop already
                    // stopped the workflow. StopIfRequestedAsync has not run yet at this point.
                    string stopped = wf.Status == WorkflowStatus.Stopped
                        ? Environment.NewLine + Loc.Get("Alert_WorkflowStopped")
                        : "";
                    UserAlerts.Error(at, ex.Message + file + stopped);
                }
            }

            try
            {
                // Cleanup runs after every outcome, including failure and cancellation, and its
                // errors only produce a warning.
                await WorkflowFileHelper.CleanupAfterSuccessAsync(wf, ctx);
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Warning, wf.Name, "Engine", LogJson.Obj(new { Event = "CleanupAfterSuccessError", InstanceId = instance.InstanceId, Error = ex.Message }));
            }

            try
            {
                result.Complete();
                // wf.Output holds the context of the most recently finished run. It is overwritten
                // by each run.
                wf.Output = ctx;

                // A null Trigger becomes a JSON null. Parse errors in any part are caught below
                // and only skip the summary.
                var summary = new JObject
                {
                    ["Workflow"] = wf.Name,
                    ["InstanceId"] = instance.InstanceId,
                    ["State"] = result.State.ToString(),
                    ["DurationSeconds"] = result.ElapsedSeconds,
                    ["Trigger"] = result.Trigger != null ? JObject.Parse(result.Trigger.ToJson()) : null,
                    ["Actions"] = new JArray(result.Actions.Select(a => JObject.Parse(a.ToJson())))
                };
                App.Logger?.Log(LogLevel.Info, wf.Name, "Summary", summary.ToString());
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Error, wf.Name, "Summary", LogJson.Obj(new { Event = "SummaryError", InstanceId = instance.InstanceId, Error = ex.Message }));
            }

            // This comes after the summary so the summary is logged even when the run stops the
            // workflow.
            await StopIfRequestedAsync(wf, ctx);

            _instances.TryRemove(instance.InstanceId, out _);
            App.Logger?.Log(LogLevel.Info, wf.Name, "Engine",
                LogJson.Obj(new { Event = "WorkflowInstanceCompleted", Workflow = wf.Name, InstanceId = instance.InstanceId, result.State, result.ElapsedSeconds }));

            try
            {
                // This keeps any EndTime already set by result.Complete().
                result.EndTime ??= DateTime.UtcNow;
                if (result.State == WorkflowState.Completed)
                    wf.LastTriggerError = null;       // spam guard resets on success
                UsageStats.RecordRun(result);
                // Exceptions from RunCompleted subscribers are logged and never change the
                // returned result.
                wf.RaiseRunCompleted(result);
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Warning, wf.Name, "Engine", "RunCompleted handler failed: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// The OnError payload — always the same shape in every on-error
        /// action: an empty field is null so a template for it is visibly empty.
        /// FileName/FilePath are copied from ctx only when they are string tokens.
        /// </summary>
        private static JObject BuildError(WorkflowDefinition wf, WorkflowContext? ctx, Guid? instanceId,
            string? source, string? action, string? actionType, string message,
            IEnumerable<string>? errors)
        {
            // Errors is never empty. With no specific errors it holds the message itself, e.g.
            // message "Timeout" gives ["Timeout"].
            var error = new JObject
            {
                ["Message"]    = message,
                ["Errors"]     = JArray.FromObject(errors is { } e && e.Any() ? e : new[] { message }),
                ["Source"]     = source,
                ["Action"]     = action,
                ["ActionType"] = actionType,
                ["Workflow"]   = wf.Name,
                ["InstanceId"] = instanceId?.ToString(),
                ["Time"]       = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["TimeUtc"]    = DateTime.UtcNow.ToString("o"),
                ["Machine"]    = Environment.MachineName,
                ["FileName"]   = null,
                ["FilePath"]   = null
            };
            if (ctx != null)
                foreach (var path in new[] { "FileName", "FilePath" })
                    if (ctx.TryGetValue(path, out var token) && token is { Type: JTokenType.String })
                        error[path] = token.DeepClone();
            return error;
        }

        /// <summary>
        /// Exposes the workflow OnError actions under "Error" and runs them in order.
        /// Returns true when they ran to completion — the failure is then being
        /// handled here, with its own log entries.
        /// </summary>
        private async Task<bool> RunOnErrorAsync(WorkflowDefinition wf, WorkflowContext ctx, WorkflowResult? result,
            JObject error, CancellationToken ct)
        {
            // A return of false means the caller shows its own toast. That includes the case where
            // no OnError actions are defined or the token is already cancelled.
            if (wf.OnError.Count == 0) return false;
            if (ct.IsCancellationRequested) return false;

            // This overwrites any earlier "Error" in the context, so templates only see the latest
            // failure.
            ctx["Error"] = error;
            App.Logger?.Log(LogLevel.Info, wf.Name, "OnError",
                LogJson.Obj(new { Event = "OnErrorStarted", Workflow = wf.Name, Error = error, Actions = wf.OnError.Select(a => a.Name ?? a.AgentType) }));

            try
            {
                foreach (var act in wf.OnError)
                {
                    ct.ThrowIfCancellationRequested();
                    // The workflow-level OnErrorPolicy is left out on purpose here, so a failing
                    // error action falls back to the defaults rather than the policy that led
                    // here.
                    var r = await ActionExecutor.ExecuteWithPoliciesAsync(act, ctx, wf, this,
                        act.OnErrorPolicy   ?? new OnErrorPolicy(),
                        act.OnWarningPolicy ?? wf.OnWarningPolicy ?? new OnWarningPolicy(),
                        wf.TimeoutSeconds, ct,
                        throttle: true);
                    if (r != null) result?.Actions.Add(r);

                    if (r?.Status.State == "Failed")
                    {
                        App.Logger?.Log(LogLevel.Error, wf.Name, "OnError", LogJson.Obj(
                            new { Event = "OnErrorActionFailed", Workflow = wf.Name, Action = act.Name ?? act.AgentType, r.Status.Errors }));
                        // A failed error action stops the rest of the OnError list and counts the
                        // failure as unhandled.
                        return false;
                    }
                    // A stop request ends the list but still counts as handled.
                    if (ctx.StopRequested) break;
                }
            }
            catch (Exception ex)
            {
                // Error actions must never break the engine — nothing is re-thrown.
                App.Logger?.Log(LogLevel.Error, wf.Name, "OnError", LogJson.Obj(new { Event = "OnErrorFailed", Workflow = wf.Name, Error = ex.Message }));
                return false;
            }

            App.Logger?.Log(LogLevel.Success, wf.Name, "OnError", LogJson.Obj(new { Event = "OnErrorCompleted", Workflow = wf.Name }));
            return true;
        }

        /// <summary>
        /// The Workflow agent's "Stop workflow" action (flag → finish run) and
        /// the error policies (CancelRun) must really stop the workflow
        /// instead of returning to a passively waiting trigger. Runs wherever a run
        /// ends — success, failure or already stopped by a concurrent stop button.
        /// </summary>
        private async Task StopIfRequestedAsync(WorkflowDefinition wf, WorkflowContext ctx)
        {
            if (!ctx.StopRequested) return;
            try
            {
                // A concurrent stop button may already have removed the flag. In that case nothing
                // is stopped and StoppedByError is not raised.
                if (!_startedTriggers.ContainsKey(wf.ID))
                {
                    App.Logger?.Log(LogLevel.Info, wf.Name, ctx.StopRequestedBy ?? "StopWorkflow", "Stop requested (" + ctx.StopReason + "); the workflow is not running, nothing to stop.");
                    return;
                }
                App.Logger?.Log(LogLevel.Warning, wf.Name, ctx.StopRequestedBy ?? "StopWorkflow",
                    LogJson.Obj(new { Event = "WorkflowStopRequested", Workflow = wf.Name, Reason = ctx.StopReason }));
                await StopWorkflowAsync(wf);
                wf.RaiseStoppedByError();
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Error, wf.Name, "Engine", "Stopping the workflow failed: " + ex.Message);
            }
        }

        public async Task<WorkflowResult> RunOnceAsync(WorkflowDefinition wf, JObject? parameters = null, CancellationToken ct = default)
        {
            var ctx = new WorkflowContext();

            // The manual trigger fills ctx with trigger output, as a real trigger would.
            var manual = TriggerFactory.Create(new TriggerJson { Type = "Manual", Name = wf.Trigger?.Name });
            await manual.ExecuteAsync(wf, ctx, ct);

            if (parameters != null)
            {
                // Parameters are merged into a copy of InitialData, so the saved definition is
                // never changed. Arrays in parameters replace arrays in the copy rather than being
                // appended.
                var merged = ((wf.InitialData?.DeepClone()) as JObject ?? new JObject());
                merged.Merge(parameters, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                ctx["InitialData"] = merged;
            }

            App.Logger?.Log(LogLevel.Info, wf.Name, "Engine", LogJson.Obj(new { Event = "WorkflowRunOnce", Workflow = wf.Name, Parameters = parameters }));

            var result = await RunWorkflowAsync(wf, ctx, ct);
            result.Outputs = ctx.Actions;
            // A "Trigger" value that is not an object gives null here.
            result.TriggerOutput = ctx["Trigger"] as JObject;
            return result;
        }

        /// <summary>
        /// The designer's "Test" button for a single action. It runs with
        /// the trigger output (or the explicit test data as stand-in), the
        /// initial data and the outputs of all actions above it. Returns the
        /// result plus the outputs this action added.
        /// </summary>
        public async Task<(AgentResult Result, IReadOnlyDictionary<string, JObject> Outputs)> TestActionAsync(
            WorkflowDefinition wf, ActionJson json, JObject? parameters, JObject? trigger,
            IReadOnlyDictionary<string, JObject> earlier, CancellationToken ct = default)
        {
            // The test action runs directly, without ActionExecutor, so error and warning
            // policies, retries and timeouts do not apply.
            var (ctx, seeded) = await TestContextAsync(wf, json, parameters, trigger, earlier, ct);

            App.Logger?.Log(LogLevel.Info, wf.Name, "Engine",
                LogJson.Obj(new { Event = "ActionTest", Workflow = wf.Name, Type = json.Type, Action = json.Name, Earlier = earlier.Keys }));

            var action = ActionFactory.Create(json);
            var result = await action.ExecuteAsync(wf, ctx, ct);

            // Outputs this action added or replaced.
            var outputs = ctx.Actions
                .Where(kv => !seeded.TryGetValue(kv.Key, out var prev) || prev != kv.Value)
                .ToDictionary(kv => kv.Key, kv => kv.Value, StringComparer.OrdinalIgnoreCase);
            return (result, outputs);
        }

        /// <summary>
        /// The designer's mail preview: builds the mail this SMTP action would
        /// send in the test context, without sending it, plus any warnings.
        /// </summary>
        internal async Task<(Views.MailPreviewMail? Mail, List<string> Warnings)> PreviewMailAsync(
            WorkflowDefinition wf, ActionJson json, JObject? parameters, JObject? trigger,
            IReadOnlyDictionary<string, JObject> earlier, CancellationToken ct = default)
        {
            var (ctx, _) = await TestContextAsync(wf, json, parameters, trigger, earlier, ct);
            if (ActionFactory.Create(json) is not SmtpAction mailer)
                throw new InvalidOperationException("Only SMTP actions have a mail preview.");
            return await mailer.PreviewAsync(wf, ctx, ct);
        }

        /// <summary>
        /// Context for a single action test: the trigger output (or the explicit test
        /// data as stand-in), the initial data merged with the test parameters, and
        /// the outputs of all actions above it.
        /// </summary>
        private async Task<(WorkflowContext Ctx, Dictionary<string, JObject> Seeded)> TestContextAsync(
            WorkflowDefinition wf, ActionJson json, JObject? parameters, JObject? trigger,
            IReadOnlyDictionary<string, JObject> earlier, CancellationToken ct)
        {
            var ctx = new WorkflowContext();
            var manual = TriggerFactory.Create(new TriggerJson { Type = "Manual", Name = wf.Trigger?.Name });
            await manual.ExecuteAsync(wf, ctx, ct);
            if (trigger != null)
            {
                // The trigger data is stored under both "Trigger" and the trigger's own name, so
                // either template reference resolves.
                ctx["Trigger"] = trigger.DeepClone();
                if (!string.IsNullOrEmpty(wf.Trigger?.Name))
                    ctx[wf.Trigger.Name!] = trigger.DeepClone();
            }

            var initial = (wf.InitialData?.DeepClone()) as JObject ?? new JObject();
            if (parameters != null)
                initial.Merge(parameters, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            ctx["InitialData"] = initial;

            var seeded = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
            foreach (var (name, output) in earlier)
            {
                // Seeded outputs are cloned, so the test cannot change the caller's dictionary.
                // The clones are also kept to spot replacements later.
                ctx.SeedActionOutput(name, seeded[name] = (JObject)output.DeepClone());
            }

            // The last output of the actions above the tested one (or the
            // trigger output) becomes its last-output input.
            foreach (var a in Actions.WorkflowActions.All(wf))
            {
                // The walk stops at the tested action, matched by name and ignoring case. If no
                // name matches, the last seeded output of the whole list is used.
                if (string.Equals(a.Name, json.Name, StringComparison.OrdinalIgnoreCase)) break;
                // Actions without a seeded output keep the previous candidate, so the nearest
                // earlier output wins.
                if (a.Name != null && seeded.TryGetValue(a.Name, out var prevOut)) trigger = prevOut;
            }
            if (trigger != null) ctx.SeedLastOutput(trigger);
            return (ctx, seeded);
        }

        public async Task<bool> TryBuildAndStartWorkflowAsync(WorkflowContext ctx, JObject wfJson,
            IEnumerable<string>? allowedActionTypes = null, CancellationToken ct = default)
        {
            try
            {
                var json = wfJson.ToObject<WorkflowJson>();
                if (json == null)
                {
                    App.Logger?.Log(LogLevel.Error, "Engine", "TryBuild", LogJson.Obj(new { Error = "Invalid Workflow JSON" }));
                    return false;
                }

                // The definition gets a default ID, which cannot clash with an existing workflow
                // unless WorkflowDefinition says otherwise. Duplicate IDs would be skipped
                // silently by RegisterWorkflow.
                var wf = new WorkflowDefinition
                {
                    Name = json.Name,
                    InitialData = json.InitialData,
                    Autostart = json.Autostart,
                    TimeoutSeconds = json.TimeoutSeconds,
                    OnErrorPolicy = json.OnErrorPolicy,
                    OnWarningPolicy = json.OnWarningPolicy
                };

                wf.Trigger = TriggerFactory.Create(json.Trigger);
                if (wf.Trigger == null)
                {
                    App.Logger?.Log(LogLevel.Error, wf.Name, "Engine", LogJson.Obj(new { Error = "TriggerFactory returned null" }));
                    return false;
                }

                // Regular actions run in the order they are listed.
                foreach (var a in json.Actions.Where(a => a.IsEnabled))
                {
                    var act = ActionFactory.Create(a);
                    if (allowedActionTypes != null && !allowedActionTypes.Contains(act.AgentType))
                    {
                        App.Logger?.Log(LogLevel.Warning, wf.Name, "Engine", LogJson.Obj(new { Event = "ActionNotAllowed", Type = act.AgentType }));
                        return false;
                    }
                    wf.Actions.Add(act);
                }

                // Error actions (OnError section)
                foreach (var a in (json.OnError ?? new()).Where(a => a.IsEnabled))
                {
                    var act = ActionFactory.Create(a);
                    if (allowedActionTypes != null && !allowedActionTypes.Contains(act.AgentType))
                    {
                        App.Logger?.Log(LogLevel.Warning, wf.Name, "Engine", LogJson.Obj(new { Event = "ActionNotAllowed", Type = act.AgentType }));
                        return false;
                    }
                    wf.OnError.Add(act);
                }

                // A workflow that registers but fails to start stays registered.
                RegisterWorkflow(wf);
                if (!await StartWorkflowAsync(wf, ctx, ct))
                    return false;

                App.Logger?.Log(LogLevel.Success, wf.Name, "Engine", LogJson.Obj(new { Event = "WorkflowBuiltAndStarted", Workflow = wf.Name }));
                return true;
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Error, "Engine", "TryBuildAndStartWorkflowAsync", LogJson.Obj(new { Error = ex.Message }));
                return false;
            }
        }
    }
}

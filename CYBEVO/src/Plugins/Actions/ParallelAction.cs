using System.Diagnostics;
using CYBEVO.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

// Runs its branches at the same time; every branch is a list of actions that run
// one after the other, and an action inside a branch may be a Parallel again.

// A deep copy through a JSON round trip.
public static class DeepCloneExtensions
{
    // TypeNameHandling keeps the runtime types of properties declared as interfaces or base types.
    static readonly JsonSerializerSettings Settings = new()
    {
        TypeNameHandling = TypeNameHandling.Auto,
        MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead
    };

    /// <summary>
    /// A null source returns default without serializing. Only what Json.NET serializes survives
    /// the copy, so fields it ignores come back at their defaults.
    /// </summary>
    public static T DeepClone<T>(this T source)
        => source == null
            ? default
            : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, Settings), Settings);
}

public sealed class ParallelAction : BaseAction<ParallelActionDefinition>, IHasSchema, INestedActions
{
    /// <summary>
    /// Json is what lands under Response.Branches.&lt;Name&gt;; State and Error are kept apart so
    /// counting and error collection don't read the JSON.
    /// </summary>
    private sealed record BranchOutcome(string Name, string State, string Error, JObject Json);

    public override string AgentType => "Parallel";

    // Per-branch failure handling and the extended branch syntax.
    public override string Version => "3.0.0";

    public JObject InputSchema => Definition.InputSchema;
    public JObject OutputSchema => Definition.OutputSchema;

    public IEnumerable<ActionJson> NestedActions
        => Definition.EffectiveBranches().SelectMany(b => b.Actions);

    public void Validate()
    {
        // Only used in error messages, so an unnamed Parallel is still identifiable.
        var me = Name ?? AgentType;
        var def = Definition;

        if (!string.Equals(def.OnBranchError, ParallelActionDefinition.WaitForAll, StringComparison.OrdinalIgnoreCase)
            && !string.Equals(def.OnBranchError, ParallelActionDefinition.StopOthers, StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException(
                $"Parallel '{me}': OnBranchError '{def.OnBranchError}' is unknown. Use {ParallelActionDefinition.WaitForAll} or {ParallelActionDefinition.StopOthers}.");

        if (def.MaxConcurrent < 0)
            throw new InvalidOperationException($"Parallel '{me}': MaxConcurrent must be 0 (all) or more.");

        // A name is both the branch's identity and its slot in the result, and the whole
        // workflow addresses actions by name afterwards, so those stay unique across branches.
        var seenBranches = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // Maps each action name to the branch that first used it. The same name twice inside one
        // branch passes, because those actions run one after the other.
        var actionBranch = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        foreach (var branch in def.EffectiveBranches())
        {
            if (!seenBranches.Add(branch.Name))
                throw new InvalidOperationException($"Parallel '{me}': two branches are named '{branch.Name}'.");

            foreach (var name in NamesIn(branch.Actions))
            {
                if (actionBranch.TryGetValue(name, out var owner) && !string.Equals(owner, branch.Name, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException(
                        $"Parallel '{me}': the action name '{name}' is used in branch '{owner}' and in branch '{branch.Name}'. " +
                        "Branches run at the same time, so each action needs a name of its own.");

                actionBranch[name] = branch.Name;
            }
        }
    }

    static IEnumerable<string> NamesIn(IEnumerable<ActionJson> actions)
    {
        // Disabled actions never run, so their names cannot collide and are skipped.
        foreach (var json in actions.Where(a => a.IsEnabled))
        {
            if (!string.IsNullOrWhiteSpace(json.Name))
                yield return json.Name;

            // Nested actions that themselves nest (If, ForEach, Parallel) contribute their
            // own names too; a failing ActionFactory.Create is left to the run to report.
            IAction inner = null;
            // Creating the action only to reach its nested list; a definition that fails to build
            // contributes just its own name here.
            try { inner = ActionFactory.Create(json); } catch { }

            if (inner is INestedActions nested)
                foreach (var name in NamesIn(nested.NestedActions))
                    yield return name;
        }
    }

    public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, System.Threading.CancellationToken ct = default)
    {
        var def = Definition;
        var result = CreateResult(JObject.FromObject(def));
        var status = result.Status;
        var started = DateTime.UtcNow;

        status.State = "Running";
        status.StartTime = started;

        var branches = def.EffectiveBranches();
        var stopOthers = string.Equals(def.OnBranchError, ParallelActionDefinition.StopOthers, StringComparison.OrdinalIgnoreCase);
        // Default: all branches at once.
        var width = def.MaxConcurrent > 0
            ? Math.Min(def.MaxConcurrent, Math.Max(1, branches.Count))
            : Math.Max(1, branches.Count);

        App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
        {
            Event = "ParallelStart", Name,
            Branches = branches.Select(b => b.Name), MaxConcurrent = width,
            OnBranchError = stopOthers ? ParallelActionDefinition.StopOthers : ParallelActionDefinition.WaitForAll
        }));

        // Stopping only the other branches: the orchestrator's own cancellation and a
        // StopOthers failure both land in siblings.Token.
        using var siblings = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(ct);
        // Taken while a branch runs, so at most `width` branches run at once.
        using var gate = new System.Threading.SemaphoreSlim(width);

        // Raises the pool minimum before any branch is queued, so the first `width` branches get
        // threads without waiting for pool growth.
        EnsureThreads(width);

        // Task.Run gets CancellationToken.None, so every branch task starts and always returns an
        // outcome; cancellation is seen inside RunBranchAsync, and WhenAll never faults on a
        // cancelled branch.
        var outcomes = await Task.WhenAll(branches.Select(b =>
            Task.Run(() => RunBranchAsync(b, wf, ctx, gate, siblings, stopOthers), System.Threading.CancellationToken.None)));

        var results = new JObject();
        // Names are unique case-insensitively after Validate, so no outcome overwrites another
        // here.
        foreach (var outcome in outcomes)
            results[outcome.Name] = outcome.Json;

        var failed = outcomes.Count(o => o.State == "Failed");
        var cancelled = outcomes.Count(o => o.State == "Cancelled");

        foreach (var f in outcomes.Where(o => o.State == "Failed"))
            status.Errors.Add($"Branch '{f.Name}': {f.Error}");

        // Only the caller's token decides Cancelled; branches stopped by StopOthers leave the
        // Parallel Failed through the failing branch.
        if (ct.IsCancellationRequested)
            status.State = "Cancelled";
        else
            status.State = failed > 0 ? "Failed" : "Completed";

        status.MarkEnd();
        result.Response = new JObject
        {
            ["Branches"] = results,
            ["CompletedCount"] = outcomes.Length - failed - cancelled,
            ["FailedCount"] = failed,
            ["CancelledCount"] = cancelled
        };
        result.Meta = new JObject
        {
            ["StartTime"] = started,
            ["EndTime"] = status.EndTime,
            ["ElapsedMs"] = status.EndTime is { } end ? (end - started).TotalMilliseconds : 0,
            ["BranchCount"] = branches.Count,
            ["MaxConcurrent"] = width
        };

        // The output is stored before a cancellation is rethrown, so branch results stay readable
        // even when the run was cancelled.
        ctx.SetAgentOutput(this, result, false);
        App.Logger?.Log(status.State == "Completed" ? LogLevel.Info : status.State == "Cancelled" ? LogLevel.Warning : LogLevel.Error,
            wf.Name, AgentType, LogJson.Obj(new
            {
                Event = "ParallelFinished", Name, State = status.State,
                Completed = outcomes.Length - failed - cancelled, Failed = failed, Cancelled = cancelled,
                ElapsedMs = Math.Round(status.EndTime is { } fin ? (fin - started).TotalMilliseconds : 0.0)
            }));

        // Rethrown after logging and storing so the caller still sees the cancellation as an
        // exception.
        if (ct.IsCancellationRequested)
            ct.ThrowIfCancellationRequested();

        return result;
    }

    // N CPU-bound branches need N threads at once or they queue behind each other inside the
    // pool.
    static void EnsureThreads(int branches)
    {
        ThreadPool.GetMinThreads(out var worker, out var io);
        // Example: 8 cores and 4 branches want 16 threads. Capped at 256, and the minimum is only
        // ever raised, never lowered.
        var wanted = Math.Min(256, Environment.ProcessorCount + branches * 2);
        if (worker < wanted)
            ThreadPool.SetMinThreads(wanted, io);
    }

    static async Task<BranchOutcome> RunBranchAsync(ParallelBranch branch, WorkflowDefinition wf,
        WorkflowContext ctx, System.Threading.SemaphoreSlim gate,
        System.Threading.CancellationTokenSource siblings, bool stopOthers)
    {
        var ct = siblings.Token;
        var results = new JArray();
        var watch = new Stopwatch();
        string error = null;
        bool entered = false;
        string state;

        try
        {
            // Cancellation can end the wait itself; a branch queued behind the gate under
            // StopOthers then reports that it never started.
            await gate.WaitAsync(ct);
            entered = true;                        // a cancelled Wait never started, so nothing to release
            watch.Start();

            foreach (var json in branch.Actions.Where(a => a.IsEnabled))
            {
                // Checked before each action so a stop takes effect between actions, not only
                // inside one.
                ct.ThrowIfCancellationRequested();
                // A workflow stop ends the branch quietly, and it still counts as Completed.
                if (ctx.StopRequested)
                    break;
                var action = ActionFactory.Create(json, ctx);

                var nested = await ActionExecutor.ExecuteNestedAsync(action, ctx, wf, ct);
                results.Add(nested.ToJObject());

                switch (nested.Status.State)
                {
                    case "Failed":
                        // A failed action ends its branch by throwing, so the catch below records
                        // it and runs the StopOthers logic in one place.
                        throw new InvalidOperationException((action.Name ?? action.AgentType) + ": "
                            + (nested.Status.Errors.Count > 0 ? string.Join("; ", nested.Status.Errors) : "failed"));
                    // A nested Cancelled counts as cancellation only when this branch's token
                    // fired; otherwise the loop moves on to the next action.
                    case "Cancelled" when ct.IsCancellationRequested:
                        throw new OperationCanceledException(ct);
                }
            }

            state = "Completed";
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            state = "Cancelled";
            error = entered ? "Cancelled" : "Cancelled before it started";
        }
        catch (Exception ex)
        {
            // This includes exceptions thrown by ActionFactory.Create and by the executor, not
            // only failed action states.
            state = "Failed";
            error = ex.Message;
            // StopOthers: the remaining branches are cancelled.
            if (stopOthers)
                siblings.Cancel();
        }
        finally
        {
            watch.Stop();
            // Only handed back when it was taken — on a cancellation during the Wait the
            // release would raise the semaphore past its size and mask the real error.
            if (entered)
                gate.Release();
        }

        App.Logger?.Log(state == "Completed" ? LogLevel.Info : state == "Cancelled" ? LogLevel.Warning : LogLevel.Error,
            wf.Name, "Parallel", LogJson.Obj(new
            {
                Event = "BranchFinished", Branch = branch.Name, State = state,
                Error = error, ElapsedMs = watch.ElapsedMilliseconds
            }));

        // ElapsedMs counts only time after the gate was entered, so queueing time is excluded.
        var outcome = new JObject
        {
            ["State"] = state,
            ["Error"] = error,
            ["ElapsedMs"] = watch.Elapsed.TotalMilliseconds,
            ["Results"] = results
        };

        return new BranchOutcome(branch.Name, state, error, outcome);
    }
}

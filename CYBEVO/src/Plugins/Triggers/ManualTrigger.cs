/*
 * Fires a workflow by hand, once by default. StartAsync marks the trigger as running and hands
 * RunOnceAsync to the thread pool without waiting. That run counts itself and executes unless
 * AllowOnlyOnce is set and an earlier run exists; either way it then stops the trigger and tells
 * the workflow. ExecuteAsync builds a fixed one-item result, stores it in the context as trigger
 * output and raises Triggered for downstream agents. _running and _runCount are shared between
 * these steps.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Triggers;

/// <summary>
/// Manual Trigger Definition (minimal, just for consistency)
/// </summary>
public sealed class ManualTriggerDefinition : IHasSchema
{
    public JObject InputSchema => JObject.FromObject(new
    {
        AllowOnlyOnce = "bool"
    });

    public JObject OutputSchema => new()
    {
        ["Response"] = new JObject
        {
            ["Results"] = "array<object>",
            ["SuccessCount"] = "int",
            ["ErrorCount"] = "int"
        },
        ["Meta"] = new JObject
        {
            ["Host"] = "string"
        }
    };

    /// <summary>
    /// Defaults to true, so a definition that leaves this out lets only the first run execute.
    /// </summary>
    public bool AllowOnlyOnce { get; set; } = true;
}

/// <summary>
/// Manual Trigger - emitted manually, e.g. for testing or UI buttons
/// </summary>
public sealed class ManualTrigger : BaseTrigger<ManualTriggerDefinition>, IHasSchema
{
    private bool _running;
    private int _runCount;

    public override string AgentType => "Manual";
    public override string Version => "1.0.0";

    public JObject InputSchema => Definition.InputSchema;
    public JObject OutputSchema => Definition.OutputSchema;
    public override Task StartAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
    {
        // A second start while a run is pending returns without queuing another.
        if (_running) return Task.CompletedTask;
        _running = true;

        _ = Task.Run(() => RunOnceAsync(wf, ctx, ct), ct);
        return Task.CompletedTask;
    }

    public override Task StopAsync(WorkflowDefinition wf)
    {
        _running = false;
        return Task.CompletedTask;
    }

    private async Task RunOnceAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct)
    {
        // The count survives StopAsync. With AllowOnlyOnce, the first start counts 1 and executes;
        // the next start counts 2 and only stops.
        Interlocked.Increment(ref _runCount);

        if (Definition.AllowOnlyOnce && _runCount > 1)
        {
            await StopAsync(wf);
            wf.RaiseTriggerStopped();
            return;
        }

        await ExecuteAsync(wf, ctx, ct);
        await StopAsync(wf);
        wf.RaiseTriggerStopped();
    }

    /// <summary>
    /// Führt manuellen Lauf aus und löst den Workflow aus
    /// </summary>
    public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
    {
        // ExecuteAsync may be called directly with a null context; a fresh context then takes the
        // output.
        ctx ??= new();

        // Definition local kopieren (immutable!)
        ManualTriggerDefinition def = JsonConvert.DeserializeObject<ManualTriggerDefinition>(
            JsonConvert.SerializeObject(Definition)
        ) ?? new ManualTriggerDefinition();

        // Response Result standardisiert
        var result = CreateResult(JObject.FromObject(def));

        var items = new JArray
        {
            new JObject
            {
                ["TriggeredAt"] = DateTime.UtcNow,
                ["Message"] = "Manual trigger fired"
            }
        };

        result.Response = new JObject
        {
            ["Results"] = items,
            ["SuccessCount"] = 1,
            ["ErrorCount"] = 0
        };

        result.Meta = new JObject
        {
            ["Host"] = Environment.MachineName
        };

        // The result is already complete when it is stored and when Triggered handlers read it.
        result.Status.State = "Completed";
        result.Status.MarkEnd();

        // Output sauber im Context speichern
        ctx.SetAgentOutput(this, result, isTrigger: true);

        // Downstream-Agents informieren
        await FireAsync(ctx, ct);

        return result;
    }
}

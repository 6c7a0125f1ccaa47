using CYBEVO.Services;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

/// <summary>StopWorkflow has no parameters.</summary>
public class StopWorkflowActionDefinition
{
}

/// <summary>
/// Ends the run after this action (the engine counts it as Completed) and stops a started workflow.
/// </summary>
public class StopWorkflowAction : BaseAction<StopWorkflowActionDefinition>
{
    public override string AgentType => "StopWorkflow";
    public override string Version => "1.0.0";

    public override Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
    {
        var result = CreateResult(new JObject());
        var by = Name ?? AgentType;
        ctx.RequestStop(by, $"Action '{by}' stopped the workflow.");
        App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new { Event = "StopRequested", Action = by }));
        CompleteResult(result, new JObject { ["StopRequestedBy"] = by });
        ctx.SetActionOutput(this, result);
        return Task.FromResult(result);
    }
}

/*
 * Core agent contracts: IAgent gives identity, version, the last AgentResult and ExecuteAsync,
 * which takes the workflow definition and its context. IHasSchema adds JSON input and output
 * schemas. Three enums carry step, run and running-or-stopped states.
 */
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins
{
    public enum AgentState
    {
        Running,
        Completed,
        Failed,
        Cancelled,
        Skipped,
        Idle,
        Warning
    }

    public enum WorkflowState
    {
        Running,
        Completed,
        Failed,
        Cancelled,
        NotExecuted
    }

    public enum WorkflowStatus
    {
        Running,
        Stopped
    }

    public interface IAgent
    {
        string AgentType { get; }
        string Version { get; }
        string ID { get; }
        string Name { get; }
        AgentResult Result { get; }
        /// <summary>
        /// When ct is left out it is CancellationToken.None, and that token can never be cancelled.
        /// </summary>
        Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default);
    }

    public interface IHasSchema
    {
        JObject InputSchema { get; }
        JObject OutputSchema { get; }
    }
}

#pragma warning disable CS8625
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CYBEVO.Plugins.Triggers
{
    /// <summary>
    /// Triggers start workflows by raising Triggered; disposing must release what StartAsync set
    /// up.
    /// </summary>
    public interface ITrigger : IAgent, IDisposable
    {
        /// <summary>
        /// Handlers are asynchronous and receive the context and a token.
        /// </summary>
        event Func<WorkflowContext, CancellationToken, Task> Triggered;
        Task StartAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default);
        Task StopAsync(WorkflowDefinition wf);
    }
}

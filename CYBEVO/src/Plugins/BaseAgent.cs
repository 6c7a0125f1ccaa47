/*
 * Provides the shared base for agents. A subclass implements ExecuteAsync, calls CreateResult when
 * a run starts to open a result in the Running state, and passes that result to CompleteResult
 * when the run ends to attach the response and the final state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Services;

namespace CYBEVO.Plugins
{
    /// <summary>
    /// 所有Agent的抽象基类。
    /// 子类只需实现 ExecuteAsync，属性在反序列化时自动填充。
    /// 触发器/动作类型名由 [AgentType("Name", "Version")] 特性声明。
    /// </summary>
    public abstract class BaseAgent<TDef> : IAgent
    {
        public abstract string AgentType { get; }
        /// <summary>编译时声明的默认版本（如 "1.00"）</summary>
        public abstract string Version { get; }
        /// <summary>工作流 union 逻辑选出来的最终版本（实际执行绑定）</summary>
        public string? EffectiveVersion { get; set; }
        public string? Name { get; init; }
        public TDef? Definition { get; set; }

        public string ID { get; init; } = Guid.NewGuid().ToString();

        public AgentResult? Result { get; protected set; }

        // 子类实现具体执行逻辑
        public abstract Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default);

        /// <summary>
        /// Builds the run's result from the agent's own fields. Name falls back to AgentType, and
        /// the version prefers the EffectiveVersion chosen for the workflow over the compiled
        /// Version. When no parameters are passed, Definition is serialized to a JObject instead.
        /// </summary>
        protected AgentResult CreateResult(JObject? parameters = null)
        {
            var res = new AgentResult
            {
                Name = Name ?? AgentType,
                Type = AgentType,
                Version = EffectiveVersion ?? Version,
                Parameters = parameters ?? JObject.FromObject(Definition!),
                Status = new AgentStatus { State = "Running", StartTime = DateTime.UtcNow },
            };
            // Result is overwritten on each call, so it always points at the result of the most
            // recent CreateResult call on this instance.
            Result = res;
            return res;
        }

        protected void CompleteResult(AgentResult result, JObject response, bool success = true, JObject? meta = null)
        {
            // Fills the run's own result, so concurrent runs of one action instance stay apart.
            result.Response = response;
            // A null meta keeps whatever Meta already holds rather than clearing it.
            result.Meta = meta ?? result.Meta;
            // The success flag chooses between the two final states; the state is set before
            // MarkEnd is called.
            result.Status.State = success ? "Completed" : "Failed";
            result.Status.MarkEnd();
        }
    }
}

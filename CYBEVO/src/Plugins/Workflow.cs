/*
 * Defines the workflow blueprint (trigger, actions, error actions, policies, timeout, initial
 * data), a per-run WorkflowResult snapshot, a per-run WorkflowExecutionInstance, and JSON helpers
 * for log lines. WorkflowDefinition raises StatusChanged only when Status actually changes. That
 * event is queued onto the UI dispatcher when the setter runs off the UI thread. The run, stop and
 * trigger events are raised through internal or public helper methods on the caller's thread.
 * WorkflowExecutionInstance holds one run's context, action results and a cancellation source, and
 * Complete cancels that source.
 */
using Microsoft.UI.Dispatching;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Plugins.Actions;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CYBEVO.Plugins
{
    /// <summary>
    /// 工作流定义: 触发器 + 动作列表 + 输出上下文
    /// 此状态相当于”蓝图”或”可执行模板” 维护执行状态和元数据
    /// </summary>
    public class WorkflowDefinition
    {
        /// <summary>工作流Id</summary>
        public string ID { get; } = System.Guid.NewGuid().ToString();

        /// <summary>工作流名称</summary>
        public string Name { get; set; } = "";

        /// <summary>工作流自动启动</summary>
        public bool Autostart { get; set; } = false;

        /// <summary>触发器(将json格式的tree解析为对应的触发器实例)</summary>
        public ITrigger? Trigger { get; set; } = null;

        /// <summary>动作列表(将json格式的tree解析为对应的动作实例)</summary>
        public List<IAction> Actions { get; set; } = new List<IAction>();

        /// <summary>动作执行完或发生错误后调用的动作列表(错误处理、清理等)</summary>
        public List<IAction> OnError { get; set; } = new List<IAction>();

        /// <summary>工作流级别统一输出 Json 块</summary>
        public WorkflowContext Output { get; set; } = null;

        /// <summary>动作报错处理策略</summary>
        public OnErrorPolicy OnErrorPolicy { get; set; } = new();

        /// <summary>Output 产生警告时的处理策略（默认 Continue）。
        /// Softwares 缺失记 warning 并写入 run-result，不中断工作流；
        /// 设为 Stop/Retry 时按对应策略处理。</summary>
        public OnWarningPolicy OnWarningPolicy { get; set; } = new();

        /// <summary>工作流超时时间（秒），默认 0 = 无限制</summary>
        public int TimeoutSeconds { get; set; } = 0;

        /// <summary>工作流初始数据，用于替换{...}的占位符</summary>
        public JObject? InitialData { get; set; } = null;

        /// <summary>执行相关属性，方便日志记录和前端显示，执行中Status为Running</summary>
        private WorkflowStatus status = WorkflowStatus.Stopped;

        /// <summary>运行状态变化事件（广播，多消费者）</summary>
        public event EventHandler<WorkflowStatus>? StatusChanged;
        // 非 UI 线程时通过 Dispatcher 排队触发，UI 线程上就地触发
        public WorkflowStatus Status
        {
            // Reads the backing field, which is set only through the setter below.
            get => status;
            set
            {
                // Assigning the current value again returns early, so subscribers never see a
                // repeated status.
                if (status == value) return;
                status = value;
                // A null MainDispatcher, or a call already on the UI thread, leads to an inline
                // invoke. Otherwise the callback is queued, and it reads the status field when it
                // runs, so a further change made before dispatch makes it report the newer value.
                if (App.MainDispatcher != null && !App.MainDispatcher.HasThreadAccess)
                    App.MainDispatcher.TryEnqueue(() => StatusChanged?.Invoke(this, status));
                else
                    StatusChanged?.Invoke(this, status);
            }
        }

        /// <summary>运行完成事件，由调度器在工作流执行完一次后广播</summary>
        public event EventHandler<WorkflowResult>? RunCompleted;
        /// <summary>
        /// Unlike StatusChanged, this and the other raise helpers below invoke handlers directly on
        /// the calling thread. When there are no subscribers, the call does nothing.
        /// </summary>
        internal void RaiseRunCompleted(WorkflowResult result) => RunCompleted?.Invoke(this, result);
        /// <summary>工作流因动作错误 Policy=Stop 自行停止时广播。</summary>
        public event EventHandler? StoppedByError;
        internal void RaiseStoppedByError() => StoppedByError?.Invoke(this, System.EventArgs.Empty);

        /// <summary>触发器后台监听异常广播</summary>
        public event Action<string, string>? TriggerError;
        /// <summary>
        /// This event carries a source string and a message string instead of the usual sender and
        /// event args.
        /// </summary>
        public void RaiseTriggerError(string source, string message) => TriggerError?.Invoke(source, message);

        /// <summary>触发器自行停止时广播（RepeatCount 用尽、手动触发器运行后）</summary>
        public event Action? TriggerStopped;
        /// <summary>
        /// The handler takes no arguments, so subscribers must already know which workflow they
        /// subscribed to.
        /// </summary>
        public void RaiseTriggerStopped() => TriggerStopped?.Invoke();

        /// <summary>启动工作流时的异常</summary>
        public Exception? StartError { get; internal set; }

        /// <summary>最近一次触发器错误信息</summary>
        internal string? LastTriggerError { get; set; }
    }

    /// <summary>
    /// Workflow整体执行结果，包含时间、触发器结果、动作结果列表
    /// 仅在每次工作流执行结束后保存在workflowInstance中，不做UI通知，也不再维护元数据
    /// </summary>
    public class WorkflowResult
    {
        /// <summary>工作流名称（部分结果时为来源工作流名）</summary>
        public string WorkflowName { get; set; } = "";
        /// <summary>执行开始时间戳</summary>
        public DateTime StartTime { get; set; } = DateTime.UtcNow;

        /// <summary>执行结束时间戳，未完成时为空</summary>
        public DateTime? EndTime { get; set; } = null;

        /// <summary>执行状态: 未开始/成功/失败/已停止（Warning 不在此五态，见 Issues）</summary>
        public WorkflowState State { get; set; } = WorkflowState.NotExecuted;

        /// <summary>触发器执行结果，内部包含Output {...} 输出Json块</summary>
        public AgentResult? Trigger { get; set; } = null;

        /// <summary>每个动作节点的执行结果，内部包含Output {...} 输出Json块</summary>
        public List<AgentResult> Actions { get; set; } = new List<AgentResult>();

        /// <summary>错误信息（仅失败时有值）</summary>
        public string? Error { get; set; } = null;

        /// <summary>问题汇总（Errors + Warnings，WorkflowInstance 维护）。Run Details「警告」页签
        /// 展示用，避免 UI 侧二次拼装（UI code-behind 只做显示，业务逻辑下移）</summary>
        [JsonIgnore]
        public RunIssues? Issues { get; set; }

        // ---- 控制台输出字段：仅运行时使用，不序列化到默认输出 ----
        /// <summary>动态输出：ID/Name → 输出 Json 块（key = Id ?? Name），不序列化</summary>
        [JsonIgnore]
        public IReadOnlyDictionary<string, JObject>? Outputs { get; set; }

        /// <summary>触发器输出 Json</summary>
        [JsonIgnore]
        public JObject? TriggerOutput { get; set; } = null;

        /// <summary>总执行耗时（秒）</summary>
        [JsonIgnore]
        public double? ElapsedSeconds
        {
            // Stays null until EndTime is set, for example by Complete. With StartTime 10:00:00.0
            // and EndTime 10:00:02.5, it returns 2.5.
            get
            {
                if (EndTime == null) return null;
                // StartTime defaults to the moment of construction, so the value covers the time
                // from creating the object to completing it.
                return (EndTime.Value - StartTime).TotalSeconds;
            }
        }

        /// <summary>标记执行结束</summary>
        public void Complete() => EndTime = DateTime.UtcNow;

    }

    /// <summary>日志用 JSON 辅助方法。</summary>
    public static class LogJson
    {
        /// <summary>紧凑对象序列化（无缩进/换行），用于工作流执行跟踪等结构化日志行，
        /// 便于按 `}{` 边界切分事件。</summary>
        public static string Obj(object? o) => Newtonsoft.Json.JsonConvert.SerializeObject(o, Newtonsoft.Json.Formatting.None);

        /// <summary>写出/搜索类 Agent 内容字段截断：克隆 token，将其中所有超过 <paramref name="maxChars"/>
        /// 的字符串值截断为 “前×字符…(+N chars)” 形式；短值原样保留。原 token 不受影响。</summary>
        public static JToken? Trim(JToken? token, int maxChars = 1000)
        {
            // A null token gives null. The rest of the method works on a deep clone, so the
            // caller's token is never modified.
            if (token == null) return null;
            var clone = token.DeepClone();
            // For a container, this collects every string value at any depth. A bare string value
            // becomes a one-item list, and any other token gives an empty list, so the clone is
            // returned unchanged. The list is materialized before the loop edits the values.
            var values = clone is JContainer c
                ? c.DescendantsAndSelf().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList()
                : (clone is JValue j && j.Type == JTokenType.String ? new List<JValue> { j } : new List<JValue>());
            foreach (var v in values)
            {
                // Only strings longer than maxChars change. With maxChars 1000, a 1500-character
                // string becomes its first 1000 characters followed by "… (+500 chars)". A string
                // of exactly 1000 characters stays as it is.
                if (v.Value is string s && s.Length > maxChars)
                    v.Value = $"{s[..maxChars]}… (+{s.Length - maxChars} chars)";
            }
            return clone;
        }
    }

    /// <summary>
    /// 工作流执行实例:代表一次单独的运行，包含唯一的执行上下文, 记录运行时的状态和结果
    /// 唯一ID InstanceId, 开启时间戳 StartTime，动作结果列表 ActionResults，执行状态 State
    /// 此状态在执行开始前创建，执行结束后更新并保存，不做UI通知，不在结果中记录所有动作的完整参数
    /// </summary>
    public class WorkflowExecutionInstance
    {
        /// <summary>唯一的实例ID，方便查询和日志记录</summary>
        public Guid InstanceId { get; } = Guid.NewGuid();

        /// <summary>本次执行引用的工作流定义</summary>
        public WorkflowDefinition Definition { get; }

        /// <summary>执行上下文：包含工作流元数据、触发器状态、动作结果等</summary>
        public WorkflowContext Context { get; }

        /// <summary>执行开始时间</summary>
        public DateTime StartTime { get; } = DateTime.UtcNow;

        /// <summary>动作执行结果集合，在执行动作Actions时逐步收集；在所有动作Actions执行完成后根据配置继续执行Error部分</summary>
        public List<AgentResult> ActionResults { get; } = new List<AgentResult>();

        /// <summary>执行结束时间，执行中为空</summary>
        public DateTime? EndTime { get; private set; } = null;

        /// <summary>执行状态: 成功/失败/已停止</summary>
        public WorkflowState State { get; private set; } = WorkflowState.NotExecuted;

        /// <summary>触发器结果</summary>
        public AgentResult? TriggerResult { get; set; } = null;

        /// <summary>
        /// Each run gets its own source, so cancelling one run does not touch the others. Complete
        /// cancels it, which ends anything observing its token once the run finishes.
        /// </summary>
        public CancellationTokenSource Cts { get; } = new CancellationTokenSource();

        /// <summary>
        /// Both arguments are stored as given, without any check.
        /// </summary>
        public WorkflowExecutionInstance(WorkflowDefinition def, WorkflowContext ctx)
        {
            Definition = def;
            Context = ctx;
        }

        /// <summary>完成工作流: 设置最终状态,EndTime</summary>
        public void Complete(WorkflowState state)
        {
            // State and EndTime are written before Cancel, so callbacks registered on the token
            // already see the final state when they run. Calling Complete again overwrites both
            // values, and cancelling again has no further effect.
            State = state;
            EndTime = DateTime.UtcNow;
            Cts.Cancel();
        }
    }
}

/*
 * Describes a workflow's JSON shape and builds agents by type name. AgentFactory keeps a
 * case-insensitive map from type names to agent types, filled through Register. TryCreate looks a
 * name up in that map, and Create then builds the instance by reflection. Create sets Name, sets
 * Version when one is given, and fills Definition from the JSON parameters.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Services;
using Microsoft.UI.Dispatching;

namespace CYBEVO.Plugins
{
    /// <summary>
    /// 工作流JSON
    /// </summary>
    public class WorkflowJson
    {
        /// <summary>工作流名称</summary>
        public string Name { get; set; } = "";
        /// <summary>是否自动启动 (可选，顶级设置)</summary>
        public bool Autostart { get; set; } = false;

        /// <summary>触发器JSON</summary>
        public TriggerJson Trigger { get; set; } = new TriggerJson();

        /// <summary>动作列表JSON</summary>
        public List<Actions.ActionJson> Actions { get; set; } = new List<Actions.ActionJson>();
        /// <summary>Actions执行完（或发生错误）后调用的动作列表（错误处理）</summary>
        public List<Actions.ActionJson> OnError { get; set; } = new List<Actions.ActionJson>();

        /// <summary>工作流初始数据</summary>
        public JObject? InitialData { get; set; }

        /// <summary>工作流超时时间（秒），0=无限制</summary>
        public int TimeoutSeconds { get; set; } = 0;

        /// <summary>Action出错时的处理策略（默认 CancelRun，见 OnErrorPolicy 的 Strategy）</summary>
        public OnErrorPolicy OnErrorPolicy { get; set; } = new();

        /// <summary>Output 产生警告时的处理策略（默认 Continue）。
        /// Softwares 缺失记 warning 并写入 run-result，不中断工作流；
        /// 设为 Stop/Retry 时按对应策略处理。</summary>
        public OnWarningPolicy OnWarningPolicy { get; set; } = new();

    }

    /// <summary>
    /// Agent工厂：按类型名反射创建Agent实例。
    /// 新Agent只需在此注册一次：AgentFactory.Register<CopyFilesAgent>("CopyFiles");
    /// </summary>
    public static class AgentFactory
    {
        /// <summary>
        /// Keys ignore case, so "copyfiles" finds a type registered as "CopyFiles". Registering the
        /// same name again replaces the earlier type.
        /// </summary>
        private static readonly Dictionary<string, Type> _registry =
            new(StringComparer.OrdinalIgnoreCase);

        /// <summary>注册Agent类型</summary>
        public static void Register<TAgent>(string typeName) where TAgent : IAgent
            => _registry[typeName] = typeof(TAgent);

        /// <summary>获取所有已注册类型名（用于AI上下文）</summary>
        public static IReadOnlyDictionary<string, Type> Registered => _registry;

        /// <summary>尝试按类型名创建Agent实例</summary>
        public static bool TryCreate(string typeName, string name, string version,
            JObject parameters, out IAgent instance)
        {
            // An unknown type name never throws: the caller gets false and a null instance.
            if (!_registry.TryGetValue(typeName, out var t))
            {
                instance = null;
                return false;
            }
            // A null name falls back to the type name, so Create receives null only when it is
            // called directly.
            instance = Create(t, name ?? typeName, version, parameters);
            return true;
        }

        /// <summary>通用创建：设置Name/Version + 反序列化Definition（如有）</summary>
        public static IAgent Create(Type t, string name, string version, JObject parameters)
        {
            // The agent type needs a public parameterless constructor; otherwise
            // Activator.CreateInstance throws.
            var agent = (IAgent)Activator.CreateInstance(t);

            // set Name property
            var nameProp = t.GetProperty("Name");
            // Name is set only when the type has a public settable Name. A null name falls back to
            // the agent's own AgentType.
            if (nameProp != null && nameProp.CanWrite && nameProp.SetMethod != null)
                nameProp.SetValue(agent, name ?? agent.AgentType);

            // set Version property if provided
            var versionProp = t.GetProperty("Version");
            // A null or blank version leaves the agent's default Version in place.
            if (!string.IsNullOrWhiteSpace(version) && versionProp != null && versionProp.CanWrite && versionProp.SetMethod != null)
                versionProp.SetValue(agent, version);

            // deserialize Definition by reflection (concrete agents expose public TDef Definition { get; set; })
            var defProp = t.GetProperty("Definition", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            if (defProp != null && defProp.CanWrite && defProp.SetMethod != null)
            {
                var defType = defProp.PropertyType;
                // Newtonsoft converts the parameters to the property's declared type. For example,
                // null parameters give a new default instance of that type, so Definition is never
                // left null.
                object? def = parameters?.ToObject(defType) ?? Activator.CreateInstance(defType);
                defProp.SetValue(agent, def);
            }

            return agent;
        }
    }
}

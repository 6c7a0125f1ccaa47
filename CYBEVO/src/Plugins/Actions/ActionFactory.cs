/*
 * Creates actions from their JSON description through AgentFactory and copies the error and
 * warning policies onto the created action. The overload that takes a context first merges the
 * ActionParameters entry named after the action into a copy of its parameters.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;

namespace CYBEVO.Plugins.Actions
{
    public static class ActionFactory
    {
        public static void Register<TAction>(string type) where TAction : IAction => AgentFactory.Register<TAction>(type);

        public static IAction Create(ActionJson json)
        {
            // An unregistered type is an error here, not a null result.
            if (!AgentFactory.TryCreate(json.Type, json.Name, json.Version, json.Parameters, out var agent)) throw new InvalidOperationException(
                $"Unknown Action type '{json.Type}'. " +
                $"Action was NOT registered. Add ActionFactory.Register<{json.Type}>(\"{json.Type}\")");

            var action = (IAction)agent;
            action.OnErrorPolicy = json.OnErrorPolicy;
            action.OnWarningPolicy = json.OnWarningPolicy;
            return action;
        }

        /// <summary>
        /// Like <see cref="Create(ActionJson)"/>, but with <see cref="WorkflowContext.TryGetActionParameters"/> merged over the action's parameters.
        /// </summary>
        public static IAction Create(ActionJson json, WorkflowContext ctx)
        {
            // Without a name or a matching entry, the description is used unchanged.
            if (json.Name == null || !ctx.TryGetActionParameters(json.Name, out var overrides)) return Create(json);

            // Merge writes into its target, so the parameters are deep-cloned first and the
            // caller's ActionJson keeps its own values.
            var clone = new ActionJson
            {
                Type = json.Type,
                Name = json.Name,
                ID = json.ID,
                Version = json.Version,
                Parameters = ActionParameterOverrides.Merge((JObject)json.Parameters.DeepClone(), overrides),
                OnErrorPolicy = json.OnErrorPolicy,
                OnWarningPolicy = json.OnWarningPolicy,
                Condition = json.Condition,
                Description = json.Description,
                Enabled = json.Enabled
            };
            return Create(clone);
        }
    }
}

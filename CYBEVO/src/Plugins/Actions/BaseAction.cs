using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>Base class for actions (recommended).</summary>
    public abstract class BaseAction<TDef> : BaseAgent<TDef>, IAction
    {
        public OnErrorPolicy? OnErrorPolicy { get; set; }
        public OnWarningPolicy? OnWarningPolicy { get; set; }

        /// <summary>
        /// A copy of this action with <paramref name="parameters"/> deep-merged into its parameters (objects are merged, scalars and arrays of the override win),
        /// bound to the version this action was executing at.
        /// </summary>
        public IAction WithParameters(JObject parameters)
        {
            // The definition is serialized to a fresh JObject, so the merge never changes this
            // action's own Definition.
            var merged = ActionParameterOverrides.Merge(JObject.FromObject(Definition), parameters);

            // EffectiveVersion pins the copy to the version this action resolved to, even when its
            // declared version is open.
            var withOverrides = (IAction)AgentFactory.Create(GetType(), Name, EffectiveVersion, merged);
            // Policies are not part of Definition, so they have to be copied by hand or the copy
            // would run without them.
            withOverrides.OnErrorPolicy = OnErrorPolicy;
            withOverrides.OnWarningPolicy = OnWarningPolicy;
            return withOverrides;
        }
    }
}

/*
 * Names match case-insensitively, and a matched property keeps the target's spelling. The target
 * is changed in place and returned. Example: {"A":{"x":1,"y":2},"B":[1]} merged with
 * {"a":{"y":3},"B":[2]} gives {"A":{"x":1,"y":3},"B":[2]}.
 */
using Newtonsoft.Json.Linq;
using System;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Deep-merges ActionParameters overrides into an action's parameters. Objects merge recursively, everything else is replaced.
    /// </summary>
    public static class ActionParameterOverrides
    {
        public static JObject Merge(JObject target, JObject overrides)
        {
            foreach (var prop in overrides.Properties())
            {
                var existing = target.Property(prop.Name, StringComparison.OrdinalIgnoreCase);
                if (existing?.Value is JObject targetObj && prop.Value is JObject overrideObj)
                {
                    Merge(targetObj, overrideObj);
                    continue;
                }

                // Values are deep-cloned, so the target holds its own copies apart from the
                // overrides object.
                if (existing is not null)
                    existing.Value = prop.Value.DeepClone();
                else
                    target[prop.Name] = prop.Value.DeepClone();
            }

            return target;
        }
    }
}

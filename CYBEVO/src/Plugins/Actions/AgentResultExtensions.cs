/*
 * Flattens an AgentResult into a JObject with name, type, timing and state at the top level.
 * Copies of Response and Meta are added when present, along with a nested Status block.
 */
using Newtonsoft.Json.Linq;
using System;

namespace CYBEVO.Plugins.Actions
{
    public static class AgentResultExtensions
    {
        public static JObject ToJObject(this AgentResult result)
        {
            // A null result yields an object holding only an Error entry instead of throwing.
            if (result == null)
                return new JObject { ["Error"] = "null result" };

            // Without a Status, StartTime, EndTime and State become JSON nulls, and a missing Name
            // or Type becomes an empty string.
            var obj = new JObject
            {
                ["Name"] = result.Name ?? "",
                ["Type"] = result.Type ?? "",
                ["StartTime"] = result.Status?.StartTime,
                ["EndTime"] = result.Status?.EndTime,
                ["State"] = result.Status?.State
            };

            // optionale Felder
            if (result.Response != null)
                obj["Response"] = result.Response.DeepClone();

            // Response and Meta are deep-copied, so the returned tree shares no nodes with the
            // result.
            if (result.Meta != null)
                obj["Meta"] = result.Meta.DeepClone();

            // Status-Block
            if (result.Status != null)
            {
                // The same state and times are repeated here next to the errors, warnings and
                // elapsed seconds.
                obj["Status"] = new JObject
                {
                    ["State"] = result.Status.State,
                    ["Errors"] = new JArray(result.Status.Errors),
                    ["Warnings"] = new JArray(result.Status.Warnings),
                    ["StartTime"] = result.Status.StartTime,
                    ["EndTime"] = result.Status.EndTime,
                    ["ElapsedSeconds"] = result.Status.ElapsedSeconds
                };
            }

            return obj;
        }
    }
}

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>Represents the JSON structure describing an action.</summary>
    public class ActionJson
    {
        public string Type { get; set; } = "";
        public string? Name { get; set; }
        public string? ID { get; set; }
        public string? Version { get; set; }
        public JObject Parameters { get; set; } = new();
        public OnErrorPolicy? OnErrorPolicy { get; set; }
        public OnWarningPolicy? OnWarningPolicy { get; set; }

        public string? Condition { get; set; }
        public string? Description { get; set; }

        /// <summary>
        /// If not set, it will be considered enabled.
        /// Setting it to false will skip the action during execution.
        /// </summary>
        public bool? Enabled { get; set; }

        /// <summary>
        /// JsonIgnore keeps this derived value out of saved JSON, so only Enabled is written and
        /// read.
        /// </summary>
        [JsonIgnore]
        public bool IsEnabled => Enabled != false;
    }
}

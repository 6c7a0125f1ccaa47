using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Triggers;

/// <summary>
/// Um ein Trigger zu beschreiben
/// </summary>
public class TriggerJson
{
    /// <summary>
    /// Name and Version are handed to AgentFactory along with Type and Parameters.
    /// </summary>
    public string Name { get; set; }
    public string Version { get; set; }
    public string Type { get; set; } = "";
    public JObject Parameters { get; set; } = new();
}

/*
 * Models the outcome of an agent run as a JSON-serializable object. It holds identifying fields,
 * input parameters, an optional JSON response and metadata, plus a nested status that tracks
 * state, UTC timing, warnings, errors and a retry count.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins;

public class AgentResult
{
    public string Name { get; set; } = "";

    public string Type { get; set; } = "";

    public string Version { get; set; } = "1.0.0";

    public JObject Parameters { get; set; } = new JObject();

    public JObject? Response { get; set; }

    public AgentStatus Status { get; set; } = new AgentStatus();

    public JObject? Meta { get; set; }

    /// <summary>
    /// Serializes the whole object graph, including the nested Status. Output is indented by
    /// default; pass false to get a single line.
    /// </summary>
    public string ToJson(bool indented = true) =>
        JsonConvert.SerializeObject(this, indented ? Formatting.Indented : Formatting.None);
}

public class AgentStatus
{
    public string State { get; set; } = "Running";

    public DateTime StartTime { get; set; } = DateTime.UtcNow;

    public DateTime? EndTime { get; set; }

    // ElapsedSeconds does not get serialized as it's redundant with the times
    [JsonIgnore]
    public double? ElapsedSeconds =>
        EndTime.HasValue
            ? (EndTime.Value - StartTime).TotalSeconds
            : (double?)null;

    public List<string> Warnings { get; set; } = new List<string>();

    public List<string> Errors { get; set; } = new List<string>();

    public int RetryCount { get; set; } = 0;

    /// <summary>
    /// Stamps EndTime in UTC, which makes ElapsedSeconds non-null. Calling it again moves the end
    /// time forward.
    /// </summary>
    public void MarkEnd() => EndTime = DateTime.UtcNow;
}

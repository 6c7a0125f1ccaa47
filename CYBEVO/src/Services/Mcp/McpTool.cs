using Newtonsoft.Json.Linq;

namespace CYBEVO.Services.Mcp;

/// <summary>
/// One tool the MCP server offers: its name and description as the model sees it, the JSON
/// schema of its arguments, and the handler that does the work. The handler returns a JToken
/// (serialised on the way out) and may throw McpToolException with a message fit to show.
/// </summary>
/// <param name="Changes">True for a tool that changes what CYBEVO holds (saves or deletes), as
/// opposed to one that only reads. Reaches the client as the readOnlyHint and destructiveHint
/// annotations.</param>
public sealed record McpTool(
    string Name,
    string Description,
    JObject InputSchema,
    Func<JObject, CancellationToken, Task<JToken>> Handler,
    bool Changes = false);

/// <summary>A failure caused by the request rather than by the program: a name that does not
/// fit, an id that is not there. It comes back as a tool result with isError, so the message
/// is shown to the model, instead of as a protocol error.</summary>
public sealed class McpToolException(string message) : Exception(message);

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Services.Mcp;

/// <summary>
/// A small MCP server. MCP is JSON-RPC 2.0, so this is transport-agnostic: HandleAsync takes
/// the request and returns the response, whatever carries the messages.
/// https://modelcontextprotocol.io
///
/// Only what normal clients use is implemented: initialize, ping, tools/list and tools/call. A
/// notification, a message without an id, needs no answer. Every request gets a single response.
/// </summary>
public static class McpServer
{
    /// <summary>The protocol versions we can speak, newest first. An older client still gets a
    /// working answer: when we cannot match what it asks for, we offer our newest version,
    /// and the spec lets the client decide whether that fits it.</summary>
    static readonly string[] ProtocolVersions = ["2025-06-18", "2025-03-26", "2024-11-05"];

    public const string ServerName = "cybevo";

    /// <summary>Sent to the client in the answer to initialize, as a short guide to workflows
    /// and tools. Clients differ in whether they show it to the model.</summary>
    public const string Instructions =
        "CYBEVO is a Windows workflow automation app. " +
        "A workflow is JSON: Name, Trigger {Type, Name, Parameters}, Actions [{Type, Name, Parameters, ...}], " +
        "optional OnError actions, InitialData and policies. " +
        "Placeholders: {{InitialData.key}}, {{<ActionName>.Response...}}, {{Trigger...}}, %date/system% values, " +
        "{{connector.<Name>.<Field>}} for a saved connector's URL, key or token (list_connectors names them). " +
        "File names can be set: XRechnung FileNamePattern / ZugferdFileNamePattern / KositReportFileNamePattern " +
        "(its own invoice as {{<XRechnungName>.Invoice.BT1}}), \"path > name\" in SMTP Attachments, NewName in SMB and the File/Printer trigger, " +
        "FileName (suggested name) in SaveAs; dates as {now:yyyy-MM-dd} or %yyyy%%MM%%dd%, %random% for 8 random characters. " +
        "Container actions hold further actions in their Parameters: If in Do and Else, Loop in Do ({{item}} inside), " +
        "Parallel in Branches [{Name, Actions}] (branches run at the same time, the actions of one branch in order). " +
        "A Code action runs JavaScript to reshape data: it reads 'data' (data.InitialData, data.<ActionName>.Response, the same paths as {{…}}) " +
        "and 'input' (the output of the action before) and returns an object, read later as {{<CodeName>.Response.key}}; {{…}} inside its Code is not replaced. " +
        "Action names are unique in the whole workflow, nested ones included. " +
        "\"Enabled\": false on an action switches it off (shown as Off); true or no Enabled switches it on. " +
        "list_action_types names the available triggers and actions; call it again with 'types' for the details of the ones you use. " +
        "get_templates lists example workflows; get_templates with 'id' gives one in full. " +
        "For a small change to a saved workflow (turn an action on or off, change a parameter, remove or add an action) use edit_workflow instead of sending the whole JSON. " +
        "Use validate_workflow before save_workflow, and run_workflow to test. run_workflow runs the actions for real (it sends mails, writes files, prints), so test with safe parameters. " +
        "Two things ask the person at the PC and wait for the answer: the SaveAs action (Windows Save as dialog) and SMTP with Preview: true (the mail in a window: Send or Don't send). " +
        "In run_workflow they open on the user's screen; use Wait: Timeout / PreviewWait: Timeout with a short time, or leave Preview off, when nobody answers. " +
        "Documentation: https://cybevo-docs.example/en/";

    /// <summary>
    /// Handles one request. Returns null for a notification (no id): those are not answered.
    /// </summary>
    public static async Task<JObject?> HandleAsync(JObject message, CancellationToken ct)
    {
        // A request id may be a string or a number; it is echoed back as given, so no conversion
        // is done here.
        var id = message["id"];
        var method = message["method"]?.Type == JTokenType.String ? (string?)message["method"] : null;
        // A message with no id, a null id or no string method gets no answer at all, since a reply
        // with a null id cannot be matched to a request.
        if (id == null || id.Type == JTokenType.Null || method == null) return null;

        try
        {
            // Only these four methods exist; anything else becomes error -32601 inside the try, so
            // even an unknown method gets exactly one response.
            JToken result = method switch
            {
                "initialize" => Initialize(message["params"] as JObject),
                "ping" => new JObject(),
                "tools/list" => ListTools(),
                "tools/call" => await CallToolAsync(message["params"] as JObject, ct),
                _ => throw new RpcException(-32601, "Method not found: " + method)
            };
            // The id goes back as the same token the client sent, so the client can match the
            // answer to its request.
            return new JObject { ["jsonrpc"] = "2.0", ["id"] = id, ["result"] = result };
        }
        catch (RpcException ex)
        {
            // An RpcException already carries a JSON-RPC code and a message meant for the client,
            // so it is passed through as is and not logged.
            return Error(id, ex.Code, ex.Message);
        }
        catch (Exception ex)
        {
            // Anything else is unexpected, so the full exception is logged and the client gets the
            // generic internal error -32603 with only the message.
            App.Logger?.Log(LogLevel.Error, "MCP", method, ex.ToString());
            return Error(id, -32603, ex.Message);
        }
    }

    /// <summary>
    /// A null id becomes an explicit JSON null, because JSON-RPC requires the id member in every
    /// error response.
    /// </summary>
    public static JObject Error(JToken? id, int code, string message) => new()
    {
        ["jsonrpc"] = "2.0",
        ["id"] = id?.DeepClone() ?? JValue.CreateNull(),
        ["error"] = new JObject { ["code"] = code, ["message"] = message }
    };

    sealed class RpcException(int code, string message) : Exception(message) { public int Code { get; } = code; }

    static JObject Initialize(JObject? args)
    {
        var requested = args?["protocolVersion"]?.ToString() ?? "";
        // An unknown or missing version falls back to the newest one; for example "2023-01-01" is
        // answered with "2025-06-18".
        var version = ProtocolVersions.Contains(requested) ? requested : ProtocolVersions[0];
        var client = args?["clientInfo"];
        App.Logger?.Log(LogLevel.Info, "MCP", "Connected",
            $"{client?["name"] ?? "unknown client"} {client?["version"]} (protocol {version})");

        // Subscribe and listChanged are not implemented, and an empty capabilities.tools
        // tells a client so.
        return new JObject
        {
            ["protocolVersion"] = version,
            ["capabilities"] = new JObject { ["tools"] = new JObject() },
            ["serverInfo"] = new JObject
            {
                ["name"] = ServerName,
                ["title"] = "CYBEVO",
                ["version"] = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "0"
            },
            ["instructions"] = Instructions
        };
    }

    /// <summary>
    /// The two hints are always opposite: a tool with Changes true is reported as destructive and
    /// not read-only, every other tool as read-only.
    /// </summary>
    static JObject ListTools() => new()
    {
        ["tools"] = new JArray(CybevoTools.All.Select(t => new JObject
        {
            ["name"] = t.Name,
            ["description"] = t.Description,
            ["inputSchema"] = t.InputSchema,
            ["annotations"] = new JObject { ["readOnlyHint"] = !t.Changes, ["destructiveHint"] = t.Changes }
        }))
    };

    static async Task<JObject> CallToolAsync(JObject? args, CancellationToken ct)
    {
        // An empty or missing name never matches a tool, so it ends in the same "Unknown tool"
        // protocol error as a misspelt one.
        var name = args?["name"]?.ToString() ?? "";
        var tool = CybevoTools.All.FirstOrDefault(t => t.Name == name)
            ?? throw new RpcException(-32602, "Unknown tool: " + name);
        // A missing or non-object arguments value becomes an empty object, so handlers can always
        // index into their arguments.
        var arguments = args?["arguments"] as JObject ?? new JObject();
        try
        {
            var output = await tool.Handler(arguments, ct);
            // Image output is checked first, because its wrapper object would otherwise go out
            // serialised as text with the whole base64 string.
            if (ToolImage.TryRead(output, out var mime, out var image, out var imageText))
                return new JObject
                {
                    // The image goes out as an image content block, next to its caption.
                    ["content"] = new JArray(
                        new JObject { ["type"] = "image", ["data"] = image, ["mimeType"] = mime },
                        new JObject { ["type"] = "text", ["text"] = imageText }),
                    ["isError"] = false
                };
            // A plain string result is sent without JSON quotes; anything else is sent as compact
            // JSON.
            return ToolResult(output is JValue str && str.Type == JTokenType.String
                ? str.Value?.ToString() ?? "" : output.ToString(Formatting.None), false);
        }
        // Failures that came from the request, reported back so the model can correct itself.
        catch (McpToolException ex) { return ToolResult(ex.Message, true); }
        catch (OperationCanceledException) when (ct.IsCancellationRequested) { throw; }
        catch (Exception ex)
        {
            // An unexpected failure is still reported as a tool result with isError rather than a
            // protocol error; the type name in front of the message gives the model more to go on.
            App.Logger?.Log(LogLevel.Error, "MCP", name, ex.ToString());
            return ToolResult(ex.GetType().Name + ": " + ex.Message, true);
        }
    }

    /// <summary>A tool result with one text content block. isError marks a failure that is
    /// reported to the model rather than as a protocol error, so it can fix the call.</summary>
    static JObject ToolResult(string text, bool isError) => new()
    {
        ["content"] = new JArray(new JObject { ["type"] = "text", ["text"] = text }),
        ["isError"] = isError
    };
}

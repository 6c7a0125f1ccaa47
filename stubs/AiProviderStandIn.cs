// STAND-IN: a loopback AI model provider for tests (no real model, nothing leaves 127.0.0.1).
// It speaks the two chat protocols the program uses: OpenAI-style `POST …/chat/completions` (the AI action,
// the assistant's OpenAI client) and Anthropic-style `POST /v1/messages`; any other path gets 404.
// Every reply is computed from the request, nothing is canned:
// - the last message is a tool result (OpenAI role "tool", Anthropic "tool_result" blocks) → the text
//   "Tool result: <its content>";
// - otherwise the last user text (string content, or all its text parts; other parts are named in brackets):
//   when the request offers tools and the text names one of them → a call to that tool, whose arguments are
//   the JSON object that follows the name in the text, or {};
//   else, when the text's last non-empty line is a JSON object → that line as the reply text;
//   otherwise "Echo: <text>".
// Start it with `new AiProviderStandIn()` (a free 127.0.0.1 port) and point the program at `BaseUrl`
// (`http://127.0.0.1:<port>/v1`): AppSettings.AIBaseUrl for the AI action, AssistantBaseUrl for the assistant.
// Compiled into the test project only (tests/CYBEVO.Tests/CYBEVO.Tests.csproj).
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace CYBEVO.Stubs;

public sealed class AiProviderStandIn : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly CancellationTokenSource _stop = new();
    private int _counter;

    /// <summary>The requests received, as JSON text, in the order they came (path first, then a space, then the body).</summary>
    public List<string> Requests { get; } = new();

    public int Port { get; }

    /// <summary>The base address the clients take, e.g. http://127.0.0.1:5123/v1.</summary>
    public string BaseUrl => $"http://127.0.0.1:{Port}/v1";

    public AiProviderStandIn()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        _listener.Start();
        _ = Task.Run(LoopAsync);
    }

    private async Task LoopAsync()
    {
        while (!_stop.IsCancellationRequested)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch { return; }
            _ = Task.Run(() => Answer(context));
        }
    }

    private void Answer(HttpListenerContext context)
    {
        var status = 200;
        string reply;
        try
        {
            var path = context.Request.Url?.AbsolutePath ?? "";
            using var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8);
            var body = reader.ReadToEnd();
            lock (Requests) Requests.Add(path + " " + body);

            if (context.Request.HttpMethod != "POST")
                (status, reply) = (405, Error("Only POST is answered here."));
            else if (path.EndsWith("/chat/completions", StringComparison.Ordinal))
                reply = OpenAi(JsonNode.Parse(body)!.AsObject());
            else if (path == "/v1/messages")
                reply = Anthropic(JsonNode.Parse(body)!.AsObject());
            else
                (status, reply) = (404, Error($"No route {path}."));
        }
        catch (Exception ex)
        {
            (status, reply) = (400, Error(ex.Message));
        }

        var bytes = Encoding.UTF8.GetBytes(reply);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }

    private static string Error(string message) => new JsonObject { ["error"] = new JsonObject { ["message"] = message } }.ToJsonString();

    // ---- OpenAI ----------------------------------------------------------------------------

    private string OpenAi(JsonObject request)
    {
        var messages = request["messages"]?.AsArray() ?? new JsonArray();
        var tools = (request["tools"]?.AsArray() ?? new JsonArray())
            .Select(t => t?["function"]?["name"]?.GetValue<string>()).OfType<string>().ToList();
        var last = messages.LastOrDefault()?.AsObject();

        var message = new JsonObject { ["role"] = "assistant" };
        string finish = "stop";
        string promptText;
        if (last?["role"]?.GetValue<string>() == "tool")
        {
            promptText = TextOf(last["content"]);
            message["content"] = "Tool result: " + promptText;
        }
        else
        {
            var user = messages.LastOrDefault(m => m?["role"]?.GetValue<string>() == "user");
            promptText = TextOf(user?["content"]);
            var call = ToolCall(promptText, tools);
            if (call is { } c)
            {
                finish = "tool_calls";
                message["content"] = null;
                message["tool_calls"] = new JsonArray(new JsonObject
                {
                    ["id"] = $"call_{Interlocked.Increment(ref _counter)}",
                    ["type"] = "function",
                    ["function"] = new JsonObject { ["name"] = c.Name, ["arguments"] = c.Arguments.ToJsonString() }
                });
            }
            else
            {
                message["content"] = TextReply(promptText);
            }
        }

        return new JsonObject
        {
            ["id"] = $"chatcmpl-{Interlocked.Increment(ref _counter)}",
            ["object"] = "chat.completion",
            ["model"] = request["model"]?.GetValue<string>() ?? "",
            ["choices"] = new JsonArray(new JsonObject { ["index"] = 0, ["message"] = message, ["finish_reason"] = finish }),
            ["usage"] = Usage(promptText, message.ToJsonString(), "prompt_tokens", "completion_tokens")
        }.ToJsonString();
    }

    // ---- Anthropic -------------------------------------------------------------------------

    private string Anthropic(JsonObject request)
    {
        var messages = request["messages"]?.AsArray() ?? new JsonArray();
        var tools = (request["tools"]?.AsArray() ?? new JsonArray())
            .Select(t => t?["name"]?.GetValue<string>()).OfType<string>().ToList();
        var last = messages.LastOrDefault()?.AsObject();

        var content = new JsonArray();
        var stop = "end_turn";
        string promptText;
        var results = last?["content"] is JsonArray blocks
            ? blocks.Where(b => b?["type"]?.GetValue<string>() == "tool_result").ToList()
            : new List<JsonNode?>();
        if (results.Count > 0)
        {
            promptText = string.Join("\n", results.Select(r => TextOf(r?["content"])));
            content.Add(new JsonObject { ["type"] = "text", ["text"] = "Tool result: " + promptText });
        }
        else
        {
            var user = messages.LastOrDefault(m => m?["role"]?.GetValue<string>() == "user");
            promptText = TextOf(user?["content"]);
            var call = ToolCall(promptText, tools);
            if (call is { } c)
            {
                stop = "tool_use";
                content.Add(new JsonObject
                {
                    ["type"] = "tool_use",
                    ["id"] = $"toolu_{Interlocked.Increment(ref _counter)}",
                    ["name"] = c.Name,
                    ["input"] = c.Arguments
                });
            }
            else
            {
                content.Add(new JsonObject { ["type"] = "text", ["text"] = TextReply(promptText) });
            }
        }

        return new JsonObject
        {
            ["id"] = $"msg_{Interlocked.Increment(ref _counter)}",
            ["type"] = "message",
            ["model"] = request["model"]?.GetValue<string>() ?? "",
            ["role"] = "assistant",
            ["content"] = content,
            ["stop_reason"] = stop,
            ["usage"] = Usage(promptText, content.ToJsonString(), "input_tokens", "output_tokens")
        }.ToJsonString();
    }

    // ---- Shared ----------------------------------------------------------------------------

    /// <summary>A string as it is; a list of parts: the text parts' texts, other parts named in brackets.</summary>
    private static string TextOf(JsonNode? content) => content switch
    {
        null => "",
        JsonValue v when v.TryGetValue<string>(out var s) => s,
        JsonArray parts => string.Join("\n", parts.Select(p => p?["type"]?.GetValue<string>() switch
        {
            "text" => p["text"]?.GetValue<string>() ?? "",
            "file" => $"[file {p["file"]?["filename"]?.GetValue<string>()}]",
            "document" => $"[document {p["source"]?["media_type"]?.GetValue<string>()}]",
            "image_url" or "image" => "[image]",
            "tool_result" => TextOf(p["content"]),
            var other => $"[{other}]"
        })),
        _ => content.ToJsonString()
    };

    /// <summary>The offered tool the text names first (as a whole word), with the JSON object after the name, or {}.</summary>
    private static (string Name, JsonObject Arguments)? ToolCall(string text, List<string> tools)
    {
        (string Name, int At)? best = null;
        foreach (var tool in tools)
        {
            var m = Regex.Match(text, $@"(?<![A-Za-z0-9_]){Regex.Escape(tool)}(?![A-Za-z0-9_])");
            if (m.Success && (best == null || m.Index < best.Value.At || m.Index == best.Value.At && tool.Length > best.Value.Name.Length))
                best = (tool, m.Index);
        }
        if (best == null) return null;

        var rest = text[(best.Value.At + best.Value.Name.Length)..].TrimStart();
        return (best.Value.Name, rest.StartsWith('{') ? LeadingObject(rest) ?? new JsonObject() : new JsonObject());
    }

    /// <summary>The JSON object at the start of the text (the rest of the text may follow it).</summary>
    private static JsonObject? LeadingObject(string text)
    {
        try
        {
            var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(text), new JsonReaderOptions { AllowTrailingCommas = true });
            using var doc = JsonDocument.ParseValue(ref reader);
            return JsonNode.Parse(doc.RootElement.GetRawText())?.AsObject();
        }
        catch (JsonException) { return null; }
    }

    /// <summary>The last non-empty line when it is a JSON object, otherwise Echo: and the text.</summary>
    private static string TextReply(string text)
    {
        var lastLine = text.Split('\n').Select(l => l.Trim()).LastOrDefault(l => l.Length > 0) ?? "";
        if (lastLine.StartsWith('{'))
        {
            try
            {
                if (JsonNode.Parse(lastLine) is JsonObject) return lastLine;
            }
            catch (JsonException) { }
        }
        return "Echo: " + text;
    }

    /// <summary>Rough token counts (four characters a token) of what came in and what goes out.</summary>
    private static JsonObject Usage(string input, string output, string inName, string outName)
        => new() { [inName] = (input.Length + 3) / 4, [outName] = (output.Length + 3) / 4 };

    public void Dispose()
    {
        _stop.Cancel();
        try { _listener.Stop(); _listener.Close(); } catch { }
    }
}

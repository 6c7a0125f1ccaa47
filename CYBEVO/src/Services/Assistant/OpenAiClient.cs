/*
 * Adapts the provider-neutral conversation to the OpenAI Chat Completions format. AddUser and
 * AddToolResults append messages to the inherited Messages list. SendAsync posts a copy of that
 * list with the system prompt in front, then records the assistant reply, with any tool calls,
 * back into Messages. Each tool result's tool_call_id comes from the ToolCall that SendAsync
 * returned, so both sides use the same ids.
 */
using System.Net.Http;

using Newtonsoft.Json.Linq;

using CYBEVO.Services.Mcp;

namespace CYBEVO.Services.Assistant;

// =====================================================================
// OpenAI Chat Completions (tool calls)
// - system prompt as a system message
// - tool_calls assistant message, tool results as role=tool
// - stateless: the full message list is sent on every request
// =====================================================================
internal sealed class OpenAiClient : ProviderClient
{
    public OpenAiClient(AssistantConfig config) : base(config) { }

    public override void AddUser(string text, IReadOnlyList<AssistantAttachment> files)
    {
        ShrinkOldResults();

        // With no attachments the content is a plain string; with any, it becomes an array of
        // typed parts.
        if (files.Count == 0)
        {
            Messages.Add(new JObject { ["role"] = "user", ["content"] = text });
            return;
        }

        // The text part comes first and is never empty; a placeholder stands in when only files
        // were sent.
        var content = new JArray
        {
            new JObject { ["type"] = "text", ["text"] = text.Length > 0 ? text : "(see the attachments)" }
        };
        foreach (var f in files)
        {
            switch (f.Kind)
            {
                case AttachmentKind.Image:
                    // Images are inlined as a Base64 data URL carrying the attachment's own MIME
                    // type.
                    content.Add(new JObject
                    {
                        ["type"] = "image_url",
                        ["image_url"] = new JObject { ["url"] = "data:" + f.MimeType + ";base64," + Convert.ToBase64String(f.Data) }
                    });
                    break;
                case AttachmentKind.Pdf:
                    // PDFs go as a file part whose data URL always uses application/pdf.
                    content.Add(new JObject
                    {
                        ["type"] = "file",
                        ["file"] = new JObject
                        {
                            ["filename"] = f.FileName,
                            ["file_data"] = "data:application/pdf;base64," + Convert.ToBase64String(f.Data)
                        }
                    });
                    break;
                default:
                    // Any other attachment kind is sent as the text that FileText produces.
                    content.Add(new JObject { ["type"] = "text", ["text"] = FileText(f) });
                    break;
            }
        }

        Messages.Add(new JObject { ["role"] = "user", ["content"] = content });
        PruneAttachments();
    }

    public override async Task<ModelTurn> SendAsync(string system, IReadOnlyList<McpTool> tools, CancellationToken ct)
    {
        // The system prompt is added only to the outgoing copy, not to Messages. The deep clones
        // keep the request body from sharing tokens with the stored history.
        var messages = new JArray { new JObject { ["role"] = "system", ["content"] = system } };
        foreach (var m in Messages) messages.Add(m.DeepClone());

        var body = new JObject
        {
            ["model"] = Config.Model,
            ["messages"] = messages
        };
        // The tools key is left out entirely when no tools are offered.
        if (tools.Count > 0)
        {
            // The schema is cloned before Simplify rewrites it in place, so the tool's own
            // InputSchema stays unchanged.
            body["tools"] = new JArray(tools.Select(t => new JObject
            {
                ["type"] = "function",
                ["function"] = new JObject
                {
                    ["name"] = t.Name,
                    ["description"] = t.Description,
                    ["parameters"] = Simplify(t.InputSchema.DeepClone())
                }
            }));
        }

        var data = await PostAsync(
            Config.BaseUrl + "/chat/completions",
            body,
            r =>
            {
                // No Authorization header is sent when the key is empty.
                if (Config.Key.Length > 0)
                    r.Headers.TryAddWithoutValidation("Authorization", "Bearer " + Config.Key);
            },
            ct);

        // Only the first choice is read. A response without a message there raises
        // AssistantException.
        var message = data["choices"]?.FirstOrDefault()?["message"] as JObject
            ?? throw new AssistantException(Loc.Get("Assistant_EmptyAnswer"));

        var text = ContentText(message["content"]);

        var calls = new List<ToolCall>();
        var rawCalls = new JArray();
        foreach (var tc in message["tool_calls"] as JArray ?? new JArray())
        {
            // A missing or empty id gets a generated one from the message count and call index.
            // For example, the first call while Messages holds seven entries becomes call_7_0, so
            // the later tool result can still point at it.
            var id = tc["id"]?.ToString() is { Length: > 0 } i ? i : $"call_{Messages.Count}_{calls.Count}";
            var name = tc["function"]?["name"]?.ToString() ?? "";
            var (args, argsText) = ParseArguments(tc["function"]?["arguments"]);
            calls.Add(new ToolCall(id, name, args));
            rawCalls.Add(new JObject
            {
                ["id"] = id,
                ["type"] = "function",
                ["function"] = new JObject { ["name"] = name, ["arguments"] = argsText }
            });
        }

        // The reply is stored with the normalized ids and argument strings. The next request
        // therefore replays exactly the calls the tool results refer to.
        var assistant = new JObject { ["role"] = "assistant", ["content"] = text };
        if (rawCalls.Count > 0) assistant["tool_calls"] = rawCalls;
        Messages.Add(assistant);

        return new ModelTurn(text, calls);
    }

    public override void AddToolResults(IReadOnlyList<ToolOutcome> results)
    {
        JArray? images = null;
        foreach (var r in results)
        {
            // Image results point to the follow-up message. Empty text becomes "(empty)", so each
            // tool message has content.
            var content = r.ImageData != null
                ? r.Text + " The picture follows in the next message."
                : r.Text.Length > 0 ? r.Text : "(empty)";
            if (r.IsError) content = "Error: " + content;
            // One tool message per result, tied to its call by id.
            Messages.Add(new JObject { ["role"] = "tool", ["tool_call_id"] = r.Call.Id, ["content"] = content });

            if (r.ImageData != null)
            {
                images ??= new JArray();
                images.Add(new JObject
                {
                    ["type"] = "image_url",
                    ["image_url"] = new JObject { ["url"] = "data:" + r.ImageMime + ";base64," + r.ImageData }
                });
            }
        }
        // Tool messages carry only text here, so every screenshot from this batch goes in one user
        // message placed after all the tool messages.
        if (images is { Count: > 0 })
        {
            images.Insert(0, new JObject { ["type"] = "text", ["text"] = "Screenshot from take_screenshot:" });
            Messages.Add(new JObject { ["role"] = "user", ["content"] = images });
            PruneAttachments();
        }
    }

    /// <summary>
    /// Content may be a string or an array of parts. Only text parts are joined, with newlines; any
    /// other shape yields an empty string.
    /// </summary>
    private static string ContentText(JToken? content) => content switch
    {
        null => "",
        JValue { Type: JTokenType.String } v => v.ToString(),
        JArray a => string.Join("\n", a.Where(p => p["type"]?.ToString() == "text").Select(p => p["text"]?.ToString() ?? "")),
        _ => ""
    };

    /// <summary>Arguments are a JSON string on the wire; parse tolerantly.</summary>
    private static (JObject Obj, string Text) ParseArguments(JToken? token)
    {
        // An object is used as-is. A string is parsed, with an empty string treated as {}. Text
        // that fails to parse, or is not an object, falls back to an empty object with "{}".
        if (token is JObject o) return (o, o.ToString(Newtonsoft.Json.Formatting.None));
        var text = token?.ToString() ?? "";
        try
        {
            if (JToken.Parse(text.Length > 0 ? text : "{}") is JObject parsed) return (parsed, text.Length > 0 ? text : "{}");
        }
        catch (Newtonsoft.Json.JsonException) { }
        return (new JObject(), "{}");
    }

    /// <summary>Reduces "type" arrays such as ["string","null"] to a single type, preferring "string".</summary>
    private static JToken Simplify(JToken schema)
    {
        if (schema is not JContainer c) return schema;
        // Matches are collected with ToList before any value is replaced, so the tree is not
        // changed while it is being walked.
        foreach (var p in c.DescendantsAndSelf().OfType<JProperty>()
                     .Where(x => x.Name == "type" && x.Value is JArray).ToList())
        {
            var types = ((JArray)p.Value).Select(t => t.ToString()).ToList();
            // For example, ["integer","null"] becomes "integer", ["null","string"] becomes
            // "string", and an empty array becomes "string".
            p.Value = types.Contains("string") ? "string" : types.FirstOrDefault() ?? "string";
        }
        return schema;
    }
}

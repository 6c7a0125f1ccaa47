/*
 * Translates the shared conversation to and from Anthropic's Messages format, on the conversation
 * and HTTP helpers of ProviderClient. AddUser turns each attachment into an image, document or
 * text block, puts the question text last, and appends one user message. SendAsync posts the whole
 * history, stores the reply as an assistant message, and splits it into text and tool calls.
 * AddToolResults answers those calls by their ids in one user message of tool_result blocks. Both
 * adding methods prune old attachments afterwards.
 */
using Newtonsoft.Json.Linq;
using CYBEVO.Services.Mcp;

namespace CYBEVO.Services.Assistant;

/// <summary>Anthropic's own wire protocol: content blocks, including pictures within a question.</summary>
internal sealed class AnthropicClient : ProviderClient
{
    public AnthropicClient(AssistantConfig config) : base(config) { }

    public override void AddUser(string text, IReadOnlyList<AssistantAttachment> files)
    {
        // Runs before the new message is added, so only results from earlier questions are
        // shortened.
        ShrinkOldResults();

        var blocks = new JArray();
        foreach (var file in files)
        {
            blocks.Add(file.Kind switch
            {
                AttachmentKind.Image => new JObject
                {
                    ["type"] = "image",
                    ["source"] = new JObject
                    {
                        ["type"] = "base64",
                        ["media_type"] = file.MimeType,
                        ["data"] = Convert.ToBase64String(file.Data!),
                    },
                },
                AttachmentKind.Pdf => new JObject
                {
                    ["type"] = "document",
                    ["title"] = file.FileName,
                    ["source"] = new JObject
                    {
                        ["type"] = "base64",
                        ["media_type"] = "application/pdf",
                        ["data"] = Convert.ToBase64String(file.Data!),
                    },
                },
                _ => new JObject { ["type"] = "text", ["text"] = FileText(file) },
            });
        }
        // The question text always comes last, and a question sent with only attachments still
        // gets a text block.
        blocks.Add(new JObject { ["type"] = "text", ["text"] = text.Length > 0 ? text : "(see the attachments)" });
        Messages.Add(new JObject { ["role"] = "user", ["content"] = blocks });
        // Pruning happens after the append, so the new attachments count among the newest ones
        // kept.
        PruneAttachments();
    }

    public override async Task<ModelTurn> SendAsync(string system, IReadOnlyList<McpTool> tools, CancellationToken ct)
    {
        var body = new JObject
        {
            ["model"] = Config.Model,
            ["max_tokens"] = 8192,
            // The system prompt is marked for caching.
            ["system"] = new JArray(new JObject
            {
                ["type"] = "text",
                ["text"] = system,
                ["cache_control"] = new JObject { ["type"] = "ephemeral" },
            }),
            // The last block of the conversation is marked too, so the history
            // up to it can be cached for the next request.
            ["messages"] = Messages.DeepClone(),
        };
        // Only the deep clone is marked, so cache_control never builds up in the stored Messages.
        if (((JArray)body["messages"])?.LastOrDefault()?["content"] is JArray last && last.Count > 0
            && last.Last is JObject block)
            block["cache_control"] = new JObject { ["type"] = "ephemeral" };

        if (tools.Count > 0)
            body["tools"] = new JArray(tools.Select(t => new JObject
            {
                ["name"] = t.Name,
                ["description"] = t.Description,
                ["input_schema"] = t.InputSchema.DeepClone(),
            }));

        var response = await PostAsync(Config.BaseUrl + "/v1/messages", body, request =>
        {
            request.Headers.Add("x-api-key", Config.Key);
            request.Headers.Add("anthropic-version", "2023-06-01");
        }, ct);

        var blocks = response["content"] as JArray ?? new JArray();
        // An empty reply gets a placeholder block so the stored assistant message has content; the
        // return below maps that lone placeholder back to an empty string.
        if (blocks.Count == 0) blocks.Add(new JObject { ["type"] = "text", ["text"] = "…" });
        Messages.Add(new JObject { ["role"] = "assistant", ["content"] = blocks.DeepClone() });

        // Text blocks are joined with newlines, e.g. blocks "A" and "B" give "A\nB"; a reply with
        // only tool_use blocks gives "".
        var said = string.Join("\n", blocks.Where(b => b["type"]?.ToString() == "text").Select(b => b["text"]?.ToString() ?? ""));
        var calls = blocks.Where(b => b["type"]?.ToString() == "tool_use").Select(b => new ToolCall(
            b["id"]?.ToString() ?? "",
            b["name"]?.ToString() ?? "",
            b["input"] as JObject ?? new JObject())).ToList();
        return new ModelTurn(said == "…" ? "" : said, calls);
    }

    public override void AddToolResults(IReadOnlyList<ToolOutcome> results)
    {
        var blocks = new JArray();
        foreach (var r in results)
        {
            var block = new JObject { ["type"] = "tool_result", ["tool_use_id"] = r.Call.Id };
            // Without an image the content is a plain string, which a later ShrinkOldResults can
            // shorten; with an image it is an array and is left alone. Empty text becomes
            // "(empty)".
            block["content"] = r.ImageData is null
                ? (r.Text.Length > 0 ? r.Text : "(empty)")
                : new JArray(
                    new JObject
                    {
                        ["type"] = "image",
                        ["source"] = new JObject { ["type"] = "base64", ["media_type"] = r.ImageMime, ["data"] = r.ImageData },
                    },
                    new JObject { ["type"] = "text", ["text"] = r.Text });
            // The is_error flag is sent only for failed calls.
            if (r.IsError) block["is_error"] = true;
            blocks.Add(block);
        }
        Messages.Add(new JObject { ["role"] = "user", ["content"] = blocks });
        PruneAttachments();
    }
}

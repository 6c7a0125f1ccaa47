using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Services.Mcp;

namespace CYBEVO.Services.Assistant;

/// <summary>
/// Shared machinery for the wire protocols: the conversation, its
/// housekeeping, and the one HTTP call with its retry rules.
/// </summary>
internal abstract class ProviderClient
{
    private const int KeepAttachments = 4;
    private const int KeepResultChars = 2000;

    protected readonly AssistantConfig Config;
    protected readonly JArray Messages = new();

    protected ProviderClient(AssistantConfig config) => Config = config;

    /// <summary>
    /// Number of stored messages; pass it to RollBack to undo everything added after this point.
    /// </summary>
    public int Count => Messages.Count;

    /// <summary>
    /// Each token is deep-cloned, so later edits to this conversation never change the caller's
    /// array.
    /// </summary>
    public void Import(JArray history)
    {
        foreach (var token in history) Messages.Add(token.DeepClone());
    }

    public JArray Export()
    {
        // The exported history keeps no pictures or files, only a note where they were.
        var clone = (JArray)Messages.DeepClone();
        foreach (var block in clone.Descendants().OfType<JObject>()
                     .Where(o => o["type"]?.ToString() is "image" or "document" or "image_url" or "file")
                     .ToList())
        {
            block.Replace(new JObject
            {
                ["type"] = "text",
                ["text"] = "[A picture or file was attached here.]",
            });
        }
        return clone;
    }

    /// <summary>Undo everything after a point (used when a question fails).</summary>
    public void RollBack(int count)
    {
        while (Messages.Count > count) Messages.RemoveAt(Messages.Count - 1);
    }

    public abstract void AddUser(string text, IReadOnlyList<AssistantAttachment> files);
    public abstract Task<ModelTurn> SendAsync(string system, IReadOnlyList<McpTool> tools, CancellationToken ct);
    public abstract void AddToolResults(IReadOnlyList<ToolOutcome> results);

    protected static string FileText(AssistantAttachment file)
        => $"File \"{file.FileName}\":\n```\n{file.Text}\n```";

    /// <summary>Keep only the newest few pictures and files in the conversation.</summary>
    protected void PruneAttachments()
    {
        // Newest blocks come last in document order, so after reversing, Skip passes over the
        // newest four and every older attachment is replaced. With six attachments, the two oldest
        // become notes.
        var blocks = Messages.Descendants().OfType<JObject>()
            .Where(o => o["type"]?.ToString() is "image" or "document" or "image_url" or "file")
            .Reverse().Skip(KeepAttachments).ToList();
        foreach (var block in blocks)
        {
            block.Replace(new JObject { ["type"] = "text", ["text"] = "[An earlier picture or file was removed to save space.]" });
        }
    }

    /// <summary>
    /// Before a new question goes out, long earlier tool results are reduced to a short
    /// note, so they are not re-sent on every following question.
    /// </summary>
    protected void ShrinkOldResults()
    {
        // Both formats are matched: blocks typed "tool_result" and messages with the role "tool".
        foreach (var block in Messages.Descendants().OfType<JObject>()
                     .Where(o => o["type"]?.ToString() == "tool_result" || o["role"]?.ToString() == "tool").ToList())
        {
            var content = block["content"] as JValue;
            // Only plain string content is shortened. Array content, such as a result with a
            // picture, is kept whole whatever its length. With 2000 characters or fewer, the text
            // is left as it is.
            if (content is { Type: JTokenType.String } && content.ToString().Length > KeepResultChars)
                block["content"] = $"[Result of an earlier question ({content.ToString().Length} characters) removed to save cost; call the tool again if you need it.]";
        }
    }

    // ------------------------------------------------------------ HTTP call

    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromMinutes(5) };
    private static readonly TimeSpan MaxRateLimitWait = TimeSpan.FromSeconds(60);

    protected async Task<JObject> PostAsync(string url, JObject body, Action<HttpRequestMessage> addHeaders, CancellationToken ct)
    {
        // The body is serialized once and reused on every attempt. Each attempt builds a fresh
        // request, because a sent HttpRequestMessage cannot be sent again.
        var json = body.ToString(Formatting.None);
        for (var attempt = 1; ; attempt++)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(json, Encoding.UTF8, "application/json"),
            };
            addHeaders(request);

            HttpResponseMessage response;
            try
            {
                response = await Http.SendAsync(request, ct);
            }
            catch (HttpRequestException ex)
            {
                throw new AssistantException(Loc.Format("Assistant_Unreachable", new Uri(url).Host, ex.Message));
            }
            catch (TaskCanceledException) when (!ct.IsCancellationRequested)
            {
                throw new AssistantException(Loc.Get("Assistant_Timeout"));
            }

            string text;
            using (response)
            {
                text = await response.Content.ReadAsStringAsync(ct);
                var status = (int)response.StatusCode;

                // At most three retries in all; the fourth attempt falls through to the error
                // handling below. A 429 is retried only when the provider names a wait of 60
                // seconds or less. A longer wait, or none at all, is reported as a rate-limit
                // error.
                if (attempt < 4 && status == 429
                    && RetryDelay(response, text) is { } wait && wait <= MaxRateLimitWait)
                {
                    // A Retry-After date already in the past gives a negative wait, so it is
                    // clamped to zero. One second is added as a margin.
                    await Task.Delay((wait > TimeSpan.Zero ? wait : TimeSpan.Zero) + TimeSpan.FromSeconds(1), ct);
                    continue;
                }

                // The model wrote a tool call that did not parse; it is retried, since
                // left through, a whole question is lost to one malformed character.
                if (attempt < 4 && status == 400 && text.Contains("tool_use_failed", StringComparison.Ordinal))
                    continue;

                if (!response.IsSuccessStatusCode)
                {
                    var detail = ErrorText(text);
                    var message = status switch
                    {
                        401 or 403 => Loc.Format("Assistant_KeyRefused", detail),
                        404 => Loc.Format("Assistant_NotFound", Config.Model, detail),
                        429 => Loc.Format("Assistant_RateLimit", detail),
                        _ => Loc.Format("Assistant_ProviderError", status, detail),
                    };
                    throw new AssistantException(message);
                }
                try
                {
                    return JObject.Parse(text);
                }
                catch (JsonException)
                {
                    throw new AssistantException(Loc.Format("Assistant_ProviderError", status, Cut(text)));
                }
            }
        }
    }

    /// <summary>When a rate limit says to come back rather than to give up.</summary>
    private static TimeSpan? RetryDelay(HttpResponseMessage response, string body)
    {
        if (response.Headers.RetryAfter?.Delta is { } delta) return delta;
        // A date is turned into a wait relative to now; it may come out negative.
        if (response.Headers.RetryAfter?.Date is { } date) return date - DateTimeOffset.UtcNow;

        // Some providers say it in the body: "Please try again in 6.71s."
        var match = Regex.Match(body, @"try again in (?:(\d+)m)?(\d+(?:\.\d+)?)s");
        if (!match.Success) return null;
        // The invariant culture keeps "." as the decimal separator whatever the user's locale.
        var seconds = double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
        if (match.Groups[1].Success) seconds += 60 * int.Parse(match.Groups[1].Value);
        return TimeSpan.FromSeconds(seconds);
    }

    /// <summary>The useful part of a provider error body, for the message box.</summary>
    private static string ErrorText(string body)
    {
        try
        {
            var token = JToken.Parse(body);
            // Some providers wrap the error object in an array, so its first element is used.
            if (token is JArray array) token = array.FirstOrDefault() ?? token;
            if (token is not JObject obj) return Cut(body);

            var error = obj["error"];
            // The error can be a string, an object with a message, or sit at the top level as
            // "message" or "detail", and is tried in that order.
            var message = error is JValue { Type: JTokenType.String } text ? text.ToString()
                : (error as JObject)?["message"]?.ToString()
                  ?? obj["message"]?.ToString()
                  ?? obj["detail"]?.ToString();
            if (!string.IsNullOrWhiteSpace(message)) return Cut(message);
        }
        catch (JsonException) { }
        return Cut(body);
    }

    /// <summary>
    /// Cuts the text to at most 400 characters and adds an ellipsis when it was cut.
    /// </summary>
    private static string Cut(string text) => text.Length <= 400 ? text : text[..400] + "…";
}

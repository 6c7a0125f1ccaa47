namespace CYBEVO.Services.Assistant;

/// <summary>The result of one tool call, as reported back to the model.</summary>
public sealed record ToolOutcome(
    ToolCall Call,
    string Text,
    bool IsError,
    string? ImageMime = null,
    string? ImageData = null);

using Newtonsoft.Json.Linq;

namespace CYBEVO.Services.Mcp;

/// <summary>
/// Lets a tool answer with an image that the MCP server turns into an image content block,
/// so a client gets the picture itself along with a caption.
/// </summary>
public static class ToolImage
{
    /// <summary>
    /// The key starts with '$' so ordinary tool output is unlikely to carry it by chance.
    /// </summary>
    const string Marker = "$image";

    /// <summary>The bytes as base64, with the MIME type and a caption for a client that only
    /// reads text.</summary>
    public static JObject Create(byte[] data, string mimeType, string caption) => new()
    {
        [Marker] = new JObject { ["mimeType"] = mimeType, ["data"] = Convert.ToBase64String(data) },
        ["text"] = caption
    };

    /// <summary>Does a tool's output carry an image, and what is it?</summary>
    public static bool TryRead(JToken output, out string mimeType, out string data, out string caption)
    {
        // The out values are set first because C# requires every out parameter to be assigned
        // before any return.
        mimeType = data = caption = "";
        if (output is not JObject o || o[Marker] is not JObject img) return false;
        // A missing MIME type falls back to image/png.
        mimeType = img["mimeType"]?.ToString() ?? "image/png";
        data = img["data"]?.ToString() ?? "";
        caption = o["text"]?.ToString() ?? "";
        // Empty data counts as no image, so the output is then sent as text.
        return data.Length > 0;
    }
}

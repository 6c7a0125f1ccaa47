/*
 * Turns a picked file or a screenshot into a chat attachment and enforces the provider's limits on
 * it. FromFile sorts the file by extension into image, PDF or text and gives it a MIME type. Read
 * caps the file size before loading the bytes. Check then tests the new attachment against those
 * already queued. Text decodes the stored bytes again whenever it is asked for.
 */
using Newtonsoft.Json.Linq;

#nullable enable

namespace CYBEVO.Services.Assistant;

/// <summary>
/// One file or screenshot queued for the chat: the original bytes, ready to be sent
/// to the provider in its own format (image, PDF or text).
/// </summary>
public sealed record AssistantAttachment(string FileName, string MimeType, byte[] Data, AttachmentKind Kind)
{
  /// <summary>
  /// The lookup ignores case, so ".PNG" maps the same way as ".png".
  /// </summary>
  private static readonly Dictionary<string, string> ImageTypes = new(StringComparer.OrdinalIgnoreCase)
  {
    [".png"] = "image/png",
    [".jpg"] = "image/jpeg",
    [".jpeg"] = "image/jpeg",
    [".gif"] = "image/gif",
    [".webp"] = "image/webp",
  };

  /// <summary>
  /// Every extension here is sent as text/plain, whatever its real format.
  /// </summary>
  private static readonly HashSet<string> TextTypes = new(StringComparer.OrdinalIgnoreCase)
  {
    ".txt", ".csv", ".tsv", ".json", ".xml", ".log", ".md", ".html", ".htm",
    ".yaml", ".yml", ".ini", ".cfg", ".conf", ".ps1", ".bat", ".cmd", ".sql",
    ".js", ".cs", ".py", ".edi",
  };

  /// <summary>Extensions for the file picker.</summary>
  public static IEnumerable<string> FileTypes => ImageTypes.Keys.Append(".pdf").Concat(TextTypes);

  /// <summary>Reads a file, classifying it and checking the provider's limits.</summary>
  public static AssistantAttachment FromFile(string path, AiProvider provider,
      IReadOnlyCollection<AssistantAttachment> attached)
  {
    var name = Path.GetFileName(path);
    var ext = Path.GetExtension(path);
    AssistantAttachment attachment;
    if (ImageTypes.TryGetValue(ext, out var mime))
    {
      // MB is converted to bytes in long arithmetic: a MaxImageMB of 5 gives 5 × 1024 × 1024 =
      // 5,242,880 bytes.
      attachment = new AssistantAttachment(name, mime, Read(path, provider.MaxImageMB * 1024L * 1024L), AttachmentKind.Image);
    }
    else if (ext.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
    {
      attachment = new AssistantAttachment(name, "application/pdf", Read(path, provider.MaxPdfMB * 1024L * 1024L), AttachmentKind.Pdf);
    }
    else if (TextTypes.Contains(ext))
    {
      attachment = new AssistantAttachment(name, "text/plain", Read(path, AiProvider.MaxTextKB * 1024), AttachmentKind.Text);
    }
    else
    {
      // Any other extension, or none at all, is refused.
      throw new AssistantException(Loc.Format("Assistant_FileType", name));
    }
    Check(attachment, provider, attached);
    return attachment;
  }

  /// <summary>Wraps a screenshot taken by the tool into an attachment.</summary>
  public static AssistantAttachment FromScreenshot(byte[] png, AiProvider provider,
      IReadOnlyCollection<AssistantAttachment> attached)
  {
    // The name comes from the local time, for example "CYBEVO 14-05-09.png". Screenshots skip
    // Read, so their size is checked only in Check.
    var attachment = new AssistantAttachment($"CYBEVO {DateTime.Now:HH-mm-ss}.png", "image/png", png, AttachmentKind.Image);
    Check(attachment, provider, attached);
    return attachment;
  }

  /// <summary>The text of a text attachment: UTF-8, Latin-1 as a fallback.</summary>
  public string Text
  {
    get
    {
      var span = Data.AsSpan();
      // A UTF-8 byte order mark is dropped so that it does not show up as a stray first character.
      if (span.Length >= 3 && span[0] == 0xEF && span[1] == 0xBB && span[2] == 0xBF)
      {
        span = span[3..];
      }
      try
      {
        // Invalid UTF-8 makes the strict decoder throw. The fallback is Latin-1, which maps every
        // byte to some character, so a result is always returned.
        return new System.Text.UTF8Encoding(false, true).GetString(span);
      }
      catch (System.Text.DecoderFallbackException)
      {
        return System.Text.Encoding.Latin1.GetString(span);
      }
    }
  }

  private static void Check(AssistantAttachment a, AiProvider provider, IReadOnlyCollection<AssistantAttachment> attached)
  {
    // The count covers only attachments already queued: with MaxFiles at 10 and 10 already
    // attached, the next one is refused.
    if (attached.Count >= AiProvider.MaxFiles)
    {
      throw new AssistantException(Loc.Format("Assistant_TooManyFiles", AiProvider.MaxFiles));
    }
    switch (a.Kind)
    {
      case AttachmentKind.Image:
        if (!provider.Images)
        {
          throw new AssistantException(Loc.Format("Assistant_NoImages", provider.Name));
        }
        if (attached.Count(x => x.Kind == AttachmentKind.Image) >= provider.MaxImages)
        {
          throw new AssistantException(Loc.Format("Assistant_TooManyImages", provider.MaxImages, provider.Name));
        }
        // The size is checked again here because screenshots never pass through Read.
        if (a.Data.Length > provider.MaxImageMB * 1024L * 1024L)
        {
          throw new AssistantException(Loc.Format("Assistant_FileTooLarge", a.FileName, provider.MaxImageMB + " MB"));
        }
        break;
      case AttachmentKind.Pdf:
        if (!provider.Pdf)
        {
          throw new AssistantException(Loc.Format("Assistant_NoPdf", provider.Name));
        }
        break;
    }
    // The total of all queued bytes plus the new ones is summed in long and applies to every kind
    // of attachment.
    if (attached.Sum(x => (long)x.Data.Length) + a.Data.Length > provider.MaxTotalMB * 1024L * 1024L)
    {
      throw new AssistantException(Loc.Format("Assistant_TotalTooLarge", provider.MaxTotalMB + " MB", provider.Name));
    }
  }

  private static byte[] Read(string path, long limit)
  {
    var info = new FileInfo(path);
    // A limit of zero skips the size test, and then nothing is read and an empty array is
    // returned.
    if (limit > 0 && info.Length > limit)
    {
      throw new AssistantException(Loc.Format("Assistant_FileTooLarge", info.Name,
          limit >= 1024 * 1024 ? $"{limit / (1024 * 1024)} MB" : $"{limit / 1024} KB"));
    }
    return limit == 0 ? [] : File.ReadAllBytes(path);
  }
}

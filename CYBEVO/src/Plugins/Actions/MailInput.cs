using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Helpers shared by the mail plugins: how To/Cc/Bcc addresses are written, where attachments,
/// the signature and the message body come from.
/// </summary>
internal static class MailInput
{
    /// <summary>
    /// Reads e-mail addresses from a semicolon/comma/line separated text, an array or a
    /// newline-separated file. Entries written as "Name &lt;address&gt;" keep their display name.
    /// Duplicate addresses are left out.
    /// </summary>
    public static List<MailRecipient> ParseRecipients(string text, string field)
    {
        // Addresses in first-seen order; a later duplicate never replaces the display name kept
        // from the first entry.
        var recipients = new List<MailRecipient>();
        var entries = new List<string>();
        SplitEntries(text, entries);

        // Index loop on purpose: lines read from an address file are appended to entries and
        // handled later in this same loop, which a foreach would refuse.
        for (var i = 0; i < entries.Count; i++)
        {
            var entry = entries[i];
            // Only an entry without '@' is tried as a file path, so an address never hits the
            // disk.
            if (!entry.Contains('@') && File.Exists(entry))
            {
                foreach (var line in File.ReadAllLines(entry))
                    SplitEntries(line, entries);
                continue;
            }

            if (!InternetAddressList.TryParse(entry, out var list) ||
                !list.Mailboxes.Any())
                throw new ArgumentException($"{field}: \"{entry}\" is not a valid e-mail address.");

            foreach (var mailbox in list.Mailboxes)
            {
                // A mailbox can parse without an '@' (a bare local name); such an entry is
                // rejected like an unparsable one.
                if (!mailbox.Address.Contains('@'))
                    throw new ArgumentException($"{field}: \"{entry}\" is not a valid e-mail address.");

                if (recipients.Any(r => r.Address.Equals(mailbox.Address, StringComparison.OrdinalIgnoreCase)))
                    continue;
                recipients.Add(new MailRecipient(mailbox.Name ?? "", mailbox.Address));
            }
        }
        return recipients;
    }

    /// <summary>
    /// Resolves an attachment input (file path, wildcard pattern, or the "FilePath" array a
    /// hero/page produces) into the list of existing files. Missing files either raise an error
    /// or are reported in <paramref name="warnings"/>.
    /// </summary>
    public static List<string> CollectAttachments(JToken token, bool skipMissing, List<string> warnings,
        string label = "Attachment")
    {
        // One input may yield several entries: a JSON array, a "FilePath"/"Path" object or a
        // ';'-separated string.
        var entries = new List<string>();
        CollectEntries(token, entries);

        var files = new List<string>();
        foreach (var raw in entries)
        {
            // Quotes are stripped before %VAR% expansion, so "\"%TEMP%\\a.pdf\"" becomes the
            // expanded path without quotes.
            var path = Environment.ExpandEnvironmentVariables(raw.Trim('"'));
            // A wildcard entry is searched in its own folder only; a pattern with no folder part
            // searches the working directory.
            if (path.IndexOfAny(['*', '?']) >= 0)
            {
                var dir = Path.GetDirectoryName(path);
                dir = string.IsNullOrEmpty(dir) ? "." : dir;
                var matches = Directory.Exists(dir)
                    ? Directory.GetFiles(dir, Path.GetFileName(path)).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList()
                    : [];
                // A pattern with no match counts as missing, the same as a missing single file.
                if (matches.Count == 0)
                    Missing(path);
                files.AddRange(matches);
                continue;
            }

            // Single files are stored as full paths, while pattern matches keep the form
            // Directory.GetFiles returns; Distinct below only merges equal strings.
            if (File.Exists(path))
                files.Add(Path.GetFullPath(path));
            else
                Missing(path);
        }
        // Case-insensitive, so the same file named twice (or by a path and a pattern) is attached
        // once.
        return files.Distinct(StringComparer.OrdinalIgnoreCase).ToList();

        void Missing(string path)
        {
            // With skipMissing false the first missing entry throws and nothing after it is
            // collected.
            if (!skipMissing)
                throw new FileNotFoundException($"{label} not found: {path}", path);
            warnings.Add($"{label} not found, skipped: {path}");
        }
    }

    /// <summary>A file-list input (file path, pattern list, or "FilePath" array) as paths.</summary>
    public static List<string> CollectPaths(JToken token)
    {
        var entries = new List<string>();
        CollectEntries(token, entries);
        // Unlike CollectAttachments, no variable expansion and no existence check; the entries are
        // returned as written.
        return entries.Select(e => e.Trim('"').Trim()).Where(e => e.Length > 0).ToList();
    }

    private static void CollectEntries(JToken? token, List<string> into)
    {
        switch (token)
        {
            case null:
                break;
            case JArray array:
                foreach (var child in array)
                    CollectEntries(child, into);
                break;
            case JObject obj:
                // "FilePath" wins over "Path" when an object has both; an object with neither adds
                // nothing.
                CollectEntries(obj.Property("FilePath", StringComparison.OrdinalIgnoreCase)?.Value
                               ?? obj.Property("Path", StringComparison.OrdinalIgnoreCase)?.Value, into);
                break;
            default:
                SplitEntries(token.ToString(), into);
                break;
        }
    }

    private static void SplitEntries(string? text, List<string> into)
    {
        if (string.IsNullOrWhiteSpace(text))
            return;

        var trimmed = text.Trim();
        // Text that starts with '[' is tried as a JSON array first, so a list stored as a string
        // behaves like a real array.
        if (trimmed.StartsWith("["))
        {
            try
            {
                foreach (var item in JArray.Parse(trimmed))
                    SplitEntries(item.Type == JTokenType.Object
                        ? (item["FilePath"] ?? item["Path"])?.ToString()
                        : item.ToString(), into);
                return;
            }
            catch (JsonException) { /* not JSON after all - split as plain text */ }
        }

        // Commas are not separators here; ParseRecipients leaves them to the address parser, and a
        // file path containing a comma stays whole.
        into.AddRange(trimmed.Split([';', '\r', '\n'], StringSplitOptions.RemoveEmptyEntries)
            .Select(s => s.Trim()).Where(s => s.Length > 0));
    }

    /// <summary>
    /// Text that is either given inline (multi-line) or as a file path; a path is read from disk
    /// and variables are resolved in it. Returns "" for null/blank input.
    /// </summary>
    /// <remarks>
    /// When <paramref name="images"/> is given, pictures a file refers to (<c>&lt;img src=...&gt;</c>,
    /// <c>background</c>) are embedded relative to the file's folder; inline text is embedded
    /// without a folder.
    /// </remarks>
    public static async Task<string> LoadTextAsync(string input, HeroVariableResolverV2 resolver,
        CancellationToken ct, MailInlineImages? images = null)
    {
        if (string.IsNullOrWhiteSpace(input))
            return "";

        var path = input.Trim().Trim('"');
        // Anything with a line break or '<' is taken as inline text, never as a path, even if a
        // file of that name exists.
        if (path.IndexOfAny(['\r', '\n', '<']) >= 0 || !File.Exists(path))
            return images?.Embed(input, null) ?? input;

        // Images are embedded before variables are resolved, so src values coming from variables
        // are not embedded.
        var content = await File.ReadAllTextAsync(path, ct);
        if (images != null)
            content = images.Embed(content, MailInlineImages.FolderOf(path));
        return await resolver.ResolveStringAsync(content, ct);
    }

    /// <summary>
    /// Puts the signature after the message body - after a blank line when the body is plain
    /// text, as an appended block when the body is HTML. A null or blank signature leaves the
    /// body untouched.
    /// </summary>
    public static string ComposeBody(string body, string signature, bool html)
        => MailSignature.ComposeBody(body, signature, html);

    public static T ParseChoice<T>(string? value, string field, T fallback) where T : struct, Enum
    {
        if (string.IsNullOrWhiteSpace(value))
            return fallback;
        // IsDefined rejects numeric strings such as "7" that TryParse accepts for any int value.
        if (Enum.TryParse<T>(value.Trim(), ignoreCase: true, out var parsed) && Enum.IsDefined(parsed))
            return parsed;
        throw new ArgumentException($"{field} \"{value}\" is not valid. Use one of: {string.Join(", ", Enum.GetNames<T>())}.");
    }

    public static bool ParseBool(string? value)
    {
        var v = value?.Trim().ToLowerInvariant();
        // Any other text, including null or blank, reads as false.
        return v is "true" or "1" or "yes" or "ja" or "on";
    }
}

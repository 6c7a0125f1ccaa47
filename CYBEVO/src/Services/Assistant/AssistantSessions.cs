/*
 * Keeps the assistant's chats as one DPAPI-encrypted JSON file per chat, named by chat id, under
 * Local AppData. On first access, All lazily loads every readable file into a cached list ordered
 * newest-updated first. Save, SetArchived and Delete change that list and the file, then raise
 * Changed so listeners can refresh. AssistantSession holds the raw prompt messages alongside the
 * display entries, and Write and Load map both through the same field names.
 */
using System.IO;
using System.Security.Cryptography;

using Newtonsoft.Json.Linq;

namespace CYBEVO.Services.Assistant;

public sealed record ChatEntry(EntryKind Kind, string Text);

/// <summary>
/// A chat: conversation history (for the prompt), the chat log (for display)
/// and the provider/model it started with.
/// </summary>
public sealed class AssistantSession
{
    /// <summary>
    /// Formatted as 32 hex digits without dashes; it is also the stem of the chat's file name.
    /// </summary>
    public string Id { get; init; } = Guid.NewGuid().ToString("N");
    public string Title { get; set; } = "";
    public DateTime Created { get; init; } = DateTime.Now;
    public DateTime Updated { get; set; } = DateTime.Now;
    /// <summary>Hidden in the list, but still there.</summary>
    public bool Archived { get; set; }
    public string Provider { get; set; } = "";
    public string Model { get; set; } = "";
    public AiProtocol Protocol { get; set; }
    /// <summary>
    /// Provider-format messages, written out and reloaded as raw JSON.
    /// </summary>
    public JArray Messages { get; set; } = [];
    public List<ChatEntry> Entries { get; } = [];
}

/// <summary>
/// Chats persist encrypted (DPAPI, like the API keys) in Local AppData, one file
/// per chat.
/// </summary>
public static class AssistantSessions
{
    private static readonly string Folder = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "CYBEVO", "Assistant", "Chats");

    /// <summary>
    /// Null until All is first read. After that it is the one shared list that the mutating methods
    /// cast back to List and edit in place.
    /// </summary>
    private static List<AssistantSession>? _all;
    public static event Action? Changed;

    public static IReadOnlyList<AssistantSession> All => _all ??= Load();

    public static AssistantSession? Find(string id) => All.FirstOrDefault(s => s.Id == id);

    public static void Save(AssistantSession session)
    {
        session.Updated = DateTime.Now;
        // Moving the session to the front keeps the cache in the same newest-first order Load
        // produces. Remove does nothing for a session not yet in the list, so this also adds new
        // chats.
        var list = (List<AssistantSession>)All;
        list.Remove(session);
        list.Insert(0, session);
        Write(session);
        Changed?.Invoke();
    }

    public static void SetArchived(AssistantSession session, bool archived)
    {
        // Unlike Save, this leaves Updated and the list order untouched and only persists the
        // flag.
        session.Archived = archived;
        Write(session);
        Changed?.Invoke();
    }

    public static void Delete(AssistantSession session)
    {
        ((List<AssistantSession>)All).Remove(session);
        // The chat is already gone from the list. An IO or access failure here is only logged, and
        // Changed still fires.
        try { File.Delete(PathOf(session.Id)); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            App.Logger?.Log(LogLevel.Warning, "Assistant", "Chat could not be deleted", ex.Message);
        }
        Changed?.Invoke();
    }

    private static string PathOf(string id) => Path.Combine(Folder, id + ".chat");

    private static void Write(AssistantSession session)
    {
        // These key names must match the ones Load reads. The protocol and each entry kind are
        // stored by enum name.
        var o = new JObject
        {
            ["id"] = session.Id,
            ["title"] = session.Title,
            ["created"] = session.Created,
            ["updated"] = session.Updated,
            ["archived"] = session.Archived,
            ["provider"] = session.Provider,
            ["model"] = session.Model,
            ["protocol"] = session.Protocol.ToString(),
            ["messages"] = session.Messages,
            ["entries"] = new JArray(session.Entries.Select(e => new JObject
            {
                ["kind"] = e.Kind.ToString(),
                ["text"] = e.Text
            }))
        };
        try
        {
            Directory.CreateDirectory(Folder);
            // Compact JSON is UTF-8 encoded, then encrypted with DPAPI in the current-user scope
            // before being written as raw bytes.
            var json = System.Text.Encoding.UTF8.GetBytes(o.ToString(Newtonsoft.Json.Formatting.None));
            var protectedBytes = ProtectedData.Protect(json, null, DataProtectionScope.CurrentUser);
            File.WriteAllBytes(PathOf(session.Id), protectedBytes);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or CryptographicException)
        {
            // Write failures are logged and swallowed, so Save and SetArchived still update memory
            // and raise Changed.
            App.Logger?.Log(LogLevel.Warning, "Assistant", "Chat could not be saved", ex.Message);
        }
    }

    private static List<AssistantSession> Load()
    {
        var list = new List<AssistantSession>();
        if (!Directory.Exists(Folder)) return list;
        foreach (var file in Directory.EnumerateFiles(Folder, "*.chat"))
        {
            try
            {
                var bytes = ProtectedData.Unprotect(File.ReadAllBytes(file), null, DataProtectionScope.CurrentUser);
                var o = JObject.Parse(System.Text.Encoding.UTF8.GetString(bytes));
                // Missing fields fall back as follows: the id to the file name, the timestamps to
                // the file's creation and last-write times, an absent or unparsable protocol to
                // Anthropic, and the lists to empty.
                var session = new AssistantSession
                {
                    Id = o["id"]?.ToString() ?? Path.GetFileNameWithoutExtension(file),
                    Title = o["title"]?.ToString() ?? "",
                    Created = o["created"]?.Value<DateTime>() ?? File.GetCreationTime(file),
                    Updated = o["updated"]?.Value<DateTime>() ?? File.GetLastWriteTime(file),
                    Archived = o["archived"]?.Value<bool>() ?? false,
                    Provider = o["provider"]?.ToString() ?? "",
                    Model = o["model"]?.ToString() ?? "",
                    Protocol = Enum.TryParse(o["protocol"]?.ToString(), out AiProtocol p) ? p : AiProtocol.Anthropic,
                    Messages = o["messages"] as JArray ?? [],
                };
                foreach (var e in o["entries"] as JArray ?? [])
                {
                    // An entry whose kind does not parse as an EntryKind is skipped without
                    // failing the whole chat.
                    if (Enum.TryParse(e["kind"]?.ToString(), out EntryKind kind))
                        session.Entries.Add(new ChatEntry(kind, e["text"]?.ToString() ?? ""));
                }
                list.Add(session);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or CryptographicException or Newtonsoft.Json.JsonException or FormatException)
            {
                // A file that cannot be read, decrypted or parsed is logged and skipped; the other
                // chats still load.
                App.Logger?.Log(LogLevel.Warning, "Assistant", "Chat could not be read", Path.GetFileName(file) + ": " + ex.Message);
            }
        }
        // Newest-updated first, the same order Save keeps by inserting at index 0.
        return list.OrderByDescending(s => s.Updated).ToList();
    }
}

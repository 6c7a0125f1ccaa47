/*
 * Stores one API key per provider id in a single JSON object on disk. Each value is the UTF-8 key,
 * encrypted with DPAPI for the current user, then Base64-encoded. Get and Set both go through Read
 * under one lock, so Set's read-modify-write is not interleaved with another call in this process.
 * Has is Get plus an emptiness check.
 */
using System.IO;
using System.Security.Cryptography;

using Newtonsoft.Json.Linq;

namespace CYBEVO.Services.Assistant;

/// <summary>
/// Provider API keys, DPAPI-encrypted per user in
/// Local AppData\CYBEVO\AssistantKeys.json.
/// </summary>
public static class AssistantKeys
{
    private static readonly string FilePath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "CYBEVO", "AssistantKeys.json");

    private static readonly object _gate = new();

    public static bool Has(string providerId)
    {
        return !string.IsNullOrEmpty(Get(providerId));
    }

    public static string? Get(string providerId)
    {
        lock (_gate)
        {
            var stored = Read()[providerId]?.ToString();
            // A missing id or an empty stored value yields null without attempting decryption.
            if (string.IsNullOrEmpty(stored)) return null;
            try
            {
                var bytes = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
                return System.Text.Encoding.UTF8.GetString(bytes);
            }
            catch (Exception ex) when (ex is CryptographicException or FormatException)
            {
                // Bad Base64, or data that cannot be decrypted for this user, is logged and
                // treated as no key instead of being thrown.
                App.Logger?.Log(LogLevel.Warning, "Assistant", "API key could not be read", providerId + ": " + ex.Message);
                return null;
            }
        }
    }

    public static void Set(string providerId, string? key)
    {
        lock (_gate)
        {
            var store = Read();
            // Surrounding whitespace is trimmed. A null, empty or all-whitespace key removes the
            // provider's entry instead of storing it.
            key = key?.Trim();
            if (string.IsNullOrEmpty(key))
            {
                store.Remove(providerId);
            }
            else
            {
                var protected_ = ProtectedData.Protect(System.Text.Encoding.UTF8.GetBytes(key), null, DataProtectionScope.CurrentUser);
                store[providerId] = Convert.ToBase64String(protected_);
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
                // Rewrites the whole file from the in-memory object, which carries every other
                // provider's entry as read above.
                File.WriteAllText(FilePath, store.ToString());
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Error, "Assistant", "API key could not be saved", ex.Message);
                // Save failures are logged and rethrown to the caller, unlike read failures.
                throw;
            }
        }
    }

    private static JObject Read()
    {
        try
        {
            // A missing file, or any read or parse failure, gives an empty object, so callers see
            // no keys instead of an exception.
            if (!File.Exists(FilePath)) return new JObject();
            return JObject.Parse(File.ReadAllText(FilePath));
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Warning, "Assistant", "AssistantKeys.json could not be read", ex.Message);
            return new JObject();
        }
    }
}

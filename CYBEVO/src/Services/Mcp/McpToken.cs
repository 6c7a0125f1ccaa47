using System.IO;
using System.Security.Cryptography;

namespace CYBEVO.Services.Mcp;

/// <summary>
/// The bearer token the agent must present on every request — generated once per user.
///
/// This is what is actually authenticated through a tunnel, not the loopback check behind it: a
/// tunnel makes CYBEVO reachable on the internet, and loopback-only would then answer every caller —
/// including the one holding the tunnel address — as if they were sitting at this screen.
/// </summary>
public static class McpToken
{
    private static readonly string FilePath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CYBEVO", "McpKey.txt");

    private static string? _token;

    /// <summary>The current key, reading or creating the file as needed.</summary>
    public static string Get()
    {
        if (_token is not null) return _token;

        try
        {
            if (File.Exists(FilePath))
            {
                var existing = File.ReadAllText(FilePath).Trim();
                // A file shorter than 32 characters, or unreadable, is treated as no key and
                // replaced with a new one.
                if (existing is { Length: >= 32 }) return _token = existing;
            }
        }
        catch (Exception ex) { App.Logger?.Log(LogLevel.Warning, "MCP", "Key could not be read", ex.Message); }

        return Renew();
    }

    /// <summary>Throws the old key away — every client that used it has to be set up again.</summary>
    public static string Renew()
    {
        // 32 random bytes give 64 lowercase hex characters, well over the 32-character minimum Get
        // accepts.
        var key = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();

        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
            File.WriteAllText(FilePath, key);
        }
        catch (Exception ex) { App.Logger?.Log(LogLevel.Warning, "MCP", "Key could not be saved", ex.Message); }

        // The key is kept in memory even if saving failed, so this run still works; the next run
        // will generate a different one.
        return _token = key;
    }
}

/*
 * Holds the user's settings, loaded lazily once from a JSON file through CybevoJsonContext and
 * written back by Save. Load deserializes the file, Migrate swaps the old script marker default
 * for the current one, and ApplyShared then overwrites eight settings from the owner's shared file
 * when the current user is a member. Failures of Load's own read and of Save are logged rather
 * than thrown.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYBEVO.Services;

public sealed class AppSettings
{
    public const int DefaultLogRetentionDays = 7;
    public const int DefaultLogMaxEntries = 100000;
    public const int DefaultMcpPort = 47811;

    private static AppSettings _current;

    private const string OldDefaultMarker = "**CYBEVO";

    public bool ShowErrorPopup { get; set; }

    public bool StartKositValidator { get; set; }

    public bool SendUsageStatistics { get; set; }

    public bool UsageStatisticsAsked { get; set; }

    [JsonIgnore]
    public bool UsageStatisticsAllowed => UsageStatisticsAsked && SendUsageStatistics;

    public bool AutostartDefaultApplied { get; set; }

    public bool DesktopShortcutAsked { get; set; }

    public bool McpServerEnabled { get; set; }

    public bool AssistantEnabled { get; set; }

    public static string FilePath => DataPaths.SettingsFile;

    /// <summary>
    /// Loaded on first access and reused afterwards; later changes to the file are not read again
    /// through this property.
    /// </summary>
    public static AppSettings Current => _current ??= Load();

    private static AppSettings Load()
    {
        // AssistantEnabled defaults to true only here, when no file exists or it cannot be read; a
        // file without that property deserializes it as false.
        var settings = new AppSettings { AssistantEnabled = true };
        try
        {
            if (File.Exists(FilePath))
            {
                // A file holding JSON null deserializes to null and is replaced by a fresh
                // AppSettings.
                settings = Migrate(JsonSerializer.Deserialize(File.ReadAllText(FilePath), CybevoJsonContext.Default.AppSettings) ?? new AppSettings());
            }
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Warning, "Settings", "Settings.json could not be read, using defaults", ex.Message);
        }
        settings.ApplyShared();
        return settings;
    }

    /// <summary>For members, takes over the settings that the owner shares.</summary>
    public void ApplyShared()
    {
        if (!DataPaths.IsMember || !File.Exists(DataPaths.SharedSettingsFile))
        {
            return;
        }
        try
        {
            // The copies below only start after the whole file was read, so a failed read changes
            // nothing.
            AppSettings shared = Migrate(JsonSerializer.Deserialize(File.ReadAllText(DataPaths.SharedSettingsFile), CybevoJsonContext.Default.AppSettings) ?? new AppSettings());
            LogRetentionDays = shared.LogRetentionDays;
            LogMaxEntries = shared.LogMaxEntries;
            MembersMayEditWorkflows = shared.MembersMayEditWorkflows;
            ScriptStartMarker = shared.ScriptStartMarker;
            ScriptEndMarker = shared.ScriptEndMarker;
            ScriptBlockSeparators = shared.ScriptBlockSeparators;
            ScriptTextStartMarker = shared.ScriptTextStartMarker;
            ScriptTextEndMarker = shared.ScriptTextEndMarker;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException)
        {
            // Only IO, access and JSON errors are caught here; any other exception reaches the
            // caller.
            App.Logger?.Log(LogLevel.Warning, "Settings", "The owner's Settings.json could not be read", ex.Message);
        }
    }

    private static AppSettings Migrate(AppSettings settings)
    {
        // Only a pair with both markers at the old default is replaced; if just one marker
        // matches, both stay as they are.
        if (settings.ScriptStartMarker == OldDefaultMarker && settings.ScriptEndMarker == OldDefaultMarker)
        {
            settings.ScriptStartMarker = "#CYBEVO";
            settings.ScriptEndMarker = "#CYBEVO";
        }
        return settings;
    }

    public void Save()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // Writes the whole object, including any values ApplyShared took from the owner.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this, CybevoJsonContext.Default.AppSettings));
        }
        catch (Exception ex)
        {
            // Errors are logged with the full exception and not rethrown, so callers cannot tell
            // whether saving worked.
            App.Logger?.Log(LogLevel.Error, "Settings", "Settings.json could not be saved", ex.ToString());
        }
    }

    /// <summary>
    /// Property initializers supply the value whenever the JSON lacks that property, e.g. an older
    /// file without LogMaxEntries gets 100000.
    /// </summary>
    public int LogRetentionDays { get; set; } = DefaultLogRetentionDays;

    public int LogMaxEntries { get; set; } = DefaultLogMaxEntries;

    public bool MembersMayEditWorkflows { get; set; } = true;

    public string Language { get; set; } = "";

    public string ScriptStartMarker { get; set; } = "#CYBEVO";

    public string ScriptEndMarker { get; set; } = "#CYBEVO";

    public string ScriptBlockSeparators { get; set; } = "";

    public string ScriptTextStartMarker { get; set; } = "***";

    public string ScriptTextEndMarker { get; set; } = "***";

    public int McpPort { get; set; } = DefaultMcpPort;

    public string AssistantProvider { get; set; } = "anthropic";

    public string AssistantModel { get; set; } = "";

    public string AssistantBaseUrl { get; set; } = "";

    /// <summary>Address of the update feed (JSON {version, url, size, sha256}); blank = no update check.</summary>
    public string UpdateFeedUrl { get; set; } = "";

    /// <summary>Address of the template server (JSON {templates: [{id, name, description, category, json}]}).</summary>
    public string TemplatesUrl { get; set; } = "https://templates.example/templates";

    /// <summary>Address of the model provider the AI action posts to (OpenAI style, without the trailing /chat/completions).</summary>
    public string AIBaseUrl { get; set; } = "https://api.openai.com/v1";

    /// <summary>Names of the settings that members take over from the owner.</summary>
    public static readonly string[] SharedNames =
    {
        "LogRetentionDays", "LogMaxEntries", "MembersMayEditWorkflows", "ScriptStartMarker",
        "ScriptEndMarker", "ScriptBlockSeparators", "ScriptTextStartMarker", "ScriptTextEndMarker"
    };
}

namespace CYBEVO.Services.Assistant;

/// <summary>
/// What the Assistant is set up with, in one place: provider, model, address and key.
/// </summary>
public sealed record AssistantConfig(AiProvider Provider, string Model, string BaseUrl, string Key)
{
    // Raised by the options page after it writes the Assistant settings, so whoever
    // is open can redraw.
    public static event System.Action? Changed;
    /// <summary>
    /// Handlers run synchronously on the caller's thread, and nothing is raised when settings
    /// change elsewhere.
    /// </summary>
    public static void RaiseChanged() => Changed?.Invoke();

    public static AssistantConfig Current
    {
        get
        {
            // The whole setup is rebuilt from settings on every read, so callers see edits without
            // caching. Each read also makes a fresh key lookup.
            var s = AppSettings.Current;
            var p = AiProviders.Get(s.AssistantProvider);
            var model = string.IsNullOrWhiteSpace(s.AssistantModel) ? p.DefaultModel : s.AssistantModel.Trim();
            // A typed address is used only where the provider allows one. Otherwise it is ignored
            // even if saved, and a blank entry falls back to the built-in address, which is empty
            // for custom.
            var url = p.CustomUrl && !string.IsNullOrWhiteSpace(s.AssistantBaseUrl)
                ? s.AssistantBaseUrl.Trim() : p.BaseUrl;
            return new(p, model, url.TrimEnd('/'), AssistantKeys.Get(p.Id) ?? "");
        }
    }

    /// <summary>What is missing before this can go anywhere, or null.</summary>
    public string? Problem =>
        Provider.NeedsKey && Key.Length == 0 ? "Settings_Assistant_NoKey"
        : Model.Length == 0 ? "Settings_Assistant_NoModel"
        : BaseUrl.Length == 0 || AiProviders.CheckUrl(BaseUrl) != null ? "Settings_Assistant_BadUrl"
        : null;
}

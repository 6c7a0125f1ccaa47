using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using CYBEVO.Services;
using CYBEVO.Services.Assistant;
using CYBEVO.Services.Mcp;

namespace CYBEVO.Views;

/// <summary>
/// The settings that the program reads and that nothing else lets the user set. Values load from
/// AppSettings.Current each time the page becomes visible; Save writes Settings.json and applies them.
/// For a member the owner's shared values (AppSettings.SharedNames) show read-only.
/// </summary>
public sealed partial class SettingsPage : UserControl
{
    public SettingsPage()
    {
        InitializeComponent();
        RegisterPropertyChangedCallback(VisibilityProperty, (_, _) => { if (Visibility == Visibility.Visible) LoadValues(); });
    }

    private void LoadValues()
    {
        var s = AppSettings.Current;
        SavedBar.IsOpen = false;

        ShowErrorPopupSwitch.IsOn = s.ShowErrorPopup;
        LanguageBox.ItemsSource = Loc.SupportedLanguages.Select(l => l.NativeName).ToList();
        LanguageBox.SelectedIndex = Loc.SupportedLanguages.ToList().FindIndex(l => l.Tag == s.Language);

        MembersMayEditSwitch.IsOn = s.MembersMayEditWorkflows;
        LogRetentionBox.Value = s.LogRetentionDays;
        LogMaxEntriesBox.Value = s.LogMaxEntries;
        ScriptStartBox.Text = s.ScriptStartMarker;
        ScriptEndBox.Text = s.ScriptEndMarker;
        ScriptSeparatorsBox.Text = s.ScriptBlockSeparators;
        ScriptTextStartBox.Text = s.ScriptTextStartMarker;
        ScriptTextEndBox.Text = s.ScriptTextEndMarker;
        bool member = DataPaths.IsMember;
        SharedNote.Visibility = member ? Visibility.Visible : Visibility.Collapsed;
        MembersMayEditSwitch.IsEnabled = !member;
        foreach (var box in new[] { LogRetentionBox, LogMaxEntriesBox }) box.IsEnabled = !member;
        foreach (var box in new[] { ScriptStartBox, ScriptEndBox, ScriptSeparatorsBox, ScriptTextStartBox, ScriptTextEndBox }) box.IsReadOnly = member;

        McpEnabledSwitch.IsOn = s.McpServerEnabled;
        McpPortBox.Value = s.McpPort;

        AssistantEnabledSwitch.IsOn = s.AssistantEnabled;
        var provider = AiProviders.Get(s.AssistantProvider);
        AssistantModelBox.ItemsSource = provider.Models;
        AssistantModelBox.Text = string.IsNullOrWhiteSpace(s.AssistantModel) ? provider.DefaultModel : s.AssistantModel;
        AssistantModelBox.SelectedItem = provider.Models.FirstOrDefault(m => m == AssistantModelBox.Text);
        AssistantBaseUrlBox.Visibility = provider.CustomUrl ? Visibility.Visible : Visibility.Collapsed;
        AssistantBaseUrlBox.Text = s.AssistantBaseUrl;

        UpdateFeedBox.Text = s.UpdateFeedUrl;
    }

    /// <summary>The first problem of the typed values, or null.</summary>
    private string? Check(AiProvider provider)
    {
        if (!DataPaths.IsMember)
        {
            if (double.IsNaN(LogRetentionBox.Value) || LogRetentionBox.Value < 1) return Loc.Get("Settings_BadLogRetention");
            if (double.IsNaN(LogMaxEntriesBox.Value) || LogMaxEntriesBox.Value < 1) return Loc.Get("Settings_BadLogMaxEntries");
            if (ScriptStartBox.Text.Trim().Length == 0 || ScriptEndBox.Text.Trim().Length == 0) return Loc.Get("Settings_BadScriptMarker");
        }
        if (double.IsNaN(McpPortBox.Value) || McpPortBox.Value is < 1 or > 65535) return Loc.Get("Settings_BadMcpPort");
        var url = AssistantBaseUrlBox.Text.Trim();
        if (provider.CustomUrl && url.Length > 0 && AiProviders.CheckUrl(url) is { } urlProblem) return urlProblem;
        var feed = UpdateFeedBox.Text.Trim();
        if (feed.Length > 0 && (!Uri.TryCreate(feed, UriKind.Absolute, out var u) || u.Scheme != Uri.UriSchemeHttp && u.Scheme != Uri.UriSchemeHttps))
            return Loc.Get("Settings_BadUpdateFeedUrl");
        return null;
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
        var s = AppSettings.Current;
        var provider = AiProviders.Get(s.AssistantProvider);
        if (Check(provider) is { } problem)
        {
            SavedBar.Severity = InfoBarSeverity.Error;
            SavedBar.Message = problem;
            SavedBar.IsOpen = true;
            return;
        }

        s.ShowErrorPopup = ShowErrorPopupSwitch.IsOn;
        // Read at the next start (App, step 3).
        if (LanguageBox.SelectedIndex >= 0) s.Language = Loc.SupportedLanguages[LanguageBox.SelectedIndex].Tag;
        // A member's shared values are the owner's: shown, never written.
        if (!DataPaths.IsMember)
        {
            s.MembersMayEditWorkflows = MembersMayEditSwitch.IsOn;
            s.LogRetentionDays = (int)LogRetentionBox.Value;
            s.LogMaxEntries = (int)LogMaxEntriesBox.Value;
            s.ScriptStartMarker = ScriptStartBox.Text.Trim();
            s.ScriptEndMarker = ScriptEndBox.Text.Trim();
            s.ScriptBlockSeparators = ScriptSeparatorsBox.Text;
            s.ScriptTextStartMarker = ScriptTextStartBox.Text.Trim();
            s.ScriptTextEndMarker = ScriptTextEndBox.Text.Trim();
        }
        s.McpServerEnabled = McpEnabledSwitch.IsOn;
        s.McpPort = (int)McpPortBox.Value;
        s.AssistantEnabled = AssistantEnabledSwitch.IsOn;
        s.AssistantModel = (AssistantModelBox.SelectedItem as string ?? AssistantModelBox.Text ?? "").Trim();
        if (provider.CustomUrl) s.AssistantBaseUrl = AssistantBaseUrlBox.Text.Trim();
        s.UpdateFeedUrl = UpdateFeedBox.Text.Trim();

        s.Save();
        McpHttpServer.Apply();
        AssistantConfig.RaiseChanged();
        _ = UpdateService.CheckAsync();
        App.Logger?.Log(LogLevel.Edit, "Settings", "Settings saved", AppSettings.FilePath);

        SavedBar.Severity = InfoBarSeverity.Success;
        SavedBar.Message = Loc.Get("Settings_Saved");
        SavedBar.IsOpen = true;
    }
}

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
        // Reloading on every show drops unsaved edits and picks up changes made elsewhere since
        // the last visit.
        RegisterPropertyChangedCallback(VisibilityProperty, (_, _) => { if (Visibility == Visibility.Visible) LoadValues(); });
    }

    private void LoadValues()
    {
        var s = AppSettings.Current;
        // The message from an earlier save is not left showing over freshly loaded values.
        SavedBar.IsOpen = false;

        ShowErrorPopupSwitch.IsOn = s.ShowErrorPopup;
        LanguageBox.ItemsSource = Loc.SupportedLanguages.Select(l => l.NativeName).ToList();
        // A stored tag missing from the list gives -1, so nothing is selected; Save then keeps the
        // stored language.
        LanguageBox.SelectedIndex = Loc.SupportedLanguages.ToList().FindIndex(l => l.Tag == s.Language);

        DataFolderText.Text = DataPaths.Config;
        // Only the owner may hand the folder over, and only to one of its other users.
        HandOverButton.Visibility = DataPaths.IsMember ? Visibility.Collapsed : Visibility.Visible;
        // For the owner the button is shown either way, but disabled when there is no other user
        // to hand the folder to.
        HandOverButton.IsEnabled = DataPaths.OtherUsers().Count > 0;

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
        // The number boxes are disabled, while the text boxes are only read-only, so a member can
        // still select and copy the markers.
        foreach (var box in new[] { ScriptStartBox, ScriptEndBox, ScriptSeparatorsBox, ScriptTextStartBox, ScriptTextEndBox }) box.IsReadOnly = member;

        McpEnabledSwitch.IsOn = s.McpServerEnabled;
        McpPortBox.Value = s.McpPort;

        AssistantEnabledSwitch.IsOn = s.AssistantEnabled;
        // The provider comes from the stored settings, not from this page, so the model list and
        // the base URL field follow it.
        var provider = AiProviders.Get(s.AssistantProvider);
        AssistantModelBox.ItemsSource = provider.Models;
        AssistantModelBox.Text = string.IsNullOrWhiteSpace(s.AssistantModel) ? provider.DefaultModel : s.AssistantModel;
        // A model that is not in the provider's list leaves SelectedItem null and keeps the typed
        // text.
        AssistantModelBox.SelectedItem = provider.Models.FirstOrDefault(m => m == AssistantModelBox.Text);
        AssistantBaseUrlBox.Visibility = provider.CustomUrl ? Visibility.Visible : Visibility.Collapsed;
        AssistantBaseUrlBox.Text = s.AssistantBaseUrl;

        UpdateFeedBox.Text = s.UpdateFeedUrl;
        TemplatesBox.Text = s.TemplatesUrl;
    }

    /// <summary>The first problem of the typed values, or null.</summary>
    private string? Check(AiProvider provider)
    {
        // A member's shared values are never saved, so they are not checked either.
        if (!DataPaths.IsMember)
        {
            if (double.IsNaN(LogRetentionBox.Value) || LogRetentionBox.Value < 1) return Loc.Get("Settings_BadLogRetention");
            if (double.IsNaN(LogMaxEntriesBox.Value) || LogMaxEntriesBox.Value < 1) return Loc.Get("Settings_BadLogMaxEntries");
            if (ScriptStartBox.Text.Trim().Length == 0 || ScriptEndBox.Text.Trim().Length == 0) return Loc.Get("Settings_BadScriptMarker");
        }
        // An empty NumberBox reports NaN, which must be rejected before the cast to int in Save.
        if (double.IsNaN(McpPortBox.Value) || McpPortBox.Value is < 1 or > 65535) return Loc.Get("Settings_BadMcpPort");
        var url = AssistantBaseUrlBox.Text.Trim();
        // An empty base URL is accepted, and only a provider with a custom URL has it checked at
        // all.
        if (provider.CustomUrl && url.Length > 0 && AiProviders.CheckUrl(url) is { } urlProblem) return urlProblem;
        var feed = UpdateFeedBox.Text.Trim();
        // An empty feed is accepted; anything else must be an absolute http or https address.
        if (feed.Length > 0 && (!Uri.TryCreate(feed, UriKind.Absolute, out var u) || u.Scheme != Uri.UriSchemeHttp && u.Scheme != Uri.UriSchemeHttps))
            return Loc.Get("Settings_BadUpdateFeedUrl");
        return null;
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
        var s = AppSettings.Current;
        // Read once and passed to Check, so validation and the base URL write use the same
        // provider.
        var provider = AiProviders.Get(s.AssistantProvider);
        if (Check(provider) is { } problem)
        {
            ShowError(problem);
            return;
        }

        s.ShowErrorPopup = ShowErrorPopupSwitch.IsOn;
        // Read at the next start (App, step 3).
        if (LanguageBox.SelectedIndex >= 0) s.Language = Loc.SupportedLanguages[LanguageBox.SelectedIndex].Tag;
        // A member's shared values are the owner's: shown, never written.
        if (!DataPaths.IsMember)
        {
            s.MembersMayEditWorkflows = MembersMayEditSwitch.IsOn;
            // The cast truncates, so 2.9 days is stored as 2; Check has already rejected NaN and
            // values below 1.
            s.LogRetentionDays = (int)LogRetentionBox.Value;
            s.LogMaxEntries = (int)LogMaxEntriesBox.Value;
            s.ScriptStartMarker = ScriptStartBox.Text.Trim();
            s.ScriptEndMarker = ScriptEndBox.Text.Trim();
            // Unlike the markers, the separators are stored as typed, spaces included.
            s.ScriptBlockSeparators = ScriptSeparatorsBox.Text;
            s.ScriptTextStartMarker = ScriptTextStartBox.Text.Trim();
            s.ScriptTextEndMarker = ScriptTextEndBox.Text.Trim();
        }
        s.McpServerEnabled = McpEnabledSwitch.IsOn;
        s.McpPort = (int)McpPortBox.Value;
        s.AssistantEnabled = AssistantEnabledSwitch.IsOn;
        // A model picked from the list wins over the typed text; with neither, an empty string is
        // stored.
        s.AssistantModel = (AssistantModelBox.SelectedItem as string ?? AssistantModelBox.Text ?? "").Trim();
        if (provider.CustomUrl) s.AssistantBaseUrl = AssistantBaseUrlBox.Text.Trim();
        s.UpdateFeedUrl = UpdateFeedBox.Text.Trim();
        s.TemplatesUrl = TemplatesBox.Text.Trim();

        s.Save();
        McpHttpServer.Apply();
        AssistantConfig.RaiseChanged();
        // Not awaited, so Save completes before the check does.
        _ = UpdateService.CheckAsync();
        App.Logger?.Log(LogLevel.Edit, "Settings", "Settings saved", AppSettings.FilePath);

        SavedBar.Severity = InfoBarSeverity.Success;
        SavedBar.Message = Loc.Get("Settings_Saved");
        SavedBar.IsOpen = true;
    }

    private static Window Host => Global.PubStrings.MainWindow!;

    private void ShowError(string message)
    {
        SavedBar.Severity = InfoBarSeverity.Error;
        SavedBar.Message = message;
        SavedBar.IsOpen = true;
    }

    // The data-folder commands take effect at the next start (App, step 2), so each ends in a restart.
    private async void DataFolderMove_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var path = await DataFolderProblemWindow.PickFolderAsync(Host);
            // A cancelled picker returns no path, and nothing changes.
            if (string.IsNullOrWhiteSpace(path)) return;
            switch (DataPaths.CheckTarget(path))
            {
                // Picking the current folder again is a silent no-op.
                case DataPaths.MoveProblem.Same:
                    return;
                // Three different problems share one message.
                case DataPaths.MoveProblem.NotEmpty or DataPaths.MoveProblem.Inside or DataPaths.MoveProblem.HasData:
                    ShowError(Loc.Format("Settings_DataFolderNotEmpty", path));
                    return;
                case DataPaths.MoveProblem.NotWritable:
                    ShowError(Loc.Format("Settings_DataFolderNotWritable", path));
                    return;
            }
            // A member moves their own folder, not the owner's.
            if (DataPaths.IsMember) DataPaths.MoveOwnDataTo(path);
            else DataPaths.RequestMove(path);
            App.RestartForDataFolder(true);
        }
        catch (Exception ex) { ShowError(ex.Message); }
    }

    private async void DataFolderChoose_Click(object sender, RoutedEventArgs e)
    {
        // The current folder picked again is nothing to switch to.
        try { await DataFolderProblemWindow.ChooseFolderAsync(Host, DataPaths.Config, ShowError, () => Task.CompletedTask, reopenWindow: true); }
        catch (Exception ex) { ShowError(ex.Message); }
    }

    private async void DataFolderHandOver_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var users = DataPaths.OtherUsers();
            // SelectedIndex 0 makes users[box.SelectedIndex] valid whenever the list is not empty;
            // LoadValues disables this button when it found no other user.
            var box = new ComboBox { ItemsSource = users.Select(u => u.Name).ToList(), SelectedIndex = 0, HorizontalAlignment = HorizontalAlignment.Stretch };
            // Close is the default button, so pressing Enter cancels rather than hands the folder
            // over.
            var ask = new ContentDialog
            {
                Title = Loc.Get("Settings_DataFolderHandOverTitle"),
                Content = new StackPanel { Spacing = 12, Children = { new TextBlock { Text = Loc.Get("Settings_DataFolderHandOverText"), TextWrapping = TextWrapping.Wrap }, box } },
                PrimaryButtonText = Loc.Get("Settings_DataFolderHandOverButton"),
                CloseButtonText = Loc.Get("Common_Cancel"),
                DefaultButton = ContentDialogButton.Close,
                XamlRoot = XamlRoot,
            };
            // Any result but Primary, dismissing with Escape included, leaves the folder as it is.
            if (await ask.ShowAsync() != ContentDialogResult.Primary) return;
            DataPaths.RequestTransfer(users[box.SelectedIndex]);
            App.RestartForDataFolder(true);
        }
        catch (Exception ex) { ShowError(ex.Message); }
    }
}

/*
 * Runs the connector manager page: one view model holds every stored connector, a filtered list of
 * rows built from them, and a single edit copy bound to the details form. Data flows from the
 * repository into _all, then through ApplyFilter into the Connectors rows; picking a row clones
 * its entity into Edit, whose PropertyChanged events mark the page dirty and re-raise every
 * derived property. New, Discard, Duplicate and reloads replace Edit through LoadEdit, and the
 * injected confirm callback guards unsaved changes and deletes. Test, login and refresh run one at
 * a time inside RunBusyAsync with a shared cancellation source, and each code assignment to
 * Selected is wrapped in _suppressSelection so it does not start SelectAsync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using CYBEVO.Services;

namespace CYBEVO.Views;

/// <summary>
/// A row in the connector manager's list.
/// </summary>
public class ConnectorItem
{
    /// <summary>
    /// Matches the connector's ID in the repository; rows and entities are paired by this value,
    /// never by object identity.
    /// </summary>
    public int ID { get; set; }
    public string Name { get; set; } = "";
    public string Subtitle { get; set; } = "";
    public string StatusText { get; set; } = "";
    /// <summary>
    /// Gray until ApplyFilter fills in the brush from StatusBrushFor.
    /// </summary>
    public Microsoft.UI.Xaml.Media.Brush StatusBrush { get; set; } = new SolidColorBrush(Colors.Gray);
}

/// <summary>
/// State for the connector manager: the list on the left, the details form on the right,
/// Save / Discard / Duplicate / Delete on the bar. Changes live in an edit copy until Save
/// commits the whole row.
/// </summary>
public sealed partial class ConnectorsManagerViewModel : ObservableObject
{
    /// <summary>
    /// Repository and OAuth engine are taken once from the shared ConnectorService when the view
    /// model is built.
    /// </summary>
    private readonly IConnectorRepository _repo = ConnectorService.Instance.Repository;
    private readonly IOAuthEngine _engine = ConnectorService.Instance.Engine;
    /// <summary>
    /// Called with a title, a message and a button text; a true result means the user agreed. Used
    /// by the discard prompt and by delete.
    /// </summary>
    private readonly Func<string, string, string, Task<bool>> _confirm;

    /// <summary>
    /// Unfiltered result of the last ReloadAsync; Discard and SelectAsync read the stored version
    /// of a connector from here rather than from the repository.
    /// </summary>
    private List<ConnectorEntity> _all = new();
    /// <summary>
    /// True only while LoadEdit swaps the edit copy, so changes raised during the swap do not count
    /// as user edits.
    /// </summary>
    private bool _loadingEdit;
    /// <summary>
    /// Set around each assignment to Selected made by code, so OnSelectedChanged does not start
    /// SelectAsync and its discard prompt.
    /// </summary>
    private bool _suppressSelection;
    /// <summary>
    /// Non-null only while RunBusyAsync runs, which makes CancelLoginCommand do nothing when the
    /// page is idle.
    /// </summary>
    private CancellationTokenSource? _busyCts;

    /// <summary>
    /// How long the browser login may take before the wait for the redirect gives up.
    /// </summary>
    private static readonly TimeSpan LoginTimeout = TimeSpan.FromMinutes(3);

    /// <summary>
    /// Every *.json file directly in this folder is offered as a template.
    /// </summary>
    private static readonly string TemplatesFolder =
        Path.Combine(DataPaths.Repository, "Templates", "Connectors");

    /// <summary>
    /// Item sources for the authentication and flow pickers.
    /// </summary>
    public IReadOnlyList<AuthType>   AuthTypes   { get; } = new[] { AuthType.None, AuthType.ApiKey, AuthType.Basic, AuthType.OAuth2 };
    public IReadOnlyList<OAuth2Flow> OAuthFlows  { get; } = new[] { OAuth2Flow.AuthorizationCode, OAuth2Flow.ClientCredentials };
    public ObservableCollection<ConnectorEntity> Templates { get; } = new();

    public ObservableCollection<ConnectorItem> Connectors { get; } = new();

    /// <summary>
    /// The highlighted row; it can be null while a new or filtered-out connector is being edited.
    /// </summary>
    [ObservableProperty] private ConnectorItem? selected;
    [ObservableProperty] private ConnectorEntity edit = new();
    [ObservableProperty] private string searchText = "";
    /// <summary>
    /// Set by any change to the edit copy and cleared by LoadEdit; ConfirmDiscardAsync prompts only
    /// while it is true.
    /// </summary>
    [ObservableProperty] private bool isDirty;
    /// <summary>
    /// Follows the unfiltered count, so a search with no matches does not show the empty-list
    /// state.
    /// </summary>
    [ObservableProperty] private bool isListEmpty;

    // State — Idle / Busy.
    [ObservableProperty] private bool isBusy;
    [ObservableProperty] private string busyText = "";
    /// <summary>
    /// Raised from OnIsBusyChanged, since it has no field of its own.
    /// </summary>
    public bool IsIdle => !IsBusy;

    // Status bar.
    [ObservableProperty] private bool statusOpen;
    [ObservableProperty] private InfoBarSeverity statusSeverity;
    [ObservableProperty] private string statusMessage = "";

    /// <summary>
    /// Stored rows have a positive ID; new drafts and duplicates carry 0 until saved.
    /// </summary>
    public bool IsExisting => Edit.ID > 0;

    /// <summary>Somebody else's connector — it can be used, and nothing more.</summary>
    public bool IsSharedReadOnly => DataPaths.IsMember && Edit.Shared;

    /// <summary>
    /// Bound to the form's inputs, so they lock both during a busy block and for a connector shared
    /// by another user.
    /// </summary>
    public bool CanEdit => IsIdle && !IsSharedReadOnly;
    public bool CanSave => !IsSharedReadOnly;
    public bool CanDelete => IsExisting && !IsSharedReadOnly;

    /// <summary>Only the Authorization Code flow logs in.</summary>
    public bool ShowLogin => IsAuthCodeFlow && !IsSharedReadOnly;

    /// <summary>Only the owner shares, and only when there are other users or it is already shared.</summary>
    public bool CanShare => !DataPaths.IsMember && (_hasOtherUsers || Edit.Shared);

    /// <summary>
    /// Read once when the view model is built; users added afterwards are not seen until a new view
    /// model is created.
    /// </summary>
    private readonly bool _hasOtherUsers =
        !DataPaths.IsMember && DataPaths.OtherUsers().Count > 0;

    /// <summary>
    /// A member sees the owner's name, or the fallback text when OwnerName is empty; the owner sees
    /// their own shared text; an unshared connector shows nothing.
    /// </summary>
    public string SharedText => Edit.Shared
        ? (DataPaths.IsMember
            ? Loc.Format("Conn_SharedBy", DataPaths.OwnerName.Length > 0 ? DataPaths.OwnerName : Loc.Get("Shared_TheOwner"))
            : Loc.Get("Conn_SharedOwn"))
        : "";

    public bool IsApiKey => Edit.AuthType == AuthType.ApiKey;
    public bool IsBasic => Edit.AuthType == AuthType.Basic;
    public bool IsOAuth2 => Edit.AuthType == AuthType.OAuth2;
    public bool IsAuthCodeFlow => IsOAuth2 && Edit.OAuthFlow == OAuth2Flow.AuthorizationCode;

    // Headers
    public bool ShowReference => !string.IsNullOrWhiteSpace(Edit.Name);
    /// <summary>
    /// A blank name shows the new-connector title, otherwise the trimmed name.
    /// </summary>
    public string HeaderTitle => string.IsNullOrWhiteSpace(Edit.Name) ? Loc.Get("Conn_NewTitle") : Edit.Name.Trim();

    /// <summary>
    /// Empty parts are dropped: provider "X" with client credentials gives "X · OAuth2 · client
    /// credentials", and an empty provider with AuthType None gives "".
    /// </summary>
    public string HeaderSubtitle => string.Join(" · ", new[]
    {
        Edit.Provider,
        AuthLabel(Edit),
    }.Where(s => !string.IsNullOrWhiteSpace(s)));

    // Reference + token status
    public string ReferenceSnippet => $"{{{{ connector.{Edit.Name.Trim()}.{Edit.DefaultReferenceField} }}}}";

    /// <summary>
    /// The token status of the edit copy. Computed, never stored.
    /// </summary>
    public string StatusText => StatusLabel(Edit.GetStatus());
    /// <summary>
    /// Like StatusText, computed again from the edit copy each time NotifyDerived raises it.
    /// </summary>
    public Microsoft.UI.Xaml.Media.Brush StatusBrush => StatusBrushFor(Edit.GetStatus());
    /// <summary>
    /// Local time in the short general format, or a dash when there is no expiry.
    /// </summary>
    public string TokenExpiryDisplay => Edit.TokenExpiry?.ToLocalTime().ToString("g") ?? "–";

    public IRelayCommand NewCommand { get; }
    public IRelayCommand<ConnectorEntity> NewFromTemplateCommand { get; }
    public IAsyncRelayCommand SaveCommand { get; }
    public IRelayCommand DiscardCommand { get; }
    public IRelayCommand DuplicateCommand { get; }
    public IAsyncRelayCommand DeleteCommand { get; }
    public IAsyncRelayCommand TestCommand { get; }
    public IAsyncRelayCommand LoginCommand { get; }
    public IRelayCommand CancelLoginCommand { get; }
    public IAsyncRelayCommand RefreshTokenCommand { get; }
    public IRelayCommand CopyReferenceCommand { get; }

    public ConnectorsManagerViewModel(Func<string, string, string, Task<bool>> confirm)
    {
        _confirm = confirm;
        // The task is discarded, so the command returns at once; the discard prompt and the load
        // run on their own.
        NewCommand             = new RelayCommand(() => _ = NewAsync(null));
        NewFromTemplateCommand = new RelayCommand<ConnectorEntity>(t => _ = NewAsync(t));
        SaveCommand            = new AsyncRelayCommand(async () => await SaveAsync());
        DiscardCommand         = new RelayCommand(Discard);
        DuplicateCommand       = new RelayCommand(Duplicate);
        DeleteCommand          = new AsyncRelayCommand(DeleteAsync);
        TestCommand            = new AsyncRelayCommand(TestAsync);
        LoginCommand           = new AsyncRelayCommand(LoginAsync);
        // Cancels whichever busy block is running, not only a login.
        CancelLoginCommand     = new RelayCommand(() => _busyCts?.Cancel());
        RefreshTokenCommand    = new AsyncRelayCommand(RefreshTokenAsync);
        CopyReferenceCommand   = new RelayCommand(CopyReference);

        // The first, empty edit copy needs the handler too, or typing before any load would never
        // set IsDirty.
        AttachEdit(Edit);
        // Not awaited; InitializeAsync reports its own failures in the status bar.
        _ = InitializeAsync();
    }

    /// <summary>
    /// Ignored when code set the value, when the selection was cleared, or when the row is already
    /// the connector being edited.
    /// </summary>
    partial void OnSelectedChanged(ConnectorItem? oldValue, ConnectorItem? newValue)
    {
        if (_suppressSelection || newValue == null || newValue.ID == Edit.ID)
            return;
        _ = SelectAsync(oldValue, newValue);
    }

    /// <summary>
    /// Each change refilters the cached _all list; the repository is not queried again.
    /// </summary>
    partial void OnSearchTextChanged(string value) => ApplyFilter();

    /// <summary>
    /// Keeps bindings on IsIdle and CanEdit current, since both are computed from IsBusy.
    /// </summary>
    partial void OnIsBusyChanged(bool value)
    {
        OnPropertyChanged(nameof(IsIdle));
        OnPropertyChanged(nameof(CanEdit));
    }

    /// <summary>
    /// The repository is initialized before any read, and templates load before the list; any
    /// failure stops the rest and shows in the status bar.
    /// </summary>
    private async Task InitializeAsync()
    {
        try
        {
            await _repo.InitializeAsync();
            await LoadTemplatesAsync();
            await ReloadAsync();
        }
        catch (Exception ex)
        {
            ShowStatus(InfoBarSeverity.Error, ex.Message);
            App.Logger.Log(LogLevel.Error, "Connectors", ex.Message, ex.ToString());
        }
    }

    /// <summary>Read-only starting points for <c>New from template</c>, read from the templates folder.</summary>
    private async Task LoadTemplatesAsync()
    {
        // Cleared first so that a repeated load cannot add duplicates; a missing folder leaves the
        // list empty.
        Templates.Clear();
        if (!Directory.Exists(TemplatesFolder))
            return;

        var loaded = new List<ConnectorEntity>();
        foreach (var file in Directory.GetFiles(TemplatesFolder, "*.json"))
        {
            try
            {
                // Each file is read and parsed on its own, so one bad file is logged and skipped
                // without losing the others; a template with a blank name is dropped without a log
                // entry.
                var t = System.Text.Json.JsonSerializer.Deserialize(
                    await File.ReadAllTextAsync(file), CybevoJsonContext.Default.ConnectorEntity);
                if (t != null && !string.IsNullOrWhiteSpace(t.Name))
                    loaded.Add(t);
            }
            catch (Exception ex)
            {
                App.Logger.Log(LogLevel.Warning, "Connectors",
                    "Template skipped: " + Path.GetFileName(file), ex.Message);
            }
        }

        // Sorted by provider, then by name, for the template menu.
        foreach (var t in loaded.OrderBy(t => t.Provider).ThenBy(t => t.Name))
            Templates.Add(t);
    }

    /// <summary>
    /// Reload the list and keep a selection.
    /// </summary>
    private async Task ReloadAsync(int? selectId = null)
    {
        // Four outcomes: the requested ID is visible and gets selected; it is filtered out, so the
        // selection clears but its row still loads; no ID is given, so the first visible row
        // loads; or nothing matches.
        _all = await _repo.GetAllAsync();
        ApplyFilter();

        var saved = _all.FirstOrDefault(c => c.ID == selectId);
        var target = Connectors.FirstOrDefault(c => c.ID == selectId)
                     ?? (saved == null ? Connectors.FirstOrDefault() : null);
        if (target != null)
        {
            _suppressSelection = true;
            Selected = target;
            _suppressSelection = false;
            // The row came from _all, so First always finds its entity.
            LoadEdit(_all.First(c => c.ID == target.ID));
        }
        else if (saved != null)
        {
            _suppressSelection = true;
            Selected = null;
            _suppressSelection = false;
            // Example: after saving "Billing" while the search reads "crm", the saved row is
            // hidden, yet the form shows the stored copy.
            LoadEdit(saved);
        }
        else if (Edit.ID > 0 || !IsDirty)
        {
            // Reached with an empty list or a failed match; an unsaved new draft with changes is
            // kept, while anything else resets to a blank connector.
            Selected = null;
            LoadEdit(new ConnectorEntity());
        }
    }

    private void ApplyFilter()
    {
        // An empty or all-blank search shows every connector; otherwise the name or provider must
        // contain it, ignoring case.
        var q = SearchText.Trim();
        var items = _all
            .Where(c => q.Length == 0
                        || c.Name.Contains(q, StringComparison.OrdinalIgnoreCase)
                        || c.Provider.Contains(q, StringComparison.OrdinalIgnoreCase))
            .Select(c => new ConnectorItem
            {
                ID = c.ID,
                Name = c.Name,
                Subtitle = string.Join(" · ", new[]
                {
                    c.Provider, AuthLabel(c),
                    c.Shared ? Loc.Get("Conn_SharedTag") : "",
                }.Where(s => !string.IsNullOrWhiteSpace(s))),
                StatusText = StatusLabel(c.GetStatus()),
                StatusBrush = StatusBrushFor(c.GetStatus()),
            })
            .ToList();

        // The rows are rebuilt as new objects, so the selection is found again by ID; if the
        // search hides it, Selected becomes null but the edit copy stays.
        var keep = Selected?.ID;
        _suppressSelection = true;
        Connectors.Clear();
        foreach (var c in items)
            Connectors.Add(c);
        Selected = Connectors.FirstOrDefault(c => c.ID == keep);
        _suppressSelection = false;

        // Counts _all rather than the filtered rows.
        IsListEmpty = _all.Count == 0;
    }

    private async Task SelectAsync(ConnectorItem? previous, ConnectorItem next)
    {
        // If the user keeps their changes, the old row is put back without starting another
        // selection.
        if (!await ConfirmDiscardAsync())
        {
            _suppressSelection = true;
            Selected = previous;
            _suppressSelection = false;
            return;
        }

        // Read from the cached list first, falling back to the repository when the ID is not
        // there.
        var fresh = _all.FirstOrDefault(c => c.ID == next.ID) ?? await _repo.GetByIdAsync(next.ID);
        if (fresh != null)
            LoadEdit(fresh);
    }

    /// <summary>The DB row — including the token — into an edit copy with no unsaved changes.</summary>
    private void LoadEdit(ConnectorEntity source)
    {
        // The handler moves from the old copy to the new clone, so edits to a replaced copy no
        // longer mark the page dirty, and form edits change the clone rather than the entry in
        // _all.
        _loadingEdit = true;
        DetachEdit(Edit);
        Edit = source.Clone();
        AttachEdit(Edit);
        _loadingEdit = false;
        // Cleared after the swap so the load itself never leaves the page dirty.
        IsDirty = false;
        NotifyDerived();
    }

    private void AttachEdit(ConnectorEntity e) => e.PropertyChanged += OnEditPropertyChanged;
    private void DetachEdit(ConnectorEntity e) => e.PropertyChanged -= OnEditPropertyChanged;

    /// <summary>
    /// Any property of the edit copy counts as a change, including those written by code such as
    /// the trimmed name in SaveAsync.
    /// </summary>
    private void OnEditPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (_loadingEdit)
            return;
        IsDirty = true;
        NotifyDerived();
    }

    /// <summary>
    /// Every computed property that reads Edit must be raised here, or its binding keeps a stale
    /// value after an edit or a load.
    /// </summary>
    private void NotifyDerived()
    {
        OnPropertyChanged(nameof(IsExisting));
        OnPropertyChanged(nameof(IsApiKey));
        OnPropertyChanged(nameof(IsBasic));
        OnPropertyChanged(nameof(IsOAuth2));
        OnPropertyChanged(nameof(IsAuthCodeFlow));
        OnPropertyChanged(nameof(ShowReference));
        OnPropertyChanged(nameof(HeaderTitle));
        OnPropertyChanged(nameof(HeaderSubtitle));
        OnPropertyChanged(nameof(ReferenceSnippet));
        OnPropertyChanged(nameof(StatusText));
        OnPropertyChanged(nameof(StatusBrush));
        OnPropertyChanged(nameof(TokenExpiryDisplay));
        OnPropertyChanged(nameof(IsSharedReadOnly));
        OnPropertyChanged(nameof(CanEdit));
        OnPropertyChanged(nameof(CanSave));
        OnPropertyChanged(nameof(CanDelete));
        OnPropertyChanged(nameof(ShowLogin));
        OnPropertyChanged(nameof(CanShare));
        OnPropertyChanged(nameof(SharedText));
    }

    private async Task<bool> ConfirmDiscardAsync()
    {
        if (!IsDirty)
            return true;
        // The message names the connector through HeaderTitle, so a blank draft is called by the
        // new-connector title.
        return await _confirm(Loc.Get("Conn_DiscardTitle"), Loc.Format("Conn_DiscardConfirm", HeaderTitle), Loc.Get("Conn_BtnDiscard"));
    }

    // -- actions -----------------------------------------------------------

    private async Task NewAsync(ConnectorEntity? template)
    {
        // Nothing happens if the user chooses to keep unsaved changes.
        if (!await ConfirmDiscardAsync())
            return;

        // A template is cloned and stripped of its ID and tokens before it is loaded.
        var fresh = template?.Clone() ?? new ConnectorEntity
        {
            RedirectUri = "http://localhost:5000/",
        };
        // ID 0 makes SaveAsync insert a new row; tokens and the PKCE verifier never come over from
        // a template.
        fresh.ID = 0;
        fresh.AccessToken = fresh.RefreshToken = fresh.PkceVerifier = null;
        fresh.TokenExpiry = null;
        // A template with no redirect URI gets the same local default as a blank connector.
        if (template != null && string.IsNullOrWhiteSpace(fresh.RedirectUri))
            fresh.RedirectUri = "http://localhost:5000/";

        _suppressSelection = true;
        Selected = null;
        _suppressSelection = false;
        LoadEdit(fresh);
        // A template draft counts as dirty so leaving it prompts; a blank new connector does not.
        IsDirty = template != null;
        StatusOpen = false;
    }

    private void Discard()
    {
        // A stored connector returns to its cached version; a draft that was never saved resets to
        // a blank connector.
        var original = _all.FirstOrDefault(c => c.ID == Edit.ID);
        LoadEdit(original ?? new ConnectorEntity { RedirectUri = "http://localhost:5000/" });
        StatusOpen = false;
    }

    private void Duplicate()
    {
        // The copy is unshared, renamed through the localized format, and holds no tokens; it
        // stays dirty until it is saved as a new row.
        var copy = Edit.Clone();
        copy.ID = 0;
        copy.Shared = false;
        copy.Name = Loc.Format("Conn_CopyName", copy.Name);
        copy.AccessToken = copy.RefreshToken = copy.PkceVerifier = null;
        copy.TokenExpiry = null;

        _suppressSelection = true;
        Selected = null;
        _suppressSelection = false;
        LoadEdit(copy);
        IsDirty = true;
    }

    /// <summary>
    /// Checks run in order (shared read-only, blank name, name clash, extra JSON), and the first
    /// failure returns false so LoginAsync and RefreshTokenAsync stop.
    /// </summary>
    private async Task<bool> SaveAsync()
    {
        var name = Edit.Name.Trim();
        if (IsSharedReadOnly)
            return Fail(Loc.Format("Conn_SharedBy", DataPaths.OwnerName));
        if (name.Length == 0)
            return Fail(Loc.Get("Conn_NameRequired"));
        // The edit copy's ID is passed along with the name.
        if (await _repo.NameExistsAsync(name, Edit.ID))
            return Fail(Loc.Format("Conn_NameTaken", name));

        // Extra JSON has to parse before the connector is saved.
        if (!string.IsNullOrWhiteSpace(Edit.ExtraJson))
        {
            try
            {
                // Parsed only to check the syntax; the document is thrown away at once.
                JsonDocument.Parse(Edit.ExtraJson).Dispose();
            }
            catch (System.Text.Json.JsonException ex)
            {
                return Fail(Loc.Format("Conn_ExtraJsonInvalid", ex.Message));
            }
        }

        try
        {
            // Writing the trimmed name back marks the page dirty again; the reload that follows
            // clears it.
            Edit.Name = name;
            if (Edit.ID > 0)
                await _repo.UpdateAsync(Edit);
            else
                await _repo.InsertAsync(Edit);

            // Edit.ID is read after the write, and the reload replaces the edit copy with the
            // stored row.
            await ReloadAsync(Edit.ID);
            ShowStatus(InfoBarSeverity.Success, Loc.Format("Conn_Saved", name));
            App.Logger.Log(LogLevel.Success, "Connectors", "Saved",
                Edit.Shared ? name + " (shared with the other users of the data folder)" : name);
            return true;
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, "Connectors", ex.Message, ex.ToString());
            return Fail(ex.Message);
        }
    }

    private async Task DeleteAsync()
    {
        // Checked again here, since the command can run even when the button would be disabled.
        if (!CanDelete)
            return;
        var name = Edit.Name;
        if (!await _confirm(Loc.Get("Conn_DeleteTitle"), Loc.Format("Conn_DeleteConfirm", name), Loc.Get("Conn_BtnDelete")))
            return;
        try
        {
            await _repo.DeleteAsync(Edit.ID);
            IsDirty = false;
            // With no ID to keep, the reload selects the first remaining row, or a blank connector
            // when none are left.
            await ReloadAsync();
            ShowStatus(InfoBarSeverity.Informational, Loc.Format("Conn_Deleted", name));
            App.Logger.Log(LogLevel.Delete, "Connectors", "Deleted", name);
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, "Connectors", ex.Message, ex.ToString());
            Fail(ex.Message);
        }
    }

    /// <summary>
    /// Test the connector. An OAuth2 token that is expired or about to expire is refreshed
    /// first; a failed refresh is logged and the test still runs.
    /// </summary>
    private async Task TestAsync()
    {
        // The trimmed base URL must be absolute; its host then appears in the busy text.
        if (!Uri.TryCreate(Edit.BaseUrl?.Trim(), UriKind.Absolute, out var baseUri))
        {
            Fail(Loc.Get("Conn_BaseUrlRequired"));
            return;
        }
        await RunBusyAsync(Loc.Format("Conn_Testing", baseUri.Host), async ct =>
        {
            // Only OAuth2 connectors whose token fails HasValidToken with a 30-second margin are
            // refreshed, and the test runs even if that refresh fails.
            if (Edit.AuthType == AuthType.OAuth2 && !Edit.HasValidToken(TimeSpan.FromSeconds(30)))
            {
                var refreshed = await _engine.RefreshAsync(Edit, _repo, ct);
                if (!refreshed.Ok)
                    App.Logger.Log(LogLevel.Warning, "Connectors", "Test", "Token refresh failed: " + refreshed.Message);
            }

            var result = await ConnectorTester.TestAsync(Edit, ct);
            // A success is green, a failure marked as an authentication failure is an error, and
            // any other failure is a warning.
            var severity = result.Ok
                ? InfoBarSeverity.Success
                : result.AuthFailed ? InfoBarSeverity.Error : InfoBarSeverity.Warning;
            ShowStatus(severity, result.Message);
            App.Logger.Log(result.Ok ? LogLevel.Debug : LogLevel.Warning, "Connectors",
                "Test " + Edit.Name, result.Message);
        });
    }

    /// <summary>
    /// Browser login. A new connector or one with unsaved changes is saved first.
    /// </summary>
    private async Task LoginAsync()
    {
        // Only the Authorization Code flow can log in; the fields checked next are all required to
        // build the browser URL and catch the redirect.
        if (!IsAuthCodeFlow)
        {
            Fail(Loc.Get("Conn_LoginNeedsAuthCode"));
            return;
        }
        if (string.IsNullOrWhiteSpace(Edit.AuthEndpoint) || string.IsNullOrWhiteSpace(Edit.TokenEndpoint)
            || string.IsNullOrWhiteSpace(Edit.ClientId) || string.IsNullOrWhiteSpace(Edit.RedirectUri))
        {
            Fail(Loc.Get("Conn_LoginMissingFields"));
            return;
        }
        // Unsaved changes or a new connector are saved first; if that save fails, no login starts.
        if ((IsDirty || Edit.ID <= 0) && !await SaveAsync())
            return;

        await RunBusyAsync(Loc.Get("Conn_LoginWaiting"), async ct =>
        {
            // A random 32-character hex value goes into both the authorization URL and the
            // listener, so the listener can tie the redirect to this login.
            var state = Guid.NewGuid().ToString("N");
            var url = _engine.BuildAuthUrl(Edit, state, out var pkce);
            // The listener starts before the browser opens so a fast redirect is not missed; it
            // ends on timeout or when the busy block is cancelled.
            var waitTask = OAuthLocalServer.WaitForRedirectAsync(Edit.RedirectUri, state, LoginTimeout, ct);

            // Shell execute opens the URL in the default browser.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });

            var redirect = await waitTask;
            // With no code, the redirect's error is shown, or "?" when there is none.
            if (redirect.Code == null)
            {
                Fail(Loc.Format("Conn_LoginFailed", redirect.Error ?? "?"));
                return;
            }

            // The PKCE value produced by BuildAuthUrl goes with the code to the token exchange.
            var result = await _engine.ExchangeCodeAsync(Edit, redirect.Code, pkce!, _repo, ct);
            if (!result.Ok)
            {
                Fail(Loc.Format("Conn_LoginFailed", result.Message));
                return;
            }

            // Reloaded so the form shows the token and expiry as stored.
            await ReloadAsync(Edit.ID);
            ShowStatus(InfoBarSeverity.Success, Loc.Format("Conn_LoginOk", TokenExpiryDisplay));
            App.Logger.Log(LogLevel.Success, "Connectors", "Login", "Token received for " + Edit.Name + ".");
        });
    }

    private async Task RefreshTokenAsync()
    {
        if (!IsOAuth2)
            return;
        // As with login, unsaved or new connectors are saved first, and a failed save stops the
        // refresh.
        if ((IsDirty || Edit.ID <= 0) && !await SaveAsync())
            return;

        await RunBusyAsync(Loc.Get("Conn_Refreshing"), async ct =>
        {
            var result = await _engine.RefreshAsync(Edit, _repo, ct);
            if (!result.Ok)
            {
                Fail(Loc.Format("Conn_RefreshFailed", result.Message));
                return;
            }
            await ReloadAsync(Edit.ID);
            ShowStatus(InfoBarSeverity.Success, Loc.Format("Conn_RefreshOk", TokenExpiryDisplay));
            App.Logger.Log(LogLevel.Success, "Connectors", "Refresh", "Token refreshed for " + Edit.Name + ".");
        });
    }

    /// <summary>
    /// Puts the current reference snippet, built from the edit copy, on the system clipboard.
    /// </summary>
    private void CopyReference()
    {
        var package = new Windows.ApplicationModel.DataTransfer.DataPackage();
        package.SetText(ReferenceSnippet);
        Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(package);
        ShowStatus(InfoBarSeverity.Informational, Loc.Get("Conn_Copied"));
    }

    // -- busy / status -----------------------------------------------------

    /// <summary>One busy block at a time, cancellable, with every failure shown in the page.</summary>
    private async Task RunBusyAsync(string text, Func<CancellationToken, Task> work)
    {
        // A second call while busy returns without any message.
        if (IsBusy)
            return;
        BusyText = text;
        IsBusy = true;
        // Created for each block and disposed in finally, so CancelLoginCommand only reaches the
        // running block.
        _busyCts = new CancellationTokenSource();
        try
        {
            await work(_busyCts.Token);
        }
        catch (OperationCanceledException) when (_busyCts?.IsCancellationRequested == true)
        {
            // Reached when the user cancelled through the source, and shown as information.
            ShowStatus(InfoBarSeverity.Informational, Loc.Get("Conn_Cancelled"));
        }
        catch (OperationCanceledException)
        {
            // Any other cancellation, such as a timeout raised inside the work, is reported as a
            // time-out.
            Fail(Loc.Get("Conn_TimedOut"));
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, "Connectors", ex.Message, ex.ToString());
            Fail(ex.Message);
        }
        finally
        {
            _busyCts.Dispose();
            _busyCts = null;
            IsBusy = false;
        }
    }

    /// <summary>
    /// Each call replaces the message and severity and reopens the bar.
    /// </summary>
    private void ShowStatus(InfoBarSeverity severity, string message)
    {
        StatusSeverity = severity;
        StatusMessage = message;
        StatusOpen = true;
    }

    /// <summary>
    /// Returns false so failure paths in SaveAsync can return its result directly.
    /// </summary>
    private bool Fail(string message)
    {
        ShowStatus(InfoBarSeverity.Error, message);
        return false;
    }

    // -- formatting --------------------------------------------------------

    private static string AuthLabel(ConnectorEntity c) => c.AuthType switch
    {
        AuthType.ApiKey    => "API key",
        AuthType.Basic     => "Basic",
        AuthType.OAuth2    => c.OAuthFlow == OAuth2Flow.ClientCredentials ? "OAuth2 · client credentials" : "OAuth2",
        _                  => "",
    };

    /// <summary>
    /// The resource key is built from the enum name, e.g. Ready gives "Conn_Status_Ready".
    /// </summary>
    private static string StatusLabel(ConnectorStatus s) => Loc.Get("Conn_Status_" + s);

    /// <summary>
    /// Status brushes come from the application resources; gray when the key is missing.
    /// </summary>
    private static Microsoft.UI.Xaml.Media.Brush StatusBrushFor(ConnectorStatus s)
    {
        // Ready is green, ExpiringSoon is yellow, Missing and Expired are red, and any other
        // status uses the tertiary text brush.
        var key = s switch
        {
            ConnectorStatus.Ready                       => "GreenBrush",
            ConnectorStatus.ExpiringSoon                => "YellowBrush",
            ConnectorStatus.Missing or ConnectorStatus.Expired => "RedBrush",
            _                                           => "TextFillColorTertiaryBrush",
        };
        // A missing key or a resource that is not a brush falls back to gray.
        return Application.Current.Resources[key] as Microsoft.UI.Xaml.Media.Brush
               ?? new SolidColorBrush(Colors.Gray);
    }
}

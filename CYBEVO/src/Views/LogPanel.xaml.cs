/*
 * Shows log entries in a list that can be filtered by workflow, user, date range and a
 * changes-only toggle, and lets the user clear, save, copy and open them. With no date range and
 * no changes-only filter, a FilteredLogCollection wraps App.LogEntries directly. Otherwise
 * ReloadRange reads up to 1000 entries from App.LogStore on a background task into _rangeEntries,
 * and OnAppLogChanged then merges later live entries into it by timestamp. Filter changes go
 * through ApplyFilter, which updates the predicate, labels and tooltip and starts a reload; when
 * UsesStore may flip, SwitchSource must run first so AttachView rebuilds the view over the other
 * collection. Recount keeps the visible error, warning and info counts.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using EventHandler = System.EventHandler;
using Flyout = Microsoft.UI.Xaml.Controls.Flyout;
using RoutedEventArgs = Microsoft.UI.Xaml.RoutedEventArgs;
using RoutedEventHandler = Microsoft.UI.Xaml.RoutedEventHandler;
using RadioMenuFlyoutItem = Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem;
using MenuFlyoutItem = Microsoft.UI.Xaml.Controls.MenuFlyoutItem;
using MenuFlyoutSeparator = Microsoft.UI.Xaml.Controls.MenuFlyoutSeparator;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Input;
using CYBEVO.Services;
using WinRT.Interop;
using System.Runtime.InteropServices;

namespace CYBEVO.Views;

/// <summary>
/// Logfenster mit Filtern fuer Workflow, Benutzer, Zeitraum und Aenderungen.
/// Ist ein Zeitraum oder "nur Aenderungen" gesetzt, liest die Anzeige die
/// Tagesdateien direkt (LogStore.LoadRange); sonst zeigt sie den Live-Speicher.
/// Workflows sind eine Auswahl; ist nichts ausgewaehlt, zeigt die Anzeige alle.
/// </summary>
public sealed partial class LogPanel : UserControl
{
    /// <summary>
    /// View bound to the list; null before OnLoaded and after OnUnloaded, which Recount treats as
    /// an empty list.
    /// </summary>
    private FilteredLogCollection? _view;
    /// <summary>
    /// Selected workflow names, matched ordinally; an empty set means no workflow filter at all.
    /// </summary>
    private readonly HashSet<string> _workflows = new(StringComparer.Ordinal);
    /// <summary>
    /// Selected user; null means every user. It is compared case-insensitively in MatchesSource and
    /// UserItem.
    /// </summary>
    private string? _user;
    /// <summary>
    /// Tooltip set in XAML, captured once so ApplyFilter can restore it when clearing would remove
    /// everything.
    /// </summary>
    private readonly object? _clearAllTip;
    /// <summary>
    /// Only the date part is kept (SetDateRange strips the time); these are local calendar days
    /// that RangeUtc converts to UTC.
    /// </summary>
    private DateTime? _fromDate;
    private DateTime? _toDate;
    private bool _changesOnly;

    // Zeitraum/Aenderungen: die Anzeige liest die Tagesdateien direkt. Was
    // im Live-Speicher nachkommt, wird fortlaufend hinzugefuegt.
    private readonly ObservableCollection<LogEntry> _rangeEntries = new();
    /// <summary>
    /// Incremented by every ReloadRange and every source switch; a background load writes its
    /// result only if its captured version still equals this value.
    /// </summary>
    private int _rangeVersion;
    /// <summary>
    /// True from the start of a load until its result is applied; meanwhile OnAppLogChanged ignores
    /// additions, because the applied result takes newer live entries from App.LogEntries itself.
    /// </summary>
    private bool _rangeLoading;
    /// <summary>
    /// Set between Loaded and Unloaded; ReloadRange does nothing and SwitchSource skips AttachView
    /// while it is false.
    /// </summary>
    private bool _loaded;

    /// <summary>
    /// ApplyFilter here only sets labels and tooltip; its ReloadRange returns early because _loaded
    /// is still false, and the view is built in OnLoaded.
    /// </summary>
    public LogPanel()
    {
        InitializeComponent();
        LevelFilterButton.DataContext = App.logViewModel;
        _clearAllTip = ToolTipService.GetToolTip(ClearButton);
        ApplyFilter();
    }

    /// <summary>Wahr, sobald ein Von/Bis-Datum gesetzt ist. Ohne Datum greift kein Zeitfilter.</summary>
    private bool HasDateRange => _fromDate.HasValue || _toDate.HasValue;

    /// <summary>Ein Filter greift gegen die Tagesdateien statt gegen den Live-Speicher.</summary>
    private bool UsesStore => HasDateRange || _changesOnly;

    /// <summary>
    /// With the toggle off every level passes; with it on only LogLevel.Change entries pass.
    /// </summary>
    private bool MatchesKind(LogEntry entry) => !_changesOnly || entry.Level == LogLevel.Change;

    /// <summary>Gewaehlter Zeitraum in UTC; offene Grenzen sind Min- bzw. Max-Wert.</summary>
    private (DateTime Start, DateTime End) RangeUtc
    {
        get
        {
            // The From day starts at local midnight. Example at UTC+1: From 3 March gives a start
            // of 2 March 23:00 UTC.
            var start = _fromDate is { } from
                ? DateTime.SpecifyKind(from.Date, DateTimeKind.Local).ToUniversalTime()
                : DateTime.MinValue;
            // The end is exclusive: midnight after the To day. Example at UTC+1: To 3 March gives
            // 3 March 23:00 UTC, so local 23:59:59 on the 3rd is still inside.
            var end = _toDate is { } to
                ? DateTime.SpecifyKind(to.Date.AddDays(1), DateTimeKind.Local).ToUniversalTime()
                : DateTime.MaxValue;
            return (start, end);
        }
    }

    private bool InRange(LogEntry entry)
    {
        if (!HasDateRange)
            return true;
        var (start, end) = RangeUtc;
        // Half-open interval [start, end); entry timestamps are compared as UTC values.
        return entry.Timestamp >= start && entry.Timestamp < end;
    }

    /// <summary>Wird ausgeloest, wenn sich die Zahl der Fehler, Warnungen oder Infos in der gefilterten Anzeige aendert.</summary>
    public event EventHandler? CountsChanged;

    public int ErrorCount { get; private set; }
    public int WarningCount { get; private set; }
    public int InfoCount { get; private set; }

    /// <summary>
    /// Counts the rows currently in the view; Critical is counted as an error, and levels other
    /// than the four listed are not counted.
    /// </summary>
    private void Recount()
    {
        int errors = 0, warnings = 0, info = 0;
        IEnumerable<LogEntry>? entries = _view;
        foreach (var l in entries ?? Enumerable.Empty<LogEntry>())
        {
            switch (l.Level)
            {
                case LogLevel.Error:
                case LogLevel.Critical: errors++; break;
                case LogLevel.Warning: warnings++; break;
                case LogLevel.Info: info++; break;
            }
        }

        // The event is raised only when at least one count differs, so view changes that leave all
        // three counts unchanged stay silent.
        if (errors == ErrorCount && warnings == WarningCount && info == InfoCount)
            return;
        ErrorCount = errors;
        WarningCount = warnings;
        InfoCount = info;
        CountsChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Fenster fuer Dialoge; ohne Angabe das Hauptfenster.</summary>
    public Window? Owner { get; set; }
    /// <summary>
    /// Used as the owner handle for the save picker and the JsonEditor window.
    /// </summary>
    private Window? HostWindow => Owner ?? Global.PubStrings.MainWindow;

    public bool ShowWorkflowFilter
    {
        get => WorkflowFilterButton.Visibility == Visibility.Visible;
        set => WorkflowFilterButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>Blendet den Loeschen-Button ein oder aus.</summary>
    public bool ShowClearButton
    {
        get => ClearButton.Visibility == Visibility.Visible;
        set => ClearButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>Setzt die Workflow-Auswahl von aussen. Leere Auswahl zeigt alle.</summary>
    public void SetWorkflowFilter(params string[] workflowNames)
    {
        // Whitespace names are dropped and duplicates collapse in the set, e.g. ("A", " ", "A")
        // leaves {A}; no arguments clears the workflow filter.
        _workflows.Clear();
        foreach (var name in workflowNames.Where(n => !string.IsNullOrWhiteSpace(n)))
            _workflows.Add(name);
        ApplyFilter();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        _loaded = true;
        // Subscribed only while loaded; OnUnloaded removes the handler again.
        App.LogEntries.CollectionChanged += OnAppLogChanged;
        // The view must exist before ReloadRange so that in store mode it already wraps
        // _rangeEntries, which the reload then fills.
        AttachView();
        // Ist schon ein Zeitraum oder der Aenderungsfilter gesetzt, wird aus den Tagesdateien geladen.
        if (UsesStore)
            ReloadRange();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        _loaded = false;
        App.LogEntries.CollectionChanged -= OnAppLogChanged;
        // The old view is detached before it is dropped, and the list loses its source until the
        // next OnLoaded.
        _view?.Detach();
        _view = null;
        LogsListView.ItemsSource = null;
    }

    /// <summary>
    /// The view wraps one fixed collection, so it has to be rebuilt whenever UsesStore flips
    /// between _rangeEntries and App.LogEntries.
    /// </summary>
    private void AttachView()
    {
        _view?.Detach();
        var source = UsesStore ? _rangeEntries : App.LogEntries;
        _view = new FilteredLogCollection(source) { Filter = Matches };
        // Every change in the view recomputes the counts, so CountsChanged follows additions,
        // removals and filter changes.
        _view.CollectionChanged += (_, _) => Recount();
        LogsListView.ItemsSource = _view;
        Recount();
    }

    /// <summary>
    /// Liest die Anzeige neu aus den Tagesdateien, mit Zeitraum-, Workflow- und
    /// Benutzerfilter schon beim Lesen. Gelesen wird im Hintergrund, uebernommen
    /// im UI-Thread.
    /// </summary>
    private void ReloadRange()
    {
        // Live mode needs no file read, and while unloaded there is no view to fill.
        if (!UsesStore || !_loaded)
            return;

        var version = ++_rangeVersion;
        _rangeLoading = true;

        // The filter values are copied to locals so the background predicate sees one snapshot;
        // later changes start their own load with a new version.
        var (from, to) = RangeUtc;
        var workflows = _workflows.ToArray();
        var user = _user;
        var changesOnly = _changesOnly;
        var dispatcher = DispatcherQueue;

        // Date bounds go to LoadRange as arguments; workflow, user, display rule and the
        // changes-only level are checked per entry in the predicate, with at most 1000 results.
        Task.Run(() => App.LogStore.LoadRange(from, to, 1000,
                e => App.ShouldDisplayLog(e) && MatchesSource(e, workflows, user) && (!changesOnly || e.Level == LogLevel.Change)))
            .ContinueWith(task =>
            {
                // A faulted load yields an empty list, so the view then shows only matching live
                // entries.
                var loaded = task.IsFaulted ? new List<LogEntry>() : task.Result;
                dispatcher.TryEnqueue(() =>
                {
                    if (version != _rangeVersion)
                        return; // Filter geaendert oder Fenster zu; neue Ladung unterwegs oder nicht mehr gewollt
                    _rangeLoading = false;

                    // Neueste Datei-Zeile; jede juengere Zeile des Speichers ist seitdem hinzugekommen.
                    var newest = loaded.Count > 0 ? loaded[0].Timestamp : DateTime.MinValue;
                    // Workflow and user are not checked here; the view's Matches filter hides
                    // entries that fail them.
                    var fresh = App.LogEntries
                        .Where(l => l.Timestamp > newest && InRange(l) && MatchesKind(l) && App.ShouldDisplayLog(l))
                        .ToList();

                    _rangeEntries.Clear();
                    // Live entries go ahead of the file entries and the combined list is cut at
                    // 1000.
                    foreach (var entry in fresh.Concat(loaded).Take(1000))
                        _rangeEntries.Add(entry);
                });
            });
    }

    private void OnAppLogChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Only in store mode does _rangeEntries have to mirror changes to App.LogEntries.
        if (!UsesStore)
            return; // _view ist im Live-Speicher-Modus die gemeldete Quelle selbst
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                if (e.NewItems is not { } added)
                    break;
                // Waehrend der Dateiladung nicht einreihen: ReloadRange uebernimmt
                // danach die neueren Eintraege aus dem Speicher.
                if (_rangeLoading)
                    break;
                foreach (var entry in added.OfType<LogEntry>())
                {
                    if (!InRange(entry) || !MatchesKind(entry) || !App.ShouldDisplayLog(entry))
                        continue;
                    // Nach Zeitstempel einreihen (neueste zuerst), hoechstens 1000 Eintraege.
                    int index = 0;
                    // Linear scan to the first entry that is not newer. Example: times 9, 7, 5 and
                    // a new 7 give index 1, so it is placed before the existing 7.
                    while (index < _rangeEntries.Count && _rangeEntries[index].Timestamp > entry.Timestamp)
                        index++;
                    // Entries that would land at position 1000 or later are dropped without
                    // inserting.
                    if (index >= 1000)
                        continue;
                    _rangeEntries.Insert(index, entry);
                    // After an insert into a full list the last, oldest entry is removed so the
                    // cap of 1000 holds.
                    if (_rangeEntries.Count > 1000)
                        _rangeEntries.RemoveAt(_rangeEntries.Count - 1);
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                if (e.OldItems is not { } removed)
                    break;
                // Entries not present in _rangeEntries are simply not found and nothing is
                // removed.
                foreach (var entry in removed.OfType<LogEntry>())
                    _rangeEntries.Remove(entry);
                break;
            case NotifyCollectionChangedAction.Reset:
                // A Reset carries no item lists, so the whole range is read again.
                ReloadRange();
                break;
        }
    }

    /// <summary>Setzt Zeitraum-Grenzen (null = offen) und gleicht Felder und Kalender an.</summary>
    private void SetDateRange(DateTime? from, DateTime? to)
    {
        // Example: From 10 May and To 3 May become From 3 May and To 10 May.
        if (from is { } f0 && to is { } t0 && f0.Date > t0.Date)
            (from, to) = (to, from); // verkehrt herum gewaehlt: stillschweigend tauschen

        // Mode is captured before the fields change so SwitchSource can tell whether it flipped.
        bool wasStore = UsesStore;
        _fromDate = from?.Date;
        _toDate = to?.Date;

        // Writing the pickers raises DateChanged; the flag makes DatePicker_DateChanged ignore
        // those events.
        _settingPickers = true;
        FromPicker.Date = _fromDate is { } fd ? new DateTimeOffset(fd) : null;
        ToPicker.Date = _toDate is { } td ? new DateTimeOffset(td) : null;
        _settingPickers = false;

        // SwitchSource runs before ApplyFilter so the reload it starts fills the collection the
        // new view wraps.
        SwitchSource(wasStore);
        ApplyFilter();
    }

    /// <summary>Wechselt die Filter-Quelle (Tagesdateien ein/aus) und baut die Ansicht neu auf. Sie ist im Speichermodus die Quelle selbst und wuerde ohne Neubau nicht folgen.</summary>
    private void SwitchSource(bool wasStore)
    {
        // Nothing to rebuild when the mode stays the same; ApplyFilter alone handles the new
        // filter values.
        if (UsesStore == wasStore)
            return;
        // Bumping the version stops an in-flight load from writing into _rangeEntries after the
        // mode changed; when unloaded, the view is rebuilt in the next OnLoaded.
        _rangeVersion++;
        _rangeLoading = false;
        _rangeEntries.Clear();
        if (_loaded)
            AttachView();
    }

    private void ChangesToggle_Click(object sender, RoutedEventArgs e)
    {
        bool wasStore = UsesStore;
        // Same order as SetDateRange: capture the mode, change the field, switch source, then
        // apply.
        _changesOnly = ChangesToggle.IsChecked == true;
        SwitchSource(wasStore);
        ApplyFilter();
    }

    private bool _settingPickers; // DateChanged wird auch vom Spiegeln der Felder ausgeloest; das waere eine Rueckkopplung

    private void DatePicker_DateChanged(CalendarDatePicker sender, CalendarDatePickerDateChangedEventArgs args)
    {
        if (_settingPickers)
            return;
        // Either picker may be empty, giving an open bound on that side.
        SetDateRange(FromPicker.Date?.DateTime, ToPicker.Date?.DateTime);
    }

    private void DateQuick_Click(object sender, RoutedEventArgs e)
    {
        // The button Tag must parse as a day count. Example: Tag "7" on the 20th gives the 13th to
        // the 20th; Tag "0" gives today only.
        if (sender is not Button button || button.Tag is not string tag ||
            !int.TryParse(tag, out var daysBack))
            return;

        // Von ... bis heute. "Heute" ist Von und Bis zugleich.
        var today = DateTime.Today;
        SetDateRange(today.AddDays(-daysBack), today);
    }

    /// <summary>
    /// Clearing both bounds returns to live mode unless changes-only is still on.
    /// </summary>
    private void DateAll_Click(object sender, RoutedEventArgs e) => SetDateRange(null, null);

    /// <summary>Zeigt den gewaehlten Zeitraum auf dem Filter-Button.</summary>
    private void UpdateDateFilterText()
    {
        // Example: From and To both 3 March show one date; different days show "from – to"; one
        // open bound uses the localized From/To text.
        DateFilterText.Text = (_fromDate, _toDate) switch
        {
            (null, null) => Loc.Get("Log_DateFilter"),
            ({ } f, { } t) when f == t => f.ToString("dd.MM.yyyy"),
            ({ } f, { } t) => f.ToString("dd.MM.yyyy") + " – " + t.ToString("dd.MM.yyyy"),
            ({ } f, null) => Loc.Format("Log_DateFrom", f.ToString("dd.MM.yyyy")),
            (null, { } t) => Loc.Format("Log_DateTo", t.ToString("dd.MM.yyyy")),
        };
    }

    /// <summary>
    /// Shared predicate for the view and for picking live entries to delete in ClearButton_Click.
    /// </summary>
    private bool Matches(LogEntry entry) => InRange(entry) && MatchesKind(entry) && MatchesSource(entry, _workflows, _user);

    /// <summary>Filter nach Benutzer und Workflow.</summary>
    private static bool MatchesSource(LogEntry entry, IReadOnlyCollection<string> workflows, string? user)
    {
        // A user filter rejects entries of other users before workflows are looked at.
        if (user is not null && !string.Equals(entry.User, user, StringComparison.OrdinalIgnoreCase))
            return false;
        if (workflows.Count == 0)
            return true;

        // Die Quelle passt, wenn sie dem Workflow gleicht oder mit "Workflow." beginnt.
        var source = entry.Source ?? "";
        // Example with workflow "Backup": source "Backup" and "Backup.Step1" match, "Backups" does
        // not, because the character after the name must be a dot.
        foreach (var workflow in workflows)
            if (source == workflow || source.Length > workflow.Length && source[workflow.Length] == '.'
                                            && source.StartsWith(workflow, StringComparison.Ordinal))
                return true;
        return false;
    }

    private void ApplyFilter()
    {
        // _view is null before Loaded and after Unloaded; AttachView sets the same predicate when
        // it builds a view.
        if (_view is not null)
            _view.Filter = Matches;
        UpdateWorkflowFilterText();
        UpdateUserFilterText();
        UpdateDateFilterText();
        // Returns at once in live mode or while unloaded.
        ReloadRange();
        // Der Tooltip zeigt, was Loeschen gerade entfernt.
        ToolTipService.SetToolTip(ClearButton,
            DataPaths.IsMember ? Loc.Get("Log_ClearOwn") :
            _user != null || UsesStore ? Loc.Get("Log_ClearShown") :
            _workflows.Count == 0 ? _clearAllTip : Loc.Get("Log_ClearWorkflows"));
    }

    #region Workflow-Filter

    private void UpdateWorkflowFilterText()
    {
        var label = Loc.Get("Log_WorkflowFilter");
        // Example: two selected workflows show the label followed by "(2)".
        WorkflowFilterText.Text = _workflows.Count == 0 ? label : $"{label} ({_workflows.Count})";
    }

    /// <summary>Baut die Auswahl-Haekchen neu auf. Geloeschte Workflows fallen aus dem Filter.</summary>
    private void WorkflowFlyout_Opening(object sender, object e)
    {
        // Current workflow names, deduplicated and sorted case-insensitively in the current
        // culture.
        var names = WorkflowStore.Instance.Workflows.Select(w => w.Profile.Name)
            .Where(n => !string.IsNullOrWhiteSpace(n))
            .Distinct()
            .OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase)
            .ToList();

        // Selected names that no longer exist are removed; only the label is refreshed here, not
        // the view filter.
        _workflows.IntersectWith(names);

        // Check boxes are rebuilt on each opening, each carrying its workflow name in Tag.
        WorkflowChecks.Children.Clear();
        foreach (var name in names)
        {
            var check = new CheckBox { Content = name, IsChecked = _workflows.Contains(name), Tag = name };
            check.Click += WorkflowCheck_Click;
            WorkflowChecks.Children.Add(check);
        }

        AllWorkflowsCheck.IsChecked = _workflows.Count == 0;
        UpdateWorkflowFilterText();
    }

    private void WorkflowCheck_Click(object sender, RoutedEventArgs e)
    {
        // The Tag set in WorkflowFlyout_Opening holds the workflow name.
        if (sender is not CheckBox { Tag: string name } check)
            return;

        if (check.IsChecked == true) _workflows.Add(name);
        else _workflows.Remove(name);

        // Unchecking the last workflow empties the set, which checks "all" again.
        AllWorkflowsCheck.IsChecked = _workflows.Count == 0;
        ApplyFilter();
    }

    private void AllWorkflowsCheck_Click(object sender, RoutedEventArgs e)
    {
        // Clicking "all" cannot uncheck it; it is forced checked and every single selection is
        // cleared.
        AllWorkflowsCheck.IsChecked = true;
        _workflows.Clear();
        foreach (var check in WorkflowChecks.Children.OfType<CheckBox>())
            check.IsChecked = false;
        ApplyFilter();
    }

    #endregion

    #region Benutzer-Filter

    private void UpdateUserFilterText() => UserFilterText.Text = _user ?? Loc.Get("Log_UserFilter");

    /// <summary>Baut die Benutzer-Auswahl neu auf: alle Benutzer mit Eintraegen im Speicher plus der aktuelle Benutzer.</summary>
    private void UserFlyout_Opening(object sender, object e)
    {
        // Users come from the live entries plus the current user, deduplicated case-insensitively;
        // users present only in the files are not listed.
        var users = App.LogEntries.Select(l => l.User)
            .Append(LogEntry.CurrentUser)
            .Where(u => !string.IsNullOrWhiteSpace(u))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .OrderBy(u => u, StringComparer.CurrentCultureIgnoreCase);

        UserFlyout.Items.Clear();
        // The "all users" item carries null, which clears the user filter when clicked.
        UserFlyout.Items.Add(UserItem(Loc.Get("Log_AllUsers"), null));
        UserFlyout.Items.Add(new MenuFlyoutSeparator());
        foreach (var user in users)
            UserFlyout.Items.Add(UserItem(user, user));
    }

    /// <summary>
    /// Items share one radio group; the item matching _user is checked, and null equals null so
    /// "all users" is checked when there is no filter.
    /// </summary>
    private RadioMenuFlyoutItem UserItem(string text, string? user)
    {
        var item = new RadioMenuFlyoutItem
        {
            Text = text,
            GroupName = "LogUser",
            IsChecked = string.Equals(_user, user, StringComparison.OrdinalIgnoreCase),
        };
        item.Click += (_, _) => { _user = user; ApplyFilter(); };
        return item;
    }

    #endregion

    /// <summary>
    /// Loescht die angezeigten Eintraege. Ohne Filter: alles samt Laufverlauf.
    /// Mit Filtern: nur die passenden Eintraege im Speicher und in den Tagesdateien.
    /// </summary>
    private async void ClearButton_Click(object sender, RoutedEventArgs e)
    {
        // Ein Member loescht nur die eigenen Eintraege.
        string? user = DataPaths.IsMember ? LogEntry.CurrentUser : _user;

        // Store mode deletes with the same criteria from the live entries and from the files, then
        // reads the range again.
        if (UsesStore)
        {
            var (from, to) = RangeUtc;
            var workflows = _workflows.ToArray();
            // Level null means all levels; with changes-only only Change entries are deleted from
            // the files.
            var level = _changesOnly ? LogLevel.Change : (LogLevel?)null;

            // Backwards iteration keeps the indexes of entries not yet visited valid after
            // RemoveAt.
            for (int i = App.LogEntries.Count - 1; i >= 0; i--)
                if (Matches(App.LogEntries[i]) && (user is null || string.Equals(App.LogEntries[i].User, user, StringComparison.OrdinalIgnoreCase)))
                    App.LogEntries.RemoveAt(i);

            // File deletion runs off the UI thread; the returned list names users whose entries
            // stayed.
            ReportNotDeleted(await Task.Run(() => App.LogStore.Delete(workflows, user, from, to, level)));
            ReloadRange();
            return;
        }

        // Kein Filter: alles loeschen.
        if (_workflows.Count == 0 && user is null)
        {
            // With no filter, live entries, the runs of every workflow, the run history and the
            // log files are all cleared.
            App.LogEntries.Clear();
            foreach (var workflow in WorkflowStore.Instance.Workflows)
                workflow.ClearRuns();
            ReportNotDeleted(await Task.Run(() =>
            {
                RunHistory.Clear();
                return App.LogStore.Clear();
            }));
            return;
        }

        // Gefilterte Eintraege loeschen; Laeufe nur, wenn es um eigene Eintraege geht.
        var names = _workflows.ToArray();
        for (int i = App.LogEntries.Count - 1; i >= 0; i--)
            if (Matches(App.LogEntries[i]) && (user is null || string.Equals(App.LogEntries[i].User, user, StringComparison.OrdinalIgnoreCase)))
                App.LogEntries.RemoveAt(i);
        // Runs belong to the current user, so they are cleared only with no user filter or when
        // the filter is the current user.
        bool ownRuns = user is null || string.Equals(user, LogEntry.CurrentUser, StringComparison.OrdinalIgnoreCase);
        // With no workflow selection every workflow is affected, otherwise only the selected ones.
        var affected = WorkflowStore.Instance.Workflows
            .Where(w => ownRuns && (names.Length == 0 || _workflows.Contains(w.Profile.Name)))
            .ToList();
        foreach (var workflow in affected)
            workflow.ClearRuns();
        // Only positive IDs are passed to RunHistory.Delete.
        var ids = affected.Select(w => w.Profile.ID).Where(id => id > 0).ToArray();

        ReportNotDeleted(await Task.Run(() =>
        {
            foreach (var id in ids)
                RunHistory.Delete(id);
            return App.LogStore.Delete(names, user, null, null, null);
        }));
    }

    /// <summary>Meldet die Benutzer, deren Eintraege nicht geloescht werden konnten.</summary>
    private static void ReportNotDeleted(List<string> users)
    {
        // An empty list means everything was deleted and no warning is logged.
        if (users.Count == 0)
            return;
        App.Logger.Log(LogLevel.Warning, "App", "Log",
            "The entries of " + string.Join(", ", users) +
            " could not be deleted: Windows lets this user only read their log file. They can delete them in their own CYBEVO.");
    }

    private async void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // The export contains exactly the rows the view shows at this moment.
            var entries = _view?.ToList() ?? new List<LogEntry>();
            if (entries.Count == 0)
            {
                // An empty view shows a short info dialog instead of a picker.
                await Cutom.Dialog.T1(LogLevel.Info, Loc.Get("Main_LogHeader/Text"), Loc.Get("Log_NothingToSave"), XamlRoot, null, 1500);
                return;
            }

            var picker = new FileSavePicker
            {
                SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
                SuggestedFileName = $"CYBEVO_Log_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}"
            };
            picker.FileTypeChoices.Add(Loc.Get("Log_TextFile"), new List<string> { ".txt" });
            picker.FileTypeChoices.Add(Loc.Get("Log_CsvFile"), new List<string> { ".csv" });
            // A desktop WinUI app has to give the picker a window handle before it can be shown.
            InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(HostWindow));

            var file = await picker.PickSaveFileAsync();
            // A cancelled picker returns null and nothing is written.
            if (file is null)
                return;

            entries.Reverse(); // In der Datei chronologisch statt neuester zuerst
            // Tab-separated fields with ISO 8601 timestamps; line breaks in the message become
            // spaces so each entry stays on one line, for both .txt and .csv.
            var lines = entries.Select(l =>
                $"{l.Timestamp:O}\t{l.Level}\t{l.User}\t{l.Source}\t{l.Title}\t{l.Message?.Replace("\r", " ").Replace("\n", " ")}");
            await File.WriteAllLinesAsync(file.Path, lines);

            await Cutom.Dialog.T1(LogLevel.Success, Loc.Get("Main_LogHeader/Text"), Loc.Format("Log_SavedTo", file.Name), XamlRoot, null, 2000);
        }
        catch (Exception ex) { App.Logger.Log(LogLevel.Error, "Log", "Save log failed", ex.ToString()); }
    }

    /// <summary>Ctrl+C kopiert die angewaehlten Logeintraege in die Zwischenablage.</summary>
    private void LogsListView_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        try
        {
            // Only Ctrl+C with at least one selected row is handled; other keys pass through.
            if (e.Key != Windows.System.VirtualKey.C || !IsCtrlKeyPressed() || LogsListView.SelectedItems.Count == 0)
                return;

            // Local time with milliseconds, fields joined by " , ", one selected entry per line.
            var text = string.Join(Environment.NewLine, LogsListView.SelectedItems.Cast<LogEntry>().Select(item =>
                $"{item.Timestamp.ToLocalTime():dd.MM.yyyy HH:mm:ss.fff} , {item.Level} , {item.User} , {item.Source} , {item.Title} , {item.Message}"));
            ClipboardFallback.SetText(text);
            e.Handled = true;

            // The confirmation is started without awaiting it.
            Cutom.Dialog.T1(LogLevel.Success, "Ok", "copied", this.XamlRoot, null, 1500);
        }
        catch (Exception ex) { App.Logger.Log(LogLevel.Error, "Log", "Error copying log entries to clipboard", ex.ToString()); }

        static bool IsCtrlKeyPressed()
        {
            // Reads the Control key state of the current thread; the Down flag means it is held.
            var state = Microsoft.UI.Input.InputKeyboardSource.GetKeyStateForCurrentThread(Windows.System.VirtualKey.Control);
            return state.HasFlag(Windows.UI.Core.CoreVirtualKeyStates.Down);
        }
    }

    /// <summary>
    /// Puts text on the Windows clipboard via user32 calls instead of the WinRT clipboard.
    /// </summary>
    private static class ClipboardFallback
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool EmptyClipboard();

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetClipboardData(uint uFormat, IntPtr data);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool CloseClipboard();

        public static void SetText(string text)
        {
            // Open, empty, set and close have to run in this order; the main window's handle is
            // passed as clipboard owner.
            OpenClipboard(WindowNative.GetWindowHandle(Global.PubStrings.MainWindow));
            EmptyClipboard();

            // The text is copied into global memory as UTF-16, the form Unicode clipboard text
            // expects.
            var ptr = Marshal.StringToHGlobalUni(text);
            SetClipboardData(13 /* CF_UNICODETEXT */, ptr);
            CloseClipboard();
        }
    }

    /// <summary>Doppelklick oeffnet die Meldung im JsonEditor.</summary>
    private void LogsListView_DoubleTapped(object sender, DoubleTappedRoutedEventArgs e)
    {
        try
        {
            // Die Meldung unter dem Zeiger; die ausgewaehlte nur als Rueckfall.
            var entry = FindLogEntry(e.OriginalSource as DependencyObject) ?? LogsListView.SelectedItem as LogEntry;
            if (entry is null)
                return;

            e.Handled = true;
            // The message is shown, or the title when the message is empty.
            string title = string.IsNullOrEmpty(entry.Message) ? entry.Title : entry.Message;
            new JsonEditor(HostWindow, title).Activate();
        }
        catch (Exception ex) { App.Logger.Log(LogLevel.Error, "Log", "Error open JsonEditor", ex.ToString()); }
    }

    /// <summary>An entry's UTC time as local time, for the list (x:Bind in LogPanel.xaml).</summary>
    public static string LocalTime(DateTime utc) => utc.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss");

    /// <summary>Sucht vom angeklickten Element aufwaerts den zugehoerigen Logeintrag.</summary>
    private static LogEntry? FindLogEntry(DependencyObject? element)
    {
        // Walks up the visual tree from the tapped element; the first element bound to a LogEntry
        // or a ListViewItem holding one gives the result, and reaching the root gives null.
        for (var current = element; current != null; current = VisualTreeHelper.GetParent(current))
        {
            if (current is FrameworkElement { DataContext: LogEntry entry })
                return entry;
            if (current is ListViewItem { Content: LogEntry item })
                return item;
        }
        return null;
    }
}

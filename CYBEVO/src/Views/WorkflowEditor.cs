/*
 * Hosts the editor for one workflow: a JSON text editor, an optional visual flow view in a
 * WebView2, and a script view, with the editor text as the single source that save, run, test and
 * listen read from. OnLoaded builds the view model, loads the text and parameter presets, takes
 * the per-workflow editing lock and subscribes to store events; ShutdownAsync undoes that and is
 * awaited before the tab leaves its window. Visual-view changes reach the text through
 * OnFlowChanged and SyncFromVisualAsync, which callers await before reading the text. _shownJson
 * holds the last version shown, the baseline for telling local edits apart when the workflow
 * changes or is deleted elsewhere. The static helpers at the end map free text to action types and
 * pull a JSON object out of model output.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Windows.ApplicationModel.DataTransfer;
using Windows.System;
using CYBEVO.Cutom;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Actions;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Services;
using CYBEVO.Helpers;

namespace CYBEVO.Views
{
    /// <summary>
    /// The editing surface for one workflow. One instance exists per open workflow
    /// and lives for exactly as long as its tab does.
    /// </summary>
    public sealed partial class WorkflowEditor : UserControl
    {
        /// <summary>
        /// Besides marking initialisation, a null service makes the store callbacks,
        /// ShowSavedVersion and IsEditedSinceAsync return early.
        /// </summary>
        private DBService? _service;
        private WorkflowCompletion? _completion;
        private readonly WorkflowItemViewModel _workflow;
        /// <summary>
        /// The store entry whose PropertyChanged is subscribed; TrackCurrent swaps it when the
        /// store holds a different object for the same ID, so IsRunning changes keep reaching the
        /// start/stop button.
        /// </summary>
        private WorkflowItemViewModel? _tracked;
        /// <summary>
        /// _holdsLock is true only while this instance owns the lock and must release it; _lockedBy
        /// is non-null while another holder blocks editing and the retry timer polls.
        /// </summary>
        private bool _holdsLock;
        private WorkflowLock? _lockedBy;
        private Microsoft.UI.Dispatching.DispatcherQueueTimer? _lockTimer;
        /// <summary>
        /// Guards against overlapping retries: a timer tick can arrive while the previous acquire
        /// is still running on the thread pool.
        /// </summary>
        private bool _retrying;
        /// <summary>
        /// Set by ShutdownAsync and cleared when Loaded fires again; async continuations check it
        /// so they leave the UI and subscriptions alone after shutdown.
        /// </summary>
        private bool _closing;
        /// <summary>
        /// The definition last put on screen from the store or by a save; IsEditedSinceAsync
        /// compares the current text against it.
        /// </summary>
        private string _shownJson = "";
        /// <summary>
        /// Non-null exactly while a run started from this editor is in flight; RunOrCancelAsync
        /// turns the next request into a cancel while it is set.
        /// </summary>
        private CancellationTokenSource? _runCts;
        /// <summary>
        /// The definition registered with the engine for test listening; null when not listening.
        /// </summary>
        private WorkflowDefinition? _listening;
        /// <summary>
        /// Non-null while a single-action test from the visual view runs; a second request is
        /// refused rather than queued.
        /// </summary>
        private CancellationTokenSource? _testCts;
        private RunParameterFile _params = new();
        private List<ScriptField> _scriptFields = new();
        private JObject? _scriptWorkflow;
        /// <summary>
        /// Stays null until LoadScript first runs, which fills it from saved choices or defaults;
        /// later loads keep the current selection.
        /// </summary>
        private HashSet<string>? _scriptSelected;
        private bool _scriptJson;
        /// <summary>
        /// Each checkbox row paired with its field, in display order, so UpdateScript can recompute
        /// check states after any toggle.
        /// </summary>
        private readonly List<(CheckBox Box, ScriptField Field)> _scriptBoxes = new();
        private enum EditorView { Visual, Json, Script }
        /// <summary>
        /// Starts in the JSON view; the visual view is only reachable once InitVisualViewAsync has
        /// produced _flow.
        /// </summary>
        private EditorView _view = EditorView.Json;
        /// <summary>
        /// Stays null if the WebView2 page fails to initialise; every visual-view path checks it
        /// first.
        /// </summary>
        private FlowEditorHost? _flow;

        public WorkflowEditor(WorkflowItemViewModel workflow)
        {
            InitializeComponent();
            _workflow = workflow;

            // The WebView2 swallows Ctrl+S. Keep the Save accelerator on the shortcut button
            // itself, where it also shows as a tooltip, and accept it over the whole editor.
            foreach (var accelerator in RunButton.KeyboardAccelerators
                .Concat(BtN_Save.KeyboardAccelerators))
            {
                accelerator.ScopeOwner = EditorGrid;
            }
        }

        /// <summary>
        /// Null until OnLoaded assigns the MainViewModel as DataContext, so handlers that use it
        /// must cope with null.
        /// </summary>
        private MainViewModel? Vm => DataContext as MainViewModel;

        /// <summary>The shared model this editor is bound to — compared against the open workflows.</summary>
        public WorkflowItemViewModel Workflow => _workflow;

        /// <summary>Owner window for the modal log-entry dialog.</summary>
        public Window? Owner
        {
            get => Logs.Owner;
            set => Logs.Owner = value;
        }

        /// <summary>Raised when the name changes, so the host can update the tab header.</summary>
        public event EventHandler<string>? NameChanged;

        /// <summary>Raised when the workflow was deleted and the tab should close.</summary>
        public event EventHandler? CloseRequested;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the tab is re-parented into another window. The service
            // doubles as the "already initialised" flag, so the text is set up only once. After
            // ShutdownAsync, the lock and subscriptions are taken up again here.
            if (_service != null)
            {
                // A Loaded without a preceding ShutdownAsync needs nothing more: lock and
                // subscriptions are still in place.
                if (!_closing) return;
                _closing = false;
                if (DBService.ReadOnlyReason is null)
                {
                    // If another user held the lock before shutdown, polling resumes on the
                    // existing timer; otherwise the lock is taken afresh, since ShutdownAsync
                    // released it.
                    if (_lockedBy != null) _lockTimer?.Start();
                    else TakeLock();
                }
                WorkflowStore.Instance.Workflows.CollectionChanged += OnStoreWorkflowsChanged;
                WorkflowStore.Instance.ChangedElsewhere += OnChangedElsewhere;
                WorkflowStore.Instance.DeletedElsewhere += OnDeletedElsewhere;
                TrackCurrent();
                // A run or listen may have ended while detached, so both buttons are redrawn from
                // the fields that record them.
                SetRunUi(running: _runCts != null);
                SetListenUi(listening: _listening != null);
                return;
            }
            _service = new DBService(XamlRoot);
            // SelectedWorkflow starts as this editor's own model; save, delete and rename act on
            // whatever it points to later.
            DataContext = new MainViewModel(_service, () => XamlRoot) { SelectedWorkflow = _workflow };

            NameText.Text = _workflow.Profile.Name;
            // Text and baseline start equal, so a freshly opened tab reports no unsaved changes.
            jsonEditor.Editor.SetText(_workflow.Profile.JsonDefinition ?? "");
            _shownJson = _workflow.Profile.JsonDefinition ?? "";
            _completion = WorkflowCompletion.Attach(jsonEditor, _workflow.Profile.Name);
            // The delegate reads _params on each call, so presets reloaded after the parameters
            // dialog reach completion without reattaching.
            _completion.ParameterSets = () => _params.Presets.Select(p => p.Json);
            LogsSplitter.ResizesRow = LogsRow;
            // Scoped to this workflow. The store still holds every line — a tab opened
            // later starts from that history.
            Logs.SetWorkflowFilter(_workflow.Profile.Name);
            // The badges follow the filtered log view on every count change.
            Logs.CountsChanged += (_, _) => UpdateLogBadges();
            SetLogVisible(false);
            UpdateLogBadges();

            // Presets are stored per workflow ID and loaded before SetRunUi so the Run label can
            // show the selected preset.
            _params = RunParameterStore.Load(_workflow.Profile.ID);
            SetRunUi(running: false);
            ListenText.Text = Loc.Get("Workflow_Listen");

            // A read-only database disables saving, deleting and renaming.
            if (DBService.ReadOnlyReason is { } reason)
            {
                ReadOnlyInfo.Message = reason;
                ReadOnlyInfo.IsOpen = true;
                BtN_Save.IsEnabled = false;
                BtN_Delete.IsEnabled = false;
                NameButton.IsEnabled = false;
            }
            else
            {
                // Only a writable database takes the lock; in read-only mode no lock is held and
                // no retry timer runs.
                TakeLock();
            }
            WorkflowStore.Instance.Workflows.CollectionChanged += OnStoreWorkflowsChanged;
            WorkflowStore.Instance.ChangedElsewhere += OnChangedElsewhere;
            WorkflowStore.Instance.DeletedElsewhere += OnDeletedElsewhere;
            TrackCurrent();
            // Not awaited: the editor is usable in the JSON view while the WebView2 page starts.
            _ = InitVisualViewAsync();
        }

        /// <summary>
        /// Called by the host before this tab's window moves on or closes: gives up the
        /// editing lock and stops following the workflow, all awaited while the window
        /// is still fully alive.
        /// </summary>
        public async Task ShutdownAsync()
        {
            // Set first so that lock retries, store callbacks and finishing runs that resume
            // during the awaits below leave the UI alone.
            _closing = true;
            _lockTimer?.Stop();
            // Released here, while the tab is still inside its window's tree. Deferring
            // the release to an idle callback could let the controls tear down first and
            // abort the process.
            if (_holdsLock)
            {
                _holdsLock = false;
                var id = _workflow.Profile.ID;
                // The release runs on the thread pool and is awaited before anything else is torn
                // down.
                await Task.Run(() => WorkflowLocks.Release(id));
            }
            // Cancelling only signals; RunOnceAsync and OnFlowTest finish on their own and skip UI
            // updates because _closing is set.
            _runCts?.Cancel();
            _testCts?.Cancel();
            await StopListeningAsync();

            // The store is process-wide; without these removals it would keep calling into this
            // control after the tab is gone.
            WorkflowStore.Instance.Workflows.CollectionChanged -= OnStoreWorkflowsChanged;
            WorkflowStore.Instance.ChangedElsewhere -= OnChangedElsewhere;
            WorkflowStore.Instance.DeletedElsewhere -= OnDeletedElsewhere;
            if (_tracked != null) _tracked.PropertyChanged -= OnTrackedPropertyChanged;
            _tracked = null;
        }

        // MARK: - Display

        /// <summary>
        /// The entry in the store that belongs to this editor.
        ///
        /// Identity is the ID, not the name: renaming must neither count as deleting the
        /// workflow nor attach the running instance to a different entry.
        /// </summary>
        private WorkflowItemViewModel Current =>
            WorkflowStore.Instance.Workflows.FirstOrDefault(w => w.Profile.ID == _workflow.Profile.ID)
            ?? _workflow;

        /// <summary>
        /// Any collection change re-evaluates Current, so a replaced entry with the same ID gets
        /// tracked; the work is moved onto the UI thread when raised elsewhere.
        /// </summary>
        private void OnStoreWorkflowsChanged(object? sender, NotifyCollectionChangedEventArgs e) => OnUiThread(TrackCurrent);

        // MARK: - Editing lock

        /// <summary>
        /// Editing is exclusive per workflow. While someone else holds the lock,
        /// it is retried every three seconds.
        /// </summary>
        private void TakeLock()
        {
            // TryAcquire returns null on success, otherwise the current holder.
            var other = WorkflowLocks.TryAcquire(_workflow.Profile.ID);
            if (other is null)
            {
                _holdsLock = true;
                return;
            }
            ShowLocked(other);
            // The timer runs on this control's dispatcher, so each tick and the UI updates in
            // RetryLockAsync happen on the UI thread.
            _lockTimer = DispatcherQueue.CreateTimer();
            _lockTimer.Interval = TimeSpan.FromSeconds(3);
            _lockTimer.Tick += async (_, _) => await RetryLockAsync();
            _lockTimer.Start();
        }

        private void ShowLocked(WorkflowLock other)
        {
            _lockedBy = other;
            ReadOnlyInfo.Severity = InfoBarSeverity.Warning;
            // The message names the holder and the local clock time since they took the lock.
            ReadOnlyInfo.Message = Loc.Format("Workflow_LockedBy", other.User, other.SinceUtc.ToLocalTime().ToString("t"));
            ReadOnlyInfo.IsOpen = true;
            BtN_Save.IsEnabled = false;
            BtN_Delete.IsEnabled = false;
            NameButton.IsEnabled = false;
        }

        private async Task RetryLockAsync()
        {
            // Skips ticks during shutdown and while an earlier attempt is still pending.
            if (_closing || _retrying) return;
            _retrying = true;
            try
            {
                var id = _workflow.Profile.ID;
                var lockedByNow = await Task.Run(() => WorkflowLocks.TryAcquire(id));
                // Shutdown began while the acquire ran: a lock obtained now would never be
                // released, so it is given back at once.
                if (_closing)
                {
                    if (lockedByNow is null) await Task.Run(() => WorkflowLocks.Release(id));
                    return;
                }

                if (lockedByNow is not null)
                {
                    // Follow a change of hand: a different user, or the same user fast
                    // enough that the stamp moved on. Both must surface, otherwise two
                    // of them edit together without the warning ever updating.
                    if (lockedByNow.User != _lockedBy?.User || lockedByNow.SinceUtc != _lockedBy?.SinceUtc)
                        ShowLocked(lockedByNow);
                    return;
                }

                // The lock is now ours: polling stops and the editing controls that ShowLocked
                // disabled come back.
                _lockTimer?.Stop();
                _holdsLock = true;
                // Captured before _lockedBy is cleared, for the success message.
                var previous = _lockedBy?.User ?? "";
                _lockedBy = null;
                ReadOnlyInfo.IsOpen = false;
                BtN_Save.IsEnabled = true;
                BtN_Delete.IsEnabled = true;
                NameButton.IsEnabled = true;

                // The lock being freed says nothing about a newer version: the workflow
                // may have been saved while someone else had it.
                var current = Current;
                if (!await IsEditedSinceAsync(_shownJson)) ShowSavedVersion(current);
                // The success note carries no load button in either case.
                ShowChangedInfo(InfoBarSeverity.Success, Loc.Format("Workflow_LockFreed", previous), canLoad: false);
            }
            finally
            {
                _retrying = false;
            }
        }

        private async void OnChangedElsewhere(WorkflowItemViewModel saved)
        {
            // Only events for this workflow's ID matter, and none after shutdown or before
            // initialisation.
            if (_closing || _service == null || saved.Profile.ID != _workflow.Profile.ID) return;

            var by = saved.Profile.LastModifiedBy;
            var at = DBService.LocalTime(saved.Profile.LastModifiedAt);

            // With local edits the saved version is not forced in; a warning offers
            // LoadSavedButton instead. Without them the new version simply replaces the text.
            if (await IsEditedSinceAsync(_shownJson))
            {
                ShowChangedInfo(InfoBarSeverity.Warning, Loc.Format("Workflow_ChangedElsewhereEdited", by, at), canLoad: true);
                return;
            }
            ShowSavedVersion(saved);
            ShowChangedInfo(InfoBarSeverity.Informational, Loc.Format("Workflow_ChangedElsewhere", by, at), canLoad: false);
        }

        private async void OnDeletedElsewhere(int id)
        {
            if (_closing || _service == null || id != _workflow.Profile.ID) return;

            // Local edits keep the tab open with save and delete disabled; an untouched tab asks
            // the host to close.
            if (await IsEditedSinceAsync(_shownJson))
            {
                ShowChangedInfo(InfoBarSeverity.Error, Loc.Get("Workflow_DeletedElsewhere"), canLoad: false);
                BtN_Save.IsEnabled = false;
                BtN_Delete.IsEnabled = false;
            }
            else
            {
                CloseRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ShowChangedInfo(InfoBarSeverity severity, string message, bool canLoad)
        {
            ChangedInfo.Severity = severity;
            ChangedInfo.Message = message;
            // Only the edited-elsewhere warning passes canLoad as true.
            LoadSavedButton.Visibility = canLoad ? Visibility.Visible : Visibility.Collapsed;
            ChangedInfo.IsOpen = true;
        }

        private void LoadSavedButton_Click(object sender, RoutedEventArgs e)
        {
            // Discards local edits: the stored version replaces the text and becomes the new
            // baseline.
            ShowSavedVersion(Current);
            ChangedInfo.IsOpen = false;
        }

        private void TrackCurrent()
        {
            if (_closing) return;
            var current = Current;
            // Resubscribes only when the store now holds a different object for this ID, so no
            // handler is attached twice.
            if (!ReferenceEquals(current, _tracked))
            {
                if (_tracked != null) _tracked.PropertyChanged -= OnTrackedPropertyChanged;
                _tracked = current;
                _tracked.PropertyChanged += OnTrackedPropertyChanged;
            }
            UpdateStartStopUi();
        }

        /// <summary>Shows the saved/running entry without marking this instance's own buffer stale.</summary>
        public void ShowSavedVersion(WorkflowItemViewModel saved)
        {
            if (_service == null || _closing) return;
            // Re-pointing SelectedWorkflow makes later saves and deletes act on the entry passed
            // in.
            if (Vm != null) Vm.SelectedWorkflow = saved;
            ShowVersion(saved);
        }

        /// <summary>True when the editor holds text that differs from the version last shown.</summary>
        public Task<bool> HasUnsavedChangesAsync() => IsEditedSinceAsync(_shownJson);

        /// <summary>
        /// True when this instance holds the user's latest typing — compared against the
        /// version last shown.
        /// </summary>
        private async Task<bool> IsEditedSinceAsync(string saved)
        {
            // Before initialisation nothing can have been edited.
            if (_service == null) return false;
            // Flushing first makes pending visual-view edits count.
            await SyncFromVisualAsync();
            var text = EditorText;
            if (text == saved) return false;
            // Text that differs only in formatting is not an edit: {"a":1} and { "a": 1 } parse to
            // equal tokens and yield false. If either side fails to parse, the texts count as
            // edited.
            try { return !JToken.DeepEquals(JToken.Parse(text), JToken.Parse(saved)); }
            catch (JsonException) { return true; }
        }

        private void ShowVersion(WorkflowItemViewModel current)
        {
            // An entry without a definition leaves text and baseline untouched.
            if (current.Profile.JsonDefinition == null) return;
            _shownJson = current.Profile.JsonDefinition;
            // The baseline moves even when the text already matches, so an identical version
            // clears the edited state without touching cursor or name.
            if (current.Profile.JsonDefinition == EditorText) return;
            NameText.Text = current.Profile.Name;
            Logs.SetWorkflowFilter(current.Profile.Name);
            NameChanged?.Invoke(this, current.Profile.Name);
            SetEditorText(current.Profile.JsonDefinition);
            RefreshVisual();
        }

        private void OnTrackedPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsRunning affects this editor; the change can be raised off the UI thread.
            if (e.PropertyName == nameof(WorkflowItemViewModel.IsRunning))
                OnUiThread(UpdateStartStopUi);
        }

        private void OnUiThread(Action action)
        {
            // Runs inline when already on the UI thread, otherwise queued on this control's
            // dispatcher.
            if (DispatcherQueue.HasThreadAccess) action();
            else DispatcherQueue.TryEnqueue(() => action());
        }

        private void UpdateStartStopUi()
        {
            if (_closing) return;
            // Reads the store entry for this ID, the same object whose IsRunning is tracked.
            var running = Current.IsRunning;
            StartStopText.Text = Current.StartStopLabel;
            StartStopIcon.Glyph = running ? "\uE71A" : "\uE7E8";
            StartStopIcon.Foreground = (Brush)Application.Current.Resources[running ? "RedBrush" : "GreenBrush"];
        }

        private async void StartStopButton_Click(object sender, RoutedEventArgs e)
        {
            // Disabled for the duration so a double click cannot issue two start/stop commands.
            StartStopButton.IsEnabled = false;
            try
            {
                var item = Current;
                // A workflow only listens or runs, never both at once — stop the
                // editor's own listen before a real start hands the workflow back
                // to the engine.
                if (!item.IsRunning && _listening != null) await StopListeningAsync();
                // Errors from the command are logged rather than shown; the button is re-enabled
                // and redrawn in every case.
                await item.StartStopCommand.ExecuteAsync(null);
            }
            catch (Exception ex) { App.Logger?.Log(LogLevel.Error, _workflow.Profile.Name, "Start", ex.Message); }
            finally { StartStopButton.IsEnabled = true; UpdateStartStopUi(); }
        }

        private async void NameButton_Click(object sender, RoutedEventArgs e)
        {
            // Flushed first, since CommitName rewrites the Name inside the current editor text.
            await SyncFromVisualAsync();
            NameBox.Text = NameText.Text;
            NameButton.Visibility = Visibility.Collapsed;
            NameBox.Visibility = Visibility.Visible;
            NameBox.Focus(FocusState.Programmatic);
            NameBox.SelectAll();
        }

        private void NameBox_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            // Escape restores the shown name before committing, so CommitName sees no change and
            // only closes the box.
            if (e.Key == VirtualKey.Enter) { CommitName(); e.Handled = true; }
            else if (e.Key == VirtualKey.Escape) { NameBox.Text = NameText.Text; CommitName(); e.Handled = true; }
        }

        private void NameBox_LostFocus(object sender, RoutedEventArgs e) => CommitName();

        private void CommitName()
        {
            // Blank and unchanged names are ignored, and the box closes either way, so a second
            // call such as LostFocus after Enter only hides it again.
            var name = NameBox.Text.Trim();
            if (name.Length > 0 && Vm?.SelectedWorkflow != null && name != Vm.SelectedWorkflow.Profile.Name)
            {
                ApplyName(Vm.SelectedWorkflow, name);
                // The text's Name is rewritten to match, then the visual or script view reloads
                // from it.
                SetEditorText(WorkflowJsonName.Replace(EditorText, name));
                RefreshVisual();
            }
            NameBox.Visibility = Visibility.Collapsed;
            NameButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Title and definition's <c>Name</c> always hold the same value, also while editing
        /// the visual view or a raw JSON buffer.
        /// </summary>
        private void ApplyName(WorkflowItemViewModel workflow, string name)
        {
            // Profile, title, log filter and the host's tab header all receive the same name.
            workflow.Profile.Name = name;
            NameText.Text = name;
            workflow.SyncDefinitionName();
            Logs.SetWorkflowFilter(name);
            NameChanged?.Invoke(this, name);
        }

        // MARK: - Editor text

        private string EditorText => jsonEditor.Editor.GetText(jsonEditor.Editor.Length);

        /// <summary>
        /// Replaces the text only when it actually differs, keeping cursor and scroll
        /// position. Setting identical text would reset the cursor.
        /// </summary>
        private void SetEditorText(string text)
        {
            if (text == EditorText) return;
            var editor = jsonEditor.Editor;
            var pos = editor.CurrentPos;
            var top = editor.FirstVisibleLine;
            editor.SetText(text);
            // The old caret is clamped to the new length: with the caret at 500 and a new text of
            // 300 it lands at 300. The first visible line is restored afterwards so the view does
            // not jump.
            editor.GotoPos(Math.Min(pos, editor.Length));
            editor.FirstVisibleLine = top;
        }

        /// <summary>
        /// Takes the editor text over into the selected workflow. A name in the text that
        /// differs from the title is a rename; a text without its own Name gets the title's.
        /// </summary>
        private async Task<bool> TryApplyEditorAsync(MainViewModel vm)
        {
            var workflow = vm.SelectedWorkflow;
            if (workflow is null) return false;

            // The title must be non-blank because it supplies the Name for texts that lack one.
            if (string.IsNullOrWhiteSpace(workflow.Profile.Name))
            {
                await Dialog.D1(XamlRoot, LogLevel.Warning, Loc.Get("Workflow_Title"), Loc.Get("Workflow_EnterName"));
                return false;
            }

            var text = EditorText;
            // Parsed only to check that the root is an object; the text string itself is what gets
            // stored.
            try { JObject.Parse(text); }
            catch (Exception ex)
            {
                await Dialog.D1(XamlRoot, LogLevel.Error, Loc.Get("Workflow_InvalidJson"), ex.Message, ex.ToString());
                return false;
            }

            // Example: title "Invoices" and text Name "Invoices 2" rename the workflow to
            // "Invoices 2"; a text without Name gets "Invoices" written into it.
            var name = WorkflowJsonName.Read(text)?.Trim();
            if (!string.IsNullOrEmpty(name))
            {
                if (name != workflow.Profile.Name)
                {
                    // Before the definition is taken over, so today's name is still readable.
                    ApplyName(workflow, name);
                }
            }
            else
            {
                text = WorkflowJsonName.Replace(text, workflow.Profile.Name);
                SetEditorText(text);
                RefreshVisual();
            }

            // Only the view model is updated here; persisting is left to the caller's
            // UpdateCommand.
            workflow.Profile.JsonDefinition = text;
            return true;
        }

        private async void BtN_Save_Click(object sender, RoutedEventArgs e)
        {
            // These guards matter because OnFlowKey calls this handler directly, bypassing the
            // disabled button.
            if (DBService.ReadOnlyReason != null) return;
            if (_lockedBy != null) return;

            await SyncFromVisualAsync();

            var vm = Vm;
            if (vm is null || !await TryApplyEditorAsync(vm)) return;

            // The save counts as done when SelectedWorkflow points to a different object
            // afterwards; only then does its definition become the baseline and the
            // changed-elsewhere bar close.
            var before = vm.SelectedWorkflow;
            await vm.UpdateCommand.ExecuteAsync(null);
            var after = vm.SelectedWorkflow;
            if (after is not null && !ReferenceEquals(after, before))
            {
                _shownJson = after.Profile.JsonDefinition ?? "";
                ChangedInfo.IsOpen = false;
            }
        }

        private async void BtN_Delete_Click(object sender, RoutedEventArgs e)
        {
            var vm = Vm;
            // Only entries with a positive ID are offered for deletion, and the dialog defaults to
            // Cancel.
            if (vm?.SelectedWorkflow is not null && vm.SelectedWorkflow.Profile.ID > 0)
            {
                var dialog = new ContentDialog
                {
                    XamlRoot = XamlRoot,
                    Title = Loc.Get("Workflow_DeleteTitle"),
                    Content = Loc.Format("Workflow_DeleteMessage", vm.SelectedWorkflow.Profile.Name),
                    PrimaryButtonText = Loc.Get("Common_Delete"),
                    CloseButtonText = Loc.Get("Common_Cancel"),
                    DefaultButton = ContentDialogButton.Close
                };
                if (await dialog.ShowAsync() == ContentDialogResult.Primary)
                {
                    await vm.DeleteCommand.ExecuteAsync(null);
                    // The host is asked to close the tab once the delete command returns.
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        // MARK: - Test & listen

        private WorkflowEngine Engine => WorkflowStore.Instance.Engine;

        /// <summary>Reads and parses the full definition from the editor.</summary>
        private async Task<WorkflowDefinition?> LoadEditorDefinitionAsync()
        {
            // Two stages: a plain JSON object check with its own message, then WorkflowLoader
            // builds the definition; either failure is reported and yields null.
            var text = EditorText;
            try
            {
                JObject.Parse(text);
            }
            catch (Exception ex)
            {
                await Dialog.D1(XamlRoot, LogLevel.Error, Loc.Get("Workflow_InvalidJson"), ex.Message, ex.ToString());
                return null;
            }

            if (!WorkflowLoader.TryLoadFromJson(text, out var def, out var error) || def == null)
            {
                await Dialog.D1(XamlRoot, LogLevel.Error, Loc.Get("Workflow_LoadError"), error ?? "");
                return null;
            }
            // The title decides the name, just like on save.
            if (!string.IsNullOrWhiteSpace(_workflow.Profile.Name)) def.Name = _workflow.Profile.Name;
            return def;
        }

        /// <summary>
        /// Null when no preset is selected or the selected name no longer exists among the presets.
        /// </summary>
        private RunParameterPreset? SelectedPreset =>
            _params.Presets.FirstOrDefault(p => p.Name == _params.Selected);

        private async void RunButton_Click(SplitButton sender, SplitButtonClickEventArgs args) => await RunOrCancelAsync();

        /// <summary>The editor is the workflow's own view: a run happens once, on request,
        /// and F5 or a click cancels it.</summary>
        private async Task RunOrCancelAsync()
        {
            // A second F5 or click while a run is in flight cancels it instead of starting
            // another.
            if (_runCts != null)
            {
                _runCts.Cancel();
                return;
            }

            await SyncFromVisualAsync();
            JObject? parameters = null;
            // No preset means null parameters; a preset with blank JSON runs with an empty object
            // instead. An unparsable preset stops the run before it starts.
            if (SelectedPreset is { } preset)
            {
                try
                {
                    parameters = string.IsNullOrWhiteSpace(preset.Json) ? new JObject() : JObject.Parse(preset.Json);
                }
                catch (Exception ex)
                {
                    await Dialog.D1(XamlRoot, LogLevel.Error, preset.Name,
                        Loc.Format("Workflow_ParamsInvalid", ex.Message));
                    return;
                }
            }
            await RunOnceAsync(parameters);
        }

        private void RunMenu_Opening(object sender, object e)
        {
            // Rebuilt on each opening so presets edited in the meantime show up; the item whose
            // name equals _params.Selected is checked, the no-parameters item when it is null.
            RunMenu.Items.Clear();
            RunMenu.Items.Add(MakeChoice(Loc.Get("Workflow_NoParams"), null));
            foreach (var preset in _params.Presets)
                RunMenu.Items.Add(MakeChoice(preset.Name, preset.Name));
            RunMenu.Items.Add(new MenuFlyoutSeparator());
            var manage = new MenuFlyoutItem
            {
                Text = Loc.Get("Workflow_ManageParams"),
                Icon = new FontIcon { Glyph = "\uE713" } // Setting
            };
            manage.Click += ManageParams_Click;
            RunMenu.Items.Add(manage);
        }

        private RadioMenuFlyoutItem MakeChoice(string text, string? presetName)
        {
            var item = new RadioMenuFlyoutItem
            {
                Text = text,
                GroupName = "RunParams",
                IsChecked = _params.Selected == presetName
            };
            // Choosing an entry stores the selection at once under the workflow ID and updates the
            // Run label.
            item.Click += (_, _) =>
            {
                _params.Selected = presetName;
                RunParameterStore.Save(_workflow.Profile.ID, _params);
                SetRunUi(running: _runCts != null);
            };
            return item;
        }

        private async void ManageParams_Click(object sender, RoutedEventArgs e)
        {
            await SyncFromVisualAsync();
            // The dialog gets the current InitialData as its starting point; afterwards presets
            // are reloaded from the store and the visual view refreshes so its parameter names
            // follow.
            await RunParametersDialog.ShowAsync(XamlRoot, _workflow.Profile.ID, ReadInitialData(EditorText));
            _params = RunParameterStore.Load(_workflow.Profile.ID);
            RefreshVisual();
            SetRunUi(running: _runCts != null);
        }

        private async Task RunOnceAsync(JObject? parameters)
        {
            var def = await LoadEditorDefinitionAsync();
            if (def is null) return;

            // Created only after the definition loaded, so a failed load leaves the editor idle.
            _runCts = new CancellationTokenSource();
            SetRunUi(running: true);
            try
            {
                var token = _runCts.Token;
                // The run executes on the thread pool with the token; its result goes to the
                // visual view when one exists.
                var result = await Task.Run(() => Engine.RunOnceAsync(def, parameters, token), token);
                if (!_closing) _flow?.ShowRun(result);
            }
            catch (OperationCanceledException)
            {
                // F5 pressed a second time.
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Error, def.Name, "Editor", ex.ToString());
            }
            finally
            {
                // Cleared in every outcome so the next request starts a new run.
                _runCts?.Dispose();
                _runCts = null;
                if (!_closing) SetRunUi(running: false);
            }
        }

        private void SetRunUi(bool running)
        {
            RunIcon.Visibility = running ? Visibility.Collapsed : Visibility.Visible;
            RunProgress.Visibility = running ? Visibility.Visible : Visibility.Collapsed;
            RunProgress.IsActive = running;
            var label = Loc.Get(running ? "Workflow_RunCancel" : "Workflow_Run");
            // When idle the label carries the preset, e.g. the run text followed by " · Nightly"
            // for a preset named Nightly.
            if (!running && SelectedPreset is { } preset)
                label += " · " + preset.Name;
            RunText.Text = label;
        }

        /// <summary>
        /// Returns InitialData indented, or null when the text is not a JSON object, has no
        /// InitialData, or holds something other than an object there.
        /// </summary>
        private static string? ReadInitialData(string json)
        {
            try
            {
                var parsed = JObject.Parse(json);
                return parsed["InitialData"] is JObject data
                    ? data.ToString(Formatting.Indented)
                    : null;
            }
            catch { return null; }
        }

        // MARK: - Test / listen / mail preview from the visual view

        private async void OnFlowTest(JObject action)
        {
            var flow = _flow;
            if (flow is null) return;
            var name = (string?)action["Name"] ?? "";
            // Only one action test at a time: a busy request is answered straight away with a busy
            // message for that action.
            if (_testCts != null)
            {
                flow.TestFinished(name, null, null, Loc.Get("Flow_TestBusy"));
                return;
            }

            WorkflowDefinition def;
            ActionJson json;
            JObject? parameters = null;
            try
            {
                // A null conversion becomes an exception so it lands in the catch and is reported
                // to the visual view like any parse error.
                json = action.ToObject<ActionJson>() ?? throw new InvalidDataException("Type");
                if (SelectedPreset is { } preset && !string.IsNullOrWhiteSpace(preset.Json))
                    parameters = JObject.Parse(preset.Json);

                // Parsed straight from the editor text, never synced first: testing must
                // work on what the user sees. Earlier results arrive from the visual view
                // and are forwarded.
                var root = FlowJson.TryParse(EditorText, out var r, out _) ? r! : new JObject();
                // A minimal definition: name, InitialData and a Manual trigger carrying the text's
                // trigger name; the action goes separately. The name falls back from the title to
                // the text's Name to empty.
                def = new WorkflowDefinition
                {
                    Name = !string.IsNullOrWhiteSpace(_workflow.Profile.Name)
                        ? _workflow.Profile.Name
                        : (string?)root["Name"] ?? "",
                    InitialData = root["InitialData"] as JObject,
                    Trigger = TriggerFactory.Create(new TriggerJson
                    {
                        Type = "Manual",
                        Name = (root["Trigger"] as JObject)?["Name"]?.ToString()
                    })
                };
            }
            catch (Exception ex)
            {
                flow.TestFinished(name, null, null, ex.Message);
                return;
            }

            // The earlier results are copied into a new dictionary with case-insensitive keys
            // before the test starts.
            var earlier = new Dictionary<string, JObject>(flow.RunData, StringComparer.OrdinalIgnoreCase);
            var trigger = flow.RunTrigger;

            _testCts = new CancellationTokenSource();
            try
            {
                var token = _testCts.Token;
                // Results, cancellation and errors are all reported through TestFinished for this
                // action name unless shutdown has begun.
                var (result, data) = await Task.Run(() => Engine.TestActionAsync(def, json, parameters, trigger, earlier, token), token);
                if (!_closing) flow.TestFinished(name, result, data, null);
            }
            catch (OperationCanceledException)
            {
                if (!_closing) flow.TestFinished(name, null, null, Loc.Get("Flow_TestCancelled"));
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Error, def.Name, "Editor", ex.ToString());
                if (!_closing) flow.TestFinished(name, null, null, ex.Message);
            }
            finally
            {
                // Cleared in every outcome so the next test can start.
                _testCts?.Dispose();
                _testCts = null;
            }
        }

        private async void OnFlowMailPreview(JObject action)
        {
            var flow = _flow;
            if (flow is null) return;
            var workflowName = _workflow.Profile.Name ?? "";
            // Builds the same minimal definition as OnFlowTest, but without cancellation or the
            // one-at-a-time guard; the preview opens in its own window.
            try
            {
                var json = action.ToObject<ActionJson>() ?? throw new InvalidDataException("Type");
                JObject? parameters = SelectedPreset is { } preset && !string.IsNullOrWhiteSpace(preset.Json)
                    ? JObject.Parse(preset.Json) : null;
                var root = FlowJson.TryParse(EditorText, out var r, out _) ? r! : new JObject();
                var def = new WorkflowDefinition
                {
                    Name = !string.IsNullOrWhiteSpace(workflowName)
                        ? workflowName
                        : (string?)root["Name"] ?? "",
                    InitialData = root["InitialData"] as JObject,
                    Trigger = TriggerFactory.Create(new TriggerJson
                    {
                        Type = "Manual",
                        Name = (root["Trigger"] as JObject)?["Name"]?.ToString()
                    })
                };
                var earlier = new Dictionary<string, JObject>(flow.RunData, StringComparer.OrdinalIgnoreCase);
                var trigger = flow.RunTrigger;
                var (mail, names) = await Task.Run(() => Engine.PreviewMailAsync(def, json, parameters, trigger, earlier));
                if (!_closing) MailPreviewWindow.Show(mail, names);
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and shown as a toast with the innermost
                // exception's message.
                App.Logger?.Log(LogLevel.Warning, workflowName, "Editor", "Mail preview: " + ex.GetBaseException().Message);
                if (!_closing) flow.Toast(Loc.Format("MailPreview_Failed", ex.GetBaseException().Message));
            }
        }

        private async void ListenButton_Click(object sender, RoutedEventArgs e)
        {
            // The toggle's new state decides: checked starts listening, unchecked stops.
            if (ListenButton.IsChecked == true) await StartListeningAsync();
            else await StopListeningAsync();
        }

        private async Task StartListeningAsync()
        {
            // Already listening: nothing to do.
            if (_listening != null) return;
            await SyncFromVisualAsync();

            // A workflow only listens or runs in one place at a time. Silently
            // stopping another running instance would lose work with no account
            // of it — the user decides instead.
            if (Current.IsRunning)
            {
                var conflict = new ContentDialog
                {
                    XamlRoot = XamlRoot,
                    Title = Loc.Get("Workflow_ListenConflictTitle"),
                    Content = Loc.Format("Workflow_ListenConflictMessage", _workflow.Profile.Name),
                    PrimaryButtonText = Loc.Get("Workflow_ListenConflictStop"),
                    CloseButtonText = Loc.Get("Common_Cancel"),
                    DefaultButton = ContentDialogButton.Close
                };
                if (await conflict.ShowAsync() != ContentDialogResult.Primary)
                {
                    // Each early exit unchecks the toggle, since the click already checked it.
                    ListenButton.IsChecked = false;
                    return;
                }
                // Agreeing executes the entry's start/stop command while it is running, before the
                // editor's own copy is loaded.
                await Current.StartStopCommand.ExecuteAsync(null);
            }

            var def = await LoadEditorDefinitionAsync();
            if (def is null)
            {
                ListenButton.IsChecked = false;
                return;
            }

            // A Manual trigger has nothing to wait for, so listening is refused.
            if (def.Trigger.AgentType == "Manual")
            {
                await Dialog.D1(XamlRoot, LogLevel.Info, Loc.Get("Workflow_Listen"), Loc.Get("Workflow_ListenManual"));
                ListenButton.IsChecked = false;
                return;
            }

            // Recorded and subscribed before starting, so a Stopped status raised during start
            // already matches _listening.
            _listening = def;
            def.StatusChanged += OnListeningStatusChanged;
            Engine.RegisterWorkflow(def);
            var ok = await Engine.StartWorkflowAsync(def, new WorkflowContext());
            if (!ok)
            {
                // Start failed: subscription and registration are undone and the toggle reset.
                _listening = null;
                def.StatusChanged -= OnListeningStatusChanged;
                Engine.UnregisterWorkflow(def);
                ListenButton.IsChecked = false;
                return;
            }

            App.Logger?.Log(LogLevel.Info, def.Name, "Editor", LogJson.Obj(
                new { Event = "TestListeningStarted", Trigger = def.Trigger.AgentType }));
            SetListenUi(listening: true);
        }

        private async Task StopListeningAsync()
        {
            if (_listening is null) return;
            var def = _listening;
            // Cleared before awaiting, so a second call, or a Stopped status raised while
            // stopping, returns early.
            _listening = null;
            def.StatusChanged -= OnListeningStatusChanged;
            // Stopped in the engine first, then unregistered; the log entry records the end of the
            // test listen.
            await Engine.StopWorkflowAsync(def, WorkflowStatus.Stopped);
            Engine.UnregisterWorkflow(def);
            App.Logger?.Log(LogLevel.Info, def.Name, "Editor", LogJson.Obj(
                new { Event = "TestListeningStopped" }));
            if (!_closing) SetListenUi(listening: false);
        }

        private async void OnListeningStatusChanged(object? sender, WorkflowStatus status)
        {
            // Reacts only to a Stopped status from the definition currently listened to, such as a
            // trigger that ends on its own.
            if (status == WorkflowStatus.Stopped && ReferenceEquals(sender, _listening))
                await StopListeningAsync();
        }

        private void SetListenUi(bool listening)
        {
            ListenButton.IsChecked = listening;
            ListenText.Text = Loc.Get(listening ? "Workflow_Listening" : "Workflow_Listen");
            // Clearing the foreground returns the icon to its styled default instead of another
            // fixed brush.
            if (listening)
                ListenIcon.Foreground = (Brush)Application.Current.Resources["GreenBrush"];
            else
                ListenIcon.ClearValue(IconElement.ForegroundProperty);
        }

        private void LoadScript(JObject workflow)
        {
            _scriptWorkflow = workflow;
            // Fields are recomputed from the given JSON on every load; only the selection carries
            // over between loads.
            _scriptFields = ScriptTemplate.Fields(workflow);
            if (_scriptSelected is null)
            {
                var saved = ScriptFieldStore.Load(_workflow.Profile.ID);
                _scriptJson = saved?.Json ?? false;
                // Without saved choices, every value under the top-level InitialData fields starts
                // selected and the shorthand format is used.
                _scriptSelected = saved is not null
                    ? new HashSet<string>(saved.Fields)
                    : _scriptFields.Where(f => f.Path[0] == "InitialData").SelectMany(f => f.Values()).Select(f => f.Key).ToHashSet();
            }
            BuildScriptFieldRows();
            UpdateScript();
        }

        /// <summary>Containers stay legible as group checkboxes carrying their children.</summary>
        private void BuildScriptFieldRows()
        {
            // Rows are rebuilt from scratch, clearing the old boxes so _scriptBoxes matches the
            // panel.
            ScriptFieldsPanel.Children.Clear();
            _scriptBoxes.Clear();
            if (_scriptFields.Count == 0)
            {
                ScriptFieldsPanel.Children.Add(new TextBlock
                {
                    Text = Loc.Get("Wf_ScriptNoFields"),
                    TextWrapping = TextWrapping.Wrap,
                    Opacity = 0.7,
                    Margin = new Thickness(0, 8, 0, 0)
                });
                return;
            }
            foreach (var field in _scriptFields) AddRow(field, 0);

            // Recursive: each level indents by 20 pixels, e.g. a grandchild at 40, and only
            // top-level labels are semibold.
            void AddRow(ScriptField field, int depth)
            {
                var stack = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
                stack.Children.Add(new TextBlock
                {
                    Text = field.Label,
                    FontWeight = depth == 0 ? FontWeights.SemiBold : FontWeights.Normal,
                    VerticalAlignment = VerticalAlignment.Center
                });
                if (!string.IsNullOrEmpty(field.Detail))
                    stack.Children.Add(new TextBlock
                    {
                        Text = field.Detail,
                        FontSize = 12,
                        Opacity = 0.6,
                        MaxWidth = 200,
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        VerticalAlignment = VerticalAlignment.Center
                    });

                var box = new CheckBox { Content = stack, Margin = new Thickness(depth * 20, 0, 0, 0), MinWidth = 0 };
                // A click toggles the whole subtree; the box's own check state is then overwritten
                // by UpdateScript.
                box.Click += (_, _) => ToggleScriptField(field);
                ScriptFieldsPanel.Children.Add(box);
                _scriptBoxes.Add((box, field));

                foreach (var child in field.Children) AddRow(child, depth + 1);
            }
        }

        /// <summary>Toggles a field with its whole subtree: a group is all or nothing.</summary>
        private void ToggleScriptField(ScriptField field)
        {
            // Example: a group with three values of which two are selected is not all on, so all
            // three get added; clicking again removes all three. A field without values counts as
            // all on and changes nothing.
            if (_scriptSelected is null) return;
            var keys = field.Values().Select(v => v.Key).ToList();
            var allOn = keys.All(_scriptSelected.Contains);
            foreach (var key in keys)
            {
                if (allOn) _scriptSelected.Remove(key);
                else _scriptSelected.Add(key);
            }
            // Persisted per workflow ID before the script is rebuilt.
            SaveScriptChoices();
            UpdateScript();
        }

        private void ScriptFormat_Click(object sender, RoutedEventArgs e)
        {
            // Any sender other than the JSON button selects the shorthand format.
            _scriptJson = sender == ScriptJsonButton;
            SaveScriptChoices();
            UpdateScript();
        }

        private void SaveScriptChoices()
        {
            if (_scriptSelected is not null)
                ScriptFieldStore.Save(_workflow.Profile.ID,
                    new ScriptFieldFile { Fields = _scriptSelected.ToList(), Json = _scriptJson });
        }

        private void UpdateScript()
        {
            if (_scriptWorkflow is null || _scriptSelected is null) return;
            // Check states come from the selection: none selected is unchecked, all selected
            // checked, anything between indeterminate (null). Fields without values show
            // unchecked, since zero selected is tested first.
            foreach (var (box, field) in _scriptBoxes)
            {
                var values = field.Values().ToList();
                var on = values.Count(v => _scriptSelected.Contains(v.Key));
                box.IsChecked = on == 0 ? false : on == values.Count ? true : null;
            }
            ScriptShorthandButton.IsChecked = !_scriptJson;
            ScriptJsonButton.IsChecked = _scriptJson;

            var triggerType = ScriptTemplate.TriggerType(_scriptWorkflow);
            // File and Printer triggers get an informational note with the markers; any other
            // trigger gets a warning, with a dash when the type is empty.
            if (triggerType.Equals("File", StringComparison.OrdinalIgnoreCase)
                || triggerType.Equals("Printer", StringComparison.OrdinalIgnoreCase))
            {
                var (start, path) = ScriptTemplate.Markers(_scriptWorkflow);
                ScriptInfo.Severity = InfoBarSeverity.Informational;
                ScriptInfo.Message = Loc.Format("Wf_ScriptInfo", start, path);
            }
            else
            {
                ScriptInfo.Severity = InfoBarSeverity.Warning;
                ScriptInfo.Message = Loc.Format("Wf_ScriptNotFileTrigger", string.IsNullOrEmpty(triggerType) ? "–" : triggerType);
            }

            var script = ScriptTemplate.Build(_scriptWorkflow, _scriptFields, _scriptSelected, _scriptJson);
            ScriptText.Text = script;
            ScriptText.PlaceholderText = Loc.Get("Wf_ScriptEmpty");
            // Copying is only enabled when the script has text.
            ScriptCopyButton.IsEnabled = script.Length > 0;
        }

        private async void ScriptCopy_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is copied while the script box is empty.
            if (string.IsNullOrEmpty(ScriptText.Text)) return;
            var data = new DataPackage();
            data.SetText(ScriptText.Text);
            Clipboard.SetContent(data);
            await Dialog.T1(LogLevel.Success, Loc.Get("Wf_ScriptTitle"), Loc.Get("Wf_ScriptCopied"), XamlRoot);
        }

        // MARK: - Logs

        private void LogToggle_Click(object sender, RoutedEventArgs e) =>
            SetLogVisible(LogToggle.IsChecked == true);

        private void SetLogVisible(bool visible)
        {
            LogToggle.IsChecked = visible;
            var visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            LogsSplitter.Visibility = visibility;
            Logs.Visibility = visibility;
            // Showing restores the splitter's remembered height; hiding collapses the row to zero.
            if (visible) LogsSplitter.RestoreHeight();
            else LogsRow.Height = new GridLength(0);
        }

        private void UpdateLogBadges()
        {
            void Show(Border badge, TextBlock text, int count)
            {
                badge.Visibility = count > 0 ? Visibility.Visible : Visibility.Collapsed;
                // Counts above 999 read "999+", e.g. 1200; a zero count hides its badge.
                text.Text = count > 999 ? "999+" : count.ToString();
            }
            Show(ErrorBadge, ErrorBadgeText, Logs.ErrorCount);
            Show(WarningBadge, WarningBadgeText, Logs.WarningCount);
            Show(InfoBadge, InfoBadgeText, Logs.InfoCount);
            ToolTipService.SetToolTip(LogToggle, Loc.Format("Wf_LogToggleTip", Logs.ErrorCount, Logs.WarningCount, Logs.InfoCount));
        }

        private bool _visual => _view == EditorView.Visual;

        private async void VisualButton_Click(object sender, RoutedEventArgs e) =>
            await SetViewModeAsync(EditorView.Visual);

        private async void JsonButton_Click(object sender, RoutedEventArgs e) =>
            await SetViewModeAsync(EditorView.Json);

        private async void ScriptButton_Click(object sender, RoutedEventArgs e) =>
            await SetViewModeAsync(EditorView.Script);

        private async Task SetViewModeAsync(EditorView view)
        {
            if (view == EditorView.Json)
            {
                // Visual edits are flushed before the text view is shown.
                await SyncFromVisualAsync();
                ShowPane(EditorView.Json);
                jsonEditor.Focus(FocusState.Programmatic);
                return;
            }

            if (view == EditorView.Script)
            {
                await SyncFromVisualAsync();
                // The script view needs valid JSON; on failure the JSON view is shown along with
                // the parse error.
                if (!FlowJson.TryParse(EditorText, out var scriptRoot, out var scriptErr))
                {
                    ShowPane(EditorView.Json);
                    await Dialog.D1(XamlRoot, LogLevel.Warning, Loc.Get("Workflow_InvalidJson"),
                        Loc.Format("Wf_ScriptNeedsJson", scriptErr));
                    return;
                }
                ShowPane(EditorView.Script);
                LoadScript(scriptRoot!);
                return;
            }

            // Without a working WebView2 page, a request for the visual view falls back to JSON
            // without a message.
            if (_flow is null) { ShowPane(EditorView.Json); return; }
            // The visual view loads from the current text; unparsable text keeps the JSON view and
            // reports why.
            if (!LoadIntoVisual(out var error))
            {
                ShowPane(EditorView.Json);
                await Dialog.D1(XamlRoot, LogLevel.Warning, Loc.Get("Workflow_InvalidJson"),
                    Loc.Format("Wf_VisualNeedsJson", error));
                return;
            }
            ShowPane(EditorView.Visual);
        }

        private void ShowPane(EditorView view)
        {
            // Exactly one pane is visible and one toggle checked, both following the view set
            // here.
            _view = view;
            VisualPane.Visibility = view == EditorView.Visual ? Visibility.Visible : Visibility.Collapsed;
            JsonPane.Visibility = view == EditorView.Json ? Visibility.Visible : Visibility.Collapsed;
            ScriptPane.Visibility = view == EditorView.Script ? Visibility.Visible : Visibility.Collapsed;
            VisualButton.IsChecked = view == EditorView.Visual;
            JsonButton.IsChecked = view == EditorView.Json;
            ScriptButton.IsChecked = view == EditorView.Script;
        }

        /// <summary>Starts the visual view's WebView2 page; the view is kept only when it starts, else the JSON view stays.</summary>
        private async Task InitVisualViewAsync()
        {
            var flow = new FlowEditorHost(FlowView);
            // Handlers are attached before initialisation; if InitializeAsync fails, _flow stays
            // null and the visual view is never offered.
            flow.Changed += OnFlowChanged;
            flow.CommentsChosen += OnCommentsChosen;
            flow.RevealRequested += RevealInJson;
            flow.KeyPressed += OnFlowKey;
            flow.TestRequested += OnFlowTest;
            flow.TestCancelRequested += () => _testCts?.Cancel();
            flow.MailPreviewRequested += OnFlowMailPreview;
            if (!await flow.InitializeAsync(ActualTheme)) return;
            _flow = flow;
            // Theme changes after startup are passed on to the page.
            ActualThemeChanged += (_, _) => _flow?.SetTheme(ActualTheme);
        }

        private bool LoadIntoVisual(out string? error)
        {
            var raw = EditorText;
            // Comments are extracted from the raw text and passed alongside the parsed object,
            // together with the preset parameter names.
            if (!FlowJson.TryParse(raw, out var root, out error)) return false;
            if (_flow == null) return false;
            _flow.Load(root!, FlowJson.Comments(raw), ParameterSetKeys());
            return true;
        }

        private void RefreshVisual()
        {
            // Only what the user sees: switching views sends a fresh load for the new one.
            if (_visual) LoadIntoVisual(out _);
            else if (_view == EditorView.Script && FlowJson.TryParse(EditorText, out var scriptRoot, out _))
                LoadScript(scriptRoot!);
        }

        /// <summary>Flushes pending visual changes into the text view before it is shown or saved.</summary>
        private async Task SyncFromVisualAsync()
        {
            // Only the visual view can hold pending changes; a null snapshot leaves the text as it
            // is.
            if (_flow is null || !_visual) return;
            var snapshot = await _flow.FlushAsync();
            if (snapshot is not null) SetEditorText(FlowJson.Format(snapshot));
        }

        private void OnFlowChanged(JObject workflow)
        {
            // Keeps the text view current so switching views stays cheap.
            SetEditorText(FlowJson.Format(workflow));
        }

        private async void OnCommentsChosen(string mode)
        {
            var text = EditorText;
            try
            {
                // "convert" turns comments into descriptions; any other mode reformats through
                // FlowJson.Parse. Either result replaces the text and reloads the visual view, and
                // failures are reported as invalid JSON.
                var root = mode == "convert"
                    ? FlowJson.WithCommentsAsDescriptions(text)
                    : FlowJson.Parse(text);
                SetEditorText(FlowJson.Format(root));
                LoadIntoVisual(out _);
            }
            catch (Exception ex)
            {
                await Dialog.D1(XamlRoot, LogLevel.Warning, Loc.Get("Workflow_InvalidJson"), ex.Message, ex.ToString());
            }
        }

        /// <summary>Parameter names across every saved preset.</summary>
        private IEnumerable<string> ParameterSetKeys()
        {
            // Case-insensitive union: presets {"Year":1} and {"year":1,"Month":2} give Year and
            // Month, keeping the first spelling. Blank presets read as {} and unparsable ones are
            // skipped.
            var keys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var preset in _params.Presets)
            {
                if (FlowJson.TryParse(string.IsNullOrWhiteSpace(preset.Json) ? "{}" : preset.Json, out var values, out _))
                    foreach (var prop in values!.Properties()) keys.Add(prop.Name);
            }
            return keys;
        }

        /// <summary>Jumps to the part of the text that an issue badge belongs to.</summary>
        private async void RevealInJson(string kind, string name)
        {
            // Switching to JSON first flushes visual edits, so the search runs on the current
            // text.
            await SetViewModeAsync(EditorView.Json);
            var text = EditorText;

            // Section badges look for their property key; action badges look for the action's
            // Name, and an empty name finds nothing.
            Match? match = kind switch
            {
                "trigger" => Regex.Match(text, "\"Trigger\"\\s*:"),
                "initial" => Regex.Match(text, "\"InitialData\"\\s*:"),
                "onerror" => Regex.Match(text, "\"OnError\"\\s*:"),
                "action" when name.Length > 0 => FindActionName(text, name),
                _ => null
            };
            if (match is not { Success: true }) return;

            var editor = jsonEditor.Editor;
            // Scintilla counts bytes, not characters.
            var start = Encoding.UTF8.GetByteCount(text[..match.Index]);
            // Example: if the text before the match is {"Ä": then the start is 6, not 5, because Ä
            // takes two bytes in UTF-8.
            var end = start + Encoding.UTF8.GetByteCount(match.Value);
            // The caret moves to the end first, then the whole match is selected.
            editor.GotoPos(end);
            editor.SetSel(start, end);
        }

        private static Match? FindActionName(string text, string name)
        {
            // The name is encoded as a JSON string literal and regex-escaped, so quotes,
            // backslashes and regex characters in it match literally.
            var quoted = Regex.Escape(JsonConvert.ToString(name));
            // The action body, so a workflow named like an action cannot win.
            var actionsStart = new[] { text.IndexOf("\"Actions\"", StringComparison.Ordinal), text.IndexOf("\"OnError\"", StringComparison.Ordinal) }
                .Where(i => i >= 0).DefaultIfEmpty(0).Min();
            // The search point is the earlier of "Actions" and "OnError", or 0 if neither occurs;
            // the first Name match past it wins, else the first anywhere.
            var matches = Regex.Matches(text, $"\"Name\"\\s*:\\s*{quoted}");
            return matches.FirstOrDefault(m => m.Index > actionsStart) ?? matches.FirstOrDefault();
        }

        private async void OnFlowKey(string key)
        {
            // Keys pressed inside the WebView2 page arrive here by name: F5 runs or cancels, CtrlS
            // goes through the save handler and its guards.
            if (key == "F5") await RunOrCancelAsync();
            else if (key == "CtrlS") BtN_Save_Click(BtN_Save, new RoutedEventArgs());
        }

        // MARK: - AI helpers

        /// <summary>Ensures valid JSON by extracting the object if the model wrapped it in prose.</summary>
        public static string ForceJson(string raw)
        {
            // Valid JSON of any kind, arrays and plain values included, is returned unchanged.
            try { JToken.Parse(raw); return raw; }
            catch
            {
                // Otherwise the span from the first { to the last } is tried: for 'Here: {"a":1}
                // done' that is {"a":1}. If that fails too, a fixed error object is returned, so
                // the result always parses.
                int start = raw.IndexOf('{');
                int end = raw.LastIndexOf('}');
                if (start >= 0 && end > start)
                {
                    string candidate = raw.Substring(start, end - start + 1);
                    try { JToken.Parse(candidate); return candidate; }
                    catch { }
                }
                return "{\"Error\":\"Model returned invalid JSON\"}";
            }
        }

        /// <summary>
        /// Action type keywords. Direct keyword matching: checks if an action type name
        /// appears in user input.
        /// </summary>
        private static readonly Dictionary<string, string> ActionKeywords = new()
        {
            // HTTP
            { "http", "HttpRequest" }, { "https", "HttpRequest" }, { "api", "HttpRequest" },
            { "fetch", "HttpRequest" }, { "call url", "HttpRequest" }, { "open-meteo", "HttpRequest" },
            { "weather", "HttpRequest" },
            // Mail
            { "email", "SMTP" }, { "mail", "SMTP" }, { "send email", "SMTP" }, { "send mail", "SMTP" },
            { "smtp", "SMTP" },
            { "mapi", "MAPI" }, { "outlook", "MAPI" }, { "thunderbird", "MAPI" }, { "mail program", "MAPI" },
            // Outlook365
            { "outlook365", "Outlook365" }, { "microsoft 365", "Outlook365" },
            { "new outlook", "Outlook365" }, { "microsoft graph", "Outlook365" },
            // File transfer
            { "ftp", "FTP" }, { "sftp", "FTP" }, { "ftps", "FTP" }, { "transfer", "FTP" },
            // SaveAs (Save dialog)
            { "save as", "SaveAs" }, { "speichern unter", "SaveAs" }, { "save dialog", "SaveAs" },
            // SMB (network share)
            { "\\\\", "SMB" }, { "network share", "SMB" }, { "nas", "SMB" }, { "copy file", "SMB" }, { "unc", "SMB" },
            // PDF (Acroform)
            { "pdf", "PdfEditor" }, { "fill pdf", "PdfEditor" }, { "edit pdf", "PdfEditor" }, { "stamp pdf", "PdfEditor" },
            // Local process / script
            { "powershell", "Run" }, { "cmd", "Run" }, { "execute", "Run" }, { "batch", "Run" }, { "run script", "Run" },
            // Print
            { "print", "Print" }, { "printer", "Print" },
            // XRechnung (EN 16931 · ZUGFeRD)
            { "xrechnung", "XRechnung" }, { "x-rechnung", "XRechnung" }, { "e-rechnung", "XRechnung" },
            { "erechnung", "XRechnung" }, { "zugferd", "XRechnung" }, { "e-invoice", "XRechnung" },
            { "einvoice", "XRechnung" }, { "rechnung", "XRechnung" }, { "invoice", "XRechnung" },
            // Logic
            { "if ", "If" }, { "when ", "If" }, { "condition", "If" }, { "check if", "If" }
        };

        /// <summary>
        /// Parses user input to find action type keywords. Returns matching action types.
        /// If no keyword matches, defaults to HttpRequest as the most universal action.
        /// </summary>
        private static List<string> ExtractActionsFromUserInput(string userInput)
        {
            // Blank input yields just HttpRequest, the same as input that matches no keyword.
            if (string.IsNullOrWhiteSpace(userInput))
                return new List<string> { "HttpRequest" };

            // The set drops duplicates when several keys map to one type, such as "mail" and "send
            // mail".
            var found = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var lower = userInput.ToLowerInvariant();

            // Each key is tested as a plain substring of the lower-cased input, so one phrase can
            // hit several keys: "mapi" also contains "api" and yields MAPI and HttpRequest, and
            // "send mail via outlook" yields SMTP and MAPI.
            foreach (var kvp in ActionKeywords)
            {
                if (lower.Contains(kvp.Key))
                    found.Add(kvp.Value);
            }

            if (found.Count == 0)
                found.Add("HttpRequest"); // fallback: most versatile action

            return found.ToList();
        }
    }
}

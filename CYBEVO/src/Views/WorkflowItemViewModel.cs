using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Services;

namespace CYBEVO.Views;

/// <summary>
/// View-model behind a row of the workflow list.
/// Owns one WorkflowDefinition per stored workflow, so every row can be
/// started and stopped independently. The JSON profile is parsed and
/// compiled lazily, on the first start or edit.
/// </summary>
public sealed class WorkflowItemViewModel : ObservableObject
{
    private readonly WorkflowEngine _engine;
    private readonly DBService _db;
    private WorkflowDefinition _definition;
    private WorkflowEntity _profile;
    private string _editedBy;
    private RunRecord _lastRun;

    /// <summary>Underlying database row.</summary>
    public WorkflowEntity Profile
    {
        get => _profile;
        set => SetProperty(ref _profile, value);
    }

    public IAsyncRelayCommand StartStopCommand { get; }

    /// <summary>
    /// The other client that opened this workflow in its editor,
    /// or <see langword="null"/> when nobody else is editing it.
    /// </summary>
    public string EditedBy
    {
        get => _editedBy;
        set
        {
            if (SetProperty(ref _editedBy, value))
            {
                OnPropertyChanged(nameof(IsEditedByOther));
                OnPropertyChanged(nameof(EditedByText));
            }
        }
    }

    public bool IsEditedByOther => _editedBy != null;
    public string EditedByText => _editedBy != null ? Loc.Format("Workflow_EditedBy", _editedBy) : "";

    public bool IsRunning => Profile.Status == WorkflowStatus.Running;
    public bool IsStopped => !IsRunning;
    public string StatusText => Loc.Get(IsRunning ? "Workflow_StatusRunning" : "Workflow_StatusStopped");
    public string StartStopLabel => Loc.Get(IsRunning ? "Workflow_Stop" : "Workflow_Start");

    /// <summary>Trigger.Type of the workflow ("Time", "File", "Printer", "Manual", or ""), read from the JSON.</summary>
    public string TriggerType { get; }

    public string TriggerLabel => TriggerType switch
    {
        "Time"    => Loc.Get("Trigger_Time"),
        "File"    => Loc.Get("Trigger_File"),
        "Printer" => Loc.Get("Trigger_Printer"),
        "Manual"  => Loc.Get("Trigger_Manual"),
        ""        => Loc.Get("Trigger_None"),
        var other => other,
    };

    /// <summary>Segoe MDL2 glyph for the row's trigger, shown next to the trigger name.</summary>
    public string TriggerGlyph => TriggerType switch
    {
        "Time"    => "\uE823", // Clock
        "File"    => "\uE8B7", // Page
        "Printer" => "\uE749", // Print
        "Manual"  => "\uE7C9", // Touch
        _         => "\uE945", // Info (no trigger)
    };

    /// <summary>
    /// The last ten runs of the workflow, padded with placeholders while
    /// fewer than ten runs have happened — the card always shows ten dots.
    /// </summary>
    public ObservableCollection<RunDot> Runs { get; } = new ObservableCollection<RunDot>();

    public WorkflowItemViewModel(WorkflowEntity profile, WorkflowEngine engine, DBService db, IReadOnlyList<RunRecord> history)
    {
        _profile = profile;
        _engine = engine;
        _db = db;
        TriggerType = ReadTriggerType(profile.JsonDefinition);
        StartStopCommand = new AsyncRelayCommand(ToggleWorkflowAsync);

        var records = history ?? Array.Empty<RunRecord>();
        // Pads with placeholders first, so the real runs sit at the end, oldest to newest.
        // Example: 3 records give 7 placeholders followed by those 3 runs, and 15 records give
        // none with only the last 10.
        for (int i = records.Count; i < RunHistory.KeepPerWorkflow; i++)
            Runs.Add(new RunDot(null));
        // Skips everything but the newest ten records, so the row never holds more than ten dots
        // from history.
        foreach (var record in records.Skip(Math.Max(0, records.Count - RunHistory.KeepPerWorkflow)))
            Runs.Add(new RunDot(record));
        // The last record in the list is taken as the most recent run, so the history is expected
        // oldest first.
        _lastRun = records.Count > 0 ? records[records.Count - 1] : null;
    }

    /// <summary>One-line summary of the most recent run, or "none" before the first run.</summary>
    public string LastRunText => _lastRun != null
        ? RunDot.FormatTime(_lastRun.TimestampUtc) + " · " + _lastRun.Message
        : Loc.Get("Run_None");

    /// <summary>Wipes the run history of this row back to ten placeholders.</summary>
    public void ClearRuns()
    {
        Runs.Clear();
        for (int i = 0; i < RunHistory.KeepPerWorkflow; i++)
            Runs.Add(new RunDot(null));
        _lastRun = null;
        OnPropertyChanged(nameof(LastRunText));
    }

    /// <summary>
    /// This is an event handler, so it is async void. Any exception is caught here, because one
    /// that escaped would not reach a caller.
    /// </summary>
    private async void OnStoppedByError(object sender, EventArgs e)
    {
        try
        {
            await PersistActiveAsync(false);
            App.Logger?.Log(LogLevel.Warning, Profile.Name, "Stop",
                "Stopped because of an error; it stays stopped until it is started again.");
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Warning, Profile.Name, "Stop",
                "Could not save the workflow state: " + ex.Message);
        }
    }

    private void OnRunCompleted(object sender, WorkflowResult result)
    {
        var run = RunDot.ToRecord(result);
        // Only a profile with a positive ID is written to the run history. The dot is still shown
        // for a row that has not been stored yet.
        if (Profile.ID > 0)
            RunHistory.Add(Profile.ID, run);

        var dispatcher = App.MainDispatcher;
        // The event can be raised off the UI thread. Runs feeds the bound list, so changes go
        // through the main dispatcher when the current thread has no access. With no dispatcher it
        // runs in place.
        if (dispatcher == null || dispatcher.HasThreadAccess)
        {
            ApplyRun();
        }
        else
        {
            dispatcher.TryEnqueue(() => ApplyRun());
        }

        void ApplyRun()
        {
            // Drops the oldest dot before adding the new one, which keeps the count at ten once
            // the row is full.
            if (Runs.Count >= RunHistory.KeepPerWorkflow)
                Runs.RemoveAt(0);
            Runs.Add(new RunDot(run));
            _lastRun = run;
            OnPropertyChanged(nameof(LastRunText));
        }
    }

    private static string ReadTriggerType(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return "";
        try
        {
            // A missing Trigger or Type gives "". Invalid JSON is caught below and gives "" as
            // well, so a broken profile never stops the row from being built.
            return Newtonsoft.Json.Linq.JObject.Parse(json)["Trigger"]?["Type"]?.ToString() ?? "";
        }
        catch
        {
            return "";
        }
    }

    private void RaiseStatusChanged()
    {
        // Status lives on Profile, so every property computed from it has to be raised by hand
        // after a status change.
        OnPropertyChanged(nameof(Profile));
        OnPropertyChanged(nameof(IsRunning));
        OnPropertyChanged(nameof(IsStopped));
        OnPropertyChanged(nameof(StatusText));
        OnPropertyChanged(nameof(StartStopLabel));
    }

    /// <summary>
    /// Records the row's new state in the database, so the workflow keeps it
    /// after a restart. The LastModifiedAt stamp is passed along with the write.
    /// </summary>
    private async Task PersistActiveAsync(bool active)
    {
        // The in-memory flag is set even when nothing is written, so a row with no database or no
        // ID still reflects the choice.
        Profile.Active = active ? 1 : 0;
        if (_db == null || Profile.ID <= 0) return;
        // A rejected write is only logged. Profile.Active keeps the new value even when the
        // database does not.
        if (!await _db.SetWorkflowActiveAsync(Profile.ID, active, Profile.LastModifiedAt))
            App.Logger?.Log(LogLevel.Warning, Profile.Name,
                active ? "Start" : "Stop", "Could not save the workflow state.");
    }

    private bool EnsureDefinition(string operation)
    {
        // The definition is built once and kept. Later edits to JsonDefinition only take effect
        // after ReleaseAsync clears it.
        if (_definition != null) return true;
        if (!WorkflowLoader.TryLoadFromJson(Profile.JsonDefinition, out var definition) || definition == null)
        {
            App.Logger?.Log(LogLevel.Warning, Profile.Name, operation,
                "Workflow definition could not be loaded.");
            return false;
        }
        _definition = definition;
        // The name is synced before the definition is registered, so the engine and logger see the
        // profile's name from the start.
        SyncDefinitionName();
        _definition.RunCompleted += OnRunCompleted;
        _definition.StoppedByError += OnStoppedByError;
        // This handler is a lambda, so ReleaseAsync cannot detach it.
        _definition.StatusChanged += (_, status) =>
        {
            Profile.Status = status;
            RaiseStatusChanged();
        };
        _engine.RegisterWorkflow(_definition);
        return true;
    }

    /// <summary>
    /// Puts the definition's name back in line with the card and editor: a rename
    /// happens on the profile and the JSON, and has to show up in the logger right
    /// away, not only after the next full reload.
    /// </summary>
    public void SyncDefinitionName()
    {
        if (_definition != null && !string.IsNullOrWhiteSpace(Profile.Name))
            _definition.Name = Profile.Name;
    }

    public async Task StartWorkflowAsync()
    {
        try
        {
            if (!EnsureDefinition("Start")) return;
            // Starting a running workflow is a no-op, which keeps a second click from registering
            // a second launch.
            if (_definition.Status == WorkflowStatus.Running) return;
            var started = await _engine.StartWorkflowAsync(_definition);
            RaiseStatusChanged();
            // A folder conflict also clears Active, so the workflow is not started again after the
            // next launch. Other start failures leave the stored state as it was.
            if (!started && _definition.StartError is PoolInUseException)
            {
                await PersistActiveAsync(false);
                App.Logger?.Log(LogLevel.Warning, Profile.Name, "Start",
                    "Its folder is watched by another workflow, so it stays stopped until it is started again.");
            }
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Error, Profile.Name, "Start", "Failed to start workflow: " + ex.Message);
        }
    }

    public async Task StopWorkflowAsync()
    {
        try
        {
            // With no definition loaded, nothing was ever started, so there is nothing to stop.
            if (_definition == null || _definition.Status != WorkflowStatus.Running) return;
            await _engine.StopWorkflowAsync(_definition, CYBEVO.Plugins.WorkflowStatus.Stopped);
            RaiseStatusChanged();
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Error, Profile.Name, "Stop", "Failed to stop workflow: " + ex.Message);
        }
    }

    /// <summary>
    /// Shuts the definition down when the row disappears from the workflow list.
    /// </summary>
    public async Task ReleaseAsync()
    {
        // The definition is only loaded on the first start or edit. A row that never got that far
        // has nothing to release.
        if (_definition == null) return;
        await StopWorkflowAsync();
        _engine.UnregisterWorkflow(_definition);
        _definition.RunCompleted -= OnRunCompleted;
        _definition.StoppedByError -= OnStoppedByError;
        // Clearing the field makes the next EnsureDefinition build and register a fresh
        // definition.
        _definition = null;
    }

    /// <summary>
    /// Stops the workflow if it is running and starts it afresh.
    /// Called after a workflow edit.
    /// </summary>
    public async Task RestartWorkflowAsync()
    {
        try
        {
            if (!EnsureDefinition("Restart")) return;
            // The stop is only done when the workflow is running, so an edit to a stopped workflow
            // simply starts it.
            if (_definition.Status == WorkflowStatus.Running)
                await _engine.StopWorkflowAsync(_definition, CYBEVO.Plugins.WorkflowStatus.Stopped);
            var restarted = await _engine.StartWorkflowAsync(_definition);
            RaiseStatusChanged();
            // The stored state follows the outcome: a failed restart is saved as inactive.
            await PersistActiveAsync(restarted);
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Error, Profile.Name, "Restart", "Failed to restart workflow: " + ex.Message);
        }
    }

    private async Task ToggleWorkflowAsync()
    {
        // The definition has to be loaded before it can be toggled, because its current status
        // decides the direction.
        if (!EnsureDefinition("Start")) return;
        await SetRunningAsync(_definition.Status != WorkflowStatus.Running);
    }

    /// <summary>
    /// Starts or stops the workflow; the new state is stored in the database.
    /// Returns <see langword="null"/> on success, or a one-line explanation of
    /// why the workflow could not be started.
    /// </summary>
    public async Task<string> SetRunningAsync(bool start)
    {
        if (!EnsureDefinition(start ? "Start" : "Stop"))
            return "The workflow definition could not be loaded.";
        // A request that matches the current state returns success without touching the engine or
        // the database.
        if (start == (_definition.Status == CYBEVO.Plugins.WorkflowStatus.Running)) return null;

        if (start)
        {
            // Wait for the runtime to launch before reporting the new state, so
            // the checkbox shows what actually happened instead of snapping back.
            var started = await _engine.StartWorkflowAsync(_definition);
            if (!started)
            {
                // On a failed start, the UI is refreshed but the stored Active flag is left alone.
                RaiseStatusChanged();
                return _definition.StartError?.Message ?? "The workflow could not be started.";
            }
        }
        else
        {
            await _engine.StopWorkflowAsync(_definition, CYBEVO.Plugins.WorkflowStatus.Stopped);
        }
        RaiseStatusChanged();
        await PersistActiveAsync(start);
        return null;
    }
}

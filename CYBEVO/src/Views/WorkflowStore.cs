using System.Collections.ObjectModel;
using System.Data.Common;
using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Data.Sqlite;
using Microsoft.UI.Dispatching;
using CYBEVO.Plugins;
using CYBEVO.Services;

namespace CYBEVO.Views;

public class WorkflowStore : ObservableObject
{
    /// <summary>
    /// Shared with every page: the sidebar shows the running workflows, so it cannot keep its own copy of the list.
    /// </summary>
    public static WorkflowStore Instance => _instance.Value;
    /// <summary>
    /// Lazy makes the first access build the single store; every later access returns that same
    /// instance.
    /// </summary>
    private static readonly Lazy<WorkflowStore> _instance = new(() => new WorkflowStore());
    private WorkflowStore()
    {
        // Every item added to the list gets its IsRunning watched, and every removed one is
        // unhooked, so the summary follows both kinds of change.
        Workflows.CollectionChanged += (_, e) =>
        {
            if (e.OldItems is not null) foreach (WorkflowItemViewModel item in e.OldItems) item.PropertyChanged -= OnItemPropertyChanged;
            if (e.NewItems is not null) foreach (WorkflowItemViewModel item in e.NewItems) item.PropertyChanged += OnItemPropertyChanged;
            // Any add, remove, move or replace also changes the count, so the summary is raised
            // for every collection change.
            RaiseSummaryChanged();
        };
    }

    public ObservableCollection<WorkflowItemViewModel> Workflows { get; } = new();
    public CYBEVO.Plugins.WorkflowEngine Engine => _engine;
    public DBService Db { get; private set; }
    private readonly CYBEVO.Plugins.WorkflowEngine _engine = new();

    public bool HasWorkflows => Workflows.Count > 0;
    public int RunningCount => Workflows.Count(w => w.IsRunning);
    public string Summary => Loc.Format("Main_WorkflowsSummary", RunningCount, Workflows.Count);

    /// <summary>The workflows have changed.</summary>
    public event Action<WorkflowEntity> WorkflowAdded;
    /// <summary>
    /// Raised only after the database accepted the save, with the entity as it was passed in, not
    /// the reloaded item.
    /// </summary>
    public event Action<WorkflowEntity> WorkflowUpdated;
    public event Action<int> WorkflowDeleted;
    /// <summary>The shared data folder changed: this workflow was also edited from another computer (UI thread).</summary>
    public event Action<WorkflowItemViewModel> ChangedElsewhere;
    /// <summary>
    /// Raised only for deletions found in the shared folder; WorkflowDeleted fires for those too,
    /// so a listener needs just one of the two.
    /// </summary>
    public event Action<int> DeletedElsewhere;

    // RunningCount and Summary are computed, so a changed IsRunning never raised them.
    private void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only IsRunning affects the count; other property changes on an item do not refresh the
        // summary.
        if (e.PropertyName == nameof(WorkflowItemViewModel.IsRunning)) RaiseSummaryChanged();
    }
    private void RaiseSummaryChanged()
    {
        OnPropertyChanged(nameof(HasWorkflows));
        OnPropertyChanged(nameof(RunningCount));
        OnPropertyChanged(nameof(Summary));
    }

    public async Task LoadWorkflowsAsync(DBService db)
    {
        Db = db;

        // Release first: rebuilding this collection drops every list, and their locks with them.
        await Task.Run(WorkflowLocks.Start);
        // A copy of the list is walked because Clear follows; each item is released before the
        // list loses it.
        foreach (WorkflowItemViewModel w in Workflows.ToList()) await w.ReleaseAsync();
        Workflows.Clear();

        (bool ok, List<WorkflowEntity> workflows) = await db.GetAllWorkflowsAsync();
        // On a failed read the list stays empty and shared sync never starts, so a later call has
        // to load again.
        if (!ok) return;

        // Before the workflows start: a finished run must show right away, not when the next one overwrites it.
        Dictionary<int, List<RunRecord>> history = await Task.Run(RunHistory.LoadAll);
        foreach (WorkflowEntity workflow in workflows)
        {
            try
            {
                // A workflow with no recorded runs gets null history, which RunDot shows as the
                // empty dot.
                WorkflowItemViewModel item = new(workflow, _engine, db, history.GetValueOrDefault(workflow.ID));
                Workflows.Add(item);
                if (workflow.Active == 1) await item.StartWorkflowAsync();
            }
            catch (Exception workflowEx)
            {
                // One failing workflow is logged and skipped, so the rest still load; it may
                // already be in the list if starting it was what threw.
                App.Logger.Log(LogLevel.Error, "Workflow", workflow.Name + ": " + workflowEx.Message, workflowEx.ToString());
            }
        }

        // This store knew nothing about the other users: a change made from another computer stayed invisible.
        StartSharedSync();
    }

    private DispatcherQueueTimer _sharedTimer;
    private SqliteConnection _sharedWatch;
    private long _sharedVersion;
    private int _saving;
    private DateTime _sharedSettingsTime;
    private bool _sharedSyncing;
    private bool _sharedWarned;

    /// <summary>Watches the shared data folder for changes made from other computers, while this session runs.</summary>
    /// <remarks>
    /// The folder is a share every user reads and writes, so nothing stores what the others have done to it.
    /// Every two seconds this looks at two cheap things: <c>PRAGMA data_version</c> of WorkflowProfiles.db, which SQLite bumps on every
    /// committed change from any connection, and the modification time of settings.json. Only when one of them changed does it compare
    /// the rows, because data_version also moves with our own saves.
    /// A change is a different <see cref="WorkflowEntity.LastModifiedAt"/>: that column is DateTime below second precision, so it is the
    /// modification time of the file itself - every change, also from this session.
    /// </remarks>
    private void StartSharedSync()
    {
        // Runs only once, and only on a thread that has a dispatcher, because the timer ticks on
        // that UI thread.
        if (_sharedTimer is not null || DispatcherQueue.GetForCurrentThread() is not { } dispatcher) return;

        try
        {
            // A read-only connection of its own: it shares nothing with the one the database classes use, so it can never get in their way.
            _sharedWatch = new SqliteConnection("Data Source=" + Path.Combine(DataPaths.Db, "WorkflowProfiles.db"));
            _sharedWatch.Open();
            // This is the starting point: only a version different from it later counts as a
            // change.
            _sharedVersion = SharedDataVersion();
        }
        catch (Exception sharedEx)
        {
            // Without it teh workflows saved by the other users would never show up here.
            App.Logger.Log(LogLevel.Warning, "Workflow", "Shared data folder", "Cannot watch the workflows for changes cheaply: " + sharedEx.Message);
            // Without the connection the timer still runs, but every tick then compares all the
            // rows, because no cheap version is available.
            _sharedWatch?.Dispose();
            _sharedWatch = null;
        }
        // A missing or unreadable settings file reads as default, so it only counts as changed
        // once it can be read again.
        _sharedSettingsTime = SharedSettingsTime();

        _sharedTimer = dispatcher.CreateTimer();
        _sharedTimer.Interval = TimeSpan.FromSeconds(2);
        _sharedTimer.Tick += async (_, _) => await CheckSharedAsync();
        _sharedTimer.Start();
    }

    private long SharedDataVersion()
    {
        DbCommand command = _sharedWatch.CreateCommand();
        command.CommandText = "PRAGMA data_version";
        return (long)command.ExecuteScalar();
    }

    private static DateTime SharedSettingsTime()
    {
        try { return File.GetLastWriteTimeUtc(DataPaths.SharedSettingsFile); }
        catch { return default; }
    }

    private async Task CheckSharedAsync()
    {
        // Skips while a tick is still running, while this session is saving, and before any
        // database has been loaded.
        if (_sharedSyncing || _saving > 0 || Db is null) return;
        // The timer keeps ticking during the awaits below; this flag keeps those ticks from
        // overlapping.
        _sharedSyncing = true;
        try
        {
            // Every session, not only the other ones: locks expire, and one just freed is taken by whoever sees it first.
            Dictionary<int, WorkflowLock> held = await Task.Run(WorkflowLocks.HeldByOthers);
            // A workflow not in the lock table gets null, which clears a lock that has expired or
            // been released.
            foreach (WorkflowItemViewModel item in Workflows) item.EditedBy = held.TryGetValue(item.Profile.ID, out WorkflowLock who) ? who.User : null;

            // Teh settings are not in WorkflowProfiles.db: same signal, same cost.
            DateTime settingsTime = SharedSettingsTime();
            if (settingsTime != _sharedSettingsTime) { _sharedSettingsTime = settingsTime; AppSettings.Current.ApplyShared(); }

            long? version = _sharedWatch is null ? null : SharedDataVersion();
            // With no watch connection the version is always null, so the rows are compared on
            // every tick.
            if (version.HasValue && version == _sharedVersion) return;

            // Remember the version only once the rows were compared: a failed attempt shows the same change next pass.
            if (await ApplySharedChangesAsync(Db) && version.HasValue) _sharedVersion = version.Value;
            // Reached only when the comparison did not throw, so the next failure logs a new
            // warning.
            _sharedWarned = false;
        }
        catch (Exception sharedEx)
        {
            // Errors are kept out of the timer, so one bad tick does not stop the polling.
            if (!_sharedWarned) App.Logger.Log(LogLevel.Warning, "Workflow", "Shared data folder", "Could not apply the other users' changes: " + sharedEx.Message);
            _sharedWarned = true; // one warning per outage, not one every two seconds
        }
        finally { _sharedSyncing = false; }
    }

    /// <returns>Whether the rows were read: only then may the caller forget about these changes.</returns>
    private async Task<bool> ApplySharedChangesAsync(DBService db)
    {
        (bool ok, List<WorkflowEntity> rows) loaded = await db.GetAllWorkflowsAsync();
        if (!loaded.ok) return false;

        HashSet<int> ids = loaded.rows.Select(r => r.ID).ToHashSet();
        // Any item whose ID is no longer among the stored rows was deleted by another user.
        foreach (WorkflowItemViewModel gone in Workflows.Where(w => !ids.Contains(w.Profile.ID)).ToList())
        {
            // The ID is saved before the release, since ReleaseAsync empties the profile.
            int goneId = gone.Profile.ID; // Release empties the profile
            await gone.ReleaseAsync();
            Workflows.Remove(gone);
            RunParameterStore.Delete(goneId);
            ScriptFieldStore.Delete(goneId);
            RunHistory.Delete(goneId);
            WorkflowDeleted?.Invoke(goneId);
            DeletedElsewhere?.Invoke(goneId);
            App.Logger.Log(LogLevel.Info, gone.Profile.Name, "Shared data folder", "Deleted by another user.");
        }

        foreach (WorkflowEntity row in loaded.rows)
        {
            WorkflowItemViewModel current = Workflows.FirstOrDefault(w => w.Profile.ID == row.ID);
            if (current is not null && !SharedChanged(current.Profile, row)) continue;

            // Covers both new rows (current is null) and changed rows; ChangedElsewhere fires only
            // for the changed ones.
            WorkflowItemViewModel item = await ReloadWorkflowAsync(db, row.ID);
            if (current is not null && item is not null) ChangedElsewhere?.Invoke(item);
            App.Logger.Log(LogLevel.Info, row.Name, "Shared data folder", (current is null ? "Added" : "Changed") + " by " + row.LastModifiedBy + ".");
        }

        // Saving the order moves one row only, so put the whole list back in order: new workflows do not come at the end.
        for (int i = 0; i < loaded.rows.Count; i++)
        {
            // Walks the stored order and pulls each row forward into place i. Example: list
            // [3,1,2] with rows [1,2,3] moves 1 to 0 and then 2 to 1.
            int current = Workflows.IndexOf(Workflows.FirstOrDefault(w => w.Profile.ID == loaded.rows[i].ID));
            // Only moves forward: a row that is missing here gives -1 and is left alone.
            if (current > i) Workflows.Move(current, i);
        }
        return true;
    }

    /// <summary>Every save writes <see cref="WorkflowEntity.LastModifiedAt"/>, also our own, and both times are the stored ones.</summary>
    private static bool SharedChanged(WorkflowEntity current, WorkflowEntity row) => current.LastModifiedAt.Ticks != row.LastModifiedAt.Ticks;

    /// <summary>Rebuilds this workflow after a change was written by another user, and starts it again if it was running.</summary>
    /// <remarks>
    /// Exactly what the app itself does after saving a name or the settings (LoadWorkflowsAsync), for one workflow only: rebuilding
    /// them all would run every one of them again (if teh Active = 1) and make the list flicker.
    ///
    /// Why not just notify the view model: built once when the workflow loaded, it keeps teh old name, triggers, layout and WorkflowId,
    /// and any dashboard keyed on it stays a lost ghost - the name swap only moves the key, it does not load the new one.
    /// </remarks>
    public async Task<WorkflowItemViewModel> ReloadWorkflowAsync(DBService db, int id)
    {
        (bool ok, List<WorkflowEntity> workflows) = await db.GetAllWorkflowsAsync();
        if (!ok) return null;

        WorkflowEntity row = workflows.FirstOrDefault(w => w.ID == id);
        // Also null when the row was deleted between the save and this read; callers get no item
        // then.
        if (row is null) return null;

        // All history is loaded, not just this workflow's, because only LoadAll is used here.
        Dictionary<int, List<RunRecord>> history = await Task.Run(RunHistory.LoadAll);
        WorkflowItemViewModel item = new(row, _engine, db, history.GetValueOrDefault(row.ID));

        WorkflowItemViewModel old = Workflows.FirstOrDefault(w => w.Profile.ID == row.ID);
        if (old is not null)
        {
            await old.ReleaseAsync();
            // Replaced in place so the workflow keeps its position in the list.
            Workflows[Workflows.IndexOf(old)] = item;
        }
        else Workflows.Add(item);

        // Start failures are logged and the item is still returned, so the list matches the
        // database.
        try { if (row.Active == 1) await item.StartWorkflowAsync(); }
        catch (Exception workflowEx) { App.Logger.Log(LogLevel.Error, "Workflow", row.Name + ": " + workflowEx.Message, workflowEx.ToString()); }
        return item;
    }

    /// <summary>A stopped copy of one of the saved profiles, for editor dialogs and import.</summary>
    /// <remarks>It is not in <see cref="Workflows"/> and not started: it exists to be saved back under its own id.</remarks>
    public WorkflowItemViewModel CreateItem(WorkflowEntity entity) => new(entity, _engine, null, null);

    /// <summary>Saves the order the user put the workflows in, as the sequence they are numbered with.</summary>
    public async Task SaveOrderAsync(DBService db)
    {
        if (!await db.SaveWorkflowOrderAsync(Workflows.Select(w => w.Profile.ID)))
            App.Logger.Log(LogLevel.Warning, "Workflow", "Reorder", "Could not save the workflow order.");
    }

    /// <summary>The workflow's own "Autostart" flag (RunTriggersOn), with nothing saved yet decided by WorkflowType.</summary>
    internal static bool ReadAutostart(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return false;
        // A missing key, an invalid JSON text or a value that is not a bool all read as false.
        try { return Newtonsoft.Json.Linq.JObject.Parse(json)["Autostart"]?.ToObject<bool>() ?? false; }
        catch { return false; }
    }

    /// <summary>Copies the workflow's own Autostart onto the saved flag, so a foreign save of ours does not clear it.</summary>
    /// <remarks>The watchers start beside a trigger on app launch (WorkflowItemViewModel), so an echoed save with the flag off would stop it for good.</remarks>
    private static void ApplyAutostart(WorkflowEntity workflow)
    {
        // Overwrites whatever Active the caller set: the JSON's Autostart decides.
        workflow.Active = ReadAutostart(workflow.JsonDefinition) ? 1 : 0;
    }

    /// <summary>Adds a new workflow to disk and to the running list. Returns the save result and the reloaded item.</summary>
    /// <remarks>
    /// The freshly loaded item is what the editor keeps saving against.
    /// </remarks>
    public async Task<(WorkflowSave Save, WorkflowItemViewModel Item)> AddWorkflowAsync(WorkflowEntity workflow, DBService db)
    {
        ApplyAutostart(workflow);
        // Counts instead of a flag because saves can overlap; CheckSharedAsync skips while any
        // save is running.
        _saving++; // teh shared-folder detection must not read our own commit as someone else's change
        try
        {
            (bool ok, string error) = await db.AddWorkflowAsync(workflow);
            if (!ok) return (new WorkflowSave(false, error, null, null), null);
            WorkflowChangeLog.Created(workflow);
            WorkflowAdded?.Invoke(workflow);
            // The error text is passed on even on success.
            return (new WorkflowSave(true, error, null, null), await ReloadWorkflowAsync(db, workflow.ID));
        }
        finally { _saving--; }
    }

    /// <summary>Saves changed settings and replaces the running copy. Returns the save result and the reloaded item.</summary>
    /// <remarks>
    /// Only when UpdateWorkflowAsync succeeds all the live copy is replaced: a rejected save must leave teh old behavior running.
    /// Callers that keep a reference to the old copy must use the returned item, and must have stopped START/STOP polling on it
    /// (ReleaseAsync), otherwise teh replacement runs on two copies at once.
    /// Other copies of teh same profile (editors) are told these settings changed, so they stop saving an older ModifiedAt.
    /// </remarks>
    public async Task<(WorkflowSave Save, WorkflowItemViewModel Item)> UpdateWorkflowAsync(WorkflowEntity workflow, DBService db, DateTime? basedOn = null)
    {
        ApplyAutostart(workflow);
        _saving++;
        try
        {
            WorkflowSave save = await db.UpdateWorkflowAsync(workflow, basedOn);
            // A rejected save returns before the reload, so the old item keeps running.
            if (!save.Success) return (save, null);
            if (save.Before is not null) WorkflowChangeLog.Changed(save.Before, workflow);
            WorkflowUpdated?.Invoke(workflow);
            return (save, await ReloadWorkflowAsync(db, workflow.ID));
        }
        finally { _saving--; }
    }

    public async Task<WorkflowSave> DeleteWorkflowAsync(int workflowId, DBService db)
    {
        _saving++;
        try
        {
            WorkflowSave result = await db.DeleteWorkflowAsync(workflowId);
            // A failed delete leaves the item and its stored parameters, fields and history in
            // place.
            if (!result.Success) return result;
            if (result.Before is not null) WorkflowChangeLog.Deleted(result.Before);

            WorkflowItemViewModel item = Workflows.FirstOrDefault(w => w.Profile.ID == workflowId);
            // Also works when the item is not in the list: the side stores are cleared in any
            // case.
            if (item is not null) { await item.ReleaseAsync(); Workflows.Remove(item); }
            RunParameterStore.Delete(workflowId);
            ScriptFieldStore.Delete(workflowId);
            RunHistory.Delete(workflowId);
            WorkflowDeleted?.Invoke(workflowId);
            return result;
        }
        finally { _saving--; }
    }
}

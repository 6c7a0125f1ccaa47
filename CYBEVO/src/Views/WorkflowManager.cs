/*
 * Keeps workflow profiles in a SQLite file and loads, adds, updates, reorders, activates and
 * deletes them. WorkflowEntity holds one row plus runtime status. DBService opens a new connection
 * for each call and maps the same columns into entities on every read. On a member machine the
 * Active flag comes from per-device run state instead of the shared column, and writes are refused
 * while ReadOnlyReason is set or a teammate holds the workflow's lock. Update and delete read the
 * row inside the same transaction as the write, and hand back a WorkflowSave with the prior row
 * for undo or, on a timestamp mismatch, the row that won.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.UI.Xaml;
using CYBEVO.Helpers;
using CYBEVO.Plugins;
using CYBEVO.Services;

namespace CYBEVO.Views;

/// <summary>
/// One WorkflowProfiles row; several property names differ from their columns: JsonDefinition is
/// WorkflowDefinition, LastModifiedBy/At are LastModifiedUser/Time, CreatedBy/At are
/// CreationUser/Time.
/// </summary>
public class WorkflowEntity : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
{
    /// <summary>
    /// Stays 0 on a new entity until AddWorkflowAsync writes the generated rowid back into it.
    /// </summary>
    public int ID { get; set; } = 0;
    /// <summary>
    /// Stored as 1 or 0; on a member machine the read methods overwrite it from the device's run
    /// state.
    /// </summary>
    public int Active { get; set; } = 0;
    public string Name { get; set; } = "";
    public string Target { get; set; } = "";
    public string JsonDefinition { get; set; } = "";

    // Runtime status (not stored in database)
    public WorkflowStatus Status { get; set; } = WorkflowStatus.Stopped;
    /// <summary>
    /// Unlike Status, Note is read from and written to its own column.
    /// </summary>
    public string Note { get; set; } = "";
    // Last-modified record — the basis of conflict detection.
    public string LastModifiedBy { get; set; } = "";
    /// <summary>
    /// UpdateWorkflowAsync writes this value as given, so the caller sets it; it is also what a
    /// later save's basedOn is compared against, tick for tick.
    /// </summary>
    public DateTime LastModifiedAt { get; set; } = DateTime.UtcNow;
    public string CreatedBy { get; set; } = "";
    /// <summary>
    /// Written only on insert; the UPDATE leaves CreationUser and CreationTime as they were.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
}

public class DBService
{
    /// <summary>
    /// Resolved once, when the type is first used, from DataPaths.Db.
    /// </summary>
    private static readonly string DbFolder = DataPaths.Db;
    private readonly string _connectionString;
    /// <summary>
    /// Static, so one successful check covers every DBService instance for the rest of the process.
    /// </summary>
    private static bool _sortOrderChecked;

    /// <summary>
    /// Ensures the folder exists, builds a shared-cache connection string for WorkflowProfiles.db
    /// and lets DBHelper create the schema; xamlRoot is only passed on to that helper.
    /// </summary>
    public DBService(XamlRoot xamlRoot)
    {
        Directory.CreateDirectory(DbFolder);
        string dbFile = Path.Combine(DbFolder, "WorkflowProfiles.db");
        _connectionString = $"Data Source={dbFile};Cache=Shared";

        // Create workflow database structure
        DBHelper.Create_WorkflowProfiles_DB(DbFolder, "WorkflowProfiles.db", xamlRoot);
    }

    // Old workflow databases are adopted as they were: the column is added on
    // first use, existing rows simply sort in their current (ID) order.
    private static async Task EnsureSortOrderColumnAsync(SqliteConnection connection)
    {
        if (_sortOrderChecked)
        {
            return;
        }

        var check = connection.CreateCommand();
        check.CommandText = "SELECT COUNT(*) FROM pragma_table_info('WorkflowProfiles') WHERE name = 'SortOrder'";
        if (Convert.ToInt32(await check.ExecuteScalarAsync()) == 0)
        {
            var add = connection.CreateCommand();
            // The column starts at 0 for every row and is then set to each row's ID, so existing
            // rows keep their ID order; rows with IDs 3, 7, 9 get SortOrder 3, 7, 9.
            add.CommandText = "ALTER TABLE WorkflowProfiles ADD COLUMN SortOrder INTEGER NOT NULL DEFAULT 0; UPDATE WorkflowProfiles SET SortOrder = ID";
            await add.ExecuteNonQueryAsync();
        }

        // Set only after the check and any ALTER succeed; if either throws, the flag stays false
        // and the next call checks again.
        _sortOrderChecked = true;
    }

    /// <summary>
    /// Returns every row in list order; the tuple's flag tells a failed read from an empty table.
    /// </summary>
    public async Task<(bool success, List<WorkflowEntity> workflows)> GetAllWorkflowsAsync()
    {
        List<WorkflowEntity> workflows = [];

        try
        {
            using SqliteConnection connection = new(_connectionString);
            await connection.OpenAsync();
            await EnsureSortOrderColumnAsync(connection);

            SqliteCommand command = connection.CreateCommand();
            // Rows with equal SortOrder, such as two at 0, fall back to ID order.
            command.CommandText = "SELECT * FROM WorkflowProfiles ORDER BY SortOrder ASC, ID ASC";

            using SqliteDataReader reader = await command.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                workflows.Add(new WorkflowEntity
                {
                    ID = reader.GetInt32("ID"),
                    Active = reader.GetInt32("Active"),
                    Name = reader.GetNullableString("Name"),
                    Target = reader.GetNullableString("Target"),
                    JsonDefinition = reader.GetNullableString("WorkflowDefinition"),
                    Note = reader.GetNullableString("Note"),
                    LastModifiedBy = reader.GetNullableString("LastModifiedUser"),
                    LastModifiedAt = reader.GetSafeDateTime("LastModifiedTime"),
                    CreatedBy = reader.GetNullableString("CreationUser"),
                    CreatedAt = reader.GetSafeDateTime("CreationTime")
                });
            }

            // Members only: the autostart flag is kept per-member, not in the
            // shared database — otherwise one member's start/stop would change
            // it for everyone.
            if (DataPaths.IsMember)
            {
                foreach (WorkflowEntity w in workflows)
                {
                    // When the device's run store has no entry (null), the autostart setting in
                    // the workflow's JSON decides; either way Active ends up 1 or 0.
                    w.Active = (RunStateStore.Get(w.ID, w.LastModifiedAt)
                        ?? WorkflowStore.ReadAutostart(w.JsonDefinition)) ? 1 : 0;
                }
            }

            return (true, workflows);
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, "DBService", ex.Message, ex.ToString());
            // On failure the list holds whatever rows were read before the exception.
            return (false, workflows);
        }
    }

    // Active workflows only.
    public async Task<(bool success, List<WorkflowEntity> workflows)> GetActiveWorkflowsAsync()
    {
        List<WorkflowEntity> workflows = [];

        try
        {
            using SqliteConnection connection = new(_connectionString);
            await connection.OpenAsync();

            SqliteCommand command = connection.CreateCommand();
            // This ignores SortOrder. The owner reads the shared Active column as stored; a member
            // reads every row, and the rows are then filtered by the member's own run states.
            command.CommandText = DataPaths.IsMember
                ? "SELECT * FROM WorkflowProfiles ORDER BY ID ASC"
                : "SELECT * FROM WorkflowProfiles WHERE Active = 1 ORDER BY ID ASC";

            using SqliteDataReader reader = await command.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                workflows.Add(new WorkflowEntity
                {
                    ID = reader.GetInt32("ID"),
                    Active = reader.GetInt32("Active"),
                    Name = reader.GetNullableString("Name"),
                    Target = reader.GetNullableString("Target"),
                    JsonDefinition = reader.GetNullableString("WorkflowDefinition"),
                    Note = reader.GetNullableString("Note"),
                    LastModifiedBy = reader.GetNullableString("LastModifiedUser"),
                    LastModifiedAt = reader.GetSafeDateTime("LastModifiedTime"),
                    CreatedBy = reader.GetNullableString("CreationUser"),
                    CreatedAt = reader.GetSafeDateTime("CreationTime")
                });
            }

            if (DataPaths.IsMember)
            {
                foreach (WorkflowEntity w in workflows)
                {
                    w.Active = (RunStateStore.Get(w.ID, w.LastModifiedAt)
                        ?? WorkflowStore.ReadAutostart(w.JsonDefinition)) ? 1 : 0;
                }
                // After the member's own states are applied, inactive rows are dropped, so both
                // paths return only active workflows.
                workflows.RemoveAll(w => w.Active == 0);
            }

            return (true, workflows);
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, "DBService", ex.Message, ex.ToString());
            return (false, workflows);
        }
    }

    /// <summary>
    /// Writes are blocked for a member while the owner has not granted the
    /// edit right. The owner's own copy is always writable.
    /// </summary>
    public static string ReadOnlyReason =>
        DataPaths.IsMember && !AppSettings.Current.MembersMayEditWorkflows
            ? Loc.Format("Shared_ReadOnly", OwnerLabel)
            : null;

    /// <summary>
    /// Set when a teammate holds this workflow's lock: a save would
    /// change it underneath them, so the editor says so before it saves.
    /// </summary>
    public static string LockedMessage(int workflowId)
    {
        // Null when no other user holds a lock on this workflow, which lets a save go ahead.
        WorkflowLock held = WorkflowLocks.HeldByOther(workflowId);
        return held is null ? null : Loc.Format("Workflow_LockedSave", held.User);
    }

    /// <summary>
    /// Falls back to a localized generic label when no owner name is known.
    /// </summary>
    public static string OwnerLabel =>
        DataPaths.OwnerName.Length > 0 ? DataPaths.OwnerName : Loc.Get("Shared_TheOwner");

    // Reads a single row inside a caller's transaction, so the conflict check
    // and the write that follows it see the same snapshot of the database.
    private static async Task<WorkflowEntity> ReadRowAsync(SqliteConnection connection, SqliteTransaction transaction, int id)
    {
        SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        // Parameterized by ID; the caller's transaction is attached so the read belongs to it.
        command.CommandText = "SELECT * FROM WorkflowProfiles WHERE ID = @ID";
        command.Parameters.AddWithValue("@ID", id);

        using SqliteDataReader reader = await command.ExecuteReaderAsync();
        // Null when no row has this ID; callers treat that as not found.
        if (!await reader.ReadAsync())
        {
            return null;
        }

        return new WorkflowEntity
        {
            ID = reader.GetInt32("ID"),
            Active = reader.GetInt32("Active"),
            Name = reader.GetNullableString("Name"),
            Target = reader.GetNullableString("Target"),
            JsonDefinition = reader.GetNullableString("WorkflowDefinition"),
            Note = reader.GetNullableString("Note"),
            LastModifiedBy = reader.GetNullableString("LastModifiedUser"),
            LastModifiedAt = reader.GetSafeDateTime("LastModifiedTime"),
            CreatedBy = reader.GetNullableString("CreationUser"),
            CreatedAt = reader.GetSafeDateTime("CreationTime")
        };
    }

    public async Task<(bool success, string message)> AddWorkflowAsync(WorkflowEntity workflow)
    {
        // Only the read-only gate applies here; the teammate lock check is not made for inserts.
        if (ReadOnlyReason is string blocked)
        {
            return (false, blocked);
        }

        try
        {
            using SqliteConnection connection = new(_connectionString);
            await connection.OpenAsync();
            await EnsureSortOrderColumnAsync(connection);

            SqliteCommand command = connection.CreateCommand();

            // New workflows go to the end of the list.
            command.CommandText = @"
                    INSERT INTO WorkflowProfiles 
                    (Active, Name, Target, WorkflowDefinition, Note, LastModifiedUser, LastModifiedTime, CreationUser, CreationTime, SortOrder)
                    VALUES 
                    (@Active, @Name, @Target, @JsonDefinition, @Note, @LastModifiedUser, @LastModifiedTime, @CreatedBy, @CreatedAt,
                     (SELECT COALESCE(MAX(SortOrder), 0) + 1 FROM WorkflowProfiles))";

            command.Parameters.AddWithValue("@Active", workflow.Active);
            // Null strings are stored as empty text rather than NULL.
            command.Parameters.AddWithValue("@Name", workflow.Name ?? "");
            command.Parameters.AddWithValue("@Target", workflow.Target ?? "");
            command.Parameters.AddWithValue("@JsonDefinition", workflow.JsonDefinition ?? "");
            command.Parameters.AddWithValue("@Note", workflow.Note ?? "");
            // Environment.UserName is used only when the caller set null; the property's default
            // of empty text is stored as is.
            command.Parameters.AddWithValue("@LastModifiedUser", workflow.LastModifiedBy ?? Environment.UserName);
            command.Parameters.AddWithValue("@LastModifiedTime", workflow.LastModifiedAt);
            command.Parameters.AddWithValue("@CreatedBy", workflow.CreatedBy ?? Environment.UserName);
            command.Parameters.AddWithValue("@CreatedAt", workflow.CreatedAt);

            await command.ExecuteNonQueryAsync();

            // Get the auto-generated ID
            command.CommandText = "SELECT last_insert_rowid()";
            command.Parameters.Clear();
            // The generated ID is written back into the caller's entity.
            workflow.ID = Convert.ToInt32(await command.ExecuteScalarAsync());

            return (true, "Workflow added successfully.");
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, "DBService", ex.Message, ex.ToString());
            return (false, "Failed to add workflow: " + ex.Message);
        }
    }

    /// <summary>
    /// Conflict-aware save. <paramref name="basedOn"/> is the LastModifiedAt the
    /// caller opened the workflow at: if the stored row differs, nothing is
    /// written and the current row comes back in <see cref="WorkflowSave.Conflict"/>.
    /// Null skips the check — the caller asked for an overwrite.
    /// </summary>
    public async Task<WorkflowSave> UpdateWorkflowAsync(WorkflowEntity workflow, DateTime? basedOn = null)
    {
        if (ReadOnlyReason is string blocked)
        {
            return new WorkflowSave(false, blocked);
        }
        // Checked after the read-only gate, so a member without edit rights sees that reason
        // first.
        if (LockedMessage(workflow.ID) is string held)
        {
            return new WorkflowSave(false, held);
        }

        try
        {
            using SqliteConnection connection = new(_connectionString);
            await connection.OpenAsync();

            using SqliteTransaction transaction = connection.BeginTransaction();

            WorkflowEntity before = await ReadRowAsync(connection, transaction, workflow.ID);
            if (before is null)
            {
                return new WorkflowSave(false, "Workflow not found.");
            }

            // Exact tick equality: if the caller opened the row at one timestamp and someone has
            // saved since, the stored ticks differ and the save stops. A null basedOn skips the
            // check entirely.
            if (basedOn is DateTime since && before.LastModifiedAt.Ticks != since.Ticks)
            {
                // Before and Conflict both carry the current stored row, so the caller can show or
                // merge the other user's version.
                return new WorkflowSave(false,
                    Loc.Format("Workflow_ConflictMessage", before.LastModifiedBy, LocalTime(before.LastModifiedAt)),
                    Before: before,
                    Conflict: before);
            }

            SqliteCommand command = connection.CreateCommand();
            command.Transaction = transaction;

            // SortOrder and the creation columns are left out, so an edit neither moves the row in
            // the list nor changes who created it.
            command.CommandText = @"
                    UPDATE WorkflowProfiles SET 
                        Active = @Active,
                        Name = @Name,
                        Target = @Target,
                        WorkflowDefinition = @JsonDefinition,
                        Note = @Note,
                        LastModifiedUser = @LastModifiedUser,
                        LastModifiedTime = @LastModifiedTime
                    WHERE ID = @ID";

            command.Parameters.AddWithValue("@ID", workflow.ID);
            command.Parameters.AddWithValue("@Active", workflow.Active);
            command.Parameters.AddWithValue("@Name", workflow.Name ?? "");
            command.Parameters.AddWithValue("@Target", workflow.Target ?? "");
            command.Parameters.AddWithValue("@JsonDefinition", workflow.JsonDefinition ?? "");
            command.Parameters.AddWithValue("@Note", workflow.Note ?? "");
            command.Parameters.AddWithValue("@LastModifiedUser", workflow.LastModifiedBy ?? Environment.UserName);
            // The modified time is not stamped here; whatever the caller put in LastModifiedAt
            // becomes the new basis for conflict checks.
            command.Parameters.AddWithValue("@LastModifiedTime", workflow.LastModifiedAt);

            int rowsAffected = await command.ExecuteNonQueryAsync();
            transaction.Commit();

            // Before holds the row as read before the write, for the undo log.
            return rowsAffected > 0
                ? new WorkflowSave(true, "Workflow updated successfully.", Before: before)
                : new WorkflowSave(false, "Workflow not found.");
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, "DBService", ex.Message, ex.ToString());
            return new WorkflowSave(false, "Failed to update workflow: " + ex.Message);
        }
    }

    // The database stores UTC; error text is shown in the user's own time zone.
    public static string LocalTime(DateTime utc) =>
        DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime().ToString("g");

    // Persists the drag-and-drop order of the workflow list; ids are given in list order.
    public async Task<bool> SaveWorkflowOrderAsync(IEnumerable<int> orderedIds)
    {
        // A read-only member gets false with no message; no lock check is made for reordering.
        if (ReadOnlyReason is not null)
        {
            return false;
        }
        try
        {
            using SqliteConnection connection = new(_connectionString);
            await connection.OpenAsync();

            using SqliteTransaction transaction = connection.BeginTransaction();

            SqliteCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = "UPDATE WorkflowProfiles SET SortOrder = @SortOrder WHERE ID = @ID";

            SqliteParameter orderParam = command.Parameters.Add("@SortOrder", SqliteType.Integer);
            SqliteParameter idParam = command.Parameters.Add("@ID", SqliteType.Integer);

            // Positions start at 0 in the order given: ids [9, 3, 7] get SortOrder 0, 1, 2. Ids
            // with no row update nothing, and rows whose ids are not listed keep their old value.
            int position = 0;
            foreach (int id in orderedIds)
            {
                // One prepared command is reused, with only its two parameter values changed for
                // each row.
                orderParam.Value = position++;
                idParam.Value = id;
                await command.ExecuteNonQueryAsync();
            }

            // All positions are committed together; if any update throws, the uncommitted
            // transaction is rolled back and the old order stays.
            transaction.Commit();
            return true;
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, "DBService", ex.Message, ex.ToString());
            return false;
        }
    }

    // Updates only the Active flag.
    //
    // For a member the flag is a device-local fact, not shared data: membership
    // is per machine, so a member editing the database would autostart
    // workflows on OTHER members' machines on the next launch. A member's
    // start/stop is remembered on their own machine instead, which also never
    // changes the modified time, so nobody else sees it.
    public async Task<bool> SetWorkflowActiveAsync(int id, bool active, DateTime modified)
    {
        // No database write on a member machine: the state and the modified time go to the
        // device's run store, and the read methods pass each row's LastModifiedAt to
        // RunStateStore.Get.
        if (DataPaths.IsMember)
        {
            RunStateStore.Set(id, active, modified);
            return true;
        }

        try
        {
            using SqliteConnection connection = new(_connectionString);
            await connection.OpenAsync();

            SqliteCommand command = connection.CreateCommand();
            // Only Active changes; LastModifiedTime is untouched, so starting or stopping a
            // workflow does not trip the conflict check in UpdateWorkflowAsync.
            command.CommandText = "UPDATE WorkflowProfiles SET Active = @Active WHERE ID = @ID";
            command.Parameters.AddWithValue("@ID", id);
            command.Parameters.AddWithValue("@Active", active ? 1 : 0);

            // False when no row has this ID.
            return await command.ExecuteNonQueryAsync() > 0;
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, "DBService", ex.Message, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Uses the same read-only and lock gates as an update, but makes no timestamp conflict check.
    /// </summary>
    public async Task<WorkflowSave> DeleteWorkflowAsync(int ID)
    {
        if (ReadOnlyReason is string blocked)
        {
            return new WorkflowSave(false, blocked);
        }
        if (LockedMessage(ID) is string held)
        {
            return new WorkflowSave(false, held);
        }

        try
        {
            using SqliteConnection connection = new(_connectionString);
            await connection.OpenAsync();

            using SqliteTransaction transaction = connection.BeginTransaction();

            // Capture the row before it's gone, for the undo log.
            WorkflowEntity before = await ReadRowAsync(connection, transaction, ID);

            SqliteCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = "DELETE FROM WorkflowProfiles WHERE ID = @ID";
            command.Parameters.AddWithValue("@ID", ID);

            int rowsAffected = await command.ExecuteNonQueryAsync();
            transaction.Commit();

            // If the row was already gone, before is null and rowsAffected is 0, so this reports
            // not found.
            return rowsAffected > 0
                ? new WorkflowSave(true, "Workflow deleted successfully.", Before: before)
                : new WorkflowSave(false, "Workflow not found.");
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, "DBService", ex.Message, ex.ToString());
            return new WorkflowSave(false, "Failed to delete workflow: " + ex.Message);
        }
    }
}

/// <summary>
/// Result of a write: Success and a user-facing Message, which is either localized text or a fixed
/// English string.
/// </summary>
public sealed record WorkflowSave(
    bool Success,
    string Message,
    // The row as it was before the write — the basis for the undo log.
    WorkflowEntity Before = null,
    // Set when the row changed under the caller: the current (other user's) version.
    WorkflowEntity Conflict = null);

/*
 * Keeps a per-workflow history of runs in a SQLite file, trimmed to the newest KeepPerWorkflow
 * rows for each workflow. Every public method goes through Try, which takes one lock, opens a new
 * connection, creates the folder, table and index on first use, runs the given action, and
 * swallows any exception. LoadAll returns each workflow's runs oldest first, and Add inserts and
 * trims in one command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace CYBEVO.Services;

public sealed record RunRecord(DateTime TimestampUtc, RunOutcome Outcome, double Seconds, string Message);

public static class RunHistory
{
    /// <summary>
    /// Upper bound on stored rows per workflow, applied by the trim step in Add.
    /// </summary>
    public const int KeepPerWorkflow = 10;

    private static readonly string DbFolder = DataPaths.UserDb;
    private static readonly string ConnectionString = "Data Source=" + Path.Combine(DbFolder, "RunHistory.db");
    private static readonly object _lock = new();
    /// <summary>
    /// Set only after the schema command succeeds, so a failed setup is retried on the next call;
    /// read and written only under _lock.
    /// </summary>
    private static bool _initialized;

    public static Dictionary<int, List<RunRecord>> LoadAll()
    {
        var result = new Dictionary<int, List<RunRecord>>();
        Try(con =>
        {
            var cmd = con.CreateCommand();
            // Id autoincrements, so ordering by it gives each list in insertion order, oldest
            // first.
            cmd.CommandText = "SELECT WorkflowId, Timestamp, Outcome, Seconds, Message FROM Runs ORDER BY WorkflowId, Id";
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                var id = r.GetInt32(0);
                if (!result.TryGetValue(id, out var list)) result[id] = list = new List<RunRecord>();
                // Timestamp holds DateTime ticks as written by Add; the kind is restored as Utc
                // because ticks alone do not carry it.
                list.Add(new RunRecord(new DateTime(r.GetInt64(1), DateTimeKind.Utc), (RunOutcome)r.GetInt32(2), r.GetDouble(3), r.GetString(4)));
            }
        });
        // If reading fails partway, Try swallows the error and the rows read so far are returned,
        // possibly none.
        return result;
    }

    public static void Add(int workflowId, RunRecord run)
    {
        Try(con =>
        {
            var cmd = con.CreateCommand();
            // Keeps the ten highest Ids for the workflow; an eleventh insert deletes that
            // workflow's oldest row.
            cmd.CommandText = """
                INSERT INTO Runs (WorkflowId, Timestamp, Outcome, Seconds, Message) VALUES ($id, $ts, $outcome, $seconds, $message);
                DELETE FROM Runs WHERE WorkflowId = $id AND Id NOT IN
                    (SELECT Id FROM Runs WHERE WorkflowId = $id ORDER BY Id DESC LIMIT $keep);
                """;
            cmd.Parameters.AddWithValue("$id", workflowId);
            cmd.Parameters.AddWithValue("$ts", run.TimestampUtc.Ticks);
            cmd.Parameters.AddWithValue("$outcome", (int)run.Outcome);
            cmd.Parameters.AddWithValue("$seconds", run.Seconds);
            // Message is NOT NULL in the schema, so null is stored as empty.
            cmd.Parameters.AddWithValue("$message", run.Message ?? "");
            cmd.Parameters.AddWithValue("$keep", KeepPerWorkflow);
            cmd.ExecuteNonQuery();
        });
    }

    public static void Delete(int workflowId) => Try(con =>
    {
        var cmd = con.CreateCommand();
        cmd.CommandText = "DELETE FROM Runs WHERE WorkflowId = $id";
        cmd.Parameters.AddWithValue("$id", workflowId);
        cmd.ExecuteNonQuery();
    });

    public static void Clear() => Try(con =>
    {
        var cmd = con.CreateCommand();
        cmd.CommandText = "DELETE FROM Runs";
        cmd.ExecuteNonQuery();
    });

    private static void Try(Action<SqliteConnection> action)
    {
        try
        {
            lock (_lock)
            {
                using var con = new SqliteConnection(ConnectionString);
                if (!_initialized) Directory.CreateDirectory(DbFolder);
                con.Open();
                if (!_initialized)
                {
                    var init = con.CreateCommand();
                    init.CommandText = """
                        CREATE TABLE IF NOT EXISTS Runs (
                            Id         INTEGER PRIMARY KEY AUTOINCREMENT,
                            WorkflowId INTEGER NOT NULL,
                            Timestamp  INTEGER NOT NULL,
                            Outcome    INTEGER NOT NULL,
                            Seconds    REAL    NOT NULL,
                            Message    TEXT    NOT NULL);
                        CREATE INDEX IF NOT EXISTS IX_Runs_WorkflowId ON Runs(WorkflowId, Id);
                        """;
                    init.ExecuteNonQuery();
                    _initialized = true;
                }
                // Runs while still holding the lock, so all database work is serialized across
                // threads.
                action(con);
            }
        }
        catch { /* persistence failures must never affect the app itself */ }
    }
}

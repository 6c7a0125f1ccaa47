using System.IO;
using System.Security.Principal;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace CYBEVO.Services;

/// <summary>
/// Who is editing which workflow — shared by everyone, keyed by workflow id.
///
/// A file would do: the workflows already live on the same folder, and an extra file next to
/// them is nothing. But whether a path is reachable without asking is exactly what this app
/// cannot take for granted, and a workflow that is never saved is a workflow that is never
/// finished. SQLite keeps the behaviour identical whether the folder is local, synced or a network
/// share.
///
/// What this protects against is the silent kind of data loss: two people open the same workflow,
/// each saves, and one of them quietly wins. A lock never stops anybody — it tells the second one
/// what is happening in time for them to do anything about it, and goes away by itself when its
/// owner does.
/// </summary>
public static class WorkflowLocks
{
    /// <summary>How often a held lock says it is still here.</summary>
    public static readonly TimeSpan HeartbeatEvery = TimeSpan.FromSeconds(15);

    /// <summary>
    /// How long a lock may stay silent before it is taken as gone. Long enough that a briefly
    /// frozen machine is not robbed of its lock the moment it wakes up.
    /// </summary>
    public static readonly TimeSpan StaleAfter = TimeSpan.FromSeconds(60);

    // Environment.UserName is not enough on its own: two PCs can legitimately be logged in with
    // the same account name. The well-known identifier is what is unique per account.
    internal static readonly string Sid = WindowsIdentity.GetCurrent().User?.Value
                                          ?? Environment.UserName;

    private static string FilePath => Path.Combine(DataPaths.Db, "WorkflowLocks.db");

    /// <summary>Locks are short and local; a busy writer should queue rather than fail.</summary>
    private static SqliteConnection Open()
    {
        // Pooling off so every call gets its own connection and file handle, which closes when
        // disposed; Default Timeout=5 makes a writer wait up to five seconds on a busy file before
        // the call fails and Try swallows it.
        var con = new SqliteConnection($"Data Source={FilePath};Pooling=False;Default Timeout=5");
        con.Open();

        // Created on the way in, like everything else in this project, so an upgrade needs nothing.
        if (!_ready)
        {
            var cmd = con.CreateCommand();
            cmd.CommandText = @"
                    CREATE TABLE IF NOT EXISTS Locks (
                        WorkflowId INTEGER PRIMARY KEY,
                        Sid        TEXT    NOT NULL,
                        Machine    TEXT    NOT NULL,
                        Pid        INTEGER NOT NULL,
                        User       TEXT    NOT NULL,
                        Since      INTEGER NOT NULL,
                        Heartbeat  INTEGER NOT NULL)";
            cmd.ExecuteNonQuery();
            _ready = true;
        }

        return con;
    }

    private static bool _ready;

    /// <summary>
    /// Workflow ids this run holds and must keep beating for; every access is under lock (Held)
    /// because the timer thread reads it while the UI adds and removes.
    /// </summary>
    private static readonly HashSet<int> Held = [];
    private static Timer? _heartbeat;

    /// <summary>Call once at startup, so a crash does not leave the lock to die by itself.</summary>
    public static void Start()
    {
        // A previous run of this app that crashed would otherwise keep its workflows held for a while.
        Try(() =>
        {
            using var con = Open();
            var cmd = con.CreateCommand();
            // Clears rows left by any earlier run of this account on this machine, whatever its
            // Pid, including rows this process already wrote; Start belongs before the first
            // TryAcquire.
            cmd.CommandText = "DELETE FROM Locks WHERE Sid = $sid COLLATE NOCASE "
                              + "AND Machine = $machine COLLATE NOCASE";
            cmd.Parameters.AddWithValue("$sid", Sid);
            cmd.Parameters.AddWithValue("$machine", Environment.MachineName);
            cmd.ExecuteNonQuery();
        });

        // ??= makes a second Start harmless: only one timer ever beats. The first beat comes after
        // one interval, not at once.
        _heartbeat ??= new Timer(_ => Beat(), null, HeartbeatEvery, HeartbeatEvery);
    }

    /// <summary>
    /// Takes the lock on a workflow, or says who already has it.
    /// Returns null on success; otherwise the lock that refused — its holder is in it.
    /// </summary>
    public static WorkflowLock? TryAcquire(int workflowId)
    {
        WorkflowLock? held = null;

        Try(() =>
        {
            using var con = Open();
            // Checked and taken in one go, or two people could both "win".
            using var tx = con.BeginTransaction();

            var existing = Read(con, tx, workflowId);
            // A row that is ours, or has been silent longer than StaleAfter, is taken over; only a
            // live lock of another run refuses.
            if (existing is not null && !existing.IsMine && !IsStale(existing))
            {
                held = existing;
                return;
            }

            var cmd = con.CreateCommand();
            cmd.Transaction = tx;
            cmd.CommandText = @"INSERT OR REPLACE INTO Locks (WorkflowId, Sid, Machine, Pid, User, Since, Heartbeat)
                                    VALUES ($id, $sid, $machine, $pid, $user, $since, $now)";
            // Times are stored as UTC ticks, so comparing them across machines relies on their
            // clocks agreeing within StaleAfter.
            var now = DateTime.UtcNow.Ticks;
            cmd.Parameters.AddWithValue("$id", workflowId);
            cmd.Parameters.AddWithValue("$sid", Sid);
            cmd.Parameters.AddWithValue("$machine", Environment.MachineName);
            cmd.Parameters.AddWithValue("$pid", Environment.ProcessId);
            cmd.Parameters.AddWithValue("$user", LogEntry.CurrentUser);
            // Keep the original "since" when it is ours already — this is a refresh, not a take.
            cmd.Parameters.AddWithValue("$since", existing?.IsMine == true ? existing.SinceUtc.Ticks : now);
            cmd.Parameters.AddWithValue("$now", now);
            cmd.ExecuteNonQuery();

            tx.Commit();
            // Added only after the commit, so the heartbeat never refreshes a lock that was never
            // written; if Try swallowed a failure, nothing is added and null is still returned,
            // reading as success.
            lock (Held) Held.Add(workflowId);
        });

        return held;
    }

    /// <summary>Lets a lock go — when its workflow is closed, or the app shuts down.</summary>
    public static void Release(int workflowId)
    {
        // Removed from Held first, so a beat that runs mid-release cannot re-insert the row once
        // it is deleted.
        lock (Held) Held.Remove(workflowId);

        Try(() =>
        {
            using var con = Open();
            var cmd = con.CreateCommand();
            cmd.CommandText = "DELETE FROM Locks WHERE WorkflowId = $id "
                              + "AND Sid = $sid COLLATE NOCASE "
                              + "AND Machine = $machine COLLATE NOCASE AND Pid = $pid";
            cmd.Parameters.AddWithValue("$id", workflowId);
            AddMe(cmd);
            cmd.ExecuteNonQuery();
        });
    }

    /// <summary>Everything this run holds, at once — the app is closing and goes with itself.</summary>
    public static void ReleaseAll()
    {
        // Cleared before the delete for the same reason as in Release: no beat can bring a row
        // back afterwards.
        lock (Held) Held.Clear();

        Try(() =>
        {
            using var con = Open();
            var cmd = con.CreateCommand();
            cmd.CommandText = "DELETE FROM Locks WHERE Sid = $sid COLLATE NOCASE "
                              + "AND Machine = $machine COLLATE NOCASE AND Pid = $pid";
            AddMe(cmd);
            cmd.ExecuteNonQuery();
        });
    }

    /// <summary>Who else has this workflow open, or null when nobody else does.</summary>
    public static WorkflowLock? HeldByOther(int workflowId)
    {
        WorkflowLock? result = null;

        Try(() =>
        {
            using var con = Open();
            var lck = Read(con, null, workflowId);
            if (lck is not null && !lck.IsMine && !IsStale(lck))
            {
                result = lck;
            }
        });

        return result;
    }

    /// <summary>
    /// Everything currently held, keyed by workflow id, excluding this run — for the tree.
    /// </summary>
    public static Dictionary<int, WorkflowLock> HeldByOthers()
    {
        var all = new Dictionary<int, WorkflowLock>();

        Try(() =>
        {
            using var con = Open();
            var cmd = con.CreateCommand();
            cmd.CommandText = "SELECT WorkflowId, Sid, Machine, Pid, User, Since, Heartbeat FROM Locks";
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                var lck = Read(r);
                if (!lck.IsMine && !IsStale(lck)) all[lck.WorkflowId] = lck;
            }
        });

        return all;
    }

    private static void Beat()
    {
        int[] ids;
        lock (Held) ids = Held.ToArray();
        // Nothing held means no connection is opened at all, so an idle app never touches the
        // shared file.
        if (ids.Length == 0) return;

        Try(() =>
        {
            using var con = Open();
            using var tx = con.BeginTransaction();
            var cmd = con.CreateCommand();
            cmd.Transaction = tx;
            // Insert restores a row that someone deleted or that was never written; ON CONFLICT
            // only touches the heartbeat when the row is still ours, so a lock another run took
            // over stays theirs.
            cmd.CommandText = @"
                    INSERT INTO Locks (WorkflowId, Sid, Machine, Pid, User, Since, Heartbeat)
                    VALUES ($id, $sid, $machine, $pid, $user, $now, $now)
                    ON CONFLICT(WorkflowId) DO UPDATE SET Heartbeat = $now
                    WHERE Sid = $sid COLLATE NOCASE AND Machine = $machine COLLATE NOCASE AND Pid = $pid";
            AddMe(cmd);
            cmd.Parameters.AddWithValue("$user", LogEntry.CurrentUser);
            cmd.Parameters.AddWithValue("$now", DateTime.UtcNow.Ticks);
            // One prepared command for all ids, with only $id changing, inside one transaction so
            // the file is locked once per beat.
            var idParam = cmd.Parameters.Add("$id", SqliteType.Integer);
            foreach (var id in ids)
            {
                idParam.Value = id;
                cmd.ExecuteNonQuery();
            }
            tx.Commit();
        });
    }

    private static WorkflowLock? Read(SqliteConnection con, SqliteTransaction? tx, int workflowId)
    {
        var cmd = con.CreateCommand();
        cmd.Transaction = tx;
        cmd.CommandText = "SELECT WorkflowId, Sid, Machine, Pid, User, Since, Heartbeat "
                          + "FROM Locks WHERE WorkflowId = $id";
        cmd.Parameters.AddWithValue("$id", workflowId);
        using var r = cmd.ExecuteReader();
        return r.Read() ? Read(r) : null;
    }

    private static WorkflowLock Read(SqliteDataReader r) => new(
        r.GetInt32(0),
        r.GetString(1),
        r.GetString(2),
        r.GetInt32(3),
        r.GetString(4),
        new DateTime(r.GetInt64(5), DateTimeKind.Utc),
        new DateTime(r.GetInt64(6), DateTimeKind.Utc));

    /// <summary>
    /// With beats every 15 s and staleness at 60 s, about three missed beats in a row pass before a
    /// lock is taken as gone.
    /// </summary>
    private static bool IsStale(WorkflowLock l) => DateTime.UtcNow - l.HeartbeatUtc > StaleAfter;

    private static void AddMe(SqliteCommand cmd)
    {
        cmd.Parameters.AddWithValue("$sid", Sid);
        cmd.Parameters.AddWithValue("$machine", Environment.MachineName);
        cmd.Parameters.AddWithValue("$pid", Environment.ProcessId);
    }

    // Locking is never allowed to take the work down with it: a folder that cannot be reached at
    // this moment is no reason to refuse to save.
    private static void Try(Action action)
    {
        // Every failure is swallowed: reads then return null or an empty dictionary, which callers
        // see as "nobody holds it".
        try { action(); }
        catch (Exception) { }
    }
}

/// <summary>One workflow held open by one run of the app.</summary>
public sealed record WorkflowLock(
    int WorkflowId,
    string Sid,
    string Machine,
    int Pid,
    string User,
    DateTime SinceUtc,
    DateTime HeartbeatUtc)
{
    /// <summary>Held by this very run — same account, same machine, same process.</summary>
    public bool IsMine =>
        string.Equals(Sid, WorkflowLocks.Sid, StringComparison.OrdinalIgnoreCase)
        && string.Equals(Machine, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
        && Pid == Environment.ProcessId;
}

using System.IO;
using System.Security.Principal;
using System.Threading.Channels;
using Microsoft.Data.Sqlite;

namespace CYBEVO.Services;

/// <summary>
/// Writes log entries to a database of its own.
/// One database per user (Logs/&lt;user SID&gt;.db) so the users logging into a
/// network folder don't lock each others database. Every user reads all
/// databases and merges them.
/// </summary>
public sealed class LogStore
{
    private static readonly string LogsFolder = Path.Combine(DataPaths.Db, "Logs");

    /// <summary>The legacy single database. Its entries of this user are
    /// copied as the start of a new own database.</summary>
    private static readonly string LegacyPath = Path.Combine(DataPaths.Db, "Logs.db");
    /// <summary>Own database. The user's SID as name, so the UAC
    /// elevation keeps using the same database.</summary>
    private static readonly string OwnPath = Path.Combine(LogsFolder,
        (WindowsIdentity.GetCurrent().User?.Value ?? Environment.UserName) + ".db");
    private static readonly TimeSpan PruneInterval = TimeSpan.FromHours(1);
    // How fast Logs Viewer picks up the entries of the other users.
    private static readonly TimeSpan OtherUsersInterval = TimeSpan.FromSeconds(2);
    // How long a failed write waits before retrying.
    private static readonly TimeSpan WriteRetryDelay = TimeSpan.FromSeconds(2);
    // While the database can't be written, at most this many unwritten entries
    // are kept for the next try; the oldest are dropped.
    private const int MaxPending = 10_000;
    // How often the database is cut down, and the lowest the size limit can
    // trim it to.
    private const int PruneEveryInserts = 5000;
    private const int MinMaxEntries = 1000;

    public static string FilePath => OwnPath;

    private readonly Channel<LogEntry> _queue = Channel.CreateUnbounded<LogEntry>(
        new UnboundedChannelOptions { SingleReader = true });
    private readonly Task _writer;
    private DateTime _lastPruneUtc = DateTime.UtcNow;
    private int _insertsSincePrune;
    private string? _writeError;
    public event Action<string?>? WriteStateChanged;

    // How far Logs Viewer has got with every file, as (last row, deletion count of the file).
    private readonly Dictionary<string, (long Last, long Deleted)> _seen =
        new(StringComparer.OrdinalIgnoreCase);

    // Pooling is off for a database on a network share.
    private static readonly string OwnConnection =
        DataPaths.IsOnNetwork(OwnPath)
            ? $"Data Source={OwnPath};Pooling=False"
            : $"Data Source={OwnPath}";

    public LogStore()
    {
        Try(() =>
        {
            Directory.CreateDirectory(LogsFolder);
            // The check comes before opening, because opening creates the file.
            bool firstRun = !File.Exists(OwnPath);
            using (SqliteConnection con = OpenOwn())
            {
                // DELETE journaling keeps all state in the one file, which readers on a network
                // share rely on, as WAL shared memory doesn't work across machines.
                Exec(con, "PRAGMA journal_mode = DELETE");
                Exec(con, """
                    CREATE TABLE IF NOT EXISTS Logs (
                        Id        INTEGER PRIMARY KEY AUTOINCREMENT,
                        Timestamp INTEGER NOT NULL,
                        Level     TEXT    NOT NULL,
                        Source    TEXT,
                        Title     TEXT,
                        Message   TEXT,
                        User      TEXT    NOT NULL DEFAULT '');
                    CREATE INDEX IF NOT EXISTS IX_Logs_Timestamp ON Logs(Timestamp);
                    """);
                // Copying only when the file was just created keeps the legacy entries from being
                // copied again on each start.
                if (firstRun)
                    MigrateLegacy(con);
            }
        });
        // The write loop starts even when setup failed; its writes then fail and report through
        // WriteStateChanged.
        _writer = Task.Run(WriteLoopAsync);
    }

    /// <summary>The entries of this user from the old single database, so
    /// nothing logged before is lost. Once, when the user's own
    /// database is created.</summary>
    private static void MigrateLegacy(SqliteConnection own)
    {
        if (!File.Exists(LegacyPath)) return;

        try
        {
            // The old single shared database, read.
            using var old = new SqliteConnection(
                $"Data Source={LegacyPath};Mode=ReadOnly;Pooling=False;Default Timeout=5");
            old.Open();
            // Outside a shared setup, entries with no user are taken as well.
            SqliteCommand oldCommand = old.CreateCommand();
            // In a shared setup an entry with no user can't be told apart between users, so it's
            // left behind.
            oldCommand.CommandText = DataPaths.IsMember
                ? "SELECT Timestamp, Level, Source, Title, Message, User FROM Logs WHERE User = $me COLLATE NOCASE ORDER BY Id"
                : "SELECT Timestamp, Level, Source, Title, Message, User FROM Logs WHERE User = $me COLLATE NOCASE OR User = '' ORDER BY Id";
            oldCommand.Parameters.AddWithValue("$me", LogEntry.CurrentUser);
            var migrated = new List<LogEntry>();
            using (var reader = oldCommand.ExecuteReader())
            {
                while (reader.Read()) migrated.Add(Read(reader));
            }

            // The copied rows go in as one transaction, so a failed copy leaves the new database
            // empty rather than half filled.
            Insert(own, migrated);
            StartupLog.Note($"Log database: copied {migrated.Count} entries of this user from {LegacyPath}");
        }
        catch (Exception ex)
        {
            StartupLog.Note($"Log database: could not copy the entries from {LegacyPath} ({ex.Message})");
        }
    }

    public void Add(LogEntry entry)
    {
        // No entries at all when they won't be kept, so nothing builds up
        // for the cleanup to remove.
        if (AppSettings.Current.LogRetentionDays > 0)
            _queue.Writer.TryWrite(entry);
    }

    /// <summary>The most recent entries, newest first.</summary>
    public List<LogEntry> LoadRecent(int max, Func<LogEntry, bool> filter) =>
        Load(max, filter) ?? new List<LogEntry>();

    /// <summary>Null when the user's own database can't be read, so the
    /// viewer doesn't draw the view once from the empty file and once again
    /// from its own.</summary>
    private List<LogEntry>? Load(int max, Func<LogEntry, bool> filter)
    {
        var all = new List<LogEntry>();
        bool ownRead = false;
        foreach (string file in Files())
        {
            Try(() =>
            {
                using SqliteConnection con = OpenRead(file);
                // The high-water mark first, so what's read next comes after it,
                // and the deletion count, so a later delete can't go unnoticed.
                var (last, deleted) = ReadState(con);
                all.AddRange(Scan(con, max, filter, last));
                // Noting the file here makes WatchOtherUsers compare against exactly what this
                // view shows.
                lock (_seen) _seen[file] = (last, deleted);
                ownRead |= IsOwn(file);
            });
        }
        // Entries of other users are dropped when the own file failed, since the caller gets null
        // and keeps its current view.
        return ownRead ? Newest(all, max) : null;
    }

    /// <summary>Scans a whole database for the entries matching the filter,
    /// newest first, for a search.</summary>
    public List<LogEntry> Search(int max, Func<LogEntry, bool> filter)
    {
        var all = new List<LogEntry>();
        foreach (string file in Files())
        {
            Try(() =>
            {
                using SqliteConnection con = OpenRead(file);
                all.AddRange(Scan(con, max, filter, long.MaxValue));
            });
        }
        return Newest(all, max);
    }

    /// <summary>Entries from the users within a time range, the limit applied
    /// to each database so one busy user's entries don't squeeze out the
    /// others'.</summary>
    public List<LogEntry> LoadRange(DateTime fromUtc, DateTime toUtc, int max, Func<LogEntry, bool> filter)
    {
        var all = new List<LogEntry>();
        foreach (string file in Files())
        {
            Try(() =>
            {
                using SqliteConnection con = OpenRead(file);
                SqliteCommand command = con.CreateCommand();
                command.CommandText = """
                    SELECT Timestamp, Level, Source, Title, Message, User FROM Logs
                    WHERE Timestamp >= $from AND Timestamp < $to
                    ORDER BY Timestamp DESC, Id DESC
                    """;
                command.Parameters.AddWithValue("$from", fromUtc.Ticks);
                command.Parameters.AddWithValue("$to", toUtc.Ticks);
                int taken = 0;
                using var reader = command.ExecuteReader();
                // The limit counts only matching rows, per file, so a busy user's entries can't
                // fill the result alone.
                while (taken < max && reader.Read())
                {
                    LogEntry entry = Read(reader);
                    if (!filter(entry)) continue;
                    all.Add(entry);
                    taken++;
                }
            });
        }
        return Newest(all, max);
    }

    private static List<LogEntry> Newest(List<LogEntry> all, int max) =>
        all.OrderByDescending(e => e.Timestamp).Take(max).ToList();

    /// <summary>A database's entries, newest first, up to and including
    /// the row noted earlier, so the rows written since aren't read here; in a
    /// later event.</summary>
    private static List<LogEntry> Scan(SqliteConnection con, int max, Func<LogEntry, bool> filter, long upToId)
    {
        List<LogEntry> list = new List<LogEntry>();
        SqliteCommand command = con.CreateCommand();
        command.CommandText = "SELECT Timestamp, Level, Source, Title, Message, User FROM Logs WHERE Id <= $last ORDER BY Timestamp DESC, Id DESC";
        command.Parameters.AddWithValue("$last", upToId);
        using var reader = command.ExecuteReader();
        // Scan reads at most max matching rows per file; Newest then cuts the merged list back to
        // max.
        while (list.Count < max && reader.Read())
        {
            LogEntry entry = Read(reader);
            if (filter(entry)) list.Add(entry);
        }
        return list;
    }

    /// <summary>Keeps the viewer up to date with the logs of the other users
    /// too, since each writes its own database: those now in a database the
    /// viewer has not seen yet come to <paramref name="onNew"/> and everything
    /// visible is handed over to <paramref name="onReload"/>, when a row has
    /// been deleted earlier - from Clear, for instance.</summary>
    public void WatchOtherUsers(int max, Func<LogEntry, bool> filter, Action<List<LogEntry>> onNew, Action<List<LogEntry>> onReload)
    {
        _ = Task.Run(async () =>
        {
            using var timer = new PeriodicTimer(OtherUsersInterval);
            while (await timer.WaitForNextTickAsync())
            {
                bool deleted = false;
                var entries = new List<LogEntry>();
                List<string> files = Files();
                // A database that's gone - a user deleted - is news too.
                lock (_seen) deleted = _seen.Keys.Any(k => !files.Contains(k, StringComparer.OrdinalIgnoreCase));

                foreach (string file in files)
                {
                    // Once a reload is due, reading further files is wasted since Load reads them
                    // all.
                    if (deleted) break; // the view is reloaded whole anyway
                    Try(() =>
                        {
                            using SqliteConnection con = OpenRead(file);
                            var (last, deletes) = ReadState(con);

                            (long Last, long Deleted) old;
                            // A file seen for the first time takes its current deletion count as
                            // the baseline, so a new user's database brings in its rows as new
                            // entries rather than forcing a reload.
                            lock (_seen) if (!_seen.TryGetValue(file, out old)) old = (0, deletes);

                            // A deletion count that no longer matches - from a Clear,
                            // or a prune - forces a full reload: a deleted entry
                            // would otherwise keep showing.
                            if (deletes != old.Deleted)
                            {
                                // Returning skips updating _seen, so Load records this file's new
                                // state during the reload.
                                deleted = true;
                                return;
                            }

                            // The own database's new entries already come from the
                            // in-memory queue: reading them back would show them
                            // twice.
                            if (!IsOwn(file) && last > old.Last)
                                entries.AddRange(ReadNew(con, old.Last, last, max));

                            lock (_seen) _seen[file] = (last, deletes);
                        });
                }

                // When the own database can't be read, Load returns null and nothing is reloaded;
                // deleted stays unhandled until a later tick succeeds, so a failed read never
                // replaces the view with a partial one.
                if (deleted && Load(max, filter) is { } view)
                {
                    lock (_seen)
                        foreach (string gone in _seen.Keys.Where(k => !files.Contains(k, StringComparer.OrdinalIgnoreCase)).ToList())
                            _seen.Remove(gone);
                    Try(() => onReload(view));
                }
                else if (entries.Count > 0)
                    Try(() => onNew(entries.OrderBy(e => e.Timestamp).TakeLast(max).ToList()));
            }
        });
    }

    /// <summary>The highest row, and a value that changes whenever a row is
    /// deleted. user_version is set in every deletion: a value small enough to
    /// stay within an int.</summary>
    private static (long Last, long Deleted) ReadState(SqliteConnection con)
    {
        SqliteCommand command = con.CreateCommand();
        command.CommandText = "SELECT (SELECT IFNULL(MAX(Id), 0) FROM Logs), (SELECT user_version FROM pragma_user_version)";
        using SqliteDataReader reader = command.ExecuteReader();
        reader.Read();
        // IFNULL makes an empty table report 0, the same as a file never seen.
        return (reader.GetInt64(0), reader.GetInt64(1));
    }

    /// <summary>The rows written after "from", up to "to", newest first.</summary>
    private static List<LogEntry> ReadNew(SqliteConnection con, long from, long to, int max)
    {
        List<LogEntry> list = new List<LogEntry>();
        SqliteCommand command = con.CreateCommand();
        command.CommandText = """
            SELECT Timestamp, Level, Source, Title, Message, User FROM Logs
            WHERE Id > $from AND Id <= $to
            ORDER BY Id DESC
            LIMIT $max
            """;
        command.Parameters.AddWithValue("$from", from);
        command.Parameters.AddWithValue("$to", to);
        command.Parameters.AddWithValue("$max", max);
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read()) list.Add(Read(reader));
        return list;
    }

    private static LogEntry Read(SqliteDataReader reader)
    {
        // The level by name; a level text this version doesn't know reads
        // as Unknown.
        LogLevel level = Enum.TryParse(reader.GetString(1), out LogLevel parsed) ? parsed : LogLevel.Unknown;
        return LogEntry.Create(
            new DateTime(reader.GetInt64(0), DateTimeKind.Utc),
            level,
            reader.GetString(2),
            reader.GetString(3),
            reader.GetString(4),
            reader.GetString(5));
    }

    /// <summary>Removes old entries and trims the database down to its size
    /// limit. Called once in a while while running, so the database doesn't
    /// grow endlessly.</summary>
    public void Prune(int retentionDays)
    {
        // The counters reset even when the delete fails, so a locked database isn't retried on
        // every batch.
        _lastPruneUtc = DateTime.UtcNow;
        _insertsSincePrune = 0;
        // A negative retention counts as zero, so the cutoff never lies in the future.
        long cutoff = DateTime.UtcNow.AddDays(-Math.Max(0, retentionDays)).Ticks;
        // The size limit from the settings, no lower than MinMaxEntries.
        // Entries of the Change level aren't cut by it.
        int maxEntries = Math.Max(MinMaxEntries, AppSettings.Current.LogMaxEntries);
        Try(() =>
        {
            using SqliteConnection con = OpenOwn();
            SqliteCommand command = con.CreateCommand();
            command.CommandText = """
                DELETE FROM Logs WHERE Timestamp < $cutoff;
                DELETE FROM Logs WHERE Id <= (SELECT Id FROM Logs ORDER BY Id DESC LIMIT 1 OFFSET $max) AND Level <> 'Change';
                """;
            command.Parameters.AddWithValue("$cutoff", cutoff);
            command.Parameters.AddWithValue("$max", maxEntries);
            // Prune deletes rows without touching user_version, so other users' watchers only see
            // its effect through their own row marks.
            command.ExecuteNonQuery();
        });
    }

    /// <summary>Deletes every entry, then frees the space. Returns the
    /// users whose entries couldn't be deleted.</summary>
    public List<string> Clear() => Delete([], null, null, null, null);

    /// <summary>
    /// Deletes the entries of the given workflows, user, time range and level.
    /// Returns the users whose entries couldn't be deleted.
    /// </summary>
    public List<string> Delete(IReadOnlyCollection<string> workflowNames, string? user, DateTime? fromUtc = null, DateTime? toUtc = null, LogLevel? level = null)
    {
        List<string> failed = new List<string>();

        // A workflow name matches its own entries and those of its parts.
        List<string> filters = new List<string>();
        // For a name of "Import", both "Import" and "Import.Step" match, but "Importer" doesn't,
        // because of the added dot.
        if (workflowNames.Count > 0) filters.Add("(Source = $n OR substr(Source, 1, length($n) + 1) = $n || '.')");
        if (user != null) filters.Add("User = $u COLLATE NOCASE");
        if (fromUtc is not null) filters.Add("Timestamp >= $from");
        if (toUtc is not null) filters.Add("Timestamp < $to");
        if (level is not null) filters.Add("Level = $level");

        // One command, run once for each name.
        string sql = "DELETE FROM Logs" + (filters.Count > 0 ? " WHERE " + string.Join(" AND ", filters) : "");

        // The signed-in user's entries are only in their own database.
        bool ownEntriesOnly = user != null && string.Equals(user, LogEntry.CurrentUser, StringComparison.OrdinalIgnoreCase);
        foreach (string file in Files())
        {
            // Deleting only the signed-in user's entries never opens the other users' files, which
            // might be locked or read-only for this user.
            if (ownEntriesOnly && !IsOwn(file)) continue;
            try
            {
                // Other users' files are opened read-write with a timeout and no pooling, so a
                // locked file fails after a few seconds and is reported by user.
                SqliteConnection con = IsOwn(file) ? OpenOwn() : OpenWrite(file);
                using (con)
                {
                    using (SqliteTransaction transaction = con.BeginTransaction())
                    {
                        SqliteCommand command = con.CreateCommand();
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("$u", user ?? "");
                        // Parameters unused by the built SQL are still bound; SQLite ignores
                        // unreferenced ones.
                        command.Parameters.AddWithValue("$from", fromUtc?.Ticks ?? 0L);
                        command.Parameters.AddWithValue("$to", toUtc?.Ticks ?? 0L);
                        command.Parameters.AddWithValue("$level", level?.ToString() ?? "");
                        SqliteParameter name = command.Parameters.Add("$n", SqliteType.Text);
                        // With no workflow names the command runs once with an empty name, which
                        // the SQL ignores because the Source filter is left out.
                        foreach (string workflowName in workflowNames.Count > 0 ? workflowNames : [""])
                        {
                            name.Value = workflowName;
                            command.ExecuteNonQuery();
                        }

                        // A new deletion count, so the watching views of every
                        // user reload.
                        long deleted = CountDeletion(con);
                        transaction.Commit();
                        // The row mark is kept and only the deletion count is updated, so this
                        // user's own watcher doesn't take its own delete for someone else's and
                        // reload a second time.
                        lock (_seen) _seen[file] = (_seen.TryGetValue(file, out var old) ? old.Last : 0, deleted);
                    }

                    // A whole delete frees the pages, otherwise the file only grows
                    // further until it's compacted on its own.
                    if (IsOwn(file) && filters.Count == 0) Try(() => Exec(con, "VACUUM"));
                }
            }
            catch (Exception)
            {
                failed.Add(UserOf(file));
            }
        }

        return failed;
    }

    /// <summary>A deleted row always changes it: a database's row count doesn't
    /// when the cleanup adds one in its place.</summary>
    private static long CountDeletion(SqliteConnection con)
    {
        SqliteCommand command = con.CreateCommand();
        command.CommandText = "PRAGMA user_version";
        // user_version is a 32-bit value in SQLite, so the count wraps below int.MaxValue; a
        // wrapped value still differs from the one before, which is all the watchers compare.
        long next = ((long)command.ExecuteScalar()! + 1) % int.MaxValue;
        command.CommandText = $"PRAGMA user_version = {next}";
        command.ExecuteNonQuery();
        return next;
    }

    /// <summary>How many entries and how big all the logging databases are.</summary>
    public (long Entries, long Bytes) GetStats()
    {
        long entries = 0, bytes = 0;
        foreach (string file in Files())
        {
            Try(() =>
            {
                bytes += new FileInfo(file).Length;
                using SqliteConnection con = OpenRead(file);
                SqliteCommand command = con.CreateCommand();
                command.CommandText = "SELECT COUNT(*) FROM Logs";
                entries += (long)command.ExecuteScalar()!;
            });
        }
        return (entries, bytes);
    }

    /// <summary>Writes the waiting entries, waiting at most the given time.</summary>
    public void Flush(TimeSpan timeout)
    {
        // Completing the channel ends the write loop after it drains; entries added later are
        // refused by TryWrite.
        _queue.Writer.TryComplete();
        Try(() => _writer.Wait(timeout));
    }

    private async Task WriteLoopAsync()
    {
        var batch = new List<LogEntry>();
        // WaitToReadAsync returns false only after completion and an empty channel, which leads to
        // the last try below.
        while ((batch.Count > 0 && !_queue.Reader.Completion.IsCompleted) || await _queue.Reader.WaitToReadAsync())
        {
            while (_queue.Reader.TryRead(out LogEntry? entry)) batch.Add(entry);

            string? error = null;
            try { using var con = OpenOwn(); Insert(con, batch); }
            catch (Exception ex) { error = ex.Message; }

            // The event fires only on a change between writing and failing, not on each differing
            // error text, so a listener sees one notice per outage and one on recovery.
            if (error != _writeError && (error is null || _writeError is null))
                Try(() => WriteStateChanged?.Invoke(error));
            _writeError = error;

            if (error != null)
            {
                // The oldest entries are dropped to keep at most MaxPending; with 12,000 waiting,
                // the first 2,000 go.
                if (batch.Count > MaxPending) batch.RemoveRange(0, batch.Count - MaxPending);
                await Task.Delay(WriteRetryDelay);
                // The batch is kept, and entries that arrived meanwhile are added on the next
                // pass, so order stays by arrival.
                continue;
            }

            _insertsSincePrune += batch.Count;
            batch.Clear();
            // Prune runs on this writer's thread, between inserts, so it never competes with the
            // own writes.
            if (_insertsSincePrune >= PruneEveryInserts || DateTime.UtcNow - _lastPruneUtc > PruneInterval)
                Prune(AppSettings.Current.LogRetentionDays);
        }

        // The channel was completed: one last try for what couldn't be
        // written yet.
        if (batch.Count > 0)
            Try(() => { using var con = OpenOwn(); Insert(con, batch); });
    }

    private static void Insert(SqliteConnection con, List<LogEntry> batch)
    {
        using SqliteTransaction transaction = con.BeginTransaction();
        SqliteCommand command = con.CreateCommand();
        command.CommandText = "INSERT INTO Logs (Timestamp, Level, Source, Title, Message, User) VALUES ($ts, $level, $source, $title, $message, $user)";
        SqliteParameter ts = command.Parameters.Add("$ts", SqliteType.Integer);
        SqliteParameter level = command.Parameters.Add("$level", SqliteType.Text);
        SqliteParameter source = command.Parameters.Add("$source", SqliteType.Text);
        SqliteParameter title = command.Parameters.Add("$title", SqliteType.Text);
        SqliteParameter message = command.Parameters.Add("$message", SqliteType.Text);
        SqliteParameter user = command.Parameters.Add("$user", SqliteType.Text);
        foreach (LogEntry entry in batch)
        {
            ts.Value = entry.Timestamp.Ticks;
            level.Value = entry.Level.ToString();
            source.Value = entry.Source ?? "";
            title.Value = entry.Title ?? "";
            message.Value = entry.Message ?? "";
            user.Value = entry.User ?? "";
            command.ExecuteNonQuery();
        }
        transaction.Commit();
    }

    /// <summary>This user's own database first, then the other users' ones.</summary>
    private static List<string> Files()
    {
        // The own file is listed even when it doesn't exist yet, so Load can report it unreadable
        // and return null.
        var files = new List<string> { OwnPath };
        try
        {
            // An unreadable folder still leaves the own database in the list.
            files.AddRange(Directory.GetFiles(LogsFolder, "*.db").Where(f => !IsOwn(f)));
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
        return files;
    }

    /// <summary>
    /// Paths are compared ignoring case, as Windows file names are.
    /// </summary>
    private static bool IsOwn(string file) => string.Equals(file, OwnPath, StringComparison.OrdinalIgnoreCase);

    /// <summary>The database's file name is the SID of its user, translated
    /// back to the account name where possible.</summary>
    private static string UserOf(string file)
    {
        string sid = Path.GetFileNameWithoutExtension(file);
        // A file name that isn't a valid SID, or an account that can't be resolved, gives back the
        // file name itself.
        try { return ((NTAccount)new SecurityIdentifier(sid).Translate(typeof(NTAccount))).Value; }
        catch (Exception) { return sid; }
    }

    private static SqliteConnection OpenOwn()
    {
        return Open(OwnConnection);
    }

    /// <summary>
    /// A database read-only, with a short timeout, since a database
    /// on the network can be left locked.
    /// </summary>
    private static SqliteConnection OpenRead(string file)
    {
        // Read-only and unpooled, so a viewer never holds a write lock or keeps a handle open on
        // another user's file.
        return Open($"Data Source={file};Mode=ReadOnly;Pooling=False;Default Timeout=2");
    }

    private static SqliteConnection OpenWrite(string file)
    {
        return Open($"Data Source={file};Mode=ReadWrite;Pooling=False;Default Timeout=5");
    }

    private static SqliteConnection Open(string connectionString)
    {
        var con = new SqliteConnection(connectionString);
        con.Open();
        return con;
    }

    private static void Exec(SqliteConnection con, string sql)
    {
        SqliteCommand command = con.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    private static void Try(Action action)
    {
        try { action(); }
        catch (Exception) { }
    }
}

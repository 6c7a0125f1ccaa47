using Microsoft.Data.Sqlite;
using CYBEVO.Cutom;
using CYBEVO.Plugins;
using CYBEVO.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CYBEVO.Services
{
    /// <summary>
    /// Local daily counters: app opens, runs started, runs cancelled, runs ok/warnings/errors,
    /// engine (crash) errors, and per-agent-type errors (key "err:{AgentType}").
    /// Deliberately free-form keyed rows instead of one column per metric: a new
    /// counter needs no schema change and old history (older than 40 days)
    /// is pruned automatically. Everything stays in a local database file -
    /// nothing is ever sent anywhere.
    ///
    /// Table: Usage (Day UTC yyyy-MM-dd, Key, Count) - composite primary key.
    /// </summary>
    public static partial class UsageStats
    {
        /// <summary>Well-known keys. Per-type errors use "err:" + AgentType instead.</summary>
        public const string Opens = "opens";

        /// <summary>Crashes anywhere in the engine, including user-code-triggered ones.</summary>
        public const string Crash = "crash";

        /// <summary>
        /// Pruning at startup removes days older than 40; the chart reads at most the last 35 days
        /// that have data, so the extra days keep the oldest charted day complete.
        /// </summary>
        private const int KeepDays = 40; // covers the 35-day window with padding

        private static readonly string DbFolder = DataPaths.PersonalDb;
        private static readonly string ConnectionString =
            $"Data Source={System.IO.Path.Combine(DbFolder, "Usage.db")}";

        // SQLite serializes writes; this lock just keeps our own ops tidy.
        private static readonly object _lock = new();
        private static bool _initialized;

        /// <summary>Adds <paramref name="n"/> to today's counter for <paramref name="key"/>.</summary>
        public static void Count( string key, int n = 1 )
        {
            // Any failure, such as a locked file, a full disk or a null key, is swallowed by Try,
            // so a count can be lost but the caller never sees an exception.
            Try( con =>
            {
                var cmd = con.CreateCommand();
                // The upsert relies on the (Day, Key) primary key: the first count of the day
                // inserts a row and later counts add to it. A negative n lowers the stored count.
                cmd.CommandText = @"
                INSERT INTO Usage (Day, Key, Count) VALUES ($day, $key, $n)
                ON CONFLICT(Day, Key) DO UPDATE SET Count = Count + $n;";
                cmd.Parameters.AddWithValue( "$day", Today );
                // Keys are cleaned before storage, so two raw keys that differ only in dropped
                // characters, or beyond 64 characters, end up in the same counter.
                cmd.Parameters.AddWithValue( "$key", Clean( key ) );
                cmd.Parameters.AddWithValue( "$n", n );
                cmd.ExecuteNonQuery();
            } );
        }

        /// <summary>Classifies a finished run into the ok/warning/error/cancelled counters.</summary>
        public static void RecordRun( WorkflowResult result )
        {
            // Every finished run is counted twice, once in "runs" and once in exactly one outcome
            // bucket, so the four buckets add up to "runs" for each day.
            Count( "runs" );
            // A cancelled run is filed as cancelled whatever outcome RunDot would give it; the
            // cancel check runs first.
            var bucket = result.State == WorkflowState.Cancelled ? "runs_cancel"
                       : RunDot.ToRecord( result ).Outcome switch
                       {
                           RunOutcome.Warning => "runs_warn",
                           RunOutcome.Error   => "runs_err",
                           _                  => "runs_ok",
                       };
            Count( bucket );
        }

        /// <summary>Records an action that ended by throwing, under "err:" + its type (empty type → Engine).</summary>
        public static void Error( string agentType )
        {
            Count( "err:" + ( string.IsNullOrWhiteSpace( agentType ) ? "Engine" : agentType ) );
        }

        /// <summary>All counters from <paramref name="fromDay"/> on, as ordered day → (key → count) buckets.</summary>
        public static List<( string Day, Dictionary<string, long> Counters )> Since( string fromDay )
        {
            // An ordinal sorted map keeps the days in calendar order, because yyyy-MM-dd strings
            // sort the same way as the dates they hold.
            var days = new SortedDictionary<string, Dictionary<string, long>>( StringComparer.Ordinal );
            Try( con =>
            {
                var cmd = con.CreateCommand();
                cmd.CommandText = "SELECT Day, Key, Count FROM Usage WHERE Day >= $from";
                // A null start becomes "", which every stored Day compares above, so null returns
                // all remaining history, capped to 35 days.
                cmd.Parameters.AddWithValue( "$from", fromDay ?? "" );
                using var r = cmd.ExecuteReader();
                while ( r.Read() )
                {
                    var day = r.GetString( 0 );
                    if ( !days.TryGetValue( day, out var bucket ) )
                    {
                        days[ day ] = bucket = new Dictionary<string, long>();
                    }

                    bucket[ r.GetString( 1 ) ] = r.GetInt64( 2 );
                }
            } );
            // The limit is 35 days that have data, not 35 calendar days. For example, if activity
            // fell on only 10 of the last 50 days, all 10 are returned.
            return days.TakeLast( 35 ).Select( d => ( d.Key, d.Value ) ).ToList();
        }

        /// <summary>Today's bucket id, UTC yyyy-MM-dd (one clock for every machine).</summary>
        public static string Today => DateTime.UtcNow.ToString( "yyyy-MM-dd" );

        private static string Clean( string key )
        {
            // Everything outside letters, digits, '_', ':', '.' and '-' is stripped. For example,
            // "err:My Agent!" becomes "err:MyAgent".
            var k = KeyChars().Replace( key, "" );
            return k.Length <= 64 ? k : k[ ..64 ];
        }

        [GeneratedRegex( @"[^A-Za-z0-9_:.\-]" )]
        private static partial Regex KeyChars();

        private static void Try( Action<SqliteConnection> action )
        {
            try
            {
                lock ( _lock )
                {
                    using var con = new SqliteConnection( ConnectionString );
                    // Setup runs once per process, under the lock. If it throws, _initialized
                    // stays false and the next call tries again.
                    if ( !_initialized )
                    {
                        System.IO.Directory.CreateDirectory( DbFolder );
                    }

                    con.Open();
                    if ( !_initialized )
                    {
                        var create = con.CreateCommand();
                        create.CommandText = @"
                            CREATE TABLE IF NOT EXISTS Usage (
                                Day   TEXT    NOT NULL,
                                Key   TEXT    NOT NULL,
                                Count INTEGER NOT NULL,
                                PRIMARY KEY (Day, Key));
                            DELETE FROM Usage WHERE Day < $cutoff;";
                        // The cutoff uses the same UTC yyyy-MM-dd format as Day, so the string
                        // comparison Day < $cutoff gives the date order.
                        create.Parameters.AddWithValue( "$cutoff", DateTime.UtcNow.AddDays( -KeepDays ).ToString( "yyyy-MM-dd" ) );
                        create.ExecuteNonQuery();
                        // The prune runs only on the first successful open, so a process that
                        // stays up for days keeps rows older than KeepDays until it restarts.
                        _initialized = true;
                    }
                    action( con );
                }
            }
            catch ( Exception )
            {
                // Usage counting is strictly best-effort: a locked/corrupt DB must never
                // break the caller (runs, opening pages, action code).
            }
        }
    }
}

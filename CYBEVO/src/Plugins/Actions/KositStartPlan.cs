using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Why one start of the validator did not succeed.
    /// </summary>
    public enum KositStartProblem
    {
        /// <summary>
        /// None is the value Check returns while startup should continue.
        /// </summary>
        None,

        ProcessExited,

        /// <summary>The validator did not finish loading its rules within the load limit.</summary>
        StartupTimeout,

        /// <summary>The validator announced its port but still did not answer.</summary>
        Unreachable,
    }

    /// <summary>
    /// Thrown when the KoSIT validator could not be started.
    /// </summary>
    public sealed class KositStartException : InvalidOperationException
    {
        public KositStartException(KositStartProblem problem, string message, string diagnostics)
            : base(message)
        {
            Problem = problem;
            Diagnostics = diagnostics;
        }

        public KositStartProblem Problem { get; }
        public string Diagnostics { get; }
    }

    /// <summary>
    /// Tracks the phases of KoSIT startup and decides when to give up.
    /// </summary>
    public sealed class KositStartupTracker
    {
        /// <summary>
        /// Loading the rules may take minutes, so this limit is far larger than the one for
        /// answering after the port is announced.
        /// </summary>
        public static readonly TimeSpan DefaultLoadTimeout = TimeSpan.FromMinutes(5);
        public static readonly TimeSpan DefaultReachTimeout = TimeSpan.FromSeconds(60);
        public static readonly TimeSpan ProbeTimeout = TimeSpan.FromSeconds(5);
        public static readonly TimeSpan LoadingDelay = TimeSpan.FromMilliseconds(500);
        public static readonly TimeSpan ListeningDelay = TimeSpan.FromSeconds(1);

        public KositStartupTracker(
            DateTime startedUtc,
            int port,
            TimeSpan? loadTimeout = null,
            TimeSpan? reachTimeout = null)
        {
            StartedUtc = startedUtc;
            Port = port;
            LoadTimeout = loadTimeout ?? DefaultLoadTimeout;
            ReachTimeout = reachTimeout ?? DefaultReachTimeout;
        }

        public DateTime StartedUtc { get; }
        public int Port { get; }
        public TimeSpan LoadTimeout { get; }
        public TimeSpan ReachTimeout { get; }

        private DateTime? _listeningUtc;
        private readonly object _lock = new();
        private readonly Dictionary<string, int> _counts = new();

        /// <summary>
        /// The instant "Daemon started" was written to standard output. Null while still loading.
        /// </summary>
        public DateTime? ListeningUtc { get { lock (_lock) return _listeningUtc; } }

        public int Attempts { get; private set; }

        /// <summary>
        /// The most recent answer, so the final error can say more than just "it failed".
        /// </summary>
        public KositProbe? Last { get; private set; }

        /// <summary>
        /// The match ignores case and only looks for a substring, so the marker may appear anywhere
        /// in the line.
        /// </summary>
        public static bool IsDaemonStartedLine(string? line)
            => line != null && line.Contains("Daemon started", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Record one line of standard output. Returns true only the first time the daemon announces its port.
        /// </summary>
        public bool OnOutput(string? line, DateTime nowUtc)
        {
            if (!IsDaemonStartedLine(line)) return false;
            lock (_lock)
            {
                // Only the first announcement counts; a repeat never resets the time the reach
                // deadline is measured from.
                if (_listeningUtc != null) return false;
                _listeningUtc = nowUtc;
                return true;
            }
        }

        /// <summary>
        /// Record a health-check answer. Returns true when it differs in kind or error from the previous answer.
        /// </summary>
        public bool Record(KositProbe probe)
        {
            // Attempts, the counts and Last are not guarded by the lock, so Record is meant to be
            // called from the startup loop alone.
            Attempts++;
            _counts[probe.Kind] = _counts.TryGetValue(probe.Kind, out var n) ? n + 1 : 1;
            // For example, a connection failure with a new error text counts as a change, while
            // two HTTP 503 answers in a row do not.
            var changed = Last is not { } previous || previous.Kind != probe.Kind || previous.Error != probe.Error;
            Last = probe;
            return changed;
        }

        /// <summary>
        /// What the startup loop should do next. None means keep going. The two phases have different limits:
        /// loading the rules may take long, but once the validator has named its port it should answer soon.
        /// </summary>
        public KositStartProblem Check(DateTime nowUtc)
        {
            var listeningUtc = ListeningUtc;
            if (listeningUtc == null)
                return nowUtc - StartedUtc >= LoadTimeout ? KositStartProblem.StartupTimeout : KositStartProblem.None;
            // The reach deadline starts when the port is announced, not at process start. For
            // example, rules loaded after 240 s with a 60 s reach limit give up at 300 s.
            return nowUtc - listeningUtc.Value >= ReachTimeout ? KositStartProblem.Unreachable : KositStartProblem.None;
        }

        /// <summary>
        /// How long the startup loop waits before its next health check.
        /// </summary>
        public TimeSpan NextDelay => ListeningUtc != null ? ListeningDelay : LoadingDelay;

        /// <summary>
        /// Seconds from our process starting to the daemon announcing its port.
        /// </summary>
        public double? LoadSeconds
            => ListeningUtc is { } at ? (at - StartedUtc).TotalSeconds : null;

        /// <summary>
        /// The message shown for one phase's deadline.
        /// </summary>
        public string Message(KositStartProblem problem) => problem switch
        {
            KositStartProblem.StartupTimeout =>
                $"The KoSIT validator did not finish loading its rules within {LoadTimeout.TotalMinutes:0} minutes.",
            KositStartProblem.Unreachable =>
                $"The KoSIT validator started but did not answer on 127.0.0.1:{Port} within " +
                $"{ReachTimeout.TotalSeconds:0} seconds" +
                (Last is { } last ? $" (last check: {last.Describe()})." : "."),
            _ => "The KoSIT validator could not be started.",
        };

        public string Summary(DateTime nowUtc)
        {
            // Kinds are listed by frequency, for example "12 connection failed, 3 HTTP 503".
            var kinds = string.Join(", ", _counts.OrderByDescending(c => c.Value).Select(c => $"{c.Value} {c.Key}"));
            var load = LoadSeconds is { } s
                ? $"Rules loaded after {s:0} s; {(nowUtc - ListeningUtc!.Value).TotalSeconds:0} s since then."
                : $"Rules not loaded after {(nowUtc - StartedUtc).TotalSeconds:0} s.";
            // Last is set whenever Attempts is above zero, so the null-forgiving access here
            // cannot fail.
            return $"Port {Port}. {load} Health checks: {Attempts}" +
                (Attempts > 0 ? $" ({kinds}). Last: {Last!.Value.Describe()}." : ".");
        }
    }

    /// <summary>
    /// What one health-check request produced.
    /// </summary>
    public enum KositProbeResult
    {
        /// <summary>The endpoint answered with HTTP 2xx.</summary>
        Ready,

        /// <summary>The endpoint answered, but not with 2xx.</summary>
        HttpStatus,

        /// <summary>Nothing answered: the connection failed.</summary>
        ConnectionFailed,

        /// <summary>The request was still in flight when its own timeout fired.</summary>
        TimedOut,
    }

    /// <summary>
    /// One health-check answer.
    /// </summary>
    public readonly record struct KositProbe(
        KositProbeResult Result,
        int? StatusCode = null,
        string? Error = null)
    {
        /// <summary>
        /// Only 200 to 299 count as ready. Redirects and errors are recorded as HttpStatus with
        /// their code.
        /// </summary>
        public static KositProbe Answered(int statusCode)
            => new(statusCode is >= 200 and < 300 ? KositProbeResult.Ready : KositProbeResult.HttpStatus, statusCode);

        public static KositProbe Failed(string error) => new(KositProbeResult.ConnectionFailed, Error: error);

        public static KositProbe TimedOut() => new(KositProbeResult.TimedOut);

        /// <summary>
        /// Kind groups answers for counting. ConnectionFailed leaves the error text out, so
        /// different errors share one count.
        /// </summary>
        public string Kind => Result switch
        {
            KositProbeResult.Ready => "ready",
            KositProbeResult.HttpStatus => $"HTTP {StatusCode}",
            KositProbeResult.ConnectionFailed => "connection failed",
            _ => "timed out",
        };

        public string Describe() => Result switch
        {
            KositProbeResult.Ready => $"answered HTTP {StatusCode}",
            KositProbeResult.HttpStatus => $"answered HTTP {StatusCode}",
            KositProbeResult.ConnectionFailed => $"connection failed: {Error}",
            _ => $"no answer within {KositStartupTracker.ProbeTimeout.TotalSeconds:0} s",
        };
    }

    /// <summary>
    /// Last lines of the validator's standard output, for error messages. Only the tail is kept so a runaway
    /// Java process cannot grow this without bound.
    /// </summary>
    public sealed class OutputTail
    {
        private readonly int _max;
        private readonly Queue<string> _lines = new();
        public OutputTail(int max = 30) => _max = max;
        public void Add(string? line)
        {
            // Blank lines are dropped so they do not push real output out of the tail.
            if (string.IsNullOrWhiteSpace(line)) return;
            lock (_lines)
            {
                _lines.Enqueue(line);
                while (_lines.Count > _max) _lines.Dequeue();
            }
        }
        public override string ToString()
        {
            lock (_lines) return string.Join(Environment.NewLine, _lines);
        }
    }

    /// <summary>
    /// Decision functions for KoSIT invocation.
    /// </summary>
    public static class KositCommandLine
    {
        /// <summary>
        /// Command line for one validation run. The heap is capped at a fixed size, independent of the host.
        /// </summary>
        public static IReadOnlyList<string> Arguments(string home, string input, string outputFolder)
            => new[]
            {
                "-Xmx256m",
                "-XX:+UseSerialGC",
                "-jar", Path.Combine(home, "validator.jar"),
                "-s", Path.Combine(home, "conf", "scenarios.xml"),
                "-r", Path.Combine(home, "conf"),
                "-o", outputFolder,
                input
            };

        /// <summary>
        /// KoSIT writes a *-report.xml. Accept an exact match, otherwise the single xml in the folder.
        /// </summary>
        public static string? FindReport(IEnumerable<string> files)
        {
            // The match is by ending only, so this works on bare names as well as full paths.
            var xmls = files.Where(f => f.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)).ToList();
            var report = xmls.FirstOrDefault(f => f.EndsWith("-report.xml", StringComparison.OrdinalIgnoreCase));
            if (report != null) return report;
            // When there is no "-report.xml" and more than one xml file, the result is ambiguous
            // and null is returned rather than a guess.
            return xmls.Count == 1 ? xmls[0] : null;
        }
    }

}

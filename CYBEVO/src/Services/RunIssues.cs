using System;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Services;

/// <summary>Amasses errors and warnings seen while a run is in progress (in the async context that run is in), so that finishing the run is informed by what has gone wrong as it has executed. Cleared at the start of every run.</summary>
public sealed class RunIssues
{
    /// <summary>
    /// AsyncLocal gives each run's async flow its own tally, so concurrent runs don't mix counts.
    /// </summary>
    private static readonly AsyncLocal<RunIssues> _current = new();

    /// <summary>The tally for the run currently in progress, or null outside a run.</summary>
    public static RunIssues Current => _current.Value!;

    /// <summary>Starts a fresh tally for this run, replacing any left from a previous one.</summary>
    public static RunIssues Begin() => _current.Value = new RunIssues();

    private readonly object _lock = new();

    public int ErrorCount { get; private set; }
    public int WarningCount { get; private set; }

    /// <summary>The first error seen, which is the one worth reporting rather than the drift that tends to follow it.</summary>
    public string? FirstError { get; private set; }

    public string? FirstWarning { get; private set; }

    /// <summary>Counts an error or warning log entry; entries of other levels are ignored.</summary>
    public void Record(LogLevel level, string title, string message)
    {
        bool error = level is LogLevel.Error or LogLevel.Critical;
        if (!error && level != LogLevel.Warning) return;
        // Record may be called from several threads within one run, so counts and first entries
        // change under the lock.
        lock (_lock)
        {
            if (error)
            {
                ErrorCount++;
                FirstError ??= Describe(title, message);
            }
            else
            {
                WarningCount++;
                FirstWarning ??= Describe(title, message);
            }
        }
    }

    /// <summary>Reduces a JSON log block to its error, hint or event text, prefixed with the title where it doesn't already start with it.</summary>
    private static string Describe(string? title, string? message)
    {
        string detail = message?.Trim() ?? "";
        if (detail.StartsWith('{'))
        {
            try
            {
                var block = JObject.Parse(detail);
                var payload = block["Payload"] as JObject;
                // Lookup order is top-level Error, then Payload Error, then Payload Hint, then
                // Event; if none is present, the raw text stays.
                detail = (string?)block["Error"] ?? (string?)payload?["Error"] ?? (string?)payload?["Hint"] ?? (string?)block["Event"] ?? detail;
            }
            catch { }
        }
        if (string.IsNullOrWhiteSpace(detail)) detail = title ?? "";
        // With title "Save" and detail "disk full" the result is "Save: disk full"; a detail
        // already starting with "Save" is left unprefixed.
        return !string.IsNullOrWhiteSpace(title) && !detail.StartsWith(title) ? $"{title}: {detail}" : detail;
    }
}

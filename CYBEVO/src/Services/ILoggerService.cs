/*
 * Logging contract: Log takes a level, source, title and message, and LogAdded hands out LogEntry
 * items. The two getters return read-only lists, either all entries or those filtered by a minimum
 * level that defaults to Debug.
 */
using System;
using System.Collections.Generic;

namespace CYBEVO.Services
{
    /// <summary>
    /// The underlying values follow declaration order, from Trace = 0 to Change = 14, so Unknown,
    /// Delete and the members after them rank above Critical in any numeric comparison.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Success,
        Warning,
        Error,
        Critical,
        Unknown,
        Delete,
        Add,
        Edit,
        Question,
        Skip,
        Cancel,
        Change
    }

    public enum RunOutcome
    {
        Success,
        Warning,
        Error
    }

    public interface ILoggerService
    {
        event EventHandler<LogEntry> LogAdded;
        void Log(LogLevel level, string source, string title, string message);
        IReadOnlyList<LogEntry> GetFilteredLogs(LogLevel minLevel = LogLevel.Debug);
        IReadOnlyList<LogEntry> GetAllLogs();
    }
}

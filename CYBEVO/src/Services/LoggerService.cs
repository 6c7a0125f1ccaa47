namespace CYBEVO.Services;

/// <summary>
/// Servicio simple para almacenar y recuperar entradas de <see cref="LogEntry"/>.
/// Implementado en memoria con bloqueo sencillo para seguridad entre hilos.
/// </summary>
public class LoggerService : ILoggerService
{
    private readonly List<LogEntry> _logs = new();
    private readonly object _lock = new();

    /// <summary>
    /// Event triggered when a new log entry is added.
    /// </summary>
    public event EventHandler<LogEntry>? LogAdded;

    /// <summary>
    /// Add a new log entry.
    /// </summary>
    public void Log(LogLevel level, string source, string title, string message)
    {
        // Redacted once here, so both the stored entry and the issue record receive the redacted
        // text.
        message = LogRedactor.Redact(message);
        var logEntry = LogEntry.Create(DateTime.UtcNow,level,source,title,message);
        // Runs outside the lock. Nothing is recorded while no RunIssues instance is current.
        RunIssues.Current?.Record(level, title, message);
        lock (_lock)
        {
            _logs.Add(logEntry);
        }

        // Notify observers
        LogAdded?.Invoke(this, logEntry);
    }

    /// <summary>
    /// Get all log entries (read-only).
    /// </summary>
    public IReadOnlyList<LogEntry> GetAllLogs()
    {
        lock (_lock)
        {
            // Returns a copy, so callers can enumerate it while other threads keep logging.
            return new List<LogEntry>(_logs).AsReadOnly();
        }
    }

    /// <summary>
    /// Get logs filtered by minimum triage level.
    /// </summary>
    public IReadOnlyList<LogEntry> GetFilteredLogs(LogLevel minLevel = LogLevel.Debug)
    {
        lock (_lock)
        {
            // Materialised inside the lock. The comparison follows the numeric order of the
            // LogLevel values.
            return _logs
                .Where(log => log.Level >= minLevel)
                .ToList()
                .AsReadOnly();
        }
    }
}

namespace CYBEVO.Services;

/// <summary>
/// Entrada de log que contiene toda la información relevante de un evento del sistema.
/// </summary>
public class LogEntry
{
    /// <summary>
    /// Messages longer than 50 characters are cut to 50 and get "...." appended, so the truncated
    /// text is at most 54 characters. A 120-character message becomes its first 50 plus "....".
    /// </summary>
    private const int TruncateLength = 50;

    /// <summary>
    /// Marca de tiempo en que se registró la entrada.
    /// </summary>
    public DateTime Timestamp { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Nivel de criticidad del log.
    /// </summary>
    public LogLevel Level { get; set; }

    /// <summary>
    /// Set only by Create. An entry built directly leaves it null.
    /// </summary>
    public string LevelString { get; set; }

    /// <summary>
    /// Origen del log (por ejemplo, nombre de servicio o componente).
    /// </summary>
    public string Source { get; set; } = string.Empty;

    // User requires security packages for Windows API calls and instead we
    // use the environment variable which it is not the same as the real Windows user
    // but it is a good approximation for logging purposes.
    public static readonly string CurrentUser = Environment.UserName;

    /// <summary>
    /// Usuario asociado al log, si aplica.
    /// </summary>
    public string User { get; set; } = string.Empty;

    /// <summary>
    /// Título breve o resumen del log.
    /// </summary>
    public string Title { get; set; } = string.Empty;

    /// <summary>
    /// Mensaje detallado del log.
    /// </summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// Mensaje detallado del log truncado a un tamaño predeterminado.
    /// </summary>
    public string MessageTruncate { get; set; } = string.Empty;


    /// <summary>
    /// Crea una nueva instancia de <see cref="LogEntry"/> con los datos proporcionados.
    /// </summary>
    /// <param name="timestamp">Marca de tiempo.</param>
    /// <param name="level">Nivel del log.</param>
    /// <param name="source">Componente origen.</param>
    /// <param name="title">Título corto.</param>
    /// <param name="message">Mensaje detallado.</param>
    /// <param name="user">Usuario asociado (opcional).</param>
    public static LogEntry Create(
        DateTime timestamp,
        LogLevel level,
        string source,
        string title,
        string message,
        string? user = null)
    {
        // A null or empty message is kept as is. The length counts UTF-16 code units, so a cut can
        // fall between the two halves of a surrogate pair.
        var truncateMessage = string.IsNullOrEmpty(message)
            ? message
            : message.Length <= TruncateLength
                ? message
                : message[..TruncateLength] + "....";
        // A null user falls back to the process's user name, while an empty string is kept.
        return new LogEntry
        {
            Timestamp = timestamp,
            Level = level,
            LevelString = level.ToString(),
            Source = source,
            User = user ?? CurrentUser,
            Title = title,
            Message = message,
            MessageTruncate = truncateMessage
        };
    }
}

using System.Diagnostics;
using System.Security.Principal;

namespace CYBEVO.Services;

/// <summary>A timed log of each start, so a slow or failed start shows where it went.</summary>
/// <remarks>The log file is shared between CYBEVO instances, so it is always opened for appending and closed at once.</remarks>
public static class StartupLog
{
    /// <summary>The first reminder after this long without a finished start, then one every WarningEvery</summary>
    static readonly TimeSpan FirstWarning = TimeSpan.FromSeconds(15);
    static readonly TimeSpan WarningEvery = TimeSpan.FromSeconds(30);
    /// <summary>After this long the reminders stop; the start itself is not stopped</summary>
    static readonly TimeSpan WatchFor = TimeSpan.FromMinutes(10);

    /// <summary>A log that has grown past this one is moved on the next start, so it never fills the folder</summary>
    const long MaxBytes = 512 * 1024;

    /// <summary>
    /// Guards the start and ready flags, the step and the file writes, which the watchdog thread
    /// also uses.
    /// </summary>
    static readonly object Gate = new();
    static readonly Stopwatch Clock = new();
    static readonly int Pid = Environment.ProcessId;
    static bool _started, _ready;
    static Timer? _watchdog;
    /// <summary>The last declared step, read by the watchdog on another thread.</summary>
    static string _step = "";

    public static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CYBEVO", "Logs");
    public static string FilePath => Path.Combine(Folder, "Startup.log");

    /// <summary>Runs as a module initializer, before anything else of the program.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Begin()
    {
        lock (Gate)
        {
            // A second call is ignored, so the clock and the watchdog start only once per process.
            if (_started)
                return;
            _started = true;
            Clock.Start();
        }

        try
        {
            Directory.CreateDirectory(Folder);
            var previous = new FileInfo(FilePath);
            // The log is moved only when over 512 KB, replacing any earlier previous log, so at
            // most two files are kept.
            if (previous.Exists && previous.Length > MaxBytes)
                File.Move(FilePath, Path.Combine(Folder, "Startup.previous.log"), true);
        }
        catch { } // without the log, the start goes on: the log never stops it

        // An empty line gives a bare line break, separating starts in the shared file.
        Write("");
        Write($"==== CYBEVO {Version()} starting");
        // Index 0 is the program itself, so only the real arguments are logged.
        Write($"Exe: {Environment.ProcessPath}  Arguments: {string.Join(' ', Environment.GetCommandLineArgs()[1..])}");
        Write($"User: {Environment.UserDomainName}\\{Environment.UserName}  Session: {SessionId()}  Administrator: {(IsElevated() ? "yes" : "no")}");
        Write($"Windows: {WindowsVersion()}  .NET: {Environment.Version}");

        // First reminder 15 s after the start, then every 30 s until Ready or the 10 minute limit.
        _watchdog = new(_ => Watch(), null, FirstWarning, WarningEvery);
    }

    /// <summary>Each step, declared before it runs: whatever it is that is taking so long or crashing appears among the last ones.</summary>
    public static void Step(string step)
    {
        lock (Gate)
            _step = step;
        Write(step);
    }

    /// <summary>Details inside a step - which file it is reading, which table it is loading.</summary>
    public static void Note(string text) => Write($"  {text}");

    public static void Ready()
    {
        lock (Gate)
        {
            // Later calls do nothing, so Ready logs only once.
            if (_ready)
                return;
            _ready = true;
        }
        // Disposed outside the lock; a Watch already running checks the ready flag under the lock
        // and returns.
        _watchdog?.Dispose();
        Write($"Ready after {Clock.Elapsed.TotalSeconds:0.0} s");
    }

    public static void Exit(string reason, int exitCode) => Write($"Exit (code {exitCode}): {reason}");

    public static void Crash(Exception? ex) => Write($"Unhandled exception: {ex?.GetType().FullName}: {ex?.Message}");

    static void Watch()
    {
        string step;
        lock (Gate)
        {
            if (_ready)
                return;
            step = _step;
        }
        // Example: with reminders at 15, 45, 75 s and on, the first after 600 s is the last and
        // also ends the timer.
        if (Clock.Elapsed > WatchFor)
        {
            _watchdog?.Dispose();
            Write($"Still not ready after {Clock.Elapsed.TotalMinutes:0} min; no more reminders. Last step: {step}");
        }
        else
            Write($"Still starting after {Clock.Elapsed.TotalSeconds:0} s. Last step: {step}");
    }

    /// <summary>Shared with the other CYBEVO instances: append, and close at once, so no instance keeps the file locked against another one.</summary>
    static void Write(string text)
    {
        // Example line: timestamp, process id padded to 6, elapsed ms padded to 7, then the text.
        var line = text.Length == 0 ? Environment.NewLine : $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}  [{Pid,6}]  {Clock.ElapsedMilliseconds,7} ms  {text}{Environment.NewLine}";
        try
        {
            lock (Gate)
            {
                // Delete sharing lets another instance move the file in Begin while this one has
                // it open.
                using var stream = new FileStream(FilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
                var bytes = System.Text.Encoding.UTF8.GetBytes(line);
                stream.Write(bytes, 0, bytes.Length);
            }
        }
        catch { } // without the log, the start goes on: the log never stops it
    }

    static string Version()
    {
        try
        {
            var path = Environment.ProcessPath;
            return path == null ? "?" : System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileVersion ?? "?";
        }
        catch { return "?"; }
    }

    /// <summary>Windows 11 still names itself Windows 10 in ProductName; builds from 22000 on are Windows 11.</summary>
    static string WindowsVersion()
    {
        try
        {
            using var cv = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
            var build = Environment.OSVersion.Version;
            var name = $"{cv?.GetValue("ProductName")}";
            // The build number is checked because ProductName alone would say Windows 10.
            if (build.Build >= 22000)
                name = name.Replace("Windows 10", "Windows 11");
            return $"{name} {cv?.GetValue("DisplayVersion")} (build {build.Build}.{cv?.GetValue("UBR")})";
        }
        catch { return Environment.OSVersion.VersionString; }
    }

    static int SessionId()
    {
        // Gives -1 when the session cannot be read, so the log line still gets written.
        try { using var p = Process.GetCurrentProcess(); return p.SessionId; }
        catch { return -1; }
    }

    static bool IsElevated()
    {
        try
        {
            using var identity = WindowsIdentity.GetCurrent();
            return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }
        catch { return false; }
    }
}

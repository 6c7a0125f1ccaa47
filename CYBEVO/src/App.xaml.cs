using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using CYBEVO.Global;
using CYBEVO.Services;
using CYBEVO.Services.Mcp;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;

namespace CYBEVO;

/// <summary>The program: its start, and the few things every part of it shares.</summary>
public partial class App : Application
{
    /// <summary>The one logger, created with the type, so every start step and every test can log.</summary>
    public static ILoggerService Logger { get; } = new LoggerService();

    /// <summary>The user's log database, set at the start's logger step; null before and off Windows.</summary>
    public static LogStore? LogStore { get; private set; }

    /// <summary>The live list of the Logs page: newest first, only levels shown by <see cref="logViewModel"/>.</summary>
    public static ObservableCollection<LogEntry> LogEntries { get; } = new();

    /// <summary>The one level filter of the Logs page.</summary>
    public static LogViewModel logViewModel { get; } = new();

    /// <summary>The UI thread's dispatcher, set first in OnLaunched; null means not started.</summary>
    public static DispatcherQueue? MainDispatcher { get; private set; }

    /// <summary>Whether the data folder lost the workflows it held.</summary>
    public static bool WorkflowsMissing { get; private set; }

    /// <summary>How often the data-folder window checks the folder again.</summary>
    public static TimeSpan DataFolderRetryEvery { get; } = TimeSpan.FromSeconds(30);

    static readonly Dictionary<Type, object> Services = new();

    public App()
    {
        InitializeComponent();
    }

    /// <summary>One shared instance per type, made on first request.</summary>
    public static T GetService<T>() where T : class
    {
        lock (Services)
        {
            if (!Services.TryGetValue(typeof(T), out var service))
                Services[typeof(T)] = service = Activator.CreateInstance<T>();
            return (T)service;
        }
    }

    protected override void OnLaunched(LaunchActivatedEventArgs args)
    {
        // 0. Dispatcher, paths and the crash handlers, before anything else.
        MainDispatcher = DispatcherQueue.GetForCurrentThread();
        PubStrings.StartUpArgs = Environment.GetCommandLineArgs()[1..];
        PubStrings.Az_BaseDirectory = AppContext.BaseDirectory;
        PubStrings.AZ_LocalApplicationData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CYBEVO");
        UnhandledException += (_, e) => OnCrash(e.Exception);
        AppDomain.CurrentDomain.UnhandledException += (_, e) => OnCrash(e.ExceptionObject as Exception);

        // 1. Single instance, before anything opens a data file.
        StartupLog.Step("Single instance");
        SingleInstance.TakeOver();

        // 2. Data folder, before anything touches AppSettings, ConnectorService, LogStore, RunHistory,
        //    UsageStats, RunParameterStore, ScriptFieldStore or RunStateStore: each keeps the folder it sees first.
        StartupLog.Step("Data folder");
        var network = DataPaths.WaitForNetworkFolder(TimeSpan.FromSeconds(30));
        var notices = new List<string?>();
        notices.Add(DataPaths.ApplyPendingMove());
        notices.Add(DataPaths.MigrateLegacy());
        notices.Add(DataPaths.ApplyPendingTransfer()); // before ResolveOwnership, which reads what it rewrites
        notices.Add(DataPaths.ResolveOwnership());
        foreach (var notice in notices)
            if (notice != null) StartupLog.Note(notice);
        var unusable = network is (false, _) ? DataPaths.Config : DataPaths.ConfigNotWritable();
        if (unusable != null)
        {
            // Nothing else starts: the window checks again and restarts CYBEVO once the folder works.
            StartupLog.Note("Data folder not usable: " + unusable);
            _ = new Views.DataFolderProblemWindow(unusable, Helpers.CybeVoSystemGlobal.IsAutostartLaunch(PubStrings.StartUpArgs));
            StartupLog.Ready();
            return;
        }

        // 3. Language.
        StartupLog.Step("Language");
        Loc.ApplyLanguage(AppSettings.Current.Language);

        // 4. Log store and live log list: every entry goes to the user's log database and, when its
        //    level is shown, to the Logs page; the other users' entries of a shared folder come every 2 s.
        StartupLog.Step("Logger");
        LogStore = new LogStore();
        FillLogEntries();
        Logger.LogAdded += OnLogAdded;
        LogStore.WatchOtherUsers(PubStrings.Logs_Row_Max, ShouldDisplayLog, OnOtherUsersLogs, OnLogsReload);
        logViewModel.PropertyChanged += OnLevelFilterChanged;
        foreach (var notice in notices)
            if (notice != null) Logger.Log(LogLevel.Info, "DataFolder", notice, "");

        // 5. Shared folder and usage.
        StartupLog.Step("Shared folder");
        DataPaths.ShareWithMembers((ok, text) => Logger.Log(ok ? LogLevel.Info : LogLevel.Warning, "DataFolder", text, ""));
        WorkflowsMissing = DataPaths.WorkflowsMissing(); // once, before the workflows load
        UsageStats.Count(UsageStats.Opens);
        // 6. Licence: the state that WorkflowEngine.RunWorkflowAsync checks.
        StartupLog.Step("Licence");
        LicenseService.Check();
        // 7. Main window; a launch from the autostart entry starts hidden in the tray. The update check
        //    runs in the background and shows the Update button when the feed has a newer version.
        StartupLog.Step("Main window");
        var main = new Views.Main(GetService<Helpers.CybeVoSystemGlobal>());
        PubStrings.MainWindow = main;
        if (Helpers.CybeVoSystemGlobal.IsAutostartLaunch(PubStrings.StartUpArgs))
            main.StartInTray();
        main.Activate();
        _ = UpdateService.CheckAsync();
        // 8. Tray: Main gives its TrayIcon the icon, the tooltip and the left-click command (Show / Hide /
        //    Exit window) and creates it once its content has loaded (Main.Grid_Main_Loaded); ExitNow removes it.
        // 9. PDF printer listener: while the CYBEVO service does not run, CYBEVO receives the prints itself.
        StartupLog.Step("PDF printers");
        PdfPrinterListener.Refresh();
        // 10. MCP server (it listens only when McpServerEnabled).
        StartupLog.Step("MCP server");
        McpHttpServer.Apply();
        StartupLog.Ready();
    }

    static void OnCrash(Exception? ex)
    {
        StartupLog.Crash(ex);
        Logger?.Log(LogLevel.Critical, "App", "Unhandled exception", ex?.ToString() ?? "");
        // Only once the data-folder steps have run (LogStore is set after them): UsageStats keeps the first folder it sees.
        if (LogStore != null) UsageStats.Count(UsageStats.Crash);
        LogStore?.Flush(TimeSpan.FromSeconds(2)); // so the entry is kept even if the process ends now
    }

    /// <summary>Maps an entry's level to its flag of the level filter; Change has none and is always shown.</summary>
    public static bool ShouldDisplayLog(LogEntry e)
    {
        var f = logViewModel;
        return e.Level switch
        {
            LogLevel.Trace => f.ShowTrace,
            LogLevel.Debug => f.ShowDebug,
            LogLevel.Info => f.ShowInfo,
            LogLevel.Success => f.ShowSuccess,
            LogLevel.Warning => f.ShowWarning,
            LogLevel.Error => f.ShowError,
            LogLevel.Critical => f.ShowCritical,
            LogLevel.Unknown => f.ShowUnknown,
            LogLevel.Skip => f.ShowSkip,
            LogLevel.Delete => f.ShowDelete,
            LogLevel.Add => f.ShowAdd,
            LogLevel.Edit => f.ShowEdit,
            LogLevel.Question => f.ShowQuestion,
            LogLevel.Cancel => f.ShowCancel,
            _ => true,
        };
    }

    static void OnLogAdded(object? sender, LogEntry entry)
    {
        LogStore?.Add(entry);
        if (!ShouldDisplayLog(entry))
            return;
        OnUiThread(() =>
        {
            LogEntries.Insert(0, entry);
            while (LogEntries.Count > PubStrings.Logs_Row_Max)
                LogEntries.RemoveAt(LogEntries.Count - 1);
        });
    }

    static void OnLevelFilterChanged(object? sender, PropertyChangedEventArgs e) => FillLogEntries();

    /// <summary>Refills the live list from the log database (from memory while there is none); the Reset makes the Logs page reload.</summary>
    static void FillLogEntries()
    {
        List<LogEntry> recent;
        if (LogStore is { } store)
            recent = store.LoadRecent(PubStrings.Logs_Row_Max, ShouldDisplayLog);
        else
        {
            var all = Logger.GetAllLogs();
            recent = all.Reverse().Where(ShouldDisplayLog).Take(PubStrings.Logs_Row_Max).ToList();
        }
        OnLogsReload(recent);
    }

    /// <summary>Replaces the whole live list (newest first); from a pool thread too.</summary>
    static void OnLogsReload(List<LogEntry> entries) => OnUiThread(() =>
    {
        LogEntries.Clear();
        foreach (var entry in entries.Take(PubStrings.Logs_Row_Max))
            LogEntries.Add(entry);
    });

    /// <summary>New entries of the other users of a shared data folder, each put at its time's place.</summary>
    static void OnOtherUsersLogs(List<LogEntry> entries) => OnUiThread(() =>
    {
        foreach (var entry in entries)
        {
            int at = 0;
            while (at < LogEntries.Count && LogEntries[at].Timestamp > entry.Timestamp) at++;
            LogEntries.Insert(at, entry);
        }
        while (LogEntries.Count > PubStrings.Logs_Row_Max)
            LogEntries.RemoveAt(LogEntries.Count - 1);
    });

    /// <summary>Runs the action on the UI thread; directly while there is no dispatcher (not started, tests).</summary>
    static void OnUiThread(Action action)
    {
        var dispatcher = MainDispatcher;
        if (dispatcher == null || dispatcher.HasThreadAccess)
            action();
        else
            dispatcher.TryEnqueue(() => action());
    }

    /// <summary>Ends the process from any thread, also before any window exists.</summary>
    public static void ExitNow(string reason, int exitCode)
    {
        // Bounded: the next start waits at most 5 s for this one to end.
        try { StartupLog.Exit(reason, exitCode); } catch { }
        try { Task.Run(WorkflowLocks.ReleaseAll).Wait(TimeSpan.FromSeconds(2)); } catch { }
        try { LogStore?.Flush(TimeSpan.FromSeconds(2)); } catch { }
        // No tray icon may be left behind in the notification area.
        try { (PubStrings.MainWindow as Views.Main)?.Tray?.Dispose(); } catch { }
        try { Views.DataFolderProblemWindow.Current?.Tray?.Dispose(); } catch { }
        Environment.Exit(exitCode);
    }

    /// <summary>Starts this program again with the same arguments, then ends this start.</summary>
    public static void RestartForDataFolder(bool reopenWindow)
    {
        // With reopenWindow the autostart argument is dropped, so the new start shows its window.
        var restartArgs = (PubStrings.StartUpArgs ?? [])
            .Where(a => !reopenWindow || !Helpers.CybeVoSystemGlobal.IsAutostartLaunch([a])).ToArray();
        try { Process.Start(new ProcessStartInfo(Environment.ProcessPath!, restartArgs) { UseShellExecute = false }); }
        catch (Exception ex) { StartupLog.Note("Restart failed: " + ex.Message); }
        ExitNow("restart for the data folder", 0);
    }

    /// <summary>A Win32 message box, usable before XAML is up. Windows only.</summary>
    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "MessageBoxW")]
    public static extern int NativeMessageBox(IntPtr hWnd, string text, string caption, uint type);
}

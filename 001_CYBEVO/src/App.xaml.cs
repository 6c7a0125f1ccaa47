using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using CYBEVO.Global;
using CYBEVO.Services;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;

namespace CYBEVO;

/// <summary>The program: its start, and the few things every part of it shares.</summary>
public partial class App : Application
{
    /// <summary>The one logger, created at the start's logger step; null before.</summary>
    public static ILoggerService? Logger { get; private set; }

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

        // 2. Data folder: [SERVICES] joins DataPaths (network wait, pending move, migration,
        //    transfer, ownership, the writable check and the DataFolderProblemWindow of [SHELL]).
        // 3. Language: [SERVICES] joins Loc.ApplyLanguage(AppSettings.Current.Language).

        // 4. Logger and live log list ([SERVICES] adds the log store).
        StartupLog.Step("Logger");
        var logger = new LoggerService();
        logger.LogAdded += OnLogAdded;
        Logger = logger;
        logViewModel.PropertyChanged += OnLevelFilterChanged;

        // 5. Shared folder and usage: [SERVICES] joins DataPaths.ShareWithMembers, WorkflowsMissing and UsageStats.
        // 6. Licence: [ENGINE] sets the licence state that WorkflowEngine.RunWorkflowAsync checks.
        // 7. Main window: [SHELL] creates Views.Main and sets PubStrings.MainWindow.
        // 8. Tray: [SHELL] sets up Main's TrayIcon.
        // 9. PDF printer listener: [SERVICES] joins PdfPrinterListener.Refresh().
        // 10. MCP server: [ASSISTANT] joins McpHttpServer.Apply().
        StartupLog.Ready();
    }

    static void OnCrash(Exception? ex)
    {
        StartupLog.Crash(ex);
        Logger?.Log(LogLevel.Critical, "App", "Unhandled exception", ex?.ToString() ?? "");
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
        if (!ShouldDisplayLog(entry))
            return;
        OnUiThread(() =>
        {
            LogEntries.Insert(0, entry);
            while (LogEntries.Count > PubStrings.Logs_Row_Max)
                LogEntries.RemoveAt(LogEntries.Count - 1);
        });
    }

    static void OnLevelFilterChanged(object? sender, PropertyChangedEventArgs e) => OnUiThread(() =>
    {
        LogEntries.Clear();
        var all = Logger?.GetAllLogs() ?? [];
        for (int i = all.Count - 1; i >= 0 && LogEntries.Count < PubStrings.Logs_Row_Max; i--)
            if (ShouldDisplayLog(all[i]))
                LogEntries.Add(all[i]);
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
        // [SERVICES] adds WorkflowLocks.ReleaseAll() and LogStore?.Flush(2 s) here.
        try { StartupLog.Exit(reason, exitCode); } catch { }
        Environment.Exit(exitCode);
    }

    /// <summary>Starts this program again with the same arguments, then ends this start.</summary>
    public static void RestartForDataFolder(bool reopenWindow)
    {
        // [SHELL] drops the autostart argument when reopenWindow is true.
        try { Process.Start(new ProcessStartInfo(Environment.ProcessPath!, PubStrings.StartUpArgs ?? []) { UseShellExecute = false }); }
        catch (Exception ex) { StartupLog.Note("Restart failed: " + ex.Message); }
        ExitNow("restart for the data folder", 0);
    }

    /// <summary>A Win32 message box, usable before XAML is up. Windows only.</summary>
    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "MessageBoxW")]
    public static extern int NativeMessageBox(IntPtr hWnd, string text, string caption, uint type);
}

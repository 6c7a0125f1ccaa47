using System.IO;
using System.Security.Principal;

namespace CYBEVO.Services;

/// <summary>
/// Keeps CYBEVO's receivers of the PDF printers in step with the machine's declarations:
/// while the CYBEVO service is not running, CYBEVO receives the printers' files itself.
///
/// <para>Each printer's folder is watched as well: a new PDF there means a file workflow
/// over that folder checks it now rather than at its regular check. The log says whose
/// workflow took it.</para>
/// </summary>
static class PdfPrinterListener
{
    private const string Source = "PDFPrinter";
    private static readonly object Gate = new();
    /// <summary>
    /// Receivers keyed by printer name, case-insensitively.
    /// </summary>
    private static readonly Dictionary<string, PdfPrinterReceiver.Server> Running = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Watchers keyed by folder without its trailing separator, case-insensitively.
    /// </summary>
    private static readonly Dictionary<string, FileSystemWatcher> Watchers = new(StringComparer.OrdinalIgnoreCase);
    private static readonly TimeSpan ServiceCheckInterval = TimeSpan.FromSeconds(30);
    private static Timer? _serviceCheck;
    private static bool? _serviceRunning;

    /// <summary>
    /// Rebuilds the receivers and folder watchers from the current declarations, off the
    /// UI thread.
    /// </summary>
    public static void Refresh()
    {
        // Runs in the background and is not awaited. A failure to read the printers is logged and
        // leaves the receivers and watchers as they were.
        _ = Task.Run(() =>
        {
            List<PdfPrinter.Info> printers;
            bool service;
            try
            {
                printers = PdfPrinter.List();
            }
            catch (Exception ex)
            {
                App.Logger.Log(LogLevel.Error, Source, "Could not read the PDF printers: " + ex.Message, ex.ToString());
                return;
            }
            service = CybevoServiceStatus.IsRunning();
            // Gate serializes Refresh runs started by the UI and by the service timer, and guards
            // Running, Watchers and _serviceRunning.
            lock (Gate)
            {
                // Logged only when the state changes and there are printers. On the first run
                // _serviceRunning is null, so the state is logged once.
                if (printers.Count > 0 && service != _serviceRunning)
                    if (service) App.Logger.Log(LogLevel.Info, Source,
                        "The CYBEVO service receives the prints of the PDF printers, also while CYBEVO is closed.", "");
                    else App.Logger.Log(LogLevel.Warning, Source,
                        "The CYBEVO service is not running, so CYBEVO receives the prints of the PDF printers itself, but only while it is open. Save a printer under Printers once to install the service (administrator rights).", "");
                _serviceRunning = service;
                // Without the service, CYBEVO receives the printers' files itself.
                IEnumerable<PdfPrinterReceiver.Printer> unserved =
                    service ? [] : printers.Select(p => new PdfPrinterReceiver.Printer(p.Name, p.MachineFolder, p.Pattern));
                PdfPrinterReceiver.Apply(Running,
                                         unserved,
                                         WindowsIdentity.GetCurrent().User,
                                         PdfPrinterReceiver.ForCurrentUser,
                                         (level, message, detail) => Log(level, message, detail));
                Watch(printers);
                // The timer is created once, on the first Refresh. Its first check comes after 30
                // seconds.
                _serviceCheck ??= new Timer(_ => CheckService(), null,
                                            ServiceCheckInterval, ServiceCheckInterval);
            }
        });
    }

    /// <summary>
    /// Notices the service starting or stopping while CYBEVO stays open and rebuilds the
    /// receivers then.
    /// </summary>
    private static void CheckService()
    {
        var now = CybevoServiceStatus.IsRunning();
        bool changed;
        // Null means no Refresh has finished yet, so nothing is triggered. Refresh is called
        // outside the lock because its task takes Gate itself.
        lock (Gate) changed = _serviceRunning is not null && now != _serviceRunning;
        if (changed) Refresh();
    }

    private static void Log(PdfPrinterReceiver.Level level, string message, string detail)
    {
        App.Logger.Log(level switch
        {
            PdfPrinterReceiver.Level.Debug => LogLevel.Debug,
            PdfPrinterReceiver.Level.Info => LogLevel.Info,
            PdfPrinterReceiver.Level.Warning => LogLevel.Warning,
            _ => LogLevel.Error
        }, Source, message, detail);
    }

    /// <summary>
    /// Watches each printer's folder for new PDFs; a folder no printer uses any more is no
    /// longer watched.
    /// </summary>
    private static void Watch(List<PdfPrinter.Info> printers)
    {
        // Printers sharing a folder get a single watcher, and its log names the first of them.
        // Folders compare without the trailing separator, so "C:\A\" and "C:\A" are one folder.
        var wanted = printers.GroupBy(p => Path.TrimEndingDirectorySeparator(p.Folder), StringComparer.OrdinalIgnoreCase)
                             .ToDictionary(g => g.Key, g => g.First().Name, StringComparer.OrdinalIgnoreCase);
        // Copied with ToList so Watchers is not changed while it is being enumerated.
        foreach (var gone in Watchers.Keys.Where(f => !wanted.ContainsKey(f)).ToList())
        {
            Watchers[gone].Dispose();
            Watchers.Remove(gone);
        }
        foreach (var (folder, printer) in wanted)
        {
            // An existing watcher is kept as it is, not recreated.
            if (Watchers.ContainsKey(folder)) continue;
            try
            {
                // FileName changes only: this raises Created and Renamed, not writes to content.
                var watcher = new FileSystemWatcher(folder, "*.pdf")
                {
                    IncludeSubdirectories = false,
                    NotifyFilter = NotifyFilters.FileName
                };
                watcher.Created += (_, e) => _ = StartWorkflowNowAsync(printer, e.FullPath);
                // Renames count too, so a file written under another name and then renamed to .pdf
                // still starts the workflow.
                watcher.Renamed += (_, e) => _ = StartWorkflowNowAsync(printer, e.FullPath);
                watcher.EnableRaisingEvents = true;
                Watchers[folder] = watcher;
            }
            catch (Exception ex) when (ex is ArgumentException or IOException or UnauthorizedAccessException)
            {
                // The regular checks still take the PDFs, just no sooner than the
                // configured interval.
                App.Logger.Log(LogLevel.Debug, Source,
                    $"PDF printer \"{printer}\": cannot watch {folder} ({ex.Message}); its workflow takes new PDFs at its regular check.", ex.ToString());
            }
        }
    }

    /// <summary>
    /// A PDF just arrived in a printer's folder: run the workflow over that folder now
    /// instead of at its next regular check, and say whose it is.
    /// </summary>
    private static async Task StartWorkflowNowAsync(string printer, string saved)
    {
        // The workflow is looked up by the folder the file landed in.
        var folder = Path.GetDirectoryName(saved)!;
        try
        {
            var r = await CYBEVO.Plugins.Triggers.FileTrigger.ScanNowAsync(folder);
            // Null means no running workflow watches this folder.
            if (r is not { })
            {
                App.Logger.Log(LogLevel.Debug, Source,
                    $"PDF printer \"{printer}\": no running workflow watches {folder}; nothing started now.", saved);
                return;
            }
            if (r.AlreadyRequested)
                App.Logger.Log(LogLevel.Debug, Source,
                    $"PDF printer \"{printer}\": workflow \"{r.Workflow}\" is about to check its folder and takes {Path.GetFileName(saved)} too.", saved);
            else App.Logger.Log(LogLevel.Info, Source,
                $"PDF printer \"{printer}\": {Path.GetFileName(saved)} arrived; workflow \"{r.Workflow}\" checks its folder now (no wait for the regular check).", saved);
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Warning, Source,
                $"PDF printer \"{printer}\": could not start the workflow for {folder} right away ({ex.Message}). It takes the PDF at its next regular check.", ex.ToString());
        }
    }
}

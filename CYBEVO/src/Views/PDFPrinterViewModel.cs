/*
 * Backs the PDF printer page. LoadAsync lists the installed printers on a worker thread, turns
 * each one into a PDFPrinterModel card in Profiles, then checks the helper service and sets the
 * warning bar. Adding and editing both fill a copy of a profile, show PrinterDialog with Check as
 * its validator, and pass the result to SaveAsync. SaveAsync either only repoints the user folder
 * or reinstalls the printer through RunAsync. RunAsync and SaveFolderAsync always finish by
 * refreshing the listener and reloading Profiles, and IsLoading disables the commands, Edit and
 * Delete while RunAsync is working.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using CYBEVO.Cutom;
using CYBEVO.Helpers;
using CYBEVO.Services;

namespace CYBEVO.Views;

public partial class PDFPrinterViewModel : ObservableObject
{
    /// <summary>
    /// Source tag written with every log entry from this view model.
    /// </summary>
    private const string Source = "PDFPrinter";

    private readonly XamlRoot _xamlRoot;

    /// <summary>
    /// True only while RunAsync runs; OnIsLoadingChanged turns this into IsIdle and command-state
    /// updates.
    /// </summary>
    [ObservableProperty] private bool isLoading;
    [ObservableProperty] private bool isEmpty;
    [ObservableProperty] private string serviceWarning = "";
    [ObservableProperty] private bool serviceWarningOpen;

    public ObservableCollection<PDFPrinterModel> Profiles { get; } = new();

    /// <summary>
    /// Has no generated notification of its own, so OnIsLoadingChanged raises it by hand.
    /// </summary>
    public bool IsIdle => !IsLoading;

    public IAsyncRelayCommand AddCommand { get; }
    public IAsyncRelayCommand FixServiceCommand { get; }

    public PDFPrinterViewModel(XamlRoot xamlRoot)
    {
        _xamlRoot = xamlRoot;
        AddCommand = new AsyncRelayCommand(AddAsync, () => !IsLoading);
        FixServiceCommand = new AsyncRelayCommand(FixServiceAsync, () => !IsLoading);
        // The task is discarded, so the constructor returns before Profiles is filled.
        _ = LoadAsync();
    }

    partial void OnIsLoadingChanged(bool value)
    {
        OnPropertyChanged(nameof(IsIdle));
        AddCommand.NotifyCanExecuteChanged();
        FixServiceCommand.NotifyCanExecuteChanged();
    }

    // ---------- reload ----------

    private async Task LoadAsync()
    {
        try
        {
            // The listing runs on the thread pool, and the rest of the method resumes on the
            // caller's context before Profiles is touched.
            var printers = await Task.Run(PdfPrinter.List);
            Profiles.Clear();
            foreach (var p in printers)
            {
                // The badge prefers an own folder, then a non-empty machine folder, else the
                // default. A paper size that does not normalise to Letter is shown as A4.
                Profiles.Add(new PDFPrinterModel
                {
                    PrinterName = p.Name,
                    UserFolder = p.Folder,
                    HasOwnFolder = p.OwnFolder != null,
                    MachineFolder = p.MachineFolder,
                    PortFilePattern = p.Pattern,
                    PaperSize = p.PaperSize,
                    PoolPath = p.Folder,
                    Badge = Loc.Get(p.OwnFolder != null ? "Printer_BadgeOwn" : p.MachineFolder.Length > 0 ? "Printer_BadgeAll" : "Printer_BadgeDefault"),
                    Details = Loc.Format("Printer_CardDetails", p.Pattern,
                        PdfPrinterProtocol.NormalizePaperSize(p.PaperSize) == PdfPrinterProtocol.PaperLetter ? "US Letter" : "A4")
                });
            }
        }
        catch (Exception ex)
        {
            // If the listing throws, Profiles is never cleared and keeps its previous cards; the
            // error is only logged.
            App.Logger.Log(LogLevel.Error, Source, "Could not list the PDF printers: " + ex.Message, ex.ToString());
        }

        // Set on success and failure alike, after the catch.
        IsEmpty = Profiles.Count == 0;
        await CheckServiceAsync();
    }

    private async Task CheckServiceAsync()
    {
        // With no printers, the service is not queried and the warning stays closed.
        if (Profiles.Count == 0) { ServiceWarningOpen = false; return; }

        var state = await Task.Run(CybevoServiceStatus.Check);

        // Ok, and any state not listed here, maps to null, which hides the warning.
        string? text = state switch
        {
            CybevoServiceStatus.State.Missing => "Printer_ServiceMissing",
            CybevoServiceStatus.State.Outdated => "Printer_ServiceOutdated",
            CybevoServiceStatus.State.Stopped => "Printer_ServiceStopped",
            _ => null
        };

        ServiceWarning = text != null ? Loc.Get(text) : "";
        ServiceWarningOpen = text != null;
    }

    // ---------- add / edit ----------

    private async Task AddAsync()
    {
        // Suggest a free name.
        string name = "CYBEVO";
        // Tries CYBEVO, then CYBEVO1, CYBEVO2 and so on. If CYBEVO and CYBEVO1 exist, the loop
        // moves on from CYBEVO1 and stops at CYBEVO2, comparing names without regard to case.
        int n = 1;
        while (Exists(name)) name = "CYBEVO" + n++;

        var form = new PDFPrinterModel
        {
            PrinterName = name,
            UserFolder = PdfPrinter.DefaultFolder(name),
            PoolPath = PdfPrinter.DefaultFolder(name),
            PortFilePattern = PdfPrinterProtocol.DefaultPattern,
            PaperSize = PdfPrinterProtocol.DefaultPaperSize
        };

        // Check runs with isNew true, so a name already in Profiles is refused, and saving happens
        // only when the dialog reports true.
        if (await PrinterDialog.ShowAsync(_xamlRoot, form, isNew: true, f => Task.FromResult(Check(f, true))))
            await SaveAsync(form);
    }

    /// <summary>Edit a profile, opening the same dialog as adding one.</summary>
    public async Task EditAsync(PDFPrinterModel printer)
    {
        if (IsLoading) return;

        // The dialog works on a copy, so the listed card changes only through the reload after
        // saving. Scope is All only when there is no own folder and a machine folder exists, and
        // PoolPath starts from UserFolder.
        var form = new PDFPrinterModel
        {
            PrinterName = printer.PrinterName,
            UserFolder = printer.UserFolder,
            HasOwnFolder = printer.HasOwnFolder,
            MachineFolder = printer.MachineFolder,
            PortFilePattern = printer.PortFilePattern,
            PaperSize = printer.PaperSize,
            PoolPath = printer.UserFolder,
            Scope = !printer.HasOwnFolder && printer.MachineFolder.Length > 0 ? PDFPrinterModel.ScopeAll : PDFPrinterModel.ScopeUser
        };

        // isNew is false here, so the printer's own name does not fail the duplicate check.
        if (await PrinterDialog.ShowAsync(_xamlRoot, form, isNew: false, f => Task.FromResult(Check(f, false))))
            await SaveAsync(form);
    }

    private bool Exists(string name) =>
        Profiles.Any(p => string.Equals(p.PrinterName, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// For All, the folder is only trimmed; for a single user it is passed through NormalizePath.
    /// The paper size is always normalised.
    /// </summary>
    private static (string Name, bool All, string PoolPath, string Pattern, string Paper) Read(PDFPrinterModel form)
    {
        bool all = form.Scope == PDFPrinterModel.ScopeAll;
        string poolPath = all ? (form.PoolPath ?? "").Trim()
                              : ConverterHelper.NormalizePath(form.PoolPath ?? "");
        return ((form.PrinterName ?? "").Trim(), all, poolPath,
            (form.PortFilePattern ?? "").Trim(), PdfPrinterProtocol.NormalizePaperSize(form.PaperSize));
    }

    private string? Check(PDFPrinterModel form, bool isNew)
    {
        var (name, all, poolPath, pattern, paper) = Read(form);

        // Each ??= runs only while no error has been found, so the first failure wins, in this
        // order: name, duplicate, folder, pattern, paper, then the local check.
        string? error = PdfPrinterProtocol.CheckName(name)
            ?? (isNew && Exists(name) ? Loc.Format("Printer_NameExists", name) : null);

        // A folder is optional.
        error ??= poolPath.Length == 0 ? null : PdfPrinterProtocol.CheckFolder(poolPath, all);
        error ??= PdfPrinterProtocol.CheckPattern(pattern) ?? PdfPrinterProtocol.CheckPaperSize(paper);

        if (error == null && poolPath.Length > 0)
        {
            // Runs only when everything else passed and a folder was given. Only an
            // InvalidOperationException becomes the message; any other exception propagates.
            try { PdfPrinter.CheckLocal(poolPath); }
            catch (InvalidOperationException ex) { error = ex.Message; }
        }

        // Null means the form is valid.
        return error;
    }

    private async Task SaveAsync(PDFPrinterModel form)
    {
        var (name, all, poolPath, pattern, paper) = Read(form);
        // Null for a new printer, which forces a full install below.
        var existing = Profiles.FirstOrDefault(p => string.Equals(p.PrinterName, name, StringComparison.OrdinalIgnoreCase));

        // The machine-wide folder, used as-is.
        string machineFolder = all ? poolPath : existing?.MachineFolder ?? "";

        // Your own folder: empty means none.
        string? own = all ? null : poolPath.Length > 0 ? poolPath : null;
        // A printer without an own folder shows its fallback folder as UserFolder, so leaving that
        // value untouched must not turn it into a pinned own folder.
        if (existing is { HasOwnFolder: false } && string.Equals(own, existing.UserFolder, StringComparison.OrdinalIgnoreCase))
            own = null;   // unchanged from the printer's own folder

        // Only the user folder changed: pattern, paper and machine folder (compared
        // case-sensitively) all match, and the service is Ok. Short-circuiting means the service
        // is queried only when everything before it matches.
        bool settingsOnly = existing != null
            && existing.PortFilePattern == pattern
            && PdfPrinterProtocol.NormalizePaperSize(existing.PaperSize) == paper
            && string.Equals(existing.MachineFolder, machineFolder, StringComparison.Ordinal)
            && (await Task.Run(CybevoServiceStatus.Check)) == CybevoServiceStatus.State.Ok;

        if (settingsOnly)
        {
            // Skips the reinstall; SaveFolderAsync does its own refresh and reload.
            await SaveFolderAsync(name, own);
            return;
        }

        // Any other change reinstalls the printer with the machine-wide settings.
        await RunAsync(async () =>
        {
            var answer = await PdfPrinter.InstallAsync(name, machineFolder, pattern, paper);
            // Only when the printer really was installed.
            if (answer.Ok) SetOwnFolder(name, own);
            return answer;
        }, Loc.Format("Printer_Updated", name));
    }

    /// <summary>Points the profile at its own folder, or at the folder for every user.</summary>
    private static void SetOwnFolder(string name, string? folder)
    {
        // A null folder removes the per-user folder, so the printer falls back to the folder for
        // all users.
        if (folder != null) PdfPrinter.SetUserFolder(name, folder);
        else PdfPrinter.ForgetUserFolder(name);
    }

    /// <summary>Where this printer's prints go: your own folder, or the folder for every user.</summary>
    private async Task SaveFolderAsync(string name, string? folder)
    {
        try
        {
            SetOwnFolder(name, folder);

            App.Logger.Log(LogLevel.Success, Source, folder != null
                ? $"PDF printer \"{name}\": your prints are saved in {folder}."
                : $"PDF printer \"{name}\": your prints follow the folder for all users.", "");

            // The success toast uses a 2000 ms value, the same as RunAsync.
            await Dialog.T1(LogLevel.Success, Loc.Get("Common_OK"), Loc.Format("Printer_Updated", name), _xamlRoot,
                null, 2000);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException or UnauthorizedAccessException)
        {
            App.Logger.Log(LogLevel.Error, Source, ex.Message, ex.ToString());
            await Dialog.D1(_xamlRoot, LogLevel.Error, Loc.Get("Window_Printer"), ex.Message);
        }

        // Runs whether or not the folder change succeeded.
        PdfPrinterListener.Refresh();
        await LoadAsync();
    }

    // ---------- delete ----------

    public async Task DeleteAsync(PDFPrinterModel printer)
    {
        if (IsLoading) return;

        // DefaultButton is Close, so pressing Enter cancels rather than deletes.
        var dialog = new ContentDialog
        {
            XamlRoot = _xamlRoot,
            Title = Loc.Get("Printer_DeleteTitle"),
            Content = new TextBlock { Text = Loc.Format("Printer_DeleteConfirm", printer.PrinterName), TextWrapping = TextWrapping.Wrap },
            PrimaryButtonText = Loc.Get("Common_Delete"),
            CloseButtonText = Loc.Get("Common_Cancel"),
            DefaultButton = ContentDialogButton.Close
        };

        if (await dialog.ShowAsync() != ContentDialogResult.Primary) return;

        string name = printer.PrinterName;
        await RunAsync(async () =>
        {
            var answer = await PdfPrinter.RemoveAsync(name);
            // The stored user folder is dropped only when removal succeeded.
            if (answer.Ok) PdfPrinter.ForgetUserFolder(name);
            return answer;
        }, Loc.Format("Printer_Deleted", name));
    }

    // ---------- actions ----------

    /// <summary>Create the folder if it does not exist yet, and bring it up in Explorer.</summary>
    public async Task OpenFolderAsync(PDFPrinterModel printer)
    {
        try
        {
            // Creating an existing directory is a no-op. The path is quoted so Explorer receives
            // folders with spaces as one argument.
            Directory.CreateDirectory(printer.UserFolder);
            Process.Start(new ProcessStartInfo("explorer.exe", "\"" + printer.UserFolder + "\"") { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, Source, ex.Message, ex.ToString());
            await Dialog.D1(_xamlRoot, LogLevel.Error, Loc.Get("Window_Printer"), ex.Message);
        }
    }

    private async Task FixServiceAsync()
    {
        // Reinstalls with the first profile's settings only; without profiles there is nothing to
        // install against.
        var profile = Profiles.FirstOrDefault();
        if (profile == null) return;

        await RunAsync(() => PdfPrinter.InstallAsync(profile.PrinterName, profile.MachineFolder,
                profile.PortFilePattern, PdfPrinterProtocol.NormalizePaperSize(profile.PaperSize)),
            Loc.Get("Printer_ServiceFixed"));
    }

    // ---------- helpers ----------

    private async Task RunAsync(Func<Task<PdfPrinterAnswer>> call, string successText)
    {
        // Set before the call and cleared in finally, so the commands come back on even after a
        // failure.
        IsLoading = true;
        try
        {
            var answer = await call();
            if (answer.Ok)
            {
                App.Logger.Log(LogLevel.Success, Source, answer.Message, "");
                await Dialog.T1(LogLevel.Success, Loc.Get("Common_OK"), successText, _xamlRoot, null, 2000);
            }
            else
            {
                App.Logger.Log(LogLevel.Error, Source, answer.Message, "");
                await Dialog.D1(_xamlRoot, LogLevel.Error, Loc.Get("Window_Printer"), answer.Message);
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation is shown as a warning with the admin-declined text and is not logged.
            await Dialog.T1(LogLevel.Warning, Loc.Get("Window_Printer"), Loc.Get("Printer_AdminDeclined"), _xamlRoot, null, 2500);
        }
        catch (Exception ex)
        {
            App.Logger.Log(LogLevel.Error, Source, ex.Message, ex.ToString());
            await Dialog.D1(_xamlRoot, LogLevel.Error, Loc.Get("Window_Printer"), ex.Message);
        }
        finally
        {
            IsLoading = false;
        }

        // Runs after every outcome, including failures and cancellation.
        PdfPrinterListener.Refresh();
        await LoadAsync();
    }
}

using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace CYBEVO.Services;

/// <summary>
/// CYBEVO's own PDF printers: reads their declarations from the machine's registry, keeps
/// the current user's own folder for each, and installs or removes a printer through the
/// embedded helper (PrinterHost/CYBEVO.PrinterHost.exe). The helper is unpacked into the
/// current user's local application data, checked against its embedded hash, started with
/// the Windows elevation prompt and answers as JSON.
/// </summary>
static class PdfPrinter
{
    private const string Resource = "PrinterHost/CYBEVO.PrinterHost.exe";
    private const string ExeName = "CYBEVO.PrinterHost.exe";
    private const int ERROR_CANCELLED = 1223;
    private const string MachineBase = @"SOFTWARE\CYBEVO\PdfPrinters";
    private const string UserBase = @"Software\CYBEVO\PdfPrinters";

    /// <summary>
    /// Only one helper run at a time, so the user never faces two elevation prompts at once. It is
    /// taken before the try and released in its finally.
    /// </summary>
    private static readonly SemaphoreSlim RunLock = new(1, 1);
    /// <summary>
    /// The embedded helper's bytes and their SHA-256 are loaded once, on the first run, and reused
    /// afterwards.
    /// </summary>
    private static byte[]? _bytes;
    private static byte[]? _sha;

    /// <summary>One PDF printer, as found in the machine's declarations.</summary>
    public sealed record Info(
        string Name,
        string Folder,    // effective folder, where the reception is watched
        string? OwnFolder, // the folder of this user's own declaration
        string MachineFolder,
        string Pattern,
        string PaperSize);

    [System.Runtime.InteropServices.DllImport("winspool.drv", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    private static extern bool OpenPrinter(string name, out nint handle, nint defaults);

    [System.Runtime.InteropServices.DllImport("winspool.drv", SetLastError = true)]
    private static extern bool ClosePrinter(nint handle);

    [System.Runtime.InteropServices.DllImport("winspool.drv", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    private static extern bool GetPrinter(nint handle, int level, nint buffer, int size, out int needed);

    /// <summary>
    /// The machine's PDF printers, as declared in the registry, with where the user's own
    /// copy of each sits. Only printers whose print port is CYBEVO's port for that name are
    /// listed, sorted by name.
    /// </summary>
    public static List<Info> List()
    {
        // Keyed case-insensitively, so declarations whose names differ only in case collapse into
        // one entry, and the later one wins.
        var found = new Dictionary<string, Info>(StringComparer.OrdinalIgnoreCase);
        using (var machine = Registry.LocalMachine.OpenSubKey(MachineBase))
        {
            if (machine == null) return [];
            foreach (var name in machine.GetSubKeyNames())
            {
                using var identity = machine.OpenSubKey(name);
                // A declaration without a string Folder or Pattern is skipped, not reported.
                if (identity?.GetValue("Folder") is not string folder) continue;
                if (identity.GetValue("Pattern") is not string pattern) continue;
                // The receiver is built only to learn the effective folder. It is disposed right
                // away, and its log callback does nothing.
                using var destination = PdfPrinterReceiver.ForCurrentUser(new(name, folder, pattern),
                                                      new(null, ""), (_, _, _) => { });
                found[name] = new(name, destination.Folder, OwnFolder(name), folder, pattern,
                                  PdfPrinterProtocol.NormalizePaperSize(identity.GetValue("Paper") as string));
            }
        }
        // When nothing is declared, no winspool call is made.
        if (found.Count == 0) return [];
        // Not the port name alone: a printer with the same name on an unrelated port
        // would otherwise be answered to with another printer's files.
        return (found.Values
                     .Where(p => string.Equals(PrinterPort(p.Name), PdfPrinterProtocol.PortName(p.Name), StringComparison.OrdinalIgnoreCase))
                     .ToList())
                    .OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
                    .ToList();
    }

    /// <summary>Where the named printer's declaration puts the PDFs; null if it has none.</summary>
    public static string? FolderOf(string name)
    {
        using var identity = Registry.LocalMachine.OpenSubKey(MachineBase + "\\" + name);
        if (identity?.GetValue("Folder") is not string folder) return null;
        if (identity.GetValue("Pattern") is not string pattern) return null;
        using var destination = PdfPrinterReceiver.ForCurrentUser(new(name, folder, pattern),
                                              new(null, ""), (_, _, _) => { });
        return destination.Folder;
    }

    /// <summary>
    /// The folder CYBEVO suggests for a new printer, based on the user's Documents folder.
    /// </summary>
    public static string DefaultFolder(string name)
    {
        var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        if (documents.Length == 0)
            documents = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents");
        return PdfPrinterReceiver.DefaultFolder(documents, name);
    }

    /// <summary>
    /// Gives this logon's user his or her own folder for one of the machine printers, in
    /// the user's own registration. Writing the user's registry needs no administrator rights.
    /// </summary>
    /// <exception cref="InvalidOperationException">The folder lies on a network drive.</exception>
    public static void SetUserFolder(string name, string folder)
    {
        CheckLocal(folder);
        Directory.CreateDirectory(folder);
        using var mine = Registry.CurrentUser.CreateSubKey(UserBase + "\\" + name);
        mine.SetValue("Folder", folder, RegistryValueKind.String);
    }

    /// <summary>
    /// This logon's user's own folder for the named printer, if one is set and valid;
    /// null otherwise.
    /// </summary>
    public static string? OwnFolder(string name)
    {
        using var mine = Registry.CurrentUser.OpenSubKey(UserBase + "\\" + name);
        return mine?.GetValue("Folder") is string folder
               && PdfPrinterProtocol.CheckFolder(folder, false) == null ? folder : null;
    }

    /// <summary>
    /// Removes this user's own folder for the named printer, so the machine's declaration
    /// applies again.
    /// </summary>
    public static void ForgetUserFolder(string name)
    {
        using var users = Registry.CurrentUser.OpenSubKey(UserBase, true);
        users?.DeleteSubKeyTree(name, throwOnMissingSubKey: false);
    }

    /// <summary>
    /// The PDFs must sit on a drive of this PC: the service saves them and cannot write
    /// to network folders.
    /// </summary>
    public static void CheckLocal(string folder)
    {
        DriveType type;
        try
        {
            // A UNC path or a relative path makes DriveInfo throw ArgumentException, which is
            // caught below.
            type = new DriveInfo(Path.GetPathRoot(folder)!).DriveType;
        }
        catch (ArgumentException)
        {
            type = DriveType.Unknown;  // no drive letter (UNC), left to the destination's own check
        }
        if (type == DriveType.Network)
            throw new InvalidOperationException(
                folder + " is on a network drive. Choose a folder on this PC: the CYBEVO "
                 + "service saves the PDFs and cannot write to network folders.");
    }

    /// <summary>The printer's print port name, as winspool reports it; null if the printer is gone.</summary>
    private static string? PrinterPort(string name)
    {
        // A printer that cannot be opened gives null, so List drops it.
        if (!OpenPrinter(name, out var handle, nint.Zero)) return null;
        try
        {
            // This first call passes no buffer and only asks for the size. Its failure is
            // expected.
            GetPrinter(handle, 2, nint.Zero, 0, out var needed);
            if (needed <= 0) return null;
            var buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(needed);
            try
            {
                // The port name is the fourth pointer in the structure: offset 3 × 8 = 24 bytes in
                // a 64-bit process.
                return GetPrinter(handle, 2, buffer, needed, out _)
                    // PRINTER_INFO_2 begins with pServerName, pPrinterName, pShareName, pPortName
                    ? System.Runtime.InteropServices.Marshal.PtrToStringUni(System.Runtime.InteropServices.Marshal.ReadIntPtr(buffer, 3 * nint.Size))?.Trim()
                    : null;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }
        finally
        {
            // The handle is closed on every path, including a failed GetPrinter.
            ClosePrinter(handle);
        }
    }

    public static Task<PdfPrinterAnswer> InstallAsync(string name, string machineFolder, string pattern, string paperSize)
        => RunAsync(new()
        {
            Action = "Install",
            Name = name,
            Folder = machineFolder,
            Pattern = pattern,
            PaperSize = paperSize
        });

    public static Task<PdfPrinterAnswer> RemoveAsync(string name)
        => RunAsync(new() { Action = "Remove", Name = name });

    private static async Task<PdfPrinterAnswer> RunAsync(PdfPrinterRequest request)
    {
        await RunLock.WaitAsync();
        var dir = Path.Combine(Path.GetTempPath(), "CYBEVO");
        // A fresh name per run keeps concurrent CYBEVO instances from reading each other's
        // request.
        var requestFile = Path.Combine(dir, $"printer-{Guid.NewGuid():N}.json");
        // The helper writes its answer beside the request, under the request's name plus
        // ".answer".
        var answerFile = requestFile + ".answer";
        try
        {
            var exe = await EnsureExtractedAsync();
            Directory.CreateDirectory(dir);
            // UTF-8 without a byte-order mark.
            await File.WriteAllTextAsync(requestFile, JsonConvert.SerializeObject(request), new System.Text.UTF8Encoding(false));

            int exitCode;
            // The file stays open with FileShare.Read while the helper runs. Nobody can rewrite it
            // between the hash check and the start, and it can still be read and executed.
            using (var pinned = new FileStream(exe, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                if (!SHA256.HashData(pinned).AsSpan().SequenceEqual(_sha!))
                    throw new InvalidOperationException("The printer helper " + exe + " was changed on disk. Try again; CYBEVO unpacks it anew.");

                var start = new ProcessStartInfo(exe)
                {
                    UseShellExecute = true,   // lets Windows raise the elevation prompt
                    Verb = "runas",
                    Arguments = "\"" + requestFile + "\"",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    WorkingDirectory = Path.GetDirectoryName(exe)
                };
                Process proc;
                try
                {
                    proc = Process.Start(start)
                        ?? throw new System.ComponentModel.Win32Exception("no process");
                }
                catch (System.ComponentModel.Win32Exception ex) when (ex.NativeErrorCode == ERROR_CANCELLED)
                {
                    throw new OperationCanceledException("Administrator rights were not granted.");
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    throw new InvalidOperationException(
                               $"The printer helper could not be started ({ex.Message}). Security software or an AppLocker policy may block {exe}.");
                }
                using (proc)
                {
                    // The answer file is only checked once the helper has exited.
                    await proc.WaitForExitAsync();
                    exitCode = proc.ExitCode;
                }
            }
            // No answer file means the helper stopped before answering. The exit code is kept for
            // the message.
            if (!File.Exists(answerFile))
                throw new InvalidOperationException($"The printer helper ended without an answer (exit code {exitCode}).");
            return JsonConvert.DeserializeObject<PdfPrinterAnswer>(await File.ReadAllTextAsync(answerFile, System.Text.Encoding.UTF8))
                ?? throw new InvalidOperationException("The printer helper gave an empty answer.");
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            throw new InvalidOperationException("The printer helper could not be run: " + ex.Message);
        }
        finally
        {
            // Both files are removed on every path. Deletion errors are ignored so they cannot
            // hide the real outcome.
            try { File.Delete(requestFile); } catch { }
            try { File.Delete(answerFile); } catch { }
            RunLock.Release();
        }
    }

    /// <summary>
    /// Writes the embedded helper out once per version (verified rather than re-copied;
    /// a changed file is rewritten) and evicts every other version's directory.
    /// </summary>
    private static async Task<string> EnsureExtractedAsync()
    {
        if (_bytes == null)
        {
            using var res = Assembly.GetExecutingAssembly().GetManifestResourceStream(Resource)
                ?? throw new InvalidOperationException("This CYBEVO build has no printer helper. Install the current CYBEVO version.");
            using var ms = new MemoryStream();
            await res.CopyToAsync(ms);
            _bytes = ms.ToArray();
            _sha = SHA256.HashData(_bytes);
        }

        var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CYBEVO", "PrinterHost");
        // Each embedded version gets its own directory, named by the first 16 hex digits (64 bits)
        // of its hash.
        var dir = Path.Combine(root, Convert.ToHexString(_sha!)[..16]);
        var exe = Path.Combine(dir, ExeName);
        // A copy already on disk is reused only if its hash matches the embedded one.
        if (IsGenuine(exe)) return exe;

        Directory.CreateDirectory(dir);
        // Written under a unique temporary name and then moved, so a partly written exe never sits
        // at the final path.
        var tmp = exe + "." + Guid.NewGuid().ToString("N") + ".tmp";
        await File.WriteAllBytesAsync(tmp, _bytes);
        try { File.Move(tmp, exe, overwrite: true); } finally { try { File.Delete(tmp); } catch { } }

        // Every other version's directory is removed. Failures, for example a file still in use,
        // are ignored and retried at the next extraction.
        foreach (var d in Directory.GetDirectories(root).Where(d => !string.Equals(d, dir, StringComparison.OrdinalIgnoreCase)))
            try { Directory.Delete(d, true); } catch { }
        return exe;
    }

    private static bool IsGenuine(string path)
    {
        // An unreadable file counts as not genuine and gets rewritten.
        try { return File.Exists(path) && SHA256.HashData(File.ReadAllBytes(path)).AsSpan().SequenceEqual(_sha!); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { return false; }
    }
}

using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// The wire between CYBEVO and the bundled 32-bit MAPI helper used for 32-bit mail
/// programs. The helper is embedded into the plugin DLL as a manifest resource, is
/// unpacked to %LOCALAPPDATA%\CYBEVO\MapiHost32, gets the request as JSON on its
/// standard input and answers with one JSON line on its standard output.
/// </summary>
internal static class MapiHost32
{
    private const string Resource = "MapiHost32/CYBEVO.MapiHost32.exe";
    private const string ExeName = "CYBEVO.MapiHost32.exe";

    [DllImport("user32.dll")]
    private static extern bool AllowSetForegroundWindow(int processId);

    private static byte[]? _bytes;
    private static byte[]? _sha;
    private static bool _cleaned;
    private static readonly SemaphoreSlim ExtractLock = new(1, 1);

    /// <summary>
    /// Unpacks the helper (once per CYBEVO build - the directory name carries the
    /// first eight bytes of the SHA-256 in hex), sends the request as JSON on
    /// STDIN and waits for the answer line. Returns the MAPI completion code.
    /// </summary>
    public static async Task<uint> SendAsync(MapiRequest request, string label, CancellationToken ct)
    {
        string helper = await EnsureExtractedAsync(ct);

        var startInfo = new ProcessStartInfo(helper)
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardInputEncoding = new UTF8Encoding(false),
            StandardOutputEncoding = Encoding.UTF8,
            StandardErrorEncoding = Encoding.UTF8,
            WorkingDirectory = Path.GetDirectoryName(helper)
        };

        Process proc;
        try
        {
            proc = Process.Start(startInfo) ?? throw new Win32Exception("no process");
        }
        catch (Win32Exception ex)
        {
            throw new InvalidOperationException(
                $"{label} is a 32-bit mail program; CYBEVO sends through its 32-bit mail helper, which could not be started " +
                $"({ex.Message}). Security software or an AppLocker policy may block {helper}.");
        }

        using (proc)
        {
            // Allow the helper to bring the mail program's window to the foreground.
            try { AllowSetForegroundWindow(proc.Id); } catch { /* advisory only */ }

            var stderr = proc.StandardError.ReadToEndAsync();
            // Observes a failed stderr read so it does not go unobserved; the text is used only if
            // the helper gives no answer.
            _ = stderr.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);

            try
            {
                // The whole request goes as one JSON text; closing the input right after marks its
                // end for the helper.
                await proc.StandardInput.WriteAsync(JsonConvert.SerializeObject(request)).WaitAsync(ct);
                proc.StandardInput.Close();
            }
            catch (IOException)
            {
                // The host died before taking the request - the missing answer is
                // reported below together with its exit code.
            }
            catch (OperationCanceledException)
            {
                // A cancelled wait would otherwise leave the helper, and any mail window it
                // opened, running.
                try { proc.Kill(entireProcessTree: true); } catch { }
                throw;
            }

            string? line;
            try
            {
                line = await proc.StandardOutput.ReadLineAsync().WaitAsync(ct);
            }
            catch (OperationCanceledException)
            {
                try { proc.Kill(entireProcessTree: true); } catch { }
                throw;
            }

            // An empty or missing line means the helper ended or closed its output without
            // answering.
            if (string.IsNullOrWhiteSpace(line))
            {
                string exit = "";
                try
                {
                    // Waits at most 5 seconds for the exit code so a hung helper cannot block the
                    // error.
                    using var wait = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await proc.WaitForExitAsync(wait.Token);
                    exit = $" (exit code {proc.ExitCode})";
                }
                catch { /* no exit within the window */ }

                string diag = "";
                // The stderr text is used only if it has already been read in full; an unfinished
                // read is not awaited.
                if (stderr.IsCompleted)
                    diag = Tail((await stderr).Trim(), 400);

                throw new InvalidOperationException(
                    $"The 32-bit mail helper for {label} stopped without an answer{exit}. " +
                    (diag.Length > 0 ? diag : label + " may have crashed while taking the mail; check that it opens and sends normally."));
            }

            JObject answer;
            try
            {
                answer = JObject.Parse(line);
            }
            catch (JsonException)
            {
                throw new InvalidOperationException("The 32-bit mail helper for " + label + " gave an unreadable answer: " + Tail(line, 200));
            }

            // A Code field is the MAPI completion code and is returned as is, even when it reports
            // a failure.
            if (answer["Code"] is JValue code)
                return (uint)code;

            if (answer.Value<bool?>("LoadError") == true)
            {
                // A load error means the mail program's MAPI library could not be loaded in the
                // helper; NoExport and the Win32 code travel with it.
                throw new MapiLoadException(
                    answer.Value<string>("Message") ?? "",
                    answer.Value<int?>("Win32") ?? 0,
                    answer.Value<bool?>("NoExport") == true);
            }

            throw new InvalidOperationException("The 32-bit mail helper for " + label + " failed: " + (answer.Value<string>("Fatal") ?? line));
        }
    }

    /// <summary>
    /// Makes sure the helper for this build sits in the user's local settings, and
    /// returns its path. Every CYBEVO build has a different SHA-256, so each build gets
    /// its own directory instead of overwriting a possibly locked file; superseded
    /// directories are removed once per session.
    /// </summary>
    private static async Task<string> EnsureExtractedAsync(CancellationToken ct)
    {
        await ExtractLock.WaitAsync(ct);
        try
        {
            // The embedded bytes and their hash are read once per process and reused for every
            // later call.
            if (_bytes == null)
            {
                using var res = Assembly.GetExecutingAssembly().GetManifestResourceStream(Resource)
                    ?? throw new InvalidOperationException("This CYBEVO build has no 32-bit mail helper, so 32-bit mail programs cannot be used. Install the current CYBEVO version, or use Client \"Outlook\" or the SMTP action.");
                using var ms = new MemoryStream();
                await res.CopyToAsync(ms, ct);
                _bytes = ms.ToArray();
                _sha = SHA256.HashData(_bytes);
            }

            string root = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CYBEVO", "MapiHost32");
            // The first 16 hex digits of the hash, i.e. eight bytes, name the directory, so each
            // distinct helper gets its own one.
            string dir = Path.Combine(root, Convert.ToHexString(_sha!)[..16]);
            string helper = Path.Combine(dir, ExeName);

            if (!IsGenuine(helper))
            {
                Directory.CreateDirectory(dir);
                // Writing to a unique temp name and then moving keeps a half-written file from
                // ever sitting at the helper's path.
                string tmp = helper + "." + Guid.NewGuid().ToString("N") + ".tmp";
                await File.WriteAllBytesAsync(tmp, _bytes!, ct);
                try
                {
                    File.Move(tmp, helper, overwrite: true);
                }
                catch (IOException) when (IsGenuine(helper))
                {
                    // Another process finished first - both wrote the same bytes.
                }
                finally
                {
                    try { File.Delete(tmp); } catch { }
                }

                // Checked again because a move can succeed while the file still differs, e.g. when
                // it is replaced in between.
                if (!IsGenuine(helper))
                    throw new InvalidOperationException("The 32-bit mail helper in " + dir + " differs from the one in CYBEVO and could not be replaced (is it in use or locked?). Close the mail program's window and try again.");
            }

            if (!_cleaned)
            {
                _cleaned = true;
                // Older helper directories are deleted once per process; ones still in use fail to
                // delete and are left for a later run.
                foreach (var old in Directory.GetDirectories(root).Where(d => !d.Equals(dir, StringComparison.OrdinalIgnoreCase)))
                {
                    try { Directory.Delete(old, recursive: true); } catch { }
                }
            }

            return helper;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            throw new InvalidOperationException("The 32-bit mail helper could not be unpacked to %LOCALAPPDATA%\\CYBEVO\\MapiHost32: " + ex.Message);
        }
        finally
        {
            ExtractLock.Release();
        }
    }

    private static bool IsGenuine(string path)
    {
        try
        {
            // A file counts only if its SHA-256 equals that of the embedded helper; an unreadable
            // file counts as not genuine.
            return File.Exists(path) && SHA256.HashData(File.ReadAllBytes(path)).AsSpan().SequenceEqual(_sha!);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            return false;
        }
    }

    /// <summary>
    /// Keeps the last max characters, e.g. Tail of 500 characters with max 400 gives "..." plus the
    /// last 400.
    /// </summary>
    private static string Tail(string s, int max) => s.Length <= max ? s : "..." + s[^max..];
}

using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Text;

namespace CYBEVO.Services;

/// <summary>
/// Receives the print jobs of CYBEVO's PDF printers while the CYBEVO service does not: each printer prints
/// to the port \\.\pipe\CYBEVO_PDF_&lt;name&gt;; a receiver serves that pipe, reads each job to its end and
/// saves it in the printer's folder under the printer's file name pattern.
/// </summary>
public static class PdfPrinterReceiver
{
    public enum Level { Debug, Info, Warning, Error }

    /// <summary>A printer as declared for the machine; <see cref="Folder"/> may hold %USERNAME%.</summary>
    public sealed record Printer(string Name, string Folder, string Pattern);

    /// <summary>Who printed.</summary>
    public sealed record Sender(SecurityIdentifier? Sid, string UserName);

    /// <summary>Where a job is saved. For the running user there is nothing to release.</summary>
    public sealed class Destination : IDisposable
    {
        public Destination(string folder) => Folder = folder;

        public string Folder { get; }

        public void Dispose() { }
    }

    /// <summary>
    /// The folder for the running user's prints of this printer: the user's own folder when set,
    /// otherwise the machine folder with %USERNAME% expanded.
    /// </summary>
    public static Destination ForCurrentUser(Printer printer, Sender sender, Action<Level, string, string> log)
    {
        var folder = PdfPrinter.OwnFolder(printer.Name)
                     ?? PdfPrinterProtocol.ExpandUserName(printer.Folder, Environment.UserName);
        if (folder is null)
        {
            log(Level.Warning, $"PDF printer \"{printer.Name}\": the user name \"{Environment.UserName}\" cannot be put into the folder {printer.Folder}.", "");
            folder = "";
        }
        return new Destination(folder);
    }

    /// <summary>The folder offered for a new printer.</summary>
    public static string DefaultFolder(string documents, string printerName) => Path.Combine(documents, printerName);

    /// <summary>
    /// Brings <paramref name="running"/> (keyed by printer name) in line with <paramref name="wanted"/>:
    /// starts a receiver for each new printer, replaces one whose printer changed, and ends those no
    /// longer wanted.
    /// </summary>
    public static void Apply(Dictionary<string, Server> running, IEnumerable<Printer> wanted, SecurityIdentifier? user,
                             Func<Printer, Sender, Action<Level, string, string>, Destination> destination,
                             Action<Level, string, string> log)
    {
        var want = new Dictionary<string, Printer>(running.Comparer);
        foreach (var printer in wanted) want[printer.Name] = printer;

        foreach (var name in running.Keys.ToList())
        {
            if (want.TryGetValue(name, out var printer) && printer == running[name].Printer) continue;
            running[name].Dispose();
            running.Remove(name);
        }
        foreach (var printer in want.Values)
        {
            if (running.ContainsKey(printer.Name)) continue;
            try
            {
                running[printer.Name] = new Server(printer, user, destination, log);
                log(Level.Debug, $"PDF printer \"{printer.Name}\": CYBEVO receives its prints.", PdfPrinterProtocol.PortName(printer.Name));
            }
            catch (Exception ex)
            {
                log(Level.Error, $"PDF printer \"{printer.Name}\": cannot receive its prints ({ex.Message}).", ex.ToString());
            }
        }
    }

    /// <summary>
    /// Expands the file name pattern for a job that arrived at <paramref name="time"/>: %Y year, %m %d %H %n %s
    /// month, day, hour, minute, second (two digits), %i the lowest free number from 1; a \ makes a subfolder.
    /// </summary>
    private static string TargetPath(string folder, string pattern, DateTime time)
    {
        string Expand(int counter)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < pattern.Length; i++)
            {
                char ch = pattern[i];
                if (ch == '\\' || ch == '/') { sb.Append(Path.DirectorySeparatorChar); continue; }
                if (ch != '%' || i + 1 >= pattern.Length) { sb.Append(ch); continue; }
                string? part = pattern[i + 1] switch
                {
                    'Y' => time.Year.ToString("0000", CultureInfo.InvariantCulture),
                    'm' => time.Month.ToString("00", CultureInfo.InvariantCulture),
                    'd' => time.Day.ToString("00", CultureInfo.InvariantCulture),
                    'H' => time.Hour.ToString("00", CultureInfo.InvariantCulture),
                    'n' => time.Minute.ToString("00", CultureInfo.InvariantCulture),
                    's' => time.Second.ToString("00", CultureInfo.InvariantCulture),
                    'i' => counter.ToString(CultureInfo.InvariantCulture),
                    _ => null,
                };
                if (part is null) { sb.Append(ch); continue; }
                sb.Append(part);
                i++;
            }
            return Path.Combine(folder, sb.ToString());
        }

        if (!pattern.Contains("%i", StringComparison.Ordinal)) return Expand(0);
        for (int counter = 1; ; counter++)
        {
            var path = Expand(counter);
            if (!File.Exists(path)) return path;
        }
    }

    /// <summary>One running receiver: serves the printer's pipe until disposed.</summary>
    public sealed class Server : IDisposable
    {
        private readonly SecurityIdentifier? _user;
        private readonly Func<Printer, Sender, Action<Level, string, string>, Destination> _destination;
        private readonly Action<Level, string, string> _log;
        private readonly NamedPipeServerStream _pipe;
        private readonly CancellationTokenSource _stop = new();
        private readonly Task _loop;

        public Server(Printer printer, SecurityIdentifier? user,
                      Func<Printer, Sender, Action<Level, string, string>, Destination> destination,
                      Action<Level, string, string> log)
        {
            Printer = printer;
            _user = user;
            _destination = destination;
            _log = log;
            // Created here, so the pipe accepts writers as soon as the receiver exists.
            _pipe = new NamedPipeServerStream(PdfPrinterProtocol.PipeName(printer.Name), PipeDirection.In, 1,
                                              PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            _loop = Task.Run(LoopAsync);
        }

        public Printer Printer { get; }

        private async Task LoopAsync()
        {
            var ct = _stop.Token;
            while (!ct.IsCancellationRequested)
            {
                byte[] job;
                try
                {
                    await _pipe.WaitForConnectionAsync(ct);
                    using var buffer = new MemoryStream();
                    await _pipe.CopyToAsync(buffer, ct);
                    job = buffer.ToArray();
                }
                catch (Exception) when (ct.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception ex)
                {
                    _log(Level.Error, $"PDF printer \"{Printer.Name}\": a print job could not be received ({ex.Message}).", ex.ToString());
                    if (!Reset()) return;
                    continue;
                }
                DateTime arrived = DateTime.Now;
                if (!Reset()) return;
                Save(job, arrived);
            }
        }

        /// <summary>Ends the writer's connection so the pipe can take the next job; false when that fails.</summary>
        private bool Reset()
        {
            try
            {
                if (_pipe.IsConnected) _pipe.Disconnect();
                return true;
            }
            catch (Exception ex) when (!_stop.IsCancellationRequested)
            {
                _log(Level.Error, $"PDF printer \"{Printer.Name}\": the pipe stopped taking print jobs ({ex.Message}).", ex.ToString());
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Save(byte[] job, DateTime arrived)
        {
            try
            {
                using var destination = _destination(Printer, new Sender(_user, Environment.UserName), _log);
                if (string.IsNullOrWhiteSpace(destination.Folder))
                    throw new InvalidOperationException("The printer has no folder for this user.");
                Directory.CreateDirectory(destination.Folder);
                string path;
                while (true)
                {
                    path = TargetPath(destination.Folder, Printer.Pattern, arrived);
                    Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                    try
                    {
                        // CreateNew: a file that appeared meanwhile is never overwritten; the next number is taken.
                        using var file = new FileStream(path, FileMode.CreateNew, FileAccess.Write);
                        file.Write(job);
                        break;
                    }
                    catch (IOException) when (File.Exists(path) && Printer.Pattern.Contains("%i", StringComparison.Ordinal))
                    {
                    }
                }
                _log(Level.Info, $"PDF printer \"{Printer.Name}\": saved {path}", path);
            }
            catch (Exception ex)
            {
                _log(Level.Error, $"PDF printer \"{Printer.Name}\": a print job of {job.Length} bytes could not be saved ({ex.Message}).", ex.ToString());
            }
        }

        public void Dispose()
        {
            if (_stop.IsCancellationRequested) return;
            _stop.Cancel();
            try { _pipe.Dispose(); } catch { }
            try { _loop.Wait(TimeSpan.FromSeconds(2)); } catch { }
            _stop.Dispose();
        }
    }
}

/*
 * Runs one file operation (Upload, Download, List or Delete) against a remote server and records
 * one result row per file. ExecuteAsync resolves variables in a fresh copy of the definition,
 * checks Operation and IfExists, connects through FtpRemote, hands the connection to a Job and
 * disposes it once the operation ends. The Job picks the files (local files for upload; one remote
 * file, a wildcard or a folder walk otherwise) and runs each through TransferAsync, which turns a
 * per-file failure into an Error row instead of stopping the run. Afterwards any Error row marks
 * the action Failed. The counted response is stored on the workflow context in the finally block,
 * so it is stored even when setup throws or the run is cancelled.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using CYBEVO.Helpers;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions;

public class FtpAction : BaseAction<FtpActionDefinition>, IHasSchema
{
    public override string AgentType => "FTP";
    public override string Version => "2.0.0";

    public JObject InputSchema => Definition.InputSchema;
    public JObject OutputSchema => Definition.OutputSchema;

    /// <summary>
    /// Downloads are written to target + this suffix and then moved into place; local files ending
    /// in it are never picked for upload.
    /// </summary>
    private const string PartSuffix = ".part";

    public override async Task<AgentResult> ExecuteAsync(
        WorkflowDefinition wf,
        WorkflowContext ctx,
        CancellationToken ct = default)
    {
        // The result is seeded from the unresolved Definition; the resolved copy below is used
        // only for the work itself.
        var result = CreateResult(JObject.FromObject(Definition));
        var results = new JArray();
        var files = new JArray();
        var meta = new JObject { ["Host"] = Environment.MachineName };

        try
        {
            var resolver = HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), true);

            // The JObject round trip builds a new FtpActionDefinition instance, which the resolver
            // then fills in, leaving Definition itself as configured.
            var def = JObject.FromObject(Definition).ToObject<FtpActionDefinition>()
                      ?? new FtpActionDefinition();
            await resolver.ResolveObjectAsync(def, ct);

            // Operation is matched case- and space-insensitively, so " Upload " becomes "upload";
            // a null Operation becomes "" and is rejected.
            var operation = (def.Operation ?? "").Trim().ToLowerInvariant();
            if (operation is not ("upload" or "download" or "list" or "delete"))
                throw new ArgumentException(
                    $"Unknown Operation '{def.Operation}'. Use Upload, Download, List or Delete.");

            var ifExistsText = (def.IfExists ?? "").Trim().ToLowerInvariant();
            // A blank IfExists means "overwrite", the one mode that never checks whether the
            // target already exists.
            var ifExists = ifExistsText is { Length: > 0 } ? ifExistsText : "overwrite";
            if (ifExists is not ("overwrite" or "skip" or "error"))
                throw new ArgumentException(
                    $"Unknown IfExists '{def.IfExists}'. Use Overwrite, Skip or Error.");

            var (protocol, host, port) = FtpRemote.Endpoint(def);
            meta["Protocol"] = protocol;
            meta["Server"] = $"{host}:{port}";
            App.Logger?.Log(LogLevel.Info, wf.Name, "FTP", LogJson.Obj(new
            {
                F = "FtpActionStart",
                Operation = def.Operation,
                Protocol = protocol,
                Server = $"{host}:{port}",
                User = def.User,
                Source = def.Source,
                Destination = def.Destination
            }));

            // The Job writes into the same results array and warnings list that the response and
            // status are built from.
            var job = new Job(def, ifExists, results, result.Status.Warnings, ct);
            var remote = await FtpRemote.ConnectAsync(def, ct);
            try
            {
                meta["Fingerprint"] = remote.ServerFingerprint;
                switch (operation)
                {
                    case "upload": await job.UploadAsync(remote); break;
                    case "download": await job.DownloadAsync(remote); break;
                    case "delete": await job.DeleteAsync(remote); break;
                    case "list": await job.ListAsync(remote, files); break;
                }
            }
            finally
            {
                // The connection is disposed whether the operation finishes or throws.
                await remote.DisposeAsync();
            }

            // Per-file failures arrive only as rows; e.g. three rows with one Error add one
            // "source: message" line and make the state Failed.
            var errors = results.Where(r => r["Status"]?.ToString() == "Error").ToList();
            foreach (var error in errors)
                result.Status.Errors.Add($"{error["Source"]}: {error["Message"]}");

            result.Status.State = errors.Count == 0 ? "Completed" : "Failed";
        }
        catch (OperationCanceledException)
        {
            // The state is recorded before rethrowing, and the finally block still stores the
            // partial results.
            result.Status.State = "Cancelled";
            throw;
        }
        catch (Exception ex)
        {
            // Validation, connection or selection errors land here, usually before any row exists,
            // so all counts are zero.
            result.Status.State = "Failed";
            result.Status.Errors.Add(ex.GetBaseException().Message);
            App.Logger?.Log(LogLevel.Error, wf.Name, "FTP", LogJson.Obj(new
            {
                F = "FtpActionError",
                Error = ex.GetBaseException().Message
            }));
        }
        finally
        {
            result.Status.MarkEnd();
            var response = new JObject
            {
                ["Results"] = results,
                ["SuccessCount"] = results.Count(r => r["Status"]?.ToString() == "OK"),
                ["SkippedCount"] = results.Count(r => r["Status"]?.ToString() == "Skipped"),
                ["ErrorCount"] = results.Count(r => r["Status"]?.ToString() == "Error")
            };
            // An empty listing still returns an empty Files array; this check reads the Operation
            // of Definition, not of the resolved copy.
            if (files.Count > 0 || string.Equals(
                    Definition.Operation?.Trim(), "List", StringComparison.OrdinalIgnoreCase))
                response["Files"] = files;

            result.Response = response;
            result.Meta = meta;
            ctx.SetActionOutput(this, result);
            App.Logger?.Log(LogLevel.Info, wf.Name, "FTP", LogJson.Obj(new
            {
                F = "FtpActionEnd",
                State = result.Status.State,
                success = response["SuccessCount"],
                skipped = response["SkippedCount"],
                errors = response["ErrorCount"],
                elapsed = result.Status.ElapsedSeconds
            }));
        }

        return result;
    }

    // --- the job behind one Operation on one connection -----------------

    private sealed class Job
    {
        private readonly FtpActionDefinition _def;
        private readonly string _ifExists;
        /// <summary>
        /// Built once from Filter; an empty Filter gives ["*"].
        /// </summary>
        private readonly string[] _patterns;
        private readonly JArray _results;
        private readonly List<string> _warnings;
        private readonly CancellationToken _ct;

        public Job(FtpActionDefinition def, string ifExists, JArray results,
            List<string> warnings, CancellationToken ct)
        {
            _def = def;
            _ifExists = ifExists;
            _patterns = Patterns(def.Filter);
            _results = results;
            _warnings = warnings;
            _ct = ct;
        }

        // --- upload ---------------------------------------------------

        public async Task UploadAsync(IFtpRemote remote)
        {
            var destination = RemoteFolder(_def.Destination);
            var sources = Split(_def.Source);
            if (sources.Count == 0)
                throw new ArgumentException("Source is empty: give the local file(s) or folder to upload.");

            // Each remote parent folder is created at most once per run, however many files go
            // into it.
            var createdFolders = new HashSet<string>(StringComparer.Ordinal);
            foreach (var source in sources)
            {
                var spec = ConverterHelper.NormalizePath(source);
                foreach (var (file, relative) in LocalFiles(spec))
                {
                    _ct.ThrowIfCancellationRequested();
                    var target = FtpRemote.Join(destination, Rename(relative, file));
                    await TransferAsync(file, target, async () =>
                    {
                        var parent = Parent(target);
                        if (parent.Length > 0 && createdFolders.Add(parent))
                            await remote.CreateDirectoryAsync(parent, _ct);
                        // With "overwrite" no existence check is made; otherwise a non-null remote
                        // size means the target exists and ExistsBlocks decides between Skipped
                        // and an Error row.
                        if (_ifExists != "overwrite" &&
                            await remote.FileSizeAsync(target, _ct) != null &&
                            ExistsBlocks(target))
                            return null;

                        // The local size is read before the upload so it can be compared with what
                        // the server reports afterwards.
                        var size = new FileInfo(file).Length;
                        await remote.UploadAsync(file, target, _ct);

                        var remoteSize = await remote.FileSizeAsync(target, _ct)
                                         ?? throw new IOException(
                                             "The file is not on the server after the upload.");
                        // A negative size from the server skips the comparison; a missing file
                        // after upload is always an error.
                        if (remoteSize >= 0 && remoteSize != size)
                            throw new IOException(
                                $"Size check failed: {size} bytes sent, the server has {remoteSize}.");

                        // With Move, the local file is deleted only after the size check has
                        // passed.
                        if (_def.Move)
                            await DeleteSourceAsync(() => { File.Delete(file); return Task.CompletedTask; },
                                file);
                        return size;
                    });
                }
            }
        }

        private IEnumerable<(string File, string Relative)> LocalFiles(string spec)
        {
            // A single existing file uploads under its own name, ignoring Filter and Recursive.
            if (File.Exists(spec)) return [(spec, Path.GetFileName(spec))];

            var folder = spec;
            var patterns = _patterns;
            // a wildcard in the name shows the folder to search in
            var lastName = Path.GetFileName(spec.TrimEnd('\\', '/'));
            // For "C:\data\*.csv", which is not a folder, the search folder becomes "C:\data" and
            // ["*.csv"] replaces the Filter patterns.
            if (!Directory.Exists(spec) && HasWildcard(lastName))
            {
                folder = Path.GetDirectoryName(spec) ?? "";
                patterns = [lastName];
            }

            if (!Directory.Exists(folder))
            {
                // A missing source becomes an Error row and the remaining sources still run.
                Error(spec, "", "File or folder not found.");
                return [];
            }

            var option = _def.Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            // Sorting gives a stable upload order, and relative paths use "/" so they can be
            // joined to remote paths.
            return Directory.EnumerateFiles(folder, "*", option)
                .Where(f => Matches(Path.GetFileName(f), patterns) &&
                            !f.EndsWith(PartSuffix, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .Select(f => (f, Path.GetRelativePath(folder, f).Replace('\\', '/')))
                .ToList();
        }

        // --- download -------------------------------------------------

        public async Task DownloadAsync(IFtpRemote remote)
        {
            var destination = ConverterHelper.NormalizePath(_def.Destination);
            if (destination.Length == 0)
                throw new ArgumentException("Destination is empty: give the local folder to download to.");

            foreach (var (item, relative) in await RemoteFilesAsync(remote))
            {
                _ct.ThrowIfCancellationRequested();
                // The relative remote path is turned into local separators so sub-folders found by
                // a recursive walk are recreated under the destination.
                var target = Path.Combine(destination,
                    Rename(relative, item.Name).Replace('/', Path.DirectorySeparatorChar));
                await TransferAsync(item.Path, target, async () =>
                {
                    // A target that resolves outside the destination, e.g. from a name containing
                    // "..", becomes an Error row before anything is written.
                    if (!IsInsideFolder(destination, target))
                        throw new IOException(
                            $"'{item.Path}' would be written outside the destination folder.");
                    // Skip returns null (a Skipped row); Error throws inside ExistsBlocks and
                    // becomes an Error row.
                    if (File.Exists(target) && ExistsBlocks(target)) return null;

                    Directory.CreateDirectory(Path.GetDirectoryName(target)!);
                    var partial = target + PartSuffix;
                    long size;
                    try
                    {
                        await remote.DownloadAsync(item.Path, partial, _ct);
                        size = new FileInfo(partial).Length;
                        // A negative server size skips the check; a mismatch throws before the
                        // partial file replaces the target.
                        if (item.Size >= 0 && size != item.Size)
                            throw new IOException(
                                $"Size check failed: the server has {item.Size} bytes, {size} arrived.");

                        // overwrite: true is needed because IfExists "overwrite" lets an existing
                        // target reach this point.
                        File.Move(partial, target, overwrite: true);
                    }
                    finally
                    {
                        // After a successful move the partial file is gone, so this only removes
                        // leftovers from a failed or cancelled download.
                        if (File.Exists(partial)) TryDelete(partial);
                    }

                    // With Move, the remote file is deleted only after the local file is in place.
                    if (_def.Move)
                        await DeleteSourceAsync(() => remote.DeleteFileAsync(item.Path, _ct), item.Path);

                    return size;
                });
            }
        }

        // --- delete ---------------------------------------------------

        public async Task DeleteAsync(IFtpRemote remote)
        {
            // Checked here because RemoteFilesAsync treats an empty Source as the folder "" and
            // would delete everything matching there.
            if (Split(_def.Source).Count == 0)
                throw new ArgumentException("Source is empty: give the remote file, folder or pattern to delete.");

            foreach (var (item, _) in await RemoteFilesAsync(remote))
            {
                _ct.ThrowIfCancellationRequested();
                // Delete rows have an empty Destination and report the size the server listed.
                await TransferAsync(item.Path, "", async () =>
                {
                    await remote.DeleteFileAsync(item.Path, _ct);
                    return item.Size;
                });
            }
        }

        // --- list -----------------------------------------------------

        public async Task ListAsync(IFtpRemote remote, JArray files)
        {
            // List adds no result rows, so its counts stay zero unless an exception is raised.
            foreach (var (item, _) in await RemoteFilesAsync(remote))
                files.Add(new JObject
                {
                    ["Name"] = item.Name,
                    ["Path"] = item.Path,
                    ["Size"] = item.Size,
                    ["Modified"] = item.Modified
                });
        }

        // --- the server side: one file, a wildcard, or a folder tree --

        private async Task<List<(RemoteItem Item, string Relative)>> RemoteFilesAsync(IFtpRemote remote)
        {
            var found = new List<(RemoteItem, string)>();
            // An empty Source still runs once with "", which walks the folder "" using the Filter
            // patterns.
            foreach (var source in Split(_def.Source).DefaultIfEmpty(""))
            {
                var spec = RemoteFolder(source);
                var folder = spec;
                var patterns = _patterns;
                if (spec.Length > 0)
                {
                    var item = await remote.GetAsync(spec, _ct);
                    // A plain file is taken as is, without applying the Filter patterns.
                    if (item is { IsDirectory: false })
                    {
                        found.Add((item, item.Name));
                        continue;
                    }

                    // A null item means not found; an existing folder falls through and is walked
                    // with the Filter patterns.
                    if (item is null)
                    {
                        // a name with a wildcard: list its folder and filter
                        var name = spec.TrimEnd('/').Split('/').Last();
                        if (!HasWildcard(name))
                            throw new FileNotFoundException($"'{spec}' was not found on the server.");

                        folder = Parent(spec);
                        patterns = [name];
                    }
                }

                await WalkAsync(folder, "", patterns);
            }
            return found;

            // Patterns apply to file names only; sub-folders are entered whenever Recursive is
            // set, and their files keep their path relative to the start folder.
            async Task WalkAsync(string dir, string relative, string[] patterns)
            {
                foreach (var item in (await remote.ListAsync(dir, _ct))
                         .OrderBy(e => e.Name, StringComparer.OrdinalIgnoreCase))
                {
                    _ct.ThrowIfCancellationRequested();
                    if (item.IsDirectory)
                    {
                        if (_def.Recursive)
                            await WalkAsync(item.Path, FtpRemote.Join(relative, item.Name), patterns);
                    }
                    else if (Matches(item.Name, patterns))
                    {
                        found.Add((item, FtpRemote.Join(relative, item.Name)));
                    }
                }
            }
        }

        // --- bookkeeping ----------------------------------------------

        /// <summary>One file: one row in the result, a failure is a row not a stop.</summary>
        private async Task TransferAsync(string source, string destination, Func<Task<long?>> work)
        {
            try
            {
                // A null size from the work means the existing target was kept.
                var size = await work();
                _results.Add(new JObject
                {
                    ["Source"] = source,
                    ["Destination"] = destination,
                    ["Size"] = size ?? -1,
                    ["Status"] = size == null ? "Skipped" : "OK",
                    ["Message"] = size == null ? "Already exists." : ""
                });
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Error(source, destination, ex.GetBaseException().Message);
            }
        }

        /// <summary>IfExists: true keeps the existing file and counts as Skipped.</summary>
        private bool ExistsBlocks(string target) => _ifExists switch
        {
            "skip" => true,
            "error" => throw new IOException($"'{target}' already exists (IfExists: Error)."),
            _ => false
        };

        /// <summary>The transfer is done; failing to remove the original is only a warning.</summary>
        private async Task DeleteSourceAsync(Func<Task> delete, string source)
        {
            try
            {
                await delete();
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _warnings.Add($"{source}: transferred, but the source could not be deleted: " +
                              ex.GetBaseException().Message);
            }
        }

        /// <summary>
        /// Error rows use -1 for the size, the same value as a null size in TransferAsync.
        /// </summary>
        private void Error(string source, string destination, string message) =>
            _results.Add(new JObject
            {
                ["Source"] = source,
                ["Destination"] = destination,
                ["Size"] = -1,
                ["Status"] = "Error",
                ["Message"] = message
            });

        /// <summary>NewName decides the name under the destination folder.</summary>
        private string Rename(string relative, string sourcePath)
        {
            // Without NewName the relative path is kept as is, including any sub-folders.
            if (string.IsNullOrWhiteSpace(_def.NewName)) return relative;

            var name = ConverterHelper.ReplacePlaceholders(
                _def.NewName, Path.GetFileName(sourcePath.Replace('/', '\\')));
            // Only the last segment is renamed: relative "sub/a.csv" with NewName resolving to
            // "b.csv" gives "sub/b.csv".
            var slash = relative.LastIndexOf('/');
            return slash >= 0 ? relative[..(slash + 1)] + name : name;
        }
    }

    /// <summary>
    /// Entries are separated by ';', trimmed and blanks dropped: "a.txt; ;b.txt" gives ["a.txt",
    /// "b.txt"].
    /// </summary>
    private static List<string> Split(string? text) =>
        (text ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

    private static string[] Patterns(string? filter)
    {
        // Filter accepts ';' or ',' between patterns, e.g. "*.csv, *.txt".
        var patterns = (filter ?? "").Split([';', ','],
            StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return patterns.Length == 0 ? ["*"] : patterns;
    }

    /// <summary>
    /// "*" and "*.*" match every name, including names without a dot; other patterns use
    /// case-insensitive simple wildcard matching.
    /// </summary>
    private static bool Matches(string name, string[] patterns) =>
        patterns.Any(p => p is "*" or "*.*" ||
                          System.IO.Enumeration.FileSystemName.MatchesSimpleExpression(p, name, ignoreCase: true));

    private static bool HasWildcard(string name) => name.IndexOfAny(['*', '?']) >= 0;

    private static bool IsInsideFolder(string folder, string path)
    {
        var root = Path.GetFullPath(folder);
        // The trailing separator stops "C:\out" from accepting "C:\output\x"; the comparison
        // ignores case.
        if (!Path.EndsInDirectorySeparator(root)) root += Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Remote paths use / as separator.</summary>
    private static string RemoteFolder(string? path) =>
        ConverterHelper.NormalizePath(path ?? "").Replace('\\', '/').Trim();

    /// <summary>
    /// "/a/b" gives "/a", "/a" gives "/", "a" gives "", and a trailing slash is ignored.
    /// </summary>
    private static string Parent(string remotePath)
    {
        var slash = remotePath.TrimEnd('/').LastIndexOf('/');
        return slash > 0 ? remotePath[..slash] : slash == 0 ? "/" : "";
    }

    private static void TryDelete(string file)
    {
        try
        {
            // Errors are swallowed so cleanup in a finally block never replaces the exception that
            // caused it.
            if (File.Exists(file)) File.Delete(file);
        }
        catch { }
    }
}

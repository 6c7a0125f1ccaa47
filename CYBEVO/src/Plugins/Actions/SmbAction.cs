/*
 * Runs one file operation (copy, move, list or delete) over local and network paths for a workflow
 * step, and reports the outcome of each file. ExecuteAsync resolves variables into a separate copy
 * of the definition and validates the operation and the IfExists mode. It normalizes the paths,
 * then opens a share connection around the whole run on a worker thread and hands the work to a
 * Job. Job expands every source into files through Collect and Files, and routes each transfer or
 * delete through Record. Record appends one JSON row per file to a results array it shares with
 * ExecuteAsync. ExecuteAsync then derives the state and counts from those rows and stores the
 * result in its finally block, so the output is set even when a step throws.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Enumeration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CYBEVO.Helpers;
using CYBEVO.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

public class SmbAction : BaseAction<SmbActionDefinition>, IHasSchema
{
    public override string AgentType => "SMB";
    public override string Version => "4.0.0";

    public JObject InputSchema => Definition.InputSchema;
    public JObject OutputSchema => Definition.OutputSchema;

    // A file is written as a copy to its final name, read back, and only then renamed onto it.
    // An interrupted copy therefore leaves a .part file behind, never a file under the real name
    // a later read could mistake for a finished one.
    private const string PartSuffix = ".part";

    public override async Task<AgentResult> ExecuteAsync(
        WorkflowDefinition wf,
        WorkflowContext ctx,
        CancellationToken ct = default)
    {
        // The result is seeded from the definition as written, before any variable in it is
        // resolved.
        var result = CreateResult(JObject.FromObject(Definition));
        var results = new JArray();
        var files = new JArray();
        var meta = new JObject { ["Host"] = Environment.MachineName };

        try
        {
            var resolver = HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), true);
            // The JSON round trip yields a separate SmbActionDefinition, so resolving variables
            // into it leaves Definition itself untouched.
            var def = JObject.FromObject(Definition).ToObject<SmbActionDefinition>() ?? new SmbActionDefinition();
            await resolver.ResolveObjectAsync(def, ct);

            // The match ignores case and surrounding spaces, so " Move " is accepted. A null
            // Operation becomes empty and is rejected as unknown.
            var operation = (def.Operation ?? "").Trim().ToLowerInvariant();
            if (operation is not ("copy" or "move" or "list" or "delete"))
                throw new ArgumentException($"Unknown Operation '{def.Operation}'. Use Copy, Move, List or Delete.");

            // A missing or blank IfExists falls back to overwrite. For example, "  Skip " becomes
            // "skip".
            var ifExists = (def.IfExists ?? "").Trim().ToLowerInvariant() is { Length: > 0 } e ? e : "overwrite";
            if (ifExists is not ("overwrite" or "skip" or "rename" or "error"))
                throw new ArgumentException($"Unknown IfExists '{def.IfExists}'. Use Overwrite, Skip, Rename or Error.");

            // List and Delete leave the destination empty. Transfer rejects an empty destination,
            // so only Copy and Move need one.
            var sources = MailInput.CollectPaths(def.Source).Select(ConverterHelper.NormalizePath).ToList();
            var destination = operation is "copy" or "move" ? ConverterHelper.NormalizePath(def.Destination) : "";

            // Destination included: its share needs the same connection as the sources.
            var paths = sources.Append(destination).ToList();
            // OfType<string> drops null results, so paths without a share root, such as the empty
            // destination, add nothing. Roots that differ only in case collapse into one.
            var shares = paths.Select(SmbShare.ShareRoot).OfType<string>().Distinct(StringComparer.OrdinalIgnoreCase).ToList();

            // Recorded before the connection, so a sign-in failure still says who we tried.
            var user = (def.User ?? "").Trim();
            // With no User given, the account the process runs as is recorded, in DOMAIN\name
            // form.
            meta["User"] = user.Length > 0 ? user : $"{Environment.UserDomainName}\\{Environment.UserName}";
            meta["Shares"] = new JArray(shares);

            if (user.Length > 0 && shares.Count == 0)
                result.Status.Warnings.Add("User and Password only apply to network paths (\\\\server\\share\\…); none of the paths is one.");

            // Without this entry a sign-in failure would, at best, be recorded once as a
            // workflow-level error — with no hint that it was SMB, which share, or as whom.
            App.Logger?.Log(LogLevel.Info, wf.Name, "SMB", LogJson.Obj(new
            {
                Message = "SmbActionStart",
                Operation = def.Operation,
                Sources = sources,
                Destination = destination,
                User = meta["User"]?.ToString(),
                Shares = shares,
            }));

            // Job receives the same results array and warnings list as this method, so the rows it
            // adds are read back below once the run ends.
            var job = new Job(def, ifExists, sources, destination, results, result.Status.Warnings, ct);

            // The connection wraps the whole run, so every file call below it is a plain one.
            await Task.Run(() =>
            {
                // The connection is disposed when the lambda exits, whether the switch finishes or
                // throws, so it covers all the file work and nothing after it.
                using var sign = SmbShare.Connect(paths, user, def.Password, result.Status.Warnings);

                // Only list writes into files; the other branches record their work only through
                // results.
                switch (operation)
                {
                    case "copy": job.Transfer(move: false); break;
                    case "move": job.Transfer(move: true); break;
                    case "delete": job.Delete(); break;
                    case "list": job.List(files); break;
                }
            }, ct);

            // One failed file marks the whole action Failed while the other rows still say OK. For
            // example, three OK rows and one Error row give State Failed and a single entry in
            // Errors.
            var failures = results.Where(r => r["Status"]?.ToString() == "Error").ToList();
            foreach (var item in failures)
                result.Status.Errors.Add($"{item["Source"]}: {item["Message"]}");

            result.Status.State = failures.Count == 0 ? "Completed" : "Failed";
        }
        catch (OperationCanceledException)
        {
            // Cancellation is recorded and rethrown to the caller; the finally block still stores
            // whatever rows were written before it.
            result.Status.State = "Cancelled";
            throw;
        }
        catch (Exception exception)
        {
            // Any other exception also ends as Failed with its innermost message, including the
            // ArgumentExceptions thrown before the job starts. The results then hold only the rows
            // recorded before the throw.
            result.Status.State = "Failed";
            result.Status.Errors.Add(exception.GetBaseException().Message);

            App.Logger?.Log(LogLevel.Error, wf.Name, "SMB", LogJson.Obj(new
            {
                Message = "SmbActionError", Error = exception.GetBaseException().Message,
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
                ["ErrorCount"] = results.Count(r => r["Status"]?.ToString() == "Error"),
            };

            // The check uses the unresolved Definition.Operation, so Files appears for List even
            // when empty. For the other operations it appears only if files has entries, and only
            // list fills it.
            if (files.Count > 0 || string.Equals(Definition.Operation?.Trim(), "List", StringComparison.OrdinalIgnoreCase))
                response["Files"] = files;

            result.Response = response;
            result.Meta = meta;

            // This sits in finally so later steps can read the output after success, failure or
            // cancellation alike.
            ctx.SetActionOutput(this, result);

            App.Logger?.Log(LogLevel.Info, wf.Name, "SMB", LogJson.Obj(new
            {
                Message = "SmbActionEnd",
                result.Status.State,
                SuccessCount = response["SuccessCount"],
                SkippedCount = response["SkippedCount"],
                ErrorCount = response["ErrorCount"],
                result.Status.ElapsedSeconds,
            }));
        }

        return result;
    }

    // =================================================================
    // Helpers
    // =================================================================

    private static string[] Patterns(string? filter)
    {
        // Splits on ';' and ',', trimming entries and dropping blanks. For example, "*.pdf;
        // ,*.xml" gives ["*.pdf", "*.xml"]. An empty or all-blank filter becomes ["*"].
        var patterns = (filter ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return patterns.Length == 0 ? new[] { "*" } : patterns;
    }

    /// <summary>
    /// "*" and "*.*" are taken as match-all, because a simple expression treats '.' literally and
    /// "*.*" alone would miss a name without a dot. Other patterns match without regard to case.
    /// </summary>
    private static bool Matches(string name, string[] patterns) =>
        patterns.Any(p => p is "*" or "*.*" || FileSystemName.MatchesSimpleExpression(p, name, ignoreCase: true));

    /// <summary>
    /// Only '*' and '?' count as wildcards here.
    /// </summary>
    private static bool HasWildcard(string name) => name.IndexOfAny(new[] { '*', '?' }) >= 0;

    /// <summary>
    /// Roots are compared without case and without a trailing backslash. For a UNC path the root is
    /// \\server\share, so two folders on one share count as one volume, while another share or
    /// drive letter does not.
    /// </summary>
    private static bool SameVolume(string a, string b) =>
        string.Equals(Path.GetPathRoot(a)?.TrimEnd('\\'), Path.GetPathRoot(b)?.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The first "name (n).ext" next to the target that does not exist yet, starting at 2.
    /// </summary>
    private static string FreeName(string target)
    {
        // The loop has no upper bound and ends at the first unused number. For example, if report
        // (2).pdf already exists, report.pdf yields report (3).pdf.
        var folder = Path.GetDirectoryName(target)!;
        var name = Path.GetFileNameWithoutExtension(target);
        var extension = Path.GetExtension(target);

        for (var number = 2; ; number++)
        {
            var candidate = Path.Combine(folder, $"{name} ({number}){extension}");
            if (!File.Exists(candidate))
                return candidate;
        }
    }

    /// <summary>
    /// Failures are swallowed because this only removes a leftover; the file may already be gone.
    /// </summary>
    private static void TryDelete(string file)
    {
        try
        {
            if (File.Exists(file))
                File.Delete(file);
        }
        catch
        {
        }
    }

    // =================================================================
    // File work
    // =================================================================

    /// <summary>
    /// One run of the action: expands the sources, decides each transfer, records the outcome.
    /// Lives so the network connection can wrap the whole run while every call below stays a
    /// plain file-system call.
    /// </summary>
    private sealed class Job
    {
        private readonly SmbActionDefinition _def;
        /// <summary>
        /// Already lowercased and validated by ExecuteAsync, so the comparisons below use lowercase
        /// literals.
        /// </summary>
        private readonly string _ifExists;
        private readonly List<string> _sources;
        private readonly string _destination;
        private readonly string[] _patterns;
        private readonly JArray _results;
        private readonly List<string> _warnings;
        private readonly CancellationToken _ct;
        // Directories already ensured in this run: a folder recursion or a flat pattern can
        // write hundreds of files into the same one.
        private readonly HashSet<string> _folders = new(StringComparer.OrdinalIgnoreCase);
        // Targets already written by this run, so two source files mapping onto the same
        // destination name (flat folder + %filename% rename)
        // neither silently overwrite each other nor, worse, die on their own *.part name.
        private readonly HashSet<string> _targets = new(StringComparer.OrdinalIgnoreCase);

        public Job(
            SmbActionDefinition def, string ifExists, List<string> sources, string destination,
            JArray results, List<string> warnings, CancellationToken ct)
        {
            _def = def;
            _ifExists = ifExists;
            _sources = sources;
            _destination = destination;
            // The filter is parsed once per run and is replaced only for sources ending in a
            // wildcard.
            _patterns = SmbAction.Patterns(def.Filter);
            _results = results;
            _warnings = warnings;
            _ct = ct;
        }

        public void Transfer(bool move)
        {
            if (_destination.Length == 0)
                throw new ArgumentException("Destination is empty: give the folder to copy or move to.");

            // Collect finishes before the first transfer, so unresolvable sources become Error
            // rows first. The destination is made absolute once, so every target shares the same
            // base.
            var files = Collect();
            var destination = Path.GetFullPath(_destination);

            foreach (var (file, relative) in files)
            {
                _ct.ThrowIfCancellationRequested();
                // Record turns any exception for this file into an Error row and moves on to the
                // next file. The target is the destination plus the relative path after any
                // NewName rename.
                Record(file.FullName, destination, () => TransferFile(file, Path.Combine(destination, Rename(relative, file.FullName)), move));
            }
        }

        private (long? Size, string Target) TransferFile(FileInfo file, string target, bool move)
        {
            var source = file.FullName;

            // Paths are compared as text without case. An example is copying \\srv\sh\a.txt into
            // \\srv\sh with no NewName.
            if (string.Equals(source, target, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Source and destination are the same file.");

            // Outside Rename, a second file of this run mapping onto the same target fails rather
            // than replacing the first, even under Overwrite. Under Rename the earlier write now
            // exists on disk, so FreeName below picks a new name.
            if (_targets.Contains(target) && _ifExists != "rename")
                throw new IOException($"Another file of this run was already written to '{target}'. Use NewName with %filename%, or IfExists: Rename.");

            // Overwrite falls through with the target unchanged; the copy or move below replaces
            // it.
            if (File.Exists(target))
            {
                switch (_ifExists)
                {
                    // A null size tells Record to write a Skipped row.
                    case "skip": return (null, target);
                    case "error": throw new IOException($"'{target}' already exists (IfExists: Error).");
                    case "rename": target = SmbAction.FreeName(target); break;
                }
            }

            var folder = Path.GetDirectoryName(target)!;
            // _folders keeps CreateDirectory to once per folder per run.
            if (!_folders.Contains(folder))
            {
                Directory.CreateDirectory(folder);
                _folders.Add(folder);
            }

            // FileInfo caches what enumeration read, so Refresh fetches the current size. That
            // size is what the read-back check compares against.
            file.Refresh();
            var size = file.Length;

            // A move that stays on one volume is the same directory entry renamed: no second
            // copy of a possibly gigabyte-sized file on the share.
            if (move && SmbAction.SameVolume(source, target))
            {
                // Only Overwrite or a free name reaches here, because Skip and Error have already
                // returned or thrown for an existing target.
                File.Move(source, target, overwrite: true);
                _targets.Add(target);
                return (size, target);
            }

            // For example, the copy for a.pdf is written as a.pdf.part next to it.
            var part = target + SmbAction.PartSuffix;

            try
            {
                // overwrite: true also replaces a .part left behind by an earlier interrupted run.
                File.Copy(source, part, overwrite: true);

                // The file exists and has the right name only once it reads back at the right size.
                var copied = new FileInfo(part).Length;
                // On a mismatch the target is never touched and the finally block removes the
                // partial copy.
                if (copied != size)
                    throw new IOException($"Size check failed: the source has {size} bytes, the copy {copied}.");

                // After a successful rename the .part file no longer exists, so the TryDelete in
                // finally finds nothing.
                File.Move(part, target, overwrite: true);
            }
            finally { SmbAction.TryDelete(part); }

            // A target is marked as taken only after it has been fully written.
            _targets.Add(target);

            // The source is deleted only once the target is in place. If deletion fails, that
            // becomes a warning, and the file still counts as OK.
            if (move)
                DeleteSource(source);

            return (size, target);
        }

        /// <summary>
        /// Each file's size comes from the FileInfo as collected and is captured before deletion,
        /// so the row can report it.
        /// </summary>
        public void Delete()
        {
            foreach (var (file, _) in Collect())
            {
                _ct.ThrowIfCancellationRequested();

                Record(file.FullName, "", () =>
                {
                    var size = file.Length;
                    file.Delete();
                    return (size, "");
                });
            }
        }

        /// <summary>
        /// Listed files produce no rows. Only source errors raised in Collect reach results, and
        /// such an error alone can make a List fail.
        /// </summary>
        public void List(JArray files)
        {
            foreach (var (file, _) in Collect())
            {
                files.Add(new JObject
                {
                    ["Name"] = file.Name,
                    ["Path"] = file.FullName,
                    ["Size"] = file.Length,
                    ["Modified"] = file.LastWriteTime,
                });
            }
        }

        // =============================================================
        // Source resolution
        // =============================================================

        /// <summary>
        /// Every file the definition names, as the file and its path relative to the folder the
        /// source was taken from (the part that Copy and Move recreate under the destination).
        /// </summary>
        private List<(FileInfo File, string Relative)> Collect()
        {
            // Thrown outside any per-file Record, so ExecuteAsync reports the whole action as
            // Failed.
            if (_sources.Count == 0)
                throw new ArgumentException("Source is empty: give the file(s), folder or pattern.");

            var result = new List<(FileInfo, string)>();
            // Deduplicating by full path means a file named by two sources, such as a folder and a
            // pattern inside it, is handled once. It keeps the relative path of the first source.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var spec in _sources)
            {
                _ct.ThrowIfCancellationRequested();

                try
                {
                    // Files returns a finished list, so enumeration errors surface inside this
                    // try. They become one Error row for that source while the remaining sources
                    // continue.
                    foreach (var (file, relative) in Files(spec))
                        if (seen.Add(file.FullName))
                            result.Add((file, relative));
                }
                catch (Exception exception) when (exception is not OperationCanceledException)
                {
                    // No target exists yet, so the row's destination is empty.
                    Error(spec, "", exception.GetBaseException().Message);
                }
            }

            return result;
        }

        private IEnumerable<(FileInfo File, string Relative)> Files(string spec)
        {
            // An explicit file ignores Filter and Recursive. Its relative path is just its name,
            // so it lands directly in the destination.
            if (File.Exists(spec))
            {
                var file = new FileInfo(spec);
                return new[] { (file, file.Name) };
            }

            var folder = spec;
            var patterns = _patterns;

            // The last part of a source may be a pattern: \\server\share\in\*.pdf.
            var tail = Path.GetFileName(spec.TrimEnd('\\', '/'));
            // For example, \\srv\sh\in\*.pdf is not a directory and its tail "*.pdf" has a
            // wildcard. The folder becomes \\srv\sh\in and ["*.pdf"] replaces the Filter patterns
            // for this source.
            if (!Directory.Exists(spec) && HasWildcard(tail))
            {
                folder = Path.GetDirectoryName(spec) ?? "";
                patterns = new[] { tail };
            }

            // When the share root itself is unreachable the message names it; otherwise, and for
            // local paths, it is a plain not-found.
            if (!Directory.Exists(folder))
            {
                var root = SmbShare.ShareRoot(spec);
                throw new FileNotFoundException(root != null && !Directory.Exists(root)
                    ? $"The share {root} cannot be reached (server off, wrong name, or no access for this user)."
                    : "File or folder not found.");
            }

            var folderInfo = new DirectoryInfo(folder);
            // Default EnumerationOptions also skip hidden and system files and leave out entries
            // that cannot be accessed, without throwing.
            var options = new EnumerationOptions { RecurseSubdirectories = _def.Recursive };

            // Files ending in .part are never taken as sources, so leftovers of interrupted copies
            // are not copied on. Sorting by full path fixes the processing order. The relative
            // path keeps the subfolder structure, so in\sub\a.pdf under in gives sub\a.pdf.
            return folderInfo.EnumerateFiles("*", options)
                .Where(f => SmbAction.Matches(f.Name, patterns) && !f.Name.EndsWith(SmbAction.PartSuffix, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f.FullName, StringComparer.OrdinalIgnoreCase)
                .Select(f => (f, Path.GetRelativePath(folderInfo.FullName, f.FullName)))
                .ToList();
        }

        // =============================================================
        // Per-file bookkeeping
        // =============================================================

        private void Record(string source, string destination, Func<(long? Size, string Target)> work)
        {
            try
            {
                var (size, target) = work();

                // Destination is the target actually used, which differs from the requested name
                // after a Rename.
                _results.Add(new JObject
                {
                    ["Source"] = source,
                    ["Destination"] = target,
                    ["Size"] = size ?? -1L,
                    ["Status"] = size == null ? "Skipped" : "OK",
                    ["Message"] = size == null ? "Already exists." : "",
                });
            }
            catch (Exception exception) when (exception is not OperationCanceledException)
            {
                // On failure the row carries the destination folder given by the caller, not the
                // file's target. Cancellation is not caught, so it stops the run.
                Error(source, destination, exception.GetBaseException().Message);
            }
        }

        private void DeleteSource(string source)
        {
            try
            {
                File.Delete(source);
            }
            catch (Exception exception)
            {
                // A warning rather than an Error row, because the copy itself succeeded.
                _warnings.Add($"{source}: copied, but the source could not be deleted: {exception.GetBaseException().Message}");
            }
        }

        private void Error(string source, string destination, string message)
        {
            _results.Add(new JObject
            {
                ["Source"] = source,
                ["Destination"] = destination,
                ["Size"] = -1L,
                ["Status"] = "Error",
                ["Message"] = message,
            });
        }

        // =============================================================
        // Naming
        // =============================================================

        private string Rename(string relative, string sourcePath)
        {
            // A blank NewName keeps the relative path, and so the source file name, unchanged.
            if (string.IsNullOrWhiteSpace(_def.NewName))
                return relative;

            // Placeholders are filled from the source file name alone; the subfolder part of
            // relative is re-added below.
            var name = ConverterHelper.ReplacePlaceholders(_def.NewName, Path.GetFileName(sourcePath));

            // Path separators are invalid file name characters, so NewName cannot move a file into
            // another folder.
            if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException($"NewName gives '{name}', which is not a valid file name.");

            // Renaming does not mean converting: without its own extension the file keeps the
            // one it has, so a run can rename every file to the same scheme.
            if (!Path.HasExtension(name))
                name += Path.GetExtension(sourcePath);

            // For example, relative sub\a.pdf with NewName "invoice" becomes invoice.pdf, then
            // sub\invoice.pdf.
            var slash = relative.LastIndexOf(Path.DirectorySeparatorChar);
            return slash < 0 ? name : relative[..(slash + 1)] + name;
        }
    }
}

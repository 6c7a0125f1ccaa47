/*
 * Moves or deletes the files a workflow trigger reported, after a run has failed or succeeded.
 * Both public entry points read Trigger.Response from the workflow context and gather its paths
 * with CollectFilePaths. On failure, each existing file goes to a Failed folder. On success, when
 * Trigger.Parameters sets DeleteAfter, files and their folders are deleted with timed retries. A
 * folder directly below a folder named Spooler counts as a job folder and is removed as a whole;
 * other folders are removed only when empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using CYBEVO.Services;

namespace CYBEVO.Plugins
{
    public static class WorkflowFileHelper
    {
        /// <summary>Spooler-Ordnername.</summary>
        public const string SpoolerFolderName = "Spooler";
        private const string FailedFolderName = "Failed";

        /// <summary>Prüft, ob ein Ordner ein Spooler-Unterordner ist (z.B. ...\Spooler\job)</summary>
        public static bool IsJobFolder(string folder)
        {
            if (string.IsNullOrEmpty(folder)) return false;
            // True only when the parent folder's name is Spooler, ignoring case, and the folder
            // itself is not named Failed: C:\in\Spooler\job7 gives true, while
            // C:\in\Spooler\Failed and C:\in\Spooler give false.
            return string.Equals(Path.GetFileName(Path.GetDirectoryName(folder)), SpoolerFolderName, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(Path.GetFileName(folder), FailedFolderName, StringComparison.OrdinalIgnoreCase);
        }
         
        /// <summary>
        /// Returns the new path. A file in a job folder keeps its job name under a Failed folder
        /// beside the jobs, so C:\in\Spooler\job7\a.pdf becomes C:\in\Spooler\Failed\job7\a.pdf;
        /// any other file goes to a Failed subfolder of its own folder, so C:\in\a.pdf becomes
        /// C:\in\Failed\a.pdf.
        /// </summary>
        public static string MoveToFailed(string filePath)
        {
            string folder = Path.GetDirectoryName(filePath);
            bool isJob = IsJobFolder(folder);
            string failedFolderPath = isJob
                ? Path.Combine(Path.GetDirectoryName(folder), FailedFolderName, Path.GetFileName(folder))
                : Path.Combine(folder, FailedFolderName);
            Directory.CreateDirectory(failedFolderPath);
            string dest = Path.Combine(failedFolderPath, Path.GetFileName(filePath));
            // A file with the same name already in the Failed folder is replaced.
            File.Move(filePath, dest, overwrite: true);

            // Runs after the move, so the job folder may now be empty.
            if (isJob) TryDeleteEmptyJobFolder(folder);
            return dest;
        }

        /// <summary>Löscht einen Spooler-Job-Ordner, falls er leer ist.</summary>
        public static void TryDeleteEmptyJobFolder(string folder)
        {
            try
            {
                // Deletes non-recursively, and only a job folder that exists and has no entries.
                // Every exception is swallowed, so callers get best-effort cleanup with no error.
                if (IsJobFolder(folder) && Directory.Exists(folder)
                    && !Directory.EnumerateFileSystemEntries(folder).Any())
                {
                    Directory.Delete(folder);
                }
            }
            catch { }
        }

        /// <summary>
        /// Without a JObject response nothing happens, and paths whose file is gone are skipped.
        /// The first exception ends the loop, so later files stay in place, and it is logged as an
        /// error. No step awaits, so all work is done before the task returns.
        /// </summary>
        public static async Task HandleFailedFilesAsync(WorkflowDefinition workflow, WorkflowContext context)
        {
            try
            {
                if (!TryGetTriggerResponse(context, out var response)) return;

                var filePaths = CollectFilePaths(response);
                foreach (var filePath in filePaths)
                {
                    if (!File.Exists(filePath)) continue;

                    string failedPath = MoveToFailed(filePath);
                    App.Logger?.Log(LogLevel.Warning, workflow.Name, nameof(WorkflowFileHelper), LogJson.Obj(("MovedFailedFile", filePath, failedPath)));
                }
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Error, workflow.Name, nameof(WorkflowFileHelper), LogJson.Obj(("FailedFileMoveError", ex.Message)));
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing unless both Trigger.Parameters and Trigger.Response are JObjects. Any
        /// exception stops the remaining cleanup and is only logged as a warning.
        /// </summary>
        public static async Task CleanupAfterSuccessAsync(WorkflowDefinition workflow, WorkflowContext context)
        {
            try
            {
                if (!TryGetTriggerParameters(context, out var parameters) || !TryGetTriggerResponse(context, out var response)) return;

                var filePaths = CollectFilePaths(response);

                // DeleteAfter = false → plain job folders would pile up in the Spooler forever.
                if (!(parameters?["DeleteAfter"]?.Value<bool>() ?? false))
                {
                    // A missing DeleteAfter counts as false: files stay, and only job folders that
                    // are already empty are removed.
                    foreach (var filePath in filePaths)
                        TryDeleteEmptyJobFolder(Path.GetDirectoryName(filePath));
                    return;
                }

                var meta = context["Trigger"]?["Meta"] as JObject;
                string spoolerFolderPath = meta?["SpoolerFolder"]?.ToString();

                foreach (var filePath in filePaths)
                {
                    // The folder steps below run whether or not the file was deleted.
                    await TryDeleteWithRetryAsync(filePath, workflow.Name);

                    // A job folder is removed recursively with whatever it still holds; any other
                    // parent folder is removed only if it is now empty.
                    string parentFolder = Path.GetDirectoryName(filePath);

                    // Ist es ein Job-Unterordner im Spooler?
                    if (IsJobFolder(parentFolder))
                        await TryDeleteJobFolderAsync(parentFolder, workflow.Name);
                    else
                        await TryDeleteParentFolderIfEmptyAsync(filePath, workflow.Name);
                }

                if (!string.IsNullOrEmpty(spoolerFolderPath))
                {
                    await TryDeleteEmptyFolderAsync(spoolerFolderPath, workflow.Name);
                }
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Warning, workflow.Name, nameof(WorkflowFileHelper), LogJson.Obj(("CleanupError", ex.Message)));
            }

            await Task.CompletedTask;
        }

        private static bool TryGetTriggerResponse(WorkflowContext context, out JObject response)
        {
            response = context["Trigger"]?["Response"] as JObject;
            return response != null;
        }

        private static bool TryGetTriggerParameters(WorkflowContext context, out JObject parameters)
        {
            parameters = context["Trigger"]?["Parameters"] as JObject;
            return parameters != null;
        }

        /// <summary>
        /// Collects FilePath from each entry of Response.Results and from Response.FilePath into a
        /// case-insensitive set. A path listed in both places, or with different casing, is handled
        /// once; blank values are skipped.
        /// </summary>
        private static HashSet<string> CollectFilePaths(JObject response)
        {
            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            if (response?["Results"] is JArray results)
            {
                foreach (var res in results)
                {
                    var path = res?["FilePath"]?.ToString();
                    if (!string.IsNullOrWhiteSpace(path)) set.Add(path);
                }
            }

            var single = response?["FilePath"]?.ToString();
            if (!string.IsNullOrWhiteSpace(single)) set.Add(single);

            return set;
        }

        /// <summary>
        /// Up to five attempts, waiting 1, 2, 4, 8 and 16 seconds after each unsuccessful one, so
        /// at most 31 seconds. It returns as soon as the file no longer exists, so a file that is
        /// already gone counts as deleted. Thrown attempts are logged at Trace level; using up
        /// every attempt logs one warning.
        /// </summary>
        private static async Task TryDeleteWithRetryAsync(string filePath, string wfName)
        {
            int[] delays = { 1000, 2000, 4000, 8000, 16000 };
            foreach (var delay in delays)
            {
                try
                {
                    if (File.Exists(filePath)) File.Delete(filePath);
                    if (!File.Exists(filePath))
                    {
                        App.Logger?.Log(LogLevel.Info, wfName, nameof(WorkflowFileHelper), LogJson.Obj(("DeletedFile", filePath)));
                        return;
                    }
                }
                catch (Exception ex)
                {
                    App.Logger?.Log(LogLevel.Trace, wfName, nameof(WorkflowFileHelper), LogJson.Obj(("RetryDeleteFailed", delay, ex.Message)));
                }
                await Task.Delay(delay);
            }
            App.Logger?.Log(LogLevel.Warning, wfName, nameof(WorkflowFileHelper), LogJson.Obj(("DeleteFailedAfterRetries", filePath)));
        }

        /// <summary>
        /// Same schedule as TryDeleteWithRetryAsync, but it deletes the folder with all its
        /// contents; a folder that is already missing counts as done.
        /// </summary>
        private static async Task TryDeleteJobFolderAsync(string folder, string wfName)
        {
            int[] delays = { 1000, 2000, 4000, 8000, 16000 };
            foreach (var delay in delays)
            {
                try
                {
                    if (Directory.Exists(folder)) Directory.Delete(folder, recursive: true);
                    if (!Directory.Exists(folder))
                    {
                        App.Logger?.Log(LogLevel.Info, wfName, nameof(WorkflowFileHelper), LogJson.Obj(("DeletedSpoolerSubFolder", folder)));
                        return;
                    }
                }
                catch (Exception ex)
                {
                    App.Logger?.Log(LogLevel.Trace, wfName, nameof(WorkflowFileHelper), LogJson.Obj(("RetryFolderDeleteFailed", delay, ex.Message)));
                }
                await Task.Delay(delay);
            }
            App.Logger?.Log(LogLevel.Warning, wfName, nameof(WorkflowFileHelper), LogJson.Obj(("DeleteFolderFailedAfterRetries", folder)));
        }

        /// <summary>
        /// A single attempt: the folder is deleted only when it has no entries, so the recursive
        /// flag never removes any content here. A blank or missing folder returns quietly.
        /// </summary>
        private static async Task TryDeleteParentFolderIfEmptyAsync(string filePath, string wfName)
        {
            try
            {
                string folder = Path.GetDirectoryName(filePath);
                if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder)) return;

                if (!Directory.EnumerateFileSystemEntries(folder).Any())
                {
                    Directory.Delete(folder, recursive: true);
                    App.Logger?.Log(LogLevel.Info, wfName, nameof(WorkflowFileHelper), LogJson.Obj(("DeletedSpoolerSubFolder", folder)));
                }
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Warning, wfName, nameof(WorkflowFileHelper), LogJson.Obj(("DeleteSubFolderError", Path.GetDirectoryName(filePath), ex.Message)));
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Retries only on exceptions, with up to four attempts. An attempt that does not throw
        /// ends the loop, whether it deleted the folder or found it missing or not empty, so a
        /// non-empty folder is never retried.
        /// </summary>
        private static async Task TryDeleteEmptyFolderAsync(string folderPath, string wfName)
        {
            int[] delays = { 1000, 2000, 4000, 8000 };
            foreach (var delay in delays)
            {
                try
                {
                    if (Directory.Exists(folderPath) && !Directory.EnumerateFileSystemEntries(folderPath).Any())
                    {
                        Directory.Delete(folderPath, recursive: true);
                        App.Logger?.Log(LogLevel.Info, wfName, nameof(WorkflowFileHelper), LogJson.Obj(("DeletedEmptyFolder", folderPath)));
                    }
                    break;
                }
                catch (Exception ex)
                {
                    App.Logger?.Log(LogLevel.Trace, wfName, nameof(WorkflowFileHelper), LogJson.Obj(("RetryFolderDeleteFailed", delay, ex.Message)));
                }
                await Task.Delay(delay);
            }
        }
    }
}

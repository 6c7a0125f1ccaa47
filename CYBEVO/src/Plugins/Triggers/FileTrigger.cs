using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quartz;
using Quartz.Impl;
using CYBEVO.Helpers;
using CYBEVO.Plugins.Actions;
using CYBEVO.Services;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace CYBEVO.Plugins.Triggers
{
    /// <summary>
    /// Watches a folder (Pool) with a schedule (cron). When a file shows up, it is taken out of the
    /// pool into the spooler, optionally renamed, searched for embedded JSON script blocks and
    /// fired into the workflow.
    ///
    /// Spooler
    /// ────────────────────────────────────────────
    /// The spooler lives inside the pool (Pool\Spooler) under a job-specific sub folder: the watched
    /// file is MOVED into Pool\Spooler\<random>\<file> first, and all processing (renaming, reading,
    /// script removal, ProcessMode) happens UNDER THE SPOOLER PATH. So a file never stays in the
    /// pool while it is being worked on, and the pool doesn't need a second location for processed
    /// files.
    ///
    /// Why not a MemoryMappedFile: the Pool is a watched folder — files that actually appear there
    /// are physical files by definition. The spooler is the working area, and the job folder gives
    /// every file a unique, isolated path.
    /// </summary>
    public class FileTrigger : BaseTrigger<FileTriggerDefinition>, IHasSchema
    {
        // Pools (physical): folders watched → the workflow triggers watching them. Concurrent
        // workflows watching the same folder read from it together: a file taken for one is copied
        // to the others (SharedPools), and in Multi mode the script blocks say which workflow a file
        // is for. Only right in the spooler: a file is moved out of the folder there, so each one is
        // seen once, and what each workflow does with it stays in the output folders it names.
        // All access goes through PoolsLock; concurrency is via the spooler job folders + MultiMode batching.
        private static readonly Dictionary<string, List<PoolMember>> Pools = new Dictionary<string, List<PoolMember>>(StringComparer.OrdinalIgnoreCase);
        private static readonly object PoolsLock = new object();

        // Why workflows that share a folder are told apart by their names in the script blocks and
        // not some other way: a file gets moved into the spooler first, so by the time a workflow
        // reads it the two are not even in the same folder anymore — nothing next to the file could
        // tell them apart. By then the copies are already made and each copy goes to its own
        // workflow (SharedPools), so the block just says who it is for.

        // One lock per pool folder for the Pool → spooler move. File.Move alone only notices a
        // folder Directory.Move zipped past it in the same instant; the lock closes the rest of the
        // window (two triggers of this app spooling the same whole folder), and lets two sharers
        // re-test the file: whoever gets there second finds it gone and logs FileTakenByOtherWatcher.
        private static readonly ConcurrentDictionary<string, object> ClaimLocks = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        // Filename-time groups: %yyyy%, %MM%, %%dd%% … produce the time. date/DATE/time/TIME are
        // additional aliases on top of the usual .NET groups.
        private static readonly Regex TimePart = new Regex(@"%%([A-Za-z]+)%%|%([A-Za-z]+)%", RegexOptions.Compiled);
        private static readonly HashSet<string> TimeNames = new HashSet<string>(StringComparer.Ordinal)
            { "yyyy", "yy", "MM", "dd", "HH", "hh", "mm", "ss", "fff", "date", "DATE", "time", "TIME" };

        // The file currently being processed on this async control flow. Each file or batch gets
        // its own run context — so an AsyncLocal keeps per-file issues apart without leaking file
        // state onto the shared result.
        private static readonly AsyncLocal<AgentStatus> _fileIssues = new AsyncLocal<AgentStatus>();

        // "InitialData"/"Actions"/"Parameters" used as JSON keys, or InitialData./newAction.
        // assignments ⇒ script-shaped text.
        private static readonly Regex ScriptKeyPattern = new Regex(
            @"""(InitialData|Actions|Parameters)""\s*:|\b(InitialData|newAction)\.[\w\-.]+\s*=",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // Guards the last new-name stamp, so concurrent renames get distinct names.
        private readonly object _nameLock = new object();

        /// <summary>
        /// A workflow's share of a watched folder. Identity comparisons (trigger and workflow
        /// objects), so editing one workflow is never mistaken for releasing the folder.
        /// </summary>
        private sealed record PoolMember(FileTrigger Trigger, WorkflowDefinition Workflow);

        /// <summary>
        /// Outcome of a ScanNow request: the workflow whose Pool the folder maps to and whether a
        /// scan was already requested — a double-click on the Lightning must not make it disappear
        /// like a completed run while nothing happens.
        /// </summary>
        public sealed record ScanRequest(string Workflow, bool AlreadyRequested);

        /// <summary>
        /// The file-level outcome of a processed file. Members are NOT awaited inside the parallel
        /// loop or the sequential multi-mode batch loop: Task.Delay inside those would freeze the
        /// sibling-lock wait or hold the spooler lock on the synchronous disk wait and stall every
        /// other branch of this or a peer workflow.
        /// </summary>
        private sealed record Share(bool Run, string Scope, string Text, Task Others);

        public override string AgentType => "File";
        public override string Version => "3.8.0";

        /// <summary>Number of completed checks since the trigger was started.</summary>
        public int CurrentRunCount => _runCount;

        public void IncrementRunCount() => Interlocked.Increment(ref _runCount);

        public virtual JObject InputSchema => Definition.InputSchema;
        public virtual JObject OutputSchema => Definition.OutputSchema;

        protected virtual void Complete(FileTriggerDefinition def) { }

        // ---------- The trigger methods (BaseTrigger contract) ----------

        public override async Task StartAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
        {
            if (_running) return;
            await ReservePoolAsync(wf, ct);       // Pool: must hold through StopFile/RunFile
            _running = true;
            Interlocked.Exchange(ref _runCount, 0);
            try
            {
                await ScheduleScanAsync(wf, ct);
            }
            catch
            {
                _running = false;
                ReleasePool();
                throw;
            }
        }

        /// <summary>
        /// Register the workflow's folders so two workflows watching the same one are recognised —
        /// back to back: the check and the move must not be far apart, or a workflow starting
        /// between them is missed.
        /// </summary>
        private async Task ReservePoolAsync(WorkflowDefinition wf, CancellationToken ct)
        {
            FileTriggerDefinition def = await ResolveDefinitionAsync(wf, new WorkflowContext(), logging: false, ct);
            JoinPool(PoolKey(def.Pool), wf);
        }

        /// <summary>
        /// Grouping key for folders: workflows with folders that address the same folder differently
        /// but spell it the same way ("C:\in" and "C:\in\") must meet in the same Pool.
        /// </summary>
        private static string PoolKey(string pool) => Path.TrimEndingDirectorySeparator(Path.GetFullPath(pool));

        private void JoinPool(string pool, WorkflowDefinition wf)
        {
            lock (PoolsLock)
            {
                if (!Pools.TryGetValue(pool, out List<PoolMember>? members)) Pools[pool] = members = new List<PoolMember>();

                // Someone else's reservation is necessary but not sufficient: they may be on a pool
                // of their own by now, or no longer running at all — last edit wins.
                List<PoolMember> others = members.Where(m => m.Workflow.ID != wf.ID).ToList();
                PoolMember? clash = others.FirstOrDefault(m => ScriptBlocks.WorkflowKey(m.Workflow.Name).Equals(ScriptBlocks.WorkflowKey(wf.Name), StringComparison.OrdinalIgnoreCase));
                if (clash != null)
                {
                    throw new PoolInUseException($"The folder '{pool}' is already watched by the workflow '{clash.Workflow.Name}'. " +
                        "Workflows that share a folder are told apart by their names in the script blocks (" +
                        "Workflow.Action.Key=…), so rename one of them, stop the other (or its Listen in the editor), " +
                        "or choose another Pool.");
                }
                PoolMember? unnamed = others.Append(new PoolMember(this, wf)).FirstOrDefault(m => ScriptBlocks.WorkflowKey(m.Workflow.Name).Length == 0);
                if (others.Count > 0 && unnamed != null)
                {
                    throw new PoolInUseException($"The folder '{pool}' is already watched by the workflow '{others[0].Workflow.Name}'. To share it, " +
                        $"every workflow needs a name with letters or digits, which '{unnamed.Workflow.Name}' lacks.");
                }
                members.RemoveAll(m => m.Workflow.ID == wf.ID);       // restarts and folder changes
                members.Add(new PoolMember(this, wf));
            }
            _reservedPool = pool;
        }

        private void ReleasePool()
        {
            LeavePool(_reservedPool);
            _reservedPool = null;
        }

        private void LeavePool(string? pool)
        {
            lock (PoolsLock)
            {
                if (pool != null && Pools.TryGetValue(pool, out List<PoolMember>? members))
                {
                    members.RemoveAll(m => ReferenceEquals(m.Trigger, this));
                    if (members.Count == 0) Pools.Remove(pool);
                }
            }
        }

        /// <summary>
        /// The Pool may have been edited since the scan's reservation — follow it immediately, so
        /// the old folder's sharers no longer see a file this workflow has taken over.
        /// </summary>
        private void FollowPool(string pool, WorkflowDefinition wf)
        {
            string key = PoolKey(pool);
            string? reserved = _reservedPool;
            if (reserved == null || key.Equals(reserved, StringComparison.OrdinalIgnoreCase)) return;
            JoinPool(key, wf);
            LeavePool(reserved);
            Log(LogLevel.Info, "PoolChanged", new { From = reserved, To = key }, wf);
        }

        private static List<PoolMember> PoolMembers(string? pool)
        {
            lock (PoolsLock)
            {
                return pool != null && Pools.TryGetValue(pool, out List<PoolMember>? members) ? members.ToList() : new List<PoolMember>();
            }
        }

        /// <summary>
        /// The definition with its variables resolved, exactly as a scan would resolve it now — for
        /// structure checks (workflow save) that must not write to the log or touch the folder.
        /// </summary>
        private async Task<FileTriggerDefinition> ResolveDefinitionAsync(WorkflowDefinition wf, WorkflowContext ctx,
                                                                         bool logging, CancellationToken ct)
        {
            FileTriggerDefinition def = JsonConvert.DeserializeObject<FileTriggerDefinition>(JsonConvert.SerializeObject(Definition))
                                        ?? new FileTriggerDefinition();
            if (!string.IsNullOrEmpty(def.NewName))
            {
                def.NewName = TimePart.Replace(def.NewName, m => TimeNames.Contains(TimeName(m)) ? Kept + TimeName(m) + Kept : m.Value);
            }
            var resolver = HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), logging);
            await resolver.ResolveObjectAsync(def, ct);
            if (!string.IsNullOrEmpty(def.NewName)) def.NewName = Regex.Replace(def.NewName, Kept + "([A-Za-z]+)" + Kept, "%$1%");
            Complete(def);
            return def;
        }

        /// <summary>
        /// Start the trigger and arm its cron run: one Quartz job per workflow/trigger, on the
        /// default scheduler.
        /// </summary>
        private async Task ScheduleScanAsync(WorkflowDefinition wf, CancellationToken ct)
        {
            _cts = CancellationTokenSource.CreateLinkedTokenSource(ct);

            // The default scheduler, started right away.
            IScheduler scheduler = _scheduler = await StdSchedulerFactory.GetDefaultScheduler();
            await scheduler.Start();

            // Each trigger has its own Quartz job. The job key separates scan work by workflow
            // definition ID and trigger name even inside the same app.
            string scanKey = $"{wf.ID}_{Name}";
            var keyJob = new JobKey($"Job-{scanKey}", "FileTrigger");
            var keyTrigger = new TriggerKey($"Trigger-{scanKey}", "FileTrigger");
            if (await scheduler.CheckExists(keyJob)) await scheduler.DeleteJob(keyJob);
            IJobDetail job = JobBuilder.Create<FileScanJob>()
                .WithIdentity(keyJob)
                .Build();
            // Quartz stores the definition and the current trigger; FileScanJob retrieves them.
            job.JobDataMap["WorkflowDefinition"] = wf;
            job.JobDataMap["TriggerInstance"] = this;

            Quartz.ITrigger quartzTrigger = TriggerBuilder.Create()
                .WithIdentity(keyTrigger)
                .WithCronSchedule(Definition.CronExpression)
                .Build();

            await scheduler.ScheduleJob(job, quartzTrigger);
            Interlocked.Exchange(ref _scanRequested, 0);
            _jobKey = keyJob;
        }

        public override async Task StopAsync(WorkflowDefinition wf)
        {
            _cts?.Cancel();
            _running = false;
            _jobKey = null;
            Interlocked.Exchange(ref _scanRequested, 0);
            ReleasePool();
            if (_scheduler != null)
            {
                await _scheduler.DeleteJob(new JobKey($"Job-{wf.ID}_{Name}", "FileTrigger"));
                _scheduler = null;
            }
        }

        public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
        {
            return await ScanAndFireAsync(wf, ctx, ct, countsAsCheck: true);
        }

        /// <summary>
        /// Immediate scan of a watched folder. Quartz runs the trigger's job outside the cron
        /// schedule, doing the same folder work as the next cron tick; _scanRequested keeps
        /// double-clicks from queueing two jobs.
        /// </summary>
        public static async Task<ScanRequest?> ScanNowAsync(string folder)
        {
            string root;
            try { root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder)); }
            catch (Exception ex) when (ex is ArgumentException or NotSupportedException or PathTooLongException) { return null; }
            PoolMember? member = PoolMembers(root).FirstOrDefault(m => m.Trigger._running && m.Trigger._scheduler != null && m.Trigger._jobKey != null);
            if (member == null) return null;        // neither a workflow nor Listen mode watches it

            FileTrigger trigger = member.Trigger;
            IScheduler? sched = trigger._scheduler;
            JobKey? key = trigger._jobKey;
            if (sched == null || key == null) return null;

            string workflow = member.Workflow.Name ?? member.Workflow.ID;
            if (Interlocked.Exchange(ref trigger._scanRequested, 1) == 1)
            {
                return new ScanRequest(workflow, AlreadyRequested: true);   // a scan is already on its way
            }
            try
            {
                // Same job and scheduler, with a Quartz parameter, outside the cron schedule.
                var data = new JobDataMap();
                data.Put(ImmediateScanKey, true);
                await sched.TriggerJob(key, data);
            }
            catch
            {
                Interlocked.Exchange(ref trigger._scanRequested, 0);    // a job that never ran takes its request back
                throw;
            }
            return new ScanRequest(workflow, AlreadyRequested: false);
        }

        /// <summary>Quartz has the request now — the next request places a new one again.</summary>
        internal void ScanStarting() => Interlocked.Exchange(ref _scanRequested, 0);

        // Job data key that marks a scan requested outside the cron schedule.
        internal const string ImmediateScanKey = "ImmediateScan";

        private int _resolverLogged;                         // only the first of several concurrent scans
        private volatile IScheduler? _scheduler;
        private CancellationTokenSource? _cts;
        private volatile bool _running;
        private int _runCount;
        private volatile JobKey? _jobKey;                    // the Quartz job doing the trigger work
        private int _scanRequested;                          // 0/1: a scan was already requested, no second Quartz job is queued
        private string? _reservedPool;                       // folder key of the Pool reservation, if StartAsync holds one
        private const string Kept = "\uE000";                // marks time groups kept through the variable resolve
        private DateTime _lastNameTime;                      // stamp of the last new name
        private string? _lastNewName;
        private const int ContentPreviewChars = 300;

        /// <summary>
        /// Core of programmatic and cron-initiated processing: file → pool → spooler, optional
        /// JSON script and action parameter blocks → WorkflowContext → fire.
        /// Errors from renaming, processing or moving are marked specifically for the file and raise a trigger error on the workflow.
        /// </summary>
        public async Task<AgentResult> ScanAndFireAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct, bool countsAsCheck = true)
        {
            // RepeatCount counts only checks that ask for it. Scan/Scan Now may pass
            // countsAsCheck=false: it is an extra check, not one of the pre-configured repetitions.
            if (countsAsCheck)
            {
                IncrementRunCount();
                if (Definition.RepeatCount > 0 && CurrentRunCount > Definition.RepeatCount)
                {
                    await StopAsync(wf);
                    wf.RaiseTriggerStopped();
                    return CreateResult(new JObject());
                }
            }

            // All variables in the trigger definition are resolved before reading the file.
            bool logging = Interlocked.CompareExchange(ref _resolverLogged, 1, 0) == 0;
            FileTriggerDefinition runDef = await ResolveDefinitionAsync(wf, ctx, logging, ct);
            FollowPool(runDef.Pool, wf);                   // Trigger/NewName substitutions may move it
            string filter = runDef.Filter;

            // The Pool folder must exist.
            if (!Directory.Exists(runDef.Pool)) Directory.CreateDirectory(runDef.Pool);

            AgentResult res = CreateResult(JObject.FromObject(runDef));
            var results = new JArray();

            try
            {
                string[] snapshot = Directory.GetFiles(runDef.Pool, filter);
                wf.LastTriggerError = null;                 // a workflow error powers the lightning; reset for each scan batch
                if (snapshot.Length == 0)
                {
                    // An empty pool directory had no topic: that keeps the Monitor idle and not
                    // repeating trigger_empty over and over.
                    res.Status.State = "Completed";
                    res.Status.MarkEnd();
                    return res;
                }

                if (runDef.ProcessMode.Equals("Single", StringComparison.OrdinalIgnoreCase))
                {
                    await ProcessSingleModeAsync(wf, snapshot, runDef, runDef.Pool, ct);
                }
                else
                {
                    await ProcessMultiModeAsync(wf, ctx, snapshot, runDef, runDef.Pool, results, ct);
                }

                res.Response = new JObject { ["Results"] = results, ["SuccessCount"] = results.Count, ["ErrorCount"] = 0 };
                res.Meta = new JObject { ["Host"] = Environment.MachineName, ["SpoolerFolder"] = Path.Combine(runDef.Pool, WorkflowFileHelper.SpoolerFolderName) };
                res.Status.State = "Completed";
            }
            catch (OperationCanceledException) { res.Status.State = "Cancelled"; }
            catch (Exception ex)
            {
                res.Status.State = "Failed";
                res.Status.Errors.Add(ex.Message);
                Log(LogLevel.Error, "ScanFailed", new { Pool = runDef.Pool, ex.Message }, wf);
                wf.RaiseTriggerError(Name ?? AgentType, ex.Message);
            }
            finally { res.Status.MarkEnd(); }
            return res;
        }

        private async Task ProcessSingleModeAsync(WorkflowDefinition wf, string[] files, FileTriggerDefinition runDef, string poolRoot, CancellationToken ct)
        {
            // Each file forks its own paths per the trigger definition: one WorkflowContext, one
            // results entry, one spooler folder. That is why no shared list is written from this
            // loop. Errors are caught per file: one broken delivery or a sibling sharer that
            // rejected its copy doesn't fail its peers.
            var options = new ParallelOptions { MaxDegreeOfParallelism = Math.Max(1, runDef.ConcurrentJobs), CancellationToken = ct };
            await Parallel.ForEachAsync(files, options, async (file, token) =>
            {
                if (!await WaitUntilReady(file)) return;
                string? spooled = null;
                Share share;
                try
                {
                    spooled = ToSpooler(file, poolRoot, wf);
                    if (spooled == null) return;                // another Listen-mode watcher of this folder
                    share = await ShareAsync(wf, runDef, file, spooled, poolRoot, token);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    RejectFile(wf, spooled, file, ex);
                    return;
                }
                try
                {
                    if (share.Run) await RunFileAsync(wf, runDef, file, spooled, poolRoot, share.Scope, share.Text, token);
                    else DropFile(wf, spooled, file);
                }
                finally { await share.Others; }                 // copies are always handled before the scan ends
            });
        }

        /// <summary>One file's trip through the spooler for THIS workflow: own context seeded from
        /// the workflow's InitialData, rename, read, scripts (the ones for this workflow),
        /// fire. A run that cannot be prepared is rejected; a failure while firing stays hooked.</summary>
        private async Task RunFileAsync(WorkflowDefinition wf, FileTriggerDefinition runDef, string originalPath,
                                        string spooled, string poolRoot, string? scope, string? text, CancellationToken ct)
        {
            var runCtx = new WorkflowContext { WaitForRun = true };
            if (wf.InitialData != null) runCtx["InitialData"] = wf.InitialData.DeepClone();

            string finalPath = spooled;
            var results = new JArray();
            var issues = new AgentStatus();
            _fileIssues.Value = issues;
            AgentResult res;
            try
            {
                finalPath = await RenameFileAsync(spooled, runCtx, runDef);
                await ProcessFileAsync(wf, runCtx, runDef, originalPath, finalPath, results, scope, text, ct);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                RejectFile(wf, finalPath, originalPath, ex);
                return;
            }
            res = CreateResult(JObject.FromObject(runDef));
            res.Response = new JObject { ["Results"] = results, ["SuccessCount"] = results.Count, ["ErrorCount"] = 0 };
            res.Status.State = "Completed";
            res.Status.Warnings.AddRange(issues.Warnings);
            res.Status.Errors.AddRange(issues.Errors);
            res.Status.MarkEnd();
            res.Meta = new JObject { ["Host"] = Environment.MachineName, ["SpoolerFolder"] = Path.Combine(poolRoot, WorkflowFileHelper.SpoolerFolderName) };

            // The AgentResult is still placed before FireAsync, so Debug Result and workflow state print even after a workflow failure.
            runCtx.SetAgentOutput(this, res, true);
            await FireAsync(runCtx, ct);
        }

        /// <summary>
        /// Share one file with every workflow watching the folder that its script blocks name:
        /// each other named workflow gets its own copy in the spooler, made before this workflow
        /// renames or processes its own file.
        /// </summary>
        private async Task<Share> ShareAsync(WorkflowDefinition wf, FileTriggerDefinition runDef, string originalPath, string spooled, string poolRoot, CancellationToken ct)
        {
            List<PoolMember> members = PoolMembers(_reservedPool);
            if (members.Count < 2 || !members.Any(m => m.Trigger == this)) return new Share(true, null, null, Task.CompletedTask);

            string text = await LoadFileTextAsync(spooled, runDef, wf, ct);
            List<PoolMember> sharers = string.IsNullOrWhiteSpace(text)
                ? new List<PoolMember>()                        // no text, so no block names anybody
                : members.Where(m => m.Trigger.NamedIn(text, m.Workflow.Name)).ToList();
            string names = string.Join(", ", members.Select(m => m.Workflow.Name));
            if (sharers.Count == 0)
            {
                // By now the file is already in the spooler: the caller rejects it from there.
                throw new InvalidDataException($"'{Path.GetFileName(originalPath)}' arrived in a folder the workflows {names} watch together. " +
                                               $"There every script block starts with the workflow it is for, e.g. {ScriptBlocks.WorkflowKey(wf.Name)}.InitialData.Nr=4711; " +
                                               "this file names none of them.");
            }

            // Blocks addressed to a name nobody watches this folder with mean a workflow that was
            // renamed or stopped — its settings go nowhere, and nobody else calls the script. This
            // workflow sees the same names (they are its own blocks); the notice is from whoever
            // happens to scan first.
            List<string> unknown = BlockTargets(text).Distinct(StringComparer.OrdinalIgnoreCase)
                                                     .Where(t => !members.Any(m => ScriptBlocks.IsWorkflow(t, m.Workflow.Name))).ToList();
            if (unknown.Count > 0)
            {
                Log(LogLevel.Warning, "ScriptForUnknownWorkflow", new
                {
                    File = Path.GetFileName(originalPath),
                    Blocks = unknown,
                    Note = $"No running workflow of this folder has these names ({names}); their blocks are ignored."
                }, wf);
            }
            Log(LogLevel.Info, "FileShared", new { File = Path.GetFileName(originalPath), Workflows = sharers.Select(m => m.Workflow.Name) }, wf);

            // InitialData sections must be isolated per workflow. A script block addressed by name
            // applies its own scope only, so RunHandedFile gets its copy in the spooler first and
            // then a fresh WorkflowContext and a freshly resolved definition.
            var others = new List<Task>();
            foreach (PoolMember member in sharers.Where(m => !ReferenceEquals(m.Trigger, this)))
            {
                string copy;
                try
                {
                    copy = CopyToSpooler(spooled, poolRoot);    // this workflow renames its own file only after the share
                    others.Add(Task.Run(() => member.Trigger.RunHandedFileAsync(member.Workflow, originalPath, copy, poolRoot, text)));
                }
                catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
                {
                    // Reported on the workflow that could not take its delivery (its own lightning);
                    // the workflow that DID get its copy handles its own slip.
                    member.Trigger.Log(LogLevel.Error, "SharedFileCopyFailed", new { File = Path.GetFileName(originalPath), ex.Message }, member.Workflow);
                    member.Workflow.RaiseTriggerError(member.Trigger.Name ?? member.Trigger.AgentType,
                        $"'{Path.GetFileName(originalPath)}' could not be copied for this workflow: {ex.Message}");
                }
            }
            bool runs = sharers.Any(m => ReferenceEquals(m.Trigger, this));
            return new Share(runs, runs ? wf.Name : null, text, Task.WhenAll(others));
        }

        /// <summary>Does the file text address this workflow by a script block name?</summary>
        private bool NamedIn(string text, string workflow) => BlockTargets(text).Any(t => ScriptBlocks.IsWorkflow(t, workflow));

        /// <summary>
        /// Names the script blocks address: the first segment of a non-json block, the top-level
        /// keys of a json block. Lenient: a json block that does not parse names nobody.
        /// </summary>
        private IEnumerable<string> BlockTargets(string text)
        {
            var (start, end) = ScriptBlocks.Markers(Definition.ScriptStart, Definition.ScriptEnd);
            foreach (Match match in ScriptBlocks.Pattern(start, end).Matches(text))
            {
                string json = match.Groups[1].Value.Trim();
                if (!json.StartsWith("{"))
                {
                    if (ScriptBlocks.FirstSegment(json) is string target) yield return target;
                    continue;
                }
                JObject? parsed = null;
                try { parsed = JObject.Parse(RepairWrappedStrings(json, out _)); }
                catch (JsonException) { }
                if (parsed != null) foreach (JProperty p in parsed.Properties()) yield return p.Name;
            }
        }

        /// <summary>Copy the spooled file into a fresh job folder for one sharing workflow. The
        /// job folder is dropped again if the copy does not get there.</summary>
        private static string CopyToSpooler(string spooled, string poolRoot)
        {
            string jobFolder = Path.Combine(poolRoot, WorkflowFileHelper.SpoolerFolderName, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(jobFolder);
            string copy = Path.Combine(jobFolder, Path.GetFileName(spooled));
            try { File.Copy(spooled, copy); }
            catch { WorkflowFileHelper.TryDeleteEmptyJobFolder(jobFolder); throw; }
            return copy;
        }

        /// <summary>The delivery of another workflow sharing this folder: like a claimed file, but
        /// already in the spooler and without the pool's leftover handling; a failure is reported on
        /// the other workflow. A stopped workflow drops a delivery it would otherwise never get.</summary>
        private async Task RunHandedFileAsync(WorkflowDefinition wf, string originalPath, string copy, string poolRoot, string? text)
        {
            // One consistent snapshot: StopAsync cancels the source anywhere in a scan, and a
            // restart replaces it.
            CancellationTokenSource? cts = _cts;
            if (!_running || cts == null || cts.IsCancellationRequested)
            {
                // The workflow is down, so nobody will ever take the delivery.
                Log(LogLevel.Warning, "SharedFileSkipped_Stopped", new { File = Path.GetFileName(originalPath) }, wf);
                DropFile(wf, copy, originalPath);
                return;
            }
            // A fresh context, so the InitialData sections never mix between sharing workflows; the
            // resolve does not log.
            try
            {
                FileTriggerDefinition runDef = await ResolveDefinitionAsync(wf, new WorkflowContext(), logging: false, cts.Token);
                await RunFileAsync(wf, runDef, originalPath, copy, poolRoot, wf.Name, text, cts.Token);
            }
            catch (OperationCanceledException) { }      // the workflow went down meanwhile — nobody left to report it to
            catch (Exception ex)
            {
                Log(LogLevel.Error, "SharedFileFailed", new { File = Path.GetFileName(originalPath), ex.Message }, wf);
                wf.RaiseTriggerError(Name ?? AgentType, ex.Message);
            }
        }

        /// <summary>The share left the file without a run for this workflow: it is deleted from
        /// the spooler again, together with its job folder if that is empty.</summary>
        private void DropFile(WorkflowDefinition wf, string spooled, string originalPath)
        {
            try { File.Delete(spooled); WorkflowFileHelper.TryDeleteEmptyJobFolder(Path.GetDirectoryName(spooled)); }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                Log(LogLevel.Warning, "SpooledFileNotRemoved", new { File = spooled, ex.Message }, wf);
            }
            Log(LogLevel.Debug, "FileNotForThisWorkflow", new { File = Path.GetFileName(originalPath) }, wf);
        }

        private async Task ProcessMultiModeAsync(WorkflowDefinition wf, WorkflowContext ctx, string[] files, FileTriggerDefinition runDef, string poolRoot, JArray results, CancellationToken ct)
        {
            // Every file of the batch goes through the spooler into the same context; the workflow
            // then fires once for the whole batch. Copies for sharing workflows run alongside and
            // are awaited before the scan ends.
            var issues = new AgentStatus();
            _fileIssues.Value = issues;
            var others = new List<Task>();
            bool handled = false;
            foreach (string file in files)
            {
                if (ct.IsCancellationRequested) break;
                if (!await WaitUntilReady(file)) continue;
                string? spooled = ToSpooler(file, poolRoot, wf);
                if (spooled == null) continue;              // another Listen-mode watcher of this folder
                string current = spooled;
                try
                {
                    Share share = await ShareAsync(wf, runDef, file, spooled, poolRoot, ct);
                    others.Add(share.Others);
                    if (!share.Run) { DropFile(wf, spooled, file); continue; }
                    handled = true;
                    current = await RenameFileAsync(spooled, ctx, runDef);
                    await ProcessFileAsync(wf, ctx, runDef, file, current, results, share.Scope, share.Text, ct);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    handled = true;
                    RejectFile(wf, current, file, ex);      // the rest of the batch still goes through
                }
            }
            if (!handled)
            {
                await Task.WhenAll(others);
                return;
            }

            AgentResult res = CreateResult(JObject.FromObject(runDef));
            res.Response = new JObject { ["Results"] = results, ["SuccessCount"] = results.Count, ["ErrorCount"] = 0 };
            res.Status.State = "Completed";
            res.Status.Warnings.AddRange(issues.Warnings);
            res.Status.Errors.AddRange(issues.Errors);
            res.Status.MarkEnd();
            res.Meta = new JObject { ["Host"] = Environment.MachineName, ["SpoolerFolder"] = Path.Combine(poolRoot, WorkflowFileHelper.SpoolerFolderName) };

            ctx.SetAgentOutput(this, res, true);
            try { await FireAsync(ctx, ct); }
            finally { await Task.WhenAll(others); }
        }

        /// <summary>Wait until the app that placed the file has released it and written something (short retries).</summary>
        private static async Task<bool> WaitUntilReady(string path)
        {
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete))
                    {
                        if (stream.Length > 0) return true;
                    }
                }
                catch { }
                await Task.Delay(400);
            }

            return false;
        }

        /// <summary>
        /// A file that could not be handled (gone, locked, unreadable script in the file): move it out of the spooler to
        /// the failed folder on its own, so it is neither lost nor retried in the next cycle, and raise a trigger error
        /// on the workflow.
        /// </summary>
        private void RejectFile(WorkflowDefinition wf, string spooledPath, string originalPath, Exception ex)
        {
            string? moved = null;
            try
            {
                if (File.Exists(spooledPath)) moved = WorkflowFileHelper.MoveToFailed(spooledPath);
            }
            catch (Exception moveEx)
            {
                Log(LogLevel.Warning, "RejectedFileMoveFailed", new { File = spooledPath, moveEx.Message }, wf);
            }
            Log(LogLevel.Error, "FileRejected", new { File = Path.GetFileName(originalPath), Reason = ex.Message, MovedTo = moved }, wf);
            wf.RaiseTriggerError(Name ?? AgentType, ex.Message + (moved == null ? "" : Environment.NewLine + Loc.Format("Alert_FileMovedTo", moved)));
        }

        /// <summary>
        /// Put the found file into the Pool spooler, in a job-specific sub folder — that takes it out of the pool in any case,
        /// the move being what claims it for this workflow when several of them watch one folder
        /// (returns null then: the other watcher has it). The lock serializes the test and the move
        /// against the other watchers of the folder.
        /// </summary>
        private string? ToSpooler(string filePath, string poolRoot, WorkflowDefinition wf)
        {
            string jobFolder = Path.Combine(poolRoot, WorkflowFileHelper.SpoolerFolderName, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(jobFolder);
            string target = Path.Combine(jobFolder, Path.GetFileName(filePath));
            try
            {
                // One lock per pool: two workflows on this folder test and move the file one after
                // the other, so whoever comes second finds it gone.
                lock (ClaimLocks.GetOrAdd(_reservedPool ?? poolRoot, _ => new object()))
                {
                    if (File.Exists(filePath))
                    {
                        File.Move(filePath, target);
                        return target;
                    }
                }
                // The file is gone: another watcher or the app that put it there took it.
            }
            catch (FileNotFoundException) when (!File.Exists(filePath))
            {
                // The watcher notices the file at cycle time, the app that put it there can have deleted it again or another watcher (a second workflow at this Pool, or a Listen-mode watcher)
                // was faster.
            }
            catch
            {
                WorkflowFileHelper.TryDeleteEmptyJobFolder(jobFolder);
                throw;
            }
            WorkflowFileHelper.TryDeleteEmptyJobFolder(jobFolder);
            Log(LogLevel.Debug, "FileTakenByOtherWatcher", new { File = Path.GetFileName(filePath), Pool = poolRoot, Note = "Another active workflow or Listen watches this folder and took the file first." }, wf);
            return null;
        }

        /// <summary>
        /// The time name of a %…% group: the quoted alternation keeps its bare name (case preserved
        /// — "ss" seconds, "mm" minutes), unquoted groups are the same alias set as %%name%%.
        /// </summary>
        private static string TimeName(Match m) => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;

        /// <summary>
        /// Supply filename time groups for a moment before any other variables are resolved:
        /// %%name%% and %name% become .NET time parts ("mm" ≠ "MM") only if the name is a known time name — typos and
        /// unknown names stay untouched like any undefined variable.
        /// </summary>
        private static string FillTime(string name, DateTime at)
        {
            // Free format first: {now:FORMAT} takes any .NET format string (content in braces is
            // safe — the time groups allow no braces inside).
            name = Regex.Replace(name, @"\{now:([^}]+)\}", m =>
            {
                try { return at.ToString(m.Groups[1].Value); }
                catch (FormatException) { return m.Value; }
            });
            return TimePart.Replace(name, m =>
            {
                string part = TimeName(m);
                return part switch
                {
                    "yyyy" or "yy" or "MM" or "dd" or "HH" or "hh" or "mm" or "ss" or "fff" => at.ToString(part),
                    "date" or "DATE" => at.ToString("yyyy-MM-dd"),
                    "time" or "TIME" => at.ToString("HH-mm-ss"),
                    _ => m.Value,
                };
            });
        }

        /// <summary>Timestamp for a new name, cut to milliseconds and distinct from the previous one even when the clock barely ticks
        /// (ticks → displayed names). Stale over 10 minutes resets fresh.</summary>
        private string NextNewName(string template, string path)
        {
            string Name(DateTime at) => ConverterHelper.ReplacePlaceholders(FillTime(template, at), path);
            lock (_nameLock)
            {
                DateTime now = DateTime.Now;
                DateTime stamp = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMillisecond, now.Kind);
                if (_lastNameTime >= stamp && _lastNameTime - stamp < TimeSpan.FromMinutes(10))
                    stamp = _lastNameTime.AddMilliseconds(1);
                string name = Name(stamp);
                if (name == _lastNewName)
                {
                    DateTime second = new DateTime(stamp.Ticks - stamp.Ticks % TimeSpan.TicksPerSecond, stamp.Kind).AddSeconds(1);
                    string nextSecond = Name(second);
                    if (nextSecond != name)             // %ss% resolves: the next second differs
                    {
                        stamp = second;
                        name = nextSecond;
                    }
                }
                _lastNameTime = stamp;
                _lastNewName = name;
                return name;
            }
        }

        /// <summary> Rename before reading so that the context and its variables show the new path. The placeholders %%yyyy%% .. %%ss%% are also supported. </summary>
        private Task<string> RenameFileAsync(string path, WorkflowContext ctx, FileTriggerDefinition runDef)
        {
            if (string.IsNullOrWhiteSpace(runDef.NewName)) return Task.FromResult(path);

            string dir = Path.GetDirectoryName(path)!;
            string newName = NextNewName(runDef.NewName, path);
            if (!Path.HasExtension(newName)) newName += Path.GetExtension(path);

            string dest = Path.Combine(dir, newName);
            if (!string.Equals(dest, path, StringComparison.Ordinal))
            {
                File.Move(path, dest);

            }
            return Task.FromResult(dest);
        }

        // ---------- Helper methods ----------

        private void Log(LogLevel level, string eventName, object? payload = null, WorkflowDefinition? wf = null)
        {
            // Problems a run itself ran into (slips, unreadable scripts, broken block parts, stopped
            // file work) also end up in the trigger result: Debug Result then shows them and the
            // Run Status bar reports the run — a successful cron tick does nothing visible at all.
            if (level == LogLevel.Warning) _fileIssues.Value?.Warnings.Add(eventName);
            else if (level is LogLevel.Error or LogLevel.Critical) _fileIssues.Value?.Errors.Add(eventName);
            // wf.Name is the workflow the event belongs to — the log sorts it under that workflow
            // (shared pools: each event exactly once in its own workflow's log, not all of them,
            // not the one that happened to scan).
            App.Logger?.Log(level, wf?.Name ?? "FileTrigger", "FileTrigger",
                LogJson.Obj(new { Event = eventName, AgentType, Name, OwnerWorkflow = wf?.Name, Data = payload }));
        }

        private async Task ProcessFileAsync(WorkflowDefinition wf, WorkflowContext ctx, FileTriggerDefinition runDef, string originalPath, string path,
                                            JArray results, string? scope, string? knownText, CancellationToken ct)
        {
            var report = new JObject
            {
                ["FilePath"] = path,
                ["FileName"] = Path.GetFileName(path),
                ["OriginalName"] = Path.GetFileName(originalPath),   // name in the pool before renaming / spooling
            };

            string? content = null;
            if (runDef.GetFileContent || knownText != null)
            {
                content = knownText ?? await LoadFileTextAsync(path, runDef, wf, ct);
                Log(LogLevel.Debug, "FileTextLoaded", new { Length = content?.Length ?? 0, IsEmpty = string.IsNullOrWhiteSpace(content) }, wf);
                ctx["FileContent"] = content;
                report["Content"] = content == null ? new JObject { ["Loaded"] = false, ["Reason"] = "Unsupported file type" } : new JObject
                {
                    ["Loaded"] = true,
                    ["Chars"] = content.Length,
                    ["Preview"] = content.Length <= ContentPreviewChars ? content : content.Substring(0, ContentPreviewChars) + "…"
                };
            }

            if (!string.IsNullOrWhiteSpace(content))
            {
                var scripts = new JObject { ["Found"] = 0, ["Parsed"] = 0, ["Ignored"] = 0, ["Invalid"] = 0 };
                var (start, end) = ScriptBlocks.Markers(runDef.ScriptStart, runDef.ScriptEnd);
                Regex blockPattern = ScriptBlocks.Pattern(start, end);

                foreach (JObject json in ExtractJsonScripts(content, blockPattern, wf, scripts, scope))
                {
                    ApplyJsonToContext(wf, ctx, json, scripts);            // overrides all values in the default WorkflowContext pool, never the definition itself
                }

                // The scripts stay in the file by default.
                // RemoveScriptFromFile strips the exact block back out: plain text rewrite
                // for text files, removal of just those text pieces for PDFs —
                // the rest is untouched. Both single-file and batch mode go through here.
                if (runDef.RemoveScriptFromFile)
                {
                    string ext = Path.GetExtension(path).ToLowerInvariant();
                    if (ext is ".txt" or ".json" or ".xml")
                    {
                        content = PdfScriptRemover.RemoveFromText(content, blockPattern, ScriptBlocks.Separators());
                        await File.WriteAllTextAsync(path, content, ct);
                        scripts["RemovedFromFile"] = true;
                    }
                    else if (ext == ".pdf")
                    {
                        try
                        {
                            string separators = ScriptBlocks.Separators();
                            int removed = await Task.Run(() => PdfScriptRemover.Remove(path, blockPattern, separators), ct);
                            scripts["RemovedFromFile"] = true;
                            scripts["RemovedBlocks"] = removed;
                            Log(LogLevel.Info, "ScriptRemovedFromPdf", new { File = Path.GetFileName(path), Blocks = removed }, wf);
                        }
                        catch (Exception ex) when (ex is not OperationCanceledException)
                        {
                            // The file is still in the spooler at this point — raising this rejects it:
                            // a file whose script stayed in it must not pass as a normal run.
                            Log(LogLevel.Error, "RemoveScriptFailed_Pdf", new { File = Path.GetFileName(path), ex.Message }, wf);
                            throw new InvalidDataException($"Script block could not be removed from '{Path.GetFileName(originalPath)}': {ex.Message}", ex);
                        }
                    }
                    else
                    {
                        Log(LogLevel.Warning, "RemoveScriptIgnored_NotText", new { File = Path.GetFileName(path) }, wf);
                        scripts["RemovedFromFile"] = false;
                    }
                }

                report["Scripts"] = scripts;

                // Broken script blocks become an error with details and raising — first for
                // the logs and Debug Result, then for the error Alert: defaults that never
                // reached the workflow must never pass as a normal run.
                if ((scripts["Invalid"]?.Value<int>() ?? 0) > 0)
                {
                    throw new InvalidDataException($"Script block in '{Path.GetFileName(originalPath)}' cannot be read: {scripts["Error"]}");
                }

                // A file that obviously holds a workflow script but without a block around it never says so — the
                // Monitor then found nothing like the workflow should, and nobody knew why.
                if (scripts["MarkersMissing"]?.Value<bool>() ?? false)
                {
                    throw new InvalidDataException($"'{Path.GetFileName(originalPath)}' holds a workflow script but no {ScriptBlocks.Describe(start, end)} block. " +
                                                   $"The text reads: {TextAroundFirstBrace(content, 20, 60)}");
                }
            }

            ctx["FilePath"] = path;
            ctx["FileName"] = Path.GetFileName(path);
            report["FileSize"] = new FileInfo(path).Length;

            results.Add(report);
        }

        /// <summary>
        /// Find script blocks in the text. Blocks that open with "{" are JSON: InitialData / Actions
        /// layout → default parameters, an action given by its Name → action parameters; with a
        /// scope, only the part under this workflow's name counts. Everything else is the shorthand
        /// tier (ScriptShorthand): the non-json blocks fold into one object IN DOCUMENT POSITION
        /// ahead of the json blocks that follow them, so later json blocks win over them.
        /// </summary>
        private IEnumerable<JObject> ExtractJsonScripts(string content, Regex blockPattern, WorkflowDefinition wf, JObject stats, string? scope)
        {
            // The collected tiers: actual JSON — and SHORTHAND lines, numbered per block alongside.
            var list = new List<JObject>();
            int blockCounter = 0;
            var flatLines = new List<(int Block, string Text)>();        // non-json blocks, in block order
            int flatBlocks = 0;                                           // where the shorthand object goes in the list

            foreach (Match match in blockPattern.Matches(content))
            {
                blockCounter++;
                string raw = match.Groups[1].Value.Trim();

                // PDF text wrap repair: blocks that OPEN as JSON get their mid-value line wraps
                // rejoined — a placed value must survive a padded left margin character for
                // character. Blocks that open flat keep exactly the old recognition.
                int repaired = 0;
                if (raw.StartsWith("{")) raw = RepairWrappedStrings(raw, out repaired);
                Log(LogLevel.Debug, "ScriptBlockFound", new { Block = blockCounter, Raw = raw }, wf);
                if (repaired > 0) Log(LogLevel.Info, "ScriptTextRepaired", new { Block = blockCounter, Repaired = repaired }, wf);

                // Flat-text blocks carry their own scope: the block opens with its workflow's name
                // (KEY.Parameter / KEY[n].Parameter) or is shared by all of them — see
                // ScriptBlocks.TryScope. Scoped away: silently gone; counted for the notice pass.
                if (!raw.StartsWith("{"))
                {
                    if (scope != null && !ScriptBlocks.TryScope(raw, scope, out raw)) Increment(stats, "OtherWorkflows");
                    else
                    {
                        if (flatLines.Count == 0) flatBlocks = list.Count;   // InitialData goes BEFORE the later blocks in this file
                        flatLines.Add((blockCounter, raw));
                    }
                    continue;
                }

                // Dangling "{" after the repair: the pdf text is broken at a page end in a way the
                // mid-value rejoin cannot see (e.g. a lone key line). Strict parse would say it
                // "Invalid ('{' and '}' must match)" — in shorthand terms: the block is not code.
                if (!raw.EndsWith("}"))
                {
                    Log(LogLevel.Warning, "ScriptIgnored_NotJson", raw, wf);
                    Increment(stats, "Ignored");
                    continue;
                }
                try
                {
                    JObject? json = JObject.Parse(raw);            // invalid blocks remain visible instead of disappearing quietly
                    if (scope != null)                             // the block opens with THIS workflow's name
                    {
                        JProperty? mine = json.Properties().FirstOrDefault(p => ScriptBlocks.IsWorkflow(p.Name, scope));
                        if (mine == null) { Increment(stats, "OtherWorkflows"); continue; }
                        if (mine.Value is not JObject mineJson)
                            throw new FormatException($"the value of \"{mine.Name}\" must be an object, e.g. {{ \"{mine.Name}\": {{ \"InitialData\": {{ … }} }} }}");
                        json = mineJson;
                    }
                    Log(LogLevel.Info, "ScriptJsonParsed", json, wf);
                    list.Add(json);
                    Increment(stats, "Parsed");
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "ScriptJsonInvalid", new { ex.Message, Raw = raw }, wf);
                    Increment(stats, "Invalid");
                    stats["Error"] = stats["Error"] ?? ex.Message;
                }
            }

            // Shorthand lines become a JSON object and are processed exactly as if the block had said it.
            if (flatLines.Count > 0)
            {
                try
                {
                    var (lineStart, lineEnd) = ScriptBlocks.TextMarkers();
                    var flat = ScriptShorthand.Parse(flatLines, name => WorkflowActions.TryFind(wf, name, out _), lineStart, lineEnd);
                    Log(LogLevel.Info, "ScriptShorthandParsed", flat, wf);
                    list.Insert(flatBlocks, flat);
                    stats["Parsed"] = (stats["Parsed"]?.Value<int>() ?? 0) + flatLines.Count;
                }
                catch (FormatException ex)      // shorthand is as sharp as the json tiers: config errors
                {
                    Log(LogLevel.Error, "ScriptShorthandInvalid", new { ex.Message, Raw = flatLines.Select(b => b.Text).ToArray() }, wf);
                    Increment(stats, "Invalid");
                    stats["Error"] = stats["Error"] ?? ex.Message;
                }
            }
            stats["Found"] = blockCounter;

            if (blockCounter == 0)
            {
                // No block at all: a debug note, unless the text reads like a script without markers.
                Log(LogLevel.Debug, "NoScriptBlocksFound", null, wf);
                if (LooksLikeScript(content))
                {
                    // A file without any script block is normal; only text that reads like a
                    // script (words like "InitialData.") is flagged.
                    Log(LogLevel.Warning, "ScriptMarkersMissing", new
                    {
                        Note = "The file holds a workflow script but no block around it: the start/end markers " +
                               "(Settings → Script blocks) are missing, spaced apart or lost by the PDF writer.",
                        TextAroundFirstBrace = TextAroundFirstBrace(content),
                    }, wf);
                    stats["MarkersMissing"] = true;
                }
            }
            return list;
        }

        /// <summary>PDF layout repair for JSON text: where a string value was split by a line
        /// wrap, the lines are joined back into one — a wrap after a space keeps one space, a
        /// mid-word wrap none. "joined" is the number of wraps. Only text inside JSON strings
        /// is touched.</summary>
        private static string RepairWrappedStrings(string raw, out int joined)
        {
            joined = 0;
            if (raw.IndexOf('\n') < 0 && raw.IndexOf('\r') < 0) return raw;
            var output = new StringBuilder(raw.Length);
            bool inString = false, escaped = false;
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (escaped) { output.Append(c); escaped = false; continue; }
                if (inString && c == '\\') { output.Append(c); escaped = true; continue; }
                if (c == '"') { inString = !inString; output.Append(c); continue; }
                if (inString && (c == '\n' || c == '\r'))
                {
                    bool spaced = output.Length > 0 && (output[output.Length - 1] == ' ' || output[output.Length - 1] == '\t');
                    while (output.Length > 0 && (output[output.Length - 1] == ' ' || output[output.Length - 1] == '\t')) output.Length--;
                    int p = i;
                    while (p < raw.Length && (raw[p] == '\n' || raw[p] == '\r' || raw[p] == ' ' || raw[p] == '\t')) p++;
                    if (spaced) output.Append(' ');
                    i = p - 1;
                    joined++;
                    continue;
                }
                output.Append(c);
            }
            return joined == 0 ? raw : output.ToString();
        }

        private static void Increment(JObject stats, string key)
        {
            stats[key] = (stats[key]?.Value<int>() ?? 0) + 1;
        }

        /// <summary>Does the text look like it is meant to be a workflow script?</summary>
        private static bool LooksLikeScript(string content) => ScriptKeyPattern.IsMatch(content);

        /// <summary>Part of the text around the first brace (diagnostics — enough to see what it actually holds).</summary>
        private static string TextAroundFirstBrace(string content, int before = 40, int after = 120)
        {
            int open = content.IndexOf('{');
            if (open < 0) return "";
            int from = Math.Max(0, open - before), to = Math.Min(content.Length, open + after);
            return (from > 0 ? "…" : "") + content.Substring(from, to - from) + (to < content.Length ? "…" : "");
        }

        private static JObject Section(JObject parent, string key)
        {
            return parent[key] as JObject ?? (JObject)(parent[key] = new JObject());
        }

        private async Task<string?> LoadFileTextAsync(string path, FileTriggerDefinition runDef, WorkflowDefinition wf, CancellationToken ct)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext is ".txt" or ".json" or ".xml")
            {
                Log(LogLevel.Debug, "LoadTextFile", new { File = path }, wf);
                return await File.ReadAllTextAsync(path, ct);
            }

            if (ext == ".pdf")
            {
                Log(LogLevel.Debug, "LoadPdfFile", new { File = path }, wf);
                string txt = ExtractPdfText(path);
                Log(LogLevel.Debug, "PdfTextExtracted", new { Length = txt.Length }, wf);
                if (string.IsNullOrWhiteSpace(txt) && runDef.EnablePdfOcrIfNoText)
                {
                    Log(LogLevel.Warning, "PdfTextEmpty_OcrRequired", path, wf);
                }
                return txt;
            }

            Log(LogLevel.Debug, "UnsupportedFileType", new { File = path }, wf);
            return null;
        }

        private string ExtractPdfText(string path)
        {
            var sb = new StringBuilder();
            using (var reader = new iText.Kernel.Pdf.PdfReader(path))
            using (var pdf = new iText.Kernel.Pdf.PdfDocument(reader))
            {
                for (int i = 1; i <= pdf.GetNumberOfPages(); i++)
                {
                    var strategy = new iText.Kernel.Pdf.Canvas.Parser.Listener.SimpleTextExtractionStrategy();
                    string text = iText.Kernel.Pdf.Canvas.Parser.PdfTextExtractor.GetTextFromPage(pdf.GetPage(i), strategy);
                    if (!string.IsNullOrWhiteSpace(text)) sb.AppendLine(text);
                }
            }
            return sb.ToString();
        }

        private void ApplyJsonToContext(WorkflowDefinition wf, WorkflowContext ctx, JObject json, JObject scripts)
        {
            if (IsActionBlock(json))        // one parsed block (shorthand output, KEY({…})) = same as the parser's grouping
            {
                ApplyActionBlocks(wf, ctx, new List<JObject> { json }, scripts);
                return;
            }
            foreach (var prop in json.Properties())
            {
                Log(LogLevel.Info, "ApplyJsonProperty", new { prop.Name, prop.Value }, wf);
                switch (prop.Name)
                {
                    case "InitialData":
                        if (prop.Value is not JObject incoming)
                        {
                            Log(LogLevel.Warning, "InitialDataIgnored_NotObject", prop.Value, wf);
                            break;
                        }

                        JObject existing = ctx["InitialData"] as JObject ?? wf.InitialData?.DeepClone() as JObject ?? new JObject();

                        ctx["InitialData"] = ActionParameterOverrides.Merge(existing, incoming);   // only overriding default values, not complete data

                        Section(scripts, "Applied")["InitialData"] = incoming.DeepClone();
                        Log(LogLevel.Info, "InitialDataApplied", incoming, wf);
                        break;
                    case "Actions":
                        // Same handling as a single action block: names replace/append the
                        // sequence, maps without an Action list are per-action parameter
                        // overrides for this run.
                        ApplyActionBlocks(wf, ctx, CollectActionBlocks(prop.Value), scripts);
                        break;
                    // To stay consistent with HeroVariableResolverV2, each other Root property is a global, arbitrarily nested, variable.
                    default:
                        ctx[prop.Name] = prop.Value.DeepClone();
                        Section(Section(scripts, "Applied"), "Globals")[prop.Name] = prop.Value.DeepClone();
                        Log(LogLevel.Info, "GlobalValueApplied", new { prop.Name, prop.Value }, wf);
                        break;
                }
            }
        }

        /// <summary>Single action script: one of its parameters ({ "Name": "…", "Parameters": { … } }).</summary>
        private static bool IsActionBlock(JObject json) => json["Name"]?.Type == JTokenType.String && json["Parameters"] is JObject;

        /// <summary>
        /// Action blocks out of an "Actions" value, document order kept: an array of blocks, one
        /// action block given inline, or a map of action name → parameters.
        /// </summary>
        private static List<JObject> CollectActionBlocks(JToken value)
        {
            var blocks = new List<JObject>();
            switch (value)
            {
                case JArray array: blocks.AddRange(array.OfType<JObject>()); break;
                case JObject map:
                    if (IsActionBlock(map)) blocks.Add(map);                        // ===Actions({…}) or a "Type"/"Parameters" map — ONE action given inline
                    else foreach (JProperty p in map.Properties())                  // classic map form: name → parameters
                        if (p.Value is JObject parameters)
                        {
                            var block = !(parameters["Parameters"] is JObject) ? new JObject { ["Parameters"] = parameters.DeepClone() }   // flat form: the map value is the parameters
                                                                               : (JObject)parameters.DeepClone();   // Actions({Action1({…}), Action2({…})}) with name as key, "Name" only as default
                            block["Name"] = p.Name;
                            blocks.Add(block);
                        }
                    break;
            }
            return blocks;
        }

        /// <summary>
        /// The replacement action(s) of Actions blocks, resolved against the workflow binding:
        /// when no block names a new action, the blocks are parameter overrides for the
        /// workflow's actions; otherwise the blocks REPLACE the run's action sequence (known names
        /// as clones, unknown ones created now). What happened ends up in the script report
        /// ("Applied" → "Actions", "ActionsReplaced").
        /// </summary>
        private void ApplyActionBlocks(WorkflowDefinition wf, WorkflowContext ctx, List<JObject> blocks, JObject scripts)
        {
            if (blocks.Count == 0) return;
            if (!blocks.Any(b => IsNewAction(wf, b)))               // classic settings only: workflow untouched
            {
                foreach (JObject block in blocks) ApplyActionParameters(wf, ctx, block, scripts);
                return;
            }

            var run = new List<IAction>(blocks.Count);
            var applied = new JObject();
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (JObject block in blocks)
            {
                IAction action = BuildRunAction(wf, block, out bool isNew);
                string key = action.Name ?? action.AgentType;
                if (!names.Add(key))                                // run actions are resolved by name: two run the same twice
                    throw ActionBlockError(wf, block, key, "the script block lists this action twice");
                run.Add(action);
                ctx.SetActionParameters(key, (JObject)block["Parameters"]!);     // classic overrides in the same run
                applied[key] = new JObject
                {
                    ["Type"] = action.AgentType,
                    ["New"] = isNew,
                    ["Parameters"] = block["Parameters"]?.DeepClone() ?? new JObject()
                };
            }
            ctx.SetRunActions(run);
            Section(scripts, "Applied")["Actions"] = applied;
            scripts["ActionsReplaced"] = new JArray(run.Select(a => (JToken)(a.Name ?? a.AgentType)));
            Log(LogLevel.Warning, "WorkflowActionsReplaced", new
            {
                Original = wf.Actions.Select(a => a.Name ?? a.AgentType),
                Run = run.Select(a => new { Name = a.Name ?? a.AgentType, a.AgentType })
            }, wf);
        }

        /// <summary>A block that names an unknown action AND brings a type — a workflow action to
        /// replace; unnamed or already-known blocks keep their classic parameter behaviour.</summary>
        private static bool IsNewAction(WorkflowDefinition wf, JObject block)
        {
            string? name = block.Value<string>("Name")?.Trim();
            return !string.IsNullOrWhiteSpace(name)
                && !string.IsNullOrWhiteSpace(block.Value<string>("Type"))
                && !WorkflowActions.TryFind(wf, name, out _);
        }

        /// <summary>One run action out of a script block: a NEW action from its Type + Parameters
        /// built through the same factory as the workflow file, or a CLONE of the workflow action
        /// of that name with the block's parameters — the clone never touches the workflow's own
        /// action (own ParameterOverrides, own triggers). "Type", when both action and type name
        /// it, must agree — no silent substitution.</summary>
        private IAction BuildRunAction(WorkflowDefinition wf, JObject block, out bool isNew)
        {
            string? name = block.Value<string>("Name")?.Trim();
            string? type = block.Value<string>("Type")?.Trim();
            if (string.IsNullOrWhiteSpace(name) || block["Parameters"] is not JObject parameters)
                throw ActionBlockError(wf, block, name, "a block needs a Name and a Parameters object");

            IAction action;
            if (WorkflowActions.TryFind(wf, name, out IAction? existing))          // clone the workflow action
            {
                isNew = false;
                if (!string.IsNullOrWhiteSpace(type) && !type.Equals(existing.AgentType, StringComparison.OrdinalIgnoreCase))
                    throw ActionBlockError(wf, block, name, $"Type '{type}' does not match '{existing.AgentType}' of the workflow's action");
                try { action = existing.WithParameters(parameters); }
                catch (Exception ex) { throw ActionBlockError(wf, block, name, "parameters do not fit " + existing.AgentType + ": " + ex.Message); }
            }
            else                                                                    // a new action, as declared in the json file
            {
                isNew = true;
                if (string.IsNullOrWhiteSpace(type))
                    throw ActionBlockError(wf, block, name, "a new action needs a Type");
                try
                {
                    var def = block.ToObject<ActionJson>() ?? throw new InvalidOperationException("block is not an action definition");
                    def.Name = name;
                    def.Parameters = parameters;
                    action = ActionFactory.Create(def);
                }
                catch (Exception ex) { throw ActionBlockError(wf, block, name, "cannot be built as " + type + ": " + ex.Message); }
            }

            WarnAboutUnknownParameters(wf, action, parameters);
            Log(LogLevel.Info, isNew ? "RunActionCreated" : "RunActionKept",
                new { action.Name, action.AgentType, parameters }, wf);
            return action;
        }

        /// <summary>Parameter keys no property of the action's definition has — most likely a
        /// misspelling, which the action otherwise would not report: a logged warning surfaces
        /// the slip at once. Advisory only.</summary>
        private void WarnAboutUnknownParameters(WorkflowDefinition wf, IAction action, JObject parameters)
        {
            try
            {
                object? definition = action.GetType().GetProperty("Definition")?.GetValue(action);
                if (definition == null) return;
                var known = JObject.FromObject(definition).Properties().Select(p => p.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);
                var unknown = parameters.Properties().Select(p => p.Name)
                                        .Where(n => !known.Contains(n)).ToList();
                if (unknown.Count > 0)
                    Log(LogLevel.Warning, "ActionParametersUnknown", new { action.Name, action.AgentType, Unknown = unknown }, wf);
            }
            catch { /* advisory only — never fails a run */ }
        }

        private InvalidDataException ActionBlockError(WorkflowDefinition wf, JObject block, string? name, string reason)
        {
            Log(LogLevel.Error, "ActionBlockInvalid", new { Action = name, reason, block }, wf);
            return new InvalidDataException($"Action '{name ?? "?"}' in the script block cannot be used: {reason}");
        }

        private void ApplyActionParameters(WorkflowDefinition wf, WorkflowContext ctx, JObject block, JObject scripts)
        {
            string? name = block.Value<string>("Name")?.Trim();
            string? type = block.Value<string>("Type")?.Trim();
            if (string.IsNullOrWhiteSpace(name) || block["Parameters"] is not JObject parameters)
            {
                Log(LogLevel.Warning, "ActionBlockIgnored_Malformed", block, wf);
                return;
            }

            if (!WorkflowActions.TryFind(wf, name, out IAction? action))
            {
                Log(LogLevel.Warning, "ActionBlockIgnored_NotInWorkflow", new { Action = name }, wf);
                Ignored(scripts).Add(name);
                return;
            }
            if (!string.IsNullOrWhiteSpace(type) && !type.Equals(action.AgentType, StringComparison.OrdinalIgnoreCase))
            {
                Log(LogLevel.Warning, "ActionBlockIgnored_TypeMismatch", new { Action = name, Type = type, action.AgentType }, wf);
                Ignored(scripts).Add(name);
                return;
            }

            ctx.SetActionParameters(action.Name!, parameters);   // overrides of a running action take effect at the next cycle
            Section(Section(scripts, "Applied"), "Actions")[action.Name!] = parameters.DeepClone();
            Log(LogLevel.Info, "ActionParametersApplied", new { action.Name, action.AgentType, parameters }, wf);
        }

        private static JArray Ignored(JObject scripts) => scripts["IgnoredActions"] as JArray ?? (JArray)(scripts["IgnoredActions"] = new JArray());
    }
}

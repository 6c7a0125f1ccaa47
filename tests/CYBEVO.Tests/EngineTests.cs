/*
 * Tests the workflow engine under a licence gate that refuses runs. RunOnceAsync and a
 * File-triggered run both end Failed with LicenseService.Describe() as the error, while actions
 * run through ExecuteAsync, ExecuteWithPoliciesAsync or TestActionAsync still do their work.
 * EngineTestKit supplies temp folders, JSON made from anonymous objects, loading through
 * WorkflowLoader and a polling wait. The other tests cover the loader's checks, error policies,
 * variable resolution, one action instance run concurrently, and the XRechnung shorthand parser.
 */
using CYBEVO.Helpers;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Actions;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CYBEVO.Tests;

/// <summary>Shared helpers of the engine tests: temp folders, workflow JSON, waiting.</summary>
static class EngineTestKit
{
    public static string TempDir(string name)
    {
        // A GUID suffix keeps each folder unique across tests and runs; nothing here deletes these
        // folders.
        var dir = Path.Combine(Path.GetTempPath(), "cybevo-engine-" + name + "-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Anonymous objects become JSON, so their property names must match the workflow schema
    /// exactly as written.
    /// </summary>
    public static string Json(object o) => JObject.FromObject(o).ToString();

    /// <summary>
    /// Fails the test with the loader's error text when the JSON does not load.
    /// </summary>
    public static WorkflowDefinition Load(string json)
    {
        Assert.True(WorkflowLoader.TryLoadFromJson(json, out var wf, out var error), error);
        return wf;
    }

    /// <summary>The README's example: a File trigger on a folder for *.txt and a Rename.</summary>
    public static string FileWorkflow(string pool, string cron = "0/1 * * * * ?", string name = "Rename text files") => Json(new
    {
        Name = name,
        Trigger = new
        {
            Type = "File",
            Name = "Inbox",
            Parameters = new { Pool = pool, Filter = "*.txt", CronExpression = cron, ProcessMode = "Single", ConcurrentJobs = 1, DeleteAfter = false }
        },
        Actions = new[]
        {
            new { Type = "Rename", Name = "RenameIt", Parameters = new { Source = "{{FilePath}}", NewName = "%filenamewithoutextension%_done%extension%" } }
        }
    });

    /// <summary>
    /// A Rename action description for TestActionAsync. Its NewName placeholders turn scan.txt into
    /// scan_done.txt, as the TestAction test checks.
    /// </summary>
    public static ActionJson Rename(string name, string source) => new()
    {
        Type = "Rename",
        Name = name,
        Parameters = new JObject { ["Source"] = source, ["NewName"] = "%filenamewithoutextension%_done%extension%" }
    };

    /// <summary>
    /// Checks done every 100 ms until the deadline, then once more after it, so a condition met
    /// just at the end still counts.
    /// </summary>
    public static async Task<bool> WaitFor(Func<bool> done, int seconds = 15)
    {
        for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; await Task.Delay(100))
            if (done()) return true;
        return done();
    }
}

/// <summary>
/// The License.json test changes the licence state: the classes that compare with the licence message
/// (this one and AIActionTests) share the "Settings" collection, so xunit never runs them at once.
/// </summary>
[Collection("Settings")]
public class EngineTests
{
    [Fact]
    public async Task Licence_RunOnceIsRefused_AndCheckNeverAllowsRuns()
    {
        var dir = EngineTestKit.TempDir("licence");
        var file = Path.Combine(dir, "a.txt");
        File.WriteAllText(file, "x");
        // A Manual workflow whose Rename would turn a.txt into b.txt if it ran.
        var wf = EngineTestKit.Load(EngineTestKit.Json(new
        {
            Name = "Licence",
            Trigger = new { Type = "Manual", Name = "Go", Parameters = new { } },
            Actions = new[] { new { Type = "Rename", Name = "RenameIt", Parameters = new { Source = file, NewName = "b.txt" } } }
        }));
        int completed = 0;
        // RunCompleted is expected to fire exactly once, even for a refused run.
        wf.RunCompleted += (_, _) => Interlocked.Increment(ref completed);

        // Uses a new engine instance, not the shared one.
        var result = await new WorkflowEngine().RunOnceAsync(wf);

        // The run is refused before any action: no action results are recorded and a.txt is left
        // in place.
        Assert.Equal(WorkflowState.Failed, result.State);
        Assert.Equal(LicenseService.Describe(), result.Error);
        Assert.Equal(1, completed);
        Assert.Empty(result.Actions);
        Assert.True(File.Exists(file));

        // Check(): no file → NotActivated, a file → Unverifiable; never a state that runs.
        var licence = DataPaths.LicenseFile;
        // Keeps the current licence file's bytes, or null when there is none, so finally can
        // restore it.
        byte[]? before = File.Exists(licence) ? File.ReadAllBytes(licence) : null;
        try
        {
            // With no licence file, Check gives NotActivated.
            if (before != null) File.Delete(licence);
            LicenseService.Check();
            Assert.Equal(LicenseState.NotActivated, LicenseService.State);
            Assert.False(LicenseService.CanRunWorkflows);

            Directory.CreateDirectory(Path.GetDirectoryName(licence)!);
            // A file with a key and Valid true still gives Unverifiable, and a run on a new engine
            // is still refused.
            File.WriteAllText(licence, "{\"Key\":\"ABCD-1234\",\"Valid\":true}");
            LicenseService.Check();
            Assert.Equal(LicenseState.Unverifiable, LicenseService.State);
            Assert.False(LicenseService.CanRunWorkflows);
            Assert.Equal(WorkflowState.Failed, (await new WorkflowEngine().RunOnceAsync(wf)).State);
        }
        finally
        {
            // Restores the original file, or removes the one written here, then re-checks so later
            // tests see the original state.
            if (before != null) File.WriteAllBytes(licence, before); else File.Delete(licence);
            LicenseService.Check();
        }
    }

    [Fact]
    public async Task FileTrigger_ThroughTheEngine_SpoolsTheFile_AndReportsTheRefusedRun()
    {
        var pool = EngineTestKit.TempDir("engine-file");
        // A unique workflow name keeps this run apart from workflows of other tests.
        var wf = EngineTestKit.Load(EngineTestKit.FileWorkflow(pool, name: "Engine file " + Guid.NewGuid().ToString("N")[..6]));
        var engine = new WorkflowEngine();
        // Completes on the first RunCompleted, with continuations kept off the thread that raises
        // the event.
        var runs = new TaskCompletionSource<WorkflowResult>(TaskCreationOptions.RunContinuationsAsynchronously);
        wf.RunCompleted += (_, r) => runs.TrySetResult(r);
        engine.RegisterWorkflow(wf);
        // Starting succeeds and the status becomes Running even though the licence refuses runs:
        // the trigger is active and only the run fails.
        Assert.True(await engine.StartWorkflowAsync(wf));
        Assert.Equal(WorkflowStatus.Running, wf.Status);
        try
        {
            File.WriteAllText(Path.Combine(pool, "letter.txt"), "Dear customer");
            // The cron polls every second, and 20 s is the most the test waits for the file to be
            // picked up.
            var done = await Task.WhenAny(runs.Task, Task.Delay(TimeSpan.FromSeconds(20)));
            Assert.Same(runs.Task, done);

            var result = await runs.Task;
            Assert.Equal(WorkflowState.Failed, result.State);
            Assert.Equal(LicenseService.Describe(), result.Error);
            // Even the refused run moved the file out of the pool. It sits in a subfolder of
            // Spooler, exactly one level below it.
            Assert.False(File.Exists(Path.Combine(pool, "letter.txt")));
            var spooled = Assert.Single(Directory.GetFiles(Path.Combine(pool, "Spooler"), "*.txt", SearchOption.AllDirectories));
            Assert.Equal("letter.txt", Path.GetFileName(spooled));
            Assert.Equal(Path.Combine(pool, "Spooler"), Path.GetDirectoryName(Path.GetDirectoryName(spooled)));
        }
        finally
        {
            // Stopping in finally keeps the trigger from polling after a failed assertion. The
            // status is then Stopped.
            await engine.StopWorkflowAsync(wf);
        }
        Assert.Equal(WorkflowStatus.Stopped, wf.Status);
    }

    [Fact]
    public void Load_RegistersEveryType_AndRejectsBrokenWorkflows()
    {
        // The README example must load with a File trigger and CancelRun at both workflow and
        // action level.
        var readme = EngineTestKit.Load(ReadmeExample());
        Assert.IsType<FileTrigger>(readme.Trigger);
        Assert.Equal("CancelRun", readme.OnErrorPolicy.Strategy);
        Assert.Equal("CancelRun", readme.Actions[0].OnErrorPolicy.Strategy);

        // Each listed type name must be registered with AgentFactory; the type name is the failure
        // message.
        foreach (var type in new[] { "File", "Printer", "Time", "Manual", "SMTP", "HttpRequest", "Loop", "If", "Parallel", "XRechnung",
                     "StopWorkflow", "MAPI", "Outlook365", "Print", "FTP", "PdfEditor", "SMB", "SaveAs", "Run", "Code", "Rename", "AI" })
            Assert.True(AgentFactory.Registered.ContainsKey(type), type);

        // Builds a Manual workflow around the given actions, with an empty OnError list by
        // default.
        string With(object actions, object? onError = null) => EngineTestKit.Json(new
        {
            Name = "Load",
            Trigger = new { Type = "Manual", Name = "Go", Parameters = new { } },
            Actions = actions,
            OnError = onError ?? Array.Empty<object>()
        });
        // A # in front of Type drops that action, so four entries load as three. AI and
        // StopWorkflow load even with empty parameters.
        var three = EngineTestKit.Load(With(new object[]
        {
            new { Type = "Rename", Name = "R", Parameters = new { Source = "a", NewName = "b" } },
            new { Type = "AI", Name = "Ask", Parameters = new { } },
            new { Type = "StopWorkflow", Name = "Halt", Parameters = new { } },
            new { Type = "#Rename", Name = "Off", Parameters = new { } }
        }));
        Assert.Equal(new[] { "Rename", "AI", "StopWorkflow" }, three.Actions.Select(a => a.AgentType));

        // A workflow with no actions fails with "No actions defined.".
        Assert.False(WorkflowLoader.TryLoadFromJson(With(Array.Empty<object>()), out _, out var none));
        Assert.Equal("No actions defined.", none);
        // A workflow whose only action is switched off fails as well.
        Assert.False(WorkflowLoader.TryLoadFromJson(With(new[] { new { Type = "Rename", Name = "R", Enabled = false } }), out _, out var off));
        Assert.Contains("switched off", off);
        // A name used both in Actions and in OnError is a duplicate, and the check ignores case
        // (Same against same).
        Assert.False(WorkflowLoader.TryLoadFromJson(With(new[] { new { Type = "Rename", Name = "Same" } }, new[] { new { Type = "StopWorkflow", Name = "same" } }), out _, out var dup));
        Assert.Contains("Duplicate action name", dup);
    }

    /// <summary>The fenced ```json block of README.md (the example workflow).</summary>
    static string ReadmeExample()
    {
        // Reads README.md from the repository root.
        var text = File.ReadAllText(Path.Combine(RepoRoot(), "README.md"));
        // Multiline makes ^ match at line starts, and Singleline lets the lazy .*? cross lines.
        // The group takes the text from the first { after ```json up to the next closing fence.
        var block = System.Text.RegularExpressions.Regex.Match(text, @"^\s*```json\s*\n(\s*\{.*?)^\s*```",
            System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.Singleline);
        Assert.True(block.Success, "README.md has no ```json example");
        return block.Groups[1].Value;
    }

    internal static string RepoRoot()
    {
        // Walks up from the test binary folder until one holds CYBEVO.slnx, and throws if the root
        // is passed without finding it.
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "CYBEVO.slnx"))) dir = dir.Parent;
        return dir?.FullName ?? throw new DirectoryNotFoundException("CYBEVO.slnx");
    }

    [Fact]
    public async Task TestAction_RunsOneRenameOnTheTriggerStandIn()
    {
        var dir = EngineTestKit.TempDir("test-action");
        var file = Path.Combine(dir, "scan.txt");
        File.WriteAllText(file, "x");
        var wf = EngineTestKit.Load(EngineTestKit.FileWorkflow(dir));
        // Source reads FilePath from the trigger's output, not from a context variable.
        var json = EngineTestKit.Rename("RenameIt", "{{Trigger.Response.Results[0].FilePath}}");
        var trigger = new JObject { ["Response"] = new JObject { ["Results"] = new JArray(new JObject { ["FilePath"] = file }) } };

        // The JObject is passed as the trigger output, so the Rename runs without the File trigger
        // firing. This single-action run completes despite the licence gate.
        var (result, outputs) = await new WorkflowEngine().TestActionAsync(wf, json, null, trigger, new Dictionary<string, JObject>());

        Assert.Equal("Completed", result.Status.State);
        Assert.True(outputs.ContainsKey("RenameIt"));
        // scan.txt was renamed to scan_done.txt by the NewName placeholders.
        Assert.True(File.Exists(Path.Combine(dir, "scan_done.txt")));
    }

    [Fact]
    public async Task StopWorkflow_SetsTheStop_AndEndsAnIfBranch()
    {
        var wf = EngineTestKit.Load(EngineTestKit.Json(new
        {
            Name = "Stopper",
            Trigger = new { Type = "Manual", Name = "Go", Parameters = new { } },
            Actions = new object[]
            {
                new { Type = "StopWorkflow", Name = "Halt", Parameters = new { } },
                new
                {
                    Type = "If", Name = "Check",
                    Parameters = new
                    {
                        Condition = "1 == 1",
                        Do = new object[]
                        {
                            new { Type = "StopWorkflow", Name = "HaltInside", Parameters = new { } },
                            new { Type = "Rename", Name = "After", Parameters = new { Source = "/nonexistent/x.txt", NewName = "y.txt" } }
                        }
                    }
                }
            }
        }));
        var engine = new WorkflowEngine();

        var ctx = new WorkflowContext();
        // StopWorkflow itself completes and marks the context as stopped, recording the stopping
        // action's name.
        var r = await wf.Actions[0].ExecuteWithPoliciesAsync(ctx, wf, engine, new OnErrorPolicy(), new OnWarningPolicy(), 0, CancellationToken.None);
        Assert.Equal("Completed", r.Status.State);
        Assert.True(ctx.StopRequested);
        Assert.Equal("Halt", ctx.StopRequestedBy);

        var ifCtx = new WorkflowContext();
        // Inside an If, HaltInside stops the branch. After, whose Rename would fail on a missing
        // file, never runs, so the If still completes.
        var ifResult = await wf.Actions[1].ExecuteWithPoliciesAsync(ifCtx, wf, engine, new OnErrorPolicy(), new OnWarningPolicy(), 0, CancellationToken.None);
        Assert.Equal("Completed", ifResult.Status.State);
        Assert.Equal("HaltInside", ifCtx.StopRequestedBy);
        Assert.True(ifCtx.Actions.ContainsKey("HaltInside"));
        Assert.False(ifCtx.Actions.ContainsKey("After"));
    }

    [Fact]
    public async Task Policies_SkipRetryCancelRunAndCancelWorkflow()
    {
        // A Time trigger whose schedule lies far ahead lets the workflow be started without
        // firing. The Rename source does not exist, so every run of Broken fails.
        var wf = EngineTestKit.Load(EngineTestKit.Json(new
        {
            Name = "Policies " + Guid.NewGuid().ToString("N")[..6],
            Trigger = new { Type = "Time", Name = "Later", Parameters = new { CronExpression = "0 0 0 1 1 ? 2099" } },
            Actions = new[] { new { Type = "Rename", Name = "Broken", Parameters = new { Source = "/nonexistent/missing.txt", NewName = "x.txt" } } }
        }));
        var engine = new WorkflowEngine();
        var broken = wf.Actions[0];
        // Each call runs the failing action on a fresh context under a different error policy.
        Task<AgentResult> Run(OnErrorPolicy p) =>
            broken.ExecuteWithPoliciesAsync(new WorkflowContext(), wf, engine, p, new OnWarningPolicy(), 0, CancellationToken.None);

        // SkipAction turns the failure into Skipped. RetryThenSkip retries once with no delay and
        // then also skips.
        Assert.Equal("Skipped", (await Run(new OnErrorPolicy { Strategy = "SkipAction" })).Status.State);
        Assert.Equal("Skipped", (await Run(new OnErrorPolicy { Strategy = "RetryThenSkip", MaxRetries = 1, InitialDelaySeconds = 0 })).Status.State);
        Assert.Equal("Failed", (await Run(new OnErrorPolicy { Strategy = "CancelRun" })).Status.State);

        int stoppedByError = 0;
        wf.StoppedByError += (_, _) => Interlocked.Increment(ref stoppedByError);
        // The workflow is registered and started so CancelWorkflow has a running workflow to stop.
        engine.RegisterWorkflow(wf);
        Assert.True(await engine.StartWorkflowAsync(wf));
        Assert.Equal(WorkflowStatus.Running, wf.Status);
        // CancelWorkflow reports Failed, stops the workflow and raises StoppedByError exactly
        // once.
        Assert.Equal("Failed", (await Run(new OnErrorPolicy { Strategy = "CancelWorkflow" })).Status.State);
        Assert.Equal(WorkflowStatus.Stopped, wf.Status);
        Assert.Equal(1, stoppedByError);
    }

    [Fact]
    public async Task Variables_ResolveNestedKeys_ActionOutputs_AndTimeParts()
    {
        var ctx = new WorkflowContext();
        // Keys of InitialData are reachable without the prefix: {{Customer.Name}} gives Acme, not
        // the top-level Name WRONG.
        ctx["InitialData"] = JObject.Parse("{\"Name\":\"WRONG\",\"Customer\":{\"Name\":\"Acme\"},\"Rows\":[{\"x\":1},{\"x\":2}]}");
        // The StopWorkflowAction instance gives the stored output its name, RenameIt.
        ctx.SetActionOutput(new StopWorkflowAction { Name = "RenameIt" },
            JObject.Parse("{\"Response\":{\"Results\":[{\"Result\":\"OK\",\"NewPath\":\"/tmp/a_done.txt\"}]}}"));
        var resolver = HeroVariableResolverV2.For(ctx, new ResolverCallContext("Test", "Vars", "Variables"));

        Assert.Equal("Acme", await resolver.ResolveStringAsync("{{Customer.Name}}"));
        Assert.Equal("2", await resolver.ResolveStringAsync("{{InitialData.Rows[1].x}}"));
        Assert.Equal("OK", await resolver.ResolveStringAsync("{{RenameIt.Response.Results[0].Result}}"));
        // %yyyy% is replaced with the current year.
        Assert.Equal("Year " + DateTime.Now.Year, await resolver.ResolveStringAsync("Year %yyyy%"));

        // A file-detail suffix after a path value reads that file; a string-array property takes the resolved strings.
        var file = Path.Combine(EngineTestKit.TempDir("vars"), "letter.txt");
        File.WriteAllText(file, "Dear Acme");
        ctx["FilePath"] = file;
        // FileName and FileContent after a path value give the file's name and its text.
        Assert.Equal("letter.txt", await resolver.ResolveStringAsync("{{FilePath.FileName}}"));
        Assert.Equal("Dear Acme", await resolver.ResolveStringAsync("{{FilePath.FileContent}}"));
        var model = new NamesModel();
        // ResolveObjectAsync resolves each element of the string array property and leaves the
        // plain x unchanged.
        await resolver.ResolveObjectAsync(model);
        Assert.Equal(new[] { "Acme", "x" }, model.Names);
    }

    sealed class NamesModel
    {
        public string[] Names { get; set; } = ["{{Customer.Name}}", "x"];
    }

    [Fact]
    public async Task ConcurrentRuns_OfOneRename_KeepTheirOwnResults()
    {
        var dir = EngineTestKit.TempDir("concurrent");
        var wf = EngineTestKit.Load(EngineTestKit.FileWorkflow(dir));
        var rename = wf.Actions[0];
        // Each context gets its own new file, stored under FilePath.
        WorkflowContext Ctx(string name)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, name);
            var c = new WorkflowContext();
            c["FilePath"] = path;
            return c;
        }
        var a = Ctx("a.txt");
        var b = Ctx("b.txt");

        // The same action instance runs on two threads at once.
        var results = await Task.WhenAll(Task.Run(() => rename.ExecuteAsync(wf, a)), Task.Run(() => rename.ExecuteAsync(wf, b)));

        // Each run returns its own result object with its own NewPath, so neither run's path
        // overwrites the other's.
        Assert.All(results, r => Assert.Equal("Completed", r.Status.State));
        Assert.NotSame(results[0], results[1]);
        Assert.Equal(Path.Combine(dir, "a_done.txt"), (string?)results[0].Response!["Results"]![0]!["NewPath"]);
        Assert.Equal(Path.Combine(dir, "b_done.txt"), (string?)results[1].Response!["Results"]![0]!["NewPath"]);
    }

    [Fact]
    public void XRechnungShorthand_RepeatingGroupsAndTermsBecomeArrays()
    {
        // Each block pairs a number with a path=value line. Repeated BG25 paths become an array of
        // rows, repeated BT29 values under one BG4 become an array of values, and the single BT27
        // stays a plain value.
        var blocks = new[]
        {
            (1, "InitialData.Invoice.BG25.BT126=1"),
            (2, "InitialData.Invoice.BG25.BT126=2"),
            (3, "InitialData.Invoice.BG4.BT29=a"),
            (4, "InitialData.Invoice.BG4.BT29=b"),
            (5, "InitialData.Invoice.BG4.BT27=x")
        };

        var result = ScriptShorthand.Parse(blocks, _ => false, "***", "***");

        var invoice = (JObject)result["InitialData"]!["Invoice"]!;
        var rows = Assert.IsType<JArray>(invoice["BG25"]);
        Assert.Equal(new[] { "1", "2" }, rows.Select(r => (string?)r["BT126"]));
        Assert.Equal(new[] { "a", "b" }, Assert.IsType<JArray>(invoice["BG4"]!["BT29"]).Select(v => (string?)v));
        Assert.Equal("x", (string?)Assert.IsType<JValue>(invoice["BG4"]!["BT27"]));
    }
}

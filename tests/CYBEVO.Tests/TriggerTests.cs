/*
 * Each test starts a trigger and checks what one firing produces. It then checks how the workflow
 * ends up afterwards. The file tests call the trigger's StartAsync and StopAsync directly and
 * catch the firing through Triggered into a TaskCompletionSource. That wait is bounded by
 * Task.WhenAny against a delay, and the trigger is stopped in finally. The time and manual tests
 * go through WorkflowEngine and poll RunCompleted counts and Status with EngineTestKit.WaitFor.
 */
using CYBEVO.Helpers;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Actions;
using CYBEVO.Plugins.Triggers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CYBEVO.Tests;

/// <summary>The triggers' own output (behind the licence gate: started without the engine), Scan now and
/// the triggers that stop themselves.</summary>
// Quartz's default scheduler is one per process: the classes that start triggers share this collection.
[Collection("Settings")]
public class TriggerTests
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task FileTrigger_Output_CarriesTheFileAndTheScriptBlock(bool json)
    {
        var pool = EngineTestKit.TempDir("file-output");
        // The name gets six hex characters of a new GUID, such as "Output 3f9a1c", so each loaded
        // workflow has its own name.
        var wfJson = JObject.Parse(EngineTestKit.FileWorkflow(pool, name: "Output " + Guid.NewGuid().ToString("N")[..6]));
        wfJson["InitialData"] = new JObject { ["Nr"] = "0000" };
        var wf = EngineTestKit.Load(wfJson.ToString());

        // The document's block: the editor's script template with the number the document carries.
        var fields = ScriptTemplate.Fields(wfJson);
        // Single throws unless exactly one field has the path InitialData.Nr, so a template change
        // that drops or duplicates it fails here.
        var nr = fields.SelectMany(f => f.Values()).Single(f => f.Path.SequenceEqual(new[] { "InitialData", "Nr" }));
        // 4711 differs from the workflow's own "0000", so the assertion on InitialData.Nr below
        // proves the value came from the file's block.
        nr.Value = "4711";
        // Only the Nr key is selected; the json flag builds the block in the theory row's format.
        var block = ScriptTemplate.Build(wfJson, fields, new HashSet<string> { nr.Key }, json);
        Assert.NotEqual("", block);

        // RunContinuationsAsynchronously keeps the test's continuation off the trigger's thread
        // that calls TrySetResult. TrySetResult ignores any later firing instead of throwing.
        var fired = new TaskCompletionSource<WorkflowContext>(TaskCreationOptions.RunContinuationsAsynchronously);
        wf.Trigger!.Triggered += (ctx, _) => { fired.TrySetResult(ctx); return Task.CompletedTask; };
        await wf.Trigger.StartAsync(wf, new WorkflowContext());
        WorkflowContext run;
        try
        {
            File.WriteAllText(Path.Combine(pool, "order.txt"), "Order for Acme" + Environment.NewLine + block + Environment.NewLine);
            // If the 20-second delay finishes first, WhenAny returns it and Assert.Same fails
            // rather than the test hanging.
            Assert.Same(fired.Task, await Task.WhenAny(fired.Task, Task.Delay(TimeSpan.FromSeconds(20))));
            run = await fired.Task;
        }
        finally
        {
            // Stopping in finally ends the watcher even when the wait or write fails.
            await wf.Trigger.StopAsync(wf);
        }

        var filePath = (string)run["FilePath"]!;
        // The grandparent of FilePath must be pool/Spooler: the picked-up file sits one folder
        // below Spooler, not in the pool.
        Assert.Equal(Path.Combine(pool, "Spooler"), Path.GetDirectoryName(Path.GetDirectoryName(filePath)));
        Assert.Equal("order.txt", (string?)run["FileName"]);
        Assert.Contains("Order for Acme", (string?)run["FileContent"]);
        Assert.Equal("4711", (string?)run["InitialData"]!["Nr"]);
        // The trigger's Response.Results[0] must carry the same path as the context's FilePath.
        Assert.Equal(filePath, (string?)run["Trigger"]!["Response"]!["Results"]![0]!["FilePath"]);

        // The workflow's Rename on that context, through the executor.
        var r = await wf.Actions[0].ExecuteWithPoliciesAsync(run, wf, new WorkflowEngine(), new OnErrorPolicy(), new OnWarningPolicy(), 0, CancellationToken.None);
        Assert.Equal("Completed", r.Status.State);
        // The rename is expected beside the moved file, as order_done.txt.
        var renamed = Path.Combine(Path.GetDirectoryName(filePath)!, "order_done.txt");
        Assert.True(File.Exists(renamed));
        var resolver = HeroVariableResolverV2.For(run, new ResolverCallContext("Test", "Check", wf.Name));
        // The resolver reads the action's response from the run context under the action name
        // RenameIt.
        Assert.Equal(renamed, await resolver.ResolveStringAsync("{{RenameIt.Response.Results[0].NewPath}}"));
    }

    [Fact]
    public async Task ScanNow_FiresAtOnce_AndAnUnwatchedFolderGivesNull()
    {
        var pool = EngineTestKit.TempDir("scan-now");
        // The cron fires only at midnight on 1 January 2099, so during the test only ScanNowAsync
        // can make the trigger fire.
        var wf = EngineTestKit.Load(EngineTestKit.FileWorkflow(pool, "0 0 0 1 1 ? 2099", "Scan now " + Guid.NewGuid().ToString("N")[..6]));
        var fired = new TaskCompletionSource<WorkflowContext>(TaskCreationOptions.RunContinuationsAsynchronously);
        wf.Trigger!.Triggered += (ctx, _) => { fired.TrySetResult(ctx); return Task.CompletedTask; };
        await wf.Trigger.StartAsync(wf, new WorkflowContext());
        try
        {
            File.WriteAllText(Path.Combine(pool, "now.txt"), "scan me");
            // A non-null request means a started trigger watches this folder, and its Workflow
            // names that workflow.
            var request = await FileTrigger.ScanNowAsync(pool);
            Assert.NotNull(request);
            Assert.Equal(wf.Name, request!.Workflow);
            Assert.Same(fired.Task, await Task.WhenAny(fired.Task, Task.Delay(TimeSpan.FromSeconds(10))));
            Assert.Equal("now.txt", (string?)(await fired.Task)["FileName"]);
        }
        finally
        {
            await wf.Trigger.StopAsync(wf);
        }
        // A folder no trigger watches gives null.
        Assert.Null(await FileTrigger.ScanNowAsync(EngineTestKit.TempDir("unwatched")));
    }

    [Fact]
    public async Task TimeTrigger_WithRepeatCount_StopsItself_AndStartsAgain()
    {
        // "0/1 * * * * ?" fires every second; RepeatCount 1 lets it fire once before the workflow
        // stops itself.
        var wf = EngineTestKit.Load(EngineTestKit.Json(new
        {
            Name = "Timer " + Guid.NewGuid().ToString("N")[..6],
            Trigger = new { Type = "Time", Name = "Tick", Parameters = new { CronExpression = "0/1 * * * * ?", RepeatCount = 1 } },
            Actions = new[] { new { Type = "StopWorkflow", Name = "Halt", Parameters = new { } } }
        }));
        var engine = new WorkflowEngine();
        var runs = new List<WorkflowResult>();
        wf.RunCompleted += (_, r) => { lock (runs) runs.Add(r); };
        var messages = new List<string?>();
        // The null-conditional chain stores null when a level is missing, so a wrong shape fails
        // the assertion below instead of throwing in the handler.
        wf.Trigger!.Triggered += (ctx, _) => { lock (messages) messages.Add((string?)ctx["Trigger"]?["Response"]?["Results"]?[0]?["Message"]); return Task.CompletedTask; };
        engine.RegisterWorkflow(wf);

        Assert.True(await engine.StartWorkflowAsync(wf));
        Assert.True(await EngineTestKit.WaitFor(() => wf.Status == WorkflowStatus.Stopped, 20));
        lock (runs) Assert.Single(runs);
        lock (messages) Assert.Equal("Timer event fired", Assert.Single(messages));

        // Started again: Running again with its run counter back at zero, so it fires once more before it ends itself again.
        var statuses = new List<WorkflowStatus>();
        // The handler is attached after the first run, so statuses holds only changes from the
        // restart.
        wf.StatusChanged += (_, s) => { lock (statuses) statuses.Add(s); };
        Assert.True(await engine.StartWorkflowAsync(wf));
        lock (statuses) Assert.Equal(WorkflowStatus.Running, statuses.First());
        Assert.True(await EngineTestKit.WaitFor(() => wf.Status == WorkflowStatus.Stopped, 20));
        // One run from each start.
        lock (runs) Assert.Equal(2, runs.Count);
        // Stopping a workflow that already stopped itself leaves it Stopped.
        await engine.StopWorkflowAsync(wf);
        Assert.Equal(WorkflowStatus.Stopped, wf.Status);
    }

    [Fact]
    public async Task Unregister_StopsARunningTrigger()
    {
        var wf = EngineTestKit.Load(EngineTestKit.Json(new
        {
            Name = "Unregister " + Guid.NewGuid().ToString("N")[..6],
            Trigger = new { Type = "Time", Name = "Later", Parameters = new { CronExpression = "0 0 0 1 1 ? 2099" } },
            Actions = new[] { new { Type = "StopWorkflow", Name = "Halt", Parameters = new { } } }
        }));
        var engine = new WorkflowEngine();
        engine.RegisterWorkflow(wf);
        Assert.True(await engine.StartWorkflowAsync(wf));

        // No StopWorkflowAsync call: unregistering alone must bring the status to Stopped.
        engine.UnregisterWorkflow(wf);
        Assert.True(await EngineTestKit.WaitFor(() => wf.Status == WorkflowStatus.Stopped, 5));
    }

    [Fact]
    public async Task ManualTrigger_FiresOnce_AndEndsStopped()
    {
        var wf = EngineTestKit.Load(EngineTestKit.Json(new
        {
            Name = "Manual " + Guid.NewGuid().ToString("N")[..6],
            Trigger = new { Type = "Manual", Name = "Go", Parameters = new { AllowOnlyOnce = true } },
            Actions = new[] { new { Type = "StopWorkflow", Name = "Halt", Parameters = new { } } }
        }));
        var engine = new WorkflowEngine();
        int runs = 0;
        // Interlocked keeps the count exact when RunCompleted is raised off the test thread.
        wf.RunCompleted += (_, _) => Interlocked.Increment(ref runs);
        engine.RegisterWorkflow(wf);

        Assert.True(await engine.StartWorkflowAsync(wf));
        Assert.True(await EngineTestKit.WaitFor(() => runs == 1 && wf.Status == WorkflowStatus.Stopped));
        // The pause gives a second firing time to show up; with AllowOnlyOnce the count must stay
        // at one.
        await Task.Delay(300);
        Assert.Equal(1, runs);
        Assert.Equal(WorkflowStatus.Stopped, wf.Status);
    }
}

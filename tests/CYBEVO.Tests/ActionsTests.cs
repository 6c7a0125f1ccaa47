/*
 * Exercises the workflow actions (Code, If, Loop, Parallel, Run, SaveAs, HttpRequest, AI) and the
 * executor's warning-retry policy. Each test writes workflow JSON as text, loads it through
 * WorkflowLoader, and runs one action through the shared engine's TestActionAsync or directly
 * through ExecuteAsync or ExecuteWithPoliciesAsync. ActionsTests supplies the builders Load, Code
 * and TestAsync, which the other two classes reuse. HttpRequestActionTests starts its own loopback
 * HttpListener per test instance and reads the request back from the echoed response body.
 * AIActionTests points AppSettings.Current.AIBaseUrl at a loopback provider for each test,
 * restores it on Dispose, and sits in the "Settings" collection so xunit does not run it beside
 * the other classes in that collection.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Actions;
using CYBEVO.Services;
using CYBEVO.Stubs;
using CYBEVO.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CYBEVO.Tests;

/// <summary>The logic actions, run behind the licence gate: a single action's test run, the executor, or the action itself.</summary>
public class ActionsTests
{
    /// <summary>
    /// Every test here uses the engine held by the WorkflowStore singleton. A workflow registered
    /// on it stays registered for later tests unless a test unregisters it, as the runtime-workflow
    /// test does.
    /// </summary>
    internal static WorkflowEngine Engine => WorkflowStore.Instance.Engine;

    /// <summary>A Manual workflow holding the given actions (JSON array text), loaded as the program loads it.</summary>
    internal static WorkflowDefinition Load(string actions, string initialData = "{}", string name = "ActionsTest")
    {
        // The JSON is joined as plain text, so name must hold no quote or backslash, and
        // initialData and actions must already be valid JSON. The Manual trigger has empty
        // Parameters, so no outside event or setting is needed to load it.
        var json = "{\"Name\":\"" + name + "\",\"Trigger\":{\"Type\":\"Manual\",\"Name\":\"Start\",\"Parameters\":{}},\"InitialData\":" + initialData + ",\"Actions\":" + actions + "}";
        // A load failure fails the test with the loader's error message as the assertion text, so
        // a broken builder shows the reason instead of handing back a null workflow.
        Assert.True(WorkflowLoader.TryLoadFromJson(json, out var wf, out var error), error);
        return wf;
    }

    /// <summary>
    /// Builds one Code action as compact JSON through JObject, which escapes the script text.
    /// TimeoutSeconds defaults to 5, and the error test lowers it to 1 so the endless loop hits the
    /// limit quickly.
    /// </summary>
    internal static string Code(string name, string code, int timeout = 5)
        => new JObject { ["Type"] = "Code", ["Name"] = name, ["Parameters"] = new JObject { ["Code"] = code, ["TimeoutSeconds"] = timeout } }.ToString(Formatting.None);

    /// <summary>Runs the workflow's action of that name through TestActionAsync.</summary>
    internal static async Task<(AgentResult Result, IReadOnlyDictionary<string, JObject> Outputs)> TestAsync(WorkflowDefinition wf, string actions, int index = 0)
    {
        // index picks which element of the actions array is tested. The element is parsed again
        // into ActionJson because TestActionAsync takes the action description, not the loaded
        // action.
        var json = JArray.Parse(actions)[index]!.ToObject<ActionJson>()!;
        // The fourth argument is the trigger output; EngineTests passes one there, while these
        // tests pass null. The returned Outputs map holds each action's output by name, including
        // the children of If, as the If tests show.
        return await Engine.TestActionAsync(wf, json, null, null, new Dictionary<string, JObject>());
    }

    /// <summary>
    /// Wraps a single action in an array, loads it, tests element 0 and discards the per-action
    /// outputs.
    /// </summary>
    static async Task<AgentResult> RunOne(string action, string initialData = "{}")
    {
        var actions = "[" + action + "]";
        return (await TestAsync(Load(actions, initialData), actions)).Result;
    }

    // ---- Code ---------------------------------------------------------------------------------

    [Fact]
    public async Task Code_ReturnsAnObject_AsTheResponse()
    {
        // data.InitialData gives the script the workflow's InitialData, so A 2 + B 3 returns a
        // Total of 5 in Response.
        var r = await RunOne(Code("Calc", "return { Total: data.InitialData.A + data.InitialData.B };"), """{"A":2,"B":3}""");
        Assert.Equal("Completed", r.Status.State);
        Assert.Equal(5, (int)r.Response!["Total"]!);
    }

    [Fact]
    public async Task Code_Errors_SayWhatAndWhere()
    {
        var reference = await RunOne(Code("Bad", "var a = 1;\nreturn x.y;"));
        Assert.Equal("Failed", reference.Status.State);
        Assert.Contains("x is not defined (line 2)", Assert.Single(reference.Status.Errors));

        // With a 1 s timeout the endless loop is stopped, and the only error quotes that limit.
        var endless = await RunOne(Code("Loop", "while(true){}", timeout: 1));
        Assert.Equal("Failed", endless.Status.State);
        Assert.Contains("longer than 1 s", Assert.Single(endless.Status.Errors));

        // Unbounded recursion ends in a Failed state whose single error names the depth limit of
        // 1000.
        var deep = await RunOne(Code("Deep", "function f(n){ return f(n + 1); } return f(0);"));
        Assert.Equal("Failed", deep.Status.State);
        Assert.Contains("recursion went deeper than 1000", Assert.Single(deep.Status.Errors));
    }

    // ---- If -----------------------------------------------------------------------------------

    static string If(string condition, string doActions, string elseActions = "[]")
        => "{\"Type\":\"If\",\"Name\":\"Check\",\"Parameters\":{\"Condition\":" + JsonConvert.ToString(condition) + ",\"Do\":" + doActions + ",\"Else\":" + elseActions + "}}";

    [Fact]
    public async Task If_RunsTheBranchTheConditionPicks()
    {
        // The condition is a template: {{InitialData.Amount}} is resolved before the comparison.
        // An Amount of 150 > 100 picks Do, reported as ExecutedBranch "If", and 50 picks Else.
        var actions = "[" + If("{{InitialData.Amount}} > 100", "[" + Code("Big", "return { Size: 'big' };") + "]", "[" + Code("Small", "return { Size: 'small' };") + "]") + "]";

        var (big, bigOut) = await TestAsync(Load(actions, """{"Amount":150}"""), actions);
        Assert.Equal("Completed", big.Status.State);
        Assert.Equal("If", (string)big.Response!["ExecutedBranch"]!);
        // Children of the chosen branch appear in the outputs under their own names, so Big's
        // Response is read straight from the dictionary.
        Assert.Equal("big", (string)bigOut["Big"]["Response"]!["Size"]!);

        var (small, smallOut) = await TestAsync(Load(actions, """{"Amount":50}"""), actions);
        Assert.Equal("Else", (string)small.Response!["ExecutedBranch"]!);
        // Only the chosen branch runs. The Else run has a Small output and no Big output.
        Assert.True(smallOut.ContainsKey("Small"));
        Assert.False(smallOut.ContainsKey("Big"));
    }

    [Fact]
    public async Task If_Conditions_AndAFailingChild()
    {
        // Price 1.5 is later compared with the literal 1,5.
        const string data = """{"Amount":150,"Name":"Acme","Price":1.5}""";
        // Local helper that runs an If with trivial Yes and No children and returns only which
        // branch ran.
        async Task<string> Branch(string condition) =>
            (string)(await RunOne(If(condition, "[" + Code("Yes", "return {};") + "]", "[" + Code("No", "return {};") + "]"), data)).Response!["ExecutedBranch"]!;

        // && needs both sides to hold. A single-quoted string compares equal to the resolved name
        // Acme.
        Assert.Equal("If", await Branch("{{InitialData.Amount}} > 100 && {{InitialData.Name}} == 'Acme'"));
        Assert.Equal("Else", await Branch("{{InitialData.Amount}} > 100 && {{InitialData.Name}} == 'Other'"));
        // || lets the name match carry the condition even though 150 < 10 is false. Double quotes
        // work as well as single ones.
        Assert.Equal("If", await Branch("{{InitialData.Amount}} < 10 || {{InitialData.Name}} == \"Acme\""));
        // The data value 1.5 equals the literal 1,5, so a comma decimal separator is accepted in
        // conditions.
        Assert.Equal("If", await Branch("{{InitialData.Price}} == 1,5"));
        // A missing key does not fail the If: the comparison is false and Else runs.
        Assert.Equal("Else", await Branch("{{InitialData.Missing}} == 1"));

        // Broken fails before After runs, so the branch stops at its first failing child.
        var actions = "[" + If("{{InitialData.Amount}} > 100", "[" + Code("Broken", "return x.y;") + "," + Code("After", "return {};") + "]") + "]";
        var (failed, outputs) = await TestAsync(Load(actions, data), actions);
        Assert.Equal("Failed", failed.Status.State);
        // The If reports one error that names the failing child, and After leaves no output.
        Assert.Contains("Broken", Assert.Single(failed.Status.Errors));
        Assert.False(outputs.ContainsKey("After"));
    }

    // ---- Loop ---------------------------------------------------------------------------------

    static string Loop(string items, string doActions, string more = "")
        => "{\"Type\":\"Loop\",\"Name\":\"Each\",\"Parameters\":{\"Items\":" + JsonConvert.ToString(items) + ",\"Do\":" + doActions + more + "}}";

    [Fact]
    public async Task Loop_RunsItsActionsPerItem()
    {
        // Items "3" is a count. Result index 2 has V 6 = 3 * 2, so the values run 1, 2, 3.
        // BreakOnErrors is given as a number here.
        var r = await RunOne(Loop("3", "[" + Code("Row", "return { V: data.item.value * 2 };") + "]", ",\"BreakOnErrors\":1"));
        Assert.Equal("Completed", r.Status.State);
        Assert.Equal(3, (int)r.Response!["ExecutedCount"]!);
        // Results holds one entry per iteration, in order, and each entry carries the child's
        // Response.
        var results = (JArray)r.Response["Results"]!;
        Assert.Equal(3, results.Count);
        Assert.Equal(6, (int)results[2]["Response"]!["V"]!);

        // The loop's "count" shadows a global of that name only inside the loop.
        var wf = Load("[" + Loop("3", "[" + Code("Row", "return { C: data.count };") + "]") + "]");
        var ctx = new WorkflowContext();
        ctx["count"] = "kept";
        // ExecuteAsync on the loaded action works directly on ctx, so the test can inspect the
        // context afterwards.
        var inside = await wf.Actions[0].ExecuteAsync(wf, ctx);
        // Inside the first iteration data.count is the loop's count of 3, not the global string.
        Assert.Equal(3, (int)inside.Response!["Results"]![0]!["Response"]!["C"]!);
        // After the loop the global value is back, so the loop's count does not overwrite it.
        Assert.Equal("kept", (string?)ctx["count"]);
    }

    [Fact]
    public async Task Loop_Items_AndBreakOnErrors()
    {
        // Runs a loop over items with one Code child and collects each iteration's
        // Response.Result, where a script's returned string is found.
        async Task<List<string>> Values(string items, string code)
        {
            var r = await RunOne(Loop(items, "[" + Code("Row", code) + "]"));
            Assert.Equal("Completed", r.Status.State);
            return ((JArray)r.Response!["Results"]!).Select(x => (string)x["Response"]!["Result"]!).ToList();
        }

        // A JSON array iterates over its elements, and scalar elements are exposed as item.value.
        Assert.Equal(new[] { "5", "x" }, await Values("[5,\"x\"]", "return String(data.item.value);"));
        // Text with a header line is split into rows by newline and into columns by semicolon.
        // Each row becomes an object keyed by the header names, giving A:1 and B:2.
        Assert.Equal(new[] { "A:1", "B:2" }, await Values("Name;Qty\nA;1\nB;2", "return data.item.Name + ':' + data.item.Qty;"));
        // Range(1,3) includes both ends, giving three items.
        Assert.Equal(new[] { "1", "2", "3" }, await Values("Range(1,3)", "return String(data.item.value);"));

        // With BreakOnErrors the first failure ends the loop: ExecutedCount is 1 of 3, the state
        // is Failed, and StopReason names the rule.
        var broken = await RunOne(Loop("3", "[" + Code("Row", "return x.y;") + "]", ",\"BreakOnErrors\":1"));
        Assert.Equal("Failed", broken.Status.State);
        Assert.Equal("BreakOnErrors", (string)broken.Response!["StopReason"]!);
        Assert.Equal(1, (int)broken.Response["ExecutedCount"]!);
    }

    // ---- Parallel -----------------------------------------------------------------------------

    static string Parallel(string a, string b, string onError = "WaitForAll", string bName = "B")
        => "{\"Type\":\"Parallel\",\"Name\":\"Both\",\"Parameters\":{\"Branches\":[{\"Name\":\"A\",\"Actions\":[" + a + "]},{\"Name\":\"" + bName
           + "\",\"Actions\":[" + b + "]}],\"OnBranchError\":\"" + onError + "\",\"MaxConcurrent\":0}}";

    [Fact]
    public async Task Parallel_RunsBranches_StopOthersCancels_DuplicatesRefused()
    {
        // MaxConcurrent is 0 in every Parallel built here. Both branches finish, CompletedCount is
        // 2, and each branch's state is reported under Branches by name.
        var ok = await RunOne(Parallel(Code("One", "return { n: 1 };"), Code("Two", "return { n: 2 };")));
        Assert.Equal("Completed", ok.Status.State);
        Assert.Equal(2, (int)ok.Response!["CompletedCount"]!);
        Assert.Equal("Completed", (string)ok.Response["Branches"]!["A"]!["State"]!);

        // The stopwatch shows the cancellation. Busy spins for 20 s under a 60 s timeout, so
        // finishing in under 15 s means StopOthers ended it after A failed.
        var watch = Stopwatch.StartNew();
        var stopped = await RunOne(Parallel(Code("Fails", "return x.y;"),
            Code("Busy", "var t = Date.now(); while (Date.now() - t < 20000) {} return {};", timeout: 60), "StopOthers"));
        Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15));
        Assert.Equal("Failed", stopped.Status.State);
        // A keeps its own Failed state, while B is reported as Cancelled rather than Failed.
        Assert.Equal("Failed", (string)stopped.Response!["Branches"]!["A"]!["State"]!);
        Assert.Equal("Cancelled", (string)stopped.Response["Branches"]!["B"]!["State"]!);

        // Naming the second branch "A" makes the branch names collide. The loader refuses the
        // workflow with a message naming the duplicate.
        var json = """{"Name":"Dup","Trigger":{"Type":"Manual","Name":"Start","Parameters":{}},"Actions":[""" + Parallel(Code("X", "return {};"), Code("Y", "return {};"), bName: "A") + "]}";
        Assert.False(WorkflowLoader.TryLoadFromJson(json, out _, out var error));
        Assert.Contains("two branches are named 'A'", error);
    }

    // ---- Run ----------------------------------------------------------------------------------

    static string Run(string script, string more = "")
        => "{\"Type\":\"Run\",\"Name\":\"Shell\",\"Parameters\":{\"Program\":\"sh\",\"Arguments\":[\"-c\"," + JsonConvert.ToString(script) + "]" + more + "}}";

    [Fact]
    public async Task Run_Program_ExitCodesAndJson()
    {
        if (OperatingSystem.IsWindows()) return; // Program mode with sh; PowerShell and cmd are the Windows modes

        // SuccessExitCodes lists accepted codes separated by semicolons, so exit 3 completes.
        // Standard output that parses as JSON is also offered as Json, and Output holds the text
        // without the newline that echo adds.
        var r = await RunOne(Run("echo '{\"n\":1}'; exit 3", ",\"SuccessExitCodes\":\"0;3\",\"TimeoutSeconds\":30"));
        Assert.Equal("Completed", r.Status.State);
        Assert.Equal(3, (int)r.Response!["ExitCode"]!);
        Assert.Equal(1, (int)r.Response["Json"]!["n"]!);
        Assert.Equal("{\"n\":1}", (string)r.Response["Output"]!);

        // Exit 4 is not in the list, so the run fails with an error that starts with the code.
        var bad = await RunOne(Run("exit 4", ",\"SuccessExitCodes\":\"0;3\""));
        Assert.Equal("Failed", bad.Status.State);
        Assert.StartsWith("Exit code 4", Assert.Single(bad.Status.Errors));

        // FailOnStdErr makes any stderr text a failure and carries that text into the error.
        var stderr = await RunOne(Run("echo oops 1>&2", ",\"FailOnStdErr\":true"));
        Assert.Equal("Failed", stderr.Status.State);
        Assert.Contains("oops", Assert.Single(stderr.Status.Errors));

        // After a timeout the response still carries TimedOut and the process id. Gone then checks
        // that the process no longer runs.
        var slow = await RunOne(Run("sleep 30", ",\"TimeoutSeconds\":1"));
        Assert.Equal("Failed", slow.Status.State);
        Assert.True((bool)slow.Response!["TimedOut"]!);
        var pid = (int)slow.Response["ProcessId"]!;
        Assert.True(Gone(pid));

        // With Wait false the action returns once the process has started. The id is set, but
        // ExitCode is null and there is no Output.
        var detached = await RunOne(Run("sleep 1", ",\"Wait\":false"));
        Assert.Equal("Completed", detached.Status.State);
        Assert.True((int)detached.Response!["ProcessId"]! > 0);
        Assert.Equal(JTokenType.Null, detached.Response["ExitCode"]!.Type);
        Assert.Null(detached.Response["Output"]);
    }

    /// <summary>
    /// Polls up to 20 times, 100 ms apart (about 2 s), for the process to end. GetProcessById
    /// throws ArgumentException once no process has that id, and that also counts as gone.
    /// </summary>
    static bool Gone(int pid)
    {
        for (var i = 0; i < 20; i++, Thread.Sleep(100))
        {
            try { using var p = Process.GetProcessById(pid); if (p.HasExited) return true; }
            catch (ArgumentException) { return true; }
        }
        return false;
    }

    // ---- SaveAs -------------------------------------------------------------------------------

    [Fact]
    public async Task SaveAs_ChecksTheSourceBeforeAnyPrompt()
    {
        // A fresh temp folder holds two real files; the finally block deletes it with its
        // contents.
        var dir = Directory.CreateTempSubdirectory("cybevo-saveas-").FullName;
        try
        {
            var a = Path.Combine(dir, "a.txt");
            var b = Path.Combine(dir, "b.txt");
            File.WriteAllText(a, "a");
            File.WriteAllText(b, "b");

            // Local helper that sends Source to a Copy into dir, waiting up to 60 s with
            // IfCancelled Continue. Each call below is expected to fail on its Source value before
            // any prompt appears.
            async Task<AgentResult> SaveAs(JToken? source) => await RunOne(new JObject
            {
                ["Type"] = "SaveAs", ["Name"] = "Save",
                ["Parameters"] = new JObject { ["Source"] = source, ["Operation"] = "Copy", ["Folder"] = dir, ["Wait"] = "Timeout", ["TimeoutSeconds"] = 60, ["IfCancelled"] = "Continue" }
            }.ToString(Formatting.None));

            // An empty string is rejected with "Source is empty".
            var empty = await SaveAs("");
            Assert.Equal("Failed", empty.Status.State);
            Assert.StartsWith("Source is empty", Assert.Single(empty.Status.Errors));

            // An array of two paths is refused with the count in the message.
            var two = await SaveAs(new JArray(a, b));
            Assert.Equal("Failed", two.Status.State);
            Assert.StartsWith("Source names 2 files", Assert.Single(two.Status.Errors));

            // A path to a file that was never created fails with "does not exist".
            var missing = await SaveAs(Path.Combine(dir, "gone.txt"));
            Assert.Equal("Failed", missing.Status.State);
            Assert.Contains("does not exist", Assert.Single(missing.Status.Errors));

            // UserPrompts.One still reports a CurrentCount of 1, so none of the three failed calls
            // left it taken.
            Assert.Equal(1, UserPrompts.One.CurrentCount);
        }
        finally { Directory.Delete(dir, true); }
    }

    // ---- Executor -----------------------------------------------------------------------------

    sealed class AlwaysWarns : BaseAction<JObject>
    {
        /// <summary>
        /// Counts executions. It is incremented with Interlocked, so the count stays right if runs
        /// overlap.
        /// </summary>
        public int Runs;
        public override string AgentType => "AlwaysWarns";
        public override string Version => "1.0.0";

        /// <summary>
        /// Every run returns Completed with one warning, so a Retry warning policy never gets a
        /// clean result and can only stop on its retry limit.
        /// </summary>
        public override Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
        {
            Interlocked.Increment(ref Runs);
            var result = CreateResult(new JObject());
            result.Status.Warnings.Add("still not right");
            result.Status.State = "Completed";
            return Task.FromResult(result);
        }
    }

    [Fact]
    public async Task WarningRetry_RunsAtMostRetryCountMoreTimes()
    {
        // The loaded workflow only gives the executor a workflow to pass along. The action under
        // test is AlwaysWarns, not the Code action.
        var wf = Load("[" + Code("Any", "return {};") + "]");
        var action = new AlwaysWarns { Name = "Warner", Definition = new JObject() };
        // Retry with RetryCount 2 and no delay means one first run plus two retries.
        var run = action.ExecuteWithPoliciesAsync(new WorkflowContext(), wf, Engine, new OnErrorPolicy(),
            new OnWarningPolicy { Strategy = "Retry", RetryCount = 2, RetryDelaySeconds = 0 }, 0, CancellationToken.None);

        // Racing a 10 s delay turns an unending retry loop into a test failure.
        Assert.Same(run, await Task.WhenAny(run, Task.Delay(TimeSpan.FromSeconds(10))));
        var result = await run;
        // 3 runs = 1 + RetryCount 2. The result stays Completed with a single warning, so warnings
        // from earlier attempts are not added up.
        Assert.Equal(3, action.Runs);
        Assert.Equal(2, result.Status.RetryCount);
        Assert.Equal("Completed", result.Status.State);
        Assert.Single(result.Status.Warnings);
    }
}

/// <summary>HttpRequest against a loopback server that answers from the request.</summary>
public class HttpRequestActionTests : IDisposable
{
    /// <summary>
    /// xunit creates a new instance for each test, so each test gets its own listener on its own
    /// port, stopped in Dispose.
    /// </summary>
    readonly EchoServer _server = new();
    public void Dispose() => _server.Dispose();

    /// <summary>
    /// Wraps the parameters in an HttpRequest action named Call and runs it.
    /// </summary>
    static Task<AgentResult> Send(JObject parameters)
        => ActionsTestsRun(new JObject { ["Type"] = "HttpRequest", ["Name"] = "Call", ["Parameters"] = parameters });

    /// <summary>
    /// Takes the same Load and TestAsync path as ActionsTests and keeps only the result.
    /// </summary>
    static async Task<AgentResult> ActionsTestsRun(JObject action)
    {
        var actions = new JArray(action).ToString(Formatting.None);
        return (await ActionsTests.TestAsync(ActionsTests.Load(actions), actions)).Result;
    }

    [Fact]
    public async Task Get_WithQuery_AndPostJson()
    {
        // An array query value repeats its key, and the space is encoded as %20, giving
        // ?q=x&tag=a%20b&tag=c.
        var get = await Send(new JObject
        {
            ["Url"] = _server.Url + "items", ["Method"] = "GET", ["QueryParameters"] = new JObject { ["q"] = "x", ["tag"] = new JArray("a b", "c") }, ["BodyType"] = "None"
        });
        Assert.Equal("Completed", get.Status.State);
        Assert.Equal(200, (int)get.Response!["StatusCode"]!);
        var body = (JObject)get.Response["Body"]!;
        Assert.Equal("GET", (string)body["method"]!);
        Assert.Equal("/items", (string)body["path"]!);
        Assert.Equal("?q=x&tag=a%20b&tag=c", (string)body["query"]!);
        // Meta counts the HTTP requests sent. It is 1 here because nothing was retried.
        Assert.Equal(1, (int)get.Meta!["Requests"]!);

        // A JObject Body with BodyType Json is sent as serialized JSON with an application/json
        // content type. The custom X-Trace header passes through unchanged.
        var post = await Send(new JObject
        {
            ["Url"] = _server.Url + "items", ["Method"] = "POST", ["Body"] = new JObject { ["a"] = 1 }, ["BodyType"] = "Json",
            ["Headers"] = new JObject { ["X-Trace"] = "t1" }
        });
        Assert.Equal("Completed", post.Status.State);
        var echoed = (JObject)post.Response!["Body"]!;
        Assert.Equal("POST", (string)echoed["method"]!);
        // The server echoes the raw body as a string, so it is parsed again to read a.
        Assert.Equal(1, (int)JObject.Parse((string)echoed["body"]!)["a"]!);
        Assert.StartsWith("application/json", (string)echoed["headers"]!["Content-Type"]!);
        Assert.Equal("t1", (string)echoed["headers"]!["X-Trace"]!);
    }

    [Fact]
    public async Task StatusCodes_Retries_AndParallelAddresses()
    {
        // SuccessStatusCodes mixes a class (2xx) and an exact code. 404 is listed, so the action
        // completes while reporting that status.
        var accepted = await Send(new JObject { ["Url"] = _server.Url + "status/404", ["SuccessStatusCodes"] = "2xx;404", ["RateLimitDelay"] = 0 });
        Assert.Equal("Completed", accepted.Status.State);
        Assert.Equal(404, (int)accepted.Response!["StatusCode"]!);

        // A 500 with MaxRetries 2 gives 3 requests (1 + 2 retries) and a single error naming HTTP
        // 500.
        var failing = await Send(new JObject { ["Url"] = _server.Url + "status/500", ["MaxRetries"] = 2, ["RateLimitDelay"] = 0 });
        Assert.Equal("Failed", failing.Status.State);
        Assert.Equal(3, (int)failing.Meta!["Requests"]!);
        Assert.Equal(2, (int)failing.Meta["Retries"]!);
        Assert.Contains("HTTP 500", Assert.Single(failing.Status.Errors));

        // Three Urls are sent in parallel, at most 2 at a time. Results keep the order of Urls,
        // /a, /b, /c, whatever order the answers arrive in.
        var many = await Send(new JObject
        {
            ["Urls"] = new JArray(_server.Url + "a", _server.Url + "b", _server.Url + "c"), ["Parallel"] = true, ["MaxParallelRequests"] = 2
        });
        Assert.Equal("Completed", many.Status.State);
        var results = (JArray)many.Response!["Results"]!;
        Assert.Equal(new[] { "/a", "/b", "/c" }, results.Select(r => (string)r["Body"]!["path"]!));
        Assert.Equal(3, (int)many.Response["SuccessCount"]!);
    }

    [Fact]
    public async Task Auth_Headers_Arrive()
    {
        // Sends one request with the given auth settings and returns the headers the server
        // received. ApiKeyHeader names the header that ApiKey uses.
        async Task<JObject> Headers(string type, string token) => (JObject)(await Send(new JObject
        {
            ["Url"] = _server.Url + "who", ["AuthType"] = type, ["AuthToken"] = token, ["ApiKeyHeader"] = "X-Key"
        })).Response!["Body"]!["headers"]!;

        Assert.Equal("Bearer abc", (string)(await Headers("Bearer", "abc"))["Authorization"]!);
        // Basic takes user:pw as its token and sends it UTF-8 encoded in Base64.
        Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("user:pw")), (string)(await Headers("Basic", "user:pw"))["Authorization"]!);
        Assert.Equal("k-1", (string)(await Headers("ApiKey", "k-1"))["X-Key"]!);
    }

    [Fact]
    public async Task Download_AndPagination()
    {
        // Temp folder for downloads, deleted with its contents in finally.
        var dir = Directory.CreateTempSubdirectory("cybevo-http-").FullName;
        try
        {
            // DownloadPath is a folder, and the file takes the last URL segment, report.txt, as
            // its name.
            var saved = await Send(new JObject { ["Url"] = _server.Url + "download/report.txt", ["DownloadPath"] = dir });
            Assert.Equal("Completed", saved.Status.State);
            var file = Path.Combine(dir, "report.txt");
            Assert.Equal(file, (string)saved.Response!["DownloadedFile"]!);
            Assert.Equal("content of report.txt", File.ReadAllText(file));

            // The file now exists, so with Overwrite false the second download fails. MaxRetries 0
            // makes it fail on the first attempt.
            var again = await Send(new JObject { ["Url"] = _server.Url + "download/report.txt", ["DownloadPath"] = dir, ["Overwrite"] = false, ["MaxRetries"] = 0 });
            Assert.Equal("Failed", again.Status.State);

            // Starting at page/1, the action follows each response's Link with rel=next. The
            // server always offers one more page, so MaxPages 3 is what stops it after pages 1 to
            // 3.
            var paged = await Send(new JObject { ["Url"] = _server.Url + "page/1", ["AutoPagination"] = true, ["MaxPages"] = 3, ["RateLimitDelay"] = 0 });
            Assert.Equal("Completed", paged.Status.State);
            Assert.Equal(3, ((JArray)paged.Response!["Results"]!).Count);
            var items = (JArray)paged.Response["Items"]!;
            // Items joins the arrays of every page in order, two per page and six in all. The
            // rel=first link is not followed.
            Assert.Equal(new[] { "1.0", "1.1", "2.0", "2.1", "3.0", "3.1" }, items.Select(i => (string)i["id"]!));
        }
        finally { Directory.Delete(dir, true); }
    }

    /// <summary>
    /// Answers from the request: /status/N with status N, /page/N with a two-entry array and a Link to page N+1,
    /// /download/NAME with a text body; everything else echoes method, path, query, headers and body as JSON.
    /// </summary>
    sealed class EchoServer : IDisposable
    {
        readonly HttpListener _listener = new();
        public string Url { get; }

        public EchoServer()
        {
            // Port 0 lets the OS choose a free port. The probe is stopped so HttpListener can bind
            // that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with a slash. The same string serves as the base URL
            // the tests append paths to.
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The accept loop runs on a background task, and each request is answered on its own
            // task so a slow answer does not hold up the next accept. GetContextAsync throws once
            // the listener is stopped, and the catch ends the loop.
            _ = Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext c;
                    try { c = await _listener.GetContextAsync(); } catch { return; }
                    _ = Task.Run(() => Answer(c));
                }
            });
        }

        void Answer(HttpListenerContext c)
        {
            // The whole request body is read before answering so the echo branch can return it.
            var path = c.Request.Url!.AbsolutePath;
            var body = new StreamReader(c.Request.InputStream).ReadToEnd();
            // Trim then Split: /status/404 gives status and 404, while / gives one empty segment,
            // which falls through to the echo branch.
            var segments = path.Trim('/').Split('/');
            string text;
            c.Response.ContentType = "application/json";
            if (segments[0] == "page")
            {
                // Page n returns ids n.0 and n.1 and a Link header with n+1 as rel=next and page 1
                // as rel=first.
                var n = int.Parse(segments[1]);
                text = new JArray(new JObject { ["id"] = $"{n}.0" }, new JObject { ["id"] = $"{n}.1" }).ToString(Formatting.None);
                c.Response.AddHeader("Link", $"</page/{n + 1}>; rel=\"next\", </page/1>; rel=\"first\"");
            }
            else if (segments[0] == "download")
            {
                // Downloads are plain text naming the requested file, for example "content of
                // report.txt".
                c.Response.ContentType = "text/plain";
                text = "content of " + segments[1];
            }
            else
            {
                // Only /status/N changes the status code. The body is still the echo, so error
                // responses carry it as well.
                if (segments[0] == "status") c.Response.StatusCode = int.Parse(segments[1]);
                var headers = new JObject();
                // Copies every request header by name, so tests can read Authorization, X-Key,
                // X-Trace or Content-Type.
                foreach (var key in c.Request.Headers.AllKeys) headers[key!] = c.Request.Headers[key];
                text = new JObject
                {
                    ["method"] = c.Request.HttpMethod, ["path"] = path, ["query"] = c.Request.Url.Query, ["headers"] = headers, ["body"] = body
                }.ToString(Formatting.None);
            }
            // ContentLength64 is set from the UTF-8 byte count before writing, and Close sends the
            // response.
            var bytes = Encoding.UTF8.GetBytes(text);
            c.Response.ContentLength64 = bytes.Length;
            c.Response.OutputStream.Write(bytes);
            c.Response.Close();
        }

        /// <summary>
        /// Errors from Stop and Close are swallowed, so teardown does not throw when the listener
        /// is already stopped.
        /// </summary>
        public void Dispose() { try { _listener.Stop(); _listener.Close(); } catch { } }
    }
}

/// <summary>The AI action against the loopback model provider stand-in (stubs/AiProviderStandIn.cs), reached through AIBaseUrl.</summary>
[Collection("Settings")]
public class AIActionTests : IDisposable
{
    /// <summary>
    /// Loopback provider whose BaseUrl replaces AIBaseUrl while a test runs. It records each
    /// incoming request in Requests.
    /// </summary>
    readonly AiProviderStandIn _provider = new();
    /// <summary>
    /// Field initializers run before the constructor body, so this captures the original AIBaseUrl
    /// before it is replaced; Dispose puts it back.
    /// </summary>
    readonly string _savedBaseUrl = AppSettings.Current.AIBaseUrl;

    public AIActionTests() => AppSettings.Current.AIBaseUrl = _provider.BaseUrl;

    public void Dispose()
    {
        AppSettings.Current.AIBaseUrl = _savedBaseUrl;
        _provider.Dispose();
    }

    /// <summary>
    /// Builds an AI action with OutputMode Json, and more is merged over these defaults. The tests
    /// pass the reply they want as Input and expect plain text to come back prefixed with "Echo: ".
    /// </summary>
    static JObject Ai(string input, JObject? more = null)
    {
        var parameters = new JObject { ["Token"] = "test-key", ["Model"] = "gpt-4.1", ["Prompt"] = "Classify", ["Input"] = input, ["OutputMode"] = "Json" };
        if (more != null) parameters.Merge(more);
        return new JObject { ["Type"] = "AI", ["Name"] = "Ask", ["Parameters"] = parameters };
    }

    [Fact]
    public async Task Passive_KeepsTheReply_ReadableByName()
    {
        // The Input is valid JSON, so the reply is parsed and Results[0] is an object whose Answer
        // is ok.
        var actions = new JArray(Ai("{\"Answer\":\"ok\"}")).ToString(Formatting.None);
        var wf = ActionsTests.Load(actions);

        var (result, outputs) = await ActionsTests.TestAsync(wf, actions);
        Assert.Equal("Completed", result.Status.State);
        Assert.Equal("ok", (string)result.Response!["Results"]![0]!["Answer"]!);
        Assert.True(outputs.ContainsKey("Ask"));
        // One recorded request starts with the chat completions path and includes the Prompt text.
        Assert.Contains(_provider.Requests, r => r.StartsWith("/v1/chat/completions ") && r.Contains("Classify"));

        // A second run through ExecuteWithPoliciesAsync on a fresh context checks that the output
        // is stored under the action name, where the resolver can read it.
        var ctx = new WorkflowContext();
        await wf.Actions[0].ExecuteWithPoliciesAsync(ctx, wf, ActionsTests.Engine, new OnErrorPolicy(), new OnWarningPolicy(), 0, CancellationToken.None);
        // {{Ask.Response.Results[0].Answer}} walks the action name, Response, an array index and a
        // key.
        var read = await HeroVariableResolverV2.For(ctx, new ResolverCallContext("Test")).ResolveValueAsync("{{Ask.Response.Results[0].Answer}}");
        Assert.Equal("ok", (string)read!);

        // With non-JSON Input, the result is an Output string starting with "Echo: " instead of
        // parsed fields.
        var text = await ActionsTests.TestAsync(ActionsTests.Load(new JArray(Ai("just words")).ToString(Formatting.None)), new JArray(Ai("just words")).ToString(Formatting.None));
        Assert.Equal("Completed", text.Result.Status.State);
        Assert.StartsWith("Echo: ", (string)text.Result.Response!["Results"]![0]!["Output"]!);
    }

    [Fact]
    public async Task Active_AddsSuggestedActionsToThisRunOnly()
    {
        // The reply suggests one Code action and one Run action, but only Code is in
        // AllowedActionTypes.
        var reply = new JObject
        {
            ["SuggestedActions"] = new JArray(
                JObject.Parse(ActionsTests.Code("Added", "return { added: true };")),
                new JObject { ["Type"] = "Run", ["Name"] = "Sneaky", ["Parameters"] = new JObject { ["Program"] = "sh" } })
        };
        var actions = new JArray(
            Ai(reply.ToString(Formatting.None), new JObject { ["Mode"] = "Active", ["AllowRuntimeActions"] = true, ["AllowedActionTypes"] = new JArray("Code") }),
            JObject.Parse(ActionsTests.Code("Saved", "return {};"))).ToString(Formatting.None);
        var wf = ActionsTests.Load(actions);

        var ctx = new WorkflowContext();
        // Executes the AI action on ctx; the actions it adds show up in ctx.RunActions.
        var result = await wf.Actions[0].ExecuteWithPoliciesAsync(ctx, wf, ActionsTests.Engine, new OnErrorPolicy(), new OnWarningPolicy(), 0, CancellationToken.None);

        Assert.Equal("Completed", result.Status.State);
        // Added is appended after the existing Saved action, and Sneaky is left out.
        Assert.Equal(new[] { "Ask", "Saved", "Added" }, ctx.RunActions.Select(a => a.Name));
        // The loaded definition still has only its two actions, so the addition lasts for this run
        // only.
        Assert.Equal(new[] { "Ask", "Saved" }, wf.Actions.Select(a => a.Name));
        // The refused type is reported as a warning, and the action still completes.
        Assert.Contains(result.Status.Warnings, w => w.Contains("'Run' is not allowed"));
    }

    [Fact]
    public async Task RuntimeWorkflow_IsRegisteredAndStarted_AndItsRunMeetsTheLicenceGate()
    {
        // A generated workflow with a Manual trigger and one Code action, returned as the reply's
        // Workflow.
        var generated = JObject.Parse("""{"Name":"Generated","Trigger":{"Type":"Manual","Name":"Go","Parameters":{}},"Actions":[]}""");
        ((JArray)generated["Actions"]!).Add(JObject.Parse(ActionsTests.Code("Inner", "return {};")));
        var actions = new JArray(Ai(new JObject { ["Workflow"] = generated }.ToString(Formatting.None),
            new JObject { ["Mode"] = "Active", ["AllowRuntimeWorkflow"] = true, ["AllowedActionTypes"] = new JArray("Code") })).ToString(Formatting.None);
        var wf = ActionsTests.Load(actions);

        // RunContinuationsAsynchronously keeps the test's continuation from running on the thread
        // that raises the log event.
        var refused = new TaskCompletionSource<LogEntry>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Only a License log entry whose Source is Generated completes the task; other log entries
        // are ignored.
        EventHandler<LogEntry> onLog = (_, e) => { if (e.Source == "Generated" && e.Title == "License") refused.TrySetResult(e); };
        App.Logger.LogAdded += onLog;
        try
        {
            // The AI action completes without warnings after registering and starting the
            // generated workflow.
            var result = await wf.Actions[0].ExecuteAsync(wf, new WorkflowContext());
            Assert.Equal("Completed", result.Status.State);
            Assert.Empty(result.Status.Warnings);

            // Exactly one workflow named Generated is registered on the shared engine.
            var started = Assert.Single(ActionsTests.Engine.Workflows, w => w.Name == "Generated");
            // Waits up to 10 s for the refusal log. Its message must equal
            // LicenseService.Describe(), and the gate must still report CanRunWorkflows false.
            Assert.Same(refused.Task, await Task.WhenAny(refused.Task, Task.Delay(TimeSpan.FromSeconds(10))));
            Assert.Equal(LicenseService.Describe(), (await refused.Task).Message);
            Assert.False(LicenseService.CanRunWorkflows);
            // Unregisters the started workflow so it does not stay on the shared engine for later
            // tests; the finally block then removes the log handler.
            ActionsTests.Engine.UnregisterWorkflow(started);
        }
        finally { App.Logger.LogAdded -= onLog; }
    }
}

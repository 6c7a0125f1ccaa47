/*
 * Tests the application shell against the real workflow database and the shared WorkflowStore
 * singleton. It covers creating, duplicate-naming, starting, stopping and reordering workflows,
 * the ten-dot run history, script block templates, and the update check and install against a
 * local feed. It also checks the translated resource files and the embedded flow editor files.
 * InitializeAsync waits until the database table can be read. AddAsync and _names record every
 * inserted name, and DisposeAsync uses that list to release the matching store items and delete
 * their rows. Names carry a random suffix so that repeated runs do not clash with rows left from
 * earlier runs.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using CYBEVO.Helpers;
using CYBEVO.Plugins;
using CYBEVO.Services;
using CYBEVO.Stubs;
using CYBEVO.Views;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CYBEVO.Tests;

/// <summary>Workflow list and store, run dots, script view, update, visual view page.</summary>
[Collection("Settings")]
public class ShellTests : IAsyncLifetime
{
    /// <summary>
    /// Appends the first eight hex digits of a new GUID, giving a name like "ShellOn 3f2a9c1d" that
    /// is unique for each run but still readable.
    /// </summary>
    static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N")[..8];

    /// <summary>
    /// Builds the workflow JSON that the store expects: a Time trigger and one StopWorkflow action.
    /// Autostart is passed through so that tests can check that the Active column follows it.
    /// </summary>
    static string TimeWorkflow(string name, bool autostart) => new JObject
    {
        ["Name"] = name,
        ["Autostart"] = autostart,
        ["Trigger"] = new JObject { ["Type"] = "Time", ["Name"] = "Later", ["Parameters"] = new JObject { ["CronExpression"] = "0 0 0 1 1 ? 2099" } },
        ["Actions"] = new JArray(new JObject { ["Type"] = "StopWorkflow", ["Name"] = "Halt", ["Parameters"] = new JObject() }),
    }.ToString();

    /// <summary>
    /// Every workflow name a test inserts; DisposeAsync releases the store items with these names
    /// and deletes their rows.
    /// </summary>
    readonly List<string> _names = new();
    DBService _db = null!;

    /// <summary>
    /// Runs before each test and polls up to 50 times at 100 ms intervals, about five seconds in
    /// all. If the table still cannot be read, the loop simply ends and the test's own database
    /// calls report the failure.
    /// </summary>
    public async Task InitializeAsync()
    {
        _db = new DBService(null!);
        // The constructor creates the table in the background: wait until it reads.
        for (int i = 0; i < 50 && !(await _db.GetAllWorkflowsAsync()).success; i++) await Task.Delay(100);
    }

    /// <summary>Stops and removes what the tests added (the data folder is the user's).</summary>
    public async Task DisposeAsync()
    {
        // ToList copies the matches first because the loop removes items from the same shared
        // collection. Each item is released before it leaves the list, so later tests do not see
        // it.
        foreach (var item in WorkflowStore.Instance.Workflows.Where(w => _names.Contains(w.Profile.Name)).ToList())
        {
            await item.ReleaseAsync();
            WorkflowStore.Instance.Workflows.Remove(item);
        }
        // Deletes rows with a parameterised command on the database file, by name, so rows whose
        // ID a test never kept are removed too. A name that never reached the table deletes
        // nothing.
        using var connection = new SqliteConnection("Data Source=" + Path.Combine(DataPaths.Db, "WorkflowProfiles.db"));
        await connection.OpenAsync();
        foreach (var name in _names)
        {
            var command = connection.CreateCommand();
            command.CommandText = "DELETE FROM WorkflowProfiles WHERE Name = @Name";
            command.Parameters.AddWithValue("@Name", name);
            await command.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Inserts through the store the way the program does and returns the list item. The name is
    /// recorded before the insert, so cleanup still finds the row if the assert below fails.
    /// </summary>
    async Task<WorkflowItemViewModel> AddAsync(string name, bool autostart)
    {
        _names.Add(name);
        var (save, item) = await WorkflowStore.Instance.AddWorkflowAsync(new WorkflowEntity
        {
            Name = name, Target = Environment.UserName, JsonDefinition = TimeWorkflow(name, autostart), Note = "",
            LastModifiedBy = "test", CreatedBy = "test",
        }, _db);
        Assert.True(save.Success, save.Message);
        return item;
    }

    /// <summary>
    /// Reads the whole table and picks the row with this ID; Single throws if that row is absent.
    /// </summary>
    async Task<WorkflowEntity> RowAsync(int id) => (await _db.GetAllWorkflowsAsync()).workflows.Single(w => w.ID == id);

    // ---- workflow list -------------------------------------------------------------------

    [Fact]
    public async Task Create_AddsTheRowAtTheEnd_ActiveFollowsAutostart()
    {
        var vm = new MainViewModel(_db, () => null!);
        string on = Unique("ShellOn"), off = Unique("ShellOff");
        _names.AddRange([on, off]);

        // With Autostart true, the new workflow is appended as the last row with Active = 1, added
        // to the store, and running.
        var running = await vm.CreateWorkflowAsync(on, TimeWorkflow(on, true));
        var rows = (await _db.GetAllWorkflowsAsync()).workflows;
        Assert.Equal(on, rows.Last().Name);
        Assert.Equal(running.Profile.ID, rows.Last().ID);
        Assert.Equal(1, rows.Last().Active);
        Assert.Contains(running, WorkflowStore.Instance.Workflows);
        Assert.True(running.IsRunning);

        // With Autostart false, the row also goes last but is stored with Active = 0, and the item
        // stays stopped.
        var stopped = await vm.CreateWorkflowAsync(off, TimeWorkflow(off, false));
        Assert.Equal(off, (await _db.GetAllWorkflowsAsync()).workflows.Last().Name);
        Assert.Equal(0, (await RowAsync(stopped.Profile.ID)).Active);
        Assert.False(stopped.IsRunning);
        // Stops the autostarted workflow so that it does not stay running until cleanup.
        await running.SetRunningAsync(false);
    }

    [Fact]
    public async Task Add_WithATakenName_FailsAndTheListKeepsOne()
    {
        var name = Unique("ShellTwice");
        await AddAsync(name, false);
        // Inserting the same name again reports failure and returns no item, and the store still
        // holds only one entry with that name.
        var (save, item) = await WorkflowStore.Instance.AddWorkflowAsync(new WorkflowEntity { Name = name, JsonDefinition = TimeWorkflow(name, false) }, _db);
        Assert.False(save.Success);
        Assert.Null(item);
        Assert.Single(WorkflowStore.Instance.Workflows, w => w.Profile.Name == name);
    }

    [Fact]
    public async Task StartStop_StoresActiveAndFlipsIsRunning()
    {
        var item = await AddAsync(Unique("ShellToggle"), false);
        // SetRunningAsync returns null on success and an error text otherwise; each change is
        // written to the row's Active column.
        Assert.Null(await item.SetRunningAsync(true));
        Assert.True(item.IsRunning);
        Assert.Equal(1, (await RowAsync(item.Profile.ID)).Active);
        Assert.Null(await item.SetRunningAsync(false));
        Assert.False(item.IsRunning);
        Assert.Equal(0, (await RowAsync(item.Profile.ID)).Active);

        // CreateItem builds an item without saving it. Invalid JSON makes starting return a
        // message instead of throwing.
        var broken = WorkflowStore.Instance.CreateItem(new WorkflowEntity { Name = "broken", JsonDefinition = "{ not json" });
        Assert.Equal("The workflow definition could not be loaded.", await broken.SetRunningAsync(true));
    }

    [Fact]
    public async Task Reorder_SaveOrderAsync_IsReadBack()
    {
        var a = await AddAsync(Unique("ShellA"), false);
        var b = await AddAsync(Unique("ShellB"), false);
        var c = await AddAsync(Unique("ShellC"), false);
        var list = WorkflowStore.Instance.Workflows;
        // Moving C to A's index gives the order C, A, B. The assertion relies on
        // GetAllWorkflowsAsync returning rows in the order SaveOrderAsync stored.
        list.Move(list.IndexOf(c), list.IndexOf(a)); // C before A
        await WorkflowStore.Instance.SaveOrderAsync(_db);

        var ids = new[] { a.Profile.ID, b.Profile.ID, c.Profile.ID };
        // Filtering to these three IDs ignores rows from other tests and the user's own workflows.
        var order = (await _db.GetAllWorkflowsAsync()).workflows.Where(w => ids.Contains(w.ID)).Select(w => w.ID);
        Assert.Equal(new[] { c.Profile.ID, a.Profile.ID, b.Profile.ID }, order);
    }

    // ---- run dots -----------------------------------------------------------------------

    static WorkflowResult Result(WorkflowState state, string? error = null, params AgentResult[] actions) => new()
    {
        State = state, Error = error, StartTime = DateTime.UtcNow.AddSeconds(-2), EndTime = DateTime.UtcNow, Actions = actions.ToList(),
    };

    /// <summary>
    /// Builds one action result; null lists become empty lists, so callers pass only the errors or
    /// warnings they need.
    /// </summary>
    static AgentResult Agent(string[]? errors = null, string[]? warnings = null) =>
        new() { Name = "A", Status = new AgentStatus { State = "Completed", Errors = (errors ?? []).ToList(), Warnings = (warnings ?? []).ToList() } };

    [Fact]
    public void RunDot_ToRecord_OutcomesAndMessage()
    {
        // Only the first line of a failure message is kept, so "boom\nsecond line" becomes "boom".
        // A cancelled run counts as a warning.
        var failed = RunDot.ToRecord(Result(WorkflowState.Failed, "boom\nsecond line"));
        Assert.Equal((RunOutcome.Error, "boom"), (failed.Outcome, failed.Message));
        Assert.Equal(RunOutcome.Warning, RunDot.ToRecord(Result(WorkflowState.Cancelled)).Outcome);

        // A completed run takes the worst outcome among its actions: an error in one action beats
        // a warning in another, and that error becomes the message.
        var both = RunDot.ToRecord(Result(WorkflowState.Completed, null, Agent(warnings: ["careful"]), Agent(errors: ["broken"])));
        Assert.Equal((RunOutcome.Error, "broken"), (both.Outcome, both.Message));
        var warned = RunDot.ToRecord(Result(WorkflowState.Completed, null, Agent(warnings: ["careful"])));
        Assert.Equal((RunOutcome.Warning, "careful"), (warned.Outcome, warned.Message));
        Assert.Equal(RunOutcome.Success, RunDot.ToRecord(Result(WorkflowState.Completed, null, Agent())).Outcome);

        // A 500-character message is cut to its first 300 characters, followed by an ellipsis.
        var longLine = new string('x', 500);
        Assert.Equal(longLine[..300] + "…", RunDot.ToRecord(Result(WorkflowState.Failed, longLine)).Message);
    }

    [Fact]
    public void Row_HoldsTenDots_EmptyFirst_ThenTheLastTen()
    {
        // Record i is dated i minutes ahead, so the list is in time order and "run 14" is the
        // newest of fifteen.
        static List<RunRecord> Records(int n) => Enumerable.Range(0, n)
            .Select(i => new RunRecord(DateTime.UtcNow.AddMinutes(i), RunOutcome.Success, 1, "run " + i)).ToList();
        var engine = new WorkflowEngine();
        var entity = new WorkflowEntity { Name = "dots", JsonDefinition = TimeWorkflow("dots", false) };

        // Three runs fill the last three of the ten slots, leaving seven empty dots in front of
        // them.
        var three = new WorkflowItemViewModel(entity, engine, null!, Records(3)).Runs;
        Assert.Equal(10, three.Count);
        Assert.All(three.Take(7), d => Assert.True(d.IsEmpty));
        Assert.All(three.Skip(7), d => Assert.True(d.IsSuccess));

        // Fifteen runs keep only the newest ten, run 5 through run 14, with the oldest first.
        var fifteen = new WorkflowItemViewModel(entity, engine, null!, Records(15)).Runs;
        Assert.Equal(10, fifteen.Count);
        Assert.DoesNotContain(fifteen, d => d.IsEmpty);
        Assert.EndsWith("run 5", fifteen[0].ToolTip);
        Assert.EndsWith("run 14", fifteen[9].ToolTip);
    }

    // ---- script view --------------------------------------------------------------------

    [Fact]
    public void ScriptTemplate_BuildsTheBlockInTheTriggersMarkers()
    {
        var wf = JObject.Parse("""
            { "Name": "Scripted",
              "InitialData": { "Customer": "Acme", "Amount": 12 },
              "Trigger": { "Type": "File", "Name": "In", "Parameters": { "Pool": "/tmp/in", "ScriptStart": "#S", "ScriptEnd": "#E" } },
              "Actions": [ { "Type": "SMTP", "Name": "Mail", "Parameters": { "To": "a@b.example", "Subject": "Hi" } } ] }
            """);
        // Fields gives the workflow's values as a tree, and Values flattens it into leaves, each
        // with a Path and a Key that selection uses.
        var fields = ScriptTemplate.Fields(wf);
        var leaves = fields.SelectMany(f => f.Values()).ToList();
        var customer = leaves.Single(f => f.Path.SequenceEqual(new[] { "InitialData", "Customer" }));
        // The action's field is found by the action name Mail in its path, not by its position.
        var to = leaves.Single(f => f.Path[^1] == "To" && f.Path.Contains("Mail"));
        var selected = new HashSet<string> { customer.Key, to.Key };

        // In shorthand form each chosen leaf gets its own marker block with a dotted path, such as
        // Mail.To=value. Leaves that were not chosen, such as Amount, are left out.
        var shorthand = ScriptTemplate.Build(wf, fields, selected, json: false);
        Assert.Contains("#S InitialData.Customer=Acme #E", shorthand);
        Assert.Contains("#S Mail.To=a@b.example #E", shorthand);
        Assert.DoesNotContain("Amount", shorthand);

        // In JSON form a single block wraps an object nested like the workflow, with actions keyed
        // by their name. [3..^3] strips the "#S " and " #E" markers before parsing.
        var json = ScriptTemplate.Build(wf, fields, selected, json: true);
        Assert.StartsWith("#S ", json);
        Assert.EndsWith(" #E", json);
        var block = JObject.Parse(json[3..^3]);
        Assert.Equal("Acme", (string?)block["InitialData"]?["Customer"]);
        Assert.Equal("a@b.example", (string?)block["Actions"]?["Mail"]?["Parameters"]?["To"]);

        // An empty selection gives an empty string rather than empty markers.
        Assert.Equal("", ScriptTemplate.Build(wf, fields, new HashSet<string>(), json: false));
    }

    // ---- update -------------------------------------------------------------------------

    static string Package(string folder, byte fill)
    {
        // Writes a 200,000-byte installer filled with a single byte value. Different fills give
        // packages of the same size with different content.
        Directory.CreateDirectory(folder);
        var file = Path.Combine(folder, "CYBEVO-Setup.exe");
        File.WriteAllBytes(file, Enumerable.Repeat(fill, 200_000).ToArray());
        return file;
    }

    [Fact]
    public async Task Update_CheckAsync_AgainstTheFeed()
    {
        var folder = Path.Combine(Path.GetTempPath(), "cybevo-shell-" + Guid.NewGuid().ToString("N"));
        var settings = AppSettings.Current;
        var before = settings.UpdateFeedUrl;
        try
        {
            // A feed offering a far higher version sets Available to that release, with the
            // package size and no patch, and raises AvailableChanged exactly once.
            using (var newer = new UpdateFeedServer(Package(folder, 1), "99.0.0.0"))
            {
                int raised = 0;
                Action onChanged = () => raised++;
                // The event is static, so the handler is removed right after the check; otherwise
                // it would count events raised in later tests.
                UpdateService.AvailableChanged += onChanged;
                settings.UpdateFeedUrl = newer.FeedUrl;
                await UpdateService.CheckAsync();
                UpdateService.AvailableChanged -= onChanged;
                Assert.Equal("99.0.0.0", UpdateService.Available?.Version);
                Assert.Equal(200_000, UpdateService.Available?.DownloadSize);
                Assert.Null(UpdateService.Available?.Patch);
                Assert.Equal(1, raised);
            }

            // A feed offering the running version leaves nothing available, after exactly one
            // request to the feed.
            using (var same = new UpdateFeedServer(Package(folder, 2), UpdateService.CurrentVersion))
            {
                settings.UpdateFeedUrl = same.FeedUrl;
                await UpdateService.CheckAsync();
                Assert.Null(UpdateService.Available);
                Assert.Equal(1, same.Requests);

                // With an empty feed URL, the check makes no request, so the count stays at one.
                settings.UpdateFeedUrl = "";
                await UpdateService.CheckAsync();
                Assert.Equal(1, same.Requests);
            }
        }
        finally
        {
            // The settings object is shared, so the original feed URL is restored even when an
            // assert fails.
            settings.UpdateFeedUrl = before;
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Records each reported stage; the lock guards the list in case reports arrive from more than
    /// one thread.
    /// </summary>
    sealed class Stages : IProgress<UpdateService.Progress>
    {
        public readonly List<UpdateService.Stage> Seen = new();
        public void Report(UpdateService.Progress value) { lock (Seen) Seen.Add(value.Stage); }
    }

    [Fact]
    public async Task Update_InstallAsync_AChangedPackageFailsAtVerifying()
    {
        var folder = Path.Combine(Path.GetTempPath(), "cybevo-shell-" + Guid.NewGuid().ToString("N"));
        var settings = AppSettings.Current;
        var before = settings.UpdateFeedUrl;
        try
        {
            var file = Package(folder, 3);
            using var feed = new UpdateFeedServer(file, "99.1.0.0");
            settings.UpdateFeedUrl = feed.FeedUrl;
            await UpdateService.CheckAsync();
            var release = UpdateService.Available;
            Assert.NotNull(release);

            // Rewrites the package after the check so that its size still matches but its bytes do
            // not. The install must then stop at Verifying with InvalidDataException and never
            // reach Installing.
            File.WriteAllBytes(file, Enumerable.Repeat((byte)4, 200_000).ToArray()); // same size, other bytes
            var stages = new Stages();
            await Assert.ThrowsAsync<InvalidDataException>(() => UpdateService.InstallAsync(release!, stages, CancellationToken.None));
            Assert.Equal(UpdateService.Stage.Downloading, stages.Seen.First());
            Assert.Equal(UpdateService.Stage.Verifying, stages.Seen.Last());
            Assert.DoesNotContain(UpdateService.Stage.Installing, stages.Seen);
        }
        finally
        {
            settings.UpdateFeedUrl = before;
            await UpdateService.CheckAsync(); // leaves Available as the settings say
            Directory.Delete(folder, true);
        }
    }

    // ---- languages ----------------------------------------------------------------------

    [Fact]
    public void Languages_EachHasTheKeysAndPlaceholdersOfEnglish()
    {
        // The Strings folder must hold exactly one subfolder per supported language tag, compared
        // as sorted lists.
        var strings = Path.Combine(EngineTests.RepoRoot(), "CYBEVO", "Strings");
        Assert.Equal(Loc.SupportedLanguages.Select(l => l.Tag).Order(), Directory.GetDirectories(strings).Select(Path.GetFileName).Order());
        Dictionary<string, string> Read(string tag) => System.Xml.Linq.XDocument
            .Load(Path.Combine(strings, tag, "Resources.resw")).Root!.Elements("data")
            .ToDictionary(d => (string)d.Attribute("name")!, d => (string?)d.Element("value") ?? "");
        // Joins the sorted positional placeholders with commas, so "{1} of {0}" gives "{0},{1}". A
        // translation may reorder placeholders but may not add or drop any.
        static string Placeholders(string text) => string.Join(",", Regex.Matches(text, @"\{\d+\}").Select(m => m.Value).Order());

        var english = Read("en-US");
        // The first supported language is skipped; every other language must have the same key
        // sequence as en-US and the same placeholders in each text.
        foreach (var language in Loc.SupportedLanguages.Skip(1))
        {
            var texts = Read(language.Tag);
            Assert.Equal(english.Keys, texts.Keys);
            foreach (var (key, text) in english)
                Assert.True(Placeholders(text) == Placeholders(texts[key]), $"{language.Tag} {key}: {texts[key]}");
        }
    }

    // ---- visual view --------------------------------------------------------------------

    [Fact]
    public void VisualView_TheAssemblyHoldsIndexHtmlAndEveryFileItLinks()
    {
        // Resources are looked up in the assembly that holds FlowEditorHost, under names prefixed
        // with "FlowEditor/".
        var assembly = typeof(FlowEditorHost).Assembly;
        string Read(string name)
        {
            using var stream = assembly.GetManifestResourceStream("FlowEditor/" + name);
            Assert.True(stream != null, "FlowEditor/" + name + " is not embedded");
            return new StreamReader(stream!).ReadToEnd();
        }

        var html = Read("index.html");
        Assert.Contains("<html lang=\"en\">", html);
        // Each match is either a stylesheet link (group 1) or a script tag (group 2). Only bare
        // names made of word characters, dots and hyphens match, so URLs containing ":" or "/" are
        // not picked up.
        var linked = Regex.Matches(html, "<link rel=\"stylesheet\" href=\"([\\w.-]+)\">|<script src=\"([\\w.-]+)\"></script>")
            .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
        // At least one file must be linked, so the loop below has something to check.
        Assert.NotEmpty(linked);
        foreach (var name in linked)
            Assert.NotEmpty(Read(name));
    }
}

using System.Net;
using System.Net.Http.Headers;
using System.Text;
using CYBEVO.Services;
using CYBEVO.Services.Mcp;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CYBEVO.Tests;

/// <summary>The local MCP server, over HTTP as an outside AI client reaches it.</summary>
[Collection("Settings")]
public class McpServerTests
{
    /// <summary>
    /// A minimal workflow with a manual trigger and one Code action that the validator accepts. The
    /// chat tests reuse it, and the template test copies it under another name.
    /// </summary>
    internal const string ValidWorkflow =
        """{"Name":"McpCheck","Trigger":{"Type":"Manual","Name":"Start","Parameters":{}},"Actions":[{"Type":"Code","Name":"Shape","Parameters":{"Code":"return { a: 1 };"}}]}""";

    static readonly HttpClient Http = new();

    /// <summary>
    /// Returns the server URL, starting the server only when it is not running. That happens on the
    /// first call, or after Apply_WhenDisabled_StopsTheServer has stopped it; later calls reuse the
    /// live server and its port.
    /// </summary>
    static string Url()
    {
        if (!McpHttpServer.IsRunning)
        {
            AppSettings.Current.McpServerEnabled = true;
            // Each fresh start takes a new free port, so it doesn't depend on which port an
            // earlier run used.
            AppSettings.Current.McpPort = PythonServer.FreePort();
            McpHttpServer.Apply();
        }
        // When Apply could not start the server, Problem holds the reason, and the failed
        // assertion shows it.
        Assert.True(McpHttpServer.IsRunning, McpHttpServer.Problem);
        return McpHttpServer.Url;
    }

    static async Task<HttpResponseMessage> PostAsync(string body, string? token = null, string method = "POST")
    {
        var request = new HttpRequestMessage(new HttpMethod(method), Url());
        // Only POST gets a body, so a GET reaches the server empty; Http_Rules uses this to get
        // the 405.
        if (method == "POST") request.Content = new StringContent(body, Encoding.UTF8, "application/json");
        // Every request carries a bearer token. Without an explicit token, the valid one from
        // McpToken.Get is sent, so only Http_Rules' "wrong" token tests rejection.
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token ?? McpToken.Get());
        return await Http.SendAsync(request);
    }

    static async Task<JObject> RpcAsync(string method, JObject? parameters = null)
    {
        // The fixed id 7 is checked on the reply, which proves the server echoes the request id.
        var call = new JObject { ["jsonrpc"] = "2.0", ["id"] = 7, ["method"] = method };
        if (parameters != null) call["params"] = parameters;
        var response = await PostAsync(call.ToString());
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var reply = JObject.Parse(await response.Content.ReadAsStringAsync());
        Assert.Equal(7, (int)reply["id"]!);
        return reply;
    }

    static async Task<(string Text, bool IsError)> CallToolAsync(string name, JObject arguments)
    {
        // A tool failure arrives inside a successful RPC result with isError set, not as an RPC
        // error. Only the text of the first content item is read.
        var result = (await RpcAsync("tools/call", new JObject { ["name"] = name, ["arguments"] = arguments }))["result"]!;
        return ((string)result["content"]![0]!["text"]!, (bool)result["isError"]!);
    }

    [Fact]
    public async Task Initialize_ListTools_AndCallTools()
    {
        var init = (await RpcAsync("initialize", new JObject { ["protocolVersion"] = "2025-03-26" }))["result"]!;
        Assert.Equal("cybevo", (string)init["serverInfo"]!["name"]!);
        Assert.Equal("2025-03-26", (string)init["protocolVersion"]!);

        var tools = (JArray)(await RpcAsync("tools/list"))["result"]!["tools"]!;
        // Exactly twelve tools are expected, so adding or removing a tool means updating this
        // count.
        Assert.Equal(12, tools.Count);
        Assert.All(tools, t =>
        {
            Assert.Equal("object", (string)t["inputSchema"]!["type"]!);
            // Each tool's annotations must agree: a read-only tool is not destructive, and a tool
            // that is not read-only is destructive.
            Assert.Equal(!(bool)t["annotations"]!["readOnlyHint"]!, (bool)t["annotations"]!["destructiveHint"]!);
        });

        Assert.Equal(("ok", false), await CallToolAsync("validate_workflow", new JObject { ["json"] = ValidWorkflow }));
        // A truncated document must come back as a tool error that mentions Invalid JSON, not as
        // an RPC failure.
        var broken = await CallToolAsync("validate_workflow", new JObject { ["json"] = "{\"Name\": " });
        Assert.True(broken.IsError);
        Assert.Contains("Invalid JSON", broken.Text);

        // A unique source keeps this test's entries apart in the shared logger. The second entry's
        // source contains the first one, so getting back a single line proves get_logs matches the
        // workflow name exactly, not by substring.
        var source = "Mcp" + Guid.NewGuid().ToString("N");
        App.Logger!.Log(LogLevel.Warning, source, "Checked", "from the MCP test");
        App.Logger!.Log(LogLevel.Warning, "Other" + source, "Checked", "another workflow");
        var logs = JArray.Parse((await CallToolAsync("get_logs", new JObject { ["workflow"] = source })).Text);
        var line = Assert.Single(logs);
        Assert.Equal(source, (string)line["source"]!);
        Assert.Equal("from the MCP test", (string)line["message"]!);

        // No UI thread here: the tools that need it answer with a tool error, not an RPC error.
        var list = await CallToolAsync("list_workflows", new JObject());
        Assert.True(list.IsError);
        Assert.Contains("still starting", list.Text);
    }

    [Fact]
    public async Task GetTemplates_FromTheTemplateServer()
    {
        // Builds a template tree with one file in an Invoices subfolder and one at the root, so
        // the expected category is either the folder name or empty.
        var folder = Directory.CreateTempSubdirectory("cybevo-templates-").FullName;
        var sorted = ValidWorkflow.Replace("McpCheck", "Sorted");
        Directory.CreateDirectory(Path.Combine(folder, "Invoices"));
        File.WriteAllText(Path.Combine(folder, "Invoices", "sort.json"), sorted);
        File.WriteAllText(Path.Combine(folder, "check.json"), ValidWorkflow);
        var before = AppSettings.Current.TemplatesUrl;
        try
        {
            // The stub serves the folder. TemplatesUrl is a global setting, so the finally block
            // restores it.
            using var server = new CYBEVO.Stubs.TemplateServer(folder);
            AppSettings.Current.TemplatesUrl = server.TemplatesUrl;
            var list = JArray.Parse((await CallToolAsync("get_templates", new JObject())).Text);
            // Each id is the file name without its extension and each name is the workflow's Name.
            // The results are sorted by id because the listing order is not asserted.
            Assert.Equal([("check", "McpCheck", ""), ("sort", "Sorted", "Invoices")],
                list.Select(t => ((string)t["id"]!, (string)t["name"]!, (string)t["category"]!)).OrderBy(t => t.Item1));
            // Asking with an id returns that template's JSON unchanged, and that JSON must still
            // load as a workflow.
            var json = (string)JObject.Parse((await CallToolAsync("get_templates", new JObject { ["id"] = "sort" })).Text)["json"]!;
            Assert.Equal(sorted, json);
            Assert.True(CYBEVO.Plugins.WorkflowLoader.TryLoadFromJson(json, out _));
        }
        finally
        {
            AppSettings.Current.TemplatesUrl = before;
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task Http_Rules()
    {
        // A wrong bearer token gets 401, with a single Bearer challenge in WWW-Authenticate.
        var wrong = await PostAsync("""{"jsonrpc":"2.0","id":1,"method":"ping"}""", token: "wrong");
        Assert.Equal(HttpStatusCode.Unauthorized, wrong.StatusCode);
        Assert.Equal("Bearer", wrong.Headers.WwwAuthenticate.Single().Scheme);

        Assert.Equal(HttpStatusCode.MethodNotAllowed, (await PostAsync("", method: "GET")).StatusCode);

        // A message without an id is a notification, so the server answers 202 Accepted with an
        // empty body.
        var notification = await PostAsync("""{"jsonrpc":"2.0","method":"notifications/initialized"}""");
        Assert.Equal(HttpStatusCode.Accepted, notification.StatusCode);
        Assert.Equal("", await notification.Content.ReadAsStringAsync());

        // A batch array gets one reply per call, in order. The ping succeeds, the unknown method
        // gives JSON-RPC's method-not-found code -32601, and the unknown tool name gives the
        // invalid-params code -32602.
        var batch = await PostAsync("""[{"jsonrpc":"2.0","id":1,"method":"ping"},{"jsonrpc":"2.0","id":2,"method":"nope"},{"jsonrpc":"2.0","id":3,"method":"tools/call","params":{"name":"nope"}}]""");
        var replies = JArray.Parse(await batch.Content.ReadAsStringAsync());
        Assert.Equal(3, replies.Count);
        Assert.NotNull(replies[0]["result"]);
        Assert.Equal(-32601, (int)replies[1]["error"]!["code"]!);
        Assert.Equal(-32602, (int)replies[2]["error"]!["code"]!);
    }

    [Fact]
    public void Apply_WhenDisabled_StopsTheServer()
    {
        // Starts the server first, so the test proves that Apply stops it rather than that it was
        // never started.
        Url();
        AppSettings.Current.McpServerEnabled = false;
        McpHttpServer.Apply();
        Assert.False(McpHttpServer.IsRunning);
    }
}

/// <summary>The in-app assistant chat, against the loopback AI provider stand-in.</summary>
[Collection("Settings")]
public class AssistantChatTests : IDisposable
{
    readonly CYBEVO.Stubs.AiProviderStandIn _provider = new();

    public AssistantChatTests()
    {
        AppSettings.Current.AssistantProvider = "custom";
        AppSettings.Current.AssistantBaseUrl = _provider.BaseUrl;
        AppSettings.Current.AssistantModel = "test-model";
    }

    public void Dispose() => _provider.Dispose();

    /// <summary>
    /// Records what the chat shows and answers every confirmation with the fixed approval, counting
    /// how often it was asked.
    /// </summary>
    sealed class Host(CYBEVO.Services.Assistant.Approval answer) : CYBEVO.Services.Assistant.IAssistantHost
    {
        public List<string> Texts { get; } = new();
        public List<string> ToolCalls { get; } = new();
        public int Asked { get; private set; }
        public void ShowText(string text) => Texts.Add(text);
        public void ShowToolCall(McpTool tool, JObject arguments) => ToolCalls.Add(tool.Name);
        public Task<CYBEVO.Services.Assistant.Approval> ConfirmAsync(McpTool tool, JObject arguments) { Asked++; return Task.FromResult(answer); }
    }

    static string Validate => "validate_workflow " + new JObject { ["json"] = McpServerTests.ValidWorkflow }.ToString(Newtonsoft.Json.Formatting.None);

    [Fact]
    public async Task Send_RunsTheToolTheModelCalls_AndShowsTheAnswer()
    {
        var chat = new CYBEVO.Services.Assistant.AssistantChat(CYBEVO.Services.Assistant.AssistantConfig.Current);
        var host = new Host(CYBEVO.Services.Assistant.Approval.Once);

        await chat.SendAsync(Validate, [], host, CancellationToken.None);

        Assert.Equal(["validate_workflow"], host.ToolCalls);
        // The last shown text carries the tool's result, which proves the tool output went back to
        // the model for the closing answer.
        Assert.Equal("Tool result: ok", host.Texts.Last());
        var roles = chat.Export().Select(m => (string)m["role"]!).ToList();
        // The history holds the user message, then the assistant turn carrying tool_calls, the
        // tool result, and the final assistant answer.
        Assert.Equal(["user", "assistant", "tool", "assistant"], roles);
        Assert.NotNull(chat.Export()[1]["tool_calls"]);
    }

    [Fact]
    public async Task ChangingTool_AsksFirst_DenyDoesNotRun_AlwaysAsksOnce()
    {
        var denied = new Host(CYBEVO.Services.Assistant.Approval.Deny);
        var chat = new CYBEVO.Services.Assistant.AssistantChat(CYBEVO.Services.Assistant.AssistantConfig.Current);
        // set_workflow_running changes state, so the host is asked before it runs. On Deny nothing
        // runs, and the tool message at index 2 says the call was declined.
        await chat.SendAsync("set_workflow_running {\"workflow\":\"x\",\"running\":true}", [], denied, CancellationToken.None);
        Assert.Equal(1, denied.Asked);
        Assert.Empty(denied.ToolCalls);
        Assert.Contains("declined", (string)chat.Export()[2]["content"]!);

        // With Always, the same chat instance asks only on the first call: two calls run after one
        // question.
        var always = new Host(CYBEVO.Services.Assistant.Approval.Always);
        chat = new CYBEVO.Services.Assistant.AssistantChat(CYBEVO.Services.Assistant.AssistantConfig.Current);
        await chat.SendAsync("set_workflow_running {\"workflow\":\"x\",\"running\":true}", [], always, CancellationToken.None);
        await chat.SendAsync("set_workflow_running {\"workflow\":\"x\",\"running\":false}", [], always, CancellationToken.None);
        Assert.Equal(1, always.Asked);
        Assert.Equal(2, always.ToolCalls.Count);
    }

    [Fact]
    public async Task UnreachableProvider_Throws_AndRollsTheHistoryBack()
    {
        var chat = new CYBEVO.Services.Assistant.AssistantChat(CYBEVO.Services.Assistant.AssistantConfig.Current);
        // A first successful exchange gives a non-empty history for the failed send to fall back
        // to.
        await chat.SendAsync("hello", [], new Host(CYBEVO.Services.Assistant.Approval.Once), CancellationToken.None);
        var before = chat.Export().ToString();
        // A free port with nothing listening makes the provider unreachable.
        AppSettings.Current.AssistantBaseUrl = $"http://127.0.0.1:{PythonServer.FreePort()}/v1";
        // The offline chat starts from the exported history, so a failed send must leave exactly
        // that history behind.
        var offline = new CYBEVO.Services.Assistant.AssistantChat(CYBEVO.Services.Assistant.AssistantConfig.Current, chat.Export());

        var ex = await Assert.ThrowsAsync<CYBEVO.Services.Assistant.AssistantException>(() =>
            offline.SendAsync("again", [], new Host(CYBEVO.Services.Assistant.Approval.Once), CancellationToken.None));

        // Only the text before the first format placeholder is compared, because the rest is
        // filled in at run time.
        Assert.StartsWith(Loc.Get("Assistant_Unreachable").Split('{')[0], ex.Message);
        Assert.Equal(before, offline.Export().ToString());
    }

    [Fact]
    public async Task Attachments_TextReachesTheProvider_AndTheLimitsHold()
    {
        var dir = Directory.CreateTempSubdirectory("cybevo-attach").FullName;
        var txt = Path.Combine(dir, "notes.txt");
        File.WriteAllText(txt, "Invoice 4711 is due.");
        var config = CYBEVO.Services.Assistant.AssistantConfig.Current;
        // The last argument lists the files already attached; an empty list means none, so only
        // the file type and the provider matter here.
        var file = CYBEVO.Services.Assistant.AssistantAttachment.FromFile(txt, config.Provider, []);

        await new CYBEVO.Services.Assistant.AssistantChat(config).SendAsync("read this", [file], new Host(CYBEVO.Services.Assistant.Approval.Once), CancellationToken.None);
        // Each recorded request is some text, a space, then the JSON body. Splitting once at the
        // first space keeps the JSON whole.
        var sent = JObject.Parse(_provider.Requests.Last().Split(' ', 2)[1]);
        // With a file attached, the content of the last (user) message is an array of parts, and
        // one text part must hold the file's text.
        var parts = (JArray)sent["messages"]!.Last()["content"]!;
        Assert.Contains(parts, p => (string?)p["type"] == "text" && ((string?)p["text"] ?? "").Contains("Invoice 4711 is due."));

        // A file with an unknown extension is refused by type, and the message names the file.
        var odd = Path.Combine(dir, "data.xyz");
        File.WriteAllText(odd, "?");
        var ex = Assert.Throws<CYBEVO.Services.Assistant.AssistantException>(() => CYBEVO.Services.Assistant.AssistantAttachment.FromFile(odd, config.Provider, []));
        Assert.Equal(Loc.Format("Assistant_FileType", "data.xyz"), ex.Message);

        // The configured provider does not take PDFs, so even a valid PDF is refused, with the
        // provider's name in the message.
        var pdf = Path.Combine(dir, "scan.pdf");
        File.WriteAllBytes(pdf, Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF"));
        ex = Assert.Throws<CYBEVO.Services.Assistant.AssistantException>(() => CYBEVO.Services.Assistant.AssistantAttachment.FromFile(pdf, config.Provider, []));
        Assert.Equal(Loc.Format("Assistant_NoPdf", config.Provider.Name), ex.Message);

        // Ten files already attached reach the limit, so one more is refused, and the message is
        // formatted with 10.
        var ten = Enumerable.Repeat(file, 10).ToList();
        ex = Assert.Throws<CYBEVO.Services.Assistant.AssistantException>(() => CYBEVO.Services.Assistant.AssistantAttachment.FromFile(txt, config.Provider, ten));
        Assert.Equal(Loc.Format("Assistant_TooManyFiles", 10), ex.Message);
    }
}

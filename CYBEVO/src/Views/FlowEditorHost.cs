using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Helpers;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Actions;
using CYBEVO.Services;
using Windows.UI;

namespace CYBEVO.Views;

/// <summary>
/// The visual editor — a web surface hosted in a WebView2.
///
/// Nothing is downloaded or fetched from the network. Everything the page needs ships
/// embedded in this assembly, stylesheets and scripts inlined into index.html so there is
/// no file for WebView2 to resolve. Where the runtime is absent <see cref="InitializeAsync"/>
/// reports that and returns false.
/// </summary>
public sealed class FlowEditorHost
{
    //
    // ONE environment for the whole app. WebView2 forbids two environments using the same
    // user-data folder; sharing a single instance also lets every WebView2 reuse the same
    // browser process.
    //
    internal static readonly Lazy<Task<CoreWebView2Environment>> SharedEnvironment = new(() =>
        CoreWebView2Environment.CreateWithOptionsAsync(null,
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CYBEVO", "WebView2"),
            new CoreWebView2EnvironmentOptions()).AsTask());

    private readonly WebView2 _view;
    private bool _ready;
    private JObject? _pending;

    public FlowEditorHost(WebView2 view)
    {
        _view = view;
    }

    // The page's requests, raised as intents: what to do with them (which program opens a
    // cap or a script, what a forwarded key means) is decided by the owner, not here.
    public event Action<string, string>? RevealRequested;    // kind, name
    public event Action<string>? KeyPressed;                 // the key the page forwarded
    public event Action<JObject>? Changed;                   // {type:"changed", workflow}
    public event Action<string>? CommentsChosen;             // the chosen mode
    public event Action<JObject>? TestRequested;             // {type:"test", action:{…}}
    public event Action? TestCancelRequested;                // the inspector's Cancel button
    public event Action<JObject>? MailPreviewRequested;      // {type:"mailPreview", action:{…}}
    // Outputs of Tests and runs, kept under each node's name so the inspector can show
    // what the node produced.
    private readonly Dictionary<string, JObject> _runData = new(StringComparer.OrdinalIgnoreCase);
    public IReadOnlyDictionary<string, JObject> RunData => _runData;
    public JObject? RunTrigger { get; private set; }

    public async Task<bool> InitializeAsync(ElementTheme theme)
    {
        try
        {
            // The background colour is set before the page paints, so the empty surface already
            // matches the theme.
            _view.DefaultBackgroundColor = Background(theme);
            // Shared — see SharedEnvironment above.
            var environment = await FlowEditorHost.SharedEnvironment.Value;
            // This throws when the WebView2 runtime is absent. The catch below turns that into a
            // false return.
            await _view.EnsureCoreWebView2Async(environment);

            var core = _view.CoreWebView2;
            // Browser menus, dev tools, zoom, accelerator keys and autofill are switched off, so
            // keys and clicks reach the page's own handlers.
            core.Settings.AreDefaultContextMenusEnabled = false;
            core.Settings.AreDevToolsEnabled = false;
            core.Settings.IsStatusBarEnabled = false;
            core.Settings.IsZoomControlEnabled = false;
            core.Settings.AreBrowserAcceleratorKeysEnabled = false;
            core.Settings.IsGeneralAutofillEnabled = false;

            var loaded = false;
            core.NavigationStarting += (_, args) =>
            {
                // Once the first page has finished loading, every later navigation is cancelled.
                // Links, form posts and script redirects therefore cannot replace the editor. Only
                // the initial NavigateToString goes through.
                if (loaded) args.Cancel = true;
            };
            core.NavigationCompleted += (_, _) => loaded = true;
            // Requests for new windows are marked handled, so no new window opens.
            core.NewWindowRequested += (_, args) => args.Handled = true;
            core.WebMessageReceived += OnMessage;

            core.NavigateToString(BuildPage(theme));
            // True means navigation has started. Readiness comes later, with the page's "ready"
            // message.
            return true;
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Warning, "Editor", "FlowView", $"Visual view not available (WebView2): {ex.Message}");
            return false;
        }
    }

    public void Load(JObject workflow, (int Total, int Convertible) comments, IEnumerable<string> paramSetKeys)
    {
        var msg = new JObject
        {
            ["type"] = "load",
            ["workflow"] = workflow,
            ["paramSetKeys"] = new JArray(paramSetKeys)
        };
        // Comment counts are only sent when there are comments, so the page shows its conversion
        // choice only then.
        if (comments.Total > 0)
            msg["comments"] = new JObject { ["total"] = comments.Total, ["convertible"] = comments.Convertible };

        // Before the page has said "ready", only the most recent Load is kept. A second Load in
        // that window overwrites the first, and the page never sees the earlier one.
        if (_ready) Post(msg);
        else _pending = msg;
    }

    public void SetTheme(ElementTheme theme)
    {
        _view.DefaultBackgroundColor = Background(theme);
        // Before the page is ready, only the background changes. The page picks up the theme from
        // the data-theme attribute that BuildPage sets.
        if (_ready) Post(new JObject { ["type"] = "theme", ["theme"] = ThemeName(theme) });
    }

    /// <summary>Obtain the page's current state (auto-save, File ▸ New, export).</summary>
    public async Task<JObject?> FlushAsync()
    {
        // Before the handshake there is no page state to read, so null is returned.
        if (!_ready || _view.CoreWebView2 is null) return null;
        try
        {
            var raw = await _view.CoreWebView2.ExecuteScriptAsync("Bridge.flush()");
            // ExecuteScriptAsync returns the script's result encoded as JSON. Decoding it as a
            // string gives back the page's own JSON text. A script result of null decodes to null,
            // and an empty text also yields null.
            var json = JsonConvert.DeserializeObject<string>(raw);
            return string.IsNullOrEmpty(json) ? null : FlowJson.Parse(json);
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Debug, "Editor", "FlowView", $"Flush: {ex.Message}");
            return null;
        }
    }

    private void Post(JObject msg)
    {
        try
        {
            // Before the core exists, the message is silently dropped. A posting failure is only
            // logged.
            _view.CoreWebView2?.PostWebMessageAsString(msg.ToString(Formatting.None));
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Debug, "Editor", "FlowView", ex.Message);
        }
    }

    private void OnMessage(CoreWebView2 sender, CoreWebView2WebMessageReceivedEventArgs args)
    {
        JObject m;
        try
        {
            // A message that is not a string or does not parse is dropped without any reply.
            m = FlowJson.Parse(args.TryGetWebMessageAsString());
        }
        catch
        {
            return;
        }

        switch ((string?)m["type"])
        {
            case "ready":
                // "ready" is the handshake that every Post depends on. Until it arrives, Load and
                // SetTheme hold back messages, and FlushAsync returns null.
                _ready = true;
                var keys = m["keys"] as JArray;
                // The pending message is consumed exactly once. If nothing was loaded, the page
                // still receives a load message, with an empty workflow, so it has its strings and
                // schemas to start from.
                var load = _pending ?? FallbackLoad();
                _pending = null;
                load["strings"] = Strings(keys);
                load["schemas"] = Schemas();
                load["mailClients"] = MailClients();
                Post(load);
                // Connectors are looked up asynchronously and sent as a separate message after the
                // load. The page has to cope with the load arriving without them.
                _ = PostConnectorsAsync();
                break;

            // The credential drop-down. Answered afresh on every request, so a credential
            // saved in the meantime shows up without reopening the editor.
            case "connectors":
                _ = PostConnectorsAsync();
                break;

            // The Print node's printer list, asked for on demand.
            case "printers":
                _ = PostPrintersAsync();
                break;

            // The Print node's virtual-printer drop-down — PDF print queues, not Windows
            // printers.
            case "pdfPrinters":
                _ = PostPdfPrintersAsync();
                break;

            // The chosen printer's paper sizes, sources and resolutions.
            case "printerCaps":
                // A message without a printer name asks for the capabilities of the empty name.
                _ = PostPrinterCapsAsync((string?)m["printer"] ?? "");
                break;

            // The XRechnung inspector's field catalogue.
            case "xrCatalog":
                Post(new JObject { ["type"] = "xrCatalog", ["xrCatalog"] = XRechnungCatalogJson.Value });
                break;

            case "test":
                // A test message without an action object raises no event.
                if (m["action"] is JObject action) TestRequested?.Invoke(action);
                break;

            case "testCancel":
                TestCancelRequested?.Invoke();
                break;

            case "mailPreview":
                if (m["action"] is JObject mail) MailPreviewRequested?.Invoke(mail);
                break;

            // A node was renamed: its run data follows it to the new name.
            case "dataRename":
            {
                var from = (string?)m["from"] ?? "";
                var to = (string?)m["to"] ?? "";
                // Run data moves only when the old name has an entry. If the new name already has
                // data, that data is overwritten.
                if (from.Length > 0 && to.Length > 0 && _runData.Remove(from, out var moved))
                    _runData[to] = moved;
                break;
            }

            // The page dropped its run data.
            case "dataClear":
                _runData.Clear();
                RunTrigger = null;
                break;

            case "mailClients":
                Post(new JObject { ["type"] = "mailClients", ["mailClients"] = MailClients() });
                break;

            case "changed":
                if (m["workflow"] is JObject wf) Changed?.Invoke(wf);
                break;

            case "comments":
                CommentsChosen?.Invoke((string?)m["mode"] ?? "");
                break;

            // Reveal / Open for caps and scripts; the owner decides which program opens them.
            case "reveal":
                RevealRequested?.Invoke((string?)m["kind"] ?? "", (string?)m["name"] ?? "");
                break;

            case "key":
                // A key the page forwards; the owner decides what it means.
                KeyPressed?.Invoke((string?)m["key"] ?? "");
                break;
        }
    }

    public void Toast(string text) => Post(new JObject { ["type"] = "toast", ["text"] = text });

    /// <summary>A node's Test finished — hand the result to the node page.</summary>
    public void TestFinished(string name, AgentResult? result, IReadOnlyDictionary<string, JObject> outputs, string? error)
    {
        var shortened = new JObject();
        // A Test merges its outputs into the existing run data, so outputs of other nodes are
        // kept. ShowRun, by contrast, replaces everything.
        foreach (var (key, value) in outputs ?? new Dictionary<string, JObject>())
        {
            _runData[key] = value;
            // The host keeps the full output, and the page only receives the shortened copy.
            shortened[key] = Shorten(value);
        }
        Post(new JObject
        {
            ["type"] = "testResult",
            ["name"] = name,
            ["result"] = result is null ? null : Shorten(CYBEVO.Plugins.AgentResultExtensions.ToJObject(result)),
            ["outputs"] = shortened,
            ["error"] = error
        });
    }

    /// <summary>Paint a project's last run results onto the nodes.</summary>
    public void ShowRun(WorkflowResult run)
    {
        _runData.Clear();
        foreach (var (name, output) in run.Outputs ?? new Dictionary<string, JObject>())
            _runData[name] = output;
        // The trigger output is kept in full, and only the copy posted to the page is shortened.
        RunTrigger = run.TriggerOutput;

        var data = new JObject();
        foreach (var (name, output) in _runData)
            data[name] = Shorten(output);
        // Actions that produced no output still get an entry: the action's own result, shortened.
        // This lets every node that ran show something.
        foreach (var a in run.Actions.Where(a => !data.ContainsKey(a.Name)))
            data[a.Name] = Shorten(CYBEVO.Plugins.AgentResultExtensions.ToJObject(a));

        Post(new JObject
        {
            ["type"] = "runData",
            ["outputs"] = data,
            ["trigger"] = RunTrigger is null ? null : Shorten(RunTrigger),
            ["state"] = run.State.ToString()
        });
    }

    /// <summary>
    /// A run's data for display: lists are capped at 100 items (a query can return thousands
    /// of rows), strings truncated at 4000 characters and nesting cut at 12 levels; anything
    /// else passes through as a copy.
    /// </summary>
    private static JToken Shorten(JToken token, int depth = 0)
    {
        switch (token)
        {
            case JObject obj:
                // Past 12 levels, a whole object or array is replaced by a single ellipsis string.
                if (depth >= 12) return new JValue("…");
                var o = new JObject();
                foreach (var p in obj.Properties()) o[p.Name] = Shorten(p.Value, depth + 1);
                return o;

            case JArray arr:
                if (depth >= 12) return new JValue("…");
                var all = arr.Count;
                var list = new JArray(arr.Take(100).Select(x => Shorten(x, depth + 1)));
                // The note about the remaining items is added as one more element. A list of 250
                // rows reaches the page as 101 items: the first 100, then a note about the other
                // 150.
                if (all > 100) list.Add(Loc.Format("Flow_MoreItems", all - 100));
                return list;

            case JValue { Type: JTokenType.String } v when v.ToString() is { Length: > 4000 } s:
                // A string of 5000 characters becomes its first 4000 characters, followed by a
                // note about the remaining 1000.
                return new JValue(s[..4000] + $" {Loc.Format("Flow_MoreChars", s.Length - 4000)}");

            default:
                return token.DeepClone();
        }
    }

    /// <summary>
    /// Every printer Windows can see — for the Print node's Printer drop-down. A failure
    /// leaves the list empty.
    /// </summary>
    private async Task PostPrintersAsync()
    {
        var list = new JArray();
        try
        {
            // The printer query runs off the UI thread. If it fails, an empty list is still
            // posted, so the drop-down is never left waiting.
            var printers = await Task.Run(PrintEngine.ListPrinters);
            foreach (var p in printers)
                list.Add(new JObject { ["name"] = p.Name, ["isDefault"] = p.IsDefault, ["offline"] = p.IsOffline });
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Debug, "Editor", "FlowView", $"Printers: {ex.Message}");
        }

        Post(new JObject { ["type"] = "printers", ["printers"] = list });
    }

    /// <summary>
    /// The Print node's PDF-printer drop-down — queues, each with its folder, instead of
    /// Windows printers.
    /// </summary>
    private async Task PostPdfPrintersAsync()
    {
        var list = new JArray();
        try
        {
            // As with the printer list, a failure still posts an empty list.
            var queues = await Task.Run(CYBEVO.Services.PdfPrinter.List);
            foreach (var q in queues)
                list.Add(new JObject { ["name"] = q.Name, ["folder"] = q.Folder });
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Debug, "Editor", "FlowView", $"PDF printers: {ex.Message}");
        }

        Post(new JObject { ["type"] = "pdfPrinters", ["pdfPrinters"] = list });
    }

    private async Task PostPrinterCapsAsync(string printer)
    {
        JObject caps;
        try
        {
            var c = await Task.Run(() => PrintEngine.GetCapabilities(printer));
            caps = new JObject
            {
                ["paperSizes"] = new JArray(c.PaperSizes),
                ["paperSources"] = new JArray(c.PaperSources),
                ["resolutions"] = new JArray(c.Resolutions)
            };
        }
        catch (Exception ex)
        {
            // The failure message goes to the page inside caps, so the inspector can show it
            // instead of the lists.
            caps = new JObject { ["error"] = ex.Message };
        }

        Post(new JObject { ["type"] = "printerCaps", ["printer"] = printer, ["caps"] = caps });
    }

    /// <summary>Every connector CYBEVO knows — for the Credential drop-down.</summary>
    private async Task PostConnectorsAsync()
    {
        var list = new JArray();
        try
        {
            var repo = ConnectorService.Instance.Repository;
            await repo.InitializeAsync();
            // Connectors with blank names are skipped, and the rest are sorted by name for the
            // drop-down.
            foreach (var c in (await repo.GetAllAsync()).Where(c => !string.IsNullOrWhiteSpace(c.Name)).OrderBy(c => c.Name))
                list.Add(new JObject
                {
                    ["name"] = c.Name,
                    ["baseUrl"] = c.BaseUrl ?? "",
                    ["fields"] = ConnectorFields(c)
                });
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Debug, "Editor", "FlowView", $"Connectors: {ex.Message}");
        }

        Post(new JObject { ["type"] = "connectors", ["connectors"] = list });
    }

    // A connector's secrets (Password, ApiKey, ClientSecret and AccessToken) must never cross
    // into the page as data, or they would end up in the workflow and in every load message.
    // The *set* of filled fields is what the inspector needs; secret values are replaced by a
    // placeholder.
    private static JObject ConnectorFields(ConnectorEntity c)
    {
        var hidden = Loc.Get("Flow_ConnHidden");
        var f = new JObject { ["AuthType"] = c.AuthType.ToString() };

        void add(string key, string? value, bool secret = false)
        {
            // Empty fields are left out entirely. This is how the inspector tells filled fields
            // from unfilled ones.
            if (!string.IsNullOrEmpty(value)) f[key] = secret ? hidden : value;
        }

        add(nameof(c.BaseUrl), c.BaseUrl);
        add(nameof(c.Provider), c.Provider);
        add(nameof(c.Username), c.Username);
        add(nameof(c.Password), c.Password, secret: true);
        add(nameof(c.ApiKey), c.ApiKey, secret: true);
        add(nameof(c.ApiKeyHeader), c.ApiKeyHeader);
        add(nameof(c.ClientId), c.ClientId);
        add(nameof(c.ClientSecret), c.ClientSecret, secret: true);
        add(nameof(c.ScopesCsv), c.ScopesCsv);
        // An OAuth2 connector's token is always reported as present.
        if (c.AuthType is AuthType.OAuth2) f[nameof(c.AccessToken)] = hidden;
        add(nameof(c.TokenType), c.TokenType);
        if (!string.IsNullOrWhiteSpace(c.ExtraJson))
            try { f["ExtraJson"] = JToken.Parse(c.ExtraJson); } catch (JsonException) { }
        return f;
    }

    private static JObject Strings(JArray? keys)
    {
        var o = new JObject();
        foreach (var k in keys ?? new JArray())
        {
            var key = (string?)k ?? "";
            var text = Loc.Get("Flow_" + key);
            // A lookup that returns its own key counts as untranslated and is not sent. The page
            // keeps its built-in text for those keys.
            if (text != "Flow_" + key) o[key] = text;
        }
        return o;
    }

    /// <summary>The CYBEVO node catalogue, serialised for the inspector.</summary>
    private static JObject Schemas()
    {
        var o = new JObject();
        foreach (var (type, schema) in WorkflowCompletion.Schemas.All)
            o[type] = schema;
        return o;
    }

    /// <summary>
    /// Every mail program CYBEVO can see, for the Send email node's drop-down, plus whether
    /// Outlook is registered for automation.
    /// </summary>
    private static JObject MailClients()
    {
        var clients = new JArray();
        var hasOutlook = false;
        try
        {
            // This only checks that the ProgID is registered. Outlook is not started.
            hasOutlook = Type.GetTypeFromProgID("Outlook.Application") is not null;
            foreach (var c in SimpleMapi.DescribeClients())
                clients.Add(new JObject
                {
                    ["name"] = c.Name,
                    ["bits"] = c.Bits,
                    ["problem"] = c.Problem,
                    ["isDefault"] = c.IsDefault
                });
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Debug, "Editor", "FlowView", $"Mail programs: {ex.Message}");
        }

        return new JObject { ["outlook"] = hasOutlook, ["clients"] = clients };
    }

    private static string BuildPage(ElementTheme theme)
    {
        //
        // Stylesheets and scripts are inlined from embedded resources, so the page has
        // nothing to fetch and never touches the user's file system.
        //
        var html = Asset("index.html");
        // Only tags in exactly this form, with a plain file name, are inlined. A link with other
        // attributes or a path stays as written and has nothing to resolve against.
        html = Regex.Replace(html, "<link rel=\"stylesheet\" href=\"([\\w.-]+)\">",
            m => "<style>\n" + Asset(m.Groups[1].Value) + "\n</style>");
        // The tokenizer ends an element at the first "</" it meets, including one inside a
        // string of JavaScript; escaping it is what lets the script be a string of its own.
        html = Regex.Replace(html, "<script src=\"([\\w.-]+)\"></script>",
            m => "<script>\n" + Asset(m.Groups[1].Value).Replace("</script", "<\\/script") + "\n</script>");
        // The theme attribute is only added if index.html has this exact opening tag. If it does
        // not, the page starts without a data-theme attribute.
        return html.Replace("<html lang=\"en\">", $"<html lang=\"en\" data-theme=\"{ThemeName(theme)}\">");
    }

    /// <summary>An embedded file from FlowEditor/.</summary>
    private static string Asset(string name)
    {
        // Resources are looked up by the name "FlowEditor/" plus the file name. A missing one
        // throws, and InitializeAsync reports that as the visual view being unavailable.
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("FlowEditor/" + name)
            ?? throw new FileNotFoundException($"Embedded resource FlowEditor/{name} is missing.");
        using var reader = new StreamReader(stream, System.Text.Encoding.UTF8);
        return reader.ReadToEnd();
    }

    private static string ThemeName(ElementTheme theme) => theme is ElementTheme.Dark ? "dark" : "light";

    /// <summary>Used when no workflow was loaded before the page became ready.</summary>
    private static JObject FallbackLoad() => new() { ["type"] = "load", ["workflow"] = new JObject() };

    private static Color Background(ElementTheme theme) => theme is ElementTheme.Dark
        ? Color.FromArgb(255, 28, 31, 36)
        : Color.FromArgb(255, 247, 248, 250);

    // Built once per process — the catalogue is compiled in and cannot change. Reference
    // data becomes plain JSON here, once, instead of on every inspector open.
    private static readonly Lazy<JObject> XRechnungCatalogJson = new(() => new JObject
    {
        ["spec"] = "XRechnung 3.0.2 (KoSIT, 20.06.2024)",
        ["cius"] = XRechnungCatalog.XRechnungId,
        ["extension"] = XRechnungCatalog.XRechnungExtensionId,
        ["en16931"] = XRechnungCatalog.En16931Id,
        ["sample"] = XRechnungCatalog.SampleInvoice(),
        ["groups"] = new JArray(XRechnungCatalog.Groups.Select(g => new JObject
        {
            ["path"] = g.Path, ["id"] = g.Id, ["name"] = g.Name,
            ["card"] = g.Cardinality, ["req"] = g.Required, ["rep"] = g.Repeating,
            ["desc"] = g.Description
        })),
        ["fields"] = new JArray(XRechnungCatalog.Fields.Select(f => new JObject
        {
            ["path"] = f.Path, ["id"] = f.Id, ["name"] = f.Name, ["type"] = f.Type,
            ["card"] = f.Cardinality, ["req"] = f.Required, ["desc"] = f.Description,
            ["ex"] = f.Example, ["opts"] = f.Options is { } o ? new JArray(o) : null
        }))
    });
}

// STAND-IN for CYBEVO's template server (Services/WorkflowTemplates.cs reads AppSettings.TemplatesUrl).
// A small HTTP server on 127.0.0.1 that serves the workflow JSON files of a folder it is given (sub-folders too):
//   GET /templates -> { "templates": [ { "id", "name", "description", "category", "json" } ] }, built on each request:
//   id the file's name without extension, name the workflow's Name, description its Description (when it has one),
//   category the sub-folder's name (empty at the top), json the file's text.
// The tests start it in-process; `dotnet run --project stubs/TemplateServer -- <folder of templates>` serves a try.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CYBEVO.Stubs;

public sealed class TemplateServer : IDisposable
{
    readonly HttpListener _listener = new();
    readonly string _folder;

    public int Port { get; }
    public string TemplatesUrl => $"http://127.0.0.1:{Port}/templates";

    public TemplateServer(string folder, int port = 0)
    {
        _folder = Path.GetFullPath(folder);
        Port = port > 0 ? port : FreePort();
        _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        _listener.Start();
        _ = Task.Run(LoopAsync);
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    async Task LoopAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch { return; }
            try { Answer(ctx); }
            catch { try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch { } }
        }
    }

    void Answer(HttpListenerContext ctx)
    {
        if (ctx.Request.Url!.AbsolutePath != "/templates")
        {
            ctx.Response.StatusCode = 404;
            ctx.Response.Close();
            return;
        }
        var templates = Directory.EnumerateFiles(_folder, "*.json", SearchOption.AllDirectories).Select(file =>
        {
            var json = File.ReadAllText(file);
            var workflow = JsonNode.Parse(json);
            var dir = Path.GetDirectoryName(file)!;
            return new Dictionary<string, string?>
            {
                ["id"] = Path.GetFileNameWithoutExtension(file),
                ["name"] = workflow?["Name"]?.ToString(),
                ["description"] = workflow?["Description"]?.ToString(),
                ["category"] = Path.GetRelativePath(_folder, dir) == "." ? "" : Path.GetFileName(dir),
                ["json"] = json,
            };
        }).ToList();
        var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { templates }));
        ctx.Response.ContentType = "application/json";
        ctx.Response.ContentLength64 = body.LongLength;
        ctx.Response.OutputStream.Write(body);
        ctx.Response.Close();
    }

    public void Dispose()
    {
        try { _listener.Stop(); _listener.Close(); } catch { }
    }
}

// STAND-IN for CYBEVO's update feed (Services/UpdateService.cs reads AppSettings.UpdateFeedUrl).
// A small HTTP server on 127.0.0.1 that serves one package file it is given:
//   GET /feed.json        -> { "version", "url", "size", "sha256" }, computed from the file on each request
//   GET /package/<name>   -> the file's bytes
// The tests start it in-process; `dotnet run --project stubs/UpdateFeed -- <file> <version>` serves a try.
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace CYBEVO.Stubs;

public sealed class UpdateFeedServer : IDisposable
{
    readonly HttpListener _listener = new();
    readonly string _file;
    readonly string _version;

    /// <summary>How many requests the server answered (a test checks that a blank feed address sends none).</summary>
    public int Requests;

    public int Port { get; }
    public string FeedUrl => $"http://127.0.0.1:{Port}/feed.json";
    string PackagePath => "/package/" + Uri.EscapeDataString(Path.GetFileName(_file));

    public UpdateFeedServer(string file, string version, int port = 0)
    {
        _file = Path.GetFullPath(file);
        _version = version;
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
            Interlocked.Increment(ref Requests);
            try { Answer(ctx); }
            catch { try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch { } }
        }
    }

    void Answer(HttpListenerContext ctx)
    {
        var path = ctx.Request.Url!.AbsolutePath;
        byte[] body;
        if (path == "/feed.json")
        {
            var bytes = File.ReadAllBytes(_file);
            body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["version"] = _version,
                ["url"] = $"http://127.0.0.1:{Port}{PackagePath}",
                ["size"] = bytes.LongLength,
                ["sha256"] = Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant(),
            }));
            ctx.Response.ContentType = "application/json";
        }
        else if (path == PackagePath)
        {
            body = File.ReadAllBytes(_file);
            ctx.Response.ContentType = "application/octet-stream";
        }
        else
        {
            ctx.Response.StatusCode = 404;
            ctx.Response.Close();
            return;
        }
        ctx.Response.ContentLength64 = body.LongLength;
        ctx.Response.OutputStream.Write(body);
        ctx.Response.Close();
    }

    public void Dispose()
    {
        try { _listener.Stop(); _listener.Close(); } catch { }
    }
}

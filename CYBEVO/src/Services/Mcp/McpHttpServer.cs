using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Services.Mcp;

/// <summary>
/// The MCP endpoint: one POST per request, JSON-RPC in, JSON out. No session state and no server
/// push, so nothing here needs to remember a client between two requests.
/// </summary>
public static class McpHttpServer
{
    /// <summary>
    /// The path the client sends to. Fixed, and named after the protocol rather than the app: a
    /// client configured to point at it should not stop working because this software was renamed.
    /// </summary>
    public const string Endpoint = "/mcp";

    public static string Url => $"http://localhost:{AppSettings.Current.McpPort}{Endpoint}";

    private const int MaxBodyBytes = 16 * 1024 * 1024;

    private static HttpListener? _listener;
    private static readonly object _gate = new();

    /// <summary>
    /// Why the server is not up — the port in use, above all.
    /// </summary>
    public static string? Problem { get; private set; }

    public static bool IsRunning => _listener?.IsListening ?? false;

    public static event Action? StateChanged;

    /// <summary>
    /// Brings the server in line with the settings: stops it, and starts it again if it is
    /// enabled. Called at startup and whenever those settings are saved.
    /// </summary>
    public static void Apply()
    {
        lock (_gate)
        {
            // Always stops first, so a port change or disabling takes effect; Problem is reset so
            // an old error does not outlive a good start.
            StopLocked();
            Problem = null;

            var settings = AppSettings.Current;

            if (settings.McpServerEnabled)
            {
                var listener = new HttpListener();
                try
                {
                    // Read the key before listening, or a request arriving in between is
                    // answered against a file that is not there yet.
                    McpToken.Get();
                    // Only the localhost prefix is bound; the loopback check in ServeAsync still
                    // refuses anything that arrives otherwise.
                    listener.Prefixes.Add($"http://localhost:{settings.McpPort}/");
                    listener.Start();
                    _listener = listener;
                    // The loop is handed this listener, not the field, so after a restart the old
                    // loop sees its own listener closed and ends.
                    _ = Task.Run(() => AcceptLoopAsync(listener));
                    App.Logger?.Log(LogLevel.Info, "MCP", "Server started", Url);
                }
                catch (Exception ex)
                {
                    listener.Close();
                    // 32/183: the port is already bound, by CYBEVO started twice or anything
                    // else. Worth its own words, because that is the one somebody can fix.
                    var inUse = ex is HttpListenerException { ErrorCode: 32 or 183 };
                    Problem = inUse
                        ? $"Port {settings.McpPort} is used by another program."
                        : ex.Message;
                    App.Logger?.Log(LogLevel.Warning, "MCP", "Server could not start", Url + ": " + ex.Message);
                }
            }
        }

        // Raised outside the lock so handlers may read IsRunning or Problem, or call Apply again,
        // without deadlocking.
        StateChanged?.Invoke();
    }

    private static void StopLocked()
    {
        if (_listener is null) return;

        try { _listener.Close(); }
        catch (Exception) { }

        _listener = null;
        App.Logger?.Log(LogLevel.Info, "MCP", "Server stopped", "");
    }

    private static async Task AcceptLoopAsync(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (!listener.IsListening)
            {
                return; // the listener was stopped — this is how the loop ends
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Warning, "MCP", "Accept failed", ex.Message);
                continue;
            }

            // Each request runs on its own so one slow tool call does not hold up the next accept.
            _ = Task.Run(() => ServeAsync(context));
        }
    }

    private static async Task ServeAsync(HttpListenerContext context)
    {
        var request = context.Request;
        var response = context.Response;

        try
        {
            // Refused for any caller not on this machine: an approval here would install
            // programs and move a factory's state, and there is no reason for any of it
            // to be reachable from anywhere but this machine.
            if (!IPAddress.IsLoopback(request.RemoteEndPoint.Address))
            {
                await RespondAsync(response, 403, null);
                return;
            }

            if (!request.Url!.AbsolutePath.TrimEnd('/')
                    .Equals(Endpoint, StringComparison.OrdinalIgnoreCase))
            {
                await RespondAsync(response, 404, null);
                return;
            }

            // Authorization is checked before the method, so an unauthenticated caller gets 401
            // and learns nothing about allowed methods.
            if (!IsAuthorized(request.Headers["Authorization"]))
            {
                response.AddHeader("WWW-Authenticate", "Bearer");
                await RespondAsync(response, 401,
                    McpServer.Error(null, -32001,
                        "Missing or wrong key. Copy the setup again from CYBEVO → Settings → AI agents."));
                return;
            }

            if (request.HttpMethod != "POST")
            {
                // No server-push stream, so there is no GET to offer.
                response.AddHeader("Allow", "POST");
                await RespondAsync(response, 405, null);
                return;
            }

            JToken? message;
            try { message = await ReadBodyAsync(request); }
            catch (Exception ex)
            {
                await RespondAsync(response, 400,
                    McpServer.Error(null, -32700, "Parse error: " + ex.Message));
                return;
            }

            JToken? reply;

            if (message is JArray batch)
            {
                var replies = new JArray();
                // Items that are not objects are skipped silently rather than failing the whole
                // batch; calls run one after another, in order.
                foreach (var item in batch)
                {
                    if (item is JObject call)
                    {
                        var answer = await McpServer.HandleAsync(call, CancellationToken.None);
                        if (answer is not null) replies.Add(answer);
                    }
                }

                // A batch made of nothing but notifications is answered with 202, same as one.
                reply = replies.Count > 0 ? replies : null;
            }
            else if (message is JObject call)
            {
                reply = await McpServer.HandleAsync(call, CancellationToken.None);
            }
            else
            {
                await RespondAsync(response, 400,
                    McpServer.Error(null, -32600, "Invalid request"));
                return;
            }

            // A notification is acknowledged and that is all — no body at all.
            await RespondAsync(response, reply is null ? 202 : 200, reply);
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Warning, "MCP", "Request failed", ex.ToString());
            // Abort drops the connection, since the response may already be half written and no
            // clean status can be sent.
            try { response.Abort(); }
            catch (Exception) { }
        }
    }

    // Comparison in constant time — the check costs nothing and is already good
    // practice on an authentication token.
    private static bool IsAuthorized(string? header)
    {
        if (header is null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            return false;

        var presented = Encoding.UTF8.GetBytes(header["Bearer ".Length..].Trim());
        var expected = Encoding.UTF8.GetBytes(McpToken.Get());
        // FixedTimeEquals returns false at once for different lengths, so only the token's length,
        // not its content, can be learned from timing.
        return System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(presented, expected);
    }

    private static async Task<JToken> ReadBodyAsync(HttpListenerRequest request)
    {
        // Only a declared length is checked; a chunked body with no Content-Length is read to the
        // end regardless.
        if (request.ContentLength64 > MaxBodyBytes)
            throw new InvalidDataException("Request too large.");

        using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
        return JToken.Parse(await reader.ReadToEndAsync());
    }

    private static async Task RespondAsync(HttpListenerResponse response, int status, JToken? body)
    {
        response.StatusCode = status;

        if (body is not null)
        {
            var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            await response.OutputStream.WriteAsync(bytes);
        }

        response.Close();
    }
}

/*
 * Wraps each request sent through a connector's HttpClient: the connector record is reloaded by ID
 * on every send, its credentials are written into headers, and for OAuth2 a token that is missing
 * or within 30 seconds of expiry is refreshed first. A 401 reply to an OAuth2 request triggers one
 * forced refresh and a single retry on a cloned request. Refreshes are serialized per connector ID
 * through a static semaphore table shared by all handler instances, so waiting callers can reuse a
 * token another caller just obtained.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Headers;
using System.Text;

namespace CYBEVO.Services;

/// <summary>Applies stored credentials to requests and transparently refreshes OAuth tokens (thread-safe).</summary>
public sealed class ConnectorAuthHandler : DelegatingHandler
{
    private readonly int _id;
    private readonly IConnectorRepository _repo;
    private readonly IOAuthEngine _engine;
    /// <summary>
    /// One semaphore per connector ID, shared across handler instances and never removed; it gates
    /// only the refresh path, not ordinary sends.
    /// </summary>
    private static readonly ConcurrentDictionary<int, SemaphoreSlim> Locks = new();
    /// <summary>
    /// A token with 20 seconds left fails this margin and is refreshed before sending rather than
    /// risking expiry in flight.
    /// </summary>
    private static readonly TimeSpan ExpiryMargin = TimeSpan.FromSeconds(30);

    public ConnectorAuthHandler(int id, IConnectorRepository repo, IOAuthEngine engine, HttpMessageHandler inner)
        : base(inner)
    {
        _id = id;
        _repo = repo;
        _engine = engine;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage req, CancellationToken ct)
    {
        // Read on every send rather than cached, so credentials changed elsewhere apply to the
        // next request.
        var c = (await _repo.GetByIdAsync(_id))
                ?? throw new InvalidOperationException($"Connector #{_id} not found.");
        if (c.AuthType == AuthType.OAuth2)
            c = await EnsureTokenAsync(c, force: false, ct);

        ApplyAuth(c, req);
        var resp = await base.SendAsync(req, ct);

        // Only one retry is made; the second response is returned as is, even if it is also 401.
        if (c.AuthType == AuthType.OAuth2 && resp.StatusCode == HttpStatusCode.Unauthorized)
        {
            resp.Dispose();
            c = await EnsureTokenAsync(c, force: true, ct);
            var retry = await CloneAsync(req);
            ApplyAuth(c, retry);
            return await base.SendAsync(retry, ct);
        }

        return resp;
    }

    public static void ApplyAuth(ConnectorEntity c, HttpRequestMessage req)
    {
        switch (c.AuthType)
        {
            case AuthType.ApiKey:
                if (!string.IsNullOrWhiteSpace(c.ApiKey))
                {
                    var header = string.IsNullOrWhiteSpace(c.ApiKeyHeader) ? "Authorization" : c.ApiKeyHeader.Trim();
                    var value = c.ApiKey.Trim();
                    // Example: header Authorization, key "abc123", TokenType "Bearer" sends
                    // "Bearer abc123"; a key already containing a space is sent unchanged, and
                    // custom headers such as X-Api-Key never get a prefix.
                    if (header.Equals("Authorization", StringComparison.OrdinalIgnoreCase)
                        && !value.Contains(' ') && !string.IsNullOrWhiteSpace(c.TokenType))
                        value = c.TokenType!.Trim() + " " + value;
                    // Removing first makes the value replace any existing one instead of adding a
                    // second; the unvalidated add accepts values the typed parser would reject.
                    req.Headers.Remove(header);
                    req.Headers.TryAddWithoutValidation(header, value);
                }
                break;
            case AuthType.Basic:
                if (!string.IsNullOrEmpty(c.Username))
                {
                    // A null password interpolates as empty, so user "u" with no password encodes
                    // "u:".
                    var raw = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{c.Username}:{c.Password}"));
                    req.Headers.Authorization = new AuthenticationHeaderValue("Basic", raw);
                }
                break;
            case AuthType.OAuth2:
                if (!string.IsNullOrEmpty(c.AccessToken))
                    req.Headers.Authorization = new AuthenticationHeaderValue(
                        string.IsNullOrWhiteSpace(c.TokenType) ? "Bearer" : c.TokenType, c.AccessToken);
                break;
        }
    }

    private async Task<ConnectorEntity> EnsureTokenAsync(ConnectorEntity c, bool force, CancellationToken ct)
    {
        // Fast path without the lock; a forced refresh always continues past it.
        if (!force && c.HasValidToken(ExpiryMargin)) return c;
        var sem = Locks.GetOrAdd(_id, _ => new SemaphoreSlim(1, 1));
        await sem.WaitAsync(ct);
        try
        {
            // Re-read inside the lock so a waiter can pick up a token stored by the caller ahead
            // of it; if the record is gone, the passed-in copy is used.
            var fresh = await _repo.GetByIdAsync(_id) ?? c;
            if (!force && fresh.HasValidToken(ExpiryMargin)) return fresh; // refreshed by another caller
            var result = await _engine.RefreshAsync(fresh, _repo, ct);
            // The exception propagates out of SendAsync, so the caller sees the failed refresh
            // instead of an unauthenticated request.
            if (!result.Ok)
                throw new HttpRequestException($"OAuth refresh failed for '{fresh.Name}': {result.Message}");
            return fresh;
        }
        finally { sem.Release(); }
    }

    /// <summary>HttpRequestMessage instances cannot be re-sent; clone one for the 401 retry.</summary>
    private static async Task<HttpRequestMessage> CloneAsync(HttpRequestMessage req)
    {
        var clone = new HttpRequestMessage(req.Method, req.RequestUri) { Version = req.Version };
        foreach (var h in req.Headers) clone.Headers.TryAddWithoutValidation(h.Key, h.Value);
        if (req.Content != null)
        {
            // The body is buffered into memory so the clone gets its own readable stream; content
            // headers such as Content-Type sit on the content, not the request, and are copied
            // separately.
            var ms = new MemoryStream();
            await req.Content.CopyToAsync(ms);
            ms.Position = 0;
            clone.Content = new StreamContent(ms);
            foreach (var h in req.Content.Headers) clone.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
        }
        return clone;
    }
}

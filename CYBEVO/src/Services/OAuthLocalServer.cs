using System.Net;
using System.Text;

namespace CYBEVO.Services;

/// <summary>
/// Receives the browser's redirect after an OAuth2 sign-in on the connector's loopback redirect URI
/// (Authorization Code flow), so the code can be exchanged for tokens.
/// </summary>
public static class OAuthLocalServer
{
    /// <summary>What the redirect carried: the code, or the reason there is none.</summary>
    public sealed record Redirect(string? Code, string? Error);

    /// <summary>
    /// Listens on <paramref name="redirectUri"/> from the moment of the call until a request carrying a
    /// <c>state</c> arrives or <paramref name="timeout"/> passes. Requests without a state (a favicon)
    /// get 404 and the wait goes on. Throws OperationCanceledException when <paramref name="ct"/> is
    /// cancelled.
    /// </summary>
    public static Task<Redirect> WaitForRedirectAsync(string redirectUri, string state, TimeSpan timeout, CancellationToken ct)
    {
        // The whole host and port, so a redirect path with or without a trailing slash is caught.
        var listener = new HttpListener();
        listener.Prefixes.Add(new Uri(redirectUri, UriKind.Absolute).GetLeftPart(UriPartial.Authority) + "/");
        // Started here, before the caller opens the browser, so no redirect can come too early.
        listener.Start();
        return ServeAsync(listener, state, timeout, ct);
    }

    private static async Task<Redirect> ServeAsync(HttpListener listener, string state, TimeSpan timeout, CancellationToken ct)
    {
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        cts.CancelAfter(timeout);
        // Closing the listener ends a pending GetContextAsync.
        using var stop = cts.Token.Register(() => { try { listener.Close(); } catch { } });
        try
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (cts.IsCancellationRequested)
                {
                    ct.ThrowIfCancellationRequested();
                    return new Redirect(null, $"No sign-in arrived within {timeout.TotalMinutes:0.#} min.");
                }
                var query = context.Request.QueryString;
                var got = query["state"];
                if (got is null)
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }
                Redirect result = got != state
                    ? new Redirect(null, "The sign-in answer does not belong to this login (state mismatch).")
                    : query["code"] is { Length: > 0 } code
                        ? new Redirect(code, null)
                        : new Redirect(null, query["error"] ?? "The sign-in answer carries no code.");
                await AnswerAsync(context.Response, result.Code is not null);
                return result;
            }
        }
        finally
        {
            try { listener.Close(); } catch { }
        }
    }

    private static async Task AnswerAsync(HttpListenerResponse response, bool ok)
    {
        try
        {
            var text = ok
                ? "Sign-in complete. You can close this tab and return to CYBEVO."
                : "Sign-in did not complete. You can close this tab and return to CYBEVO.";
            var body = Encoding.UTF8.GetBytes($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>CYBEVO</title></head><body><p>{text}</p></body></html>");
            response.StatusCode = 200;
            response.ContentType = "text/html; charset=utf-8";
            response.ContentLength64 = body.Length;
            await response.OutputStream.WriteAsync(body);
            response.Close();
        }
        catch (Exception) { }
    }
}

/*
 * Runs the OAuth2 Authorization Code flow with PKCE, plus refresh and client-credentials token
 * requests. BuildAuthUrl creates the verifier, and the caller passes it back to ExchangeCodeAsync
 * with the returned code. Both exchange and refresh go through RequestTokenAsync. On success it
 * writes the new tokens onto the connector and saves it through the repository. Failures come back
 * as OAuthResult messages instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CYBEVO.Services;

/// <summary>
/// Outcome of a single OAuth2 operation. An explicit value rather than a
/// silent <c>false</c>, so the caller can tell the user *why* it failed —
/// "no refresh token", "HTTP 400 invalid_grant", "cancelled" are three
/// very different problems.
/// </summary>
public sealed record OAuthResult(bool Ok, string Message)
{
    public static OAuthResult Success(string msg = "OK") => new(true, msg);
    public static OAuthResult Fail(string msg) => new(false, msg);
}

public sealed class OAuthEngine : IOAuthEngine
{
    /// <summary>
    /// One client is shared by every token request, and its 30 s timeout is the only limit besides
    /// the caller's token.
    /// </summary>
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };

    /// <summary>Build the URL to open in the system browser (Authorization Code + PKCE).</summary>
    public string BuildAuthUrl(ConnectorEntity c, string state, out string pkceVerifier)
    {
        // 32 random bytes give a 43-character verifier: 44 base64 characters minus one '=' pad.
        // The challenge is the base64url SHA-256 of that text, also 43 characters.
        pkceVerifier = Base64Url(RandomNumberGenerator.GetBytes(32));
        string challenge = Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(pkceVerifier)));

        var sb = new StringBuilder(c.AuthEndpoint);
        // Keeps any query the endpoint already has: an address ending "?tenant=x" gets '&', and a
        // bare path gets '?'.
        sb.Append(c.AuthEndpoint.Contains('?') ? '&' : '?');
        sb.Append("response_type=code");
        sb.Append("&client_id=").Append(Uri.EscapeDataString(c.ClientId));
        sb.Append("&redirect_uri=").Append(Uri.EscapeDataString(c.RedirectUri));
        // Scopes are joined with spaces and then escaped, so "openid email" is sent as
        // openid%20email. With no scopes, the parameter is left out.
        string scopes = string.Join(' ', c.GetScopes());
        if (scopes.Length > 0) sb.Append("&scope=").Append(Uri.EscapeDataString(scopes));
        sb.Append("&state=").Append(state);
        sb.Append("&code_challenge=").Append(challenge);
        sb.Append("&code_challenge_method=S256");

        // Google-specific nicety: without these it only issues a refresh token
        // the *first* time a given account authorises the client.
        if (c.AuthEndpoint.Contains("google", StringComparison.OrdinalIgnoreCase))
            sb.Append("&access_type=offline&prompt=consent");

        return sb.ToString();
    }

    public Task<OAuthResult> ExchangeCodeAsync(ConnectorEntity c, string code, string pkce,
                                               IConnectorRepository repo, CancellationToken ct)
    {
        // The verifier must be the one BuildAuthUrl produced alongside this code, or the server
        // rejects the exchange.
        var form = new Dictionary<string, string>
        {
            ["grant_type"]    = "authorization_code",
            ["code"]          = code,
            ["redirect_uri"]  = c.RedirectUri ?? "",
            ["client_id"]     = c.ClientId ?? "",
            ["code_verifier"] = pkce
        };
        // A client without a secret sends no client_secret field at all.
        if (!string.IsNullOrEmpty(c.ClientSecret)) form["client_secret"] = c.ClientSecret!;
        return RequestTokenAsync(c, form, repo, "Login", ct);
    }

    public Task<OAuthResult> RefreshAsync(ConnectorEntity c, IConnectorRepository repo, CancellationToken ct)
    {
        if (string.IsNullOrWhiteSpace(c.TokenEndpoint))
            return Task.FromResult(OAuthResult.Fail("Token endpoint is empty."));

        Dictionary<string, string> form;
        // Client credentials has no refresh token. Refreshing means asking for a new token with
        // the client's own ID and secret, so both are checked before any network call.
        if (c.OAuthFlow == OAuth2Flow.ClientCredentials)
        {
            if (string.IsNullOrWhiteSpace(c.ClientId) || string.IsNullOrEmpty(c.ClientSecret))
                return Task.FromResult(OAuthResult.Fail(
                    "Client ID and client secret are required for the client-credentials flow."));
            form = new Dictionary<string, string>
            {
                ["grant_type"]    = "client_credentials",
                ["client_id"]     = c.ClientId,
                ["client_secret"] = c.ClientSecret
            };
            string sc = string.Join(' ', c.GetScopes());
            if (sc.Length > 0) form["scope"] = sc;
        }
        else
        {
            // Every other flow needs the refresh token stored by an earlier browser sign-in.
            if (string.IsNullOrWhiteSpace(c.RefreshToken))
                return Task.FromResult(OAuthResult.Fail(
                    "No refresh token stored. Sign in with the browser first."));
            form = new Dictionary<string, string>
            {
                ["grant_type"]    = "refresh_token",
                ["refresh_token"] = c.RefreshToken,
                ["client_id"]     = c.ClientId ?? ""
            };
            if (!string.IsNullOrEmpty(c.ClientSecret)) form["client_secret"] = c.ClientSecret!;
            string sc = string.Join(' ', c.GetScopes());
            if (sc.Length > 0) form["scope"] = sc;
        }
        return RequestTokenAsync(c, form, repo, "Refresh", ct);
    }

    private static async Task<OAuthResult> RequestTokenAsync(ConnectorEntity c, Dictionary<string, string> form,
                                                             IConnectorRepository repo, string op, CancellationToken ct)
    {
        try
        {
            using var content = new FormUrlEncodedContent(form);
            using var resp = await Http.PostAsync(c.TokenEndpoint, content, ct);
            string body = await resp.Content.ReadAsStringAsync(ct);

            OAuthTokenPayload? tok = null;
            // A non-JSON body, such as an HTML error page, leaves tok null instead of throwing.
            // The status check below then reports the HTTP status.
            try { tok = JsonSerializer.Deserialize(body, CybevoJsonContext.Default.OAuthTokenPayload); }
            catch { /* non-JSON body — reported below */ }

            if (!resp.IsSuccessStatusCode || tok == null || string.IsNullOrEmpty(tok.access_token))
            {
                // Reasons are tried in order: error_description, then error, then the status line.
                // For example, a 400 with error "invalid_grant" and no description reports
                // invalid_grant.
                string reason = tok?.error_description ?? tok?.error
                              ?? $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
                App.Logger?.Log(LogLevel.Warning, "Connectors", $"{op} failed for '{c.Name}'", body);
                return OAuthResult.Fail(reason);
            }

            // The entity is changed in place before saving. If UpdateAsync throws, the caller's
            // object still holds the new tokens while a failure is returned.
            c.AccessToken  = tok.access_token;
            // A refresh response without a new refresh token keeps the stored one.
            if (!string.IsNullOrEmpty(tok.refresh_token)) c.RefreshToken = tok.refresh_token;
            c.TokenType    = string.IsNullOrWhiteSpace(tok.token_type) ? "Bearer" : tok.token_type;
            // At least 30 s, so a missing or zero lifetime does not count as expired at once.
            c.TokenExpiry  = DateTime.UtcNow.AddSeconds(Math.Max(30, tok.expires_in));
            // The verifier belongs to a single exchange, so it is cleared once tokens are issued.
            c.PkceVerifier = null;
            await repo.UpdateAsync(c);
            return OAuthResult.Success();
        }
        catch (OperationCanceledException)
        {
            // HttpClient's timeout also surfaces as a cancellation, so a 30 s stall reports
            // Cancelled too.
            return OAuthResult.Fail("Cancelled.");
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Error, "Connectors", $"{op} failed for '{c.Name}'", ex.ToString());
            return OAuthResult.Fail(ex.Message);
        }
    }

    /// <summary>
    /// URL-safe base64 without padding: '+' becomes '-', '/' becomes '_', and trailing '=' is
    /// dropped.
    /// </summary>
    private static string Base64Url(byte[] b) =>
        Convert.ToBase64String(b).Replace('+', '-').Replace('/', '_').TrimEnd('=');
}

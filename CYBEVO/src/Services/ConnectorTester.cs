/*
 * Checks whether a connector's address is reachable and, where credentials apply, whether they are
 * accepted. TestAsync parses the base URL and lets Classify choose a protocol and port. It then
 * runs one probe under a shared 20-second deadline: MailKit for SMTP and IMAP, FluentFTP for FTP,
 * SSH.NET for SFTP, and HTTP for everything else. Each probe either returns a result or throws,
 * and TestAsync turns exceptions into failure messages labelled with the target. No state is kept
 * between calls.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FluentFTP;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Smtp;
using MailKit.Security;

namespace CYBEVO.Services;

/// <summary>
/// "Can we reach this and get in?" — one probe per connector type.
/// </summary>
/// <remarks>
/// The type is read off the address itself: its scheme, or failing that its
/// host name. Mail opens its own session with <c>MailKit</c> so it can actually
/// sign in; ftp and sftp likewise. Everything else goes out as an HTTP
/// <c>HEAD</c> (or <c>GET</c>) and reports whatever status comes back.
/// </remarks>
public static class ConnectorTester
{
    /// <summary>
    /// Covers the whole probe (connect, sign-in and disconnect) rather than each step. The HTTP
    /// client's own timeout is switched off, so this deadline alone applies there too.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

    public static async Task<ConnectorTestResult> TestAsync(ConnectorEntity c, CancellationToken ct)
    {
        // Trimming lets a pasted address with stray spaces still parse. A null, blank or relative
        // URL stops here before any network call.
        if (!Uri.TryCreate(c.BaseUrl?.Trim(), UriKind.Absolute, out var url))
            return new ConnectorTestResult(false, "Base URL is not a valid address.");

        var (kind, port) = Classify(url);

        // The linked source fires on either the caller's token or the deadline. The catch filter
        // below tells them apart by checking only the caller's token.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        cts.CancelAfter(Timeout);
        var sw = Stopwatch.StartNew();
        try
        {
            var r = kind switch
            {
                "smtp" => await SmtpAsync(c, url.Host, port, cts.Token),
                "imap" => await ImapAsync(c, url.Host, port, cts.Token),
                "ftp" => await FtpAsync(c, url.Host, port, cts.Token),
                "sftp" => await SftpAsync(c, url.Host, port, cts.Token),
                _ => await HttpAsync(c, url, cts.Token)
            };
            // Elapsed time is added only when a probe returns normally, which includes an HTTP
            // reply with a failing status. Exception paths report no duration.
            return r with { Message = $"{r.Message} ({sw.ElapsedMilliseconds} ms)" };
        }
        catch (AuthenticationException ex)
        {
            // The third argument marks the failure as a credentials problem rather than a
            // reachability one. HttpAsync sets the same flag for 401 and 403.
            return new ConnectorTestResult(false, $"{Label(kind, url.Host, port)} → sign-in rejected: {ex.Message}", true);
        }
        catch (Renci.SshNet.Common.SshAuthenticationException ex)
        {
            return new ConnectorTestResult(false, $"{Label(kind, url.Host, port)} → sign-in rejected: {ex.Message}", true);
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            // Only the deadline reaches here. If the caller cancelled, the filter is false and the
            // exception falls to the general handler below.
            return new ConnectorTestResult(false,
                $"{Label(kind, url.Host, port)} → no answer within {Timeout.TotalSeconds:0} s.");
        }
        catch (Exception ex)
        {
            // GetBaseException unwraps nested exceptions so that the innermost cause, such as a
            // socket or DNS error, is what gets reported.
            return new ConnectorTestResult(false, $"{Label(kind, url.Host, port)} → {ex.GetBaseException().Message}");
        }
    }

    /// <summary>
    /// The protocol an address speaks, and where it answers if it did not say.
    /// </summary>
    private static (string Kind, int Port) Classify(Uri url)
    {
        var scheme = url.Scheme.ToLowerInvariant();
        var host = url.Host.ToLowerInvariant();

        // 0 means the address named no port, and the port switch below then uses the protocol
        // default.
        var given = url.IsDefaultPort ? 0 : url.Port;

        // Any scheme not listed, http and https included, reaches the host checks. Because &&
        // binds tighter than ||, any smtp. host counts as SMTP. A mail. host counts only with an
        // explicit port of 25, 465 or 587; without one it ends as http.
        string kind = scheme switch
        {
            "smtp" or "smtps" => "smtp",
            "imap" or "imaps" => "imap",
            "ftps" or "ftp" => "ftp",
            "sftp" => "sftp",

            // no protocol scheme given: recognise the server by its host name
            _ when host.StartsWith("smtp.") ||
                   host.StartsWith("mail.") && given is 25 or 465 or 587 => "smtp",
            _ when host.StartsWith("imap.") => "imap",
            _ when host.StartsWith("ftp.") => "ftp",
            _ when host.StartsWith("sftp.") => "sftp",
            _ => "http"
        };

        // For http, the Uri's own default applies (80 or 443). ftp and ftps both default to 21
        // because the FTP client negotiates encryption itself.
        int port = given > 0 ? given : kind switch
        {
            "smtp" => scheme == "smtps" ? 465 : 587,
            "imap" => 993,
            "ftp" => 21,
            "sftp" => 22,
            _ => url.Port
        };

        return (kind, port);
    }

    /// <summary>What the test line names the target — never the secret.</summary>
    private static string Label(string kind, string host, int port) =>
        kind == "http" ? host : $"{kind.ToUpperInvariant()} {host}:{port}";

    private static async Task<ConnectorTestResult> SmtpAsync(
        ConnectorEntity c, string host, int port, CancellationToken ct)
    {
        using var smtp = new SmtpClient();
        // SecureSocketOptions.Auto makes MailKit use implicit TLS on well-known TLS ports such as
        // 465 and 993, and STARTTLS elsewhere when the server offers it.
        await smtp.ConnectAsync(host, port, SecureSocketOptions.Auto, ct);
        // A rejected sign-in throws out of this call, so the disconnect is skipped and TestAsync
        // reports the rejection. The using still closes the socket.
        var auth = await MailAuthAsync(c, smtp, ct);
        await smtp.DisconnectAsync(true, ct);
        return new ConnectorTestResult(true, $"SMTP {host}:{port} → {auth}");
    }

    private static async Task<ConnectorTestResult> ImapAsync(
        ConnectorEntity c, string host, int port, CancellationToken ct)
    {
        using var imap = new ImapClient();
        await imap.ConnectAsync(host, port, SecureSocketOptions.Auto, ct);
        var auth = await MailAuthAsync(c, imap, ct);
        await imap.DisconnectAsync(true, ct);
        return new ConnectorTestResult(true, $"IMAP {host}:{port} → {auth}");
    }

    /// <summary>
    /// Shared by SMTP and IMAP through their common MailService base. Basic needs a non-blank
    /// username, and a null password is sent as empty. OAuth2 needs both a username and an access
    /// token and uses the XOAUTH2 SASL mechanism. Any other case only proves the server answered.
    /// </summary>
    private static async Task<string> MailAuthAsync(ConnectorEntity c, MailService client, CancellationToken ct)
    {
        if (c.AuthType == AuthType.Basic && !string.IsNullOrWhiteSpace(c.Username))
        {
            await client.AuthenticateAsync(c.Username, c.Password ?? "", ct);
            return $"signed in as {c.Username}";
        }
        if (c.AuthType == AuthType.OAuth2 &&
            !string.IsNullOrEmpty(c.AccessToken) && !string.IsNullOrWhiteSpace(c.Username))
        {
            await client.AuthenticateAsync(new SaslMechanismOAuth2(c.Username, c.AccessToken), ct);
            return $"signed in as {c.Username} (OAuth2)";
        }
        return "connected, no credentials to check";
    }

    private static async Task<ConnectorTestResult> FtpAsync(
        ConnectorEntity c, string host, int port, CancellationToken ct)
    {
        // Only a null username falls back to "anonymous". FluentFTP signs in during Connect, so a
        // wrong password surfaces there. Auto encryption upgrades to TLS when the server supports
        // it.
        using var ftp = new AsyncFtpClient(host, new System.Net.NetworkCredential(c.Username ?? "anonymous", c.Password ?? ""), port,
            new FtpConfig { EncryptionMode = FtpEncryptionMode.Auto });
        await ftp.Connect(ct);
        // The wording depends only on the profile, so a blank or whitespace username reads as
        // anonymous.
        var who = string.IsNullOrWhiteSpace(c.Username) ? "connected anonymously" : $"signed in as {c.Username}";
        await ftp.Disconnect(ct);
        return new ConnectorTestResult(true, $"FTP {host}:{port} → {who}");
    }

    private static async Task<ConnectorTestResult> SftpAsync(
        ConnectorEntity c, string host, int port, CancellationToken ct)
    {
        using var sftp = new Renci.SshNet.SftpClient(host, port, c.Username ?? "", c.Password ?? "");
        // Every server has its own host key and none of it is in the profile —
        // there is nowhere to pin one — so no answer is kept and any is taken
        sftp.HostKeyReceived += (_, e) => e.CanTrust = true;
        // SSH.NET performs password authentication inside ConnectAsync. A rejection raises
        // SshAuthenticationException, which TestAsync catches.
        await sftp.ConnectAsync(ct);
        sftp.Disconnect();
        return new ConnectorTestResult(true, $"SFTP {host}:{port} → signed in as {c.Username}");
    }

    // ------------------------------------------------------------------ HTTP

    private static async Task<ConnectorTestResult> HttpAsync(ConnectorEntity c, Uri url, CancellationToken ct)
    {
        // A new client is made per probe. Its infinite timeout hands the limit to the token from
        // TestAsync.
        using var http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        http.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "CYBEVO");
        var (method, resp) = await ProbeAsync(c, http, url, ct);
        using (resp)
        {
            var code = (int)resp.StatusCode;
            var text = $"{method} {url} → {code} {resp.ReasonPhrase}";
            // Success follows IsSuccessStatusCode, which covers 200 to 299. A 401 or 403 also
            // flags the failure as a credentials problem.
            return new ConnectorTestResult(resp.IsSuccessStatusCode, text,
                AuthFailed: code is 401 or 403);
        }
    }

    /// <summary>
    /// HEAD first, GET when the server does not allow it.
    /// </summary>
    private static async Task<(string Method, HttpResponseMessage Response)> ProbeAsync(
        ConnectorEntity c, HttpClient http, Uri url, CancellationToken ct)
    {
        var head = new HttpRequestMessage(HttpMethod.Head, url);
        // Auth is applied to each message separately, since the fallback GET is a new request and
        // carries none of the HEAD's headers.
        ConnectorAuthHandler.ApplyAuth(c, head);
        var resp = await http.SendAsync(head, ct);
        // 405 and 501 are the usual replies from servers that refuse HEAD. The first response is
        // disposed before retrying so its connection is released.
        if ((int)resp.StatusCode is 405 or 501)
        {
            resp.Dispose();
            var get = new HttpRequestMessage(HttpMethod.Get, url);
            ConnectorAuthHandler.ApplyAuth(c, get);
            // ResponseHeadersRead returns once headers arrive, so the body is not downloaded.
            // HttpAsync disposes the response.
            return ("GET", await http.SendAsync(get, HttpCompletionOption.ResponseHeadersRead, ct));
        }
        return ("HEAD", resp);
    }
}

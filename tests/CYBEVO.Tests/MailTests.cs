using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Actions;
using CYBEVO.Services;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MimeKit;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CYBEVO.Tests;

/// <summary>Runs single steps as the designer's Test does, and starts the loopback servers the mail tests use.</summary>
internal static class MailSteps
{
    /// <summary>
    /// Locks the lazy engine, so that when test classes run in parallel the registrars and the
    /// engine are created only once.
    /// </summary>
    static readonly object Gate = new();
    static WorkflowEngine? _engine;

    static WorkflowEngine Engine
    {
        get
        {
            lock (Gate)
            {
                // The built-in triggers and actions are registered once, inside the lock, before
                // the single engine is created.
                if (_engine == null)
                {
                    WorkflowLoader.BuiltinTriggerRegistrar.Register();
                    WorkflowLoader.BuiltinActionRegistrar.Register();
                    _engine = new WorkflowEngine();
                }
                return _engine;
            }
        }
    }

    /// <summary>
    /// The step name is derived from the type; for example, "SMTP" gives "SMTPStep".
    /// </summary>
    internal static ActionJson Step(string type, JObject parameters) => new() { Type = type, Name = type + "Step", Parameters = parameters };

    internal static async Task<AgentResult> RunAsync(string type, JObject parameters)
    {
        // Runs the step inside a throwaway workflow named MailTests, with two null arguments and
        // an empty dictionary. Only the first value of the returned tuple is kept.
        var (result, _) = await Engine.TestActionAsync(new WorkflowDefinition { Name = "MailTests" }, Step(type, parameters),
            null, null, new Dictionary<string, JObject>());
        return result;
    }

    /// <summary>
    /// Composes the mail the SMTP step would send, for the designer preview, and returns it with
    /// any warnings instead of sending it.
    /// </summary>
    internal static Task<(Views.MailPreviewMail? Mail, List<string> Warnings)> PreviewAsync(JObject parameters) =>
        Engine.PreviewMailAsync(new WorkflowDefinition { Name = "MailTests" }, Step("SMTP", parameters), null, null, new Dictionary<string, JObject>());

    /// <summary>
    /// Actions report one row per item under Response.Results. Entry returns row i (the first by
    /// default), and Rows returns them all.
    /// </summary>
    internal static JObject Entry(AgentResult r, int i = 0) => (JObject)r.Response!["Results"]![i]!;
    internal static JArray Rows(AgentResult r) => (JArray)r.Response!["Results"]!;

    /// <summary>A fresh folder that other users (dovecot) may enter.</summary>
    internal static string Temp(string tag)
    {
        var dir = Directory.CreateTempSubdirectory("cybevo-mail-" + tag + "-").FullName;
        // 0b111_101_101 gives the owner full access and gives group and others read and execute,
        // so a server running as another user can enter the folder.
        File.SetUnixFileMode(dir, (UnixFileMode)0b111_101_101);
        return dir;
    }

    /// <summary>
    /// Walks up from the test binary's folder until it finds the directory holding CYBEVO.slnx, and
    /// resolves the relative path there. It throws if it reaches the root without finding one.
    /// </summary>
    internal static string RepoFile(string relative)
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "CYBEVO.slnx")))
                return Path.Combine(dir.FullName, relative);
        throw new FileNotFoundException("Repository root not found above " + AppContext.BaseDirectory);
    }

    /// <summary>
    /// Runs a tool to completion and returns its stdout followed by its stderr. On a non-zero exit
    /// code it fails the test with that text.
    /// </summary>
    internal static string Run(string file, params string[] args)
    {
        var psi = new ProcessStartInfo(file) { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in args) psi.ArgumentList.Add(a);
        using var p = Process.Start(psi)!;
        var output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
        p.WaitForExit();
        Assert.True(p.ExitCode == 0, file + ": " + output);
        return output;
    }

    /// <summary>
    /// Best-effort delete: IO and permission errors are swallowed, so cleanup never fails a test.
    /// </summary>
    internal static void Remove(string dir) { try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { } }

    /// <summary>
    /// Deterministic content: the same size and seed always give the same bytes, so uploads can be
    /// compared byte for byte.
    /// </summary>
    internal static byte[] Bytes(int size, int seed) { var b = new byte[size]; new Random(seed).NextBytes(b); return b; }

    // A 1x1 PNG.
    internal static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
}

/// <summary>A server process on a loopback port, stopped (with its children) on Dispose.</summary>
public sealed class LoopbackServer : IDisposable
{
    readonly Process _process;
    /// <summary>
    /// Collects the server's stdout and stderr lines for the startup error message. It is locked
    /// because both events fire on background threads.
    /// </summary>
    readonly StringBuilder _output = new();
    public int Port { get; }

    public LoopbackServer(int port, string file, params string[] args)
    {
        Port = port;
        var psi = new ProcessStartInfo(file) { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in args) psi.ArgumentList.Add(a);
        _process = Process.Start(psi)!;
        _process.OutputDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
        _process.ErrorDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
        // Tries a TCP connect to the port every 100 ms for up to 20 seconds, and returns as soon
        // as one connection succeeds.
        var until = DateTime.UtcNow.AddSeconds(20);
        while (true)
        {
            try
            {
                using var c = new TcpClient();
                c.Connect(IPAddress.Loopback, port);
                return;
            }
            catch (SocketException) when (DateTime.UtcNow < until && !_process.HasExited) { Thread.Sleep(100); }
            catch (SocketException)
            {
                // Gives up once the deadline has passed or the process has exited. It then kills
                // the process and throws with everything it printed.
                Dispose();
                lock (_output) throw new InvalidOperationException($"{file} did not listen on {port}: {_output}");
            }
        }
    }

    public void Dispose()
    {
        // Kills the whole process tree, so children of a forking server don't outlive it, then
        // waits up to five seconds. Errors are ignored because the process may already be gone.
        try { if (!_process.HasExited) _process.Kill(entireProcessTree: true); _process.WaitForExit(5000); } catch { }
        _process.Dispose();
    }
}

// ===================================================================== SMTP, Sent copy, preview

/// <summary>aiosmtpd writing into a Maildir, and two dovecot IMAP servers (with and without \Sent).</summary>
public sealed class SmtpServers : IDisposable
{
    /// <summary>
    /// The aiosmtpd Mailbox handler writes each received mail into this Maildir, and delivered
    /// files appear under its new subfolder.
    /// </summary>
    public readonly string Maildir;
    public readonly LoopbackServer Smtp, Imap, ImapPlain;
    readonly string _root;

    public SmtpServers()
    {
        var root = _root = MailSteps.Temp("smtp-srv");
        Maildir = Path.Combine(root, "maildir");
        var port = PythonServer.FreePort();
        Smtp = new LoopbackServer(port, "/usr/bin/python3", "-m", "aiosmtpd", "-n", "-l", $"127.0.0.1:{port}",
            "-c", "aiosmtpd.handlers.Mailbox", Maildir);
        // This server flags Sent with the \Sent special-use attribute and also has a plain
        // Gesendet folder, for the special-use and by-name tests.
        Imap = Dovecot(Path.Combine(root, "imap"),
            "  mailbox Sent {\n    special_use = \\Sent\n    auto = create\n  }\n  mailbox Gesendet {\n    auto = create\n  }\n");
        // This server has no special-use flag, only plain folder names, so the step has to find
        // the Sent folder by name.
        ImapPlain = Dovecot(Path.Combine(root, "imap-plain"),
            "  mailbox Sent {\n    auto = create\n  }\n  mailbox \"Gesendete Elemente\" {\n    auto = create\n  }\n");
    }

    /// <summary>
    /// Writes a throwaway dovecot config in dir and starts it. The config sets up plaintext IMAP on
    /// a free loopback port with imaps switched off, one test user from a passwd-file, and Maildir
    /// storage per user under dir/mail.
    /// </summary>
    static LoopbackServer Dovecot(string dir, string mailboxes)
    {
        Directory.CreateDirectory(dir);
        var mail = Path.Combine(dir, "mail");
        Directory.CreateDirectory(mail);
        // Everyone gets full access to the mail folder, because userdb makes dovecot store mail as
        // the dovecot user and not as the test runner.
        File.SetUnixFileMode(mail, (UnixFileMode)0b111_111_111);
        File.WriteAllText(Path.Combine(dir, "users"), "tester:{PLAIN}secret\n");
        var port = PythonServer.FreePort();
        var conf = Path.Combine(dir, "dovecot.conf");
        // The caller's mailbox blocks go inside the inbox namespace, and the namespace's closing
        // brace is added after them.
        File.WriteAllText(conf, $$"""
            protocols = imap
            listen = 127.0.0.1
            base_dir = {{dir}}/run
            state_dir = {{dir}}/state
            log_path = {{dir}}/dovecot.log
            ssl = no
            disable_plaintext_auth = no
            auth_mechanisms = plain login
            passdb {
              driver = passwd-file
              args = scheme=PLAIN username_format=%u {{dir}}/users
            }
            userdb {
              driver = static
              args = uid=dovecot gid=dovecot home={{mail}}/%u
            }
            first_valid_uid = 1
            mail_location = maildir:{{mail}}/%u
            service imap-login {
              inet_listener imap {
                port = {{port}}
              }
              inet_listener imaps {
                port = 0
              }
            }
            namespace inbox {
              inbox = yes

            """ + mailboxes + "}\n");
        // -F keeps dovecot in the foreground, so LoopbackServer owns the process and can kill it.
        return new LoopbackServer(port, "/usr/sbin/dovecot", "-F", "-c", conf);
    }

    /// <summary>The mail aiosmtpd received whose subject holds the marker.</summary>
    public MimeMessage Received(string marker)
    {
        // Polls 50 times at 100 ms, about five seconds in all, because the file may land in the
        // Maildir after the SMTP step has returned.
        for (var i = 0; i < 50; i++)
        {
            var dir = Path.Combine(Maildir, "new");
            if (Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir))
                {
                    var message = MimeMessage.Load(file);
                    if (message.Subject?.Contains(marker) == true) return message;
                }
            Thread.Sleep(100);
        }
        throw new FileNotFoundException("No mail with " + marker);
    }

    /// <summary>
    /// Unlike Received, this checks once without waiting, which suits asserting that nothing was
    /// delivered. It searches each whole raw file, not only the subject.
    /// </summary>
    public bool Delivered(string marker)
    {
        var dir = Path.Combine(Maildir, "new");
        return Directory.Exists(dir) && Directory.GetFiles(dir).Any(f => File.ReadAllText(f).Contains(marker));
    }

    public void Dispose()
    {
        Smtp.Dispose();
        Imap.Dispose();
        ImapPlain.Dispose();
        MailSteps.Remove(_root);
    }
}

public class SmtpMailTests : IClassFixture<SmtpServers>
{
    readonly SmtpServers _servers;
    public SmtpMailTests(SmtpServers servers) => _servers = servers;

    /// <summary>
    /// Base SMTP parameters aimed at the local aiosmtpd, with the marker in the subject. Keys in
    /// more are merged over them.
    /// </summary>
    JObject Mail(string marker, JObject? more = null)
    {
        var p = new JObject
        {
            ["From"] = "sender@example.org",
            ["FromName"] = "CYBEVO Test",
            ["To"] = "anna@example.org",
            ["Subject"] = "Test " + marker,
            ["Body"] = "Hello",
            ["SmtpServer"] = "127.0.0.1",
            ["SmtpPort"] = _servers.Smtp.Port,
            ["UseSsl"] = true,
            ["Timeout"] = 20
        };
        if (more != null) p.Merge(more);
        return p;
    }

    /// <summary>
    /// Parameters that turn on the Sent copy through the given dovecot. An empty SentFolder leaves
    /// the choice of folder to the step.
    /// </summary>
    JObject SentCopy(LoopbackServer imap, string folder = "") => new()
    {
        ["SaveInSent"] = true, ["ImapServer"] = "127.0.0.1", ["ImapPort"] = imap.Port,
        ["ImapUser"] = "tester", ["ImapPassword"] = "secret", ["SentFolder"] = folder
    };

    /// <summary>
    /// Writes an HTML body that refers to logo.png by a relative path, puts the picture beside it,
    /// and adds a small PDF. It returns the folder.
    /// </summary>
    static string Files(out string body, out string pdf)
    {
        var dir = MailSteps.Temp("smtp");
        File.WriteAllBytes(Path.Combine(dir, "logo.png"), MailSteps.Png);
        body = Path.Combine(dir, "body.html");
        File.WriteAllText(body, "<html><body><p>Guten Tag,</p><p>anbei die Rechnung.</p><img src=\"logo.png\"></body></html>");
        pdf = Path.Combine(dir, "invoice.pdf");
        File.WriteAllBytes(pdf, Encoding.ASCII.GetBytes("%PDF-1.4\n% test invoice\n"));
        return dir;
    }

    [Fact]
    public async Task Send_HtmlBodyWithPicture_Signature_RenamedAttachment()
    {
        Files(out var body, out var pdf);
        var marker = Guid.NewGuid().ToString("N");
        // The recipients mix commas and semicolons and include a duplicate that differs only in
        // case. The subject holds a CR LF, and Attachments uses path>name to rename the file.
        var r = await MailSteps.RunAsync("SMTP", Mail(marker, new JObject
        {
            ["To"] = "anna@example.org, bert@example.org; ANNA@example.org",
            ["Cc"] = "carl@example.org",
            ["Bcc"] = "dora@example.org",
            ["Subject"] = $"Rechnung {marker}\r\nMaerz",
            ["Body"] = body,
            ["Signatur"] = "Best regards\nCYBEVO",
            ["Attachments"] = pdf + ">Rechnung"
        }));

        Assert.Equal("Completed", r.Status.State);
        Assert.Equal("OK", (string?)MailSteps.Entry(r)["Status"]);
        Assert.Equal(1, (int)r.Response!["SuccessCount"]!);

        var m = _servers.Received(marker);
        // The aiosmtpd Mailbox handler records the envelope recipients in X-RcptTo. The Bcc
        // address must appear there but in no header.
        var envelope = m.Headers["X-RcptTo"].Split(',', StringSplitOptions.TrimEntries);
        Assert.Equal(new[] { "anna@example.org", "bert@example.org", "carl@example.org", "dora@example.org" },
            envelope.Select(a => a.ToLowerInvariant()).Order().ToArray());
        // The duplicate that differed only in case was dropped, leaving two To addresses.
        Assert.Equal(new[] { "anna@example.org", "bert@example.org" }, m.To.Mailboxes.Select(a => a.Address.ToLowerInvariant()).ToArray());
        Assert.Equal("carl@example.org", Assert.Single(m.Cc.Mailboxes).Address);
        Assert.Empty(m.Bcc);
        // The line break in the subject became a single space.
        Assert.Equal($"Rechnung {marker} Maerz", m.Subject);

        var html = m.HtmlBody!;
        // The relative img src was rewritten to a cid: reference, and the part with that
        // Content-ID must be the PNG.
        var cid = Regex.Match(html, "src=\"cid:([^\"]+)\"").Groups[1].Value;
        Assert.NotEmpty(cid);
        var picture = m.BodyParts.OfType<MimePart>().Single(p => p.ContentId == cid);
        Assert.Equal("image/png", picture.ContentType.MimeType);
        // The plain-text signature was appended to the HTML, with its newline turned into <br>.
        Assert.Matches(@"<br>\s*Best regards<br>CYBEVO", html);

        var attachment = Assert.Single(m.Attachments.OfType<MimePart>());
        // The rename keeps the source's extension: "Rechnung" becomes Rechnung.pdf.
        Assert.Equal("Rechnung.pdf", attachment.FileName);
        using var bytes = new MemoryStream();
        attachment.Content.DecodeTo(bytes);
        Assert.Equal(File.ReadAllBytes(pdf), bytes.ToArray());
    }

    [Fact]
    public async Task SentCopy_IsAppendedToTheSentFolder()
    {
        var marker = Guid.NewGuid().ToString("N");
        var r = await MailSteps.RunAsync("SMTP", Mail(marker, SentCopy(_servers.Imap)));

        Assert.Equal("Completed", r.Status.State);
        // With no folder given, the copy goes to the folder flagged \Sent.
        var saved = MailSteps.Entry(r)["SaveInSent"]!;
        Assert.Equal("Saved", (string?)saved["Status"]);
        Assert.Equal("Sent", (string?)saved["Folder"]);

        var id = _servers.Received(marker).MessageId;
        // Searching by Message-ID proves that exactly one copy was appended.
        Assert.Equal(1, await CountAsync(_servers.Imap, "Sent", id));
    }

    [Fact]
    public async Task SentFolder_ByName_WinsOverSpecialUse()
    {
        var marker = Guid.NewGuid().ToString("N");
        // A folder named in SentFolder is used even though another folder carries the \Sent flag.
        var r = await MailSteps.RunAsync("SMTP", Mail(marker, SentCopy(_servers.Imap, "Gesendet")));
        Assert.Equal("Saved", (string?)MailSteps.Entry(r)["SaveInSent"]!["Status"]);
        Assert.Equal("Gesendet", (string?)MailSteps.Entry(r)["SaveInSent"]!["Folder"]);
        Assert.Equal(1, await CountAsync(_servers.Imap, "Gesendet", _servers.Received(marker).MessageId));
    }

    [Fact]
    public async Task SentFolder_Unknown_IsAWarning_AndTheMailIsDelivered()
    {
        var marker = Guid.NewGuid().ToString("N");
        // A failed Sent copy only produces a warning: the step still completes, and the mail is
        // still delivered.
        var r = await MailSteps.RunAsync("SMTP", Mail(marker, SentCopy(_servers.Imap, "NoSuchFolder")));
        Assert.Equal("Completed", r.Status.State);
        Assert.Equal("Failed", (string?)MailSteps.Entry(r)["SaveInSent"]!["Status"]);
        Assert.Contains(r.Status.Warnings, w => w.Contains("not saved in the Sent folder") && w.Contains("NoSuchFolder"));
        Assert.True(_servers.Delivered(marker));
    }

    [Fact]
    public async Task SentFolder_WithoutSpecialUse_TakesTheFirstKnownName()
    {
        var marker = Guid.NewGuid().ToString("N");
        // Without a \Sent flag, the step chose Gesendete Elemente over the Sent folder that also
        // exists on this server.
        var r = await MailSteps.RunAsync("SMTP", Mail(marker, SentCopy(_servers.ImapPlain)));
        Assert.Equal("Saved", (string?)MailSteps.Entry(r)["SaveInSent"]!["Status"]);
        Assert.Equal("Gesendete Elemente", (string?)MailSteps.Entry(r)["SaveInSent"]!["Folder"]);
    }

    /// <summary>
    /// Counts the messages in the folder whose Message-ID header contains the id, over plaintext
    /// IMAP as the test user.
    /// </summary>
    static async Task<int> CountAsync(LoopbackServer imap, string folderName, string messageId)
    {
        using var client = new ImapClient();
        await client.ConnectAsync("127.0.0.1", imap.Port, MailKit.Security.SecureSocketOptions.None);
        await client.AuthenticateAsync("tester", "secret");
        var folder = await client.GetFolderAsync(folderName);
        await folder.OpenAsync(FolderAccess.ReadOnly);
        var hits = await folder.SearchAsync(SearchQuery.HeaderContains("Message-ID", messageId));
        await client.DisconnectAsync(true);
        return hits.Count;
    }

    [Fact]
    public async Task UnreachableServer_IsAnSmtpError()
    {
        var marker = Guid.NewGuid().ToString("N");
        var p = Mail(marker, SentCopy(_servers.Imap));
        // A free port with nothing listening makes the SMTP connection fail. The Sent copy is then
        // reported as NotSent, not attempted.
        p["SmtpPort"] = PythonServer.FreePort();
        var r = await MailSteps.RunAsync("SMTP", p);
        Assert.Equal("Failed", r.Status.State);
        Assert.Equal("Error", (string?)MailSteps.Entry(r)["Status"]);
        Assert.StartsWith("SMTP Error:", (string?)MailSteps.Entry(r)["Message"]);
        Assert.Equal("NotSent", (string?)MailSteps.Entry(r)["SaveInSent"]!["Status"]);
    }

    [Fact]
    public async Task Preview_UnknownWait_Fails_AndNoDesktop_Fails_NothingDelivered()
    {
        var marker = Guid.NewGuid().ToString("N");
        // An unknown PreviewWait value fails the step. With the default wait, the preview still
        // fails because the test host has no desktop, and neither run sends the mail.
        var r = await MailSteps.RunAsync("SMTP", Mail(marker, new JObject { ["Preview"] = true, ["PreviewWait"] = "Later" }));
        Assert.Equal("Failed", r.Status.State);
        Assert.Contains(r.Status.Errors, e => e.Contains("Unknown PreviewWait"));

        r = await MailSteps.RunAsync("SMTP", Mail(marker, new JObject { ["Preview"] = true }));
        Assert.Equal("Failed", r.Status.State);
        Assert.Contains(r.Status.Errors, e => e.Contains("not running with a desktop"));
        Assert.False(_servers.Delivered(marker));
    }

    [Fact]
    public async Task AttachmentRename_WithAnInvalidCharacter_FailsTheStep()
    {
        Files(out _, out var pdf);
        var marker = Guid.NewGuid().ToString("N");
        // A slash in the new name is not a valid file name, so the step fails before anything is
        // sent.
        var r = await MailSteps.RunAsync("SMTP", Mail(marker, new JObject { ["Attachments"] = pdf + ">Rech/nung" }));
        Assert.Equal("Failed", r.Status.State);
        Assert.Contains(r.Status.Errors, e => e.Contains("not a valid file name"));
        Assert.False(_servers.Delivered(marker));
    }

    [Fact]
    public async Task DesignerPreview_ComposesTheMail_WithoutSending()
    {
        Files(out var body, out var pdf);
        var marker = Guid.NewGuid().ToString("N");
        // The preview composes the same mail as a send, with a cid picture and the renamed
        // attachment, but delivers nothing.
        var (mail, warnings) = await MailSteps.PreviewAsync(Mail(marker, new JObject { ["Body"] = body, ["Attachments"] = pdf + ">Rechnung" }));
        Assert.NotNull(mail);
        Assert.Contains("src=\"cid:", mail!.Html);
        // The first embedded image's ContentId is the one the HTML refers to.
        Assert.Equal(mail.Images[0].ContentId, Regex.Match(mail.Html, "cid:([^\"]+)").Groups[1].Value);
        Assert.Equal("Rechnung.pdf", Assert.Single(mail.Attachments).Name);
        Assert.Empty(warnings);

        // An empty To gives a warning about the missing recipient, not an exception.
        var (_, noRecipient) = await MailSteps.PreviewAsync(Mail(marker, new JObject { ["To"] = "" }));
        Assert.Contains(noRecipient, w => w.Contains("NoRecipient", StringComparison.OrdinalIgnoreCase) || w.Contains("recipient", StringComparison.OrdinalIgnoreCase));
        Assert.False(_servers.Delivered(marker));
    }
}

// ===================================================================== Outlook365 through the Graph stand-in

/// <summary>stubs/graph_mail_standin.py on a loopback port and a signed-in test connector pointing at it.</summary>
public sealed class GraphStandIn : IAsyncLifetime
{
    static readonly HttpClient Http = new();
    public LoopbackServer Server = null!;
    /// <summary>
    /// A unique connector name per fixture keeps this row apart from every other connector in the
    /// shared repository.
    /// </summary>
    public readonly string Connector = "GraphTest-" + Guid.NewGuid().ToString("N");
    int _id;

    public string Base => $"http://127.0.0.1:{Server.Port}";

    public async Task InitializeAsync()
    {
        var port = PythonServer.FreePort();
        Server = new LoopbackServer(port, "/usr/bin/python3", MailSteps.RepoFile("stubs/graph_mail_standin.py"), port.ToString());
        var repo = ConnectorService.Instance.Repository;
        await repo.InitializeAsync();
        _id = await repo.InsertAsync(new ConnectorEntity
        {
            Name = Connector,
            Provider = "Microsoft",
            BaseUrl = $"http://graph.microsoft.localhost:{port}/v1.0/",
            AuthType = AuthType.OAuth2,
            OAuthFlow = OAuth2Flow.AuthorizationCode,
            UseEncryption = false,
            AccessToken = "test-access-token",
            TokenType = "Bearer",
            TokenExpiry = DateTime.UtcNow.AddHours(1)
        });
    }

    /// <summary>
    /// Removes the connector row before stopping the server; a failed delete is ignored.
    /// </summary>
    public async Task DisposeAsync()
    {
        try { await ConnectorService.Instance.Repository.DeleteAsync(_id); } catch { }
        Server.Dispose();
    }

    public async Task<JObject> StateAsync() => JObject.Parse(await Http.GetStringAsync(Base + "/_standin/state"));
    public Task ThrottleAsync(int count) => Http.PostAsync(Base + "/_standin/throttle", new StringContent($"{{\"count\":{count}}}"));

    /// <summary>
    /// Finds the sent message whose subject contains the marker. Single throws if there is none or
    /// more than one.
    /// </summary>
    public async Task<JObject> SentAsync(string marker) =>
        (JObject)(await StateAsync())["mailboxes"]!["me"]!["sent"]!.Single(m => ((string?)m["subject"])!.Contains(marker));
}

public class Outlook365Tests : IClassFixture<GraphStandIn>
{
    readonly GraphStandIn _graph;
    public Outlook365Tests(GraphStandIn graph) => _graph = graph;

    /// <summary>
    /// Base Outlook365 parameters: the fixture's connector, the marker in the subject and a
    /// 30-second timeout. Keys in more are merged over them.
    /// </summary>
    JObject Mail(string marker, JObject? more = null)
    {
        var p = new JObject { ["Connector"] = _graph.Connector, ["To"] = "anna@example.org", ["Subject"] = "Test " + marker, ["Body"] = "Hello", ["Timeout"] = 30 };
        if (more != null) p.Merge(more);
        return p;
    }

    /// <summary>
    /// Writes the bytes to dir/name and returns the full path. The trailing underscore keeps the
    /// name apart from System.IO.File.
    /// </summary>
    static string File_(string dir, string name, byte[] content) { var f = Path.Combine(dir, name); File.WriteAllBytes(f, content); return f; }

    [Fact]
    public async Task Send_KeepsNames_InlinePicture_Attachment_InSentItems()
    {
        var dir = MailSteps.Temp("graph");
        File_(dir, "logo.png", MailSteps.Png);
        var body = Path.Combine(dir, "body.html");
        File.WriteAllText(body, "<html><body><p>Hallo</p><img src=\"logo.png\"></body></html>");
        var file = File_(dir, "notes.txt", Encoding.UTF8.GetBytes("small attachment"));
        var marker = Guid.NewGuid().ToString("N");

        // The display name in To must reach the Graph recipient as its name.
        var r = await MailSteps.RunAsync("Outlook365", Mail(marker, new JObject
        {
            ["To"] = "Anna Beispiel <anna@example.org>", ["Cc"] = "carl@example.org", ["Body"] = body, ["Attachments"] = file
        }));

        Assert.Equal("Completed", r.Status.State);
        Assert.Equal("Sent", (string?)MailSteps.Entry(r)["Status"]);
        Assert.Equal(1, (int)r.Response!["SuccessCount"]!);
        var m = await _graph.SentAsync(marker);
        Assert.Equal("Anna Beispiel", (string?)m["toRecipients"]![0]!["emailAddress"]!["name"]);
        Assert.Equal("carl@example.org", (string?)m["ccRecipients"]![0]!["emailAddress"]!["address"]);
        Assert.Equal("HTML", (string?)m["body"]!["contentType"]);
        var cid = Regex.Match((string)m["body"]!["content"]!, "cid:([^\"]+)").Groups[1].Value;
        // The relative img became an inline attachment whose contentId matches the cid in the
        // body.
        var picture = m["attachments"]!.Single(a => (bool?)a["isInline"] == true);
        Assert.Equal(cid, (string?)picture["contentId"]);
        var attached = m["attachments"]!.Single(a => (string?)a["name"] == "notes.txt");
        Assert.Equal(File.ReadAllBytes(file), Convert.FromBase64String((string)attached["contentBytes"]!));
        var sentItems = (await _graph.StateAsync())["mailboxes"]!["me"]!["sentItems"]!;
        // The sent message is also filed in sentItems under the same id.
        Assert.Contains(sentItems, s => (string?)s["id"] == (string?)m["id"]);
    }

    [Fact]
    public async Task Draft_WithALargeFile_GoesThroughAnUploadSession()
    {
        var dir = MailSteps.Temp("graph");
        // Draft mode with a 7,000,000-byte file, which the step uploads through an upload session.
        var file = File_(dir, "big.bin", MailSteps.Bytes(7_000_000, 1));
        var marker = Guid.NewGuid().ToString("N");
        var r = await MailSteps.RunAsync("Outlook365", Mail(marker, new JObject { ["Mode"] = "Draft", ["Attachments"] = file }));

        Assert.Equal("Completed", r.Status.State);
        var e = MailSteps.Entry(r);
        Assert.Equal("Saved", (string?)e["Status"]);
        var drafts = (JObject)(await _graph.StateAsync())["mailboxes"]!["me"]!["drafts"]!;
        var draft = drafts[(string)e["MessageId"]!]!;
        Assert.Equal((string?)draft["webLink"], (string?)e["WebLink"]);
        Assert.StartsWith($"http://graph.microsoft.localhost:{_graph.Server.Port}/", (string?)e["WebLink"]);
        var attached = Assert.Single(draft["attachments"]!);
        // The chunks are 3,276,800 bytes each, with inclusive byte ranges: 0-3276799,
        // 3276800-6553599, then the remaining 446,400 bytes as 6553600-6999999.
        Assert.Equal(new[] { "0-3276799", "3276800-6553599", "6553600-6999999" }, attached["uploadRanges"]!.Select(x => (string)x!).ToArray());
        Assert.Equal(File.ReadAllBytes(file), Convert.FromBase64String((string)attached["contentBytes"]!));
        MailSteps.Remove(dir);
    }

    [Fact]
    public async Task Send_OverTheInlineLimit_SendsTheDraft_AndWarnsAboutSentItems()
    {
        var dir = MailSteps.Temp("graph");
        // 2,900,000 bytes is over the inline limit, so the step sends the file through a draft.
        // The sent draft still lands in sentItems, and the warning reports this because
        // SaveToSentItems was false.
        var file = File_(dir, "medium.bin", MailSteps.Bytes(2_900_000, 2));
        var marker = Guid.NewGuid().ToString("N");
        var r = await MailSteps.RunAsync("Outlook365", Mail(marker, new JObject { ["Attachments"] = file, ["SaveToSentItems"] = "false" }));

        Assert.Equal("Completed", r.Status.State);
        Assert.Equal("Sent", (string?)MailSteps.Entry(r)["Status"]);
        Assert.Contains(r.Status.Warnings, w => w.Contains("Sent Items"));
        var m = await _graph.SentAsync(marker);
        Assert.Equal(2_900_000, (int)Assert.Single(m["attachments"]!)["size"]!);
        Assert.Contains((await _graph.StateAsync())["mailboxes"]!["me"]!["sentItems"]!, s => (string?)s["id"] == (string?)m["id"]);
        MailSteps.Remove(dir);
    }

    [Fact]
    public async Task Throttled_RetriesAfterRetryAfter()
    {
        var marker = Guid.NewGuid().ToString("N");
        await _graph.ThrottleAsync(1);
        var watch = Stopwatch.StartNew();
        var r = await MailSteps.RunAsync("Outlook365", Mail(marker));
        Assert.Equal("Completed", r.Status.State);
        Assert.True(watch.Elapsed >= TimeSpan.FromSeconds(0.9), "the 429 was not waited out");
        Assert.NotNull(await _graph.SentAsync(marker));
    }

    [Fact]
    public async Task Failures_UnknownMailbox_UnknownConnector_MissingAttachment()
    {
        var marker = Guid.NewGuid().ToString("N");
        // An unknown From mailbox fails the recipient row with Error, while an unknown connector
        // fails the step itself.
        var r = await MailSteps.RunAsync("Outlook365", Mail(marker, new JObject { ["From"] = "nobody@example.org" }));
        Assert.Equal("Failed", r.Status.State);
        Assert.Contains("mailbox in From was not found", (string?)MailSteps.Entry(r)["Message"]);
        Assert.Equal("Error", (string?)MailSteps.Entry(r)["Status"]);

        r = await MailSteps.RunAsync("Outlook365", Mail(marker, new JObject { ["Connector"] = "NoSuch-" + marker }));
        Assert.Equal("Failed", r.Status.State);
        Assert.Contains(r.Status.Errors, e => e.Contains("No connector named"));

        // A missing attachment fails the step, unless MissingAttachments is Skip, which sends
        // without it and adds a warning.
        var missing = Path.Combine(MailSteps.Temp("graph"), "missing.pdf");
        r = await MailSteps.RunAsync("Outlook365", Mail(marker, new JObject { ["Attachments"] = missing }));
        Assert.Equal("Failed", r.Status.State);
        Assert.Contains(r.Status.Errors, e => e.Contains("Attachment not found"));

        r = await MailSteps.RunAsync("Outlook365", Mail(marker, new JObject { ["Attachments"] = missing, ["MissingAttachments"] = "Skip" }));
        Assert.Equal("Completed", r.Status.State);
        Assert.Contains(r.Status.Warnings, w => w.Contains("not found, skipped"));
        Assert.NotNull(await _graph.SentAsync(marker));
    }

    [Fact]
    public void Template_ReadsBackAsAnOAuth2GraphConnector()
    {
        // Reads the shipped connector template with the source-generated JSON context. It checks
        // for a Graph OAuth2 authorization-code connector with the offline_access and Mail.Send
        // scopes and no client id or token filled in.
        var file = Path.Combine(DataPaths.Repository, "Templates", "Connectors", "MicrosoftOutlookMail.json");
        var t = System.Text.Json.JsonSerializer.Deserialize(File.ReadAllText(file), CybevoJsonContext.Default.ConnectorEntity)!;
        Assert.Equal("Microsoft Outlook Mail", t.Name);
        Assert.Equal(AuthType.OAuth2, t.AuthType);
        Assert.Equal(OAuth2Flow.AuthorizationCode, t.OAuthFlow);
        Assert.Equal("https://graph.microsoft.com/v1.0/", t.BaseUrl);
        Assert.Contains("offline_access", t.GetScopes());
        Assert.Contains("Mail.Send", t.GetScopes());
        Assert.True(string.IsNullOrEmpty(t.ClientId) && string.IsNullOrEmpty(t.AccessToken));
    }
}

// ===================================================================== FTP, FTPS, SFTP

/// <summary>pyftpdlib (FTP and explicit FTPS) and sshd (SFTP), each in its own temp folder.</summary>
public sealed class FtpServers : IDisposable
{
    /// <summary>
    /// The three roots are the server-side folders the tests read directly. UserKey is the SFTP
    /// private key, and HostPin and CertPin are the fingerprints the tests pin.
    /// </summary>
    public readonly string FtpRoot, FtpsRoot, SftpRoot, UserKey, HostPin, CertPin;
    public readonly LoopbackServer Ftp, Ftps, Sftp;
    readonly string _root;

    public FtpServers()
    {
        var root = _root = MailSteps.Temp("ftp-srv");
        FtpRoot = Directory.CreateDirectory(Path.Combine(root, "ftp")).FullName;
        var port = PythonServer.FreePort();
        // pyftpdlib with -w (write permission) serving FtpRoot to one user.
        Ftp = new LoopbackServer(port, "/usr/bin/python3", "-m", "pyftpdlib", "-i", "127.0.0.1", "-p", port.ToString(),
            "-w", "-d", FtpRoot, "-u", "ftpuser", "-P", "ftppass");

        // Explicit FTPS with a self-made certificate.
        FtpsRoot = Directory.CreateDirectory(Path.Combine(root, "ftps")).FullName;
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));
        File.WriteAllText(Path.Combine(root, "cert.pem"), cert.ExportCertificatePem());
        File.WriteAllText(Path.Combine(root, "key.pem"), rsa.ExportPkcs8PrivateKeyPem());
        CertPin = cert.GetCertHashString(HashAlgorithmName.SHA256).ToLowerInvariant();
        port = PythonServer.FreePort();
        Ftps = new LoopbackServer(port, "/usr/bin/python3", MailSteps.RepoFile("tests/CYBEVO.Tests/ftps_server.py"), port.ToString(),
            FtpsRoot, "ftpuser", "ftppass", Path.Combine(root, "cert.pem"), Path.Combine(root, "key.pem"));

        // SFTP: sshd with its own host key; the test user signs in with a key.
        SftpRoot = Directory.CreateDirectory(Path.Combine(root, "sftp")).FullName;
        var ssh = Path.Combine(root, "ssh");
        Directory.CreateDirectory(ssh);
        // Two ed25519 keys without a passphrase, one for the host and one for the user; the user's
        // public half becomes authorized_keys.
        MailSteps.Run("/usr/bin/ssh-keygen", "-q", "-t", "ed25519", "-N", "", "-f", Path.Combine(ssh, "hostkey"));
        MailSteps.Run("/usr/bin/ssh-keygen", "-q", "-t", "ed25519", "-N", "", "-f", UserKey = Path.Combine(ssh, "userkey"));
        File.Copy(UserKey + ".pub", Path.Combine(ssh, "authorized_keys"));
        // ssh-keygen -lf prints the bit count, the fingerprint, the comment and the key type. The
        // second field is the SHA256 fingerprint used as HostPin.
        HostPin = MailSteps.Run("/usr/bin/ssh-keygen", "-lf", Path.Combine(ssh, "hostkey.pub")).Split(' ')[1];
        port = PythonServer.FreePort();
        // sshd allows only key sign-in and serves SFTP in-process. StrictModes is off so the
        // permissions of the temp folder are accepted.
        File.WriteAllText(Path.Combine(ssh, "sshd_config"), $"""
            ListenAddress 127.0.0.1
            Port {port}
            HostKey {ssh}/hostkey
            AuthorizedKeysFile {ssh}/authorized_keys
            PermitRootLogin prohibit-password
            PasswordAuthentication no
            KbdInteractiveAuthentication no
            UsePAM no
            StrictModes no
            PidFile {ssh}/sshd.pid
            Subsystem sftp internal-sftp
            """);
        // -D keeps sshd in the foreground and -e sends its log to stderr, where LoopbackServer
        // captures it.
        Sftp = new LoopbackServer(port, "/usr/sbin/sshd", "-D", "-e", "-f", Path.Combine(ssh, "sshd_config"));
    }

    public void Dispose()
    {
        Ftp.Dispose();
        Ftps.Dispose();
        Sftp.Dispose();
        MailSteps.Remove(_root);
    }
}

public class FtpTests : IClassFixture<FtpServers>
{
    readonly FtpServers _s;
    public FtpTests(FtpServers servers) => _s = servers;

    /// <summary>
    /// Base FTP parameters for the local pyftpdlib; keys in more are merged over them.
    /// </summary>
    JObject Ftp(JObject more)
    {
        var p = new JObject { ["Protocol"] = "FTP", ["Server"] = "127.0.0.1", ["Port"] = _s.Ftp.Port, ["User"] = "ftpuser", ["Password"] = "ftppass", ["Timeout"] = 20 };
        p.Merge(more);
        return p;
    }

    static void Write(string root, string relative, string text)
    {
        var f = Path.Combine(root, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(f)!);
        File.WriteAllText(f, text);
    }

    /// <summary>
    /// Lists every file below root as a relative path in ordinal order, so two trees compare as
    /// plain arrays.
    /// </summary>
    static string[] Tree(string root) => Directory.GetFiles(root, "*", SearchOption.AllDirectories)
        .Select(f => Path.GetRelativePath(root, f)).Order(StringComparer.Ordinal).ToArray();

    [Fact]
    public async Task Upload_List_Download_KeepTheTree()
    {
        var local = MailSteps.Temp("ftp");
        var src = Path.Combine(local, "src");
        Write(src, "a.txt", "alpha");
        Write(src, "b.pdf", "not me");
        Write(src, "sub/c.txt", "gamma");
        Write(src, "sub/deep/d.txt", "delta");
        Write(src, "sub/e.log", "not me either");
        var remote = "/up-" + Guid.NewGuid().ToString("N");

        // A recursive upload with a *.txt filter: the pdf and the log are left out, and the three
        // txt files keep their subfolders.
        var up = await MailSteps.RunAsync("FTP", Ftp(new JObject { ["Operation"] = "Upload", ["Source"] = src, ["Destination"] = remote, ["Recursive"] = true, ["Filter"] = "*.txt" }));
        Assert.Equal("Completed", up.Status.State);
        Assert.Equal(3, (int)up.Response!["SuccessCount"]!);
        Assert.All(MailSteps.Rows(up), row => Assert.Equal("OK", (string?)row["Status"]));
        // The upload is checked on the server's own disk under FtpRoot.
        Assert.Equal(new[] { "a.txt", "sub/c.txt", "sub/deep/d.txt" }, Tree(_s.FtpRoot + remote));
        Assert.Equal("FTP", (string?)up.Meta!["Protocol"]);

        var list = await MailSteps.RunAsync("FTP", Ftp(new JObject { ["Operation"] = "List", ["Source"] = remote, ["Recursive"] = true }));
        Assert.Equal("Completed", list.Status.State);
        // A recursive List reports bare file names, not relative paths.
        Assert.Equal(new[] { "a.txt", "c.txt", "d.txt" }, list.Response!["Files"]!.Select(f => (string)f["Name"]!).Order().ToArray());

        var back = Path.Combine(local, "back");
        var down = await MailSteps.RunAsync("FTP", Ftp(new JObject { ["Operation"] = "Download", ["Source"] = remote, ["Destination"] = back, ["Recursive"] = true }));
        Assert.Equal("Completed", down.Status.State);
        Assert.All(MailSteps.Rows(down), row => Assert.Equal("OK", (string?)row["Status"]));
        Assert.Equal(new[] { "a.txt", "sub/c.txt", "sub/deep/d.txt" }, Tree(back));
        foreach (var f in Tree(back))
            Assert.Equal(File.ReadAllBytes(Path.Combine(src, f)), File.ReadAllBytes(Path.Combine(back, f)));
    }

    [Fact]
    public async Task Download_Wildcard_IfExists_NewName_MissingPath()
    {
        var dir = "in-" + Guid.NewGuid().ToString("N");
        Write(_s.FtpRoot, dir + "/x.pdf", "x");
        Write(_s.FtpRoot, dir + "/y.txt", "y");
        Write(_s.FtpRoot, dir + "/sub/z.pdf", "z");
        var local = MailSteps.Temp("ftp");

        // The wildcard replaces Filter, also in the subfolders it walks.
        var r = await MailSteps.RunAsync("FTP", Ftp(new JObject { ["Operation"] = "Download", ["Source"] = $"/{dir}/*.pdf", ["Filter"] = "*.txt", ["Recursive"] = true, ["Destination"] = local }));
        Assert.Equal("Completed", r.Status.State);
        // The *.pdf in Source overrides Filter *.txt, so y.txt is not downloaded and sub/z.pdf is
        // found in the subfolder.
        Assert.Equal(new[] { "sub/z.pdf", "x.pdf" }, Tree(local));

        // x.pdf now exists locally, so Skip reports its row as Skipped and counts it in
        // SkippedCount.
        r = await MailSteps.RunAsync("FTP", Ftp(new JObject { ["Operation"] = "Download", ["Source"] = $"/{dir}/x.pdf", ["Destination"] = local, ["IfExists"] = "Skip" }));
        Assert.Equal("Completed", r.Status.State);
        Assert.Equal("Skipped", (string?)MailSteps.Entry(r)["Status"]);
        Assert.Equal(1, (int)r.Response!["SkippedCount"]!);

        // Error turns the name clash into a failed row and a failed step.
        r = await MailSteps.RunAsync("FTP", Ftp(new JObject { ["Operation"] = "Download", ["Source"] = $"/{dir}/x.pdf", ["Destination"] = local, ["IfExists"] = "Error" }));
        Assert.Equal("Failed", r.Status.State);
        Assert.Equal("Error", (string?)MailSteps.Entry(r)["Status"]);

        // %filename% expands to the source name, giving copy_x.pdf.
        r = await MailSteps.RunAsync("FTP", Ftp(new JObject { ["Operation"] = "Download", ["Source"] = $"/{dir}/x.pdf", ["Destination"] = local, ["NewName"] = "copy_%filename%" }));
        Assert.Equal("Completed", r.Status.State);
        Assert.Equal("x", File.ReadAllText(Path.Combine(local, "copy_x.pdf")));

        // A missing source fails the step before any row is produced.
        r = await MailSteps.RunAsync("FTP", Ftp(new JObject { ["Operation"] = "Download", ["Source"] = $"/{dir}/nothing.pdf", ["Destination"] = local }));
        Assert.Equal("Failed", r.Status.State);
        Assert.Contains(r.Status.Errors, e => e.Contains("was not found on the server"));
        Assert.Empty(MailSteps.Rows(r));
    }

    /// <summary>
    /// Server carries the scheme and port. The user is the current OS account, because sshd signs
    /// in real accounts, and the key file and pinned host fingerprint take the place of a password.
    /// </summary>
    JObject Sftp(string pin, JObject more)
    {
        var p = new JObject { ["Server"] = $"sftp://127.0.0.1:{_s.Sftp.Port}", ["User"] = Environment.UserName, ["PrivateKeyFile"] = _s.UserKey, ["Fingerprint"] = pin, ["Timeout"] = 20 };
        p.Merge(more);
        return p;
    }

    [Fact]
    public async Task Sftp_KeySignIn_PinnedHostKey_WrongPinRefused()
    {
        var local = MailSteps.Temp("sftp");
        Write(local, "src/report.txt", "sftp content");
        // No chroot is set, so the remote path is an absolute path on this machine under SftpRoot.
        var remote = Path.Combine(_s.SftpRoot, Guid.NewGuid().ToString("N"));

        var up = await MailSteps.RunAsync("FTP", Sftp(_s.HostPin, new JObject { ["Operation"] = "Upload", ["Source"] = Path.Combine(local, "src"), ["Destination"] = remote }));
        Assert.Equal("Completed", up.Status.State);
        Assert.Equal("SFTP", (string?)up.Meta!["Protocol"]);
        // Meta echoes the protocol and the host fingerprint the server presented.
        Assert.Equal(_s.HostPin, (string?)up.Meta["Fingerprint"]);
        Assert.Equal("sftp content", File.ReadAllText(Path.Combine(remote, "report.txt")));

        var down = await MailSteps.RunAsync("FTP", Sftp(_s.HostPin, new JObject { ["Operation"] = "Download", ["Source"] = remote, ["Destination"] = Path.Combine(local, "back") }));
        Assert.Equal("Completed", down.Status.State);
        Assert.Equal("sftp content", File.ReadAllText(Path.Combine(local, "back", "report.txt")));

        // A well-formed SHA256 pin that differs from the host key must make the connection fail.
        var wrong = await MailSteps.RunAsync("FTP", Sftp("SHA256:AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA", new JObject { ["Operation"] = "List", ["Source"] = remote }));
        Assert.Equal("Failed", wrong.Status.State);
        Assert.Contains(wrong.Status.Errors, e => e.Contains("does not match Fingerprint"));
    }

    JObject Ftps(JObject more)
    {
        var p = new JObject { ["Protocol"] = "FTPS", ["Server"] = "127.0.0.1", ["Port"] = _s.Ftps.Port, ["User"] = "ftpuser", ["Password"] = "ftppass", ["Timeout"] = 20 };
        p.Merge(more);
        return p;
    }

    [Fact]
    public async Task Ftps_Pinned_Untrusted_IgnoreCertificateErrors()
    {
        var local = MailSteps.Temp("ftps");
        Write(local, "one.txt", "over tls");
        var remote = "/tls-" + Guid.NewGuid().ToString("N");

        // Pinning the certificate hash lets the self-signed certificate through.
        var pinned = await MailSteps.RunAsync("FTP", Ftps(new JObject { ["Operation"] = "Upload", ["Source"] = Path.Combine(local, "one.txt"), ["Destination"] = remote, ["Fingerprint"] = _s.CertPin }));
        Assert.Equal("Completed", pinned.Status.State);
        Assert.Equal("over tls", File.ReadAllText(_s.FtpsRoot + remote + "/one.txt"));

        // Without a pin the self-signed certificate is not trusted, so the step fails.
        var untrusted = await MailSteps.RunAsync("FTP", Ftps(new JObject { ["Operation"] = "List", ["Source"] = remote }));
        Assert.Equal("Failed", untrusted.Status.State);
        Assert.Contains(untrusted.Status.Errors, e => e.Contains("not trusted"));

        // IgnoreCertificateErrors accepts the same certificate without a pin.
        var ignored = await MailSteps.RunAsync("FTP", Ftps(new JObject { ["Operation"] = "List", ["Source"] = remote, ["IgnoreCertificateErrors"] = true }));
        Assert.Equal("Completed", ignored.Status.State);
        Assert.Equal("one.txt", (string?)Assert.Single(ignored.Response!["Files"]!)["Name"]);
    }

    [Fact]
    public void Endpoint_SchemePortAndProtocol()
    {
        // Resolves the protocol, host and port from a definition. Port 0 and an empty protocol
        // mean that neither was given.
        static (string, string, int) E(string server, string protocol = "", int port = 0, bool implicitTls = false) =>
            FtpRemote.Endpoint(new FtpActionDefinition { Server = server, Protocol = protocol, Port = port, ImplicitTls = implicitTls });

        Assert.Equal(("SFTP", "files.example.org", 22), E("files.example.org"));
        Assert.Equal(("FTP", "files.example.org", 21), E("ftp://files.example.org"));
        Assert.Equal(("FTPS", "files.example.org", 21), E("ftps://files.example.org"));
        Assert.Equal(("FTPS", "files.example.org", 990), E("files.example.org", "FTPS", implicitTls: true));
        // A port in the server string is kept.
        Assert.Equal(("SFTP", "files.example.org", 2222), E("files.example.org:2222"));
        // An explicit Protocol overrides the scheme, in any letter case. An explicit Port
        // overrides the URL's port; with Port 0 the URL's 2222 is kept.
        Assert.Equal(("FTP", "files.example.org", 2121), E("sftp://files.example.org:2222", "ftp", 2121));
        Assert.Equal(("FTP", "files.example.org", 2222), E("sftp://files.example.org:2222", "FTP"));
        // An unknown protocol name is rejected with an ArgumentException.
        Assert.Throws<ArgumentException>(() => E("files.example.org", "SCP"));
    }
}

// ===================================================================== SMB (local paths)

public class SmbTests
{
    static void Write(string root, string relative, string text)
    {
        var f = Path.Combine(root, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(f)!);
        File.WriteAllText(f, text);
    }

    static string[] Tree(string root) => Directory.GetFiles(root, "*", SearchOption.AllDirectories)
        .Select(f => Path.GetRelativePath(root, f)).Order(StringComparer.Ordinal).ToArray();

    /// <summary>
    /// Runs the SMB action on local folders.
    /// </summary>
    static Task<AgentResult> Smb(JObject p) => MailSteps.RunAsync("SMB", p);

    [Fact]
    public async Task Copy_Recursive_Filter_KeepsTheStructure_NoPartLeft()
    {
        var dir = MailSteps.Temp("smb");
        var src = Path.Combine(dir, "src");
        Write(src, "a.txt", "a");
        Write(src, "sub/b.txt", "b");
        Write(src, "sub/c.log", "c");
        var dest = Path.Combine(dir, "dest");

        // A copy with a *.txt filter keeps the subfolders and leaves the source untouched, still
        // holding three files.
        var r = await Smb(new JObject { ["Operation"] = "Copy", ["Source"] = src, ["Destination"] = dest, ["Recursive"] = true, ["Filter"] = "*.txt" });
        Assert.Equal("Completed", r.Status.State);
        Assert.Equal(new[] { "a.txt", "sub/b.txt" }, Tree(dest));
        Assert.Equal(2, (int)r.Response!["SuccessCount"]!);
        Assert.Equal(3, Tree(src).Length);

        // Again: Skip, Rename, Error.
        r = await Smb(new JObject { ["Operation"] = "Copy", ["Source"] = Path.Combine(src, "a.txt"), ["Destination"] = dest, ["IfExists"] = "Skip" });
        Assert.Equal("Skipped", (string?)MailSteps.Entry(r)["Status"]);
        r = await Smb(new JObject { ["Operation"] = "Copy", ["Source"] = Path.Combine(src, "a.txt"), ["Destination"] = dest, ["IfExists"] = "Rename" });
        Assert.Equal("OK", (string?)MailSteps.Entry(r)["Status"]);
        // Rename picks a free name by inserting " (2)" before the extension.
        Assert.True(File.Exists(Path.Combine(dest, "a (2).txt")));
        r = await Smb(new JObject { ["Operation"] = "Copy", ["Source"] = Path.Combine(src, "a.txt"), ["Destination"] = dest, ["IfExists"] = "Error" });
        Assert.Equal("Failed", r.Status.State);
        Assert.Equal("Error", (string?)MailSteps.Entry(r)["Status"]);
        // No file ending in .part remains in the destination after these copies, including the
        // failed one.
        Assert.DoesNotContain(Tree(dest), f => f.EndsWith(".part"));
    }

    [Fact]
    public async Task TwoSourcesOntoOneName_SecondIsAnError_UnlessRename()
    {
        var dir = MailSteps.Temp("smb");
        Write(dir, "one/x.txt", "1");
        Write(dir, "two/y.txt", "2");
        var sources = Path.Combine(dir, "one", "x.txt") + ";" + Path.Combine(dir, "two", "y.txt");

        // NewName sends both sources to one name. The first copy succeeds, and the second clashes
        // with it and fails the step, even in an empty destination.
        var r = await Smb(new JObject { ["Operation"] = "Copy", ["Source"] = sources, ["Destination"] = Path.Combine(dir, "d1"), ["NewName"] = "same" });
        Assert.Equal("Failed", r.Status.State);
        Assert.Equal("OK", (string?)MailSteps.Entry(r, 0)["Status"]);
        Assert.Equal("Error", (string?)MailSteps.Entry(r, 1)["Status"]);

        // With Rename, the second copy becomes same (2).txt; each extension comes from its own
        // source.
        r = await Smb(new JObject { ["Operation"] = "Copy", ["Source"] = sources, ["Destination"] = Path.Combine(dir, "d2"), ["NewName"] = "same", ["IfExists"] = "Rename" });
        Assert.Equal("Completed", r.Status.State);
        Assert.Equal(new[] { "same (2).txt", "same.txt" }, Tree(Path.Combine(dir, "d2")));
    }

    [Fact]
    public async Task Move_List_Delete_AndUserWarning()
    {
        var dir = MailSteps.Temp("smb");
        Write(dir, "src/m.txt", "move me");
        // User and Password on a local path only produce a warning that they apply to network
        // paths.
        var r = await Smb(new JObject { ["Operation"] = "Move", ["Source"] = Path.Combine(dir, "src", "m.txt"), ["Destination"] = Path.Combine(dir, "dest"), ["User"] = @"OFFICE\someone", ["Password"] = "x" });
        Assert.Equal("Completed", r.Status.State);
        Assert.False(File.Exists(Path.Combine(dir, "src", "m.txt")));
        Assert.Equal("move me", File.ReadAllText(Path.Combine(dir, "dest", "m.txt")));
        Assert.Contains(r.Status.Warnings, w => w.Contains("only apply to network paths"));

        r = await Smb(new JObject { ["Operation"] = "List", ["Source"] = Path.Combine(dir, "dest") });
        Assert.Equal("m.txt", (string?)Assert.Single(r.Response!["Files"]!)["Name"]);

        // A wildcard in Source deletes every matching file.
        r = await Smb(new JObject { ["Operation"] = "Delete", ["Source"] = Path.Combine(dir, "dest", "*.txt") });
        Assert.Equal("Completed", r.Status.State);
        Assert.Empty(Directory.GetFiles(Path.Combine(dir, "dest")));
    }
}

// ===================================================================== MAPI rules and the mail helpers

public class MailHelperTests
{
    [Fact]
    public async Task Mapi_DraftNeedsOutlook_SendNeedsARecipient()
    {
        // Draft mode is refused for any client other than "Outlook".
        var r = await MailSteps.RunAsync("MAPI", new JObject { ["Client"] = "Thunderbird", ["Mode"] = "Draft", ["To"] = "anna@example.org" });
        Assert.Equal("Failed", r.Status.State);
        Assert.Contains("Mode \"Draft\" works only with Client \"Outlook\".", r.Status.Errors);

        // Send mode with no recipient in To, Cc or Bcc fails, with an Error row.
        r = await MailSteps.RunAsync("MAPI", new JObject { ["Client"] = "Thunderbird", ["Mode"] = "Send" });
        Assert.Equal("Failed", r.Status.State);
        Assert.Contains("Mode \"Send\" needs at least one recipient in To, Cc or Bcc.", r.Status.Errors);
        Assert.Equal("Error", (string?)MailSteps.Entry(r)["Status"]);
    }

    [Fact]
    public void ParseRecipients_NamesDuplicatesFilesAndErrors()
    {
        var file = Path.Combine(MailSteps.Temp("helpers"), "list.txt");
        File.WriteAllText(file, "carl@example.org\nDora <dora@example.org>\n");
        // Entries may be separated by ; or ,, and a path to an existing file is read as more
        // recipients, one per line. Addresses are deduplicated regardless of letter case, and the
        // first display name is kept.
        var list = MailInput.ParseRecipients($"Anna Beispiel <anna@example.org>; ANNA@example.org, bert@example.org; {file}", "To");
        Assert.Equal(new[] { "anna@example.org", "bert@example.org", "carl@example.org", "dora@example.org" }, list.Select(r => r.Address).ToArray());
        Assert.Equal("Anna Beispiel", list[0].Name);
        Assert.Equal("Dora", list[3].Name);
        // An invalid address throws, with the field name as the message prefix.
        var error = Assert.Throws<ArgumentException>(() => MailInput.ParseRecipients("not an address", "Cc"));
        Assert.StartsWith("Cc:", error.Message);
    }

    [Fact]
    public void CollectAttachments_WildcardsAndMissing()
    {
        var dir = MailSteps.Temp("helpers");
        foreach (var n in new[] { "a.pdf", "b.pdf", "c.txt" }) File.WriteAllText(Path.Combine(dir, n), n);
        var warnings = new List<string>();
        // A wildcard expands to its matching files, here in name order, and ; joins several
        // entries.
        var files = MailInput.CollectAttachments(new JValue(Path.Combine(dir, "*.pdf") + ";" + Path.Combine(dir, "c.txt")), false, warnings);
        Assert.Equal(new[] { "a.pdf", "b.pdf", "c.txt" }, files.Select(Path.GetFileName).ToArray());

        var missing = Path.Combine(dir, "gone.pdf");
        // A missing file throws when the second argument is false. When it is true, nothing is
        // returned and a warning names the file.
        Assert.Throws<FileNotFoundException>(() => MailInput.CollectAttachments(new JValue(missing), false, warnings));
        Assert.Empty(MailInput.CollectAttachments(new JValue(missing), true, warnings));
        Assert.Contains(warnings, w => w.Contains("gone.pdf"));
    }

    [Fact]
    public void InlineImages_RelativeFile_OneIdPerFile_DataUrl_Missing()
    {
        var dir = MailSteps.Temp("helpers");
        File.WriteAllBytes(Path.Combine(dir, "logo.png"), MailSteps.Png);
        var images = new MailInlineImages();
        // The HTML has four images: a relative file, the same file by absolute path, a data URL,
        // and a missing file.
        var html = images.Embed(
            $"<img src=\"logo.png\"><img src=\"{Path.Combine(dir, "logo.png")}\"><img src=\"data:image/png;base64,{Convert.ToBase64String(MailSteps.Png)}\"><img src=\"missing.png\">", dir);

        // The relative and absolute references share one image and one id, and the data URL gets
        // its own. The missing file keeps its src and adds a warning.
        Assert.Equal(2, images.Images.Count);
        var ids = Regex.Matches(html, "cid:([^\"]+)").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(3, ids.Length);
        Assert.Equal(ids[0], ids[1]);
        Assert.NotEqual(ids[0], ids[2]);
        // The second image holds the data URL's decoded bytes.
        Assert.Equal(MailSteps.Png, images.Images[1].Content);
        Assert.Contains("src=\"missing.png\"", html);
        Assert.Contains(images.Warnings, w => w.Contains("missing.png"));
    }
}

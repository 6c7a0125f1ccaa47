using System.Collections.Concurrent;
using System.ComponentModel;
using System.Text.RegularExpressions;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Smtp;
using MailKit.Search;
using MailKit.Security;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Helpers;
using CYBEVO.Services;
using CYBEVO.Views;

namespace CYBEVO.Plugins.Actions
{
    public class SmtpAction : BaseAction<SmtpActionDefinition>, IHasSchema
    {
        public override string AgentType => "SMTP";
        public override string Version => "1.2.0";

        public JObject InputSchema => Definition.InputSchema;
        public JObject OutputSchema => Definition.OutputSchema;

        public override async Task<AgentResult> ExecuteAsync(
            WorkflowDefinition wf,
            WorkflowContext ctx,
            CancellationToken ct = default)
        {
            // The result is created before anything can fail, so the finally block always has a
            // result to fill in and hand to the context, even when composing throws.
            var result = CreateResult(JObject.FromObject(Definition));
            var results = new JArray();
            var preview = new JObject { ["Outcome"] = "Off", ["Edited"] = false };
            App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(
                ("SmtpActionStart", Definition.To, Definition.SmtpServer)));

            try
            {
                var (def, mail) = await ComposeAsync(wf, ctx, ct);
                var resolvedTo = mail.To;
                var resolvedSubject = mail.Subject;
                var body = mail.Body;
                var attachments = mail.Attachments;
                var attachmentList = attachments.Select(a => a.Path).ToList();
                var inlineImages = mail.InlineImages;

                var sendIt = true;
                var whyNotSent = "";
                if (def.Preview)
                {
                    (sendIt, whyNotSent) = await PreviewBeforeSendingAsync(
                        def, mail, preview, wf.Name, ct);
                    // The preview may have changed recipients, subject and body, so these are read
                    // again from mail. The attachment lists above stay as composed.
                    resolvedTo = mail.To;
                    resolvedSubject = mail.Subject;
                    body = mail.Body;
                }

                if (!sendIt)
                {
                    results.Add(new JObject
                    {
                        ["Recipients"] = resolvedTo,
                        ["Subject"] = resolvedSubject,
                        ["Attachments"] = new JArray(attachmentList),
                        ["AttachmentNames"] = new JArray(attachments.Select(a => a.Name)),
                        ["Status"] = "NotSent",
                        ["Message"] = whyNotSent,
                        ["SaveInSent"] = new JObject
                        {
                            ["Status"] = "NotSent",
                            ["Folder"] = null,
                            ["Message"] = "The email was not sent, so no copy was saved"
                        }
                    });

                    // With PreviewIfNotSent "Fail" a declined email fails the step. With
                    // "Continue" or empty it completes, and the NotSent entry is left in Results.
                    if (IsFail(def.PreviewIfNotSent))
                        result.Status.Errors.Add(whyNotSent);

                    result.Status.State = result.Status.Errors.Count == 0 ? "Completed" : "Failed";
                    return result;
                }

                // Addresses are deduplicated case-insensitively. Entries that are neither a valid
                // address nor an existing file are dropped here without an error.
                var toList = EmailsLists(mail.To);
                var ccList = EmailsLists(mail.Cc);
                var bccList = EmailsLists(mail.Bcc);

                App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(
                    ("MailParsed", toList, ccList, bccList, attachmentList,
                     attachments.Select(a => a.Name))));

                var message = await BuildMessageAsync(def.From, def.FromName,
                    toList, ccList, bccList, body, resolvedSubject,
                    attachments, inlineImages.Images, ct);

                // SendViaSmtpAsync reports errors through its return value instead of throwing. A
                // failed send still reaches the result entry and logging below.
                var (msg, success) = await SendViaSmtpAsync(
                    message, def.SmtpServer, def.SmtpPort, def.SmtpUser, def.SmtpPassword,
                    def.UseSsl, def.Timeout, ct);

                // An IMAP session after the send, only when a copy was wanted
                // and the send went through - there is nothing to copy otherwise.
                var sentCopy = !def.SaveInSent ? new SentCopy("Off", null, "SaveInSent is off")
                    : !success ? new SentCopy("NotSent", null, "The email was not sent, so no copy was saved")
                    : await SaveInSentAsync(message, def, wf.Name, ct);

                results.Add(new JObject
                {
                    ["Recipients"] = resolvedTo,
                    ["Subject"] = resolvedSubject,
                    ["Attachments"] = new JArray(attachmentList),
                    ["AttachmentNames"] = new JArray(attachments.Select(a => a.Name)),
                    ["Status"] = success ? "OK" : "Error",
                    ["Message"] = msg,
                    ["SaveInSent"] = new JObject
                    {
                        ["Status"] = sentCopy.Status,
                        ["Folder"] = sentCopy.Folder,
                        ["Message"] = sentCopy.Message
                    }
                });

                result.Status.State = success ? "Completed" : "Failed";
                if (!success) result.Status.Errors.Add(msg);

                // It already went through - a copy that could not be kept is a warning,
                // not a second error.
                if (sentCopy.Status == "Failed")
                    result.Status.Warnings.Add($"Email sent, but not saved in the Sent folder: {sentCopy.Message}");

                result.Status.Warnings.AddRange(inlineImages.Warnings);
                if (inlineImages.Images.Count > 0 || inlineImages.Warnings.Count > 0)
                    App.Logger?.Log(inlineImages.Warnings.Count > 0 ? LogLevel.Warning : LogLevel.Trace,
                        wf.Name, AgentType, LogJson.Obj(
                            ("InlineImages", inlineImages.Images.Select(i => i.FileName), inlineImages.Warnings)));

                App.Logger?.Log(success ? LogLevel.Info : LogLevel.Warning, wf.Name, AgentType,
                    LogJson.Obj((success ? "EmailSent" : "EmailFailed", msg)));

                // A failed save warns above - saying "Email saved" here would contradict it.
                if (def.SaveInSent && success)
                    App.Logger?.Log(sentCopy.Status == "Failed" ? LogLevel.Warning : LogLevel.Info,
                        wf.Name, AgentType, LogJson.Obj(
                            (sentCopy.Status switch
                            {
                                "Saved" => "SavedInSent",
                                "AlreadyPresent" => "AlreadyInSent",
                                _ => "SaveInSentFailed"
                            }, sentCopy.Folder, sentCopy.Message)));
            }
            catch (System.OperationCanceledException) when (ct.IsCancellationRequested)
            {
                result.Status.State = "Cancelled";
                throw;
            }
            catch (Exception ex)
            {
                result.Status.State = "Failed";
                result.Status.Errors.Add(ex.Message);
                App.Logger?.Log(LogLevel.Error, wf.Name, AgentType,
                    LogJson.Obj(("SmtpException", ex.Message, ex.StackTrace)));
            }
            finally
            {
                result.Status.MarkEnd();
                result.Response = new JObject
                {
                    ["Results"] = results,
                    ["SuccessCount"] = results.Count(r => r?["Status"]?.ToString() == "OK"),
                    ["ErrorCount"] = results.Count(r => r?["Status"]?.ToString() == "Error"),
                    ["Preview"] = preview
                };
                // The machine name is recorded because the same workflow can run on different
                // hosts.
                result.Meta = new JObject { ["Host"] = Environment.MachineName };
                ctx.SetActionOutput(this, result);
                App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(("SmtpActionEnd")));
            }
            return result;
        }

        /// <summary>
        /// Resolves the action definition and merges body and signature into one ready body.
        /// Shared by <see cref="ExecuteAsync"/> and <see cref="PreviewAsync"/> so the two
        /// cannot compose differently.
        /// </summary>
        private async Task<(SmtpActionDefinition Def, ComposedMail Mail)> ComposeAsync(
            WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct)
        {
            var resolver = HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), true);

            // The definition is round-tripped through JSON to get a separate copy. Variables are
            // then resolved into that copy, and the shared Definition keeps its placeholders for
            // the next run.
            var def = JObject.FromObject(Definition).ToObject<SmtpActionDefinition>()
                      ?? new SmtpActionDefinition();
            await resolver.ResolveObjectAsync(def, ct);

            var mail = new ComposedMail
            {
                From = def.From, FromName = def.FromName,
                To = def.To, Cc = def.Cc, Bcc = def.Bcc, Subject = def.Subject
            };

            var bodyContent = await Helper.LoadContentFromFileAsync(def.Body, ct);
            // Inline images are embedded before variables are resolved. Image paths are taken
            // relative to the body file's own folder, and they must be read from the raw template
            // text.
            bodyContent = mail.InlineImages.Embed(
                bodyContent, MailInlineImages.FolderOf(def.Body));
            var resolvedBody = await resolver.ResolveValueAsync(bodyContent);
            var body = resolvedBody?.ToString() ?? "";

            var signatureContent = await Helper.LoadContentFromFileAsync(def.Signatur, ct);
            signatureContent = mail.InlineImages.Embed(
                signatureContent, MailInlineImages.FolderOf(def.Signatur));
            var resolvedSignature = await resolver.ResolveValueAsync(signatureContent);
            var signature = resolvedSignature?.ToString() ?? "";

            // When either part is HTML, both parts are turned into HTML so they can be joined. The
            // signature is only added, after a <br>, when it has content. In plain text the
            // newline is always appended, even when the signature is empty.
            mail.Body = MailText.LooksLikeHtml(body) || MailText.LooksLikeHtml(signature)
                ? $"{PartToHtml(body)}{(string.IsNullOrWhiteSpace(signature) ? "" : "<br>" + Environment.NewLine + PartToHtml(signature))}"
                : $"{body}{Environment.NewLine}{signature}";

            mail.Attachments = ParseAttachments(def.Attachments);
            App.Logger?.Log(LogLevel.Trace, wf.Name, AgentType, LogJson.Obj(
                ("VariablesResolved", mail.To, mail.Subject, def.Attachments)));

            return (def, mail);
        }

        /// <summary>
        /// Matching is trimmed and case-insensitive, so " fail " counts. Any other value, including
        /// null, counts as not failing.
        /// </summary>
        private static bool IsFail(string? value) =>
            string.Equals(value?.Trim(), "Fail", StringComparison.OrdinalIgnoreCase);

        private static MailPreviewMail ToPreview(ComposedMail mail) => new(
            string.IsNullOrWhiteSpace(mail.FromName) ? mail.From : $"{mail.FromName} <{mail.From}>",
            mail.To, mail.Cc, mail.Bcc,
            MailText.OneLine(mail.Subject), MailText.ToHtml(mail.Body),
            mail.Attachments.Select(a => (a.Name, a.Path)).ToList(),
            mail.InlineImages.Images);

        /// <summary>
        /// Shows the assembled email before it is sent, and gathers the user's answer.
        /// Returns whether to send it and, when not, why. Rejects unknown settings rather
        /// than guessing - a typo must not silently turn off the preview it asked for.
        /// </summary>
        private static async Task<(bool Send, string WhyNot)> PreviewBeforeSendingAsync(
            SmtpActionDefinition def, ComposedMail mail, JObject preview,
            string workflow, CancellationToken ct)
        {
            // Empty or missing settings mean the defaults: wait until the user answers, and don't
            // send on timeout.
            var wait = (def.PreviewWait ?? "").Trim().ToLowerInvariant();
            var timed = wait switch
            {
                "" or "untilanswer" => false,
                "timeout" => true,
                _ => throw new ArgumentException(
                    $"Unknown PreviewWait '{def.PreviewWait}'. Use UntilAnswer or Timeout.")
            };
            var onTimeout = (def.PreviewOnTimeout ?? "").Trim().ToLowerInvariant();
            var sendOnTimeout = onTimeout switch
            {
                "" or "dontsend" => false,
                "send" => true,
                _ => throw new ArgumentException(
                    $"Unknown PreviewOnTimeout '{def.PreviewOnTimeout}'. Use DontSend or Send.")
            };

            // Validated up front - the answer (and "Send" with it) is thrown away when the
            // email is not sent, so a typo there would otherwise lie dormant until needed.
            var onNotSent = (def.PreviewIfNotSent ?? "").Trim().ToLowerInvariant();
            if (!(onNotSent is "" or "continue" or "fail"))
                throw new ArgumentException(
                    $"Unknown PreviewIfNotSent '{def.PreviewIfNotSent}'. Use Continue or Fail.");

            // A timed wait of zero or less seconds would end before the window could be answered,
            // so it is refused.
            if (timed && def.PreviewTimeoutSeconds <= 0)
                throw new ArgumentException("PreviewTimeoutSeconds must be more than 0 with PreviewWait: Timeout.");

            var shown = ToPreview(mail);
            App.Logger?.Log(LogLevel.Info, workflow, "SMTP", LogJson.Obj(("MailPreviewOpen",
                mail.To, shown.Subject, timed ? def.PreviewTimeoutSeconds : 0)));

            MailPreviewAnswer answer;
            // UserPrompts.One allows one user prompt at a time across running workflows. It is
            // released in finally so a failed or cancelled dialog cannot block later prompts.
            await UserPrompts.One.WaitAsync(ct);
            try
            {
                answer = await MailPreviewWindow.ConfirmAsync(
                    shown, timed ? TimeSpan.FromSeconds(def.PreviewTimeoutSeconds) : Timeout.InfiniteTimeSpan,
                    sendOnTimeout, ct);
            }
            finally { UserPrompts.One.Release(); }

            var send = answer.Outcome == MailPreviewOutcome.Send
                       || (answer.Outcome == MailPreviewOutcome.TimedOut && sendOnTimeout);
            // An edit only counts when the email goes out. Changes made before a cancel are thrown
            // away.
            var edited = send && answer.Edited(shown);

            // A timeout that is allowed to send counts as "Sent", so Outcome only shows "TimedOut"
            // when the timeout stopped the email.
            preview["Outcome"] = answer.Outcome switch
            {
                MailPreviewOutcome.Cancelled => "Cancelled",
                MailPreviewOutcome.TimedOut when !sendOnTimeout => "TimedOut",
                _ => "Sent"
            };
            preview["Edited"] = edited;

            // Only recipients, subject and body can be edited. Attachments and inline images stay
            // as composed. A null Html leaves the composed body in place.
            if (send)
            {
                mail.To = answer.To;
                mail.Cc = answer.Cc;
                mail.Bcc = answer.Bcc;
                mail.Subject = answer.Subject;
                if (answer.Html != null) mail.Body = answer.Html;
            }

            App.Logger?.Log(LogLevel.Info, workflow, "SMTP", LogJson.Obj(("MailPreviewEnd",
                preview["Outcome"]?.ToString(), edited, mail.To)));

            // This is only used when the email is not sent. At that point the outcome is either
            // Cancelled or a timeout without sending, so the else branch can only mean a timeout.
            var why = answer.Outcome == MailPreviewOutcome.Cancelled
                ? "The user cancelled the email in the preview."
                : $"Nobody answered the preview within {def.PreviewTimeoutSeconds} seconds; the email was not sent.";
            return (send, send ? "" : why);
        }

        /// <summary>
        /// The composed email, for the designer's preview button - the very same assembly
        /// the agent uses, so what is shown cannot differ from what is sent.
        /// </summary>
        internal async Task<(MailPreviewMail Mail, List<string> Warnings)> PreviewAsync(
            WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct)
        {
            var (_, mail) = await ComposeAsync(wf, ctx, ct);
            var warnings = new List<string>(mail.InlineImages.Warnings);
            var shown = ToPreview(mail);

            // Any "{{...}}" left in recipients, subject or body means a variable was not resolved.
            // It is reported as a warning, not an error, so the designer still sees the preview.
            if (System.Text.RegularExpressions.Regex.IsMatch(
                    shown.To + shown.Subject + shown.Html, @"\{\{[^}]+\}\}"))
                warnings.Add(Loc.Get("MailPreview_Unresolved"));
            // Concatenation is enough here: the result is blank only when all three fields are
            // blank.
            if (string.IsNullOrWhiteSpace(shown.To + shown.Cc + shown.Bcc))
                warnings.Add(Loc.Get("MailPreview_NoRecipient"));

            return (shown, warnings);
        }

        /// <summary>
        /// Each entry is a path, optionally renamed - <c>"C\file.pdf>document.pdf"</c>,
        /// because the file on disk rarely has the name the recipient should see. Without
        /// a rename the attachment keeps its own name. The rename may itself
        /// use variables: <c>"{{_init_basedir}}\{{_init_Ausweiser}}.pdf>{{_init_Ausweiser}}.pdf"</c>.
        /// </summary>
        private static List<MailAttachment> ParseAttachments(string input)
        {
            var list = new List<MailAttachment>();
            // Entries are separated by commas, semicolons or line breaks. A path that itself
            // contains a comma or semicolon is therefore read as two entries.
            foreach (var raw in input.Split(new[] { ',', ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var cut = raw.IndexOf('>');
                var path = (cut < 0 ? raw : raw[..cut]).Trim();

                // Paths that do not exist are skipped without a warning, so a missing file only
                // shows as an absent attachment.
                if (File.Exists(path))
                {
                    var name = cut < 0 ? "" : ConverterHelper.ReplacePlaceholders(raw[(cut + 1)..], path).Trim();
                    // An empty rename such as "a.pdf>" falls back to the file's own name.
                    if (name.Length == 0) name = Path.GetFileName(path);
                    else
                    {
                        if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                            throw new ArgumentException(
                                $"Attachment name '{name}' is not a valid file name.");
                        // "file.pdf>Ausweiser" is a natural way to write it - the
                        // extension belongs to the file anyway, not to the name.
                        if (!Path.HasExtension(name)) name += Path.GetExtension(path);
                    }

                    list.Add(new MailAttachment(path, name));
                }
            }
            return list;
        }

        // An attachment's file and the name it is sent as.
        internal sealed record MailAttachment(string Path, string Name);

        /// <summary>One part of the mail as HTML - left as it is when it already is HTML.</summary>
        internal static string PartToHtml(string part) =>
            MailText.LooksLikeHtml(part) ? part : MailText.TextToHtml(part);

        // The resolved email, with body and signature merged - what the preview shows and what is sent.
        internal sealed class ComposedMail
        {
            public string From = "", FromName = "", To = "", Cc = "", Bcc = "", Subject = "", Body = "";
            public List<MailAttachment> Attachments = new();

            // Embedded into the body first, so a signature may use the same images.
            public MailInlineImages InlineImages = new();
        }

        private static async Task<MimeMessage> BuildMessageAsync(
            string fromMail,
            string? fromName,
            HashSet<string> toList,
            HashSet<string> ccList,
            HashSet<string> bccList,
            string htmlBody,
            string subject,
            List<MailAttachment> attachments,
            IReadOnlyList<InlineImage> inlineImages,
            CancellationToken ct)
        {
            var message = new MimeMessage();
            // A null display name falls back to the address. An empty string is passed on as it
            // is.
            message.From.Add(new MailboxAddress(fromName ?? fromMail, fromMail));

            // The address is also used as the display name. Names from the source text are not
            // kept, since EmailsLists only returns bare addresses.
            foreach (var to in toList) message.To.Add(new MailboxAddress(to, to));
            foreach (var cc in ccList) message.Cc.Add(new MailboxAddress(cc, cc));
            foreach (var bcc in bccList) message.Bcc.Add(new MailboxAddress(bcc, bcc));

            // Header values must be a single line. A subject built from variables could contain
            // line breaks.
            message.Subject = MailText.OneLine(subject);

            // Without an explicit Message-ID the server generates its own - each
            // session a different one, so the duplicate check could never match.
            if (string.IsNullOrEmpty(message.MessageId))
                message.MessageId = MimeKit.Utils.MimeUtils.GenerateMessageId();

            var builder = new BodyBuilder { HtmlBody = MailText.ToHtml(htmlBody) };

            // Linked, not embedded as an attachment - so they appear inline in the HTML
            // body instead of as additional files in the attachment list.
            foreach (var image in inlineImages)
            {
                var linked = builder.LinkedResources.Add(
                    image.FileName, image.Content, ContentType.Parse(image.ContentType));
                linked.ContentId = image.ContentId;
                // ContentLocation is cleared so the body refers to each image only through its
                // Content-ID, which matches the cid references written by the embedding step.
                linked.ContentLocation = null;
            }

            foreach (var (file, name) in attachments)
            {
                // The file is checked again because it may have gone between parsing and building.
                // A file that disappeared is skipped instead of failing the send.
                if (File.Exists(file))
                {
                    var content = await File.ReadAllBytesAsync(file, ct);
                    var mimeType = MimeTypes.GetMimeType(file);
                    builder.Attachments.Add(name, content, ContentType.Parse(mimeType));
                }
            }

            message.Body = builder.ToMessageBody();
            return message;
        }

        private static async Task<(string msg, bool success)> SendViaSmtpAsync(
            MimeMessage message,
            string smtpServer,
            int smtpPort,
            string smtpUser,
            string smtpPass,
            bool useSsl,
            int timeout,
            CancellationToken ct)
        {
            try
            {
                using var client = new MailKit.Net.Smtp.SmtpClient();
                // Timeout is configured in seconds, but MailKit takes milliseconds. For example,
                // 30 becomes 30000.
                client.Timeout = timeout * 1000;
                await client.ConnectAsync(smtpServer, smtpPort,
                    useSsl ? SecureSocketOptions.Auto : SecureSocketOptions.None, ct);

                // With no user set the server is used without authentication, and the password is
                // ignored.
                if (!string.IsNullOrWhiteSpace(smtpUser))
                    await client.AuthenticateAsync(smtpUser, smtpPass, ct);

                await client.SendAsync(message, ct);
                // A quit failure after SendAsync ends up in the catch and is reported as an SMTP
                // error, even though the message was already handed over.
                await client.DisconnectAsync(true, ct);

                return ("Email sent successfully", true);
            }
            catch (Exception ex)
            {
                // The exception is flattened into a message, so cancellation during the send also
                // becomes a failed send and is not rethrown.
                return ("SMTP Error: " + ex.Message, false);
            }
        }

        /// <summary>
        /// Common names for the Sent folder, tried when neither a name nor the server's
        /// special-use attribute found one - IMAP has no portable "Sent" trail.
        /// </summary>
        public static readonly string[] SentFolderNames =
        {
            "Gesendet", "Gesendete Objekte", "Gesendete Elemente", "Gesendete Nachrichten",
            "Sent", "Sent Items", "Sent Messages", "Sent Mail"
        };

        /// <summary>What saving the copy in the Sent folder did.</summary>
        private sealed record SentCopy(string Status, string? Folder, string Message);

        /// <summary>
        /// Saves a copy of the sent email in the Sent folder over IMAP, unless it is there already.
        /// </summary>
        private static async Task<SentCopy> SaveInSentAsync(
            MimeMessage message, SmtpActionDefinition def, string? workflow, CancellationToken ct)
        {
            var server = (def.ImapServer ?? "").Trim();
            var wanted = (def.SentFolder ?? "").Trim();
            if (server.Length == 0)
                return new SentCopy("Failed", null, "No IMAP server set (ImapServer)");

            // Empty IMAP credentials fall back to the SMTP ones, since both are usually the same
            // mailbox account.
            var user = string.IsNullOrEmpty(def.ImapUser) ? def.SmtpUser : def.ImapUser;
            var pass = string.IsNullOrEmpty(def.ImapPassword) ? def.SmtpPassword : def.ImapPassword;

            try
            {
                using var imap = new ImapClient();
                // The IMAP session uses the same per-operation timeout as SMTP, also converted
                // from seconds.
                imap.Timeout = def.Timeout * 1000;
                // Auto is always used here. UseSsl applies only to SMTP.
                await imap.ConnectAsync(server, def.ImapPort, SecureSocketOptions.Auto, ct);
                await imap.AuthenticateAsync(user, pass, ct);

                var (folder, how, all) = await FindSentFolderAsync(imap, wanted, ct);
                if (folder == null)
                {
                    await imap.DisconnectAsync(true, ct);
                    var known = string.Join(", ", all.Select(f => f.FullName));
                    return new SentCopy("Failed", null, wanted.Length > 0
                        ? $"Folder '{wanted}' not found. Folders: {known}"
                        : $"No Sent folder found; set SentFolder to one of: {known}");
                }

                App.Logger?.Log(LogLevel.Info, workflow, "SMTP",
                    LogJson.Obj(("SentFolderSelected", folder.FullName, how)));

                // The duplicate check uses the Message-ID that BuildMessageAsync set. Running the
                // step again with the same message object therefore does not add a second copy.
                var present = await ContainsMessageAsync(folder, message.MessageId, ct);
                if (!present)
                    await folder.AppendAsync(message, MessageFlags.Seen, ct);

                await imap.DisconnectAsync(true, ct);
                return present
                    // No copy is made in that case, so nothing is saved into a folder a second time.
                    ? new SentCopy("AlreadyPresent", folder.FullName,
                        $"Already in '{folder.FullName}', not saved again")
                    : new SentCopy("Saved", folder.FullName, $"Saved in '{folder.FullName}'");
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested) { throw; }
            catch (Exception ex)
            {
                return new SentCopy("Failed", null, "IMAP Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Picks the Sent folder: a name the workflow gave wins, then the server's own
        /// special-use flag (\Sent - what Dovecot, Outlook and Exchange set on a sent
        /// folder), then the folder names every mail program uses.
        /// <para>
        /// Folders of every personal namespace are listed, not just the top level - with
        /// most mail stores (Dovecot, UW-IMAP, Courier) the INBOX sits in a namespace of
        /// its own (a dotted prefix such as "INBOX.", or "Maildir/"), and the folders the
        /// recipient actually browses with lie inside it. Asking the top level alone
        /// found only the root folders themselves - the Sent one lives inside them.
        /// </para>
        /// </summary>
        public static async Task<(IMailFolder? folder, string how, List<IMailFolder> all)>
            FindSentFolderAsync(ImapClient imap, string wanted, CancellationToken ct)
        {
            var all = new List<IMailFolder>();
            // Without personal namespaces, an empty root with '/' as separator lists the top level
            // as the only place to look.
            var namespaces = imap.PersonalNamespaces.Count > 0
                ? imap.PersonalNamespaces.ToList()
                : new List<FolderNamespace> { new('/', "") };   // No namespaces - everything at the top level.
            foreach (var ns in namespaces)
                all.AddRange(await imap.GetFoldersAsync(ns, false, ct));

            if (!string.IsNullOrWhiteSpace(wanted))
            {
                wanted = wanted.Trim();
                var named = all.FirstOrDefault(f => f.FullName.Equals(wanted, StringComparison.OrdinalIgnoreCase))
                            ?? all.FirstOrDefault(f => f.Name.Equals(wanted, StringComparison.OrdinalIgnoreCase));
                // Once a name is given, no fallback is tried. A name that is not found returns
                // null, and the caller lists the folders that do exist.
                return (named, "SentFolder", all);
            }

            // The capability mask is tested bitwise, so either SPECIAL-USE or the older XLIST is
            // enough to ask for the special folder.
            if ((imap.Capabilities & (ImapCapabilities.SpecialUse | ImapCapabilities.XList)) != 0)
            {
                try
                {
                    var special = imap.GetFolder(SpecialFolder.Sent);
                    if (special != null) return (special, "SpecialUse", all);
                }
                catch (NotSupportedException) { /* An older server that does CAPABILITY poorly - carry on by name. */ }
            }

            // The listed folders' own attributes are checked as well, which covers servers that
            // flag \Sent without advertising the capability.
            var ours = all.FirstOrDefault(f => f.Attributes.HasFlag(FolderAttributes.Sent));
            if (ours != null) return (ours, "SpecialUse", all);

            // The array order decides the match when several names exist. German names come first.
            foreach (var name in SentFolderNames)
            {
                var byName = all.FirstOrDefault(f => f.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (byName != null) return (byName, "Name", all);
            }

            return (null, "", all);
        }

        /// <summary>
        /// Whether the folder already holds a message with this Message-ID.
        /// <para>
        /// A missing Message-ID or a failed search counts as not present.
        /// </para>
        /// </summary>
        private static async Task<bool> ContainsMessageAsync(IMailFolder folder, string? messageId, CancellationToken ct)
        {
            if (string.IsNullOrEmpty(messageId)) return false;
            try
            {
                // Read-only access is enough for a search. Closing without expunge leaves deletion
                // flags in the folder untouched.
                await folder.OpenAsync(FolderAccess.ReadOnly, ct);
                var hits = await folder.SearchAsync(SearchQuery.HeaderContains("Message-ID", messageId), ct);
                await folder.CloseAsync(expunge: false, ct);
                return hits.Count > 0;
            }
            catch (Exception ex) when (ex is not OperationCanceledException) { return false; }
        }

        public static HashSet<string> EmailsLists(string text)
        {
            var results = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(text)) return results;

            var parts = text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var part in parts)
            {
                var address = part.Trim();

                if (Regex.IsMatch(address, @"^[^\s@]+@[^\s@]+\.[^\s@]+$"))
                    results.Add(address);

                else if (File.Exists(address))
                    foreach (var line in File.ReadLines(address))
                        foreach (var a in line.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            var addr = a.Trim();
                            if (Regex.IsMatch(addr, @"^[^\s@]+@[^\s@]+\.[^\s@]+$"))
                                results.Add(addr);
                        }
            }

            return results;
        }
    }
}

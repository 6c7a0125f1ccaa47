/*
 * Sends a mail, saves it as a draft, or opens it in Outlook on the web through Microsoft Graph.
 * ExecuteAsync resolves variables in a copy of the definition, parses recipients, body, signature,
 * inline pictures and file attachments, and builds the Graph message JSON. It then either posts
 * everything to sendMail in one call or creates a draft, adds files one at a time through
 * AttachAsync, and sends, keeps or opens that draft. Every Graph call except upload chunks goes
 * through CallAsync, which retries throttling and outage answers and turns other errors into
 * readable text through Describe. The entry object is filled step by step and becomes the single
 * result row in the finally block, whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions
{

    /// <summary>
    /// Microsoft 365 mail through the Graph API.
    /// </summary>
    public class Outlook365Action : BaseAction<Outlook365ActionDefinition>, IHasSchema
    {

        /// <summary>
        /// Used as base address whenever the connector's client has none or points at a host
        /// without "graph.microsoft" in it.
        /// </summary>
        private const string GraphBase = "https://graph.microsoft.com/v1.0/";

        /// <summary>
        /// Counts raw bytes of all files plus all inline pictures; contentBytes carries them
        /// base64-encoded, about four thirds as many characters. Example: two 1,500,000-byte files
        /// sum to 3,000,000, above the limit, so the draft route is taken even in Send mode.
        /// </summary>
        private const long InlineLimit = 2_800_000;

        /// Attachments from 3 MB on go through an upload session instead of inline.
        private const long SmallAttachment = 3_000_000;

        /// Upload sessions want chunks in multiples of 320 KiB; larger than 4 MB is refused.
        private const int UploadChunk = 10 * 320 * 1024;

        /// Upload chunks can be large and the server needs time to accept
        /// them; the connector client is the wrong place for this - its timeout applies to
        /// calls to Graph as well.
        private static readonly HttpClient Upload = new() { Timeout = TimeSpan.FromMinutes(10) };

        public override string AgentType => "Outlook365";
        public override string Version => "1.0.0";
        public JObject InputSchema => Definition.InputSchema;
        public JObject OutputSchema => Definition.OutputSchema;

        /// <summary>
        /// Always returns the result: a cancelled token marks it Cancelled and rethrows, while any
        /// other exception is recorded as Failed and swallowed, so callers must check Status.State.
        /// </summary>
        public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
        {
            // The result carries the unresolved definition, before any variables are filled in.
            var result = CreateResult(JObject.FromObject(Definition));
            // Seeded with the raw configured values so an early failure still reports what was
            // asked for; the parsed values replace them once parsing succeeds.
            var entry = new JObject
            {
                ["Mode"] = Definition.Mode,
                ["From"] = Definition.From,
                ["To"] = Definition.To,
                ["Subject"] = Definition.Subject
            };
            App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
            {
                Message = "Outlook365ActionStart", Definition.Connector, Definition.Mode, Definition.To
            }));

            try
            {
                var resolver = HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), true);
                // A JSON round trip gives a separate copy, so resolving variables in it leaves the
                // shared Definition untouched for later runs.
                var def = JObject.FromObject(Definition).ToObject<Outlook365ActionDefinition>() ?? new Outlook365ActionDefinition();
                await resolver.ResolveObjectAsync(def, ct);

                // The mail, built with the helpers the MAPI step uses.
                var warnings = new List<string>();
                // Send is passed as the default; the switch further down treats every mode other
                // than Send and Draft as Display.
                var mode = MailInput.ParseChoice(def.Mode, "Mode", GraphMode.Send);
                // An empty From selects the signed-in user's own mailbox when the mailbox path is
                // built.
                var from = def.From?.Trim() ?? "";
                var to = MailInput.ParseRecipients(def.To, "To");
                var cc = MailInput.ParseRecipients(def.Cc, "Cc");
                var bcc = MailInput.ParseRecipients(def.Bcc, "Bcc");
                var replyTo = MailInput.ParseRecipients(def.ReplyTo, "ReplyTo");
                var subject = MailText.OneLine(def.Subject);
                // Only MissingAttachments set to Skip turns on skipping; with the Error default a
                // missing file stays an error, while skipped ones add to warnings.
                var files = MailInput.CollectAttachments(def.Attachments!,
                    MailInput.ParseChoice(def.MissingAttachments, "MissingAttachments", MissingAttachment.Error) == MissingAttachment.Skip,
                    warnings, "Attachment");
                var bodyImages = new MailInlineImages();
                var signatureImages = new MailInlineImages();
                var body = await MailInput.LoadTextAsync(def.Body, resolver, ct, bodyImages);
                var signature = await MailInput.LoadTextAsync(def.Signatur, resolver, ct, signatureImages);
                // Auto picks HTML when either the body or the signature looks like HTML, so an
                // HTML signature turns a plain body into HTML as well.
                var isHtml = MailInput.ParseChoice(def.BodyFormat, "BodyFormat", MailBodyFormat.Auto) switch
                {
                    MailBodyFormat.Html => true,
                    MailBodyFormat.Text => false,
                    _ => MailText.LooksLikeHtml(body) || MailText.LooksLikeHtml(signature)
                };
                var content = MailInput.ComposeBody(body, signature, isHtml);
                var images = new List<InlineImage>();
                // Pictures and their warnings are kept only for HTML mail; signature pictures are
                // dropped when the signature is empty.
                if (isHtml)
                    foreach (var set in new[] { bodyImages, signature.Length > 0 ? signatureImages : null })
                    {
                        if (set == null) continue;
                        images.AddRange(set.Images);
                        warnings.AddRange(set.Warnings);
                    }
                var importance = MailInput.ParseChoice(def.Importance, "Importance", MailImportance.Normal);
                var saveToSent = MailInput.ParseBool(def.SaveToSentItems);

                // From here the entry reports parsed values, e.g. recipient addresses joined with
                // "; ".
                entry["Mode"] = mode.ToString();
                entry["From"] = from;
                entry["To"] = string.Join("; ", to.Select(r => r.Address));
                entry["Cc"] = string.Join("; ", cc.Select(r => r.Address));
                entry["Bcc"] = string.Join("; ", bcc.Select(r => r.Address));
                entry["Subject"] = subject;
                entry["Attachments"] = new JArray(files);

                // Recipient arrays may be empty; Graph receives them as empty lists.
                var message = new JObject
                {
                    ["subject"] = subject,
                    ["body"] = new JObject { ["contentType"] = isHtml ? "HTML" : "Text", ["content"] = content },
                    ["toRecipients"] = Recipients(to),
                    ["ccRecipients"] = Recipients(cc),
                    ["bccRecipients"] = Recipients(bcc),
                    ["replyTo"] = Recipients(replyTo),
                    ["importance"] = importance.ToString().ToLowerInvariant(),
                    ["isReadReceiptRequested"] = MailInput.ParseBool(def.ReadReceipt),
                    ["isDeliveryReceiptRequested"] = MailInput.ParseBool(def.DeliveryReceipt)
                };
                var mailbox = from.Length == 0 ? "me" : "users/" + Uri.EscapeDataString(from);
                // The connector client is disposed when the method ends, after every Graph call
                // below.
                using var http = await CreateClientAsync(def.Connector, def.Timeout, ct);

                // Files and pictures within InlineLimit travel inside the message; above it the
                // pictures stay there and each file goes to the saved draft on its own.
                var inline = files.Sum(f => new FileInfo(f).Length) + images.Sum(i => (long)i.Content.Length) <= InlineLimit;
                var attachments = new JArray(images.Select(InlineAttachment));
                if (inline)
                    foreach (var file in files)
                        attachments.Add(await FileAttachmentAsync(file, ct));
                // The attachments property is left out altogether when there is nothing to attach.
                if (attachments.Count > 0) message["attachments"] = attachments;

                string outcome;
                // The single sendMail call is used only for Send with everything inline; every
                // other case creates a draft first.
                if (mode == GraphMode.Send && inline)
                {
                    await CallAsync(http, HttpMethod.Post, $"{mailbox}/sendMail",
                        new JObject { ["message"] = message, ["saveToSentItems"] = saveToSent }, ct);
                    entry["Status"] = "Sent";
                    outcome = "Microsoft 365 accepted the mail for sending.";
                }
                else
                {
                    // The draft already holds pictures and, when inline, all files; its id
                    // addresses the later attach and send calls.
                    var draft = await CallAsync(http, HttpMethod.Post, $"{mailbox}/messages", message, ct);
                    var id = draft?["id"]?.ToString() ?? throw new InvalidOperationException("Microsoft Graph returned no id for the draft.");
                    var webLink = draft?["webLink"]?.ToString() ?? "";
                    // Above the limit each file is added to the saved draft separately, in list
                    // order.
                    if (!inline)
                        foreach (var file in files)
                            await AttachAsync(http, $"{mailbox}/messages/{Uri.EscapeDataString(id)}", file, ct);

                    switch (mode)
                    {
                        case GraphMode.Send:
                            // Sending a saved draft takes no SaveToSentItems setting, hence the
                            // warning below when it was false.
                            await CallAsync(http, HttpMethod.Post, $"{mailbox}/messages/{Uri.EscapeDataString(id)}/send", null, ct);
                            if (!saveToSent)
                                warnings.Add("SaveToSentItems \"false\" cannot apply to a mail with large attachments: Microsoft 365 keeps it in Sent Items.");
                            entry["Status"] = "Sent";
                            outcome = "Microsoft 365 accepted the mail for sending.";
                            break;
                        case GraphMode.Draft:
                            entry["Status"] = "Saved";
                            outcome = "Mail saved to Drafts.";
                            break;
                        // Covers Display: the web link is opened with the system shell, so it
                        // needs a desktop session on this machine.
                        default:
                            if (webLink.Length == 0)
                                throw new InvalidOperationException("Microsoft Graph returned no web link for the draft.");
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(webLink) { UseShellExecute = true });
                            entry["Status"] = "Displayed";
                            outcome = "Mail opened in Outlook on the web.";
                            break;
                    }
                    // A sent draft no longer lives in Drafts, so id and link are reported only for
                    // saved or displayed mail.
                    if (mode != GraphMode.Send)
                    {
                        entry["MessageId"] = id;
                        entry["WebLink"] = webLink;
                    }
                }

                // Example: outcome "Mail saved to Drafts." plus one warning gives both sentences
                // joined by a space.
                entry["Message"] = string.Join(" ", new[] { outcome }.Concat(warnings));
                result.Status.Warnings.AddRange(warnings);
                result.Status.State = "Completed";
                App.Logger?.Log(warnings.Count > 0 ? LogLevel.Warning : LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
                {
                    Message = "Outlook365ActionSuccess", Result = entry["Status"]?.ToString(), To = entry["To"]?.ToString(), Warnings = warnings
                }));
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                // Only cancellation of this step's own token counts as Cancelled; an
                // OperationCanceledException from an HttpClient timeout lands in the general catch
                // as Failed.
                result.Status.State = "Cancelled";
                throw;
            }
            catch (Exception ex)
            {
                // The exception is not rethrown; the error text goes to both the status errors and
                // the result row.
                result.Status.State = "Failed";
                result.Status.Errors.Add(ex.Message);
                entry["Status"] = "Error";
                entry["Message"] = ex.Message;
                App.Logger?.Log(LogLevel.Error, wf.Name, AgentType, LogJson.Obj(new
                {
                    Message = "Outlook365ActionError", Error = ex.Message, Stack = ex.StackTrace
                }));
            }
            finally
            {
                result.Status.MarkEnd();
                // Sent, Saved or Displayed count as one success, Error as one failure; a cancelled
                // run usually has no Status and counts as neither.
                var status = entry["Status"]?.ToString() ?? "";
                result.Response = new JObject
                {
                    ["Results"] = new JArray { entry },
                    ["SuccessCount"] = status is "Sent" or "Saved" or "Displayed" ? 1 : 0,
                    ["ErrorCount"] = status == "Error" ? 1 : 0
                };
                result.Meta = new JObject { ["Host"] = Environment.MachineName };
                // The output is published for later steps on every path, including failure and
                // cancellation.
                ctx.SetActionOutput(this, result);
                App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new { Message = "Outlook365ActionEnd" }));
            }
            return result;
        }

        /// <summary>
        /// Fails early, before any network call, when the connector name is empty, unknown, not
        /// OAuth2, or has neither access nor refresh token.
        /// </summary>
        private static async Task<HttpClient> CreateClientAsync(string name, int timeoutSeconds, CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Connector is empty. Enter the name of the Microsoft connector (Connectors page).");

            var service = ConnectorService.Instance;
            var connector = await service.GetByNameAsync(name.Trim())
                ?? throw new InvalidOperationException($"No connector named \"{name}\". Create one from the template \"Microsoft Outlook Mail\" on the Connectors page.");
            if (connector.AuthType != AuthType.OAuth2)
                throw new InvalidOperationException($"Connector \"{name}\" is not an OAuth2 connector. Create it from the template \"Microsoft Outlook Mail\".");
            // Either token is enough here; refreshing an expired access token is left to the
            // client ConnectorHttp creates.
            if (string.IsNullOrEmpty(connector.AccessToken) && string.IsNullOrEmpty(connector.RefreshToken))
                throw new InvalidOperationException($"Connector \"{name}\" is not signed in. Open it on the Connectors page and click Authorize.");

            var http = ConnectorHttp.CreateClient(connector, service.Repository, service.Engine);
            // A Timeout of zero or less falls back to 100 seconds.
            http.Timeout = TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : 100);
            // Keeps a connector base address only if it already points at Graph, so relative paths
            // like "me/sendMail" always resolve against Graph.
            if (http.BaseAddress == null || !http.BaseAddress.Host.Contains("graph.microsoft", StringComparison.OrdinalIgnoreCase))
                http.BaseAddress = new Uri(GraphBase);
            return http;
        }

        /// Result of a call or null for an empty answer. Errors become messages a human can act on.
        private static async Task<JObject?> CallAsync(
            HttpClient http, HttpMethod method, string path, JObject? payload, CancellationToken ct)
        {
            // At most four attempts; only 429, 503 and 504 are retried, any other failure throws
            // on the first try.
            for (int attempt = 1; ; attempt++)
            {
                // A fresh request and content are built each attempt because an HttpRequestMessage
                // cannot be sent twice.
                using var request = new HttpRequestMessage(method, path);
                if (payload != null)
                    request.Content = new StringContent(payload.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json");

                using var response = await http.SendAsync(request, ct);
                var text = await response.Content.ReadAsStringAsync(ct);
                if (response.IsSuccessStatusCode)
                    return text.Length > 0 && text.TrimStart().StartsWith("{") ? JObject.Parse(text) : null;

                if (attempt < 4 && (response.StatusCode == System.Net.HttpStatusCode.TooManyRequests
                    || response.StatusCode is System.Net.HttpStatusCode.ServiceUnavailable or System.Net.HttpStatusCode.GatewayTimeout))
                {
                    // Waits for Retry-After when given as a delay, otherwise 2, 4 and 8 seconds
                    // after attempts 1, 2 and 3; a date-form Retry-After has no Delta and uses the
                    // fallback.
                    await Task.Delay(response.Headers.RetryAfter?.Delta ?? TimeSpan.FromSeconds(Math.Pow(2, attempt)), ct);
                    continue;
                }
                throw new InvalidOperationException(Describe(response.StatusCode, text, path));
            }
        }

        private static string Describe(System.Net.HttpStatusCode status, string body, string path)
        {
            // The raw body stays the detail when it is not JSON.
            var detail = body;
            try
            {
                var error = JObject.Parse(body)["error"];
                detail = $"{error?["code"]}: {error?["message"]}";
            }
            catch (JsonException) { /* not every answer is JSON */ }

            // Hints depend on status and on whether the path names another mailbox; upload URLs
            // are absolute, so they never get the mailbox-specific hints.
            var hint = status == System.Net.HttpStatusCode.Unauthorized
                ? " Sign in again: open the connector and click Authorize."
                : status == System.Net.HttpStatusCode.Forbidden && path.StartsWith("users/")
                    ? " The signed-in user may not send from this mailbox (needs Send As / Send on Behalf, and the scopes Mail.Send.Shared and Mail.ReadWrite.Shared)."
                : status == System.Net.HttpStatusCode.Forbidden
                    ? " Permission missing: the connector's scopes need Mail.Send, and Mail.ReadWrite for drafts or large attachments; then authorize again."
                : status == System.Net.HttpStatusCode.NotFound && path.StartsWith("users/")
                    ? " The mailbox in From was not found, or you have no access to it."
                    : "";
            // Example: a 401 gives "Microsoft Graph 401: code: message" followed by the sign-in
            // hint.
            return $"Microsoft Graph {(int)status}: {detail}{hint}";
        }

        /// One `emailAddress` element per recipient.
        private static JArray Recipients(IEnumerable<MailRecipient> list) => new JArray(list.Select(r => new JObject
        {
            // Display name makes the email client show the name and not the address
            ["emailAddress"] = string.IsNullOrWhiteSpace(r.Name) ? new JObject { ["address"] = r.Address }
                                                               : new JObject { ["address"] = r.Address, ["name"] = r.Name }
        }));

        /// A file attachment with its bytes inline, base64-encoded.
        private static async Task<JObject> FileAttachmentAsync(string file, CancellationToken ct) => new()
        {
            ["@odata.type"] = "#microsoft.graph.fileAttachment",
            ["name"] = Path.GetFileName(file),
            ["contentType"] = MimeTypes.GetMimeType(file),
            ["contentBytes"] = Convert.ToBase64String(await File.ReadAllBytesAsync(file, ct))
        };

        /// An inline picture belongs to the HTML body through `contentId`.
        private static JObject InlineAttachment(InlineImage image) => new()
        {
            ["@odata.type"] = "#microsoft.graph.fileAttachment",
            ["name"] = image.FileName,
            ["contentType"] = image.ContentType,
            ["contentBytes"] = Convert.ToBase64String(image.Content),
            ["contentId"] = image.ContentId,
            ["isInline"] = true,
        };

        /// Small files go inline; larger ones through an upload session that is filled in chunks,
        /// so no large file sits in memory whole.
        private static async Task AttachAsync(HttpClient http, string draftPath, string file, CancellationToken ct)
        {
            // The size is read once and drives both the branch and the upload session's declared
            // size and ranges.
            var size = new FileInfo(file).Length;
            // Files under 3,000,000 bytes are posted whole as one fileAttachment; those at or
            // above go through an upload session.
            if (size < SmallAttachment)
            {
                await CallAsync(http, HttpMethod.Post, $"{draftPath}/attachments", await FileAttachmentAsync(file, ct), ct);
                return;
            }

            // The session is opened with the exact file size, which the Content-Range totals below
            // must match.
            var session = await CallAsync(http, HttpMethod.Post, $"{draftPath}/attachments/createUploadSession",
                new JObject
                {
                    ["AttachmentItem"] = new JObject { ["attachmentType"] = "file", ["name"] = Path.GetFileName(file), ["size"] = size, ["contentType"] = MimeTypes.GetMimeType(file) }
                }, ct);
            var url = session?["uploadUrl"]?.ToString() ?? throw new InvalidOperationException($"Microsoft Graph returned no upload URL for {Path.GetFileName(file)}.");

            await using var stream = File.OpenRead(file);
            // One buffer is reused for every chunk, so memory stays at one chunk whatever the file
            // size.
            var buffer = new byte[UploadChunk];
            for (long offset = 0; offset < size;)
            {
                // Reads exactly a full chunk or the remainder; a file that shrank since its size
                // was taken throws instead of sending a short range.
                var read = await stream.ReadAtLeastAsync(buffer, (int)Math.Min(UploadChunk, size - offset), throwOnEndOfStream: true, ct);
                using var request = new HttpRequestMessage(HttpMethod.Put, url) { Content = new ByteArrayContent(buffer, 0, read) };
                // Example for 7,000,000 bytes: ranges 0-3276799, 3276800-6553599 and
                // 6553600-6999999, each with total 7000000.
                request.Content.Headers.ContentRange = new System.Net.Http.Headers.ContentRangeHeaderValue(offset, offset + read - 1, size);
                // Chunks go out through the static Upload client to the absolute session URL,
                // without CallAsync's retries, so any failed chunk ends the upload.
                using var response = await Upload.SendAsync(request, ct);
                if (!response.IsSuccessStatusCode)
                    throw new InvalidOperationException($"Upload of {Path.GetFileName(file)} failed: {Describe(response.StatusCode, await response.Content.ReadAsStringAsync(ct), url)}");
                offset += read;
            }
        }

        /// <summary>
        /// Display has no case of its own in ExecuteAsync; it is reached through the switch's
        /// default branch.
        /// </summary>
        private enum GraphMode
        {
            Send,
            Draft,
            Display,
        }
    }
}

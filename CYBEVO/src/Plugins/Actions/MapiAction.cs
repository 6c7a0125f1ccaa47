/*
 * Builds one e-mail from the action definition and hands it either to Outlook or to a Simple MAPI
 * mail program, then reports a single result entry. ExecuteAsync resolves variables on a copy of
 * the definition and lets BuildMailAsync normalise every option into a MailDraft. A null client
 * from BuildMailAsync means Outlook, and any other value is passed on to SimpleMapi. One warnings
 * list is shared by the build step, the sender and the final message. Every path, failure
 * included, ends in the finally block, which fills Response with SuccessCount and ErrorCount and
 * publishes the result on the workflow context.
 */
using Newtonsoft.Json.Linq;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Sends an e-mail through a mail program installed on this computer. With Client
/// "Outlook" the mail is handed to Outlook; any other Client (empty, "Default" or
/// "Standard" for the default mail program, or the name of a program) goes through
/// Simple MAPI. The mail is sent, opened for the user, or - with Outlook only - saved
/// to Drafts.
/// </summary>
public class MapiAction : BaseAction<MapiActionDefinition>, IHasSchema
{
    public override string AgentType => "MAPI";
    public override string Version => "6.1.0";

    /// <summary>
    /// Both schemas come straight from the definition object, so the action and its definition
    /// describe the same input and output.
    /// </summary>
    public JObject InputSchema => Definition.InputSchema;
    public JObject OutputSchema => Definition.OutputSchema;

    public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
    {
        // The entry starts with the raw configured values, so a failure before BuildMailAsync
        // returns still reports what was asked for.
        var result = CreateResult(JObject.FromObject(Definition));
        var entry = new JObject
        {
            ["Client"] = Definition.Client,
            ["Mode"] = Definition.Mode,
            ["To"] = Definition.To,
            ["Subject"] = Definition.Subject
        };

        App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
        {
            Message = "MapiActionStart", Client = Definition.Client, Mode = Definition.Mode, To = Definition.To
        }));

        try
        {
            var resolver = HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), true);
            // The Newtonsoft round trip creates a separate MapiActionDefinition, so resolving
            // variables changes only def and leaves Definition as configured; a null result falls
            // back to an empty definition.
            var def = JObject.FromObject(Definition).ToObject<MapiActionDefinition>() ?? new MapiActionDefinition();
            await resolver.ResolveObjectAsync(def, ct);

            var warnings = new List<string>();
            var (client, mail) = await BuildMailAsync(def, resolver, warnings, ct);

            // Inside the action a null client stands for Outlook, so the entry shows the name
            // "Outlook" instead.
            entry["Client"] = client ?? "Outlook";
            entry["Mode"] = mail.Mode.ToString();
            entry["To"] = string.Join("; ", mail.To.Select(r => r.Address));
            entry["Cc"] = string.Join("; ", mail.Cc.Select(r => r.Address));
            entry["Bcc"] = string.Join("; ", mail.Bcc.Select(r => r.Address));
            entry["Subject"] = mail.Subject;
            entry["Attachments"] = new JArray(mail.Attachments);

            App.Logger?.Log(LogLevel.Debug, wf.Name, AgentType, LogJson.Obj(new
            {
                Message = "MailPrepared", Client = entry["Client"]?.ToString(), Mode = mail.Mode.ToString(),
                To = entry["To"]?.ToString(), mail.IsHtml, BodyLength = mail.Body.Length, mail.Attachments
            }));

            string message;
            MailOutcome outcome;
            // Outlook path: Cancelled and any other outcome map to an empty message, which the
            // join below drops.
            if (client == null)
            {
                outcome = await OutlookMail.RunAsync(mail, warnings, ct);
                message = outcome switch
                {
                    MailOutcome.Sent => "Outlook accepted the mail for sending.",
                    MailOutcome.Displayed => "Mail opened in Outlook.",
                    MailOutcome.Saved => "Mail saved to Drafts.",
                    _ => ""
                };
            }
            else
            {
                // The Simple MAPI path returns the outcome together with the resolved program,
                // whose Label is used in messages and whose Dll and helper flag go only to the
                // trace log.
                var (extended, target) = await SimpleMapi.RunAsync(mail, client, warnings, ct);
                outcome = extended;
                entry["Program"] = target.Label;

                App.Logger?.Log(LogLevel.Trace, wf.Name, AgentType, LogJson.Obj(new
                {
                    Message = "MapiClient", target.Label, Provider = target.Dll, Bits = target.Via32BitHelper ? 32 : 64
                }));

                message = outcome switch
                {
                    MailOutcome.Sent => target.Label + " confirmed the mail and sends it (it may wait in its outbox until it is online).",
                    MailOutcome.Displayed => "Mail opened in " + target.Label + ".",
                    _ => ""
                };
            }

            // A Cancelled outcome has no message text of its own, so this warning is the one that
            // explains it.
            if (outcome == MailOutcome.Cancelled)
                warnings.Add("The mail was closed without being sent.");

            entry["Status"] = outcome.ToString();
            // Empty parts are dropped before joining. For example, "Mail opened in Outlook." plus
            // one warning "W" gives "Mail opened in Outlook. W", and a cancelled Outlook mail
            // gives only the cancellation warning.
            entry["Message"] = string.Join(" ", new[] { message }.Concat(warnings).Where(m => m.Length > 0));
            result.Status.Warnings.AddRange(warnings);
            // State is Completed for every outcome that returns without an exception, Cancelled
            // included; only a thrown exception leads to Failed.
            result.Status.State = "Completed";

            App.Logger?.Log(warnings.Count > 0 ? LogLevel.Warning : LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
            {
                Message = "MapiActionSuccess", Result = outcome.ToString(), To = entry["To"]?.ToString(), Warnings = warnings
            }));
        }
        catch (Exception ex)
        {
            // Both exceptions from BuildMailAsync (missing recipients, Draft without Outlook) and
            // exceptions from the sender end up here.
            result.Status.State = "Failed";
            result.Status.Errors.Add(ex.Message);
            entry["Status"] = "Error";
            entry["Message"] = ex.Message;

            App.Logger?.Log(LogLevel.Error, wf.Name, AgentType, LogJson.Obj(new
            {
                Message = "MapiActionError", Error = ex.Message, Stack = ex.StackTrace
            }));
        }
        finally
        {
            result.Status.MarkEnd();

            // Sent, Displayed or Saved counts as one success and Error as one error, so a
            // Cancelled status reports 0 and 0.
            var status = entry["Status"]?.ToString() ?? "";
            result.Response = new JObject
            {
                ["Results"] = new JArray { entry },
                ["SuccessCount"] = status is "Sent" or "Displayed" or "Saved" ? 1 : 0,
                ["ErrorCount"] = status == "Error" ? 1 : 0
            };
            result.Meta = new JObject { ["Host"] = Environment.MachineName };

            // The output is published inside finally, so later steps see a result on success and
            // on failure alike.
            ctx.SetActionOutput(this, result);

            App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
            {
                Message = "MapiActionEnd"
            }));
        }

        return result;
    }

    /// <summary>
    /// Turns the action definition into a mail: resolves the client program, the
    /// recipients, the attachments, the mode and the body with its signature.
    /// </summary>
    private static async Task<(string? Client, MailDraft Mail)> BuildMailAsync(
        MapiActionDefinition def, HeroVariableResolverV2 resolver, List<string> warnings, CancellationToken ct)
    {
        // "Outlook" selects Outlook itself (null); empty, "Default" or "Standard" the
        // default mail program; anything else names a mail program.
        string wanted = def.Client?.Trim() ?? "";
        // For example, " standard " trims to "standard" and becomes "Default", "OUTLOOK" becomes
        // null, and any other text such as a program name is passed through unchanged.
        string? client = wanted.Equals("Outlook", StringComparison.OrdinalIgnoreCase) ? null
            : wanted == "" || wanted.Equals("Default", StringComparison.OrdinalIgnoreCase)
                || wanted.Equals("Standard", StringComparison.OrdinalIgnoreCase) ? "Default"
            : wanted;

        // Mode defaults to Display. The legacy flag DisplayBeforeSend = false only turns that
        // Display into Send and leaves an explicit Send or Draft alone.
        var mode = MailInput.ParseChoice(def.Mode, "Mode", MailMode.Display);
        if (def.DisplayBeforeSend == false && mode is MailMode.Display) mode = MailMode.Send;

        // HighImportance only upgrades Normal, so an explicit "Low" stays Low even when the flag
        // is set.
        var importanceText = string.IsNullOrWhiteSpace(def.Importance) ? "Normal" : def.Importance.Trim();
        if (def.HighImportance == true && importanceText.Equals("Normal", StringComparison.OrdinalIgnoreCase))
            importanceText = "High";

        // IsHtml = false forces Text only while the format is still Auto; an explicit "Html" wins
        // over the flag.
        var bodyFormat = string.IsNullOrWhiteSpace(def.BodyFormat) ? "Auto" : def.BodyFormat.Trim();
        if (def.IsHtml == false && bodyFormat.Equals("Auto", StringComparison.OrdinalIgnoreCase))
            bodyFormat = "Text";

        // A Timeout of zero or below falls back to 60 seconds.
        var mail = new MailDraft
        {
            Mode = mode,
            Profile = def.Profile?.Trim() ?? "",
            From = def.From?.Trim() ?? "",
            To = MailInput.ParseRecipients(def.To, "To"),
            Cc = MailInput.ParseRecipients(def.Cc, "Cc"),
            Bcc = MailInput.ParseRecipients(def.Bcc, "Bcc"),
            ReplyTo = MailInput.ParseRecipients(def.ReplyTo, "ReplyTo"),
            Subject = MailText.OneLine(def.Subject),
            Attachments = MailInput.CollectAttachments(def.Attachments,
                MailInput.ParseChoice(def.MissingAttachments, "MissingAttachments", MissingAttachment.Error) == MissingAttachment.Skip,
                warnings, "Attachment"),
            Importance = MailInput.ParseChoice(importanceText, "Importance", MailImportance.Normal),
            ReadReceipt = MailInput.ParseBool(def.ReadReceipt),
            DeliveryReceipt = MailInput.ParseBool(def.DeliveryReceipt),
            TimeoutSeconds = def.Timeout > 0 ? def.Timeout : 60
        };

        // Pictures an HTML body or signature file refers to are collected for
        // embedding only where the mail goes to Outlook.
        MailInlineImages? bodyImages = client == null ? new() : null;
        // The collectors exist only for Outlook; with null collectors LoadTextAsync is given
        // nowhere to record images for Simple MAPI mail.
        MailInlineImages? signatureImages = client == null ? new() : null;

        string body = await MailInput.LoadTextAsync(def.Body, resolver, ct, bodyImages);

        var signatureMode = MailSignature.ParseMode(def.OutlookSignature);
        string raw = await MailInput.LoadTextAsync(def.Signatur, resolver, ct, signatureImages);
        // Plan receives whether the target is Outlook, and it decides whether the custom signature
        // text or Outlook's own signature is used.
        var signature = MailSignature.Plan(signatureMode, raw, client == null);
        mail.OutlookSignature = signature.OutlookSignature;
        if (signature.Warning != null) warnings.Add(signature.Warning);

        // In Auto mode the mail becomes HTML when the body or the signature looks like HTML, or
        // when Outlook's own signature is requested.
        mail.IsHtml = MailInput.ParseChoice(bodyFormat, "BodyFormat", MailBodyFormat.Auto) switch
        {
            MailBodyFormat.Html => true,
            MailBodyFormat.Text => false,
            _ => MailText.LooksLikeHtml(body) || MailText.LooksLikeHtml(signature.Signature) || mail.OutlookSignature
        };

        // The body and signature are merged only after IsHtml is known, so ComposeBody can join
        // them in the matching format.
        mail.Body = MailInput.ComposeBody(body, signature.Signature, mail.IsHtml);

        if (mail.IsHtml)
        {
            // Images and image warnings are added only for an HTML mail, and those of the
            // signature only when a signature text is left after planning.
            foreach (var images in new[] { bodyImages, signature.Signature.Length > 0 ? signatureImages : null })
            {
                if (images == null) continue;
                mail.InlineImages.AddRange(images.Images);
                warnings.AddRange(images.Warnings);
            }
        }

        // The checks run on the finished draft, so recipients that a file or a variable expanded
        // to are counted. Display and Draft may still have no recipient.
        if (mail.Mode == MailMode.Send && mail.To.Count + mail.Cc.Count + mail.Bcc.Count == 0)
            throw new ArgumentException("Mode \"Send\" needs at least one recipient in To, Cc or Bcc.");
        // Saving to Drafts is done only by the Outlook path, so any Simple MAPI client is rejected
        // here.
        if (mail.Mode == MailMode.Draft && client != null)
            throw new ArgumentException("Mode \"Draft\" works only with Client \"Outlook\".");

        return (client, mail);
    }
}

/// <summary>
/// One e-mail address. Name is the optional display name, Address the mailbox;
/// Display gives "Name &lt;address&gt;" when a name is set, else the address alone.
/// </summary>
internal sealed record MailRecipient(string Name, string Address)
{
    /// <summary>
    /// A name that is empty or only whitespace yields the bare address, so no empty "&lt;...&gt;"
    /// form is built.
    /// </summary>
    public string Display => string.IsNullOrWhiteSpace(Name) ? Address : Name + " <" + Address + ">";
}

/// <summary>
/// A fully prepared mail, handed to Outlook or to a Simple MAPI mail program.
/// </summary>
internal sealed class MailDraft
{
    public MailMode Mode { get; set; }
    public bool IsHtml { get; set; }
    /// <summary>
    /// Set from the signature plan; true means Outlook inserts its own signature, and in Auto
    /// format it forces an HTML body.
    /// </summary>
    public bool OutlookSignature { get; set; }
    public bool ReadReceipt { get; set; }
    public bool DeliveryReceipt { get; set; }
    /// <summary>
    /// Profile and From are trimmed in BuildMailAsync and default to empty strings when not set.
    /// </summary>
    public string Profile { get; set; } = "";
    public string From { get; set; } = "";
    public List<MailRecipient> To { get; set; } = new();
    public List<MailRecipient> Cc { get; set; } = new();
    public List<MailRecipient> Bcc { get; set; } = new();
    public List<MailRecipient> ReplyTo { get; set; } = new();
    public string Subject { get; set; } = "";
    public string Body { get; set; } = "";
    public List<string> Attachments { get; set; } = new();
    public List<InlineImage> InlineImages { get; set; } = new();
    public MailImportance Importance { get; set; } = MailImportance.Normal;
    /// <summary>
    /// BuildMailAsync always overwrites this default with the configured Timeout, or 60 when that
    /// is zero or negative.
    /// </summary>
    public int TimeoutSeconds { get; set; } = 60;
}

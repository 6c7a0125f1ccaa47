/*
 * Builds one mail in classic Outlook through late-bound COM and then saves it as a draft, shows
 * it, or sends it, depending on the draft's mode. RunAsync lets only one run happen at a time and
 * hands the work to StaThread.Run. Run starts or attaches to Outlook, logs on to MAPI, and fills
 * the item with sender, recipients, body, attachments and inline images. Every COM object it
 * obtains goes through a local track function and is released in the finally block, which also
 * deletes the folder of temporary image files. Non-fatal problems go into warnings, and fatal ones
 * surface as InvalidOperationException.
 */
namespace CYBEVO.Plugins.Actions;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

/// <summary>Drives the locally installed Outlook over COM (late binding, no interop assembly). Only works with the classic Outlook - Windows never exposes the new Outlook apps to other programs.</summary>
internal static class OutlookMail
{
    /// <summary>
    /// Numeric values of Outlook object-model enums, needed because late binding has no interop
    /// assembly to supply them.
    /// </summary>
    const int olMailItem = 0;
    const int olTo = 1;
    const int olCC = 2;
    const int olBCC = 3;
    const int olFormatPlain = 1;
    const int olFormatHTML = 2;
    const int olFolderOutbox = 4;
    const int olFolderInbox = 6;
    /// <summary>
    /// MAPI property tags set through PropertyAccessor on each inline image attachment: its content
    /// id and its hidden flag.
    /// </summary>
    const string PR_ATTACH_CONTENT_ID = "http://schemas.microsoft.com/mapi/proptag/0x3712001F";
    const string PR_ATTACHMENT_HIDDEN = "http://schemas.microsoft.com/mapi/proptag/0x7FFE000B";
    /// <summary>
    /// Gate for the whole process, so only one RunAsync call works with Outlook at a time.
    /// </summary>
    static readonly SemaphoreSlim Gate = new(1, 1);

    public static async Task<MailOutcome> RunAsync(MailDraft mail, List<string> warnings, CancellationToken ct)
    {
        // If ct is cancelled while waiting here, the gate was never taken, so the continuation
        // below never runs and nothing is released.
        await Gate.WaitAsync(ct);
        var task = StaThread.Run(() => Run(mail, warnings, ct));
        // The gate is released only when the worker finishes, not when the caller stops waiting,
        // so a cancelled caller still blocks the next run until Outlook returns.
        _ = task.ContinueWith(_ => Gate.Release(), TaskScheduler.Default);
        return await task.WaitAsync(ct);
    }

    static MailOutcome Run(MailDraft mail, List<string> warnings, CancellationToken ct)
    {
        var type = Type.GetTypeFromProgID("Outlook.Application")
            ?? throw new InvalidOperationException("Classic Outlook is not installed. The new Outlook for Windows cannot be controlled by other programs: switch to classic Outlook, use Client \"Default\" with another mail program, or use the SMTP action.");
        // Recorded before Outlook is started, so later steps can tell whether this run launched
        // Outlook itself.
        bool alreadyRunning = Process.GetProcessesByName("OUTLOOK").Length > 0;
        string? tempDir = null;
        var com = new List<object>();
        // Rejects null results and collects each COM object so the finally block can release it.
        // Objects that are not COM objects are passed through untracked.
        object track(object o)
        {
            if (o is null) throw new InvalidOperationException("Outlook returned no object.");
            if (Marshal.IsComObject(o)) com.Add(o);
            return o;
        }
        try
        {
            object app;
            try
            {
                app = track(Activator.CreateInstance(type)!);
            }
            catch (COMException x)
            {
                throw new InvalidOperationException("Outlook could not be started: " + x.Message, x);
            }
            dynamic session = track(((dynamic)app).GetNamespace("MAPI"));
            // A blank profile becomes Missing, which lets Outlook pick its default profile. The
            // two false arguments ask for no logon dialog and no new session.
            session.Logon(string.IsNullOrWhiteSpace(mail.Profile) ? System.Reflection.Missing.Value : (object)mail.Profile, System.Reflection.Missing.Value, false, false);

            dynamic item = track(((dynamic)app).CreateItem(olMailItem));
            if (!string.IsNullOrWhiteSpace(mail.From))
            {
                var account = FindAccount((object)session, mail.From, track);
                if (account is not null) item.SendUsingAccount = account;
                else
                {
                    item.SentOnBehalfOfName = mail.From;
                    warnings.Add($"\"{mail.From}\" is not an account in Outlook; sent on behalf of it (needs send-as or send-on-behalf rights).");
                }
            }
            dynamic recipients = track(item.Recipients);
            // Pairs each address list with its Outlook recipient type, so To, Cc and Bcc are added
            // in that order in one loop.
            foreach (var (list, recipientType) in new (List<MailRecipient> List, int Type)[] { (mail.To, olTo), (mail.Cc, olCC), (mail.Bcc, olBCC) })
                foreach (var r in list)
                {
                    dynamic added = track(recipients.Add(r.Display));
                    added.Type = recipientType;
                }
            if (mail.ReplyTo.Count > 0)
            {
                dynamic reply = track(item.ReplyRecipients);
                foreach (var r in mail.ReplyTo) track(reply.Add(r.Display));
            }
            item.Subject = mail.Subject;
            // Passes the enum's numeric value straight through to Outlook's Importance property.
            item.Importance = (int)mail.Importance;
            item.ReadReceiptRequested = mail.ReadReceipt;
            item.OriginatorDeliveryReportRequested = mail.DeliveryReceipt;
            item.BodyFormat = mail.IsHtml ? olFormatHTML : olFormatPlain;
            if (mail.OutlookSignature) track(item.GetInspector); // Outlook loads its default signature into the body
            // After GetInspector, the body already holds Outlook's signature; WithOutlookSignature
            // merges the mail text with it instead of overwriting it.
            if (mail.IsHtml) item.HTMLBody = mail.OutlookSignature ? MailSignature.WithOutlookSignature((string)item.HTMLBody, mail.Body, true) : mail.Body;
            else item.Body = mail.OutlookSignature ? MailSignature.WithOutlookSignature((string)item.Body, mail.Body, false) : MailText.ToCrLf(mail.Body);
            dynamic attachments = track(item.Attachments);
            foreach (var path in mail.Attachments) track(attachments.Add(path));
            foreach (var image in mail.InlineImages)
            {
                // Images without a path are written from their bytes into a temporary file,
                // because Attachments.Add takes a file path.
                var path = image.Path ?? TempFile(image, ref tempDir);
                dynamic added = track(attachments.Add(path));
                dynamic props = track(added.PropertyAccessor);
                props.SetProperty(PR_ATTACH_CONTENT_ID, image.ContentId);
                props.SetProperty(PR_ATTACHMENT_HIDDEN, true); // Sonst steht die Grafik doppelt: im Text und als Anhang
            }

            switch (mail.Mode)
            {
                case MailMode.Draft:
                    item.Save();
                    return MailOutcome.Saved;
                case MailMode.Display:
                    if (!alreadyRunning) ((dynamic)track(session.GetDefaultFolder(olFolderInbox))).Display(); // Outlook was not running: open its main window too
                    item.Display(false);
                    return MailOutcome.Displayed;
                default:
                    {
                        // ResolveAll returns false if any recipient is unknown. The COM collection
                        // is 1-based, so with 3 recipients the loop visits i = 1, 2, 3 and
                        // collects the names that stayed unresolved.
                        if (!(bool)recipients.ResolveAll())
                        {
                            var names = new List<string>();
                            for (int i = 1, count = recipients.Count; i <= count; i++)
                            {
                                dynamic r = track(recipients.Item(i));
                                if (!(bool)r.Resolved) names.Add((string)r.Name);
                            }
                            throw new InvalidOperationException($"Outlook could not resolve: {string.Join(", ", names)}.");
                        }
                        item.Send();
                        // The Outbox wait runs only when this run started Outlook. A failed send
                        // then shows up as a warning, not an exception.
                        if (!alreadyRunning) WaitForOutbox((object)session, mail.TimeoutSeconds, warnings, track, ct);
                        return MailOutcome.Sent;
                    }
            }
        }
        catch (COMException x)
        {
            // Errors from CreateInstance were already wrapped above as InvalidOperationException,
            // so this catch only sees COM failures from the later steps.
            throw new InvalidOperationException("Outlook: " + x.Message, x);
        }
        finally
        {
            // Releases objects in reverse order of acquisition and ignores release errors. It runs
            // on success and on every exception.
            for (int i = com.Count - 1; i >= 0; i--)
                try { Marshal.FinalReleaseComObject(com[i]); } catch { }
            if (tempDir is not null) try { Directory.Delete(tempDir, true); } catch { }
        }
    }

    static string TempFile(InlineImage image, ref string? folder)
    {
        // The folder is created on first use only and shared through ref, so all inline images of
        // one run share a single folder.
        folder ??= Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "CYBEVO-mail-" + Guid.NewGuid().ToString("N"))).FullName;
        // ContentId must have at least 8 characters. For example, the id "a1b2c3d4e5" with the
        // file "logo.png" gives "a1b2c3d4-logo.png".
        var path = Path.Combine(folder, image.ContentId[..8] + "-" + image.FileName); // Gleicher Dateiname bei verschiedenen Grafiken waere sonst Zufall
        File.WriteAllBytes(path, image.Content);
        return path;
    }

    /// <summary>
    /// Returns the first account whose SMTP address or display name equals from, ignoring case, or
    /// null if none matches. Accounts whose properties throw a COMException are skipped.
    /// </summary>
    static object? FindAccount(dynamic session, string from, Func<object, object> track)
    {
        dynamic accounts = track(session.Accounts);
        for (int i = 1, count = accounts.Count; i <= count; i++)
        {
            dynamic account = track(accounts.Item(i));
            try
            {
                string smtp = account.SmtpAddress ?? "";
                string name = account.DisplayName ?? "";
                if (from.Equals(smtp, StringComparison.OrdinalIgnoreCase) || from.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return account;
            }
            catch (COMException) { }
        }
        return null;
    }

    // Send-and-Receive reports failure per account and returns anyway, so the Outbox is the proof.
    static void WaitForOutbox(dynamic session, int timeoutSeconds, List<string> warnings, Func<object, object> track, CancellationToken ct)
    {
        // The false argument asks Outlook for no progress dialog. A failure here is ignored,
        // because the Outbox poll below decides the result.
        try { session.SendAndReceive(false); } catch (COMException) { }
        dynamic outbox = track(session.GetDefaultFolder(olFolderOutbox));
        // A timeout of 0 or less skips the loop and adds the warning at once.
        DateTime deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
        while (DateTime.UtcNow < deadline && !ct.IsCancellationRequested)
        {
            // Items is released on every pass instead of being tracked, so repeated polls do not
            // pile up in the release list.
            dynamic items = outbox.Items;
            int waiting = items.Count;
            Marshal.FinalReleaseComObject(items);
            if (waiting == 0) return;
            // Polls every 500 ms, so a 30-second timeout gives about 60 checks. Cancellation ends
            // the loop early and still adds the warning.
            Thread.Sleep(500);
        }
        warnings.Add($"The mail is still in the Outlook Outbox after {timeoutSeconds} s; Outlook sends it the next time it runs.");
    }
}

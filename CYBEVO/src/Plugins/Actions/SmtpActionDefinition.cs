/*
 * Holds the settings of an action that sends one email over SMTP, with an optional copy saved to a
 * Sent folder over IMAP and an optional preview window before sending. Each setting is a public
 * property with a default, so a new instance is already complete and callers only set what
 * differs. InputSchema and OutputSchema describe the accepted settings and the produced result as
 * JSON whose values are plain-text descriptions, not real data. Neither schema reads the current
 * property values, so they are the same for every instance.
 */
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions
{
    public class SmtpActionDefinition : IHasSchema
    {
        /// <summary>
        /// Message fields default to an empty string, not null. Attachments is a single string; the
        /// schema text says it can be a csv or a file list and that "path &gt; name" sends a file
        /// under another name.
        /// </summary>
        public string From { get; set; } = "";
        public string FromName { get; set; } = "";
        public string To { get; set; } = "";
        public string Cc { get; set; } = "";
        public string Bcc { get; set; } = "";
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public string Signatur { get; set; } = "";
        public string Attachments { get; set; } = "";

        /// <summary>
        /// By default port 587 with UseSsl true. The schema text says an empty SmtpUser means no
        /// login.
        /// </summary>
        public string SmtpServer { get; set; } = "";
        public int SmtpPort { get; set; } = 587;
        public string SmtpUser { get; set; } = "";
        public string SmtpPassword { get; set; } = "";
        public bool UseSsl { get; set; } = true;

        /// <summary>
        /// The schema text says the IMAP fields are used only with SaveInSent, and that an empty
        /// ImapUser or ImapPassword falls back to the SMTP login.
        /// </summary>
        public bool SaveInSent { get; set; } = false;
        public string ImapServer { get; set; } = "";
        public int ImapPort { get; set; } = 993;
        public string ImapUser { get; set; } = "";
        public string ImapPassword { get; set; } = "";
        public string SentFolder { get; set; } = "";

        /// <summary>
        /// Seconds, per the schema text.
        /// </summary>
        public int Timeout { get; set; } = 60;

        /// <summary>
        /// The preview modes are plain strings, not enums, so a misspelled value is not rejected
        /// here. The accepted words are listed in the InputSchema text, and PreviewTimeoutSeconds
        /// applies only when PreviewWait is Timeout.
        /// </summary>
        public bool Preview { get; set; } = false;
        public string PreviewWait { get; set; } = "UntilAnswer";
        public int PreviewTimeoutSeconds { get; set; } = 120;
        public string PreviewOnTimeout { get; set; } = "DontSend";
        public string PreviewIfNotSent { get; set; } = "Continue";

        /// <summary>
        /// The expression body runs on every read and builds a new JObject from an anonymous
        /// object. Its keys are the anonymous member names, which match the property names above,
        /// so renaming a property without changing it here makes the schema drift.
        /// </summary>
        public JObject InputSchema => JObject.FromObject(new
        {
            From = "string",
            FromName = "string",
            To = "string (supports variables, files, lists)",
            Cc = "string",
            Bcc = "string",
            Subject = "string",
            Body = "string or filepath (sent as HTML; pictures an HTML file refers to, e.g. <img src=\"logo.png\"> next to the file, are embedded in the mail)",
            Signatur = "string or filepath (placed below Body; pictures of an HTML file are embedded like in Body)",
            Attachments = "csv; or file list; \"path > name\" sends that file under another name (name supports %filename%, %filenamewithoutextension%, %yyyy% …, {now:yyyy-MM-dd}, {{Action.Path}}; without an extension the file keeps its own)",
            SmtpServer = "string",
            SmtpPort = "int, default=587",
            SmtpUser = "string? login for the SMTP server; empty = no login",
            SmtpPassword = "string? password for SmtpUser, supports {{connector.…}}",
            UseSsl = "bool, default=true",
            SaveInSent = "bool, default=false; after sending, stores a copy in the mailbox's Sent folder over IMAP (result in Results.SaveInSent; a failed copy is a warning, the email is still sent)",
            ImapServer = "string, required with SaveInSent, e.g. imap.strato.de",
            ImapPort = "int, default=993",
            ImapUser = "string? IMAP login; empty = SmtpUser",
            ImapPassword = "string? IMAP password; empty = SmtpPassword",
            SentFolder = "string? Sent folder name or path, e.g. Gesendet; empty = the folder the server marks as Sent, else the first of Gesendet, Gesendete Objekte, Gesendete Elemente, Sent, Sent Items, Sent Messages, Sent Mail",
            Timeout = "int seconds, default=60",
            Preview = "bool, default=false; shows the mail in a CYBEVO window before sending (recipients, subject, formatted text with pictures, attachments); the user can change To/Cc/Bcc/Subject/text and clicks Send or Cancel. Needs a user at the PC.",
            PreviewWait = "UntilAnswer | Timeout (only with Preview; UntilAnswer: the run waits as long as it takes; Timeout: the window closes after PreviewTimeoutSeconds)",
            PreviewTimeoutSeconds = "int, default=120 (only with PreviewWait: Timeout)",
            PreviewOnTimeout = "DontSend | Send (only with PreviewWait: Timeout: what happens when nobody answers in time; Send keeps the user's changes so far)",
            PreviewIfNotSent = "Continue | Fail (when the mail was not sent because of Cancel or no answer; Continue: Results[0].Status is NotSent and Response.Preview.Outcome says why)"
        });

        /// <summary>
        /// Also built anew on each read, so a caller can change the returned object without
        /// affecting the next read. Results holds one template entry that stands for the shape of
        /// every result.
        /// </summary>
        public JObject OutputSchema => new()
        {
            ["Response"] = new JObject
            {
                ["Results"] = new JArray
                {
                    new JObject
                    {
                        // Status NotSent here and Preview.Outcome below describe a mail the
                        // preview did not send, per the PreviewIfNotSent text.
                        ["Recipients"] = "string",
                        ["Subject"] = "string",
                        ["Attachments"] = "array (file paths)",
                        ["AttachmentNames"] = "array (the names the recipient sees)",
                        ["Status"] = "OK | Error | NotSent",
                        ["Message"] = "string",
                        ["SaveInSent"] = new JObject
                        {
                            ["Status"] = "Off | Saved | AlreadyPresent | Failed | NotSent",
                            ["Folder"] = "string?",
                            ["Message"] = "string"
                        }
                    }
                },
                ["SuccessCount"] = "int",
                ["ErrorCount"] = "int",
                ["Preview"] = new JObject
                {
                    ["Outcome"] = "Off | Sent | Cancelled | TimedOut (Sent: the user clicked Send, or the time ran out with PreviewOnTimeout: Send)",
                    ["Edited"] = "bool (the user changed recipients, subject or text)"
                }
            },
            ["Status"] = new JObject
            {
                ["State"] = "Running | Completed | Failed",
                ["StartTime"] = "DateTime",
                ["EndTime"] = "DateTime",
                ["ElapsedSeconds"] = "double"
            },
            ["Meta"] = new JObject
            {
                ["Host"] = "string"
            }
        };
    }
}

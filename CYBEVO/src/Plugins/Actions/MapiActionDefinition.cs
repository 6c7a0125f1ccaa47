using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Settings of the mail action that sends through the Windows mail API (MAPI) - the route
/// that reaches any registered mail program (Thunderbird, The Bat!, eM Client, Windows Mail, ...).
/// </summary>
public class MapiActionDefinition : IHasSchema
{
    /// <summary>
    /// "Default" means the registered default mail program; "Outlook" selects the Outlook route,
    /// and any other name a registered program.
    /// </summary>
    public string Client { get; set; } = "Default";
    /// <summary>"Display" | "Send" | "Draft".</summary>
    public string Mode { get; set; } = "Display";
    /// <summary>Outlook profile name (optional).</summary>
    public string Profile { get; set; } = "";
    /// <summary>Sender e-mail address (works with Outlook only).</summary>
    public string From { get; set; } = "";
    public string To { get; set; } = "";
    public string Cc { get; set; } = "";
    public string Bcc { get; set; } = "";
    public string ReplyTo { get; set; } = "";
    public string Subject { get; set; } = "";
    /// <summary>Body text (multi-line) or the path of a text file.</summary>
    public string Body { get; set; } = "";
    /// <summary>Signature text (multi-line) or the path of a file.</summary>
    public string Signatur { get; set; } = "";
    /// <summary>"Auto" | "Html" | "Text".</summary>
    public string BodyFormat { get; set; } = "Auto";
    /// <summary>"Auto" | "Always" | "Never".</summary>
    public string OutlookSignature { get; set; } = "Auto";
    /// <summary>File, file list or configured hero/page output to attach.</summary>
    public JToken? Attachments { get; set; }
    /// <summary>
    /// Nullable and left out of the JSON when unset, so a saved definition keeps these older flags
    /// only if they were given.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? DisplayBeforeSend { get; set; }
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? HighImportance { get; set; }
    /// <summary>HTML body.</summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsHtml { get; set; }
    /// <summary>
    /// Parsed as text at run time, so wrong values show up when the action runs, not when the
    /// settings are loaded.
    /// </summary>
    public string Importance { get; set; } = "Normal";
    /// <summary>
    /// Stored as strings and read through the yes/no words, so "ja" or "1" also switch these on.
    /// </summary>
    public string ReadReceipt { get; set; } = "false";
    public string DeliveryReceipt { get; set; } = "false";
    /// <summary>"Error" (default) | "Skip".</summary>
    public string MissingAttachments { get; set; } = "Error";
    /// <summary>Seconds to wait for Outlook to send when it was not running.</summary>
    public int Timeout { get; set; } = 60;

    /// <summary>
    /// Describes the input fields to the caller as text; these strings do not validate anything.
    /// </summary>
    public JObject InputSchema => JObject.FromObject(new
    {
        Client = "Default | Outlook | name of a registered mail program (e.g. Thunderbird)",
        Mode = "Display | Send | Draft (Draft: Outlook only)",
        Profile = "string (Outlook profile, optional)",
        From = "string (Outlook: account address or shared mailbox)",
        To = "string: addresses separated by ; or , (\"Name <a@b.de>\" allowed), a list, or a file with addresses",
        Cc = "string (like To)",
        Bcc = "string (like To)",
        ReplyTo = "string (like To; Outlook only)",
        Subject = "string",
        Body = "string or filepath",
        Signatur = "string or filepath (pictures an HTML file refers to, e.g. <img src=\"logo.png\"> next to the file, are embedded in the mail; same for a Body file)",
        BodyFormat = "Auto | Html | Text",
        OutlookSignature = "Auto | Always | Never (Outlook only; Auto = the Outlook signature unless Signatur is set)",
        Attachments = "file path, paths separated by ;, a list, or a pattern like C:\\Out\\*.pdf",
        MissingAttachments = "Error | Skip",
        Importance = "Low | Normal | High (Outlook only)",
        ReadReceipt = "bool",
        DeliveryReceipt = "bool (Outlook only)",
        Timeout = "int (seconds to wait for Outlook to send when it was not running)",
    });

    /// <summary>
    /// Shape of the action's result, one Results entry per mail; field values are type
    /// descriptions, not data.
    /// </summary>
    public JObject OutputSchema => new()
    {
        ["Response"] = new JObject
        {
            ["Results"] = new JArray
            {
                new JObject
                {
                    // Program is documented as absent for Outlook mails, so readers must not
                    // require it.
                    ["Client"] = "string",
                    ["Program"] = "string (the mail program that took the mail; not with Outlook)",
                    ["Mode"] = "Display | Send | Draft",
                    ["Status"] = "Sent | Displayed | Saved | Cancelled | Error",
                    ["To"] = "string",
                    ["Cc"] = "string",
                    ["Bcc"] = "string",
                    ["Subject"] = "string",
                    ["Attachments"] = "array",
                    ["Message"] = "string",
                },
            },
            ["SuccessCount"] = "int",
            ["ErrorCount"] = "int",
        },
        ["Status"] = new JObject
        {
            ["State"] = "Running | Completed | Failed",
            ["StartTime"] = "DateTime",
            ["EndTime"] = "DateTime",
            ["ElapsedSeconds"] = "double",
        },
        ["Meta"] = new JObject
        {
            ["Host"] = "string",
        },
    };
}

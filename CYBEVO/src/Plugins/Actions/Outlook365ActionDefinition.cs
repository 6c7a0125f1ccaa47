/*
 * Holds the settings of a mail action that works through a named Microsoft OAuth connector and
 * describes its accepted input and produced output as JSON. Flags such as ReadReceipt are kept as
 * text, not bool, so they can hold any string, which code reading them must parse. InputSchema
 * lists the accepted form of each field, and OutputSchema gives the shape of Response, Status and
 * Meta.
 */
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// The property names line up with the keys in InputSchema, so a change to one should be carried
/// over to the other.
/// </summary>
public class Outlook365ActionDefinition : IHasSchema
{
    public string Connector { get; set; } = "OutlookMail";                                                 // Name des Microsoft OAuth-Connectors
    /// <summary>
    /// The default here is Send, unlike the MAPI action, which falls back to Display when Mode is
    /// not set.
    /// </summary>
    public string Mode { get; set; } = "Send";                                              // "Send" | "Draft" | "Display"
    public string From { get; set; } = "";                                                                                                   // optional – leer: angemeldetes Postfach, sonst Shared Mailbox oder Postfach mit Senderechten
    public string To { get; set; } = "";     // Empfänger (; oder , getrennt, "Name <a@b.de>" erlaubt)                                                
    public string Cc { get; set; } = "";     // wie To
    public string Bcc { get; set; } = "";     // wie To
    public string ReplyTo { get; set; } = "";     // Reply-To mit demselben Format wie To
    public string Subject { get; set; } = "";
    public string Body { get; set; } = "";     // Text oder Dateipfad
    public string Signatur { get; set; } = "";     // Eigene Signatur - Text oder Dateipfad
    public string BodyFormat { get; set; } = "Auto";    // "Auto" | "Html" | "Text"
    /// <summary>
    /// JToken lets this one property take a single string, a string with separators, or a JSON
    /// list.
    /// </summary>
    public JToken? Attachments { get; set; }             // Pfad, mit ; getrennte Pfade, Liste, oder Dateimuster der Art C:\Out\*.pdf
    public string MissingAttachments { get; set; } = "Error";     // "Error" | "Skip"
    public string Importance { get; set; } = "Normal";                                                          // "Low" | "Normal" | "High"
    /// <summary>
    /// Kept as text; values other than the defaults "false" and "true" depend on how they are
    /// parsed.
    /// </summary>
    public string ReadReceipt { get; set; } = "false";                                                           // bool - Lesebestätigung anfordern
    public string DeliveryReceipt { get; set; } = "false";                                                           // bool - Empfangsbestätigung anfordern
    /// <summary>
    /// Defaults to "true", which is the only default among these text flags that is not "false".
    /// </summary>
    public string SaveToSentItems { get; set; } = "true";                                                          // bool - Kopie in "Gesendete Objekte"
    /// <summary>
    /// The schema describes this value as seconds per request, not as a limit for the whole action.
    /// </summary>
    public int Timeout { get; set; } = 100;                             // Sekunden pro Anfrage

    /// <summary>
    /// A new JObject is built on every access, so callers can change the returned object without
    /// affecting later reads.
    /// </summary>
    public JObject InputSchema => JObject.FromObject(new
    {
        Connector = "string (name of the Microsoft OAuth connector)",
        Mode = "Send | Draft | Display",
        From = "string (empty: the signed-in mailbox; else a shared mailbox or one you may send as)",
        To = "string: addresses separated by ; or , (\"Name <a@b.de>\" allowed), a list, or a file with addresses",
        Cc = "string (like To)",
        Bcc = "string (like To)",
        ReplyTo = "string (like To)",
        Subject = "string",
        Body = "string or filepath",
        Signatur = "string or filepath (pictures an HTML file refers to, e.g. <img src=\"logo.png\"> next to the file, are embedded in the mail; same for a Body file)",
        BodyFormat = "Auto | Html | Text",
        Attachments = "file path, paths separated by ;, a list, or a pattern like C:\\Out\\*.pdf (up to 150 MB each)",
        MissingAttachments = "Error | Skip",
        Importance = "Low | Normal | High",
        ReadReceipt = "bool",
        DeliveryReceipt = "bool",
        SaveToSentItems = "bool",
        Timeout = "int (seconds per request)"
    });

    /// <summary>
    /// Like InputSchema, this is rebuilt on every read. Response holds a Results array with one
    /// example entry plus SuccessCount and ErrorCount.
    /// </summary>
    public JObject OutputSchema => new JObject
    {
        ["Response"] = new JObject
        {
            ["Results"] = new JArray {
        new JObject
        {
            // MessageId and WebLink are described only for Draft and Display, and the Status
            // values Sent, Saved and Displayed match the three modes, with Error as the fourth.
            ["Mode"] = "Send | Draft | Display",
            ["Status"] = "Sent | Saved | Displayed | Error",
            ["From"] = "string",
            ["To"] = "string",
            ["Cc"] = "string",
            ["Bcc"] = "string",
            ["Subject"] = "string",
            ["Attachments"] = "array",
            ["MessageId"] = "string (Draft / Display)",
            ["WebLink"] = "string (Draft / Display)",
            ["Message"] = "string"
        }
            },
            ["SuccessCount"] = "int",
            ["ErrorCount"] = "int"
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

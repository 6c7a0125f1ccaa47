using MailKit;
using MailKit.Net.Smtp;
using MailKit.Net.Imap;
using MimeKit;
using System.IO.Compression;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Whether a missing attachment stops the mail with an error or is left out.
    /// </summary>
    internal enum MissingAttachment { Error, Skip }
    internal enum MailBodyFormat { Auto, Html, Text }
    internal enum MailImportance { Low, Normal, High }
    /// <summary>
    /// Displayed and Saved mean the mail was not sent.
    /// </summary>
    internal enum MailOutcome { Sent, Displayed, Saved, Cancelled }
    internal enum MailMode { Display, Send, Draft }
}

namespace CYBEVO.Views
{
    /// <summary>Outcome of a preview dialog (Display mode).</summary>
    internal enum MailPreviewOutcome
    {
        Send,       // user confirmed
        Cancelled,  // user cancelled
        TimedOut    // no answer in time
    }
}

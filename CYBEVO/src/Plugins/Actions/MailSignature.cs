using System.Text.RegularExpressions;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// The signature part of a mail: where it comes from, how it is combined with the body and
/// what to do about Outlook's own signature.
/// </summary>
internal static class MailSignature
{
    /// <summary>Reads the OutlookSignature setting; "true/false" style values mean Always/Never.</summary>
    public static OutlookSignatureMode ParseMode(string? value)
    {
        // Null and blank both fall back to Auto.
        var text = value?.Trim() ?? "";
        if (text.Length == 0)
            return OutlookSignatureMode.Auto;
        if (text.ToLowerInvariant() is "true" or "1" or "yes" or "ja" or "on")
            return OutlookSignatureMode.Always;
        if (text.ToLowerInvariant() is "false" or "0" or "no" or "nein" or "off")
            return OutlookSignatureMode.Never;
        // Mode names are checked after the yes/no words, so "Always" and "Never" still parse as
        // names.
        return Enum.TryParse<OutlookSignatureMode>(text, ignoreCase: true, out var mode) && Enum.IsDefined(mode)
            ? mode
            : throw new ArgumentException(
                $"OutlookSignature \"{value}\" is not valid. Use one of: Auto, Always, Never.");
    }

    /// <summary>
    /// Decides whether Outlook adds its signature and which own signature text is handed on; only
    /// Auto depends on whether a Signatur was given.
    /// </summary>
    public static SignaturePlan Plan(OutlookSignatureMode mode, string? signature, bool outlook)
    {
        var own = signature ?? "";
        var hasOwn = !string.IsNullOrWhiteSpace(own);

        // Outside Outlook the own signature is always passed on; only Always yields a warning
        // because it cannot be honoured there.
        if (!outlook)
            return new SignaturePlan(false, own,
                mode == OutlookSignatureMode.Always
                    ? "OutlookSignature \"Always\" works only with Client \"Outlook\"; the mail program decides about its own signature."
                    : null);

        return mode switch
        {
            OutlookSignatureMode.Always => new SignaturePlan(true, "",
                hasOwn
                    ? "OutlookSignature is \"Always\": the Outlook signature was used and the Signatur field left out."
                    : null),
            OutlookSignatureMode.Never => new SignaturePlan(false, own, null),
            _ => hasOwn
                ? new SignaturePlan(false, own, null)
                : new SignaturePlan(true, "", null),
        };
    }

    /// <summary>
    /// Body text with the signature directly after it. Plain text gets a blank line in between,
    /// HTML gets two line breaks. A null or blank signature leaves the body untouched.
    /// </summary>
    public static string ComposeBody(string body, string? signature, bool html)
    {
        // Plain text is joined as given; line breaks are not normalised here.
        if (!html)
            return Join(body, signature, "\r\n\r\n");
        // Each side is converted on its own, so a plain-text signature under an HTML body gets
        // encoded with <br> line breaks.
        return Join(AsHtml(body), AsHtml(signature), "<br><br>");
    }

    /// <summary>
    /// Places an already complete body (e.g. the one Outlook built from its signature template)
    /// with the new text after the opening body tag - before the signature. Used when the mail
    /// program already supplies the signature but its position matters.
    /// </summary>
    public static string WithOutlookSignature(string outlookBody, string body, bool html)
    {
        var existing = outlookBody ?? "";
        if (html)
        {
            // The new text goes directly after <body ...>, i.e. ahead of the signature Outlook
            // placed there.
            var text = body + "<br>";
            var tag = BodyTag.Match(existing);
            // Without a <body> tag (a fragment) the text is simply put in front.
            return tag.Success ? existing.Insert(tag.Index + tag.Length, text) : text + existing;
        }
        // The blank line is added only when Outlook supplied existing text.
        return MailText.ToCrLf(body) + (string.IsNullOrWhiteSpace(existing) ? "" : "\r\n\r\n" + existing);
    }

    private static string AsHtml(string? text)
        => MailText.LooksLikeHtml(text) ? text! : MailText.TextToHtml(text);

    private static string Join(string body, string? signature, string separator)
    {
        if (string.IsNullOrWhiteSpace(signature))
            return body;
        // A blank body returns the signature alone, with no leading separator.
        if (string.IsNullOrWhiteSpace(body))
            return signature;
        return body + separator + signature;
    }

    /// <summary>
    /// Matches &lt;body&gt; with attributes, e.g. &lt;body lang=DE&gt;, in any case.
    /// </summary>
    private static readonly Regex BodyTag = new(@"<body\b[^>]*>",
        RegexOptions.IgnoreCase | RegexOptions.Compiled);
}

internal enum OutlookSignatureMode
{
    /// <summary>Outlook's signature unless the Signatur element is filled in (then ours).</summary>
    Auto,
    /// <summary>Outlook's signature always - the Signatur element is ignored.</summary>
    Always,
    /// <summary>No Outlook signature - the Signatur element is all there is.</summary>
    Never,
}

/// <param name="OutlookSignature">Outlook keeps its own signature.</param>
/// <param name="Signature">Handed to the mail program (with Outlook only when no signature was inserted).</param>
/// <param name="Warning">Something for the caller to report, or null.</param>
internal sealed record SignaturePlan(bool OutlookSignature, string Signature, string? Warning);

using System.Net;
using System.Text.RegularExpressions;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Body format handling: converting between plain text (where a line break is a line break)
/// and HTML.
/// </summary>
internal static class MailText
{
    /// <summary>
    /// A plain-text body with real line breaks as HTML for an HTML message. Only text with
    /// nothing HTML-like in it is converted - a text that already contains markup is left
    /// untouched so it can be sent as wanted. ToHtml(ToHtml(x)) == ToHtml(x), so bodies that
    /// were already converted pass through again without harm.
    /// </summary>
    public static string ToHtml(string? text)
    {
        // Single-line text is returned unencoded even when it holds characters like '&' or '<'.
        if (string.IsNullOrEmpty(text))
            return "";
        // Text already containing a tag is left as is, which keeps the conversion from running
        // twice.
        return !LineBreak.IsMatch(text) || HtmlTag.IsMatch(text)
            ? text
            : LineBreak.Replace(WebUtility.HtmlEncode(text), "<br>");
    }

    /// <summary>One line of text (a signature line, for example).</summary>
    public static string OneLine(string? text)
        => string.IsNullOrEmpty(text) ? "" : BrokenLine.Replace(text, " ").Trim();

    /// <summary>
    /// Needs an actual tag; a bare '&lt;' or '&amp;' does not make text count as HTML.
    /// </summary>
    public static bool LooksLikeHtml(string? text) => !string.IsNullOrEmpty(text) && HtmlTag.IsMatch(text);

    /// <summary>A text as HTML with its line breaks kept.</summary>
    public static string TextToHtml(string? text)
        => string.IsNullOrEmpty(text) ? "" : LineBreak.Replace(WebUtility.HtmlEncode(text), "<br>");

    /// <summary>Normalises line breaks to CRLF.</summary>
    public static string ToCrLf(string? text)
        => string.IsNullOrEmpty(text) ? "" : LineBreak.Replace(text, "\r\n");

    /// <summary>
    /// HTML reduced to its text. Entities are decoded, tags and the contents of
    /// style/script/head are left out, line-ending tags become line breaks.
    /// </summary>
    public static string HtmlToText(string? html)
    {
        if (string.IsNullOrEmpty(html))
            return "";
        // Hidden blocks go first, so their inner tags and text never reach the later steps.
        var text = HiddenBlock.Replace(html, "");
        text = Comment.Replace(text, "");
        // Source line breaks in HTML are just whitespace; only the tags below create line breaks.
        text = LineBreak.Replace(text, " ");
        // Must run before HtmlTag removes all tags, or <br> and </p> would leave no break behind.
        text = BlockEnd.Replace(text, "\r\n");
        text = HtmlTag.Replace(text, "");
        // Decoded after tag removal, so "&lt;b&gt;" ends up as literal text instead of being
        // stripped as a tag.
        text = WebUtility.HtmlDecode(text);
        // Non-breaking spaces become plain spaces.
        text = text.Replace('\u00A0', ' ');
        text = TrailingSpace.Replace(text, "");
        // Runs of three or more breaks shrink to a single blank line.
        return BlankLines.Replace(text, "\r\n\r\n").Trim();
    }

    /// <summary>Anything that looks like an HTML tag (<c>&lt;p&gt;</c>, <c>&lt;br /&gt;</c>, <c>&lt;/div&gt;</c>).</summary>
    private static readonly Regex HtmlTag = new(@"<\s*/?\s*[a-zA-Z][^>]*>", RegexOptions.Compiled);
    private static readonly Regex LineBreak = new(@"\r\n|\r|\n", RegexOptions.Compiled);
    /// <summary>
    /// Includes the whitespace around the breaks, so "a \r\n  b" becomes "a b".
    /// </summary>
    private static readonly Regex BrokenLine = new(@"\s*[\r\n]+\s*", RegexOptions.Compiled);

    /// <summary>
    /// Lazy match with a backreference: each block ends at the first closing tag of the same name.
    /// </summary>
    private static readonly Regex HiddenBlock = new(@"<(head|style|script)\b[^>]*>.*?</\1\s*>",
        RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);

    private static readonly Regex Comment = new(@"<!--.*?-->", RegexOptions.Compiled | RegexOptions.Singleline);

    private static readonly Regex BlockEnd = new(@"<\s*br\s*/?\s*>|</\s*(p|div|tr|li|h[1-6]|table|blockquote)\s*>",
        RegexOptions.Compiled | RegexOptions.IgnoreCase);

    /// <summary>
    /// The lookahead removes only the spaces, leaving the CRLF in place.
    /// </summary>
    private static readonly Regex TrailingSpace = new(@"[ \t]+(?=\r\n)", RegexOptions.Compiled);
    private static readonly Regex BlankLines = new(@"(\r\n){3,}", RegexOptions.Compiled);
}

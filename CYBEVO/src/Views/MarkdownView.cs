using Markdig;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Windows.ApplicationModel.DataTransfer;
using Block = Markdig.Syntax.Block;
using XamlInline = Microsoft.UI.Xaml.Documents.Inline;
using XamlParagraph = Microsoft.UI.Xaml.Documents.Paragraph;
using XamlRun = Microsoft.UI.Xaml.Documents.Run;
using XamlSpan = Microsoft.UI.Xaml.Documents.Span;

namespace CYBEVO.Views;

/// <summary>
/// The assistant's replies as selectable WinUI text (Markdig parses the markdown): headings,
/// paragraphs with bold/italic/inline code/links, bullet and numbered lists, quotes and fenced code.
/// </summary>
public static class MarkdownView
{
    /// <summary>
    /// Built with no extensions, so only core CommonMark syntax is parsed; anything else arrives as
    /// plain paragraphs or literal text.
    /// </summary>
    static readonly MarkdownPipeline Pipeline = new MarkdownPipelineBuilder().Build();
    static readonly FontFamily Mono = new("Cascadia Mono, Consolas, Courier New");

    /// <summary>One selectable text block holding the rendered markdown.</summary>
    public static UIElement Render(string markdown)
    {
        var text = new RichTextBlock { IsTextSelectionEnabled = true, TextWrapping = TextWrapping.Wrap };
        // A null reply is parsed as an empty string, which yields an empty but valid text block.
        var document = Markdown.Parse(markdown ?? "", Pipeline);
        foreach (var block in document)
            AddBlock(text, block, 0, null);
        return text;
    }

    /// <summary>Puts the reply on the clipboard as text.</summary>
    public static void CopyText(string markdown)
    {
        var package = new DataPackage();
        package.SetText(markdown ?? "");
        Clipboard.SetContent(package);
    }

    static XamlParagraph NewParagraph(RichTextBlock text, int indent)
    {
        // Each indent level adds 16 to the left margin, so a paragraph at indent 2 starts 32 in,
        // and every paragraph gets 6 below it.
        var paragraph = new XamlParagraph { Margin = new Thickness(indent * 16, 0, 0, 6) };
        text.Blocks.Add(paragraph);
        return paragraph;
    }

    /// <summary>
    /// The prefix is only written out when the block is a paragraph; every other block kind ignores
    /// it.
    /// </summary>
    static void AddBlock(RichTextBlock text, Block block, int indent, string? prefix)
    {
        switch (block)
        {
            case HeadingBlock heading:
            {
                var p = NewParagraph(text, indent);
                p.FontWeight = FontWeights.SemiBold;
                // Levels 1 to 3 get 20, 18 and 16; level 4 and deeper all share 14.
                p.FontSize = heading.Level switch { 1 => 20, 2 => 18, 3 => 16, _ => 14 };
                AddInlines(p.Inlines, heading.Inline);
                break;
            }
            case ParagraphBlock paragraph:
            {
                var p = NewParagraph(text, indent);
                if (prefix != null) p.Inlines.Add(new XamlRun { Text = prefix });
                AddInlines(p.Inlines, paragraph.Inline);
                break;
            }
            case CodeBlock code:
            {
                // Code sits one level deeper than the surrounding text, so it stands out even
                // without a background.
                var p = NewParagraph(text, indent + 1);
                p.FontFamily = Mono;
                // Trailing line ends are trimmed so the block does not end with an empty line.
                p.Inlines.Add(new XamlRun { Text = code.Lines.ToString().TrimEnd('\n', '\r') });
                break;
            }
            case ListBlock list:
            {
                // OrderedStart is text; if it is missing or not a number, counting starts at 1. A
                // list that starts at 3 with '.' shows "3. ", "4. ", and so on.
                int number = int.TryParse(list.OrderedStart, out var start) ? start : 1;
                foreach (var item in list.OfType<ListItemBlock>())
                {
                    string mark = list.IsOrdered ? $"{number++}{list.OrderedDelimiter} " : "• ";
                    // Only an item's first child gets the marker; its later paragraphs or nested
                    // lists are indented without one.
                    bool first = true;
                    foreach (var child in item)
                    {
                        AddBlock(text, child, indent + 1, first ? mark : null);
                        first = false;
                    }
                }
                break;
            }
            case QuoteBlock quote:
            {
                // Records where this quote starts, so only the blocks it added are greyed,
                // including those added by nested children.
                int from = text.Blocks.Count;
                foreach (var child in quote)
                    AddBlock(text, child, indent + 1, null);
                for (int i = from; i < text.Blocks.Count; i++)
                    text.Blocks[i].Foreground = new SolidColorBrush(Microsoft.UI.Colors.Gray);
                break;
            }
            case ThematicBreakBlock:
                NewParagraph(text, indent).Inlines.Add(new XamlRun { Text = "―――" });
                break;
            // The general cases must stay after the specific ones: lists and quotes are
            // containers, and headings, paragraphs and code are leaves. The compiler rejects a
            // specific case placed after a general one that covers it.
            case ContainerBlock container:
                foreach (var child in container)
                    AddBlock(text, child, indent, null);
                break;
            case LeafBlock leaf when leaf.Inline != null:
                AddInlines(NewParagraph(text, indent).Inlines, leaf.Inline);
                break;
            case LeafBlock leaf:
                // A leaf with no parsed inlines is shown as its raw source lines.
                NewParagraph(text, indent).Inlines.Add(new XamlRun { Text = leaf.Lines.ToString() });
                break;
        }
    }

    static void AddInlines(IList<XamlInline> target, ContainerInline? container)
    {
        if (container == null) return;
        foreach (var inline in container)
            AddInline(target, inline);
    }

    static void AddInline(IList<XamlInline> target, Inline inline)
    {
        switch (inline)
        {
            case LiteralInline literal:
                target.Add(new XamlRun { Text = literal.Content.ToString() });
                break;
            case CodeInline code:
                target.Add(new XamlRun { Text = code.Content, FontFamily = Mono });
                break;
            case LineBreakInline lineBreak:
                // A soft break becomes a space, so source lines wrapped in the middle of a
                // paragraph join into one line of text.
                target.Add(lineBreak.IsHard ? new Microsoft.UI.Xaml.Documents.LineBreak() : new XamlRun { Text = " " });
                break;
            case EmphasisInline emphasis:
            {
                // Two or more delimiters give bold, so **x** is bold and *x* is italic.
                XamlSpan span = emphasis.DelimiterCount >= 2 ? new Microsoft.UI.Xaml.Documents.Bold() : new Microsoft.UI.Xaml.Documents.Italic();
                AddInlines(span.Inlines, emphasis);
                target.Add(span);
                break;
            }
            case LinkInline link:
            {
                var hyperlink = new Microsoft.UI.Xaml.Documents.Hyperlink();
                // A dynamic URL takes precedence over Url. Only absolute http, https and mailto
                // targets become clickable; any other link still shows its text but cannot be
                // followed.
                if (Uri.TryCreate(link.GetDynamicUrl?.Invoke() ?? link.Url, UriKind.Absolute, out var uri)
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto))
                    hyperlink.NavigateUri = uri;
                AddInlines(hyperlink.Inlines, link);
                // A link with no text shows its URL instead, so it never renders as an empty
                // hyperlink.
                if (hyperlink.Inlines.Count == 0) hyperlink.Inlines.Add(new XamlRun { Text = link.Url ?? "" });
                target.Add(hyperlink);
                break;
            }
            case AutolinkInline auto:
            {
                var hyperlink = new Microsoft.UI.Xaml.Documents.Hyperlink();
                // An email autolink gets "mailto:" in front so that it parses as an absolute URI.
                if (Uri.TryCreate(auto.IsEmail ? "mailto:" + auto.Url : auto.Url, UriKind.Absolute, out var uri))
                    hyperlink.NavigateUri = uri;
                hyperlink.Inlines.Add(new XamlRun { Text = auto.Url });
                target.Add(hyperlink);
                break;
            }
            case HtmlEntityInline entity:
                target.Add(new XamlRun { Text = entity.Transcoded.ToString() });
                break;
            case HtmlInline html:
                // Raw HTML is shown as its literal tag text and is never interpreted.
                target.Add(new XamlRun { Text = html.Tag });
                break;
            // Any other container is flattened into the target without styling; inline kinds not
            // matched here add nothing.
            case ContainerInline container:
                AddInlines(target, container);
                break;
        }
    }
}

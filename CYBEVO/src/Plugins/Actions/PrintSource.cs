using System.Drawing;
using System.Drawing.Text;
using System.Text;
using PdfiumViewer;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Where pages come from. The printer never reads the file itself, so one
/// renderer serves PDFs, images and text and both APIs stay what they are.
/// </summary>
internal abstract class PrintSource : IDisposable
{
    /// <summary>Pages that <paramref name="area"/> splits this into.</summary>
    public abstract int CountPages(RectangleF area);

    /// <param name="area">Hundredths of an inch, the printer's own measure.</param>
    /// <param name="toPrinter">
    /// True when <paramref name="g"/> is a printer surface, false when it is a bitmap.
    /// </param>
    public abstract void Draw(int index, Graphics g, RectangleF area, bool toPrinter);

    /// <summary>Picks the renderer for the kind of file.</summary>
    public static PrintSource Open(string file) => PrintEngine.KindOf(file) switch
    {
        PrintFileKind.Pdf => new PdfPrintSource(file),
        PrintFileKind.Image => new ImagePrintSource(file),
        _ => new TextPrintSource(file),
    };

    /// <summary>Default margin of this kind of source, in hundredths of an inch.</summary>
    public virtual float DefaultMargin => 0;

    /// <returns>True when this page is wider than it is tall; null when it does not matter.</returns>
    public virtual bool? IsLandscape(int index) => null;

    public virtual void Dispose() { }

    /// <summary>The area the content gets to occupy, shrunk to fit but never enlarged, centred in <paramref name="area"/>.</summary>
    protected static RectangleF Fit(float width, float height, RectangleF area)
    {
        // Capped at 1 so small content keeps its size; the smaller ratio keeps the aspect ratio.
        // Content 1000x500 in an area 500x500 scales by 0.5 to 500x250, centred with 125 above and
        // below.
        var scale = Math.Min(1f, Math.Min(area.Width / width, area.Height / height));
        var w = width * scale;
        var h = height * scale;
        return new RectangleF(area.X + (area.Width - w) / 2, area.Y + (area.Height - h) / 2, w, h);
    }
}

internal sealed class PdfPrintSource : PrintSource
{
    private readonly PdfDocument _pdf;

    public PdfPrintSource(string file)
    {
        _pdf = PdfDocument.Load(file);
        // A PDF with no pages would leave nothing to preview; the document is released before
        // throwing since the caller gets no object to dispose.
        if (_pdf.PageCount == 0)
        {
            _pdf.Dispose();
            throw new InvalidOperationException("The PDF has no pages.");
        }
    }

    /// <summary>
    /// PDF pages are fixed, so the area does not change the count.
    /// </summary>
    public override int CountPages(RectangleF area) => _pdf.PageCount;

    public override bool? IsLandscape(int index)
    {
        // Index is 0-based and must be below PageCount.
        var s = _pdf.PageSizes[index];
        return s.Width > s.Height;
    }

    public override void Draw(int index, Graphics g, RectangleF area, bool toPrinter)
    {
        var size = _pdf.PageSizes[index];
        // PDF page sizes are in points (72 per inch); 612 points becomes 850 hundredths of an
        // inch.
        var target = Fit(size.Width / 72f * 100, size.Height / 72f * 100, area);
        // Pixel size at the surface's own resolution, at least 1 so rendering never gets a zero
        // size.
        var w = Math.Max(1, (int)(target.Width * g.DpiX / 100));
        var h = Math.Max(1, (int)(target.Height * g.DpiY / 100));
        if (toPrinter)
        {
            // Render straight into the target region on the printer's own DC.
            var dest = new Rectangle((int)(target.X * g.DpiX / 100), (int)(target.Y * g.DpiY / 100), w, h);
            _pdf.Render(index, g, g.DpiX, g.DpiY, dest, PdfRenderFlags.Annotations | PdfRenderFlags.ForPrinting);
        }
        else
        {
            // For a bitmap the page is rendered to an image first, then drawn into the target in
            // page units.
            using var bmp = _pdf.Render(index, w, h, g.DpiX, g.DpiY, PdfRenderFlags.Annotations);
            g.DrawImage(bmp, target);
        }
    }

    public override void Dispose() => _pdf.Dispose();
}

internal sealed class ImagePrintSource : PrintSource
{
    private readonly Image _image;
    private readonly bool _multiPage;
    private readonly int _count;

    public ImagePrintSource(string file)
    {
        _image = Image.FromFile(file);
        // Only images with a page dimension, such as multi-page TIFF, report more than one page;
        // others count as one.
        _multiPage = _image.FrameDimensionsList.Contains(System.Drawing.Imaging.FrameDimension.Page.Guid);
        _count = _multiPage ? _image.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page) : 1;
    }

    public override int CountPages(RectangleF area) => _count;

    /// <summary>
    /// Frame selection changes shared image state, so every read of size or pixels selects first.
    /// </summary>
    private void Select(int index)
    {
        if (_multiPage) _image.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, index);
    }

    public override bool? IsLandscape(int index)
    {
        Select(index);
        return _image.Width > _image.Height;
    }

    public override void Draw(int index, Graphics g, RectangleF area, bool toPrinter)
    {
        Select(index);
        // Images without embedded resolution default to 96 dpi
        var dpiX = _image.HorizontalResolution > 0 ? _image.HorizontalResolution : 96;
        var dpiY = _image.VerticalResolution > 0 ? _image.VerticalResolution : 96;
        // Pixel size over resolution gives inches; a 1920 wide image at 96 dpi is 2000 hundredths.
        g.DrawImage(_image, Fit(_image.Width / dpiX * 100, _image.Height / dpiY * 100, area));
    }

    public override void Dispose() => _image.Dispose();
}

internal sealed class TextPrintSource : PrintSource
{
    private readonly string[] _lines;
    private readonly Font _font = new("Consolas", 9);

    // Read as strict UTF-8 (a leading BOM is dropped), else as Latin-1.

    public TextPrintSource(string file)
    {
        // CRLF is normalised so no line keeps a trailing CR; tabs become four spaces because
        // DrawString would not align them to fixed columns. An empty file still yields one empty
        // line.
        _lines = ReadText(file).Replace("\r\n", "\n").Replace("\t", "    ").Split('\n');
    }

    /// <summary>Half an inch, so the first line does not start at the printer's own margin.</summary>
    public override float DefaultMargin => 50;

    /// <summary>
    /// GetHeight(100) gives the line height at 100 dpi, i.e. in hundredths of an inch, matching the
    /// area's unit. At least one line per page so the count never divides by zero.
    /// </summary>
    private int LinesPerPage(RectangleF area) => Math.Max(1, (int)(area.Height / _font.GetHeight(100)));

    public override int CountPages(RectangleF area) =>
        Math.Max(1, (int)Math.Ceiling(_lines.Length / (double)LinesPerPage(area)));

    public override void Draw(int index, Graphics g, RectangleF area, bool toPrinter)
    {
        // Text is laid out in the page's own unit (hundredths of an inch) —
        // pixels would make one page of text differ between 96 and 600 dpi.
        var lineHeight = _font.GetHeight(100);
        var perPage = LinesPerPage(area);
        var y = area.Top;
        for (var i = index * perPage; i < Math.Min(_lines.Length, (index + 1) * perPage); i++)
        {
            g.DrawString(_lines[i], _font, Brushes.Black, new RectangleF(area.Left, y, area.Width, lineHeight));
            y += lineHeight;
        }
    }

    private static string ReadText(string file)
    {
        var bytes = File.ReadAllBytes(file);
        // Strict decoding throws on any invalid byte, which sends the file to Latin-1; Latin-1
        // maps every byte and cannot fail.
        try { return new UTF8Encoding(false, throwOnInvalidBytes: true).GetString(bytes).TrimStart('\uFEFF'); }
        catch (DecoderFallbackException) { return Encoding.Latin1.GetString(bytes); }
    }

    public override void Dispose() => _font.Dispose();
}

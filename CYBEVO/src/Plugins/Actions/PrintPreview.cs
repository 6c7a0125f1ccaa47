using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Backs the preview window — the only difference from what gets printed is
/// that this one renders to a <see cref="Bitmap"/> instead of a device.
/// </summary>
internal sealed class PrintPreview : IDisposable
{
    /// <summary>
    /// Opened once and reused for every page rendered; disposed with this preview.
    /// </summary>
    private readonly PrintSource _source;
    private readonly PrintOptions _options;
    private readonly PageSettings _page;

    public int PageCount { get; }
    public int FirstPage { get; }
    public int LastPage { get; }

    /// <summary>
    /// Throws when the file cannot be opened as its kind or a PDF has no pages; nothing stays open
    /// then.
    /// </summary>
    internal PrintPreview(string file, string printer, PrintOptions o)
    {
        _options = o;
        PrintEngine.BuildSettings(printer, o, null, out _page);
        _source = PrintSource.Open(file);
        try
        {
            PageCount = _source.CountPages(PrintEngine.AreaOf(_page, o, _source.DefaultMargin));
            var (first, last) = PrintEngine.PageRange(o, PageCount);
            // PageRange returns 0-based indices; the public range is 1-based to match RenderPage.
            FirstPage = first + 1;
            LastPage = last + 1;
        }
        catch
        {
            // The constructor failed, so Dispose will never run; release the source here.
            _source.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Renders one page as a PNG image, shifted by the printer's hard margins
    /// the way the printed page is.
    /// </summary>
    /// <param name="pageNumber">1-based.</param>
    /// <param name="dpi">Resolution of the rendered image.</param>
    public byte[] RenderPage(int pageNumber, float dpi)
    {
        var p = pageNumber - 1;
        // A clone per page, so setting orientation for one page never changes the shared settings.
        var page = (PageSettings)_page.Clone();
        // An explicit option wins, then the page's own shape, then the printer default.
        page.Landscape = _options.Landscape ?? _source.IsLandscape(p) ?? _page.Landscape;
        var bounds = page.Bounds;
        var dx = page.HardMarginX;
        var dy = page.HardMarginY;
        var area = PrintEngine.AreaOf(page, _options, _source.DefaultMargin);

        // Bounds are hundredths of an inch; an 850 wide page at 150 dpi gives 1275 pixels. The
        // minimum of 1 keeps a zero-sized page from failing the constructor.
        using var bmp = new Bitmap(
            Math.Max(1, (int)(bounds.Width * dpi / 100f)),
            Math.Max(1, (int)(bounds.Height * dpi / 100f)),
            PixelFormat.Format24bppRgb);
        bmp.SetResolution(dpi, dpi);

        using (var g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.White);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // Same unit and scale the printer uses: hundredths of an inch
            g.PageUnit = GraphicsUnit.Inch;
            g.PageScale = 0.01f;
            // The printed page starts at the hard margin, so content is shifted by it here too.
            g.TranslateTransform(dx, dy);

            // Width 0 draws a one-pixel line at any scale; the dashed frame marks the printable
            // area and is not part of the content.
            using var frame = new Pen(Color.FromArgb(70, 0, 120, 215), 0) { DashStyle = DashStyle.Dash };
            g.DrawRectangle(frame, area.X, area.Y, area.Width, area.Height);

            _source.Draw(p, g, area, toPrinter: false);
        }

        using var ms = new MemoryStream();
        // Null counts as colour; only an explicit false gives grayscale.
        if (_options.Color == false)
        {
            // Honour the colour option in the preview as well.
            using var gray = ToGrayscale(bmp);
            gray.Save(ms, ImageFormat.Png);
        }
        else
        {
            bmp.Save(ms, ImageFormat.Png);
        }
        return ms.ToArray();
    }

    private static Bitmap ToGrayscale(Bitmap source)
    {
        var gray = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
        gray.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        // Each output channel gets the same luma-weighted sum (0.299 R + 0.587 G + 0.114 B), so a
        // white pixel stays 1.0; alpha is kept.
        var m = new ColorMatrix(new[]
        {
            new[] { 0.299f, 0.299f, 0.299f, 0, 0f },
            new[] { 0.587f, 0.587f, 0.587f, 0, 0f },
            new[] { 0.114f, 0.114f, 0.114f, 0, 0f },
            new float[] { 0, 0, 0, 1, 0 },
            new float[] { 0, 0, 0, 0, 1 }
        });
        using var attr = new ImageAttributes();
        attr.SetColorMatrix(m);
        using var g = Graphics.FromImage(gray);
        g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height),
            0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attr);
        return gray;
    }

    public void Dispose() => _source.Dispose();
}

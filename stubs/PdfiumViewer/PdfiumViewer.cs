// STAND-IN for PdfiumViewer (not served), namespace PdfiumViewer, with only the members PrintSource.cs calls. It hands
// on to PDFtoImage 5.3.0 (MIT; PDFium and SkiaSharp natives for Windows x64/Arm64 and Linux x64/Arm64): page count,
// page sizes in points, and rendering a page to a bitmap. The bitmap reaches GDI+ (System.Drawing) as PNG through
// Image.FromStream, which is Windows-only; so is printing itself.
using System.Drawing;
using SkiaSharp;

namespace PdfiumViewer
{
    [Flags]
    public enum PdfRenderFlags
    {
        Annotations = 1,
        ForPrinting = 2
    }

    public class PdfDocument : IDisposable
    {
        private readonly byte[] _bytes;

        private PdfDocument(byte[] bytes)
        {
            _bytes = bytes;
            PageCount = PDFtoImage.Conversion.GetPageCount(bytes);
            PageSizes = PDFtoImage.Conversion.GetPageSizes(bytes).Select(s => new SizeF(s.Width, s.Height)).ToList();
        }

        /// <summary>Opens the PDF at <paramref name="path"/> (read into memory; the file is not kept open).</summary>
        public static PdfDocument Load(string path) => new(File.ReadAllBytes(path));

        public int PageCount { get; }

        /// <summary>Page sizes in points.</summary>
        public IList<SizeF> PageSizes { get; }

        /// <summary>Draws page <paramref name="page"/> (0-based) into <paramref name="bounds"/>, device pixels at dpiX/dpiY.</summary>
        public void Render(int page, Graphics graphics, float dpiX, float dpiY, Rectangle bounds, PdfRenderFlags flags)
        {
            using var image = Render(page, Math.Max(1, bounds.Width), Math.Max(1, bounds.Height), dpiX, dpiY, flags);
            var unit = graphics.PageUnit;
            graphics.PageUnit = GraphicsUnit.Pixel;
            try { graphics.DrawImage(image, bounds); }
            finally { graphics.PageUnit = unit; }
        }

        /// <summary>Page <paramref name="page"/> (0-based) as a bitmap of <paramref name="width"/> x <paramref name="height"/> pixels.</summary>
        public Image Render(int page, int width, int height, float dpiX, float dpiY, PdfRenderFlags flags)
        {
            var options = new PDFtoImage.RenderOptions(
                Dpi: (int)Math.Round(Math.Max(dpiX, dpiY)),
                Width: width,
                Height: height,
                WithAnnotations: flags.HasFlag(PdfRenderFlags.Annotations),
                WithAspectRatio: false,
                BackgroundColor: SKColors.White);
            using var bitmap = PDFtoImage.Conversion.ToImage(_bytes, page, null, options);
            using var png = bitmap.Encode(SKEncodedImageFormat.Png, 100);
            return Image.FromStream(new MemoryStream(png.ToArray()));
        }

        public void Dispose() { }
    }
}

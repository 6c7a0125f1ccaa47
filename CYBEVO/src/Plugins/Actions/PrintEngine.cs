using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// The printer behind the <c>Printer.Print</c> action.
///
/// Prints PDF, image and text files on an installed printer. Every setting left
/// at <c>default</c> keeps the printer's own.
///
/// Margins are given in millimetres as <c>MarginTop</c>/<c>MarginBottom</c>/
/// <c>MarginLeft</c>/<c>MarginRight</c> and never go below the printer's hard
/// margin; left unset, the hard margin plus the source's default margin is used.
/// <see cref="PrintPreview"/> lays out pages through the same settings, so
/// <c>Printer.Preview</c> depicts the area a <c>Printer.Print</c> run claims.
/// </summary>
/// <remarks>
/// WinForms' PrintDocument, through System.Drawing.Printing.
/// </remarks>
internal static class PrintEngine
{
    /// <summary>File types this engine can print; anything else stops the run.</summary>
    public static readonly string[] PdfExtensions = [".pdf"];
    public static readonly string[] ImageExtensions =
        [".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff"];
    public static readonly string[] TextExtensions =
        [".txt", ".log", ".csv", ".xml", ".json"];

    public static IEnumerable<string> SupportedExtensions =>
        PdfExtensions.Concat(ImageExtensions).Concat(TextExtensions);

    // -------------------------------------------------------------------
    //  Plan — resolve and validate the definition
    // -------------------------------------------------------------------

    /// <summary>
    /// Checks the whole run before a job is opened. A file of a type that cannot
    /// be printed is refused; missing input is what <see cref="MissingAttachment"/>
    /// decides.
    /// </summary>
    public static PrintPlan Plan(PrintActionDefinition def, List<string> warnings)
    {
        // Only an installed printer or the Windows default gets through; a printer that is not
        // there stops the run here, before any file is read.
        string printer = SelectPrinter(def.Printer);
        PrintOptions options = ParseOptions(def);
        // The built settings are not kept; building them checks that paper size, tray and
        // resolution exist on this printer, and fills warnings for duplex or colour it cannot do.
        BuildSettings(printer, options, warnings, out PageSettings page);
        // The area a print would claim; computed now so a margin that leaves none
        // fails the run instead of every page of it.
        AreaOf(page, options, 0f);

        var skip = MailInput.ParseChoice(def.MissingFiles, "MissingFiles",
                                         MissingAttachment.Error) == MissingAttachment.Skip;
        List<string> files = MailInput.CollectAttachments(def.Source, skip, warnings, "File");
        // An empty list passes when any warning has been recorded by this point, such as a skipped
        // missing file, so the run can end with nothing printed.
        if (files.Count == 0 && warnings.Count == 0)
            throw new ArgumentException("Source is empty: there is no file to print.");
        // The result is discarded; the call throws NotSupportedException for an unprintable type
        // before any job is opened.
        foreach (string file in files) KindOf(file);

        return new PrintPlan(printer, options, files);
    }

    // -------------------------------------------------------------------
    //  Printer selection and options
    // -------------------------------------------------------------------

    /// <summary>
    /// Whether a value asks for the default: empty, <c>default</c> or <c>standard</c>.
    /// </summary>
    public static bool IsDefault(string? value) =>
        string.IsNullOrWhiteSpace(value)
        || value.Trim().Equals("default", StringComparison.OrdinalIgnoreCase)
        || value.Trim().Equals("standard", StringComparison.OrdinalIgnoreCase);

    public static PrintFileKind KindOf(string file)
    {
        // The extension is lower-cased, so ".PDF" and ".pdf" both match; a file without one yields
        // an empty extension and is refused.
        string extension = Path.GetExtension(file).ToLowerInvariant();
        if (PdfExtensions.Contains(extension))   return PrintFileKind.Pdf;
        if (ImageExtensions.Contains(extension)) return PrintFileKind.Image;
        if (TextExtensions.Contains(extension))  return PrintFileKind.Text;
        throw new NotSupportedException(
            $"{Path.GetFileName(file)}: file type \"{extension}\" cannot be printed. " +
            $"Supported: {string.Join(", ", SupportedExtensions)}.");
    }

    public static string SelectPrinter(string? requested)
    {
        // Names are compared case-insensitively below, but the installed spelling is what gets
        // returned and used.
        List<string> installed = [.. PrinterSettings.InstalledPrinters.Cast<string>()];

        if (IsDefault(requested))
        {
            string def = DefaultPrinter();
            // A default that Windows reports but that is not in the installed list counts as no
            // default.
            if (string.IsNullOrWhiteSpace(def)
                || !installed.Contains(def, StringComparer.OrdinalIgnoreCase))
                throw new InvalidOperationException(
                    "No default printer is set in Windows. Set one, or name the printer in \"Printer\".");
            return def;
        }

        // Not empty, since IsDefault returned false, so the trim cannot be null.
        string name = requested!.Trim();
        if (installed.FirstOrDefault(p => p.Equals(name, StringComparison.OrdinalIgnoreCase)) is { } found)
            return found;

        throw new InvalidOperationException(
            $"Printer \"{name}\" is not installed. Installed printers: {(installed.Count > 0 ? string.Join(", ", installed) : "none")}.");
    }

    private static string DefaultPrinter() => new PrinterSettings().PrinterName;

    public static PrintOptions ParseOptions(PrintActionDefinition def)
    {
        int copies = ParseInt(def.Copies, "Copies") ?? 1;
        // Checked before the cast below; larger values would wrap to a negative short.
        if (copies > short.MaxValue)
            throw new ArgumentException($"Copies \"{def.Copies}\" is too large.");

        int? from = ParseInt(def.FromPage, "FromPage");
        int? to   = ParseInt(def.ToPage, "ToPage");
        // Only compared when both are given; a lone FromPage is checked against the real page
        // count in PageRange.
        if (from is { } f && to is { } t && f > t)
            throw new ArgumentException($"FromPage ({f}) is after ToPage ({t}).");

        return new PrintOptions(
            (short)copies, ParseDuplex(def.Duplex), from, to,
            ParseYesNo(def.Color, "Color"),
            ParseYesNo(def.Landscape, "Landscape"),
            IsDefault(def.PaperSize)   ? null : def.PaperSize.Trim(),
            IsDefault(def.PaperSource) ? null : def.PaperSource.Trim(),
            IsDefault(def.Resolution)  ? null : def.Resolution.Trim(),
            ParseMargin(def.MarginTop,    "MarginTop"),
            ParseMargin(def.MarginBottom, "MarginBottom"),
            ParseMargin(def.MarginLeft,   "MarginLeft"),
            ParseMargin(def.MarginRight,  "MarginRight"));
    }

    private static float? ParseMargin(string? value, string field)
    {
        // Unset: AreaOf falls back to the hard margin plus the source's default.
        if (IsDefault(value)) return null;

        // A comma is read as a decimal point, so "12,5" and "12.5" are the same; the result is in
        // hundredths of an inch, the unit of PageSettings: 12.7 mm gives 50, 25.4 mm gives 100.
        if (float.TryParse(value!.Trim().Replace(',', '.'), NumberStyles.Float,
                           CultureInfo.InvariantCulture, out float mm) && mm >= 0f && mm < 1000f)
            return mm / 25.4f * 100f;
        throw new ArgumentException(
            $"{field} \"{value}\" is not valid. Use millimetres from 0, e.g. 15 or 12.5, or \"default\".");
    }

    private static int? ParseInt(string? value, string field)
    {
        if (IsDefault(value)) return null;
        // Zero and negatives are refused, so Copies, FromPage and ToPage are always 1 or more when
        // set.
        if (int.TryParse(value!.Trim(), out int n) && n >= 1) return n;
        throw new ArgumentException(
            $"{field} \"{value}\" is not valid. Use a whole number from 1, or \"default\".");
    }

    private static bool? ParseYesNo(string? value, string field)
    {
        if (IsDefault(value)) return null;
        // German "ja" and "nein" are accepted next to the English words.
        return value!.Trim().ToLowerInvariant() switch
        {
            "true" or "yes" or "ja" or "on" or "1" => true,
            "false" or "no" or "nein" or "off" or "0" => false,
            _ => throw new ArgumentException(
                $"{field} \"{value}\" is not valid. Use true, false or \"default\".")
        };
    }

    private static Duplex? ParseDuplex(string? value)
    {
        if (IsDefault(value)) return null;
        // Plain on, yes or true mean long edge, which maps to Duplex.Vertical; short edge maps to
        // Duplex.Horizontal.
        return value!.Trim().ToLowerInvariant() switch
        {
            "simplex"   or "false" or "no" or "off" => Duplex.Simplex,
            "on"        or "yes" or "longedge"  or "vertical"   or "true" => Duplex.Vertical,
            "shortedge" or "horizontal"                              => Duplex.Horizontal,
            _ => throw new ArgumentException(
                $"Duplex \"{value}\" is not valid. Use Simplex, LongEdge, ShortEdge or \"default\".")
        };
    }

    // -------------------------------------------------------------------
    //  Preflight — what the printer reports about itself
    // -------------------------------------------------------------------

    /// <summary>
    /// Every printer installed on this machine, the default first. Offline ones
    /// included — they are valid print targets, and a job waits in their queue
    /// until they are back, so leaving them out would make <c>Printer.Print</c>
    /// refuse a printer that Windows itself lists.
    /// </summary>
    public static List<PrinterInfo> ListPrinters()
    {
        string defaultPrinter = DefaultPrinter();
#pragma warning disable CA1416 // <c>Printer</c> is a Windows component — this class is Windows-only as a whole
        // Keyed by name, case-insensitively, to match the names PrinterSettings lists below.
        var offline = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        try
        {
            using var searcher = new ManagementObjectSearcher(
                "SELECT Name, WorkOffline, PrinterStatus FROM Win32_Printer");
            using ManagementObjectCollection printers = searcher.Get();
            foreach (ManagementObject p in printers)
            {
                // Each ManagementObject is disposed as soon as it has been read, not left to the
                // collection.
                using (p)
                {
                    // WorkOffline is what "Use Printer Offline" sets; PrinterStatus 7 is Offline proper.
                    bool workOffline = p["WorkOffline"] is bool w && w;
                    // PrinterStatus arrives as a ushort; a value of another type or a null leaves
                    // the printer online.
                    bool statusOffline = p["PrinterStatus"] is ushort s && s == 7;
                    if (workOffline || statusOffline)
                        if (p["Name"] is string name) offline.Add(name);
                }
            }
        }
        catch (Exception ex)
        {
            // The list must not fail because one environment cannot answer the
            // status query; it goes on without the offline flags and says so.
            App.Logger?.Log(LogLevel.Debug, "Print", nameof(ListPrinters),
                $"Printer status not available: {ex.Message}");
        }
#pragma warning restore CA1416

        // Printers come from PrinterSettings, not from the WMI query, so a failed query still
        // lists them all, merely as online.
        return [.. PrinterSettings.InstalledPrinters.Cast<string>()
            .Select(n => new PrinterInfo(
                n, n.Equals(defaultPrinter, StringComparison.OrdinalIgnoreCase), offline.Contains(n)))
            .OrderByDescending(p => p.IsDefault)
            .ThenBy(p => p.Name, StringComparer.OrdinalIgnoreCase)];
    }

    /// <summary>
    /// What one printer can do with <c>Printer.Print</c>: the arguments it accepts
    /// and the values each of them takes here.
    /// </summary>
    /// <remarks>
    /// Throws for a printer that cannot be addressed, consistent with
    /// <see cref="SelectPrinter"/>.
    /// </remarks>
    public static PrinterCapabilities GetCapabilities(string printer)
    {
        PrinterSettings settings = new() { PrinterName = printer };
        // Same check and message as BuildSettings, so a preview and a print refuse the same
        // printer alike.
        if (!settings.IsValid)
            throw new InvalidOperationException(
                $"Printer \"{printer}\" cannot be used.");

        return new PrinterCapabilities(
            printer,
            settings.CanDuplex,
            settings.SupportsColor,
            PaperSizes: [.. settings.PaperSizes.Cast<PaperSize>()
                .Select(p => p.PaperName).Distinct()],
            PaperSources: [.. settings.PaperSources.Cast<PaperSource>()
                .Select(s => s.SourceName).Distinct()],
            Resolutions:[.. settings.PrinterResolutions.Cast<PrinterResolution>()
                .Select(DescribeResolution).Distinct()]);
    }

    // -------------------------------------------------------------------
    //  Settings — the exact print settings a run will use
    // -------------------------------------------------------------------

    /// <summary>
    /// Builds the settings a job will print with, for printing and preview
    /// alike, so a preview lays a page out the way the printer does.
    /// Warnings name what the printer could not be given.
    /// </summary>
    public static PrinterSettings BuildSettings(string printer, PrintOptions o, List<string>? warnings, out PageSettings page)
    {
        PrinterSettings settings = new() { PrinterName = printer };
        if (!settings.IsValid)
            throw new InvalidOperationException($"Printer \"{printer}\" cannot be used.");

        // More copies than the printer takes in one job are printed as separate
        // jobs by PrintFile; the job itself then asks for one.
        settings.Copies = o.Copies <= settings.MaximumCopies ? o.Copies : (short)1;
        settings.Collate = true;

        if (o.DuplexMode is { } d)
        {
            // Simplex is always applied; only two-sided printing is dropped, with a warning, on a
            // printer that cannot do it.
            if (d != Duplex.Simplex && !settings.CanDuplex)
                warnings?.Add($"Printer \"{printer}\" cannot print on both sides; printed on one side.");
            else settings.Duplex = d;
        }

        // Margins are never part of the settings: PageSettings.Margins is the
        // printer's own minimum. The margin on the sheet is the area AreaOf
        // computes, which the page is drawn into.
        page = new PageSettings(settings);

        if (o.Color is { } color)
        {
            // A printer without colour prints black and white; the request is
            // still passed on, with a warning.
            if (color && !settings.SupportsColor)
                warnings?.Add($"Printer \"{printer}\" does not print in color; printed in black and white.");
            // Set even when unsupported, as the comment above says; the printer decides what it
            // then prints.
            page.Color = color;
        }
        if (o.Landscape is { } l) page.Landscape = l;

        if (o.PaperSize != null)
        {
            var sizes = settings.PaperSizes.Cast<PaperSize>().ToList();
            // A paper size is matched by its driver name first, then by its PaperKind name such as
            // "A4"; the same goes for trays below.
            var match = sizes.FirstOrDefault(p => p.PaperName.Equals(o.PaperSize, StringComparison.OrdinalIgnoreCase))
                     ?? sizes.FirstOrDefault(p => p.Kind.ToString().Equals(o.PaperSize, StringComparison.OrdinalIgnoreCase));
            if (match == null)
                throw new ArgumentException(
                    $"PaperSize \"{o.PaperSize}\" is not available on \"{printer}\". Available: {string.Join(", ", sizes.Select(p => p.PaperName).Distinct())}.");
            page.PaperSize = match;
        }
        if (o.PaperSource != null)
        {
            var trays = settings.PaperSources.Cast<PaperSource>().ToList();
            var match = trays.FirstOrDefault(s => s.SourceName.Equals(o.PaperSource, StringComparison.OrdinalIgnoreCase))
                     ?? trays.FirstOrDefault(s => s.Kind.ToString().Equals(o.PaperSource, StringComparison.OrdinalIgnoreCase));
            if (match == null)
                throw new ArgumentException(
                    $"PaperSource \"{o.PaperSource}\" is not available on \"{printer}\". Available: {string.Join(", ", trays.Select(s => s.SourceName).Distinct())}.");
            page.PaperSource = match;
        }
        if (o.Resolution != null)
        {
            var resolutions = settings.PrinterResolutions.Cast<PrinterResolution>().ToList();
            var match = resolutions.FirstOrDefault(r => MatchesResolution(r, o.Resolution));
            if (match == null)
                throw new ArgumentException(
                    $"Resolution \"{o.Resolution}\" is not available on \"{printer}\". Available: {string.Join(", ", resolutions.Select(DescribeResolution).Distinct())}.");
            page.PrinterResolution = match;
        }
        return settings;
    }

    /// <summary>
    /// Whether a printer resolution is the one asked for. A stock resolution
    /// (Draft, Low, Medium, High) matches by its name; a <c>Custom</c> one by
    /// its dpi figures: "600" reads as 600x600, "600x300" as X and Y.
    /// </summary>
    private static bool MatchesResolution(PrinterResolution r, string wanted)
    {
#pragma warning disable CA1416 // <c>Printer</c> is a Windows component — this class is Windows-only as a whole
        if (r.Kind != PrinterResolutionKind.Custom)
            return r.Kind.ToString().Equals(wanted, StringComparison.OrdinalIgnoreCase);
#pragma warning restore CA1416

        // "600dpi" and "600 x 300" both parse: the dpi suffix is removed and entries are trimmed;
        // three or more parts never match.
        string[] parts = wanted.ToLowerInvariant().Replace("dpi", "").Split('x', StringSplitOptions.TrimEntries);
        return parts.Length switch
        {
            1 => int.TryParse(parts[0], out int n) && r.X == n && r.Y == n,
            2 => int.TryParse(parts[0], out int x) && int.TryParse(parts[1], out int y) && r.X == x && r.Y == y,
            _ => false,
        };
    }

    /// <summary>
    /// A resolution as an action would be given it — a stock one by its name,
    /// a custom one as X x Y.
    /// </summary>
    private static string DescribeResolution(PrinterResolution r)
    {
#pragma warning disable CA1416
        // The inverse of MatchesResolution, so a value listed by GetCapabilities can be given back
        // unchanged.
        return r.Kind != PrinterResolutionKind.Custom
            ? r.Kind.ToString()
            : $"{r.X}x{r.Y}";
#pragma warning restore CA1416
    }

    // -------------------------------------------------------------------
    //  Pages
    // -------------------------------------------------------------------

    /// <summary>
    /// The zero-based first and last page to print of a file with
    /// <paramref name="count"/> pages.
    /// </summary>
    public static (int First, int Last) PageRange(PrintOptions o, int count)
    {
        // Pages are one-based in the options and zero-based in the result.
        int first = o.FromPage ?? 1;
        // A ToPage past the end is clipped; example: FromPage 2, ToPage 10 on 5 pages gives (1,
        // 4).
        int last  = Math.Min(o.ToPage ?? count, count);
        // A file with 0 pages always throws here, since FromPage is at least 1.
        if (first > count)
            throw new ArgumentException($"FromPage {first} is after the last page ({count}).");
        return (first - 1, last - 1);
    }

    /// <summary>
    /// The area of the sheet a page is drawn into: the margins <paramref name="o"/>
    /// asks for, never less than the printer's hard margin, relative to the
    /// printable origin.
    /// </summary>
    internal static RectangleF AreaOf(PageSettings page, PrintOptions o, float extraDefault)
    {
#pragma warning disable CA1416 // <c>Printer</c> is a Windows component — this class is Windows-only as a whole
        float hardX = page.HardMarginX;
        float hardY = page.HardMarginY;
        Rectangle sheet = page.Bounds;

        // An explicit margin below the hard margin is raised to it; an unset one adds the source's
        // default on top of the hard margin.
        float left   = Math.Max(hardX, o.MarginLeft   ?? hardX + extraDefault);
        float right  = Math.Max(hardX, o.MarginRight  ?? hardX + extraDefault);
        float top    = Math.Max(hardY, o.MarginTop    ?? hardY + extraDefault);
        float bottom = Math.Max(hardY, o.MarginBottom ?? hardY + extraDefault);

        float w = sheet.Width - left - right;
        float h = sheet.Height - top - bottom;
        // 50 hundredths of an inch is half an inch, checked separately for width and height.
        if (w < 50 || h < 50)
            throw new ArgumentException(
                "The margins leave less than half an inch of the page to print on. Make them smaller.");
        // Graphics for a page start at the printable origin, which is already the hard margin in;
        // example: hard margin 25 and left margin 60 give x = 35.
        return new RectangleF(left - hardX, top - hardY, w, h);
#pragma warning restore CA1416
    }

    /// <summary>
    /// Landscape or portrait for one sheet: the action's choice, else the page's
    /// own orientation, else the printer's.
    /// </summary>
    /// <remarks>
    /// The answer is the file's only where the action asked for neither
    /// orientation: with one asked for, inheriting a per-page answer would mean
    /// one file — a mixed PDF — printing on two sheet shapes.
    /// </remarks>
    private static bool SheetLandscape(PrintSource source, int index, PrintOptions o, PageSettings page) =>
        o.Landscape ?? source.IsLandscape(index) ?? page.Landscape;

    // -------------------------------------------------------------------
    //  Print
    // -------------------------------------------------------------------

    /// <returns>Number of pages drawn by the last print job.</returns>
    public static int PrintFile(string file, string printer, PrintOptions o, CancellationToken ct)
    {
        using var source = PrintSource.Open(file);

        // totalCopies starts at 1 and is raised on the first pass only, so one job carries all
        // copies when the printer takes them, else each job carries one.
        int totalCopies = 1, printed = 0;
        for (int copy = 0; copy < totalCopies; copy++)
        {
            // Settings are built fresh for each job so no job reuses a PageSettings changed by an
            // earlier one.
            PrinterSettings settings = BuildSettings(printer, o, warnings: null, out PageSettings page);
            if (copy == 0 && settings.Copies != o.Copies)
                totalCopies = o.Copies;   // the printer could not take them all in one go

            printed = PrintJob(source, file, settings, page, o, ct);
        }
        // With several jobs this is the page count of the last one only.
        return printed;
    }

    /// <summary>
    /// One <see cref="PrintDocument"/> — one copy of the job — pinned to
    /// <paramref name="source"/>.
    /// </summary>
    private static int PrintJob(PrintSource source, string file, PrinterSettings settings, PageSettings page, PrintOptions o, CancellationToken ct)
    {
        // The page count comes from the default page's area; a sheet turned by QueryPageSettings
        // is drawn into its own area but does not change the count.
        var (first, last) = PageRange(o, source.CountPages(AreaOf(page, o, source.DefaultMargin)));
        // index and printed are captured by the handlers below, so both advance as the job prints.
        int index = first, printed = 0;

        // StandardPrintController: no progress dialog.
        using var document = new PrintDocument
        {
            DocumentName = Path.GetFileName(file),
            PrinterSettings = settings,
            DefaultPageSettings = page,
            PrintController = new StandardPrintController(),
        };

        // Orientation per sheet.
        document.QueryPageSettings += (_, e) =>
            e.PageSettings.Landscape = SheetLandscape(source, index, o, page);

        // QueryPageSettings runs before each PrintPage, so it sees the same index as the page
        // about to be drawn.
        document.PrintPage += (_, e) =>
        {
            if (ct.IsCancellationRequested)
            {
                // Cancel ends the whole job, not just this page; pages already sent still print.
                e.Cancel = true;
                return;
            }
            source.Draw(index, e.Graphics,
                        AreaOf(e.PageSettings, o, source.DefaultMargin), toPrinter: true);
            printed++;

            index++;
            // The last page is inclusive, so the job stops once index passes it.
            e.HasMorePages = index <= last;
        };
        // Print() throws on a printer that cannot be reached; the error goes to
        // the caller rather than being reported as printed.
        document.Print();
        // Thrown after Print returns, so a job cut short by cancellation is never reported with
        // its partial count.
        ct.ThrowIfCancellationRequested();   // a cancelled run is an incomplete one
        return printed;
    }

    /// <summary>
    /// The preview of one file under the same options <see cref="PrintFile"/>
    /// prints with.
    /// </summary>
    public static PrintPreview OpenPreview(string file, string printer, PrintOptions o) =>
        new(file, printer, o);
}

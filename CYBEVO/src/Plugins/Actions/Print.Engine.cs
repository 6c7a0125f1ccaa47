using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Print options for one run.
/// </summary>
internal sealed record PrintOptions(
    short Copies,
    Duplex? DuplexMode,
    int? FromPage,
    int? ToPage,
    bool? Color,
    bool? Landscape,
    string? PaperSize,
    string? PaperSource,
    string? Resolution,
    float? MarginTop = null,
    float? MarginBottom = null,
    float? MarginLeft = null,
    float? MarginRight = null);

/// <summary>
/// The resolved printer, the options and the files to print.
/// </summary>
internal sealed record PrintPlan(string Printer, PrintOptions Options, IReadOnlyList<string> Files);

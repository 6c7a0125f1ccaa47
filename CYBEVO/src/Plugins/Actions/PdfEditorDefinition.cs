using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

// One queued change to one or more PDFs: "Op" says what happens, Pages/Files select the
// targets, the remaining properties are what that particular Op needs (the rest are ignored).
public class PdfEditorOperation
{
    // Merge:        Files (';'-separated, wildcards allowed), AtStart
    // RemovePages:  Pages
    // Rotate:       Pages, Degrees (90|180|270|-90, clockwise)
    // Reorder:      Order ('3,1,2' or 'reverse')
    // ExtractPages: Pages, FileName (%part%/%from%/%to%/%filenamewithoutextension%)
    // Split:        Every or SplitBefore, FileName
    // ExtractText:  Pages
    // FillForm:     Fields ({name: value}), Flatten
    // ExtractForm:  — (every field; the Result holds Fields per file)
    // Stamp:        Pages, Text (%page%/%pages%), Position, FontSize, Bold, Color, Opacity, Rotation, Margin
    // Overlay:      Pages, OverlayFile (source), OverlayPage (fixed page of the source;
    //               0 = page by page, its last page repeats), Opacity, InFront (above the content)
    public string Op { get; set; } = "";

    /// <summary>
    /// Page ranges such as '1-3, 5, 8-, last, odd, even'; empty selects all pages.
    /// </summary>
    public string Pages { get; set; } = "";
    public string Files { get; set; } = "";
    /// <summary>
    /// Only 90, 180, 270 and -90 are listed for Rotate.
    /// </summary>
    public int Degrees { get; set; } = 90;
    public string Order { get; set; } = "";
    public string FileName { get; set; } = "";
    public string SplitBefore { get; set; } = "";
    public string Text { get; set; } = "";
    public string Position { get; set; } = "Center";
    public float FontSize { get; set; } = 12;
    public string Color { get; set; } = "#000000";          // RRGGBB hex
    public int Opacity { get; set; } = 100;                 // stamps and overlays, %
    /// <summary>
    /// Millimetres, while FontSize is in points.
    /// </summary>
    public float Margin { get; set; } = 10;                 // mm from the edge
    public bool AtStart { get; set; }                       // Merge
    public bool Bold { get; set; }
    public float Rotation { get; set; }                     // Stamp; degrees counterclockwise
    public int Every { get; set; }                          // Split
    public JObject Fields { get; set; }                     // FillForm
    public bool Flatten { get; set; }                       // FillForm
    public string OverlayFile { get; set; } = "";           // Overlay
    /// <summary>
    /// 1-based page of OverlayFile; 0 pairs page N with overlay page N, and the overlay's last page
    /// repeats once it runs out.
    /// </summary>
    public int OverlayPage { get; set; } = 1;               // Overlay; 0 = one per page
    public bool InFront { get; set; }                       // Overlay; default behind
}

/// <summary>
/// Holds the settings of one PdfEditor action; the Operations are listed in order, and each reads
/// only the fields its Op needs.
/// </summary>
public class PdfEditorDefinition : IHasSchema
{
    // The source file gets replaced by the edited version.
    public bool ReplaceSource { get; set; }
    /// <summary>
    /// Path of the PDF every operation starts from.
    /// </summary>
    public string Source { get; set; } = "";
    // Empty: a File trigger's file gets edited in place, otherwise <source name>_edited.pdf next to the source.
    public string Output { get; set; } = "";
    public string OutputFolder { get; set; } = "";                    // empty: source folder (ExtractPages, Split)
    /// <summary>
    /// Written as Overwrite or Error in the schema.
    /// </summary>
    public string IfExists { get; set; } = "Overwrite";
    public System.Collections.Generic.List<PdfEditorOperation> Operations { get; set; } = new();

    public JObject InputSchema => JObject.FromObject(new
    {
        Source                = "string (path of the PDF)",
        Output                = "string (edited PDF; empty = File trigger file edited in place, otherwise <source name>_edited.pdf next to the source)",
        ReplaceSource         = "bool (overwrite the source instead)",
        OutputFolder          = "string (folder for ExtractPages/Split files; empty = source folder)",
        IfExists              = "Overwrite | Error",
        Operations = new[]
        {
            new
            {
                // The Op names must match the ones listed on PdfEditorOperation.
                Op           = "Merge | RemovePages | Rotate | Reorder | ExtractPages | Split | ExtractText | FillForm | ExtractForm | Stamp | Overlay",
                Pages        = "string ('1-3, 5, 8-, last, odd, even'; empty = all)",
                Files        = "string (Merge: PDFs separated by ;  wildcards allowed)",
                AtStart      = "bool (Merge: add in front)",
                Degrees      = "int (Rotate: 90 | 180 | 270 | -90, clockwise)",
                Order        = "string (Reorder: '3,1,2' or 'reverse')",
                FileName     = "string (ExtractPages/Split: %part%, %from%, %to%, %filenamewithoutextension%)",
                Every        = "int (Split: pages per file)",
                SplitBefore  = "string (Split: '4, 9')",
                Fields       = "object (FillForm: field name -> value)",
                Flatten      = "bool (FillForm)",
                Text         = "string (Stamp: %page%, %pages%)",
                Position     = "TopLeft | TopCenter | TopRight | Center | BottomLeft | BottomCenter | BottomRight",
                FontSize     = "number (Stamp, pt)",
                Bold         = "bool (Stamp)",
                Color        = "string (Stamp, #RRGGBB)",
                Opacity      = "int (Stamp/Overlay, 0-100)",
                Rotation     = "number (Stamp, degrees counterclockwise)",
                Margin       = "number (Stamp, mm from the edge)",
                OverlayFile  = "string (Overlay: PDF laid over the pages, e.g. a letterhead)",
                OverlayPage  = "int (Overlay: page of OverlayFile; 0 = page by page, its last page repeats)",
                InFront      = "bool (Overlay: over the content instead of behind it)"
            }
        }
    });

    /// <summary>
    /// OutputPath stays empty when only reading operations ran (ExtractText, ExtractForm), because
    /// nothing changed the PDF.
    /// </summary>
    public JObject OutputSchema => new()
    {
        ["Response"] = new JObject
        {
            ["OutputPath"] = "string (edited PDF; empty when no operation changes the PDF)",
            ["PageCount"] = "int",
            ["Files"]      = new JArray("string (files of ExtractPages and Split)"),
            ["Text"]       = "string (ExtractText)",
            ["Fields"]     = "object (ExtractForm: field name -> value)",
            ["Results"]    = new JArray
            {
                new JObject { ["Op"] = "string", ["Status"] = "OK | Error", ["Message"] = "string" }
            },
            ["SuccessCount"] = "int",
            ["ErrorCount"] = "int"
        },
        ["Status"] = new JObject
        {
            ["State"]          = "Running | Completed | Failed",
            ["StartTime"]      = "DateTime",
            ["EndTime"]        = "DateTime",
            ["ElapsedSeconds"] = "double"
        },
        ["Meta"] = new JObject
        {
            ["Source"]        = "string",
            ["ReplaceSource"] = "bool",
            ["Operations"]    = "int"
        }
    };
}

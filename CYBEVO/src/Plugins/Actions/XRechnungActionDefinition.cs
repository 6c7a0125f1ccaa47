using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

/// <summary>Parameters of the XRechnung action: where the invoice comes from, what is built, checked and written.</summary>
public class XRechnungActionDefinition : IHasSchema
{
    /// <summary>Name of the XML file; never empty, as a fresh instance's value is the fallback for a blank pattern.</summary>
    public string FileNamePattern { get; set; } = "XRechnung_{BT1}";
    /// <summary>
    /// Null means the default the InputSchema text gives, which is derived from the PDF source name
    /// and the XML name.
    /// </summary>
    public string? ZugferdFileNamePattern { get; set; }
    public string? KositReportFileNamePattern { get; set; }

    public string? InvoiceJsonFile { get; set; }
    public string? InvoiceJson { get; set; }
    public string? ContextKey { get; set; }
    /// <summary>
    /// An inline invoice object; the schema text makes it win over InvoiceJson, InvoiceJsonFile and
    /// ContextKey.
    /// </summary>
    public JObject? Invoice { get; set; }

    /// <summary>
    /// All switches default to false, so conversion, calculation and checks run only when asked
    /// for.
    /// </summary>
    public bool ConvertDecimalCommaToPoint { get; set; }
    public bool AutoCalculateTotals { get; set; }
    public bool ValidateRequiredFields { get; set; }

    /// <summary>
    /// Same text as XRechnungCatalog.XRechnungId. It is one of the three values
    /// CheckSpecificationId accepts, compared exactly and with case.
    /// </summary>
    public string CustomizationID { get; set; } = "urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_3.0";
    public string ProfileID { get; set; } = "urn:fdc:peppol.eu:2017:poacc:billing:01:1.0";

    /// <summary>
    /// By the schema text the XML goes into a PDF/A-3B copy of PdfSourcePath, so the source PDF is
    /// read, not written.
    /// </summary>
    public bool EnableZugferd { get; set; }
    public bool RemoveScriptFromFile { get; set; }
    public string? ZugferdConformanceLevel { get; set; }
    public string? PdfSourcePath { get; set; }

    public bool SaveToFolder { get; set; }
    public string? OutputFolder { get; set; }
    public bool PrettyPrint { get; set; }

    /// <summary>
    /// KoSIT checks the XML after it is written. A reject becomes a failed run only with
    /// FailOnKositReject, otherwise a warning.
    /// </summary>
    public bool ValidateWithKosit { get; set; }
    public bool KeepKositReport { get; set; }
    public string? KositReportFolder { get; set; }
    public bool FailOnKositReject { get; set; }

    /// <summary>Files embedded as BG-24 attachments; a list, so the resolver resolves each item.</summary>
    public List<string> AttachFiles { get; set; } = new();

    /// <summary>
    /// Built anew on every read, so a caller may change the result. Its keys mirror the property
    /// names and have to follow any rename.
    /// </summary>
    public JObject InputSchema => JObject.FromObject(new
    {
        FileNamePattern = "string - XML file name: {BT1}, {BT2}, {now:format}, variables; .xml added (default XRechnung_{BT1})",
        ZugferdFileNamePattern = "string - ZUGFeRD PDF name (default %filenamewithoutextension%_ZUGFeRD.pdf of PdfSourcePath)",
        KositReportFileNamePattern = "string - KoSIT report name (default %filenamewithoutextension%-report of the XML)",
        InvoiceJsonFile = "string (file path) - invoice JSON keyed by EN 16931 term (BT1, BG4.BG5.BT35)",
        InvoiceJson = "string - invoice JSON text - supports variables",
        ContextKey = "string - context key holding the invoice (default Invoice, then {{InitialData.Invoice}})",
        Invoice = "object - inline invoice; wins over every other source",
        ConvertDecimalCommaToPoint = "bool - 1.234,56 becomes 1234.56 in amounts, prices, quantities and percentages",
        AutoCalculateTotals = "bool - line amounts, document totals and VAT breakdown by EN 16931's rules",
        ValidateRequiredFields = "bool - refuse the run when required terms are missing",
        CustomizationID = "string - BT-24 specification identifier (XRechnung 3.0, its extension or urn:cen.eu:en16931:2017)",
        ProfileID = "string - BT-23 business process type",
        EnableZugferd = "bool - embed the XML as factur-x.xml into a PDF/A-3B copy of PdfSourcePath",
        RemoveScriptFromFile = "bool - cut #CYBEVO script blocks from a temp copy of the PDF first",
        ZugferdConformanceLevel = "string - XRECHNUNG or EN 16931 (default from CustomizationID)",
        PdfSourcePath = "string (file path) - the visual PDF for ZUGFeRD - supports variables",
        SaveToFolder = "bool - write into OutputFolder instead of a work folder",
        OutputFolder = "string (folder path) - supports variables",
        PrettyPrint = "bool - indented XML",
        ValidateWithKosit = "bool - check the written XML with the KoSIT validator",
        KeepKositReport = "bool - keep the KoSIT report",
        KositReportFolder = "string (folder path) - where kept reports go (default %LocalAppData%\\CYBEVO\\XRechnung\\Reports)",
        FailOnKositReject = "bool - a KoSIT reject fails the run (otherwise a warning)",
        AttachFiles = new[] { "string (file path) - PDF/PNG/JPG/CSV/XLSX/ODS embedded as BG-24 attachment" }
    });

    /// <summary>
    /// Built anew on every read as well. Leaf values are type names written as strings, and each
    /// array holds one sample entry.
    /// </summary>
    public JObject OutputSchema => new()
    {
        ["Response"] = new JObject
        {
            ["Results"] = new JArray
            {
                new JObject
                {
                    ["FilePath"] = "string",
                    ["SavedToFolder"] = "bool",
                    ["Sha256"] = "string (hex)",
                    ["SizeBytes"] = "long",
                    ["Validation"] = new JObject { ["Errors"] = new JArray("string"), ["Warnings"] = new JArray("string") },
                    ["Kosit"] = new JObject
                    {
                        ["Ran"] = "bool", ["Accepted"] = "bool", ["Scenario"] = "string",
                        ["Errors"] = new JArray("string"), ["Warnings"] = new JArray("string"),
                        ["ReportXml"] = "string", ["ReportHtml"] = "string"
                    },
                    ["Zugferd"] = new JObject
                    {
                        ["ZugferdCreated"] = "bool", ["ZugferdPath"] = "string", ["Error"] = "string",
                        ["ScriptBlocksRemoved"] = "int"
                    }
                }
            },
            ["SuccessCount"] = "int",
            ["ErrorCount"] = "int"
        },
        ["Status"] = new JObject
        {
            ["StartTime"] = "DateTime",
            ["EndTime"] = "DateTime",
            ["State"] = "Running | Completed | Failed | Cancelled",
            ["ElapsedSeconds"] = "double"
        },
        ["Meta"] = new JObject
        {
            ["StartTime"] = "DateTime",
            ["EndTime"] = "DateTime",
            ["ElapsedMilliseconds"] = "double",
            ["CustomizationID"] = "string",
            ["ProfileID"] = "string",
            ["Version"] = "string"
        },
        ["Invoice"] = "object (the invoice as built)"
    };
}

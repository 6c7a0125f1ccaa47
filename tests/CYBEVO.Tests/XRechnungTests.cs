/*
 * Tests the XRechnung action end to end, along with the catalogue and CII builder it uses. Run
 * loads a one-action workflow through WorkflowLoader and calls the engine's single-action test
 * run, returning the action result and its context output. Saved builds parameters that write the
 * file to a temp folder, and Item picks the first entry of the result's Results array. RunKosit
 * swaps the static KositValidator.JavaPath for one run and puts it back afterwards. The remaining
 * tests call XRechnungCatalog and CiiInvoiceBuilder directly and check totals, required terms,
 * number parsing and the XML they produce.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Actions;
using Newtonsoft.Json.Linq;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;
using Sharp = PdfSharp.Pdf;

namespace CYBEVO.Tests;

/// <summary>
/// The XRechnung action (CII, KoSIT check against the stand-in, ZUGFeRD), run behind the licence gate through a
/// single action's test run, and the catalogue and builder it uses. KositValidator.JavaPath is static: only this
/// class changes it, and xunit runs a class's tests one after the other.
/// </summary>
public class XRechnungTests
{
    /// <summary>
    /// The CII namespaces that the builder writes, so the XML lookups in these tests use the same
    /// names.
    /// </summary>
    static readonly XNamespace Rsm = CiiInvoiceBuilder.Rsm, Ram = CiiInvoiceBuilder.Ram, Udt = CiiInvoiceBuilder.Udt;
    /// <summary>
    /// The business process profile passed in the direct builder calls.
    /// </summary>
    const string Profile = "urn:fdc:peppol.eu:2017:poacc:billing:01:1.0";
    /// <summary>
    /// The sample invoice's BT-1 number; tests expect it in file names, in the document ID and as
    /// the payment reference.
    /// </summary>
    const string Bt1 = "RE-2024-0815";

    static string TempDir(string tag)
    {
        // Creates a fresh folder under the temp path on every call, so tests never read each
        // other's files.
        var dir = Path.Combine(Path.GetTempPath(), $"CYBEVO_xr_{tag}_{Guid.NewGuid():N}");
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>The KoSIT command-line stand-in the test project builds beside the tests.</summary>
    static string StandIn => Path.Combine(AppContext.BaseDirectory, OperatingSystem.IsWindows() ? "KositValidatorStandIn.exe" : "KositValidatorStandIn");

    /// <summary>One XRechnung action (named XR) through the engine's test run; the action's context output too.</summary>
    static async Task<(AgentResult Result, JObject Output)> Run(JObject parameters, JObject? initialData = null)
    {
        // Loaded as the program loads a workflow, which also registers the built-in triggers and actions.
        Assert.True(WorkflowLoader.TryLoadFromJson("""
            {"Name":"XRechnungTests","Trigger":{"Type":"Manual","Name":"Start","Parameters":{}},
             "Actions":[{"Type":"XRechnung","Name":"XR","Parameters":{}}]}
            """, out var wf, out var error), error);
        // The loaded workflow declares XR with empty parameters; the parameters under test go in
        // through this ActionJson.
        var json = new ActionJson { Type = "XRechnung", Name = "XR", Parameters = parameters };
        // Passes an empty dictionary of outputs. The action's own output comes back under its name
        // XR, or an empty object is used if it wrote none.
        var (result, outputs) = await new WorkflowEngine().TestActionAsync(wf, json, initialData, null, new Dictionary<string, JObject>());
        return (result, outputs.TryGetValue("XR", out var output) ? output : new JObject());
    }

    static async Task<(AgentResult Result, JObject Output)> RunKosit(JObject parameters, string? javaPath = null)
    {
        // JavaPath is static, so the old value is restored in finally even when the run throws.
        var before = KositValidator.JavaPath;
        KositValidator.JavaPath = javaPath ?? StandIn;
        try { return await Run(parameters); }
        finally { KositValidator.JavaPath = before; }
    }

    /// <summary>
    /// Base parameters: the sample invoice unless another one is given, saved as a file into the
    /// folder passed in.
    /// </summary>
    static JObject Saved(string folder, JObject? invoice = null) => new()
    {
        ["Invoice"] = invoice ?? XRechnungCatalog.SampleInvoice(),
        ["SaveToFolder"] = true,
        ["OutputFolder"] = folder,
    };

    /// <summary>
    /// The first entry of the response's Results array holds the file path, hash, validation and
    /// sub-results.
    /// </summary>
    static JObject Item(AgentResult r) => (JObject)r.Response!["Results"]![0]!;

    /// <summary>
    /// Joins all error texts so that a single Contains check can find any one of them.
    /// </summary>
    static string Error(AgentResult r) => string.Join(" | ", r.Status.Errors);

    // ---- XRechnung job ------------------------------------------------------------------------

    [Fact]
    public async Task XRechnungJob_WritesTheCii()
    {
        var dir = TempDir("cii");
        var parameters = Saved(dir);
        // With required-field checks and total calculation switched on, the sample must pass with
        // no validation warnings.
        parameters["ValidateRequiredFields"] = true;
        parameters["AutoCalculateTotals"] = true;
        var (r, output) = await Run(parameters);

        Assert.Equal("Completed", r.Status.State);
        Assert.Empty(Item(r)["Validation"]!["Warnings"]!);
        // The default file name is "XRechnung_" followed by BT-1, in the output folder.
        var path = Path.Combine(dir, $"XRechnung_{Bt1}.xml");
        var item = Item(r);
        Assert.Equal(path, (string?)item["FilePath"]);
        var doc = XDocument.Load(path);
        Assert.Equal(Rsm + "CrossIndustryInvoice", doc.Root!.Name);
        Assert.Equal(Bt1, doc.Root.Element(Rsm + "ExchangedDocument")!.Element(Ram + "ID")!.Value);
        var sums = doc.Descendants(Ram + "SpecifiedTradeSettlementHeaderMonetarySummation").Single();
        // The recalculated sample keeps its sums: 887.50 net plus 164.13 tax gives 1051.63, and
        // with nothing prepaid the amount due equals that total.
        Assert.Equal("887.50", sums.Element(Ram + "LineTotalAmount")!.Value);
        Assert.Equal("887.50", sums.Element(Ram + "TaxBasisTotalAmount")!.Value);
        Assert.Equal("164.13", sums.Element(Ram + "TaxTotalAmount")!.Value);
        Assert.Equal("1051.63", sums.Element(Ram + "GrandTotalAmount")!.Value);
        Assert.Equal("1051.63", sums.Element(Ram + "DuePayableAmount")!.Value);

        var bytes = File.ReadAllBytes(path);
        // The reported hash is the lowercase hex SHA-256 of the written bytes, and SizeBytes is
        // their length.
        Assert.Equal(Convert.ToHexStringLower(SHA256.HashData(bytes)), (string?)item["Sha256"]);
        Assert.Equal(bytes.Length, (long)item["SizeBytes"]!);
        Assert.Equal(XRechnungCatalog.XRechnungId, (string?)r.Meta!["CustomizationID"]);
        // The action puts the invoice it used into its context output under Invoice.
        Assert.Equal(Bt1, (string?)output["Invoice"]?["BT1"]);
    }

    [Fact]
    public async Task KositJob_AcceptsTheSample_AndKeepsTheReport()
    {
        var dir = TempDir("kosit");
        var reports = Path.Combine(dir, "reports");
        var parameters = Saved(dir);
        // The KoSIT check runs the program that JavaPath names, which is StandIn here. With
        // KeepKositReport set, the report is written into the reports folder.
        parameters["ValidateWithKosit"] = true;
        parameters["KeepKositReport"] = true;
        parameters["KositReportFolder"] = reports;

        var (r, _) = await RunKosit(parameters);

        Assert.Equal("Completed", r.Status.State);
        var kosit = (JObject)Item(r)["Kosit"]!;
        Assert.True((bool)kosit["Ran"]!);
        Assert.True((bool)kosit["Accepted"]!);
        Assert.Equal("XRechnung CII", (string?)kosit["Scenario"]);
        // The report name is the invoice file's base name followed by "-report.xml".
        var report = Path.Combine(reports, $"XRechnung_{Bt1}-report.xml");
        Assert.Equal(report, (string?)kosit["ReportXml"]);
        Assert.True(File.Exists(report));
    }

    // ---- ZUGFeRD ------------------------------------------------------------------------------

    static string TextPdf(string path, params string[] lines)
    {
        // Writes one A4 page (595 × 842 points) with each line in Helvetica 12, starting at y =
        // 780 and moving down 20 points per line. Three lines land at 780, 760 and 740.
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        var page = builder.AddPage(595, 842);
        var y = 780.0;
        foreach (var line in lines) { page.AddText(line, 12, new PdfPoint(50, y), font); y -= 20; }
        File.WriteAllBytes(path, builder.Build());
        return path;
    }

    /// <summary>A page that shows a form XObject holding <paramref name="text"/>.</summary>
    static string FormXObjectPdf(string path, string text)
    {
        // Low-level PdfSharp objects put the text inside a form XObject, and the page's content
        // stream only paints it with Do.
        var doc = new Sharp.PdfDocument();
        var font = new Sharp.PdfDictionary(doc);
        font.Elements["/Type"] = new Sharp.PdfName("/Font");
        font.Elements["/Subtype"] = new Sharp.PdfName("/Type1");
        font.Elements["/BaseFont"] = new Sharp.PdfName("/Helvetica");
        doc.Internals.AddObject(font);
        // Returns a new Resources dictionary that maps /F1 to the shared Helvetica font, so the
        // form gets a dictionary of its own.
        Sharp.PdfDictionary Fonts() { var f = new Sharp.PdfDictionary(doc); f.Elements["/F1"] = font.Reference!; var r = new Sharp.PdfDictionary(doc); r.Elements["/Font"] = f; return r; }

        var form = new Sharp.PdfDictionary(doc);
        form.Elements["/Type"] = new Sharp.PdfName("/XObject");
        form.Elements["/Subtype"] = new Sharp.PdfName("/Form");
        form.Elements["/BBox"] = new Sharp.PdfArray(doc, new Sharp.PdfInteger(0), new Sharp.PdfInteger(0), new Sharp.PdfInteger(595), new Sharp.PdfInteger(842));
        form.Elements["/Resources"] = Fonts();
        // The text goes raw into a PDF literal string, so it must contain no unbalanced
        // parentheses or backslashes.
        form.CreateStream(Encoding.Latin1.GetBytes($"BT /F1 12 Tf 50 700 Td ({text}) Tj ET"));
        doc.Internals.AddObject(form);

        var page = doc.AddPage();
        var resources = new Sharp.PdfDictionary(doc);
        var xobjects = new Sharp.PdfDictionary(doc);
        xobjects.Elements["/Fm1"] = form.Reference!;
        resources.Elements["/XObject"] = xobjects;
        page.Elements["/Resources"] = resources;
        var content = new Sharp.PdfDictionary(doc);
        // "q" and "Q" save and restore the graphics state around painting /Fm1.
        content.CreateStream(Encoding.Latin1.GetBytes("q /Fm1 Do Q"));
        doc.Internals.AddObject(content);
        page.Elements["/Contents"] = content.Reference!;
        doc.Save(path);
        return path;
    }

    /// <summary>
    /// Follows an indirect reference to its dictionary and returns a direct dictionary as it is;
    /// any other item fails the cast.
    /// </summary>
    static Sharp.PdfDictionary Deref(Sharp.PdfItem item) => (Sharp.PdfDictionary)(item is Sharp.Advanced.PdfReference r ? r.Value : item);

    [Fact]
    public async Task ZugferdJob_EmbedsTheXml_InAPdfA3Copy()
    {
        var dir = TempDir("zugferd");
        var sourceDir = TempDir("zugferd-src");
        // The middle line holds a script block between #CYBEVO markers, which RemoveScriptFromFile
        // must strip from the copy.
        var source = TextPdf(Path.Combine(sourceDir, "Rechnung.pdf"), "Rechnung " + Bt1, "#CYBEVO {\"Customer\":\"Muster\"} #CYBEVO", "Summe 1051,63 EUR");
        // Hashing the source lets the test prove later that the original file was left unchanged.
        var sourceHash = SHA256.HashData(File.ReadAllBytes(source));
        var parameters = Saved(dir);
        parameters["EnableZugferd"] = true;
        parameters["PdfSourcePath"] = source;
        parameters["RemoveScriptFromFile"] = true;

        var (r, _) = await Run(parameters);

        Assert.Equal("Completed", r.Status.State);
        var zugferd = (JObject)Item(r)["Zugferd"]!;
        Assert.True((bool)zugferd["ZugferdCreated"]!, (string?)zugferd["Error"]);
        Assert.Equal(1, (int)zugferd["ScriptBlocksRemoved"]!);
        // The copy is named after the source with "_ZUGFeRD" appended and is written to the output
        // folder.
        var target = Path.Combine(dir, "Rechnung_ZUGFeRD.pdf");
        Assert.Equal(target, (string?)zugferd["ZugferdPath"]);
        Assert.Equal(sourceHash, SHA256.HashData(File.ReadAllBytes(source)));
        var xmlBytes = File.ReadAllBytes((string)Item(r)["FilePath"]!);

        using (var pdf = PdfSharp.Pdf.IO.PdfReader.Open(target, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
        {
            var catalog = pdf.Internals.Catalog;
            // The EmbeddedFiles name tree is a flat array of name and file-spec pairs, so two
            // elements means exactly one attachment.
            var names = catalog.Elements.GetDictionary("/Names")!.Elements.GetDictionary("/EmbeddedFiles")!.Elements.GetArray("/Names")!;
            Assert.Equal(2, names.Elements.Count);
            Assert.Equal("factur-x.xml", names.Elements.GetString(0));
            var spec = Deref(names.Elements[1]);
            Assert.Equal("factur-x.xml", spec.Elements.GetString("/F"));
            // The attachment must be marked /Alternative and be the only entry in the catalogue's
            // /AF array; Assert.Same checks that both point to the same object.
            Assert.Equal("/Alternative", spec.Elements.GetName("/AFRelationship"));
            var af = catalog.Elements.GetArray("/AF")!;
            Assert.Same(spec, Deref(Assert.Single(af.Elements)));
            var file = spec.Elements.GetDictionary("/EF")!.Elements.GetDictionary("/F")!;
            Assert.Equal("/text/xml", file.Elements.GetName("/Subtype"));
            // The embedded stream, once unfiltered, must equal the XML file the action wrote, byte
            // for byte.
            Assert.Equal(xmlBytes, file.Stream.UnfilteredValue);

            // The XMP packet may start with a byte-order mark, which Trim removes before the XML
            // is parsed.
            var xmp = XDocument.Parse(Encoding.UTF8.GetString(catalog.Elements.GetDictionary("/Metadata")!.Stream.UnfilteredValue).Trim('\uFEFF'));
            string? Xmp(string ns, string name) => xmp.Descendants(XName.Get(name, ns)).FirstOrDefault()?.Value;
            // Part 3 with conformance B declares PDF/A-3B. The Factur-X level must be XRECHNUNG,
            // and the XMP Producer must match the document info.
            Assert.Equal("3", Xmp("http://www.aiim.org/pdfa/ns/id/", "part"));
            Assert.Equal("B", Xmp("http://www.aiim.org/pdfa/ns/id/", "conformance"));
            Assert.Equal("XRECHNUNG", Xmp("urn:factur-x:pdfa:CrossIndustryDocument:invoice:1p0#", "ConformanceLevel"));
            Assert.Equal(pdf.Info.Producer, Xmp("http://ns.adobe.com/pdf/1.3/", "Producer"));

            // Exactly one output intent is allowed, and its profile must be the sRGB ICC file
            // shipped under Repository/Color.
            var intent = Deref(Assert.Single(catalog.Elements.GetArray("/OutputIntents")!.Elements));
            Assert.Equal("/GTS_PDFA1", intent.Elements.GetName("/S"));
            var icc = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Repository", "Color", "sRGB_CS_profile.icm"));
            Assert.Equal(icc, intent.Elements.GetDictionary("/DestOutputProfile")!.Stream.UnfilteredValue);
            // PdfSharp reports version 17 for PDF 1.7.
            Assert.Equal(17, pdf.Version);
        }
        using (var pig = UglyToad.PdfPig.PdfDocument.Open(target))
        {
            // Joining PdfPig's letters gives the visible text: the invoice wording stays and the
            // script markers are gone.
            var text = string.Concat(pig.GetPages().SelectMany(p => p.Letters).Select(l => l.Value));
            Assert.Contains("Rechnung", text);
            Assert.DoesNotContain("#CYBEVO", text);
        }
    }

    // ---- Catalogue rules ----------------------------------------------------------------------

    [Fact]
    public void Catalogue_Validate_ReportsMissingTerms()
    {
        // The sample must be valid with no warnings, so each of the following cases changes only
        // one thing.
        var sample = XRechnungCatalog.SampleInvoice();
        var valid = XRechnungCatalog.Validate(sample);
        Assert.True(valid.IsValid, string.Join("; ", valid.Errors));
        Assert.Empty(valid.Warnings);

        var noNumber = XRechnungCatalog.SampleInvoice();
        noNumber.Remove("BT1");
        Assert.Contains(XRechnungCatalog.Validate(noNumber).Errors, e => e.StartsWith("BT-1 "));

        var preceding = XRechnungCatalog.SampleInvoice();
        // A preceding-invoice reference that has only a date lacks its number, BT-25. This gives
        // exactly one error, tagged with the group and its position #1.
        preceding["BG3"] = new JArray(new JObject { ["BT26"] = "2024-05-15" });
        var error = Assert.Single(XRechnungCatalog.Validate(preceding).Errors);
        Assert.StartsWith("BG-3 #1", error);
        Assert.Contains("BT-25", error);

        var optional = XRechnungCatalog.SampleInvoice();
        // Empty optional groups, even nested ones like BG13 holding an empty BG14, are not
        // reported as missing required terms.
        optional["BG10"] = new JObject();
        optional["BG13"] = new JObject { ["BG14"] = new JObject() };
        Assert.True(XRechnungCatalog.Validate(optional).IsValid);
    }

    [Fact]
    public void Catalogue_IsRepeating_SpecificationIds_AndDecimalCommas()
    {
        // Group and path lookups ignore case ("bg25"). BG29 inside a BG25 line does not count as
        // repeating, and an unknown ID such as XY is false.
        Assert.True(XRechnungCatalog.IsRepeating("BG25"));
        Assert.True(XRechnungCatalog.IsRepeating("bg25.BG27"));
        Assert.True(XRechnungCatalog.IsRepeating("BG4.BT29"));
        Assert.False(XRechnungCatalog.IsRepeating("BG25.BG29"));
        Assert.False(XRechnungCatalog.IsRepeating("BT1"));
        Assert.False(XRechnungCatalog.IsRepeating("XY"));

        // Accepted IDs return null: the XRechnung ID, the same ID with the extension, and the bare
        // EN 16931 ID. Anything else returns a message that quotes the ID.
        Assert.Null(XRechnungCatalog.CheckSpecificationId("urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_3.0"));
        Assert.Null(XRechnungCatalog.CheckSpecificationId("urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_3.0#conformant#urn:xeinkauf.de:kosit:extension:xrechnung_3.0"));
        Assert.Null(XRechnungCatalog.CheckSpecificationId("urn:cen.eu:en16931:2017"));
        Assert.Contains("urn:example", XRechnungCatalog.CheckSpecificationId("urn:example"));

        var invoice = XRechnungCatalog.SampleInvoice();
        // "1.234,56" must become "1234.56", dropping the thousands dot and turning the comma into
        // a point, while the free-text BT22 keeps its comma.
        invoice["BG25"]![0]!["BG29"]!["BT146"] = "1.234,56";
        invoice["BG1"]![0]!["BT22"] = "Danke, bis bald";
        XRechnungCatalog.ConvertDecimalCommaToPoint(invoice);
        Assert.Equal("1234.56", (string?)invoice["BG25"]![0]!["BG29"]!["BT146"]);
        Assert.Equal("Danke, bis bald", (string?)invoice["BG1"]![0]!["BT22"]);
    }

    [Fact]
    public void Catalogue_CalculateTotals_ByEn16931Rules()
    {
        // Recalculating the sample changes nothing, so its stored totals already follow the rules.
        var sample = XRechnungCatalog.SampleInvoice();
        var recalculated = XRechnungCatalog.SampleInvoice();
        XRechnungCatalog.CalculateTotals(recalculated);
        Assert.True(JToken.DeepEquals(sample, recalculated));

        var invoice = JObject.Parse("""
        {
          "BG20": [ { "BT92": "20.00", "BT95": "S", "BT96": "19" } ],
          "BG22": { "BT113": "50.00", "BT114": "0.01" },
          "BG25": [
            { "BT126": "1", "BT129": "2", "BG29": { "BT146": "100.00" }, "BG30": { "BT151": "S", "BT152": "19" } },
            { "BT126": "2", "BT129": "3", "BG29": { "BT146": "10.55" }, "BG30": { "BT151": "S", "BT152": "7" } }
          ]
        }
        """);
        // Lines give 2 × 100.00 = 200.00 and 3 × 10.55 = 31.65, a sum of 231.65; less the 20.00
        // allowance leaves 211.65. The allowance sits in the 19 % group, so the tax bases are
        // 180.00 and 31.65. The taxes are 34.20 and 2.2155, rounded to 2.22, for a total of 36.42.
        // That gives 248.07 overall; less 50.00 paid, plus 0.01 rounding, 198.08 is due.
        XRechnungCatalog.CalculateTotals(invoice);

        Assert.Equal("200.00", (string?)invoice["BG25"]![0]!["BT131"]);
        Assert.Equal("31.65", (string?)invoice["BG25"]![1]!["BT131"]);
        var totals = invoice["BG22"]!;
        Assert.Equal("231.65", (string?)totals["BT106"]);
        Assert.Equal("20.00", (string?)totals["BT107"]);
        Assert.Equal("211.65", (string?)totals["BT109"]);
        Assert.Equal("36.42", (string?)totals["BT110"]);
        Assert.Equal("248.07", (string?)totals["BT112"]);
        Assert.Equal("198.08", (string?)totals["BT115"]);
        Assert.True(JToken.DeepEquals(JArray.Parse("""
            [ { "BT116": "180.00", "BT117": "34.20", "BT118": "S", "BT119": "19" },
              { "BT116": "31.65", "BT117": "2.22", "BT118": "S", "BT119": "7" } ]
            """), invoice["BG23"]));
    }

    // ---- Builder joins ------------------------------------------------------------------------

    [Fact]
    public void Builder_ReadsTheCataloguePlaces_AndThePageForm()
    {
        var invoice = XRechnungCatalog.SampleInvoice();
        // Adds an invoice period and a direct-debit mandate (BG19 inside BG16) to check where the
        // builder writes them.
        invoice["BG13"] = new JObject { ["BG14"] = new JObject { ["BT73"] = "2024-06-01", ["BT74"] = "2024-06-30" } };
        invoice["BG16"]!["BG19"] = new JObject { ["BT89"] = "MANDAT-2024-01", ["BT90"] = "DE98ZZZ09999999999" };

        var warnings = new List<string>();
        // Dates given as yyyy-MM-dd come out as yyyyMMdd strings, the payment reference repeats
        // BT-1, and the mandate and creditor IDs go to payment terms and settlement.
        var doc = CiiInvoiceBuilder.Build(invoice, XRechnungCatalog.XRechnungId, Profile, [], warnings);
        var settlement = doc.Descendants(Ram + "ApplicableHeaderTradeSettlement").Single();
        Assert.Equal("20240601", settlement.Element(Ram + "BillingSpecifiedPeriod")!.Element(Ram + "StartDateTime")!.Element(Udt + "DateTimeString")!.Value);
        Assert.Equal("20240630", settlement.Element(Ram + "BillingSpecifiedPeriod")!.Element(Ram + "EndDateTime")!.Element(Udt + "DateTimeString")!.Value);
        Assert.Equal(Bt1, settlement.Element(Ram + "PaymentReference")!.Value);
        Assert.Equal("MANDAT-2024-01", settlement.Element(Ram + "SpecifiedTradePaymentTerms")!.Element(Ram + "DirectDebitMandateID")!.Value);
        Assert.Equal("DE98ZZZ09999999999", settlement.Element(Ram + "CreditorReferenceID")!.Value);

        // BG16 as an array reads the same.
        var asArray = (JObject)invoice.DeepClone();
        asArray["BG16"] = new JArray(asArray["BG16"]!);
        Assert.Equal(doc.ToString(), CiiInvoiceBuilder.Build(asArray, XRechnungCatalog.XRechnungId, Profile, [], new List<string>()).ToString());

        var suppressed = new List<string>();
        // Called without a warnings list but with suppressed: the XML is the same, and the same
        // warnings land in suppressed.
        var pageForm = CiiInvoiceBuilder.Build(invoice, XRechnungCatalog.XRechnungId, Profile, suppressed: suppressed);
        Assert.Equal(doc.ToString(), pageForm.ToString());
        Assert.Equal(warnings, suppressed);

        // A decimal comma without grouping is a decimal point; a date keeps its day whatever its offset.
        invoice["BG25"]![0]!["BG29"]!["BT146"] = "42,5";
        // 23:30 at -05:00 is 04:30 UTC on 2 June, yet the written date must stay 20240601.
        invoice["BG13"]!["BG14"]!["BT73"] = "2024-06-01T23:30:00-05:00";
        doc = CiiInvoiceBuilder.Build(invoice, XRechnungCatalog.XRechnungId, Profile, [], new List<string>());
        Assert.Equal("42.5", doc.Descendants(Ram + "NetPriceProductTradePrice").First().Element(Ram + "ChargeAmount")!.Value);
        Assert.Equal("20240601", doc.Descendants(Ram + "ApplicableHeaderTradeSettlement").Single().Element(Ram + "BillingSpecifiedPeriod")!
            .Element(Ram + "StartDateTime")!.Element(Udt + "DateTimeString")!.Value);
    }

    // ---- Invoice sources ----------------------------------------------------------------------

    static JObject SampleWith(string number)
    {
        // A sample with its BT-1 replaced, so the file name shows which source was used.
        var invoice = XRechnungCatalog.SampleInvoice();
        invoice["BT1"] = number;
        return invoice;
    }

    [Fact]
    public async Task InvoiceSources_FileThenJsonThenInitialData()
    {
        var dir = TempDir("sources");
        var file = Path.Combine(dir, "invoice.json");
        File.WriteAllText(file, SampleWith("FROM-FILE").ToString());
        var initial = new JObject { ["Invoice"] = SampleWith("FROM-INITIAL") };

        JObject Parameters(bool withFile, bool withJson)
        {
            var p = new JObject { ["SaveToFolder"] = true, ["OutputFolder"] = dir, ["ContextKey"] = "" };
            if (withFile) p["InvoiceJsonFile"] = file;
            if (withJson) p["InvoiceJson"] = SampleWith("FROM-JSON").ToString();
            return p;
        }

        // With a file, JSON and initial data all present, the file wins.
        var (fromFile, _) = await Run(Parameters(true, true), initial);
        Assert.Equal("Completed", fromFile.Status.State);
        Assert.EndsWith("XRechnung_FROM-FILE.xml", (string?)Item(fromFile)["FilePath"]);

        // {BT2} in the file name is the file's invoice date as yyyyMMdd, also on a machine with a day-first culture.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
        try
        {
            var invoice = SampleWith("DATED");
            invoice["BT2"] = "2024-06-05T00:00:00";
            File.WriteAllText(file, invoice.ToString());
            var dated = Parameters(true, false);
            // The pattern is filled from the invoice, giving "DATED_20240605.xml".
            dated["FileNamePattern"] = "{BT1}_{BT2}";
            Assert.EndsWith("DATED_20240605.xml", (string?)Item((await Run(dated)).Result)["FilePath"]);
        }
        finally { CultureInfo.CurrentCulture = culture; }

        // Without a file, the InvoiceJson parameter wins over the initial data.
        var (fromJson, _) = await Run(Parameters(false, true), initial);
        Assert.EndsWith("XRechnung_FROM-JSON.xml", (string?)Item(fromJson)["FilePath"]);

        // With neither a file nor JSON, the Invoice object from the initial data is used, and it
        // is also copied to the output.
        var (fromInitial, output) = await Run(Parameters(false, false), initial);
        Assert.EndsWith("XRechnung_FROM-INITIAL.xml", (string?)Item(fromInitial)["FilePath"]);
        Assert.Equal("FROM-INITIAL", (string?)output["Invoice"]?["BT1"]);

        // With no source at all, the run fails with a message saying that no invoice data was
        // found.
        var (none, _) = await Run(Parameters(false, false));
        Assert.Equal("Failed", none.Status.State);
        Assert.Contains("No invoice data found", Error(none));
    }

    // ---- Error paths --------------------------------------------------------------------------

    [Fact]
    public async Task ErrorPaths_ValidationAndConformanceLevel()
    {
        var dir = TempDir("required");
        var invoice = XRechnungCatalog.SampleInvoice();
        invoice.Remove("BT1");
        var parameters = Saved(dir, invoice);
        parameters["ValidateRequiredFields"] = true;
        // With BT-1 missing and required checks on, the run fails and no XML file appears in the
        // folder.
        var (missing, _) = await Run(parameters);
        Assert.Equal("Failed", missing.Status.State);
        Assert.Contains("Validation failed (required fields)", Error(missing));
        Assert.Empty(Directory.GetFiles(dir, "*.xml"));

        var level = Saved(TempDir("level"));
        level["ValidateRequiredFields"] = true;
        level["EnableZugferd"] = true;
        // Asking for BASIC as the ZUGFeRD conformance level makes the run fail with an error that
        // names that level.
        level["ZugferdConformanceLevel"] = "BASIC";
        var (basic, _) = await Run(level);
        Assert.Equal("Failed", basic.Status.State);
        Assert.Contains("BASIC", Error(basic));
    }

    [Fact]
    public async Task ErrorPaths_Kosit()
    {
        var noBuyerReference = XRechnungCatalog.SampleInvoice();
        // Removing BT10 makes the validator reject the invoice under rule BR-DE-15.
        noBuyerReference.Remove("BT10");
        // Each call clones the invoice so that the two runs do not share one JObject.
        JObject Reject(bool fail)
        {
            var p = Saved(TempDir("reject"), (JObject)noBuyerReference.DeepClone());
            p["ValidateWithKosit"] = true;
            p["FailOnKositReject"] = fail;
            return p;
        }

        // With FailOnKositReject true, the rejection turns into a failed run whose error quotes
        // the rule.
        var (failed, _) = await RunKosit(Reject(true));
        Assert.Equal("Failed", failed.Status.State);
        Assert.StartsWith("KoSIT validator rejected", Error(failed));
        Assert.Contains("BR-DE-15", Error(failed));

        // With it false, the run completes, Accepted is false, and the rejection is kept as a
        // validation warning.
        var (warned, _) = await RunKosit(Reject(false));
        Assert.Equal("Completed", warned.Status.State);
        Assert.False((bool)Item(warned)["Kosit"]!["Accepted"]!);
        Assert.Contains(Item(warned)["Validation"]!["Warnings"]!, w => ((string?)w)!.StartsWith("KoSIT validator rejected"));

        var other = Saved(TempDir("scenario"));
        other["ValidateWithKosit"] = true;
        // A CustomizationID that no validation scenario matches makes the run fail with a message
        // saying so.
        other["CustomizationID"] = "urn:example";
        var (noScenario, _) = await RunKosit(other);
        Assert.Equal("Failed", noScenario.Status.State);
        Assert.Contains("no validation scenario", Error(noScenario));

        var absent = Saved(TempDir("nojava"));
        absent["ValidateWithKosit"] = true;
        // JavaPath points to a file that does not exist in a fresh folder, so the validator cannot
        // start and the run fails.
        var (notRun, _) = await RunKosit(absent, Path.Combine(TempDir("nojava-bin"), "java"));
        Assert.Equal("Failed", notRun.Status.State);
        Assert.Contains("KoSIT validator could not run", Error(notRun));
    }

    [Fact]
    public async Task ErrorPaths_Zugferd()
    {
        var dir = TempDir("samename");
        var source = TextPdf(Path.Combine(dir, "source.pdf"), "Rechnung");
        var same = Saved(dir);
        same["EnableZugferd"] = true;
        same["PdfSourcePath"] = source;
        // The ZUGFeRD name pattern equals the source's own name in the same folder, and the run
        // fails with an error naming the parameter.
        same["ZugferdFileNamePattern"] = "source.pdf";
        var (clash, _) = await Run(same);
        Assert.Equal("Failed", clash.Status.State);
        Assert.Contains("ZugferdFileNamePattern", Error(clash));

        var formDir = TempDir("formxobject");
        // Here the script block lies inside the form XObject. The run still completes, but no
        // ZUGFeRD PDF is created and the result carries the removal error.
        var nested = FormXObjectPdf(Path.Combine(TempDir("formxobject-src"), "nested.pdf"), "Total 5 #CYBEVO {\"A\":1} #CYBEVO Thanks");
        var parameters = Saved(formDir);
        parameters["EnableZugferd"] = true;
        parameters["PdfSourcePath"] = nested;
        parameters["RemoveScriptFromFile"] = true;
        var (kept, _) = await Run(parameters);
        Assert.Equal("Completed", kept.Status.State);
        var zugferd = Item(kept)["Zugferd"]!;
        Assert.False((bool)zugferd["ZugferdCreated"]!);
        Assert.StartsWith("Script block could not be removed", (string?)zugferd["Error"]);
        Assert.False(File.Exists(Path.Combine(formDir, "nested_ZUGFeRD.pdf")));
    }
}

/*
 * Tests for a PDF editing action, the removal of script blocks from PDFs and the parsing of print
 * options, together with a helper class that writes fixture PDFs to disk. PdfKit builds text pages
 * with PdfPig's builder, and it uses PDFsharp for pages with hand-written content streams, for an
 * AcroForm and for a password-protected copy; Texts and XOf read the results back as letters. Edit
 * wraps one parameter object into a PdfEditor action and runs it through
 * WorkflowEngine.TestActionAsync against a throwaway workflow. The trigger tests start a File
 * trigger on a temporary pool, copy a PDF in, wait at most 20 seconds for an event and stop the
 * trigger in a finally block.
 */
using System.Drawing.Printing;
using System.Text;
using System.Text.RegularExpressions;
using CYBEVO.Plugins;
using CYBEVO.Plugins.Actions;
using CYBEVO.Plugins.Triggers;
using Newtonsoft.Json.Linq;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;
using Sharp = PdfSharp.Pdf;

namespace CYBEVO.Tests;

/// <summary>Test PDFs: text pages with PdfPig's builder, raw content, forms and encryption with PDFsharp.</summary>
static class PdfKit
{
    /// <summary>
    /// The block marker is the same text at both ends; this is an expression-bodied property, so
    /// ScriptBlocks.Pattern is called again on every access.
    /// </summary>
    public static Regex Block => ScriptBlocks.Pattern("#CYBEVO", "#CYBEVO");

    /// <summary>One page per entry, lines split at \n, standard Helvetica 12.</summary>
    public static string TextPdf(string path, params string[] pages)
    {
        // Each page is 595x842 points (A4), so the position checks in the tests can use fixed
        // corner ranges.
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        foreach (var text in pages)
        {
            var page = builder.AddPage(595, 842);
            // Baselines start at y 780 and drop 20 points per line at a fixed x of 50, so three
            // lines sit at 780, 760 and 740.
            var y = 780.0;
            foreach (var line in text.Split('\n')) { page.AddText(line, 12, new PdfPoint(50, y), font); y -= 20; }
        }
        // Returning the path lets callers create a file and use it in one expression.
        File.WriteAllBytes(path, builder.Build());
        return path;
    }

    public static string[] Texts(string path)
    {
        using var pdf = UglyToad.PdfPig.PdfDocument.Open(path);
        // Each page's letters are joined with no separator added, so lines and text runs run
        // straight together; the tests therefore check substrings with Contains rather than exact
        // page text, except where a page holds a single short word.
        return pdf.GetPages().Select(p => string.Concat(p.Letters.Select(l => l.Value))).ToArray();
    }

    /// <summary>The x position of the first letter of <paramref name="word"/> on page 1.</summary>
    public static double XOf(string path, string word)
    {
        using var pdf = UglyToad.PdfPig.PdfDocument.Open(path);
        var letters = pdf.GetPage(1).Letters;
        // The index in the joined string is reused as an index into the letters, which matches
        // only while each letter's Value is a single character.
        var index = string.Concat(letters.Select(l => l.Value)).IndexOf(word, StringComparison.Ordinal);
        Assert.True(index >= 0, word + " not found");
        // This is the start of the baseline, so comparing it before and after an edit shows
        // whether the text after a removed block moved sideways.
        return letters[index].StartBaseLine.X;
    }

    static Sharp.PdfDictionary Dict(Sharp.PdfDocument doc, params (string Key, Sharp.PdfItem Value)[] entries)
    {
        var dict = new Sharp.PdfDictionary(doc);
        // Entries are applied in order, so a repeated key keeps its last value.
        foreach (var (key, value) in entries) dict.Elements[key] = value;
        return dict;
    }

    /// <summary>
    /// Callers pass bare names, and the slash is added here; dictionary keys elsewhere are written
    /// with their slash already in place.
    /// </summary>
    static Sharp.PdfName N(string name) => new("/" + name);

    static Sharp.PdfItem Indirect(Sharp.PdfDocument doc, Sharp.PdfDictionary dict)
    {
        // The dictionary is registered as an indirect object first, and its reference is read only
        // after that.
        doc.Internals.AddObject(dict);
        return dict.Reference!;
    }

    static Sharp.PdfDictionary Stream(Sharp.PdfDocument doc, string content, params (string Key, Sharp.PdfItem Value)[] entries)
    {
        var dict = Dict(doc, entries);
        // Latin1 maps each char from 0 to 255 to one byte, so the operators and literal strings in
        // the content go into the stream byte for byte.
        dict.CreateStream(Encoding.Latin1.GetBytes(content));
        return dict;
    }

    /// <summary>
    /// Pages with the given raw content, font /F1 = Helvetica (WinAnsi); with <paramref name="form"/> the resources
    /// also hold a form XObject /Fm1 with that content.
    /// </summary>
    public static string RawPdf(string path, string[] contents, string? form = null)
    {
        var doc = new Sharp.PdfDocument();
        // One font object is shared by reference between every page and the form XObject.
        var font = Indirect(doc, Dict(doc, ("/Type", N("Font")), ("/Subtype", N("Type1")), ("/BaseFont", N("Helvetica")), ("/Encoding", N("WinAnsiEncoding"))));
        foreach (var content in contents)
        {
            var page = doc.AddPage();
            // Each page gets its own resources dictionary, so the /XObject entry added below does
            // not leak between pages.
            var resources = Dict(doc, ("/Font", Dict(doc, ("/F1", font))));
            if (form is not null)
            {
                // The BBox covers the whole page, so text drawn in the form at 50,700 stays inside
                // the form's clip area.
                var xobject = Stream(doc, form, ("/Type", N("XObject")), ("/Subtype", N("Form")),
                    ("/BBox", new Sharp.PdfArray(doc, new Sharp.PdfInteger(0), new Sharp.PdfInteger(0), new Sharp.PdfInteger(595), new Sharp.PdfInteger(842))),
                    ("/Resources", Dict(doc, ("/Font", Dict(doc, ("/F1", font))))));
                // The form is only registered under /Fm1, and page content must call it with Do
                // for it to draw; the nested-block test relies on this.
                resources.Elements["/XObject"] = Dict(doc, ("/Fm1", Indirect(doc, xobject)));
            }
            page.Elements["/Resources"] = resources;
            page.Elements["/Contents"] = Indirect(doc, Stream(doc, content));
        }
        doc.Save(path);
        return path;
    }

    /// <summary>A one-page form: text field Name, check box Agree (Yes/Off), radio group Choice (A, B).</summary>
    public static string FormPdf(string path)
    {
        var doc = new Sharp.PdfDocument();
        var page = doc.AddPage();
        var helv = Indirect(doc, Dict(doc, ("/Type", N("Font")), ("/Subtype", N("Type1")), ("/BaseFont", N("Helvetica")), ("/Encoding", N("WinAnsiEncoding"))));
        // The widgets' /DA names /Helv, which is resolved through the AcroForm /DR below, not
        // through these page resources.
        page.Elements["/Resources"] = Dict(doc, ("/Font", Dict(doc, ("/F1", helv))));
        page.Elements["/Contents"] = Indirect(doc, Stream(doc, "BT /F1 12 Tf 50 800 Td (Application form) Tj ET"));
        // The arguments are x, y, width and height, and the result is PDF's [llx lly urx ury]; for
        // example Rect(50, 700, 200, 20) gives [50 700 250 720].
        Sharp.PdfArray Rect(int x, int y, int w, int h) => new(doc, new Sharp.PdfInteger(x), new Sharp.PdfInteger(y), new Sharp.PdfInteger(x + w), new Sharp.PdfInteger(y + h));
        Sharp.PdfItem Look(string content) => Indirect(doc, Stream(doc, content, ("/Type", N("XObject")), ("/Subtype", N("Form")), ("/BBox", Rect(0, 0, 12, 12))));
        // The on-state name becomes an export value: Yes for the check box, A and B for the radio
        // kids. The /Off appearance is an empty stream.
        Sharp.PdfDictionary States(string on) => Dict(doc, ("/" + on, Look("0 g 2 2 8 8 re f")), ("/Off", Look("")));

        // Name and Agree are merged field-and-widget dictionaries; they carry both the field keys
        // (/FT, /T) and the annotation keys.
        var name = Dict(doc, ("/FT", N("Tx")), ("/T", new Sharp.PdfString("Name")), ("/Type", N("Annot")), ("/Subtype", N("Widget")),
            ("/Rect", Rect(50, 700, 200, 20)), ("/DA", new Sharp.PdfString("/Helv 12 Tf 0 g")), ("/P", page.Reference!));
        var agree = Dict(doc, ("/FT", N("Btn")), ("/T", new Sharp.PdfString("Agree")), ("/Type", N("Annot")), ("/Subtype", N("Widget")),
            ("/Rect", Rect(50, 660, 12, 12)), ("/V", N("Off")), ("/AS", N("Off")), ("/AP", Dict(doc, ("/N", States("Yes")))), ("/P", page.Reference!));
        // Bit position 15 (value 32768) is the radio flag of a button field, and it is what makes
        // Choice read as Radio instead of CheckBox. Choice itself has no /Rect and is not a
        // widget.
        var choice = Dict(doc, ("/FT", N("Btn")), ("/T", new Sharp.PdfString("Choice")), ("/Ff", new Sharp.PdfInteger(1 << 15)), ("/V", N("Off")));
        // Choice is registered before the kids are built, because each kid's /Parent needs this
        // reference.
        var choiceRef = Indirect(doc, choice);
        var a = Dict(doc, ("/Type", N("Annot")), ("/Subtype", N("Widget")), ("/Parent", choiceRef), ("/Rect", Rect(50, 620, 12, 12)),
            ("/AS", N("Off")), ("/AP", Dict(doc, ("/N", States("A")))), ("/P", page.Reference!));
        var b = Dict(doc, ("/Type", N("Annot")), ("/Subtype", N("Widget")), ("/Parent", choiceRef), ("/Rect", Rect(80, 620, 12, 12)),
            ("/AS", N("Off")), ("/AP", Dict(doc, ("/N", States("B")))), ("/P", page.Reference!));
        var nameRef = Indirect(doc, name);
        var agreeRef = Indirect(doc, agree);
        var aRef = Indirect(doc, a);
        var bRef = Indirect(doc, b);
        // /Kids can only be set once both kid widgets have references.
        choice.Elements["/Kids"] = new Sharp.PdfArray(doc, aRef, bRef);
        // /Annots lists the four widgets, while /Fields below lists the three top-level fields, so
        // the radio parent appears only there.
        page.Elements["/Annots"] = new Sharp.PdfArray(doc, nameRef, agreeRef, aRef, bRef);
        // A font size of 0 in the default /DA means auto size.
        var acro = Dict(doc, ("/Fields", new Sharp.PdfArray(doc, nameRef, agreeRef, choiceRef)),
            ("/DR", Dict(doc, ("/Font", Dict(doc, ("/Helv", helv))))), ("/DA", new Sharp.PdfString("/Helv 0 Tf 0 g")));
        doc.Internals.Catalog.Elements["/AcroForm"] = Indirect(doc, acro);
        doc.Save(path);
        return path;
    }

    /// <summary>A copy of a text PDF that needs a user password.</summary>
    public static string Encrypted(string path)
    {
        // A plain text PDF is written next to the target, reopened for modification, saved with
        // both passwords to the target path, and then the plain copy is deleted.
        TextPdf(path + ".plain.pdf", "Secret");
        var doc = PdfSharp.Pdf.IO.PdfReader.Open(path + ".plain.pdf", PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify);
        // With a user password set, the file cannot be opened without it; the error-path test
        // expects this to be reported as password-protected.
        doc.SecuritySettings.UserPassword = "user";
        doc.SecuritySettings.OwnerPassword = "owner";
        doc.Save(path);
        File.Delete(path + ".plain.pdf");
        return path;
    }

    /// <summary>
    /// A minimal definition with a manual trigger and one StopWorkflow action. The first 6 hex
    /// digits of a fresh Guid keep workflow names apart between tests.
    /// </summary>
    public static WorkflowDefinition Workflow() => EngineTestKit.Load(EngineTestKit.Json(new
    {
        Name = "Pdf " + Guid.NewGuid().ToString("N")[..6],
        Trigger = new { Type = "Manual", Name = "Go", Parameters = new { } },
        Actions = new[] { new { Type = "StopWorkflow", Name = "Halt", Parameters = new { } } }
    }));

    /// <summary>One PdfEditor action run through the engine's test run.</summary>
    public static async Task<AgentResult> Edit(object parameters)
    {
        // JObject.FromObject turns the anonymous object's property names straight into the
        // action's parameter keys.
        var json = new ActionJson { Type = "PdfEditor", Name = "Edit", Parameters = JObject.FromObject(parameters) };
        var (result, _) = await new WorkflowEngine().TestActionAsync(Workflow(), json, null, null, new Dictionary<string, JObject>());
        return result;
    }

    public static void Completed(AgentResult result) =>
        Assert.True(result.Status.State == "Completed", result.Status.State + ": " + string.Join("; ", result.Status.Errors));

    /// <summary>A File trigger on <paramref name="pool"/> for *.pdf that cuts script blocks out of the file.</summary>
    public static WorkflowDefinition PdfPoolWorkflow(string pool) => EngineTestKit.Load(EngineTestKit.Json(new
    {
        Name = "Pdf pool " + Guid.NewGuid().ToString("N")[..6],
        InitialData = new { Customer = "" },
        Trigger = new
        {
            Type = "File",
            Name = "Inbox",
            Parameters = new { Pool = pool, Filter = "*.pdf", CronExpression = "0/1 * * * * ?", ProcessMode = "Single", ConcurrentJobs = 1, RemoveScriptFromFile = true }
        },
        Actions = new[] { new { Type = "StopWorkflow", Name = "Halt", Parameters = new { } } }
    }));
}

// Quartz's default scheduler is one per process: the classes that start triggers share this collection.
[Collection("Settings")]
public class PdfTests
{
    [Fact]
    public async Task PdfEditor_Job_RotatesStampsAndExtractsText()
    {
        var dir = EngineTestKit.TempDir("pdf-job");
        // Three pages, so "odd" selects pages 1 and 3 and %pages% resolves to 3.
        var source = PdfKit.TextPdf(Path.Combine(dir, "report.pdf"), "First page", "Second page", "Third page");
        var original = File.ReadAllBytes(source);

        var result = await PdfKit.Edit(new
        {
            Source = source,
            Operations = new object[]
            {
                new { Op = "Rotate", Pages = "2", Degrees = 90 },
                new { Op = "Stamp", Pages = "odd", Text = "Page %page% of %pages%", Position = "BottomCenter" },
                new { Op = "Stamp", Pages = "3", Text = "CORNER", Position = "TopRight" },
                new { Op = "ExtractText" }
            }
        });

        PdfKit.Completed(result);
        var output = (string)result.Response!["OutputPath"]!;
        // With no Output parameter, the result goes beside the source as the source name plus
        // "_edited".
        Assert.Equal(Path.Combine(dir, "report_edited.pdf"), output);
        using (var pdf = UglyToad.PdfPig.PdfDocument.Open(output))
            Assert.Equal(90, pdf.GetPage(2).Rotation.Value);
        var texts = PdfKit.Texts(output);
        Assert.Contains("Page 1 of 3", texts[0]);
        // Page 2 is even, so it gets no page-number stamp.
        Assert.DoesNotContain("of 3", texts[1]);
        Assert.Contains("Page 3 of 3", texts[2]);
        // The TopRight stamp sits in the A4 page's (595x842) top-right corner.
        using (var pdf = UglyToad.PdfPig.PdfDocument.Open(output))
        {
            var corner = pdf.GetPage(3).Letters.Where(l => "CORNER".Contains(l.Value)).ToList();
            // The letters' right edge within 540..595 and their lowest baseline at 780 or above
            // put the stamp in the top-right corner.
            Assert.InRange(corner.Max(l => l.EndBaseLine.X), 540, 595);
            Assert.InRange(corner.Min(l => l.StartBaseLine.Y), 780, 842);
        }
        var text = (string)result.Response["Text"]!;
        Assert.Contains("First page", text);
        Assert.Contains("Second page", text);
        Assert.Contains("Third page", text);
        Assert.Equal(3, (int)result.Response["PageCount"]!);
        // The source file is left byte for byte unchanged, and no *.part file is left in the
        // directory.
        Assert.Equal(original, File.ReadAllBytes(source));
        Assert.Empty(Directory.GetFiles(dir, "*.part"));
    }

    [Fact]
    public async Task FileTrigger_ReadsTheBlockFromThePdf_AndCutsItOut()
    {
        var pool = EngineTestKit.TempDir("pdf-pool");
        // The PDF is made in a separate directory, so writing it cannot fire the trigger before
        // the test is ready.
        var made = PdfKit.TextPdf(Path.Combine(EngineTestKit.TempDir("pdf-made"), "invoice.pdf"),
            "Total 5 #CYBEVO {\"InitialData\":{\"Customer\":\"Acme\"}} #CYBEVO Thanks");
        // The position is measured on the unedited file to compare with the spooled copy.
        var thanksX = PdfKit.XOf(made, "Thanks");
        var wf = PdfKit.PdfPoolWorkflow(pool);
        // RunContinuationsAsynchronously keeps the test's continuation off the trigger's thread;
        // TrySetResult makes any later firing a no-op.
        var fired = new TaskCompletionSource<WorkflowContext>(TaskCreationOptions.RunContinuationsAsynchronously);
        wf.Trigger!.Triggered += (ctx, _) => { fired.TrySetResult(ctx); return Task.CompletedTask; };
        await wf.Trigger.StartAsync(wf, new WorkflowContext());
        WorkflowContext run;
        try
        {
            File.Copy(made, Path.Combine(pool, "invoice.pdf"));
            // On timeout the delay task wins, Assert.Same fails, and the test does not hang.
            Assert.Same(fired.Task, await Task.WhenAny(fired.Task, Task.Delay(TimeSpan.FromSeconds(20))));
            run = await fired.Task;
        }
        finally { await wf.Trigger.StopAsync(wf); }

        // Customer comes from the JSON inside the block, replacing the workflow's empty initial
        // value.
        Assert.Equal("Acme", (string?)run["InitialData"]!["Customer"]);
        var report = run["Trigger"]!["Response"]!["Results"]![0]!;
        Assert.True((bool)report["Content"]!["Loaded"]!);
        Assert.True((bool)report["Scripts"]!["RemovedFromFile"]!);
        Assert.Equal(1, (int)report["Scripts"]!["RemovedBlocks"]!);
        // FilePath is the spooled copy that was processed, not the file that was dropped into the
        // pool.
        var spooled = (string)run["FilePath"]!;
        var text = PdfKit.Texts(spooled)[0];
        Assert.DoesNotContain("#CYBEVO", text);
        Assert.Contains("Total 5", text);
        Assert.Contains("Thanks", text);
        // Equal to 2 decimals: cutting the block did not shift the words that follow it.
        Assert.Equal(thanksX, PdfKit.XOf(spooled, "Thanks"), 2);
    }

    [Fact]
    public async Task PdfEditor_EditingRules()
    {
        var dir = EngineTestKit.TempDir("pdf-rules");
        string Three(string name) => PdfKit.TextPdf(Path.Combine(dir, name + ".pdf"), "P1", "P2", "P3");

        // Merge AtStart: the added pages come first.
        var main = PdfKit.TextPdf(Path.Combine(dir, "main.pdf"), "Main");
        PdfKit.TextPdf(Path.Combine(dir, "add.pdf"), "AddA", "AddB");
        // The relative "add.pdf" is the file beside main.pdf.
        var merged = await PdfKit.Edit(new { Source = main, Operations = new[] { new { Op = "Merge", Files = "add.pdf", AtStart = true } } });
        PdfKit.Completed(merged);
        Assert.Equal(["AddA", "AddB", "Main"], PdfKit.Texts((string)merged.Response!["OutputPath"]!));

        // Reorder "3,1" on 3 pages: 3,1,2.
        var reordered = await PdfKit.Edit(new { Source = Three("reorder"), Operations = new[] { new { Op = "Reorder", Order = "3,1" } } });
        Assert.Equal(["P3", "P1", "P2"], PdfKit.Texts((string)reordered.Response!["OutputPath"]!));

        // Split Every 2 on 5 pages: _01 .. _03.
        var five = PdfKit.TextPdf(Path.Combine(dir, "five.pdf"), "P1", "P2", "P3", "P4", "P5");
        // Every 2 on 5 pages gives ceil(5/2) = 3 files with two-digit suffixes; the last file
        // holds only P5.
        var split = await PdfKit.Edit(new { Source = five, Operations = new[] { new { Op = "Split", Every = 2 } } });
        PdfKit.Completed(split);
        Assert.Equal(["P1", "P2"], PdfKit.Texts(Path.Combine(dir, "five_01.pdf")));
        Assert.Equal(["P3", "P4"], PdfKit.Texts(Path.Combine(dir, "five_02.pdf")));
        Assert.Equal(["P5"], PdfKit.Texts(Path.Combine(dir, "five_03.pdf")));
        Assert.Equal(3, ((JArray)split.Response!["Files"]!).Count);

        // ExtractPages "3,1" keeps that order.
        var extracted = await PdfKit.Edit(new { Source = Three("extract"), Operations = new[] { new { Op = "ExtractPages", Pages = "3,1" } } });
        Assert.Equal(["P3", "P1"], PdfKit.Texts(Path.Combine(dir, "extract_pages.pdf")));
        Assert.Equal("", (string)extracted.Response!["OutputPath"]!);

        // Overlay of a one-page A4 letterhead behind the content of the selected pages; its black top band stays.
        var head = new PdfDocumentBuilder();
        var headPage = head.AddPage(595, 842);
        headPage.AddText("LETTERHEAD", 12, new PdfPoint(50, 780), head.AddStandard14Font(Standard14Font.Helvetica));
        // A filled band from y 800 to 842, the top 42 points of the page.
        headPage.DrawRectangle(new PdfPoint(0, 800), 595, 42, fill: true);
        File.WriteAllBytes(Path.Combine(dir, "letterhead.pdf"), head.Build());
        var overlaid = await PdfKit.Edit(new { Source = Three("overlay"), Operations = new[] { new { Op = "Overlay", Pages = "1,3", OverlayFile = "letterhead.pdf" } } });
        PdfKit.Completed(overlaid);
        var pages = PdfKit.Texts((string)overlaid.Response!["OutputPath"]!);
        Assert.Contains("LETTERHEAD", pages[0]);
        Assert.Contains("P1", pages[0]);
        Assert.DoesNotContain("LETTERHEAD", pages[1]);
        Assert.Contains("LETTERHEAD", pages[2]);
        // At 72 dpi one pixel is one point, so row 10 is y 832, inside the black band; a red value
        // under 64 there shows the band survived the overlay.
        using (var top = PDFtoImage.Conversion.ToImage(File.ReadAllBytes((string)overlaid.Response!["OutputPath"]!), 0, null, new PDFtoImage.RenderOptions(Dpi: 72)))
            Assert.True(top.GetPixel(top.Width / 2, 10).Red < 64, "the letterhead's top band is cut off");

        // FillForm and ExtractForm: values, kinds and options; Flatten turns the text value into page text.
        var form = PdfKit.FormPdf(Path.Combine(dir, "form.pdf"));
        var fields = PdfEditorAction.ReadFormFields(form).ToDictionary(f => f.Name);
        Assert.Equal("Text", fields["Name"].Kind);
        Assert.Equal("CheckBox", fields["Agree"].Kind);
        // The Choice options are expected as exactly A, Off, B in that order, mixing the kids'
        // on-states with Off.
        Assert.Contains("Yes", fields["Agree"].Options);
        Assert.Equal("Radio", fields["Choice"].Kind);
        Assert.Equal(["A", "Off", "B"], fields["Choice"].Options);
        // true for the check box comes back as its on-state "Yes", and the radio is set by its
        // export name "B".
        var filled = await PdfKit.Edit(new
        {
            Source = form,
            Operations = new object[]
            {
                new { Op = "FillForm", Fields = new { Name = "Alice", Agree = true, Choice = "B" } },
                new { Op = "ExtractForm" }
            }
        });
        PdfKit.Completed(filled);
        Assert.Equal("Alice", (string?)filled.Response!["Fields"]!["Name"]);
        Assert.Equal("Yes", (string?)filled.Response["Fields"]!["Agree"]);
        Assert.Equal("B", (string?)filled.Response["Fields"]!["Choice"]);
        // The file is read again to show the values were written to the output file, not only
        // reported in the response.
        var reread = PdfEditorAction.ReadFormFields((string)filled.Response["OutputPath"]!).ToDictionary(f => f.Name);
        Assert.Equal("Alice", reread["Name"].Value);
        Assert.Equal("B", reread["Choice"].Value);

        // A relative Output name is written in the source's directory.
        var flat = await PdfKit.Edit(new
        {
            Source = form,
            Output = "form_flat.pdf",
            Operations = new[] { new { Op = "FillForm", Fields = new { Name = "Alice" }, Flatten = true } }
        });
        PdfKit.Completed(flat);
        var flatFile = Path.Combine(dir, "form_flat.pdf");
        // After flattening no fields are left, and the filled value remains as ordinary page text.
        Assert.Empty(PdfEditorAction.ReadFormFields(flatFile));
        Assert.Contains("Alice", PdfKit.Texts(flatFile)[0]);
    }

    [Fact]
    public async Task PdfEditor_ErrorPaths()
    {
        var dir = EngineTestKit.TempDir("pdf-errors");
        var source = PdfKit.TextPdf(Path.Combine(dir, "doc.pdf"), "P1", "P2");

        var unknown = await PdfKit.Edit(new { Source = source, Operations = new[] { new { Op = "Explode" } } });
        Assert.Equal("Failed", unknown.Status.State);
        Assert.Contains("Explode", unknown.Status.Errors[0]);
        // The error names the unknown operation and lists every valid one, joined by ", ".
        Assert.Contains(string.Join(", ", PdfEditorAction.OperationNames), unknown.Status.Errors[0]);

        // The default output name is already taken, so IfExists "Error" must fail, leave that file
        // untouched and leave no *.part behind.
        File.WriteAllText(Path.Combine(dir, "doc_edited.pdf"), "taken");
        var exists = await PdfKit.Edit(new { Source = source, IfExists = "Error", Operations = new[] { new { Op = "Rotate", Degrees = 90 } } });
        Assert.Equal("Failed", exists.Status.State);
        Assert.Equal("taken", File.ReadAllText(Path.Combine(dir, "doc_edited.pdf")));
        Assert.Empty(Directory.GetFiles(dir, "*.part"));

        // Removing every page fails, and the output file is never created.
        var all = await PdfKit.Edit(new { Source = source, Output = "all.pdf", Operations = new[] { new { Op = "RemovePages", Pages = "all" } } });
        Assert.Equal("Failed", all.Status.State);
        Assert.False(File.Exists(Path.Combine(dir, "all.pdf")));

        var secret = PdfKit.Encrypted(Path.Combine(dir, "secret.pdf"));
        var locked = await PdfKit.Edit(new { Source = secret, Operations = new[] { new { Op = "ExtractText" } } });
        Assert.Equal("Failed", locked.Status.State);
        Assert.Contains("password-protected", locked.Status.Errors[0]);

        // A page listed twice in the order is rejected, and the error says "twice".
        var twice = await PdfKit.Edit(new { Source = source, Output = "twice.pdf", Operations = new[] { new { Op = "Reorder", Order = "1,1" } } });
        Assert.Equal("Failed", twice.Status.State);
        Assert.Contains("twice", twice.Status.Errors[0]);
        Assert.Empty(Directory.GetFiles(dir, "*.part"));
    }

    [Fact]
    public void PageLists()
    {
        // An open end such as "8-" runs to the last page: 8, 9 and 10 of 10.
        Assert.Equal([1, 2, 3, 5, 8, 9, 10], PdfEditorAction.PageList("1-3, 5, 8-", 10));
        Assert.Equal([10], PdfEditorAction.PageList("last", 10));
        Assert.Equal([1, 3, 5], PdfEditorAction.PageList("odd", 5));
        Assert.Equal([2, 4], PdfEditorAction.PageList("even", 5));
        Assert.Equal([1, 2, 3, 4, 5], PdfEditorAction.PageList("all", 5));
        // PageList keeps a descending range as written, while Selection returns the same pages in
        // ascending order.
        Assert.Equal([5, 4, 3], PdfEditorAction.PageList("5-3", 5));
        Assert.Equal([3, 4, 5], PdfEditorAction.Selection("5-3", 5));
        var past = Assert.Throws<ArgumentException>(() => PdfEditorAction.PageList("7", 5));
        // A page past the end is rejected, and the message gives the document's page count.
        Assert.Contains("5 page(s)", past.Message);
    }

    [Fact]
    public void ScriptRemoval_Rules()
    {
        var dir = EngineTestKit.TempDir("pdf-removal");
        const string block = "#CYBEVO {\"A\":1} #CYBEVO";
        var shown = new[]
        {
            "BT /F1 12 Tf 50 700 Td [(Total 5 #CYB) -20 (EVO {\"A\":1} #CYBE) 15 (VO Than) -10 (ks)] TJ ET",
            "BT /F1 12 Tf 14 TL 50 720 Td (Head) Tj (Total 5 " + block + " Thanks) ' ET",
            "BT /F1 12 Tf 14 TL 50 720 Td (Head) Tj 0 0 (Total 5 " + block + " Thanks) \" ET",
        };
        for (var i = 0; i < shown.Length; i++)
        {
            var file = PdfKit.RawPdf(Path.Combine(dir, $"shown{i}.pdf"), [shown[i]]);
            // "ks" comes after the block and after the last kerning step; its x must be the same
            // after removal.
            var x = PdfKit.XOf(file, "ks");
            // The return value is the number of blocks removed.
            Assert.Equal(1, PdfScriptRemover.Remove(file, PdfKit.Block));
            var text = PdfKit.Texts(file)[0];
            Assert.DoesNotContain("#CYBEVO", text);
            Assert.Contains("Total 5", text);
            Assert.Contains("Thanks", text);
            Assert.Equal(x, PdfKit.XOf(file, "ks"), 2);
        }

        // A block over a page break: refused, the file stays as it was.
        var broken = PdfKit.TextPdf(Path.Combine(dir, "broken.pdf"), "Total 5 #CYBEVO {\"A\":", "1} #CYBEVO Thanks");
        var before = File.ReadAllBytes(broken);
        var overBreak = Assert.Throws<InvalidDataException>(() => PdfScriptRemover.Remove(broken, PdfKit.Block));
        Assert.Contains("runs over a page break", overBreak.Message);
        Assert.Equal(before, File.ReadAllBytes(broken));
        // The refused removal leaves the bytes unchanged and no *.tmp file behind.
        Assert.Empty(Directory.GetFiles(dir, "*.tmp"));

        // Plain text with separator ";": two blocks and the " ; " between them go, a gap of plain spaces stays.
        Assert.Equal("A  B", PdfScriptRemover.RemoveFromText("A #CYBEVO {\"a\":1} #CYBEVO ; #CYBEVO {\"b\":2} #CYBEVO B", PdfKit.Block, ";"));
        // With no separator between them, the three spaces between the blocks are kept: "X" + "
        // " + "Y".
        Assert.Equal("X   Y", PdfScriptRemover.RemoveFromText("X#CYBEVO {\"a\":1} #CYBEVO   #CYBEVO {\"b\":2} #CYBEVOY", PdfKit.Block, ";"));
    }

    [Fact]
    public async Task ScriptRemoval_InsideAFormXObject_IsRefused_AndTheFileTriggerRejectsTheFile()
    {
        var pool = EngineTestKit.TempDir("pdf-nested");
        // The page content only calls /Fm1, and the block lives inside the form XObject's own
        // content.
        var made = PdfKit.RawPdf(Path.Combine(EngineTestKit.TempDir("pdf-nested-made"), "nested.pdf"),
            ["q /Fm1 Do Q"], "BT /F1 12 Tf 50 700 Td (Total 5 #CYBEVO {\"InitialData\":{\"Customer\":\"Acme\"}} #CYBEVO Thanks) Tj ET");
        // A copy is used for the direct call, so the file given to the trigger is the one that was
        // never touched.
        var direct = Path.Combine(Path.GetDirectoryName(made)!, "direct.pdf");
        File.Copy(made, direct);
        var refused = Assert.Throws<NotSupportedException>(() => PdfScriptRemover.Remove(direct, PdfKit.Block));
        Assert.Contains("form XObject", refused.Message);

        var wf = PdfKit.PdfPoolWorkflow(pool);
        var errors = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        wf.TriggerError += (_, message) => errors.TrySetResult(message);
        var runs = 0;
        // Interlocked is used because the handler may run on another thread; runs is read only
        // after StopAsync.
        wf.Trigger!.Triggered += (_, _) => { Interlocked.Increment(ref runs); return Task.CompletedTask; };
        await wf.Trigger.StartAsync(wf, new WorkflowContext());
        try
        {
            File.Copy(made, Path.Combine(pool, "nested.pdf"));
            Assert.Same(errors.Task, await Task.WhenAny(errors.Task, Task.Delay(TimeSpan.FromSeconds(20))));
            Assert.Contains("Script block could not be removed", await errors.Task);
        }
        finally { await wf.Trigger.StopAsync(wf); }
        Assert.Equal(0, runs);
        // The rejected file ends up once under the pool's Spooler/Failed tree, searched
        // recursively.
        var failed = Directory.GetFiles(Path.Combine(pool, "Spooler", "Failed"), "nested.pdf", SearchOption.AllDirectories);
        Assert.Single(failed);
    }

    [Fact]
    public void PrintOptions_Rules()
    {
        Assert.Throws<ArgumentException>(() => PrintEngine.ParseOptions(new PrintActionDefinition { Copies = "0" }));
        Assert.Throws<ArgumentException>(() => PrintEngine.ParseOptions(new PrintActionDefinition { FromPage = "5", ToPage = "2" }));
        // LongEdge maps to Duplex.Vertical and ShortEdge to Duplex.Horizontal.
        Assert.Equal(Duplex.Vertical, PrintEngine.ParseOptions(new PrintActionDefinition { Duplex = "LongEdge" }).DuplexMode);
        Assert.Equal(Duplex.Horizontal, PrintEngine.ParseOptions(new PrintActionDefinition { Duplex = "ShortEdge" }).DuplexMode);
        // "12,7" is read with a decimal comma; 12.7 mm is 0.5 inch, which is 50 in hundredths of
        // an inch.
        Assert.Equal(50f, PrintEngine.ParseOptions(new PrintActionDefinition { MarginLeft = "12,7" }).MarginLeft!.Value, 3);

        var o = PrintEngine.ParseOptions(new PrintActionDefinition { FromPage = "2", ToPage = "10" });
        // The expected (1, 4) matches page 2 taken as zero-based index 1 and ToPage 10 cut down to
        // the last of 5 pages, index 4.
        Assert.Equal((1, 4), PrintEngine.PageRange(o, 5));
        var past = PrintEngine.ParseOptions(new PrintActionDefinition { FromPage = "6" });
        // A FromPage past the last page is rejected once the page count is known, not when the
        // options are parsed.
        Assert.Throws<ArgumentException>(() => PrintEngine.PageRange(past, 5));
        Assert.Throws<NotSupportedException>(() => PrintEngine.KindOf("letter.docx"));
    }
}

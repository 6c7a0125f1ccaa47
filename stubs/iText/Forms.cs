// STAND-IN: part of the iText 7 replacement (see KernelPdf.cs): iText.Forms, iText.Forms.Fields and iText.PdfCleanup.
// The AcroForm is read and changed on PDFsharp's objects directly: fields keyed by full name, values, appearance
// states, options; SetValue writes /V (and /AS for buttons) and, for text and choice fields, an appearance built from
// the field's /DA font and size (a standard font: no font file is read); FlattenFields draws each widget's appearance
// into its page and removes the form. PdfCleaner.CleanUp (pdfSweep, removing glyphs by region) is beyond PDFsharp
// and PdfPig: it refuses with NotSupportedException.
using System.Text;
using iText.Kernel.Pdf;
using iText.StandIn;
using S = PdfSharp.Pdf;

namespace iText.Forms
{
    using iText.Forms.Fields;

    public class PdfAcroForm
    {
        internal readonly PdfDocument Doc;
        internal readonly S.PdfDictionary Dict;
        private PdfAcroForm(PdfDocument doc, S.PdfDictionary dict) { Doc = doc; Dict = dict; }

        internal static S.PdfItem? R(S.PdfItem? item) => item is S.Advanced.PdfReference r ? r.Value : item;

        /// <summary>The document's form; null when it has none and createIfNotExist is false.</summary>
        public static PdfAcroForm? GetAcroForm(PdfDocument document, bool createIfNotExist)
        {
            var catalog = document.Sharp.Internals.Catalog;
            if (R(catalog.Elements["/AcroForm"]) is S.PdfDictionary dict) return new PdfAcroForm(document, dict);
            if (!createIfNotExist) return null;
            dict = new S.PdfDictionary(document.Sharp);
            dict.Elements["/Fields"] = new S.PdfArray(document.Sharp);
            document.Sharp.Internals.AddObject(dict);
            catalog.Elements["/AcroForm"] = dict.Reference!;
            document.Touch();
            return new PdfAcroForm(document, dict);
        }

        public PdfFormField? GetField(string fullName) => GetAllFormFields().TryGetValue(fullName, out var field) ? field : null;

        /// <summary>Every field keyed by its full name, parents included.</summary>
        public IDictionary<string, PdfFormField> GetAllFormFields()
        {
            var fields = new Dictionary<string, PdfFormField>();
            void Walk(S.PdfArray? kids, string? parent)
            {
                if (kids is null) return;
                foreach (var kid in kids.Elements)
                {
                    if (R(kid) is not S.PdfDictionary node || !node.Elements.ContainsKey("/T")) continue;
                    var name = parent is null ? node.Elements.GetString("/T") : parent + "." + node.Elements.GetString("/T");
                    fields[name] = PdfFormField.Make(node, name, this);
                    Walk(R(node.Elements["/Kids"]) as S.PdfArray, name);
                }
            }
            Walk(R(Dict.Elements["/Fields"]) as S.PdfArray, null);
            return fields;
        }

        /// <summary>Each widget's appearance becomes page content; the fields and the form are removed.</summary>
        public void FlattenFields()
        {
            var widgets = new HashSet<S.PdfDictionary>(ReferenceEqualityComparer.Instance);
            foreach (var field in GetAllFormFields().Values.Where(f => f.IsTerminalFormField()))
                foreach (var widget in field.Widgets()) widgets.Add(widget);
            for (var p = 1; p <= Doc.GetNumberOfPages(); p++)
            {
                var page = Doc.GetPage(p);
                if (R(page.Sharp.Elements["/Annots"]) is not S.PdfArray annots) continue;
                var kept = new S.PdfArray(Doc.Sharp);
                foreach (var item in annots.Elements)
                {
                    if (R(item) is S.PdfDictionary widget && widgets.Contains(widget))
                    {
                        Draw(page, widget);
                        continue;
                    }
                    kept.Elements.Add(item);
                }
                if (kept.Elements.Count == 0) page.Sharp.Elements.Remove("/Annots");
                else page.Sharp.Elements["/Annots"] = kept;
            }
            Doc.Sharp.Internals.Catalog.Elements.Remove("/AcroForm");
            Doc.Touch();
        }

        private void Draw(PdfPage page, S.PdfDictionary widget)
        {
            if ((widget.Elements.GetInteger("/F") & 2) != 0) return;
            var appearance = R((R(widget.Elements["/AP"]) as S.PdfDictionary)?.Elements["/N"]) as S.PdfDictionary;
            if (appearance is not null && appearance.Stream is null)
                appearance = R(appearance.Elements["/" + widget.Elements.GetName("/AS").TrimStart('/')]) as S.PdfDictionary;
            if (appearance?.Stream is null || R(widget.Elements["/Rect"]) is not S.PdfArray rectArray) return;
            var rect = ((PdfArray)PdfConvert.FromSharp(rectArray, Doc, true)).ToRectangle();
            var bbox = R(appearance.Elements["/BBox"]) is S.PdfArray b
                ? ((PdfArray)PdfConvert.FromSharp(b, Doc, true)).ToRectangle()
                : new Kernel.Geom.Rectangle(0, 0, rect.GetWidth(), rect.GetHeight());
            float sx = bbox.GetWidth() > 0 ? rect.GetWidth() / bbox.GetWidth() : 1, sy = bbox.GetHeight() > 0 ? rect.GetHeight() / bbox.GetHeight() : 1;
            if (appearance.Reference is null) Doc.Sharp.Internals.AddObject(appearance);
            new Kernel.Pdf.Canvas.PdfCanvas(page, false)
                .AddXObjectWithTransformationMatrix(new Kernel.Pdf.Xobject.PdfFormXObject(appearance, Doc), sx, 0, 0, sy,
                    rect.GetLeft() - bbox.GetLeft() * sx, rect.GetBottom() - bbox.GetBottom() * sy)
                .Release();
        }

        /// <summary>The fields of the widgets on a copied page join the target's form.</summary>
        internal static void JoinFields(PdfDocument target, S.PdfPage page)
        {
            if (R(page.Elements["/Annots"]) is not S.PdfArray annots) return;
            PdfAcroForm? form = null;
            foreach (var item in annots.Elements)
            {
                if (R(item) is not S.PdfDictionary widget || widget.Elements.GetName("/Subtype") != "/Widget") continue;
                var root = widget;
                while (R(root.Elements["/Parent"]) is S.PdfDictionary parent) root = parent;
                if (!root.Elements.ContainsKey("/T")) continue;
                form ??= GetAcroForm(target, true)!;
                if (R(form.Dict.Elements["/Fields"]) is not S.PdfArray fields)
                {
                    fields = new S.PdfArray(target.Sharp);
                    form.Dict.Elements["/Fields"] = fields;
                }
                if (fields.Elements.Any(f => ReferenceEquals(R(f), root))) continue;
                if (root.Reference is null) target.Sharp.Internals.AddObject(root);
                fields.Elements.Add(root.Reference!);
            }
        }
    }

    /// <summary>The copied pages' fields join the target's form.</summary>
    public class PdfPageFormCopier : IPdfPageExtraCopier
    {
        /// <summary>
        /// Unlike iText's PdfPageFormCopier, which does the copying in its own Copy method, this
        /// class has no members; CopyPages recognises it by type and calls JoinFields. JoinFields
        /// adds each root field of a copied widget to the target's /Fields just as it is, and skips
        /// a root that is already listed there.
        /// </summary>
        public PdfPageFormCopier() { }
    }
}

namespace iText.Forms.Fields
{
    using iText.Forms;

    public class PdfFormField
    {
        internal readonly S.PdfDictionary Dict;
        internal readonly string Name;
        internal readonly PdfAcroForm Form;
        internal PdfFormField(S.PdfDictionary dict, string name, PdfAcroForm form) { Dict = dict; Name = name; Form = form; }

        internal static PdfFormField Make(S.PdfDictionary dict, string name, PdfAcroForm form)
        {
            var field = new PdfFormField(dict, name, form);
            return field.GetFormType()?.GetValue() == "Btn" ? new PdfButtonFormField(dict, name, form) : field;
        }

        private static S.PdfItem? R(S.PdfItem? item) => PdfAcroForm.R(item);

        internal S.PdfItem? Inherited(string key)
        {
            for (var node = Dict; node is not null; node = R(node.Elements["/Parent"]) as S.PdfDictionary)
                if (node.Elements[key] is { } value) return value;
            return key is "/DA" or "/Q" ? Form.Dict.Elements[key] : null;
        }

        internal int Flags => R(Inherited("/Ff")) is S.PdfInteger i ? i.Value : 0;

        /// <summary>The field's widgets: kids without a name, or the field itself when it is merged with its widget.</summary>
        internal List<S.PdfDictionary> Widgets()
        {
            var list = new List<S.PdfDictionary>();
            if (R(Dict.Elements["/Kids"]) is S.PdfArray kids)
                foreach (var kid in kids.Elements)
                    if (R(kid) is S.PdfDictionary k && !k.Elements.ContainsKey("/T")) list.Add(k);
            if (list.Count == 0 && (Dict.Elements.ContainsKey("/Rect") || Dict.Elements.GetName("/Subtype") == "/Widget")) list.Add(Dict);
            return list;
        }

        public bool IsTerminalFormField() =>
            R(Dict.Elements["/Kids"]) is not S.PdfArray kids || kids.Elements.All(k => R(k) is not S.PdfDictionary d || !d.Elements.ContainsKey("/T"));

        /// <summary>/FT, inherited from parents.</summary>
        public PdfName? GetFormType() => R(Inherited("/FT")) is S.PdfName n ? PdfName.Of(n.Value) : null;

        /// <summary>The /AP /N names of its widgets.</summary>
        public string[]? GetAppearanceStates()
        {
            var states = new List<string>();
            foreach (var widget in Widgets())
                if (R((R(widget.Elements["/AP"]) as S.PdfDictionary)?.Elements["/N"]) is S.PdfDictionary normal && normal.Stream is null)
                    states.AddRange(normal.Elements.Keys.Select(k => k.TrimStart('/')));
            return states.Count == 0 ? null : states.ToArray();
        }

        public PdfArray? GetOptions() => R(Inherited("/Opt")) is S.PdfArray a ? (PdfArray)PdfConvert.FromSharp(a, Form.Doc, true) : null;

        public string? GetValueAsString()
        {
            return R(Inherited("/V")) switch
            {
                S.PdfName n => n.Value.TrimStart('/'),
                S.PdfString s => s.Value,
                S.PdfArray a when a.Elements.Count > 0 => R(a.Elements[0]) is S.PdfString s0 ? s0.Value : null,
                null => "",
                var other => other.ToString()
            };
        }

        /// <summary>
        /// Text: /V and an appearance from the field's /DA font and size; check box and radio: the state name into
        /// /V and /AS; choice: /V (and an appearance).
        /// </summary>
        public virtual PdfFormField SetValue(string value)
        {
            var type = GetFormType()?.GetValue();
            if (type == "Btn")
            {
                var state = string.IsNullOrEmpty(value) ? "Off" : value;
                Dict.Elements["/V"] = new S.PdfName("/" + state);
                foreach (var widget in Widgets())
                {
                    var normal = R((R(widget.Elements["/AP"]) as S.PdfDictionary)?.Elements["/N"]) as S.PdfDictionary;
                    var on = normal is not null && normal.Elements.ContainsKey("/" + state);
                    widget.Elements["/AS"] = new S.PdfName(on ? "/" + state : "/Off");
                }
            }
            else
            {
                Dict.Elements["/V"] = Text(value);
                foreach (var widget in Widgets()) Appearance(widget, value);
            }
            Form.Doc.Touch();
            return this;
        }

        private static S.PdfString Text(string value) =>
            value.All(c => c < 128) ? new S.PdfString(value) : new S.PdfString(value, S.PdfStringEncoding.Unicode);

        /// <summary>A normal appearance showing the value in the /DA font and size, left, centred or right by /Q.</summary>
        private void Appearance(S.PdfDictionary widget, string value)
        {
            var doc = Form.Doc.Sharp;
            if (R(widget.Elements["/Rect"]) is not S.PdfArray rectArray) return;
            var rect = ((PdfArray)PdfConvert.FromSharp(rectArray, Form.Doc, true)).ToRectangle();
            float width = rect.GetWidth(), height = rect.GetHeight();
            var da = R(widget.Elements["/DA"]) is S.PdfString own ? own.Value : R(Inherited("/DA")) is S.PdfString s ? s.Value : "/Helv 0 Tf 0 g";
            var tokens = new ContentTokenizer(Encoding.Latin1.GetBytes(da));
            var parts = new List<PdfObject>();
            while (tokens.Next() is { } t) parts.Add(t);
            var tf = parts.FindIndex(p => p is PdfLiteral l && l.ToString() == "Tf");
            var fontName = tf >= 2 && parts[tf - 2] is PdfName fn ? fn.GetValue() : "Helv";
            var size = tf >= 1 && parts[tf - 1] is PdfNumber fs ? (float)fs.Value : 0f;
            // A /DA size of 0 becomes two thirds of the box height, kept between 4 and 12, without
            // looking at how wide the text is; iText's automatic size also makes a single-line
            // value small enough to fit the box's width.
            if (size <= 0) size = Math.Clamp(height * 0.66f, 4f, 12f);
            var colour = tf >= 0 ? string.Join(" ", parts.Skip(tf + 1).Select(PdfSyntax.Write)) : "0 g";

            // The font named by /DA in the form's /DR, else Helvetica under that name.
            var drFonts = R((R(Form.Dict.Elements["/DR"]) as S.PdfDictionary)?.Elements["/Font"]) as S.PdfDictionary;
            var standard = Kernel.Font.PdfFontFactory.CreateFont(IO.Font.Constants.StandardFonts.HELVETICA);
            var fontItem = drFonts?.Elements["/" + fontName] ?? standard.DictionaryIn(doc).Reference!;
            // The glyph codes and the width always come from Helvetica, even when /DR maps the
            // font name to another font; iText encodes and measures the value with the font the
            // field names.
            var (bytes, units) = standard.Encode(value);
            var textWidth = units / 1000f * size;
            var quadding = R(Inherited("/Q")) is S.PdfInteger q ? q.Value : 0;
            var x = quadding switch { 1 => (width - textWidth) / 2, 2 => width - 2 - textWidth, _ => 2f };
            var y = (height - size) / 2 + 0.22f * size;
            string N(double v) => PdfSyntax.Number(Math.Round(v, 3));
            // The value is written as one line with a single Tj, whatever the field's multiline
            // flag says; iText breaks the text of a multiline field over several lines.
            var content = $"/Tx BMC\nq\nBT\n{PdfSyntax.Name(fontName)} {N(size)} Tf\n{colour}\n{N(x)} {N(y)} Td\n{PdfSyntax.String(bytes, true)} Tj\nET\nQ\nEMC\n";

            var fonts = new S.PdfDictionary(doc);
            fonts.Elements["/" + fontName] = fontItem;
            var resources = new S.PdfDictionary(doc);
            resources.Elements["/Font"] = fonts;
            var stream = new S.PdfDictionary(doc);
            stream.Elements["/Type"] = new S.PdfName("/XObject");
            stream.Elements["/Subtype"] = new S.PdfName("/Form");
            stream.Elements["/BBox"] = new S.PdfArray(doc, new S.PdfInteger(0), new S.PdfInteger(0), new S.PdfReal(width), new S.PdfReal(height));
            stream.Elements["/Resources"] = resources;
            stream.CreateStream(Encoding.Latin1.GetBytes(content));
            doc.Internals.AddObject(stream);
            var ap = new S.PdfDictionary(doc);
            ap.Elements["/N"] = stream.Reference!;
            widget.Elements["/AP"] = ap;
        }
    }

    /// <summary>A button field (/FT /Btn): push button, check box or radio group.</summary>
    public class PdfButtonFormField : PdfFormField
    {
        internal PdfButtonFormField(S.PdfDictionary dict, string name, PdfAcroForm form) : base(dict, name, form) { }
        public bool IsPushButton() => (Flags & (1 << 16)) != 0;
        public bool IsRadio() => (Flags & (1 << 15)) != 0;
    }
}

namespace iText.PdfCleanup
{
    using iText.Kernel.Geom;

    public class PdfCleanUpLocation
    {
        private readonly int _page;
        private readonly Rectangle _region;
        public PdfCleanUpLocation(int page, Rectangle region) { _page = page; _region = region; }
        internal int Page => _page;
        internal Rectangle Region => _region;
    }

    /// <summary>
    /// Refusing stand-in for pdfSweep: removing glyphs by region is beyond PDFsharp and PdfPig. PdfScriptRemover calls
    /// it only for glyphs drawn inside a form XObject (nested content).
    /// </summary>
    public static class PdfCleaner
    {
        public static void CleanUp(PdfDocument pdfDocument, IList<PdfCleanUpLocation> cleanUpLocations) =>
            throw new NotSupportedException("text inside a form XObject cannot be cut out");
    }
}

// STAND-IN: part of the iText 7 replacement (see KernelPdf.cs): iText.Kernel.Pdf.Canvas, iText.Kernel.Pdf.Extgstate,
// iText.Kernel.Pdf.Xobject, iText.Kernel.Colors, iText.Kernel.Font, iText.IO.Font(.Constants), iText.Layout(.Properties).
// PdfCanvas writes the content operators (q, Q, cm, gs, Do, text) itself into a content stream of the page, in the
// page's own user space, registering the names in the page resources (PDFsharp's XGraphics puts its origin top left,
// so it is not used). Fonts: a standard font (Type1, WinAnsiEncoding, not embedded, widths from PdfPig's
// Standard14 metrics) or a TrueType file embedded as a Type0/Identity-H font (Unicode text).
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using iText.Kernel.Pdf;
using iText.StandIn;
using S = PdfSharp.Pdf;

namespace iText.Kernel.Colors
{
    public abstract class Color
    {
        internal abstract string FillOperator();
    }

    public class DeviceRgb : Color
    {
        private readonly float _r, _g, _b;
        public DeviceRgb(int red, int green, int blue) { _r = Clamp(red); _g = Clamp(green); _b = Clamp(blue); }
        private static float Clamp(int v) => Math.Clamp(v, 0, 255) / 255f;
        internal override string FillOperator() => $"{PdfSyntax.Number(_r)} {PdfSyntax.Number(_g)} {PdfSyntax.Number(_b)} rg";
    }
}

namespace iText.Kernel.Pdf.Extgstate
{
    public class PdfExtGState
    {
        private float? _fill, _stroke;
        public PdfExtGState() { }
        public PdfExtGState SetFillOpacity(float fillingAlpha) { _fill = fillingAlpha; return this; }
        public PdfExtGState SetStrokeOpacity(float strokingAlpha) { _stroke = strokingAlpha; return this; }
        internal S.PdfDictionary ToSharp(S.PdfDocument doc)
        {
            var dict = new S.PdfDictionary(doc);
            dict.Elements["/Type"] = new S.PdfName("/ExtGState");
            if (_fill is { } f) dict.Elements["/ca"] = new S.PdfReal(f);
            if (_stroke is { } s) dict.Elements["/CA"] = new S.PdfReal(s);
            doc.Internals.AddObject(dict);
            return dict;
        }
    }
}

namespace iText.Kernel.Pdf.Xobject
{
    public abstract class PdfXObject
    {
        internal readonly S.PdfDictionary Sharp;
        internal readonly PdfDocument Doc;
        internal PdfXObject(S.PdfDictionary sharp, PdfDocument doc) { Sharp = sharp; Doc = doc; }
    }

    public class PdfFormXObject : PdfXObject
    {
        internal PdfFormXObject(S.PdfDictionary sharp, PdfDocument doc) : base(sharp, doc) { }
        public PdfArray GetBBox() => (PdfArray)PdfConvert.FromSharp(Sharp.Elements["/BBox"]!, Doc, true);
    }
}

namespace iText.IO.Font
{
    public static class PdfEncodings
    {
        public const string IDENTITY_H = "Identity-H";
    }
}

namespace iText.IO.Font.Constants
{
    public static class StandardFonts
    {
        public const string HELVETICA = "Helvetica";
        public const string HELVETICA_BOLD = "Helvetica-Bold";
    }
}

namespace iText.Kernel.Font
{
    /// <summary>A font the canvas can show text in: a standard font or an embedded TrueType file.</summary>
    public class PdfFont
    {
        private readonly string? _standard;
        private readonly UglyToad.PdfPig.Fonts.AdobeFontMetrics.AdobeFontMetrics? _afm;
        private readonly TrueTypeProgram? _trueType;
        private readonly ConditionalWeakTable<S.PdfDocument, S.PdfDictionary> _dicts = new();

        internal PdfFont(string standard)
        {
            _standard = standard;
            // A name that is not one of the standard fonts throws ArgumentException in this stub,
            // unlike iText, whose CreateFont(string) treats any other name as a font file path and
            // loads that file.
            _afm = UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14.GetAdobeFontMetrics(standard)
                   ?? throw new ArgumentException("Not a standard font: " + standard);
        }

        /// <summary>
        /// Every TrueType font made here becomes a Type0 Identity-H font with the whole file
        /// embedded, because the factory ignores its encoding, embedding strategy and document
        /// arguments; iText instead builds the kind of font the encoding asks for and by default
        /// embeds only a subset of a Type0 font's glyphs.
        /// </summary>
        internal PdfFont(TrueTypeProgram program) { _trueType = program; }

        internal float Ascent => _afm is not null ? (float)_afm.Ascender : _trueType!.Ascent;
        internal float Descent => _afm is not null ? (float)_afm.Descender : _trueType!.Descent;

        /// <summary>The bytes that show <paramref name="text"/> and its width in thousandths of the font size.</summary>
        internal (byte[] Bytes, float Width) Encode(string text)
        {
            var bytes = new List<byte>();
            float width = 0;
            if (_trueType is not null)
            {
                foreach (var rune in text.EnumerateRunes())
                {
                    var glyph = _trueType.Glyph(rune.Value);
                    bytes.Add((byte)(glyph >> 8));
                    bytes.Add((byte)glyph);
                    width += _trueType.Width(glyph);
                }
                return (bytes.ToArray(), width);
            }
            var encoding = UglyToad.PdfPig.Fonts.Encodings.WinAnsiEncoding.Instance;
            foreach (var rune in text.EnumerateRunes())
            {
                var name = UglyToad.PdfPig.Fonts.GlyphList.AdobeGlyphList.UnicodeCodePointToName(rune.Value);
                if (name is null || !encoding.ContainsName(name)) name = "question";
                bytes.Add((byte)encoding.GetCode(name));
                if (_afm!.CharacterMetrics.TryGetValue(name, out var metric)) width += (float)metric.Width.X;
            }
            return (bytes.ToArray(), width);
        }

        /// <summary>The font dictionary in <paramref name="doc"/>, made once per document.</summary>
        internal S.PdfDictionary DictionaryIn(S.PdfDocument doc) => _dicts.GetValue(doc, d =>
        {
            if (_trueType is not null) return _trueType.Build(d);
            var dict = new S.PdfDictionary(d);
            dict.Elements["/Type"] = new S.PdfName("/Font");
            dict.Elements["/Subtype"] = new S.PdfName("/Type1");
            dict.Elements["/BaseFont"] = new S.PdfName("/" + _standard);
            dict.Elements["/Encoding"] = new S.PdfName("/WinAnsiEncoding");
            d.Internals.AddObject(dict);
            return dict;
        });
    }

    public static class PdfFontFactory
    {
        public enum EmbeddingStrategy { PREFER_EMBEDDED }

        /// <summary>The TrueType file at <paramref name="fontProgram"/>, embedded, for Unicode text.</summary>
        public static PdfFont CreateFont(string fontProgram, string encoding, EmbeddingStrategy embeddingStrategy, PdfDocument document) =>
            new(new TrueTypeProgram(File.ReadAllBytes(fontProgram), Path.GetFileNameWithoutExtension(fontProgram)));

        /// <summary>A standard font, not embedded and read from no file.</summary>
        public static PdfFont CreateFont(string standardFont) => new(standardFont);
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    /// <summary>Writes content operators into a content stream of a page.</summary>
    public class PdfCanvas
    {
        private readonly PdfStream _stream;
        private readonly S.PdfDictionary _resources;
        internal readonly PdfDocument Document;
        private readonly MemoryStream _content = new();

        /// <summary>Draws into a new content stream after the page's own; with wrapOldContent the old content is wrapped in q…Q.</summary>
        public PdfCanvas(PdfPage page, bool wrapOldContent)
        {
            if (wrapOldContent)
            {
                page.NewContentStreamBefore().SetData("q\n"u8.ToArray());
                page.NewContentStreamAfter().SetData("Q\n"u8.ToArray());
            }
            _stream = page.NewContentStreamAfter();
            _resources = page.Resources();
            Document = page.Doc;
        }

        public PdfCanvas(PdfStream contentStream, PdfResources resources, PdfDocument document)
        {
            _stream = contentStream;
            _resources = resources.Page.Resources();
            Document = document;
            var existing = contentStream.GetBytes(true);
            _content.Write(existing, 0, existing.Length);
        }

        internal PdfCanvas Write(string operators)
        {
            var bytes = Encoding.Latin1.GetBytes(operators + "\n");
            _content.Write(bytes, 0, bytes.Length);
            _stream.SetData(_content.ToArray());
            return this;
        }

        internal PdfCanvas WriteBytes(byte[] bytes)
        {
            _content.Write(bytes, 0, bytes.Length);
            _stream.SetData(_content.ToArray());
            return this;
        }

        /// <summary>The name under which <paramref name="obj"/> is in the page resources (added when missing).</summary>
        internal string Register(string category, S.PdfDictionary obj, string prefix)
        {
            var item = _resources.Elements[category];
            var dict = (item is S.Advanced.PdfReference r ? r.Value : item) as S.PdfDictionary;
            if (dict is null)
            {
                dict = new S.PdfDictionary(Document.Sharp);
                _resources.Elements[category] = dict;
            }
            if (obj.Reference is null) Document.Sharp.Internals.AddObject(obj);
            foreach (var key in dict.Elements.Keys)
                if (dict.Elements[key] is S.Advanced.PdfReference existing && ReferenceEquals(existing.Value, obj)) return key;
            var n = 1;
            while (dict.Elements.ContainsKey("/" + prefix + n)) n++;
            dict.Elements["/" + prefix + n] = obj.Reference!;
            Document.Touch();
            return "/" + prefix + n;
        }

        private static string N(double v) => PdfSyntax.Number(v);

        public PdfCanvas SaveState() => Write("q");
        public PdfCanvas RestoreState() => Write("Q");
        public PdfCanvas ConcatMatrix(double a, double b, double c, double d, double e, double f) => Write($"{N(a)} {N(b)} {N(c)} {N(d)} {N(e)} {N(f)} cm");
        public PdfCanvas SetExtGState(Extgstate.PdfExtGState extGState) => Write(Register("/ExtGState", extGState.ToSharp(Document.Sharp), "Gs") + " gs");
        public PdfCanvas AddXObjectWithTransformationMatrix(Xobject.PdfXObject xObject, float a, float b, float c, float d, float e, float f) =>
            Write($"q {N(a)} {N(b)} {N(c)} {N(d)} {N(e)} {N(f)} cm {Register("/XObject", xObject.Sharp, "Fm")} Do Q");
        public void Release() => _stream.SetData(_content.ToArray());
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, CENTER, RIGHT }
    public enum VerticalAlignment { TOP, MIDDLE, BOTTOM }
}

namespace iText.Layout
{
    using iText.Kernel.Pdf.Canvas;
    using iText.Layout.Properties;

    /// <summary>Shows text on a PdfCanvas in a font, size and colour.</summary>
    public class Canvas
    {
        private readonly PdfCanvas _canvas;
        private readonly Kernel.Geom.Rectangle _area;
        private Kernel.Font.PdfFont? _font;
        private float _size = 12;
        private Kernel.Colors.Color? _color;

        public Canvas(PdfCanvas pdfCanvas, Kernel.Geom.Rectangle rootArea) { _canvas = pdfCanvas; _area = rootArea; }
        public Canvas SetFont(Kernel.Font.PdfFont font) { _font = font; return this; }
        public Canvas SetFontSize(float fontSize) { _size = fontSize; return this; }
        public Canvas SetFontColor(Kernel.Colors.Color fontColor) { _color = fontColor; return this; }

        /// <summary>
        /// The text (lines split at \n) anchored at (x, y) by the two alignments, turned by radAngle (radians,
        /// counter-clockwise) about (x, y).
        /// </summary>
        public Canvas ShowTextAligned(string text, float x, float y, TextAlignment? textAlign, VerticalAlignment? vertAlign, float radAngle)
        {
            var font = _font ?? (_font = Kernel.Font.PdfFontFactory.CreateFont(IO.Font.Constants.StandardFonts.HELVETICA));
            var lines = text.Replace("\r\n", "\n").Split('\n');
            var ascent = font.Ascent / 1000f * _size;
            var descent = Math.Abs(font.Descent) / 1000f * _size;
            var leading = _size * 1.2f;
            var height = ascent + descent + (lines.Length - 1) * leading;
            var first = (vertAlign ?? VerticalAlignment.BOTTOM) switch
            {
                VerticalAlignment.TOP => y - ascent,
                VerticalAlignment.MIDDLE => y + height / 2 - ascent,
                _ => y + descent + (lines.Length - 1) * leading
            };
            var cos = MathF.Cos(radAngle);
            var sin = MathF.Sin(radAngle);
            var name = _canvas.Register("/Font", font.DictionaryIn(_canvas.Document.Sharp), "F");
            string N(double v) => PdfSyntax.Number(Math.Round(v, 4));
            _canvas.Write("BT");
            _canvas.Write($"{name} {N(_size)} Tf");
            if (_color is not null) _canvas.Write(_color.FillOperator());
            for (var i = 0; i < lines.Length; i++)
            {
                var (bytes, width) = font.Encode(lines[i]);
                var w = width / 1000f * _size;
                var dx = (textAlign ?? TextAlignment.LEFT) switch { TextAlignment.CENTER => -w / 2, TextAlignment.RIGHT => -w, _ => 0f };
                var dy = first - i * leading - y;
                var tx = x + dx * cos - dy * sin;
                var ty = y + dx * sin + dy * cos;
                _canvas.Write($"{N(cos)} {N(sin)} {N(-sin)} {N(cos)} {N(tx)} {N(ty)} Tm");
                _canvas.Write(PdfSyntax.String(bytes, true) + " Tj");
            }
            _canvas.Write("ET");
            return this;
        }

        public void Close() { }
    }
}

namespace iText.StandIn
{
    /// <summary>The parts of a TrueType file that embedding needs: metrics, the Unicode cmap, advance widths.</summary>
    internal sealed class TrueTypeProgram
    {
        private readonly byte[] _data;
        private readonly string _name;
        private readonly Dictionary<string, int> _tables = new();
        private readonly int _unitsPerEm;
        private readonly ushort[] _advances;
        private readonly Dictionary<int, int> _cmap = new();
        private readonly short[] _bbox = new short[4];
        public readonly float Ascent, Descent;

        private int U16(int at) => (_data[at] << 8) | _data[at + 1];
        private short I16(int at) => (short)U16(at);
        private int U32(int at) => (int)(((uint)_data[at] << 24) | ((uint)_data[at + 1] << 16) | ((uint)_data[at + 2] << 8) | _data[at + 3]);

        public TrueTypeProgram(byte[] data, string name)
        {
            _data = data;
            _name = new string(name.Where(char.IsLetterOrDigit).ToArray());
            var count = U16(4);
            for (var i = 0; i < count; i++)
            {
                var record = 12 + i * 16;
                _tables[Encoding.ASCII.GetString(data, record, 4)] = U32(record + 8);
            }
            int Table(string tag) => _tables.TryGetValue(tag, out var at) ? at : throw new InvalidDataException($"The font file has no '{tag}' table.");
            var head = Table("head");
            _unitsPerEm = U16(head + 18);
            for (var i = 0; i < 4; i++) _bbox[i] = I16(head + 36 + 2 * i);
            var hhea = Table("hhea");
            Ascent = I16(hhea + 4) * 1000f / _unitsPerEm;
            Descent = I16(hhea + 6) * 1000f / _unitsPerEm;
            var metrics = U16(hhea + 34);
            var glyphs = U16(Table("maxp") + 4);
            var hmtx = Table("hmtx");
            _advances = new ushort[glyphs];
            for (var g = 0; g < glyphs; g++) _advances[g] = (ushort)U16(hmtx + 4 * Math.Min(g, metrics - 1));
            ReadCmap(Table("cmap"));
        }

        private void ReadCmap(int cmap)
        {
            var count = U16(cmap + 2);
            var best = -1;
            for (var i = 0; i < count; i++)
            {
                int platform = U16(cmap + 4 + i * 8), encoding = U16(cmap + 6 + i * 8);
                var sub = cmap + U32(cmap + 8 + i * 8);
                if (U16(sub) == 4 && (platform == 3 && encoding == 1 || platform == 0)) { best = sub; break; }
            }
            if (best < 0) throw new InvalidDataException("The font file has no Unicode cmap (format 4).");
            var segments = U16(best + 6) / 2;
            int ends = best + 14, starts = ends + 2 * segments + 2, deltas = starts + 2 * segments, offsets = deltas + 2 * segments;
            for (var s = 0; s < segments; s++)
            {
                int end = U16(ends + 2 * s), start = U16(starts + 2 * s), delta = I16(deltas + 2 * s), offset = U16(offsets + 2 * s);
                for (var c = start; c <= end && c != 0xFFFF; c++)
                {
                    int glyph;
                    if (offset == 0) glyph = (c + delta) & 0xFFFF;
                    else
                    {
                        var at = offsets + 2 * s + offset + 2 * (c - start);
                        glyph = at + 1 < _data.Length ? U16(at) : 0;
                        if (glyph != 0) glyph = (glyph + delta) & 0xFFFF;
                    }
                    if (glyph != 0) _cmap[c] = glyph;
                }
            }
        }

        public int Glyph(int codePoint) => _cmap.TryGetValue(codePoint, out var g) ? g : 0;
        public float Width(int glyph) => glyph < _advances.Length ? _advances[glyph] * 1000f / _unitsPerEm : 0;

        /// <summary>A Type0 font (Identity-H, CIDFontType2) with the whole file embedded and a ToUnicode map.</summary>
        public S.PdfDictionary Build(S.PdfDocument doc)
        {
            S.PdfName Name(string v) => new("/" + v);
            S.PdfReal Num(float v) => new(Math.Round(v, 2));
            var file = new S.PdfDictionary(doc);
            file.Elements["/Length1"] = new S.PdfInteger(_data.Length);
            file.CreateStream(_data);
            doc.Internals.AddObject(file);

            var descriptor = new S.PdfDictionary(doc);
            descriptor.Elements["/Type"] = Name("FontDescriptor");
            descriptor.Elements["/FontName"] = Name(_name);
            descriptor.Elements["/Flags"] = new S.PdfInteger(32);
            descriptor.Elements["/FontBBox"] = new S.PdfArray(doc, _bbox.Select(v => (S.PdfItem)Num(v * 1000f / _unitsPerEm)).ToArray());
            descriptor.Elements["/ItalicAngle"] = new S.PdfInteger(0);
            descriptor.Elements["/Ascent"] = Num(Ascent);
            descriptor.Elements["/Descent"] = Num(Descent);
            descriptor.Elements["/CapHeight"] = Num(Ascent);
            descriptor.Elements["/StemV"] = new S.PdfInteger(80);
            descriptor.Elements["/FontFile2"] = file.Reference!;
            doc.Internals.AddObject(descriptor);

            var widths = new S.PdfArray(doc);
            foreach (var g in _cmap.Values.Distinct().Order())
            {
                widths.Elements.Add(new S.PdfInteger(g));
                widths.Elements.Add(new S.PdfArray(doc, Num(Width(g))));
            }
            var info = new S.PdfDictionary(doc);
            info.Elements["/Registry"] = new S.PdfString("Adobe");
            info.Elements["/Ordering"] = new S.PdfString("Identity");
            info.Elements["/Supplement"] = new S.PdfInteger(0);
            var cid = new S.PdfDictionary(doc);
            cid.Elements["/Type"] = Name("Font");
            cid.Elements["/Subtype"] = Name("CIDFontType2");
            cid.Elements["/BaseFont"] = Name(_name);
            cid.Elements["/CIDSystemInfo"] = info;
            cid.Elements["/FontDescriptor"] = descriptor.Reference!;
            cid.Elements["/DW"] = new S.PdfInteger(1000);
            cid.Elements["/W"] = widths;
            cid.Elements["/CIDToGIDMap"] = Name("Identity");
            doc.Internals.AddObject(cid);

            var cmap = new StringBuilder("/CIDInit /ProcSet findresource begin 12 dict begin begincmap\n/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n/CMapName /Adobe-Identity-UCS def /CMapType 2 def\n1 begincodespacerange <0000> <FFFF> endcodespacerange\n");
            var pairs = _cmap.GroupBy(p => p.Value).Select(g => (Glyph: g.Key, Char: g.Min(p => p.Key))).OrderBy(p => p.Glyph).ToList();
            for (var i = 0; i < pairs.Count; i += 100)
            {
                var chunk = pairs.Skip(i).Take(100).ToList();
                cmap.Append(chunk.Count).Append(" beginbfchar\n");
                foreach (var (glyph, ch) in chunk) cmap.Append($"<{glyph:X4}> <{Convert.ToHexString(Encoding.BigEndianUnicode.GetBytes(char.ConvertFromUtf32(ch)))}>\n");
                cmap.Append("endbfchar\n");
            }
            cmap.Append("endcmap CMapName currentdict /CMap defineresource pop end end\n");
            var toUnicode = new S.PdfDictionary(doc);
            toUnicode.CreateStream(Encoding.ASCII.GetBytes(cmap.ToString()));
            doc.Internals.AddObject(toUnicode);

            var font = new S.PdfDictionary(doc);
            font.Elements["/Type"] = Name("Font");
            font.Elements["/Subtype"] = Name("Type0");
            font.Elements["/BaseFont"] = Name(_name);
            font.Elements["/Encoding"] = Name("Identity-H");
            font.Elements["/DescendantFonts"] = new S.PdfArray(doc, cid.Reference!);
            font.Elements["/ToUnicode"] = toUnicode.Reference!;
            doc.Internals.AddObject(font);
            return font;
        }
    }
}

// STAND-IN: part of the iText 7 replacement (see KernelPdf.cs): iText.Kernel.Pdf.Canvas.Parser (+ .Listener, .Data).
// PdfCanvasProcessor parses the page's content streams with its own small tokenizer (PDFsharp's ContentReader drops
// inline image data) and fires text events computed from the fonts (ToUnicode, encoding/Differences, widths from
// /Widths or /W, standard fonts from PdfPig's metrics). PdfTextExtractor.GetTextFromPage reads the text with PdfPig
// from the document as it is now; both join runs by the same rule (TextJoin), so the event-built text of
// SimpleTextExtractionStrategy equals the extracted one.
using System.Globalization;
using System.Text;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas.Parser.Data;
using iText.Kernel.Pdf.Canvas.Parser.Listener;
using iText.StandIn;
using S = PdfSharp.Pdf;

namespace iText.Kernel.Pdf.Canvas.Parser
{
    /// <summary>
    /// Only RENDER_TEXT exists in this stub; iText also defines BEGIN_TEXT, END_TEXT, RENDER_IMAGE,
    /// RENDER_PATH and CLIP_PATH_CHANGED, so no listener here ever receives image, path or
    /// text-block events.
    /// </summary>
    public enum EventType { RENDER_TEXT }

    public static class PdfTextExtractor
    {
        /// <summary>
        /// The page's text, read with PdfPig from the document as it is now: reading order for
        /// LocationTextExtractionStrategy, content order otherwise.
        /// </summary>
        public static string GetTextFromPage(PdfPage page, ITextExtractionStrategy strategy)
        {
            // Unlike iText, which runs the page through PdfCanvasProcessor with the given strategy
            // and returns its GetResultantText, this stub never feeds the strategy or asks it for
            // text. It only checks whether the strategy is a LocationTextExtractionStrategy, and a
            // subclass counts too. Any other strategy, including a custom one, gets the
            // content-order text that PdfPig reads.
            var number = page.Doc.IndexOf(page.Sharp);
            var letters = page.Doc.Pig().GetPage(number).Letters
                .Select(l => new TextJoin.Run(l.Value, (float)l.StartBaseLine.X, (float)l.StartBaseLine.Y, (float)l.EndBaseLine.X, (float)l.EndBaseLine.Y, (float)l.PointSize))
                .ToList();
            return strategy is LocationTextExtractionStrategy ? TextJoin.ReadingOrder(letters) : TextJoin.ContentOrder(letters);
        }
    }

    public class PdfCanvasProcessor
    {
        private readonly IEventListener _listener;
        private GraphicsState _state = new();
        private readonly Stack<GraphicsState> _stack = new();
        private readonly Stack<S.PdfDictionary?> _resources = new();
        private readonly Dictionary<S.PdfDictionary, FontInfo> _fonts = new(ReferenceEqualityComparer.Instance);
        private int _formDepth;

        public PdfCanvasProcessor(IEventListener listener) { _listener = listener; }

        public void ProcessPageContent(PdfPage page)
        {
            _state = new GraphicsState();
            _stack.Clear();
            _resources.Clear();
            var resources = page.Sharp.Elements["/Resources"];
            _resources.Push(Resolve(resources) as S.PdfDictionary);
            ProcessContent(page.ContentBytes());
            _resources.Pop();
        }

        private void ProcessContent(byte[] content)
        {
            var tokenizer = new ContentTokenizer(content);
            var operands = new List<PdfObject>();
            while (tokenizer.Next() is { } token)
            {
                if (token is PdfLiteral op)
                {
                    if (op.ToString() == "BI")
                    {
                        var image = tokenizer.ReadInlineImage();
                        var literal = new PdfLiteral("EI");
                        // The inline image ends in an EI call that the switch below ignores, so
                        // inline images raise no event here. iText reports them to the listener as
                        // RENDER_IMAGE.
                        InvokeOperator(literal, new List<PdfObject> { image, literal });
                    }
                    else
                    {
                        operands.Add(op);
                        InvokeOperator(op, operands);
                    }
                    operands = new List<PdfObject>();
                }
                else operands.Add(token);
            }
        }

        /// <summary>
        /// Called for every operator; <paramref name="operands"/> are its operands followed by the operator. Keeps the
        /// graphics and text state, runs form XObjects through this method, and fires text events.
        /// </summary>
        protected virtual void InvokeOperator(PdfLiteral @operator, IList<PdfObject> operands)
        {
            var args = operands.Take(operands.Count - 1).ToList();
            float N(int i) => i < args.Count && args[i] is PdfNumber n ? (float)n.Value : 0f;
            var st = _state;
            switch (@operator.ToString())
            {
                case "q": _stack.Push(st.Clone()); break;
                case "Q": if (_stack.Count > 0) _state = _stack.Pop(); break;
                case "cm": st.Ctm = new Matrix(N(0), N(1), N(2), N(3), N(4), N(5)).Multiply(st.Ctm); break;
                // BT and ET only reset or leave the text matrices here, while iText also fires
                // BEGIN_TEXT and END_TEXT events for them.
                case "BT": st.Tm = Matrix.Identity; st.Tlm = Matrix.Identity; break;
                case "ET": break;
                case "Tf":
                    st.Font = args.Count > 0 && args[0] is PdfName name ? LoadFont(name.GetValue()) : null;
                    st.FontSize = N(1);
                    break;
                case "Tc": st.CharSpacing = N(0); break;
                case "Tw": st.WordSpacing = N(0); break;
                case "Tz": st.HorizontalScaling = N(0) / 100f; break;
                case "TL": st.Leading = N(0); break;
                case "Ts": st.Rise = N(0); break;
                case "Td": MoveLine(N(0), N(1)); break;
                case "TD": st.Leading = -N(1); MoveLine(N(0), N(1)); break;
                case "Tm": st.Tlm = new Matrix(N(0), N(1), N(2), N(3), N(4), N(5)); st.Tm = st.Tlm; break;
                case "T*": MoveLine(0, -st.Leading); break;
                case "Tj": if (args.Count > 0 && args[0] is PdfString s0) Show(s0); break;
                case "'":
                    MoveLine(0, -st.Leading);
                    if (args.Count > 0 && args[0] is PdfString s1) Show(s1);
                    break;
                case "\"":
                    st.WordSpacing = N(0); st.CharSpacing = N(1);
                    MoveLine(0, -st.Leading);
                    if (args.Count > 2 && args[2] is PdfString s2) Show(s2);
                    break;
                case "TJ":
                    if (args.Count > 0 && args[0] is PdfArray array)
                        foreach (var element in array.Items)
                        {
                            if (element is PdfString s3) Show(s3);
                            else if (element is PdfNumber adjust)
                                st.Tm = Matrix.Translate(-(float)adjust.Value / 1000f * st.FontSize * st.HorizontalScaling, 0).Multiply(st.Tm);
                        }
                    break;
                // Do only runs form XObjects, and it stops beyond 20 nested levels. Image XObjects
                // are skipped without any event in this stub, whereas iText fires RENDER_IMAGE for
                // them.
                case "Do":
                    if (args.Count > 0 && args[0] is PdfName xname) RunForm(xname.GetValue());
                    break;
            }
        }

        private void MoveLine(float tx, float ty)
        {
            _state.Tlm = Matrix.Translate(tx, ty).Multiply(_state.Tlm);
            _state.Tm = _state.Tlm;
        }

        private static S.PdfItem? Resolve(S.PdfItem? item) => item is S.Advanced.PdfReference r ? r.Value : item;

        private S.PdfDictionary? Sub(string key) => _resources.Count > 0 && _resources.Peek() is { } res ? Resolve(res.Elements[key]) as S.PdfDictionary : null;

        private FontInfo? LoadFont(string name)
        {
            if (Resolve(Sub("/Font")?.Elements["/" + name]) is not S.PdfDictionary font) return null;
            if (!_fonts.TryGetValue(font, out var info)) _fonts[font] = info = new FontInfo(font);
            return info;
        }

        private void RunForm(string name)
        {
            if (Resolve(Sub("/XObject")?.Elements["/" + name]) is not S.PdfDictionary form) return;
            if (form.Elements.GetName("/Subtype") != "/Form" || form.Stream is null || _formDepth > 20) return;
            _stack.Push(_state.Clone());
            if (Resolve(form.Elements["/Matrix"]) is S.PdfArray m && m.Elements.Count == 6)
            {
                float M(int i) => Resolve(m.Elements[i]) switch { S.PdfInteger n => n.Value, S.PdfReal r => (float)r.Value, _ => 0f };
                _state.Ctm = new Matrix(M(0), M(1), M(2), M(3), M(4), M(5)).Multiply(_state.Ctm);
            }
            _resources.Push(Resolve(form.Elements["/Resources"]) as S.PdfDictionary ?? (_resources.Count > 0 ? _resources.Peek() : null));
            _formDepth++;
            try { ProcessContent(form.Stream.UnfilteredValue); }
            finally
            {
                _formDepth--;
                _resources.Pop();
                _state = _stack.Pop();
            }
        }

        private void Show(PdfString text)
        {
            var st = _state;
            var font = st.Font ?? FontInfo.Fallback;
            var bytes = text.GetValueBytes();
            var glyphs = new List<TextRenderInfo>();
            var sb = new StringBuilder();
            var start = st.Tm;
            float total = 0;
            for (var i = 0; i < bytes.Length; i += font.CodeLength)
            {
                var length = Math.Min(font.CodeLength, bytes.Length - i);
                var code = 0;
                for (var k = 0; k < length; k++) code = (code << 8) | bytes[i + k];
                var unicode = font.ToUnicode(code);
                var w0 = font.Width(code) / 1000f;
                var tx = (w0 * st.FontSize + st.CharSpacing + (length == 1 && code == 32 ? st.WordSpacing : 0)) * st.HorizontalScaling;
                var glyphBytes = bytes.AsSpan(i, length).ToArray();
                glyphs.Add(new TextRenderInfo(new PdfString(glyphBytes, text.IsHexWriting()), unicode, [], tx, st, font, st.Tm, st.Ctm));
                sb.Append(unicode);
                st.Tm = Matrix.Translate(tx, 0).Multiply(st.Tm);
                total += tx;
            }
            var info = new TextRenderInfo(text, sb.ToString(), glyphs, total, st, font, start, st.Ctm);
            _listener.EventOccurred(info, EventType.RENDER_TEXT);
        }
    }
}

namespace iText.Kernel.Pdf.Canvas.Parser.Data
{
    public interface IEventData { }

    public class TextRenderInfo : IEventData
    {
        private readonly PdfString _string;
        private readonly string _text;
        private readonly IList<TextRenderInfo> _glyphs;
        private readonly float _width, _fontSize, _scaling, _rise, _ascent, _descent;
        private readonly Matrix _tm, _ctm;

        internal TextRenderInfo(PdfString source, string text, IList<TextRenderInfo> glyphs, float width, GraphicsState state, FontInfo font, Matrix tm, Matrix ctm)
        {
            _string = source; _text = text; _glyphs = glyphs; _width = width;
            _fontSize = state.FontSize; _scaling = state.HorizontalScaling; _rise = state.Rise;
            _ascent = font.Ascent; _descent = font.Descent;
            _tm = tm; _ctm = ctm;
        }

        public string GetText() => _text;
        public IList<TextRenderInfo> GetCharacterRenderInfos() => _glyphs.Count > 0 ? _glyphs : [this];
        public PdfString GetPdfString() => _string;
        /// <summary>The advance along the baseline in text space (size, spacing and scaling applied, text matrix not).</summary>
        public float GetUnscaledWidth() => _width;
        public float GetFontSize() => _fontSize;
        /// <summary>Tz in percent (100 = none).</summary>
        public float GetHorizontalScaling() => _scaling * 100f;
        public LineSegment GetAscentLine() => Line(_rise + _ascent / 1000f * _fontSize);
        public LineSegment GetDescentLine() => Line(_rise + _descent / 1000f * _fontSize);

        private LineSegment Line(float y)
        {
            var m = _tm.Multiply(_ctm);
            var (x0, y0) = m.Apply(0, y);
            var (x1, y1) = m.Apply(_width, y);
            return new LineSegment(new Vector(x0, y0, 1), new Vector(x1, y1, 1));
        }

        /// <summary>The run as the joining rule sees it (baseline in page space, size as shown).</summary>
        internal TextJoin.Run AsRun()
        {
            var m = _tm.Multiply(_ctm);
            var (x0, y0) = m.Apply(0, _rise);
            var (x1, y1) = m.Apply(_width, _rise);
            var size = _fontSize * MathF.Sqrt(m.C * m.C + m.D * m.D);
            return new TextJoin.Run(_text, x0, y0, x1, y1, size);
        }
    }
}

namespace iText.Kernel.Pdf.Canvas.Parser.Listener
{
    /// <summary>
    /// iText's IEventListener also declares GetSupportedEvents, which this stub leaves out. Every
    /// listener here is therefore called for every event the processor fires, with no filtering by
    /// event type.
    /// </summary>
    public interface IEventListener
    {
        void EventOccurred(IEventData data, EventType type);
    }

    public interface ITextExtractionStrategy : IEventListener
    {
        string GetResultantText();
    }

    /// <summary>
    /// Text in content order: a newline where the baseline changes, a space where a gap separates two runs on one
    /// line. Fed by events, it puts the space or newline before the run's text.
    /// </summary>
    public class SimpleTextExtractionStrategy : ITextExtractionStrategy
    {
        private readonly StringBuilder _text = new();
        private TextJoin.Run? _last;

        /// <summary>
        /// Spaces come from TextJoin's rule: a gap of more than 0.15 of the font size as shown on
        /// the page. iText's SimpleTextExtractionStrategy instead adds a space when the gap exceeds
        /// half the width of a space in the run's font, so the two can differ on tight or wide
        /// spacing.
        /// </summary>
        public virtual void EventOccurred(IEventData data, EventType type)
        {
            if (type != EventType.RENDER_TEXT || data is not TextRenderInfo info) return;
            var run = info.AsRun();
            _text.Append(TextJoin.Separator(_last, run, _text));
            _text.Append(run.Text);
            _last = run;
        }

        public virtual string GetResultantText() => _text.ToString();
    }

    /// <summary>Text in reading order (lines top to bottom, left to right).</summary>
    public class LocationTextExtractionStrategy : ITextExtractionStrategy
    {
        private readonly List<TextJoin.Run> _runs = [];
        /// <summary>
        /// iText also offers a constructor that takes an ITextChunkLocationStrategy to control how
        /// chunks are sorted and compared. This stub has only the default constructor, and it
        /// always orders and joins runs through TextJoin.ReadingOrder.
        /// </summary>
        public LocationTextExtractionStrategy() { }
        public virtual void EventOccurred(IEventData data, EventType type)
        {
            if (type == EventType.RENDER_TEXT && data is TextRenderInfo info) _runs.Add(info.AsRun());
        }
        public virtual string GetResultantText() => TextJoin.ReadingOrder(_runs);
    }
}

namespace iText.StandIn
{
    using iText.Kernel.Pdf;
    using UglyToad.PdfPig.Fonts;
    using UglyToad.PdfPig.Fonts.AdobeFontMetrics;
    using UglyToad.PdfPig.Fonts.Standard14Fonts;
    using PigEncoding = UglyToad.PdfPig.Fonts.Encodings.Encoding;

    /// <summary>An affine matrix [a b c d e f] as in PDF (row vector times matrix).</summary>
    internal readonly record struct Matrix(float A, float B, float C, float D, float E, float F)
    {
        public static readonly Matrix Identity = new(1, 0, 0, 1, 0, 0);
        public static Matrix Translate(float x, float y) => new(1, 0, 0, 1, x, y);
        public Matrix Multiply(Matrix o) => new(
            A * o.A + B * o.C, A * o.B + B * o.D,
            C * o.A + D * o.C, C * o.B + D * o.D,
            E * o.A + F * o.C + o.E, E * o.B + F * o.D + o.F);
        public (float X, float Y) Apply(float x, float y) => (x * A + y * C + E, x * B + y * D + F);
    }

    internal sealed class GraphicsState
    {
        public Matrix Ctm = Matrix.Identity, Tm = Matrix.Identity, Tlm = Matrix.Identity;
        public FontInfo? Font;
        public float FontSize, CharSpacing, WordSpacing, HorizontalScaling = 1, Leading, Rise;
        public GraphicsState Clone() => (GraphicsState)MemberwiseClone();
    }

    /// <summary>What the processor needs of a font: code length, Unicode, widths, ascent and descent.</summary>
    internal sealed class FontInfo
    {
        public static readonly FontInfo Fallback = new(null);
        public readonly int CodeLength = 1;
        public readonly float Ascent = 800, Descent = -200;
        private readonly Dictionary<int, string> _toUnicode = new();
        private readonly Dictionary<int, float> _widths = new();
        private readonly float _defaultWidth;
        private readonly PigEncoding? _encoding;
        private readonly Dictionary<int, string> _differences = new();
        private readonly AdobeFontMetrics? _afm;

        private static S.PdfItem? R(S.PdfItem? item) => item is S.Advanced.PdfReference r ? r.Value : item;
        private static float Num(S.PdfItem? item) => R(item) switch { S.PdfInteger i => i.Value, S.PdfReal r => (float)r.Value, S.PdfLongInteger l => l.Value, _ => 0f };

        public FontInfo(S.PdfDictionary? font)
        {
            if (font is null) { _encoding = UglyToad.PdfPig.Fonts.Encodings.StandardEncoding.Instance; _defaultWidth = 500; return; }
            var subtype = font.Elements.GetName("/Subtype");
            var baseFont = font.Elements.GetName("/BaseFont").TrimStart('/');
            var descriptor = R(font.Elements["/FontDescriptor"]) as S.PdfDictionary;
            if (subtype == "/Type0")
            {
                CodeLength = 2;
                if (R(font.Elements["/DescendantFonts"]) is S.PdfArray d && d.Elements.Count > 0 && R(d.Elements[0]) is S.PdfDictionary cid)
                {
                    descriptor = R(cid.Elements["/FontDescriptor"]) as S.PdfDictionary;
                    _defaultWidth = cid.Elements.ContainsKey("/DW") ? Num(cid.Elements["/DW"]) : 1000;
                    if (R(cid.Elements["/W"]) is S.PdfArray w) ReadCidWidths(w);
                }
                else _defaultWidth = 1000;
            }
            else
            {
                if (Standard14.IsFontInStandard14(baseFont)) _afm = Standard14.GetAdobeFontMetrics(baseFont);
                var first = (int)Num(font.Elements["/FirstChar"]);
                if (R(font.Elements["/Widths"]) is S.PdfArray widths)
                    for (var i = 0; i < widths.Elements.Count; i++) _widths[first + i] = Num(widths.Elements[i]);
                _defaultWidth = descriptor is not null ? Num(descriptor.Elements["/MissingWidth"]) : 0;
                var encoding = R(font.Elements["/Encoding"]);
                string? baseEncoding = encoding is S.PdfName en ? en.Value : null;
                if (encoding is S.PdfDictionary ed)
                {
                    baseEncoding = ed.Elements.GetName("/BaseEncoding");
                    if (R(ed.Elements["/Differences"]) is S.PdfArray diffs)
                    {
                        var code = 0;
                        foreach (var e in diffs.Elements)
                        {
                            var item = R(e);
                            if (item is S.PdfInteger n) code = n.Value;
                            else if (item is S.PdfName g) _differences[code++] = g.Value.TrimStart('/');
                        }
                    }
                }
                _encoding = baseEncoding switch
                {
                    "/WinAnsiEncoding" => UglyToad.PdfPig.Fonts.Encodings.WinAnsiEncoding.Instance,
                    "/MacRomanEncoding" => UglyToad.PdfPig.Fonts.Encodings.MacRomanEncoding.Instance,
                    "/StandardEncoding" => UglyToad.PdfPig.Fonts.Encodings.StandardEncoding.Instance,
                    _ => _afm is not null && _afm.EncodingScheme == "FontSpecific" ? null : UglyToad.PdfPig.Fonts.Encodings.StandardEncoding.Instance
                };
            }
            if (descriptor is not null && descriptor.Elements.ContainsKey("/Ascent"))
            {
                Ascent = Num(descriptor.Elements["/Ascent"]);
                Descent = Num(descriptor.Elements["/Descent"]);
            }
            else if (_afm is not null)
            {
                Ascent = (float)_afm.Ascender;
                Descent = (float)_afm.Descender;
            }
            if (R(font.Elements["/ToUnicode"]) is S.PdfDictionary cmap && cmap.Stream is not null) ReadToUnicode(cmap.Stream.UnfilteredValue);
        }

        private void ReadCidWidths(S.PdfArray w)
        {
            var items = w.Elements.Select(R).ToList();
            for (var i = 0; i < items.Count;)
            {
                var first = (int)Num(items[i]);
                if (i + 1 < items.Count && items[i + 1] is S.PdfArray list)
                {
                    for (var k = 0; k < list.Elements.Count; k++) _widths[first + k] = Num(list.Elements[k]);
                    i += 2;
                }
                else if (i + 2 < items.Count)
                {
                    var last = (int)Num(items[i + 1]);
                    var width = Num(items[i + 2]);
                    for (var c = first; c <= last && c - first < 65536; c++) _widths[c] = width;
                    i += 3;
                }
                else break;
            }
        }

        private void ReadToUnicode(byte[] data)
        {
            var tokens = new ContentTokenizer(data);
            var list = new List<PdfObject>();
            while (tokens.Next() is { } t) list.Add(t);
            static int Code(PdfString s) => s.GetValueBytes().Aggregate(0, (a, b) => (a << 8) | b);
            static string Text(PdfString s) => Encoding.BigEndianUnicode.GetString(s.GetValueBytes());
            for (var i = 0; i < list.Count; i++)
            {
                if (list[i] is not PdfLiteral op) continue;
                if (op.ToString() == "beginbfchar")
                {
                    for (i++; i + 1 < list.Count && list[i] is PdfString src && list[i + 1] is PdfString dst; i += 2) _toUnicode[Code(src)] = Text(dst);
                    i--;
                }
                else if (op.ToString() == "beginbfrange")
                {
                    for (i++; i + 2 < list.Count && list[i] is PdfString lo && list[i + 1] is PdfString hi; i += 3)
                    {
                        int from = Code(lo), to = Code(hi);
                        if (list[i + 2] is PdfString dst)
                        {
                            var bytes = dst.GetValueBytes();
                            for (var c = from; c <= to && c - from < 65536; c++)
                            {
                                var b = (byte[])bytes.Clone();
                                var add = c - from;
                                for (var k = b.Length - 1; k >= 0 && add > 0; k--) { var v = b[k] + add; b[k] = (byte)(v & 0xFF); add = v >> 8; }
                                _toUnicode[c] = Encoding.BigEndianUnicode.GetString(b);
                            }
                        }
                        else if (list[i + 2] is PdfArray arr)
                            for (var c = from; c <= to && c - from < arr.Size(); c++) if (arr.Get(c - from) is PdfString s) _toUnicode[c] = Text(s);
                    }
                    i--;
                }
            }
        }

        private string? GlyphName(int code)
        {
            if (_differences.TryGetValue(code, out var name)) return name;
            if (_encoding is not null && _encoding.ContainsCode(code)) return _encoding.GetName(code);
            if (_afm is not null) return _afm.CharacterMetrics.Values.FirstOrDefault(m => m.CharacterCode == code)?.Name;
            return null;
        }

        public string ToUnicode(int code)
        {
            if (_toUnicode.TryGetValue(code, out var text)) return text;
            if (CodeLength == 2) return char.ConvertFromUtf32(code is >= 0xD800 and <= 0xDFFF ? 0xFFFD : code);
            var name = GlyphName(code);
            if (name is not null)
            {
                var unicode = GlyphList.AdobeGlyphList.NameToUnicode(name);
                if (!string.IsNullOrEmpty(unicode)) return unicode;
            }
            return ((char)code).ToString();
        }

        public float Width(int code)
        {
            if (_widths.TryGetValue(code, out var w)) return w;
            if (_afm is not null && GlyphName(code) is { } name && _afm.CharacterMetrics.TryGetValue(name, out var metric)) return (float)metric.Width.X;
            return _defaultWidth;
        }
    }

    /// <summary>A tokenizer for content streams and CMaps: numbers, strings, names, arrays, dictionaries, operators.</summary>
    internal sealed class ContentTokenizer
    {
        private readonly byte[] _data;
        private int _pos;
        public ContentTokenizer(byte[] data) { _data = data; }

        private static bool IsWhite(byte b) => b is 0 or 9 or 10 or 12 or 13 or 32;
        private static bool IsDelimiter(byte b) => b is (byte)'(' or (byte)')' or (byte)'<' or (byte)'>' or (byte)'[' or (byte)']' or (byte)'{' or (byte)'}' or (byte)'/' or (byte)'%';

        private void SkipWhite()
        {
            while (_pos < _data.Length)
            {
                if (IsWhite(_data[_pos])) _pos++;
                else if (_data[_pos] == '%') { while (_pos < _data.Length && _data[_pos] != '\n' && _data[_pos] != '\r') _pos++; }
                else break;
            }
        }

        /// <summary>The next object or operator (PdfLiteral); null at the end. A closing bracket comes as a PdfLiteral.</summary>
        public PdfObject? Next()
        {
            SkipWhite();
            if (_pos >= _data.Length) return null;
            var b = _data[_pos];
            switch ((char)b)
            {
                case '(': return LiteralString();
                case '<':
                    if (_pos + 1 < _data.Length && _data[_pos + 1] == '<') { _pos += 2; return Dictionary(); }
                    return HexString();
                case '>':
                    _pos += _pos + 1 < _data.Length && _data[_pos + 1] == '>' ? 2 : 1;
                    return new PdfLiteral(">>");
                case '[':
                    _pos++;
                    var array = new PdfArray();
                    while (Next() is { } item && !(item is PdfLiteral l && l.ToString() == "]")) array.Add(item);
                    return array;
                case ']': _pos++; return new PdfLiteral("]");
                case '{': _pos++; return new PdfLiteral("{");
                case '}': _pos++; return new PdfLiteral("}");
                case '/': return Name();
            }
            var start = _pos;
            while (_pos < _data.Length && !IsWhite(_data[_pos]) && !IsDelimiter(_data[_pos])) _pos++;
            if (_pos == start) { _pos++; return new PdfLiteral(((char)b).ToString()); }
            var word = Encoding.Latin1.GetString(_data, start, _pos - start);
            if (word == "true") return new PdfBooleanValue(true);
            if (word == "false") return new PdfBooleanValue(false);
            if (word == "null") return PdfNullValue.Instance;
            if ((char.IsDigit(word[0]) || word[0] is '+' or '-' or '.') && double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                return new PdfNumber(number);
            return new PdfLiteral(word);
        }

        private PdfDictionary Dictionary()
        {
            var entries = new List<KeyValuePair<PdfName, PdfObject>>();
            while (true)
            {
                var key = Next();
                if (key is null || key is PdfLiteral { } l && l.ToString() == ">>") break;
                var value = Next();
                if (value is null) break;
                if (key is PdfName name) entries.Add(new(name, value));
            }
            return new PdfDictionaryOwn(entries);
        }

        private PdfName Name()
        {
            _pos++;
            var bytes = new List<byte>();
            while (_pos < _data.Length && !IsWhite(_data[_pos]) && !IsDelimiter(_data[_pos]))
            {
                if (_data[_pos] == '#' && _pos + 2 < _data.Length && byte.TryParse(Encoding.ASCII.GetString(_data, _pos + 1, 2), NumberStyles.HexNumber, null, out var hex))
                {
                    bytes.Add(hex); _pos += 3;
                }
                else bytes.Add(_data[_pos++]);
            }
            return PdfName.Of(Encoding.Latin1.GetString(bytes.ToArray()));
        }

        private PdfString HexString()
        {
            _pos++;
            var digits = new StringBuilder();
            while (_pos < _data.Length && _data[_pos] != '>')
            {
                var c = (char)_data[_pos++];
                if (Uri.IsHexDigit(c)) digits.Append(c);
            }
            _pos++;
            if (digits.Length % 2 == 1) digits.Append('0');
            return new PdfString(Convert.FromHexString(digits.ToString()), true);
        }

        private PdfString LiteralString()
        {
            _pos++;
            var bytes = new List<byte>();
            var depth = 1;
            while (_pos < _data.Length)
            {
                var b = _data[_pos++];
                if (b == '(') { depth++; bytes.Add(b); }
                else if (b == ')') { if (--depth == 0) break; bytes.Add(b); }
                else if (b == '\\' && _pos < _data.Length)
                {
                    var e = _data[_pos++];
                    switch ((char)e)
                    {
                        case 'n': bytes.Add(10); break;
                        case 'r': bytes.Add(13); break;
                        case 't': bytes.Add(9); break;
                        case 'b': bytes.Add(8); break;
                        case 'f': bytes.Add(12); break;
                        case '\r': if (_pos < _data.Length && _data[_pos] == '\n') _pos++; break;
                        case '\n': break;
                        default:
                            if (e >= '0' && e <= '7')
                            {
                                var value = e - '0';
                                for (var k = 0; k < 2 && _pos < _data.Length && _data[_pos] >= '0' && _data[_pos] <= '7'; k++) value = value * 8 + (_data[_pos++] - '0');
                                bytes.Add((byte)value);
                            }
                            else bytes.Add(e);
                            break;
                    }
                }
                else bytes.Add(b);
            }
            return new PdfString(bytes.ToArray(), false);
        }

        /// <summary>After BI: the image dictionary up to ID, then the data up to EI, as one stream.</summary>
        public PdfStream ReadInlineImage()
        {
            var entries = new List<KeyValuePair<PdfName, PdfObject>>();
            while (true)
            {
                var key = Next();
                if (key is null || key is PdfLiteral l && l.ToString() == "ID") break;
                var value = Next();
                if (value is null) break;
                if (key is PdfName name) entries.Add(new(name, value));
            }
            if (_pos < _data.Length && IsWhite(_data[_pos])) _pos++;
            var start = _pos;
            var end = _data.Length;
            for (var i = start; i + 1 < _data.Length; i++)
            {
                if (_data[i] == 'E' && _data[i + 1] == 'I' && (i == start || IsWhite(_data[i - 1])) && (i + 2 >= _data.Length || IsWhite(_data[i + 2])))
                {
                    end = i;
                    break;
                }
            }
            var dataEnd = end;
            if (dataEnd > start && IsWhite(_data[dataEnd - 1])) dataEnd--;
            var bytes = _data.AsSpan(start, dataEnd - start).ToArray();
            _pos = Math.Min(_data.Length, end + 2);
            return new PdfStream(bytes, entries);
        }
    }

    /// <summary>A free-standing dictionary made by the tokenizer.</summary>
    internal sealed class PdfDictionaryOwn : PdfDictionary
    {
        public PdfDictionaryOwn(IEnumerable<KeyValuePair<PdfName, PdfObject>> entries) : base(null, null) { Own.AddRange(entries); }
    }

    /// <summary>
    /// The rule that joins text runs, shared by the event-built text and the PdfPig-read text: a newline where the
    /// next run leaves the baseline (or turns), a space where a gap of more than 0.15 of the font size separates two
    /// runs on one line. Directions follow the baselines, so turned text and turned pages read alike.
    /// </summary>
    internal static class TextJoin
    {
        internal sealed record Run(string Text, float X0, float Y0, float X1, float Y1, float Size)
        {
            public (float X, float Y)? Direction
            {
                get
                {
                    float dx = X1 - X0, dy = Y1 - Y0, length = MathF.Sqrt(dx * dx + dy * dy);
                    return length > 1e-3f ? (dx / length, dy / length) : null;
                }
            }
        }

        private static float Tolerance(Run a, Run b) => Math.Max(1f, 0.3f * Math.Min(a.Size, b.Size));

        public static string Separator(Run? last, Run run, StringBuilder text)
        {
            if (last is null || text.Length == 0) return "";
            var d = last.Direction ?? run.Direction ?? (1f, 0f);
            if (run.Direction is { } r && d.X * r.X + d.Y * r.Y < 0.9f) return "\n";
            float px = run.X0 - last.X1, py = run.Y0 - last.Y1;
            if (Math.Abs(d.X * py - d.Y * px) > Tolerance(last, run)) return "\n";
            var gap = d.X * px + d.Y * py;
            if (gap > 0.15f * Math.Max(run.Size, 1f) && text[^1] != ' ' && !run.Text.StartsWith(' ')) return " ";
            return "";
        }

        public static string ContentOrder(IEnumerable<Run> runs)
        {
            var text = new StringBuilder();
            Run? last = null;
            foreach (var run in runs)
            {
                text.Append(Separator(last, run, text)).Append(run.Text);
                last = run;
            }
            return text.ToString();
        }

        public static string ReadingOrder(IEnumerable<Run> runs)
        {
            var lines = new List<(float X, float Y, float Perp, List<(float Para, Run Run)> Runs)>();
            var previous = (1f, 0f);
            foreach (var run in runs.Where(r => r.Text.Length > 0))
            {
                var d = run.Direction ?? previous;
                previous = d;
                var perp = d.Item1 * run.Y0 - d.Item2 * run.X0;
                var para = d.Item1 * run.X0 + d.Item2 * run.Y0;
                var index = lines.FindIndex(l => l.X * d.Item1 + l.Y * d.Item2 > 0.9f && Math.Abs(l.Perp - perp) <= Math.Max(1f, 0.3f * run.Size));
                if (index < 0) lines.Add((d.Item1, d.Item2, perp, [(para, run)]));
                else lines[index].Runs.Add((para, run));
            }
            return string.Join("\n", lines.OrderByDescending(l => l.Perp).Select(l => ContentOrder(l.Runs.OrderBy(r => r.Para).Select(r => r.Run))));
        }
    }
}

/*
 * Cuts every match of a regex out of a PDF's page text and saves the result over the source file.
 * Remove reads each page through a RecordingProcessor, which keeps the page's top-level operators,
 * and a LocatingTextStrategy, which ties each character of the extracted text to a bounding box
 * and, where it can, a glyph. Ranges turns the matches into character spans, and MarkRemoved flags
 * the glyphs inside them. Flagged glyphs shown directly by the page stream are dropped by
 * rewriting that stream, while text drawn from nested content is passed to PdfCleaner as
 * rectangles. Content streams no page uses any more are freed, and the output is read again to
 * confirm no match remains before it replaces the source.
 */
namespace CYBEVO.Plugins.Triggers;

using System.Text;
using System.Text.RegularExpressions;
using iText.IO.Source;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas.Parser;
using iText.Kernel.Pdf.Canvas.Parser.Data;
using iText.Kernel.Pdf.Canvas.Parser.Listener;
using iText.PdfCleanup;

/// <summary>
/// Removes blocks of text from a PDF's text layer.
/// </summary>
public static class PdfScriptRemover
{
    /// <summary>
    /// The blocks of <paramref name="text"/> to be removed, as positions. A match separated from the next by nothing
    /// but the characters in <paramref name="separators"/> is taken along with the ones in between.
    /// </summary>
    public static List<(int Index, int Length)> Ranges(string text, Regex blockPattern, string separators)
    {
        // Matches come in ascending order and do not overlap, so the spans are ascending too.
        // Example with separators ";" on "A; B" and a pattern matching A and B: (0,1), then the
        // gap (1,2) because it holds a ';' and otherwise only whitespace, then (3,1). A gap of
        // only spaces would be kept.
        List<(int Index, int Length)> ranges = [];
        // End of the previous match, or -1 before the first, so gaps are only taken between two
        // matches, never before the first match or after the last.
        int separatedFrom = -1;
        foreach (Match match in blockPattern.Matches(text))
        {
            // Adjacent matches have an empty gap and are skipped by the Index test.
            if (separatedFrom >= 0 && separators.Length > 0 && match.Index > separatedFrom)
            {
                string between = text[separatedFrom..match.Index];
                if (between.Any(separators.Contains) && between.All(c => char.IsWhiteSpace(c) || separators.Contains(c)))
                    ranges.Add((separatedFrom, between.Length));
            }
            ranges.Add((match.Index, match.Length));
            separatedFrom = match.Index + match.Length;
        }
        return ranges;
    }

    /// <summary>
    /// <paramref name="text"/> with the characters of <see cref="Ranges"/> taken out.
    /// </summary>
    public static string RemoveFromText(string text, Regex blockPattern, string separators)
    {
        StringBuilder kept = new(text);
        // Spans are removed from last to first, so each removal leaves the indices of the earlier
        // spans valid.
        foreach ((int index, int length) in Enumerable.Reverse(Ranges(text, blockPattern, separators)))
            kept.Remove(index, length);
        return kept.ToString();
    }

    /// <summary>
    /// The specified text blocks cut out of the content streams in their document structure.
    /// The rest of the page is written back as its own objects, and the objects nothing uses are freed.
    /// Returns how many blocks were found and removed.
    /// </summary>
    public static int Remove(string path, Regex blockPattern, string separators = "")
    {
        // The source is read into memory, so the reader holds no handle on the file that File.Move
        // later overwrites.
        byte[] original = File.ReadAllBytes(path);
        string temporary = path + ".clean.tmp";
        int matches = 0;
        try
        {
            // Output goes to the temporary file. It replaces the source only after the check below
            // passes, and otherwise the finally block deletes it.
            using (PdfDocument pdf = new(new PdfReader(new MemoryStream(original)), new PdfWriter(temporary)))
            {
                pdf.SetFlushUnusedObjects(false);
                // Content stream references taken before any change, compared afterwards to find
                // the streams that nothing uses any more.
                HashSet<PdfIndirectReference> contentObjects = ContentRefs(pdf);

                List<PdfCleanUpLocation> boxes = [];
                for (int page = 1; page <= pdf.GetNumberOfPages(); page++)
                {
                    // A fresh strategy and processor are made for each page because both hold one
                    // page's state. The processor's constructor links itself into the strategy,
                    // which needs it to record runs.
                    LocatingTextStrategy strategy = new();
                    RecordingProcessor processor = new(strategy);

                    processor.ProcessPageContent(pdf.GetPage(page));

                    string text = strategy.GetResultantText();
                    // Counted on this page's text alone, so a match spanning two pages is not
                    // counted.
                    matches += blockPattern.Matches(text).Count;

                    // MarkRemoved flags recorded glyphs in place and returns rectangles only for
                    // text the processor did not record.
                    foreach ((int index, int length) in Ranges(text, blockPattern, separators))
                        foreach (Rectangle box in strategy.MarkRemoved(index, length))
                            boxes.Add(new PdfCleanUpLocation(page, box));

                    // Only pages with flagged glyphs get a new stream. It replaces the whole
                    // Contents entry, so an array of streams becomes one stream.
                    if (processor.HasRemovals)
                    {
                        PdfStream content = new(processor.Rewrite());
                        content.MakeIndirect(pdf);
                        pdf.GetPage(page).Put(PdfName.Contents, content);
                    }
                }
                if (matches == 0)
                {
                    // With no match on any single page, the joined text of all pages is checked,
                    // and a match there spans the boundary between pages.
                    if (blockPattern.IsMatch(ReadText(pdf)))
                        throw new InvalidDataException("the script block runs over a page break and cannot be cut out.");
                }
                else
                {
                    // Rectangles for unrecorded text are cleaned after every page's stream has
                    // been rewritten.
                    if (boxes.Count > 0)
                        PdfCleaner.CleanUp(pdf, boxes);
                    // The new streams are counted as used because ContentRefs also takes the
                    // indirect reference of a direct stream. An old stream still used by another
                    // page is kept, and only references no page points to are freed.
                    HashSet<PdfIndirectReference> remaining = ContentRefs(pdf);
                    foreach (PdfIndirectReference reference in contentObjects.Except(remaining))
                        reference.SetFree();
                }
            }

            // With nothing removed, the finally block discards the temporary file and the source
            // is left as it was.
            if (matches == 0)
                return 0;

            // The removed text must not be readable anywhere in the saved file
            using (PdfDocument pdf = new(new PdfReader(temporary)))
            {
                if (blockPattern.IsMatch(ReadText(pdf)))
                    throw new InvalidDataException("the script block is still readable after removal.");
            }

            // After the move the temporary file no longer exists, so the finally block has nothing
            // to delete.
            File.Move(temporary, path, true);
            return matches;
        }
        finally
        {
            // Failures while deleting are swallowed, so they cannot replace the result or the
            // exception of the try block.
            try { if (File.Exists(temporary)) File.Delete(temporary); } catch { }
        }
    }

    private static string ReadText(PdfDocument pdf)
    {
        // Blank pages are skipped and each other page is followed by a line break, so a pattern
        // can match across that break.
        StringBuilder builder = new();
        for (int page = 1; page <= pdf.GetNumberOfPages(); page++)
        {
            string pageText = PdfTextExtractor.GetTextFromPage(pdf.GetPage(page), new SimpleTextExtractionStrategy());
            if (!string.IsNullOrWhiteSpace(pageText))
                builder.AppendLine(pageText);
        }
        return builder.ToString();
    }

    private static HashSet<PdfIndirectReference> ContentRefs(PdfDocument pdf)
    {
        // Contents is read without resolving references. It may be a reference, an array whose
        // reference entries are collected, or a direct object with an indirect reference, like the
        // streams Remove puts after MakeIndirect.
        HashSet<PdfIndirectReference> refs = [];
        for (int page = 1; page <= pdf.GetNumberOfPages(); page++)
        {
            PdfObject? contents = pdf.GetPage(page).GetPdfObject().Get(PdfName.Contents, false);
            if (contents is PdfIndirectReference reference)
            {
                refs.Add(reference);
            }
            else if (contents is PdfArray array)
            {
                for (int index = 0; index < array.Size(); index++)
                    if (array.Get(index, false) is PdfIndirectReference inner)
                        refs.Add(inner);
            }
            else if (contents?.GetIndirectReference() is PdfIndirectReference container)
            {
                refs.Add(container);
            }
        }
        return refs;
    }

    /// <summary>
    /// One string shown by a text operator, split into its glyphs' bytes with each glyph's width,
    /// plus the flags MarkRemoved sets. Widths and Remove are indexed like Glyphs, and Scale is
    /// font size times horizontal scaling in percent divided by 100.
    /// </summary>
    private sealed class Shown
    {
        public required PdfString Source;
        public required PdfString[] Glyphs;
        public required float[] Widths;
        public required float Scale;
        public bool[] Remove = [];

        /// <summary>
        /// Runs of kept glyphs become strings, and each run of removed glyphs becomes one number,
        /// -width·1000/Scale, which TJ turns into a forward move of width. Example: removed widths
        /// 3 and 3 with Scale 12 give -500, a move of 500/1000·12 = 6, so the glyphs after them
        /// stay in place. With Scale 0 nothing is removed, avoiding a division by zero.
        /// </summary>
        public IEnumerable<PdfObject> Elements()
        {
            List<byte> kept = [];
            float shift = 0;
            for (int index = 0; index < Glyphs.Length; index++)
            {
                if (Remove[index] && Scale != 0)
                {
                    if (kept.Count > 0)
                    {
                        yield return Bytes(kept);
                        kept.Clear();
                    }
                    shift -= Widths[index] * 1000 / Scale;
                }
                else
                {
                    if (shift != 0)
                    {
                        yield return new PdfNumber(shift);
                        shift = 0;
                    }
                    kept.AddRange(Glyphs[index].GetValueBytes());
                }
            }
            if (kept.Count > 0)
                yield return Bytes(kept);
            // A trailing shift leaves the text position after the array where the full string
            // would have left it.
            if (shift != 0)
                yield return new PdfNumber(shift);
        }

        private PdfString Bytes(List<byte> bytes)
        {
            PdfString result = new(bytes.ToArray());
            // Keeps the source string's hex or literal notation.
            result.SetHexWriting(Source.IsHexWriting());
            return result;
        }
    }

    /// <summary>
    /// A top-level content operator with its operands, the operator itself being the last element,
    /// which Name reads. Texts collects the runs shown while it ran.
    /// </summary>
    private sealed class Op
    {
        public required List<PdfObject> Operands;
        public string Name => Operands[^1].ToString() ?? "";
        public readonly List<Shown> Texts = [];
    }

    private sealed class RecordingProcessor : PdfCanvasProcessor
    {
        /// <summary>
        /// Nesting depth of InvokeOperator calls, so operators run inside another one are neither
        /// kept in _ops nor recorded as runs.
        /// </summary>
        private int _depth;
        private readonly List<Op> _ops = [];

        public RecordingProcessor(LocatingTextStrategy strategy) : base(strategy)
        {
            strategy.Processor = this;
        }

        public bool HasRemovals =>
            _ops.Any(o => o.Texts.Any(t => t.Remove.Any(r => r)));

        protected override void InvokeOperator(PdfLiteral @operator, IList<PdfObject> operands)
        {
            if (_depth == 0)
                _ops.Add(new Op { Operands = new List<PdfObject>(operands) });
            _depth++;
            try { base.InvokeOperator(@operator, operands); }
            finally { _depth--; }
        }

        public Shown? Record(TextRenderInfo info)
        {
            // Only text shown directly by the top-level operator now running (depth 1) is recorded
            // into it. Nested text gets null and is later cleaned by rectangle.
            if (_depth != 1 || _ops.Count == 0)
                return null;
            IList<TextRenderInfo> glyphs = info.GetCharacterRenderInfos();
            Shown shown = new()
            {
                Source = info.GetPdfString(),
                Glyphs = glyphs.Select(g => g.GetPdfString()).ToArray(),
                Widths = glyphs.Select(g => g.GetUnscaledWidth()).ToArray(),
                Scale = info.GetFontSize() * info.GetHorizontalScaling() / 100,
            };
            // All false until MarkRemoved sets flags.
            shown.Remove = new bool[shown.Glyphs.Length];
            _ops[^1].Texts.Add(shown);
            return shown;
        }

        /// <summary>
        /// Writes every recorded operator again, in order. Operators with flagged glyphs go through
        /// WriteText, and when it returns false they are written unchanged.
        /// </summary>
        public byte[] Rewrite()
        {
            MemoryStream stream = new();
            PdfOutputStream os = new(stream);
            foreach (Op op in _ops)
            {
                if (op.Texts.Any(t => t.Remove.Any(r => r)) && WriteText(os, op))
                    continue;
                Write(os, op.Operands);
            }
            os.Flush();
            return stream.ToArray();
        }

        /// <summary>
        /// Writes an equivalent TJ: ' gets T* first, and " first sets word spacing (Tw) and
        /// character spacing (Tc) from its first two operands. Returns false, having written
        /// nothing, for other operators or when the runs do not line up with the strings.
        /// </summary>
        private static bool WriteText(PdfOutputStream os, Op op)
        {
            PdfArray result = [];
            List<PdfObject> operands = op.Operands;
            switch (op.Name)
            {
                case "Tj" when op.Texts.Count == 1:
                    break;
                case "'" when op.Texts.Count == 1:
                    Write(os, [new PdfLiteral("T*")]);
                    break;
                case "\"" when op.Texts.Count == 1 && operands.Count == 4:
                    Write(os, [operands[0], new PdfLiteral("Tw")]);
                    Write(os, [operands[1], new PdfLiteral("Tc")]);
                    Write(os, [new PdfLiteral("T*")]);
                    break;
                case "TJ" when operands[0] is PdfArray shownArray:
                    {
                        int strings = 0;
                        for (int k = 0; k < shownArray.Size(); k++)
                            if (shownArray.Get(k) is PdfString) strings++;
                        // Runs are paired with strings by order, so each string must have produced
                        // exactly one run.
                        if (strings != op.Texts.Count)
                            return false;
                        int next = 0;
                        for (int k = 0; k < shownArray.Size(); k++)
                        {
                            if (shownArray.Get(k) is PdfString)
                            {
                                foreach (PdfObject element in op.Texts[next++].Elements())
                                    result.Add(element);
                            }
                            else
                            {
                                // Numbers in the array are kept as they were.
                                result.Add(shownArray.Get(k));
                            }
                        }
                        Write(os, [result, new PdfLiteral("TJ")]);
                        return true;
                    }
                default:
                    return false;
            }
            // Tj, ' and " show one string, whose elements make up the new array.
            foreach (PdfObject element in op.Texts[0].Elements())
                result.Add(element);
            Write(os, [result, new PdfLiteral("TJ")]);
            return true;
        }

        private static void Write(PdfOutputStream os, IList<PdfObject> operands)
        {
            // Inline images keep their data with the operator
            if (operands.Count == 2 && operands[0] is PdfStream image && operands[1].ToString() == "EI")
            {
                // The dictionary is written entry by entry, followed by the still-encoded bytes
                // between ID and EI, as inline image syntax requires.
                os.WriteBytes(Encoding.ASCII.GetBytes("BI\n"));
                foreach (KeyValuePair<PdfName, PdfObject> entry in image.EntrySet())
                {
                    os.Write(entry.Key);
                    os.WriteSpace();
                    os.Write(entry.Value);
                    os.WriteNewLine();
                }
                os.WriteBytes(Encoding.ASCII.GetBytes("ID\n"));
                os.WriteBytes(image.GetBytes(false));
                os.WriteBytes(Encoding.ASCII.GetBytes("\nEI\n"));
                return;
            }
            // Other operators are written as operands separated by spaces, the operator last, one
            // operator per line.
            for (int index = 0; index < operands.Count; index++)
            {
                if (index > 0) os.WriteSpace();
                os.Write(operands[index]);
            }
            os.WriteNewLine();
        }
    }

    /// <summary>
    /// Extends the plain extraction so that each character span of the page text is tied to a
    /// bounding box and, where the processor recorded it, to a glyph of a Shown run.
    /// </summary>
    private sealed class LocatingTextStrategy : SimpleTextExtractionStrategy
    {
        public RecordingProcessor? Processor;
        /// <summary>
        /// Start and Stop are offsets into GetResultantText(), with Stop exclusive. Glyph is the
        /// index in Runs, or -1 when the entry covers a whole chunk.
        /// </summary>
        private readonly List<(int Start, int Stop, Rectangle Box, Shown? Runs, int Glyph)> _chars = [];

        public override void EventOccurred(IEventData data, EventType type)
        {
            base.EventOccurred(data, type);
            if (type != EventType.RENDER_TEXT || data is not TextRenderInfo info)
                return;

            string text = info.GetText();
            // The base call has just appended this chunk's text, so it ends the resultant text,
            // and any separator the base inserted comes before it.
            int start = GetResultantText().Length - text.Length;
            Shown? runs = Processor?.Record(info);

            IList<TextRenderInfo> glyphs = info.GetCharacterRenderInfos();
            // With one glyph per character, each character maps to its own glyph. Otherwise the
            // chunk becomes one entry, and touching any part of it removes its whole run.
            if (glyphs.Count == text.Length)
            {
                for (int index = 0; index < glyphs.Count; index++)
                    _chars.Add((start + index, start + index + 1, Box(glyphs[index]), runs, index));
            }
            else
            {
                _chars.Add((start, start + text.Length, Box(info), runs, -1));
            }
        }

        public IEnumerable<Rectangle> MarkRemoved(int index, int length)
        {
            int stop = index + length;
            List<Rectangle> partial = [];
            // Every entry overlapping [index, stop) is taken, so a chunk entry partly inside the
            // span is removed whole.
            foreach (var glyph in _chars.Where(c => c.Start < stop && c.Stop > index))
            {
                // Unrecorded text can only be cleaned by area. Recorded text is flagged, and a
                // whole-chunk entry flags all glyphs of its run.
                if (glyph.Runs == null)
                    partial.Add(glyph.Box);
                else if (glyph.Glyph < 0)
                    Array.Fill(glyph.Runs.Remove, true);
                else if (glyph.Glyph < glyph.Runs.Remove.Length)
                    glyph.Runs.Remove[glyph.Glyph] = true;
            }
            // Boxes arrive in text order, which Regions relies on to merge neighbours into lines.
            return Regions(partial);
        }

        private static List<Rectangle> Regions(List<Rectangle> boxes)
        {
            // Consecutive boxes are grouped while each lies on the same line as the one before it,
            // and each group becomes one shrunk rectangle.
            List<Rectangle> regions = [];
            List<Rectangle> line = [];
            foreach (Rectangle box in boxes)
            {
                if (line.Count > 0 && !SameLine(line[^1], box))
                {
                    regions.Add(Shrunk(line));
                    line = [];
                }
                line.Add(box);
            }
            if (line.Count > 0)
                regions.Add(Shrunk(line));
            return regions;
        }

        private static bool SameLine(Rectangle previous, Rectangle next)
        {
            float height = Math.Max(previous.GetHeight(), 0.1f);
            float previousMiddle = (previous.GetBottom() + previous.GetTop()) / 2;
            float nextMiddle = (next.GetBottom() + next.GetTop()) / 2;
            float spacing = next.GetLeft() - previous.GetRight();
            // Example: a previous box of height 10 with its middle at 100, and a next box with its
            // middle at 103 whose left edge is 7 past the previous right edge, are on one line (3
            // < 5 and -10 < 7 < 10). The 0.1 floor keeps a flat box from giving zero tolerance.
            return Math.Abs(previousMiddle - nextMiddle) < height / 2 && spacing > -height && spacing < height;
        }

        private static Rectangle Shrunk(List<Rectangle> boxes)
        {
            // Example: four boxes spanning 40 by 10 give dx = min(40/4·0.2, 40/4) = 2 and dy = 2,
            // so the region is inset by 2 on every side to 36 by 6.
            float left = boxes.Min(b => b.GetLeft());
            float right = boxes.Max(b => b.GetRight());
            float bottom = boxes.Min(b => b.GetBottom());
            float top = boxes.Max(b => b.GetTop());
            // A fifth of an average glyph's width, at most a quarter of the whole, and a fifth of the height;
            // small regions keep a minimal size
            float dx = Math.Min((right - left) / boxes.Count * 0.2f, (right - left) / 4);
            float dy = (top - bottom) * 0.2f;
            return new Rectangle(left + dx, bottom + dy,
                Math.Max(right - left - 2 * dx, 0.1f), Math.Max(top - bottom - 2 * dy, 0.1f));
        }

        // The bounds of the ascent and descent lines
        private static Rectangle Box(TextRenderInfo info)
        {
            LineSegment ascent = info.GetAscentLine();
            LineSegment descent = info.GetDescentLine();
            // All four end points are used, so the bounds also hold for rotated or skewed text.
            Vector[] points = [ascent.GetStartPoint(), ascent.GetEndPoint(), descent.GetStartPoint(), descent.GetEndPoint()];
            float left = points.Min(p => p.Get(0));
            float right = points.Max(p => p.Get(0));
            float bottom = points.Min(p => p.Get(1));
            float top = points.Max(p => p.Get(1));
            return new Rectangle(left, bottom, right - left, top - bottom);
        }
    }
}

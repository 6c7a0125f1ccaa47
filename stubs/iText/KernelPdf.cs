// STAND-IN: a replacement for the part of iText 7 (not served; AGPL/commercial) that the program calls, in the
// iText namespaces the callers import. It holds only the types and members that FileTrigger.cs,
// PdfEditorAction.cs and PdfScriptRemover.cs call; the work is done by PDFsharp 6.2.4 (opening,
// saving, pages, forms, stamping, overlay, content streams) and PdfPig 0.1.16 (text). Helpers no caller names are
// internal and live in namespace iText.StandIn. This file: iText.Kernel.Pdf (document model and PDF objects),
// iText.IO.Source, iText.Kernel.Exceptions, iText.Kernel.Geom.
// The classes are partial so that the PDF/A members that XRechnungAction.cs calls can live in their own file; PdfDocument calls the
// partial method BeforeSave() at Close() before it writes the file. PdfName has no public constructor here.
using System.Runtime.CompilerServices;
using System.Text;
using iText.StandIn;
using S = PdfSharp.Pdf;

namespace iText.Kernel.Exceptions
{
    public class PdfException : Exception
    {
        internal PdfException(string message) : base(message) { }
        internal PdfException(string message, Exception inner) : base(message, inner) { }
    }

    public class BadPasswordException : PdfException
    {
        internal BadPasswordException(string message) : base(message) { }
        internal BadPasswordException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace iText.Kernel.Geom
{
    public class Rectangle
    {
        private readonly float _x, _y, _width, _height;
        public Rectangle(float x, float y, float width, float height) { _x = x; _y = y; _width = width; _height = height; }
        public float GetX() => _x;
        public float GetY() => _y;
        public float GetWidth() => _width;
        public float GetHeight() => _height;
        public float GetLeft() => _x;
        public float GetRight() => _x + _width;
        public float GetBottom() => _y;
        public float GetTop() => _y + _height;
        public override string ToString() => $"Rectangle({_x} {_y} {_width} {_height})";
    }

    public class Vector
    {
        private readonly float[] _values;
        internal Vector(float x, float y, float z) { _values = [x, y, z]; }
        public float Get(int index) => _values[index];
    }

    public class LineSegment
    {
        private readonly Vector _start, _end;
        internal LineSegment(Vector startPoint, Vector endPoint) { _start = startPoint; _end = endPoint; }
        public Vector GetStartPoint() => _start;
        public Vector GetEndPoint() => _end;
    }
}

namespace iText.IO.Source
{
    /// <summary>Writes bytes to the stream it wraps; the PDF-syntax part is in PdfOutputStream.</summary>
    public class HighPrecisionOutputStream<T> where T : HighPrecisionOutputStream<T>
    {
        private readonly Stream Output;
        protected HighPrecisionOutputStream(Stream output) { Output = output; }
        public T WriteBytes(byte[] bytes) { Output.Write(bytes, 0, bytes.Length); return (T)this; }
        public T WriteSpace() { Output.WriteByte((byte)' '); return (T)this; }
        public T WriteNewLine() { Output.WriteByte((byte)'\n'); return (T)this; }
        public void Flush() => Output.Flush();
    }
}

namespace iText.Kernel.Pdf
{
    public abstract partial class PdfObject
    {
        internal PdfIndirectReference? Indirect;
        public PdfIndirectReference? GetIndirectReference() => Indirect;
    }

    /// <summary>A reference to an object of a document; equal when it names the same object.</summary>
    public partial class PdfIndirectReference : PdfObject
    {
        internal readonly S.Advanced.PdfReference Ref;
        internal readonly PdfDocument? Owner;
        internal PdfIndirectReference(S.Advanced.PdfReference reference, PdfDocument? owner) { Ref = reference; Owner = owner; Indirect = this; }

        /// <summary>The object is left out of the saved file.</summary>
        public void SetFree()
        {
            if (Owner is null) return;
            Owner.Touch();
            if (Ref.Value is S.PdfObject value) Owner.Sharp.Internals.RemoveObject(value);
        }

        internal PdfObject? GetRefersTo() => Ref.Value is null ? null : PdfConvert.FromSharp(Ref.Value, Owner, true);
        public override bool Equals(object? obj) => obj is PdfIndirectReference other && ReferenceEquals(other.Ref, Ref);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(Ref);
        public override string ToString() => $"{Ref.ObjectNumber} {Ref.GenerationNumber} R";
    }

    public partial class PdfName : PdfObject
    {
        private readonly string _value;
        private PdfName(string value, int _) { _value = value; }
        internal static PdfName Of(string value) => new(value.TrimStart('/'), 0);
        public string GetValue() => _value;
        public static readonly PdfName Contents = Of("Contents");
        public static readonly PdfName Ch = Of("Ch");
        public static readonly PdfName Tx = Of("Tx");
        public override bool Equals(object? obj) => obj is PdfName other && other._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
        public override string ToString() => "/" + _value;
    }

    public partial class PdfString : PdfObject
    {
        private readonly byte[] _bytes;
        private bool _hex;
        private readonly string? _text;
        public PdfString(byte[] content) { _bytes = content; }
        internal PdfString(byte[] content, bool hex, string? text = null) { _bytes = content; _hex = hex; _text = text; }
        public byte[] GetValueBytes() => _bytes;
        /// <summary>The text: UTF-16BE with a byte-order mark, UTF-8 with one, else PDFDocEncoding (read as Latin-1).</summary>
        public string ToUnicodeString()
        {
            if (_text is not null) return _text;
            if (_bytes.Length >= 2 && _bytes[0] == 0xFE && _bytes[1] == 0xFF) return Encoding.BigEndianUnicode.GetString(_bytes, 2, _bytes.Length - 2);
            if (_bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF) return Encoding.UTF8.GetString(_bytes, 3, _bytes.Length - 3);
            // Plain Latin-1 is used here. It gives other characters than the PDFDocEncoding table
            // iText uses for some bytes, such as those from 0x80 to 0x9F.
            return Encoding.Latin1.GetString(_bytes);
        }
        public PdfString SetHexWriting(bool hexWriting) { _hex = hexWriting; return this; }
        public bool IsHexWriting() => _hex;
        public override string ToString() => ToUnicodeString();
    }

    public partial class PdfNumber : PdfObject
    {
        private readonly double _value;
        public PdfNumber(double value) { _value = value; }
        internal double Value => _value;
        public override string ToString() => PdfSyntax.Number(_value);
    }

    /// <summary>Raw PDF text, such as an operator name; ToString() is that text.</summary>
    public partial class PdfLiteral : PdfObject
    {
        private readonly string _content;
        public PdfLiteral(string content) { _content = content; }
        public override string ToString() => _content;
    }

    public partial class PdfArray : PdfObject, IEnumerable<PdfObject>
    {
        internal readonly List<PdfObject> Items = [];
        internal readonly PdfDocument? Owner;
        public PdfArray() { }
        internal PdfArray(IEnumerable<PdfObject> items, PdfDocument? owner) { Items.AddRange(items); Owner = owner; }
        public void Add(PdfObject obj) => Items.Add(obj);
        public int Size() => Items.Count;
        public PdfObject Get(int index) => Get(index, true);
        public PdfObject Get(int index, bool asDirect)
        {
            var item = Items[index];
            return asDirect && item is PdfIndirectReference r ? r.GetRefersTo() ?? item : item;
        }
        public PdfString? GetAsString(int index) => Get(index) as PdfString;
        /// <summary>[llx lly urx ury] as a rectangle, corners in any order.</summary>
        public Geom.Rectangle ToRectangle()
        {
            float V(int i) => Get(i) is PdfNumber n ? (float)n.Value : 0f;
            float x1 = V(0), y1 = V(1), x2 = V(2), y2 = V(3);
            return new Geom.Rectangle(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
        }
        public IEnumerator<PdfObject> GetEnumerator() => Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// A dictionary: either one of a PDFsharp document (Sharp) or a free-standing one (Own entries, as the content
    /// parser makes them).
    /// </summary>
    public partial class PdfDictionary : PdfObject
    {
        internal S.PdfDictionary? Sharp;
        internal PdfDocument? Owner;
        internal readonly List<KeyValuePair<PdfName, PdfObject>> Own = [];

        internal PdfDictionary(S.PdfDictionary? sharp, PdfDocument? owner)
        {
            Sharp = sharp; Owner = owner;
            if (sharp?.Reference is { } r) Indirect = new PdfIndirectReference(r, owner);
        }

        /// <summary>The value under <paramref name="key"/>; with asDirect false a reference stays a reference.</summary>
        public PdfObject? Get(PdfName key, bool asDirect)
        {
            if (Sharp is not null)
            {
                var item = Sharp.Elements["/" + key.GetValue()];
                return item is null ? null : PdfConvert.FromSharp(item, Owner, asDirect);
            }
            foreach (var (k, v) in Own)
                if (k.Equals(key)) return asDirect && v is PdfIndirectReference r ? r.GetRefersTo() : v;
            return null;
        }

        internal PdfObject? Get(PdfName key) => Get(key, true);

        /// <summary>Sets an entry (used inside the stand-in; the PDF/A part may use it for its Put).</summary>
        internal void SetEntry(PdfName key, PdfObject value)
        {
            if (Sharp is not null)
            {
                Sharp.Elements["/" + key.GetValue()] = PdfConvert.ToSharp(value, Owner?.Sharp ?? Sharp.Owner);
                Owner?.Touch();
                return;
            }
            Own.RemoveAll(e => e.Key.Equals(key));
            Own.Add(new(key, value));
        }

        public ICollection<KeyValuePair<PdfName, PdfObject>> EntrySet()
        {
            if (Sharp is null) return Own.ToList();
            return Sharp.Elements.Keys
                .Select(k => new KeyValuePair<PdfName, PdfObject>(PdfName.Of(k), PdfConvert.FromSharp(Sharp.Elements[k]!, Owner, false)))
                .ToList();
        }
    }

    public partial class PdfStream : PdfDictionary
    {
        private byte[] _bytes;

        public PdfStream(byte[] bytes) : base(null, null) { _bytes = bytes; }
        internal PdfStream(byte[] bytes, IEnumerable<KeyValuePair<PdfName, PdfObject>> entries) : base(null, null)
        {
            _bytes = bytes; Own.AddRange(entries);
        }
        internal PdfStream(S.PdfDictionary sharp, PdfDocument? owner) : base(sharp, owner) { _bytes = []; }

        /// <summary>The stream data, decoded (filters undone) when <paramref name="decoded"/> is true.</summary>
        public byte[] GetBytes(bool decoded)
        {
            if (Sharp is null) return _bytes;
            if (Sharp.Stream is null) return [];
            return decoded ? Sharp.Stream.UnfilteredValue : Sharp.Stream.Value;
        }

        /// <summary>Makes this an object of <paramref name="document"/>, written as an indirect object.</summary>
        public PdfObject MakeIndirect(PdfDocument document)
        {
            if (Sharp is not null && Sharp.Reference is not null) return this;
            var dict = new S.PdfDictionary(document.Sharp);
            foreach (var (k, v) in Own) dict.Elements["/" + k.GetValue()] = PdfConvert.ToSharp(v, document.Sharp);
            dict.CreateStream(_bytes);
            document.Sharp.Internals.AddObject(dict);
            Sharp = dict; Owner = document;
            Indirect = new PdfIndirectReference(dict.Reference!, document);
            document.Touch();
            return this;
        }

        /// <summary>Replaces the data of a stream that belongs to a document.</summary>
        internal void SetData(byte[] bytes)
        {
            _bytes = bytes;
            if (Sharp is null) return;
            if (Sharp.Stream is null) Sharp.CreateStream(bytes);
            else
            {
                Sharp.Elements.Remove("/Filter");
                Sharp.Elements.Remove("/DecodeParms");
                Sharp.Stream.Value = bytes;
            }
            Owner?.Touch();
        }
    }

    public class PdfResources
    {
        internal readonly PdfPage Page;
        internal PdfResources(PdfPage page) { Page = page; }
    }

    public interface IPdfPageExtraCopier { }

    /// <summary>Opens a PDF; the bytes are read at once, so no file stays open.</summary>
    public partial class PdfReader : IDisposable
    {
        internal readonly byte[] Bytes;
        public PdfReader(string filename) { Bytes = File.ReadAllBytes(filename); }
        public PdfReader(Stream stream)
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            Bytes = copy.ToArray();
        }
        public void Close() { }
        public void Dispose() => Close();
    }

    /// <summary>Names the file a document is written to at Close().</summary>
    public partial class PdfWriter
    {
        internal readonly string FileName;
        public PdfWriter(string filename) { FileName = Path.GetFullPath(filename); }
    }

    public partial class PdfDocument : IDisposable
    {
        internal S.PdfDocument Sharp;
        private readonly PdfWriter? _writer;
        private byte[]? _original;
        private bool _dirty, _closed;
        private readonly ConditionalWeakTable<S.PdfPage, PdfPage> _pages = new();

        /// <summary>Opens for reading.</summary>
        public PdfDocument(PdfReader reader) { _original = reader.Bytes; Sharp = Open(reader.Bytes, false); }

        /// <summary>Opens for changing; the result is written to the writer's file at Close().</summary>
        public PdfDocument(PdfReader reader, PdfWriter writer) { _original = reader.Bytes; _writer = writer; Sharp = Open(reader.Bytes, true); }

        /// <summary>A new empty document, written to the writer's file at Close().</summary>
        public PdfDocument(PdfWriter writer) { _writer = writer; Sharp = new S.PdfDocument(); _dirty = true; }

        private static S.PdfDocument Open(byte[] bytes, bool forChange)
        {
            try
            {
                return S.IO.PdfReader.Open(new MemoryStream(bytes), S.IO.PdfDocumentOpenMode.Modify);
            }
            catch (Exception ex) when (ex.Message.Contains("password", StringComparison.OrdinalIgnoreCase))
            {
                // Modify needs the owner password. Import asks only for the user password, so a file that opens
                // there is protected against changes only.
                S.PdfDocument readOnly;
                try { readOnly = S.IO.PdfReader.Open(new MemoryStream(bytes), S.IO.PdfDocumentOpenMode.Import); }
                catch (Exception inner) when (inner.Message.Contains("password", StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exceptions.BadPasswordException("Bad user password. The PDF needs a password to be opened.", inner);
                }
                if (forChange)
                {
                    readOnly.Dispose();
                    // This throws a plain PdfException. iText throws BadPasswordException, with
                    // the message that PdfReader is not opened with owner password. Callers that
                    // catch PdfException see both, but callers that catch only
                    // BadPasswordException do not.
                    throw new Exceptions.PdfException("PdfReader is not opened with owner password: the PDF is protected against changes.", ex);
                }
                return readOnly;
            }
            catch (Exception ex) when (ex is not Exceptions.PdfException)
            {
                throw new Exceptions.PdfException("The file is not a readable PDF: " + ex.Message, ex);
            }
        }

        internal void Touch() => _dirty = true;

        private byte[]? _pigBytes;
        private UglyToad.PdfPig.PdfDocument? _pig;

        /// <summary>PdfPig's view of the document as it is now (kept while nothing changes).</summary>
        internal UglyToad.PdfPig.PdfDocument Pig()
        {
            var bytes = Snapshot();
            if (_pig is null || !ReferenceEquals(bytes, _pigBytes))
            {
                _pig?.Dispose();
                _pig = UglyToad.PdfPig.PdfDocument.Open(bytes);
                _pigBytes = bytes;
            }
            return _pig;
        }

        /// <summary>
        /// The document as it is now, as PDF bytes (earlier edits included). PDFsharp saves a document only once, so
        /// after saving to memory the document goes on from those bytes, reopened (pages are fetched anew).
        /// </summary>
        internal byte[] Snapshot()
        {
            if (!_dirty && _original is not null) return _original;
            var stream = new MemoryStream();
            Sharp.Save(stream, false);
            var bytes = stream.ToArray();
            Sharp.Dispose();
            // After this swap, Sharp is a new PDFsharp document. PdfPage, PdfDictionary and
            // PdfStream objects taken out before the call still hold the old, disposed PDFsharp
            // objects, so changes made through them do not reach the saved file. In iText, earlier
            // page and object handles stay usable after a copy. CopyPages, CopyAsFormXObject and
            // Pig all come through here whenever there are unsaved changes.
            Sharp = S.IO.PdfReader.Open(new MemoryStream(bytes), S.IO.PdfDocumentOpenMode.Modify);
            _pages.Clear();
            _original = bytes;
            _dirty = false;
            return bytes;
        }

        public int GetNumberOfPages() => Sharp.PageCount;

        public PdfPage GetPage(int pageNum)
        {
            if (pageNum < 1 || pageNum > Sharp.PageCount) throw new Exceptions.PdfException($"Requested page number {pageNum} is out of bounds.");
            var sharp = Sharp.Pages[pageNum - 1];
            return _pages.GetValue(sharp, p => new PdfPage(p, this));
        }

        internal int IndexOf(S.PdfPage page)
        {
            for (var i = 0; i < Sharp.PageCount; i++) if (ReferenceEquals(Sharp.Pages[i], page)) return i + 1;
            throw new Exceptions.PdfException("The page is not part of this document.");
        }

        public void RemovePage(int pageNum)
        {
            GetPage(pageNum);
            Sharp.Pages.RemoveAt(pageNum - 1);
            Touch();
        }

        /// <summary>Takes the page out and puts it back before the page that stood at insertBefore.</summary>
        public void MovePage(int pageNumber, int insertBefore)
        {
            GetPage(pageNumber);
            if (insertBefore < 1 || insertBefore > Sharp.PageCount + 1) throw new Exceptions.PdfException($"Page position {insertBefore} is out of bounds.");
            var target = insertBefore <= pageNumber ? insertBefore - 1 : insertBefore - 2;
            if (target == pageNumber - 1) return;
            Sharp.Pages.MovePage(pageNumber - 1, target);
            Touch();
        }

        public List<PdfPage> CopyPagesTo(int pageFrom, int pageTo, PdfDocument toDocument, int insertBeforePage, IPdfPageExtraCopier copier) =>
            CopyPages(Enumerable.Range(pageFrom, pageTo - pageFrom + 1).ToList(), toDocument, insertBeforePage, copier);

        public List<PdfPage> CopyPagesTo(int pageFrom, int pageTo, PdfDocument toDocument, IPdfPageExtraCopier copier) =>
            CopyPages(Enumerable.Range(pageFrom, pageTo - pageFrom + 1).ToList(), toDocument, null, copier);

        public List<PdfPage> CopyPagesTo(IList<int> pagesToCopy, PdfDocument toDocument, IPdfPageExtraCopier copier) =>
            CopyPages(pagesToCopy, toDocument, null, copier);

        /// <summary>
        /// Copies pages as this document is now (PDFsharp imports only from a document opened for import, so the
        /// current state is saved to memory and reopened). With a form copier the copied fields join the target's form.
        /// </summary>
        internal List<PdfPage> CopyPages(IList<int> pages, PdfDocument toDocument, int? insertBefore, IPdfPageExtraCopier? copier)
        {
            foreach (var p in pages) GetPage(p);
            using var source = S.IO.PdfReader.Open(new MemoryStream(Snapshot()), S.IO.PdfDocumentOpenMode.Import);
            var at = (insertBefore ?? toDocument.Sharp.PageCount + 1) - 1;
            if (at < 0 || at > toDocument.Sharp.PageCount) throw new Exceptions.PdfException($"Page position {at + 1} is out of bounds.");
            var copied = new List<PdfPage>();
            foreach (var p in pages)
            {
                var added = toDocument.Sharp.Pages.Insert(at++, source.Pages[p - 1]);
                var page = toDocument.GetPage(toDocument.IndexOf(added));
                if (copier is Forms.PdfPageFormCopier) Forms.PdfAcroForm.JoinFields(toDocument, added);
                copied.Add(page);
            }
            toDocument.Touch();
            return copied;
        }

        /// <summary>PDFsharp keeps every object until Close(); nothing to do.</summary>
        public void SetFlushUnusedObjects(bool flush) { }

        partial void BeforeSave();
        /// <summary>PDF/A: PDFsharp always writes its own XMP; the PDF/A part puts the document's XMP back in the written file.</summary>
        partial void AfterSave(string fileName);

        public void Close()
        {
            if (_closed) return;
            _closed = true;
            try
            {
                if (_writer is not null)
                {
                    BeforeSave();
                    Directory.CreateDirectory(Path.GetDirectoryName(_writer.FileName)!);
                    using (var file = new FileStream(_writer.FileName, FileMode.Create, FileAccess.Write))
                        Sharp.Save(file, false);
                    AfterSave(_writer.FileName);
                }
            }
            finally
            {
                _pig?.Dispose();
                Sharp.Dispose();
            }
        }

        public void Dispose() => Close();
    }

    public partial class PdfPage
    {
        internal readonly S.PdfPage Sharp;
        internal readonly PdfDocument Doc;
        internal PdfPage(S.PdfPage sharp, PdfDocument doc) { Sharp = sharp; Doc = doc; }

        /// <summary>
        /// The /Rotate value is returned just as written, so -90 or 450 stay as they are, and 0
        /// comes back when the entry is missing; iText brings the angle into the range 0 to 359.
        /// </summary>
        public int GetRotation() => Sharp.Elements.GetInteger("/Rotate");

        public PdfPage SetRotation(int degrees)
        {
            Sharp.Elements.SetInteger("/Rotate", degrees);
            Doc.Touch();
            return this;
        }

        /// <summary>The crop box, else the media box.</summary>
        public Geom.Rectangle GetCropBox() => (Box("/CropBox") ?? Box("/MediaBox") ?? new PdfArray([new PdfNumber(0), new PdfNumber(0), new PdfNumber(612), new PdfNumber(792)], null)).ToRectangle();

        private PdfArray? Box(string key) => Sharp.Elements[key] is { } item && PdfConvert.FromSharp(item, Doc, true) is PdfArray a && a.Size() == 4 ? a : null;

        public PdfResources GetResources() => new(this);

        public PdfDictionary GetPdfObject() => new(Sharp, Doc);

        public PdfPage Put(PdfName key, PdfObject value)
        {
            Sharp.Elements["/" + key.GetValue()] = PdfConvert.ToSharp(value, Doc.Sharp);
            Doc.Touch();
            return this;
        }

        /// <summary>A new empty content stream placed before the page's others.</summary>
        public PdfStream NewContentStreamBefore()
        {
            var streams = ContentStreams();
            var dict = new S.PdfDictionary(Doc.Sharp);
            dict.CreateStream([]);
            Doc.Sharp.Internals.AddObject(dict);
            streams.Insert(0, dict);
            SetContents(streams);
            return new PdfStream(dict, Doc);
        }

        /// <summary>A new empty content stream placed after the page's others.</summary>
        internal PdfStream NewContentStreamAfter()
        {
            var streams = ContentStreams();
            var dict = new S.PdfDictionary(Doc.Sharp);
            dict.CreateStream([]);
            Doc.Sharp.Internals.AddObject(dict);
            streams.Add(dict);
            SetContents(streams);
            return new PdfStream(dict, Doc);
        }

        /// <summary>The page's content streams in order (a direct stream is made indirect).</summary>
        internal List<S.PdfDictionary> ContentStreams()
        {
            var list = new List<S.PdfDictionary>();
            void Add(S.PdfItem? item)
            {
                var value = item is S.Advanced.PdfReference r ? r.Value : item;
                if (value is S.PdfDictionary d) list.Add(d);
                else if (value is S.PdfArray a) foreach (var e in a.Elements) Add(e);
            }
            Add(Sharp.Elements["/Contents"]);
            return list;
        }

        private void SetContents(List<S.PdfDictionary> streams)
        {
            var array = new S.PdfArray(Doc.Sharp);
            foreach (var s in streams)
            {
                if (s.Reference is null) Doc.Sharp.Internals.AddObject(s);
                array.Elements.Add(s.Reference!);
            }
            Sharp.Elements["/Contents"] = array;
            Doc.Touch();
        }

        /// <summary>The decoded content of all streams, joined by newlines.</summary>
        internal byte[] ContentBytes()
        {
            var all = new MemoryStream();
            foreach (var s in ContentStreams())
            {
                if (s.Stream is null) continue;
                var bytes = s.Stream.UnfilteredValue;
                all.Write(bytes, 0, bytes.Length);
                all.WriteByte((byte)'\n');
            }
            return all.ToArray();
        }

        /// <summary>The page's resource dictionary, created when missing.</summary>
        internal S.PdfDictionary Resources()
        {
            var item = Sharp.Elements["/Resources"];
            if ((item is S.Advanced.PdfReference r ? r.Value : item) is S.PdfDictionary d) return d;
            var created = new S.PdfDictionary(Doc.Sharp);
            Sharp.Elements["/Resources"] = created;
            return created;
        }

        /// <summary>
        /// The page's content and resources as a form XObject in <paramref name="toDocument"/>; BBox = its crop box,
        /// rotation not applied.
        /// </summary>
        public Xobject.PdfFormXObject CopyAsFormXObject(PdfDocument toDocument)
        {
            var box = GetCropBox();
            var number = Doc.IndexOf(Sharp);
            using var source = S.IO.PdfReader.Open(new MemoryStream(Doc.Snapshot()), S.IO.PdfDocumentOpenMode.Import);
            // Importing the page copies its resources into the target; the page itself is taken out again.
            var imported = toDocument.Sharp.Pages.Add(source.Pages[number - 1]);
            var importedPage = new PdfPage(imported, toDocument);
            var content = importedPage.ContentBytes();
            var form = new S.PdfDictionary(toDocument.Sharp);
            form.Elements["/Type"] = new S.PdfName("/XObject");
            form.Elements["/Subtype"] = new S.PdfName("/Form");
            form.Elements["/BBox"] = new S.PdfArray(toDocument.Sharp, new S.PdfReal(box.GetLeft()), new S.PdfReal(box.GetBottom()), new S.PdfReal(box.GetRight()), new S.PdfReal(box.GetTop()));
            var resources = imported.Elements["/Resources"];
            if (resources is S.PdfDictionary direct) resources = direct.Clone();
            if (resources is not null) form.Elements["/Resources"] = resources;
            form.CreateStream(content);
            toDocument.Sharp.Internals.AddObject(form);
            toDocument.Sharp.Pages.Remove(imported);
            toDocument.Touch();
            return new Xobject.PdfFormXObject(form, toDocument);
        }
    }

    /// <summary>Writes PDF objects in PDF syntax.</summary>
    public class PdfOutputStream : IO.Source.HighPrecisionOutputStream<PdfOutputStream>
    {
        public PdfOutputStream(Stream outputStream) : base(outputStream) { }

        public PdfOutputStream Write(PdfObject pdfObject)
        {
            WriteBytes(Encoding.Latin1.GetBytes(PdfSyntax.Write(pdfObject)));
            return this;
        }
    }
}

namespace iText.StandIn
{
    using iText.Kernel.Pdf;

    internal sealed class PdfBooleanValue : PdfObject
    {
        public readonly bool Value;
        public PdfBooleanValue(bool value) { Value = value; }
        public override string ToString() => Value ? "true" : "false";
    }

    internal sealed class PdfNullValue : PdfObject
    {
        public static readonly PdfNullValue Instance = new();
        public override string ToString() => "null";
    }

    /// <summary>PDF syntax of the stand-in's objects.</summary>
    internal static class PdfSyntax
    {
        public static string Number(double value)
        {
            if (Math.Abs(value - Math.Round(value)) < 1e-9 && Math.Abs(value) < 1e15) return ((long)Math.Round(value)).ToString(System.Globalization.CultureInfo.InvariantCulture);
            var text = value.ToString("0.######", System.Globalization.CultureInfo.InvariantCulture);
            return text == "-0" ? "0" : text;
        }

        public static string Name(string value)
        {
            var sb = new StringBuilder("/");
            // Names are byte strings: chars up to 255 are those bytes (as the tokenizer reads them), others UTF-8.
            foreach (var b in value.All(c => c < 256) ? Encoding.Latin1.GetBytes(value) : Encoding.UTF8.GetBytes(value))
            {
                if (b < 0x21 || b > 0x7E || "#()<>[]{}/%".IndexOf((char)b) >= 0) sb.Append('#').Append(b.ToString("X2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }

        public static string String(byte[] bytes, bool hex)
        {
            var sb = new StringBuilder();
            if (hex)
            {
                sb.Append('<');
                foreach (var b in bytes) sb.Append(b.ToString("X2"));
                return sb.Append('>').ToString();
            }
            sb.Append('(');
            foreach (var b in bytes)
            {
                switch (b)
                {
                    case (byte)'(': sb.Append("\\("); break;
                    case (byte)')': sb.Append("\\)"); break;
                    case (byte)'\\': sb.Append("\\\\"); break;
                    case (byte)'\r': sb.Append("\\r"); break;
                    case (byte)'\n': sb.Append("\\n"); break;
                    default: sb.Append((char)b); break;
                }
            }
            return sb.Append(')').ToString();
        }

        public static string Write(PdfObject obj)
        {
            switch (obj)
            {
                case PdfIndirectReference r: return r.ToString();
                case PdfName n: return Name(n.GetValue());
                case PdfString s: return String(s.GetValueBytes(), s.IsHexWriting());
                case PdfNumber n: return n.ToString();
                case PdfArray a: return "[" + string.Join(" ", a.Items.Select(Write)) + "]";
                case PdfDictionary d:
                    var sb = new StringBuilder("<<");
                    foreach (var (k, v) in d.EntrySet()) sb.Append(Name(k.GetValue())).Append(' ').Append(Write(v)).Append(' ');
                    return sb.Append(">>").ToString();
                default: return obj.ToString() ?? "null";
            }
        }
    }

    /// <summary>Turns PDFsharp items into the stand-in's objects and back.</summary>
    internal static class PdfConvert
    {
        public static PdfObject FromSharp(S.PdfItem item, PdfDocument? owner, bool asDirect)
        {
            switch (item)
            {
                case S.Advanced.PdfReference r:
                    if (!asDirect) return new PdfIndirectReference(r, owner);
                    if (r.Value is null) return PdfNullValue.Instance;
                    var value = FromSharp(r.Value, owner, true);
                    value.Indirect = new PdfIndirectReference(r, owner);
                    return value;
                case S.PdfDictionary d:
                    return d.Stream is not null ? new PdfStream(d, owner) : new PdfDictionary(d, owner);
                case S.PdfArray a:
                    var array = new PdfArray(a.Elements.Select(e => FromSharp(e, owner, false)), owner);
                    if (a.Reference is not null) array.Indirect = new PdfIndirectReference(a.Reference, owner);
                    return array;
                case S.PdfName n: return PdfName.Of(n.Value);
                case S.PdfString s: return new PdfString(StringBytes(s), s.HexLiteral, s.Value);
                case S.PdfInteger i: return new PdfNumber(i.Value);
                case S.PdfLongInteger l: return new PdfNumber(l.Value);
                case S.PdfReal f: return new PdfNumber(f.Value);
                case S.PdfBoolean b: return new PdfBooleanValue(b.Value);
                case S.PdfNull: return PdfNullValue.Instance;
                case S.PdfNameObject no: return PdfName.Of(no.Value);
                case S.PdfStringObject so: return new PdfString(Encoding.Latin1.GetBytes(so.Value), false, so.Value);
                case S.PdfIntegerObject io: return new PdfNumber(io.Value);
                case S.PdfRealObject ro: return new PdfNumber(ro.Value);
                case S.PdfRectangle re: return new PdfArray([new PdfNumber(re.X1), new PdfNumber(re.Y1), new PdfNumber(re.X2), new PdfNumber(re.Y2)], owner);
                default: return new PdfLiteral(item.ToString() ?? "null");
            }
        }

        private static byte[] StringBytes(S.PdfString s)
        {
            var text = s.Value;
            return text.All(c => c < 256) ? Encoding.Latin1.GetBytes(text) : [0xFE, 0xFF, .. Encoding.BigEndianUnicode.GetBytes(text)];
        }

        public static S.PdfItem ToSharp(PdfObject obj, S.PdfDocument? doc)
        {
            switch (obj)
            {
                case PdfIndirectReference r: return r.Ref;
                case PdfDictionary d when d.Sharp is not null: return (S.PdfItem?)d.Sharp.Reference ?? d.Sharp;
                case PdfStream s:
                    {
                        var dict = new S.PdfDictionary(doc);
                        foreach (var (k, v) in s.Own) dict.Elements["/" + k.GetValue()] = ToSharp(v, doc);
                        dict.CreateStream(s.GetBytes(false));
                        return dict;
                    }
                case PdfDictionary d:
                    {
                        var dict = new S.PdfDictionary(doc);
                        foreach (var (k, v) in d.Own) dict.Elements["/" + k.GetValue()] = ToSharp(v, doc);
                        return dict;
                    }
                case PdfArray a:
                    {
                        var array = new S.PdfArray(doc);
                        foreach (var e in a.Items) array.Elements.Add(ToSharp(e, doc));
                        return array;
                    }
                case PdfName n: return new S.PdfName("/" + n.GetValue());
                case PdfString s: return new S.PdfString(Encoding.Latin1.GetString(s.GetValueBytes()), S.PdfStringEncoding.RawEncoding);
                case PdfNumber n:
                    return Math.Abs(n.Value - Math.Round(n.Value)) < 1e-9 && Math.Abs(n.Value) < int.MaxValue
                        ? new S.PdfInteger((int)Math.Round(n.Value)) : new S.PdfReal(n.Value);
                case PdfBooleanValue b: return new S.PdfBoolean(b.Value);
                case PdfNullValue: return S.PdfNull.Value;
                default: return new S.PdfLiteral(obj.ToString() ?? "null");
            }
        }
    }
}

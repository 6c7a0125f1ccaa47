// STAND-IN: part of the iText 7 replacement (see KernelPdf.cs): the PDF/A-3 members that only XRechnungAction.cs
// calls (ZUGFeRD/Factur-X), built on PDFsharp 6.2.4: iText.Pdfa (PdfADocument), iText.Kernel.Pdf.Filespec
// (embedded file specifications), iText.Kernel.XMP (a small XMP model: parse, merge top-level properties, write), and in
// iText.Kernel.Pdf: PdfWriter as IDisposable, appending CopyPagesTo, document info, associated files, XMP metadata,
// PdfDictionary()/Put, PdfName(string), PdfDate, PdfOutputIntent and PdfAConformance.
// A PdfADocument is written at Close() as PDF 1.7 with its output intent (the given ICC profile), a file ID and an
// uncompressed XMP packet holding pdfaid:part/conformance, dc:title, dc:creator, the xmp dates and pdf:Producer, which
// agree with /Info. PDFsharp writes an XMP of its own at every save, so the document's packet replaces it in the written
// file afterwards (partial method AfterSave, called by PdfDocument.Close()). The copied pages themselves are not
// checked or changed (fonts, transparency): this is no PDF/A validator and no converter.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using iText.Kernel.XMP;
using iText.StandIn;
using S = PdfSharp.Pdf;

namespace iText.Kernel.Pdf
{
    public partial class PdfWriter : IDisposable
    {
        /// <summary>Nothing to release: the document writes the file at its Close().</summary>
        public void Dispose() { }
    }

    public partial class PdfName
    {
        public PdfName(string name) : this(name.TrimStart('/'), 0) { }
        public static readonly PdfName ModDate = Of("ModDate");
        public static readonly PdfName Alternative = Of("Alternative");
    }

    public partial class PdfDictionary
    {
        /// <summary>A new, free-standing dictionary.</summary>
        public PdfDictionary() : this(null, null) { }

        public PdfDictionary Put(PdfName key, PdfObject value)
        {
            SetEntry(key, value);
            return this;
        }
    }

    /// <summary>A PDF date string ("D:yyyyMMddHHmmss+hh'mm'"), now.</summary>
    public class PdfDate
    {
        private readonly DateTimeOffset _time;
        public PdfDate() { _time = DateTimeOffset.Now; }
        public PdfObject GetPdfObject() => new PdfString(Encoding.Latin1.GetBytes(PdfAWriter.PdfDateText(_time)));
    }

    /// <summary>The document information dictionary (/Info).</summary>
    public class PdfDocumentInfo
    {
        private readonly S.PdfDocumentInformation _info;
        internal PdfDocumentInfo(S.PdfDocumentInformation info) { _info = info; }
        public string GetTitle() => _info.Title;
        public string GetAuthor() => _info.Author;
        public PdfDocumentInfo SetTitle(string title) { _info.Title = title; return this; }
        public PdfDocumentInfo SetAuthor(string author) { _info.Author = author; return this; }
    }

    /// <summary>A PDF/A level; only PDF/A-3B is needed.</summary>
    public sealed class PdfAConformance
    {
        internal string Part { get; }
        internal string Level { get; }
        private PdfAConformance(string part, string level) { Part = part; Level = level; }
        public static readonly PdfAConformance PDF_A_3B = new("3", "B");
    }

    /// <summary>An output intent (/S /GTS_PDFA1) with its ICC profile; the stream is read at once.</summary>
    public class PdfOutputIntent
    {
        internal string OutputConditionIdentifier { get; }
        internal string OutputCondition { get; }
        internal string RegistryName { get; }
        internal string Info { get; }
        internal byte[] Profile { get; }

        public PdfOutputIntent(string outputConditionIdentifier, string outputCondition, string registryName, string info, Stream iccStream)
        {
            OutputConditionIdentifier = outputConditionIdentifier;
            OutputCondition = outputCondition;
            RegistryName = registryName;
            Info = info;
            using var copy = new MemoryStream();
            iccStream.CopyTo(copy);
            Profile = copy.ToArray();
        }

        /// <summary>Number of colour components, from the profile header's colour space.</summary>
        internal int Components => Profile.Length < 20 ? 3 : Encoding.ASCII.GetString(Profile, 16, 4) switch
        {
            "GRAY" => 1,
            "CMYK" => 4,
            _ => 3
        };
    }

    public partial class PdfDocument
    {
        private XMPMeta? _xmp;

        /// <summary>Appends pages <paramref name="pageFrom"/>..<paramref name="pageTo"/> to <paramref name="toDocument"/>.</summary>
        public List<PdfPage> CopyPagesTo(int pageFrom, int pageTo, PdfDocument toDocument) =>
            CopyPages(Enumerable.Range(pageFrom, pageTo - pageFrom + 1).ToList(), toDocument, null, null);

        public PdfDocumentInfo GetDocumentInfo() => new(Sharp.Info);

        /// <summary>Adds the file spec to the catalog's /AF array and to the /Names /EmbeddedFiles tree under <paramref name="description"/>.</summary>
        public void AddAssociatedFile(string description, Filespec.PdfFileSpec fs)
        {
            var catalog = Sharp.Internals.Catalog;
            if (catalog.Elements.GetArray("/AF") is not { } af)
            {
                af = new S.PdfArray(Sharp);
                catalog.Elements["/AF"] = af;
            }
            af.Elements.Add(fs.Dict.Reference!);

            if (catalog.Elements.GetDictionary("/Names") is not { } names)
            {
                names = new S.PdfDictionary(Sharp);
                catalog.Elements["/Names"] = names;
            }
            if (names.Elements.GetDictionary("/EmbeddedFiles") is not { } tree)
            {
                tree = new S.PdfDictionary(Sharp);
                names.Elements["/EmbeddedFiles"] = tree;
            }
            if (tree.Elements.GetArray("/Names") is not { } list)
            {
                list = new S.PdfArray(Sharp);
                tree.Elements["/Names"] = list;
            }
            // The name tree's keys stay sorted.
            var at = 0;
            while (at < list.Elements.Count && string.CompareOrdinal(list.Elements.GetString(at), description) < 0) at += 2;
            list.Elements.Insert(at, new S.PdfString(description));
            list.Elements.Insert(at + 1, fs.Dict.Reference!);
            Touch();
        }

        /// <summary>The document's XMP: the one set or read before, else the catalog's /Metadata, else (createNew) an empty one.</summary>
        public XMPMeta GetXmpMetadata(bool createNew)
        {
            if (_xmp != null) return _xmp;
            if (Sharp.Internals.Catalog.Elements.GetDictionary("/Metadata") is { Stream: not null } stream)
            {
                try { return _xmp = XMPMetaFactory.ParseFromString(Encoding.UTF8.GetString(stream.Stream.UnfilteredValue)); }
                catch (Exception) when (createNew) { /* unreadable: start anew */ }
            }
            return createNew ? _xmp = new XMPMeta() : null!;
        }

        /// <summary>Written as the catalog's /Metadata stream at Close().</summary>
        public void SetXmpMetadata(XMPMeta xmpMeta)
        {
            _xmp = xmpMeta;
            Touch();
        }

        partial void BeforeSave()
        {
            if (this is Pdfa.PdfADocument pdfa) PdfAWriter.Prepare(this, pdfa.Conformance, pdfa.OutputIntent, ref _xmp);
        }

        /// <summary>PDFsharp writes an XMP of its own at every save: the document's XMP replaces it in the written file.</summary>
        partial void AfterSave(string fileName)
        {
            if (_xmp != null) PdfAWriter.ReplaceMetadata(fileName, PdfAWriter.Packet(_xmp));
        }
    }
}

namespace iText.Kernel.Pdf.Filespec
{
    /// <summary>A file specification (/Type /Filespec) of a document.</summary>
    public class PdfFileSpec
    {
        internal readonly S.PdfDictionary Dict;
        private PdfFileSpec(S.PdfDictionary dict) { Dict = dict; }

        /// <summary>
        /// An embedded file: /F and /UF = <paramref name="fileDisplay"/>, /Desc, /AFRelationship and /EF /F and /UF = one
        /// /EmbeddedFile stream with /Subtype = <paramref name="mimeType"/> and /Params = <paramref name="fileParameter"/> plus /Size.
        /// </summary>
        public static PdfFileSpec CreateEmbeddedFileSpec(PdfDocument doc, byte[] fileStore, string description, string fileDisplay,
            PdfName mimeType, PdfDictionary fileParameter, PdfName afRelationship)
        {
            var sharp = doc.Sharp;
            var parameters = new S.PdfDictionary(sharp);
            foreach (var (key, value) in fileParameter.EntrySet())
                parameters.Elements["/" + key.GetValue()] = PdfConvert.ToSharp(value, sharp);
            parameters.Elements["/Size"] = new S.PdfInteger(fileStore.Length);

            var file = new S.PdfDictionary(sharp);
            file.Elements["/Type"] = new S.PdfName("/EmbeddedFile");
            file.Elements["/Subtype"] = new S.PdfName("/" + mimeType.GetValue());
            file.Elements["/Params"] = parameters;
            file.CreateStream(fileStore);
            sharp.Internals.AddObject(file);

            var ef = new S.PdfDictionary(sharp);
            ef.Elements["/F"] = file.Reference!;
            ef.Elements["/UF"] = file.Reference!;

            var spec = new S.PdfDictionary(sharp);
            spec.Elements["/Type"] = new S.PdfName("/Filespec");
            spec.Elements["/F"] = new S.PdfString(fileDisplay);
            spec.Elements["/UF"] = new S.PdfString(fileDisplay, S.PdfStringEncoding.Unicode);
            spec.Elements["/Desc"] = new S.PdfString(description);
            spec.Elements["/AFRelationship"] = new S.PdfName("/" + afRelationship.GetValue());
            spec.Elements["/EF"] = ef;
            sharp.Internals.AddObject(spec);
            doc.Touch();
            return new PdfFileSpec(spec);
        }
    }
}

namespace iText.Pdfa
{
    using iText.Kernel.Pdf;

    /// <summary>A new PDF/A document, written to the writer's file at Close().</summary>
    public class PdfADocument : PdfDocument
    {
        internal PdfAConformance Conformance { get; }
        internal PdfOutputIntent OutputIntent { get; }

        public PdfADocument(PdfWriter writer, PdfAConformance conformance, PdfOutputIntent outputIntent) : base(writer)
        {
            Conformance = conformance;
            OutputIntent = outputIntent;
        }
    }
}

namespace iText.Kernel.XMP
{
    /// <summary>XMP metadata: its top-level properties (simple or structured), keyed by namespace and name.</summary>
    public class XMPMeta
    {
        internal readonly List<XElement> Properties = new();

        internal XElement? Get(XName name) => Properties.FirstOrDefault(p => p.Name == name);

        internal void Set(XElement property)
        {
            var at = Properties.FindIndex(p => p.Name == property.Name);
            if (at >= 0) Properties[at] = property;
            else Properties.Add(property);
        }
    }

    /// <summary>The prefixes written for namespaces.</summary>
    public class XMPSchemaRegistry
    {
        internal readonly Dictionary<string, string> Prefixes = new()
        {
            ["adobe:ns:meta/"] = "x",
            ["http://www.w3.org/1999/02/22-rdf-syntax-ns#"] = "rdf",
            ["http://purl.org/dc/elements/1.1/"] = "dc",
            ["http://ns.adobe.com/xap/1.0/"] = "xmp",
            ["http://ns.adobe.com/pdf/1.3/"] = "pdf",
            ["http://www.aiim.org/pdfa/ns/id/"] = "pdfaid",
            ["http://www.aiim.org/pdfa/ns/extension/"] = "pdfaExtension",
            ["http://www.aiim.org/pdfa/ns/schema#"] = "pdfaSchema",
            ["http://www.aiim.org/pdfa/ns/property#"] = "pdfaProperty",
            ["http://www.w3.org/XML/1998/namespace"] = "xml",
        };

        /// <summary>Registers a namespace; returns the prefix written for it (the suggested one unless another namespace has it).</summary>
        public string RegisterNamespace(string namespaceUri, string suggestedPrefix)
        {
            lock (Prefixes)
            {
                if (Prefixes.TryGetValue(namespaceUri, out var existing)) return existing;
                var prefix = suggestedPrefix.TrimEnd(':');
                for (var n = 1; Prefixes.ContainsValue(prefix); n++) prefix = suggestedPrefix.TrimEnd(':') + "_" + n;
                Prefixes[namespaceUri] = prefix;
                return prefix;
            }
        }

        internal string PrefixFor(string namespaceUri)
        {
            lock (Prefixes)
                return Prefixes.TryGetValue(namespaceUri, out var p) ? p : RegisterNamespace(namespaceUri, "ns");
        }
    }

    public static class XMPMetaFactory
    {
        private static readonly XMPSchemaRegistry Registry = new();

        public static XMPSchemaRegistry GetSchemaRegistry() => Registry;

        /// <summary>Reads an XMP packet: each child of an rdf:Description (and each property attribute) is a top-level property.</summary>
        public static XMPMeta ParseFromString(string packet)
        {
            var doc = XDocument.Parse(packet.Trim('\uFEFF', ' ', '\r', '\n', '\t'));
            var meta = new XMPMeta();
            foreach (var description in doc.Descendants(PdfAWriter.Rdf + "Description").Where(d => d.Parent?.Name == PdfAWriter.Rdf + "RDF"))
            {
                foreach (var attribute in description.Attributes())
                {
                    if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace == XNamespace.None || attribute.Name.Namespace == PdfAWriter.Rdf) continue;
                    meta.Set(new XElement(attribute.Name, attribute.Value));
                }
                foreach (var property in description.Elements())
                    meta.Set(PdfAWriter.Detach(property));
            }
            return meta;
        }
    }

    public static class XMPUtils
    {
        /// <summary>Copies every top-level property of <paramref name="source"/> into <paramref name="destination"/>, structured ones whole.</summary>
        public static void AppendProperties(XMPMeta source, XMPMeta destination, bool doAllProperties, bool replaceOldValues)
        {
            foreach (var property in source.Properties)
            {
                if (!replaceOldValues && destination.Get(property.Name) != null) continue;
                destination.Set(new XElement(property));
            }
        }
    }
}

namespace iText.StandIn
{
    using iText.Kernel.Pdf;
    using iText.Kernel.XMP;

    /// <summary>Writes the PDF/A parts of a document at Close().</summary>
    internal static class PdfAWriter
    {
        internal static readonly XNamespace Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        static readonly XNamespace X = "adobe:ns:meta/";
        static readonly XNamespace Dc = "http://purl.org/dc/elements/1.1/";
        static readonly XNamespace Xmp = "http://ns.adobe.com/xap/1.0/";
        static readonly XNamespace Pdf = "http://ns.adobe.com/pdf/1.3/";
        static readonly XNamespace PdfaId = "http://www.aiim.org/pdfa/ns/id/";
        // PDFsharp keeps a producer that begins with its name and a creator that is set.
        static readonly string Producer = PdfSharp.PdfSharpProductVersionInformation.Creator;
        const string Creator = "CYBEVO";

        internal static string PdfDateText(DateTimeOffset t)
        {
            var offset = t.Offset;
            var sign = offset < TimeSpan.Zero ? "-" : "+";
            offset = offset.Duration();
            return "D:" + t.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + sign + offset.Hours.ToString("00") + "'" + offset.Minutes.ToString("00") + "'";
        }

        static string XmpDate(DateTimeOffset t) => t.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);

        /// <summary>A copy of a property element that keeps no declarations of its old parents.</summary>
        internal static XElement Detach(XElement property)
        {
            var copy = new XElement(property);
            foreach (var a in copy.DescendantsAndSelf().SelectMany(e => e.Attributes()).Where(a => a.IsNamespaceDeclaration).ToList()) a.Remove();
            return copy;
        }

        /// <summary>PDF 1.7, the output intent, dates and producer in /Info, and the XMP properties PDF/A requires, agreeing with /Info.</summary>
        internal static void Prepare(PdfDocument doc, PdfAConformance conformance, PdfOutputIntent intent, ref XMPMeta? xmp)
        {
            var sharp = doc.Sharp;
            sharp.Version = 17;
            var catalog = sharp.Internals.Catalog;

            var profile = new S.PdfDictionary(sharp);
            profile.Elements["/N"] = new S.PdfInteger(intent.Components);
            profile.CreateStream(intent.Profile);
            sharp.Internals.AddObject(profile);
            var outputIntent = new S.PdfDictionary(sharp);
            outputIntent.Elements["/Type"] = new S.PdfName("/OutputIntent");
            outputIntent.Elements["/S"] = new S.PdfName("/GTS_PDFA1");
            outputIntent.Elements["/OutputConditionIdentifier"] = new S.PdfString(intent.OutputConditionIdentifier);
            outputIntent.Elements["/OutputCondition"] = new S.PdfString(intent.OutputCondition);
            outputIntent.Elements["/RegistryName"] = new S.PdfString(intent.RegistryName);
            outputIntent.Elements["/Info"] = new S.PdfString(intent.Info);
            outputIntent.Elements["/DestOutputProfile"] = profile.Reference!;
            var intents = new S.PdfArray(sharp);
            intents.Elements.Add(outputIntent);
            catalog.Elements["/OutputIntents"] = intents;

            // /Info as it will be written; PDFsharp keeps a producer and dates that are set.
            var now = DateTimeOffset.Now;
            now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
            var info = sharp.Info;
            info.Elements.SetString("/Producer", Producer);
            info.Elements.SetString("/Creator", Creator);
            info.Elements.SetString("/CreationDate", PdfDateText(now));
            info.Elements.SetString("/ModDate", PdfDateText(now));

            xmp ??= new XMPMeta();
            xmp.Set(new XElement(PdfaId + "part", conformance.Part));
            xmp.Set(new XElement(PdfaId + "conformance", conformance.Level));
            if (!string.IsNullOrEmpty(info.Title))
                xmp.Set(new XElement(Dc + "title", new XElement(Rdf + "Alt",
                    new XElement(Rdf + "li", new XAttribute(XNamespace.Xml + "lang", "x-default"), info.Title))));
            if (!string.IsNullOrEmpty(info.Author))
                xmp.Set(new XElement(Dc + "creator", new XElement(Rdf + "Seq", new XElement(Rdf + "li", info.Author))));
            xmp.Set(new XElement(Xmp + "CreateDate", XmpDate(now)));
            xmp.Set(new XElement(Xmp + "ModifyDate", XmpDate(now)));
            xmp.Set(new XElement(Xmp + "MetadataDate", XmpDate(now)));
            xmp.Set(new XElement(Xmp + "CreatorTool", Creator));
            xmp.Set(new XElement(Pdf + "Producer", Producer));
        }

        /// <summary>The XMP packet: one rdf:Description per namespace.</summary>
        internal static string Packet(XMPMeta xmp)
        {
            var registry = XMPMetaFactory.GetSchemaRegistry();
            var rdf = new XElement(Rdf + "RDF", new XAttribute(XNamespace.Xmlns + "rdf", Rdf.NamespaceName));
            foreach (var group in xmp.Properties.GroupBy(p => p.Name.Namespace))
            {
                var description = new XElement(Rdf + "Description", new XAttribute(Rdf + "about", ""));
                var used = group.SelectMany(p => p.DescendantsAndSelf())
                    .SelectMany(e => e.Attributes().Select(a => a.Name.Namespace).Prepend(e.Name.Namespace))
                    .Where(ns => ns != XNamespace.None && ns != Rdf && ns != XNamespace.Xml)
                    .Distinct();
                foreach (var ns in used)
                    description.Add(new XAttribute(XNamespace.Xmlns + registry.PrefixFor(ns.NamespaceName), ns.NamespaceName));
                foreach (var property in group) description.Add(Detach(property));
                rdf.Add(description);
            }
            var meta = new XElement(X + "xmpmeta", new XAttribute(XNamespace.Xmlns + "x", X.NamespaceName), rdf);
            return "<?xpacket begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\n" + meta + "\n<?xpacket end=\"w\"?>";
        }

        /// <summary>
        /// Replaces the catalog's /Metadata stream of a written file (classic cross-reference table, as PDFsharp writes
        /// it) with an uncompressed stream holding <paramref name="packet"/>, and moves the offsets after it.
        /// </summary>
        internal static void ReplaceMetadata(string fileName, string packet)
        {
            var bytes = File.ReadAllBytes(fileName);
            var text = Encoding.Latin1.GetString(bytes);
            static iText.Kernel.Exceptions.PdfException Fail(string why) => new("The XMP metadata could not be written: " + why);

            var startxrefAt = text.LastIndexOf("startxref", StringComparison.Ordinal);
            var startxrefMatch = Regex.Match(text[startxrefAt..], @"^startxref\s+(\d+)");
            if (startxrefAt < 0 || !startxrefMatch.Success) throw Fail("no startxref.");
            var xrefAt = int.Parse(startxrefMatch.Groups[1].Value, CultureInfo.InvariantCulture);
            if (!text.AsSpan(xrefAt).StartsWith("xref")) throw Fail("no cross-reference table.");

            // Entries: object number -> (offset, position of the entry in the file).
            var entries = new Dictionary<int, (int Offset, int At)>();
            var pos = xrefAt + 4;
            while (true)
            {
                var head = Regex.Match(text[pos..], @"^\s*(\d+) (\d+)[ \t]*\r?\n");
                if (!head.Success) break;
                int first = int.Parse(head.Groups[1].Value), count = int.Parse(head.Groups[2].Value);
                pos += head.Length;
                for (var n = 0; n < count; n++, pos += 20)
                    if (text[pos + 17] == 'n') entries[first + n] = (int.Parse(text.Substring(pos, 10), CultureInfo.InvariantCulture), pos);
            }
            var trailer = text[pos..];
            var root = Regex.Match(trailer, @"/Root\s+(\d+)\s+\d+\s+R");
            if (!root.Success || !entries.TryGetValue(int.Parse(root.Groups[1].Value), out var catalog)) throw Fail("no catalog.");
            var catalogText = text[catalog.Offset..text.IndexOf("endobj", catalog.Offset, StringComparison.Ordinal)];
            var metadata = Regex.Match(catalogText, @"/Metadata\s+(\d+)\s+\d+\s+R");
            if (!metadata.Success || !entries.TryGetValue(int.Parse(metadata.Groups[1].Value), out var old)) throw Fail("no metadata stream.");
            var endstream = text.IndexOf("endstream", old.Offset, StringComparison.Ordinal);
            var oldEnd = text.IndexOf("endobj", endstream, StringComparison.Ordinal) + "endobj".Length;

            var data = Encoding.UTF8.GetBytes(packet);
            var replacement = new MemoryStream();
            void Write(string s) { var b = Encoding.Latin1.GetBytes(s); replacement.Write(b, 0, b.Length); }
            Write($"{metadata.Groups[1].Value} 0 obj\n<</Type/Metadata/Subtype/XML/Length {data.Length}>>\nstream\n");
            replacement.Write(data, 0, data.Length);
            Write("\nendstream\nendobj");
            var delta = (int)replacement.Length - (oldEnd - old.Offset);

            var result = new MemoryStream();
            result.Write(bytes, 0, old.Offset);
            replacement.WriteTo(result);
            result.Write(bytes, oldEnd, bytes.Length - oldEnd);
            var patched = result.ToArray();
            foreach (var (offset, at) in entries.Values)
                if (offset > old.Offset)
                    Encoding.Latin1.GetBytes((offset + delta).ToString("D10", CultureInfo.InvariantCulture)).CopyTo(patched, at + delta);
            var tail = Encoding.Latin1.GetBytes($"startxref\n{xrefAt + delta}\n%%EOF\n");
            var keep = startxrefAt + delta;
            var final = new byte[keep + tail.Length];
            Array.Copy(patched, final, keep);
            tail.CopyTo(final, keep);
            File.WriteAllBytes(fileName, final);
        }
    }
}

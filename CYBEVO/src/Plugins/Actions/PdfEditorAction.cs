/*
 * Applies an ordered list of operations to one source PDF in a single iText session and reports
 * one result row per operation, plus the text, form values and files the operations produced.
 * ExecuteAsync resolves variables in a copy of the definition and then runs a Job on a worker
 * thread. The Job validates the input, opens the source (with a writer when any operation edits
 * it), runs the operations in order and stops at the first failure. Every file it writes goes
 * first to a staged ".part" file, which is moved over its target only after all operations
 * succeeded and is deleted otherwise. The static page-list and form-field helpers are shared by
 * the operations.
 */
using System.Globalization;
using System.IO;
using Path = System.IO.Path;
using System.IO.Enumeration;
using System.Text;
using System.Text.RegularExpressions;
using iText.Forms;
using iText.Forms.Fields;
using iText.IO.Font;
using iText.IO.Font.Constants;
using iText.Kernel.Colors;
using iText.Kernel.Exceptions;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Canvas.Parser;
using iText.Kernel.Pdf.Extgstate;
using iText.Kernel.Pdf.Xobject;
using iText.Layout;
using iText.Layout.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Helpers;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions
{
    public class PdfEditorAction : BaseAction<PdfEditorDefinition>, IHasSchema
    {
        /// <summary>
        /// Added to a target path to name its staged copy. The Job moves "x.pdf.part" onto "x.pdf"
        /// only at commit, so a failed run leaves no half-written target behind.
        /// </summary>
        private const string PartSuffix = ".part";

        /// <summary>
        /// Canonical spellings. Run accepts an Op in any letter case but maps it to the entry here,
        /// and that entry then drives the dispatch switch and the "Op" column of each result row.
        /// </summary>
        public static readonly string[] OperationNames =
        {
            "Merge", "RemovePages", "Rotate", "Reorder", "ExtractPages", "Split",
            "ExtractText", "FillForm", "ExtractForm", "Stamp", "Overlay"
        };

        /// <summary>
        /// Operations that change the document itself. If at least one is present, the source is
        /// opened with a writer and saved as OutputPath. Otherwise it is opened read-only and only
        /// side files, text or form values come out.
        /// </summary>
        private static readonly HashSet<string> Editing = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Merge", "RemovePages", "Rotate", "Reorder", "FillForm", "Stamp", "Overlay"
        };

        /// <summary>
        /// Stamp positions, matched ignoring case. A missing Position falls back to Center, while
        /// an unknown one is an error.
        /// </summary>
        public static readonly string[] Positions =
        {
            "TopLeft", "TopCenter", "TopRight", "Center", "BottomLeft", "BottomCenter", "BottomRight"
        };

        public override string AgentType => "PdfEditor";
        public override string Version => "1.0.0";

        public JObject InputSchema => Definition.InputSchema;
        public JObject OutputSchema => Definition.OutputSchema;

        /// <summary>
        /// Never throws for a failed operation: the failure is recorded in Status and Errors. A
        /// cancellation is marked "Cancelled" and rethrown. In both cases the finally block still
        /// publishes the partial result rows.
        /// </summary>
        public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
        {
            var result = CreateResult(JObject.FromObject(Definition));
            var response = new JObject();
            var results = new JArray();
            var meta = new JObject();

            try
            {
                var resolver = HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), true);
                // A JSON round trip gives a separate object, so resolving variables in place fills
                // in this run's values without changing the stored Definition. Each operation is
                // then resolved as an object of its own.
                var def = JObject.FromObject(Definition).ToObject<PdfEditorDefinition>() ?? new PdfEditorDefinition();
                await resolver.ResolveObjectAsync(def, ct);
                foreach (var op in def.Operations) await resolver.ResolveObjectAsync(op, ct);

                meta["Source"] = def.Source;
                meta["ReplaceSource"] = def.ReplaceSource;
                meta["Operations"] = def.Operations.Count;

                App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
                {
                    Event = "PdfEditorStart",
                    Source = def.Source,
                    Operations = string.Join(", ", def.Operations.Select(o => o.Op))
                }));

                // The Job does blocking file and iText work, so it runs on a pool thread. Between
                // operations and pages it checks the token itself and throws
                // OperationCanceledException, which reaches the catch below.
                await Task.Run(() => new Job(def, response, results, ct).Run(), ct);

                // Reached only when Run returned, i.e. every operation succeeded and every staged
                // file was moved.
                result.Status.State = "Completed";
            }
            catch (OperationCanceledException) { result.Status.State = "Cancelled"; throw; }
            catch (Exception ex)
            {
                // Any other exception, including the Job's "Operation n (Name): …" error and
                // validation errors thrown before any file is touched, ends the action as Failed.
                // The innermost message is kept.
                result.Status.State = "Failed";
                result.Status.Errors.Add(ex.GetBaseException().Message);
                App.Logger?.Log(LogLevel.Error, wf.Name, AgentType, LogJson.Obj(new { Event = "PdfEditorError", Error = ex.GetBaseException().Message }));
            }
            finally
            {
                // Runs on success, failure and cancellation alike. Rows recorded before a failure
                // stay visible, and the counts come from the rows' Status. Example: operations 1
                // and 2 succeed and 3 fails, giving SuccessCount 2, ErrorCount 1 and state Failed.
                // Because the Job stops at the first failure, at most one row says "Error".
                result.Status.MarkEnd();
                response["Results"] = results;
                response["SuccessCount"] = results.Count(r => (string?)r["Status"] == "OK");
                response["ErrorCount"] = results.Count(r => (string?)r["Status"] == "Error");
                result.Response = response;
                result.Meta = meta;
                // Published even for a cancelled run, so later actions can read the rows that
                // completed.
                ctx.SetActionOutput(this, result);
                App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
                {
                    Event = "PdfEditorEnd",
                    State = result.Status.State,
                    OutputPath = response["OutputPath"],
                    ElapsedSeconds = result.Status.ElapsedSeconds
                }));
            }

            return result;
        }

        #region one editing session

        /// <summary>
        /// One run over one source. State shared across operations: the staged writes in _pending,
        /// the final paths in _files, the text collected by every ExtractText, and the values
        /// merged by every ExtractForm. A Job is used for a single Run.
        /// </summary>
        private sealed class Job
        {
            private readonly PdfEditorDefinition _def;
            private readonly JObject _response;
            private readonly JArray _results;
            private readonly CancellationToken _ct;
            private readonly bool _overwrite;
            private JObject? _fields;
            /// <summary>
            /// Pairs of (final target, staged ".part" path). WritePages appends side files here;
            /// the edited document is put in front after it closes. The commit loop and the cleanup
            /// both walk this list.
            /// </summary>
            private readonly List<(string Target, string Part)> _pending = new();
            private readonly JArray _files = new();
            private readonly StringBuilder _text = new();
            private string _source = "";
            private string _outputFolder = "";

            /// <summary>
            /// IfExists is trimmed and compared in lower case, and empty means Overwrite. Any other
            /// value throws here, before the source is even checked.
            /// </summary>
            public Job(PdfEditorDefinition def, JObject response, JArray results, CancellationToken ct)
            {
                _def = def; _response = response; _results = results; _ct = ct;
                var exists = (def.IfExists ?? "").Trim().ToLowerInvariant();
                exists = exists.Length > 0 ? exists : "overwrite";
                if (exists is not ("overwrite" or "error")) throw new ArgumentException($"Unknown IfExists '{def.IfExists}'. Use Overwrite or Error.");
                _overwrite = exists == "overwrite";
            }

            /// <summary>
            /// The order matters. All Op names are validated before the document opens, so an
            /// unknown Op at position 5 fails before any edit. Targets are decided next, then the
            /// operations run against one open document, then it is closed, and only then are
            /// staged files moved into place.
            /// </summary>
            public void Run()
            {
                _source = ConverterHelper.NormalizePath(_def.Source ?? "");
                if (_source.Length == 0) throw new ArgumentException("Source is empty: give the PDF to edit.");
                if (!File.Exists(_source)) throw new FileNotFoundException("Source PDF not found: " + _source);
                // Made absolute so that merge files, overlays and outputs resolve relative to the
                // source's folder, and so the comparison with Output below is reliable.
                _source = Path.GetFullPath(_source);
                if (_def.Operations.Count == 0) throw new ArgumentException("Operations is empty: add at least one operation.");
                for (var i = 0; i < _def.Operations.Count; i++)
                {
                    var op = (_def.Operations[i].Op ?? "").Trim();
                    if (!OperationNames.Contains(op, StringComparer.OrdinalIgnoreCase))
                        throw new ArgumentException($"Operation {i + 1}: unknown Op '{op}'. Use {string.Join(", ", OperationNames)}.");
                }

                var jobFolder = Path.GetDirectoryName(_source) ?? "";
                // A relative OutputFolder is taken from the source folder. Only ExtractPages and
                // Split write there; the edited document goes next to the source unless Output
                // says otherwise.
                _outputFolder = string.IsNullOrWhiteSpace(_def.OutputFolder) ? jobFolder : Path.GetFullPath(Path.Combine(jobFolder, ConverterHelper.NormalizePath(_def.OutputFolder)));

                // Op cannot be null here, because the validation loop rejected anything outside
                // OperationNames, including an empty Op.
                var edits = _def.Operations.Any(o => Editing.Contains(o.Op.Trim()));
                string? document = null;
                if (edits)
                {
                    // Edited in place when ReplaceSource is set, or when Output is empty and
                    // WorkflowFileHelper.IsJobFolder reports the source folder as a job folder.
                    // Otherwise the result is Output, or by default "invoice_edited.pdf" for
                    // "invoice.pdf", next to the source.
                    var inPlace = _def.ReplaceSource || (string.IsNullOrWhiteSpace(_def.Output) && WorkflowFileHelper.IsJobFolder(jobFolder));
                    document = inPlace ? _source : Target(jobFolder, _def.Output, "%filenamewithoutextension%_edited.pdf");
                    // An Output that resolves to the source itself (compared ignoring case) is
                    // refused unless ReplaceSource is set.
                    if (!inPlace && string.Equals(document, _source, StringComparison.OrdinalIgnoreCase))
                        throw new ArgumentException("Output is the source file. Set ReplaceSource to overwrite the source.");
                    // Checked early so that IfExists Error fails before any work is done. It is
                    // checked again at commit time.
                    if (!inPlace) CheckTarget(document);
                }

                try
                {
                    // Even in place, the writer goes to "source.pdf.part", because the reader
                    // still holds the source while the writer works. The source is replaced only
                    // after Close.
                    var part = document is null ? null : document + PartSuffix;
                    // With document null the PDF opens without a writer, and read-only operations
                    // work on it unchanged.
                    var doc = Open(part);
                    int pageCount;
                    try
                    {
                        for (var i = 0; i < _def.Operations.Count; i++)
                        {
                            _ct.ThrowIfCancellationRequested();
                            var op = _def.Operations[i];
                            // Every operation sees the document as the earlier operations left it.
                            // For example, ExtractPages after Rotate copies the rotated pages.
                            var name = OperationNames.First(n => n.Equals(op.Op.Trim(), StringComparison.OrdinalIgnoreCase));
                            JObject outcome;
                            try
                            {
                                // The default arm is Stamp: it is the one validated name not
                                // listed above.
                                outcome = name switch
                                {
                                    "Merge" => Merge(doc, op),
                                    "RemovePages" => RemovePages(doc, op),
                                    "Rotate" => Rotate(doc, op),
                                    "Reorder" => Reorder(doc, op),
                                    "ExtractPages" => ExtractPages(doc, op),
                                    "Split" => Split(doc, op),
                                    "ExtractText" => ExtractText(doc, op),
                                    "FillForm" => FillForm(doc, op),
                                    "ExtractForm" => ExtractForm(doc),
                                    "Overlay" => Overlay(doc, op),
                                    _ => Stamp(doc, op)
                                };
                            }
                            catch (Exception ex) when (ex is not OperationCanceledException)
                            {
                                // Records the error row, then rethrows with the operation's
                                // position so the Failed message names it. Cancellation is not
                                // caught here and passes through untouched.
                                var message = ex.GetBaseException().Message;
                                _results.Add(new JObject { ["Op"] = name, ["Status"] = "Error", ["Message"] = message });
                                throw new InvalidOperationException($"Operation {i + 1} ({name}): {message}");
                            }
                            var row = new JObject { ["Op"] = name, ["Status"] = "OK", ["Message"] = "" };
                            // Merges the operation's own fields (Pages, File, Parts…) into the row
                            // after Op, Status and Message.
                            row.Merge(outcome);
                            _results.Add(row);
                        }
                        // Read before Close, because the page count is taken from the open
                        // document.
                        pageCount = doc.GetNumberOfPages();
                    }
                    catch
                    {
                        // Closes the document on any failure so the staged file is released and
                        // the cleanup can delete it. A second error from Close is swallowed so
                        // that the original exception propagates.
                        try { doc.Close(); } catch { }
                        throw;
                    }
                    doc.Close();

                    // Put first so the edited document is moved before any side files.
                    if (document is not null && part is not null) _pending.Insert(0, (document, part));
                    foreach (var (target, staged) in _pending)
                    {
                        // The source is skipped because replacing it is the point. For other
                        // targets the IfExists Error check is repeated, because File.Move with
                        // overwrite would otherwise replace a file that appeared during the run.
                        if (target != _source) CheckTarget(target);
                        File.Move(staged, target, overwrite: true);
                    }

                    _response["OutputPath"] = document ?? "";
                    _response["PageCount"] = pageCount;
                    _response["Files"] = _files;
                    // Text is present whenever an ExtractText operation ran, even when its pages
                    // held no text. Fields is present only after an ExtractForm.
                    if (_def.Operations.Any(o => o.Op.Trim().Equals("ExtractText", StringComparison.OrdinalIgnoreCase))) _response["Text"] = _text.ToString();
                    if (_fields is not null) _response["Fields"] = _fields;
                }
                finally
                {
                    foreach (var (_, staged) in _pending) TryDelete(staged);
                    if (document is not null) TryDelete(document + PartSuffix);
                }
            }

            /// <summary>
            /// The reader is closed on every failure path, because no PdfDocument took ownership of
            /// it. An owner-password refusal is recognised only by its message text.
            /// </summary>
            private PdfDocument Open(string? part)
            {
                var reader = new PdfReader(_source);
                try
                {
                    if (part is null) return new PdfDocument(reader);
                    // Lets Output name a folder that does not exist yet.
                    Directory.CreateDirectory(Path.GetDirectoryName(part)!);
                    return new PdfDocument(reader, new PdfWriter(part));
                }
                catch (BadPasswordException)
                {
                    reader.Close();
                    throw new InvalidOperationException("The PDF is password-protected; PdfEditor cannot open it.");
                }
                catch (iText.Kernel.Exceptions.PdfException ex) when (ex.Message.Contains("owner password", StringComparison.OrdinalIgnoreCase))
                {
                    reader.Close();
                    throw new InvalidOperationException("The PDF is protected against changes (owner password); PdfEditor cannot edit it.");
                }
                catch
                {
                    reader.Close();
                    throw;
                }
            }

            #region edits

            /// <summary>
            /// AtStart inserts before page 1 and keeps the files in order by advancing the insert
            /// position. Example: a 3-page document with A (2 pages) and B (1 page) becomes A1, A2,
            /// B1 and then the original pages 4–6. Otherwise each file is appended at the end.
            /// PdfPageFormCopier carries form fields along with the pages.
            /// </summary>
            private JObject Merge(PdfDocument doc, PdfEditorOperation op)
            {
                var files = MergeFiles(op.Files);
                var page = 1;
                var added = 0;
                foreach (var file in files)
                {
                    _ct.ThrowIfCancellationRequested();
                    // Each added PDF is opened read-only and disposed once its pages are copied.
                    using var part = new PdfDocument(new PdfReader(file));
                    var count = part.GetNumberOfPages();
                    if (op.AtStart)
                    {
                        part.CopyPagesTo(1, count, doc, page, new PdfPageFormCopier());
                        page += count;
                    }
                    else part.CopyPagesTo(1, count, doc, new PdfPageFormCopier());
                    added += count;
                }
                return new JObject { ["Files"] = new JArray(files), ["PagesAdded"] = added };
            }

            private List<string> MergeFiles(string? spec)
            {
                var files = new List<string>();
                // Entries are separated by ';' and taken relative to the source folder, e.g.
                // "cover.pdf; scans\*.pdf". Only the file-name part may hold '*' or '?'.
                foreach (var value in (spec ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    var resolved = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_source) ?? "", ConverterHelper.NormalizePath(value)));
                    var name = Path.GetFileName(resolved);
                    if (name.IndexOfAny(new[] { '*', '?' }) >= 0)
                    {
                        var folder = Path.GetDirectoryName(resolved) ?? "";
                        if (!Directory.Exists(folder)) throw new DirectoryNotFoundException("Folder not found: " + folder);
                        // Matches are sorted by name ignoring case, so a wildcard adds files in a
                        // fixed order. A pattern that matches nothing is an error rather than
                        // being skipped.
                        var matches = Directory.EnumerateFiles(folder)
                            .Where(f => FileSystemName.MatchesSimpleExpression(name.AsSpan(), Path.GetFileName(f).AsSpan(), ignoreCase: true))
                            .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
                        if (matches.Count == 0) throw new FileNotFoundException("No file matches '" + resolved + "'.");
                        files.AddRange(matches);
                    }
                    else
                    {
                        if (!File.Exists(resolved)) throw new FileNotFoundException("File not found: " + resolved);
                        files.Add(resolved);
                    }
                }
                if (files.Count == 0) throw new ArgumentException("Files is empty: give the PDF(s) to add.");
                return files;
            }

            /// <summary>
            /// Pages are removed from the highest number down, so the lower numbers still point at
            /// the right pages. Example: removing "2,4" from 5 pages removes page 4 first, then
            /// page 2, leaving the original pages 1, 3 and 5.
            /// </summary>
            private JObject RemovePages(PdfDocument doc, PdfEditorOperation op)
            {
                if (string.IsNullOrWhiteSpace(op.Pages)) throw new ArgumentException("Pages is empty: give the pages to remove.");
                var count = doc.GetNumberOfPages();
                var remove = PdfEditorAction.Selection(op.Pages, count);
                // Selection has already removed duplicates and checked the range, so a count equal
                // to the page count means every page would go.
                if (remove.Count >= count) throw new ArgumentException("This would remove every page; a PDF needs at least one.");
                foreach (var p in remove.OrderByDescending(p => p)) doc.RemovePage(p);
                return new JObject { ["Pages"] = Describe(remove), ["PageCount"] = doc.GetNumberOfPages() };
            }

            private JObject Rotate(PdfDocument doc, PdfEditorOperation op)
            {
                // Accepts any multiple of 90 except multiples of 360, so 0 and 360 are refused and
                // 450 is accepted. The turn is normalised into 0–359, e.g. -90 becomes 270, and
                // added to each page's existing rotation modulo 360.
                if (op.Degrees % 90 != 0 || op.Degrees % 360 == 0) throw new ArgumentException($"Degrees must be 90, 180, 270 or -90, not {op.Degrees}.");
                var turn = ((op.Degrees % 360) + 360) % 360;
                var pages = PdfEditorAction.Selection(op.Pages, doc.GetNumberOfPages());
                foreach (var p in pages)
                {
                    var page = doc.GetPage(p);
                    page.SetRotation((page.GetRotation() + turn) % 360);
                }
                return new JObject { ["Pages"] = Describe(pages), ["Degrees"] = turn };
            }

            private JObject Reorder(PdfDocument doc, PdfEditorOperation op)
            {
                var count = doc.GetNumberOfPages();
                var spec = (op.Order ?? "").Trim();
                if (spec.Length == 0) throw new ArgumentException("Order is empty: give the new order, e.g. '3,1,2' or 'reverse'.");
                // "reverse" gives count…1. Any other text keeps its written order through
                // PageList, so the duplicate check below can see repeats.
                var order = spec.Equals("reverse", StringComparison.OrdinalIgnoreCase) ? Enumerable.Range(1, count).Reverse().ToList() : PageList(spec, count);
                var duplicated = order.GroupBy(p => p).FirstOrDefault(g => g.Count() > 1);
                if (duplicated is not null) throw new ArgumentException($"Page {duplicated.Key} appears twice in Order.");
                // Pages left out of Order keep their relative order behind the named ones. With 5
                // pages, "3,1" becomes 3,1,2,4,5.
                order.AddRange(Enumerable.Range(1, count).Except(order));

                // current mirrors the document's page order after each move. Positions 1..i
                // already hold order[0..i-1] and Order has no duplicates, so the wanted page is
                // never in front of position i+1. Trace for 3,1,2,4,5: page 3 moves to position 1,
                // and the rest are already in place.
                var current = Enumerable.Range(1, count).ToList();
                for (var i = 0; i < order.Count; i++)
                {
                    var from = current.IndexOf(order[i]) + 1;
                    if (from == i + 1) continue;
                    doc.MovePage(from, i + 1);
                    current.RemoveAt(from - 1);
                    current.Insert(i, order[i]);
                }
                return new JObject { ["Order"] = string.Join(",", order) };
            }

            private JObject ExtractPages(PdfDocument doc, PdfEditorOperation op)
            {
                if (string.IsNullOrWhiteSpace(op.Pages)) throw new ArgumentException("Pages is empty: give the pages to extract.");
                // Keeps the written order but drops repeats after their first occurrence, so
                // "3,1,3" extracts pages 3 and 1. The default file is "<name>_pages.pdf" in
                // OutputFolder.
                var pages = PdfEditorAction.PageList(op.Pages, doc.GetNumberOfPages()).Distinct().ToList();
                var target = Target(_outputFolder, op.FileName, "%filenamewithoutextension%_pages.pdf");
                WritePages(doc, pages, target);
                return new JObject { ["Pages"] = Describe(pages), ["File"] = target };
            }

            private JObject Split(PdfDocument doc, PdfEditorOperation op)
            {
                int count = doc.GetNumberOfPages();
                var breaks = new List<int> { 1 };
                // Each listed page starts a new part; page 1 is always a start and is filtered
                // from the list. Without SplitBefore, Every (0 or less means 1) sets the part
                // size. With 10 pages and Every 4 the starts are 1, 5 and 9, giving parts 1–4, 5–8
                // and 9–10.
                if (!string.IsNullOrWhiteSpace(op.SplitBefore)) breaks.AddRange(PdfEditorAction.Selection(op.SplitBefore, count).Where(p => p > 1));
                else
                {
                    var every = op.Every <= 0 ? 1 : op.Every;
                    for (var first = 1 + every; first <= count; first += every) breaks.Add(first);
                }
                var starts = breaks.Distinct().OrderBy(p => p).ToList();
                var pattern = string.IsNullOrWhiteSpace(op.FileName) ? "%filenamewithoutextension%_%part%.pdf" : op.FileName;
                // Part numbers are zero-padded to at least two digits, more when needed: 3 parts
                // give 01–03 and 120 parts give 001–120.
                var digits = Math.Max(2, starts.Count.ToString().Length);
                var parts = new JArray();
                var targets = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                for (var i = 0; i < starts.Count; i++)
                {
                    _ct.ThrowIfCancellationRequested();
                    var from = starts[i];
                    var to = i + 1 < starts.Count ? starts[i + 1] - 1 : count;
                    var value = pattern
                        .Replace("%part%", (i + 1).ToString().PadLeft(digits, '0'), StringComparison.OrdinalIgnoreCase)
                        .Replace("%from%", from.ToString(), StringComparison.OrdinalIgnoreCase)
                        .Replace("%to%", to.ToString(), StringComparison.OrdinalIgnoreCase);
                    var target = Target(_outputFolder, value, value);
                    // A FileName without %part%, %from% or %to% would give every part the same
                    // path. This is caught before the second part is written.
                    if (!targets.Add(target)) throw new ArgumentException("Two parts would be written to '" + target + "'. Put %part% (or %from%) into FileName.");
                    WritePages(doc, Enumerable.Range(from, to - from + 1).ToList(), target);
                    parts.Add(new JObject { ["From"] = from, ["To"] = to, ["File"] = target });
                }
                return new JObject { ["Parts"] = parts };
            }

            /// <summary>
            /// Registers the staged file in _pending before writing, so even a partly written
            /// ".part" is deleted by the cleanup. Refuses a target that an earlier operation
            /// already claimed. _files lists the final paths, which appear only at commit.
            /// </summary>
            private void WritePages(PdfDocument doc, List<int> pages, string target)
            {
                CheckTarget(target);
                if (_pending.Any(p => string.Equals(p.Target, target, StringComparison.OrdinalIgnoreCase))) throw new ArgumentException("'" + target + "' is already written by an earlier operation.");
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);
                var staged = target + PartSuffix;
                _pending.Add((target, staged));
                var output = new PdfDocument(new PdfWriter(staged));
                try { doc.CopyPagesTo(pages, output, new PdfPageFormCopier()); }
                catch { try { output.Close(); } catch { } throw; }
                output.Close();
                _files.Add(target);
            }

            private JObject ExtractText(PdfDocument doc, PdfEditorOperation op)
            {
                var pages = PdfEditorAction.Selection(op.Pages, doc.GetNumberOfPages());
                var text = new StringBuilder();
                // Pages come in ascending order, each separated by one newline. The strategy
                // orders text by its position on the page.
                foreach (var p in pages)
                {
                    _ct.ThrowIfCancellationRequested();
                    if (text.Length > 0) text.Append('\n');
                    text.Append(PdfTextExtractor.GetTextFromPage(doc.GetPage(p), new iText.Kernel.Pdf.Canvas.Parser.Listener.LocationTextExtractionStrategy()));
                }
                var value = text.ToString();
                // Every ExtractText also adds to the shared Text of the response, again separated
                // by a newline.
                if (_text.Length > 0) _text.Append('\n');
                _text.Append(value);
                return new JObject { ["Pages"] = Describe(pages), ["Characters"] = value.Length, ["Text"] = value };
            }

            private JObject ExtractForm(PdfDocument doc)
            {
                var values = new JObject();
                // Values are read from the document as it stands now, so after a FillForm they
                // show the filled values.
                foreach (var field in PdfEditorAction.ReadFields(doc)) values[field.Name] = field.Value;
                if (_fields is null) _fields = new JObject();
                // Several ExtractForm operations accumulate. For a name seen twice, the later
                // value replaces the earlier one.
                _fields.Merge(values);
                return new JObject { ["Count"] = values.Count, ["Fields"] = values };
            }

            private JObject FillForm(PdfDocument doc, PdfEditorOperation op)
            {
                if (op.Fields is null || op.Fields.Count == 0) throw new ArgumentException("Fields is empty: give the field names and their values.");
                var acro = PdfAcroForm.GetAcroForm(doc, false) ?? throw new InvalidOperationException("The PDF has no form fields.");
                // Field names are matched exactly, including case. These are the same names
                // ExtractForm reports, and an unknown name lists the first 15 known ones.
                var fields = PdfEditorAction.ReadFields(doc).ToDictionary(f => f.Name, StringComparer.Ordinal);
                foreach (var (name, value) in op.Fields)
                {
                    if (!fields.TryGetValue(name, out var field) || acro.GetField(name) is not PdfFormField target)
                        throw new ArgumentException(fields.Count == 0
                            ? "Field '" + name + "' not found; the PDF has no form fields."
                            : $"Field '{name}' not found. Fields in the PDF: " + string.Join(", ", fields.Keys.Take(15)) + (fields.Count > 15 ? ", …" : ""));
                    // A JSON boolean becomes "True" or "False" and null becomes "". CheckBoxState
                    // compares in lower case, so true ends up as the box's on-state.
                    var text = value?.Type == JTokenType.Boolean ? ((bool)value).ToString() : value?.ToString() ?? "";
                    // Check boxes and radios need an appearance-state name, which the helpers map
                    // to. Text and choice fields take the text as given.
                    target.SetValue(field.Kind switch
                    {
                        "CheckBox" => CheckBoxState(field, text),
                        "Radio" => OptionOf(field, text),
                        _ => text
                    });
                }
                // Flattening happens once, after every field is set, and turns the fields into
                // fixed page content.
                if (op.Flatten) acro.FlattenFields();
                return new JObject { ["Filled"] = op.Fields.Count, ["Flatten"] = op.Flatten };
            }

            private static string CheckBoxState(FormFieldInfo field, string value)
            {
                var normal = value.Trim();
                // An exact state name (ignoring case) wins, and the PDF's spelling is returned.
                // Otherwise the on-state is the first appearance state other than "Off", or "Yes"
                // when none is found. With states Off and Selected, "x" gives Selected, "no" gives
                // Off, and "maybe" is an error.
                var named = field.Options.FirstOrDefault(o => o.Equals(normal, StringComparison.OrdinalIgnoreCase));
                if (named is not null) return named;
                var on = field.Options.FirstOrDefault(o => o != "Off") ?? "Yes";
                return normal.ToLowerInvariant() switch
                {
                    "true" or "yes" or "on" or "ja" or "checked" or "1" or "x" => on,
                    "false" or "no" or "off" or "nein" or "0" or "" => "Off",
                    _ => throw new ArgumentException($"Check box '{field.Name}': '{value}' is neither true nor false.")
                };
            }

            private static string OptionOf(FormFieldInfo field, string value)
            {
                var normal = value.Trim();
                // Empty or "Off" clears the radio group. Any other value must match one of its
                // options ignoring case, and it is returned in the PDF's spelling.
                if (normal.Length == 0 || normal.Equals("Off", StringComparison.OrdinalIgnoreCase)) return "Off";
                var option = field.Options.FirstOrDefault(o => o.Equals(normal, StringComparison.OrdinalIgnoreCase));
                if (option is null) throw new ArgumentException($"Field '{field.Name}': '{value}' is not one of {string.Join(", ", field.Options.Where(o => o != "Off"))}.");
                return option;
            }

            private JObject Stamp(PdfDocument doc, PdfEditorOperation op)
            {
                if (string.IsNullOrEmpty(op.Text)) throw new ArgumentException("Text is empty: give the text to stamp.");
                var position = PdfEditorAction.Positions.FirstOrDefault(p => p.Equals(op.Position?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (position is null)
                {
                    if (!string.IsNullOrWhiteSpace(op.Position)) throw new ArgumentException($"Unknown Position '{op.Position}'. Use {string.Join(", ", PdfEditorAction.Positions)}.");
                    position = "Center";
                }
                if (op.FontSize <= 0 || op.FontSize > 500) throw new ArgumentException($"FontSize must be between 1 and 500, not {op.FontSize}.");
                if (op.Opacity is < 0 or > 100) throw new ArgumentException($"Opacity must be between 0 and 100, not {op.Opacity}.");
                var color = ParseColor(op.Color);
                var font = StampFont(doc, op.Bold);
                // Margin is in millimetres and is turned into PDF points: 10 mm × 72 / 25.4 ≈
                // 28.35 pt. Rotation is in degrees and is turned into radians for ShowTextAligned.
                var margin = op.Margin * 72f / 25.4f;
                var angle = (float)(op.Rotation * Math.PI / 180);
                // A literal backslash-n typed in the text becomes a line break.
                var text = op.Text.Replace("\\n", "\n");
                var total = doc.GetNumberOfPages();
                var pages = PdfEditorAction.Selection(op.Pages, total);
                foreach (var p in pages)
                {
                    _ct.ThrowIfCancellationRequested();
                    var page = doc.GetPage(p);
                    var box = page.GetCropBox();
                    var width = box.GetWidth();
                    var height = box.GetHeight();
                    // Coordinates below are laid out on the page as it is displayed. For a 595×842
                    // crop box with /Rotate 90, viewWidth is 842 and viewHeight is 595, so
                    // TopRight lands at the top right of the landscape view.
                    var turn = ((page.GetRotation() % 360) + 360) % 360;
                    var swapped = turn is 90 or 270;
                    var viewWidth = swapped ? height : width;
                    var viewHeight = swapped ? width : height;
                    // The second argument wraps the page's existing content, so graphics state
                    // left over in it does not shift or recolour the stamp.
                    var canvas = new PdfCanvas(page, true);
                    // Moves the origin to the crop box corner, then turns the axes to match the
                    // page's rotation, so (0,0)–(viewWidth,viewHeight) is the visible page.
                    canvas.SaveState().ConcatMatrix(1, 0, 0, 1, box.GetX(), box.GetY());
                    switch (turn)
                    {
                        case 90: canvas.ConcatMatrix(0, 1, -1, 0, width, 0); break;
                        case 180: canvas.ConcatMatrix(-1, 0, 0, -1, width, height); break;
                        case 270: canvas.ConcatMatrix(0, -1, 1, 0, 0, height); break;
                    }
                    // Only fill opacity is set, since the stamp is drawn as filled text. Opacity 0
                    // is allowed and makes the stamp invisible.
                    if (op.Opacity < 100) canvas.SetExtGState(new PdfExtGState().SetFillOpacity(op.Opacity / 100f));
                    var (x, y, align, valign) = position switch
                    {
                        "TopLeft" => (margin, viewHeight - margin, TextAlignment.LEFT, VerticalAlignment.TOP),
                        "TopCenter" => (viewWidth / 2, viewHeight - margin, TextAlignment.CENTER, VerticalAlignment.TOP),
                        "TopRight" => (viewWidth - margin, viewHeight - margin, TextAlignment.RIGHT, VerticalAlignment.TOP),
                        "BottomLeft" => (margin, margin, TextAlignment.LEFT, VerticalAlignment.BOTTOM),
                        "BottomCenter" => (viewWidth / 2, margin, TextAlignment.CENTER, VerticalAlignment.BOTTOM),
                        "BottomRight" => (viewWidth - margin, margin, TextAlignment.RIGHT, VerticalAlignment.BOTTOM),
                        _ => (viewWidth / 2, viewHeight / 2, TextAlignment.CENTER, VerticalAlignment.MIDDLE)
                    };
                    // Filled in per page: "Page %page% of %pages%" on page 2 of 7 reads "Page 2 of
                    // 7".
                    var shown = text.Replace("%page%", p.ToString(), StringComparison.OrdinalIgnoreCase).Replace("%pages%", total.ToString(), StringComparison.OrdinalIgnoreCase);
                    var overlay = new iText.Layout.Canvas(canvas, new Rectangle(0, 0, viewWidth, viewHeight));
                    overlay.SetFont(font).SetFontSize(op.FontSize).SetFontColor(color);
                    overlay.ShowTextAligned(shown, x, y, align, valign, angle);
                    overlay.Close();
                    // State is restored per page, so the transforms and opacity never carry over
                    // to the next page or to the page's own content.
                    canvas.RestoreState().Release();
                }
                return new JObject { ["Pages"] = Describe(pages) };
            }

            private static PdfFont StampFont(PdfDocument doc, bool bold)
            {
                // Uses Arial from the system font folder, embedded with Identity-H encoding, when
                // it is installed. Otherwise a standard Helvetica is used, which is not embedded.
                var installed = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), bold ? "arialbd.ttf" : "arial.ttf");
                return File.Exists(installed)
                    ? PdfFontFactory.CreateFont(installed, PdfEncodings.IDENTITY_H, PdfFontFactory.EmbeddingStrategy.PREFER_EMBEDDED, doc)
                    : PdfFontFactory.CreateFont(bold ? StandardFonts.HELVETICA_BOLD : StandardFonts.HELVETICA);
            }

            private static DeviceRgb ParseColor(string? value)
            {
                var hex = (value ?? "").Trim().TrimStart('#');
                if (hex.Length == 0) return new DeviceRgb(0, 0, 0);
                // Exactly six hex digits with an optional '#'; empty means black. "#C00000" splits
                // into red 192, green 0 and blue 0.
                if (hex.Length == 6 && int.TryParse(hex, NumberStyles.HexNumber, null, out var rgb)) return new DeviceRgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
                throw new ArgumentException("Color must be #RRGGBB (e.g. #C00000), not '" + value + "'.");
            }

            private JObject Overlay(PdfDocument doc, PdfEditorOperation op)
            {
                var raw = (op.OverlayFile ?? "").Trim();
                if (raw.Length == 0) throw new ArgumentException("OverlayFile is empty: give the PDF to lay over the pages, e.g. the letterhead.");
                var file = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_source) ?? "", ConverterHelper.NormalizePath(raw)));
                if (!File.Exists(file)) throw new FileNotFoundException("Overlay PDF not found: " + file);
                if (op.Opacity is < 0 or > 100) throw new ArgumentException($"Opacity must be between 0 and 100, not {op.Opacity}.");
                var pages = PdfEditorAction.Selection(op.Pages, doc.GetNumberOfPages());
                using var source = OpenOverlay(file);
                var sheets = source.GetNumberOfPages();
                // OverlayPage 0 means page by page. The i-th selected page, not page number i,
                // gets overlay page i+1, and the last overlay page repeats once they run out. With
                // a 2-page overlay and 5 selected pages the sheets are 1,2,2,2,2; with selection
                // "3-5", page 3 gets sheet 1.
                if (op.OverlayPage < 0 || op.OverlayPage > sheets) throw new ArgumentException($"OverlayPage {op.OverlayPage} does not exist; the overlay PDF has {sheets} page(s). 0 = page by page.");
                var cache = new Dictionary<int, (PdfFormXObject Sheet, int Turn)>();
                var used = new List<int>();
                for (var i = 0; i < pages.Count; i++)
                {
                    _ct.ThrowIfCancellationRequested();
                    var sheet = op.OverlayPage > 0 ? op.OverlayPage : Math.Min(i + 1, sheets);
                    // Each overlay page is copied into the document once as a form XObject and
                    // reused for every page that shows it.
                    if (!cache.TryGetValue(sheet, out var copy))
                    {
                        var source_page = source.GetPage(sheet);
                        copy = (source_page.CopyAsFormXObject(doc), ((source_page.GetRotation() % 360) + 360) % 360);
                        cache[sheet] = copy;
                    }
                    used.Add(sheet);
                    var page = doc.GetPage(pages[i]);
                    var box = page.GetCropBox();
                    var width = box.GetWidth();
                    var height = box.GetHeight();
                    var turn = ((page.GetRotation() % 360) + 360) % 360;
                    var swapped = turn is 90 or 270;
                    var viewWidth = swapped ? height : width;
                    var viewHeight = swapped ? width : height;
                    var raster = copy.Sheet.GetBBox().ToRectangle();
                    var rx = raster.GetX();
                    var ry = raster.GetY();
                    var rWidth = raster.GetWidth();
                    var rHeight = raster.GetHeight();
                    var sheetTurn = copy.Turn;
                    var sheetSwapped = sheetTurn is 90 or 270;
                    var sheetWidth = sheetSwapped ? rHeight : rWidth;
                    var sheetHeight = sheetSwapped ? rWidth : rHeight;
                    // The sheet is fitted inside the visible page keeping its aspect ratio, then
                    // centred. A 612×792 sheet on a 595×842 page gives scale ≈0.972, left 0 and
                    // bottom ≈36. A scale within 0.5% of 1 is snapped to 1 so near-equal sizes are
                    // not resampled.
                    var scale = Math.Min(viewWidth / sheetWidth, viewHeight / sheetHeight);
                    if (Math.Abs(scale - 1) < 0.005f) scale = 1;
                    var left = (viewWidth - sheetWidth * scale) / 2;
                    var bottom = (viewHeight - sheetHeight * scale) / 2;
                    // InFront draws on top of the page. Otherwise a content stream is inserted
                    // before the existing one, so a letterhead sits behind the page's text.
                    var canvas = op.InFront
                        ? new PdfCanvas(page, true)
                        : new PdfCanvas(page.NewContentStreamBefore(), page.GetResources(), doc);
                    canvas.SaveState().ConcatMatrix(1, 0, 0, 1, box.GetX(), box.GetY());
                    switch (turn)
                    {
                        // The page's coordinates on its unrotated paper
                        case 90: canvas.ConcatMatrix(0, 1, -1, 0, width, 0); break;
                        case 180: canvas.ConcatMatrix(-1, 0, 0, -1, width, height); break;
                        case 270: canvas.ConcatMatrix(0, -1, 1, 0, 0, height); break;
                    }
                    canvas.ConcatMatrix(scale, 0, 0, scale, left, bottom);
                    switch (copy.Turn)
                    {
                        // The same for the overlay sheet, so it stands up not sideways
                        case 90: canvas.ConcatMatrix(0, -1, 1, 0, 0, rWidth); break;
                        case 180: canvas.ConcatMatrix(-1, 0, 0, -1, rWidth, rHeight); break;
                        case 270: canvas.ConcatMatrix(0, 1, -1, 0, rHeight, 0); break;
                    }
                    // Sets both fill and stroke opacity, because an overlay page can contain lines
                    // as well as filled shapes.
                    if (op.Opacity < 100) canvas.SetExtGState(new PdfExtGState().SetFillOpacity(op.Opacity / 100f).SetStrokeOpacity(op.Opacity / 100f));
                    // The offset moves the bounding box's corner to the origin, so a sheet whose
                    // box does not start at (0,0) is still placed at left and bottom.
                    canvas.AddXObjectWithTransformationMatrix(copy.Sheet, 1, 0, 0, 1, -rx, -ry);
                    canvas.RestoreState().Release();
                }
                return new JObject { ["Pages"] = Describe(pages), ["OverlayPages"] = string.Join(",", used.Distinct()), ["File"] = file };
            }

            private static PdfDocument OpenOverlay(string file)
            {
                // The reader is closed if opening fails. On success the caller's using disposes
                // the document after all pages are drawn.
                var reader = new PdfReader(file);
                try { return new PdfDocument(reader); }
                catch (BadPasswordException) { reader.Close(); throw new InvalidOperationException("The overlay PDF is password-protected: " + file); }
                catch { reader.Close(); throw; }
            }

            #endregion

            private string Target(string folder, string? value, string fallback)
            {
                // Fills in the source's name parts. "%filename%.bak" for "report.pdf" gives
                // "report.pdf.bak". A relative result is taken from folder; an absolute one stands
                // on its own.
                var name = string.IsNullOrWhiteSpace(value) ? fallback : value!.Trim();
                name = name
                    .Replace("%filenamewithoutextension%", Path.GetFileNameWithoutExtension(_source), StringComparison.OrdinalIgnoreCase)
                    .Replace("%filename%", Path.GetFileName(_source), StringComparison.OrdinalIgnoreCase)
                    .Replace("%extension%", Path.GetExtension(_source), StringComparison.OrdinalIgnoreCase);
                return Path.GetFullPath(Path.Combine(folder, ConverterHelper.NormalizePath(name)));
            }

            private void CheckTarget(string target)
            {
                // Under IfExists Overwrite nothing is checked, and the later move replaces the
                // file.
                if (!_overwrite && File.Exists(target)) throw new IOException("'" + target + "' already exists (IfExists: Error).");
            }

            private static string Describe(List<int> pages) => string.Join(",", pages);

            private static void TryDelete(string file)
            {
                // Errors are swallowed so that cleanup in a finally block never hides the
                // exception that caused it.
                try { if (File.Exists(file)) File.Delete(file); } catch { }
            }
        }

        #endregion

        #region page lists and form fields

        /// <summary>
        /// The pages named by a page list - "1,3-5,last", "odd", "2-" or "all" - in ascending order without duplicates;
        /// every page when the list is empty.
        /// </summary>
        public static List<int> Selection(string? spec, int count)
        {
            // Example with 10 pages: "5,1-2,2" gives 1,2,5.
            if (string.IsNullOrWhiteSpace(spec)) return Enumerable.Range(1, count).ToList();
            return PageList(spec, count).Distinct().OrderBy(p => p).ToList();
        }

        /// <summary>
        /// The pages named by a page list in the order they are written, duplicates kept,
        /// because Reorder and ExtractPages need that order.
        /// </summary>
        public static List<int> PageList(string spec, int count)
        {
            // Terms arrive in lower case, so "LAST" also means the final page. Every page number
            // is range-checked, so a 12 in a 10-page PDF is an error rather than being dropped.
            int Page(string value)
            {
                var page = value == "last"
                    ? count
                    : int.TryParse(value, out var number)
                        ? number
                        : throw new ArgumentException($"'{value}' is not a page. Use numbers, ranges (2-4, 8-), last, odd, even or all.");
                if (page < 1 || page > count) throw new ArgumentException($"Page {page} does not exist; the PDF has {count} page(s).");
                return page;
            }

            var pages = new List<int>();
            // Commas, semicolons and whitespace all separate terms, so "1, 3-5 last" yields "1",
            // "3-5" and "last".
            foreach (var value in Regex.Split(spec.Trim(), @"\s*[,;]\s*|\s+").Where(v => v.Length > 0))
            {
                var term = value.ToLowerInvariant();
                switch (term)
                {
                    case "all": pages.AddRange(Enumerable.Range(1, count)); continue;
                    case "odd": pages.AddRange(Enumerable.Range(1, count).Where(p => p % 2 == 1)); continue;
                    case "even": pages.AddRange(Enumerable.Range(1, count).Where(p => p % 2 == 0)); continue;
                }
                var dash = term.IndexOf('-');
                if (dash < 0)
                {
                    pages.Add(Page(term));
                    continue;
                }
                var from = Page(term[..dash]);
                // "8-" runs to the last page, and a reversed range counts down. With 10 pages,
                // "2-4,8-" gives 2,3,4,8,9,10 and "5-3" gives 5,4,3.
                var end = dash == term.Length - 1 ? count : Page(term[(dash + 1)..]);
                pages.AddRange(from <= end ? Enumerable.Range(from, end - from + 1) : Enumerable.Range(end, from - end + 1).Reverse());
            }
            return pages;
        }

        /// <summary>
        /// The form the PDF holds; Job.ExtractForm describes it to the workflow.
        /// FillForm uses the same view, so the names an action reads are the names it fills in.
        /// </summary>
        public static List<FormFieldInfo> ReadFormFields(string file)
        {
            // Opened read-only and disposed after reading.
            using var doc = new PdfDocument(new PdfReader(file));
            return ReadFields(doc);
        }

        private static List<FormFieldInfo> ReadFields(PdfDocument doc)
        {
            var fields = new List<FormFieldInfo>();
            var acro = PdfAcroForm.GetAcroForm(doc, false);
            if (acro is null) return fields;
            foreach (var (name, field) in acro.GetAllFormFields())
            {
                // Only terminal fields hold values. Parents of grouped fields are skipped, so
                // names are the full names iText reports for the leaves.
                if (!field.IsTerminalFormField()) continue;
                var type = field.GetFormType()?.GetValue() ?? "";
                string kind;
                List<string> options;
                if (field is PdfButtonFormField button)
                {
                    // Push buttons hold no value and are left out. For check boxes and radios the
                    // options are their distinct appearance-state names, which usually include
                    // "Off".
                    if (button.IsPushButton()) continue;
                    kind = button.IsRadio() ? "Radio" : "CheckBox";
                    options = (field.GetAppearanceStates() ?? Array.Empty<string>()).Distinct().ToList();
                }
                else if (type == PdfName.Ch.GetValue())
                {
                    kind = "Choice";
                    options = ChoiceOptions(field.GetOptions());
                }
                else if (type == PdfName.Tx.GetValue()) { kind = "Text"; options = new List<string>(); }
                else continue;
                fields.Add(new FormFieldInfo(name, kind, field.GetValueAsString() ?? "", options));
            }
            return fields;
        }

        /// "Options" of a Choice field, each entry either [export, label] or just the label, as text.
        private static List<string> ChoiceOptions(PdfArray? options)
        {
            var result = new List<string>();
            if (options is null) return result;
            for (var i = 0; i < options.Size(); i++)
            {
                var entry = options.Get(i);
                // A plain string entry is kept as it is. For an [export, label] pair only the
                // export value is kept.
                if (entry is PdfString text) result.Add(text.ToUnicodeString());
                else if (entry is PdfArray pair && pair.Size() > 0 && pair.GetAsString(0) is { } export) result.Add(export.ToUnicodeString());
            }
            return result;
        }

        #endregion
    }
}

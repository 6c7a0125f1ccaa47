/*
 * Turns JSON invoice data into a UN/CEFACT CII XRechnung XML file. It can then check that file
 * with the KoSIT validator and embed it as factur-x.xml in a PDF/A-3B copy of a source PDF.
 * RunAsync drives each step in order: it resolves Heroes placeholders in the Definition, loads the
 * invoice through LoadInvoiceAsync, normalizes and validates it through XRechnungCatalog, and
 * writes the XML from BuildCii. It then hands the written file to ValidateWithKositAsync and
 * ConvertToPdfA3, with file names from ResolveFileNameAsync. All steps append to the shared
 * validationErrors and validationWarnings arrays. A thrown exception ends the run as Failed, while
 * most ZUGFeRD problems and non-fatal KoSIT rejections only add warnings.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Filespec;
using iText.Kernel.XMP;
using iText.Pdfa;
using Newtonsoft.Json.Linq;
using CYBEVO.Helpers;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>Build and validate XRechnung e-invoices (UN/CEFACT CII).</summary>
    public class XRechnungAction : BaseAction<XRechnungActionDefinition>, IHasSchema
    {
        /// <summary>
        /// Serves both as the name of the embedded file and as the fx:DocumentFileName value in the
        /// XMP, so the two always agree.
        /// </summary>
        private const string FacturXFileName = "factur-x.xml";
        /// <summary>
        /// Registered with prefix fx before the XMP is parsed; BuildFacturXXmp writes the same URI
        /// literally, so a change here must be made there as well.
        /// </summary>
        private const string FacturXNamespace = "urn:factur-x:pdfa:CrossIndustryDocument:invoice:1p0#";

        // Every job builds into a fresh folder under %LocalAppData%\CYBEVO\XRechnung\Work ->
        // no manual cleanup needed; deletes folders older than one day on each run
        private static readonly string WorkRoot = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "CYBEVO", "XRechnung", "Work");

        /// <summary>
        /// Used as the log source and as the key for seeded output when Name is null.
        /// </summary>
        public override string AgentType => "XRechnung";
        /// <summary>
        /// Reported in the result Meta of every run.
        /// </summary>
        public override string Version => "3.0.2";
        public JObject InputSchema => Definition.InputSchema;
        public JObject OutputSchema => Definition.OutputSchema;
        /// <summary>
        /// Calls WithParameters with an empty parameter object and casts the returned object to
        /// XRechnungAction, so the cast throws if it is another type; RunAsync then runs on that
        /// instance.
        /// </summary>
        public override Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
        { return ((XRechnungAction)WithParameters(new JObject())).RunAsync(wf, ctx, ct); }

        /// <summary>
        /// Never lets an exception escape from its steps: the outcome is recorded in status.State
        /// as Completed, Failed or Cancelled, and the result is written to the context and returned
        /// in each case.
        /// </summary>
        private async Task<AgentResult> RunAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct)
        {
            // Taken in UTC because Meta and the final log compute elapsed time from it against
            // status.EndTime.
            var start = DateTime.UtcNow;
            var result = CreateResult(JObject.FromObject(Definition));
            var status = result.Status;
            status.StartTime = start;
            status.State = "Running";

            // Receives at most one item, and only when every step up to the output has finished.
            var results = new JArray();
            var validationErrors = new JArray();
            var validationWarnings = new JArray();
            // Stays null unless validation passed, so the top-level Invoice in the final output
            // appears only for invoices that got past validation.
            JObject? builtInvoice = null;

            // The file name patterns are kept aside and cleared, so resolving the Definition
            // leaves them untouched; they are resolved per output file below
            var xmlPattern = Definition.FileNamePattern;
            var zugferdPattern = Definition.ZugferdFileNamePattern;
            var reportPattern = Definition.KositReportFileNamePattern;
            Definition.FileNamePattern = "";
            Definition.KositReportFileNamePattern = Definition.ZugferdFileNamePattern = null;

            try
            {
                // An OperationCanceledException anywhere in this block ends the run as Cancelled
                // rather than Failed.
                ct.ThrowIfCancellationRequested();

                // 1) Resolve Heroes placeholders in Definition
                var resolver = HeroVariableResolverV2.For(ctx,
                    new ResolverCallContext(AgentType, Name, wf.Name), true);
                // Works on Definition itself, so every property read below (OutputFolder,
                // PdfSourcePath, CustomizationID and so on) holds its resolved value.
                await resolver.ResolveObjectAsync(Definition, ct).ConfigureAwait(false);

                // 2) Load invoice data: file -> inline -> context -> {{InitialData.Key}}
                var invoiceJsonFile = Definition.InvoiceJsonFile;
                var invoiceJson = Definition.InvoiceJson;
                // An empty ContextKey becomes "Invoice", which LoadInvoiceAsync turns into
                // "{{InitialData.Invoice}}" if the context has no such key.
                var contextKey = string.IsNullOrWhiteSpace(Definition.ContextKey) ? "Invoice" : Definition.ContextKey;

                JObject inv;
                var builtIn = Definition.Invoice;
                // An Invoice object with at least one property wins over file, inline JSON and
                // context; an empty object counts as absent. The deep clone keeps later changes
                // away from Definition.Invoice.
                if (builtIn != null && builtIn.HasValues)
                    inv = (JObject)builtIn.DeepClone();
                else
                    inv = await LoadInvoiceAsync(ctx, resolver, invoiceJsonFile, invoiceJson, contextKey, ct).ConfigureAwait(false);

                // 3) Invoice calculation
                if (Definition.ConvertDecimalCommaToPoint) XRechnungCatalog.ConvertDecimalCommaToPoint(inv);
                // Comma conversion runs first, so CalculateTotals works on values that already use
                // decimal points.
                if (Definition.AutoCalculateTotals) XRechnungCatalog.CalculateTotals(inv);

                // 4) Validation (catalog over effective data)
                if (Definition.ValidateRequiredFields)
                {
                    // A null return means the specification id is accepted; any other value is
                    // recorded as an error.
                    var specError = XRechnungCatalog.CheckSpecificationId(Definition.CustomizationID);
                    if (specError != null) validationErrors.Add(specError);
                    if (Definition.EnableZugferd)
                    {
                        var level = ResolveZugferdConformanceLevel();
                        // The comparison is exact and case-sensitive after Trim, so a configured
                        // "xrechnung" in lower case is reported as an error here.
                        if (level != "XRECHNUNG" && level != "EN 16931")
                            validationErrors.Add($"ZugferdConformanceLevel '{level}' does not match the invoice CYBEVO builds; use XRECHNUNG or EN 16931 (or leave it empty)");
                    }
                    // Catalog errors and warnings are copied one by one into the shared arrays;
                    // with ValidateRequiredFields off, nothing is checked and both arrays stay
                    // empty at this point.
                    var vr = XRechnungCatalog.Validate(inv);
                    foreach (var e in vr.Errors) validationErrors.Add(e);
                    foreach (var w in vr.Warnings) validationWarnings.Add(w);
                }

                // Any error stops the run before a file is written; all errors are joined with ";
                // " and end up in status.Errors through the outer catch, without an output item.
                if (validationErrors.Count > 0)
                    throw new InvalidOperationException("Validation failed (required fields): " +
                        string.Join("; ", validationErrors.Select(e => e.ToString())));

                builtInvoice = inv;
                // Seeds a deep clone under Name, or AgentType when Name is null, so later work on
                // inv does not change the seeded copy.
                ctx.SeedActionOutput(Name ?? AgentType, new JObject { ["Invoice"] = inv.DeepClone() });

                // 5) Create output path(s) and build the CII XML
                string outFolder;
                if (Definition.SaveToFolder)
                {
                    var folder = Definition.OutputFolder;
                    // An empty OutputFolder means ".", environment variables are expanded, and
                    // GetFullPath makes a relative folder relative to the process's current
                    // directory.
                    outFolder = string.IsNullOrWhiteSpace(folder) ? "." : Environment.ExpandEnvironmentVariables(folder);
                    outFolder = Path.GetFullPath(outFolder);
                    Directory.CreateDirectory(outFolder);
                }
                else
                {
                    // CreateWorkFolder also deletes work folders older than one day before
                    // creating the new one.
                    outFolder = CreateWorkFolder();
                }

                // Definition.FileNamePattern was cleared above, so the fallback is the default of
                // a fresh definition; PdfSourcePath, or "" when unset, feeds the file
                // placeholders, and ".xml" is added when the name has no extension.
                var outName = await ResolveFileNameAsync(
                    !string.IsNullOrWhiteSpace(xmlPattern) ? xmlPattern : new XRechnungActionDefinition().FileNamePattern,
                    inv, resolver, Definition.PdfSourcePath ?? "", ".xml", ct).ConfigureAwait(false);
                // A file of the same name in outFolder is overwritten.
                var outPath = Path.Combine(outFolder, outName);

                // Warnings from the CII builder are appended to validationWarnings, so they appear
                // in the output next to catalog and KoSIT warnings.
                var cii = BuildCii(inv, validationWarnings);
                // PrettyPrint gives indented XML; otherwise DisableFormatting writes it without
                // added whitespace.
                var xml = Definition.PrettyPrint ? cii.ToString() : cii.ToString(SaveOptions.DisableFormatting);
                // Only an IOException raised while a file of that name already exists is
                // rewrapped; any other failure reaches the outer catch unchanged.
                try
                {
                    // UTF8Encoding(false) writes the XML without a byte order mark.
                    await File.WriteAllTextAsync(outPath, xml, new System.Text.UTF8Encoding(false), ct).ConfigureAwait(false);
                }
                catch (IOException ex) when (File.Exists(outPath))
                {
                    // the file is open in Windows Explorer/Notepad/Acrobat -> the save would throw a bare
                    // "being used by another process" without saying which output file is affected
                    throw new InvalidOperationException(
                        $"Cannot overwrite {outPath}: the file is open in another program. Close it or change FileNamePattern.", ex);
                }
                // Hash and size are read back from the written file, so they describe the bytes on
                // disk.
                var (hash, size) = ComputeHashAndSize(outPath);

                // 5b) Official KoSIT validation
                JObject kositResult = new JObject { ["Ran"] = false };
                // When KoSIT validation is off, the Kosit output stays {"Ran": false}.
                if (Definition.ValidateWithKosit)
                {
                    // With the default pattern and outPath as the source, "abc.xml" gives
                    // "abc-report"; the empty extension adds nothing, and a trailing .xml, .htm or
                    // .html is removed ignoring case, so "abc-report.HTML" also becomes
                    // "abc-report".
                    var reportName = Regex.Replace(
                        await ResolveFileNameAsync(string.IsNullOrWhiteSpace(reportPattern) ? "%filenamewithoutextension%-report" : reportPattern,
                            inv, resolver, outPath, "", ct).ConfigureAwait(false),
                        @"\.(xml|html?)$", "", RegexOptions.IgnoreCase);
                    // Can throw and fail the run, or only add warnings, depending on the validator
                    // result and FailOnKositReject.
                    await ValidateWithKositAsync(outPath, reportName, kositResult, validationWarnings, wf, ct).ConfigureAwait(false);
                }

                // 6) Optional ZUGFeRD/Factur-X PDF/A-3 with embedded XML
                JObject zugferdResult = new JObject { ["ZugferdCreated"] = false, ["ZugferdPath"] = null };
                var pdfSourcePath = Definition.PdfSourcePath;
                if (Definition.EnableZugferd)
                {
                    string? zugferdTarget = null;
                    // Without a source PDF there is no target; ConvertToPdfA3 then reports
                    // "PdfSourcePath is empty.", which becomes a warning.
                    if (!string.IsNullOrWhiteSpace(pdfSourcePath))
                    {
                        // With the default pattern, a source "scan.pdf" gives "scan_ZUGFeRD.pdf",
                        // placed in outFolder rather than next to the source.
                        var pdfName = await ResolveFileNameAsync(
                            !string.IsNullOrWhiteSpace(zugferdPattern) ? zugferdPattern : "%filenamewithoutextension%_ZUGFeRD.pdf",
                            inv, resolver, pdfSourcePath, ".pdf", ct).ConfigureAwait(false);
                        zugferdTarget = Path.Combine(outFolder, pdfName);
                    }
                    // the target must differ from the source pdf and from the XRechnung xml
                    if (string.IsNullOrEmpty(zugferdTarget) == false)
                    {
                        // The source is compared by full path ignoring case; the XML is compared
                        // as given, since both target and outPath are built from outFolder. A
                        // clash fails the whole run.
                        if (string.Equals(Path.GetFullPath(zugferdTarget), Path.GetFullPath(pdfSourcePath!), StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(zugferdTarget, outPath, StringComparison.OrdinalIgnoreCase))
                            throw new InvalidOperationException(
                                $"ZugferdFileNamePattern gives '{Path.GetFileName(zugferdTarget)}', the name of the source PDF or the XML. Choose another name.");
                    }
                    // optional: remove script blocks from a temp copy of the source pdf
                    // ( CYBEVO.Plugins.Triggers.ScriptBlocks )
                    var zugferdSource = pdfSourcePath!;
                    // Set before the copy starts, so the finally block removes even a partly
                    // copied file.
                    string? cleanCopy = null;
                    string? removeError = null;
                    bool succeeded;
                    string? error;
                    try
                    {
                        // Runs only when the source exists; a missing source skips this step and
                        // ConvertToPdfA3 reports it as not found.
                        if (Definition.RemoveScriptFromFile && !string.IsNullOrWhiteSpace(pdfSourcePath) && File.Exists(pdfSourcePath))
                        {
                            // own random name, never the source name or the target name
                            var tempRoot = Path.GetTempPath();
                            // The "N" format gives 32 hex digits without dashes, so parallel runs
                            // get distinct temp names.
                            cleanCopy = Path.Combine(tempRoot, $"CYBEVO_noscript_{Guid.NewGuid():N}.pdf");
                            try
                            {
                                File.Copy(pdfSourcePath, cleanCopy);
                                // Markers, pattern and separators all come from ScriptBlocks; the
                                // removal runs on the temp copy only, and the count it returns is
                                // stored as ScriptBlocksRemoved and logged with the elapsed time.
                                var (begin, end) = ScriptBlocks.Markers(null, null);
                                var pattern = ScriptBlocks.Pattern(begin, end);
                                var copy = cleanCopy;
                                var separators = ScriptBlocks.Separators();
                                var watch = System.Diagnostics.Stopwatch.StartNew();
                                // The token given to Task.Run only prevents a start; once running,
                                // Remove runs to its end.
                                var removed = await Task.Run(() => PdfScriptRemover.Remove(copy, pattern, separators), ct).ConfigureAwait(false);
                                zugferdResult["ScriptBlocksRemoved"] = removed;
                                App.Logger?.Log(LogLevel.Info, "XRechnung", "ZUGFeRD",
                                    $"Skriptblöcke aus dem PDF entfernt: {removed} in {watch.ElapsedMilliseconds} ms");
                                // Only after a successful removal does the conversion read from
                                // the clean copy instead of the source.
                                zugferdSource = cleanCopy;
                            }
                            catch (Exception ex) when (ex is not OperationCanceledException)
                            {
                                // no unchanged copy goes into the ZUGFeRD annex
                                removeError = "Script block could not be removed from the PDF: " + ex.Message;
                            }
                        }
                        // A failed removal skips the conversion, so the target PDF is not created.
                        if (removeError != null)
                        {
                            succeeded = false;
                            error = removeError;
                        }
                        else
                        {
                            (succeeded, error) = await ConvertToPdfA3(zugferdSource, zugferdTarget!, outPath, ct).ConfigureAwait(false);
                        }
                    }
                    finally
                    {
                        // temp copy of the source pdf is always removed
                        try { if (cleanCopy != null && File.Exists(cleanCopy)) File.Delete(cleanCopy); } catch { /* best effort */ }
                    }
                    // ZugferdPath is set only on success, and Error is null on success.
                    zugferdResult["ZugferdCreated"] = succeeded;
                    zugferdResult["ZugferdPath"] = succeeded ? zugferdTarget : null;
                    zugferdResult["Error"] = error;
                    if (succeeded)
                        App.Logger?.Log(LogLevel.Success, "XRechnung", "ZUGFeRD", $"PDF/A-3 mit XML eingebettet: {zugferdTarget}");
                    else
                        validationWarnings.Add($"ZUGFeRD: {error}");
                }
                else if (Definition.RemoveScriptFromFile)
                    validationWarnings.Add("RemoveScriptFromFile only applies to the ZUGFeRD PDF (EnableZugferd); nothing was removed.");

                // 7) Output
                var item = new JObject
                {
                    ["FilePath"] = outPath,
                    ["SavedToFolder"] = Definition.SaveToFolder,
                    ["Sha256"] = hash,
                    ["SizeBytes"] = size,
                    ["Validation"] = new JObject { ["Errors"] = validationErrors, ["Warnings"] = validationWarnings },
                    ["Kosit"] = kositResult,
                    ["Zugferd"] = zugferdResult
                };
                results.Add(item);
                status.State = "Completed";
            }
            catch (OperationCanceledException oce)
            {
                // A cancellation goes to status.Warnings, not to status.Errors.
                status.State = "Cancelled";
                status.Warnings.Add(oce.Message);
                App.Logger?.Log(LogLevel.Warning, $"{wf.Name}.{Name}", AgentType, $"XRechnung cancelled: {oce.Message}");
            }
            catch (Exception ex)
            {
                status.State = "Failed";
                // Only the message goes into status.Errors; the log gets the full exception,
                // including the inner exception and stack trace.
                status.Errors.Add(ex.Message);
                App.Logger?.Log(LogLevel.Error, $"{wf.Name}.{Name}", AgentType, $"XRechnung failed: {ex}");
            }
            finally
            {
                // Runs for every outcome, so status.EndTime is available to Meta and to the final
                // log line below.
                status.MarkEnd();
            }

            // Completed gives SuccessCount 1 and ErrorCount 0, Failed gives 0 and 1, and Cancelled
            // gives 0 and 0.
            result.Response = new JObject
            {
                ["Results"] = results,
                ["SuccessCount"] = status.State == "Completed" ? results.Count : 0,
                ["ErrorCount"] = status.State == "Failed" ? 1 : 0
            };
            // EndTime is nullable; when it is missing, ElapsedMilliseconds falls back to 0.
            result.Meta = new JObject { ["StartTime"] = start, ["EndTime"] = status.EndTime,
                ["ElapsedMilliseconds"] = (status.EndTime - start)?.TotalMilliseconds ?? 0,
                ["CustomizationID"] = Definition.CustomizationID,
                ["ProfileID"] = Definition.ProfileID,
                ["Version"] = Version };

            // write back the final state with invoice at top level
            var fullNode = JObject.FromObject(result);
            // The invoice goes to the top level of the serialized result only when validation
            // passed.
            if (builtInvoice != null) fullNode["Invoice"] = builtInvoice;
            ctx.SetAgentOutput(this, fullNode, false);

            // Completed logs as Success and Cancelled as Warning; every other state, Failed
            // included, logs as Error.
            App.Logger?.Log(status.State == "Completed" ? LogLevel.Success : status.State == "Cancelled" ? LogLevel.Warning : LogLevel.Error,
                $"{wf.Name}.{Name}", AgentType,
                $"XRechnung state={status.State}, " +
                $"results={results.Count}, " +
                $"elapsed={((status.EndTime ?? DateTime.UtcNow) - start).TotalSeconds:N2}s");
            return result;
        }

        /// <summary>
        /// Checks the sources in this order: file, inline JSON, context key, then an InitialData
        /// path. Text sources are resolved as whole strings before parsing, so placeholders may
        /// stand anywhere in the JSON. Read or parse failures propagate and fail the run.
        /// </summary>
        private async Task<JObject> LoadInvoiceAsync(WorkflowContext ctx, HeroVariableResolverV2 resolver, string? invoiceJsonFile, string? invoiceJsonInline, string contextKey, CancellationToken ct)
        {
            if (!string.IsNullOrWhiteSpace(invoiceJsonFile))
            {
                var text = await File.ReadAllTextAsync(invoiceJsonFile, ct).ConfigureAwait(false);
                text = await resolver.ResolveStringAsync(text, ct).ConfigureAwait(false);
                return JObject.Parse(text);
            }
            if (!string.IsNullOrWhiteSpace(invoiceJsonInline))
            {
                var text = await resolver.ResolveStringAsync(invoiceJsonInline, ct).ConfigureAwait(false);
                return JObject.Parse(text);
            }
            // Falls back to the resolver when the key is absent or holds null.
            if (!ctx.TryGetValue(contextKey, out var ctxv) || ctxv == null)
            {
                // "Invoice" becomes "InitialData.Invoice", while a key with a dot such as
                // "Step1.Invoice" is used as the full path.
                var path = contextKey.Contains('.') ? contextKey : ("InitialData." + contextKey);
                ctxv = await resolver.ResolveValueAsync("{{" + path + "}}", ct).ConfigureAwait(false);
            }
            if (ctxv != null)
            {
                // The object is cloned before resolving, so the value stored in the context keeps
                // its placeholders.
                if (ctxv is JObject jo)
                {
                    // Variablen innen ersetzen
                    var clone = (JObject)jo.DeepClone();
                    var resolved = await resolver.ResolveJTokenAsync(clone, ct).ConfigureAwait(false);
                    return (JObject)resolved;
                }
                if (ctxv.Type == JTokenType.String)
                {
                    // A null string value becomes "{}", which yields an empty invoice object
                    // rather than an error here.
                    var text = ctxv.Value<string>() ?? "{}";
                    text = await resolver.ResolveStringAsync(text, ct).ConfigureAwait(false);
                    return JObject.Parse(text);
                }
            }
            // Reached when nothing is found, or when the value is neither an object nor a string,
            // such as an array or number.
            throw new InvalidOperationException("No invoice data found. Provide Invoice, InvoiceJsonFile, InvoiceJson, or ContextKey.");
        }

        /// <summary>
        /// Builder warnings are first collected in a plain list and then appended to the shared
        /// JArray; CustomizationID, ProfileID and AttachFiles come from the resolved Definition.
        /// </summary>
        private XDocument BuildCii(JObject inv, JArray warnings)
        {
            var warn = new List<string>();
            var doc = CiiInvoiceBuilder.Build(inv, Definition.CustomizationID, Definition.ProfileID, Definition.AttachFiles, warn);
            foreach (var w in warn) warnings.Add(w);
            return doc;
        }

        /// <summary>Converts a date to YYYYMMDD; otherwise the first eight digits, or the input unchanged.</summary>
        private static string DateToYYYYMMDD(string input)
        {
            // Any string that DateTime.TryParse can read under the invariant culture is
            // reformatted as yyyyMMdd.
            if (DateTime.TryParse(input, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
                return d.ToString("yyyyMMdd");
            // Otherwise the digits are gathered: "INV 1234-5678-9" gives "123456789", cut to
            // "12345678"; fewer than eight digits return the input unchanged, and "" stays "".
            var digits = new string(input.Where(char.IsDigit).ToArray());
            return digits.Length >= 8 ? digits[..8] : input;
        }

        /// <summary>
        /// The hash is the SHA-256 of the file as 64 lowercase hex characters without dashes; the
        /// size is the stream length.
        /// </summary>
        private static (string hash, long size) ComputeHashAndSize(string path)
        {
            using var fs = File.OpenRead(path);
            using var sha = System.Security.Cryptography.SHA256.Create();
            var hash = BitConverter.ToString(sha.ComputeHash(fs)).Replace("-", "").ToLowerInvariant();
            return (hash, fs.Length);
        }

        // File name from the pattern: {BT1}, {BT2}, {now:format}, Heroes variables and the file
        // placeholders of the source, always without folder
        private async Task<string> ResolveFileNameAsync(string pattern, JObject inv, HeroVariableResolverV2 resolver, string source, string extension, CancellationToken ct)
        {
            var name = pattern;
            // A missing or blank BT1 replaces "{BT1}" with ""; otherwise invalid file name
            // characters become "_".
            name = name.Replace("{BT1}", Safe(inv.SelectToken("BT1")?.ToString()));
            var bt2 = inv.SelectToken("BT2");
            // A BT2 that is already a JSON date is formatted directly; any other value goes
            // through DateToYYYYMMDD, and a missing BT2 becomes "".
            name = name.Replace("{BT2}", bt2 is JValue bt2Value && bt2Value.Type == JTokenType.Date
                ? bt2Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture)
                : DateToYYYYMMDD(bt2?.ToString() ?? ""));
            // Each "{now:format}" is replaced with local time in that .NET format under the
            // current culture; the format itself cannot contain "}".
            name = Regex.Replace(name, @"\{now:([^}]+)\}", m =>
            {
                var format = m.Groups[1].Value;
                return DateTime.Now.ToString(format);
            });
            // The resolver is only called when both "{{" and "}}" occur, so plain names skip it.
            if (name.Contains("{{", StringComparison.Ordinal) && name.Contains("}}", StringComparison.Ordinal))
                name = await resolver.ResolveStringAsync(name, ct).ConfigureAwait(false);
            // then the file placeholders of the source (%filenamewithoutextension% ...)
            name = SanitizeFileName(ConverterHelper.ReplacePlaceholders(name, source));
            // SanitizeFileName ran last, so path separators coming from any placeholder become "_"
            // and the name stays inside the chosen folder. HasExtension counts any text after the
            // last dot, so a name like "R.1" gets no extension added.
            if (!Path.HasExtension(name)) name += extension;
            return name;
        }

        /// <summary>
        /// Returns "" for null or blank input, so a missing value leaves no trace in the name.
        /// </summary>
        private static string Safe(string? s)
        {
            if (string.IsNullOrWhiteSpace(s)) return "";
            foreach (var c in Path.GetInvalidFileNameChars()) s = s.Replace(c, '_');
            return s;
        }

        // Invalid characters in the name become "_"
        private static string SanitizeFileName(string name)
        {
            // Checks each character against the platform's invalid file name characters and copies
            // it, or "_" in its place.
            var invalid = Path.GetInvalidFileNameChars();
            var sb = new System.Text.StringBuilder(name.Length);
            foreach (var c in name) sb.Append(invalid.Contains(c) ? '_' : c);
            return sb.ToString();
        }

        /// <summary>
        /// Prunes first, then names the folder by local time plus a GUID, so two jobs started in
        /// the same second still get separate folders.
        /// </summary>
        private static string CreateWorkFolder()
        {
            DeleteOldWorkFolders();
            var folder = Path.Combine(WorkRoot,
                $"{DateTime.Now:yyyyMMdd-HHmmss}-{Guid.NewGuid():N}");
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static void DeleteOldWorkFolders()
        {
            try
            {
                if (!Directory.Exists(WorkRoot)) return;
                // Compares UTC creation times: a folder created 25 hours ago is deleted with its
                // contents, one created 23 hours ago stays.
                var cutoff = DateTime.UtcNow.AddDays(-1);
                foreach (var dir in Directory.EnumerateDirectories(WorkRoot))
                {
                    try
                    {
                        if (Directory.GetCreationTimeUtc(dir) < cutoff)
                            Directory.Delete(dir, true);
                    }
                    catch { /* locked, ignore */ }
                }
            }
            catch { /* best effort */ }
        }

        // official KoSIT validation of the written XML
        private async Task ValidateWithKositAsync(string xmlPath, string reportName, JObject target, JArray validationWarnings, WorkflowDefinition wf, CancellationToken ct)
        {
            // With KeepKositReport off, no report folder is passed; otherwise an empty
            // KositReportFolder means KositValidator.DefaultReportFolder, and a given one is
            // expanded and made absolute.
            var reportFolder = !Definition.KeepKositReport ? null
                : (string.IsNullOrWhiteSpace(Definition.KositReportFolder) ? KositValidator.DefaultReportFolder
                    : Path.GetFullPath(Environment.ExpandEnvironmentVariables(Definition.KositReportFolder)));
            KositValidator.Result report;
            try
            {
                // Any failure other than cancellation is rewrapped with "KoSIT validator could not
                // run:" and fails the run.
                report = await KositValidator.ValidateAsync(xmlPath, reportFolder, reportName, ct).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                throw new InvalidOperationException("KoSIT validator could not run: " + ex.Message, ex);
            }

            var errors = report.Errors.Select(m => m.ToString()).ToList();
            var warnings = report.Warnings.Select(m => m.ToString()).ToList();

            // The result object is filled before the checks below, which may throw afterwards.
            target["Ran"] = true;
            target["Accepted"] = report.Accepted;
            target["Scenario"] = report.Scenario;
            target["Errors"] = new JArray(errors);
            target["Warnings"] = new JArray(warnings);
            target["ReportXml"] = report.ReportXml;
            target["ReportHtml"] = report.ReportHtml;

            // Every KoSIT warning is added to the shared warnings with the prefix "KoSIT: ".
            foreach (var w in warnings) validationWarnings.Add($"KoSIT: {w}");

            // The HTML report path is preferred over the XML one; with neither, the hint is "".
            var reportHint = (report.ReportHtml ?? report.ReportXml) is { } shown ? $" Report: {shown}" : "";

            // Throws even when report.Accepted is true, since no scenario applied to the file.
            if (!report.ScenarioMatched)
            {
                // a validator that cannot validate is an error, whether or not KoSIT rejects invoices
                throw new InvalidOperationException(
                    $"KoSIT validator cannot check {Path.GetFileName(xmlPath)}: no validation scenario for CustomizationID " +
                    $"'{Definition.CustomizationID}'. Use the XRechnung 3.0 id or urn:cen.eu:en16931:2017.{reportHint}");
            }
            // An accepted invoice is only logged; its warnings were already added above.
            if (report.Accepted)
            {
                App.Logger?.Log(LogLevel.Success, $"{wf.Name}.{Name}", AgentType,
                    $"KoSIT: {Path.GetFileName(xmlPath)} accepted ({report.Scenario}, {warnings.Count} warnings).{reportHint}");
                return;
            }

            // Lists the first ten errors; with 13 errors the message adds "; ... 3 more". Without
            // a kept report, it suggests KeepKositReport instead of a path.
            var kositError = $"KoSIT validator rejected {Path.GetFileName(xmlPath)} ({report.Scenario ?? "no scenario"}): " +
                             string.Join("; ", errors.Take(10)) +
                             (errors.Count > 10 ? $"; ... {errors.Count - 10} more" : "") +
                             "." + (reportHint.Length > 0 ? reportHint : " Set KeepKositReport to true to keep the full report.");

            // FailOnKositReject turns a rejection into a failed run; otherwise it becomes a
            // warning and a log entry.
            if (Definition.FailOnKositReject)
                throw new InvalidOperationException(kositError);

            validationWarnings.Add(kositError);
            App.Logger?.Log(LogLevel.Warning, $"{wf.Name}.{Name}", AgentType, kositError);
        }

        // ZUGFeRD/Factur-X: XRechnung XML becomes factur-x.xml (Alternative, AF, EF) in the PDF/A-3B visual PDF
        private Task<(bool ok, string? error)> ConvertToPdfA3(string srcPdf, string destPdf, string xmlPath, CancellationToken ct)
        {
            // These checks return finished tasks and start no background work.
            if (string.IsNullOrWhiteSpace(srcPdf))
                return Task.FromResult<(bool, string?)>((false, "PdfSourcePath is empty."));
            if (!File.Exists(srcPdf))
                return Task.FromResult<(bool, string?)>((false, "PdfSourcePath not found: " + srcPdf));
            if (!File.Exists(xmlPath))
                return Task.FromResult<(bool, string?)>((false, "XML not found: " + xmlPath));

            // The sRGB profile is needed for the PDF/A output intent; without it, no PDF is
            // written.
            var icc = FindIccProfile();
            if (icc == null)
                return Task.FromResult<(bool, string?)>((false, @"sRGB ICC profile (Repository\Color\sRGB_CS_profile.icm) not found."));

            // Resolved here, before the background task starts, from the already resolved
            // Definition.
            var level = ResolveZugferdConformanceLevel();
            return Task.Run<(bool, string?)>(() =>
            {
                try
                {
                    // Checked once; after this point the conversion runs to its end or to an
                    // exception.
                    ct.ThrowIfCancellationRequested();
                    // the XML as written to disk
                    var xmlBytes = File.ReadAllBytes(xmlPath);
                    using var iccStream = new FileStream(icc, FileMode.Open, FileAccess.Read);
                    // PdfWriter creates or overwrites destPdf.
                    using var writer = new PdfWriter(destPdf);
                    // PDF/A-3B is the level that allows embedded files such as the XML invoice.
                    var adoc = new PdfADocument(writer, PdfAConformance.PDF_A_3B,
                        new PdfOutputIntent("Custom", "", "http://www.color.org", "sRGB IEC61966-2.1", iccStream));
                    using (var reader = new PdfReader(srcPdf))
                    using (var pdf = new PdfDocument(reader))
                    {
                        // Copies every page, from page 1 through the last one, into the PDF/A
                        // document.
                        pdf.CopyPagesTo(1, pdf.GetNumberOfPages(), adoc);
                        // only pages and title/author of the source document are carried over
                        var sourceInfo = pdf.GetDocumentInfo();
                        var info = adoc.GetDocumentInfo();
                        if (!string.IsNullOrEmpty(sourceInfo.GetTitle())) info.SetTitle(sourceInfo.GetTitle());
                        if (!string.IsNullOrEmpty(sourceInfo.GetAuthor())) info.SetAuthor(sourceInfo.GetAuthor());
                    }

                    var fileParameter = new PdfDictionary();
                    // The embedded file gets the current time as its modification date.
                    fileParameter.Put(PdfName.ModDate, new PdfDate().GetPdfObject());
                    // Embeds the XML bytes under factur-x.xml with MIME type text/xml and the
                    // relationship Alternative.
                    var fileSpec = PdfFileSpec.CreateEmbeddedFileSpec(adoc, xmlBytes,
                        "Factur-X/ZUGFeRD invoice", FacturXFileName,
                        new PdfName("text/xml"), fileParameter, PdfName.Alternative);
                    // register the file spec as associated file (/AF) of the document
                    adoc.AddAssociatedFile(FacturXFileName, fileSpec);

                    // The fx prefix must be registered before the XMP string that uses it is
                    // parsed.
                    XMPMetaFactory.GetSchemaRegistry().RegisterNamespace(FacturXNamespace, "fx");
                    var meta = XMPMetaFactory.ParseFromString(BuildFacturXXmp(level));
                    // GetXmpMetadata(true) creates metadata if none exists; AppendProperties with
                    // both flags true copies all Factur-X properties and replaces existing values
                    // of the same name.
                    var existing = adoc.GetXmpMetadata(true);
                    XMPUtils.AppendProperties(meta, existing, true, true);
                    adoc.SetXmpMetadata(existing);
                    // Close writes the finished file; only after it returns is success reported.
                    adoc.Close();
                    return (true, null);
                }
                catch (Exception ex)
                {
                    var reason = ex.Message;
                    // A partly written target is deleted, so a failed run leaves no broken PDF;
                    // the error message is returned and logged.
                    TryDelete(destPdf);
                    App.Logger?.Log(LogLevel.Error, "XRechnung", "ZUGFeRD", $"PDF/A-3 conversion failed for '{srcPdf}': {reason}");
                    return (false, reason);
                }
            }, ct);
        }

        // an explicit level wins; otherwise it follows from the specification id
        private string ResolveZugferdConformanceLevel()
        {
            // An explicit level is trimmed but keeps its case; otherwise a CustomizationID
            // containing "xrechnung", in any case, gives "XRECHNUNG", and any other gives "EN
            // 16931".
            if (!string.IsNullOrWhiteSpace(Definition.ZugferdConformanceLevel))
                return Definition.ZugferdConformanceLevel.Trim();
            return Definition.CustomizationID.Contains("xrechnung", StringComparison.OrdinalIgnoreCase)
                ? "XRECHNUNG"
                : "EN 16931";
        }

        // XMP with the Factur-X 1.0 PDF/A extension schema and the fx properties
        private static string BuildFacturXXmp(string conformanceLevel)
        {
            // Builds one property entry of the extension schema; all four entries use category
            // external.
            string Prop(string name, string type, string desc) =>
                "        <rdf:li rdf:parseType=\"Resource\">\n" +
                $"         <pdfaProperty:name>{name}</pdfaProperty:name>\n" +
                $"         <pdfaProperty:valueType>{type}</pdfaProperty:valueType>\n" +
                $"         <pdfaProperty:category>external</pdfaProperty:category>\n" +
                $"         <pdfaProperty:description>{desc}</pdfaProperty:description>\n" +
                "        </rdf:li>\n";

            // The first Description declares the Factur-X extension schema that PDF/A requires for
            // custom XMP properties, and the second holds the values. Only the conformance level
            // is escaped, since every other value is a constant.
            return @"<x:xmpmeta xmlns:x=""adobe:ns:meta/"">
 <rdf:RDF xmlns:rdf=""http://www.w3.org/1999/02/22-rdf-syntax-ns#"">
  <rdf:Description rdf:about=""""
    xmlns:pdfaExtension=""http://www.aiim.org/pdfa/ns/extension/""
    xmlns:pdfaSchema=""http://www.aiim.org/pdfa/ns/schema#""
    xmlns:pdfaProperty=""http://www.aiim.org/pdfa/ns/property#"">
   <pdfaExtension:schemas>
    <rdf:Bag>
     <rdf:li rdf:parseType=""Resource"">
      <pdfaSchema:schema>Factur-X PDFA Extension Schema</pdfaSchema:schema>
      <pdfaSchema:namespaceURI>urn:factur-x:pdfa:CrossIndustryDocument:invoice:1p0#</pdfaSchema:namespaceURI>
      <pdfaSchema:prefix>fx</pdfaSchema:prefix>
      <pdfaSchema:property>
       <rdf:Seq>
" + Prop("DocumentFileName", "Text", "name of the embedded XML invoice file") +
            Prop("DocumentType", "Text", "INVOICE") +
            Prop("Version", "Text", "The actual version of the Factur-X XML schema") +
            Prop("ConformanceLevel", "Text", "The conformance level of the embedded Factur-X data") +
            @"       </rdf:Seq>
      </pdfaSchema:property>
     </rdf:li>
    </rdf:Bag>
   </pdfaExtension:schemas>
  </rdf:Description>
  <rdf:Description rdf:about="""" xmlns:fx=""urn:factur-x:pdfa:CrossIndustryDocument:invoice:1p0#"">
   <fx:DocumentType>INVOICE</fx:DocumentType>
   <fx:DocumentFileName>" + FacturXFileName + @"</fx:DocumentFileName>
   <fx:Version>1.0</fx:Version>
   <fx:ConformanceLevel>" + System.Security.SecurityElement.Escape(conformanceLevel) + @"</fx:ConformanceLevel>
  </rdf:Description>
 </rdf:RDF>
</x:xmpmeta>";
        }

        // sRGB ICC profile from the repository, null if missing
        private static string? FindIccProfile()
        {
            // Looks only at Color\sRGB_CS_profile.icm under DataPaths.Repository.
            var p = Path.Combine(DataPaths.Repository, "Color", "sRGB_CS_profile.icm");
            return File.Exists(p) ? p : null;
        }

        private static void TryDelete(string path)
        {
            // Any error while deleting is swallowed.
            try { if (File.Exists(path)) File.Delete(path); } catch { /* best effort */ }
        }
    }
}

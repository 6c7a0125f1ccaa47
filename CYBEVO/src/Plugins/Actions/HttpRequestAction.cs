/*
 * Sends the web requests of a workflow step and records every answer for the next steps.
 * ExecuteAsync resolves a copy of the definition, builds one client, and runs one chain per
 * address, either in turn or several at once under a semaphore. Each chain repeats SendOnceAsync
 * for retries and pages. SendOnceAsync builds the request from the query, body and auth settings,
 * then turns the answer into an entry: its body is parsed, kept as text or bytes, or saved to a
 * file. The chains share one Counters object, updated with Interlocked, and a one-element array
 * that spaces requests by RateLimitDelay. Their entries become Results, Items and the top-level
 * Response fields.
 */
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Text;
using CYBEVO.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Sends web requests: to one address, to each address of a list, or along the pages of a paged API, and keeps the
/// answers (parsed JSON, text, bytes or a downloaded file) for the next steps.
/// </summary>
public sealed class HttpRequestAction : BaseAction<HttpRequestActionDefinition>, IHasSchema
{
    public override string AgentType => "HttpRequest";
    public override string Version => "1.0.0";

    public JObject InputSchema => Definition.InputSchema;
    public JObject OutputSchema => Definition.OutputSchema;

    /// <summary>Requests sent and retries among them, counted across parallel addresses.</summary>
    private sealed class Counters { public int Requests; public int Retries; }

    /// <summary>
    /// The result is always written to the context in finally, whether the run completes, fails or
    /// is cancelled.
    /// </summary>
    public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
    {
        // These are created before the try so that finally can store whatever was gathered, even
        // when resolving or building the client throws.
        var result = CreateResult();
        var response = new JObject();
        var counters = new Counters();
        var meta = new JObject
        {
            ["Method"] = Definition.Method,
            ["Url"] = Definition.Url,
            ["Connector"] = string.IsNullOrWhiteSpace(Definition.Connector) ? null : Definition.Connector
        };

        try
        {
            // A copy is resolved, so the stored Definition keeps its placeholders for the next run.
            var def = JObject.FromObject(Definition).ToObject<HttpRequestActionDefinition>() ?? new HttpRequestActionDefinition();
            // Fills the placeholders of the copy in place; the request is built only from def from
            // here on.
            await HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name)).ResolveObjectAsync(def, ct);

            // A blank method means GET; " post " becomes POST.
            var method = new HttpMethod(string.IsNullOrWhiteSpace(def.Method) ? "GET" : def.Method.Trim().ToUpperInvariant());
            var urls = UrlsOf(def);
            // The exception is caught below and ends the action as Failed without sending
            // anything.
            if (urls.Count == 0)
                throw new ArgumentException("Url is empty: give the address to request (or Urls for several).");
            // Parsed before any request, so an invalid code list fails the whole action up front
            // instead of turning into per-address errors.
            var success = ParseStatusCodes(def.SuccessStatusCodes);
            var seconds = def.TimeoutSeconds ?? def.Timeout ?? 100;

            meta["Method"] = method.Method;
            meta["Url"] = urls[0];

            // One client serves every address, retry and page, and is disposed when the try block
            // ends.
            using var http = await CreateClientAsync(def, ct);
            http.Timeout = seconds <= 0 ? Timeout.InfiniteTimeSpan : TimeSpan.FromSeconds(seconds);

            App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
            {
                Event = "HttpRequestStart", Name, Method = method.Method, Urls = urls, def.Connector, def.Parallel
            }));

            List<JObject>[] perAddress;
            // Parallel runs only with more than one address; a single address always takes the
            // sequential path.
            if (def.Parallel && urls.Count > 1)
            {
                // Each address is its own chain (its retries and pages), at most MaxParallelRequests at once.
                using var gate = new SemaphoreSlim(Math.Max(1, def.MaxParallelRequests));
                // Task.WhenAll returns the lists in the order of urls, so Results keep the address
                // order even when answers arrive in another order.
                perAddress = await Task.WhenAll(urls.Select(async url =>
                {
                    // Waiting takes the token, so a cancellation while queued ends the action as
                    // Cancelled.
                    await gate.WaitAsync(ct);
                    // Each parallel chain gets its own send counter, so RateLimitDelay spaces only
                    // the requests within that address, and its first request goes out at once.
                    try { return await RunChainAsync(http, def, method, url, success, counters, new int[1], ct); }
                    finally { gate.Release(); }
                }));
            }
            else
            {
                // One after the other: the pause of RateLimitDelay also lies between the addresses.
                var sent = new int[1];
                // The sequential chains share one send counter, which is why the delay also falls
                // between the last request of one address and the first of the next.
                perAddress = new List<JObject>[urls.Count];
                for (var i = 0; i < urls.Count; i++)
                    perAddress[i] = await RunChainAsync(http, def, method, urls[i], success, counters, sent, ct);
            }

            // Flattened in address order, then page order; retries leave no entries, only the
            // final attempt of each page does.
            var results = new JArray(perAddress.SelectMany(r => r));
            // Items joins the elements of every successful JSON-array body: two pages of 50
            // elements give 100 items, while an object body adds none.
            var items = new JArray();
            foreach (var entry in results.OfType<JObject>())
                if ((string?)entry["Status"] == "OK" && entry["Body"] is JArray page)
                    foreach (var item in page) items.Add(item.DeepClone());

            // The first response's fields are the Response itself, so {{Name.Response.Body}} reads it directly.
            if (results.FirstOrDefault() is JObject first)
                foreach (var field in new[] { "StatusCode", "Reason", "Url", "Headers", "ContentType", "Body", "DownloadedFile", "ElapsedMs" })
                    response[field] = first[field]?.DeepClone();
            // Results holds every entry, including failures, so SuccessCount + ErrorCount always
            // equals its count.
            response["Results"] = results;
            response["Items"] = items;
            response["SuccessCount"] = results.Count(r => (string?)r["Status"] == "OK");
            response["ErrorCount"] = results.Count(r => (string?)r["Status"] != "OK");

            // One error line per failed entry, "url: error". With three addresses and one failure,
            // the state is Failed while SuccessCount is 2.
            foreach (var entry in results.OfType<JObject>().Where(r => (string?)r["Status"] != "OK"))
                result.Status.Errors.Add($"{entry["Url"]}: {entry["Error"]}");
            result.Status.State = result.Status.Errors.Count == 0 ? "Completed" : "Failed";
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // Only a cancellation requested through ct counts; it is rethrown so the engine sees
            // it, and finally still stores the result.
            result.Status.State = "Cancelled";
            throw;
        }
        catch (Exception ex)
        {
            // Reached by errors outside the per-request handling: a bad URL list, an invalid
            // SuccessStatusCodes or an unknown connector. It is not rethrown.
            result.Status.State = "Failed";
            result.Status.Errors.Add(ex.GetBaseException().Message);
            App.Logger?.Log(LogLevel.Error, wf.Name, AgentType, LogJson.Obj(new { Event = "HttpRequestError", Name, Error = ex.GetBaseException().Message }));
        }
        finally
        {
            // Counts include every retry of every address, also for a failed run.
            meta["Requests"] = counters.Requests;
            meta["Retries"] = counters.Retries;
            result.Status.MarkEnd();
            result.Response = response;
            result.Meta = meta;
            ctx.SetActionOutput(this, result);
        }

        return result;
    }

    /// <summary>The addresses to request: Urls when given (a list, or text holding a JSON list), otherwise Url.</summary>
    private static List<string> UrlsOf(HttpRequestActionDefinition def)
    {
        // Urls as a string is read as a JSON list when it starts with '[', otherwise as one
        // address; an empty string falls back to Url.
        var urls = def.Urls;
        if (urls is JValue { Type: JTokenType.String } text)
        {
            var s = ((string?)text ?? "").Trim();
            // Malformed JSON after '[' throws here, which fails the action.
            urls = s.StartsWith('[') ? JArray.Parse(s) : s.Length > 0 ? new JArray(s) : null;
        }
        // A list whose entries are all blank gives an empty result without falling back to Url.
        // Any other kind of Urls value (number, object) falls through to Url.
        if (urls is JArray list)
            return list.Select(u => u.ToString().Trim()).Where(u => u.Length > 0).ToList();
        return string.IsNullOrWhiteSpace(def.Url) ? new List<string>() : new List<string> { def.Url.Trim() };
    }

    /// <summary>
    /// The connector's client (its sign-in and base address), or a plain one that follows redirects as told and, with
    /// IgnoreCertificateErrors, accepts any server certificate.
    /// </summary>
    private static async Task<HttpClient> CreateClientAsync(HttpRequestActionDefinition def, CancellationToken ct)
    {
        // The connector name is trimmed and must exist. FollowRedirects and
        // IgnoreCertificateErrors only shape the plain client below; the connector branch does not
        // read them.
        if (!string.IsNullOrWhiteSpace(def.Connector))
        {
            var name = def.Connector.Trim();
            var service = ConnectorService.Instance;
            var connector = await service.GetByNameAsync(name)
                ?? throw new InvalidOperationException($"No connector named \"{name}\" (Connectors page).");
            return ConnectorHttp.CreateClient(connector, service.Repository, service.Engine);
        }

        var handler = new HttpClientHandler { AllowAutoRedirect = def.FollowRedirects };
        if (def.IgnoreCertificateErrors)
            handler.ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator;
        return new HttpClient(handler);
    }

    /// <summary>
    /// One address: the request, sent again on failure up to MaxRetries times, and with AutoPagination the pages its
    /// Link header names as next, up to MaxPages. One entry per response that ends a chain link.
    /// </summary>
    private static async Task<List<JObject>> RunChainAsync(HttpClient http, HttpRequestActionDefinition def, HttpMethod method,
        string url, Func<int, bool> success, Counters counters, int[] sent, CancellationToken ct)
    {
        // pages counts the pages of this address only, for the MaxPages limit.
        var entries = new List<JObject>();
        var pages = 0;
        string? next = url;
        while (next != null)
        {
            pages++;
            JObject entry = null!;
            string? nextPage = null;
            // MaxRetries 2 allows up to three sends of the same page; a negative value means one
            // send.
            for (var attempt = 0; attempt <= Math.Max(0, def.MaxRetries); attempt++)
            {
                // RateLimitDelay passes between consecutive requests: retries, pages and addresses in turn.
                if (sent[0]++ > 0 && def.RateLimitDelay > 0)
                    await Task.Delay(def.RateLimitDelay, ct);
                // Interlocked because parallel chains increment the same Counters object.
                Interlocked.Increment(ref counters.Requests);
                if (attempt > 0) Interlocked.Increment(ref counters.Retries);

                (entry, nextPage) = await SendOnceAsync(http, def, method, next, success, ct);
                // Any non-OK entry is retried, an HTTP error code as well as a thrown error. After
                // the last attempt the last failed entry is kept.
                if ((string?)entry["Status"] == "OK") break;
            }
            entries.Add(entry);

            // The next page is followed only with AutoPagination, an OK page and pages still under
            // MaxPages (0 or less counts as 1). MaxPages 3 gives at most three entries; a failed
            // page ends the chain.
            next = def.AutoPagination && (string?)entry["Status"] == "OK" && pages < Math.Max(1, def.MaxPages) ? nextPage : null;
        }
        return entries;
    }

    /// <summary>Sends one request and describes its answer; a request that gets no answer is an Error entry.</summary>
    private static async Task<(JObject Entry, string? Next)> SendOnceAsync(HttpClient http, HttpRequestActionDefinition def,
        HttpMethod method, string url, Func<int, bool> success, CancellationToken ct)
    {
        // Preset with every field and Status "Error", so each return path yields the same shape.
        var entry = new JObject
        {
            ["StatusCode"] = null,
            ["Reason"] = null,
            ["Url"] = url,
            ["Headers"] = new JObject(),
            ["ContentType"] = null,
            ["Body"] = null,
            ["DownloadedFile"] = null,
            ["ElapsedMs"] = 0,
            ["Status"] = "Error",
            ["Error"] = null
        };
        var watch = Stopwatch.StartNew();
        try
        {
            using var request = BuildRequest(http, def, method, url);
            // ResponseContentRead buffers the whole body before returning, so the timeout covers
            // the download too.
            using var answer = await http.SendAsync(request, HttpCompletionOption.ResponseContentRead, ct);
            var bytes = await answer.Content.ReadAsByteArrayAsync(ct);
            watch.Stop();

            var code = (int)answer.StatusCode;
            var contentType = answer.Content.Headers.ContentType?.MediaType;
            var headers = new JObject();
            // Header values are joined with ", "; content headers come second, so the same name
            // overwrites a response header.
            foreach (var (name, values) in answer.Headers.Concat(answer.Content.Headers))
                headers[name] = string.Join(", ", values);

            entry["StatusCode"] = code;
            entry["Reason"] = answer.ReasonPhrase;
            // The final request URI, after any redirect the client followed.
            entry["Url"] = answer.RequestMessage?.RequestUri?.ToString() ?? url;
            entry["Headers"] = headers;
            entry["ContentType"] = contentType;
            entry["ElapsedMs"] = watch.Elapsed.TotalMilliseconds;

            // Answers outside the success codes always get their body parsed as Auto, ignoring
            // ResponseFormat and DownloadPath, and never yield a next page, which stops
            // pagination.
            if (!success(code))
            {
                entry["Body"] = BodyOf(bytes, contentType, answer.Content.Headers.ContentType?.CharSet, "Auto");
                // TrimEnd drops the trailing space when there is no reason phrase: "HTTP 404".
                entry["Error"] = $"HTTP {code} {answer.ReasonPhrase}".TrimEnd();
                return (entry, null);
            }

            // With DownloadPath the body goes to a file and Body stays null.
            if (!string.IsNullOrWhiteSpace(def.DownloadPath))
                entry["DownloadedFile"] = await SaveAsync(def, answer, url, bytes, ct);
            else
                entry["Body"] = BodyOf(bytes, contentType, answer.Content.Headers.ContentType?.CharSet, def.ResponseFormat);

            entry["Status"] = "OK";
            return (entry, NextLink(answer, url));
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            entry["ElapsedMs"] = watch.Elapsed.TotalMilliseconds;
            entry["Error"] = $"No answer within {http.Timeout.TotalSeconds:0} seconds.";
            return (entry, null);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            entry["ElapsedMs"] = watch.Elapsed.TotalMilliseconds;
            entry["Error"] = ex.GetBaseException().Message;
            return (entry, null);
        }
    }

    private static HttpRequestMessage BuildRequest(HttpClient http, HttpRequestActionDefinition def, HttpMethod method, string url)
    {
        var address = url + Query(def.QueryParameters, url.Contains('?'));
        // With a connector, a relative address goes below its base address.
        var uri = http.BaseAddress != null && !Uri.IsWellFormedUriString(address, UriKind.Absolute)
            ? new Uri(http.BaseAddress, address.TrimStart('/'))
            : new Uri(address, UriKind.Absolute);

        var request = new HttpRequestMessage(method, uri) { Content = Content(def) };

        // Case-insensitive; a blank AuthType sends no credentials.
        switch ((def.AuthType ?? "").Trim().ToLowerInvariant())
        {
            case "" or "none":
                break;
            case "bearer":
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", def.AuthToken);
                break;
            case "basic":
                // AuthToken is encoded as given; Basic's standard form is user:password.
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(def.AuthToken ?? "")));
                break;
            case "apikey":
                request.Headers.TryAddWithoutValidation(string.IsNullOrWhiteSpace(def.ApiKeyHeader) ? "X-API-KEY" : def.ApiKeyHeader.Trim(), def.AuthToken);
                break;
            default:
                throw new ArgumentException($"Unknown AuthType '{def.AuthType}'. Use None, Bearer, Basic or ApiKey.");
        }

        // A 304 answer to these headers counts as a failure unless SuccessStatusCodes lists it.
        if (!string.IsNullOrWhiteSpace(def.IfNoneMatch))
            request.Headers.TryAddWithoutValidation("If-None-Match", def.IfNoneMatch.Trim());
        if (!string.IsNullOrWhiteSpace(def.IfModifiedSince))
            request.Headers.TryAddWithoutValidation("If-Modified-Since", def.IfModifiedSince.Trim());

        // Non-string values are sent as compact JSON text: 5 becomes "5".
        foreach (var header in def.Headers?.Properties() ?? Enumerable.Empty<JProperty>())
        {
            var value = header.Value.Type == JTokenType.String ? (string)header.Value! : header.Value.ToString(Formatting.None);
            // Content headers (Content-Type, …) belong on the content, not on the request.
            if (!request.Headers.TryAddWithoutValidation(header.Name, value) && request.Content != null)
            {
                request.Content.Headers.Remove(header.Name);
                request.Content.Headers.TryAddWithoutValidation(header.Name, value);
            }
        }
        return request;
    }

    /// <summary>The query parameters, encoded; a list value gives the name once per item.</summary>
    private static string Query(JObject? parameters, bool hasQuery)
    {
        // Null or empty parameters add nothing, not even '?'.
        if (parameters == null || !parameters.HasValues) return "";
        var pairs = new List<string>();
        foreach (var p in parameters.Properties())
        {
            // A list repeats the name: {"id":[1,2]} gives "?id=1&id=2"; a null value gives "id=".
            var values = p.Value is JArray arr ? arr.AsEnumerable() : new[] { p.Value };
            foreach (var v in values)
                pairs.Add(Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(Text(v)));
        }
        return (hasQuery ? "&" : "?") + string.Join("&", pairs);
    }

    /// <summary>
    /// Strings are used raw, other values in invariant culture (1.5 is "1.5", true is "True"),
    /// objects and arrays as compact JSON.
    /// </summary>
    private static string Text(JToken? value) => value == null || value.Type == JTokenType.Null
        ? ""
        : value.Type == JTokenType.String ? (string)value! : value is JValue jv ? Convert.ToString(jv.Value, System.Globalization.CultureInfo.InvariantCulture) ?? "" : value.ToString(Formatting.None);

    /// <summary>The request body by BodyType; none without a Body.</summary>
    private static HttpContent? Content(HttpRequestActionDefinition def)
    {
        // BodyType is case-insensitive; "none", a missing body or a JSON null sends no content.
        var body = def.Body;
        var type = (def.BodyType ?? "").Trim().ToLowerInvariant();
        if (type == "none" || body == null || body.Type == JTokenType.Null) return null;

        switch (type)
        {
            // The default: a string body is sent unchanged, on the assumption it already holds
            // JSON, while any other token is serialized.
            case "" or "json":
                return new StringContent(body.Type == JTokenType.String ? (string)body! : body.ToString(Formatting.None), Encoding.UTF8, "application/json");
            case "form":
                // A body that is not an object is sent as text under the form content type; an
                // object's list values repeat the field name.
                if (body is not JObject form) return new StringContent(Text(body), Encoding.UTF8, "application/x-www-form-urlencoded");
                return new FormUrlEncodedContent(form.Properties().SelectMany(p =>
                    (p.Value is JArray arr ? arr.AsEnumerable() : new[] { p.Value })
                        .Select(v => new KeyValuePair<string, string>(p.Name, Text(v)))).ToList());
            case "multipart":
                var multipart = new MultipartFormDataContent();
                // A multipart body must be an object; anything else throws.
                foreach (var p in (body as JObject)?.Properties() ?? throw new ArgumentException("Body must be an object with BodyType Multipart."))
                {
                    var value = Text(p.Value);
                    // A value naming an existing file becomes a file part.
                    if (p.Value.Type == JTokenType.String && value.Length > 0 && File.Exists(value))
                    {
                        var file = new ByteArrayContent(File.ReadAllBytes(value));
                        file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                        multipart.Add(file, p.Name, Path.GetFileName(value));
                    }
                    else
                    {
                        multipart.Add(new StringContent(value, Encoding.UTF8), p.Name);
                    }
                }
                return multipart;
            case "text":
                return new StringContent(Text(body), Encoding.UTF8, "text/plain");
            case "xml":
                return new StringContent(Text(body), Encoding.UTF8, "application/xml");
            // The body holds a path, whose bytes are read into memory.
            case "file":
                var path = Text(body).Trim();
                if (!File.Exists(path)) throw new FileNotFoundException($"Body file '{path}' does not exist.");
                var content = new ByteArrayContent(File.ReadAllBytes(path));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                return content;
            default:
                throw new ArgumentException($"Unknown BodyType '{def.BodyType}'. Use Json, Form, Multipart, Text, Xml, File or None.");
        }
    }

    /// <summary>The answer's body by ResponseFormat: Auto parses JSON and keeps anything else as text.</summary>
    private static JToken? BodyOf(byte[] bytes, string? contentType, string? charset, string format)
    {
        // Unknown formats throw after the request has been sent, so the entry becomes an Error and
        // is retried.
        switch ((format ?? "").Trim().ToLowerInvariant())
        {
            case "base64":
                return Convert.ToBase64String(bytes);
            case "text":
                return Decode(bytes, charset);
            case "json":
                var json = Decode(bytes, charset);
                // An empty body gives null; invalid JSON throws.
                return json.Trim().Length == 0 ? null : JToken.Parse(json);
            case "" or "auto":
                var text = Decode(bytes, charset);
                var trimmed = text.Trim();
                // Parsing is tried when the content type mentions json or the text starts like
                // JSON. A parse failure keeps the text, and an empty body stays "".
                if ((contentType?.Contains("json", StringComparison.OrdinalIgnoreCase) ?? false) || trimmed.StartsWith('{') || trimmed.StartsWith('['))
                {
                    try { return trimmed.Length == 0 ? text : JToken.Parse(trimmed); }
                    catch (JsonException) { }
                }
                return text;
            default:
                throw new ArgumentException($"Unknown ResponseFormat '{format}'. Use Auto, Json, Text or Base64.");
        }
    }

    private static string Decode(byte[] bytes, string? charset)
    {
        Encoding encoding;
        // Surrounding quotes of the charset are dropped; an unknown charset falls back to UTF-8.
        try { encoding = string.IsNullOrWhiteSpace(charset) ? Encoding.UTF8 : Encoding.GetEncoding(charset.Trim('"')); }
        catch (ArgumentException) { encoding = Encoding.UTF8; }
        return encoding.GetString(bytes);
    }

    /// <summary>
    /// Saves the body at DownloadPath: into a folder under the name Content-Disposition gives (else the address's last
    /// segment), otherwise at the path itself.
    /// </summary>
    private static async Task<string> SaveAsync(HttpRequestActionDefinition def, HttpResponseMessage answer, string url, byte[] bytes, CancellationToken ct)
    {
        // Treated as a folder when it exists as one or ends with a separator, otherwise as the
        // file path.
        var path = CYBEVO.Helpers.ConverterHelper.NormalizePath(def.DownloadPath.Trim().Trim('"'));
        if (Directory.Exists(path) || path.EndsWith(Path.DirectorySeparatorChar) || path.EndsWith(Path.AltDirectorySeparatorChar))
        {
            var disposition = answer.Content.Headers.ContentDisposition;
            // The extended file name (filename*) wins over the plain one.
            var name = (disposition?.FileNameStar ?? disposition?.FileName)?.Trim('"');
            if (string.IsNullOrWhiteSpace(name))
            {
                var uri = answer.RequestMessage?.RequestUri ?? new Uri(url, UriKind.RelativeOrAbsolute);
                name = Uri.UnescapeDataString(Path.GetFileName(uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString));
            }
            if (string.IsNullOrWhiteSpace(name)) name = "download";
            Directory.CreateDirectory(path);
            // GetFileName drops any folder part of the name, so the file lands directly in the
            // target folder.
            path = Path.Combine(path, Path.GetFileName(name));
        }
        else
        {
            // For a file path, its parent folder is created first.
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
        }

        path = Path.GetFullPath(path);
        // The exception becomes an Error entry in SendOnceAsync, and each retry meets the same
        // file.
        if (File.Exists(path) && !def.Overwrite)
            throw new IOException($"'{path}' exists and Overwrite is false.");
        await File.WriteAllBytesAsync(path, bytes, ct);
        return path;
    }

    /// <summary>The address of the response's Link: &lt;…&gt;; rel="next", made absolute against the request's.</summary>
    private static string? NextLink(HttpResponseMessage answer, string url)
    {
        // No Link header means no next page.
        if (!answer.Headers.TryGetValues("Link", out var links)) return null;
        foreach (var part in links.SelectMany(l => l.Split(',')))
        {
            var m = System.Text.RegularExpressions.Regex.Match(part, @"<([^>]*)>\s*;(.*)");
            if (!m.Success || !System.Text.RegularExpressions.Regex.IsMatch(m.Groups[2].Value, @"rel\s*=\s*""?next""?", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                continue;
            var baseUri = answer.RequestMessage?.RequestUri ?? new Uri(url);
            return new Uri(baseUri, m.Groups[1].Value).ToString();
        }
        return null;
    }

    /// <summary>
    /// SuccessStatusCodes: codes, ranges a-b and classes 2xx, separated by ; (or , and spaces) or given as a list;
    /// nothing means 200-299.
    /// </summary>
    internal static Func<int, bool> ParseStatusCodes(JToken? token)
    {
        // A JSON list gives one part per element; a string is split on ';', ',' and spaces.
        var parts = token == null || token.Type == JTokenType.Null
            ? new List<string>()
            : token is JArray arr
                ? arr.Select(t => t.ToString()).ToList()
                : token.ToString().Split([';', ',', ' '], StringSplitOptions.RemoveEmptyEntries).ToList();

        var rules = new List<(int From, int To)>();
        foreach (var part in parts.Select(p => p.Trim()).Where(p => p.Length > 0))
        {
            // The search starts at 1, so a leading '-' is not read as a range separator.
            var hyphen = part.IndexOf('-', 1);
            // "4xx" gives 400-499, "200-204" a range, "304" a single code, so "2xx;304" accepts
            // 200-299 and 304. Anything else throws, which fails the action before sending.
            if (part.Length == 3 && char.IsDigit(part[0]) && part[1..].Equals("xx", StringComparison.OrdinalIgnoreCase))
                rules.Add(((part[0] - '0') * 100, (part[0] - '0') * 100 + 99));
            else if (hyphen > 0 && int.TryParse(part[..hyphen], out var from) && int.TryParse(part[(hyphen + 1)..], out var to))
                rules.Add((from, to));
            else if (int.TryParse(part, out var code))
                rules.Add((code, code));
            else
                throw new ArgumentException($"SuccessStatusCodes: '{part}' is not a code, a range (200-299) or a class (2xx).");
        }
        // Only an empty list gets the default: "304" alone makes a 200 a failure.
        if (rules.Count == 0) rules.Add((200, 299));
        return code => rules.Any(r => code >= r.From && code <= r.To);
    }
}

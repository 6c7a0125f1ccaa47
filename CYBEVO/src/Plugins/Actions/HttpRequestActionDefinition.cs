/*
 * Holds the settings of one HTTP request action as mutable properties with defaults, and supplies
 * two descriptive JSON schemas through IHasSchema: one for the accepted inputs and one for the
 * produced output. No request logic runs here; the class only carries values and schema text for
 * whatever code reads them.
 */
#nullable enable
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using System.Security.Authentication;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using CYBEVO.Plugins.Actions;

namespace CYBEVO.Plugins.Actions
{
    public class HttpRequestActionDefinition : IHasSchema
    {
        public string Url { get; set; } = "";
        /// <summary>
        /// A JToken rather than a string, so it can take a JSON list or a single placeholder
        /// string; per the input schema, Url is not used when this is given.
        /// </summary>
        public Newtonsoft.Json.Linq.JToken? Urls { get; set; }
        public string Method { get; set; } = "GET";
        public string Connector { get; set; } = "";
        // AuthType: None | Bearer | Basic | ApiKey; AuthToken: bearer token (for Basic "user:password"); ApiKeyHeader: header name of the API key
        public string BodyType { get; set; } = "Json";
        /// <summary>
        /// Null means no extra headers were supplied; each property of the object is one header
        /// name and its value.
        /// </summary>
        public JObject? Headers { get; set; }
        /// <summary>
        /// Null means no query parameters; the input schema lets a value be a list as well as a
        /// single value.
        /// </summary>
        public JObject? QueryParameters { get; set; }
        /// <summary>
        /// A JToken so the body can be an object, a list or plain text, with BodyType deciding how
        /// it is read.
        /// </summary>
        public Newtonsoft.Json.Linq.JToken? Body { get; set; }
        public string AuthType { get; set; } = "None";
        public string AuthToken { get; set; } = "";
        public string ApiKeyHeader { get; set; } = "X-API-KEY";
        /// <summary>
        /// Nullable so an unset value (null) stays distinct from 0, which the input schema
        /// describes as no time limit; unset falls back to the schema's stated default of 100.
        /// </summary>
        public int? TimeoutSeconds { get; set; }
        public int? Timeout { get; set; }
        public int MaxRetries { get; set; } = 2;
        /// <summary>
        /// A JToken because it may be one string or a list; a string can mix ranges, classes and
        /// single codes, as in "200-299" or "2xx;404".
        /// </summary>
        public Newtonsoft.Json.Linq.JToken? SuccessStatusCodes { get; set; }
        public string ResponseFormat { get; set; } = "Auto";
        public string DownloadPath { get; set; } = "";
        public bool Overwrite { get; set; } = true;
        public bool AutoPagination { get; set; } = false;
        public int MaxPages { get; set; } = 100;
        public bool Parallel { get; set; } = false;
        public int MaxParallelRequests { get; set; } = 5;
        /// <summary>
        /// Milliseconds, per the input schema.
        /// </summary>
        public int RateLimitDelay { get; set; } = 100;
        public bool FollowRedirects { get; set; } = true;
        public bool IgnoreCertificateErrors { get; set; } = false;
        public string IfNoneMatch { get; set; } = "";
        public string IfModifiedSince { get; set; } = "";

        /// <summary>
        /// Built with JObject.FromObject from an anonymous object, so each property name becomes a
        /// key and each value is descriptive text rather than a formal schema; a new JObject is
        /// created on every read, so a caller can change it without affecting later reads.
        /// </summary>
        public JObject InputSchema => JObject.FromObject(new
        {
            Url = "string (https://api.example.com/items, or a path relative to the Connector's base URL)",
            Urls = "list of strings | placeholder giving a list (each address is requested; Url is not used)",
            Method = "GET | POST | PUT | PATCH | DELETE | HEAD | OPTIONS",
            Connector = "string (name of a saved connector: adds its sign-in and base URL)",
            Headers = "object { Name: value }",
            QueryParameters = "object { name: value | list }",
            Body = "object | list | string (by BodyType)",
            BodyType = "Json | Form | Multipart | Text | Xml | File | None, default Json",
            AuthType = "None | Bearer | Basic | ApiKey",
            AuthToken = "string (token; user:password for Basic)",
            ApiKeyHeader = "string, default X-API-KEY",
            TimeoutSeconds = "int, default 100, 0 = no limit",
            MaxRetries = "int, default 2",
            SuccessStatusCodes = "string | list (\"200-299\", \"2xx;404\"), default 200-299",
            ResponseFormat = "Auto | Json | Text | Base64",
            DownloadPath = "string (folder or file path)",
            Overwrite = "bool, default true",
            AutoPagination = "bool",
            MaxPages = "int, default 100",
            Parallel = "bool (with Urls)",
            MaxParallelRequests = "int, default 5",
            RateLimitDelay = "int, milliseconds",
            FollowRedirects = "bool, default true",
            IgnoreCertificateErrors = "bool, default false",
        });

        /// <summary>
        /// Built fresh on every read with nested initializers for the Response, Status and Meta
        /// sections; like InputSchema, the values are descriptions of the output fields, not data.
        /// </summary>
        public JObject OutputSchema => new JObject
        {
            ["Response"] = new JObject
            {
                ["StatusCode"] = "int (first response)",
                ["Reason"] = "string",
                ["Url"] = "string",
                ["Headers"] = "object { Name: value }",
                ["ContentType"] = "string",
                ["Body"] = "object | array | string (JSON parsed, otherwise text)",
                ["DownloadedFile"] = "string | null",
                ["ElapsedMs"] = "double",
                ["Results"] = "array (one entry per response: page or address), same fields plus Status OK | Error and Error",
                ["Items"] = "array (with AutoPagination: the entries of all pages in one list)",
                ["SuccessCount"] = "int",
                ["ErrorCount"] = "int",
            },
            ["Status"] = new JObject
            {
                ["State"] = "Running | Completed | Failed | Cancelled",
                ["StartTime"] = "DateTime",
                ["EndTime"] = "DateTime",
                ["ElapsedSeconds"] = "double",
            },
            ["Meta"] = new JObject
            {
                ["Method"] = "string",
                ["Url"] = "string",
                ["Connector"] = "string | null",
                ["Requests"] = "int (sent, retries included)",
                ["Retries"] = "int",
            },
        };
    }
}

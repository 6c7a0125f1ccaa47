using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Services;
using System;
using System.Collections.Generic;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>How an AI action communicates with its model.</summary>
    public enum AIMode
    {
        /// <summary>Single request/response, no further interaction.</summary>
        Passive,
        /// <summary>A live session that can read and correct the other actions's parameters while it runs.</summary>
        Active
    }

    // ---- Definition ----

    public class AIActionDefinition : IHasSchema
    {
        public string? Token { get; set; }
        public string? Input { get; set; }
        public string? Provider { get; set; } = "OpenAI";
        /// <summary>
        /// Model and Provider are passed as given and are not checked against each other here.
        /// </summary>
        public string Model { get; set; } = "gpt-4.1";
        public string Prompt { get; set; } = "";
        public AIMode Mode { get; set; } = AIMode.Passive;
        public AIOutputMode OutputMode { get; set; } = AIOutputMode.Json;
        /// <summary>
        /// MaxTokens limits the model's reply; 2048 is used when the definition does not set it.
        /// </summary>
        public int MaxTokens { get; set; } = 2048;

        /// <summary>
        /// Both runtime switches are off by default, so the model can change nothing unless the
        /// definition turns it on.
        /// </summary>
        public bool AllowRuntimeActions { get; set; } = false;

        public bool AllowRuntimeWorkflow { get; set; } = false;

        /// <summary>Action types the model may give directions to. Limits the attack surface.</summary>
        /// <remarks>A list given in the parameters replaces the default one (Json.NET would otherwise add it to it).</remarks>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<string> AllowedActionTypes { get; set; } = new() { "HttpRequest", "SMTP", "SMB", "MAPI", "Outlook365", "PdfEditor", "Run", "Print", "FTP", "If", "AI", "XRechnung" };

        public JObject InputSchema => JObject.FromObject(new
        {
            Token = "string",
            Input = "string",
            Provider = "string | null",
            Model = "string",
            Prompt = "string | null",
            Mode = "string: Passive | Active",
            OutputMode = "string: Text | Json",
            MaxTokens = "int",
            AllowRuntimeActions = "bool",
            AllowRuntimeWorkflow = "bool",
            AllowedActionTypes = "string[]"
        });

        public JObject OutputSchema => JObject.FromObject(new
        {
            Response = new
            {
                Results = new object[] { new { Action = "any", Success = "string", Message = "array | null", Data = "object | null" } },
                SuccessCount = "int",
                ErrorCount = "int"
            },
            Meta = new
            {
                Model = "string",
                OutputMode = "string",
                Mode = "string",
                ElapsedSeconds = "double"
            }
        });
    }
}

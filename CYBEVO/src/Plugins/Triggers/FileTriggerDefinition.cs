/*
 * Holds the settings of a file trigger, read from JSON through Json.NET, along with the input and
 * output schemas that IHasSchema exposes. The property initializers supply the values used
 * whenever a key is absent from the JSON. A small exception type for a pool that is in use sits
 * alongside.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;

namespace CYBEVO.Plugins.Triggers
{
    public class FileTriggerDefinition : IHasSchema
    {
        public string Printer { get; set; }
        /// <summary>
        /// The legacy "RemoveScript" key below can only switch this on, since a false value there
        /// changes nothing; an explicit RemoveScriptFromFile read after it in the JSON still sets
        /// the final value.
        /// </summary>
        public bool RemoveScriptFromFile { get; set; } = false;

        /// <summary>
        /// Accept the pre-release PoC shape ("RemoveScript": true) as a synonym,
        /// so definitions saved during development don't break after an upgrade.
        /// </summary>
        [JsonProperty("RemoveScript")]
        private bool LegacyRemoveScript { set { if (value) RemoveScriptFromFile = true; } }
        public string ScriptStart { get; set; }
        public string ScriptEnd { get; set; }
        public bool DeleteAfter { get; set; }
        public string NewName { get; set; }
        public int RepeatCount { get; set; } = 0;
        public string Pool { get; set; } = "";
        public string Filter { get; set; } = "*.*";
        /// <summary>
        /// The default has a leading seconds field, so 0/15 fires at seconds 0, 15, 30 and 45 of
        /// every minute.
        /// </summary>
        public string CronExpression { get; set; } = "0/15 * * * * ?";

        public string ProcessMode { get; set; } = "Single";
        public int ConcurrentJobs { get; set; } = 5;

        // Script source / file handling
        public bool GetScriptContent { get; set; } = true;
        public string ScriptContent { get; set; } = "";
        public bool GetFileContent { get; set; } = true;
        public string FileContent { get; set; } = "";

        public bool EnablePdfOcrIfNoText { get; set; } = false;

        /// <summary>
        /// Built fresh on every read by turning an anonymous object into a JObject, so each key is
        /// a property name and each value is a type hint for callers.
        /// </summary>
        public JObject InputSchema => JObject.FromObject(new
        {
            Printer = "string",
            Pool = "string",
            Filter = "string",
            RemoveScriptFromFile = "bool",
            ScriptStart = "string",
            ScriptEnd = "string",
            DeleteAfter = "bool",
            NewName = "string (%yyyy% %MM% %dd% %HH% %mm% %ss% %fff%, {now:fmt}, %filename%, %random% = 8 random characters; without an extension the file keeps its own)",
            ConcurrentJobs = "int (Single mode: files worked on at once, each until its run is over; 1 = one after another)",
            RepeatCount = "int",
            ProcessMode = "Single|Multi",
            GetFileContent = "bool",
            FileContent = "string",
            EnablePdfOcrIfNoText = "bool"
        });

        /// <summary>
        /// Each read builds a new tree, and the one object inside Results is a template for every
        /// entry of that array, not a real result.
        /// </summary>
        public JObject OutputSchema => new()
        {
            ["Response"] = new JObject
            {
                ["Results"] = new JArray
                {
                    new JObject
                    {
                        ["FilePath"] = "string",
                        ["FileName"] = "string",
                        ["OriginalName"] = "string",
                        ["FileSize"] = "long",
                        ["Content"] = new JObject { ["Loaded"] = "bool", ["Chars"] = "int", ["Preview"] = "string" },
                        ["Scripts"] = new JObject { ["Found"] = "int", ["Parsed"] = "int", ["Ignored"] = "int", ["Invalid"] = "int", ["OtherWorkflows"] = "int" }
                    }
                },
                ["SuccessCount"] = "int",
                ["ErrorCount"] = "int"
            },
            ["Meta"] = new JObject
            {
                ["Host"] = "string",
                ["SpoolerFolder"] = "string"
            }
        };
    }

    /// <summary>
    /// Deriving from InvalidOperationException lets handlers of that base type catch this exception
    /// too.
    /// </summary>
    public sealed class PoolInUseException : InvalidOperationException
    {
        public PoolInUseException(string message) : base(message) { }
    }
}

using Newtonsoft.Json.Linq;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Runs a JavaScript snippet (Jint) whose value becomes the action's Response. The script reads
    /// the workflow values from the global "data" object (the same paths used inside {{...}}) and the
    /// previous action's result from "input"; console.log/warn/error write to the log (Meta.Logs).
    /// </summary>
    public class CodeActionDefinition : IHasSchema
    {
        /// <summary>
        /// Raw JavaScript run as a function body; {{...}} placeholders inside it are not
        /// substituted, so values come from the global data object.
        /// </summary>
        public string Code { get; set; } = "";
        /// <summary>
        /// Seconds before Jint stops the script; 0 or a negative value sets no time limit, leaving
        /// only cancellation and the recursion cap.
        /// </summary>
        public int TimeoutSeconds { get; set; } = 30;

        /// <summary>
        /// Built on every read; the text describes the inputs for whoever fills in the action and
        /// is not checked against the properties.
        /// </summary>
        public JObject InputSchema => JObject.FromObject(new
        {
            Code = "string (JavaScript, the body of a function: return the result). Reads the workflow's data from the " +
                   "global 'data' (data.InitialData, data.Trigger, data.FilePath, data.item in a Loop, data.<ActionName>.Response…, the same paths as {{…}}) and " +
                   "'input' (the output of the action that finished just before: input.Response…). console.log/warn/error write to the log. " +
                   "No files, network or .NET: use other actions for those. {{…}} placeholders inside Code are NOT replaced; read the values from 'data'.",
            TimeoutSeconds = "int, default 30, 0 = no limit"
        });

        /// <summary>
        /// Response shape follows what ExecuteAsync stores: a returned object as is, other values
        /// under Result, nothing returned as {}.
        /// </summary>
        public JObject OutputSchema => new()
        {
            ["Response"] = "object the code returned (its keys are read as {{Name.Response.key}}); any other value (text, number, array) is in Response.Result; nothing returned = {}",
            ["Status"] = new JObject { ["State"] = "Completed | Failed | Cancelled", ["Errors"] = "array<string> (the script's error with its line)" },
            ["Meta"] = new JObject { ["Logs"] = "array<string> (console output)", ["DurationSeconds"] = "double" }
        };
    }
}

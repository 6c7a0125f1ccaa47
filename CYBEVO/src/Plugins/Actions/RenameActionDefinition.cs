/*
 * Holds the Rename step's settings: Source and NewName, which the action resolves for variables,
 * and Overwrite, which defaults to false so an existing target makes the step fail. Both schemas
 * are rebuilt on every read and hold descriptive strings that name types, not real values.
 */
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

public class RenameActionDefinition : IHasSchema
{
    public string Source { get; set; } = "";
    public string NewName { get; set; } = "";
    public bool Overwrite { get; set; }

    public JObject InputSchema => JObject.FromObject(new
    {
        Source = "string (file path) - supports variables",
        NewName = "string (new file name) - supports variables",
        Overwrite = "bool"
    });

    public JObject OutputSchema => new()
    {
        ["Response"] = new JObject
        {
            ["Results"] = new JArray
            {
                new JObject
                {
                    // The Result field holds one of three words: OK after a move, Skipped when the
                    // target equals the source, and Error with an added Message.
                    ["Source"] = "string",
                    ["NewPath"] = "string",
                    ["Result"] = "OK | Error | Skipped"
                }
            },
            ["SuccessCount"] = "int",
            ["ErrorCount"] = "int"
        },
        ["Meta"] = new JObject
        {
            ["Host"] = "string"
        },
        ["Status"] = new JObject
        {
            ["StartTime"] = "DateTime",
            ["EndTime"] = "DateTime",
            ["State"] = "Running | Completed | Failed | Skipped",
            ["ElapsedSeconds"] = "double"
        }
    };
}

/*
 * Holds the settings of a step that runs either a program or an inline script, together with
 * descriptions of its input and output. Nothing here launches a process; the type carries only
 * data, defaults and schema text.
 */
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

public class RunActionDefinition : IHasSchema
{
    public string Program { get; set; } = "";
    public string Script { get; set; } = "";
    public string Shell { get; set; } = "PowerShell";
    /// <summary>
    /// Typed as JToken so the value can be either a single string or a JSON array, the two forms
    /// the input schema lists.
    /// </summary>
    public JToken? Arguments { get; set; }
    public string WorkingDirectory { get; set; } = "";
    /// <summary>
    /// Left null when absent, unlike the string settings, which default to empty rather than null.
    /// </summary>
    public JObject? Environment { get; set; }
    public string User { get; set; } = "";
    public string Password { get; set; } = "";
    /// <summary>
    /// Newtonsoft keeps initializer values for members missing from the JSON, so omitted Wait and
    /// TimeoutSeconds stay true and 300.
    /// </summary>
    public bool Wait { get; set; } = true;
    public int TimeoutSeconds { get; set; } = 300;
    /// <summary>
    /// Also a JToken, for the same string-or-list reason; it stays null when the JSON leaves it
    /// out.
    /// </summary>
    public JToken? SuccessExitCodes { get; set; }
    public bool FailOnStdErr { get; set; }
    public string OutputEncoding { get; set; } = "Auto";

    public JObject InputSchema => JObject.FromObject(new
    {
        Program = "string (C:\\Tools\\tool.exe, robocopy, C:\\Scripts\\job.ps1, C:\\Scripts\\job.cmd); empty = run Script",
        Arguments = "string (as on a command line) | list (one argument per entry, quoted for you)",
        Script = "string (inline script, used when Program is empty)",
        Shell = "PowerShell | Pwsh | Cmd",
        WorkingDirectory = "string",
        Environment = "object { NAME: value } (read as $env:NAME or %NAME%)",
        User = "string (DOMAIN\\user or user@domain; empty = the user CYBEVO runs as)",
        Password = "string",
        Wait = "bool, default true",
        TimeoutSeconds = "int, default 300, 0 = no limit",
        SuccessExitCodes = "string | list (\"0\", \"0;3010\", \"0-7\"), default 0",
        FailOnStdErr = "bool, default false",
        OutputEncoding = "Auto | UTF8 | OEM | ANSI"
    });

    /// <summary>
    /// Like the input schema, this is rebuilt on every read, and its values describe fields rather
    /// than validate them.
    /// </summary>
    public JObject OutputSchema => new()
    {
        ["Response"] = new JObject
        {
            ["ExitCode"] = "int (null without Wait)",
            ["Output"] = "string (standard output)",
            ["Errors"] = "string (error output)",
            ["Json"] = "object | array (Output read as JSON, when it is JSON)",
            ["TimedOut"] = "bool",
            ["ProcessId"] = "int",
            ["DurationSeconds"] = "double"
        },
        ["Status"] = new JObject
        {
            ["State"] = "Running | Completed | Failed | Cancelled",
            ["StartTime"] = "DateTime",
            ["EndTime"] = "DateTime",
            ["ElapsedSeconds"] = "double"
        },
        ["Meta"] = new JObject
        {
            ["Host"] = "string",
            ["User"] = "string",
            ["Mode"] = "PowerShell | Pwsh | Cmd | Program",
            ["CommandLine"] = "string"
        }
    };
}

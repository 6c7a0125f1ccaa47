#nullable enable

using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Helpers;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Options for one SMB step. Every string here may carry workflow placeholders; the action resolves
/// them on a copy before use, so this instance keeps the unresolved text.
/// </summary>
public class SmbActionDefinition : IHasSchema
{
    /// <summary>
    /// Copy | Move | List | Delete
    /// </summary>
    public string Operation { get; set; } = "Copy";
    /// <summary>
    /// The files or folders: a file path, a folder path, a wildcard pattern, or several of them
    /// separated by ';'. \\server\share\... and local paths can be mixed.
    /// </summary>
    public JToken? Source { get; set; }
    /// <summary>
    /// For Copy and Move: the folder to write into. The structure below a source folder is kept.
    /// </summary>
    public string Destination { get; set; } = "";
    /// <summary>
    /// *.pdf;*.xml — only for folders and wildcard sources, not for explicit file paths.
    /// </summary>
    public string Filter { get; set; } = "*";
    /// <summary>
    /// Also read subfolders.
    /// </summary>
    public bool Recursive { get; set; }
    /// <summary>
    /// Overwrite | Skip | Rename | Error
    /// </summary>
    public string IfExists { get; set; } = "Overwrite";
    /// <summary>
    /// The new name. Without an extension the file keeps its own — so several files can be
    /// renamed to the same scheme. Can contain %filename%, %filenamewithoutextension%,
    /// %extension%, %yyyy% %MM% %dd% … and {now:yyyy-MM-dd} like the Destination.
    /// </summary>
    public string NewName { get; set; } = "";
    /// <summary>
    /// DOMAIN\user or user@domain. Empty: the Windows user the runner itself runs as.
    /// Only used for \\server\share paths.
    /// </summary>
    public string User { get; set; } = "";
    /// <summary>
    /// Passed only to the share connection; never written to the start log or to Meta, which record
    /// the user and shares alone.
    /// </summary>
    public string Password { get; set; } = "";

    /// <summary>
    /// Descriptive only: the values are human-readable type hints shown to workflow authors, not a
    /// validating schema, and must be kept in step with the properties above by hand.
    /// </summary>
    public JObject InputSchema => JObject.FromObject(new
    {
        Operation = "Copy | Move | List | Delete",
        Source      = "string | list (files, folders or patterns like \\\\server\\share\\in\\*.pdf, separated by ;)",
        Destination = "string (Copy/Move: target folder, local or \\\\server\\share\\folder)",
        Filter      = "string (*.pdf;*.xml)",
        Recursive   = "bool",
        IfExists    = "Overwrite | Skip | Rename | Error",
        NewName     = "string (%filename%, %filenamewithoutextension%, %extension%, %yyyy% %MM% %dd% …, {now:yyyy-MM-dd}, %random% (8 random characters), {{Action.Path}}); without an extension the file keeps its own",
        User        = "string (DOMAIN\\user or user@domain; empty = the Windows user)",
        Password    = "string",
    });

    /// <summary>
    /// The shape of the action output. Size is -1 for errors and skipped files; Files appears for
    /// List runs, or whenever any file was listed.
    /// </summary>
    public JObject OutputSchema => new()
    {
        ["Response"] = new JObject
        {
            ["Results"] = new JArray
            {
                new JObject { ["Source"] = "string", ["Destination"] = "string", ["Size"] = "long",
                              ["Status"] = "OK | Skipped | Error", ["Message"] = "string" },
            },
            ["Files"] = new JArray
            {
                new JObject { ["Name"] = "string", ["Path"] = "string", ["Size"] = "long", ["Modified"] = "DateTime" },
            },
            ["SuccessCount"] = "int",
            ["SkippedCount"] = "int",
            ["ErrorCount"] = "int",
        },
        ["Status"] = new JObject
        {
            ["State"] = "Running | Completed | Failed",
            ["StartTime"] = "DateTime",
            ["EndTime"] = "DateTime",
            ["ElapsedSeconds"] = "double",
        },
        ["Meta"] = new JObject { ["Host"] = "string", ["User"] = "string", ["Shares"] = new JArray { "string" } },
    };
}

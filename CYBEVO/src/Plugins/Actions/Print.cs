/*
 * Runs the Print workflow action. A copy of the string-valued definition first has its workflow
 * variables resolved, then goes to PrintEngine.Plan, which yields the printer, the typed options
 * and the file list, and may add warnings. Files are printed one at a time, in order, on a
 * thread-pool task. The first failure marks that file as Error and every later file as Skipped,
 * then ends the run as Failed. Whatever the outcome, the finally block builds the response and
 * stores the result in the workflow context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Definition for the Print action type. It prints one or many document
/// files (PDF, images, text) to a named printer or to the default printer,
/// with options for copies, duplex, page range, colour, orientation, paper
/// size, source tray, resolution and margins.
/// </summary>
public class PrintActionDefinition : IHasSchema
{
    /// <summary>
    /// Kept as a raw JToken so it can hold a single path, a ;-separated string, a list or a
    /// pattern, as InputSchema describes.
    /// </summary>
    public JToken? Source { get; set; }

    /// <summary>
    /// Every option is a string, so variables can be resolved into it before PrintEngine.Plan
    /// parses it into PrintOptions.
    /// </summary>
    public string MissingFiles { get; set; } = "Error";
    public string Printer { get; set; } = "default";
    public string Copies { get; set; } = "1";
    public string Duplex { get; set; } = "default";
    public string FromPage { get; set; } = "default";
    public string ToPage { get; set; } = "default";
    public string Color { get; set; } = "default";
    public string Landscape { get; set; } = "default";
    public string PaperSize { get; set; } = "default";
    public string PaperSource { get; set; } = "default";
    public string Resolution { get; set; } = "default";
    public string MarginTop { get; set; } = "default";
    public string MarginBottom { get; set; } = "default";
    public string MarginLeft { get; set; } = "default";
    public string MarginRight { get; set; } = "default";

    /// <summary>
    /// Only describes the accepted values of each field. These strings are documentation and are
    /// not used for validation here.
    /// </summary>
    public JObject InputSchema => JObject.FromObject(new
    {
        Source = "file path, paths separated by ;, a list, or a pattern like C:\\Out\\*.pdf (PDF, images, text files)",
        MissingFiles = "Error | Skip",
        Printer = "default | name of an installed printer",
        Copies = "int, default=1",
        Duplex = "default | Simplex | LongEdge | ShortEdge",
        FromPage = "default | int",
        ToPage = "default | int",
        Color = "default | true | false",
        Landscape = "default (PDF and images: by page) | true | false",
        PaperSize = "default | paper name of the printer, e.g. A4",
        PaperSource = "default | tray name of the printer",
        Resolution = "default | High | Medium | Low | Draft | dpi, e.g. 600 or 600x600",
        MarginTop = "default | millimetres from the paper edge, e.g. 15",
        MarginBottom = "default | millimetres",
        MarginLeft = "default | millimetres",
        MarginRight = "default | millimetres"
    });

    /// <summary>
    /// Describes the shape that ExecuteAsync builds in its finally block; each Results item matches
    /// what Entry returns.
    /// </summary>
    public JObject OutputSchema => new()
    {
        ["Response"] = new JObject
        {
            ["Results"] = new JArray
            {
                new JObject
                {
                    ["Source"] = "string",
                    ["Printer"] = "string",
                    ["Status"] = "Printed | Error | Skipped",
                    ["Pages"] = "int or null",
                    ["Copies"] = "int",
                    ["Message"] = "string"
                }
            },
            ["SuccessCount"] = "int",
            ["ErrorCount"] = "int"
        },
        ["Status"] = new JObject
        {
            ["State"] = "Running | Completed | Failed",
            ["StartTime"] = "DateTime",
            ["EndTime"] = "DateTime",
            ["ElapsedSeconds"] = "double"
        },
        ["Meta"] = new JObject
        {
            ["Host"] = "string"
        }
    };
}

public class PrintAction : BaseAction<PrintActionDefinition>, IHasSchema
{
    public override string AgentType => "Print";
    public override string Version => "1.0.0";

    /// <summary>
    /// Both schemas come straight from the definition, so the action and its definition report the
    /// same contract.
    /// </summary>
    public JObject InputSchema => Definition.InputSchema;
    public JObject OutputSchema => Definition.OutputSchema;

    public override async Task<AgentResult> ExecuteAsync(
        WorkflowDefinition wf,
        WorkflowContext ctx,
        CancellationToken ct = default)
    {
        // The result is seeded with the definition as configured, before any variables are
        // resolved.
        var result = CreateResult(JObject.FromObject(Definition));
        var results = new JArray();
        var warnings = new List<string>();

        App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
        {
            Event = "PrintActionStart",
            printer = Definition.Printer
        }));

        try
        {
            var resolver = HeroVariableResolverV2.For(
                ctx,
                new ResolverCallContext(AgentType, Name, wf.Name),
                true);

            // The JSON round trip yields a separate object, so resolving variables does not
            // overwrite Definition for later runs. A null conversion falls back to a definition
            // with all defaults.
            var def = JObject.FromObject(Definition).ToObject<PrintActionDefinition>()
                ?? new PrintActionDefinition();
            // This must finish before planning, so that Plan sees substituted values rather than
            // variable references.
            await resolver.ResolveObjectAsync(def, ct);

            // Plan may fill warnings. They are attached to the result only after the loop, or in
            // the failure path, never before.
            var plan = PrintEngine.Plan(def, warnings);
            var printer = plan.Printer;
            var options = plan.Options;
            var files = plan.Files;

            App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
            {
                Event = "PrintJobsStart",
                printer,
                files,
                copies = options.Copies
            }));

            for (var i = 0; i < files.Count; i++)
            {
                // Checked before each file, so a cancellation stops the run between files without
                // recording the remaining ones.
                ct.ThrowIfCancellationRequested();

                var file = files[i];
                try
                {
                    // The blocking print work runs off the caller's thread. The returned page
                    // count may be null and is stored as such.
                    var pages = await Task.Run(
                        () => PrintEngine.PrintFile(file, printer, options, ct), ct);

                    results.Add(Entry(file, printer, "Printed", pages, options.Copies,
                        $"Sent to the print queue of '{printer}'."));
                    App.Logger?.Log(
                        LogLevel.Success,
                        wf.Name,
                        AgentType,
                        $"Printed: {Path.GetFileName(file)} on '{printer}' (pages={pages}, copies={options.Copies})");
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    // ex.Message becomes this entry's Message, while the wrapped exception below
                    // carries the same text to the outer catch.
                    results.Add(Entry(file, printer, "Error", null, options.Copies, ex.Message));
                    // With files A, B and C where B fails, the results are A Printed, B Error and
                    // C Skipped.
                    foreach (var rest in files.Skip(i + 1))
                    {
                        results.Add(Entry(rest, printer, "Skipped", null, options.Copies,
                            "Not printed because a file before it failed."));
                    }

                    // Prefixing the file name makes the outer catch record an error such as
                    // "report.pdf: <message>" instead of the bare message.
                    throw new InvalidOperationException(
                        $"{Path.GetFileName(file)}: {ex.Message}",
                        ex);
                }
            }

            result.Status.Warnings.AddRange(warnings);
            result.Status.State = "Completed";
            if (warnings.Count > 0)
            {
                App.Logger?.Log(LogLevel.Warning, wf.Name, AgentType, string.Join(" ", warnings));
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation is not turned into a Failed result. The finally block still runs, so
            // the partial results are stored before the exception propagates.
            throw;
        }
        catch (Exception ex)
        {
            // This also covers failures in resolving or planning, which happen before any file
            // entry exists.
            result.Status.State = "Failed";
            result.Status.Errors.Add(ex.Message);
            result.Status.Warnings.AddRange(warnings);
            App.Logger?.Log(LogLevel.Error, wf.Name, AgentType, LogJson.Obj(new
            {
                Event = "PrintActionError",
                message = ex.Message,
                stackTrace = ex.StackTrace
            }));
        }
        finally
        {
            result.Status.MarkEnd();
            // ErrorCount is at least 1 when the run failed, even with no Error entry. A planning
            // failure therefore gives 0 results, SuccessCount 0 and ErrorCount 1. Any state other
            // than Failed gives ErrorCount 0.
            result.Response = new JObject
            {
                ["Results"] = results,
                ["SuccessCount"] = results.Count(r => (string?)r["Status"] == "Printed"),
                ["ErrorCount"] = result.Status.State == "Failed"
                    ? Math.Max(1, results.Count(r => (string?)r["Status"] == "Error"))
                    : 0
            };
            // The host name tells which machine's printers were used.
            result.Meta = new JObject { ["Host"] = System.Environment.MachineName };

            // The output is stored on success, failure and cancellation alike, so later actions
            // can read it.
            ctx.SetActionOutput(this, result);
        }

        return result;
    }

    /// <summary>
    /// Builds one Results item in the shape declared by OutputSchema. A null pages value becomes a
    /// JSON null.
    /// </summary>
    private static JObject Entry(
        string file,
        string printer,
        string status,
        int? pages,
        short copies,
        string message)
    {
        return new JObject
        {
            ["Source"] = file,
            ["Printer"] = printer,
            ["Status"] = status,
            ["Pages"] = pages,
            ["Copies"] = copies,
            ["Message"] = message
        };
    }
}

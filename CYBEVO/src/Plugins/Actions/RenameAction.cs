/*
 * Renames one file inside its own directory as a workflow step. The definition is first copied and
 * its variables are resolved into that copy. The code then checks the source and builds the target
 * name from NewName with placeholders. If the target equals the source it skips; otherwise it
 * moves the file, clearing an existing target only when Overwrite allows. On success it also
 * points the trigger's recorded file at the new path. Every outcome, whether success, skip or
 * error, ends with one Results entry and the result stored on the context.
 */
using CYBEVO.Helpers;
using CYBEVO.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

public class RenameAction : BaseAction<RenameActionDefinition>, IHasSchema
{
    public override string AgentType => "Rename";
    public override string Version => "1.0.0";
    public JObject InputSchema => Definition.InputSchema;
    public JObject OutputSchema => Definition.OutputSchema;

    public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
    {
        var result = CreateResult(JObject.FromObject(Definition));
        var results = new JArray();

        App.Logger?.Log(LogLevel.Info, wf.Name, "Rename",
            LogJson.Obj(("RenameActionStart", Definition.Source, Definition.NewName)));

        try
        {
            // Round-tripping through JSON gives a separate copy, so variable resolution never
            // overwrites Definition; that is why the error entry below still shows the unresolved
            // Definition.Source.
            var runDef = JsonConvert.DeserializeObject<RenameActionDefinition>(
                JsonConvert.SerializeObject(Definition)
            )!;
            await HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), true).ResolveObjectAsync(runDef, ct);

            var src = ConverterHelper.NormalizePath(runDef.Source);

            App.Logger?.Log(LogLevel.Trace, wf.Name, "Rename",
            LogJson.Obj(("VariablesResolved", src, runDef.NewName)));

            if (string.IsNullOrWhiteSpace(runDef.NewName))
                throw new InvalidOperationException("NewName is empty.");

            if (!File.Exists(src))
                throw new FileNotFoundException("Source file not found", src);

            var dir = Path.GetDirectoryName(src) ?? "";
            // Path.Combine returns targetName unchanged when it is a rooted path, so the target
            // stays in the source folder only when the resolved name is relative.
            var targetName = ConverterHelper.ReplacePlaceholders(runDef.NewName, src);
            var targetPath = Path.Combine(dir, targetName);

            App.Logger?.Log(LogLevel.Info, wf.Name, "Rename",
            LogJson.Obj(("TargetComputed", src, targetPath)));

            // Skip if the target path is identical
            if (src.Equals(targetPath, StringComparison.OrdinalIgnoreCase))
            {
                // The comparison ignores case, so a rename that only changes case, such as
                // report.txt to Report.txt, lands here and is reported as Skipped with both counts
                // at zero.
                results.Add(new JObject
                {
                    ["Source"] = src,
                    ["NewPath"] = targetPath,
                    ["Result"] = "Skipped"
                });

                CompleteResult(result, new JObject
                {
                    ["Results"] = results,
                    ["SuccessCount"] = 0,
                    ["ErrorCount"] = 0
                });
                // The finally block still runs after this return, so Meta is added and MarkEnd and
                // SetActionOutput run a second time.
                result.Status.MarkEnd();
                ctx.SetActionOutput(this, result);

                App.Logger?.Log(LogLevel.Info, wf.Name, "Rename",
                LogJson.Obj(("Skipped_SameName", src)));
                return result;
            }

            // The token passed to Task.Run only prevents the delegate from starting; once the
            // delete or move has begun it runs to completion.
            await Task.Run(() =>
            {
                if (File.Exists(targetPath))
                {
                    if (!runDef.Overwrite)
                        throw new IOException($"Target '{targetPath}' exists and Overwrite=false.");
                    // The two-argument File.Move throws when the destination exists, so an allowed
                    // overwrite needs this delete first.
                    File.Delete(targetPath);
                }

                File.Move(src, targetPath);
            }, ct);

            results.Add(new JObject { ["Source"] = src, ["NewPath"] = targetPath, ["Result"] = "OK" });
            App.Logger?.Log(LogLevel.Success, wf.Name, "Rename",
            LogJson.Obj(("RenameSuccess", src, targetPath)));
            // Runs only after the move succeeded, so later steps that read the trigger's file path
            // see the renamed file.
            TryUpdateTriggerFilePath(ctx, targetPath);

            CompleteResult(result, new JObject { ["Results"] = results, ["SuccessCount"] = 1, ["ErrorCount"] = 0 });
        }
        catch (Exception ex)
        {
            // Every exception ends up here, including the empty-NewName and missing-file checks
            // and an existing target without Overwrite. It produces one Error entry with an empty
            // NewPath, an ErrorCount of 1 and a failed completion.
            result.Status.Errors.Add(ex.Message);

            App.Logger?.Log(LogLevel.Error, wf.Name, "Rename",
            LogJson.Obj(("RenameError", ex.Message)));
            results.Add(new JObject
            {
                ["Source"] = Definition.Source,
                ["NewPath"] = "",
                ["Result"] = "Error",
                ["Message"] = ex.Message
            });

            CompleteResult(result, new JObject { ["Results"] = results, ["SuccessCount"] = 0, ["ErrorCount"] = 1 }, false);
        }
        finally
        {
            // Runs on every path, so Host, end time and the stored output are set whether the step
            // succeeded, skipped or failed.
            result.Meta = new JObject { ["Host"] = Environment.MachineName };
            result.Status.MarkEnd();
            ctx.SetActionOutput(this, result);
            App.Logger?.Log(LogLevel.Info, wf.Name, "Rename",
            LogJson.Obj(("RenameActionEnd")));
        }

        return result;
    }

    /// <summary>
    /// Rewrites FilePath and FileName inside the Trigger's Response object in place, and only when
    /// both are JSON objects; otherwise nothing changes, though the Trace entry is still written.
    /// Any exception is logged as a warning and swallowed, so the completed rename is still
    /// reported as OK.
    /// </summary>
    private void TryUpdateTriggerFilePath(WorkflowContext ctx, string newPath)
    {
        try
        {
            if (ctx.TryGetValue("Trigger", out var triggerToken)
                && triggerToken is JObject triggerObj
                && triggerObj["Response"] is JObject responseObj)
            {
                responseObj["FilePath"] = newPath;
                responseObj["FileName"] = Path.GetFileName(newPath);
            }

            App.Logger?.Log(LogLevel.Trace, "Rename", "TriggerUpdate",
            LogJson.Obj(("TriggerFilePathUpdated", newPath)));
        }
        catch (Exception ex)
        {
            App.Logger?.Log(LogLevel.Warning, "Rename", "TriggerUpdate",
            LogJson.Obj(("TriggerUpdateError", ex.Message)));
        }
    }
}

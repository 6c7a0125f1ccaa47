/*
 * Runs one Save as step. It resolves the definition's variables, checks its choice fields and that
 * exactly one existing source file is named, then shows the Windows save dialog through SaveDialog
 * while holding the UserPrompts.One gate, and copies or moves the source to the chosen path.
 * Response starts with every key set to an empty string, so the output always has the same shape,
 * even when the step fails early. Only OperationCanceledException leaves the method; any other
 * error marks the step Failed, and the finally block always publishes the result to the context.
 */
using CYBEVO.Helpers;
using CYBEVO.Services;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Opens the Save as dialog so a person chooses where a file goes.
    ///
    /// The answer is the file the user saved, and <c>{Response}.Path</c> is what the next step takes.
    /// </summary>
    public sealed class SaveAsAction : BaseAction<SaveAsActionDefinition>, IHasSchema
    {
        public override string AgentType => "SaveAs";

        public override string Version => "1.0.0";

        public JObject InputSchema => Definition.InputSchema;

        public JObject OutputSchema => Definition.OutputSchema;

        public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
        {
            var result = CreateResult(JObject.FromObject(Definition));
            var response = new JObject
            {
                ["Outcome"] = "",
                ["Path"] = "",
                ["FileName"] = "",
                ["Folder"] = "",
                ["Source"] = ""
            };

            try
            {
                var resolver = HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), true);
                // The JObject round trip builds a fresh SaveAsActionDefinition. ResolveObjectAsync
                // fills in variables on that copy, not on Definition itself.
                var def = JObject.FromObject(Definition).ToObject<SaveAsActionDefinition>() ?? new SaveAsActionDefinition();
                await resolver.ResolveObjectAsync(def, ct);

                // An empty value means the default; anything unknown stops the step.
                var move = (def.Operation ?? "").Trim().ToLowerInvariant() switch
                {
                    "" or "copy" => false,
                    "move" => true,
                    _ => throw new ArgumentException($"Unknown Operation '{def.Operation}'. Use Copy or Move.")
                };
                var wait = (def.Wait ?? "").Trim().ToLowerInvariant() switch
                {
                    "" or "untilanswer" => false,
                    "timeout" => true,
                    _ => throw new ArgumentException($"Unknown Wait '{def.Wait}'. Use UntilAnswer or Timeout.")
                };
                var failIfCancelled = (def.IfCancelled ?? "").Trim().ToLowerInvariant() switch
                {
                    "" or "continue" => false,
                    "fail" => true,
                    _ => throw new ArgumentException($"Unknown IfCancelled '{def.IfCancelled}'. Use Continue or Fail.")
                };

                // TimeoutSeconds is checked only with Wait: Timeout. With UntilAnswer, any value
                // it has is ignored.
                if (wait && def.TimeoutSeconds <= 0)
                    throw new ArgumentException("TimeoutSeconds must be more than 0 with Wait: Timeout.");

                // Paths that normalize to an empty string are dropped before counting, so exactly
                // one real path must remain.
                var sources = MailInput.CollectPaths(def.Source).Select(ConverterHelper.NormalizePath).Where(p => p.Length > 0).ToList();
                if (sources.Count == 0)
                    throw new ArgumentException("Source is empty: name the file to save, e.g. {{FilePath}}.");
                if (sources.Count > 1)
                    throw new ArgumentException($"Source names {sources.Count} files; Save as takes one. Put it in a Loop for several files.");

                // Making the path absolute here lets the comparison with the chosen target further
                // down match the same file even when Source was relative.
                var source = Path.GetFullPath(sources[0]);
                if (!File.Exists(source))
                    throw new FileNotFoundException($"'{source}' does not exist.");
                response["Source"] = source;

                // The suggested name keeps the original's own name and extension when nothing else is typed, so a
                // plain "Save as" hands the person back the file as it came.
                var sourceName = Path.GetFileName(source);
                var name = string.IsNullOrWhiteSpace(def.FileName)
                    ? sourceName
                    : ConverterHelper.ReplacePlaceholders(def.FileName, sourceName);
                // The name is checked before the extension is added. Example: source "report.pdf"
                // and FileName "summary" give "summary.pdf", while "summary.txt" is kept as typed.
                if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    throw new ArgumentException($"FileName gives '{name}', which is not a valid file name.");
                if (!Path.HasExtension(name))
                    name += Path.GetExtension(source);

                // The dialog's first folder. A folder that is gone is not a dead end: the dialog still opens in
                // the one it last saved to.
                var folder = ConverterHelper.NormalizePath(def.Folder);
                if (folder.Length > 0 && !Directory.Exists(folder))
                {
                    result.Status.Warnings.Add($"Folder '{folder}' does not exist; the dialog opens in the folder used last time.");
                    folder = "";
                }

                // With UntilAnswer the timeout is InfiniteTimeSpan, which SaveDialog reads as
                // having no time limit.
                var timeout = wait ? TimeSpan.FromSeconds(def.TimeoutSeconds) : Timeout.InfiniteTimeSpan;
                var title = string.IsNullOrWhiteSpace(def.Title) ? Loc.Get("SaveAs_Title") : def.Title.Trim();

                App.Logger?.Log(LogLevel.Info, wf.Name, AgentType,
                    LogJson.Obj(new { Event = "SaveAsDialogOpen", Name, Source = source, Folder = folder, FileName = name, Wait = wait ? def.TimeoutSeconds : 0 }));

                // Only one prompt is shown at a time; a second one waits behind the first.
                await UserPrompts.One.WaitAsync(ct);
                SaveDialog.Answer answer;
                try
                {
                    // The finally below releases the gate even when the dialog throws or the step
                    // is cancelled, so later prompts are not blocked.
                    answer = await SaveDialog.ShowAsync(title, folder, name, Path.GetExtension(source), timeout, ct);
                }
                finally
                {
                    UserPrompts.One.Release();
                }

                // A chosen path always wins. TimedOut only tells a timeout apart from a plain
                // cancel when no path came back.
                var outcome = answer.Path is not null
                    ? "Saved"
                    : answer.TimedOut ? "TimedOut" : "Cancelled";
                response["Outcome"] = outcome;

                if (answer.Path is not null)
                {
                    var target = Path.GetFullPath(answer.Path);

                    // Saving over itself needs no copy, and a Move onto itself would lose the file; so the file is
                    // only copied or moved when the chosen place differs from where it is.
                    if (!string.Equals(target, source, StringComparison.OrdinalIgnoreCase))
                    {
                        await Task.Run(() =>
                        {
                            if (move)
                                File.Move(source, target, overwrite: true);
                            else
                                File.Copy(source, target, overwrite: true);
                        }, ct);
                    }

                    response["Path"] = target;
                    response["FileName"] = Path.GetFileName(target);
                    // GetDirectoryName returns null for a root path, so the empty string keeps
                    // Folder a string.
                    response["Folder"] = Path.GetDirectoryName(target) ?? "";
                }
                else if (failIfCancelled)
                {
                    // With IfCancelled left at Continue, no error is added here, so the step still
                    // ends Completed and only Outcome shows Cancelled or TimedOut.
                    result.Status.Errors.Add(answer.TimedOut
                        ? $"Nobody answered the Save as dialog within {def.TimeoutSeconds} seconds."
                        : "The user cancelled the Save as dialog.");
                }

                App.Logger?.Log(LogLevel.Info, wf.Name, AgentType,
                    LogJson.Obj(new { Event = "SaveAsDialogEnd", Name, Outcome = outcome, Path = response["Path"]?.ToString(), Operation = move ? "Move" : "Copy" }));

                // Errors can hold entries without an exception, for instance from the IfCancelled:
                // Fail branch, and those still make the step Failed.
                result.Status.State = result.Status.Errors.Count == 0 ? "Completed" : "Failed";
            }
            catch (OperationCanceledException)
            {
                result.Status.State = "Cancelled";
                // The state is set before rethrowing so the published result says Cancelled; the
                // finally still runs and stores it.
                throw;
            }
            catch (Exception ex)
            {
                result.Status.State = "Failed";
                // GetBaseException gives the innermost exception's message, which is usually the
                // one that names the real cause.
                result.Status.Errors.Add(ex.GetBaseException().Message);
                App.Logger?.Log(LogLevel.Error, wf.Name, AgentType, LogJson.Obj(new { Event = "SaveAsError", Name, ex.GetBaseException().Message }));
            }
            finally
            {
                result.Status.MarkEnd();
                result.Response = response;
                // Publishing in finally means later steps always find this step's output, with an
                // empty Path when nothing was saved.
                ctx.SetActionOutput(this, result);
            }

            return result;
        }
    }
}

/*
 * Runs one AI step of a workflow. A private copy of the definition has its placeholders resolved,
 * and the allowed action types are narrowed into a runtime schema. BuildPrompt combines that
 * schema, the workflow name and action count, the prompt and any input into one text for
 * AIService. ParseModelOutput turns the reply into a JObject. In Active mode,
 * ExecuteActiveModeAsync may append suggested actions to the current run or start a generated
 * workflow. Errors are reported as a Failed result instead of being thrown, and the result is
 * stored in the context on every path.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Plugins.Actions;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CYBEVO.Plugins.Actions
{
    public class AIAction : BaseAction<AIActionDefinition>, IHasSchema
    {
        public override string AgentType => "AI";
        public override string Version => "2.2.0";

        public JObject InputSchema => Definition.InputSchema;
        public JObject OutputSchema => Definition.OutputSchema;

        public override async Task<AgentResult> ExecuteAsync(
            WorkflowDefinition wf,
            WorkflowContext ctx,
            CancellationToken ct = default)
        {
            // A JSON round trip gives a separate copy, so resolving placeholders and replacing
            // AllowedActionTypes below change only this run's definition, not the shared
            // Definition.
            var def = JObject.FromObject(Definition).ToObject<AIActionDefinition>()!;
            // The result is built from the copy as it stands here, before placeholders are
            // resolved. status is the object the result carries, so later state changes show in
            // the result.
            var result = CreateResult(JObject.FromObject(def));
            var status = result.Status;
            status.State = "Running";
            var sw = Stopwatch.StartNew();

            try
            {
                // Resolves placeholders in the copied definition in place.
                await HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), true).ResolveObjectAsync(def, ct);

                // The schema lists only the selected types. def.AllowedActionTypes is replaced by
                // them, so the checks in ExecuteActiveModeAsync and the workflow start use the set
                // the model was shown.
                var schemaJObj = ActionSchemaBuilder.BuildActionSchemaAndAllowedTypes(def.AllowedActionTypes, out var selectedTypes);
                def.AllowedActionTypes = selectedTypes;

                var prompt = BuildPrompt(wf, def, schemaJObj);
                string raw = await AIService.ExecuteAsync(def.Provider, def.Model, prompt, def.Token, def.MaxTokens, ct);

                var aiObj = ParseModelOutput(raw, def);

                // In Passive mode, or in Active mode with both allowances off, the step only
                // returns the model's output.
                if (def.Mode == AIMode.Active && (def.AllowRuntimeActions || def.AllowRuntimeWorkflow))
                    await ExecuteActiveModeAsync(aiObj, def, wf, ctx, status, ct);

                // The counts are fixed at one success and no errors, because any failure before
                // this point leaves through the catch instead.
                result.Response = new JObject
                {
                    ["Results"] = new JArray(aiObj),
                    ["SuccessCount"] = 1,
                    ["ErrorCount"] = 0
                };

                result.Meta = new JObject
                {
                    ["Provider"] = def.Provider,
                    ["Model"] = def.Model,
                    ["Mode"] = def.Mode.ToString(),
                    ["DurationSeconds"] = sw.Elapsed.TotalSeconds
                };

                status.State = "Completed";
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, cancellation included, ends as a Failed result. ActionExecutor
                // turns a Failed state into an ActionFailedException and applies the error policy
                // to it.
                status.Errors.Add(ex.Message);
                status.State = "Failed";
                return result;
            }
            finally
            {
                // Runs on every path, so the end time is set and the output stored for both
                // completed and failed results.
                status.MarkEnd();
                ctx.SetActionOutput(this, result);
            }
        }

        private string BuildPrompt(WorkflowDefinition wf, AIActionDefinition def, JObject runtimeSchema)
        {
            var sb = new StringBuilder();

            sb.AppendLine("You are the CYBEVO Automation Engine AI.");
            sb.AppendLine("You ONLY work with CYBEVO workflows and actions.");
            sb.AppendLine("You must always respond with VALID JSON that matches the provided schemas.");
            sb.AppendLine();

            sb.AppendLine("### Runtime Action Schema (only allowed actions) ###");
            sb.AppendLine(runtimeSchema.ToString(Formatting.None));
            sb.AppendLine();

            sb.AppendLine("### Workflow Context ###");
            sb.AppendLine($"WorkflowName: {wf.Name}");
            sb.AppendLine($"ExistingActionsCount: {wf.Actions?.Count ?? 0}");
            sb.AppendLine();

            sb.AppendLine("### AI Action Prompt ###");
            sb.AppendLine(def.Prompt);

            // The input section is left out when the input is null or only whitespace.
            if (!string.IsNullOrWhiteSpace(def.Input))
            {
                sb.AppendLine();
                sb.AppendLine("### AI Action Input ###");
                sb.AppendLine(def.Input);
            }

            return sb.ToString();
        }

        private JObject ParseModelOutput(string raw, AIActionDefinition def)
        {
            if (def.OutputMode == AIOutputMode.Json)
            {
                try
                {
                    // JObject.Parse throws for text that is not a single JSON object, such as a
                    // JSON array or prose around the JSON. The catch then keeps the raw text under
                    // Output.
                    return JObject.Parse(raw);
                }
                catch
                {
                    return new JObject { ["Output"] = raw };
                }
            }

            return new JObject { ["Output"] = raw };
        }

        private async Task ExecuteActiveModeAsync(
            JObject aiObj,
            AIActionDefinition def,
            WorkflowDefinition wf,
            WorkflowContext ctx,
            AgentStatus status,
            CancellationToken ct)
        {
            if (def.AllowRuntimeActions &&
                aiObj["SuggestedActions"] is JArray arr)
            {
                // Array entries that are not objects are skipped without a warning. Each object is
                // handled on its own, so one bad suggestion does not stop the others.
                foreach (var jActionObj in arr.OfType<JObject>())
                {
                    try
                    {
                        string? type = jActionObj["Type"]?.ToString();
                        string? actName = jActionObj["Name"]?.ToString();
                        var parameters = jActionObj["Parameters"] as JObject ?? new JObject();

                        // A suggestion with no Type, or with a type outside the list narrowed in
                        // ExecuteAsync, is skipped with a warning. With no allowed list at all,
                        // every suggestion is refused.
                        if (type == null || def.AllowedActionTypes == null || !def.AllowedActionTypes.Contains(type))
                        {
                            status.Warnings.Add($"Suggested action type '{type}' is not allowed.");
                            continue;
                        }

                        // ActionFactory.Create throws for an unregistered type, and the catch
                        // below turns that into a warning.
                        var act = ActionFactory.Create(new ActionJson
                        {
                            Type = type,
                            Name = actName,
                            Parameters = parameters
                        });

                        // The action is appended to this run's own action list, so it runs after
                        // this step in this run while the saved wf.Actions stays as loaded.
                        ctx.SetRunActions((ctx.RunActions ?? wf.Actions).Append(act));
                    }
                    catch (Exception ex)
                    {
                        status.Warnings.Add("Failed to create suggested action: " + ex.Message);
                    }
                }
            }

            // The generated workflow is built, registered and started in the program's one engine.
            if (def.AllowRuntimeWorkflow &&
                aiObj["Workflow"] is JObject jwf)
            {
                var engine = CYBEVO.Views.WorkflowStore.Instance.Engine;
                if (engine != null)
                {
                    // The same narrowed type list is passed. A false return becomes a warning, not
                    // a failure of this step.
                    var started = await engine.TryBuildAndStartWorkflowAsync(ctx, jwf, def.AllowedActionTypes);
                    if (!started)
                        status.Warnings.Add("AI-generated workflow failed to start.");
                }
                else
                {
                    status.Warnings.Add("Engine not available in context.");
                }
            }
        }
    }
}

/*
 * Turns workflow JSON into a WorkflowDefinition whose trigger and actions come from TriggerFactory
 * and ActionFactory, and extends those factories from plugin assemblies. The static constructor
 * registers the built-in trigger and action types before any member of WorkflowLoader is first
 * used, so TryLoadFromJson and LoadPlugins always see them. A load creates the trigger, the
 * enabled actions and the OnError actions, then fills in policy defaults, then checks names and
 * Parallel actions. Every failure becomes a false return with a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using CYBEVO.Plugins.Actions;
using CYBEVO.Plugins.Triggers;
using CYBEVO.Services;

namespace CYBEVO.Plugins
{
    public static class WorkflowLoader
    {
        static WorkflowLoader()
        {
            // Register defaults
            BuiltinTriggerRegistrar.Register();
            BuiltinActionRegistrar.Register();
        }

        public static bool TryLoadFromJson(string json, out WorkflowDefinition wf)
            => TryLoadFromJson(json, out wf, out _);

        /// <summary>
        /// Every failure is caught and returns false, with the exception's message in error:
        /// unknown trigger type, no enabled action, an action creation error or a duplicate name.
        /// The error is also logged with its stack trace.
        /// </summary>
        public static bool TryLoadFromJson(string json, out WorkflowDefinition wf, out string error)
        {
            wf = null;
            error = null;
            try
            {
                var wfJson = JsonConvert.DeserializeObject<WorkflowJson>(json)
                    ?? throw new Exception("Workflow JSON is empty or invalid.");

                var trigger = TriggerFactory.Create(wfJson.Trigger)
                    ?? throw new Exception($"Unknown trigger type '{wfJson.Trigger?.Type}'.");

                // Disabled actions are skipped entirely — no instantiation, no validation.
                var actions = CreateActions(wfJson.Actions, wfJson.Name);
                // Only the top-level action list must be non-empty. The message tells apart a list
                // whose actions are all disabled from a missing or empty list.
                if (actions.Count == 0)
                    throw new Exception(wfJson.Actions?.Count > 0
                        ? "All actions are switched off (\"Enabled\": false)."
                        : "No actions defined.");

                // OnError actions are filtered the same way and may end up empty without error.
                var onError = CreateActions(wfJson.OnError, wfJson.Name);

                wf = new WorkflowDefinition
                {
                    Name           = wfJson.Name,
                    Autostart      = wfJson.Autostart,
                    Trigger        = trigger,
                    Actions        = actions,
                    OnError        = onError,
                    InitialData    = wfJson.InitialData,
                    TimeoutSeconds = wfJson.TimeoutSeconds,
                    OnErrorPolicy  = wfJson.OnErrorPolicy ?? new OnErrorPolicy(),
                    OnWarningPolicy = wfJson.OnWarningPolicy ?? new OnWarningPolicy()
                };

                WorkflowValidator.ApplyDefaults(wf);
                // A duplicate name throws into the catch below, which turns it into a false
                // return.
                WorkflowValidator.CheckForDuplicateNames(wf);
                App.Logger?.Log(LogLevel.Trace, "Loader", wf.Name, LogJson.Obj(("WorkflowLoaded", wf.Name, actions.Count, onError.Count, trigger.AgentType, wf.Autostart, wf.TimeoutSeconds)));
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                App.Logger?.Log(LogLevel.Error, "Loader", "Workflow", LogJson.Obj(("WorkflowLoadError", ex.Message, ex.StackTrace)));
                return false;
            }
        }

        /// <summary>
        /// A null list yields an empty list. Actions with Enabled false are skipped at Info level
        /// and types starting with # at Warning level. An exception from ActionFactory.Create for
        /// any other action propagates and fails the whole load.
        /// </summary>
        private static List<IAction> CreateActions(IEnumerable<ActionJson> list, string workflowName)
        {
            var result = new List<IAction>();
            foreach (var aJson in list ?? Enumerable.Empty<ActionJson>())
            {
                if (!aJson.IsEnabled)
                {
                    App.Logger?.Log(LogLevel.Info, "Loader", workflowName, LogJson.Obj(("ActionSkipped", "Disabled", aJson.Type, aJson.Name)));
                    continue;
                }
                if (aJson.Type.StartsWith("#"))
                {
                    // A "#" prefix on the type also disables an action.
                    App.Logger?.Log(LogLevel.Warning, "Loader", workflowName, LogJson.Obj(("ActionSkipped", "DisabledWithHash", aJson.Type, aJson.Name)));
                    continue;
                }
                result.Add(ActionFactory.Create(aJson));
            }
            return result;
        }

        /// <summary>
        /// Loads every .dll directly in path, then calls with no arguments every public static
        /// Register method found on its types, the same shape the built-in registrars below use.
        /// Nothing is caught, so one assembly or Register call that throws stops loading of the
        /// files after it.
        /// </summary>
        public static void LoadPlugins(string path)
        {
            foreach (string dll in Directory.GetFiles(path, "*.dll"))
            {
                Assembly asm = Assembly.LoadFrom(dll);
                foreach (var type in asm.GetTypes().Where(t => t.GetMethod("Register")?.IsStatic == true))
                {
                    type.GetMethod("Register")?.Invoke(null, null);
                    App.Logger?.Log(LogLevel.Info, "Loader", "Plugin", LogJson.Obj(("PluginRegistered", asm.FullName, type.FullName)));
                }
            }
        }

        // ============ Built-in Plugins ============
        public static class BuiltinTriggerRegistrar
        {
            public static void Register()
            {
                // Each string is the key under which the factory registers the type; note that
                // Time maps to TimerTrigger.
                TriggerFactory.Register<FileTrigger>("File");
                TriggerFactory.Register<PrinterTrigger>("Printer");
                TriggerFactory.Register<TimerTrigger>("Time");
                TriggerFactory.Register<ManualTrigger>("Manual");
            }
        }

        public static class BuiltinActionRegistrar
        {
            public static void Register()
            {
                // Keys registered with ActionFactory; a plugin's Register method can add more keys
                // later.
                ActionFactory.Register<SmtpAction>("SMTP");
                ActionFactory.Register<HttpRequestAction>("HttpRequest");
                ActionFactory.Register<LoopAction>("Loop");
                ActionFactory.Register<IfAction>("If");
                ActionFactory.Register<ParallelAction>("Parallel");
                ActionFactory.Register<XRechnungAction>("XRechnung");
                ActionFactory.Register<StopWorkflowAction>("StopWorkflow");
                ActionFactory.Register<MapiAction>("MAPI");
                ActionFactory.Register<Outlook365Action>("Outlook365");
                ActionFactory.Register<PrintAction>("Print");
                ActionFactory.Register<FtpAction>("FTP");
                ActionFactory.Register<PdfEditorAction>("PdfEditor");
                ActionFactory.Register<SmbAction>("SMB");
                ActionFactory.Register<SaveAsAction>("SaveAs");
                ActionFactory.Register<RunAction>("Run");
                ActionFactory.Register<CodeAction>("Code");
                ActionFactory.Register<RenameAction>("Rename");
                ActionFactory.Register<AIAction>("AI");
            }
        }

        public static class WorkflowValidator
        {
            /// <summary>Applies the workflow-level error and warning policies to every
            /// action that has none of its own.</summary>
            public static void ApplyDefaults(WorkflowDefinition wf)
            {
                // Only top-level actions get defaults here, not OnError actions or sub-actions.
                // Each action without its own policy receives the workflow's policy object itself,
                // so all such actions share one instance.
                foreach (var a in wf.Actions)
                {
                    a.OnErrorPolicy ??= wf.OnErrorPolicy;
                    a.OnWarningPolicy ??= wf.OnWarningPolicy;
                }
            }

            /// <summary>Rejects two actions sharing a non-empty name (case-insensitive).</summary>
            public static void CheckForDuplicateNames(WorkflowDefinition wf)
            {
                // One set covers Actions, OnError and every sub-action, so Send in Actions and
                // send in OnError collide. Actions with a null or empty name are never compared.
                var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var a in wf.Actions.Concat(wf.OnError))
                    CheckAction(a, names, wf.Name);
            }

            private static void CheckAction(IAction a, HashSet<string> names, string wfName)
            {
                if (!string.IsNullOrEmpty(a.Name) && !names.Add(a.Name))
                    throw new Exception($"Duplicate action name '{a.Name}' in workflow '{wfName}'.");

                if (a is ICompositeAction composite)
                    foreach (var child in composite.SubActions) CheckAction(child, names, wfName);

                // Every action visited, including composite children, is also searched for
                // Parallel actions.
                CheckParallels(a);
            }

            /// <summary>
            /// Validates a ParallelAction itself. For nested action JSON, each enabled entry is
            /// built anew through ActionFactory only so that Parallel actions inside it can be
            /// reached, recursing to any depth.
            /// </summary>
            private static void CheckParallels(IAction a)
            {
                if (a is ParallelAction p) p.Validate();
                if (a is not INestedActions nested) return;

                foreach (var json in nested.NestedActions.Where(j => j.IsEnabled))
                {
                    IAction child;
                    try { child = ActionFactory.Create(json); }
                    catch { continue; }                       // not instantiable, nothing to validate here
                    CheckParallels(child);
                }
            }
        }
    }
}

/*
 * Runs a user-supplied JavaScript snippet in a Jint engine and stores what it returns as this
 * action's output. ExecuteAsync turns the workflow context into JSON strings and hands them to
 * Evaluate, which runs on its own large-stack thread via RunOnOwnThreadAsync. Console output comes
 * back through a callback and is collected in a capped log array. Evaluate exposes data, input and
 * __log to the script, installs the console prelude, then runs the code as a function body so a
 * top-level return works. On success, failure and cancellation alike, the finally block writes
 * duration, response and meta back to the context.
 */
using System.Text.RegularExpressions;
using Jint;
using CYBEVO.Services;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Runs the script as the body of a function and returns what it returns: an object's properties become the Response
    /// (that is how other actions read this one: {{CalculateName.Response.Total}}); any other value is
    /// under Response.Result; nothing returned means an empty Response. console.log/warn/error write
    /// to the log (Meta.Logs; the first 200 lines are kept, the entry says how many more were written
    /// to the log). The script can't write to the workflow folder: it has no file access. Think of it
    /// as a formatter/calculator between actions, not a way to build a response by hand.
    /// </summary>
    public sealed partial class CodeAction : BaseAction<CodeActionDefinition>, IHasSchema
    {
        /// <summary>
        /// Only the first 200 lines are kept in Meta.Logs; later lines just raise the dropped count
        /// but are still sent to App.Logger.
        /// </summary>
        private const int MaxLogLines = 200;
        private const int MaxRecursion = 1000;
        /// <summary>
        /// The script thread gets a 64 MiB stack, so that script recursion up to MaxRecursion calls
        /// deep does not overflow it.
        /// </summary>
        private const int StackSize = 64 * 1024 * 1024;

        /// <summary>
        /// Each console method joins its arguments with spaces: strings as they are, other values
        /// as JSON. It falls back to String(v) when stringify gives undefined (for example a
        /// function) or throws (for example a cyclic object). log, info and debug all map to Info,
        /// so console.log('n', {a:1}) logs n {"a":1}.
        /// </summary>
        private const string Prelude =
            "var console=(function(){function f(a){var s=[];for(var i=0;i<a.length;i++){var v=a[i];" +
            "if(typeof v==='string')s.push(v);else{try{var j=JSON.stringify(v);s.push(j===undefined?String(v):j);}" +
            "catch(e){s.push(String(v));}}}return s.join(' ');}" +
            "return{log:function(){__log('Info',f(arguments));},info:function(){__log('Info',f(arguments));}," +
            "debug:function(){__log('Info',f(arguments));},warn:function(){__log('Warning',f(arguments));}," +
            "error:function(){__log('Error',f(arguments));}};})();";

        public override string AgentType => "Code";
        public override string Version => "1.0.0";

        public JObject InputSchema => Definition.InputSchema;
        public JObject OutputSchema => Definition.OutputSchema;

        public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
        {
            var result = CreateResult();
            var response = new JObject();
            var logs = new JArray();
            var meta = new JObject { ["Logs"] = logs };
            var started = DateTime.UtcNow;
            try
            {
                if (string.IsNullOrWhiteSpace(Definition.Code))
                    throw new InvalidOperationException("Code is empty.");
                // The snapshot is taken before the thread starts, so the script works on fixed
                // JSON text rather than on live context objects.
                var (data, input) = Snapshot(ctx);
                var dropped = 0;
                var token = await RunOnOwnThreadAsync(
                    () => Evaluate(Definition.Code, data, input, Definition.TimeoutSeconds, (level, text) =>
                    {
                        // This callback runs on the script's thread, so changes to logs and
                        // dropped happen under a lock.
                        lock (logs)
                        {
                            if (logs.Count < MaxLogLines) logs.Add(text); else dropped++;
                        }
                        var logger = App.Logger;
                        if (logger != null)
                        {
                            var logLevel = level switch
                            {
                                "Error" => LogLevel.Error,
                                "Warning" => LogLevel.Warning,
                                _ => LogLevel.Info
                            };
                            logger.Log(logLevel, wf.Name, Name ?? AgentType,
                                LogJson.Obj(new { Event = "CodeConsole", Message = text }));
                        }
                    }, ct), ct);
                // The note is added after the run, so with 250 console lines Meta.Logs holds 200
                // lines plus a note saying 50 more.
                if (dropped > 0) logs.Add($"… {dropped} more console lines not kept here (see the log).");
                // A returned object becomes Response itself, while return 42 gives {"Result":42};
                // null or undefined leaves Response as {}.
                if (token is JObject obj) response = obj;
                else if (token != null && token.Type != JTokenType.Undefined) response["Result"] = token;
                result.Status.State = "Completed";
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                // Only a cancellation requested through ct counts as Cancelled and is rethrown;
                // any other exception is reported as Failed below.
                result.Status.State = "Cancelled";
                throw;
            }
            catch (Exception ex)
            {
                result.Status.State = "Failed";
                result.Status.Errors.Add(ErrorText(ex, Definition.TimeoutSeconds));
                var logger = App.Logger;
                if (logger != null) logger.Log(LogLevel.Error, wf.Name, AgentType,
                    LogJson.Obj(new { Event = "CodeError", Action = Name, Error = ErrorText(ex, Definition.TimeoutSeconds) }));
            }
            finally
            {
                // This runs before a cancellation is rethrown, so the context still receives the
                // partial result.
                meta["DurationSeconds"] = Math.Round((DateTime.UtcNow - started).TotalSeconds, 3);
                result.Status.MarkEnd();
                result.Response = response;
                result.Meta = meta;
                ctx.SetActionOutput(this, result);
            }
            return result;
        }

        /// <summary>The workflow's globals (without the Actions entry) plus each action's output under its name, and the previous action's output, as JSON.</summary>
        private static (string Data, string Input) Snapshot(WorkflowContext ctx)
        {
            var data = new JObject();
            foreach (var (name, value) in ctx.Globals)
                if (!name.Equals("Actions", StringComparison.OrdinalIgnoreCase)) data[name] = value?.DeepClone();
            foreach (var (name, value) in ctx.Actions)
                data[name] = value.DeepClone();
            // With no previous output, input is the text "null", which the script sees as null.
            return (data.ToString(Newtonsoft.Json.Formatting.None), ctx.LastOutput()?.ToString(Newtonsoft.Json.Formatting.None) ?? "null");
        }

        private static JToken? Evaluate(string code, string data, string input, int timeoutSeconds, Action<string, string> log, CancellationToken ct)
        {
            var engine = new Engine(options =>
            {
                options.LimitRecursion(MaxRecursion);
                options.CancellationToken(ct);
                // A timeout of 0 or less means no time limit, but the cancellation token still
                // stops the script.
                if (timeoutSeconds > 0) options.TimeoutInterval(TimeSpan.FromSeconds(timeoutSeconds));
            });
            var parser = new Jint.Native.Json.JsonParser(engine);
            engine.SetValue("data", parser.Parse(data));
            engine.SetValue("input", parser.Parse(input));
            engine.SetValue("__log", new Action<string, string>(log));
            engine.Execute(Prelude);
            // The newline before the closing brace keeps a trailing // comment in the code from
            // hiding the brace.
            var value = engine.Evaluate($"(function(){{{code}\n}})()");
            if (value.IsUndefined() || value.IsNull()) return null;
            var json = new Jint.Native.Json.JsonSerializer(engine).Serialize(value);
            // A value that has no JSON form, such as a function, does not serialize to a string
            // and is treated as nothing returned.
            return json.IsString() ? JToken.Parse(json.AsString()) : null;
        }

        /// <summary>Runs <paramref name="work"/> on a dedicated thread (big stack, never a thread-pool thread), waiting for the result.</summary>
        private static Task<T> RunOnOwnThreadAsync<T>(Func<T> work, CancellationToken ct)
        {
            // Continuations run asynchronously so the awaiting code does not continue on the
            // script thread.
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            var thread = new Thread(() =>
            {
                try { done.SetResult(work()); }
                catch (Jint.Runtime.ExecutionCanceledException) when (ct.IsCancellationRequested) { done.SetCanceled(ct); }
                catch (Exception ex) { done.SetException(ex); }
            }, StackSize) { IsBackground = true, Name = "CYBEVO Code action" };
            thread.Start();
            return done.Task;
        }

        /// <summary>
        /// Removes a trailing location suffix such as " (&lt;anonymous&gt;:3:7)" from a message.
        /// </summary>
        private static string Clean(string message) => Regex.Replace(message, @"\s*\(<anonymous>:\d+:\d+\)$", "");
    }
}

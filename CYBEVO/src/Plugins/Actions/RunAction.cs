using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Helpers;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Arranca un programa, hace un script en PowerShell, en CMD o el que
    /// haga falta, y (opcion) espera a que termine y devuelve lo que dijo: el
    /// codigo de salida, la salida y los errores en una sola pieza.
    /// </summary>
    public class RunAction : BaseAction<RunActionDefinition>, IHasSchema
    {
        public override string AgentType => "Run";
        public override string Version => "3.0.0";

        public JObject InputSchema => Definition.InputSchema;
        public JObject OutputSchema => Definition.OutputSchema;

        private const int MaxChars = 1_000_000;

        /// <summary>
        /// This forces UTF-8 so output matches the Auto choice in EncodingFor for PowerShell modes.
        /// The try lets the script go on where the console encoding cannot be set.
        /// ErrorActionPreference Stop turns non-terminating errors into terminating ones.
        /// </summary>
        private const string PowerShellPrelude = "try{[Console]::OutputEncoding=[Text.Encoding]::UTF8}catch{};$OutputEncoding=[Text.Encoding]::UTF8;$ProgressPreference='SilentlyContinue';$ErrorActionPreference='Stop';";

        /// <summary>
        /// Cuanto se espera a que se acaben de leer la salida y los errores
        /// despues de que el proceso termine: un programa puede haber dejado
        /// hijos que siguen abiertos un rato mas, no se puede esperar eso.
        /// </summary>
        private static readonly TimeSpan DrainTime = TimeSpan.FromSeconds(5);

        static RunAction()
        {
            // Los codigos de pagina OEM y ANSI del equipo no estan registrados
            // de serie en .NET.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
        {
            var inputSafe = JObject.FromObject(Definition);
            // Only the recorded input is masked. The real password is still taken from the
            // resolved copy.
            if (!string.IsNullOrEmpty(Definition.Password)) inputSafe["Password"] = "***";

            var result = CreateResult(inputSafe);
            var response = new JObject();
            var meta = new JObject { ["Host"] = Environment.MachineName };

            try
            {
                var resolver = HeroVariableResolverV2.For(ctx, new ResolverCallContext(AgentType, Name, wf.Name), true);
                // The resolver works on a separate instance built from a JSON round trip.
                // Definition therefore keeps its unresolved placeholders for the next run.
                var def = JObject.FromObject(Definition).ToObject<RunActionDefinition>() ?? new RunActionDefinition();
                await resolver.ResolveObjectAsync(def, ct);

                var successCodes = ParseExitCodes(def.SuccessExitCodes);

                // Disposing the plan deletes an inline script file once the run is over, whether
                // it succeeded or threw.
                using var plan = Plan.Build(def);

                var writtenAs = (def.User ?? "").Trim();
                meta["User"] = writtenAs.Length > 0 ? writtenAs : Environment.UserDomainName + "\\" + Environment.UserName;
                meta["Mode"] = plan.Mode;
                meta["CommandLine"] = plan.Display;

                App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
                {
                    Event = "RunActionStart",
                    plan.Mode,
                    CommandLine = plan.Display,
                    plan.WorkingDirectory,
                    EnvironmentVariables = plan.Environment.Keys,
                    User = meta["User"]?.ToString(),
                    def.Wait,
                    def.TimeoutSeconds
                }));

                var psi = plan.StartInfo(writtenAs, def.Password ?? "", capture: def.Wait);

                if (!def.Wait)
                {
                    // Se deja el programa donde ha quedado y se sigue con lo
                    // siguiente del flujo: el fichero de un script con el que se
                    // arranca se recoge cuando el programa acaba de verdad.
                    var pid = StartDetached(psi, plan);
                    // ExitCode stays null in detached mode because the program is still running.
                    response["ExitCode"] = null;
                    response["ProcessId"] = pid;
                    result.Status.State = "Completed";
                    return result;
                }

                var outcome = await RunAndWaitAsync(psi, def.TimeoutSeconds, ct);

                response["ExitCode"] = outcome.ExitCode;
                response["Output"] = outcome.Output;
                response["Errors"] = outcome.Errors;

                var json = ParseJson(outcome.Output);
                if (json != null) response["Json"] = json;

                response["TimedOut"] = outcome.TimedOut;
                response["ProcessId"] = outcome.ProcessId;
                response["DurationSeconds"] = Math.Round(outcome.DurationSeconds, 3);

                result.Status.Warnings.AddRange(outcome.Warnings);

                // Order matters: a timeout wins over the exit code, and FailOnStdErr is checked
                // only when the exit code counts as success.
                if (outcome.TimedOut)
                    result.Status.Errors.Add($"Did not finish within {def.TimeoutSeconds} seconds and was stopped.");
                else if (!successCodes.Contains(outcome.ExitCode))
                    result.Status.Errors.Add($"Exit code {outcome.ExitCode}{Tail(outcome.Errors, outcome.Output)}");
                else if (def.FailOnStdErr && outcome.Errors.Length > 0)
                    result.Status.Errors.Add("Wrote to the error output (FailOnStdErr): " + Shorten(outcome.Errors, 500));

                result.Status.State = result.Status.Errors.Count == 0 ? "Completed" : "Failed";
            }
            catch (OperationCanceledException)
            {
                // The state is set before rethrowing. The finally block still stores the response
                // and meta for the cancelled run.
                result.Status.State = "Cancelled";
                throw;
            }
            catch (Exception ex)
            {
                result.Status.State = "Failed";
                result.Status.Errors.Add(StartError(ex));

                App.Logger?.Log(LogLevel.Error, wf.Name, AgentType, LogJson.Obj(new
                {
                    Event = "RunActionError",
                    Error = StartError(ex)
                }));
            }
            finally
            {
                result.Status.MarkEnd();
                result.Response = response;
                result.Meta = meta;
                ctx.SetActionOutput(this, result);
                App.Logger?.Log(LogLevel.Info, wf.Name, AgentType, LogJson.Obj(new
                {
                    Event = "RunActionEnd",
                    result.Status.State,
                    ExitCode = response["ExitCode"],
                    TimedOut = response["TimedOut"],
                    Elapsed = result.Status.ElapsedSeconds
                }));
            }

            return result;
        }

        /// <summary>
        /// Arranca el programa tal cual y espera a que termine o se cumpla el
        /// tiempo. Si el tiempo se cumple, o se cancela el flujo por fuera,
        /// el programa se para con todos los que haya lanzado.
        /// </summary>
        private static async Task<Outcome> RunAndWaitAsync(ProcessStartInfo psi, int timeoutSeconds, CancellationToken ct)
        {
            var outcome = new Outcome();
            var sw = Stopwatch.StartNew();

            using var process = new Process { StartInfo = psi };
            process.Start();

            outcome.ProcessId = process.Id;

            // Nada por la entrada estandar: un programa que pregunta algo bloquea
            // en vez de terminar.
            try { process.StandardInput.Close(); } catch { }

            var output = new Capture(process.StandardOutput);
            var errors = new Capture(process.StandardError);

            // A timeout of zero or less means no limit: this source never fires by itself and only
            // ct can stop the wait.
            using var timeout = timeoutSeconds > 0
                ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds))
                : new CancellationTokenSource();
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, timeout.Token);

            try
            {
                await process.WaitForExitAsync(linked.Token);
            }
            catch (OperationCanceledException)
            {
                Kill(process, outcome.Warnings);
                // An outside cancellation is rethrown here, after the kill, so it is not reported
                // as a timeout. Only the timeout source reaching this point sets TimedOut.
                ct.ThrowIfCancellationRequested();
                outcome.TimedOut = true;
            }

            // Las lecturas se cierran solas cuando el proceso termina, pero hay
            // programas que dejan un hijo con la salida abierta y entonces no
            // se acaban nunca: se espera un ratito y luego se sigue con lo que
            // se llevaba leido.
            try
            {
                // WaitAsync throws TimeoutException once DrainTime passes. A cancellation of ct
                // here propagates to the caller.
                await Task.WhenAll(output.Completion, errors.Completion).WaitAsync(DrainTime, ct);
            }
            catch (TimeoutException)
            {
                outcome.Warnings.Add("The output stayed open after the process ended (a program it started is still running); the output up to that point is in the result.");
            }

            sw.Stop();
            outcome.DurationSeconds = sw.Elapsed.TotalSeconds;
            // A run that timed out, or a process that has not exited, reports -1. In those cases
            // ExitCode cannot be read.
            outcome.ExitCode = outcome.TimedOut || !process.HasExited ? -1 : process.ExitCode;
            outcome.Output = output.Text.TrimEnd();
            outcome.Errors = errors.Text.TrimEnd();

            if (output.Truncated) outcome.Warnings.Add($"Output was longer than {MaxChars:N0} characters and was cut off.");
            if (errors.Truncated) outcome.Warnings.Add($"Errors was longer than {MaxChars:N0} characters and was cut off.");

            return outcome;
        }

        private static int StartDetached(ProcessStartInfo psi, Plan plan)
        {
            var process = Process.Start(psi) ?? throw new InvalidOperationException("The process did not start.");
            int pid = process.Id;

            // El fichero del script no se puede borrar nada mas arrancar porque
            // al programa le hace falta leerlo: se deja hasta que el programa termina.
            string? temp = plan.TempFile;
            // Clearing TempFile hands the script file to the background task below. Without this,
            // the using on the plan in ExecuteAsync would delete the file while the detached
            // program is still reading it.
            plan.TempFile = null;

            _ = Task.Run(async () =>
            {
                try
                {
                    // Without a temp file there is nothing to clean up later. Only the handle is
                    // released right away, and the program keeps running.
                    if (temp != null) await process.WaitForExitAsync();
                }
                catch { }
                finally
                {
                    process.Dispose();
                    if (temp != null) TryDelete(temp);
                }
            });

            return pid;
        }

        private static void Kill(Process process, List<string> warnings)
        {
            // The whole tree is ended so children the program started do not outlive the timeout.
            try { if (!process.HasExited) process.Kill(entireProcessTree: true); }
            catch (Exception ex) { warnings.Add("The process could not be ended completely: " + ex.GetBaseException().Message); }
        }

        #region Reading the definition

        internal sealed record Args(string? Text, List<string> Values);

        /// <summary>
        /// Una lista JSON se toma valor a valor; un texto se guarda tal cual y
        /// ademas se parte como una linea de comandos.
        /// </summary>
        internal static Args ArgumentsOf(JToken? token)
        {
            if (token == null || token.Type is JTokenType.Null or JTokenType.Undefined)
                return new Args(null, []);

            if (token is JArray array)
                return new Args(null, array.Select(t => t.Type == JTokenType.String
                    ? t.ToString() : t.ToString(Formatting.None)).ToList());

            var text = token.ToString().Trim();
            // The raw text is kept for Program mode. PowerShell and Cmd modes use only the split
            // values.
            return text.Length > 0 ? new Args(text, SplitCommandLine(text)) : new Args(null, []);
        }

        /// <summary>
        /// Como lo haria el sistema al arrancar un programa: respetando las
        /// comillas y las barras inversas. Un texto en una cadena es casi
        /// siempre lo mas comodo de escribir.
        /// </summary>
        internal static List<string> SplitCommandLine(string text)
        {
            var values = new List<string>();
            var current = new StringBuilder();
            var quoted = false;
            var started = false;

            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];

                // Only a backslash directly before a quote is an escape; other backslashes stay as
                // they are. For example, a "b c" d\"e gives a, b c and d"e.
                if (c == '\\' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    current.Append('"');
                    i++;
                    started = true;
                    continue;
                }

                if (c == '"')
                {
                    // Dos comillas seguidas estando dentro de comillas son una sola
                    if (quoted && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        current.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = !quoted;
                    }
                    // Setting started on any quote keeps an empty pair as an argument, so x ""
                    // gives x and an empty value.
                    started = true;
                    continue;
                }

                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (started) values.Add(current.ToString());
                    current.Clear();
                    started = false;
                    continue;
                }

                current.Append(c);
                started = true;
            }

            if (started) values.Add(current.ToString());

            return values;
        }

        // PowerShell 5.1 (powershell.exe) y opcional PowerShell 7 (pwsh): son
        // dos programas distintos con dos modulos y dos versiones de .NET, asi
        // que hay que poder pedir cual se usa y no solo el que toque de serie.
        internal static string Shell(string shell) => (shell ?? "").Trim().ToLowerInvariant() switch
        {
            "powershell" or "ps" or "" => "PowerShell",
            "pwsh" or "powershell7" or "powershell 7" => "Pwsh",
            "cmd" or "batch" => "Cmd",
            _ => throw new ArgumentException("Unknown Shell '" + shell + "'. Use PowerShell, Pwsh or Cmd.")
        };

        /// <summary>
        /// Acepta una lista JSON, valores separados por punto y coma, coma o
        /// espacio (0;3010) y rangos con guion (0-7). Sin nada vale solo el 0.
        /// </summary>
        internal static HashSet<int> ParseExitCodes(JToken? token)
        {
            var parts = token == null
                ? new List<string>()
                : token is JArray arr
                    ? arr.Select(t => t.ToString()).ToList()
                    : token.ToString().Split([';', ',', ' '], StringSplitOptions.RemoveEmptyEntries).ToList();

            var values = new HashSet<int>();
            foreach (var part in parts.Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                // The search starts at index 1 so a leading minus is a sign, not a range. "-1" is
                // the single code -1, "0-7" gives 0 to 7, and "-5--1" gives -5 to -1.
                var hyphen = part.IndexOf('-', 1);
                // A part that fails these checks, such as "0-20000", falls through to
                // int.TryParse. That parse fails, so the part is rejected instead of adding a huge
                // range.
                if (hyphen > 0 && int.TryParse(part[..hyphen], out var from) && int.TryParse(part[(hyphen + 1)..], out var to) && from <= to && to - from <= 10000)
                {
                    for (var code = from; code <= to; code++) values.Add(code);
                }
                else if (int.TryParse(part, out var code))
                {
                    // A single number may be negative, such as -1.
                    values.Add(code);
                }
                else
                {
                    throw new ArgumentException("SuccessExitCodes: '" + part + "' is not a number or a range (e.g. 0;3010 or 0-7).");
                }
            }

            // No codes at all (null, an empty list or an empty string) means only exit code 0
            // counts as success.
            if (values.Count == 0) values.Add(0);
            return values;
        }

        private static string WorkingFolder(string? folder)
        {
            // Surrounding quotes are trimmed so a pasted quoted path still works. An empty value
            // keeps the default working directory.
            var text = ConverterHelper.NormalizePath((folder ?? "").Trim().Trim('"'));
            if (text.Length == 0) return "";
            if (!Directory.Exists(text))
                throw new DirectoryNotFoundException("WorkingDirectory '" + text + "' does not exist.");
            return Path.GetFullPath(text);
        }

        /// <summary>
        /// Un nombre sin ruta se deja tal cual para que el sistema lo busque en
        /// el PATH. Un fichero con ruta (o un script) que no existe NO se
        /// arranca nunca.
        /// </summary>
        private static string Locate(string program, string workingDirectory)
        {
            // A bare name such as setup.exe is left for the PATH search. A bare run.ps1 is still
            // resolved against the working directory because a shell, not the PATH search, opens
            // it.
            var bare = program.IndexOfAny(['\\', '/', ':']) < 0;
            var extension = Path.GetExtension(program).ToLowerInvariant();

            if (bare && extension is not (".ps1" or ".bat" or ".cmd"))
                return program;

            // A relative path with no working directory is checked against the current directory
            // of this process.
            var combined = Path.IsPathFullyQualified(program) || workingDirectory.Length == 0
                ? program
                : Path.Combine(workingDirectory, program);

            if (!File.Exists(combined))
                throw new FileNotFoundException("Program not found: " + combined);

            return Path.GetFullPath(combined);
        }

        // Un script dado entero se guarda en un fichero temporal. Si se arranca
        // como otro usuario va a una carpeta comun, porque la carpeta temporal
        // del usuario actual no la puede leer el otro.
        private static string WriteTempScript(string script, string extension, bool runAs)
        {
            var folder = runAs
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CYBEVO", "Temp", "Run")
                : Path.Combine(Path.GetTempPath(), "CYBEVO", "Run");

            Directory.CreateDirectory(folder);

            // The N format gives 32 hex digits with no dashes, so concurrent runs never share a
            // file name.
            var file = Path.Combine(folder, $"Run_{Guid.NewGuid():N}{extension}");

            if (extension == ".cmd")
            {
                // Un .cmd se escribe con la codificacion OEM del equipo, que es
                // la que usa cmd.exe para leerlo.
                var content = "@echo off\r\n" + script.Replace("\r\n", "\n").Replace("\n", "\r\n");
                File.WriteAllText(file, content, Oem);
            }
            else
            {
                // The byte order mark makes Windows PowerShell 5.1 read the file as UTF-8 instead
                // of the ANSI code page.
                File.WriteAllText(file, script, new UTF8Encoding(encoderShouldEmitUTF8Identifier: true));
            }

            return file;
        }

        private static Encoding EncodingFor(string setting, string mode) => (setting ?? "").Trim().ToLowerInvariant() switch
        {
            "" or "auto" => mode is "PowerShell" or "Pwsh" ? new UTF8Encoding(false) : Oem,
            "utf8" or "utf-8" => new UTF8Encoding(false),
            "oem" => Oem,
            "ansi" => Ansi,
            _ => throw new ArgumentException("Unknown OutputEncoding '" + setting + "'. Use Auto, UTF8, OEM or ANSI.")
        };

        private static Encoding Oem => CodePage(GetOEMCP);
        private static Encoding Ansi => CodePage(GetACP);

        private static Encoding CodePage(Func<uint> current)
        {
            // A code page that cannot be loaded falls back to UTF-8 without a byte order mark.
            try { return Encoding.GetEncoding((int)current()); }
            catch { return new UTF8Encoding(encoderShouldEmitUTF8Identifier: false); }
        }

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern uint GetOEMCP();

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern uint GetACP();

        private static string StartError(Exception ex)
        {
            var inner = ex.GetBaseException();
            return inner is Win32Exception native
                ? native.NativeErrorCode switch
                {
                    2 or 3 => "Program not found (neither a path that exists nor a program on PATH). " + ex.GetBaseException().Message,
                    1326 => "Sign-in failed: user name or password is wrong.",
                    1385 => "This user may not sign in on this PC (no \"log on locally\" right).",
                    _ => "The process could not be started: " + native.Message
                }
                : inner.Message;
        }

        private static string Tail(string errors, string output)
        {
            var text = errors.Length > 0 ? errors : output;
            // For example, 800 characters of text become "…" plus the last 500. An empty text
            // gives just ".".
            return text.Length == 0 ? "." : ": " + (text.Length <= 500 ? text : "…" + text[^500..]);
        }

        private static JToken? ParseJson(string output)
        {
            var text = output.Trim();
            // This check only tries to parse when the trimmed output starts and ends with matching
            // braces or brackets. Plain text never reaches the exception path, and text like [a] b
            // [c] fails parsing and gives null.
            if (text.Length < 2 || (text[0] != '{' || text[^1] != '}') && (text[0] != '[' || text[^1] != ']')) return null;
            try { return JToken.Parse(text); }
            catch (JsonException) { return null; }
        }

        private static string Quote(string value)
            => value.Length > 0 && value.IndexOfAny([' ', '\t', '"']) < 0
                ? value
                : "\"" + value.Replace("\"", "\\\"") + "\"";

        private static string Shorten(string value, int max) => value.Length > max ? value[..max] + "…" : value;

        private static void TryDelete(string file)
        {
            try
            {
                if (File.Exists(file)) File.Delete(file);
            }
            catch { }
        }

        #endregion

        #region A plan ready to start

        internal sealed class Plan : IDisposable
        {
            public string Mode { get; private set; } = "Program";
            public string FileName { get; private set; } = "";
            public List<string> ArgumentList { get; } = [];
            public string? Arguments { get; private set; }
            public Dictionary<string, string?> Environment { get; } = new(StringComparer.OrdinalIgnoreCase);
            public string WorkingDirectory { get; private set; } = "";
            /// <summary>
            /// Build always replaces this default from OutputEncoding.
            /// </summary>
            public Encoding Encoding { get; private set; } = Oem;
            public string Display { get; private set; } = "";
            public string? TempFile { get; set; }

            public static Plan Build(RunActionDefinition def)
            {
                var program = ConverterHelper.NormalizePath((def.Program ?? "").Trim().Trim('"'));
                var script = def.Script ?? "";

                var hasScript = !string.IsNullOrWhiteSpace(script);

                if (program.Length == 0 && !hasScript)
                    throw new ArgumentException("Program and Script are empty: give the program or file to start, or a script.");
                if (program.Length > 0 && hasScript)
                    throw new ArgumentException("Give either Program or Script, not both.");

                var plan = new Plan();
                try
                {
                    plan.WorkingDirectory = WorkingFolder(def.WorkingDirectory);

                    plan.SetEnvironment(def.Environment);

                    var arguments = ArgumentsOf(def.Arguments);
                    var shell = Shell(def.Shell);

                    if (hasScript)
                    {
                        // PowerShell y cmd no tienen argumento -File para un script que no
                        // es un fichero: se guarda en un fichero con su extension y se para por ahi.
                        var extension = shell == "Cmd" ? ".cmd" : ".ps1";
                        // Any non-blank User puts the file in the shared folder so the other
                        // account can read it.
                        plan.TempFile = WriteTempScript(script, extension, runAs: !string.IsNullOrWhiteSpace(def.User));
                        program = plan.TempFile;
                    }
                    else
                    {
                        program = Locate(program, plan.WorkingDirectory);
                    }

                    // The extension of the resolved file decides the mode. Shell only picks
                    // between PowerShell and Pwsh for a .ps1 and picks the extension of an inline
                    // script.
                    switch (Path.GetExtension(program).ToLowerInvariant())
                    {
                        case ".ps1":
                            plan.PowerShell(shell == "Pwsh" ? "Pwsh" : "PowerShell", program, arguments);
                            break;
                        case ".bat" or ".cmd":
                            plan.Cmd(program, arguments);
                            break;
                        default:
                            plan.Program(program, arguments);
                            break;
                    }

                    plan.Encoding = EncodingFor(def.OutputEncoding, plan.Mode);

                    // The quoted form is replaced first so no quotes are left around <Script>.
                    if (hasScript)
                        plan.Display = plan.Display
                            .Replace("\"" + program + "\"", "<Script>")
                            .Replace(program, "<Script>");

                    return plan;
                }
                catch
                {
                    plan.Dispose();
                    throw;
                }
            }

            private void PowerShell(string mode, string script, Args arguments)
            {
                Mode = mode;
                FileName = mode == "Pwsh" ? "pwsh.exe" : "powershell.exe";

                // Los argumentos pasan tambien por el Command (& fichero args),
                // no con -File. Los nombres de parametro (-Nombre) se dejan
                // igual, lo demas va como literal.
                var line = string.Join(" ", ((string[])[Literal(script)]).Concat(arguments.Values.Select(PowerShellArgument)));

                // OutputEncoding se pone antes que nada: el pipe que le lee la salida se
                // crea con la codificacion que tenga en ese instante, y si se pone mas
                // tarde el script ya viene leido contra la consola con otra codificacion.
                ArgumentList.AddRange([
                    "-NoLogo", "-NoProfile", "-NonInteractive", "-ExecutionPolicy", "Bypass",
                    "-Command", PowerShellPrelude + "& " + line + ";exit $LASTEXITCODE"]);

                // Esto es solo un texto para mirar en el log, powershell y pwsh
                // siempre se lanzan con el Command de arriba y jamas con -File.
                Display = $"{FileName} -File {Quote(script)} {string.Join(" ", arguments.Values.Select(Quote))}".TrimEnd();
            }

            // Un nombre de parametro (-Nombre o -Nombre:) se deja tal cual para que
            // PowerShell lo lea como parametro; todo lo demas va como literal.
            private static string PowerShellArgument(string value)
                => Regex.IsMatch(value, @"^-[A-Za-z_][A-Za-z0-9_-]*:?$") ? value : Literal(value);

            // Entre comillas simples: PowerShell toma tambien las comillas
            // tipograficas como simples, asi que se doblan igual.
            private static string Literal(string value)
            {
                var text = new StringBuilder("'");
                foreach (var ch in value)
                {
                    text.Append(ch);
                    // Each single quote is doubled inside the literal, so it's becomes 'it''s'.
                    if (ch is '\'' or '‘' or '’' or '‚' or '‛') text.Append(ch);
                }
                return text.Append('\'').ToString();
            }

            private void Cmd(string file, Args arguments)
            {
                // Una comilla o un salto de linea dentro de un argumento no se
                // puede pasar a un script de cmd: se comprueba antes de arrancar.
                foreach (var value in arguments.Values)
                    if (value.IndexOfAny(['"', '\r', '\n']) >= 0)
                        throw new ArgumentException($"The argument '{Shorten(value, 80)}' contains a double quote or a line break, which cannot be passed to a cmd script. Pass the value in Environment instead.");

                Mode = "Cmd";

                var comspec = System.Environment.GetEnvironmentVariable("ComSpec");
                FileName = comspec is { Length: > 0 } ? comspec : "cmd.exe";

                var line = string.Join(" ", new[] { "\"" + file + "\"" }
                    .Concat(arguments.Values.Select(CmdArgument)));

                // /D skips any AutoRun commands. /S makes cmd strip only the outer pair of quotes,
                // so the quoted file and arguments inside line reach cmd unchanged. This goes
                // through Arguments because ArgumentList quoting follows the C runtime rules,
                // which cmd does not use.
                Arguments = "/D /S /C \"" + line + "\"";
                Display = "cmd.exe /C " + line;
            }

            // Entre comillas lo que este vacio o lleve espacios o caracteres especiales de cmd
            private static string CmdArgument(string value)
                => value.Length > 0 && value.IndexOfAny(" \t&|<>^,;=()".ToCharArray()) < 0 ? value : "\"" + value + "\"";

            private void Program(string program, Args arguments)
            {
                Mode = "Program";
                FileName = program;

                // A text argument is passed exactly as written. A JSON list goes through
                // ArgumentList, where .NET quotes each value.
                if (arguments.Text != null)
                {
                    Arguments = arguments.Text;
                    Display = (Quote(program) + " " + arguments.Text).TrimEnd();
                }
                else
                {
                    foreach (var value in arguments.Values) ArgumentList.Add(value);
                    Display = (Quote(program) + " " + string.Join(" ", arguments.Values.Select(Quote))).TrimEnd();
                }
            }

            private void SetEnvironment(JObject? variables)
            {
                if (variables == null) return;
                foreach (var property in variables.Properties())
                {
                    var key = property.Name.Trim();
                    // Names are trimmed, and a name containing '=' is refused.
                    if (key.Length == 0 || key.Contains('='))
                        throw new ArgumentException("Environment: '" + property.Name + "' is not a valid variable name.");

                    // Null borra la variable que hubiera.
                    Environment[key] = property.Value.Type is JTokenType.Null or JTokenType.Undefined
                        ? null
                        : property.Value.Type is JTokenType.String or JTokenType.Float or JTokenType.Integer or JTokenType.Date
                            ? property.Value.ToString()
                            : property.Value.ToString(Formatting.None);
                }
            }

            public ProcessStartInfo StartInfo(string user, string password, bool capture)
            {
                var psi = new ProcessStartInfo
                {
                    FileName = FileName,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardInput = capture,
                    RedirectStandardOutput = capture,
                    RedirectStandardError = capture
                };

                if (capture)
                {
                    psi.StandardOutputEncoding = Encoding;
                    psi.StandardErrorEncoding = Encoding;
                }

                if (Arguments != null) psi.Arguments = Arguments;
                foreach (var value in ArgumentList) psi.ArgumentList.Add(value);

                if (WorkingDirectory.Length > 0) psi.WorkingDirectory = WorkingDirectory;

                foreach (var (name, value) in Environment)
                {
                    // Removing the name takes out the variable inherited from this process.
                    if (value is null) psi.Environment.Remove(name);
                    else psi.Environment[name] = value;
                }

                if (user.Length > 0)
                {
                    // DOMINIO\usuario, usuario@dominio, o usuario: sin dominio se usa
                    // la cuenta local.
                    var backslash = user.IndexOf('\\');
                    if (backslash >= 0)
                    {
                        // For example, DOM\bob gives domain DOM and user bob. bob@dom keeps the
                        // whole name with no domain, and bob alone uses "." for the local machine.
                        psi.Domain = user[..backslash];
                        psi.UserName = user[(backslash + 1)..];
                    }
                    else
                    {
                        psi.Domain = user.Contains('@') ? null : ".";
                        psi.UserName = user;
                    }

                    psi.PasswordInClearText = password;
                    // The profile is loaded so the other user's registry hive and profile folders
                    // exist for the program.
                    psi.LoadUserProfile = true;
                }

                return psi;
            }

            public void Dispose()
            {
                if (TempFile != null) TryDelete(TempFile);
                TempFile = null;
            }
        }

        #endregion

        #region The outcome of running

        private sealed class Outcome
        {
            public int ExitCode { get; set; }
            public bool TimedOut { get; set; }
            public int ProcessId { get; set; }
            public double DurationSeconds { get; set; }
            public string Output { get; set; } = "";
            public string Errors { get; set; } = "";
            public List<string> Warnings { get; } = [];
        }

        /// <summary>
        /// Se leen los dos flujos a la vez en vivo: si se espera a que termine para
        /// leer, un programa que escribe algo de mas se queda esperando a que se lea
        /// y el propio CYBEVO da por expirado el tiempo. Y se cortan a 1 millon de
        /// caracteres para no llenarse la memoria si alguien vuelca un log entero.
        /// </summary>
        private sealed class Capture
        {
            private readonly StringBuilder _text = new();
            private bool _truncated;

            public Capture(StreamReader reader)
            {
                Completion = Task.Run(() => PumpAsync(reader));
            }

            public Task Completion { get; }

            /// <summary>
            /// The lock is needed because the pump may still be appending after the drain wait gave
            /// up and the text is read.
            /// </summary>
            public string Text { get { lock (_text) return _text.ToString(); } }
            public bool Truncated { get { lock (_text) return _truncated; } }

            private async Task PumpAsync(StreamReader reader)
            {
                var buffer = new char[4096];
                int read;
                while ((read = await reader.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    lock (_text)
                    {
                        // Once truncated, the loop keeps reading and throws the data away rather
                        // than stopping. That keeps the pipe drained so the program never blocks
                        // on a full buffer.
                        if (_truncated) continue;
                        // For example, with 999,000 characters held and 4,096 read, room is 1,000:
                        // those are appended and the capture is marked truncated.
                        var room = MaxChars - _text.Length;
                        if (read <= room) _text.Append(buffer, 0, read);
                        else { _text.Append(buffer, 0, room); _truncated = true; }
                    }
                }
            }
        }

        #endregion
    }
}

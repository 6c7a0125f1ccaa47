/*
 * Resolves `{{ ... }}` template expressions against a `WorkflowContext`, in three kinds of target:
 * plain strings, the public properties of C# objects, and JSON trees. `ResolveObjectAsync` and
 * `ResolveJTokenAsync` walk their targets and send every string through `ResolveValueAsync`.
 * `ResolveValueAsync` first expands %var% tokens, then treats the input as a passthrough, a single
 * expression, mixed text or a literal. Each expression goes to `ResolvePathAsync`, which either
 * hands "connector." paths to `ConnectorService`, or finds a root value, walks the rest of the
 * path and applies trailing ".name()" calls. Properties whose names `LogRedactor` marks as secret
 * are resolved by a copy with logging off, and their values are registered for redaction.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;


namespace CYBEVO.Plugins
{
    /// <summary>
    /// FULL CYBEVO VERSION – resolves {{ ... }} expressions only
    /// use:
    /// var res = HeroVariableResolverV2.For(_ctx, callCtx);
    /// await res.ResolveObjectAsync(action);
    /// </summary>
    public sealed class HeroVariableResolverV2
    {
        private readonly WorkflowContext _ctx;
        private readonly ResolverCallContext _callCtx;
        /// <summary>
        /// Written into log payloads in place of a resolved value whenever the expression reads a
        /// connector path.
        /// </summary>
        private const string HiddenValue = "(hidden: connector value)";
        /// <summary>
        /// When false, `Log` returns at once; `ResolveSecretAsync` builds such an instance so that
        /// secret resolution writes no trace. The initializer is always overwritten by the
        /// constructor.
        /// </summary>
        private readonly bool _loggingEnabled = true;
        /// <summary>
        /// Private, so callers outside the class go through `For`; `ResolveSecretAsync` uses it
        /// directly to get a silent copy.
        /// </summary>
        private HeroVariableResolverV2(WorkflowContext ctx, ResolverCallContext callCtx, bool loggingEnabled)
        {
            _ctx = ctx;
            _callCtx = callCtx;
            _loggingEnabled = loggingEnabled;
        }
        public static HeroVariableResolverV2 For(WorkflowContext ctx,ResolverCallContext callCtx,bool loggingEnabled = true) => new(ctx, callCtx, loggingEnabled);

        /// <summary>
        /// Wraps the payload with the event name and the call-context fields; the log source falls
        /// back to "Resolver" when the workflow name is null, and nothing is written when
        /// `App.Logger` is null.
        /// </summary>
        private void Log(CYBEVO.Services.LogLevel level,string eventName,object payload)
        {
            if (!_loggingEnabled) return;
            App.Logger?.Log(level,(_callCtx.WorkflowName ?? "Resolver"),"Resolver",LogJson.Obj(new {eventName,agent = _callCtx.AgentType,action = _callCtx.ActionName,workflow = _callCtx.WorkflowName,data = payload}));
        }


        // ----------------------------------------------------------------------
        // 1) Resolve a full string / token expression(delegates to ResolvePathAsync)
        // ----------------------------------------------------------------------
        public async Task<JToken?> ResolveValueAsync(string input,System.Threading.CancellationToken ct = default)
        {
            Log(CYBEVO.Services.LogLevel.Trace,"ResolveValue.Start",new {input});
            // Empty or whitespace input yields null rather than an empty value, which
            // `ResolveStringAsync` turns into "".
            if(string.IsNullOrWhiteSpace(input))
            {
                Log(CYBEVO.Services.LogLevel.Trace,"ResolveValue.Empty",new {input});
                return null;
            }

            // ============================================================
            // NEW: external expression passthrough
            // DO NOT resolve {{= ... }}
            // ============================================================
            if(input.StartsWith("{{=",StringComparison.Ordinal) && input.EndsWith("}}",StringComparison.Ordinal))
            {
                Log(CYBEVO.Services.LogLevel.Trace,"ResolveValue.ExpressionPassthrough",new {input});
                return new JValue(input); // <-- IMPORTANT: return literally
            }

            // NEW: expand %var% tokens early
            input = ExpandPercentVars(input);
            Log(CYBEVO.Services.LogLevel.Trace,"ResolveValue.ExpandPercentVars",new {input});

            // Case 1: whole input is a single expression
            // "{{ value }}" → JToken
            if(input.StartsWith("{{")&&input.EndsWith("}}"))
            {
                // Strips the outer braces and trims, so "{{ x }}" gives "x".
                var name = input[2..^2].Trim();

                // Only treat as "percent token unwrap" when it's a simple global name
                if(!name.Contains('.')&&!name.Contains('(')&&!name.Contains('['))
                {
                    // A simple name that is a global with a scalar value returns that value;
                    // otherwise the bare name comes back as a string, so "{{ foo }}" with no
                    // global foo yields "foo", not null. Simple names never reach
                    // `ResolvePathAsync`, so action outputs and the recursive search are not
                    // consulted for them.
                    if(_ctx.TryGetGlobal(name,out var g)&&g is JValue gv)
                    {
                        Log(CYBEVO.Services.LogLevel.Info,"ResolveValue.Global",new {name,value = g.ToString(Formatting.None)});
                        return gv;
                    }
                    Log(CYBEVO.Services.LogLevel.Trace,"ResolveValue.UnwrapAfterPercent",new {name});
                    return new JValue(name);
                }
            }
            // The inner pattern excludes '}', so only input that is one whole expression with no
            // closing brace inside matches here.
            var single = Regex.Match(input,@"^\{\{\s*([^\}]+)\s*\}\}$");
            if(single.Success)
            {
                var expr = single.Groups[1].Value.Trim();
                Log(CYBEVO.Services.LogLevel.Trace,"ResolveValue.Single",new {expr});
                // The "!" prefix means raw mode: the rest is resolved and always returned as a
                // string, null becomes "", strings stay unquoted and other tokens become compact
                // JSON; for example, an object {"a":1} gives the text {"a":1}.
                if(expr.StartsWith("!",StringComparison.Ordinal))
                {
                    var r = await ResolvePathAsync(expr[1..],ct).ConfigureAwait(false);
                    // Error level marks an expression that found nothing; connector values are
                    // masked with `HiddenValue`.
                    Log((r is null)
                        ? CYBEVO.Services.LogLevel.Error : CYBEVO.Services.LogLevel.Info,"ResolveValue.Single.Raw",new {expr,value = IsConnectorPath(expr) && r is not null ? HiddenValue : r?.ToString(Formatting.None)});
                    return r is null ? new JValue("") : new JValue(ToRawString(r));
                }
                var result = await ResolvePathAsync(expr,ct).ConfigureAwait(false);
                // A file-detail suffix is no property of a path string, so the path is read without it.
                var detail = Regex.Match(expr,@"^(.+)\.(FilePath|FileName|FileExtension|FileNameWithoutExtension|FileContent)$",RegexOptions.IgnoreCase);
                // The base path is re-resolved only when the full path found nothing and ends in a
                // file suffix. For example, "inputFile.FileName" fails because a string value has
                // no properties, so "inputFile" is read instead; if it holds an existing path
                // ending in a.txt, the result is "a.txt".
                var file = result is null&&detail.Success ? await ResolvePathAsync(detail.Groups[1].Value,ct).ConfigureAwait(false) : result;
                if(file is JValue rv&&rv.Type==JTokenType.String)
                {
                    var s = rv.ToString();
                    // The suffix handling only applies to a string naming an existing file;
                    // otherwise execution falls through and returns `result`, which is null in the
                    // re-resolved case.
                    if(File.Exists(s))
                    {
                        if(expr.EndsWith(".FilePath",StringComparison.OrdinalIgnoreCase))
                            return new JValue(s);
                        if(expr.EndsWith(".FileName",StringComparison.OrdinalIgnoreCase))
                            return new JValue(Path.GetFileName(s));
                        if(expr.EndsWith(".FileExtension",StringComparison.OrdinalIgnoreCase))
                            return new JValue(Path.GetExtension(s));
                        if(expr.EndsWith(".FileNameWithoutExtension",StringComparison.OrdinalIgnoreCase))
                            return new JValue(Path.GetFileNameWithoutExtension(s));
                        // `LoadFileContentAsync` reads only .txt, .md, .html and .htm files; any
                        // other extension yields "".
                        if(expr.EndsWith(".FileContent",StringComparison.OrdinalIgnoreCase))
                            return new JValue(await LoadFileContentAsync(s,ct).ConfigureAwait(false));
                    }
                }
                // `result` may be null here and is returned as is; callers such as
                // `ResolveStringAsync` map it to "".
                Log((result is null)
                    ? CYBEVO.Services.LogLevel.Error : CYBEVO.Services.LogLevel.Info,"ResolveValue.Single.Result",new {expr,value = IsConnectorPath(expr) && result is not null ? HiddenValue : result?.ToString(Formatting.None),type = result?.Type.ToString()});
                return result;
            }


            // Case 2: mixed text with {{ ... }} segments
            if(input.Contains("{{",StringComparison.Ordinal))
            {
                Log(CYBEVO.Services.LogLevel.Trace,"ResolveValue.Mixed.Start",new {input});
                // Each segment is resolved on its own and concurrently by `RegexReplaceAsync`,
                // then spliced back in its original place.
                var resultStr = await RegexReplaceAsync(
                    input,
                    @"\{\{\s*([^\}]+)\s*\}\}",
                    async m =>
                    {
                        var expr = m.Groups[1].Value.Trim();
                        // "=" segments are written back as "{{=...}}" with the surrounding
                        // whitespace removed, so "{{ =x }}" becomes "{{=x}}" and is left for a
                        // later evaluator.
                        if(expr.StartsWith("=",StringComparison.Ordinal))
                            return "{{"+expr+"}}";
                        if(expr.StartsWith("!",StringComparison.Ordinal))
                        {
                            var r2 = await ResolvePathAsync(expr[1..],ct).ConfigureAwait(false);
                            // In raw mode a segment that resolves to nothing becomes "", and
                            // non-string values become compact JSON.
                            return r2 is null ? "" : ToRawString(r2);
                        }
                        var token = await ResolvePathAsync(expr,ct).ConfigureAwait(false);
                        // Here null becomes "", scalar values go through `JValue.ToString()`
                        // rather than JSON formatting, and objects and arrays become compact JSON.
                        return Equals(token,null)?"":(token as JValue)!=null?((JValue)token).ToString():token.ToString(Formatting.None);
                    }
                ).ConfigureAwait(false);
                // The whole result is masked if any segment of the input reads a connector, since
                // the connector value is mixed into the text.
                Log(CYBEVO.Services.LogLevel.Trace,"ResolveValue.Mixed.Result",new {value = ConnectorPlaceholder.IsMatch(input) ? HiddenValue : resultStr});
                return new JValue(resultStr);
            }

            // Case 3: pure literal string
            Log(CYBEVO.Services.LogLevel.Trace,"ResolveValue.Literal",new {input});
            return new JValue(input);
        }

        /// <summary>
        /// Literal input without braces is registered with `LogRedactor` before resolving, and the
        /// resolved string is registered as well, so both the template and its value can be masked.
        /// Resolution runs on a copy with logging off, and only whether a value was found is
        /// logged.
        /// </summary>
        private async Task<JToken?> ResolveSecretAsync(string name,string input,System.Threading.CancellationToken ct)
        {
            if(!input.Contains("{{",StringComparison.Ordinal))
                CYBEVO.Services.LogRedactor.Register(input);

            {
                var resolver = new HeroVariableResolverV2(_ctx,_callCtx,loggingEnabled: false);
                var tok = await resolver.ResolveValueAsync(input,ct).ConfigureAwait(false);
                if(tok is JValue resv&&resv.Value is string vs)
                    CYBEVO.Services.LogRedactor.Register(vs);
                Log(CYBEVO.Services.LogLevel.Trace,"ResolveValue.Secret",new {name,found = tok is not null});
                return tok;
            }
        }

        /// <summary>
        /// Null becomes "", string tokens are unwrapped, and any other token becomes compact JSON.
        /// </summary>
        public async Task<string> ResolveStringAsync(string input,System.Threading.CancellationToken ct = default)
        {
            var tok = await ResolveValueAsync(input,ct).ConfigureAwait(false);
            if(tok is null) return "";
            return tok.Type==JTokenType.String?(string?)tok!:tok.ToString(Formatting.None)!;
        }


        // ----------------------------------------------------------------------
        // 2) Resolve all string properties of an object (C# model)
        // ----------------------------------------------------------------------
        public async Task ResolveObjectAsync(object? obj,System.Threading.CancellationToken ct = default)
        {
            // Mutates `obj` in place. It skips properties that are not both readable and writable,
            // indexers, InputSchema and OutputSchema (in any case), getters that throw, and null
            // values.
            if(obj is null) return;
            var props = obj.GetType().GetProperties(BindingFlags.Public|BindingFlags.Instance);
            foreach(var prop in props)
            {
                if(!prop.CanRead||!prop.CanWrite) continue;
                if(prop.GetIndexParameters().Length!=0) continue;
                if(prop.Name.Equals("InputSchema",StringComparison.OrdinalIgnoreCase)
                    ||prop.Name.Equals("OutputSchema",StringComparison.OrdinalIgnoreCase))
                    continue;
                object? val;
                try { val = prop.GetValue(obj); } catch { continue; }
                if(val is null) continue;

                // string
                if(val is string s)
                {
                    // Property names that `LogRedactor.IsSecretKey` accepts are resolved through
                    // `ResolveSecretAsync`, so their values are neither logged nor left
                    // unregistered.
                    JToken? resolved = CYBEVO.Services.LogRedactor.IsSecretKey(prop.Name)
                        ? await ResolveSecretAsync(prop.Name,s,ct).ConfigureAwait(false)
                        : await ResolveValueAsync(s,ct).ConfigureAwait(false);
                    // A JToken-typed property receives the token, which may be null; any other
                    // property receives "" for null, the bare text for strings, or compact JSON.
                    if(typeof(JToken).IsAssignableFrom(prop.PropertyType))
                        prop.SetValue(obj,resolved);
                    else
                        prop.SetValue(obj,resolved is null?"" : resolved.Type==JTokenType.String?(string)resolved! : resolved.ToString(Formatting.None));
                    continue;
                }

                // JToken
                if(val is JToken jt)
                {
                    // The property receives a newly built tree from `ResolveJTokenAsync`.
                    prop.SetValue(obj,await ResolveJTokenAsync(jt,ct).ConfigureAwait(false));
                    continue;
                }

                // List<string>
                if(val is List<string> list)
                {
                    // The list is edited element by element in place, and the same instance is
                    // written back.
                    for(var i = 0;i<list.Count;i++)
                        list[i] = await ResolveStringAsync(list[i],ct).ConfigureAwait(false);
                    prop.SetValue(obj,list);
                    continue;
                }

                // IEnumerable<string>
                if(val is IEnumerable<string> enumerable&&val.GetType()!=typeof(string))
                {
                    var newList = new List<string>();
                    foreach(var item in enumerable)
                        newList.Add(await ResolveStringAsync(item,ct).ConfigureAwait(false));
                    if(prop.PropertyType.IsAssignableFrom(typeof(List<string>)))
                        prop.SetValue(obj,newList);
                    else prop.SetValue(obj,prop.PropertyType.IsArray ? newList.ToArray() : Activator.CreateInstance(prop.PropertyType,newList));
                    continue;
                }

                // complex object → recursive
                {
                    var t = val.GetType();
                    // Recursion only enters reference types; strings were handled above, and value
                    // types such as decimal and DateTime are left as they are.
                    if(!t.IsPrimitive&&!t.IsEnum&&!(t==typeof(decimal))&&!(t==typeof(DateTime))&&!t.IsValueType)
                        await ResolveObjectAsync(val,ct).ConfigureAwait(false);
                }
            }
        }

        // ----------------------------------------------------------------------
        // 3) Resolve inside a JToken (used by tools)
        // ----------------------------------------------------------------------
        public async Task<JToken> ResolveJTokenAsync(JToken token,System.Threading.CancellationToken ct = default)
        {
            // Returns a new tree and leaves the input untouched. Strings always come back as
            // string values, so a JSON value "{{items.count()}}" on a three-element array becomes
            // the string "3", not the integer 3; non-string leaves are deep-cloned.
            switch(token.Type)
            {
                case JTokenType.Array:
                    var arr = new JArray();
                    foreach(var item in token.Children())
                        arr.Add(await ResolveJTokenAsync(item,ct).ConfigureAwait(false));
                    return arr;

                case JTokenType.Object:
                    var obj = new JObject();
                    foreach(var prop in token.Children<JProperty>())
                    {
                        // Secret-named string properties are resolved silently and always stored
                        // as strings.
                        if(prop.Value.Type==JTokenType.String&&CYBEVO.Services.LogRedactor.IsSecretKey(prop.Name))
                        {
                            var sv = await ResolveSecretAsync(prop.Name,((JValue)prop.Value).ToString(),ct).ConfigureAwait(false);
                            obj[prop.Name] = new JValue(sv is null?"" : sv.Type==JTokenType.String?(string)sv! : sv.ToString(Formatting.None));
                            continue;
                        }
                        obj[prop.Name] = await ResolveJTokenAsync(prop.Value,ct).ConfigureAwait(false);
                    }
                    return obj;

                case JTokenType.String:
                    return new JValue(await ResolveStringAsync(((JValue)token).ToString(),ct).ConfigureAwait(false));

                default:
                    return token.DeepClone();
            }
        }


        // ----------------------------------------------------------------------
        // CORE: resolve a single path (previous ResolvePathAsync)
        // ----------------------------------------------------------------------
        private async Task<JToken?> ResolvePathAsync(string path,System.Threading.CancellationToken ct)
        {
            // Connector paths go straight to `ConnectorService`. Every other path is split, its
            // root is looked up, the remaining segments are walked, and the parsed method calls
            // are applied in textual order; a null at any stage ends with null.
            Log(CYBEVO.Services.LogLevel.Trace,"ResolvePath.Start",new {path});
            if(string.IsNullOrWhiteSpace(path))
            {
                Log(CYBEVO.Services.LogLevel.Warning,"ResolvePath.Empty",new {path});
                return null;
            }
            path = path.Trim();

            // connector.<connName>.<actionName[:version]>
            if(path.StartsWith("connector.",StringComparison.OrdinalIgnoreCase))
            {
                var connResult = await ResolveConnectorAsync(path["connector.".Length..],ct).ConfigureAwait(false);
                Log((connResult is null)
                    ? CYBEVO.Services.LogLevel.Error : CYBEVO.Services.LogLevel.Info,"ResolvePath.Connector",new {path,found = connResult is not null});
                return connResult;
            }

            // Parse methods and base path
            var (query,methods) = ParseExpression(path);
            Log(CYBEVO.Services.LogLevel.Trace,"ResolvePath.Parse",new {query,methods = methods.Select(m => m.Name)});

            // For example, "a.b[2].c" gives ["a","b","2","c"].
            var parts = SplitPath(query);
            if(parts.Length==0) return null;

            var token = await ResolveRootAsync(parts[0],ct).ConfigureAwait(false);
            if(token is null)
            {
                Log(CYBEVO.Services.LogLevel.Warning,"ResolvePath.RootNotFound",new {root = parts[0]});
                return null;
            }

            // Returns null when a segment is missing or when the walk runs into a scalar with
            // segments still left.
            token = Traverse(token,parts.Skip(1));

            foreach(var call in methods)
            {
                token = ApplyMethod(token,call);
                Log((token is null)
                    ? CYBEVO.Services.LogLevel.Error : CYBEVO.Services.LogLevel.Trace,"ResolvePath.Method",new {call.Name,value = token?.ToString(Formatting.None)});
                // An unknown method or a failed conversion yields null, which stops the chain and
                // makes the whole expression null.
                if(token is null) return null;
            }
            Log(CYBEVO.Services.LogLevel.Info,"ResolvePath.Result",new {path,value = token?.ToString(Formatting.None),type = token?.Type.ToString()});
            return token;
        }

        /// <summary>
        /// Order matters: a global wins over an action result of the same name, and both win over
        /// the recursive search.
        /// </summary>
        private async Task<JToken?> ResolveRootAsync(string rootPath,System.Threading.CancellationToken ct)
        {
            var parts = SplitPath(rootPath);
            if(parts.Length==0) return null;


            // 1. global
            if(_ctx.TryGetGlobal(parts[0],out var g)) return g;

            // 2. action result
            if(_ctx.TryGetAction(parts[0],out var a)) return a;

            // 3. recursive search
            var recursive = FindRecursive(parts[0]);
            if(recursive!=null) return recursive;

            await Task.CompletedTask;

            return null;
        }

        /// <summary>
        /// Object keys match case-insensitively, and the first match wins. On arrays, an integer or
        /// one of the keywords goes to `ResolveArrayAccess`; any other name is read from the first
        /// element only, and only if that element is an object, so "id" on [{"id":1},{"id":2}]
        /// gives 1.
        /// </summary>
        private static JToken? Traverse(JToken token,IEnumerable<string> parts)
        {
            var current = token;
            foreach(var part in parts)
            {
                if(current==null) return null;

                switch(current)
                {
                    case JObject obj:
                        current = (obj.Properties().FirstOrDefault(p => p.Name.Equals(part,StringComparison.OrdinalIgnoreCase))?.Value);
                        break;

                    case JArray arr:
                        // The keywords are compared case-sensitively here, so "Count" is treated
                        // as a property name of the first element; a negative index passes
                        // `TryParse` and then yields null.
                        if(int.TryParse(part,out _)||part is "*" or "count" or "first" or "last" or "any")
                        {
                            current = ResolveArrayAccess(arr,part);
                        }
                        else
                        {
                            if(arr.Count==0) return null;
                            if(arr[0] is JObject first)
                                current = first.Properties().FirstOrDefault(pp => pp.Name.Equals(part,StringComparison.OrdinalIgnoreCase))?.Value;
                            else return null;
                        }
                        break;

                    default:
                        return null;
                }
            }
            return current;
        }

        /// <summary>
        /// Out-of-range indexes give null, and "first" or "last" on an empty array also give null.
        /// The final arm projects a property from each object element and drops the elements where
        /// it is missing.
        /// </summary>
        private static JToken? ResolveArrayAccess(JArray arr,string part)
        {
            if(int.TryParse(part,out var idx))
            {
                if(idx<0||idx>=arr.Count) return null;
                return arr[idx];
            }
            return part.ToLowerInvariant() switch
            {
                "count" => new JValue(arr.Count),
                "first" => arr.FirstOrDefault(),
                "last" => arr.LastOrDefault(),
                "any" => new JValue(arr.Count>0),
                "*" => new JArray(arr),
                _ => new JArray(arr.Select(x => x is JObject o ? o.Properties().FirstOrDefault(pp => pp.Name.Equals(part,StringComparison.OrdinalIgnoreCase))?.Value : null).Where(x => x!=null))
            };
        }

        // The value under the first property named key (depth first, globals before action
        // outputs), so the rest of the path goes on from there rather than from its root.
        private JToken? FindRecursive(string key)
        {
            JToken? found = null;
            _ctx.FindRoot(t => (found = ValueOfKeyRecursive(t,key)) != null);
            return found;
        }

        /// <summary>
        /// Searches depth-first in property order, so a property's subtree is searched before its
        /// next sibling: on {"a":{"id":1},"id":2}, "id" gives 1. A property holding JSON null
        /// counts as found, because its value is a non-null `JValue`.
        /// </summary>
        private static JToken? ValueOfKeyRecursive(JToken? t,string key) =>
            t switch
            {
                JObject obj => obj.Properties().Select(p => p.Name.Equals(key,StringComparison.OrdinalIgnoreCase)
                                                    ? p.Value : ValueOfKeyRecursive(p.Value,key)).FirstOrDefault(v => v != null),
                JArray arr => arr.Select(x => ValueOfKeyRecursive(x,key)).FirstOrDefault(v => v != null),
                _ => null
            };

        /// <summary>
        /// Only calls with empty parentheses and word-character names are taken; calls with
        /// arguments stay in the query. Leftover leading and trailing dots are trimmed.
        /// </summary>
        private static (string query, List<MethodCall> methods) ParseExpression(string expr)
        {
            List<MethodCall> methods = new();
            var rx = new Regex(@"\.(?<name>\w+)\(\)");
            foreach(Match m in rx.Matches(expr))
                methods.Add(new MethodCall(m.Groups["name"].Value));

            var cleanValue = rx.Replace(expr,"").Trim('.');
            return (cleanValue,methods);
        }

        private sealed record MethodCall(string Name);

        /// <summary>
        /// Method names are case-insensitive. The conversions apply to any token type, and count,
        /// first, last, any and length depend on the type; any other combination yields null.
        /// </summary>
        private static JToken? ApplyMethod(JToken? token,MethodCall call)
        {
            if(token is null) return null;
            var name = call.Name.ToLowerInvariant();

            if(name=="tostring") return new JValue(token.ToString(Formatting.None));

            if(name=="toint")
            {
                // The value is truncated by the int cast; for example, "3,7" is read as 3.7 and
                // gives 3. Non-numeric input gives 0 rather than null.
                if(TryGetDouble(token,out var d)) return new JValue((long)(int)d);
                return new JValue(0);
            }

            if(name=="tobase64")
            {
                if(token is JValue jv&&jv.Type==JTokenType.Bytes)
                {
                    // direct bytes
                    var b64 = Convert.ToBase64String(jv.Value<byte[]>()!);
                    // Logs only the length, the first and last 16 characters and some checks of
                    // the encoding, not the whole value.
                    App.Logger.Log(CYBEVO.Services.LogLevel.Info,"Resolver.ToBase64","",JsonConvert.SerializeObject(new {input = "File",length = b64.Length,head = b64[..Math.Min(16,b64.Length)],tail = b64[Math.Max(0,b64.Length-16)..],hasQuote = b64.Contains('"'),hasWhitespace = b64.Any(char.IsWhiteSpace),isValidBase64 = IsValidBase64(b64)},Formatting.None));
                    return new JValue(Convert.ToBase64String(jv.Value<byte[]>()!));
                }
                {
                    // string (could be a file path or text)
                    if(token is JValue sv&&sv.Type==JTokenType.String)
                    {
                        // Surrounding quotes and whitespace are removed first. If the text then
                        // names an existing file, the file's bytes are encoded; otherwise the text
                        // itself is encoded as UTF-8.
                        var s = sv.Value<string>()?.Trim().Trim('"')??"";
                        if(File.Exists(s))
                            return new JValue(Convert.ToBase64String(File.ReadAllBytes(s)));
                        return new JValue(Convert.ToBase64String(Encoding.UTF8.GetBytes(s)));
                    }
                }
                // Tokens that are neither bytes nor strings cannot be encoded and end the chain.
                return null;
            }

            if(name=="todouble")
            {
                if(TryGetDouble(token,out var d)) return new JValue(d);
                return new JValue(0.0);
            }

            if(name=="tobool")
            {
                if(token.Type==JTokenType.Boolean) return token;
                // Numbers and numeric strings are true when non-zero. Any other text is true only
                // for "true", "1", "yes" or "y" after trimming and lowercasing, so "Yes " is true
                // and "no" is false.
                if(TryGetDouble(token,out var d)) return new JValue(d!=0);
                var s = token.ToString().Trim().ToLowerInvariant();
                return new JValue(s is "true" or "1" or "yes" or "y");
            }

            // Array handling
            if(token is JArray arr)
            {
                // "first" or "last" on an empty array yields null, which ends the expression.
                return name switch
                {
                    "count" => new JValue(arr.Count),
                    "first" => arr.FirstOrDefault(),
                    "last" => arr.LastOrDefault(),
                    "any" => new JValue(arr.Count>0),
                    _ => null
                };
            }


            // String/value ops
            if(token is JValue jvv&&jvv.Type==JTokenType.String)
            {
                // Both names give the character count of the string.
                return name switch
                {
                    "length" => new JValue(jvv.ToString().Length),
                    "count" => new JValue(jvv.ToString().Length),
                    _ => null
                };
            }

            if(token is JObject obj&&name=="count")
            {
                return new JValue(obj.Properties().Count());
            }

            return null;
        }

        /// <summary>
        /// Only integers, floats and strings are tried. Commas in strings become dots before an
        /// invariant-culture parse, so "1,5" gives 1.5, but "1,000" becomes "1.000" and gives 1.
        /// </summary>
        private static bool TryGetDouble(JToken token,out double value)
        {
            value = 0;
            switch(token.Type)
            {
                case JTokenType.Integer:
                case JTokenType.Float:
                    value = token.Value<double>();
                    return true;
                case JTokenType.String:
                    var s = token.ToString().Trim().Replace(',','.');
                    return double.TryParse(s,System.Globalization.NumberStyles.Any,System.Globalization.CultureInfo.InvariantCulture,out value);
                default:
                    return false;
            }
        }

        private static bool IsValidBase64(string s)
        {
            // Decoding never produces more bytes than there are characters, so a buffer of the
            // string's length is always large enough. The result is used only in the ToBase64 log
            // entry.
            Span<byte> buffer = new byte[s.Length];
            return Convert.TryFromBase64String(s,buffer,out _);
        }

        private static Task<JToken?> ResolveConnectorAsync(string raw,System.Threading.CancellationToken ct)
        {
            return CYBEVO.Services.ConnectorService.Instance.ResolveAsync(raw,ct);
        }

        private static bool IsConnectorPath(string expr)
        {
            // Leading '!' and spaces are ignored; the result only decides whether a logged value
            // is masked.
            return expr.TrimStart('!',' ').StartsWith("connector.",StringComparison.OrdinalIgnoreCase);
        }

        private static async Task<string> LoadFileContentAsync(string path,System.Threading.CancellationToken ct)
        {
            var ext = Path.GetExtension(path).ToLowerInvariant();
            switch(ext)
            {
                case ".txt":
                case ".md":
                    return await File.ReadAllTextAsync(path,Encoding.UTF8,ct).ConfigureAwait(false);
                case ".html":
                case ".htm":
                    var bytes = await File.ReadAllBytesAsync(path,ct).ConfigureAwait(false);
                    // HTML is first decoded as code page 1252; if that text declares
                    // charset=utf-8, the same bytes are decoded again as UTF-8.
                    string latin = Encoding.GetEncoding(1252).GetString(bytes);
                    if(latin.Contains("charset=utf-8",StringComparison.OrdinalIgnoreCase))
                        latin = Encoding.UTF8.GetString(bytes);
                    return latin;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Strings come back unquoted and anything else as compact JSON; for example, a boolean
        /// true becomes "true".
        /// </summary>
        private static string ToRawString(JToken tok) =>
            tok.Type==JTokenType.String ? (string?)tok!
            : tok.ToString(Formatting.None)!;

        private static async Task<string> RegexReplaceAsync(string input,string pattern,Func<Match,Task<string>> repl)
        {
            // All matches are collected before any replacement runs, so their indexes refer to the
            // unchanged input; with no matches, the input is returned as is.
            var matches = Regex.Matches(input,pattern).Cast<Match>().ToArray();
            if(matches.Length==0) return input;

            // Fire replacer tasks in parallel
            var results = new string[matches.Length];
            // The replacers run concurrently on the thread pool and share this instance, and with
            // it its logging. Each one writes to its own slot, so the results keep the match
            // order.
            await Task.WhenAll(matches.Select((m,i) => Task.Run(async () =>
            {
                results[i] = await repl(m).ConfigureAwait(false);
            }))).ConfigureAwait(false);

            var sb = new StringBuilder();
            var lastIndex = 0;
            // Copies the text between matches and inserts each result in turn, then appends the
            // tail after the last match.
            for(var i = 0;i<matches.Length;i++)
            {
                var m = matches[i];
                sb.Append(input[lastIndex..m.Index]);
                sb.Append(results[i]);
                lastIndex = m.Index+m.Length;
            }
            sb.Append(input[lastIndex..]);
            return sb.ToString();
        }

        private static string[] SplitPath(string path)
        {
            // Any run of characters other than dots and brackets is a segment, and a bracketed
            // number becomes its own segment. So "a[x]" gives ["a","x"] and "a[2]" gives
            // ["a","2"].
            return Regex.Matches(path,@"([^\.\[\]]+)|\[(\d+)\]")
                .Cast<Match>()
                .Select(m => m.Groups[1].Success? m.Groups[1].Value : m.Groups[2].Value)
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .ToArray();
        }

        // NEW: replaces %var% directly inline (system + well-known paths + date/time + env vars)
        private static string ExpandPercentVars(string input)
        {
            if(string.IsNullOrWhiteSpace(input)) return input;


            // All time tokens in one call come from this single snapshot, so they agree with each
            // other. Time tokens are case-sensitive (%MM% is the month, %mm% the minutes), while
            // path and system tokens are not.
            var now = DateTime.Now;

            var timeVars = new Dictionary<string,string>(StringComparer.Ordinal)
            {
                ["%yyyy%"] = now.ToString("yyyy"),
                ["%yy%"] = now.ToString("yy"),
                ["%MM%"] = now.ToString("MM"),
                ["%dd%"] = now.ToString("dd"),
                ["%HH%"] = now.ToString("HH"),
                ["%hh%"] = now.ToString("hh"),
                ["%mm%"] = now.ToString("mm"),
                ["%ss%"] = now.ToString("ss"),
                ["%fff%"] = now.ToString("fff"),
                ["%date%"] = now.ToString("yyyy-MM-dd"),
                ["%DATE%"] = now.ToString("yyyy-MM-dd"),
                ["%time%"] = now.ToString("HH-mm-ss"),
                ["%TIME%"] = now.ToString("HH-mm-ss")
            };

            var pathVars = new Dictionary<string,Environment.SpecialFolder>()
            {
                ["%userdesktop%"] = Environment.SpecialFolder.Desktop,
                ["%userdocuments%"] = Environment.SpecialFolder.MyDocuments,
                ["%userpictures%"] = Environment.SpecialFolder.MyPictures,
                ["%usermusic%"] = Environment.SpecialFolder.MyMusic,
                ["%uservideos%"] = Environment.SpecialFolder.MyVideos,
                ["%userappdata%"] = Environment.SpecialFolder.ApplicationData,
                ["%userlocalappdata%"] = Environment.SpecialFolder.LocalApplicationData,
                ["%userprofile%"] = Environment.SpecialFolder.UserProfile,
                ["%commonappdata%"] = Environment.SpecialFolder.CommonApplicationData,
                ["%programdata%"] = Environment.SpecialFolder.CommonApplicationData,
                ["%programfiles%"] = Environment.SpecialFolder.ProgramFiles
            };

            var paths = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
            foreach(var kv in pathVars)
            {
                // Folders that are empty on this platform are left out, so their tokens stay
                // unexpanded by the first pass.
                var val = Environment.GetFolderPath(kv.Value);
                if(!string.IsNullOrEmpty(val))
                    paths[kv.Key] = val;
            }


            // Derived from the user profile folder plus "Downloads", not looked up as a special
            // folder.
            paths["%userdownloads%"] = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),"Downloads");
            paths["%base%"] = CYBEVO.Global.PubStrings.Az_BaseDirectory;
            paths["%local%"] = CYBEVO.Global.PubStrings.AZ_LocalApplicationData;

            var sys = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase)
            {
                ["%username%"] = Environment.UserName,
                ["%machinename%"] = Environment.MachineName,
                ["%osversion%"] = Environment.OSVersion.ToString(),
                ["%processdir%"] = AppContext.BaseDirectory.TrimEnd('\\')
            };
            // Replace %%NAME%% or %NAME% (NAME ≠ numeric to avoid colliding with other %...%)
            input = Regex.Replace(input,@"%%([A-Za-z]+)%%|%([A-Za-z]+)%",m =>
            {
                var token = "%"+(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)+"%";

                if(timeVars.TryGetValue(token,out var tv)) return tv;
                if(paths.TryGetValue(token,out var pv)&&!string.IsNullOrEmpty(pv)) return pv;
                if(sys.TryGetValue(token,out var sv)&&!string.IsNullOrEmpty(sv)) return sv;

                // keep original if unknown
                return (m.Groups[1].Success ? token : m.Value);
            });

            // OPTIONAL: also support plain environment vars %FOO% at the very end
            input = Regex.Replace(input,@"%(\w+)%",m => Environment.GetEnvironmentVariable(m.Groups[1].Value) ?? m.Value);

            return input;
        }

        /// <summary>
        /// Finds any connector segment, with or without "!" and spaces; it is used only to mask the
        /// log of mixed-text results.
        /// </summary>
        private static readonly Regex ConnectorPlaceholder =
           new(@"\{\{\s*!?\s*connector\.",RegexOptions.IgnoreCase|RegexOptions.Compiled);
    }
}

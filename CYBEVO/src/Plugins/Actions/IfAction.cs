/*
 * Runs one of two lists of nested actions depending on a text condition, then records which branch
 * ran. ExecuteAsync resolves the condition through a resolver built from the workflow context. It
 * runs Do when the condition is true, or Else when it is false and Else has entries, and stores
 * the summarised result in the context. The condition is split on "||", then on "&&", and each
 * remaining piece is one comparison: a resolved value on the left and a literal on the right. A
 * failing child action throws out of its branch, so the whole If ends as Failed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Actions
{
    public sealed class IfActionDefinition : IHasSchema
    {
        /// <summary>
        /// These schemas are descriptive strings only; nothing here checks input against them.
        /// </summary>
        public JObject InputSchema => JObject.FromObject(new
        {
            Condition = "string | expression",
            Do = "array<actions>",
            Else = "array<actions>"
        });

        public JObject OutputSchema => new JObject
        {
            ["Response"] = new JObject
            {
                ["ExecutedBranch"] = "If | Else | None",
                ["SuccessCount"] = "int",
                ["ErrorCount"] = "int",
                ["Condition"] = "string"
            }
        };

        /// <summary>
        /// An empty condition evaluates false, so with an empty Else the result reports branch
        /// "None".
        /// </summary>
        public string Condition { get; set; } = "";
        public List<ActionJson> Do { get; set; } = new();
        public List<ActionJson> Else { get; set; } = new();
    }

    public sealed class IfAction : BaseAction<IfActionDefinition>, IHasSchema, INestedActions
    {
        public override string AgentType => "If";
        public override string Version => "4.1.0";

        public JObject InputSchema => Definition.InputSchema;
        public JObject OutputSchema => Definition.OutputSchema;

        /// <summary>
        /// Yields Do followed by Else regardless of the condition, so anything walking nested
        /// actions sees both branches.
        /// </summary>
        public IEnumerable<ActionJson> NestedActions
            => Definition.Do.Concat(Definition.Else);

        public override async Task<AgentResult> ExecuteAsync(
            WorkflowDefinition wf,
            WorkflowContext ctx,
            CancellationToken ct = default)
        {
            // The JSON round trip builds a fresh IfActionDefinition, and the rest of the run reads
            // from that instance.
            var def = JObject.FromObject(Definition).ToObject<IfActionDefinition>()!;

            var result = CreateResult(JObject.FromObject(def));
            var status = result.Status;
            status.State = "Running";

            // Stays "None" when the condition is false and Else is empty, or when evaluation
            // throws before a branch is chosen.
            var branch = "None";
            var results = new JArray();

            try
            {
                // The resolver reads workflow values and the built-in %…% variables alike.
                var resolver = HeroVariableResolverV2.For(
                    ctx,
                    new ResolverCallContext("If", Name, wf.Name));
                // An expression without a known operator throws here and is caught below as
                // Failed.
                var condResult = await EvaluateConditionAsync(def.Condition, resolver);

                App.Logger?.Log(LogLevel.Info, "IF", "ConditionEvaluated", LogJson.Obj(new
                {
                    expression = def.Condition,
                    result = condResult
                }));

                if (condResult)
                {
                    branch = "If";
                    await ExecuteBranchAsync(wf, ctx, def.Do, results, ct);
                }
                else if (def.Else.Count > 0)
                {
                    branch = "Else";
                    await ExecuteBranchAsync(wf, ctx, def.Else, results, ct);
                }

                status.State = "Completed";
            }
            catch (Exception ex)
            {
                status.State = "Failed";
                status.Errors.Add(ex.Message);
            }
            finally
            {
                status.MarkEnd();
            }

            // SuccessCount counts every child result recorded, including the one whose failure
            // ended the branch.
            result.Response = new JObject
            {
                ["ExecutedBranch"] = branch,
                ["SuccessCount"] = results.Count,
                ["ErrorCount"] = status.Errors.Count,
                ["Condition"] = def.Condition
            };

            // Stored after Response is set, so later readers of the context see the final counts
            // and branch.
            ctx.SetAgentOutput(this, result);
            return result;
        }

        private static async Task ExecuteBranchAsync(
            WorkflowDefinition wf,
            WorkflowContext ctx,
            List<ActionJson> actions,
            JArray results,
            CancellationToken ct)
        {
            // Disabled entries are skipped; the rest run in list order, one at a time.
            foreach (var actionJson in actions.Where(a => a.IsEnabled))
            {
                // Checked before each child, so cancellation surfaces as an exception caught in
                // ExecuteAsync.
                ct.ThrowIfCancellationRequested();

                var action = ActionFactory.Create(actionJson, ctx);
                var childResult = await ActionExecutor.ExecuteNestedAsync(action, ctx, wf, ct);

                // Appended before the failure check, so a failed child's result is still
                // collected.
                results.Add(JObject.FromObject(childResult));

                // The first failing child stops the branch, and later actions do not run. The
                // message joins its errors with "; ", or uses "failed" when it has none.
                if (childResult.Status.State == "Failed")
                {
                    throw new InvalidOperationException(
                        $"{action.Name ?? action.AgentType}: " +
                        (childResult.Status.Errors.Count > 0
                            ? string.Join("; ", childResult.Status.Errors)
                            : "failed"));
                }

                // A stop request ends the branch quietly after the current child, leaving the If
                // as Completed.
                if (ctx.StopRequested)
                    break;
            }
        }

        private static async Task<bool> EvaluateConditionAsync(string condition, HeroVariableResolverV2 resolver)
        {
            if (string.IsNullOrWhiteSpace(condition))
                return false;

            // "||" is split before "&&", so "a==1 && b==2 || c==3" becomes "a==1 && b==2" OR
            // "c==3"; "&&" therefore binds tighter.
            if (condition.Contains("||"))
            {
                foreach (var part in condition.Split("||", StringSplitOptions.RemoveEmptyEntries))
                {
                    if (await EvaluateConditionAsync(part.Trim(), resolver))
                        return true;
                }
                return false;
            }

            if (condition.Contains("&&"))
            {
                foreach (var part in condition.Split("&&", StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!await EvaluateConditionAsync(part.Trim(), resolver))
                        return false;
                }
                return true;
            }

            // For "Count >= 3", leftExpr is "Count", op is ">=" and rightExpr is "3"; only the
            // left side goes through the resolver.
            var (leftExpr, op, rightExpr) = ParseComparison(condition);

            var left = await resolver.ResolveValueAsync(leftExpr);
            var right = ParseLiteral(rightExpr);

            return CompareTokens(left, right, op);
        }

        private static (string Left, string Op, string RightRaw) ParseComparison(string expr)
        {
            // Two-character operators come first so ">=" is not matched as ">" with a right side
            // of "=3".
            string[] ops = { ">=", "<=", "==", "!=", ">", "<" };

            foreach (var op in ops)
            {
                var idx = expr.IndexOf(op, StringComparison.Ordinal);
                if (idx >= 0)
                {
                    return (
                        expr[..idx].Trim(),
                        op,
                        expr[(idx + op.Length)..].Trim()
                    );
                }
            }

            throw new InvalidOperationException("Invalid condition expression: " + expr);
        }

        private static object? ParseLiteral(string s)
        {
            s = s.Trim();

            // Booleans are tried first, so "true" becomes a bool rather than a string.
            if (bool.TryParse(s, out var b)) return b;

            // Commas become dots, so "1,5" parses as 1.5. A quoted number such as "\"5\"" fails
            // here and stays a string.
            if (double.TryParse(s.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out var d))
                return d;

            if ((s.StartsWith("\"") && s.EndsWith("\"")) ||
                (s.StartsWith("'") && s.EndsWith("'")))
            {
                // Strips only the outer quote pair; inner text is kept as is.
                return s[1..^1];
            }

            // A null literal matches none of the typed cases in CompareTokens, so the comparison
            // evaluates false.
            if (s.Equals("null", StringComparison.OrdinalIgnoreCase))
                return null;

            return s;
        }

        private static bool CompareTokens(JToken? left, object? right, string op)
        {
            // An unresolved left side makes every operator false, including "!=".
            if (left is null)
                return false;

            // The numeric path also accepts numeric strings on the left: a resolved "5" with "> 3"
            // gives true.
            if (TryToDouble(left, out var l) &&
                right is double r)
            {
                return op switch
                {
                    ">" => l > r,
                    "<" => l < r,
                    ">=" => l >= r,
                    "<=" => l <= r,
                    "==" => l == r,
                    "!=" => l != r,
                    _ => false
                };
            }

            if (left.Type == JTokenType.Boolean && right is bool rb)
            {
                var lb = left.Value<bool>();
                // Any operator other than "==" acts as "!=" here, so "true > false" evaluates
                // true.
                return op == "==" ? lb == rb : lb != rb;
            }

            if (left.Type == JTokenType.String && right is string rs)
            {
                var ls = left.Value<string>();
                // Ordinal and case-sensitive; as with booleans, every operator other than "=="
                // means not equal.
                return op == "=="
                    ? string.Equals(ls, rs, StringComparison.Ordinal)
                    : !string.Equals(ls, rs, StringComparison.Ordinal);
            }

            // Mismatched kinds, such as a number against a quoted string, compare false.
            return false;
        }

        private static bool TryToDouble(JToken token, out double value)
        {
            value = 0;
            if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
            {
                value = token.Value<double>();
                return true;
            }
            // String tokens get the same comma-to-dot treatment as literals, so "2,5" compares as
            // 2.5.
            if (token.Type == JTokenType.String)
            {
                return double.TryParse(
                    token.Value<string>()?.Replace(",", "."),
                    NumberStyles.Any,
                    CultureInfo.InvariantCulture,
                    out value);
            }
            return false;
        }
    }
}

using System.Linq;
using System.Text.RegularExpressions;
using CYBEVO.Services;

namespace CYBEVO.Plugins.Triggers;

/// <summary>The #CYBEVO script marker format in one place.
/// The start and end markers of an instruction block come from the
/// trigger, then from the settings (ScriptStart*/ScriptEnd*), and fall back
/// to the defaults below.</summary>
public static class ScriptBlocks
{
    public const string DefaultStart = "#CYBEVO";
    public const string DefaultEnd = "#CYBEVO";

    /// <summary>Default markers that enclose a multi-line text value.</summary>
    public const string DefaultTextStart = "***";

    public const string DefaultTextEnd = "***";

    /// <summary>A dotted path such as <c>Name.Part.Key</c>.</summary>
    internal const string PathPattern = @"[^\W\d][\w\-]*(?:\.[\w\-]+)*";

    /// <summary>The start and end markers of an instruction block: the
    /// trigger's own marker if set, otherwise the one from the settings,
    /// otherwise the default.</summary>
    public static (string Start, string End) Markers(string triggerStart, string triggerEnd) =>
        (
            FirstSet(triggerStart, AppSettings.Current.ScriptStartMarker, DefaultStart),
            FirstSet(triggerEnd, AppSettings.Current.ScriptEndMarker, DefaultEnd)
        );

    /// <summary>The markers enclosing a multi-line text value: the ones
    /// from the settings, otherwise the defaults.</summary>
    public static (string Start, string End) TextMarkers() =>
        (
            FirstSet(AppSettings.Current.ScriptTextStartMarker, DefaultTextStart),
            FirstSet(AppSettings.Current.ScriptTextEndMarker, DefaultTextEnd)
        );

    /// <summary>The configured block separator characters, whitespace
    /// removed.</summary>
    public static string Separators() =>
        new((AppSettings.Current.ScriptBlockSeparators ?? "").Where(c => !char.IsWhiteSpace(c)).ToArray());

    /// <summary>Compiled once per start and end marker.</summary>
    private static readonly System.Collections.Concurrent.ConcurrentDictionary<(string Start, string End), Regex> Patterns = new();

    /// <summary>
    /// One regex per distinct marker pair, built on first use and shared across threads. The body
    /// is either a lazy {…} block or a path followed by '=' and the shortest text up to the end
    /// marker, so a value cannot itself contain the end marker. Singleline lets a value span lines.
    /// </summary>
    public static Regex Pattern(string start, string end) => Patterns.GetOrAdd((start, end), key =>
        new(Regex.Escape(key.Start) + @"\s*(\{.*?\}|" + PathPattern + @"\s*=.*?)\s*" + Regex.Escape(key.End),
            RegexOptions.Compiled | RegexOptions.Singleline));

    /// <summary>
    /// Only text for messages; the ellipsis stands for the block body.
    /// </summary>
    public static string Describe(string start, string end) => start + "{…}" + end;

    /// <summary>The letters, digits, hyphens and underscores of a workflow
    /// name.</summary>
    public static string WorkflowKey(string name) =>
        new((name ?? "").Where(c => char.IsLetterOrDigit(c) || c is '-' or '_').ToArray());

    /// <summary>Whether a segment names the workflow, ignoring case.</summary>
    public static bool IsWorkflow(string segment, string workflow)
    {
        string key = WorkflowKey(workflow);
        // An empty key never matches, so a workflow name without letters or digits scopes nothing.
        // "My Flow!" and "myflow" compare equal.
        return key.Length > 0 && WorkflowKey(segment).Equals(key, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The part before the first dot when that dot comes before
    /// the first '=', otherwise none.</summary>
    public static string? FirstSegment(string body)
    {
        int dot = body.IndexOf('.');
        int equals = body.IndexOf('=');
        // A dot at index 0 gives no segment. "Flow.A=1" gives "Flow", while "A=x.y" gives none
        // because the dot lies in the value.
        return dot > 0 && (equals < 0 || dot < equals) ? body[..dot].Trim() : null;
    }

    /// <summary>
    /// On success rest is the body after the workflow segment, e.g. "Flow.A=1" with workflow "flow"
    /// gives "A=1"; otherwise rest is the whole body.
    /// </summary>
    public static bool TryScope(string body, string workflow, out string rest)
    {
        rest = body;
        string? first = FirstSegment(body);
        if (first is null || !IsWorkflow(first, workflow))
        {
            return false;
        }

        rest = body[(body.IndexOf('.') + 1)..];
        return true;
    }

    /// <summary>
    /// Throws if every value is blank; the last argument is always a non-blank constant here, so it
    /// never does.
    /// </summary>
    private static string FirstSet(params string?[] values) =>
        values.First(v => !string.IsNullOrWhiteSpace(v))!.Trim();
}

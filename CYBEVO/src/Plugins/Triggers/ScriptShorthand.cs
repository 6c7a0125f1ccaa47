using Newtonsoft.Json.Linq;
using CYBEVO.Plugins.Actions;
using System.Text.RegularExpressions;

namespace CYBEVO.Plugins.Triggers;

/// <summary>Reads script instructions written as <c>path = value</c> into
/// one JSON object. <c>InitialData.…</c> goes into InitialData,
/// <c>newAction.&lt;name&gt;.Type = &lt;type&gt;</c> declares an action and
/// later <c>&lt;name&gt;.&lt;parameter&gt; = …</c> instructions go into its
/// Parameters; everything else is written at its path. Numbered segments
/// and repeating XRechnung groups and terms become arrays.</summary>
public static class ScriptShorthand
{
    /// <summary>The highest row number accepted; without a ceiling one stray
    /// row index would grow the result without bounds.</summary>
    private const int MaxRow = 100_000;

    /// <summary>A dotted path, '=' and the value.</summary>
    private static readonly Regex InstructionPattern = new(
        @"^\s*([^\W\d][\w\-]*(?:\.[\w\-]+)*)\s*=(.*)$",
        RegexOptions.Compiled | RegexOptions.Singleline);

    /// <summary>Rejects a result in which a row below a given one was never
    /// written.</summary>
    private static void CheckNoGaps(JObject result)
    {
        // Gaps are only known once all blocks are read, since a later block may still fill a
        // skipped row.
        var gap = result.DescendantsAndSelf()
            .FirstOrDefault(IsGap)
            ?.Annotation<Gap>();
        if (gap is not null)
        {
            throw new FormatException($"row {gap.Row} of '{gap.List}'" +
                " is missing; rows are numbered 1, 2, 3 … without gaps");
        }
    }

    /// <summary>Marks a row that a higher row index skipped
    /// (<see cref="Put"/>).</summary>
    private sealed record Gap(string List, int Row);

    private static bool IsGap(JToken token) => token.Annotation<Gap>() is not null;

    /// <summary>
    /// Blocks are applied in order, so a later value overwrites or extends an earlier one. Errors
    /// carry the block number and path. Empty input gives an empty object.
    /// </summary>
    public static JObject Parse(
        IEnumerable<(int Number, string Text)> blocks,
        Func<string, bool> isWorkflowAction,
        string textStart, string textEnd)
    {
        var result = new JObject();
        var declared = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var (number, raw) in blocks)
        {
            Match match = InstructionPattern.Match(raw);
            if (!match.Success)
            {
                throw new FormatException($"Block {number}: expected path=value, found '{raw.Trim()}'");
            }

            string path = match.Groups[1].Value;

            try
            {
                Apply(result, declared, isWorkflowAction, path.Split('.'), Value(match.Groups[2].Value, textStart, textEnd));
            }
            catch (FormatException ex)
            {
                throw new FormatException($"Block {number} ({path}): {ex.Message}");
            }
        }

        CheckNoGaps(result);
        return result;
    }

    /// <summary>What stands right of the <c>=</c>. Line breaks become '\n'.
    /// Enclosed in <paramref name="textStart"/> and
    /// <paramref name="textEnd"/> it is taken as text as it stands, one
    /// leading and one trailing line break dropped; otherwise trailing
    /// whitespace of each line goes and the value is read by
    /// <see cref="ReadValue"/>.</summary>
    private static JToken Value(string raw, string textStart, string textEnd)
    {
        string value = raw.Replace("\r\n", "\n").Replace('\r', '\n').Trim();
        // Only a value that begins with the text start marker is taken verbatim; anything else is
        // trimmed line by line and may be read as JSON.
        if (!value.StartsWith(textStart, StringComparison.Ordinal))
        {
            return ReadValue(string.Join('\n', value.Split('\n').Select(line => line.TrimEnd())));
        }

        // The length check keeps a value such as "***" from counting as both start and end when
        // the markers are equal.
        if (value.Length < textStart.Length + textEnd.Length || !value.EndsWith(textEnd, StringComparison.Ordinal))
        {
            throw new FormatException($"the text is not closed with {textEnd}, or something follows it");
        }

        string body = value[textStart.Length..^textEnd.Length];
        if (body.StartsWith('\n'))
        {
            body = body[1..];
        }
        if (body.EndsWith('\n'))
        {
            body = body[..^1];
        }
        return new JValue(body);
    }

    private static void Apply(
        JObject result, HashSet<string> declared, Func<string, bool> isWorkflowAction,
        string[] path, JToken value)
    {
        string first = path[0];

        // A bare InitialData is allowed only with an object value, which is merged into the
        // section.
        if (Is(first, "InitialData"))
        {
            if (path.Length < 2 && value is not JObject)
            {
                throw new FormatException("name the key, e.g. InitialData.Invoice=4711");
            }

            Set(Section(result, "InitialData"), path[1..], value);
            return;
        }

        if (Is(first, "newAction"))
        {
            string name = path.Length > 1 ? path[1] : throw new FormatException(
                "name the action, e.g. newAction.Notify.Type=SMTP");
            JObject action = Action(result, name);
            declared.Add(name);

            // "newAction.X=SMTP" and "newAction.X.Type=SMTP" both set the type; the name is
            // declared even when the value throws.
            if (path.Length == 2 || (path.Length == 3 && Is(path[2], "Type")))
            {
                SetType(action, value);
                return;
            }

            ApplyToAction(action, path[2..], value);
            return;
        }

        // Declared names and workflow actions match first; otherwise a second segment of
        // Parameters or Type is enough to treat the first segment as an action.
        if (declared.Contains(first) || isWorkflowAction(first) || path.Length >= 2 && (IsParameters(path[1]) || Is(path[1], "Type")))
        {
            if (path.Length < 2)
            {
                throw new FormatException("name the parameter, e.g. " + first + ".To=…");
            }

            ApplyToAction(Action(result, first), path[1..], value);
            return;
        }

        Set(result, path, value);
    }

    private static void ApplyToAction(JObject action, string[] rest, JToken value)
    {
        if (rest.Length == 1 && Is(rest[0], "Type"))
        {
            SetType(action, value);
            return;
        }

        if (IsParameters(rest[0]))
        {
            rest = rest[1..];
        }

        if (rest.Length == 0 && value is not JObject)
        {
            throw new FormatException("name the parameter, e.g. Parameters.To=…");
        }

        Set(Section(action, "Parameters"), rest, value);
    }

    private static void SetType(JObject action, JToken value)
    {
        // Only a non-blank string is accepted; a number or JSON object is rejected.
        string? type = value.Type == JTokenType.String ? value.Value<string>()?.Trim() : null;
        if (string.IsNullOrEmpty(type))
        {
            throw new FormatException("the Type needs a value, e.g. SMTP");
        }

        action["Type"] = type;
    }

    private static JObject Action(JObject result, string name)
    {
        JObject actions = Section(result, "Actions");
        // Names match ignoring case, so "notify" and "Notify" address one action, keeping the
        // first spelling.
        if (actions.Property(name, StringComparison.OrdinalIgnoreCase)?.Value is JObject existing)
        {
            return existing;
        }

        var action = new JObject { ["Parameters"] = new JObject() };
        actions[name] = action;
        return action;
    }

    /// <summary>Writes <paramref name="value"/> at <paramref name="path"/>.
    /// A numbered segment is a row of an array, rows counted from 1; a
    /// repeating group continues in its current row or starts a new one.
    /// An object value is merged into an object already there, a second
    /// value for a repeating term turns the first into a list. Object keys
    /// are compared ignoring case.</summary>
    private static void Set(JObject target, string[] path, JToken value)
    {
        if (path.Length == 0)
        {
            // An empty path is only reached with an object value, which the callers have checked
            // beforehand.
            ActionParameterOverrides.Merge(target, (JObject)value);
            return;
        }

        JContainer container = target;
        for (int i = 0; i < path.Length - 1; i++)
        {
            bool row = IsRow(path[i + 1]);
            bool group = !row && IsRepeatingGroup(path, i);
            bool numbered = row || group;
            JToken? existing = Get(container, path, i);

            // A gap placeholder is replaced just as a missing slot is, which also clears its gap
            // mark.
            if (existing is null || IsGap(existing))
            {
                JContainer add = numbered ? new JArray() : new JObject();
                Put(container, path, i, add);
                container = add;
            }
            else if (numbered ? existing is JArray : existing is JObject)
            {
                container = (JContainer)existing;
            }
            else if (group && existing is JObject single)
            {
                // The one given row becomes the first row of a list.
                var list = new JArray();
                Put(container, path, i, list);
                list.Add(single);
                container = list;
            }
            else
            {
                string done = string.Join('.', path[..(i + 1)]);
                throw new FormatException(existing is JArray
                    ? $"'{done}' is a list, name the row, e.g. {done}.1.{path[i + 1]}"
                    : existing is JObject
                        ? $"'{done}' already holds keys, it cannot also hold rows"
                        : $"'{done}' was already given a value, it cannot also hold keys");
            }

            // For "BG1.BT2=a" and then "BG1.BT3=b", both values land in one row; a second
            // "BG1.BT2" starts row 2.
            if (group)
            {
                // Continue in the current row, or in a new one once it is taken.
                container = CurrentRow((JArray)container, path, i + 1);
            }
        }

        int last = path.Length - 1;
        JToken? current = Get(container, path, last);

        if (current is JObject filled && value is JObject merge)
        {
            ActionParameterOverrides.Merge(filled, merge);
        }
        else if (current is JArray several && container is JObject && IsRepeatingTerm(path, last))
        {
            several.Add(value);
        }
        else if (current is not null && container is JObject && IsRepeatingTerm(path, last))
        {
            // A second value for a repeating term turns the first into a list.
            Put(container, path, last, new JArray(current, value));
        }
        else
        {
            Put(container, path, last, value);
        }
    }

    /// <summary>The last row of <paramref name="list"/> if the rest of
    /// <paramref name="path"/> is still free in it, otherwise a newly
    /// appended row.</summary>
    private static JObject CurrentRow(JArray list, string[] path, int from)
    {
        if (list.Last is JObject last && !Occupied(last, path, from))
        {
            return last;
        }

        var row = new JObject();
        list.Add(row);
        return row;
    }

    /// <summary>Whether <paramref name="row"/> already holds a value at the
    /// rest of <paramref name="path"/>, following plain objects only; a
    /// repeating term never counts as taken.</summary>
    private static bool Occupied(JObject row, string[] path, int from)
    {
        for (int i = from; i < path.Length; i++)
        {
            JToken? current = row.Property(path[i], StringComparison.OrdinalIgnoreCase)?.Value;

            if (i == path.Length - 1)
            {
                // A repeating term collects several values, so it never forces a new row.
                return current is not null && !IsRepeatingTerm(path, i);
            }

            if (IsRow(path[i + 1]) || IsRepeatingGroup(path, i) || current is not JObject next)
            {
                return false;
            }

            row = next;
        }

        return false;
    }

    /// <summary>The dotted path the XRechnung catalog uses: the name at
    /// <paramref name="i"/>, preceded by the group names directly left of
    /// it, row numbers skipped.</summary>
    private static string ModelPath(string[] path, int i)
    {
        var parts = new List<string> { path[i] };
        // For "BG25.3.BG29.BT146" at the last index this yields "BG25.BG29.BT146". The walk stops
        // at the first segment that is neither a row number nor a group.
        for (int left = i - 1; left >= 0 && (IsRow(path[left]) || IsGroupName(path[left])); left--)
        {
            if (!IsRow(path[left]))
            {
                parts.Insert(0, path[left]);
            }
        }

        return string.Join('.', parts);
    }

    private static bool IsGroupName(string segment) =>
        segment.Length > 2 &&
        segment.StartsWith("BG", StringComparison.OrdinalIgnoreCase) &&
        segment[2..].All(char.IsAsciiDigit);

    private static bool IsRepeatingGroup(string[] path, int i) =>
        IsGroupName(path[i]) && XRechnungCatalog.IsRepeating(ModelPath(path, i));

    private static bool IsRepeatingTerm(string[] path, int i) =>
        path[i].StartsWith("BT", StringComparison.OrdinalIgnoreCase) &&
        XRechnungCatalog.IsRepeating(ModelPath(path, i));

    /// <summary>
    /// Rows are 1-based; a row beyond the list is read as absent. Row throws for non-numeric or
    /// out-of-range segments.
    /// </summary>
    private static JToken? Get(JContainer container, string[] path, int i) =>
        container is JArray list
            ? Row(path, i) <= list.Count ? list[Row(path, i) - 1] : null
            : ((JObject)container).Property(path[i], StringComparison.OrdinalIgnoreCase)?.Value;

    private static void Put(JContainer container, string[] path, int i, JToken value)
    {
        if (container is JArray list)
        {
            int row = Row(path, i);
            // Writing row 3 of an empty list first adds gap markers for rows 1 and 2.
            while (list.Count < row)
            {
                // Skipped rows are marked as gaps, so that they are reported
                // unless written later.
                var gap = JValue.CreateNull();
                gap.AddAnnotation(new Gap(string.Join('.', path[..i]), list.Count + 1));
                list.Add(gap);
            }

            list[row - 1] = value;
            return;
        }

        var owner = (JObject)container;
        var property = owner.Property(path[i], StringComparison.OrdinalIgnoreCase);
        if (property is not null)
        {
            property.Value = value;
        }
        else
        {
            owner[path[i]] = value;
        }
    }

    private static int Row(string[] path, int i)
    {
        string done = string.Join('.', path[..i]);
        // Accepts 1 through MaxRow. "0" and numbers too large for int are rejected.
        return !int.TryParse(path[i], out int row) || row is < 1 or > MaxRow
            ? throw new FormatException($"'{done}.{path[i]}': rows are numbered from 1 to {MaxRow}")
            : row;
    }

    private static bool IsRow(string segment) => segment.Length > 0 && segment.All(char.IsAsciiDigit);

    private static JObject Section(JObject parent, string key)
    {
        var property = parent.Property(key, StringComparison.OrdinalIgnoreCase);
        if (property?.Value is JObject existing)
        {
            return existing;
        }

        var created = new JObject();
        if (property is not null)
        {
            property.Value = created;
        }
        else
        {
            parent[key] = created;
        }

        return created;
    }

    /// <summary>Objects, arrays and quoted strings are read as JSON;
    /// everything else, and what fails to parse, stays a string.</summary>
    private static JToken ReadValue(string raw)
    {
        string trimmed = raw.Trim();
        // A lone quote or brace stays text. Invalid JSON such as "{a" also falls back to a string.
        if (trimmed.Length >= 2 && (trimmed[0] is '{' or '[' or '"'))
        {
            try
            {
                return JToken.Parse(trimmed);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                // plain string
            }
        }

        return new JValue(trimmed);
    }

    private static bool Is(string segment, string word) => segment.Equals(word, StringComparison.OrdinalIgnoreCase);

    private static bool IsParameters(string segment) => Is(segment, "Parameters") || Is(segment, "Parameter");
}

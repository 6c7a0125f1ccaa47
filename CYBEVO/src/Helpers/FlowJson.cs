using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Helpers;

/// <summary>
/// Reads and writes .flow workflow files, and collects the comments written above their actions.
/// </summary>
public static class FlowJson
{
    /// <summary>
    /// Reads a .flow file; comments in it are skipped.
    /// </summary>
    /// <param name="text">The full text of a .flow file.</param>
    /// <returns>The parsed tree.</returns>
    /// <exception cref="JsonException">Thrown when the text is not valid JSON.</exception>
    public static JObject Parse(string text)
    {
        using JsonTextReader reader = Reader(text);
        // Comments must be ignored here, or they would become tokens that the loader rejects.
        return JObject.Load(reader, new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
    }

    /// <summary>
    /// Reads a .flow file, reporting rather than throwing.
    /// </summary>
    /// <param name="text">The full text of a .flow file.</param>
    /// <param name="workflow">The parsed tree, or null when the text could not be read.</param>
    /// <param name="error">The parser's message when the text could not be read.</param>
    /// <returns>Whether the text was read.</returns>
    public static bool TryParse(string? text, out JObject? workflow, out string error)
    {
        try
        {
            // A null text is passed on and fails inside the parser, so it comes back as false with
            // that message.
            workflow = Parse(text!);
            error = "";
            return true;
        }
        catch (Exception ex)
        {
            workflow = null;
            error = ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Renders a tree back to indented .flow text.
    /// </summary>
    /// <param name="workflow">The tree to write.</param>
    public static string Format(JObject workflow) => workflow.ToString(Formatting.Indented);

    /// <summary>
    /// How many comments the text holds, and how many actions they were attached to.
    /// </summary>
    /// <param name="text">The full text of a .flow file.</param>
    /// <returns>The comments in the text, and the number of actions owning one; (0, 0) when the text cannot be read.</returns>
    public static (int Total, int Attached) Comments(string text)
    {
        try
        {
            (int total, List<(string Path, string Text)> owners) = ReadComments(text);
            // Total counts every comment, even empty ones; Attached counts distinct action paths,
            // so one action with three comments counts once.
            return (total, owners.Count);
        }
        catch
        {
            return (0, 0);
        }
    }

    /// <summary>
    /// Parses the text and carries the comments written above each action into that
    /// action as its <c>Description</c>, unless it already has one.
    /// </summary>
    /// <param name="text">The full text of a .flow file.</param>
    /// <returns>The parsed tree, carrying each attached comment as its Description.</returns>
    public static JObject WithCommentsAsDescriptions(string text)
    {
        (_, List<(string Path, string Text)> owners) = ReadComments(text);

        // The text is read twice. If ReadComments throws first, Parse is never reached.
        JObject workflow = Parse(text);

        foreach ((string path, string comment) in owners)
        {
            JObject? action = workflow.SelectToken(path) as JObject;
            // A Description already present always wins over the comments.
            if (action is null || action["Description"] is not null)
                continue;

            // Placed after Name, or after Type when there is no Name; first otherwise.
            JProperty? owner = action.Property("Name") ?? action.Property("Type");
            JProperty description = new("Description", comment);
            if (owner is not null) owner.AddAfterSelf(description);
            else action.AddFirst(description);
        }

        return workflow;
    }

    /// <summary>
    /// Dates stay as their original strings and numbers as decimals, so Format writes values
    /// without changing dates or float precision.
    /// </summary>
    private static JsonTextReader Reader(string text) => new(new StringReader(text))
    {
        DateParseHandling = DateParseHandling.None,
        FloatParseHandling = FloatParseHandling.Decimal,
    };

    /// <summary>
    /// Counts every comment in the document and collects, per action path, the comments written above it.
    /// </summary>
    private static (int, List<(string, string)>) ReadComments(string text)
    {
        int total = 0;
        List<(string Path, string Text)> owners = [];
        List<string> pending = [];
        bool afterObjectStart = false;
        using JsonTextReader reader = Reader(text);

        while (reader.Read())
        {
            // Comments are only counted and queued here; they do not clear the pending list.
            if (reader.TokenType == JsonToken.Comment)
            {
                total++;
                // A comment that is empty after cleaning still counts toward the total but
                // attaches to nothing.
                string line = Clean(reader.Value as string);
                if (line.Length > 0) pending.Add(line);
                continue;
            }

            string? owner = null;

            // An action opens here.
            if (reader.TokenType == JsonToken.StartObject && ActionPath.IsMatch(reader.Path))
                owner = reader.Path;

            // The first key of an object is "Type": the comments between the brace and it
            // belong to that object's action.
            else if (afterObjectStart && reader.TokenType == JsonToken.PropertyName && (string?)reader.Value == "Type")
            {
                // The path of the object holding "Type". For "Actions[0].Type" this is
                // "Actions[0]".
                string path = reader.Path.EndsWith(".Type", StringComparison.Ordinal)
                    ? reader.Path[..^".Type".Length]
                    : "";

                if (ActionPath.IsMatch(path))
                    owner = path;
            }

            if (owner is not null && pending.Count > 0)
            {
                int index = owners.FindIndex(e => e.Path == owner);
                string joined = string.Join(" ", pending);

                // Comments for the same action, above and inside its brace, are joined with spaces
                // into one entry.
                if (index >= 0) owners[index] = (owner, owners[index].Text + " " + joined);
                else owners.Add((owner, joined));
            }

            // Pending comments survive only an object opening that had no owner.
            if (reader.TokenType != JsonToken.StartObject || owner is not null || pending.Count == 0)
                pending.Clear();

            // True only for the token right after an opening brace, so "Type" counts only as an
            // object's first key.
            afterObjectStart = reader.TokenType == JsonToken.StartObject;
        }

        return (total, owners);
    }

    /// <summary>
    /// Joins a comment's lines into one, dropping leading asterisks and collapsing whitespace.
    /// </summary>
    private static string Clean(string? comment)
    {
        // Null, empty or whitespace-only comments clean to "", which the caller then drops.
        if (string.IsNullOrWhiteSpace(comment))
            return "";

        IEnumerable<string> lines = comment.Split('\n')
            .Select(l => l.Trim().TrimStart('*').Trim())
            .Where(l => l.Length > 0);

        // Tabs and repeated spaces inside a line also collapse, so "a\t\tb" becomes "a b".
        return Regex.Replace(string.Join(" ", lines), @"\s+", " ").Trim();
    }

    /// <summary>
    /// Top-level Actions or OnError items, nested any depth under Parameters.Do, Else, Actions or
    /// Branches[n].Actions. For example "Actions[2].Parameters.Else[0]" matches; a bare
    /// "Parameters" object does not.
    /// </summary>
    private static readonly Regex ActionPath = new(
        @"^(Actions|OnError)\[\d+\](\.Parameters\.(Do|Else|Actions|Branches\[\d+\]\.Actions)\[\d+\])*$",
        RegexOptions.CultureInvariant);
}

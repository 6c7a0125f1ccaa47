using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Helpers
{
    /// <summary>
    /// One node of the script-template field tree (ScriptTemplate.Fields): a branch with children,
    /// or a leaf that carries the value Build writes.
    /// </summary>
    public class ScriptField
    {
        public string Label { get; set; } = "";
        public string? Detail { get; set; }
        public string[] Path { get; set; } = System.Array.Empty<string>();
        public JToken? Value { get; set; }
        public List<ScriptField> Children { get; } = new();

        /// <summary>The key Build matches against the selected set.</summary>
        public string Key => ScriptTemplate.KeyOf(Path);

        /// <summary>The leaves of this subtree; itself when it has no children.</summary>
        public IEnumerable<ScriptField> Values() =>
            Children.Count == 0 ? new[] { this } : Children.SelectMany(c => c.Values());
    }
}

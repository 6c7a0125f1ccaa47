using System;
using System.Collections.Generic;
using System.Linq;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// The action tree of a workflow: top-level actions and every enabled nested action, found by their custom <see cref="IAction.Name"/>.
    /// Rebuilt on every call.
    /// </summary>
    public static class WorkflowActions
    {
        /// <summary>The action with this name, searching nested action sets; false when no action carries that name.</summary>
        public static bool TryFind(WorkflowDefinition wf, string name, out IAction? action)
        {
            // The whole tree is built anew on every lookup; when two actions share a name, the
            // first in document order wins.
            action = All(wf).FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
            return action != null;
        }

        /// <summary>The flat action tree: top-level actions, every nested action, in document order.</summary>
        public static IEnumerable<IAction> All(WorkflowDefinition wf) => wf.Actions.SelectMany(Flatten);

        /// <summary>
        /// Iterator, so the nested action set is only touched while the tree is enumerated.
        /// </summary>
        static IEnumerable<IAction> Flatten(IAction action)
        {
            yield return action;
            if (action is not INestedActions set) yield break;
            // Disabled nested actions are dropped along with their whole subtree.
            foreach (var child in set.NestedActions.Where(j => j.IsEnabled) // Enabled==false never runs, so a parameter it would receive has nowhere to land.
                                                   .Select(TryCreate).OfType<IAction>()
                                                   .SelectMany(Flatten)) yield return child;
        }

        /// <summary>The nested action, or <c>null</c> when its definition cannot be created.</summary>
        static IAction? TryCreate(ActionJson json)
        {
            try
            {
                // A type that cannot be created, or one that is not an IAction, gives null, and
                // OfType drops it; the caller is never told.
                return AgentFactory.TryCreate(json.Type, json.Name, json.Version, json.Parameters, out var agent) ? agent as IAction : null;
            }
            catch
            {
                return null;
            }
        }
    }
}

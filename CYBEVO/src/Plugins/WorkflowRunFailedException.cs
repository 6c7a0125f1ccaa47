/*
 * The message joins the result's status errors with "; ", or reads "Action '<name>' failed" when
 * there are none. Both that text and ActionName use the action's Name, or its AgentType when Name
 * is null.
 */
using System;
using System.Linq;
using CYBEVO.Plugins.Actions;

namespace CYBEVO.Plugins
{
    /// <summary>
    /// Carries the non-success AgentResult of a failed action.
    /// </summary>
    public sealed class WorkflowRunFailedException : Exception
    {
        public string ActionName { get; }
        public AgentResult Result { get; }

        public WorkflowRunFailedException(IAction action, AgentResult result)
            : base(result.Status.Errors.Count > 0
                ? string.Join("; ", result.Status.Errors)
                : $"Action '{action.Name ?? action.AgentType}' failed")
        {
            ActionName = action.Name ?? action.AgentType;
            Result = result;
        }
    }
}

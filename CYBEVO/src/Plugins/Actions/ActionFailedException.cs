using System;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>Thrown by the executor when an action resolves to state Failed, so that the result can be attached to the workflow exception.</summary>
    public sealed class ActionFailedException : Exception
    {
        public AgentResult Result { get; }

        public ActionFailedException(AgentResult result)
            : base(result.Status.Errors.Count > 0 ? string.Join("; ", result.Status.Errors) : "Action failed")
        {
            Result = result;
        }
    }
}

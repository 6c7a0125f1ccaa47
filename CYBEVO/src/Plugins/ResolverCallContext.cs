/*
 * Immutable value pairing an agent type with optional action and workflow names, compared by
 * value.
 */
namespace CYBEVO.Plugins
{
    public sealed record ResolverCallContext(string AgentType, string? ActionName = null, string? WorkflowName = null);
}

/*
 * Registers trigger types in the shared agent factory and builds triggers from their JSON
 * description, so triggers and agents use one type registry.
 */
namespace CYBEVO.Plugins.Triggers;

/// <summary>
/// Factory für die Erstellung von Triggern
/// </summary>
public static class TriggerFactory
{
    public static void Register<TTrigger>(string type)
        where TTrigger : ITrigger
        => AgentFactory.Register<TTrigger>(type);

    public static ITrigger Create(TriggerJson json)
    {
        // When the agent factory cannot create the type, this throws an error that names the
        // missing registration.
        if (!AgentFactory.TryCreate(json.Type, json.Name, json.Version, json.Parameters, out var obj))
            throw new InvalidOperationException(
                $"Unknown Trigger type '{json.Type}'. " +
                $"You must register it with TriggerFactory.Register<{json.Type}>(\"{json.Type}\")");

        return (ITrigger)obj;
    }
}

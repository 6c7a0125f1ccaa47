
namespace CYBEVO.Plugins.Triggers;

/// <summary>
/// Basisklasse für Trigger.
/// TDef ist die Definition der Parameter (z. B. Verbindungsdaten, Zeitplan, Ordner).
/// </summary>
public abstract class BaseTrigger<TDef> : BaseAgent<TDef>, ITrigger
{
    /// <summary>
    /// Wird ausgelöst, wenn der Trigger feuert.
    /// </summary>
    public event Func<WorkflowContext, CancellationToken, Task>? Triggered;

    /// <summary>
    /// Startet den Trigger (Polling, Listener, ...).
    /// </summary>
    public abstract Task StartAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default);

    /// <summary>
    /// Stoppt den Trigger.
    /// </summary>
    public abstract Task StopAsync(WorkflowDefinition wf);

    /// <summary>
    /// Kann überschrieben werden, um Ressourcen freizugeben.
    /// </summary>
    public virtual void Dispose() { }

    /// <summary>
    /// Does nothing when nobody subscribed; the handler is awaited, so an exception from it reaches
    /// the caller.
    /// </summary>
    protected async Task FireAsync(WorkflowContext ctx, CancellationToken ct)
    {
        if (Triggered is not null)
            await Triggered(ctx, ct);
    }
}

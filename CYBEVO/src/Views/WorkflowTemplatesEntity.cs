/*
 * Holds one workflow template's text fields, each starting as an empty string, never null.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace CYBEVO.Views;

/// <summary>
/// The setters are plain auto-properties, so changing a value raises no property change
/// notification.
/// </summary>
public sealed class WorkflowTemplatesEntity : ObservableObject
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public string Category { get; set; } = "";
    public string Json { get; set; } = "";
}

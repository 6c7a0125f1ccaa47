#nullable enable

using System.Collections.Generic;

namespace CYBEVO.Plugins.Actions;

/// <summary>Параметры принтера.</summary>
internal sealed record PrinterCapabilities(
    string Name,
    bool CanDuplex,
    bool SupportsColor,
    IReadOnlyList<string> PaperSizes,
    IReadOnlyList<string> PaperSources,
    IReadOnlyList<string> Resolutions);

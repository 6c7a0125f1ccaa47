#nullable enable

namespace CYBEVO.Plugins.Actions;

/// <summary>Информация о принтере.</summary>
internal sealed record PrinterInfo(string Name, bool IsDefault, bool IsOffline);

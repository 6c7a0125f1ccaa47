using System.Text.Json.Serialization;

namespace CYBEVO.Services;

/// <summary>
/// System.Text.Json source generation for the types the program reads and writes with it.
/// No naming policy: Settings.json carries each property under its own name (DataPaths.MergeSettings
/// reads it by the names in AppSettings.SharedNames), and OAuthTokenPayload is named after the
/// snake_case fields of the token response.
/// </summary>
[JsonSerializable(typeof(AppSettings))]
[JsonSerializable(typeof(ConnectorEntity))]
[JsonSerializable(typeof(OAuthTokenPayload))]
internal partial class CybevoJsonContext : JsonSerializerContext
{
}

/*
 * Holds one connector's settings and credentials as an observable object; every property setter
 * goes through SetProperty, so bound views are notified of changes. API-key, Basic and OAuth2
 * fields live side by side, and AuthType decides which group GetStatus, DefaultReferenceField and
 * ConnectorAuthHandler read. HasValidToken is the shared expiry test behind both status reporting
 * and the handler's refresh decision, and Clone makes a deep copy by a round trip through the
 * source-generated JSON context. OAuthTokenPayload mirrors the snake_case fields of an OAuth token
 * endpoint response.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;

namespace CYBEVO.Services;

public sealed class ConnectorEntity : ObservableObject
{
    private int id;
    public int ID { get => id; set => SetProperty(ref id, value); }
    private string name = "";
    public string Name { get => name; set => SetProperty(ref name, value); }
    private string provider = "";
    public string Provider { get => provider; set => SetProperty(ref provider, value); }
    private string baseUrl = "";
    public string BaseUrl { get => baseUrl; set => SetProperty(ref baseUrl, value); }
    private AuthType authType;
    public AuthType AuthType { get => authType; set => SetProperty(ref authType, value); }
    private OAuth2Flow oAuthFlow;
    public OAuth2Flow OAuthFlow { get => oAuthFlow; set => SetProperty(ref oAuthFlow, value); }
    private bool useEncryption = true;
    public bool UseEncryption { get => useEncryption; set => SetProperty(ref useEncryption, value); }
    private bool shared;
    public bool Shared { get => shared; set => SetProperty(ref shared, value); }

    private string apiKey;
    public string ApiKey { get => apiKey; set => SetProperty(ref apiKey, value); }
    /// <summary>
    /// With this default, ConnectorAuthHandler.ApplyAuth puts the key in Authorization and may
    /// prefix it with TokenType.
    /// </summary>
    private string apiKeyHeader = "Authorization";
    public string ApiKeyHeader { get => apiKeyHeader; set => SetProperty(ref apiKeyHeader, value); }

    private string username;
    public string Username { get => username; set => SetProperty(ref username, value); }
    private string password;
    public string Password { get => password; set => SetProperty(ref password, value); }

    private string clientId;
    public string ClientId { get => clientId; set => SetProperty(ref clientId, value); }
    private string clientSecret;
    public string ClientSecret { get => clientSecret; set => SetProperty(ref clientSecret, value); }
    private string scopesCsv;
    public string ScopesCsv { get => scopesCsv; set => SetProperty(ref scopesCsv, value); }
    private string authEndpoint;
    public string AuthEndpoint { get => authEndpoint; set => SetProperty(ref authEndpoint, value); }
    private string tokenEndpoint;
    public string TokenEndpoint { get => tokenEndpoint; set => SetProperty(ref tokenEndpoint, value); }
    private string deviceAuthEndpoint;
    public string DeviceAuthEndpoint { get => deviceAuthEndpoint; set => SetProperty(ref deviceAuthEndpoint, value); }
    private string redirectUri;
    public string RedirectUri { get => redirectUri; set => SetProperty(ref redirectUri, value); }

    private string accessToken;
    public string AccessToken { get => accessToken; set => SetProperty(ref accessToken, value); }
    private string refreshToken;
    public string RefreshToken { get => refreshToken; set => SetProperty(ref refreshToken, value); }
    private string pkceVerifier;
    public string PkceVerifier { get => pkceVerifier; set => SetProperty(ref pkceVerifier, value); }
    /// <summary>
    /// This default also feeds API-key prefixing, so a new API-key connector sends "Bearer
    /// &lt;key&gt;" in Authorization unless TokenType is cleared or the key contains a space.
    /// </summary>
    private string tokenType = "Bearer";
    public string TokenType { get => tokenType; set => SetProperty(ref tokenType, value); }
    /// <summary>
    /// A null expiry makes HasValidToken false, so such a token counts as expired and is refreshed
    /// before use.
    /// </summary>
    private DateTime? tokenExpiry;
    public DateTime? TokenExpiry { get => tokenExpiry; set => SetProperty(ref tokenExpiry, value); }
    private string extraJson;
    public string ExtraJson { get => extraJson; set => SetProperty(ref extraJson, value); }

    /// <summary>
    /// Both timestamps start at construction time in UTC; deserialization replaces them through the
    /// setters when the JSON carries values.
    /// </summary>
    private DateTime created = DateTime.UtcNow;
    private DateTime updated = DateTime.UtcNow;
    public DateTime Created { get => created; set => SetProperty(ref created, value); }
    public DateTime Updated { get => updated; set => SetProperty(ref updated, value); }

    /// <summary>
    /// Space, comma and semicolon all separate scopes, and empty pieces are dropped: "read,
    /// write;admin" yields read, write, admin. Blank or null input gives an empty array.
    /// </summary>
    public string[] GetScopes() =>
        string.IsNullOrWhiteSpace(ScopesCsv)
            ? Array.Empty<string>()
            : ScopesCsv.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

    /// <summary>
    /// The copy is a new object with its own property-changed subscribers, and it carries only what
    /// the JSON context serializes; ignored members such as DefaultReferenceField are recomputed
    /// from the copied AuthType.
    /// </summary>
    public ConnectorEntity Clone() =>
        JsonSerializer.Deserialize(JsonSerializer.Serialize(this, CybevoJsonContext.Default.ConnectorEntity),
            CybevoJsonContext.Default.ConnectorEntity)!;

    /// <summary>
    /// Expiry must be strictly later than now plus margin, compared in UTC. Example: expiry 10:03
    /// UTC at 10:00 passes with a 30-second margin, fails with five minutes, and so GetStatus
    /// reports ExpiringSoon.
    /// </summary>
    public bool HasValidToken(TimeSpan margin) =>
        !string.IsNullOrEmpty(AccessToken) && TokenExpiry is { } exp && exp > DateTime.UtcNow.Add(margin);

    /// <summary>
    /// For OAuth2, a token expiring within five minutes reports ExpiringSoon, and one past its
    /// expiry or with no expiry reports Expired. A missing token reports Missing.
    /// </summary>
    public ConnectorStatus GetStatus() => AuthType switch
    {
        AuthType.None => ConnectorStatus.NotApplicable,
        AuthType.ApiKey => string.IsNullOrWhiteSpace(ApiKey) ? ConnectorStatus.Missing : ConnectorStatus.Ready,
        AuthType.Basic => string.IsNullOrWhiteSpace(Username) || string.IsNullOrEmpty(Password)
            ? ConnectorStatus.Missing : ConnectorStatus.Ready,
        AuthType.OAuth2 => string.IsNullOrEmpty(AccessToken) ? ConnectorStatus.Missing
            : HasValidToken(TimeSpan.FromMinutes(5)) ? ConnectorStatus.Ready
            : HasValidToken(TimeSpan.Zero) ? ConnectorStatus.ExpiringSoon
            : ConnectorStatus.Expired,
        _ => ConnectorStatus.NotApplicable,
    };

    /// <summary>
    /// Derived from AuthType, so it is excluded from both System.Text.Json and Newtonsoft
    /// serialization; types outside the three credential kinds fall back to BaseUrl.
    /// </summary>
    [JsonIgnore, Newtonsoft.Json.JsonIgnore] public string DefaultReferenceField => AuthType switch
    {
        AuthType.ApiKey => nameof(ApiKey),
        AuthType.Basic => nameof(Password),
        AuthType.OAuth2 => nameof(AccessToken),
        _ => nameof(BaseUrl),
    };
}

/// <summary>
/// Lowercase snake_case property names bind directly to the token endpoint's JSON fields without
/// naming attributes; expires_in is the token lifetime in seconds.
/// </summary>
public sealed class OAuthTokenPayload
{
    public string access_token { get; set; } = "";
    public string token_type { get; set; } = "Bearer";
    public string? refresh_token { get; set; }
    public int expires_in { get; set; }
    public string? error { get; set; }
    public string? error_description { get; set; }
}

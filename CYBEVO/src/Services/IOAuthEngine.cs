using System.Threading;
using System.Threading.Tasks;

namespace CYBEVO.Services
{
    /// <summary>
    /// Numeric values are set explicitly, so stored settings keep their meaning if members are
    /// reordered.
    /// </summary>
    public enum OAuth2Flow
    {
        /// <summary>
        /// Authorization Code Flow (Desktop / Browser)
        /// </summary>
        AuthorizationCode = 0,

        /// <summary>
        /// Device Code Flow (IoT / Headless)
        /// </summary>
        DeviceCode = 1,

        /// <summary>
        /// Client Credentials Flow (server)
        /// </summary>
        ClientCredentials = 2
    }

    public interface IOAuthEngine
    {
        /// <summary>
        /// The PKCE verifier is returned through out and must be passed unchanged to
        /// ExchangeCodeAsync.
        /// </summary>
        string BuildAuthUrl(ConnectorEntity c, string state, out string pkceVerifier);
        Task<OAuthResult> ExchangeCodeAsync(ConnectorEntity c, string code, string pkceVerifier, IConnectorRepository repo, CancellationToken ct);
        /// <summary>
        /// Receives the repository so the refreshed token can be stored.
        /// </summary>
        Task<OAuthResult> RefreshAsync(ConnectorEntity c, IConnectorRepository repo, CancellationToken ct);
    }
}

/*
 * Builds an HttpClient for one connector, passing the connector ID to ConnectorAuthHandler for
 * every request.
 */
namespace CYBEVO.Services;

public static class ConnectorHttp
{
    public static HttpClient CreateClient(ConnectorEntity c, IConnectorRepository repo, IOAuthEngine engine)
    {
        var http = new HttpClient(new ConnectorAuthHandler(c.ID, repo, engine, new HttpClientHandler()))
        {
            Timeout = TimeSpan.FromSeconds(30),
        };
        if (Uri.TryCreate(c.BaseUrl?.TrimEnd('/') + "/", UriKind.Absolute, out var baseUri))
            http.BaseAddress = baseUri;
        http.DefaultRequestHeaders.TryAddWithoutValidation("Accept", "application/json");
        http.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "CYBEVO");
        return http;
    }
}

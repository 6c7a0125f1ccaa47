/*
 * Sends a prompt to a chat-completion HTTP endpoint and returns the model's reply text.
 * ExecuteAsync checks the token and chooses a provider by name. Only the openai branch reaches
 * CallOpenAIAsync, which builds the request, posts it through one shared HttpClient and extracts
 * the reply.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CYBEVO.Plugins.Actions
{
    public static class AIService
    {
        /// <summary>
        /// Shared by every call. The bearer token is set on each request message rather than on the
        /// client's default headers, so concurrent calls with different tokens do not mix.
        /// </summary>
        private static readonly HttpClient _client = new();

        /// <summary>
        /// Provider names are matched case-insensitively, so "OpenAI" and "openai" both take the
        /// same branch. azureopenai and local throw NotImplementedException, and any other name
        /// throws NotSupportedException.
        /// </summary>
        public static async Task<string> ExecuteAsync(
            string provider,
            string model,
            string prompt,
            string? tokenOverride,
            int maxTokens,
            CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(tokenOverride))
                throw new InvalidOperationException("No AI token provided.");

            return provider.ToLowerInvariant() switch
            {
                "openai" => await CallOpenAIAsync(model, prompt, tokenOverride!, maxTokens, ct),
                "azureopenai" => throw new NotImplementedException("AzureOpenAI not yet implemented."),
                "local" => throw new NotImplementedException("Local model not yet implemented."),
                _ => throw new NotSupportedException($"Provider '{provider}' not supported.")
            };
        }

        private static async Task<string> CallOpenAIAsync(
            string model,
            string prompt,
            string token,
            int maxTokens,
            CancellationToken ct)
        {
            var payload = new
            {
                model,
                messages = new[]
                {
                    new { role = "system", content = "You are the CYBEVO automation assistant. Always respond only with valid JSON when asked. You only work with CYBEVO workflows and actions." },
                    new { role = "user", content = prompt }
                },
                max_tokens = maxTokens
            };

            using var content = new StringContent(
                Newtonsoft.Json.JsonConvert.SerializeObject(payload),
                Encoding.UTF8,
                "application/json");

            // Trailing slashes are trimmed from the configured base URL, so appending
            // "/chat/completions" leaves exactly one slash at the join.
            using var request = new HttpRequestMessage(HttpMethod.Post, CYBEVO.Services.AppSettings.Current.AIBaseUrl.TrimEnd('/') + "/chat/completions");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            request.Content = content;

            using var resp = await _client.SendAsync(request, ct);
            // The body is read before the status check so that a failed call's exception message
            // can include the server's error text.
            string body = await resp.Content.ReadAsStringAsync(ct);

            if (!resp.IsSuccessStatusCode)
                throw new InvalidOperationException($"OpenAI error {resp.StatusCode}: {body}");

            // Parsed as dynamic; the null-conditional chain reads choices[0].message.content, and
            // if that chain yields null the raw body is returned instead.
            var json = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(body);
            return (string)(json?.choices?[0]?.message?.content?.ToString() ?? body);
        }
    }
}

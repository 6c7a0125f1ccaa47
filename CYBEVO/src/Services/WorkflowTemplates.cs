using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Views;

namespace CYBEVO.Services;

/// <summary>
/// Workflow templates published online, not built into the installer.
///
/// They used to ship inside the installer. Then the installed copy could only ever show what its
/// own build knew, and adding a template meant rebuilding and reinstalling the whole app. The
/// index is one request at open time, and nothing is cached on disk.
/// </summary>
public static class WorkflowTemplates
{
    /// <summary>
    /// One shared client for the app's lifetime; the 15 s timeout surfaces below as a
    /// TaskCanceledException not tied to ct.
    /// </summary>
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(15) };
    private static readonly TimeSpan CacheFor = TimeSpan.FromMinutes(10);

    /// <summary>
    /// Queues callers rather than turning them away: answering a second caller while the first
    /// one is still paying the network round-trip would hand it the old list.
    /// </summary>
    private static readonly SemaphoreSlim Gate = new(1, 1);

    private static IReadOnlyList<WorkflowTemplatesEntity>? _cache;
    private static DateTime _cachedAt;

    public static async Task<IReadOnlyList<WorkflowTemplatesEntity>> GetAsync(
        bool refresh = false, CancellationToken ct = default)
    {
        await Gate.WaitAsync(ct);
        try
        {
            // refresh skips the cache but still waits on Gate, so a forced reload and a normal
            // read never fetch at the same time.
            if (!refresh && _cache is not null && DateTime.UtcNow - _cachedAt < CacheFor) return _cache;

            string body;
            try
            {
                using var response = await Http.GetAsync(AppSettings.Current.TemplatesUrl, ct);
                if (!response.IsSuccessStatusCode)
                    throw new InvalidOperationException(
                        $"The template server answered HTTP {(int)response.StatusCode}.");

                body = await response.Content.ReadAsStringAsync(ct);
            }
            catch (HttpRequestException ex)
            {
                throw new InvalidOperationException("The template server cannot be reached: " + ex.Message, ex);
            }
            catch (TaskCanceledException ex) when (!ct.IsCancellationRequested)
            {
                throw new InvalidOperationException("The template server did not answer in time.", ex);
            }

            List<WorkflowTemplatesEntity> templates = [];

            try
            {
                var root = JObject.Parse(body);
                var items = root["templates"] as JArray ?? [];

                foreach (var t in items)
                {
                    var json = t.Value<string>("json") ?? "";

                    // Entries without a json body are dropped, since there is nothing to create
                    // from them; a missing name falls back to the id.
                    if (json.Length == 0) continue;

                    templates.Add(new WorkflowTemplatesEntity
                    {
                        Id = t.Value<string>("id") ?? "",
                        Name = t.Value<string>("name") ?? t.Value<string>("id") ?? "",
                        Description = t.Value<string>("description") ?? "",
                        Category = t.Value<string>("category") ?? "",
                        Json = json
                    });
                }
            }
            catch (JsonException ex)
            {
                throw new InvalidOperationException("The template server sent an unreadable answer.", ex);
            }

            // Only a fully parsed list is cached; any failure above throws before this, leaving
            // the previous cache and its time untouched.
            _cache = templates;
            _cachedAt = DateTime.UtcNow;

            return templates;
        }
        finally
        {
            Gate.Release();
        }
    }
}

/*
 * Stores, for each workflow id, whether it is active, together with the ticks of the workflow's
 * modification time, in a single JSON dictionary file. Set re-reads the whole file, changes one
 * entry and rewrites it. It does this under one lock shared with Get, so calls within this process
 * do not lose each other's entries.
 */
namespace CYBEVO.Services;

/// <summary>Whether each workflow is active, kept in one file in the user's data folder.</summary>
public static class RunStateStore
{
    sealed class Entry { public bool Active { get; set; } public long Modified { get; set; } }

    static readonly string FilePath = Path.Combine(DataPaths.UserDb, "RunState.json");

    static readonly object _lock = new();

    /// <summary>The stored state, or null when none is stored or it was stored for another modification time</summary>
    public static bool? Get(int workflowId, DateTime modified)
    {
        lock (_lock)
            return Read().TryGetValue(workflowId, out var e) && e.Modified == modified.Ticks ? e.Active : null;
    }

    public static void Set(int workflowId, bool active, DateTime modified)
    {
        lock (_lock)
        {
            var all = Read();
            all[workflowId] = new() { Active = active, Modified = modified.Ticks };
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
                File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(all, Newtonsoft.Json.Formatting.Indented));
            }
            catch (Exception ex) { App.Logger?.Log(LogLevel.Warning, "RunState", $"Run state of workflow {workflowId} could not be saved", ex.Message); }
        }
    }

    static Dictionary<int, Entry> Read()
    {
        try
        {
            if (File.Exists(FilePath))
                return Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, Entry>>(File.ReadAllText(FilePath)) ?? new();
        }
        catch (Exception ex) { App.Logger?.Log(LogLevel.Warning, "RunState", "RunState.json could not be read", ex.Message); }
        return new();
    }
}

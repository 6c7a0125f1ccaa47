/*
 * Keeps the named run-parameter presets of each workflow as one indented JSON file per workflow
 * id. Reads prefer the user's own file and fall back to a shared one in the common data folder.
 * Saves and deletes touch only the user's copy, so deleting it makes the shared presets visible
 * again. Ids of zero or less are never read or written, and read or write errors are logged rather
 * than thrown.
 */
namespace CYBEVO.Services;

/// <summary>One prepared set of run parameters, named by the user</summary>
public sealed class RunParameterPreset
{
    public string Name { get; set; } = "";

    /// <summary>
    /// Json holds the parameter values as JSON text and defaults to an empty object.
    /// </summary>
    public string Json { get; set; } = "{}";
}

/// <summary>The prepared sets of run parameters of one workflow</summary>
public sealed class RunParameterFile
{
    /// <summary>
    /// Selected holds a preset Name or null; nothing in this file checks that it names an existing
    /// preset.
    /// </summary>
    public string? Selected { get; set; }

    public List<RunParameterPreset> Presets { get; set; } = [ ];
}

/// <summary>The prepared sets of run parameters of each workflow, one file per workflow</summary>
public static class RunParameterStore
{
    static readonly string Folder = Path.Combine(DataPaths.UserDb, "RunParameters");
    static readonly string SharedFolder = Path.Combine(DataPaths.Db, "RunParameters");

    static string PathFor(int workflowId) => Path.Combine(Folder, $"{workflowId}.json");

    /// <summary>The user's own file, or else the shared one</summary>
    static string ReadPathFor(int workflowId) =>
        File.Exists(PathFor(workflowId)) ? PathFor(workflowId) : Path.Combine(SharedFolder, $"{workflowId}.json");

    public static RunParameterFile Load(int workflowId)
    {
        try
        {
            var path = ReadPathFor(workflowId);
            // A file holding the JSON literal null deserializes to null, which becomes an empty
            // RunParameterFile, so Load never returns null.
            if (workflowId > 0 && File.Exists(path))
                return Newtonsoft.Json.JsonConvert.DeserializeObject<RunParameterFile>(File.ReadAllText(path)) ?? new();
        }
        catch (Exception ex) { App.Logger?.Log(LogLevel.Warning, "RunParameters", $"Presets of workflow {workflowId} could not be read", ex.Message); }
        return new();
    }

    public static void Save(int workflowId, RunParameterFile file)
    {
        if (workflowId <= 0)
            return;
        try
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(PathFor(workflowId), Newtonsoft.Json.JsonConvert.SerializeObject(file, Newtonsoft.Json.Formatting.Indented));
        }
        catch (Exception ex) { App.Logger?.Log(LogLevel.Error, "RunParameters", $"Presets of workflow {workflowId} could not be saved", ex.ToString()); }
    }

    public static void Delete(int workflowId)
    {
        try { if (File.Exists(PathFor(workflowId))) File.Delete(PathFor(workflowId)); }
        catch (Exception ex) { App.Logger?.Log(LogLevel.Warning, "RunParameters", $"Presets of workflow {workflowId} could not be deleted", ex.Message); }
    }
}

/*
 * Keeps the chosen script fields of each workflow as one indented JSON file per workflow id. Files
 * are read from the user's folder, or else from the shared one, and are written or deleted only in
 * the user's folder. Load returns null when no file exists, when the id is zero or less, when
 * reading fails, or when the file holds JSON null, so callers must tell this apart from an empty
 * field list.
 */
namespace CYBEVO.Services;

/// <summary>The script fields chosen for one workflow</summary>
public sealed class ScriptFieldFile
{
    /// <summary>
    /// Json is a flag kept alongside the field list; this store only saves and loads it.
    /// </summary>
    public bool Json { get; set; }

    public List<string> Fields { get; set; } = [ ];
}

/// <summary>The script fields of each workflow, one file per workflow</summary>
public static class ScriptFieldStore
{
    static readonly string Folder = Path.Combine(DataPaths.UserDb, "ScriptFields");
    static readonly string SharedFolder = Path.Combine(DataPaths.Db, "ScriptFields");

    static string PathFor(int workflowId) => Path.Combine(Folder, $"{workflowId}.json");

    /// <summary>The user's own file, or else the shared one</summary>
    static string ReadPathFor(int workflowId) =>
        File.Exists(PathFor(workflowId)) ? PathFor(workflowId) : Path.Combine(SharedFolder, $"{workflowId}.json");

    public static ScriptFieldFile? Load(int workflowId)
    {
        try
        {
            var path = ReadPathFor(workflowId);
            if (workflowId > 0 && File.Exists(path))
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ScriptFieldFile>(File.ReadAllText(path));
        }
        catch (Exception ex) { App.Logger?.Log(LogLevel.Warning, "ScriptFields", $"Script fields of workflow {workflowId} could not be read", ex.Message); }
        return null;
    }

    public static void Save(int workflowId, ScriptFieldFile file)
    {
        if (workflowId <= 0)
            return;
        try
        {
            // The user folder is created on the first save; the shared folder is never written
            // here.
            Directory.CreateDirectory(Folder);
            File.WriteAllText(PathFor(workflowId), Newtonsoft.Json.JsonConvert.SerializeObject(file, Newtonsoft.Json.Formatting.Indented));
        }
        catch (Exception ex) { App.Logger?.Log(LogLevel.Error, "ScriptFields", $"Script fields of workflow {workflowId} could not be saved", ex.ToString()); }
    }

    public static void Delete(int workflowId)
    {
        try { if (File.Exists(PathFor(workflowId))) File.Delete(PathFor(workflowId)); }
        catch (Exception ex) { App.Logger?.Log(LogLevel.Warning, "ScriptFields", $"Script fields of workflow {workflowId} could not be deleted", ex.Message); }
    }
}

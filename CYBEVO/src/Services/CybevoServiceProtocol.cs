/*
 * Holds the fixed names, registry location and folder paths of the CYBEVO service. Every path is
 * built from the one install folder under Program Files, so changing InstallFolder also moves the
 * exe, the log folder and the unassigned folder.
 */
namespace CYBEVO.Services;

public static class CybevoServiceProtocol
{
    public const string ServiceName = "CybevoService";
    public const string DisplayName = "CYBEVO Service";

    public const string Description =
        "Receives the prints of the CYBEVO PDF printers and saves them as PDF files, also while CYBEVO is closed.";

    public const string ExeName = "CYBEVO.Service.exe";
    /// <summary>
    /// ConfigKey and HashValue name the registry key and value that CybevoServiceStatus reads to
    /// learn which service build is installed.
    /// </summary>
    public const string ConfigKey = @"SOFTWARE\CYBEVO\Service";
    public const string HashValue = "Hash";

    public static string InstallFolder() => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "CYBEVO", "Service");

    public static string ExePath() => Path.Combine(InstallFolder(), ExeName);
    public static string LogFolder() => Path.Combine(InstallFolder(), "Logs");
    public static string UnassignedFolder() => Path.Combine(InstallFolder(), "Unassigned");
}

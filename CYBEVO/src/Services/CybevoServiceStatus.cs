/*
 * Reports whether the CYBEVO service is installed, whether it is running, and whether it was built
 * from the same binary this app carries. Check first asks the Service Control Manager for the
 * service's state through QueryRunning. It then compares the SHA-256 hash stored in the registry
 * with the hash of the service exe embedded as a resource, which is computed once and cached. A
 * missing service takes precedence over an outdated one, and an outdated one over a stopped one.
 */
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace CYBEVO.Services;

internal static class CybevoServiceStatus
{
    public enum State { Ok, Missing, Outdated, Stopped }

    const string Resource = "CybevoService/CYBEVO.Service.exe";

    static string? _embeddedHash;

    public static State Check()
    {
        var running = QueryRunning();
        if (running == null)
            return State.Missing;
        if (!IsCurrent())
            return State.Outdated;
        // Here running is either true or false; a current service that is neither running nor
        // start-pending counts as Stopped.
        return running == true ? State.Ok : State.Stopped;
    }

    public static bool IsRunning() => QueryRunning() == true;

    /// <summary>Whether the service is installed and runs the same build as this app, by comparing hashes.</summary>
    public static bool IsCurrent()
    {
        try
        {
            using var key = Registry.LocalMachine.OpenSubKey(CybevoServiceProtocol.ConfigKey);
            // A missing key, a missing value or a non-string value all give false; the comparison
            // ignores case, so a stored hex string in upper or lower case both match.
            return key?.GetValue(CybevoServiceProtocol.HashValue) is string hash
                && hash.Equals(EmbeddedHash(), StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or InvalidOperationException)
        {
            // Registry access errors count as not current, and so does the
            // InvalidOperationException that EmbeddedHash throws when the resource is absent.
            return false;
        }
    }

    static string EmbeddedHash()
    {
        // The hash is computed on first use only; the embedded resource cannot change while the
        // process runs, so later calls reuse the stored hex string.
        if (_embeddedHash == null)
        {
            using var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(Resource)
                ?? throw new InvalidOperationException("This CYBEVO build has no CYBEVO service.");
            _embeddedHash = Convert.ToHexString(SHA256.HashData(stream));
        }
        return _embeddedHash;
    }

    /// <summary>Whether the service is installed and running or starting. Null: not installed (or no access).</summary>
    static bool? QueryRunning()
    {
        // Connect access is enough to then open a service by name; if the manager cannot be
        // opened, this is reported as not installed.
        var scm = OpenSCManager(null, null, SC_MANAGER_CONNECT);
        if (scm == IntPtr.Zero)
            return null;
        try
        {
            var service = OpenService(scm, CybevoServiceProtocol.ServiceName, SERVICE_QUERY_STATUS);
            if (service == IntPtr.Zero)
                return null;
            try
            {
                // A failed QueryServiceStatus gives false, so Check reports Stopped; only failing
                // to open the manager or the service gives null, meaning Missing.
                return QueryServiceStatus(service, out var status) && (status.dwCurrentState == SERVICE_RUNNING
                       || status.dwCurrentState == SERVICE_START_PENDING);
            }
            finally { CloseServiceHandle(service); }
        }
        finally { CloseServiceHandle(scm); }
    }

    #region Advapi32

    /// <summary>
    /// Field order and widths match the native SERVICE_STATUS structure that QueryServiceStatus
    /// fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SERVICE_STATUS
    {
        public uint dwServiceType;
        public uint dwCurrentState;
        public uint dwControlsAccepted;
        public uint dwWin32ExitCode;
        public uint dwServiceSpecificExitCode;
        public uint dwCheckPoint;
        public uint dwWaitHint;
    }

    /// <summary>
    /// These are access rights and state values from the Windows service API; SERVICE_QUERY_STATUS
    /// and SERVICE_RUNNING share the value 4 but belong to different fields.
    /// </summary>
    const uint SC_MANAGER_CONNECT = 0x0001;
    const uint SERVICE_QUERY_STATUS = 0x0004;
    const uint SERVICE_START_PENDING = 0x0002;
    const uint SERVICE_RUNNING = 0x0004;

    [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", SetLastError = true, CharSet = CharSet.Unicode)]
    static extern IntPtr OpenSCManager(string? machine, string? database, uint access);

    [DllImport("advapi32.dll", EntryPoint = "OpenServiceW", SetLastError = true, CharSet = CharSet.Unicode)]
    static extern IntPtr OpenService(IntPtr scm, string name, uint access);

    [DllImport("advapi32.dll", SetLastError = true)]
    static extern bool QueryServiceStatus(IntPtr service, out SERVICE_STATUS status);

    [DllImport("advapi32.dll", SetLastError = true)]
    static extern bool CloseServiceHandle(IntPtr handle);

    #endregion
}

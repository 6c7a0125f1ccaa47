/*
 * Creates a desktop .lnk for the running executable through Windows Shell COM objects, and reports
 * whether that shortcut exists on the per-user or public desktop. Create asks ole32 for an
 * in-process ShellLink object and wraps the raw pointer with source-generated COM wrappers. It
 * sets the target, working folder, icon and description through IShellLinkW, then saves through
 * IPersistFile to the per-user desktop path, overwriting any existing file. Exists checks both
 * desktops, but Create writes only the per-user one.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;

namespace CYBEVO.Services;

/// <summary>Manages the CYBEVO shortcut on the user's desktop.</summary>
public static partial class DesktopShortcut
{
    /// <summary>
    /// Context flag 1 asks COM to load the object's server into this process.
    /// </summary>
    private const uint ClsctxInprocServer = 1;

    private static readonly Guid ShellLinkClsid = new("00021401-0000-0000-C000-000000000046");
    /// <summary>
    /// Must equal the Guid attribute on IShellLinkW, since CoCreateInstance returns a pointer to
    /// this interface.
    /// </summary>
    private static readonly Guid IShellLinkIid = new("000214F9-0000-0000-C000-000000000046");

    [GeneratedComInterface(StringMarshalling = StringMarshalling.Utf16)]
    [Guid("000214F9-0000-0000-C000-000000000046")]
    internal partial interface IShellLinkW
    {
        /// <summary>
        /// Members follow the native vtable order after IUnknown, and the generator maps calls by
        /// position, so reordering or removing an unused member would call the wrong native slot.
        /// </summary>
        void GetPath(nint file, int size, nint findData, uint flags);

        void GetIDList(out nint idList);

        void SetIDList(nint idList);

        void GetDescription(nint name, int size);

        void SetDescription(string name);

        void GetWorkingDirectory(nint dir, int size);

        void SetWorkingDirectory(string dir);

        void GetArguments(nint args, int size);

        void SetArguments(string args);

        void GetHotkey(out ushort hotkey);

        void SetHotkey(ushort hotkey);

        void GetShowCmd(out int showCmd);

        void SetShowCmd(int showCmd);

        void GetIconLocation(nint iconPath, int size, out int icon);

        void SetIconLocation(string iconPath, int icon);

        void SetRelativePath(string path, uint reserved);

        void Resolve(nint hwnd, uint flags);

        void SetPath(string file);
    }

    [GeneratedComInterface(StringMarshalling = StringMarshalling.Utf16)]
    [Guid("0000010b-0000-0000-C000-000000000046")]
    internal partial interface IPersistFile
    {
        void GetClassID(out Guid classId);

        /// <summary>
        /// PreserveSig keeps the raw HRESULT, because S_FALSE (1) means not dirty and would
        /// otherwise be hidden.
        /// </summary>
        [PreserveSig]
        int IsDirty();

        void Load(string fileName, uint mode);

        void Save(
            string fileName,
            [MarshalAs(UnmanagedType.Bool)] bool remember);

        void SaveCompleted(string fileName);

        void GetCurFile(out nint fileName);
    }

    /// <summary>Path of the shortcut in the current user's desktop.</summary>
    public static string FilePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
        "CYBEVO.lnk");

    /// <summary>Path of the shortcut in the public (all users) desktop.</summary>
    private static string CommonFilePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory),
        "CYBEVO.lnk");

    /// <summary>True if a CYBEVO shortcut already exists on the desktop.</summary>
    public static bool Exists => File.Exists(FilePath) || File.Exists(CommonFilePath);

    /// <summary>True if CYBEVO is running from a folder that also has the setup's uninstaller.</summary>
    public static bool InstalledBySetup =>
        Path.GetDirectoryName(Environment.ProcessPath) is { } directory
        && File.Exists(Path.Combine(directory, "unins000.exe"));

    /// <summary>Creates (or overwrites) the CYBEVO shortcut on the desktop.</summary>
    public static void Create()
    {
        string target = Environment.ProcessPath
            ?? throw new InvalidOperationException("The path of CYBEVO is unknown.");

        Guid shellLinkClsid = ShellLinkClsid;
        Guid shellLinkIid = IShellLinkIid;
        int hr = CoCreateInstance(
            in shellLinkClsid,
            nint.Zero,
            ClsctxInprocServer,
            in shellLinkIid,
            out nint instance);
        // Throws before the try block, so a failed creation never reaches Release with an unset
        // pointer.
        Marshal.ThrowExceptionForHR(hr);

        try
        {
            // The wrapper holds its own reference and queries for each interface on cast, so the
            // later IPersistFile cast works on the same shell object.
            object shellLink = new StrategyBasedComWrappers().GetOrCreateObjectForComInstance(instance, CreateObjectFlags.None);
            IShellLinkW link = (IShellLinkW)shellLink;
            link.SetPath(target);
            link.SetWorkingDirectory(Path.GetDirectoryName(target)!);
            link.SetIconLocation(target, 0);
            link.SetDescription("CYBEVO");

            ((IPersistFile)shellLink).Save(FilePath, remember: true);
        }
        finally
        {
            // Drops the reference that CoCreateInstance returned and leaves the wrapper's
            // reference to the wrapper.
            Marshal.Release(instance);
        }
    }

    [LibraryImport("ole32.dll")]
    private static partial int CoCreateInstance(
        in Guid rclsid,
        nint outer,
        uint context,
        in Guid riid,
        out nint result);
}

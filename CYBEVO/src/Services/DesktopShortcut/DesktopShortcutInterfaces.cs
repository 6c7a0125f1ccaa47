/*
 * Declares source-generated COM bindings for two Windows shell interfaces: one sets a shortcut
 * object's target, arguments, icon and other properties, and the other writes that object to a
 * file on disk. Strings are passed to native code as UTF-16.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;

namespace CYBEVO.Services.DesktopShortcut;

#region COM Interfaces

/// <summary>
/// Interface for the COM object IShellLink
/// </summary>
[GeneratedComInterface(StringMarshalling = StringMarshalling.Utf16)]
[Guid("000214F9-0000-0000-C000-000000000046")]
public partial interface IShellLinkW
{
    /// <summary>
    /// Members must keep this exact order, because generated COM calls reach each method by its
    /// vtable slot, which follows declaration position. The Get methods fill a buffer the caller
    /// allocates, with its size given in characters.
    /// </summary>
    void GetPath(
        IntPtr file,
        int size,
        IntPtr findData,
        uint flags);

    void GetIDList(out IntPtr idList);

    void SetIDList(IntPtr idList);
    void GetDescription(
        IntPtr name,
        int size);

    void SetDescription(
        string name);

    void GetWorkingDirectory(
        IntPtr dir,
        int size);

    void SetWorkingDirectory(
        string dir);

    void GetArguments(
        IntPtr args,
        int size);

    void SetArguments(
        string args);

    void GetHotkey(
        out ushort hotkey);

    void SetHotkey(
        ushort hotkey);

    void GetShowCmd(
        out int showCmd);

    void SetShowCmd(
        int showCmd);

    void GetIconLocation(
        IntPtr iconPath,
        int size,
        out int icon);

    void SetIconLocation(
        string iconPath,
        int icon);

    void SetRelativePath(
        string path,
        uint reserved);

    void Resolve(
        IntPtr hwnd,
        uint flags);

    void SetPath(
        string file);
}

/// <summary>
/// Interface for COM object IPersistFile
/// </summary>
[GeneratedComInterface(StringMarshalling = StringMarshalling.Utf16)]
[Guid("0000010b-0000-0000-c000-000000000046")]
public partial interface IPersistFile
{
    /// <summary>
    /// Without PreserveSig, a failing HRESULT from these methods is raised as an exception.
    /// </summary>
    void GetClassID(out Guid classId);

    /// <summary>
    /// Returns the raw HRESULT: 0 if the object changed since its last save, 1 if unchanged.
    /// </summary>
    [PreserveSig]
    int IsDirty();

    void Load(
        string fileName,
        uint mode);

    /// <summary>
    /// remember is marshalled as a four-byte Win32 BOOL.
    /// </summary>
    void Save(
        string fileName,
        [MarshalAs(UnmanagedType.Bool)] bool remember);

    void SaveCompleted(
        string fileName);
}

#endregion COM Interfaces

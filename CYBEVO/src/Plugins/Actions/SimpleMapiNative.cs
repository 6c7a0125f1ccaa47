using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using System.IO;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// The Simple MAPI client interface of Windows (winmail.h), called into mapi32.dll — the DLL that
/// the default mail program, and each mail program in the registry, offers.
/// </summary>
public static class SimpleMapiNative
{
    // Return values of MAPISendMail (winmail.h).
    public const uint SUCCESS_SUCCESS = 0;
    public const uint MAPI_USER_ABORT = 1;

    // MAPISendMail flags, and the MapiMessage.flFlags receipt flag (winmail.h).
    private const uint MAPI_LOGON_UI = 0x00000001;
    private const uint MAPI_DIALOG = 0x00000008;
    private const uint MAPI_RECEIPT_REQUESTED = 0x00000002;

    // MapiRecipDesc.ulRecipClass.
    private const uint MAPI_ORIG = 0;

    private const uint LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008;

    /// <summary>Each DLL is loaded once per process and kept loaded.</summary>
    private static readonly Dictionary<string, IntPtr> Loaded = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The field order and the pointer-sized fields must match winmail.h exactly, because the mail
    /// program reads this memory directly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct MapiMessage
    {
        public uint ulReserved;
        public IntPtr lpszSubject;
        public IntPtr lpszNoteText;
        public IntPtr lpszMessageType;
        public IntPtr lpszDateReceived;
        public IntPtr lpszConversationID;
        public uint flFlags;
        public IntPtr lpOriginator;
        public uint nRecipCount;
        public IntPtr lpRecips;
        public uint nFileCount;
        public IntPtr lpFiles;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct MapiRecipDesc
    {
        public uint ulReserved;
        public uint ulRecipClass;
        public IntPtr lpszName;
        public IntPtr lpszAddress;
        public uint ulEIDSize;
        public IntPtr lpEntryID;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct MapiFileDesc
    {
        public uint ulReserved;
        public uint flFlags;
        public uint nPosition;
        public IntPtr lpszPathName;
        public IntPtr lpszFileName;
        public IntPtr lpFileType;
    }

    [DllImport("kernel32.dll", EntryPoint = "LoadLibraryExW", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern IntPtr LoadLibraryExW(string path, IntPtr file, uint flags);

    [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
    private static extern IntPtr GetProcAddress(IntPtr module, string name);

    /// <summary>
    /// Winapi is stdcall on x86 and the platform default on x64, which matches how the MAPI exports
    /// are declared.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Winapi)]
    private delegate uint MapiSendMailFn(IntPtr session, IntPtr uiParam, IntPtr message, uint flags, uint reserved);

    /// <summary>Opens the message compose window (or sends quietly) through the given MAPI DLL.
    /// Returns the MAPI return value; pointer buffers are freed afterwards.</summary>
    public static uint Send(MapiRequest r)
    {
        var send = Load(r.Dll, out var unicode);
        var allocated = new List<IntPtr>();
        IntPtr Text(string s)
        {
            // The string encoding must match the export that was found: UTF-16 for MAPISendMailW,
            // ANSI for MAPISendMail.
            var p = unicode ? Marshal.StringToHGlobalUni(s) : Marshal.StringToHGlobalAnsi(s);
            allocated.Add(p);
            return p;
        }
        IntPtr Block(int size)
        {
            var p = Marshal.AllocHGlobal(size);
            allocated.Add(p);
            return p;
        }
        MapiRecipDesc Recip(uint kind, string name, string address) => new()
        {
            ulRecipClass = kind,
            lpszName = Text(string.IsNullOrWhiteSpace(name) ? address : name),
            lpszAddress = Text("SMTP:" + address),
        };
        try
        {
            var recipSize = Marshal.SizeOf<MapiRecipDesc>();
            // With no recipients, a null pointer is passed together with a count of 0.
            var recips = r.Recipients.Count == 0 ? IntPtr.Zero : Block(recipSize * r.Recipients.Count);
            for (var i = 0; i < r.Recipients.Count; i++)
                Marshal.StructureToPtr(Recip((uint)r.Recipients[i].Kind, r.Recipients[i].Name, r.Recipients[i].Address), recips + i * recipSize, false);

            var fileSize = Marshal.SizeOf<MapiFileDesc>();
            var files = r.Attachments.Count == 0 ? IntPtr.Zero : Block(fileSize * r.Attachments.Count);
            for (var i = 0; i < r.Attachments.Count; i++)
                Marshal.StructureToPtr(new MapiFileDesc
                {
                    nPosition = uint.MaxValue,
                    lpszPathName = Text(r.Attachments[i]),
                    lpszFileName = Text(Path.GetFileName(r.Attachments[i])),
                }, files + i * fileSize, false);

            var msg = new MapiMessage
            {
                lpszSubject = Text(r.Subject ?? ""),
                lpszNoteText = Text(r.Body ?? ""),
                flFlags = r.ReadReceipt ? MAPI_RECEIPT_REQUESTED : 0u,
                nRecipCount = (uint)r.Recipients.Count,
                lpRecips = recips,
                nFileCount = (uint)r.Attachments.Count,
                lpFiles = files,
            };
            if (!string.IsNullOrWhiteSpace(r.From))
            {
                msg.lpOriginator = Block(recipSize);
                Marshal.StructureToPtr(Recip(MAPI_ORIG, "", r.From), msg.lpOriginator, false);
            }

            var msgPtr = Block(Marshal.SizeOf<MapiMessage>());
            Marshal.StructureToPtr(msg, msgPtr, false);

            // MAPI_LOGON_UI lets the mail program ask for a sign-in. MAPI_DIALOG shows the message
            // to the user instead of sending it quietly.
            var flags = MAPI_LOGON_UI | (r.Dialog ? MAPI_DIALOG : 0u);
            return send(IntPtr.Zero, IntPtr.Zero, msgPtr, flags, 0);
        }
        finally
        {
            // Every buffer is freed only after the send call has returned, so the mail program can
            // read all of them during the call.
            foreach (var p in allocated) Marshal.FreeHGlobal(p);
        }
    }

    /// <summary>Loads the DLL and takes its MAPISendMailW when it offers one, else the ANSI
    /// MAPISendMail.</summary>
    private static MapiSendMailFn Load(string dll, out bool unicode)
    {
        IntPtr module;
        // The lock keeps two sends at once from loading the same DLL twice or writing to the
        // dictionary at the same time.
        lock (Loaded)
        {
            if (!Loaded.TryGetValue(dll, out module))
            {
                module = LoadLibraryExW(dll, IntPtr.Zero, LOAD_WITH_ALTERED_SEARCH_PATH);
                if (module == IntPtr.Zero)
                {
                    // The error is read straight after the failed call; SetLastError = true keeps
                    // it available for this read.
                    var error = Marshal.GetLastWin32Error();
                    throw new MapiLoadException($"Could not load {dll} (Windows error {error}).", error, false);
                }
                Loaded[dll] = module;
            }
        }
        var ptr = GetProcAddress(module, "MAPISendMailW");
        unicode = ptr != IntPtr.Zero;
        if (!unicode)
            ptr = GetProcAddress(module, "MAPISendMail");
        if (ptr == IntPtr.Zero)
            throw new MapiLoadException($"{dll} has no MAPISendMail.", 0, true);
        return Marshal.GetDelegateForFunctionPointer<MapiSendMailFn>(ptr);
    }
}

/// <summary>What may go into a MAPI send: a message, recipients, and path attachments — never a
/// password, a mail server, or a way to sign in (Simple MAPI has none).</summary>
public sealed class MapiRequest
{
    public string Dll { get; set; } = "";
    public bool Dialog { get; set; }
    public string Subject { get; set; } = "";
    public string Body { get; set; } = "";
    public string From { get; set; } = "";
    public List<MapiRecipientData> Recipients { get; set; } = new();
    public List<string> Attachments { get; set; } = new();
    public bool ReadReceipt { get; set; }
}

/// <summary>Thrown when the mail program's MAPI DLL cannot be loaded or offers no MAPISendMail.</summary>
public sealed class MapiLoadException : Exception
{
    public const int ERROR_BAD_EXE_FORMAT = 193; // Not a valid Win32 application.

    public int Win32Error { get; }
    public bool NoExport { get; }

    public MapiLoadException(string message, int win32Error, bool noExport) : base(message)
    {
        Win32Error = win32Error;
        NoExport = noExport;
    }
}

/// <summary>One recipient, in the MapiRecipDesc.ulRecipClass terms.</summary>
public sealed class MapiRecipientData
{
    public int Kind { get; set; } // Already an ulRecipClass value.
    public string Name { get; set; } = "";
    public string Address { get; set; } = "";
}

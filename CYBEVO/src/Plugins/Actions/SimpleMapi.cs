using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// Sending a <see cref="MailDraft"/> by the Simple MAPI interface (mapi32.dll), which hands the
/// message to the mail program registered on the PC. Windows only: that is how a Windows program
/// opens the mail program the user chose. No password or server is ever given to CYBEVO.
/// </summary>
internal static class SimpleMapi
{
    public const string DefaultClient = "Default";

    private const string ClientsKey = @"SOFTWARE\Clients\Mail";

    // The MapiRecipDesc ulRecipClass values (an enumeration in MAPI).
    private const int MAPI_TO = 1, MAPI_CC = 2, MAPI_BCC = 3;

    /// <summary>
    /// Does the sending. The native call runs on its own STA thread; a 32-bit mail program is used
    /// through the 32-bit helper.
    /// </summary>
    public static async Task<(MailOutcome Outcome, Target Target)> RunAsync(MailDraft mail, string client, List<string> warnings, CancellationToken ct)
    {
        // These checks only add warnings; sending still goes ahead, and the fields they name are
        // dropped or changed further down.
        if (!string.IsNullOrWhiteSpace(mail.Profile))
            warnings.Add("Profile is used only by Client \"Outlook\".");
        if (mail.ReplyTo.Count > 0)
            warnings.Add("ReplyTo is not supported by this mail program and was left out.");
        if (mail.Importance != MailImportance.Normal)
            warnings.Add("Importance is not supported by this mail program and was left out.");
        if (mail.DeliveryReceipt)
            warnings.Add("DeliveryReceipt is not supported by this mail program and was left out.");
        if (mail.IsHtml)
            warnings.Add("This mail program takes plain text only; the HTML body was converted to text.");
        if (!string.IsNullOrWhiteSpace(mail.From))
            warnings.Add("From is decided by the mail program (its default account).");

        // Resolve throws for an unknown, missing or ARM64 mail program, so nothing native is
        // loaded or called for those.
        var target = Resolve(client);
        var request = BuildRequest(mail, target.Dll);

        uint code;
        switch (target.Via32BitHelper)
        {
            case true:
                // A 32-bit mail program: go through the loader that is built for 32-bit programs.
                code = await CallHelperAsync(request, target, ct);
                break;

            default:
                try
                {
                    // WaitAsync(ct) only stops the wait. The native call keeps running on its STA
                    // thread, and the mail program's window can stay open after cancellation.
                    code = await StaThread.Run(() => SimpleMapiNative.Send(request)).WaitAsync(ct);
                }
                catch (MapiLoadException ex) when (ex.Win32Error == MapiLoadException.ERROR_BAD_EXE_FORMAT && !target.BitsKnown)
                {
                    // The DLL is not one this process can load and its build was not known
                    // beforehand, so it is handed to the 32-bit loader.
                    target = target with { Via32BitHelper = true };
                    code = await CallHelperAsync(request, target, ct);
                }
                catch (MapiLoadException ex) { throw LoadError(ex, target); }
                break;
        }

        switch (code)
        {
            case SimpleMapiNative.SUCCESS_SUCCESS:
                // A message can be sent quietly too; then the user never sees it. Say so, so that
                // someone does not tell mail-handling code that CYBEVO "sent the mail" when the
                // person sees only a prepared message.
                return (mail.Mode != MailMode.Display ? MailOutcome.Sent : MailOutcome.Displayed, target);
            case SimpleMapiNative.MAPI_USER_ABORT:
                return (MailOutcome.Cancelled, target);
            default:
                throw new InvalidOperationException($"{target.Label}: {Describe(code)} (MAPI error {code}). The mail was not sent.");
        }
    }

    /// <summary>Runs the send in the 32-bit helper.</summary>
    private static async Task<uint> CallHelperAsync(MapiRequest request, Target target, CancellationToken ct)
    {
        try { return await MapiHost32.SendAsync(request, target.Label, ct); }
        catch (MapiLoadException ex) { throw LoadError(ex, target); }
    }

    private static MapiRequest BuildRequest(MailDraft mail, string dll)
    {
        var request = new MapiRequest
        {
            Dll = dll,
            Dialog = mail.Mode == MailMode.Display,
            Subject = mail.Subject,
            Body = MailText.ToCrLf(mail.IsHtml ? MailText.HtmlToText(mail.Body) : mail.Body),
            From = mail.From,
            Attachments = mail.Attachments.ToList(),
            ReadReceipt = mail.ReadReceipt,
        };
        // Recipients are appended To, then Cc, then Bcc. Each keeps its ulRecipClass in Kind, so
        // the order does not decide the class.
        void Add(int kind, IEnumerable<MailRecipient> list) =>
            request.Recipients.AddRange(list.Select(r => new MapiRecipientData { Kind = kind, Name = r.Name, Address = r.Address }));
        Add(MAPI_TO, mail.To);
        Add(MAPI_CC, mail.Cc);
        Add(MAPI_BCC, mail.Bcc);
        return request;
    }

    /// <summary>
    /// Picks the mail program's MAPI DLL. "Default" is the default mail program: a 32-bit one is
    /// used through the 32-bit helper, any other through the built-in mapi32.dll. A named program
    /// is one of the installed mail programs, matched by its whole name and then by part of it.
    /// An ARM64 program is refused.
    /// </summary>
    public static Target Resolve(string client)
    {
        if (client == DefaultClient)
        {
            var name = DefaultClientName()
                ?? throw new InvalidOperationException("No default mail program is set in Windows. Set one in Windows settings (Default apps → E-mail), or choose a mail program with Client.");
            var info = Describe(name, isDefault: true);
            // Only a readable 32-bit build goes to the helper. A problem such as "missing" or
            // "nodll" falls through to the system mapi32.dll below.
            if (info.Problem == null && info.Bits == 32)
                return new Target(info.Name, info.Dll, Via32BitHelper: true, BitsKnown: true);
            if (info.Problem == "arm64")
                throw Unsupported(info);
            // A 64-bit or unreadable program, or one that cannot name its MAPI: the built-in
            // mapi32.dll in the system folder.
            return new Target(name, Path.Combine(Environment.SystemDirectory, "mapi32.dll"), false, true);
        }

        var installed = DescribeClients();
        // An exact name match wins over a partial one, so "Outlook" does not pick a longer name
        // that contains it. Among partial matches the first in the sorted list wins.
        var found = installed.FirstOrDefault(c => c.Name.Equals(client, StringComparison.OrdinalIgnoreCase))
            ?? installed.FirstOrDefault(c => c.Name.Contains(client, StringComparison.OrdinalIgnoreCase));
        if (found == null)
            throw new InvalidOperationException($"Mail program \"{client}\" is not installed for MAPI on this PC. "
                + (installed.Count > 0 ? "Installed: " + string.Join(", ", installed.Select(c => c.Name)) + "." : "No MAPI mail program is installed."));

        return found.Problem switch
        {
            "missing" => throw new InvalidOperationException($"The MAPI component of {found.Name} is missing ({found.Dll}). Repair or reinstall {found.Name}."),
            "nodll" => throw new InvalidOperationException($"{found.Name} is registered as a mail program but names no MAPI component. Repair or reinstall {found.Name}."),
            null => new Target(found.Name, found.Dll, Via32BitHelper: found.Bits == 32, BitsKnown: found.Bits != 0),
            _ => throw Unsupported(found),
        };
    }

    private static Exception Unsupported(MailClientInfo info) =>
        new InvalidOperationException($"{info.Name} is not supported: its MAPI component ({info.Dll}) is built for ARM64, and CYBEVO can use only 32-bit and 64-bit (x86/x64) mail programs. Install the x64 or x86 version of the mail program.");

    private static Exception LoadError(MapiLoadException ex, Target target)
    {
        // NoExport carries Win32Error 0, so it is checked before any Windows error text is looked
        // up.
        if (ex.NoExport)
            return new InvalidOperationException($"{target.Label} does not offer Simple MAPI sending ({target.Dll}).");
        // Win32Error 0 means no Windows error, so the exception's own message is used.
        var detail = ex.Win32Error == 0 ? ex.Message : new Win32Exception(ex.Win32Error).Message;
        return ex.Win32Error switch
        {
            // A missing file or one of its dependencies.
            2 or 3 or 126 => new InvalidOperationException($"The MAPI component of {target.Label} or a file it needs is missing ({target.Dll}: {detail}). Repair or reinstall {target.Label}."),
            MapiLoadException.ERROR_BAD_EXE_FORMAT => new InvalidOperationException($"The MAPI component of {target.Label} could not be loaded ({target.Dll}: {detail}). " +
                $"It does not match {(target.Via32BitHelper ? "32" : "64")}-bit Windows programs; repair or reinstall {target.Label}."),
            _ => new InvalidOperationException($"The MAPI component of {target.Label} could not be loaded ({target.Dll}: {detail})."),
        };
    }

    /// <summary>The mail programs under SOFTWARE\Clients\Mail, in both registry views of the
    /// machine and in the user's hive, each described.</summary>
    public static IReadOnlyList<MailClientInfo> DescribeClients()
    {
        var def = DefaultClientName();
        // The same program can be listed in several hives. A case-insensitive set keeps one name
        // per program and gives a stable sorted order.
        var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var key in ClientKeys(ClientsKey))
            using (key)
                foreach (var name in key.GetSubKeyNames()) names.Add(name);
        return names.Select(n => Describe(n, string.Equals(n, def, StringComparison.OrdinalIgnoreCase))).ToList();
    }

    /// <summary>One mail program: name, MAPI DLL, bits, problem.</summary>
    private static MailClientInfo Describe(string name, bool isDefault)
    {
        var dll = DllOf(name);
        if (dll == null) return new MailClientInfo { Name = name, Problem = "nodll", IsDefault = isDefault };
        if (!File.Exists(dll)) return new MailClientInfo { Name = name, Dll = dll, Problem = "missing", IsDefault = isDefault };
        // These are the PE machine values for x86, x64 and ARM64. ARM64 is marked -1 only so it
        // can be flagged below; it is then stored as Bits 0.
        var bits = MachineOf(dll) switch { 0x014C => 32, 0x8664 => 64, 0xAA64 => -1, _ => 0 };
        return new MailClientInfo { Name = name, Dll = dll, IsDefault = isDefault, Bits = Math.Max(bits, 0), Problem = bits == -1 ? "arm64" : null };
    }

    /// <summary>The machine of a file, read from its PE header. 0 when it is not a PE file.</summary>
    private static ushort MachineOf(string path)
    {
        try
        {
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            using var br = new BinaryReader(stream);
            // The PE header: "MZ" at 0, the "PE\0\0" offset at 0x3C, then the machine after the
            // signature.
            if (stream.Length < 64 || br.ReadUInt16() != 0x5A4D) return 0; // "MZ"
            stream.Position = 0x3C;
            var pe = br.ReadInt32();
            // The offset must leave room for the 4-byte signature and the 2-byte machine field.
            // For a 1000-byte file, the largest offset accepted is 994.
            if (pe <= 0 || pe > stream.Length - 6) return 0;
            stream.Position = pe;
            if (br.ReadUInt32() != 0x00004550) return 0; // "PE\0\0"
            return br.ReadUInt16();
        }
        catch { return 0; }
    }

    private static string? DefaultClientName()
    {
        // The user's choice is read before the machine-wide one, so a per-user default mail
        // program wins.
        foreach (var key in ClientKeys(ClientsKey, userFirst: true))
            using (key)
                if (key.GetValue(null) is string name && name.Length > 0) return name;
        return null; // No registered default mail program.
    }

    private static string? DllOf(string client)
    {
        foreach (var key in ClientKeys($@"SOFTWARE\Clients\Mail\{client}"))
            using (key)
                if ((key.GetValue("DLLPathEx") ?? key.GetValue("DLLPath")) is string dll && !string.IsNullOrWhiteSpace(dll))
                    return LocateDll(Environment.ExpandEnvironmentVariables(dll.Trim().Trim('"')));
        return null; // Not a mail program, or no MAPI support.
    }

    /// <summary>
    /// When the registered path is not there, the same file is looked for under the 32-bit
    /// Program Files or system folder rather than reported as missing.
    /// </summary>
    private static string LocateDll(string path)
    {
        if (File.Exists(path)) return path;
        var x64 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        var x86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
        var system64 = Environment.SystemDirectory;
        var system32 = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86);
        foreach (var (from, to) in new[] { (x64, x86), (system64, system32) })
        {
            // The pair is skipped when either folder is empty or both are the same folder, which
            // can happen in a 32-bit process.
            if (from.Length == 0 || to.Length == 0 || from.Equals(to, StringComparison.OrdinalIgnoreCase)) continue;
            if (!path.StartsWith(from + "\\", StringComparison.OrdinalIgnoreCase)) continue;
            // For example, "C:\Program Files\App\m.dll" becomes "C:\Program Files
            // (x86)\App\m.dll".
            var other = to + path[from.Length..];
            if (File.Exists(other)) return other;
        }
        return path;
    }

    /// <summary>The key at <paramref name="path"/> in the 64-bit and 32-bit views of
    /// HKEY_LOCAL_MACHINE and in HKEY_CURRENT_USER (first or last), where it exists.</summary>
    private static IEnumerable<RegistryKey> ClientKeys(string path, bool userFirst = false)
    {
        var views = new List<(RegistryHive hive, RegistryView view)>
        {
            (RegistryHive.LocalMachine, RegistryView.Registry64),
            (RegistryHive.LocalMachine, RegistryView.Registry32),
        };
        if (userFirst)
            views.Insert(0, (RegistryHive.CurrentUser, RegistryView.Default));
        else
            views.Add((RegistryHive.CurrentUser, RegistryView.Default));

        foreach (var (hive, view) in views)
        {
            RegistryKey? key = null;
            try
            {
                // A view or key that cannot be opened is treated as missing.
                using var base_key = RegistryKey.OpenBaseKey(hive, view);
                key = base_key.OpenSubKey(path);
            }
            catch { }
            // The yield sits outside the try, because C# does not allow yield return inside a try
            // that has a catch.
            if (key != null)
                yield return key;
        }
    }

    /// <summary>A human sentence for a MAPI error, per winmail.h.</summary>
    private static string Describe(uint code) => code switch
    {
        2 => "the mail program reported a general failure", // MAPI_E_FAILURE
        3 => "logon to the mail program failed (is an account set up?)", // MAPI_E_LOGON_FAILURE
        4 => "the disk is full", // MAPI_E_DISK_FULL
        5 => "not enough memory", // MAPI_E_INSUFFICIENT_MEMORY
        6 => "access denied", // MAPI_E_ACCESS_DENIED
        8 => "too many sessions are open", // MAPI_E_TOO_MANY_SESSIONS
        9 => "too many attachments", // MAPI_E_TOO_MANY_FILES
        10 => "too many recipients", // MAPI_E_TOO_MANY_RECIPIENTS
        11 => "an attachment was not found", // MAPI_E_ATTACHMENT_NOT_FOUND
        12 => "an attachment could not be opened", // MAPI_E_ATTACHMENT_OPEN_FAILURE
        13 => "an attachment could not be written", // MAPI_E_ATTACHMENT_WRITE_FAILURE
        14 => "a recipient is unknown", // MAPI_E_UNKNOWN_RECIPIENT
        15 => "a recipient type is not valid", // MAPI_E_BAD_RECIPTYPE
        17 => "the mail is not valid", // MAPI_E_INVALID_MESSAGE
        18 => "the text is too large", // MAPI_E_TEXT_TOO_LARGE
        21 => "a recipient is ambiguous", // MAPI_E_AMBIGUOUS_RECIPIENT
        23 => "network failure", // MAPI_E_NETWORK_FAILURE
        25 => "a recipient is not valid", // MAPI_E_INVALID_RECIPS
        26 => "the mail program does not support this", // MAPI_E_NOT_SUPPORTED
        _ => "the mail program returned an error",
    };

    /// <summary>Identifies a mail program's MAPI component: its name, its DLL, whether it goes
    /// through the 32-bit helper, and whether its build is known.</summary>
    internal sealed record Target(string Label, string Dll, bool Via32BitHelper, bool BitsKnown);
}

/// <summary>Runs work on a new background thread in a single-threaded apartment.</summary>
internal static class StaThread
{
    public static Task<T> Run<T>(Func<T> work)
    {
        // Continuations run off the STA thread, so awaiting code never takes up the thread that
        // made the native call.
        var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        var thread = new Thread(() =>
        {
            try { tcs.SetResult(work()); }
            catch (Exception ex) { tcs.SetException(ex); }
        })
        { IsBackground = true, Name = "CYBEVO mail" };
        // The apartment state has to be set before Start; it cannot be changed once the thread is
        // running.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return tcs.Task;
    }
}

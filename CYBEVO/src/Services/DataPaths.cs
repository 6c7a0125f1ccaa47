using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Services;

public static class DataPaths
{
    private const string UserKey = @"Software\CYBEVO";
    private const string DataFolderValue = "DataFolder";
    private const string PendingValue = "DataFolderPending";
    private const string MemberValue = "DataFolderMember";
    private const string PersonalValue = "PersonalFolder";
    private const string OwnerFileName = "Owner.txt";
    private const string UsersFolderName = "Users";
    private const string TransferValue = "OwnerTransferPending";
    private const string TakeOverMark = "takeover";

    //The folders CYBEVO works with, per Windows user. The machine default is read from
    //HKLM\Software\CYBEVO\DataFolder.
    public static string? MachineDefault { get; } = ReadMachineValue();

    /// <summary>
    /// Static initializers run in text order, so MachineDefault above must already be read here.
    /// StartFolder depends on it, and a missing or invalid registry value falls back to the start
    /// folder.
    /// </summary>
    public static string Config { get; private set; } = ReadValue(DataFolderValue) ?? StartFolder;
    public static string DefaultConfig => Path.Combine(Documents(), "CYBEVO", "Config");

    //Who owns the folder and what this user's own data is called.
    public static string OwnerName { get; private set; } = "";
    public static bool IsMember { get; private set; }
    private static string? _personal;

    public static string StartFolder => MachineDefault ?? DefaultConfig;

    private static string? ReadMachineValue()
    {
        try
        {
            using var key = Registry.LocalMachine.OpenSubKey(UserKey);
            var value = key?.GetValue(DataFolderValue) as string;
            if (value is null) return null;
            var folder = Environment.ExpandEnvironmentVariables(value).Trim();
            // Values that are relative after environment variables are expanded are ignored.
            return Path.IsPathFullyQualified(folder) ? folder : null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    //The start folder is not stored, so it keeps following the machine default.
    private static string? StoredFolder(string folder)
        => SamePath(folder, StartFolder) ? null : folder;

    public static string Repository { get; } = Path.Combine(AppContext.BaseDirectory, "Repository");
    public static string Db => Path.Combine(Config, "DB");

    //Where a user's personal data (license, connectors, settings and connector folders) is kept.
    public static string Personal => IsMember && _personal is not null ? _personal : Config;
    public static string PersonalDb => Path.Combine(Personal, "DB");
    public static string UserDb => IsMember ? Path.Combine(PersonalDb, "Shared", FolderKey(Config)) : Db;
    public static string SettingsFile => Path.Combine(Personal, "Settings.json");
    public static string SharedSettingsFile => Path.Combine(Config, "Settings.json");
    public static string LicenseFile => Path.Combine(Personal, "License.json");

    //License, connector settings and usage of a user, kept apart from a folder shared with others.
    private static readonly string[] PersonalFiles = ["License.json", @"DB\ConnectorProfiles.db", @"DB\Usage.db"];

    public static string Legacy => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CYBEVO");

    private static string Documents()
    {
        var docs = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        // When no Documents folder is known, "Documents" under the user profile is used instead.
        return !string.IsNullOrEmpty(docs)
            ? docs
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents");
    }

    private static string? ReadValue(string name)
    {
        var folder = ReadRaw(name);
        return folder is not null && Path.IsPathFullyQualified(folder) ? folder : null;
    }

    private static string? ReadRaw(string name)
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(UserKey);
            return key?.GetValue(name) as string;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static void WriteValue(string name, string? value)
    {
        using var key = Registry.CurrentUser.CreateSubKey(UserKey)!;
        if (value is null) key.DeleteValue(name, throwOnMissingValue: false);
        else key.SetValue(name, value, RegistryValueKind.String);
    }

    private static bool SamePath(string a, string b)
        => string.Equals(Path.GetFullPath(a).TrimEnd('\\'), Path.GetFullPath(b).TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);

    //Each user stores their own settings, license and connector settings for a shared folder
    //in a subfolder of their personal data that is named after the folder.
    private static string FolderKey(string folder)
        => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(
            Path.GetFullPath(folder).TrimEnd('\\').ToUpperInvariant()))).Substring(0, 12);

    /// <summary>
    /// When no SID is available, the user name is used, so the owner file and membership files
    /// still get an identifier.
    /// </summary>
    private static string CurrentSid()
        => WindowsIdentity.GetCurrent().User?.Value ?? Environment.UserName;

    private static string CurrentName()
        => Environment.UserDomainName + @"\" + Environment.UserName;

    private static (string Sid, string Name, bool TakeOver)? ReadOwner(string folder)
    {
        try
        {
            var path = Path.Combine(folder, OwnerFileName);
            if (!File.Exists(path)) return null;
            var lines = File.ReadAllLines(path);
            // Owner.txt holds the SID on line 1, the display name on line 2 and, optionally, the
            // takeover mark on line 3. A missing or blank first line counts as no owner.
            return lines.Length > 0 && lines[0].Trim().Length > 0
                ? (lines[0].Trim(), lines.Length > 1 ? lines[1].Trim() : "", lines.Length > 2 && lines[2].Trim() == TakeOverMark)
                : null;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            return null;
        }
    }

    /// <summary>
    /// Called at launch: decides whether this user owns the data folder or uses the folder of
    /// another user. Returns a notice for the launcher, or null.
    /// </summary>
    public static string? ResolveOwnership()
    {
        try
        {
            var sid = CurrentSid();
            string? note = null;
            var existing = ReadOwner(Config);
            if (existing.HasValue)
            {
                // SIDs are compared without regard to case. Any other SID in Owner.txt makes this
                // user a member.
                IsMember = !string.Equals(existing.Value.Sid, sid, StringComparison.OrdinalIgnoreCase);
                OwnerName = existing.Value.Name;
                //The folder was handed over to this user: take it over.
#pragma warning disable IDE0059
                if (!IsMember && existing.Value.TakeOver) note = TakeOver();
#pragma warning restore IDE0059
            }
            else if (ReadRaw(MemberValue) == "1" && File.Exists(Path.Combine(Db, "WorkflowProfiles.db")))
            {
                //The owner's mark is gone but the workflows are still here: stay a member.
                IsMember = true;
            }
            else if (ReadRaw(MemberValue) == "1")
            {
                Directory.CreateDirectory(Config);
                var takeOverNote = TakeOver();
                OwnerName = CurrentName();
                ForgetUser(Config);
                return $"The data folder {Config} had no owner and no workflows any more. {takeOverNote}";
            }
            else
            {
                Directory.CreateDirectory(Config);
                File.WriteAllLines(Path.Combine(Config, OwnerFileName), [sid, CurrentName()]);
                OwnerName = CurrentName();
            }

            if (!IsMember)
            {
                // The member flag is deleted only when it exists, which avoids an extra registry
                // write at every launch.
                if (ReadRaw(MemberValue) is not null) WriteValue(MemberValue, null);
                ForgetUser(Config);
                return note;
            }
            _personal = ReadValue(PersonalValue) ?? DefaultConfig;
            // When the personal folder is the data folder itself, the user is treated as owner and
            // no membership file is written.
            if (SamePath(_personal, Config)) { IsMember = false; return null; }
            RegisterUser();
            var owner = OwnerName.Length > 0 ? OwnerName : "another user";
            return $@"Using the data folder {Config} of {owner}: its workflows are shared with {owner}. " +
                $@"Settings, license and connectors are in {_personal}.";
        }
        catch (Exception ex)
        {
            return "Could not check who owns the data folder " + Config + ": " + ex.Message;
        }
    }

    /// <summary>A user recorded in the membership files of the data folder.</summary>
    public sealed record FolderUser(string Sid, string Name);

    /// <summary>Users of the folder whose ownership could be taken over, see <see cref="RequestTransfer"/>.</summary>
    public static IReadOnlyList<FolderUser> OtherUsers()
    {
        var result = new List<FolderUser>();
        try
        {
            var folder = Path.Combine(Config, UsersFolderName);
            if (!Directory.Exists(folder)) return result;
            var sid = CurrentSid();
            var owner = ReadOwner(Config);
            foreach (var file in Directory.GetFiles(folder, "*.txt"))
            {
                var id = Path.GetFileNameWithoutExtension(file);
                if (string.Equals(id, sid, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(id, owner?.Sid, StringComparison.OrdinalIgnoreCase)) continue;
                var name = File.ReadAllText(file).Trim();
                result.Add(new FolderUser(id, name.Length > 0 ? name : id));
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
        return result.OrderBy(u => u.Name, StringComparer.OrdinalIgnoreCase).ToList();
    }

    private static void RegisterUser()
    {
        try
        {
            //Leave a membership file so the owner can give this user access to the folder.
            var file = Path.Combine(Config, UsersFolderName, CurrentSid() + ".txt");
            // An unchanged membership file is not rewritten, so the owner's watcher is not
            // triggered at every launch.
            if (File.Exists(file) && File.ReadAllText(file).Trim() == CurrentName()) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            File.WriteAllText(file, CurrentName());
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
    }

    private static void ForgetUser(string folder)
    {
        try
        {
            var file = Path.Combine(folder, UsersFolderName, CurrentSid() + ".txt");
            if (File.Exists(file)) File.Delete(file);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
    }

    private static readonly object GrantLock = new();

    /// <summary>
    /// Gives the other users, recorded in the membership files, Modify rights on the data
    /// folder, now and whenever a membership file is created or changed. Only adds rules.
    /// </summary>
    public static void ShareWithMembers(Action<bool, string> report)
    {
        if (IsMember) return; //Only the owner changes the folder's rights.
        _ = Task.Run(() =>
        {
            Grant();
            try
            {
                var folder = Path.Combine(Config, UsersFolderName);
                // The watcher is created on the Users subfolder, which is created here if needed.
                // Only Created and Changed are handled: a deleted membership file never removes
                // rights.
                _membersWatcher = new FileSystemWatcher(Directory.CreateDirectory(folder).FullName, "*.txt");
                _membersWatcher.Created += OnMembersChanged;
                _membersWatcher.Changed += OnMembersChanged;
                _membersWatcher.EnableRaisingEvents = true;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or ArgumentException)
            {
            }
            void OnMembersChanged(object _, FileSystemEventArgs __) => Grant();
            void Grant()
            {
                // Grants from the first run and from watcher events can overlap on pool threads.
                // The lock makes each read-modify-write of the folder's rights finish before the
                // next one starts.
                lock (GrantLock)
                {
                    if (GrantMembers() is (var ok, var message)) report(ok, message);
                }
            }
        });
    }

    /// <remarks>
    /// Adds Modify rights on the data folder for every other user who lacks them. Null when
    /// there was nothing to add.
    /// </remarks>
    private static (bool Ok, string Message)? GrantMembers()
    {
        var members = new List<(FolderUser User, SecurityIdentifier Sid)>();
        foreach (var member in OtherUsers())
        {
            try { members.Add((member, new SecurityIdentifier(member.Sid))); }
            catch (ArgumentException) { }
        }
        // Entries whose file name is not a valid SID are dropped above, and with none left the
        // folder's rights are not read.
        if (members.Count == 0) return null;
        try
        {
            var info = new DirectoryInfo(Config);
            var access = info.GetAccessControl();
            //Explicit and inherited rules both count.
            var rules = access.GetAccessRules(true, true, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>().ToList();
            // A member counts as covered only by an Allow rule for their SID that has all Modify
            // bits, inherits to both subfolders and files, and has no propagation flags. A
            // narrower or differently inherited rule does not count, so the rule is added again.
            var missing = members.Where(m => !rules.Any(r => r.AccessControlType == AccessControlType.Allow &&
                r.IdentityReference.Equals(m.Sid) && (r.FileSystemRights & FileSystemRights.Modify) == FileSystemRights.Modify &&
                r.InheritanceFlags == (InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit) &&
                r.PropagationFlags == PropagationFlags.None)).ToList();
            if (missing.Count == 0) return null;
            // Rules are only added to the descriptor that was read. Existing rules for other users
            // stay as they are, and nothing is written when no member is missing.
            foreach (var member in missing)
                access.AddAccessRule(new FileSystemAccessRule(member.Sid,
                    FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData |
                    FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes |
                    FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |
                    FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None,
                    AccessControlType.Allow));
            // A single write covers all missing members, so either all of them get the rule or the
            // catch below reports every member.
            info.SetAccessControl(access);
            return (true, $"Gave {string.Join(", ", missing.Select(m => m.User.Name))} write access to the data folder {Config}.");
        }
        catch (Exception ex)
        {
            return (false,
                $"Could not give {string.Join(", ", members.Select(m => m.User.Name))} write access to the data folder {Config}: " + ex.Message +
                @" Their log entries are not saved until an administrator gives them the right ""Modify"" on the folder.");
        }
    }

    //Kept alive while CYBEVO runs.
    private static FileSystemWatcher? _membersWatcher;

    //---- handing the folder over to another user --------------------------------------------

    /// <summary>
    /// Marks the folder to be handed over to <paramref name="to"/> at <see cref="ApplyPendingTransfer"/>.
    /// </summary>
    public static void RequestTransfer(FolderUser to)
        => WriteValue(TransferValue, to.Sid + "|" + to.Name);

    /// <summary>
    /// Gives the folder to the marked user: this user's license, connectors, settings and run
    /// history go to a free personal folder, and the folder is marked so that the new owner
    /// takes it over at their next launch. Non-null message describes the outcome (also when
    /// it did not happen); null when no handover was marked.
    /// </summary>
    public static string? ApplyPendingTransfer()
    {
        var marked = ReadRaw(TransferValue);
        if (marked is null) return null;
        string? newFolder = null;
        bool ownerWritten = false;
        try
        {
            // The handover mark is cleared before anything else, so a handover that fails or is
            // refused is not tried again at every launch.
            WriteValue(TransferValue, null);
            var parts = marked.Split('|', 2);
            var to = new FolderUser(parts[0], parts.Length > 1 ? parts[1] : parts[0]);
            // Only the user whose SID is in Owner.txt may hand the folder over.
            if (ReadOwner(Config) is not (var sid, _, _) || !string.Equals(sid, CurrentSid(), StringComparison.OrdinalIgnoreCase))
                return $"The data folder {Config} was not handed over to {to.Name}: it does not belong to this user.";
            // The receiving user must have a membership file in the folder, and this user must not
            // be registered as a member of some other folder.
            if (ReadRaw(MemberValue) == "1" || !File.Exists(Path.Combine(Config, UsersFolderName, to.Sid + ".txt")))
                return $"The data folder {Config} was not handed over to {to.Name}: they do not use it.";
            // Everything this user keeps goes into a folder that is new or empty. When a step
            // before Owner.txt is rewritten throws, the catch deletes that folder and Owner.txt is
            // left unchanged.
            newFolder = FreePersonalFolder();
            var shared = Path.Combine(newFolder, "DB", "Shared", FolderKey(Config));
            Directory.CreateDirectory(shared);
            //The settings are copied: the folder keeps its own.
            if (File.Exists(Path.Combine(Config, "Settings.json")))
                File.Copy(Path.Combine(Config, "Settings.json"), Path.Combine(newFolder, "Settings.json"));
            //License and connector settings go with this user.
            foreach (var name in PersonalFiles)
            {
                CopyIfExists(Path.Combine(Config, name), Path.Combine(newFolder, name));
            }
            CopyIfExists(Path.Combine(Db, "RunHistory.db"), Path.Combine(shared, "RunHistory.db"));
            WriteRunState(Path.Combine(shared, "RunState.json"));
            // Owner.txt is rewritten only after every copy has succeeded. Its third line makes the
            // new owner call TakeOver at their next ResolveOwnership.
            File.WriteAllLines(Path.Combine(Config, OwnerFileName), [to.Sid, to.Name, TakeOverMark]);
            ownerWritten = true;
            WriteValue(PersonalValue, newFolder);
            WriteValue(MemberValue, "1");
            // The personal files and the run history are deleted from the shared folder last,
            // after the registry points at the new personal folder. An earlier failure therefore
            // loses nothing.
            foreach (var name in PersonalFiles.Append(@"DB\RunHistory.db"))
                DeleteIfExists(Path.Combine(Config, name));
            return $"Handed the data folder {Config} over to {to.Name}. This user's license, connectors and settings are in {newFolder} now.";
        }
        catch (Exception ex)
        {
            // Once Owner.txt names the new owner the handover stands, and the new personal folder
            // holds this user's only copy, so it is kept.
            if (ownerWritten)
                return $"Handed the data folder {Config} over, but not every step finished: {ex.Message}. This user's license, connectors and settings are in {newFolder}.";
            // Only the folder created by this call is removed. Its null check means a failure
            // before FreePersonalFolder deletes nothing.
            if (newFolder is not null) { try { Directory.Delete(newFolder, true); } catch { } }
            return $"Could not hand the data folder {Config} over: {ex.Message}. It stays this user's.";
        }
    }

    //Makes this user the owner of the data folder and brings their license, connectors,
    //run history and settings in from their personal folder.
    private static string TakeOver()
    {
        var personal = ReadValue(PersonalValue) ?? DefaultConfig;
        try
        {
            if (!SamePath(personal, Config))
            {
                var shared = Path.Combine(personal, "DB", "Shared", FolderKey(Config));
                foreach (var name in PersonalFiles)
                {
                    // Each target file is deleted before the copy. A file that is missing from the
                    // personal folder therefore leaves none behind, instead of keeping the
                    // previous owner's copy.
                    DeleteIfExists(Path.Combine(Config, name));
                    CopyIfExists(Path.Combine(personal, name), Path.Combine(Config, name));
                }
                //This user's run history replaces the folder's.
                DeleteIfExists(Path.Combine(Db, "RunHistory.db"));
                CopyIfExists(Path.Combine(shared, "RunHistory.db"), Path.Combine(Db, "RunHistory.db"));
                MergeSettings(Path.Combine(personal, "Settings.json"), Path.Combine(Config, "Settings.json"));
                // Run state is restored only after the run history has been replaced, and only
                // when WorkflowProfiles.db exists.
                ReadRunState(Path.Combine(shared, "RunState.json"));
            }
            // Owner.txt is rewritten without the takeover line, so the takeover runs once. It is
            // reached even when the personal folder is the data folder itself.
            File.WriteAllLines(Path.Combine(Config, OwnerFileName), [CurrentSid(), CurrentName()]);
            WriteValue(PersonalValue, null);
            WriteValue(MemberValue, null);
            return $"This user owns the data folder {Config} now. License, connectors and settings were taken from {personal}.";
        }
        catch (Exception ex)
        {
            // When copying fails, Owner.txt and the registry are not updated, yet the message
            // still reports ownership.
            return $"This user owns the data folder {Config} now, but the own data could not be taken from {personal} completely: {ex.Message}";
        }
    }

    /// <summary>A free folder in the CYBEVO folder of the documents to keep this user's own data in.</summary>
    private static string FreePersonalFolder()
    {
        var root = Path.Combine(Documents(), "CYBEVO");
        // The candidates are Config, Personal, and Personal2 to Personal99, which makes 100 names
        // in total. When all of them are taken, an IOException is thrown.
        foreach (var name in new[] { "Config", "Personal" }.Concat(Enumerable.Range(2, 98).Select(i => $"Personal{i}")))
        {
            var folder = Path.Combine(root, name);
            // The shared folder itself and any folder inside it are skipped. The trailing
            // backslash keeps "...\Config2" from counting as inside "...\Config".
            if (SamePath(folder, Config) || folder.StartsWith(Path.GetFullPath(Config).TrimEnd('\\') + '\\', StringComparison.OrdinalIgnoreCase)) continue;
            // An existing folder counts as free only when it has no entries at all.
            if (!Directory.Exists(folder) || !Directory.EnumerateFileSystemEntries(folder).Any()) return folder;
        }
        throw new IOException("No free folder in " + root + ".");
    }

    /// <summary>Writes the user's own settings into the folder's settings, keeping the folder's shared settings.</summary>
    private static void MergeSettings(string own, string shared)
    {
        if (!File.Exists(own)) return;
        // Settings that are not a JSON object start from an empty object. Only the names in
        // AppSettings.SharedNames are taken from the folder's settings and override the user's
        // own.
        var target = JsonNode.Parse(File.ReadAllText(own)) as JsonObject ?? [];
        if (File.Exists(shared) && JsonNode.Parse(File.ReadAllText(shared)) is JsonObject sharedSettings)
            foreach (var name in AppSettings.SharedNames)
                if (sharedSettings[name] is { } value) target[name] = value.DeepClone();
        File.WriteAllText(shared, target.ToJsonString());
    }

    //Records whether each workflow is active, together with its modification time.
    private static void WriteRunState(string file)
    {
        var state = new JObject();
        // The ticks are stored as numbers so that ReadRunState can compare them exactly. A null
        // LastModifiedTime is recorded as DateTime.MinValue, which is 0 ticks.
        foreach (var (profile, active, modified, _) in ReadWorkflows())
        {
            state[profile.ToString(CultureInfo.InvariantCulture)] = new JObject
            {
                ["Active"] = active,
                ["Modified"] = modified.Ticks,
            };
        }
        File.WriteAllText(file, state.ToString());
    }

    //Restores each workflow's recorded active state; a workflow changed since the record
    //follows its autostart setting.
    private static void ReadRunState(string file)
    {
        if (!File.Exists(Path.Combine(Db, "WorkflowProfiles.db"))) return;
        var state = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : [];
        using var connection = new Microsoft.Data.Sqlite.SqliteConnection(
            "Data Source=" + Path.Combine(Db, "WorkflowProfiles.db") + ";Pooling=False");
        connection.Open();
        foreach (var (profile, _, modified, server) in ReadWorkflows())
        {
            var own = state[profile.ToString(CultureInfo.InvariantCulture)];
            // The recorded state is used only when the stored ticks equal the workflow's current
            // LastModifiedTime exactly. A workflow that is missing from the record or changed
            // since then takes its autostart setting.
            var active = own?["Modified"]?.Value<long?>() == modified.Ticks
                ? own!["Active"]?.Value<bool?>() ?? false
                : Views.WorkflowStore.ReadAutostart(server);
            using var update = connection.CreateCommand();
            update.CommandText = "UPDATE WorkflowProfiles SET Active = @Active WHERE ID = @ID";
            update.Parameters.AddWithValue("@ID", profile);
            update.Parameters.AddWithValue("@Active", active ? 1 : 0);
            _ = update.ExecuteNonQuery();
        }
    }

    private static List<(int Profile, bool Active, DateTime Modified, string? Server)> ReadWorkflows()
    {
        var result = new List<(int Profile, bool Active, DateTime Modified, string? Server)>();
        var file = Path.Combine(Db, "WorkflowProfiles.db");
        if (!File.Exists(file)) return result;
        using var connection = new Microsoft.Data.Sqlite.SqliteConnection(
            "Data Source=" + file + ";Mode=ReadOnly;Pooling=False");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT ID, Active, LastModifiedTime, WorkflowDefinition FROM WorkflowProfiles";
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            result.Add((
                Convert.ToInt32(reader["ID"]),
                reader["Active"] is not DBNull && Convert.ToInt32(reader["Active"]) == 1,
                reader["LastModifiedTime"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader["LastModifiedTime"]),
                reader["WorkflowDefinition"] as string));
        }
        return result;
    }

    private static void CopyIfExists(string source, string target)
    {
        if (!File.Exists(source)) return;
        Directory.CreateDirectory(Path.GetDirectoryName(target)!);
        File.Copy(source, target, overwrite: true);
    }

    private static void DeleteIfExists(string file)
    {
        if (File.Exists(file)) File.Delete(file);
    }

    /// <summary>Whether the folder is this user's own data folder.</summary>
    public static bool IsOwnFolder(string folder)
    {
        return ReadOwner(folder) is { } owner
            ? string.Equals(owner.Sid, CurrentSid(), StringComparison.OrdinalIgnoreCase)
            : SamePath(folder, Personal) || SamePath(folder, DefaultConfig);
    }

    /// <summary>
    /// Moves the own data folder to the folder queued by <see cref="RequestMove"/>. Returns a message,
    /// also for failures, keeps using the old folder when that fails (<see cref="Config"/> stays).
    /// </summary>
    public static string? ApplyPendingMove()
    {
        var target = ReadValue(PendingValue);
        if (target is null) return null;
        var old = Config;
        try
        {
            // The queued move is cleared first, so a failing move is not retried at each start.
            WriteValue(PendingValue, null);
            if (ReadRaw(MemberValue) == "1")
                return $"The data folder was not moved to {target}: {old} belongs to another user. CYBEVO keeps using {old}.";
            var problem = CheckTarget(target);
            if (problem != MoveProblem.None)
                return $"The data folder was not moved to {target} ({problem}); CYBEVO keeps using {old}.";
            if (Directory.Exists(old))
            {
                // Only the copy's own entries are removed when the copy fails. The old folder
                // stays as it was, and Config still points at it.
                try { CopyFolder(old, target); } //Nothing is deleted until everything was copied.
                catch
                {
                    try
                    {
                        foreach (var entry in Directory.EnumerateFileSystemEntries(target))
                            if (Directory.Exists(entry)) Directory.Delete(entry, true);
                            else File.Delete(entry);
                    }
                    catch { }
                    throw;
                }
            }
            // The registry is updated before the old folder is deleted. A failing delete then
            // leaves only a stale copy behind, never a lost folder.
            WriteValue(DataFolderValue, StoredFolder(target));
            Config = target;
            var cleanup = "";
            try { if (Directory.Exists(old)) Directory.Delete(old, recursive: true); }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                cleanup = " The old folder could not be deleted completely (" + ex.Message + "); delete it by hand.";
            }
            return $"Moved the data folder from {old} to {target}.{cleanup}";
        }
        catch (Exception ex)
        {
            Config = old;
            return $"Could not move the data folder from {old} to {target}: {ex.Message}. CYBEVO keeps using {old}.";
        }
    }

    /// <summary>
    /// Copies settings, license and workflows from the older ProgramData folder into the
    /// data folder, once, and only while it is still empty. Returns a message for the UI,
    /// also for failures: CYBEVO starts with a fresh Config without the data then.
    /// </summary>
    public static string? MigrateLegacy()
    {
        try
        {
            // Any settings file or DB folder in Config stops the migration, so existing data is
            // never overwritten.
            if (File.Exists(Path.Combine(Config, "Settings.json")) || Directory.Exists(Db)) return null;
            if (ReadRaw(MemberValue) == "1") return null; //The registry says Config belongs to another user.
            var source = Legacy;
            var settings = Path.Combine(source, "Settings.json");
            var license = Path.Combine(source, "License.json");
            var db = Path.Combine(source, "DB");
            if (!File.Exists(settings) && !Directory.Exists(db)) return null;
            var parent = Path.GetDirectoryName(Config)!;
            Directory.CreateDirectory(parent);
            //Build beside the target and move the finished folder in, so the target is never half.
            var staging = Path.Combine(parent, ".Config-" + Guid.NewGuid().ToString("N") + ".tmp");
            Directory.CreateDirectory(staging);
            try
            {
                if (File.Exists(settings)) File.Copy(settings, Path.Combine(staging, "Settings.json"));
                if (File.Exists(license)) File.Copy(license, Path.Combine(staging, "License.json"));
                if (Directory.Exists(db)) CopyFolder(db, Path.Combine(staging, "DB"));
                if (!Directory.Exists(Config))
                {
                    // A move within one volume either completes or does not happen, so the target
                    // never holds a partial copy.
                    Directory.Move(staging, Config); //Atomic when staging and target are on one volume.
                }
                else
                {
                    //Another process created the target meanwhile: move the items in, never overwrite.
                    foreach (var file in Directory.GetFiles(staging))
                        File.Move(file, Path.Combine(Config, Path.GetFileName(file)), false);
                    foreach (var directory in Directory.GetDirectories(staging))
                        Directory.Move(directory, Path.Combine(Config, Path.GetFileName(directory)));
                    Directory.Delete(staging, true);
                }
            }
            catch
            {
                try { Directory.Delete(staging, true); } catch { }
                throw;
            }
            return $"Copied the settings, license and workflows from {source} to {Config} (CYBEVO keeps its data per Windows user now).";
        }
        catch (Exception ex)
        {
            return $"Could not copy the data from {Legacy} to {Config}: {ex.Message}. CYBEVO starts without it; copy Settings.json, License.json and the DB folder by hand while CYBEVO is closed.";
        }
    }

    private static void CopyFolder(string source, string target)
    {
        Directory.CreateDirectory(target);
        foreach (var file in Directory.GetFiles(source))
            File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
        // Junctions and symbolic links are skipped, so a link cannot make the copy loop or reach
        // outside the source.
        foreach (var directory in Directory.GetDirectories(source).Where(d => (File.GetAttributes(d) & FileAttributes.ReparsePoint) == 0))
            CopyFolder(directory, Path.Combine(target, Path.GetFileName(directory)));
    }

    /// <summary>
    /// Whether the path is a network path. A path that cannot be checked counts as local.
    /// </summary>
    public static bool IsOnNetwork(string path)
    {
        try
        {
            // A "\\?\" prefix marks a local long path, not a share.
            if (path.StartsWith(@"\\", StringComparison.Ordinal) && !path.StartsWith(@"\\?\", StringComparison.Ordinal)) return true;
            var root = Path.GetPathRoot(path);
            return !string.IsNullOrEmpty(root) && new DriveInfo(root).DriveType == DriveType.Network;
        }
        catch (Exception) { return false; }
    }

    /// <summary>
    /// Waits while the data folder is on a network path and cannot be reached, as happens
    /// shortly after logon. Null for local folders; otherwise true and the time waited once
    /// the folder answers, false on timeout.
    /// </summary>
    public static (bool Ok, TimeSpan Waited)? WaitForNetworkFolder(TimeSpan max)
    {
        if (!IsOnNetwork(Config)) return null;
        var watch = Stopwatch.StartNew();
        while (true)
        {
            //A blocked share can hang the calling thread for the whole network timeout:
            //check in a task with its own bound.
            var probe = Task.Run(() => Directory.Exists(Config));
            // Each probe may take up to 10 s, followed by a 2 s pause. The limit is checked only
            // between probes, so with max set to 30 s the call can return after up to about 42 s.
            if (probe.Wait(TimeSpan.FromSeconds(10)) && probe.Result) return (true, watch.Elapsed);
            if (watch.Elapsed >= max) return (false, watch.Elapsed);
            Thread.Sleep(TimeSpan.FromSeconds(2));
        }
    }

    /// <summary>
    /// Checks that the data folder and the personal folder can be written. Returns the
    /// folder that could not be written, null on success.
    /// </summary>
    public static string? ConfigNotWritable()
    {
        // When the personal folder is the data folder, it is checked only once.
        foreach (var folder in new[] { Config, Personal }.Distinct(StringComparer.OrdinalIgnoreCase))
        {
            try
            {
                Directory.CreateDirectory(folder);
                var probe = Path.Combine(folder, ".write-test-" + Guid.NewGuid().ToString("N"));
                File.WriteAllText(probe, "");
                File.Delete(probe);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                return folder;
            }
        }
        return null;
    }

    //---- switching between CYBEVO's named data folders in the GUI -----------------------------

    /// <summary>
    /// Whether the folder already holds CYBEVO data (settings or databases).
    /// </summary>
    public static bool ContainsData(string folder)
        => File.Exists(Path.Combine(folder, "Settings.json")) || Directory.Exists(Path.Combine(folder, "DB"));

    /// <summary>
    /// Makes an existing data folder the one CYBEVO works with from the next launch: as its
    /// owner when it is this user's folder, as a member otherwise.
    /// </summary>
    public static void UseExisting(string target)
    {
        var folder = Path.GetFullPath(target);
        if (IsMember) ForgetUser(Config); //This user no longer uses the shared folder.
        // The folder's own Owner.txt decides ownership. Without one, the personal folder or the
        // default folder counts as this user's.
        if (IsOwnFolder(folder)) { WriteValue(MemberValue, null); WriteValue(PersonalValue, null); }
        else
        {
            // An owner who becomes a member keeps the current folder as their personal folder. A
            // member switching to another member folder keeps the personal folder they had.
            if (!IsMember) WriteValue(PersonalValue, Config);
            WriteValue(MemberValue, "1");
        }
        WriteValue(PendingValue, null); //A queued move no longer applies.
        WriteValue(DataFolderValue, StoredFolder(folder));
    }

    /// <summary>Makes an empty folder this user's own data folder from the next launch.</summary>
    public static void UseEmpty(string target)
    {
        var folder = Path.GetFullPath(target);
        WriteValue(MemberValue, null);
        WriteValue(PersonalValue, null);
        WriteValue(PendingValue, null);
        WriteValue(DataFolderValue, StoredFolder(folder));
    }

    /// <summary>Switches back to this user's own data folder and queues moving it to <paramref name="target"/>.</summary>
    public static void MoveOwnDataTo(string target)
    {
        UseExisting(Personal);
        RequestMove(target);
    }

    /// <summary>
    /// Remembers the data folders that held workflows. True when the current folder holds no
    /// workflows but held them before, or is not the start folder.
    /// </summary>
    public static bool WorkflowsMissing()
    {
        try
        {
            var folder = Path.GetFullPath(Config).TrimEnd('\\').ToUpperInvariant();
            using var key = Registry.CurrentUser.CreateSubKey(UserKey)!;
            // Paths are kept uppercased and without a trailing backslash, so they match the form
            // used for the current folder.
            var remembered = (key.GetValue(WithWorkflowsValue) as string[] ?? []).ToList();
            if (File.Exists(Path.Combine(Db, "WorkflowProfiles.db")))
            {
                if (!remembered.Contains(folder)) { remembered.Add(folder); key.SetValue(WithWorkflowsValue, remembered.ToArray(), RegistryValueKind.MultiString); }
                return false;
            }
            // A folder other than the start folder that has no workflows also counts as missing
            // them.
            return remembered.Contains(folder) || !SamePath(Config, StartFolder);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private const string WithWorkflowsValue = "DataFoldersWithWorkflows";

    public enum MoveProblem
    {
        None,
        Same,
        NotEmpty,
        Inside,
        NotWritable,
        /// <summary>The folder already holds CYBEVO data (settings or databases), see <see cref="ContainsData"/>.</summary>
        HasData,
    }

    /// <summary>
    /// Decides why a target folder cannot be used, <see cref="MoveProblem.None"/> when it can.
    /// Empty folders only: the own data must not land among someone else's files.
    /// </summary>
    public static MoveProblem CheckTarget(string target)
    {
        if (SamePath(target, Config)) return MoveProblem.Same;
        // Both paths end in a backslash, so "C:\Data2" is not treated as inside "C:\Data".
        var full = Path.GetFullPath(target).TrimEnd('\\') + '\\';
        var active = Path.GetFullPath(Config).TrimEnd('\\') + '\\';
        if (full.StartsWith(active, StringComparison.OrdinalIgnoreCase)) return MoveProblem.Inside;
        try
        {
            var holdsData = ContainsData(target);
            // A folder that holds CYBEVO data may have other entries too. It yields HasData after
            // the write test instead of NotEmpty.
            if (!holdsData && Directory.Exists(target) && Directory.EnumerateFileSystemEntries(target).Any())
                return MoveProblem.NotEmpty;
            Directory.CreateDirectory(target);
            var probe = Path.Combine(target, ".write-test-" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(probe, "");
            File.Delete(probe);
            return holdsData ? MoveProblem.HasData : MoveProblem.None;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
        {
            return MoveProblem.NotWritable;
        }
    }

    /// <summary>
    /// Queues the move in HKCU; <see cref="ApplyPendingMove"/> carries it out at the next start,
    /// before the databases are in use.
    /// </summary>
    public static void RequestMove(string target) => WriteValue(PendingValue, Path.GetFullPath(target));
}

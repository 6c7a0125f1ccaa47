/*
 * Stores connector records in SQLite, split between a per-user database file and an optional
 * shared database file, and resolves them at run time for scripts and the HTTP API.
 * ConnectorRepository maps rows to ConnectorEntity objects. When a record's UseEncryption flag is
 * set, it protects secret columns on write and unprotects them on read through ConnectorCrypto.
 * Shared rows get ids offset by SharedIdBase, so one integer space addresses both files, and the
 * repository converts between that public id and the real row id. ConnectorService owns one
 * repository and one OAuth engine, makes sure the personal table exists before lookups, and
 * refreshes OAuth tokens that are close to expiry. It then turns the entity into JSON so
 * "Name.Path" queries can pick out a value.
 */
using System.Data.Common;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Services
{
    /// <summary>
    /// SQLite store for connectors: one personal file per OS user plus an optional shared file.
    /// </summary>
    public sealed class ConnectorRepository : IConnectorRepository
    {
        public ConnectorRepository()
        {
            // The personal directory is created up front, so opening the personal database never
            // fails on a missing folder. Cache=Shared lets connections in this process share one
            // SQLite cache. The shared file is only located here; OpenAsync creates it lazily.
            var dir = DataPaths.PersonalDb;
            Directory.CreateDirectory(dir);
            _connectionString = $"Data Source={Path.Combine(dir, "ConnectorProfiles.db")};Cache=Shared";
            _sharedFile = Path.Combine(DataPaths.Db, "SharedConnectors.db");
        }

        /// <summary>
        /// Example: 1000005 is row 5 of the shared file, while 5 is row 5 of the personal file.
        /// This split holds only while personal row ids stay below SharedIdBase.
        /// </summary>
        public static bool IsSharedId(int id) => id >= SharedIdBase;

        public async Task InitializeAsync()
        {
            // Only the personal file gets its table here; OpenAsync ensures the shared table every
            // time it opens that file. The flag is static, so this runs once per process across
            // all instances.
            if (_initialized) return;
            // OpenAsync(false) never returns null, which is why the null-forgiving operator below
            // is safe to use.
            using var conn = await OpenAsync(false);
            await CreateTableAsync(conn!);
            _initialized = true;
        }

        public async Task<List<ConnectorEntity>> GetAllAsync()
        {
            var list = new List<ConnectorEntity>();
            // The personal store is read first, then the shared one. The shared store is skipped
            // when its file does not exist yet.
            foreach (var shared in new[] { false, true })
            {
                using var conn = await OpenAsync(shared);
                if (conn is null) continue;
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT * FROM Connectors;";
                using var rd = await cmd.ExecuteReaderAsync();
                while (await rd.ReadAsync())
                    list.Add(Map(rd, shared));
            }
            // The sort mixes personal and shared entries by case-insensitive name. A name present
            // in both stores appears twice.
            list.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            return list;
        }

        public async Task<ConnectorEntity?> GetByIdAsync(int id)
        {
            var shared = IsSharedId(id);
            using var conn = await OpenAsync(shared);
            if (conn is null) return null;
            using var cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT * FROM Connectors WHERE Id=$id LIMIT 1;";
            // The offset is removed before querying the shared file: 1000005 becomes row 5.
            cmd.Parameters.AddWithValue("$id", shared ? id - SharedIdBase : id);
            using var rd = await cmd.ExecuteReaderAsync();
            return await rd.ReadAsync() ? Map(rd, shared) : null;
        }

        /// <summary>Scripts / API lookups: personal first, then shared.</summary>
        public async Task<ConnectorEntity?> GetByNameAsync(string name)
        {
            // Personal is searched first, so a personal connector hides a shared one with the same
            // name. The name is trimmed and compared with SQLite NOCASE, which folds only ASCII
            // letters.
            foreach (var shared in new[] { false, true })
            {
                using var conn = await OpenAsync(shared);
                if (conn is null) continue;
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT * FROM Connectors WHERE Name=$name COLLATE NOCASE LIMIT 1;";
                cmd.Parameters.AddWithValue("$name", name.Trim());
                using var rd = await cmd.ExecuteReaderAsync();
                if (await rd.ReadAsync()) return Map(rd, shared);
            }
            return null;
        }

        public async Task<bool> NameExistsAsync(string name, int excludeId)
        {
            foreach (var shared in new[] { false, true })
            {
                using var conn = await OpenAsync(shared);
                if (conn is null) continue;
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT COUNT(1) FROM Connectors WHERE Name=$name COLLATE NOCASE AND Id<>$id;";
                cmd.Parameters.AddWithValue("$name", name.Trim());
                // The excluded id is only applied in the store it belongs to; the other store gets
                // 0, which AUTOINCREMENT never assigns. Example: excludeId 1000005 queries the
                // personal file with Id<>0 and the shared file with Id<>5.
                cmd.Parameters.AddWithValue("$id", IsSharedId(excludeId) == shared ? excludeId - (shared ? SharedIdBase : 0) : 0);
                // SQLite COUNT comes back as a long, and a null scalar is treated as zero.
                if ((long)(await cmd.ExecuteScalarAsync() ?? 0L) > 0) return true;
            }
            return false;
        }

        public async Task<int> InsertAsync(ConnectorEntity c)
        {
            c.Created = c.Updated = DateTime.UtcNow;
            return await InsertIntoAsync(c);
        }

        private async Task<int> InsertIntoAsync(ConnectorEntity c)
        {
            // With create set, inserting the first shared connector creates the shared file and
            // its table.
            using var conn = await OpenAsync(c.Shared, create: true);
            using var cmd = conn!.CreateCommand();
            cmd.CommandText = "INSERT INTO Connectors\n" +
                "(Name, Provider, BaseUrl, AuthType, OAuthFlow,\n" +
                " ApiKey, ApiKeyHeader, Username, Password,\n" +
                " ClientId, ClientSecret, ScopesCsv, AuthEndpoint, TokenEndpoint,\n" +
                " DeviceAuthEndpoint, RedirectUri,\n" +
                " AccessToken, RefreshToken, TokenType, TokenExpiry, PkceVerifier,\n" +
                " ExtraJson, Created, Updated, UseEncryption)\n" +
                "VALUES\n" +
                "($Name, $Provider, $BaseUrl, $AuthType, $OAuthFlow,\n" +
                " $ApiKey, $ApiKeyHeader, $Username, $Password,\n" +
                " $ClientId, $ClientSecret, $ScopesCsv, $AuthEndpoint, $TokenEndpoint,\n" +
                " $DeviceAuthEndpoint, $RedirectUri,\n" +
                " $AccessToken, $RefreshToken, $TokenType, $TokenExpiry, $PkceVerifier,\n" +
                " $ExtraJson, $Created, $Updated, $UseEncryption);\n" +
                "SELECT last_insert_rowid();";
            // The trailing SELECT in the same command returns the new row id. That id is offset
            // for shared rows: shared row 7 becomes ID 1000007.
            Bind(cmd, c);
            var dbId = (int)(long)(await cmd.ExecuteScalarAsync())!;
            // The entity's ID is overwritten in place, so callers holding the entity see its new
            // public id.
            c.ID = c.Shared ? SharedIdBase + dbId : dbId;
            return c.ID;
        }

        public async Task<bool> UpdateAsync(ConnectorEntity c)
        {
            c.Updated = DateTime.UtcNow;

            // Changed sharing scope: move the row to the other store; the entity gets its new id.
            if (c.Shared != IsSharedId(c.ID))
            {
                // The old id is kept because InsertIntoAsync overwrites c.ID. Inserting before
                // deleting means that if the insert throws, the original row stays. Example:
                // personal 12 is copied into the shared file as 1000003, then row 12 is deleted.
                var old = c.ID;
                await InsertIntoAsync(c);
                await DeleteAsync(old);
                return true;
            }

            using var conn = await OpenAsync(c.Shared);
            // This returns false when the shared file does not exist.
            if (conn is null) return false;
            using var cmd = conn.CreateCommand();
            cmd.CommandText = "UPDATE Connectors SET\n" +
                "    Name=$Name, Provider=$Provider, BaseUrl=$BaseUrl, AuthType=$AuthType, OAuthFlow=$OAuthFlow,\n" +
                "    ApiKey=$ApiKey, ApiKeyHeader=$ApiKeyHeader, Username=$Username, Password=$Password,\n" +
                "    ClientId=$ClientId, ClientSecret=$ClientSecret, ScopesCsv=$ScopesCsv,\n" +
                "    AuthEndpoint=$AuthEndpoint, TokenEndpoint=$TokenEndpoint,\n" +
                "    DeviceAuthEndpoint=$DeviceAuthEndpoint, RedirectUri=$RedirectUri,\n" +
                "    AccessToken=$AccessToken, RefreshToken=$RefreshToken, TokenType=$TokenType,\n" +
                "    TokenExpiry=$TokenExpiry, PkceVerifier=$PkceVerifier,\n" +
                "    ExtraJson=$ExtraJson, Created=$Created, Updated=$Updated, UseEncryption=$UseEncryption\n" +
                "WHERE Id=$Id;";
            Bind(cmd, c);
            // Bind does not add $Id, so the WHERE parameter is added here, with the shared offset
            // removed.
            cmd.Parameters.AddWithValue("$Id", c.Shared ? c.ID - SharedIdBase : c.ID);
            // True only when a row with that id existed and was rewritten.
            return await cmd.ExecuteNonQueryAsync() > 0;
        }

        public async Task<bool> DeleteAsync(int id)
        {
            var shared = IsSharedId(id);
            using var conn = await OpenAsync(shared);
            if (conn is null) return false;
            using var cmd = conn.CreateCommand();
            cmd.CommandText = "DELETE FROM Connectors WHERE Id=$id;";
            cmd.Parameters.AddWithValue("$id", shared ? id - SharedIdBase : id);
            return await cmd.ExecuteNonQueryAsync() > 0;
        }

        private async Task<SqliteConnection?> OpenAsync(bool shared, bool create = false)
        {
            if (!shared)
            {
                var conn = new SqliteConnection(_connectionString);
                await conn.OpenAsync();
                return conn;   // caller disposes
            }
            // Without create, a missing shared file yields null, and readers treat the shared
            // store as empty instead of creating the file.
            if (!File.Exists(_sharedFile) && !create) return null;
            Directory.CreateDirectory(Path.GetDirectoryName(_sharedFile)!);
            var shared_ = new SqliteConnection($"Data Source={_sharedFile}");
            await shared_.OpenAsync();
            // The table is ensured on every open, so a freshly created or empty shared file is
            // usable right away.
            await CreateTableAsync(shared_);
            return shared_;
        }

        private static ConnectorEntity Map(SqliteDataReader r, bool shared)
        {
            // Columns are looked up by name, so the column order of SELECT * does not matter; NULL
            // maps to null.
            string? Str(string col) { var i = r.GetOrdinal(col); return r.IsDBNull(i) ? null : r.GetString(i); }
            int? Int(string col)    { var i = r.GetOrdinal(col); return r.IsDBNull(i) ? null : r.GetInt32(i); }
            // Dates are written by Bind as round-trip "o" strings. RoundtripKind keeps them UTC,
            // and the empty string stored for a missing TokenExpiry fails to parse and comes back
            // as null.
            DateTime? Date(string col) =>
                DateTime.TryParse(Str(col), null, System.Globalization.DateTimeStyles.RoundtripKind, out var d) ? d : null;

            // Missing text columns fall back to "", TokenType to "Bearer", and missing
            // Created/Updated to the current UTC time.
            var c = new ConnectorEntity
            {
                ID          = (Int("Id") ?? 0) + (shared ? SharedIdBase : 0),
                Shared      = shared,
                Name        = Str("Name") ?? "",
                Provider    = Str("Provider") ?? "",
                BaseUrl     = Str("BaseUrl") ?? "",
                AuthType    = (AuthType)(Int("AuthType") ?? 0),
                OAuthFlow   = (OAuth2Flow)(Int("OAuthFlow") ?? 0),
                UseEncryption = Int("UseEncryption") == 1,

                ApiKey      = Str("ApiKey"),
                ApiKeyHeader= Str("ApiKeyHeader"),
                Username    = Str("Username"),
                Password    = Str("Password"),
                ClientId    = Str("ClientId"),
                ClientSecret= Str("ClientSecret"),
                ScopesCsv   = Str("ScopesCsv"),
                AuthEndpoint= Str("AuthEndpoint"),
                TokenEndpoint=Str("TokenEndpoint"),
                DeviceAuthEndpoint = Str("DeviceAuthEndpoint"),
                RedirectUri = Str("RedirectUri"),

                AccessToken = Str("AccessToken"),
                RefreshToken= Str("RefreshToken"),
                TokenType   = Str("TokenType") ?? "Bearer",
                TokenExpiry = Date("TokenExpiry"),
                PkceVerifier= Str("PkceVerifier"),
                ExtraJson   = Str("ExtraJson"),
                Created     = Date("Created") ?? DateTime.UtcNow,
                Updated     = Date("Updated") ?? DateTime.UtcNow
            };
            // Secrets are unprotected with the scope of the store they came from: machine scope
            // for shared rows. The name only labels a failure in the log.
            if (c.UseEncryption)
            {
                c.ApiKey       = ConnectorCrypto.Unprotect(c.ApiKey, c.Name, shared);
                c.Password     = ConnectorCrypto.Unprotect(c.Password, c.Name, shared);
                c.ClientSecret = ConnectorCrypto.Unprotect(c.ClientSecret, c.Name, shared);
                c.AccessToken  = ConnectorCrypto.Unprotect(c.AccessToken, c.Name, shared);
                c.RefreshToken = ConnectorCrypto.Unprotect(c.RefreshToken, c.Name, shared);
                c.PkceVerifier = ConnectorCrypto.Unprotect(c.PkceVerifier, c.Name, shared);
            }
            return c;
        }

        private static void Bind(SqliteCommand cmd, ConnectorEntity c)
        {
            // The name is trimmed on every write, matching the trimmed lookups in GetByNameAsync
            // and NameExistsAsync. Null non-secret fields are stored as "", so they read back as
            // "" rather than null.
            cmd.Parameters.AddWithValue("$Name", c.Name.Trim());
            cmd.Parameters.AddWithValue("$Provider", c.Provider ?? "");
            cmd.Parameters.AddWithValue("$BaseUrl", c.BaseUrl ?? "");
            cmd.Parameters.AddWithValue("$AuthType", (int)c.AuthType);
            cmd.Parameters.AddWithValue("$OAuthFlow", (int)c.OAuthFlow);

            // Each secret column goes through Protect, which stores plaintext or a DPAPI Base64
            // string depending on UseEncryption.
            cmd.Parameters.AddWithValue("$ApiKey", Protect(c.ApiKey, c));
            cmd.Parameters.AddWithValue("$ApiKeyHeader", c.ApiKeyHeader ?? "");
            cmd.Parameters.AddWithValue("$Username", c.Username ?? "");
            cmd.Parameters.AddWithValue("$Password", Protect(c.Password, c));
            cmd.Parameters.AddWithValue("$ClientId", c.ClientId ?? "");
            cmd.Parameters.AddWithValue("$ClientSecret", Protect(c.ClientSecret, c));
            cmd.Parameters.AddWithValue("$ScopesCsv", c.ScopesCsv ?? "");
            cmd.Parameters.AddWithValue("$AuthEndpoint", c.AuthEndpoint ?? "");
            cmd.Parameters.AddWithValue("$TokenEndpoint", c.TokenEndpoint ?? "");
            cmd.Parameters.AddWithValue("$DeviceAuthEndpoint", c.DeviceAuthEndpoint ?? "");
            cmd.Parameters.AddWithValue("$RedirectUri", c.RedirectUri ?? "");

            cmd.Parameters.AddWithValue("$AccessToken", Protect(c.AccessToken, c));
            cmd.Parameters.AddWithValue("$RefreshToken", Protect(c.RefreshToken, c));
            cmd.Parameters.AddWithValue("$TokenType", c.TokenType ?? "Bearer");
            // The expiry is stored as a UTC round-trip string; a null expiry is stored as "",
            // which Map reads back as null.
            cmd.Parameters.AddWithValue("$TokenExpiry", c.TokenExpiry?.ToUniversalTime().ToString("o") ?? "");
            cmd.Parameters.AddWithValue("$PkceVerifier", Protect(c.PkceVerifier, c));
            cmd.Parameters.AddWithValue("$ExtraJson", c.ExtraJson ?? "");
            cmd.Parameters.AddWithValue("$Created", c.Created.ToUniversalTime().ToString("o"));
            cmd.Parameters.AddWithValue("$Updated", c.Updated.ToUniversalTime().ToString("o"));
            // The flag is stored as 1 or 0, and Map treats only 1 as encrypted.
            cmd.Parameters.AddWithValue("$UseEncryption", c.UseEncryption != false ? 1 : 0);
        }

        private static string Protect(string? val, ConnectorEntity c)
        {
            // Unencrypted values are stored as is, with null turned into "".
            if (!c.UseEncryption) return val ?? "";
            // Shared rows use machine scope, so any account on this machine can unprotect them.
            // Personal rows can only be unprotected by the same Windows user.
            return ConnectorCrypto.Protect(val, c.Shared);
        }

        private static async Task CreateTableAsync(SqliteConnection conn)
        {
            using var cmd = conn.CreateCommand();
            // AUTOINCREMENT keeps deleted row ids from being handed out again. The NOCASE index
            // serves the case-insensitive name lookups. The Replace normalizes line endings in the
            // script text.
            cmd.CommandText = @"CREATE TABLE IF NOT EXISTS Connectors (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT NOT NULL,
    Provider TEXT,
    BaseUrl TEXT,
    AuthType INTEGER,
    OAuthFlow INTEGER,

    ApiKey TEXT,
    ApiKeyHeader TEXT,
    Username TEXT,
    Password TEXT,
    ClientId TEXT,
    ClientSecret TEXT,
    ScopesCsv TEXT,
    AuthEndpoint TEXT,
    TokenEndpoint TEXT,
    DeviceAuthEndpoint TEXT,
    RedirectUri TEXT,

    AccessToken TEXT,
    RefreshToken TEXT,
    TokenType TEXT,
    TokenExpiry TEXT,
    PkceVerifier TEXT,
    ExtraJson TEXT,

    Created TEXT,
    Updated TEXT,

    UseEncryption INTEGER
);
CREATE INDEX IF NOT EXISTS IX_Connectors_Name ON Connectors(Name COLLATE NOCASE);".Replace("\r\n", "\n");
            await cmd.ExecuteNonQueryAsync();
        }

        private readonly string _connectionString;
        private readonly string _sharedFile;
        public const int SharedIdBase = 1000000; // shared row Id is (this + database Id)
        /// <summary>
        /// This flag is static, so it is shared by every repository instance in the process.
        /// </summary>
        private static bool _initialized;
    }

    /// <summary>
    /// At-rest protection for connector secrets written to the database (DPAPI, Base64-encoded).
    /// </summary>
    public static class ConnectorCrypto
    {
        // Current user for personal rows, local machine for shared rows.
        private static DataProtectionScope ScopeFor(bool machine) =>
            machine ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;

        /// <summary>
        /// Null or empty input returns "" without calling DPAPI, so a null secret reads back as ""
        /// after a round trip.
        /// </summary>
        public static string Protect(string? plain, bool machine = false)
        {
            if (string.IsNullOrEmpty(plain)) return "";
            var data = Encoding.UTF8.GetBytes(plain);
            // No additional entropy is passed, so only the scope decides who can unprotect the
            // bytes.
            var enc = ProtectedData.Protect(data, null, ScopeFor(machine));
            return Convert.ToBase64String(enc);
        }

        /// <summary>
        /// Owner is used only in the warning message.
        /// </summary>
        public static string Unprotect(string? enc, string owner = "", bool machine = false)
        {
            if (string.IsNullOrEmpty(enc)) return "";
            try
            {
                // Text that is not valid Base64 throws here and ends up in the same catch as a
                // DPAPI failure.
                var data = Convert.FromBase64String(enc);
                var plain = ProtectedData.Unprotect(data, null, ScopeFor(machine));
                return Encoding.UTF8.GetString(plain);
            }
            catch (Exception ex)
            {
                // Never let a wrong/unreadable key crash the UI.
                App.Logger?.Log(LogLevel.Warning, "Connectors",
                    $"Cannot decrypt a secret of '{owner}'", ex.Message);
                // Any failure gives an empty secret, and the entity still loads.
                return "";
            }
        }
    }

    /// <summary>
    /// AuthFailed defaults to false, so plain failures need only Ok and Message.
    /// </summary>
    public sealed record ConnectorTestResult(bool Ok, string Message, bool AuthFailed = false);

    /// <summary>
    /// Single place the rest of the application uses to read connectors at run time.
    /// </summary>
    public sealed class ConnectorService
    {
        /// <summary>
        /// The process-wide instance, so every caller shares one repository and one OAuth engine.
        /// </summary>
        public static ConnectorService Instance { get; } = new();

        /// <summary>
        /// A token that expires within the next 60 seconds counts as invalid and is refreshed
        /// before use.
        /// </summary>
        private static readonly TimeSpan ExpiryMargin = TimeSpan.FromSeconds(60);

        private readonly IConnectorRepository _repo = new ConnectorRepository();
        private readonly IOAuthEngine _engine = new OAuthEngine();
        public IConnectorRepository Repository => _repo;
        public IOAuthEngine Engine => _engine;

        public async Task<ConnectorEntity?> GetByNameAsync(string name)
        {
            // Initialization runs before each lookup; after the first call the static flag makes
            // it return at once.
            await _repo.InitializeAsync();
            return await _repo.GetByNameAsync(name);
        }

        /// <summary>Resolve "Name[.Path]" for scripts and the HTTP API.</summary>
        public async Task<JToken?> ResolveAsync(string path, CancellationToken ct = default)
        {
            if (string.IsNullOrWhiteSpace(path)) return null;

            // The path is split at the first dot only: "Mail.ExtraJson.region" becomes the
            // connector name "Mail" and the token path "ExtraJson.region".
            var parts = path.Trim().Split('.', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            var entity = await GetByNameAsync(parts[0]);
            if (entity is null)
            {
                App.Logger?.Log(LogLevel.Warning, "Connectors", "Resolve",
                    $"No connector named '{parts[0]}'.");
                return null;
            }

            // Keep an OAuth connection usable without forcing the caller to remember.
            if (entity.AuthType == AuthType.OAuth2 && !entity.HasValidToken(ExpiryMargin))
            {
                // A failed refresh is only logged; the connector is still resolved and returned
                // with whatever token it holds.
                var result = await _engine.RefreshAsync(entity, _repo, ct);
                if (!result.Ok)
                    App.Logger?.Log(LogLevel.Warning, "Connectors",
                        $"Token refresh failed for '{entity.Name}'", result.Message);
            }

            // The entity is serialized to a JObject so that any property can be reached with a
            // JSON path.
            var doc = JObject.FromObject(entity);
            // ExtraJson is stored as a string; expose the parsed object too.
            doc["ExtraJson"] = ParseExtra(entity.ExtraJson);

            // With no path the whole document is returned; SelectToken gives null when the path
            // matches nothing.
            return parts.Length == 1 ? doc : doc.SelectToken(parts[1]);
        }

        private static JToken? ParseExtra(string? extra)
        {
            // Blank or invalid JSON becomes an empty object, so path lookups into ExtraJson return
            // null instead of throwing.
            if (string.IsNullOrWhiteSpace(extra)) return new JObject();
            try { return JToken.Parse(extra); }
            catch { return new JObject(); }
        }
    }
}

/*
 * Wraps SSH.NET for SFTP and FluentFTP for FTP and FTPS behind IFtpRemote, so the rest of CYBEVO
 * can list, stat, upload, download, delete and create folders without knowing the transport.
 * FtpRemote.ConnectAsync first resolves the protocol, host and port with Endpoint, then hands them
 * to SftpRemote or FluentRemote. Each of those builds its client and hooks host-key or certificate
 * validation before dialing. On a mismatch it disposes the half-built remote and rethrows with a
 * readable reason. Both remotes turn an empty path into "." and backslashes into "/" before every
 * call.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using FluentFTP;
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>What the right pane shows for one file. Size is <c>-1</c> for folders.</summary>
    public sealed record RemoteItem(string Name, string Path, bool IsDirectory, long Size, DateTime? Modified);

    /// <summary>
    /// The small, cancellable surface CYBEVO needs from a remote: list / stat / upload / download / delete /
    /// mkdir. <c>FluentFTP</c> and <c>SSH.NET</c> are wrapped here.
    /// </summary>
    public static class FtpRemote
    {
        /// <summary>Connect builds the client for the effective protocol, dials, and hands back
        /// the connected remote.</summary>
        public static async Task<IFtpRemote> ConnectAsync(FtpActionDefinition d, CancellationToken ct)
        {
            (string protocol, string host, int port) = Endpoint(d);
            if (host.Length == 0) throw new ArgumentException("Server is empty.");
            // A Timeout of zero or less falls back to 60 seconds, and this single value feeds
            // every connect and read timeout of either client.
            TimeSpan timeout = TimeSpan.FromSeconds(d.Timeout > 0 ? d.Timeout : 60);

            // Endpoint yields only "SFTP", "FTPS" or "FTP", so anything other than SFTP goes to
            // FluentFTP, which picks the TLS mode from the protocol.
            IFtpRemote remote = protocol == "SFTP"
                ? await SftpRemote.ConnectAsync(d, host, port, timeout, ct)
                : await FluentRemote.ConnectAsync(d, protocol, host, port, timeout, ct);
            return remote;
        }

        /// <summary>Which transport, host and port an action definition names.
        /// Server may carry a URL scheme (sftp, ssh, ftps, ftp) or a host:port; an explicit
        /// Protocol wins over the scheme, which wins over the SFTP default. An explicit Port
        /// wins over a port embedded in Server; otherwise each protocol gets its own default
        /// (SFTP 22, implicit FTPS 990, else 21).</summary>
        public static (string protocol, string host, int port) Endpoint(FtpActionDefinition d)
        {
            // A null Server becomes "" so the checks below never see null; ConnectAsync rejects
            // the empty result.
            string host = (d.Server ?? "").Trim();
            string urlScheme = null;     // what the server field said, if it said anything
            int embedded = 0;
            // The "://" test keeps a bare "host:22" from being read as a URI with scheme "host".
            if (host.Contains("://") && Uri.TryCreate(host, UriKind.Absolute, out Uri uri))
            {
                // An unknown scheme yields null, so the host and port are still taken from the
                // URL, but the protocol then comes from Protocol or the SFTP default.
                urlScheme = uri.Scheme.ToLowerInvariant() switch
                {
                    "sftp" or "ssh" => "SFTP",
                    "ftps" => "FTPS",
                    "ftp" => "FTP",
                    _ => null
                };
                host = uri.Host;
                embedded = uri.IsDefaultPort ? 0 : uri.Port;
            }
            else if (host.Count(c => c == ':') == 1 &&
                     int.TryParse(host[(host.IndexOf(':') + 1)..], out int p))
            {
                // Only a single colon followed by an integer is split. "h:2222" gives host "h" and
                // port 2222, while "h:abc" and multi-colon IPv6 text stay whole as the host.
                embedded = p;
                host = host[..host.IndexOf(':')];
            }

            // Protocol matching ignores case and surrounding spaces, and "SSH" is accepted as a
            // synonym for SFTP.
            string proto = (d.Protocol ?? "").Trim().ToUpperInvariant();
            string protocol = proto switch
            {
                "" => urlScheme ?? "SFTP",
                "SFTP" or "SSH" => "SFTP",
                "FTPS" => "FTPS",
                "FTP" => "FTP",
                _ => throw new ArgumentException($"Unknown Protocol '{proto}'. Use SFTP, FTPS or FTP.")
            };

            // Port 990 is used only for FTPS with ImplicitTls; explicit FTPS starts plain on 21
            // like FTP. A Port of 0 or below counts as unset.
            int port = d.Port > 0 ? d.Port
                : embedded > 0 ? embedded
                : protocol == "SFTP" ? 22
                : protocol == "FTPS" && d.ImplicitTls ? 990
                : 21;
            return (protocol, host, port);
        }

        /// <summary>A fingerprint survives being re-typed: colons, dashes, case and a prefix are all in the way.</summary>
        internal static string Hex(string s)
            => new string(s.Where(Uri.IsHexDigit).ToArray()).ToLowerInvariant();

        /// <summary>Folders are shipped with "/". Renci.SshNet reads "\" as one file name, FluentFTP reads it as a path.</summary>
        internal static string Join(string folder, string name)
        {
            // Leading slashes on the name are dropped so joining never yields a double slash. For
            // example, Join("/", "a") gives "/a", and Join("", "a") gives "a".
            name = name.Replace('\\', '/').TrimStart('/');
            folder = folder.Replace('\\', '/');
            if (folder.Length == 0 || folder == ".") return name;
            return folder.TrimEnd('/') + "/" + name;
        }
    }

    // ----------------------------------------------------------- SFTP (SSH.NET, pure managed)

    internal sealed class SftpRemote : IFtpRemote
    {
        /// <summary>
        /// Owned by this instance and released in DisposeAsync.
        /// </summary>
        private readonly SftpClient _client;
        /// <summary>
        /// The authentication methods are kept only so DisposeAsync can dispose those that are
        /// IDisposable, such as the keyboard-interactive handler.
        /// </summary>
        private readonly System.Collections.Generic.List<AuthenticationMethod> _methods;
        public string Protocol => "SFTP";

        /// <summary>SHA256 of the host key the server actually offered. Empty until the
        /// handshake has reached the key exchange.</summary>
        public string ServerFingerprint { get; private set; } = "";

        private SftpRemote(SftpClient client, System.Collections.Generic.List<AuthenticationMethod> methods)
        {
            this._client = client;
            _methods = methods;
        }

        public static async Task<SftpRemote> ConnectAsync(FtpActionDefinition d, string host, int port, TimeSpan timeout, CancellationToken ct)
        {
            string user = d.User ?? "";
            var methods = new System.Collections.Generic.List<AuthenticationMethod>();
            // The key file is read here, so a missing file or a wrong passphrase throws from
            // ConnectAsync before any connection is attempted.
            if (!string.IsNullOrWhiteSpace(d.PrivateKeyFile))
            {
                var key = string.IsNullOrEmpty(d.PrivateKeyPassphrase)
                    ? new PrivateKeyFile(d.PrivateKeyFile.Trim())
                    : new PrivateKeyFile(d.PrivateKeyFile.Trim(), d.PrivateKeyPassphrase);
                methods.Add(new PrivateKeyAuthenticationMethod(user, key));
            }
            if (!string.IsNullOrEmpty(d.Password))
            {
                methods.Add(new PasswordAuthenticationMethod(user, d.Password));
                // Some sshd servers refuse plain "password" and want keyboard-interactive with the same answer.
                var ki = new KeyboardInteractiveAuthenticationMethod(user);
                // Every prompt the server sends, whatever its wording, is answered with the same
                // password.
                ki.AuthenticationPrompt += (_, e) =>
                {
                    foreach (var prompt in e.Prompts) prompt.Response = d.Password;
                };
                methods.Add(ki);
            }
            // With no key and no password, the "none" method is still offered so servers that
            // allow it can accept the login.
            if (methods.Count == 0) methods.Add(new NoneAuthenticationMethod(user));

            // Methods are tried in the order added: key first, then password, then
            // keyboard-interactive.
            var cfg = new ConnectionInfo(host, port, user, methods.ToArray()) { Timeout = timeout };
            var client = new SftpClient(cfg) { OperationTimeout = timeout };
            var remote = new SftpRemote(client, methods);

            // Pinned to the fingerprint: reject a host we were not told about during the handshake.
            string expected = (d.Fingerprint ?? "").Trim();
            bool mismatch = false;
            // This handler runs during the handshake, before authentication. Setting CanTrust to
            // false makes ConnectAsync throw, and the mismatch flag lets the filter below tell
            // that case apart from other failures.
            client.HostKeyReceived += (_, e) =>
            {
                remote.ServerFingerprint = "SHA256:" + e.FingerPrintSHA256;
                // With no Fingerprint configured, any host key is accepted.
                e.CanTrust = expected.Length == 0 || Matches(expected, e);
                mismatch = !e.CanTrust;
            };
            try
            {
                await client.ConnectAsync(ct);
                return remote;
            }
            catch (Exception) when (mismatch)
            {
                // The exception filter only reads the flag, so disposal happens here in the
                // handler, after the filter has chosen the branch.
                await remote.DisposeAsync();
                throw new InvalidOperationException(
                    $"The server's host key {remote.ServerFingerprint} does not match Fingerprint '{expected}'. " +
                    "Connection refused; if the server's key was changed on purpose, update Fingerprint.");
            }
            catch
            {
                await remote.DisposeAsync();
                throw;
            }
        }

        /// <summary>SHA256 apart they differ: SSH.NET hands over unpadded base64, not a hex digest. MD5 stays hex.</summary>
        private static bool Matches(string expected, HostKeyEventArgs e)
        {
            // The SHA256 comparison is exact and case-sensitive because it compares base64 text.
            // Trailing "=" padding is removed to match SSH.NET's unpadded form, so "SHA256:abc="
            // compares as "abc".
            string sha256 = expected.StartsWith("SHA256:", StringComparison.OrdinalIgnoreCase)
                ? expected[7..] : expected;
            if (sha256.Trim().TrimEnd('=') == e.FingerPrintSHA256) return true;

            string md5 = expected.StartsWith("MD5:", StringComparison.OrdinalIgnoreCase)
                ? expected[4..] : expected;
            string hex = FtpRemote.Hex(md5);
            // Only a complete 32-hex-digit MD5 value counts, so a short or partial string never
            // matches by accident.
            return hex.Length == 32 && hex == FtpRemote.Hex(e.FingerPrintMD5);
        }

        public async Task<RemoteItem> GetAsync(string path, CancellationToken ct)
        {
            try
            {
                ISftpFile f = await _client.GetAsync(RemotePath(path), ct);
                // Folders report size -1 to match RemoteItem's convention. A missing path returns
                // null instead of throwing.
                return new RemoteItem(f.Name, f.FullName, f.IsDirectory, f.IsDirectory ? -1 : f.Length, f.LastWriteTimeUtc);
            }
            catch (SftpPathNotFoundException) { return null; }
        }

        public async Task<long?> FileSizeAsync(string path, CancellationToken ct)
        {
            try
            {
                SftpFileAttributes a = await _client.GetAttributesAsync(RemotePath(path), ct);
                // Returns null both for a missing path and for a directory, so callers cannot tell
                // those two cases apart.
                return a.IsDirectory ? null : a.Size;
            }
            catch (SftpPathNotFoundException) { return null; }
        }

        public async Task<System.Collections.Generic.List<RemoteItem>> ListAsync(string folder, CancellationToken ct)
        {
            var items = new System.Collections.Generic.List<RemoteItem>();
            await foreach (ISftpFile f in _client.ListDirectoryAsync(RemotePath(folder), ct))
            {
                string n = f.Name;
                // Directory listings include the "." and ".." entries, which are not real
                // children.
                if (n == "." || n == "..") continue;
                // SSH.NET tells a link's own type and size, not what it points at; a link
                // whose target is gone is left out of the list.
                bool isDir = f.IsDirectory;
                long size = f.Length;
                if (f.IsSymbolicLink)
                {
                    try
                    {
                        // Reading the attributes at the link's own path resolves the link to its
                        // target's type and size. The timestamp added below is still the link's
                        // own.
                        SftpFileAttributes a = await _client.GetAttributesAsync(f.FullName, ct);
                        isDir = a.IsDirectory;
                        size = a.Size;
                    }
                    catch (SftpPathNotFoundException) { continue; }
                }
                else if (!f.IsDirectory && !f.IsRegularFile)
                {
                    continue;   // devices, fifos, sockets: nothing to put in the list
                }
                // Size is forced to -1 for folders, including links that resolve to folders.
                items.Add(new RemoteItem(f.Name, f.FullName, isDir, isDir ? -1 : size, f.LastWriteTimeUtc));
            }
            return items;
        }

        public async Task UploadAsync(string localFile, string remoteFile, CancellationToken ct)
        {
            // Opened read-only with FileShare.Read, so other readers can keep the local file open
            // during the upload.
            await using var fs = new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, useAsync: true);
            await _client.UploadFileAsync(fs, RemotePath(remoteFile), true, null, ct);
        }

        public async Task DownloadAsync(string remoteFile, string localFile, CancellationToken ct)
        {
            // FileMode.Create truncates an existing local file before any remote data arrives.
            await using var fs = new FileStream(localFile, FileMode.Create, FileAccess.Write, FileShare.None, 81920, useAsync: true);
            await _client.DownloadFileAsync(RemotePath(remoteFile), fs, ct);
        }

        public Task DeleteFileAsync(string remoteFile, CancellationToken ct)
            => _client.DeleteFileAsync(RemotePath(remoteFile), ct);

        public async Task CreateDirectoryAsync(string folder, CancellationToken ct)
        {
            folder = folder.Replace('\\', '/');
            // A leading "/" is kept so absolute paths stay absolute. For example, "/a/b" is built
            // as "/a", then "/a/b", and each level is created only if it is absent.
            string current = folder.StartsWith('/') ? "/" : "";
            foreach (string part in folder.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                current = FtpRemote.Join(current, part);
                // The "." segment is skipped for the existence check but is still part of
                // "current", so "a/./b" tests "a" and then "a/./b".
                if (part == ".") continue;
                if (await _client.ExistsAsync(current, ct)) continue;
                await _client.CreateDirectoryAsync(current, ct);
            }
        }

        /// <summary>
        /// An empty path maps to "." so the server's current directory is used instead of an empty
        /// request.
        /// </summary>
        private static string RemotePath(string p) => p.Replace('\\', '/') is { Length: > 0 } r ? r : ".";

        public ValueTask DisposeAsync()
        {
            // Disconnect errors are swallowed so that the client and the authentication methods
            // are still disposed.
            try { if (_client.IsConnected) _client.Disconnect(); } catch { }
            _client.Dispose();
            foreach (IDisposable m in _methods.OfType<IDisposable>()) m.Dispose();
            return ValueTask.CompletedTask;
        }
    }

    // ------------------------------------------------------------ FTP / FTPS (FluentFTP)

    internal sealed class FluentRemote : IFtpRemote
    {
        private readonly AsyncFtpClient _client;
        public string Protocol { get; }

        /// <summary>SHA256 of the certificate the server presented, whether or not it was
        /// accepted — a refused file server should be pinnable from its own explanation.
        /// Empty until TLS has been negotiated.</summary>
        public string ServerFingerprint { get; private set; } = "";

        private FluentRemote(AsyncFtpClient client, string protocol)
        {
            this._client = client;
            Protocol = protocol;
        }

        public static async Task<FluentRemote> ConnectAsync(FtpActionDefinition d, string protocol, string host, int port, TimeSpan timeout, CancellationToken ct)
        {
            // FluentFTP takes milliseconds; the 60-second default becomes 60000.
            int ms = (int)timeout.TotalMilliseconds;
            var cfg = new FtpConfig
            {
                EncryptionMode = protocol == "FTPS"
                    ? (d.ImplicitTls ? FtpEncryptionMode.Implicit : FtpEncryptionMode.Explicit)
                    : FtpEncryptionMode.None,
                DataConnectionType = d.PassiveMode ? FtpDataConnectionType.PASV : FtpDataConnectionType.AutoActive,
                ConnectTimeout = ms,
                ReadTimeout = ms,
                DataConnectionConnectTimeout = ms,
                DataConnectionReadTimeout = ms,
                // Trust is decided in ValidateCertificate below.
                ValidateAnyCertificate = false
            };

            // A blank User logs in anonymously and ignores any Password.
            var cred = string.IsNullOrWhiteSpace(d.User)
                ? new System.Net.NetworkCredential("anonymous", "anonymous@")
                : new System.Net.NetworkCredential(d.User, d.Password ?? "");

            var client = new AsyncFtpClient(host, cred, port, cfg);
            var remote = new FluentRemote(client, protocol);
            // The pin is reduced to lowercase hex digits so it can be compared with the hex
            // thumbprints computed below.
            string expected = FtpRemote.Hex(d.Fingerprint ?? "");
            // Set by the validation callback only when it refuses, so the catch filter below can
            // replace the library's generic failure with this reason.
            string refused = null;
            client.ValidateCertificate += (_, e) =>
            {
                X509Certificate cert = e.Certificate;
                // The pin is the SHA256 thumbprint: what an operator reads off a certificate
                // viewer, and what CYBEVO prints when it refuses. The SHA-1 thumbprint stays
                // accepted alongside it.
                string fingerprint = cert.GetCertHashString(System.Security.Cryptography.HashAlgorithmName.SHA256).ToLowerInvariant();
                // With no argument, GetCertHashString returns the SHA-1 thumbprint, so a pinned
                // SHA-1 value is also accepted.
                string sha1 = cert.GetCertHashString().ToLowerInvariant();
                // The displayed form is uppercase hex pairs joined by colons, for example "ab12"
                // becomes "AB:12". It is set before the accept decision, so a refused
                // certificate's fingerprint is still available.
                remote.ServerFingerprint = string.Join(":", Enumerable
                    .Range(0, fingerprint.Length / 2)
                    .Select(i => fingerprint.Substring(i * 2, 2))).ToUpperInvariant();
                if (expected.Length > 0)
                {
                    // When a pin is set, it alone decides; chain and name errors are ignored if
                    // the thumbprint matches.
                    e.Accept = expected == fingerprint || expected == sha1;
                    if (!e.Accept) refused = $"The server's certificate {remote.ServerFingerprint} does not match Fingerprint '{d.Fingerprint}'.";
                }
                else
                {
                    // Without a pin, the certificate must pass normal policy checks unless
                    // IgnoreCertificateErrors is set.
                    e.Accept = d.IgnoreCertificateErrors || e.PolicyErrors == System.Net.Security.SslPolicyErrors.None;
                    if (!e.Accept) refused = $"The server's certificate is not trusted ({e.PolicyErrors}): {cert.Subject}. " +
                                             "Pin it with Fingerprint, or set IgnoreCertificateErrors.";
                }
            };
            try
            {
                await client.Connect(ct);
                return remote;
            }
            catch (Exception) when (refused != null)
            {
                // Disposal runs before the new exception is thrown, so the client never outlives a
                // refused connection.
                await remote.DisposeAsync();
                throw new InvalidOperationException(refused + " Connection refused.");
            }
            catch
            {
                await remote.DisposeAsync();
                throw;
            }
        }

        public async Task<RemoteItem> GetAsync(string path, CancellationToken ct)
        {
            path = RemotePath(path);
            // The name is the last path segment with trailing slashes ignored, so "pub/" gives
            // "pub".
            string name = path.TrimEnd('/').Split('/').Last();
            // The directory check comes first, and folders get size -1 and no timestamp without
            // any further round trip.
            if (await _client.DirectoryExists(path, ct)) return new RemoteItem(name, path, true, -1, null);
            if (!await _client.FileExists(path, ct)) return null;
            long size = await _client.GetFileSize(path, -1, ct);
            DateTime? modified = null;
            try
            {
                DateTime m = await _client.GetModifiedTime(path, ct);
                // DateTime.MinValue is treated as "no time known" and becomes null. A server error
                // from the modified-time query also leaves it null, but cancellation is still
                // rethrown.
                if (m != DateTime.MinValue) modified = m;
            }
            catch (Exception ex) when (ex is not OperationCanceledException) { /* MDTM not offered */ }
            return new RemoteItem(name, path, false, size, modified);
        }

        public async Task<long?> FileSizeAsync(string path, CancellationToken ct)
        {
            path = RemotePath(path);
            if (!await _client.FileExists(path, ct)) return null;
            return await _client.GetFileSize(path, -1, ct);
        }

        public async Task<System.Collections.Generic.List<RemoteItem>> ListAsync(string folder, CancellationToken ct)
        {
            // Only files and directories are kept from the listing, so links and other entries are
            // dropped. As with SFTP, "." and ".." are also removed.
            var items = await _client.GetListing(RemotePath(folder), ct);
            return items
                .Where(i => i.Type is FtpObjectType.File or FtpObjectType.Directory)
                .Where(i => i.Name != "." && i.Name != "..")
                .Select(i => new RemoteItem(i.Name, i.FullName, i.Type == FtpObjectType.Directory,
                    i.Type == FtpObjectType.Directory ? -1 : i.Size,
                    i.Modified == DateTime.MinValue ? (DateTime?)null : i.Modified))
                .ToList();
        }

        public async Task UploadAsync(string localFile, string remoteFile, CancellationToken ct)
        {
            // An existing remote file is overwritten. A status other than Success is turned into
            // an IOException so callers do not need to inspect FtpStatus.
            FtpStatus r = await _client.UploadFile(localFile, RemotePath(remoteFile), FtpRemoteExists.Overwrite, false, FtpVerify.None, token: ct);
            if (r != FtpStatus.Success) throw new IOException($"The server did not accept the upload ({r}).");
        }

        public async Task DownloadAsync(string remoteFile, string localFile, CancellationToken ct)
        {
            // Overwrites the local file. A non-success status becomes an IOException, matching how
            // upload failures are reported.
            FtpStatus r = await _client.DownloadFile(localFile, RemotePath(remoteFile), FtpLocalExists.Overwrite, FtpVerify.None, token: ct);
            if (r != FtpStatus.Success) throw new IOException($"The download did not complete ({r}).");
        }

        public Task DeleteFileAsync(string remoteFile, CancellationToken ct)
            => _client.DeleteFile(RemotePath(remoteFile), ct);

        public async Task CreateDirectoryAsync(string folder, CancellationToken ct)
        {
            folder = RemotePath(folder);
            // An existing folder returns early. The second argument to CreateDirectory asks
            // FluentFTP to create missing parent folders too.
            if (folder != "." && await _client.DirectoryExists(folder, ct)) return;
            await _client.CreateDirectory(folder, true, ct);
        }

        private static string RemotePath(string p) => p.Replace('\\', '/') is { Length: > 0 } r ? r : ".";

        public async ValueTask DisposeAsync()
        {
            try
            {
                // Disconnect failures are ignored so that Dispose always runs.
                if (_client.IsConnected) await _client.Disconnect();
            }
            catch { }
            _client.Dispose();
        }
    }
}

using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace CYBEVO.Plugins.Actions
{
    // Windows allows only one sign-in per server. A run writes and reads many files in a row; for each of them Windows would sign in again and
    // refuse while another run holds the server with a different user. A sign-in therefore stays with the run that made it until the run ends,
    // and every file of the run that names the same server uses the same one.
    // Local paths are not connected, and a second run with the same user and password uses the connection the first one opened.
    public static class SmbShare
    {
        /// <summary>
        /// RESOURCETYPE_DISK, the kind of resource for a file share.
        /// </summary>
        const int ResourceTypeDisk = 1;
        const int ErrorAccessDenied = 5;              //  ERROR_ACCESS_DENIED: account known, this folder not allowed
        const int ErrorBadNetPath = 53;               //  ERROR_BAD_NETPATH: server or share not found
        const int ErrorBadNetName = 67;               //  ERROR_BAD_NET_NAME
        const int ErrorInvalidPassword = 86;          //  ERROR_INVALID_PASSWORD
        /// <summary>
        /// Windows refuses a second sign-in to one server under a different user while the first is
        /// connected.
        /// </summary>
        const int ErrorSessionCredentialConflict = 1219;  //  a credential conflict with an existing session
        const int ErrorLogonFailure = 1326;           //  ERROR_LOGON_FAILURE: wrong user or password

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private sealed class NetResource
        {
            public int Scope;
            public int Type;
            public int DisplayType;
            public int Usage;
            public string? LocalName;
            public string? RemoteName;
            public string? Comment;
            public string? Provider;
        }

        [DllImport("mpr.dll", EntryPoint = "WNetAddConnection2W", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NetResource resource, string? password, string? user, int flags);

        [DllImport("mpr.dll", EntryPoint = "WNetCancelConnection2W", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string name, int flags, bool force);

        //  \\server\share of a path, one lock per share ('\\?\UNC\' long names count too; plain '\\?\' or '\\.\' names are no server)
        public static string? ShareRoot(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return null;
            var full = path.Trim().Replace('/', '\\');
            // Strips the eight characters of the long UNC prefix, so \\?\UNC\srv\share and
            // \\srv\share give the same root and share one lock.
            if (full.StartsWith(@"\\?\UNC\", System.StringComparison.OrdinalIgnoreCase)) full = @"\\" + full.Substring(8);
            else if (full.StartsWith(@"\\?\") || full.StartsWith(@"\\.\")) return null;
            // Drive letters and relative paths need no sign-in.
            if (!full.StartsWith(@"\\")) return null;
            // Empty entries are dropped, so \\srv\\share\dir still gives \\srv\share; with fewer
            // than two parts there is no share to connect.
            var parts = full.Substring(2).Split('\\', System.StringSplitOptions.RemoveEmptyEntries);
            return parts.Length < 2 ? null : @"\\" + parts[0] + @"\" + parts[1];
        }

        // One sign-in per share root. While its count is above 0, a request for the same root with the same user and password
        // shares it; another user is refused. When the count reaches 0 the connection is cancelled.
        static readonly Dictionary<string, Session> Sessions = new(System.StringComparer.OrdinalIgnoreCase);

        private sealed class Session
        {
            public int Count;
            public string User = "";
            public string Password = "";
        }

        private sealed class Release : System.IDisposable
        {
            private readonly string _root;
            private readonly Session _session;
            private int _released;

            public Release(string root, Session session)
            {
                _root = root;
                _session = session;
            }

            public void Dispose()
            {
                // Makes Dispose idempotent, so a second call cannot take the count down twice.
                if (System.Threading.Interlocked.Exchange(ref _released, 1) == 1) return;
                lock (_session)
                {
                    // Other holders still use the sign-in; only the last one cancels it.
                    if (--_session.Count > 0) return;
                    // The password is cleared once nothing holds the sign-in, so the next run
                    // signs in again rather than matching against the old one.
                    _session.Password = "";
                    // Without force, Windows does not close the connection while files on it are
                    // still open; the result is ignored.
                    WNetCancelConnection2(_root, 0, false);
                }
            }
        }

        private sealed class All : System.IDisposable
        {
            private readonly List<System.IDisposable> _items;
            public All(List<System.IDisposable> items) => _items = items;
            /// <summary>
            /// Releases every share the call to Connect opened, in the order they were opened.
            /// </summary>
            public void Dispose() { foreach (var item in _items) item.Dispose(); }
        }

        private sealed class Nothing : System.IDisposable
        {
            /// <summary>
            /// Returned where there is nothing to release, so callers can always dispose the
            /// result.
            /// </summary>
            public static readonly Nothing Instance = new();
            public void Dispose() { }
        }

        // Connects the shares named by the paths with the given
        // login; paths without a server (local, own computer) and a login without user are left alone.
        // The run holds the sign-in until every part of the run has released it. If a sign-in Windows already has blocks the
        // user, the error says so, with the way out shown.
        public static System.IDisposable Connect(IEnumerable<string> paths, string? user, string? password, List<string> warnings)
        {
            // Without a user the run uses whatever access Windows already has.
            if (string.IsNullOrWhiteSpace(user)) return Nothing.Instance;
            // Paths on the same share produce one root, so a share is opened once per call. For
            // example, \\srv\a\x.txt and \\SRV\A\y.txt give a single root.
            var roots = paths.Select(ShareRoot).OfType<string>().Distinct(System.StringComparer.OrdinalIgnoreCase).ToList();
            var holds = new List<System.IDisposable>();
            try
            {
                // The user is trimmed before it is compared with the stored one, so a stray space
                // does not count as another user.
                foreach (var root in roots) holds.Add(Open(root, user.Trim(), password ?? "", warnings));
            }
            catch
            {
                // If one share fails, the shares already opened are released so their counts stay
                // correct.
                foreach (var hold in holds) hold.Dispose();
                throw;
            }
            return new All(holds);
        }

        private static System.IDisposable Open(string root, string user, string password, List<string> warnings)
        {
            Session session;
            lock (Sessions)
            {
                // The dictionary lock covers only the lookup; the sign-in runs under the session's
                // own lock, so a slow server does not block the other shares.
                if (!Sessions.TryGetValue(root, out session!)) Sessions[root] = session = new Session();
            }
            lock (session)
            {
                //  while the sign-in lives, only the same user and password may share it (Windows keeps one
                //  sign-in per server), and the count counts the holders
                if (session.Count > 0)
                {
                    // The user name is compared without case, as Windows does; the password must
                    // match exactly.
                    if (!string.Equals(session.User, user, System.StringComparison.OrdinalIgnoreCase) || session.Password != password)
                        throw new System.IO.IOException($"{root} is in use by another run signed in as '{session.User}'. Windows allows one sign-in per server at a time: use the same user, or run them one after the other.");
                    session.Count++;
                    return new Release(root, session);
                }
                var resource = new NetResource { Type = ResourceTypeDisk, RemoteName = root };
                // Flags 0: the connection is not remembered for the next logon.
                var result = WNetAddConnection2(resource, password, user, 0);
                if (result == ErrorSessionCredentialConflict)
                {
                    //  Windows already has a sign-in for the server with another user: if that one can open the share it is used
                    //  as it is and left to its owner, else the run fails with the way out
                    if (System.IO.Directory.Exists(root))
                    {
                        warnings.Add($"{root}: Windows is already connected to this server with another user; that connection was used, not '{user}'.");
                        // The connection belongs to someone else, so nothing is counted and
                        // nothing is cancelled later.
                        return Nothing.Instance;
                    }
                    throw new System.IO.IOException($"{root}: Windows is already connected to this server with another user, and that user cannot open the share. Disconnect it (net use), or address the server by another name (IP address or full name) for this user.", result);
                }
                // On failure the session stays at 0, so the next request tries again.
                if (result != 0) throw Failure(root, user, result);
                session.User = user;
                session.Password = password;
                session.Count = 1;
                return new Release(root, session);
            }
        }

        private static System.IO.IOException Failure(string root, string user, int code)
        {
            var reason = code switch
            {
                ErrorInvalidPassword or ErrorLogonFailure => $"the server rejected user '{user}' or the password",
                ErrorBadNetPath => "the server was not found or does not answer (name, network, firewall, SMB turned off)",
                ErrorBadNetName => "the server has no share by this name",
                ErrorAccessDenied => $"user '{user}' has no access to this share",
                _ => new Win32Exception(code).Message
            };
            var message = $"{root}: {reason} (error {code}).";
            // A wrong login gets its own exception type, so callers can tell bad credentials apart
            // from network errors.
            if (code == ErrorInvalidPassword || code == ErrorLogonFailure) return new SmbSignInException(message, code);
            return new System.IO.IOException(message, code);
        }
    }
}

using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Transfers files over SFTP, FTPS or plain FTP. Server: host, host:port or an sftp:// / ftps:// / ftp:// URL
    /// (Port 0 = 22 / 21 / 990). Upload takes local files, folders and wildcards separated by ; into a remote
    /// folder; Download writes into a local folder; List and Delete work on a remote path. Filter narrows the
    /// files (*.pdf;*.xml), IfExists is Overwrite, Skip or Error and NewName may use %filename%, %extension%,
    /// %yyyy% … or %random% (8 random characters). Fingerprint is the SFTP host key (SHA256:…) or the FTPS
    /// certificate hash. The response lists the transferred files with sizes and errors.
    /// </summary>
    public class FtpActionDefinition : IHasSchema
    {
        /// <summary>
        /// Empty means the scheme of a URL in Server decides, and SFTP when there is none.
        /// </summary>
        public string Protocol { get; set; } = "";
        public string Server { get; set; } = "";
        /// <summary>
        /// 0 picks the protocol default: 22 for SFTP, 21 for FTP and 990 for FTPS.
        /// </summary>
        public int Port { get; set; }
        public string User { get; set; } = "";
        public string Password { get; set; } = "";
        public string PrivateKeyFile { get; set; } = "";
        public string PrivateKeyPassphrase { get; set; } = "";
        /// <summary>
        /// An SFTP host key in SHA256:… form or an FTPS certificate hash.
        /// </summary>
        public string Fingerprint { get; set; } = "";
        /// <summary>
        /// Applies only to FTPS.
        /// </summary>
        public bool ImplicitTls { get; set; }
        /// <summary>
        /// Applies only to FTP and FTPS.
        /// </summary>
        public bool IgnoreCertificateErrors { get; set; }
        /// <summary>
        /// Applies only to FTPS.
        /// </summary>
        public bool PassiveMode { get; set; } = true;
        public int Timeout { get; set; } = 60;
        public string Operation { get; set; } = "Upload";
        /// <summary>
        /// Upload takes several local entries separated by ;, while other operations take a single
        /// remote path.
        /// </summary>
        public string Source { get; set; } = "";
        public string Destination { get; set; } = "";
        public bool Recursive { get; set; }
        /// <summary>
        /// Several patterns are separated by ;, as in *.pdf;*.xml.
        /// </summary>
        public string Filter { get; set; } = "*";
        public bool Move { get; set; }
        /// <summary>
        /// One of Overwrite, Skip or Error, matched as a string.
        /// </summary>
        public string IfExists { get; set; } = "Overwrite";
        /// <summary>
        /// Tokens such as %filename%, %extension% and %yyyy% build the target name; %random% gives
        /// 8 random characters.
        /// </summary>
        public string NewName { get; set; } = "";

        public JObject InputSchema => JObject.FromObject(new
        {
            Protocol = "SFTP | FTPS | FTP (empty = from the URL in Server, else SFTP)",
            Server = "string (host, host:port or sftp:// / ftps:// / ftp:// URL)",
            Port = "int (0 = 22 / 21 / 990)",
            User = "string",
            Password = "string",
            PrivateKeyFile = "string (SFTP)",
            PrivateKeyPassphrase = "string (SFTP)",
            Fingerprint = "string (SHA256:… host key or FTPS certificate hash)",
            ImplicitTls = "bool (FTPS)",
            IgnoreCertificateErrors = "bool (FTP/FTPS)",
            PassiveMode = "bool (FTPS)",
            Timeout = "int (seconds)",
            Operation = "Upload | Download | List | Delete",
            Source = "string (Upload: local files/folders/wildcards separated by ;  others: remote path)",
            Destination = "string (Upload: remote folder  Download: local folder)",
            Filter = "string (*.pdf;*.xml)",
            Recursive = "bool",
            IfExists = "Overwrite | Skip | Error",
            Move = "bool",
            NewName = "string (%filename%, %filenamewithoutextension%, %extension%, %yyyy% …, %random% = 8 random characters)"
        });

        /// <summary>
        /// Results holds transfer outcomes and Files holds listing entries; the three counts
        /// summarise the Results statuses.
        /// </summary>
        public JObject OutputSchema => new()
        {
            ["Response"] = new JObject
            {
                ["Results"] = new JArray { new JObject { ["Source"] = "string", ["Destination"] = "string", ["Size"] = "long", ["Status"] = "OK | Skipped | Error", ["Message"] = "string" } },
                ["Files"] = new JArray { new JObject { ["Name"] = "string", ["Path"] = "string", ["Size"] = "long", ["Modified"] = "DateTime" } },
                ["SuccessCount"] = "int", ["SkippedCount"] = "int", ["ErrorCount"] = "int"
            },
            ["Status"] = new JObject { ["State"] = "Running | Completed | Failed", ["StartTime"] = "DateTime", ["EndTime"] = "DateTime", ["ElapsedSeconds"] = "double" },
            ["Meta"] = new JObject { ["Host"] = "string", ["Protocol"] = "string", ["Server"] = "string", ["Fingerprint"] = "string" }
        };
    }
}

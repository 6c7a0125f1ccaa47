/*
 * Async contract for a remote file store that reports a protocol and a server fingerprint and can
 * get, size, list, upload, download and delete files and create folders. Every operation takes a
 * CancellationToken, and the interface is IAsyncDisposable, so instances are released with
 * DisposeAsync or await using.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CYBEVO.Plugins.Actions
{
    public interface IFtpRemote : IAsyncDisposable
    {
        string Protocol { get; }
        string ServerFingerprint { get; }
        Task<RemoteItem> GetAsync(string path, CancellationToken ct);
        /// <summary>
        /// Returns long?, so a size can be absent rather than a number.
        /// </summary>
        Task<long?> FileSizeAsync(string path, CancellationToken ct);
        Task<List<RemoteItem>> ListAsync(string folder, CancellationToken ct);
        Task UploadAsync(string localFile, string remoteFile, CancellationToken ct);
        Task DownloadAsync(string remoteFile, string localFile, CancellationToken ct);
        Task DeleteFileAsync(string remoteFile, CancellationToken ct);
        Task CreateDirectoryAsync(string folder, CancellationToken ct);
    }
}

/*
 * Turns an input that names an existing file into that file's content: Base64 for a .pdf, text for
 * any other file. Any other input comes back unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;

namespace CYBEVO.Plugins.Actions
{
    public static class Helper
    {
        public static async Task<string?> LoadContentFromFileAsync(string? input, CancellationToken ct = default)
        {
            if (string.IsNullOrWhiteSpace(input)) return input;
            try
            {
                if (System.IO.File.Exists(input))
                {
                    var ext = System.IO.Path.GetExtension(input).ToLowerInvariant();
                    if (ext == ".pdf")
                    {
                        var bytes = await System.IO.File.ReadAllBytesAsync(input, ct);
                        return Convert.ToBase64String(bytes);
                    }
                    return await System.IO.File.ReadAllTextAsync(input, ct);
                }
            }
            catch
            {
            }
            // A missing file, a read error or a cancellation all fall through to here, so the
            // caller gets the original string back.
            return input;
        }
    }
}

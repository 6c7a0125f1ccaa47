#nullable enable

using System.IO;

namespace CYBEVO.Plugins.Actions;

/// <summary>
/// A network share refused the sign-in.
/// </summary>
public sealed class SmbSignInException : IOException
{
    /// <summary>
    /// code becomes the exception's HResult.
    /// </summary>
    public SmbSignInException(string message, int code) : base(message, code) { }
}

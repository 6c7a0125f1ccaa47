using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using CYBEVO.Services.Mcp;
namespace CYBEVO.Services.Assistant
{
    /// <summary>Kind of an attachment.</summary>
    public enum AttachmentKind { Image, Pdf, Text }
}

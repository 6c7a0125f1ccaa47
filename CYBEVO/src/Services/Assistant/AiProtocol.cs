/*
 * Enum choosing between the Anthropic and OpenAi protocols.
 */
using System.Net.Http;
using Newtonsoft.Json.Linq;
using CYBEVO.Services.Mcp;
using System.Security.Cryptography;
namespace CYBEVO.Services.Assistant
{
    public enum AiProtocol { Anthropic, OpenAi }
}

using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using CYBEVO.Services.Mcp;
namespace CYBEVO.Services.Assistant
{
    /// <summary>
    /// Kind of an entry in the assistant conversation.
    /// </summary>
    public enum EntryKind { User, Model, Tool, Note, Error }

    /// <summary>Answer of the user to a tool call.</summary>
    public enum Approval { Deny, Once, Always }

    /// <summary>What the engine asks of its host. The engine does not touch the UI 
    /// directly so the same engine runs under tests (stub) and in the app (dialogs).
    /// </summary>
    public interface IAssistantHost
    {
        /// <summary>Shows an answer to the user.</summary>
        void ShowText(string text);

        /// <summary>Announces a tool call (name + parameters).</summary>
        void ShowToolCall(McpTool tool, JObject arguments);

        /// <summary>Asks the user's consent for the call.</summary>
        Task<Approval> ConfirmAsync(McpTool tool, JObject arguments);
    }
}

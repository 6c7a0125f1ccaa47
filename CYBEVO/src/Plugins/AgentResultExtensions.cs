/*
 * Lets an AgentResult be handled as a JObject by parsing the JSON string that its ToJson(false)
 * call produces.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WinRT;

namespace CYBEVO.Plugins
{
    public static class AgentResultExtensions
    {
        public static JObject ToJObject(this AgentResult res)
        {
            return JObject.Parse(res.ToJson(false));
        }
    }
}

/*
 * Action contracts: IAction adds error and warning policies and WithParameters to IAgent.
 * ICompositeAction exposes sub-actions, INestedActions exposes nested ActionJson entries, and
 * AIOutputMode picks Text or Json.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions
{
    public enum AIOutputMode
    {
        Text,
        Json
    }

    public interface IAction : IAgent
    {
        OnErrorPolicy OnErrorPolicy { get; set; }
        OnWarningPolicy OnWarningPolicy { get; set; }
        IAction WithParameters(JObject parameters);
    }

    public interface ICompositeAction : IAction
    {
        List<IAction> SubActions { get; }
    }

    public interface INestedActions
    {
        IEnumerable<ActionJson> NestedActions { get; }
    }
}

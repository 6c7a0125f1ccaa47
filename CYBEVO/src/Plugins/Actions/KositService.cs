/*
 * Declares two enums: KositStartProblem names how starting can fail, with None for no problem, and
 * KositProbeResult names what a probe saw: ready, an HTTP status, a failed connection or a
 * timeout.
 */
using Microsoft.UI.Xaml.Automation;
using Newtonsoft.Json.Linq;
using Quartz.Util;
using CYBEVO.Views;
using System.IO;
using System.Net.Http;
using System.Reflection.Metadata;
using System.Text.Json.Nodes;
using static System.Net.Mime.MediaTypeNames;
using Path = System.IO.Path;
namespace CYBEVO.Plugins.Actions
{
    public enum KositStartProblem
    {
        None,
        StartupTimeout,
        Unreachable,
        Exited,
        Other
    }
    public enum KositProbeResult
    {
        Ready,
        HttpStatus,
        ConnectionFailed,
        TimedOut
    }
}

namespace CYBEVO.Plugins.Actions
{
    public sealed partial class CodeAction
    {
        /// <summary>
        /// The text a failed script leaves in Status.Errors: the script's own error with its line (the wrapper puts the
        /// code on the first line, so the line is the script's), or why the engine stopped it.
        /// </summary>
        private static string ErrorText(Exception ex, int timeoutSeconds) => ex switch
        {
            Jint.Runtime.JavaScriptException js => $"{Clean(js.Message)} (line {js.Location.Start.Line})",
            TimeoutException => $"The script ran longer than {timeoutSeconds} s and was stopped.",
            Jint.Runtime.RecursionDepthOverflowException => $"The script's recursion went deeper than {MaxRecursion} calls and was stopped.",
            _ => ex.Message
        };
    }
}

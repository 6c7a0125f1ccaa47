namespace CYBEVO.Plugins.Actions
{
    using Newtonsoft.Json.Linq;
    using System;

    /// <summary>
    /// The values you choose for a Save as step.
    ///
    /// The step opens the Save as dialog, so a person picks where the file goes, and the file is copied or moved there.
    /// Left alone, the dialog stays up until somebody answers. With <c>Wait</c> set to Timeout, it closes by itself after
    /// <c>TimeoutSeconds</c>.
    /// </summary>
    public class SaveAsActionDefinition : IHasSchema
    {
        /// <summary>
        /// Copy or Move, matched without regard to case or surrounding spaces; empty counts as Copy
        /// and any other word stops the step.
        /// </summary>
        public string Operation { get; set; } = "Copy";

        /// <summary>
        /// May name several files, but the step takes exactly one; none or more than one fails it.
        /// </summary>
        public JToken? Source { get; set; }

        /// <summary>
        /// A folder that does not exist only adds a warning, and the dialog opens where it last
        /// saved.
        /// </summary>
        public string Folder { get; set; } = "";

        /// <summary>
        /// Without an extension, the name takes the source file's extension.
        /// </summary>
        public string FileName { get; set; } = "";

        public string Title { get; set; } = "";

        /// <summary>
        /// UntilAnswer or Timeout; empty counts as UntilAnswer.
        /// </summary>
        public string Wait { get; set; } = "UntilAnswer";

        /// <summary>
        /// Read only with Wait: Timeout, and then it must be more than 0.
        /// </summary>
        public int TimeoutSeconds { get; set; } = 120;

        /// <summary>
        /// Continue or Fail; a timeout counts here the same as a cancel.
        /// </summary>
        public string IfCancelled { get; set; } = "Continue";

        /// <inheritdoc />
        public JObject InputSchema => JObject.FromObject(new
        {
            Source = "string (the one file to save, e.g. {{FilePath}})",
            Operation = "Copy | Move (Move removes the file from its old place)",
            Folder = "optional string (folder the dialog opens in; empty = the folder used last time)",
            FileName = "optional string (suggested name; %filename%, %filenamewithoutextension%, %extension%, %yyyy% %MM% %dd% …, {now:yyyy-MM-dd}, {{Action.Path}}; without an extension the file keeps its own; empty = the file's own name)",
            Title = "optional string (dialog title)",
            Wait = "UntilAnswer | Timeout (UntilAnswer: the run waits until the user saves or cancels; Timeout: the dialog closes by itself after TimeoutSeconds)",
            TimeoutSeconds = "int (only with Wait: Timeout; default 120)",
            IfCancelled = "Continue | Fail (when the user cancels or the time runs out; Continue: Response.Outcome says Cancelled or TimedOut)",
        });

        /// <inheritdoc />
        public JObject OutputSchema => JObject.FromObject(new
        {
            Response = new
            {
                Outcome = "Saved | Cancelled | TimedOut",
                Path = "string (the file the user saved; empty when not saved)",
                FileName = "string",
                Folder = "string",
                Source = "string"
            },
            Status = new
            {
                State = "Completed | Failed",
                Errors = "array<string>",
                Warnings = "array<string>"
            }
        });
    }
}

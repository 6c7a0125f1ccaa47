using CYBEVO.Services;
using System;
using Windows.Storage;

namespace CYBEVO.Plugins.Triggers
{
    /// <summary>
    /// Trigger that fires when a *.pdf file appears in the spool folder of a CYBEVO PDF printer (see <see cref="PdfPrinter.FolderOf"/>).
    /// <para/>
    /// The definition is the <see cref="FileTrigger"/> one, with two differences: Pool is filled in automatically from the chosen printer, and Filter is
    /// always *.pdf. All the rest is inherited unchanged from FileTrigger.
    /// <para/>
    /// Definition: { "Name": "Printer", "Printer": "My PDF printer" } - "Printer" names an existing CYBEVO PDF printer (Printers page).
    /// </summary>
    public sealed class PrinterTrigger : FileTrigger
    {
        public override string AgentType => "Printer";
        public override string Version => "1.0.0";

        public override Newtonsoft.Json.Linq.JObject InputSchema
        {
            get
            {
                var schema = new Newtonsoft.Json.Linq.JObject
                {
                    ["Printer"] = "string (name of a CYBEVO PDF printer, see the Printers page)"
                };
                // The base FileTrigger schema is reused so new FileTrigger fields show up here
                // too; Pool and Filter are dropped because Complete always sets them from the
                // printer.
                foreach (var p in Definition.InputSchema.Properties())
                {
                    if (p.Name is not ("Pool" or "Filter"))
                        schema[p.Name] = p.Value;
                }
                return schema;
            }
        }

        protected override void Complete(FileTriggerDefinition def)
        {
            // A null or all-blank Printer counts as not chosen and is rejected before any folder
            // lookup.
            var printer = def.Printer?.Trim() ?? "";
            if (printer.Length == 0)
            {
                throw new InvalidOperationException("No printer chosen: set Printer to one of the CYBEVO PDF printers (Printers page).");
            }

            // A null result from FolderOf means no such printer exists, so the trigger fails at
            // setup instead of watching no folder at all.
            def.Pool = PdfPrinter.FolderOf(printer) ?? throw new InvalidOperationException(
                $"There is no CYBEVO PDF printer \"{printer}\". Create it on the Printers page, or choose another one.");
            // Filter is set after Pool, so any Filter value in the definition is always
            // overwritten.
            def.Filter = "*.pdf"; // the travelling file is the PDF itself: it is what the printer saves into the spool folder
        }
    }
}

/*
 * Lets a user edit an XRechnung invoice through a generated form and shows live JSON and XML
 * previews with a checklist of validation results. The form is built from the field and group
 * definitions in XRechnungCatalog, and every input writes straight into the shared `_invoice` JSON
 * tree. Each edit restarts a short debounce timer that calls Refresh, which does the following: it
 * prunes a copy of the tree, validates it, and builds the CII XML from it. The toolbar handlers
 * replace the whole tree through LoadInvoice, which always rebuilds the form before refreshing.
 * Saving validates first and writes either the XML or the pruned JSON.
 */
using System.Globalization;
using System.Text;
using CYBEVO.Global;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Cutom;
using CYBEVO.Plugins.Actions;
using CYBEVO.Services;
using WinRT.Interop;
using WinUIEditor;

namespace CYBEVO.Views;

/// <summary>
/// Form-based entry for an XRechnung (EN 16931 + KoSIT rules). The form keeps a
/// JSON snapshot keyed by business term and, for validation and the saved file,
/// renders it to a CII XML.
/// </summary>
public sealed partial class XRechnungPage : UserControl
{
    private const string CustomizationId = @"urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_3.0";
    private const string ProfileId = @"urn:fdc:peppol.eu:2017:poacc:billing:01:1.0";

    /// <summary>
    /// Set once by the first Loaded event, so that later Loaded events do not reload the sample and
    /// discard the user's edits.
    /// </summary>
    private bool _loaded;
    /// <summary>
    /// While true, Set and ScheduleRefresh do nothing, so that events raised while controls are
    /// being created do not write back into the tree or start a refresh.
    /// </summary>
    private bool _building;
    /// <summary>
    /// A one-shot debounce timer: each change restarts it, so Refresh runs once, 250 ms after the
    /// last of a burst of edits.
    /// </summary>
    private readonly DispatcherQueueTimer _refresh;
    /// <summary>
    /// Refresh tells errors from warnings by comparing against this exact brush instance, so error
    /// items must be created with RequiredBrush.
    /// </summary>
    private static readonly SolidColorBrush RequiredBrush = (SolidColorBrush)Application.Current.Resources["RedBrush"];
    private static readonly SolidColorBrush WarningBrush = (SolidColorBrush)Application.Current.Resources["YellowBrush"];
    private static readonly SolidColorBrush OkBrush = (SolidColorBrush)Application.Current.Resources["GreenBrush"];
    /// <summary>
    /// This is null when the resource is missing; the label and header runs then keep their default
    /// foreground.
    /// </summary>
    private static Brush? SecondaryBrush => Application.Current.Resources.TryGetValue("TextFillColorSecondaryBrush", out var b) ? b as Brush : null;
    /// <summary>
    /// This is the live tree that the form's inputs write into directly. It can hold empty strings
    /// and empty group objects, which Snapshot strips out.
    /// </summary>
    private JObject _invoice = new JObject();

    public XRechnungPage()
    {
        InitializeComponent();
        // The timer is created on the current thread's dispatcher queue, so Tick and therefore
        // Refresh run on the UI thread.
        _refresh = DispatcherQueue.GetForCurrentThread().CreateTimer();
        _refresh.Interval = TimeSpan.FromMilliseconds(250);
        _refresh.IsRepeating = false;
        _refresh.Tick += (_, _) => Refresh();
        SubtitleText.Text = Loc.Format("XR_Subtitle","XRechnung 3.0.2 (KoSIT, 20.06.2024)");
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (_loaded) return;
        _loaded = true;
        // Only the XML preview is made read-only; SetText keeps whatever ReadOnly state an editor
        // has.
        XmlEditor.Editor.ReadOnly = true;
        LoadInvoice(XRechnungCatalog.SampleInvoice());
    }

    /// <summary>The app's main window, used as the owner of the file picker.</summary>
    private Window? HostWindow => PubStrings.MainWindow;

    // ---------------------------------------------------------------------
    // Data <-> form
    // ---------------------------------------------------------------------

    private void LoadInvoice(JObject invoice)
    {
        // The form controls hold references to objects inside this tree, so the form must be
        // rebuilt whenever the tree is replaced.
        _invoice = invoice;
        RebuildForm();
        Refresh();
    }

    /// <summary>Deep copy with empty values (incl. empty group objects) pruned away.</summary>
    private JObject Snapshot()
    {
        // The pruning works on a clone because the form still refers to the empty objects in
        // `_invoice`; removing them there would cut those inputs off from the tree.
        var clone = (JObject)_invoice.DeepClone();
        Prune(clone);
        return clone;
    }

    /// <summary>
    /// This works bottom-up: children are pruned before their parent is tested. An object that
    /// becomes empty that way is removed too. For example, {"A":{"B":"  "},"C":[{}]} reduces to {}.
    /// </summary>
    private static void Prune(JToken token)
    {
        switch (token)
        {
            case JObject obj:
                // The loop iterates over a copied list because properties are removed from the
                // object during the loop.
                foreach (var prop in obj.Properties().ToList())
                {
                    Prune(prop.Value);
                    if (IsEmpty(prop.Value))
                        prop.Remove();
                }

                break;
            case JArray arr:
                foreach (var item in arr.ToList())
                {
                    Prune(item);
                    if (IsEmpty(item))
                        item.Remove();
                }

                break;
        }
    }

    /// <summary>
    /// A value counts as empty if it is a null, or a string that is null or whitespace. A container
    /// counts as empty if it has no children. Numbers, booleans and the value 0 are never empty.
    /// </summary>
    private static bool IsEmpty(JToken t) => t switch
    {
        JValue v => v.Type == JTokenType.Null ||
                    (v.Type == JTokenType.String && string.IsNullOrWhiteSpace((string?)v.Value)),
        JContainer c => !c.HasValues,
        _ => false
    };

    private void ScheduleRefresh()
    {
        // Refreshes are skipped while the form is being built; LoadInvoice calls Refresh directly
        // once the build is done.
        if (_building) return;
        // Stopping the timer before starting it resets the countdown, so only the last edit in a
        // burst triggers a refresh.
        _refresh.Stop();
        _refresh.Start();
    }

    /// <summary>Re-renders the JSON preview, the XML (+ validation) and the checklist.</summary>
    private void Refresh()
    {
        // Everything below works on the pruned snapshot; the JSON preview never shows the empty
        // placeholders.
        var inv = Snapshot();
        SetText(JsonEditor, inv.ToString(Formatting.Indented));

        var items = new List<XRechnungValidationItem>();

        var validation = XRechnungCatalog.Validate(inv);
        // Validation errors come first in the list, then any XML build error, then the warnings.
        items.AddRange(validation.Errors.Select(e => new XRechnungValidationItem("✖ " + e, RequiredBrush)));

        // The builder fills this list with messages for content it left out; they are shown as
        // warnings.
        var suppressed = new List<string>();
        try
        {
            var xml = CiiInvoiceBuilder.Build(inv, CustomizationId, ProfileId, suppressed: suppressed);
            SetText(XmlEditor, xml.Declaration + Environment.NewLine + xml);
        }
        catch (Exception ex)
        {
            SetText(XmlEditor, "");
            items.Add(new XRechnungValidationItem("✖ XML: " + ex.Message, RequiredBrush));
        }

        items.AddRange(validation.Warnings.Concat(suppressed)
            .Select(w => new XRechnungValidationItem("⚠ " + w, WarningBrush)));

        ValidationList.ItemsSource = items;

        // For example, two validation errors, one XML exception and three warnings give errors = 3
        // and warnings = 3.
        var errors = items.Count(i => i.Brush == RequiredBrush);
        var warnings = items.Count - errors;
        ValidationSummary.Text = errors == 0 && warnings == 0
            ? Loc.Get("XR_Valid")
            : Loc.Format("XR_ValidationSummary",errors,warnings);
        ValidationIcon.Glyph = errors > 0 ? "\uEA39" : warnings > 0 ? "\uE7BA" : "\uE73E";
        ValidationIcon.Foreground = errors > 0 ? RequiredBrush : warnings > 0 ? WarningBrush : OkBrush;
    }

    /// <summary>Updates the read-only previews without losing their scroll position.</summary>
    private static void SetText(CodeEditorControl control, string text)
    {
        var editor = control.Editor;
        // If the text is unchanged the editor is left untouched, so an identical refresh does not
        // reset its scroll position.
        if (editor.GetText(editor.Length) == text) return;
        var wasReadOnly = editor.ReadOnly;
        // ReadOnly is lifted for the write and then restored to its earlier value.
        editor.ReadOnly = false;
        // The first visible line is saved and restored around SetText, so the view stays where the
        // user had scrolled.
        var first = editor.FirstVisibleLine;
        editor.SetText(text);
        editor.FirstVisibleLine = first;
        editor.ReadOnly = wasReadOnly;
    }

    // ---------------------------------------------------------------------
    // Form construction
    // ---------------------------------------------------------------------

    private void RebuildForm()
    {
        // The finally block resets `_building` even if building a control throws, so later edits
        // still reach the tree.
        _building = true;
        try
        {
            FormHost.Children.Clear();
            // Document-level fields are the catalog fields of the root path "", bound directly to
            // the invoice object; this expander is always open.
            FormHost.Children.Add(MakeExpander(Header("BT-1 … BT-20",Loc.Get("XR_DocumentGroup"), true, null),
                FieldGrid("", _invoice), open: true));
            foreach (var group in XRechnungCatalog.TopLevelGroups)
            {
                // The group with Id BG-2 is not given its own control here.
                if (group.Id == "BG-2")
                    continue;
                FormHost.Children.Add(GroupControl(group, _invoice));
            }
        }
        finally
        {
            _building = false;
        }
    }

    /// <summary>A group either maps to a sub-object or, for repeatables, to an array of sub-objects.</summary>
    private UIElement GroupControl(XRechnungGroup g, JObject parent)
    {
        if (g.Repeating)
            return RepeatingGroup(g, parent);

        // A missing or non-object value is replaced by a new empty object in the parent, so the
        // inputs built below write into the tree. Snapshot removes it again if it stays empty.
        var child = parent[g.Key] as JObject ?? new JObject();
        if (parent[g.Key] is not JObject)
            parent[g.Key] = child;
        // A group starts expanded when it is required or already holds a value.
        var open = g.Required || XRechnungCatalog.HasValue(child);
        return MakeExpander(Header(g.Id, g.Name, g.Required, g.Description), GroupContent(g, child), open);
    }

    private StackPanel GroupContent(XRechnungGroup g, JObject obj)
    {
        var body = new StackPanel { Spacing = 8 };
        var fields = FieldGrid(g.Path, obj);
        // A group that has no direct fields gets no grid, only its child groups.
        if (fields.Children.Count > 0)
            body.Children.Add(fields);
        // Child groups are bound to this group's object, so their data nests under it.
        foreach (var child in XRechnungCatalog.ChildGroups(g.Path))
            body.Children.Add(GroupControl(child, obj));
        return body;
    }

    /// <summary>
    /// The group's key is turned into a JArray; each object entry in it gets its own expander with
    /// a delete button, and an add button appends a new entry.
    /// </summary>
    private UIElement RepeatingGroup(XRechnungGroup g, JObject parent)
    {
        var arr = parent[g.Key] as JArray;
        if (arr is null)
        {
            // A single object becomes the first entry.
            arr = parent[g.Key] is JObject single ? new JArray(single) : new JArray();
            parent[g.Key] = arr;
        }

        var items = new StackPanel { Spacing = 6 };

        // This local function rebuilds every entry from the current array. Because of that, entry
        // numbers are renumbered after an add or delete.
        void Rebuild()
        {
            items.Children.Clear();
            for (var i = 0; i < arr.Count; i++)
            {
                // Non-object entries get no editor but stay in the array, so numbering still
                // follows array positions.
                if (arr[i] is not JObject child)
                    continue;
                // Each button handler captures its own copy of the loop position.
                var index = i;

                var remove = new Button
                {
                    Content = new FontIcon { Glyph = "\uE74D", FontSize = 12 },
                    Padding = new Thickness(6, 4, 6, 4),
                    HorizontalAlignment = HorizontalAlignment.Right
                };
                ToolTipService.SetToolTip(remove, Loc.Get("Common_Delete"));
                remove.Click += (_, _) =>
                {
                    // The index refers to the array as it was when the entries were last rebuilt;
                    // Rebuild runs straight after the removal, so the indexes are renewed.
                    arr.RemoveAt(index);
                    // `_building` is set while the entries are rebuilt so that creating the new
                    // inputs does not write back into the tree.
                    _building = true;
                    try { Rebuild(); }
                    finally { _building = false; }
                    ScheduleRefresh();
                };

                var header = new Grid { ColumnSpacing = 8 };
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                var title = Header($"{g.Id} #{index + 1}", g.Name, false, g.Description);
                Grid.SetColumn(remove, 1);
                header.Children.Add(title);
                header.Children.Add(remove);

                items.Children.Add(MakeExpander(header, GroupContent(g, child), open: true));
            }
        }

        var add = new Button { Content = Loc.Format("XR_Add",g.Id), Margin = new Thickness(0, 2, 0, 0) };
        add.Click += (_, _) =>
        {
            // The new entry is an empty object. It stays in `_invoice` but is pruned from the
            // snapshot until one of its fields gets a value.
            arr.Add(new JObject());
            _building = true;
            try { Rebuild(); }
            finally { _building = false; }
            ScheduleRefresh();
        };

        var content = new StackPanel { Spacing = 6 };
        content.Children.Add(items);
        content.Children.Add(add);
        Rebuild();

        var heading = Header(g.Id, g.Name, g.Required, g.Description);
        heading.Margin = new Thickness(4, 6, 0, 0);
        var stack = new StackPanel { Spacing = 4 };
        stack.Children.Add(heading);
        stack.Children.Add(content);
        return stack;
    }

    // ---------------------------------------------------------------------
    // Field rows
    // ---------------------------------------------------------------------

    private Grid FieldGrid(string groupPath, JObject obj)
    {
        // The grid has a fixed 230-pixel label column and a star-sized input column, with one
        // auto-height row per catalog field of this path.
        var grid = new Grid { ColumnSpacing = 12, RowSpacing = 6 };
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(230) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        var row = 0;
        foreach (var f in XRechnungCatalog.FieldsOf(groupPath))
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var label = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap, FontSize = 13 };
            label.Inlines.Add(new Microsoft.UI.Xaml.Documents.Run { Text = f.Id + "  ", Foreground = SecondaryBrush, FontSize = 11 });
            label.Inlines.Add(new Microsoft.UI.Xaml.Documents.Run { Text = f.Name });
            // An asterisk marks fields that are always required and fields that are required only
            // together with their parent group.
            if (f.Required || f.RequiredWithParent)
                label.Inlines.Add(new Microsoft.UI.Xaml.Documents.Run { Text = " *", Foreground = RequiredBrush, FontWeight = FontWeights.Bold });
            ToolTipService.SetToolTip(label, Tooltip(f));

            // Fields that have an option list get an editable combo box; all other fields get a
            // text box.
            FrameworkElement input = f.Options is null ? TextInput(f, obj) : ComboInput(f, obj);
            ToolTipService.SetToolTip(input, Tooltip(f));

            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            Grid.SetRow(input, row);
            Grid.SetColumn(input, 1);
            grid.Children.Add(label);
            grid.Children.Add(input);
            row++;
        }

        return grid;
    }

    private static string Tooltip(XRechnungField f)
    {
        var sb = new StringBuilder();
        // The tooltip starts with the Id, the name, and the type and cardinality in brackets. The
        // description and example follow, each after a blank line, when they are present.
        sb.Append(f.Id).Append(' ').Append(f.Name).Append("  [").Append(f.Type).Append(", ").Append(f.Cardinality).Append(']');
        if (f.RequiredWithParent && !f.Required)
            sb.Append("  (").Append(Loc.Format("XR_RequiredWith",f.ParentKey)).Append(')');
        if (!string.IsNullOrEmpty(f.Description))
            sb.AppendLine().AppendLine().Append(f.Description);
        if (!string.IsNullOrEmpty(f.Example))
            sb.AppendLine().AppendLine().Append(Loc.Get("XR_Example")).Append(": ").Append(f.Example);
        return sb.ToString();
    }

    private TextBox TextInput(XRechnungField f, JObject obj)
    {
        // Only the fields with these Ids get a multiline box that accepts Enter and wraps.
        var multiline = f.Id is "BT-20" or "BT-22" or "BT-33" or "BT-127" or "BT-154";
        var box = new TextBox
        {
            Text = Current(obj, f.Key),
            PlaceholderText = f.Example,
            AcceptsReturn = multiline,
            TextWrapping = multiline ? TextWrapping.Wrap : TextWrapping.NoWrap,
            MinHeight = multiline ? 60 : 32
        };
        // Every keystroke writes the trimmed text into the object; Set ignores the call while the
        // form is being built.
        box.TextChanged += (_, _) => Set(obj, f.Key, box.Text);
        return box;
    }

    private ComboBox ComboInput(XRechnungField f, JObject obj)
    {
        var combo = new ComboBox
        {
            IsEditable = true,
            ItemsSource = f.Options,
            Text = Current(obj, f.Key),
            PlaceholderText = f.Example,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        combo.SelectionChanged += (_, _) =>
        {
            if (combo.SelectedItem is not string item)
                return;
            // Only the text before the first space is stored. For example, an option "A1 Some
            // label" stores and displays "A1".
            var code = item.Split(' ')[0];
            Set(obj, f.Key, code);
            combo.Text = code;
        };
        // Typed text is committed when submitted; marking the event handled keeps the combo from
        // treating it as a selection.
        combo.TextSubmitted += (_, e) =>
        {
            Set(obj, f.Key, e.Text);
            e.Handled = true;
        };
        // Leaving the box also commits its text, so values typed without pressing Enter are not
        // lost.
        combo.LostFocus += (_, _) => Set(obj, f.Key, combo.Text);
        return combo;
    }

    /// <summary>
    /// Non-null values are formatted with the invariant culture, so 19.5 shows as "19.5" whatever
    /// the user's locale. Missing values, nulls and containers show as "".
    /// </summary>
    private static string Current(JObject obj, string key) =>
        obj[key] is JValue { Type: not JTokenType.Null } v
            ? v.ToString(CultureInfo.InvariantCulture)
            : "";

    private void Set(JObject obj, string key, string text)
    {
        if (_building)
            return;
        // Input is trimmed, and blank input removes the key instead of storing an empty string.
        var value = text.Trim();
        if (value.Length == 0)
            obj.Remove(key);
        else
            obj[key] = value;
        ScheduleRefresh();
    }

    private TextBlock Header(string id, string name, bool required, string? tooltip)
    {
        var header = new TextBlock { FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap };
        header.Inlines.Add(new Microsoft.UI.Xaml.Documents.Run { Text = id + "  ", Foreground = SecondaryBrush, FontSize = 12 });
        header.Inlines.Add(new Microsoft.UI.Xaml.Documents.Run { Text = name });
        if (required)
            header.Inlines.Add(new Microsoft.UI.Xaml.Documents.Run { Text = " *", Foreground = RequiredBrush, FontWeight = FontWeights.Bold });
        if (!string.IsNullOrEmpty(tooltip))
            ToolTipService.SetToolTip(header, tooltip);
        return header;
    }

    private static Expander MakeExpander(UIElement header, UIElement content, bool open)
    {
        return new Expander
        {
            Header = header,
            Content = content,
            IsExpanded = open,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Stretch
        };
    }

    // ---------------------------------------------------------------------
    // Toolbar
    // ---------------------------------------------------------------------

    private void LoadExample_Click(object sender, RoutedEventArgs e) =>
        LoadInvoice(XRechnungCatalog.SampleInvoice());

    private void Clear_Click(object sender, RoutedEventArgs e)
    {
        // Keep one (empty) position so the item grid is there to fill in.
        var fresh = new JObject { ["BG25"] = new JArray(new JObject()) };
        LoadInvoice(fresh);
    }

    private void Calculate_Click(object sender, RoutedEventArgs e)
    {
        // Totals are computed on the pruned copy, which then becomes the new tree. The form is
        // rebuilt over it, with the empty placeholders created again as needed.
        var inv = Snapshot();
        XRechnungCatalog.CalculateTotals(inv);
        LoadInvoice(inv);
    }

    private void Tab_Click(object sender, RoutedEventArgs e)
    {
        var showXml = sender == XmlTab;
        JsonTab.IsChecked = !showXml;
        XmlTab.IsChecked = showXml;
        JsonEditor.Visibility = showXml ? Visibility.Collapsed : Visibility.Visible;
        XmlEditor.Visibility = showXml ? Visibility.Visible : Visibility.Collapsed;
        // The apply button is shown only with the JSON tab, because it reads the JSON editor.
        ApplyJsonButton.Visibility = showXml ? Visibility.Collapsed : Visibility.Visible;
    }

    /// <summary>Loads the JSON preview back into the form (e.g. after hand editing).</summary>
    private async void ApplyJson_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var root = JObject.Parse(JsonEditor.Editor.GetText(JsonEditor.Editor.Length));
            // Accept the full automation button format as well as a bare invoice object.
            var invoice = root["InitialData"]?["Invoice"] as JObject
                          ?? root["Invoice"] as JObject
                          ?? root;
            LoadInvoice(invoice);
        }
        catch (Exception ex)
        {
            // Invalid JSON leaves the current tree and form unchanged and only shows the parse
            // error.
            await Dialog.D1(XamlRoot, LogLevel.Error, Loc.Get("Workflow_InvalidJson"), ex.Message, ex.ToString());
        }
    }

    private void Copy_Click(object sender, RoutedEventArgs e)
    {
        // The text is copied from whichever preview tab is currently checked.
        var control = XmlTab.IsChecked == true ? XmlEditor : JsonEditor;
        var package = new Windows.ApplicationModel.DataTransfer.DataPackage();
        package.SetText(control.Editor.GetText(control.Editor.Length));
        Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(package);
    }

    private async void SaveXml_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var inv = Snapshot();
            var validation = XRechnungCatalog.Validate(inv);
            // An invalid invoice stops the save before the file picker opens, and the dialog lists
            // every validation error.
            if (!validation.IsValid)
            {
                // Tell the user that the XML could not be generated.
                await Dialog.D1(XamlRoot, LogLevel.Warning, Loc.Get("XR_PageTitle/Text"), Loc.Format("XR_CannotSave",validation.Errors.Count),
                    string.Join(Environment.NewLine, validation.Errors));
                return;
            }
            var suppressed = new List<string>();
            // The XML is built before the picker opens, so a build exception goes to the error
            // dialog before any file is chosen, whichever type would have been picked.
            var xml = CiiInvoiceBuilder.Build(inv, CustomizationId, ProfileId, suppressed: suppressed);
            // The suggested name comes from BT1, or from "invoice" when BT1 is missing. Characters
            // that are invalid in file names become "_"; for example, "RE/7" becomes "RE_7".
            var number = inv["BT1"]?.ToString() ?? "invoice";
            foreach (var ch in Path.GetInvalidFileNameChars())
                number = number.Replace(ch, '_');

            var picker = new Windows.Storage.Pickers.FileSavePicker
            {
                SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary,
                SuggestedFileName = "XRechnung_" + number
            };
            picker.FileTypeChoices.Add("XRechnung XML", [".xml"]);
            picker.FileTypeChoices.Add("CYBEVO invoice JSON", [".json"]);
            // A desktop app must give the picker its owner window's handle before showing it.
            InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(HostWindow!));
            var file = await picker.PickSaveFileAsync();
            if (file is null)
                return;
            // The JSON choice writes the pruned snapshot; any other type writes the declaration
            // plus the XML. Both are written as UTF-8 without a byte-order mark.
            if (file.FileType.Equals(".json", StringComparison.OrdinalIgnoreCase))
                await File.WriteAllTextAsync(file.Path, inv.ToString(Formatting.Indented), new UTF8Encoding(false));
            else
                await File.WriteAllTextAsync(file.Path, xml.Declaration + Environment.NewLine + xml, new UTF8Encoding(false));
            await Dialog.T1(LogLevel.Success, Loc.Get("XR_PageTitle/Text"), Loc.Format("Log_SavedTo",file.Name), XamlRoot);
        }
        catch (Exception ex)
        {
            // Failures are logged with the full exception before the error dialog is shown.
            App.Logger.Log(LogLevel.Error, "XRechnung", "Save failed", ex.ToString());
            await Dialog.D1(XamlRoot, LogLevel.Error, Loc.Get("XR_PageTitle/Text"), ex.Message, ex.ToString());
        }
    }
}

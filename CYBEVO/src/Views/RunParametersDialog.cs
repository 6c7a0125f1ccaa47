using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Services;

namespace CYBEVO.Views;

/// <summary>
/// Per-workflow run parameters: named JSON presets. The left pane is a preset
/// picker; the right pane a whole-JSON editor. On save, the preset loaded into
/// the editor is overwritten (and renamed to the typed name); with none loaded,
/// the typed name is matched case-insensitively against the presets of this
/// workflow: match -> overwrite, no match -> new preset. The preset left
/// selected on close becomes the run selection.
/// </summary>
public sealed partial class RunParametersDialog : ContentDialog
{
    private readonly int _workflowId;
    private readonly string _blankJson;
    private readonly RunParameterFile _file;
    private readonly ObservableCollection<RunParameterPreset> _presets = new();
    private RunParameterPreset? _current; // preset loaded into the editor (null = new/unsaved)

    private RunParametersDialog(int workflowId, string? initialDataJson)
    {
        InitializeComponent();
        _workflowId = workflowId;
        _blankJson = initialDataJson ?? "{}";
        Title = Loc.Get("Workflow_ParamsTitle");
        PrimaryButtonText = Loc.Get("Common_Save");
        CloseButtonText = Loc.Get("Common_Close");
        PrimaryButtonClick += OnSave;
        Closing += OnClosing;

        _file = RunParameterStore.Load(workflowId);
        foreach (var p in _file.Presets)
            _presets.Add(p);
        PresetBox.ItemsSource = _presets;

        // Fall back to the first preset when the stored selection names none of them; with no
        // presets the editor starts blank.
        var pick = _presets.FirstOrDefault(p => p.Name == _file.Selected)
                   ?? _presets.FirstOrDefault();
        if (pick != null)
            PresetBox.SelectedItem = pick;
        else
            LoadIntoBoxes(null);
    }

    public static async Task ShowAsync(XamlRoot root, int workflowId, string? initialDataJson)
    {
        await new RunParametersDialog(workflowId, initialDataJson) { XamlRoot = root }.ShowAsync();
    }

    private void PresetBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (PresetBox.SelectedItem is RunParameterPreset p)
            LoadIntoBoxes(p);
    }

    private void LoadIntoBoxes(RunParameterPreset? preset)
    {
        _current = preset;
        NameBox.Text = preset?.Name ?? "";
        // A new preset starts from the caller's initial data, or "{}" when none was given.
        JsonBox.Text = preset?.Json ?? _blankJson;
        DeleteButton.IsEnabled = preset != null;
        HideError();
    }

    private void New_Click(object sender, RoutedEventArgs e)
    {
        PresetBox.SelectedItem = null;
        LoadIntoBoxes(null);
        NameBox.Focus(FocusState.Programmatic);
    }

    private void Delete_Click(object sender, RoutedEventArgs e)
    {
        if (_current == null)
            return;
        _presets.Remove(_current);
        _file.Presets.Remove(_current);
        // Forget the run selection when the deleted preset was it; the close handler only records
        // a selection while a preset is loaded.
        if (_file.Selected == _current.Name)
            _file.Selected = null;
        RunParameterStore.Save(_workflowId, _file);
        PresetBox.SelectedItem = null;
        LoadIntoBoxes(null);
    }

    private void OnSave(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // Cancelling keeps the dialog open even after a successful save, so the user can keep
        // editing; only Close dismisses it.
        args.Cancel = true; // stay open after a failed validation
        // The parsed object is discarded; only validity matters here and the raw editor text is
        // what gets stored.
        if (!TryParse(out _))
            return;
        var name = NameBox.Text.Trim();
        if (string.IsNullOrWhiteSpace(name))
        {
            ShowError(Loc.Get("Workflow_ParamsNeedName"));
            return;
        }
        Upsert();
    }

    private void OnClosing(ContentDialog sender, ContentDialogClosingEventArgs args)
    {
        // Record the left-selected preset as the run selection.
        if (_current != null && _file.Selected != _current.Name)
        {
            _file.Selected = _current.Name;
            RunParameterStore.Save(_workflowId, _file);
        }
    }

    /// <summary>Overwrite the loaded preset, else match by case-insensitive
    /// name: same preset -> overwrite, otherwise add new. The editor then shows
    /// the saved preset (renamed to the typed name) and the list is rebuilt.</summary>
    private void Upsert()
    {
        var name = NameBox.Text.Trim();
        // A loaded preset is always overwritten, even when the typed name matches a different
        // preset, so two presets can end up sharing a name.
        var target = _current
                     ?? _file.Presets.FirstOrDefault(
                         p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        if (target == null)
        {
            target = new RunParameterPreset();
            _file.Presets.Add(target);
        }
        // Carry the run selection over to the new name before the rename, otherwise the stored
        // selection points at a name no preset has.
        if (_file.Selected == target.Name)
            _file.Selected = name;
        target.Name = name;
        target.Json = JsonBox.Text;
        _current = target;
        RunParameterStore.Save(_workflowId, _file);

        // Rebuild the list, restoring the selection without re-triggering.
        PresetBox.SelectionChanged -= PresetBox_SelectionChanged;
        // Clearing the bound collection drops the ComboBox selection; the item is restored below
        // by reference.
        _presets.Clear();
        foreach (var p in _file.Presets)
            _presets.Add(p);
        PresetBox.SelectedItem = target;
        PresetBox.SelectionChanged += PresetBox_SelectionChanged;
        DeleteButton.IsEnabled = true;
        HideError();
    }

    /// <summary>Parse the editor; empty text reads as an empty object.</summary>
    private bool TryParse(out JObject parsed)
    {
        try
        {
            // Blank editor text counts as valid and means an empty object.
            parsed = string.IsNullOrWhiteSpace(JsonBox.Text)
                ? new JObject()
                : JObject.Parse(JsonBox.Text);
            HideError();
            return true;
        }
        catch (Exception ex)
        {
            parsed = new JObject();
            ShowError(Loc.Format("Workflow_ParamsInvalid", ex.Message));
            return false;
        }
    }

    private void ShowError(string text)
    {
        ErrorText.Text = text;
        ErrorText.Visibility = Visibility.Visible;
    }

    private void HideError() => ErrorText.Visibility = Visibility.Collapsed;
}

/*
 * View model for the main window: it exposes the singleton WorkflowStore's collection, commands to
 * update or delete the selected workflow, and a command that opens a single TopMostDialogWindow.
 * At construction it sets the shared Autostart flag by reading the current user's Run and
 * StartupApproved\Run registry keys, or applies a one-time default. Updates use optimistic
 * concurrency: the store gets the timestamp the entity was loaded with, and on a conflict the user
 * picks overwrite, load the saved version, or cancel. Every result goes through ShowResultAsync,
 * which calls _xamlRoot when it runs, so that function must return a live root whenever a command
 * runs.
 */
using H.NotifyIcon;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using Microsoft.UI.Xaml.Input;
using CYBEVO.Cutom;
using Microsoft.UI.Xaml.Media;
using CYBEVO.Services;
using Windows.ApplicationModel.Contacts;

namespace CYBEVO.Views
{
    public class MainViewModel : ObservableObject
    {
        #region Settings
        private readonly DBService _service;
        private CYBEVO.Cutom.TopMostDialogWindow _dialog;

        public WorkflowStore Store => WorkflowStore.Instance;
        public ObservableCollection<WorkflowItemViewModel> Workflows => WorkflowStore.Instance.Workflows;

        private WorkflowItemViewModel _selectedWorkflow;
        public WorkflowItemViewModel SelectedWorkflow
        {
            get => _selectedWorkflow;
            set => SetProperty(ref _selectedWorkflow, value);
        }

        public IAsyncRelayCommand UpdateCommand { get; }
        public IAsyncRelayCommand DeleteCommand { get; }
        public ICommand ShowWindowCommand { get; }
        /// <summary>
        /// Optional; passed unchanged to each new TopMostDialogWindow and may be null.
        /// </summary>
        private readonly Microsoft.UI.Xaml.Window _mainWindow;
        /// <summary>
        /// A function rather than a value, so the XamlRoot is fetched each time a dialog is shown
        /// rather than once at construction.
        /// </summary>
        private readonly Func<XamlRoot> _xamlRoot;

        public CYBEVO.Helpers.CybeVoSystemGlobal cybeVoSystemGlobal { get; set; }

        public MainViewModel(DBService service, Func<XamlRoot> xamlRoot, Microsoft.UI.Xaml.Window mainWindow = null)
        {
            _service = service;
            _xamlRoot = xamlRoot;
            _mainWindow = mainWindow;
            UpdateCommand = new AsyncRelayCommand(UpdateWorkflowAsync);
            DeleteCommand = new AsyncRelayCommand(DeleteWorkflowAsync);
            ShowWindowCommand = new RelayCommand(ShowWindow);
            cybeVoSystemGlobal = App.GetService<CYBEVO.Helpers.CybeVoSystemGlobal>();
            // The || short-circuits, so ApplyAutostartDefault runs, and consumes its one-time
            // flag, only while IsConfigured finds no matching entry.
            cybeVoSystemGlobal.Autostart = IsConfigured() || ApplyAutostartDefault();
        }

        // One-time: the first time the app runs, turn autostart on unless a
        // startup entry already exists — then we never touch it again.
        private static bool ApplyAutostartDefault()
        {
            var s = AppSettings.Current;
            // After the first run this always returns false, so Autostart then depends only on
            // IsConfigured.
            if (s.AutostartDefaultApplied)
                return false;

            // The flag is saved before the registry is read, so the default is applied at most
            // once, whatever the check finds.
            s.AutostartDefaultApplied = true;
            s.Save();

            // A value under either key counts, even one that StartupApproved marks differently;
            // returning false then leaves that entry alone.
            bool exists = HasStartupEntry(@"Software\Microsoft\Windows\CurrentVersion\Run") ||
                          HasStartupEntry(@"Software\Microsoft\Windows\CurrentVersion\Explorer\StartupApproved\Run");
            if (!exists)
                App.Logger.Log(LogLevel.Info, "Main", "Autostart", "First start: autostart turned on by default.");
            return !exists;
        }

        /// <summary>True if this app already has a startup entry under the given key — ours or the installer's.</summary>
        private static bool HasStartupEntry(string keyPath)
        {
            try
            {
                using var root = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                using var k = root.OpenSubKey(keyPath);
                // Only the presence of a value named after the app domain's friendly name is
                // checked, not its content; IsConfigured looks up the same name.
                return k?.GetValue(AppDomain.CurrentDomain.FriendlyName) != null;
            }
            catch (Exception ex)
            {
                App.Logger.Log(LogLevel.Error, "Helper", ex.Message, ex.ToString());
                return true; // can't tell — don't override what may be the installer's entry
            }
        }

        /// <summary>
        /// The new entity starts inactive (Active = 0) with the current Windows user as target,
        /// creator and last modifier, and UTC timestamps. On failure the message is shown, but the
        /// store's item is still returned.
        /// </summary>
        public async Task<WorkflowItemViewModel> CreateWorkflowAsync(string name, string json)
        {
            var profile = new WorkflowEntity
            {
                Active = 0,
                Name = name,
                Target = Environment.UserName,
                JsonDefinition = json,
                Note = "",
                LastModifiedBy = Environment.UserName,
                LastModifiedAt = DateTime.UtcNow,
                CreatedBy = Environment.UserName,
                CreatedAt = DateTime.UtcNow
            };

            var (result, item) = await WorkflowStore.Instance.AddWorkflowAsync(profile, _service);
            if (!result.Success) await ShowResultAsync(false, result.Message);
            return item;
        }

        private async void ShowWindow()
        {
            // Keeps at most one dialog: the Closed handler clears the field so the next call
            // creates a fresh window, while an open one is only activated.
            if (_dialog == null)
            {
                _dialog = new TopMostDialogWindow(_mainWindow);
                _dialog.Closed += (_, __) => _dialog = null;
                _dialog.Show(true);
            }
            else
            {
                _dialog.Activate();
            }
        }

        /// <summary>
        /// Returns true only if the Run value exists and the first byte of the StartupApproved
        /// value equals 0x02; any exception is logged and gives false.
        /// </summary>
        public static bool IsConfigured()
        {
            try
            {
                string keyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
                string valueName = AppDomain.CurrentDomain.FriendlyName;
                if (RegistryKeyExistsAndValueEquals(RegistryHive.CurrentUser, keyPath, valueName, ""))
                {
                    string approvedKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\StartupApproved\Run";
                    if (RegistryKeyExistsAndBinaryValueEquals(RegistryHive.CurrentUser, approvedKeyPath, valueName, new byte[] { 0x02 }))
                    {
                        // log when autostart was registered with another installed exe
                        if (!RegistryKeyExistsAndValueEquals(RegistryHive.CurrentUser, keyPath, valueName, Environment.ProcessPath))
                            App.Logger.Log(LogLevel.Info, "Main", "Autostart",
                                $"Autostart moved from an earlier CYBEVO exe to {Environment.ProcessPath}");
                        // The path check only logs; true is returned whether or not the Run value
                        // names the running executable.
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                App.Logger.Log(LogLevel.Error, "Helper", ex.Message, ex.ToString());
                return false;
            }
        }

        public static bool RegistryKeyExistsAndValueEquals(RegistryHive hive, string keyPath, string valueName, string expectedValue)
        {
            try
            {
                using RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
                using RegistryKey key = baseKey.OpenSubKey(keyPath);
                if (key != null)
                {
                    object value = key.GetValue(valueName);
                    // A case-insensitive substring match, not equality, so a value that quotes the
                    // exe path and appends arguments still matches that path. A null expectedValue
                    // throws, which is caught and gives false.
                    return value != null && value.ToString().ToLower().Contains(expectedValue.ToLower());
                }
                return false;
            }
            catch (Exception ex)
            {
                App.Logger.Log(LogLevel.Error, "Helper", ex.Message, ex.ToString());
                return false;
            }
        }

        public static bool RegistryKeyExistsAndBinaryValueEquals(RegistryHive hive, string keyPath, string valueName, byte[] expectedValue)
        {
            try
            {
                // Öffne den Registry-Basis-Schlüssel für 64-Bit-Systeme
                using RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
                // Öffne den angegebenen Schlüsselpfad
                using RegistryKey key = baseKey.OpenSubKey(keyPath);
                // Only element 0 of each array is compared, so an empty expectedValue throws and
                // ends in false. A value that is not binary becomes null through 'as' and also
                // gives false.
                if (key != null)
                {
                    // Hole den Wert des angegebenen Namens
                    byte[] value = key.GetValue(valueName) as byte[];

                    // Vergleiche den Wert mit dem erwarteten Wert
                    return value != null && value.Length > 0 && value[0] == expectedValue[0];
                }
                return false;
            }
            catch (Exception ex)
            {
                App.Logger.Log(LogLevel.Error, "Helper", ex.Message, ex.ToString());
                return false;
            }
        }
        #endregion Settings


        private async Task UpdateWorkflowAsync()
        {
            // Without a selection the command does nothing and shows no message.
            if (SelectedWorkflow == null) return;

            var entity = SelectedWorkflow.Profile;
            var previous = entity.LastModifiedBy;
            var loadedAt = entity.LastModifiedAt;
            // expected is the timestamp the store compares against; it starts as the one the
            // entity was loaded with and changes only when the user chooses to overwrite.
            var expected = loadedAt;
            while (true)
            {
                // The stamp is set before every attempt, so a retry after overwrite carries a new
                // time.
                entity.LastModifiedBy = Environment.UserName;
                entity.LastModifiedAt = DateTime.UtcNow;
                var (result, item) = await WorkflowStore.Instance.UpdateWorkflowAsync(entity, _service, expected);
                if (result.Success)
                {
                    SelectedWorkflow = item;
                    await ShowResultAsync(true, result.Message);
                    break;
                }
                // On any failure the in-memory entity gets back its loaded stamp, so cancelling or
                // loading leaves it as it was before the attempt.
                entity.LastModifiedBy = previous;
                entity.LastModifiedAt = loadedAt;

                // A null Conflict marks an ordinary failure: the message is shown and the loop
                // ends without asking.
                if (result.Conflict is null)
                {
                    await ShowResultAsync(false, result.Message);
                    break;
                }

                // DefaultButton is Close, so dismissing the dialog or pressing Enter cancels.
                var dialog = new ContentDialog
                {
                    XamlRoot = _xamlRoot(),
                    Title = Loc.Get("Workflow_ConflictTitle"),
                    Content = new TextBlock {Text = result.Message, TextWrapping = TextWrapping.Wrap },
                    PrimaryButtonText = Loc.Get("Workflow_ConflictOverwrite"),
                    SecondaryButtonText = Loc.Get("Workflow_ConflictLoad"),
                    CloseButtonText = Loc.Get("Common_Cancel"),
                    DefaultButton = ContentDialogButton.Close
                };

                switch (await dialog.ShowAsync())
                {
                    case ContentDialogResult.Primary:
                        // Adopting the stored row's timestamp makes the next attempt overwrite it;
                        // if the row changed again meanwhile, the conflict dialog appears again.
                        expected = result.Conflict.LastModifiedAt;
                        break;
                    case ContentDialogResult.Secondary:
                        // The conflicting row's timestamp lets LoadSavedVersionAsync reuse an item
                        // already in the collection before reloading.
                        await LoadSavedVersionAsync(entity.ID, result.Conflict.LastModifiedAt);
                        return;
                    default:
                        return;
                }
            }
        }

        private async Task LoadSavedVersionAsync(int id, DateTime modified)
        {
            var store = WorkflowStore.Instance;
            // An item is reused only if both ID and exact Ticks match; otherwise the store reloads
            // the workflow from the service.
            var item = store.Workflows.FirstOrDefault(
                w => w.Profile.ID == id && w.Profile.LastModifiedAt.Ticks == modified.Ticks)
                ?? await store.ReloadWorkflowAsync(_service, id);
            // When the reload yields nothing, selection and editor stay unchanged.
            if (item is null) return;

            SelectedWorkflow = item;
            // The null-conditional call skips this step when EditorFor returns null for this ID.
            WorkflowTabs.EditorFor(id)?.ShowSavedVersion(item);
        }

        private async Task DeleteWorkflowAsync()
        {
            if (SelectedWorkflow == null) return;
            var result = await WorkflowStore.Instance.DeleteWorkflowAsync(SelectedWorkflow.Profile.ID, _service);
            // Selection is cleared only after a successful delete; the message is shown either
            // way.
            if (result.Success) SelectedWorkflow = null;
            await ShowResultAsync(result.Success, result.Message);
        }

        /// <summary>
        /// Success passes LogLevel.Info and a display time of 1500, failure LogLevel.Error and
        /// 4000.
        /// </summary>
        private Task ShowResultAsync(bool success, string message)
            => Dialog.T1(success ? LogLevel.Info : LogLevel.Error, "Workflow", message, _xamlRoot(),
                         displayTime: success ? 1500 : 4000);
    }
}

/*
 * Runs the application's main window: a page area switched by an activity bar, a workflow list
 * with tabs for open editors, a tray icon, and one-time questions at startup. The constructor
 * sizes the window and hooks its close event so that closing only hides it. The database service,
 * view model, tray icon, badges and workflow load are set up in Grid_Main_Loaded, because they
 * need the loaded XAML tree. NavigateTo switches pages and remembers the last non-assistant page,
 * which ShowAssistantFloating and AssistantContext read. Reordering, deleting and creating
 * workflows first check the read-only state, then persist through WorkflowStore with the same DB
 * service.
 */
using H.NotifyIcon;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using CYBEVO;
using CYBEVO.Cutom;
using CYBEVO.Global;
using CYBEVO.Helpers;
using CYBEVO.Services;
using CYBEVO.Services.Assistant;
using CYBEVO.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading.Tasks;
using Windows.Graphics;
using Windows.System;
using WinRT.Interop;

namespace CYBEVO.Views
{
    public sealed partial class Main : Window
    {
        /// <summary>
        /// Created on the first Loaded event and reused afterwards; the view model, the workflow
        /// load and every reorder save use this one instance.
        /// </summary>
        private DBService _service;
        private AppWindow _appWindow;
        /// <summary>
        /// One-shot flag set by StartInTray before the window loads and cleared in Grid_Main_Loaded
        /// once the window has been hidden.
        /// </summary>
        private bool _startInTray;

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(
            IntPtr hwnd, int attribute, ref int value, int size);
        /// <summary>
        /// The DWM cloak attribute: a cloaked window keeps existing and can be shown or hidden, but
        /// is not drawn on screen.
        /// </summary>
        private const int DwmwaCloak = 13;

        public Main(CybeVoSystemGlobal cybeVoSystemGlobal)
        {
            this.InitializeComponent();

            PubMethods.InitializeWindow(
                this,
                PubStrings.App_Name, new SizeInt32(1280, 720));

            // DBService is given the XamlRoot of the content, which exists only once the content
            // is loaded, so it is created in Grid_Main_Loaded.

            var windowId = Microsoft.UI.Win32Interop.GetWindowIdFromWindow(WindowNative.GetWindowHandle(this));
            // The AppWindow is reached through the native window handle, then its window id; it
            // gives the Hide call and the Closing event used below.
            _appWindow = AppWindow.GetFromWindowId(windowId);

            _appWindow.Closing += _appWindow_Closing;
        }

        /// <summary>The tray icon of the window.</summary>
        public TaskbarIcon Tray => TrayIcon;

        /// <summary>Opens the Logs page.</summary>
        public void ShowLogs() => NavigateTo("LogsView");

        /// <summary>Opens the settings.</summary>
        public void ShowSettings() => NavigateTo("SettingsView");

        /// <summary>Starts minimized to the tray, for Windows autostart (no flash of the window).</summary>
        public void StartInTray()
        {
            // Only flags and cloaks here; the real hide happens in Grid_Main_Loaded, because the
            // window must exist and be loaded before AppWindow.Hide takes effect.
            _startInTray = true;
            SetCloak(true);
        }

        private void SetCloak(bool on)
        {
            int value = on ? 1 : 0;
            // The return value is ignored, so if cloaking fails the window simply appears normally
            // for a moment.
            DwmSetWindowAttribute(WindowNative.GetWindowHandle(this), DwmwaCloak, ref value, sizeof(int));
        }

        private async void Grid_Main_Loaded(object sender, RoutedEventArgs e)
        {
            // The ??= keeps one service if Loaded fires more than once, for example after the
            // content is reloaded.
            _service ??= new DBService(Content.XamlRoot);
            if (_startInTray)
            {
                _startInTray = false;
                // Hide comes before uncloaking, so the window is never drawn; uncloaking then lets
                // a later Show from the tray display it normally.
                _appWindow.Hide();
                SetCloak(false);
                App.Logger.Log(LogLevel.Info, "Main", "Autostart", "Started with Windows: CYBEVO runs in the tray.");
            }

            LogsView.Owner = this;
            ShowDataFolderBar();
            WorkflowListTab.Header = Loc.Get("Window_Workflows");
            WorkflowListTab.Tag = WorkflowList;
            WorkflowTabs.Attach(WorkflowTabView, WorkflowTabContent, this);

            // A non-null reason means the shared data is opened read-only: the badge shows the
            // reason as its tooltip, and creating or dragging workflows is turned off.
            var readOnly = DBService.ReadOnlyReason;
            if (readOnly != null)
            {
                SharedBadge.Visibility = Visibility.Visible;
                SharedBadgeText.Text = Loc.Get("Shared_Badge");
                ToolTipService.SetToolTip(SharedBadge, readOnly);
                BtN_NewWorkflow.IsEnabled = false;
                WorkflowsListView.CanDragItems = false;
                WorkflowsListView.CanReorderItems = false;
            }
            else if (DataPaths.IsMember || DataPaths.OtherUsers().Count > 0)
            {
                // Editable sharing, either as a member of another user's data or as an owner whose
                // data other users open; the tooltip names the owner or lists the other users.
                SharedBadge.Visibility = Visibility.Visible;
                SharedBadgeText.Text = Loc.Get("Shared_BadgeEditable");
                SharedBadgeIcon.Glyph = "\uE716";
                ToolTipService.SetToolTip(SharedBadge, DataPaths.IsMember
                    ? Loc.Format("Shared_MemberTip", DBService.OwnerLabel)
                    : Loc.Format("Shared_OwnerTip",
                        string.Join(", ", DataPaths.OtherUsers().Select(u => u.Name))));
            }

            // Runs after the badge branch, so drag and reorder stay off when elevated even if the
            // data is editable; moving then goes through the context menu or Alt+Up/Down.
            if (IsElevated())
            {
                WorkflowsListView.CanDragItems = false;
                WorkflowsListView.CanReorderItems = false;
                App.Logger?.Log(LogLevel.Warning, "Main", "Elevated",
                    "Running as administrator: workflow drag-and-drop is off; reorder via the context menu or Alt+Up/Down.");
            }

            // The XamlRoot is passed as a function, so the view model reads it when it needs it
            // rather than keeping the value from now.
            var vm = new MainViewModel(_service, () => Content.XamlRoot, this);
            Grid_Main.DataContext = vm;

            // The tray icon: icon, tooltip and the left-click command (Show / Hide / Exit window).
            TrayIcon.IconSource = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage(new Uri("ms-appx:///Assets/AzMailer_512_V2.ico"));
            TrayIcon.ToolTipText = PubStrings.App_Name;
            TrayIcon.NoLeftClickDelay = true;
            // A left click runs the view model's show command directly; NoLeftClickDelay skips the
            // wait for a possible double click.
            TrayIcon.LeftClickCommand = vm.ShowWindowCommand;
            TrayIcon.ForceCreate(false);

            // The handler is queued on the window's dispatcher, because UI elements may only be
            // changed on their own thread; the direct call after it shows a release that is
            // already known.
            UpdateService.AvailableChanged += () => DispatcherQueue.TryEnqueue(ShowUpdateButton);
            ShowUpdateButton();

            // Subscribed once and called at once, so the assistant button matches the setting
            // right after load and after every later change.
            AssistantConfig.Changed += ShowAssistantButton;
            ShowAssistantButton();

            StartupLog.Step("Loading the workflows");
            // The workflow list fills only after the view model is bound, so the list view shows
            // the loaded items as soon as they arrive.
            await WorkflowStore.Instance.LoadWorkflowsAsync(_service);
            StartupLog.Ready();

            // After the window is up, so the dialog root is valid.
            await AskUsageStatisticsAsync();
            // The two questions are awaited one after the other, so two content dialogs are never
            // open at the same time.
            await AskDesktopShortcutAsync();
        }

        private void ShowUpdateButton()
        {
            var release = UpdateService.Available;
            // With no release known, the button is collapsed and its old tooltip is left as it
            // was, because the button is hidden anyway.
            ActivityBar_Update.Visibility = release != null ? Visibility.Visible : Visibility.Collapsed;
            if (release != null)
                ToolTipService.SetToolTip(ActivityBar_Update,
                    Loc.Format("Update_Button_ToolTip", release.Version, UpdateService.FormatSize(release.DownloadSize)));
        }

        private async void ActivityBarUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The button is a toggle in the activity bar; unchecking it keeps it from looking like
            // a selected page while the dialog is open.
            ActivityBar_Update.IsChecked = false;
            var release = UpdateService.Available;
            if (release != null)
                await UpdateDialog.ShowAsync(Content.XamlRoot, release);
        }

        /// <summary>Asks, once, whether the user wants to help improve CYBEVO by sending usage statistics.</summary>
        private async Task AskUsageStatisticsAsync()
        {
            var settings = AppSettings.Current;
            // Once any answer is stored, the dialog never appears again.
            if (settings.UsageStatisticsAsked) return;

            try
            {
                var dialog = new ContentDialog
                {
                    XamlRoot = Content.XamlRoot,
                    Title = Loc.Get("UsageConsent_Title"),
                    Content = new ScrollViewer
                    {
                        Content = new TextBlock
                        {
                            Text = Loc.Get("UsageConsent_Message"),
                            TextWrapping = TextWrapping.Wrap,
                            MaxWidth = 460
                        }
                    },
                    PrimaryButtonText = Loc.Get("UsageConsent_Allow"),
                    SecondaryButtonText = Loc.Get("UsageConsent_Deny"),
                    DefaultButton = ContentDialogButton.None
                };

                // Dismissed without answering: ask again next time.
                var result = await dialog.ShowAsync();
                // ContentDialogResult.None comes from dismissing the dialog, for example with
                // Escape; UsageStatisticsAsked stays false, so the question returns on the next
                // start.
                if (result == ContentDialogResult.None) return;

                settings.UsageStatisticsAsked = true;
                // Only the Allow button turns statistics on; the Deny button stores off.
                settings.SendUsageStatistics = result == ContentDialogResult.Primary;
                settings.Save();
                App.Logger.Log(LogLevel.Edit, "Settings", "Usage statistics changed",
                    settings.SendUsageStatistics ? "on" : "off");
            }
            catch (Exception ex)
            {
                // A dialog that cannot be shown, for example when another dialog is already open
                // on the same root, is logged, and the question waits for the next start.
                App.Logger.Log(LogLevel.Warning, "Main", "Usage statistics question not shown", ex.Message);
            }
        }

        /// <summary>Offers to place a shortcut on the desktop - once, if there is none and installing added none.</summary>
        private async Task AskDesktopShortcutAsync()
        {
            var settings = AppSettings.Current;
            if (settings.DesktopShortcutAsked) return;

            // An existing shortcut or one made by the installer counts as answered, so the
            // question is stored as asked without ever being shown.
            if (DesktopShortcut.Exists || DesktopShortcut.InstalledBySetup)
            {
                settings.DesktopShortcutAsked = true;
                settings.Save();
                return;
            }

            try
            {
                var dialog = new ContentDialog
                {
                    XamlRoot = Content.XamlRoot,
                    Title = Loc.Get("DesktopShortcut_Title"),
                    Content = new TextBlock
                    {
                        Text = Loc.Get("DesktopShortcut_Message"),
                        TextWrapping = TextWrapping.Wrap,
                        MaxWidth = 460
                    },
                    PrimaryButtonText = Loc.Get("DesktopShortcut_Create"),
                    SecondaryButtonText = Loc.Get("DesktopShortcut_Skip"),
                    DefaultButton = ContentDialogButton.Primary
                };

                // Dismissed without answering: ask again next time.
                var result = await dialog.ShowAsync();
                if (result == ContentDialogResult.None) return;

                settings.DesktopShortcutAsked = true;
                // The answer is saved before the shortcut is created, so a failed creation does
                // not bring the question back.
                settings.Save();

                if (result != ContentDialogResult.Primary) return;

                try
                {
                    // Failure here is logged as an error of its own, apart from the outer catch,
                    // which only covers the question not being shown.
                    DesktopShortcut.Create();
                    App.Logger.Log(LogLevel.Info, "Main", "Desktop shortcut created", DesktopShortcut.FilePath);
                }
                catch (Exception ex)
                {
                    App.Logger.Log(LogLevel.Error, "Main", "Desktop shortcut could not be created", ex.Message);
                }
            }
            catch (Exception ex)
            {
                App.Logger.Log(LogLevel.Warning, "Main", "Desktop shortcut question not shown", ex.Message);
            }
        }

        /// <summary>Whether the process runs with administrator rights.</summary>
        internal static bool IsElevated()
        {
            using var identity = WindowsIdentity.GetCurrent();
            // True only when the current token holds the Administrators role, which for an
            // elevated process is the case.
            return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }

        private void _appWindow_Closing(AppWindow sender, AppWindowClosingEventArgs args)
        {
            // Closing is always cancelled and the window only hidden, so the process keeps running
            // and the tray icon stays usable; closing the window never ends the app.
            args.Cancel = true;
            _appWindow.Hide();
        }

        private void WorkflowsListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Clicks on anything other than a workflow item are ignored.
            if (e.ClickedItem is WorkflowItemViewModel workflow)
                OpenWorkflowEditor(workflow);
        }

        private void OpenWorkflowEditor(WorkflowItemViewModel workflow)
        {
            // WorkflowTabs decides whether to open a new tab or switch to the one already open for
            // this workflow.
            WorkflowTabs.Open(workflow, WorkflowTabView);
        }

        private async void WorkflowsListView_DragItemsCompleted(
            ListViewBase sender, DragItemsCompletedEventArgs args)
        {
            // The list view has already reordered the bound collection during the drag; this step
            // only stores the new order.
            await WorkflowStore.Instance.SaveOrderAsync(_service);
        }

        // ---- Reorder: context menu (with a handle) or Alt+Up/Down on the selected row ----

        private async void MoveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item carries the workflow in its DataContext and the direction ("Up",
            // "Down", "Top", "Bottom") in its Tag, both set by Grip_Tapped or the XAML template.
            if (sender is FrameworkElement { DataContext: WorkflowItemViewModel workflow, Tag: string where })
                await MoveWorkflowAsync(workflow, where);
        }

        private void Grip_Tapped(object sender, TappedRoutedEventArgs e)
        {
            if (sender is not FrameworkElement { DataContext: WorkflowItemViewModel workflow } element)
                return;
            // Marking the tap handled keeps it from also reaching parent elements, so only the
            // menu opens.
            e.Handled = true;

            var menu = new MenuFlyout();
            // Each tuple holds the direction tag, the resource key, the icon glyph and the
            // shortcut text; Top and Bottom have null in both last fields, so they get no icon and
            // no shortcut text.
            foreach (var (where, key, glyph, keyboardKey) in new[]
            {
                ("Up", "Main_MenuMoveUp", "\uE70E", "Alt+↑"),
                ("Down", "Main_MenuMoveDown", "\uE70D", "Alt+↓"),
                ("Top", "Main_MenuMoveTop", (string)null, (string)null),
                ("Bottom", "Main_MenuMoveBottom", (string)null, (string)null),
            })
            {
                // The keys are the x:Uid names of the template menu, so "/Text" reads the same
                // resource text as the XAML menu.
                var item = new MenuFlyoutItem { Text = Loc.Get(key + "/Text"), Tag = where, DataContext = workflow };
                if (glyph != null)
                    item.Icon = new FontIcon { Glyph = glyph };
                if (keyboardKey != null)
                    item.KeyboardAcceleratorTextOverride = keyboardKey;
                item.Click += MoveMenuItem_Click;
                menu.Items.Add(item);
            }
            // The menu opens next to the handle that was tapped.
            menu.ShowAt(element);
        }

        private async void MoveAccelerator_Invoked(KeyboardAccelerator sender, KeyboardAcceleratorInvokedEventArgs args)
        {
            // Without a selected workflow the keys are not handled, so the list keeps its normal
            // arrow-key behaviour.
            if (WorkflowsListView.SelectedItem is not WorkflowItemViewModel workflow)
                return;
            args.Handled = true;
            // Any key other than Up counts as Down, so the accelerator should only be registered
            // for those two keys.
            await MoveWorkflowAsync(workflow, sender.Key == VirtualKey.Up ? "Up" : "Down");
        }

        private async Task MoveWorkflowAsync(WorkflowItemViewModel workflow, string where)
        {
            var readOnly = DBService.ReadOnlyReason;
            // Moving is refused with a message while the data is read-only, the same rule that
            // turns off drag and the New button.
            if (readOnly != null)
            {
                await Dialog.T1(LogLevel.Warning, "Workflow", readOnly, Content.XamlRoot);
                return;
            }

            var workflows = WorkflowStore.Instance.Workflows;
            var from = workflows.IndexOf(workflow);
            // A workflow that is no longer in the store is ignored.
            if (from < 0)
                return;

            // Any direction other than Up, Down or Top falls to the last arm and moves the item to
            // the bottom.
            int to = where switch
            {
                "Up" => from - 1,
                "Down" => from + 1,
                "Top" => 0,
                _ => workflows.Count - 1,
            };
            // Clamping turns moves past either end into no-ops: with 5 workflows, Up from index 0
            // gives -1, clamped to 0, which equals from, so nothing moves or saves; Bottom from
            // index 2 gives 4.
            to = Math.Clamp(to, 0, workflows.Count - 1);
            if (to == from)
                return;

            workflows.Move(from, to);
            // Reselecting and scrolling keep the moved row under the keyboard, so repeated
            // Alt+Up/Down keeps moving the same workflow.
            WorkflowsListView.SelectedItem = workflow;
            WorkflowsListView.ScrollIntoView(workflow);
            await WorkflowStore.Instance.SaveOrderAsync(_service);
        }

        private async void BtN_NewWorkflow_Click(object sender, RoutedEventArgs e)
        {
            await CreateAndOpenWorkflowAsync();
        }

        // Command "Open" in the context menu: same as double-click.
        private void OpenMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is WorkflowItemViewModel workflow)
                OpenWorkflowEditor(workflow);
        }

        // Command "Delete" in the context menu: selects the workflow and runs DeleteCommand.
        private async void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is not WorkflowItemViewModel workflow)
                return;
            if (Grid_Main.DataContext is not MainViewModel vm)
                return;

            // The global read-only reason wins; otherwise the per-workflow lock message (for
            // example, in use elsewhere) blocks the delete if it is not null.
            var locked = DBService.ReadOnlyReason ?? DBService.LockedMessage(workflow.Profile.ID);
            if (locked != null)
            {
                await Dialog.T1(LogLevel.Warning, "Workflow", locked, Content.XamlRoot);
                return;
            }

            var dialog = new ContentDialog
            {
                XamlRoot = Content.XamlRoot,
                Title = Loc.Get("Workflow_DeleteTitle"),
                Content = Loc.Format("Workflow_DeleteMessage", workflow.Profile.Name),
                PrimaryButtonText = Loc.Get("Common_Delete"),
                CloseButtonText = Loc.Get("Common_Cancel"),
                DefaultButton = ContentDialogButton.Close
            };

            if (await dialog.ShowAsync() == ContentDialogResult.Primary)
            {
                // DeleteCommand works on the selected workflow, so the clicked one has to be
                // selected first.
                vm.SelectedWorkflow = workflow;
                await vm.DeleteCommand.ExecuteAsync(null);
                // Close the workflow tab, if one is open.
                await WorkflowTabs.CloseAsync(workflow.Profile.ID);
            }
        }

        private async Task CreateAndOpenWorkflowAsync()
        {
            if (Grid_Main.DataContext is not MainViewModel vm)
                return;

            var input = await PromptNewWorkflowAsync();
            // Null means the user cancelled the dialog.
            if (input == null)
                return;

            // A null result means the view model did not create the workflow, so no editor is
            // opened.
            var created = await vm.CreateWorkflowAsync(input.Value.name, input.Value.data);
            if (created != null)
                OpenWorkflowEditor(created);
        }

        /// <summary>Asks for the name and the start: a blank workflow or a template.</summary>
        private async Task<(string name, string data)?> PromptNewWorkflowAsync()
        {
            // The blank choice is a local entity told apart by reference, not by name, so a
            // template that happens to share its name is still treated as a template.
            var blank = new WorkflowTemplatesEntity
            {
                Name = Loc.Get("Workflow_TemplateBlank"),
                Description = Loc.Get("Workflow_TemplateBlankDescription")
            };

            var list = new ListView { SelectionMode = ListViewSelectionMode.Single, MaxHeight = 340 };
            list.Items.Add(ListItemFor(blank));
            // Selected before the SelectionChanged handler is attached, so this first selection
            // does not touch the name box.
            list.SelectedIndex = 0;

            var status = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
            status.Children.Add(new ProgressRing { IsActive = true, Width = 16, Height = 16 });
            status.Children.Add(new TextBlock { Text = Loc.Get("Workflow_TemplatesLoading"), Opacity = 0.7 });

            var nameBox = new TextBox { Header = Loc.Get("Workflow_NameHeader"), PlaceholderText = Loc.Get("Workflow_NamePlaceholder") };
            var content = new StackPanel { Spacing = 10, Width = 520 };
            content.Children.Add(new TextBlock
            {
                Text = Loc.Get("Workflow_TemplatesHeader"),
                Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"]
            });
            content.Children.Add(status);
            content.Children.Add(list);
            content.Children.Add(nameBox);

            var dialog = new ContentDialog
            {
                XamlRoot = Content.XamlRoot,
                Title = Loc.Get("Workflow_NewTitle"),
                Content = content,
                PrimaryButtonText = Loc.Get("Common_Create"),
                CloseButtonText = Loc.Get("Common_Cancel"),
                DefaultButton = ContentDialogButton.Primary,
                IsPrimaryButtonEnabled = false
            };

            // The suggested name of the selected template; a name the user has typed is left alone.
            var suggested = "";
            // TextChanged also fires when the code fills in a template name, so picking a template
            // enables Create too.
            nameBox.TextChanged += (_, _) => dialog.IsPrimaryButtonEnabled = !string.IsNullOrWhiteSpace(nameBox.Text);
            list.SelectionChanged += (_, _) =>
            {
                var item = list.SelectedItem as ListViewItem;
                if (item?.Tag is not WorkflowTemplatesEntity selected)
                    return;

                var name = ReferenceEquals(selected, blank) ? "" : selected.Name;
                // The name is replaced only while the box still holds the last suggestion.
                // Example: the box is empty and suggested is "", picking template "Report" fills
                // in "Report"; if the user then types "Mine", picking another template leaves
                // "Mine" alone.
                if (nameBox.Text.Trim() == suggested)
                {
                    nameBox.Text = name;
                    nameBox.SelectAll();
                }
                // Updated every time, even when the user's text is kept, so the comparison always
                // uses the latest suggestion.
                suggested = name;
            };

            // Focus the name box once the dialog is on screen.
            dialog.Opened += (_, _) => nameBox.Focus(FocusState.Programmatic);

            // The templates load while the dialog is already open.
            _ = LoadTemplatesAsync();

            async Task LoadTemplatesAsync()
            {
                try
                {
                    // Templates are added after the blank entry, so index 0 stays the blank choice
                    // while the list grows.
                    foreach (var template in await WorkflowTemplates.GetAsync())
                        list.Items.Add(ListItemFor(template));
                    content.Children.Remove(status);
                }
                catch (Exception ex)
                {
                    App.Logger.Log(LogLevel.Warning, "Templates", "Templates not loaded", ex.Message);
                    // On failure, the spinner and loading text are replaced by a message with the
                    // error; the blank choice stays usable.
                    status.Children.Clear();
                    status.Children.Add(new TextBlock
                    {
                        Text = Loc.Format("Workflow_TemplatesUnavailable", ex.Message),
                        Opacity = 0.7,
                        TextWrapping = TextWrapping.Wrap,
                        MaxWidth = 520
                    });
                }
            }

            if (await dialog.ShowAsync() != ContentDialogResult.Primary)
                return null;

            var chosen = (list.SelectedItem as ListViewItem)?.Tag as WorkflowTemplatesEntity;
            // The name is trimmed; the data is "" for the blank choice or no selection, otherwise
            // the template's JSON.
            return (nameBox.Text.Trim(), chosen == null || ReferenceEquals(chosen, blank) ? "" : chosen.Json);
        }

        /// <summary>
        /// Builds one list row: a bold name with the category beside it, and up to two lines of
        /// description below. The Tag holds the template so selection handlers can read it back.
        /// </summary>
        internal static ListViewItem ListItemFor(WorkflowTemplatesEntity template)
        {
            var content = new StackPanel { Spacing = 2, Padding = new Thickness(0, 6, 0, 6) };

            var titleRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
            titleRow.Children.Add(new TextBlock
            {
                Text = template.Name,
                FontWeight = Microsoft.UI.Text.FontWeights.SemiBold,
                TextTrimming = TextTrimming.CharacterEllipsis
            });
            // Category and description are left out when they are empty, so blank entries take no
            // extra space.
            if (template.Category.Length > 0)
                titleRow.Children.Add(new TextBlock
                {
                    Text = template.Category,
                    Opacity = 0.7,
                    Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
                    VerticalAlignment = VerticalAlignment.Center
                });
            content.Children.Add(titleRow);

            if (template.Description.Length > 0)
                content.Children.Add(new TextBlock
                {
                    Text = template.Description,
                    Opacity = 0.7,
                    TextWrapping = TextWrapping.Wrap,
                    MaxLines = 2,
                    TextTrimming = TextTrimming.CharacterEllipsis
                });

            return new ListViewItem { Content = content, Tag = template };
        }

        private void ActivityBarItem_Click(object sender, RoutedEventArgs e)
        {
            // The Tag of each activity-bar button is the Name of the page it opens.
            if (sender is ToggleButton button && button.Tag is string viewName)
                NavigateTo(viewName);
        }

        private void ShowDataFolderBar()
        {
            // The bar appears only when the app found no workflows at the configured data path; it
            // names that path and links to the settings.
            if (!App.WorkflowsMissing)
                return;
            DataFolderBar.Title = Loc.Get("Main_WorkflowsMissingTitle");
            DataFolderBar.Message = Loc.Format("Main_WorkflowsMissingText", DataPaths.Config);
            DataFolderBarButton.Content = Loc.Get("Main_WorkflowsMissingButton");
            DataFolderBar.IsOpen = true;
        }

        private void DataFolderBar_Click(object sender, RoutedEventArgs e)
        {
            // The window may be hidden in the tray when this runs, so it is shown before switching
            // to the settings.
            WindowExtensions.Show(this);
            ShowSettings();
        }

        /// <summary>Opens the Assistant page (full).</summary>
        public void ShowAssistant() => NavigateTo("AssistantView");

        /// <summary>Opens the Assistant as an overlay over the current page (the bar stays usable).</summary>
        public void ShowAssistantFloating()
        {
            // Returning to the last page first also replaces the full Assistant page if it was
            // showing, so the overlay lies over a normal page.
            NavigateTo(_lastView);
            AssistantOverlay.Open();
        }

        /// <summary>
        /// The last page opened other than the Assistant; it starts as the workflow list.
        /// </summary>
        private string _lastView = "WorkflowsView";

        private void NavigateTo(string viewName)
        {
            // Pages are ContentHost children matched by Name; exactly the named one is shown, and
            // an unknown name collapses them all.
            foreach (var view in ContentHost.Children.OfType<FrameworkElement>())
                view.Visibility = view.Name == viewName ? Visibility.Visible : Visibility.Collapsed;
            // Only buttons whose Tag equals the page name are checked, so the bar always mirrors
            // the visible page.
            foreach (var button in ActivityBarTop.Children.Concat(ActivityBarBottom.Children)
                                                 .OfType<ToggleButton>())
                button.IsChecked = (button.Tag as string) == viewName;

            // The Assistant page attaches to the overlay panel; any other view detaches it
            // and is remembered as the last view.
            if (viewName == "AssistantView")
                AssistantView.Attach(AssistantOverlay);
            else
            {
                AssistantView.Detach();
                _lastView = viewName;
            }
        }

        /// <summary>What page and which open workflow the user is in - a short context for the assistant.</summary>
        /// <returns>Context text in English; empty for any other page.</returns>
        public string AssistantContext()
        {
            // While the full Assistant page is visible, the page the user came from is reported;
            // otherwise the first visible page in ContentHost, or "" if none is visible.
            var view = AssistantView.Visibility != Visibility.Visible
                ? ContentHost.Children.OfType<FrameworkElement>()
                    .FirstOrDefault(v => v.Visibility == Visibility.Visible)?.Name ?? ""
                : _lastView;

            // On the workflow list with an editor tab selected, the open workflow is described
            // instead of the list.
            if (view == "WorkflowsView" && WorkflowTabs.SelectedEditor(this) is WorkflowEditor editor)
            {
                // The list item has the current data of the workflow (name changes land in it).
                var profile = editor.Workflow.Profile;
                // Looked up by id in the store, so a rename is reflected; if the workflow is no
                // longer listed, the editor's own copy is used.
                var current = WorkflowStore.Instance.Workflows
                    .FirstOrDefault(w => w.Profile.ID == profile.ID)?.Profile ?? profile;
                return $"The user has the workflow \"{current.Name}\" (id {current.ID}) open in the editor. " +
                       "\"This workflow\", \"the node\" and similar mean this one.";
            }

            // Unlisted page names, including "", give an empty context.
            return view switch
            {
                "WorkflowsView" => "The user is looking at the list of workflows.",
                "LogsView" => "The user is looking at the log.",
                "ConnectorsView" => "The user is looking at the connectors (saved logins for mail, FTP, APIs).",
                "XRechnungView" => "The user is looking at the XRechnung e-invoice editor.",
                "PrinterView" => "The user is looking at the CYBEVO PDF printer settings.",
                "SettingsView" => "The user is looking at the settings.",
                "HelpView" => "The user is looking at the help page.",
                _ => ""
            };
        }

        /// <summary>Shows or hides the assistant icon in the bar when it is switched on or off.</summary>
        private void ShowAssistantButton()
        {
            var enabled = AppSettings.Current.AssistantEnabled;
            ActivityBar_Assistant.Visibility = enabled ? Visibility.Visible : Visibility.Collapsed;
            // Turning the assistant off while its page is open moves the user back to the workflow
            // list, so no hidden page is left showing.
            if (!enabled && AssistantView.Visibility == Visibility.Visible)
                NavigateTo("WorkflowsView");
        }
    }
}

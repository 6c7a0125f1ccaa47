/*
 * Shows a window that reports an unusable data folder and keeps retrying in the background until
 * it becomes usable again. A repeating dispatcher timer and the Retry button both run the same
 * check. When the check passes, the app restarts through App.RestartForDataFolder. The Choose
 * button runs the static ChooseFolderAsync, which takes its error display and same-folder action
 * as callbacks so another window can reuse it. Closing only hides the window, so the timer and
 * tray icon stay alive until the app exits or restarts.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using H.NotifyIcon;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using CYBEVO.Services;
using Windows.Graphics;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace CYBEVO.Views;

/// <summary>
/// Shown when the data folder cannot be used. At a set interval CYBEVO checks
/// again by itself; as soon as the check succeeds this window restarts CYBEVO.
/// Closing it hides it to the tray, it stays open.
/// </summary>
public sealed class DataFolderProblemWindow : Window
{
    /// <summary>
    /// Set in the constructor to the most recently constructed instance, so other code can reach
    /// the live window and its tray icon.
    /// </summary>
    public static DataFolderProblemWindow? Current { get; private set; }

    private readonly string _folder;
    private readonly TextBlock _status = new() { TextWrapping = TextWrapping.Wrap, FontSize = 12 };
    private readonly InfoBar _error = new()
    {
        Severity = InfoBarSeverity.Error,
        IsClosable = true,
        IsOpen = false,
    };
    /// <summary>
    /// Held in a field so the repeating timer lives as long as the window.
    /// </summary>
    private readonly DispatcherQueueTimerHolder _timer;
    /// <summary>
    /// Becomes true the first time the window is shown. CheckAsync reads it to choose the
    /// reopenWindow argument for the restart.
    /// </summary>
    private bool _shown;
    /// <summary>
    /// Blocks overlapping checks. The timer tick and the button click both run on the UI thread, so
    /// a plain bool is enough.
    /// </summary>
    private bool _busy;

    public TaskbarIcon Tray { get; }

    public DataFolderProblemWindow(string folder, bool startedByAutostart)
    {
        Current = this;
        _folder = folder;

        Title = "CYBEVO";
        SystemBackdrop = new MicaBackdrop();
        Content = BuildContent();
        AppWindow.Resize(new SizeInt32(620, 420));
        CenterOnScreen();

        if (AppWindow.Presenter is OverlappedPresenter presenter)
        {
            presenter.IsMaximizable = false;
        }

        // Cancelling the close keeps the window object, its timer and its tray icon alive. The
        // window can only be brought back through the tray icon's left-click command.
        AppWindow.Closing += (_, e) =>
        {
            e.Cancel = true;
            AppWindow.Hide();
        };

        // The hidden window is reopened from the tray icon
        Tray = new TaskbarIcon
        {
            IconSource = new BitmapImage(new Uri("ms-appx:///Assets/AzMailer_512_V2.ico")),
            ToolTipText = "CYBEVO – " + Loc.Get("DataFolder_ProblemTitle"),
            NoLeftClickDelay = true,
            LeftClickCommand = new RelayCommand(ShowWindow),
        };
        // The tray icon is built in code rather than placed in a XAML tree, so it is created
        // explicitly here.
        Tray.ForceCreate(false);

        // The timer starts at once, so its first automatic check runs one interval after
        // construction.
        _timer = new DispatcherQueueTimerHolder(DispatcherQueue, App.DataFolderRetryEvery, () => CheckAsync(false));
        UpdateStatus();

        if (startedByAutostart)
        {
            // Started by autostart: notify from the tray instead of showing the window
            try
            {
                // If the notification throws, the failure is only logged. The window stays hidden,
                // and the tray icon is the way to open it.
                Tray.ShowNotification(
                    "CYBEVO – " + Loc.Get("DataFolder_ProblemTitle"),
                    Loc.Format("DataFolder_Notification", folder),
                    H.NotifyIcon.Core.NotificationIcon.Warning);
            }
            catch (Exception e)
            {
                StartupLog.Note("Data folder notice: tray notification failed (" + e.Message + ")");
            }
        }
        else
        {
            ShowWindow();
        }
    }

    private UIElement BuildContent()
    {
        var icon = new FontIcon
        {
            Glyph = "\uE7BA", // WarningIcon
            FontSize = 28,
            Foreground = (Microsoft.UI.Xaml.Media.Brush)Microsoft.UI.Xaml.Application.Current.Resources["SystemFillColorCautionBrush"],
            VerticalAlignment = VerticalAlignment.Top,
        };

        var text = new StackPanel { Spacing = 12 };
        text.Children.Add(new TextBlock
        {
            Text = Loc.Get("DataFolder_ProblemTitle"),
            Style = (Microsoft.UI.Xaml.Style)Microsoft.UI.Xaml.Application.Current.Resources["SubtitleTextBlockStyle"],
        });
        text.Children.Add(new TextBlock
        {
            Text = Loc.Format("DataFolder_ProblemText", _folder),
            TextWrapping = TextWrapping.Wrap,
        });
        // The brush comes from the app's theme resources, so the lookup throws if that key is
        // missing.
        _status.Foreground = (Microsoft.UI.Xaml.Media.Brush)Microsoft.UI.Xaml.Application.Current.Resources["TextFillColorSecondaryBrush"];
        text.Children.Add(_status);
        text.Children.Add(_error);

        var retry = new Button { Content = Loc.Get("DataFolder_Retry"), Style = (Microsoft.UI.Xaml.Style)Microsoft.UI.Xaml.Application.Current.Resources["AccentButtonStyle"] };
        // Passes userAsked true, so a failed manual retry shows an error bar. A failed timer check
        // only refreshes the status text.
        retry.Click += async (_, _) => await CheckAsync(true);

        var choose = new Button { Content = Loc.Get("DataFolder_Choose") };
        // Picking the current folder again is an explicit retry. The user chose the folder while
        // looking at this window, so the restart does not need to reopen it.
        choose.Click += async (_, _) => await ChooseFolderAsync(this, _folder, ShowError, () => CheckAsync(userAsked: true), reopenWindow: false);

        var log = new HyperlinkButton { Content = Loc.Get("DataFolder_OpenLog") };
        log.Click += (_, _) => OpenStartupLog();

        var quit = new Button { Content = Loc.Get("DataFolder_Quit") };
        quit.Click += (_, _) =>
        {
            StartupLog.Note("Data folder notice: the user quit CYBEVO");
            // Exits with code 1 and does not restart.
            App.ExitNow("data folder not writable, quit by the user", 1);
        };

        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        buttons.Children.Add(retry);
        buttons.Children.Add(choose);
        buttons.Children.Add(quit);
        text.Children.Add(buttons);
        text.Children.Add(log);

        var grid = new Grid { Padding = new Thickness(24), ColumnSpacing = 16 };
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.Children.Add(icon);
        Grid.SetColumn(text, 1);
        grid.Children.Add(text);

        // The scroll viewer keeps the buttons reachable when long localized text overflows the
        // fixed 620×420 window.
        return new ScrollViewer { Content = grid };
    }

    private void ShowWindow()
    {
        _shown = true;
        AppWindow.Show();
        Activate();
    }

    private void UpdateStatus()
    {
        // Fractional seconds are truncated. For example, an interval of 1.5 minutes shows as 90.
        _status.Text = Loc.Format("DataFolder_Checking", (int)App.DataFolderRetryEvery.TotalSeconds, DateTime.Now.ToString("HH:mm:ss"));
    }

    /// <summary>
    /// Used by the timer, the Retry button and the same-folder case of Choose.
    /// </summary>
    private async Task CheckAsync(bool userAsked)
    {
        // A call that arrives while a check is still awaiting returns at once and does nothing.
        if (_busy)
        {
            return;
        }
        _busy = true;
        try
        {
            // Runs on a worker thread so slow disk or network access does not block the UI.
            var checking = Task.Run(DataPaths.ConfigNotWritable);
            // If the check has not finished after 15 seconds, this round counts as still failing.
            // The worker task is not cancelled.
            var first = await Task.WhenAny(checking, Task.Delay(TimeSpan.FromSeconds(15)));
            // Only a finished check that returned null counts as success. A timeout or any
            // non-null result falls through to the failure path.
            if (first == checking && checking.Result == null)
            {
                StartupLog.Note("Data folder writable again; restarting CYBEVO");
                // Passes true only while the window has never been shown. That happens when
                // autostart opened it and the user has not clicked the tray icon.
                App.RestartForDataFolder(reopenWindow: !_shown);
                return;
            }

            // Refreshes the timestamp, so the status shows when the last failed check ran.
            UpdateStatus();
            if (userAsked)
            {
                ShowError(Loc.Format("DataFolder_StillNot", _folder));
            }
        }
        finally
        {
            _busy = false;
        }
    }

    /// <summary>A folder picked by the user, null when cancelled.</summary>
    internal static async Task<string?> PickFolderAsync(Window window)
    {
        var picker = new FolderPicker { SuggestedStartLocation = PickerLocationId.DocumentsLibrary };
        // The folder picker needs at least one file type filter. The wildcard satisfies that
        // without limiting anything.
        picker.FileTypeFilter.Add("*");
        // In a desktop app the picker has no window of its own, so it must be tied to this
        // window's handle before it is shown.
        InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(window));
        return (await picker.PickSingleFolderAsync())?.Path;
    }

    /// <summary>Switches to a picked folder, used as it is or, asked first, an empty one; also from the Settings page.</summary>
    internal static async Task ChooseFolderAsync(Window window, string folder, Action<string> showError, Func<Task> same, bool reopenWindow)
    {
        // Picker exceptions are shown through showError. Cancelling yields null and ends the
        // method quietly.
        string? path = null;
        try
        {
            path = await PickFolderAsync(window);
        }
        catch (Exception e)
        {
            showError(e.Message);
            return;
        }
        if (string.IsNullOrWhiteSpace(path))
        {
            return;
        }

        // Same, NotEmpty, Inside and NotWritable end the method. HasData and every other result go
        // on to the switch below.
        var problem = DataPaths.CheckTarget(path);
        switch (problem)
        {
            // Picking the current folder again means there is nothing to switch; the caller decides.
            case DataPaths.MoveProblem.Same:
                await same();
                return;
            case DataPaths.MoveProblem.NotEmpty:
            case DataPaths.MoveProblem.Inside:
                showError(Loc.Format("Settings_DataFolderNotEmpty", path));
                return;
            case DataPaths.MoveProblem.NotWritable:
                showError(Loc.Format("Settings_DataFolderNotWritable", path));
                return;
        }

        // HasData => use it as it is; otherwise ask before using the empty folder
        bool hasData = problem == DataPaths.MoveProblem.HasData;
        // For example, a result other than HasData that passed the switch counts as an empty
        // folder, so the user must confirm before it is used.
        if (!hasData)
        {
            // Cancel is the default button, so pressing Enter does not switch to the empty folder.
            var ask = new ContentDialog
            {
                Title = Loc.Get("DataFolder_UseEmptyTitle"),
                Content = new TextBlock
                {
                    Text = Loc.Format("DataFolder_UseEmptyText", path, folder),
                    TextWrapping = TextWrapping.Wrap,
                },
                PrimaryButtonText = Loc.Get("DataFolder_UseEmptyButton"),
                CloseButtonText = Loc.Get("Common_Cancel"),
                DefaultButton = ContentDialogButton.Close,
            };
            // A ContentDialog needs a XamlRoot, here taken from the calling window's content, so
            // the window must already have content.
            ask.XamlRoot = window.Content.XamlRoot;
            if (await ask.ShowAsync() != ContentDialogResult.Primary)
            {
                return;
            }
        }

        // If UseExisting or UseEmpty throws, the message is shown and no restart happens.
        try
        {
            if (hasData)
            {
                DataPaths.UseExisting(path);
            }
            else
            {
                DataPaths.UseEmpty(path);
            }
        }
        catch (Exception e)
        {
            showError(e.Message);
            return;
        }

        StartupLog.Note($"Data folder notice: the user switched to {(hasData ? "the data folder" : "the empty folder")} {path}; restarting CYBEVO");
        // Only reached after the switch succeeded. The caller decides whether the restarted app
        // reopens its window.
        App.RestartForDataFolder(reopenWindow);
    }

    /// <summary>
    /// Reopens the closable error bar even if the user dismissed it earlier. A newer message
    /// replaces the older one.
    /// </summary>
    private void ShowError(string message)
    {
        _error.Message = message;
        _error.IsOpen = true;
    }

    private static void OpenStartupLog()
    {
        try
        {
            // Shell execute opens the log with whatever program is associated with its file type.
            // Any exception is swallowed, so this window keeps working.
            Process.Start(new ProcessStartInfo(StartupLog.FilePath) { UseShellExecute = true });
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Uses the work area of the display holding the window, or the primary display as a fallback.
    /// For example, with a work area at X 0, width 1920 and height 1040, a 620×420 window is moved
    /// to 650, 310.
    /// </summary>
    private void CenterOnScreen()
    {
        var area = DisplayArea.GetFromWindowId(
            Microsoft.UI.Win32Interop.GetWindowIdFromWindow(WindowNative.GetWindowHandle(this)),
            DisplayAreaFallback.Primary);
        var size = AppWindow.Size;
        AppWindow.Move(new PointInt32(
            area.WorkArea.X + (area.WorkArea.Width - size.Width) / 2,
            area.WorkArea.Y + (area.WorkArea.Height - size.Height) / 2));
    }

    /// <summary>A timer on the window's dispatcher queue, so its tick runs on the UI thread.</summary>
    private sealed class DispatcherQueueTimerHolder
    {
        private readonly DispatcherQueueTimer _timer;

        /// <summary>
        /// Starts the timer here, and it repeats until the app exits. Each tick calls the given
        /// action on the queue's thread.
        /// </summary>
        public DispatcherQueueTimerHolder(DispatcherQueue queue, TimeSpan every, Action tick)
        {
            _timer = queue.CreateTimer();
            _timer.Interval = every;
            _timer.IsRepeating = true;
            _timer.Tick += (_, _) => tick();
            _timer.Start();
        }
    }
}

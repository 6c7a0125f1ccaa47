/*
 * A small dialog that stays above other windows and offers to show the main window, hide it, or
 * close the app. The constructor stores the main window and then sizes, centers and pins the
 * dialog at once. Each button handler acts on that stored window and then closes the dialog.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;
using Microsoft.Win32;
using CYBEVO.Helpers;
using CYBEVO.Extensions;
using WinRT.Interop;

using H.NotifyIcon;
namespace CYBEVO.Cutom
{
    public sealed partial class TopMostDialogWindow : Window
    {
        /// <summary>
        /// Every handler acts on this window, so it must stay usable for as long as the dialog is
        /// open.
        /// </summary>
        private readonly Window _mainWindow;
        public TopMostDialogWindow(Window window)
        {
            InitializeComponent();

            _mainWindow = window;
            CenterToScreen();
        }

        private void CenterToScreen()
        {
            IntPtr hWnd = WindowNative.GetWindowHandle(this);
            var windowId = Microsoft.UI.Win32Interop.GetWindowIdFromWindow(hWnd);
            // The Nearest fallback returns the closest display even when the window does not lie
            // on one, so the centering below always has a work area.
            var displayArea = Microsoft.UI.Windowing.DisplayArea.GetFromWindowId(windowId, Microsoft.UI.Windowing.DisplayAreaFallback.Nearest);
            var workArea = displayArea.WorkArea;

            this.ExtendsContentIntoTitleBar = true;

            if (AppWindow.Presenter is Microsoft.UI.Windowing.OverlappedPresenter presenter)
            {
                presenter.IsMinimizable = false;
                presenter.IsMaximizable = false;
            }

            var windowSize = new Windows.Graphics.SizeInt32
            {
                Width = 420,
                Height = 200
            };

            // The size is read back after Resize instead of reusing 420×200, so the centering uses
            // the size that was actually applied.
            AppWindow.Resize(windowSize);
            var actualSize = AppWindow.Size;

            // Example: a work area at X=0 that is 1920 wide, with a window 420 wide, gives x = 0 +
            // (1920 − 420) / 2 = 750. Integer division drops any half pixel.
            int x = workArea.X + (workArea.Width - actualSize.Width) / 2; 
            int y = workArea.Y + (workArea.Height - actualSize.Height) / 2;

            AppWindow.Move(new Windows.Graphics.PointInt32(x, y));
            this.SetAlwaysOnTop(true);
        }

        private void OnShowMain(object sender, RoutedEventArgs e)
        {
            // Show comes before Activate so a hidden main window first becomes visible and then
            // takes focus.
            _mainWindow.Show();
            _mainWindow.Activate();
            this.Close();
        }

        private void OnHideMain(object sender, RoutedEventArgs e)
        {
            _mainWindow.Hide();
            this.Close();
        }

        private void OnCloseApp(object sender, RoutedEventArgs e)
        {
            _mainWindow.Close();
            this.Close();
            // Both windows are closed before App.ExitNow is called with a reason text and code 0.
            App.ExitNow("Exit in the tray", 0);
        }
    }
}

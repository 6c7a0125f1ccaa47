/*
 * Prepares WinUI windows. InitializeWindow first checks that it runs on a thread with a
 * DispatcherQueue. It then styles the title bar, sets the title and icon, sizes the window, clamps
 * it to a display work area and centers it there. The size is the explicit value when both sides
 * are positive, otherwise 90% of the parent, otherwise the window's current size. AppWindowFrom
 * resolves the AppWindow from a window's native handle.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Windows.Graphics;
using WinRT.Interop;

namespace CYBEVO.Global
{
    public class PubMethods
    {
        internal static class NativeMethods
        {
            internal const int SW_SHOWNORMAL = 1;

            [DllImport("user32.dll", SetLastError = true)]
            internal static extern bool SetForegroundWindow(nint hWnd);

            [DllImport("user32.dll", SetLastError = true)]
            internal static extern bool ShowWindow(nint hWnd, int nCmdShow);
        }

        public static void InitializeWindow(Window window, string title, SizeInt32 sizeInt32, Window? parent = null)
        {
            // Throws instead of continuing when the calling thread has no dispatcher queue, which
            // is the case off the UI thread.
            if (DispatcherQueue.GetForCurrentThread() is null)
            {
                throw new InvalidOperationException("DispatcherQueue is null. Must be called on a UI thread.");
            }

            InitializeWindowInternal(window, title, sizeInt32, parent);
        }

        private static void InitializeWindowInternal(Window window, string title, SizeInt32 sizeInt32, Window? parent)
        {
            var appWindow = window.AppWindow;
            if (AppWindowTitleBar.IsCustomizationSupported())
            {
                // Content is drawn under the title bar, so the caption buttons get transparent
                // backgrounds. If the root content has an element named AppTitleBar, it becomes
                // the drag region.
                window.ExtendsContentIntoTitleBar = true;
                appWindow.TitleBar.PreferredHeightOption = Microsoft.UI.Windowing.TitleBarHeightOption.Tall;
                var titleBar = appWindow.TitleBar;
                titleBar.ButtonBackgroundColor = Microsoft.UI.Colors.Transparent;
                titleBar.ButtonInactiveBackgroundColor = Microsoft.UI.Colors.Transparent;
                titleBar.ButtonForegroundColor = Windows.UI.Color.FromArgb(255, 128, 128, 128);
                titleBar.ButtonHoverForegroundColor = Windows.UI.Color.FromArgb(255, 255, 255, 255);
                titleBar.ButtonPressedForegroundColor = Windows.UI.Color.FromArgb(255, 166, 166, 166);

                if (window.Content is FrameworkElement root
                    && root.FindName("AppTitleBar") is Microsoft.UI.Xaml.UIElement appTitleBar)
                {
                    window.SetTitleBar(appTitleBar);
                }
            }

            window.Title = title;
            appWindow.Title = title;

            // The icon is optional; if the file is missing, the default icon stays.
            var iconPath = Path.Combine(AppContext.BaseDirectory, "Assets", "AzMailer_512_V2.ico");
            if (File.Exists(iconPath))
            {
                appWindow.SetIcon(iconPath);
            }

            if (sizeInt32.Width > 0 && sizeInt32.Height > 0)
            {
                appWindow.Resize(sizeInt32);
            }
            else if (parent is not null)
            {
                // Example: a 1000x800 parent gives 900x720, and the int casts drop any fraction.
                var parentSize = parent.AppWindow.Size;
                appWindow.Resize(new SizeInt32(
                    (int)(parentSize.Width * 0.9),
                    (int)(parentSize.Height * 0.9)));
            }

            // The work area comes from the parent's display when there is a parent, otherwise from
            // the window's own display, with the primary display as fallback.
            var display = DisplayArea.GetFromWindowId(
                (parent ?? window).AppWindow.Id,
                DisplayAreaFallback.Primary);

            var size = appWindow.Size;
            var workArea = display.WorkArea;
            if (size.Width > workArea.Width || size.Height > workArea.Height)
            {
                size = new SizeInt32(
                    Math.Min(size.Width, workArea.Width),
                    Math.Min(size.Height, workArea.Height));
                appWindow.Resize(size);
            }

            // Example: a 1920x1040 work area at 0,0 and a 900x720 window give x = 510 and y = 160.
            int x = workArea.X + (workArea.Width - size.Width) / 2;
            int y = workArea.Y + (workArea.Height - size.Height) / 2;
            appWindow.Move(new PointInt32(x, y));
        }

        public static AppWindow AppWindowFrom(Window window) =>
            AppWindow.GetFromWindowId(Win32Interop.GetWindowIdFromWindow(WindowNative.GetWindowHandle(window)));
    }
}

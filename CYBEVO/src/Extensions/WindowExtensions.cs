/*
 * Adds an extension that pins a WinUI window above other windows, or releases it, by passing its
 * native handle to Win32 SetWindowPos.
 */
using Microsoft.UI.Xaml;
using System;
using System.Runtime.InteropServices;

namespace CYBEVO.Extensions
{
    public static class WindowExtensions
    {
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);

        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        /// <summary>
        /// SWP_NOMOVE and SWP_NOSIZE make SetWindowPos ignore the zero position and size arguments,
        /// so only the Z order changes.
        /// </summary>
        private const uint TOPMOST_FLAGS = SWP_NOMOVE | SWP_NOSIZE;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetWindowPos(
            IntPtr hWnd,
            IntPtr hWndInsertAfter,
            int X,
            int Y,
            int cx,
            int cy,
            uint uFlags);

        public static void SetAlwaysOnTop(this Window window, bool isTopMost)
        {
            var hWnd = WinRT.Interop.WindowNative.GetWindowHandle(window);
            SetWindowPos(hWnd, isTopMost ? HWND_TOPMOST : HWND_NOTOPMOST, 0, 0, 0, 0, TOPMOST_FLAGS);
        }
    }
}

using System.Runtime.InteropServices;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Prompts that a running workflow shows to the person at the PC (the Save as dialog, the mail preview).
    /// </summary>
    public static class UserPrompts
    {
        /// <summary>One user prompt at a time across all running workflows; a second one waits behind the first.</summary>
        public static SemaphoreSlim One { get; } = new(1, 1);

        private static readonly IntPtr HWND_TOPMOST = new(-1);
        private static readonly IntPtr HWND_TOP = IntPtr.Zero;
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_SHOWWINDOW = 0x0040;

        /// <summary>
        /// Raises the window above the others and gives it the focus; with <paramref name="topMost"/> it stays on top
        /// until the caller clears that again. Windows only.
        /// </summary>
        public static void BringToFront(IntPtr hwnd, bool topMost)
        {
            if (hwnd == IntPtr.Zero) return;
            SetWindowPos(hwnd, topMost ? HWND_TOPMOST : HWND_TOP, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_SHOWWINDOW);
            SetForegroundWindow(hwnd);
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}

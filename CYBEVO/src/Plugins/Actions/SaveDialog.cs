using System.Runtime.InteropServices;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// The Windows Save dialog (the <c>GetSaveFileName</c> one), shown on a thread of its own.
    ///
    /// A watcher brings the dialog to the front once it is up, and closes it when the step is cancelled or the
    /// <c>Wait</c> time runs out. The answer is the chosen path or nothing.
    /// </summary>
    internal static class SaveDialog
    {
        /// <summary>Asks before an existing file is overwritten.</summary>
        private const int OFN_OVERWRITEPROMPT = 0x00000002;

        /// <summary>Hides the "read only" check box.</summary>
        private const int OFN_HIDEREADONLY = 0x00000004;

        /// <summary>Leaves the process's working directory as it is.</summary>
        private const int OFN_NOCHANGEDIR = 0x00000008;

        private const int OFN_PATHMUSTEXIST = 0x00000800;

        /// <summary>The Explorer-style dialog.</summary>
        private const int OFN_EXPLORER = 0x00080000;

        private const int OFN_ENABLESIZING = 0x00800000;

        private const int IDCANCEL = 2;

        private const int IDNO = 7;

        private const uint WM_COMMAND = 0x0111;

        private const uint WM_CLOSE = 0x0010;

        /// <summary>TDM_CLICK_BUTTON, posted to a dialog box itself.</summary>
        private const uint TDM_CLICK_BUTTON = 0x0466;

        /// <param name="Path">The file the user saved, or nothing when the saving did not happen.</param>
        /// <param name="TimedOut">The dialog gave up because the <c>Wait</c> time ran out; the saving did not happen.</param>
        public sealed record Answer(string? Path, bool TimedOut);

        /// <summary>
        /// Shows the Save dialog and answers once the user has chosen a place, or given up.
        /// </summary>
        /// <param name="timeout">The longest the dialog may stay up; <see cref="Timeout.InfiniteTimeSpan"/> for as long as the user takes.</param>
        public static Task<Answer> ShowAsync(string title, string folder, string fileName, string extension, TimeSpan timeout, CancellationToken ct)
        {
            // The dialog's own message loop holds this thread until somebody answers, so it gets a thread of its own.
            var tcs = new TaskCompletionSource<Answer>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The answer lives in tcs, so an exception on this thread reaches the awaiting caller
            // instead of being lost.
            var thread = new Thread(() =>
            {
                try { tcs.SetResult(Run(title, folder, fileName, extension, timeout, ct)); }
                catch (Exception ex) { tcs.SetException(ex); }
            }) { IsBackground = true, Name = "CYBEVO save dialog" };
            // The common dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return tcs.Task;
        }

        private static Answer Run(string title, string folder, string fileName, string extension, TimeSpan timeout, CancellationToken ct)
        {
            // Checked before anything is allocated or shown.
            ct.ThrowIfCancellationRequested();

            // Why the dialog was closed from outside.
            const int StillOpen = 0, TimedOutReason = 1, CancelledReason = 2;

            // The dialog holds this thread until it is gone, so a watcher on another thread brings it to the front
            // and closes it when the step is cancelled or the wait time runs out.
            var threadId = GetCurrentThreadId();
            var closeReason = StillOpen;
            using var done = new CancellationTokenSource();
            // GetSaveFileNameW blocks this thread, so only another thread can see the dialog and
            // close it.
            var watcher = Task.Run(async () =>
            {
                var started = DateTime.UtcNow;
                var raised = false;
                var saveDialog = IntPtr.Zero;
                while (!done.IsCancellationRequested)
                {
                    var dialogs = DialogsOf(threadId);

                    // The first visible dialog of this thread is the Save dialog. It is raised once, and the wait
                    // time counts from then.
                    if (!raised && dialogs.Count > 0)
                    {
                        saveDialog = dialogs[0];
                        UserPrompts.BringToFront(saveDialog, true);
                        raised = true;
                        // Counting from the first sighting means time spent before the dialog
                        // appears is not charged to the user.
                        started = DateTime.UtcNow;
                    }

                    // The first reason set stays; a timeout is not turned into a cancel later, nor
                    // the other way round.
                    if (Volatile.Read(ref closeReason) == StillOpen)
                    {
                        if (ct.IsCancellationRequested)
                            Volatile.Write(ref closeReason, CancelledReason);
                        else if (raised && timeout != Timeout.InfiniteTimeSpan && DateTime.UtcNow - started >= timeout)
                            Volatile.Write(ref closeReason, TimedOutReason);
                    }

                    var closing = Volatile.Read(ref closeReason) != StillOpen;
                    if (closing)
                    {
                        // Any other dialog (one the Save dialog opened) is answered No and Cancel; every dialog of
                        // the thread is then closed.
                        foreach (var dlg in dialogs)
                        {
                            if (dlg != saveDialog)
                            {
                                // The No and Cancel clicks dismiss a question such as the
                                // overwrite prompt so the Save dialog can close under it.
                                PostMessage(dlg, TDM_CLICK_BUTTON, (IntPtr)IDNO, IntPtr.Zero);
                                PostMessage(dlg, WM_COMMAND, (IntPtr)IDCANCEL, IntPtr.Zero);
                            }
                            PostMessage(dlg, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                        }
                    }

                    // Posts are repeated every 200 ms while closing, in case a message arrived
                    // before the dialog could act on it.
                    try { await Task.Delay(closing ? 200 : 100, done.Token); }
                    catch (OperationCanceledException) { break; }
                }
            });

            void StopWatcher()
            {
                done.Cancel();
                // Waited for so no post reaches a window after the buffers in finally are freed.
                try { watcher.Wait(); }
                catch { }
            }

            // 32768 characters, the longest path Windows allows, so the dialog never reports its
            // buffer as too small.
            var defaultPath = Marshal.AllocHGlobal(32768 * sizeof(char));
            IntPtr filter = 0, dir = 0, captionPtr = 0, extPtr = 0;
            try
            {
                // Zeroed first so the suggested name ends in a null character.
                for (int i = 0; i < 32768; i++) Marshal.WriteInt16(defaultPath, i * sizeof(char), 0);
                // At most 32767 characters, leaving room for the closing null.
                Marshal.Copy(fileName.ToCharArray(), 0, defaultPath, Math.Min(fileName.Length, 32767));

                // The first filter is the file's own kind, followed by "All files"; without an extension, "All files"
                // is the only entry.
                var ext = extension.TrimStart('.');
                var allFiles = CYBEVO.Services.Loc.Get("SaveAs_AllFiles");
                // Each entry is a display text and a pattern, separated by null characters, with a
                // second null ending the list.
                filter = Marshal.StringToHGlobalUni(ext.Length > 0
                    ? $"{ext.ToUpperInvariant()} (*.{ext})\0*.{ext}\0{allFiles} (*.*)\0*.*\0\0"
                    : allFiles + " (*.*)\0*.*\0\0");
                if (folder.Length > 0) dir = Marshal.StringToHGlobalUni(folder);
                captionPtr = Marshal.StringToHGlobalUni(title);
                // With lpstrDefExt set, a name typed without an extension gets the source's one.
                if (ext.Length > 0) extPtr = Marshal.StringToHGlobalUni(ext);

                var openFileName = new OPENFILENAME
                {
                    lStructSize = Marshal.SizeOf<OPENFILENAME>(),
                    lpstrFilter = filter,
                    nFilterIndex = 1,
                    lpstrFile = defaultPath,
                    nMaxFile = 32768,
                    lpstrInitialDir = dir,
                    lpstrTitle = captionPtr,
                    lpstrDefExt = extPtr,
                    Flags = OFN_PATHMUSTEXIST | OFN_NOCHANGEDIR | OFN_OVERWRITEPROMPT | OFN_HIDEREADONLY | OFN_EXPLORER | OFN_ENABLESIZING
                };

                // Blocks until the dialog is answered or closed by the watcher.
                var ok = GetSaveFileNameW(ref openFileName);
                // Read right away; zero means a plain cancel, anything else means the dialog could
                // not open.
                var err = ok ? 0 : CommDlgExtendedError();

                // Stopped before closeReason is read, so the reason cannot change afterwards.
                StopWatcher();

                var reason = Volatile.Read(ref closeReason);
                // Step cancellation goes first, even over a path the user had already chosen.
                if (reason == CancelledReason) throw new OperationCanceledException(ct);
                if (ok) return new Answer(Marshal.PtrToStringUni(defaultPath), TimedOut: false);
                if (reason == TimedOutReason) return new Answer(null, TimedOut: true);
                if (err != 0)
                    throw new InvalidOperationException(
                        $"The Save as dialog could not open (error 0x{err:X}). " +
                        "It needs a Windows user signed in to the desktop CYBEVO runs on.");
                return new Answer(null, TimedOut: false); // the user cancelled
            }
            finally
            {
                // Runs again after the earlier call, which is harmless, and also covers an
                // exception before it.
                StopWatcher();
                Marshal.FreeHGlobal(defaultPath);
                if (filter != IntPtr.Zero) Marshal.FreeHGlobal(filter);
                if (dir != IntPtr.Zero) Marshal.FreeHGlobal(dir);
                if (captionPtr != IntPtr.Zero) Marshal.FreeHGlobal(captionPtr);
                if (extPtr != IntPtr.Zero) Marshal.FreeHGlobal(extPtr);
            }
        }

        /// <summary>
        /// The visible dialog windows (class <c>#32770</c>) of the given thread.
        /// </summary>
        private static List<IntPtr> DialogsOf(uint threadId)
        {
            var result = new List<IntPtr>();
            // 16 characters are enough for "#32770"; longer class names are cut short and so never
            // match.
            var cls = new char[16];
            EnumThreadWindows(threadId, (hwnd, _) =>
            {
                if (!IsWindowVisible(hwnd)) return true;
                var n = GetClassNameW(hwnd, cls, cls.Length);
                // "#32770" is the class Windows uses for dialog boxes.
                if (new string(cls, 0, n) == "#32770") result.Add(hwnd);
                return true;
            }, IntPtr.Zero);
            return result;
        }

        // ---- Win32 --------------------------------------------------------------------------

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OPENFILENAME
        {
            public int lStructSize;
            public IntPtr hwndOwner;
            public IntPtr hInstance;
            public IntPtr lpstrFilter;
            public IntPtr lpstrCustomFilter;
            public int nMaxCustFilter;
            public int nFilterIndex;
            public IntPtr lpstrFile;
            public int nMaxFile;
            public IntPtr lpstrFileTitle;
            public int nMaxFileTitle;
            public IntPtr lpstrInitialDir;
            public IntPtr lpstrTitle;
            public int Flags;
            public short nFileOffset;
            public short nFileExtension;
            public IntPtr lpstrDefExt;
            public IntPtr lCustData;
            public IntPtr lpfnHook;
            public IntPtr lpTemplateName;
            public IntPtr pvReserved;
            public int dwReserved;
            public int FlagsEx;
        }

        private delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        [DllImport("comdlg32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetSaveFileNameW(ref OPENFILENAME ofn);

        [DllImport("comdlg32.dll")]
        private static extern uint CommDlgExtendedError();

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(uint threadId, EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hwnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassNameW(IntPtr hwnd, char[] name, int max);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}

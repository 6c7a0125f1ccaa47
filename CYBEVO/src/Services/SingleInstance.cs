/*
 * Makes a new start of CYBEVO replace any instance already running in the same Windows session.
 * TakeOver holds a session-local startup mutex while it signals a named manual-reset event, waits
 * for the other processes of the same name to exit, and kills those that do not. It then resets
 * the event and starts a background thread that waits on it, so the next start ends this one. If
 * an instance survives, the user sees an error message and this start exits with code 1.
 */
using System.Diagnostics;
using System.Threading;

namespace CYBEVO.Services;

/// <summary>A new start replaces the one already running in the same session.</summary>
public static class SingleInstance
{
    const string StartupMutexName = @"Local\CYBEVO.Startup";
    const string ShutdownEventName = @"Local\CYBEVO.Shutdown";

    /// <summary>How long the running instances have to close themselves</summary>
    static readonly TimeSpan GracefulWait = TimeSpan.FromSeconds(5);

    static Mutex? _startupMutex;
    static EventWaitHandle? _shutdownEvent;

    public static void TakeOver()
    {
        int? stuck = null;
        _startupMutex = new(false, StartupMutexName);
        try
        {
            try
            {
                // WaitOne(0) tries to take the mutex without waiting; the result of the 30 s wait
                // is not checked, so after a timeout the take-over goes on without owning the
                // mutex.
                if (!_startupMutex.WaitOne(0))
                {
                    StartupLog.Note("Another CYBEVO is starting at the same moment: waiting for it (up to 30 s)");
                    _startupMutex.WaitOne(TimeSpan.FromSeconds(30));
                }
            }
            catch (AbandonedMutexException) { } // it was left owned by an instance that crashed - the taking over still holds

            try { _shutdownEvent = new(false, EventResetMode.ManualReset, ShutdownEventName); }
            catch (Exception) { _shutdownEvent = null; } // no access to the signal: at least the new one runs

            var others = OtherInstances();
            if (others.Length > 0)
            {
                StartupLog.Note("Running instances: " + string.Join(", ", Array.ConvertAll(others, p => p.Id)) + (_shutdownEvent == null ? " (cannot ask them to close: no access to the signal)" : ""));
                // A manual-reset event stays signalled for every waiting instance until the Reset
                // below, so all of them see it, not just one.
                _shutdownEvent?.Set();

                // All instances share one GracefulWait to close; one still there then is ended.
                var deadline = DateTime.UtcNow + GracefulWait;
                foreach (var other in others)
                {
                    try
                    {
                        // This is the remaining share of the common deadline. For example, if the
                        // first instance took 4 s, the next gets about 1 s, and once the deadline
                        // has passed, each further instance is checked with a zero wait.
                        var wait = deadline - DateTime.UtcNow;
                        if (other.WaitForExit(wait > TimeSpan.Zero ? wait : TimeSpan.Zero))
                            StartupLog.Note($"Instance {other.Id} closed itself");
                        else
                        {
                            StartupLog.Note($"Instance {other.Id} did not close within {GracefulWait.TotalSeconds:0} s: ending it");
                            // Kill(true) ends the whole process tree; if that throws
                            // InvalidOperationException, Kill() ends the process alone.
                            try { other.Kill(true); } catch (InvalidOperationException) { other.Kill(); }
                            other.WaitForExit(TimeSpan.FromSeconds(5));
                        }
                    }
                    catch (Exception ex) { StartupLog.Note($"Ending instance {other.Id}: {ex.Message}"); }
                    finally
                    {
                        if (StillRunning(other))
                        {
                            stuck = other.Id;
                            StartupLog.Note($"Instance {other.Id} is still running and cannot be ended");
                        }
                        other.Dispose();
                    }
                }
            }

            // The event is cleared before this instance starts waiting on it; otherwise its own
            // watcher would see the signal it has just set and exit at once.
            _shutdownEvent?.Reset();
            if (_shutdownEvent != null)
            {
                var watcher = new Thread(WaitForNewerInstance) { IsBackground = true, Name = "CYBEVO single instance" };
                watcher.Start();
            }
        }
        finally
        {
            // ReleaseMutex throws ApplicationException when this thread does not own the mutex, as
            // after the 30 s timeout, and that exception is ignored.
            try { _startupMutex.ReleaseMutex(); } catch (ApplicationException) { }
        }

        if (stuck is int id)
        {
            var msg = Loc.Get("Startup_OldInstanceStuck");
            // When Loc.Get returns the key unchanged, the English text below is used instead.
            if (msg == "Startup_OldInstanceStuck")
                msg = "CYBEVO is already running (process {0}) and could not be closed.\n\nIf it was started as administrator, close it with \"Exit\" in its tray icon. Otherwise it hangs and Windows will not end it: restart the PC, then start CYBEVO again.";
            // 0x10 is the error-icon flag of a Windows message box.
            App.NativeMessageBox(IntPtr.Zero, string.Format(msg, id), "CYBEVO", 0x00000010);
            App.ExitNow($"instance {id} cannot be ended", 1);
        }
    }

    /// <summary>A new start signals the event: this instance then exits.</summary>
    static void WaitForNewerInstance()
    {
        _shutdownEvent!.WaitOne();
        App.ExitNow("a newer start took over", 0);
    }

    static bool StillRunning(Process p)
    {
        // WaitForExit can throw when the process can no longer be queried; the process then counts
        // as running only if its id still resolves to a process.
        try { return !p.WaitForExit(0); }
        catch (Exception) { try { using var check = Process.GetProcessById(p.Id); return true; } catch (ArgumentException) { return false; } }
    }

    static Process[] OtherInstances()
    {
        using var self = Process.GetCurrentProcess();
        var others = new List<Process>();
        foreach (var p in Process.GetProcessesByName(self.ProcessName))
        {
            // Only processes with the same name in the same session are kept, so other users'
            // instances are left alone; those not kept are disposed here, and TakeOver disposes
            // the kept ones.
            if (p.Id != self.Id && p.SessionId == self.SessionId)
                others.Add(p);
            else
                p.Dispose();
        }
        return others.ToArray();
    }
}

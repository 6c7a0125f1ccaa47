using CYBEVO.Cutom;
using CYBEVO.Global;
using CYBEVO.Views;
using System;

namespace CYBEVO.Services
{
    /// <summary>
    /// Alerts raised by action code, workflow scripting and plugins.
    /// Every alert appears as a toast above the tray; errors additionally land in the
    /// alert window when the user has switched error popups on in the settings.
    /// </summary>
    public static class UserAlerts
    {
        /// <summary>One shared AlertWindow (opened lazily, reset when closed; reopening creates it again).</summary>
        private static AlertWindow _window;

        /// <summary>
        /// Shows a toast above the tray (title + text, text cut to 200 characters).
        /// </summary>
        public static void Info ( string title, string message )
        {
            // Runs off the UI thread (actions, scaffold jint, harvest, menus) -
            // UI elements must be touched on the UI thread.
            App.MainDispatcher?.TryEnqueue( () =>
            {
                // A failed toast is only logged as a warning, so a tray problem never reaches the
                // code that raised the alert.
                try
                {
                    ( PubStrings.MainWindow as Main )?.Tray?.ShowNotification( title, message.Length > 200 ? message[ ..200 ] + "…" : message, H.NotifyIcon.Core.NotificationIcon.Info );
                }
                catch ( Exception ex )
                {
                    // Logger may be null early in startup, so a failure at that point is dropped
                    // without a log entry.
                    App.Logger?.Log( LogLevel.Warning, "Alerts", "Tray notification failed", ex.Message );
                }
            } );
        }

        /// <summary>
        /// Like <see cref="Info"/> but for errors: the red toast, and - when allowed in
        /// the settings - the alert window with the full message.
        /// </summary>
        public static void Error ( string title, string message )
        {
            // Dispatcher thread only (same rule as above).
            var d = App.MainDispatcher;
            // Without a dispatcher there is no UI thread to post to, so the alert, including its
            // toast, is dropped.
            if ( d == null )
            {
                return;
            }

            d.TryEnqueue( () =>
            {
                // The red toast is always shown; only the alert window is opted in.
                try
                {
                    ( PubStrings.MainWindow as Main )?.Tray?.ShowNotification( title, message.Length > 200 ? message[ ..200 ] + "…" : message, H.NotifyIcon.Core.NotificationIcon.Error );
                }
                catch ( Exception ex )
                {
                    App.Logger?.Log( LogLevel.Warning, "Alerts", "Tray notification failed", ex.Message );
                }

                // The setting is read each time the queued work runs, not when Error was called,
                // so a change takes effect for alerts already waiting.
                if ( !AppSettings.Current.ShowErrorPopup )
                {
                    return;
                }

                try
                {
                    if ( _window == null )
                    {
                        // The window is created on the first error and then reused, so later
                        // errors are added to the same open window.
                        _window = new AlertWindow();
                        // Clearing the field on Closed means the next error builds a new window
                        // rather than touching a closed one.
                        _window.Closed += ( _, _ ) => _window = null;
                    }

                    _window.Add( title, message );
                    // Activate brings an existing window to the front as well, so every error
                    // surfaces the window again.
                    _window.Activate();
                }
                catch ( Exception ex )
                {
                    App.Logger?.Log( LogLevel.Warning, "Alerts", "Alert window failed", ex.ToString() );
                }
            } );
        }
    }
}

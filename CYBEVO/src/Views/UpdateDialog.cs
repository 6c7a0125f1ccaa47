/*
 * Shows a dialog offering one update release and, when the user accepts, runs the install from
 * inside the dialog. The install button starts UpdateService.InstallAsync, and its progress
 * reports drive a progress bar and a status line. A single CancellationTokenSource is shared by
 * the button handler, the failure path and the Closing handler, so closing the dialog cancels a
 * running install. A failed or externally cancelled install returns the dialog to an idle state
 * where the same button retries.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;
using CYBEVO.Services;

namespace CYBEVO.Views {

    // Offers an available update: shows the new version and size and installs it with a live
    // download/apply progress display.
    internal static class UpdateDialog {

        /// <summary>
        /// Re-entry guard shared by every caller; it is reset in a finally, so a thrown
        /// ShowCoreAsync never leaves the dialog permanently blocked.
        /// </summary>
        private static bool _open;

        // Opens the dialog on the given XamlRoot. A second call while it is open is ignored.
        public static async Task ShowAsync(XamlRoot xamlRoot, UpdateService.Release release) {
            if (_open) return;
            _open = true;
            try { await ShowCoreAsync(xamlRoot, release); }
            finally { _open = false; }
        }

        private static async Task ShowCoreAsync(XamlRoot xamlRoot, UpdateService.Release release) {
            // Formatted once and reused both in the message body and in every Downloading status
            // line.
            string size = UpdateService.FormatSize(release.DownloadSize);

            // A non-null Patch selects the patch wording instead of the full-download wording;
            // both take current version, new version and size.
            var body = new TextBlock {
                Text = Loc.Format(release.Patch != null ? "Update_Dialog_MessagePatch"
                                                        : "Update_Dialog_MessageFull", UpdateService.CurrentVersion, release.Version, size),
                TextWrapping = TextWrapping.Wrap
            };

            var whatsNewLink = new HyperlinkButton {
                Content = Loc.Get("Update_Dialog_WhatsNew"),
                NavigateUri = new Uri("https://docs.example/changelog/"),
                Padding = new Thickness(0)
            };

            // Range 0–1 lets a report's Fraction be assigned directly as Value. The bar stays
            // collapsed until an install starts.
            var progressBar = new ProgressBar { Minimum = 0, Maximum = 1, Visibility = Visibility.Collapsed };
            var status = new TextBlock {
                TextWrapping = TextWrapping.Wrap,
                Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
                Visibility = Visibility.Collapsed
            };

            var panel = new StackPanel { Spacing = 12, MaxWidth = 460 };
            panel.Children.Add(body);
            panel.Children.Add(whatsNewLink);
            panel.Children.Add(progressBar);
            panel.Children.Add(status);

            var dialog = new ContentDialog {
                XamlRoot = xamlRoot,
                Title = Loc.Format("Update_Available_Title", release.Version),
                Content = panel,
                PrimaryButtonText = Loc.Get("Update_Dialog_Install"),
                CloseButtonText = Loc.Get("Update_Dialog_Later"),
                DefaultButton = ContentDialogButton.Primary
            };

            // Null means no install is running; non-null means one is in progress, which both
            // click handling and Closing rely on.
            CancellationTokenSource? cts = null;

            dialog.PrimaryButtonClick += async (_, args) => {
                // The button doubles as "Retry" once a download has failed.
                if (cts != null) { args.Cancel = true; return; }
                args.Cancel = true; // keep the dialog open for the whole download + apply
                cts = new CancellationTokenSource();
                dialog.IsPrimaryButtonEnabled = false;
                dialog.CloseButtonText = Loc.Get("Update_Dialog_Cancel");

                progressBar.Visibility = Visibility.Visible;
                progressBar.IsIndeterminate = false;
                progressBar.Value = 0;
                status.Visibility = Visibility.Visible;

                // Progress<T> captures the current synchronization context when constructed, so
                // these callbacks touch the controls on the UI thread.
                var progress = new Progress<UpdateService.Progress>(p => {
                    // Only the download reports real progress; the other stages show an
                    // indeterminate bar.
                    progressBar.IsIndeterminate = p.Stage != UpdateService.Stage.Downloading;
                    progressBar.Value = p.Fraction;
                    status.Text = p.Stage switch {
                        UpdateService.Stage.Downloading => Loc.Format("Update_Stage_Downloading", size, (int) (p.Fraction * 100)),
                        UpdateService.Stage.Patching => Loc.Get("Update_Stage_Patching"),
                        UpdateService.Stage.Verifying => Loc.Get("Update_Stage_Verifying"),
                        _ => Loc.Get("Update_Stage_Installing")
                    };
                });

                try {
                    App.Logger.Log(LogLevel.Edit, "Update", "Update started", $"{UpdateService.CurrentVersion} → {release.Version}, {size}");
                    await UpdateService.InstallAsync(release, progress, cts.Token);
                } catch (OperationCanceledException ex) {
                    // The token is only cancelled by the Closing handler. An
                    // OperationCanceledException without that request came from elsewhere and is
                    // treated as a failure that can be retried.
                    bool byUser = cts.IsCancellationRequested;
                    App.Logger.Log(LogLevel.Cancel, "Update", "Update cancelled", byUser ? "by the user" : ex.Message);
                    // The user dismissed the dialog already; don't reopen it on them.
                    if (byUser) return;
                    ShowRetry(ex.Message);
                } catch (Exception ex) {
                    App.Logger.Log(LogLevel.Error, "Update", "Update failed", ex.ToString());
                    ShowRetry(ex.Message);
                }

                // Disposes and clears the token source so the next click passes the null check and
                // starts a fresh install. It also restores the idle button texts and state.
                void ShowRetry(string reason) {
                    cts?.Dispose();
                    cts = null;
                    progressBar.Visibility = Visibility.Collapsed;
                    status.Text = Loc.Format("Update_Failed", reason);
                    dialog.PrimaryButtonText = Loc.Get("Update_Dialog_Retry");
                    dialog.IsPrimaryButtonEnabled = true;
                    dialog.CloseButtonText = Loc.Get("Update_Dialog_Later");
                }
            };

            // Backing out while a download is running simply cancels it.
            dialog.Closing += (_, __) => cts?.Cancel();

            // Display failures are logged as warnings instead of propagating to the caller of
            // ShowAsync.
            try { await dialog.ShowAsync(); }
            catch (Exception ex) { App.Logger.Log(LogLevel.Warning, "Update", "Update dialog not shown", ex.Message); }
        }
    }
}

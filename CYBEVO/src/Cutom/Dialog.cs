/*
 * Builds two kinds of feedback UI in code: D1 shows a modal ContentDialog, and T1 shows a
 * TeachingTip that closes itself after a delay. D1's dialog has an icon-and-message grid and, when
 * extra text is given, a collapsible section with a scroll area and a copy-to-clipboard button.
 * T1's tip has an icon, a title and a message, and its icon is animated in. Both helpers map a
 * LogLevel to a glyph and a color through switch expressions, and both attach their control to the
 * window given by a XamlRoot. Awaiting D1 waits until the dialog closes, while awaiting T1 waits
 * only for the display time.
 */
using System;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Windows.ApplicationModel.DataTransfer;
using Windows.UI;
using CYBEVO.Services;
using System.Threading.Tasks;
using Microsoft.UI.Xaml.Media.Animation;

namespace CYBEVO.Cutom
{
    /// <summary>
    /// Holds no state: both helpers are static and build a new control tree on every call.
    /// </summary>
    public class Dialog
    {
        /// <summary>
        /// Shows a `ContentDialog` with a log-level (severity) indication, message and optional expandable details.
        /// Provides default buttons and a clipboard copy action for the details text.
        /// </summary>
        public static async Task D1(XamlRoot root, LogLevel level, string title, string message, string? moreText = null, string? primaryButtonText = null, string? secondaryButtonText = null, string? closeButtonText = null)
        {

            // Any exception raised while building or showing the dialog is caught below and
            // logged, so it does not reach the caller of D1.
            try
            {
                // A null root is only logged here, and execution continues with that value.
                if (root == null)
                {
                    App.Logger.Log(LogLevel.Critical, nameof(Dialog), "Critical", "XamlRoot must be provided");
                }

                // Each level picks a glyph and a color as one tuple; any level not listed falls
                // back to the Warning pair.
                var (icon, color) = level switch
                {
                    LogLevel.Error => ("\uE783", Colors.Red),
                    LogLevel.Warning => ("\uE7BA", Colors.Goldenrod),      // Gold
                    LogLevel.Info => ("\uE946", Colors.DeepSkyBlue),       // Light Blue
                    LogLevel.Success => ("\uE8FB", Colors.SeaGreen),       // Green
                    LogLevel.Delete => ("\uE74D", Colors.OrangeRed),       // Orange/Redish
                    LogLevel.Edit => ("\uE70F", Colors.DarkOrange),          // Strong Orange
                    LogLevel.Add => ("\uE710", Colors.MediumSeaGreen),    // Lighter Green
                    LogLevel.Question => ("\uE897", Colors.MediumPurple),  // Purple
                    _ => ("\uE7BA", Colors.Goldenrod)                            // Default: same as warning
                };

                // The Auto column sizes itself to the icon, and the star column gives the message
                // the remaining width.
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }, // icon TEXTBLOCK + main message TEXTBLOCK
                        new RowDefinition { Height = GridLength.Auto }  // Details button
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto }, // Icon
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } // Message
                    },
                    Margin = new Thickness(0, 0, 0, 5)
                };


                // icon TEXTBLOCK
                var icontxt = new TextBlock
                {
                    Text = icon,
                    FontFamily = new FontFamily("Segoe MDL2 Assets"),
                    FontSize = 40,
                    VerticalAlignment = VerticalAlignment.Top,
                    Foreground = new SolidColorBrush(color),
                    Margin = new Thickness(0, 0, 12, 0)
                };
                // The icon goes in row 0, column 0, and its right margin of 12 separates it from
                // the message.
                Grid.SetRow(icontxt, 0);
                Grid.SetColumn(icontxt, 0);

                // main message TEXTBLOCK
                var messageText = new TextBlock
                {
                    Text = message,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextWrapping = TextWrapping.Wrap,
                    MaxWidth = 300 // Optional: prevent super-wide dialog
                };
                // Long messages wrap at MaxWidth 300, so they make the dialog taller rather than
                // wider.
                Grid.SetRow(messageText, 0);
                Grid.SetColumn(messageText, 1);

                grid.Children.Add(icontxt);         // Column 0
                grid.Children.Add(messageText);      // Column 1

                // Dialog content: message grid plus optional details
                var detailsPanel = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    Spacing = 5
                };
                // The outer vertical stack holds the icon/message grid first and, when details
                // exist, the expander after it, with 5 pixels of spacing.
                detailsPanel.Children.Add(grid);

                // Details are added only when moreText has visible characters; null, empty or
                // whitespace-only text leaves just the message grid.
                if (!string.IsNullOrWhiteSpace(moreText))
                {

                    // Button that copies the details text to the clipboard
                    var detailsBtn = new Button
                    {
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Padding = new Thickness(10, 4, 10, 4),
                        Margin = new Thickness(0, 10, 0, 0),
                        Content = new StackPanel
                        {
                            Orientation = Orientation.Horizontal,
                            Children =
                            {
                        new TextBlock
                        {
                            Text = "\uE8C8",
                            FontFamily = new FontFamily("Segoe MDL2 Assets"),
                            FontSize = 16,
                            Margin = new Thickness(0, 0, 6, 0)
                        },
                        new TextBlock { Text = "" }
                    }
                        }
                    };
                    // The handler captures moreText, so each click puts the same text that the
                    // details area shows onto the system clipboard.
                    detailsBtn.Click += (s, e) =>
                    {
                        var dataPackage = new DataPackage();
                        dataPackage.SetText(moreText);
                        Clipboard.SetContent(dataPackage);
                    };

                    // The details area is capped at 150 pixels high and scrolls beyond that, so
                    // long text does not stretch the dialog.
                    var detailScroll = new ScrollViewer
                    {
                        MaxHeight = 150,
                        Content = new TextBlock { Text = moreText, TextWrapping = TextWrapping.Wrap } // 🔹 Wrapped text
                    };

                    // The scrolling text is stacked above the copy button inside the expander.
                    var detailContentPanel = new StackPanel();
                    detailContentPanel.Children.Add(detailScroll);
                    detailContentPanel.Children.Add(detailsBtn);

                    // Expander starts collapsed, so the details show only when the user opens it;
                    // its header text comes from the localization lookup.
                    var detailsExpander = new Expander
                    {
                        Header = Services.Loc.Get("Common_More"),
                        Content = detailContentPanel,
                        HorizontalAlignment = HorizontalAlignment.Stretch
                    };

                    detailsPanel.Children.Add(detailsExpander);
                }


                // The primary button falls back to the localized OK text when no text is passed,
                // and it is the default button, so Enter activates it.
                var dlg = new ContentDialog
                {
                    Title = title,
                    PrimaryButtonText = primaryButtonText ?? Services.Loc.Get("Common_OK"),
                    DefaultButton = ContentDialogButton.Primary,
                    XamlRoot = root,
                    Content = detailsPanel, // <- this safely supports your icon + message + more ect
                };

                // The secondary and close buttons get text only when it is non-null; if they are
                // left unset, the dialog shows just the primary button.
                if (secondaryButtonText != null)
                {
                    dlg.SecondaryButtonText = secondaryButtonText;
                }

                if (closeButtonText != null)
                {
                    dlg.CloseButtonText = closeButtonText;
                }

                // The button result is not returned; awaiting D1 only waits until the dialog
                // closes.
                await dlg.ShowAsync();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, at Error level, with Dialog and D1 as the
                // source.
                App.Logger.Log(LogLevel.Error, nameof(Dialog), nameof(D1), $"Fehler beim Anzeigen des Dialogs: {ex.Message}");
            }
        }

        /// <summary>
        /// Displays an animated tooltip (TeachingTip) with an icon, title and message at a target element.
        /// The tip scales in, shows the message for a given time and then closes automatically.
        /// </summary>
        public static async Task T1(
            Services.LogLevel logLevel,
            string title,
            string message,
            XamlRoot xamlRoot,
            FrameworkElement? targetElement = null,
            int displayTime = 2000,
            TeachingTipPlacementMode placement = TeachingTipPlacementMode.Center)
        {
            // ✅ REQUIRE XamlRoot
            if (xamlRoot == null)
            {
                // A missing root throws here, before any control is built, because both the tip
                // and the root-element lookup below depend on it.
                throw new ArgumentNullException(nameof(xamlRoot), "XamlRoot muss angegeben werden.");
            }

            // Set icon and color based on the log level
            string icon = logLevel switch
            {
                Services.LogLevel.Error => "\uE783",
                Services.LogLevel.Warning => "\uE7BA",
                Services.LogLevel.Success => "\uE8FB",
                _ => "\uE946",
            };

            // Color comes from a second switch over the same levels, so both switches must list
            // the same cases; any level other than Error, Warning and Success gets the default
            // glyph and DodgerBlue.
            Color iconColor = logLevel switch
            {
                Services.LogLevel.Error => Microsoft.UI.Colors.Red,
                Services.LogLevel.Warning => Microsoft.UI.Colors.Orange,
                Services.LogLevel.Success => Color.FromArgb(255, 76, 175, 80),  // oder andere Grüntöne
                _ => Microsoft.UI.Colors.DodgerBlue,
            };
            // Icon-Element erstellen
            var iconElement = new TextBlock
            {
                Text = icon,
                FontFamily = new Microsoft.UI.Xaml.Media.FontFamily("Segoe MDL2 Assets"),
                FontSize = 20,
                Foreground = new SolidColorBrush(iconColor),
                Opacity = 0,
                RenderTransform = new ScaleTransform { ScaleX = 0.5, ScaleY = 0.5 }
            };

            // Content erstellen (Icon + Message horizontal)
            var content = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 12,
                Children =
        {
            iconElement,
            new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Children =
                {
                    new TextBlock
                    {
                        // Title and message are stacked vertically beside the icon, and only the
                        // message wraps.
                        Text = title,
                        FontWeight = Microsoft.UI.Text.FontWeights.SemiBold
                    },
                    new TextBlock
                    {
                        Text = message,
                        TextWrapping = TextWrapping.Wrap
                    }
                }
            }
        }
            };

            // Create the TeachingTip
            var tip = new TeachingTip
            {
                Content = content,
                IsLightDismissEnabled = true,
                PreferredPlacement = placement,
                Target = targetElement,
                XamlRoot = xamlRoot
            };

            // ✅ Register TeachingTip in the root element's resources
            if (xamlRoot.Content is FrameworkElement rootElement)
            {
                // Each call stores its tip under a new GUID key, so keys from repeated calls do
                // not clash; this happens only when the root content is a FrameworkElement.
                rootElement.Resources.Add($"TeachingTip_{Guid.NewGuid()}", tip);
            }

            // Storyboard für Icon-Animation
            var storyboard = new Storyboard();

            // Opacity Animation
            var opacityAnim = new DoubleAnimation
            {
                To = 1,
                Duration = TimeSpan.FromMilliseconds(300)
            };
            // The icon starts at opacity 0 and half scale, and this animation fades it in to fully
            // visible over 300 ms.
            Storyboard.SetTarget(opacityAnim, iconElement);
            Storyboard.SetTargetProperty(opacityAnim, "Opacity");

            // Scale Animation (mit Elastic Ease für Bounce)
            var scaleXAnim = new DoubleAnimation
            {
                To = 1,
                Duration = TimeSpan.FromMilliseconds(400),
                EasingFunction = new ElasticEase { EasingMode = EasingMode.EaseOut }
            };
            // This animation works only because the icon's RenderTransform was created as a
            // ScaleTransform. ScaleX grows from 0.5 to 1 over 400 ms with an elastic ease-out that
            // overshoots before it settles.
            Storyboard.SetTarget(scaleXAnim, iconElement.RenderTransform);
            Storyboard.SetTargetProperty(scaleXAnim, "ScaleX");

            var scaleYAnim = new DoubleAnimation
            {
                To = 1,
                Duration = TimeSpan.FromMilliseconds(400),
                EasingFunction = new ElasticEase { EasingMode = EasingMode.EaseOut }
            };
            // ScaleY uses the same settings, so the icon grows evenly in both directions.
            Storyboard.SetTarget(scaleYAnim, iconElement.RenderTransform);
            Storyboard.SetTargetProperty(scaleYAnim, "ScaleY");

            // All three animations run in parallel from one Begin call, and the fade ends 100 ms
            // before the scaling.
            storyboard.Children.Add(opacityAnim);
            storyboard.Children.Add(scaleXAnim);
            storyboard.Children.Add(scaleYAnim);

            // Show and start the animation
            tip.IsOpen = true;
            // The storyboard is started but not awaited, so the delay below runs while the
            // animation plays.
            storyboard.Begin();

            // The display time counts from opening and includes the animation. With the default
            // 2000 ms, the icon settles after 400 ms and stays for 1600 ms more. Light dismiss can
            // close the tip earlier.
            await Task.Delay(displayTime);

            tip.IsOpen = false;
        }

    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using CYBEVO.Services;
using CYBEVO.Services.Assistant;

namespace CYBEVO.Views {
    /// <summary>
    /// The Chats page in the places list: a session panel on the left - search, chats grouped
    /// into today, the last seven days and older - and the conversation on the right.
    /// The chat UX itself lives in AssistantChatView; this page shows the same AssistantPanel that
    /// the floating window shows while detached.
    /// </summary>
    public sealed partial class AssistantPage : UserControl {
        AssistantPanel? _panel;
        bool _showArchived;

        /// <summary>The conversation shown by the shared panel - null while it's detached.</summary>
        AssistantChatView? Chat => _panel?.Chat;

        public AssistantPage() {
            InitializeComponent();
            ArchivedText.Text = Loc.Get("Assistant_Archived");
            // Both handlers stay subscribed for the page's lifetime but do nothing while detached,
            // since the header and list then describe no panel.
            AssistantSessions.Changed += () => {
                if (_panel != null) ShowList();
            };
            AssistantConfig.Changed += () => {
                if (_panel != null) ShowHeader();
            };
        }

        /// <summary>Docks the shared panel into this page (called by Main).</summary>
        public void Attach(AssistantPanel panel) {
            // A second Attach while docked is ignored, so handlers are never subscribed twice and
            // the panel is never docked twice.
            if (_panel != null) return;      // already attached by the other owner
            _panel = panel;
            panel.Dock(ChatHost);
            panel.Chat.SessionChanged += Chat_SessionChanged;
            panel.Chat.BusyChanged += ShowBusy;
            ShowList();
            ShowHeader();
            ShowBusy();
            panel.Chat.FocusInput();
        }

        /// <summary>Takes the shared panel back out - the conversation survives (Main puts it in the floating window).</summary>
        public void Detach() {
            if (_panel == null) return;
            // Unsubscribing before undocking keeps a floating conversation from updating this
            // page's header and list.
            _panel.Chat.SessionChanged -= Chat_SessionChanged;
            _panel.Chat.BusyChanged -= ShowBusy;
            _panel.Undock(ChatHost);
            _panel = null;
        }

        /// <summary>The open session changed (another surface opened one, or the panel had nothing open): follow it.</summary>
        void Chat_SessionChanged() {
            ShowList();
            ShowHeader();
        }

        void ShowHeader() {
            var config = AssistantConfig.Current;
            // An empty or missing title, including while detached, falls back to the new-chat
            // label.
            ChatTitle.Text = Chat?.Session is { Title: { Length: > 0 } title } ? title : Loc.Get("Assistant_NewChatTitle");
            ChatSubtitle.Text = string.IsNullOrEmpty(config.Model) ? config.Provider.Name : config.Provider.Name + " · " + config.Model;
        }

        void ShowBusy() {
            // Reads as idle whenever no panel is attached.
            bool busy = Chat?.IsBusy == true;
            BusyRing.IsActive = busy;
            BusyRing.Visibility = busy ? Visibility.Visible : Visibility.Collapsed;
            HeaderIcon.Visibility = busy ? Visibility.Collapsed : Visibility.Visible;     // status rides the ring instead of the icon while chatting / refreshing
        }

        /// <summary>Undocks the panel into its floating window (this page is switched away, so the conversation carries over).</summary>
        void PopOut_Click(object? sender, RoutedEventArgs e) {
            (Global.PubStrings.MainWindow as Main)?.ShowAssistantFloating();
        }

        void NewChat_Click(object? sender, RoutedEventArgs e) {
            // A new chat is never archived, so the active view is restored to keep the new chat
            // visible in the list.
            if (_showArchived) SetArchivedView(false);
            Chat?.NewChat();
        }

        void Search_TextChanged(object? sender, TextChangedEventArgs e) {
            ShowList();
        }

        void Archived_Click(object? sender, RoutedEventArgs e) {
            SetArchivedView(ArchivedToggle.IsChecked == true);
        }

        void SetArchivedView(bool archived) {
            _showArchived = archived;
            ArchivedToggle.IsChecked = archived;
            ShowList();
        }

        /// <summary>(Re)builds the session list - grouped into today, the last seven days and older, filtered by the search box and the archived/active view.</summary>
        void ShowList() {
            string query = SearchBox.Text.Trim();
            List<AssistantSession> chats = AssistantSessions.All
                .Where(c => c.Archived == _showArchived)
                .Where(c => query.Length == 0 || c.Title.Contains(query, StringComparison.CurrentCultureIgnoreCase) ||
                    c.Entries.Any(x => x.Text.Contains(query, StringComparison.CurrentCultureIgnoreCase)))
                .ToList();
            ChatList.Items.Clear();
            string? lastHeader = null;
            foreach (var chat in chats) {
                // Age is counted in whole calendar days: a chat updated at 23:59 yesterday has age
                // 1 and lands under Last 7 days, not Today.
                var age = DateTime.Today - chat.Updated.Date;
                // Ages 1 to 7 days group under Last 7 days; 8 or more go to Older. A future
                // Updated date gives a negative age and counts as Today.
                string header = Loc.Get(age.TotalDays < 1 ? "Assistant_Today" : age.TotalDays < 8 ? "Assistant_Last7Days" : "Assistant_Older");
                // Headers are emitted only when the group changes, which assumes
                // AssistantSessions.All is already ordered newest first; the archived view shows a
                // flat list with no headers.
                if (header != lastHeader && !_showArchived) {
                    lastHeader = header;
                    ChatList.Items.Add(new ListViewHeaderItem {
                        Content = new TextBlock { Text = header, Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"], Foreground = (Microsoft.UI.Xaml.Media.Brush)Application.Current.Resources["TextFillColorSecondaryBrush"] },
                        Padding = new Thickness(16, 8, 12, 2),
                        MinHeight = 0,
                    });
                }
                var item = new ListViewItem { Content = Row(chat), Tag = chat, Padding = new Thickness(12, 0, 4, 0) };
                // Each row builds two separate flyouts, one for the context menu and one for the
                // "..." button; both act on the same session.
                item.ContextFlyout = Menu(chat);     // right-clicking a chat gets the same archive / delete menu
                ChatList.Items.Add(item);
                // Selection is set only when the open chat passes the current filter, so searching
                // it away clears the highlight.
                if (ReferenceEquals(chat, Chat?.Session)) ChatList.SelectedItem = item;    // highlights the open chat when it's in view
            }
            // A non-empty search takes precedence, so an archived view with a query reports no
            // matches rather than no archived chats.
            NoChatsText.Text = Loc.Get(query.Length > 0 ? "Assistant_NoMatches" : _showArchived ? "Assistant_NoArchived" : "Assistant_NoChatsYet");
            NoChatsText.Visibility = chats.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>A session row: the title over a muted timestamp, with a "..." button that opens the chat's menu - much more discoverable than right-click alone.</summary>
        UIElement Row(AssistantSession chat) {
            var grid = new Grid { ColumnSpacing = 4, Padding = new Thickness(0, 6, 0, 6) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var text = new StackPanel();
            text.Children.Add(new TextBlock { Text = chat.Title.Length > 0 ? chat.Title : Loc.Get("Assistant_Untitled"), TextTrimming = TextTrimming.CharacterEllipsis, MaxLines = 1 });
            text.Children.Add(new TextBlock {
                Text = chat.Updated.Date == DateTime.Today ? chat.Updated.ToString("t") : chat.Updated.ToString("g"),
                Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
                Foreground = (Microsoft.UI.Xaml.Media.Brush)Application.Current.Resources["TextFillColorTertiaryBrush"],
            });
            grid.Children.Add(text);
            // IconButtonStyle is looked up in this control's own Resources, where it is declared,
            // not in Application resources.
            var more = new Button { Content = new FontIcon { Glyph = "\uE712", FontSize = 14 }, Style = (Style)Resources["IconButtonStyle"], Width = 28, Height = 28, Flyout = Menu(chat) };
            ToolTipService.SetToolTip(more, Loc.Get("Assistant_More"));
            Grid.SetColumn(more, 1);
            grid.Children.Add(more);
            return grid;
        }

        MenuFlyout Menu(AssistantSession chat) {
            var menu = new MenuFlyout();
            var archive = new MenuFlyoutItem { Text = Loc.Get(chat.Archived ? "Assistant_Unarchive" : "Assistant_Archive"), Icon = new FontIcon { Glyph = chat.Archived ? "\uE7A7" : "\uE7B8" } };
            archive.Click += (_, __) => {
                // Archiving the open chat first detaches it from the panel; unarchiving leaves the
                // panel alone because an archived chat is never the open one.
                if (!chat.Archived) Chat?.Forget(chat);     // archived chats stay restorable but aren't "open" anywhere
                AssistantSessions.SetArchived(chat, !chat.Archived);
            };
            var delete = new MenuFlyoutItem { Text = Loc.Get("Assistant_Delete"), Icon = new FontIcon { Glyph = "\uE74D" } };
            delete.Click += async (_, __) => {
                var confirm = new ContentDialog {
                    XamlRoot = XamlRoot,
                    Title = Loc.Get("Assistant_DeleteTitle"),
                    Content = Loc.Format("Assistant_DeleteText", chat.Title),
                    PrimaryButtonText = Loc.Get("Assistant_Delete"),
                    CloseButtonText = Loc.Get("Assistant_Cancel"),
                    DefaultButton = ContentDialogButton.Close,
                };
                // Any result other than the primary button, including Escape or the default Close
                // button, leaves the chat untouched.
                if (await confirm.ShowAsync() != ContentDialogResult.Primary) return;
                // The panel drops the chat before the store deletes it, so the conversation never
                // keeps showing a session that no longer exists.
                Chat?.Forget(chat);
                AssistantSessions.Delete(chat);
            };
            menu.Items.Add(archive);
            menu.Items.Add(delete);
            return menu;
        }

        /// <summary>Opens the clicked chat in the panel and pops in typing cursor.</summary>
        void ChatList_ItemClick(object sender, ItemClickEventArgs e) {
            // A clicked header or row can arrive as the ListViewItem itself or as its Content, so
            // the Tag is looked up either way; header items carry no session Tag and resolve to
            // null.
            var chat = (e.ClickedItem as ListViewItem)?.Tag as AssistantSession
                ?? ChatList.Items.OfType<ListViewItem>().FirstOrDefault(i => ReferenceEquals(i.Content, e.ClickedItem))?.Tag as AssistantSession;
            if (chat == null || Chat == null) return;
            Chat.Open(chat);
            Chat.FocusInput();
        }
    }
}

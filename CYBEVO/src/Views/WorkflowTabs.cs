using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;

namespace CYBEVO.Views;

    /// <summary>
    /// Wires a TabView of workflow editors (WorkflowTemplate): opening, switching,
    /// per-tab closing (shuts down that editor and removes its tab), and drag between tabs and
    /// out into separate windows. The same helper drives both the main window's strip
    /// and the strip of every separate window, so a dragged tab keeps all of its
    /// behaviour wherever it lands.
    /// </summary>
    public static class WorkflowTabs
    {
        const string DragDataKey = "CYBEVO.WorkflowTab";

        private sealed record Host(TabView TabView, Panel Content, Window Window);

        static readonly List<Host> _hosts = new();

        /// <summary>
        /// Connects a TabView to its content panel. Called once per window.
        /// </summary>
        public static void Attach(TabView tabView, Panel content, Window window)
        {
            var host = new Host(tabView, content, window);
            _hosts.Add(host);

            tabView.SelectionChanged += (_, _) => ShowSelected(host);
            tabView.TabCloseRequested += OnTabCloseRequested;

            // Tab dragging is only enabled when the app is not running elevated.
            var draggable = !Main.IsElevated();
            tabView.CanDragTabs = draggable;
            tabView.CanReorderTabs = draggable;
            tabView.AllowDrop = draggable;

            tabView.TabDragStarting += OnTabDragStarting;
            tabView.TabDroppedOutside += OnTabDroppedOutside;
            tabView.TabStripDragOver += OnTabStripDragOver;
            tabView.TabStripDrop += OnTabStripDrop;

            // Dropping the host on close keeps Open, IsOpen, FindHost and drops from finding a
            // TabView whose window is gone.
            window.Closed += (_, _) => _hosts.Remove(host);

            // Keep keyboard focus off workflows that are not the visible tab.
            content.GettingFocus += (_, e) => OnContentGettingFocus(host, e);

            ShowSelected(host);
        }

        /// <summary>
        /// Opens the workflow in the window that owns the TabView, focusing an existing
        /// tab for it anywhere in the app instead of opening a duplicate editor.
        /// </summary>
        public static void Open(WorkflowItemViewModel workflow, TabView tabView)
        {
            var id = workflow.Profile.ID;

            foreach (var host in _hosts)
            {
                var tab = host.TabView.TabItems.OfType<TabViewItem>()
                    .FirstOrDefault(t => EditorOf(t)?.Workflow.Profile.ID == id);
                if (tab != null)
                {
                    host.TabView.SelectedItem = tab;
                    // A minimised window is restored first, since activating it alone would leave
                    // the focused tab hidden.
                    if (host.Window.AppWindow.Presenter is OverlappedPresenter presenter &&
                        presenter.State == OverlappedPresenterState.Minimized)
                    {
                        presenter.Restore();
                    }
                    host.Window.Activate();
                    return;
                }
            }

            // If the TabView was never attached, nothing opens.
            var target = _hosts.FirstOrDefault(h => h.TabView == tabView);
            if (target != null)
            {
                var tab = CreateTab(workflow);
                AddTab(target, tab);
                tabView.SelectedItem = tab;
            }
        }

        /// <summary>
        /// Indicates whether a workflow has a tab open in ANY window.
        /// </summary>
        public static bool IsOpen(int workflowId) =>
            _hosts.Any(h => h.TabView.TabItems.OfType<TabViewItem>()
                .Any(t => EditorOf(t)?.Workflow.Profile.ID == workflowId));

        /// <summary>
        /// Returns the open editor for a workflow, whichever window hosts it.
        /// </summary>
        public static WorkflowEditor? EditorFor(int workflowId) =>
            _hosts.SelectMany(h => h.TabView.TabItems.OfType<TabViewItem>())
                .Select(EditorOf)
                .FirstOrDefault(e => e?.Workflow.Profile.ID == workflowId);

        /// <summary>
        /// Returns the editor of the selected tab in the given window.
        /// </summary>
        public static WorkflowEditor? SelectedEditor(Window window)
        {
            var host = _hosts.FirstOrDefault(h => h.Window == window);
            return host?.TabView.SelectedItem is TabViewItem tab
                ? EditorOf(tab)
                : null;
        }

        /// <summary>
        /// Closes the tab of a workflow, if one is open.
        /// </summary>
        public static async Task CloseAsync(int workflowId)
        {
            // ToList takes a snapshot, because CloseTabAsync can close an emptied window and its
            // Closed handler removes that host from _hosts while this loop is still running.
            foreach (var host in _hosts.ToList())
            {
                var tab = host.TabView.TabItems.OfType<TabViewItem>()
                    .FirstOrDefault(t => EditorOf(t)?.Workflow.Profile.ID == workflowId);
                if (tab != null)
                {
                    await CloseTabAsync(host, tab);
                }
            }
        }

        /// <summary>
        /// Stops everything every editor in this window holds.
        /// </summary>
        public static async Task ShutdownAllAsync(TabView tabView)
        {
            foreach (var editor in tabView.TabItems.OfType<TabViewItem>()
                .Select(EditorOf).OfType<WorkflowEditor>())
            {
                // Editors shut down one after another, each finishing before the next starts.
                await editor.ShutdownAsync();
            }
        }

        #region Tabs

        static WorkflowEditor? EditorOf(TabViewItem tab) => tab.Tag as WorkflowEditor;

        static TabViewItem CreateTab(WorkflowItemViewModel workflow)
        {
            var editor = new WorkflowEditor(workflow);
            var tab = new TabViewItem
            {
                Header = workflow.Profile.Name,
                IconSource = new FontIconSource { Glyph = workflow.TriggerGlyph },
                Tag = editor
            };
            // The header follows renames made in the editor.
            editor.NameChanged += (_, name) => tab.Header = name;
            editor.CloseRequested += async (_, _) =>
            {
                // The host is looked up when the close happens, not captured here, since the tab
                // may have been dragged to another window since it was created.
                var host = FindHost(tab);
                if (host != null) await CloseTabAsync(host, tab);
            };
            return tab;
        }

        static Host? FindHost(TabViewItem tab) =>
            _hosts.FirstOrDefault(h => h.TabView.TabItems.Contains(tab));

        static void AddTab(Host host, TabViewItem tab, int index = -1)
        {
            // Its editor is hosted in the target window so its panels opened there
            // are owned by that window as they are created.
            if (tab.Tag is UIElement content)
            {
                // The editor is added hidden and becomes visible only once its tab is selected and
                // ShowSelected runs.
                Show(content, false);
                host.Content.Children.Add(content);
            }
            if (EditorOf(tab) is { } editor)
            {
                // Owner is reassigned on every move, so it always names the window currently
                // holding the tab.
                editor.Owner = host.Window;
            }
            // A negative or past-the-end index appends; for example, index 5 with 3 tabs adds the
            // tab at the end.
            if (index < 0 || index >= host.TabView.TabItems.Count)
                host.TabView.TabItems.Add(tab);
            else
                host.TabView.TabItems.Insert(index, tab);
        }

        static void RemoveTab(Host host, TabViewItem tab)
        {
            host.TabView.TabItems.Remove(tab);
            if (tab.Tag is UIElement content)
            {
                host.Content.Children.Remove(content);
            }
            ShowSelected(host);
        }

        /// <summary>
        /// Shows only the selected tab's editor; the others stay in the tree but are hidden.
        /// If keyboard focus is left in a hidden editor, it moves to the visible one.
        /// </summary>
        static void ShowSelected(Host host)
        {
            // Only the first tab is auto-selected, and returning here avoids a second pass,
            // because the SelectionChanged it raises calls this method again.
            if (host.TabView.SelectedItem is null && host.TabView.TabItems.Count > 0)
            {
                // Selecting raises SelectionChanged, which shows the tab.
                host.TabView.SelectedItem = host.TabView.TabItems[0];
                return;
            }

            var content = (host.TabView.SelectedItem as TabViewItem)?.Tag as UIElement;
            foreach (UIElement child in host.Content.Children)
            {
                Show(child, child == content);
            }

            // Hiding a content panel leaves keyboard focus on its now-invisible toolbar,
            // so the shortcuts would still act on the workflow just switched away from.
            if (content is not null &&
                FocusManager.GetFocusedElement(host.Content.XamlRoot) is DependencyObject focused &&
                ContentOwning(host, focused) is { } owner && owner != content &&
                FocusManager.FindFirstFocusableElement(content) is DependencyObject target)
            {
                // The focus move is started without awaiting, so ShowSelected stays synchronous
                // for its event callers.
                FocusManager.TryFocusAsync(target, FocusState.Programmatic);
            }
        }

        /// <summary>
        /// Hidden editors stay in the tree, not collapsed, so a focus move into one must be refused.
        /// </summary>
        static void OnContentGettingFocus(Host host, GettingFocusEventArgs e)
        {
            var candidate = e.NewFocusedElement as DependencyObject;
            // Opacity 0 is the mark Show leaves on hidden editors, so it identifies a focus move
            // into a tab that is not selected.
            if (candidate is not null && ContentOwning(host, candidate) is { Opacity: 0 })
            {
                // Redirect to the visible editor, or refuse the move if that is not possible.
                var content = (host.TabView.SelectedItem as TabViewItem)?.Tag as UIElement;
                if (content is null ||
                    FocusManager.FindFirstFocusableElement(content) is not DependencyObject target ||
                    !e.TrySetNewFocusedElement(target))
                {
                    e.Cancel = true;
                }
            }
        }

        static void Show(UIElement content, bool visible)
        {
            // Opacity and hit testing are switched instead of Visibility, so hidden editors keep
            // their layout, yet clicks pass through them.
            content.Opacity = visible ? 1 : 0;
            content.IsHitTestVisible = visible;
        }

        static UIElement? ContentOwning(Host host, DependencyObject element)
        {
            for (var current = element; current is not null; current = VisualTreeHelper.GetParent(current))
            {
                // The test looks one level up, so the element returned is the direct child of
                // Content, which is one editor's root and not an inner element.
                if (VisualTreeHelper.GetParent(current) == host.Content)
                {
                    return current as UIElement;
                }
            }
            return null;
        }

        static async Task CloseTabAsync(Host host, TabViewItem tab)
        {
            if (EditorOf(tab) is { } editor)
            {
                // The editor shuts down before its tab and content leave the tree.
                await editor.ShutdownAsync();
            }
            RemoveTab(host, tab);
            // Closing only happens after removal, since the check depends on the tab count
            // reaching zero.
            CloseIfEmpty(host);
        }

        #endregion

        #region Drag and drop between tabs and windows

        /// <summary>
        /// Closes the tab whose close button was clicked, resolving it from the event arg.
        /// </summary>
        static async void OnTabCloseRequested(TabView sender, TabViewTabCloseRequestedEventArgs args)
        {
            // The host is resolved from the tab rather than the sender so the close uses the host
            // that holds the tab now.
            var host = FindHost(args.Tab);
            if (host != null) await CloseTabAsync(host, args.Tab);
        }

        static void OnTabDragStarting(TabView sender, TabViewTabDragStartingEventArgs args)
        {
            // The welcome tab is not a workflow; it stays where it is first.
            if (EditorOf(args.Tab) == null)
            {
                args.Cancel = true;
                return;
            }
            // The tab object itself travels, so it keeps all event handlers it was wired up with.
            args.Data.Properties.Add(DragDataKey, args.Tab);
            args.Data.RequestedOperation = DataPackageOperation.Move;
        }

        static void OnTabDroppedOutside(TabView sender, TabViewTabDroppedOutsideEventArgs args)
        {
            // Welcome tabs and strips that were never attached cannot be dropped out into a new
            // window.
            if (!_hosts.Any(h => h.TabView == sender) || EditorOf(args.Tab) == null)
            {
                return;
            }
            var window = new WorkflowTabsWindow();
            // First throws unless building a WorkflowTabsWindow has already registered a host for
            // it through Attach, so the new window must attach its TabView while it is being
            // constructed.
            var target = _hosts.First(h => h.Window == window);
            // The tab must leave the source before AddTab runs, because its editor content can
            // have only one parent panel and Children.Add in the target would fail while the old
            // panel still holds it.
            RemoveTab(_hosts.First(h => h.TabView == sender), args.Tab);
            AddTab(target, args.Tab);
            target.TabView.SelectedItem = args.Tab;
            window.Activate();
            // The source window closes only after the tab has reached the new window.
            CloseIfEmpty(_hosts.First(h => h.TabView == sender));
        }

        static void OnTabStripDragOver(object sender, DragEventArgs e)
        {
            // Only tabs carrying this key are accepted; other drags keep the default operation and
            // cannot drop.
            if (e.DataView.Properties.ContainsKey(DragDataKey))
            {
                e.AcceptedOperation = DataPackageOperation.Move;
            }
        }

        static void OnTabStripDrop(object sender, DragEventArgs e)
        {
            if (sender is not TabView tabView ||
                !e.DataView.Properties.TryGetValue(DragDataKey, out var data) ||
                data is not TabViewItem tab)
            {
                return;
            }
            var target = _hosts.FirstOrDefault(h => h.TabView == tabView);
            var source = FindHost(tab);
            // Drops within the same strip are left to the TabView's own reordering, and foreign or
            // stale data is ignored.
            if (target == null || source == null || source == target)
            {
                return;
            }

            // Drop before the tab whose left half the pointer is over.
            var index = tabView.TabItems.Count;
            for (var i = 0; i < tabView.TabItems.Count; i++)
            {
                if (tabView.ContainerFromIndex(i) is TabViewItem current &&
                    e.GetPosition(current).X < current.ActualWidth / 2)
                {
                    index = i;
                    break;
                }
            }
            // The welcome tab always stays first.
            if (tabView.TabItems.FirstOrDefault() is TabViewItem first &&
                EditorOf(first) == null)
            {
                // With the welcome tab first, an index of 0 becomes 1, so a dropped tab never goes
                // in front of it.
                index = Math.Max(index, 1);
            }

            // Removal comes before insertion for the same reason: the editor element can sit in
            // only one Content panel at a time.
            RemoveTab(source, tab);
            AddTab(target, tab, index);
            tabView.SelectedItem = tab;
            e.Handled = true;
            CloseIfEmpty(source);
        }

        /// <summary>
        /// Closes a separate window whose last tab moved away; the main window is never closed.
        /// </summary>
        static void CloseIfEmpty(Host host)
        {
            // Only separate windows close when empty; the main window stays open with no tabs.
            if (host.Window is WorkflowTabsWindow && host.TabView.TabItems.Count == 0)
            {
                host.Window.Close();
            }
        }

        #endregion
    }

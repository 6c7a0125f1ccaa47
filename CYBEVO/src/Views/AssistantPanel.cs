using System;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using CYBEVO.Services;
using CYBEVO.Services.Assistant;
using WinRT;
using Windows.Foundation;

namespace CYBEVO.Views;

/// <summary>
/// The assistant as a floating window — the chat view embedded in a small
/// sheet that can be dragged around (by the header) and resized (by its
/// corner grip), living next to a chat-bubble button. State stays live while
/// the panel is collapsed. Both widgets are placed on a canvas and kept
/// inside the window, below the title bar.
/// </summary>
public sealed partial class AssistantPanel : UserControl
{
    public AssistantChatView Chat { get; } = new();

    const double Gap = 16, TitleBarHeight = 48;
    const double PanelMinWidth = 320, PanelMinHeight = 360;
    bool _docked;
    Drag _drag = Drag.None;
    Point _dragStart;
    double _startLeft, _startTop, _startWidth, _startHeight;

    /// Pixels the pointer has to travel before a press on the bubble counts
    /// as a drag instead of a click.
    const double DragThreshold = 4;

    /// Where the bubble sits once the user has moved it; null keeps the
    /// default bottom-right corner. Kept across collapses as a plain position.
    double? _bubbleLeft, _bubbleTop;
    bool _bubbleDragged;

    enum Drag { None, Move, Resize, Bubble }

    public AssistantPanel()
    {
        InitializeComponent();
        ChatHost.Child = Chat;
        Chat.SessionChanged += ShowSession;
        Chat.BusyChanged += ShowBusy;
        // A docked chat already shows in the full page, so the floating panel stays put.
        Chat.AttentionNeeded += () => { if (!_docked) ShowPanel(true); };
        AssistantConfig.Changed += Apply;
        Loaded += (_, _) => Apply();
        Layer.SizeChanged += (_, _) => Place();
        AppScreenshot.HideWhileCapturing = this;
        // The bubble is a Button, which marks pointer presses handled itself; registering with
        // handledEventsToo=true is what lets these drag handlers still run.
        Bubble.AddHandler(PointerPressedEvent, new PointerEventHandler(Bubble_PointerPressed), true);
        Bubble.AddHandler(PointerMovedEvent, new PointerEventHandler(Bubble_PointerMoved), true);
        Bubble.AddHandler(PointerReleasedEvent, new PointerEventHandler(Pointer_Released), true);
        Bubble.AddHandler(PointerCaptureLostEvent, new PointerEventHandler(Pointer_CaptureLost), true);
    }

    void Apply()
    {
        var on = AppSettings.Current.AssistantEnabled;
        // While docked the whole control is hidden, so neither bubble nor panel shows.
        Visibility = on && !_docked ? Visibility.Visible : Visibility.Collapsed;
        if (!on)
        {
            Chat.Stop();
            ShowPanel(false);
        }
        Chat.ApplyConfig();
        ShowSession();
    }

    void Bubble_Click(object sender, RoutedEventArgs e)
    {
        if (_bubbleDragged)
        {
            // Reset so the next plain press on the bubble opens the panel again.
            _bubbleDragged = false; // the press that just ended was a drag
            return;
        }
        ShowPanel(true);
    }

    void Minimize_Click(object sender, RoutedEventArgs e) => ShowPanel(false);

    /// Expand programmatically.
    public void Open() => ShowPanel(true);

    /// Swap between the bubble and the panel. The one that appears is anchored
    /// to the corner of the other that lies nearest the window's edges
    /// (clamped to the window) so the two stay roughly where the user left them.
    void ShowPanel(bool open)
    {
        // Already in the requested state; swapping again would re-anchor from the hidden widget's
        // stale position.
        if (open == (PanelBox.Visibility == Visibility.Visible)) return;
        var w = Layer.ActualWidth;
        var h = Layer.ActualHeight;
        if (open)
        {
            var left = Canvas.GetLeft(Bubble);
            var top = Canvas.GetTop(Bubble);
            // Decided by which half of the window the bubble's centre is in, e.g. a 56px bubble at
            // left 900 in a 1000px window has its centre at 928, past 500, so the panel's right
            // edge lines up with the bubble's.
            var right = left + Bubble.Width / 2 > w / 2;
            var bottom = top + Bubble.Height / 2 > h / 2;
            PanelBox.Visibility = Visibility.Visible;
            Bubble.Visibility = Visibility.Collapsed;
            // Place runs before Move so the panel's size is already clamped to the window when its
            // anchored position is computed.
            Place();
            Move(right ? left + Bubble.Width - PanelBox.Width : left,
                 bottom ? top + Bubble.Height - PanelBox.Height : top);
            Chat.FocusInput();
        }
        else
        {
            var left = Canvas.GetLeft(PanelBox);
            var top = Canvas.GetTop(PanelBox);
            var right = left + PanelBox.Width / 2 > w / 2;
            var bottom = top + PanelBox.Height / 2 > h / 2;
            PanelBox.Visibility = Visibility.Collapsed;
            Bubble.Visibility = Visibility.Visible;
            // Before the first layout the window size is zero, and the clamping would pin the
            // bubble to the top-left and remember that spot.
            if (w > 0 && h > 0)
                MoveBubble(right ? left + PanelBox.Width - Bubble.Width : left,
                           bottom ? top + PanelBox.Height - Bubble.Height : top, remember: true);
        }
    }

    /// Seats the bubble at its remembered spot (or near the bottom-right
    /// corner) and keeps the panel's size and position within the window.
    void Place()
    {
        var w = Layer.ActualWidth;
        var h = Layer.ActualHeight;
        if (w <= 0 || h <= 0) return;
        // Only a drag or a collapse remembers a spot; a window resize re-clamps the remembered one
        // without overwriting it.
        MoveBubble(_bubbleLeft ?? w - Bubble.Width - Gap,
                   _bubbleTop ?? h - Bubble.Height - Gap, remember: false);
        // Clamped to the window, but never under the minimums, so in a tiny window the panel can
        // stick out past the edges.
        PanelBox.Width = Math.Max(PanelMinWidth, Math.Min(PanelBox.Width, w - 32));
        PanelBox.Height = Math.Max(PanelMinHeight, Math.Min(PanelBox.Height, h - TitleBarHeight - Gap));
        Move(Canvas.GetLeft(PanelBox), Canvas.GetTop(PanelBox));
    }

    /// Clamp so the panel stays fully inside the window and below the title bar.
    void Move(double left, double top)
    {
        var maxLeft = Math.Max(0, Layer.ActualWidth - PanelBox.Width);
        // With the panel taller than the space under the title bar, Max keeps the range valid and
        // the panel's top pinned at the title bar.
        var maxTop = Math.Max(TitleBarHeight, Layer.ActualHeight - PanelBox.Height);
        Canvas.SetLeft(PanelBox, Math.Clamp(left, 0, maxLeft));
        Canvas.SetTop(PanelBox, Math.Clamp(top, TitleBarHeight, maxTop));
    }

    /// The bubble is draggable too and is likewise kept inside the window and
    /// below the title bar.
    void MoveBubble(double left, double top, bool remember)
    {
        left = Math.Clamp(left, 0, Math.Max(0, Layer.ActualWidth - Bubble.Width));
        top = Math.Clamp(top, TitleBarHeight, Math.Max(TitleBarHeight, Layer.ActualHeight - Bubble.Height));
        Canvas.SetLeft(Bubble, left);
        Canvas.SetTop(Bubble, top);
        if (remember)
        {
            _bubbleLeft = left;
            _bubbleTop = top;
        }
    }

    void Bubble_PointerPressed(object sender, PointerRoutedEventArgs e)
    {
        // Cleared on every press so a drag from an earlier press never swallows this click.
        _bubbleDragged = false;
        if (!e.GetCurrentPoint(Bubble).Properties.IsLeftButtonPressed) return;
        if (!Bubble.CapturePointer(e.Pointer)) return;
        _drag = Drag.Bubble;
        _dragStart = e.GetCurrentPoint(Layer).Position;
        _startLeft = Canvas.GetLeft(Bubble);
        _startTop = Canvas.GetTop(Bubble);
    }

    void Bubble_PointerMoved(object sender, PointerRoutedEventArgs e)
    {
        if (_drag != Drag.Bubble) return;
        var p = e.GetCurrentPoint(Layer).Position;
        var dx = p.X - _dragStart.X;
        var dy = p.Y - _dragStart.Y;
        // The press may end up an ordinary click; only a real move counts as a drag.
        if (!_bubbleDragged && Math.Abs(dx) + Math.Abs(dy) < DragThreshold) return;
        _bubbleDragged = true;
        MoveBubble(_startLeft + dx, _startTop + dy, remember: true);
    }

    void DragHandle_PointerPressed(object sender, PointerRoutedEventArgs e) => StartDrag(sender, e, Drag.Move);
    void ResizeGrip_PointerPressed(object sender, PointerRoutedEventArgs e) => StartDrag(sender, e, Drag.Resize);

    void StartDrag(object sender, PointerRoutedEventArgs e, Drag drag)
    {
        // Without capture, moves outside the small grip or header stop arriving mid-drag; a failed
        // capture starts no drag at all.
        if ((sender as UIElement)?.CapturePointer(e.Pointer) != true) return;
        _drag = drag;
        _dragStart = e.GetCurrentPoint(Layer).Position;
        _startLeft = Canvas.GetLeft(PanelBox);
        _startTop = Canvas.GetTop(PanelBox);
        _startWidth = PanelBox.Width;
        _startHeight = PanelBox.Height;
        // Handled keeps the press from reaching the header buttons and chat content below.
        e.Handled = true;
    }

    void Pointer_Moved(object sender, PointerRoutedEventArgs e)
    {
        if (_drag == Drag.None) return;
        var p = e.GetCurrentPoint(Layer).Position;
        var dx = p.X - _dragStart.X;
        var dy = p.Y - _dragStart.Y;
        if (_drag == Drag.Move)
            Move(_startLeft + dx, _startTop + dy);
        else
        {
            // The size is capped at the room right and below the panel's start corner, and
            // Math.Max is applied last so the minimums win over that cap.
            PanelBox.Width = Math.Max(PanelMinWidth, Math.Min(_startWidth + dx, Layer.ActualWidth - _startLeft));
            PanelBox.Height = Math.Max(PanelMinHeight, Math.Min(_startHeight + dy, Layer.ActualHeight - _startTop));
        }
        e.Handled = true;
    }

    void Pointer_Released(object sender, PointerRoutedEventArgs e)
    {
        _drag = Drag.None;
        // The bubble's capture is left alone here so its Button can finish the press and raise
        // Click; Bubble_Click then reads _bubbleDragged to tell a drag from a click.
        if (sender != Bubble) (sender as UIElement)?.ReleasePointerCapture(e.Pointer);
    }

    /// <summary>
    /// Capture can be lost without a release (e.g. the window losing focus), so the drag ends here
    /// too.
    /// </summary>
    void Pointer_CaptureLost(object sender, PointerRoutedEventArgs e) => _drag = Drag.None;

    void NewChat_Click(object sender, RoutedEventArgs e) => Chat.NewChat();

    /// Expanding opens the full assistant in the main window.
    void Expand_Click(object sender, RoutedEventArgs e)
        => (Global.PubStrings.MainWindow as Main)?.ShowAssistant();

    /// The recent chats, in a flyout; one click jumps the panel to it, and
    /// the last item opens the full assistant's chat list instead.
    void History_Click(object sender, RoutedEventArgs e)
    {
        var flyout = new MenuFlyout { Placement = Microsoft.UI.Xaml.Controls.Primitives.FlyoutPlacementMode.BottomEdgeAlignedRight };
        // Non-archived sessions only, first ten in AssistantSessions.All order.
        var sessions = AssistantSessions.All.Where(c => !c.Archived).Take(10).ToList();
        foreach (var session in sessions)
        {
            var item = new MenuFlyoutItem
            {
                Text = session.Title.Length > 0 ? session.Title : Services.Loc.Get("Assistant_Untitled"),
                Icon = new FontIcon { Glyph = session == Chat.Session ? "\uE73E" : "\uE8BD" },
                MaxWidth = PanelMinHeight,
            };
            item.Click += (_, _) => Chat.Open(session);
            flyout.Items.Add(item);
        }
        if (sessions.Count == 0)
            flyout.Items.Add(new MenuFlyoutItem { Text = Services.Loc.Get("Assistant_NoChats"), IsEnabled = false });
        flyout.Items.Add(new MenuFlyoutSeparator());
        var all = new MenuFlyoutItem { Text = Services.Loc.Get("Assistant_AllChats"), Icon = new FontIcon { Glyph = "\uE740" } };
        all.Click += (_, _) => (Global.PubStrings.MainWindow as Main)?.ShowAssistant();
        flyout.Items.Add(all);
        flyout.ShowAt(HistoryButton);
    }

    void ShowSession()
    {
        var cfg = AssistantConfig.Current;
        // A titled session shows its title; otherwise the provider, plus the model when one is
        // set.
        Subtitle.Text = Chat.Session?.Title is { Length: > 0 } t
            ? t
            : string.IsNullOrEmpty(cfg.Model) ? cfg.Provider.Name : cfg.Provider.Name + " · " + cfg.Model;
    }

    /// A busy assistant looks busy — the header swaps its icon for a spinner.
    void ShowBusy()
    {
        BusyRing.IsActive = Chat.IsBusy;
        BusyRing.Visibility = Chat.IsBusy ? Visibility.Visible : Visibility.Collapsed;
        HeaderIcon.Visibility = Chat.IsBusy ? Visibility.Collapsed : Visibility.Visible;
    }

    /// The embedded chat, for re-seating into the full assistant page: the
    /// chat moves into the given host in its wide form, and the floating
    /// panel and bubble stay hidden while it is docked.
    public void Dock(Border host)
    {
        if (_docked) return;
        _docked = true;
        // The chat is detached from its old host before being added to the new one, since a UI
        // element can have only one parent.
        ChatHost.Child = null;
        host.Child = Chat;
        Chat.Wide = true;
        // Collapse to the bubble first so undocking later brings back the bubble, not an
        // empty-looking panel.
        ShowPanel(false);
        Apply();
    }

    /// Give the chat back to the floating panel.
    public void Undock(Border host)
    {
        if (!_docked) return;
        _docked = false;
        host.Child = null;
        ChatHost.Child = Chat;
        Chat.Wide = false;
        Apply();
    }
}

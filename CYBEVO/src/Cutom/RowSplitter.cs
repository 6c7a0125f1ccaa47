/*
 * Lets the user drag a 10-pixel strip to resize one row of the Grid that directly contains it. The
 * height is clamped so that the row keeps a minimum size and the rest of the Grid keeps a minimum
 * height. Pressing the pointer captures it and records the start point and row height; each move
 * sets the height from the offset, and releasing ends the drag. The last dragged height is
 * re-applied whenever the parent changes size or RestoreHeight is called, and a double tap goes
 * back to the height the row had when it was assigned.
 */
namespace CYBEVO.Cutom;

using System;
using Microsoft.UI;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;

/// <summary>
/// A thin horizontal drag handle that resizes a <see cref="RowDefinition"/> of its parent
/// <see cref="Grid"/> when dragged to make the row taller or smaller.
/// </summary>
public sealed class RowSplitter : Grid
{
    private RowDefinition? _row;

    /// <summary>
    /// _initialHeight is the row height read when ResizesRow was set, and a double tap restores it;
    /// _wantedHeight is the last height chosen by a drag or double tap, and it is re-applied on
    /// resize.
    /// </summary>
    private double _initialHeight;
    private double _wantedHeight;

    /// <summary>
    /// The drag origin is in the parent's coordinates, paired with the row height at that moment;
    /// _pointerId is non-null only while a drag holds capture.
    /// </summary>
    private double _dragStartY;
    private double _dragStartHeight;
    private uint? _pointerId;

    public RowSplitter()
    {
        Height = 10;
        Background = new SolidColorBrush(Colors.Transparent);
        ProtectedCursor = InputSystemCursor.Create(InputSystemCursorShape.SizeNorthSouth);

        // Horizontal indicator line.
        Children.Add(new Border
        {
            Height = 3,
            Width = 48,
            CornerRadius = new CornerRadius(1.5),
            Background = Application.Current.Resources.TryGetValue("ControlStrongFillColorDefaultBrush", out var brush)
                         && brush is Brush accentBrush
                ? accentBrush
                : new SolidColorBrush(Colors.Gray),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        });

        PointerPressed += OnPointerPressed;
        PointerMoved += OnPointerMoved;
        PointerReleased += OnPointerReleased;
        PointerCaptureLost += (_, _) => _pointerId = null;
        PointerCanceled += (_, _) => _pointerId = null;
        DoubleTapped += (_, _) => SetHeight(_initialHeight, true);

        Loaded += OnLoaded;
    }

    /// <summary>
    /// The row definition to resize when the splitter is dragged.
    /// </summary>
    public RowDefinition? ResizesRow
    {
        get => _row;
        set
        {
            _row = value;
            // Height.Value is read whatever its unit is; for example, a 1* row gives 1, which
            // SetHeight later clamps up to MinRowHeight.
            _initialHeight = value?.Height.Value ?? 0;
            _wantedHeight = value?.Height.Value ?? 0;
        }
    }

    /// <summary>
    /// The minimum height the resized row may shrink to, in effective pixels.
    /// </summary>
    public double MinRowHeight { get; set; } = 80;

    /// <summary>
    /// The minimum height that the parent <see cref="Grid"/>'s unresized rows must have,
    /// in effective pixels.
    /// </summary>
    public double MinRemainingHeight { get; set; } = 320;

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (Parent is Grid parent)
        {
            // Unsubscribing first stops a repeated Loaded event from attaching the handler twice
            // to the same parent.
            parent.SizeChanged -= OnGridSizeChanged;
            parent.SizeChanged += OnGridSizeChanged;
        }
    }

    private void OnGridSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // The remembered height is clamped again against the new parent height without being
        // overwritten, so a row squeezed by a small window grows back when the window gets larger.
        SetHeight(_wantedHeight);
    }

    private void OnPointerPressed(object sender, PointerRoutedEventArgs e)
    {
        // A drag starts only with the left button, and only on a splitter that has a row and sits
        // directly in a Grid.
        if (_row is null
            || Parent is not Grid parent
            || !e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
        {
            return;
        }

        if (CapturePointer(e.Pointer))
        {
            _pointerId = e.Pointer.PointerId;
            // Position is read relative to the parent, not the splitter, because the splitter
            // itself moves as the row resizes.
            _dragStartY = e.GetCurrentPoint(parent).Position.Y;
            _dragStartHeight = _row.Height.Value;
            e.Handled = true;
        }
    }

    private void OnPointerMoved(object sender, PointerRoutedEventArgs e)
    {
        if (_pointerId != e.Pointer.PointerId || Parent is not Grid parent)
        {
            return;
        }

        double delta = e.GetCurrentPoint(parent).Position.Y - _dragStartY;
        // Moving down shrinks the row: dragging 30 pixels down from a start height of 200 asks for
        // 170.
        SetHeight(_dragStartHeight - delta, true);
        e.Handled = true;
    }

    private void OnPointerReleased(object sender, PointerRoutedEventArgs e)
    {
        if (_pointerId != e.Pointer.PointerId)
        {
            return;
        }

        ReleasePointerCapture(e.Pointer);
        _pointerId = null;
        e.Handled = true;
    }

    /// <summary>
    /// Restores the last wanted height of the resized row.
    /// </summary>
    public void RestoreHeight()
    {
        SetHeight(_wantedHeight);
    }

    private void SetHeight(double height, bool remember = false)
    {
        // Nothing happens while the splitter has no parent, the parent is not laid out yet, or the
        // splitter is hidden, and the remembered height stays as it was.
        if (_row is null
            || Parent is not Grid parent
            || parent.ActualHeight <= 0
            || Visibility != Visibility.Visible)
        {
            return;
        }

        // Math.Max keeps the upper bound at least MinRowHeight, as Math.Clamp requires. With the
        // defaults and a parent 600 high, the maximum is 280, so a request for 300 becomes 280 and
        // 50 becomes 80. A parent under 400 high pins the row at 80.
        double maxHeight = Math.Max(MinRowHeight, parent.ActualHeight - MinRemainingHeight);
        double clampedHeight = Math.Clamp(height, MinRowHeight, maxHeight);

        if (remember)
        {
            _wantedHeight = clampedHeight;
        }

        // Changes under half a pixel are skipped, so the row's Height is not reassigned for
        // sub-pixel moves.
        if (Math.Abs(clampedHeight - _row.Height.Value) >= 0.5)
        {
            _row.Height = new GridLength(clampedHeight);
        }
    }
}

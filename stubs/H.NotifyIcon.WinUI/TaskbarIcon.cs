// STAND-IN for the package H.NotifyIcon.WinUI (not served here). It holds only the members CYBEVO
// calls: the tray control TaskbarIcon (Views/Main.xaml, Services/UserAlerts.cs,
// Views/DataFolderProblemWindow.xaml.cs) and WindowExtensions.Show/Hide. The tray work itself is
// handed on to the served core package H.NotifyIcon 2.4.1 (H.NotifyIcon.Core.TrayIcon,
// EfficiencyModeUtilities). The notification area exists only on Windows; the code compiles everywhere.
using System.Runtime.InteropServices;
using System.Windows.Input;
using H.NotifyIcon.Core;
using H.NotifyIcon.EfficiencyMode;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;

namespace H.NotifyIcon;

/// <summary>A tray icon as a XAML element: icon, tooltip, left-click command and balloon notifications.</summary>
public class TaskbarIcon : FrameworkElement, IDisposable
{
    TrayIcon? _tray;
    IntPtr _icon;
    ImageSource? _iconSource;
    string _toolTipText = "";
    bool _disposed;

    /// <summary>The icon: a BitmapImage whose UriSource is ms-appx:///… (resolved against the program's folder) or a file path.</summary>
    public ImageSource? IconSource
    {
        get => _iconSource;
        set
        {
            _iconSource = value;
            var path = ResolveIconPath(value);
            var old = _icon;
            _icon = path == null ? IntPtr.Zero : LoadIconFile(path);
            if (_tray is { IsCreated: true } && _icon != IntPtr.Zero) _tray.UpdateIcon(_icon);
            if (old != IntPtr.Zero) DestroyIcon(old);
        }
    }

    /// <summary>The tooltip of the icon.</summary>
    public string ToolTipText
    {
        get => _toolTipText;
        set
        {
            _toolTipText = value ?? "";
            if (_tray is { IsCreated: true }) _tray.UpdateToolTip(_toolTipText);
        }
    }

    /// <summary>True: a left click runs <see cref="LeftClickCommand"/> at once; false: only after the double-click time passed without a second click.</summary>
    public bool NoLeftClickDelay { get; set; }

    /// <summary>Run on a left click, on this element's dispatcher queue.</summary>
    public ICommand? LeftClickCommand { get; set; }

    /// <summary>Creates the icon in the notification area now.</summary>
    public void ForceCreate(bool enablesEfficiencyMode = true)
    {
        EnsureCreated();
        if (enablesEfficiencyMode) SetEfficiency(true);
    }

    /// <summary>Shows a balloon notification on the icon (created first if needed).</summary>
    public void ShowNotification(string title, string message, NotificationIcon icon = NotificationIcon.None)
    {
        EnsureCreated().ShowNotification(title, message, icon);
    }

    TrayIcon EnsureCreated()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        if (_tray == null)
        {
            _tray = new TrayIcon();
            _tray.MessageWindow.MouseEventReceived += OnMouseEvent;
        }
        if (!_tray.IsCreated)
        {
            if (_icon != IntPtr.Zero) _tray.Icon = _icon;
            _tray.ToolTip = _toolTipText;
            _tray.Create();
        }
        return _tray;
    }

    int _clicks;

    void OnMouseEvent(object? sender, MessageWindow.MouseEventReceivedEventArgs e)
    {
        if (e.MouseEvent == MouseEvent.IconLeftDoubleClick) { Interlocked.Increment(ref _clicks); return; }
        if (e.MouseEvent != MouseEvent.IconLeftMouseUp) return;
        if (NoLeftClickDelay) { RunLeftClick(); return; }
        int before = Volatile.Read(ref _clicks);
        _ = Task.Delay((int)GetDoubleClickTime()).ContinueWith(_ => { if (Volatile.Read(ref _clicks) == before) RunLeftClick(); });
    }

    void RunLeftClick()
    {
        var command = LeftClickCommand;
        if (command == null) return;
        DispatcherQueue.TryEnqueue(() => { if (command.CanExecute(null)) command.Execute(null); });
    }

    static void SetEfficiency(bool on)
    {
        try { EfficiencyModeUtilities.SetEfficiencyMode(on); } catch { /* older Windows: no efficiency mode */ }
    }

    internal static void SetEfficiencyMode(bool on) => SetEfficiency(on);

    /// <summary>The file behind an ms-appx:///, file: or plain-path BitmapImage; null for anything else.</summary>
    internal static string? ResolveIconPath(ImageSource? source)
    {
        if (source is not BitmapImage { UriSource: { } uri }) return null;
        if (uri.Scheme == "ms-appx")
            return Path.Combine(AppContext.BaseDirectory, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        return uri.IsFile ? uri.LocalPath : null;
    }

    static IntPtr LoadIconFile(string path)
    {
        if (!OperatingSystem.IsWindows() || !File.Exists(path)) return IntPtr.Zero;
        return LoadImage(IntPtr.Zero, path, 1 /* IMAGE_ICON */, 0, 0, 0x10 | 0x40 /* LR_LOADFROMFILE | LR_DEFAULTSIZE */);
    }

    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;
        _tray?.Dispose();
        _tray = null;
        if (_icon != IntPtr.Zero) { DestroyIcon(_icon); _icon = IntPtr.Zero; }
        GC.SuppressFinalize(this);
    }

    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "LoadImageW")]
    static extern IntPtr LoadImage(IntPtr hInst, string name, uint type, int cx, int cy, uint load);

    [DllImport("user32.dll")]
    static extern bool DestroyIcon(IntPtr hIcon);

    [DllImport("user32.dll")]
    static extern uint GetDoubleClickTime();
}

/// <summary>Show and hide a window to and from the tray, with the process's efficiency mode.</summary>
public static class WindowExtensions
{
    /// <summary>Shows the window (AppWindow.Show); by default ends efficiency mode.</summary>
    public static void Show(this Window window, bool disableEfficiencyMode = true)
    {
        window.AppWindow.Show();
        if (disableEfficiencyMode) TaskbarIcon.SetEfficiencyMode(false);
    }

    /// <summary>Hides the window (AppWindow.Hide); by default starts efficiency mode.</summary>
    public static void Hide(this Window window, bool enableEfficiencyMode = true)
    {
        window.AppWindow.Hide();
        if (enableEfficiencyMode) TaskbarIcon.SetEfficiencyMode(true);
    }
}

/*
 * Shows alerts newest first, keeps at most fifty, and heads the list with a plain title or a
 * count. The constructor binds the list, sets the header, then sizes, centres and pins the window
 * above others. Opening the log brings the main window's log view forward if one is registered,
 * and the alert window closes either way.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.Graphics;
using WinRT.Interop;
using CYBEVO.Extensions;

namespace CYBEVO.Cutom;

/// <summary>
/// Ted bilgilendirme penceresi: ekranin ortasinda acilir, <see cref="TopMostWindow"/> ile TaskMgr
/// vb. ustunde tutulur; "Kaydi Ac" dugmesi asil log penceresini acar.
/// </summary>
public sealed partial class AlertWindow : Window
{
    public ObservableCollection<AlertItem> Alerts { get; } = new();

    public AlertWindow()
    {
        InitializeComponent();
        // Binding the ObservableCollection itself lets Insert and RemoveAt in Add refresh the list
        // with no further calls.
        AlertList.ItemsSource = Alerts;
        UpdateHeader();
        PlaceOnScreen();
    }

    /// <summary>Yeni ted ekler (en ustte, en fazla 50 tutulur).</summary>
    public void Add(string title, string message)
    {
        // Inserting at index 0 puts the newest first, so the trim loop drops the oldest; a 51st
        // alert removes the last item.
        Alerts.Insert(0, new AlertItem(title, message));
        while (Alerts.Count > 50) Alerts.RemoveAt(Alerts.Count - 1);
        UpdateHeader();
    }

    /// <summary>
    /// Zero or one alert shows the plain title; from two up the formatted title carries the number.
    /// </summary>
    private void UpdateHeader() =>
        HeaderText.Text = Alerts.Count <= 1
            ? CYBEVO.Services.Loc.Get("Alert_Title")
            : CYBEVO.Services.Loc.Format("Alert_TitleCount", Alerts.Count);

    private void PlaceOnScreen()
    {
        ExtendsContentIntoTitleBar = true;
        if (AppWindow.Presenter is OverlappedPresenter p)
        {
            p.IsMinimizable = false;
            p.IsMaximizable = false;
        }
        AppWindow.Resize(new SizeInt32(560, 380));

        IntPtr hwnd = WindowNative.GetWindowHandle(this);
        var area = DisplayArea.GetFromWindowId(Win32Interop.GetWindowIdFromWindow(hwnd),
            DisplayAreaFallback.Primary);
        RectInt32 wa = area.WorkArea;
        // With a 1920-wide work area at X 0 and width 560, X is (1920 - 560) / 2 = 680.
        SizeInt32 size = AppWindow.Size;
        AppWindow.Move(new PointInt32(wa.X + (wa.Width - size.Width) / 2,
                                      wa.Y + (wa.Height - size.Height) / 2));

        this.SetAlwaysOnTop(true);
    }

    private void OnOpenLog(object sender, RoutedEventArgs e)
    {
        try
        {
            if (CYBEVO.Global.PubStrings.MainWindow is CYBEVO.Views.Main main)
            {
                H.NotifyIcon.WindowExtensions.Show(main, true);   // tepsiden gizliyse ekrana getir
                main.Activate();
                main.ShowLogs();
            }
        }
        catch (Exception ex) { App.Logger?.Log(CYBEVO.Services.LogLevel.Warning, "Alerts", "Open log failed", ex.ToString()); }
        // Close still runs when opening the log throws, because the catch only logs a warning.
        Close();
    }

    private void OnClose(object sender, RoutedEventArgs e) => Close();
}

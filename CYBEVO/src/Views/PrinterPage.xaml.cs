/*
 * A user control shows printer cards and routes their clicks to a view model that it creates
 * lazily. Both Loaded and the Visibility change callback call EnsureInitialized, so the view model
 * is built once, the first time either event fires while the control is Visible, and it receives
 * the control's XamlRoot at that moment. Card buttons resolve their printer through CardOf by a
 * case-insensitive name match against Profiles, and they hand editing, folder opening or deletion
 * to the view model.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using CYBEVO.Global;
using CYBEVO.Services;

namespace CYBEVO.Views;

/// <summary>打印机管理页：卡片显示详情 / 投递文件夹 / 名称 / 徽章，
/// 并提供打开文件夹、编辑、删除按钮。视图模型在首次可见时创建并设为 Grid_Main 的数据上下文。</summary>
public sealed partial class PrinterPage : UserControl
{
    private PDFPrinterViewModel? _vm;

    public PrinterPage()
    {
        InitializeComponent();
        //可见性变化时检查：首次显示才装数据。
        RegisterPropertyChangedCallback(VisibilityProperty, (_, _) => EnsureInitialized());
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        EnsureInitialized();
    }

    /// <summary>首次在界面 Visible 时创建视图模型并绑定到 Grid_Main。
    /// _vm 非空即已初始化（避免 Loaded 重复执行）。</summary>
    private void EnsureInitialized()
    {
        if (_vm != null || Visibility != Visibility.Visible) return;
        _vm = new PDFPrinterViewModel(XamlRoot);
        Grid_Main.DataContext = _vm;
    }

    /// <summary>三个操作按钮共用：从点击按钮的数据上下文取出所在卡片的模型。
    /// 按 id 重解析到共享列表中的当前实例，避免改写过期对象。</summary>
    private PDFPrinterModel? CardOf(object sender)
        => (sender as FrameworkElement)?.DataContext is PDFPrinterModel m
            ? _vm?.Profiles.FirstOrDefault(p => string.Equals(p.PrinterName, m.PrinterName, StringComparison.OrdinalIgnoreCase)) ?? m
            : null;

    /// <summary>单击卡片打开编辑弹窗（与编辑按钮等效）。</summary>
    private async void Printer_ItemClick(object sender, Microsoft.UI.Xaml.Controls.ItemClickEventArgs e)
    {
        // Unlike the buttons, a card click passes the clicked item straight to EditAsync without
        // the name lookup.
        if (_vm != null && e.ClickedItem is PDFPrinterModel p)
        {
            await _vm.EditAsync(p);
        }
    }

    private async void Edit_Click(object sender, RoutedEventArgs e)
    {
        // Clicks that arrive before initialization, or from an element whose context is not a
        // printer, are ignored.
        if (_vm != null && CardOf(sender) is { } p) await _vm.EditAsync(p);
    }

    private async void OpenFolder_Click(object sender, RoutedEventArgs e)
    {
        if (_vm != null && CardOf(sender) is { } p) await _vm.OpenFolderAsync(p);
    }

    private async void Delete_Click(object sender, RoutedEventArgs e)
    {
        if (_vm != null && CardOf(sender) is { } p) await _vm.DeleteAsync(p);
    }
}

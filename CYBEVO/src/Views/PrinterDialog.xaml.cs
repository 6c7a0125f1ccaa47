/*
 * A modal dialog edits a PDFPrinterModel that it binds as its DataContext, and ShowAsync returns
 * true only when the primary button closes it. On a primary click, OnPrimary holds a deferral
 * while the caller-supplied check runs; a non-null message keeps the dialog open and shows that
 * message in ErrorBar. Browse_Click writes a picked folder into the same model's PoolPath, so the
 * binding shows the new path.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using CYBEVO.Global;
using CYBEVO.Helpers;
using CYBEVO.Services;

namespace CYBEVO.Views;

/// <summary>打印机配置弹窗：添加或编辑一台打印机。
/// _check 在 Primary 点击时回调，返回非空即为校验失败（弹窗常驻并在 ErrorBar 提示）。</summary>
public sealed partial class PrinterDialog : ContentDialog
{
    private readonly PDFPrinterModel _form;
    private readonly Func<PDFPrinterModel, Task<string?>> _check;

    private PrinterDialog(PDFPrinterModel form, bool isNew, Func<PDFPrinterModel, Task<string?>> check)
    {
        InitializeComponent();
        _form  = form;
        _check = check;
        DataContext = form;
        Title              = isNew ? Loc.Get("Printer_AddTitle") : Loc.Format("Printer_EditTitle", form.PrinterName);
        PrimaryButtonText  = isNew ? Loc.Get("Printer_AddConfirm") : Loc.Get("Common_Save");
        CloseButtonText    = Loc.Get("Common_Cancel");
        NameBox.IsReadOnly = !isNew;   //编辑时名称不可改
        PrimaryButtonClick += OnPrimary;
    }

    /// <summary>true = 用户点击确定（调用方接着落库）；false = 取消。</summary>
    public static async Task<bool> ShowAsync(XamlRoot root, PDFPrinterModel form, bool isNew,
        Func<PDFPrinterModel, Task<string?>> check)
    {
        var dlg = new PrinterDialog(form, isNew, check) { XamlRoot = root };
        // Any other result, such as closing with the cancel button, returns false.
        return await dlg.ShowAsync() == ContentDialogResult.Primary;
    }

    /// <summary>借助延期在 Primary 点击时异步校验；不合法则 Cancel=true 阻止关闭并留在弹窗内提示。</summary>
    private async void OnPrimary(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // The deferral delays the close decision until the awaited check finishes, and Complete in
        // finally releases it even if the check throws.
        var deferral = args.GetDeferral();
        try
        {
            var error = await _check(_form);
            if (error != null)
            {
                args.Cancel = true;
                ErrorBar.Message = error;
                ErrorBar.IsOpen = true;
            }
        }
        finally { deferral.Complete(); }
    }

    private async void Browse_Click(object sender, RoutedEventArgs e)
    {
        var folder = await Helper.PickFolderAsync(PubStrings.MainWindow);
        // A blank or cancelled pick leaves the existing PoolPath unchanged.
        if (!string.IsNullOrWhiteSpace(folder)) _form.PoolPath = folder;
    }
}

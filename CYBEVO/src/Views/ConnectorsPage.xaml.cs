using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System;
using System.Text.Json;
using CYBEVO.Services;
using WinRT.Interop;

namespace CYBEVO.Views;

public sealed partial class ConnectorsPage : UserControl
{
    private ConnectorsManagerViewModel? _vm;

    public ConnectorsPage()
    {
        InitializeComponent();
        // The page may load while collapsed, so setup is also retried whenever Visibility changes
        // and runs once the page is actually shown.
        RegisterPropertyChangedCallback(UIElement.VisibilityProperty, (_, _) => EnsureInitialized());
    }

    private void OnLoaded(object sender, RoutedEventArgs e) => EnsureInitialized();

    private void EnsureInitialized()
    {
        // Runs only once: after the view model exists, later Loaded or Visibility events do
        // nothing.
        if (_vm is not null || Visibility != Visibility.Visible) return;

        _vm = new ConnectorsManagerViewModel(ConfirmAsync);
        // Keeps the New menu in step with the template list whenever templates are added or
        // removed.
        _vm.Templates.CollectionChanged += (_, _) => BuildNewMenu();

        MainGrid.DataContext = _vm;
        BuildNewMenu();
    }

    private void BuildNewMenu()
    {
        if (_vm is null) return;
        // The whole menu is rebuilt from scratch, so old entries are cleared first to avoid
        // duplicates.
        NewMenu.Items.Clear();

        var blank = new MenuFlyoutItem
        {
            Text = CYBEVO.Services.Loc.Get("Conn_NewBlank"),
            Icon = new FontIcon { Glyph = "\uE7C3" },
            Command = _vm.NewCommand
        };
        NewMenu.Items.Add(blank);

        if (_vm.Templates.Count == 0) return;

        // The separator is added only when at least one template follows the blank entry.
        NewMenu.Items.Add(new MenuFlyoutSeparator());
        foreach (var tpl in _vm.Templates)
        {
            var item = new MenuFlyoutItem
            {
                Text = tpl.Name,
                Icon = new FontIcon { Glyph = "\uE8A5" },
                Command = _vm.NewFromTemplateCommand,
                CommandParameter = tpl
            };
            NewMenu.Items.Add(item);
        }
    }

    private async System.Threading.Tasks.Task<bool> ConfirmAsync(string title, string message, string primaryText)
    {
        // Close is the default button, so pressing Enter cancels.
        var dlg = new ContentDialog
        {
            XamlRoot = this.XamlRoot,
            Title = title,
            Content = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap },
            PrimaryButtonText = primaryText,
            CloseButtonText = CYBEVO.Services.Loc.Get("Conn_BtnCancel"),
            DefaultButton = ContentDialogButton.Close
        };
        var result = await dlg.ShowAsync();
        // Only the primary button confirms; Cancel or dismissing the dialog returns false.
        return result == ContentDialogResult.Primary;
    }
}


/*
 * Hosts workflow tabs in a window, hands them to WorkflowTabs and shuts them down on close,
 * keeping the title and an empty-tabs hint in step with the tabs.
 */
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

using CYBEVO.Global;
using CYBEVO.Services;

using Windows.Graphics;

namespace CYBEVO.Views
{
    public sealed partial class WorkflowTabsWindow : Window
    {
        public TabView TabView => Tabs;

        public WorkflowTabsWindow()
        {
            InitializeComponent();

            PubMethods.InitializeWindow(this, Loc.Get("Window_Workflows"), new SizeInt32(1280, 720), PubStrings.MainWindow);

            // Must follow InitializeComponent, which creates Tabs and TabContent.
            WorkflowTabs.Attach(Tabs, TabContent, this);

            Closed += OnClosed;
        }

        /// <summary>
        /// Async void, so the window's close is not held back while shutdown runs.
        /// </summary>
        private async void OnClosed(object sender, WindowEventArgs args)
        {
            await WorkflowTabs.ShutdownAllAsync(Tabs);
        }

        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A non-string header or no selection leaves the title empty.
            TitleName.Text = Tabs.SelectedItem is TabViewItem item && item.Header is string header ? header : "";
        }

        private void Tabs_TabItemsChanged(TabView sender, Windows.Foundation.Collections.IVectorChangedEventArgs args)
        {
            EmptyHint.Visibility = Tabs.TabItems.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}

/*
 * Help control: the contact button opens a mailto link through the shell and logs any failure, and
 * the remote support button passes localized title and message strings to Cutom.Dialog.D1.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using CYBEVO.Services;
using System;
using System.Diagnostics;
using Windows.ApplicationModel.DataTransfer;

namespace CYBEVO.Views
{
    public sealed partial class HelpPage : UserControl
    {
        public const string ContactEmail = "support@helpdesk.example";

        public HelpPage()
        {
            InitializeComponent();
        }

        private void Contact_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UseShellExecute lets the shell hand the mailto URI to the app registered for
                // that protocol, instead of treating it as a program to run.
                Process.Start(new ProcessStartInfo { FileName = "mailto:" + ContactEmail, UseShellExecute = true });
            }
            catch (Exception ex)
            {
                App.Logger.Log(LogLevel.Error, "Help", ex.Message, ex.ToString());
            }
        }

        private async void RemoteSupport_Click(object sender, RoutedEventArgs e)
        {
            await Cutom.Dialog.D1(XamlRoot, LogLevel.Info, Loc.Get("RemoteSupport_Title"), Loc.Get("RemoteSupport_Message"), "");
        }
    }
}

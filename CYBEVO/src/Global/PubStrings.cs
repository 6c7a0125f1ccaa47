/*
 * Holds process-wide settings as static properties: the main window reference, user names,
 * directory paths, script marker strings, startup arguments and log limits. Every property has a
 * public setter, so any code can change a value at any time, and readers see whatever was assigned
 * last.
 */
using Microsoft.Data.Sqlite;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Renci.SshNet;
using Windows.Storage.Pickers;
using Windows.ApplicationModel.Background;
using Windows.System;
using Microsoft.Win32;
using WinRT.Interop;
using System.Timers;

namespace CYBEVO.Global
{
    public static class PubStrings
    {
        public static int CountOpened { get; set; } = 0;
        /// <summary>
        /// Stays null until some code assigns a window, so readers must check for null.
        /// </summary>
        public static Window? MainWindow { get; set; }
        public static string Az_UserName { get; set; } = "";
        public static string Az_Name { get; set; } = "";
        public static string Az_ExE_Path { get; set; } = "";
        public static string Az_BaseDirectory { get; set; } = "";
        public static string AZ_LocalApplicationData { get; set; } = "";
        public static string AZ_CommonApplicationData { get; set; } = "";
        public static string Az_LocalDir { get; set; } = "";
        public static string XValidatorPath { get; set; } = "";
        public static int testsss { get; set; }
        public static bool UserStarted { get; set; } = false;
        public static bool Is_AB_Running { get; set; } = false;
        /// <summary>
        /// The start and end markers default to the same "**" string, so the marker text alone does
        /// not tell an opening from a closing.
        /// </summary>
        public static string StuerZeichen_Start { get; set; } = "**";
        public static string StuerZeichen_End { get; set; } = "**";
        public static string StuerZeichen_Trim { get; set; } = "|";
        public static string StuerZeichen_Kommentar { get; set; } = "//";
        public static string[]? StartUpArgs { get; set; }
        public static int Logs_Row_Max { get; set; } = 1000;
        public static string App_Name { get; set; } = "CYBEVO";
        public static string App_Autor { get; set; } = "JD";
        public static int Log_Task_Delay { get; set; } = 0;
        /// <summary>
        /// A fixed default file name for merged PDF output; it is a bare name, not a path.
        /// </summary>
        public static string PDF_Merge_OutpuName { get; set; } = "a1f8d93ee2554c59814d5b5ec16da755_Output.pdf";
        public static string SpollerFilePathManual { get; set; } = "";
    }
}
